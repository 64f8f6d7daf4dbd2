// Stand-in for the file-sharing service's client library (Box.FileSharing) and the logging library
// (Box.GlobalLibrary): the service can't be had here. These are the types the add-in uses; the provider in
// BoxV2.cs does the service's work on a local folder.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Box.FileSharing
{
    /// <summary>Who can open a shared link; each level has a lower-case and a capitalised name.</summary>
    public enum BoxSharedLinkAccessType
    {
        Unset = 0,
        open = 1,
        company = 2,
        collaborators = 3,
        Open = open,
        Company = company,
        Collaborators = collaborators
    }

    public class BoxUser
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Login { get; set; }
        public string AvatarUrl { get; set; }
        public double SpaceAmount { get; set; }
        public double SpaceUsed { get; set; }
    }

    public class BoxSharedLink
    {
        public string Url { get; set; }
        public BoxSharedLinkAccessType? Access { get; set; }
        public BoxSharedLinkAccessType? EffectiveAccess { get; set; }
    }

    public class BoxSharedLinkRequest
    {
        /// <summary>The access level's name, in either case.</summary>
        public string Access { get; set; }
    }

    public abstract class BoxResource
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public DateTime? ModifiedAt { get; set; }
        public long? Size { get; set; }
        public BoxUser OwnedBy { get; set; }
        public BoxSharedLink SharedLink { get; set; }
        public List<BoxSharedLinkAccessType> AllowedAccessLevels { get; set; }
    }

    public class BoxFile : BoxResource
    {
        public string Sha1 { get; set; }
    }

    public class BoxFolder : BoxResource
    {
        public bool? HasCollaborators { get; set; }

        /// <summary>The folder's ancestors, the root first.</summary>
        public BoxCollection<BoxFolder> PathCollection { get; set; }
    }

    public class BoxWebLink : BoxResource
    {
    }

    public class BoxCollection<T>
    {
        public List<T> entries { get; set; }
        public int total_count { get; set; }
    }

    /// <summary>The tokens a sign-in gives.</summary>
    public class BoxSession
    {
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
    }

    public interface IBoxResponse<T>
    {
        HttpStatusCode StatusCode { get; }
        T ResponseObject { get; }
    }

    public class BoxResponse<T> : IBoxResponse<T>
    {
        public HttpStatusCode StatusCode { get; set; }
        public T ResponseObject { get; set; }
    }

    public class BoxException : Exception
    {
        public HttpStatusCode StatusCode { get; set; }

        public override string Message
        {
            get { return "The service answered " + (int)StatusCode + " " + StatusCode; }
        }
    }

    public interface IBoxProgress<T>
    {
        event System.ComponentModel.ProgressChangedEventHandler ProgressChangedHandler;

        void Report(T value);
    }

    /// <summary>The calls a file-sharing service answers; a failed call throws BoxException.</summary>
    public interface IFileSharingProvider
    {
        IBoxResponse<BoxUser> GetUser();
        IBoxResponse<BoxFolder> GetFolder(string id, List<string> fields);
        IBoxResponse<BoxCollection<BoxResource>> GetFolderItems(string id, List<string> fields);
        IBoxResponse<BoxCollection<BoxResource>> Search(string keyword, List<string> fields);
        IBoxResponse<BoxFolder> CreateFolder(string parentId, string name);
        IBoxResponse<BoxResource> Rename(string id, string newName);
        void Delete(string id);
        Task<IBoxResponse<BoxFile>> UploadFile(string path, string name, string folderId, CancellationToken token, IBoxProgress<int> progress);
        Task<IBoxResponse<BoxFile>> UploadNewVersion(string path, string name, string fileId, CancellationToken token, IBoxProgress<int> progress);
        IBoxResponse<BoxFile> CreateSharedLink(string id, BoxSharedLinkRequest request, bool resetExisting, List<string> fields);
        IBoxResponse<BoxFolder> CreateSharedFolderLink(string id, BoxSharedLinkRequest request, bool resetExisting, List<string> fields);
        void Logout();
    }
}

namespace Box.GlobalLibrary
{
    /// <summary>Writes the add-in's log to the file named by ADDIN_LOG_FILE (default: addin.log in the temp folder).</summary>
    public static class Logging
    {
        private static readonly object LockObject = new object();

        private static string LogFile
        {
            get { return Environment.GetEnvironmentVariable("ADDIN_LOG_FILE") ?? Path.Combine(Path.GetTempPath(), "addin.log"); }
        }

        public static string GetModuleAndMethodName(int skipFrames = 0)
        {
            var method = new StackFrame(skipFrames + 1).GetMethod();
            return method == null ? string.Empty : method.DeclaringType + "." + method.Name;
        }

        public static void LogException(Exception exception, params string[] context)
        {
            Write("ERROR", string.Join(" ", context) + ": " + exception);
        }

        public static void LogError(string message)
        {
            Write("ERROR", message);
        }

        public static void LogInfo(string message)
        {
            Write("INFO", message);
        }

        public static void LogDebug(string format, params object[] args)
        {
            Write("DEBUG", args.Length == 0 ? format : string.Format(format, args));
        }

        private static void Write(string level, string message)
        {
            lock (LockObject)
            {
                try
                {
                    File.AppendAllText(LogFile, DateTime.Now.ToString("s") + " " + level + " " + message + Environment.NewLine);
                }
                catch (IOException)
                {
                }
            }
        }
    }
}
