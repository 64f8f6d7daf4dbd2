/*
 * Asks whether an attachment, named by the caller, should be uploaded, and records the answer on
 * the ComposeManager. The constructor resets UploadAttachmentsToBox to false, so closing without
 * pressing a button, including a close caused by logout, counts as No. Both buttons also copy the
 * "don't ask again" checkbox into DefaultUploadChoiceSet. FormClosing unsubscribes from logout and
 * calls Globals.ThisAddIn.Subscribe().
 */
using System;
using System.Windows.Forms;
using Box.Backstage.Utils;
using Box.OutLook_AddIn.Managers;
using System.Drawing;
using Box.Backstage.Managers;
using Box.Backstage.Services;

namespace Box.OutLook_AddIn.Forms
{
    public partial class UploadAttachmentsPrompt : Form
    {
        private readonly ComposeManager _manager;

        public UploadAttachmentsPrompt(ComposeManager manager, string attachmentName)
        {
            InitializeComponent();
            InitializeResources(attachmentName);
            // Lays out once after the localized text is set, because control widths depend on that
            // text.
            OnResize(null);

            _manager = manager;

            noButton.Click += noButton_Click;
            yesButton.Click += yesButton_Click;
            // Checked by default, so the answer is remembered unless the user unchecks it.
            DefaultCheckBox.Checked = true;
            FormClosing += UploadAttachmentsPrompt_FormClosing;
            LoginViewManager.UserLoggedOut += LoginViewManager_UserLoggedOut;
            
            // Default answer if the form closes without Yes or No.
            _manager.UploadAttachmentsToBox = false;
        }

        private void LoginViewManager_UserLoggedOut(object sender, EventArgs e)
        {
            Close();
        }

        private static LoginViewManager LoginViewManager
        {
            get
            {
                return ServiceLocator.Instance.GetService<LoginViewManager>();
            }
        }

        private void InitializeResources(string attachmentName)
        {
            DefaultCheckBox.Text = CommonFunctions.GetString("DontAskAgainCheckBox");
            Text = CommonFunctions.GetString("AttachmentPromptTitle");
            questionLabel.Text = string.Format(CommonFunctions.GetString("AttachmentPromptMessage"), attachmentName);

            Icon = CommonFunctions.GetObject("share_from_box1") as Icon;
            settingsLink.Text = CommonFunctions.GetString("Settings");

            yesButton.Text = CommonFunctions.GetString("MessageBoxYes");
            noButton.Text = CommonFunctions.GetString("MessageBoxNo");
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // Width is the widest control, with a floor of 400, plus 100. For example, a 350-pixel
            // label and a button pair of 75 + 75 = 150 give max 400, so the width is 500.
            int windowWidth = CommonFunctions.Max(new int[] {questionLabel.Width, DefaultCheckBox.Width,
                                                               settingsLink.Width, yesButton.Width + noButton.Width, 400})
                                                   + 100;


            // Stacks the checkbox under the question and the link under the checkbox, so a long
            // question that wraps at the label's 400-pixel maximum pushes both down.
            DefaultCheckBox.Location = CommonFunctions.PointBelow(questionLabel);
            settingsLink.Location = CommonFunctions.PointBelow(DefaultCheckBox);

            // Equal minimum and maximum sizes fix the window at the computed size.
            int windowHeight = settingsLink.Location.Y + 100;
            this.Size = new Size(windowWidth, windowHeight);
            this.MaximumSize = new Size(windowWidth, windowHeight);
            this.MinimumSize = new Size(windowWidth, windowHeight);

            // Puts No 10 pixels in from the bottom-right corner and Yes 10 pixels to its left, on
            // the same row.
            noButton.Location = new Point(this.ClientSize.Width - noButton.Width - 10, this.ClientSize.Height - noButton.Height - 10);
            yesButton.Location = new Point(noButton.Location.X - yesButton.Width - 10, noButton.Location.Y);
        }

        private void UploadAttachmentsPrompt_FormClosing(object sender, FormClosingEventArgs e)
        {
            LoginViewManager.UserLoggedOut -= LoginViewManager_UserLoggedOut;
            // Runs on every close path, whether from a button, the close box or logout.
            Globals.ThisAddIn.Subscribe();
        }

        private void yesButton_Click(object sender, EventArgs e)
        {
            _manager.UploadAttachmentsToBox = true;
            _manager.DefaultUploadChoiceSet = DefaultCheckBox.Checked;
            Close();
        }

        private void noButton_Click(object sender, EventArgs e)
        {
            _manager.UploadAttachmentsToBox = false;
            _manager.DefaultUploadChoiceSet = DefaultCheckBox.Checked;
            Close();
        }

        private void settingsLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens the settings dialog while this prompt stays open.
            ServiceLocator.Instance.GetService<SettingsViewManager>().ShowSettingsDialog();
        }
    }
}
