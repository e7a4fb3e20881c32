// Stand-in for the host (Excel), not the real Microsoft.Office.Interop.Excel API.
// Range: an address-based view over a worksheet's in-memory cell store, with the members the
// add-in calls (statically and late-bound through `dynamic`). Written from its call sites.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Excel
{
    // Range.Address can be read as a value and, as the add-in does on some call sites, invoked.
    public delegate string RangeAddress(object RowAbsolute = null, object ColumnAbsolute = null, XlReferenceStyle ReferenceStyle = XlReferenceStyle.xlA1, object External = null, object RelativeTo = null);

    // Indexed properties (Worksheet.Range[...], Range.Offset[...], Range.Resize[...], Colors[...]).
    public sealed class IndexedProperty<T>
    {
        readonly Func<object, object, T> get;
        internal IndexedProperty(Func<object, object, T> get) { this.get = get; }
        public T this[object Index1, object Index2 = null] => get(Index1, Index2);
    }

    public class Range : IEnumerable
    {
        internal enum Kind { Cells, Rows, Columns }
        internal readonly Worksheet Sheet;
        internal Area[] areas;
        internal readonly Kind kind;
        internal bool Deleted;   // all of its cells were deleted (a #REF! reference)

        internal Range(Worksheet sheet, Area[] areas, Kind kind = Kind.Cells)
        {
            Sheet = sheet; this.areas = (Area[])areas.Clone(); this.kind = kind;
            sheet.Track(this);
        }
        internal Range(Worksheet sheet, Area a, Kind kind = Kind.Cells) : this(sheet, new[] { a }, kind) { }

        Area A => areas[0];
        Range With(params Area[] a) => new Range(Sheet, a, kind);
        // A cell off the sheet (e.g. Cells[1, 0] of a range in column A) fails, as in Excel.
        Range CellAt(int r, int c) => r < 1 || c < 1 || r > Ref.MaxRows || c > Ref.MaxCols ? throw Worksheet.Fail("Item") : new Range(Sheet, new Area(r, c, r, c));
        static int Int(object o) => Convert.ToInt32(o, CultureInfo.InvariantCulture);
        internal bool IsSingleCell => areas.Length == 1 && A.R1 == A.R2 && A.C1 == A.C2;

        internal Application Application => Sheet.Application;
        public Worksheet Worksheet => Sheet;
        public int Row => A.R1;
        public int Column => A.C1;
        /// <summary>
        /// This stub caps the cell count at int.MaxValue. Excel's Range.Count raises an overflow
        /// error when a range holds more cells than an int can count, as a whole sheet does.
        /// </summary>
        public int Count => kind == Kind.Rows ? A.Rows : kind == Kind.Columns ? A.Cols : (int)Math.Min(int.MaxValue, areas.Sum(a => a.Size));
        public Range Cells => new Range(Sheet, areas, Kind.Cells);
        public Range Rows => new Range(Sheet, areas, Kind.Rows);
        public Range Columns => new Range(Sheet, areas, Kind.Columns);
        public Range EntireRow => new Range(Sheet, areas.Select(a => new Area(a.R1, 1, a.R2, Ref.MaxCols)).ToArray(), Kind.Rows);
        public Range EntireColumn => new Range(Sheet, areas.Select(a => new Area(1, a.C1, Ref.MaxRows, a.C2)).ToArray(), Kind.Columns);
        public Areas Areas => new Areas(this);

        public IndexedProperty<Range> Offset => new IndexedProperty<Range>((r, c) => get_Offset(r, c));
        public Range get_Offset(object RowOffset = null, object ColumnOffset = null)
        {
            int dr = Ref.IsMissing(RowOffset) ? 0 : Int(RowOffset), dc = Ref.IsMissing(ColumnOffset) ? 0 : Int(ColumnOffset);
            return With(areas.Select(a => new Area(a.R1 + dr, a.C1 + dc, a.R2 + dr, a.C2 + dc)).ToArray());
        }

        public IndexedProperty<Range> Resize => new IndexedProperty<Range>((r, c) => get_Resize(r, c));
        public Range get_Resize(object RowSize = null, object ColumnSize = null)
        {
            int rows = Ref.IsMissing(RowSize) ? A.Rows : Int(RowSize), cols = Ref.IsMissing(ColumnSize) ? A.Cols : Int(ColumnSize);
            return new Range(Sheet, new Area(A.R1, A.C1, A.R1 + rows - 1, A.C1 + cols - 1));
        }

        // Item: Cells[r, c] relative to the range, Cells[i] in row-major order, Rows[i], Columns[i] / Columns["B"].
        public dynamic this[object RowIndex, object ColumnIndex = null]
        {
            get => ItemAt(RowIndex, ColumnIndex);
            set => ItemAt(RowIndex, ColumnIndex).Value = value;
        }

        internal Range ItemAt(object ri, object ci)
        {
            var a = A;
            if (!Ref.IsMissing(ci))
            {
                int c = ci is string s ? Ref.ColIndex(s) : Int(ci);
                if (Ref.IsMissing(ri)) return new Range(Sheet, new Area(a.R1, a.C1 + c - 1, a.R2, a.C1 + c - 1), Kind.Columns);
                return CellAt(a.R1 + Int(ri) - 1, a.C1 + c - 1);
            }
            if (ri is string text)
            {
                if (kind == Kind.Columns && Regex.IsMatch(text, @"^[A-Za-z]{1,3}(:[A-Za-z]{1,3})?$"))
                {
                    var p = text.Split(':');
                    int c1 = Ref.ColIndex(p[0]), c2 = Ref.ColIndex(p[p.Length - 1]);
                    return new Range(Sheet, new Area(a.R1, a.C1 + c1 - 1, a.R2, a.C1 + c2 - 1), Kind.Columns);
                }
                var parsed = Ref.Parse(text) ?? throw Worksheet.Fail("Item");
                return new Range(Sheet, parsed.Areas.Select(x => new Area(x.R1 + a.R1 - 1, x.C1 + a.C1 - 1, x.R2 + a.R1 - 1, x.C2 + a.C1 - 1)).ToArray());
            }
            int i = Int(ri);
            switch (kind)
            {
                case Kind.Rows: return new Range(Sheet, new Area(a.R1 + i - 1, a.C1, a.R1 + i - 1, a.C2), Kind.Rows);
                case Kind.Columns: return new Range(Sheet, new Area(a.R1, a.C1 + i - 1, a.R2, a.C1 + i - 1), Kind.Columns);
                default: return CellAt(a.R1 + (i - 1) / a.Cols, a.C1 + (i - 1) % a.Cols);
            }
        }

        public IEnumerator GetEnumerator()
        {
            foreach (var a in areas)
            {
                if (kind == Kind.Rows) for (int r = a.R1; r <= a.R2; r++) yield return new Range(Sheet, new Area(r, a.C1, r, a.C2), Kind.Rows);
                else if (kind == Kind.Columns) for (int c = a.C1; c <= a.C2; c++) yield return new Range(Sheet, new Area(a.R1, c, a.R2, c), Kind.Columns);
                else foreach (var (r, c) in Positions(a)) yield return CellAt(r, c);
            }
        }

        // Cells of an area; very large areas (whole columns) are cut to the used part of the sheet, so
        // formats set on a whole column reach the cells in use only (the stand-in keeps no column styles).
        internal IEnumerable<(int r, int c)> Positions(Area a)
        {
            if (a.Size > 250000)
            {
                var used = Sheet.UsedArea();
                var cut = a.Intersect(used);
                if (cut == null) yield break;
                a = cut.Value;
            }
            for (int r = a.R1; r <= a.R2; r++)
                for (int c = a.C1; c <= a.C2; c++)
                    yield return (r, c);
        }

        internal IEnumerable<(int r, int c)> AllPositions() => areas.SelectMany(Positions);

        // Stored cells inside the range (no new cells are created).
        internal List<(int r, int c, Cell cell)> StoredCells()
        {
            if (areas.Sum(a => a.Size) <= Sheet.Store.Count)
                return areas.SelectMany(a => Enumerable.Range(a.R1, a.Rows).SelectMany(r => Enumerable.Range(a.C1, a.Cols).Select(c => (r, c, cell: Sheet.Get(r, c)))))
                    .Where(x => x.cell != null).ToList();
            return Sheet.Store.Select(kv => (r: (int)(kv.Key >> 20), c: (int)(kv.Key & 0xFFFFF), cell: kv.Value))
                .Where(x => areas.Any(a => a.Contains(x.r, x.c))).ToList();
        }

        // ---- values and formulas ----
        public dynamic Value { get => get_Value(); set => set_Value(null, value); }
        // COM late binding ignores case; the add-in writes `cell.value` on late-bound cells.
        public dynamic value { get => Value; set => Value = value; }
        public dynamic get_Value(object RangeValueDataType = null) => Read(c => c?.Value);
        public void set_Value(object RangeValueDataType = null, object value = null) => Write(value, (cell, v) => Sheet.SetInput(cell, v));
        public dynamic Value2
        {
            get => Read(c => c?.Value is DateTime d ? d.ToOADate() : c?.Value);
            set => Write((object)value, (cell, v) => Sheet.SetInput(cell, v));
        }
        public dynamic Formula
        {
            get => Read(c => c == null ? "" : c.Formula ?? (c.Value is double d ? d.ToString(CultureInfo.InvariantCulture) : Ref.FormatValue(c.Value, null)));
            set => Write((object)value, (cell, v) => Sheet.SetInput(cell, v, true));
        }
        public dynamic FormulaR1C1
        {
            get => ReadAt((r, c, cell) => cell?.Formula != null ? Ref.A1ToR1C1(cell.Formula, r, c) : cell == null ? "" : Ref.FormatValue(cell.Value, null));
            set => WriteAt((object)value, (r, c, cell, v) => Sheet.SetInput(cell, v is string s && s.StartsWith("=") ? Ref.R1C1ToA1(s, r, c) : v, true));
        }
        public dynamic HasFormula
        {
            get
            {
                return Ref.Common(AllPositions().Select(p => (object)(Sheet.Get(p.r, p.c)?.Formula != null)));
            }
        }
        public dynamic Text
        {
            get
            {
                return Ref.Common(AllPositions().Take(10000).Select(p => (object)Sheet.TextAt(p.r, p.c)));
            }
        }

        object Read(Func<Cell, object> pick) => ReadAt((r, c, cell) => pick(cell));
        object ReadAt(Func<int, int, Cell, object> pick)
        {
            var a = A;
            if (IsSingleCell) return pick(a.R1, a.C1, Sheet.Get(a.R1, a.C1));
            // Reading an area of more than 5,000,000 cells returns only its part inside the used
            // area here, or a 1 by 1 array when the two do not meet. Excel does not trim the
            // result to the used area.
            if (a.Size > 5000000) a = a.Intersect(Sheet.UsedArea()) ?? new Area(a.R1, a.C1, a.R1, a.C1);
            var arr = Array.CreateInstance(typeof(object), new[] { a.Rows, a.Cols }, new[] { 1, 1 });
            for (int r = a.R1; r <= a.R2; r++)
                for (int c = a.C1; c <= a.C2; c++)
                    arr.SetValue(pick(r, c, Sheet.Get(r, c)), r - a.R1 + 1, c - a.C1 + 1);
            return arr;
        }

        void Write(object value, Action<Cell, object> put) => WriteAt(value, (r, c, cell, v) => put(cell, v));
        void WriteAt(object value, Action<int, int, Cell, object> put)
        {
            if (value is Array arr && arr.Rank <= 2)
            {
                var a = A;
                // In this stub a one-dimensional array fills only the first row of the range, and
                // cells the array does not reach stay unchanged. Excel repeats a one-dimensional
                // array on every row and writes #N/A into cells beyond the array.
                int rows = arr.Rank == 2 ? arr.GetLength(0) : 1, cols = arr.Rank == 2 ? arr.GetLength(1) : arr.Length;
                for (int i = 0; i < Math.Min(rows, a.Rows); i++)
                    for (int j = 0; j < Math.Min(cols, a.Cols); j++)
                    {
                        object v = arr.Rank == 2 ? arr.GetValue(arr.GetLowerBound(0) + i, arr.GetLowerBound(1) + j) : arr.GetValue(arr.GetLowerBound(0) + j);
                        put(a.R1 + i, a.C1 + j, Sheet.Ensure(a.R1 + i, a.C1 + j), v);
                    }
            }
            else foreach (var (r, c) in AllPositions()) put(r, c, Sheet.Ensure(r, c), value);
            Sheet.Changed();
        }

        // ---- formats ----
        IEnumerable<Style> Styles() => AllPositions().Select(p => Sheet.Ensure(p.r, p.c).Style);
        IEnumerable<Style> ReadStyles() => AllPositions().Take(10000).Select(p => Sheet.StyleAt(p.r, p.c)).ToList();
        dynamic Common(Func<Style, object> pick) => Ref.Common(AllPositions().Take(10000).Select(p => pick(Sheet.StyleAt(p.r, p.c))));
        void SetStyle(Action<Style> set) { foreach (var s in Styles()) set(s); }

        public dynamic NumberFormat { get => Common(s => s.NumberFormat); set { object v = value; SetStyle(s => s.NumberFormat = v); } }
        public dynamic HorizontalAlignment { get => Common(s => s.HAlign); set { object v = value is Enum ? (int)value : value; SetStyle(s => s.HAlign = v); } }
        public dynamic WrapText { get => Common(s => s.WrapText); set { object v = value; SetStyle(s => s.WrapText = v); } }
        public dynamic Locked { get => Common(s => s.Locked); set { object v = value; SetStyle(s => s.Locked = v); } }
        public Font Font => new Font(ReadStyles, Styles);
        public Interior Interior => new Interior(ReadStyles, Styles);
        public Borders Borders => new Borders(this);

        internal IEnumerable<BorderData> EdgeTargets(int index)
        {
            foreach (var a in areas)
                foreach (var (r, c) in Positions(a))
                {
                    int edge = index;
                    if (index == 7 && c != a.C1 || index == 10 && c != a.C2 || index == 8 && r != a.R1 || index == 9 && r != a.R2) continue;
                    if (index == 11) { if (c == a.C2) continue; edge = 10; }
                    if (index == 12) { if (r == a.R2) continue; edge = 9; }
                    yield return Sheet.Ensure(r, c).Style.Border(edge);
                }
        }
        internal BorderData EdgeReader(int index) => Sheet.StyleAt(A.R1, A.C1).Borders[index == 11 ? 10 : index == 12 ? 9 : index] ?? new BorderData();

        public dynamic Hidden
        {
            // Only the first 100,000 rows of the first area are checked here, and RowHeight and
            // AutoFit likewise stop after about 100,000 rows. Excel has no such row limit.
            get => kind == Kind.Columns || A.EntireCols ? Enumerable.Range(A.C1, A.Cols).All(Sheet.HiddenCols.Contains) : Enumerable.Range(A.R1, Math.Min(A.Rows, 100000)).All(Sheet.HiddenRows.Contains);
            set
            {
                bool hide = Convert.ToBoolean(value);
                foreach (var a in areas)
                {
                    var (set, from, to) = kind == Kind.Columns || a.EntireCols ? (Sheet.HiddenCols, a.C1, a.C2) : (Sheet.HiddenRows, a.R1, a.R2);
                    for (int i = from; i <= to; i++) { if (hide) set.Add(i); else set.Remove(i); }
                }
            }
        }
        public dynamic ColumnWidth
        {
            get => Ref.Common(Enumerable.Range(A.C1, A.Cols).Select(c => (object)Sheet.WidthOf(c)));
            set { double w = Convert.ToDouble(value); foreach (var a in areas) for (int c = a.C1; c <= a.C2; c++) Sheet.ColWidths[c] = w; }
        }
        public dynamic RowHeight
        {
            get => Ref.Common(Enumerable.Range(A.R1, Math.Min(A.Rows, 100000)).Select(r => (object)Sheet.HeightOf(r)));
            set { double h = Convert.ToDouble(value); foreach (var a in areas) for (int r = a.R1; r <= Math.Min(a.R2, a.R1 + 100000); r++) Sheet.RowHeights[r] = h; }
        }

        // Widths from the longest text of each column, heights from the line count of each row.
        public dynamic AutoFit()
        {
            // Sizes here come from counts of the displayed text, not from measuring the font as
            // Excel does. A column's width is its longest text length plus one, so "Total" gives
            // 6, and an empty column gives 8.43. A row's height is 15 points per line of its
            // tallest cell.
            bool rows = kind == Kind.Rows;
            var sizes = StoredCells().GroupBy(x => rows ? x.r : x.c)
                .ToDictionary(g => g.Key, g => g.Max(x => rows ? Sheet.TextAt(x.r, x.c).Split('\n').Length : Sheet.TextAt(x.r, x.c).Length));
            foreach (var a in areas)
                for (int i = rows ? a.R1 : a.C1; i <= (rows ? Math.Min(a.R2, a.R1 + 100000) : a.C2); i++)
                {
                    sizes.TryGetValue(i, out int n);
                    if (rows) Sheet.RowHeights[i] = 15 * Math.Max(1, n);
                    else Sheet.ColWidths[i] = n == 0 ? 8.43 : n + 1;
                }
            return true;
        }

        // ---- addresses and names ----
        public string get_Address(object RowAbsolute = null, object ColumnAbsolute = null, XlReferenceStyle ReferenceStyle = XlReferenceStyle.xlA1, object External = null, object RelativeTo = null)
        {
            bool absR = Ref.IsMissing(RowAbsolute) || Convert.ToBoolean(RowAbsolute), absC = Ref.IsMissing(ColumnAbsolute) || Convert.ToBoolean(ColumnAbsolute);
            var rel = RelativeTo as Range;
            string text = string.Join(",", areas.Select(a => ReferenceStyle == XlReferenceStyle.xlR1C1
                ? Ref.FormatR1C1(a, absR, absC, rel?.Row ?? 1, rel?.Column ?? 1)
                : Ref.FormatA1(a, absR, absC)));
            return !Ref.IsMissing(External) && Convert.ToBoolean(External) ? "[" + Sheet.Workbook.Name + "]" + Ref.QuoteSheet(Sheet.Name) + "!" + text : text;
        }

        // Equal addresses give equal delegates, so `a.Address == b.Address` compares addresses.
        public RangeAddress Address => Sheet.AddressKey(Sheet.Name + "!" + get_Address(), this);

        internal string RefersToText => "=" + Ref.QuoteSheet(Sheet.Name) + "!" + get_Address();

        public dynamic Name
        {
            get => Sheet.Workbook.Names.All().FirstOrDefault(n => n.Target is Range r && r.Sheet == Sheet && r.get_Address() == get_Address())
                   ?? throw Worksheet.Fail("Name");
            // Excel re-points a name local to this sheet when there is one, else the workbook's name.
            set => Sheet.Workbook.Names.Add((Sheet.Workbook.NameList.Any(n => n.Scope == Sheet && string.Equals(n.BareName, (string)value, StringComparison.OrdinalIgnoreCase)) ? Ref.QuoteSheet(Sheet.Name) + "!" : "") + (string)value, RefersToText);
        }

        /// <summary>
        /// This stub gives the single cell's value as text, or else the range's address. A real
        /// interop Range object gives its COM type name instead.
        /// </summary>
        public override string ToString() => IsSingleCell ? Ref.FormatValue(Sheet.Get(A.R1, A.C1)?.Value, null) : get_Address();

        // ---- search ----
        public Range Find(object What, object After = null, object LookIn = null, object LookAt = null, object SearchOrder = null,
            XlSearchDirection SearchDirection = XlSearchDirection.xlNext, object MatchCase = null, object MatchByte = null, object SearchFormat = null)
        {
            // Here a missing LookIn, LookAt or SearchOrder always means formulas, part match and
            // by rows. Excel instead reuses the settings of the previous search. MatchByte and
            // SearchFormat are ignored in this stub.
            string what = Convert.ToString(What, CultureInfo.CurrentCulture) ?? "";
            bool whole = !Ref.IsMissing(LookAt) && Convert.ToInt32(LookAt) == (int)XlLookAt.xlWhole;
            bool byCols = !Ref.IsMissing(SearchOrder) && Convert.ToInt32(SearchOrder) == (int)XlSearchOrder.xlByColumns;
            bool inValues = !Ref.IsMissing(LookIn) && Convert.ToInt32(LookIn) == -4163;   // xlValues; default xlFormulas
            var options = Ref.IsMissing(MatchCase) || !Convert.ToBoolean(MatchCase) ? RegexOptions.IgnoreCase : RegexOptions.None;
            string pattern = Regex.Escape(what).Replace(@"\*", ".*").Replace(@"\?", ".");
            var rx = new Regex(whole ? "^" + pattern + "$" : pattern, options | RegexOptions.Singleline);
            Func<int, int, long> key = (r, c) => byCols ? ((long)c << 21) | (uint)r : ((long)r << 15) | (uint)c;
            var hits = StoredCells().Where(x => !x.cell.IsEmpty && rx.IsMatch(inValues || x.cell.Formula == null ? Sheet.TextAt(x.r, x.c) : x.cell.Formula))
                .OrderBy(x => key(x.r, x.c)).ToList();
            if (hits.Count == 0) return null;
            var after = After as Range ?? CellAt(A.R1, A.C1);
            long start = key(after.Row, after.Column);
            var hit = SearchDirection == XlSearchDirection.xlPrevious
                ? (hits.LastOrDefault(x => key(x.r, x.c) < start).cell != null ? hits.Last(x => key(x.r, x.c) < start) : hits.Last())
                : (hits.FirstOrDefault(x => key(x.r, x.c) > start).cell != null ? hits.First(x => key(x.r, x.c) > start) : hits.First());
            return CellAt(hit.r, hit.c);
        }

        /// <summary>
        /// Type and Value are ignored here, so every call returns the stored non-formula values, as
        /// xlCellTypeConstants does in Excel without a Value filter. Excel also filters those by
        /// Value and handles the other cell types. The result's areas are runs of adjacent cells
        /// within one row.
        /// </summary>
        public Range SpecialCells(XlCellType Type, object Value = null)
        {
            var scope = IsSingleCell ? Sheet.UsedRange : this;   // as Excel: one cell means the used range
            var cells = scope.StoredCells().Where(x => x.cell.Value != null && x.cell.Formula == null).OrderBy(x => x.r).ThenBy(x => x.c).ToList();
            if (cells.Count == 0) throw new COMException("No cells were found.", unchecked((int)0x800A03EC));
            var runs = new List<Area>();
            foreach (var x in cells)
            {
                if (runs.Count > 0 && runs[runs.Count - 1].R1 == x.r && runs[runs.Count - 1].C2 == x.c - 1) { var last = runs[runs.Count - 1]; last.C2 = x.c; runs[runs.Count - 1] = last; }
                else runs.Add(new Area(x.r, x.c, x.r, x.c));
            }
            return new Range(Sheet, runs.ToArray());
        }

        // ---- structure: insert, delete, clear ----
        public dynamic Insert(object Shift = null, object CopyOrigin = null)
        {
            var a = A;
            bool down = Ref.IsMissing(Shift) ? !(kind == Kind.Columns || a.EntireCols) && (kind == Kind.Rows || a.EntireRows || a.Cols >= a.Rows) : Convert.ToInt32(Shift) == (int)XlInsertShiftDirection.xlShiftDown;
            var clip = Application.CutCopyMode != 0 ? Application.Clipboard : null;
            int rows = clip?.Rows ?? a.Rows, cols = clip?.Cols ?? a.Cols;
            if (clip != null && down && (a.EntireRows || clip.Cols == Ref.MaxCols)) cols = Ref.MaxCols;
            if (clip != null && !down && (a.EntireCols || clip.Rows == Ref.MaxRows)) rows = Ref.MaxRows;
            int c2 = Math.Min(Ref.MaxCols, a.C1 + cols - 1), r2 = Math.Min(Ref.MaxRows, a.R1 + rows - 1);
            if (down) Sheet.Shift(true, a.R1, rows, a.C1, c2);
            else Sheet.Shift(false, a.C1, cols, a.R1, r2);
            if (clip != null) Sheet.Paste(clip, new Area(a.R1, a.C1, r2, c2), XlPasteType.xlPasteAll);
            Sheet.Changed();
            return true;
        }

        public dynamic Delete(object Shift = null)
        {
            foreach (var a in areas.OrderByDescending(x => x.R1).ThenByDescending(x => x.C1).ToList())
            {
                bool up = Ref.IsMissing(Shift) ? !(kind == Kind.Columns || a.EntireCols) && (kind == Kind.Rows || a.EntireRows || a.Cols >= a.Rows) : Convert.ToInt32(Shift) == (int)XlDirection.xlUp;
                if (up) Sheet.Shift(true, a.R1, -a.Rows, a.C1, a.C2);
                else Sheet.Shift(false, a.C1, -a.Cols, a.R1, a.R2);
            }
            Sheet.Changed();
            return true;
        }

        public dynamic Clear() { foreach (var x in StoredCells()) Sheet.Store.Remove(Worksheet.Key(x.r, x.c)); Sheet.Changed(); return true; }
        public dynamic ClearContents() { foreach (var x in StoredCells()) { x.cell.Value = null; x.cell.Formula = null; } Sheet.Changed(); return true; }
        public dynamic ClearFormats() { foreach (var x in StoredCells()) x.cell.Style = new Style(); return true; }

        public dynamic Copy(object Destination = null)
        {
            var clip = new Clip { Row = A.R1, Col = A.C1, Rows = A.Rows, Cols = A.Cols };
            foreach (var x in StoredCells().Where(x => A.Contains(x.r, x.c)))
            {
                var copy = x.cell.Clone();
                if (copy.Formula != null) copy.Formula = Ref.A1ToR1C1(copy.Formula, x.r, x.c);   // pasted relative to the target
                clip.Cells.Add((x.r - A.R1, x.c - A.C1, copy));
            }
            if (Destination is Range dest) { dest.Sheet.Paste(clip, dest.A, XlPasteType.xlPasteAll); dest.Sheet.Changed(); }
            else { Application.Clipboard = clip; Application.CutCopyMode = XlCutCopyMode.xlCopy; }
            return true;
        }

        /// <summary>
        /// Operation, SkipBlanks and Transpose are ignored in this stub, while Excel applies them
        /// as it pastes.
        /// </summary>
        public dynamic PasteSpecial(XlPasteType Paste = XlPasteType.xlPasteAll, XlPasteSpecialOperation Operation = XlPasteSpecialOperation.xlPasteSpecialOperationNone, object SkipBlanks = null, object Transpose = null)
        {
            var clip = Application.Clipboard ?? throw Worksheet.Fail("PasteSpecial");
            Sheet.Paste(clip, A, Paste);
            Sheet.Changed();
            return true;
        }

        /// <summary>
        /// Only Key1 and Order1 are used here, and only the rows of the first area are moved. Key2,
        /// Key3, their orders, MatchCase, OrderCustom, Orientation and the data options are
        /// ignored, whereas Excel sorts by up to three keys and honours these options.
        /// </summary>
        public dynamic Sort(object Key1 = null, XlSortOrder Order1 = XlSortOrder.xlAscending, object Key2 = null, object Type = null, XlSortOrder Order2 = XlSortOrder.xlAscending,
            object Key3 = null, XlSortOrder Order3 = XlSortOrder.xlAscending, XlYesNoGuess Header = XlYesNoGuess.xlNo, object OrderCustom = null, object MatchCase = null,
            XlSortOrientation Orientation = XlSortOrientation.xlSortColumns, XlSortMethod SortMethod = XlSortMethod.xlPinYin,
            XlSortDataOption DataOption1 = XlSortDataOption.xlSortNormal, XlSortDataOption DataOption2 = XlSortDataOption.xlSortNormal, XlSortDataOption DataOption3 = XlSortDataOption.xlSortNormal)
        {
            var a = A;
            int first = Header == XlYesNoGuess.xlYes ? a.R1 + 1 : a.R1;
            int keyCol = Key1 is Range k ? k.Column : Key1 is string s ? Sheet.get_Range(s).Column : a.C1;
            if (keyCol < a.C1 || keyCol > a.C2) throw Worksheet.Fail("Sort");
            var rows = Enumerable.Range(first, Math.Max(0, a.R2 - first + 1))
                .Select(r => (r, cells: Enumerable.Range(a.C1, a.Cols).Select(c => Sheet.Get(r, c)).ToArray())).ToList();
            int sign = Order1 == XlSortOrder.xlDescending ? -1 : 1;
            var sorted = rows.OrderBy(x => x.cells[keyCol - a.C1]?.Value, Comparer<object>.Create((p, q) =>
                p == null ? (q == null ? 0 : 1) : q == null ? -1 : sign * CompareValues(p, q))).ToList();
            for (int i = 0; i < sorted.Count; i++)
                for (int j = 0; j < a.Cols; j++)
                {
                    long key = Worksheet.Key(first + i, a.C1 + j);
                    Sheet.Store.Remove(key);
                    if (sorted[i].cells[j] != null) Sheet.Store[key] = sorted[i].cells[j];
                }
            Sheet.Changed();
            return true;
        }

        static int Rank(object v) => v is double || v is DateTime ? 0 : v is string ? 1 : 2;
        internal static int CompareValues(object p, object q)
        {
            int rp = Rank(p), rq = Rank(q);
            if (rp != rq) return rp.CompareTo(rq);
            if (rp == 0) return Convert.ToDouble(p is DateTime d1 ? d1.ToOADate() : p).CompareTo(Convert.ToDouble(q is DateTime d2 ? d2.ToOADate() : q));
            return string.Compare(Convert.ToString(p), Convert.ToString(q), StringComparison.CurrentCultureIgnoreCase);
        }

        public void Dirty() => Sheet.Recalculate(this);
        public dynamic UnMerge() => true;   // the stand-in has no merged cells, so there is nothing to split

        public dynamic Select()
        {
            Sheet.Activate();
            Sheet.SelectRange(this, IsSingleCell || Sheet.ActiveCellRange == null || !Contains(Sheet.ActiveCellRange) ? CellAt(A.R1, A.C1) : Sheet.ActiveCellRange);
            return true;
        }

        public dynamic Activate()
        {
            Sheet.Activate();
            var sel = Sheet.SelectionRange;
            if (sel != null && sel.Contains(this) && IsSingleCell) Sheet.SelectRange(sel, this);
            else Sheet.SelectRange(this, CellAt(A.R1, A.C1));
            return true;
        }

        internal bool Contains(Range other) => other.Sheet == Sheet && other.areas.All(o => areas.Any(a => a.Contains(o.R1, o.C1) && a.Contains(o.R2, o.C2)));
        internal bool Intersects(Range other) => other.Sheet == Sheet && other.areas.Any(o => areas.Any(a => a.Intersect(o) != null));

        public FormatConditions FormatConditions => new FormatConditions(this);
        public Hyperlinks Hyperlinks => new Hyperlinks(Sheet, this);

        /// <summary>
        /// VisibleDropDown is ignored in this stub, while Excel uses it to show or hide the filter
        /// arrow of the field.
        /// </summary>
        public dynamic AutoFilter(object Field = null, object Criteria1 = null, XlAutoFilterOperator Operator = XlAutoFilterOperator.xlAnd, object Criteria2 = null, object VisibleDropDown = null)
        {
            if (Ref.IsMissing(Field))
            {
                if (Sheet.Filter != null) { Sheet.Filter.ShowAllData(); Sheet.Filter = null; }
                else Sheet.Filter = new AutoFilter(IsSingleCell ? Sheet.UsedRange : this);
                return true;
            }
            if (Sheet.Filter == null) Sheet.Filter = new AutoFilter(IsSingleCell ? Sheet.UsedRange : this);
            Sheet.Filter.Set(Int(Field), Criteria1, Operator, Criteria2);
            return true;
        }
    }

    public sealed class Areas
    {
        readonly Range range;
        internal Areas(Range range) { this.range = range; }
        public int Count => range.areas.Length;
        public Range this[int Index] => new Range(range.Sheet, range.areas[Index - 1]);
    }

    public sealed class Font
    {
        readonly Func<IEnumerable<Style>> read, write;
        internal Font(Func<IEnumerable<Style>> read, Func<IEnumerable<Style>> write) { this.read = read; this.write = write; }
        dynamic Get(Func<Style, object> pick) => Ref.Common(read().Select(pick));
        void Set(Action<Style> a) { foreach (var s in write()) a(s); }
        public dynamic Bold { get => Get(s => s.Bold); set { object v = value; Set(s => s.Bold = v); } }
        public dynamic Italic { get => Get(s => s.Italic); set { object v = value; Set(s => s.Italic = v); } }
        public dynamic Underline { get => Get(s => s.Underline); set { object v = value is Enum ? (int)value : value; Set(s => s.Underline = v); } }
        public dynamic Strikethrough { get => Get(s => s.Strikethrough); set { object v = value; Set(s => s.Strikethrough = v); } }
        public dynamic TintAndShade { get => Get(s => s.TintAndShade); set { object v = value; Set(s => s.TintAndShade = v); } }
        public dynamic Name { get => Get(s => s.FontName); set { object v = value; Set(s => s.FontName = v); } }
        public dynamic Size { get => Get(s => s.FontSize); set { object v = value; Set(s => s.FontSize = v); } }
        public dynamic Color
        {
            get => Get(s => s.FontColor);
            set { object v = value is DBNull ? value : Convert.ToDouble(value); Set(s => { s.FontColor = v; s.FontColorIndex = null; }); }
        }
        public dynamic ColorIndex
        {
            get => Get(s => s.FontColorIndex ?? (s.FontColor is DBNull || s.FontColor == null ? s.FontColor : Ref.NearestIndex(s.FontColor)));
            set
            {
                if (value is DBNull) return;
                int i = Convert.ToInt32(value);
                bool inPalette = i >= 1 && i <= 56;
                Set(s => { s.FontColorIndex = inPalette ? (object)i : null; s.FontColor = inPalette ? Ref.PaletteColor(i) : 0d; });
            }
        }
    }

    // Interior: no fill reads as Color 16777215 / ColorIndex xlColorIndexNone (-4142).
    public sealed class Interior
    {
        readonly Func<IEnumerable<Style>> read, write;
        internal Interior(Func<IEnumerable<Style>> read, Func<IEnumerable<Style>> write) { this.read = read; this.write = write; }
        public dynamic Color
        {
            get => Ref.Common(read().Select(s => s.InteriorColor ?? 16777215d));
            set { object v = value is DBNull ? value : Convert.ToDouble(value); foreach (var s in write()) s.InteriorColor = v; }
        }
        public dynamic ColorIndex
        {
            get => Ref.Common(read().Select(s => s.InteriorColor == null ? -4142 : s.InteriorColor is DBNull ? s.InteriorColor : Ref.NearestIndex(s.InteriorColor)));
            set
            {
                if (value is DBNull) return;
                int i = Convert.ToInt32(value);
                object v = i >= 1 && i <= 56 ? Ref.PaletteColor(i) : null;
                foreach (var s in write()) s.InteriorColor = v;
            }
        }
    }

    public sealed class Border
    {
        readonly Func<BorderData> read; readonly Func<IEnumerable<BorderData>> write;
        internal Border(Func<BorderData> read, Func<IEnumerable<BorderData>> write) { this.read = read; this.write = write; }
        public dynamic LineStyle { get => read().LineStyle; set { object v = value is Enum ? (int)value : value; foreach (var b in write()) b.LineStyle = v; } }
        public dynamic Color { get => read().Color; set { object v = Convert.ToDouble(value); foreach (var b in write()) b.Color = v; } }
        public dynamic Weight { get => read().Weight; set { object v = value is Enum ? (int)value : value; foreach (var b in write()) b.Weight = v; } }
        public dynamic ColorIndex { get => read().Color is DBNull ? read().Color : Ref.NearestIndex(read().Color); set { if (!(value is DBNull)) Color = Ref.PaletteColor(value); } }
    }

    // Borders of a range (edges apply to the outer cells, inside borders to the inner edges) or of a format condition.
    public sealed class Borders
    {
        static readonly int[] Edges = { 7, 8, 9, 10 };
        readonly Func<int, BorderData> read; readonly Func<int, IEnumerable<BorderData>> write;
        internal Borders(Range r) { read = r.EdgeReader; write = r.EdgeTargets; }
        internal Borders(Style s) { read = i => s.Border(i); write = i => new[] { s.Border(i) }; }
        public Border this[XlBordersIndex Index] => new Border(() => read((int)Index), () => write((int)Index));
        dynamic Common(Func<BorderData, object> pick) => Ref.Common(Edges.Select(i => pick(read(i))));
        void SetAll(Action<BorderData> set) { foreach (int i in Edges) foreach (var b in write(i)) set(b); }
        public dynamic LineStyle { get => Common(b => b.LineStyle); set { object v = value is Enum ? (int)value : value; SetAll(b => b.LineStyle = v); } }
        public dynamic Color { get => Common(b => b.Color); set { object v = Convert.ToDouble(value); SetAll(b => b.Color = v); } }
        public dynamic Weight { get => Common(b => b.Weight); set { object v = value is Enum ? (int)value : value; SetAll(b => b.Weight = v); } }
        public dynamic ColorIndex
        {
            get { var c = Common(b => b.Color); return c is DBNull ? c : Ref.NearestIndex(c); }
            set { if (!(value is DBNull)) Color = Ref.PaletteColor(value); }
        }
    }

    // Conditional formats are kept per sheet; Range.FormatConditions shows those applying to the range.
    public sealed class FormatCondition
    {
        internal readonly Worksheet Sheet;
        internal Style Style = new Style { Bold = DBNull.Value, Italic = DBNull.Value, Underline = DBNull.Value, Strikethrough = DBNull.Value,
            TintAndShade = DBNull.Value, FontColor = DBNull.Value, InteriorColor = DBNull.Value, NumberFormat = DBNull.Value };
        string formula1, formula2;
        internal FormatCondition(Worksheet sheet, Range appliesTo, int type, object op, object f1, object f2)
        {
            Sheet = sheet; AppliesTo = appliesTo; Type = type;
            Operator = Ref.IsMissing(op) ? 0 : Convert.ToInt32(op);
            formula1 = Ref.IsMissing(f1) ? null : Convert.ToString(f1, CultureInfo.InvariantCulture);
            formula2 = Ref.IsMissing(f2) ? null : Convert.ToString(f2, CultureInfo.InvariantCulture);
        }
        static string AsFormula(string f) => f == null ? null : f.StartsWith("=") ? f : "=" + f;
        public int Type { get; }
        public int Operator { get; }
        public string Formula1 => AsFormula(formula1);
        public string Formula2 => AsFormula(formula2);
        public Range AppliesTo { get; private set; }
        public bool StopIfTrue { get; set; }
        public int Priority
        {
            get => Sheet.Conditions.IndexOf(this) + 1;
            set { Sheet.Conditions.Remove(this); Sheet.Conditions.Insert(Math.Max(0, Math.Min(Sheet.Conditions.Count, value - 1)), this); }
        }
        public dynamic NumberFormat { get => Style.NumberFormat; set => Style.NumberFormat = value; }
        public Font Font => new Font(() => new[] { Style }, () => new[] { Style });
        public Interior Interior => new Interior(() => new[] { Style }, () => new[] { Style });
        public Borders Borders => new Borders(Style);
        public void Delete() => Sheet.Conditions.Remove(this);
        public void ModifyAppliesToRange(Range Range) => AppliesTo = Range;
    }

    public sealed class FormatConditions
    {
        readonly Range range;
        internal FormatConditions(Range range) { this.range = range; }
        List<FormatCondition> List => range.Sheet.Conditions.Where(fc => fc.AppliesTo.Intersects(range)).ToList();
        public int Count => List.Count;
        public FormatCondition Item(object Index) => List[Convert.ToInt32(Index) - 1];
        [System.Runtime.CompilerServices.IndexerName("Index")]
        public FormatCondition this[object Index] => Item(Index);
        public dynamic Add(XlFormatConditionType Type, object Operator = null, object Formula1 = null, object Formula2 = null, object String = null,
            object TextOperator = null, object DateOperator = null, object ScopeType = null)
        {
            var fc = new FormatCondition(range.Sheet, new Range(range.Sheet, range.areas), (int)Type, Operator, Formula1, Formula2);
            range.Sheet.Conditions.Add(fc);
            return fc;
        }
    }
}
