namespace FleetEngine
{
    partial class frmAbout
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox pbLogo;
        private System.Windows.Forms.Label lblProductVersion;
        private System.Windows.Forms.Label lblCopyrightString;
        private System.Windows.Forms.Label lblSiteURL;
        private System.Windows.Forms.Label lblMailTo;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.ImageList imageList1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAbout));
            this.pbLogo = new System.Windows.Forms.PictureBox();
            this.lblProductVersion = new System.Windows.Forms.Label();
            this.lblCopyrightString = new System.Windows.Forms.Label();
            this.lblSiteURL = new System.Windows.Forms.Label();
            this.lblMailTo = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pbLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // pbLogo
            // 
            this.pbLogo.BackColor = System.Drawing.Color.Transparent;
            this.pbLogo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pbLogo.Image = ((System.Drawing.Image)(resources.GetObject("pbLogo.Image")));
            this.pbLogo.Location = new System.Drawing.Point(8, 23);
            this.pbLogo.Name = "pbLogo";
            this.pbLogo.Size = new System.Drawing.Size(125, 54);
            this.pbLogo.TabIndex = 0;
            this.pbLogo.TabStop = false;
            this.pbLogo.Click += new System.EventHandler(this.GoToWebsite_Click);
            // 
            // lblProductVersion
            // 
            this.lblProductVersion.AutoSize = true;
            this.lblProductVersion.Location = new System.Drawing.Point(152, 24);
            this.lblProductVersion.Name = "lblProductVersion";
            this.lblProductVersion.Size = new System.Drawing.Size(28, 13);
            this.lblProductVersion.TabIndex = 1;
            this.lblProductVersion.Text = "-------";
            // 
            // lblCopyrightString
            // 
            this.lblCopyrightString.AutoSize = true;
            this.lblCopyrightString.Location = new System.Drawing.Point(152, 40);
            this.lblCopyrightString.Name = "lblCopyrightString";
            this.lblCopyrightString.Size = new System.Drawing.Size(28, 13);
            this.lblCopyrightString.TabIndex = 2;
            this.lblCopyrightString.Text = "-------";
            // 
            // lblSiteURL
            // 
            this.lblSiteURL.AutoSize = true;
            this.lblSiteURL.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblSiteURL.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.lblSiteURL.Location = new System.Drawing.Point(8, 86);
            this.lblSiteURL.Name = "lblSiteURL";
            this.lblSiteURL.Size = new System.Drawing.Size(28, 13);
            this.lblSiteURL.TabIndex = 3;
            this.lblSiteURL.Text = "-------";
            this.lblSiteURL.Click += new System.EventHandler(this.GoToWebsite_Click);
            // 
            // lblMailTo
            // 
            this.lblMailTo.AutoSize = true;
            this.lblMailTo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblMailTo.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.lblMailTo.Location = new System.Drawing.Point(8, 109);
            this.lblMailTo.Name = "lblMailTo";
            this.lblMailTo.Size = new System.Drawing.Size(28, 13);
            this.lblMailTo.TabIndex = 4;
            this.lblMailTo.Text = "-------";
            this.lblMailTo.Click += new System.EventHandler(this.lblMailTo_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(344, 113);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // frmAbout
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(427, 144);
            this.ControlBox = false;
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblMailTo);
            this.Controls.Add(this.lblSiteURL);
            this.Controls.Add(this.lblCopyrightString);
            this.Controls.Add(this.lblProductVersion);
            this.Controls.Add(this.pbLogo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "frmAbout";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "About";
            ((System.ComponentModel.ISupportInitialize)(this.pbLogo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
