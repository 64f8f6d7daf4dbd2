namespace Box.OutLook_AddIn.Properties {
    /// <summary>
    ///   A strongly-typed resource class for the ribbon XML and the images.
    /// </summary>
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Box.OutLook_AddIn.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string BoxRibbon_Compose {
            get { return ResourceManager.GetString("BoxRibbon_Compose"); }
        }

        internal static string BoxRibbon_Preview {
            get { return ResourceManager.GetString("BoxRibbon_Preview"); }
        }

        internal static string BoxRibbon_Read {
            get { return ResourceManager.GetString("BoxRibbon_Read"); }
        }

        internal static global::System.Drawing.Bitmap delete_search {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("delete_search"); }
        }

        internal static global::System.Drawing.Bitmap options_account_icon {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("options_account_icon"); }
        }

        internal static global::System.Drawing.Bitmap refresh {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("refresh"); }
        }
    }
}
