/// <summary>
/// Unlike the other editor contracts, this one does not extend IEditorTrackableBehaviour. Every
/// setting here has both a getter and a setter, unlike the getter-only trackable properties.
/// </summary>
public interface IEditorTextRecoBehaviour
{
    /// <summary>
    /// Which word list is currently in use.
    /// </summary>
    string WordListFile { get; set; }

    /// <summary>
    /// Which custom word list is currently in use.
    /// </summary>
    string CustomWordListFile { get; set; }

    /// <summary>
    /// Words in the additional words textarea.
    /// </summary>
    string AdditionalCustomWords { get; set; }

    /// <summary>
    /// The word filter mode in use.
    /// </summary>
    WordFilterMode FilterMode { get; set; }

    /// <summary>
    /// Which filter list is currently in use.
    /// </summary>
    string FilterListFile { get; set; }

    /// <summary>
    /// Words in the additional filter words textarea.
    /// </summary>
    string AdditionalFilterWords { get; set; }

    /// <summary>
    /// How word prefabs are created.
    /// </summary>
    WordPrefabCreationMode WordPrefabCreationMode { get; set; }

    /// <summary>
    /// Which word instance limit should be used.
    /// </summary>
    int MaximumWordInstances { get; set; }
}
