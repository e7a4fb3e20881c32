namespace pelroNix
{
    partial class frmDataManager
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.GroupBox grbInstructions;
        private System.Windows.Forms.TextBox txtInstructions;
        private System.Windows.Forms.GroupBox grbOptionsExtract;
        private dFDimensionSelect dFDimensionSelector;
        private System.Windows.Forms.CheckBox chkSuppressZero;
        private System.Windows.Forms.GroupBox grbOptionsBR;
        private System.Windows.Forms.TextBox txtFind;
        private System.Windows.Forms.Button btnFind;
        private System.Windows.Forms.TreeView trvBR;
        private System.Windows.Forms.ImageList imlPropertyFilters;
        private System.Windows.Forms.CheckBox chkSumValues;
        private System.Windows.Forms.CheckBox chkUseSign;
        private System.Windows.Forms.ComboBox cboExtractType;
        private System.Windows.Forms.CheckBox chkProcessAutoRule;
        private System.Windows.Forms.Label lblTo;
        private System.Windows.Forms.DateTimePicker dtpTo;
        private System.Windows.Forms.DateTimePicker dtpFrom;
        private System.Windows.Forms.CheckBox chkRepeatRuleByTime;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmDataManager));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.grbInstructions = new System.Windows.Forms.GroupBox();
            this.chkRepeatRuleByTime = new System.Windows.Forms.CheckBox();
            this.chkProcessAutoRule = new System.Windows.Forms.CheckBox();
            this.txtInstructions = new System.Windows.Forms.TextBox();
            this.grbOptionsExtract = new System.Windows.Forms.GroupBox();
            this.lblTo = new System.Windows.Forms.Label();
            this.dtpTo = new System.Windows.Forms.DateTimePicker();
            this.dtpFrom = new System.Windows.Forms.DateTimePicker();
            this.cboExtractType = new System.Windows.Forms.ComboBox();
            this.chkUseSign = new System.Windows.Forms.CheckBox();
            this.chkSumValues = new System.Windows.Forms.CheckBox();
            this.chkSuppressZero = new System.Windows.Forms.CheckBox();
            this.grbOptionsBR = new System.Windows.Forms.GroupBox();
            this.trvBR = new System.Windows.Forms.TreeView();
            this.txtFind = new System.Windows.Forms.TextBox();
            this.btnFind = new System.Windows.Forms.Button();
            this.imlPropertyFilters = new System.Windows.Forms.ImageList(this.components);
            this.dFDimensionSelector = new dFDimensionSelect();
            this.grbInstructions.SuspendLayout();
            this.grbOptionsExtract.SuspendLayout();
            this.grbOptionsBR.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(666, 12);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 30;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(584, 12);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 29;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // grbInstructions
            // 
            this.grbInstructions.Controls.Add(this.chkRepeatRuleByTime);
            this.grbInstructions.Controls.Add(this.chkProcessAutoRule);
            this.grbInstructions.Controls.Add(this.txtInstructions);
            this.grbInstructions.Location = new System.Drawing.Point(276, 42);
            this.grbInstructions.Name = "grbInstructions";
            this.grbInstructions.Size = new System.Drawing.Size(466, 134);
            this.grbInstructions.TabIndex = 34;
            this.grbInstructions.TabStop = false;
            this.grbInstructions.Text = "Instructions";
            // 
            // chkRepeatRuleByTime
            // 
            this.chkRepeatRuleByTime.AutoSize = true;
            this.chkRepeatRuleByTime.Location = new System.Drawing.Point(12, 91);
            this.chkRepeatRuleByTime.Name = "chkRepeatRuleByTime";
            this.chkRepeatRuleByTime.Size = new System.Drawing.Size(127, 17);
            this.chkRepeatRuleByTime.TabIndex = 7;
            this.chkRepeatRuleByTime.Text = "Repeat Rule By Time";
            this.chkRepeatRuleByTime.UseVisualStyleBackColor = true;
            // 
            // chkProcessAutoRule
            // 
            this.chkProcessAutoRule.AutoSize = true;
            this.chkProcessAutoRule.Checked = true;
            this.chkProcessAutoRule.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkProcessAutoRule.Location = new System.Drawing.Point(12, 112);
            this.chkProcessAutoRule.Name = "chkProcessAutoRule";
            this.chkProcessAutoRule.Size = new System.Drawing.Size(139, 17);
            this.chkProcessAutoRule.TabIndex = 6;
            this.chkProcessAutoRule.Text = "Process Automatic Rule";
            this.chkProcessAutoRule.UseVisualStyleBackColor = true;
            // 
            // txtInstructions
            // 
            this.txtInstructions.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtInstructions.Location = new System.Drawing.Point(12, 19);
            this.txtInstructions.Multiline = true;
            this.txtInstructions.Name = "txtInstructions";
            this.txtInstructions.ReadOnly = true;
            this.txtInstructions.Size = new System.Drawing.Size(442, 66);
            this.txtInstructions.TabIndex = 1;
            this.txtInstructions.Text = "Select a rule and select the region of the database.";
            // 
            // grbOptionsExtract
            // 
            this.grbOptionsExtract.Controls.Add(this.lblTo);
            this.grbOptionsExtract.Controls.Add(this.dtpTo);
            this.grbOptionsExtract.Controls.Add(this.dtpFrom);
            this.grbOptionsExtract.Controls.Add(this.cboExtractType);
            this.grbOptionsExtract.Controls.Add(this.chkUseSign);
            this.grbOptionsExtract.Controls.Add(this.chkSumValues);
            this.grbOptionsExtract.Controls.Add(this.chkSuppressZero);
            this.grbOptionsExtract.Location = new System.Drawing.Point(4, 44);
            this.grbOptionsExtract.Name = "grbOptionsExtract";
            this.grbOptionsExtract.Size = new System.Drawing.Size(264, 132);
            this.grbOptionsExtract.TabIndex = 35;
            this.grbOptionsExtract.TabStop = false;
            this.grbOptionsExtract.Text = "Options";
            // 
            // lblTo
            // 
            this.lblTo.AutoSize = true;
            this.lblTo.Location = new System.Drawing.Point(124, 111);
            this.lblTo.Name = "lblTo";
            this.lblTo.Size = new System.Drawing.Size(16, 13);
            this.lblTo.TabIndex = 7;
            this.lblTo.Text = "to";
            this.lblTo.Visible = false;
            // 
            // dtpTo
            // 
            this.dtpTo.Checked = false;
            this.dtpTo.CustomFormat = "yyyy-MM-dd";
            this.dtpTo.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpTo.Location = new System.Drawing.Point(144, 108);
            this.dtpTo.Name = "dtpTo";
            this.dtpTo.ShowCheckBox = true;
            this.dtpTo.Size = new System.Drawing.Size(110, 20);
            this.dtpTo.TabIndex = 6;
            this.dtpTo.Visible = false;
            // 
            // dtpFrom
            // 
            this.dtpFrom.Checked = false;
            this.dtpFrom.CustomFormat = "yyyy-MM-dd";
            this.dtpFrom.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpFrom.Location = new System.Drawing.Point(10, 108);
            this.dtpFrom.Name = "dtpFrom";
            this.dtpFrom.ShowCheckBox = true;
            this.dtpFrom.Size = new System.Drawing.Size(110, 20);
            this.dtpFrom.TabIndex = 5;
            this.dtpFrom.Visible = false;
            // 
            // cboExtractType
            // 
            this.cboExtractType.FormattingEnabled = true;
            this.cboExtractType.Location = new System.Drawing.Point(12, 18);
            this.cboExtractType.Name = "cboExtractType";
            this.cboExtractType.Size = new System.Drawing.Size(208, 21);
            this.cboExtractType.TabIndex = 1;
            // 
            // chkUseSign
            // 
            this.chkUseSign.AutoSize = true;
            this.chkUseSign.Location = new System.Drawing.Point(12, 89);
            this.chkUseSign.Name = "chkUseSign";
            this.chkUseSign.Size = new System.Drawing.Size(126, 17);
            this.chkUseSign.TabIndex = 4;
            this.chkUseSign.Text = "Use Accounting Sign";
            this.chkUseSign.UseVisualStyleBackColor = true;
            // 
            // chkSumValues
            // 
            this.chkSumValues.AutoSize = true;
            this.chkSumValues.Location = new System.Drawing.Point(12, 66);
            this.chkSumValues.Name = "chkSumValues";
            this.chkSumValues.Size = new System.Drawing.Size(208, 17);
            this.chkSumValues.TabIndex = 3;
            this.chkSumValues.Text = "Sum Values - For same set of members";
            this.chkSumValues.UseVisualStyleBackColor = true;
            // 
            // chkSuppressZero
            // 
            this.chkSuppressZero.AutoSize = true;
            this.chkSuppressZero.Location = new System.Drawing.Point(12, 43);
            this.chkSuppressZero.Name = "chkSuppressZero";
            this.chkSuppressZero.Size = new System.Drawing.Size(138, 17);
            this.chkSuppressZero.TabIndex = 2;
            this.chkSuppressZero.Text = "Suppress Zero Records";
            this.chkSuppressZero.UseVisualStyleBackColor = true;
            // 
            // grbOptionsBR
            // 
            this.grbOptionsBR.Controls.Add(this.trvBR);
            this.grbOptionsBR.Controls.Add(this.txtFind);
            this.grbOptionsBR.Controls.Add(this.btnFind);
            this.grbOptionsBR.Location = new System.Drawing.Point(4, 8);
            this.grbOptionsBR.Name = "grbOptionsBR";
            this.grbOptionsBR.Size = new System.Drawing.Size(264, 168);
            this.grbOptionsBR.TabIndex = 40;
            this.grbOptionsBR.TabStop = false;
            this.grbOptionsBR.Text = "BusinessRules";
            // 
            // trvBR
            // 
            this.trvBR.Indent = 5;
            this.trvBR.LineColor = System.Drawing.Color.White;
            this.trvBR.Location = new System.Drawing.Point(3, 44);
            this.trvBR.Name = "treeViewBusinessRules";
            this.trvBR.Size = new System.Drawing.Size(258, 120);
            this.trvBR.StateImageList = this.imlPropertyFilters;
            this.trvBR.TabIndex = 40;
            this.trvBR.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.trvBR_BeforeSelect);
            this.trvBR.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewBusinessRules_AfterSelect);
            // 
            // txtFind
            // 
            this.txtFind.Location = new System.Drawing.Point(5, 17);
            this.txtFind.Name = "txtFind";
            this.txtFind.Size = new System.Drawing.Size(215, 20);
            this.txtFind.TabIndex = 44;
            // 
            // btnFind
            // 
            this.btnFind.Image = new System.Drawing.Bitmap(16, 16);   // the find icon is not shipped: a blank placeholder
            this.btnFind.Location = new System.Drawing.Point(224, 15);
            this.btnFind.Name = "btnFind";
            this.btnFind.Size = new System.Drawing.Size(33, 23);
            this.btnFind.TabIndex = 43;
            this.btnFind.UseVisualStyleBackColor = true;
            this.btnFind.Click += new System.EventHandler(this.btnFind_Click);
            // 
            // imlPropertyFilters
            // 
            this.imlPropertyFilters.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imlPropertyFilters.ImageSize = new System.Drawing.Size(11, 11);
            this.imlPropertyFilters.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // dFDimensionSelector
            // 
            this.dFDimensionSelector.Location = new System.Drawing.Point(3, 178);
            this.dFDimensionSelector.Name = "dFDimensionSelector";
            this.dFDimensionSelector.Size = new System.Drawing.Size(735, 445);
            this.dFDimensionSelector.TabIndex = 0;
            // 
            // frmDataManager
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(748, 639);
            this.Controls.Add(this.grbOptionsBR);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.grbInstructions);
            this.Controls.Add(this.dFDimensionSelector);
            this.Controls.Add(this.grbOptionsExtract);
            this.Name = "frmDataManager";
            this.Text = "Data Manager: ";
            this.Load += new System.EventHandler(this.frmDataManager_Load);
            this.Shown += new System.EventHandler(this.frmDataManager_Shown);
            this.Resize += new System.EventHandler(this.frmDataManager_Resize);
            this.grbInstructions.ResumeLayout(false);
            this.grbInstructions.PerformLayout();
            this.grbOptionsExtract.ResumeLayout(false);
            this.grbOptionsExtract.PerformLayout();
            this.grbOptionsBR.ResumeLayout(false);
            this.grbOptionsBR.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
