/*
 * Sends a message about the active Excel cell to a Teams channel's e-mail address, or in "Save"
 * mode only stores that address. The constructor loads the saved address and fills in the subject
 * and text from the active cell. Setting messageBox afterwards switches the buttons, caption and
 * visible fields. On OK the channel is checked and saved first. In send mode the handler then
 * checks the message and calls SendEmail, and the dialog closes only when dFGlobals.dFMessage
 * comes back empty.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;

namespace pelroNix
{
    /// <summary>
    /// Posts a message about the active cell to a Teams channel through the channel's e-mail
    /// address (sent by the server's SendEmail). With messageBox "Save" the dialog only edits and
    /// saves the channel address in the user settings.
    /// </summary>
    public class frmTeamsMessage : Form
    {
        private const string ChannelSetting = "teamschannel";

        private string sMode = "Send";

        private Label lblChannel;
        private TextBox txtChannel;
        private Label lblSubject;
        private TextBox txtSubject;
        private Label lblMessage;
        private TextBox txtMessage;
        private Button btnOK;
        private Button btnCancel;

        public frmTeamsMessage()
        {
            InitializeComponent();

            txtChannel.Text = dFGlobals.XMLConfig.DFReadSetting(ChannelSetting, "");

            try
            {
                Excel.Range oCell = Helpers.AddinHost.Addin.Application.ActiveCell;
                if (oCell != null)
                {
                    Excel.Worksheet oSheet = oCell.Worksheet;
                    // The two false arguments give a relative address without $ signs, so workbook
                    // "Book1.xlsx", sheet "Data" and cell B3 give "Book1.xlsx - Data!B3".
                    txtSubject.Text = Helpers.AddinHost.Addin.Application.ActiveWorkbook.Name + " - " + oSheet.Name + "!" + oCell.get_Address(false, false, Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing);
                    // Text is the cell's displayed, formatted value, not its underlying value.
                    txtMessage.Text = Convert.ToString(oCell.Text);
                }
            }
            catch (Exception)
            {
                // No workbook is open, so there is no cell to refer to.
            }
        }

        /// <summary>
        /// "Save" opens the dialog as the channel setting; anything else sends a message.
        /// </summary>
        public string messageBox
        {
            get { return sMode; }
            set
            {
                // A null value falls back to "Send". The check is case-sensitive, so only exactly
                // "Save" hides the message fields; "save" still sends.
                sMode = value ?? "Send";
                bool bSave = sMode == "Save";
                btnOK.Text = bSave ? "Save" : "Send";
                this.Text = bSave ? "Teams Settings" : "Teams Message";
                lblSubject.Visible = !bSave;
                txtSubject.Visible = !bSave;
                lblMessage.Visible = !bSave;
                txtMessage.Visible = !bSave;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            string sChannel = txtChannel.Text.Trim();
            if (sChannel == "")
            {
                MessageBox.Show("Enter the e-mail address of the Teams channel!", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The address is saved before the mode is checked, so it is kept even when the message
            // turns out empty or the send fails.
            dFGlobals.XMLConfig.DFWriteSetting(ChannelSetting, sChannel);

            if (sMode != "Save")
            {
                if (txtMessage.Text.Trim() == "")
                {
                    MessageBox.Show("Enter a message!", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                Cursor.Current = Cursors.WaitCursor;
                // The trimmed channel is used as the recipient, while the subject and message are
                // sent as typed, untrimmed.
                dFWSActions.SendEmail(dFGlobals.dFConnection.UserId, sChannel, txtSubject.Text, txtMessage.Text, "", "");
                Cursor.Current = Cursors.Default;
                // SendEmail has already shown a failure; the dialog stays open to try again.
                if (dFGlobals.dFMessage != "")
                {
                    return;
                }
            }

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void InitializeComponent()
        {
            this.lblChannel = new Label();
            this.txtChannel = new TextBox();
            this.lblSubject = new Label();
            this.txtSubject = new TextBox();
            this.lblMessage = new Label();
            this.txtMessage = new TextBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // lblChannel
            // 
            this.lblChannel.AutoSize = true;
            this.lblChannel.Location = new Point(12, 15);
            this.lblChannel.Name = "lblChannel";
            this.lblChannel.TabIndex = 0;
            this.lblChannel.Text = "Channel e-mail";
            // 
            // txtChannel
            // 
            this.txtChannel.Location = new Point(100, 12);
            this.txtChannel.Name = "txtChannel";
            this.txtChannel.Size = new Size(372, 20);
            this.txtChannel.TabIndex = 1;
            // 
            // lblSubject
            // 
            this.lblSubject.AutoSize = true;
            this.lblSubject.Location = new Point(12, 41);
            this.lblSubject.Name = "lblSubject";
            this.lblSubject.TabIndex = 2;
            this.lblSubject.Text = "Subject";
            // 
            // txtSubject
            // 
            this.txtSubject.Location = new Point(100, 38);
            this.txtSubject.Name = "txtSubject";
            this.txtSubject.Size = new Size(372, 20);
            this.txtSubject.TabIndex = 3;
            // 
            // lblMessage
            // 
            this.lblMessage.AutoSize = true;
            this.lblMessage.Location = new Point(12, 67);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.TabIndex = 4;
            this.lblMessage.Text = "Message";
            // 
            // txtMessage
            // 
            this.txtMessage.Location = new Point(100, 64);
            this.txtMessage.Multiline = true;
            this.txtMessage.Name = "txtMessage";
            this.txtMessage.ScrollBars = ScrollBars.Vertical;
            this.txtMessage.Size = new Size(372, 120);
            this.txtMessage.TabIndex = 5;
            // 
            // btnOK
            // 
            this.btnOK.Location = new Point(316, 194);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 6;
            this.btnOK.Text = "Send";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(397, 194);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // frmTeamsMessage
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(484, 229);
            this.Controls.Add(this.lblChannel);
            this.Controls.Add(this.txtChannel);
            this.Controls.Add(this.lblSubject);
            this.Controls.Add(this.txtSubject);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.txtMessage);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmTeamsMessage";
            this.ShowInTaskbar = false;
            this.Text = "Teams Message";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
