namespace pelroNix
{
    partial class frmTimeOffset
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
            this.lblTimeInterval = new System.Windows.Forms.Label();
            this.cboTimeInterval = new System.Windows.Forms.ComboBox();
            this.lblPeriods = new System.Windows.Forms.Label();
            this.txtPeriods = new System.Windows.Forms.TextBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblTimeInterval
            // 
            this.lblTimeInterval.AutoSize = true;
            this.lblTimeInterval.Location = new System.Drawing.Point(12, 16);
            this.lblTimeInterval.Name = "lblTimeInterval";
            this.lblTimeInterval.Size = new System.Drawing.Size(68, 13);
            this.lblTimeInterval.TabIndex = 35;
            this.lblTimeInterval.Text = "Time Interval";
            // 
            // cboTimeInterval
            // 
            this.cboTimeInterval.BackColor = System.Drawing.Color.White;
            this.cboTimeInterval.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cboTimeInterval.FormattingEnabled = true;
            this.cboTimeInterval.Location = new System.Drawing.Point(15, 34);
            this.cboTimeInterval.Name = "cboTimeInterval";
            this.cboTimeInterval.Size = new System.Drawing.Size(162, 21);
            this.cboTimeInterval.TabIndex = 34;
            // 
            // lblPeriods
            // 
            this.lblPeriods.AutoSize = true;
            this.lblPeriods.Location = new System.Drawing.Point(183, 16);
            this.lblPeriods.Name = "lblPeriods";
            this.lblPeriods.Size = new System.Drawing.Size(52, 13);
            this.lblPeriods.TabIndex = 36;
            this.lblPeriods.Text = "# Periods";
            // 
            // txtPeriods
            // 
            this.txtPeriods.Location = new System.Drawing.Point(186, 34);
            this.txtPeriods.MaxLength = 4;
            this.txtPeriods.Name = "txtPeriods";
            this.txtPeriods.Size = new System.Drawing.Size(49, 20);
            this.txtPeriods.TabIndex = 37;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(125, 74);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 39;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(44, 74);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 38;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // frmTimeOffset
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(247, 109);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.txtPeriods);
            this.Controls.Add(this.lblPeriods);
            this.Controls.Add(this.lblTimeInterval);
            this.Controls.Add(this.cboTimeInterval);
            this.Name = "frmTimeOffset";
            this.Text = "TimeOffset";
            this.Shown += new System.EventHandler(this.frmTimeOffset_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblTimeInterval;
        private System.Windows.Forms.ComboBox cboTimeInterval;
        private System.Windows.Forms.Label lblPeriods;
        private System.Windows.Forms.TextBox txtPeriods;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
    }
}
