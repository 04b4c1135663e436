/// <summary>
/// A raw asset (image or json) by name, version and kind.
/// </summary>
public class AssetRawInfo {
	public string assetName;
	public int version;
	public AssetRawManager.Type type;

	public AssetRawInfo(string assetName, int version, AssetRawManager.Type type){
		this.assetName = assetName;
		this.version = version;
		this.type = type;
	}
}
