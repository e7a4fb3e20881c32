// Stand-in for the host (Excel), not the real Microsoft.Office.Interop.Excel API.
// Workbooks, sheets collections, and the stand-in's own workbook file format (a plain XML
// file with sheets, cells, names and custom XML parts). Written from the add-in's call sites.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Excel
{
    public class _Workbook
    {
        internal readonly List<Worksheet> SheetList = new List<Worksheet>();
        internal readonly List<NameClass> NameList = new List<NameClass>();
        internal readonly int[] Palette = (int[])Ref.DefaultPalette.Clone();
        internal Worksheet ActiveSheetObj;
        internal Workbook Self => (Workbook)this;

        internal _Workbook(Application app, string name) { Application = app; Name = name; FullName = name; Path = ""; }

        public Application Application { get; }
        public string Name { get; private set; }
        public string FullName { get; private set; }
        public string Path { get; private set; }
        public bool Saved { get; set; } = true;
        public Sheets Sheets => new Sheets(Self);
        public Sheets Worksheets => new Sheets(Self);
        public dynamic ActiveSheet => ActiveSheetObj;
        public Names Names => new Names(Self, null);
        public CustomXMLParts CustomXMLParts { get; } = new CustomXMLParts();

        // Colors[i] / get_Colors(i): the workbook's 56-colour palette as Excel colour values.
        public IndexedProperty<object> Colors => new IndexedProperty<object>((i, _) => get_Colors(i));
        public dynamic get_Colors(object Index = null) =>
            Ref.IsMissing(Index) ? (object)Palette.Select(p => (int)Ref.ToExcelColor(p)).ToArray() : (int)Ref.ToExcelColor(Palette[Convert.ToInt32(Index) - 1]);
        internal void SetColor(object Index, object value)
        {
            int v = Convert.ToInt32(value);
            Palette[Convert.ToInt32(Index) - 1] = ((v & 0xFF) << 16) | (v & 0xFF00) | ((v >> 16) & 0xFF);
            Saved = false;
        }

        internal string NewSheetName()
        {
            for (int i = SheetList.Count + 1; ; i++) if (FindSheet("Sheet" + i) == null) return "Sheet" + i;
        }

        internal void SetFile(string full)
        {
            // Excel takes '\\' as a separator too (Mono keeps it in the file's name).
            int sep = full.LastIndexOfAny(new[] { '\\', '/' });
            FullName = full; Name = full.Substring(sep + 1); Path = sep < 0 ? "" : full.Substring(0, sep);
        }

        internal Worksheet FindSheet(string name) => SheetList.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));

        // A name's target: a live Range when the text is a reference, else the formula text.
        internal object ParseTarget(string text, Worksheet scope, bool r1c1)
        {
            text = (text ?? "").Trim();
            var parsed = Ref.Parse(text, r1c1);
            if (parsed != null)
            {
                var sheet = parsed.Sheet != null ? FindSheet(parsed.Sheet) : scope ?? ActiveSheetObj;
                if (sheet != null) return new Range(sheet, parsed.Areas.ToArray());
            }
            if (r1c1) text = Ref.R1C1ToA1(text, 1, 1);
            return text.StartsWith("=") ? text : "=" + text;
        }

        public void Activate()
        {
            if (Application.ActiveWorkbook == this) return;
            Application.ActiveWorkbook = Self;
            Application.OnWorkbookActivate(Self);
        }

        public void Save()
        {
            if (string.IsNullOrEmpty(Path)) { SaveAs(System.IO.Path.Combine(Environment.CurrentDirectory, Name)); return; }
            Write(FullName, false);
        }

        public void SaveAs(object Filename = null, object FileFormat = null, object Password = null, object WriteResPassword = null, object ReadOnlyRecommended = null,
            object CreateBackup = null, object AccessMode = null, object ConflictResolution = null, object AddToMru = null, object TextCodepage = null,
            object TextVisualLayout = null, object Local = null)
        {
            // FileFormat, Password and the other options are ignored, and every file is written in
            // this stub's own XML format; Excel saves in the requested format and applies the
            // passwords.
            string file = Ref.IsMissing(Filename) ? FullName : System.IO.Path.GetFullPath(Filename.ToString());
            Write(file, true);
        }

        void Write(string file, bool saveAs)
        {
            bool cancel = false;
            Application.OnWorkbookBeforeSave(Self, saveAs, ref cancel);
            if (cancel) return;
            bool ok = true;
            try { WorkbookFile.Write(Self, file); }
            catch (IOException) { ok = false; throw; }
            finally
            {
                if (ok) { SetFile(file); Saved = true; }
                Application.OnWorkbookAfterSave(Self, ok);
            }
        }

        public void Close(object SaveChanges = null, object Filename = null, object RouteWorkbook = null)
        {
            bool cancel = false;
            Application.OnWorkbookBeforeClose(Self, ref cancel);
            if (cancel) return;
            // With SaveChanges missing, unsaved changes are dropped without asking. Excel asks the
            // user in that case while alerts are on.
            if (!Ref.IsMissing(SaveChanges) && Convert.ToBoolean(SaveChanges))
            {
                if (!Ref.IsMissing(Filename)) SaveAs(Filename); else Save();
            }
            Application.Workbooks.Remove(Self);
        }

        // Writes a plain text dump of every visible sheet's used range (the stand-in's "PDF").
        public void ExportAsFixedFormat(XlFixedFormatType Type, object Filename = null, object Quality = null, object IncludeDocProperties = null,
            object IgnorePrintAreas = null, object From = null, object To = null, object OpenAfterPublish = null, object FixedFormatExtClassPtr = null)
        {
            var sb = new StringBuilder();
            foreach (var ws in SheetList.Where(s => s.Visible == XlSheetVisibility.xlSheetVisible))
            {
                sb.AppendLine("=== " + ws.Name + " ===");
                var a = ws.UsedArea();
                for (int r = a.R1; r <= a.R2; r++)
                    if (!ws.HiddenRows.Contains(r))
                        sb.AppendLine(string.Join("\t", Enumerable.Range(a.C1, a.Cols).Where(c => !ws.HiddenCols.Contains(c)).Select(c => ws.TextAt(r, c))));
                sb.AppendLine();
            }
            // Type is not read, so both types give the same text and the default file name always
            // ends in .pdf; Excel writes an XPS file for xlTypeXPS.
            string file = Ref.IsMissing(Filename) ? System.IO.Path.ChangeExtension(FullName, ".pdf") : Filename.ToString();
            File.WriteAllText(file, sb.ToString());
        }
    }

    public class Workbook : _Workbook
    {
        internal Workbook(Application app, string name) : base(app, name) { }
    }

    public sealed class Sheets : IEnumerable
    {
        readonly Workbook book;
        internal Sheets(Workbook book) { this.book = book; }
        public int Count => book.SheetList.Count;
        [System.Runtime.CompilerServices.IndexerName("Index")]
        public dynamic this[object Index] => get_Item(Index);
        public dynamic get_Item(object Index) =>
            Index is string s ? book.FindSheet(s) ?? throw Worksheet.Fail("Sheets")
            : book.SheetList.ElementAtOrDefault(Convert.ToInt32(Index) - 1) ?? throw Worksheet.Fail("Sheets");

        public dynamic Add(object Before = null, object After = null, object Count = null, object Type = null)
        {
            int n = Ref.IsMissing(Count) ? 1 : Convert.ToInt32(Count);
            Worksheet last = null;
            for (int k = 0; k < n; k++)
            {
                int at = Before is Worksheet b ? book.SheetList.IndexOf(b) : After is Worksheet a ? book.SheetList.IndexOf(a) + 1
                    : book.ActiveSheetObj != null ? book.SheetList.IndexOf(book.ActiveSheetObj) : book.SheetList.Count;
                // Type is ignored, so every added sheet is a worksheet; Excel adds a chart sheet
                // for xlChart.
                last = new Worksheet(book, book.NewSheetName());
                book.SheetList.Insert(Math.Max(0, at), last);
            }
            book.Saved = false;
            last.Activate();
            return last;
        }

        public IEnumerator GetEnumerator() => book.SheetList.ToList().GetEnumerator();
    }

    public sealed class Workbooks : IEnumerable
    {
        readonly Application app;
        readonly List<Workbook> list = new List<Workbook>();
        int created;
        internal Workbooks(Application app) { this.app = app; }

        public int Count => list.Count;
        [System.Runtime.CompilerServices.IndexerName("Index")]
        public Workbook this[object Index] => get_Item(Index);
        public Workbook get_Item(object Index) =>
            (Index is string s ? list.FirstOrDefault(w => string.Equals(w.Name, s, StringComparison.OrdinalIgnoreCase) || string.Equals(w.FullName, s, StringComparison.OrdinalIgnoreCase))
                               : list.ElementAtOrDefault(Convert.ToInt32(Index) - 1)) ?? throw Worksheet.Fail("Workbooks");

        internal Workbook AddEmpty()
        {
            var wb = new Workbook(app, "Book" + ++created);
            list.Add(wb);
            return wb;
        }

        // A new workbook with one sheet, or (Template = a file path) a new unsaved copy of that file.
        public Workbook Add(object Template = null)
        {
            Workbook wb;
            // A Template path that does not exist gives a blank workbook here; Excel fails for a
            // missing file.
            if (Template is string path && File.Exists(path))
            {
                wb = AddEmpty();
                WorkbookFile.Read(wb, path);
            }
            else
            {
                wb = AddEmpty();
                wb.SheetList.Add(new Worksheet(wb, "Sheet1"));
            }
            wb.ActiveSheetObj = wb.ActiveSheetObj ?? wb.SheetList[0];
            wb.Activate();   // Excel raises WorkbookOpen with the new workbook active
            app.OnWorkbookOpen(wb);
            return wb;
        }

        public Workbook Open(string Filename, object UpdateLinks = null, object ReadOnly = null, object Format = null, object Password = null, object WriteResPassword = null,
            object IgnoreReadOnlyRecommended = null, object Origin = null, object Delimiter = null, object Editable = null, object Notify = null, object Converter = null,
            object AddToMru = null, object Local = null, object CorruptLoad = null)
        {
            string full = Path.GetFullPath(Filename);
            var open = list.FirstOrDefault(w => string.Equals(w.FullName, full, StringComparison.OrdinalIgnoreCase));
            if (open != null) { open.Activate(); return open; }
            if (!File.Exists(full)) throw Worksheet.Fail("Open ('" + Filename + "' not found)");
            // ReadOnly, Password and the other options are ignored here; Excel would open the file
            // read-only or ask for a password.
            var wb = new Workbook(app, Path.GetFileName(full));
            WorkbookFile.Read(wb, full);
            wb.SetFile(full);
            list.Add(wb);
            wb.Activate();
            app.OnWorkbookOpen(wb);
            return wb;
        }

        internal void Remove(Workbook wb)
        {
            list.Remove(wb);
            if (app.ActiveWorkbook != wb) return;
            app.ActiveWorkbook = null;
            list.LastOrDefault()?.Activate();
        }

        public IEnumerator GetEnumerator() => list.ToList().GetEnumerator();
    }

    // The stand-in's workbook file: <workbook> with <sheet>/<c> cells, <name> and <xmlpart> elements.
    internal static class WorkbookFile
    {
        public static void Write(Workbook wb, string file)
        {
            var root = new XElement("workbook", new XAttribute("format", "office-standin-1"));
            foreach (var ws in wb.SheetList)
            {
                var sheet = new XElement("sheet", new XAttribute("name", ws.Name), new XAttribute("visible", (int)ws.Visible));
                if (wb.ActiveSheetObj == ws) sheet.Add(new XAttribute("active", "1"));
                sheet.Add(new XAttribute("hiddenRows", string.Join(" ", ws.HiddenRows)), new XAttribute("hiddenCols", string.Join(" ", ws.HiddenCols)));
                // The file keeps only cell values, formulas, number formats, sheet visibility,
                // hidden rows and columns, names and XML parts. Column widths, row heights, other
                // styles, hyperlinks, conditional formats, filters, protection and page setup are
                // lost across save and reopen here, while an Excel file keeps them.
                foreach (var kv in ws.Store.OrderBy(k => k.Key))
                {
                    var cell = kv.Value;
                    string nf = cell.Style?.NumberFormat as string;
                    if (cell.IsEmpty && (nf == null || nf == "General")) continue;
                    var c = new XElement("c", new XAttribute("r", (int)(kv.Key >> 20)), new XAttribute("c", (int)(kv.Key & 0xFFFFF)));
                    switch (cell.Value)
                    {
                        case null: break;
                        case double d: c.Add(new XAttribute("t", "n"), d.ToString("R", CultureInfo.InvariantCulture)); break;
                        case bool b: c.Add(new XAttribute("t", "b"), b ? "1" : "0"); break;
                        case DateTime dt: c.Add(new XAttribute("t", "d"), dt.ToString("o", CultureInfo.InvariantCulture)); break;
                        default: c.Add(new XAttribute("t", "s"), cell.Value.ToString()); break;
                    }
                    if (cell.Formula != null) c.Add(new XAttribute("f", cell.Formula));
                    if (nf != null && nf != "General") c.Add(new XAttribute("nf", nf));
                    sheet.Add(c);
                }
                root.Add(sheet);
            }
            foreach (var n in wb.NameList)
                root.Add(new XElement("name", new XAttribute("name", n.BareName), new XAttribute("scope", n.Scope?.Name ?? ""),
                    new XAttribute("refersTo", (string)n.RefersTo), new XAttribute("visible", n.Visible ? "1" : "0")));
            foreach (CustomXMLPart p in wb.CustomXMLParts)
                root.Add(new XElement("xmlpart", new XAttribute("id", p.Id), p.XML));
            new XDocument(root).Save(file);
        }

        public static void Read(Workbook wb, string file)
        {
            XElement root;
            try { using (var stream = File.OpenRead(file)) root = XDocument.Load(stream).Root; }  // the file by its name, not as a URI
            catch (Exception e) when (e is System.Xml.XmlException || e is IOException) { throw Worksheet.Fail("Open (not a stand-in workbook: " + e.Message + ")"); }
            if (root?.Name != "workbook") throw Worksheet.Fail("Open (not a stand-in workbook)");
            foreach (var s in root.Elements("sheet"))
            {
                var ws = new Worksheet(wb, (string)s.Attribute("name")) { Visible = (XlSheetVisibility)((int?)s.Attribute("visible") ?? -1) };
                wb.SheetList.Add(ws);
                if ((string)s.Attribute("active") == "1") wb.ActiveSheetObj = ws;
                foreach (var (set, attribute) in new[] { (ws.HiddenRows, "hiddenRows"), (ws.HiddenCols, "hiddenCols") })
                    set.UnionWith(((string)s.Attribute(attribute) ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse));
                foreach (var c in s.Elements("c"))
                {
                    var cell = ws.Ensure((int)c.Attribute("r"), (int)c.Attribute("c"));
                    string t = (string)c.Attribute("t");
                    cell.Value = t == "n" ? double.Parse(c.Value, CultureInfo.InvariantCulture)
                        : t == "b" ? c.Value == "1"
                        : t == "d" ? DateTime.Parse(c.Value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)
                        : t == "s" ? c.Value : (object)null;
                    cell.Formula = (string)c.Attribute("f");
                    if (c.Attribute("nf") != null) cell.Style.NumberFormat = (string)c.Attribute("nf");
                }
            }
            if (wb.SheetList.Count == 0) wb.SheetList.Add(new Worksheet(wb, "Sheet1"));
            wb.ActiveSheetObj = wb.ActiveSheetObj ?? wb.SheetList[0];
            foreach (var n in root.Elements("name"))
            {
                var scope = wb.FindSheet((string)n.Attribute("scope") ?? "");
                wb.NameList.Add(new NameClass(wb, scope, (string)n.Attribute("name"), wb.ParseTarget((string)n.Attribute("refersTo"), scope, false), (string)n.Attribute("visible") != "0"));
            }
            foreach (var p in root.Elements("xmlpart")) wb.CustomXMLParts.Add(p.Value, null);
        }
    }
}
