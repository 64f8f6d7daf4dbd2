namespace Box.OutLook_AddIn.Managers
{
    /// <summary>
    /// Where an upload request stands.
    /// </summary>
    public enum UploadStatus
    {
        Starting,
        Waiting,
        Uploading,
        CreatingLink,
        Complete,
        Canceled,
        Exception
    }
}
