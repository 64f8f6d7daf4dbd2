using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Box.Backstage;
using Box.Backstage.Services;
using Box.Backstage.Utils;
using Box.GlobalLibrary;
using Box.OutLook_AddIn;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Box.Backstage.Forms;
using Box.Backstage.Managers;
using Box.OutLook_AddIn.Util;

namespace Box.OutLook_AddIn
{
    /// <summary>
    /// Legacy Outlook command bar: a Box menu with sign-in, settings, web account and send-file
    /// buttons.
    /// </summary>
    internal class BoxCommandBar
    {
        private object missing = Type.Missing;
        private const string BOX_COMMAND_BAR_NAME = "Box";
        private const string BOX_DROPDOWN_NAME = "Box";

        // platform properties
        CommandBars outLookCommandBars;

        // Box .Net menu items
        private CommandBar boxDotNetCommandBar;
        private CommandBarButton boxNetLogo;
        private CommandBarPopup boxNetDropDown;
        private CommandBarButton boxNetLoginButton;
        private CommandBarButton boxNetSettingsButton;
        private CommandBarButton boxNetHelpButton;
        private CommandBarButton boxNetAccessWebAccountButton;
        private CommandBarButton boxNetSendFileButton;

        /// <summary>
        /// Change caption for Login Menu to show Logout.
        /// </summary>
        /// <param name="caption"></param>
        public void ChangeLoginMenuCaption(string caption)
        {
            // The button is null until the menu has been built. Until then the call does nothing.
            if (boxNetLoginButton != null)
            {
                boxNetLoginButton.Caption = caption;
            }
        }

        /// <summary>
        /// Builds the add-in's bar on the explorer's command bars: the logo, then a menu with the
        /// sign-in, settings, web account, send file and help buttons, each with its click handler.
        /// </summary>
        public void CreateBoxCommandBar(CommandBars commandBars)
        {
            outLookCommandBars = commandBars;
            boxDotNetCommandBar = outLookCommandBars.Add(BOX_COMMAND_BAR_NAME, MsoBarPosition.msoBarTop, false, true);
            boxDotNetCommandBar.Visible = true;

            Icon icon = CommonFunctions.GetObject("share_from_box1") as Icon;
            boxNetLogo = (CommandBarButton)boxDotNetCommandBar.Controls.Add(MsoControlType.msoControlButton, missing, missing, missing, true);
            boxNetLogo.Style = MsoButtonStyle.msoButtonIcon;
            boxNetLogo.TooltipText = CommonFunctions.GetString("Box");
            SetImage(boxNetLogo, icon);
            boxNetLogo.Click += boxNetLogo_Click;

            boxNetDropDown = (CommandBarPopup)boxDotNetCommandBar.Controls.Add(MsoControlType.msoControlPopup, missing, missing, missing, true);
            boxNetDropDown.Caption = BOX_DROPDOWN_NAME;

            bool signedIn = ServiceLocator.Instance.GetService<IAuthenticationService>().IsAuthenticated();
            boxNetLoginButton = AddMenuButton(CommonFunctions.GetString(signedIn ? "SignOut" : "RibbonSignIn"), boxNetLoginButton_Click);
            boxNetSettingsButton = AddMenuButton(CommonFunctions.GetString("RibbonSettings"), boxNetSettingsButton_Click);
            boxNetAccessWebAccountButton = AddMenuButton(CommonFunctions.GetString("RibbonBrowseBox"), boxNetAccessWebAccountButton_Click);
            boxNetSendFileButton = AddMenuButton(CommonFunctions.GetString("RibbonShareFromBox"), boxNetSendFileButton_Click);
            boxNetHelpButton = AddMenuButton(CommonFunctions.GetString("SettingsHelpTab"), boxNetHelpButton_Click);
            boxNetHelpButton.BeginGroup = true;
        }

        private CommandBarButton AddMenuButton(string caption, _CommandBarButtonEvents_ClickEventHandler handler)
        {
            var button = (CommandBarButton)boxNetDropDown.Controls.Add(MsoControlType.msoControlButton, missing, missing, missing, true);
            button.Style = MsoButtonStyle.msoButtonCaption;
            button.Caption = caption;
            button.Tag = caption;
            button.Click += handler;
            return button;
        }

        // -----------------------  Click Handlers  ------------------

        /// <summary>
        /// Sets the delegate when the user clicks on the Box Logo
        /// </summary>
        private void boxNetLogo_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            CommonUtils.Browse(Constants.BOX_WEB_URL);
        }

        /// <summary>
        /// Event Handler when the user clicks on the login button
        /// </summary>
        private void boxNetLoginButton_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // if this credential is bad, for any reason, logout out of the app
            if (!ServiceLocator.Instance.GetService<IAuthenticationService>().IsAuthenticated())
            {
                // Not authenticated, including a bad stored credential, so show the sign-in
                // dialog.
                using (V2AuthenticationForm loginForm = new V2AuthenticationForm())
                {
                    loginForm.ShowDialog();
                }
            }
            else // just logout
            {
                // The state is checked again because it can change between the first check and
                // this point.
                var authenticationService = ServiceLocator.Instance.GetService<IAuthenticationService>();
                if (authenticationService.IsAuthenticated())
                {
                    authenticationService.Logout();
                }
            }
        }

        /// <summary>
        /// Event Handler when the user clicks on the settings button
        /// </summary>
        private void boxNetSettingsButton_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            ServiceLocator.Instance.GetService<SettingsViewManager>().ShowSettingsDialog();
        }

        /// <summary>
        /// Event Handler when the user clicks on the "Send as box file" button
        /// </summary>
        private void boxNetSendFileButton_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // Stops Outlook's default handling of the button so only the compose window below
            // opens.
            CancelDefault = true;

            // shows an "Email Compose" window in the add-in
            MailItem emailItem = (MailItem)Globals.ThisAddIn.Application.CreateItem(OlItemType.olMailItem);

            try
            {
                // Display(false) is modeless, so this returns right away while the compose window
                // stays open.
                emailItem.Display(false);
            }
            finally 
            {
                if (emailItem != null)
                {
                    // Releasing the runtime callable wrapper frees the COM reference at once
                    // instead of waiting for GC. The window itself stays open.
                    OutlookUtils.ReleaseComObject(emailItem);
                }
            }
        }

        private void boxNetAccessWebAccountButton_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            CommonUtils.Browse(Constants.BOX_WEB_URL);
        }

        private void boxNetHelpButton_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            CommonUtils.Browse(Constants.BOX_SUPPORT_URL);
        }

        // -----------------------  Icon Setters  ------------------

        private void SetImage(CommandBarButton button, Icon newIcon)
        {
            // Set button image to the first icon
            ImageList imageList = null;
            Bitmap bitmapImage = null;
            try
            {
                // A new 16x16 list per call makes every button image exactly 16x16 before
                // conversion.
                imageList = new ImageList();

                imageList.TransparentColor = Color.Transparent;

                // Need to use an 8 bits color depth  in order to
                // keep the best quality image when transforming it as a
                // "StdPicture".
                imageList.ColorDepth = ColorDepth.Depth8Bit;

                // Set the the ImageList size! We need 16x16 icons!
                imageList.ImageSize = new Size(16, 16);

                // we use our default icon we always keep the same
                // list size.
                imageList.Images.Add(newIcon);

                // Transform the .NET image to an OLE StdPicture one.
                // Index 0 is the only image, the one just added.
                button.Picture = CurrentHost.GetIPictureDispFromPicture(imageList.Images[0]);

                // Generate the Mask which allows transparency.

                // First open the icon image as a bitmap
                bitmapImage = (Bitmap)imageList.Images[0].Clone();

                // Next loop through all the pixels of the image and swap out
                // the back color for White and all other pixels for Black.
                // Why White and Black? This allows us to "And" (in the Win32
                // API sense) the Mask with the on-image, resulting in a 
                // transparent image.
                for (int x = 0; x < 16; x++)
                {
                    for (int y = 0; y < 16; y++)
                    {
                        // The mask is built at 16x16 to match the ImageSize set above. A pixel is
                        // treated as background if it is transparent or has the color name "0",
                        // which is fully zero ARGB.
                        bitmapImage.SetPixel(x, y, (bitmapImage.GetPixel(x, y) == Color.Transparent) || (bitmapImage.GetPixel(x, y).Name == "0") ? Color.White : Color.Black);
                    }
                }

                // Set the Mask Picture
                button.Mask = CurrentHost.GetIPictureDispFromPicture(bitmapImage);
            }
            catch (System.Exception e)
            {
                Logging.LogException(e, Logging.GetModuleAndMethodName());
            }
            finally
            {
                // The pictures are copies, so the list and the mask bitmap can go on every path.
                if (bitmapImage != null)
                {
                    bitmapImage.Dispose();
                }
                if (imageList != null)
                {
                    imageList.Dispose();
                }
            }
        }
    }
}
