using System.Collections.Generic;
using Box.FileSharing;

namespace Box.OutLook_AddIn.Forms
{
    /// <summary>
    /// Holds container for files selected from Box file picker
    /// </summary>
    public class AddFromBoxPickerResult
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public AddFromBoxPickerResult()
        {
            // The list is created here so callers can Add without a null check.
            SelectedResources = new List<BoxResource>();
        }

        /// <summary>
        /// Gets or sets selected resources
        /// </summary>
        public List<BoxResource> SelectedResources { get; set; }

        /// <summary>
        /// Gets or sets the access type to be applied to the resources
        /// </summary>
        public BoxSharedLinkAccessType AccessType { get; set; }
    }
}
