using System;
using System.Drawing;
using System.Windows.Forms;

namespace pelroNix
{
    /// <summary>
    /// Progress window of a long server request: shows the reply text as it streams in. The web
    /// service calls ChatAppendText from its response thread.
    /// </summary>
    public class dFInProgress : Form
    {
        private readonly TextBox txtResponse;

        /// <summary>
        /// Set once the request has ended (successfully or with an error).
        /// </summary>
        public bool Completed { get; private set; }

        public dFInProgress()
        {
            txtResponse = new TextBox
            {
                Multiline = true,
                ReadOnly = true,
                ScrollBars = ScrollBars.Vertical,
                Dock = DockStyle.Fill
            };
            Controls.Add(txtResponse);
            Text = dFGlobals.ProductLabel;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(480, 320);
        }

        /// <summary>
        /// Appends a chunk of the reply; bEnd marks the end of the request and starts a new line.
        /// </summary>
        public void ChatAppendText(string sText, bool bEnd)
        {
            if (IsHandleCreated && InvokeRequired)
            {
                BeginInvoke(new Action<string, bool>(ChatAppendText), sText, bEnd);
                return;
            }
            txtResponse.AppendText(sText ?? "");
            if (bEnd)
            {
                txtResponse.AppendText(Environment.NewLine);
                Completed = true;
            }
        }
    }
}
