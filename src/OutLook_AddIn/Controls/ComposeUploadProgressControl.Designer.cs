namespace Box.OutLook_AddIn.Controls
{
    partial class ComposeUploadProgressControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                _request.Progress.ProgressChangedHandler -= progress_changed;
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.fileNameLabel = new System.Windows.Forms.Label();
            this.cancelButton = new System.Windows.Forms.Button();
            this.retryButton = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.filePictureBox = new System.Windows.Forms.PictureBox();
            this.errorLabel = new System.Windows.Forms.Label();
            this.uploadNewVersionLink = new System.Windows.Forms.LinkLabel();
            this.lineControl1 = new Box.OutLook_AddIn.Controls.LineControl();
            ((System.ComponentModel.ISupportInitialize)(this.filePictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(12, 26);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(327, 10);
            this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progressBar.TabIndex = 0;
            this.progressBar.Value = 1;
            // 
            // fileNameLabel
            // 
            this.fileNameLabel.AutoSize = true;
            this.fileNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.fileNameLabel.Location = new System.Drawing.Point(31, 8);
            this.fileNameLabel.Name = "fileNameLabel";
            this.fileNameLabel.Size = new System.Drawing.Size(29, 13);
            this.fileNameLabel.TabIndex = 1;
            this.fileNameLabel.Text = "label";
            // 
            // cancelButton
            // 
            this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cancelButton.ForeColor = System.Drawing.SystemColors.Control;
            this.cancelButton.Location = new System.Drawing.Point(342, 18);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(20, 20);
            this.cancelButton.TabIndex = 3;
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Visible = false;
            // 
            // retryButton
            // 
            this.retryButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.retryButton.ForeColor = System.Drawing.SystemColors.Control;
            this.retryButton.Location = new System.Drawing.Point(342, 20);
            this.retryButton.Name = "retryButton";
            this.retryButton.Size = new System.Drawing.Size(20, 20);
            this.retryButton.TabIndex = 5;
            this.retryButton.UseVisualStyleBackColor = true;
            // 
            // filePictureBox
            // 
            this.filePictureBox.Location = new System.Drawing.Point(12, 2);
            this.filePictureBox.Name = "filePictureBox";
            this.filePictureBox.Size = new System.Drawing.Size(16, 20);
            this.filePictureBox.TabIndex = 6;
            this.filePictureBox.TabStop = false;
            // 
            // errorLabel
            // 
            this.errorLabel.AutoSize = true;
            this.errorLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.errorLabel.Location = new System.Drawing.Point(11, 27);
            this.errorLabel.Name = "errorLabel";
            this.errorLabel.Size = new System.Drawing.Size(55, 13);
            this.errorLabel.TabIndex = 7;
            // 
            // uploadNewVersionLink
            // 
            this.uploadNewVersionLink.AutoSize = true;
            this.uploadNewVersionLink.Location = new System.Drawing.Point(12, 46);
            this.uploadNewVersionLink.Name = "uploadNewVersionLink";
            this.uploadNewVersionLink.Size = new System.Drawing.Size(96, 13);
            this.uploadNewVersionLink.TabIndex = 9;
            this.uploadNewVersionLink.TabStop = true;
            this.uploadNewVersionLink.Text = "uploadNewVersion";
            // 
            // lineControl1
            // 
            this.lineControl1.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.lineControl1.Location = new System.Drawing.Point(-4, 64);
            this.lineControl1.Name = "lineControl1";
            this.lineControl1.Size = new System.Drawing.Size(384, 1);
            this.lineControl1.TabIndex = 8;
            // 
            // ComposeUploadProgressControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.uploadNewVersionLink);
            this.Controls.Add(this.lineControl1);
            this.Controls.Add(this.errorLabel);
            this.Controls.Add(this.filePictureBox);
            this.Controls.Add(this.retryButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.fileNameLabel);
            this.Controls.Add(this.progressBar);
            this.Name = "ComposeUploadProgressControl";
            this.Size = new System.Drawing.Size(378, 63);
            ((System.ComponentModel.ISupportInitialize)(this.filePictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Label fileNameLabel;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button retryButton;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.PictureBox filePictureBox;
        private System.Windows.Forms.Label errorLabel;
        private LineControl lineControl1;
        private System.Windows.Forms.LinkLabel uploadNewVersionLink;
    }
}
