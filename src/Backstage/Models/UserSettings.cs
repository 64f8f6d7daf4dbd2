/*
 * Holds a user's add-in preferences as plain read-write properties that XmlSerializer maps to
 * child elements of a root element with no namespace. The class has no logic, so unset values keep
 * their CLR defaults: false, null, or the enum's zero value.
 */
using Box.FileSharing;
using System.Xml.Serialization;

namespace Box.Backstage.Models
{
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class UserSettings
    {
        #region Properties
        public string Login { get; set; }
        public bool AskBeforeSend { get; set; }
        public bool CheckUpdates { get; set; }
        public string CustomFolderLocation { get; set; }
        public bool DisableUpdatesLink { get; set; }
        public bool EnableDetailedLogging { get; set; }
        public bool ExcludeFileTypes { get; set; }
        public string FileTypesToExclude { get; set; }
        public FolderSettings FolderSettings { get; set; }
        public bool DefaultFolderSet { get; set; }
        /// <summary>
        /// Kept as a string, so parsing and range checks fall to whichever code reads it.
        /// </summary>
        public string MinFileSize { get; set; }
        public bool SendFilesUsingBox { get; set; }
        public bool SendOnlyFilesAbove { get; set; }
        public UseBoxWhenAttachingFileEnum UseBoxWhenAttachingFile { get; set; }
        public BoxUser User { get; set; }
        #endregion
    }
}
