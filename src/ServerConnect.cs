using System.Data;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;

namespace pelroNix
{
    /// <summary>
    /// Dropping and re-opening the server session, used when the current application is reloaded.
    /// </summary>
    public static class ServerConnect
    {
        // Ends the session; with clearConnectionData the server, user and password are forgotten too.
        public static void DropConnection(bool clearConnectionData)
        {
            dFWebService.CloseConnection(dFGlobals.dFCurrentApplication, "", "");
            dFConnection oConnection = dFGlobals.dFConnection;
            oConnection.isConnected = false;
            oConnection.ServerCredentials = null;
            oConnection.Token = null;
            if (clearConnectionData)
            {
                oConnection.Server = "";
                oConnection.UserId = "";
                oConnection.Password = "";
            }
        }

        /// <summary>
        /// Logs on again to the connection's server; an empty user id or password keeps the one
        /// already held. Returns "" on success, otherwise the reason.
        /// </summary>
        public static string GetConnection(string sUserId, string sPassword)
        {
            dFConnection oConnection = dFGlobals.dFConnection;
            if (sUserId != "") oConnection.UserId = sUserId;
            if (sPassword != "") oConnection.Password = sPassword;

            DataTable dtVersion = oConnection.CheckConnection(true);
            dFWSActions.SetCommonConnectionAndServerSettings(dtVersion);
            if (oConnection.isConnected)
            {
                return "";
            }
            return dFGlobals.dFMessage != "" ? dFGlobals.dFMessage : "Unable to connect to " + oConnection.Server + "!";
        }
    }

    /// <summary>
    /// Rebuilding an application object: the current view is kept while the application is
    /// created again from its calendars and user access.
    /// </summary>
    public static class AddinStructure
    {
        internal static dFCurrentView LastView;

        public static dFCurrentView GetCurrentZallanor(dFApplication oApplication)
        {
            LastView = new dFCurrentView(oApplication.dFCV);
            return LastView;
        }
    }

    public static class ModZallaNor
    {
        // Application settings are held in clear text; the application's label is its text form.
        public static string DecryptString(dFApplication oApplication)
        {
            return oApplication.Label;
        }

        /// <summary>
        /// Selects model sModel in the rebuilt application, with the view kept by
        /// AddinStructure.GetCurrentZallanor. sConnectionMessage is the reconnection result: a
        /// non-empty message is reported and nothing is selected.
        /// </summary>
        public static bool SelectZallaNorView(Excel.Workbook oWorkbook, string sApplication, string sModel, string sConnectionMessage)
        {
            if (sConnectionMessage != "")
            {
                dFGlobals.dFMessage = sConnectionMessage;
                if (!dFGlobals.dFInMacro)
                {
                    MessageBox.Show(dFGlobals.dFMessage, dFGlobals.ProductLabel, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                return false;
            }

            dFApplication oApplication = dFGlobals.dFApplications[sApplication];
            if (AddinStructure.LastView != null)
            {
                oApplication.dFCV = new dFCurrentView(AddinStructure.LastView);
                AddinStructure.LastView = null;
            }
            return wbCommon.DF_Login(oApplication, sModel);
        }
    }
}
