using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Box.Backstage.Forms;
using Box.Backstage.Services;
using Box.FileSharing;
using Box.GlobalLibrary;
using Box.OutLook_AddIn.Forms;

namespace Box.Backstage.Managers
{
    /// <summary>
    /// One view in a picker's back stack: a folder with its items, or search results, which have no
    /// Parent.
    /// </summary>
    public class BackStackItem
    {
        public BoxFolder Parent { get; set; }
        public List<BoxResource> ChildResources { get; set; }
        public string SearchKeyword { get; set; }
    }

    /// <summary>
    /// Drives the three pickers: the back stack of folders and search results they show, and the
    /// service calls behind their buttons. Calls run off the UI thread and end with
    /// FolderFetchCompleted; a failed call shows its error and, on a 401, signs the user out.
    /// </summary>
    public class FilePickerViewManager
    {
        private enum SortColumn { None, Name, Date, Size, Owner }

        #region Fields
        private readonly List<BackStackItem> _backStack = new List<BackStackItem>();
        private SortColumn _sortColumn = SortColumn.None;
        private bool _sortDescending;
        #endregion

        #region Events
        /// <summary>
        /// Raised off the UI thread when the view has changed: with SearchEventArgs for search
        /// results, RenameNewFolderEventArgs after a create or a rename, plain EventArgs otherwise.
        /// </summary>
        public event EventHandler FolderFetchCompleted;
        #endregion

        #region Properties
        public List<BackStackItem> BackStack
        {
            get { return _backStack; }
        }

        public string LastViewedFolderId { get; set; }

        public AddFromBoxPickerResult AddFromBoxPickerResult { get; set; }
        #endregion

        #region Pickers
        /// <summary>
        /// The folder chosen to save attachments to, or null when the picker is cancelled.
        /// </summary>
        public BoxFolder ShowFolderPicker(int attachmentCount)
        {
            using (var picker = new FolderPickerForm(attachmentCount))
            {
                OpenOnShown(picker, LastViewedFolderId);
                return picker.ShowDialog() == DialogResult.OK ? picker.DefaultSelectedFolder : null;
            }
        }

        /// <summary>
        /// The folder to upload to and the access for the links, or null when the picker is
        /// cancelled. The picker opens on folderId when one is given.
        /// </summary>
        public FolderPickerWithAccessResult ShowFolderPickerWithAccess(string folderId)
        {
            using (var picker = new FolderPickerWithAccessForm())
            {
                OpenOnShown(picker, folderId ?? LastViewedFolderId);
                if (picker.ShowDialog() != DialogResult.OK)
                {
                    return null;
                }
                FolderPickerWithAccessResult result = picker.Result();
                result.SelectedFolder = LastBackStackItem().Parent;
                return result;
            }
        }

        /// <summary>
        /// The files and folders picked and the access for their links, or null when the picker is
        /// cancelled.
        /// </summary>
        public AddFromBoxPickerResult ShowAddFromBoxPicker()
        {
            using (var picker = new AttachFromBoxFilePickerForm(this))
            {
                AddFromBoxPickerResult = null;
                OpenOnShown(picker, LastViewedFolderId);
                return picker.ShowDialog() == DialogResult.OK ? AddFromBoxPickerResult : null;
            }
        }

        private void OpenOnShown(Form picker, string folderId)
        {
            lock (_backStack)
            {
                _backStack.Clear();
            }
            picker.Shown += (sender, e) => LoadFolder(folderId ?? Constants.RootFolderId);
        }
        #endregion

        #region Navigation
        public BackStackItem LastBackStackItem()
        {
            lock (_backStack)
            {
                return _backStack.LastOrDefault();
            }
        }

        public bool IsSearchResults()
        {
            BackStackItem item = LastBackStackItem();
            return item != null && item.Parent == null;
        }

        public void LoadFolder(string folderId)
        {
            Run(() =>
            {
                BackStackItem item = FetchFolder(folderId);
                lock (_backStack)
                {
                    _backStack.Add(item);
                }
                return EventArgs.Empty;
            }, "ErrorFetchingFiles", "ErrorFetchingFilesLogin");
        }

        /// <summary>
        /// Goes back to the view before this one, fetched again; the first view stays.
        /// </summary>
        public void BackTrack()
        {
            lock (_backStack)
            {
                if (_backStack.Count > 1)
                {
                    _backStack.RemoveAt(_backStack.Count - 1);
                }
            }
            Refresh();
        }

        /// <summary>
        /// Loads the view in sight again, folder or search results.
        /// </summary>
        public void Refresh()
        {
            BackStackItem item = LastBackStackItem();
            if (item == null)
            {
                LoadFolder(Constants.RootFolderId);
            }
            else if (item.Parent == null)
            {
                Search(item.SearchKeyword);
            }
            else
            {
                Run(() => ReloadLastItem(EventArgs.Empty), "ErrorFetchingFiles", "ErrorFetchingFilesLogin");
            }
        }

        /// <summary>
        /// Shows the items whose name holds the keyword, in place of earlier search results.
        /// </summary>
        public void Search(string keyword)
        {
            Run(() =>
            {
                BackStackItem item = FetchSearch(keyword);
                lock (_backStack)
                {
                    if (IsSearchResults())
                    {
                        _backStack.RemoveAt(_backStack.Count - 1);
                    }
                    _backStack.Add(item);
                }
                return new SearchEventArgs { Keyword = keyword };
            }, "ErrorFetchingFiles", "ErrorFetchingFilesLogin");
        }

        /// <summary>
        /// Leaves the search results for the folder that was in view before them, fetched again.
        /// </summary>
        public void RemoveSearch()
        {
            lock (_backStack)
            {
                while (IsSearchResults())
                {
                    _backStack.RemoveAt(_backStack.Count - 1);
                }
            }
            Refresh();
        }
        #endregion

        #region Changes
        public void CreateNewFolder(string name)
        {
            Run(() =>
            {
                ClientService.CreateFolder(LastBackStackItem().Parent.Id, name);
                return ReloadLastItem(new RenameNewFolderEventArgs());
            }, "ErrorCreatingFolder", "ErrorCreatingFolderLogin", new Dictionary<HttpStatusCode, string>
            {
                { HttpStatusCode.Conflict, "ErrorCreatingFolderConflict" },
                { HttpStatusCode.Forbidden, "UploadFolderPermissions" }
            });
        }

        public void RenameItem(BoxResource resource, string newName)
        {
            Run(() =>
            {
                ClientService.Rename(resource.Id, newName);
                return ReloadLastItem(new RenameNewFolderEventArgs());
            }, "ErrorRenaming", "ErrorRenamingLogin", new Dictionary<HttpStatusCode, string>
            {
                { HttpStatusCode.Conflict, "ErrorRenamingConflict" }
            });
        }

        public void DeleteItem(BoxResource resource)
        {
            Run(() =>
            {
                ClientService.Delete(resource.Id);
                return ReloadLastItem(EventArgs.Empty);
            }, "ErrorDeleting", "ErrorDeletingLogin", new Dictionary<HttpStatusCode, string>
            {
                { HttpStatusCode.Forbidden, "ErrorDeletingPermissions" }
            });
        }
        #endregion

        #region Sorting
        /// <summary>
        /// Folders come first, then files, each in the column's order; sorting by the same column
        /// again reverses it.
        /// </summary>
        public void SortByName()
        {
            SortBy(SortColumn.Name);
        }

        public void SortByDate()
        {
            SortBy(SortColumn.Date);
        }

        public void SortBySize()
        {
            SortBy(SortColumn.Size);
        }

        public void SortByOwner()
        {
            SortBy(SortColumn.Owner);
        }

        private void SortBy(SortColumn column)
        {
            _sortDescending = _sortColumn == column && !_sortDescending;
            _sortColumn = column;
            BackStackItem item = LastBackStackItem();
            if (item != null)
            {
                item.ChildResources = Sort(item.ChildResources);
            }
            FireFolderFetchCompleted(EventArgs.Empty);
        }

        private List<BoxResource> Sort(IEnumerable<BoxResource> resources)
        {
            var byKind = resources.OrderBy(resource => resource is BoxFolder ? 0 : 1);
            switch (_sortColumn)
            {
                case SortColumn.Name:
                    return Order(byKind, resource => resource.Name, StringComparer.CurrentCultureIgnoreCase);
                case SortColumn.Date:
                    return Order(byKind, resource => resource.ModifiedAt, Comparer<DateTime?>.Default);
                case SortColumn.Size:
                    return Order(byKind, resource => resource.Size, Comparer<long?>.Default);
                case SortColumn.Owner:
                    return Order(byKind, resource => resource.OwnedBy == null ? null : resource.OwnedBy.Login, StringComparer.CurrentCultureIgnoreCase);
                default:
                    return byKind.ToList();
            }
        }

        private List<BoxResource> Order<TKey>(IOrderedEnumerable<BoxResource> resources, Func<BoxResource, TKey> key, IComparer<TKey> comparer)
        {
            return (_sortDescending ? resources.ThenByDescending(key, comparer) : resources.ThenBy(key, comparer)).ToList();
        }
        #endregion

        #region Service calls
        private BackStackItem FetchFolder(string folderId)
        {
            BoxFolder folder = ClientService.GetFolder(folderId, Constants.FolderFieldsWithSharedLink).ResponseObject;
            BoxCollection<BoxResource> items = ClientService.GetFolderItems(folderId, Constants.FolderFieldsWithSharedLink).ResponseObject;
            return new BackStackItem { Parent = folder, ChildResources = Sort(items.entries) };
        }

        private BackStackItem FetchSearch(string keyword)
        {
            BoxCollection<BoxResource> items = ClientService.Search(keyword, Constants.SearchFieldsWithSharedLink).ResponseObject;
            return new BackStackItem { SearchKeyword = keyword, ChildResources = Sort(items.entries.Take(Constants.MaxSearchResult)) };
        }

        /// <summary>
        /// Fetches the view in sight again and puts it in place of the old one.
        /// </summary>
        private EventArgs ReloadLastItem(EventArgs completedArgs)
        {
            BackStackItem item = LastBackStackItem();
            BackStackItem reloaded = item.Parent == null ? FetchSearch(item.SearchKeyword) : FetchFolder(item.Parent.Id);
            lock (_backStack)
            {
                int index = _backStack.LastIndexOf(item);
                if (index >= 0)
                {
                    _backStack[index] = reloaded;
                }
            }
            return completedArgs;
        }

        /// <summary>
        /// Runs the call on a pool thread. A failure shows the string for its status code, the
        /// login string on a 401 (which also signs out) or the generic one, and the view in sight
        /// is shown again.
        /// </summary>
        private void Run(Func<EventArgs> call, string errorKey, string loginErrorKey, Dictionary<HttpStatusCode, string> errorKeys = null)
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                EventArgs completedArgs = EventArgs.Empty;
                try
                {
                    completedArgs = call();
                }
                catch (BoxException exception)
                {
                    string key;
                    if (exception.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LoginViewManager.Logout();
                        key = loginErrorKey;
                    }
                    else if (errorKeys == null || !errorKeys.TryGetValue(exception.StatusCode, out key))
                    {
                        key = errorKey;
                    }
                    new BoxMessageBox(MessageBoxButtons.OK).ShowDialogWithInvoke(key);
                }
                catch (Exception exception)
                {
                    Logging.LogException(exception, Logging.GetModuleAndMethodName());
                    new BoxMessageBox(MessageBoxButtons.OK).ShowDialogWithInvoke(errorKey);
                }
                FireFolderFetchCompleted(completedArgs);
            });
        }

        /// <summary>
        /// Each handler is called on its own, so a picker that is gone can't stop the others.
        /// </summary>
        private void FireFolderFetchCompleted(EventArgs e)
        {
            EventHandler handlers = FolderFetchCompleted;
            if (handlers == null)
            {
                return;
            }
            foreach (EventHandler handler in handlers.GetInvocationList())
            {
                try
                {
                    handler(this, e);
                }
                catch (Exception exception)
                {
                    Logging.LogException(exception, Logging.GetModuleAndMethodName());
                }
            }
        }
        #endregion

        #region Services
        private static BoxClientService ClientService
        {
            get { return ServiceLocator.Instance.GetService<BoxClientService>(); }
        }

        private static LoginViewManager LoginViewManager
        {
            get { return ServiceLocator.Instance.GetService<LoginViewManager>(); }
        }
        #endregion
    }
}
