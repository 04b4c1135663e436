/// <summary>
/// Whether a transition takes the old product away or brings the new one in.
/// </summary>
public enum TransitionProduct {
	oldProduct,
	newProduct
}
