/*
 * Hosts one progress control per attachment upload, stacked in a scrolling panel, for uploads run
 * by ReadEmailViewManager. Callers add controls through AddNewUploadControl from any thread and
 * remove them through RemoveProgressControl. Closing with Cancel while uploads are pending asks
 * for confirmation. OK cancels every upload, and Cancel keeps the dialog open. Every close that is
 * not vetoed calls Globals.ThisAddIn.Subscribe().
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Box.OutLook_AddIn.Controls;
using Box.Backstage.Forms;
using Box.Backstage.Managers;
using Box.OutLook_AddIn.Managers;
using Box.Backstage.Utils;
using Box.Backstage.Services;

namespace Box.OutLook_AddIn.Forms
{
    public partial class ReadUploadDialog : Form
    {
        private readonly ReadEmailViewManager _readManager;
        private readonly int _attachmentCount;

        private delegate void UpdateUiDelegate();

        public ReadUploadDialog(ReadEmailViewManager manager, int attachmentCount)
        {
            // Set before InitializeResources because the title is formatted with this count.
            _attachmentCount = attachmentCount;
            InitializeComponent();
            InitializeResources();
            _readManager = manager;
            // Lets the panel scroll once stacked controls exceed its 256-pixel height.
            uploadPanel.AutoScroll = true;
            FormClosing += ReadUploadDialog_FormClosing;
        }

        void ReadUploadDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A modal form closed through its close box also reports Cancel, so that path is
            // confirmed too when uploads are pending.
            if (DialogResult == DialogResult.Cancel && _readManager.ContainsPendingUploads())
            {
                BoxMessageBox boxMessageBox = new BoxMessageBox(MessageBoxButtons.OKCancel);
                DialogResult dialogResult = boxMessageBox.ShowDialogWithInvoke("CancelConfirmationMessage");

                if (dialogResult == DialogResult.Cancel)
                {
                    // Vetoes the close. Uploads continue, and Subscribe is not called.
                    e.Cancel = true;
                }
                else
                {
                    _readManager.CancelAllUploads();
                    Globals.ThisAddIn.Subscribe();
                }
            }
            else
            {
                Globals.ThisAddIn.Subscribe();
            }
        }

        /// <summary>
        /// Adds a new control for read email files attached uploads.
        /// </summary>
        public ReadUploadProgressControl AddNewUploadControl(BoxUploadRequest request)
        {
            ReadUploadProgressControl progressControl = null;

            // Returns null when the form is disposing or not shown, so callers must handle a null
            // control.
            if (!Disposing && Visible)
            {
                if (InvokeRequired)
                {
                    // Invoke blocks until the lambda runs, so progressControl is assigned before
                    // the return below.
                    this.Invoke(new UpdateUiDelegate(() =>
                        {
                            progressControl = new ReadUploadProgressControl(request, this);
                            uploadPanel.Controls.Add(progressControl);
                            progressControl.Dock = DockStyle.Top;
                        }
                    ));
                }
                else
                {
                    progressControl = new ReadUploadProgressControl(request, this);
                    uploadPanel.Controls.Add(progressControl);
                    progressControl.Dock = DockStyle.Top;
                }
            }

            return progressControl;
        }

        /// <summary>
        /// Remove read email attached upload control from uploads pane.
        /// </summary>
        public void RemoveProgressControl(ReadUploadProgressControl progressControl)
        {
            uploadPanel.Controls.Remove(progressControl);
        }
        /// <summary>
        /// Shows the upload popup dialog;
        /// </summary>
        public void ShowUploadDialog()
        {
            // Blocks the caller until the dialog closes.
            ShowDialog();
        }

        private void InitializeResources()
        {
            Icon = CommonFunctions.GetObject("share_from_box1") as Icon;

            Text = string.Format(CommonFunctions.GetString("SavingToBoxDialogTitle"), _attachmentCount);
        }
    }
}
