/*
 * Uploads mail attachments to a chosen folder, starting from an attachment list, the open
 * inspector's message, or the explorer's selected messages. Each entry point shows the folder
 * picker, creates the ReadUploadDialog, queues a pool-thread job that saves each non-inline
 * attachment to a temp file and starts its upload, then shows the dialog. Requests live in
 * _uploadRequests, which that job and the cancel and pending checks share under its lock. Each
 * upload's continuation sets the request status and updates its progress control; a name conflict
 * becomes an offer to upload a new version, which returns through the retry handler.
 */
using Box.GlobalLibrary;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Tools.Outlook;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Box.Backstage.Forms;
using Box.Backstage.Services;
using Box.Backstage.Utils;
using Box.FileSharing;
using Box.OutLook_AddIn;
using Box.OutLook_AddIn.Controls;
using Box.OutLook_AddIn.Forms;
using Box.OutLook_AddIn.Managers;
using Box.OutLook_AddIn.Util;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Attachment = Microsoft.Office.Interop.Outlook.Attachment;
using Exception = System.Exception;

namespace Box.Backstage.Managers
{
    public class ReadEmailViewManager
    {
        /// <summary>
        /// Requests of the current dialog session. The inspector and explorer entry points clear it
        /// first; OpenUploadDialogAndUploadAttachments does not, so its requests join any left from
        /// before.
        /// </summary>
        private readonly List<BoxUploadRequest> _uploadRequests = new List<BoxUploadRequest>();
        /// <summary>
        /// Set before any upload is queued, because Upload and the retry handler add progress
        /// controls to it.
        /// </summary>
        private ReadUploadDialog _uploadForm;

        public void OpenUploadDialogAndUploadAttachments(IEnumerable<Attachment> attachments)
        {
            // Count() walks the whole sequence; with the lazy GetAttachments iterator each walk
            // fetches and releases every attachment, and the pool job walks it again.
            int attachmentsCount = attachments.Count();
            BoxFolder destination = FilePickerViewManager.ShowFolderPicker(attachmentsCount);
            if (destination != null)
            {
                // The dialog must exist before the job is queued; ShowDialog then blocks this
                // thread while the job may already be adding controls to it.
                _uploadForm = new ReadUploadDialog(this, attachmentsCount);
                UploadAttachments(attachments, destination);
                _uploadForm.ShowDialog();
            }
        }

        private void UploadAttachments(IEnumerable<Attachment> attachments, BoxFolder destination)
        {
            // A null sequence returns without queuing anything; otherwise the method returns as
            // soon as the work is queued.
            if (attachments != null)
            {
                // Saving and uploading run on a pool thread so the modal dialog can be shown and
                // stay responsive; any failure stops the remaining attachments and is shown.
                ThreadPool.QueueUserWorkItem(state =>
                {
                    try
                    {
                        foreach (Attachment attachment in attachments)
                        {
                            if (!attachment.IsInline())
                            {
                                // SaveAttachment runs inside this initializer, so a failed save
                                // throws before the request is listed, and the catch below ends
                                // the whole loop.
                                BoxUploadRequest request = new BoxUploadRequest
                                {
                                    FileName = attachment.FileName,
                                    Path = SaveAttachment(attachment),
                                    Destination = destination,
                                    Status = UploadStatus.Starting,
                                    CancellationToken = new CancellationTokenSource(),
                                    Progress = new BoxProgress()
                                };
                                // The list is filled from a pool thread while the UI thread may
                                // enumerate it in CancelAllUploads or ContainsPendingUploads, so
                                // every use of it takes its lock.
                                lock (_uploadRequests)
                                {
                                    _uploadRequests.Add(request);
                                }

                                // Upload returns after starting the call and attaching its
                                // continuation, so earlier uploads can still be running while
                                // later attachments are saved.
                                Upload(request);
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        Logging.LogException(exc, "exception during upload",
                            Logging.GetModuleAndMethodName(1));
                        new BoxMessageBox(MessageBoxButtons.OK).ShowDialogWithInvoke("ErrorSavingGeneral");
                        return;
                    }
                });
            }
        }

        /// <summary>
        /// Non-mail items arrive as null from the caller's cast and are ignored; each call queues
        /// its own job, so several messages can be processed concurrently.
        /// </summary>
        private void UploadAttachments(MailItem message, BoxFolder destination)
        {
            if (message != null)
            {
                UploadAttachments(GetAttachments(message), destination);
            }
        }

        public void UploadAttachmentsFromInspector()
        {
            lock (_uploadRequests)
            {
                // Clearing starts a new session, so the pending check and cancel see only this
                // dialog's requests.
                _uploadRequests.Clear();
            }

            Inspector inspector = Globals.ThisAddIn.Application.ActiveInspector();
            if (inspector != null)
            {
                try
                {
                    var attachmentsCount = (inspector.CurrentItem as MailItem).ValidAttachmentsCount();
                    var destination = FilePickerViewManager.ShowFolderPicker(attachmentsCount);
                    if (destination != null)
                    {
                        _uploadForm = new ReadUploadDialog(this, attachmentsCount);
                        UploadAttachments(inspector.CurrentItem as MailItem, destination);
                        _uploadForm.ShowDialog();
                    }
                }
                finally
                {
                    // Released in finally, which runs only after the dialog closes or something
                    // throws.
                    OutlookUtils.ReleaseComObject(inspector);
                    inspector = null;
                }
            }
        }

        public void UploadAttachmentsFromExplorer(int attachmentCount)
        {
            lock (_uploadRequests)
            {
                _uploadRequests.Clear();
            }

            Explorer explorer = Globals.ThisAddIn.Application.ActiveExplorer();
            if (explorer != null)
            {
                Selection selection = null;
                try
                {
                    BoxFolder destination = FilePickerViewManager.ShowFolderPicker(attachmentCount);
                    if (destination != null)
                    {
                        _uploadForm = new ReadUploadDialog(this, attachmentCount);

                        // The selection is read only after a folder is chosen, and each message in
                        // it is queued in turn before the dialog opens.
                        selection = explorer.Selection;
                        foreach (var item in selection)
                        {
                            UploadAttachments(item as MailItem, destination);
                        }
                        _uploadForm.ShowDialog();
                    }
                }
                finally
                {
                    // The messages themselves stay referenced: their attachments are read on a
                    // pool thread.
                    OutlookUtils.ReleaseComObject(selection);
                    OutlookUtils.ReleaseComObject(explorer);
                }
            }
        }

        public void CancelAllUploads()
        {
            lock (_uploadRequests)
            {
                foreach (var request in _uploadRequests)
                {
                    // A source's own token always reports CanBeCanceled, so every listed request
                    // is cancelled, finished ones included; requests added after this call are
                    // not.
                    if (request.CancellationToken.Token.CanBeCanceled)
                    {
                        request.CancellationToken.Cancel();
                    }
                }
            }
        }

        public bool ContainsPendingUploads()
        {
            lock (_uploadRequests)
            {
                // Only Starting and Uploading count as pending; for example requests in Complete,
                // Canceled and Starting give true, while Complete and Exception alone give false.
                return _uploadRequests.Any(request => request.Status == UploadStatus.Starting || request.Status == UploadStatus.Uploading);
            }
        }

        /// <summary>
        /// Acts only while the dialog is visible. The request keeps its place in _uploadRequests;
        /// its old control is removed and Upload adds a new one.
        /// </summary>
        private void progressControl_RetryUpload(object sender, EventArgs e)
        {
            RetryUploadEventArgs args = e as RetryUploadEventArgs;
            ReadUploadProgressControl control = sender as ReadUploadProgressControl;
            if (_uploadForm != null && _uploadForm.Visible && control != null && args != null && args.Request != null)
            {
                _uploadForm.RemoveProgressControl(control);
                var uploadRequest = args.Request;
                // A new token source is needed because a cancelled one cannot be reset, and a new
                // progress object starts with no subscribers.
                uploadRequest.Progress = new BoxProgress();
                uploadRequest.CancellationToken = new CancellationTokenSource();
                uploadRequest.Status = UploadStatus.Starting;
                // AsNewVersion uploads over request.File, which HandleNameConflict set when it
                // found the same-named file.
                if (args.AsNewVersion)
                {
                    Upload(uploadRequest, false);
                }
                else
                {
                    Upload(uploadRequest);
                }
            }
        }

        private void Upload(BoxUploadRequest request, bool newFileUpload = true)
        {
            ReadUploadProgressControl progressControl = _uploadForm.AddNewUploadControl(request);
            // With no control, nothing is started and the request keeps its status.
            if (progressControl == null) return;

            progressControl.RetryUpload += progressControl_RetryUpload;
            Task<IBoxResponse<BoxFile>> responseTask = null;
            // Exceptions thrown while starting the call are handled like a faulted task;
            // responseTask stays null, so no continuation is attached.
            try
            {
                if (newFileUpload)
                {
                    responseTask = ClientService.UploadFile(request.Path, request.FileName, request.Destination,
                        request.CancellationToken.Token, request.Progress);
                }
                else
                {
                    responseTask = ClientService.UploadNewVersion(request.Path, request.FileName, request.File.Id,
                        request.CancellationToken.Token, request.Progress);
                }
            }
            catch (Exception exception)
            {
                request.Status = UploadStatus.Exception;
                HandleException(exception, progressControl, request);
            }
            if (responseTask != null)
            {
                responseTask.ContinueWith(task =>
                {
                    // The cancellation and exception checks come before Result, which would
                    // rethrow a fault; a null response or file falls to the last branch.
                    if (task.Status != TaskStatus.Canceled && task.Exception == null && task.Result != null &&
                        task.Result.ResponseObject != null)
                    {
                        request.File = task.Result.ResponseObject;
                        request.Status = UploadStatus.Complete;
                        progressControl.UpdateProgressWithSuccess();

                        // Cancelled requests and plain failures keep the temp file, so a retry can
                        // send the same path again.
                        CommonFunctions.DeleteFile(request.Path);
                    }
                    else if (task.Status == TaskStatus.Canceled)
                    {
                        request.Status = UploadStatus.Canceled;
                        progressControl.CancelUpload();
                    }
                    else
                    {
                        request.Status = UploadStatus.Exception;
                        HandleException(task.Exception, progressControl, request);
                    }
                });
            }
        }

        /// <summary>
        /// Conflict goes to HandleNameConflict; other service errors are shown, and Unauthorized
        /// also logs out. Example: an AggregateException wrapping a 409 BoxException reaches the
        /// conflict lookup.
        /// </summary>
        private void HandleException(Exception ex, ReadUploadProgressControl progressControl, BoxUploadRequest request)
        {
            // Task failures arrive wrapped in an AggregateException, so one level of
            // InnerException is also checked for the service error. A task that completed with no
            // file has no exception at all.
            BoxException boxException = ex as BoxException;
            if (boxException == null)
            {
                boxException = ex?.InnerException as BoxException;
            }

            if (boxException != null)
            {
                if (boxException.StatusCode == HttpStatusCode.Conflict)
                {
                    HandleNameConflict(progressControl, request);
                    return;
                }

                progressControl.UploadFailed(boxException);

                if (boxException.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LoginViewManager.Logout();
                }
            }
            else
            {
                // For non-service errors the inner exception is shown, or the exception itself when
                // it has none.
                progressControl.UploadFailed(ex?.InnerException ?? ex);
            }
        }

        /// <summary>
        /// On a pool thread, lists the destination folder and looks for a BoxFile with the
        /// request's name, ignoring case. A match is stored as request.File and the control offers
        /// a new version, keeping the temp file; every other outcome deletes it and shows a
        /// failure.
        /// </summary>
        private void HandleNameConflict(ReadUploadProgressControl progressControl, BoxUploadRequest request)
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    BoxCollection<BoxResource> items =
                        ClientService.GetFolderItems(request.Destination.Id, Constants.SearchFieldsExpanded).ResponseObject;
                    if (items != null && items.entries != null)
                    {
                        BoxResource file =
                            items.entries.FirstOrDefault(
                                entry =>
                                    entry.Name.Equals(request.FileName, StringComparison.InvariantCultureIgnoreCase) &&
                                    entry is BoxFile);
                        // If no matching file is found, the conflict is shown as a failed upload.
                        if (file != null)
                        {
                            request.File = file as BoxFile;
                            progressControl.UpdateWithNewVersionLink();
                        }
                        else
                        {
                            CommonFunctions.DeleteFile(request.Path);
                            progressControl.UploadFailed(new BoxException { StatusCode = HttpStatusCode.Conflict });
                        }
                    }
                    else
                    {
                        CommonFunctions.DeleteFile(request.Path);
                        progressControl.UploadFailed(new BoxException { StatusCode = HttpStatusCode.Conflict });
                    }
                }
                catch (Exception exception)
                {
                    CommonFunctions.DeleteFile(request.Path);
                    progressControl.UploadFailed(exception);
                }
            });
        }
        
        /// <summary>
        /// Lazy iterator over a message's attachments, indexed from 1 as Outlook collections are;
        /// the collection is released when the walk ends or the enumerator is disposed.
        /// </summary>
        internal IEnumerable<Attachment> GetAttachments(MailItem message)
        {
            Attachments attachments = null;
            try
            {
                attachments = message.Attachments;
                if (attachments.Count > 0)
                {
                    for (int i = 1; i <= attachments.Count; i++)
                    {
                        Attachment attachment = null;
                        try
                        {
                            attachment = attachments[i];
                            // The finally below runs when the caller moves to the next item or
                            // stops early, so each attachment must be fully used before then;
                            // UploadAttachments saves it within the loop body.
                            yield return attachment;
                        }
                        finally
                        {
                            if (attachment != null)
                            {
                                OutlookUtils.ReleaseComObject(attachment);
                                attachment = null;
                            }
                        }
                    }
                }
            }
            finally
            {
                if (attachments != null)
                {
                    OutlookUtils.ReleaseComObject(attachments);
                    attachments = null;
                }
            }
        }

        /// <summary>
        /// Saves the attachment under the temp folder with a GUID prefix and returns that path. The
        /// bare name must first resolve to a child of the folder: '..' resolves to the parent and
        /// '.' to the folder itself, and both throw.
        /// </summary>
        private string SaveAttachment(Attachment attachment)
        {
            string folder = DataStoreService.TempFolderPath();
            string fileName = Path.GetFileName(attachment.FileName);
            // A unique prefix keeps attachments of the same name, from several messages, apart; the
            // upload takes its name from the request, not from this path.
            string fullPath = Path.Combine(folder, Guid.NewGuid().ToString("N") + "-" + fileName);

            // An empty temp path is taken as the current directory.
            string folderFullPath = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            // The trailing separator makes the prefix check exact: with folder C:\Temp\, a path in
            // C:\Temp2 does not match.
            if (!folderFullPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                folderFullPath += Path.DirectorySeparatorChar;
            }
            string fileFullPath = Path.GetFullPath(Path.Combine(folderFullPath, fileName));
            if (string.IsNullOrEmpty(fileName) ||
                !fileFullPath.StartsWith(folderFullPath, StringComparison.OrdinalIgnoreCase) ||
                fileFullPath.Length == folderFullPath.Length)
            {
                // Thrown on the pool thread, this reaches the catch in UploadAttachments and stops
                // the remaining attachments.
                throw new IOException("Invalid attachment file name: " + attachment.FileName);
            }

            attachment.SaveAsFile(fullPath);
            return fullPath;
        }

        /// <summary>
        /// Each service property asks the ServiceLocator again on every access; nothing is cached
        /// here.
        /// </summary>
        private IDataStoreService DataStoreService
        {
            get
            {
                return ServiceLocator.Instance.GetService<IDataStoreService>();
            }
        }

        private BoxClientService ClientService
        {
            get
            {
                return ServiceLocator.Instance.GetService<BoxClientService>();
            }
        }

        private LoginViewManager LoginViewManager
        {
            get
            {
                return ServiceLocator.Instance.GetService<LoginViewManager>();
            }
        }

        private FilePickerViewManager FilePickerViewManager
        {
            get
            {
                return ServiceLocator.Instance.GetService<FilePickerViewManager>();
            }
        }
    }
}
