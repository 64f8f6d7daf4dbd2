using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Box.GlobalLibrary;
using Box.OutLook_AddIn;
using Microsoft.Office.Core;
using System.Runtime.InteropServices;

namespace Box.Backstage.Utils
{
    /// <summary>
    /// Static helpers that give the Outlook add-in the same document API the other Office hosts
    /// use. Document-related members return empty values or do nothing, because here the item is an
    /// email with attachments and never a saved file.
    /// </summary>
    public class CommonFunctions
    {
        /// <summary>
        /// Created lazily on the first GetImageList call and then shared by every caller for the
        /// life of the add-in.
        /// </summary>
        private static ImageList _imageListSmall;

        /// <summary>
        /// Fetches an Image from the localized Resource List
        /// </summary>
        /// <param name="key"></param>
        /// <returns>image</returns>
        public static object GetObject(string key)
        {
            object value = null;

            // A failed lookup is logged and returns null, so callers have to cope with null (for
            // example through "as Image").
            try
            {
                value = OutLook_AddIn.Properties.Resources.ResourceManager.GetObject(key);
            }
            catch (Exception e)
            {
                Logging.LogException(e, String.Format("{0}, Key {1}", Logging.GetModuleAndMethodName(), key));
                return value;
            }

            return value;
        }

        /// <summary>
        /// Retrieves a string from the localization resources
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetString(string key)
        {
            // Set the UI culture before the lookup so the ResourceManager chooses the satellite
            // resources that match Outlook's UI language.
            SetThreadCulture();
            var value = String.Empty;

            // On failure the empty string is returned, never null from this catch. A missing key
            // still comes back as null from GetString itself.
            try
            {
                value = OutLook_AddIn.Localization.Resources.ResourceManager.GetString(key);
            }
            catch (Exception e)
            {
                Logging.LogException(e, String.Format("{0}, Key {1}", Logging.GetModuleAndMethodName(), key));
                return value;
            }

            return value;
        }

        /// <summary>
        /// Documents in browsers don't have the same concepts as those in the
        /// Microsoft Apps.  If you attempt to save the File as, or save the
        /// file for the first time, the browser doesn't return you a name or
        /// path for it to be passed back to the script.  Trying to create a
        /// name is pointless because there isn't an assured place that the user
        /// can automatically save the file, which is what this script is
        /// designed for.  Therefore, we return an empty string rather than
        /// performing a check to see if the document has never been saved.
        /// </summary>
        /// <returns></returns>
        private static string GetFullDocumentName()
        {
            // Always empty in Outlook, so every caller sees a document that has never been saved.
            return String.Empty;
        }

        /// <summary>
        /// Works in tandem with GetFullDocumentName to return a blank string to ensure consist handling
        /// of HTML documents in the Browser context
        /// </summary>
        /// <returns></returns>
        public static string FullDocumentName()
        {
            var fullDocumentName = String.Empty;

            // GetFullDocumentName does not throw here, so the catch is never reached. It keeps the
            // same shape as IsADocumentOpen.
            try
            {
                fullDocumentName = GetFullDocumentName();
            }
            catch (Exception)
            {
                // No open document
                return fullDocumentName;
            }

            Logging.LogDebug("FullDocumentName returning: {0}", fullDocumentName);
            return fullDocumentName;
        }

        /// <summary>
        /// Documents in browsers don't have the same concepts as those in the
        /// Microsoft Apps.  If you attempt to save the File as, or save the
        /// file for the first time, the browser doesn't return you a name or
        /// path for it to be passed back to the script.  Trying to create a
        /// name is pointless because there isn't an assured place that the user
        /// can automatically save the file, which is what this script is
        /// designed for.  Therefore, we return an empty string.
        /// </summary>
        /// <returns></returns>
        public static string DocumentName()
        {
            return String.Empty;
        }

        public static void Merge(string fullPath)
        {
        }

        public static string DocumentExtension()
        {
            // DocumentName is always empty, so this always returns an empty extension.
            return GetFileExtension(DocumentName());
        }

        public static Boolean DocumentHasNeverBeenSaved()
        {
            var fullDocumentName = FullDocumentName();
            // Path.GetDirectoryName of an empty string gives null, so this is always true while
            // FullDocumentName returns empty.
            return String.IsNullOrEmpty(Path.GetDirectoryName(fullDocumentName));
        }
        /// <summary>
        /// When we attempt a silent uploads or downloads, alerts about file replacement needs to be "turned off".
        /// Outlook doesn't have any ways to turn off / on alerts. Need to handle this at the code level
        /// http://support.microsoft.com/kb/211922/en-us
        /// </summary>
        /// <returns></returns>
        public static void TurnOffAlerts()
        {
        }

        public static void TurnOnAlerts()
        {

        }

        public static void Save()
        {
            // Outlook doesn't need Save
        }

        public static string GetValidExtension()
        {
            // In practice this always takes the GetDefaultExtension branch, which returns "".
            var documentExtension = DocumentHasNeverBeenSaved() ? GetDefaultExtension() : DocumentExtension();

            Logging.LogDebug("extension={0}", documentExtension);

            return documentExtension;
        }

        public static HashSet<string> GetValidExtensions()
        {
            var validExtensions = new HashSet<string>();

            // AllowedExtensions holds only DefaultExtension (""), so the set starts as { "" }.
            foreach (var extension in Constants.AllowedExtensions.Keys)
            {
                validExtensions.Add(extension);
            }

            //Attachment doesn;t come with extension, we need to call get extensions
            if (!validExtensions.Contains(GetValidExtension()))
            {
                validExtensions.Add(GetValidExtension());
            }

            return validExtensions;
        }

        /// <summary>
        /// Saving a document from within Browsers is not applicable.  This is handled server side, if
        /// capable or not at all.
        /// </summary>
        public static void SaveAs(string savePath)
        {
        }

        public static string GetFileNameWithExtension(string name)
        {
            // Appends the default extension when the name's extension is not in the PowerPoint
            // list. Because that default is "", "report" becomes "report.".
            if (!IsSupportedDocumentType(name))
            {
                return String.Format("{0}.{1}", name, GetDefaultExtension());
            }

            return name;
        }

        public static Boolean IsSupportedDocumentType(string name)
        {
            // The extension comes back lowercased already, so this second lowercase is only a
            // safeguard.
            var extension = GetFileExtension(name).ToLowerInvariant();
            // Outlook reports version "14.0" for the 2010 release. Any other version string uses
            // the 2013 list.
            var use2010 = AppVersion().Equals("14.0");
            var extensions = use2010 ? Constants.Ppt2010Extensions : Constants.Ppt2013Extensions;

            return extensions.Contains(extension);
        }

        public static string GetFileExtension(string name)
        {
            // Only the text after the last dot counts: "a.tar.gz" gives "gz", and "noext" gives
            // "". A name ending in a dot gives "", and a null name throws.
            var elements = name.Split('.');
            return (elements.Length <= 1) ? String.Empty : elements[elements.Length - 1].ToLower();
        }

        /// <summary>
        /// Opening a document from within Browsers is not applicable.
        /// </summary>
        public static void OpenFile(string fullName)
        {
        }

        /// <summary>
        /// Verify if document has been saved before, safeguard against Not_Implemented methods
        /// </summary>
        public static Boolean IsDocumentSaved()
        {
            // Throws on purpose so code shared with the document-based hosts fails loudly instead
            // of acting on a wrong saved state.
            throw new Exception("Method not allowed in outlook addin");
        }

        /// <summary>
        /// Set document as unsaved, not_implemented
        /// </summary>
        public static void SetDocumentAsUnsaved()
        {
        }

        /// <summary>
        /// Set document as saved, not_implemented
        /// </summary>
        public static void SetDocumentAsSaved()
        {
        }

        /// <summary>
        /// Generic method to fire events. 
        /// </summary>
        /// <param name="obj">Object associated to the Event</param>
        /// <param name="eventHandler">Event to be fired</param>
        public static void FireEvent(object obj, EventHandler eventHandler)
        {
            // Passes null as EventArgs, so handlers must not read the args parameter.
            if (eventHandler != null)
            {
                eventHandler(obj, null);
            }
        }

        public static string AppVersion()
        {
            return Globals.ThisAddIn.Application.Version;
        }

        /// <summary>
        /// Returns the AppName for Outlook
        /// </summary>
        /// <returns></returns>
        public static string AppName()
        {
            return "Outlook";
        }

        /// <summary>
        /// There is no document in cockpit, the document is an Email
        /// </summary>
        public static Boolean IsADocumentOpen()
        {
            // The call never throws, so this always returns true.
            try
            {
                GetFullDocumentName();
            }
            catch (Exception)
            {
                // No open document
                return false;
            }

            return true;
        }

        /// <summary>
        /// Since this application uses Attachments as a way to upload to / download from Box, this file will never be saved to
        /// file system. Hence no need to determine the default extension.
        /// </summary>
        /// <returns></returns>
        public static string GetDefaultExtension()
        {
            var extension = string.Empty;

            Logging.LogDebug("extension={0}", extension);

            // Turns whitespace into "". Because extension starts as "", this is always the result.
            if (string.IsNullOrWhiteSpace(extension))
            {
                extension = "";
            }

            Logging.LogDebug("returning extension = {0}", extension);

            return extension;
        }

        /// <summary>
        /// Take out the invalid characters before uploading to box
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string RemoveInvalidCharacters(string text)
        {
            // Every character that is invalid in a file name becomes '_', and the length is kept.
            // Surrounding whitespace is then trimmed, so "a/b " becomes "a_b". A null text throws.
            var invalidChars = Path.GetInvalidFileNameChars();

            foreach (var c in invalidChars)
            {
                text = text.Replace(c, '_');
            }

            return text.Trim();
        }

        /// <summary>
        /// Get the SHA1 hash of a file.
        /// </summary>
        public static string GetSha1(string path)
        {

            // FileShare.ReadWrite lets the hash be computed while another process still has the
            // file open for writing.
            using (var fileStream = System.IO.File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (var managedSha1 = new SHA1Managed())
                {
                    var sha1Bytes = managedSha1.ComputeHash(fileStream);
                    // Produces 40 uppercase hex characters with no dashes, for example
                    // "A94A8FE5...", to match the sha1 field the service returns.
                    return BitConverter.ToString(sha1Bytes).Replace("-", string.Empty);
                }
            }
        }

        /// <summary>
        /// Don't add the footer to the email message.
        /// </summary>
        public static bool DoNotAddFooter()
        {
            // The flag is true when the value exists at all, whatever data it holds. A missing key
            // or value means false. The key is opened per call and disposed.
            using (var settings = Registry.LocalMachine.OpenSubKey("Software\\Box\\Box for Office"))
            {
                return settings != null && settings.GetValue("EmailFooterDisabled") != null;
            }
        }

        /// <summary>
        /// Should we suppress Outlook's prompt when the user clicks on send
        /// </summary>
        public static bool OutlookPromptDisabled()
        {
            // Same rule as DoNotAddFooter: any value present under the machine-wide key turns the
            // prompt suppression on.
            using (var settings = Registry.LocalMachine.OpenSubKey("Software\\Box\\Box for Office"))
            {
                return settings != null && settings.GetValue("OutlookPromptDisabled") != null;
            }
        }

        public static void InvalidateRibbon(IRibbonUI ribbon)
        {
            if (ribbon != null)
            {
                // Invalidate can throw while Outlook is shutting down or the ribbon is gone. The
                // error is logged so a UI refresh never breaks the caller.
                try
                {
                    ribbon.Invalidate();
                }
                catch (Exception e)
                {
                    Logging.LogException(e, "exception during invalidating the backstage", Logging.GetModuleAndMethodName());
                }
            }
        }

        public static void SetThreadCulture()
        {
            // The LCID from Outlook's UI language drives the resource lookups in GetString.
            Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(Globals.ThisAddIn.Application.LanguageSettings[MsoAppLanguageID.msoLanguageIDUI]);
        }

        public static void ReleaseClosingDocumentSemaphore()
        {
            // Nothing happens in the Outlook Addin.
        }

        public static int Max(IEnumerable<int> values)
        {
            // Enumerable.Max throws InvalidOperationException on an empty sequence.
            return values.Max();
        }

        /// <summary>
        /// Helper function that returns a point below the control specified.
        /// </summary>
        /// <remarks>Useful for adding padding for controls dynamically</remarks>
        /// <param name="control">Reference Control</param>
        /// <returns>Point for a control that needs to be added below</returns>
        public static Point PointBelow(Control control)
        {
            var referencePoint = control.Location;
            // Places the new control 10 pixels under the reference control. For example, Y=20 and
            // Height=30 give Y=60.
            return new Point(referencePoint.X, control.Location.Y + control.Height + 10);
        }

        /// <summary>
        /// Helper function that returns a point for the last X index and first Y index for the specified control
        /// </summary>
        /// <remarks>Useful for adding padding for controls dynamically</remarks>
        /// <param name="control">Reference Control</param>
        /// <returns>Point for a control that needs to be added right to</returns>
        public static Point PointRightTo(Control control)
        {
            var referencePoint = control.Location;
            // Places the new control 10 pixels to the right at the same top. For example, X=5 and
            // Width=100 give X=115.
            return new Point(referencePoint.X + control.Width + 10, control.Location.Y);
        }

        internal static void DeleteFiles(params string[] path)
        {
            foreach (var file in path)
            {
                // Each file is tried on its own, so one failure does not stop the rest from being
                // deleted.
                try
                {
                    System.IO.File.Delete(file);
                }
                catch (Exception e)
                {
                    Logging.LogException(e, Logging.GetModuleAndMethodName());
                }
            }
        }

        internal static void DeleteFile(string path)
        {
            try
            {
                System.IO.File.Delete(path);
            }
            catch (Exception e)
            {
                Logging.LogException(e, Logging.GetModuleAndMethodName());
            }
        }

        internal static void DeleteFolder(string path)
        {
            try
            {
                // Recursive: everything under the folder is removed. A missing folder is logged,
                // not thrown.
                Directory.Delete(path, true);
            }
            catch (Exception e)
            {
                Logging.LogException(e, Logging.GetModuleAndMethodName());
            }
        }

        internal static string GetTempFileName()
        {
            return System.IO.Path.GetTempFileName();
        }

        /// <summary>
        /// Returns the Image List that has all the icons required for the app
        /// </summary>
        /// <returns>ImageList object with all the icons required for the apps</returns>
        public static ImageList GetImageList()
        {
            if (_imageListSmall == null)
            {
                // Height 20 rather than 16 gives room on displays where 16x16 icons were clipped.
                _imageListSmall = new ImageList()
                {
                    ImageSize = new Size(16, 20)//For jagged displays showing fit issues (edges cut off), revert to (16,16)
                };
                // Keys are lowercase extensions, matching what GetFileExtension returns, so a
                // file's extension can index the list directly.
                _imageListSmall.Images.Add("bmp", GetObject("_16_bmp") as Image);
                _imageListSmall.Images.Add("doc", GetObject("_16_doc") as Image);
                _imageListSmall.Images.Add("docx", GetObject("_16_docx") as Image);
                _imageListSmall.Images.Add("dot", GetObject("_16_dot") as Image);
                _imageListSmall.Images.Add("dotx", GetObject("_16_dotx") as Image);
                _imageListSmall.Images.Add("gif", GetObject("_16_gif") as Image);
                _imageListSmall.Images.Add("htm", GetObject("_16_htm") as Image);
                _imageListSmall.Images.Add("html", GetObject("_16_html") as Image);
                _imageListSmall.Images.Add("jpeg", GetObject("_16_jpeg") as Image);
                _imageListSmall.Images.Add("jpg", GetObject("_16_jpg") as Image);
                _imageListSmall.Images.Add("pdf", GetObject("_16_pdf") as Image);
                _imageListSmall.Images.Add("ps", GetObject("_16_ps") as Image);
                _imageListSmall.Images.Add("ppt", GetObject("_16_ppt") as Image);
                _imageListSmall.Images.Add("pptx", GetObject("_16_pptx") as Image);
                _imageListSmall.Images.Add("rtf", GetObject("_16_rtf") as Image);
                _imageListSmall.Images.Add("tif", GetObject("_16_tif") as Image);
                _imageListSmall.Images.Add("wpd", GetObject("_16_wpd") as Image);
                _imageListSmall.Images.Add("txt", GetObject("_16_txt") as Image);
                _imageListSmall.Images.Add("xls", GetObject("_16_xls") as Image);
                _imageListSmall.Images.Add("xlsx", GetObject("_16_xlsx") as Image);
                _imageListSmall.Images.Add("xlt", GetObject("_16_xlt") as Image);
                _imageListSmall.Images.Add("xltx", GetObject("_16_xltx") as Image);
                _imageListSmall.Images.Add("xml", GetObject("_16_xml") as Image);
                _imageListSmall.Images.Add("xhtml", GetObject("_16_xhtml") as Image);
                // Markdown files reuse the docx icon.
                _imageListSmall.Images.Add("md", GetObject("_16_docx") as Image);
                _imageListSmall.Images.Add("folderPrivate", GetObject("_16_folder_private") as Image);
                _imageListSmall.Images.Add("folderCollab", GetObject("_16_folder_collab") as Image);
            }
            return _imageListSmall;
        }
    }
}
