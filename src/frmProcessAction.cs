/*
 * Runs one named action modally on the UI thread while a marquee bar spins. Shown posts RunAction
 * through BeginInvoke, so the dialog is painted before the blocking call starts. Repaints and
 * Cancel clicks get through only when the action calls setDescription, which pumps messages.
 * Cancelling sets a flag and sends a request to dFGlobals. Once cancelling was requested, the
 * dialog ends with Cancel even if the action then runs to completion.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace pelroNix
{
    /// <summary>
    /// Progress dialog for a long action (REFRESHWS, REFRESHWBWS, EXTRACT). Once shown it runs
    /// dFGlobals.ProcessAction(Action) and closes itself; the action reports progress through
    /// setDescription, which also lets the Cancel button be clicked. Cancel runs
    /// dFGlobals.CancelAction(Action).
    /// </summary>
    public class frmProcessAction : Form
    {
        private string sAction = "";
        private bool bCancelled = false;

        private Label lblDescription;
        private ProgressBar pgbProgress;
        private Button btnCancel;

        public frmProcessAction()
        {
            InitializeComponent();
        }

        public string Action
        {
            get { return sAction; }
            set { sAction = value; }
        }

        public string Description
        {
            get { return lblDescription.Text; }
            set { lblDescription.Text = value; }
        }

        /// <summary>
        /// Shows the step under way; bAllowCancel enables the Cancel button for the step.
        /// </summary>
        public void setDescription(string sDescription, bool bAllowCancel)
        {
            lblDescription.Text = sDescription;
            // After Cancel has been clicked once, the button stays disabled whatever later steps
            // pass in bAllowCancel.
            btnCancel.Enabled = bAllowCancel && !bCancelled;
            lblDescription.Refresh();
            // Lets the dialog repaint and the Cancel click through while the action runs.
            Application.DoEvents();
        }

        private void frmProcessAction_Shown(object sender, EventArgs e)
        {
            // Queued rather than called directly, so Shown returns and the form finishes showing
            // before ProcessAction blocks the message loop.
            this.BeginInvoke(new MethodInvoker(RunAction));
        }

        private void RunAction()
        {
            try
            {
                dFGlobals.ProcessAction(sAction);
            }
            catch (Exception ex)
            {
                // Besides being shown, the error text is stored in dFGlobals.dFMessage.
                dFGlobals.dFMessage = ex.Message;
                MessageBox.Show(ex.Message, "Warning: " + dFGlobals.dFCurrentApplication, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            // Close is called only on a form that is still alive after the action returns.
            if (!this.IsDisposed)
            {
                this.DialogResult = bCancelled ? DialogResult.Cancel : DialogResult.OK;
                this.Close();
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (bCancelled)
            {
                return;
            }

            bCancelled = true;
            btnCancel.Enabled = false;
            lblDescription.Text = "Cancelling...";
            dFGlobals.CancelAction(sAction);
        }

        private void frmProcessAction_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The dialog closes itself when the action ends; closing it from the title bar
            // counts as Cancel.
            if (e.CloseReason == CloseReason.UserClosing && this.DialogResult == DialogResult.None)
            {
                // The close is refused and turned into a cancel request. The form then stays open
                // until RunAction closes it with a DialogResult set.
                e.Cancel = true;
                btnCancel_Click(sender, e);
            }
        }

        private void InitializeComponent()
        {
            this.lblDescription = new Label();
            this.pgbProgress = new ProgressBar();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // lblDescription
            // 
            this.lblDescription.Location = new Point(12, 12);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new Size(360, 30);
            this.lblDescription.TabIndex = 0;
            // 
            // pgbProgress
            // 
            this.pgbProgress.Location = new Point(15, 48);
            this.pgbProgress.MarqueeAnimationSpeed = 30;
            this.pgbProgress.Name = "pgbProgress";
            this.pgbProgress.Size = new Size(357, 18);
            this.pgbProgress.Style = ProgressBarStyle.Marquee;
            this.pgbProgress.TabIndex = 1;
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new Point(297, 76);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // frmProcessAction
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(384, 111);
            this.ControlBox = false;
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.pgbProgress);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmProcessAction";
            this.ShowInTaskbar = false;
            this.Text = dFGlobals.ProductLabel;
            this.Shown += new EventHandler(this.frmProcessAction_Shown);
            this.FormClosing += new FormClosingEventHandler(this.frmProcessAction_FormClosing);
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// The ribbon's name for the progress dialog.
    /// </summary>
    public class ProcessAction : frmProcessAction
    {
    }
}
