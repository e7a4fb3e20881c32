/*
 * Exports model data for the user's current selection and writes it to the sheet. It takes the
 * model and a member selection string from one of two places: a braced sheet-range name on a grid
 * sheet, or the row and column sections of the active report picked by controlTag and
 * controlCaption. It then walks the model's dimensions other than Measure and TimeDataView and
 * turns the selected members into member and dimension XML elements. The job goes to ExtractData,
 * and a second comments job reuses the same XML body when a column cell mentions comments. Any
 * failed lookup returns before PopulateExcelRows is reached.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Data;
using System.Data.OleDb;
using System.Collections.Specialized;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Excel = Microsoft.Office.Interop.Excel;
using Office = Microsoft.Office.Core;
using System.Security.Principal;

using Microsoft.Office.Tools.Excel;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Tools;
using System.Diagnostics.Eventing.Reader;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Identity.Client;

namespace pelroNix
{
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    public sealed partial class lorbeLixAddin : AddInBase
    {
        private void ExportReportJob(string JobType)
        {
            // The report of the sheet, read in the report branch below; a grid range sheet has none.
            dFReportDefinition ActiveReport = null;

            // Stays "Values" unless a column cell mentions comments. "Both" triggers the second
            // extraction further down.
            string XType = "Values";
            string ModelName;
            // These are read from the application-wide view before either branch runs. The time
            // hierarchy comes from the first slicer entry of the time dimension and is sent as the
            // job's timehierarchy attribute.
            string dFTime = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFCV.dFTimeDimension;
            string dFHierarchy = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFCV.Slicer[dFTime][0].Hierarchy; ;
            string dFTdv = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFCV.dFTDVDimension;
            string TimeValue;
            string Currency;
            string PackageValue;
            string ObjectDimension;
            string ModelDimensionName;
            string HierarchyName;
            string MemberName;
            string ModelDimensionHierarchyColumns;
            string strWhere;
            string[] DimensionMemberTdv;
            string[] HierarchyPackageXML;
            string[] HierarchyObjectXML;
            string[] MemberPackageXML;

            string strXMLDimensions = "";
            string strXMLMemberSelections = "";
            string strSuppressZero;
            string strUseSign = "False";
            // Maps a cell's text to a member filter expression for cells whose filters apply to
            // expansion. The default comparer is case-sensitive, so a later ContainsKey with a
            // model dimension name matches only when the case is identical.
            Dictionary<string, string> IncludeAllChildrenWhenSomeSelected = new Dictionary<string, string>();

            System.Data.DataTable dt;
            DataRow[] foundRows;
            dFCurrentView dFCV = WSFunctions.dFCVTemplate();

            string sheetName;

            string sheetCopy;

            Name wsName;
            Name wsCopyName;

            OrderedDictionary SearchPatternToLookFor;

            OrderedDictionary SearchPatternFingerPrint;
            Dictionary<string, Dictionary<string, dFMemberLite>> currentviewreportrange_lite;
            // Both bounds are filled by reference in GetFingerPrints and then handed to
            // BuildSelectionExpression.
            int dFSearchMinimum = 0;
            int dFSearchMaximum = 0;

            int r, c;

            // A leading brace marks a range name picked on an extract sheet. Any other value is
            // treated as the member collection of the selected report region.
            if (commandBarName.StartsWith("{"))
            {
                // We have selected a sheet range to save from an extract worksheet - parse it
                // {_EXT_A1_Profit loss_Profit loss#A1|R6:6}
                string rv = commandBarName.Replace("{", "").Replace("}", "");
                //Split the name
                // Should be {_EXT_A1_Profit loss_Profit loss#A1|R6:6}
                string[] wName = rv.Split('|');
                // Tracing the sample name: the braces are stripped, and splitting on the pipe
                // gives the sheet name and "R6:6". Splitting that on the colon gives Rc = {"R6",
                // "6"}.
                string[] Rc = wName[1].Split(':'); // Should be R6:6
                sheetName = wName[0]; // Should be _EXT_A1_Profit loss_Profit loss#A1

                ModelName = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].SelectedCube; // initiate with current selected model and overwrite if workbook cube setting specifies different model

                // We have the sheet name, remove any current selections
                commandBarName = "";
                // The grid's view range swaps "_G" for "_V"; it is read only when the sheet names it.
                sheetCopy = sheetName.Replace("_G", "_V");

                // wsName is required later for fingerprints and the selection expression.
                // wsCopyName may be null, and then the view tuples are skipped.
                wsName = FindNamedRange(sheetName, "WS");
                wsCopyName = FindNamedRange(sheetCopy, "WS");

                dFCV = WSFunctions.dFCVTemplate();
                if (wsCopyName != null)
                {
                    // ModelName is passed by reference, so a workbook model setting can replace
                    // the selected cube here. A false result ends the export.
                    if (!Helpers.AddinHost.Wrapper.AddinRibbon.Fill_TuplesCurrentView(sheetCopy, dFCV, WSFunctions.Name(wsCopyName), ref ModelName))
                    {
                        return;
                    }
                }

                // Add the time, etc., to the main model views
                dFCV.MergeSlicer(dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFCV.Slicer);
                // The template view has neither dimension set, so both are copied from the
                // application view before Currency is read from the TDV slicer.
                dFCV.dFTDVDimension = dFTdv;
                dFCV.dFTimeDimension = dFTime;
                // This is only a starting value, because BuildSelectionExpression receives
                // Currency by reference and may replace it.
                Currency = dFCV.Slicer[dFTdv][0].Label;

                // Test for a fingerprint and suppress searches that are hit
                SearchPatternToLookFor = new OrderedDictionary(StringComparer.OrdinalIgnoreCase);
                SearchPatternFingerPrint = new OrderedDictionary(StringComparer.OrdinalIgnoreCase);
                currentviewreportrange_lite = new Dictionary<string, Dictionary<string, dFMemberLite>>(StringComparer.OrdinalIgnoreCase);

                dFSearchMinimum = 0;
                dFSearchMaximum = 0;

                if (!WSFunctions.GetFingerPrints(dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo, WSFunctions.Name(wsName), ModelName, SearchPatternToLookFor, SearchPatternFingerPrint, currentviewreportrange_lite, ref dFSearchMinimum, ref dFSearchMaximum))
                {
                    return; // false
                }

                // The returned expression replaces commandBarName and becomes the member
                // collection that every later per-dimension lookup reads.
                commandBarName = BuildSelectionExpression(ModelName, dFCV, WSFunctions.Name(wsName), Rc, SearchPatternToLookFor, SearchPatternFingerPrint, dFSearchMinimum, dFSearchMaximum, ref Currency);
                if (commandBarName == "") return;

            }
            else
            {
                // Test if the current report is a lorbeLix ActiveReport or an extract cell range selected for saving;
                ActiveReport = dFGlobals.dFReportDefinition[dFGlobals.ActiveWorkbookName][dFGlobals.ActiveSheetReportRange];

                // The "<Current Model>" marker resolves to the application's selected cube. Any
                // other value names the model directly.
                ModelName = (ActiveReport.ReportModel == "<Current Model>") ? dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].SelectedCube : ActiveReport.ReportModel;

                // Test first it the current selected region has been filled
                // Start with TDV Dimension
                TimeValue = WSFunctions.dFGetCurrentMemberFromMemberCollection(commandBarName, dFTdv);
                if (TimeValue == "") return;

                // The member string has the form hierarchy, dot, ids. For "H.M1", index 1 is "M1",
                // and it is looked up with single quotes doubled for the DataTable.Select literal.
                // If the string holds more dots, only the second segment is used.
                DimensionMemberTdv = (TimeValue).Split('.');
                DataRow[] TvRow = dFGlobals.GetApplicationData("DIMENSIONMEMBERS", dFTdv).Select("[MemberId]='" + DimensionMemberTdv[1].Replace("'", "''") + "'");
                if (TvRow.Count() == 0) { return; }
                // The upper-cased label of the TDV member acts as the currency for the job, and
                // the value RAWDATA switches on usesign.
                Currency = TvRow[0]["Label"].ToString().ToUpper();

                // Transfer remaining slicers 
                dFCV.MergeSlicer(ActiveReport.ColumnSections[Convert.ToInt32(controlTag)].dFCV.Slicer);
                // controlTag and controlCaption must hold numeric section indexes. Convert.ToInt32
                // throws FormatException on other text.
                dFCV.MergeSlicer(ActiveReport.RowSections[Convert.ToInt32(controlCaption)].dFCV.Slicer);
                dFCV.MergeSlicer(ActiveReport.dFCV.Slicer);
                dFCV.MergeSlicer(dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFCV.Slicer);

                // Test for cell ranges with filters Apply To Expansion and record the filters in the conversion dictionary

                // The rows
                clsReportSection rs = ActiveReport.RowSections[Convert.ToInt32(controlCaption)];
                for (r = 0; r < rs.Cells.Count; r++)
                {
                    if (!String.IsNullOrEmpty(rs.Cells[r].ToString()))
                    {
                        if ((!String.IsNullOrEmpty(rs.Cells[r].ApplyFiltersTo)))
                        {
                            if (rs.Cells[r].ApplyFiltersTo == "Expansion")
                            {
                                // Add throws if the same cell text is already a key, whether it
                                // was added earlier in this loop or again in the column loop
                                // below.
                                IncludeAllChildrenWhenSomeSelected.Add(rs.Cells[r].ToString(), dFGlobals.dFReportMemberFilter(dFGlobals.dFCurrentApplication, ModelName, rs.Cells[r].ToString(), dFCV.Slicer, null, false));
                            }
                        }
                    }
                }
                // The columns
                rs = ActiveReport.ColumnSections[Convert.ToInt32(controlTag)];
                for (c = 0; c < rs.Cells.Count; c++)
                {
                    // This check runs for every column cell, including empty ones, so a single
                    // matching cell is enough to request the comments extraction.
                    if (rs.Cells[c].ToString().Contains("Comment")) XType = "Both";
                    if (!String.IsNullOrEmpty(rs.Cells[c].ToString()))
                    {
                        if ((!String.IsNullOrEmpty(rs.Cells[c].ApplyFiltersTo)))
                        {
                            if (rs.Cells[c].ApplyFiltersTo == "Expansion")
                            {
                                IncludeAllChildrenWhenSomeSelected.Add(rs.Cells[c].ToString(), dFGlobals.dFReportMemberFilter(dFGlobals.dFCurrentApplication, ModelName, rs.Cells[c].ToString(), dFCV.Slicer, null, false));
                            }
                        }
                    }
                }

            }

            // The comparison is case-insensitive, so "RawData" also sets the sign flag.
            if (Currency.ToUpper() == "RAWDATA") strUseSign = "True";

            // At this stage we know we have the columns, rows and selected ranges - now we need the full dimension lists from the current model
            foreach (DataRow modelRow in dFGlobals.GetApplicationData("MODELDIMENSIONS", ModelName).Rows)
            {
                ObjectDimension = modelRow["DimensionType"].ToString();
                // The reset lets the time branch tell whether this dimension fell back to the
                // report's member query, which is true when the value is non-null.
                HierarchyObjectXML = null;

                if (ObjectDimension != "TimeDataView")
                {
                    if (ObjectDimension != "Measure")
                    {
                        ModelDimensionName = modelRow["Dimension"].ToString();

                        // Does this dimension have a user selected member
                        TimeValue = WSFunctions.dFGetCurrentMemberFromMemberCollection(commandBarName, ModelDimensionName);
                        // With no member picked in the selection, the report's own member query is
                        // used as the fallback; a grid range has no report, so no query.
                        if (TimeValue == "")
                        {
                            // Element 0 holds the dimension's member expression and element 1
                            // holds the time package expression read in the time branch. A grid
                            // range gets two empty strings, so it always takes the no-member path.
                            HierarchyObjectXML = ActiveReport == null ? new string[] { "", "" } : BuildMemberQuery(ActiveReport, ModelDimensionName, ObjectDimension);
                            if (HierarchyObjectXML[0] == "")
                            {
                                // The dimension is still listed, without members, and the loop
                                // moves to the next model dimension.
                                strXMLDimensions += "<dimension label=\"" + ModelDimensionName + "\" type=\"" + ObjectDimension + "\"/>" ;
                                continue; // This dimension is not an extraction dimension so probably just a filter so leave it to its default value
                            }
                            else
                            {
                                TimeValue = WSFunctions.dFGetCurrentMemberFromMemberCollection(HierarchyObjectXML[0], ModelDimensionName);
                            }
                        }

                        // Element 0 is the hierarchy name and element 1 holds the pipe-separated
                        // member ids. The hierarchy's column list has one entry per level and is
                        // indexed by LevelNumber minus one. For example, with "C1,C2,C3", level 2
                        // maps to C2.
                        DimensionMemberTdv = TimeValue.Split('.');
                        HierarchyName = DimensionMemberTdv[0];
                        HierarchyPackageXML = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo[ModelDimensionName].HierarchyColumns[HierarchyName].Split(',');


                        if (ObjectDimension == "Time")
                        {
                            // This is a bit more involved for time as we can select relative timenames
                            if (HierarchyObjectXML != null)
                            {
                                // The package string comes from the same source as the member,
                                // either the report query or the current selection.
                                PackageValue = WSFunctions.dFGetCurrentMemberFromMemberCollection(HierarchyObjectXML[1], "_Time_");
                            } else
                            {
                                PackageValue = WSFunctions.dFGetCurrentMemberFromMemberCollection(commandBarName, "_Time_");
                            }

                            MemberPackageXML = (PackageValue.Split('.')[1]).Split('|');

                            pelroNix.dFTime dft = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].CalendarInfo.TimeCalendars[HierarchyName];

                            // The member parts and package parts are paired by position, so hcl
                            // must have at least as many pipe-separated parts as cal.
                            string[] cal = (TimeValue.Split('.')[1]).Split('|');
                            string[] hcl = (PackageValue.Split('.')[1]).Split('|');
                            strWhere = "";
                            for (int n = 0; n < cal.Length; n++)
                            {
                                string sWhere = WSFunctions.dFTimeMemberToWhereClause(ModelDimensionName, HierarchyName, hcl[n], cal[n], dft, HierarchyPackageXML, Currency);
                                if (!String.IsNullOrEmpty(sWhere))
                                {
                                    // Each non-empty clause is wrapped in parentheses and joined
                                    // with OR. Clauses X and Y give "(X) OR (Y)".
                                    if (!String.IsNullOrEmpty(strWhere)) strWhere = strWhere + " OR ";
                                    strWhere = strWhere + "(" + sWhere + ")";
                                }

                            }

                            // When no time member produced a clause, the export ends here.
                            if (String.IsNullOrEmpty(strWhere)) { return; }

                            // Need to turn the parents into leaves if selected with "ALL CHILDREN"
                            dt = dFGlobals.GetApplicationData("DIMENSIONMEMBERS", ModelDimensionName + "." + HierarchyName);
                            foundRows = dt.Select(strWhere);
                            if (foundRows.Count() == 0) { return; }
                            if (IncludeAllChildrenWhenSomeSelected.ContainsKey(ModelDimensionName))
                            {
                                // Only the first found row decides whether to expand. If it is a
                                // parent, the whole result is replaced by leaves under it.
                                if (foundRows[0]["isLeafMember"].ToString() == "0")
                                {
                                    string mid = foundRows[0]["MemberId"].ToString();
                                    // The MemberId underscore parts are the key values for each
                                    // level. They are compared unquoted, one level column each, up
                                    // to the member's level or the calendar's level count.
                                    string[] parts = mid.Split('_');
                                    int lev = Convert.ToInt32(foundRows[0]["LevelNumber"]);
                                    strWhere = "";
                                    for (int n = 1; n <= dft.TimeLevels.Count; n++)
                                    {
                                        strWhere = strWhere + "[" + HierarchyPackageXML[n - 1] + "] = " + parts[n - 1] + " AND ";
                                        if (n == lev) break;
                                    }

                                    // For example, MemberId "10_3" at level 2 with columns C1,C2
                                    // gives "[C1] = 10 AND [C2] = 3 AND [isLeafMember] = 1 AND "
                                    // followed by the registered filter.
                                    strWhere = strWhere + "[isLeafMember] = 1 AND " + IncludeAllChildrenWhenSomeSelected[ModelDimensionName];
                                    foundRows = dt.Select(strWhere);
                                    if (foundRows.Count() == 0) { return; }

                                }
                            }


                        }
                        else
                        {
                            if (string.IsNullOrEmpty(HierarchyName))
                            {
                                // An empty hierarchy name selects the dimension-level member table
                                // instead of a hierarchy-specific one.
                                dt = dFGlobals.GetApplicationData("DIMENSIONMEMBERS", ModelDimensionName);
                            }
                            else
                            {
                                dt = dFGlobals.GetApplicationData("DIMENSIONMEMBERS", (ModelDimensionName + "." + HierarchyName));
                            }
                            // Pipe-separated ids become a comma list for IN, inserted as
                            // quoted literals.
                            strWhere = "[MemberId] IN ('" + DimensionMemberTdv[1].Replace("'", "''").Replace("|", "','") + "')";
                            foundRows = dt.Select(strWhere);
                            if (foundRows.Count() == 0) { return; }
                            if (IncludeAllChildrenWhenSomeSelected.ContainsKey(ModelDimensionName))
                            {
                                if (foundRows[0]["isLeafMember"].ToString() == "0")
                                {
                                    // For example, a level-2 parent selects rows whose second
                                    // level column equals its label, keeps only leaves, and adds
                                    // the registered filter.
                                    strWhere = "[" + HierarchyPackageXML[Convert.ToInt32(foundRows[0]["LevelNumber"]) - 1] + "] = '" +
                                        foundRows[0]["Label"].ToString().Replace("'", "''") + "' AND [isLeafMember] = 1";
                                    strWhere = strWhere + " AND " + IncludeAllChildrenWhenSomeSelected[ModelDimensionName];
                                    foundRows = dt.Select(strWhere);
                                    if (foundRows.Count() == 0) { return; }

                                }
                            }
                        }

                        if (ObjectDimension == "Time")
                        {
                            // Each time member also carries its DateValue. The member name is
                            // decoded and then XML-escaped inside the bracketed
                            // dimension.hierarchy.member label.
                            for (int n = 0; n < foundRows.Count(); n++)
                            {
                                MemberName = foundRows[n]["Label"].ToString();
                                int elem = Convert.ToInt32(foundRows[n]["LevelNumber"]) - 1;
                                // LevelNumber must lie between 1 and the number of hierarchy
                                // columns, or the array index throws.
                                ModelDimensionHierarchyColumns = HierarchyPackageXML[elem];
                                strXMLMemberSelections = strXMLMemberSelections + "<member label=\"[" + ModelDimensionName + "]" + ".[" + HierarchyName +
                                    "].[" + System.Security.SecurityElement.Escape(WSFunctions.dFURLDecodeDaxName(MemberName)) + "]" + "\" datevalue=\"" + foundRows[n]["DateValue"].ToString() + "\" dimensiontype=\"" + ObjectDimension + "\" hierarchycolumns=\"" + ModelDimensionHierarchyColumns + "\"/>";
                            }
                        }
                        else
                        {
                            // Same element as the time case without the datevalue attribute.
                            for (int n = 0; n < foundRows.Count(); n++)
                            {
                                MemberName = foundRows[n]["Label"].ToString();
                                int elem = Convert.ToInt32(foundRows[n]["LevelNumber"]) - 1;
                                ModelDimensionHierarchyColumns = HierarchyPackageXML[elem];
                                strXMLMemberSelections = strXMLMemberSelections + "<member label=\"[" + ModelDimensionName + "]" + ".[" + HierarchyName +
                                    "].[" + System.Security.SecurityElement.Escape(WSFunctions.dFURLDecodeDaxName(MemberName)) + "]" + "\" dimensiontype=\"" + ObjectDimension + "\" hierarchycolumns=\"" + ModelDimensionHierarchyColumns + "\"/>";
                            }
                        }

                        // A dimension with selected members is listed after its members. A
                        // dimension without selected members was listed earlier and skipped.
                        strXMLDimensions = strXMLDimensions + "<dimension label=\"" + ModelDimensionName + "\" type=\"" + ObjectDimension + "\"/>";
                    }
                }
            }


            // Zero suppression is fixed on for every job built here.
            strSuppressZero = "True";

            string strSumValues = "False"; // Not allowed to extract&sum
            string strSuppressRecord = "True"; // Not allowed to "extract all" from workbooks and ignoring selections
            string strJobDescription;
            // The opening tag is kept separate from the body so the comments job can change only
            // its label.
            strJobDescription = "<job label=\"" + JobType + "\" model=\"" + ModelName + "\" timedimension=\"" + dFTime + "\" timehierarchy=\"" + dFHierarchy + "\" suppresszero=\"" + strSuppressZero +
                "\" sumvalues=\"" + strSumValues + "\" usesign=\"" + strUseSign + "\" xtype=\"" + XType + "\" suppressrecord=\"" + strSuppressRecord + "\">";

            //build XML job description
            System.Text.StringBuilder sbJobDescription = new System.Text.StringBuilder();
            // The member and dimension XML are wrapped and the job is closed. The same body is
            // reused for the comments job.
            sbJobDescription.Append("<members>").Append(strXMLMemberSelections).Append("</members>").
                Append("<dimensions>").Append(strXMLDimensions).Append("</dimensions>").Append("</job>");

            System.Data.DataTable RetVal;
            System.Data.DataTable RetVal2 = null;
            RetVal = dFWSActions.ExtractData(ModelName, strJobDescription + sbJobDescription.ToString());
            // A table named "ErrorTable" signals a failed extraction, and the method returns
            // without writing anything.
            if (RetVal.TableName == "ErrorTable") { return; }

            if (XType == "Both")
            {
                // StartsWith is case-sensitive, so any job type not starting with lowercase
                // "extract" gets the audit comments label.
                string fJobType = JobType.StartsWith("extract") ? "extractcomments" : "auditcomments";

                strJobDescription = "<job label=\"" + fJobType + "\" model=\"" + ModelName + "\" timedimension=\"" + dFTime + "\" timehierarchy=\"" + dFHierarchy + "\" suppresszero=\"" + strSuppressZero +
                    "\" sumvalues=\"" + strSumValues + "\" usesign=\"" + strUseSign + "\" xtype=\"" + XType + "\" suppressrecord=\"" + strSuppressRecord + "\">";

                // If the comments extraction fails, the values already fetched are not written
                // either.
                RetVal2 = dFWSActions.ExtractData(ModelName, strJobDescription + sbJobDescription.ToString());
                if (RetVal2.TableName == "ErrorTable") { return; }

            }

            // RetVal2 stays null when no comment cell was found. Both tables are written starting
            // at A1.
            this.AddinActions.PopulateExcelRows(ModelName, RetVal, RetVal2, "A1");
        }
    }
}
