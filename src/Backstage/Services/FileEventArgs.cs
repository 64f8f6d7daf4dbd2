/*
 * Carries a BoxFile to event handlers; File stays null unless set.
 */
using System;
using Box.FileSharing;

namespace Box.Backstage.Services
{
    public class FileEventArgs : EventArgs
    {
        public BoxFile File { get; set; }
    }
}
