using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;
using Excel = Microsoft.Office.Interop.Excel;

namespace pelroNix
{
    public sealed partial class dFGlobals
    {
        // Whether job-activity polling (dFAddinRibbon.CheckStatus) is switched on.
        public static bool JobActivityCheck = false;

        // This add-in's ribbon.
        public static dFAddinRibbon dFRibbon
        {
            get { return Helpers.AddinHost.Wrapper.AddinRibbon; }
        }

        /// <summary>
        /// The Current View group's dimension buttons that show a member of the current view, in
        /// ribbon order.
        /// </summary>
        public static List<RibbonButton> dFCurrentRibbonButtonGroupList
        {
            get
            {
                return dFRibbon.rgpCurrentView.Items.OfType<RibbonButton>().Where(b => b.Tag is dFMember).ToList();
            }
        }

        /// <summary>
        /// Activates the workbook of that name when it is open, otherwise opens it from that path.
        /// </summary>
        public static Excel.Workbook dFOpenWorkbook(string sWorkbook)
        {
            Excel.Application oApp = Helpers.AddinHost.Addin.Application;
            foreach (Excel.Workbook oWB in oApp.Workbooks)
            {
                if (string.Equals(oWB.Name, sWorkbook, StringComparison.OrdinalIgnoreCase) || string.Equals(oWB.FullName, sWorkbook, StringComparison.OrdinalIgnoreCase))
                {
                    oWB.Activate();
                    return oWB;
                }
            }

            return oApp.Workbooks.Open(sWorkbook);
        }

        /// <summary>
        /// Protects the active report sheet when its report definition asks for it, and unprotects
        /// it otherwise.
        /// </summary>
        public static void dFUpdateSheetLocking()
        {
            if (string.IsNullOrEmpty(ActiveSheetReportRange))
            {
                return;
            }

            dFReportDefinition oRptDefn = dFReportDefinition[ActiveWorkbookName][ActiveSheetReportRange];
            Excel.Worksheet oWS = Helpers.AddinHost.Addin.Application.ActiveSheet;
            if (oRptDefn.ProtectSheet)
            {
                oWS.Protect(Type.Missing, true, true, true, true, true, true, true, false, false, false, false, false, false, true, false);
            }
            else
            {
                oWS.Unprotect(Type.Missing);
            }
        }

        /// <summary>
        /// Opens workbook sCommand ("{Folder}\Name" from the report library) and performs
        /// sMacroString on it. Returns false, with the reason in dFMessage, when it cannot be opened.
        /// </summary>
        public static bool dFRunMacro(string sAppString, string sMacroString, string sCommand, string sWBName, bool bOpenWB)
        {
            if (string.IsNullOrEmpty(sCommand))
            {
                dFMessage = sMacroString + ": no script for '" + sWBName + "' in application '" + sAppString + "'.";
                return false;
            }

            if (new dFSharedClass().DF_OpenWorkbook(sCommand, sMacroString == "Open & Refresh Workbook", ""))
            {
                return true;
            }
            dFMessage = sMacroString + " '" + sWBName + "': " + dFMessage;
            if (!dFInMacro)
            {
                MessageBox.Show(dFMessage, ProductLabel, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            return false;
        }
    }
}
