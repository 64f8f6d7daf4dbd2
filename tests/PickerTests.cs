/*
 * Exercises the file picker's operations through the folder picker window: browsing, search,
 * create, rename, delete, sorting and a rejected session. Each test gets a new session whose
 * account folder holds a Projects folder containing Plans/a.txt, plus notes.txt and b.txt at the
 * top level, and signs in. InFolderPicker queues one step for the picker window followed by any
 * message-box answers, opens the picker through the manager and verifies afterwards that every
 * step ran. Steps reach private controls by reflection, use Until to wait for the list to reach an
 * expected state, and finish by clicking select or cancel so the blocking ShowFolderPicker call
 * returns.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Box.Backstage.Controls;
using Box.Backstage.Forms;
using Box.Backstage.Managers;
using Box.FileSharing;
using Xunit;
using static Tests.OutlookSession;

namespace Tests
{
    /// <summary>The operations of the pickers, shown here in the folder picker.</summary>
    public class PickerTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test runs in its own root and
        /// account folder.
        /// </summary>
        private readonly OutlookSession session = new OutlookSession();

        public PickerTests()
        {
            session.WriteFile("account/Projects/Plans/a.txt", "plan a");
            session.WriteFile("account/notes.txt", "notes, a little longer");
            session.WriteFile("account/b.txt", "b");
            // Sign-in comes after the files are written, so the account already holds them when
            // the picker first lists it.
            session.SignIn();
        }

        private static FilePickerViewManager Manager
        {
            // Resolved on each use from the locator, which is rebuilt per session, so it always
            // belongs to the current test's add-in.
            get { return Service<FilePickerViewManager>(); }
        }

        private static string[] Names(ListView list)
        {
            return list.Items.Cast<ListViewItem>().Select(item => item.Text).ToArray();
        }

        /// <summary>Opens the folder picker and runs the step on its picker control and list.</summary>
        private BoxFolder InFolderPicker(Action<FolderPickerForm, FilePickerControl, ListView> step, params Step[] messageBoxes)
        {
            var steps = OnForms(new[] { On<FolderPickerForm>(form =>
            {
                var picker = Get<FilePickerControl>(form, "filePicker");
                var list = Get<ListView>(picker, "ItemListView");
                // Waits for the three root entries so every step starts from a loaded root
                // listing.
                Until(() => list.Items.Count == 3);
                step(form, picker, list);
            }) }.Concat(messageBoxes).ToArray());
            // Blocks until the picker closes. It returns the chosen folder, or null after cancel,
            // as the browsing test checks.
            BoxFolder chosen = Manager.ShowFolderPicker(1);
            steps.Verify();
            return chosen;
        }

        private static void Open(FilePickerControl picker, ListView list, string name)
        {
            // Single throws unless exactly one row has that name; the row is selected first
            // because the open handler acts on the selection.
            list.Items.Cast<ListViewItem>().Single(item => item.Text == name).Selected = true;
            picker.OpenFileFolder_Click(null, null);
        }

        [Fact]
        public void BrowsesIntoAFolderAndBackAndTheNextPickerOpensThere()
        {
            BoxFolder chosen = InFolderPicker((form, picker, list) =>
            {
                // The folder is listed first, then files by name, with b.txt before notes.txt.
                Assert.Equal(new[] { "Projects", "b.txt", "notes.txt" }, Names(list));
                Open(picker, list, "Projects");
                Until(() => Names(list).SequenceEqual(new[] { "Plans" }));
                // The path combo lists the root, shown as "All Files", and then each folder opened
                // below it.
                Assert.Equal(new[] { "All Files", "Projects" }, Get<ComboBox>(picker, "pathComboBox").Items.Cast<BoxFolder>().Select(f => f.Name));

                Get<Button>(picker, "ButtonBack").PerformClick();
                Until(() => list.Items.Count == 3);
                Open(picker, list, "Projects");
                Until(() => list.Items.Count == 1);
                Get<Button>(form, "selectFolderButton").PerformClick();
            });
            Assert.Equal("Projects", chosen.Name);

            // A second picker opens where the first one chose, showing Plans without any
            // navigation, and cancelling it returns null.
            var steps = OnForms(On<FolderPickerForm>(form =>
            {
                var list = Get<ListView>(Get<FilePickerControl>(form, "filePicker"), "ItemListView");
                Until(() => Names(list).SequenceEqual(new[] { "Plans" }));
                Get<Button>(form, "cancelButton").PerformClick();
            }));
            Assert.Null(Manager.ShowFolderPicker(1));
            steps.Verify();
        }

        [Fact]
        public void SearchFindsFilesByNameAndCancelRestoresTheFolder()
        {
            InFolderPicker((form, picker, list) =>
            {
                var searchBox = Get<SearchBoxControl>(picker, "SearchBox");
                // The upper-case query still finds a.txt two folders down, so search ignores case
                // and reaches subfolders.
                Get<TextBox>(searchBox, "searchTextBox").Text = "A.TXT";
                Until(() => Names(list).SequenceEqual(new[] { "a.txt" }));
                // While searching, the first path combo item is a label quoting the query rather
                // than a folder.
                Assert.Equal("Search results for \"A.TXT\"", Get<ComboBox>(picker, "pathComboBox").Items[0]);
                Assert.True(Manager.IsSearchResults());

                Get<Button>(searchBox, "cancelButton").PerformClick();
                Until(() => list.Items.Count == 3);
                Assert.False(Manager.IsSearchResults());
                Get<Button>(form, "cancelButton").PerformClick();
            });
        }

        [Fact]
        public void ARenameInSearchResultsShowsInTheFolderAfterTheSearchIsCancelled()
        {
            InFolderPicker((form, picker, list) =>
            {
                var searchBox = Get<SearchBoxControl>(picker, "SearchBox");
                Get<TextBox>(searchBox, "searchTextBox").Text = "notes";
                Until(() => Names(list).SequenceEqual(new[] { "notes.txt" }));
                Manager.RenameItem((BoxResource)list.Items[0].Tag, "minutes.txt");
                // After the rename, minutes.txt no longer matches "notes", so the results list
                // empties.
                Until(() => list.Items.Count == 0);

                Get<Button>(searchBox, "cancelButton").PerformClick();
                Until(() => list.Items.Count == 3);
                // Cancelling the search reloads the root with the new name, sorted after b.txt.
                Assert.Equal(new[] { "Projects", "b.txt", "minutes.txt" }, Names(list));
                Get<Button>(form, "cancelButton").PerformClick();
            });
        }

        [Fact]
        public void CreatesAFolderAndRefusesANameThatExists()
        {
            string message = null;
            InFolderPicker((form, picker, list) =>
            {
                Manager.CreateNewFolder("Drafts");
                Until(() => Names(list).Contains("Drafts"));
                // "projects" differs from the existing Projects only in case and is still refused,
                // so the name check ignores case; the answer step records the message box text.
                Manager.CreateNewFolder("projects");
                Until(() => message != null);
                Get<Button>(form, "cancelButton").PerformClick();
            }, Answer(DialogResult.OK, text => message = text));
            Assert.True(Directory.Exists(Path.Combine(session.Account, "Drafts")));
            Assert.Equal("A folder with this name already exists.", message);
        }

        [Fact]
        public void RenamesAnItemKeepingItsIdAndRefusesANameThatExists()
        {
            string message = null;
            InFolderPicker((form, picker, list) =>
            {
                var notes = (BoxResource)list.Items.Cast<ListViewItem>().Single(item => item.Text == "notes.txt").Tag;
                Manager.RenameItem(notes, "minutes.txt");
                Until(() => Names(list).Contains("minutes.txt"));
                // The renamed row carries the same Id as before, so a rename keeps the item's
                // identity.
                Assert.Equal(notes.Id, ((BoxResource)list.Items.Cast<ListViewItem>().Single(item => item.Text == "minutes.txt").Tag).Id);
                // "B.txt" clashes with b.txt only when case is ignored, which produces the
                // "already exists" message.
                Manager.RenameItem(notes, "B.txt");
                Until(() => message != null);
                Get<Button>(form, "cancelButton").PerformClick();
            }, Answer(DialogResult.OK, text => message = text));
            Assert.True(File.Exists(Path.Combine(session.Account, "minutes.txt")));
            Assert.Equal("An item with this name already exists.", message);
        }

        [Fact]
        public void DeletesAnItemOnlyOnceConfirmed()
        {
            InFolderPicker((form, picker, list) =>
            {
                list.Items.Cast<ListViewItem>().Single(item => item.Text == "b.txt").Selected = true;
                // Each call blocks on a confirmation box; answers are matched in queue order, so
                // Cancel goes to the first box and OK to the second.
                Call(picker, "contextMenuStrip_DeleteClicked", null, EventArgs.Empty);
                // Checked straight after the cancelled confirmation: nothing was removed.
                Assert.Equal(3, list.Items.Count);
                Call(picker, "contextMenuStrip_DeleteClicked", null, EventArgs.Empty);
                Until(() => list.Items.Count == 2);
                Get<Button>(form, "cancelButton").PerformClick();
            }, Answer(DialogResult.Cancel), Answer(DialogResult.OK));
            Assert.False(File.Exists(Path.Combine(session.Account, "b.txt")));
            // Only the confirmed item is deleted from disk; the other files stay.
            Assert.True(File.Exists(Path.Combine(session.Account, "notes.txt")));
        }

        [Fact]
        public void SortsByAColumnAndReversesOnASecondClick()
        {
            InFolderPicker((form, picker, list) =>
            {
                // The first click on column 2 sorts b.txt before notes.txt, and a second click
                // reverses the files while Projects stays first.
                Call(picker, "ItemListView_ColumnClick", null, new ColumnClickEventArgs(2));
                Assert.Equal(new[] { "Projects", "b.txt", "notes.txt" }, Names(list));
                Call(picker, "ItemListView_ColumnClick", null, new ColumnClickEventArgs(2));
                Assert.Equal(new[] { "Projects", "notes.txt", "b.txt" }, Names(list));
                // Clicking another column sorts by it afresh, in the first direction.
                Call(picker, "ItemListView_ColumnClick", null, new ColumnClickEventArgs(0));
                Assert.Equal(new[] { "Projects", "b.txt", "notes.txt" }, Names(list));
                Get<Button>(form, "cancelButton").PerformClick();
            });
        }

        [Fact]
        public void ASessionTheServiceNoLongerAcceptsShowsTheSignInErrorAndSignsOut()
        {
            string message = null;
            InFolderPicker((form, picker, list) =>
            {
                // Removing the tokens file in the account's .service folder is what makes the
                // following refresh end in the sign-in error.
                File.Delete(Path.Combine(session.Account, ".service", "tokens"));
                Get<Button>(picker, "RefreshButton").PerformClick();
                Until(() => message != null);
                Get<Button>(form, "cancelButton").PerformClick();
            }, Answer(DialogResult.OK, text => message = text));
            Assert.Equal("Please sign in again to see your files.", message);
            // Besides the message, the ribbon now reports that no user is logged in.
            Assert.False(session.Ribbon.UserIsLoggedIn(null));
        }
    }
}
