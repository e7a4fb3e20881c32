namespace pelroNix
{
	partial class frmManageList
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmManageList));
			this.txtList = new System.Windows.Forms.TextBox();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnShiftDown = new System.Windows.Forms.Button();
			this.btnShiftUp = new System.Windows.Forms.Button();
			this.lblDimension = new System.Windows.Forms.Label();
			this.txtDimension = new System.Windows.Forms.TextBox();
			this.cboHierarchy = new System.Windows.Forms.ComboBox();
			this.lblHierarchy = new System.Windows.Forms.Label();
			this.btnSelect = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// txtList
			// 
			this.txtList.AcceptsReturn = true;
			this.txtList.HideSelection = false;
			this.txtList.Location = new System.Drawing.Point(19, 58);
			this.txtList.Multiline = true;
			this.txtList.Name = "txtList";
			this.txtList.Size = new System.Drawing.Size(401, 242);
			this.txtList.TabIndex = 0;
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(223, 306);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 8;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(140, 306);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 7;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnShiftDown
			// 
			this.btnShiftDown.Image = new System.Drawing.Bitmap(16, 16);   // the arrow icons are not shipped: blank placeholders
			this.btnShiftDown.Location = new System.Drawing.Point(426, 157);
			this.btnShiftDown.Name = "btnShiftDown";
			this.btnShiftDown.Size = new System.Drawing.Size(24, 22);
			this.btnShiftDown.TabIndex = 52;
			this.btnShiftDown.UseVisualStyleBackColor = true;
			this.btnShiftDown.Click += new System.EventHandler(this.btnShiftDown_Click);
			// 
			// btnShiftUp
			// 
			this.btnShiftUp.Image = new System.Drawing.Bitmap(16, 16);
			this.btnShiftUp.Location = new System.Drawing.Point(426, 129);
			this.btnShiftUp.Name = "btnShiftUp";
			this.btnShiftUp.Size = new System.Drawing.Size(24, 22);
			this.btnShiftUp.TabIndex = 51;
			this.btnShiftUp.UseVisualStyleBackColor = true;
			this.btnShiftUp.Click += new System.EventHandler(this.btnShiftUp_Click);
			// 
			// lblDimension
			// 
			this.lblDimension.AutoSize = true;
			this.lblDimension.Location = new System.Drawing.Point(16, 10);
			this.lblDimension.Name = "lblDimension";
			this.lblDimension.Size = new System.Drawing.Size(59, 13);
			this.lblDimension.TabIndex = 53;
			this.lblDimension.Text = "Dimension:";
			// 
			// txtDimension
			// 
			this.txtDimension.Location = new System.Drawing.Point(84, 7);
			this.txtDimension.Name = "txtDimension";
			this.txtDimension.ReadOnly = true;
			this.txtDimension.Size = new System.Drawing.Size(238, 20);
			this.txtDimension.TabIndex = 54;
			// 
			// cboHierarchy
			// 
			this.cboHierarchy.BackColor = System.Drawing.Color.White;
			this.cboHierarchy.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cboHierarchy.FormattingEnabled = true;
			this.cboHierarchy.Location = new System.Drawing.Point(84, 31);
			this.cboHierarchy.Name = "cboHierarchy";
			this.cboHierarchy.Size = new System.Drawing.Size(238, 21);
			this.cboHierarchy.TabIndex = 55;
			// 
			// lblHierarchy
			// 
			this.lblHierarchy.AutoSize = true;
			this.lblHierarchy.Location = new System.Drawing.Point(16, 34);
			this.lblHierarchy.Name = "lblHierarchy";
			this.lblHierarchy.Size = new System.Drawing.Size(55, 13);
			this.lblHierarchy.TabIndex = 56;
			this.lblHierarchy.Text = "Hierarchy:";
			// 
			// btnSelect
			// 
			this.btnSelect.Location = new System.Drawing.Point(426, 100);
			this.btnSelect.Name = "btnSelect";
			this.btnSelect.Size = new System.Drawing.Size(24, 22);
			this.btnSelect.TabIndex = 57;
			this.btnSelect.Text = "...";
			this.btnSelect.UseVisualStyleBackColor = true;
			this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
			// 
			// frmManageList
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(462, 341);
			this.Controls.Add(this.btnSelect);
			this.Controls.Add(this.cboHierarchy);
			this.Controls.Add(this.lblHierarchy);
			this.Controls.Add(this.txtDimension);
			this.Controls.Add(this.lblDimension);
			this.Controls.Add(this.btnShiftDown);
			this.Controls.Add(this.btnShiftUp);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.txtList);
			this.Name = "frmManageList";
			this.Text = "Member List";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.TextBox txtList;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnShiftDown;
		private System.Windows.Forms.Button btnShiftUp;
		private System.Windows.Forms.Label lblDimension;
		private System.Windows.Forms.TextBox txtDimension;
		private System.Windows.Forms.ComboBox cboHierarchy;
		private System.Windows.Forms.Label lblHierarchy;
		private System.Windows.Forms.Button btnSelect;
	}
}
