/*
 * Shows a fixed-size, three-tab settings dialog (account, settings, help) with localized captions,
 * built from three user controls. Save asks only the settings control to persist before closing,
 * Cancel just closes, and Logout signs out through the login view manager and then closes. Each of
 * these paths, like the window's own close box, ends in the FormClosing handler, which releases
 * both controls' resources and calls the add-in's Subscribe.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Box.Backstage.Managers;
using Box.Backstage.Utils;
using Box.OutLook_AddIn.Forms;
using Box.Backstage.Services;
using System.Drawing;

namespace Box.Backstage.Forms
{
    /// <summary>
    /// Settings page for the addin, accessed from ribbon settings button
    /// </summary>
    public class BoxSettingsForm : System.Windows.Forms.Form
    {
        private delegate void UpdateUIDelegate();

        private IContainer components;
        private TabControl tabControl;
        private TabPage accountTab;
        private TabPage settingsTab;
        private TabPage helpTab;
        private Button cancelButton;
        private Button saveButton;
        private UserControlHelp helpUserControl;
        /// <summary>
        /// Built with this form as its constructor argument in InitializeComponent.
        /// </summary>
        private UserControlAccount accountUserControl;
        private UserControlSettings settingsUserControl;

        /// <summary>
        /// default constructor
        /// </summary>
        public BoxSettingsForm()
        {
            // Designer setup must run first because InitializeControls writes captions onto the
            // tabs and buttons it creates.
            InitializeComponent();
            InitializeControls();
            cancelButton.Click += cancelButton_Click;
            saveButton.Click += saveButton_Click;
            FormClosing += SettingsForm_FormClosing;
        }

        /// <summary>
        /// Implicitly logs user out of the addin and reopens
        /// the login wizard
        /// </summary>
        public void Logout()
        {
            // Closing afterwards also runs the FormClosing cleanup.
            this.LoginViewManager.Logout();
            Close();
        }

        private void SettingsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            accountUserControl.ReleaseResources();
            settingsUserControl.ReleaseResources();
            Box.OutLook_AddIn.Globals.ThisAddIn.Subscribe();
        }

        private void saveButton_Click(object sender, EventArgs e)
        {
            // Only the settings tab persists anything; the account and help controls have no save
            // step here.
            settingsUserControl.SaveSettings();
            Close();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeControls()
        {
            Text = CommonFunctions.GetString("SettingsTitle");
            accountTab.Text = CommonFunctions.GetString("SettingsAccountTab");
            saveButton.Text = CommonFunctions.GetString("SettingsSave");
            cancelButton.Text = CommonFunctions.GetString("SettingsCancel");
            settingsTab.Text = CommonFunctions.GetString("Settings");
            helpTab.Text = CommonFunctions.GetString("SettingsHelpTab");
            Icon = CommonFunctions.GetObject("share_from_box1") as Icon;
        }
        
        /// <summary>
        /// Both manager properties resolve through ServiceLocator on every read rather than caching
        /// the instance.
        /// </summary>
        private SettingsViewManager SettingsViewManager
        {
            get
            {
                return ServiceLocator.Instance.GetService<SettingsViewManager>();
            }
        }

        private LoginViewManager LoginViewManager
        {
            get
            {
                return ServiceLocator.Instance.GetService<LoginViewManager>();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Minimum and maximum size are both 465 by 424, so the dialog cannot be resized.
        /// </summary>
        private void InitializeComponent()
        {
            tabControl = new TabControl();
            accountTab = new TabPage();
            settingsTab = new TabPage();
            helpTab = new TabPage();
            cancelButton = new Button();
            saveButton = new Button();
            helpUserControl = new UserControlHelp();
            accountUserControl = new UserControlAccount(this);
            settingsUserControl = new UserControlSettings();
            tabControl.SuspendLayout();
            accountTab.SuspendLayout();
            settingsTab.SuspendLayout();
            SuspendLayout();
            // 
            // tabControl
            // 
            tabControl.Controls.Add(accountTab);
            tabControl.Controls.Add(settingsTab);
            tabControl.Controls.Add(helpTab);
            tabControl.Location = new Point(5, 5);
            tabControl.Name = "tabControl";
            tabControl.SelectedIndex = 0;
            tabControl.Size = new Size(440, 330);
            tabControl.TabIndex = 0;
            // 
            // accountTab
            // 
            accountTab.Controls.Add(accountUserControl);
            accountTab.Location = new Point(5, 22);
            accountTab.Name = "accountTab";
            accountTab.Padding = new Padding(3);
            accountTab.Size = new Size(430, 330);
            accountTab.TabIndex = 0;
            accountTab.UseVisualStyleBackColor = true;
            // 
            // settingsTab
            // 
            settingsTab.Controls.Add(settingsUserControl);
            settingsTab.Location = new Point(5, 22);
            settingsTab.Name = "settingsTab";
            settingsTab.Padding = new Padding(3);
            settingsTab.Size = new Size(430, 330);
            settingsTab.TabIndex = 0;
            settingsTab.UseVisualStyleBackColor = true;
            // 
            // helpTab
            // 
            helpTab.Controls.Add(helpUserControl);
            helpTab.Location = new Point(5, 22);
            helpTab.Name = "helpTab";
            helpTab.Padding = new Padding(3);
            helpTab.Size = new Size(430, 330);
            helpTab.TabIndex = 1;
            helpTab.UseVisualStyleBackColor = true;
            // 
            // cancelButton
            // 
            cancelButton.Location = new Point(352, 353);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new Size(75, 23);
            cancelButton.TabIndex = 7;
            cancelButton.UseVisualStyleBackColor = true;
            // 
            // saveButton
            // 
            saveButton.Location = new Point(271, 353);
            saveButton.Name = "saveButton";
            saveButton.Size = new Size(75, 23);
            saveButton.TabIndex = 6;
            saveButton.UseVisualStyleBackColor = true;
            // 
            // BoxSettingsForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(445, 385);
            Controls.Add(cancelButton);
            Controls.Add(tabControl);
            Controls.Add(saveButton);
            MaximumSize = new Size(465, 424);
            MinimumSize = new Size(465, 424);
            Name = "SettingsForm";
            StartPosition = FormStartPosition.CenterScreen;
            tabControl.ResumeLayout(false);
            accountTab.ResumeLayout(false);
            settingsTab.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
