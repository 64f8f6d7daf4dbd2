/*
 * Builds a fixed-size dialog whose buttons are chosen once, in the constructor, and whose title
 * and message are filled in only when it is shown. The show itself is handed to the add-in's main
 * thread, and the clicked button comes back through a captured local. AddButton keeps AcceptButton
 * and CancelButton pointing at the right buttons as each one is added.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Box.Backstage.Utils;

namespace Box.Backstage.Forms
{
    /// <summary>
    /// The add-in's message box: a localized message with OK, OK and Cancel, or Yes and No. It may be
    /// created and shown from any thread; it is shown on the UI thread.
    /// </summary>
    public class BoxMessageBox : Form
    {
        private Label messageLabel;
        private FlowLayoutPanel buttonPanel;

        public BoxMessageBox(MessageBoxButtons buttons)
        {
            InitializeComponent();
            Icon = CommonFunctions.GetObject("share_from_box1") as Icon;
            Text = CommonFunctions.GetString("ApplicationName");
            // The panel flows right to left, so the first button added sits at the right edge. The
            // last one added becomes AcceptButton. Any value other than OKCancel or YesNo,
            // YesNoCancel included, gets a single OK.
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel:
                    AddButton("SettingsCancel", DialogResult.Cancel);
                    AddButton("OkButton", DialogResult.OK);
                    break;
                case MessageBoxButtons.YesNo:
                    AddButton("MessageBoxNo", DialogResult.No);
                    AddButton("MessageBoxYes", DialogResult.Yes);
                    break;
                default:
                    AddButton("OkButton", DialogResult.OK);
                    break;
            }
        }

        /// <summary>
        /// Shows the string of the key, formatted with args, and returns the button clicked.
        /// </summary>
        public DialogResult ShowDialogWithInvoke(string key, params object[] args)
        {
            return ShowDialogWithTitleAndInvoke(null, key, args);
        }

        public DialogResult ShowDialogWithTitleAndInvoke(string titleKey, string key, params object[] args)
        {
            // This is written inside the delegate, so the caller sees the clicked button only
            // after the delegate has run; until then it reads None.
            DialogResult result = DialogResult.None;
            OutLook_AddIn.Globals.ThisAddIn.InvokeFuncOnMainThread<string, string, object[]>((title, message, formatArgs) =>
            {
                if (title != null)
                {
                    Text = CommonFunctions.GetString(title);
                }
                // A null args array is replaced by an empty one so that string.Format always gets
                // an array. Braces in the localized string are still read as placeholders.
                messageLabel.Text = string.Format(CommonFunctions.GetString(message), formatArgs ?? new object[0]);
                // Focus starts on the accept button, the last one added, so pressing Enter at once
                // picks OK or Yes.
                ActiveControl = (Control)AcceptButton;
                result = ShowDialog();
            }, titleKey, key, args);
            return result;
        }

        private void AddButton(string textKey, DialogResult dialogResult)
        {
            var button = new Button { Text = CommonFunctions.GetString(textKey), DialogResult = dialogResult, AutoSize = true };
            buttonPanel.Controls.Add(button);
            // A Cancel or No button becomes CancelButton, so Escape returns it. The first button
            // added does too, which lets a lone OK box close with OK on Escape. Every call
            // overwrites AcceptButton, leaving it on the last button added.
            if (dialogResult == DialogResult.Cancel || dialogResult == DialogResult.No || buttonPanel.Controls.Count == 1)
            {
                CancelButton = button;
            }
            AcceptButton = button;
        }

        private void InitializeComponent()
        {
            messageLabel = new Label();
            buttonPanel = new FlowLayoutPanel();
            SuspendLayout();
            messageLabel.Dock = DockStyle.Fill;
            messageLabel.Padding = new Padding(12);
            messageLabel.Name = "messageLabel";
            buttonPanel.Dock = DockStyle.Bottom;
            buttonPanel.FlowDirection = FlowDirection.RightToLeft;
            buttonPanel.Height = 40;
            buttonPanel.Name = "buttonPanel";
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(380, 140);
            Controls.Add(messageLabel);
            Controls.Add(buttonPanel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "BoxMessageBox";
            StartPosition = FormStartPosition.CenterScreen;
            TopMost = true;
            ResumeLayout(false);
        }
    }
}
