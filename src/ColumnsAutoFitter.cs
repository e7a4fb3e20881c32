using Excel = Microsoft.Office.Interop.Excel;

namespace pelroNix
{
    /// <summary>
    /// Late-bound call that fits the columns of a range to their contents; for a worksheet, the
    /// columns of its used range.
    /// </summary>
    internal static class ColumnsAutoFitter
    {
        public static object Invoke(object oTarget)
        {
            if (oTarget is Excel.Worksheet oWS)
            {
                return oWS.UsedRange.Columns.AutoFit();
            }
            return ((dynamic)oTarget).AutoFit();
        }
    }
}
