/*
 * Shows two support entries, each with an icon, a caption and a link that opens a support web
 * page. The icons come from shared resources after the designer layout is built, and the link
 * click handlers are attached in the constructor.
 */
using Box.Backstage.Utils;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Box.OutLook_AddIn.Forms
{
    /// <summary>
    /// Provide a user interface for the support view
    /// </summary>
    /// <remarks>
    /// Allows the user to submit a ticket with to the support team or follow a link to the Knowledge base
    /// </remarks>
    public class UserControlHelp : UserControl
    {
        #region Fields

        private IContainer components = null;
        private GroupBox contactGroup;
        private LinkLabel contactLink;
        private Label contactLabel;
        private PictureBox contactPicture;
        private GroupBox helpGroup;
        private LinkLabel helpLink;
        private Label helpLabel;
        private PictureBox helpPicture;

        #endregion

        #region Constructors

        /// <summary>
        /// Initialize instance
        /// </summary>
        public UserControlHelp()
        {
            InitializeComponent();
            InitializeResources();

            // The Click handlers are attached after InitializeComponent, because the link controls
            // do not exist until it has run.
            helpLink.Click += helpLink_Click;
            contactLink.Click += contactLink_Click;
        }

        #endregion

        #region Methods

        private void InitializeResources()
        {
            // If the resource is missing or is not an Image, the as cast yields null and the
            // picture box stays blank.
            contactPicture.Image = CommonFunctions.GetObject("options_help_icon_48x48") as Image;
            helpPicture.Image = CommonFunctions.GetObject("helpsection_magnify") as Image;
        }

        /// <summary>
        /// Opens the request-submission page through the shared browse helper.
        /// </summary>
        private void contactLink_Click(object sender, EventArgs e)
        {
            CommonUtils.Browse(Box.Backstage.Constants.BOX_SUBMIT_A_REQUEST_URL);
        }

        /// <summary>
        /// Opens the general support page.
        /// </summary>
        private void helpLink_Click(object sender, EventArgs e)
        {
            CommonUtils.Browse(Box.Backstage.Constants.BOX_SUPPORT_URL);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed</param>
        protected override void Dispose(bool disposing)
        {
            // components is never assigned in InitializeComponent, so it stays null here and only
            // base disposal runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-built layout with fixed English captions; the groups are stacked vertically in
        /// a 430 by 300 control.
        /// </summary>
        private void InitializeComponent()
        {
            this.contactGroup = new GroupBox();
            this.contactLink = new LinkLabel();
            this.contactLabel = new Label();
            this.contactPicture = new PictureBox();
            this.helpGroup = new GroupBox();
            this.helpLink = new LinkLabel();
            this.helpLabel = new Label();
            this.helpPicture = new PictureBox();
            this.contactGroup.SuspendLayout();
            ((ISupportInitialize)(this.contactPicture)).BeginInit();
            this.helpGroup.SuspendLayout();
            ((ISupportInitialize)(this.helpPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // contactGroup
            // 
            this.contactGroup.Controls.Add(this.contactLink);
            this.contactGroup.Controls.Add(this.contactLabel);
            this.contactGroup.Controls.Add(this.contactPicture);
            this.contactGroup.Location = new Point(4, 4);
            this.contactGroup.Name = "contactGroup";
            this.contactGroup.Size = new Size(423, 103);
            this.contactGroup.TabIndex = 0;
            this.contactGroup.TabStop = false;
            this.contactGroup.Text = "Contact Support";
            // 
            // contactLink
            // 
            this.contactLink.AutoSize = true;
            this.contactLink.Location = new Point(77, 44);
            this.contactLink.Name = "contactLink";
            this.contactLink.Size = new Size(102, 13);
            this.contactLink.TabIndex = 2;
            this.contactLink.TabStop = true;
            this.contactLink.Text = "Report your problem";
            // 
            // contactLabel
            // 
            this.contactLabel.AutoSize = true;
            this.contactLabel.Location = new Point(77, 27);
            this.contactLabel.Name = "contactLabel";
            this.contactLabel.Size = new Size(174, 13);
            this.contactLabel.TabIndex = 1;
            this.contactLabel.Text = "Contact Support to diagnose issues";
            // 
            // contactPicture
            // 
            this.contactPicture.Location = new Point(7, 27);
            this.contactPicture.Name = "contactPicture";
            this.contactPicture.Size = new Size(63, 57);
            this.contactPicture.TabIndex = 0;
            this.contactPicture.TabStop = false;
            // 
            // helpGroup
            // 
            this.helpGroup.Controls.Add(this.helpLink);
            this.helpGroup.Controls.Add(this.helpLabel);
            this.helpGroup.Controls.Add(this.helpPicture);
            this.helpGroup.Location = new Point(4, 114);
            this.helpGroup.Name = "helpGroup";
            this.helpGroup.Size = new Size(423, 101);
            this.helpGroup.TabIndex = 1;
            this.helpGroup.TabStop = false;
            this.helpGroup.Text = "Find Help";
            // 
            // helpLink
            // 
            this.helpLink.AutoSize = true;
            this.helpLink.Location = new Point(77, 41);
            this.helpLink.Name = "helpLink";
            this.helpLink.Size = new Size(101, 13);
            this.helpLink.TabIndex = 2;
            this.helpLink.TabStop = true;
            this.helpLink.Text = "Browse help articles";
            // 
            // helpLabel
            // 
            this.helpLabel.AutoSize = true;
            this.helpLabel.Location = new Point(77, 24);
            this.helpLabel.Name = "helpLabel";
            this.helpLabel.Size = new Size(205, 13);
            this.helpLabel.TabIndex = 1;
            this.helpLabel.Text = "Questions && answers to common problems";
            // 
            // helpPicture
            // 
            this.helpPicture.Location = new Point(7, 24);
            this.helpPicture.Name = "helpPicture";
            this.helpPicture.Size = new Size(63, 58);
            this.helpPicture.TabIndex = 0;
            this.helpPicture.TabStop = false;
            // 
            // UserControlHelp
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.helpGroup);
            this.Controls.Add(this.contactGroup);
            this.Name = "UserControlHelp";
            this.Size = new Size(430, 300);
            this.contactGroup.ResumeLayout(false);
            this.contactGroup.PerformLayout();
            ((ISupportInitialize)(this.contactPicture)).EndInit();
            this.helpGroup.ResumeLayout(false);
            this.helpGroup.PerformLayout();
            ((ISupportInitialize)(this.helpPicture)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
