// Stand-in for the host (Excel), not the real Microsoft.Office.Interop.Excel API.
// The Application object: state, workbooks, Evaluate/ConvertFormula/Run, and the application
// events the add-in handles (raised here where Excel raises them, and through public Raise*
// methods for the UI-driven ones). Written from the add-in's call sites.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Imitates Excel's Application object in memory. It keeps the open workbooks and plain
    /// settings, and resolves Evaluate text as a reference, a defined name, a literal or a call of
    /// a host-registered worksheet function. It runs macros that the host registered by name.
    /// Application events fire only while EnableEvents is true, either from the internal On*
    /// methods or from the public Raise* methods that the host calls for user actions.
    /// </summary>
    public delegate void AppEvents_WorkbookOpenEventHandler(Workbook Wb);
    public delegate void AppEvents_WorkbookBeforeCloseEventHandler(Workbook Wb, ref bool Cancel);
    public delegate void AppEvents_WorkbookBeforeSaveEventHandler(Workbook Wb, bool SaveAsUI, ref bool Cancel);
    public delegate void AppEvents_WorkbookAfterSaveEventHandler(Workbook Wb, bool Success);
    public delegate void AppEvents_WorkbookActivateEventHandler(Workbook Wb);
    public delegate void AppEvents_SheetActivateEventHandler(object Sh);
    public delegate void AppEvents_SheetChangeEventHandler(object Sh, Range Target);
    public delegate void AppEvents_SheetSelectionChangeEventHandler(object Sh, Range Target);
    public delegate void AppEvents_SheetBeforeRightClickEventHandler(object Sh, Range Target, ref bool Cancel);
    public delegate void AppEvents_SheetFollowHyperlinkEventHandler(object Sh, Hyperlink Target);

    public class Application
    {
        readonly Dictionary<string, Func<object[], object>> macros = new Dictionary<string, Func<object[], object>>(StringComparer.OrdinalIgnoreCase);
        XlCutCopyMode cutCopyMode;
        internal Clip Clipboard;

        public Application()
        {
            Workbooks = new Workbooks(this);
            Dialogs = new Dialogs(this);
        }

        public Workbooks Workbooks { get; }
        public Workbook ActiveWorkbook { get; internal set; }
        public dynamic ActiveSheet => ActiveWorkbook?.ActiveSheetObj;
        public Range ActiveCell => ActiveWorkbook?.ActiveSheetObj?.CurrentActiveCell;
        public dynamic Selection => ActiveWorkbook?.ActiveSheetObj?.CurrentSelection;
        public bool ScreenUpdating { get; set; } = true;
        public bool EnableEvents { get; set; } = true;
        public bool DisplayAlerts { get; set; } = true;
        public bool Interactive { get; set; } = true;
        public XlCalculation Calculation { get; set; } = XlCalculation.xlCalculationAutomatic;
        public XlMousePointer Cursor { get; set; } = XlMousePointer.xlDefault;
        public dynamic StatusBar { get; set; } = false;
        /// <summary>
        /// This is a fixed value in this stub, whereas Excel reports the version of the running
        /// installation.
        /// </summary>
        public string Version => "16.0";
        public bool HasQuit { get; private set; }   // for the host program: Quit() was called
        public COMAddIns COMAddIns { get; } = new COMAddIns();
        public AddIns AddIns { get; } = new AddIns();
        public CommandBars CommandBars { get; } = new CommandBars();
        public Dialogs Dialogs { get; }
        public WorksheetFunction WorksheetFunction { get; } = new WorksheetFunction();

        // Setting 0 (false) ends copy mode and drops the copied cells.
        public XlCutCopyMode CutCopyMode
        {
            get => Clipboard == null ? 0 : cutCopyMode;
            set { cutCopyMode = value; if (value == 0) Clipboard = null; }
        }

        // A reference ("A1", "=Sheet1!$A$1:$B$2", R1C1 too) gives its Range; a defined name its target;
        // a number, string literal or TRUE/FALSE its value; a call of a registered worksheet function its
        // result; anything else comes back as the text.
        public dynamic Evaluate(object Name)
        {
            if (!(Name is string text)) return Name;
            string s = text.Trim().TrimStart('=').Trim();
            var sheet = ActiveWorkbook?.ActiveSheetObj;
            var parsed = Ref.Parse(s) ?? Ref.Parse(s, true, 1, 1);
            if (parsed != null && ActiveWorkbook != null)
            {
                var target = parsed.Sheet != null ? ActiveWorkbook.FindSheet(parsed.Sheet) : sheet;
                if (target != null) return new Range(target, parsed.Areas.ToArray());
            }
            var name = ActiveWorkbook?.Names.Find(s, sheet);
            if (name != null) return name.Target is Range r ? r : Evaluate((string)name.RefersTo);
            if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) return d;
            if (s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"') return s.Substring(1, s.Length - 2).Replace("\"\"", "\"");
            if (s.Equals("TRUE", StringComparison.OrdinalIgnoreCase) || s.Equals("FALSE", StringComparison.OrdinalIgnoreCase)) return s.Length == 4;
            var called = sheet == null ? _Worksheet.NoValue : Udf.Evaluate(sheet, 0, 0, s);   // a registered worksheet function's call
            // Text that is none of the recognised forms is returned as it stands here, whereas
            // Excel calculates any formula and gives an error value for one it cannot evaluate.
            return called != _Worksheet.NoValue ? called : s;
        }

        // Converts the references in a formula between A1 and R1C1, relative to RelativeTo (default A1).
        public dynamic ConvertFormula(object Formula, XlReferenceStyle FromReferenceStyle, object ToReferenceStyle = null, object ToAbsolute = null, object RelativeTo = null)
        {
            string f = Convert.ToString(Formula, CultureInfo.InvariantCulture) ?? "";
            var to = Ref.IsMissing(ToReferenceStyle) ? FromReferenceStyle : (XlReferenceStyle)Convert.ToInt32(ToReferenceStyle);
            var rel = RelativeTo as Range;
            int row = rel?.Row ?? 1, col = rel?.Column ?? 1;
            if (to == FromReferenceStyle) return f;
            return to == XlReferenceStyle.xlR1C1 ? Ref.A1ToR1C1(f, row, col) : Ref.R1C1ToA1(f, row, col);
        }

        // Worksheet functions of automation add-ins, registered by the host; Caller is the cell being calculated.
        readonly Dictionary<string, Func<object[], object>> functions = new Dictionary<string, Func<object[], object>>(StringComparer.OrdinalIgnoreCase);
        public void RegisterFunction(string name, Func<object[], object> function) => functions[name] = function;
        internal Func<object[], object> Function(string name) => functions.TryGetValue(name, out var f) ? f : null;
        public dynamic Caller { get; internal set; }

        // Runs a macro registered by the host (by full name or by the part after '!' / the last '.').
        public void RegisterMacro(string name, Func<object[], object> macro) => macros[name] = macro;

        public dynamic Run(object Macro = null, params object[] Args)
        {
            string name = Convert.ToString(Macro) ?? "";
            string shortName = name.Substring(name.LastIndexOf('!') + 1);
            if (macros.TryGetValue(name, out var fn) || macros.TryGetValue(shortName, out fn) || macros.TryGetValue(shortName.Substring(shortName.LastIndexOf('.') + 1), out fn))
                return fn(Args ?? new object[0]);
            // A macro that is not registered gives null here, whereas Excel raises a COM error
            // when it cannot find or run the macro.
            return null;
        }

        public Range Intersect(Range Arg1, Range Arg2, params object[] More)
        {
            var ranges = new[] { Arg1, Arg2 }.Concat((More ?? new object[0]).OfType<Range>()).ToList();
            if (ranges.Any(r => r == null || r.Sheet != Arg1.Sheet)) return null;
            IEnumerable<Area> acc = Arg1.areas;
            foreach (var r in ranges.Skip(1))
                acc = acc.SelectMany(a => r.areas.Select(b => a.Intersect(b))).Where(x => x != null).Select(x => x.Value).ToList();
            var list = acc.ToArray();
            return list.Length == 0 ? null : new Range(Arg1.Sheet, list);
        }

        public Range Union(Range Arg1, Range Arg2, params object[] More)
        {
            var ranges = new[] { Arg1, Arg2 }.Concat((More ?? new object[0]).OfType<Range>()).ToList();
            var areas = new List<Area>();
            foreach (var a in ranges.SelectMany(r => r.areas))
                if (!areas.Any(x => x.Contains(a.R1, a.C1) && x.Contains(a.R2, a.C2))) areas.Add(a);
            return new Range(Arg1.Sheet, areas.ToArray());
        }

        // Closes every workbook without saving (WorkbookBeforeClose is raised for each).
        public void Quit()
        {
            HasQuit = true;
            // Each workbook is closed with its changes discarded, whereas Excel, with alerts on,
            // first asks whether to save modified workbooks.
            foreach (Workbook wb in Workbooks) wb.Close(false);
        }

        // ---- events ----
        public event AppEvents_WorkbookOpenEventHandler WorkbookOpen;
        public event AppEvents_WorkbookBeforeCloseEventHandler WorkbookBeforeClose;
        public event AppEvents_WorkbookBeforeSaveEventHandler WorkbookBeforeSave;
        public event AppEvents_WorkbookAfterSaveEventHandler WorkbookAfterSave;
        public event AppEvents_WorkbookActivateEventHandler WorkbookActivate;
        public event AppEvents_SheetActivateEventHandler SheetActivate;
        public event AppEvents_SheetChangeEventHandler SheetChange;
        public event AppEvents_SheetSelectionChangeEventHandler SheetSelectionChange;
        public event AppEvents_SheetBeforeRightClickEventHandler SheetBeforeRightClick;
        public event AppEvents_SheetFollowHyperlinkEventHandler SheetFollowHyperlink;

        internal void OnWorkbookOpen(Workbook wb) { if (EnableEvents) WorkbookOpen?.Invoke(wb); }
        internal void OnWorkbookBeforeClose(Workbook wb, ref bool cancel) { if (EnableEvents) WorkbookBeforeClose?.Invoke(wb, ref cancel); }
        internal void OnWorkbookBeforeSave(Workbook wb, bool saveAsUI, ref bool cancel) { if (EnableEvents) WorkbookBeforeSave?.Invoke(wb, saveAsUI, ref cancel); }
        internal void OnWorkbookAfterSave(Workbook wb, bool success) { if (EnableEvents) WorkbookAfterSave?.Invoke(wb, success); }
        internal void OnWorkbookActivate(Workbook wb) { if (EnableEvents) WorkbookActivate?.Invoke(wb); }
        internal void OnSheetActivate(Worksheet sh) { if (EnableEvents) SheetActivate?.Invoke(sh); }
        internal void OnSheetSelectionChange(Worksheet sh, Range target) { if (EnableEvents) SheetSelectionChange?.Invoke(sh, target); }

        // For the host program: events that come from the user interface.
        public void RaiseSheetChange(Worksheet Sh, Range Target) { Sh.Changed(); if (EnableEvents) SheetChange?.Invoke(Sh, Target); }
        public void RaiseSheetSelectionChange(Worksheet Sh, Range Target) => Sh.SelectRange(Target, Target.IsSingleCell ? Target : new Range(Sh, new Area(Target.Row, Target.Column, Target.Row, Target.Column)));
        public bool RaiseSheetBeforeRightClick(Worksheet Sh, Range Target)
        {
            bool cancel = false;
            if (EnableEvents) SheetBeforeRightClick?.Invoke(Sh, Target, ref cancel);
            return cancel;
        }
        public void RaiseSheetFollowHyperlink(Worksheet Sh, Hyperlink Target) { if (EnableEvents) SheetFollowHyperlink?.Invoke(Sh, Target); }
    }

    // Excel's worksheet functions as code calls them: NUMBERVALUE only.
    public class WorksheetFunction
    {
        // Text to a number with the given separators (empty text gives 0); other text throws, as in Excel.
        public double NumberValue(object Arg1, object Arg2 = null, object Arg3 = null)
        {
            // When the separators are omitted, this stub uses "." for decimals and "," for groups,
            // whereas Excel takes both from the current locale.
            string text = Convert.ToString(Arg1).Trim(), group = Convert.ToString(Arg3 ?? ",");
            if (group != "") text = text.Replace(group, "");
            return text == "" ? 0 : double.Parse(text.Replace(Convert.ToString(Arg2 ?? "."), "."), NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }

    // Application.Dialogs[xlDialogEditColor].Show(index, r, g, b): picks a colour into the workbook palette.
    public sealed class Dialogs
    {
        readonly Application app;
        internal Dialogs(Application app) { this.app = app; }
        public Dialog this[XlBuiltInDialog Index] => new Dialog(app, Index);
        // The host may replace the colour picker: (initial colour) -> chosen colour, or null when cancelled.
        public Func<System.Drawing.Color, System.Drawing.Color?> ColorPicker { get; set; } = initial =>
        {
            using (var dlg = new System.Windows.Forms.ColorDialog { Color = initial, FullOpen = true })
                return dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK ? dlg.Color : (System.Drawing.Color?)null;
        };
    }

    public sealed class Dialog
    {
        readonly Application app; readonly XlBuiltInDialog kind;
        internal Dialog(Application app, XlBuiltInDialog kind) { this.app = app; this.kind = kind; }

        public bool Show(params object[] Args)
        {
            // Only the edit-colour dialog is handled here, and any other built-in dialog returns
            // false without appearing, unlike Excel, which displays it.
            if (kind != XlBuiltInDialog.xlDialogEditColor || app.ActiveWorkbook == null) return false;
            int index = Args.Length > 0 ? Convert.ToInt32(Args[0]) : 1;
            int Arg(int i) => Args.Length > i && !Ref.IsMissing(Args[i]) ? Convert.ToInt32(Args[i]) : 0;
            var initial = Args.Length > 3 ? System.Drawing.Color.FromArgb(Arg(1), Arg(2), Arg(3)) : System.Drawing.Color.FromArgb(unchecked((int)0xFF000000) | app.ActiveWorkbook.Palette[index - 1]);
            var chosen = app.Dialogs.ColorPicker(initial);
            if (chosen == null) return false;
            app.ActiveWorkbook.SetColor(index, chosen.Value.R + chosen.Value.G * 256 + chosen.Value.B * 65536);
            return true;
        }
    }

    public sealed class AddIn
    {
        internal AddIn(string fullName) { FullName = fullName; }
        public string FullName { get; }
        public string Path => System.IO.Path.GetDirectoryName(FullName);
        public bool Installed { get; set; }
    }

    public sealed class AddIns : IEnumerable
    {
        readonly List<AddIn> list = new List<AddIn>();
        // For the host program (the add-in only enumerates): registers an Excel add-in file.
        public AddIn Add(string Filename, object CopyFile = null) { var a = new AddIn(Filename); list.Add(a); return a; }
        public IEnumerator GetEnumerator() => list.GetEnumerator();
    }

    public sealed class Window { }   // only named by a using alias in the add-in
}
