namespace Box.Backstage.Models
{
    /// <summary>
    /// Per-user folder preferences, stored with the user's settings.
    /// </summary>
    public class FolderSettings
    {
    }
}
