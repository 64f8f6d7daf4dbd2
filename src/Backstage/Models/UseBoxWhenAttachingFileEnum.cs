namespace Box.Backstage.Models
{
    /// <summary>
    /// Whether a local file attached to a message goes to the service instead; AskEachTime is the
    /// default.
    /// </summary>
    public enum UseBoxWhenAttachingFileEnum
    {
        AskEachTime,
        Always,
        Never
    }
}
