namespace pelroNix
{
    partial class frmCellFormat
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
            this.lstCategory = new System.Windows.Forms.ListBox();
            this.lblCategory = new System.Windows.Forms.Label();
            this.grbSample = new System.Windows.Forms.GroupBox();
            this.txtZero = new System.Windows.Forms.TextBox();
            this.txtNegative = new System.Windows.Forms.TextBox();
            this.txtPositive = new System.Windows.Forms.TextBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.dgvNumericOptions = new System.Windows.Forms.DataGridView();
            this.dgvDateOptions = new System.Windows.Forms.DataGridView();
            this.grbSample.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvNumericOptions)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvDateOptions)).BeginInit();
            this.SuspendLayout();
            // 
            // lstCategory
            // 
            this.lstCategory.FormattingEnabled = true;
            this.lstCategory.Items.AddRange(new object[] {
            "Numeric",
            "Date"});
            this.lstCategory.Location = new System.Drawing.Point(13, 27);
            this.lstCategory.Name = "lstCategory";
            this.lstCategory.Size = new System.Drawing.Size(120, 212);
            this.lstCategory.TabIndex = 0;
            this.lstCategory.SelectedIndexChanged += new System.EventHandler(this.lstCategory_SelectedIndexChanged);
            // 
            // lblCategory
            // 
            this.lblCategory.AutoSize = true;
            this.lblCategory.Location = new System.Drawing.Point(12, 9);
            this.lblCategory.Name = "lblCategory";
            this.lblCategory.Size = new System.Drawing.Size(49, 13);
            this.lblCategory.TabIndex = 1;
            this.lblCategory.Text = "Category";
            // 
            // grbSample
            // 
            this.grbSample.Controls.Add(this.txtZero);
            this.grbSample.Controls.Add(this.txtNegative);
            this.grbSample.Controls.Add(this.txtPositive);
            this.grbSample.Location = new System.Drawing.Point(13, 243);
            this.grbSample.Name = "grbSample";
            this.grbSample.Size = new System.Drawing.Size(513, 80);
            this.grbSample.TabIndex = 2;
            this.grbSample.TabStop = false;
            this.grbSample.Text = "Sample";
            // 
            // txtZero
            // 
            this.txtZero.BackColor = System.Drawing.SystemColors.Control;
            this.txtZero.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtZero.Location = new System.Drawing.Point(7, 58);
            this.txtZero.Name = "txtZero";
            this.txtZero.ReadOnly = true;
            this.txtZero.Size = new System.Drawing.Size(219, 13);
            this.txtZero.TabIndex = 2;
            this.txtZero.TabStop = false;
            // 
            // txtNegative
            // 
            this.txtNegative.BackColor = System.Drawing.SystemColors.Control;
            this.txtNegative.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtNegative.Location = new System.Drawing.Point(7, 39);
            this.txtNegative.Name = "txtNegative";
            this.txtNegative.ReadOnly = true;
            this.txtNegative.Size = new System.Drawing.Size(219, 13);
            this.txtNegative.TabIndex = 1;
            this.txtNegative.TabStop = false;
            // 
            // txtPositive
            // 
            this.txtPositive.BackColor = System.Drawing.SystemColors.Control;
            this.txtPositive.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtPositive.Location = new System.Drawing.Point(7, 20);
            this.txtPositive.Name = "txtPositive";
            this.txtPositive.ReadOnly = true;
            this.txtPositive.Size = new System.Drawing.Size(219, 13);
            this.txtPositive.TabIndex = 0;
            this.txtPositive.TabStop = false;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(290, 329);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 45;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(209, 329);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 44;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // dgvNumericOptions
            // 
            this.dgvNumericOptions.AllowUserToAddRows = false;
            this.dgvNumericOptions.AllowUserToDeleteRows = false;
            this.dgvNumericOptions.AllowUserToResizeColumns = false;
            this.dgvNumericOptions.AllowUserToResizeRows = false;
            this.dgvNumericOptions.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgvNumericOptions.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvNumericOptions.Location = new System.Drawing.Point(139, 27);
            this.dgvNumericOptions.Name = "dgvNumericOptions";
            this.dgvNumericOptions.RowHeadersVisible = false;
            this.dgvNumericOptions.Size = new System.Drawing.Size(388, 210);
            this.dgvNumericOptions.TabIndex = 46;
            this.dgvNumericOptions.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvNumericOptions_CellDoubleClick);
            this.dgvNumericOptions.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvNumericOptions_CellEndEdit);
            this.dgvNumericOptions.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.OnEditingControlShowing);
            this.dgvNumericOptions.KeyUp += new System.Windows.Forms.KeyEventHandler(this.dgvNumericOptions_KeyUp);
            // 
            // dgvDateOptions
            // 
            this.dgvDateOptions.AllowUserToAddRows = false;
            this.dgvDateOptions.AllowUserToDeleteRows = false;
            this.dgvDateOptions.AllowUserToResizeColumns = false;
            this.dgvDateOptions.AllowUserToResizeRows = false;
            this.dgvDateOptions.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgvDateOptions.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvDateOptions.Location = new System.Drawing.Point(139, 27);
            this.dgvDateOptions.Name = "dgvDateOptions";
            this.dgvDateOptions.RowHeadersVisible = false;
            this.dgvDateOptions.Size = new System.Drawing.Size(388, 210);
            this.dgvDateOptions.TabIndex = 47;
            this.dgvDateOptions.Visible = false;
            this.dgvDateOptions.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvDateOptions_CellEndEdit);
            // 
            // frmCellFormat
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(538, 359);
            this.Controls.Add(this.dgvDateOptions);
            this.Controls.Add(this.dgvNumericOptions);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.grbSample);
            this.Controls.Add(this.lblCategory);
            this.Controls.Add(this.lstCategory);
            this.Name = "frmCellFormat";
            this.Text = "Cell Format";
            this.Shown += new System.EventHandler(this.frmCellFormat_Shown);
            this.Resize += new System.EventHandler(this.frmCellFormat_Resize);
            this.grbSample.ResumeLayout(false);
            this.grbSample.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvNumericOptions)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvDateOptions)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ListBox lstCategory;
        private System.Windows.Forms.Label lblCategory;
        private System.Windows.Forms.GroupBox grbSample;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.DataGridView dgvNumericOptions;
        private System.Windows.Forms.DataGridView dgvDateOptions;
        private System.Windows.Forms.TextBox txtNegative;
        private System.Windows.Forms.TextBox txtPositive;
        private System.Windows.Forms.TextBox txtZero;
    }
}
