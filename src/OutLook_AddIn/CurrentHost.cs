using System;
using System.Drawing;
using System.Windows.Forms;
 

namespace Box.OutLook_AddIn
{
    /// <summary>
    /// Getting IPicture from image.
    /// </summary>
    public class CurrentHost : AxHost
    {
        /// <summary>
        /// AxHost requires a class ID to construct, but this class is used only for its static
        /// picture conversion.
        /// </summary>
        public CurrentHost() : base("59EE46BA-677D-4d20-BF10-8D8067CB8B33")
        {
        }

        //Convert from Image to stdole.IPictureDisp.
        public static new stdole.IPictureDisp
            GetIPictureDispFromPicture(Image image)
        {
            return (stdole.IPictureDisp)AxHost.GetIPictureDispFromPicture(image);
        }


    }
}
