/// <summary>
/// Editor contract for trackables loaded from a dataset. The name and path have getters only, and
/// the path changes only through SetDataSetPath.
/// </summary>
public interface IEditorDataSetTrackableBehaviour : IEditorTrackableBehaviour
{
    /// <summary>
    /// Name of the dataset that this trackable is attached to
    /// </summary>
    string DataSetName
    {
        get;
    }

    /// <summary>
    /// Path to the dataset that this trackable is attached to
    /// </summary>
    string DataSetPath
    {
        get;
    }

    /// <summary>
    /// Sets the dataset path for this trackable
    /// </summary>
    /// <param name="dataSetPath">Path to the dataset this object should use</param>
    /// <returns>Whether or not this object can load this dataset</returns>
    bool SetDataSetPath(string dataSetPath);
}
