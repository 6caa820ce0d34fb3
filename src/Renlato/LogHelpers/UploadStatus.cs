namespace Renlato.LogHelpers
{
    /// <summary>
    /// How an upload of the log files ended.
    /// </summary>
    public enum UploadStatus
    {
        Success,
        UploadFailed
    }
}
