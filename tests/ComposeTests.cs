/*
 * Tests how the add-in puts links to the service's files into a message being composed. The cases
 * are picking existing files, uploading a local file to the folder in view, an upload whose name
 * already exists, a folder that offers no access level, and attaching a file under each setting.
 * xUnit builds a new instance for each test, so each test gets its own signed-in session whose
 * account holds report.pdf, photo.jpg and notes.txt. Form steps are queued with OnForms before the
 * call that opens the form. Until waits for links that reach the message body after that call has
 * returned.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Box.Backstage.Controls;
using Box.Backstage.Managers;
using Box.Backstage.Models;
using Box.Backstage.Services;
using Box.FileSharing;
using Box.OutLook_AddIn.Controls;
using Box.OutLook_AddIn.Forms;
using Box.OutLook_AddIn.Managers;
using Xunit;
using static Tests.OutlookSession;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace Tests
{
    /// <summary>Links to the service's files in a message being composed.</summary>
    public class ComposeTests
    {
        private readonly OutlookSession session = new OutlookSession();

        public ComposeTests()
        {
            // Files written under account/ appear in the service's root folder "0", where Item
            // finds them and where the picker waits for exactly three entries.
            session.WriteFile("account/report.pdf", "report");
            session.WriteFile("account/photo.jpg", "photo");
            session.WriteFile("account/notes.txt", "notes");
            session.SignIn();
        }

        /// <summary>
        /// Asks the service afresh on each call, so a shared link created since the last call is
        /// seen. Single throws when the name is missing or appears twice.
        /// </summary>
        private BoxResource Item(string name)
        {
            return Service<BoxClientService>().GetFolderItems("0", null).ResponseObject.entries.Single(item => item.Name == name);
        }

        /// <summary>Uploads to the folder in view with the first access level offered.</summary>
        private static Step UploadHere()
        {
            // The access list fills after the form opens, so Upload is clicked only once it has
            // items.
            return On<FolderPickerWithAccessForm>(form =>
            {
                var access = Get<ComboBox>(form, "accessComboBox");
                Until(() => access.Items.Count > 0);
                Get<Button>(form, "uploadButton").PerformClick();
            });
        }

        /// <summary>
        /// Takes the compose manager's _uploadDialog and the one progress control in its upload
        /// panel. Single throws if there are none or several.
        /// </summary>
        private ComposeUploadProgressControl ProgressControl(ComposeManager composeManager)
        {
            var dialog = Get<ComposeUploadDialog>(composeManager, "_uploadDialog");
            return Get<Panel>(dialog, "uploadPanel").Controls.OfType<ComposeUploadProgressControl>().Single();
        }

        /// <summary>
        /// report.pdf already has an "open" link. Inserting report.pdf and photo.jpg with "Anyone
        /// with the link" must reuse that URL, create a link for photo.jpg only, and leave
        /// notes.txt out.
        /// </summary>
        [Fact]
        public void AddFromTheServiceInsertsTheLinksOfThePickedFilesReusingALinkWithThatAccess()
        {
            // The link is created before the message exists, so it is the one the insert must find
            // and reuse rather than replace.
            string existingUrl = Service<BoxClientService>().CreateSharedLink(Item("report.pdf").Id, new BoxSharedLinkRequest { Access = "open" }, false, null)
                .ResponseObject.SharedLink.Url;
            Outlook.MailItem message = session.Compose();

            var steps = OnForms(On<AttachFromBoxFilePickerForm>(form =>
            {
                var list = Get<ListView>(Get<FilePickerControl>(form, "filePicker"), "ItemListView");
                Until(() => list.Items.Count == 3);
                // Selects every entry except notes.txt, which leaves report.pdf and photo.jpg.
                foreach (ListViewItem item in list.Items.Cast<ListViewItem>().Where(item => item.Text != "notes.txt"))
                {
                    item.Selected = true;
                }
                var access = Get<ComboBox>(form, "accessComboBox");
                Assert.Equal("Anyone with the link", access.SelectedItem.ToString());
                Get<Button>(form, "insertButton").PerformClick();
            }));
            session.Ribbon.AddFromBox(null);
            steps.Verify();

            // Links reach the body after the picker has closed, so the test waits for the second
            // file before checking both.
            Until(() => message.HTMLBody.Contains("photo.jpg"));
            Assert.Contains("<a href=\"" + existingUrl + "\">report.pdf</a> (Anyone with the link)", message.HTMLBody);
            // photo.jpg had no link before, so its URL is read from the service after the insert
            // has created it.
            Assert.Contains(Item("photo.jpg").SharedLink.Url + "\">photo.jpg</a> (Anyone with the link)", message.HTMLBody);
            Assert.DoesNotContain("notes.txt", message.HTMLBody);
        }

        [Fact]
        public void UploadAndAttachUploadsTheFileAndInsertsItsLink()
        {
            Outlook.MailItem message = session.Compose();
            string local = session.WriteFile("local/plan.docx", "the plan");

            var steps = OnForms(UploadHere());
            session.AddIn.GetComposeManager(message).UploadFileAndAttach(local);
            steps.Verify();

            Until(() => message.HTMLBody.Contains("plan.docx"));
            // The uploaded content must be in the account's root folder, the folder the picker
            // showed.
            Assert.Equal("the plan", File.ReadAllText(Path.Combine(session.Account, "plan.docx")));
            Assert.Contains(Item("plan.docx").SharedLink.Url, message.HTMLBody);
            // After the upload, no handler may still be attached to FilePickerViewManager's
            // FolderFetchCompleted.
            Assert.Null(Get<EventHandler>(Service<FilePickerViewManager>(), "FolderFetchCompleted"));
        }

        [Fact]
        public void AFolderThatAllowsNoAccessLevelOffersNoUpload()
        {
            Directory.CreateDirectory(Path.Combine(session.Account, "Projects"));
            // Sets "access=unset" in the profile, so folders offer no access level. The form must
            // then show an empty access list and a disabled Upload button.
            session.WriteFile("account/.service/profile", "access=unset");
            // The last viewed folder is set to Projects before composing, so the picker must open
            // there; its last back-stack item must have Projects as its parent.
            Service<FilePickerViewManager>().LastViewedFolderId = Item("Projects").Id;
            Outlook.MailItem message = session.Compose();

            var steps = OnForms(On<FolderPickerWithAccessForm>(form =>
            {
                Until(() => Service<FilePickerViewManager>().LastBackStackItem() != null);
                Assert.Equal(Item("Projects").Id, Service<FilePickerViewManager>().LastBackStackItem().Parent.Id);
                Assert.Empty(Get<ComboBox>(form, "accessComboBox").Items);
                Assert.False(Get<Button>(form, "uploadButton").Enabled);
                Get<Button>(form, "cancelButton").PerformClick();
            }));
            session.AddIn.GetComposeManager(message).UploadFileAndAttach(session.WriteFile("local/plan.docx", "the plan"));
            steps.Verify();
            Assert.False(File.Exists(Path.Combine(session.Account, "Projects", "plan.docx")));
        }

        [Fact]
        public void ANameThatExistsLinksTheSameContentAndOffersANewVersionForOtherContent()
        {
            Outlook.MailItem message = session.Compose();
            ComposeManager composeManager = session.AddIn.GetComposeManager(message);

            // The first upload has the same name and the same content as the stored notes.txt. It
            // must only link the file, and the test waits for the dialog to hide before starting
            // the next upload.
            var steps = OnForms(UploadHere());
            composeManager.UploadFileAndAttach(session.WriteFile("same/notes.txt", "notes"));
            steps.Verify();
            Until(() => message.HTMLBody.Contains("notes.txt") && !Get<ComposeUploadDialog>(composeManager, "_uploadDialog").Visible);

            // Clears the body so that the final count of ">notes.txt<" sees only links inserted
            // after this point.
            message.HTMLBody = string.Empty;
            // Same name with different content: the upload must stop and offer a new version,
            // leaving "notes" stored.
            composeManager.UploadFileAndAttach(session.WriteFile("other/notes.txt", "new notes"));
            Until(() => Get<LinkLabel>(ProgressControl(composeManager), "uploadNewVersionLink").Visible);
            Assert.Equal("notes", File.ReadAllText(Path.Combine(session.Account, "notes.txt")));

            // Clicking the link sends the new content as a new version. extra.txt is started at
            // once, and both links must arrive before the dialog hides.
            Call(Get<LinkLabel>(ProgressControl(composeManager), "uploadNewVersionLink"), "OnClick", EventArgs.Empty);
            composeManager.UploadFileAndAttach(session.WriteFile("more/extra.txt", "extra"));
            Until(() => message.HTMLBody.Contains("notes.txt") && message.HTMLBody.Contains("extra.txt") && !Get<ComposeUploadDialog>(composeManager, "_uploadDialog").Visible);
            Assert.Equal("new notes", File.ReadAllText(Path.Combine(session.Account, "notes.txt")));
            // Exactly one link to notes.txt must follow the new version, so the stopped upload
            // inserted none.
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(message.HTMLBody, ">notes.txt<"));
        }

        [Fact]
        public void AttachingALocalFileFollowsTheSetting()
        {
            UserSettings settings = Service<IDataStoreService>().Settings;
            string local = session.WriteFile("local/slides.pptx", "slides");

            // With Never, Add returns the attachment and the file stays an ordinary attachment.
            settings.UseBoxWhenAttachingFile = UseBoxWhenAttachingFileEnum.Never;
            Outlook.MailItem never = session.Compose();
            Assert.NotNull(never.Attachments.Add(local));
            Assert.Equal(1, never.Attachments.Count);

            // With Always, the add is cancelled, so Add returns null. The file is uploaded
            // instead, and the message ends up with a link and no attachment.
            settings.UseBoxWhenAttachingFile = UseBoxWhenAttachingFileEnum.Always;
            Outlook.MailItem always = session.Compose();
            var steps = OnForms(UploadHere());
            Assert.Null(always.Attachments.Add(local));
            steps.Verify();
            Until(() => always.HTMLBody.Contains("slides.pptx"));
            Assert.Equal(0, always.Attachments.Count);

            // With Ask, answering No keeps the ordinary attachment. The account copy checked at
            // the end comes from the Always step.
            settings.UseBoxWhenAttachingFile = UseBoxWhenAttachingFileEnum.AskEachTime;
            Outlook.MailItem ask = session.Compose();
            steps = OnForms(On<UploadAttachmentsPrompt>(prompt => Get<Button>(prompt, "noButton").PerformClick()));
            Assert.NotNull(ask.Attachments.Add(local));
            steps.Verify();
            Assert.Equal(1, ask.Attachments.Count);
            Assert.True(File.Exists(Path.Combine(session.Account, "slides.pptx")));
        }
    }
}
