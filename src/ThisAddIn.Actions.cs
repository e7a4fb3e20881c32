/*
 * Copies one column's formats and validation onto a named range and sets that range's column
 * width, and separately records runs of equal values down a column. Pasting goes through Selection
 * and the clipboard, so it moves the selection. Runs are stored in the caller's OrderedDictionary
 * as text mapped to insertion index and first-run length.
 */
using System;
using System.Linq;
using System.Collections.Specialized;
using System.Windows.Forms;
using System.Collections.Generic;
using Excel = Microsoft.Office.Interop.Excel;
using System.IO.Compression;
using Helpers;

namespace pelroNix
{
    public partial class clsAddinActions
    {
		private void PasteRangeWithFormats(Excel.Worksheet xlWS, Excel.Range rngStart, string pnlName, int extRows, int extCols, int extColStart)
            {
            // Zero means no start column was given; with extCols 3 it becomes 4, so the copied
            // column is the fifth of rngStart.
            if (extColStart == 0)
            	extColStart = extCols + 1;
			double extRng;
            string colLtr = ExtractColumnLetters(((Excel.Range)rngStart.Cells[1, 1 + extColStart]).get_Address(0, 0));
            xlWS.get_Range(colLtr + ":" + colLtr, System.Type.Missing).Select();
            AddinHost.Addin.Application.Selection.Copy();
            
            colLtr = ExtractColumnLetters(((Excel.Range)rngStart.Cells[1, extRows]).get_Address(0, 0));
            Excel.Range widthCol = xlWS.get_Range(colLtr + ":" + colLtr, System.Type.Missing).EntireColumn;
            // The width is read with the column shown, then it is hidden again, so its visibility
            // ends as it began.
            if ((bool)widthCol.Hidden)
            	{
            	widthCol.Hidden = false;
            	extRng = (double)widthCol.ColumnWidth;
            	widthCol.Hidden = true;
				}
			else
				{
				extRng = (double)widthCol.ColumnWidth;
				}
            xlWS.get_Range(pnlName, System.Type.Missing).Select();
            AddinHost.Addin.Application.Selection.PasteSpecial(Excel.XlPasteType.xlPasteFormats);
            AddinHost.Addin.Application.Selection.PasteSpecial(Excel.XlPasteType.xlPasteValidation);
            AddinHost.Addin.Application.CutCopyMode = 0;
            Application.DoEvents();
            Excel.Range pnlCol = xlWS.get_Range(pnlName, System.Type.Missing).EntireColumn;
            // A panel column exactly 1 wide keeps that width.
            if (pnlCol.ColumnWidth != 1)
            	pnlCol.ColumnWidth = extRng;
			}

        private void BuildValueRuns(Excel.Worksheet xlWS, Excel.Range rngCol, System.Collections.Specialized.OrderedDictionary uniques)
        {
            string startValue = "";
            string cell;
            string colLtr = ExtractColumnLetters(((Excel.Range)rngCol.Cells[1, 1]).get_Address(0, 0));
            int runCount = 0;

            var inputRange = xlWS.Range[
                colLtr + rngCol.Row + ":" + colLtr + (rngCol.Row + rngCol.Rows.Count - 1)
            ];

            object[,] arr = (object[,])inputRange.Value2;
            // Value2 of a one-column block is an n-by-1 array with 1-based bounds, so Length
            // equals the row count.
            for (int i = 1; i <= arr.Length; i++)
            {
                object xx = arr[i, 1];
                cell = (xx == null) ? "" : xx.ToString();
                // Blank cells are skipped without ending a run, so A, blank, A counts as one run
                // of 2.
                if (!string.IsNullOrEmpty(cell))
                {
                    if (!startValue.Equals(""))
                        if (!startValue.Equals(cell))
                        {
                            // Only a value's first run is kept: A, A, B, A gives A [0,2] and B
                            // [1,1].
                            if (!uniques.Contains(startValue))
                                uniques.Add(startValue, new int[] { uniques.Count, runCount });
                            runCount = 0;
                        }
                    runCount++;
                    startValue = cell;

                }
            }
            // The last run is never closed by a change, so it is recorded here.
            if (runCount != 0)
            { 
                if (!uniques.Contains(startValue))
                    uniques.Add(startValue, new int[] { uniques.Count, runCount });
            }
        }
	}
    
}
