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
        // The job activity of the model ("<requests pending=\"n\" .../>"); sRequestId "" covers all requests.
        public static string ExecRun(string sModel, string sRequestId)
        {
            return dFWSActions.CheckJobActivity(sModel, sRequestId);
        }

        public static void ShowFormDataManagerWizard(frmDataManager oForm, string sModel, string sAction, bool bProcessAutomaticRule)
        {
            oForm.dFLoad(sModel, sAction, bProcessAutomaticRule);
        }

        /// <summary>
        /// Runs after the extract dialog closes (its OK has already extracted): the dialog is
        /// released.
        /// </summary>
        public static void LogFormDataExit()
        {
            dFGlobals.DataManagerForm = null;
        }

        public static void dFEnableCancel(dFAddinRibbon oRibbon, bool bRefreshWorkbook, bool bCancelRefreshOption)
        {
            oRibbon.Refresh(bRefreshWorkbook, bCancelRefreshOption);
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

    public static class dFFunctions
    {
        public static Stopwatch StartStopwatch(clsAddinActions oAddinActions)
        {
            return oAddinActions.ReFreshStart();
        }

        // Stops the watch and shows the elapsed time in the status bar.
        public static void StopwatchIt(clsAddinActions oAddinActions, Stopwatch oStopwatch)
        {
            oAddinActions.ReFreshStop(oStopwatch);
        }

        public static DataTable ExtractData(string sModel, string sXML)
        {
            return dFWSActions.ExtractData(sModel, sXML);
        }
    }

    public static class dFRefreshApplication
    {
        public static string RunReport(dFApplication oApplication, string sReportModel, dFCurrentView oCV, string sXML, string sDescription)
        {
            return dFWSActions.RunReport(oApplication, sReportModel, oCV, sXML, sDescription);
        }
    }

    /// <summary>
    /// Workflow lists and workflow sub-actions (Fetch, Start, Stop, Pause, Resume, History, ...)
    /// of the workflow monitor.
    /// </summary>
    public class dFPlusWorkflowClass
    {
        public DataTable dFxmlWorkflowsRtrv(string sApplication)
        {
            return dFWSActions.GetWorkflowList(sApplication);
        }

        public DataTable dFxmlTasksRtrv(string sApplication)
        {
            return dFWSActions.GetWorkflowTasks(sApplication);
        }

        public string dFRunWorkflow(string sAction, string sXML)
        {
            return dFWSActions.WorkflowAction(sAction, sXML);
        }

        // The instance list of a History reply.
        public DataTable dFxmlInstanceHistoryRtrv(string sHistoryXML)
        {
            return dFWSActions.XMLLoadDT(sHistoryXML);
        }
    }

    // Workflow sub-actions of the workflow status form (WorkflowDetails, Assignment, Approved, ...).
    public static class dFX
    {
        public static string dFXml(string sAction, string sXML)
        {
            return dFWSActions.WorkflowAction(sAction, sXML);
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

        // The applications the user may log on to; null when the request failed.
        public static DataTable GetdFApplications()
        {
            return dFWSActions.GetApplicationList();
        }

        // After logon: the server's settings (timeouts, batch sizes, ...) replace the defaults.
        public static void InitWebConnection()
        {
            dFGlobals.ServerSettings = dFServerSettings.GetWebService();
        }
    }

    public static class ReportPublisher
    {
        // Downloads a library workbook to sLocalFolder\sFolder\sName and returns that path ("" on failure).
        public static string DownloadWorkbook(string sApplication, string sFolder, string sName, string sLocalFolder, string sFileGUID)
        {
            return dFWSActions.OpenFileFromLibrary(sApplication, sFolder, sName, sLocalFolder, sFileGUID);
        }
    }

    public static class dFSmgIntegration
    {
        // The members a dimension expands to around the view's member (one row per member).
        public static DataTable GetXLMemberList(string sDimension, dFCurrentView oCV, bool bExcludeCurrentMember,
            bool bIncludeParentLevelMembers, int nExpandLevels, string sPropertyFilterExpression)
        {
            return dFWSActions.GetExpansionMembers(sDimension, oCV, bExcludeCurrentMember, bIncludeParentLevelMembers, nExpandLevels, sPropertyFilterExpression);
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
