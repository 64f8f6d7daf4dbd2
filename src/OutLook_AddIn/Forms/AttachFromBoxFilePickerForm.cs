/*
 * Presents a Box file picker dialog where the user selects files and chooses a shared-link access
 * level before inserting them. Each selection change intersects the access levels that every
 * selected item allows and rebuilds the drop-down from that intersection behind a blank Unset
 * entry. It then preselects the strictest access already in effect among the items' shared links,
 * and Insert stays disabled while Unset is chosen. Insert or a double-click packs the selection
 * and the chosen access into an AddFromBoxPickerResult stored on the view manager, then closes.
 * Closing cleans up the picker, detaches from the manager's folder-fetch event and calls the
 * add-in's Subscribe.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Box.Backstage.Controls;
using Box.Backstage.Managers;
using Box.Backstage.Utils;
using Box.FileSharing;

namespace Box.OutLook_AddIn.Forms
{
    /// <summary>
    /// File picker form that is used to add attachments from Box. Gets displayed when the user
    /// clicks "Attach from Box" button.
    /// </summary>
    public class AttachFromBoxFilePickerForm : Form
    {
        /// <summary>
        /// Combo entry pairing an access type with its display text; ToString returns the label
        /// because ComboBox shows each item's ToString.
        /// </summary>
        internal class AccessComboItem
        {
            private readonly string _label;

            internal AccessComboItem(string label, BoxSharedLinkAccessType accessType)
            {
                _label = label;
                AccessType = accessType;
            }

            public BoxSharedLinkAccessType AccessType { get; private set; }

            public override string ToString()
            {
                return _label;
            }
        }

        #region Variables

        /// <summary>
        /// Spacing unit that OnResize multiplies to place the bottom row of controls.
        /// </summary>
        private const int _defaultMargin = 3;
        private readonly FilePickerViewManager _pickerViewManager;

        private IContainer components;
        private Button insertButton;
        private Button cancelButton;
        private FilePickerControl filePicker;
        private Label accessLabel;
        private ComboBox accessComboBox;
        private LinkLabel helpLink;

        #endregion

        #region Constructors

        public AttachFromBoxFilePickerForm(FilePickerViewManager viewManager)
        {
            _pickerViewManager = viewManager;
            InitializeComponent();
            // DropDownList lets the user pick only one of the AccessComboItem entries, never type
            // free text.
            accessComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            InitializeResources();

            FormClosing += AttachFromBoxFilePickerForm_FormClosing;
            cancelButton.Click += cancelButton_Click;
            insertButton.Click += ProcessSelection;
            helpLink.Click += helpLink_Click;
            filePicker.SelectionChanged += filePicker_SelectionChanged;
            // Double-clicking a file takes the same path as the Insert button.
            filePicker.FileDoubleClicked += ProcessSelection;
            viewManager.FolderFetchCompleted += viewManager_FolderFetchCompleted;
            accessComboBox.SelectedIndexChanged += accessComboBox_SelectedIndexChanged;
            // Runs the layout once at construction so the controls are placed for the initial
            // client size.
            OnResize(null);
        }

        private static void helpLink_Click(object sender, EventArgs e)
        {
            // Opens the help article through Process.Start.
            Process.Start("https://support.fileshare.example/hc/en-us/articles/203053636#bfo_slf");
        }

        private delegate void UpdateUiDelegate();

        /// <summary>
        /// After a folder fetch completes, Insert and the access box are disabled until the next
        /// selection change. The update is marshalled to the UI thread with Invoke when raised from
        /// another thread, and is skipped if the form is being disposed or is hidden.
        /// </summary>
        private void viewManager_FolderFetchCompleted(object sender, EventArgs e)
        {
            if (Disposing || !Visible) return;
            if (insertButton.InvokeRequired)
            {
                //update the UI
                UpdateUiDelegate action = () =>
                {
                    insertButton.Enabled = false;
                    accessComboBox.Enabled = false;
                };

                // Pass the action to be performed to the control on the UI thread
                Invoke(action);
            }
            else
            {
                insertButton.Enabled = false;
                accessComboBox.Enabled = false;
            }
        }

        #endregion

        #region Events' handlers functions
        
        private void AttachFromBoxFilePickerForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            filePicker.CleanUp();
            // Detaches from the view manager so its folder-fetch event no longer reaches this form
            // after it closes.
            _pickerViewManager.FolderFetchCompleted -= viewManager_FolderFetchCompleted;
            Globals.ThisAddIn.Subscribe();
        }

        private void filePicker_SelectionChanged(object sender, EventArgs e)
        {
            // With nothing selected both controls are disabled. Otherwise the drop-down is
            // rebuilt, and Insert is enabled only if the preselected entry is a real access type
            // rather than the blank Unset entry.
            if (filePicker.SelectedItems().Count > 0)
            {
                accessComboBox.Enabled = true;
                SetAccessDropDown();
                insertButton.Enabled = ((AccessComboItem)accessComboBox.SelectedItem).AccessType != BoxSharedLinkAccessType.Unset;
            }
            else
            {
                accessComboBox.Enabled = false;
                insertButton.Enabled = false;
            }
        }

        private void SetAccessDropDown()
        {
            PopulateAvailableAccessLevels();

            // GetCombinedAccessLevel never returns null: it starts at Unset, so when no item has a
            // shared link the blank entry is selected.
            SetAccessDropDownSelectedIndex((BoxSharedLinkAccessType)GetCombinedAccessLevel());
        }

        private void SetAccessDropDownSelectedIndex(BoxSharedLinkAccessType accessType)
        {
            var items = accessComboBox.Items.Cast<AccessComboItem>();
            // If the combined access is not among the rebuilt entries, for example Open when one
            // item allows only Company, index 0 is chosen instead. That is the blank Unset entry,
            // which leaves Insert disabled.
            var item = items.FirstOrDefault(i => i.AccessType == accessType);

            if (item != null)
            {
                accessComboBox.SelectedItem = item;
            }
            else
            {
                accessComboBox.SelectedIndex = 0;
            }
        }

        private void PopulateAvailableAccessLevels()
        {
            //build list of common access levels across selected items
            List<BoxSharedLinkAccessType> availableLevels = new List<BoxSharedLinkAccessType>
                                                            {
                                                                BoxSharedLinkAccessType.Open,
                                                                BoxSharedLinkAccessType.Collaborators,
                                                                BoxSharedLinkAccessType.Company
                                                            };

            // Each item narrows the list to the levels it also allows, giving the intersection. If
            // one item allows Open and Company and another allows Company and Collaborators, only
            // Company remains. An item whose tag is not a BoxResource, or that has no allowed
            // levels, empties the list.
            foreach (ListViewItem item in filePicker.SelectedItems())
            {
                List<BoxSharedLinkAccessType> tempLevels = new List<BoxSharedLinkAccessType>();
                var res = item.Tag as BoxResource;
                if (res != null && res.AllowedAccessLevels != null)
                {
                    tempLevels.AddRange(res.AllowedAccessLevels.Where(type => availableLevels.Contains(type)));
                }

                availableLevels = tempLevels;
            }

            accessComboBox.Items.Clear();
            // The blank Unset entry is always at index 0, which the fallback selection relies on.
            // The others follow in Open, Company, Collaborators order regardless of their order in
            // availableLevels.
            accessComboBox.Items.Add(new AccessComboItem(string.Empty, BoxSharedLinkAccessType.Unset));

            if (availableLevels.Contains(BoxSharedLinkAccessType.Open))
            {
                accessComboBox.Items.Add(
                    new AccessComboItem(CommonFunctions.GetString("OpenAccessLabel"), BoxSharedLinkAccessType.Open));
            }

            if (availableLevels.Contains(BoxSharedLinkAccessType.Company))
            {
                accessComboBox.Items.Add(
                    new AccessComboItem(CommonFunctions.GetString("CompanyAccessLabel"), BoxSharedLinkAccessType.Company));
            }

            if (availableLevels.Contains(BoxSharedLinkAccessType.Collaborators))
            {
                accessComboBox.Items.Add(
                    new AccessComboItem(CommonFunctions.GetString("CollaboratorsAccessLabel"), BoxSharedLinkAccessType.Collaborators));
            }
        }

        /// <summary>
        /// Picks the strictest effective access among the selected items' shared links, meaning the
        /// lowest AccessStrictness: Open (2) and Company (1) combine to Company. Items without a
        /// shared link or effective access are ignored, and Unset is returned if none has one.
        /// </summary>
        private BoxSharedLinkAccessType? GetCombinedAccessLevel()
        {
            BoxSharedLinkAccessType? combinedAccessLevel = BoxSharedLinkAccessType.Unset;

            foreach (ListViewItem item in filePicker.SelectedItems())
            {
                BoxResource resource = item.Tag as BoxResource;
                if (resource != null && resource.SharedLink != null && resource.SharedLink.EffectiveAccess != null)
                {
                    BoxSharedLinkAccessType itemAccessLevel = (BoxSharedLinkAccessType)resource.SharedLink.EffectiveAccess;
                    if (combinedAccessLevel == BoxSharedLinkAccessType.Unset ||
                        AccessStrictness(itemAccessLevel) < AccessStrictness((BoxSharedLinkAccessType)combinedAccessLevel))
                    {
                        combinedAccessLevel = itemAccessLevel;
                    }
                }
            }

            return combinedAccessLevel;
        }

        private void accessComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Insert follows the drop-down, so choosing the blank entry disables it.
            insertButton.Enabled = ((AccessComboItem)accessComboBox.SelectedItem).AccessType != BoxSharedLinkAccessType.Unset;
        }

        /// <summary>
        /// Reached from Insert or a file double-click; the access type is whatever entry the
        /// drop-down currently shows.
        /// </summary>
        private void ProcessSelection(object sender, EventArgs e)
        {
            AddFromBoxPickerResult result = new AddFromBoxPickerResult();
            result.AccessType = ((AccessComboItem)accessComboBox.SelectedItem).AccessType;
            foreach (ListViewItem item in filePicker.SelectedItems())
            {
                result.SelectedResources.Add(item.Tag as BoxResource);
            }
            
            _pickerViewManager.AddFromBoxPickerResult = result;
            // Remembers the parent of the last back-stack entry as the last viewed folder, when
            // that entry has a parent.
            if (_pickerViewManager.LastBackStackItem().Parent != null)
            {
                _pickerViewManager.LastViewedFolderId = _pickerViewManager.LastBackStackItem().Parent.Id;
            }
            // OK only when at least one resource was collected; an empty selection closes with
            // Abort.
            DialogResult = result.SelectedResources.Count > 0 ? DialogResult.OK : DialogResult.Abort;
            Close();
        }
        
        private void cancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        #endregion

        #region Other functions

        /// <summary>
        /// Captions come from CommonFunctions.GetString by key, and the access box starts disabled
        /// until files are selected.
        /// </summary>
        private void InitializeResources()
        {
            filePicker.Location = new System.Drawing.Point(_defaultMargin, _defaultMargin);
            filePicker.Size = new System.Drawing.Size(670, 300);
            Icon = CommonFunctions.GetObject("share_from_box1") as Icon;
            insertButton.Text = CommonFunctions.GetString("ButtonInsert");
            cancelButton.Text = CommonFunctions.GetString("FilePickerCancel");
            accessLabel.Text = CommonFunctions.GetString("AccessLabel");
            Text = CommonFunctions.GetString("AttachFromBoxDialogTitle");
            helpLink.Text = CommonFunctions.GetString("SettingsHelpTab");
            accessComboBox.Enabled = false;
        }

        /// <summary>
        /// Positions the bottom row from the current client size. With the designer's 670 by 351
        /// client area, Cancel (75 by 23) lands at x 670 - 75 - 15 = 580 and y 351 - 23 - 12 = 316.
        /// Insert (85 wide) lands at x 580 - 85 - 9 = 486 on the same row.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            filePicker.ResizeControl(ClientSize, 60);
            accessLabel.Location = new System.Drawing.Point(accessLabel.Location.X,
                                                             ClientSize.Height - accessLabel.Height - cancelButton.Height -
                                                             (_defaultMargin * 10));
            accessComboBox.Location = new System.Drawing.Point(accessLabel.Location.X + accessLabel.Width + _defaultMargin * 3,
                                                                ClientSize.Height - accessComboBox.Height - cancelButton.Height -
                                                                (_defaultMargin * 9));
            // The access box is stretched to fill the width left after the label, the help link
            // and 30 pixels of margin.
            accessComboBox.Size = new System.Drawing.Size(
                ClientSize.Width - accessLabel.Width - helpLink.Width - (_defaultMargin*10), accessComboBox.Height);
            helpLink.Location = new System.Drawing.Point(ClientSize.Width - helpLink.Width - 6,
                                                          (accessComboBox.Location.Y + 3));
            cancelButton.Location = new System.Drawing.Point(ClientSize.Width - cancelButton.Width - (_defaultMargin * 5),
                                                          ClientSize.Height - cancelButton.Height - (_defaultMargin * 4));
            insertButton.Location = new System.Drawing.Point(cancelButton.Location.X - insertButton.Width - (_defaultMargin * 3),
                                                          cancelButton.Location.Y);
        }

        /// <summary>
        /// Lower means stricter: Collaborators 0, Company 1, Open 2. Any other value, including
        /// Unset, also maps to 0.
        /// </summary>
        private int AccessStrictness(BoxSharedLinkAccessType access)
        {
            switch (access)
            {
                case BoxSharedLinkAccessType.Collaborators:
                    return 0;
                case BoxSharedLinkAccessType.Company:
                    return 1;
                case BoxSharedLinkAccessType.Open:
                    return 2;
                default:
                    return 0;
            }
        }

        #endregion

        #region Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout only; OnResize later repositions the bottom-row controls, so the
        /// locations here are just initial values.
        /// </summary>
        private void InitializeComponent()
        {
            insertButton = new Button();
            cancelButton = new Button();
            accessLabel = new Label();
            accessComboBox = new ComboBox();
            helpLink = new LinkLabel();
            filePicker = new FilePickerControl(true, false, false);
            SuspendLayout();
            // 
            // insertButton
            // 
            insertButton.FlatStyle = FlatStyle.Flat;
            insertButton.Location = new System.Drawing.Point(491, 302);
            insertButton.Name = "selectFolderButton";
            insertButton.Size = new System.Drawing.Size(85, 23);
            insertButton.TabIndex = 1;
            insertButton.UseVisualStyleBackColor = true;
            insertButton.Enabled = false;
            // 
            // cancelButton
            // 
            cancelButton.FlatStyle = FlatStyle.Flat;
            cancelButton.Location = new System.Drawing.Point(583, 302);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new System.Drawing.Size(75, 23);
            cancelButton.TabIndex = 2;
            cancelButton.UseVisualStyleBackColor = true;
            // 
            // accessLabel
            // 
            accessLabel.AutoSize = true;
            accessLabel.Location = new System.Drawing.Point(12, 271);
            accessLabel.Name = "label1";
            accessLabel.Size = new System.Drawing.Size(35, 13);
            accessLabel.TabIndex = 4;
            accessLabel.Text = "label1";
            // 
            // accessComboBox
            // 
            accessComboBox.FormattingEnabled = true;
            accessComboBox.Location = new System.Drawing.Point(66, 268);
            accessComboBox.Name = "comboBox1";
            accessComboBox.Size = new System.Drawing.Size(394, 21);
            accessComboBox.TabIndex = 5;
            // 
            // helpLink
            // 
            helpLink.AutoSize = true;
            helpLink.Location = new System.Drawing.Point(467, 271);
            helpLink.Name = "helpLink";
            helpLink.TabIndex = 6;
            // 
            // AttachFromBoxFilePickerForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(670, 351);
            Controls.Add(accessComboBox);
            Controls.Add(helpLink);
            Controls.Add(accessLabel);
            Controls.Add(cancelButton);
            Controls.Add(insertButton);
            Controls.Add(filePicker);
            MinimumSize = new System.Drawing.Size(686, 390);
            StartPosition = FormStartPosition.CenterScreen;
            Text = "FolderPickerWithAccessForm";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
