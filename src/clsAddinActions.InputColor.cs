/*
 * Marks the input cells of a report result range and colours the other cells from template rows.
 * For each item row and column, it builds a "row:col" key from the row id in column 2 and the
 * column id in row 2. It looks that key up in the report definition's tuples and values. Keys with
 * a value, and no tuple containing "=?;", become unlocked input cells. Screen updating is paused
 * during the loop and turned back on only if it was on before.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;
using Excel = Microsoft.Office.Interop.Excel;

namespace pelroNix
{
    public partial class clsAddinActions
    {
        public void SetInputColor(dFReportDefinition oRptDefn, Excel.Range oResultRng, int nFirstRow, int nItems, int nColumns,
            Dictionary<string, int> oLastBlankRows)
        {

            // With no dimension map, item i sits in 1-based row i+1, so the template row stays
            // nFirstRow, the row just above the first item.
            int nLastBlank = nFirstRow - 1;
            int nRow;
            int nCol;
            // Each suppressed dimension already passed shifts later blank rows down by one.
            int nSuppLines = 0;
            bool bIsTuple = false;

            bool bScreenUpdating = Helpers.AddinHost.Addin.Application.ScreenUpdating;
            if (bScreenUpdating) { Helpers.AddinHost.Addin.Application.ScreenUpdating = false; }

            string strDimension;
            string strLastDim = "";

            for (int i = nFirstRow; i < nFirstRow + nItems; i++)
            {
                if (oLastBlankRows != null)
                {
                    strDimension = Convert.ToString(oResultRng.Cells[i + 1, 1].Value);
                    if (strDimension != strLastDim)
                    {
                        // The test uses the dimension being left, so a suppressed dimension pushes
                        // down only the dimensions after it. Example: leaving suppressed "A" for
                        // "B" mapped to 10 gives nLastBlank 11, so the template row is 12.
                        if (oRptDefn.AddSuppressed.Contains(strLastDim))
                        {
                            nSuppLines = nSuppLines + 1;
                        }

                        if (oLastBlankRows.ContainsKey(strDimension))
                        {
                            nLastBlank = oLastBlankRows[strDimension] + nSuppLines;
                        }
                        strLastDim = strDimension;
                    }
                }
                
                if (int.TryParse(Convert.ToString(oResultRng.Cells[i + 1, 2].Value), out nRow))
                {
                }
                else
                {
                    // A non-numeric row id becomes 0, and so does a non-numeric column id below.
                    nRow = 0;
                }

                for (int j = 0; j < nColumns; j++)
                {
                    if (int.TryParse(Convert.ToString(oResultRng.Cells[2, j + 1].Value), out nCol))
                    {
                    }
                    else
                    {
                        nCol = 0;
                    }

                    string strTuple = nRow.ToString() + ":" + nCol.ToString();

                    if (oRptDefn.Tuples.ContainsKey(strTuple))
                    {
                        // A tuple whose XML text contains "=?;" keeps the cell out of input
                        // handling even when a value exists.
                        bIsTuple = XElement.Parse(oRptDefn.Tuples[strTuple]).Value.Contains("=?;");
                    }
                    else
                    { bIsTuple = false; }

                    if (bIsTuple == false)
                    {
                        if (oRptDefn.Values.ContainsKey(nRow.ToString() + ":" + nCol.ToString()) == true)
                        {
                            oResultRng.Cells[i + 1, j + 1].Locked = false;
                            oResultRng.Cells[i + 1, j + 1].Interior.Color = oRptDefn.InputBackColor;
                            continue;
                        }
                    }
                    
                    if (oRptDefn.UseExcelFormatting == true)
                    {
                        // -4142 is Excel's no-fill colour index. A filled template cell passes on
                        // its RGB colour, and an unfilled one passes on the no-fill index, which
                        // clears the target cell.
                        if (oResultRng.Cells[nLastBlank + 1, j + 1].Interior.ColorIndex != -4142)
                        {
                            oResultRng.Cells[i + 1, j + 1].Interior.Color = oResultRng.Cells[nLastBlank + 1, j + 1].Interior.Color;
                        }
                        else
                        {
                            oResultRng.Cells[i + 1, j + 1].Interior.ColorIndex = oResultRng.Cells[nLastBlank + 1, j + 1].Interior.ColorIndex;
                        }
                    }

                }
            }

            if (bScreenUpdating) { Helpers.AddinHost.Addin.Application.ScreenUpdating = true; }
        }
    }
}
