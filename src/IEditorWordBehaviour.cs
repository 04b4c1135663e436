/// <summary>
/// SpecificWord changes only through SetSpecificWord. Mode, IsTemplateMode and IsSpecificWordMode
/// are read-only and change only through SetMode.
/// </summary>
public interface IEditorWordBehaviour : IEditorTrackableBehaviour
{
    /// <summary>
    /// Gets the specific word that this trackable is attached to
    /// </summary>
    string SpecificWord { get; }

    /// <summary>
    /// Sets a specific word for this object to use
    /// </summary>
    /// <param name="word">The specific word this object should use</param>
    void SetSpecificWord(string word);

    /// <summary>
    /// Which type of behaviour this is
    /// </summary>
    WordTemplateMode Mode { get; }

    /// <summary>
    /// Whether showing Any Word Template Behaviours.
    /// </summary>
    bool IsTemplateMode { get; }

    /// <summary>
    /// Whether showing Specific Word Behaviours.
    /// </summary>
    bool IsSpecificWordMode { get; }

    /// <summary>
    /// Changes the behaviour mode.
    /// </summary>
    /// <param name="mode">The behaviour mode to set</param>
    void SetMode(WordTemplateMode mode);

    void InitializeWord(Word word);
}
