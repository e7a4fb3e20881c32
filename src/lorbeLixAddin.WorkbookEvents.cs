/*
 * Handles Excel workbook events for the add-in and keeps dFGlobals.dFReportDefinition, which
 * stores report definitions under lower-case workbook names, in step with which workbooks are open
 * and what they are called. Closing a workbook only sets bRemoveOldReportDefinitions, and the next
 * open then drops definitions whose workbook is no longer open. Saving is a two-step handoff:
 * OnWorkbookBeforeSave writes each definition's XML and records the pre-save name in rangeLabel,
 * and OnWorkbookAfterSave compares that name with the saved one to re-key definitions after a Save
 * As. The rest manages registry entries and the Excel AddIns collection so a helper add-in can be
 * switched on or registered to load at the next start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.Office.Tools.Excel;
using Excel = Microsoft.Office.Interop.Excel;
using System.Runtime.InteropServices;
using System.Xml;
using System.IO;
using Microsoft.Office.Interop.Excel;
using System.Data;
using System.ComponentModel;
using System.Xml.Linq;
using Extensions = System.Xml.Linq.Extensions;
using System.Security.AccessControl;
using Microsoft.Office.Tools;
using Microsoft.Win32;
using Helpers;

namespace pelroNix
{
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    public sealed partial class lorbeLixAddin : Microsoft.Office.Tools.AddInBase
    {
        internal void OnWorkbookOpen(Excel.Workbook Wb)
        {
            // Cleanup waits until the next open because the closing workbook is still open while
            // its BeforeClose runs, so Cleanup_dFReportDefinitions would still find it there.
            if (bRemoveOldReportDefinitions)
            {
                Cleanup_dFReportDefinitions();
                bRemoveOldReportDefinitions = false ;
            };

            dFGlobals.ActiveWorkbookName = Wb.Name.ToLower();
            dFGlobals.dFXMLParts.Clear();
            this.AddinActions.ActiveSheetSettings();
        }
        private void OnWorkbookBeforeClose(Excel.Workbook Wb, ref bool Cancel)
        {

            bRemoveOldReportDefinitions = true;

        }
        private void OnWorkbookAfterSave(Excel.Workbook Wb, bool Success)
        {
            // rangeLabel holds the lower-case name captured in OnWorkbookBeforeSave, so a
            // difference means the file now has a new name. For example, "book1.xlsx" saved as
            // "Sales.xlsx" moves the entry keyed "book1.xlsx" to the key "sales.xlsx".
            if (Wb.Name.ToLower() != rangeLabel)
            {
                if (dFGlobals.dFReportDefinition.ContainsKey(rangeLabel))
                {
                    Dictionary<string, dFReportDefinition> RD_Entries = dFGlobals.dFReportDefinition[rangeLabel];
                    bool result = dFGlobals.dFReportDefinition.Remove(rangeLabel);
                    dFGlobals.dFReportDefinition.Add(Wb.Name.ToLower(), RD_Entries);
                };
                dFGlobals.ActiveWorkbookName = Wb.Name.ToLower();
            };
            // Cleared here so the label carries the name from one save only.
            rangeLabel = "";
        }
        private void OnWorkbookBeforeSave(Excel.Workbook Wb, bool SaveAsUI, ref bool Cancel)
        {
            // The prefix is the lower-case temp folder plus "\{". With a temp folder of "C:\Temp",
            // a workbook at "c:\temp\{x}\book.xlsx" has its definitions written only when the save
            // shows the Save As dialog.
            string sTempPrefix = TempFolder.Invoke().ToLower() + "\\{";
            if (SaveAsUI || !WorkbookFullNameReader.Invoke(Wb).ToLower().StartsWith(sTempPrefix))
            {
                // Definitions are kept under the lower-case workbook name, as OnWorkbookOpen sets it.
                if (dFGlobals.dFReportDefinition.ContainsKey(Wb.Name.ToLower()))
                {
                    Excel.Name oName;
                    StringBuilder sbXML = new StringBuilder();
                    foreach (KeyValuePair<string, dFReportDefinition> RD_Entry in dFGlobals.dFReportDefinition[Wb.Name.ToLower()])
                    {
                        // Only definitions flagged CreateTupleDictionary whose range
                        // FindNamedRange can find with "ALL" get their cells and values fragments
                        // rebuilt. Other definitions keep their XML unchanged but are still stored
                        // further down.
                        if (RD_Entry.Value.CreateTupleDictionary)
                        {
                            oName = this.FindNamedRange(RD_Entry.Value.RangeName, "ALL");
                            if (oName != null)
                            {
                                Excel.Range oRange = oName.RefersToRange;
                                // One builder is reused across definitions, so it must be emptied
                                // before each one or earlier fragments would leak into the next.
                                sbXML.Clear();
                                // Only the dictionary values are written, in enumeration order,
                                // and each section is left out when it is empty. For example, two
                                // tuples and no values give "<cells>" + t1 + t2 + "</cells>", and
                                // if both dictionaries are empty UpdateOtherNodes receives "".
                                if (RD_Entry.Value.Tuples.Count > 0)
                                {
                                    sbXML.Append("<cells>");
                                    foreach (KeyValuePair<string, string> TupleEntry in RD_Entry.Value.Tuples)
                                    {
                                        sbXML.Append(TupleEntry.Value);
                                    }
                                    sbXML.Append("</cells>");
                                };
                                if (RD_Entry.Value.Values.Count > 0)
                                {
                                    sbXML.Append("<values>");
                                    foreach (KeyValuePair<string, string> ValueEntry in RD_Entry.Value.Values)
                                    {
                                        sbXML.Append(ValueEntry.Value);
                                    }
                                    sbXML.Append("</values>");
                                };
                                RD_Entry.Value.UpdateOtherNodes(sbXML.ToString());
                            };
                        };
                        // This runs for every definition. The GUID returned by fSetXML replaces
                        // the stored one and is passed back in on the next save.
                        RD_Entry.Value.GUID = dFGlobals.dFXMLParts.fSetXML(RD_Entry.Value.RangeName, RD_Entry.Value.GUID, RD_Entry.Value.XML);
                    };
                };
            };
            // This is set even when writing was skipped above, so OnWorkbookAfterSave always
            // compares against the pre-save name.
            rangeLabel = Wb.Name.ToLower();
        }
        /// <summary>
        /// The state argument is not used; the method only reapplies the active sheet settings.
        /// </summary>
        private void RefreshAddinActions(object state)
        {
            this.AddinActions.ActiveSheetSettings();
        }
        private void OnLastWorkbookClosed(Excel.Workbook Wb)
        {
            // This runs only when a single workbook remains in the collection. All definitions are
            // then dropped and the flag is cleared, so the next open skips the per-key cleanup.
            if (this.Application.Workbooks.Count == 1)
            {
                bRemoveOldReportDefinitions = false;
                dFGlobals.dFReportDefinition.Clear();
            };
        }

        public bool LoadUDFAddin(string sAddinName, string sGUID)
        {
            bool found = false;
            try
            {
                // Passing true asks SetAddinInstalled to switch on the add-in whose path contains
                // the GUID.
                found = SetAddinInstalled(sGUID, true);

                // If no add-in matched, the add-in is registered to load at the next start. The
                // method still returns false in that case, and the message asks the user to
                // restart.
                if (found == false)
                {
                    if (RegisterAddinManagerEntry(sAddinName))
                    {
                        DialogResult dResult = MessageBox.Show("A new feature has been added to zallaNor, please restart excel to start using the new features!", "zallaNor", MessageBoxButtons.OK);                    
                    };


                }

                return found;
            }
            catch (Exception ex)
            {
                // On any error the message is shown and whatever value found held at that point is
                // returned.
                DialogResult dResult;
                dResult = System.Windows.Forms.MessageBox.Show("LoadUDFAddin: " + ex.Message);
                return found;
            };
        }

        public void Cleanup_dFReportDefinitions()
        {
            // The keys are copied first because removing entries while enumerating the
            // dictionary's own Keys would throw InvalidOperationException.
            List<string> toDelete = new List<string>(dFGlobals.dFReportDefinition.Keys);
            for (int i = 0; i < toDelete.Count; ++i)
            {
                try
                {
                    // The indexer throws when no open workbook has that name. The catch treats any
                    // exception as meaning the workbook is gone and removes its definitions.
                    string sWorkbookName = this.Application.Workbooks[toDelete[i]].Name;
                }
                catch (Exception e)
                {
                    bool result = dFGlobals.dFReportDefinition.Remove(toDelete[i]);
                }

            }
        }

        private void UpdateAddinRegistration()
        {
            try
            {
                RegistryKey regAddin;
                // Only the current user's hive is read or changed.
                RegistryKey regbase = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default);
                regAddin = regbase.OpenSubKey("Software\\Microsoft\\Office\\Excel\\Addins\\pelroNix", RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.FullControl);
                if (regAddin == null)
                {
                    regbase.Close();
                    regbase.Dispose();
                    return;
                }
                // A key with FriendlyName is kept and forced to a LoadBehavior of 3.
                // Convert.ToInt32(null) returns 0, so a missing LoadBehavior value is also written
                // as 3.
                if (regAddin.GetValue("FriendlyName") != null)
                {
                    if (Convert.ToInt32(regAddin.GetValue("LoadBehavior")) != 3)
                    {
                        regAddin.SetValue("LoadBehavior", 3);
                    }
                    regAddin.Close();
                    regAddin.Dispose();
                }
                else
                {
                    // A key without FriendlyName is removed with all its subkeys through its
                    // parent key.
                    regAddin.Close();
                    regAddin.Dispose();
                    RegistryKey regAddins = regbase.OpenSubKey("Software\\Microsoft\\Office\\Excel\\Addins", RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.FullControl);
                    regAddins.DeleteSubKeyTree("pelroNix");
                    regAddins.Close();
                    regAddins.Dispose();
                }
                regbase.Close();
                regbase.Dispose();
            }
            catch (Exception)
            {
            }
        }

        private bool RegisterAddinManagerEntry(string c_Name)
        {
            string sExcelRegKey = "?";
            string sOpenKey = "OPEN";
            string URI = "";

            try
            {



                // The version string, for example "16.0", builds paths such as
                // Software\Microsoft\Office\16.0\Excel\Options.
                sExcelRegKey = Application.Version.ToString();
                RegistryKey regbase = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default);



                RegistryKey regeo = regbase.OpenSubKey("Software\\Microsoft\\Office\\" + sExcelRegKey + "\\Excel\\Options", RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.FullControl);
                URI = (string)regeo.GetValue(sOpenKey);
                int Openi = 1;
                // This finds the first free OPEN value name. If OPEN and OPEN1 exist, the loop
                // tries OPEN1 (found), then OPEN2 (absent), and stops with sOpenKey set to
                // "OPEN2". If OPEN is absent, the loop never runs and OPEN itself is used.
                while (URI != null)
                {
                    sOpenKey = "OPEN" + Openi.ToString();
                    URI = (string)regeo.GetValue(sOpenKey);
                    Openi += 1;
                }
                // The value has the form /A "name", with the add-in name in quotes.
                regeo.SetValue(sOpenKey, "/A \"" + c_Name + "\"");
                regeo.Close();
                regeo.Dispose();
                regbase = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default);
                regeo = regbase.OpenSubKey("Software\\Microsoft\\Office\\" + sExcelRegKey + "\\Excel\\Add-in Manager", RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.FullControl);

                // The Add-in Manager key is created when it does not exist yet, so the value below
                // always has a key to go into.
                if (regeo == null)
                {
                    regeo = regbase.CreateSubKey("Software\\Microsoft\\Office\\" + sExcelRegKey + "\\Excel\\Add-in Manager", RegistryKeyPermissionCheck.ReadWriteSubTree);
                }
                // The entry is a value named after the add-in, with empty data.
                regeo.SetValue(c_Name, "");
                regeo.Close();
                regeo.Dispose();
                regbase.Close();
                regbase.Dispose();

                return true;


            }
            catch (Exception ex)
            {
                DialogResult dResult;
                // The message shows the Options path and the last OPEN name tried. A missing
                // Options key also ends up here, because the read from a null key throws.
                dResult = System.Windows.Forms.MessageBox.Show(ex.Message + "\r\nSoftware\\Microsoft\\Office\\" + sExcelRegKey + "\\Excel\\Options\r\n" + sOpenKey);
                return false;
            }

        }


        /// <summary>
        /// Return whether the Add-In is loaded or not. (Check the correspondent
        /// Add-In GUID).
        /// </summary>
        private bool SetAddinInstalled(string c_AddInGUID, bool bFlag)
        {
            // Despite its summary, the method changes state. The first add-in whose Path contains
            // the GUID as a case-sensitive substring gets Installed set to bFlag, and the method
            // returns whether any add-in matched.
            bool blnFound = false;

            IEnumerator myEnumerator = default(IEnumerator);
            myEnumerator = Application.AddIns.GetEnumerator();
            while ((myEnumerator.MoveNext()))
            {
                Excel.AddIn pAddIn = (Excel.AddIn)myEnumerator.Current;
                try
                {
                    // An exception while reading one add-in skips to the next one instead of
                    // stopping the search.
                    if (pAddIn.Path.Contains(c_AddInGUID))
                    {
                        blnFound = true;
                        if (pAddIn.Installed != bFlag)
                        {
                            pAddIn.Installed = bFlag;
                        }
                        break;
                    }
                }
                catch
                {
                    //Continue without errors
                }
            }

            return blnFound;
        }

        /// <summary>
        /// Return whether a workbook with the given name is open.
        /// </summary>
        public bool WorkBookNameExists(string sWBName)
        {
            try
            {
                IEnumerator myEnumerator = default(IEnumerator);
                myEnumerator = Application.Workbooks.GetEnumerator();
                while ((myEnumerator.MoveNext()))
                {
                    Excel.Workbook oWB = (Excel.Workbook)myEnumerator.Current;
                    // This is an exact, case-sensitive comparison, unlike the lower-case keys used
                    // for definitions. Only COMException is caught, so other errors reach the
                    // caller.
                    if (sWBName == oWB.Name)
                    {
                        return true;
                    }
                }
            }
            catch (COMException ex)
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Return whether the workbook contains the given sheet.
        /// </summary>
        public bool WorkSheetExists(Excel.Workbook oWB, string sSheetName)
        {
            try
            {
                // Indexing Sheets by a missing name throws COMException, which means false. Any
                // other exception reaches the caller.
                Excel._Worksheet oSheet = oWB.Sheets[sSheetName];
            }
            catch (COMException ex)
            {
                return false;
            }

            return true;
        }



        #region VSTO generated Code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void SubscribeStartupEvents()
        {

            // Both handlers run in the order they were added: lorbeLix_Startup first, then
            // OnStartup2.
            this.Startup += new System.EventHandler(lorbeLix_Startup);
            this.Startup += new System.EventHandler(OnStartup2);
        }

        #endregion
    }
}
