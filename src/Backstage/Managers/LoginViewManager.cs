using System;
using Box.Backstage.Forms;
using Box.Backstage.Services;
using Box.Backstage.Utils;
using Box.FileSharing;

namespace Box.Backstage.Managers
{
    /// <summary>
    /// Signs the user in through the sign-in window and out again, and tells the add-in when either
    /// happens, whichever part of the add-in did it.
    /// </summary>
    public class LoginViewManager
    {
        #region Events
        public event EventHandler UserLoggedIn;
        public event EventHandler UserLoggedOut;
        #endregion

        public LoginViewManager()
        {
            DataStoreService.AuthSessionChanged += DataStoreService_AuthSessionChanged;
        }

        private void DataStoreService_AuthSessionChanged(object sender, EventArgs e)
        {
            CommonFunctions.FireEvent(this, DataStoreService.AuthSession != null ? UserLoggedIn : UserLoggedOut);
        }

        /// <summary>
        /// Shows the sign-in window; it closes signed in, or not signed in when the user gives up
        /// or the sign-in fails.
        /// </summary>
        public void Login()
        {
            using (var authenticationForm = new V2AuthenticationForm())
            {
                authenticationForm.ShowDialog();
            }
        }

        public void Logout()
        {
            if (AuthenticationService.IsAuthenticated())
            {
                AuthenticationService.Logout();
            }
        }

        public bool UserIsAuthenticated()
        {
            return AuthenticationService.IsAuthenticated();
        }

        /// <summary>
        /// The signed-in user; after a restart the one stored with the settings.
        /// </summary>
        public BoxUser AuthenticatedUser()
        {
            if (AuthenticationService.AuthenticatedUser != null)
            {
                return AuthenticationService.AuthenticatedUser;
            }
            return DataStoreService.Settings != null ? DataStoreService.Settings.User : null;
        }

        private static IAuthenticationService AuthenticationService
        {
            get { return ServiceLocator.Instance.GetService<IAuthenticationService>(); }
        }

        private static IDataStoreService DataStoreService
        {
            get { return ServiceLocator.Instance.GetService<IDataStoreService>(); }
        }
    }
}
