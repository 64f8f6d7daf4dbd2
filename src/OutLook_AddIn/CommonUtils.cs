using Box.Backstage.Services;
using Box.Backstage.Utils;
using Box.FileSharing;
using Box.GlobalLibrary;
using Microsoft.Office.Interop.Outlook;
using System;
using System.Diagnostics;

namespace Box.OutLook_AddIn
{
    /// <summary>
    /// Keeping commonly used code snippets here
    /// </summary>
    static class CommonUtils
    {
        /// <summary>
        /// Always empty, so dialogs using it show no title text.
        /// </summary>
        public static string DIALOG_TITLE
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Opens a webpage
        /// </summary>
        public static void Browse(string url)
        {
            try
            {
                // Starting a URL opens it with the system's default handler.
                Process.Start(url);
            }
            catch(System.Exception ex)
            {
                // Failures such as no registered handler are logged and not rethrown, so callers
                // never see an exception.
                Logging.LogException(ex, Logging.GetModuleAndMethodName(1));
            }
        }

        /// <summary>
        /// Access types other than the three listed leave the result as an empty string.
        /// </summary>
        private static string AccessString(BoxResource resource)
        {
            string access = string.Empty;
            switch(resource.SharedLink.Access)
            {
                case BoxSharedLinkAccessType.company:
                    access = CommonFunctions.GetString("LinkAccessCompany");
                    break;
                case BoxSharedLinkAccessType.collaborators:
                    access = CommonFunctions.GetString("LinkAccessCollaborators");
                    break;
                case BoxSharedLinkAccessType.open:
                    access = CommonFunctions.GetString("LinkAccessAnyone");
                    break;
            }
            return access;
        }

        /// <summary>
        /// Resolved on each access; null if no LoginViewManager is registered.
        /// </summary>
        private static Box.Backstage.Managers.LoginViewManager LoginViewManager
        {
            get
            {
                return ServiceLocator.Instance.GetService<Box.Backstage.Managers.LoginViewManager>();
            }
        }
    }
}
