/*
 * Creates, saves and fills the publish workbooks of a book. CreateNewWorkbook adds an Excel
 * workbook, prefixes its starting sheets and returns their count. SaveNewWorkbook later removes up
 * to that many leading sheets, writes the workbook as PDF or xlsx under PublishPath and closes it.
 * BuildExpandSlicers, ProcessDynamicFilters and ResolveDynamicFilter turn a dFBookWorkbook's
 * dynamic filters into ordered member lists stored on that workbook. LoadBooks builds those
 * workbook definitions from XML nodes, keyed by GUID.
 */
using System;
using Helpers;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using System.IO;
using System.Collections.Specialized;
using System.Data;

using Excel = Microsoft.Office.Interop.Excel;


namespace pelroNix
{
    public partial class dFBook
    {
        /// <summary>
        /// The count returned through nInitialWSCount must be handed back to SaveNewWorkbook so
        /// that these starting sheets can be deleted before saving. Each starting sheet is renamed
        /// with an "XXX_" prefix, so "Sheet1" becomes "XXX_Sheet1".
        /// </summary>
        public Excel._Workbook CreateNewWorkbook(out int nInitialWSCount)
        {
            Excel.Workbook oPWB = AddinHost.Addin.Application.Workbooks.Add(System.Reflection.Missing.Value);
            Excel._Workbook oObjPWB = oPWB;

            // Excel interop worksheets are 1-based, so the loop runs from 1 up to and including
            // the count.
            nInitialWSCount = oObjPWB.Worksheets.Count;
            for (int i = 1; i <= nInitialWSCount; i++)
            { oObjPWB.Worksheets[i].Name = "XXX_" + oObjPWB.Worksheets[i].Name; }

            return (oObjPWB);
        }

        ///***********************************************
        /// <summary>
        /// Save new generated workbook in a folder and file name specified
        /// </summary>
        /// <param name="oPWB">The generated Publish Workbook</param>
        /// <param name="nInitialWSCount">Initial Worksheet count in Publish Workbook</param>
        /// <param name="sWBFile">Workbook Filename and subfolder</param>
        /// <param name="sOutputFormat">Output Format</param>
        /// <param name="bAppendtoFile">Flag to append to existing file</param>
        /// <returns>Returns the Saved Publish Workbook Filename</returns>
        public string SaveNewWorkbook(Excel._Workbook oPWB, int nInitialWSCount, 
            string sWBFile, string sOutputFormat, bool bAppendtoFile)
        {
            string PWBFile;
            string subFolder;
            string subFile;

            // Extract subfolder data
            int nPos = sWBFile.IndexOf('\\');
            // Only text up to the first backslash becomes the subfolder. For "Sales\Q1.xlsx", nPos
            // is 5, subFolder is "Sales\" and subFile is "\Q1.xlsx", whose file name without
            // extension is "Q1". A leading backslash, as in "\Q1.xlsx", leaves the subfolder
            // empty. With no backslash, the whole name is the file.
            if (nPos != -1)
            {
                subFolder = sWBFile.Substring(0, nPos + 1);
                if (subFolder.Equals("\\")) { subFile = sWBFile.Substring(nPos + 1); subFolder = ""; }
                else                        
                {
                    subFile = sWBFile.Substring(nPos);
                    if (!Directory.Exists(PublishPath + "\\" + subFolder))
                    {
                        Directory.CreateDirectory(PublishPath + "\\" + subFolder);
                    }
                
                }
            }
            else { subFolder = ""; subFile = sWBFile; }

            // Delete Initial Workinging Worksheets
            for (int i = 0; i < nInitialWSCount; i++)
            {
                // Each deletion shifts the remaining sheets down, so the sheet at index 1 is
                // deleted nInitialWSCount times. The count check keeps at least one sheet, because
                // Excel cannot delete a workbook's last sheet.
                if (oPWB.Worksheets.Count > 1)
                {
                    oPWB.Worksheets[1].Delete();
                }
            }
            // The first remaining sheet is made active before the file is written.
            oPWB.Worksheets[1].Activate();


            // Save File
            if (sOutputFormat == "PDF")
            { PWBFile = PublishPath + "\\" + subFolder + Path.GetFileNameWithoutExtension(subFile) + ".pdf"; }
            else
            { PWBFile = PublishPath + "\\" + subFolder + Path.GetFileNameWithoutExtension(subFile) + ".xlsx"; }

            // Delete if exists
            if (!bAppendtoFile) // Do not Delete to append
            {
                // Without append, an existing file at the target path is removed first so that the
                // export or SaveAs writes a fresh file.
                if (File.Exists(PWBFile)) { File.Delete(PWBFile); }
            }

            if (sOutputFormat == "PDF")
            {
                oPWB.ExportAsFixedFormat(Excel.XlFixedFormatType.xlTypePDF, PWBFile);
                // Exporting to PDF does not save the workbook itself. Marking it Saved lets the
                // Close below finish without a prompt to save changes.
                oPWB.Saved = true;
            }
            else
            {
                // When appending, the existing file is kept and a workbook that already has a file
                // is saved in place; a never-saved workbook is saved to the publish path.
                if (!bAppendtoFile || string.IsNullOrEmpty(oPWB.Path))
                { oPWB.SaveAs(PWBFile); }
                else
                { oPWB.Save(); }
            }

            // Close
            oPWB.Close();

            return (PWBFile);
        }

        // Apply Fixed Filters
        private void BuildExpandSlicers(dFBookWorkbook oPWB, dFCurrentView oCV)
        {
            dFDynamicFilter DF;

            foreach (KeyValuePair<string, dFDynamicFilter> df in oPWB.DynamicFilters)
            {
                // Config Dynamic Filters
                DF = df.Value;

                if (DF.Type.Equals("Expand"))
                {
                    // Add Dynamic Filters to Current View
                    if (!oCV.Slicer.ContainsKey(DF.Dimension))
                    {
                        oCV.Slicer.Add(DF.Dimension, new CloneableList<dFMember>());

                        for (int i = 0; i < DF.MemberList.Count; i++)
                        {
                            oCV.Slicer[DF.Dimension].Add((dFMember)DF.MemberList[i]);
                        }

                    }
                }

            }

        }

        private void ProcessDynamicFilters(dFBookWorkbook oPWB, dFCurrentView oCV)
        {
            dFDynamicFilter DF;

            // Filters are resolved in the order the DynamicFilters dictionary enumerates them, and
            // that order decides the positions their lists take in WSLists or WBLists.
            foreach (KeyValuePair<string, dFDynamicFilter> df in oPWB.DynamicFilters)
            {
                // Config Dynamic Filters
                DF = df.Value;

                ResolveDynamicFilter(oPWB, DF, oCV);
            }
        }

        private void ResolveDynamicFilter(dFBookWorkbook oPWB, dFDynamicFilter DF, dFCurrentView oCV)
        {
            // oD maps each label to its member, oDIndex maps each label to its position, and
            // oLabels keeps the labels in order. All three are filled in step with one another.
            OrderedDictionary oD = new OrderedDictionary();
            Dictionary<string, int> oDIndex = new Dictionary<string, int>();
            List<string> oLabels = new List<string>();
            dFMember oM, oMx;

            // Configure DF member dimension

            switch (DF.Type)
            {
                case "Expand":

                    int nLevel;
                    dFCurrentView oCVx = new dFCurrentView();
                    CloneableList<dFMember> oM1 = new CloneableList<dFMember>();

                    // The reference member is the first member of the filter's MemberList, or an
                    // empty member if the list is empty. If its label is empty, the current view
                    // must already hold a member for this dimension; a clone of that member is
                    // used instead.
                    if (DF.MemberList.Count == 0)
                    { oMx = new dFMember(); }
                    else 
                    { oMx = (dFMember)DF.MemberList[0]; }

                    // If-Then-Else
                    if ((oMx.Label.Equals("")))
                    {
                        oMx = (dFMember)oCV.Slicer[DF.Dimension][0].Clone();
                    }

                    // Get Reference Member
                    oM1.Add(oMx);

                    // Get Expanded List of Members
                    oCVx.SetSlicer(DF.Dimension, oM1);

                    // Get Expanded List of Dynamic Expanded Sheet
                    if (DF.IterateToSheets)
                    {
                        // For filters that iterate to sheets, the workbook's DynamicExpandSheetCV
                        // slicer is also set to the reference member.
                        CloneableList<dFMember> oCVL2 =
                        oPWB.DynamicExpandSheetCV.SetSlicer(DF.Dimension, oM1);
                    }

                    string sX = "";
                    // Each returned row supplies Label, isLeafMember, LevelNumber and MemberId.
                    // The filter's flags decide whether the current member and parent levels are
                    // included and how many levels are expanded.
                    foreach (DataRow dRow in dFWSActions.GetExpansionMembers(
                        DF.Dimension, 
                        oCVx,
                        DF.ExcludeCurrentMember,
                        DF.IncludeParentLevelMembers,
                        DF.ExpandLevels,
                        sX).Rows)
                    {
                        nLevel = Convert.ToInt32(dRow["isLeafMember"]);

                        // nLevel holds the leaf flag. When cached reports are used and
                        // CacheExcludeLeafMembers is set, rows flagged 1 are skipped, so only
                        // non-leaf members are listed.
                        if ((UseCachedReports && DF.CacheExcludeLeafMembers && nLevel == 1))
                        { continue; }

                        dFMember oMbr = new dFMember();
                        oMbr.Dimension = DF.Dimension;
                        oMbr.Label = dRow["Label"].ToString();
                        oMbr.Hierarchy = oMx.Hierarchy;
                        oMbr.HierarchyColumns = oMx.HierarchyColumns;
                        oMbr.isLeafMember = nLevel;
                        oMbr.LevelNumber = Convert.ToInt32(dRow["LevelNumber"]);
                        oMbr.MemberId = dRow["MemberId"].ToString();

                        oM = oMbr;
                        // The index is recorded before the member is added, so oD.Count is its
                        // position: the first member gets 0 and the second gets 1. A repeated
                        // label makes both Add calls throw ArgumentException.
                        oDIndex.Add(oM.Label, oD.Count);
                        oD.Add(oM.Label, oM);
                        oLabels.Add(oM.Label);
                    }
                    break;

                case "Range":

                    Excel.Name oXLName = AddinHost.Addin.FindNamedRange(DF.NamedRange, "");
                    // If the named range is not found, oD stays empty and nothing is registered
                    // for this filter below.
                    if (oXLName != null)
                    {
                        // Refresh Dynamic Filters with new Smg Values
                        bool bX = dFGlobals.LoadMemberListFromRange(
                            Application,
                            DF.Dimension,
                            oXLName,
                            oD);
                    }
                    break;

                case "List":

                    oD = dFBookWorkbook.GetListOfMembers(DF.MemberList);
                    break;
            }

            // Create Dynamic Filter Index
            if (DF.Type != "Expand")
            {
                int i = 0;
                foreach (DictionaryEntry dr in oD)
                {
                    oM = (dFMember)dr.Value;
                    oDIndex.Add(oM.Label, i);
                    oLabels.Add(oM.Label);
                    i++;
                }
            }

            // An empty result adds no members, no index and no list for the dimension.
            if (oD.Count > 0)
            {
                oPWB.DimensionMembers.Add(DF.Dimension, oD);
                oPWB.DimensionMemberIndexes.Add(DF.Dimension, oDIndex);

                // Add Dynamic Filters to Dimension WSLists
                if (DF.IterateToSheets)
                {
                    // The key is the list's position before it is added. With two lists already in
                    // WSLists, the new one lands at index 2, and index 2 is mapped to this
                    // dimension. Filters that do not iterate to sheets go to the workbook-level
                    // lists instead.
                    oPWB.WSDimensionIndexes.Add(oPWB.WSLists.Count, DF.Dimension);
                    oPWB.WSLists.Add(oLabels);
                }
                else
                {
                    oPWB.WBDimensionIndexes.Add(oPWB.WBLists.Count, DF.Dimension);
                    oPWB.WBLists.Add(oLabels);
                }
            }
        }

        ///***********************************************
        /// <summary>
        /// Loads the CVLists present in the file xml
        /// </summary>
        /// <param name="CVList">Orderede Dictionary Input/Output</param>
        /// <param name="oXMLEList">XML List of Excel DOM Nodes</param>
        private void LoadBooks(OrderedDictionary CVList, XmlNodeList oXMLEList)
        {
            // CVList is cleared first, so afterwards it holds only the books read from these
            // nodes, in XML order.
            CVList.Clear();

            dFBookWorkbook oPWB;
            XmlNode oNode, oNodeX;
            XmlNodeList oXNL;

            for (int i = 0; i < oXMLEList.Count; i++)
            {
                oNode = oXMLEList[i];
                oPWB = new dFBookWorkbook();
                // The attributes pfilename, guid, output and disabled are required. GetNamedItem
                // returns null for a missing attribute, so reading .Value then throws. The
                // optional createindexpublishedws and sortwstabs default to false.
                oPWB.PublishFileName = oNode.Attributes.GetNamedItem("pfilename").Value.ToString();
                oPWB.GUID = oNode.Attributes.GetNamedItem("guid").Value.ToString();
                oPWB.OutputFormat = oNode.Attributes.GetNamedItem("output").Value.ToString();
                oPWB.Disabled = Convert.ToBoolean(oNode.Attributes.GetNamedItem("disabled").Value);
                oPWB.CreateIndexPublishedWS = oNode.Attributes["createindexpublishedws"] == null ? false : Convert.ToBoolean(oNode.Attributes.GetNamedItem("createindexpublishedws").Value);
                oPWB.SortWSTabs = oNode.Attributes["sortwstabs"] == null ? false : Convert.ToBoolean(oNode.Attributes.GetNamedItem("sortwstabs").Value);

                // Load book email 
                FillEmail(oPWB.Email, oNode);
              
                // Config Fixed Filters
                oNodeX = oNode.SelectSingleNode("fixedfilters");
                // The fixedfilters element and its cv child are both required. The cv element's
                // full outer XML is passed to SetSlicerXML.
                oPWB.FixedFilters.Model = oNodeX.Attributes.GetNamedItem("model").Value;
                oNodeX = oNode.SelectSingleNode("fixedfilters/cv");
                string sX = oNodeX.OuterXml;
                oPWB.FixedFilters.FilterView.SetSlicerXML(sX, true);

                oXNL = oNode.SelectNodes("dynfilters/dynfilter");
                ReadDynamicFilters(oPWB.DynamicFilters, oXNL);

                oXNL = oNode.SelectNodes("reports/ws");
                ReadReports(oPWB.Reports, oXNL);

                // A repeated GUID makes OrderedDictionary.Add throw ArgumentException.
                CVList.Add(oPWB.GUID, oPWB);
            }
        }
    }
}
