// Stand-in for the host (Excel), not the real Microsoft.Office.Interop.Excel API.
// Worksheets with their in-memory cell store, names, hyperlinks, auto-filter and page setup.
// Written from the add-in's call sites (static and late-bound through `dynamic`).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using RangeKind = Microsoft.Office.Interop.Excel.Range.Kind;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Holds each sheet's cells in a dictionary keyed by (row &lt;&lt; 20) | column, with an entry
    /// made by Ensure when a cell is written. Alongside the cells it keeps column widths, row
    /// heights, hidden rows and columns, conditional formats, hyperlinks and an auto-filter. Typed
    /// input goes through SetInput, and formula values come from EvalSimple, Arithmetic and
    /// registered worksheet functions during Recalculate. Inserting or deleting rows or columns
    /// through Shift rekeys cells, rewrites formula references on every sheet of the workbook, and
    /// moves or deletes each tracked live Range. Defined names, hyperlinks and the auto-filter,
    /// which hides failing rows, are plain in-memory objects.
    /// </summary>
    public class _Worksheet
    {
        internal Workbook Workbook;
        string name;
        internal Dictionary<long, Cell> Store = new Dictionary<long, Cell>();
        internal readonly Dictionary<int, double> ColWidths = new Dictionary<int, double>(), RowHeights = new Dictionary<int, double>();
        internal readonly HashSet<int> HiddenRows = new HashSet<int>(), HiddenCols = new HashSet<int>();
        internal readonly List<FormatCondition> Conditions = new List<FormatCondition>();
        internal readonly List<Hyperlink> Links = new List<Hyperlink>();
        internal AutoFilter Filter;
        internal Range SelectionRange, ActiveCellRange;
        internal string Password;
        readonly List<WeakReference<Range>> live = new List<WeakReference<Range>>();
        int pruneAt = 1024;
        readonly Dictionary<string, RangeAddress> addressKeys = new Dictionary<string, RangeAddress>();
        static readonly Style DefaultStyle = new Style();

        internal _Worksheet(Workbook book, string name) { Workbook = book; this.name = name; }

        internal static COMException Fail(string member) => new COMException(member + " failed (stand-in).", unchecked((int)0x800A03EC));
        internal static long Key(int r, int c) => ((long)r << 20) | (uint)c;
        internal Worksheet Self => (Worksheet)this;

        public Application Application => Workbook.Application;
        public dynamic Parent => Workbook;
        public int Index => Workbook.SheetList.IndexOf(Self) + 1;
        public string Name
        {
            get => name;
            set
            {
                // Only empty names and duplicates are refused here, whereas Excel also refuses
                // names longer than 31 characters or containing characters such as : \ / ? * [ ].
                if (string.IsNullOrEmpty(value) || Workbook.SheetList.Any(s => s != this && string.Equals(s.Name, value, StringComparison.OrdinalIgnoreCase)))
                    throw Fail("Name");
                name = value; Workbook.Saved = false;
            }
        }
        /// <summary>
        /// Any value is stored here, even one that hides the last visible sheet, which Excel
        /// refuses with an error.
        /// </summary>
        public XlSheetVisibility Visible { get; set; } = XlSheetVisibility.xlSheetVisible;
        public bool EnableCalculation { get; set; } = true;
        public bool EnableAutoFilter { get; set; }
        public bool ProtectContents { get; private set; }
        public bool ProtectDrawingObjects { get; private set; }
        public PageSetup PageSetup { get; private set; } = new PageSetup();

        public Range Cells => new Range(Self, new Area(1, 1, Ref.MaxRows, Ref.MaxCols));
        public Range Rows => new Range(Self, new Area(1, 1, Ref.MaxRows, Ref.MaxCols), RangeKind.Rows);
        public Range Columns => new Range(Self, new Area(1, 1, Ref.MaxRows, Ref.MaxCols), RangeKind.Columns);
        public Range UsedRange => new Range(Self, UsedArea());
        public Names Names => new Names(Workbook, Self);
        public Hyperlinks Hyperlinks => new Hyperlinks(Self, null);
        public AutoFilter AutoFilter => Filter;
        public bool AutoFilterMode
        {
            get => Filter != null;
            set { if (!value && Filter != null) { Filter.ShowAllData(); Filter = null; } }
        }

        public IndexedProperty<Range> Range => new IndexedProperty<Range>((a, b) => get_Range(a, b));

        // A1 address (optionally "Sheet!A1" of this sheet), a defined name, or a Range; Cell2 spans a rectangle.
        public Range get_Range(object Cell1, object Cell2 = null)
        {
            Range first = Resolve(Cell1);
            if (Ref.IsMissing(Cell2)) return first;
            Range second = Resolve(Cell2);
            return new Range(Self, new Area(Math.Min(first.Row, second.Row), Math.Min(first.Column, second.Column),
                Math.Max(first.areas[0].R2, second.areas[0].R2), Math.Max(first.areas[0].C2, second.areas[0].C2)));
        }

        Range Resolve(object cell)
        {
            if (cell is Range r) return r;
            string text = Convert.ToString(cell, CultureInfo.InvariantCulture);
            var parsed = Ref.Parse(text);
            if (parsed != null && (parsed.Sheet == null || string.Equals(parsed.Sheet, Name, StringComparison.OrdinalIgnoreCase)))
                return new Range(Self, parsed.Areas.ToArray());
            var n = Workbook.Names.Find(text, Self);
            if (n?.Target is Range target && !target.Deleted && target.Sheet == this) return new Range(Self, target.areas);
            throw Fail("Range");
        }

        public void Protect(object Password = null, object DrawingObjects = null, object Contents = null, object Scenarios = null, object UserInterfaceOnly = null,
            object AllowFormattingCells = null, object AllowFormattingColumns = null, object AllowFormattingRows = null, object AllowInsertingColumns = null,
            object AllowInsertingRows = null, object AllowInsertingHyperlinks = null, object AllowDeletingColumns = null, object AllowDeletingRows = null,
            object AllowSorting = null, object AllowFiltering = null, object AllowUsingPivotTables = null)
        {
            // Only the password, Contents and DrawingObjects are kept, and Scenarios,
            // UserInterfaceOnly and every Allow argument are ignored here, whereas Excel applies
            // them and reports them through the sheet's Protection object.
            this.Password = Ref.IsMissing(Password) ? null : Password.ToString();
            ProtectContents = Ref.IsMissing(Contents) || Convert.ToBoolean(Contents);
            ProtectDrawingObjects = Ref.IsMissing(DrawingObjects) || Convert.ToBoolean(DrawingObjects);
        }

        public void Unprotect(object Password = null)
        {
            if (this.Password != null && (Ref.IsMissing(Password) || Password.ToString() != this.Password)) throw Fail("Unprotect");
            this.Password = null; ProtectContents = false; ProtectDrawingObjects = false;
        }

        public void Calculate() => Recalculate(null);

        /// <summary>
        /// Replace is ignored here, whereas in Excel a Replace of false adds this sheet to the
        /// selected sheets instead of replacing them.
        /// </summary>
        public void Select(object Replace = null) => Activate();
        public void Activate()
        {
            // Hidden sheets are activated too, whereas Excel fails to activate a hidden sheet.
            if (Workbook.Application.ActiveWorkbook != Workbook) Workbook.Activate();
            if (Workbook.ActiveSheetObj == this) return;
            Workbook.ActiveSheetObj = Self;
            Application.OnSheetActivate(Self);
        }

        public void Delete()
        {
            if (Workbook.SheetList.Count(s => s.Visible == XlSheetVisibility.xlSheetVisible) <= 1 && Visible == XlSheetVisibility.xlSheetVisible) throw Fail("Delete");
            // The sheet is removed without the confirmation Excel can show while DisplayAlerts is
            // true. Formulas on other sheets also keep their references to it, whereas Excel turns
            // them into #REF!.
            int i = Workbook.SheetList.IndexOf(Self);
            Workbook.SheetList.Remove(Self);
            Workbook.NameList.RemoveAll(n => n.Scope == this);
            if (Workbook.ActiveSheetObj == this) Workbook.ActiveSheetObj = Workbook.SheetList[Math.Min(i, Workbook.SheetList.Count - 1)];
            Workbook.Saved = false;
        }

        // Copies the sheet before/after a sheet (of any open workbook), or into a new workbook when both are missing.
        public void Copy(object Before = null, object After = null)
        {
            var anchor = (Before as Worksheet) ?? (After as Worksheet);
            Workbook book = anchor?.Workbook ?? Application.Workbooks.AddEmpty();
            string newName = Name;
            for (int i = 2; book.SheetList.Any(s => string.Equals(s.Name, newName, StringComparison.OrdinalIgnoreCase)); i++) newName = Name + " (" + i + ")";
            var copy = new Worksheet(book, newName) { Visible = Visible, EnableCalculation = EnableCalculation, PageSetup = PageSetup.Clone() };
            foreach (var kv in Store) copy.Store[kv.Key] = kv.Value.Clone();
            foreach (var kv in ColWidths) copy.ColWidths[kv.Key] = kv.Value;
            foreach (var kv in RowHeights) copy.RowHeights[kv.Key] = kv.Value;
            copy.HiddenRows.UnionWith(HiddenRows); copy.HiddenCols.UnionWith(HiddenCols);
            foreach (var fc in Conditions)
            {
                copy.Conditions.Add(new FormatCondition(copy, new Range(copy, fc.AppliesTo.areas), fc.Type, fc.Operator, fc.Formula1, fc.Formula2)
                    { StopIfTrue = fc.StopIfTrue, Style = fc.Style.Clone() });
            }
            foreach (var h in Links) copy.Links.Add(new Hyperlink(copy, new Range(copy, h.Range.areas), h.Address, h.SubAddress, h.ScreenTip, h.TextToDisplay));
            int at = Before is Worksheet b ? b.Workbook.SheetList.IndexOf(b) : After is Worksheet a ? a.Workbook.SheetList.IndexOf(a) + 1 : book.SheetList.Count;
            book.SheetList.Insert(at, copy);
            foreach (var n in Workbook.NameList.Where(n => n.Scope == this).ToList())
                book.NameList.Add(new NameClass(book, copy, n.BareName, n.Target is Range r && r.Sheet == this ? new Range(copy, r.areas) : n.Target, n.Visible));
            book.Saved = false;
            copy.Activate();
        }

        // Moves the sheet before/after a sheet of this workbook; elsewhere it is copied and removed here.
        public void Move(object Before = null, object After = null)
        {
            var anchor = (Before as Worksheet) ?? (After as Worksheet);
            if (anchor == null || anchor.Workbook != Workbook) { Copy(Before, After); Delete(); return; }
            Workbook.SheetList.Remove(Self);
            int at = Before is Worksheet b ? Workbook.SheetList.IndexOf(b) : Workbook.SheetList.IndexOf((Worksheet)After) + 1;
            Workbook.SheetList.Insert(at, Self);
            Workbook.Saved = false;
        }

        // ---- cell store ----
        internal Cell Get(int r, int c) => Store.TryGetValue(Key(r, c), out var cell) ? cell : null;
        internal Cell Ensure(int r, int c)
        {
            if (r < 1 || c < 1 || r > Ref.MaxRows || c > Ref.MaxCols) throw Fail("Range");
            long k = Key(r, c);
            if (!Store.TryGetValue(k, out var cell)) Store[k] = cell = new Cell { Style = new Style() };
            return cell;
        }
        internal Style StyleAt(int r, int c) => Get(r, c)?.Style ?? DefaultStyle;
        internal string TextAt(int r, int c) { var cell = Get(r, c); return cell == null ? "" : Ref.FormatValue(cell.Value, cell.Style?.NumberFormat as string); }
        /// <summary>
        /// These are fixed defaults here, whereas Excel derives the standard column width and row
        /// height from the Normal style's font.
        /// </summary>
        internal double WidthOf(int c) => ColWidths.TryGetValue(c, out var w) ? w : 8.43;
        internal double HeightOf(int r) => RowHeights.TryGetValue(r, out var h) ? h : 15;
        internal void Changed() => Workbook.Saved = false;

        internal Area UsedArea()
        {
            if (Store.Count == 0) return new Area(1, 1, 1, 1);
            int r1 = int.MaxValue, c1 = int.MaxValue, r2 = 0, c2 = 0;
            foreach (long k in Store.Keys)
            {
                int r = (int)(k >> 20), c = (int)(k & 0xFFFFF);
                r1 = Math.Min(r1, r); r2 = Math.Max(r2, r); c1 = Math.Min(c1, c); c2 = Math.Max(c2, c);
            }
            return new Area(r1, c1, r2, c2);
        }

        // Stores typed input as Excel does: "=..." is a formula, "'x" is text, numbers and TRUE/FALSE are converted.
        internal void SetInput(Cell cell, object value, bool viaFormula = false)
        {
            object v = Ref.Normalize(value);
            if (v is string s)
            {
                if (s.Length > 1 && s[0] == '=') { cell.Formula = s; var r = EvalSimple(s); if (r != NoValue) cell.Value = r; return; }
                cell.Formula = null;
                // Only numbers in the current culture and TRUE/FALSE are converted here, whereas
                // Excel also turns typed dates, times, percentages and currency amounts into
                // numbers.
                if (s.Length == 0) cell.Value = null;
                else if (s[0] == '\'') cell.Value = s.Substring(1);
                else if (!"@".Equals(cell.Style?.NumberFormat) && double.TryParse(s, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out double d)) cell.Value = d;
                else if (s.Equals("TRUE", StringComparison.OrdinalIgnoreCase) || s.Equals("FALSE", StringComparison.OrdinalIgnoreCase)) cell.Value = s.Length == 4;
                else cell.Value = s;
                return;
            }
            cell.Formula = null;
            cell.Value = v;
        }

        internal static readonly object NoValue = new object();

        // No calculation engine: a formula that is a constant, a plain reference, or arithmetic (+ - * /) over numbers,
        // references of this sheet and SUM, AVERAGE, MIN, MAX or COUNT of them gets its value (and on a recalculation, a
        // registered worksheet function its result, see Udf); others keep the last value.
        internal object EvalSimple(string formula)
        {
            string f = formula.TrimStart('=').Trim();
            if (double.TryParse(f, NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) return d;
            if (f.Length >= 2 && f[0] == '"' && f[f.Length - 1] == '"') return f.Substring(1, f.Length - 2).Replace("\"\"", "\"");
            if (f.Equals("TRUE", StringComparison.OrdinalIgnoreCase) || f.Equals("FALSE", StringComparison.OrdinalIgnoreCase)) return f.Length == 4;
            var parsed = Ref.Parse(f);
            if (parsed == null || parsed.Areas.Count != 1 || parsed.Areas[0].Size != 1) return Arithmetic(f);
            var sheet = parsed.Sheet == null ? Self : Workbook.FindSheet(parsed.Sheet);
            return sheet == null ? NoValue : sheet.Get(parsed.Areas[0].R1, parsed.Areas[0].C1)?.Value;
        }

        object Arithmetic(string f)
        {
            // the numbers of the cells of a reference (or the number itself)
            IEnumerable<double> numbers(string a) => Ref.ParseA1Area(a.Trim().Replace("$", "")) is Area x
                ? Enumerable.Range(x.R1, x.Rows).SelectMany(r => Enumerable.Range(x.C1, x.Cols).Select(c => Get(r, c)?.Value)).OfType<double>()
                : double.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out double n) ? new[] { n } : new double[0];
            string text(double n) => n.ToString("R", CultureInfo.InvariantCulture);
            f = System.Text.RegularExpressions.Regex.Replace(f, @"\b(SUM|AVERAGE|MIN|MAX|COUNT)\(([^()]*)\)", m =>
            {
                var found = m.Groups[2].Value.Split(',').SelectMany(numbers).ToList();
                // With no number found, AVERAGE gives 0 here, whereas Excel gives #DIV/0!.
                var all = found.DefaultIfEmpty().ToList();   // 0 where no number is found
                switch (m.Groups[1].Value.ToUpperInvariant())
                {
                    case "SUM": return text(all.Sum());
                    case "AVERAGE": return text(all.Average());
                    case "MIN": return text(all.Min());
                    case "MAX": return text(all.Max());
                    default: return text(found.Count);
                }
            }, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            // A referenced cell holding text becomes 0 here, whereas Excel gives #VALUE! for text
            // used in arithmetic.
            f = System.Text.RegularExpressions.Regex.Replace(f, @"\$?[A-Za-z]{1,3}\$?\d+", m => text(numbers(m.Value).FirstOrDefault()));
            // Any other operator, such as ^, & or a comparison, leaves the formula without a new
            // value here, although Excel calculates them.
            if (!System.Text.RegularExpressions.Regex.IsMatch(f, @"^[\d.\sE+\-*/()]+$")) return NoValue;
            try { return Convert.ToDouble(new System.Data.DataTable().Compute(f, ""), CultureInfo.InvariantCulture); }
            catch (Exception) { return NoValue; }
        }

        // Excel ignores a calculation asked for while it calculates, e.g. by a worksheet function that refreshes.
        static bool calculating;

        internal void Recalculate(Range scope)
        {
            if (calculating) return;
            calculating = true;
            try
            {
                foreach (var kv in Store.Where(kv => kv.Value.Formula != null).ToList())
                {
                    int r = (int)(kv.Key >> 20), c = (int)(kv.Key & 0xFFFFF);
                    if (scope != null && !scope.areas.Any(a => a.Contains(r, c))) continue;
                    var v = Udf.Evaluate(Self, r, c, kv.Value.Formula);
                    if (v == NoValue) v = EvalSimple(kv.Value.Formula);
                    if (v != NoValue) kv.Value.Value = v;
                }
            }
            finally { calculating = false; }
        }

        // ---- live ranges: Range objects follow inserted and deleted cells, as in Excel ----
        internal void Track(Range r)
        {
            live.Add(new WeakReference<Range>(r));
            if (live.Count < pruneAt) return;
            live.RemoveAll(w => !w.TryGetTarget(out _));
            pruneAt = Math.Max(1024, live.Count * 2);
        }

        internal RangeAddress AddressKey(string key, Range r)
        {
            if (!addressKeys.TryGetValue(key, out var fn))
            {
                var snapshot = new Range(Self, r.areas);
                addressKeys[key] = fn = snapshot.get_Address;
            }
            return fn;
        }

        // rows: insert (count > 0) or delete (count < 0) rows starting at `at`, for columns m1..m2; otherwise columns for rows m1..m2.
        internal void Shift(bool rows, int at, int count, int m1, int m2)
        {
            int n = Math.Abs(count), d2 = at + n - 1, max = rows ? Ref.MaxRows : Ref.MaxCols;
            var moved = new Dictionary<long, Cell>(Store.Count);
            foreach (var kv in Store)
            {
                int r = (int)(kv.Key >> 20), c = (int)(kv.Key & 0xFFFFF);
                int maj = rows ? r : c, min = rows ? c : r;
                if (min < m1 || min > m2 || maj < at) { moved[kv.Key] = kv.Value; continue; }
                if (count < 0 && maj <= d2) continue;
                int nm = count > 0 ? maj + n : maj - n;
                // Cells pushed past the last row or column are dropped here, whereas Excel refuses
                // an insertion that would shift non-empty cells off the sheet.
                if (nm <= max) moved[rows ? Key(nm, c) : Key(r, nm)] = kv.Value;
            }
            Store = moved;
            foreach (var sheet in Workbook.SheetList)
                foreach (var cell in sheet.Store.Values.Where(x => x.Formula != null))
                    cell.Formula = Ref.ShiftRefs(cell.Formula, sheet == this, Name, rows, at, count, m1, m2);
            if (m1 == 1 && m2 == (rows ? Ref.MaxCols : Ref.MaxRows))
            {
                ShiftMap(rows ? RowHeights : ColWidths, at, count, max);
                ShiftSet(rows ? HiddenRows : HiddenCols, at, count, max);
            }
            foreach (var w in live)
            {
                if (!w.TryGetTarget(out var range) || range.Deleted) continue;
                var kept = range.areas.Select(a => Adjust(a, rows, at, count, m1, m2)).Where(a => a != null).Select(a => a.Value).ToArray();
                if (kept.Length == 0) range.Deleted = true;
                else range.areas = kept;
            }
            Links.RemoveAll(h => h.Range.Deleted);
            Conditions.RemoveAll(fc => fc.AppliesTo.Deleted);
            if (Filter != null && Filter.Range.Deleted) Filter = null;
            addressKeys.Clear();
        }

        static Area? Adjust(Area a, bool rows, int at, int count, int m1, int m2)
        {
            int maj1 = rows ? a.R1 : a.C1, maj2 = rows ? a.R2 : a.C2, min1 = rows ? a.C1 : a.R1, min2 = rows ? a.C2 : a.R2;
            int max = rows ? Ref.MaxRows : Ref.MaxCols;
            if (min1 < m1 || min2 > m2 || maj1 == 1 && maj2 == max) return a;
            if (count > 0)
            {
                if (maj1 >= at) { maj1 += count; maj2 += count; }
                else if (maj2 >= at) maj2 += count;
                maj1 = Math.Min(maj1, max); maj2 = Math.Min(maj2, max);
            }
            else
            {
                int n = -count, d1 = at, d2 = at + n - 1;
                if (maj1 >= d1 && maj2 <= d2) return null;
                if (maj1 > d2) { maj1 -= n; maj2 -= n; }
                else if (maj2 >= d1) { int nm1 = maj1 < d1 ? maj1 : d1; maj2 = maj2 > d2 ? maj2 - n : d1 - 1; maj1 = nm1; }
            }
            return rows ? new Area(maj1, a.C1, maj2, a.C2) : new Area(a.R1, maj1, a.R2, maj2);
        }

        static void ShiftMap(Dictionary<int, double> map, int at, int count, int max)
        {
            var items = map.ToList(); map.Clear();
            foreach (var kv in items)
            {
                if (kv.Key < at) { map[kv.Key] = kv.Value; continue; }
                if (count < 0 && kv.Key < at - count) continue;
                int k = kv.Key + count; if (k <= max) map[k] = kv.Value;
            }
        }

        static void ShiftSet(HashSet<int> set, int at, int count, int max)
        {
            var items = set.ToList(); set.Clear();
            foreach (int i in items)
            {
                if (i < at) { set.Add(i); continue; }
                if (count < 0 && i < at - count) continue;
                if (i + count <= max) set.Add(i + count);
            }
        }

        // Pastes copied cells into a target block (tiled when the target is a multiple of the copy).
        internal void Paste(Clip clip, Area target, XlPasteType type)
        {
            // Validation pastes nothing, and paste types not handled below, such as column widths
            // or comments, neither clear nor paste anything, whereas Excel pastes those parts.
            if (type == XlPasteType.xlPasteValidation) return;
            bool all = type == XlPasteType.xlPasteAll || type == XlPasteType.xlPasteAllMergingConditionalFormats;
            bool values = all || type == XlPasteType.xlPasteValues || type == XlPasteType.xlPasteValuesAndNumberFormats || type == XlPasteType.xlPasteFormulas;
            bool formulas = all || type == XlPasteType.xlPasteFormulas;
            bool formats = all || type == XlPasteType.xlPasteFormats;
            bool numberFormats = formats || type == XlPasteType.xlPasteValuesAndNumberFormats;
            int tilesR = target.Rows > clip.Rows && target.Rows % clip.Rows == 0 ? target.Rows / clip.Rows : 1;
            int tilesC = target.Cols > clip.Cols && target.Cols % clip.Cols == 0 ? target.Cols / clip.Cols : 1;
            for (int ti = 0; ti < tilesR; ti++)
                for (int tj = 0; tj < tilesC; tj++)
                {
                    int r0 = target.R1 + ti * clip.Rows, c0 = target.C1 + tj * clip.Cols;
                    var block = new Area(r0, c0, Math.Min(Ref.MaxRows, r0 + clip.Rows - 1), Math.Min(Ref.MaxCols, c0 + clip.Cols - 1));
                    foreach (var kv in Store.Where(kv => block.Contains((int)(kv.Key >> 20), (int)(kv.Key & 0xFFFFF))).ToList())
                    {
                        if (values) { kv.Value.Value = null; kv.Value.Formula = null; }
                        if (formats) kv.Value.Style = new Style();
                    }
                    foreach (var (dr, dc, src) in clip.Cells)
                    {
                        int r = r0 + dr, c = c0 + dc;
                        if (r > Ref.MaxRows || c > Ref.MaxCols) continue;
                        var dest = Ensure(r, c);
                        if (values)
                        {
                            dest.Value = src.Value;
                            dest.Formula = formulas && src.Formula != null ? Ref.R1C1ToA1(src.Formula, r, c) : null;
                        }
                        if (formats) dest.Style = src.Style.Clone();
                        else if (numberFormats) dest.Style.NumberFormat = src.Style.NumberFormat;
                    }
                }
        }

        // ---- selection ----
        internal Range CurrentSelection => SelectionRange ?? (SelectionRange = new Range(Self, new Area(1, 1, 1, 1)));
        internal Range CurrentActiveCell => ActiveCellRange ?? (ActiveCellRange = new Range(Self, new Area(1, 1, 1, 1)));

        internal void SelectRange(Range selection, Range activeCell)
        {
            SelectionRange = selection; ActiveCellRange = activeCell;
            Application.OnSheetSelectionChange(Self, selection);
        }
    }

    public class Worksheet : _Worksheet
    {
        internal Worksheet(Workbook book, string name) : base(book, name) { }
    }

    public sealed class PageSetup
    {
        public dynamic Orientation { get; set; } = 1;   // xlPortrait
        public dynamic Zoom { get; set; } = 100d;
        public dynamic FitToPagesWide { get; set; } = 1d;
        public dynamic FitToPagesTall { get; set; } = 1d;
        public string PrintTitleRows { get; set; } = "";
        public string PrintArea { get; set; } = "";
        public bool CenterHorizontally { get; set; }
        internal PageSetup Clone() => (PageSetup)MemberwiseClone();
    }

    // ---- defined names ----
    public interface Name
    {
        string Name { get; set; }
        dynamic RefersTo { get; set; }
        dynamic RefersToR1C1 { get; set; }
        Range RefersToRange { get; }
        dynamic Parent { get; }
        bool Visible { get; set; }
        void Delete();
    }

    public sealed class NameClass : Name
    {
        internal readonly Workbook Book;
        internal readonly Worksheet Scope;   // null: a workbook-level name
        internal string BareName;
        internal object Target;              // a (live) Range, or the formula text of a non-reference name

        internal NameClass(Workbook book, Worksheet scope, string name, object target, bool visible)
        {
            Book = book; Scope = scope; BareName = name; Target = target; Visible = visible;
        }

        public string Name
        {
            get => Scope == null ? BareName : Ref.QuoteSheet(Scope.Name) + "!" + BareName;
            // Any text is accepted here, whereas Excel rejects invalid names, such as ones with
            // spaces or ones that look like cell references.
            set => BareName = value.Contains("!") ? value.Substring(value.LastIndexOf('!') + 1) : value;
        }
        public bool Visible { get; set; }
        public dynamic Parent => Scope != null ? (object)Scope : Book;
        public dynamic RefersTo
        {
            get => Target is Range r ? (r.Deleted ? "=#REF!" : r.RefersToText) : (string)Target;
            set => Target = Book.ParseTarget(Convert.ToString(value, CultureInfo.InvariantCulture), Scope, false);
        }
        public dynamic RefersToR1C1
        {
            get => Target is Range r
                ? (r.Deleted ? "=#REF!" : "=" + Ref.QuoteSheet(r.Sheet.Name) + "!" + r.get_Address(true, true, XlReferenceStyle.xlR1C1))
                : Ref.A1ToR1C1((string)Target, 1, 1);
            set => Target = Book.ParseTarget(Convert.ToString(value, CultureInfo.InvariantCulture), Scope, true);
        }
        // A name that refers to another name ("=Other") gives that name's range, as Excel evaluates it.
        public Range RefersToRange => Target is Range r && !r.Deleted ? r
            : Target is string s && Book.Names.Find(s.TrimStart('='), Scope) is NameClass n && n != this ? n.RefersToRange : throw Worksheet.Fail("RefersToRange");
        public void Delete() => Book.NameList.Remove(this);
    }

    public sealed class Names : IEnumerable
    {
        readonly Workbook book;
        readonly Worksheet scope;   // null: every name of the workbook (as Workbook.Names shows them)
        internal Names(Workbook book, Worksheet scope) { this.book = book; this.scope = scope; }

        // In name order, as Excel lists them.
        internal IEnumerable<NameClass> All() => book.NameList.Where(n => scope == null || n.Scope == scope).OrderBy(n => n.Name, StringComparer.OrdinalIgnoreCase).ToList();
        public int Count => All().Count();

        public Name Add(object Name = null, object RefersTo = null, object Visible = null, object MacroType = null, object ShortcutKey = null, object Category = null,
            object NameLocal = null, object RefersToLocal = null, object CategoryLocal = null, object RefersToR1C1 = null, object RefersToR1C1Local = null)
        {
            string full = Convert.ToString(Ref.IsMissing(Name) ? NameLocal : Name);
            Worksheet where = scope;
            if (full.Contains("!"))
            {
                string prefix = full.Substring(0, full.LastIndexOf('!'));
                if (!prefix.StartsWith("'") && Ref.QuoteSheet(prefix) != prefix) throw Worksheet.Fail("Names.Add");   // Excel refuses a sheet name that needs quotes without them
                where = book.FindSheet(full.Substring(0, full.LastIndexOf('!')).Trim('\'').Replace("''", "'")) ?? scope;
                full = full.Substring(full.LastIndexOf('!') + 1);
            }
            bool r1c1 = Ref.IsMissing(RefersTo) && Ref.IsMissing(RefersToLocal);
            object text = !Ref.IsMissing(RefersTo) ? RefersTo : !Ref.IsMissing(RefersToLocal) ? RefersToLocal : !Ref.IsMissing(RefersToR1C1) ? RefersToR1C1 : RefersToR1C1Local;
            // Apart from the sheet-prefix quoting check, the name is not validated here, whereas
            // Excel rejects invalid names such as ones with spaces or ones that look like cell
            // addresses.
            book.NameList.RemoveAll(n => n.Scope == where && string.Equals(n.BareName, full, StringComparison.OrdinalIgnoreCase));
            var name = new NameClass(book, where, full, book.ParseTarget(text as Range != null ? ((Range)text).RefersToText : Convert.ToString(text, CultureInfo.InvariantCulture), where, r1c1),
                Ref.IsMissing(Visible) || Convert.ToBoolean(Visible));
            book.NameList.Add(name);
            book.Saved = false;
            return name;
        }

        internal NameClass Find(string name, Worksheet preferred)
        {
            var all = book.NameList;
            return all.FirstOrDefault(n => string.Equals(n.Name, name, StringComparison.OrdinalIgnoreCase))
                ?? all.FirstOrDefault(n => n.Scope == (preferred ?? scope) && n.Scope != null && string.Equals(n.BareName, name, StringComparison.OrdinalIgnoreCase))
                ?? all.FirstOrDefault(n => n.Scope == null && string.Equals(n.BareName, name, StringComparison.OrdinalIgnoreCase));
        }

        public Name Item(object Index = null, object IndexLocal = null, object RefersTo = null)
        {
            object key = Ref.IsMissing(Index) ? IndexLocal : Index;
            if (key is string s) return Find(s, scope) ?? throw Worksheet.Fail("Item");
            if (!Ref.IsMissing(key)) { var list = All().ToList(); int i = Convert.ToInt32(key); return i >= 1 && i <= list.Count ? list[i - 1] : throw Worksheet.Fail("Item"); }
            string refers = Convert.ToString(RefersTo);
            return All().FirstOrDefault(n => string.Equals((string)n.RefersTo, refers, StringComparison.OrdinalIgnoreCase)) ?? throw Worksheet.Fail("Item");
        }

        public IEnumerator GetEnumerator() => All().GetEnumerator();
    }

    // ---- hyperlinks ----
    public sealed class Hyperlink
    {
        internal readonly Worksheet Sheet;
        internal Hyperlink(Worksheet sheet, Range anchor, string address, string subAddress, string screenTip, string text)
        {
            Sheet = sheet; Range = anchor; Address = address; SubAddress = subAddress; ScreenTip = screenTip; TextToDisplay = text;
        }
        public Range Range { get; }
        public string Address { get; set; }
        public string SubAddress { get; set; }
        public string ScreenTip { get; set; }
        public string TextToDisplay { get; set; }
        public void Delete() => Sheet.Links.Remove(this);
    }

    public sealed class Hyperlinks : IEnumerable
    {
        readonly Worksheet sheet; readonly Range within;
        internal Hyperlinks(Worksheet sheet, Range within) { this.sheet = sheet; this.within = within; }
        List<Hyperlink> List => sheet.Links.Where(h => within == null || h.Range.Intersects(within)).ToList();
        public int Count => List.Count;

        public dynamic Add(object Anchor, string Address, object SubAddress = null, object ScreenTip = null, object TextToDisplay = null)
        {
            // Only a Range anchor is accepted here, whereas Excel also accepts a Shape.
            var anchor = Anchor as Range ?? throw Worksheet.Fail("Hyperlinks.Add");
            var cellRange = new Range(sheet, anchor.areas);
            sheet.Links.RemoveAll(h => h.Range.Intersects(anchor));
            string sub = Ref.IsMissing(SubAddress) ? null : SubAddress.ToString();
            string text = Ref.IsMissing(TextToDisplay) ? null : TextToDisplay.ToString();
            var link = new Hyperlink(sheet, cellRange, Address ?? "", sub, Ref.IsMissing(ScreenTip) ? null : ScreenTip.ToString(), text);
            sheet.Links.Add(link);
            var a = anchor.areas[0];
            var cell = sheet.Ensure(a.R1, a.C1);
            if (text != null) sheet.SetInput(cell, "'" + text);
            else if (cell.IsEmpty) cell.Value = string.IsNullOrEmpty(Address) ? sub : Address;
            sheet.Changed();
            return link;
        }

        public void Delete() { foreach (var h in List) h.Delete(); }
        public IEnumerator GetEnumerator() => List.GetEnumerator();
    }

    // ---- auto-filter: criteria per column of the filter range; rows that fail are hidden ----
    public sealed class Filter
    {
        public bool On { get; internal set; }
        public dynamic Criteria1 { get; internal set; }
        public dynamic Criteria2 { get; internal set; }
        public XlAutoFilterOperator Operator { get; internal set; }
    }

    public sealed class Filters
    {
        readonly List<Filter> list;
        internal Filters(List<Filter> list) { this.list = list; }
        public int Count => list.Count;
        public Filter this[int Index] => list[Index - 1];
    }

    public sealed class AutoFilter
    {
        readonly List<Filter> filters;
        internal AutoFilter(Range range)
        {
            Range = new Range(range.Sheet, range.areas[0]);
            filters = Enumerable.Range(0, Range.areas[0].Cols).Select(_ => new Filter()).ToList();
        }
        public Range Range { get; }
        public Filters Filters => new Filters(filters);

        internal void Set(int field, object c1, XlAutoFilterOperator op, object c2)
        {
            var f = filters[field - 1];
            f.On = !Ref.IsMissing(c1); f.Criteria1 = Ref.IsMissing(c1) ? null : c1; f.Criteria2 = Ref.IsMissing(c2) ? null : c2; f.Operator = f.Criteria2 == null ? 0 : op;
            Apply();
        }

        public void ShowAllData()
        {
            foreach (var f in filters) { f.On = false; f.Criteria1 = null; f.Criteria2 = null; f.Operator = 0; }
            Apply();
        }

        void Apply()
        {
            var a = Range.areas[0];
            var sheet = Range.Sheet;
            for (int r = a.R1 + 1; r <= a.R2; r++)
            {
                bool show = true;
                for (int i = 0; i < filters.Count && show; i++)
                {
                    var f = filters[i];
                    if (!f.On) continue;
                    string text = sheet.TextAt(r, a.C1 + i);
                    bool m1 = Matches(text, f.Criteria1), m2 = f.Criteria2 == null || Matches(text, f.Criteria2);
                    // Operators other than xlOr, such as xlFilterValues or xlTop10Items, are not
                    // applied here: they act as an AND of the two criteria, or are ignored when
                    // there is only one, whereas Excel applies them.
                    show = f.Criteria2 == null ? m1 : f.Operator == XlAutoFilterOperator.xlOr ? m1 || m2 : m1 && m2;
                }
                if (show) sheet.HiddenRows.Remove(r); else sheet.HiddenRows.Add(r);
            }
        }

        static bool Matches(string text, object criteria)
        {
            string c = Convert.ToString(criteria, CultureInfo.CurrentCulture) ?? "";
            string op = c.StartsWith("<>") ? "<>" : c.StartsWith(">=") ? ">=" : c.StartsWith("<=") ? "<=" : c.StartsWith("=") ? "=" : c.StartsWith(">") ? ">" : c.StartsWith("<") ? "<" : "=";
            string value = c.StartsWith(op) ? c.Substring(op.Length) : c;
            if (op == "=" || op == "<>")
            {
                var rx = new System.Text.RegularExpressions.Regex("^" + System.Text.RegularExpressions.Regex.Escape(value).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                return rx.IsMatch(text) == (op == "=");
            }
            // A cell or criterion that does not parse as a number makes the comparison false here,
            // whereas Excel compares such text alphabetically.
            if (!double.TryParse(text, out double x) || !double.TryParse(value, out double y)) return false;
            return op == ">" ? x > y : op == "<" ? x < y : op == ">=" ? x >= y : x <= y;
        }
    }
}
