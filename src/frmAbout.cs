/*
 * Shows a fixed dialog with the product label, the executing assembly's version and, when a
 * connection exists and reports itself connected, its server and user id.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace pelroNix
{
    /// <summary>
    /// About box: product, add-in version and the current connection.
    /// </summary>
    public class frmAbout : Form
    {
        private Label lblProduct;
        private Label lblVersion;
        private Label lblServer;
        private Label lblUser;
        private Button btnOK;

        public frmAbout()
        {
            InitializeComponent();

            lblProduct.Text = dFGlobals.ProductLabel;
            lblVersion.Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version.ToString();

            // The null check comes before isConnected so the dialog still opens when no connection
            // exists; the user label is then blanked.
            if (dFGlobals.dFConnection != null && dFGlobals.dFConnection.isConnected)
            {
                lblServer.Text = "Server: " + dFGlobals.dFConnection.Server;
                lblUser.Text = "User: " + dFGlobals.dFConnection.UserId;
            }
            else
            {
                lblServer.Text = "Not connected";
                lblUser.Text = "";
            }
        }

        private void InitializeComponent()
        {
            this.lblProduct = new Label();
            this.lblVersion = new Label();
            this.lblServer = new Label();
            this.lblUser = new Label();
            this.btnOK = new Button();
            this.SuspendLayout();
            // 
            // lblProduct
            // 
            this.lblProduct.AutoSize = true;
            this.lblProduct.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblProduct.Location = new Point(12, 12);
            this.lblProduct.Name = "lblProduct";
            this.lblProduct.TabIndex = 0;
            // 
            // lblVersion
            // 
            this.lblVersion.AutoSize = true;
            this.lblVersion.Location = new Point(14, 48);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.TabIndex = 1;
            // 
            // lblServer
            // 
            this.lblServer.AutoSize = true;
            this.lblServer.Location = new Point(14, 70);
            this.lblServer.Name = "lblServer";
            this.lblServer.TabIndex = 2;
            // 
            // lblUser
            // 
            this.lblUser.AutoSize = true;
            this.lblUser.Location = new Point(14, 92);
            this.lblUser.Name = "lblUser";
            this.lblUser.TabIndex = 3;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(247, 120);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // frmAbout
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnOK;
            this.ClientSize = new Size(334, 155);
            this.Controls.Add(this.lblProduct);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.lblServer);
            this.Controls.Add(this.lblUser);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAbout";
            this.ShowInTaskbar = false;
            this.Text = "About";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
