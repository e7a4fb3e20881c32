/*
 * Drives the add-in's data commands inside one hosted Excel: ribbon clicks, cell commands, the
 * automation object and direct dFWSActions calls. Each test logs on, builds its own workbook or
 * seeds server values with Send, then checks the result through Stored, SheetText or the request
 * log. Dialogs are answered by handlers queued with f.OnNextDialog before the step that opens
 * them. Work that touches the host or add-in state goes through f.Run.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace pelroNix.Tests
{
    /// <summary>
    /// xUnit runs every class in the "host" collection one after another and gives them a single
    /// shared HostFixture, so tests share one Excel host and must set up their own sheets and
    /// current model.
    /// </summary>
    [Collection("host")]
    public class DataTests
    {
        readonly HostFixture f;
        /// <summary>
        /// Messages is cleared here so that assertions on f.Messages see only the message boxes
        /// raised by this test.
        /// </summary>
        public DataTests(HostFixture f) { this.f = f; f.Messages.Clear(); }

        // The automation object a macro reaches through COMAddIns("pelroNix").Object (call inside f.Run).
        dynamic Api() { object key = "pelroNix"; return f.Host.Application.COMAddIns.Item(ref key).Object; }

        // The newest request of the log the rule activity monitor reads.
        DataRow LastRequest() => f.Run(() => dFWSActions.RuleActivityMonitor("All", "25").Rows[0]);

        // The stored values of a model inside the members, as the server's ExtractData gives them to the add-in.
        string Stored(string model, params string[] members) => f.Run(() => string.Join(",", dFWSActions.ExtractData(model,
            "<extractdata><members>" + string.Concat(members.Select(m => "<member label=\"" + m + "\"/>")) + "</members></extractdata>")
            .Rows.Cast<DataRow>().Select(r => Convert.ToString(r["Value"], System.Globalization.CultureInfo.InvariantCulture))));

        /// <summary>
        /// Seeds one value: the tuple lists each dimension as Name=member, each pair ended by ';',
        /// and the job goes to the current application's SENDDATA action as a single data element.
        /// </summary>
        void Send(string model, string tuple, double value) => f.Run(() => dFWSActions.SubmitRequest(dFGlobals.dFApplications[dFGlobals.dFCurrentApplication], model, "SENDDATA", "",
            "<job label=\"senddata\" model=\"" + model + "\" loadtype=\"1\"><tuples><data tuple=\"" + tuple + "\">" + value + "</data></tuples><comments></comments></job>"));

        // The active sheet's used cells, rows joined by ';' and cells by ','.
        string SheetText() => f.Run(() =>
        {
            // Row and column indices are relative to the used range, which starts at A1 in these
            // tests; empty cells convert to empty text, giving runs such as "North,,,,".
            var used = f.Host.ActiveSheet.UsedRange;
            return string.Join(";", Enumerable.Range(1, used.Rows.Count).Select(r => string.Join(",", Enumerable.Range(1, used.Columns.Count).Select(c => (string)Convert.ToString(used.Cells[r, c].Value2)))));
        });

        // A new workbook whose sheet holds rows of cells from A1.
        void NewSheet(string name, params object[][] rows) => f.Run(() =>
        {
            // Adding a workbook makes it active, so ActiveSheet below is that workbook's first
            // sheet.
            f.Host.Application.Workbooks.Add();
            // A null name keeps Excel's default sheet name.
            if (name != null) f.Host.ActiveSheet.Name = name;
            // Cells is 1-based, so rows[0][0] lands in A1 and rows[1][2] in C2.
            for (int r = 0; r < rows.Length; r++) for (int c = 0; c < rows[r].Length; c++) f.Host.ActiveSheet.Cells[r + 1, c + 1].Value2 = rows[r][c];
        });

        // Clicks OK once the dialog handler has returned, so the message boxes OK raises get answered.
        static void Ok(Form form) => form.BeginInvoke(new Action(((Button)form.Controls.Find("btnOK", true)[0]).PerformClick));

        // Fills the data manager as a user does: members checked in the dimension selector, then OK.
        static void ChooseAndOk(Form form, params string[] members)
        {
            var doc = new System.Xml.XmlDocument();
            // Labels go into the attribute unescaped, so they must hold no quote or '&'.
            doc.LoadXml("<m>" + string.Concat(members.Select(m => "<member label=\"" + m + "\"/>")) + "</m>");
            ((dFDimensionSelect)form.Controls.Find("dFDimensionSelector", true)[0]).loadDimSelections(doc.SelectNodes("m/member"), false);
            // OK is clicked only after the members are loaded, so the request the dialog builds
            // includes them.
            Ok(form);
        }

        /// <summary>
        /// Invokes the grid's non-public On... method by reflection, so the grid's own handlers run
        /// as for a real mouse action; the name must match exactly one non-public instance method
        /// or GetMethod throws.
        /// </summary>
        static void Raise(DataGridView grid, string method, object args) =>
            typeof(DataGridView).GetMethod(method, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(grid, new[] { args });

        [Fact]
        public void ClearDataFromTheRibbonRemovesTheValues()
        {
            // Logon comes first in every test, since the shared host may be left in any state by
            // the test before.
            f.Logon();
            Send("Finance", "Time=Apr 2024;Account=OtherRevenue;Scenario=Forecast;Entity=S1;View=RAWDATA;", 77);
            string[] region = { "[Entity].[Region].[S1]", "[Scenario].[Scenario].[Forecast]", "[Time].[Calendar].[Apr 2024]" };
            // This job carries its text inside comments rather than tuples, so the server stores a
            // comment on the same cell instead of a value.
            f.Run(() => dFWSActions.SubmitRequest(dFGlobals.dFApplications[dFGlobals.dFCurrentApplication], "Finance", "SENDDATA", "",
                "<job label=\"senddata\" model=\"Finance\"><comments><data tuple=\"Time=Apr 2024;Account=OtherRevenue;Scenario=Forecast;Entity=S1;View=RAWDATA;\">kept</data></comments></job>"));
            // Precondition: the value sent above is readable before the clear.
            Assert.Equal("77", Stored("Finance", region));
            f.OnNextDialog(form => ChooseAndOk(form, region));   // the clear type offered first is Values
            f.Run(() => f.Host.Click("rbtClearData"));
            // An empty string means ExtractData returned no rows, as string.Join over none gives
            // "".
            Assert.Equal("", Stored("Finance", region));
            // Clearing Values leaves the cell's comment in place.
            Assert.Equal("kept", f.Run(() => dFWSActions.ExtractData("Finance", "<extractcomments><members>" + string.Concat(region.Select(m => "<member label=\"" + m + "\"/>")) + "</members></extractcomments>").Rows[0]["Comment"]));
        }

        /// <summary>
        /// Header row of a load sheet: the dimension columns, then Value.
        /// </summary>
        static readonly object[] LoadHeader = { "Time", "Account", "Scenario", "Entity", "View", "Value" };

        [Fact]
        public void LoadDataFromTheRibbonPutsTheSheetOnTheServer()
        {
            f.Logon();
            // One header and one data row; Stored below filters on Entity, Account and Scenario to
            // read back the 321.
            NewSheet("LoadRibbon", LoadHeader, new object[] { "Mar 2024", "Rent", "Forecast", "S2", "RAWDATA", 321 });
            f.OnNextDialog(Ok);   // the active sheet is preselected
            f.Run(() => f.Host.Click("rbtLoadData"));
            Assert.Equal("321", Stored("Finance", "[Entity].[Region].[S2]", "[Account].[Account].[Rent]", "[Scenario].[Scenario].[Forecast]"));
        }

        [Fact]
        public void LoadDataSilentlyPutsTheSheetOnTheServer()
        {
            f.Logon();
            NewSheet("LoadMacro", LoadHeader, new object[] { "Mar 2024", "Travel", "Forecast", "S2", "RAWDATA", 654 });
            // The second argument is the assertion message, so a false return shows the add-in's
            // last dFMessage.
            Assert.True(f.Run(() => (bool)Api().DF_LoadData("Finance", "", true, false, false, false)), f.Run(() => dFGlobals.dFMessage));
            Assert.Equal("654", Stored("Finance", "[Entity].[Region].[S2]", "[Account].[Account].[Travel]", "[Scenario].[Scenario].[Forecast]"));
        }

        [Fact]
        public void ExtractDataFromTheRibbonWritesTheValuesIntoAWorkbook()
        {
            f.Logon();
            // Counted before the extract to prove it adds exactly one worksheet.
            int sheets = f.Run(() => (int)f.Host.Application.ActiveWorkbook.Worksheets.Count);
            f.OnNextDialog(form => ChooseAndOk(form, "[Entity].[Region].[S1]", "[Scenario].[Scenario].[Actual]"));
            f.Run(() => f.Host.Click("rbtExtractData"));
            // The extract sheet's first header cell names the model's data type column, then the
            // dimensions and Value; one row matches S1 and Actual.
            Assert.Equal("Finance_DataType,Time,Account,Scenario,Entity,Product,Value;Value,Feb 2024,SalesRevenue,Actual,S1,AllProducts,800", SheetText());
            Assert.Equal(sheets + 1, f.Run(() => (int)f.Host.Application.ActiveWorkbook.Worksheets.Count));
            // An audit extract with a property filter and a start date sends its request with the date range.
            f.OnNextDialog(form =>
            {
                var type = (ComboBox)form.Controls.Find("cboExtractType", true)[0];
                // Chooses AuditValues by item value rather than by position, so reordering the
                // combo does not change the test.
                type.SelectedIndex = type.Items.Cast<ComboBoxItem>().ToList().FindIndex(i => i.Value == "AuditValues");
                ((DateTimePicker)form.Controls.Find("dtpFrom", true)[0]).Checked = true;
                var doc = new System.Xml.XmlDocument();
                doc.LoadXml("<filters><filter dimension=\"Entity\"><propertyfilterexpression>%5BCode%5D+%3D+%27S1%27</propertyfilterexpression><propertyfilters/></filter></filters>");   // as a request saved it
                ((dFDimensionSelect)form.Controls.Find("dFDimensionSelector", true)[0]).loadDimFilters(doc.DocumentElement);
                ChooseAndOk(form, "[Entity].[Region].[S1]", "[Scenario].[Scenario].[Actual]");
            });
            f.Run(() => f.Host.Click("rbtExtractData"));
            // LastRequest reads the newest row of the rule activity log, which holds the request
            // XML the extract sent.
            Assert.Contains("<daterange from=", (string)LastRequest()["Request"]);
            Assert.Contains("<propertyfilterexpression>%5BCode%5D+%3D+%27S1%27</propertyfilterexpression>", (string)LastRequest()["Request"]);   // sent as loaded
        }

        [Fact]
        public void ExtractDataSilentlyWritesTheValuesIntoAWorkbook()
        {
            f.Logon();
            // Silent extract of N1 and Actual; the 1200 it writes is checked anywhere on the
            // active sheet.
            Assert.True(f.Run(() => (bool)Api().DF_ExtractData("Finance", "Values", false, false, false, false, "[Entity].[Region].[N1],[Scenario].[Scenario].[Actual]")), f.Run(() => dFGlobals.dFMessage));
            Assert.Contains("1200", SheetText());
        }

        [Fact]
        public void RunBusinessRuleFromTheRibbonRecordsTheRequest()
        {
            f.Logon();
            // No rule is picked in the handler, so the rule the dialog has selected is run; the
            // log must name AllocateRent.
            f.OnNextDialog(form => ChooseAndOk(form, "[Scenario].[Scenario].[Forecast]", "[Time].[Calendar].[Feb 2024]", "[Entity].[Region].[South]"));
            f.Run(() => f.Host.Click("rbtRunBusinessRule"));
            var r = LastRequest();
            Assert.Equal("AllocateRent", r["BusinessRule"]);
            Assert.Contains("Feb 2024", (string)r["Request"]);
        }

        [Fact]
        public void CheckStatusListsTheRequestsFlagsAFavouriteShowsTheDetailAndResubmits()
        {
            f.Logon();
            // The automation call records a request whose id later proves the monitor lists it
            // first and that Re-submit creates a newer one.
            Assert.True(f.Run(() => (bool)Api().DF_RunBusinessRule("CopyActualToForecast", "Sales", false, false, "[Scenario].[Scenario].[Actual],[Time].[Calendar].[Q2 2024],[Product].[Product].[Hardware]")));
            // Id of the request just run; the resubmission must get a larger one.
            long id = (long)LastRequest()["RequestId"];
            string listed = null, detail = null;
            var columns = new System.Collections.Generic.List<string>();
            // Exceptions from the posted steps are kept here and asserted after the monitor
            // closes.
            Exception error = null;
            f.OnNextDialog(monitor =>
            {
                var grid = (DataGridView)monitor.Controls.Find("dgvSubmissions", true)[0];
                // Each call records the grid's columns through FormSteps.Shown, so the four
                // listings can be compared at the end.
                Action shown = () => columns.Add(FormSteps.Shown(grid));   // each time the grid is listed
                shown();
                // Row 0 is the newest request, the one run above.
                listed = grid.Rows[0].Cells["RequestId"].Value + " " + grid.Rows[0].Cells["BusinessRule"].Value;
                // a click on the row's flag, then a double-click on the row: its detail, Re-submit, OK in the data manager
                Raise(grid, "OnCellMouseDown", new DataGridViewCellMouseEventArgs(grid.Columns["FavoriteImage"].Index, 0, 0, 0, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)));
                // Queued before the double-click below, because that click opens the detail
                // dialog.
                f.OnNextDialog(form =>
                {
                    var tree = (TreeView)form.Controls.Find("treeViewActivityDetail", true)[0];
                    detail = form.Controls.Find("lblActionBR", true)[0].Text + ": " + string.Join(",", tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
                    // Queued before Re-submit, which opens the data manager that this handler
                    // confirms.
                    f.OnNextDialog(manager => manager.BeginInvoke(new Action(((Button)manager.Controls.Find("btnOK", true)[0]).PerformClick)));
                    // Posted so the detail handler returns before Re-submit runs.
                    form.BeginInvoke(new Action(((Button)form.Controls.Find("btnResubmit", true)[0]).PerformClick));
                });
                // These steps are posted to the monitor's message loop so they run while it is
                // shown, after the flag click is handled.
                monitor.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        Raise(grid, "OnCellDoubleClick", new DataGridViewCellEventArgs(grid.Columns["BusinessRule"].Index, 0));
                        shown();
                        ((RadioButton)monitor.Controls.Find("rdoFavorites", true)[0]).PerformClick();
                        shown();
                        ((Button)monitor.Controls.Find("btnRefresh", true)[0]).PerformClick();
                        shown();
                    }
                    catch (Exception e) { error = e; }
                    // Closing the monitor ends its dialog, which lets the ribbon click below
                    // return.
                    monitor.Close();
                }));
            });
            // Returns only after the monitor closes, so every capture above is set by the
            // assertions.
            f.Run(() => f.Host.Click("rbtRuleActivityMonitor"));
            Assert.Null(error);
            Assert.Equal(id + " CopyActualToForecast", listed);
            Assert.Equal("CopyActualToForecast: Scenario,Time,Product", detail);
            Assert.True((long)LastRequest()["RequestId"] > id, "Re-submit sent no request");
            // Four listings: on open, after the detail, after Favorites and after Refresh.
            Assert.Equal(4, columns.Count);
            // Each listing has the same columns; the leading comma is an empty first entry in the
            // string FormSteps.Shown builds.
            Assert.All(columns, c => Assert.Equal(",BusinessRule,CreateDateTime,Duration,EndDateTime,Model,RunDateTime,Status,UserId", c));
            // The flag click put the request into the Favorites list.
            Assert.Contains(id, f.Run(() => dFWSActions.RuleActivityMonitor("Favorites", "25").Rows.Cast<DataRow>().Select(r => (long)r["RequestId"]).ToList()));
        }

        // A grid range layout (row dimension in A1, column dimension in B2, members around the data
        // cells, the row member of A3 given) with the members of its view in E1:E2.
        void GridSheet(string name, string a3) => NewSheet(name,
            new object[] { "Entity.Region", "", "", "", "[Scenario].[Scenario].[Actual]" }, new object[] { "", "Account.Account", "SalesRevenue", "", "[Time].[Calendar].[Jan 2024]" },
            new object[] { a3 }, new object[] { "S1" });

        // The grid A1:C4 named through the ribbon, and its view E1:E2.
        void NameGrid(string sheet) => f.Run(() =>
        {
            // The selection is what rbtCreateGridRange names as the first grid.
            f.Host.ActiveSheet.get_Range("A1:C4").Select();
            f.Host.Click("rbtCreateGridRange");
            // The view name for that grid is added directly rather than through its ribbon button.
            f.Host.ActiveSheet.Names.Add("zallaNor_V0", "='" + sheet + "'!$E$1:$E$2", true);
        });

        /// <summary>
        /// Sheet-scoped names come back as "Sheet!name", so the match is on the suffix; the result
        /// is the RefersTo formula, or null when no name matches.
        /// </summary>
        static string NameOf(Microsoft.Office.Interop.Excel.Worksheet ws, string name) =>
            ws.Names.Cast<Microsoft.Office.Interop.Excel.Name>().Where(n => n.Name.EndsWith("!" + name)).Select(n => (string)n.RefersTo).FirstOrDefault();

        [Fact]
        public void CreateGridRangeAndItsViewNameTheSelections()
        {
            f.Logon();
            GridSheet("Grid Names", "N1");
            // Naming the selection as the first grid gives it the G0 name checked next.
            f.Run(() => { f.Host.ActiveSheet.get_Range("A1:C4").Select(); f.Host.Click("rbtCreateGridRange"); });
            Assert.Equal("='Grid Names'!$A$1:$C$4", f.Run(() => NameOf(f.Host.ActiveSheet, "zallaNor_G0")));
            // OK is answered for the view dialog opened by the click below.
            f.OnNextDialog(Ok);   // the only grid is preselected
            f.Run(() => { f.Host.ActiveSheet.get_Range("E1:E2").Select(); f.Host.Click("rbtCreateGridRangeView"); });
            Assert.Equal("='Grid Names'!$E$1:$E$2", f.Run(() => NameOf(f.Host.ActiveSheet, "zallaNor_V0")));
            // CancelRefreshOption is set false so the refresh goes ahead; the 5 typed into C3 must
            // be replaced by the server value.
            f.Run(() => { dFGlobals.CancelRefreshOption = false; f.Host.Edit("C3", "5"); f.Host.Click("rbtRefreshWS"); });   // a value of an earlier view
            // Value2 returns numbers as double, hence 1200d.
            Assert.Equal(1200d, f.Run(() => (object)f.Host.ActiveSheet.get_Range("C3").Value2));   // N1, SalesRevenue, Actual, Jan 2024
            // The column member in C2 survives the refresh.
            Assert.Equal("SalesRevenue", f.Run(() => (object)f.Host.ActiveSheet.get_Range("C2").Value2));
            // two more copies of the grid: the first's view names the Sales model, the second's does not, so it stays with Finance
            f.Run(() =>
            {
                var ws = f.Host.ActiveSheet;
                // The copy to G1 fills G1:K4 and the copy to M1 fills M1:Q4; K3 extends the second
                // copy's view to three cells naming Sales, and O3 is the third grid's data cell.
                ws.get_Range("A1:E4").Copy(ws.get_Range("G1")); ws.get_Range("A1:E4").Copy(ws.get_Range("M1")); ws.get_Range("K3").Value2 = "Sales"; ws.get_Range("O3").Value2 = 5;
                // V1 covers K1:K3 so it includes the Sales cell.
                ws.Names.Add("zallaNor_G1", "='Grid Names'!$G$1:$I$4", true); ws.Names.Add("zallaNor_V1", "='Grid Names'!$K$1:$K$3", true);
                // V2 covers only Q1:Q2, so this grid's view names no model.
                ws.Names.Add("zallaNor_G2", "='Grid Names'!$M$1:$O$4", true); ws.Names.Add("zallaNor_V2", "='Grid Names'!$Q$1:$Q$2", true);
                f.Host.Click("rbtRefreshWS");
            });
            // The third grid refreshed from Finance, replacing the 5 with 1200.
            Assert.Equal(1200d, f.Run(() => (object)f.Host.ActiveSheet.get_Range("O3").Value2));
        }

        [Fact]
        public void ExtractDataForAGridCellWritesItsValuesIntoASheet()
        {
            f.Logon();
            GridSheet("Grid Extract", "N1");
            NameGrid("Grid Extract");
            // The 5 in C3 gives the grid a value in that data cell before the right-click on it.
            f.Run(() => { f.Host.ActiveSheet.Cells[3, 3].Value2 = 5; f.Host.RightClick("C3"); f.Host.RunCellCommand("Extract Data"); });
            // The extract writes to a new sheet, which becomes active.
            Assert.NotEqual("Grid Extract", f.Run(() => f.Host.ActiveSheet.Name));
            Assert.Contains("1200", SheetText());   // N1, SalesRevenue, Actual, Jan 2024
        }

        [Fact]
        public void DrillDownOnAGridMemberInsertsItsChildrenWithTheirValues()
        {
            f.Logon();
            GridSheet("Grid Drill", "North");
            NameGrid("Grid Drill");
            // The drill command's label is the member followed by its dimension in parentheses.
            f.Run(() => { f.Host.RightClick("A3"); f.Host.RunCellCommand("North (Entity)"); });
            // the children of North below it, the last child first, each refreshed from the server
            Assert.StartsWith("Entity.Region,,,,[Scenario].[Scenario].[Actual];,Account.Account,SalesRevenue,,[Time].[Calendar].[Jan 2024];North,,,,;N2,,,,;N1,,1200,,;S1,,,,", SheetText());
        }

        [Fact]
        public void RollbackOnAnAuditSheetSendsTheFromValues()
        {
            f.Logon();
            // Two sends to one cell leave an audit step 5 to 6 for Rent.
            Send("Finance", "Time=Feb 2024;Account=Rent;Scenario=Forecast;Entity=N2;View=RAWDATA;Measures=Amount;", 5);   // rows of the extract left unselected
            Send("Finance", "Time=Feb 2024;Account=Rent;Scenario=Forecast;Entity=N2;View=RAWDATA;Measures=Amount;", 6);
            // Same for Travel, 10 to 20; only this one is rolled back below.
            Send("Finance", "Time=Feb 2024;Account=Travel;Scenario=Forecast;Entity=N2;View=RAWDATA;Measures=Amount;", 10);   // as a Finance report sends it: no Product, its view and measure
            Send("Finance", "Time=Feb 2024;Account=Travel;Scenario=Forecast;Entity=N2;View=RAWDATA;Measures=Amount;", 20);
            string[] cell = { "[Entity].[Region].[N2]", "[Account].[Account].[Travel]", "[Scenario].[Scenario].[Forecast]", "[Time].[Calendar].[Feb 2024]" };
            // Precondition: the newest Travel value is stored.
            Assert.Equal("20", Stored("Finance", cell));
            // the audit extract of N2's accounts: data type, dimensions, from, to, when, who; the last row is Travel's 10 -> 20, the only one selected
            Assert.True(f.Run(() => (bool)Api().DF_ExtractData("Finance", "AuditValues", false, false, false, false, string.Join(",", cell.Where(m => !m.Contains("Travel"))))));
            // UsedRange.Rows.Count points at the last used row, the one right-clicked in column G
            // so only it is selected.
            f.Run(() => { f.Host.RightClick("G" + f.Host.ActiveSheet.UsedRange.Rows.Count); f.Host.RunCellCommand("Rollback Selected Cells"); });
            // Rollback writes back the selected row's from value, 10.
            Assert.Equal("10", Stored("Finance", cell));
            // Rent was not selected, so it keeps its latest value.
            Assert.Equal("6", Stored("Finance", cell.Select(m => m.Replace("Travel", "Rent")).ToArray()));
        }

        // Logs on and runs steps with Sales current (its Units measure can be written), then makes Finance current again.
        void InSales(Action steps)
        {
            f.Logon();
            // Sales is chosen in rddCube before a new workbook is added, and the finally block
            // restores Finance even when an assertion fails, so later tests start with it.
            try { f.Run(() => { f.Host.Select("rddCube", "Sales"); f.Host.Application.Workbooks.Add(); }); steps(); }
            finally { f.Run(() => f.Host.Select("rddCube", "Finance")); }
        }

        // The active sheet's C1 sends B1 with DFXSend to the members in A1:A7.
        void SendSheet(string entity, double value, string model = "Sales") => f.Run(() =>
        {
            // A1 names the model and A2:A7 the members; the measure is Units for Sales and Amount
            // otherwise.
            string[] members = { model, "[Entity].[Region].[" + entity + "]", "[Account].[Account].[Rent]", "[Scenario].[Scenario].[Forecast]", "[Time].[Calendar].[Mar 2024]", "[Product].[Product].[Laptops]", "[Measures].[Measures].[" + (model == "Sales" ? "Units" : "Amount") + "]" };
            for (int i = 0; i < members.Length; i++) f.Host.ActiveSheet.Cells[i + 1, 1].Value2 = members[i];
            // B1 is filled before C1, so the DFXSend formula reads a value.
            f.Host.Edit("B1", value.ToString());
            // The formula passes B1 as the value and A1:A7 as model and members.
            f.Host.Edit("C1", "=DFXSend(B1,A1,A2,A3,A4,A5,A6,A7)");
        });

        /// <summary>
        /// Reads back the cell SendSheet writes, filtering on Entity, Account, Scenario and Product
        /// only.
        /// </summary>
        string Sent(string entity, string model = "Sales") => Stored(model, "[Entity].[Region].[" + entity + "]", "[Account].[Account].[Rent]", "[Scenario].[Scenario].[Forecast]", "[Product].[Product].[Laptops]");

        [Fact]
        public void SendWorksheetSendsTheDfxSendValuesAndListsTheRequest() => InSales(() =>
        {
            // The sheet is empty, so the click only raises the message checked next.
            f.Run(() => f.Host.Click("rbtSendDataWS"));   // an empty sheet: no template and no DFXSend
            // Exactly one message box, with this text.
            Assert.Equal(new[] { "No Input Templates found in current Worksheet!" }, f.Messages);
            SendSheet("N1", 44);
            string listed = null;
            // Reads the Action of the log's first row, then closes it so the click returns.
            f.OnNextDialog(log => { listed = Convert.ToString(((DataGridView)log.Controls.Find("dgvSubmissions", true)[0]).Rows[0].Cells["Action"].Value); log.Close(); });
            f.Run(() => f.Host.Click("rbtSendDataWS"));
            Assert.Equal("SENDDATA", listed);
            Assert.Equal("44", Sent("N1"));
        });

        [Fact]
        public void SendWorkbookSendsEverySheet() => InSales(() =>
        {
            SendSheet("N2", 55);
            // The added sheet becomes active, so the second SendSheet writes there and the first
            // sheet keeps N2.
            f.Run(() => f.Host.Application.ActiveWorkbook.Worksheets.Add());
            SendSheet("S2", 66);
            f.Run(() => f.Host.Click("rbtSendDataWB"));
            Assert.Equal("55", Sent("N2"));
            Assert.Equal("66", Sent("S2"));
        });

        [Fact]
        public void SendDataThroughTheAutomationObjectSendsTheSheet()
        {
            f.Logon();
            // A new workbook keeps sheets of earlier tests out of this send.
            f.Run(() => f.Host.Application.Workbooks.Add());
            SendSheet("S1", 77, "Finance");
            // Closes the request log the send opens, so the call can return.
            f.OnNextDialog(log => log.Close());   // the request log the send shows
            Assert.True(f.Run(() => (bool)Api().DF_SendData(false)), f.Run(() => dFGlobals.dFMessage));
            Assert.Equal("77", Sent("S1", "Finance"));
        }
    }
}
