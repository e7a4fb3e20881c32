/*
 * Drives the reporting feature end to end through the hosted spreadsheet. Each test builds a
 * report with the designer helpers, then clicks ribbon buttons, runs cell-menu commands or calls
 * macros, and checks cell values, defined names and the workbook's custom XML part. Every host
 * call goes through f.Run. A dialog that a call will open is answered ahead of time with
 * f.OnNextDialog, so the handler must be registered before the call that shows the dialog. The
 * "host" collection shares one fixture, so tests that send values or change the view put the
 * seed's value or the view back at their end, keeping later tests' numbers right.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;
using Xunit;
using static pelroNix.Tests.DesignerSteps;
using static pelroNix.Tests.FormSteps;

namespace pelroNix.Tests
{
    /// <summary>
    /// Reports: the designer, refresh, save with the workbook, copy, and the Cell menu of a report.
    /// The report: Account rows expanded one level by Entity columns; with the current view
    /// (Actual, North, Jan 2024) the server sums its seed values: NetIncome of N1 is 1200 - 450.
    /// Refreshes run without the self-closing progress dialog (the user's cancel-refresh option off).
    /// </summary>
    [Collection("host")]
    public class ReportTests
    {
        readonly HostFixture f;
        /// <summary>
        /// xUnit builds a new instance for every test, so clearing Messages here means each test's
        /// closing Assert.Empty sees only the messages it caused.
        /// </summary>
        public ReportTests(HostFixture f) { this.f = f; f.Messages.Clear(); }

        /// <summary>
        /// The optional more callback gets the designer form, so a test can change headings, cells
        /// or slicers before it closes the form itself.
        /// </summary>
        void Design(Action<Form> more = null) => DesignerSteps.Design(f, more);

        /// <summary>
        /// A new workbook with the default Account-by-Entity report designed on its active sheet;
        /// most tests start from this.
        /// </summary>
        void NewReport()
        {
            NewBook(f);
            Design();
        }

        // Sets a member of the current view, as a macro does; the next logon loads the saved view again.
        void View(string member) => f.Run(() => { object key = "pelroNix"; ((dynamic)f.Host.Application.COMAddIns.Item(ref key).Object).DF_MemberSelect(member.Substring(1, member.IndexOf(']') - 1), false, true, false, member); });

        /// <summary>
        /// Reads Value2, so numbers come back as double (750d, not 750) and empty cells as null,
        /// which is why expected values are written as object arrays with d suffixes.
        /// </summary>
        object Cell(string address) => f.Run(() => (object)f.Host.ActiveSheet.get_Range(address).Value2);
        /// <summary>
        /// Read again on each use, so after NewBook, SaveAs or Workbooks.Open it gives whichever
        /// workbook is active at that moment.
        /// </summary>
        Excel.Workbook Book => f.Host.Application.ActiveWorkbook;

        [Fact]
        public void DesignerNamesTheRangeSavesThePartAndRendersTheReport()
        {
            NewReport();
            // The designer adds a sheet-scoped name whose A1:F7 spans the hidden id columns A:B
            // and rows 1:2, the rendered headers and three account rows, plus one more row and
            // column.
            Assert.Equal("=Sheet1!$A$1:$F$7", f.Run(() => (string)Book.Names.Item("Sheet1!zallaNor_R1").RefersTo));
            // Single fails if the designer wrote no part or more than one, so this also checks
            // that exactly one definition part exists.
            Assert.Contains("dimension=\"Account\"", f.Run(() => Book.CustomXMLParts.Cast<Microsoft.Office.Core.CustomXMLPart>().Single().XML));
            // Row 3 holds the row dimension's name over column C, then the Entity columns with the
            // child N1 before its parent North.
            Assert.Equal(new object[] { "Account", "N1", "North" }, new[] { "C3", "D3", "E3" }.Select(Cell));
            // Child accounts are indented four spaces per level and come before their parent
            // NetIncome, which is not indented.
            Assert.Equal(new object[] { "    Revenue", "    Expenses", "NetIncome" }, new[] { "C4", "C5", "C6" }.Select(Cell));
            // D6 crosses NetIncome (C6) with N1 (D3).
            Assert.Equal(750d, Cell("D6"));
            Assert.Empty(f.Messages);
            // The same highlight given to two cells is merged into one rule over both on refresh.
            f.Run(() => { foreach (var a in new[] { "D4", "D5" }) f.Host.ActiveSheet.get_Range(a).FormatConditions.Add(Excel.XlFormatConditionType.xlExpression, Formula1: "=" + a + ">100"); });
            Assert.True(f.Run(() => f.Host.Click("rbtRefreshWS")));
            // Lists the cell count of every rule on the sheet; a single entry of 2 means the two
            // rules became one covering D4 and D5.
            Assert.Equal(new[] { 2 }, f.Run(() => { Excel.FormatConditions rules = f.Host.ActiveSheet.Cells.FormatConditions; return Enumerable.Range(1, rules.Count).Select(i => (int)rules[i].AppliesTo.Cells.Count).ToArray(); }));
            // A sheet whose name needs quotes, as a copied sheet's "Sheet1 (2)" does.
            NewBook(f);
            // The space in the name forces quotes both in the RefersTo text and in the key used to
            // look the name up.
            f.Run(() => f.Host.ActiveSheet.Name = "Sales Plan");
            Design();
            Assert.Equal("='Sales Plan'!$A$1:$F$7", f.Run(() => (string)Book.Names.Item("'Sales Plan'!zallaNor_R1").RefersTo));
            Assert.Equal(750d, Cell("D6"));
        }

        [Fact]
        public void HeadingPlaceholdersShowTheViewsMember()
        {
            NewBook(f);
            // Adds a heading row whose placeholder reads the Description of the view's Entity
            // member; OK is posted with BeginInvoke, so the click runs from the form's message
            // loop after this callback returns.
            Design(form => { ((DataGridView)form.Controls.Find("dgvReportHeadings", true)[0]).Rows.Add("Accounts for {{Entity:Description}}", "", ""); form.BeginInvoke((Action)(() => Click(form, "btnOK"))); });
            // Local function: sets the view's Entity member, refreshes the sheet and returns C3,
            // where the heading is rendered.
            object Heading(string entity) { View("[Entity].[Region].[" + entity + "]"); f.Run(() => f.Host.Click("rbtRefreshWS")); return Cell("C3"); }
            Assert.Equal("Accounts for South region", Heading("South"));
            // North is checked last, which also leaves the view on North for the other tests.
            Assert.Equal("Accounts for North region", Heading("North"));
        }

        [Fact]
        public void RefreshWorkbookRefreshesTheReportOfEverySheet()
        {
            NewReport();
            // Adds a second sheet after Sheet1, and the designer then builds the same report on
            // it, so both sheets hold a report.
            f.Run(() => Book.Worksheets.Add(After: f.Host.ActiveSheet));
            Design();
            // Clears D6 on the new sheet, then on Sheet1, so only a refresh of each sheet can
            // bring its 750 back.
            f.Run(() => { f.Host.Edit("D6", ""); Book.Worksheets["Sheet1"].Activate(); f.Host.Edit("D6", ""); });
            Assert.True(f.Run(() => f.Host.Click("rbtRefreshWB")));
            // Reads D6 of every worksheet in sheet order; both must be 750 after the one workbook
            // refresh.
            Assert.Equal(new object[] { 750d, 750d }, f.Run(() => Book.Worksheets.Cast<Excel.Worksheet>().Select(s => (object)s.get_Range("D6").Value2).ToArray()));
        }

        [Fact]
        public void DefinitionSavedWithTheWorkbookComesBackWhenItIsOpenedAgain()
        {
            NewReport();
            // A unique temp file name, so a file left by an earlier run is never opened by
            // mistake.
            string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "pelroNix-report-" + Guid.NewGuid().ToString("N") + ".xlsx");
            // a cell clicked, then the only workbook closed and the sheet drawn again, as the host's Workbook > Close does
            var grid = f.Host.SheetView.Grid;
            // Saves, selects a grid cell, closes every workbook without saving, redraws the empty
            // view, then adds a blank workbook; ToList copies the collection first because closing
            // removes workbooks from it.
            f.Run(() => { Book.SaveAs(file); grid.CurrentCell = grid[4, 5]; foreach (var wb in f.Host.Application.Workbooks.Cast<Excel.Workbook>().ToList()) wb.Close(false); f.Host.RefreshView(); f.Host.Application.Workbooks.Add(); });
            // Closing must drop the definition kept under the lower-cased file name, so any
            // definition found after reopening can only come from the saved workbook.
            Assert.DoesNotContain(System.IO.Path.GetFileName(file).ToLower(), f.Run(() => dFGlobals.dFReportDefinition.Keys.ToList()));
            // Clearing D6 right after opening makes the later refresh prove that it can compute
            // the value again.
            f.Run(() => { f.Host.Application.Workbooks.Open(file); f.Host.Edit("D6", ""); });
            // the report's id columns and rows stay hidden, as in an Excel file
            Assert.Equal(new object[] { true, true, true, true, false }, f.Run(() => new[] { "A:A", "B:B", "1:1", "2:2", "C:C" }.Select(a => f.Host.ActiveSheet.get_Range(a).Hidden).ToArray()));
            f.Run(() => grid.CurrentCell = grid[4, 5]);   // the sheet takes clicks again
            // After reopening, the active sheet resolves to its report under the same range name.
            Assert.Equal("zallaNor_R1", f.Run(() => dFGlobals.ActiveSheetReportRange));
            Assert.True(f.Run(() => f.Host.Click("rbtRefreshWS")));
            Assert.Equal(750d, Cell("D6"));
            f.Run(() => grid.CurrentCell = grid[5, 6]);   // and after a refresh
            System.IO.File.Delete(file);
        }

        [Fact]
        public void SaveAsOfTheStartUpBookKeepsItsReportForRefresh()
        {
            // Logs on without NewBook, so the report goes into the workbook opened at start-up.
            f.Logon();
            // Workbooks is 1-based as in Excel, so index 1 is the start-up workbook; a new sheet
            // is added to it for the report.
            f.Run(() => { dFGlobals.CancelRefreshOption = false; f.Host.Application.Workbooks[1].Activate(); Book.Worksheets.Add(); });
            Design();
            string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "pelroNix-rep-" + Guid.NewGuid().ToString("N") + ".xlsx");
            // SaveAs renames the workbook; the refresh below must still find the report under the
            // new name.
            f.Run(() => { Book.SaveAs(file); f.Host.Edit("D6", ""); });
            Assert.True(f.Run(() => f.Host.Click("rbtRefreshWS")));
            Assert.Equal(750d, Cell("D6"));
            System.IO.File.Delete(file);
        }

        [Fact]
        public void RefreshWorksheetFunctionInACellRefreshesTheReportWhenTheSheetCalculates()
        {
            NewReport();
            // H2 reads SalesRevenue of N1 directly through DFXValue, H1 holds the refresh
            // function, and D6 is cleared so only that function can refill it.
            f.Run(() => { f.Host.Edit("H2", "=DFXValue(\"Finance\",\"[Entity].[Region].[N1]\",\"[Account].[Account].[SalesRevenue]\",\"[Scenario].[Scenario].[Actual]\",\"[Time].[Calendar].[Jan 2024]\")"); f.Host.Edit("H1", "=DFXRefreshWorksheet()"); f.Host.Edit("D6", ""); });
            f.Run(() => f.Host.ActiveSheet.Calculate());   // the refresh's own calculations are ignored, as in Excel
            // Calculating the sheet runs the function: D6 is 750 again and H1 shows true.
            Assert.Equal(new object[] { 750d, true }, new[] { "D6", "H1" }.Select(Cell));
            Assert.True(f.Run(() => f.Host.Click("rbtRefreshWS")));   // the cell's refresh inside the ribbon's leaves the DFXValue cell its value
            // H2 still holds 1200, SalesRevenue of N1, after the ribbon refresh.
            Assert.Equal(new object[] { 750d, true, 1200d }, new[] { "D6", "H1", "H2" }.Select(Cell));
        }

        [Fact]
        public void CopyReportCopiesTheSheetWithItsOwnRangeAndDefinition()
        {
            NewReport();
            // Copying activates the copy, which is named after Sheet1 with a (2) suffix.
            Assert.True(f.Run(() => f.Host.Click("rbtCopyReport")));
            Assert.Equal("Sheet1 (2)", f.Run(() => f.Host.ActiveSheet.Name));
            // The copy gets the next range number, R2, scoped to its own sheet at the same address
            // as the original.
            Assert.Equal("$A$1:$F$7", f.Run(() => Book.Names.Item("'Sheet1 (2)'!zallaNor_R2").RefersToRange.get_Address()));
            // Joins the XML of every part, so the check passes whichever part holds the copy's
            // definition.
            Assert.Contains(">zallaNor_R2</range>", f.Run(() => string.Concat(Book.CustomXMLParts.Cast<Microsoft.Office.Core.CustomXMLPart>().Select(p => p.XML))));
            f.Run(() => f.Host.Edit("D6", ""));
            Assert.True(f.Run(() => f.Host.Click("rbtRefreshWS")));
            Assert.Equal(750d, Cell("D6"));
        }

        [Fact]
        public void TimeOffsetEditorOfTheDesignerGridSetsTheCellsOffset()
        {
            NewBook(f);
            Design(form =>
            {
                // Registered before OpenEditor, so the offset editor is answered as soon as it
                // opens: -1 periods, then OK.
                f.OnNextDialog(editor => { ((TextBox)editor.Controls.Find("txtPeriods", true)[0]).Text = "-1"; Click(editor, "btnOK"); });
                // Opens the TimeOffset editor from the designer grid; the lambda then clicks the
                // designer's OK.
                OpenEditor(form, "TimeOffset", () => Click(form, "btnOK"));
            });
            // The -1 period offset is saved as Period(-1) on the column's cell.
            Assert.Contains("timeoffset=\"Period(-1)\"/></cell><cv></cv></column>", f.Run(() => Book.CustomXMLParts.Cast<Microsoft.Office.Core.CustomXMLPart>().Single().XML));
            f.Run(() => f.Host.ActiveSheet.get_Range("C2").Select());   // the designer opens again from an empty cell of the column headers
            // Handler for the designer this time: it selects the first column cell and sets that
            // cell's offset to None.
            f.OnNextDialog(form =>
            {
                SetCell(form, "Col_ListView_1");
                // Index 0 of the interval list is None.
                f.OnNextDialog(editor => { ((ComboBox)editor.Controls.Find("cboTimeInterval", true)[0]).SelectedIndex = 0; Click(editor, "btnOK"); });   // None
                OpenEditor(form, "TimeOffset", () => Click(form, "btnOK"));
            });
            // The ribbon button reopens the designer from the selected C2, and the handler above
            // drives it.
            Assert.True(f.Run(() => f.Host.Click("rbtReportDesigner")));
            Assert.Empty(f.Messages);
            // With None, the cell's attributes end at additem, with no timeoffset attribute before
            // the closing tag.
            Assert.Contains("additem=\"0\"/></cell><cv></cv></column>", f.Run(() => Book.CustomXMLParts.Cast<Microsoft.Office.Core.CustomXMLPart>().Single().XML));   // None takes the offset away
        }

        [Fact]
        public void CellMenuDrillsDownAndUpADataCellsRowExpansion()
        {
            NewReport();
            // RightClick returns the cell menu's entries; E6 is NetIncome of North.
            var menu = f.Run(() => f.Host.RightClick("E6").ToList());   // the last data row and column: the range's margins follow them
            // One Drill Up and one Drill Down entry for each of the report's dimensions, rows
            // first, then the fixed entries in this order.
            Assert.Equal(new[] { "Drill Up Account", "Drill Down Account", "Drill Up Entity", "Drill Down Entity", "Drill Options...", "Investigate...", "DrillAnywhere", "Teams Message..." },
                menu.Select(c => c.Caption));
            Assert.False(menu.Single(c => c.Caption == "DrillAnywhere").Enabled);   // no DrillAnywhere add-in: the entry stays off
            // Expands the Account rows one level further, so the grandchildren appear at eight
            // spaces above their parents.
            f.Run(() => f.Host.RunCellCommand("Drill Down Account"));
            Assert.Equal(new object[] { "        SalesRevenue", "    Revenue", "        Salaries", "    Expenses", "NetIncome" }, new[] { "C4", "C5", "C6", "C7", "C8" }.Select(Cell));
            // Right-clicks E6 again before Drill Up, which brings back the three original rows and
            // leaves C7 empty.
            f.Run(() => { f.Host.RightClick("E6"); f.Host.RunCellCommand("Drill Up Account"); });
            Assert.Equal(new object[] { "    Revenue", "    Expenses", "NetIncome", null }, new[] { "C4", "C5", "C6", "C7" }.Select(Cell));
        }

        [Fact]
        public void DrillOptionsSetTheExpansionLevels()
        {
            NewReport();
            // D4 is Revenue of N1; the options dialog opened below works from this cell.
            f.Run(() => f.Host.RightClick("D4"));
            object range = null;
            // The handler records the first grid row's range cell and sets its third cell to 3
            // levels before OK.
            f.OnNextDialog(form =>
            {
                var grid = (DataGridView)form.Controls.Find("dgvDrill", true)[0];
                range = grid.Rows[0].Cells[0].Value;
                grid.Rows[0].Cells[2].Value = "3";
                Click(form, "btnOK");
            });
            f.Run(() => f.Host.RunCellCommand("Drill Options..."));
            // The first row of the options grid is for the Account dimension.
            Assert.Equal("Account", range);
            // Three levels bring SalesRevenue up to C4 at eight spaces of indent.
            Assert.Equal("        SalesRevenue", Cell("C4"));
            // The deeper expansion pushes the 750 total down to D8.
            Assert.Equal(750d, Cell("D8"));
        }

        [Fact]
        public void DrillDownFromLevelZeroOfAViewMemberPickedOnTheRibbonShowsItsChildren()
        {
            NewBook(f);
            // Finds the ribbon control whose tag is an Entity member, the button that picks the
            // view's Entity.
            string button = f.Run(() => f.Host.AllControls().First(c => (c.Tag as dFMember)?.Dimension == "Entity").Name);
            f.OnNextDialog(form =>
            {
                // Walks the nodes of every tree in the picker and checks the one whose data row
                // Label is North.
                FormSteps.All(form).OfType<TreeView>().SelectMany(t => FormSteps.Nodes(t.Nodes)).First(n => ((System.Data.DataRow)n.Tag)["Label"].ToString() == "North").Checked = true;
                Click(form, "btnOK");
            });
            f.Run(() => f.Host.Click(button));
            Design();
            // Drill Up on the columns leaves only North: D3 holds it and E3 is empty.
            f.Run(() => { f.Host.RightClick("D6"); f.Host.RunCellCommand("Drill Up Entity"); });
            Assert.Equal(new object[] { "North", null }, new[] { "D3", "E3" }.Select(Cell));
            // Drill Down from that single level brings back N1 before North.
            f.Run(() => { f.Host.RightClick("D6"); f.Host.RunCellCommand("Drill Down Entity"); });
            Assert.Equal(new object[] { "N1", "North" }, new[] { "D3", "E3" }.Select(Cell));
        }

        [Fact]
        public void InvestigateRunsTheInvestigationOfTheCellOnANewSheet()
        {
            NewReport();
            f.Run(() => f.Host.RightClick("D4"));
            string dimension = null;
            // Records the dimension the investigate dialog offers for D4, then accepts it.
            f.OnNextDialog(form => { dimension = form.Controls.Find("txtDimension", true)[0].Text; Click(form, "btnOK"); });
            f.Run(() => f.Host.RunCellCommand("Investigate..."));
            Assert.Equal("Account", dimension);
            // The investigation runs as the report of a new sheet: Revenue of N1 expanded.
            Assert.Equal(new object[] { "Sheet2", "    SalesRevenue", 1200d, "Revenue" }, new[] { f.Run(() => f.Host.ActiveSheet.Name), Cell("C4"), Cell("D4"), Cell("C5") });
        }

        [Fact]
        public void InvestigateOfAProductRowFindsItsMemberByItsId()
        {
            NewBook(f);
            Design(form =>
            {
                // Switches to the Sales model, puts Product on the rows three levels deep and
                // picks Units as the measure slicer.
                Model(form, "Sales");
                SetCell(form, "Row_ListView_1", ("Dimension", "Product"), ("ExpandLevels", 3));
                PickSlicer(f, form, "dgvReportSlicer", "Measures", new[] { "Units" }, () => Click(form, "btnOK"));
            });
            // Laptops sits two levels down in C4, and E4 holds its 300 units for North.
            Assert.Equal(new object[] { "        Laptops", "North", 300d }, new[] { "C4", "E3", "E4" }.Select(Cell));
            // Product ids (10, 11, 111, 12, ...) sort differently as text and as numbers.
            f.Run(() => f.Host.RightClick("E4"));
            // Accepts the investigate dialog as offered.
            f.OnNextDialog(form => Click(form, "btnOK"));
            f.Run(() => f.Host.RunCellCommand("Investigate..."));
            // No message means the Product row's member was found.
            Assert.Empty(f.Messages);
            // On the new sheet Laptops is the top row, North heads the first data column, and the
            // value is still 300.
            Assert.Equal(new object[] { "Sheet2", "Laptops", "North", 300d }, new[] { f.Run(() => f.Host.ActiveSheet.Name), Cell("C4"), Cell("D3"), Cell("D4") });
        }

        [Fact]
        public void MacroRefreshReportsRefreshesTheWorkbook()
        {
            NewReport();
            f.Run(() => f.Host.Edit("D6", ""));
            // Item takes its key by ref, so the key is held in a local object.
            object key = "pelroNix";
            // Calls the macro entry point late-bound through dynamic; it must return true and
            // refill D6.
            Assert.True(f.Run(() => (bool)((dynamic)f.Host.Application.COMAddIns.Item(ref key).Object).DF_RefreshReports(true, true)));
            Assert.Equal(750d, Cell("D6"));
        }

        // An input report of Account rows three levels deep (with the link `add` for suppressed accounts), for the members of the view.
        void DesignInputReport(string add, params string[] view) => DesignInputReport(add, null, view);

        // The same, with the row and column cells first changed by `more`.
        void DesignInputReport(string add, Action<Form> more, params string[] view)
        {
            NewBook(f);
            // Each member is set on the view before the designer runs, so the report is built for
            // that view.
            foreach (var member in view) View(member);
            Design(form =>
            {
                ((RadioButton)form.Controls.Find("rbInput", true)[0]).Checked = true;
                // more runs before the row cell is set, so the levels and add link below are
                // applied after any changes it makes.
                more?.Invoke(form);
                SetCell(form, "Row_ListView_1", ("ExpandLevels", 3), ("AddSuppressedItems", add));
                // OK is posted, not called, so the click runs after this callback returns.
                form.BeginInvoke((Action)(() => Click(form, "btnOK")));
            });
        }

        // Follows the add link in `address`, picks the offered account `pick` and gives back the offered accounts.
        string AddLine(string address, int pick)
        {
            string offered = null;
            // Registered before the link is followed, because following it opens the picker.
            f.OnNextDialog(form =>
            {
                var list = (CheckedListBox)form.Controls.Find("chkListBox", true)[0];
                // Joins the displayed text of every offered item in list order.
                offered = string.Join(",", list.Items.Cast<object>().Select(list.GetItemText));
                // pick is a zero-based index into that list.
                list.SetItemChecked(pick, true);
                Click(form, "btnOK");
            });
            f.Run(() => f.Host.FollowHyperlink(address));
            // Read once the dialog has closed; null if no picker opened.
            return offered;
        }

        [Fact]
        public void AddLinkOfAnInputTemplateInsertsTheChosenSuppressedAccount()
        {
            DesignInputReport("add", "[Entity].[Region].[S1]", "[Time].[Calendar].[Feb 2024]");   // Jan 2024 of Actual is locked
            Assert.Equal("[ add ]", Cell("C7"));   // below NetIncome; the zero accounts are suppressed
            // Marks the definition to protect its sheet, so the insert must leave the sheet
            // protected with only the new cell open.
            f.Run(() => dFGlobals.dFReportDefinition[dFGlobals.ActiveWorkbookName][dFGlobals.ActiveSheetReportRange].ProtectSheet = true);
            // Index 2 of the four offered accounts is Rent.
            Assert.Equal("OtherRevenue - Other revenue,Salaries - Salaries and wages,Rent - Office rent,Travel - Travel", AddLine("C7", 2));
            // Rent is inserted where the link was, and the link moves down to C8.
            Assert.Equal(new object[] { "    Rent", "[ add ]" }, new[] { "C7", "C8" }.Select(Cell));
            Assert.False(f.Run(() => (bool)f.Host.ActiveSheet.get_Range("D7").Locked));   // the new input cell
            Assert.True(f.Run(() => f.Host.ActiveSheet.ProtectContents));
            // The saved definition now records the members of the added row.
            Assert.Contains("Account=Account.1220;Scenario=Scenario.1;Entity=Region.121;", f.Run(() => Book.CustomXMLParts.Cast<Microsoft.Office.Core.CustomXMLPart>().Single().XML));
            Assert.Empty(f.Messages);
        }

        [Fact]
        public void AddLinkAfterADrillOffersTheSuppressedAccounts()
        {
            // No view members are set, so the report uses the view the other tests leave.
            DesignInputReport("add");
            foreach (var drill in new[] { "Drill Up Account", "Drill Down Account" })   // levels 3, 1, 2
                f.Run(() => { f.Host.RightClick("D4"); f.Host.RunCellCommand(drill); });
            // The link is at C9 after the drills, and Salaries is not offered this time, unlike
            // before the drills.
            Assert.Equal("OtherRevenue - Other revenue,Rent - Office rent,Travel - Travel", AddLine("C9", 1));
            Assert.Empty(f.Messages);
        }

        [Fact]
        public void InputTemplateWithoutValuesShowsItsHeadersAndAddLink()
        {
            DesignInputReport("add", "[Scenario].[Scenario].[Budget]");   // the seed holds no Budget value
            // With no values, SalesRevenue is the only account rendered between the headers and
            // the link.
            Assert.Equal(new object[] { "Account", "N1", "N2", "North", "        SalesRevenue", "[ add ]" }, new[] { "C3", "D3", "E3", "F3", "C4", "C5" }.Select(Cell));
            AddLine("C5", 2);   // Rent
            f.Run(() => f.Host.Edit("D5", "321"));
            // Closes the request log that the send opens.
            f.OnNextDialog(log => log.Close());
            Assert.True(f.Run(() => f.Host.Click("rbtSendDataWS")));
            Assert.True(f.Run(() => f.Host.Click("rbtRefreshWS")));
            // After sending, Rent sits at row 6 with the 321 typed for it.
            Assert.Equal(new object[] { "        Rent", 321d }, new[] { "C6", "D6" }.Select(Cell));
            View("[Scenario].[Scenario].[Actual]");   // back, for the other tests
            Assert.Empty(f.Messages);
        }

        [Fact]
        public void AddLinkOnEntityRowsAddsTheChosenWritableEntity()
        {
            DesignInputReport("add", form =>
            {
                // Swaps the axes: Entity on the rows, Account on the columns.
                SetCell(form, "Row_ListView_1", ("Dimension", "Entity"));
                SetCell(form, "Col_ListView_1", ("Dimension", "Account"));
            }, "[Scenario].[Scenario].[Budget]", "[Time].[Calendar].[Apr 2024]", "[Account].[Account].[OtherRevenue]");
            // N1 is the one entity row rendered above the link.
            Assert.Equal(new object[] { "Entity", "OtherRevenue", "    N1", "[ add ]" }, new[] { "C3", "D3", "C4", "C5" }.Select(Cell));
            Assert.Equal("N2 - North office 2", AddLine("C5", 0));   // the view's North expanded, less the rendered N1
            // Types 321 into the row the add inserted for N2.
            f.Run(() => f.Host.Edit("D5", "321"));
            f.OnNextDialog(log => log.Close());
            Assert.True(f.Run(() => f.Host.Click("rbtSendDataWS")));
            Assert.True(f.Run(() => f.Host.Click("rbtRefreshWS")));
            Assert.Equal(new object[] { "    N2", 321d, "North", 321d }, new[] { "C5", "D5", "C6", "D6" }.Select(Cell));   // stored, and rolled up into North
            Assert.Empty(f.Messages);
        }

        // An input report of Account rows three levels deep in `month` of S1: D4 (SalesRevenue) is an input cell, but in Jan 2024 (of Actual, locked).
        void InputReport(string month = "Feb 2024") => DesignInputReport("", "[Entity].[Region].[S1]", "[Time].[Calendar].[" + month + "]");

        [Fact]
        public void CommentColumnOfAnInputTemplateSendsAndShowsTheTypedComments()
        {
            // Appends a column in the designer and makes it a Comment column, which lands in E
            // next to the value column D.
            DesignInputReport("", form => SetCell(form, Menu(form, "HandleColumnMenuClick", "Append Column"), ("Action", "Comment")), "[Entity].[Region].[S1]", "[Time].[Calendar].[Feb 2024]");
            // Local function: types D4's value and the E4 and E5 comments, sends, and returns the
            // first Message of the log's grid.
            string Send(string d4, string e4, string e5)
            {
                string message = null;
                f.Run(() => { f.Host.Edit("D4", d4); f.Host.Edit("E4", e4); f.Host.Edit("E5", e5); });
                // The handler reads the first row's Message cell before closing the log.
                f.OnNextDialog(log => { message = (string)All(log).OfType<DataGridView>().First().Rows[0].Cells["Message"].Value; log.Close(); });
                Assert.True(f.Run(() => f.Host.Click("rbtSendDataWS")));
                return message;
            }
            // SalesRevenue (800 in the seed) and Revenue by S1 and the comment column
            Assert.Equal(new object[] { "        SalesRevenue", "    Revenue", 800.0, null }, new[] { "C4", "C5", "D4", "E4" }.Select(Cell));
            // One changed value and two comments give the counts in the message.
            Assert.Equal("1 value(s) and 2 comment(s) stored", Send("900", "Price rise", "On plan"));
            // Clears the comments, so only the refresh can bring them back.
            f.Run(() => { f.Host.Edit("E4", ""); f.Host.Edit("E5", ""); });
            Assert.True(f.Run(() => f.Host.Click("rbtRefreshWS")));
            Assert.Equal(new object[] { 900.0, "Price rise", "On plan" }, new[] { "D4", "E4", "E5" }.Select(Cell));
            // Reads S1's comments for Feb 2024 from the server, sorted so the order they are
            // stored in does not matter.
            Assert.Equal(new[] { "On plan", "Price rise" }, f.Run(() => dFWSActions.ExtractData("Finance", "<extractcomments><members><member label=\"[Entity].[Region].[S1]\"/><member label=\"[Time].[Calendar].[Feb 2024]\"/></members></extractcomments>")
                .Rows.Cast<System.Data.DataRow>().Select(r => (string)r["Comment"]).OrderBy(c => c).ToArray()));
            Send("800", "", "");   // the seed's value back, for the other tests
            Assert.Empty(f.Messages);
        }

        [Fact]
        public void SendToPropertySendsTheRowsValueToItsAlternateMember()
        {
            NewBook(f);
            View("[Entity].[Region].[S1]");
            View("[Time].[Calendar].[Mar 2024]");
            // Z1 holds the member list the row range reads, and the workbook name Accts points to
            // that cell.
            f.Run(() => { f.Host.ActiveSheet.get_Range("Z1").Value2 = "[Account],Rent"; Book.Names.Add("Accts", "=Sheet1!$Z$1"); });
            Design(form =>
            {
                ((RadioButton)form.Controls.Find("rbInput", true)[0]).Checked = true;
                // Rows come from the Accts range, zero rows are kept, and sends go to the
                // alternate member.
                SetCell(form, "Row_ListView_1", ("Action", "Range"), ("RangeName", "Accts"), ("SuppressZero", false), ("SendTo", "alternate"));
                form.BeginInvoke((Action)(() => Click(form, "btnOK")));
            });
            f.Run(() => f.Host.Edit("D4", "55"));
            f.OnNextDialog(log => log.Close());
            Assert.True(f.Run(() => f.Host.Click("rbtSendDataWS")));
            Assert.True(f.Run(() => f.Host.Click("rbtRefreshWS")));
            // Rent shows no value after the refresh, since the 55 was stored under another member.
            Assert.Equal(new object[] { "Rent", null }, new[] { "C4", "D4" }.Select(Cell));
            // stored under Travel, Rent's alternate in the seed
            Assert.Equal("55", f.Run(() => Convert.ToString(dFWSActions.ExtractData("Finance", "<extractdata><members>" + string.Concat(new[] { "[Account].[Account].[Travel]", "[Entity].[Region].[S1]", "[Time].[Calendar].[Mar 2024]", "[Scenario].[Scenario].[Actual]" }
                .Select(m => "<member label=\"" + m + "\"/>")) + "</members></extractdata>").Rows[0]["Value"], System.Globalization.CultureInfo.InvariantCulture)));
            Assert.Empty(f.Messages);
        }

        [Fact]
        public void InputReportInALockedPeriodHasNoInputCells()
        {
            // Jan 2024 of Actual is locked, so the same template gets no open cells.
            InputReport("Jan 2024");
            Assert.Equal("        SalesRevenue", Cell("C4"));
            // D4 stays locked even though SalesRevenue is rendered next to it.
            Assert.True(f.Run(() => (bool)f.Host.ActiveSheet.get_Range("D4").Locked));
            Assert.Empty(f.Messages);
        }

        [Fact]
        public void SendWorksheetFunctionInACellSendsTheReportWhenTheSheetCalculates()
        {
            InputReport();
            // Local function: puts the send function in H1, types D4 and calculates the sheet,
            // which runs the send.
            void SendByFunction(string d4)
            {
                f.Run(() => { f.Host.Edit("H1", "=DFXSendWorksheet()"); f.Host.Edit("D4", d4); });
                f.OnNextDialog(log => log.Close());   // the request log the send shows
                f.Run(() => f.Host.ActiveSheet.Calculate());
            }
            SendByFunction("444");
            // H1 returns true once its send has run.
            Assert.Equal(true, Cell("H1"));
            // Clears both cells, so the refresh must fetch 444 back from the server.
            f.Run(() => { f.Host.Edit("H1", ""); f.Host.Edit("D4", ""); });
            Assert.True(f.Run(() => f.Host.Click("rbtRefreshWS")));
            Assert.Equal(444d, Cell("D4"));
            f.Run(() => { f.Host.Edit("H1", "=DFXSendWorksheet()"); f.Host.Edit("D4", "800"); });   // the seed's value back, for the other tests
            f.OnNextDialog(log => log.Close());
            Assert.True(f.Run(() => f.Host.Click("rbtSendDataWS")));   // the cell's send inside the ribbon's leaves that send its values
            Assert.Empty(f.Messages);
        }

        [Fact]
        public void SendWorksheetOfAnInputReportSendsTheTypedValues()
        {
            InputReport();
            void SendInput(string d4)
            {
                f.Run(() => f.Host.Edit("D4", d4));
                f.OnNextDialog(log => log.Close());   // the request log the send shows
                Assert.True(f.Run(() => f.Host.Click("rbtSendDataWS")));
            }
            // Keeps the report's workbook so it can be activated again after another workbook is
            // added.
            var report = f.Run(() => Book);
            f.Run(() => { f.Host.Application.Workbooks.Add(); report.Activate(); });   // another workbook in between, as an extract opens one
            SendInput("333");
            f.Run(() => f.Host.Edit("D4", ""));
            Assert.True(f.Run(() => f.Host.Click("rbtRefreshWS")));
            Assert.Equal(333d, Cell("D4"));
            SendInput("800");   // the seed's value back, for the other tests
            Assert.Empty(f.Messages);
            // the same template without its tuple dictionary: the send finds no cell to send, and says so
            DesignInputReport("", form => ((CheckBox)form.Controls.Find("chkCreateTupleDictionary", true)[0]).Checked = false, "[Entity].[Region].[S1]", "[Time].[Calendar].[Feb 2024]");
            // No log handler is registered, since this send finds nothing to send and only puts up
            // a message.
            f.Run(() => { f.Host.Edit("D4", "333"); f.Host.Click("rbtSendDataWS"); });
            // The message list must hold exactly this one entry.
            Assert.Equal(new[] { "No Changes made to current Worksheet!" }, f.Messages);
        }

        [Fact]
        public void SendWorkbookSendsACopiedInputReport()
        {
            InputReport();
            // The copy gets 333 in D4, then the original Sheet1 gets 210.
            f.Run(() => { f.Host.Click("rbtCopyReport"); f.Host.Edit("D4", "333"); Book.Worksheets["Sheet1"].Activate(); f.Host.Edit("D4", "210"); });
            f.OnNextDialog(log => log.Close());   // the request log the send shows
            // One workbook send covers both sheets and shows one request log.
            Assert.True(f.Run(() => f.Host.Click("rbtSendDataWB")));
            f.Run(() => f.Host.Edit("D4", ""));
            Assert.True(f.Run(() => f.Host.Click("rbtRefreshWS")));
            Assert.Equal(333d, Cell("D4"));   // the copy's, sent after the original's 210
            f.Run(() => f.Host.Edit("D4", "800"));   // the seed's value back, for the other tests
            f.OnNextDialog(log => log.Close());
            Assert.True(f.Run(() => f.Host.Click("rbtSendDataWS")));
            Assert.Empty(f.Messages);
        }

        [Fact]
        public void TeamsMessageOfTheCellMenuSendsTheCellToTheChannel()
        {
            NewReport();
            f.Run(() => f.Host.RightClick("D4"));
            string mode = null;
            f.OnNextDialog(form =>
            {
                // The OK button's caption tells which mode the dialog opened in.
                mode = form.Controls.Find("btnOK", true)[0].Text;
                form.Controls.Find("txtChannel", true)[0].Text = "planning@teams.example";
                // OK is posted, so the click runs after the channel text is set and this handler
                // returns.
                form.BeginInvoke((Action)(() => Click(form, "btnOK")));
            });
            f.Run(() => f.Host.RunCellCommand("Teams Message..."));
            Assert.Equal("Send", mode);
            // Single fails unless exactly one mail in the fixture's folder is addressed to the
            // channel typed above.
            string mail = System.IO.Directory.GetFiles(f.MailFolder, "*.txt").Select(System.IO.File.ReadAllText).Single(m => m.Contains("To: planning@teams.example"));
            // The mail names the sheet's D4 and carries its value 1200, Revenue of N1.
            Assert.Contains("!D4", mail);
            Assert.Contains("1200", mail);
            Assert.Empty(f.Messages);
        }
    }
}
