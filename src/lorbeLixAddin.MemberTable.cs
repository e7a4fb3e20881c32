/*
 * Builds member tables for a report cell's dimension and a "~"-joined key from suppressed
 * dimensions. It also records which grid or report cell was clicked in the shared fields
 * commandBarName, controlCaption and controlTag. Member tables come either from a server expansion
 * or from the cell's explicit member list. They are narrowed to writable members when the
 * dimension is secured and has write rows. ApplyCellFormula finds the grid range under the cell,
 * loads its view and grid layout, and builds drill links before storing the cell's identity.
 * LoadTupleCell takes that identity from stored XML for banded report cells.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Xml.Linq;

namespace pelroNix
{
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    public sealed partial class lorbeLixAddin : Microsoft.Office.Tools.AddInBase
    {
        /// <summary>
        /// Returns null when an expansion leaves no rows and also for any Action other than Expand,
        /// ExpandList, Range or List. The Range and List branches can return an empty table.
        /// </summary>
        private System.Data.DataTable BuildMemberTable(
            string cubeName
            , dFCurrentView currentView
            , clsReportSection reportSection
            , int cellIndex)
        {
            LeafMemberLookupFilter writableFilter = new LeafMemberLookupFilter();
            System.Data.DataTable memberTable = null;
            System.Data.DataTable writesTable = null;
            string dimensionName = reportSection.Cells[cellIndex].Dimension;
            // Starts empty so the filter has a dictionary even when no write rows are found.
            writableFilter.WritableMembers = new Dictionary<string, object>();
            bool hasWrites = false;

            //Only secured dimensions restrict the members to the writable ones
            if (dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo[dimensionName].Secured == 1)
            {
                // The placeholder is swapped for the application's selected cube so the lookup key
                // names a real cube.
                if (cubeName == "<Current Model>")
                {
                    cubeName = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].SelectedCube;
                }
                // The key is cube.dimension, for example "Sales.Account".
                writesTable = dFGlobals.GetApplicationData("DIMENSIONWRITES", cubeName + "." + dimensionName);
                if (writesTable.Rows.Count != 0)
                {
                    // An empty writes table leaves hasWrites false, so a secured dimension without
                    // write rows is treated like an unsecured one.
                    hasWrites = true;
                    // Both branches below test members against these keys: the expansion through
                    // the filter, and the list loop through ContainsKey on MemberId.
                    writableFilter.WritableMembers = dFCommonFunctions.GetDictionary(writesTable, 0, "isLeafMember");
                }
            }

            string selectionType = reportSection.Cells[cellIndex].Action;

            if (selectionType == "Expand" || selectionType == "ExpandList")
            {
                dFCurrentView memberView = new dFCurrentView();
                // The slicers are merged in this order: report section, then the passed view, then
                // the application-wide view.
                memberView.MergeSlicer(reportSection.dFCV.Slicer);
                memberView.MergeSlicer(currentView.Slicer);
                memberView.MergeSlicer(dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFCV.Slicer);
                memberView.dFAccountDimension = currentView.dFAccountDimension;
                memberView.dFTDVDimension = currentView.dFTDVDimension;
                memberView.dFTimeDimension = currentView.dFTimeDimension;

                memberTable = dFWSActions.GetExpansionMembers(dimensionName, memberView, false, false, reportSection.Cells[cellIndex].DrillExpandLevels, reportSection.Cells[cellIndex].PropertyFilterExpression);

                IEnumerable<DataRow> memberRows;
                if (hasWrites)
                {
                    // Where is lazy, so the predicate runs once for Count and again for
                    // CopyToDataTable.
                    memberRows = memberTable.Rows.Cast<DataRow>().Where(writableFilter.IsTrackedLeafMember);
                }
                else
                {
                    memberRows = memberTable.Rows.Cast<DataRow>().Where(new LeafMemberTest().IsLeafMember);
                }

                // The early return matters because CopyToDataTable throws on a sequence with no
                // rows.
                if (memberRows == null || memberRows.Count() == 0)
                {
                    return null;
                }
                memberTable = memberRows.CopyToDataTable();
            }
            else if (selectionType == "Range" || selectionType == "List")
            {
                // Only the structure is created here; the rows come from the cell's member list
                // below.
                memberTable = dFGlobals.CreateDataTableStructures("MemberDetailed", "MemberDetailed");
                System.Data.DataTable dimensionMembers;
                DataRow memberRow;

                foreach (DictionaryEntry entry in reportSection.Cells[cellIndex].MemberList)
                {
                    dFMember member = (dFMember)entry.Value;
                    // When write rows exist, members whose id is not a writable key are left out
                    // of the table.
                    if (hasWrites && !writableFilter.WritableMembers.ContainsKey(member.MemberId))
                    {
                        continue;
                    }

                    // A member with a hierarchy is looked up in that hierarchy's table, keyed
                    // "Dimension.Hierarchy". Otherwise the dimension's own table is used.
                    if (member.Hierarchy != "")
                    {
                        dimensionMembers = dFGlobals.GetApplicationData("DIMENSIONMEMBERS", dimensionName + "." + member.Hierarchy);
                    }
                    else
                    {
                        dimensionMembers = dFGlobals.GetApplicationData("DIMENSIONMEMBERS", dimensionName);
                    }

                    // Rows.Find searches by primary key, so this expects the member table to be
                    // keyed on Label. If no row matches, the member keeps its existing
                    // Description.
                    memberRow = dimensionMembers.Rows.Find(member.Label);
                    if (memberRow != null)
                    {
                        member.Description = memberRow["Description"].ToString();
                    }

                    memberRow = memberTable.NewRow();
                    memberRow["MemberId"] = member.MemberId;
                    memberRow["LevelNumber"] = member.LevelNumber;
                    memberRow["Label"] = member.Label;
                    memberRow["Description"] = member.Description;
                    memberRow["isLeafMember"] = member.isLeafMember;
                    memberTable.Rows.Add(memberRow);
                }
            }

            return memberTable;
        }

        /// <summary>
        /// Each tuple value is split as "Hierarchy.Member": the first part sets the entry's
        /// Hierarchy and the second is appended with "~". For example, "H1.A" and "H2.B" give
        /// "A~B~". Any empty value returns "" at once, but Hierarchy is already set on the entries
        /// before it.
        /// </summary>
        private string BuildSuppressedKey(string udaTypeName, List<AddSuppressedDimension> suppressedDims)
        {
            string conString = "";
            string dimensionName;
            string[] splitString;

            for (int i = 0; i < suppressedDims.Count; i++)
            {
                dimensionName = dFCommonFunctions.ExtractTupleValue(udaTypeName, suppressedDims[i].Dimension);
                if (dimensionName == "") { return ""; };

                splitString = dimensionName.Split('.');
                suppressedDims[i].Hierarchy = splitString[0];
                //If there's only one selected dimension, we can use simple constraints
                if (suppressedDims.Count == 1)
                {
                    //Add dimension to suppression list
                    if (!suppressedDims[i].MemberIds.ContainsKey(splitString[1]))
                        suppressedDims[i].MemberIds.Add(splitString[1], splitString[1]);
                }
                conString = conString + splitString[1] + "~";
            }
            return conString;
        }

        /// <summary>
        /// Locates the named grid range under the cell and loads that grid's view and layout. It
        /// then builds drill links and, for non-blank data cells, sets commandBarName to
        /// "{range|row:col}".
        /// </summary>
        private void ApplyCellFormula(
            Microsoft.Office.Interop.Excel.Worksheet mySheet
            , Dictionary<string, string> namedRanges
            , Microsoft.Office.Interop.Excel.Range myCurrentCell
            , Microsoft.Office.Core.CommandBarPopup drillMenu
            , Microsoft.Office.Core.CommandBarPopup securityMenu)
        {
            Microsoft.Office.Interop.Excel.Range myNamedRange = null;
            string notHereNamedRange = "";
            string cubeName;
            string viewRangeName;
            Microsoft.Office.Interop.Excel.Name viewName;
            dFCurrentView currentView;
            OrderedDictionary rowMembers, columnMembers;
            Dictionary<string, Dictionary<string, dFMemberLite>> SecuredDimensions;
            int dCount, cCount;
            string cellText;

            //Find the named range that holds the current cell
            foreach (KeyValuePair<string, string> namedRange in namedRanges)
            {
                myNamedRange = mySheet.get_Range(namedRange.Key, Type.Missing);
                if (Application.Intersect(myCurrentCell, myNamedRange) != null)
                {
                    notHereNamedRange = namedRange.Key;
                    break;
                }
            }

            // A cell outside every named range leaves everything unchanged.
            if (notHereNamedRange == "")
            {
                return;
            }

            cubeName = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].SelectedCube;
            // Every "_G" in the grid range name becomes "_V" to find the matching view range.
            viewRangeName = notHereNamedRange.Replace("_G", "_V");
            viewName = Helpers.AddinHost.Addin.FindNamedRange(viewRangeName, "WS");
            currentView = new dFCurrentView();

            // Without a view range the view stays empty and the cube stays the selected one; the
            // fill call may replace cubeName through ref.
            if (viewName != null)
            {
                if (!Helpers.AddinHost.Wrapper.AddinRibbon.Fill_TuplesCurrentView(viewRangeName, currentView, viewName.RefersToRange, ref cubeName))
                {
                    return;
                }
            }

            // Lookups in these collections ignore case.
            rowMembers = new OrderedDictionary(StringComparer.OrdinalIgnoreCase);
            columnMembers = new OrderedDictionary(StringComparer.OrdinalIgnoreCase);
            SecuredDimensions = new Dictionary<string, Dictionary<string, dFMemberLite>>(StringComparer.OrdinalIgnoreCase);

            //Start Batch point
            dCount = 0;
            cCount = 0;

            // Fills the member collections and sets dCount and cCount, the 1-based offsets of the
            // first data row and column.
            if (!Helpers.AddinHost.Wrapper.AddinRibbon.GetGridRangeDefinition(
                myNamedRange
                , cubeName
                , rowMembers
                , columnMembers
                , SecuredDimensions
                , ref dCount
                , ref cCount))
            {
                return;
            }

            // Drill links are built before the data-area test, so header cells get them too.
            BuildDrillDownLinks(myCurrentCell, drillMenu, securityMenu, myNamedRange, notHereNamedRange, dCount, cCount, rowMembers, columnMembers);

            // Concatenating with "" turns an empty cell's null Value2 into an empty string.
            cellText = "" + myCurrentCell.Cells[1, 1].Value2;

            // For example, with the range at row 5 and dCount 3, row 6 gives 2 and returns, while
            // row 7 gives 3 and continues.
            if (myCurrentCell.Row - myNamedRange.Row + 1 < dCount
                || myCurrentCell.Column - myNamedRange.Column + 1 < cCount
                || cellText.Trim() == "")
            {
                return;
            }

            //And add the formula
            commandBarName = "{" + notHereNamedRange + "|" + myCurrentCell.Row.ToString() + ":" + myCurrentCell.Column.ToString() + "}";
        }

        /// <summary>
        /// Reads the stored shading details for a banded report cell when the cell lies inside the
        /// data body. It skips heading rows, header columns and the report range's last row and
        /// column (its margins).
        /// </summary>
        private void LoadTupleCell(
            Microsoft.Office.Interop.Excel.Range myTopCell
            , Microsoft.Office.Interop.Excel.Range myCurrentCell
            , dFReportDefinition myReport)
        {
            // For example, with the top cell at row 10, two headings and one header line, rows up
            // to 14 are skipped. With a 20-row range, rows from 29 on are skipped.
            if (myCurrentCell.Row <= (myTopCell.Row + 1 + myReport.ReportHeadings.Count + myReport.ColumnHeaderLines)
                || myCurrentCell.Row >= (myTopCell.Row + myTopCell.Worksheet.Range[myReport.RangeName].Rows.Count - 1)
                || myReport.Tuples.Count == 0)
            {
                return;
            }

            if (myCurrentCell.Column <= (myTopCell.Column + 1 + myReport.RowHeaderLines)
                || myCurrentCell.Column >= (myTopCell.Column + myTopCell.Worksheet.Range[myReport.RangeName].Columns.Count - 1))
            {
                return;
            }

            // A zero offset from either helper means the cell has no id in that direction, so
            // nothing is read.
            int iXOffSet = GetRowCellID(myTopCell, myCurrentCell);
            if (iXOffSet == 0)
            {
                return;
            }

            int iYOffSet = GetColCellID(myTopCell, myCurrentCell);

            if (iYOffSet == 0)
            {
                return;
            }

            // Tuples are keyed "row:column", for example "3:7". The stored XML must carry rs and
            // cs attributes, because they are read without a null check.
            if (myReport.Tuples.ContainsKey((iXOffSet.ToString() + ":" + iYOffSet.ToString())))
            {
                XElement myTupleElement = XElement.Parse(myReport.Tuples[iXOffSet.ToString() + ":" + iYOffSet.ToString()]);
                commandBarName = myTupleElement.Value;
                controlCaption = myTupleElement.Attribute("rs").Value;
                controlTag = myTupleElement.Attribute("cs").Value;
            }
        }
    }
}
