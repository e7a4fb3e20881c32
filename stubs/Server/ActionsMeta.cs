// Stand-in for the planning server: logon, licence, metadata (models, dimensions, members,
// lists, variables, rules, users, roles).
// Each public method taking a Req is the SOAP action of the same name (see Program.Run).
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;

namespace PlanningStandIn
{
    sealed partial class Actions
    {
        readonly Store S;
        readonly string MailDir;
        public Actions(Store store, string mailDir) { S = store; MailDir = mailDir; }

        const string LicenceRefusal = "No licence server is available: licensing is refused by this stand-in";

        App Ap(Req r) => S.App(r["sApplication"]) ?? (r["sApplication"] == "" && S.Apps.Count == 1 ? S.Apps[0] : throw new Fail($"Unknown application '{r["sApplication"]}'"));
        static Model Md(App a, string m) => a.Mod(m) ?? throw new Fail($"Unknown model '{m}' in application {a.Label}");
        static Dimension Dm(App a, string d) => a.Dim(d) ?? throw new Fail($"Unknown dimension '{d}' in application {a.Label}");

        /// <summary>The models a user may open: all for an administrator or a user whose roles name none.</summary>
        IEnumerable<Model> Visible(App a, User u)
        {
            var allowed = S.Roles.Where(x => u.Roles.Any(y => Store.Eq(x.Label, y))).SelectMany(x => x.Models).ToList();
            return u.Admin == 1 || allowed.Count == 0 ? a.Models : a.Models.Where(m => allowed.Any(x => Store.Eq(x, m.Label)));
        }

        // ---------------------------------------------------------------- logon / session

        public string Discovery(Req r)
        {
            if (S.Azure.Count == 0) throw new Fail("The stand-in's seed has no azure settings");
            var a = new XElement("resource");
            foreach (var k in new[] { "resourceid", "aadinstance", "clientid", "redirecturi" })
                a.SetAttributeValue(k, S.Azure.TryGetValue(k, out var v) && v != "" ? v : throw new Fail("The seed's azure element lacks " + k));
            return new XElement("azure", a).ToString(SaveOptions.DisableFormatting);
        }

        public string GetWebServiceVersion(Req r)
        {
            var cols = new List<string> { "UserId", "DisplayName", "Version", "isSysAdmin:bool", "ProductBranding", "CustomerId", "HttpRequestKeepAlive:bool" };
            var ints = new[] { "ServiceTimeoutSecs", "ReportRunTimeoutSecs", "LoadDataTimeoutSecs", "WorkflowTimeoutSecs", "LoadDataBatchSize", "DFXValueBatchSize", "AppCreateTimeoutSecs", "AppConvertTimeoutSecs", "AppDeployTimeoutSecs" }
                .Where(S.Settings.ContainsKey).ToList();
            var t = Soap.Table("Table", cols.Concat(ints.Select(i => i + ":int")).ToArray());
            var row = new List<object> { r.User.Id, r.User.Name, S.Version, r.User.Admin == 1, S.Branding, "", false };
            row.AddRange(ints.Select(i => (object)int.Parse(S.Settings[i])));
            t.Add(row.ToArray());
            return Soap.Xml(t);
        }

        string UserXml(User u) => new XElement("user", new XAttribute("userid", u.Id), new XAttribute("displayname", u.Name),
            new XAttribute("adminrights", u.Admin), new XAttribute("addinactions", u.Addin), new XAttribute("modeleractions", u.Modeler),
            new XAttribute("modeleractionsrw", u.Admin == 1 ? u.Modeler : 0)).ToString(SaveOptions.DisableFormatting);

        public string GetApplicationList(Req r)
        {
            var t = Soap.Table("Table", "Label", "Description", "EnableLogon:int", "Offline:int", "SpecialAttributes", "LogonUserAccess");
            foreach (var a in S.Apps.Where(a => Visible(a, r.User).Any())) t.Add(a.Label, a.Description, a.EnableLogon, a.Offline, a.Calendars, UserXml(r.User));
            return Soap.Xml(t);
        }

        public string LogonUserAccess(Req r) { Ap(r); return UserXml(r.User); }

        public string GetServerSettings(Req r)
        {
            var keys = S.Settings.Keys.ToList();
            var t = Soap.Table("Table", keys.Select(k => int.TryParse(S.Settings[k], out _) ? k + ":int" : k).ToArray());
            t.Add(keys.Select(k => int.TryParse(S.Settings[k], out var n) ? (object)n : S.Settings[k]).ToArray());
            return Soap.Xml(t);
        }

        // ---------------------------------------------------------------- licence: always refused

        public string GetLicenseLimits(Req r) => throw new Fail(LicenceRefusal);

        // ---------------------------------------------------------------- models and dimensions

        public string GetModelList(Req r)
        {
            var a = Ap(r);
            var t = Soap.Table("Table", "Label", "Description", "Type", "EnableAuditLog:int", "DefaultWB", "TimeHierarchies", "ContainsDynamicMembers:int").Key("Label");
            foreach (var m in Visible(a, r.User))
                t.Add(m.Label, m.Description, m.Type, m.AuditLog, m.DefaultWB, string.Join(",", m.TimeHierarchies.Distinct(StringComparer.OrdinalIgnoreCase)), 0);
            return Soap.Xml(t);
        }

        public string GetDimensionList(Req r)
        {
            var a = Ap(r);
            // Type: "Model" for a dimension some model uses, "Dimension" for one no model uses.
            var t = Soap.Table("Table", "Dimension", "Description", "DimensionType", "ShortLabel", "Secured:int", "DefaultHierarchy", "ChangeDateTime:date", "RibbonDisplay", "Type").Key("Dimension");
            foreach (var d in a.Dims) t.Add(d.Label, d.Description, d.Type, d.ShortLabel, d.Secured, d.Hier(null)?.Label ?? "", d.Changed, d.RibbonDisplay,
                a.Models.Any(m => m.Dims.Contains(d.Label, StringComparer.OrdinalIgnoreCase)) ? "Model" : "Dimension");
            return Soap.Xml(t);
        }

        public string GetModelDimensionList(Req r)
        {
            var a = Ap(r);
            var m = Md(a, r["sModel"]);
            var t = Soap.Table("Table", "Dimension", "Description", "DimensionType", "ShortLabel", "Secured:int", "DefaultHierarchy", "RibbonDisplay").Key("Dimension");
            foreach (var d in m.Dims.Select(a.Dim).Where(d => d != null))
                t.Add(d.Label, d.Description, d.Type, d.ShortLabel, d.Secured, d.Hier(null)?.Label ?? "", d.RibbonDisplay);
            return Soap.Xml(t);
        }

        public string GetDimensionHierarchyList(Req r)
        {
            var a = Ap(r);
            var dims = r["sDimension"] == "" ? a.Dims : new List<Dimension> { Dm(a, r["sDimension"]) };
            var t = Soap.Table("Table", "Dimension", "Label", "HierarchyColumns", "DefaultHierarchy:int");
            foreach (var d in dims) foreach (var h in d.Hierarchies) t.Add(d.Label, h.Label, h.Columns, h == d.Hierarchies[0] ? 1 : 0);
            if (r["sDimension"] != "") t.Key("Label");
            return Soap.Xml(t);
        }

        /// <summary>
        /// The member table of "Dim" (all members; level and leaf flag in each one's first
        /// hierarchy) or of "Dim.Hier" (that hierarchy's members only), with one HL_H_Parent
        /// column per hierarchy, DateValue for time, Sign for accounts, Model for measures and the
        /// hierarchies' level columns.
        /// </summary>
        static DataTable MemberTable(App a, string dimHier, string model)
        {
            int dot = dimHier.IndexOf('.');
            var d = Dm(a, dot < 0 ? dimHier : dimHier.Substring(0, dot));
            Hierarchy only = dot < 0 || dimHier.Substring(dot + 1) == "" ? null
                : d.Hierarchies.FirstOrDefault(h => Store.Eq(h.Label, dimHier.Substring(dot + 1))) ?? throw new Fail($"Unknown hierarchy '{dimHier}'");
            var cols = new List<string> { "Label", "MemberId", "Description", "LevelNumber:int", "isLeafMember:int", d.Type == "Time" ? "SortOrder:long" : "SortOrder:int", "SortOrderAfter:double" };
            cols.AddRange(d.Hierarchies.Select(h => "HL_" + h.Label + "_Parent"));
            if (d.Type == "Time") cols.Add("DateValue");
            if (d.Type == "Account") cols.Add("Sign:int");
            if (d.Type == "Measure") cols.Add("Model");
            // One column per level of each hierarchy ("columns"): the member's ancestor at that level, the member
            // itself below its own level; for time, the period number its id gives at that level (2024_1_3).
            var levels = d.Hierarchies.SelectMany(h => h.Columns.Split(',').Select((c, i) => (H: h, Col: c.Trim(), I: i)))
                .Where(x => !cols.Any(c => Store.Eq(c.Split(':')[0], x.Col))).ToList();
            cols.AddRange(levels.Select(x => d.Type == "Time" ? x.Col + ":int" : x.Col));
            var props = d.PropNames.Where(p => !cols.Any(c => Store.Eq(c.Split(':')[0], p))).ToList();
            cols.AddRange(props);
            var t = Soap.Table(d.Label, cols.ToArray()).Key("Label");
            var members = d.Members.Where(m => only == null ? d.Hierarchies.Any(h => h.Contains(m.Label)) : only.Contains(m.Label));
            if (d.Type == "Measure" && model != "") members = members.Where(m => m.Model == "" || Store.Eq(m.Model, model));
            foreach (var m in members)
            {
                var h = only ?? d.HierOf(m);
                var row = new List<object> { m.Label, m.Id, m.Description, h.Level(m.Label), h.IsLeaf(m.Label) ? 1 : 0 };
                row.Add(d.Type == "Time" ? (object)(long)m.Order : m.Order);
                // SortOrderAfter: parents after their children (the hierarchy walked children first).
                var post = new List<string>();
                void walk(string l) { foreach (var c in h.Children(l)) walk(c); post.Add(l); }
                foreach (var root in h.Labels.Where(l => h.Parent[l] == "")) walk(root);
                row.Add((double)(post.IndexOf(m.Label) + 1));
                row.AddRange(d.Hierarchies.Select(x => x.Parent.TryGetValue(m.Label, out var p) ? p : ""));
                if (d.Type == "Time") row.Add(m.Date);
                if (d.Type == "Account") row.Add(m.Sign);
                if (d.Type == "Measure") row.Add(m.Model == "" ? model : m.Model);
                foreach (var x in levels)
                {
                    var path = new List<string>();
                    for (string l = x.H.Contains(m.Label) ? m.Label : ""; l != "" && path.Count < 64; l = x.H.Parent.TryGetValue(l, out var q) ? q : "") path.Insert(0, l);
                    var ids = m.Id.Split('_');
                    row.Add(d.Type == "Time" ? (object)(x.I < ids.Length && int.TryParse(ids[x.I], out var n) ? n : 0)
                        : path.Count == 0 ? "" : path[Math.Min(x.I, path.Count - 1)]);
                }
                row.AddRange(props.Select(p => m.Props.TryGetValue(p, out var v) ? v : ""));
                t.Add(row.ToArray());
            }
            return t;
        }

        string Members(Req r, string dimParam)
        {
            var t = MemberTable(Ap(r), r[dimParam], r["sModel"]);
            return Store.Eq(r["sTableSerializer"], "LIGHT") ? Soap.Light(t) : Soap.Xml(t);
        }

        public string GetDimensionMembers(Req r) => Members(r, "sDimension");
        public string GetDimensionHierarchyMembers(Req r) => Members(r, "sDimensionHierarchy");

        public string GetDimensionProperties(Req r)
        {
            var a = Ap(r);
            var t = MemberTable(a, r["sDimension"], "");
            var p = Soap.Table("Table", "Label", "DataType", "MemberHierarchy", "UserDefined:int").Key("Label");
            var d = Dm(a, r["sDimension"].Split('.')[0]);
            var props = d.PropNames;
            foreach (DataColumn c in t.Columns)
            {
                bool parent = c.ColumnName.StartsWith("HL_") && c.ColumnName.EndsWith("_Parent");
                // a property whose values all name members of the dimension (a SendTo property) is of type member too
                bool member = parent || props.Contains(c.ColumnName) && t.Rows.Cast<DataRow>().All(x => x[c].ToString() == "" || d.ByLabel(x[c].ToString()) != null);
                string type = member ? "member" : c.DataType == typeof(string) ? "nvarchar" : c.DataType == typeof(int) || c.DataType == typeof(long) ? "int" : c.DataType.Name;
                p.Add(c.ColumnName, type, parent ? c.ColumnName.Substring(3, c.ColumnName.Length - 10) : "", props.Contains(c.ColumnName) ? 1 : 0);
            }
            return Soap.Xml(p);
        }

        public string GetExpansionMembers(Req r)
        {
            var a = Ap(r);
            var d = Dm(a, r["sDimension"]);
            var sel = CvSels(a, Soap.Doc(r["sCVXML"], "cv").DocumentElement).TryGetValue(d.Label, out var s) ? s : null;
            var h = sel?.H ?? d.Hier(null);
            int levels = int.TryParse(r["nExpLevels"], out var n) ? n : 1;
            bool exclude = Store.Eq(r["bExcludeCurrentMember"], "true"), parents = Store.Eq(r["bIncludeParentLevelMembers"], "true");
            var found = new List<(string Label, int Depth)>();
            if (sel?.M != null) { if (!exclude) found.Add((sel.M.Label, 0)); found.AddRange(h.Descendants(sel.M.Label, levels)); }
            else foreach (var root in h.Labels.Where(l => h.Parent[l] == "")) { found.Add((root, 0)); found.AddRange(h.Descendants(root, levels)); }
            // Without parent levels only the current member, the deepest requested level and leaves above it remain
            // (the roots of an {ALL} expansion are its level 0, not a current member).
            if (!parents) found = found.Where(f => (f.Depth == 0 && (sel?.M != null || levels == 0)) || (levels > 0 && f.Depth == levels) || h.IsLeaf(f.Label)).ToList();
            var all = MemberTable(a, d.Label + "." + h.Label, "");
            var t = all.Clone();
            foreach (var f in found) t.ImportRow(all.Rows.Find(f.Label));
            if (r["sPropertyFilterExpression"].Trim() != "") t = PropertyFilter(t, r["sPropertyFilterExpression"]);
            return Soap.Xml(t);
        }

        /// <summary>The rows of a member table that meet a property filter expression.</summary>
        static DataTable PropertyFilter(DataTable t, string filter)
        {
            try { return new DataView(t, filter, "", DataViewRowState.CurrentRows).ToTable(t.TableName); }
            catch (Exception e) { throw new Fail("The property filter cannot be applied: " + e.Message); }
        }

        public string GetDimensionWriteMembers(Req r)
        {
            var a = Ap(r);
            Md(a, r["sModel"]);
            var d = Dm(a, r["sDimension"]);
            var writes = S.Roles.Where(x => r.User.Roles.Any(y => Store.Eq(x.Label, y)) && x.Writes.ContainsKey(d.Label)).SelectMany(x => x.Writes[d.Label]).ToList();
            HashSet<string> ids = null;
            if (r.User.Admin != 1 && writes.Count > 0)
            {
                ids = new HashSet<string>();
                foreach (var w in writes.Select(d.ByLabel).Where(m => m != null))
                    foreach (var h in d.Hierarchies.Where(h => h.Contains(w.Label))) ids.UnionWith(d.Ids(h, w));
            }
            var t = Soap.Table("Table", "MemberId:long", "Label", "isLeafMember:int", "Dimension").Key("MemberId");
            foreach (var m in d.Members.Where(m => ids == null || ids.Contains(m.Id))) t.Add(m.Id, m.Label, d.HierOf(m).IsLeaf(m.Label) ? 1 : 0, d.Label);
            return Soap.Xml(t);
        }

        // ---------------------------------------------------------------- lists and variables

        public string GetLists(Req r)
        {
            var t = Soap.Table("Table", "Label", "Dimension", "Description").Key("Label");
            foreach (var l in Ap(r).Lists) t.Add(l.Label, l.Dimension, l.Description);
            return Soap.Xml(t);
        }

        ListDef List(App a, string label) => a.Lists.FirstOrDefault(l => Store.Eq(l.Label, label)) ?? throw new Fail($"Unknown list '{label}'");

        public string GetListMembers(Req r)
        {
            var a = Ap(r);
            var l = List(a, r["sList"]);
            var d = Dm(a, l.Dimension);
            var t = Soap.Table("Table", "Label", "MemberId", "Description", "Dimension").Key("Label");
            foreach (var m in l.Members.Select(d.ByLabel).Where(m => m != null)) t.Add(m.Label, m.Id, m.Description, d.Label);
            return Soap.Xml(t);
        }

        public string GetVariableList(Req r)
        {
            var t = Soap.Table("Table", "Label", "Expression", "Description").Key("Label");
            foreach (var v in Ap(r).Variables) t.Add(v.Label, v.Expression, v.Description);
            return Soap.Xml(t);
        }

        // ---------------------------------------------------------------- business rules

        public string GetBusinessRuleList(Req r)
        {
            var a = Ap(r);
            Md(a, r["sModel"]);
            var t = Soap.Table("Table", "Label", "Description", "Type", "Dimension", "Model").Key("Label");
            foreach (var x in a.Rules.Where(x => Store.Eq(x.Model, r["sModel"]))) t.Add(x.Label, x.Description, x.Type, x.Dims, x.Model);
            return Soap.Xml(t);
        }

        // ---------------------------------------------------------------- users and roles

        public string GetUsers(Req r)
        {
            Ap(r);
            var t = Soap.Table("Table", "UserId", "DisplayName", "MemberId", "Email", "Roles", "isSysAdmin:int").Key("UserId");
            foreach (var u in S.Users) t.Add(u.Id, u.Name, u.Id, u.Email, string.Join(",", u.Roles), u.Admin);
            return Soap.Xml(t);
        }

        public string GetSecurityRoleList(Req r)
        {
            Ap(r);
            var t = Soap.Table("Table", "Label", "Description").Key("Label");
            foreach (var x in S.Roles) t.Add(x.Label, x.Description);
            return Soap.Xml(t);
        }

        static string Done(bool ok, string what) => ok ? "Success" : throw new Fail($"Unknown {what}");
    }
}
