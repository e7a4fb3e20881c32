/*
 * Publishes a book of reports into Excel output workbooks. For each combination of workbook-level
 * members it opens an existing output file or creates a new one. For each enabled report and each
 * combination of worksheet-level members, it then opens the source workbook, sets one member per
 * dimension on a shared view, refreshes, and copies the sheet in as values and number formats with
 * its page setup. A filter view built once from the book, the object's fixed filters, the
 * application's current view and the dynamic filters is merged into every sheet view. Each output
 * optionally gets a hyperlinked index sheet and sorted tabs, then is saved and its path recorded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Microsoft.Office.Interop.Excel;
using Helpers;

namespace pelroNix
{
    public partial class dFBook
    {
        /// <summary>
        /// Returns the output name of the last workbook combination, or the empty string set at
        /// declaration if the outer loop runs no combination.
        /// </summary>
        private string PublishWorkbookToFiles(dFBookWorkbook BookWorkbook, OrderedDictionary BookReports)
        {
            dFReportDefinition ReportDefinition;
            dFCurrentView PublishCV, SheetCV;
            dFCurrentView ReportCV = null;
            dFMember Member;
            CloneableList<dFMember> WBMembers, WSMembers;
            dFBookReport BookReport;
            _Workbook PublishWorkbook, SourceWorkbook;
            _Worksheet IndexWorksheet = null;
            _Worksheet PublishedWorksheet = null;
            Range CellRange;
            string SourceWorkbookFullName = "";
            // Holds the full name returned by the last library open, so consecutive reports from
            // the same library workbook can skip another open.
            string LastLibraryWorkbook = "";
            string PublishFileName;
            string OutputFileName = "";
            string FileNameSuffix, DimensionName, SheetTitle, SheetName, SheetSuffix, PrintArea, BackLinkAddress;
            int InitialSheets, WBDimensionIndex, WSDimensionIndex, MemberIndex;
            // Row of the last index entry written; it is incremented before each hyperlink, so row
            // 1 keeps the heading.
            int IndexRow = 1;

            string[] RangeRC;
            string LibraryFolder = dFFileFunctions.CreateAppDataFolders();
            dFGlobals.dFModelPermissions.Clear();

            // Order of the merges: the book workbook's fixed filters first, then this book's fixed
            // filters, then the application's current view, then the dynamic filters.
            PublishCV = new dFCurrentView();
            PublishCV.Slicer = BookWorkbook.FixedFilters.FilterView.Slicer.Clone();
            PublishCV.MergeSlicer(FixedFilters.FilterView.Slicer);
            PublishCV.MergeSlicer(Application.dFCV.Slicer);
            ProcessDynamicFilters(BookWorkbook, PublishCV);

            PublishFileName = BookWorkbook.PublishFileName;
            // The template is evaluated against the dynamic-expand view, and dots become
            // underscores so only the extension keeps one, e.g. "Plan.v2" becomes "Plan_v2".
            PublishFileName = dFReportCommon.HeaderStringEvaluate("", "", PublishFileName, BookWorkbook.DynamicExpandSheetCV.Slicer, null, false);
            PublishFileName = PublishFileName.Replace('.', '_');

            // Each combination is one member name per workbook dimension, in the order of
            // WBDimensionIndexes, and produces one output workbook.
            foreach (IEnumerable<string> WBCombination in dFCommonFunctions.CartesianProduct<string>(BookWorkbook.WBLists))
            {
                if (BookWorkbook.AppendtoFile)
                {
                    // Append mode opens the file named by evaluating the template against the
                    // publish filters and uses the active workbook as the target; with
                    // InitialSheets at 0, no sheet is renamed and every sheet counts as published.
                    OutputFileName = dFReportCommon.HeaderStringEvaluate("", "", PublishFileName, PublishCV.Slicer, null, false);
                    OutputFileName = OutputFileName.Replace('.', '_');
                    PublishWorkbook = AddinHost.Addin.AddinActions.OpenWorkbook(PublishPath + "\\" + OutputFileName + ".xlsx", OutputFileName + ".xlsx", false);
                    PublishWorkbook = AddinHost.Addin.Application.ActiveWorkbook;
                    InitialSheets = 0;
                }
                else
                {
                    Workbook NewWorkbook = AddinHost.Addin.Application.Workbooks.Add(Type.Missing);
                    PublishWorkbook = AddinHost.Addin.Application.ActiveWorkbook;
                    // The default sheets are counted here; later code treats Sheets.Count minus
                    // this value as the number of sheets added, and SaveNewWorkbook receives it
                    // too.
                    InitialSheets = PublishWorkbook.Worksheets.Count;
                }

                //Sheets of a new workbook are renamed so that published sheets never collide with them
                for (int i = 1; i <= InitialSheets; i++)
                {
                    // For example "Sheet1" becomes "XXX_Sheet1".
                    PublishWorkbook.Sheets[i].Name = "XXX_" + PublishWorkbook.Sheets[i].Name;
                }

                if (BookWorkbook.CreateIndexPublishedWS)
                {
                    if (BookWorkbook.AppendtoFile)
                    {
                        IndexWorksheet = PublishWorkbook.Sheets["Worksheet Index"];
                        // With an index sheet plus five published sheets, IndexRow becomes 6 and
                        // the next link goes to A7.
                        IndexRow = PublishWorkbook.Sheets.Count;
                    }
                    else
                    {
                        PublishWorkbook.Sheets.Add(Type.Missing, PublishWorkbook.Sheets[PublishWorkbook.Sheets.Count], Type.Missing, Type.Missing);
                        IndexWorksheet = PublishWorkbook.Sheets[PublishWorkbook.Sheets.Count];
                        IndexWorksheet.Name = "Worksheet Index";
                        IndexWorksheet.Range["A1", Type.Missing].Value = "Published Worksheets";
                        // With one default sheet plus the new index, this gives 2 - 1 = 1, so the
                        // first link lands in A2.
                        IndexRow = PublishWorkbook.Sheets.Count - InitialSheets;
                    }
                }

                // SheetCV and ReportCV start as this same object, carrying the account, TDV and
                // time dimension settings of the application's current view; workbook and
                // worksheet members are then set on it.
                dFCurrentView CV = new dFCurrentView();
                CV.dFAccountDimension = Application.dFCV.dFAccountDimension;
                CV.dFTDVDimension = Application.dFCV.dFTDVDimension;
                CV.dFTimeDimension = Application.dFCV.dFTimeDimension;
                SheetCV = CV;
                ReportCV = CV;

                WBDimensionIndex = 0;
                // Member names are appended without separators, e.g. "East" and "Retail" give
                // "_EastRetail"; with no workbook dimensions it stays "_" and is cleared after the
                // reports.
                FileNameSuffix = "_";
                foreach (string WBMemberName in WBCombination)
                {
                    DimensionName = BookWorkbook.WBDimensionIndexes[WBDimensionIndex];
                    // The member name maps to its index within the dimension, which then selects
                    // the member object.
                    MemberIndex = BookWorkbook.DimensionMemberIndexes[DimensionName][WBMemberName];
                    Member = (dFMember)BookWorkbook.DimensionMembers[DimensionName][MemberIndex];
                    FileNameSuffix = FileNameSuffix + WBMemberName;
                    WBMembers = new CloneableList<dFMember>();
                    WBMembers.Add(Member);
                    SheetCV.SetSlicer(DimensionName, WBMembers);
                    WBDimensionIndex++;
                }

                // Reports are visited in the insertion order of the OrderedDictionary; disabled
                // ones are skipped.
                foreach (DictionaryEntry ReportEntry in BookReports)
                {
                    BookReport = (dFBookReport)ReportEntry.Value;
                    if (BookReport.Disabled)
                    {
                        continue;
                    }

                    if (BookReport.OpenFromLibrary)
                    {
                        if (LastLibraryWorkbook != LibraryFolder + "\\" + BookReport.WorkbookPath + "\\" + BookReport.WorkbookName)
                        {
                            SourceWorkbookFullName = dFWSActions.OpenFileFromLibrary(dFGlobals.dFCurrentApplication, BookReport.WorkbookPath, BookReport.WorkbookName, LibraryFolder, BookReport.FileGUID);
                            LastLibraryWorkbook = SourceWorkbookFullName;
                        }
                    }
                    else
                    {
                        // Outside the library the source is opened from its stored folder and name
                        // as given.
                        SourceWorkbookFullName = BookReport.WorkbookPath + "\\" + BookReport.WorkbookName;
                    }

                    foreach (IEnumerable<string> WSCombination in dFCommonFunctions.CartesianProduct<string>(BookWorkbook.WSLists))
                    {
                        // The source workbook is reopened for every combination because it is
                        // closed without saving at the end of each pass.
                        SourceWorkbook = AddinHost.Addin.AddinActions.OpenWorkbook(SourceWorkbookFullName, BookReport.WorkbookName, true);
                        SourceWorkbook.Sheets[BookReport.SheetName].Activate();

                        if (dFGlobals.ActiveSheetReportRange != "")
                        {
                            // The definition is looked up by the global active workbook name and
                            // report range, read right after activating the sheet; an empty range
                            // means the sheet has no definition.
                            ReportDefinition = dFGlobals.dFReportDefinition[dFGlobals.ActiveWorkbookName][dFGlobals.ActiveSheetReportRange];
                            if (ReportDefinition.UseExcelFormatting)
                            {
                                ReportDefinition.CreateTupleDictionary = false;
                            }
                        }
                        else
                        {
                            ReportDefinition = null;
                        }

                        WSDimensionIndex = 0;
                        foreach (string WSMemberName in WSCombination)
                        {
                            DimensionName = BookWorkbook.WSDimensionIndexes[WSDimensionIndex];
                            MemberIndex = BookWorkbook.DimensionMemberIndexes[DimensionName][WSMemberName];
                            Member = (dFMember)BookWorkbook.DimensionMembers[DimensionName][MemberIndex];
                            WSMembers = new CloneableList<dFMember>();
                            WSMembers.Add(Member);
                            // One single-member slicer per worksheet dimension is set on the
                            // shared SheetCV.
                            SheetCV.SetSlicer(DimensionName, WSMembers);
                            WSDimensionIndex++;
                        }

                        SheetCV.MergeSlicer(PublishCV.Slicer);
                        ReportCV = new dFCurrentView();
                        AddinHost.Addin.Application.ScreenUpdating = false;
                        if (ReportDefinition != null)
                        {
                            // ReportCV starts from the report definition's own slicer and then
                            // takes the sheet view; it is used for naming, not for the refresh.
                            ReportCV.Slicer = ReportDefinition.CurrentView.Slicer.Clone();
                        }
                        ReportCV.MergeSlicer(SheetCV.Slicer);

                        //A dependent worksheet is refreshed first so that the report sheet reads its values
                        if (ReportDefinition != null && ReportDefinition.DependentWS != "")
                        {
                            if (AddinHost.Addin.WorkSheetExists((Workbook)SourceWorkbook, ReportDefinition.DependentWS))
                            {
                                SourceWorkbook.Sheets[ReportDefinition.DependentWS].Activate();
                                // After this refresh the report sheet is activated again so the
                                // following refresh targets it.
                                AddinHost.Wrapper.AddinRibbon.RefreshCurrentView(SheetCV, false);
                                SourceWorkbook.Sheets[BookReport.SheetName].Activate();
                            }
                        }

                        AddinHost.Wrapper.AddinRibbon.RefreshCurrentView(SheetCV, false);
                        dFGlobals.BookPublishingCV = null;
                        AddinHost.Addin.Application.ScreenUpdating = true;
                        // Events stay off while the sheet is copied and renamed and are turned
                        // back on after the index links.
                        AddinHost.Addin.Application.EnableEvents = false;

                        if (BookReport.WorksheetNameTemplate == "")
                        {
                            // The fallback is written back into the report, so later passes see
                            // the sheet name as the template.
                            BookReport.WorksheetNameTemplate = BookReport.SheetName;
                        }
                        SheetName = dFReportCommon.HeaderStringEvaluate("", "", BookReport.WorksheetNameTemplate, ReportCV.Slicer, null, false).Trim();
                        // Excel sheet names are limited to 31 characters. The suffix is the count
                        // of sheets added so far, index included, plus one. For example, with a
                        // 30-character name and four sheets added the suffix is "_5"; 30 + 2 = 32
                        // exceeds 31, so one character is cut, giving 29 + 2 = 31.
                        if (AddinHost.Addin.WorkSheetExists((Workbook)PublishWorkbook, SheetName) || SheetName.Length > 31)
                        {
                            SheetSuffix = "_" + (PublishWorkbook.Sheets.Count - InitialSheets + 1).ToString();
                            if (SheetName.Length + SheetSuffix.Length > 31)
                            {
                                SheetName = SheetName.Substring(0, SheetName.Length - (SheetName.Length + SheetSuffix.Length - 31));
                            }
                            SheetName = SheetName + SheetSuffix;
                        }
                        SheetTitle = SheetName;

                        // The copy is placed after the last sheet, so the code below addresses it
                        // as Sheets[Sheets.Count].
                        SourceWorkbook.Sheets[BookReport.SheetName].Copy(Type.Missing, PublishWorkbook.Sheets[PublishWorkbook.Sheets.Count]);
                        AddinHost.Addin.Application.CutCopyMode = 0;

                        //The copied sheet keeps the values and number formats only
                        SourceWorkbook.Sheets[BookReport.SheetName].Activate();
                        CellRange = AddinHost.Addin.AddinActions.ActualUsedRange(SourceWorkbook.Sheets[BookReport.SheetName]);
                        CellRange.Select();
                        AddinHost.Addin.Application.Selection.Copy();
                        PublishWorkbook.Sheets[PublishWorkbook.Sheets.Count].Activate();
                        Range PasteRange = AddinHost.Addin.AddinActions.ActualUsedRange(PublishWorkbook.Sheets[PublishWorkbook.Sheets.Count]);
                        // Pasting values over the used range of the copy replaces its formulas,
                        // leaving only values and number formats.
                        PasteRange.PasteSpecial(XlPasteType.xlPasteValuesAndNumberFormats, XlPasteSpecialOperation.xlPasteSpecialOperationNone, Type.Missing, Type.Missing);
                        AddinHost.Addin.Application.CutCopyMode = 0;
                        PublishWorkbook.Sheets[PublishWorkbook.Sheets.Count].Range["A1"].Select();

                        // Named ranges scoped to the copy are removed while it still has the name
                        // Excel gave it, before it is renamed.
                        AddinHost.Addin.DeleteWSNamedRanges((Workbook)PublishWorkbook, PublishWorkbook.Sheets[PublishWorkbook.Sheets.Count].Name);
                        PublishWorkbook.Sheets[PublishWorkbook.Sheets.Count].Name = SheetName;

                        // Page setup is copied field by field, with the print area last; any
                        // failure is swallowed, so the sheet is still published with whatever
                        // settings were applied.
                        try
                        {
                            PublishWorkbook.Sheets[PublishWorkbook.Sheets.Count].PageSetup.Orientation = SourceWorkbook.Sheets[BookReport.SheetName].PageSetup.Orientation;
                            PublishWorkbook.Sheets[PublishWorkbook.Sheets.Count].PageSetup.FitToPagesWide = SourceWorkbook.Sheets[BookReport.SheetName].PageSetup.FitToPagesWide;
                            PublishWorkbook.Sheets[PublishWorkbook.Sheets.Count].PageSetup.FitToPagesTall = SourceWorkbook.Sheets[BookReport.SheetName].PageSetup.FitToPagesTall;
                            PublishWorkbook.Sheets[PublishWorkbook.Sheets.Count].PageSetup.Zoom = SourceWorkbook.Sheets[BookReport.SheetName].PageSetup.Zoom;
                            PublishWorkbook.Sheets[PublishWorkbook.Sheets.Count].PageSetup.PrintTitleRows = SourceWorkbook.Sheets[BookReport.SheetName].PageSetup.PrintTitleRows;
                            PublishWorkbook.Sheets[PublishWorkbook.Sheets.Count].PageSetup.CenterHorizontally = SourceWorkbook.Sheets[BookReport.SheetName].PageSetup.CenterHorizontally;
                            PrintArea = SourceWorkbook.Sheets[BookReport.SheetName].PageSetup.PrintArea;
                            PublishWorkbook.Sheets[PublishWorkbook.Sheets.Count].PageSetup.PrintArea = PrintArea;
                        }
                        catch (Exception)
                        {
                        }

                        if (BookWorkbook.CreateIndexPublishedWS)
                        {
                            PublishedWorksheet = PublishWorkbook.Sheets[PublishWorkbook.Sheets.Count];
                            if (ReportDefinition != null)
                            {
                                // RangeRC is read as "row:column" and both parts are raised by
                                // one, e.g. "4:2" gives column number 3 and row 5.
                                RangeRC = ReportDefinition.RangeRC.Split(':');
                                BackLinkAddress = dFGlobals.ColumnLetter(Convert.ToInt32(RangeRC[1]) + 1) + (Convert.ToInt32(RangeRC[0]) + 1).ToString();
                            }
                            else
                            {
                                BackLinkAddress = "A1";
                            }

                            CellRange = PublishedWorksheet.Range[BackLinkAddress, Type.Missing];
                            // A back link to the index is added only when that cell holds the text
                            // "<<".
                            if (CellRange.Value == "<<")
                            {
                                PublishedWorksheet.Hyperlinks.Add(CellRange, string.Empty, "'Worksheet Index'!" + BackLinkAddress, "<<", "<<");
                            }

                            IndexRow++;
                            CellRange = IndexWorksheet.Range["A" + IndexRow.ToString(), Type.Missing];
                            // Single quotes are doubled for a quoted sheet reference, e.g. "Q1's
                            // Sales" becomes 'Q1''s Sales'!A1.
                            IndexWorksheet.Hyperlinks.Add(CellRange, string.Empty, "'" + SheetName.Replace("'", "''") + "'!A1", SheetTitle, SheetTitle);
                        }

                        AddinHost.Addin.Application.EnableEvents = true;
                        // Closing without saving drops the refreshed state from the source.
                        SourceWorkbook.Close(false, Type.Missing, Type.Missing);
                        SourceWorkbook = null;

                        if (BookWorkbook.AppendtoFile)
                        {
                            // In append mode the file is saved after every 20th added sheet, at
                            // 20, 40 and so on.
                            if ((PublishWorkbook.Sheets.Count - InitialSheets) % 20 == 0)
                            {
                                PublishWorkbook.Save();
                            }
                        }
                    }
                }

                if (FileNameSuffix == "_")
                {
                    FileNameSuffix = "";
                }
                // ReportCV is the one from the last copied sheet. If no sheet combination ran, it
                // is still this workbook combination's own view.
                OutputFileName = dFReportCommon.HeaderStringEvaluate("", "", PublishFileName, ReportCV.Slicer, null, false) + FileNameSuffix;
                OutputFileName = OutputFileName.Replace('.', '_');

                if (BookWorkbook.SortWSTabs)
                {
                    List<string> SheetNames = new List<string>();
                    // Only the sheets added after the initial ones are collected, and the index
                    // sheet is left out.
                    for (int i = InitialSheets + 1; i <= PublishWorkbook.Sheets.Count; i++)
                    {
                        if (PublishWorkbook.Sheets[i].Name != "Worksheet Index")
                        {
                            SheetNames.Add(PublishWorkbook.Sheets[i].Name);
                        }
                    }

                    if (SheetNames.Count > 1)
                    {
                        SheetNames = SheetNames.OrderBy(Name => Name).ToList();
                        // Walking back from the second-to-last name, each sheet is moved before
                        // its successor. For current order C, A, B: B goes before C giving B, C,
                        // A, then A goes before B giving A, B, C.
                        for (int i = SheetNames.Count - 2; i >= 0; i--)
                        {
                            PublishWorkbook.Worksheets[SheetNames[i]].Move(PublishWorkbook.Worksheets[SheetNames[i + 1]]);
                        }

                        if (BookWorkbook.CreateIndexPublishedWS)
                        {
                            // Index rows 2 to count + 1, columns A and B, are sorted by the link
                            // text in column A so they follow the tab order.
                            Range IndexRange = IndexWorksheet.Range["A2:B" + (SheetNames.Count + 1).ToString(), Type.Missing];
                            Range SortKey = IndexRange.Columns[1, Type.Missing];
                            IndexRange.Sort(SortKey, XlSortOrder.xlAscending, Type.Missing, Type.Missing, XlSortOrder.xlAscending, Type.Missing, XlSortOrder.xlAscending, XlYesNoGuess.xlNo, Type.Missing, Type.Missing, XlSortOrientation.xlSortColumns, XlSortMethod.xlPinYin, XlSortDataOption.xlSortNormal, XlSortDataOption.xlSortNormal, XlSortDataOption.xlSortNormal);
                        }
                    }
                }

                if (BookWorkbook.CreateIndexPublishedWS)
                {
                    IndexWorksheet.Columns.AutoFit();
                }

                // The saved path is recorded once per distinct file, so repeated appends to one
                // file add a single entry.
                BookWorkbook.PublishWBFilePathName = SaveNewWorkbook(PublishWorkbook, InitialSheets, OutputFileName, BookWorkbook.OutputFormat, BookWorkbook.AppendtoFile);
                if (!BookWorkbook.FileNames.Contains(BookWorkbook.PublishWBFilePathName))
                {
                    BookWorkbook.FileNames.Add(BookWorkbook.PublishWBFilePathName);
                }
            }

            // Only the name from the final workbook combination reaches the caller.
            return OutputFileName;
        }
    }
}
