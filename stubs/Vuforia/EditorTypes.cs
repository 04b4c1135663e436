// Stands in for Vuforia (the AR tracking library), which cannot be had here. Only the type names
// that the app's editor contracts (src/IEditor*.cs) and src/ICloudRecoEventHandler.cs mention;
// nothing in the app creates or uses them at run time.

public interface IEditorTrackableBehaviour
{
}

public class Marker
{
}

public class MultiTarget
{
}

public class Word
{
}

public enum WordFilterMode
{
	NONE,
	BLACK_LIST,
	WHITE_LIST
}

public enum WordPrefabCreationMode
{
	NONE,
	DUPLICATE
}

public enum WordTemplateMode
{
	Template,
	SpecificWord
}

public class TargetFinder
{
	public enum InitState
	{
		INIT_DEFAULT,
		INIT_RUNNING,
		INIT_SUCCESS,
		INIT_ERROR_NO_NETWORK_CONNECTION
	}

	public enum UpdateState
	{
		UPDATE_OK,
		UPDATE_ERROR_NO_NETWORK_CONNECTION
	}

	public struct TargetSearchResult
	{
		public string TargetName;
		public string UniqueTargetId;
	}
}
