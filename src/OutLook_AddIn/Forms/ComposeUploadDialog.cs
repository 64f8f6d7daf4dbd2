using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Box.Backstage.Forms;
using Box.Backstage.Utils;
using Box.OutLook_AddIn.Controls;
using Box.OutLook_AddIn.Managers;

namespace Box.OutLook_AddIn.Forms
{
    /// <summary>
    /// Dialog where uploads are tracked
    /// </summary>
    public class ComposeUploadDialog : Form
    {
        private readonly ComposeManager _composeManager;

        private IContainer components;
        private Panel uploadPanel;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="manager"></param>
        public ComposeUploadDialog(ComposeManager manager)
        {
            // _composeManager is set after InitializeComponent and before FormClosing is hooked,
            // so the closing handler always has a manager.
            InitializeComponent();
            InitializeResources();
            _composeManager = manager;
            FormClosing += ComposeUploadDialog_FormClosing;
        }

        /// <summary>
        /// Adds a new ComposeUploadProgressControl to the happy list of in progress user controls
        /// </summary>
        /// <param name="request">contains data that describes the current file being uploaded</param>
        /// <returns>will return the new progress control that gets added to the list</returns>
        public ComposeUploadProgressControl AddNewUploadControl(BoxUploadRequest request)
        {
            ComposeUploadProgressControl control = new ComposeUploadProgressControl(request);
            uploadPanel.Controls.Add(control);
            control.Dock = DockStyle.Top;
            return control;
        }

        /// <summary>
        /// May be called from an upload thread and marshals to the UI thread. Removing the last
        /// control closes the dialog.
        /// </summary>
        public void RemoveProgressControl(ComposeUploadProgressControl uploadControl)
        {
            if (Disposing) return;
            if (uploadPanel.InvokeRequired)
            {
                // Pass a delegate (pointer to a method) to the control to invoke with 
                // the action to be performed
                UpdateUiDelegate updateDelegate = RemoveControl;

                // Pass the action to be performed to the control on the UI thread
                Invoke(updateDelegate, new object[] { uploadControl });
            }
            else
            {
                RemoveControl(uploadControl);
            }
        }


        /// <summary>
        /// Brings the dialog forward from any thread; hidden or disposing dialogs are left alone.
        /// </summary>
        public void InvokeShowInForeground()
        {
            if (Disposing || !Visible) return;
            if (InvokeRequired)
            {
                // Pass a delegate (pointer to a method) to the control to invoke with 
                // the action to be performed
                ShowWindowDelegate updateDelegate = ShowInForeGround;

                // Pass the action to be performed to the control on the UI thread
                Invoke(updateDelegate);
            }
            else
            {
                ShowInForeGround();
            }
        }

        private delegate void ShowWindowDelegate();

        private void ShowInForeGround()
        {
            if (WindowState == FormWindowState.Minimized)
            {
                WindowState = FormWindowState.Normal;
            }
            Activate();
            // TopMost keeps the dialog above the message window once it has been activated.
            TopMost = true;
        }

        private delegate void UpdateUiDelegate(ComposeUploadProgressControl uploadControl);

        private void RemoveControl(ComposeUploadProgressControl uploadControl)
        {
            uploadPanel.Controls.Remove(uploadControl);

            // Once no uploads are left, the dialog closes itself with DialogResult None, which
            // goes through the confirmation check.
            if (uploadPanel.Controls.Count == 0)
            {
                Close();
            }
        }

        /// <summary>
        /// Asks for confirmation only when uploads are still pending. Answering Cancel keeps the
        /// dialog open; OK cancels every upload and lets it close.
        /// </summary>
        private void ComposeUploadDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            //only ask the user to confirm if closing the form manually with the X button
            if (DialogResult == DialogResult.None || DialogResult == DialogResult.Cancel)
            {
                if (_composeManager.ContainsPendingUploads())
                {
                    BoxMessageBox messageBox = new BoxMessageBox(MessageBoxButtons.OKCancel);
                    DialogResult result = messageBox.ShowDialogWithInvoke("CancelConfirmationMessage");
                    if (result == DialogResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                    else
                    {
                        _composeManager.CancelAllUploads();
                        Globals.ThisAddIn.Subscribe();
                    }

                    // Returns early so the subscription after this block is not also run when the
                    // user confirms.
                    return;
                }
            }
            Globals.ThisAddIn.Subscribe();
        }

        private void InitializeResources()
        {
            Icon = CommonFunctions.GetObject("share_from_box1") as Icon;
            Text = CommonFunctions.GetString("UploadingToBoxDialogTitle");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            uploadPanel = new Panel();
            SuspendLayout();
            // 
            // uploadPanel
            // 
            uploadPanel.AutoScroll = true;
            uploadPanel.Location = new Point(2, 2);
            uploadPanel.Name = "uploadPanel";
            uploadPanel.Size = new Size(390, 261);
            uploadPanel.TabIndex = 0;
            // 
            // ComposeUploadDialog
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(389, 261);
            Controls.Add(uploadPanel);
            MaximumSize = new Size(405, 300);
            MinimumSize = new Size(405, 300);
            Name = "ComposeUploadDialog";
            StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
        }
    }
}
