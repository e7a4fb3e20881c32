/*
 * Refreshes report worksheets in the active Excel workbook, either the active sheet or every
 * sheet, and runs data extractions for the data manager form. Refresh builds an ordered set of
 * sheet names, placing a report's dependent worksheet ahead of the sheet that names it, and passes
 * the set to RefreshReports. RefreshReports activates each sheet in turn and calls
 * RefreshWorksheet, which works on whatever sheet is active. State is shared through dFGlobals:
 * report definitions keyed by workbook and then by sheet key, the model permissions cache cleared
 * before refreshing, and dFMessage, which can stop a batch.
 */
using Excel = Microsoft.Office.Interop.Excel;
using System;
using System.Data;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Data.OleDb;
using System.Data.Common;
using System.Windows.Forms;
using Microsoft.Office.Tools;
using Microsoft.Office.Interop.Excel;
using Microsoft.Identity.Client;
using System.IO.Compression;
using System.Net.Http;

using Helpers;


namespace pelroNix
{
    public partial class dFAddinRibbon
    {
        // Procedures to refresh either worksheets or workbooks referenced in the collection
        public void Refresh(bool bRefreshWB, bool bCancelRefreshOption)
        {
            dFReportDefinition oReport;
            Excel._Workbook activeWorkbook;
            OrderedDictionary oWorksheets;

            if (!bRefreshWB)
            {
                bool bRefreshWS = true;

                // An empty report range means the active sheet has no report definition, so the
                // plain single-sheet refresh below is used.
                if (!String.Equals(dFGlobals.ActiveSheetReportRange, ""))
                {
                    oReport = dFGlobals.dFReportDefinition[dFGlobals.ActiveWorkbookName][dFGlobals.ActiveSheetReportRange];
                    if (!String.Equals(oReport.DependentWS, ""))
                    {
                        activeWorkbook = AddinHost.Addin.Application.ActiveWorkbook;
                        // If the named dependent worksheet is not in the workbook, bRefreshWS
                        // stays true and only the active sheet is refreshed.
                        if (AddinHost.Addin.WorkSheetExists((Excel.Workbook)activeWorkbook, oReport.DependentWS))
                        {
                            bRefreshWS = false;
                            oWorksheets = new OrderedDictionary();
                            oWorksheets.Add(oReport.DependentWS, oReport.DependentWS);
                            // The dependent sheet is added first, and OrderedDictionary keeps
                            // insertion order, so it is refreshed before the active sheet.
                            oWorksheets.Add(activeWorkbook.ActiveSheet.Name, activeWorkbook.ActiveSheet.Name);
                            RefreshReports(oWorksheets);
                        }
                    }
                }

                if (bRefreshWS)
                {
                    // The stopwatch brackets only the single-sheet path, because RefreshReports
                    // times its own batch.
                    Stopwatch stopWatch1 = AddinHost.Addin.AddinActions.ReFreshStart();
                    RefreshWorksheet("REFRESHWS", dFGlobals.CancelRefreshOption); // Refresh Current Worksheet
                    AddinHost.Addin.AddinActions.ReFreshStop(stopWatch1);
                }
            }
            else
            {

                activeWorkbook = AddinHost.Addin.Application.ActiveWorkbook;
                oWorksheets = new OrderedDictionary();

                string sWorksheet;
                // Sheets are visited in workbook order, with a dependency slotted in ahead of its
                // user. For example, sheets A, B and C, where B's report depends on C, give the
                // order A, C, B, and C is not added again when reached.
                foreach (Excel.Worksheet oWorksheet in activeWorkbook.Worksheets)
                {
                    // Returns the report key stored on the sheet, or an empty string when the
                    // sheet carries no report definition.
                    sWorksheet = AddinHost.Addin.AddinActions.LoadReportDefintionXMLPart(oWorksheet);
                    if (!String.Equals(sWorksheet, ""))
                    {
                        oReport = dFGlobals.dFReportDefinition[dFGlobals.ActiveWorkbookName][sWorksheet];
                        if (!String.Equals(oReport.DependentWS, ""))
                        {
                            if (AddinHost.Addin.WorkSheetExists((Excel.Workbook)activeWorkbook, oReport.DependentWS))
                            {
                                if (!oWorksheets.Contains(oReport.DependentWS))
                                {
                                    oWorksheets.Add(oReport.DependentWS, oReport.DependentWS);
                                }
                            }
                        }
                    }

                    // The Contains checks keep OrderedDictionary.Add from receiving a duplicate
                    // key, so each sheet appears once.
                    if (!oWorksheets.Contains(oWorksheet.Name))
                    {
                        oWorksheets.Add(oWorksheet.Name, oWorksheet.Name);
                    }
                }
                RefreshReports(oWorksheets);
            }
        }

        // Procedures to refresh either worksheets or workbooks referenced in the collection
        private void RefreshWorksheet(string cAction, bool lCancelRefreshOption)
        {
            // lDisplay is passed to RefreshMenu. It is false for a single-sheet refresh and true
            // when a sheet is refreshed as part of a batch.
            bool lDisplay = true;

            // clear out any dFModelPermissions so any changes in access permissions are detected
            if (String.Equals(cAction, "REFRESHWS"))
            {
                // Only the single-sheet action clears permissions here. RefreshReports clears them
                // once for its whole batch, so the batch keeps the cache from sheet to sheet.
                dFGlobals.dFModelPermissions.Clear();
                lDisplay = false;
            }

            Excel._Worksheet oWorksheet;
            oWorksheet = (Excel.Worksheet)AddinHost.Addin.Application.ActiveSheet;
            if (oWorksheet != null)
            {
                // With the cancel option, the action code is handed to a modal ProcessAction
                // dialog. ShowDialog blocks until the dialog closes, and the global is then reset
                // to null.
                if (lCancelRefreshOption)
                {
                    dFGlobals.ProcessActionForm = new ProcessAction();
                    dFGlobals.ProcessActionForm.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                    dFGlobals.ProcessActionForm.Action = cAction;
                    dFGlobals.ProcessActionForm.Description = "Refreshing Worksheet " + oWorksheet.Name;
                    dFGlobals.ProcessActionForm.ShowDialog();
                    dFGlobals.ProcessActionForm = null;
                }
                else
                {
                    // Without the dialog, the global is null when RefreshMenu runs directly on
                    // this thread.
                    dFGlobals.ProcessActionForm = null;
                    RefreshMenu(null, lDisplay);
                }
            }
        }

        public bool ExtractData()
        {
            ExtractResult oResult = new ExtractResult();

            oResult.ValuesTable = null;
            oResult.CommentsTable = null;

            // ExtractType selects the requests. "Both" or "AuditBoth" runs a values request and
            // then a comments request. Any other value leaves both tables null, but rendering
            // still happens.
            if (String.Equals(dFGlobals.DataManagerForm.ExtractType, "Both") ||
                String.Equals(dFGlobals.DataManagerForm.ExtractType, "Values"))
            {
                oResult.ValuesTable = dFWSActions.ExtractData(dFGlobals.DataManagerForm.Model,
                    dFGlobals.DataManagerForm.PrepareXMLRequest("extractdata", dFGlobals.DataManagerForm.XMLRequestFilters, dFGlobals.DataManagerForm.XMLPropertyFilters));
                // A returned table named "ErrorTable" marks failure. The method returns false at
                // once, so nothing is rendered and DataManagerForm stays set, even if an earlier
                // request succeeded.
                if (String.Equals(oResult.ValuesTable.TableName, "ErrorTable"))
                {
                    return false;
                }
            }

            if (String.Equals(dFGlobals.DataManagerForm.ExtractType, "Both") ||
                String.Equals(dFGlobals.DataManagerForm.ExtractType, "Comments"))
            {
                oResult.CommentsTable = dFWSActions.ExtractData(dFGlobals.DataManagerForm.Model,
                    dFGlobals.DataManagerForm.PrepareXMLRequest("extractcomments", dFGlobals.DataManagerForm.XMLRequestFilters, dFGlobals.DataManagerForm.XMLPropertyFilters));
                if (String.Equals(oResult.CommentsTable.TableName, "ErrorTable"))
                {
                    return false;
                }
            }

            if (String.Equals(dFGlobals.DataManagerForm.ExtractType, "AuditBoth") ||
                String.Equals(dFGlobals.DataManagerForm.ExtractType, "AuditValues"))
            {
                // The audit requests fill the same two fields, so the renderer receives audit data
                // in place of current data.
                oResult.ValuesTable = dFWSActions.ExtractData(dFGlobals.DataManagerForm.Model,
                    dFGlobals.DataManagerForm.PrepareXMLRequest("auditvalues", dFGlobals.DataManagerForm.XMLRequestFilters, dFGlobals.DataManagerForm.XMLPropertyFilters));
                if (String.Equals(oResult.ValuesTable.TableName, "ErrorTable"))
                {
                    return false;
                }
            }

            if (String.Equals(dFGlobals.DataManagerForm.ExtractType, "AuditBoth") ||
                String.Equals(dFGlobals.DataManagerForm.ExtractType, "AuditComments"))
            {
                oResult.CommentsTable = dFWSActions.ExtractData(dFGlobals.DataManagerForm.Model,
                    dFGlobals.DataManagerForm.PrepareXMLRequest("auditcomments", dFGlobals.DataManagerForm.XMLRequestFilters, dFGlobals.DataManagerForm.XMLPropertyFilters));
                if (String.Equals(oResult.CommentsTable.TableName, "ErrorTable"))
                {
                    return false;
                }
            }

            // Rendering is routed through the add-in's dispatcher, and the form reference is
            // cleared only after that call returns.
            AddinHost.Addin.Dispatcher.Invoke(new System.Action(oResult.RenderExtractResults));

            dFGlobals.DataManagerForm = null;
            return true;
        }

        public void RefreshReports(OrderedDictionary oWorksheets)
        {
            // empty dFModelPermissions because need to refresh based on model permission status
            dFGlobals.dFModelPermissions.Clear();

            // The starting sheet is captured so it can be reactivated after each listed sheet has
            // been activated in turn.
            Excel._Workbook ExcelApp = AddinHost.Addin.Application.ActiveWorkbook;
            Excel._Worksheet oh_ActiveSheet = ExcelApp.ActiveSheet;

            Excel._Worksheet Worksheet;
            string sWorksheet;
            Excel.XlSheetVisibility xlvisibility;

            Stopwatch stopWatch = AddinHost.Addin.AddinActions.ReFreshStart();

            // Alerts stay off for the whole loop and are turned back on after it, including when a
            // cancellation breaks out early.
            AddinHost.Addin.Application.DisplayAlerts = false; // false to turn off pop up messages
            foreach (dynamic value in oWorksheets.Keys)
            {
                sWorksheet = Convert.ToString(value);
                // Sheets are looked up by name, so each key in the dictionary must match an
                // existing sheet name.
                Worksheet = ExcelApp.Worksheets[sWorksheet];

                // Excel will throw an exception if try to activate a hidden worksheet, so set to Visible and later back
                if (Worksheet.Visible != Excel.XlSheetVisibility.xlSheetVisible)
                {
                    // The original hidden or very-hidden state is kept so that it can be restored
                    // once the sheet has been refreshed.
                    xlvisibility = Worksheet.Visible;
                    Worksheet.Visible = Excel.XlSheetVisibility.xlSheetVisible;
                }
                else
                {
                    xlvisibility = Excel.XlSheetVisibility.xlSheetVisible;
                }

                // Events are enabled before each activation, so sheet activation handlers run for
                // every refreshed sheet.
                AddinHost.Addin.Application.EnableEvents = true;
                Worksheet.Activate();
                // RefreshWorksheet acts on the active sheet, which is why Activate must come
                // first.
                RefreshWorksheet("REFRESHWBWS", dFGlobals.CancelRefreshOption);
                if (xlvisibility != Excel.XlSheetVisibility.xlSheetVisible)
                {
                    Worksheet.Visible = xlvisibility;
                }

                // Visibility has already been restored for the current sheet, so breaking here
                // leaves only the later sheets unrefreshed.
                if (String.Equals(dFGlobals.dFMessage, "Cancelled!"))
                {
                    break;
                }
            }

            AddinHost.Addin.Application.DisplayAlerts = true;

            //set active spreadsheet to the spreadsheet active when this function was intitiated
            oh_ActiveSheet.Activate();
            AddinHost.Addin.AddinActions.ReFreshStop(stopWatch);
        }

        private partial class ExtractResult
        {
            /// <summary>
            /// ValuesTable holds current or audit values and CommentsTable holds comments. Each
            /// stays null when its extract type is not requested.
            /// </summary>
            public System.Data.DataTable ValuesTable;
            public System.Data.DataTable CommentsTable;
        }
    }
}
