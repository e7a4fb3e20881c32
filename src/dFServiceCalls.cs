using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;

namespace pelroNix
{
    // Rights checked by the automation API before a data job; bits of the user's addinactions.
    public static class NetWebAPI2
    {
        public static class Constants
        {
            public static class Security
            {
                public static class Privileges
                {
                    public const int SendData = 8;
                    public const int LoadData = 64;
                    public const int ExtractData = 128;
                    public const int RunBusinessRule = 256;
                }
            }
        }
    }

    /// <summary>
    /// Ribbon commands of the data manager, refresh and job status.
    /// </summary>
    public static class Functions
    {
        /// <summary>
        /// Runs after the extract dialog closes (its OK has already extracted): the dialog is
        /// released.
        /// </summary>
        public static void LogFormDataExit()
        {
            dFGlobals.DataManagerForm = null;
        }

        /// <summary>
        /// The defined name sName of the workbook, or null. sScope "WS" looks only at names of the
        /// active sheet; "ALL" also at workbook names and names of other sheets.
        /// </summary>
        public static Excel.Name FindName(Excel.Workbook oWorkbook, string sName, string sScope)
        {
            if (oWorkbook == null) return null;
            Excel.Name oFound = null;
            string sActiveSheet = oWorkbook.ActiveSheet == null ? "" : (string)oWorkbook.ActiveSheet.Name;
            foreach (Excel.Name oName in oWorkbook.Names)
            {
                string sFull = oName.Name;
                int nBang = sFull.LastIndexOf('!');
                string sBare = nBang < 0 ? sFull : sFull.Substring(nBang + 1);
                string sSheet = nBang < 0 ? "" : sFull.Substring(0, nBang).Trim('\'').Replace("''", "'");
                if (!string.Equals(sFull, sName, StringComparison.OrdinalIgnoreCase) && !string.Equals(sBare, sName, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                if (sScope == "WS" && !string.Equals(sSheet, sActiveSheet, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                // a name of the active sheet wins over a workbook name of the same bare name
                if (oFound == null || string.Equals(sSheet, sActiveSheet, StringComparison.OrdinalIgnoreCase))
                {
                    oFound = oName;
                }
            }
            return oFound;
        }
    }

    public static class dFGeneral
    {
        public static void SetMousePointer(Excel.XlMousePointer ePointer)
        {
            if (Helpers.AddinHost.Addin == null) return;
            try
            {
                Helpers.AddinHost.Addin.Application.Cursor = ePointer;
            }
            catch (Exception)
            {
                // Excel refuses the cursor while it is busy; the pointer is only a hint
            }
        }

        // After logon: the server's settings (timeouts, batch sizes, ...) replace the defaults.
        public static void InitWebConnection()
        {
            dFGlobals.ServerSettings = dFServerSettings.GetWebService();
        }
    }

    public static class Connectivity
    {
        // The worksheet names of the active workbook.
        public static HashSet<string> ListWorksheetsInSupportFile()
        {
            HashSet<string> hSheets = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            Excel.Workbook oWorkbook = Helpers.AddinHost.Addin.Application.ActiveWorkbook;
            if (oWorkbook == null) return hSheets;
            foreach (Excel.Worksheet oSheet in oWorkbook.Worksheets)
            {
                hSheets.Add(oSheet.Name);
            }
            return hSheets;
        }
    }
}
