using System;

namespace Box.Backstage.Forms
{
    /// <summary>
    /// A search asked for, or its results loaded, with the keyword searched for.
    /// </summary>
    public class SearchEventArgs : EventArgs
    {
        public string Keyword { get; set; }
    }

    /// <summary>
    /// The picker's folder was loaded again after a folder was created or an item renamed.
    /// </summary>
    public class RenameNewFolderEventArgs : EventArgs
    {
    }
}
