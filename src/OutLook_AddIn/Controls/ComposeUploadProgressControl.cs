/*
 * Shows one upload request as a row with a file icon, the file name, a progress bar, and cancel
 * and retry buttons that give way to an error label as the upload succeeds, fails or is canceled.
 * The constructor subscribes progress_changed to the request's progress handler, and the
 * designer's Dispose removes it, so progress reports drive the bar while the control lives. Each
 * public update method does nothing once Disposing is set; otherwise it uses Invoke to run its
 * private counterpart on the UI thread when a control reports InvokeRequired, or calls it
 * directly. Cancel signals the request's cancellation token, while retry and "upload as new
 * version" raise RetryUpload with the same request.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using Box.Backstage.Utils;
using Box.FileSharing;
using Box.GlobalLibrary;
using Box.OutLook_AddIn.Managers;

namespace Box.OutLook_AddIn.Controls
{
    public partial class ComposeUploadProgressControl : UserControl
    {
        /// <summary>
        /// Raised with RetryUploadEventArgs even though it is declared as a plain EventHandler, so
        /// handlers must cast the args to read Request and AsNewVersion.
        /// </summary>
        public event EventHandler RetryUpload;
        private readonly BoxUploadRequest _request;

        public ComposeUploadProgressControl(BoxUploadRequest request)
        {
            InitializeComponent();

            // This must be set before InitializeResources, which picks the file icon from the
            // request's file name.
            _request = request;

            InitializeResources();

            // The subscription makes the request hold a reference to this control until Dispose
            // removes the handler.
            _request.Progress.ProgressChangedHandler += progress_changed;

            this.fileNameLabel.Text = request.FileName;
            
            // Cancel and retry sit at almost the same spot, so exactly one is shown at a time; the
            // designer's default (retry shown, cancel hidden) is reversed for a running upload.
            this.cancelButton.Visible = true;
            this.retryButton.Visible = false;
            errorLabel.Visible = false;
            uploadNewVersionLink.Visible = false;

            cancelButton.Click += cancelButton_Click;
            retryButton.Click += retryButton_Click;
            uploadNewVersionLink.Click += uploadNewVersionLink_Click;
        }

        /// <summary>
        /// Marshals UpdateWithSuccess to the UI thread when it is called from a worker thread.
        /// </summary>
        public void UpdateProgressWithSuccess(BoxFile boxFile)
        {
            if (!Disposing)
            {
                if (this.progressBar.InvokeRequired || this.cancelButton.InvokeRequired || this.retryButton.InvokeRequired)
                {
                    var d = new UpdateProgressDelegate(UpdateWithSuccess);
                    
                    this.Invoke(d);
                }
                else
                {
                    UpdateWithSuccess();
                }
            }
        }

        /// <summary>
        /// ex may be null, and then only the visibility changes and the error label keeps whatever
        /// text it had.
        /// </summary>
        public void UploadFailed(Exception ex = null)
        {
            if (!Disposing)
            {
                if (this.progressBar.InvokeRequired)
                {
                    var d = new UpdateWithFailureDelegate(UpdateDialogWithUploadFailure);
                    
                    this.Invoke(d, new object[] { ex });
                }
                else
                {
                    UpdateDialogWithUploadFailure(ex);
                }
            }
        }

        public void SharedLinkGenerationFailed(Exception ex = null)
        {
            if (!Disposing)
            {
                if (this.progressBar.InvokeRequired)
                {
                    var d = new UpdateWithFailureDelegate(UpdateDialogWithLinkFailure);
                    
                    this.Invoke(d, new object[] { ex });
                }
                else
                {
                    UpdateDialogWithLinkFailure(ex);
                }
            }
        }

        public void UpdateWithNewVersionLink()
        {
            if (!Disposing)
            {
                if (this.progressBar.InvokeRequired || this.cancelButton.InvokeRequired || this.retryButton.InvokeRequired)
                {
                    var d = new UpdateProgressDelegate(UpdateDialogWithNewVersionLink);

                    Invoke(d);
                }
                else
                {
                    UpdateDialogWithNewVersionLink();
                }
            }
        }

        /// <summary>
        /// Unlike the other update methods, a hidden row is left unchanged.
        /// </summary>
        public void CancelUpload()
        {
            if (!Disposing && Visible)
            {
                if (this.progressBar.InvokeRequired || this.cancelButton.InvokeRequired || retryButton.InvokeRequired)
                {
                    var d = new UpdateProgressDelegate(UpdateWithCancelation);
                    
                    this.Invoke(d);
                }
                else
                {
                    UpdateWithCancelation();
                }
            }
        }

        /// <summary>
        /// The error label lies where the progress bar was, so the "Canceled" text takes its place
        /// and retry takes the place of cancel.
        /// </summary>
        private void UpdateWithCancelation()
        {
            this.cancelButton.Visible = false;
            this.retryButton.Visible = true;
            errorLabel.Visible = true;
            errorLabel.Text = CommonFunctions.GetString("Canceled");
            progressBar.Visible = false;

        }

        /// <summary>
        /// Fills the bar to Maximum (100 unless changed) and hides both buttons, so a finished row
        /// offers no further action.
        /// </summary>
        private void UpdateWithSuccess()
        {
            progressBar.Value = progressBar.Maximum;
            cancelButton.Visible = false;
            retryButton.Visible = false;
            errorLabel.Visible = false;
        }

        private void UpdateDialogWithUploadFailure(Exception ex)
        {
            progressBar.Visible = false;
            cancelButton.Visible = false;
            retryButton.Visible = true;
            errorLabel.Visible = true;
            
            // Only a BoxException is mapped to a message; for example, a 409 Conflict shows
            // "UploadFileExists". Any other exception, or null, leaves the label text unchanged.
            if (ex is BoxException)
            {
                switch ((ex as BoxException).StatusCode)
                {
                    case HttpStatusCode.Unauthorized:
                        errorLabel.Text = CommonFunctions.GetString("PleaseLogin");
                        break;

                    case HttpStatusCode.Forbidden:
                        errorLabel.Text = CommonFunctions.GetString("UploadErrorPermission");
                        break;

                    case HttpStatusCode.NotFound:
                        errorLabel.Text = CommonFunctions.GetString("UploadDestinationFolderNotFound");
                        break;

                    case HttpStatusCode.Conflict:
                        errorLabel.Text = CommonFunctions.GetString("UploadFileExists");
                        break;

                    default:
                        errorLabel.Text = CommonFunctions.GetString("Error");
                        break;
                }
            }
        }

        /// <summary>
        /// Handles a failure to create the shared link rather than the upload; any BoxException
        /// status other than 401 or 403 gets the generic link error.
        /// </summary>
        private void UpdateDialogWithLinkFailure(Exception ex)
        {
            progressBar.Visible = false;
            cancelButton.Visible = false;
            retryButton.Visible = true;
            errorLabel.Visible = true;
            
            if (ex is BoxException)
            {
                switch ((ex as BoxException).StatusCode)
                {
                    case HttpStatusCode.Unauthorized:
                        errorLabel.Text = CommonFunctions.GetString("PleaseLogin");
                        break;

                    case HttpStatusCode.Forbidden:
                        errorLabel.Text = CommonFunctions.GetString("SharedLinkForbidden");
                        break;
                    
                    default:
                        errorLabel.Text = CommonFunctions.GetString("ErrorCannotGenerateSharedLink");
                        break;
                }
            }
        }

        /// <summary>
        /// Offers two choices: retry the plain upload, or click the link below the error label to
        /// upload as a new version.
        /// </summary>
        private void UpdateDialogWithNewVersionLink()
        {
            progressBar.Visible = false;
            cancelButton.Visible = false;
            retryButton.Visible = true;
            errorLabel.Visible = true;
            uploadNewVersionLink.Visible = true;

            uploadNewVersionLink.Text = CommonFunctions.GetString("UploadAsNewVersion");
            errorLabel.Text = CommonFunctions.GetString("UploadFileExists");
        }

        /// <summary>
        /// Runs on whichever thread reports progress. Exceptions are logged and not rethrown, so a
        /// failure here, such as Invoke failing while the control is being torn down, does not
        /// reach the code that raised the progress event.
        /// </summary>
        private void progress_changed(object sender, ProgressChangedEventArgs args)
        {
            var value = args.ProgressPercentage;
            
            try
            {
                if (!Disposing)
                {
                    if (this.progressBar.InvokeRequired)
                    {
                        var d = new UpdateProgressDelegateWithPercentage(UpdateProgressBar);

                        Invoke(d, new object[] {value});
                    }

                    else
                    {
                        UpdateProgressBar(value);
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
                // Values outside Minimum..Maximum are dropped rather than clamped, because the
                // Value setter throws on them; with the default range of 0 to 100, a report of 105
                // leaves the bar where it was.
                if (percentage >= this.progressBar.Minimum && percentage <= this.progressBar.Maximum)
                {
                    this.progressBar.Value = percentage;
                }
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, Logging.GetModuleAndMethodName());
            }
        }

        /// <summary>
        /// Invoke needs a concrete delegate type; these three match the signatures of the private
        /// update methods.
        /// </summary>
        private delegate void UpdateProgressDelegate();

        private delegate void UpdateProgressDelegateWithPercentage(int percentage);

        private delegate void UpdateWithFailureDelegate(Exception ex);

        /// <summary>
        /// Sets AsNewVersion to true; the retry button sends the same request with AsNewVersion
        /// left at its default.
        /// </summary>
        private void uploadNewVersionLink_Click(object sender, EventArgs e)
        {
            if (RetryUpload != null)
            {
                RetryUpload(this, new RetryUploadEventArgs
                {
                    Request = _request,
                    AsNewVersion = true
                });
            }
        }

        private void retryButton_Click(object sender, EventArgs e)
        {
            if (RetryUpload != null)
            {
                RetryUpload(this, new RetryUploadEventArgs
                {
                    Request = _request
                });
            }
        }

        /// <summary>
        /// Only signals the token; the row switches to the canceled state when CancelUpload is
        /// called.
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            _request.CancellationToken.Cancel();
        }

        private void InitializeResources()
        {
            cancelButton.Image = CommonFunctions.GetObject("delete_search") as Image;
            retryButton.Image = CommonFunctions.GetObject("refresh") as Image;
            toolTip.SetToolTip(cancelButton, CommonFunctions.GetString("CancelToolTip"));
            toolTip.SetToolTip(retryButton, CommonFunctions.GetString("RetryButtonToolTip"));

            // The icon falls back to the "md" image. The extension is the text after the last dot:
            // "report.final.pdf" splits into three parts and looks up "pdf". A name with no dot,
            // or an extension with no matching image, keeps the fallback.
            var index = CommonFunctions.GetImageList().Images.IndexOfKey("md");
            var extensionList = _request.FileName.Split('.');
            if (extensionList.Length > 1 && CommonFunctions.GetImageList().Images.ContainsKey(extensionList[extensionList.Length - 1]))
            {
                index = CommonFunctions.GetImageList().Images.IndexOfKey(extensionList[extensionList.Length - 1]);
            }
            
            filePictureBox.Image = CommonFunctions.GetImageList().Images[index];
        }
    }
}
