/*
 * Modal dialog that lists the keys of a string dictionary in a drop-down and, after OK, exposes
 * the chosen entry through SelectedValue. PopulateComboBox must be called before the dialog is
 * shown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace pelroNix
{
    /// <summary>
    /// Picks one key out of a name/value list. SelectedValue is the chosen key.
    /// </summary>
    public class frmComboBox : Form
    {
        private Label lblPrompt;
        private ComboBox cboItems;
        private Button btnOK;
        private Button btnCancel;

        public frmComboBox()
        {
            InitializeComponent();
        }

        public string SelectedValue
        {
            get
            {
                // Returns an empty string when nothing is selected, which happens only when the
                // list is empty.
                return cboItems.SelectedItem == null ? "" : ((ComboBoxItem)cboItems.SelectedItem).Value;
            }
        }

        /// <summary>
        /// Lists the keys of pairs; the first one is preselected.
        /// </summary>
        public void PopulateComboBox(string sTitle, string sPrompt, Dictionary<string, string> pairs)
        {
            this.Text = sTitle;
            lblPrompt.Text = sPrompt;

            cboItems.Items.Clear();
            foreach (KeyValuePair<string, string> pair in pairs)
            {
                // Both constructor arguments are the key, so the dictionary's values are not
                // passed in at all.
                cboItems.Items.Add(new ComboBoxItem(pair.Key, pair.Key));
            }
            cboItems.ValueMember = "Value";
            cboItems.DisplayMember = "Text";

            if (cboItems.Items.Count > 0)
            {
                cboItems.SelectedIndex = 0;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // With an empty list, OK does nothing. Cancel, which carries DialogResult.Cancel,
            // still closes the dialog.
            if (cboItems.SelectedItem == null)
            {
                return;
            }

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void InitializeComponent()
        {
            this.lblPrompt = new Label();
            this.cboItems = new ComboBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // lblPrompt
            // 
            this.lblPrompt.AutoSize = true;
            this.lblPrompt.Location = new Point(12, 12);
            this.lblPrompt.Name = "lblPrompt";
            this.lblPrompt.TabIndex = 0;
            // 
            // cboItems
            // 
            this.cboItems.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboItems.FormattingEnabled = true;
            this.cboItems.Location = new Point(15, 32);
            this.cboItems.Name = "cboItems";
            this.cboItems.Size = new Size(317, 21);
            this.cboItems.TabIndex = 1;
            // 
            // btnOK
            // 
            this.btnOK.Location = new Point(176, 64);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(257, 64);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // frmComboBox
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(344, 99);
            this.Controls.Add(this.lblPrompt);
            this.Controls.Add(this.cboItems);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmComboBox";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
