/*
 * Lets the user pick a sort column and direction and keeps the result in SortOption as
 * "Ascending:3" or "Descending:3". SetValue must run before the dialog is shown: it fills the
 * otherwise empty list with "<None>" and the designer's columns, then reads the stored value back
 * into the controls. The OK handler builds the string again from the controls, and Cancel closes
 * the dialog without changing what SetValue stored.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace pelroNix
{
    /// <summary>
    /// Edits a row section's sort option, stored as "order:columnID" (order Ascending or
    /// Descending); an empty string means no sort. SortOption keeps the value passed in unless
    /// OK is pressed.
    /// </summary>
    public class frmSortOptions : Form
    {
        public string SortOption = "";

        private Label lblColumn;
        private ComboBox cboColumn;
        private RadioButton rbAscending;
        private RadioButton rbDescending;
        private Button btnOK;
        private Button btnCancel;

        public frmSortOptions()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Lists the designer's column sections, then selects the column and order of sValue.
        /// </summary>
        public void SetValue(frmDesigner oDesigner, string sValue)
        {
            SortOption = sValue ?? "";

            cboColumn.Items.Clear();
            cboColumn.Items.Add(new ComboBoxItem("", "<None>"));
            if (oDesigner != null)
            {
                foreach (string sColumnID in oDesigner.GetColumnList())
                {
                    cboColumn.Items.Add(new ComboBoxItem(sColumnID, "Column " + sColumnID));
                }
            }
            cboColumn.ValueMember = "Value";
            cboColumn.DisplayMember = "Text";
            cboColumn.SelectedIndex = 0;

            rbAscending.Checked = true;

            // For "Descending:3" this gives ["Descending", "3"]. Any other shape, such as an empty
            // string or a value with a second colon, keeps <None> and Ascending. An unknown column
            // ID keeps <None> but still applies the order.
            string[] aParts = SortOption.Split(':');
            if (aParts.Length == 2)
            {
                rbDescending.Checked = aParts[0] == "Descending";
                for (int i = 0; i < cboColumn.Items.Count; i++)
                {
                    if (((ComboBoxItem)cboColumn.Items[i]).Value == aParts[1])
                    {
                        cboColumn.SelectedIndex = i;
                        break;
                    }
                }
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            string sColumnID = ((ComboBoxItem)cboColumn.SelectedItem).Value;

            // Choosing <None> clears the option whatever direction is checked; column "3" with
            // Descending gives "Descending:3".
            SortOption = sColumnID == "" ? "" : (rbDescending.Checked ? "Descending" : "Ascending") + ":" + sColumnID;

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void InitializeComponent()
        {
            this.lblColumn = new Label();
            this.cboColumn = new ComboBox();
            this.rbAscending = new RadioButton();
            this.rbDescending = new RadioButton();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // lblColumn
            // 
            this.lblColumn.AutoSize = true;
            this.lblColumn.Location = new Point(12, 15);
            this.lblColumn.Name = "lblColumn";
            this.lblColumn.TabIndex = 0;
            this.lblColumn.Text = "Sort by";
            // 
            // cboColumn
            // 
            this.cboColumn.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboColumn.FormattingEnabled = true;
            this.cboColumn.Location = new Point(70, 12);
            this.cboColumn.Name = "cboColumn";
            this.cboColumn.Size = new Size(200, 21);
            this.cboColumn.TabIndex = 1;
            // 
            // rbAscending
            // 
            this.rbAscending.AutoSize = true;
            this.rbAscending.Location = new Point(70, 42);
            this.rbAscending.Name = "rbAscending";
            this.rbAscending.TabIndex = 2;
            this.rbAscending.Text = "Ascending";
            // 
            // rbDescending
            // 
            this.rbDescending.AutoSize = true;
            this.rbDescending.Location = new Point(160, 42);
            this.rbDescending.Name = "rbDescending";
            this.rbDescending.TabIndex = 3;
            this.rbDescending.Text = "Descending";
            // 
            // btnOK
            // 
            this.btnOK.Location = new Point(114, 72);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(195, 72);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // frmSortOptions
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(284, 107);
            this.Controls.Add(this.lblColumn);
            this.Controls.Add(this.cboColumn);
            this.Controls.Add(this.rbAscending);
            this.Controls.Add(this.rbDescending);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSortOptions";
            this.ShowInTaskbar = false;
            this.Text = "Sort Options";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
