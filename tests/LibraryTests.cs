/*
 * Drives the add-in's library, book-publishing and automation-object features through the shared
 * host fixture. Each test logs on and prepares workbooks on the UI thread with f.Run. It then
 * queues dialog handlers with f.OnNextDialog before the ribbon click that opens those dialogs, and
 * finally asserts on workbook state, the mail folder and f.Messages. The fixture's timer gives
 * each newly visible form that is not a message box to the oldest queued handler, so handlers must
 * be queued in the order their dialogs appear. SaveToLibrary, Report, SaveOldStyle, CopyOldStyle,
 * Import and DefineBook build the library content that several tests reuse.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using Excel = Microsoft.Office.Interop.Excel;

namespace pelroNix.Tests
{
    /// <summary>
    /// The "host" collection shares one HostFixture with the other test classes, so xUnit runs
    /// these classes one after another and open workbooks, logon and global settings carry over
    /// from test to test.
    /// </summary>
    [Collection("host")]
    public class LibraryTests
    {
        readonly HostFixture f;
        /// <summary>
        /// Messages is cleared for each test instance because the fixture lives for the whole
        /// collection; without the clear, boxes recorded in an earlier test would fail this test's
        /// Assert.Empty checks.
        /// </summary>
        public LibraryTests(HostFixture f) { this.f = f; f.Messages.Clear(); }

        /// <summary>
        /// Item takes its key by ref as an object, hence the local; the automation object comes
        /// back as dynamic so DF_ calls bind at run time, and tests still wrap those calls in
        /// f.Run.
        /// </summary>
        dynamic Api() => f.Run(() => { object key = "pelroNix"; return (object)f.Host.Application.COMAddIns.Item(ref key).Object; });

        /// <summary>
        /// Find with searchAllChildren true also looks inside nested containers; Single throws when
        /// the name matches no control or more than one, which fails the test at the step that used
        /// the wrong name.
        /// </summary>
        static T Ctl<T>(Form form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

        // Clicks after the fixture's handler returns, so the dialogs the click opens are handed over too.
        static void Click(Form form, string button) => form.BeginInvoke((System.Action)(() => Ctl<Button>(form, button).PerformClick()));

        /// <summary>
        /// The walk is depth-first with each parent before its children, so with duplicate labels
        /// the node nearest the top wins; First throws when no node carries the label.
        /// </summary>
        static TreeNode Node(Form form, string label) =>
            All(Ctl<TreeView>(form, "tvLibrary").Nodes).First(n => n.Text == label);

        /// <summary>
        /// The same recursive walk as FormSteps.Nodes: each node yields itself, then its whole
        /// subtree.
        /// </summary>
        static System.Collections.Generic.IEnumerable<TreeNode> All(TreeNodeCollection nodes) =>
            nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(All(n.Nodes)));

        // A workbook filled by fill (without fill, the active one), saved under a name of its own, then saved to folder through the library form.
        void SaveToLibrary(string name, System.Action<Excel.Workbook, Excel.Worksheet> fill = null, string folder = "{Personal}")
        {
            // The workbook work runs on the UI thread, where the fixture runs the host.
            f.Run(() =>
            {
                // With no fill, the active workbook is saved as it stands, which lets a test store
                // a report it built through the designer.
                var wb = fill == null ? f.Host.Application.ActiveWorkbook : f.Host.Application.Workbooks.Add();
                // Right after Workbooks.Add the host's active sheet is the new workbook's sheet,
                // so fill writes into that workbook.
                fill?.Invoke(wb, f.Host.ActiveSheet);
                wb.SaveAs(Path.Combine(Path.GetTempPath(), name));
            });
            // Queued before the click at 309, so the fixture hands this handler the library form
            // when the form appears.
            f.OnNextDialog(form =>
            {
                // The selected folder node is where the save button stores the active workbook;
                // Node throws if the folder is not in the tree.
                Ctl<TreeView>(form, "tvLibrary").SelectedNode = Node(form, folder);
                Ctl<Button>(form, "btnSaveWorkbook").PerformClick();
                // The handler closes the form itself once the save is done, which lets the
                // blocking click at 309 return.
                form.Close();
            });
            // Host.Click does not return while the library form is open, so Run waits up to its
            // default 60 seconds for the handler to close it.
            f.Run(() => f.Host.Click("rbtOpenLibrary"));
            // Passing false closes the local copy without a save prompt, so later steps that ask
            // the library for this name open the library's copy.
            f.Run(() => f.Host.Application.Workbooks[name].Close(false));
        }

        // A report saved by an earlier session: its range name (zallaNor_Rn, rows 5n-4 to 5n-1) and definition part.
        static void Report(Excel.Workbook wb, Excel.Worksheet ws, string sheet, int n = 1)
        {
            // The sheet name goes into the RefersToR1C1 formula below, so it has to be set first.
            ws.Name = sheet;
            ws.Range["A1"].Value2 = "imported";
            // Row bounds are 5n-4 to 5n-1 over columns 1-3: n=1 gives R1C1:R4C3 (A1:C4) and n=2
            // gives R6C1:R9C3 (A6:C9), so two reports on one sheet leave a blank row between them.
            ws.Names.Add("zallaNor_R" + n, RefersToR1C1: "=" + sheet + "!R" + (5 * n - 4) + "C1:R" + (5 * n - 1) + "C3");
            // The definition is tied to its sheet range by RangeName and reads model Finance, with
            // one header line on each axis.
            var report = new dFReportDefinition { RowSections = new List<clsReportSection>(), ColumnSections = new List<clsReportSection>(), RangeName = "zallaNor_R" + n, ReportModel = "Finance", RowHeaderLines = 1, ColumnHeaderLines = 1 };
            // Rows expand Account by one level and columns expand Entity by one level.
            report.RowSections.Add(new clsReportSection("Row") { ID = "1", Cells = { new clsCellDefinition { Action = "Expand", Dimension = "Account", ExpandLevels = 1 } } });
            report.ColumnSections.Add(new clsReportSection("Column") { ID = "2", Cells = { new clsCellDefinition { Action = "Expand", Dimension = "Entity", ExpandLevels = 1 } } });
            // BuildXML fills report.XML, which the next line stores in the workbook as a custom
            // XML part.
            report.BuildXML("");
            // Each call adds its own part, so two calls leave two report parts in one workbook.
            wb.CustomXMLParts.Add(report.XML);
        }

        [Fact]
        public void OpenReportFromLibraryOpensTheWorkbookInTheHost()
        {
            // Logon goes through the automation object with the fixture's server URL before any
            // library call.
            f.Logon();
            SaveToLibrary("Lib22.xlsx", (wb, ws) => ws.Range["A1"].Value2 = "from the library");
            // The combo text picks the action OK performs on the selected library workbook.
            f.OnNextDialog(form =>
            {
                Ctl<TreeView>(form, "tvLibrary").SelectedNode = Node(form, "Lib22.xlsx");
                Ctl<ComboBox>(form, "cboAction").Text = "Open & Refresh Worksheet";
                Ctl<Button>(form, "btnOK").PerformClick();
            });
            f.Run(() => f.Host.Click("rbtOpenLibrary"));
            // The local copy was closed at the end of SaveToLibrary, so an active workbook with
            // this name shows it came from the library.
            Assert.Equal("Lib22.xlsx", f.Run(() => f.Host.Application.ActiveWorkbook.Name));
            Assert.Equal("from the library", f.Run(() => (string)f.Host.ActiveSheet.Range["A1"].Value2));
            Assert.Empty(f.Messages);
        }

        // Imports every report of a library workbook into the active workbook (Import Report); the sheets listed.
        string[] Import(string file)
        {
            // Filled by the second handler on the UI thread and read only after the Run at 360 has
            // returned.
            string[] listed = null;
            // The first dialog is the library form, titled for importing; its OK opens the report
            // list of the chosen workbook.
            f.OnNextDialog(form =>
            {
                Assert.Equal("Import Reports", form.Text);
                Ctl<TreeView>(form, "tvLibrary").SelectedNode = Node(form, file);
                // Click defers OK through BeginInvoke, so this handler returns first and the
                // fixture can hand the list dialog that OK opens to the next handler.
                Click(form, "btnOK");
            });
            // The second dialog lists the reports of that workbook; every one is checked before
            // OK.
            f.OnNextDialog(copy =>
            {
                var reports = Ctl<ListView>(copy, "lstReports").Items.Cast<ListViewItem>().ToList();
                listed = reports.Select(i => i.Text).ToArray();
                reports.ForEach(i => i.Checked = true);
                Ctl<Button>(copy, "btnOK").PerformClick();
            });
            // A 20-second limit instead of 60 makes a dialog left open fail the test sooner.
            f.Run(() => f.Host.Click("rbtImportReport"), 20);
            return listed;
        }

        [Fact]
        public void ImportReportTakesACopiedReportAndItsOriginal()
        {
            DesignerSteps.NewBook(f);
            DesignerSteps.Design(f);
            // Copying the designed report leaves the active workbook with the original sheet and a
            // copy, and SaveToLibrary without fill then stores that workbook.
            f.Run(() => f.Host.Click("rbtCopyReport"));
            SaveToLibrary("Cpy24.xlsx");
            var target = f.Run(() => f.Host.Application.Workbooks.Add());
            // The two reports are listed by sheet: the original and the copy under Excel's " (2)"
            // name.
            Assert.Equal(new[] { "Sheet1", "Sheet1 (2)" }, Import("Cpy24.xlsx"));
            Assert.Empty(f.Messages);
            // Each imported report brings its own custom XML part, so the target ends up with two.
            Assert.Equal(2, f.Run(() => target.CustomXMLParts.Count));
            // Each sheet is activated in turn and the add-in's active-sheet report range is read:
            // the target's own first sheet has none, and the imported sheets get R1 and R2 in
            // import order.
            Assert.Equal(new[] { "", "zallaNor_R1", "zallaNor_R2" }, f.Run(() => target.Worksheets.Cast<Excel.Worksheet>().Select(ws => { ws.Activate(); return dFGlobals.ActiveSheetReportRange; }).ToArray()));
        }

        [Fact]
        public void CopyReportsListsTheReportsOfAWorkbookAlreadyOpen()
        {
            f.Logon();
            // Report runs twice on sheet Sales25, giving ranges R1 (A1:C4) and R2 (A6:C9) and two
            // definition parts in the same workbook.
            SaveToLibrary("Opn25.xlsx", (wb, ws) => { Report(wb, ws, "Sales25"); Report(wb, ws, "Sales25", 2); });   // two reports on one sheet
            // The library workbook is also opened locally, so the copy has to work from a workbook
            // that is already open.
            f.Run(() => f.Host.Application.Workbooks.Open(Path.Combine(Path.GetTempPath(), "Opn25.xlsx")));
            // The new workbook is active when the copy runs and receives the copied sheet.
            var target = f.Run(() => f.Host.Application.Workbooks.Add());
            string[] listed = null;
            f.OnNextDialog(form =>
            {
                Ctl<TreeView>(form, "tvLibrary").SelectedNode = Node(form, "Opn25.xlsx");
                // The context-menu click is deferred and the library form is closed right after
                // it, so the copy dialog that the click opens goes to the next handler.
                form.BeginInvoke((System.Action)(() => { Ctl<TreeView>(form, "tvLibrary").ContextMenuStrip.Items["tsmCopyReports"].PerformClick(); form.Close(); }));
            });
            f.OnNextDialog(copy =>
            {
                var reports = Ctl<ListView>(copy, "lstReports").Items.Cast<ListViewItem>().ToList();
                listed = reports.Select(i => i.Text).ToArray();
                reports.ForEach(i => i.Checked = true);
                Click(copy, listed.Length > 0 ? "btnOK" : "btnCancel");
            });
            f.Run(() => f.Host.Click("rbtOpenLibrary"), 20);
            // Two reports on one sheet give a single entry, because the list holds sheet names.
            Assert.Equal(new[] { "Sales25" }, listed);
            // The copied sheet keeps its cell content in the target workbook.
            Assert.Equal("imported", f.Run(() => (string)target.Worksheets["Sales25"].Range["A1"].Value2));
        }

        // A workbook of an old version in the library: its report sheet (named Callisto_R0, its cell TRUE or empty) and the definition in CALLISTO_DEFS.
        void SaveOldStyle(string sheet, string definition, bool empty = false) => SaveToLibrary(sheet + ".xlsx", (wb, ws) =>
        {
            ws.Name = sheet;
            // The cast to object gives both branches of the conditional one type; with empty the
            // cell is left with no value.
            ws.Range["A1"].Value2 = empty ? null : (object)true;
            // The old-style name refers to the single cell A1 of the report sheet.
            ws.Names.Add("Callisto_R0", RefersToR1C1: "=" + sheet + "!R1C1");
            // The definitions sheet is placed after the report sheet and keeps the definition text
            // in its A1.
            Excel.Worksheet defs = wb.Worksheets.Add(After: ws);
            defs.Name = "CALLISTO_DEFS";
            defs.Range["A1"].Value2 = definition;
        });

        // Copies the old-style report of the library's workbook into a new workbook through the library's
        // Copy Reports menu (then handles a dialog the copy opens); the new workbook.
        Excel.Workbook CopyOldStyle(string sheet, System.Action<Form> then = null)
        {
            // The target workbook is added first, so it is active when the copy runs and receives
            // the converted report.
            var target = f.Run(() => f.Host.Application.Workbooks.Add());
            f.OnNextDialog(form =>
            {
                Ctl<TreeView>(form, "tvLibrary").SelectedNode = Node(form, sheet + ".xlsx");
                form.BeginInvoke((System.Action)(() => { Ctl<TreeView>(form, "tvLibrary").ContextMenuStrip.Items["tsmCopyReports"].PerformClick(); form.Close(); }));
            });
            f.OnNextDialog(copy =>
            {
                // The second column of the first row carries the conversion note, which shows the
                // entry was recognised as an old-style report.
                Assert.Equal("Previous zallaNor report - will be converted.", Ctl<ListView>(copy, "lstReports").Items[0].SubItems[1].Text);
                Ctl<ListView>(copy, "lstReports").Items[0].Checked = true;
                Click(copy, "btnOK");
            });
            // Queued after the two handlers above, so it receives the third dialog of the click,
            // such as the warnings form.
            if (then != null) f.OnNextDialog(then);
            f.Run(() => f.Host.Click("rbtOpenLibrary"), 20);
            return target;
        }

        [Fact]
        public void CopyReportsFromTheLibraryConvertsAnOldStyleReportAndShowsItsWarnings()
        {
            f.Logon();
            // The definition holds a Measures member node, which the conversion reports as a
            // warning.
            SaveOldStyle("Old70", "<reportdef><reportkey><model id=\"Sales\"/></reportkey><headers><hrow left=\"Old report\"/></headers><row><node type=\"member\" dimid=\"Measures\" id=\"m1\"/></row></reportdef>");
            string shown = null;
            // The warnings form's title and message text are kept, then the form is closed so the
            // click can finish.
            var target = CopyOldStyle("Old70", notes => { shown = notes.Text + ": " + Ctl<TextBox>(notes, "txtMessage").Text; notes.Close(); });
            Assert.StartsWith("zallaNor Conversion Warnings: ", shown);
            Assert.Contains("Converted report [Old70] might lose some information", shown);
            Assert.Contains("(Node m1) Measures dimension is not currently supported.", shown);
            Assert.Empty(f.Messages);
            // Single requires exactly one part; the pattern checks that the old reportkey model
            // became reportmodel and that the new range name is zallaNor_R1.
            Assert.Matches("reportmodel=\"Sales\".*>zallaNor_R1</range>", f.Run(() => target.CustomXMLParts.Cast<Microsoft.Office.Core.CustomXMLPart>().Single().XML));
            // The new range name refers to the same cell A1 the old-style name covered.
            Assert.Equal("='Old70'!$A$1", f.Run(() => (string)target.Worksheets["Old70"].Names.Item("zallaNor_R1").RefersTo));
            // A report whose named cell is empty converts as well.
            SaveOldStyle("Old71", "<reportdef><reportkey><model id=\"Sales\"/></reportkey><headers><hrow left=\"Old report\"/></headers></reportdef>", true);
            target = CopyOldStyle("Old71");
            Assert.Empty(f.Messages);
            Assert.Equal("='Old71'!$A$1", f.Run(() => (string)target.Worksheets["Old71"].Names.Item("zallaNor_R1").RefersTo));
        }

        [Fact]
        public void ShareReportMovesAUserToSharedAndTheServerListsHim()
        {
            f.Logon();
            SaveToLibrary("Shr69.xlsx", (wb, ws) => ws.Range["A1"].Value2 = "shared");
            string[] sharedAfter = null;
            f.OnNextDialog(form =>
            {
                Ctl<TreeView>(form, "tvLibrary").SelectedNode = Node(form, "Shr69.xlsx");
                // The Share item of the tree's context menu acts on the selected workbook node.
                var share = Ctl<TreeView>(form, "tvLibrary").ContextMenuStrip.Items["tsmShare"];
                // Share is clicked twice, deferred: the first click opens the share dialog for
                // editing and the second reopens it so the saved list can be read back; then the
                // library form closes.
                form.BeginInvoke((System.Action)(() => { share.PerformClick(); share.PerformClick(); form.Close(); }));
            });
            f.OnNextDialog(share =>
            {
                // lvUsers holds the users who can be added and lvShared those the workbook is
                // shared with.
                ListView users = Ctl<ListView>(share, "lvUsers"), shared = Ctl<ListView>(share, "lvShared");
                users.Items.Cast<ListViewItem>().Single(i => i.Text == "DEMO\\bob").Selected = true;
                // the user dragged onto "shared"
                typeof(Control).GetMethod("OnDragDrop", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(shared, new object[] { new DragEventArgs(new DataObject(users.SelectedItems), 0, 0, 0, DragDropEffects.Move, DragDropEffects.Move) });
                // OK stores the new share list before the second Share click reopens the dialog.
                Ctl<Button>(share, "btnOK").PerformClick();
            });
            f.OnNextDialog(again =>
            {
                // The reopened dialog shows the list as stored, so a single entry proves the moved
                // user was saved.
                sharedAfter = Ctl<ListView>(again, "lvShared").Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
                again.Close();
            });
            f.Run(() => f.Host.Click("rbtOpenLibrary"), 20);
            Assert.Equal(new[] { "DEMO\\bob" }, sharedAfter);
            Assert.Empty(f.Messages);
        }

        [Fact]
        public void SendEmailMacroWritesTheMessageWithItsZippedFile()
        {
            f.Logon();
            // The attachment is a plain text file in the temp folder; the call is asked to send it
            // zipped.
            string file = Path.Combine(Path.GetTempPath(), "plan63.txt");
            File.WriteAllText(file, "attached plan");
            dynamic api = Api();
            // Assert.True's second argument is the failure message: the add-in's last error text,
            // read before the assertion runs whatever its outcome.
            Assert.True(f.Run(() => (bool)api.DF_SendEmail("alice@example.com", "bob@example.com", "Plan 63", "See the plan.", "ZIP", file)), f.Run(() => (string)api.DF_GetLastError()));
            // The server writes each sent mail as a .txt file in the fixture's mail folder; Single
            // fails if no mail, or more than one, has this subject.
            string mail = Directory.GetFiles(f.MailFolder, "*.txt").Select(File.ReadAllText).Single(m => m.Contains("Subject: Plan 63"));
            Assert.Contains("To: bob@example.com", mail);
            Assert.Contains("X-Attachment-File:", mail);
            // The mail file ends with the message body.
            Assert.EndsWith("See the plan.", mail);
        }

        [Fact]
        public void ExecuteQueryMacroReturnsTheRowsTheQuerySelects()
        {
            f.Logon();
            dynamic api = Api();
            // The result is a two-dimensional string array whose first row holds the column names,
            // followed by one row per selected member in MemberId order.
            var rows = f.Run(() => (string[,])api.DF_ExecuteQuery("Query", "select Label, Parent from Time where Parent = 'Q1 2024' order by MemberId"));
            Assert.Equal(new[,] { { "Label", "Parent" }, { "Jan 2024", "Q1 2024" }, { "Feb 2024", "Q1 2024" }, { "Mar 2024", "Q1 2024" } }, rows);
        }

        [Fact]
        public void ExecuteQueryMacroWithABadQueryLeavesTheEngineErrorForGetLastError()
        {
            f.Logon();
            dynamic api = Api();
            // The return value is ignored; only the error left behind matters here.
            f.Run(() => api.DF_ExecuteQuery("Query", "select * from NoSuchTable"));
            // The query engine's error text is kept for DF_GetLastError instead of being shown.
            Assert.Contains("no such table: NoSuchTable", f.Run(() => (string)api.DF_GetLastError()));
            // No message box appears for the failed query.
            Assert.Empty(f.Messages);
        }

        [Fact]
        public void OpenWorkbookMacroOpensALibraryWorkbook()
        {
            f.Logon();
            SaveToLibrary("Lib53.xlsx", (wb, ws) => ws.Range["A1"].Value2 = "macro opened");
            dynamic api = Api();
            // The path names the library folder in braces, then the file; the same workbook is
            // then found among the host's open workbooks.
            Assert.True(f.Run(() => (bool)api.DF_OpenWorkbook("{Personal}/Lib53.xlsx", true, "")), f.Run(() => (string)api.DF_GetLastError()));
            Assert.Equal("macro opened", f.Run(() => (string)f.Host.Application.Workbooks["Lib53.xlsx"].ActiveSheet.Range["A1"].Value2));
        }

        [Fact]
        public void OpenWorkbookMacroOpensAWorkbookOfTheSharedFolder()
        {
            f.Logon();
            SaveToLibrary("Shared41.xlsx", (wb, ws) => ws.Range["A1"].Value2 = "shared opened", "{Shared}");
            dynamic api = Api();
            // A Shared-folder path, with a user name passed as the third argument.
            Assert.True(f.Run(() => (bool)api.DF_OpenWorkbook("{Shared}/Shared41.xlsx", true, "DEMO\\alice")), f.Run(() => (string)api.DF_GetLastError()));
            Assert.Equal("shared opened", f.Run(() => (string)f.Host.Application.Workbooks["Shared41.xlsx"].ActiveSheet.Range["A1"].Value2));
        }

        [Fact]
        public void CaptureReportMacroWritesTheReportRequestAndClosesTheWorkbook()
        {
            f.Logon();
            SaveToLibrary("Cap54.xlsx", (wb, ws) => Report(wb, ws, "Sales54"));
            // The global is set false here and nothing in this file resets it, so later tests run
            // with it false.
            f.Run(() => dFGlobals.CancelRefreshOption = false);
            dynamic api = Api();
            string output = Path.Combine(Path.GetTempPath(), "capture54");
            // Removes the output of an earlier run so the read at 549 sees only this capture;
            // File.Delete does nothing when the file is absent.
            File.Delete(output + ".txt");
            // The output path is given without an extension, and the request is read back from
            // output plus ".txt".
            Assert.True(f.Run(() => (bool)api.DF_CaptureReport("{Personal}/Cap54.xlsx", output, "Report", "")), f.Run(() => (string)api.DF_GetLastError()));
            Assert.Contains("<runreport", File.ReadAllText(output + ".txt"));
            Assert.Equal(new string[0], f.Messages);
            // The captured workbook is no longer open in the host after the call.
            Assert.DoesNotContain("Cap54.xlsx", f.Run(() => f.Host.Application.Workbooks.Cast<Excel.Workbook>().Select(w => w.Name).ToList()));
        }

        // A click on an item of the context menu the book tree shows for node.
        static void MenuItem(Form form, string handler, TreeNode node) =>
            form.GetType().GetMethod(handler, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(form, new object[] { new ToolStripMenuItem { Tag = node }, System.EventArgs.Empty });

        // A book of one workbook (name) holding the library report sheet, published to folder and
        // mailed to bob, defined in the publisher; more (if given) edits the form, its report node
        // selected, before the form is left by the button named button.
        string DefineBook(string name, string button, System.Action<Form, TreeView> more = null)
        {
            // Logs on before the library save below, which needs a session.
            f.Logon();
            // The book's report comes from the library workbook Rpt<name>.xlsx, which holds one
            // report on sheet Sales.
            SaveToLibrary("Rpt" + name + ".xlsx", (wb, ws) => Report(wb, ws, "Sales"));
            // The library workbook is opened locally, so the publish runs the report of an open
            // workbook.
            f.Run(() => f.Host.Application.Workbooks.Open(Path.Combine(Path.GetTempPath(), "Rpt" + name + ".xlsx")));   // the book's workbook open
            string folder = Path.Combine(Path.GetTempPath(), name + "-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // A fresh empty workbook is active when the publish form opens.
            f.Run(() => { dFGlobals.CancelRefreshOption = false; f.Host.Application.Workbooks.Add(); });
            // The whole handler is deferred through BeginInvoke, so the fixture's tick returns
            // first and the dialogs these steps open reach the handlers queued after this one.
            f.OnNextDialog(form => form.BeginInvoke((System.Action)(() =>
            {
                var tree = Ctl<TreeView>(form, "treeViewBook");
                // Find with true searches every level, and [0] takes the first node with the key;
                // it throws if no node has that key.
                TreeNode node(string key) => tree.Nodes.Find(key, true)[0];
                // Selecting a tree node shows its panel, so the fields filled next belong to that
                // node.
                tree.SelectedNode = node("Book");
                Ctl<TextBox>(form, "txtPublishPath").Text = folder;
                Ctl<CheckBox>(form, "chkEmailReports").Checked = true;
                tree.SelectedNode = node("BookFixedFilters");   // the book's model filter, left as it is
                tree.SelectedNode = node("BookEmail");
                Ctl<TextBox>(form, "txtBookEmailSendto").Text = "bob@example.com";
                Ctl<TextBox>(form, "txtBookEmailSubject").Text = name;
                // Runs the menu handler with an item tagged with the Workbooks node; a new
                // workbook entry is added and selected, and its file name is set next.
                MenuItem(form, "OnAddWorkbookClick", node("Workbooks"));
                Ctl<TextBox>(form, "txtPublishFileName").Text = name;
                Ctl<RadioButton>(form, "rdoExcelWB").Checked = true;
                // Index 2 of the new workbook node's children is the node reports are added under;
                // the added report ends up selected.
                MenuItem(form, "AddReportClick", tree.SelectedNode.Nodes[2]);
                // This opens the library dialog handled at 589, where the report workbook is
                // chosen.
                Ctl<Button>(form, "btnSelectWS").PerformClick();
                // more runs while the added report node is selected.
                more?.Invoke(form, tree);
                Ctl<Button>(form, button).PerformClick();
            })));
            f.OnNextDialog(library =>
            {
                Ctl<TreeView>(library, "tvLibrary").SelectedNode = Node(library, "Rpt" + name + ".xlsx");
                Ctl<Button>(library, "btnOK").PerformClick();
            });
            // Publishing runs the report and sends mail, so the limit is raised to 30 seconds.
            f.Run(() => f.Host.Click("rbtPublishBook"), 30);
            return folder;
        }

        void AssertPublished(string name, string folder)
        {
            // No message box appeared during the publish.
            Assert.Equal(new string[0], f.Messages);
            // the report of the book's open workbook run for the publish: Revenue of N1 in the view (North)
            var published = f.Run(() => f.Host.Application.Workbooks.Open(folder + "\\" + name + ".xlsx").Worksheets["Sales"]);
            // D3 and D4 of the published Sales sheet hold the row member's label and its value,
            // read in one Run.
            Assert.Equal(new object[] { "N1", 1200d }, f.Run(() => new object[] { published.Range["D3"].Value2, published.Range["D4"].Value2 }));
            // The book's mail subject is its name, which was set in the email panel.
            string mail = Directory.GetFiles(f.MailFolder, "*.txt").Select(File.ReadAllText).Single(m => m.Contains("Subject: " + name));
            Assert.Contains("To: bob@example.com", mail);
        }

        [Fact]
        public void PublishBookWritesTheWorkbookAndMailsIt()
        {
            // Publishes straight from the form.
            string folder = DefineBook("Book24", "btnPublish");
            AssertPublished("Book24", folder);
            // with the sheet index on, a report sheet named Sheet2 keeps its name: the sheet added
            // for the index goes last and becomes the index, so no blank Sheet2 is left to clash
            folder = DefineBook("Book46i", "btnPublish", (form, tree) =>
            {
                // The index option sits on the book's workbook node, two levels above the report,
                // so the selection moves there and then back to the report.
                var report = tree.SelectedNode;
                tree.SelectedNode = report.Parent.Parent;
                Ctl<CheckBox>(form, "chkCreateIndexPublishedWS").Checked = true;
                tree.SelectedNode = report;
                // The report's sheet is renamed Sheet2, the name Excel would give a second blank
                // sheet.
                Ctl<TextBox>(form, "txtTemplateWSName").Text = "Sheet2";
            });
            Assert.Equal(new string[0], f.Messages);
            // The published workbook holds only the index first and the report sheet second.
            Assert.Equal(new[] { "Worksheet Index", "Sheet2" }, f.Run(() => f.Host.Application.Workbooks.Open(folder + "\\Book46i.xlsx").Worksheets.Cast<Excel.Worksheet>().Select(s => s.Name).ToArray()));
            // with its only report disabled, the book still writes its workbook, with nothing published in it
            folder = DefineBook("Book46d", "btnPublish", (form, tree) => Ctl<CheckBox>(form, "chkWorksheetDisabled").Checked = true);
            Assert.Equal(new string[0], f.Messages);
            // The file exists even though its only report was disabled.
            Assert.True(File.Exists(folder + "\\Book46d.xlsx"));
            // with cached reports, sliced by its first dynamic filter (Entity S1, to sheets) while a later one (Scenario) is workbook-level
            string cache = Path.Combine(Path.GetTempPath(), "C32-" + System.Guid.NewGuid().ToString("N"));
            // A new folder holds the cached workbooks the book reads.
            Directory.CreateDirectory(cache);
            // A pre-made cached workbook for entity S1 with one sheet named S1 cached.
            f.Run(() => { var wb = f.Host.Application.Workbooks.Add(); wb.ActiveSheet.Name = "S1 cached"; wb.SaveAs(cache + "\\C32 S1.xlsx"); wb.Close(false); });
            folder = DefineBook("Book32", "btnPublish", (form, tree) =>
            {
                TreeNode report = tree.SelectedNode, book = tree.Nodes.Find("Book", true)[0];
                tree.SelectedNode = book;
                Ctl<CheckBox>(form, "chkUseCachedReports").Checked = true;
                tree.SelectedNode = report;
                Ctl<TextBox>(form, "txtPublishedCachePath").Text = cache;
                // With Entity S1 the template gives "C32 S1.xlsx", the file saved at 632.
                Ctl<TextBox>(form, "txtCachedWBTemplate").Text = "C32 {{Entity:Label}}.xlsx";
                // Two dynamic filters are added in order: Entity, split to sheets, and then
                // Scenario, set at workbook level.
                foreach (var (dimension, toSheets, member) in new[] { ("Entity", true, "S1"), ("Scenario", false, "Actual") })
                {
                    // Index 1 of the book's workbook node is the Dynamic Filters node, selected as
                    // a right-click would.
                    tree.SelectedNode = report.Parent.Parent.Nodes[1];   // Dynamic Filters, as a right-click selects it
                    MenuItem(form, "AddDynamicFilterClick", tree.SelectedNode);
                    var combo = Ctl<ComboBox>(form, "cboDimension");
                    // FindStringExact returns the dimension's index in the combo, or -1 if it is
                    // missing.
                    combo.SelectedIndex = combo.FindStringExact(dimension);
                    Ctl<RadioButton>(form, toSheets ? "rdoToWorksheet" : "rdoToWorkbook").Checked = true;
                    Ctl<RadioButton>(form, "rdoList").Checked = true;
                    // Queued before the click at 654, which opens the member picker.
                    f.OnNextDialog(select =>
                    {
                        // Searches every tree of the picker for the first node whose DataRow tag
                        // has this Label; nodes without a DataRow tag are skipped by the ?. check.
                        FormSteps.All(select).OfType<TreeView>().SelectMany(t => FormSteps.Nodes(t.Nodes)).First(n => (n.Tag as System.Data.DataRow)?["Label"].ToString() == member).Checked = true;
                        Ctl<Button>(select, "btnOK").PerformClick();
                    });
                    // The picker is modal, and its handler checks the member and presses OK.
                    Ctl<Button>(form, "btnMemberSelect").PerformClick();
                }
                tree.SelectedNode = book;
            });
            Assert.Equal(new string[0], f.Messages);
            // The published workbook holds only the cached workbook's sheet.
            Assert.Equal(new[] { "S1 cached" }, f.Run(() => f.Host.Application.Workbooks.Open(folder + "\\Book32.xlsx").Worksheets.Cast<Excel.Worksheet>().Select(s => s.Name).ToArray()));
        }

        [Fact]
        public void PublishBookMacroPublishesTheSavedBook()
        {
            // a second report, given a cached workbook name and then removed, leaves the book
            string folder = DefineBook("Book62", "btnOK", (form, tree) =>
            {
                // The report's parent holds the book's reports, and the new report is added there.
                TreeNode reports = tree.SelectedNode.Parent, book = tree.Nodes.Find("Book", true)[0];
                tree.SelectedNode = book;
                Ctl<CheckBox>(form, "chkUseCachedReports").Checked = true;
                // The added report becomes the selected node, and added keeps it for the removal.
                MenuItem(form, "AddReportClick", reports);
                TreeNode added = tree.SelectedNode;
                // A cached workbook name is set on the second report, then caching is turned off
                // and the report removed.
                Ctl<TextBox>(form, "txtCachedWBTemplate").Text = "Sales.xlsx";
                tree.SelectedNode = book;
                Ctl<CheckBox>(form, "chkUseCachedReports").Checked = false;
                MenuItem(form, "RemoveReportClick", added);
            });
            // btnOK only stored the book, so nothing has been written yet.
            Assert.False(File.Exists(folder + "\\Book62.xlsx"));
            dynamic api = Api();
            // The macro publishes the book saved above; the same checks as a direct publish
            // follow.
            Assert.True(f.Run(() => (bool)api.DF_PublishBook(), 30), f.Run(() => (string)api.DF_GetLastError()));
            AssertPublished("Book62", folder);
        }

        [Fact]
        public void DmsActionsCreatesALibraryFolder()
        {
            f.Logon();
            // The folder name is a prefix plus the first six hex digits of a Guid, so each run
            // creates a new folder.
            string folder = "Dms48-" + System.Guid.NewGuid().ToString("N").Substring(0, 6);
            // The input dialog holds one TextBox; setting DialogResult to OK closes the modal
            // dialog.
            f.OnNextDialog(input => { input.Controls.OfType<TextBox>().Single().Text = folder; input.DialogResult = DialogResult.OK; });
            Assert.True(f.Run(() => f.Host.Click("btnDMSfolderActions")));
            bool listed = false;
            // The library form checks whether the new folder appears in its tree, then closes.
            f.OnNextDialog(library => { listed = All(Ctl<TreeView>(library, "tvLibrary").Nodes).Any(n => n.Text == folder); library.Close(); });
            f.Run(() => f.Host.Click("rbtOpenLibrary"));
            Assert.True(listed);
            Assert.Empty(f.Messages);
        }

        [Fact]
        public void ChoosingFinanceOpensItsDefaultWorkbookFromTheLibraryOnce()
        {
            DesignerSteps.NewBook(f);
            var book = f.Run(() => f.Host.Application.ActiveWorkbook);
            // Each call selects Sales and then Finance, so every call ends with a fresh choice of
            // Finance, and returns D6 of the active sheet.
            System.Func<object> choose = () => { f.Host.Select("rddCube", "Sales"); f.Host.Select("rddCube", "Finance"); return f.Host.ActiveSheet.Range["D6"].Value2; };
            Assert.Equal(750d, f.Run(choose));   // NetIncome of N1 in the view (Actual, North, Jan 2024), refreshed into the library's empty report
            // The first workbook is made active again before the second choice.
            f.Run(() => book.Activate());
            Assert.Equal(750d, f.Run(choose));
            // Two choices of Finance leave only one Finance.xlsx open.
            Assert.Single(f.Run(() => f.Host.Application.Workbooks.Cast<Excel.Workbook>().Where(w => w.Name == "Finance.xlsx").ToList()));
            Assert.Empty(f.Messages);
            // a default workbook the library does not hold
            var model = f.Run(() => dFGlobals.dFApplications["Planning"].dFModelInfo["Finance"]);
            model.DefaultWB = "{Public}\\Gone.xlsx";
            // finally restores the default workbook even if choose throws, so later tests see the
            // library's Finance workbook again.
            try { f.Run(choose); }
            finally { model.DefaultWB = "{Public}\\Finance.xlsx"; }
            // The missing workbook produces exactly one message box, naming the file and the
            // library path.
            Assert.Equal(new[] { "Open & Refresh Workbook 'Gone.xlsx': No file {Public}\\Gone.xlsx in the library" }, f.Messages);
        }

        [Fact]
        public void ReloadApplicationRebuildsTheApplicationWithItsModel()
        {
            f.Logon();
            // The application object before the reload, kept for comparison.
            var before = f.Run(() => dFGlobals.dFApplications[dFGlobals.dFCurrentApplication]);
            string model = f.Run(() => before.SelectedCube);
            Assert.True(f.Run(() => f.Host.Click("rbtReloadApplication")));
            var after = f.Run(() => dFGlobals.dFApplications[dFGlobals.dFCurrentApplication]);
            // The reload builds a new application object rather than reusing the old one.
            Assert.NotSame(before, after);
            Assert.True(f.Run(() => dFGlobals.dFConnection.isConnected));
            // The rebuilt application keeps the model that was selected before.
            Assert.Equal(model, f.Run(() => after.SelectedCube));
            f.Run(() => f.Host.Select("rddCube", "Sales"));   // the other model, picked in the rebuilt application
            Assert.Equal("Sales", f.Run(() => after.SelectedCube));
            Assert.Equal(new string[0], f.Messages);
            // The earlier model is selected again for later tests.
            f.Run(() => f.Host.Select("rddCube", model));
        }

        [Fact]
        public void AdvancedMemberSearchFromThePickerFindsMembersByLabel()
        {
            f.Logon();
            // The first control whose name starts with rbtDim_ and whose dynamic Tag has Dimension
            // Time; controls with a null Tag are skipped before the Tag is read.
            string button = f.Run(() => f.Host.AllControls().First(c => c.Name.StartsWith("rbtDim_") && c.Tag != null && ((dynamic)c.Tag).Dimension == "Time").Name);
            string[] found = null;
            int bracketed = -1;
            // The picker handler is deferred and queues the search handler before it clicks
            // Advanced Search, so the search dialog reaches that handler.
            f.OnNextDialog(picker => picker.BeginInvoke((System.Action)(() =>
            {
                f.OnNextDialog(search =>
                {
                    Ctl<TextBox>(search, "txtFind").Text = "Mar";
                    Ctl<Button>(search, "btnFind").PerformClick();
                    // Each result row becomes column 0 and column 2 joined by a slash.
                    found = Ctl<DataGridView>(search, "dgvResults").Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + "/" + r.Cells[2].Value).ToArray();
                    Ctl<TextBox>(search, "txtFind").Text = "[Mar 2024";   // a member as the add-in writes it, [Time].[Calendar].[Mar 2024]
                    Ctl<Button>(search, "btnFind").PerformClick();
                    // The text with a bracket finds no rows, so 0 is expected.
                    bracketed = Ctl<DataGridView>(search, "dgvResults").Rows.Count;
                    Ctl<Button>(search, "btnCancel").PerformClick();
                });
                Ctl<Button>(picker, "btnAdvancedSearch").PerformClick();
                // The picker is cancelled once the search dialog has closed, so the click at 756
                // can return.
                Ctl<Button>(picker, "btnCancel").PerformClick();
            })));
            Assert.True(f.Run(() => f.Host.Click(button)));
            Assert.Equal(new[] { "Mar 2024/Calendar" }, found);
            Assert.Equal(0, bracketed);
            Assert.Empty(f.Messages);
        }

        [Fact]
        public void StartupRegisteredTheAutomationObjectAndTheWorkbookEvents()
        {
            // The automation object implements IdFSharedClass.
            Assert.IsAssignableFrom<IdFSharedClass>((object)Api());
            string file = Path.Combine(Path.GetTempPath(), "Start1.xlsx");
            // The workbook is saved, closed and opened again, so the host raises its open event
            // for a named workbook.
            f.Run(() => { var wb = f.Host.Application.Workbooks.Add(); wb.SaveAs(file); wb.Close(false); f.Host.Application.Workbooks.Open(file); });
            // The add-in holds the opened workbook's name in lower case.
            Assert.Equal("start1.xlsx", f.Run(() => dFGlobals.ActiveWorkbookName));   // the WorkbookOpen handler Startup wired
        }
    }
}
