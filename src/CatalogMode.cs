/// <summary>
/// Two catalogue display modes: a 3D viewer or AR.
/// </summary>
public enum CatalogMode
{
	viewer3D,
	AR
}
