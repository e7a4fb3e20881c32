/*
 * For each member label indexed under the first dynamic filter's dimension, builds one output
 * workbook and saves it to a path evaluated from that member. The label is matched against the
 * dimension's member table, and each matching row is written into a separate base slicer member.
 * For every matching row, each enabled report template is opened and all its sheets are copied
 * into the output workbook, renamed to stay unique and within Excel's 31-character limit. dFCV
 * drives the output file path while dFBaseCV drives the template names, and an optional
 * hyperlinked index sheet lists every copied sheet.
 */
using System.Data;
using System;
using System.Linq;
using System.Collections.Specialized;
using System.Collections.Generic;
using Microsoft.Office.Interop.Excel;
using Helpers;

namespace pelroNix
{
    public partial class dFBook
    {
        // PublishSlicedWorkbooks creates a batch output Book (OutputFormat) for all Filtered
        // Dimension members of the first dynamic filter of the Model.
        private void PublishSlicedWorkbooks(dFBookWorkbook Model, OrderedDictionary Reports)
        {
        // Declared outside the member loop because the index sheet is created per output workbook
        // but written to inside the nested report loops.
        Worksheet oIndex = null;
        Range xlR;
        // Last used row of the index sheet; it is incremented before each link is written, so
        // links start on the row after it.
        int r = 1;
        try
        {
            dFCurrentView dFCV;
            string strDim;
            string strDimFull;
            string strPrintDir;
            string strReportName;
            string strReportPath;
            int iMemLi;
            int iExcel;
            dFMember m;
            System.Data.DataTable dtPrintFilters;
            DataRow[] rowDFs;
            Workbook xlWBOut;
            Workbook xlWBO;
            dFCV = new dFCurrentView();
            // A separate view is built so that overwriting slicer members below does not alter the
            // application's own view.
            dFCV.MergeSlicer(Application.dFCV.Slicer); // passed refrence
            ProcessDynamicFilters(Model, dFCV);
            dFDynamicFilter dFDF = Model.DynamicFilters[Model.DynamicFilters.Keys.First()];
            // The first member's hierarchy is used only when it has a non-empty label; otherwise
            // the hierarchy comes from the slicer's member for that dimension.
            if ((dFDF.MemberList.Count != 0) && (((dFMember)dFDF.MemberList[0]).Label != ""))
                strDimFull = ((dFMember)dFDF.MemberList[0]).Hierarchy;
            else
                strDimFull = dFCV.Slicer[dFDF.Dimension][0].Hierarchy;
            strDim = dFDF.Dimension;
            // With no hierarchy there is no member table to match against, so nothing is
            // published.
            if (strDimFull == "")
                return;
            dtPrintFilters = dFGlobals.GetApplicationData("DIMENSIONMEMBERS", strDim + "." + strDimFull);
            // Column names of the hierarchy levels; a member at level n is matched on the column
            // at index n-1.
            string[] astrHierarchyList = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo[strDim].HierarchyColumns[strDimFull].Split(new char[] { ',' });
            dFCurrentView dFBaseCV = new dFCurrentView();
            // Second copy of the view whose first member is rewritten from each matched row and
            // used only for template names.
            dFBaseCV.MergeSlicer(dFCV.Slicer);
            // The labels of the first dynamic filter itself, whether it iterates to sheets or
            // workbooks (WBLists[0] is the first workbook-level filter's, maybe another dimension).
            foreach (string strPF in Model.DimensionMemberIndexes[strDim].Keys)
            {
                iMemLi = Model.DimensionMemberIndexes[strDim][strPF];
                m = (dFMember)Model.DimensionMembers[strDim][iMemLi];
                // Replacing the slicer member makes the header evaluation on the next lines
                // produce a per-member output path.
                dFCV.Slicer[strDim][0] = m;
                strPrintDir = Model.PublishFileName;
                strPrintDir = dFReportCommon.HeaderStringEvaluate("", "", strPrintDir, dFCV.Slicer, null, false);
                // Single quotes are doubled for DataTable.Select syntax, so a label such as O'Neil
                // becomes 'O''Neil' inside the filter.
                rowDFs = dtPrintFilters.Select(astrHierarchyList[m.LevelNumber - 1] + " = '" + (m.Label ?? "").Replace("'", "''") + "'");
                // Members with no matching rows produce no workbook.
                if (rowDFs.Length == 0) // must have match
                    continue;
                xlWBOut = (Workbook)CreateNewWorkbook(out iExcel);
                if (Model.CreateIndexPublishedWS)
                {
                    xlWBOut.Sheets.Add(Type.Missing, xlWBOut.Sheets[xlWBOut.Sheets.Count], Type.Missing, Type.Missing);
                    oIndex = (Worksheet)xlWBOut.Sheets[xlWBOut.Sheets.Count];
                    oIndex.Name = "Worksheet Index";
                    oIndex.Range["A1", Type.Missing].Value = "Published Worksheets";
                    r = xlWBOut.Sheets.Count - iExcel;
                }
                int l = 0;
                while (l < rowDFs.Length)
                {
                    // The member object in the base slicer is mutated in place, so the
                    // template-name evaluation below sees this row's label and level.
                    dFMember b = dFBaseCV.Slicer[strDim][0];
                    b.Label = rowDFs[l]["Label"].ToString();
                    b.Dimension = strDim;
                    b.Hierarchy = strDimFull;
                    b.LevelNumber = Convert.ToInt32(rowDFs[l]["LevelNumber"]);
                    var enumerator = Reports.GetEnumerator();
                    try
                    {
                        while (enumerator.MoveNext())
                        {
                            var kvp = new KeyValuePair<string, dFBookReport>((string)((System.Collections.DictionaryEntry)enumerator.Current).Key, (dFBookReport)((System.Collections.DictionaryEntry)enumerator.Current).Value);
                            if (kvp.Value.Disabled)
                                continue;
                            strReportName = dFReportCommon.HeaderStringEvaluate("", "", kvp.Value.WorkbookName, dFBaseCV.Slicer, null, false);
                            strReportPath = kvp.Value.WorkbookPath + "\\" + strReportName;
                            xlWBO = xlWBOut.Application.Workbooks.Add(strReportPath);
                            AddinHost.Addin.Application.ScreenUpdating = false;
                            for (int wsr = 1; wsr <= xlWBO.Sheets.Count; wsr++)
                            {
                                string tempstring;
                                string shtname;
                                xlWBO.Sheets[wsr].Activate();
                                tempstring = xlWBO.Sheets[wsr].Name;
                                shtname = tempstring;
                                // Sheets whose name is taken or too long get a numeric suffix.
                                if (AddinHost.Addin.WorkSheetExists(xlWBOut, tempstring) || tempstring.Length > 31)
                                {
                                    // Example: a 30-character name with suffix "_3" totals 32, so
                                    // one character is cut and the result is exactly 31.
                                    string vWni = "_" + (xlWBOut.Sheets.Count - iExcel + 1).ToString();
                                    if ((tempstring.Length + vWni.Length) > 31)
                                    {
                                        tempstring = tempstring.Substring(0, tempstring.Length - (tempstring.Length + vWni.Length - 31));
                                    }
                                    tempstring = tempstring + vWni;
                                }

                                // Copying after the last sheet makes the copy the new last sheet,
                                // which the following lines clean up and rename.
                                xlWBO.Sheets[wsr].Copy(Type.Missing, xlWBOut.Sheets[xlWBOut.Sheets.Count]);
                                xlWBO.Application.CutCopyMode = 0;

                                AddinHost.Addin.DeleteWSNamedRanges(xlWBOut, xlWBOut.Sheets[xlWBOut.Sheets.Count].Name);

                                xlWBOut.Sheets[xlWBOut.Sheets.Count].Name = tempstring;
                                if (Model.CreateIndexPublishedWS)
                                {
                                    r = r + 1;
                                    xlR = oIndex.Range["A" + r.ToString(), Type.Missing];
                                    // The link target quotes the final sheet name with apostrophes
                                    // doubled, while the displayed text keeps the template's
                                    // original name.
                                    dynamic xvA = oIndex.Hyperlinks.Add(xlR, string.Empty, "'" + tempstring.Replace("'", "''") + "'!A1", shtname, shtname);
                                }
                            }

                            // Templates are closed without saving, so they stay unchanged for the
                            // next row.
                            xlWBO.Close(false, Type.Missing, Type.Missing);

                            AddinHost.Addin.Application.ScreenUpdating = true;
                        }
                    }
                    finally
                    {
                        // Disposed only if the enumerator implements IDisposable.
                        if (enumerator is IDisposable disposableEnumerator)
                            disposableEnumerator.Dispose();
                    }
                    l++;
                }
                if (Model.CreateIndexPublishedWS)
                {
                    // Resets the index row for the next output workbook.
                    r = 1;
                    dynamic vA = oIndex.Application.ActiveSheet;
                }
                Model.PublishWBFilePathName = SaveNewWorkbook(xlWBOut, iExcel, strPrintDir, Model.OutputFormat, Model.AppendtoFile);
                // The evaluated path can repeat across members, so each path is recorded in
                // FileNames only once.
                if (!Model.FileNames.Contains(Model.PublishWBFilePathName))
                {
                    bool vA = Model.FileNames.Add(Model.PublishWBFilePathName);
                }
            }
        }
        catch (System.Exception) { throw; }

        }
    }
}
