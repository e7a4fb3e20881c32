/*
 * Excel add-in handlers that grow a report grid by inserting child members of a dimension, and
 * that change drill-expansion depth. InsertDimensionRows reads every parameter from a
 * '~'-separated button Tag, looks up the children of one member, inserts one copied column or row
 * per child, and relabels each. It then re-registers the enlarged grid through RefreshGridRanges.
 * HandleExpandClick hands its Tag to ApplyDrillExpansion, which edits DrillExpandLevels on report
 * sections and then refreshes once. FindAddIn returns a COM add-in by name, or null if the lookup
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Data;

using Microsoft.Office.Core;
using Microsoft.Office.Tools;
using Microsoft.Office.Tools.Excel;
using Microsoft.Office.Interop.Excel;
using Excel = Microsoft.Office.Interop.Excel;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using Helpers;

namespace pelroNix
{
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    public sealed partial class lorbeLixAddin : Microsoft.Office.Tools.AddInBase
    {
        #region "Excel Calcs"

        private void InsertDimensionRows(Microsoft.Office.Core.CommandBarButton ctrl, ref bool CancelDefault)
        {
            // Wait cursor and screen updating are restored in the finally block, even when a step
            // throws.
            AddinHost.Addin.Application.Cursor = Excel.XlMousePointer.xlWait;
            AddinHost.Addin.Application.ScreenUpdating = false;
            try
            {
            string sLDString, MemberString = "";

            Excel.Worksheet dFSheet = AddinHost.Addin.Application.ActiveSheet;

            // Tag fields: 0 grid range name, 1 dimension, 2 hierarchy, 3 layout flag, 4 parent
            // member key, 5 '$'-split address, 6–8 row offset, column offset and label level.
            Excel.Range TopLeft = (dFSheet.get_Range(ctrl.Tag.ToUpper().Split('~')[0]));

            string sCB = ctrl.Tag.Split('~')[5];
            string[] C = sCB.Split('$');

            int iCol = Convert.ToInt32(ctrl.Tag.Split('~')[6]);
            int iRow = Convert.ToInt32(ctrl.Tag.Split('~')[7]);
            int iLvlNo = Convert.ToInt32(ctrl.Tag.Split('~')[8]);

            dFCurrentView dFCV = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFCV;

            DataTable dt = dFGlobals.GetApplicationData("DIMENSIONMEMBERS", ctrl.Tag.Split('~')[1] + "." + ctrl.Tag.Split('~')[2]);

            DataRow[] dfr;
            // Time members are matched by MemberId prefix and level. Other dimensions use a
            // HL_<hierarchy>_Parent column. Single quotes are doubled so they cannot end the
            // filter literal.
            if (dFCV.dFTimeDimension == ctrl.Tag.Split('~')[1])
            {
                DataRow dr = dt.Rows.Find(ctrl.Tag.Split('~')[4]);
                int intLevelNumber = Convert.ToInt32(dr["LevelNumber"].ToString());
                // Children are rows whose MemberId starts with the parent's MemberId plus '_' and
                // whose level is exactly one deeper, e.g. parent level 2 selects level-3 rows.
                dfr = dt.Select("[MemberId] LIKE '" + dr["MemberId"].ToString().Replace("'", "''") + "_%' AND [LevelNumber] = " + (intLevelNumber + 1));
            }
            else
                dfr = dt.Select("[HL_" + ctrl.Tag.Split('~')[2] + "_Parent] = '" + ctrl.Tag.Split('~')[4].Replace("'", "''") + "'");

            if (ctrl.Tag.Split('~')[3] == "C")   // CROSSTAB              
            {
                // Each child inserts a copy of column C[1] over the grid's full height at the
                // grid's top row, shifting cells right.
                sLDString = "$" + C[1] + "$" + TopLeft.Row;

                for (int j = 0; j < dfr.Length; j++)
                {
                    Object RC = dFSheet.get_Range(sLDString + ":" + C[1] + (TopLeft.Row + TopLeft.Rows.Count - 1)).Copy(System.Type.Missing);

                    Excel.Range R = dFSheet.get_Range(sLDString);
                    Object RI = R.Insert(Excel.XlInsertShiftDirection.xlShiftToRight, System.Type.Missing);
                    // Clears copy mode after each insert, so the next loop pass starts a fresh
                    // copy.
                    AddinHost.Addin.Application.CutCopyMode = 0;

                    // Recorded once: the block spans dfr.Length columns from R's column, e.g. 3
                    // children starting at column F give F through H.
                    if (j == 0)
                        MemberString = "$" + dFGlobals.ColumnLetter(R.Column) + "$" + TopLeft.Row + ":$" +
                            dFGlobals.ColumnLetter(R.Column + dfr.Length - 1) + "$" +
                            (TopLeft.Row + TopLeft.Rows.Count - 1);

                    string sColLetter = dFGlobals.ColumnLetter(R.Column);
                    // Only rows from iCol downward are cleared. With TopLeft at row 5, 10 rows
                    // high and iCol 3, rows 7 to 14 are cleared.
                    string sLS = "$" + sColLetter + "$" + (TopLeft.Row + iCol - 1) + ":$" +
                        sColLetter + "$" + (TopLeft.Row + TopLeft.Rows.Count - 1);

                    R = dFSheet.get_Range(sLS);

                    try
                    {
                        // Clears typed constants and leaves formulas. SpecialCells throws when no
                        // constants exist, so the empty catch covers columns with nothing to
                        // clear.
                        Object C1 = R.SpecialCells(Excel.XlCellType.xlCellTypeConstants).ClearContents();
                    }
                    catch
                    {
                    }

                    // The child's label goes in grid row iLvlNo + 1 of the inserted column.
                    TopLeft.Cells[iLvlNo + 1, R.Column - TopLeft.Column + 1].Value2 = dfr[j]["Label"].ToString();
                }
            }
            else
            {
                // Row layout mirrors the crosstab: row C[2] is copied across the grid's width and
                // inserted shifting down.
                sLDString = "$" + dFGlobals.ColumnLetter(TopLeft.Column) + "$" + C[2];

                for (int j = 0; j < dfr.Length; j++)
                {
                    Object RC = dFSheet.get_Range(sLDString + ":" + dFGlobals.ColumnLetter(TopLeft.Column + TopLeft.Columns.Count - 1) + C[2]).Copy(System.Type.Missing);

                    Excel.Range R = dFSheet.get_Range(sLDString);
                    Object RI = R.Insert(Excel.XlInsertShiftDirection.xlShiftDown, System.Type.Missing);
                    AddinHost.Addin.Application.CutCopyMode = 0;

                    if (j == 0)
                        MemberString = "$" + dFGlobals.ColumnLetter(TopLeft.Column) + "$" + R.Row + ":$" +
                              dFGlobals.ColumnLetter(TopLeft.Column + TopLeft.Columns.Count - 1) + "$" + (R.Row + dfr.Length - 1);

                    // Clearing starts iRow columns into the grid and runs to its last column, on
                    // the inserted row only.
                    string sRowString = dFGlobals.ColumnLetter(TopLeft.Column + iRow - 1);

                    string sLS = "$" + sRowString + "$" + R.Row + ":$" + dFGlobals.ColumnLetter(TopLeft.Column + TopLeft.Columns.Count - 1) + "$" + R.Row;

                    R = dFSheet.get_Range(sLS);

                    try
                    {
                        Object C1 = R.SpecialCells(Excel.XlCellType.xlCellTypeConstants).ClearContents();
                    }
                    catch
                    {
                    }

                    // The label is written in grid column iLvlNo of the inserted row.
                    TopLeft.Cells[R.Row - TopLeft.Row + 1, iLvlNo].Value2 = dfr[j]["Label"].ToString();
                }
            }

            // Skipped when there are no children, because MemberString would still be empty.
            if (dfr.Length != 0)
            {
                Dictionary<string, string> recTemp = AddinHost.Addin.FindAllNamedRangesLike(ctrl.Tag.Split('~')[0].ToUpper(), "WS");
                AddinHost.Wrapper.AddinRibbon.RefreshGridRanges(dFCV, recTemp, dFSheet.get_Range(MemberString));
            }

            }
            finally
            {
                AddinHost.Addin.Application.ScreenUpdating = true;
                AddinHost.Addin.Application.Cursor = Excel.XlMousePointer.xlDefault;
            }
        }

        private void HandleExpandClick(Microsoft.Office.Core.CommandBarButton ctrl, ref bool CancelDefault)
        {
            if (ctrl.Tag == "")
                return;

            List<string> ExpandList = new List<string>(new string[] { ctrl.Tag.ToString() });
            // Tag is blanked before processing, so a repeat click returns at the guard above.
            ctrl.Tag = "";

            ApplyDrillExpansion(ExpandList);
        }

        private void ApplyDrillExpansion(List<string> PendingList)
        {
            string[] pendingValues;

            dFReportDefinition dFRD = dFGlobals.dFReportDefinition[dFGlobals.ActiveWorkbookName][dFGlobals.ActiveSheetReportRange];
            clsReportSection rSec;
            int cmEntry;

            // Entry fields: 0 "erow" selects row sections, 1 direction, 3 dimension, 4
            // rangeExpansions index, 5 explicit level.
            for (int i = 0; i < PendingList.Count; i++)
            {
                pendingValues = PendingList[i].Split('~');
                cmEntry = Convert.ToInt32(pendingValues[4]);

                if (pendingValues[0] == "erow")
                    rSec = dFRD.RowSections[rangeExpansions[cmEntry].Index];
                else
                    rSec = dFRD.ColumnSections[rangeExpansions[cmEntry].Index];

                for (int j = 0; j < rSec.Cells.Count; j++)
                {
                    // Only the first Expand cell for the matching dimension is changed. The break
                    // stops the search there.
                    if (rSec.Cells[j].Action.StartsWith("Expand"))
                    {
                        if (rSec.Cells[j].Dimension == pendingValues[3])
                        {
                            string value = pendingValues[1];

                            if (value == "U")
                            {
                                // "U" first clamps the level to MaxLevels − 1 and then decrements,
                                // e.g. MaxLevels 4 and level 6 become 3, then 2. "D" increments
                                // with no cap, and any other value sets pendingValues[5].
                                if (rSec.Cells[j].DrillExpandLevels > (rangeExpansions[cmEntry].MaxLevels - 1))
                                    rSec.Cells[j].DrillExpandLevels = rangeExpansions[cmEntry].MaxLevels - 1;
                                rSec.Cells[j].DrillExpandLevels--;
                            }
                            else if (value == "D") rSec.Cells[j].DrillExpandLevels++;
                            else rSec.Cells[j].DrillExpandLevels = Convert.ToInt32(pendingValues[5]);

                            break;
                        }
                    }
                }
            }

            // A single refresh follows all edits, not one per entry.
            AddinHost.Wrapper.AddinRibbon.Refresh(false, dFGlobals.CancelRefreshOption);
        }

        private COMAddIn FindAddIn(string sName)
        {
            COMAddIn result = null;

            try
            {
                // COMAddIns.Item takes its index by ref as object, so the name is boxed first. Any
                // lookup failure leaves result null.
                COMAddIns COMs = AddinHost.Addin.Application.COMAddIns;

                object ItemIndex = sName;
                result = COMs.Item(ref ItemIndex);
            }
            catch (System.Exception)
            {
            }

            return result;
        }

        #endregion
    }
}
