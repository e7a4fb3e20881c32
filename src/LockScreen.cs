using Helpers;
using Excel = Microsoft.Office.Interop.Excel;

namespace pelroNix
{
    /// <summary>
    /// Keeps the user out of Excel while a long action runs on a workbook: input is blocked and
    /// the wait cursor is shown until the lock is cleared.
    /// </summary>
    public static class LockScreen
    {
        public static void SetLockScreen(Excel.Workbook oWB)
        {
            Excel.Application oApp = AddinHost.Addin.Application;
            oApp.Interactive = false;
            oApp.Cursor = Excel.XlMousePointer.xlWait;
        }

        public static void ClearLockScreen(Excel.Workbook oWB, object oState)
        {
            Excel.Application oApp = AddinHost.Addin.Application;
            oApp.Cursor = Excel.XlMousePointer.xlDefault;
            oApp.Interactive = true;
        }
    }
}
