/*
 * Checks a report section's cells and slicers against the model before a report is built, and
 * fills in member lists, range options and hierarchy details on the section's objects as it goes.
 * ValidateReportSection walks the cells in order. It loads members from workbook named ranges or
 * resolves listed members, and hands formula cells to ValidateFormula. It then checks each
 * slicer's dimension, hierarchy and member labels. The first failure returns false with a message
 * in sError naming the section type and ID. Two helpers give a named range's top-left position or
 * its size as "a:b" text, falling back to "1:1".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO.Compression;
using System.Data;
using System.Text.RegularExpressions;

using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Tools;
using Helpers;

namespace pelroNix
{
    public sealed partial class dFGlobals
    {
        /// <summary>
        /// Returns true only when every cell and slicer passes. The slicer checks sit inside the
        /// cell loop, so they run once per cell, and a section with no cells never reaches them.
        /// iLabelRow is shared by reference with the multi-range loaders.
        /// </summary>
        private static bool ValidateReportSection(dFApplication dFApplication, string sModel, dFReportDefinition dFReportDefinition, clsReportSection oRS, Dictionary<String, String> sDimensions
                        , dFTime dFTime, ref int iLabelRow, bool blnFormulaAsComment, ref string sError)
        {
            Name nmr;
            bool blnDone;
            int i;

            for (i = 0; i < oRS.Cells.Count; i++)
            {
                if (oRS.Cells[i].RangeOptions != "")
                {
                    // Substring test against the tilde-joined action names; a cell whose
                    // RangeOptions names a range missing from the workbook is passed over without
                    // error.
                    if ("Expand~Property~MultiRange".Contains(oRS.Cells[i].Action))
                    {
                        nmr = AddinHost.Addin.FindNamedRange(oRS.Cells[i].RangeOptions, "ALL");
                        if (nmr != null) { dFGlobals.LoadRangeOptions(oRS.Cells[i], nmr); }
                    }
                }
                // A section whose only cell is a Property action is rejected, because a property
                // must accompany another action.
                if (oRS.Cells.Count == 1)
                { 
                    if (oRS.Cells[i].Action == "Property")
                    { 
                        sError = oRS.CellType + " Section (" + oRS.ID + "): Invalid Property Definition - Property must be defined alongside one of the other Actions!"; 
                        return false; 
                    }
                }
                // check the dimension exists
                if (!sDimensions.ContainsKey(oRS.Cells[i].Dimension))
                {                    
                    // Appending "~" before the substring test keeps a mere prefix such as "Form"
                    // from matching "Formula"; the listed actions may use a dimension the model
                    // lacks.
                    if (!"Blank~Formula~MultiRange~Comment~Repeat~".Contains(oRS.Cells[i].Action + "~"))
                    {
                        sError = oRS.CellType + " Section (" + oRS.ID + "): Dimension '" + oRS.Cells[i].Dimension + "' not found in Model '" + sModel + "'!";
                        return false;
                    }
                }
                // determine the cells
                if (oRS.Cells[i].Action == "Range" || oRS.Cells[i].Action == "MultiRange")
                {
                    // Range and MultiRange both need the named range to exist in the workbook.
                    // Range loads members for the cell's dimension, while MultiRange picks the row
                    // or column loader by the cell's CellType.
                    nmr = AddinHost.Addin.FindNamedRange(oRS.Cells[i].RangeName, "ALL");
                    if (nmr == null)
                    {
                        sError = oRS.CellType + " Section (" + oRS.ID + "): " + oRS.Cells[i].Action + " Name '" + oRS.Cells[i].RangeName + "' not found in Workbook!";
                        return false;
                    }
                    if (oRS.Cells[i].Action == "Range")
                    {
                        blnDone =  LoadMemberListFromRange(dFApplication, oRS.Cells[i].Dimension, nmr, oRS.Cells[i].MemberList);                         
                    }
                    else if (oRS.Cells[i].CellType == "Row")
                    {
                        // iLabelRow is passed by ref, so any change the loader makes reaches the
                        // caller.
                        blnDone = LoadMemberListFromMultiRangeRow(dFApplication, nmr, oRS.Cells[i].MemberList, ref iLabelRow);
                    }
                    else // column
                    {
                        blnDone = LoadMemberListFromMultiRangeColumn(dFApplication, nmr, oRS.Cells[i].MemberList, ref iLabelRow);
                    }
                    if (!blnDone)
                    {
                        sError = oRS.CellType + " Section (" + oRS.ID + "): " + oRS.Cells[i].Action + " Name '" + oRS.Cells[i].RangeName + "' invalid definition!"; return false;
                    }
                }
                else if (oRS.Cells[i].Action == "List")
                {
                    // validate the values
                    dFMember m;
                    foreach (DictionaryEntry kvp in oRS.Cells[i].MemberList)
                    {
                        // Each listed member takes the cell's dimension before its hierarchy
                        // attributes are looked up.
                        m = (dFMember)kvp.Value;
                        m.Dimension = oRS.Cells[i].Dimension;
                        GetMemberHierarchyAttributes(dFApplication.Label, m);
                    }
                }
                else if (oRS.Cells[i].Action == "Formula")
                {
                    // ValidateFormula sets sError to empty on entry, so on success it also wipes
                    // any message left by an earlier cell's empty member list.
                    if (!dFGlobals.ValidateFormula(dFReportDefinition, oRS.Cells[i].CellType, oRS.Cells[i].Formula, out sError))
                    {
                        return false;
                    }
                }
                // check the range data is within any Member Lists specified
                if (oRS.Cells[i].Action == "List" || (oRS.Cells[i].Action == "Range" || oRS.Cells[i].Action == "MultiRange"))
                {
                    // An empty member list is an error. When blnFormulaAsComment is set, the
                    // message stays in sError, the report's warning count goes up and validation
                    // continues.
                    if (oRS.Cells[i].MemberList.Count== 0) 
                    { 
                        sError = oRS.CellType + " Section (" + oRS.ID + "): Dimension '" + oRS.Cells[i].Dimension + "' MemberList may not be empty!";
                        if (!blnFormulaAsComment)
                        {
                            return false;
                        }
                        dFReportDefinition.Warnings++; 
                    }
                }
                // check any slicers exist
                foreach (KeyValuePair<String, CloneableList<dFMember>> o in oRS.dFCV.Slicer)
                {
                    // Slicers whose first member is the current-view placeholder skip every check.
                    // Only the first member of each slicer list is examined here, except that
                    // ValidateMemberLabels receives the whole list.
                    if (o.Value[0].Label.Equals("<Current View Member>")) { continue; }
                    // check the slicer dimension exists
                    if (!sDimensions.ContainsKey(o.Value[0].Dimension))
                    { 
                        sError = oRS.CellType + " Section Slicer (" + oRS.ID + "): Dimension '" + o.Value[0].Dimension + "' not found in Model '" + sModel + "'!";
                        return false;
                    }
                    if (!ValidateSlicerMember(o.Value[0], true, oRS.CellType + " Section Slicer", out sError)) { return false; }
                    // Property slicers only take the dimension's type and skip hierarchy
                    // resolution.
                    if (o.Value[0].RangeOrVariable.StartsWith("@Property:"))
                    {
                        o.Value[0].DimensionType = dFApplication.dFDimensionInfo[o.Value[0].Dimension].Type;
                    }
                    else
                    {
                        // The named hierarchy's columns are used when sH knows it; otherwise the
                        // first entry of sH is used, which must hold at least one. This runs
                        // before the default hierarchy is filled in below, so an empty Hierarchy
                        // gets the columns keyed "" if present, else the first entry's.
                        Dictionary<string, string> sH = dFApplication.GetHierarchyColumns(o.Value[0].Dimension);
                        if (sH.ContainsKey(o.Value[0].Hierarchy))
                        {
                            o.Value[0].HierarchyColumns = sH[o.Value[0].Hierarchy];
                        }
                        else
                        {
                            o.Value[0].HierarchyColumns = (from x in sH select x.Value).ElementAt(0);
                        }
                        // An empty hierarchy takes the dimension's default when one is set.
                        if (o.Value[0].Hierarchy.Equals(""))
                        {
                            if ((!dFApplication.dFDimensionInfo[o.Value[0].Dimension].DefaultHierarchy.Equals("")))
                            {
                                o.Value[0].Hierarchy = dFApplication.dFDimensionInfo[o.Value[0].Dimension].DefaultHierarchy;
                            }
                        }
                        // A hierarchy unknown to the dimension falls back to "" when the dimension
                        // has an entry keyed "", and is otherwise an error. For example, Hierarchy
                        // "Geo" on a dimension with keys "" and "Region" becomes "".
                        if ((!dFApplication.dFDimensionInfo[o.Value[0].Dimension].HierarchyColumns.ContainsKey(o.Value[0].Hierarchy)))
                        {
                            if (dFApplication.dFDimensionInfo[o.Value[0].Dimension].HierarchyColumns.ContainsKey(""))
                            {
                                if (!o.Value[0].Hierarchy.Equals(""))
                                {
                                    o.Value[0].Hierarchy = "";
                                }
                            }
                            else
                            {
                                sError = oRS.CellType + " Section Slicer (" + oRS.ID + "): Hierarchy '" + o.Value[0].Hierarchy + "' not found in Dimension '" + o.Value[0].Dimension + "'!"; return false;
                            }                            
                        }
                        // Members of the section's time dimension are checked against dFTime.
                        // Other dimensions go through ValidateMemberLabels, whose message is
                        // prefixed with the section type and ID.
                        if (o.Value[0].Dimension == oRS.dFCV.dFTDVDimension)
                        {
                            if (!dFTime.MemberExists(o.Value[0].Label))
                            { 
                                sError = oRS.CellType + " Section Slicer (" + oRS.ID + "): " + o.Value[0].Dimension + " '" + o.Value[0].Label + "' is not available in Model '" + sModel + "'!"; return false; 
                            }                            
                        }
                        else if (!dFGlobals.ValidateMemberLabels(sModel, o.Value, out sError))
                        { 
                            sError = oRS.CellType + " Section Slicer (" + oRS.ID + "): " + sError; 
                            return false; 
                        }
                    }
                }
                // Section formatting always comes from the first cell, so each pass of the loop
                // sets the same values again.
                oRS.FormattingOptions = oRS.Cells[0].Formatting; // get by type assumes has to be in the first cell!
                oRS.ParentFormattingOptions = oRS.Cells[0].ParentFormatting;
            }
            return true;
        }

        /// <summary>
        /// format Check1~Check2[],Check3[]
        /// </summary>
        private static bool ValidateFormula(dFReportDefinition dFReportDefinition, String sReportSectionType, String sFormula, out String sError)
        {
            String f;
            int i;

            sError = "";
            // Collects each {{...}} placeholder, matching lazily up to the nearest "}}". For
            // example, "{{R3:2}}+{{HC1}}" yields "{{R3:2}}" and "{{HC1}}", which are upper-cased
            // before the prefix tests.
            List<String> vars = Regex.Matches(sFormula, "{{(.*?).*?}}").Cast<Match>().Select(m => m.Value).ToList();

            for (i = 0; i < vars.Count; i++)
            {
                f = vars[i].ToUpper();
                // Row formulas are checked for row section references ({{R id:...}}) and column
                // header lines ({{HC n}}). Column and range formulas are checked for column
                // sections ({{C id:...}}) and row header lines ({{HR n}}). Any other placeholder
                // passes unchecked.
                if (sReportSectionType == "Row")
                {
                    if (f.StartsWith("{{R"))
                    {
                        // Stripping "{{R" and "}}" and taking the text before the first colon
                        // gives the section ID, so "{{R3:2}}" becomes "3".
                        String sReportSectionId = f.Replace("{{R", "").Replace("}}", "").Split(':')[0];
                        if (dFReportDefinition.FindReportSectionIndexByID(dFReportDefinition.RowSections, sReportSectionId, -1) == -1)
                        {
                            sError = sReportSectionType + " Formula: Report Section Id '" + sReportSectionId + "' is not found!";
                            return false;
                        }
                    }
                    else if (f.StartsWith("{{HC"))
                    {
                        String sHeaderIndex = f.Replace("{{HC", "").Replace("}}", "");
                        int iHeaderIndex;
                        // The index must parse as an integer from 1 to ColumnHeaderLines. With two
                        // header lines, "{{HC2}}" passes while "{{HC0}}" and "{{HC3}}" fail.
                        if ((!int.TryParse(sHeaderIndex, out iHeaderIndex) || (iHeaderIndex > dFReportDefinition.ColumnHeaderLines || iHeaderIndex < 1)))
                        {
                            sError = sReportSectionType + " Formula: Column Header Index '" + sHeaderIndex + "' is invalid!";
                            return false;
                        }
                    }
                }
                else /* Column || Range */
                {
                    if (f.StartsWith("{{C"))
                    {
                        // Same ID extraction as for rows, looked up among the column sections.
                        String sReportSectionId = f.Replace("{{C", "").Replace("}}", "").Split(':')[0];
                        if (dFReportDefinition.FindReportSectionIndexByID(dFReportDefinition.ColumnSections, sReportSectionId, -1) == -1)
                        {
                            sError = sReportSectionType + " Formula: Report Section Id '" + sReportSectionId + "' is not found!";
                            return false;
                        }
                    }
                    else if (f.StartsWith("{{HR"))
                    {
                        String sHeaderIndex = f.Replace("{{HR", "").Replace("}}", "");
                        int iHeaderIndex;
                        // Same bounds rule as for column headers, checked against RowHeaderLines.
                        if ((!int.TryParse(sHeaderIndex, out iHeaderIndex) || (iHeaderIndex > dFReportDefinition.RowHeaderLines || iHeaderIndex < 1)))
                        {
                            sError = sReportSectionType + " Formula: Row Header Index '" + sHeaderIndex + "' is invalid!";
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the named range's top-left cell as "row:column", so a range starting at C5 gives
        /// "5:3". Any exception while resolving the name leaves "1:1".
        /// </summary>
        public static string GetRangeNameRC(Worksheet oWS, String sName)
        {
            string r = "1:1";
            try
            {
                Range oRange = oWS.get_Range(sName, System.Type.Missing);
                r = oRange.Row.ToString() + ":" + oRange.Column.ToString();
            }
            catch (Exception)
            {
            }
            return r;
        }

        /// <summary>
        /// Returns the named range's size as "rows:columns", so B2:D6 gives "5:3". If the name
        /// cannot be resolved, the result stays "1:1".
        /// </summary>
        public static string GetRangeNameRSCS(Worksheet oWS, String sName)
        {
            string r = "1:1";
            try
            {
                Range oRange = oWS.get_Range(sName, System.Type.Missing);
                r = oRange.Rows.Count.ToString() + ":" + oRange.Columns.Count.ToString();
            }
            catch (Exception)
            {
            }
            return r;
        }
    }
}
