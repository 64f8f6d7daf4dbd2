/*
 * Shows a modal dialog for choosing a folder to upload into, together with a shared-link access
 * level. The picker's SelectionChanged event and the view manager's FolderFetchCompleted event
 * both set the upload button's text and enabled state. After each fetch outside search results,
 * the access combo box is refilled from the current folder's allowed levels. The upload button
 * either opens a selected subfolder or records the current folder and closes with OK, after which
 * the caller reads the chosen level through Result. Closing detaches from the shared manager, and
 * every resize lays out the lower controls from the client size in multiples of a 3-pixel margin.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using System.Security.Permissions;
using Box.Backstage.Controls;
using Box.Backstage.Managers;
using Box.FileSharing;
using Box.Backstage.Services;
using Box.Backstage.Utils;

namespace Box.OutLook_AddIn.Forms
{
    public class FolderPickerWithAccessForm : Form
    {
        private delegate void UpdateUIDelegate();

        private IContainer components;
        private Button uploadButton;
        private Button cancelButton;
        private FilePickerControl filePicker;
        private LinkLabel helpLink;
        private Label accessLabel;
        private ComboBox accessComboBox;

        /// <summary>
        /// Base spacing unit; OnResize multiplies it to get each gap, such as 15 pixels for
        /// Cancel's right gap.
        /// </summary>
        private int _defaultMargin = 3;   

        public FolderPickerWithAccessForm()
        {
            InitializeComponent();
            // DropDownList makes the box non-editable, so SelectedItem can only be one of the
            // AccessComboItem entries or null.
            accessComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            InitializeResources();

            cancelButton.Click += new EventHandler(cancelButton_Click);
            uploadButton.Click += new EventHandler(selectFolderButton_Click);
            helpLink.Click += new EventHandler(helpLink_Click);
            FormClosing += new FormClosingEventHandler(FolderPickerWithAccessForm_FormClosing);
            filePicker.SelectionChanged += new EventHandler(filePicker_SelectionChanged);
            FilePickerViewManager.FolderFetchCompleted +=new EventHandler(FilePickerViewManager_FolderFetchCompleted);
            // Lays the controls out once so they are placed before the user first resizes the
            // window.
            OnResize(null);
           
        }

        void helpLink_Click(object sender, EventArgs e)
        {
            // Opens the help article through the shell, which normally means the default browser.
            Process.Start("https://help.example/hc/en-us/articles/203053636#bfo_slf");
        }


        void FolderPickerWithAccessForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The view manager is a shared service that outlives this form and its picker.
            filePicker.CleanUp();
            FilePickerViewManager.FolderFetchCompleted -= FilePickerViewManager_FolderFetchCompleted;
            Globals.ThisAddIn.Subscribe();
        }

        /// <summary>
        /// Fills only AccessType, taken from the selected combo entry; call it after an OK close,
        /// while the combo box still has a selection.
        /// </summary>
        public FolderPickerWithAccessResult Result()
        {
            return new FolderPickerWithAccessResult
            {
                AccessType = (accessComboBox.SelectedItem as AccessComboItem).AccessType
            };
        }

        /// <summary>
        /// Folder selected: enabled, captioned Open, and a click navigates into it. File selected
        /// or nothing selected: captioned Upload and enabled, except in search results, where it is
        /// disabled. In search results a selected file also switches the caption to Open.
        /// </summary>
        void filePicker_SelectionChanged(object sender, EventArgs e)
        {
            if (filePicker.SelectedItems().Count >0 && filePicker.SelectedItems()[0].Tag is BoxFolder)
            {
                uploadButton.Enabled = true;
                uploadButton.Text = CommonFunctions.GetString("FilePickerOpen");
            }
            else if(filePicker.SelectedItems().Count >0 &&  filePicker.SelectedItems()[0].Tag is BoxFile)
            {
                if (FilePickerViewManager.IsSearchResults())
                {
                    uploadButton.Enabled = false;
                    uploadButton.Text = CommonFunctions.GetString("FilePickerOpen");
                }
                else
                {
                    uploadButton.Enabled = true;
                    uploadButton.Text = CommonFunctions.GetString("UploadButtonText");
                }
            }
            else if(filePicker.SelectedItems().Count ==0)
            {
                if (FilePickerViewManager.IsSearchResults())
                {
                    uploadButton.Enabled = false;
                    uploadButton.Text = CommonFunctions.GetString("UploadButtonText");
                }
                else
                {
                    uploadButton.Enabled = true;
                    uploadButton.Text = CommonFunctions.GetString("UploadButtonText");
                }
            }
            
        }

        /// <summary>
        /// Invoke runs UpdatePicker on the form's UI thread and blocks the calling thread until it
        /// finishes.
        /// </summary>
        void FilePickerViewManager_FolderFetchCompleted(object sender, EventArgs e)
        {
            // The event can still arrive while the form is being torn down; the controls are not
            // touched then.
            if (Disposing)
            {
                return;
            }
            if (uploadButton.InvokeRequired)
            {
                var update = new UpdateUIDelegate(UpdatePicker);
                Invoke(update);
            }
            else
            {
                UpdatePicker();
            }
        }
        /// <summary>
        /// Search results disable both upload and access choice. Otherwise both are re-enabled and
        /// the access list is rebuilt, and the rebuild can disable upload again when the folder
        /// allows no access level.
        /// </summary>
        void UpdatePicker()
        {
            if (FilePickerViewManager.IsSearchResults())
            {
                uploadButton.Text = CommonFunctions.GetString("FilePickerOpen");
                uploadButton.Enabled = false;
                accessComboBox.Enabled = false;
            }
            else
            {
                uploadButton.Text = CommonFunctions.GetString("UploadButtonText");
                uploadButton.Enabled = true;
                accessComboBox.Enabled = true;
                PopulateAccessDropDown();
            }
        }

        /// <summary>
        /// Pairs a display label with an access type; the ComboBox shows ToString, so the label is
        /// what the user sees.
        /// </summary>
        internal class AccessComboItem
        {
            public BoxSharedLinkAccessType AccessType { get; private set; }
            private string _label;
            internal AccessComboItem(string label, BoxSharedLinkAccessType accessType)
            {
                _label = label;
                AccessType = accessType;
            }

            public override string ToString()
            {
                return _label;
            }
        }

        private void PopulateAccessDropDown()
        {
            // Clearing first keeps repeated fetches from piling up entries; with no back-stack
            // item the list stays empty.
            accessComboBox.Items.Clear();
            if (FilePickerViewManager.LastBackStackItem() != null)
            {

                // The root folder gets all three access levels; Parent must not be null here.
                if (FilePickerViewManager.LastBackStackItem().Parent.Id.Equals(Backstage.Constants.RootFolderId))
                {
                    accessComboBox.Items.Add(
                        new AccessComboItem(CommonFunctions.GetString("OpenAccessLabel"),
                                            BoxSharedLinkAccessType.open));
                    accessComboBox.Items.Add(
                        new AccessComboItem(CommonFunctions.GetString("CompanyAccessLabel"),
                                            BoxSharedLinkAccessType.company));
                    accessComboBox.Items.Add(
                        new AccessComboItem(CommonFunctions.GetString("CollaboratorsAccessLabel"),
                                            BoxSharedLinkAccessType.collaborators));
                }
                else
                {
                    // Items follow the order of AllowedAccessLevels, and values other than the
                    // three handled cases are skipped. For example, [company, collaborators]
                    // yields two entries, and company is preselected below.
                    foreach (var access in FilePickerViewManager.LastBackStackItem().Parent.AllowedAccessLevels)
                    {
                        switch (access)
                        {
                            case BoxSharedLinkAccessType.open:
                                accessComboBox.Items.Add(
                                    new AccessComboItem(CommonFunctions.GetString("OpenAccessLabel"),
                                                        BoxSharedLinkAccessType.open));
                                break;

                            case BoxSharedLinkAccessType.company:
                                accessComboBox.Items.Add(
                                    new AccessComboItem(CommonFunctions.GetString("CompanyAccessLabel"),
                                                        BoxSharedLinkAccessType.company));
                                break;

                            case BoxSharedLinkAccessType.collaborators:
                                accessComboBox.Items.Add(
                                    new AccessComboItem(CommonFunctions.GetString("CollaboratorsAccessLabel"),
                                                        BoxSharedLinkAccessType.collaborators));
                                break;
                        }
                    }
                }
                // With no allowed level there is no access for the links, so nothing can be
                // uploaded here.
                if (accessComboBox.Items.Count > 0)
                {
                    // Preselecting the first entry means Result has a selection whenever the list
                    // is not empty.
                    accessComboBox.SelectedIndex = 0;
                }
                else
                {
                    uploadButton.Enabled = false;
                }
            }
        }

        private void selectFolderButton_Click(object sender, EventArgs e)
        {
            // With a folder selected, the button navigates the picker into it instead of choosing
            // the current folder.
            if ( filePicker.SelectedItems().Count > 0 && filePicker.SelectedItems()[0].Tag is BoxFolder)
            {
                filePicker.OpenFileFolder_Click(sender, e);
            }
            else
            {
                // In search results the click does nothing and the dialog stays open.
                if (!FilePickerViewManager.IsSearchResults())
                {
                    DialogResult = DialogResult.OK;
                    // Stores the id of the folder being viewed (the last back-stack item's Parent)
                    // in LastViewedFolderId, the same property the save dialog sets.
                    FilePickerViewManager.LastViewedFolderId = FilePickerViewManager.LastBackStackItem().Parent.Id;
                    Close();
                }
            }
            
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            // Set explicitly so the caller can tell this path apart from OK.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void InitializeResources()
        {
            // The picker's position and size here are overwritten by OnResize, which the
            // constructor calls after this.
            filePicker.Location = new Point(_defaultMargin, _defaultMargin);
            filePicker.Size = new Size(670, 300);
            Icon = CommonFunctions.GetObject("share_from_box1") as Icon;
            // The title is formatted with the signed-in user's login.
            Text = string.Format(CommonFunctions.GetString("UploadToBoxPickerTitle"), LoginViewManager.AuthenticatedUser().Login);
            uploadButton.Text = CommonFunctions.GetString("UploadButtonText");
            cancelButton.Text = CommonFunctions.GetString("FilePickerCancel");
            helpLink.Text = CommonFunctions.GetString("SettingsHelpTab");
            accessLabel.Text = CommonFunctions.GetString("AccessLabel");
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            filePicker.ResizeControl(ClientSize, 60);
            // The access row sits above the button row: the label ends 30 pixels above Cancel's
            // height from the bottom, and the combo box ends 27 above it. With the designer sizes
            // in a 351-high client area, the label lands at y 285 and the combo box at y 280.
            accessLabel.Location = new Point(accessLabel.Location.X, ClientSize.Height - accessLabel.Height - cancelButton.Height - (_defaultMargin * 10));
            accessComboBox.Location = new Point(accessLabel.Location.X + accessLabel.Width + (_defaultMargin * 3), ClientSize.Height - accessComboBox.Height - cancelButton.Height - (_defaultMargin * 9));
            // The combo box fills the width left after the label, the help link and 30 pixels of
            // margin.
            accessComboBox.Size = new Size(ClientSize.Width - accessLabel.Width - helpLink.Width - (_defaultMargin * 10), accessComboBox.Height);
            // The help link is right-aligned 6 pixels from the edge and dropped 3 pixels below the
            // combo box's top.
            helpLink.Location = new Point(ClientSize.Width - helpLink.Width - (_defaultMargin * 2), accessComboBox.Location.Y + _defaultMargin);
            // With a 670x351 client area and a 75x23 Cancel, Cancel lands at (580, 316), and an
            // 85-wide Upload lands 9 pixels to its left at (486, 316).
            cancelButton.Location = new Point(ClientSize.Width - cancelButton.Width - (_defaultMargin * 5),
                ClientSize.Height - cancelButton.Height - (_defaultMargin*4));
            uploadButton.Location = new Point(cancelButton.Location.X - uploadButton.Width - (_defaultMargin*3),
                cancelButton.Location.Y);
        }

        /// <summary>
        /// Both managers are looked up through the service locator on every access.
        /// </summary>
        private LoginViewManager LoginViewManager { get { return ServiceLocator.Instance.GetService<LoginViewManager>(); } }
        private FilePickerViewManager FilePickerViewManager { get { return ServiceLocator.Instance.GetService<FilePickerViewManager>(); } }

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
            uploadButton = new Button();
            cancelButton = new Button();
            accessLabel = new Label();
            accessComboBox = new ComboBox();
            filePicker = new FilePickerControl(false, false, false);
            helpLink = new LinkLabel();
            SuspendLayout();
            // 
            // uploadButton
            // 
            uploadButton.FlatStyle = FlatStyle.Flat;
            uploadButton.Location = new Point(491, 302);
            uploadButton.Name = "selectFolderButton";
            uploadButton.Size = new Size(85, 23);
            uploadButton.TabIndex = 1;
            uploadButton.UseVisualStyleBackColor = true;
            // 
            // cancelButton
            // 
            cancelButton.FlatStyle = FlatStyle.Flat;
            cancelButton.Location = new Point(583, 302);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new Size(75, 23);
            cancelButton.TabIndex = 2;
            cancelButton.UseVisualStyleBackColor = true;
            // 
            // accessLabel
            // 
            accessLabel.AutoSize = true;
            accessLabel.Location = new Point(12, 271);
            accessLabel.Name = "label1";
            accessLabel.Size = new Size(35, 13);
            accessLabel.TabIndex = 4;
            accessLabel.Text = "label1";
            // 
            // accessComboBox
            // 
            accessComboBox.FormattingEnabled = true;
            accessComboBox.Location = new Point(66, 268);
            accessComboBox.Name = "comboBox1";
            accessComboBox.Size = new Size(394, 21);
            accessComboBox.TabIndex = 5;
            // 
            // helpLink
            // 
            helpLink.AutoSize = true;
            helpLink.Location = new Point(467, 271);
            helpLink.Name = "helpLink";
            helpLink.TabIndex = 6;
            // 
            // FolderPickerWithAccessForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(670, 351);
            Controls.Add(accessComboBox);
            Controls.Add(accessLabel);
            Controls.Add(helpLink);
            Controls.Add(cancelButton);
            Controls.Add(uploadButton);
            Controls.Add(filePicker);
            MinimumSize = new Size(686, 390);
            Name = "FolderPickerWithAccessForm";
            StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
            PerformLayout();
        }
    }

    /// <summary>
    /// Returned by Result; only AccessType is filled there, from the combo box selection.
    /// </summary>
    public class FolderPickerWithAccessResult
    {
        public BoxFolder SelectedFolder { get; set; }
        public BoxSharedLinkAccessType AccessType { get; set; }
    }


}
