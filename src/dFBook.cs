/*
 * Builds a publishing "book" and runs it, writing each enabled workbook's reports to files and
 * optionally emailing the results as zip archives. LoadDefinition fills the settings, fixed
 * filters, default reports and workbooks from a stored XML part. Publish then reads the current
 * application. When ZallaNorListLabel is set, it first calls LoadListWorkbooks, which replaces
 * Workbooks and Reports with entries built from list rows. Publish then publishes every enabled
 * workbook and sends email at book or workbook level. During Publish, PublishPath and EmailReports
 * can be overwritten, so their values after a run may differ from the loaded definition.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security;
using System.Xml;
using Helpers;

namespace pelroNix
{
    public partial class dFBook
    {
        /// <summary>
        /// Set at the start of Publish from the global current application. Its current view slicer
        /// is merged into every email slicer.
        /// </summary>
        public dFApplication Application;
        /// <summary>
        /// Key of the XML part that LoadDefinition read.
        /// </summary>
        public string GUID = "";
        public string PublishPath = "";
        public bool CreateOutline = false;
        public bool CreatePublishedFileIndex = false;
        public bool ClearFolder = false;
        public bool EmailReports = false;
        public bool UseCachedReports = false;
        /// <summary>
        /// Book-wide filters. Their slicer is merged into every email's header evaluation.
        /// </summary>
        public dFBookFilters FixedFilters = new dFBookFilters();
        /// <summary>
        /// Default reports, used by any workbook that has no reports of its own. LoadListWorkbooks
        /// clears this collection.
        /// </summary>
        public OrderedDictionary Reports = new OrderedDictionary();
        /// <summary>
        /// Keyed by workbook GUID. Iterated in insertion order, which in list mode is BookName then
        /// Sequence order.
        /// </summary>
        public OrderedDictionary Workbooks = new OrderedDictionary();
        public dFBookEmail Email = new dFBookEmail();
        /// <summary>
        /// When non-empty, Publish builds workbooks from this list instead of the definition. It
        /// also switches on the combined-file and append handling.
        /// </summary>
        public string ZallaNorListLabel = "";
        /// <summary>
        /// Holds the last failure's message and is never cleared on a later success.
        /// </summary>
        public string ErrorMessage = "";
        public dFBook() { }
        /// <summary>
        /// Reads the stored XML part under sGUID and fills publish settings, fixed filters, default
        /// reports and workbooks. The publisher attributes other than cache must all be present, or
        /// the read stops part way and the remaining fields keep their earlier values, with the
        /// exception's message left in ErrorMessage.
        /// </summary>
        public void LoadDefinition(string sGUID)
        {
            XmlDocument X = new XmlDocument();
            try
            {
                GUID = sGUID;
                // A missing part, node or attribute ends up as an exception in the catch below.
                string xDefinition = dFGlobals.dFXMLParts.XMLParts[sGUID];
                XmlNode pubNode;
                XmlNode wsNode;
                X.LoadXml(xDefinition);
                pubNode = X.SelectSingleNode("//dfbookpublisher");
                PublishPath = pubNode.Attributes.GetNamedItem("publishpath").Value;
                // Convert.ToBoolean on a string accepts only "true" or "false", ignoring case, so
                // text such as "1" throws FormatException here.
                CreateOutline = Convert.ToBoolean(pubNode.Attributes.GetNamedItem("outline").Value);
                CreatePublishedFileIndex = Convert.ToBoolean(pubNode.Attributes.GetNamedItem("fileindex").Value);
                ClearFolder = Convert.ToBoolean(pubNode.Attributes.GetNamedItem("clearfolder").Value);
                EmailReports = Convert.ToBoolean(pubNode.Attributes.GetNamedItem("email").Value);
                ZallaNorListLabel = pubNode.Attributes.GetNamedItem("dflist").Value;
                // Reset to false explicitly when the attribute is absent, so a reload does not
                // keep an earlier true.
                if (pubNode.Attributes["cache"] != null)
                    UseCachedReports = Convert.ToBoolean(pubNode.Attributes.GetNamedItem("cache").Value);
                else
                    UseCachedReports = false;
                // The email settings come from the same publisher node.
                FillEmail(Email, pubNode);
                //Populate FixedFilters
                wsNode = pubNode.SelectSingleNode("fixedfilters");
                FixedFilters.Model = wsNode.Attributes.GetNamedItem("model").Value;
                wsNode = pubNode.SelectSingleNode("fixedfilters/cv");
                // The whole cv element, including its tag, is passed to the book's filter view.
                bool ffOK = FixedFilters.FilterView.SetSlicerXML(wsNode.OuterXml, true);
                XmlNodeList wbNodes;
                //Populate Reports
                wbNodes = X.SelectNodes("//dfbookpublisher/reports/ws");
                // Only ws elements directly under reports become default reports.
                ReadReports(Reports, wbNodes);
                //Populate Workbooks
                wbNodes = X.SelectNodes("//dfbookpublisher/wbs/wb");
                LoadBooks(Workbooks, wbNodes);
            }
            catch (Exception E)
            {
                // Fields assigned before the failing step keep their new values.
                ErrorMessage = E.Message;
            }
        }

        /// <summary>
        /// Returns false when list loading fails or any exception is caught, and true otherwise.
        /// </summary>
        public bool Publish()
        {
            OrderedDictionary aReports;
            dFBookWorkbook aWorkbook;
            Microsoft.Office.Interop.Excel._Workbook aWB;
            // These three carry the previous workbook's output so that, in list mode, a finished
            // book's combined .xlsx can be reopened and saved as PDF once the next book begins.
            string combinedFormat = "XLS";
            string combinedPN = "";
            string combinedFileName = "";
            Stopwatch sw;
            try
            {
                // Screen updating is turned off for the whole publish so Excel does not redraw
                // while workbooks are opened and written.
                AddinHost.Addin.Application.ScreenUpdating = false;
                Application = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication];
                if (ZallaNorListLabel != "")
                {
                    // On failure, LoadListWorkbooks has already set ErrorMessage.
                    if (LoadListWorkbooks() == false)
                        return false;
                }
                // The stopwatch returned here is handed back to ReFreshStop after the loop.
                sw = AddinHost.Addin.AddinActions.ReFreshStart();
                foreach (DictionaryEntry de in Workbooks)
                {
                    aWorkbook = (dFBookWorkbook)de.Value;
                    if (aWorkbook.Disabled == false)
                    {
                        // A workbook with an empty Reports collection falls back to the book-level
                        // Reports.
                        if (aWorkbook.Reports.Count == 0)
                            aReports = Reports;
                        else
                            aReports = aWorkbook.Reports;

                        if (UseCachedReports == true)
                        {
                            // The cached path bypasses the combined-file tracking, so no PDF
                            // conversion happens here.
                            PublishSlicedWorkbooks(aWorkbook, aReports);
                        }
                        else
                        {
                            if (ZallaNorListLabel != "")
                            {
                                // Only the first row of a new book gets past this check. Take rows
                                // Sales/1, Sales/2, Costs/1: on reaching Costs, the previous
                                // combinedPN is flushed to PDF if its format was PDF.
                                if (aWorkbook.AppendtoFile == false)
                                {
                                    if (combinedPN != "")
                                    {
                                        if (combinedFormat == "PDF")
                                        {
                                            aWB = AddinHost.Addin.AddinActions.OpenWorkbook(combinedPN, combinedFileName + ".xlsx", false);
                                            // The workbook that is active after opening is the one
                                            // saved.
                                            aWB = AddinHost.Addin.Application.ActiveWorkbook;
                                            SaveNewWorkbook(aWB, 0, combinedFileName, combinedFormat, true);
                                        }
                                    }
                                    // Any new book with its own recipient turns on EmailReports.
                                    // This persists on the object, so the per-workbook email
                                    // branch below runs.
                                    if (aWorkbook.Email.Sendto != "" && EmailReports == false)
                                        EmailReports = true;
                                }
                                // The book-level PublishPath is overwritten, so combinedPN and
                                // later zip paths use this workbook's folder.
                                PublishPath = aWorkbook.PublishPath;
                            }

                            combinedFormat = aWorkbook.OutputFormat;
                            if (ZallaNorListLabel != "")
                                aWorkbook.OutputFormat = "XLS";    //Only support PUBLISHMULTIPLE of XLS
                            combinedFileName = PublishWorkbookToFiles(aWorkbook, aReports);
                            // Built from the name returned by the publish call. The next new book
                            // or the final check below reopens this path.
                            combinedPN = PublishPath + "\\" + combinedFileName + ".xlsx";
                            aWorkbook.OutputFormat = combinedFormat;
                        }
                    }
                }
                // The last book never meets a following new book, so its PDF conversion is done
                // here after the loop.
                if (ZallaNorListLabel != "")
                {
                    if (combinedPN != "")
                    {
                        if (combinedFormat == "PDF")
                        {
                            aWB = AddinHost.Addin.AddinActions.OpenWorkbook(combinedPN, combinedFileName + ".xlsx", false);
                            aWB = AddinHost.Addin.Application.ActiveWorkbook;
                            SaveNewWorkbook(aWB, 0, combinedFileName, combinedFormat, true);
                        }
                    }
                }
                AddinHost.Addin.AddinActions.ReFreshStop(sw);

                // With a book-level recipient, a single zip collects files from workbooks that
                // have no recipient of their own. Without one, each first-of-book workbook with a
                // recipient sends its own zip.
                if (EmailReports == true)
                {
                    if (Email.Sendto != "")
                    {
                        string allfileNames = "";
                        //Collect all the sheet files
                        foreach (DictionaryEntry de in Workbooks)
                        {
                            aWorkbook = (dFBookWorkbook)de.Value;
                            if (aWorkbook.Disabled == false)
                            {
                                if (aWorkbook.Email.Sendto == "")
                                {
                                    if (allfileNames != "")
                                        allfileNames += ",";
                                    // Files are joined with commas: FileNames {a,b} and {c} give
                                    // "a,b,c".
                                    allfileNames += string.Join(",", aWorkbook.FileNames);
                                }
                            }
                        }
                        // When no workbook qualifies, nothing is zipped or sent.
                        if (allfileNames != "")
                        {
                            //Publish the email
                            dFCurrentView aCV = new dFCurrentView();
                            // Subject and message placeholders are evaluated against the book's
                            // fixed filters merged with the application's current view.
                            aCV.Slicer = FixedFilters.FilterView.Slicer.Clone();
                            aCV.MergeSlicer(Application.dFCV.Slicer);
                            string emailSubject = dFReportCommon.HeaderStringEvaluate("", "", Email.Subject, aCV.Slicer, null, false);
                            string emailMessage = dFReportCommon.HeaderStringEvaluate("", "", Email.Message, aCV.Slicer, null, false);
                            // The archive is written as BookPublish.zip in the current
                            // PublishPath.
                            dFFileFunctions.ZipFiles(PublishPath + @"\BookPublish.zip", allfileNames);
                            string AzureLogic = dFWSActions.SendEmail("", Email.Sendto, emailSubject, emailMessage, "UNZIP", PublishPath + @"\BookPublish.zip");
                        }
                    }
                    else
                    {
                        foreach (DictionaryEntry de in Workbooks)
                        {
                            aWorkbook = (dFBookWorkbook)de.Value;
                            if (aWorkbook.Disabled == false)
                            {
                                if (aWorkbook.Email.Sendto != "")
                                {
                                    // Rows appended to an earlier file share that file, so only
                                    // the first workbook of each book sends.
                                    if (aWorkbook.AppendtoFile == false)
                                    {
                                        string PF;
                                        // A workbook without its own folder uses the book's
                                        // PublishPath.
                                        if (aWorkbook.PublishPath == "")
                                        {
                                            PF = PublishPath;
                                        }
                                        else
                                        {
                                            PF = aWorkbook.PublishPath;
                                        }

                                        if (ZallaNorListLabel != "")
                                        {
                                            if(aWorkbook.OutputFormat == "PDF")
                                            {
                                                // In list mode with PDF output, the .pdf beside the
                                                // published workbook is zipped, so out\Sales.xlsx
                                                // becomes out\Sales.pdf.
                                                dFFileFunctions.ZipFiles(PF + @"\BookPublish.zip", Path.GetDirectoryName(aWorkbook.PublishWBFilePathName) + @"\" +Path.GetFileNameWithoutExtension(aWorkbook.PublishWBFilePathName) + ".pdf");   //Zip the file
                                            }
                                            else
                                            {
                                                dFFileFunctions.ZipFiles(PF + @"\BookPublish.zip", string.Join(",", aWorkbook.FileNames));   //Zip the file
                                            }
                                        }
                                        else
                                        {
                                            dFFileFunctions.ZipFiles(PF + @"\BookPublish.zip", string.Join(",", aWorkbook.FileNames));   //Zip the file
                                        }


                                        //Publish the email
                                        dFCurrentView aCV = new dFCurrentView();
                                        // The slicer is layered from the workbook's expand-sheet
                                        // view, its expand slicers, the workbook fixed filters,
                                        // the book fixed filters and the application view, in that
                                        // order.
                                        aCV.Slicer = aWorkbook.DynamicExpandSheetCV.Slicer.Clone();
                                        BuildExpandSlicers(aWorkbook, aCV);
                                        aCV.MergeSlicer(aWorkbook.FixedFilters.FilterView.Slicer);
                                        aCV.MergeSlicer(FixedFilters.FilterView.Slicer);
                                        aCV.MergeSlicer(Application.dFCV.Slicer);
                                        string emailSubject = dFReportCommon.HeaderStringEvaluate("", "", aWorkbook.Email.Subject, aCV.Slicer, null, false);
                                        string emailMessage = dFReportCommon.HeaderStringEvaluate("", "", aWorkbook.Email.Message, aCV.Slicer, null, false);
                                        string AzureLogic = dFWSActions.SendEmail("", aWorkbook.Email.Sendto, emailSubject, emailMessage, "UNZIP", PF + @"\BookPublish.zip");
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ErrorMessage = e.Message;
                // Excel alert, event and interactive settings are switched back on before
                // reporting failure.
                AddinHost.Addin.Application.DisplayAlerts = true;
                AddinHost.Addin.Application.EnableEvents = true;
                AddinHost.Addin.Application.Interactive = true;
                return false;
            }
            AddinHost.Addin.Application.ScreenUpdating = true;
            return true;
        }


        /// <summary>
        /// Replaces Workbooks and Reports with one workbook per enabled list row, each holding a
        /// single report plus its filters. It returns false with ErrorMessage set for an error
        /// table or an empty table. Other exceptions propagate to Publish's catch.
        /// </summary>
        bool LoadListWorkbooks()
        {
            DataTable DT;
            string dimName;
            string dimSel;
            string dimMbrs;
            string BN;
            string BNLast;
            string WB;
            string OutputFormat = "XLS";
            string PublishToPath = "";
            string DFLN;
            string EmailSendTo = "";
            string EmailSubject = "";
            string EmailMessage = "";
            bool CreateWSIndex = true;
            bool SortSheets = false;
            dFBookWorkbook aBA;
            dFBookReport aBR;
            CloneableList<dFMember> newMList;
            dFMember aBM;
            dFDynamicFilter aExpand;
            try
            {
                DT = dFGlobals.GetApplicationData("LISTALLMEMBERS", ZallaNorListLabel);
                // The data call signals failure through the table name, with the text in the
                // global message.
                if (DT.TableName == "ErrorTable")
                {
                    ErrorMessage = dFGlobals.dFMessage;
                    return false;
                }
                // Checked on the unfiltered table; the Enabled filter is applied afterwards.
                if (DT.Rows.Count == 0)
                {
                    ErrorMessage = "Book Publishing List '" + ZallaNorListLabel + "' is empty or has no rows enabled!";
                    return false;
                }
                DT.DefaultView.RowFilter = "[Enabled] = True";
                // Sorting keeps each book's rows adjacent and in sequence, which the BNLast
                // comparison below relies on.
                DT.DefaultView.Sort = "BookName ASC, Sequence ASC";
                DataTable newDT = DT.DefaultView.ToTable();
                DT = newDT;
                Workbooks.Clear();
                // Cleared so no workbook falls back to definition reports; each gets its own.
                Reports.Clear();

                BNLast = "";
                OutputFormat = "XLS";
                PublishToPath = "";
                EmailSendTo = "";
                EmailSubject = "";
                EmailMessage = "";
                CreateWSIndex = true;
                SortSheets = false;
                foreach (DataRow drbook in DT.Rows)
                {
                    BN = drbook["BookName"].ToString();
                    // Book-level settings are read only from a book's first row, and later rows
                    // reuse them. For Sales/1, Sales/2, Sales/2 copies Sales/1's path, format and
                    // email.
                    if (BNLast != BN)
                    {
                        PublishToPath = drbook["PublishToPath"].ToString();
                        // An empty PublishToPath falls back to the book's PublishPath.
                        if (PublishToPath == "")
                            PublishToPath = PublishPath;
                        OutputFormat = Convert.ToBoolean(drbook["PDF"]) ? "PDF" : "XLS";
                        // These columns are optional, defaulting to an index and unsorted tabs.
                        CreateWSIndex = (drbook.Table.Columns.Contains("CreateWorksheetIndex") == true) ? Convert.ToBoolean(drbook["CreateWorksheetIndex"]) : true;
                        SortSheets = (drbook.Table.Columns.Contains("SortWorksheetTabs") == true) ? Convert.ToBoolean(drbook["SortWorksheetTabs"]) : false;

                        EmailSendTo = drbook["EmailSendTo"].ToString();
                        EmailSubject = drbook["EmailSubject"].ToString();
                        EmailMessage = drbook["EmailMessage"].ToString();
                    }
                    aBA = new dFBookWorkbook();
                    aBA.PublishPath = PublishToPath;
                    aBA.PublishFileName = BN;
                    // Each row gets a fresh GUID, so rows of the same book do not collide as
                    // Workbooks keys.
                    aBA.GUID = Guid.NewGuid().ToString(); //Generating GUID for Workbook - Required for Workbook validations 
                    aBA.OutputFormat = OutputFormat;
                    aBA.Disabled = false;
                    aBA.CreateIndexPublishedWS = CreateWSIndex;
                    aBA.SortWSTabs = SortSheets;
                    // Later rows of the same book are flagged to append into the first row's file.
                    if (BNLast == BN)
                        aBA.AppendtoFile = true;
                    else
                        aBA.AppendtoFile = false;
                    aBA.Email.Sendto = EmailSendTo;
                    aBA.Email.Subject = EmailSubject;
                    aBA.Email.Message = EmailMessage;
                    WB = drbook["SourceWorkbook"].ToString();
                    aBR = new dFBookReport();
                    // SourceWorkbook is split into its folder and file name.
                    aBR.WorkbookPath = System.IO.Path.GetDirectoryName(WB);
                    aBR.WorkbookName = System.IO.Path.GetFileName(WB);
                    aBR.SheetName = drbook["SourceWorksheetName"].ToString();
                    aBR.FileGUID = "";
                    aBR.Disabled = false;
                    // An empty template falls back to the source sheet name.
                    if (String.IsNullOrEmpty(drbook["WorksheetTemplate"].ToString()) == false)
                        aBR.WorksheetNameTemplate = drbook["WorksheetTemplate"].ToString();
                    else
                        aBR.WorksheetNameTemplate = aBR.SheetName;
                    // A value beginning with "{" marks the workbook to be opened from the library.
                    aBR.OpenFromLibrary = WB.StartsWith("{") ? true : false;
                    // The report key has the form "[folder\file]sheet", for example "[r\a.xlsx]S".
                    DFLN = "[" + aBR.WorkbookPath + @"\" + aBR.WorkbookName + "]" + aBR.SheetName;
                    aBA.Reports.Add(DFLN, aBR);

                    // Reads numbered column groups Dim1, Dim2 and so on. It stops at the first
                    // group missing any of its four columns or with a blank name, selection or
                    // members. If Dim2's name is blank, a filled Dim3 is ignored.
                    int Z = 1;
                    while (true)
                    {
                        dimName = "Dim" + Z + "Name";
                        dimSel = "Dim" + Z + "SelectionType";
                        dimMbrs = "Dim" + Z + "Mbrs";
                        string expOptions = "Dim" + Z + "ExpandOptions";
                        if (!DT.Columns.Contains(dimName)) break;
                        if (!DT.Columns.Contains(dimSel)) break;
                        if (!DT.Columns.Contains(dimMbrs)) break;
                        if (!DT.Columns.Contains(expOptions)) break;

                        string dim = drbook[dimName].ToString().Trim();
                        string selection = drbook[dimSel].ToString().Trim();
                        string members = drbook[dimMbrs].ToString().Trim();

                        if (dim == "") break;
                        if (selection == "") break;
                        if (members == "") break;
                        
                        // Matched without regard to case. Unrecognised selection types add
                        // nothing, but the loop goes on to the next group.
                        switch (selection.ToLower())
                        {
                            case "member":
                                newMList = new CloneableList<dFMember>();
                                aBM = new dFMember();
                                // Variable and range references are kept as raw text with the
                                // dimension set; any other text is parsed as a member label.
                                if(members.Contains("@Variable:") || members.Contains("@Range:"))
                                {
                                    aBM.Dimension = dim;
                                    aBM.RangeOrVariable = members;
                                }
                                else
                                {
                                    dFMember.SetMemberFromLabel(aBM, members);
                                }
                                
                                // The dimension type is copied from the first member that the
                                // current application's view slicer holds for this dimension.
                                aBM.DimensionType = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFCV.Slicer[dim][0].DimensionType;

                                string xDefinition = dFMember.MemberToDefinition(aBM);
                                newMList.Add(aBM);
                                // A single member becomes the workbook's fixed filter for that
                                // dimension.
                                CloneableList<dFMember> xlist = aBA.FixedFilters.FilterView.SetSlicer(dim, newMList);
                                break;
                            case "expand":
                            case "list":
                            case "range":
                                aExpand = new dFDynamicFilter();
                                aExpand.GUID = System.Guid.NewGuid().ToString();
                                aExpand.Dimension = dim;
                                // Expand, list and range selections become dynamic filters that
                                // produce one sheet per member.
                                aExpand.IterateToSheets = true;
                                aExpand.CacheExcludeLeafMembers = false;
                                if (selection.ToLower() == "range")
                                {
                                    aExpand.Type = "Range";
                                    // For range, the members text is the named range itself.
                                    aExpand.NamedRange = members;
                                }
                                else if (selection.ToLower() == "expand")
                                {
                                    aExpand.Type = "Expand";
                                    aBM = new dFMember();
                                    aBM.DimensionType = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFCV.Slicer[dim][0].DimensionType;
                                    dFMember.SetMemberFromLabel(aBM, members);
                                    string xdef = dFMember.MemberToDefinition(aBM);
                                    aExpand.MemberList.Add(aBM.Label, aBM);
                                    // Options are comma-separated key=value pairs.
                                    // "ExpandLevels=2,ExcludeCurrentMember=true" sets 2 and true.
                                    // Keys ignore case but are not trimmed, so " ExpandLevels=2"
                                    // is skipped, as are unknown keys and unparseable values.
                                    string opts = drbook[expOptions].ToString();
                                    string[] optSP = opts.Split(',');
                                    for (int x = 0; x < optSP.Length; x++)
                                    {
                                        string[] parts = optSP[x].Split('=');
                                        if (parts.Length == 2)
                                        {
                                            switch (parts[0].ToLower())
                                            {
                                                case "expandlevels":
                                                    if (int.TryParse(parts[1], out int val) == true)
                                                        aExpand.ExpandLevels = val;
                                                    break;
                                                case "excludecurrentmember":
                                                    if (bool.TryParse(parts[1], out bool valBool) == true)
                                                        aExpand.ExcludeCurrentMember = valBool;
                                                    break;
                                                case "includeparentmembers":
                                                    if (bool.TryParse(parts[1], out bool valBool1) == true)
                                                        aExpand.IncludeParentLevelMembers = valBool1;
                                                    break;
                                                default:
                                                    break;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    aExpand.Type = "List";
                                    // A list holds comma-separated labels, each trimmed before
                                    // parsing.
                                    string[] ListItems = members.Split(',');
                                    for (int x = 0; x < ListItems.Length; x++)
                                    {
                                        aBM = new dFMember();
                                        aBM.DimensionType = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFCV.Slicer[dim][0].DimensionType;
                                        dFMember.SetMemberFromLabel(aBM, ListItems[x].Trim());
                                        string xdef = dFMember.MemberToDefinition(aBM);
                                        aExpand.MemberList.Add(aBM.Label, aBM);
                                    }
                                }
                                // The filter is stored under its own new GUID.
                                aBA.DynamicFilters.Add(aExpand.GUID, aExpand);
                                break;
                        }
                        Z++;
                    }
                    Workbooks.Add(aBA.GUID, aBA);
                    // Remembering this name marks the next row of the same book as an append.
                    BNLast = BN;
                }//For each row book

            }
            catch (Exception)
            {
                // Rethrown unchanged, so Publish's catch records the message.
                throw;
            }
            return true;
        }
    }
}
