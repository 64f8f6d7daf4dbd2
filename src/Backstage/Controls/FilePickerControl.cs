/*
 * A Windows Forms user control for browsing, searching, creating, renaming and deleting folders
 * and files through a shared FilePickerViewManager. UI actions only ask the manager to load,
 * search, sort or change items, and they show a loading image while waiting. When the manager
 * raises FolderFetchCompleted, possibly off the UI thread, the list, the path combo and the
 * buttons are rebuilt from the last back stack item. The last created or renamed item is kept in a
 * field so the rebuilt list can scroll to it. Callers should call CleanUp before discarding the
 * control so the manager's event stops referencing it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Box.Backstage.Utils;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Box.FileSharing;
using Box.Backstage.Forms;
using Box.Backstage.Managers;
using Box.Backstage.Services;

namespace Box.Backstage.Controls
{
    /// <summary>
    /// Summary description for FilePickerControl.
    /// </summary>
    public class FilePickerControl : UserControl
    {
        #region EventHandlers

        /// <summary>
        /// Raised with null event args for every item whose selection state changes, so one click
        /// that moves the selection can raise it more than once.
        /// </summary>
        public event EventHandler SelectionChanged;
        /// <summary>
        /// Raised when a file, not a folder, is activated in the list.
        /// </summary>
        public event EventHandler FileDoubleClicked;
        #endregion

        #region Fields
        /// <summary>
        /// When true, files are still listed but drawn in light gray.
        /// </summary>
        private readonly bool _hideFiles;
        /// <summary>
        /// Holds only the name and kind (file or folder) of the last created or renamed item. After
        /// a refresh, the list uses it to find, scroll to and select that item.
        /// </summary>
        private BoxResource _modifiedItem;

        /// <summary>
        /// Used with Invoke to pass the refreshed flag across threads into LoadDataToDisplay.
        /// </summary>
        private delegate void UpdateFilePickerDelegate(bool scrollTo);
        private delegate void UpdateUiDelegate();
        #endregion

        #region LifeCycle/Init
        /// <summary>
        /// InitializeComponent must run first because it creates every child control used below.
        /// The image list must be set before any list rebuild, because icon indexes are looked up
        /// in it.
        /// </summary>
        public FilePickerControl(bool multiSelectEnabled = false, bool showTypeCheckBox = true, bool hideFiles = false)
            : base()
        {
            InitializeComponent();
            InitializeResources();
            InitializeImageList();

            // Register events
            ItemListView.ItemActivate += OpenFileFolder_Click;
            ItemListView.ColumnClick += ItemListView_ColumnClick;
            ItemListView.AfterLabelEdit += ItemListView_AfterLabelEdit;
            ItemListView.ItemSelectionChanged += ItemListView_ItemSelectionChanged;
            // The manager is resolved from the service locator, so this subscription references
            // the control until CleanUp removes it.
            PickerViewManager.FolderFetchCompleted += PickerViewManager_FolderFetchCompleted;
            SearchBox.ExecuteSearchStarted += SearchBox_ExecuteSearchStarted;
            SearchBox.SearchCanceled += SearchBox_SearchCanceled;
            ItemListView.MouseDown += ItemListView_MouseDown;
            NewFolderButton.Click += NewFolderButton_Click;
            pathComboBox.SelectedIndexChanged += pathComboBox_SelectedIndexChanged;

            // Setup tool tips
            toolTip.SetToolTip(ButtonBack, CommonFunctions.GetString("ToolTipBack"));
            toolTip.SetToolTip(RefreshButton, CommonFunctions.GetString("ToolTipRefresh"));
            toolTip.SetToolTip(NewFolderButton, CommonFunctions.GetString("ToolTipNewFolder"));

            // Set before the list can be rebuilt below, so files are shown greyed out from the start.
            this._hideFiles = hideFiles;

            // Toggling the filter only rebuilds the list from the data already fetched. It does
            // not ask the manager for a new fetch.
            this.typeCheckBox.CheckStateChanged += ((sender, e) => { PopulateFileFolderListView(); });
            this.typeCheckBox.Visible = showTypeCheckBox;
            // The designer leaves the box unchecked, so setting it to true here changes its state
            // and rebuilds the list during construction.
            this.typeCheckBox.Checked = showTypeCheckBox;

            ItemListView.MultiSelect = multiSelectEnabled;
        }
        /// <summary>
        /// Returns the list view's own collection, so it reflects later selection changes.
        /// </summary>
        public ListView.SelectedListViewItemCollection SelectedItems()
        {
            return ItemListView.SelectedItems;
        }

        public void ClearAllSelection()
        {
            ItemListView.SelectedItems.Clear();
        }
        /// <summary>
        /// Detaches from the manager event. Without it, later fetches would still call into this
        /// control.
        /// </summary>
        public void CleanUp()
        {
            PickerViewManager.FolderFetchCompleted -= PickerViewManager_FolderFetchCompleted;
        }

        /// <summary>
        /// Returns null while search results are shown, because the combo's only item is then a
        /// string, not a BoxFolder.
        /// </summary>
        public BoxFolder CurrentBoxFolder()
        {
            return pathComboBox.SelectedItem as BoxFolder;
        }

        private void pathComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The combo always selects its last entry, which is the current folder after each
            // rebuild. That programmatic selection therefore never starts a reload, and only
            // picking an ancestor does.
            if (pathComboBox.SelectedIndex < (pathComboBox.Items.Count - 1)) // Do not allow selecting the current path
            {
                BoxFolder folder = pathComboBox.SelectedItem as BoxFolder;

                if (null != folder)
                {
                    loadingImage.Visible = true;
                    PickerViewManager.LoadFolder(folder.Id);
                }
            }
        }

        /// <summary>
        /// The placeholder item has no Tag. ItemListView_AfterLabelEdit relies on that to tell a
        /// new folder from a rename.
        /// </summary>
        private void NewFolderButton_Click(object sender, EventArgs e)
        {
            // Need to do begin edit before the user can type in the name
            ListViewItem item = ItemListView.Items.Add(CommonFunctions.GetString("NewFolder"), ItemListView.SmallImageList.Images.IndexOfKey(Constants.FolderPrivateIconPath));
            item.BeginEdit();
        }

        /// <summary>
        /// Acts only on the first selected item and asks for confirmation before the manager
        /// deletes it. The list is updated only when the manager reports completion.
        /// </summary>
        private void contextMenuStrip_DeleteClicked(object sender, EventArgs e)
        {
            if (ItemListView.SelectedItems.Count > 0)
            {
                BoxResource resource = ItemListView.SelectedItems[0].Tag as BoxResource;

                if (null != resource)
                {
                    BoxMessageBox confirmBox = new BoxMessageBox(MessageBoxButtons.OKCancel);
                    DialogResult dialogResult = confirmBox.ShowDialogWithTitleAndInvoke("FilePickerDeleteTitle", "FilePickerConfirmDelete", resource.Name);
                    if (dialogResult == DialogResult.OK)
                    {
                        loadingImage.Visible = true;
                        PickerViewManager.DeleteItem(resource);
                    }
                }
            }
        }

        private void contextMenuStrip_RenameClicked(object sender, EventArgs e)
        {
            if (ItemListView.SelectedItems.Count > 0)
            {
                var selectedItem = ItemListView.SelectedItems[0];
                selectedItem.BeginEdit();
            }
        }

        /// <summary>
        /// The menu is rebuilt on each right click and only when fewer than two items are selected.
        /// Clicking an item offers Delete and Rename, and clicking empty space offers New Folder.
        /// </summary>
        private void ItemListView_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && ItemListView.SelectedItems.Count < 2)
            {
                var hti = ItemListView.HitTest(e.X, e.Y);

                contextMenuStrip.Items.Clear();

                if (hti.Item != null)
                {
                    contextMenuStrip.Items.Add(CommonFunctions.GetString("Delete"), CommonFunctions.GetObject("delete") as Image, contextMenuStrip_DeleteClicked);
                    contextMenuStrip.Items.Add(CommonFunctions.GetString("Rename"), CommonFunctions.GetObject("rename") as Image, contextMenuStrip_RenameClicked);
                    var point = e.Location;
                    // e.Location is relative to the list view, but the menu is shown relative to
                    // this control, so the list view's offset is added.
                    point.Offset(ItemListView.Location);
                    contextMenuStrip.Show(this, point);
                }
                else
                {
                    if (null != PickerViewManager.LastBackStackItem().Parent) // Do not allow creating a folder in Search results
                    {
                        contextMenuStrip.Items.Add(CommonFunctions.GetString("ToolTipNewFolder"), CommonFunctions.GetObject("new_folder") as Image, NewFolderButton_Click);
                        var point = e.Location;
                        point.Offset(ItemListView.Location);
                        contextMenuStrip.Show(this, point);
                    }
                }
            }
        }

        private static void SearchBox_SearchCanceled(object sender, EventArgs e)
        {
            PickerViewManager.RemoveSearch();
        }

        /// <summary>
        /// Blank or whitespace keywords are ignored, so no search starts and the loading image
        /// stays hidden.
        /// </summary>
        private void SearchBox_ExecuteSearchStarted(object sender, EventArgs e)
        {
            SearchEventArgs searchEventArgs = e as SearchEventArgs;

            if (null != searchEventArgs && !string.IsNullOrWhiteSpace(searchEventArgs.Keyword))
            {
                loadingImage.Visible = true;
                PickerViewManager.Search(searchEventArgs.Keyword);
            }
        }

        /// <summary>
        /// e.Label is null when the edit is cancelled or left unchanged, so it is treated as an
        /// empty string.
        /// </summary>
        void ItemListView_AfterLabelEdit(object sender, LabelEditEventArgs e)
        {
            string newName = (e.Label ?? string.Empty).Trim();
            if (ItemListView.Items[e.Item].Tag == null) // New Folder
            {
                // An empty name for a new folder falls back to the default "NewFolder" text, while
                // an empty name for a rename does nothing.
                newName = string.IsNullOrWhiteSpace(newName) ? CommonFunctions.GetString("NewFolder") : newName;
                loadingImage.Visible = true;
                PickerViewManager.CreateNewFolder(newName);
                this._modifiedItem = new BoxFolder { Name = newName };
            }
            else if (ItemListView.SelectedItems.Count > 0 && !string.IsNullOrWhiteSpace(newName)) // Rename
            {
                BoxResource resource = ItemListView.SelectedItems[0].Tag as BoxResource;

                if (null != resource)
                {
                    loadingImage.Visible = true;
                    PickerViewManager.RenameItem(resource, newName);
                    this._modifiedItem = resource is BoxFile ? new BoxFile { Name = newName } : (BoxResource)new BoxFolder { Name = newName };
                }
            }
        }

        /// <summary>
        /// Column indexes follow the column order set in InitializeResources: 0 name, 1 modified
        /// date, 2 size and 3 owner. Sorting itself is left to the manager.
        /// </summary>
        private static void ItemListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (e.Column == 0) //name
            {
                PickerViewManager.SortByName();
            }
            else if (e.Column == 1) //date
            {
                PickerViewManager.SortByDate();
            }
            else if (e.Column == 2) //size
            {
                PickerViewManager.SortBySize();
            }
            else if (e.Column == 3) //OwnedBy
            {
                PickerViewManager.SortByOwner();
            }
        }

        /// <summary>
        /// Handles ItemActivate and looks only at the first selected item. A folder is loaded
        /// through the manager, and a file raises FileDoubleClicked.
        /// </summary>
        public void OpenFileFolder_Click(object sender, EventArgs e)
        {
            if (ItemListView.SelectedItems.Count > 0)
            {
                object tag = ItemListView.SelectedItems[0].Tag;

                if (tag is BoxFolder)
                {
                    this.loadingImage.Visible = true;
                    PickerViewManager.LoadFolder((tag as BoxFolder).Id);
                }
                else if (tag is BoxFile)
                {
                    CommonFunctions.FireEvent(this, FileDoubleClicked);
                }
            }
        }

        /// <summary>
        /// Decides whether the result is still wanted, then updates the UI on the UI thread. A
        /// search result is kept only if its keyword still equals the search box text, so the
        /// results of an older search are dropped.
        /// </summary>
        private void PickerViewManager_FolderFetchCompleted(object sender, EventArgs e)
        {
            bool isValid = false;
            bool isRefreshed = false;
            if (e is SearchEventArgs)
            {
                var searchEventArgs = (SearchEventArgs)e;
                isValid = !string.IsNullOrEmpty(searchEventArgs.Keyword) && searchEventArgs.Keyword.Equals(SearchBox.SearchKeyword);
            }
            else if (e is RenameNewFolderEventArgs)
            {
                // Only create and rename completions set the refreshed flag, which later makes the
                // list scroll to _modifiedItem.
                isRefreshed = true;
                isValid = true;
            }
            else
            {
                isValid = true;
            }

            // Skips the UI update while the control is being disposed.
            if (!Disposing)
            {
                // The event may come from a background thread. In that case both the loading image
                // and the rebuild are marshalled with Invoke.
                if (this.loadingImage.InvokeRequired)
                {
                    UpdateUiDelegate callBack = delegate()
                    {
                        this.loadingImage.Visible = false;
                    };

                    if (isValid)
                    {
                        this.Invoke(callBack);
                        UpdateFilePickerDelegate updateFilePickerDelegate = new UpdateFilePickerDelegate(LoadDataToDisplay);
                        this.Invoke(updateFilePickerDelegate, isRefreshed);
                    }
                }
                else if (isValid)
                {
                    this.loadingImage.Visible = false;
                    LoadDataToDisplay(isRefreshed);
                }
            }
        }

        /// <summary>
        /// Fire the selectionChanged event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ItemListView_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (null != SelectionChanged)
            {
                SelectionChanged(this, null);
            }
        }

        /// <summary>
        /// Rebuilds every part that depends on the back stack. The combo is rebuilt after the list,
        /// and the buttons last, because they read the same last back stack item.
        /// </summary>
        private void LoadDataToDisplay(bool scrollToItem = false)
        {
            PopulateFileFolderListView(scrollToItem);
            PopulatePathComboBox();
            SetBackButtonVisibility();
            SetNewFolderButtonEnabled();
        }

        /// <summary>
        /// Clears the list, then refills it from the children of the last back stack item. With an
        /// empty back stack the list stays empty.
        /// </summary>
        private void PopulateFileFolderListView(bool scrollToItem = false)
        {
            ItemListView.Items.Clear();
            int treeDepth = PickerViewManager.BackStack.Count;

            if (treeDepth > 0)
            {
                foreach (BoxResource item in PickerViewManager.LastBackStackItem().ChildResources)
                {
                    // Web links are never listed. Folders are always listed, and files are listed
                    // only when the type filter is off or their name is a supported document type.
                    if (!(item is BoxWebLink))
                    {
                        if (!(item is BoxFile) || !this.typeCheckBox.Checked || CommonFunctions.IsSupportedDocumentType(item.Name))
                        {
                            // Starts from the unsupported icon. A folder's icon depends on
                            // HasCollaborators being true. A file's icon is keyed by the text
                            // after its last dot, so "a.v2.docx" looks up "docx" and "README"
                            // keeps the unsupported icon.
                            int idx = ItemListView.SmallImageList.Images.IndexOfKey(Constants.UnsupportedIconPath);
                            if (item is BoxFolder)
                            {
                                BoxFolder folder = item as BoxFolder;
                                if (folder.HasCollaborators.HasValue && folder.HasCollaborators.Value)
                                {
                                    idx = ItemListView.SmallImageList.Images.IndexOfKey(Constants.FolderCollabIconPath);
                                }
                                else
                                {
                                    idx = ItemListView.SmallImageList.Images.IndexOfKey(Constants.FolderPrivateIconPath);
                                }
                            }
                            else
                            {
                                string[] split = item.Name.Split('.');
                                if (split.Length > 1 && ItemListView.SmallImageList.Images.ContainsKey(split[split.Length - 1]))
                                {
                                    idx = ItemListView.SmallImageList.Images.IndexOfKey(split[split.Length - 1]);
                                }
                            }

                            ListViewItem listViewItem = new ListViewItem(item.Name, idx);
                            // Sub-items follow the column order: modified date, size (empty for
                            // folders) and owner login. ModifiedAt, OwnedBy and a file's Size must
                            // be set, or .Value and .Login throw.
                            listViewItem.SubItems.Add(item.ModifiedAt.Value.ToString());
                            if (item is BoxFile)
                            {
                                listViewItem.SubItems.Add(TranslateFileSize(item.Size.Value));
                                if (this._hideFiles)
                                {
                                    listViewItem.ForeColor = System.Drawing.Color.LightGray;
                                }
                            }
                            else
                            {
                                listViewItem.SubItems.Add(string.Empty);
                            }
                            listViewItem.SubItems.Add(item.OwnedBy.Login);

                            listViewItem.Tag = item;
                            ItemListView.Items.Add(listViewItem);
                        }
                    }
                }

                if (scrollToItem && null != this._modifiedItem) // Scroll to and select the renamed item
                {
                    IEnumerable<ListViewItem> items = ItemListView.Items.Cast<ListViewItem>();
                    ListViewItem listViewItem;
                    if (!(this._modifiedItem is BoxFile))
                    {
                        // Picks the first item of the same kind whose name matches ignoring case,
                        // so two same-named items of one kind select only the first.
                        listViewItem = items.FirstOrDefault(item => item.Tag is BoxFolder && ((BoxFolder)item.Tag).Name.Equals(this._modifiedItem.Name, StringComparison.InvariantCultureIgnoreCase));
                    }
                    else
                    {
                        listViewItem = items.FirstOrDefault(item => item.Tag is BoxFile && ((BoxFile)item.Tag).Name.Equals(this._modifiedItem.Name, StringComparison.InvariantCultureIgnoreCase));
                    }

                    if (null != listViewItem)
                    {
                        int index = listViewItem.Index;
                        ItemListView.EnsureVisible(index);
                        ItemListView.Items[index].Selected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the path combo. In a folder it lists the ancestors from PathCollection, followed
        /// by the current folder. Search results get a single formatted string.
        /// </summary>
        private void PopulatePathComboBox()
        {
            if (PickerViewManager.BackStack.Count > 0)
            {
                pathComboBox.Items.Clear();
                
                BoxFolder parentFolder = PickerViewManager.LastBackStackItem().Parent;
                if (null == parentFolder) // Search Results
                {
                    string searchKeyword = PickerViewManager.LastBackStackItem().SearchKeyword;
                    pathComboBox.Items.Add(string.Format(CommonFunctions.GetString("SearchResults"), searchKeyword));
                }
                else if (null == parentFolder.PathCollection || parentFolder.PathCollection.total_count == 0) // All Files
                {
                    // Overwrites the Name of the shared folder object so the root shows the
                    // localized "AllFiles" text.
                    parentFolder.Name = CommonFunctions.GetString("AllFiles");
                    pathComboBox.Items.Add(parentFolder);
                }
                else
                {
                    foreach(BoxFolder folder in parentFolder.PathCollection.entries)
                    {
                        pathComboBox.Items.Add(folder);
                    }

                    pathComboBox.Items.Add(parentFolder);
                }
            }
            // Runs even when the back stack is empty. The last entry is then reselected, or the
            // selection is cleared if there are no entries.
            pathComboBox.SelectedIndex = pathComboBox.Items.Count - 1;
        }

        private void SetBackButtonVisibility()
        {
            // A second back stack entry is needed for there to be a view to return to.
            ButtonBack.Enabled = PickerViewManager.BackStack.Count > 1;
        }

        private void SetNewFolderButtonEnabled()
        {
            // Search results have no Parent, so new folders can only be created inside a folder.
            NewFolderButton.Enabled = PickerViewManager.BackStack.Count > 0 && null != PickerViewManager.LastBackStackItem().Parent;
        }

        /// <summary>
        /// Adds the four columns in the index order that ItemListView_ColumnClick and the sub-items
        /// rely on.
        /// </summary>
        private void InitializeResources()
        {
            ItemListView.Columns.Add(CommonFunctions.GetString("FilePickerName"), 230, HorizontalAlignment.Left);
            ItemListView.Columns.Add(CommonFunctions.GetString("FilePickerModifiedDate"), 160, HorizontalAlignment.Left);
            ItemListView.Columns.Add(CommonFunctions.GetString("FilePickerSize"), 80, HorizontalAlignment.Left);
            ItemListView.Columns.Add(CommonFunctions.GetString("FilePickerOwner"), 150, HorizontalAlignment.Left);

            ButtonBack.Image = CommonFunctions.GetObject("back") as Image;
            NewFolderButton.Image = CommonFunctions.GetObject("new_folder") as Image;
            RefreshButton.Image = CommonFunctions.GetObject("refresh") as Image;
            loadingImage.Image = CommonFunctions.GetObject("loader_t") as Image;
            HomeButton.Image = CommonFunctions.GetObject("filepicker_home") as Image;
            typeCheckBox.Text = CommonFunctions.GetString("FilePickerSupportedTypes");
        }

        /// <summary>
        /// Unlike the other navigation buttons, this one does not show the loading image.
        /// </summary>
        private void ButtonBack_Click(object sender, EventArgs e)
        {
            PickerViewManager.BackTrack();
        }

        private void RefreshButton_Click(object sender, EventArgs e)
        {
            loadingImage.Visible = true;
            PickerViewManager.Refresh();
        }

        /// <summary>
        /// Goes to the root by its fixed folder id.
        /// </summary>
        private void HomeButton_Click(object sender, EventArgs e)
        {
            loadingImage.Visible = true;
            PickerViewManager.LoadFolder(Backstage.Constants.RootFolderId);
        }

        private void InitializeImageList()
        {
            var imageList = CommonFunctions.GetImageList();
            ItemListView.SmallImageList = imageList;
        }

        /// <summary>
        /// Lays out the top row from right to left, and the result of each step feeds the next. For
        /// a 670x400 parent with a margin of 59, the client area is 670x341. The search box lands
        /// at x=494, New Folder at 462 and Refresh at 430. The combo starts at 60 (home at 28, plus
        /// 22, plus 10) and is 360 wide.
        /// </summary>
        public void ResizeControl(Size parentSize, int bottomMargin)
        {
            this.ClientSize = new Size(parentSize.Width, parentSize.Height - bottomMargin);
            SearchBox.Location = new Point(this.ClientSize.Width - SearchBox.Width - 10, SearchBox.Location.Y);
            NewFolderButton.Location = new Point(SearchBox.Location.X - NewFolderButton.Width - 10, RefreshButton.Location.Y);
            RefreshButton.Location = new Point(NewFolderButton.Location.X - RefreshButton.Width - 10, RefreshButton.Location.Y);
            pathComboBox.Width = RefreshButton.Location.X - 10 - (HomeButton.Location.X + HomeButton.Width + 10);
            pathComboBox.Location = new Point(HomeButton.Location.X + HomeButton.Width + 10, pathComboBox.Location.Y);
            typeCheckBox.Location = new Point(ButtonBack.Location.X, this.ClientSize.Height - typeCheckBox.Height - 10);
            ItemListView.Location = new Point(ButtonBack.Location.X, ButtonBack.Location.Y + ButtonBack.Height + 10);
            ItemListView.Width = (SearchBox.Location.X + SearchBox.Width) - ButtonBack.Location.X;
            // The list fills the space down to 10 pixels above the type check box, which is pinned
            // 10 pixels above the bottom.
            ItemListView.Height = typeCheckBox.Location.Y - ItemListView.Location.Y - 10;
            // Places the loading image's top-left corner, not its center, at the middle of the
            // list.
            loadingImage.Location = new Point(ItemListView.Location.X + ItemListView.Width / 2, ItemListView.Location.Y + ItemListView.Height / 2);
        }
        #endregion

        #region helpers
        /// <summary>
        /// Asks the service locator on every access instead of keeping a reference.
        /// </summary>
        private static FilePickerViewManager PickerViewManager
        {
            get { return ServiceLocator.Instance.GetService<FilePickerViewManager>(); }
        }

        /// <summary>
        /// Uses binary units and integer division, so values round down. For example, 1536 bytes
        /// gives 1 KB and 5242880 bytes gives 5 MB.
        /// </summary>
        private static string TranslateFileSize(long bytes)
        {
            //1 KB = 2^10
            long kilo = (long)Math.Pow(2, 10);

            //1 MB = 2^20
            long mega = kilo * kilo;

            //1 GB = 2^30
            long giga = mega * kilo;

            // Any nonzero size below 1024 bytes is shown as 1 KB. A size of 0 falls to the next
            // branch and shows 0 KB.
            if (bytes > 0 && bytes < kilo)
            {
                long result = 1L;
                return string.Format(CommonFunctions.GetString("KiloByte"), result);
            }
            else if (bytes < mega)
            {
                long result = bytes / kilo;
                return string.Format(CommonFunctions.GetString("KiloByte"), result);
            }
            else if (bytes < giga)
            {
                long result = bytes / mega;
                return string.Format(CommonFunctions.GetString("MegaByte"), result);
            }
            else
            {
                // Gigabytes is the largest unit, so a size of 2 TB shows as 2048 GB.
                long result = bytes / giga;
                return string.Format(CommonFunctions.GetString("GigaByte"), result);
            }
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Owns the context menu and tooltip so that Dispose releases them.
        /// </summary>
        private IContainer components;
        private ListView ItemListView;
        private Button ButtonBack;
        private FolderPathComboBoxControl pathComboBox;
        private PictureBox loadingImage;
        private Button RefreshButton;
        private SearchBoxControl SearchBox;
        private ContextMenuStrip contextMenuStrip;
        private Button NewFolderButton;
        private Button HomeButton;
        private ToolTip toolTip;
        private CheckBox typeCheckBox;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and places the child controls at a default 670x341 size, which ResizeControl
        /// later replaces. Back, Refresh and Home get their Click handlers here, and the remaining
        /// handlers are wired in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ItemListView = new System.Windows.Forms.ListView();
            this.ButtonBack = new System.Windows.Forms.Button();
            this.loadingImage = new System.Windows.Forms.PictureBox();
            this.RefreshButton = new System.Windows.Forms.Button();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.NewFolderButton = new System.Windows.Forms.Button();
            this.HomeButton = new System.Windows.Forms.Button();
            this.SearchBox = new Box.Backstage.Forms.SearchBoxControl();
            this.pathComboBox = new Box.Backstage.Forms.FolderPathComboBoxControl();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.typeCheckBox = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.loadingImage)).BeginInit();
            this.SuspendLayout();
            // 
            // ItemListView
            // 
            this.ItemListView.FullRowSelect = true;
            this.ItemListView.LabelEdit = true;
            this.ItemListView.LabelWrap = false;
            this.ItemListView.Location = new System.Drawing.Point(3, 30);
            this.ItemListView.MultiSelect = false;
            this.ItemListView.Name = "ItemListView";
            this.ItemListView.Size = new System.Drawing.Size(645, 237);
            this.ItemListView.TabIndex = 0;
            this.ItemListView.UseCompatibleStateImageBehavior = false;
            this.ItemListView.View = System.Windows.Forms.View.Details;
            this.ItemListView.HideSelection = false;
            // 
            // ButtonBack
            // 
            this.ButtonBack.Enabled = false;
            this.ButtonBack.FlatAppearance.BorderSize = 0;
            this.ButtonBack.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ButtonBack.ForeColor = System.Drawing.SystemColors.Control;
            this.ButtonBack.Location = new System.Drawing.Point(3, 3);
            this.ButtonBack.Name = "ButtonBack";
            this.ButtonBack.Size = new System.Drawing.Size(22, 22);
            this.ButtonBack.TabIndex = 3;
            this.ButtonBack.UseVisualStyleBackColor = true;
            this.ButtonBack.Click += new System.EventHandler(this.ButtonBack_Click);
            // 
            // loadingImage
            // 
            this.loadingImage.BackColor = System.Drawing.SystemColors.Window;
            this.loadingImage.Location = new System.Drawing.Point(298, 142);
            this.loadingImage.Name = "loadingImage";
            this.loadingImage.Size = new System.Drawing.Size(36, 36);
            this.loadingImage.TabIndex = 6;
            this.loadingImage.TabStop = false;
            // 
            // RefreshButton
            // 
            this.RefreshButton.FlatAppearance.BorderSize = 0;
            this.RefreshButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.RefreshButton.ForeColor = System.Drawing.SystemColors.Control;
            this.RefreshButton.Location = new System.Drawing.Point(440, 3);
            this.RefreshButton.Name = "RefreshButton";
            this.RefreshButton.Size = new System.Drawing.Size(22, 22);
            this.RefreshButton.TabIndex = 7;
            this.RefreshButton.UseVisualStyleBackColor = true;
            this.RefreshButton.Click += new System.EventHandler(this.RefreshButton_Click);
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Name = "contextMenuStrip1";
            this.contextMenuStrip.Size = new System.Drawing.Size(61, 4);
            // 
            // NewFolderButton
            // 
            this.NewFolderButton.FlatAppearance.BorderSize = 0;
            this.NewFolderButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.NewFolderButton.ForeColor = System.Drawing.SystemColors.Control;
            this.NewFolderButton.Location = new System.Drawing.Point(468, 3);
            this.NewFolderButton.Name = "NewFolderButton";
            this.NewFolderButton.Size = new System.Drawing.Size(22, 22);
            this.NewFolderButton.TabIndex = 8;
            this.NewFolderButton.UseVisualStyleBackColor = true;
            // 
            // HomeButton
            // 
            this.HomeButton.FlatAppearance.BorderSize = 1;
            this.HomeButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.HomeButton.ForeColor = System.Drawing.SystemColors.Control;
            this.HomeButton.Location = new System.Drawing.Point(28, 3);
            this.HomeButton.Name = "HomeButton";
            this.HomeButton.Size = new System.Drawing.Size(22, 22);
            this.HomeButton.TabIndex = 8;
            this.HomeButton.UseVisualStyleBackColor = true;
            this.HomeButton.Click += new System.EventHandler(this.HomeButton_Click);
            // 
            // SearchBox
            // 
            this.SearchBox.Location = new System.Drawing.Point(496, 3);
            this.SearchBox.MaximumSize = new System.Drawing.Size(166, 22);
            this.SearchBox.MinimumSize = new System.Drawing.Size(166, 22);
            this.SearchBox.Name = "SearchBox";
            this.SearchBox.SearchKeyword = "";
            this.SearchBox.Size = new System.Drawing.Size(166, 22);
            this.SearchBox.TabIndex = 5;
            // 
            // pathComboBox
            // 
            this.pathComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.pathComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.pathComboBox.FormattingEnabled = true;
            this.pathComboBox.Location = new System.Drawing.Point(55, 3);
            this.pathComboBox.Name = "pathComboBox";
            this.pathComboBox.Size = new System.Drawing.Size(400, 21);
            this.pathComboBox.TabIndex = 4;
            // 
            // typeCheckBox
            // 
            this.typeCheckBox.AutoSize = true;
            this.typeCheckBox.Location = new System.Drawing.Point(5, 273);
            this.typeCheckBox.Name = "typeCheckBox";
            this.typeCheckBox.Size = new System.Drawing.Size(15, 14);
            this.typeCheckBox.TabIndex = 9;
            this.typeCheckBox.UseVisualStyleBackColor = true;
            // 
            // FilePickerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.typeCheckBox);
            this.Controls.Add(this.NewFolderButton);
            this.Controls.Add(this.RefreshButton);
            this.Controls.Add(this.loadingImage);
            this.Controls.Add(this.SearchBox);
            this.Controls.Add(this.pathComboBox);
            this.Controls.Add(this.ButtonBack);
            this.Controls.Add(this.HomeButton);
            this.Controls.Add(this.ItemListView);
            this.Name = "FilePickerControl";
            this.Size = new System.Drawing.Size(670, 341);
            ((System.ComponentModel.ISupportInitialize)(this.loadingImage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }

    public partial class Constants
    {
        /// <summary>
        /// Constant FolderPrivateIconPath
        /// </summary>
        public const string FolderPrivateIconPath = "folderPrivate";

        /// <summary>
        /// Constant FolderCollabIconPath
        /// </summary>
        public const string FolderCollabIconPath = "folderCollab";

        /// <summary>
        /// Constant UnsupportedIconPath
        /// </summary>
        public const string UnsupportedIconPath = "md";
    }
}
