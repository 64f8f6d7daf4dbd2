/*
 * Works with Outlook mail items through COM interop. It enumerates attachments, decides whether
 * each is inline from MAPI properties and the HTML body, and counts or tests for non-inline ones.
 * It also deletes attachments by their Index and sanitizes text. Every COM object obtained on the
 * way goes through ReleaseComObject in a finally block. GetAttachments yields each attachment only
 * until the caller advances, and the counting helpers consume it lazily together with IsInline.
 */
using Microsoft.Office.Interop.Outlook;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Box.OutLook_AddIn.Util
{
    /// <summary>
    /// Miscellaneous utils taking advantage of the Outlook interop.
    /// </summary>
    internal static class OutlookUtils
    {
        #region Methods

        /// <summary>
        /// A lazy iterator: each attachment is released when the caller moves to the next one, and
        /// the collection is released when iteration ends or is disposed. Callers must not hold an
        /// attachment past the current step. For example, ToList() would return objects that are
        /// already released.
        /// </summary>
        internal static IEnumerable<Attachment> GetAttachments(MailItem message)
        {
            Attachments attachments = null;
            try
            {
                attachments = message.Attachments;
                if (attachments.Count > 0)
                {
                    // Outlook collections are 1-based, so the loop runs from 1 through Count
                    // inclusive.
                    for (int i = 1; i <= attachments.Count; i++)
                    {
                        Attachment attachment = null;
                        try
                        {
                            attachment = attachments[i];
                            yield return attachment;
                        }
                        finally
                        {
                            if (attachment != null)
                            {
                                OutlookUtils.ReleaseComObject(attachment);
                                attachment = null;
                            }
                        }
                    }
                }
            }
            finally
            {
                if (attachments != null)
                {
                    OutlookUtils.ReleaseComObject(attachments);
                    attachments = null;
                }
            }
        }

        /// <summary>
        /// Inline is decided per body format. For HTML, a MAPI integer property equal to 4 makes it
        /// inline, or else a string property that occurs in HTMLBody. For rich text, a different
        /// integer property must equal 6. Plain and unspecified bodies are never inline.
        /// </summary>
        internal static bool IsInline(this Attachment attachment)
        {
            bool result;
            MailItem parentMailItem = null;
            try
            {
                parentMailItem = attachment.Parent;
                var bodyFormat = parentMailItem.BodyFormat;
                switch (bodyFormat)
                {
                    case OlBodyFormat.olFormatHTML:
                        // GetAttachmentProperty returns null when the property cannot be read, and
                        // null compares unequal to 4, so such an attachment falls through to the
                        // string check.
                        if (GetAttachmentProperty(attachment, "http://schemas.microsoft.com/mapi/proptag/0x37140003") == 4)
                        {
                            result = true;
                        }
                        else
                        {
                            string attachmentContentId = GetAttachmentProperty(attachment, "http://schemas.microsoft.com/mapi/proptag/0x3712001E");
                            // Blank values are skipped. Otherwise the match is a case-insensitive
                            // substring search: the value "img1" matches a body containing
                            // "cid:IMG1".
                            if (!string.IsNullOrWhiteSpace(attachmentContentId) && parentMailItem.HTMLBody.IndexOf(attachmentContentId, StringComparison.OrdinalIgnoreCase) != -1)
                            {
                                result = true;
                            }
                            else
                            {
                                result = false;
                            }
                        }
                        break;
                    case OlBodyFormat.olFormatRichText:
                        if (GetAttachmentProperty(attachment, "http://schemas.microsoft.com/mapi/proptag/0x37050003") == 6)
                        {
                            result = true;
                        }
                        else
                        {
                            result = false;
                        }
                        break;
                    case OlBodyFormat.olFormatUnspecified:
                    case OlBodyFormat.olFormatPlain:
                        result = false;
                        break;
                    default:
                        // Any other body format throws. The parent item is still released by the
                        // finally block, and the exception propagates to the counting helpers.
                        throw new NotImplementedException();
                }
            }
            finally
            {
                if (parentMailItem != null)
                {
                    OutlookUtils.ReleaseComObject(parentMailItem);
                    parentMailItem = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Matches on each attachment's own Index, not on the loop position. Deletions are deferred
        /// to the finally block, because deleting during the 1..Count loop would shift the
        /// remaining positions. Deletion runs even if collecting stopped on an exception.
        /// </summary>
        internal static void RemoveAttachments(MailItem message, IEnumerable<int> indexes)
        {
            List<Attachment> attachmentsToRemove = null;
            Attachments attachments = null;
            try
            {
                attachments = message.Attachments;

                if (attachments.Count > 0)
                {
                    attachmentsToRemove = new List<Attachment>();
                    for (int i = 1; i <= attachments.Count; i++)
                    {
                        Attachment attachment = attachments[i];
                        // Contains enumerates indexes again for every attachment, so a lazy
                        // sequence is re-evaluated each time.
                        if (indexes.Contains(attachment.Index))
                        {
                            attachmentsToRemove.Add(attachment);
                        }
                        else
                        {
                            OutlookUtils.ReleaseComObject(attachment);
                            attachment = null;
                        }
                    }
                }
            }
            finally
            {
                if (attachmentsToRemove != null)
                {
                    foreach (var attachment in attachmentsToRemove)
                    {
                        attachment.Delete();
                        OutlookUtils.ReleaseComObject(attachment);
                    }
                }
                if (attachments != null)
                {
                    OutlookUtils.ReleaseComObject(attachments);
                    attachments = null;
                }
            }
        }

        /// <summary>
        /// Any COMException, such as for a missing property, is swallowed and yields null. The
        /// dynamic result lets callers compare it to either an int or a string.
        /// </summary>
        private static dynamic GetAttachmentProperty(Attachment attachment, string schemaName)
        {
            dynamic result = null;

            PropertyAccessor accessor = null;

            try
            {
                try
                {
                    accessor = attachment.PropertyAccessor;
                    result = accessor.GetProperty(schemaName);
                }
                catch (System.Runtime.InteropServices.COMException)
                { }
            }
            finally
            {
                if (accessor != null)
                {
                    OutlookUtils.ReleaseComObject(accessor);
                    accessor = null;
                }
            }

            return result;
        }

        public static int ValidAttachmentsCount(this MailItem message)
        {
            if (message != null)
            {
                // Enumerates through GetAttachments, so each attachment is released right after
                // IsInline examines it.
                return GetAttachments(message).Count(attachment => !IsInline(attachment));
            }
            return 0;
        }

        public static bool MailItemHasValidAttachments(MailItem message)
        {
            if (message != null)
            {
                // Any stops at the first non-inline attachment, and disposing the iterator then
                // releases that attachment and the collection.
                return GetAttachments(message).Any(attachment => !IsInline(attachment));
            }
            return false;
        }

        /// <summary>
        /// Only the active inspector window is considered. It returns false when no inspector is
        /// open.
        /// </summary>
        public static bool CurrentMessageHasAttachments()
        {
            Inspector inspector = Globals.ThisAddIn.Application.ActiveInspector();

            if (inspector != null)
            {
                // Items that are not mail, such as meetings, become null here, so the check
                // returns false.
                MailItem mailItem = inspector.CurrentItem as MailItem;

                try
                {
                    return OutlookUtils.MailItemHasValidAttachments(mailItem);
                }
                finally
                {
                    if (mailItem != null)
                    {
                        OutlookUtils.ReleaseComObject(mailItem);
                        mailItem = null;
                    }
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Releases a COM object at once; an object that is not a COM object (such as a stand-in's)
        /// is left to the garbage collector.
        /// </summary>
        internal static void ReleaseComObject(object comObject)
        {
            if (comObject != null && Marshal.IsComObject(comObject))
            {
                Marshal.ReleaseComObject(comObject);
            }
        }

        /// <summary>
        /// Replaces each listed character with an underscore and then trims. For example, " a:b.txt
        /// " becomes "a_b_txt". The period is included, so a file extension is folded into the
        /// name. A null text throws NullReferenceException.
        /// </summary>
        internal static string RemoveInvalidCharacters(string text)
        {
            string[] invalidCharacters = { "\\", "/", "\"", ":", "<", ">", "|", "*", "?", "." };
            foreach (var invalidChar in invalidCharacters)
            {
                text = text.Replace(invalidChar, "_");
            }
            return text.Trim();
        }

        #endregion
    }
}
