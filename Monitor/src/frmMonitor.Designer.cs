using System.Windows.Forms;

namespace Monitor
{
	partial class frmMonitor
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
	    private Button btnStopSpecific;
        private CheckBox cbMonitor;
        private Panel pnlServerTasks;
        private DataGridView dgvServerTasks;
        private DataGridViewTextBoxColumn clmnIndex;
        private DataGridViewTextBoxColumn clmnTaskId;
        private DataGridViewProgressColumn clmnProgress;
        private DataGridViewTextBoxColumn clmnStatusCode;
        private DataGridViewTextBoxColumn clmnBankCost;
        private DataGridViewTextBoxColumn clmnNumberOfRoutes;
        private DataGridViewTextBoxColumn clmnCost;
        private DataGridViewTextBoxColumn clmnDist;
        private DataGridViewTextBoxColumn clmnTime;
        private Button btnStartSpecific;
        private Label label1;
	    private TextBox tbServerIP;
	    private RichTextBox tbLog;
	    private Splitter splitter1;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMonitor));
            this.btnStopSpecific = new System.Windows.Forms.Button();
            this.cbMonitor = new System.Windows.Forms.CheckBox();
            this.pnlServerTasks = new System.Windows.Forms.Panel();
            this.tbLog = new System.Windows.Forms.RichTextBox();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.dgvServerTasks = new System.Windows.Forms.DataGridView();
            this.clmnIndex = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clmnTaskId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clmnProgress = new Monitor.DataGridViewProgressColumn();
            this.clmnStatusCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clmnBankCost = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clmnNumberOfRoutes = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clmnCost = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clmnDist = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clmnTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnStartSpecific = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.tbServerIP = new System.Windows.Forms.TextBox();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.btnGetResult = new System.Windows.Forms.Button();
            this.pnlServerTasks.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvServerTasks)).BeginInit();
            this.SuspendLayout();
            // 
            // btnStopSpecific
            // 
            this.btnStopSpecific.Location = new System.Drawing.Point(12, 165);
            this.btnStopSpecific.Name = "btnStopSpecific";
            this.btnStopSpecific.Size = new System.Drawing.Size(75, 23);
            this.btnStopSpecific.TabIndex = 25;
            this.btnStopSpecific.Text = "Stop...";
            this.btnStopSpecific.UseVisualStyleBackColor = true;
            this.btnStopSpecific.Click += new System.EventHandler(this.btnStopSpecific_Click);
            // 
            // cbMonitor
            // 
            this.cbMonitor.Appearance = System.Windows.Forms.Appearance.Button;
            this.cbMonitor.Location = new System.Drawing.Point(12, 50);
            this.cbMonitor.Name = "cbMonitor";
            this.cbMonitor.Size = new System.Drawing.Size(75, 24);
            this.cbMonitor.TabIndex = 24;
            this.cbMonitor.Text = "Monitor";
            this.cbMonitor.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbMonitor.UseVisualStyleBackColor = true;
            this.cbMonitor.CheckedChanged += new System.EventHandler(this.cbMonitor_CheckedChanged);
            // 
            // pnlServerTasks
            // 
            this.pnlServerTasks.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlServerTasks.AutoScroll = true;
            this.pnlServerTasks.Controls.Add(this.tbLog);
            this.pnlServerTasks.Controls.Add(this.splitter1);
            this.pnlServerTasks.Controls.Add(this.dgvServerTasks);
            this.pnlServerTasks.Location = new System.Drawing.Point(102, 50);
            this.pnlServerTasks.Name = "pnlServerTasks";
            this.pnlServerTasks.Size = new System.Drawing.Size(560, 284);
            this.pnlServerTasks.TabIndex = 23;
            // 
            // tbLog
            // 
            this.tbLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbLog.Location = new System.Drawing.Point(0, 178);
            this.tbLog.Name = "tbLog";
            this.tbLog.Size = new System.Drawing.Size(560, 106);
            this.tbLog.TabIndex = 2;
            this.tbLog.Text = "";
            // 
            // splitter1
            // 
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitter1.Location = new System.Drawing.Point(0, 175);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(560, 3);
            this.splitter1.TabIndex = 1;
            this.splitter1.TabStop = false;
            // 
            // dgvServerTasks
            // 
            this.dgvServerTasks.AllowUserToAddRows = false;
            this.dgvServerTasks.AllowUserToDeleteRows = false;
            this.dgvServerTasks.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvServerTasks.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.clmnIndex,
            this.clmnTaskId,
            this.clmnProgress,
            this.clmnStatusCode,
            this.clmnBankCost,
            this.clmnNumberOfRoutes,
            this.clmnCost,
            this.clmnDist,
            this.clmnTime});
            this.dgvServerTasks.Dock = System.Windows.Forms.DockStyle.Top;
            this.dgvServerTasks.Location = new System.Drawing.Point(0, 0);
            this.dgvServerTasks.Name = "dgvServerTasks";
            this.dgvServerTasks.ReadOnly = true;
            this.dgvServerTasks.RowHeadersVisible = false;
            this.dgvServerTasks.Size = new System.Drawing.Size(560, 175);
            this.dgvServerTasks.TabIndex = 0;
            // 
            // clmnIndex
            // 
            this.clmnIndex.DataPropertyName = "Index";
            this.clmnIndex.HeaderText = "N";
            this.clmnIndex.Name = "clmnIndex";
            this.clmnIndex.ReadOnly = true;
            this.clmnIndex.Width = 30;
            // 
            // clmnTaskId
            // 
            this.clmnTaskId.DataPropertyName = "TaskId";
            this.clmnTaskId.HeaderText = "Task Id";
            this.clmnTaskId.Name = "clmnTaskId";
            this.clmnTaskId.ReadOnly = true;
            this.clmnTaskId.Width = 150;
            // 
            // clmnProgress
            // 
            this.clmnProgress.DataPropertyName = "Progress";
            this.clmnProgress.HeaderText = "Progress";
            this.clmnProgress.Name = "clmnProgress";
            this.clmnProgress.ReadOnly = true;
            this.clmnProgress.Width = 120;
            // 
            // clmnStatusCode
            // 
            this.clmnStatusCode.DataPropertyName = "StatusCode";
            this.clmnStatusCode.HeaderText = "Status";
            this.clmnStatusCode.Name = "clmnStatusCode";
            this.clmnStatusCode.ReadOnly = true;
            this.clmnStatusCode.Width = 165;
            // 
            // clmnBankCost
            // 
            this.clmnBankCost.DataPropertyName = "BankCost";
            this.clmnBankCost.HeaderText = "Bank cost";
            this.clmnBankCost.Name = "clmnBankCost";
            this.clmnBankCost.ReadOnly = true;
            // 
            // clmnNumberOfRoutes
            // 
            this.clmnNumberOfRoutes.DataPropertyName = "NumberOfRoutes";
            this.clmnNumberOfRoutes.HeaderText = "Route Nr.";
            this.clmnNumberOfRoutes.Name = "clmnNumberOfRoutes";
            this.clmnNumberOfRoutes.ReadOnly = true;
            // 
            // clmnCost
            // 
            this.clmnCost.DataPropertyName = "Cost";
            this.clmnCost.HeaderText = "Cost";
            this.clmnCost.Name = "clmnCost";
            this.clmnCost.ReadOnly = true;
            // 
            // clmnDist
            // 
            this.clmnDist.DataPropertyName = "TotalDist";
            this.clmnDist.HeaderText = "Dist";
            this.clmnDist.Name = "clmnDist";
            this.clmnDist.ReadOnly = true;
            // 
            // clmnTime
            // 
            this.clmnTime.DataPropertyName = "TotalTime";
            this.clmnTime.HeaderText = "TotalTime";
            this.clmnTime.Name = "clmnTime";
            this.clmnTime.ReadOnly = true;
            // 
            // btnStartSpecific
            // 
            this.btnStartSpecific.Location = new System.Drawing.Point(12, 89);
            this.btnStartSpecific.Name = "btnStartSpecific";
            this.btnStartSpecific.Size = new System.Drawing.Size(75, 23);
            this.btnStartSpecific.TabIndex = 22;
            this.btnStartSpecific.Text = "Start...";
            this.btnStartSpecific.UseVisualStyleBackColor = true;
            this.btnStartSpecific.Click += new System.EventHandler(this.btnStartSpecific_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(73, 13);
            this.label1.TabIndex = 27;
            this.label1.Text = "Server IP:Port";
            // 
            // tbServerIP
            // 
            this.tbServerIP.Location = new System.Drawing.Point(103, 12);
            this.tbServerIP.Name = "tbServerIP";
            this.tbServerIP.Size = new System.Drawing.Size(100, 20);
            this.tbServerIP.TabIndex = 26;
            this.tbServerIP.Text = "127.0.0.1:1024";
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.Filter = "XML files|*.xml|All files|*.*";
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.Filter = "XML files|*.xml|All files|*.*";
            // 
            // btnGetResult
            // 
            this.btnGetResult.Location = new System.Drawing.Point(12, 127);
            this.btnGetResult.Name = "btnGetResult";
            this.btnGetResult.Size = new System.Drawing.Size(75, 23);
            this.btnGetResult.TabIndex = 28;
            this.btnGetResult.Text = "Get Result...";
            this.btnGetResult.UseVisualStyleBackColor = true;
            this.btnGetResult.Click += new System.EventHandler(this.btnGetResult_Click);
            // 
            // frmMonitor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(676, 346);
            this.Controls.Add(this.btnGetResult);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tbServerIP);
            this.Controls.Add(this.btnStopSpecific);
            this.Controls.Add(this.cbMonitor);
            this.Controls.Add(this.pnlServerTasks);
            this.Controls.Add(this.btnStartSpecific);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmMonitor";
            this.Text = "FleetEngine Monitor";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMonitor_FormClosing);
            this.pnlServerTasks.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvServerTasks)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
        
		#endregion

        private OpenFileDialog openFileDialog1;
        private SaveFileDialog saveFileDialog1;
        private Button btnGetResult;
    }
}
