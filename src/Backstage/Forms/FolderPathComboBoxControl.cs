using System.Drawing;
using System.Windows.Forms;
using Box.Backstage.Utils;
using Box.FileSharing;

namespace Box.Backstage.Forms
{
    /// <summary>
    /// The pickers' path list: the folders from the root down to the folder in view, each drawn with
    /// a folder icon and indented by its depth in the open list; other entries, such as the search
    /// results' title, are drawn as text.
    /// </summary>
    public class FolderPathComboBoxControl : ComboBox
    {
        private const int IndentWidth = 10;

        public FolderPathComboBoxControl()
        {
            ItemHeight = 18;
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0)
            {
                object item = Items[e.Index];
                BoxFolder folder = item as BoxFolder;
                bool inList = (e.State & DrawItemState.ComboBoxEdit) == 0;
                int left = e.Bounds.Left + (inList && folder != null ? e.Index * IndentWidth : 0);
                if (folder != null)
                {
                    Image icon = CommonFunctions.GetObject("_16_folder_private") as Image;
                    if (icon != null)
                    {
                        e.Graphics.DrawImage(icon, left, e.Bounds.Top, 16, 16);
                    }
                    left += 20;
                }
                string text = folder != null ? folder.Name : item.ToString();
                TextRenderer.DrawText(e.Graphics, text, e.Font, new Point(left, e.Bounds.Top), e.ForeColor);
            }
            e.DrawFocusRectangle();
        }
    }
}
