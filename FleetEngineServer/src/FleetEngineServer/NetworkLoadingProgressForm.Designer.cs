namespace FleetEngineServer
{
    partial class NetworkLoadingProgressForm
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ProgressBar Progress;
        private System.Windows.Forms.Label lblNetwork;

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
            this.Progress = new System.Windows.Forms.ProgressBar();
            this.lblNetwork = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // Progress
            // 
            this.Progress.Location = new System.Drawing.Point(14, 39);
            this.Progress.Name = "Progress";
            this.Progress.Size = new System.Drawing.Size(642, 23);
            this.Progress.TabIndex = 0;
            // 
            // lblNetwork
            // 
            this.lblNetwork.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblNetwork.Location = new System.Drawing.Point(11, 10);
            this.lblNetwork.Name = "lblNetwork";
            this.lblNetwork.Size = new System.Drawing.Size(645, 23);
            this.lblNetwork.TabIndex = 1;
            this.lblNetwork.Text = "Network";
            this.lblNetwork.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // NetworkLoadingProgressForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(668, 77);
            this.Controls.Add(this.lblNetwork);
            this.Controls.Add(this.Progress);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NetworkLoadingProgressForm";
            this.Text = "Loading networks";
            this.Activated += new System.EventHandler(this.NetworkLoadingProgressForm_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.NetworkLoadingProgressForm_FormClosing);
            this.ResumeLayout(false);
        }
    }
}
