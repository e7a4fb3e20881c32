/*
 * Ribbon handlers for a partial ribbon class open the data manager, data load, rule activity
 * monitor and chat windows, and run cube refreshes, several of them only while IsTrialExpired
 * returns false. Job activity polling shares the UpdateTimer field and the global dFInMacro and
 * JobActivityCheck flags. The first CheckStatus call creates a five second timer whose ticks call
 * CheckStatus again. Each check goes through RunMacroAndReport, and StopStatusTimer ends polling
 * once the server reports no pending requests or returns an error message.
 */
namespace pelroNix
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using System.Xml;
    using Microsoft.Office.Core;
    using Microsoft.Office.Tools.Ribbon;
    using Microsoft.Win32;

    public partial class dFAddinRibbon : RibbonBase
    {
        /// <summary>
        /// Maps each leaf row (isLeafMember equal to 1) from the key column to the value column,
        /// ignoring case in keys. Two leaf rows whose keys differ only in case make ToDictionary
        /// throw, as does a null key. A key value that is not a string fails the cast.
        /// </summary>
        private Dictionary<string, object> BuildMemberDictionary(DataTable dt,
            string keyColumnName,
            string valueColumnName)
        {
            // An int column can be read directly with Field<int>. Any other numeric or string type
            // goes through Convert.ToInt64, so a long or decimal 1 also counts as a leaf.
            if (dt.Columns["isLeafMember"].DataType == typeof(int))
            {
                return dt.AsEnumerable()
                    .Where(row => row.Field<int>("isLeafMember") == 1)
                    .ToDictionary(row => (string)row.Field<object>(keyColumnName), row => row.Field<object>(valueColumnName),
                        StringComparer.OrdinalIgnoreCase);
            }
            return dt.AsEnumerable()
                .Where(row => Convert.ToInt64(row["isLeafMember"]) == 1)
                .ToDictionary(row => (string)row.Field<object>(keyColumnName), row => row.Field<object>(valueColumnName),
                    StringComparer.OrdinalIgnoreCase);
        }

        /********************************
         * JobActivityCheck routines
         ********************************/
        private void ShowRuleActivityMonitor(object sender, RibbonControlEventArgs e)
        {
            frmRuleActivityMonitor frmMonitorForm = new frmRuleActivityMonitor();
            // The dialog opens only when dFLoad reports true, so a failed load shows nothing.
            if (frmMonitorForm.dFLoad())
            {
                frmMonitorForm.StartPosition = FormStartPosition.CenterParent;
                DialogResult dlgResult = frmMonitorForm.ShowDialog();
            }
        }

        private void OnStatusTimerElapsed(object sender, System.EventArgs e)
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so these repeat checks
            // run off the UI thread.
            CheckStatus();
        }

        public void CheckStatus()
        {
            // The timer exists only while polling is active. The first call here sets the checkbox
            // from the global flag and starts ticks every 5000 ms, and later ticks reuse the same
            // timer.
            if (UpdateTimer == null)
            {
                JobActivityCheck.Checked = dFGlobals.JobActivityCheck;
                UpdateTimer = new System.Timers.Timer();
                UpdateTimer.Interval = 5000;
                UpdateTimer.Elapsed += OnStatusTimerElapsed;
                UpdateTimer.Start();
            }
            XmlDocument xmlDoc = new XmlDocument();
            string numberOfLocks = RunMacroAndReport(dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].SelectedCube, "");
            // An empty reply means either a macro was already running or the server call returned
            // nothing. Polling continues in that case, unless RunMacroAndReport has already
            // stopped it to show an error.
            if (!string.Empty.Equals(numberOfLocks))
            {
                xmlDoc.LoadXml(numberOfLocks);
                // The reply is XML with a requests element carrying a pending count, for example
                // pending="0". If that element is missing, this line throws.
                if (Convert.ToInt32(xmlDoc.SelectSingleNode("//requests").Attributes["pending"].Value) == 0)
                {
                    // With no pending requests left, polling ends and both the ribbon checkbox and
                    // the global flag are cleared, so they stay in step.
                    StopStatusTimer();
                    JobActivityCheck.Checked = false;
                    dFGlobals.JobActivityCheck = false;
                }
            }
        }

        private string RunMacroAndReport(string cubeName, string parameters)
        {
            // dFInMacro keeps this call from overlapping another macro run. While the flag is set,
            // the call returns an empty string at once.
            if (dFGlobals.dFInMacro)
            {
                return "";
            }
            dFGlobals.dFInMacro = true;
            string message = dFWSActions.CheckJobActivity(cubeName, parameters);
            dFGlobals.dFInMacro = false;
            if ("".Equals(message))
            {
                // An empty reply together with a global message is treated as an error. The timer
                // is stopped first so that no further ticks arrive while the message box is open.
                if (!string.Empty.Equals(dFGlobals.dFMessage))
                {
                    StopStatusTimer();
                    DialogResult dlgResult = MessageBox.Show(dFGlobals.dFMessage, "zallaNor: CheckJobActivity", MessageBoxButtons.OK,
                        MessageBoxIcon.Hand);
                }
            }
            return message;
        }

        private void StopStatusTimer()
        {
            if (UpdateTimer != null)
            {
                // Nulling the field after Dispose lets the next CheckStatus build a fresh timer. A
                // repeat call here does nothing.
                UpdateTimer.Stop();
                UpdateTimer.Dispose();
                UpdateTimer = null;
            }
        }

        /********************************
         * Private subroutines here
         ********************************/
        private void ShowClearDataManager(object sender, RibbonControlEventArgs e)
        {
            frmDataManager frmDataForm = new frmDataManager();
            // The Clear and RunBusinessRule forms are local and receive true as the third dFLoad
            // argument.
            frmDataForm.dFLoad(dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].SelectedCube, "Clear", true);
            frmDataForm.StartPosition = FormStartPosition.CenterParent;
            DialogResult dlgResult = frmDataForm.ShowDialog();
        }

        private void ShowRunBusinessRuleManager(object sender, RibbonControlEventArgs e)
        {
            frmDataManager frmDataForm = new frmDataManager();
            frmDataForm.dFLoad(dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].SelectedCube, "RunBusinessRule", true);
            frmDataForm.StartPosition = FormStartPosition.CenterParent;
            DialogResult dlgResult = frmDataForm.ShowDialog();
        }

        private void ShowExtractDataManager(object sender, RibbonControlEventArgs e)
        {
            // The Extract form, unlike the Clear and RunBusinessRule forms, is kept in a global
            // and loaded with false. After the dialog closes, LogFormDataExit runs.
            dFGlobals.DataManagerForm = new frmDataManager();
            dFGlobals.DataManagerForm.dFLoad(dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].SelectedCube, "Extract", false);
            dFGlobals.DataManagerForm.StartPosition = FormStartPosition.CenterParent;
            DialogResult dlgResult = dFGlobals.DataManagerForm.ShowDialog();
            Functions.LogFormDataExit();
        }


        private void ShowDataManagerLoad(object sender, RibbonControlEventArgs e)
        {
            if (!IsTrialExpired())
            {
                frmDataManagerLoad frmLoadForm = new frmDataManagerLoad();
                // The active worksheet name is passed to the load form together with the selected
                // cube of the current application.
                frmLoadForm.dFLoad(dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].SelectedCube,
                    Helpers.AddinHost.Addin.Application.ActiveSheet.Name, true, false, true);
                frmLoadForm.StartPosition = FormStartPosition.CenterParent;
                DialogResult dlgResult = frmLoadForm.ShowDialog();
            }
        }

        private void OpenChatBot(object sender, RibbonControlEventArgs e)
        {
            // When the Edge package is present, the chat window opens inside Excel. Otherwise the
            // web chat page is started as a process in the default handler.
            if (HasEdgePackage())
            {
                frmChatBot frmform = new frmChatBot();

                frmform.StartPosition = FormStartPosition.CenterScreen;
                // The chat window is owned by the most recently opened form, which keeps it above
                // that form; with no form open it has no owner.
                frmform.Show(Application.OpenForms.Count > 0 ? Application.OpenForms[Application.OpenForms.Count - 1] : null);
            }
            else
                System.Diagnostics.Process.Start(new ProcessStartInfo
                {
                    FileName =
                        "http://webchat.botframework.com/embed/YOUR_BOT_HANDLE?s=YOUR_WEBCHAT_SECRET",
                    WindowStyle = ProcessWindowStyle.Normal,
                    CreateNoWindow = false
                });
        }

        /// <summary>
        /// Function to test if the Edge browser package is installed
        /// </summary>
        /// <returns></returns>
        private bool HasEdgePackage()
        {
            // The version is captured from the regex match, but only the boolean result is
            // returned.
            String EdgeBrowserVersion = string.Empty;

            try
            {
                // Every installed app package has a subkey here. A missing key, or any exception
                // while reading, gives false.
                RegistryKey commonKey = Registry.ClassesRoot.OpenSubKey(@"Local Settings\Software\Microsoft\Windows\CurrentVersion\AppModel\PackageRepository\Packages");
                if (commonKey != null)
                {
                    const string edgkeyname = "Microsoft.MicrosoftEdge";
                    string[] keyNames = commonKey.GetSubKeyNames();
                    foreach (string s in keyNames)
                    {
                        // The prefix test is cheap, and the full pattern then has to match the
                        // whole name with a four-part version, as in 1.2.3.4. The first match
                        // returns true.
                        if (s.StartsWith(edgkeyname))
                        {
                            Match m = Regex.Match(s, @"(Microsoft.MicrosoftEdge_)(?<version>\d+\.\d+\.\d+\.\d+)(_neutral__8wekyb3d8bbwe)");
                            if (m.Success)
                            {
                                EdgeBrowserVersion = m.Groups["version"].Value;
                                commonKey.Close();
                                return true;
                            }
                        }
                    }
                    commonKey.Close();
                }
            }
            catch (Exception)
            {
                return false;
            }
            return false;
        }

        //Sets the ribbon tabs group name
        private void OnRibbonLoad(object sender, RibbonUIEventArgs e)
        {
            tabpelroNixMain.Label = "zallaNor";
            // The load button is shown at large size whatever its designer setting.
            rbtLoadData.ControlSize = RibbonControlSize.RibbonControlSizeLarge;
        }

        private void RefreshCubeWithCancel(object sender, RibbonControlEventArgs e)
        {
            if (!IsTrialExpired())
            {
                // Both refresh handlers pass the same cancel option and differ only in the first
                // argument: true here, false in RefreshCube.
                this.Refresh(true, dFGlobals.CancelRefreshOption);
            }
        }

        private void RefreshCube(object sender, RibbonControlEventArgs e)
        {
            if (!IsTrialExpired())
            {
                this.Refresh(false, dFGlobals.CancelRefreshOption);
            }
        }
    }
}
