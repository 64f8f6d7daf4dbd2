/*
 * Tests that start an OutlookSession and check what the add-in exposes. The ribbon test parses the
 * custom UI XML for each ribbon id and checks it against BoxRibbon's public methods and the
 * signed-out state. The culture test checks that starting a session leaves an English UI culture
 * in place. The command-bar test toggles sign-in twice and checks both the caption and the
 * ribbon's login state.
 */
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Box.OutLook_AddIn.Ribbon;
using Microsoft.Office.Core;
using Xunit;
using static Tests.OutlookSession;

namespace Tests
{
    /// <summary>The add-in loads into Outlook with its ribbons or, in Outlook 2007, its command bar.</summary>
    public class StartTests
    {
        [Theory]
        [InlineData("Microsoft.Outlook.Mail.Compose")]
        [InlineData("Microsoft.Outlook.Mail.Read")]
        [InlineData("Microsoft.Outlook.Explorer")]
        public void RibbonNamesOnlyCallbacksOfTheRibbonAndShowsOnlySignInWhenSignedOut(string ribbonId)
        {
            var session = new OutlookSession();
            XDocument ribbonXml = XDocument.Parse(session.Ribbon.GetCustomUI(ribbonId));

            // Any attribute whose local name starts with "get" or "on" counts as a callback, so
            // each value must name a public BoxRibbon method or GetMethod returns null and the
            // test fails.
            var callbacks = ribbonXml.Descendants().Attributes()
                .Where(attribute => attribute.Name.LocalName.StartsWith("get") || attribute.Name.LocalName.StartsWith("on"))
                .Select(attribute => attribute.Value).ToList();
            Assert.NotEmpty(callbacks);
            Assert.All(callbacks, name => Assert.NotNull(typeof(BoxRibbon).GetMethod(name)));

            foreach (XElement button in ribbonXml.Descendants().Where(e => e.Name.LocalName == "button" && e.Attribute("getVisible") != null))
            {
                // A fresh session is signed out, so only the button whose onAction is SignInClick
                // may report visible; the null argument stands for the ribbon control.
                bool visible = (bool)typeof(BoxRibbon).GetMethod(button.Attribute("getVisible").Value).Invoke(session.Ribbon, new object[] { null });
                Assert.Equal(button.Attribute("onAction").Value == "SignInClick", visible);
            }
            Assert.Equal("Sign In", session.Ribbon.SignInLabel(null));
        }

        [Fact]
        public void AnEnglishRegionKeepsTheEnglishInterface()
        {
            // Both cultures are saved and restored in finally, so later tests on this thread don't
            // run under en-BZ.
            Thread thread = Thread.CurrentThread;
            CultureInfo culture = thread.CurrentCulture, uiCulture = thread.CurrentUICulture;
            try
            {
                thread.CurrentCulture = new CultureInfo("en-BZ");
                thread.CurrentUICulture = new CultureInfo("en-GB");
                new OutlookSession();
                Assert.Equal("en", thread.CurrentUICulture.TwoLetterISOLanguageName);
            }
            finally
            {
                thread.CurrentCulture = culture;
                thread.CurrentUICulture = uiCulture;
            }
        }

        [Fact]
        public void CommandBarSignInCaptionFollowsSignInAndSignOut()
        {
            // This version string sends the session down the command-bar path that the class
            // summary ties to Outlook 2007.
            var session = new OutlookSession("12.0.6691");
            // Single throws unless all command bars hold exactly one popup between them.
            var popup = session.Application.Explorer.CommandBars.SelectMany(bar => bar.Controls).OfType<CommandBarPopup>().Single();
            var signInButton = (CommandBarButton)popup.Controls.First();
            Assert.Equal("Sign In", signInButton.Caption);

            signInButton.Execute();
            Assert.Equal("Sign Out", signInButton.Caption);

            // A second Execute must toggle back, and the ribbon must agree that the user is signed
            // out.
            signInButton.Execute();
            Assert.Equal("Sign In", signInButton.Caption);
            Assert.False(session.Ribbon.UserIsLoggedIn(null));
        }
    }
}
