/*
 * Opens the settings form modally while a thread-pool work item fetches the current user in the
 * background, so the fetch can finish while the dialog is still open. A successful fetch writes
 * the user into the data store settings and raises UserFetchComplete. User and DefaultFolderId
 * hold no state of their own: they read and write the settings object of the data store, which is
 * resolved through the service locator on every access.
 */
using System;
using System.Net;
using System.Threading;
using Box.Backstage.Forms;
using Box.Backstage.Services;
using Box.Backstage.Utils;
using Box.FileSharing;
using Box.GlobalLibrary;
using Box.OutLook_AddIn.Forms;

namespace Box.Backstage.Managers
{
    public class SettingsViewManager
    {
        #region Events

        public event EventHandler UserFetchComplete;

        #endregion

        #region UI
        /// <summary>
        ///     Shows the settings dialog
        /// </summary>
        public void ShowSettingsDialog()
        {
            var dialog = new OutlookSettingsForm();

            // The fetch is queued before ShowDialog because ShowDialog blocks until the form
            // closes.
            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    var userResponse = ClientService.GetUser();
                    // A response other than OK leaves the stored user unchanged and raises no
                    // event.
                    if (userResponse.StatusCode == HttpStatusCode.OK)
                    {
                        User = userResponse.ResponseObject;
                        CommonFunctions.FireEvent(this, this.UserFetchComplete);
                    }
                }
                catch (BoxException)
                {
                }
                catch (Exception ex)
                {
                    Logging.LogException(ex, Logging.GetModuleAndMethodName());
                }
            });
            dialog.ShowDialog();
            dialog.Dispose();
        }
        #endregion

        #region Local Properties
        public BoxUser User
        {
            get { return DataStoreService.Settings.User; }
            private set { DataStoreService.Settings.User = value; }
        }

        public string DefaultFolderId
        {
            get { return DataStoreService.Settings.CustomFolderLocation; }
            set { DataStoreService.Settings.CustomFolderLocation = value; }
        }

        #endregion

        private IDataStoreService DataStoreService
        {
            get { return ServiceLocator.Instance.GetService<IDataStoreService>(); }
        }
        private BoxClientService ClientService
        {
            get { return ServiceLocator.Instance.GetService<BoxClientService>(); }
        }
    }
}
