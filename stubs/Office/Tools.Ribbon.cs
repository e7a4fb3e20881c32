// Stand-in for the host (VSTO ribbon designer runtime, Microsoft.Office.Tools.Ribbon), not the
// real API. Ribbon objects hold every property the add-in sets, so a host program can draw
// them, and raise their events through public Perform*/Select*/Raise* methods. Written from
// the add-in's call sites (dFAddinRibbon*.cs and the ribbon helpers).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Microsoft.Office.Core;

namespace Microsoft.Office.Tools.Ribbon
{
    public enum RibbonBoxStyle { Horizontal = 0, Vertical = 1 }
    public enum RibbonControlIdType { Custom = 0, Office = 1 }
    public enum RibbonButtonType { Button = 0, ToggleButton = 1 }

    public delegate void RibbonControlEventHandler(object sender, RibbonControlEventArgs e);
    public delegate void RibbonUIEventHandler(object sender, RibbonUIEventArgs e);

    public class RibbonControlEventArgs : EventArgs
    {
        public RibbonControlEventArgs(RibbonControl control) { Control = control; }
        public RibbonControl Control { get; }
    }

    public class RibbonUIEventArgs : EventArgs
    {
        public RibbonUIEventArgs(RibbonBase ribbon) { Ribbon = ribbon; }
        public RibbonBase Ribbon { get; }
    }

    public interface IRibbonExtension : IDisposable { }

    // Items of a tab, group, box, menu, split button or drop-down; keeps each item's Parent.
    public sealed class RibbonItemCollection<T> : Collection<T> where T : RibbonComponent
    {
        readonly RibbonComponent owner;
        internal RibbonItemCollection(RibbonComponent owner) { this.owner = owner; }
        protected override void InsertItem(int index, T item) { base.InsertItem(index, item); item.Parent = owner; }
        protected override void SetItem(int index, T item) { this[index].Parent = null; base.SetItem(index, item); item.Parent = owner; }
        protected override void RemoveItem(int index) { this[index].Parent = null; base.RemoveItem(index); }
        protected override void ClearItems() { foreach (var i in this) i.Parent = null; base.ClearItems(); }
    }

    public abstract class RibbonComponent
    {
        public string Name { get; set; } = "";
        public string Label { get; set; } = "";
        public bool Visible { get; set; } = true;
        public object Tag { get; set; }
        public RibbonComponent Parent { get; internal set; }
        internal RibbonBase Owner;
        public RibbonBase Ribbon => Owner ?? Parent?.Ribbon;
        internal bool LayoutSuspended;
        public void SuspendLayout() => LayoutSuspended = true;
        public void ResumeLayout(bool performLayout = true) { LayoutSuspended = false; if (performLayout) PerformLayout(); }
        public void PerformLayout() => Ribbon?.Invalidate();
    }

    public abstract class RibbonControl : RibbonComponent
    {
        public bool Enabled { get; set; } = true;
        public string SuperTip { get; set; } = "";
        public string ScreenTip { get; set; } = "";
        public string KeyTip { get; set; } = "";
        public string Id => "ctl" + Name;
    }

    public sealed class RibbonControlId
    {
        public RibbonControlIdType ControlIdType { get; set; } = RibbonControlIdType.Custom;
    }

    public sealed class RibbonTab : RibbonComponent
    {
        internal RibbonTab() { Groups = new RibbonItemCollection<RibbonGroup>(this); }
        public RibbonControlId ControlId { get; } = new RibbonControlId();
        public RibbonItemCollection<RibbonGroup> Groups { get; }
    }

    public sealed class RibbonGroup : RibbonComponent
    {
        internal RibbonGroup() { Items = new RibbonItemCollection<RibbonControl>(this); }
        public RibbonItemCollection<RibbonControl> Items { get; }
    }

    public sealed class RibbonBox : RibbonControl
    {
        internal RibbonBox() { Items = new RibbonItemCollection<RibbonControl>(this); }
        public RibbonBoxStyle BoxStyle { get; set; } = RibbonBoxStyle.Horizontal;
        public RibbonItemCollection<RibbonControl> Items { get; }
    }

    public sealed class RibbonButton : RibbonControl
    {
        internal RibbonButton() { }
        public Image Image { get; set; }
        public string OfficeImageId { get; set; } = "";
        public bool ShowImage { get; set; }
        public bool ShowLabel { get; set; } = true;
        public RibbonControlSize ControlSize { get; set; } = RibbonControlSize.RibbonControlSizeRegular;
        public string Description { get; set; } = "";
        public event RibbonControlEventHandler Click;
        // For the host program: the user clicked the button.
        public void PerformClick() { if (Enabled) Click?.Invoke(this, new RibbonControlEventArgs(this)); }
    }

    public sealed class RibbonDropDownItem : RibbonComponent
    {
        internal RibbonDropDownItem() { }
        public Image Image { get; set; }
        public string Id => "ctl" + Name;
    }

    public sealed class RibbonDropDown : RibbonControl
    {
        internal RibbonDropDown() { Items = new RibbonItemCollection<RibbonDropDownItem>(this); }
        public RibbonItemCollection<RibbonDropDownItem> Items { get; }
        public Image Image { get; set; }
        public bool ShowImage { get; set; }
        public bool ShowLabel { get; set; } = true;
        public string SizeString { get; set; } = "";
        public RibbonDropDownItem SelectedItem
        {
            get => SelectedItemIndex >= 0 && SelectedItemIndex < Items.Count ? Items[SelectedItemIndex] : null;
            set => SelectedItemIndex = value == null ? -1 : Items.IndexOf(value);
        }
        int selected = -1;
        public int SelectedItemIndex
        {
            get => selected >= 0 && selected < Items.Count ? selected : Items.Count > 0 ? 0 : -1;   // the first item by default
            set => selected = value;
        }
        public event RibbonControlEventHandler SelectionChanged;
        // For the host program: the user picked item `index`.
        public void SelectItem(int index)
        {
            SelectedItemIndex = index;
            if (Enabled) SelectionChanged?.Invoke(this, new RibbonControlEventArgs(this));
        }
    }

    public sealed class RibbonMenu : RibbonControl
    {
        internal RibbonMenu() { Items = new RibbonItemCollection<RibbonControl>(this); }
        public RibbonItemCollection<RibbonControl> Items { get; }
        /// <summary>
        /// Dynamic is stored but never checked, so this stub lets a menu's Items change at any
        /// time, while VSTO allows a menu's items to be changed at run time only when Dynamic is
        /// true.
        /// </summary>
        public bool Dynamic { get; set; }
        public Image Image { get; set; }
        public bool ShowImage { get; set; }
        public RibbonControlSize ControlSize { get; set; } = RibbonControlSize.RibbonControlSizeRegular;
        public RibbonControlSize ItemSize { get; set; } = RibbonControlSize.RibbonControlSizeRegular;
    }

    public sealed class RibbonSplitButton : RibbonControl
    {
        internal RibbonSplitButton() { Items = new RibbonItemCollection<RibbonControl>(this); }
        public RibbonItemCollection<RibbonControl> Items { get; }
        public Image Image { get; set; }
        public bool ShowImage { get; set; }
        public RibbonControlSize ControlSize { get; set; } = RibbonControlSize.RibbonControlSizeRegular;
        public RibbonButtonType ButtonType { get; set; } = RibbonButtonType.Button;
        public event RibbonControlEventHandler Click;
        // For the host program: the user clicked the button part.
        public void PerformClick() { if (Enabled) Click?.Invoke(this, new RibbonControlEventArgs(this)); }
    }

    // Creates ribbon objects and keeps the ribbons built with it.
    public sealed class RibbonFactory
    {
        readonly List<RibbonBase> ribbons = new List<RibbonBase>();
        internal RibbonFactory() { }
        public IReadOnlyList<RibbonBase> Ribbons => ribbons;
        internal void Register(RibbonBase ribbon) => ribbons.Add(ribbon);

        public RibbonTab CreateRibbonTab() => new RibbonTab();
        public RibbonGroup CreateRibbonGroup() => new RibbonGroup();
        public RibbonBox CreateRibbonBox() => new RibbonBox();
        public RibbonButton CreateRibbonButton() => new RibbonButton();
        public RibbonDropDown CreateRibbonDropDown() => new RibbonDropDown();
        public RibbonDropDownItem CreateRibbonDropDownItem() => new RibbonDropDownItem();
        public RibbonMenu CreateRibbonMenu() => new RibbonMenu();
        public RibbonSplitButton CreateRibbonSplitButton() => new RibbonSplitButton();
    }

    public class RibbonBase : Component, IRibbonExtension
    {
        protected RibbonBase(RibbonFactory factory)
        {
            Factory = factory ?? throw new ArgumentNullException(nameof(factory));
            Tabs = new RibbonItemCollection<RibbonTab>(new RootComponent(this));
            factory.Register(this);
        }

        sealed class RootComponent : RibbonComponent { public RootComponent(RibbonBase r) { Owner = r; } }

        public RibbonFactory Factory { get; }
        public string Name { get; set; } = "";
        public string RibbonType { get; set; } = "";
        public RibbonItemCollection<RibbonTab> Tabs { get; }
        internal bool LayoutSuspended;
        public void SuspendLayout() => LayoutSuspended = true;
        public void ResumeLayout(bool performLayout = true) { LayoutSuspended = false; if (performLayout) PerformLayout(); }
        public void PerformLayout() => Invalidate();

        // The host redraws on Invalidated.
        public event EventHandler Invalidated;
        public void Invalidate() => Invalidated?.Invoke(this, EventArgs.Empty);

        public event RibbonUIEventHandler Load;
        // For the host program: the ribbon UI has loaded.
        public void RaiseLoad() => Load?.Invoke(this, new RibbonUIEventArgs(this));
    }

    public class RibbonCollectionBase
    {
        readonly RibbonFactory factory;
        protected RibbonCollectionBase(RibbonFactory factory) { this.factory = factory; }
        protected T GetRibbon<T>() where T : RibbonBase => factory.Ribbons.OfType<T>().FirstOrDefault();
    }
}
