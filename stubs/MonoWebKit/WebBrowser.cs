// Stand-in for the service's sign-in page: a browser engine that Mono's WebBrowser loads when
// MONO_BROWSER_ENGINE=webkit. It renders nothing. Asked for the service's authorize address, it has
// the sign-in server issue a code and goes on to the client's redirect address with that code and the
// request's state; any other address loads as an empty page.
using System;
using Box.FileSharing.Providers.V2;
using Mono.WebBrowser;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
    public class WebBrowser : IWebBrowser, INavigation
    {
        private string currentUrl;

        public bool Load(IntPtr handle, int width, int height)
        {
            Initialized = true;
            return true;
        }

        public void Shutdown() { }
        public void FocusIn(FocusOption focus) { }
        public void FocusOut() { }
        public void Activate() { }
        public void Deactivate() { }
        public void Resize(int width, int height) { }
        public void Render(byte[] data) { }
        public void Render(string html) { }
        public void Render(string html, string uri, string contentType) { }
        public void ExecuteScript(string script) { }

        public bool Initialized { get; private set; }
        public IWindow Window { get { return null; } }
        public IDocument Document { get { return null; } }
        public bool Offline { get; set; }
        public INavigation Navigation { get { return this; } }

        #region Navigation
        public bool CanGoBack { get { return false; } }
        public bool CanGoForward { get { return false; } }
        public int HistoryCount { get { return currentUrl == null ? 0 : 1; } }
        public bool Back() { return false; }
        public bool Forward() { return false; }
        public void Home() { }
        public void Reload() { Go(currentUrl); }
        public void Reload(ReloadOption option) { Go(currentUrl); }
        public void Stop() { }
        public void Go(int offset) { }
        public void Go(int offset, bool relative) { }
        public void Go(string url, LoadFlags flags) { Go(url); }

        public void Go(string url)
        {
            if (url == null)
            {
                return;
            }
            // This stub raises start, commit and finish one after another on the calling thread,
            // before Go returns, and never raises ProgressChanged, StatusChanged or
            // NavigationRequested. A real engine raises its load events later, as the page
            // arrives.
            LoadStarted?.Invoke(this, new LoadStartedEventArgs(url, null));
            currentUrl = url;
            LoadCommited?.Invoke(this, new LoadCommitedEventArgs(url));
            LoadFinished?.Invoke(this, new LoadFinishedEventArgs(url));

            string redirect = AuthorizationServer.Authorize(url);
            if (redirect != null)
            {
                Go(redirect);
            }
        }
        #endregion

        #region Events
        public event NodeEventHandler KeyDown;
        public event NodeEventHandler KeyPress;
        public event NodeEventHandler KeyUp;
        public event NodeEventHandler MouseClick;
        public event NodeEventHandler MouseDoubleClick;
        public event NodeEventHandler MouseDown;
        public event NodeEventHandler MouseEnter;
        public event NodeEventHandler MouseLeave;
        public event NodeEventHandler MouseMove;
        public event NodeEventHandler MouseUp;
        public event EventHandler Focus;
        public event CreateNewWindowEventHandler CreateNewWindow;
        public event AlertEventHandler Alert;
        public event LoadStartedEventHandler LoadStarted;
        public event LoadCommitedEventHandler LoadCommited;
        public event Mono.WebBrowser.ProgressChangedEventHandler ProgressChanged;
        public event LoadFinishedEventHandler LoadFinished;
        public event StatusChangedEventHandler StatusChanged;
        public event SecurityChangedEventHandler SecurityChanged;
        public event ContextMenuEventHandler ContextMenuShown;
        public event NavigationRequestedEventHandler NavigationRequested;
        #endregion
    }
}
