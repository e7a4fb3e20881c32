using Helpers;
using Excel = Microsoft.Office.Interop.Excel;

namespace pelroNix
{
    /// <summary>
    /// The refresh the progress dialog runs (dFGlobals.ProcessAction): the active sheet of a
    /// workbook refresh (REFRESHWBWS) or of a worksheet refresh (REFRESHWS), with the dialog
    /// showing progress, as RefreshWorksheet does without it.
    /// </summary>
    public static class LockScreen
    {
        public static void SetLockScreen(Excel.Workbook oWB)
        {
            AddinHost.Wrapper.AddinRibbon.RefreshMenu(dFGlobals.ProcessActionForm, true);
        }

        public static void ClearLockScreen(Excel.Workbook oWB, object oState)
        {
            AddinHost.Wrapper.AddinRibbon.RefreshMenu(dFGlobals.ProcessActionForm, false);
        }
    }
}
