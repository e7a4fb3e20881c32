// Stand-in for the host (Office shared library, Microsoft.Office.Core), not the real API.
// Command bars (the "Cell" context menu), COM add-ins and custom XML parts, holding real state
// in memory. Written from the add-in's call sites plus what the host program needs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace Microsoft.Office.Core
{
    public enum MsoControlType { msoControlButton = 1, msoControlPopup = 10 }
    public enum MsoButtonStyle { msoButtonAutomatic = 0, msoButtonIcon = 1, msoButtonCaption = 2, msoButtonIconAndCaption = 3 }
    public enum RibbonControlSize { RibbonControlSizeRegular = 0, RibbonControlSizeLarge = 1 }

    public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);

    public sealed class CommandBars
    {
        readonly List<CommandBar> bars = new List<CommandBar>();
        // Bars are created on first use ("Cell" is the worksheet's right-click menu).
        public CommandBar this[object Index]
        {
            get
            {
                if (!(Index is string name)) return bars[Convert.ToInt32(Index) - 1];
                var bar = bars.FirstOrDefault(b => string.Equals(b.Name, name, StringComparison.OrdinalIgnoreCase));
                // An unknown name always yields a new empty bar here, whereas Office raises an
                // error when asked for a command bar that does not exist.
                if (bar == null) bars.Add(bar = new CommandBar(name));
                return bar;
            }
        }
    }

    public sealed class CommandBar
    {
        internal CommandBar(string name) { Name = name; Controls = new CommandBarControls(this); }
        public string Name { get; }
        public CommandBarControls Controls { get; }

        // Matches on type, id and tag (each only when given); Recursive also searches pop-ups.
        public CommandBarControl FindControl(object Type = null, object Id = null, object Tag = null, object Visible = null, object Recursive = null)
        {
            bool recursive = !IsMissing(Recursive) && Convert.ToBoolean(Recursive);
            return Controls.Flatten(recursive).FirstOrDefault(c =>
                (IsMissing(Type) || (int)c.Type == Convert.ToInt32(Type)) &&
                (IsMissing(Id) || c.Id == Convert.ToInt32(Id)) &&
                (IsMissing(Tag) || c.Tag == Tag.ToString()) &&
                (IsMissing(Visible) || !Convert.ToBoolean(Visible) || c.Visible));
        }

        /// <summary>
        /// Reset only empties the bar in this stub, whereas Office resets a built-in bar to its
        /// default layout, dropping custom controls and bringing back the built-in ones.
        /// </summary>
        public void Reset() => Controls.Clear();

        internal static bool IsMissing(object o) => o == null || o is System.Reflection.Missing;
    }

    public sealed class CommandBarControls : IEnumerable
    {
        readonly List<CommandBarControl> list = new List<CommandBarControl>();
        readonly object owner;   // a CommandBar or a CommandBarPopup
        internal CommandBarControls(object owner) { this.owner = owner; }

        public int Count => list.Count;
        public CommandBarControl this[object Index] =>
            Index is string s ? list.FirstOrDefault(c => c.Caption == s) ?? throw new COMException("No such control.") : list[Convert.ToInt32(Index) - 1];

        public CommandBarControl Add(object Type = null, object Id = null, object Parameter = null, object Before = null, object Temporary = null)
        {
            var type = CommandBar.IsMissing(Type) ? MsoControlType.msoControlButton : (MsoControlType)Convert.ToInt32(Type);
            CommandBarControl c = type == MsoControlType.msoControlPopup ? new CommandBarPopup() : (CommandBarControl)new CommandBarButton();
            c.Type = type;
            c.Id = CommandBar.IsMissing(Id) ? 1 : Convert.ToInt32(Id);
            c.Parameter = CommandBar.IsMissing(Parameter) ? "" : Parameter.ToString();
            c.Parent = owner;
            c.Owner = this;
            int at = CommandBar.IsMissing(Before) ? list.Count : Math.Max(0, Math.Min(list.Count, Convert.ToInt32(Before) - 1));
            list.Insert(at, c);
            return c;
        }

        internal void Remove(CommandBarControl c) => list.Remove(c);
        internal void Clear() => list.Clear();

        internal IEnumerable<CommandBarControl> Flatten(bool recursive) =>
            list.SelectMany(c => recursive && c is CommandBarPopup p ? new[] { c }.Concat(p.Controls.Flatten(true)) : new[] { c });

        public IEnumerator GetEnumerator() => list.ToList().GetEnumerator();
    }

    public class CommandBarControl
    {
        internal CommandBarControls Owner;
        public MsoControlType Type { get; internal set; }
        public int Id { get; internal set; }
        public string Parameter { get; set; }
        public string Caption { get; set; } = "";
        public string Tag { get; set; } = "";
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public bool BeginGroup { get; set; }
        public dynamic Parent { get; internal set; }
        public void Delete(object Temporary = null) => Owner?.Remove(this);
    }

    public sealed class CommandBarButton : CommandBarControl
    {
        public int FaceId { get; set; }
        public MsoButtonStyle Style { get; set; }
        public event _CommandBarButtonEvents_ClickEventHandler Click;

        // For the host program: the user picked this item. Returns CancelDefault.
        public bool Execute()
        {
            bool cancel = false;
            Click?.Invoke(this, ref cancel);
            return cancel;
        }
    }

    public sealed class CommandBarPopup : CommandBarControl
    {
        public CommandBarPopup() { Controls = new CommandBarControls(this); }
        public CommandBarControls Controls { get; }
    }

    public sealed class COMAddIn
    {
        internal COMAddIn(string progId, string description, object obj) { ProgId = progId; Description = description; Object = obj; Connect = obj != null; }
        public string ProgId { get; }
        public string Description { get; set; }
        public bool Connect { get; set; }
        public dynamic Object { get; set; }
    }

    public sealed class COMAddIns : IEnumerable
    {
        readonly List<COMAddIn> list = new List<COMAddIn>();
        public int Count => list.Count;

        // Index: a ProgId or a 1-based position.
        public COMAddIn Item(ref object Index) => Item(Index);
        public COMAddIn Item(object Index) =>
            (Index is string s ? list.FirstOrDefault(a => string.Equals(a.ProgId, s, StringComparison.OrdinalIgnoreCase)) : list.ElementAtOrDefault(Convert.ToInt32(Index) - 1))
            ?? throw new COMException("The COM add-in '" + Index + "' is not registered.", unchecked((int)0x80004005));

        // For the host program: registers a loaded add-in and its automation object.
        public COMAddIn Add(string progId, string description, object automationObject)
        {
            list.RemoveAll(a => string.Equals(a.ProgId, progId, StringComparison.OrdinalIgnoreCase));
            var a = new COMAddIn(progId, description, automationObject);
            list.Add(a);
            return a;
        }

        public IEnumerator GetEnumerator() => list.GetEnumerator();
    }

    public sealed class CustomXMLPart
    {
        readonly CustomXMLParts owner;
        internal CustomXMLPart(CustomXMLParts owner, string xml) { this.owner = owner; XML = xml; Id = "{" + Guid.NewGuid().ToString().ToUpperInvariant() + "}"; }
        public string Id { get; }
        public string XML { get; }
        public string NamespaceURI
        {
            get { try { return XDocument.Parse(XML).Root?.Name.NamespaceName ?? ""; } catch (System.Xml.XmlException) { return ""; } }
        }
        public void Delete() => owner.Remove(this);
    }

    public sealed class CustomXMLParts : IEnumerable
    {
        readonly List<CustomXMLPart> list = new List<CustomXMLPart>();
        internal CustomXMLParts() { }

        public int Count => list.Count;
        // Index: a 1-based position or a part's Id.
        public CustomXMLPart this[object Index] => Index is string id ? list.FirstOrDefault(p => p.Id == id) : list[Convert.ToInt32(Index) - 1];

        /// <summary>
        /// SchemaCollection is ignored, so no schema validation takes place here, unlike Office,
        /// which validates the new part against a schema collection when one is given.
        /// </summary>
        public CustomXMLPart Add(string XML = "", object SchemaCollection = null)
        {
            if (!string.IsNullOrEmpty(XML)) XDocument.Parse(XML);   // Office rejects malformed XML
            var part = new CustomXMLPart(this, XML ?? "");
            list.Add(part);
            return part;
        }

        internal void Remove(CustomXMLPart p) => list.Remove(p);
        public IEnumerator GetEnumerator() => list.ToList().GetEnumerator();
    }
}
