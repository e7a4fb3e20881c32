/*
 * Drives the ribbon's cube dropdown, enables buttons from the user's access bits, and opens the
 * report designer, report library and report XML copy. Picking a cube runs CubeChange, which loads
 * that cube for the current application, reapplies access rights and may open the cube's default
 * workbook through a macro. The designer is opened at the report column or row under the active
 * cell, found from that cell's place in the report's named range. State is shared through
 * dFGlobals: the current application, the report definitions keyed by workbook and sheet range,
 * and the open designer form.
 */
using System;
using System.IO;
using Microsoft.Office.Tools.Ribbon;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using Excel = Microsoft.Office.Interop.Excel;

namespace pelroNix
{
    public partial class dFAddinRibbon : RibbonBase
    {
        // Enable or disable ribbon buttons
        private void ApplyAccessRights()
        {
            global::pelroNix.dFUser dFUserInfo = global::pelroNix.dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFUserInfo;
            // Each button group is tied to one bit of AddinAccess, and a system administrator gets
            // every button. Bit 1 covers library and publish, 4 refresh, 8 send data, 16 the
            // designer and 32 import. For example, AddinAccess 12 (4 + 8) enables only Refresh and
            // Send Data.
            if (dFGlobals.dFConnection.isSysAdmin || (dFUserInfo.AddinAccess & 1L) == 1L)
            {
                rbtOpenLibrary.Enabled = true;
                rbtPublishBook.Enabled = true;
            }
            else
            {
                rbtOpenLibrary.Enabled = false;
                rbtPublishBook.Enabled = false;
            }
            if (dFGlobals.dFConnection.isSysAdmin || (dFUserInfo.AddinAccess & 4L) == 4L)
            {
                rbtRefresh.Enabled = true;
            }
            else
            {
                rbtRefresh.Enabled = false;
            }
            if (dFGlobals.dFConnection.isSysAdmin || (dFUserInfo.AddinAccess & 8L) == 8L)
            {
                rbtSendData.Enabled = true;
            }
            else
            {
                rbtSendData.Enabled = false;
            }
            if (dFGlobals.dFConnection.isSysAdmin || (dFUserInfo.AddinAccess & 16L) == 16L)
            {
                rbtReportDesigner.Enabled = true;
            }
            else
            {
                rbtReportDesigner.Enabled = false;
            }
            if (dFGlobals.dFConnection.isSysAdmin || (dFUserInfo.AddinAccess & 32L) == 32L)
            {
                rbtImportReport.Enabled = true;
                // Returning here means the line below runs only when the import bit is missing.
                return;
            }
            rbtImportReport.Enabled = false;
        }

        private void OnCubeSelectionChanged(object sender, RibbonControlEventArgs e)
        {
            // CubeChange already calls ApplyAccessRights, so the rights are applied twice on each
            // selection.
            CubeChange(rddCube.SelectedItem.Label);
            ApplyAccessRights();
        }

        // Cube Combo
        public void SetDefaultWorkbook()
        {
            // Returns at once while dFInMacro is set, so no default workbook is opened during a
            // macro run.
            if (dFGlobals.dFInMacro) return;

            string sModel = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].SelectedCube;
            if (object.Equals(sModel, ""))
            {
                // Catch workbooks that don't have a Cube defined
                return;
            }

            string sDefaultWB = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModelInfo[sModel].DefaultWB;
            if (!object.Equals(sDefaultWB, ""))
            {
                string sShortFilename = Path.GetFileName(sDefaultWB);
                // This is a substring test on the name. With a default of "Sales.xlsx", an active
                // workbook named "Copy of Sales.xlsx" also matches, and nothing is opened.
                if (!Helpers.AddinHost.Addin.Application.ActiveWorkbook.Name.Contains(sShortFilename))
                {
                    string sDefaultWBPath = Path.GetDirectoryName(sDefaultWB);
                    string sLoginID = dFGlobals.dFConnection.FullyQualifiedUserId;
                    // The script is built from the application, folder, file name and fully
                    // qualified login, then run as the "Open & Refresh Workbook" macro with
                    // bOpenWB set.
                    string sScriptPath = dFConstants.dFccRunDefaultWB(dFGlobals.dFCurrentApplication, sDefaultWBPath, sShortFilename, sLoginID, "");

                    bool bCallScriptResult = dFGlobals.dFRunMacro(
                        sAppString: dFGlobals.dFCurrentApplication,
                        sMacroString: "Open & Refresh Workbook",
                        sCommand: sScriptPath,
                        sWBName: sShortFilename,
                        bOpenWB: true);
                }
            }
        }

        public bool SelectCube(string sModel)
        {
            int iIndex = 0;
            bool bFound = false;
            // A linear scan with an exact, case-sensitive label match, where the first match wins.
            // If nothing matches, the dropdown's selection and label stay as they were, and false
            // is returned.
            for (int cbModel_index = 0; cbModel_index < rddCube.Items.Count; cbModel_index++)
            {
                if (object.Equals(sModel, rddCube.Items[cbModel_index].Label))
                {
                    iIndex = cbModel_index;
                    bFound = true;
                    break;
                }
            }
            if (bFound)
            {
                rddCube.SelectedItemIndex = iIndex;
                rddCube.Label = sModel;
            }
            
            return bFound;
        }

        public void CubeChange(string sCube)
        {
            // The cube loaded is the dropdown's selected item, not the sCube argument.
            dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModelInfo[rddCube.SelectedItem.Label].LoadCube(dFGlobals.dFApplications[dFGlobals.dFCurrentApplication]);
            dFGlobals.dFRibbon.ApplyAccessRights();
            dFGlobals.dFRibbon.SetDefaultWorkbook();
        }

        #region >> Formatting Form Button clicks

        /// <summary>
        /// Get the current report column position
        /// </summary>
        private int GetReportColumn()
        {
            // Zero means no report column. OpenReportDesigner then falls back to GetReportRow.
            int iColumn = 0;
            if (string.IsNullOrEmpty(dFGlobals.ActiveSheetReportRange)) return iColumn;

            dFReportDefinition dFRpt = dFGlobals.dFReportDefinition[dFGlobals.ActiveWorkbookName][dFGlobals.ActiveSheetReportRange];

            Excel.Range rng;
            rng = Helpers.AddinHost.Addin.Application.ActiveCell.Worksheet.Range[dFRpt.RangeName];
            Excel.Range rngActiveCell;
            rngActiveCell = Helpers.AddinHost.Addin.Application.ActiveCell;

            // Data columns run from rng.Column + 1 + RowHeaderLines to the range's last column
            // minus one. For example, a range at column 2 that is 10 columns wide with one row
            // header line accepts columns 4 to 10.
            if (rngActiveCell.Column < rng.Column + 1 + dFRpt.RowHeaderLines || rngActiveCell.Column > rng.Column + rng.Columns.Count - 1)
            {
                iColumn = 0;
                return iColumn;
            }

            // Only a cell in the top rows (headings plus header lines) is treated as a column ID.
            // Lower cells leave the result at 0.
            if (rngActiveCell.Row <= rng.Row + 1 + dFRpt.ReportHeadings.Count + dFRpt.RowHeaderLines)
            {
                // If the active cell is empty, Value is null, and an empty string is used.
                string sCellValue = Convert.ToString((object)rngActiveCell.get_Offset(0,0).Value);
                // The section index is offset by 2 to give the designer's column position.
                iColumn = dFRpt.FindReportSectionIndexByID(dFRpt.ColumnSections, sCellValue, 0) + 2;
            }

            return iColumn;
        }

        /// <summary>
        /// Get the current report row position
        /// </summary>
        private int GetReportRow()
        {
            // Three is the value returned when no report row applies.
            int iRow = 3;
            if (string.IsNullOrEmpty(dFGlobals.ActiveSheetReportRange)) return iRow;

            dFReportDefinition dFRpt = dFGlobals.dFReportDefinition[dFGlobals.ActiveWorkbookName][dFGlobals.ActiveSheetReportRange];
            Excel.Range rng;
            rng = Helpers.AddinHost.Addin.Application.ActiveCell.Worksheet.Range[dFRpt.RangeName];
            Excel.Range rngActiveCell;
            rngActiveCell = Helpers.AddinHost.Addin.Application.ActiveCell;

            // Valid rows start below the headings and column header lines and end two rows above
            // the range's last row.
            if (rngActiveCell.Row < rng.Row + 1 + dFRpt.ReportHeadings.Count + dFRpt.ColumnHeaderLines || rngActiveCell.Row >= rng.Row + rng.Rows.Count - 1)
            {
                return iRow;
            }

            // The row ID is read from the range's first column on the active row, not from the
            // active cell.
            string sCellValue = Convert.ToString((object)((Excel.Range)rng.Worksheet.Cells[rngActiveCell.Row, rng.Column]).Value);
            // The section index is offset by 3 to give the designer's row position.
            iRow = dFRpt.FindReportSectionIndexByID(dFRpt.RowSections, sCellValue, 0) + 3;

            return iRow;

        }

        private void OpenReportDesigner(object sender, RibbonControlEventArgs e)
        {
            if (!IsTrialExpired())
            {
                // Gated on the Open Library button's state, which ApplyAccessRights sets from bit
                // 1.
                if (rbtOpenLibrary.Enabled)
                {
                    // A workbook with no worksheets is opened through dFOpenWorkbook before the
                    // form reads the active cell.
                    if (Helpers.AddinHost.Addin.Application.ActiveWorkbook.Worksheets.Count == 0)
                    {
                        dFGlobals.dFOpenWorkbook(dFGlobals.ActiveWorkbookName);
                    }
                    dFGlobals.ReportDesignerForm = new frmDesigner();
                    dFGlobals.ReportDesignerForm.CurrentCol = GetReportColumn();
                    // The row is used only when the active cell gave no column position.
                    if (dFGlobals.ReportDesignerForm.CurrentCol == 0)
                    {
                        dFGlobals.ReportDesignerForm.CurrentRow = GetReportRow();
                    }
                    dFGlobals.ReportDesignerForm.StartPosition = FormStartPosition.CenterParent;
                    dFGlobals.ReportDesignerForm.ShowDialog();
                    dFGlobals.PropertyGridModel = "";

                    if (dFGlobals.ReportDesignerForm.DialogResult == DialogResult.OK)
                    {
                        if (dFGlobals.ReportDesignerForm.ReportDesign.Warnings == 0)
                        {
                            // The form reference is cleared before the sheet locking update and
                            // refresh run. It is also cleared below for every other outcome.
                            dFGlobals.ReportDesignerForm = null;
                            dFGlobals.dFUpdateSheetLocking();
                            Refresh(false, dFGlobals.CancelRefreshOption);
                        }
                    }

                    dFGlobals.ReportDesignerForm = null;
                }
            }
        }

        private void OpenImportReport(object sender, RibbonControlEventArgs e)
        {
            if (!IsTrialExpired())
            {
                global::pelroNix.frmReportLibrary frmRptLib = new global::pelroNix.frmReportLibrary();
                frmRptLib.StartPosition = FormStartPosition.CenterParent;
                if (Helpers.AddinHost.Addin.Application.ActiveWorkbook.Worksheets.Count == 0)
                {
                    dFGlobals.dFOpenWorkbook(dFGlobals.ActiveWorkbookName);
                }
                // SelectionType must be set before ShowDialog so the library form opens in import
                // mode.
                frmRptLib.SelectionType = "ImportReport";
                frmRptLib.ShowDialog();
                frmRptLib.Close();
            }
        }

        private void ShowReportXml(object sender, RibbonControlEventArgs e)
        {
            if (!IsTrialExpired())
            {
                // Looks up the definition for the active workbook and the active sheet's report
                // range, then hands its XML to CopyReport.
                dFReportDefinition dFRpt = dFGlobals.dFReportDefinition[dFGlobals.ActiveWorkbookName][dFGlobals.ActiveSheetReportRange];
                CopyReport(dFRpt.XML);
            }
        }

        #endregion
    }
}
