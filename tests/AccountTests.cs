/*
 * Tests sign-in, sign-out and the settings dialogs through the ribbon and the forms. Each test
 * builds an OutlookSession, and where a restart is checked it builds a further session on the same
 * Root, so that only state stored on disk can carry over. Form actions are queued with OnForms
 * before the ribbon click or ShowDialog that opens the form, and steps.Verify() is called once
 * that call returns. Until waits for values that a form fills in after it opens.
 */
using System;
using System.IO;
using System.Net;
using System.Windows.Forms;
using Box.Backstage;
using Box.Backstage.Forms;
using Box.Backstage.Managers;
using Box.Backstage.Models;
using Box.Backstage.Services;
using Box.FileSharing;
using Box.FileSharing.Providers.V2;
using Box.OutLook_AddIn.Forms;
using Xunit;
using static Tests.OutlookSession;

namespace Tests
{
    /// <summary>Sign-in, sign-out and the settings.</summary>
    public class AccountTests
    {
        /// <summary>
        /// Gives the place under Root where a kept sign-in is stored: the config folder, then
        /// Constants.AppDataDirectory, then Constants.SessionFileName. The tests check whether this
        /// file exists to tell whether the sign-in was kept.
        /// </summary>
        private static string SessionFile(OutlookSession session)
        {
            return Path.Combine(session.Root, "config", Constants.AppDataDirectory, Constants.SessionFileName);
        }

        /// <summary>
        /// Signs in, then restarts on the same Root without calling SignIn, so being signed in can
        /// only come from the stored session. After Logout, the ribbon, the session file, GetUser
        /// and a third start must all show a signed-out user.
        /// </summary>
        [Fact]
        public void SignInIsKeptForTheNextStartAndSignOutRemovesIt()
        {
            var session = new OutlookSession();
            session.SignIn();
            Assert.True(session.Ribbon.UserIsLoggedIn(null));
            Assert.False(session.Ribbon.SignInButtonVisible(null));
            // At least one ribbon invalidation must follow the sign-in, so that the buttons are
            // drawn again in their signed-in state.
            Assert.True(session.Invalidations > 0);
            Assert.True(File.Exists(SessionFile(session)));
            Assert.Equal("account@localhost", Service<LoginViewManager>().AuthenticatedUser().Login);

            var restarted = new OutlookSession(root: session.Root);
            Assert.True(restarted.Ribbon.UserIsLoggedIn(null));
            Assert.Equal("account@localhost", Service<LoginViewManager>().AuthenticatedUser().Login);
            Assert.Equal(HttpStatusCode.OK, Service<BoxClientService>().GetUser().StatusCode);

            // The count is taken just before Logout, so the later comparison proves that Logout
            // itself asked for a redraw and that the count is not left over from startup.
            int invalidations = restarted.Invalidations;
            Service<LoginViewManager>().Logout();
            Assert.False(restarted.Ribbon.UserIsLoggedIn(null));
            Assert.True(restarted.Invalidations > invalidations);
            Assert.False(File.Exists(SessionFile(session)));
            Assert.Equal(HttpStatusCode.Unauthorized, Assert.Throws<BoxException>(() => Service<BoxClientService>().GetUser()).StatusCode);
            // A third start on the same Root must find nothing to restore, because Logout deleted
            // the file.
            Assert.False(new OutlookSession(root: session.Root).Ribbon.UserIsLoggedIn(null));
        }

        /// <summary>
        /// Checks three cases that must not sign in: a code that was never issued, a redirect
        /// carrying a state other than the form's own, and a valid code whose session cannot be
        /// written.
        /// </summary>
        [Fact]
        public void AnUnknownCodeOrAnotherStateOrASessionThatCannotBeStoredDoesNotSignIn()
        {
            var session = new OutlookSession();
            Assert.Equal(HttpStatusCode.Unauthorized,
                Assert.Throws<BoxException>(() => Service<IAuthenticationService>().Authenticate("not-issued")).StatusCode);

            // Obtains a real code, but with the state "another-state". Handing the redirect to the
            // form's navigation handler must cancel the navigation and end the dialog with Abort.
            string redirect = AuthorizationServer.Authorize(string.Format(Constants.AuthorizationUrlString, Constants.ClientId, "another-state"));
            Assert.Contains("code=", redirect);
            using (var form = new V2AuthenticationForm())
            {
                // Reading Handle makes the form create its window before its handler is driven
                // directly.
                Assert.NotEqual(IntPtr.Zero, form.Handle);
                var navigating = new WebBrowserNavigatingEventArgs(new Uri(redirect), null);
                Call(form, "webBrowser_Navigating", form, navigating);
                Assert.True(navigating.Cancel);
                Assert.Equal(DialogResult.Abort, form.DialogResult);
            }
            Assert.False(session.Ribbon.UserIsLoggedIn(null));
            Assert.False(File.Exists(SessionFile(session)));

            // A directory now stands where the session file would go, so the session cannot be
            // saved as a file. Authenticate must then throw, even with the code left unused by the
            // aborted form, and the user must stay signed out.
            Directory.CreateDirectory(SessionFile(session));
            // Takes the text after "code=" up to the next '&'. For example,
            // "...?code=abc&state=another-state" gives "abc".
            string code = redirect.Substring(redirect.IndexOf("code=") + 5).Split('&')[0];
            Assert.ThrowsAny<Exception>(() => Service<IAuthenticationService>().Authenticate(code));
            Assert.False(session.Ribbon.UserIsLoggedIn(null));
        }

        /// <summary>
        /// The first dialog starts on Ask, switches to Always and saves. The second must show
        /// Always, switches to Never and cancels. A restart must still read Always, which proves
        /// that Cancel wrote nothing.
        /// </summary>
        [Fact]
        public void SettingsChoiceIsSavedPerUserAndCancelKeepsIt()
        {
            var session = new OutlookSession();
            session.SignIn();
            var steps = OnForms(On<OutlookSettingsForm>(form =>
            {
                // Waits for the signed-in login to show in the label before anything is changed.
                Until(() => Get<Label>(form, "loginLabel").Text == "account@localhost");
                Assert.True(Get<RadioButton>(form, "radioUseBoxWhenAttaching_Ask").Checked);
                Get<RadioButton>(form, "radioUseBoxWhenAttaching_Always").Checked = true;
                Get<Button>(form, "saveButton").PerformClick();
            }));
            session.Ribbon.SettingsClick(null);
            steps.Verify();

            steps = OnForms(On<OutlookSettingsForm>(form =>
            {
                Assert.True(Get<RadioButton>(form, "radioUseBoxWhenAttaching_Always").Checked);
                Get<RadioButton>(form, "radioUseBoxWhenAttaching_Never").Checked = true;
                Get<Button>(form, "cancelButton").PerformClick();
            }));
            session.Ribbon.SettingsClick(null);
            steps.Verify();

            // Building a session on the same Root before reading Settings makes the value come
            // from what was stored, not from the running dialog.
            var restarted = new OutlookSession(root: session.Root);
            Assert.Equal(UseBoxWhenAttachingFileEnum.Always, Service<IDataStoreService>().Settings.UseBoxWhenAttachingFile);
        }

        /// <summary>
        /// Sets the three sending options on the settings user control and saves them. A new
        /// session must read them back, and excludeSizeComboBox index 2 must be stored as
        /// MinFileSize "10".
        /// </summary>
        [Fact]
        public void SettingsFormSavesTheSendingOptions()
        {
            var session = new OutlookSession();
            session.SignIn();
            var steps = OnForms(On<BoxSettingsForm>(form =>
            {
                var settings = Get<UserControlSettings>(form, "settingsUserControl");
                Get<CheckBox>(settings, "sendfilesUsingBoxCheckBox").Checked = true;
                Get<CheckBox>(settings, "excludeFileSmallerCheckBox").Checked = true;
                Get<ComboBox>(settings, "excludeSizeComboBox").SelectedIndex = 2;
                Get<Button>(form, "saveButton").PerformClick();
            }));
            // ShowDialog blocks until the queued step clicks Save, so Verify can only run after
            // the form has closed.
            using (var form = new BoxSettingsForm())
            {
                form.ShowDialog();
            }
            steps.Verify();

            new OutlookSession(root: session.Root);
            UserSettings saved = Service<IDataStoreService>().Settings;
            Assert.True(saved.SendFilesUsingBox);
            Assert.True(saved.SendOnlyFilesAbove);
            Assert.Equal("10", saved.MinFileSize);
        }

        /// <summary>
        /// The profile now gives a new name and an avatar address that points at a file that does
        /// not exist. The failed avatar load must not keep the new name from reaching either form.
        /// </summary>
        [Fact]
        public void AnAvatarThatCannotBeLoadedStopsNoAccountRefresh()
        {
            var session = new OutlookSession();
            session.SignIn();
            session.WriteFile("account/.service/profile", "name=New Name\navatar=file:///nonexistent/avatar.png");
            using (var form = new BoxSettingsForm())
            {
                form.Show();
                var steps = OnForms(On<OutlookSettingsForm>(settings =>
                {
                    Until(() => Get<Label>(settings, "nameLabel").Text == "New Name");
                    Get<Button>(settings, "cancelButton").PerformClick();
                }));
                session.Ribbon.SettingsClick(null);
                steps.Verify();
                // The BoxSettingsForm that was already open must also show the new name once the
                // Outlook settings dialog closes.
                Assert.Equal("New Name", Get<Label>(Get<UserControlAccount>(form, "accountUserControl"), "nameLabel").Text);
            }
        }
    }
}
