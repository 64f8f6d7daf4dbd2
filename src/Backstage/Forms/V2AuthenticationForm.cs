/*
 * Hosts an embedded browser for an authorization-code sign-in: a state made for each window is
 * sent with the request and checked on the redirect. The Navigating handler intercepts the
 * redirect before it loads. The form's DialogResult reports the outcome: OK after a successful
 * exchange, Abort otherwise.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Web;
using System.Windows.Forms;
using Box.Backstage.Services;
using Box.Backstage.Utils;
using Box.GlobalLibrary;

namespace Box.Backstage.Forms
{
    /// <summary>
    /// The sign-in window: it opens the service's authorization page with the client id and a fresh
    /// state. When the page sends the browser to the redirect address with that state, the code is
    /// exchanged for a session; an error or another state closes the window without signing in.
    /// </summary>
    public class V2AuthenticationForm : Form
    {
        /// <summary>
        /// The state is thirty-two hex digits with no dashes and is new for each window, so a
        /// redirect carrying another window's state is refused.
        /// </summary>
        private readonly string _state = Guid.NewGuid().ToString("N");
        private WebBrowser webBrowser;

        public V2AuthenticationForm()
        {
            InitializeComponent();
            Text = CommonFunctions.GetString("LoginWindowTitle");
            Icon = CommonFunctions.GetObject("share_from_box1") as Icon;
            webBrowser.Navigating += webBrowser_Navigating;
            Shown += (sender, e) => webBrowser.Navigate(string.Format(Constants.AuthorizationUrlString, Uri.EscapeDataString(Constants.ClientId), _state));
        }

        private void webBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            // Any navigation whose address does not start with the redirect address, compared
            // without regard to case, loads normally.
            if (e.Url == null || !e.Url.AbsoluteUri.StartsWith(Constants.RedirectUrlString, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }
            // Cancelling keeps the browser from loading the redirect address itself. The query is
            // still read from e.Url below.
            e.Cancel = true;

            NameValueCollection query = HttpUtility.ParseQueryString(e.Url.Query);
            string code = query["code"];
            if (query["error"] == null && query["state"] == _state && !string.IsNullOrEmpty(code))
            {
                try
                {
                    AuthenticationService.Authenticate(code);
                    DialogResult = DialogResult.OK;
                }
                catch (Exception exception)
                {
                    Logging.LogException(exception, Logging.GetModuleAndMethodName());
                    new BoxMessageBox(MessageBoxButtons.OK).ShowDialogWithInvoke("ErrorGenericLogin");
                    DialogResult = DialogResult.Abort;
                }
            }
            else
            {
                Logging.LogError("Sign-in ended without a code for this window's state.");
                DialogResult = DialogResult.Abort;
            }
            // Close is posted rather than called directly, so the form closes after the Navigating
            // event has returned.
            BeginInvoke(new MethodInvoker(Close));
        }

        private static IAuthenticationService AuthenticationService
        {
            get { return ServiceLocator.Instance.GetService<IAuthenticationService>(); }
        }

        private void InitializeComponent()
        {
            webBrowser = new WebBrowser();
            SuspendLayout();
            webBrowser.Dock = DockStyle.Fill;
            webBrowser.Name = "webBrowser";
            webBrowser.ScriptErrorsSuppressed = true;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(500, 600);
            Controls.Add(webBrowser);
            Name = "V2AuthenticationForm";
            StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
        }
    }
}
