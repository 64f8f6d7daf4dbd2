/*
 * Settings panel that copies the current user's stored UserSettings into its check boxes, size
 * combo box and text box, and writes the control values back when SaveSettings is called.
 * Dependent controls are enabled only when their parent option is on. The constructor fixes the
 * order: designer layout, then localized texts and size choices, then a reset to defaults, then
 * the stored values. Only after that does it attach the handler that resets the size choice. The
 * owner calls SaveSettings to persist and ReleaseResources to detach that late handler.
 */
namespace Box.OutLook_AddIn.Forms
{
    using System;
    using System.Drawing;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Forms;
    using Backstage.Managers;
    using Backstage.Models;
    using Backstage.Services;
    using Backstage.Utils;

    public partial class UserControlSettings : UserControl
    {
        /// <summary>
        /// User id read in LoadSettings and passed to SaveCurrentSettings, so settings are saved
        /// under the user who was current when the panel was built.
        /// </summary>
        private string _userId;

        private IDataStoreService DataStoreService
        {
            // Looked up from the service locator on every read rather than cached; LoadSettings
            // reads it twice.
            get { return ServiceLocator.Instance.GetService<IDataStoreService>(); }
        }

        private FilePickerViewManager PickerViewManager
        {
            get
            {
                // Resolved from the service locator on every read, like DataStoreService.
                return ServiceLocator.Instance.GetService<FilePickerViewManager>();
            }
        }

        /// <summary>
        /// Gets the id of the folder where new uploads will be saved by default.
        /// </summary>
        public string DefaultFolderId { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserControlSettings"/> class.
        /// </summary>
        public UserControlSettings()
        {
            // Creates the controls and wires the designer-attached CheckedChanged handlers, so the
            // later steps can set and trigger them.
            InitializeComponent();
            
            // Must run before ResetSettings, because the size combo box starts empty and setting
            // SelectedIndex 0 on an empty list throws ArgumentOutOfRangeException.
            InitializeResources();
            ResetSettings();
            // Overwrites the reset defaults with stored values when settings exist; with null
            // settings the reset state stays.
            LoadSettings();

            // Attached after loading, so this handler's reset to the first size runs only for
            // later toggles, not for the state set in LoadSettings.
            excludeFileSmallerCheckBox.CheckedChanged += excludeFileSmallerCheckBox_CheckedChanged;
        }

        /// <summary>
        /// Releases the resources.
        /// </summary>
        public void ReleaseResources()
        {
            // Detaches only the handler added in the constructor; the designer-wired handlers stay
            // attached.
            excludeFileSmallerCheckBox.CheckedChanged -= excludeFileSmallerCheckBox_CheckedChanged;
        }

        /// <summary>
        /// Save the settings.
        /// </summary>
        public void SaveSettings()
        {
            IDataStoreService dataStore = ServiceLocator.Instance.GetService<IDataStoreService>();
            // The settings object is changed in place and then persisted by SaveCurrentSettings.
            UserSettings settings = dataStore.Settings;

            settings.CustomFolderLocation = this.DefaultFolderId;

            settings.SendFilesUsingBox = sendfilesUsingBoxCheckBox.Checked;
            settings.AskBeforeSend = askBeforeSendCheckBox.Checked;
            settings.SendOnlyFilesAbove = excludeFileSmallerCheckBox.Checked;
            // Stores the chosen item's integer as an invariant-culture string, e.g. the item (10,
            // text) gives "10"; with the box unchecked it stores "0" whatever the combo shows. The
            // cast relies on the combo holding Tuple<int, string> items, as InitializeResources
            // adds.
            settings.MinFileSize = excludeFileSmallerCheckBox.Checked ? ((Tuple<int, string>)excludeSizeComboBox.SelectedItem).Item1.ToString(CultureInfo.InvariantCulture) : "0";
            settings.ExcludeFileTypes = excludeFileTypesCheckBox.Checked;
            // The trimmed list is kept only when exclusion is on; otherwise an empty string is
            // saved, dropping any typed text.
            settings.FileTypesToExclude = excludeFileTypesCheckBox.Checked ? excludedTypesTextBox.Text.Trim() : string.Empty;
            settings.EnableDetailedLogging = enableLoggingCheckBox.Checked;
            
            dataStore.SaveCurrentSettings(_userId);
        }

        /// <summary>
        /// Sets all controls states.
        /// </summary>
        public void chbSendFilesUsingBox_CheckedChanged(Object sender, EventArgs e)
        {
            // Each dependent option follows the master box, and the inner inputs need both the
            // master and their own box, e.g. master on with logging off leaves lnkZipFiles
            // disabled. Because the designer wires this handler, it also runs when ResetSettings
            // or LoadSettings change the master box.
            askBeforeSendCheckBox.Enabled = sendfilesUsingBoxCheckBox.Checked;
            excludeFileSmallerCheckBox.Enabled = sendfilesUsingBoxCheckBox.Checked;
            excludeFileTypesCheckBox.Enabled = sendfilesUsingBoxCheckBox.Checked;
            enableLoggingCheckBox.Enabled = sendfilesUsingBoxCheckBox.Checked;
            excludeSizeComboBox.Enabled = sendfilesUsingBoxCheckBox.Checked && excludeFileSmallerCheckBox.Checked;
            lnkZipFiles.Enabled = sendfilesUsingBoxCheckBox.Checked && enableLoggingCheckBox.Checked;
            excludedTypesTextBox.Enabled = sendfilesUsingBoxCheckBox.Checked && excludeFileTypesCheckBox.Checked;
        }

        /// <summary>
        /// Loads the settings.
        /// </summary>
        private void LoadSettings()
        {
            // If the store has no settings, only the user id is read and the controls keep the
            // state from ResetSettings.
            UserSettings settings = DataStoreService.Settings;

            _userId = DataStoreService.CurrentUserId;
            if (settings != null)
            {
                sendfilesUsingBoxCheckBox.Checked = settings.SendFilesUsingBox;
                askBeforeSendCheckBox.Checked = settings.AskBeforeSend;
                excludeFileSmallerCheckBox.Checked = settings.SendOnlyFilesAbove;
                excludeFileTypesCheckBox.Checked = settings.ExcludeFileTypes;
                // The stored type list is shown only when exclusion is on; otherwise the
                // description text from InitializeResources stays in the box.
                if (excludeFileTypesCheckBox.Checked)
                {
                    excludedTypesTextBox.Enabled = true;
                    excludedTypesTextBox.Text = settings.FileTypesToExclude;
                }
                enableLoggingCheckBox.Checked = settings.EnableDetailedLogging;
                if (excludeFileSmallerCheckBox.Checked)
                {
                    excludeSizeComboBox.Enabled = true;
                    int minFileSize;
                    // A stored size matching a choice is selected, and a number with no match,
                    // e.g. "7", falls back to the first choice. An unparsable value leaves the
                    // selection from ResetSettings, which is also the first choice.
                    if (int.TryParse(settings.MinFileSize, out minFileSize))
                    {
                        var existingItem = excludeSizeComboBox.Items.Cast<Tuple<int, string>>().FirstOrDefault(item => item.Item1 == minFileSize);
                        if (existingItem != null)
                        {
                            excludeSizeComboBox.SelectedItem = existingItem;
                            return;
                        }
                        excludeSizeComboBox.SelectedIndex = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Resets the settings.
        /// </summary>
        private void ResetSettings()
        {
            // Clearing the master box here, which the designer starts checked, fires its handler
            // and disables the dependent controls. Options that LoadSettings does not set stay
            // off.
            sendfilesUsingBoxCheckBox.Checked = false;
            askBeforeSendCheckBox.Checked = false;
            excludeFileSmallerCheckBox.Checked = false;
            // Relies on the items added in InitializeResources.
            excludeSizeComboBox.SelectedIndex = 0;
            excludeSizeComboBox.Enabled = false;
            excludeFileTypesCheckBox.Checked = false;
            excludedTypesTextBox.Enabled = false;
            enableLoggingCheckBox.Checked = false;
        }

        /// <summary>
        /// Handles the CheckedChanged event of excludeFileSmallerCheckBox.
        /// </summary>
        private void excludeFileSmallerCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Enable/disable and set control state
            excludeSizeComboBox.Enabled = excludeFileSmallerCheckBox.Checked;
            // Every toggle, on or off, moves back to the first size, so an earlier choice is lost
            // when the box is unchecked and rechecked.
            excludeSizeComboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Handles the CheckedChanged event of excludeFileTypesCheckBox.
        /// </summary>
        private void chbExcludeFileTypes_CheckedChanged(Object sender, EventArgs e)
        {
            // Enable/disable and set control state
            excludedTypesTextBox.Enabled = excludeFileTypesCheckBox.Checked;
        }

        /// <summary>
        /// Handles the CheckedChanged event of enableLoggingCheckBox.
        /// </summary>
        private void chbEnableDetailedLogging_CheckedChanged(Object sender, EventArgs e)
        {
            // Enable/disable and set control state
            lnkZipFiles.Enabled = enableLoggingCheckBox.Checked;
        }

        /// <summary>
        /// Initializes the string resources.
        /// </summary>
        private void InitializeResources()
        {
            // Each choice pairs the size number (Item1, the ValueMember and the saved value) with
            // the localized text formatted with that number (Item2, the DisplayMember shown). The
            // size 1 sits at index 0, the fallback used by ResetSettings, LoadSettings and the
            // size handler.
            excludeSizeComboBox.Items.Add(new Tuple<int, string>(1, string.Format(CommonFunctions.GetString("EXCLUDE_FILES_SMALLER_THAN"), 1)));
            excludeSizeComboBox.Items.Add(new Tuple<int, string>(5, string.Format(CommonFunctions.GetString("EXCLUDE_FILES_SMALLER_THAN"), 5)));
            excludeSizeComboBox.Items.Add(new Tuple<int, string>(10, string.Format(CommonFunctions.GetString("EXCLUDE_FILES_SMALLER_THAN"), 10)));
            excludeSizeComboBox.Items.Add(new Tuple<int, string>(20, string.Format(CommonFunctions.GetString("EXCLUDE_FILES_SMALLER_THAN"), 20)));
            excludeSizeComboBox.Items.Add(new Tuple<int, string>(50, string.Format(CommonFunctions.GetString("EXCLUDE_FILES_SMALLER_THAN"), 50)));

            // Images are fetched from resources by name; the as cast gives null if the object is
            // not an Image.
            this.applicationPictureBox.Image = CommonFunctions.GetObject("options_settings_icon_48x48") as Image;
            this.uploadingToPictureBox.Image = CommonFunctions.GetObject("_16_folder_private") as Image;

            grpApplication.Text = CommonFunctions.GetString("SettingsApplication");

	        grpUploadingTo.Text = CommonFunctions.GetString("SettingsUploadingTo");
            this.askBeforeSendCheckBox.Text = CommonFunctions.GetString("SettingsAskBeforeSending");
            this.sendfilesUsingBoxCheckBox.Text = CommonFunctions.GetString("SettingsSendFiles");
            this.excludeFileTypesCheckBox.Text = CommonFunctions.GetString("SettingsExcludeTheseFiles");
            this.enableLoggingCheckBox.Text = CommonFunctions.GetString("SettingsEnableLogging");
            this.lnkZipFiles.Text = CommonFunctions.GetString("SettingsZipLogFiles");

            this.excludeFileSmallerCheckBox.Text = CommonFunctions.GetString("SettingsExcludeFilesSmaller");

            // Description text that LoadSettings replaces only when file-type exclusion is stored
            // as on.
            this.excludedTypesTextBox.Text = CommonFunctions.GetString("StringExcludeTypesDesc");

            this.defaultFolderLabel.Text = CommonFunctions.GetString("RootFolder");
            this.changeDefaultFolderButton.Text = CommonFunctions.GetString("SettingsChangeFolder");
        }

        private delegate void UpdateUIDelegate();
    }
}
