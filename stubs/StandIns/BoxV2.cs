// Stand-in for the file-sharing service and its sign-in server (Box.FileSharing.Providers.V2): the service
// can't be had here. The account is a local folder, named by FILESHARING_ACCOUNT_DIR (default
// ~/FileSharingAccount): its files and folders are the items. The service's own state (item ids, shared
// links, issued tokens, the profile) lives in its ".service" subfolder, which is not an item.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace Box.FileSharing.Providers.V2
{
    /// <summary>
    /// The sign-in server: it knows each client's redirect address, issues one-time codes and
    /// exchanges them for tokens.
    /// </summary>
    public static class AuthorizationServer
    {
        /// <summary>
        /// Imitates the file-sharing API over a local folder. A client first gets a one-time code
        /// from AuthorizationServer.Authorize, then redeems it through BoxV2.AuthorizeClient for an
        /// access and refresh token pair. That pair is appended to the tab-separated "tokens" state
        /// file. Each public BoxV2 call other than AuthorizeClient and Logout first runs CheckToken
        /// against that file. Item ids, shared links and the profile also live in line-based state
        /// files. The static StateLock serialises access to those files across instances.
        /// </summary>
        private static readonly Dictionary<string, string> RedirectUris = new Dictionary<string, string>();
        private static readonly Dictionary<string, string> IssuedCodes = new Dictionary<string, string>();

        internal static void RegisterClient(string clientId, string redirectUri)
        {
            lock (IssuedCodes)
            {
                RedirectUris[clientId] = redirectUri;
            }
        }

        /// <summary>
        /// Answers an authorize request (response_type=code, client_id, state): the redirect address
        /// with a fresh code and the request's state, or null when the request is not one or the
        /// client is unknown.
        /// </summary>
        public static string Authorize(string url)
        {
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                return null;
            }
            NameValueCollection query = HttpUtility.ParseQueryString(uri.Query);
            string clientId = query["client_id"], redirectUri;
            if (query["response_type"] != "code" || clientId == null)
            {
                return null;
            }
            lock (IssuedCodes)
            {
                if (!RedirectUris.TryGetValue(clientId, out redirectUri))
                {
                    return null;
                }
                string code = NewToken();
                // An issued code stays valid here until it is redeemed. The service's
                // authorization codes lapse after about 30 seconds.
                IssuedCodes[code] = clientId;
                return redirectUri + (redirectUri.Contains("?") ? "&" : "?") + "code=" + code +
                       "&state=" + Uri.EscapeDataString(query["state"] ?? string.Empty);
            }
        }

        /// <summary>Takes back a code issued to the client; a code works once.</summary>
        internal static bool Redeem(string code, string clientId)
        {
            lock (IssuedCodes)
            {
                string issuedTo;
                if (code != null && IssuedCodes.TryGetValue(code, out issuedTo) && issuedTo == clientId)
                {
                    IssuedCodes.Remove(code);
                    return true;
                }
                return false;
            }
        }

        internal static string NewToken()
        {
            var bytes = new byte[16];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(bytes);
            }
            return BitConverter.ToString(bytes).Replace("-", string.Empty).ToLowerInvariant();
        }
    }

    /// <summary>The service's API over the account folder.</summary>
    public class BoxV2 : IFileSharingProvider
    {
        private const string RootId = "0";
        private const string ServiceFolderName = ".service";
        private const int ChunkSize = 64 * 1024;
        private static readonly object StateLock = new object();
        private readonly string clientId;

        public BoxV2(string clientId, string clientSecret, string redirectUri)
        {
            this.clientId = clientId;
            AuthorizationServer.RegisterClient(clientId, redirectUri);
            AccountFolder = Environment.GetEnvironmentVariable("FILESHARING_ACCOUNT_DIR") ??
                            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "FileSharingAccount");
            Directory.CreateDirectory(ServiceFolder);
        }

        public string AccountFolder { get; private set; }

        /// <summary>The tokens the calls are made with.</summary>
        public BoxSession Session { get; set; }

        private string ServiceFolder { get { return Path.Combine(AccountFolder, ServiceFolderName); } }

        #region Sign-in

        public IBoxResponse<BoxSession> AuthorizeClient(string code)
        {
            if (!AuthorizationServer.Redeem(code, clientId))
            {
                return new BoxResponse<BoxSession> { StatusCode = HttpStatusCode.BadRequest };
            }
            // Tokens issued here never expire; only Logout removes one. The service's access
            // tokens expire after about an hour and then have to be renewed with the refresh
            // token.
            var session = new BoxSession { AccessToken = AuthorizationServer.NewToken(), RefreshToken = AuthorizationServer.NewToken() };
            lock (StateLock)
            {
                File.AppendAllLines(StateFile("tokens"), new[] { session.AccessToken + "\t" + session.RefreshToken });
            }
            Session = session;
            return Ok(session);
        }

        public void Logout()
        {
            lock (StateLock)
            {
                if (Session != null)
                {
                    WriteState("tokens", ReadState("tokens").Where(line => !line.StartsWith(Session.AccessToken + "\t")));
                }
            }
            Session = null;
        }

        private void CheckToken()
        {
            lock (StateLock)
            {
                if (Session == null || string.IsNullOrEmpty(Session.AccessToken) ||
                    !ReadState("tokens").Any(line => line.StartsWith(Session.AccessToken + "\t")))
                {
                    throw new BoxException { StatusCode = HttpStatusCode.Unauthorized };
                }
            }
        }

        #endregion

        #region User

        /// <summary>
        /// The account's owner: name, login and quota from .service/profile (lines key=value), by
        /// default the folder's name, name@localhost and 10 GB; the used space is what the folder holds.
        /// </summary>
        public IBoxResponse<BoxUser> GetUser()
        {
            CheckToken();
            return Ok(Owner(true));
        }

        private BoxUser Owner(bool withUsage)
        {
            var profile = Profile();
            string folderName = new DirectoryInfo(AccountFolder).Name;
            string value;
            string login = profile.TryGetValue("login", out value) ? value : folderName + "@localhost";
            var user = new BoxUser
            {
                Id = profile.TryGetValue("id", out value) ? value : Sha1Hex(System.Text.Encoding.UTF8.GetBytes(login)).Substring(0, 10),
                Name = profile.TryGetValue("name", out value) ? value : folderName,
                Login = login,
                SpaceAmount = profile.TryGetValue("quota", out value) ? double.Parse(value) : 10d * (1L << 30),
                AvatarUrl = profile.TryGetValue("avatar", out value) ? value : new Uri(DefaultAvatar()).AbsoluteUri
            };
            if (withUsage)
            {
                user.SpaceUsed = ItemFiles(AccountFolder).Sum(file => new FileInfo(file).Length);
            }
            return user;
        }

        /// <summary>A grey picture, the avatar of an account whose profile names none.</summary>
        private string DefaultAvatar()
        {
            string path = StateFile("avatar.png");
            if (!File.Exists(path))
            {
                File.WriteAllBytes(path, new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, 1, 0, 0, 0, 1, 8, 6, 0, 0, 0, 31, 21, 196, 137, 0, 0, 0, 13, 73, 68, 65, 84, 120, 156, 99, 104, 104, 104, 248, 15, 0, 5, 132, 2, 128, 140, 205, 102, 38, 0, 0, 0, 0, 73, 69, 78, 68, 174, 66, 96, 130 });
            }
            return path;
        }

        private Dictionary<string, string> Profile()
        {
            var profile = new Dictionary<string, string>();
            foreach (var line in ReadState("profile"))
            {
                var parts = line.Split(new[] { '=' }, 2);
                if (parts.Length == 2)
                {
                    profile[parts[0].Trim()] = parts[1].Trim();
                }
            }
            return profile;
        }

        #endregion

        #region Folders and items

        public IBoxResponse<BoxFolder> GetFolder(string id, List<string> fields)
        {
            CheckToken();
            lock (StateLock)
            {
                var folder = (BoxFolder)ToResource(FolderPath(id));
                var ancestors = new List<BoxFolder>();
                for (var parent = Directory.GetParent(FolderPath(id)); id != RootId && parent != null; parent = parent.Parent)
                {
                    ancestors.Insert(0, (BoxFolder)ToResource(parent.FullName));
                    if (IsRoot(parent.FullName))
                    {
                        break;
                    }
                }
                folder.PathCollection = new BoxCollection<BoxFolder> { entries = ancestors, total_count = ancestors.Count };
                return Ok(folder);
            }
        }

        public IBoxResponse<BoxCollection<BoxResource>> GetFolderItems(string id, List<string> fields)
        {
            CheckToken();
            lock (StateLock)
            {
                string path = FolderPath(id);
                var items = Directory.GetDirectories(path).Where(IsItem).Concat(Directory.GetFiles(path).Where(IsItem))
                    .Select(ToResource).ToList();
                return Ok(new BoxCollection<BoxResource> { entries = items, total_count = items.Count });
            }
        }

        /// <summary>Items anywhere in the account whose name holds the keyword, ignoring case.</summary>
        public IBoxResponse<BoxCollection<BoxResource>> Search(string keyword, List<string> fields)
        {
            CheckToken();
            lock (StateLock)
            {
                var items = Directory.GetFileSystemEntries(AccountFolder, "*", SearchOption.AllDirectories)
                    .Where(path => IsItem(path) && Path.GetFileName(path).IndexOf(keyword, StringComparison.OrdinalIgnoreCase) >= 0)
                    .OrderBy(path => path, StringComparer.Ordinal)
                    .Select(ToResource).ToList();
                return Ok(new BoxCollection<BoxResource> { entries = items, total_count = items.Count });
            }
        }

        public IBoxResponse<BoxFolder> CreateFolder(string parentId, string name)
        {
            CheckToken();
            lock (StateLock)
            {
                string target = NewItemPath(FolderPath(parentId), name);
                Directory.CreateDirectory(target);
                return Ok((BoxFolder)ToResource(target));
            }
        }

        public IBoxResponse<BoxResource> Rename(string id, string newName)
        {
            CheckToken();
            lock (StateLock)
            {
                string path = ItemPath(id);
                if (Path.GetFileName(path) == newName)
                {
                    return Ok(ToResource(path));
                }
                string target = NewItemPath(Path.GetDirectoryName(path), newName, Path.GetFileName(path));
                if (Directory.Exists(path))
                {
                    Directory.Move(path, target);
                }
                else
                {
                    File.Move(path, target);
                }
                string oldRelative = Relative(path), newRelative = Relative(target);
                WriteState("ids", ReadState("ids").Select(line =>
                {
                    var parts = line.Split('\t');
                    if (parts[1] == oldRelative || parts[1].StartsWith(oldRelative + "/"))
                    {
                        return parts[0] + "\t" + newRelative + parts[1].Substring(oldRelative.Length);
                    }
                    return line;
                }));
                return Ok(ToResource(target));
            }
        }

        public void Delete(string id)
        {
            CheckToken();
            lock (StateLock)
            {
                string path = ItemPath(id);
                CheckWritable(Path.GetDirectoryName(path));
                if (Directory.Exists(path))
                {
                    Directory.Delete(path, true);
                }
                else
                {
                    File.Delete(path);
                }
                string relative = Relative(path);
                WriteState("ids", ReadState("ids").Where(line =>
                {
                    string itemPath = line.Split('\t')[1];
                    return itemPath != relative && !itemPath.StartsWith(relative + "/");
                }));
            }
        }

        #endregion

        #region Uploads

        public Task<IBoxResponse<BoxFile>> UploadFile(string path, string name, string folderId, CancellationToken token, IBoxProgress<int> progress)
        {
            CheckToken();
            string target;
            lock (StateLock)
            {
                target = NewItemPath(FolderPath(folderId), name);
            }
            return Upload(path, target, true, token, progress);
        }

        public Task<IBoxResponse<BoxFile>> UploadNewVersion(string path, string name, string fileId, CancellationToken token, IBoxProgress<int> progress)
        {
            CheckToken();
            string target;
            lock (StateLock)
            {
                target = ItemPath(fileId);
                if (!File.Exists(target))
                {
                    throw new BoxException { StatusCode = HttpStatusCode.NotFound };
                }
                CheckWritable(Path.GetDirectoryName(target));
            }
            return Upload(path, target, false, token, progress);
        }

        /// <summary>
        /// Copies the file in chunks, reporting the percentage done; the content lands under the
        /// target's name only when the whole file is read, so a cancelled upload leaves nothing.
        /// </summary>
        private Task<IBoxResponse<BoxFile>> Upload(string source, string target, bool isNew, CancellationToken token, IBoxProgress<int> progress)
        {
            return Task.Run<IBoxResponse<BoxFile>>(() =>
            {
                string partial = Path.Combine(ServiceFolder, "upload-" + AuthorizationServer.NewToken());
                try
                {
                    using (var input = File.OpenRead(source))
                    using (var output = File.Create(partial))
                    {
                        var buffer = new byte[ChunkSize];
                        long done = 0;
                        int read;
                        while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            token.ThrowIfCancellationRequested();
                            output.Write(buffer, 0, read);
                            done += read;
                            if (progress != null)
                            {
                                progress.Report((int)(done * 100 / Math.Max(1, input.Length)));
                            }
                        }
                    }
                    token.ThrowIfCancellationRequested();
                    lock (StateLock)
                    {
                        if (isNew && File.Exists(target))
                        {
                            throw new BoxException { StatusCode = HttpStatusCode.Conflict };
                        }
                        File.Copy(partial, target, true);
                        return Ok((BoxFile)ToResource(target));
                    }
                }
                finally
                {
                    File.Delete(partial);
                }
            }, token);
        }

        #endregion

        #region Shared links

        public IBoxResponse<BoxFile> CreateSharedLink(string id, BoxSharedLinkRequest request, bool resetExisting, List<string> fields)
        {
            return Ok((BoxFile)Share(id, request, resetExisting));
        }

        public IBoxResponse<BoxFolder> CreateSharedFolderLink(string id, BoxSharedLinkRequest request, bool resetExisting, List<string> fields)
        {
            return Ok((BoxFolder)Share(id, request, resetExisting));
        }

        /// <summary>
        /// Gives the item a link with the access asked for (403 when the account does not allow it);
        /// an existing link keeps its address unless resetExisting.
        /// </summary>
        private BoxResource Share(string id, BoxSharedLinkRequest request, bool resetExisting)
        {
            CheckToken();
            lock (StateLock)
            {
                string path = ItemPath(id);
                BoxSharedLinkAccessType access;
                if (request == null || !Enum.TryParse(request.Access, true, out access) || access == BoxSharedLinkAccessType.Unset)
                {
                    throw new BoxException { StatusCode = HttpStatusCode.BadRequest };
                }
                if (!AllowedAccessLevels().Contains(access))
                {
                    throw new BoxException { StatusCode = HttpStatusCode.Forbidden };
                }
                var existing = Link(id);
                string url = existing != null && !resetExisting ? existing.Url : LinkBase() + AuthorizationServer.NewToken();
                var others = ReadState("links").Where(line => line.Split('\t')[0] != id);
                WriteState("links", others.Concat(new[] { id + "\t" + (int)access + "\t" + url }));
                return ToResource(path);
            }
        }

        private BoxSharedLink Link(string id)
        {
            var line = ReadState("links").Select(l => l.Split('\t')).FirstOrDefault(parts => parts[0] == id);
            if (line == null)
            {
                return null;
            }
            var access = (BoxSharedLinkAccessType)int.Parse(line[1]);
            return new BoxSharedLink { Url = line[2], Access = access, EffectiveAccess = access };
        }

        private string LinkBase()
        {
            string value;
            return Profile().TryGetValue("link_base", out value) ? value : "http://localhost/shared/";
        }

        /// <summary>The levels the account allows, from the profile's "access" line (default: all three).</summary>
        private List<BoxSharedLinkAccessType> AllowedAccessLevels()
        {
            string value;
            if (!Profile().TryGetValue("access", out value))
            {
                value = "open,company,collaborators";
            }
            return value.Split(',').Select(level => (BoxSharedLinkAccessType)Enum.Parse(typeof(BoxSharedLinkAccessType), level.Trim(), true)).ToList();
        }

        #endregion

        #region Account folder

        private BoxResource ToResource(string path)
        {
            string id = IdOf(path);
            BoxResource resource;
            if (Directory.Exists(path))
            {
                resource = new BoxFolder
                {
                    Size = ItemFiles(path).Sum(file => new FileInfo(file).Length),
                    HasCollaborators = false
                };
                resource.ModifiedAt = Directory.GetLastWriteTime(path);
            }
            else
            {
                resource = new BoxFile { Size = new FileInfo(path).Length, Sha1 = Sha1(path) };
                resource.ModifiedAt = File.GetLastWriteTime(path);
            }
            resource.Id = id;
            resource.Name = IsRoot(path) ? "All Files" : Path.GetFileName(path);
            resource.OwnedBy = Owner(false);
            resource.SharedLink = Link(id);
            resource.AllowedAccessLevels = AllowedAccessLevels();
            return resource;
        }

        private static string Sha1(string path)
        {
            return Sha1Hex(File.ReadAllBytes(path));
        }

        private static string Sha1Hex(byte[] data)
        {
            using (var sha1 = SHA1.Create())
            {
                return BitConverter.ToString(sha1.ComputeHash(data)).Replace("-", string.Empty).ToLowerInvariant();
            }
        }

        private string FolderPath(string id)
        {
            string path = ItemPath(id);
            if (!Directory.Exists(path))
            {
                throw new BoxException { StatusCode = HttpStatusCode.NotFound };
            }
            return path;
        }

        /// <summary>The path of the item with this id; 404 when there is none.</summary>
        private string ItemPath(string id)
        {
            if (id == RootId)
            {
                return AccountFolder;
            }
            var line = ReadState("ids").Select(l => l.Split('\t')).FirstOrDefault(parts => parts[0] == id);
            string path = line == null ? null : Path.Combine(AccountFolder, line[1]);
            if (path == null || (!File.Exists(path) && !Directory.Exists(path)))
            {
                throw new BoxException { StatusCode = HttpStatusCode.NotFound };
            }
            return path;
        }

        /// <summary>The item's id, given on first sight and kept across renames.</summary>
        private string IdOf(string path)
        {
            if (IsRoot(path))
            {
                return RootId;
            }
            string relative = Relative(path);
            var ids = ReadState("ids").Select(l => l.Split('\t')).ToList();
            var line = ids.FirstOrDefault(parts => parts[1] == relative);
            if (line != null)
            {
                return line[0];
            }
            string id = (ids.Select(parts => long.Parse(parts[0])).DefaultIfEmpty(1000).Max() + 1).ToString();
            File.AppendAllLines(StateFile("ids"), new[] { id + "\t" + relative });
            return id;
        }

        /// <summary>Where a new item of that name goes: 403 in a read-only folder, 409 when another item has the name.</summary>
        private string NewItemPath(string folder, string name, string oldName = null)
        {
            if (string.IsNullOrWhiteSpace(name) || name.IndexOfAny(new[] { '/', '\\' }) >= 0 || name == ServiceFolderName || name == "." || name == "..")
            {
                throw new BoxException { StatusCode = HttpStatusCode.BadRequest };
            }
            CheckWritable(folder);
            string target = Path.Combine(folder, name);
            if (Directory.GetFileSystemEntries(folder).Any(entry => Path.GetFileName(entry) != oldName && string.Equals(Path.GetFileName(entry), name, StringComparison.OrdinalIgnoreCase)))
            {
                throw new BoxException { StatusCode = HttpStatusCode.Conflict };
            }
            return target;
        }

        private static void CheckWritable(string folder)
        {
            if ((new DirectoryInfo(folder).Attributes & FileAttributes.ReadOnly) != 0)
            {
                throw new BoxException { StatusCode = HttpStatusCode.Forbidden };
            }
        }

        private bool IsRoot(string path)
        {
            return Path.GetFullPath(path).TrimEnd('/') == Path.GetFullPath(AccountFolder).TrimEnd('/');
        }

        private bool IsItem(string path)
        {
            string relative = Relative(path);
            return relative != ServiceFolderName && !relative.StartsWith(ServiceFolderName + "/");
        }

        private IEnumerable<string> ItemFiles(string folder)
        {
            return Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Where(IsItem);
        }

        private string Relative(string path)
        {
            string root = Path.GetFullPath(AccountFolder).TrimEnd('/') + "/";
            return Path.GetFullPath(path).Substring(root.Length).TrimEnd('/');
        }

        private string StateFile(string name)
        {
            return Path.Combine(ServiceFolder, name);
        }

        private IEnumerable<string> ReadState(string name)
        {
            string file = StateFile(name);
            return File.Exists(file) ? File.ReadAllLines(file).Where(line => line.Length > 0).ToList() : new List<string>();
        }

        private void WriteState(string name, IEnumerable<string> lines)
        {
            File.WriteAllLines(StateFile(name), lines.ToList());
        }

        private static IBoxResponse<T> Ok<T>(T value)
        {
            return new BoxResponse<T> { StatusCode = HttpStatusCode.OK, ResponseObject = value };
        }

        #endregion
    }
}
