namespace pelroNix
{
    partial class frmWorkflowMonitor
    {
        private System.ComponentModel.IContainer components = null;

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
            this.tbcWorkflowMonitor = new System.Windows.Forms.TabControl();
            this.tpTasks = new System.Windows.Forms.TabPage();
            this.dgvTasks = new System.Windows.Forms.DataGridView();
            this.tpWorkflows = new System.Windows.Forms.TabPage();
            this.dgvWorkflows = new System.Windows.Forms.DataGridView();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.tbcWorkflowMonitor.SuspendLayout();
            this.tpTasks.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvTasks)).BeginInit();
            this.tpWorkflows.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvWorkflows)).BeginInit();
            this.SuspendLayout();
            // 
            // tbcWorkflowMonitor
            // 
            this.tbcWorkflowMonitor.Controls.Add(this.tpTasks);
            this.tbcWorkflowMonitor.Controls.Add(this.tpWorkflows);
            this.tbcWorkflowMonitor.Location = new System.Drawing.Point(10, 13);
            this.tbcWorkflowMonitor.Margin = new System.Windows.Forms.Padding(2);
            this.tbcWorkflowMonitor.Name = "tbcWorkflowMonitor";
            this.tbcWorkflowMonitor.SelectedIndex = 0;
            this.tbcWorkflowMonitor.Size = new System.Drawing.Size(825, 505);
            this.tbcWorkflowMonitor.TabIndex = 0;
            this.tbcWorkflowMonitor.SelectedIndexChanged += new System.EventHandler(this.frmWFStatusUpdate_Tbc_Click);
            // 
            // tpTasks
            // 
            this.tpTasks.Controls.Add(this.dgvTasks);
            this.tpTasks.Location = new System.Drawing.Point(4, 22);
            this.tpTasks.Margin = new System.Windows.Forms.Padding(2);
            this.tpTasks.Name = "tpTasks";
            this.tpTasks.Padding = new System.Windows.Forms.Padding(2);
            this.tpTasks.Size = new System.Drawing.Size(817, 479);
            this.tpTasks.TabIndex = 0;
            this.tpTasks.Text = " My Tasks ";
            this.tpTasks.UseVisualStyleBackColor = true;
            // 
            // dgvTasks
            // 
            this.dgvTasks.AllowUserToAddRows = false;
            this.dgvTasks.AllowUserToDeleteRows = false;
            this.dgvTasks.AllowUserToResizeRows = false;
            this.dgvTasks.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgvTasks.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgvTasks.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleVertical;
            this.dgvTasks.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvTasks.Location = new System.Drawing.Point(5, 5);
            this.dgvTasks.MultiSelect = false;
            this.dgvTasks.Name = "dgvTasks";
            this.dgvTasks.ReadOnly = true;
            this.dgvTasks.RowHeadersWidth = 24;
            this.dgvTasks.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvTasks.Size = new System.Drawing.Size(810, 470);
            this.dgvTasks.TabIndex = 34;
            this.dgvTasks.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.frmWFStatusUpdate_dgvTasks_DoubleClick);
            this.dgvTasks.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.frmWFStatusUpdate_dgvTasks_CellFormatting);
            this.dgvTasks.CellToolTipTextNeeded += new System.Windows.Forms.DataGridViewCellToolTipTextNeededEventHandler(this.frmWFStatusUpdate_dgvTasks_CellToolTipTextNeeded);
            // 
            // tpWorkflows
            // 
            this.tpWorkflows.Controls.Add(this.dgvWorkflows);
            this.tpWorkflows.Location = new System.Drawing.Point(4, 22);
            this.tpWorkflows.Margin = new System.Windows.Forms.Padding(2);
            this.tpWorkflows.Name = "tpWorkflows";
            this.tpWorkflows.Padding = new System.Windows.Forms.Padding(2);
            this.tpWorkflows.Size = new System.Drawing.Size(817, 479);
            this.tpWorkflows.TabIndex = 1;
            this.tpWorkflows.Text = " Workflows ";
            this.tpWorkflows.UseVisualStyleBackColor = true;
            // 
            // dgvWorkflows
            // 
            this.dgvWorkflows.AllowUserToAddRows = false;
            this.dgvWorkflows.AllowUserToDeleteRows = false;
            this.dgvWorkflows.AllowUserToResizeRows = false;
            this.dgvWorkflows.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgvWorkflows.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgvWorkflows.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleVertical;
            this.dgvWorkflows.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvWorkflows.Location = new System.Drawing.Point(5, 5);
            this.dgvWorkflows.MultiSelect = false;
            this.dgvWorkflows.Name = "dgvWorkflows";
            this.dgvWorkflows.ReadOnly = true;
            this.dgvWorkflows.RowHeadersWidth = 24;
            this.dgvWorkflows.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvWorkflows.Size = new System.Drawing.Size(810, 470);
            this.dgvWorkflows.TabIndex = 33;
            this.dgvWorkflows.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.frmWFStatusUpdate_HistoryList_CellClick);
            this.dgvWorkflows.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.frmWFStatusUpdate_DataGridView_CellFormatting);
            this.dgvWorkflows.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.frmWFStatusUpdate_DataGridView_CellMouseClick);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(756, 523);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 33;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnRefresh
            // 
            this.btnRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRefresh.AutoSize = true;
            this.btnRefresh.Image = Properties.Resources.Refresh;
            this.btnRefresh.Location = new System.Drawing.Point(801, 2);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(30, 30);
            this.btnRefresh.TabIndex = 42;
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // frmWorkflowMonitor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(844, 553);
            this.Controls.Add(this.btnRefresh);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.tbcWorkflowMonitor);
            this.Name = "frmWorkflowMonitor";
            this.Text = "Workflow Tasks";
            this.Shown += new System.EventHandler(this.frmWFStatusUpdate_Shown);
            this.Resize += new System.EventHandler(this.frmWFStatusUpdate_Resize);
            this.tbcWorkflowMonitor.ResumeLayout(false);
            this.tpTasks.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvTasks)).EndInit();
            this.tpWorkflows.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvWorkflows)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TabControl tbcWorkflowMonitor;
        private System.Windows.Forms.TabPage tpTasks;
        private System.Windows.Forms.TabPage tpWorkflows;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.DataGridView dgvWorkflows;
        private System.Windows.Forms.DataGridView dgvTasks;
        private System.Windows.Forms.Button btnRefresh;
    }
}
