/*
 * Asks for one line of text. setProperties sets the title, prompt and starting text, and each
 * showing refills the box from NewValue and selects it. OK rejects blank input and stores the
 * trimmed text, while Cancel leaves NewValue as it was.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace pelroNix
{
    /// <summary>
    /// Asks for one text value. OldValue is the value passed in, NewValue the trimmed text
    /// entered; the caller may show the dialog again to ask for another value.
    /// </summary>
    public class frmInputBox : Form
    {
        public string OldValue = "";
        public string NewValue = "";
        private string sFieldName = "";

        private Label lblPrompt;
        private TextBox txtValue;
        private Button btnOK;
        private Button btnCancel;

        public frmInputBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// sFieldName names the value in the message shown when it is left empty; iMaxLength
        /// limits the text length (0 for no limit).
        /// </summary>
        public void setProperties(string sTitle, string sPrompt, string sOldValue, string sFieldName, int iMaxLength)
        {
            this.Text = sTitle;
            lblPrompt.Text = sPrompt;
            this.sFieldName = sFieldName;
            OldValue = sOldValue ?? "";
            // NewValue starts as OldValue, so cancelling the first showing still yields the old
            // value.
            NewValue = OldValue;
            // Zero or a negative number means no limit and falls back to 32767.
            txtValue.MaxLength = iMaxLength > 0 ? iMaxLength : 32767;
            txtValue.Text = OldValue;
        }

        private void frmInputBox_Shown(object sender, EventArgs e)
        {
            // The box is refilled from NewValue rather than OldValue, so a dialog shown again
            // offers the last accepted text.
            txtValue.Text = NewValue;
            txtValue.SelectAll();
            txtValue.Focus();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Text made only of spaces counts as empty; Enter also reaches this check through
            // AcceptButton.
            if (txtValue.Text.Trim() == "")
            {
                MessageBox.Show(sFieldName + " cannot be empty!", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            NewValue = txtValue.Text.Trim();
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void InitializeComponent()
        {
            this.lblPrompt = new Label();
            this.txtValue = new TextBox();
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
            // txtValue
            // 
            this.txtValue.Location = new Point(15, 32);
            this.txtValue.Name = "txtValue";
            this.txtValue.Size = new Size(317, 20);
            this.txtValue.TabIndex = 1;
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
            // frmInputBox
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(344, 99);
            this.Controls.Add(this.lblPrompt);
            this.Controls.Add(this.txtValue);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmInputBox";
            this.ShowInTaskbar = false;
            this.Shown += new EventHandler(this.frmInputBox_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
