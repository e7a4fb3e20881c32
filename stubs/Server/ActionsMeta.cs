// Stand-in for the planning server: logon, licence, metadata (models, dimensions, members,
// lists, variables, rules, users, roles) and the administrative actions of the stand-in server.
// Each public method taking a Req is the SOAP action of the same name (see Program.Run).
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace PlanningStandIn
{
    sealed partial class Actions
    {
        readonly Store S;
        readonly string MailDir;
        public Actions(Store store, string mailDir) { S = store; MailDir = mailDir; }

        const string NotSupportedText = "Not supported by the stand-in server";
        const string LicenceRefusal = "No licence server is available: licensing is refused by this stand-in";

        static string NotSupported() => throw new Fail(NotSupportedText);

        App Ap(Req r) => S.App(r["sApplication"]) ?? (r["sApplication"] == "" && S.Apps.Count == 1 ? S.Apps[0] : throw new Fail($"Unknown application '{r["sApplication"]}'"));
        static Model Md(App a, string m) => a.Mod(m) ?? throw new Fail($"Unknown model '{m}' in application {a.Label}");
        static Dimension Dm(App a, string d) => a.Dim(d) ?? throw new Fail($"Unknown dimension '{d}' in application {a.Label}");

        /// <summary>The models a user may open: all for an administrator or a user whose roles name none.</summary>
        IEnumerable<Model> Visible(App a, User u)
        {
            var allowed = S.Roles.Where(x => u.Roles.Any(y => Store.Eq(x.Label, y))).SelectMany(x => x.Models).ToList();
            return u.Admin == 1 || allowed.Count == 0 ? a.Models : a.Models.Where(m => allowed.Any(x => Store.Eq(x, m.Label)));
        }

        XmlElement DefinitionXml(Req r, bool required = true)
        {
            if (r["sXML"].Trim() == "") return required ? throw new Fail("The request carries no definition (sXML)") : null;
            return Soap.Doc(r["sXML"], "definition").DocumentElement;
        }
        static XElement X(XmlElement e) => e == null ? new XElement("definition") : XElement.Parse(e.OuterXml);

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

        public string SaveServerSettings(Req r)
        {
            if (r.User.Admin != 1) throw new Fail("Only an administrator may change the server settings");
            var e = DefinitionXml(r);
            int n = 0;
            foreach (XmlAttribute a in e.Attributes) { S.Settings[a.Name] = a.Value; n++; }
            foreach (var c in e.ChildNodes.OfType<XmlElement>()) { S.Settings[c.Name] = c.InnerText; n++; }
            return n == 0 ? throw new Fail("The settings XML names no setting") : "Success";
        }

        // ---------------------------------------------------------------- licence: always refused

        public string GetLicenseLimits(Req r) => throw new Fail(LicenceRefusal);
        public string GetProductLicenseInfo(Req r) => throw new Fail(LicenceRefusal);
        public string SaveProductLicense(Req r) => throw new Fail(LicenceRefusal);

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
        public string GetDeployedDimensionMembers(Req r) => Members(r, "sDimension");   // every definition here is live
        public string GetDimensionHierarchyMembers(Req r) => Members(r, "sDimensionHierarchy");

        public string GetDimensionProperties(Req r)
        {
            var a = Ap(r);
            var t = MemberTable(a, r["sDimension"], "");
            var p = Soap.Table("Table", "Label", "DataType", "MemberHierarchy", "UserDefined:int").Key("Label");
            var d = Dm(a, r["sDimension"].Split('.')[0]);
            foreach (DataColumn c in t.Columns)
            {
                bool parent = c.ColumnName.StartsWith("HL_") && c.ColumnName.EndsWith("_Parent");
                string type = parent ? "member" : c.DataType == typeof(string) ? "nvarchar" : c.DataType == typeof(int) || c.DataType == typeof(long) ? "int" : c.DataType.Name;
                p.Add(c.ColumnName, type, parent ? c.ColumnName.Substring(3, c.ColumnName.Length - 10) : "", d.PropNames.Contains(c.ColumnName) ? 1 : 0);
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
            else foreach (var root in h.Labels.Where(l => h.Parent[l] == "")) { found.Add((root, 1)); found.AddRange(h.Descendants(root, levels, 2)); }
            // Without parent levels only the current member, the deepest requested level and leaves above it remain.
            if (!parents) found = found.Where(f => f.Depth == 0 || (levels > 0 && f.Depth == levels) || h.IsLeaf(f.Label)).ToList();
            var all = MemberTable(a, d.Label + "." + h.Label, "");
            var t = all.Clone();
            foreach (var f in found) t.ImportRow(all.Rows.Find(f.Label));
            if (r["sPropertyFilterExpression"].Trim() != "")
            {
                try { t = new DataView(t, r["sPropertyFilterExpression"], "", DataViewRowState.CurrentRows).ToTable(d.Label); }
                catch (Exception e) { throw new Fail("The property filter cannot be applied: " + e.Message); }
            }
            return Soap.Xml(t);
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
            var t = Soap.Table("Table", "MemberId", "Label", "isLeafMember:int", "Dimension").Key("MemberId");
            foreach (var m in d.Members.Where(m => ids == null || ids.Contains(m.Id))) t.Add(m.Id, m.Label, d.HierOf(m).IsLeaf(m.Label) ? 1 : 0, d.Label);
            return Soap.Xml(t);
        }

        // ---------------------------------------------------------------- lists, variables, measures, objects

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

        public string GetListFields(Req r)
        {
            var a = Ap(r);
            var members = MemberTable(a, List(a, r["sList"]).Dimension, "");
            var t = Soap.Table("Table", "Label", "DataType").Key("Label");
            foreach (DataColumn c in members.Columns) t.Add(c.ColumnName, c.DataType.Name);
            return Soap.Xml(t);
        }

        public string GetVariableList(Req r)
        {
            var t = Soap.Table("Table", "Label", "Expression", "Description").Key("Label");
            foreach (var v in Ap(r).Variables) t.Add(v.Label, v.Expression, v.Description);
            return Soap.Xml(t);
        }

        public string GetCustomMeasures(Req r)
        {
            Md(Ap(r), r["sModel"]);
            return Soap.Xml(Soap.Table("Table", "Label", "Expression", "Description").Key("Label"));   // the seed defines none
        }

        public string GetDynamicMemberList(Req r) { Ap(r); return Soap.Xml(Soap.Table("Table", "Label", "Dimension", "Expression")); }

        /// <summary>Nothing can be checked out of the stand-in, so the list is always empty.</summary>
        public string GetCheckoutList(Req r) { Ap(r); return Soap.Xml(Soap.Table("Table", "Label", "ObjectType", "UserId", "CheckoutDateTime:date")); }

        public string GetObjectList(Req r)
        {
            var a = Ap(r);
            var t = Soap.Table("Table", "Label", "ObjectType", "Description");
            string type = r["sObjectType"];
            void add(string kind, IEnumerable<(string, string)> items) { if (type == "" || Store.Eq(type, kind)) foreach (var (l, d) in items) t.Add(l, kind, d); }
            add("Model", a.Models.Select(m => (m.Label, m.Description)));
            add("Dimension", a.Dims.Select(d => (d.Label, d.Description)));
            add("List", a.Lists.Select(l => (l.Label, l.Description)));
            add("Variable", a.Variables.Select(v => (v.Label, v.Description)));
            add("BusinessRule", a.Rules.Select(x => (x.Model + "." + x.Label, x.Description)));
            add("Workflow", a.Workflows.Select(w => (w.Label, w.Description)));
            add("SecurityRole", S.Roles.Select(x => (x.Label, x.Description)));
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

        Rule FindRule(App a, string modelRule)
        {
            var parts = modelRule.Split('.', '~', '|');
            var rule = a.Rules.FirstOrDefault(x => Store.Eq(x.Label, parts.Last()) && (parts.Length == 1 || Store.Eq(x.Model, parts[0])));
            return rule ?? throw new Fail($"Unknown business rule '{modelRule}'");
        }

        public string GetBusinessRuleDimFilters(Req r)
        {
            var a = Ap(r);
            var rule = FindRule(a, r["sModelRule"]);
            var t = Soap.Table("Table", "Dimension", "DimensionType", "Model", "BusinessRule");
            foreach (var d in rule.Dims.Split(',').Select(a.Dim).Where(d => d != null)) t.Add(d.Label, d.Type, rule.Model, rule.Label);
            return Soap.Xml(t);
        }

        public string GetBusinessRuleSteps(Req r)
        {
            var rule = FindRule(Ap(r), r["sTag"]);
            var t = Soap.Table("Table", "Step:int", "Label", "BusinessRule");
            int i = 0;
            foreach (var s in rule.Steps.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)) t.Add(++i, s, rule.Label);
            return Soap.Xml(t);
        }

        /// <summary>The stand-in has no rule library; the tables are empty.</summary>
        public string GetLibraryBusinessRuleList(Req r) { Ap(r); return Soap.Xml(Soap.Table("Table", "Label", "Description", "Tag")); }
        public string GetLibraryBusinessRuleParameters(Req r) => Soap.Xml(Soap.Table("Table", "Label", "DataType", "Value"));

        // ---------------------------------------------------------------- users and roles

        public string GetUsers(Req r)
        {
            Ap(r);
            var t = Soap.Table("Table", "UserId", "DisplayName", "MemberId", "Email", "Roles", "isSysAdmin:int").Key("UserId");
            foreach (var u in S.Users) t.Add(u.Id, u.Name, u.Id, u.Email, string.Join(",", u.Roles), u.Admin);
            return Soap.Xml(t);
        }

        Role FindRole(string label) => S.Roles.FirstOrDefault(x => Store.Eq(x.Label, label)) ?? throw new Fail($"Unknown security role '{label}'");

        public string GetSecurityRoleList(Req r)
        {
            Ap(r);
            var t = Soap.Table("Table", "Label", "Description").Key("Label");
            foreach (var x in S.Roles) t.Add(x.Label, x.Description);
            return Soap.Xml(t);
        }

        public string GetSecurityRoleMembers(Req r)
        {
            Ap(r);
            var role = FindRole(r["sSecurityRole"]);
            var t = Soap.Table("Table", "UserId", "DisplayName", "Email").Key("UserId");
            foreach (var u in S.Users.Where(u => u.Roles.Any(x => Store.Eq(x, role.Label)))) t.Add(u.Id, u.Name, u.Email);
            return Soap.Xml(t);
        }

        public string GetSecurityRoleModelAccess(Req r)
        {
            var a = Ap(r);
            var role = FindRole(r["sSecurityRole"]);
            var t = Soap.Table("Table", "Model", "Access", "WriteFilter");
            foreach (var m in a.Models.Where(m => role.Models.Any(x => Store.Eq(x, m.Label))))
                t.Add(m.Label, "ReadWrite", string.Join(";", role.Writes.Select(w => w.Key + "=" + string.Join(",", w.Value))));
            return Soap.Xml(t);
        }

        public string GetSecurityRoleBusinessRuleAccess(Req r)
        {
            var a = Ap(r);
            var role = FindRole(r["sSecurityRole"]);
            var t = Soap.Table("Table", "Model", "BusinessRule");
            foreach (var x in a.Rules.Where(x => role.Models.Any(m => Store.Eq(m, x.Model)))) t.Add(x.Model, x.Label);
            return Soap.Xml(t);
        }

        public string GetApplicationModelAccess(Req r)
        {
            var u = S.Identify(r["sUserId"] == "" ? r.User.Id : r["sUserId"]);
            var t = Soap.Table("Table", "Application", "Model", "UserId");
            foreach (var a in S.Apps) foreach (var m in Visible(a, u)) t.Add(a.Label, m.Label, u.Id);
            return Soap.Xml(t);
        }

        // ---------------------------------------------------------------- administration on the in-memory seed
        // Create* read sXML in the element format of seed.xml (the root element's attributes and
        // children); an existing object of the same label is replaced.

        void Admin(Req r) { if (r.User.Admin != 1 && r.User.Modeler == 0) throw new Fail($"{r.User.Id} has no modeler rights"); }
        static string Done(bool ok, string what) => ok ? "Success" : throw new Fail($"Unknown {what}");
        static void Put<T>(List<T> list, Func<T, bool> same, T item) { list.RemoveAll(x => same(x)); list.Add(item); }

        public string CreateModel(Req r)
        {
            Admin(r);
            var a = Ap(r);
            var e = X(DefinitionXml(r, false));
            string label = r["sModel"];
            var dims = ((string)e.Attribute("dimensions") ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim())
                .Concat(e.Descendants("dimension").Select(x => (string)x.Attribute("label") ?? x.Value)).Where(x => x != "").ToList();
            if (dims.Count == 0) throw new Fail("The model definition names no dimensions");
            foreach (var d in dims) Dm(a, d);
            var time = a.Dims.FirstOrDefault(d => d.Type == "Time" && dims.Any(x => Store.Eq(x, d.Label)));
            Put(a.Models, m => Store.Eq(m.Label, label), new Model
            {
                Label = label, Description = (string)e.Attribute("description") ?? "", Type = (string)e.Attribute("type") ?? "Generic",
                DefaultWB = (string)e.Attribute("defaultwb") ?? "", Dims = dims,
                TimeHierarchies = ((string)e.Attribute("timehierarchies"))?.Split(',').ToList() ?? time?.Hierarchies.Select(h => h.Label).ToList() ?? new List<string>()
            });
            return "Success";
        }

        public string DeleteModel(Req r) { Admin(r); var a = Ap(r); return Done(a.Models.RemoveAll(m => Store.Eq(m.Label, r["sModel"])) > 0, "model " + r["sModel"]); }

        public string CreateDimension(Req r)
        {
            Admin(r);
            var a = Ap(r);
            var d = Store.ParseDimension(X(DefinitionXml(r)), r["sDimension"]);
            Put(a.Dims, x => Store.Eq(x.Label, d.Label), d);
            return "Success";
        }

        public string DeleteDimension(Req r)
        {
            Admin(r);
            var a = Ap(r);
            var used = a.Models.Where(m => m.Dims.Any(x => Store.Eq(x, r["sDimension"]))).Select(m => m.Label).ToList();
            if (used.Count > 0) throw new Fail($"Dimension {r["sDimension"]} is used by model(s) {string.Join(", ", used)}");
            return Done(a.Dims.RemoveAll(d => Store.Eq(d.Label, r["sDimension"])) > 0, "dimension " + r["sDimension"]);
        }

        public string CreateList(Req r)
        {
            Admin(r);
            var a = Ap(r);
            var e = X(DefinitionXml(r));
            var l = new ListDef
            {
                Label = r["sList"], Dimension = (string)e.Attribute("dimension") ?? "", Description = (string)e.Attribute("description") ?? "",
                Members = ((string)e.Attribute("members") ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim())
                    .Concat(e.Descendants("member").Select(m => (string)m.Attribute("label") ?? "")).Where(x => x != "").ToList()
            };
            var d = Dm(a, l.Dimension);
            var missing = l.Members.Where(m => d.ByLabel(m) == null).ToList();
            if (missing.Count > 0) throw new Fail($"Not members of {d.Label}: {string.Join(", ", missing)}");
            Put(a.Lists, x => Store.Eq(x.Label, l.Label), l);
            return "Success";
        }

        public string DeleteList(Req r) { Admin(r); return Done(Ap(r).Lists.RemoveAll(l => Store.Eq(l.Label, r["sList"])) > 0, "list " + r["sList"]); }

        public string CreateVariable(Req r)
        {
            Admin(r);
            var e = X(DefinitionXml(r));
            string expr = (string)e.Attribute("expression") ?? e.Value;
            if (expr.Trim() == "") throw new Fail("The variable definition has no expression");
            Put(Ap(r).Variables, v => Store.Eq(v.Label, r["sVariable"]), new Variable { Label = r["sVariable"], Expression = expr, Description = (string)e.Attribute("description") ?? "" });
            return "Success";
        }

        public string DeleteVariable(Req r) { Admin(r); return Done(Ap(r).Variables.RemoveAll(v => Store.Eq(v.Label, r["sVariable"])) > 0, "variable " + r["sVariable"]); }

        public string CreateSecurityRole(Req r)
        {
            Admin(r);
            Ap(r);
            Put(S.Roles, x => Store.Eq(x.Label, r["sSecurityRole"]), Store.ParseRole(X(DefinitionXml(r, false)), r["sSecurityRole"]));
            return "Success";
        }

        public string DeleteSecurityRole(Req r) { Admin(r); Ap(r); return Done(S.Roles.RemoveAll(x => Store.Eq(x.Label, r["sSecurityRole"])) > 0, "security role " + r["sSecurityRole"]); }

        public string CreateBusinessRule(Req r)
        {
            Admin(r);
            var a = Ap(r);
            Md(a, r["sModel"]);
            var e = X(DefinitionXml(r, false));
            Put(a.Rules, x => Store.Eq(x.Model, r["sModel"]) && Store.Eq(x.Label, r["sBusinessRule"]), new Rule
            {
                Model = r["sModel"], Label = r["sBusinessRule"], Description = (string)e.Attribute("description") ?? "",
                Type = (string)e.Attribute("type") ?? "", Dims = (string)e.Attribute("dimensions") ?? "", Steps = (string)e.Attribute("steps") ?? ""
            });
            return "Success";
        }

        public string DeleteBusinessRule(Req r)
        {
            Admin(r);
            return Done(Ap(r).Rules.RemoveAll(x => Store.Eq(x.Model, r["sModel"]) && Store.Eq(x.Label, r["sBusinessRule"])) > 0, "business rule " + r["sBusinessRule"]);
        }

        public string CreateWorkflow(Req r)
        {
            Admin(r);
            var a = Ap(r);
            var w = Store.ParseWorkflow(X(DefinitionXml(r)), r["sWorkflow"]);
            Md(a, w.Model);
            if (!w.Definition.Elements("task").Any()) throw new Fail("The workflow definition has no tasks");
            Put(a.Workflows, x => Store.Eq(x.Label, w.Label), w);
            return "Success";
        }

        public string DeleteWorkflow(Req r)
        {
            Admin(r);
            var a = Ap(r);
            a.Instances.RemoveAll(i => Store.Eq(i.Workflow, r["sWorkflow"]));
            return Done(a.Workflows.RemoveAll(w => Store.Eq(w.Label, r["sWorkflow"])) > 0, "workflow " + r["sWorkflow"]);
        }

        // ---------------------------------------------------------------- no meaningful effect here

        public string CreateApplication(Req r) => NotSupported();
        public string DeleteApplication(Req r) => NotSupported();
        public string GetOLAPApplicationList(Req r) => NotSupported();
        public string GetOLAPDimensionProperties(Req r) => NotSupported();
        public string CreateDynamicMember(Req r) => NotSupported();
        public string DeleteDynamicMember(Req r) => NotSupported();
        public string GetPartitionsInfo(Req r) => NotSupported();
        public string DeletePartition(Req r) => NotSupported();
        public string Import(Req r) => NotSupported();
        public string ProcessModelData(Req r) => NotSupported();
        public string DeployDimension(Req r) => NotSupported();
        public string DeployList(Req r) => NotSupported();
        public string DeployVariable(Req r) => NotSupported();
        public string DeployRoles(Req r) => NotSupported();
        public string DeployDataLocks(Req r) => NotSupported();
        public string DeployCustomMeasure(Req r) => NotSupported();
        public string DeployBusinessRule(Req r) => NotSupported();
        public string DeployObject(Req r) => NotSupported();
    }
}
