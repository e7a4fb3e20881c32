namespace pelroNix
{
    partial class frmRunWorkflow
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblTargetEndDate = new System.Windows.Forms.Label();
            this.lblInstance = new System.Windows.Forms.Label();
            this.txtInstance = new System.Windows.Forms.TextBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.dtpTargetEndDate = new System.Windows.Forms.DateTimePicker();
            this.dFDimensionSelector = new dFDimensionSelect();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.dtpTargetEndDate);
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Controls.Add(this.btnOK);
            this.panel1.Controls.Add(this.lblTargetEndDate);
            this.panel1.Controls.Add(this.lblInstance);
            this.panel1.Controls.Add(this.txtInstance);
            this.panel1.Location = new System.Drawing.Point(12, 5);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(733, 64);
            this.panel1.TabIndex = 78;
            // 
            // lblTargetEndDate
            // 
            this.lblTargetEndDate.AutoSize = true;
            this.lblTargetEndDate.Location = new System.Drawing.Point(14, 33);
            this.lblTargetEndDate.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblTargetEndDate.Name = "lblTargetEndDate";
            this.lblTargetEndDate.Size = new System.Drawing.Size(86, 13);
            this.lblTargetEndDate.TabIndex = 80;
            this.lblTargetEndDate.Text = "Target End Date";
            // 
            // lblInstance
            // 
            this.lblInstance.AutoSize = true;
            this.lblInstance.Location = new System.Drawing.Point(14, 9);
            this.lblInstance.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblInstance.Name = "lblInstance";
            this.lblInstance.Size = new System.Drawing.Size(48, 13);
            this.lblInstance.TabIndex = 78;
            this.lblInstance.Text = "Instance";
            // 
            // txtInstance
            // 
            this.txtInstance.Location = new System.Drawing.Point(104, 6);
            this.txtInstance.Margin = new System.Windows.Forms.Padding(2);
            this.txtInstance.Name = "txtInstance";
            this.txtInstance.Size = new System.Drawing.Size(446, 20);
            this.txtInstance.TabIndex = 79;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(650, 27);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 83;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(568, 27);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 82;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // dtpTargetEndDate
            // 
            this.dtpTargetEndDate.Checked = false;
            this.dtpTargetEndDate.CustomFormat = "yyyy-MM-dd";
            this.dtpTargetEndDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpTargetEndDate.Location = new System.Drawing.Point(104, 30);
            this.dtpTargetEndDate.Name = "dtpTargetEndDate";
            this.dtpTargetEndDate.ShowCheckBox = true;
            this.dtpTargetEndDate.Size = new System.Drawing.Size(110, 20);
            this.dtpTargetEndDate.TabIndex = 84;
            // 
            // dFDimensionSelector
            // 
            this.dFDimensionSelector.Location = new System.Drawing.Point(10, 72);
            this.dFDimensionSelector.Name = "dFDimensionSelector";
            this.dFDimensionSelector.Size = new System.Drawing.Size(735, 445);
            this.dFDimensionSelector.TabIndex = 0;
            // 
            // frmRunWorkflow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(754, 521);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.dFDimensionSelector);
            this.Name = "frmRunWorkflow";
            this.Text = "Start Workflow";
            this.Load += new System.EventHandler(this.frmRunWorkflow_Load);
            this.Shown += new System.EventHandler(this.frmRunWorkflow_Shown);
            this.Resize += new System.EventHandler(this.frmRunWorkflow_Resize);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private dFDimensionSelect dFDimensionSelector;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Label lblTargetEndDate;
        private System.Windows.Forms.Label lblInstance;
        private System.Windows.Forms.TextBox txtInstance;
        private System.Windows.Forms.DateTimePicker dtpTargetEndDate;
    }
}
