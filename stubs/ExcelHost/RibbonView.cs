// Stand-in for Excel and the VSTO loader, not Excel: draws the add-in's ribbons (one tab page per
// RibbonTab, a labelled box per group, WinForms controls named after the ribbon controls) and routes
// clicks and selections to PerformClick()/SelectItem(). Redrawn when the ribbon state changes.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Tools.Ribbon;

namespace ExcelHost
{
    public sealed class RibbonView : TabControl
    {
        const int Slot = 26, Rows = 3, Inner = Slot * Rows, Top0 = 18;
        readonly Host host;
        readonly Dictionary<(Image, int), Image> scaled = new Dictionary<(Image, int), Image>();
        readonly List<(ComboBox box, RibbonDropDown dd)> combos = new List<(ComboBox, RibbonDropDown)>();
        readonly ToolTip tips = new ToolTip();
        ContextMenuStrip openMenu;
        string signature;
        bool syncing, pending;

        public RibbonView(Host host)
        {
            this.host = host;
            Name = "ribbon";
            Dock = DockStyle.Top;
            Height = Inner + Top0 + 38;
        }

        // Ribbon.Invalidate(): redraw once the current action is over.
        public void RequestRefresh()
        {
            if (!IsHandleCreated || pending) return;   // without a window the host refreshes after each action
            pending = true;
            try { BeginInvoke((Action)(() => { pending = false; RefreshRibbon(); })); }
            catch (InvalidOperationException) { pending = false; }
        }

        // Rebuilds when anything drawn changed (labels, visibility, items, ...), else only syncs the drop-downs.
        public void RefreshRibbon()
        {
            string now = Signature();
            if (now != signature) { signature = now; Rebuild(); }
            SyncCombos();
        }

        string Signature()
        {
            var sb = new StringBuilder();
            foreach (var ribbon in host.Ribbons)
                foreach (var tab in ribbon.Tabs)
                {
                    sb.Append("T|").Append(tab.Name).Append('|').Append(tab.Label).Append('|').Append(tab.Visible).Append('\n');
                    foreach (var g in tab.Groups)
                    {
                        sb.Append("G|").Append(g.Name).Append('|').Append(g.Label).Append('|').Append(g.Visible).Append('\n');
                        foreach (var c in g.Items) Describe(sb, c, 1);
                    }
                }
            return sb.ToString();
        }

        // Menus and split-button lists are read when opened, so only what is on the face of the ribbon counts here.
        static void Describe(StringBuilder sb, RibbonControl c, int depth)
        {
            sb.Append(depth).Append(c.GetType().Name).Append('|').Append(c.Name).Append('|').Append(c.Label).Append('|').Append(c.Visible).Append(c.Enabled)
              .Append('|').Append(c.ScreenTip).Append('|').Append(c.SuperTip);
            switch (c)
            {
                case RibbonButton b: sb.Append(b.ShowLabel).Append(ImageOf(b.Image, b.ShowImage)).Append(b.ControlSize); break;
                case RibbonMenu m: sb.Append(ImageOf(m.Image, m.ShowImage)).Append(m.ControlSize); break;
                case RibbonSplitButton s: sb.Append(ImageOf(s.Image, s.ShowImage)).Append(s.ControlSize); break;
                case RibbonDropDown d: sb.Append(d.ShowLabel).Append(d.SizeString).Append(string.Join("\u0001", d.Items.Select(i => i.Label))); break;
                case RibbonBox x: sb.Append(x.BoxStyle); foreach (var i in x.Items) { sb.Append('\n'); Describe(sb, i, depth + 1); } break;
            }
            sb.Append('\n');
        }

        static string ImageOf(Image image, bool show) => show && image != null ? "i" + RuntimeHelpers.GetHashCode(image) : "-";

        void Rebuild()
        {
            string selected = SelectedTab?.Name;
            combos.Clear();
            SuspendLayout();
            var old = TabPages.Cast<TabPage>().ToList();
            TabPages.Clear();
            foreach (var page in old) page.Dispose();
            foreach (var ribbon in host.Ribbons)
                foreach (var tab in ribbon.Tabs.Where(t => t.Visible))
                {
                    // Every visible RibbonTab gets its own page here, labelled by its Label or
                    // Name. This holds even for a tab whose ControlId names a built-in Excel tab,
                    // which Excel would merge its groups into.
                    var page = new TabPage(string.IsNullOrEmpty(tab.Label) ? tab.Name : tab.Label) { Name = tab.Name, AutoScroll = true, BackColor = Color.WhiteSmoke };
                    int x = 4;
                    foreach (var group in tab.Groups.Where(g => g.Visible))
                    {
                        var box = BuildGroup(group);
                        box.Location = new Point(x, 2);
                        page.Controls.Add(box);
                        x += box.Width + 4;
                    }
                    TabPages.Add(page);
                }
            var again = TabPages.Cast<TabPage>().FirstOrDefault(p => p.Name == selected);
            if (again != null) SelectedTab = again;
            ResumeLayout();
        }

        // Controls go in columns of three slots, as on the ribbon; a large control takes a whole column.
        GroupBox BuildGroup(RibbonGroup group)
        {
            var box = new GroupBox { Text = group.Label, Name = group.Name, Height = Inner + Top0 + 6 };
            int x = 6, y = 0, width = 0;
            foreach (var item in group.Items)
            {
                var c = Make(item, out int slots);
                if (!item.Visible) { c.Visible = false; box.Controls.Add(c); continue; }
                if (y > 0 && y + slots > Rows) { x += width + 3; y = 0; width = 0; }
                c.Location = new Point(x, Top0 + y * Slot);
                box.Controls.Add(c);
                y += slots;
                width = Math.Max(width, c.Width);
                if (y >= Rows) { x += width + 3; y = 0; width = 0; }
            }
            if (y > 0) x += width + 3;
            box.Width = Math.Max(x + 3, TextRenderer.MeasureText(group.Label, Font).Width + 16);
            return box;
        }

        static bool IsLarge(RibbonControl c) =>
            (c as RibbonButton)?.ControlSize == RibbonControlSize.RibbonControlSizeLarge ||
            (c as RibbonMenu)?.ControlSize == RibbonControlSize.RibbonControlSizeLarge ||
            (c as RibbonSplitButton)?.ControlSize == RibbonControlSize.RibbonControlSizeLarge;

        // One drawn control per ribbon control, named after it; `slots` is the height it takes (1..3).
        Control Make(RibbonControl item, out int slots)
        {
            bool large = IsLarge(item);
            slots = large ? Rows : 1;
            Control c;
            switch (item)
            {
                case RibbonButton b:
                    c = MakeButton(b.Name, b.ShowLabel ? b.Label : "", b.ShowImage ? b.Image : null, large);
                    c.Click += (s, e) => host.UiAction(b.PerformClick);
                    break;
                case RibbonMenu m:
                    var menuButton = MakeButton(m.Name, m.Label + " ▾", m.ShowImage ? m.Image : null, large);
                    menuButton.Click += (s, e) => ShowMenu(menuButton, m.Items);
                    c = menuButton;
                    break;
                case RibbonSplitButton sb:
                    c = MakeSplit(sb, large);
                    break;
                case RibbonDropDown dd:
                    c = MakeDropDown(dd);
                    break;
                case RibbonBox bx:
                    c = MakeBox(bx, out slots);
                    break;
                default:
                    // Check boxes, toggle buttons, edit boxes, combo boxes, galleries and other
                    // ribbon controls not matched above are drawn only as a plain label here. They
                    // take no input and raise no events, unlike in Excel, where they are live
                    // controls.
                    c = new Label { Name = item.Name, Text = item.Label, AutoSize = true, Height = Slot - 2 };
                    break;
            }
            c.Enabled = item.Enabled;
            // Excel shows ScreenTip as a bold title above the SuperTip text. Here both are joined
            // into one plain tooltip.
            string tip = (item.ScreenTip + "\n" + item.SuperTip).Trim();
            if (tip.Length > 0) tips.SetToolTip(c, tip);
            return c;
        }

        Button MakeButton(string name, string text, Image image, bool large)
        {
            int size = large ? 32 : 16;
            text = text ?? "";
            var img = image == null ? null : Scaled(image, size);
            var textSize = TextRenderer.MeasureText(text.Length > 0 ? text : " ", Font);
            var b = new Button
            {
                Name = name, Text = text, Image = img, FlatStyle = FlatStyle.Flat, BackColor = Color.White,
                TextImageRelation = large ? TextImageRelation.ImageAboveText : TextImageRelation.ImageBeforeText,
                ImageAlign = large ? ContentAlignment.TopCenter : ContentAlignment.MiddleLeft,
                TextAlign = large ? ContentAlignment.BottomCenter : ContentAlignment.MiddleLeft,
                UseMnemonic = false,
            };
            b.FlatAppearance.BorderColor = Color.Gainsboro;
            b.Size = large
                ? new Size(Math.Max(textSize.Width + 12, size + 16), Inner - 2)
                : new Size(textSize.Width + (img != null ? size + 4 : 0) + (text.Length > 0 ? 14 : 8), Slot - 2);
            return b;
        }

        Image Scaled(Image image, int size)
        {
            if (!scaled.TryGetValue((image, size), out var s)) scaled[(image, size)] = s = new Bitmap(image, size, size);
            return s;
        }

        Control MakeSplit(RibbonSplitButton sb, bool large)
        {
            var main = MakeButton(sb.Name, sb.Label, sb.ShowImage ? sb.Image : null, large);
            main.Click += (s, e) => host.UiAction(sb.PerformClick);
            var arrow = new Button { Name = sb.Name + "_arrow", Text = "▾", FlatStyle = FlatStyle.Flat, BackColor = Color.White, Enabled = sb.Enabled };
            arrow.FlatAppearance.BorderColor = Color.Gainsboro;
            var panel = new Panel { Name = sb.Name + "_split" };
            if (large) { main.Height -= 18; arrow.Bounds = new Rectangle(0, main.Height, main.Width, 18); panel.Size = new Size(main.Width, Inner - 2); }
            else { arrow.Bounds = new Rectangle(main.Width, 0, 18, main.Height); panel.Size = new Size(main.Width + 18, main.Height); }
            arrow.Click += (s, e) => ShowMenu(arrow, sb.Items);
            panel.Controls.Add(main);
            panel.Controls.Add(arrow);
            return panel;
        }

        Control MakeDropDown(RibbonDropDown dd)
        {
            var panel = new Panel { Name = dd.Name + "_panel", Height = Slot - 2 };
            int x = 0;
            if (dd.ShowLabel && !string.IsNullOrEmpty(dd.Label))
            {
                var label = new Label { Text = dd.Label, AutoSize = false, TextAlign = ContentAlignment.MiddleLeft, UseMnemonic = false };
                label.Bounds = new Rectangle(0, 0, TextRenderer.MeasureText(dd.Label, Font).Width + 4, Slot - 2);
                panel.Controls.Add(label);
                x = label.Width + 2;
            }
            string sizing = !string.IsNullOrEmpty(dd.SizeString) ? dd.SizeString : dd.Items.Select(i => i.Label ?? "").DefaultIfEmpty("").OrderByDescending(s => s.Length).First();
            var combo = new ComboBox { Name = dd.Name, DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(x, 1) };
            combo.Width = Math.Max(80, Math.Min(260, TextRenderer.MeasureText(sizing, Font).Width + 30));
            // Only the items' labels are listed. Item images, which Excel shows in a drop-down,
            // are not drawn here.
            combo.Items.AddRange(dd.Items.Select(i => (object)(i.Label ?? "")).ToArray());
            combo.SelectedIndexChanged += (s, e) =>
            {
                if (syncing || combo.SelectedIndex < 0) return;
                int index = combo.SelectedIndex;
                host.UiAction(() => dd.SelectItem(index));
            };
            panel.Controls.Add(combo);
            panel.Width = x + combo.Width + 2;
            combos.Add((combo, dd));
            return panel;
        }

        // A box lays its items in a row (Horizontal) or in a column (Vertical, wrapping after three).
        Control MakeBox(RibbonBox bx, out int slots)
        {
            var panel = new Panel { Name = bx.Name };
            int x = 0, y = 0, width = 0, height = 0, rowsUsed = 0;
            foreach (var item in bx.Items)
            {
                var c = Make(item, out _);
                if (!item.Visible) { c.Visible = false; panel.Controls.Add(c); continue; }
                if (bx.BoxStyle == RibbonBoxStyle.Vertical)
                {
                    if (y >= Rows) { x += width + 3; y = 0; width = 0; }
                    c.Location = new Point(x, y * Slot);
                    y++; rowsUsed = Math.Max(rowsUsed, y);
                    width = Math.Max(width, c.Width);
                    height = Math.Max(height, c.Bottom);
                }
                else
                {
                    c.Location = new Point(x, 0);
                    x += c.Width + 2;
                    rowsUsed = 1;
                    height = Math.Max(height, c.Bottom);
                }
                panel.Controls.Add(c);
            }
            int right = panel.Controls.Cast<Control>().Where(c => c.Visible).Select(c => c.Right).DefaultIfEmpty(0).Max();
            panel.Size = new Size(Math.Max(1, right), Math.Max(1, height));
            slots = Math.Max(1, rowsUsed);
            return panel;
        }

        void SyncCombos()
        {
            syncing = true;
            try
            {
                foreach (var (box, dd) in combos)
                {
                    int want = dd.SelectedItemIndex < box.Items.Count ? dd.SelectedItemIndex : -1;
                    if (box.SelectedIndex != want) box.SelectedIndex = want;
                }
            }
            finally { syncing = false; }
        }

        // ---- menus: built from the items when opened (so Dynamic menus show their current items) ----
        void ShowMenu(Control owner, IEnumerable<RibbonControl> items)
        {
            openMenu?.Dispose();
            openMenu = new ContextMenuStrip { Name = owner.Name + "_menu" };
            Fill(openMenu.Items, items);
            openMenu.Show(owner, new Point(0, owner.Height));
        }

        void Fill(ToolStripItemCollection into, IEnumerable<RibbonControl> items)
        {
            foreach (var item in items)
            {
                if (item is RibbonBox inner) { Fill(into, inner.Items); continue; }
                // A RibbonSeparator in a menu becomes an ordinary item showing its label here, not
                // a divider line as in Excel. Check boxes and toggle buttons in a menu get no
                // check mark and do nothing when clicked here.
                var mi = new ToolStripMenuItem(item.Label) { Name = item.Name, Enabled = item.Enabled, Available = item.Visible, ToolTipText = item.ScreenTip };
                switch (item)
                {
                    case RibbonButton b:
                        if (b.ShowImage && b.Image != null) mi.Image = Scaled(b.Image, 16);
                        mi.Click += (s, e) => host.UiAction(b.PerformClick);
                        break;
                    case RibbonSplitButton sb:
                        mi.Click += (s, e) => host.UiAction(sb.PerformClick);
                        SubMenu(mi, sb.Items);
                        break;
                    case RibbonMenu m:
                        if (m.ShowImage && m.Image != null) mi.Image = Scaled(m.Image, 16);
                        SubMenu(mi, m.Items);
                        break;
                    case RibbonDropDown dd:
                        for (int i = 0; i < dd.Items.Count; i++)
                        {
                            int index = i;
                            var sub = new ToolStripMenuItem(dd.Items[i].Label) { Checked = i == dd.SelectedItemIndex };
                            sub.Click += (s, e) => host.UiAction(() => dd.SelectItem(index));
                            mi.DropDownItems.Add(sub);
                        }
                        break;
                }
                into.Add(mi);
            }
        }

        void SubMenu(ToolStripMenuItem mi, IEnumerable<RibbonControl> items)
        {
            mi.DropDownItems.Add(new ToolStripMenuItem("…"));   // a placeholder, so the item opens; replaced when it does
            mi.DropDownOpening += (s, e) =>
            {
                foreach (var old in mi.DropDownItems.Cast<ToolStripItem>().ToList()) old.Dispose();
                mi.DropDownItems.Clear();
                Fill(mi.DropDownItems, items);
            };
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) { openMenu?.Dispose(); tips.Dispose(); foreach (var i in scaled.Values) i.Dispose(); }
            base.Dispose(disposing);
        }
    }
}
