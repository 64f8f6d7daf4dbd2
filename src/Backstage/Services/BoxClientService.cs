/*
 * Forwards each call unchanged to the IFileSharingProvider that the service locator holds. It
 * looks the provider up again on every call, so the BoxV2 that ThisAddIn registers before this
 * service is the one that answers. These methods add no checks, caching or state of their own, and
 * each result or exception is whatever the provider gives.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Box.FileSharing;

namespace Box.Backstage.Services
{
    /// <summary>
    /// The service calls the add-in makes, handed on to the registered provider. A failed call
    /// throws BoxException; uploads run as tasks that can be cancelled and report progress.
    /// </summary>
    public class BoxClientService
    {
        public IBoxResponse<BoxUser> GetUser()
        {
            return Provider.GetUser();
        }

        public IBoxResponse<BoxFolder> GetFolder(string folderId, List<string> fields)
        {
            return Provider.GetFolder(folderId, fields);
        }

        public IBoxResponse<BoxCollection<BoxResource>> GetFolderItems(string folderId, List<string> fields)
        {
            return Provider.GetFolderItems(folderId, fields);
        }

        public IBoxResponse<BoxCollection<BoxResource>> Search(string keyword, List<string> fields)
        {
            return Provider.Search(keyword, fields);
        }

        public IBoxResponse<BoxFolder> CreateFolder(string parentId, string name)
        {
            return Provider.CreateFolder(parentId, name);
        }

        public IBoxResponse<BoxResource> Rename(string id, string newName)
        {
            return Provider.Rename(id, newName);
        }

        public void Delete(string id)
        {
            Provider.Delete(id);
        }

        public Task<IBoxResponse<BoxFile>> UploadFile(string path, string fileName, BoxFolder destination, CancellationToken token, IBoxProgress<int> progress)
        {
            // Only the destination folder's id is passed on, so a null destination throws
            // NullReferenceException here, before the provider is reached.
            return Provider.UploadFile(path, fileName, destination.Id, token, progress);
        }

        public Task<IBoxResponse<BoxFile>> UploadNewVersion(string path, string fileName, string fileId, CancellationToken token, IBoxProgress<int> progress)
        {
            return Provider.UploadNewVersion(path, fileName, fileId, token, progress);
        }

        public IBoxResponse<BoxFile> CreateSharedLink(string fileId, BoxSharedLinkRequest request, bool resetExisting, List<string> fields)
        {
            return Provider.CreateSharedLink(fileId, request, resetExisting, fields);
        }

        public IBoxResponse<BoxFolder> CreateSharedFolderLink(string folderId, BoxSharedLinkRequest request, bool resetExisting, List<string> fields)
        {
            return Provider.CreateSharedFolderLink(folderId, request, resetExisting, fields);
        }

        /// <summary>
        /// Only the provider signs out here; the session and settings kept by DataStoreService are
        /// left as they are.
        /// </summary>
        public void Logout()
        {
            Provider.Logout();
        }

        private static IFileSharingProvider Provider
        {
            // The provider is resolved on each access rather than kept in a field, so whichever
            // provider is registered at the time of the call is the one used.
            get { return ServiceLocator.Instance.GetService<IFileSharingProvider>(); }
        }
    }
}
