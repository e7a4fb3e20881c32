/*
 * Sends input-template data for either the active worksheet or every worksheet in the active
 * workbook, and is started from two ribbon handlers. Both paths check IsTrialExpired and clear
 * dFGlobals.dFModelPermissions. They pick the sheet's report definition only when its type is
 * InputTemplate, then hand it to SendData with counters passed by ref and two lists it can fill
 * with sheet names. What SendData leaves in those counters and lists decides which warning box
 * appears and whether ShowRuleActivityMonitor opens. Each public method returns true only when the
 * activity monitor was opened.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

using Microsoft.Office.Tools.Ribbon;
using Microsoft.Office.Tools.Excel;
using Excel = Microsoft.Office.Interop.Excel;
using Office = Microsoft.Office.Core;


using System.Data.OleDb;

using System.Windows.Threading;

using System.Security.Cryptography;

namespace pelroNix
{
    public partial class dFAddinRibbon : RibbonBase
    {
        public bool SendDataWS()
        {
            // The send runs only when IsTrialExpired returns false; otherwise the method falls
            // through to return false without any dialog.
            if (!IsTrialExpired())
            {
                // MadeChanges, L_IllegalCellFlag and L_XLDNERefreshedCount start at zero and
                // change only through the ref arguments of SendData, so each check below reads
                // what SendData left in them.
                int MadeChanges = 0;
                int L_IllegalCellFlag = 0;
                int L_XLDNERefreshedCount = 0;

                dFReportDefinition L_dfReportDef = null;

                // An empty report range means the sheet has no report. L_dfReportDef then stays
                // null and is still passed to SendData.
                if (!string.Equals(dFGlobals.ActiveSheetReportRange, "", StringComparison.CurrentCulture))
                {
                    // The definition is looked up first by workbook name and then by report range,
                    // and both keys come from dFGlobals. Both must already be present in the
                    // nested collection for the lookup to succeed.
                    if (dFGlobals.dFReportDefinition[dFGlobals.ActiveWorkbookName][dFGlobals.ActiveSheetReportRange].Type
                                                                                == ReportTypes.InputTemplate)
                    {
                        L_dfReportDef = dFGlobals.dFReportDefinition[dFGlobals.ActiveWorkbookName][dFGlobals.ActiveSheetReportRange];
                    }
                }

                List<string> L_SheetsLocksChanged      = new List<string>();
                List<string> L_SheetsHasBeenTampered   = new List<string>();

                // Permissions are cleared before the call so SendData fills the shared collection
                // from scratch for this send.
                dFGlobals.dFModelPermissions.Clear();

                string L_StrLogString = SendData(
                                                           L_dfReportDef,
                                                           ref MadeChanges,
                                                           dFGlobals.dFModelPermissions,
                                                           L_SheetsLocksChanged,
                                                           L_SheetsHasBeenTampered,
                                                           ref L_XLDNERefreshedCount,
                                                           ref L_IllegalCellFlag);

                // The "no templates" warning needs four things: no illegal cell was flagged, the
                // sheet has no input template, nothing was logged, and nothing was counted as
                // refreshed.
                if (L_IllegalCellFlag == 0 && L_dfReportDef == null)
                {
                    if (string.Equals(L_StrLogString, "", StringComparison.CurrentCulture) && L_XLDNERefreshedCount == 0)
                    {
                        DialogResult result = MessageBox.Show("No Input Templates found in current Worksheet!", "Send Data: Current Worksheet", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;

                    }
                }

                // Locks-changed is checked before tampering, so when both lists hold names only
                // the locks message is shown.
                if (L_SheetsLocksChanged.Count != 0)
                {
                    DialogResult result = MessageBox.Show("Data Locks have changed since you last refreshed this template. The template must be refreshed to apply the new Locks.\r\n\r\n" +
                                                          "Before you refresh, copy your data elsewhere to save it!", "Send Data: Current Worksheet", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                if (L_SheetsHasBeenTampered.Count != 0)
                {
                    DialogResult result = MessageBox.Show("This template has been TAMPERED with since your last refresh. The template must be refreshed!\r\n\r\n" +
                                                          "Before you refresh, copy your data elsewhere to save it!", "Send Data: Current Worksheet", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                // A non-empty log string counts as success: the activity monitor opens and the
                // method returns true whatever MadeChanges holds.
                if (!string.Equals(L_StrLogString, "", StringComparison.CurrentCulture))
                {
                    ShowRuleActivityMonitor(this, null);
                    return true;
                }
                else
                {
                    // With an empty log and MadeChanges still zero, the user gets a "no changes"
                    // warning. If MadeChanges is non-zero but the log is empty, no box appears and
                    // the method still returns false.
                    if (MadeChanges == 0)
                    {
                        DialogResult result = MessageBox.Show("No Changes made to current Worksheet!", "Send Data: Current Worksheet", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }

            }

            return false;

        }

        /// <summary>
        /// Ribbon handler for the single-sheet send; the bool returned by SendDataWS is discarded.
        /// </summary>
        private void OnRibbonControlAction(object sender, RibbonControlEventArgs e)
        {
            bool result = SendDataWS();
            return;
        }

        /// <summary>
        /// Ribbon handler for the whole-workbook send; the result of SendDataWB is discarded.
        /// </summary>
        private void OnSendWorkbookClick(object sender, RibbonControlEventArgs e)
        {
            bool result = SendDataWB();
        }

        public bool SendDataWB()
        {
            if (!IsTrialExpired())
            {
                // Unlike in SendDataWS, these counters and lists are shared by every pass of the
                // sheet loop, so they add up totals for the whole workbook. A sheet name added to
                // either list by one SendData call stays there while later sheets are sent.
                int MadeChanges = 0;
                int L_IllegalCellFlag = 0;
                int L_XLDNERefreshedCount = 0;

                List<string> L_SheetsLocksChanged            = new List<string>();
                List<string> L_SheetsHasBeenTampered         = new List<string>();
                
                dFGlobals.dFModelPermissions.Clear();

                dFReportDefinition L_dfReportDef = null;

                Excel.Workbook L_workbook = Helpers.AddinHost.Addin.Application.ActiveWorkbook;
                // The starting sheet is kept so it can be reselected after the loop has selected
                // every sheet in turn.
                Excel._Worksheet L_startingWorkSheet = (Excel._Worksheet)L_workbook.ActiveSheet;

                // Screen updating is off while each sheet is selected, so the sheets do not
                // visibly flip. It is switched back on only after the starting sheet is
                // reselected.
                Helpers.AddinHost.Addin.Application.ScreenUpdating = false;

                foreach (Excel.Worksheet L_sheet in L_workbook.Worksheets)
                {
                    // The sheet is selected before dFGlobals.ActiveSheetReportRange is read, so
                    // the lookup below relies on those globals describing the sheet just selected.
                    L_sheet.Select(Type.Missing);

                    // Reset on each pass so a sheet without an input template passes null instead
                    // of the previous sheet's definition.
                    L_dfReportDef = null;

                    if (!string.Equals(dFGlobals.ActiveSheetReportRange, "", StringComparison.CurrentCulture))
                    {
                        if (dFGlobals.dFReportDefinition[dFGlobals.ActiveWorkbookName][dFGlobals.ActiveSheetReportRange].Type
                                                                                    == ReportTypes.InputTemplate)
                        {
                            L_dfReportDef = dFGlobals.dFReportDefinition[dFGlobals.ActiveWorkbookName][dFGlobals.ActiveSheetReportRange];
                        }
                    }

                    // The per-sheet log string is not read after the call; the outcome is judged
                    // only from the accumulated counters and lists.
                    string L_StrLogString = SendData(
                                                               L_dfReportDef,
                                                               ref MadeChanges,
                                                               dFGlobals.dFModelPermissions,
                                                               L_SheetsLocksChanged,
                                                               L_SheetsHasBeenTampered,
                                                               ref L_XLDNERefreshedCount,
                                                               ref L_IllegalCellFlag);
                }

                L_startingWorkSheet.Select(Type.Missing);
                Helpers.AddinHost.Addin.Application.ScreenUpdating = true;

                // Here L_XLDNERefreshedCount picks the branch, not the log string that SendDataWS
                // uses. When it is zero, the "no templates" warning appears only if no illegal
                // cell was flagged.
                if (L_XLDNERefreshedCount != 0)
                {
                    if (L_SheetsLocksChanged.Count != 0 || L_SheetsHasBeenTampered.Count != 0)
                    {
                        // One message covers both lists. For example, with Sheet1 in the locks
                        // list and Sheet2 in the tampered list, the locks text and an indented
                        // Sheet1 come first, then four line breaks, then the tampered text and an
                        // indented Sheet2.
                        string L_SheetsMessage = "";

                        if (L_SheetsLocksChanged.Count != 0)
                        {
                            L_SheetsMessage += "Data Locks have changed since you last refreshed. These Worksheet(s) must be refreshed to apply the new Locks.\r\n\r\n";
                            L_SheetsMessage += "Before you refresh, copy your data elsewhere to save it!\r\n";
                            for (int i = 0; i < L_SheetsLocksChanged.Count; i++)
                            {
                                L_SheetsMessage += "\r\n      " + L_SheetsLocksChanged[i];
                            }
                        }

                        if (L_SheetsHasBeenTampered.Count != 0)
                        {
                            if (L_SheetsLocksChanged.Count != 0)
                            {
                                L_SheetsMessage += "\r\n\r\n\r\n\r\n";
                            }

                            L_SheetsMessage += "This Workbook has been TAMPERED with. These Worksheet(s) must be refreshed!\r\n\r\n";
                            L_SheetsMessage += "Before you refresh, copy your data elsewhere to save it!\r\n";
                            for (int i = 0; i < L_SheetsHasBeenTampered.Count; i++)
                            {
                                L_SheetsMessage += "\r\n      " + L_SheetsHasBeenTampered[i];
                            }
                        }

                        DialogResult result = MessageBox.Show(L_SheetsMessage,
                                                "Send Data: Current Workbook",
                                                MessageBoxButtons.OK,
                                                MessageBoxIcon.Warning);
                    }

                    // Even after a lock or tamper warning, the monitor still opens and true is
                    // returned when MadeChanges is non-zero, so changes sent from other sheets are
                    // still reported.
                    if (MadeChanges != 0)
                    {
                        ShowRuleActivityMonitor(this, null);
                        return true;
                    }
                    else
                    {
                        // The "no changes" warning is skipped when a lock or tamper message has
                        // already been shown.
                        if (L_SheetsLocksChanged.Count == 0 && L_SheetsHasBeenTampered.Count == 0)
                        {
                            DialogResult result = MessageBox.Show("No Changes made to Input Templates found in current Workbook!", "Send Data: Current Workbook", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }
                }
                else if (L_IllegalCellFlag == 0)
                {
                    DialogResult result = MessageBox.Show("No Input Templates found in current Workbook!", "Send Data: Current Workbook", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }

            return false;
        }
    }
}
