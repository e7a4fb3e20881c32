using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace pelroNix
{
    /// <summary>
    /// Services the logon form uses: DL reaches the server, UL sizes the form and closes the
    /// session on cancel, PL holds what the logon hands on to the start screen.
    /// </summary>
    public class dFLogonServices
    {
        public dFLogonData DL = new dFLogonData();
        public dFLogonUI UL = new dFLogonUI();
        public dFLogonScreens PL = new dFLogonScreens();
    }

    // The screens the logon hands on to: the start screen keeps the logon reply.
    public class dFLogonScreens
    {
        public dFLogonStart frmStart = new dFLogonStart();
    }

    public class dFLogonStart
    {
        public DataTable dtLibraries;
    }

    public class dFLogonData
    {
        /// <summary>
        /// Logs on with the server, user and password of dFGlobals.dFConnection: the logon reply
        /// (one row: user id, display name, server version, ...) is applied to the connection,
        /// which is then connected. A refused logon returns a table without rows, the reason
        /// being in dFGlobals.dFMessage.
        /// </summary>
        public DataTable LogonGetLibraries(bool bLogon)
        {
            dFGlobals.dFMessage = "";
            DataTable dtVersion = dFGlobals.dFConnection.CheckConnection(bLogon);
            try
            {
                dFWSActions.SetCommonConnectionAndServerSettings(dtVersion);
            }
            catch (Exception ex)
            {
                dFGlobals.dFConnection.isConnected = false;
                dFGlobals.dFMessage = "Invalid logon reply from the server: " + ex.Message;
                if (!dFGlobals.dFInMacro)
                {
                    MessageBox.Show(dFGlobals.dFMessage, dFGlobals.ProductLabel, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                return new DataTable("ErrorTable");
            }
            return dtVersion;
        }
    }

    public class dFLogonUI
    {
        /// <summary>
        /// Reads the display scaling for the form: fWidth and fHeightPct are the horizontal and
        /// vertical factors (1 at 96 dpi), fHeight the form height. The form is kept at least at
        /// the given minimum size.
        /// </summary>
        public void ChangeFormSize(Form oForm, int nMinWidth, int nMinHeight, out float fHeight, out float fHeightPct, out float fWidth)
        {
            fWidth = 1;
            fHeightPct = 1;
            try
            {
                using (Graphics oGraphics = oForm.CreateGraphics())
                {
                    fWidth = Math.Max(1f, oGraphics.DpiX / 96f);
                    fHeightPct = Math.Max(1f, oGraphics.DpiY / 96f);
                }
            }
            catch (Exception)
            {
                // no display information: the form keeps its design size
            }
            oForm.MinimumSize = new Size(Math.Min(nMinWidth, oForm.Width), Math.Min(nMinHeight, oForm.Height));
            fHeight = oForm.Height;
        }

        // Scales a control that does not follow the form's font scaling (images, icon buttons).
        public void ChangeControlSize(Control oControl, float fFactor)
        {
            oControl.Size = new Size((int)(oControl.Width * fFactor), (int)(oControl.Height * fFactor));
            if (oControl is PictureBox oPicture)
            {
                oPicture.SizeMode = PictureBoxSizeMode.Zoom;
            }
        }
    }
}
