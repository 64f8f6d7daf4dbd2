/*
 * Wraps a text box with a debounce timer: each edit restarts the timer, and only a tick that
 * survives the full interval raises ExecuteSearchStarted with the trimmed keyword. The _searching
 * flag records that a search was raised. SearchCanceled therefore fires once per search, whether
 * the text is cleared or the cancel button is pressed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Box.Backstage.Utils;

namespace Box.Backstage.Forms
{
    /// <summary>
    /// The pickers' search box: a search starts once the user has stopped typing for
    /// Constants.TimeToStartSearch milliseconds; clearing the text or clicking the cancel button
    /// cancels it.
    /// </summary>
    public class SearchBoxControl : UserControl
    {
        public event EventHandler ExecuteSearchStarted;
        public event EventHandler SearchCanceled;

        private TextBox searchTextBox;
        private Button cancelButton;
        private Timer searchTimer;
        private bool _searching;

        public SearchBoxControl()
        {
            InitializeComponent();
            cancelButton.Image = CommonFunctions.GetObject("delete_search") as Image;
            searchTimer.Interval = Constants.TimeToStartSearch;
            searchTimer.Tick += searchTimer_Tick;
            searchTextBox.TextChanged += searchTextBox_TextChanged;
            cancelButton.Click += cancelButton_Click;
        }

        /// <summary>
        /// The keyword in the box, without surrounding blanks.
        /// </summary>
        public string SearchKeyword
        {
            // Trimming means " report " searches for "report". Whitespace-only text never reaches
            // the timer, because the change handler cancels instead.
            get { return searchTextBox.Text.Trim(); }
            set { searchTextBox.Text = value; }
        }

        private void searchTextBox_TextChanged(object sender, EventArgs e)
        {
            // Stopping before restarting resets the countdown. Typing "abc" quickly starts one
            // search after the last key, not three.
            searchTimer.Stop();
            if (string.IsNullOrWhiteSpace(searchTextBox.Text))
            {
                CancelSearch();
            }
            else
            {
                searchTimer.Start();
            }
        }

        private void searchTimer_Tick(object sender, EventArgs e)
        {
            // The timer is stopped on its tick, so it fires once per pause in typing rather than
            // repeating.
            searchTimer.Stop();
            _searching = true;
            if (ExecuteSearchStarted != null)
            {
                ExecuteSearchStarted(this, new SearchEventArgs { Keyword = SearchKeyword });
            }
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            searchTimer.Stop();
            // Clearing non-empty text also raises TextChanged, which already calls CancelSearch.
            // The second call then finds _searching false and does nothing.
            searchTextBox.Text = string.Empty;
            CancelSearch();
        }

        private void CancelSearch()
        {
            if (_searching)
            {
                _searching = false;
                CommonFunctions.FireEvent(this, SearchCanceled);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                searchTimer.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            searchTextBox = new TextBox();
            cancelButton = new Button();
            searchTimer = new Timer();
            SuspendLayout();
            searchTextBox.Dock = DockStyle.Fill;
            searchTextBox.Name = "searchTextBox";
            cancelButton.Dock = DockStyle.Right;
            cancelButton.FlatStyle = FlatStyle.Flat;
            cancelButton.FlatAppearance.BorderSize = 0;
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new Size(22, 22);
            Controls.Add(searchTextBox);
            Controls.Add(cancelButton);
            Name = "SearchBoxControl";
            Size = new Size(166, 22);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
