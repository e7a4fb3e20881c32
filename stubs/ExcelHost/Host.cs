// Stand-in for Excel and the VSTO loader, not Excel. Loads the add-in as VSTO does (the class marked
// [StartupObject] in the referenced pelroNix assembly, built through its (ApplicationFactory,
// IServiceProvider) constructor), runs its start-up in the VSTO order, registers it in COMAddIns,
// and plays Excel's window: ribbon, sheet grid, sheet tabs, workbook menu. Tests drive the same class.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Tools;
using Microsoft.Office.Tools.Ribbon;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using Excel = Microsoft.Office.Interop.Excel;

namespace ExcelHost
{
    public sealed class Host
    {
        public const string AddInAssembly = "pelroNix", ProgId = "pelroNix";

        public Excel.Application Application { get; } = new Excel.Application();
        public AddInBase AddIn { get; private set; }
        public IReadOnlyList<RibbonBase> Ribbons { get; private set; } = new RibbonBase[0];
        public HostWindow MainForm { get; private set; }
        public RibbonView RibbonView => MainForm.Ribbon;
        public SheetView SheetView => MainForm.Sheet;
        public Excel.Worksheet ActiveSheet => (object)Application.ActiveSheet as Excel.Worksheet;
        public CommandBar CellBar => Application.CommandBars["Cell"];
        bool stopped;

        Host() { }

        // Step 1 of the host: the application with one new workbook, the add-in through VSTO's start-up
        // sequence, then the window (shown only when showWindow). Call it on the thread that runs the UI.
        public static Host Start(bool showWindow) => Start(showWindow, null);

        public static Host Start(bool showWindow, string workbookPath)
        {
            var host = new Host();
            var app = host.Application;
            app.Workbooks.Add();
            var factory = new Microsoft.Office.Tools.Excel.ApplicationFactory();
            var type = FindStartupType(Assembly.Load(AddInAssembly));
            var ctor = type.GetConstructor(new[] { typeof(Microsoft.Office.Tools.Excel.ApplicationFactory), typeof(IServiceProvider) })
                ?? throw new MissingMethodException(type.FullName + " has no (ApplicationFactory, IServiceProvider) constructor.");
            try { host.AddIn = (AddInBase)ctor.Invoke(new object[] { factory, new Services(app) }); }
            catch (TargetInvocationException e) when (e.InnerException != null) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }

            host.AddIn.HostInitialize();
            app.COMAddIns.Add(ProgId, ProgId, host.AddIn.GetAutomationObject());   // the stand-in's COMAddIn holds the object itself
            LoadAutomationAddIns(app, type.Assembly);
            host.Ribbons = host.AddIn.CreateRibbons().OfType<RibbonBase>().ToList();
            foreach (var ribbon in host.Ribbons) ribbon.RaiseLoad();
            host.AddIn.HostFinishInitialization();
            if (!string.IsNullOrEmpty(workbookPath)) app.Workbooks.Open(Path.GetFullPath(workbookPath));

            host.MainForm = new HostWindow(host);
            foreach (var ribbon in host.Ribbons) ribbon.Invalidated += (s, e) => host.MainForm.Ribbon.RequestRefresh();
            host.RefreshView();
            if (showWindow) host.MainForm.Show();
            return host;
        }

        // Excel loads the automation add-ins its Options key lists as OPENn = /A "ProgID" and lists each in
        // AddIns under its CLSID.
        static void LoadAutomationAddIns(Excel.Application app, Assembly assembly)
        {
            using (var options = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Office\" + app.Version + @"\Excel\Options"))
                foreach (string progId in options.GetValueNames().Where(n => n.StartsWith("OPEN")).Select(n => options.GetValue(n) as string)
                             .Where(v => v != null && v.StartsWith("/A ")).Select(v => v.Substring(3).Trim('"')))
                {
                    Type type = assembly.GetTypes().FirstOrDefault(t => typeof(Extensibility.IDTExtensibility2).IsAssignableFrom(t)
                        && (t.GetCustomAttribute<System.Runtime.InteropServices.ProgIdAttribute>()?.Value ?? t.FullName) == progId);
                    if (type == null) continue;
                    var addIn = app.AddIns.Add(Path.Combine(type.GUID.ToString("B").ToUpperInvariant(), progId));
                    Array custom = new object[0];
                    var instance = (Extensibility.IDTExtensibility2)Activator.CreateInstance(type);
                    instance.OnConnection(app, Extensibility.ext_ConnectMode.ext_cm_Startup, addIn, ref custom);
                    // Its public methods are worksheet functions (the overload with the most parameters per name).
                    foreach (var m in type.GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.DeclaringType == type).GroupBy(m => m.Name).Select(g => g.OrderByDescending(x => x.GetParameters().Length).First()))
                        app.RegisterFunction(m.Name, args => m.Invoke(instance, m.GetParameters().Select((p, i) => i < args.Length ? args[i] : Type.Missing).ToArray()));
                }
        }

        // VSTO's rule: the class of the add-in assembly that carries [StartupObject] (the lowest index first).
        static Type FindStartupType(Assembly assembly)
        {
            Type[] types;
            try { types = assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            return types.Select(t => (type: t, mark: t.GetCustomAttribute<StartupObjectAttribute>()))
                       .Where(x => x.mark != null && typeof(AddInBase).IsAssignableFrom(x.type))
                       .OrderBy(x => x.mark.Index).Select(x => x.type).FirstOrDefault()
                   ?? throw new InvalidOperationException("No [StartupObject] add-in class in " + assembly.FullName + ".");
        }

        // The host's service provider: the add-in's GetHostItem asks it for the Application.
        sealed class Services : IServiceProvider
        {
            readonly Excel.Application app;
            public Services(Excel.Application app) { this.app = app; }
            public object GetService(Type serviceType) => serviceType == typeof(Excel.Application) ? app : null;
        }

        // ---- ribbon ----
        public IEnumerable<RibbonControl> AllControls() =>
            Ribbons.SelectMany(r => r.Tabs).SelectMany(t => t.Groups).SelectMany(g => Walk(g.Items));

        static IEnumerable<RibbonControl> Walk(IEnumerable<RibbonControl> items) =>
            items.SelectMany(c => new[] { c }.Concat(Walk(ChildrenOf(c))));

        internal static IEnumerable<RibbonControl> ChildrenOf(RibbonControl c) =>
            c is RibbonBox b ? b.Items : c is RibbonMenu m ? m.Items : c is RibbonSplitButton s ? (IEnumerable<RibbonControl>)s.Items : new RibbonControl[0];

        public RibbonControl FindControl(string name) => AllControls().FirstOrDefault(c => c.Name == name);

        RibbonControl Require(string name) => FindControl(name) ?? throw new ArgumentException("No ribbon control named '" + name + "'.", nameof(name));

        // A user can reach a control when it and every container up to its tab are visible (and enabled).
        public static bool IsReachable(RibbonControl control)
        {
            for (RibbonComponent c = control; c != null; c = c.Parent)
                if (!c.Visible || c is RibbonControl rc && !rc.Enabled) return false;
            return true;
        }

        // Clicks a button or split button by Name (menu and split-button items too); false when hidden or disabled.
        public bool Click(string controlName)
        {
            var control = Require(controlName);
            if (!IsReachable(control)) return false;
            if (control is RibbonButton b) b.PerformClick();
            else if (control is RibbonSplitButton s) s.PerformClick();
            else throw new ArgumentException("'" + controlName + "' is a " + control.GetType().Name + ", not a button.", nameof(controlName));
            RefreshView();
            return true;
        }

        // Picks the item with this label in a drop-down, as a user does.
        public void Select(string dropDownName, string itemLabel)
        {
            var dd = Require(dropDownName) as RibbonDropDown ?? throw new ArgumentException("'" + dropDownName + "' is not a drop-down.", nameof(dropDownName));
            int index = dd.Items.ToList().FindIndex(i => i.Label == itemLabel);
            if (index < 0) throw new ArgumentException("'" + dropDownName + "' has no item '" + itemLabel + "'.", nameof(itemLabel));
            dd.SelectItem(index);
            RefreshView();
        }

        // ---- sheet ----
        // Selects the cell(s), raises SheetBeforeRightClick and returns the Cell bar's visible controls (none when cancelled).
        public IReadOnlyList<CommandBarControl> RightClick(string address)
        {
            var ws = ActiveSheet ?? throw new InvalidOperationException("No active sheet.");
            Excel.Range target = ws.get_Range(address);
            Application.RaiseSheetSelectionChange(ws, target);
            var items = BeforeRightClick(ws, target);
            RefreshView();
            return items;
        }

        internal IReadOnlyList<CommandBarControl> BeforeRightClick(Excel.Worksheet ws, Excel.Range target) =>
            Application.RaiseSheetBeforeRightClick(ws, target) ? new List<CommandBarControl>() : VisibleControls(CellBar.Controls);

        internal static List<CommandBarControl> VisibleControls(CommandBarControls controls) =>
            controls.Cast<CommandBarControl>().Where(c => c.Visible).ToList();

        static IEnumerable<CommandBarControl> Flatten(CommandBarControls controls) =>
            VisibleControls(controls).SelectMany(c => new[] { c }.Concat(c is CommandBarPopup p ? Flatten(p.Controls) : new CommandBarControl[0]));

        // Runs a Cell-menu button (found by Tag or Caption, in pop-ups too), as picking it from the context menu does.
        public void RunCellCommand(string captionOrTag)
        {
            var button = Flatten(CellBar.Controls).OfType<CommandBarButton>()
                             .FirstOrDefault(b => b.Tag == captionOrTag || b.Caption == captionOrTag || b.Caption.Replace("&", "") == captionOrTag)
                         ?? throw new ArgumentException("No visible Cell-menu button '" + captionOrTag + "'.", nameof(captionOrTag));
            if (!button.Enabled) throw new InvalidOperationException("Cell-menu button '" + captionOrTag + "' is disabled.");
            button.Execute();
            RefreshView();
        }

        // Types text into a cell of the active sheet, as the grid does (raises SheetChange).
        public void Edit(string address, string text)
        {
            var ws = ActiveSheet ?? throw new InvalidOperationException("No active sheet.");
            SetCellInput(ws, ws.get_Range(address), text);
            RefreshView();
        }

        internal void SetCellInput(Excel.Worksheet ws, Excel.Range cell, string text)
        {
            if (text.StartsWith("=")) cell.Formula = text; else cell.Value = text;
            Application.RaiseSheetChange(ws, cell);
        }

        // Clicks a hyperlink cell of the active sheet, as the grid does; false when the cell holds none.
        public bool FollowHyperlink(string address)
        {
            var ws = ActiveSheet ?? throw new InvalidOperationException("No active sheet.");
            Excel.Range cell = ws.get_Range(address);
            bool followed = FollowHyperlink(ws, cell.Row, cell.Column);
            RefreshView();
            return followed;
        }

        // Excel goes to a link's place in the workbook (SubAddress), then raises SheetFollowHyperlink.
        internal bool FollowHyperlink(Excel.Worksheet ws, int row, int column)
        {
            Excel.Range cell = ws.Cells[row, column];
            var link = cell.Hyperlinks.Cast<Excel.Hyperlink>().FirstOrDefault();
            if (link == null) return false;
            string sub = link.SubAddress ?? "";
            int bang = sub.LastIndexOf('!');
            try
            {
                Excel.Workbook book = ws.Parent;
                Excel.Worksheet sheet = bang < 0 ? ws : book.Worksheets[sub.Substring(0, bang).Trim('\'').Replace("''", "'")];
                if (sub.Length > 0) sheet.get_Range(sub.Substring(bang + 1)).Select();
            }
            catch (System.Runtime.InteropServices.COMException) { }   // Excel reports "Reference isn't valid" and stays put
            Application.RaiseSheetFollowHyperlink(ws, link);
            return true;
        }

        // ---- view ----
        public void RefreshView()
        {
            if (MainForm == null || MainForm.IsDisposed) return;
            MainForm.Ribbon.RefreshRibbon();
            MainForm.Sheet.RefreshSheet();
        }

        // Runs a user action from the window: errors go to a message box, then the view is refreshed.
        internal void UiAction(Action action, bool refreshSheet = true)
        {
            try { action(); }
            catch (Exception e) { ShowError(e); }
            if (MainForm == null || MainForm.IsDisposed) return;
            if (MainForm.IsHandleCreated)
                MainForm.BeginInvoke((Action)(() => { if (!MainForm.IsDisposed) { MainForm.Ribbon.RefreshRibbon(); if (refreshSheet) MainForm.Sheet.RefreshSheet(); } }));
            else { MainForm.Ribbon.RefreshRibbon(); if (refreshSheet) MainForm.Sheet.RefreshSheet(); }
        }

        internal void ShowError(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            Console.Error.WriteLine(e);
            MessageBox.Show(MainForm, e.Message, "pelroNix", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        // Closing the host: the add-in's Shutdown, then the window goes.
        public void Stop() => Stop(false);

        internal void Stop(bool windowClosed)
        {
            if (stopped) return;
            stopped = true;
            try { AddIn?.HostShutdown(); }
            catch (Exception e) when (windowClosed) { Console.Error.WriteLine("pelroNix: Shutdown failed: " + e); }
            finally
            {
                if (!windowClosed && MainForm != null && !MainForm.IsDisposed) { MainForm.Close(); MainForm.Dispose(); }
            }
        }
    }

    // Excel's main window: workbook menu, ribbon, grid with sheet tabs.
    public sealed class HostWindow : Form
    {
        readonly Host host;
        readonly ToolStripMenuItem windowMenu;
        readonly Timer poll = new Timer { Interval = 500 };
        public RibbonView Ribbon { get; }
        public SheetView Sheet { get; }

        internal HostWindow(Host host)
        {
            this.host = host;
            Name = "ExcelHost";
            Text = "Excel stand-in — pelroNix";
            ClientSize = new Size(1100, 700);
            Sheet = new SheetView(host) { Dock = DockStyle.Fill };
            Ribbon = new RibbonView(host);
            var menu = new MenuStrip { Name = "menuBar" };
            var book = new ToolStripMenuItem("&Workbook") { Name = "menuWorkbook" };
            book.DropDownItems.AddRange(new ToolStripItem[]
            {
                Item("&New", "menuNew", Keys.Control | Keys.N, () => host.Application.Workbooks.Add()),
                Item("&Open...", "menuOpen", Keys.Control | Keys.O, OpenBook),
                Item("&Save", "menuSave", Keys.Control | Keys.S, () => SaveBook(host.Application.ActiveWorkbook, false)),
                Item("Save &As...", "menuSaveAs", Keys.F12, () => SaveBook(host.Application.ActiveWorkbook, true)),
                Item("&Close", "menuClose", Keys.Control | Keys.W, CloseBook),
            });
            windowMenu = new ToolStripMenuItem("W&indow") { Name = "menuWindow" };
            windowMenu.DropDownItems.Add("(none)");   // a drop-down needs an item to open; filled when opened
            windowMenu.DropDownOpening += (s, e) => FillWindowMenu();
            menu.Items.AddRange(new ToolStripItem[] { book, windowMenu });
            Controls.Add(Sheet);
            Controls.Add(Ribbon);
            Controls.Add(menu);
            MainMenuStrip = menu;
            poll.Tick += (s, e) => { Ribbon.RefreshRibbon(); Sheet.Poll(); };
            Shown += (s, e) => poll.Start();
            Activated += (s, e) => host.RefreshView();   // back from a dialog of the add-in
            FormClosed += (s, e) => { poll.Stop(); host.Stop(true); };
        }

        ToolStripMenuItem Item(string text, string name, Keys keys, Action action)
        {
            var item = new ToolStripMenuItem(text) { Name = name, ShortcutKeys = keys };
            item.Click += (s, e) => host.UiAction(action);
            return item;
        }

        void OpenBook()
        {
            using (var dlg = new OpenFileDialog { Title = "Open", Filter = "Workbooks (*.xlsx;*.xlsm;*.xls)|*.xlsx;*.xlsm;*.xls|All files (*.*)|*.*" })
                if (dlg.ShowDialog(this) == DialogResult.OK) host.Application.Workbooks.Open(dlg.FileName);
        }

        bool SaveBook(Excel.Workbook wb, bool saveAs)
        {
            if (wb == null) return false;
            if (!saveAs && !string.IsNullOrEmpty(wb.Path)) { wb.Save(); return true; }
            using (var dlg = new SaveFileDialog { Title = "Save As", FileName = wb.Name, DefaultExt = "xlsx", Filter = "Workbooks (*.xlsx)|*.xlsx|All files (*.*)|*.*" })
            {
                if (!string.IsNullOrEmpty(wb.Path)) dlg.InitialDirectory = wb.Path;
                if (dlg.ShowDialog(this) != DialogResult.OK) return false;
                wb.SaveAs(dlg.FileName);
                return true;
            }
        }

        void CloseBook()
        {
            var wb = host.Application.ActiveWorkbook;
            if (wb == null) return;
            if (!wb.Saved)
            {
                var answer = MessageBox.Show(this, "Do you want to save the changes you made to '" + wb.Name + "'?", Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                if (answer == DialogResult.Cancel || answer == DialogResult.Yes && !SaveBook(wb, false)) return;
            }
            wb.Close(false);
        }

        void FillWindowMenu()
        {
            foreach (var old in windowMenu.DropDownItems.Cast<ToolStripItem>().ToList()) old.Dispose();
            windowMenu.DropDownItems.Clear();
            int n = 0;
            foreach (Excel.Workbook wb in host.Application.Workbooks)
            {
                var item = new ToolStripMenuItem(++n + " " + wb.Name) { Name = "window_" + wb.Name, Checked = wb == host.Application.ActiveWorkbook };
                item.Click += (s, e) => host.UiAction(wb.Activate);
                windowMenu.DropDownItems.Add(item);
            }
            if (n == 0) windowMenu.DropDownItems.Add(new ToolStripMenuItem("(no workbooks)") { Enabled = false });
        }
    }
}
