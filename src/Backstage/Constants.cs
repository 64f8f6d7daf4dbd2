/*
 * Holds the add-in's fixed values: endpoint and format strings, local file, mutex and registry
 * names, limits, query field lists and per-application extension sets. Most members are const, but
 * the lists, sets, dictionary and PreFlightLimit are mutable static fields, so a change made by
 * any caller is seen process-wide.
 */
using System;
using System.Collections.Generic;

namespace Box.Backstage
{
    internal static class Constants
    {
        public const string ClientId = "YOUR_CLIENT_ID";
        public const string ClientSecret = "YOUR_CLIENT_SECRET";
        /// <summary>
        /// Composite format string with two slots, filled in order for the client_id and state
        /// query fields, so String.Format needs at least two arguments.
        /// </summary>
        public const string AuthorizationUrlString = "https://account.box.com/api/oauth2/authorize?response_type=code&client_id={0}&state={1}";
        public const string RedirectUrlString = "https://www.box.com/";
        public const string SignUpUrl = "https://www.box.com/pricing/";
        public const string ItemLockedString = "access_denied_item_locked";
        public const string StorageExceededString = "storage_limit_exceeded";
        public const string WebAppUrlScheme = "https://account.box.com/files/0/f/{0}/1/f_{1}";
        public const string BoxLinkHelp = "https://support.box.com/hc/en-us/articles/203053636#bfo_slf";
        public const string BoxForOfficeDownloadPage = "http://content.box.com/box-for-office-365";
        internal static readonly string BOX_SUBMIT_A_REQUEST_URL = "https://support.box.com/anonymous_requests/new";
        internal static readonly string BOX_SUPPORT_URL = "https://support.box.com/";
        internal static readonly string BOX_WEB_URL = "https://support.box.com/hc/en-us/categories/200052158-Box-Extensions-Apps-and-Add-ons";

        public const string RootFolderId = "0";
        public const string AppDataDirectory = @"Box\Box for Office";
        public const string UserSettingsSubKeyName = @"Software\Microsoft\Office\12.0\User Settings\Box.OutLook_AddIn";
        public const string SettingsMutex = "BoxOfficeSettingsMutex";
        public const string RefreshMutex = "BoxOfficeRefreshMutex";
        public const string SettingsFileName = "settings.xml";
        public const string SessionFileName = "session.xml";
        public const string RecentsFileName = "outlookRecents.xml";
        public const string FilesDirectory = "FilesFolder";
        public const string TempDirectory = "Temp";
        /// <summary>
        /// Evaluated once at type initialisation to 1024 * 100 = 102400; as a writable static
        /// double rather than a const, any assignment changes it for every reader.
        /// </summary>
        public static double PreFlightLimit = Math.Pow(2, 10) * 100;
        public const int MaxLocalRecentCount = 20;
        public const int MaxSearchResult = 300; //Should be the same amount Box.net returns
        public const int TimeToStartSearch = 500; //Time in ms to wait before query server for documents.
        public const string DefaultExtension = "";
        public const int MaxRecentsToFetch = 300;

        public static List<string> SearchFields = new List<string>() { "name", "id", "modified_at", "has_collaborations", "owned_by", "parent", "size" };
        /// <summary>
        /// The seven SearchFields entries followed by the two shared-link fields; the lists are
        /// separate objects, so editing one is not carried into the other.
        /// </summary>
        public static List<string> SearchFieldsWithSharedLink = new List<string>() { "name", "id", "modified_at", "has_collaborations", "owned_by", "parent", "size", "shared_link", "allowed_shared_link_access_levels" };
        public static List<string> SearchFieldsExpanded = new List<string>() { "name", "id", "sha1", "shared_link" };
        public static List<string> ShareFields = new List<string>() { "name", "id", "shared_link", "allowed_shared_link_access_levels" };
        public static List<string> FolderFields = new List<string>() { "name", "id", "size", "modified_at", "has_collaborations", "owned_by" };
        /// <summary>
        /// FolderFields plus the same two shared-link fields, kept as a separate list.
        /// </summary>
        public static List<string> FolderFieldsWithSharedLink = new List<string>() { "name", "id", "size", "modified_at", "has_collaborations", "owned_by", "shared_link", "allowed_shared_link_access_levels" };

        /// <summary>
        /// The single entry keys on DefaultExtension with a null value, and
        /// CommonFunctions.GetValidExtensions copies these keys; Dictionary rejects a null key, so
        /// DefaultExtension must stay non-null.
        /// </summary>
        public static IDictionary<string, object> AllowedExtensions = new Dictionary<string, object>()
        {
            {DefaultExtension, null}
        }; //All file types are supported.
        public static List<string> ValidEventTypes = new List<string> { "ITEM_CREATE", "ITEM_UPLOAD", "ITEM_DOWNLOAD", "ITEM_PREVIEW" };

        // Supported Document types
        public static HashSet<string> Word2013Extensions = new HashSet<string>
        { 
            "doc", "docx", "docm", "xml", "htm","html","mht","mhtml",
            "dotx","dotm","dot", "rtf","txt", "odt", "wpd"
        };

        /// <summary>
        /// Matches the 2013 set except that it lists wps where that set lists wpd.
        /// </summary>
        public static HashSet<string> Word2010Extensions = new HashSet<string>
        { 
            "doc", "docx", "docm", "xml", "htm","html","mht","mhtml",
            "dotx","dotm","dot", "rtf","txt", "odt", "wps"
        };

        /// <summary>
        /// Several extensions appear twice; a HashSet initializer calls Add, which ignores a
        /// duplicate, so each is stored once and lookups are unaffected.
        /// </summary>
        public static HashSet<string> Excel2013Extensions = new HashSet<string>
        { 
            "xlsx", "xlsm", "xlsm", "xlsb","xlam", "xltx", "xltm",
            "xls","xla", "xlt", "xlm", "xlw","xml", "htm","html",
            "mht","mhtml","prn", "txt", "csv", "odc", "udl", "mdb",
            "mde", "accdb", "accde", "dbc", "iqy", "dqy", "rqy",
            "oqy", "cub", "atom", "atomsvc", "iqy", "dqy", "oqy",
            "rqy", "dbf", "xll", "xlb", "slk", "dif", "xlk", "back", "ods"
        };

        public static HashSet<string> Excel2010Extensions = new HashSet<string>
        { 
            "xps", "xml","xlw","xltx","xltm","xlt","xlsx","xlsm",
            "xlsb","xls","xlam","xla","txt","slk","prn","ods",
            "mht","mhtml","htm","html","dif","dbf","csv",
        };

        /// <summary>
        /// CommonFunctions.IsSupportedDocumentType uses the 2010 set when the host version is
        /// "14.0" and this set otherwise, then looks up the lowercased extension; the default
        /// comparer is case-sensitive, so entries must stay lowercase.
        /// </summary>
        public static HashSet<string> Ppt2013Extensions = new HashSet<string>
        { 
            "pptx", "ppt", "pptm", "ppsx","pps","ppsm","potx","pot","potm",
            "odp","xml","htm","html","mht","mhtml",
            "thmx","txt","rtf","doc","wpd","docx","docm", "ppam","ppa"
        };

        /// <summary>
        /// Holds the same entries as the 2013 set, so the version check does not change the result
        /// while both stay equal.
        /// </summary>
        public static HashSet<string> Ppt2010Extensions = new HashSet<string>
        { 
            "pptx", "ppt", "pptm", "ppsx","pps","ppsm","potx","pot","potm",
            "odp","xml","htm","html","mht","mhtml",
            "thmx","txt","rtf","doc","wpd","docx","docm", "ppam","ppa"
        };
    }
}
