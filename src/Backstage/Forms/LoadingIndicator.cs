/*
 * Shows a modal spinner with no control box and closes it through a handshake between CloseWindow
 * and the Shown handler. Both flags are read and written under one lock. A close request that
 * arrives before the window appears is therefore remembered and carried out by the Shown handler
 * instead of being lost.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Box.Backstage.Utils;

namespace Box.Backstage.Forms
{
    /// <summary>
    /// A small modal window shown while work runs elsewhere. CloseWindow may be called from any
    /// thread, also before the window is shown; then it closes as soon as it appears.
    /// </summary>
    public class LoadingIndicator : Form
    {
        private readonly object _lockObject = new object();
        private bool _closeRequested;
        private bool _shown;

        public LoadingIndicator()
        {
            Text = CommonFunctions.GetString("Updating");
            Icon = CommonFunctions.GetObject("share_from_box1") as Icon;
            Controls.Add(new PictureBox { Image = CommonFunctions.GetObject("loader_t") as Image, Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.CenterImage });
            ClientSize = new Size(200, 80);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            Shown += LoadingIndicator_Shown;
        }

        private void LoadingIndicator_Shown(object sender, EventArgs e)
        {
            lock (_lockObject)
            {
                _shown = true;
                if (_closeRequested)
                {
                    Close();
                }
            }
        }

        public void CloseWindow()
        {
            lock (_lockObject)
            {
                _closeRequested = true;
                // Returning here before the window is shown leaves the close to
                // LoadingIndicator_Shown, which will see _closeRequested. A disposed window is
                // skipped.
                if (!_shown || IsDisposed)
                {
                    return;
                }
            }
            // Close runs outside the lock. From another thread it is posted to the window's thread
            // with BeginInvoke, which does not wait for it.
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(Close));
            }
            else
            {
                Close();
            }
        }
    }
}
