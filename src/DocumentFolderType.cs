/// <summary>
/// Places a document can be read from; STREAMING_ASSETS is zero.
/// </summary>
public enum DocumentFolderType
{
    STREAMING_ASSETS = 0,
    PERSISTENT_DATA,
    WEB_SERVER,
    DATA
}
