// Stand-in for the planning server: the seed data (seed.xml) and the state the stand-in server
// keeps in memory while it runs. Nothing here is persisted; a restart starts again from the seed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace PlanningStandIn
{
    sealed class Member
    {
        public string Label = "", Id = "", Description = "", Date = "", Model = "", Only = "";
        public int Sign = 1, Order;
        public Dictionary<string, string> Props = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>One hierarchy of a dimension: its members in seed order and each one's parent ("" for a root).</summary>
    sealed class Hierarchy
    {
        public string Label = "", Columns = "Label";
        public List<string> Labels = new List<string>();
        public Dictionary<string, string> Parent = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public bool Contains(string label) => Parent.ContainsKey(label);
        public IEnumerable<string> Children(string label) => Labels.Where(x => Store.Eq(Parent[x], label));
        public bool IsLeaf(string label) => !Children(label).Any();

        public int Level(string label)
        {
            int n = 1;
            for (string p = Parent[label]; p != "" && n < 64; n++) p = Parent.TryGetValue(p, out var q) ? q : "";
            return n;
        }

        /// <summary>Descendants of label in pre-order with their depth (label's children: at), down to depth (0 or less: all).</summary>
        public List<(string Label, int Depth)> Descendants(string label, int depth, int at = 1)
        {
            var r = new List<(string, int)>();
            if (depth > 0 && at > depth) return r;
            foreach (var c in Children(label)) { r.Add((c, at)); r.AddRange(Descendants(c, depth, at + 1)); }
            return r;
        }
    }

    sealed class Dimension
    {
        public string Label = "", Type = "Generic", Description = "", ShortLabel = "", RibbonDisplay = "Label";
        public int Secured;
        public DateTime Changed = DateTime.Now;
        public List<Member> Members = new List<Member>();
        public List<Hierarchy> Hierarchies = new List<Hierarchy>();

        public Member ByLabel(string l) => Members.FirstOrDefault(m => Store.Eq(m.Label, l));
        public Member ById(string id) => Members.FirstOrDefault(m => m.Id == id);
        public Hierarchy Hier(string h) => Hierarchies.FirstOrDefault(x => Store.Eq(x.Label, h)) ?? Hierarchies.FirstOrDefault();
        public Hierarchy HierOf(Member m, string preferred = null)
        {
            var h = Hier(preferred);
            return h != null && h.Contains(m.Label) ? h : Hierarchies.FirstOrDefault(x => x.Contains(m.Label)) ?? h;
        }
        public List<string> PropNames => Members.SelectMany(m => m.Props.Keys).Distinct(StringComparer.OrdinalIgnoreCase).ToList();

        /// <summary>A member id from a tuple value: an id, a label or (time) a date, after an optional "Hierarchy." prefix.</summary>
        public Member Find(string v)
        {
            foreach (var c in new[] { v, v.Substring(v.IndexOf('.') + 1), v.Substring(v.LastIndexOf('.') + 1) })
            {
                var m = ById(c) ?? ByLabel(c);
                if (m == null && Type == "Time")
                    m = Members.Where(x => x.Date == c).OrderByDescending(x => HierOf(x).IsLeaf(x.Label)).FirstOrDefault();
                if (m != null) return m;
            }
            return null;
        }

        /// <summary>Ids of the member and of all its descendants in hierarchy h.</summary>
        public HashSet<string> Ids(Hierarchy h, Member m)
        {
            var r = new HashSet<string> { m.Id };
            if (h != null && h.Contains(m.Label))
                foreach (var d in h.Descendants(m.Label, 0)) r.Add(ByLabel(d.Label)?.Id ?? "");
            return r;
        }
    }

    sealed class Model
    {
        public string Label = "", Description = "", Type = "Generic", DefaultWB = "";
        public int AuditLog;
        public List<string> Dims = new List<string>(), TimeHierarchies = new List<string>();
    }

    sealed class User
    {
        public string Id = "", Name = "", Email = "";
        public int Admin, Addin, Modeler;
        public List<string> Roles = new List<string>();
    }

    sealed class Role
    {
        public string Label = "", Description = "";
        public List<string> Models = new List<string>();
        public Dictionary<string, List<string>> Writes = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
    }

    sealed class Rule { public string Model = "", Label = "", Description = "", Type = "", Dims = ""; }
    sealed class ListDef { public string Label = "", Dimension = "", Description = ""; public List<string> Members = new List<string>(); }
    sealed class Variable { public string Label = "", Expression = "", Description = ""; }
    sealed class Lock { public string Model = "", Scenario = "", Dimension = "", Hierarchy = "", Member = ""; }

    sealed class Assignment
    {
        public long Id;
        public string Tuple = "", Type = "A0", ExecutedOn = "", ExecutedBy = "", Comments = "";
        public int State;
        public List<(string Type, string Value)> Users = new List<(string, string)>();
    }

    sealed class WTask
    {
        public string Guid = "", Label = "", Type = "", Instructions = "", Workbook = "", Rule = "", AssignmentDims = "", RuleDims = "";
        public int State;
        public List<Assignment> Assignments = new List<Assignment>();
    }

    sealed class Workflow
    {
        public string Label = "", Description = "", Model = "", Filters = "", UserId = "";
        public int State;
        public long LastInstanceId;
        public DateTime Changed = DateTime.Now;
        public XElement Definition;                // the seed/created definition, copied into each instance
    }

    sealed class Instance
    {
        public long Id;
        public string Workflow = "", Name = "", Model = "", TargetEndDate = "", Filters = "", StartedBy = "";
        public int State = 1;
        public DateTime Start = DateTime.Now;
        public List<WTask> Tasks = new List<WTask>();
    }

    /// <summary>A stored cell: a value and/or a comment at one tuple of one model.</summary>
    sealed class Cell
    {
        public string Model = "", User = "";
        public SortedDictionary<string, string> Tuple = new SortedDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public double? Value;
        public string Comment;
        public object From;   // an audit entry's value (or comment) before the change
        public DateTime Changed = DateTime.Now;
        public string Key => Model + "|" + string.Concat(Tuple.Select(kv => kv.Key + "=" + kv.Value + ";"));
    }

    sealed class RequestRec
    {
        public long Id;
        public string Action = "", Model = "", Rule = "", UserId = "", Message = "", Request = "";
        public DateTime Created = DateTime.Now, Run = DateTime.Now, End = DateTime.Now;
        public int Processed, Favorite;
    }

    sealed class SavedView { public string User = "", Model = "", Label = "", Xml = ""; public DateTime Saved = DateTime.Now; }

    sealed class LibFile
    {
        public string Guid = System.Guid.NewGuid().ToString(), Folder = "", Name = "", Owner = "", Content = "";
        public bool IsFolder;
        public DateTime Changed = DateTime.Now;
        public List<string> Shared = new List<string>();
    }

    sealed class App
    {
        public string Label = "", Description = "", Calendars = "";
        public int EnableLogon = 1, Offline;
        public List<Dimension> Dims = new List<Dimension>();
        public List<Model> Models = new List<Model>();
        public List<Rule> Rules = new List<Rule>();
        public List<ListDef> Lists = new List<ListDef>();
        public List<Variable> Variables = new List<Variable>();
        public List<Lock> Locks = new List<Lock>();
        public List<Workflow> Workflows = new List<Workflow>();
        public List<Instance> Instances = new List<Instance>();
        public Dictionary<string, Cell> Cells = new Dictionary<string, Cell>(StringComparer.OrdinalIgnoreCase);
        public List<Cell> Audit = new List<Cell>();
        public List<RequestRec> Requests = new List<RequestRec>();
        public List<SavedView> Views = new List<SavedView>();
        public List<LibFile> Files = new List<LibFile>();

        public Dimension Dim(string l) => Dims.FirstOrDefault(d => Store.Eq(d.Label, l));
        public Model Mod(string l) => Models.FirstOrDefault(m => Store.Eq(m.Label, l));

        /// <summary>Turns a sent tuple ("Dim=Hier.id;_Time_=Hier.id;...") into dimension => member id.</summary>
        public SortedDictionary<string, string> ParseTuple(string tuple)
        {
            var r = new SortedDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string timeOverride = null;
            foreach (var part in tuple.Split(';'))
            {
                int eq = part.IndexOf('=');
                if (eq <= 0) continue;
                string k = part.Substring(0, eq).Trim(), v = part.Substring(eq + 1).Trim();
                if (k == "_Time_")
                {
                    var td = Dims.FirstOrDefault(d => d.Type == "Time");
                    if (td != null) timeOverride = td.Find(v)?.Id;
                    continue;
                }
                var dim = Dim(k);
                if (dim == null) { r[k] = v; continue; }
                r[dim.Label] = dim.Find(v)?.Id ?? v;
            }
            var time = Dims.FirstOrDefault(d => d.Type == "Time");
            if (timeOverride != null && time != null) r[time.Label] = timeOverride;
            return r;
        }

        /// <summary>Sum of the stored values of a model whose tuple lies inside every constraint.</summary>
        public (double Sum, bool Any) Sum(string model, Dictionary<string, HashSet<string>> where)
        {
            double s = 0; bool any = false;
            foreach (var c in Cells.Values)
                if (c.Value.HasValue && Store.Eq(c.Model, model) && Matches(c, where)) { s += c.Value.Value; any = true; }
            return (s, any);
        }

        public static bool Matches(Cell c, Dictionary<string, HashSet<string>> where)
        {
            foreach (var w in where)
                if (c.Tuple.TryGetValue(w.Key, out var id) && !w.Value.Contains(id)) return false;
            return true;
        }
    }

    sealed class Store
    {
        public string Version = "10.25", Branding = "";
        public Dictionary<string, string> Azure = new Dictionary<string, string>();
        public Dictionary<string, string> Settings = new Dictionary<string, string>();
        public List<User> Users = new List<User>();
        public List<Role> Roles = new List<Role>();
        public List<App> Apps = new List<App>();
        public long NextId = 1000;

        public static bool Eq(string a, string b) => string.Equals(a ?? "", b ?? "", StringComparison.OrdinalIgnoreCase);
        static string A(XElement e, string n, string d = "") => (string)e.Attribute(n) ?? d;
        static List<string> Csv(string s) => s.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToList();

        public App App(string label) => Apps.FirstOrDefault(a => Eq(a.Label, label));

        /// <summary>The user behind an identity; null for an identity the seed does not know.</summary>
        public User Identify(string id)
        {
            if (string.IsNullOrEmpty(id)) return Users.First();
            string bare(string s) => s.Contains('\\') ? s.Substring(s.LastIndexOf('\\') + 1) : s.Split('@')[0];
            return Users.FirstOrDefault(u => Eq(u.Id, id)) ?? Users.FirstOrDefault(u => Eq(bare(u.Id), bare(id)) || Eq(u.Email, id));
        }

        public static Store Load(string path)
        {
            var x = XDocument.Load(path).Root;
            var s = new Store { Version = A(x, "version", "10.25"), Branding = A(x, "branding") };
            foreach (var a in x.Element("azure")?.Attributes() ?? Enumerable.Empty<XAttribute>()) s.Azure[a.Name.LocalName] = a.Value;
            foreach (var a in x.Element("settings")?.Attributes() ?? Enumerable.Empty<XAttribute>()) s.Settings[a.Name.LocalName] = a.Value;
            foreach (var u in x.Element("users")?.Elements("user") ?? Enumerable.Empty<XElement>())
                s.Users.Add(new User
                {
                    Id = A(u, "id"), Name = A(u, "name"), Email = A(u, "email"), Admin = int.Parse(A(u, "admin", "0")),
                    Addin = int.Parse(A(u, "addin", "0")), Modeler = int.Parse(A(u, "modeler", "0")), Roles = Csv(A(u, "roles"))
                });
            if (s.Users.Count == 0) throw new InvalidOperationException("the seed names no users");
            foreach (var r in x.Element("roles")?.Elements("role") ?? Enumerable.Empty<XElement>())
                s.Roles.Add(ParseRole(r, A(r, "label")));
            foreach (var a in x.Elements("application")) s.Apps.Add(s.LoadApp(a, System.IO.Path.GetDirectoryName(path)));
            return s;
        }

        public static Role ParseRole(XElement r, string label)
        {
            var role = new Role { Label = label, Description = A(r, "description"), Models = Csv(A(r, "models")) };
            foreach (var w in Csv(A(r, "write")))
            {
                var kv = w.Split('=');
                if (kv.Length == 2) { if (!role.Writes.ContainsKey(kv[0])) role.Writes[kv[0]] = new List<string>(); role.Writes[kv[0]].Add(kv[1]); }
            }
            return role;
        }

        public static Dimension ParseDimension(XElement d, string label)
        {
            var dim = new Dimension
            {
                Label = label, Type = A(d, "type", "Generic"), Description = A(d, "description"), ShortLabel = A(d, "shortlabel", label),
                Secured = int.Parse(A(d, "secured", "0")), RibbonDisplay = A(d, "ribbondisplay", "Label")
            };
            foreach (var h in d.Elements("hierarchy")) dim.Hierarchies.Add(new Hierarchy { Label = A(h, "label"), Columns = A(h, "columns", "Label") });
            if (dim.Hierarchies.Count == 0) dim.Hierarchies.Add(new Hierarchy { Label = label });
            var first = dim.Hierarchies[0];
            var known = new[] { "label", "id", "description", "date", "sign", "parent", "model", "only" };
            int order = 0;
            foreach (var m in d.Elements("member"))
            {
                var mem = new Member
                {
                    Label = A(m, "label"), Id = A(m, "id", (++order).ToString()), Description = A(m, "description"), Date = A(m, "date"),
                    Sign = int.Parse(A(m, "sign", "1")), Model = A(m, "model"), Only = A(m, "only"), Order = dim.Members.Count + 1
                };
                foreach (var a in m.Attributes().Where(a => !known.Contains(a.Name.LocalName))) mem.Props[a.Name.LocalName] = a.Value;
                dim.Members.Add(mem);
                if (mem.Only == "" || Eq(mem.Only, first.Label)) { first.Labels.Add(mem.Label); first.Parent[mem.Label] = A(m, "parent"); }
            }
            foreach (var h in d.Elements("hierarchy"))
            {
                var hier = dim.Hier(A(h, "label"));
                foreach (var m in h.Elements("m")) { if (!hier.Contains(A(m, "l"))) hier.Labels.Add(A(m, "l")); hier.Parent[A(m, "l")] = A(m, "p"); }
            }
            return dim;
        }

        public static Workflow ParseWorkflow(XElement w, string label)
        {
            var def = new XElement(w);
            foreach (var t in def.Elements("task").Where(t => t.Attribute("guid") == null)) t.SetAttributeValue("guid", Guid.NewGuid().ToString());
            return new Workflow { Label = label, Description = A(w, "description"), Model = A(w, "model"), Filters = A(w, "filters"), Definition = def };
        }

        /// <summary>Fresh task states for a new instance of a workflow definition.</summary>
        public List<WTask> NewTasks(XElement def)
        {
            var r = new List<WTask>();
            foreach (var t in def.Elements("task"))
            {
                var task = new WTask
                {
                    Guid = A(t, "guid"), Label = A(t, "label"), Type = A(t, "type"), Instructions = A(t, "instructions"),
                    Workbook = A(t, "workbook"), Rule = A(t, "rule"), AssignmentDims = A(t, "assignmentdims"), RuleDims = A(t, "ruledims")
                };
                foreach (var a in t.Elements("assignment"))
                {
                    long id = ++NextId;
                    var a0 = new Assignment { Id = id, Tuple = A(a, "tuple"), Type = "A0" };
                    foreach (var u in Csv(A(a, "users"))) a0.Users.Add(("U", u));
                    task.Assignments.Add(a0);
                    if (A(a, "approvers") != "")
                    {
                        var a1 = new Assignment { Id = id, Tuple = a0.Tuple, Type = "A1" };
                        foreach (var u in Csv(A(a, "approvers"))) a1.Users.Add(("U", u));
                        task.Assignments.Add(a1);
                    }
                }
                r.Add(task);
            }
            return r;
        }

        App LoadApp(XElement a, string dir)
        {
            var app = new App
            {
                Label = A(a, "label"), Description = A(a, "description"), EnableLogon = int.Parse(A(a, "enablelogon", "1")),
                Offline = int.Parse(A(a, "offline", "0")), Calendars = a.Element("calendars")?.ToString(SaveOptions.DisableFormatting) ?? ""
            };
            foreach (var d in a.Elements("dimension")) app.Dims.Add(ParseDimension(d, A(d, "label")));
            foreach (var m in a.Elements("model"))
                app.Models.Add(new Model
                {
                    Label = A(m, "label"), Description = A(m, "description"), Type = A(m, "type", "Generic"), DefaultWB = A(m, "defaultwb"),
                    AuditLog = int.Parse(A(m, "auditlog", "0")), Dims = Csv(A(m, "dimensions")), TimeHierarchies = Csv(A(m, "timehierarchies"))
                });
            foreach (var r in a.Elements("rule"))
                app.Rules.Add(new Rule { Model = A(r, "model"), Label = A(r, "label"), Description = A(r, "description"), Type = A(r, "type"), Dims = A(r, "dimensions") });
            foreach (var l in a.Elements("list"))
                app.Lists.Add(new ListDef { Label = A(l, "label"), Dimension = A(l, "dimension"), Description = A(l, "description"), Members = Csv(A(l, "members")) });
            foreach (var v in a.Elements("variable"))
                app.Variables.Add(new Variable { Label = A(v, "label"), Expression = A(v, "expression"), Description = A(v, "description") });
            foreach (var l in a.Elements("lock"))
                app.Locks.Add(new Lock { Model = A(l, "model"), Scenario = A(l, "scenario"), Dimension = A(l, "dimension"), Hierarchy = A(l, "hierarchy"), Member = A(l, "member") });
            foreach (var w in a.Elements("workflow")) app.Workflows.Add(ParseWorkflow(w, A(w, "label")));
            foreach (var c in a.Elements("cell"))
            {
                var cell = new Cell { Model = A(c, "model"), Tuple = app.ParseTuple(A(c, "tuple")), User = "seed", Comment = (string)c.Attribute("comment") };
                if (c.Attribute("value") != null) cell.Value = double.Parse(A(c, "value"), CultureInfo.InvariantCulture);
                app.Cells[cell.Key] = cell;
            }
            foreach (var v in a.Elements("view"))
                app.Views.Add(new SavedView { User = A(v, "user"), Model = A(v, "model"), Label = A(v, "label"), Xml = v.Element("cv")?.ToString(SaveOptions.DisableFormatting) ?? "" });
            foreach (var f in a.Elements("file"))
                app.Files.Add(new LibFile { Folder = A(f, "folder"), Name = A(f, "name"), Owner = A(f, "owner"), Content = Convert.ToBase64String(System.IO.File.ReadAllBytes(System.IO.Path.Combine(dir, A(f, "name")))) });
            return app;
        }
    }
}
