/*
 * Tests saving the attachments of received messages to the account folder through the ribbon's
 * inspector, explorer and context-menu commands. The constructor writes five numbered message
 * folders under inbox and turns them into mail items with ReadInbox; two of them carry a body.html
 * whose cid reference marks logo.png as an inline image. By the assertions, inbox[0] holds report
 * and budget, inbox[1] holds team.jpg and an inline logo, inbox[2] holds only the inline logo, and
 * the last two each hold a different notes.txt. Each test picks messages by displaying or
 * selecting them, queues steps for the folder picker and the upload dialog, calls a ribbon handler
 * and then checks which files reached the account folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Box.Backstage.Forms;
using Box.OutLook_AddIn.Controls;
using Box.OutLook_AddIn.Forms;
using StandInOutlook;
using Xunit;
using static Tests.OutlookSession;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace Tests
{
    /// <summary>Saving the attachments of received messages to the service.</summary>
    public class ReadTests
    {
        private readonly OutlookSession session = new OutlookSession();
        private readonly List<Outlook.MailItem> inbox;

        public ReadTests()
        {
            session.WriteFile("inbox/1 Quarterly report/report.txt", "report");
            session.WriteFile("inbox/1 Quarterly report/budget.csv", "budget");
            session.WriteFile("inbox/2 Team photo/body.html", "<html><body><img src=\"cid:logo.png\"></body></html>");
            session.WriteFile("inbox/2 Team photo/logo.png", "logo");
            session.WriteFile("inbox/2 Team photo/team.jpg", "team");
            session.WriteFile("inbox/3 Logo only/body.html", "<html><body><img src='cid:logo.png'></body></html>");
            session.WriteFile("inbox/3 Logo only/logo.png", "logo");
            session.WriteFile("inbox/4 Notes/notes.txt", "first notes");
            session.WriteFile("inbox/5 More notes/notes.txt", "second notes");
            inbox = Program.ReadInbox(session.Application, Path.Combine(session.Root, "inbox"));
            session.SignIn();
        }

        private string[] AccountFiles()
        {
            // Lists only files at the top of the account folder, sorted ordinally so array
            // comparisons do not depend on culture or on the order of the disk listing.
            return Directory.GetFiles(session.Account).Select(Path.GetFileName).OrderBy(name => name, StringComparer.Ordinal).ToArray();
        }

        /// <summary>Chooses the root folder in the folder picker once it is loaded.</summary>
        private static Step ChooseTheRootFolder()
        {
            return On<FolderPickerForm>(form =>
            {
                // Waits until the picker's back stack has an entry before clicking select, so the
                // click acts on a loaded folder.
                Until(() => Service<Box.Backstage.Managers.FilePickerViewManager>().LastBackStackItem() != null);
                Get<Button>(form, "selectFolderButton").PerformClick();
            });
        }

        /// <summary>Saves to the root folder and closes the progress dialog once the files are there.</summary>
        private Steps SaveToRoot(params string[] expected)
        {
            return OnForms(
                ChooseTheRootFolder(),
                On<ReadUploadDialog>(dialog =>
                {
                    // Closing only after every expected file exists and every progress control
                    // shows its view link keeps the dialog from closing in the middle of an
                    // upload.
                    Until(() => expected.All(name => AccountFiles().Contains(name)));
                    Until(() => Get<Panel>(dialog, "uploadPanel").Controls.OfType<ReadUploadProgressControl>()
                        .All(control => Get<LinkLabel>(control, "viewOnBoxLink").Visible));
                    dialog.Close();
                }));
        }

        [Fact]
        public void SavesTheOpenMessagesAttachmentsButNotAnInlineImage()
        {
            inbox[2].Display(false);
            // The message with only an inline image hides the upload command. After the next
            // message is displayed, the command is shown, because that message has a real
            // attachment.
            Assert.False(session.Ribbon.AttachmentUploadVisible(null));
            inbox[1].Display(false);
            Assert.True(session.Ribbon.AttachmentUploadVisible(null));

            var steps = SaveToRoot("team.jpg");
            session.Ribbon.SaveAttachmentsToBoxInspectorClick(null);
            steps.Verify();
            // Only team.jpg arrives; the inline logo.png of the same message is never saved.
            Assert.Equal(new[] { "team.jpg" }, AccountFiles());
        }

        [Fact]
        public void SavesTheAttachmentsOfTheSelectedMessages()
        {
            session.Application.Explorer.Selection.Set(inbox.Take(2));
            var steps = SaveToRoot("budget.csv", "report.txt", "team.jpg");
            session.Ribbon.SaveAttachmentsToBoxExplorerClick(null);
            steps.Verify();
            Assert.Equal(new[] { "budget.csv", "report.txt", "team.jpg" }, AccountFiles());
        }

        [Fact]
        public void AttachmentsOfTheSameNameFromTwoMessagesKeepTheirOwnContent()
        {
            session.Application.Explorer.Selection.Set(inbox.Skip(3));
            string notes = Path.Combine(session.Account, "notes.txt");
            var steps = OnForms(
                ChooseTheRootFolder(),
                On<ReadUploadDialog>(dialog =>
                {
                    // Whichever of the two notes.txt uploads finished second shows the new-version
                    // link; SingleOrDefault throws if both controls ever show it.
                    Func<LinkLabel> newVersionLink = () => Get<Panel>(dialog, "uploadPanel").Controls.OfType<ReadUploadProgressControl>()
                        .Select(control => Get<LinkLabel>(control, "uploadNewVersionLink")).SingleOrDefault(link => link.Visible);
                    Until(() => newVersionLink() != null);
                    // Which message's notes uploaded first is not fixed, so the content is
                    // recorded here and the assert below sorts the two texts before comparing
                    // them.
                    string uploaded = File.ReadAllText(notes);
                    // OnClick is protected, so it is reached through Call.
                    Call(newVersionLink(), "OnClick", EventArgs.Empty);
                    Until(() => File.ReadAllText(notes) != uploaded);
                    Assert.Equal(new[] { "first notes", "second notes" }, new[] { uploaded, File.ReadAllText(notes) }.OrderBy(text => text));
                    dialog.Close();
                }));
            session.Ribbon.SaveAttachmentsToBoxExplorerClick(null);
            steps.Verify();
        }

        [Fact]
        public void AnUploadThatEndedBeforeTheDialogIsShownOffersRetry()
        {
            // The request is already Canceled before any control exists, which checks that the
            // control shows the ended state when it is created.
            var request = new Box.OutLook_AddIn.Managers.BoxUploadRequest { FileName = "report.txt", Status = Box.OutLook_AddIn.Managers.UploadStatus.Canceled, Progress = new Box.Backstage.Managers.BoxProgress() };
            using (var dialog = new ReadUploadDialog(new Box.Backstage.Managers.ReadEmailViewManager(), 1))
            {
                var control = new ReadUploadProgressControl(request, dialog);
                Get<Panel>(dialog, "uploadPanel").Controls.Add(control);
                dialog.Show();
                // Once the control has applied the ended state, cancel is hidden, retry is shown
                // and the view link stays hidden.
                Until(() => !Get<Button>(control, "cancelButton").Visible);
                Assert.True(Get<Button>(control, "retryButton").Visible);
                Assert.False(Get<LinkLabel>(control, "viewOnBoxLink").Visible);
                dialog.Close();
            }
        }

        [Fact]
        public void MoreThanFiftySelectedMessagesOrNoAttachmentsGiveAnErrorAndSaveNothing()
        {
            var messages = new List<string>();
            // 51 selections, even of the same message, exceed the limit of 50 and produce the
            // first error box.
            session.Application.Explorer.Selection.Set(Enumerable.Repeat(inbox[0], 51));
            var steps = OnForms(Answer(DialogResult.OK, messages.Add), Answer(DialogResult.OK, messages.Add));
            session.Ribbon.SaveAttachmentsToBoxExplorerClick(null);
            // A selection holding only the inline-image message has nothing to save and produces
            // the second error box.
            session.Application.Explorer.Selection.Set(new[] { inbox[2] });
            session.Ribbon.SaveAttachmentsToBoxExplorerClick(null);
            steps.Verify();
            Assert.Equal(new[] { "Select at most 50 messages.", "The selected messages have no attachments to save." }, messages);
            // Neither refused command uploads anything.
            Assert.Empty(AccountFiles());
        }

        [Fact]
        public void TheContextMenuSavesOnlyTheSelectedAttachments()
        {
            var selection = session.Application.Explorer.AttachmentSelection;
            // Selects just one attachment, budget.csv according to the final assert, so the report
            // in the same message must not be saved.
            selection.Set(new[] { inbox[0].Attachments[1] });
            var steps = SaveToRoot("budget.csv");
            // The handler takes the attachment selection from the control's Context, which is why
            // the control is built with it here.
            session.Ribbon.SaveToBoxContextMenuClick(new StandInOutlook.RibbonControl { Context = selection });
            steps.Verify();
            Assert.Equal(new[] { "budget.csv" }, AccountFiles());
        }

        [Fact]
        public void ANameThatExistsOffersUploadAsNewVersion()
        {
            // An existing file with the same name but different content triggers the name clash on
            // upload.
            session.WriteFile("account/team.jpg", "old team");
            inbox[1].Display(false);
            var steps = OnForms(
                ChooseTheRootFolder(),
                On<ReadUploadDialog>(dialog =>
                {
                    Func<ReadUploadProgressControl> control = () => Get<Panel>(dialog, "uploadPanel").Controls.OfType<ReadUploadProgressControl>().Single();
                    Until(() => Get<LinkLabel>(control(), "uploadNewVersionLink").Visible);
                    // The clash leaves the stored file untouched until the new-version link is
                    // clicked; afterwards its content is replaced by the attachment's.
                    Assert.Equal("old team", File.ReadAllText(Path.Combine(session.Account, "team.jpg")));
                    Call(Get<LinkLabel>(control(), "uploadNewVersionLink"), "OnClick", EventArgs.Empty);
                    Until(() => File.ReadAllText(Path.Combine(session.Account, "team.jpg")) == "team");
                    dialog.Close();
                }));
            session.Ribbon.SaveAttachmentsToBoxInspectorClick(null);
            steps.Verify();
        }
    }
}
