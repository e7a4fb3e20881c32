/*
 * Holds the add-in's process-wide static state: constants, paths and configuration loaded when the
 * type is first initialised, the web service connection, the applications the user may log into,
 * and per-sheet and per-value caches, open forms and the current HTTP request. dFLogin checks that
 * the add-in and web service versions are compatible and fetches the application list. It then
 * fills dFApplications and the ribbon's catalog drop-down with the applications open to logon,
 * settles on a selected application, and calls CloseConnection and then InitWebConnection for it.
 * Each failure path resets the mouse pointer and returns false, and most of them first set
 * dFMessage.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Excel = Microsoft.Office.Interop.Excel;
using System.Windows.Forms;
using System.IO;
using System.Net;
using System.Configuration;
using System.Collections.Specialized;
using Microsoft.Office.Interop.Excel;
using System.Globalization;
using System.Security.Cryptography;
using Excel1 = Microsoft.Office.Interop.Excel;
using Microsoft.Office.Tools.Ribbon;

namespace pelroNix
{
    public sealed partial class dFGlobals
    {

		#region Global Variables
		public const string ProductLabel = "zallaNor";
        public const string ProductName = "pelroNix";
        public const string ProductURL = "http://zallaNor.example";
        public const string WService = "dFService";
		public static bool isAddin = true;

        public static ProductBranding ProductBranding = ProductBranding.zallaNor;
        /// <summary>
        /// IntPtr.Size is 4 in a 32-bit process and 8 in a 64-bit one, so this records the bitness
        /// of the running process, not of the operating system.
        /// </summary>
        public static int ApplicationPlatform = (IntPtr.Size == 4 ? 32 : 64);
        public static string ProductPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), ProductName);
        public static dFServerSettings ServerSettings = dFServerSettings.GetWebService();
        /// <summary>
        /// Static initializers run in textual order, so ProductPath is already set when this
        /// concatenation runs.
        /// </summary>
        public static string ConfigFile = ProductPath + @"\pelroNix.cnf";
        public static clsConfig XMLConfig = clsConfig.GetClientConfig();
        /// <summary>
        /// The separators come from the culture current at type initialisation; later changes to
        /// the culture are not picked up here.
        /// </summary>
        public static string DecimalSeparator = CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator;
        public static string GroupSeparator = CultureInfo.CurrentCulture.NumberFormat.CurrencyGroupSeparator;

        public static string AuthChallenge = "Windows";

        public static dFConnection dFConnection = new dFConnection();
        public static string dFCurrentApplication = "";
        public static Dictionary<string, dFApplication> dFApplications = new Dictionary<string, dFApplication>();

        public static bool CancelRefreshOption = true;
        public static int RefreshPass = 0;
        public static int SendDataPass = 0;
        public static Dictionary<string, string> dFWorksheetConnections = new Dictionary<string, string>();

        public static Dictionary<string, OrderedDictionary> dFXValues = new Dictionary<string, OrderedDictionary>();
        public static Dictionary<string, OrderedDictionary> dFXSends = new Dictionary<string, OrderedDictionary>();
        public static Dictionary<string, dFMember> dFXMembers = new Dictionary<string, dFMember>();
        /// <summary>
        /// Only the outer report key ignores case; each inner dictionary uses whatever comparer it
        /// is created with.
        /// </summary>
        public static Dictionary<string, Dictionary<string, dFReportDefinition>> dFReportDefinition = new Dictionary<string, Dictionary<string, dFReportDefinition>>(StringComparer.OrdinalIgnoreCase);
        public static Dictionary<string, dFPermissions> dFModelPermissions = new Dictionary<string, dFPermissions>();
        public static dFCurrentView BookPublishingCV = null;
        public static clsXMLParts dFXMLParts = new clsXMLParts();

        public static XlCalculation SavedCalcMode;
        public static string ActiveSheetReportRange = "";
        public static string ActiveWorkbookName = "";
        public static string PropertyGridModel = "";

        public static string dFMessage = "";
        public static string[] dFCaptureReportInfo = { "", "" };
        public static bool dFInMacro = false;

        public static frmProcessAction ProcessActionForm = null;
        public static frmDesigner ReportDesignerForm = null;
        public static frmDataManager DataManagerForm = null;

        public static HttpWebRequest dFHTTPRequest = null;

		#endregion

		#region Important Functions
		/// <summary>
		/// Returns true only when the versions are compatible, the list loads, and at least one
		/// application is enabled and online.
		/// </summary>
		public static bool dFLogin()
        {
            // Every return path below resets the pointer to xlDefault, so any new early return
            // must do the same.
            dFGeneral.SetMousePointer(Excel.XlMousePointer.xlWait);

            // string.Compare compares the version strings as text, not as numbers; for example
            // "10.25" sorts before "10.3". A web service below 10.25 is rejected with an add-in at
            // 10.25 or later, and one at 10.3 or later with an add-in below 10.3.
            if ((string.Compare(dFConnection.WSVersion, "10.25") < 0 && string.Compare(dFGlobals.XMLConfig.ZallaNorVersion, "10.25") >= 0) ||
                (string.Compare(dFConnection.WSVersion, "10.3") >= 0 && string.Compare(dFGlobals.XMLConfig.ZallaNorVersion, "10.3") < 0))
            {
                dFMessage = @"You are running a version of the " + ProductLabel + " Addin that is not compatible with the Server version you are connecting to!\r\n\r\n" +
                            ProductLabel + " Addin Version: " + dFGlobals.XMLConfig.ZallaNorVersion + "\r\nWeb Service Version: " + dFConnection.WSVersion;

                // When running from a macro no dialog is shown, and the caller reads dFMessage
                // instead.
                if (!dFInMacro)
                {
                    DialogResult dr = MessageBox.Show(dFMessage, dFGlobals.ProductLabel, MessageBoxButtons.OK, MessageBoxIcon.Warning);    
                }

                dFGeneral.SetMousePointer(Excel.XlMousePointer.xlDefault);
                return false;
            }

            System.Data.DataTable dt = dFWSActions.GetApplicationList();

            // A null table ends the login without setting dFMessage, so any earlier text is left
            // as it was.
            if (dt == null)
            {
                dFGeneral.SetMousePointer(Excel.XlMousePointer.xlDefault);
                return false;
            }

            // have to load this to support Excel 2010 32 bit since it has a fixed toolstrip. The selection is handled in the Browse Active Report Ribbon Items routine
            dFApplications.Clear();

            // The drop-down is cleared along with dFApplications so the two stay in step and the
            // indexes set below refer only to this call's items.
            Helpers.AddinHost.Wrapper.AddinRibbon.rddCatalog.Items.Clear();

            // An empty table means no access at all, unlike the later case where rows exist but
            // none are enabled or online.
            if (dt.Rows.Count == 0)
            {
                dFMessage = "You do not have access to the " + ProductLabel + " application.\r\nPlease contact your system Administrator.";

                if (!dFInMacro)
                {
                    DialogResult dr = MessageBox.Show(dFMessage, dFGlobals.ProductLabel, MessageBoxButtons.OK, MessageBoxIcon.Warning);                    
                }

                dFGeneral.SetMousePointer(Excel.XlMousePointer.xlDefault);
                return false;
            }

            for (int intX = 0; intX < dt.Rows.Count; intX++)
            {
                // Only rows with EnableLogon = 1 and Offline = 0 are offered. A DBNull in either
                // column is treated as 0, so such rows are skipped for EnableLogon
                // but counted as online for Offline.
                if ((dt.Rows[intX].IsNull("EnableLogon") ? 0 : Convert.ToInt32(dt.Rows[intX]["EnableLogon"])) == 1)
                {
                    if ((dt.Rows[intX].IsNull("Offline") ? 0 : Convert.ToInt32(dt.Rows[intX]["Offline"])) == 0)
                    {
                        //Add to Available Applications drop down

                        RibbonDropDownItem ddItem = Helpers.AddinHost.Wrapper.AddinRibbon.Factory.CreateRibbonDropDownItem();
                       
                        // The label is the key into dFApplications, so two enabled, online rows
                        // with the same label would make Add throw.
                        ddItem.Label = dt.Rows[intX]["Label"].ToString();

						var specialAttributes = dt.Rows[intX]["SpecialAttributes"].ToString();

						ddItem.Image = pelroNix.Properties.Resources._04_red;

                        // LogonUserAccess is optional in the result; when the column is absent an
                        // empty string is stored.
                        if (dt.Columns.Contains("LogonUserAccess"))
                        {
							dFApplications.Add(ddItem.Label, new dFApplication(ddItem.Label, specialAttributes, dt.Rows[intX]["LogonUserAccess"].ToString()));
						}
                        else
                        {
							dFApplications.Add(ddItem.Label, new dFApplication(ddItem.Label, specialAttributes, ""));
						}

                        Helpers.AddinHost.Wrapper.AddinRibbon.rddCatalog.Items.Add(ddItem);

                        // The item just added is last, so Count - 1 is its index; this reselects
                        // the application that was current before the refresh.
                        if (dFCurrentApplication.Equals(ddItem.Label))
                        {
                            Helpers.AddinHost.Wrapper.AddinRibbon.rddCatalog.SelectedItemIndex = Helpers.AddinHost.Wrapper.AddinRibbon.rddCatalog.Items.Count - 1;
                        }
                    }
                }
            }

            // No enabled, online rows remain even though the user has rows, so login is refused
            // with an information message.
            if (Helpers.AddinHost.Wrapper.AddinRibbon.rddCatalog.Items.Count == 0)
            {
                dFMessage = "Application is offline or Logins are temporarily disabled.\r\nPlease contact your system Administrator.";
                if (!dFInMacro)
                {
                    DialogResult dr = MessageBox.Show(dFMessage, dFGlobals.ProductLabel, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                dFGeneral.SetMousePointer(Excel.XlMousePointer.xlDefault);
                return false;
            }
            else if (Helpers.AddinHost.Wrapper.AddinRibbon.rddCatalog.SelectedItemIndex == -1)
            {
                // If the previous application is no longer offered, the first item becomes the
                // selection.
                Helpers.AddinHost.Wrapper.AddinRibbon.rddCatalog.SelectedItemIndex = 0;
            }

            // SelectedItem is set here because the list is non-empty and the index was set above.
            dFCurrentApplication = Helpers.AddinHost.Wrapper.AddinRibbon.rddCatalog.SelectedItem.Label;

            // AppSettings returns null for a missing key, which the next line turns into an empty
            // string.
            string spinWith = ConfigurationManager.AppSettings["SSOUserName"];
            spinWith = (spinWith == null) ? "" : spinWith;
            dFWebService.CloseConnection(dFCurrentApplication,"", spinWith);

            // Cleared on success so no earlier failure text is left for callers that read it.
            dFMessage = "";

            dFGeneral.SetMousePointer(Excel.XlMousePointer.xlDefault);

            dFGeneral.InitWebConnection();

            return true;
        }

        #endregion
    }
}
