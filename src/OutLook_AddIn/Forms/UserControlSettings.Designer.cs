namespace Box.OutLook_AddIn.Forms
{
    using System;
    using System.Windows.Forms;

    partial class UserControlSettings
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;



        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            grpApplication = new System.Windows.Forms.GroupBox();
            excludeFileSmallerCheckBox = new System.Windows.Forms.CheckBox();
            lnkZipFiles = new System.Windows.Forms.LinkLabel();
            excludeSizeComboBox = new System.Windows.Forms.ComboBox();
            excludedTypesTextBox = new System.Windows.Forms.TextBox();
            enableLoggingCheckBox = new System.Windows.Forms.CheckBox();
            excludeFileTypesCheckBox = new System.Windows.Forms.CheckBox();
            applicationPictureBox = new System.Windows.Forms.PictureBox();
            sendfilesUsingBoxCheckBox = new System.Windows.Forms.CheckBox();
            askBeforeSendCheckBox = new System.Windows.Forms.CheckBox();
            grpUploadingTo = new System.Windows.Forms.GroupBox();
            uploadingToPictureBox = new System.Windows.Forms.PictureBox();
            defaultFolderLabel = new System.Windows.Forms.Label();
            defaultFolderSelectedCheckBox = new System.Windows.Forms.CheckBox();
            changeDefaultFolderButton = new System.Windows.Forms.Button();
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            grpApplication.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(applicationPictureBox)).BeginInit();
            grpUploadingTo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(uploadingToPictureBox)).BeginInit();
            tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpApplication
            // 
            grpApplication.Controls.Add(excludeFileSmallerCheckBox);
            grpApplication.Controls.Add(lnkZipFiles);
            grpApplication.Controls.Add(excludeSizeComboBox);
            grpApplication.Controls.Add(excludedTypesTextBox);
            grpApplication.Controls.Add(enableLoggingCheckBox);
            grpApplication.Controls.Add(excludeFileTypesCheckBox);
            grpApplication.Controls.Add(applicationPictureBox);
            grpApplication.Controls.Add(sendfilesUsingBoxCheckBox);
            grpApplication.Controls.Add(askBeforeSendCheckBox);
            grpApplication.Location = new System.Drawing.Point(3, 96);
            grpApplication.Name = "grpApplication";
            grpApplication.Size = new System.Drawing.Size(424, 203);
            grpApplication.TabIndex = 1;
            grpApplication.TabStop = false;
            // 
            // excludeFileSmallerCheckBox
            // 
            excludeFileSmallerCheckBox.Location = new System.Drawing.Point(86, 63);
            excludeFileSmallerCheckBox.Name = "excludeFileSmallerCheckBox";
            excludeFileSmallerCheckBox.Size = new System.Drawing.Size(160, 24);
            excludeFileSmallerCheckBox.TabIndex = 0;
            excludeFileSmallerCheckBox.UseVisualStyleBackColor = true;
            // 
            // lnkZipFiles
            // 
            lnkZipFiles.ActiveLinkColor = System.Drawing.Color.FromArgb(26, 116, 186);
            lnkZipFiles.DisabledLinkColor = System.Drawing.Color.FromArgb(153, 153, 153);
            lnkZipFiles.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            lnkZipFiles.LinkColor = System.Drawing.Color.FromArgb(26, 116, 186);
            lnkZipFiles.Location = new System.Drawing.Point(231, 151);
            lnkZipFiles.Name = "lnkZipFiles";
            lnkZipFiles.Size = new System.Drawing.Size(78, 15);
            lnkZipFiles.TabIndex = 1;
            lnkZipFiles.VisitedLinkColor = System.Drawing.Color.FromArgb(26, 116, 186);
            // 
            // excludeSizeComboBox
            // 
            excludeSizeComboBox.DisplayMember = "Item2";
            excludeSizeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            excludeSizeComboBox.FormattingEnabled = true;
            excludeSizeComboBox.Location = new System.Drawing.Point(252, 63);
            excludeSizeComboBox.Name = "excludeSizeComboBox";
            excludeSizeComboBox.Size = new System.Drawing.Size(68, 21);
            excludeSizeComboBox.TabIndex = 1;
            excludeSizeComboBox.ValueMember = "Item1";
            // 
            // excludedTypesTextBox
            // 
            excludedTypesTextBox.Location = new System.Drawing.Point(86, 120);
            excludedTypesTextBox.Name = "excludedTypesTextBox";
            excludedTypesTextBox.Size = new System.Drawing.Size(325, 20);
            excludedTypesTextBox.TabIndex = 1;
            // 
            // enableLoggingCheckBox
            // 
            enableLoggingCheckBox.Location = new System.Drawing.Point(86, 146);
            enableLoggingCheckBox.Name = "enableLoggingCheckBox";
            enableLoggingCheckBox.Size = new System.Drawing.Size(167, 24);
            enableLoggingCheckBox.TabIndex = 0;
            enableLoggingCheckBox.UseVisualStyleBackColor = true;
            enableLoggingCheckBox.CheckedChanged += new System.EventHandler(chbEnableDetailedLogging_CheckedChanged);
            // 
            // excludeFileTypesCheckBox
            // 
            excludeFileTypesCheckBox.Location = new System.Drawing.Point(86, 90);
            excludeFileTypesCheckBox.Name = "excludeFileTypesCheckBox";
            excludeFileTypesCheckBox.Size = new System.Drawing.Size(157, 24);
            excludeFileTypesCheckBox.TabIndex = 0;
            excludeFileTypesCheckBox.UseVisualStyleBackColor = true;
            excludeFileTypesCheckBox.CheckedChanged += new System.EventHandler(chbExcludeFileTypes_CheckedChanged);
            // 
            // applicationPictureBox
            // 
            applicationPictureBox.Location = new System.Drawing.Point(15, 19);
            applicationPictureBox.Name = "applicationPictureBox";
            applicationPictureBox.Size = new System.Drawing.Size(48, 48);
            applicationPictureBox.TabIndex = 0;
            applicationPictureBox.TabStop = false;
            // 
            // sendfilesUsingBoxCheckBox
            // 
            sendfilesUsingBoxCheckBox.Checked = true;
            sendfilesUsingBoxCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            sendfilesUsingBoxCheckBox.Location = new System.Drawing.Point(86, 19);
            sendfilesUsingBoxCheckBox.Name = "sendfilesUsingBoxCheckBox";
            sendfilesUsingBoxCheckBox.Size = new System.Drawing.Size(329, 20);
            sendfilesUsingBoxCheckBox.TabIndex = 0;
            sendfilesUsingBoxCheckBox.CheckedChanged += new System.EventHandler(chbSendFilesUsingBox_CheckedChanged);
            // 
            // askBeforeSendCheckBox
            // 
            askBeforeSendCheckBox.Checked = true;
            askBeforeSendCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            askBeforeSendCheckBox.Location = new System.Drawing.Point(86, 42);
            askBeforeSendCheckBox.Name = "askBeforeSendCheckBox";
            askBeforeSendCheckBox.Size = new System.Drawing.Size(329, 20);
            askBeforeSendCheckBox.TabIndex = 1;
            askBeforeSendCheckBox.UseVisualStyleBackColor = true;
            // 
            // grpUploadingTo
            // 
            grpUploadingTo.Controls.Add(uploadingToPictureBox);
            grpUploadingTo.Controls.Add(defaultFolderLabel);
            grpUploadingTo.Controls.Add(changeDefaultFolderButton);
            grpUploadingTo.Location = new System.Drawing.Point(3, 3);
            grpUploadingTo.Name = "grpUploadingTo";
            grpUploadingTo.Size = new System.Drawing.Size(424, 85);
            grpUploadingTo.TabIndex = 0;
            grpUploadingTo.TabStop = false;
            // 
            // uploadingToPictureBox
            // 
            uploadingToPictureBox.Location = new System.Drawing.Point(15, 19);
            uploadingToPictureBox.Name = "uploadingToPictureBox";
            uploadingToPictureBox.Size = new System.Drawing.Size(16, 16);
            uploadingToPictureBox.TabIndex = 0;
            uploadingToPictureBox.TabStop = false;
            // 
            // defaultFolderLabel
            // 
            defaultFolderLabel.Location = new System.Drawing.Point(37, 21);
            defaultFolderLabel.Name = "defaultFolderLabel";
            defaultFolderLabel.Size = new System.Drawing.Size(200, 21);
            defaultFolderLabel.TabIndex = 0;
            // 
            // changeDefaultFolderButton
            // 
            changeDefaultFolderButton.Location = new System.Drawing.Point(304, 19);
            changeDefaultFolderButton.Name = "changeDefaultFolderButton";
            changeDefaultFolderButton.Size = new System.Drawing.Size(107, 25);
            changeDefaultFolderButton.TabIndex = 2;
            changeDefaultFolderButton.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.AutoSize = true;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            tableLayoutPanel1.Controls.Add(this.grpUploadingTo, 0, 0);
            tableLayoutPanel1.Controls.Add(this.grpApplication, 0, 1);
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 93F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 112F));
            tableLayoutPanel1.Size = new System.Drawing.Size(430, 302);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // UserControlSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(tableLayoutPanel1);
            this.Name = "UserControlSettings";
            this.Size = new System.Drawing.Size(430, 309);
            grpApplication.ResumeLayout(false);
            grpApplication.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(applicationPictureBox)).EndInit();
            grpUploadingTo.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(uploadingToPictureBox)).EndInit();
            tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private GroupBox grpApplication;
        private PictureBox applicationPictureBox;
        private CheckBox sendfilesUsingBoxCheckBox;
        private CheckBox askBeforeSendCheckBox;
        private CheckBox excludeFileSmallerCheckBox;
        private ComboBox excludeSizeComboBox;
        private CheckBox excludeFileTypesCheckBox;
        private TextBox excludedTypesTextBox;
        private CheckBox enableLoggingCheckBox;
        private LinkLabel lnkZipFiles;
        private GroupBox grpUploadingTo;
        private PictureBox uploadingToPictureBox;
        private Label defaultFolderLabel;
        private CheckBox defaultFolderSelectedCheckBox;
        private Button changeDefaultFolderButton;
        private TableLayoutPanel tableLayoutPanel1;
    }
}
