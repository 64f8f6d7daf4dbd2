/*
 * Shows the signed-in user's account details and storage usage, and offers a sign-out button that
 * hands logout back to the owning settings form. The constructor builds the controls, fills them
 * with localized placeholder text and subscribes to the settings service's user-fetch event. When
 * that event fires, possibly off the UI thread, the handler marshals to the UI thread and UpdateUI
 * copies the fetched user's login, name, avatar and quota into the controls. ReleaseResources must
 * be called to detach both handlers, because the service keeps a reference to this control through
 * its event.
 */
using Box.Backstage.Forms;
using Box.Backstage.Managers;
using Box.Backstage.Services;
using Box.Backstage.Utils;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace Box.OutLook_AddIn.Forms
{
    /// <summary>
    /// Provide a user interface for the account view
    /// </summary>
    /// <remarks>
    /// Includes the ability to display user information, see usage statistics, and sign out
    /// </remarks>
    public class UserControlAccount : UserControl
    {
        #region Fields

        /// <summary>
        /// Settings form that owns this view; signing out is delegated to its Logout method.
        /// </summary>
        private BoxSettingsForm _parent = null;

        private IContainer components = null;
        private ToolTip toolTip1;
        private GroupBox userGroupBox;
        private GroupBox usageGroupBox;
        private Label loginLabel;
        private Label nameLabel;
        private PictureBox userPictureBox;
        private Label usageLabel;
        private Panel totalStoragePanel;
        private Panel usedStoragePanel;
        private Button signOut_button;
        private Label versionLabel;

        /// <summary>
        /// Parameterless delegate used to marshal UpdateUI onto the UI thread through Invoke.
        /// </summary>
        private delegate void UpdateUIDelegate();

        #endregion

        #region Constructors

        /// <summary>
        /// Initialize instance
        /// </summary>
        /// <param name="parent">the parent settings form</param>
        public UserControlAccount(BoxSettingsForm parent)
        {
            InitializeComponent();
            InitializeResources();

            // Subscribed after the controls exist so a fetch that completes early finds labels
            // ready to update.
            SettingsViewManager.UserFetchComplete += SettingsViewManager_UserFetchComplete;
            _parent = parent;
        }

        #endregion

        #region Methods

        private void InitializeResources()
        {
            userGroupBox.Text = CommonFunctions.GetString("SettingsAccountDetails");
            // "Updating" stays visible until a user fetch completes with a non-null user.
            loginLabel.Text = CommonFunctions.GetString("Updating");
            nameLabel.Text = CommonFunctions.GetString("Updating");
            usageGroupBox.Text = CommonFunctions.GetString("SettingsOnlineStorage");
            usageLabel.Text = CommonFunctions.GetString("Updating");

            signOut_button.Text = CommonFunctions.GetString("SignOut");
            versionLabel.Text = String.Format(CommonFunctions.GetString("AppVersion"), CommonFunctions.AppVersion());

            signOut_button.Click += signOut_button_Click;
        }

        /// <summary>
        /// Cleanup
        /// </summary>
        public void ReleaseResources()
        {
            SettingsViewManager.UserFetchComplete -= SettingsViewManager_UserFetchComplete;
            signOut_button.Click -= signOut_button_Click;
        }

        private void signOut_button_Click(object sender, EventArgs e)
        {
            _parent.Logout();
        }

        /// <summary>
        /// May be raised on a worker thread, so every control access is routed through the UI
        /// thread.
        /// </summary>
        private void SettingsViewManager_UserFetchComplete(object sender, EventArgs e)
        {
            // Skips the update while the control is being torn down, so no disposed child control
            // is touched.
            if (!this.Disposing)
            {
                if (this.InvokeRequired)
                {
                    UpdateUIDelegate d = new UpdateUIDelegate(UpdateUI);
                    // Invoke blocks until UpdateUI has run on the UI thread; the return then keeps
                    // UpdateUI from running a second time on the worker thread.
                    this.Invoke(d);
                    return;
                }

                UpdateUI();
            }
        }

        private void UpdateUI()
        {
            Box.FileSharing.BoxUser user = SettingsViewManager.User;

            // With no user, every label keeps its earlier text.
            if (user != null)
            {
                usageLabel.Text = GetUsageString(user.SpaceAmount, user.SpaceUsed);

                // A zero or negative quota leaves the bar at its previous width, which avoids
                // dividing by zero.
                if (user.SpaceAmount > 0)
                {
                    usedStoragePanel.Width = (int)((user.SpaceUsed / user.SpaceAmount) * totalStoragePanel.Width);
                }
                loginLabel.Text = user.Login;
                nameLabel.Text = user.Name;
                // LoadAsync fetches the avatar in the background so the UI thread is not held up
                // by the download.
                userPictureBox.LoadAsync(user.AvatarUrl);
            }
        }

        /// <summary>
        /// Usage is shown in MB below 1 GiB and in GB from there on, while the total is always
        /// shown in whole GB. For usage 536870912 and total 10737418240, the MB format gets 512 and
        /// 10. Usage of 1.5 GiB gives 1, because the cast truncates.
        /// </summary>
        private string GetUsageString(double total, double usage)
        {
            double oneGB = Math.Pow(2, 30);
            double oneMB = Math.Pow(2, 20);

            string format = CommonFunctions.GetString("SettingsUsageGB");
            double unit = oneGB;

            if (usage < oneGB)
            {
                format = CommonFunctions.GetString("SettingsUsageMB");
                unit = oneMB;
            }

            return String.Format(format, (int)(usage / unit), (int)(total / oneGB));
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.toolTip1 = new ToolTip(this.components);
            this.userGroupBox = new GroupBox();
            this.signOut_button = new Button();
            this.loginLabel = new Label();
            this.nameLabel = new Label();
            this.userPictureBox = new PictureBox();
            this.usageGroupBox = new GroupBox();
            this.usageLabel = new Label();
            this.totalStoragePanel = new Panel();
            this.usedStoragePanel = new Panel();
            this.versionLabel = new Label();
            this.userGroupBox.SuspendLayout();
            ((ISupportInitialize)(this.userPictureBox)).BeginInit();
            this.usageGroupBox.SuspendLayout();
            this.totalStoragePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // userGroupBox
            // 
            this.userGroupBox.Controls.Add(this.signOut_button);
            this.userGroupBox.Controls.Add(this.loginLabel);
            this.userGroupBox.Controls.Add(this.nameLabel);
            this.userGroupBox.Controls.Add(this.userPictureBox);
            this.userGroupBox.Location = new Point(4, 4);
            this.userGroupBox.Name = "userGroupBox";
            this.userGroupBox.Size = new Size(423, 100);
            this.userGroupBox.TabIndex = 0;
            this.userGroupBox.TabStop = false;
            // 
            // signOut_button
            // 
            this.signOut_button.Location = new Point(342, 71);
            this.signOut_button.Name = "signOut_button";
            this.signOut_button.Size = new Size(75, 23);
            this.signOut_button.TabIndex = 3;
            this.signOut_button.UseVisualStyleBackColor = true;
            // 
            // loginLabel
            // 
            this.loginLabel.AutoSize = true;
            this.loginLabel.Location = new Point(72, 52);
            this.loginLabel.Name = "loginLabel";
            this.loginLabel.Size = new Size(0, 13);
            this.loginLabel.TabIndex = 2;
            // 
            // nameLabel
            // 
            this.nameLabel.AutoSize = true;
            this.nameLabel.Location = new Point(73, 30);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Size = new Size(0, 13);
            this.nameLabel.TabIndex = 1;
            // 
            // userPictureBox
            // 
            this.userPictureBox.Location = new Point(7, 20);
            this.userPictureBox.Name = "userPictureBox";
            this.userPictureBox.Size = new Size(59, 54);
            this.userPictureBox.TabIndex = 0;
            this.userPictureBox.TabStop = false;
            // 
            // usageGroupBox
            // 
            this.usageGroupBox.Controls.Add(this.usageLabel);
            this.usageGroupBox.Controls.Add(this.totalStoragePanel);
            this.usageGroupBox.Location = new Point(4, 111);
            this.usageGroupBox.Name = "usageGroupBox";
            this.usageGroupBox.Size = new Size(423, 102);
            this.usageGroupBox.TabIndex = 1;
            this.usageGroupBox.TabStop = false;
            // 
            // usageLabel
            // 
            this.usageLabel.AutoSize = true;
            this.usageLabel.Location = new Point(20, 61);
            this.usageLabel.Name = "usageLabel";
            this.usageLabel.Size = new Size(0, 13);
            this.usageLabel.TabIndex = 1;
            // 
            // totalStoragePanel
            // 
            this.totalStoragePanel.BackColor = SystemColors.ControlDark;
            this.totalStoragePanel.Controls.Add(this.usedStoragePanel);
            this.totalStoragePanel.Location = new Point(20, 31);
            this.totalStoragePanel.Name = "totalStoragePanel";
            this.totalStoragePanel.Size = new Size(384, 23);
            this.totalStoragePanel.TabIndex = 0;
            // 
            // usedStoragePanel
            // 
            this.usedStoragePanel.BackColor = SystemColors.HotTrack;
            this.usedStoragePanel.Location = new Point(0, 0);
            this.usedStoragePanel.Name = "usedStoragePanel";
            this.usedStoragePanel.Size = new Size(200, 23);
            this.usedStoragePanel.TabIndex = 0;
            // 
            // versionLabel
            // 
            this.versionLabel.AutoSize = true;
            this.versionLabel.Location = new Point(24, 228);
            this.versionLabel.Name = "versionLabel";
            this.versionLabel.Size = new Size(0, 13);
            this.versionLabel.TabIndex = 2;
            // 
            // UserControlAccount
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.versionLabel);
            this.Controls.Add(this.usageGroupBox);
            this.Controls.Add(this.userGroupBox);
            this.Name = "UserControlAccount";
            this.Size = new Size(430, 300);
            this.userGroupBox.ResumeLayout(false);
            this.userGroupBox.PerformLayout();
            ((ISupportInitialize)(this.userPictureBox)).EndInit();
            this.usageGroupBox.ResumeLayout(false);
            this.usageGroupBox.PerformLayout();
            this.totalStoragePanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Accessors

        /// <summary>
        /// Service that manages login
        /// </summary>
        private LoginViewManager LoginViewManager { get { return ServiceLocator.Instance.GetService<LoginViewManager>(); } }

        /// <summary>
        /// Service that manages the settings
        /// </summary>
        private SettingsViewManager SettingsViewManager { get { return ServiceLocator.Instance.GetService<SettingsViewManager>(); } }

        #endregion
    }
}
