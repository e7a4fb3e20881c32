/*
 * Handles a hyperlink click inside an Excel input-template report so the user can add suppressed
 * member combinations to a row section. It checks the click position against the report range and
 * finds the section by building a "row:column" tuple key from the numbers in the report's first
 * header row and column. If the section's item set is empty, it is first filled from the rows
 * already above the clicked row. One selection dialog runs per dimension, and every combination of
 * the picks that is new gets its own inserted row. Finally it restores Excel settings, recolours
 * the rows, rebuilds links and formulas, and saves the report definition XML back to the workbook.
 */
using System;
using System.Collections.Generic;
using Microsoft.Office.Interop.Excel;
using System.Windows;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Concurrent;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Data;
using System.Data.SqlClient;
using System.Xml.Linq;
using System.Xml.Schema;
using Microsoft.Win32;
using System.Linq;
using System.Net.Http;
using System.Security.Permissions;
using Microsoft.Identity.Client;
using System.Net.NetworkInformation;
using System.IO.Compression;
using Excel = Microsoft.Office.Interop.Excel;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using System.Diagnostics.Eventing.Reader;

namespace pelroNix
{
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public sealed partial class lorbeLixAddin : Microsoft.Office.Tools.AddInBase
    {
        /// <summary>
        /// Only three cases show a message: a section that needs a refresh, a dimension with no
        /// members, and rejected records after insertion. Every other unmet condition returns
        /// without a word.
        /// </summary>
        private void OnAddSuppressedClicked(object sender, Excel.Hyperlink Target)
        {
            // Verify Connection and ActiveSheetReportRange
            if (!dFGlobals.dFConnection.isConnected || dFGlobals.ActiveSheetReportRange == "") return;

            // Verify that sheet's report definition exists
            dFReportDefinition dFRD = dFGlobals.dFReportDefinition[dFGlobals.ActiveWorkbookName][dFGlobals.ActiveSheetReportRange];

            // Verify that the click occurred within the report
            Excel.Application app = Helpers.AddinHost.Addin.Application;
            // The worksheet that raised the event arrives as sender, and its Parent is the owning
            // workbook.
            Excel.Worksheet targetSh = (Excel.Worksheet)sender;
            Excel.Workbook targetBook = (Excel.Workbook)targetSh.Parent;
            Excel.Worksheet activeSh = app.ActiveSheet;
            // The workbook name is lowercased before the comparison, so ActiveWorkbookName must be
            // stored in lowercase. Only InputTemplate reports go further.
            if (activeSh.Hyperlinks.Count == 0 ||
                targetSh.Name != activeSh.Name ||
                targetBook.Name.ToLower() != dFGlobals.ActiveWorkbookName ||
                dFRD.Type != ReportTypes.InputTemplate)
            {
                return;
            }
            Excel.Range targetCell = Target.Range;

            // Verify that the target cell is within a row section and not in top or bottom headings
            Excel.Range reportRange = activeSh.Range[dFRD.RangeName];
            int SectionIndex = -1;
            // Heading rows and the last row of the range are excluded. For example, with the range
            // starting on row 5, two report headings and one column header line, any click on row
            // 9 or above returns.
            if (targetCell.Row <= reportRange.Row + 1 + dFRD.ReportHeadings.Count + dFRD.ColumnHeaderLines || targetCell.Row >= (reportRange.Row + reportRange.Rows.Count - 1) || dFRD.Tuples.Count == 0)
            {
                return;
            }
            else if (targetCell.Column <= reportRange.Column || targetCell.Column >= (reportRange.Column + reportRange.Columns.Count - 1)) return;

            string Axis = "";
            // Example: with the range at column 2 and RowHeaderLines of 2, columns 3 to 5 count as
            // the row axis. Only the row axis sets SectionIndex, so a column-axis click returns at
            // the SectionIndex check before anything changes.
            if (targetCell.Column <= 1 + reportRange.Column + dFRD.RowHeaderLines)
            {
                // row axis
                Axis = "Row";
            }
            else
            {
                // column axis
                Axis = "Column";
            }

            int rowOffset = -1;
            int colOffset = -1;
            int rowIndex = 0;
            int r = 0, c = 0;
            int z;
            int parsed = 0;
            string SectionKey = "";
            string tKey = "";
            string MemberId = "";
            XElement TupleXML;
            string[] Addresses;
            Excel.Range TopLeft;
            // The range address is split at ':' and its first part is the top-left cell. Every
            // later Offset is relative to that cell, so row offset 1 and column offset 1 hold the
            // numeric header indexes.
            string topLeftRange = activeSh.Range[dFRD.RangeName].get_Address(Missing.Value, Missing.Value, Excel.XlReferenceStyle.xlA1);
            char[] delimittedChar = { ':' };
            Addresses = topLeftRange.Split(delimittedChar);
            TopLeft = activeSh.Range[Addresses[0]];
            if (Axis.Equals("Row"))
            {
                // rowIndex keeps the clicked row's offset, because rowOffset is decremented
                // further down.
                rowOffset = targetCell.Row - reportRange.Row;
                rowIndex = rowOffset;
                // Parse first header
                z = int.TryParse(Convert.ToString(TopLeft.Offset[rowOffset, 1].Value2), out parsed) ? parsed : 0;

                // Scans the data columns, pairing the row's index at column offset 1 with each
                // column's index at row offset 1. Text that does not parse counts as 0. Example:
                // row index 7 and column index 3 give "7:3". colOffset stays on the first matching
                // column and is reused when seeding.
                for (colOffset = 2; colOffset < reportRange.Columns.Count; colOffset++)
                {
                    c = int.TryParse(Convert.ToString(TopLeft.Offset[1, colOffset].Value2), out parsed) ? parsed : 0;
                    tKey = z.ToString() + ":" + c.ToString();
                    if (dFRD.Tuples.ContainsKey(tKey)) break;
                }

                if (dFRD.Tuples.ContainsKey(tKey))
                {
                    // Parse the row section index
                    TupleXML = XElement.Parse(dFRD.Tuples[tKey]);
                    // The "rs" attribute of the tuple XML gives the position of the row section in
                    // RowSections.
                    SectionIndex = Convert.ToInt32(TupleXML.Attribute("rs").Value);

                    // Read the key of the row's section
                    SectionKey = Convert.ToString(TopLeft.Offset[rowOffset, 0].Value2);
                }
            }

            // Verify that the Section is a suppressed section
            if (SectionIndex == -1) return;

            // Suppressed sections are looked up by the key text in column offset 0 of the clicked
            // row.
            AddSuppressed SuppressedSection = (AddSuppressed)dFRD.AddSuppressed[SectionKey];
            if (SuppressedSection == null)
            {
                // A null entry for a row section that has suppressed dimensions is reported as
                // needing a refresh; otherwise the click is ignored silently.
                if (dFRD.RowSections[SectionIndex].AddSuppressedDimensions.Count > 0)
                    MessageBox.Show(@"You must refresh your report before proceeding with Add Suppressed!", @"zallaNor", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            // Seeding walks upward from the row above the click while column offset 0 still holds
            // SectionKey and a tuple exists. Combinations already in the template are then
            // rejected as duplicates instead of being inserted again.
            if (SuppressedSection.Items.Count == 0)
            {
                // The Suppressed section hasn't been initialized yet
                if (Axis.Equals("Row"))
                {
                    // Collect the records that already exist in this section above the clicked row
                    rowOffset--;
                    z = int.TryParse(Convert.ToString(TopLeft.Offset[rowOffset, 1].Value2), out parsed) ? parsed : 0;
                    c = int.TryParse(Convert.ToString(TopLeft.Offset[1, colOffset].Value2), out parsed) ? parsed : 0;
                    tKey = z.ToString() + ":" + c.ToString();
                    if (dFRD.Tuples.ContainsKey(tKey))
                    {
                        TupleXML = XElement.Parse(dFRD.Tuples[tKey]);
                        string CurrentSectionKey = Convert.ToString(TopLeft.Offset[rowOffset, 0].Value2);
                        while (CurrentSectionKey == SectionKey)
                        {
                            // Rows whose tuple value gives an empty key are not recorded.
                            MemberId = BuildSuppressedKey(TupleXML.Value, SuppressedSection.Dimensions);
                            if (MemberId != "")
                            {
                                SuppressedSection.Items.Add(MemberId);
                            }

                            rowOffset--;
                            z = int.TryParse(Convert.ToString(TopLeft.Offset[rowOffset, 1].Value2), out parsed) ? parsed : 0;
                            c = int.TryParse(Convert.ToString(TopLeft.Offset[1, colOffset].Value2), out parsed) ? parsed : 0;
                            tKey = z.ToString() + ":" + c.ToString();
                            if (!dFRD.Tuples.ContainsKey(tKey))
                            {
                                // Got to the final key, everything's set, exit
                                break;
                            }
                            TupleXML = XElement.Parse(dFRD.Tuples[tKey]);
                            CurrentSectionKey = Convert.ToString(TopLeft.Offset[rowOffset, 0].Value2);
                        }
                    }
                }
            }

            // Shows one dialog per dimension, and each member table is built only the first time
            // it is needed. A Retry result saves the picks and sets r to r-2, so the loop
            // increment moves back one page. Example: r=2 becomes 0 and then 1, and on the first
            // page r becomes -1 and then 0, which shows that page again.
            for (r = 0; r < SuppressedSection.Dimensions.Count; r++)
            {
                if (SuppressedSection.Dimensions[r].Members == null)
                {
                    SuppressedSection.Dimensions[r].Members = BuildMemberTable(dFRD.ReportModel, dFRD.CurrentView, dFRD.RowSections[SectionIndex],
                        SuppressedSection.Dimensions[r].CellOffset - 2);
                }

                // A dimension with no members ends the whole operation. Picks made on earlier
                // pages stay in SelectedMemberLabels.
                if (SuppressedSection.Dimensions[r].Members != null && SuppressedSection.Dimensions[r].Members.Rows.Count > 0)
                {
                    frmListSelect listForm = new frmListSelect
                    {
                        StartPosition = FormStartPosition.CenterParent,
                        NOTDictionary = SuppressedSection.Dimensions[r].MemberIds,
                        SelectionPages = SuppressedSection.Dimensions.Count,
                        CurrentPage = r + 1,
                        SelectedValues = new List<string>(SuppressedSection.Dimensions[r].SelectedMemberLabels)
                    };

                    listForm.PopulateList(SuppressedSection.Dimensions[r].Dimension, SuppressedSection.Dimensions[r].Members, null,
                        "Description", "Label", true, true, false, "");

                    var dr = listForm.ShowDialog();
                    // Cancelling returns before the cursor, screen updating or events have been
                    // changed.
                    if (listForm.DialogResult == DialogResult.OK)
                    {
                        SuppressedSection.Dimensions[r].SelectedMemberLabels = new List<string>(listForm.SelectedValues);
                    }
                    else if (listForm.DialogResult == DialogResult.Retry)
                    {
                        SuppressedSection.Dimensions[r].SelectedMemberLabels = new List<string>(listForm.SelectedValues);
                        r = Math.Max(r - 2, -1);
                    }
                    else
                    {
                        // cancel case
                        return;
                    }
                }
                else
                {
                    MessageBox.Show(@"No suppressed items for '" + SuppressedSection.Dimensions[r].Dimension + @"' are available to add!", @"zallaNor"
                        , MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
            }

            // The wait cursor is reset at the end of the method; no return comes between the two.
            app.Cursor = Microsoft.Office.Interop.Excel.XlMousePointer.xlWait;

            // All selections have been made
            List<List<string>> SelectedValues = new List<List<string>>();
            // Copies are passed on, so clearing SelectedMemberLabels later does not change the
            // combinations.
            for (r = 0; r < SuppressedSection.Dimensions.Count; r++)
            {
                SelectedValues.Add(new List<string>(SuppressedSection.Dimensions[r].SelectedMemberLabels));
            }

            // compute all possible combinations of the selected items
            var result = dFCommonFunctions.CartesianProduct(SelectedValues);

            // Now insert all possible combinations
            int AddedRecords = 0;
            // Rejected records count both combinations already present and combinations with a
            // label that cannot be resolved.
            int RejectedRecords = 0;
            string AddedRange = "";
            string InsertRange = "";
            // Events and screen updating stay off during every insertion and are switched back on
            // after the loop. The sheet is selected so that the Select and Selection calls below
            // act on it.
            app.ScreenUpdating = false;
            app.EnableEvents = false;
            activeSh.Select(Missing.Value);
            // Example: picks [A,B] and [X] give the combinations (A,X) and (B,X). Within a
            // combination, rowOffset is reused as the dimension index, so the labels must come in
            // the same order as Dimensions.
            foreach (IEnumerable<string> values in result)
            {
                MemberId = "";
                tKey = "";
                rowOffset = 0;
                foreach (string s in values)
                {
                    string Filter = SuppressedSection.Dimensions[rowOffset].Dimension + (SuppressedSection.Dimensions[rowOffset].Hierarchy == "" ?
                        "" : "." + SuppressedSection.Dimensions[rowOffset].Hierarchy);
                    // Each label is found by primary key in the member table for "Dimension" or
                    // "Dimension.Hierarchy". A missing label clears MemberId, which sends the
                    // combination to the rejected count.
                    DataRow dr = dFGlobals.GetApplicationData("DIMENSIONMEMBERS", Filter).Rows.Find(s);
                    if (dr == null)
                    {
                        MemberId = "";
                        break;
                    }

                    tKey += s + "~";
                    // Ids are joined with a trailing '~', for example "12~40~", and this string is
                    // the key checked against Items.
                    MemberId += dr["MemberId"].ToString() + "~";
                    rowOffset++;
                }
                if (!SuppressedSection.Items.Contains(MemberId) && !MemberId.Equals(""))
                {
                    // The first accepted combination takes over the clicked row. Its link cells
                    // lose their hyperlinks and get the formats of the row above, and RowOffset
                    // starts at the clicked row's offset.
                    if (AddedRecords == 0)
                    {
                        SuppressedSection.RowOffset = rowIndex;

                        // Remove the add links of the clicked row and give it the formatting of the row above
                        for (int z1 = 0; z1 < SuppressedSection.Dimensions.Count; z1++)
                        {
                            if (Axis.Equals("Row"))
                            {
                                AddedRange = dFCommonFunctions.ColumnLetter(reportRange.Column + SuppressedSection.Dimensions[z1].CellOffset) + "$" + targetCell.Row.ToString();
                                InsertRange = dFCommonFunctions.ColumnLetter(reportRange.Column + SuppressedSection.Dimensions[z1].CellOffset) + "$" +
                                    (targetCell.Row - 1).ToString();
                            }
                            Excel.Range suppressedCell = activeSh.Range[AddedRange];
                            suppressedCell.Select();
                            // Hyperlinks are deleted through the selection, which is why the cell
                            // is selected first.
                            app.Selection.Hyperlinks.Delete();
                            activeSh.Range[InsertRange].Copy(Missing.Value);
                            suppressedCell.PasteSpecial(Excel.XlPasteType.xlPasteFormats, Excel.XlPasteSpecialOperation.xlPasteSpecialOperationNone, false, false);
                            // Setting CutCopyMode to 0 ends copy mode after the format paste.
                            app.CutCopyMode = 0;
                        }
                    }

                    AddedRecords++;
                    // Because of the trailing '~', the split array ends with an empty element.
                    string[] memberList = MemberId.Split('~');
                    // The row at the current RowOffset is duplicated and filled. RowOffset then
                    // moves down, so the next combination goes below it, and the tuple and report
                    // processing use the row just written.
                    AddedRange = Helpers.AddinHost.Addin.AddinActions.setCellRelativeReference(activeSh, reportRange, SuppressedSection.RowOffset);
                    Helpers.AddinHost.Addin.AddinActions.DuplicateRow(activeSh, dFRD, activeSh.Range[AddedRange], 16.5, false);

                    WriteReportRow(activeSh, dFRD, TopLeft, SuppressedSection, SectionKey, SectionIndex, memberList, tKey);

                    // Increment the running Suppression frame offset
                    SuppressedSection.RowOffset++;
                    Helpers.AddinHost.Addin.AddinActions.InsertTupleRow(dFRD, TopLeft, SuppressedSection.Dimensions, SuppressedSection.SectionIndex,
                        SuppressedSection.RowOffset, SuppressedSection.RowOffset - 1, memberList);
                    ProcessReport(dFRD, TopLeft, SuppressedSection.RowOffset - 1);

                    // Add the current row entry in to the hash table for data entry
                    SuppressedSection.Items.Add(MemberId);
                }
                else
                {
                    RejectedRecords++;
                }
            }
            // These are restored only here, after the loop; no path inside the loop returns.
            app.ScreenUpdating = true;
            app.EnableEvents = true;

            if (AddedRecords != 0)
            {
                // Based on the orientation, request the added rows
                if (Axis.Equals("Row"))
                {
                    // RowOffset minus AddedRecords is the first inserted row. Example: a click at
                    // offset 12 with three rows added leaves RowOffset at 15, so rows 12 to 14 are
                    // coloured.
                    Helpers.AddinHost.Addin.AddinActions.SetInputColor(dFRD, TopLeft, SuppressedSection.RowOffset - AddedRecords, AddedRecords,
                        activeSh.Range[dFRD.RangeName].Columns.Count, null);
                    Helpers.AddinHost.Addin.AddinActions.AddSuppressedItemsHyperLinks(activeSh, TopLeft, SuppressedSection);
                    RewriteSuppressedFormulas(reportRange, dFRD, Axis);
                }

                // Clearing the picks lets the next click start with empty dialogs.
                for (r = 0; r < SuppressedSection.Dimensions.Count; r++)
                {
                    SuppressedSection.Dimensions[r].SelectedMemberLabels.Clear();
                }

                // The range has grown by the inserted rows, so its row and column information is
                // read again.
                dFRD.RangeRSCS = dFGlobals.GetRangeNameRSCS(activeSh, dFRD.RangeName);
                // XML is rebuilt with the added tuples before the part is saved again, and
                // fSetXML returns the GUID to use from now on.
                dFRD.XML = "";
                dFRD.WriteReportDefinitionToWB("");

                // Update the report definition's GUID
                dFRD.GUID = dFGlobals.dFXMLParts.fSetXML(dFRD.RangeName, dFRD.GUID, dFRD.XML);
            }

            // Protect the current sheet subsequent to the now completed changes
            if (dFRD.ProtectSheet == true)
            {
                // Runs even when nothing was added. UserInterfaceOnly is true, so code can still
                // change the sheet while the user is limited. Formatting and filtering are
                // allowed, but inserting, deleting and sorting are not.
                activeSh.Protect(Missing.Value, true, true, true, true, true, true, true, false, false, false, false, false, false, true, false);
            }

            app.Cursor = Microsoft.Office.Interop.Excel.XlMousePointer.xlDefault;

            // Notify the number of rejected records
            if (RejectedRecords != 0)
            {
                // Reports every combination that was not inserted, including those whose labels
                // could not be resolved.
                var DisplayAll = MessageBox.Show((RejectedRecords.ToString() + @" record(s) that you selected already exist in your template and were not added!"),
                    @"zallaNor", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

    }
}
