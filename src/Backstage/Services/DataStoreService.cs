using System;
using System.IO;
using System.Xml.Serialization;
using Box.Backstage.Models;
using Box.FileSharing;
using Box.FileSharing.Providers.V2;
using Box.GlobalLibrary;

namespace Box.Backstage.Services
{
    /// <summary>
    /// Keeps the session and each user's settings as XML files under the application-data folder:
    /// the session in Constants.SessionFileName, a user's settings in Constants.SettingsFileName in a
    /// folder named by the user's id. The stored session is loaded when the service is created.
    /// </summary>
    public class DataStoreService : IDataStoreService
    {
        #region Fields
        private readonly string _dataFolder;
        private readonly object _lockObject = new object();
        #endregion

        /// <summary>
        /// What the session file holds: the tokens and whose they are.
        /// </summary>
        public class StoredSession
        {
            public BoxSession Session { get; set; }
            public string UserId { get; set; }
        }

        public DataStoreService()
        {
            _dataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Constants.AppDataDirectory);
            Directory.CreateDirectory(_dataFolder);

            var stored = Read<StoredSession>(SessionFilePath);
            if (stored != null && stored.Session != null && !string.IsNullOrEmpty(stored.UserId))
            {
                AuthSession = stored.Session;
                CurrentUserId = stored.UserId;
                Settings = Read<UserSettings>(SettingsFilePath(CurrentUserId)) ?? new UserSettings();
                Client.Session = AuthSession;
            }
        }

        #region IDataStoreService
        public event EventHandler AuthSessionChanged;

        public BoxSession AuthSession { get; private set; }

        public string CurrentUserId { get; private set; }

        public UserSettings Settings { get; private set; }

        /// <summary>
        /// Stores the session of the user who just signed in and loads that user's settings; the user
        /// counts as signed in only once both files are written.
        /// </summary>
        public void LoadDataForUser(BoxUser user, BoxSession session)
        {
            lock (_lockObject)
            {
                CurrentUserId = user.Id;
                Settings = Read<UserSettings>(SettingsFilePath(user.Id)) ?? new UserSettings();
                Settings.User = user;
                Settings.Login = user.Login;
                Write(SessionFilePath, new StoredSession { Session = session, UserId = user.Id });
                Write(SettingsFilePath(user.Id), Settings);
                AuthSession = session;
            }
            Utils.CommonFunctions.FireEvent(this, AuthSessionChanged);
        }

        public void SaveCurrentSettings(string userId)
        {
            lock (_lockObject)
            {
                if (Settings != null && !string.IsNullOrEmpty(userId))
                {
                    Write(SettingsFilePath(userId), Settings);
                }
            }
        }

        /// <summary>
        /// Forgets the session and removes its file; the user's settings file stays.
        /// </summary>
        public void UnloadDataAndRemoveToken()
        {
            lock (_lockObject)
            {
                AuthSession = null;
                CurrentUserId = null;
                Settings = null;
                File.Delete(SessionFilePath);
            }
            Utils.CommonFunctions.FireEvent(this, AuthSessionChanged);
        }

        public string TempFolderPath()
        {
            string path = Path.Combine(_dataFolder, Constants.TempDirectory);
            Directory.CreateDirectory(path);
            return path;
        }
        #endregion

        #region Files
        private string SessionFilePath
        {
            get { return Path.Combine(_dataFolder, Constants.SessionFileName); }
        }

        private string SettingsFilePath(string userId)
        {
            return Path.Combine(_dataFolder, Utils.CommonFunctions.RemoveInvalidCharacters(userId), Constants.SettingsFileName);
        }

        private static T Read<T>(string path) where T : class
        {
            if (!File.Exists(path))
            {
                return null;
            }
            try
            {
                using (var stream = File.OpenRead(path))
                {
                    return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                }
            }
            catch (Exception exception)
            {
                Logging.LogException(exception, Logging.GetModuleAndMethodName(), path);
                return null;
            }
        }

        private static void Write<T>(string path, T value)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var stream = File.Create(path))
            {
                new XmlSerializer(typeof(T)).Serialize(stream, value);
            }
        }

        private static BoxV2 Client
        {
            get { return (BoxV2)ServiceLocator.Instance.GetService<IFileSharingProvider>(); }
        }
        #endregion
    }
}
