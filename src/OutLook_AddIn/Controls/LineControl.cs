/*
 * Paints a one-pixel-high dark strip used as a divider line.
 */
using System.Windows.Forms;

namespace Box.OutLook_AddIn.Controls
{
    public partial class LineControl : UserControl
    {
        public LineControl()
        {
            InitializeComponent();
        }
    }
}
