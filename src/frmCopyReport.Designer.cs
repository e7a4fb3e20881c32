namespace pelroNix {
    partial class frmCopyReport {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.lblFileName = new System.Windows.Forms.Label();
            this.txtFileName = new System.Windows.Forms.TextBox();
            this.lstReports = new System.Windows.Forms.ListView();
            this.colWorksheet = new System.Windows.Forms.ColumnHeader();
            this.colNote = new System.Windows.Forms.ColumnHeader();
            this.lblReportDefinitions = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // lblFileName
            // 
            this.lblFileName.AutoSize = true;
            this.lblFileName.Location = new System.Drawing.Point(12, 10);
            this.lblFileName.Name = "lblFileName";
            this.lblFileName.Size = new System.Drawing.Size(57, 13);
            this.lblFileName.TabIndex = 0;
            this.lblFileName.Text = "File Name:";
            // 
            // txtFileName
            // 
            this.txtFileName.Location = new System.Drawing.Point(15, 26);
            this.txtFileName.Name = "txtFileName";
            this.txtFileName.ReadOnly = true;
            this.txtFileName.Size = new System.Drawing.Size(433, 20);
            this.txtFileName.TabIndex = 1;
            // 
            // lstReports
            // 
            this.lstReports.CheckBoxes = true;
            this.lstReports.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colWorksheet,
            this.colNote});
            this.lstReports.HideSelection = false;
            this.lstReports.LabelWrap = false;
            this.lstReports.Location = new System.Drawing.Point(15, 74);
            this.lstReports.Name = "lstReports";
            this.lstReports.Size = new System.Drawing.Size(433, 284);
            this.lstReports.TabIndex = 2;
            this.lstReports.UseCompatibleStateImageBehavior = false;
            this.lstReports.View = System.Windows.Forms.View.Details;
            // 
            // colWorksheet
            // 
            this.colWorksheet.Text = "Worksheet";
            this.colWorksheet.Width = 190;
            // 
            // colNote
            // 
            this.colNote.Text = "";
            this.colNote.Width = 240;
            // 
            // lblReportDefinitions
            // 
            this.lblReportDefinitions.AutoSize = true;
            this.lblReportDefinitions.Location = new System.Drawing.Point(12, 56);
            this.lblReportDefinitions.Name = "lblReportDefinitions";
            this.lblReportDefinitions.Size = new System.Drawing.Size(91, 13);
            this.lblReportDefinitions.TabIndex = 3;
            this.lblReportDefinitions.Text = "Report Definitions";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(236, 381);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 13;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(155, 381);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 12;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // progressBar1
            // 
            this.progressBar1.Cursor = System.Windows.Forms.Cursors.SizeNESW;
            this.progressBar1.Location = new System.Drawing.Point(15, 359);
            this.progressBar1.MarqueeAnimationSpeed = 30;
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(433, 14);
            this.progressBar1.Step = 1;
            this.progressBar1.TabIndex = 14;
            this.progressBar1.Visible = false;
            // 
            // frmCopyReport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(462, 411);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblReportDefinitions);
            this.Controls.Add(this.lstReports);
            this.Controls.Add(this.txtFileName);
            this.Controls.Add(this.lblFileName);
            this.Name = "frmCopyReport";
            this.Text = "Copy Report";
            this.Load += new System.EventHandler(this.frmCopyReport_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblFileName;
        private System.Windows.Forms.TextBox txtFileName;
        private System.Windows.Forms.ListView lstReports;
        private System.Windows.Forms.Label lblReportDefinitions;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.ColumnHeader colWorksheet;
        private System.Windows.Forms.ColumnHeader colNote;
        private System.Windows.Forms.ProgressBar progressBar1;
    }
}
