/// <summary>
/// Texts of Messages, in the order of its rows.
/// </summary>
public enum MESSAGE {
	SELECT_CAR,
	SELECT_MODEL,
	SELECT_TYPE,
	SELECT_SIZE
}
