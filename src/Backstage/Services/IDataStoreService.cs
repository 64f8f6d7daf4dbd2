using System;
using Box.Backstage.Models;
using Box.FileSharing;

namespace Box.Backstage.Services
{
    /// <summary>
    /// Keeps the signed-in session and the current user's settings on disk.
    /// </summary>
    public interface IDataStoreService
    {
        /// <summary>
        /// Raised when a session is stored or removed, that is on every sign-in and sign-out.
        /// </summary>
        event EventHandler AuthSessionChanged;

        /// <summary>
        /// The stored session, or null when nobody is signed in.
        /// </summary>
        BoxSession AuthSession { get; }

        string CurrentUserId { get; }

        /// <summary>
        /// The signed-in user's settings, or null when nobody is signed in.
        /// </summary>
        UserSettings Settings { get; }

        void LoadDataForUser(BoxUser user, BoxSession session);

        void SaveCurrentSettings(string userId);

        void UnloadDataAndRemoveToken();

        string TempFolderPath();
    }
}
