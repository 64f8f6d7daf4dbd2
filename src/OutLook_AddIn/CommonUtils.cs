/*
 * Shared helpers for the Outlook add-in: opening a URL through the shell, and writing Box
 * shared-link lines into a mail item's body in either HTML or plain text. Each link is labelled
 * with a localized description of who may open it, which AccessString supplies. The link writer
 * also reads the footer text and the footer setting through CommonFunctions.
 */
using Box.Backstage.Services;
using Box.Backstage.Utils;
using Box.FileSharing;
using Box.GlobalLibrary;
using Microsoft.Office.Interop.Outlook;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Text;

namespace Box.OutLook_AddIn
{
    /// <summary>
    /// Keeping commonly used code snippets here
    /// </summary>
    static class CommonUtils
    {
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
                // Process.Start hands the URL to the shell's default handler, and any failure is
                // logged with the caller's name instead of being raised.
                Process.Start(url);
            }
            catch(System.Exception ex)
            {
                Logging.LogException(ex, Logging.GetModuleAndMethodName(1));
            }
        }

        /// <summary>
        /// Writes a line per resource (its name, its shared link and who can open it) at the end of
        /// the message, in the message's own body format, followed by the footer unless the footer is
        /// turned off for the machine or withoutFooter is set. With no resources, nothing is written.
        /// </summary>
        public static void InsertLinks(List<BoxResource> resources, MailItem message, bool withoutFooter)
        {
            if (resources.Count == 0)
            {
                return;
            }
            // The footer rule is computed once, so both body formats follow it.
            bool addFooter = !withoutFooter && !CommonFunctions.DoNotAddFooter();
            if (message.BodyFormat == OlBodyFormat.olFormatHTML)
            {
                var html = new StringBuilder();
                foreach (var resource in resources)
                {
                    // Every piece is HTML-encoded, so a name such as a&b.pdf is written as
                    // a&amp;b.pdf and cannot break the markup; SharedLink must be set on every
                    // resource.
                    html.AppendFormat("<p><a href=\"{0}\">{1}</a> ({2})</p>", WebUtility.HtmlEncode(resource.SharedLink.Url),
                        WebUtility.HtmlEncode(resource.Name), WebUtility.HtmlEncode(AccessString(resource)));
                }
                if (addFooter)
                {
                    html.AppendFormat("<p>{0}</p>", WebUtility.HtmlEncode(CommonFunctions.GetString("Footer")));
                }
                string body = message.HTMLBody ?? string.Empty;
                // New paragraphs go just before the last closing body tag, matched in any case, so
                // '<html><body>Hi</body></html>' becomes '<html><body>Hi<p>…</p></body></html>'; a
                // body with no such tag gets the block appended at its end.
                int end = body.LastIndexOf("</body>", StringComparison.OrdinalIgnoreCase);
                message.HTMLBody = end < 0 ? body + html : body.Insert(end, html.ToString());
            }
            else
            {
                // Plain text starts from the existing body and puts each resource on a new line of
                // its own, as 'Report.pdf: url (label)'.
                var text = new StringBuilder(message.Body ?? string.Empty);
                foreach (var resource in resources)
                {
                    text.AppendLine().AppendFormat("{0}: {1} ({2})", resource.Name, resource.SharedLink.Url, AccessString(resource));
                }
                if (addFooter)
                {
                    // The two line breaks leave a blank line between the links and the footer.
                    text.AppendLine().AppendLine().Append(CommonFunctions.GetString("Footer"));
                }
                message.Body = text.ToString();
            }
        }

        private static string AccessString(BoxResource resource)
        {
            string access = string.Empty;
            // Only the three listed access types get a label; any other value leaves the
            // parentheses in the link line empty.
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

        private static Box.Backstage.Managers.LoginViewManager LoginViewManager
        {
            get
            {
                // The manager is looked up on every read, so this returns whatever was registered
                // for this exact type, or null if nothing was.
                return ServiceLocator.Instance.GetService<Box.Backstage.Managers.LoginViewManager>();
            }
        }
    }
}
