/*
 * Adds worksheet rows and columns by copying from a neighbour and records runs of repeated values
 * across a row. DuplicateRow inserts a row and pastes the row above into it. InsertCellsAndClear
 * inserts columns, optionally filled with copies of one column. Both methods use Excel's
 * clipboard, so each ends copy mode and pumps messages with DoEvents afterwards; some failures
 * while pasting or clearing are swallowed by empty catches.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Forms;
using System.Reflection;
using Microsoft.Office.Interop.Excel;
namespace pelroNix
{
    public partial class clsAddinActions
    {
        /// <summary>
        /// Reads only the first row of oCopyRange and adds each new non-empty value to
        /// odFormattedCells as {its position in the dictionary, the length of its first run}. Empty
        /// cells are skipped without ending a run, and a value already present is not added again.
        /// Example with an empty dictionary: A, A, empty, B gives A → {0,2} and B → {1,1}.
        /// </summary>
        private void IndexRunsOfValues(Worksheet oWS, Microsoft.Office.Interop.Excel.Range oCopyRange, OrderedDictionary odFormattedCells)
        {
            string sCell = "";
            string sFC;
            int iCondCount = 0;
            Worksheet oWSSource = oWS;
            string[] sAddresses = { dFGlobals.ColumnLetter(oCopyRange.Column), oCopyRange.Row.ToString(), ":", dFGlobals.ColumnLetter(oCopyRange.Column + oCopyRange.Columns.Count - 1), oCopyRange.Row.ToString() };
            Microsoft.Office.Interop.Excel.Range oColumnBack;

            oColumnBack = oWSSource.get_Range(string.Concat(sAddresses), Type.Missing);
            object[,] oCondFmtCols = (object[,])oColumnBack.Value2;

            // The array has one row, so Length equals the column count and the loop visits each
            // column once.
            for (int iColumnIndex = 1; iColumnIndex <= oCondFmtCols.Length; iColumnIndex++)
            {
                sFC = (oCondFmtCols[1, iColumnIndex] == null ? "" : oCondFmtCols[1, iColumnIndex].ToString());
                if (!String.IsNullOrEmpty(sFC))
                {
                    if (sCell != "")
                    {
                        if (sCell != sFC)
                        {
                            if (!odFormattedCells.Contains(sCell))
                                odFormattedCells.Add(sCell, new int[] { odFormattedCells.Count, iCondCount });
                            iCondCount = 0;
                        }
                    }
                    iCondCount = iCondCount + 1;
                    sCell = sFC;
                }
            }
            // Records the final run, which the loop only records when a different value follows
            // it.
            if (iCondCount > 0)
            {
                if (!odFormattedCells.Contains(sCell))
                    odFormattedCells.Add(sCell, new int[] { odFormattedCells.Count, iCondCount });
            }
        }

        private void InsertCellsAndClear(Worksheet oWS, Microsoft.Office.Interop.Excel.Range oCopyRange, Microsoft.Office.Interop.Excel.Range oTargetCol, string sFormulaSource, int iFormatHorizOffset, int iFormatWidth)
        {
            // Example: target column 5 with offset 3 gives column 7, so the address ends at G.
            string sFormulaCell = sFormulaSource + ":" + dFGlobals.ColumnLetter(oTargetCol.Column + iFormatHorizOffset - 1);
            Worksheet oWSTarget = oWS;
            Microsoft.Office.Interop.Excel.Range oLastColumn;

            if (iFormatWidth != 0)
            {
                // Puts the column iFormatWidth columns right of oCopyRange on the clipboard, so
                // the Insert below inserts copies of that column rather than blank columns.
                string sCopyColumn = dFGlobals.ColumnLetter(oCopyRange.Column + iFormatWidth);
                oWSTarget.get_Range(sCopyColumn + ":" + sCopyColumn, Type.Missing).Copy(Type.Missing);
            }

            oLastColumn = oWSTarget.get_Range(sFormulaCell, Type.Missing).EntireColumn;
            oLastColumn.Insert(XlInsertShiftDirection.xlShiftToRight, Type.Missing);
            // Ends copy mode so later inserts do not paste the clipboard again.
            Helpers.AddinHost.Addin.Application.CutCopyMode = 0;
            System.Windows.Forms.Application.DoEvents();

            if (iFormatWidth != 0)
            {
                oLastColumn = oWSTarget.get_Range(sFormulaCell, Type.Missing);
                try
                {
                    // Removes the copied constant values but keeps formulas and formats;
                    // SpecialCells throws when the range has no constants, and the empty catch
                    // absorbs this.
                    oLastColumn.SpecialCells(Microsoft.Office.Interop.Excel.XlCellType.xlCellTypeConstants, Type.Missing).Clear();
                }
                catch
                {
                }
            }
        }


        public void DuplicateRow(Worksheet oWS, dFReportDefinition oRptDefn, Microsoft.Office.Interop.Excel.Range oCopyRow, double dRowHeight, bool bClearContents)
        {
            int iRow = oCopyRow.Row;
            string sRow = iRow.ToString() + ":" + iRow.ToString();
            Microsoft.Office.Interop.Excel.Range oRowCopy = oWS.get_Range(sRow, Type.Missing).EntireRow;

            // When contents are kept, the new row takes the source row's current height.
            if (!bClearContents)
                dRowHeight = oRowCopy.RowHeight;

            // Shifts the source row down by one and leaves an empty row at iRow, which sRow now
            // addresses.
            oRowCopy.Insert(XlInsertShiftDirection.xlShiftDown, Type.Missing); //could still fail if cf on row goes beyond cf limit row on worksheet

            try
            {
                //06 Oct 2023 : Restored line from v9. Else loses CF and DV if row copied overwrites subsequent rows, and could also exceed 3-rule limit for subsequent rows
                oWS.Range[(iRow - 1) + ":" + (iRow - 1), Type.Missing].EntireRow.Copy(Type.Missing);

                // Re-fetches the inserted row so it can receive the copy of the row above it. For
                // iRow 1 the source address is row 0, which throws and skips all of the pasting.
                oRowCopy = oWS.get_Range(sRow, Type.Missing).EntireRow;
                // If the sheet has any conditional formats, they are merged while pasting;
                // otherwise only formats and formulas are pasted, so constants are not copied.
                if (oWS.Cells.FormatConditions.Count > 0)
                    oRowCopy.PasteSpecial(Microsoft.Office.Interop.Excel.XlPasteType.xlPasteAllMergingConditionalFormats, Microsoft.Office.Interop.Excel.XlPasteSpecialOperation.xlPasteSpecialOperationNone, false, false);
                else
                {
                    oRowCopy.PasteSpecial(Microsoft.Office.Interop.Excel.XlPasteType.xlPasteFormats, Microsoft.Office.Interop.Excel.XlPasteSpecialOperation.xlPasteSpecialOperationNone, false, false);
                    oRowCopy.PasteSpecial(Microsoft.Office.Interop.Excel.XlPasteType.xlPasteFormulas, Microsoft.Office.Interop.Excel.XlPasteSpecialOperation.xlPasteSpecialOperationNone, false, false);
                }

                oRowCopy = oWS.get_Range(sRow, Type.Missing);
                // SpecialCells throws when the row holds no constants, which jumps past the height
                // assignment to the catch.
                if (bClearContents)
                    oRowCopy.SpecialCells(Microsoft.Office.Interop.Excel.XlCellType.xlCellTypeConstants, Type.Missing).Clear();

                // A height of zero leaves whatever height the inserted row received.
                if (dRowHeight != 0)
                    oRowCopy.RowHeight = dRowHeight;
            }
            catch
            {
            }

            // Runs even after a failure, so copy mode never stays active.
            Helpers.AddinHost.Addin.Application.CutCopyMode = 0;
            System.Windows.Forms.Application.DoEvents();
        }

    }
}
