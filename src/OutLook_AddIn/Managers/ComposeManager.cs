/*
 * Turns attachments added to an Outlook message into Box uploads and puts Box shared links into
 * the message in their place. AttachmentAdded uses the settings and an optional prompt to decide
 * whether to cancel the normal attachment. If it does, the file is saved to a temp folder, a
 * folder and access type are picked once per message, and each BoxUploadRequest is uploaded, given
 * a shared link, and that link is written into the message. AttachBoxResource does the same for
 * items already in Box: it fetches their links in parallel and inserts them all together when the
 * last job finishes. _writeToEmailSemaphore keeps modal prompts and writes to the message from
 * overlapping across threads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Box.Backstage;
using Box.Backstage.Forms;
using Box.Backstage.Managers;
using Box.Backstage.Models;
using Box.Backstage.Services;
using Box.Backstage.Utils;
using Box.FileSharing;
using Box.GlobalLibrary;
using Box.OutLook_AddIn.Controls;
using Box.OutLook_AddIn.Forms;
using IOPath = System.IO.Path;
using Outlook = Microsoft.Office.Interop.Outlook;

// ReSharper disable InconsistentNaming

namespace Box.OutLook_AddIn.Managers
{
	public class ComposeManager
	{
		/// <summary>
		/// Reused while it is visible; ShowUploadDialog creates a new one only when it is null or
		/// hidden.
		/// </summary>
		private ComposeUploadDialog _uploadDialog;
		/// <summary>
		/// Set once the folder picker returns a choice, so later files for this message reuse
		/// _destinationFolderId and _accessTypeForThisEmail without asking again; cleared on login.
		/// </summary>
		private bool _filePickerShown;
		/// <summary>
		/// Holds every request of this message in any status; nothing here removes entries, so
		/// pending checks and cancellation see all of them.
		/// </summary>
		private readonly List<BoxUploadRequest> _uploadRequests = new List<BoxUploadRequest>();
		/// <summary>
		/// Count of one out of one, so it acts as a lock that can be taken and released on
		/// different threads around modal dialogs and link insertion.
		/// </summary>
		private readonly Semaphore _writeToEmailSemaphore;
		/// <summary>
		/// Guards _numSharedLinkFetched, which counts the finished link jobs of the current
		/// AttachBoxResource call.
		/// </summary>
		private readonly Semaphore _sharedLinkFetchedSemaphore;
		private int _numSharedLinkFetched;
		private LoadingIndicator _loadingIndicator;
		private BoxSharedLinkAccessType _accessTypeForThisEmail;
		private string _destinationFolderId;

		/// <summary>
		/// Read after the prompt closes to decide whether the attachment is diverted to Box.
		/// </summary>
		public bool UploadAttachmentsToBox { get; set; }
		public bool DefaultUploadChoiceSet { get; set; }

		public Outlook.MailItem Message { get; private set; } 

		public ComposeManager(Outlook.MailItem message)
		{
			Message = message;

			UploadAttachmentsToBox = false;
			DefaultUploadChoiceSet = false;

			this._writeToEmailSemaphore = new Semaphore(1, 1);
			this._sharedLinkFetchedSemaphore = new Semaphore(1, 1);

			// After a login the per-message picker choice and default upload choice are cleared.
			LoginViewManager.UserLoggedIn += LoginViewManager_UserLoggedIn;
		}
	
		#region Email

		/// <summary>
		/// Setting cancel to true keeps Outlook from adding the attachment; the file is uploaded
		/// instead and replaced by a link.
		/// </summary>
		public void AttachmentAdded(Outlook.Attachment attachment, ref bool cancel)
		{
			//Cannot access temporary file path when selecting from insert Box file if user was logged out
			try
			{
				// An attachment whose temporary path is null, or cannot be read, stays an ordinary
				// attachment.
				var temp = attachment.GetTemporaryFilePath();
				if (temp == null)
				{
					return;
				}
			}
			catch
			{
				return;
			}

			if (LoginViewManager.UserIsAuthenticated())
			{
				if (DataStoreService.Settings.UseBoxWhenAttachingFile != UseBoxWhenAttachingFileEnum.Never)
				{
					var uploadToBoxAlways = DataStoreService.Settings.UseBoxWhenAttachingFile == UseBoxWhenAttachingFileEnum.Always;

					// The prompt appears only when no default choice is stored for the message,
					// the setting is not Always and the Outlook prompt is enabled.
					if (!DefaultUploadChoiceSet && !uploadToBoxAlways && !CommonFunctions.OutlookPromptDisabled())
					{
						var uploadChoice = new UploadAttachmentsPrompt(this, attachment.FileName);
						// Holding the semaphore keeps link insertions and other dialogs from
						// running while the prompt is open. The upload dialog is minimized and
						// made non-topmost so it does not cover the prompt.
						_writeToEmailSemaphore.WaitOne();
						if (_uploadDialog != null && _uploadDialog.Visible)
						{
							_uploadDialog.WindowState = FormWindowState.Minimized;
							_uploadDialog.TopMost = false;
						}
						uploadChoice.ShowDialog();
						_writeToEmailSemaphore.Release();
					}

					if (UploadAttachmentsToBox || uploadToBoxAlways)
					{
						cancel = true;
						var path = SaveAttachmentLocally(attachment);
						UploadFileAndAttach(path);
					}
				}
			}
		}

		/// <summary>
		/// The picker is shown only until it returns a choice. If it returns null, the file is not
		/// queued and the next file asks again.
		/// </summary>
		public void UploadFileAndAttach(string path)
		{
			//Call to file picker with locking on writing to email
			if (!_filePickerShown)
			{

				// Preselects the custom folder only when a default folder is set; otherwise null
				// is passed.
				_destinationFolderId = DataStoreService.Settings.DefaultFolderSet ? DataStoreService.Settings.CustomFolderLocation : null;
				_writeToEmailSemaphore.WaitOne();
				var chooserResult = FilePickerViewManager.ShowFolderPickerWithAccess(_destinationFolderId);
				_writeToEmailSemaphore.Release();

				if (chooserResult != null)
				{
					_accessTypeForThisEmail = chooserResult.AccessType;
					_destinationFolderId = chooserResult.SelectedFolder.Id;
					_filePickerShown = true;
				}
			}

			if (_filePickerShown)
			{
				_uploadRequests.Add(new BoxUploadRequest
				{
					Destination = new BoxFolder { Id = _destinationFolderId },
					AccessType = _accessTypeForThisEmail,
					Path = path,
					Status = UploadStatus.Starting,
					FileName = IOPath.GetFileName(path)
				});
				ProcessUploads();
			}
		}

		/// <summary>
		/// hasResourcesWithoutCorrectAccess is true when any item has no link, or has a known
		/// effective access that differs from the chosen one. For example, three items whose links
		/// all match give false, so no loading dialog is shown.
		/// </summary>
		public void AttachBoxResource(AddFromBoxPickerResult pickerResult)
		{
			_loadingIndicator = new LoadingIndicator();
			// Reset for this batch; SharedLinkRetrievalComplete compares it with the number of
			// selected resources.
			_numSharedLinkFetched = 0;

			var resources = new List<BoxResource>();

			//If the files already have shared links, we can simply add those links
			var hasResourcesWithoutCorrectAccess = pickerResult.SelectedResources.Any(resource =>
			{
				if (resource.SharedLink != null)
				{
					return ((resource.SharedLink.EffectiveAccess != null) && !(resource.SharedLink.EffectiveAccess.Value == pickerResult.AccessType));
				} 
				return true;
			});

			foreach (var resource in pickerResult.SelectedResources)
			{
				// Each resource gets one pool work item, and the shared list is locked on each
				// add. Items whose link could not be made are left out of the list.
				ThreadPool.QueueUserWorkItem((state) =>
				{
					try
					{
						try
						{
							if (resource.SharedLink != null && resource.SharedLink.EffectiveAccess != null && resource.SharedLink.EffectiveAccess.Value == pickerResult.AccessType)
							{
								lock (resources)
								{
									resources.Add(resource);
								}
							}
							else
							{
								var sharedLinkRequest = new BoxSharedLinkRequest
								{
									Access = pickerResult.AccessType.ToString()
								};

								BoxResource createdResource;
								if (resource is BoxFile)
								{
									createdResource = ClientService.CreateSharedLink(resource.Id, sharedLinkRequest,
										false, Constants.ShareFields).ResponseObject;
								}
								else
								{
									createdResource = ClientService.CreateSharedFolderLink(resource.Id, sharedLinkRequest,
										false, Constants.ShareFields).ResponseObject;
								}
								if (createdResource != null && createdResource.SharedLink != null &&
									!string.IsNullOrWhiteSpace(createdResource.SharedLink.Url))
								{
									lock (resources)
									{
										resources.Add(createdResource);
									}
								}
							}
						}
						catch (BoxException exception)
						{
							// A 401 logs the user out. A 403 or any other code shows a message box
							// while the semaphore is held, so it does not overlap other prompts or
							// insertions.
							if (exception.StatusCode == HttpStatusCode.Unauthorized)
							{
								LoginViewManager.Logout();
							}
							else if (exception.StatusCode == HttpStatusCode.Forbidden)
							{
								_writeToEmailSemaphore.WaitOne();
								var messageBox = new BoxMessageBox(MessageBoxButtons.OK);
								messageBox.ShowDialogWithInvoke("SharedLinkForbidden");
								_writeToEmailSemaphore.Release();
							}
							else
							{
								_writeToEmailSemaphore.WaitOne();
								var messageBox = new BoxMessageBox(MessageBoxButtons.OK);
								messageBox.ShowDialogWithInvoke("ErrorCannotGenerateSharedLink");
								_writeToEmailSemaphore.Release();
							}
						}
						catch (Exception ex)
						{
							Logging.LogException(ex, Logging.GetModuleAndMethodName());
						}
					}
					finally
					{
						// Runs even when the job fails, so every item counts toward completion and
						// the insertion still happens once all items have reported.
						SharedLinkRetrievalComplete(pickerResult.SelectedResources.Count, resources);
					}
				});
			}
			if (hasResourcesWithoutCorrectAccess)
			{
				// Modal, so this call blocks until SharedLinkRetrievalComplete calls CloseWindow.
				_loadingIndicator.ShowDialog();
			}
		}

	    /// <summary>
	    /// Counting under _sharedLinkFetchedSemaphore lets exactly one caller see the count reach
	    /// totalJobs. With three resources, the third completion inserts whatever was collected,
	    /// which can be fewer than three if some jobs failed.
	    /// </summary>
	    private void SharedLinkRetrievalComplete(int totalJobs, List<BoxResource> resources)
		{
			try
			{
				_sharedLinkFetchedSemaphore.WaitOne();
				_numSharedLinkFetched++;
				if (_numSharedLinkFetched == totalJobs)
				{
					_writeToEmailSemaphore.WaitOne();
					// The insertion into the message is marshalled to the Outlook main thread.
					Globals.ThisAddIn.InvokeFuncOnMainThread(CommonUtils.InsertLinks, resources, Message, false);
					_writeToEmailSemaphore.Release();
					_loadingIndicator.CloseWindow();
				}
			}
			finally
			{
				_sharedLinkFetchedSemaphore.Release();
			}
		}

		#endregion

		#region Uploading

		public bool ContainsPendingUploads()
		{
			// CreatingLink is not counted as pending, only Starting and Uploading.
			return _uploadRequests.Any(request => request.Status == UploadStatus.Starting || request.Status == UploadStatus.Uploading);
		}

		public void CancelAllUploads()
		{
			foreach (var uploadRequest in _uploadRequests)
			{
				var token = uploadRequest.CancellationToken.Token;
				// A token from a CancellationTokenSource can always be canceled, so every request
				// is marked Canceled whatever its status.
				if (token.CanBeCanceled)
				{
					uploadRequest.CancellationToken.Cancel();
					uploadRequest.Status = UploadStatus.Canceled;			
				}
			}
		}

		private void ProcessUploads()
		{
		    ShowUploadDialog();
            
            foreach (var uploadRequest in this._uploadRequests)
			{
				// Only Starting requests get a fresh progress object, a token and an Upload call.
				// Moving them to Uploading first keeps the next call from starting them again.
				if (uploadRequest.Status == UploadStatus.Starting)
				{
					uploadRequest.Status = UploadStatus.Uploading;
					uploadRequest.Progress = new BoxProgress();
					uploadRequest.CancellationToken = new CancellationTokenSource();
					Upload(uploadRequest);
				}
			}
		}

		private void ShowUploadDialog()
		{
		    if (this._uploadDialog == null || !this._uploadDialog.Visible)
		    {
		        this._uploadDialog = new ComposeUploadDialog(this);
		    }
		    this._uploadDialog.Show();
		    this._uploadDialog.InvokeShowInForeground();
		}

		/// <summary>
		/// The old progress control is removed and Upload adds a new one. AsNewVersion uploads over
		/// request.File, the file found by HandleNameConflict.
		/// </summary>
		private void progressControl_RetryUpload(object sender, EventArgs e)
		{
			var eventArgs = e as RetryUploadEventArgs;
			var progressControl = sender as ComposeUploadProgressControl;
			if (progressControl != null && eventArgs != null && eventArgs.Request != null)
			{
				_uploadDialog.RemoveProgressControl(progressControl);
				ShowUploadDialog();
				var request = eventArgs.Request;
				request.Progress = new BoxProgress();
				request.CancellationToken = new CancellationTokenSource();
				// Uploading, not Starting, so that ProcessUploads does not start it a second time.
				request.Status = UploadStatus.Uploading;

				if (eventArgs.AsNewVersion)
				{
					Upload(request, false);
				}
				else
				{
					Upload(request);
				}			
			}
		}

        private void Upload(BoxUploadRequest request, bool newFileUpload = true)
		{
			// The control is added before the call, so an exception thrown at once still has a
			// control to report to; in that case task stays null and no continuation is attached.
			var progressControl = this._uploadDialog.AddNewUploadControl(request);
			progressControl.RetryUpload += progressControl_RetryUpload;
			Task<IBoxResponse<BoxFile>> task = null;
		    
			try
			{
				//newFileUpload is false if upload is a new version upload
				if (newFileUpload)
				{
                    task = ClientService.UploadFile(request.Path, request.FileName, request.Destination, request.CancellationToken.Token, request.Progress);
				}
				else
				{
					task = ClientService.UploadNewVersion(request.Path, request.FileName, request.File.Id, request.CancellationToken.Token, request.Progress);
				}
			}
			catch (Exception ex)
			{
				request.Status = UploadStatus.Exception;
				HandleUploadException(ex, progressControl, request);
			}

		    if (task != null)
		    {
		        task.ContinueWith((completedTask) =>
		        {
                    // Success requires the task to be not canceled, free of exceptions and to
                    // return a response object. Anything else goes to HandleUploadException, and a
                    // task that finished with a null response passes a null exception.
                    if (completedTask.Status != TaskStatus.Canceled && completedTask.Exception == null && completedTask.Result != null
                        && completedTask.Result.ResponseObject != null)
                    {
                        request.File = completedTask.Result.ResponseObject;
                        request.Status = UploadStatus.CreatingLink;
                        progressControl.UpdateProgressWithSuccess(completedTask.Result.ResponseObject);
                        GenerateAndInsertSharedLink(request, progressControl);
                    }
                    else
                    {
                        if (completedTask.Status == TaskStatus.Canceled)
                        {
                            request.Status = UploadStatus.Canceled;
                            progressControl.CancelUpload();
                        }
                        else
                        {
                            request.Status = UploadStatus.Exception;

                            HandleUploadException(completedTask.Exception, progressControl, request);

                        }
                    }
                });
		    }
		}

		public void CloseUploadDialog()
		{
			if (_uploadDialog != null && _uploadDialog.Visible)
			_uploadDialog.Close();
		}

		private void HandleUploadException(Exception ex, ComposeUploadProgressControl progressControl,
			BoxUploadRequest request)
		{
			// A faulted task wraps the BoxException in an AggregateException, so one level of
			// InnerException is also checked.
			var exception = ex as BoxException;
			if (exception == null)
			{
				exception = ex?.InnerException as BoxException;
			}
            
			if (exception != null)
			{
				// A conflict is not shown as a failure but handed to HandleNameConflict; a 401 is
				// shown and also logs the user out.
				if (exception.StatusCode == HttpStatusCode.Conflict)
				{
					HandleNameConflict(progressControl, request);
					return;
				}

				progressControl.UploadFailed(exception);
                
				if (exception.StatusCode == HttpStatusCode.Unauthorized)
				{
					LoginViewManager.Logout();
				}
			}
			else
			{
				// A task that completed with no file has no exception; a direct one may have no inner one.
				progressControl.UploadFailed(ex?.InnerException ?? ex);
			}
		}

		/// <summary>
		/// Checks Access here, not EffectiveAccess as AttachBoxResource does; a matching link is
		/// inserted without a new request.
		/// </summary>
		private void GenerateAndInsertSharedLink(BoxUploadRequest request, ComposeUploadProgressControl progressControl)
		{
			//See if the file already has an existing shared link
			if (request.File.SharedLink != null && request.File.SharedLink.Access != null &&  request.File.SharedLink.Access.Value == request.AccessType)
			{
				_writeToEmailSemaphore.WaitOne();
				Globals.ThisAddIn.InvokeFuncOnMainThread(CommonUtils.InsertLinks, new List<BoxResource>(){request.File}, Message, false);
				_writeToEmailSemaphore.Release();
				_uploadDialog.RemoveProgressControl(progressControl);
				return;
			}
			try
			{
				var sharedLinkRequest = new BoxSharedLinkRequest
				{
					Access = request.AccessType.ToString()
				};

				var response = ClientService.CreateSharedLink(request.File.Id, sharedLinkRequest, false, Constants.ShareFields);
				// A null response leaves the progress control in place and the status at
				// CreatingLink.
				if (response != null && response.ResponseObject != null)
				{
					request.File = response.ResponseObject;
					request.Status = UploadStatus.Complete;
					_writeToEmailSemaphore.WaitOne();
                    Globals.ThisAddIn.InvokeFuncOnMainThread(CommonUtils.InsertLinks, new List<BoxResource>() { request.File }, Message, false);
					_writeToEmailSemaphore.Release();
					_uploadDialog.RemoveProgressControl(progressControl);
				}
			}
			catch (BoxException exception)
			{
				if (exception.StatusCode == HttpStatusCode.Unauthorized)
				{
					LoginViewManager.Logout();
				}

				progressControl.SharedLinkGenerationFailed(exception);
			}
            catch (Exception ex)
            {
                Logging.LogException(ex, Logging.GetModuleAndMethodName());    
                progressControl.SharedLinkGenerationFailed(ex);
            }
		}

		private void HandleNameConflict(ComposeUploadProgressControl progressControl, BoxUploadRequest request)
		{
			// Runs on a pool thread. It lists the destination folder and looks for a file with the
			// same name, ignoring case.
			ThreadPool.QueueUserWorkItem((state) => {
				try
				{
					var folderItemsResponse = ClientService.GetFolderItems(request.Destination.Id, Constants.SearchFieldsExpanded).ResponseObject;
					if (folderItemsResponse != null && folderItemsResponse.entries != null)
					{
						var conflictingFile = folderItemsResponse.entries.FirstOrDefault(file => file.Name.Equals(request.FileName, StringComparison.InvariantCultureIgnoreCase) && file is BoxFile);
						if (conflictingFile != null)
						{
							request.File = (BoxFile) conflictingFile;
							// Same SHA-1 as the local file means the content already exists, so
							// that file is linked as the upload; different content offers a
							// new-version upload instead.
							if (request.File.Sha1.Equals(CommonFunctions.GetSha1(request.Path), StringComparison.InvariantCultureIgnoreCase))
							{
								GenerateAndInsertSharedLink(request, progressControl);
							}
							else
							{
								progressControl.UpdateWithNewVersionLink();
								_uploadDialog.InvokeShowInForeground();
							}
						}
						else
						{
							// No matching file, or an empty listing, raises a conflict that the
							// catch below reports as a failed upload.
							throw new BoxException {StatusCode = HttpStatusCode.Conflict};
						}
					}
					else
					{
						throw new BoxException { StatusCode = HttpStatusCode.Conflict };
					}
				}
				catch (Exception ex)
				{
					_uploadDialog.InvokeShowInForeground();
					progressControl.UploadFailed(ex);
				}
			});
		}
		#endregion

		#region Local Functions
		private string SaveAttachmentLocally(Outlook.Attachment attachment)
		{
			// The attachment keeps its own file name, the name it is uploaded with, in a folder of its
			// own, so the same name saved twice does not overwrite the earlier file.
			var folder = IOPath.Combine(DataStoreService.TempFolderPath(), Guid.NewGuid().ToString("N"));
			System.IO.Directory.CreateDirectory(folder);
			var path = IOPath.Combine(folder, attachment.FileName);
			attachment.SaveAsFile(path);
			return path;
		}
		#endregion

		/// <summary>
		/// Clearing these makes the next attachment ask again for the folder and the upload choice.
		/// </summary>
		private void LoginViewManager_UserLoggedIn(object sender, EventArgs e)
		{
			_filePickerShown = false;
			DefaultUploadChoiceSet = false;
		}

		/// <summary>
		/// Each is resolved through the service locator on every access.
		/// </summary>
		private static FilePickerViewManager FilePickerViewManager { get { return ServiceLocator.Instance.GetService<FilePickerViewManager>(); } }
		private static IDataStoreService DataStoreService { get { return ServiceLocator.Instance.GetService<IDataStoreService>(); } }
		private static BoxClientService ClientService { get { return ServiceLocator.Instance.GetService<BoxClientService>(); } }
		private static LoginViewManager LoginViewManager { get { return ServiceLocator.Instance.GetService<LoginViewManager>(); } }
	}

	/// <summary>
	/// State of one file upload. Its status goes Starting, Uploading, CreatingLink, Complete, or
	/// ends at Canceled or Exception; File is set after the upload or the conflict lookup and is
	/// used for new-version uploads.
	/// </summary>
	public class BoxUploadRequest
	{
        public string FileName { get; set; }
		public string Path { get; set; }
		public BoxFile File { get; set; }
		public BoxFolder Destination { get; set; }
		public BoxSharedLinkAccessType AccessType { get; set; }
		public UploadStatus Status { get; set; }
		public CancellationTokenSource CancellationToken { get; set; }
		public IBoxProgress<int> Progress { get; set; }
	}
}
