using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;
using Helpers;
using Office = Microsoft.Office.Core;

namespace pelroNix {
    public partial class frmCopyReport : Form {
        //simple form for picking a report to copy from another file
        Dictionary<string, string> dicReportCheck = new Dictionary<string, string>();
        Dictionary<string, string> dicNewRangeCheck = new Dictionary<string, string>(); //correlates worksheets with new range names
        byte bOldReports = 0; //1 is definitions in XML part, 2 is Callisto definitions worksheet
        public Workbook DestinationWB; //destination for copy
        int iDefinitionsIndex = 1; //holder for Callisto_Definitions index
        public string NextRangeName = ""; //next zallaNor range name

        /// <summary>
        /// Constructor for form.  Nothing to see here.
        /// </summary>
        public frmCopyReport() {
            InitializeComponent();
        }

        /// <summary>
        /// Load in all the report definitions in a file when the form loads.
        /// </summary>
        public void dFLoad(string sFileName) {
            txtFileName.Text = sFileName;

            //see if we have XML parts.  if not, we'll work with the old way
            foreach (KeyValuePair<string, string> pair in dFGlobals.dFXMLParts.XMLParts) {
                // A part whose key starts with "zallaNor_R" marks a report already in the new form.
                // Its value is itself a key into XMLParts that holds the definition text.
                if (pair.Key.StartsWith("zallaNor_R")) {
                    Name nmReport = AddinHost.Addin.FindNamedRange(pair.Key, "ALL");
                    Worksheet wsReport = nmReport.RefersToRange.Worksheet;
                    string sDef = dFGlobals.dFXMLParts.XMLParts[pair.Value];
                    // Keys are worksheet names: a sheet is listed once, with the first report found on it.
                    if (!dicReportCheck.ContainsKey(wsReport.Name)) {
                        dicReportCheck.Add(wsReport.Name, sDef);
                        dicNewRangeCheck.Add(wsReport.Name, pair.Key);
                    }
                    bOldReports = 1;
                }
            }

            // The file is opened in a second, separate Excel instance so the user's session is not
            // disturbed. That instance must be quit on every path.
            if (bOldReports != 1) { //see if we're using the zallaNor_Definitions sheet instead, and convert
                Microsoft.Office.Interop.Excel.Application oXL = new Microsoft.Office.Interop.Excel.Application();
                try {
                    Workbook srcWb = oXL.Workbooks.Open(sFileName, //Import direct part
                        Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                        Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                    Worksheet WS = null;
                    // iDefinitionsIndex starts at 1 and gains one for each sheet before CALLISTO_DEFS,
                    // which gives that sheet's 1-based index.
                    foreach (Worksheet sheet in srcWb.Worksheets) {
                        if (sheet.Name == "CALLISTO_DEFS") {
                            WS = sheet;
                            break;
                        } else { iDefinitionsIndex += 1; }
                    }
                    // With no definitions sheet, bOldReports stays 0 and both dictionaries stay empty,
                    // so the list shows nothing.
                    if (WS == null) {
                        srcWb.Close(false);     //close the opened file.
                        oXL.Quit();
                        return;
                    }
                    bOldReports = 2;
                    //get numbers count
                    int iReports = WS.UsedRange.Columns.Count;
                    for (int i = 0; i < iReports; i++) {
                        Name nmReport = AddinHost.Addin.FindNamedRange("Callisto_R" + i.ToString(), "ALL");
                        if (nmReport != null && !dicReportCheck.ContainsKey(nmReport.RefersToRange.Worksheet.Name)) {
                            Worksheet wsReport = nmReport.RefersToRange.Worksheet;
                            dicReportCheck.Add(wsReport.Name, "");
                            dicNewRangeCheck.Add(wsReport.Name, "Callisto_R" + i.ToString());
                        }
                    }
                    srcWb.Close(false);     //close the opened file.
                    oXL.Quit();
                } catch {
                    oXL.Quit();     // the second instance is quit on a failure too
                    throw;
                }
            }
        }

        /// <summary>
        /// Load items into the listview when it loads.
        /// </summary>
        private void frmCopyReport_Load(object sender, EventArgs e) {
            this.Icon = Properties.Resources.LaunchApplication;
            foreach (KeyValuePair<string, string> pair in dicReportCheck) {
                string temp;
                // Any mode other than 1 means the reports were found in the definitions sheet and
                // will be converted on copy.
                if (bOldReports != 1) {
                    temp = "Previous zallaNor report - will be converted.";
                } else { temp = ""; }
                lstReports.Items.Add(new ListViewItem(new string[] { pair.Key, temp }));
            }
        }

        /// <summary>
        /// Click OK, get all the values, then start copying.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e) {
            //basic error checking
            if (lstReports.CheckedIndices.Count == 0) {
                MessageBox.Show("You have not selected a report to import!", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            //get new reportID
            Workbook srcWb = AddinHost.Addin.Application.ActiveWorkbook;
            AddinHost.Addin.Application.ScreenUpdating = false;
            List<List<string>> sWarnings = null;
            // Warnings are gathered only for conversion. In mode 1 the list stays null and is
            // never used.
            if (bOldReports != 1) { sWarnings = new List<List<string>>(); }
            string WSName;

            //now copy selected reports
            Cursor.Current = Cursors.WaitCursor;
            progressBar1.Visible = true; 
            progressBar1.Maximum = lstReports.CheckedIndices.Count;
            // Any mode other than 1 or 2 copies nothing, but the dialog still closes with OK.
            if (bOldReports == 1) {                //already converted
                for (int i = 0; i < lstReports.CheckedIndices.Count; i++) {
                    WSName = lstReports.Items[lstReports.CheckedIndices[i]].Text;
                    CopyReport(srcWb, WSName, ref sWarnings);
                    progressBar1.PerformStep();
                }
            } else if (bOldReports == 2) {         //old style with Callisto_Definitions, need to move to XML parts
                Microsoft.Office.Interop.Excel.Application oXL = new Microsoft.Office.Interop.Excel.Application();
                try {
                    Workbook DefWB = oXL.Workbooks.Open(txtFileName.Text, //Import direct part
                        Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                        Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                    // iDefinitionsIndex was counted in dFLoad as the 1-based position of CALLISTO_DEFS
                    // in the same file. The sheet order must not change between the two opens.
                    Range Defs = DefWB.Worksheets[iDefinitionsIndex].UsedRange;

                    string DefText;
                    for (int i = 0; i < lstReports.CheckedIndices.Count; i++) {
                        WSName = lstReports.Items[lstReports.CheckedIndices[i]].Text;
                        // The number after the ten-character prefix "Callisto_R" picks the definitions
                        // column, shifted by one because the names count from 0 and worksheet columns
                        // count from 1. For example, "Callisto_R3" reads column 4.
                        int iCol = Convert.ToInt32(dicNewRangeCheck[WSName].Substring(10)) + 1;
                        DefText = "";
                        for (int j = 1; j <= Defs.Rows.Count; j++) {
                            // A definition can be split over many rows of its column. Non-empty cells
                            // are joined top to bottom with no separator.
                            if (Defs.Cells[j, iCol] != null && Defs.Cells[j, iCol].Value2 != null) {
                                DefText += Defs.Cells[j, iCol].Value2.ToString();
                            }
                        }
                        // This removes the old-style name from the current last sheet before the copy,
                        // so the copied name is the one found afterwards.
                        AddinHost.Addin.DeleteNamedRange(DestinationWB,
                            DestinationWB.Worksheets[DestinationWB.Worksheets.Count].Name, dicNewRangeCheck[WSName]); //clear out old name
                        CopyReport(srcWb, WSName, ref sWarnings, DefText);
                        progressBar1.PerformStep();
                    }
                    DefWB.Close(false);     //close the opened file.
                    oXL.Quit();
                } catch {
                    oXL.Quit();     // the second instance (and the definitions file) is closed on a failure too
                    throw;
                }
                // Warnings are shown once, after all reports are copied and the definitions file
                // is closed.
                ShowProblems(sWarnings);
            }
            AddinHost.Addin.Application.ScreenUpdating = true;
            Cursor.Current = Cursors.Default;
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Does the actual copy of reports, including sheets and all that.
        /// </summary>
        private void CopyReport(Workbook srcWb, string sWSName, ref List<List<string>> sWarnings, string sDef = null) {
            // This is the sheet that is last before the copy; the copy goes after it. It is made
            // visible for the copy and then has its visibility restored.
            Worksheet wsSheetCopy = DestinationWB.Worksheets[DestinationWB.Worksheets.Count];
            Microsoft.Office.Interop.Excel.XlSheetVisibility xlOldVis = wsSheetCopy.Visible;
            wsSheetCopy.Visible = Microsoft.Office.Interop.Excel.XlSheetVisibility.xlSheetVisible;
            // The source sheet is forced visible before Copy and is not hidden again afterwards.
            srcWb.Worksheets[sWSName].Visible = Microsoft.Office.Interop.Excel.XlSheetVisibility.xlSheetVisible;
            srcWb.Worksheets[sWSName].Copy(Type.Missing, DestinationWB.Worksheets[DestinationWB.Worksheets.Count]);
            wsSheetCopy.Visible = xlOldVis;

            //now handle the name and the XML part
            DestinationWB.Worksheets[DestinationWB.Worksheets.Count].Activate();
            Worksheet ws = DestinationWB.ActiveSheet;
            string sWorksheetName = ws.Name;
            // When the copied report already carries the next free name, no rename is needed. The
            // definition is still added as a new part below.
            if (dicNewRangeCheck[sWSName] != NextRangeName) { //only do these if we're changing our next range name
                //do Name first
                Name nmRange = AddinHost.Addin.FindNamedRange(DestinationWB, sWorksheetName, dicNewRangeCheck[sWSName]);
                if (bOldReports == 2) {
                    List<string> lstWarnings = new List<string>();
                    // An empty cell (null, or DBNull) counts as blank. Any other value goes through a
                    // dynamic conversion to bool, so the cell must hold TRUE or FALSE.
                    bool bBlank = nmRange.RefersToRange.Value2 == null || DBNull.Value.Equals(nmRange.RefersToRange.Value2) ? true : nmRange.RefersToRange.Value2;
                    dicReportCheck[sWSName] = dFReportConverter.newXML(sDef, dicNewRangeCheck[sWSName], bBlank, ref lstWarnings);
                    if (lstWarnings.Any()) {
                        lstWarnings.Insert(0, "----------------------------\r\nConverted report [" + sWSName + "] might lose some information:\r\n\r\n");
                        sWarnings.Add(lstWarnings);
                    }
                }
                // Read the old reference before deleting the name, so the new name can point at
                // the same cells.
                string sRefersTo = nmRange.RefersToR1C1;
                AddinHost.Addin.DeleteNamedRange(DestinationWB, sWorksheetName, dicNewRangeCheck[sWSName]);
                ws.Names.Add(NextRangeName, Type.Missing, true, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, sRefersTo, Type.Missing);
                // Only the first <range>...</range> element is rewritten. It gets the new name
                // plus its R1C1 text taken from the copied sheet.
                int iChange = dicReportCheck[sWSName].IndexOf("<range"); //change name of worksheet
                if (iChange != -1) {
                    string sTemp = dFGlobals.GetRangeNameRC(ws, NextRangeName);
                    int i1 = dicReportCheck[sWSName].IndexOf("</range>");
                    dicReportCheck[sWSName] = dicReportCheck[sWSName].Substring(0, iChange) + @"<range rc=""" + sTemp
                        + @""">" + NextRangeName + dicReportCheck[sWSName].Substring(i1);
                }

            }
            // NextRangeName must have the form "zallaNor_R" followed by digits: Substring(10) skips
            // that ten-character prefix, so "zallaNor_R7" becomes "zallaNor_R8". It advances after
            // every copied report, even when the copy kept its existing name.
            NextRangeName = "zallaNor_R" + (Convert.ToInt32(NextRangeName.Substring(10)) + 1); //increment to next available
            DestinationWB.CustomXMLParts.Add(dicReportCheck[sWSName], Type.Missing); //new part, replaces Callisto old format
        }

        /// <summary>
        /// Iterate through the problems found, show them to the user.
        /// </summary>
        private static void ShowProblems(List<List<string>> sWarnings) {
            // An empty list shows no dialog.
            if (sWarnings.Any()) {
                StringBuilder sWarning = new StringBuilder();
                foreach (List<string> List in sWarnings) {
                    foreach (string s in List) {
                        sWarning.Append("\r\n" + s);
                    }
                    sWarning.Append("\r\n");
                }
                string sText = sWarning.ToString();
                frmNotifications frmNotify = new frmNotifications("zallaNor Conversion Warnings", sText, MessageBoxButtons.OK);
                frmNotify.StartPosition = FormStartPosition.CenterParent;
                frmNotify.ShowDialog();
                frmNotify.Close();
            }
        }
    }
}
