/*
 * Shows one upload as a row in the upload dialog, with its file name, a file-type icon, a progress
 * bar and controls to cancel, retry, view the file or upload it as a new version. The constructor
 * subscribes to the request's progress events and to the parent dialog's Shown event. Progress
 * events and the public update methods switch to the UI thread with Invoke when a worker thread
 * calls them, then change which controls are visible. Retry and new-version clicks raise
 * RetryUpload with the same request, and subscribers handle it. Cancel only signals the request's
 * token; the canceled layout appears once CancelUpload is called.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using Box.FileSharing;
using Box.GlobalLibrary;
using System.Net;
using Box.Backstage.Utils;

using Box.OutLook_AddIn.Forms;
using Box.OutLook_AddIn.Managers;



namespace Box.OutLook_AddIn.Controls
{
    public partial class ReadUploadProgressControl : UserControl
    {
        /// <summary>
        /// Occurs when the upload fails and the user clicks the retry button
        /// </summary>
        public event EventHandler RetryUpload;

        /// <summary>
        /// The request shown by this row; it is passed back unchanged in RetryUpload.
        /// </summary>
        private readonly BoxUploadRequest _request;

        private delegate void UpdateProgressDelegate();
        private delegate void UpdateProgressDelegateWithPercentage(int percentage);
        private delegate void UpdateWithFailureDelegate(Exception ex);       

        public ReadUploadProgressControl(BoxUploadRequest request, ReadUploadDialog parent)
        {
            InitializeComponent();

            _request = request;
            // InitializeResources reads _request.FileName and the designer-created controls, so it
            // must run after both InitializeComponent and the assignment of _request.
            InitializeResources();

            fileNameLabel.Text = _request.FileName;

            // Progress events may arrive on a worker thread; progress_changed moves the update to
            // the UI thread.
            _request.Progress.ProgressChangedHandler += progress_changed;

            // Status is applied when the dialog appears, so a request that finished or failed
            // before the row was shown still gets the right controls.
            parent.Shown += Parent_Shown;

            // Every row starts in the in-progress layout whatever its status; Parent_Shown
            // corrects it.
            cancelButton.Visible = true;
            retryButton.Visible = false;
            viewOnBoxLink.Visible = false;
            uploadNewVersionLink.Visible = false;
            errorLabel.Visible = false;

            cancelButton.Click += cancelButton_Click; 
            viewOnBoxLink.Click += viewOnBoxButton_Click;
            retryButton.Click += retryButton_Click;
            uploadNewVersionLink.Click += uploadNewVersionLink_Click;
        }

        private void Parent_Shown(object sender, EventArgs e)
        {
            // Only these five statuses change the layout; any other status keeps the constructor's
            // layout.
            if (_request.Status == UploadStatus.Waiting || _request.Status == UploadStatus.Uploading)
            {
                cancelButton.Visible = true;
                retryButton.Visible = false;
                viewOnBoxLink.Visible = false;
            }
            else if(_request.Status == UploadStatus.Complete)
            {
                // A request already complete collapses to the success layout at once.
                UpdateWithSuccess();
            }
            else if (_request.Status == UploadStatus.Canceled || _request.Status == UploadStatus.Exception)
            {
                // Canceled and failed requests both offer retry here, but errorLabel stays hidden,
                // so no reason text is shown.
                cancelButton.Visible = false;
                retryButton.Visible = true;
                viewOnBoxLink.Visible = false;
            }
        }

        private void retryButton_Click(object sender, EventArgs e)
        {
            // With no subscribers the click does nothing.
            if (RetryUpload != null)
            {
                // RetryUpload is a plain EventHandler, so handlers receive these args typed as
                // EventArgs and must cast to read Request.
                RetryUpload(this, new RetryUploadEventArgs() { Request = _request });
            }
        }

        private void uploadNewVersionLink_Click(object sender, EventArgs e)
        {
            if (RetryUpload != null)
            {
                // Same event as retry; AsNewVersion = true is the only thing that tells
                // subscribers apart from a plain retry.
                RetryUpload(this, new RetryUploadEventArgs() { Request = _request , AsNewVersion = true});
            }
        }

        private void viewOnBoxButton_Click(object sender, EventArgs e)
        {
            // The format string takes the destination id as {0} and the file id as {1};
            // _request.File must be set, and the link only becomes visible in UpdateWithSuccess.
            string foldersUrl = string.Format(Backstage.Constants.WebAppUrlScheme, _request.Destination.Id, _request.File.Id);

            // Starting a URL opens it with the system's default handler.
            Process.Start(foldersUrl);
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            // Only signals the token; the row switches to the canceled layout when CancelUpload is
            // called.
            _request.CancellationToken.Cancel();
        }

        public void UpdateProgressWithSuccess()
        {
            // A disposing or hidden row is left unchanged.
            if (!Disposing && Visible)
            {
                if (progressBar.InvokeRequired || cancelButton.InvokeRequired || viewOnBoxLink.InvokeRequired)
                {
                    UpdateProgressDelegate del = UpdateWithSuccess;
                    // Invoke blocks the calling thread until the UI thread has run the update.
                    Invoke(del);
                }
                else
                {
                    UpdateWithSuccess();
                }
            }
        }

        public void UploadFailed( Exception ex )
        {
            if (!Disposing && Visible)
            {
                if (progressBar.InvokeRequired || cancelButton.InvokeRequired || viewOnBoxLink.InvokeRequired)
                {                    
                    UpdateWithFailureDelegate dl = UpdateDialogWithFailure;

                    // The exception is passed through Invoke as the delegate's single argument.
                    Invoke(dl, ex);
                }
                else
                {
                    UpdateDialogWithFailure(ex);
                }

            }
        }

        public void CancelUpload()
        {
            if (!Disposing && Visible)
            {
                if (progressBar.InvokeRequired || cancelButton.InvokeRequired || viewOnBoxLink.InvokeRequired) 
                {
                    UpdateProgressDelegate dl = UpdateWithCancelation;

                    Invoke(dl);
                }
                else
                {
                    UpdateWithCancelation();
                }
            }
        }

        public void UpdateWithNewVersionLink()
        {
            // Unlike the other public updates, this one runs even when the row is hidden.
            if (!Disposing)
            {
                if (progressBar.InvokeRequired || cancelButton.InvokeRequired || retryButton.InvokeRequired)
                {
                    UpdateProgressDelegate dl = UpdateDialogWithNewVersionLink;

                    Invoke(dl);
                }
                else
                {
                    UpdateDialogWithNewVersionLink();
                }
            }
        }

        private void UpdateWithSuccess()
        {
            try
            {
                progressBar.Visible = false;
                cancelButton.Visible = false;
                viewOnBoxLink.Visible = true;


                // With the progress bar gone, the row shrinks by 30 pixels and the separator moves
                // up by the same amount: height 67 becomes 37 and the line at Y 67 moves to 37.
                Size = new System.Drawing.Size(Width, Height - 30);
                lineControl1.Location = new System.Drawing.Point(lineControl1.Location.X, lineControl1.Location.Y - 30);
            }
            catch (Exception ex)
            {
                // Layout errors are logged and swallowed, so callers never see them.
                Logging.LogException(ex, Logging.GetModuleAndMethodName());
            }
        }

        private void UpdateDialogWithFailure(Exception ex)
        {
            cancelButton.Visible = false;
            retryButton.Visible = true;
            progressBar.Visible = false;
            errorLabel.Visible = true;

            // Only BoxException carries a status code; other exceptions keep errorLabel's current
            // text, which is the designer's "error" unless something set it earlier.
            BoxException boxEx = ex as BoxException;

            if (boxEx != null)
            {
                switch (boxEx.StatusCode)
                {
                    // PaymentRequired, like any status code not listed, keeps the current text.
                    case HttpStatusCode.PaymentRequired:
                        break;
                    case HttpStatusCode.Unauthorized:
                        errorLabel.Text = CommonFunctions.GetString("PleaseLogin");
                        break;
                    case HttpStatusCode.Forbidden:
                        errorLabel.Text = CommonFunctions.GetString("UploadErrorPermission");
                        break;
                    case HttpStatusCode.NotFound:
                        errorLabel.Text = CommonFunctions.GetString("UploadDestinationFolderNotFound");
                        break;
                    // Conflict shows the file-exists text without the new-version link;
                    // UpdateWithNewVersionLink adds the link.
                    case HttpStatusCode.Conflict: 
                        errorLabel.Text = CommonFunctions.GetString("UploadFileExists");
                        break;
                }
            }
        }

        private void UpdateWithCancelation()
        {
            cancelButton.Visible = false;
            retryButton.Visible = true;
            errorLabel.Visible = true;
            errorLabel.Text = CommonFunctions.GetString("Canceled");
            progressBar.Visible = false;
        }

        private void UpdateDialogWithNewVersionLink()
        {
            // Retry and upload-as-new-version are both shown, so the user chooses between them.
            progressBar.Visible = false;
            cancelButton.Visible = false;
            retryButton.Visible = true;
            errorLabel.Visible = true;
            uploadNewVersionLink.Visible = true;
            uploadNewVersionLink.Text = CommonFunctions.GetString("UploadAsNewVersion");
            errorLabel.Text = CommonFunctions.GetString("UploadFileExists");
        }

        private void progress_changed(object sender, System.ComponentModel.ProgressChangedEventArgs args)
        {
            int percentage = args.ProgressPercentage;

            try
            {
                // Only Disposing is checked, not Visible, so the bar still advances while the row
                // is hidden.
                if (!Disposing)
                {
                    if (progressBar.InvokeRequired)
                    {
                        UpdateProgressDelegateWithPercentage dl = UpdateProgressBar;

                        Invoke(dl, percentage);
                    }
                    else
                    {
                        UpdateProgressBar( percentage );         
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, Logging.GetModuleAndMethodName());
            }
        }

        private void UpdateProgressBar(int percentage)
        {
            try
            {
                // Values outside the bar's range are dropped instead of throwing; with the default
                // 0–100, a report of 105 is ignored and the bar keeps its last value.
                if (percentage >= progressBar.Minimum && percentage <= progressBar.Maximum)
                {
                    progressBar.Value = percentage;
                }
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, Logging.GetModuleAndMethodName());
            }
        }

        private void InitializeResources()
        {
            toolTip.SetToolTip(cancelButton, CommonFunctions.GetString("CancelToolTip"));
            toolTip.SetToolTip(retryButton, CommonFunctions.GetString("RetryButtonToolTip"));
            viewOnBoxLink.Text = CommonFunctions.GetString("ViewOnBoxLinkText");

            filePictureBox.Image = CommonFunctions.GetObject("_16_pdf") as System.Drawing.Image;
            // Puts the link's right edge on the control's right edge: a width of 383 and a link
            // width of 55 give X = 328.
            viewOnBoxLink.Location = new System.Drawing.Point(Width - viewOnBoxLink.Width, viewOnBoxLink.Location.Y);

            // The icon keyed "md" is the fallback when the extension has no matching icon.
            int iconIndex = CommonFunctions.GetImageList().Images.IndexOfKey("md");
            // The extension is the text after the last dot, so "report.final.pdf" gives "pdf"; a
            // name with no dot gives one part and keeps the fallback.
            string[] fileNameParts = _request.FileName.Split('.');

            if (fileNameParts.Length > 1 && CommonFunctions.GetImageList().Images.ContainsKey(fileNameParts[fileNameParts.Length - 1]))
            {
                iconIndex = CommonFunctions.GetImageList().Images.IndexOfKey(fileNameParts[fileNameParts.Length - 1]);
            }
            filePictureBox.Image = CommonFunctions.GetImageList().Images[iconIndex];

        }
    }
}
