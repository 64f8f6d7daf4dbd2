using System.Windows.Forms;

namespace Box.OutLook_AddIn.Controls
{
    partial class ReadUploadProgressControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Label fileNameLabel;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button retryButton;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.PictureBox filePictureBox;
        private System.Windows.Forms.Label errorLabel;
        private LineControl lineControl1;
        private System.Windows.Forms.LinkLabel viewOnBoxLink;
        private LinkLabel uploadNewVersionLink;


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
            this.components = new System.ComponentModel.Container();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.fileNameLabel = new System.Windows.Forms.Label();
            this.cancelButton = new System.Windows.Forms.Button();
            this.retryButton = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.filePictureBox = new System.Windows.Forms.PictureBox();
            this.errorLabel = new System.Windows.Forms.Label();
            this.viewOnBoxLink = new System.Windows.Forms.LinkLabel();
            this.lineControl1 = new Box.OutLook_AddIn.Controls.LineControl();
            this.uploadNewVersionLink = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.filePictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(7, 33);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(353, 10);
            this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progressBar.TabIndex = 0;
            this.progressBar.Value = 5;
            // 
            // fileNameLabel
            // 
            this.fileNameLabel.AutoSize = true;
            this.fileNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.fileNameLabel.Location = new System.Drawing.Point(25, 11);
            this.fileNameLabel.MaximumSize = new System.Drawing.Size(200, 13);
            this.fileNameLabel.Name = "fileNameLabel";
            this.fileNameLabel.Size = new System.Drawing.Size(74, 13);
            this.fileNameLabel.TabIndex = 1;
            this.fileNameLabel.Text = "fileNameLabel";
            // 
            // cancelButton
            // 
            this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cancelButton.ForeColor = System.Drawing.SystemColors.Control;
            this.cancelButton.Image = global::Box.OutLook_AddIn.Properties.Resources.delete_search;
            this.cancelButton.Location = new System.Drawing.Point(363, 28);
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
            this.retryButton.Image = global::Box.OutLook_AddIn.Properties.Resources.refresh;
            this.retryButton.Location = new System.Drawing.Point(362, 27);
            this.retryButton.Name = "retryButton";
            this.retryButton.Size = new System.Drawing.Size(20, 20);
            this.retryButton.TabIndex = 3;
            this.retryButton.UseVisualStyleBackColor = true;
            this.retryButton.Visible = false;
            // 
            // filePictureBox
            // 
            this.filePictureBox.BackColor = System.Drawing.SystemColors.Control;
            this.filePictureBox.Location = new System.Drawing.Point(7, 7);
            this.filePictureBox.Name = "filePictureBox";
            this.filePictureBox.Size = new System.Drawing.Size(16, 20);
            this.filePictureBox.TabIndex = 6;
            this.filePictureBox.TabStop = false;
            // 
            // errorLabel
            // 
            this.errorLabel.AutoSize = true;
            this.errorLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.errorLabel.Location = new System.Drawing.Point(6, 31);
            this.errorLabel.Name = "errorLabel";
            this.errorLabel.Size = new System.Drawing.Size(28, 13);
            this.errorLabel.TabIndex = 7;
            this.errorLabel.Text = "error";
            // 
            // viewOnBoxLink
            // 
            this.viewOnBoxLink.AutoSize = true;
            this.viewOnBoxLink.Location = new System.Drawing.Point(319, 12);
            this.viewOnBoxLink.Name = "viewOnBoxLink";
            this.viewOnBoxLink.Size = new System.Drawing.Size(55, 13);
            this.viewOnBoxLink.TabIndex = 9;
            this.viewOnBoxLink.TabStop = true;
            this.viewOnBoxLink.Text = "linkLabel1";
            // 
            // lineControl1
            // 
            this.lineControl1.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.lineControl1.Location = new System.Drawing.Point(6, 67);
            this.lineControl1.Name = "lineControl1";
            this.lineControl1.Size = new System.Drawing.Size(384, 1);
            this.lineControl1.TabIndex = 8;
            // 
            // uploadNewVersionLink
            // 
            this.uploadNewVersionLink.AutoSize = true;
            this.uploadNewVersionLink.Location = new System.Drawing.Point(7, 50);
            this.uploadNewVersionLink.Name = "uploadNewVersionLink";
            this.uploadNewVersionLink.Size = new System.Drawing.Size(55, 13);
            this.uploadNewVersionLink.TabIndex = 10;
            this.uploadNewVersionLink.TabStop = true;
            this.uploadNewVersionLink.Text = "linkLabel1";
            // 
            // ReadUploadProgressControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.uploadNewVersionLink);
            this.Controls.Add(this.viewOnBoxLink);
            this.Controls.Add(this.lineControl1);
            this.Controls.Add(this.errorLabel);
            this.Controls.Add(this.filePictureBox);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.fileNameLabel);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.retryButton);
            this.Name = "ReadUploadProgressControl";
            this.Size = new System.Drawing.Size(383, 67);
            ((System.ComponentModel.ISupportInitialize)(this.filePictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
