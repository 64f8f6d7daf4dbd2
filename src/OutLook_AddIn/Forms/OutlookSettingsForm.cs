/*
 * Shows the signed-in account, help links and the attach-time upload option, loads the option from
 * the data store when built, and writes it back on save. The constructor fills controls first,
 * then attaches handlers and subscribes to the settings manager's user-fetch event before
 * LoadSettings. That way the cached user is shown at once and a later fetch can replace it. The
 * subscription is removed in FormClosing. Every service accessor at the bottom asks ServiceLocator
 * again on each use instead of keeping a reference. Save copies the radio choice and the stored
 * folder id into the settings object returned by the data store, then persists it under the user
 * id captured at load.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Box.Backstage.Models;
using Box.Backstage.Services;
using Box.Backstage.Utils;
using Box.Backstage.Managers;
using Box.FileSharing;
using System.Drawing.Imaging;

namespace Box.OutLook_AddIn.Forms
{
    public partial class OutlookSettingsForm : Form
    {
        /// <summary>
        /// Captured in LoadSettings and used by saveButton_Click as the key for persisting, so a
        /// save targets the user who was current when the form opened.
        /// </summary>
        private string _userId;
        /// <summary>
        /// Read from the stored settings at load and written back on save; no control on this form
        /// edits it, so it round-trips unchanged.
        /// </summary>
        private string _defaultFolderId;

        /// <summary>
        /// Parameterless delegate used to marshal UpdateUi onto the thread that owns the form.
        /// </summary>
        private delegate void UpdateUiDelegate();

        public OutlookSettingsForm()
        {
            // Must run before InitializeResources, which sets text and position on the controls
            // created here.
            InitializeComponent();
            InitializeResources();

            cancelButton.Click += cancelButton_Click;
            saveButton.Click += saveButton_Click;
            signOut_button.Click += signOut_button_Click;

            // Subscribing lets a user fetch that finishes later overwrite the labels filled from
            // cached settings. It is paired with the unsubscribe in FormClosing so the closed form
            // is not left attached to the service-located manager.
            SettingsViewManager.UserFetchComplete += SettingsViewManager_UserFetchComplete;
            LoadSettings();
            FormClosing += OutlookSettingsForm_FormClosing;

            contactSupportLink.Click += contactSupportLink_Click;
            browseHelpLink.Click += browseHelpLink_Click;
        }

        #region Event Handlers

        private static void browseHelpLink_Click(object sender, EventArgs e)
        {
            CommonUtils.Browse(Backstage.Constants.BOX_SUPPORT_URL);
        }

        private static void contactSupportLink_Click(object sender, EventArgs e)
        {
            CommonUtils.Browse(Backstage.Constants.BOX_SUBMIT_A_REQUEST_URL);
        }

        void OutlookSettingsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            SettingsViewManager.UserFetchComplete -= SettingsViewManager_UserFetchComplete;
        }

        void SettingsViewManager_UserFetchComplete(object sender, EventArgs e)
        {
            if (!Disposing)
            {
                // The event may be raised off the UI thread. Invoke runs UpdateUi synchronously on
                // the form's thread before the handler returns.
                if (this.InvokeRequired)
                {
                    this.Invoke(new UpdateUiDelegate(UpdateUi));
                }
                else
                {
                    UpdateUi();
                }
            }
        }

        private void UpdateUi()
        {
            // Reads the manager's current user at call time rather than anything carried by the
            // event.
            UpdateUser(SettingsViewManager.User);
        }

        private void UpdateUser(BoxUser user)
        {
            // A null user leaves the labels as they were, for example the "Updating" placeholder
            // text set in InitializeResources.
            if (user != null)
            {
                loginLabel.Text = user.Login;
                nameLabel.Text = user.Name;

                // Loads the avatar without blocking. The designer's InitialImage shows while
                // loading, and its ErrorImage shows if the download fails.
                userPictureBox.LoadAsync(user.AvatarUrl);
            }
        }

        private void LoadSettings()
        {
            UserSettings settings = DataStoreService.Settings;
            _userId = DataStoreService.CurrentUserId;

            if (settings != null)
            {
                UpdateUser(settings.User);

                // Any value outside the three known members falls to the default branch and
                // selects Ask, the same as having no settings at all.
                switch (settings.UseBoxWhenAttachingFile)
                {
                    case UseBoxWhenAttachingFileEnum.Always:
                        radioUseBoxWhenAttaching_Always.Checked = true;
                        break;

                    case UseBoxWhenAttachingFileEnum.AskEachTime:
                        radioUseBoxWhenAttaching_Ask.Checked = true;
                        break;

                    case UseBoxWhenAttachingFileEnum.Never:
                        radioUseBoxWhenAttaching_Never.Checked = true;
                        break;

                    default:
                        radioUseBoxWhenAttaching_Ask.Checked = true;
                        break;
                }

                _defaultFolderId = settings.CustomFolderLocation;
            }
            else
            {
                radioUseBoxWhenAttaching_Ask.Checked = true;
            }

            // When the prompt is disabled, Ask is not offered. A selected Ask is moved to Never
            // and the Ask button is disabled. For example, stored AskEachTime plus a disabled
            // prompt shows Never checked, and saving then stores Never.
            if (CommonFunctions.OutlookPromptDisabled())
            {
                if (radioUseBoxWhenAttaching_Ask.Checked)
                {
                    radioUseBoxWhenAttaching_Never.Checked = true;
                }

                radioUseBoxWhenAttaching_Ask.Enabled = false;
            }
        }

        private void InitializeResources()
        {
            Icon = CommonFunctions.GetObject("share_from_box1") as Icon;

            Text = CommonFunctions.GetString("SettingsTitle");

            userGroupBox.Text = CommonFunctions.GetString("SettingsAccountDetails");
            loginLabel.Text = CommonFunctions.GetString("Updating");
            nameLabel.Text = CommonFunctions.GetString("Updating");
            signOut_button.Text = CommonFunctions.GetString("SignOut");

            grpUseBoxWhenAttaching.Text = CommonFunctions.GetString("UseBoxWhenAttachingLocalFile");
            radioUseBoxWhenAttaching_Always.Text = CommonFunctions.GetString("UseBoxWhenAttachingLocalFileAlways");
            radioUseBoxWhenAttaching_Ask.Text = CommonFunctions.GetString("UseBoxWhenAttachingLocalFileAsk");
            radioUseBoxWhenAttaching_Never.Text = CommonFunctions.GetString("UseBoxWhenAttachingLocalFileNever");

            helpGroupBox.Text = CommonFunctions.GetString("HelpGroupBoxTitle");

            contactSupportLink.Text = CommonFunctions.GetString("ContactSupportString");
            browseHelpLink.Text = CommonFunctions.GetString("BrowseHelpString");
            // The executing assembly's version string is substituted into the localized AppVersion
            // format.
            versionLabel.Text = string.Format(CommonFunctions.GetString("AppVersion"), AssemblyVersion);

            saveButton.Text = CommonFunctions.GetString("SettingsSave");
            cancelButton.Text = CommonFunctions.GetString("SettingsCancel");

            // Right-aligns the sign-out button 25 pixels from the client edge. With a client width
            // of 341 and a 75-pixel button, X = 341 − 75 − 25 = 241.
            signOut_button.Location = new Point(this.ClientSize.Width - signOut_button.Width - 25, signOut_button.Location.Y);
        }

        private void saveButton_Click(object sender, EventArgs e)
        {
            UserSettings settings = DataStoreService.Settings;

            // If no radio button is checked, UseBoxWhenAttachingFile keeps its stored value.
            if (radioUseBoxWhenAttaching_Always.Checked)
            {
                settings.UseBoxWhenAttachingFile = UseBoxWhenAttachingFileEnum.Always;
            }
            else if (radioUseBoxWhenAttaching_Ask.Checked)
            {
                settings.UseBoxWhenAttachingFile = UseBoxWhenAttachingFileEnum.AskEachTime;
            }
            else if (radioUseBoxWhenAttaching_Never.Checked)
            {
                settings.UseBoxWhenAttachingFile = UseBoxWhenAttachingFileEnum.Never;
            }

            settings.CustomFolderLocation = _defaultFolderId;

            // Persists under the id captured at load, not the id current at save time.
            DataStoreService.SaveCurrentSettings(_userId);

            Close();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void signOut_button_Click(object sender, EventArgs e)
        {
            // Logs out and closes without saving any changed option.
            LoginViewManager.Logout();
            Close();
        }
        #endregion

        #region Helpers

        private static string AssemblyVersion
        {
            get
            {
                return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }

        /// <summary>
        /// Resolved through ServiceLocator on every access, so each use gets whatever instance the
        /// locator returns then.
        /// </summary>
        private static SettingsViewManager SettingsViewManager
        {
            get
            {
                return ServiceLocator.Instance.GetService<SettingsViewManager>();
            }
        }

        private static LoginViewManager LoginViewManager
        {
            get
            {
                return ServiceLocator.Instance.GetService<LoginViewManager>();
            }
        }

        private static IDataStoreService DataStoreService
        {
            get
            {
                return ServiceLocator.Instance.GetService<IDataStoreService>();
            }
        }

        private static FilePickerViewManager PickerViewManager
        {
            get
            {
                return ServiceLocator.Instance.GetService<FilePickerViewManager>();
            }
        }

        #endregion
    }
}
