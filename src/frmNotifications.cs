/*
 * Shows a title and a message in a resizable dialog whose buttons and dialog results are set once
 * in the constructor from a MessageBoxButtons value. The caller reads which button was pressed
 * from the DialogResult that ShowDialog returns.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace pelroNix
{
    /// <summary>
    /// A message box for long texts: the message sits in a scrolling read-only box, with OK or
    /// Yes/No buttons.
    /// </summary>
    public class frmNotifications : Form
    {
        private TextBox txtMessage;
        private Button btnFirst;
        private Button btnSecond;

        public frmNotifications(string sTitle, string sMessage, MessageBoxButtons oButtons)
        {
            InitializeComponent();

            this.Text = sTitle;
            txtMessage.Text = sMessage;

            // Only YesNo gets two buttons. OKCancel, YesNoCancel and every other value fall to the
            // single OK branch.
            if (oButtons == MessageBoxButtons.YesNo)
            {
                btnFirst.Text = "Yes";
                btnFirst.DialogResult = DialogResult.Yes;
                btnSecond.Text = "No";
                btnSecond.DialogResult = DialogResult.No;
                this.AcceptButton = btnFirst;
                this.CancelButton = btnSecond;
            }
            else
            {
                btnFirst.Visible = false;
                btnSecond.Text = "OK";
                btnSecond.DialogResult = DialogResult.OK;
                // With one button, Enter and Esc both press OK, so the dialog returns OK however
                // it is dismissed by keyboard.
                this.AcceptButton = btnSecond;
                this.CancelButton = btnSecond;
            }
        }

        private void frmNotifications_Shown(object sender, EventArgs e)
        {
            // Clears the selection when the dialog first appears, so the message is not shown
            // highlighted when the read-only box, first in tab order, takes focus.
            txtMessage.SelectionLength = 0;
        }

        private void InitializeComponent()
        {
            this.txtMessage = new TextBox();
            this.btnFirst = new Button();
            this.btnSecond = new Button();
            this.SuspendLayout();
            // 
            // txtMessage
            // 
            this.txtMessage.Anchor = (((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right);
            this.txtMessage.BackColor = SystemColors.Window;
            this.txtMessage.Location = new Point(12, 12);
            this.txtMessage.Multiline = true;
            this.txtMessage.Name = "txtMessage";
            this.txtMessage.ReadOnly = true;
            this.txtMessage.ScrollBars = ScrollBars.Both;
            this.txtMessage.Size = new Size(460, 260);
            this.txtMessage.TabIndex = 0;
            this.txtMessage.WordWrap = false;
            // 
            // btnFirst
            // 
            this.btnFirst.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            this.btnFirst.Location = new Point(316, 282);
            this.btnFirst.Name = "btnFirst";
            this.btnFirst.Size = new Size(75, 23);
            this.btnFirst.TabIndex = 1;
            this.btnFirst.UseVisualStyleBackColor = true;
            // 
            // btnSecond
            // 
            this.btnSecond.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            this.btnSecond.Location = new Point(397, 282);
            this.btnSecond.Name = "btnSecond";
            this.btnSecond.Size = new Size(75, 23);
            this.btnSecond.TabIndex = 2;
            this.btnSecond.UseVisualStyleBackColor = true;
            // 
            // frmNotifications
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(484, 317);
            this.Controls.Add(this.txtMessage);
            this.Controls.Add(this.btnFirst);
            this.Controls.Add(this.btnSecond);
            this.MinimizeBox = false;
            this.MinimumSize = new Size(300, 200);
            this.Name = "frmNotifications";
            this.ShowInTaskbar = false;
            this.Shown += new EventHandler(this.frmNotifications_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
