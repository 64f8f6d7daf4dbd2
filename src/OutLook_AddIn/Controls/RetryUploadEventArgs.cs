/*
 * Carries the upload request to retry and whether to upload it as a new version.
 */
using System;

using Box.OutLook_AddIn.Managers;

namespace Box.OutLook_AddIn.Controls
{
    public class RetryUploadEventArgs : EventArgs
    {
        public BoxUploadRequest Request { get; set; }

        public bool AsNewVersion { get; set; }
    }
}
