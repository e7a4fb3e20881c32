using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Helpers;
using Excel = Microsoft.Office.Interop.Excel;

namespace pelroNix
{
    public partial class clsAddinActions
    {
        // Set by callers that open or walk workbooks, so the add-in's sheet-activation and
        // data-refresh handlers can ignore the events they cause.
        public bool DoNotListenForSheetActivation = false;
        public bool DoNotListenForDataRefresh = false;

        /// <summary>
        /// The workbook the add-in works on: the active workbook, or null when none is open.
        /// </summary>
        public Excel.Workbook oWorkbook
        {
            get { return AddinHost.Addin.Application.ActiveWorkbook; }
        }

        /// <summary>
        /// Opens the workbook at sFilePathName, or activates it when a workbook of that name is
        /// already open, and returns it. A library workbook has already been downloaded to
        /// sFilePathName and is kept off the recent-files list. Returns null, with the reason in
        /// dFMessage, when the file does not exist.
        /// </summary>
        public Excel.Workbook OpenWorkbook(string sFilePathName, string sFileName, bool bOpenedFromLibrary)
        {
            Excel.Application oApp = AddinHost.Addin.Application;
            foreach (Excel.Workbook oOpenWB in oApp.Workbooks)
            {
                if (string.Equals(oOpenWB.Name, sFileName, StringComparison.OrdinalIgnoreCase))
                {
                    oOpenWB.Activate();
                    return oOpenWB;
                }
            }
            if (!File.Exists(sFilePathName))
            {
                // Without a path the download's reason stays the message.
                if (sFilePathName != "")
                {
                    dFGlobals.dFMessage = "Workbook not found: " + sFilePathName;
                }
                return null;
            }
            return oApp.Workbooks.Open(sFilePathName, AddToMru: !bOpenedFromLibrary);
        }

        /// <summary>
        /// Sheet names and other strings are stored as they are, so there is nothing to decode.
        /// </summary>
        public string Decrypt(string sValue)
        {
            return sValue;
        }

        /// <summary>
        /// Reloads the report definition and connection of the active sheet after its report parts
        /// have changed.
        /// </summary>
        public void UpdateReportTree()
        {
            if (AddinHost.Addin.Application.ActiveWorkbook != null)
            {
                ActiveSheetSettings();
            }
        }

        /// <summary>
        /// Finds the sheet-level name on oWS whose short name starts with sName (case ignored),
        /// then a workbook-level name of oWB that refers to oWS. Returns null when there is none.
        /// </summary>
        public Excel.Name GetName(Excel.Workbook oWB, string sName, Excel.Worksheet oWS)
        {
            foreach (Excel.Name oName in oWS.Names)
            {
                string[] sParts = oName.Name.Split('!');
                if (sParts[sParts.Length - 1].StartsWith(sName, StringComparison.OrdinalIgnoreCase))
                {
                    return oName;
                }
            }
            if (oWB == null)
            {
                return null;
            }
            foreach (Excel.Name oName in oWB.Names)
            {
                if (oName.Name.Contains("!"))
                {
                    continue;
                }
                string sRefersTo = Convert.ToString(oName.RefersTo).TrimStart('=').Replace("'", "");
                if (oName.Name.StartsWith(sName, StringComparison.OrdinalIgnoreCase) &&
                    sRefersTo.StartsWith(oWS.Name + "!", StringComparison.OrdinalIgnoreCase))
                {
                    return oName;
                }
            }
            return null;
        }

        /// <summary>
        /// Address of the report-range row nRowOffset rows below its first row (offset 0 is the id
        /// row), spanning the range's columns, e.g. "$A$5:$H$5".
        /// </summary>
        public string setCellRelativeReference(Excel.Worksheet oWS, Excel.Range oReportRange, int nRowOffset)
        {
            return GetRowAddressInRange(oWS, oReportRange, nRowOffset + 1);
        }

        /// <summary>
        /// Asks for a folder name and creates that folder at the top of the application's file
        /// library.
        /// </summary>
        public void dFActionsCreateNewFolderFromTemplate(bool bOption1, bool bOption2, bool bOption3, bool bOption4, bool bOption5)
        {
            string sFolder = "";
            if (dFWSActions.InputBox(dFGlobals.ProductLabel, "New library folder name:", 1F, 1F, ref sFolder) != DialogResult.OK)
            {
                return;
            }
            sFolder = sFolder.Trim();
            if (sFolder == "")
            {
                return;
            }
            string sResult = dFWSActions.FileLibraryFolderActions("create", "", sFolder, "", "");
            if (!string.Equals(sResult, "Success", StringComparison.OrdinalIgnoreCase) && !dFGlobals.dFInMacro)
            {
                MessageBox.Show(dFGlobals.dFMessage != "" ? dFGlobals.dFMessage : sResult, dFGlobals.ProductLabel, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        // Style dictionaries are keyed by attribute names that may come in any case.
        private CloneableDictionary<string, string> insensitiveDictionary()
        {
            return new CloneableDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        private CloneableDictionary<string, string> deepCopyInsensitiveDictionary(CloneableDictionary<string, string> oSource)
        {
            CloneableDictionary<string, string> oCopy = insensitiveDictionary();
            foreach (KeyValuePair<string, string> oKV in oSource)
            {
                oCopy[oKV.Key] = oKV.Value;
            }
            return oCopy;
        }

        // "AB12" gives "AB": the column part of an A1 address without "$".
        private static string ExtractColumnLetters(string sAddress)
        {
            return Regex.Replace(sAddress, "[^A-Za-z]", "");
        }
    }
}
