/*
 * Shows a modal dialog for choosing a destination folder for a number of attachments, built around
 * a FilePickerControl with Save and Cancel buttons. The form listens to the shared
 * FilePickerViewManager's FolderFetchCompleted event and enables Save only while the last
 * back-stack item has a parent folder. Save stores that parent as DefaultSelectedFolder and
 * LastViewedFolderId, then closes with OK. Any close cleans up the picker, detaches the handler
 * and calls the add-in's Subscribe, and each resize pins both buttons to the bottom-right corner.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Box.Backstage.Controls;
using Box.Backstage.Services;
using Box.Backstage.Managers;
using Box.Backstage.Utils;
using System.Drawing;
using Box.OutLook_AddIn.Forms;
using Box.OutLook_AddIn;


namespace Box.Backstage.Forms
{
    public class FolderPickerForm : Form
    {
        private delegate void UpdateUIDelegate();
        private const int _defaultMargin = 3;
        /// <summary>
        /// Shown in the window title through the SaveToBoxPickerTitle format string.
        /// </summary>
        private readonly int _attachmentCount;

        private IContainer components;
        private Button selectFolderButton;
        private Button cancelButton;
        private FilePickerControl filePicker;

        /// <summary>
        /// Set only by a successful Save click, to the parent of the last back-stack item; it stays
        /// null when the dialog is cancelled.
        /// </summary>
        public Box.FileSharing.BoxFolder DefaultSelectedFolder { get;private set; }
        
        public FolderPickerForm(int attachmentCount)
        {
            _attachmentCount = attachmentCount;
            InitializeComponent();
            InitializeResources();
            FormClosing += OpenFilePicker_FormClosing;
            // The manager is a shared service that outlives this form, so the handler is detached
            // again when the form closes.
            PickerViewManager.FolderFetchCompleted += PickerViewManager_FolderFetchCompleted;
        }

        private void OpenButton_Click(object sender, EventArgs e)
        {
            // The folder being viewed is the Parent of the last back-stack item; if either is
            // missing, the click does nothing and the dialog stays open.
            var currentBackStackItem = PickerViewManager.LastBackStackItem();
            if (currentBackStackItem != null && currentBackStackItem.Parent != null)
            {
                DefaultSelectedFolder = currentBackStackItem.Parent;
                PickerViewManager.LastViewedFolderId = currentBackStackItem.Parent.Id;
                // DialogResult is set before Close so a ShowDialog caller sees OK; the Cancel
                // button only closes, which a modal form reports as Cancel.
                DialogResult = DialogResult.OK;
                Close();
            }
        }


        private void PickerViewManager_FolderFetchCompleted(object sender, EventArgs e)
        {
            // The event can arrive after the form is hidden or while it is being disposed; the
            // button is left alone then.
            if (Disposing || !Visible)
            {
                return;
            }
            bool enable = PickerViewManager.LastBackStackItem() != null &&
                          PickerViewManager.LastBackStackItem().Parent != null;
            // The fetch may complete off the UI thread; BeginInvoke queues the update on the
            // button's thread without blocking the caller, and the lambda carries the value
            // already computed in enable.
            if (selectFolderButton.InvokeRequired)
            {
                UpdateUIDelegate update = () =>
                                              {
                                                  selectFolderButton.Enabled = enable;
                                              };
                selectFolderButton.BeginInvoke(update);
                return;
            }
            selectFolderButton.Enabled = enable;
        }

        private void OpenFilePicker_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs on every close path, including Save, Cancel and the window's close box.
            filePicker.CleanUp();
            PickerViewManager.FolderFetchCompleted -= PickerViewManager_FolderFetchCompleted;
            Globals.ThisAddIn.Subscribe();
        }

        private void ButtonCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            filePicker.ResizeControl(ClientSize, 50);
            // Cancel sits 15 pixels from the right edge and 18 from the bottom, and Save sits 9
            // pixels to its left on the same row. For example, with a 670x341 client area and a
            // 75x23 Cancel, Cancel lands at (580, 300) and an 85-wide Save lands at (486, 300).
            cancelButton.Location = new Point(ClientSize.Width - cancelButton.Width - 15,
                ClientSize.Height - cancelButton.Height - 18);
            selectFolderButton.Location = new Point(cancelButton.Location.X - selectFolderButton.Width - 9,
                cancelButton.Location.Y);
        }

        private void InitializeResources()
        {
            Icon = CommonFunctions.GetObject("share_from_box1") as Icon;
            selectFolderButton.Text = CommonFunctions.GetString("SaveFilePickerSave");
            // The attachment count fills the title's format placeholder.
            Text = string.Format(CommonFunctions.GetString("SaveToBoxPickerTitle"), _attachmentCount);
            cancelButton.Text = CommonFunctions.GetString("FilePickerCancel");
            // Repeats the OnResize placement so the buttons already sit correctly once their texts
            // are set.
            cancelButton.Location = new Point(ClientSize.Width - cancelButton.Width - 15,
                ClientSize.Height - cancelButton.Height - 18);
            selectFolderButton.Location = new Point(cancelButton.Location.X - selectFolderButton.Width - 9,
                cancelButton.Location.Y);
        }

        /// <summary>
        /// Looked up through the service locator on every access instead of being cached in a
        /// field.
        /// </summary>
        private FilePickerViewManager PickerViewManager
        {
            get { return ServiceLocator.Instance.GetService<FilePickerViewManager>(); }
        }

        private LoginViewManager LoginViewManager
        {
            get { return ServiceLocator.Instance.GetService<LoginViewManager>(); }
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
            components = new Container();
            selectFolderButton = new Button();
            cancelButton = new Button();
            filePicker = new FilePickerControl(false, false, true);
            SuspendLayout();
            // 
            // selectFolderButton
            // 
            selectFolderButton.FlatStyle = FlatStyle.Flat;
            selectFolderButton.Location = new Point(491, 302);
            selectFolderButton.Name = "ButtonOpen";
            selectFolderButton.Size = new Size(85, 23);
            selectFolderButton.AutoSize = true;
            selectFolderButton.TabIndex = 1;
            selectFolderButton.UseVisualStyleBackColor = true;
            selectFolderButton.Click += new EventHandler(OpenButton_Click);
            // 
            // cancelButton
            // 
            cancelButton.FlatStyle = FlatStyle.Flat;
            cancelButton.Location = new Point(583, 302);
            cancelButton.Name = "ButtonCancel";
            cancelButton.Size = new Size(75, 23);
            cancelButton.AutoSize = true;
            cancelButton.TabIndex = 2;
            cancelButton.UseVisualStyleBackColor = true;
            cancelButton.Click += new EventHandler(ButtonCancel_Click);
            // 
            // filePicker
            // 
            filePicker.Location = new Point(0, 0);
            filePicker.Name = "filePicker";
            filePicker.Size = new Size(670, 341);
            filePicker.TabIndex = 0;
            // 
            // FolderPickerForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(670, 341);
            Controls.Add(cancelButton);
            Controls.Add(selectFolderButton);
            Controls.Add(filePicker);
            MinimumSize = new Size(686, 380);
            Name = "FilePickerOpenForm";
            StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
        }
    }
}
