using System;
using System.Collections.Generic;
using Excel = Microsoft.Office.Interop.Excel;

namespace pelroNix
{
    public partial class dFAddinRibbon
    {
        /// <summary>
        /// For each named grid in RangeNames, builds a grid query from its paired value range plus
        /// the slicer of oCV, runs the report and renders the result into the sheet.
        /// </summary>
        public void RefreshGridRanges(dFCurrentView oCV , Dictionary<string,string> RangeNames, Excel.Range oPartialGridRange)
        {
            Excel.Name eGrid;
            Excel.Name eValue;

            string cubeName = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].SelectedCube;
            dFApplication dFApp = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication];
            foreach (KeyValuePair<string, string> keyValue in RangeNames)
            {
                eGrid = Helpers.AddinHost.Addin.FindNamedRange(keyValue.Key, "WS");
                // The value range is found by replacing "_G" with "_V" in the grid name; a grid
                // without such a name uses the current view with only oCV's slicer merged.
                string nameV = keyValue.Key.Replace("_G", "_V");
                eValue = Helpers.AddinHost.Addin.FindNamedRange(nameV, "WS");

                dFCurrentView oCVValue = new dFCurrentView(dFApp.dFCV);
                cubeName = dFApp.SelectedCube;   // each grid starts from the selected cube, not the one an earlier grid's value range named
                if (eValue != null)
                {
                    // Skips this grid when the value range's tuples cannot be filled; cubeName may
                    // be changed by reference.
                    if (!Fill_TuplesCurrentView(nameV, oCVValue, eValue.RefersToRange, ref cubeName))
                        continue;

                }
                oCVValue.MergeSlicer(oCV.Slicer);

                Excel.Range gridRange = eGrid.RefersToRange;
                int nRows = 0;
                int nColumns = 0;
                string modTuplesQuery = BuildGridXml(cubeName, gridRange, oPartialGridRange,
                     oCVValue.dFMeasureDimension, ref nRows, ref nColumns);
                // An empty query means nothing to run, so the grid is left unchanged.
                if( modTuplesQuery != "" )
                {
                    string newRefreshCellQuery = dFWSActions.RunReport(dFApp, cubeName, oCVValue, modTuplesQuery,
                        "Refreshing Worksheet " + Helpers.AddinHost.Addin.Application.ActiveSheet.Name);
                    if (dFGlobals.dFCaptureReportInfo[0] == "gridrange")
                    {
                        System.IO.File.WriteAllText(dFGlobals.dFCaptureReportInfo[1] + ".out", newRefreshCellQuery);
                    }

                    // The render writes only into blank cells, which keeps the formulas among the
                    // data cells (nRows, nColumns: the first, 1-based); so their constants are
                    // cleared first, as a drill clears the cells it inserts before it refreshes them.
                    if (oPartialGridRange == null)
                    {
                        try { gridRange.get_Offset(nRows - 1, nColumns - 1).get_Resize(gridRange.Rows.Count - nRows + 1, gridRange.Columns.Count - nColumns + 1).SpecialCells(Excel.XlCellType.xlCellTypeConstants).ClearContents(); }
                        catch { }   // no constants: nothing to clear
                    }
                    // Worksheet writes are marshalled onto the UI thread.
                    Helpers.AddinHost.Addin.Dispatcher.Invoke(new Action(() =>
                        Helpers.AddinHost.Addin.AddinActions.ExcelRenderGridResults(gridRange, oPartialGridRange, newRefreshCellQuery, nRows, nColumns)));
                    newRefreshCellQuery = null;
                }
            }
        }
    }
}
