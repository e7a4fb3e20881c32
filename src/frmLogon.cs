/*
 * Runs a logon dialog that lists the servers saved in the XML configuration and offers four
 * authentication modes. On OK it normalises the URL, copies server, user, password and mode into
 * the shared dFGlobals.dFConnection, and calls LogonGetLibraries. An empty result disconnects and
 * keeps the dialog open. Otherwise it hands the libraries to the start form, adds or updates the
 * server entry, records the current application and last server, and saves the configuration.
 * AutoLogin does the same configuration bookkeeping without the form, for a logon reply obtained
 * by the caller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Security.Principal;

namespace pelroNix
{
    public class frmLogon : Form
    {

        /// <summary>
        /// Saved server rows, read once in the constructor; lookups use Rows.Find with the URL
        /// text, so they depend on the table's primary key.
        /// </summary>
        private DataTable dsServers;

        // Controls manage dynamic screen size
        private float fFormHeight;
        /// <summary>
        /// Scale factors written by ChangeSize through its out parameters; frmLogon_Shown treats a
        /// width factor still at 1 as no change.
        /// </summary>
        private float fFormWidth = 1;
        private float fFormHeightPct = 1;

        // Default User Name - get from computer
        private string sDFUser = WindowsIdentity.GetCurrent().Name.ToLower();

        // Minimum form size
        private int frmMinWidth = 254;
        private int frmMinHeight = 624;

        private IContainer components;
        private Label lblServerURL;
        private Label lblUserId;
        private TextBox txtUserId;
        private Label lblPassword;
        private TextBox txtPassword;
        private Button btnOK;
        private Button btnCancel;
        private PictureBox picLogo;
        private ComboBox cboServerURL;
        private Button btnRemoveURL;
        private Label lblAuthentication;
        private ComboBox cboAuthentication;

        /// <summary>
        /// Runs InitializeComponent first, so the CenterToScreen call below overrides the border,
        /// caption and start position set there.
        /// </summary>
        public frmLogon()
        {
            InitializeComponent();

            // Configure form
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.AcceptButton = this.btnOK;
            this.CenterToScreen(this, true, FormBorderStyle.Fixed3D, "Login");

            // Read XMLCOnfig for serverurl parameters
            dsServers = XMLHandling.GetServers(dFGlobals.XMLConfig);

            // Populate controls
            this.cboServerURL.ValueMember = "Value";
            this.cboServerURL.DisplayMember = "Text";

            string sVal;
            // Each row's url is both the item value and its text, so btnRemove_Click can delete
            // the entry by cbi.Value.
            foreach (DataRow dtRow in dsServers.Rows) // 'Loop thru the rows
            {
                sVal = dtRow["url"].ToString();
                this.cboServerURL.Items.Add(new ComboBoxItem(sVal, sVal));
            }

            // Setup authenication options - add as required.  NOTE - any changes need to also be made in SQLHandling and UserData.cs
            cboAuthentication.DropDownStyle = ComboBoxStyle.DropDownList;
            // Owner drawing hands item painting to dFGlobals.Combobox_DrawItem.
            cboAuthentication.DrawMode = DrawMode.OwnerDrawFixed;
            cboAuthentication.DrawItem += dFGlobals.Combobox_DrawItem;
            // The first argument is the value that handlers and the saved configuration compare
            // against, such as "WindowsNoPassword"; the second is the text shown in the list.
            int iIntegrated = this.cboAuthentication.Items.Add(new ComboBoxItem("Windows", "Windows Authentication"));
            int iIntegratedNp = this.cboAuthentication.Items.Add(new ComboBoxItem("WindowsNoPassword", "Windows Authentication - No Password"));
            int iAADP = this.cboAuthentication.Items.Add(new ComboBoxItem("AAD", "Azure Active Directory - Password"));
            int iAAD = this.cboAuthentication.Items.Add(new ComboBoxItem("AADU", "Azure Active Directory"));
            this.cboAuthentication.ValueMember = "Value";
            this.cboAuthentication.DisplayMember = "Text";

            // Selecting a found item raises SelectedValueChanged, which fills the user id and mode
            // from the saved row; FindStringExact returns -1 for an unlisted URL, leaving the
            // index unchanged, so the branch below fills them instead.
            this.cboServerURL.SelectedIndex = this.cboServerURL.FindStringExact(dFGlobals.dFConnection.Server);
            // When the last server is not in the saved list, its URL is still shown as typed text
            // and the user and sign-in fall back to the machine account and "Windows".
            if (this.cboServerURL.SelectedIndex == -1)
            {
                // Or default to last URL logged in with
                this.cboServerURL.Text = dFGlobals.dFConnection.Server;
                this.txtUserId.Text = sDFUser;
                this.cboAuthentication.SelectedIndex = dFUtility.GetItemIndexByValue(this.cboAuthentication, "Windows");
            }
        }

        /// <summary>
        /// Logs on without the form, with the reply of the logon call made for the saved server:
        /// the connection is marked connected and the server is remembered as the last one used.
        /// </summary>
        public static void AutoLogin(DataTable dtLogon)
        {
            dFWSActions.SetCommonConnectionAndServerSettings(dtLogon);
            // When the reply did not leave the connection connected, nothing is written to the
            // configuration.
            if (!dFGlobals.dFConnection.isConnected)
            {
                return;
            }

            DataTable dtServers = XMLHandling.GetServers(dFGlobals.XMLConfig);
            // For a known server, the stored application is used only when none is current yet,
            // whereas btnOK_Click takes it whenever the row is found.
            DataRow dr = dtServers.Rows.Find(dFGlobals.dFConnection.Server);
            if (dr == null)
            {
                XMLHandling.NewServer(dFGlobals.XMLConfig, dFGlobals.dFConnection.Server, dFGlobals.dFConnection);
            }
            else if (dFGlobals.dFCurrentApplication == "")
            {
                dFGlobals.dFCurrentApplication = dr["application"].ToString();
            }
            dFGlobals.XMLConfig.DFWriteSetting("serverurl", dFGlobals.dFConnection.Server);
            dFGlobals.XMLConfig.Save();
        }

        // Applies the dialog frame and the caption "title | product", centred on the screen.
        private void CenterToScreen(Form oForm, bool bCenter, FormBorderStyle eBorderStyle, string sTitle)
        {
            oForm.FormBorderStyle = eBorderStyle;
            oForm.Text = sTitle + " | " + dFGlobals.ProductLabel;
            // With bCenter false the start position stays as the designer set it.
            if (bCenter)
            {
                oForm.StartPosition = FormStartPosition.CenterScreen;
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Resets the shared connection before closing, so the caller sees it disconnected;
            // Escape also lands here because this button is the form's CancelButton.
            dFGlobals.dFConnection.Disconnect();
            this.Close();
        }


        // Click OK - update config file and return to ZallaNor+.cs
        private void btnOK_Click(object sender, EventArgs e)
        {
            // Validate URL
            string sURL = this.cboServerURL.Text.Trim().ToLower();
            if (sURL == "" || sURL == "http://" || sURL == "https://")
            {
                MessageBox.Show("Please enter the Server URL!", this.Text);
                return;
            }

            // Add http:// if there isn't an http on the server URL for both raw and web api tasks
            string sTemp = sURL.PadRight(8, ' ');
            if (sTemp.Substring(0, 7) != "http://")
                if (sTemp.Substring(0, 8) != "https://")
                    sURL = "http://" + sURL;

            // Remove any trailing slashes
            if (sURL.Substring(sURL.Length - 1, 1) == "/" || sURL.Substring(sURL.Length - 1, 1) == @"\")
                sURL = sURL.Substring(0, sURL.Length - 1);

            // Pick up user and password before resetting combobox
            string sPwd = this.txtPassword.Text;
            string sUser = this.txtUserId.Text;

            // Clean up combobox on form
            this.cboServerURL.Text = sURL;
            // Restores the values captured above, because changing the combobox text can select a
            // saved item whose SelectedValueChanged handler overwrites the user id and blanks the
            // password.
            this.txtUserId.Text = sUser;
            if (sPwd != "")
                this.txtPassword.Text = sPwd;

            // Get AuthChallenge ServerURL, UserId & Password
            string sAuthentication = ((ComboBoxItem)this.cboAuthentication.SelectedItem).Value.ToString();
            // AuthChallenge keeps the full choice, while Authentication collapses it:
            // "WindowsNoPassword" becomes "Windows" and "AADU" becomes "AAD".
            dFGlobals.AuthChallenge = sAuthentication;
            dFGlobals.dFConnection.Server = this.cboServerURL.Text;
            dFGlobals.dFConnection.UserId = txtUserId.Text;
            dFGlobals.dFConnection.Password = this.txtPassword.Text;
            dFGlobals.dFConnection.Authentication = sAuthentication.StartsWith("AAD") ? "AAD" : "Windows";
            // A Windows choice blanks the AAD instance and client id an earlier AAD sign-in left;
            // an AAD choice keeps "AAD", and the logon call's discovery fills them again.
            if (dFGlobals.dFConnection.Authentication != "AAD")
            {
                dFGlobals.dFConnection.Authentication = "Windows";
                dFGlobals.dFConnection.AADInstance = "";
                dFGlobals.dFConnection.ClientId = "";
            }


            // The wait cursor covers the blocking logon call and is reset on both the failure and
            // the success path.
            Cursor.Current = Cursors.WaitCursor;

            // Validate URL and login details
            DataTable dt = dFGlobals.oApp.DL.LogonGetLibraries(true);

            // Failed to connect - but there seems to be no errors returned which indicates access issue
            if (dt.Rows.Count == 0)
            {
                // An empty table counts as failure: the connection is reset and the dialog stays
                // open, and the generic warning appears only when dFGlobals.dFMessage is empty.
                dFGlobals.dFConnection.Disconnect();
                Cursor.Current = Cursors.Default;
                if (dFGlobals.dFMessage == "")
                {
                    MessageBox.Show("You do not have access to the zallaNor application.\r\nPlease contact your system Administrator.", "zallaNor", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                return;
            }

            // Save library dt for main screen
            dFGlobals.oApp.PL.frmStart.dtLibraries = dt;

            // update XMLConfig - new entry (or clear password if needed)
            if ((ComboBoxItem)cboServerURL.SelectedItem == null)
            {
                // SelectedItem is null when the URL was typed rather than matched to a list item,
                // so a new entry is written; otherwise ChangeServer updates the matching url entry
                // with the mode, the fully qualified user id and the full name of this method's
                // class.
                XMLHandling.NewServer(dFGlobals.XMLConfig, this.cboServerURL.Text, dFGlobals.dFConnection);
            }
            else
            {
                // update existing entry
                XMLHandling.ChangeServer(dFGlobals.XMLConfig, "url", this.cboServerURL.Text, sAuthentication, dFGlobals.dFConnection.FullyQualifiedUserId, MethodBase.GetCurrentMethod().ReflectedType.FullName);
            }

            // Update default application
            DataRow dr = dsServers.Rows.Find(cboServerURL.Text);
            // When the URL matches a row of the table read in the constructor, its application
            // becomes current; otherwise the current application is left unchanged.
            if (dr != null)
            {
                dFGlobals.dFCurrentApplication = dr["application"].ToString();
            }

            // Update last server (use this to drive login on loading)
            dFGlobals.XMLConfig.DFWriteSetting("serverurl", this.cboServerURL.Text);


            // Write new XMLHandling file
            dFGlobals.XMLConfig.Save();

            // The form closes only on this success path.
            Cursor.Current = Cursors.Default;
            this.Close();
        }

        // Remove URL and Authentication from the Drop Down box
        private void btnRemove_Click(object sender, EventArgs e)
        {
            // SelectedItem is null when the text was typed rather than chosen, and then only the
            // fields are reset.
            ComboBoxItem cbi = (ComboBoxItem)this.cboServerURL.SelectedItem;

            // Remove from the XML config file
            if (cbi != null)
            {
                XMLHandling.DeleteServer(dFGlobals.XMLConfig, cbi.Value);
                this.cboServerURL.Items.Remove(cbi);
            }

            // Clear form
            this.cboServerURL.Text = "";
            this.txtUserId.Text = sDFUser;
            this.txtPassword.Text = "";
        }

        // Validate entered URL against XML list - update UserId and Authentication
        private void cboServerURL_SelectedValueChanged(object sender, EventArgs e)
        {
            // Runs on each selection change; a saved URL restores its user id and mode, any other
            // falls back to the machine account and "Windows", and the password is cleared either
            // way.
            DataRow dr = dsServers.Rows.Find(cboServerURL.Text);
            if (dr != null)
            {
                txtUserId.Text = dr["userid"].ToString();
                // The saved authentication is the item value ("Windows", "AAD", ...).
                this.cboAuthentication.SelectedIndex = dFUtility.GetItemIndexByValue(this.cboAuthentication, dr["authentication"].ToString());
            }
            else
            {
                txtUserId.Text = sDFUser;
                this.cboAuthentication.SelectedIndex = dFUtility.GetItemIndexByValue(this.cboAuthentication, "Windows");
            }
            this.txtPassword.Text = "";
        }



        // Control the prompts given on authentication
        private void cboAuthentication_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The two modes without a password hide and blank the password box and lock the user
            // id; only "WindowsNoPassword" forces the machine account, so "AADU" keeps whatever
            // user id is already shown.
            var authChallenge = ((ComboBoxItem)this.cboAuthentication.SelectedItem).Value.ToString();

            if (authChallenge == "WindowsNoPassword" || authChallenge == "AADU")
            {
                lblPassword.Visible = false;
                txtPassword.Visible = false;
                txtPassword.Text = "";

                if (authChallenge == "WindowsNoPassword")
                {
                    this.txtUserId.Text = this.sDFUser;
                }
                txtUserId.Enabled = false;
            }
            else
            {
                // Any other mode shows the password box again and unlocks the user id without
                // changing its text.
                lblPassword.Visible = true;
                txtPassword.Visible = true;
                txtUserId.Enabled = true;
            }
        }

        // Resize event for form - change control locations to suit, if 
        private void frmLogon_Resize(object sender, System.EventArgs e)
        {
            ChangeSize();
        }
        private void ChangeSize()
        {
            // fFormHeight acts as a done flag: the first Resize or Shown call passes the minimum
            // sizes, and once a nonzero height comes back, later calls do nothing.
            if (this.fFormHeight == 0)
            {
                dFGlobals.oApp.UL.ChangeFormSize(this, frmMinHeight, frmMinWidth, out this.fFormHeight, out fFormHeightPct, out fFormWidth);
            }
        }


        // Set controls to match new screen size
        private void frmLogon_Shown(object sender, System.EventArgs e)
        {
            ChangeSize();

            // Only change if application changed the controls
            if (fFormWidth != 1)
            {
                // The remove button and logo are scaled with the same width factor the form
                // received.
                dFGlobals.oApp.UL.ChangeControlSize(btnRemoveURL, fFormWidth);
                dFGlobals.oApp.UL.ChangeControlSize(picLogo, fFormWidth);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Besides layout, this wires every event handler the form uses: OK, Cancel, remove, server
        /// selection, mode change, Shown and Resize.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblServerURL = new System.Windows.Forms.Label();
            this.lblUserId = new System.Windows.Forms.Label();
            this.txtUserId = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.picLogo = new System.Windows.Forms.PictureBox();
            this.cboServerURL = new System.Windows.Forms.ComboBox();
            this.btnRemoveURL = new System.Windows.Forms.Button();
            this.lblAuthentication = new System.Windows.Forms.Label();
            this.cboAuthentication = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.picLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // lblServerURL
            // 
            this.lblServerURL.AutoSize = true;
            this.lblServerURL.Location = new System.Drawing.Point(196, 33);
            this.lblServerURL.Name = "lblServerURL";
            this.lblServerURL.Size = new System.Drawing.Size(239, 13);
            this.lblServerURL.TabIndex = 0;
            this.lblServerURL.Text = "Enter the URL you use to connect to your server:";
            // 
            // lblUserId
            // 
            this.lblUserId.AutoSize = true;
            this.lblUserId.Location = new System.Drawing.Point(196, 116);
            this.lblUserId.Name = "lblUserId";
            this.lblUserId.Size = new System.Drawing.Size(63, 13);
            this.lblUserId.TabIndex = 2;
            this.lblUserId.Text = "User Name:";
            // 
            // txtUserId
            // 
            this.txtUserId.Location = new System.Drawing.Point(283, 113);
            this.txtUserId.Name = "txtUserId";
            this.txtUserId.Size = new System.Drawing.Size(288, 20);
            this.txtUserId.TabIndex = 3;
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new System.Drawing.Point(196, 142);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(56, 13);
            this.lblPassword.TabIndex = 6;
            this.lblPassword.Text = "Password:";
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(283, 139);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(288, 20);
            this.txtPassword.TabIndex = 4;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(415, 173);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 8;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.FlatAppearance.BorderSize = 0;
            this.btnCancel.Location = new System.Drawing.Point(496, 173);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // picLogo
            // 
            this.picLogo.ErrorImage = Helpers.ImageHolder.Picture;
            this.picLogo.Image = Helpers.LogoImageProvider.GetImage();
            this.picLogo.InitialImage = Helpers.LogoImageProvider.GetImage();
            this.picLogo.Location = new System.Drawing.Point(7, 9);
            this.picLogo.Name = "picLogo";
            this.picLogo.Size = new System.Drawing.Size(183, 183);
            this.picLogo.TabIndex = 10;
            this.picLogo.TabStop = false;
            // 
            // cboServerURL
            // 
            this.cboServerURL.FormattingEnabled = true;
            this.cboServerURL.Location = new System.Drawing.Point(200, 49);
            this.cboServerURL.Name = "cboServerURL";
            this.cboServerURL.Size = new System.Drawing.Size(372, 21);
            this.cboServerURL.TabIndex = 1;
            this.cboServerURL.SelectedValueChanged += new System.EventHandler(this.cboServerURL_SelectedValueChanged);
            // 
            // btnRemoveURL
            // 
            this.btnRemoveURL.Image = Properties.Resources.Delete_Row;
            this.btnRemoveURL.Location = new System.Drawing.Point(575, 48);
            this.btnRemoveURL.Name = "btnRemoveURL";
            this.btnRemoveURL.Size = new System.Drawing.Size(22, 22);
            this.btnRemoveURL.TabIndex = 11;
            this.btnRemoveURL.TabStop = false;
            this.btnRemoveURL.UseVisualStyleBackColor = true;
            this.btnRemoveURL.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // lblAuthentication
            // 
            this.lblAuthentication.AutoSize = true;
            this.lblAuthentication.Location = new System.Drawing.Point(196, 88);
            this.lblAuthentication.Name = "lblAuthentication";
            this.lblAuthentication.Size = new System.Drawing.Size(78, 13);
            this.lblAuthentication.TabIndex = 33;
            this.lblAuthentication.Text = "Authentication:";
            // 
            // cboAuthentication
            // 
            this.cboAuthentication.BackColor = System.Drawing.Color.White;
            this.cboAuthentication.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.cboAuthentication.FormattingEnabled = true;
            this.cboAuthentication.Location = new System.Drawing.Point(283, 86);
            this.cboAuthentication.Name = "cboAuthentication";
            this.cboAuthentication.Size = new System.Drawing.Size(288, 21);
            this.cboAuthentication.TabIndex = 2;
            this.cboAuthentication.SelectedIndexChanged += new System.EventHandler(this.cboAuthentication_SelectedIndexChanged);
            // 
            // frmLogon
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(604, 211);
            this.Controls.Add(this.lblAuthentication);
            this.Controls.Add(this.cboAuthentication);
            this.Controls.Add(this.btnRemoveURL);
            this.Controls.Add(this.cboServerURL);
            this.Controls.Add(this.picLogo);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.txtUserId);
            this.Controls.Add(this.lblUserId);
            this.Controls.Add(this.lblServerURL);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Name = "frmLogon";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Login |";
            this.Shown += new System.EventHandler(this.frmLogon_Shown);
            this.Resize += new System.EventHandler(this.frmLogon_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.picLogo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
