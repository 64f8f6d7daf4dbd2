using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using Box.Backstage;
using Box.Backstage.Managers;
using Box.Backstage.Services;
using Box.Backstage.Utils;
using Box.FileSharing;
using Box.FileSharing.Providers.V2;
using Box.OutLook_AddIn.Managers;
using Box.OutLook_AddIn.Ribbon;
using Microsoft.Office.Tools.Outlook;
using Office = Microsoft.Office.Core;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace Box.OutLook_AddIn
{
    /// <summary>
    /// The add-in's start. Outlook creates it, takes its ribbon and then starts it: the start
    /// registers the services and managers, joins a compose manager to every compose message and,
    /// in Outlook 2007, builds the command bar.
    /// </summary>
    public partial class ThisAddIn : OutlookAddInBase
    {
        #region Fields
        private readonly Dictionary<Outlook.MailItem, ComposeManager> _composeManagers = new Dictionary<Outlook.MailItem, ComposeManager>();
        private BoxRibbon _ribbon;
        private BoxCommandBar _commandBar;

        /// <summary>
        /// Created on the thread that starts the add-in, Outlook's UI thread; work from other
        /// threads is invoked through it.
        /// </summary>
        private Control _mainThreadControl;
        #endregion

        public ThisAddIn()
        {
            Globals.ThisAddIn = this;
            Startup += ThisAddIn_Startup;
        }

        protected override Office.IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            _ribbon = new BoxRibbon();
            return _ribbon;
        }

        #region Start
        private void ThisAddIn_Startup(object sender, EventArgs e)
        {
            InternalLocalization.SetThreadUICulture(Thread.CurrentThread);
            _mainThreadControl = new Control();
            _mainThreadControl.CreateControl();

            ServiceLocator.Instance.RegisterInstance<IFileSharingProvider>(new BoxV2(Constants.ClientId, Constants.ClientSecret, Constants.RedirectUrlString));
            ServiceLocator.Instance.RegisterInstance(new BoxClientService());
            ServiceLocator.Instance.RegisterInstance<IDataStoreService>(new DataStoreService());
            ServiceLocator.Instance.RegisterInstance<IAuthenticationService>(new AuthenticationService());
            ServiceLocator.Instance.RegisterInstance(new LoginViewManager());
            ServiceLocator.Instance.RegisterInstance(new FilePickerViewManager());
            ServiceLocator.Instance.RegisterInstance(new SettingsViewManager());

            if (_ribbon != null)
            {
                _ribbon.ConfigureManagers();
            }

            // Outlook 2007's explorer has no ribbon, so the add-in's menu goes on its command bars.
            if (Application.Version.StartsWith("12."))
            {
                _commandBar = new BoxCommandBar();
                _commandBar.CreateBoxCommandBar(Application.ActiveExplorer().CommandBars);
                LoginViewManager.UserLoggedIn += (s, args) => _commandBar.ChangeLoginMenuCaption(CommonFunctions.GetString("SignOut"));
                LoginViewManager.UserLoggedOut += (s, args) => _commandBar.ChangeLoginMenuCaption(CommonFunctions.GetString("RibbonSignIn"));
            }

            Subscribe();
        }

        /// <summary>
        /// Attaches the add-in's Outlook event handlers again; a handler that is still attached is
        /// removed first, so none is attached twice.
        /// </summary>
        public void Subscribe()
        {
            Application.Inspectors.NewInspector -= Inspectors_NewInspector;
            Application.Inspectors.NewInspector += Inspectors_NewInspector;

            lock (_composeManagers)
            {
                foreach (var composeManager in _composeManagers.Values)
                {
                    composeManager.Message.BeforeAttachmentAdd -= composeManager.AttachmentAdded;
                    composeManager.Message.BeforeAttachmentAdd += composeManager.AttachmentAdded;
                }
            }
        }
        #endregion

        #region Compose messages
        /// <summary>
        /// A message that has not been sent is being composed: it gets its own compose manager,
        /// dropped with its upload dialog when the window closes.
        /// </summary>
        private void Inspectors_NewInspector(Outlook.Inspector inspector)
        {
            Outlook.MailItem message = inspector.CurrentItem as Outlook.MailItem;
            if (message == null || message.Sent)
            {
                return;
            }

            var composeManager = new ComposeManager(message);
            lock (_composeManagers)
            {
                _composeManagers[message] = composeManager;
            }
            message.BeforeAttachmentAdd += composeManager.AttachmentAdded;

            ((Outlook.InspectorEvents_10_Event)inspector).Close += () =>
            {
                message.BeforeAttachmentAdd -= composeManager.AttachmentAdded;
                composeManager.CloseUploadDialog();
                lock (_composeManagers)
                {
                    _composeManagers.Remove(message);
                }
            };
        }

        /// <summary>
        /// The compose manager of the message, or null when the message is not being composed.
        /// </summary>
        public ComposeManager GetComposeManager(Outlook.MailItem message)
        {
            ComposeManager composeManager;
            lock (_composeManagers)
            {
                _composeManagers.TryGetValue(message, out composeManager);
            }
            return composeManager;
        }
        #endregion

        #region Threads
        /// <summary>
        /// Runs func with the three arguments on Outlook's UI thread and returns when it is done.
        /// </summary>
        public void InvokeFuncOnMainThread<TFirst, TSecond, TThird>(Action<TFirst, TSecond, TThird> func, TFirst first, TSecond second, TThird third)
        {
            if (_mainThreadControl.InvokeRequired)
            {
                _mainThreadControl.Invoke(func, first, second, third);
            }
            else
            {
                func(first, second, third);
            }
        }
        #endregion

        private static LoginViewManager LoginViewManager
        {
            get { return ServiceLocator.Instance.GetService<LoginViewManager>(); }
        }
    }

    /// <summary>
    /// The add-in's globals.
    /// </summary>
    internal static class Globals
    {
        internal static ThisAddIn ThisAddIn { get; set; }
    }
}
