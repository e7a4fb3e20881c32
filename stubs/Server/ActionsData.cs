// Stand-in for the planning server: data actions of the stand-in server: sending and clearing
// values, the request log, reports (RunReport), cell fetches, extracts, data locks and saved
// views. Values are summed from the stored cells: a parent member sums its descendants.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Microsoft.Data.Sqlite;

namespace PlanningStandIn
{
    /// <summary>A selected member of a dimension; All means no restriction, a null M with All false matches nothing.</summary>
    sealed class Sel
    {
        public Dimension D;
        public Hierarchy H;
        public Member M;
        public bool All;
        public string Raw = "";
        public int Depth;        // below the top member of its expansion
        public List<Sel> Of;     // a total line's members
        public List<Sel> Parts;  // a MultiRange line's members, one of each of its dimensions
        public string Tuple => M == null ? "" : D.Label + "=" + H.Label + "." + M.Id + ";" + (D.Type == "Time" ? "_Time_=" + H.Label + "." + M.Id + ";" : "");
        public bool Leaf => M != null && H.Contains(M.Label) && H.IsLeaf(M.Label);
        public string Text(string property, string unknown = null) => Parts != null ? string.Join("~", Parts.Select(p => p.Text(property, unknown))) : M == null ? (All ? "All" : Raw)
            : Store.Eq(property, "Description") ? M.Description : Store.Eq(property, "MemberId") ? M.Id
            : Store.Eq(property, "Label") || property == "" ? M.Label : M.Props.TryGetValue(property, out var v) ? v : unknown ?? M.Label;
    }

    sealed partial class Actions
    {
        static string[] SplitLabel(string s)
        {
            s = s.Trim().Replace("].&[", "].[");
            return s.StartsWith("[") && s.EndsWith("]") ? s.Substring(1, s.Length - 2).Split(new[] { "].[" }, StringSplitOptions.None) : new[] { s };
        }

        /// <summary>A &lt;member label="[Dim].[Hier].[Member]" id=".."/&gt; (dimension/hierarchy attributes win over the label).</summary>
        static Sel Resolve(App a, XmlNode n, string dimension = null) => Resolve(a, n.Attr("label"), n.Attr("id"), n.Attributes?["dimension"]?.Value ?? dimension, n.Attributes?["hierarchy"]?.Value);

        static Sel Resolve(App a, string name, string id = "", string dimension = null, string hierarchy = null)
        {
            var parts = SplitLabel(name);
            var d = a.Dim(dimension ?? (parts.Length > 1 ? parts[0] : ""));
            if (d == null) return null;
            var h = d.Hier(hierarchy ?? (parts.Length > 2 ? parts[1] : ""));
            string label = parts[parts.Length - 1];
            if (label == "{ALL}" || label == "NONE" || label == "<Current View Member>" || label == "") return new Sel { D = d, H = h, All = true };
            var m = d.ByLabel(label) ?? (id != "" ? d.ById(id) : null);
            if (m == null && (id == "0" || id == "-1")) return new Sel { D = d, H = h, All = true };
            return new Sel { D = d, H = m == null ? h : d.HierOf(m, h.Label), M = m, Raw = label };
        }

        /// <summary>The members of a &lt;cv&gt;, by dimension (the last one of a dimension wins).</summary>
        static Dictionary<string, Sel> CvSels(App a, XmlNode cv)
        {
            var r = new Dictionary<string, Sel>(StringComparer.OrdinalIgnoreCase);
            foreach (XmlNode m in cv?.SelectNodes("member") ?? (XmlNodeList)new XmlDocument().SelectNodes("x"))
                if (Resolve(a, m) is Sel s) r[s.D.Label] = s;
            return r;
        }

        static Dictionary<string, Sel> Over(Dictionary<string, Sel> baseSels, IEnumerable<Sel> top, bool skipAll = false)
        {
            var r = new Dictionary<string, Sel>(baseSels, StringComparer.OrdinalIgnoreCase);
            foreach (var s in top.Where(s => s != null && !(skipAll && s.All))) r[s.D.Label] = s;
            return r;
        }

        static Dictionary<string, HashSet<string>> Where(IEnumerable<Sel> sels)
        {
            var r = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);
            foreach (var s in sels.Where(s => !s.All))
                r[s.D.Label] = s.Of != null ? new HashSet<string>(s.Of.SelectMany(x => x.D.Ids(x.H, x.M))) : s.M == null ? new HashSet<string>() : s.D.Ids(s.H, s.M);
            return r;
        }

        /// <summary>Member filters (several members of one dimension are a union), as constraints.</summary>
        static Dictionary<string, HashSet<string>> Filters(App a, XmlNodeList members)
        {
            var r = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);
            foreach (XmlNode n in members)
            {
                var s = Resolve(a, n);
                if (s == null || s.All) continue;
                if (!r.ContainsKey(s.D.Label)) r[s.D.Label] = new HashSet<string>();
                if (s.M != null) r[s.D.Label].UnionWith(s.D.Ids(s.H, s.M));
            }
            return r;
        }

        static string Value(App a, string model, Dictionary<string, HashSet<string>> where, string none)
        {
            var (sum, any) = a.Sum(model, where);
            return any ? Soap.Num(sum) : none;
        }

        // ---------------------------------------------------------------- sending data, the request log

        static double? ParseNumber(string s)
        {
            s = s.Trim();
            if (s == "") return null;
            if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var v)) return v;
            if (s.Count(c => c == ',') == 1 && double.TryParse(s.Replace('.', ' ').Replace(" ", "").Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out v)) return v;
            throw new Fail($"'{s}' is not a number");
        }

        RequestRec Record(App a, Req r, string action, string model, string message, int processed = 2)
        {
            var rec = new RequestRec { Id = ++S.NextId, Action = action, Model = model, Rule = r["sBusinessRule"], UserId = r.User.Id, Message = message, Request = r["sXML"], Processed = processed };
            a.Requests.Add(rec);
            return rec;
        }

        public string SubmitRequest(Req r)
        {
            var a = Ap(r);
            string action = r["sBRPAction"].ToUpperInvariant();
            var job = r["sXML"].Trim() == "" ? null : Soap.Doc(r["sXML"], "job").DocumentElement;
            string model = r["sModel"] != "" ? r["sModel"] : job.Attr("model");
            Md(a, model);
            switch (action)
            {
                case "SENDDATA":
                case "LOADDATA":
                {
                    if (job == null) throw new Fail("The request carries no job");
                    int values = 0, comments = 0;
                    var refused = new List<string>();
                    foreach (XmlNode d in job.SelectNodes("tuples/data")) { if (Keep(a, model, d.Attr("tuple"), r.User, ParseNumber(d.InnerText), null, false) is string why) refused.Add(why); else values++; }
                    foreach (XmlNode d in job.SelectNodes("comments/data")) { if (Keep(a, model, d.Attr("tuple"), r.User, null, d.InnerText, true) is string why) refused.Add(why); else comments++; }
                    return Record(a, r, action, model, $"{values} value(s) and {comments} comment(s) stored" + string.Concat(refused.GroupBy(x => x).Select(g => $", {g.Count()} refused: {g.Key}"))).Id.ToString();
                }
                case "CLEARDATA":
                {
                    if (job == null) throw new Fail("The request carries no job");
                    var where = Filters(a, job.SelectNodes("requestmemberfilters/member|members/member"));
                    // xtype Values or Comments clears that part only; Both (or none) clears the cell.
                    bool values = !Store.Eq(job.Attr("xtype"), "Comments"), comments = !Store.Eq(job.Attr("xtype"), "Values");
                    var gone = a.Cells.Values.Where(c => Store.Eq(c.Model, model) && App.Matches(c, where) && (values && c.Value != null || comments && c.Comment != null)).ToList();
                    foreach (var c in gone)
                    {
                        var from = c.Value;
                        if (values) c.Value = null;
                        if (comments) c.Comment = null;
                        if (c.Value == null && c.Comment == null) a.Cells.Remove(c.Key);
                        a.Audit.Add(new Cell { Model = c.Model, Tuple = c.Tuple, User = r.User.Id, Value = null, Comment = null, From = from });
                    }
                    return Record(a, r, action, model, $"{gone.Count} cell(s) cleared").Id.ToString();
                }
                case "BRP":
                case "BRPM":
                case "TBRP":
                {
                    if (r["sBusinessRule"] != "" && !a.Rules.Any(x => Store.Eq(x.Model, model) && Store.Eq(x.Label, r["sBusinessRule"])))
                        throw new Fail($"Unknown business rule '{r["sBusinessRule"]}' in model {model}");
                    return Record(a, r, action, model, $"Business rule {r["sBusinessRule"]} recorded; the stand-in server runs no rule logic").Id.ToString();
                }
                case "EXTRACT":
                    return Record(a, r, action, model, "Extract recorded; the data is read with ExtractData").Id.ToString();
                default:
                    throw new Fail($"Request action '{r["sBRPAction"]}' is not supported by the stand-in server");
            }
        }

        /// <summary>Stores a value or comment; else gives the reason: a dimension of the model the tuple names no member of,
        /// or a data lock (of its scenario, or of a member of it and the member's descendants).</summary>
        string Keep(App a, string model, string tuple, User u, double? value, string comment, bool isComment)
        {
            var m = a.Mod(model);
            var c = new Cell { Model = m.Label, Tuple = a.ParseTuple(tuple), User = u.Id };
            // A cell is kept by its model's dimensions; the time data view is a view of it (RAWDATA), not a part of its key.
            var dims = m.Dims.Select(a.Dim).Where(d => d != null && d.Type != "TimeDataView").ToList();
            foreach (var k in c.Tuple.Keys.Where(k => a.Dim(k) is Dimension d && !dims.Contains(d)).ToList()) c.Tuple.Remove(k);
            // A tuple without a measure (as Rollback Selected Cells sends it) is of the model's own measure.
            if (dims.FirstOrDefault(d => d.Type == "Measure") is Dimension msr && !c.Tuple.ContainsKey(msr.Label)
                && msr.Members.FirstOrDefault(x => Store.Eq(x.Model, c.Model)) is Member own) c.Tuple[msr.Label] = own.Id;
            if (c.Tuple.Count == 0) throw new Fail($"The tuple '{tuple}' names no dimension");
            if (dims.FirstOrDefault(d => !c.Tuple.TryGetValue(d.Label, out var id) || d.ById(id) == null) is Dimension none) return $"no {none.Label} member";
            if (Locks(a, m.Label).Any(l => c.Tuple.TryGetValue(l.Sd.Label, out var sid) && l.Scen == sid && (l.D == null || c.Tuple.TryGetValue(l.D.Label, out var id) && l.Ids.Contains(id)))) return "data locked";
            if (a.Cells.TryGetValue(c.Key, out var old)) { c.Value = old.Value; c.Comment = old.Comment; }
            object before = isComment ? (object)c.Comment : c.Value;
            if (isComment) c.Comment = comment == "" ? null : comment; else c.Value = value;
            if (c.Value == null && c.Comment == null) a.Cells.Remove(c.Key); else a.Cells[c.Key] = c;
            a.Audit.Add(new Cell { Model = c.Model, Tuple = c.Tuple, User = u.Id, Value = isComment ? null : value, Comment = isComment ? comment : null, From = before });
            return null;
        }

        /// <summary>Requests are carried out when they arrive, so none is ever pending.</summary>
        public string CheckJobActivity(Req r)
        {
            var a = Ap(r);
            var mine = a.Requests.Where(x => Store.Eq(x.UserId, r.User.Id) && (r["sModel"] == "" || Store.Eq(x.Model, r["sModel"])) && (r["sRequestId"] == "" || x.Id.ToString() == r["sRequestId"])).ToList();
            return $"<requests pending=\"0\" processed=\"{mine.Count}\" lastrequestid=\"{mine.LastOrDefault()?.Id.ToString() ?? ""}\"/>";
        }

        public string RuleActivityMonitor(Req r)
        {
            var a = Ap(r);
            int top = int.TryParse(r["sTop"], out var n) && n > 0 ? n : 25;
            var t = Soap.Table("Table", "RequestId:long", "Action", "Model", "BusinessRule", "CreateDateTime:date", "RunDateTime:date", "EndDateTime:date",
                "UserId", "Processed:int", "Favorite:int", "Message", "Request").Key("RequestId");
            var list = a.Requests.AsEnumerable();
            if (Store.Eq(r["sFilter"], "User")) list = list.Where(x => Store.Eq(x.UserId, r.User.Id));
            if (Store.Eq(r["sFilter"], "Favorites")) list = list.Where(x => x.Favorite == 1);
            foreach (var x in list.OrderByDescending(x => x.Id).Take(top))
                t.Add(x.Id, x.Action, x.Model, x.Rule, x.Created, x.Run, x.End, x.UserId, x.Processed, x.Favorite, x.Message, x.Request);
            return Soap.Xml(t);
        }

        public string SetRuleFavorite(Req r)
        {
            var rec = Ap(r).Requests.FirstOrDefault(x => x.Id.ToString() == r["sRequestId"]) ?? throw new Fail($"Unknown request {r["sRequestId"]}");
            rec.Favorite = r["sFavorite"] == "1" ? 1 : 0;
            return "Success";
        }

        // ---------------------------------------------------------------- reports

        /// <summary>One row or column of a report: the member of each cell (null for cells without one).</summary>
        sealed class Line { public List<Sel> Cells = new List<Sel>(); public IEnumerable<Sel> Sels => Cells.Where(c => c != null).SelectMany(c => c.Parts ?? new List<Sel> { c }); }

        sealed class Section
        {
            public string Id = "", Base = "";
            public int Index;
            public Sel Repeat;   // the member of the repeat this section is in
            public bool Suppress;
            public List<XmlNode> Cells = new List<XmlNode>();
            public Dictionary<string, Sel> Cv;
            public List<Line> Lines = new List<Line>();
            public XmlNode Formula => Cells.FirstOrDefault(c => c.Attr("action") == "Formula")?.SelectSingleNode("expand");
            public bool Comment => Cells.Any(c => c.Attr("action") == "Comment");
        }

        /// <summary>The members a definition cell stands for, in display order; null for a cell without members.</summary>
        static List<Sel> CellMembers(App a, XmlNode cell, Dictionary<string, Sel> context)
        {
            string action = cell.Attr("action"), dim = cell.Attr("dimension");
            // a MultiRange member ("[Entity].[Region].[N1]~[Account].[Account].[Rent]") stands at a member of each of its dimensions
            if (action == "MultiRange")
                return cell.SelectNodes("members/member").Cast<XmlNode>().Where(n => !n.Attr("label").StartsWith("Blank_"))
                    .Select(n => new Sel { Parts = n.Attr("label").Split('~').Select(x => Resolve(a, x)).Where(x => x != null).ToList() }).ToList();
            var d = a.Dim(dim);
            if (d == null || action == "Blank" || action == "Property" || action == "Formula" || action == "Repeat" || action == "Comment") return null;
            var own = CvSels(a, cell.SelectSingleNode("cv"));
            var expand = cell.SelectSingleNode("expand");
            if (action == "List" || action == "Range")
            {
                var list = Filter(a, cell, cell.SelectNodes("members/member").Cast<XmlNode>().Where(n => !n.Attr("label").StartsWith("Blank_"))
                    .Select(n => Resolve(a, n, d.Label)).Where(s => s != null).ToList());
                // AddItem: a Total line of the members after them (1), or in their place (2)
                int add = int.TryParse(expand.Attr("additem"), out var ai) ? ai : 0;
                if (add <= 0) return list;
                return (add == 1 ? list : new List<Sel>()).Concat(new[] { new Sel { D = d, H = d.Hier(null), Raw = "Total", Of = list.Where(s => s.M != null).ToList() } }).ToList();
            }
            var baseSel = own.TryGetValue(d.Label, out var o) ? o : context.TryGetValue(d.Label, out var c) ? c : new Sel { D = d, H = d.Hier(null), All = true };
            if (d.Type == "Time" && baseSel.M != null && expand.Attr("timeoffset") != "") baseSel = Offset(baseSel, expand.Attr("timeoffset"));
            if (action != "Expand" && action != "ExpandList") return Filter(a, cell, new List<Sel> { baseSel });
            // The levels the user drilled to (drilllevels) over the designed ones.
            int levels = int.TryParse(expand.Attr("drilllevels", expand.Attr("levels")), out var n2) ? n2 : 1;
            string display = expand.Attr("memberdisplay", "ParentBefore");
            // Descendants of the base member (the hierarchy's roots for {ALL}) down to `levels`
            // (0 or less: none; the add-in marks an undrilled cell with 0). Base: only the bottom
            // of the expansion; ...ParentBefore/After: parents before/after their children;
            // Exclude...: without the base member; Current: it alone.
            if (display == "Current" || !baseSel.All && baseSel.M == null) return Filter(a, cell, new List<Sel> { baseSel });
            var h = baseSel.H;
            bool after = display.EndsWith("ParentAfter"), bottomOnly = display == "Base", withBase = !display.StartsWith("Exclude");
            var r = new List<Sel>();
            void walk(string l, int depth)
            {
                var kids = depth < levels ? h.Children(l).ToList() : new List<string>();
                bool show = bottomOnly ? kids.Count == 0 : depth > 0 || withBase;
                if (show && !after) r.Add(new Sel { D = d, H = h, M = d.ByLabel(l), Depth = depth });
                foreach (var k in kids) walk(k, depth + 1);
                if (show && after) r.Add(new Sel { D = d, H = h, M = d.ByLabel(l), Depth = depth });
            }
            if (baseSel.M != null) walk(baseSel.M.Label, 0);
            else foreach (var root in h.Labels.Where(l => h.Parent[l] == "")) walk(root, 0);
            return Filter(a, cell, r);
        }

        /// <summary>The cell's PropertyFilterExpression: only the members whose properties meet it (as GetExpansionMembers applies it).</summary>
        static List<Sel> Filter(App a, XmlNode cell, List<Sel> list)
        {
            string filter = cell.SelectSingleNode("propertyfilterexpression")?.InnerText.Trim() ?? "";
            if (filter == "") return list;
            var keep = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var h in list.Where(s => s.M != null).Select(s => s.H).Distinct())
                keep.UnionWith(PropertyFilter(MemberTable(a, list[0].D.Label + "." + h.Label, ""), filter).Rows.Cast<DataRow>().Select(x => h.Label + "|" + x["Label"]));
            return list.Where(s => s.M == null || keep.Contains(s.H.Label + "|" + s.M.Label)).ToList();
        }

        /// <summary>
        /// A TimeOffset, "Period(n)" or "&lt;level&gt;(n)": the member n members on along its own level, or its ancestor at that
        /// level (a column of the hierarchy, Calendar_Year: Year) moved n members along that level with the member at the same
        /// place below it; no member past the calendar's ends.
        /// </summary>
        static Sel Offset(Sel s, string offset)
        {
            var m = Regex.Match(offset, @"^\s*(\w+)\s*\(\s*(-?\d+)\s*\)\s*$");
            if (!m.Success) return s;
            var h = s.H;
            int level = h.Level(s.M.Label), n = int.Parse(m.Groups[2].Value);
            int at = h.Columns.Split(',').Select(x => x.Trim()).ToList().FindIndex(x => Store.Eq(x, m.Groups[1].Value) || x.EndsWith("_" + m.Groups[1].Value, StringComparison.OrdinalIgnoreCase)) + 1;
            if (at < 1 || at > level) at = level;
            var path = new List<int>();
            string top = s.M.Label;
            for (int i = level; i > at; i--) { string p = h.Parent[top]; path.Insert(0, h.Children(p).ToList().IndexOf(top)); top = p; }
            var along = h.Labels.Where(l => h.Level(l) == at).ToList();
            int k = along.IndexOf(top) + n;
            string target = k >= 0 && k < along.Count ? along[k] : null;
            foreach (var i in path) target = target == null ? null : h.Children(target).ElementAtOrDefault(i);
            return new Sel { D = s.D, H = h, M = target == null ? null : s.D.ByLabel(target) };
        }

        static List<Section> Sections(App a, XmlNode container, string node, Dictionary<string, Sel> slicer)
        {
            var r = new List<Section>();
            var nodes = container?.SelectNodes(node).Cast<XmlNode>().ToList() ?? new List<XmlNode>();
            for (int j = 0; j < nodes.Count; j++)
            {
                // A repeater section (its Repeat cell's next: how many of the following sections it covers) gives itself and
                // those sections once for each member of its own slicer, with that member in their context.
                var repeat = Store.Eq(nodes[j].Attr("repeater"), "True") ? nodes[j].SelectSingleNode("cell[@action='Repeat']") : null;
                if (repeat == null) { r.Add(Build(a, nodes[j], j, slicer, null, "")); continue; }
                int next = Math.Min(int.TryParse(repeat.Attr("next"), out var n) ? Math.Max(n, 0) : 0, nodes.Count - j - 1);
                var members = nodes[j].SelectNodes("cv/member").Cast<XmlNode>().Select(m => Resolve(a, m)).Where(m => m?.M != null).ToList();
                for (int k = 0; k < members.Count; k++)
                    for (int i = 0; i <= next; i++) r.Add(Build(a, nodes[j + i], j + i, slicer, members[k], "_" + (k + 1)));
                j += next;
            }
            return r;
        }

        static Section Build(App a, XmlNode s, int index, Dictionary<string, Sel> slicer, Sel repeat, string suffix)
        {
            string id = s.Attr("id", (index + 1).ToString());
            var sec = new Section { Id = id + suffix, Base = id, Index = index, Repeat = repeat, Cells = s.SelectNodes("cell").Cast<XmlNode>().ToList(), Cv = CvSels(a, s.SelectSingleNode("cv")) };
            if (repeat != null) sec.Cv[repeat.D.Label] = repeat;
            var context = Over(slicer, sec.Cv.Values, true);
            var lists = sec.Cells.Select(c => CellMembers(a, c, Over(context, sec.Cv.Values))).ToList();
            sec.Suppress = sec.Cells.Any(c => Store.Eq(c.SelectSingleNode("expand").Attr("suppresszero", "True"), "True") && lists[sec.Cells.IndexOf(c)] != null);
            IEnumerable<Line> lines = new[] { new Line() };
            foreach (var l in lists)
                lines = l == null ? lines.Select(x => new Line { Cells = x.Cells.Concat(new Sel[] { null }).ToList() })
                    : lines.SelectMany(x => l.Select(m => new Line { Cells = x.Cells.Concat(new[] { m }).ToList() }));
            sec.Lines = lines.ToList();
            return sec;
        }

        static string LineText(Section sec, Line line, int i)
        {
            if (i >= sec.Cells.Count) return "";
            var cell = sec.Cells[i];
            string prop = cell.Attr("propertyname", "Label");
            // a Repeat line is headed by its repeat's member, a Formula line by its CellText
            if (cell.Attr("action") == "Repeat") return sec.Repeat?.Text(prop) ?? "";
            if (cell.Attr("action") == "Formula") return cell.SelectSingleNode("expand").Attr("ctext");
            var sel = line.Cells[i] ?? line.Sels.FirstOrDefault(s => Store.Eq(s.D.Label, cell.Attr("dimension")));
            return sel?.Text(prop) ?? "";
        }

        static string Tup(Line l) => string.Concat(l.Sels.Where(s => s.M != null).Select(s => s.Tuple));
        static bool Empty(Line l) => !l.Sels.Any(s => s.M != null || s.Of != null);

        /// <summary>SendTo: the alternate members that the line's members name in their cell's sendto property.</summary>
        static string STup(Section sec, Line l) => string.Concat(sec.Cells.Select((c, i) => (Send: c.SelectSingleNode("expand").Attr("sendto"), S: l.Cells[i]))
            .Where(x => x.Send != "" && x.S?.M != null && x.S.M.Props.TryGetValue(x.Send, out var alt) && x.S.D.ByLabel(alt) != null)
            .Select(x => { var alt = x.S.D.ByLabel(x.S.M.Props[x.Send]); return new Sel { D = x.S.D, H = x.S.D.HierOf(alt, x.S.H.Label), M = alt }.Tuple; }));

        /// <summary>A row label's indent: the cell's Indent spaces for each level below its expansion's top member (once for other actions).</summary>
        static string Indent(Section sec, Line l, int i) => i >= sec.Cells.Count ? "" : new string(' ', Math.Max(0, int.TryParse(sec.Cells[i].SelectSingleNode("expand").Attr("indent"), out var n) ? n : 0)
            * (sec.Cells[i].Attr("action").StartsWith("Expand") ? l.Cells[i]?.Depth ?? 0 : 1));
        /// <summary>The comments stored at exactly these members (no descendants).</summary>
        static string Comments(App a, string model, IEnumerable<Sel> sels)
        {
            var at = sels.Where(x => x.M != null).ToDictionary(x => x.D.Label, x => new HashSet<string> { x.M.Id }, StringComparer.OrdinalIgnoreCase);
            return string.Join("; ", a.Cells.Values.Where(c => Store.Eq(c.Model, model) && c.Comment != null && App.Matches(c, at)).Select(c => c.Comment));
        }

        static int AllLeaf(Line l) => l.Sels.Any() && l.Sels.All(s => s.Leaf) ? 1 : 0;

        /// <summary>
        /// Runs a &lt;report&gt; definition (rows/row and columns/column sections of cells) over the
        /// stored values and answers the &lt;report&gt; XML that ExcelRenderResults reads. Every
        /// element is closed explicitly: the client acts on end tags.
        /// </summary>
        public string RunReport(Req r)
        {
            var a = Ap(r);
            var model = Md(a, r["sModel"]);
            var root = Soap.Doc(r["sXML"], "runreport").DocumentElement;
            var rep = root.SelectSingleNode("report") ?? throw new Fail("The runreport request holds no report definition");
            if (Store.Eq(rep.Attr("type"), "GridRange")) return GridRange(a, model, root.SelectSingleNode("grid"), CvSels(a, root.SelectSingleNode("cv")));
            var slicer = Over(CvSels(a, root.SelectSingleNode("cv")), CvSels(a, rep.SelectSingleNode("cv")).Values, true);
            var rowsNode = rep.SelectSingleNode("rows") ?? throw new Fail("The report definition has no rows");
            var colsNode = rep.SelectSingleNode("columns") ?? throw new Fail("The report definition has no columns");
            int rowHdr = int.TryParse(rowsNode.Attr("maxcells"), out var rh) ? rh : 0, colHdr = Math.Max(1, int.TryParse(colsNode.Attr("maxcells"), out var ch) ? ch : 1);
            var rows = Sections(a, rowsNode, "row", slicer);
            var cols = Sections(a, colsNode, "column", slicer);

            // values of every row line x column line
            var rowLines = rows.SelectMany(s => s.Lines.Select(l => (Sec: s, Line: l))).ToList();
            var colLines = cols.SelectMany(s => s.Lines.Select(l => (Sec: s, Line: l))).ToList();
            var values = new string[rowLines.Count, colLines.Count];
            for (int i = 0; i < rowLines.Count; i++)
                for (int j = 0; j < colLines.Count; j++)
                {
                    var (rs, rl) = rowLines[i];
                    var (cs, cl) = colLines[j];
                    if (Empty(rl) || Empty(cl)) { values[i, j] = ""; continue; }
                    var sels = Over(Over(Over(slicer, rs.Cv.Values, true), cs.Cv.Values, true), rl.Sels.Concat(cl.Sels));
                    values[i, j] = Value(a, model.Label, Where(sels.Values), "");
                }
            var keepRow = Enumerable.Range(0, rowLines.Count).Where(i => !rowLines[i].Sec.Suppress || Enumerable.Range(0, colLines.Count).Any(j => values[i, j] != "")).ToList();
            // An input template without any value keeps its first row and every column, to type a plan into.
            bool plan = Store.Eq(rep.Attr("type"), "Input Template") && !values.Cast<string>().Any(v => v != "");
            if (plan && keepRow.Count == 0 && rowLines.Count > 0) keepRow.Add(0);
            var keepCol = Enumerable.Range(0, colLines.Count).Where(j => plan || !colLines[j].Sec.Suppress || keepRow.Any(i => values[i, j] != "")).ToList();

            var headings = rep.SelectNodes("headings/header");
            var sb = new StringBuilder();
            string E(string s) => Soap.Esc(s);
            // A heading's {{Dimension:Property}} is that property of the view's member of the dimension.
            string H(string s) => E(Regex.Replace(s, @"\{\{([^{}:]+):([^{}:]+)\}\}", m => slicer.TryGetValue(m.Groups[1].Value, out var sel) ? sel.Text(m.Groups[2].Value, sel.D.PropNames.Contains(m.Groups[2].Value, StringComparer.OrdinalIgnoreCase) ? "" : m.Value) : m.Value));
            sb.Append($"<report totalrows=\"{headings.Count + colHdr + keepRow.Count}\" columns=\"{rowHdr + keepCol.Count}\">");
            sb.Append($"<heading rows=\"{headings.Count}\">");
            foreach (XmlNode h in headings)
                sb.Append($"<hdgrow><hdgcol>{H(h.Attr("left"))}</hdgcol><hdgcol>{H(h.Attr("center"))}</hdgcol><hdgcol>{H(h.Attr("right"))}</hdgcol></hdgrow>");
            sb.Append($"</heading><header rows=\"{colHdr}\">");
            for (int line = 0; line < colHdr; line++)
            {
                sb.Append("<hrow>");
                for (int k = 0; k < rowHdr; k++)
                    sb.Append($"<hcol id=\"\" cc=\"1\">{(line == colHdr - 1 ? E(RowHeading(rows, k)) : "")}</hcol>");
                foreach (var j in keepCol)
                {
                    var (cs, cl) = colLines[j];
                    sb.Append($"<hcol id=\"{E(cs.Id)}\" cc=\"{keepCol.Count(x => colLines[x].Sec == cs)}\">{E(LineText(cs, cl, line))}</hcol>");
                }
                sb.Append("</hrow>");
            }
            sb.Append($"</header><datagrid rows=\"{keepRow.Count}\">");
            // A Formula line's cells: its formula, each {{R<id>…}} ({{C<id>…}}) token the cells of that section in the same
            // column (row) as a range, its n-th line (:<n>) or a function over the range (:<FUNC>), {{HC<n>}} ({{HR<n>}}) header
            // line n of the same column (row), in A1 references to where the add-in writes the grid: two rows and columns
            // below and right of the report's range (rc, its row:column).
            var rc = rep.SelectSingleNode("range").Attr("rc", "1:1").Split(':').Select(x => int.TryParse(x, out var v) ? v : 1).ToArray();
            string Col(int n) => n <= 0 ? "" : Col((n - 1) / 26) + (char)('A' + (n - 1) % 26);
            string A1(int line, int col) => Col(rc[rc.Length - 1] + 2 + col) + (rc[0] + 2 + line);
            int dataTop = headings.Count + colHdr;
            string Formula(string f, bool inRow, Section own, int line, int col) => f == "" ? "" : (f.StartsWith("=") ? "" : "=") + Regex.Replace(f, @"\{\{(HC|HR|R|C)([^{}:]+)(?::([^{}]+))?\}\}", m =>
            {
                string kind = m.Groups[1].Value.ToUpperInvariant(), part = m.Groups[3].Value;
                if (kind.StartsWith("H")) return int.TryParse(m.Groups[2].Value, out var h) ? inRow ? A1(headings.Count + h - 1, col) : A1(line, h - 1) : m.Value;
                var lines = inRow ? keepRow.Select(x => rowLines[x].Sec) : keepCol.Select(x => colLines[x].Sec);
                // within a repeat, that section's lines of the same repeat
                var at = lines.Select((sec, p) => (sec, p)).Where(t => t.sec.Base == m.Groups[2].Value).ToList();
                if (at.Any(t => t.sec.Repeat == own.Repeat)) at = at.Where(t => t.sec.Repeat == own.Repeat).ToList();
                var cells = at.Select(t => inRow ? A1(dataTop + t.p, col) : A1(line, rowHdr + t.p)).ToList();
                if (cells.Count == 0) return "#REF!";
                if (int.TryParse(part, out var nth)) return nth >= 1 && nth <= cells.Count ? cells[nth - 1] : "#REF!";
                string range = cells.Count == 1 ? cells[0] : cells[0] + ":" + cells.Last();
                return part == "" ? range : part + "(" + range + ")";
            }, RegexOptions.IgnoreCase);
            for (int p = 0; p < keepRow.Count; p++)
            {
                int i = keepRow[p], line = dataTop + p;
                var (rs, rl) = rowLines[i];
                sb.Append($"<row tuple=\"{E(Tup(rl))}\" stuple=\"{E(STup(rs, rl))}\" isallleaf=\"{AllLeaf(rl)}\" rs=\"{rs.Index}\" pf=\"0\" id=\"{E(rs.Id)}\" rc=\"{keepRow.Count(x => rowLines[x].Sec == rs)}\">");
                for (int k = 0; k < rowHdr; k++) sb.Append($"<col tuple=\"\" id=\"\">{E(Indent(rs, rl, k) + LineText(rs, rl, k))}</col>");
                for (int q = 0; q < keepCol.Count; q++)
                {
                    int j = keepCol[q], col = rowHdr + q;
                    var (cs, cl) = colLines[j];
                    var account = rl.Sels.Concat(cl.Sels).Concat(slicer.Values).FirstOrDefault(s => s.D.Type == "Account" && s.M != null);
                    // the cell's own members beyond the row's: the column's, the sections' and the slicer's
                    var all = Over(Over(Over(slicer, rs.Cv.Values, true), cs.Cv.Values, true), cl.Sels);
                    var rest = all.Values.Where(s => s.M != null && !rl.Sels.Any(x => x.D == s.D));
                    string ct = Tup(cl) == "" && !cs.Comment ? "" : string.Concat(rest.Select(s => s.Tuple));
                    if (rs.Formula != null && !cs.Comment || cs.Formula != null)
                        sb.Append($"<col tuple=\"{{F}}\" stuple=\"\" isallleaf=\"0\" sign=\"1\" cs=\"{cs.Index}\" pf=\"0\" id=\"{E(cs.Id)}\">{E(rs.Formula != null ? Formula(rs.Formula.Attr("formula"), true, rs, line, col) : Formula(cs.Formula.Attr("formula"), false, cs, line, col))}</col>");
                    // a Comment column's cell: sign 0, the comment stored at its very members as its text
                    else if (cs.Comment && Tup(rl) != "")
                        sb.Append($"<col tuple=\"{E(ct)}\" stuple=\"\" isallleaf=\"0\" sign=\"0\" cs=\"{cs.Index}\" pf=\"0\" id=\"{E(cs.Id)}\">{E(Comments(a, model.Label, Over(all, rl.Sels).Values))}</col>");
                    else
                        sb.Append($"<col tuple=\"{E(ct)}\" stuple=\"{E(STup(cs, cl))}\" isallleaf=\"{AllLeaf(cl)}\" sign=\"{account?.M.Sign ?? 1}\" cs=\"{cs.Index}\" pf=\"0\" id=\"{E(cs.Id)}\">{values[i, j]}</col>");
                }
                sb.Append("</row>");
            }
            sb.Append("</datagrid></report>");
            return sb.ToString();
        }

        /// <summary>
        /// A grid range (BuildGridXml): &lt;columns&gt; and &lt;rows&gt; cells whose tuples are
        /// base-36 encoded "L1|L2|set" (columns) and "set|L1|L2" (rows), the &lt;column&gt; and
        /// &lt;row&gt; sets naming each label's dimension and hierarchy. Answers one &lt;row&gt; per
        /// grid row with one &lt;col&gt; per grid column, as ExcelRenderGridResults reads them.
        /// </summary>
        static string GridRange(App a, Model model, XmlNode grid, Dictionary<string, Sel> slicer)
        {
            if (grid == null) throw new Fail("The GridRange request holds no grid");
            List<Sel> members(string tuple, string axis)
            {
                var parts = FromBase36(tuple).Split('|');
                if (parts.Length < 2) return null;
                var labels = axis == "row" ? parts.Skip(1) : parts.Take(parts.Length - 1);
                var dims = grid.SelectNodes($"{axis}[@id='{(axis == "row" ? parts[0] : parts[parts.Length - 1])}']/dim").Cast<XmlNode>();
                return labels.Zip(dims, (l, n) =>
                {
                    var d = a.Dim(n.Attr("label")) ?? throw new Fail($"Unknown dimension '{n.Attr("label")}' in the grid");
                    var m = d.ByLabel(l);
                    return new Sel { D = d, H = m == null ? d.Hier(n.Attr("hierarchy")) : d.HierOf(m, n.Attr("hierarchy")), M = m, Raw = l };
                }).ToList();
            }
            var cols = grid.SelectNodes("columns/cell").Cast<XmlNode>().Select(c => members(c.Attr("tuple"), "column")).ToList();
            var sb = new StringBuilder("<grid>");
            foreach (XmlNode cell in grid.SelectNodes("rows/cell"))
            {
                var row = members(cell.Attr("tuple"), "row");
                sb.Append("<row>");
                foreach (var col in cols)
                    sb.Append("<col>").Append(row == null || col == null ? "" : Value(a, model.Label, Where(Over(slicer, row.Concat(col)).Values), "")).Append("</col>");
                sb.Append("</row>");
            }
            return sb.Append("</grid>").ToString();
        }

        // The text behind dFCodeWorkbook.Base36Encode: base-36 digits of the UTF-8 bytes read as one number.
        static string FromBase36(string s)
        {
            var bytes = new List<byte>();
            foreach (char ch in s.ToLowerInvariant())
            {
                int carry = "0123456789abcdefghijklmnopqrstuvwxyz".IndexOf(ch);
                for (int i = bytes.Count - 1; i >= 0; i--) { int v = bytes[i] * 36 + carry; bytes[i] = (byte)v; carry = v >> 8; }
                for (; carry > 0; carry >>= 8) bytes.Insert(0, (byte)carry);
            }
            return Encoding.UTF8.GetString(bytes.ToArray());
        }

        static string RowHeading(List<Section> rows, int k) =>
            rows.Select(s => k < s.Cells.Count ? s.Cells[k].Attr("dimension") : "").FirstOrDefault(x => x != "") ?? "";

        public string FetchCells(Req r)
        {
            var a = Ap(r);
            var root = Soap.Doc(r["sXML"], "fetchcells").DocumentElement;
            var top = CvSels(a, root.SelectSingleNode("cv"));
            var sb = new StringBuilder("<fetchcells>");
            foreach (XmlNode f in root.SelectNodes("fetch"))
            {
                var model = Md(a, f.Attr("model", r["sModel"]));
                var sels = Over(top, CvSels(a, f.SelectSingleNode("cv")).Values);
                sb.Append($"<fetch key=\"{Soap.Esc(f.Attr("key"))}\">{Value(a, model.Label, Where(sels.Values), "0")}</fetch>");
            }
            return sb.Append("</fetchcells>").ToString();
        }

        /// <summary>extractdata / extractcomments / auditvalues / auditcomments over the member filters.</summary>
        public string ExtractData(Req r)
        {
            var a = Ap(r);
            var model = Md(a, r["sModel"]);
            var job = Soap.Doc(r["sXML"], "extract").DocumentElement;
            string kind = job.Attr("label", job.Name).ToLowerInvariant();
            bool comments = kind.EndsWith("comments"), audit = kind.StartsWith("audit");
            bool suppress = Store.Eq(job.Attr("suppresszero"), "True"), sum = Store.Eq(job.Attr("sumvalues"), "True"), sign = Store.Eq(job.Attr("usesign"), "True");
            var where = Filters(a, job.SelectNodes("members/member|requestmemberfilters/member"));
            var dimNames = job.SelectNodes("dimensions/dimension").Cast<XmlNode>().Select(n => n.Attr("label")).ToList();
            var dims = (dimNames.Count > 0 ? dimNames : model.Dims).Select(a.Dim).Where(d => d != null).ToList();
            // An audit row holds the value (or comment) before and after the change, then when (as
            // text that Excel keeps and the rollback parses) and who.
            var cols = dims.Select(d => d.Label).Concat(audit ? (comments ? new[] { "From_Value", "To_Value" } : new[] { "From_Value:double", "To_Value:double" }).Concat(new[] { "ChangeDateTime", "UserId" })
                : comments ? new[] { "Comment" } : new[] { "Value:double" });
            var t = Soap.Table("Table", cols.ToArray());
            DateTime from = DateTime.TryParse(job.SelectSingleNode("daterange").Attr("from"), out var f) ? f : DateTime.MinValue;
            DateTime to = DateTime.TryParse(job.SelectSingleNode("daterange").Attr("to"), out var tt) ? tt.AddDays(1) : DateTime.MaxValue;
            var src = (audit ? a.Audit : a.Cells.Values.ToList()).Where(c => Store.Eq(c.Model, model.Label) && App.Matches(c, where) && c.Changed >= from && c.Changed < to)
                .Where(c => comments ? c.Comment != null : audit ? c.Comment == null : c.Value != null).ToList();   // audit: a null value is a clear
            // A dimension the cell's model lacks gives its top member, so every row names a member of each dimension.
            string label(Dimension d, Cell c) => c.Tuple.TryGetValue(d.Label, out var id) ? d.ById(id)?.Label ?? id : d.Hier(null)?.Children("").FirstOrDefault() ?? "";
            double signed(Cell c)
            {
                var acc = dims.FirstOrDefault(d => d.Type == "Account");
                double v = c.Value ?? 0;
                return sign && acc != null && c.Tuple.TryGetValue(acc.Label, out var id) && acc.ById(id) is Member m ? v * m.Sign : v;
            }
            if (sum && !comments && !audit)
            {
                foreach (var g in src.GroupBy(c => string.Join("\u0001", dims.Select(d => label(d, c)))))
                {
                    double v = g.Sum(signed);
                    if (!(suppress && v == 0)) t.Add(dims.Select(d => (object)label(d, g.First())).Concat(new object[] { v }).ToArray());
                }
                return Soap.Xml(t);
            }
            foreach (var c in src)
            {
                if (!comments && suppress && c.Value == 0) continue;
                var row = dims.Select(d => (object)label(d, c));
                if (audit) row = row.Concat(new[] { c.From ?? DBNull.Value, comments ? (object)c.Comment : c.Value == null ? DBNull.Value : (object)signed(c), c.Changed.ToString("s"), c.User });
                else row = row.Concat(new[] { comments ? (object)c.Comment : c.Value == null ? DBNull.Value : (object)signed(c) });
                t.Add(row.ToArray());
            }
            return Soap.Xml(t);
        }

        /// <summary>
        /// Runs the query on an in-memory SQLite database filled from the application's current data:
        /// a table per dimension (MemberId, Label, Description, Parent, then its properties) and a table
        /// per model (a member id column per dimension, Value, Comment, UserId). It holds no procedures.
        /// </summary>
        public string ExecuteQuery(Req r)
        {
            var a = Ap(r);
            if (!Store.Eq(r["sQueryorProc"], "Query")) throw new Fail($"Unknown procedure '{r["sQuery"]}'");
            using (var db = new SqliteConnection("Data Source=:memory:"))
            {
                db.Open();
                foreach (var d in a.Dims)
                    Fill(db, d.Label, new[] { "MemberId", "Label", "Description", "Parent" }.Concat(d.PropNames), d.Members.Select(m => new object[]
                        { m.Id, m.Label, m.Description, d.HierOf(m).Parent.TryGetValue(m.Label, out var p) ? p : "" }.Concat(d.PropNames.Select(n => m.Props.TryGetValue(n, out var v) ? v : null))));
                foreach (var m in a.Models)
                    Fill(db, m.Label, m.Dims.Concat(new[] { "Value", "Comment", "UserId" }), a.Cells.Values.Where(c => Store.Eq(c.Model, m.Label))
                        .Select(c => m.Dims.Select(x => (object)(c.Tuple.TryGetValue(x, out var id) ? id : null)).Concat(new object[] { c.Value, c.Comment, c.User })));
                var cmd = db.CreateCommand();
                cmd.CommandText = r["sQuery"];
                var t = new DataTable("Table");
                try { using (var rd = cmd.ExecuteReader()) t.Load(rd); }
                catch (SqliteException e) { throw new Fail(e.Message); }
                return Soap.Xml(t);
            }
        }

        static void Fill(SqliteConnection db, string table, IEnumerable<string> columns, IEnumerable<IEnumerable<object>> rows)
        {
            var cols = columns.Select(c => "\"" + c + "\"").ToList();
            var cmd = db.CreateCommand();
            cmd.CommandText = $"create table \"{table}\" ({string.Join(", ", cols)})";
            cmd.ExecuteNonQuery();
            cmd.CommandText = $"insert into \"{table}\" values ({string.Join(", ", cols.Select((c, i) => "$p" + i))})";
            foreach (var row in rows)
            {
                cmd.Parameters.Clear();
                foreach (var v in row) cmd.Parameters.AddWithValue("$p" + cmd.Parameters.Count, v ?? DBNull.Value);
                cmd.ExecuteNonQuery();
            }
        }

        // ---------------------------------------------------------------- data locks

        public string GetDataLocks(Req r)
        {
            var a = Ap(r);
            Md(a, r["sModel"]);
            var t = Soap.Table("Table", "ScenarioMemberId", "Dimension", "Hierarchy", "MemberId", "isLeafMember").Key("ScenarioMemberId", "Dimension", "Hierarchy", "MemberId");
            // A locked scenario: a row of member '0'; unless locked as a whole, a row for each member its locked dimensions leave open (the time dimension's by hierarchy).
            foreach (var s in Locks(a, r["sModel"]).GroupBy(l => l.Scen))
            {
                t.Add(s.Key, "", "", "0", "0");
                if (s.Any(l => l.D == null)) continue;
                foreach (var d in s.GroupBy(l => l.D))
                    foreach (var h in d.Key.Type == "Time" ? d.Key.Hierarchies : new List<Hierarchy> { null })
                        foreach (var mb in d.Key.Members.Where(x => (h == null || h.Contains(x.Label)) && !d.Any(l => l.Ids.Contains(x.Id))))
                            t.Add(s.Key, d.Key.Label, h?.Label ?? "", mb.Id, (h ?? d.Key.HierOf(mb))?.IsLeaf(mb.Label) == false ? "0" : "1");
            }
            return Soap.Xml(t);
        }

        /// <summary>The model's data locks: the scenario's id and, for a lock of a member, its dimension and the ids it covers (the member and its descendants).</summary>
        static IEnumerable<(Dimension Sd, string Scen, Dimension D, HashSet<string> Ids)> Locks(App a, string model)
        {
            var sd = a.Dims.FirstOrDefault(d => d.Type == "Scenario");
            foreach (var l in a.Locks.Where(l => sd != null && Store.Eq(l.Model, model)))
            {
                var d = l.Member == "" ? null : a.Dim(l.Dimension);
                yield return (sd, sd.ByLabel(l.Scenario)?.Id ?? l.Scenario, d, d?.ByLabel(l.Member) is Member m ? d.Ids(d.Hier(l.Hierarchy), m) : new HashSet<string>());
            }
        }

        // ---------------------------------------------------------------- saved views

        /// <summary>
        /// With a label: that saved view. Without: the start-up document
        /// &lt;cvs&gt;&lt;cv model&gt;…&lt;/cv&gt;&lt;workflow tasks/&gt;&lt;cvlist&gt;…&lt;/cvlist&gt;&lt;/cvs&gt;,
        /// whose cv is the user's latest saved view, else a default view of the first model.
        /// </summary>
        public string GetUserCV(Req r)
        {
            var a = Ap(r);
            var mine = a.Views.Where(v => Store.Eq(v.User, r.User.Id)).ToList();
            if (r["sCVLabel"] != "")
                return WithMemberDetail(a, (mine.FirstOrDefault(v => Store.Eq(v.Label, r["sCVLabel"]) && (r["sModel"] == "" || Store.Eq(v.Model, r["sModel"])))
                    ?? throw new Fail($"No saved view '{r["sCVLabel"]}'")).Xml);
            var models = Visible(a, r.User).ToList();
            if (models.Count == 0) throw new Fail($"{r.User.Id} may open no model of {a.Label}");
            var last = mine.Where(v => models.Any(m => Store.Eq(m.Label, v.Model))).OrderByDescending(v => v.Saved).FirstOrDefault();
            var sb = new StringBuilder("<cvs>");
            sb.Append(DefaultCv(a, models[0], last?.Xml));
            sb.Append($"<workflow tasks=\"{MyTasks(a, r.User, "").Count}\"/><cvlist>");
            foreach (var v in mine.Where(v => v.Label != "")) sb.Append($"<cv label=\"{Soap.Esc(v.Label)}\" model=\"{Soap.Esc(v.Model)}\"/>");
            return sb.Append("</cvlist></cvs>").ToString();
        }

        /// <summary>
        /// A stored view with each member's level and leaf flag, as the server answers views; the
        /// client saves them without.
        /// </summary>
        static string WithMemberDetail(App a, string cvXml)
        {
            var doc = Soap.Doc(cvXml, "view");
            foreach (XmlElement e in doc.DocumentElement.SelectNodes("member"))
                if (Resolve(a, e) is Sel s && s.M != null && s.H.Contains(s.M.Label))
                {
                    e.SetAttribute("levelnumber", s.H.Level(s.M.Label).ToString());
                    e.SetAttribute("isleafmember", s.Leaf ? "1" : "0");
                }
            return doc.DocumentElement.OuterXml;
        }

        /// <summary>
        /// A view as the client writes one, with every dimension of the application: those the
        /// saved view (if any) lacks get the first leaf period, the first scenario, the first
        /// time-data-view and measure member, NONE for the account, {ALL} for the others.
        /// </summary>
        static string DefaultCv(App a, Model m, string saved = null)
        {
            var doc = Soap.Doc(WithMemberDetail(a, saved ?? $"<cv model=\"{Soap.Esc(m.Label)}\"/>"), "view");
            var have = CvSels(a, doc.DocumentElement);
            var sb = new StringBuilder();
            foreach (var d in a.Dims.Where(d => !have.ContainsKey(d.Label)))
            {
                var h = d.Type == "Time" ? d.Hier(m.TimeHierarchies.FirstOrDefault()) : d.Hier(null);
                var label = h.Labels.FirstOrDefault(l => d.Type != "Time" || h.IsLeaf(l));
                if (d.Type == "Account" || d.Type == "Generic" || label == null)
                    sb.Append($"<member label=\"{Soap.Esc($"[{d.Label}].[{h.Label}].[{(d.Type == "Account" ? "NONE" : "{ALL}")}]")}\" id=\"{(d.Type == "Account" ? "-1" : "0")}\"/>");
                else sb.Append(MemberXml(d, h, d.ByLabel(label)));
            }
            var more = doc.CreateDocumentFragment();
            more.InnerXml = sb.ToString();
            doc.DocumentElement.AppendChild(more);
            return doc.DocumentElement.OuterXml;
        }

        public string SaveUserCV(Req r)
        {
            var a = Ap(r);
            // An empty label is the working view the ribbon saves at disconnect: kept, not listed.
            var cv = Soap.Doc(r["sXML"], "view").DocumentElement;
            if (cv.Name != "cv") throw new Fail("A saved view must be a <cv> element");
            string model = cv.Attr("model", r["sModel"]);
            Md(a, model);
            a.Views.RemoveAll(v => Store.Eq(v.User, r.User.Id) && (Store.Eq(v.Label, r["sCVLabel"]) || r["sPrevCVLabel"] != "" && Store.Eq(v.Label, r["sPrevCVLabel"])));
            a.Views.Add(new SavedView { User = r.User.Id, Model = model, Label = r["sCVLabel"], Xml = cv.OuterXml });
            return "Success";
        }

        public string DeleteUserCV(Req r)
        {
            var a = Ap(r);
            return Done(a.Views.RemoveAll(v => Store.Eq(v.User, r.User.Id) && Store.Eq(v.Label, r["sCVLabel"]) && (r["sModel"] == "" || Store.Eq(v.Model, r["sModel"]))) > 0, "view " + r["sCVLabel"]);
        }
    }
}
