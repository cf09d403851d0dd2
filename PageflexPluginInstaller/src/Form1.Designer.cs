namespace PageflexPluginInstaller
{
    partial class Form1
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.feedbackBox = new System.Windows.Forms.TextBox();
            this.txtInstallPath = new System.Windows.Forms.TextBox();
            this.lblInstallPath = new System.Windows.Forms.Label();
            this.btnInstallPath = new System.Windows.Forms.Button();
            this.btnInstall = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // feedbackBox
            // 
            this.feedbackBox.BackColor = System.Drawing.SystemColors.Window;
            this.feedbackBox.Location = new System.Drawing.Point(45, 22);
            this.feedbackBox.Multiline = true;
            this.feedbackBox.Name = "feedbackBox";
            this.feedbackBox.ReadOnly = true;
            this.feedbackBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.feedbackBox.Size = new System.Drawing.Size(434, 220);
            this.feedbackBox.TabIndex = 0;
            // 
            // txtInstallPath
            // 
            this.txtInstallPath.Location = new System.Drawing.Point(43, 289);
            this.txtInstallPath.Name = "txtInstallPath";
            this.txtInstallPath.Size = new System.Drawing.Size(375, 20);
            this.txtInstallPath.TabIndex = 1;
            // 
            // lblInstallPath
            // 
            this.lblInstallPath.AutoSize = true;
            this.lblInstallPath.Location = new System.Drawing.Point(43, 270);
            this.lblInstallPath.Name = "lblInstallPath";
            this.lblInstallPath.Size = new System.Drawing.Size(195, 13);
            this.lblInstallPath.TabIndex = 2;
            this.lblInstallPath.Text = "Path to where plugins are to be installed";
            // 
            // btnInstallPath
            // 
            this.btnInstallPath.Location = new System.Drawing.Point(436, 289);
            this.btnInstallPath.Name = "btnInstallPath";
            this.btnInstallPath.Size = new System.Drawing.Size(58, 19);
            this.btnInstallPath.TabIndex = 3;
            this.btnInstallPath.Text = "Browse";
            this.btnInstallPath.UseVisualStyleBackColor = true;
            this.btnInstallPath.Click += new System.EventHandler(this.btnInstallPath_Click);
            // 
            // btnInstall
            // 
            this.btnInstall.Location = new System.Drawing.Point(45, 344);
            this.btnInstall.Name = "btnInstall";
            this.btnInstall.Size = new System.Drawing.Size(125, 33);
            this.btnInstall.TabIndex = 4;
            this.btnInstall.Text = "Install";
            this.btnInstall.UseVisualStyleBackColor = true;
            this.btnInstall.Click += new System.EventHandler(this.btnInstall_Click_1);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(532, 524);
            this.Controls.Add(this.btnInstall);
            this.Controls.Add(this.btnInstallPath);
            this.Controls.Add(this.lblInstallPath);
            this.Controls.Add(this.txtInstallPath);
            this.Controls.Add(this.feedbackBox);
            this.Name = "Form1";
            this.Text = "Pageflex Plugin Installer";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox feedbackBox;
        private System.Windows.Forms.TextBox txtInstallPath;
        private System.Windows.Forms.Label lblInstallPath;
        private System.Windows.Forms.Button btnInstallPath;
        private System.Windows.Forms.Button btnInstall;
    }
}
