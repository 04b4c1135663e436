/// <summary>
/// A 3D bundle by name and version.
/// </summary>
public class AssetBundleInfo {
	public string assetName;
	public int version;

	public AssetBundleInfo(string assetName, int version){
		this.assetName = assetName;
		this.version = version;
	}
}
