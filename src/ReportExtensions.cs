namespace pelroNix
{
    /// <summary>
    /// A report's bands are numbered in its id column (column 2) and id row (row 2); a cell's band
    /// pair is the tuple key "rowId:columnId". 0 means the cell is outside a band.
    /// </summary>
    internal static class ReportExtensions
    {
        internal static int GetBandColumnOffset(this lorbeLixAddin addin, Microsoft.Office.Interop.Excel.Range topCell, Microsoft.Office.Interop.Excel.Range currentCell) => addin.GetRowCellID(topCell, currentCell);

        internal static int GetBandRowOffset(this lorbeLixAddin addin, Microsoft.Office.Interop.Excel.Range topCell, Microsoft.Office.Interop.Excel.Range currentCell) => addin.GetColCellID(topCell, currentCell);
    }
}
