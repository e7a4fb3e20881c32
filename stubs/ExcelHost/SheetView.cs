// Stand-in for Excel and the VSTO loader, not Excel: the grid of the active sheet with its sheet tabs.
// Shows each cell's Text (bold/italic, colours, alignment, hyperlinks drawn), writes edits through the
// stand-in Range API and raises the Application's sheet events the way Excel's UI does.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Excel = Microsoft.Office.Interop.Excel;

namespace ExcelHost
{
    public sealed class SheetView : UserControl
    {
        /// <summary>
        /// The grid never goes past 5000 rows and 256 columns, far fewer than an Excel sheet holds.
        /// Cells beyond those bounds are neither shown nor editable here.
        /// </summary>
        const int MinRows = 60, MinCols = 26, MaxRows = 5000, MaxCols = 256;
        readonly Host host;
        readonly Dictionary<string, DataGridViewCellStyle> styles = new Dictionary<string, DataGridViewCellStyle>();
        readonly Dictionary<FontStyle, Font> fonts = new Dictionary<FontStyle, Font>();
        readonly HashSet<(int, int)> links = new HashSet<(int, int)>();
        readonly Label bookLabel = new Label { Name = "bookName", ForeColor = Color.DimGray, AutoSize = true, Margin = new Padding(4, 6, 8, 0) };
        Excel.Worksheet shown;
        string tabsKey, editFormula, editShown;
        (int r1, int c1, int r2, int c2) selection;
        bool loading;
        ContextMenuStrip cellMenu;

        public DataGridView Grid { get; }
        public FlowLayoutPanel SheetTabs { get; }

        public SheetView(Host host)
        {
            this.host = host;
            Name = "sheetView";
            // Column widths can be dragged in this grid, but a drag is never written back to the
            // sheet's ColumnWidth. In Excel, resizing a column changes ColumnWidth.
            Grid = new DataGridView
            {
                Name = "grid", Dock = DockStyle.Fill, BackgroundColor = Color.White, GridColor = Color.Gainsboro,
                AllowUserToAddRows = false, AllowUserToDeleteRows = false, AllowUserToResizeRows = false, AllowUserToOrderColumns = false,
                SelectionMode = DataGridViewSelectionMode.CellSelect, EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2,
                RowHeadersWidth = 56, ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing,
                RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing,
            };
            Grid.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            SheetTabs = new FlowLayoutPanel { Name = "sheetTabs", Dock = DockStyle.Bottom, Height = 28, WrapContents = false, BackColor = SystemColors.Control };
            Controls.Add(Grid);
            Controls.Add(SheetTabs);
            Grid.CellBeginEdit += OnBeginEdit;
            Grid.CellEndEdit += OnEndEdit;
            Grid.SelectionChanged += OnSelectionChanged;
            Grid.CellMouseDown += OnCellMouseDown;
            Grid.CellClick += OnCellClick;
            Grid.KeyDown += OnKeyDown;
        }

        public static string ColumnName(int c)
        {
            string s = "";
            for (; c > 0; c = (c - 1) / 26) s = (char)('A' + (c - 1) % 26) + s;
            return s;
        }

        static string Address((int r1, int c1, int r2, int c2) a) =>
            ColumnName(a.c1) + a.r1 + (a.r1 == a.r2 && a.c1 == a.c2 ? "" : ":" + ColumnName(a.c2) + a.r2);

        static (int, int, int, int) Extent(Excel.Range r) => (r.Row, r.Column, r.Row + r.Rows.Count - 1, r.Column + r.Columns.Count - 1);

        // The window's timer: redraw when the active workbook or sheet, or the sheet list, changed behind our back.
        public void Poll()
        {
            if (host.ActiveSheet != shown || TabsKey() != tabsKey) RefreshSheet();
        }

        string TabsKey()
        {
            var wb = host.Application.ActiveWorkbook;
            if (wb == null) return "";
            return wb.Name + "|" + host.ActiveSheet?.Name + "|" + string.Join("\u0001", wb.Worksheets.Cast<Excel.Worksheet>()
                .Where(s => s.Visible == Excel.XlSheetVisibility.xlSheetVisible).Select(s => s.Name));
        }

        public void RefreshSheet()
        {
            if (Grid.IsCurrentCellInEditMode) return;   // redrawn when the edit ends
            loading = true;
            try
            {
                var ws = host.ActiveSheet;
                if (ws != shown) selection = default;
                shown = ws;
                RefreshTabs();
                if (ws == null) { Grid.CurrentCell = null; Grid.RowCount = 0; Grid.Columns.Clear(); return; }
                Excel.Range used = ws.UsedRange;
                var u = Extent(used);
                int rows = Math.Min(MaxRows, Math.Max(MinRows, u.Item3 + 5)), cols = Math.Min(MaxCols, Math.Max(MinCols, u.Item4 + 2));
                while (Grid.Columns.Count > cols) Grid.Columns.RemoveAt(Grid.Columns.Count - 1);
                while (Grid.Columns.Count < cols)
                {
                    string name = ColumnName(Grid.Columns.Count + 1);
                    Grid.Columns.Add(new DataGridViewTextBoxColumn { Name = name, HeaderText = name, SortMode = DataGridViewColumnSortMode.NotSortable });
                }
                if (Grid.RowCount != rows) Grid.RowCount = rows;
                for (int c = 1; c <= cols; c++)
                {
                    Excel.Range column = ws.Columns[c];
                    var gc = Grid.Columns[c - 1];
                    int width = (int)Math.Round(Convert.ToDouble(column.ColumnWidth) * 7 + 5);
                    if (gc.Width != width) gc.Width = Math.Max(2, width);
                    bool visible = !Convert.ToBoolean(column.Hidden);
                    if (gc.Visible != visible) TrySet(() => gc.Visible = visible);
                }
                for (int r = 1; r <= rows; r++)
                {
                    var row = Grid.Rows[r - 1];
                    if (!Equals(row.HeaderCell.Value, r.ToString())) row.HeaderCell.Value = r.ToString();
                    Excel.Range sheetRow = ws.Rows[r];
                    int height = Math.Max(3, (int)Math.Round(Convert.ToDouble(sheetRow.RowHeight) * 96 / 72));
                    if (row.Height != height) row.Height = height;
                    bool visible = !Convert.ToBoolean(sheetRow.Hidden);
                    if (row.Visible != visible) TrySet(() => row.Visible = visible);
                }
                links.Clear();
                foreach (Excel.Hyperlink h in ws.Hyperlinks)
                {
                    var a = Extent(h.Range);
                    for (int r = a.Item1; r <= Math.Min(a.Item3, rows); r++)
                        for (int c = a.Item2; c <= Math.Min(a.Item4, cols); c++) links.Add((r, c));
                }
                for (int r = 1; r <= rows; r++)
                    for (int c = 1; c <= cols; c++)
                    {
                        bool inUsed = r >= u.Item1 && r <= u.Item3 && c >= u.Item2 && c <= u.Item4;
                        ShowCell(Grid[c - 1, r - 1], inUsed ? (Excel.Range)ws.Cells[r, c] : null, links.Contains((r, c)));
                    }
                SyncSelection();
            }
            finally { loading = false; }
        }

        static void TrySet(Action set) { try { set(); } catch (InvalidOperationException) { } }

        // A cell's Text with the formats that are cheap to draw: bold, italic, underline, font and fill colour, alignment.
        void ShowCell(DataGridViewCell gc, Excel.Range cell, bool link)
        {
            string text = cell == null ? "" : (string)cell.Text;
            if (!Equals(gc.Value ?? "", text)) gc.Value = text;
            string key = "";
            // Only the formats below are read. Font name and size, borders, wrapping, merged cells
            // and conditional formats are not drawn here, although Excel shows all of them.
            if (cell != null)
            {
                var font = cell.Font;
                var fs = (Equals(font.Bold, true) ? FontStyle.Bold : 0) | (Equals(font.Italic, true) ? FontStyle.Italic : 0)
                         | (link || Convert.ToInt32(font.Underline ?? -4142) > 0 ? FontStyle.Underline : 0);
                object fill = cell.Interior.Color, fore = font.Color;
                object value = cell.Value;
                int align = Convert.ToInt32(cell.HorizontalAlignment ?? 1);
                // Under General alignment, booleans are centred and numbers and dates
                // right-aligned, as in Excel. Error values, which come back through interop as
                // Int32, fall to the left here, while Excel centres them.
                string a = align == -4108 || align == 7 ? "C" : align == -4152 ? "R" : align == -4131 ? "L"
                         : value is double || value is DateTime ? "R" : value is bool ? "C" : "L";
                key = (int)fs + "|" + (fill is double f && f != 16777215 ? ((long)f).ToString() : "") + "|" + (link ? "link" : fore is double g && g != 0 ? ((long)g).ToString() : "") + "|" + a;
            }
            var style = StyleFor(key.Length > 0 ? key : "0|||L");
            if (!gc.HasStyle || gc.Style != style) gc.Style = style;
        }

        DataGridViewCellStyle StyleFor(string key)
        {
            if (styles.TryGetValue(key, out var style)) return style;
            var p = key.Split('|');
            var fs = (FontStyle)int.Parse(p[0]);
            style = new DataGridViewCellStyle();
            if (fs != FontStyle.Regular) style.Font = FontOf(fs);
            if (p[1].Length > 0) style.BackColor = ExcelColor(long.Parse(p[1]));
            if (p[2].Length > 0) style.ForeColor = p[2] == "link" ? Color.Blue : ExcelColor(long.Parse(p[2]));
            style.Alignment = p[3] == "C" ? DataGridViewContentAlignment.MiddleCenter : p[3] == "R" ? DataGridViewContentAlignment.MiddleRight : DataGridViewContentAlignment.MiddleLeft;
            return styles[key] = style;
        }

        Font FontOf(FontStyle fs)
        {
            if (!fonts.TryGetValue(fs, out var font)) fonts[fs] = font = new Font(Grid.Font, fs);
            return font;
        }

        static Color ExcelColor(long i) => Color.FromArgb((int)(i & 0xFF), (int)((i >> 8) & 0xFF), (int)((i >> 16) & 0xFF));

        void RefreshTabs()
        {
            string key = TabsKey();
            if (key == tabsKey) return;
            tabsKey = key;
            var wb = host.Application.ActiveWorkbook;
            foreach (var old in SheetTabs.Controls.Cast<Control>().Where(c => c != bookLabel).ToList()) old.Dispose();
            SheetTabs.Controls.Clear();
            bookLabel.Text = wb?.Name ?? "(no workbook)";
            SheetTabs.Controls.Add(bookLabel);
            if (wb == null) return;
            foreach (Excel.Worksheet ws in wb.Worksheets)
            {
                if (ws.Visible != Excel.XlSheetVisibility.xlSheetVisible) continue;
                bool active = ws == shown;
                var tab = new Button { Name = "sheetTab_" + ws.Name, Text = ws.Name, AutoSize = true, FlatStyle = FlatStyle.Flat, UseMnemonic = false,
                                       BackColor = active ? Color.White : SystemColors.Control, Margin = new Padding(0, 0, 1, 0), Height = 24 };
                tab.FlatAppearance.BorderColor = Color.Silver;
                if (active) tab.Font = FontOf(FontStyle.Bold);
                tab.Click += (s, e) => host.UiAction(ws.Activate);
                SheetTabs.Controls.Add(tab);
            }
        }

        // Shows the sheet's selection and active cell (the add-in may have selected something).
        void SyncSelection()
        {
            if (shown == null) return;
            Excel.Range sel = shown.Application.Selection as Excel.Range, active = shown.Application.ActiveCell;
            if (sel == null || active == null || sel.Worksheet != shown) return;
            var want = Extent(sel);
            selection = want;
            if (!Grid.IsHandleCreated) return;
            var cells = Grid.SelectedCells.Cast<DataGridViewCell>().ToList();
            if (cells.Count > 0 && (cells.Min(c => c.RowIndex) + 1, cells.Min(c => c.ColumnIndex) + 1, cells.Max(c => c.RowIndex) + 1, cells.Max(c => c.ColumnIndex) + 1) == want) return;
            TrySet(() =>
            {
                if (active.Row <= Grid.RowCount && active.Column <= Grid.ColumnCount) Grid.CurrentCell = Grid[active.Column - 1, active.Row - 1];
                Grid.ClearSelection();
                for (int r = want.Item1; r <= Math.Min(want.Item3, Grid.RowCount); r++)
                    for (int c = want.Item2; c <= Math.Min(want.Item4, Grid.ColumnCount); c++) Grid[c - 1, r - 1].Selected = true;
            });
        }

        // ---- user actions ----
        void OnSelectionChanged(object sender, EventArgs e)
        {
            if (loading || shown == null) return;
            var cells = Grid.SelectedCells.Cast<DataGridViewCell>().ToList();
            if (cells.Count == 0) return;
            var now = (cells.Min(c => c.RowIndex) + 1, cells.Min(c => c.ColumnIndex) + 1, cells.Max(c => c.RowIndex) + 1, cells.Max(c => c.ColumnIndex) + 1);
            if (now == selection) return;
            selection = now;
            var ws = shown;
            host.UiAction(() => host.Application.RaiseSheetSelectionChange(ws, ws.get_Range(Address(now))), false);
        }

        // Edit mode shows what was typed (a formula), as Excel's formula bar does.
        void OnBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            Excel.Range cell = shown.Cells[e.RowIndex + 1, e.ColumnIndex + 1];
            editFormula = (string)cell.Formula;
            editShown = Convert.ToString(Grid[e.ColumnIndex, e.RowIndex].Value) ?? "";
            if (editFormula != editShown) { loading = true; Grid[e.ColumnIndex, e.RowIndex].Value = editFormula; loading = false; }
        }

        void OnEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            string text = Convert.ToString(Grid[e.ColumnIndex, e.RowIndex].Value) ?? "";
            var ws = shown;
            Excel.Range cell = ws.Cells[e.RowIndex + 1, e.ColumnIndex + 1];
            // An edit that leaves the text equal to the formula or to the shown value writes
            // nothing here. In Excel, confirming an edited cell re-enters it and raises
            // SheetChange even when nothing changed.
            host.UiAction(() => { if (text != editFormula && text != editShown) host.SetCellInput(ws, cell, text); });
        }

        // Delete clears the selected cells' contents (SheetChange).
        void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Delete || shown == null || Grid.IsCurrentCellInEditMode || selection.r1 == 0) return;
            var ws = shown;
            Excel.Range target = ws.get_Range(Address(selection));
            host.UiAction(() => { target.ClearContents(); host.Application.RaiseSheetChange(ws, target); });
            e.Handled = true;
        }

        void OnCellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0 || shown == null || !links.Contains((e.RowIndex + 1, e.ColumnIndex + 1))) return;
            var ws = shown;
            host.UiAction(() => host.FollowHyperlink(ws, e.RowIndex + 1, e.ColumnIndex + 1));
        }

        // Right-click: select the cell (unless inside the selection), SheetBeforeRightClick, then the Cell menu.
        void OnCellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right || e.RowIndex < 0 || e.ColumnIndex < 0 || shown == null) return;
            var cell = Grid[e.ColumnIndex, e.RowIndex];
            if (!cell.Selected) TrySet(() => { Grid.ClearSelection(); Grid.CurrentCell = cell; cell.Selected = true; });
            var ws = shown;
            var target = cell.Selected && selection.r1 > 0 ? selection : (e.RowIndex + 1, e.ColumnIndex + 1, e.RowIndex + 1, e.ColumnIndex + 1);
            IReadOnlyList<CommandBarControl> items = null;
            host.UiAction(() => items = host.BeforeRightClick(ws, ws.get_Range(Address(target))), false);
            if (items == null || items.Count == 0) return;
            cellMenu?.Dispose();
            cellMenu = new ContextMenuStrip { Name = "cellMenu" };
            AddCommands(cellMenu.Items, items);
            var cellRect = Grid.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);
            cellMenu.Show(Grid, new Point(cellRect.X + e.X, cellRect.Y + e.Y));
        }

        void AddCommands(ToolStripItemCollection into, IEnumerable<CommandBarControl> controls)
        {
            foreach (var c in controls)
            {
                if (c.BeginGroup && into.Count > 0) into.Add(new ToolStripSeparator());
                var item = new ToolStripMenuItem(c.Caption) { Name = string.IsNullOrEmpty(c.Tag) ? c.Caption : c.Tag, Enabled = c.Enabled };
                if (c is CommandBarPopup popup) AddCommands(item.DropDownItems, Host.VisibleControls(popup.Controls));
                else if (c is CommandBarButton button) item.Click += (s, e) => host.UiAction(() => button.Execute());
                into.Add(item);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) { cellMenu?.Dispose(); foreach (var f in fonts.Values) f.Dispose(); }
            base.Dispose(disposing);
        }
    }
}
