/*
 * Supplies Outlook's ribbon with its XML and with every callback that XML names: labels, tooltips,
 * images, visibility checks and button actions. Office calls GetCustomUI for each ribbon type,
 * then Ribbon_Load with the IRibbonUI. That object is kept so the login and logout handlers
 * attached in ConfigureManagers can invalidate the ribbon, which makes Office query the visibility
 * callbacks again. Most actions first offer a sign-in when the user is not authenticated, then
 * check again, so an unfinished sign-in ends the click without acting. Managers are fetched from
 * ServiceLocator on each use, so they must be registered before any callback runs.
 */
using System;
using System.Linq;
using Office = Microsoft.Office.Core;
using Outlook = Microsoft.Office.Interop.Outlook;
using Box.Backstage.Utils;
using Box.OutLook_AddIn.Managers;
using Box.GlobalLibrary;
using Box.Backstage.Services;
using Box.Backstage.Managers;
using System.Drawing;
using Box.Backstage.Forms;
using Box.OutLook_AddIn.Util;
using System.Windows.Forms;

namespace Box.OutLook_AddIn.Ribbon
{
    /// <summary>
    /// Office reaches the interface and every callback through COM, so the class has to be
    /// COM-visible.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class BoxRibbon : Office.IRibbonExtensibility
    {        
        /// <summary>
        /// This stays null until Office calls Ribbon_Load.
        /// </summary>
        Office.IRibbonUI ribbon;

        public void ConfigureManagers()
        {
            // The lambdas read the ribbon field when an event fires, not when they are attached,
            // so this can run before Ribbon_Load; each call adds another pair of handlers.
            LoginViewManager.UserLoggedOut += new EventHandler((s,e) => Backstage.Utils.CommonFunctions.InvalidateRibbon(ribbon));
            LoginViewManager.UserLoggedIn += new EventHandler((s, e) => Backstage.Utils.CommonFunctions.InvalidateRibbon(ribbon));
        }

        #region Xml Loading
        public void Ribbon_Load(Office.IRibbonUI ribbonUI)
        {
            this.ribbon = ribbonUI;
        }

        public string GetCustomUI(string ribbonID)
        {
            // Each Outlook ribbon ID gets its own XML resource: the compose window, the read
            // window and the main explorer. Any other ID gets null, which leaves that ribbon
            // without these controls.
            switch(ribbonID) {
                case "Microsoft.Outlook.Mail.Compose":
                    return Properties.Resources.BoxRibbon_Compose;
                case "Microsoft.Outlook.Mail.Read":
                    return Properties.Resources.BoxRibbon_Read;
                case "Microsoft.Outlook.Explorer":
                    return Properties.Resources.BoxRibbon_Preview;
                default:
                    return null;
            }
        }
        #endregion

        #region Composing Actions
        public void AddFromBox(Office.IRibbonControl control)
        {
            // Login may return without a signed-in user, so authentication is checked again below
            // rather than assumed.
            if(!LoginViewManager.UserIsAuthenticated())
            {
                LoginViewManager.Login();
            }

            if(LoginViewManager.UserIsAuthenticated())
            {
                // The button sits on the compose ribbon, so the active inspector's item is cast
                // straight to MailItem; a null manager for that message ends the click.
                ComposeManager composeManager = Globals.ThisAddIn.GetComposeManager((Outlook.MailItem)Globals.ThisAddIn.Application.ActiveInspector().CurrentItem);

                if(composeManager != null)
                {
                    // Only a non-null picker result is attached to the message.
                    Forms.AddFromBoxPickerResult pickerResult = FilePickerViewManager.ShowAddFromBoxPicker();
                    if(pickerResult != null)
                    {
                        composeManager.AttachBoxResource(pickerResult);
                    }                   
                }
            }
        }

        public void UploadAndAttach(Office.IRibbonControl control)
        {
            if(!LoginViewManager.UserIsAuthenticated())
            {
                LoginViewManager.Login();
            }

            if(LoginViewManager.UserIsAuthenticated())
            {
                ComposeManager composeManager = Globals.ThisAddIn.GetComposeManager((Outlook.MailItem)Globals.ThisAddIn.Application.ActiveInspector().CurrentItem);

                if(composeManager != null)
                {
                    // The dialog is disposed after use; only an OK result leads to an upload, and
                    // only of the single file that was picked.
                    using (OpenFileDialog fileDialog = new OpenFileDialog())
                    {
                        DialogResult dialogResult = fileDialog.ShowDialog();
                        if(dialogResult == DialogResult.OK) {
                            string filePath = fileDialog.FileName;
                            composeManager.UploadFileAndAttach(filePath);
                        }
                    }
                }
            }
        }
        #endregion

        #region Read Message Button Clicks
        public void SaveAttachmentsToBoxInspectorClick(Office.IRibbonControl control)
        {
            if(!LoginViewManager.UserIsAuthenticated())
            {
                LoginViewManager.Login();
            }

            if(LoginViewManager.UserIsAuthenticated())
            {
                // A new ReadEmailViewManager is created for each click rather than taken from
                // ServiceLocator.
                Backstage.Managers.ReadEmailViewManager readEmailViewManager = new Backstage.Managers.ReadEmailViewManager();
                readEmailViewManager.UploadAttachmentsFromInspector();
            }
        }

        public void SaveAttachmentsToBoxExplorerClick(Office.IRibbonControl control)
        {
            if(!LoginViewManager.UserIsAuthenticated())
            {
                LoginViewManager.Login();
            }

            if(LoginViewManager.UserIsAuthenticated())
            {
                // A selection of more than 50 items is refused with a message before any
                // attachments are counted.
                if(Globals.ThisAddIn.Application.ActiveExplorer().Selection.Count > 50)
                {
                    new BoxMessageBox(MessageBoxButtons.OK).ShowDialogWithInvoke("ErrorUploadTooManyItemsSelected", null, null, null, null);
                }
                else
                {
                    // Items that are not MailItem reach ValidAttachmentsCount as null through the
                    // 'as' cast. The counts are summed, so three mails with 2, 0 and 1 valid
                    // attachments give 3, and that total is passed on to the upload.
                    int attachmentsCount = Globals.ThisAddIn.Application.ActiveExplorer().Selection.Cast<object>().Sum(t => OutlookUtils.ValidAttachmentsCount(t as Outlook.MailItem));

                    if(attachmentsCount>0)
                    {
                        Backstage.Managers.ReadEmailViewManager readEmailViewManager = new Backstage.Managers.ReadEmailViewManager();
                        readEmailViewManager.UploadAttachmentsFromExplorer(attachmentsCount);
                    }
                    else
                    {
                        // When the whole selection holds no valid attachments, an error is shown
                        // instead of starting an upload.
                        new BoxMessageBox(MessageBoxButtons.OK).ShowDialogWithInvoke("ErrorUploadNoAttachmentsFound", null, null, null, null);
                    }
                }
            }
        }

        public void SaveToBoxContextMenuClick(Office.IRibbonControl control)
        {
            if(!LoginViewManager.UserIsAuthenticated())
            {
                LoginViewManager.Login();
            }

            if(LoginViewManager.UserIsAuthenticated())
            {
                Backstage.Managers.ReadEmailViewManager readEmailViewManager = new Backstage.Managers.ReadEmailViewManager();

                // Context is an Explorer or an Inspector, or else the last branch casts it to
                // AttachmentSelection, and any other type fails that cast. OfType keeps only the
                // Attachment objects in the selection.
                if(control.Context is Outlook.Explorer)
                {
                    readEmailViewManager.OpenUploadDialogAndUploadAttachments(((Outlook.Explorer)control.Context).AttachmentSelection.OfType<Outlook.Attachment>());
                }
                else if(control.Context is Outlook.Inspector)
                {
                    readEmailViewManager.OpenUploadDialogAndUploadAttachments(((Outlook.Inspector)control.Context).AttachmentSelection.OfType<Outlook.Attachment>());
                }
                else
                {
                    readEmailViewManager.OpenUploadDialogAndUploadAttachments(((Outlook.AttachmentSelection)control.Context).OfType<Outlook.Attachment>());
                }
            }
        }
        #endregion

        #region Visible+Enabled Checks
        public bool SignInButtonVisible(Office.IRibbonControl control)
        {
            // Office asks again after each InvalidateRibbon, so the sign-in button hides once a
            // login succeeds and returns after a logout.
            return !LoginViewManager.UserIsAuthenticated();
        }

        public bool UserIsLoggedIn(Office.IRibbonControl control)
        {
            // This is the opposite of SignInButtonVisible, for controls meant to show only for a
            // signed-in user.
            return LoginViewManager.UserIsAuthenticated();
        }

        public void SettingsClick(Office.IRibbonControl control)
        {
            if(!LoginViewManager.UserIsAuthenticated())
            {
                LoginViewManager.Login();
            }

            if(LoginViewManager.UserIsAuthenticated())
            {
                // The settings dialog opens only once the user is authenticated, with the same
                // login-then-recheck steps as the other actions.
                SettingsViewManager.ShowSettingsDialog();
            }
        }

        public bool AttachmentUploadVisible(Office.IRibbonControl control)
        {
            // Visibility follows whether the current message has attachments, as reported by
            // OutlookUtils.
            return OutlookUtils.CurrentMessageHasAttachments();
        }
        #endregion

        #region Login/Authentication
        public void SignInClick(Office.IRibbonControl control)
        {
            // Unlike the action buttons, this only starts the login; the ribbon refresh after it
            // comes from the UserLoggedIn handler.
            LoginViewManager.Login();
        }
        #endregion

        #region Translatable Text
        /// <summary>
        /// Each text callback returns the localized string for its resource key, read at the moment
        /// Office asks.
        /// </summary>
        public string SaveSelectedAttachmentsTooltip(Office.IRibbonControl control)
        {
            return CommonFunctions.GetString("SaveSelectedAttachmentsTooltip");
        }

        public string SaveAllAttachmentsExplorerTooltip(Office.IRibbonControl control)
        {
            return CommonFunctions.GetString("SaveAllAttachmentsExplorerTooltip");
        }

        public string SaveAllAttachmentsInspectorTooltip(Office.IRibbonControl control)
        {
            return CommonFunctions.GetString("SaveAllAttachmentsInspectorTooltip");
        }

        public string AttachFromBoxTooltip(Office.IRibbonControl control)
        {
            return CommonFunctions.GetString("AttachFromBoxTooltip");
        }

        public string UploadAndAttachTooltip(Office.IRibbonControl control)
        {
            return CommonFunctions.GetString("UploadAndAttachTooltip");
        }

        public string SettingsTooltip(Office.IRibbonControl control)
        {
            return CommonFunctions.GetString("SettingsTooltip");
        }

        public string BoxGroupLabel(Office.IRibbonControl control)
        {
            return CommonFunctions.GetString("Box");
        }

        public string SettingsLabel(Office.IRibbonControl control)
        {
            return CommonFunctions.GetString("RibbonSettings");
        }

        public string SignInLabel(Office.IRibbonControl control)
        {
            return CommonFunctions.GetString("RibbonSignIn");
        }

        public string SaveAttachmentsLabel(Office.IRibbonControl control)
        {
            return CommonFunctions.GetString("RibbonSaveToBox");
        }

        public string SaveToBoxContextMenuLabel(Office.IRibbonControl control)
        {
            // The context menu label reuses the file picker's title key.
            return CommonFunctions.GetString("SaveFilePickerTitle");
        }

        public string SaveLabel(Office.IRibbonControl control)
        {
            return CommonFunctions.GetString("Save");
        }

        public string SaveAllAttachmentsLabel(Office.IRibbonControl control)
        {
            return CommonFunctions.GetString("SaveAllAttachments");
        }

        public string SaveAllAttachmentsToBoxLabel(Office.IRibbonControl control)
        {
            return CommonFunctions.GetString("SaveAllAttachmentsToBox");
        }

        public string AddFromBoxLabel(Office.IRibbonControl control)
        {
            return CommonFunctions.GetString("RibbonAddFromBox");
        }

        public string UploadAndAttachLabel(Office.IRibbonControl control)
        {
            return CommonFunctions.GetString("UploadAndAttach");
        }
        #endregion

        #region Image Handling
        public Bitmap SettingsImage(Office.IRibbonControl control)
        {
            // Because of the 'as' cast, an image callback returns null when the resource is
            // missing or is not a Bitmap.
            return CommonFunctions.GetObject("outlook_settings") as Bitmap;
        }
        
        public Bitmap SignInImage(Office.IRibbonControl control)
        {
            return CommonFunctions.GetObject("icon_32") as Bitmap;
        }

        public Bitmap SaveAttachmentsImage(Office.IRibbonControl control)
        {
            return CommonFunctions.GetObject("outlook_save") as Bitmap;
        }

        public Bitmap InsertFromBoxImage(Office.IRibbonControl control)
        {
            return CommonFunctions.GetObject("outlook_attach") as Bitmap; 
        }

        public Bitmap UploadAndAttachImage(Office.IRibbonControl control)
        {
            // This shares the 'outlook_save' image with the save buttons and the context menu.
            return CommonFunctions.GetObject("outlook_save") as Bitmap; 
        }

        public Bitmap GetBoxIcon(Office.IRibbonControl control)
        {
            // This is the same 'icon_32' image that the sign-in button uses.
            return CommonFunctions.GetObject("icon_32") as Bitmap;
        }
        
        public Bitmap SaveToBoxContextMenuIcon(Office.IRibbonControl control)
        {
            return CommonFunctions.GetObject("outlook_save") as Bitmap;
        }
        #endregion

        #region Manager Objects
        /// <summary>
        /// The manager is fetched from ServiceLocator on every read and used without a null check,
        /// so it must be registered before the ribbon's callbacks run.
        /// </summary>
        private SettingsViewManager SettingsViewManager
        {
            get
            {
                return ServiceLocator.Instance.GetService<SettingsViewManager>();
            }
        }

        /// <summary>
        /// This is resolved the same way; AddFromBox calls ShowAddFromBoxPicker on it.
        /// </summary>
        private FilePickerViewManager FilePickerViewManager
        {
            get
            {
                return ServiceLocator.Instance.GetService<FilePickerViewManager>();
            }
        }

        private LoginViewManager LoginViewManager
        {
            get
            {
                // Every authentication check and login in this class goes through this lookup,
                // once for each use.
                return ServiceLocator.Instance.GetService<LoginViewManager>();
            }
        }
        #endregion
    }
}
