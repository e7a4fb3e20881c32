/*
 * Hosts an embedded web chat in a browser control that fills the form and is resized with it.
 * Scale factors are computed once, on the first call to Resize_ChatBot, and then shared by the
 * sizing code and by the HTML built when the form is shown, which shrinks the iframe and scales it
 * back up with CSS transforms.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace pelroNix
{
    public partial class frmChatBot : System.Windows.Forms.Form
    {
        int iWidth = 500;
        int iHeight = 800;
        /// <summary>
        /// Zero means the scale has not been computed yet; Resize_ChatBot uses it as that flag.
        /// </summary>
        float _dpiRatio = 0f;
        float ScaleFactorX = 1f;
        float ScaleFactorY = 1f;

        public frmChatBot()
        {
            InitializeComponent();
            this.Icon = pelroNix.Properties.Resources.zallaNor;

        }
        private void frmChatBot_Load(object sender, EventArgs e)
        {
        }
        private void frmChatBot_Shown(object sender, EventArgs e)
        {
            try
            {
                // Runs first so the scale factors used below are already set.
                Resize_ChatBot();
                StringBuilder str = new StringBuilder();
                // Invariant culture keeps a dot as the decimal separator in the CSS, e.g.
                // scale(1.25) rather than scale(1,25).
                string strScale = "scale(" + ScaleFactorX.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")";
                // Percent sizes are divided by the scale so the transform restores them, e.g. 96 /
                // 1.25 = 76.8, truncated to 76.
                string pHeight = string.Format("{0}", (int)(96d / ScaleFactorX));
                string pWidth = string.Format("{0}", (int)(99d / ScaleFactorX));
                str.Append("<!DOCTYPE html>");
                str.Append("<html lang=\"en\">");
                str.Append("<head>");
                str.Append("<meta http-equiv=\"X-UA-Compatible\" content=\"IE=Edge\"/>");
                str.Append("</head>");
                str.Append("<body>");
                str.Append("<iframe align=\"left\" height=\"" + pHeight + "%\" width=\"" + pWidth + "%\" style=\"position: absolute; top: 0; right: 0; bottom: 0; left: 0; " + "border=0; -ms-transform: " + strScale + "; -moz-transform: " + strScale + "; -o-transform: " + strScale + "; -webkit-transform: " + strScale + "; transform: " + strScale + "; " + "-ms-transform-origin: 0 0; -moz-transform-origin: 0 0; -o-transform-origin: 0 0; -webkit-transform-origin: 0 0; transform-origin: 0 0; ");
                str.Append("\" src='https://webchat.botframework.com/embed/YOUR_BOT_HANDLE?s=YOUR_WEBCHAT_SECRET'></iframe>");
                str.Append("</body>");
                str.Append("</html>");
                ChatBot.DocumentText = str.ToString();

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        private void Form_Resize(object sender, EventArgs e)
        {
            Resize_ChatBot();
        }
        private void Resize_ChatBot()
        {
            if (_dpiRatio == 0f)
            {
                Helpers.FormScale.ComputeScale(this, iHeight, iWidth, out _dpiRatio, out ScaleFactorX, out ScaleFactorY);
            }
            // Subtracts border allowances scaled by DPI, e.g. a ratio and factor of 1.5 give width
            // minus 24 and height minus 58.
            ChatBot.Size = new Size(this.Width - (int)(16f * _dpiRatio), this.Height - (int)(39f * ScaleFactorX));
        }
    }
}
