/*
 * Drives the report designer through real dialogs and checks three things for each feature: the
 * messages raised, the definition XML saved in the workbook, and the cells rendered on the sheet.
 * Each test starts with NewBook, then calls Design with a callback that sets cells in the
 * designer's property grid and opens property editors. A handler for a nested dialog must be
 * registered with f.OnNextDialog before the action that opens it. The click itself is deferred
 * with BeginInvoke so that the current handler returns first. Values seen inside handlers are
 * stored in locals and asserted only after Design returns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static pelroNix.Tests.FormSteps;
using static pelroNix.Tests.DesignerSteps;

namespace pelroNix.Tests
{
    /// <summary>
    /// The report designer's property editors: each opens from the "..." of its property in the
    /// designer's grid, shows the server's data, and its result reaches the saved definition.
    /// </summary>
    [Collection("host")]
    public class DesignerTests
    {
        readonly HostFixture f;
        /// <summary>
        /// The fixture is shared by every test in the "host" collection, so Messages is cleared
        /// here; otherwise Assert.Empty(f.Messages) would also see messages left by earlier tests.
        /// </summary>
        public DesignerTests(HostFixture f) { this.f = f; f.Messages.Clear(); }

        /// <summary>
        /// Joins the XML of every custom XML part of the active workbook into one string.
        /// Assertions only test it with Contains or Regex, so the order of the parts does not
        /// matter.
        /// </summary>
        string Definition => f.Run(() => string.Concat(f.Host.Application.ActiveWorkbook.CustomXMLParts.Cast<Microsoft.Office.Core.CustomXMLPart>().Select(p => p.XML)));
        /// <summary>
        /// Value2 gives numbers as double and empty cells as null, which is why the expected arrays
        /// hold values such as 1200.0 and null.
        /// </summary>
        object Cell(string address) => f.Run(() => (object)f.Host.ActiveSheet.get_Range(address).Value2);

        [Fact]
        public void MemberListEditorPicksTheMembersOfAListCell()
        {
            NewBook(f);
            // Filled in from inside the dialog handlers and checked only after Design has
            // returned.
            string dimension = null, listed = null, hierarchy = null;
            string[] addItems = null;
            Design(f, form =>
            {
                // The row cell is switched to a List action first, so the grid's AddItem and
                // MemberList properties apply to a list cell.
                SetCell(form, "Row_ListView_1", ("Action", "List"));
                var addItem = Items((PropertyGrid)form.Controls.Find("pgReportCell", true)[0]).First(i => i.Label == "AddItem").PropertyDescriptor.Converter;
                // Converting each standard value through the property's own converter gives the
                // strings the user sees in the drop-down, not the underlying enum or object
                // values.
                addItems = addItem.GetStandardValues().Cast<object>().Select(addItem.ConvertToString).ToArray();   // the drop-down's texts
                // Registered before OpenEditor opens the member list editor; the member picker
                // that btnSelect opens needs its own handler, registered inside this one.
                f.OnNextDialog(list =>
                {
                    dimension = list.Controls.Find("txtDimension", true)[0].Text;
                    f.OnNextDialog(select =>
                    {
                        foreach (var node in All(select).OfType<TreeView>().SelectMany(t => Nodes(t.Nodes)).Where(n => new[] { "Revenue", "Expenses" }.Contains((n.Tag as DataRow)?["Label"]))) node.Checked = true;
                        Click(select, "btnOK");
                    });
                    // Deferred so the editor's handler returns first; btnSelect then runs the
                    // picker handler above. The text and hierarchy are read after the picker
                    // closes and before OK.
                    list.BeginInvoke((Action)(() => { Click(list, "btnSelect"); listed = list.Controls.Find("txtList", true)[0].Text; hierarchy = list.Controls.Find("cboHierarchy", true)[0].Text; Click(list, "btnOK"); }));
                });
                // After the editor closes, OK of the designer saves the definition and renders the
                // report.
                OpenEditor(form, "MemberList", () => Click(form, "btnOK"));
            });
            Assert.Empty(f.Messages);
            Assert.Equal("Account", dimension);
            Assert.Equal(new[] { "No", "Yes with Details", "Yes suppress Details" }, addItems);
            Assert.Equal("Revenue\r\nExpenses", listed);
            Assert.Equal("Account", hierarchy);   // the picked members' hierarchy stays chosen
            Assert.Contains("<member label=\"Revenue\" id=\"1100\"", Definition);
            // The two picked members are rendered one per row from C4 down, in the order they were
            // listed.
            Assert.Equal(new object[] { "Revenue", "Expenses" }, new[] { "C4", "C5" }.Select(Cell));
            // Opening the designer again and pressing OK without changes must keep the list: C4
            // and C5 are unchanged, and the Entity column still heads E3 with North.
            f.OnNextDialog(form => form.BeginInvoke((Action)(() => Click(form, "btnOK"))));   // designed again as it stands
            Assert.True(f.Run(() => f.Host.Click("rbtReportDesigner")));
            Assert.Equal(new object[] { "Revenue", "Expenses", "North" }, new[] { "C4", "C5", "E3" }.Select(Cell));
        }

        // The first character the box places on line n (as GetLineFromCharIndex numbers it, which Mono does from 1).
        static int LineStart(TextBox text, int n) => Enumerable.Range(0, text.TextLength).First(i => text.GetLineFromCharIndex(i) == n);

        [Fact]
        public void MemberListEditorShiftsTheMemberOnTheCursorLineBelowARepeatedLabel()
        {
            NewBook(f);
            string down = null, up = null;
            // Any exception from the callback is kept here and asserted afterwards; btnCancel
            // still runs after a failure, so the editor closes and Design can finish.
            Exception error = null;
            Design(f, form =>
            {
                SetCell(form, "Row_ListView_1", ("Action", "List"));
                f.OnNextDialog(list => list.BeginInvoke((Action)(() =>
                {
                    var text = (TextBox)list.Controls.Find("txtList", true)[0];
                    try
                    {
                        // Revenue twice above the cursor line: the repeat is dropped, the cursor line's member moves.
                        text.Text = "Revenue\r\nRevenue\r\nRent\r\nTravel";
                        text.SelectionStart = LineStart(text, 2);
                        Click(list, "btnShiftDown");
                        // With "Revenue, Revenue, Rent, Travel" and the cursor on the line given
                        // by LineStart, shifting down gives "Revenue, Travel, Rent": one Revenue
                        // is dropped and Rent moves below Travel.
                        down = text.Text;
                        text.Text = "Revenue\r\nRevenue\r\nRent";
                        text.SelectionStart = LineStart(text, 2);
                        Click(list, "btnShiftUp");
                        // The same start without Travel, shifted up, gives "Rent, Revenue": the
                        // repeat is dropped and Rent moves above Revenue.
                        up = text.Text;
                    }
                    catch (Exception e) { error = e; }
                    // Cancelled, so neither edit reaches the definition; only the returned texts
                    // are checked.
                    Click(list, "btnCancel");
                })));
                OpenEditor(form, "MemberList", () => Click(form, "btnOK"));
            });
            Assert.Null(error);
            Assert.Equal("Revenue\r\nTravel\r\nRent", down);
            Assert.Equal("Rent\r\nRevenue", up);
        }

        [Fact]
        public void RangeCellListsTheMembersNamedInAWorkbookRange()
        {
            NewBook(f);
            // Z1 holds the dimension in brackets followed by member labels, comma separated, and
            // the workbook name Accts points at it.
            f.Run(() => { f.Host.ActiveSheet.get_Range("Z1").Value2 = "[Account],Rent,Travel"; f.Host.Application.ActiveWorkbook.Names.Add("Accts", "=Sheet1!$Z$1"); });
            Design(f, form =>
            {
                // Action, name and SuppressZero are set on the same row cell in one pass; the name
                // must match the workbook name added above.
                SetCell(form, "Row_ListView_1", ("Action", "Range"), ("RangeName", "Accts"), ("SuppressZero", false));
                form.BeginInvoke((Action)(() => Click(form, "btnOK")));
            });
            Assert.Empty(f.Messages);
            // Rent and Travel fill C4 and C5 in the order the range lists them.
            Assert.Equal(new object[] { "Rent", "Travel" }, new[] { "C4", "C5" }.Select(Cell));
        }

        [Fact]
        public void ReportSlicerFixesAMemberOfTheReportOverTheRibbonsView()
        {
            NewBook(f);
            string[] dimensions = null;
            Design(f, form =>
            {
                // The slicer grid's first column holds dimension names; they are read before any
                // pick so the test sees what the designer offers.
                dimensions = ((DataGridView)form.Controls.Find("dgvReportSlicer", true)[0]).Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[0].Value).ToArray();
                PickSlicer(f, form, "dgvReportSlicer", "Entity", new[] { "Total" }, () => Click(form, "btnOK"));
            });
            Assert.Empty(f.Messages);
            // Only a subset check: every offered dimension must belong to the model's six, and no
            // others may appear.
            Assert.Subset(new HashSet<string>(dimensions), new HashSet<string> { "Time", "Account", "Scenario", "Entity", "View", "Measures" });
            // The pick is saved under cv as a member with its full unique name, hierarchy
            // included.
            Assert.Contains("<cv><member label=\"[Entity].[Region].[Total]\"", Definition);
            // Entity Total expanded (South has no value) where the ribbon's North would give N1 and North
            Assert.Equal(new object[] { "North", "Total", "    Revenue", 1200.0 }, new[] { "D3", "E3", "C4", "E4" }.Select(Cell));
        }

        [Fact]
        public void ReportOfAnotherModelPicksThatModelsMeasureInItsSlicer()
        {
            NewBook(f);
            Design(f, form =>
            {
                // The model is switched before picking, so the slicer's member picker lists the
                // Sales model's measures, not the Finance ones.
                Model(form, "Sales");
                PickSlicer(f, form, "dgvReportSlicer", "Measures", new[] { "Units" }, () => Click(form, "btnOK"));
            });
            Assert.Empty(f.Messages);
            // The saved definition names the measure by its full Measures hierarchy path.
            Assert.Contains("[Measures].[Measures].[Units]", Definition);
            // the ribbon is on Finance; Sales' Units in Jan 2024 (N1 SalesRevenue 300)
            Assert.Equal(new object[] { "N1", "    Revenue", 300.0 }, new[] { "D3", "C4", "D4" }.Select(Cell));
        }

        [Fact]
        public void RepeatRowRepeatsTheSectionsItCoversForEachMemberOfItsSlicer()
        {
            NewBook(f);
            Design(f, form =>
            {
                // RepeatNext 1 makes this repeat row cover the section that follows it; the cell
                // slicer below gives the members to repeat it for.
                SetCell(form, "Row_ListView_1", ("Action", "Repeat"), ("RepeatNext", 1));
                PickSlicer(f, form, "dgvCellSlicer", "Entity", new[] { "N1", "S1" }, () =>
                {
                    // Menu appends a row section and returns the name of its list, so SetCell
                    // defines that new section as the one repeated.
                    SetCell(form, Menu(form, "HandleRowMenuClick", "Append Row"), ("Dimension", "Account"), ("ExpandLevels", 1), ("SuppressZero", false));
                    // The column section is switched to Scenario, so Entity is set only by the
                    // repeat row.
                    SetCell(form, "Col_ListView_1", ("Dimension", "Scenario"), ("Action", "Member"));
                    Click(form, "btnOK");
                });
            });
            // The worksheet is refreshed through the ribbon before the cells are read.
            Assert.True(f.Run(() => f.Host.Click("rbtRefreshWS")));
            Assert.Empty(f.Messages);
            // Each member gets a block of four rows: its label (C4, C8), Revenue one row below,
            // and NetIncome three rows below; the S1 block starts right after the N1 block ends at
            // C7.
            Assert.Equal(new object[] { "N1", "    Revenue", "NetIncome", "S1", "    Revenue", "NetIncome" }, new[] { "C4", "C5", "C7", "C8", "C9", "C11" }.Select(Cell));
            Assert.Equal(new object[] { 1200.0, 750.0, null, null }, new[] { "D5", "D7", "D9", "D11" }.Select(Cell));   // S1 has no value in Jan 2024
        }

        [Fact]
        public void FormulaRowAndColumnCalculateOverTheRenderedCells()
        {
            NewBook(f);
            Design(f, form =>
            {
                // {{R2:SUM}} refers to row section 2, the Account section (the sort test shows
                // Row_ListView_1 saved as row id 2), so it renders as SUM(D4:D6). With Revenue
                // 1200, Expenses -450 and NetIncome 750 that gives 1500 in D7.
                SetCell(form, Menu(form, "HandleRowMenuClick", "Append Row"), ("Action", "Formula"), ("Formula", "{{R2:SUM}}"), ("CellText", "Total"));
                // {{C1}} stands for the first column's cell in the same row, so row 4 gives =D4*2,
                // which is 2400, and row 7 gives 1500*2 = 3000.
                SetCell(form, Menu(form, "HandleColumnMenuClick", "Append Column"), ("Action", "Formula"), ("Formula", "={{C1}}*2"), ("CellText", "Twice"));
                SetCell(form, "Col_ListView_1", ("Action", "Member"));
                form.BeginInvoke((Action)(() => Click(form, "btnOK")));
            });
            Assert.True(f.Run(() => f.Host.Click("rbtRefreshWS")));
            Assert.Empty(f.Messages);
            // Revenue, Expenses, NetIncome and Total by North and Twice
            Assert.Equal(new object[] { "North", "Twice", "Total", 1200.0, 2400.0, 1500.0, 3000.0 }, new[] { "D3", "E3", "C7", "D4", "E4", "D7", "E7" }.Select(Cell));
            // The placeholders are written to the sheet as live formulas, not as values computed
            // by the add-in.
            Assert.Equal(new[] { "=D4*2", "=SUM(D4:D6)" }, new[] { "E4", "D7" }.Select(a => f.Run(() => (string)f.Host.ActiveSheet.get_Range(a).Formula)));
        }

        [Fact]
        public void MultiRangeRowTakesTheMembersOfEachRowOfTheName()
        {
            NewBook(f);
            f.Run(() =>
            {
                var sheet = f.Host.ActiveSheet;
                // The first row of the name gives each column's hierarchy; each following row is
                // one pair of members, read across.
                sheet.get_Range("Z1:AA3").Value2 = new object[,] { { "[Entity].[Region]", "[Account].[Account]" }, { "N1", "Revenue" }, { "North", "Expenses" } };
                f.Host.Application.ActiveWorkbook.Names.Add("Pairs", "=Sheet1!$Z$1:$AA$3");
            });
            Design(f, form =>
            {
                SetCell(form, "Row_ListView_1", ("Action", "MultiRange"), ("RangeName", "Pairs"));
                form.BeginInvoke((Action)(() => Click(form, "btnOK")));
            });
            Assert.Empty(f.Messages);
            // A member label joins the full names of a row's members with "~", one label for each
            // row of the name.
            Assert.Contains("<member label=\"[Entity].[Region].[N1]~[Account].[Account].[Revenue]\"", Definition);
            Assert.Contains("<member label=\"[Entity].[Region].[North]~[Account].[Account].[Expenses]\"", Definition);
            // a line for each row of the name, at both of its members
            Assert.Equal(new object[] { "N1~Revenue", "North~Expenses", 1200.0, -450.0 }, new[] { "C4", "C5", "D4", "D5" }.Select(Cell));
            // a name whose members the model does not hold gives blank rows only, and the report is saved still
            f.Run(() =>
            {
                // Rent2 is used as an account the model does not hold; the design must still
                // succeed and save the range name.
                f.Host.ActiveSheet.get_Range("AC1:AC2").Value2 = new object[,] { { "[Account].[Account]" }, { "Rent2" } };
                f.Host.Application.ActiveWorkbook.Names.Add("Gone", "=Sheet1!$AC$1:$AC$2");
            });
            Design(f, form =>
            {
                SetCell(form, "Row_ListView_1", ("Action", "MultiRange"), ("RangeName", "Gone"));
                form.BeginInvoke((Action)(() => Click(form, "btnOK")));
            });
            Assert.Empty(f.Messages);
            Assert.Contains("rangename=\"Gone\"", Definition);
        }

        [Fact]
        public void SortOptionsEditorSortsTheRowSectionByAColumn()
        {
            NewBook(f);
            string[] columns = null;
            Design(f, form =>
            {
                // No values: the row cell is only selected so that the property grid shows it for
                // OpenEditor.
                SetCell(form, "Row_ListView_1");
                f.OnNextDialog(sort =>
                {
                    var combo = (ComboBox)sort.Controls.Find("cboColumn", true)[0];
                    columns = combo.Items.Cast<object>().Select(combo.GetItemText).ToArray();
                    // Index 1 is "Column 1", as the list asserted below shows; index 0 is
                    // "<None>".
                    combo.SelectedIndex = 1;
                    ((RadioButton)sort.Controls.Find("rbDescending", true)[0]).Checked = true;
                    Click(sort, "btnOK");
                });
                OpenEditor(form, "SortOptions", () => Click(form, "btnOK"));
            });
            Assert.Empty(f.Messages);
            Assert.Equal(new[] { "<None>", "Column 1" }, columns);
            // The sort is saved on the row section as "direction:column number".
            Assert.Contains("<row id=\"2\" sort=\"Descending:1\">", Definition);
            // Revenue, Expenses, NetIncome unsorted: by the N1 column, descending.
            Assert.Equal(new object[] { "    Revenue", "NetIncome", "    Expenses" }, new[] { "C4", "C5", "C6" }.Select(Cell));
        }

        [Fact]
        public void PropertyFilterEditorSavesAFilterOnAMemberPropertyInTheCell()
        {
            NewBook(f);
            string[] properties = null;
            Design(f, form =>
            {
                SetCell(form, "Row_ListView_1");
                f.OnNextDialog(builder =>
                {
                    var tree = (TreeView)builder.Controls.Find("treeViewConditions", true)[0];
                    var property = (ComboBox)builder.Controls.Find("cboProperty", true)[0];
                    // The list items are read through their Text property by reflection, so any
                    // item type that has one works.
                    properties = property.Items.Cast<object>().Select(i => i.GetType().GetProperty("Text").GetValue(i).ToString()).ToArray();
                    builder.BeginInvoke((Action)(() =>
                    {
                        tree.SelectedNode = tree.Nodes[0];   // the root group's menu: Add Condition
                        ((MenuItem)typeof(frmConditionBuilder).GetField("toolStrip_Groups_AddCondition", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(builder)).PerformClick();
                        // The property is picked by its text rather than by a fixed index, so the
                        // order of the list does not matter.
                        property.SelectedIndex = Array.IndexOf(properties, "category");
                        builder.Controls.Find("txtValue", true)[0].Text = "Operating";
                        // Save keeps the edited condition in the tree; OK then closes the builder
                        // with it.
                        Click(builder, "btnSave");
                        Click(builder, "btnOK");
                    }));
                });
                OpenEditor(form, "PropertyFilterExpression", () => Click(form, "btnOK"));
            });
            Assert.Empty(f.Messages);
            Assert.Equal(new[] { "Label", "Description", "category", "alternate" }, properties);
            // The single quotes of the expression are escaped as &apos; in the saved XML, and the
            // readable expression is stored next to the structured propertyfilters.
            Assert.Contains("<propertyfilterexpression>[category] = &apos;Operating&apos;</propertyfilterexpression><propertyfilters>", Definition);
            // The condition keeps its property, operator, data type and value, so the builder can
            // load it again.
            Assert.Contains("property=\"category\" operator=\"=\" datatype=\"nvarchar\" value=\"Operating\"/></propertyfilters></cell>", Definition);
        }

        [Fact]
        public void PropertyFilterEditorEditsAFilterSavedAfterDeletions()
        {
            NewBook(f);
            // Starts as true, so the assert below passes only if the check ran and the condition
            // editor was hidden.
            bool opened = true;
            Design(f, form =>
            {
                SetCell(form, "Row_ListView_1");
                // saved before: root C1, its OR group C4 (C3 deleted) holding C2
                ((clsCellDefinition)((PropertyGrid)form.Controls.Find("pgReportCell", true)[0]).SelectedObject).PropertyFiltersXML = "<propertyfilters><condition type=\"Group\" node=\"C1\" parent=\"\" operator=\"AND\"/><condition type=\"Group\" node=\"C4\" parent=\"C1\" operator=\"OR\"/><condition type=\"Condition\" node=\"C2\" parent=\"C4\" property=\"category\" operator=\"=\" datatype=\"nvarchar\" value=\"Operating\"/></propertyfilters>";
                f.OnNextDialog(builder => builder.BeginInvoke((Action)(() =>
                {
                    var tree = (TreeView)builder.Controls.Find("treeViewConditions", true)[0];
                    // Clicks a builder menu item by the name of its private field; this local
                    // function hides DesignerSteps.Menu inside this lambda.
                    void Menu(string item) => ((MenuItem)typeof(frmConditionBuilder).GetField(item, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(builder)).PerformClick();
                    tree.SelectedNode = tree.Nodes[0];
                    Menu("toolStrip_Groups_AddGroup");   // a new empty group, double-clicked: no condition editor
                    typeof(Control).GetMethod("OnDoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(tree, new object[] { EventArgs.Empty });
                    opened = builder.Controls.Find("grbCondition", true)[0].Visible;
                    // Discarded only if it did open, so the later steps start from the tree rather
                    // than an open editor.
                    if (opened) Click(builder, "btnDiscard");
                    Menu("toolStrip_Groups_AddCondition");   // a condition in the new group
                    ((ComboBox)builder.Controls.Find("cboProperty", true)[0]).SelectedIndex = 2;   // category
                    builder.Controls.Find("txtValue", true)[0].Text = "Capital";
                    Click(builder, "btnSave");
                    tree.SelectedNode = tree.Nodes[0];
                    Menu("toolStrip_Groups_AddCondition");   // a condition discarded at once
                    Click(builder, "btnDiscard");
                    tree.SelectedNode = tree.Nodes[0];
                    Menu("toolStrip_Groups_ToggleAndOr");   // OR and back to AND: the criteria shown again
                    Menu("toolStrip_Groups_ToggleAndOr");
                    Click(builder, "btnOK");
                })));
                OpenEditor(form, "PropertyFilterExpression", () => Click(form, "btnOK"));
            });
            Assert.Empty(f.Messages);
            Assert.False(opened);
            // The lazy match takes only the first propertyfilters element, so the checks below
            // look at one filter.
            string filter = System.Text.RegularExpressions.Regex.Match(Definition, "<propertyfilters>.*?</propertyfilters>").Value;
            // The new Capital condition is joined with AND to the saved Operating condition, even
            // though the saved group said OR.
            Assert.Contains("<propertyfilterexpression> ([category] = &apos;Capital&apos;) AND ([category] = &apos;Operating&apos;)</propertyfilterexpression>", Definition);
            // The condition added and discarded at once must not be saved as an empty property.
            Assert.DoesNotContain("property=\"\"", filter);
            var names = System.Text.RegularExpressions.Regex.Matches(filter, "node=\"(C\\d+)\"").Cast<System.Text.RegularExpressions.Match>().Select(m => m.Groups[1].Value).ToList();
            Assert.Equal(names.Distinct(), names);   // each node keeps a name of its own
        }

        [Fact]
        public void FormattingEditorFormatsTheRenderedCellsOfTheSection()
        {
            NewBook(f);
            Design(f, form =>
            {
                ((CheckBox)form.Controls.Find("chkUseExcelFormatting", true)[0]).Checked = false;   // the report's own formats
                SetCell(form, "Row_ListView_1");
                f.OnNextDialog(options =>
                {
                    // Font Weight of the row headers, picked from its drop-down
                    var rows = (DataGridView)options.Controls.Find("dgvRHdrFormatOptions", true)[0];
                    // Column 2, row 6 of the row-header grid is the Font Weight value, per the
                    // comment above.
                    rows.CurrentCell = rows[2, 6];
                    // BeginEdit makes EditingControl the combo box, and EndEdit commits its choice
                    // to the cell; setting Value directly, as on the values grid below, skips the
                    // drop-down.
                    rows.BeginEdit(true);
                    ((ComboBox)rows.EditingControl).SelectedItem = "Italic";
                    rows.EndEdit();
                    var grid = (DataGridView)options.Controls.Find("dgvCellFormatOptions", true)[0];
                    grid.Rows[6].Cells[2].Value = "Bold";   // of the values
                    // Handles the number format dialog that opens when the values grid is
                    // double-clicked below.
                    f.OnNextDialog(format =>
                    {
                        var numeric = (DataGridView)format.Controls.Find("dgvNumericOptions", true)[0];
                        numeric.Rows[0].Cells[2].Value = "2";   // decimals
                        numeric.Rows[1].Cells[2].Value = ",";   // thousands separator
                        format.BeginInvoke((Action)(() => Click(format, "btnOK")));
                    });
                    options.BeginInvoke((Action)(() =>
                    {
                        // Double-clicking column 2 of row 0 opens the format dialog; its handler
                        // runs before OK of the options dialog.
                        typeof(DataGridView).GetMethod("OnCellDoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(grid, new object[] { new DataGridViewCellEventArgs(2, 0) });
                        Click(options, "btnOK");
                    }));
                });
                OpenEditor(form, "Formatting", () => Click(form, "btnOK"));
            });
            Assert.Empty(f.Messages);
            // Each choice lands in its own element: the row headers' font weight, the values'
            // format and weight, and the decimals and separator under cfmt.
            Assert.Contains("<fmt><rhdr fw=\"Italic\"/><cell fmt=\"Numeric\" fw=\"Bold\"><cfmt dec=\"2\" tsp=\",\"/></cell></fmt>", Definition);
            // D4 is emptied first, so its number format and bold font are checked after the
            // refresh writes the cell again.
            f.Run(() => f.Host.Edit("D4", ""));
            Assert.True(f.Run(() => f.Host.Click("rbtRefreshWS")));
            // Two decimals and "," give #,##0.00, with negatives in parentheses and zero as a
            // dash.
            Assert.Equal(("#,##0.00;(#,##0.00);-", true), f.Run(() => { var c = f.Host.ActiveSheet.get_Range("D4"); return ((string)c.NumberFormat, (bool)c.Font.Bold); }));
            Assert.True(f.Run(() => (bool)f.Host.ActiveSheet.get_Range("C4").Font.Italic));
        }

        [Fact]
        public void InvestigateAddsADimensionOfTheModelToTheRows()
        {
            NewBook(f);
            Design(f);
            // The right-click makes D4 the cell that the cell command acts on.
            f.Run(() => f.Host.RightClick("D4"));
            string[] offered = null;
            // Both handlers are registered before RunCellCommand opens the investigate dialog; the
            // one for the add-dimension dialog is nested inside.
            f.OnNextDialog(investigate =>
            {
                f.OnNextDialog(add =>
                {
                    var list = (ListBox)add.Controls.Find("lstDimensions", true)[0];
                    offered = list.Items.Cast<object>().Select(list.GetItemText).ToArray();
                    list.SelectedIndex = Array.IndexOf(offered, "Scenario");
                    Click(add, "btnOK");
                });
                var tools = (ToolStrip)investigate.Controls.Find("tsPartitionSteps", true)[0];
                // Deferred so the handler returns before the add-dimension dialog opens and OK
                // closes the investigation.
                investigate.BeginInvoke((Action)(() => { tools.Items["btnAddDimension"].PerformClick(); Click(investigate, "btnOK"); }));
            });
            f.Run(() => f.Host.RunCellCommand("Investigate..."));
            Assert.Empty(f.Messages);
            // Account and Entity are not offered because the report already puts them on rows and
            // columns.
            Assert.Equal(new[] { "Time", "Scenario", "View", "Measures" }, offered);
            string investigation = f.Run(() => dFGlobals.XML.ActionXML[cFO.eActions.Investigate]);
            // The added dimension becomes row section 2, expanded by Scenario, in the
            // investigation's XML.
            Assert.Contains("<row id=\"2\"><cell action=\"Expand\" dimension=\"Scenario\"", investigation);
            Assert.Contains("<cv><member label=\"[Account].[Account].[Revenue]\"", investigation);   // the investigated cell's member
        }
    }
}
