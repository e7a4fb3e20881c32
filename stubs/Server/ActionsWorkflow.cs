// Stand-in for the planning server: workflows (instances, tasks, assignments and approvals),
// the file library and mail of the stand-in server. SendEmail writes each message into the mail
// folder given on the command line instead of sending it.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml;

namespace PlanningStandIn
{
    sealed partial class Actions
    {
        // ---------------------------------------------------------------- workflows
        // Task and assignment states follow WorkflowTaskAssignmentState: 0 not started,
        // 1 in progress, 2 completed, 3 stopped, 4 pending approval, 5 approved, 6 rejected.
        // Workflow and instance states follow WorkflowState: 0 not started, 1 in progress,
        // 2 completed, 3 stopped, 4 paused.

        static string MemberXml(Dimension d, Hierarchy h, Member m) =>
            $"<member label=\"{Soap.Esc($"[{d.Label}].[{h.Label}].[{m.Label}]")}\" id=\"{Soap.Esc(m.Id)}\" dimension=\"{Soap.Esc(d.Label)}\" " +
            $"hierarchy=\"{Soap.Esc(h.Label)}\" dimensiontype=\"{d.Type}\" levelnumber=\"{(h.Contains(m.Label) ? h.Level(m.Label) : 1)}\" " +
            $"isleafmember=\"{(h.Contains(m.Label) && h.IsLeaf(m.Label) ? 1 : 0)}\" hierarchycolumns=\"{Soap.Esc(h.Columns)}\"/>";

        Workflow Wf(App a, string label) => a.Workflows.FirstOrDefault(w => Store.Eq(w.Label, label)) ?? throw new Fail($"Unknown workflow '{label}'");

        static Instance Inst(App a, Workflow w, string id)
        {
            long want = long.TryParse(id, out var n) && n > 0 ? n : w.LastInstanceId;
            return a.Instances.FirstOrDefault(i => i.Id == want && Store.Eq(i.Workflow, w.Label)) ?? throw new Fail($"Workflow {w.Label} has no instance {(want > 0 ? want.ToString() : "yet")}");
        }

        bool Assigned(Assignment x, User u) =>
            x.Users.Any(p => Store.Eq(p.Type, "R") ? u.Roles.Any(r => Store.Eq(r, p.Value)) : Store.Eq(S.Identify(p.Value)?.Id, u.Id));

        /// <summary>What a user has to act on: open assignments (A0) and approvals pending at their level.</summary>
        List<(Instance I, WTask T, Assignment A)> MyTasks(App a, User u, string workflow) =>
            (from i in a.Instances
             where i.State == 1 && (workflow == "" || Store.Eq(i.Workflow, workflow))
             from t in i.Tasks where t.State == 1
             from x in t.Assignments
             where (x.Type == "A0" ? x.State == 1 : x.State == 4) && Assigned(x, u)
             select (i, t, x)).ToList();

        /// <summary>Moves an instance on: completes finished tasks and opens the next one.</summary>
        void Advance(App a, Instance inst)
        {
            foreach (var t in inst.Tasks)
            {
                if (t.State == 2) continue;
                if (t.State == 0)
                {
                    t.State = 1;
                    foreach (var x in t.Assignments.Where(x => x.Type == "A0")) x.State = 1;
                }
                bool automatic = t.Type == "Start" || t.Type == "End" || t.Type == "Process" && t.Assignments.Count == 0;
                bool done = t.Assignments.Count > 0 && t.Assignments.All(x => x.Type == "A0" ? x.State == 2 : x.State == 5);
                if (!automatic && !done) return;
                t.State = 2;
            }
            inst.State = 2;
            SyncState(a, inst);
        }

        static void SyncState(App a, Instance inst)
        {
            var w = a.Workflows.FirstOrDefault(x => Store.Eq(x.Label, inst.Workflow));
            if (w != null && w.LastInstanceId == inst.Id) { w.State = inst.State; w.Changed = DateTime.Now; }
        }

        public string GetWorkflowList(Req r)
        {
            var a = Ap(r);
            var t = Soap.Table("Table", "Label", "Description", "Model", "State:int", "LastInstanceId:long", "UserId", "ChangeDateTime:date").Key("Label");
            foreach (var w in a.Workflows) t.Add(w.Label, w.Description, w.Model, w.State, w.LastInstanceId, w.UserId, w.Changed);
            return Soap.Xml(t);
        }

        /// <summary>The caller's tasks ("Task" and "Type": the monitor adds its own TaskLabel and TaskType columns).</summary>
        public string GetWorkflowTasks(Req r)
        {
            var a = Ap(r);
            var t = Soap.Table("Table", "Workflow", "Task", "Type", "Assignment", "AssignmentId:long", "AssignmentType", "TaskGUID", "InstanceName",
                "TargetEndDate", "Comments", "Filters", "Workbook", "Model", "LastInstanceId:long");
            foreach (var (i, task, x) in MyTasks(a, r.User, r["sWorkflow"]))
                t.Add(i.Workflow, task.Label, task.Type, x.Tuple, x.Id, x.Type, task.Guid, i.Name, i.TargetEndDate, x.Comments, i.Filters, task.Workbook, i.Model, i.Id);
            return Soap.Xml(t);
        }

        public string WorkflowAction(Req r)
        {
            var a = Ap(r);
            var x = Soap.Doc(r["sXML"], "workflow").DocumentElement;
            var w = Wf(a, x.Attr("label"));
            string sub = r["sAction"].ToLowerInvariant();
            switch (sub)
            {
                case "fetch": return Fetch(a, w, x);
                case "start":
                {
                    if (w.State == 1 || w.State == 4) throw new Fail($"Workflow {w.Label} is already running (instance {w.LastInstanceId})");
                    var inst = new Instance
                    {
                        Id = ++S.NextId, Workflow = w.Label, Name = x.Attr("instance", w.Label), Model = x.Attr("model", w.Model), TargetEndDate = x.Attr("targetenddate"),
                        Filters = x.SelectSingleNode("requestmemberfilters")?.OuterXml ?? "<requestmemberfilters/>", StartedBy = r.User.Id, Tasks = S.NewTasks(w.Definition)
                    };
                    a.Instances.Add(inst);
                    w.LastInstanceId = inst.Id;
                    w.UserId = r.User.Id;
                    SyncState(a, inst);
                    Advance(a, inst);
                    SyncState(a, inst);
                    return "Success";
                }
                case "stop":
                case "pause":
                case "resume":
                {
                    var inst = Inst(a, w, x.Attr("instanceid"));
                    int from = sub == "resume" ? 4 : sub == "pause" ? 1 : -1;
                    if (from >= 0 && inst.State != from || from < 0 && inst.State != 1 && inst.State != 4)
                        throw new Fail($"Workflow {w.Label} cannot {sub}: instance {inst.Id} is {(new[] { "not started", "in progress", "completed", "stopped", "paused" })[inst.State]}");
                    inst.State = sub == "pause" ? 4 : sub == "resume" ? 1 : 3;
                    SyncState(a, inst);
                    return "Success";
                }
                case "history":
                {
                    var t = Soap.Table("Table", "Workflow", "InstanceName", "InstanceId:long", "Model", "StartDateTime:date", "State:int", "StartedBy");
                    foreach (var i in a.Instances.Where(i => Store.Eq(i.Workflow, w.Label)).OrderByDescending(i => i.Id))
                        t.Add(i.Workflow, i.Name, i.Id, i.Model, i.Start, i.State, i.StartedBy);
                    return Soap.Xml(t);
                }
                case "workflowdetails": return Details(a, w, Inst(a, w, x.Attr("instanceid")));
            }

            // the remaining sub-actions change one task of a live instance
            var ins = Inst(a, w, x.Attr("instanceid"));
            var task = ins.Tasks.FirstOrDefault(t => Store.Eq(t.Guid, x.Attr("task"))) ?? throw new Fail($"Unknown task '{x.Attr("task")}' in workflow {w.Label}");
            long id = long.TryParse(x.Attr("id"), out var n) ? n : 0;
            string type = x.Attr("assignmenttype", "A0");
            Assignment Find(string t) => task.Assignments.FirstOrDefault(y => y.Id == id && Store.Eq(y.Type, t)) ?? throw new Fail($"Task {task.Label} has no assignment {id} {t}");
            switch (sub)
            {
                case "completed":
                case "approved":
                case "reject":
                {
                    if (ins.State != 1) throw new Fail($"Instance {ins.Id} of {w.Label} is not in progress");
                    var y = Find(type);
                    // The task dialog sends Completed for every task: on an approval level it approves.
                    if (sub != "completed" && y.Type == "A0") throw new Fail($"{r["sAction"]} does not apply to assignment type {y.Type}");
                    if (y.Type == "A0" ? y.State != 1 : y.State != 4) throw new Fail($"Assignment {id} {y.Type} is not waiting for {r["sAction"]}");
                    if (!Assigned(y, r.User) && r.User.Admin != 1) throw new Fail($"{r.User.Id} is not assigned to {task.Label} {y.Tuple}");
                    string comments = x.SelectSingleNode("comments")?.InnerText;
                    foreach (var z in task.Assignments.Where(z => z.Id == id && comments != null)) z.Comments = comments;
                    y.ExecutedOn = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
                    y.ExecutedBy = r.User.Id;
                    var levels = task.Assignments.Where(z => z.Id == id && z.Type != "A0").OrderBy(z => z.Type).ToList();
                    if (sub == "reject") { y.State = 6; Find("A0").State = 1; }
                    else
                    {
                        y.State = y.Type == "A0" ? 2 : 5;
                        var next = levels.FirstOrDefault(z => string.CompareOrdinal(z.Type, y.Type) > 0);
                        if (next != null) next.State = 4;
                    }
                    Advance(a, ins);
                    return "Success";
                }
                case "assignment":
                {
                    // The tuple holds the chosen members as the tuple selector writes them: <member label="..."/>.
                    string tuple = string.Join(";", x.SelectNodes("tuples/tuple/member").Cast<XmlNode>().Select(m => m.Attr("label")));
                    if (tuple == "") throw new Fail("The assignment names no tuple");
                    task.Assignments.Add(new Assignment { Id = ++S.NextId, Tuple = tuple, Type = "A0", State = task.State == 1 ? 1 : 0 });
                    return "Success";
                }
                case "removeassignment":
                    return Done(task.Assignments.RemoveAll(y => y.Id == id) > 0, $"assignment {id}");
                case "approvallevel":
                {
                    if (task.Assignments.Any(y => y.Id == id && Store.Eq(y.Type, type))) throw new Fail($"Assignment {id} already has level {type}");
                    var a0 = Find("A0");
                    task.Assignments.Add(new Assignment { Id = id, Tuple = a0.Tuple, Type = type, State = a0.State == 2 && !task.Assignments.Any(y => y.Id == id && y.Type != "A0" && y.State != 5) ? 4 : 0 });
                    return "Success";
                }
                case "removeapprovallevel":
                    return Done(type != "A0" && task.Assignments.RemoveAll(y => y.Id == id && Store.Eq(y.Type, type)) > 0, $"approval level {type} of assignment {id}");
                case "userassignment":
                case "removeuserassignment":
                {
                    var y = Find(type);
                    foreach (XmlNode l in x.SelectNodes("users/list"))
                    {
                        var entry = (l.Attr("type", "U"), l.Attr("value"));
                        if (sub == "userassignment") { if (!y.Users.Contains(entry)) y.Users.Add(entry); }
                        else y.Users.RemoveAll(u => Store.Eq(u.Value, entry.Item2));
                    }
                    return "Success";
                }
            }
            throw new Fail($"Workflow action '{r["sAction"]}' is not supported by the stand-in server");
        }

        /// <summary>The start page (task="PageStart": the workflow's filter members) or one task's definition.</summary>
        string Fetch(App a, Workflow w, XmlElement x)
        {
            var model = Md(a, w.Model);
            var filters = new StringBuilder();
            var members = new StringBuilder();
            foreach (var f in w.Filters.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var kv = f.Split('=');
                var d = a.Dim(kv[0]);
                var m = kv.Length > 1 ? d?.ByLabel(kv[1]) : null;
                if (d == null) continue;
                string mx = m == null ? "" : MemberXml(d, d.HierOf(m, d.Type == "Time" ? model.TimeHierarchies.FirstOrDefault() : null), m);
                filters.Append($"<dimension label=\"{Soap.Esc(d.Label)}\">{mx}</dimension>");
                members.Append(mx);
            }
            string head = $"<workflow label=\"{Soap.Esc(w.Label)}\" model=\"{Soap.Esc(w.Model)}\">";
            if (Store.Eq(x.Attr("task"), "PageStart"))
                return head + $"<task guid=\"\" label=\"Start\" type=\"Start\" model=\"{Soap.Esc(w.Model)}\" instructions=\"{Soap.Esc(w.Description)}\">" +
                       $"<workflowfilters>{filters}</workflowfilters></task><members>{members}</members></workflow>";

            var ins = w.LastInstanceId > 0 || x.Attr("instanceid") != "" ? a.Instances.FirstOrDefault(i => i.Id.ToString() == x.Attr("instanceid", w.LastInstanceId.ToString())) : null;
            var task = ins?.Tasks.FirstOrDefault(t => Store.Eq(t.Guid, x.Attr("task"))) ?? S.NewTasks(w.Definition).FirstOrDefault(t => Store.Eq(t.Guid, x.Attr("task")))
                ?? throw new Fail($"Unknown task '{x.Attr("task")}' in workflow {w.Label}");
            var rule = a.Rules.FirstOrDefault(y => Store.Eq(y.Label, task.Rule));
            var sb = new StringBuilder(head);
            sb.Append($"<task guid=\"{Soap.Esc(task.Guid)}\" label=\"{Soap.Esc(task.Label)}\" type=\"{Soap.Esc(task.Type)}\" model=\"{Soap.Esc(rule?.Model ?? w.Model)}\" " +
                      $"instructions=\"{Soap.Esc(task.Instructions)}\" workbook=\"{Soap.Esc(task.Workbook)}\" rule=\"{Soap.Esc(task.Rule)}\">");
            if (task.AssignmentDims != "")
                sb.Append("<assignment type=\"Tuple\"><dimensions>" + string.Concat(task.AssignmentDims.Split(',').Select(d => $"<dimension label=\"{Soap.Esc(d.Trim())}\"/>")) + "</dimensions></assignment>");
            if (task.RuleDims != "")
            {
                // "Selected" members: those of the acted-on assignment's tuple, else the instance's filters
                var assignment = task.Assignments.FirstOrDefault(y => y.Id.ToString() == x.Attr("id"));
                var chosen = new XmlDocument().CreateElement("m");
                chosen.InnerXml = string.Concat((assignment?.Tuple ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(l => $"<member label=\"{Soap.Esc(l.Trim())}\"/>"))
                                  + (ins == null ? "" : Soap.Doc(ins.Filters, "filters").DocumentElement.InnerXml);
                sb.Append("<businessrulefilters>");
                foreach (var part in task.RuleDims.Split(';'))
                {
                    var kv = part.Split('=');
                    var d = a.Dim(kv[0]);
                    if (d == null) continue;
                    string source = kv.Length > 1 ? kv[1] : "Workflow";
                    var picked = Store.Eq(source, "Selected") ? chosen.SelectNodes("member").Cast<XmlNode>().Select(n => Resolve(a, n)).Where(s => s?.M != null && s.D == d).ToList() : new List<Sel>();
                    sb.Append($"<dimension label=\"{Soap.Esc(d.Label)}\" source=\"{Soap.Esc(source)}\">{string.Concat(picked.Select(s => MemberXml(d, s.H, s.M)))}</dimension>");
                }
                sb.Append("</businessrulefilters>");
            }
            return sb.Append("</task></workflow>").ToString();
        }

        /// <summary>WorkflowDetails: the DataSet of DF_Workflow, DF_UserAssignments and DF_WorkflowTasks (one row per task/assignment).</summary>
        string Details(App a, Workflow w, Instance i)
        {
            var wf = Soap.Table("DF_Workflow", "Label", "Model", "InstanceId:long", "InstanceName", "TargetEndDate", "Filters", "State:int", "StartedBy", "StartDateTime:date");
            wf.Add(w.Label, i.Model, i.Id, i.Name, i.TargetEndDate, i.Filters, i.State, i.StartedBy, i.Start);
            var ua = Soap.Table("DF_UserAssignments", "TaskGUID", "AssignmentId:long", "AssignmentType", "UserId", "Type");
            var wt = Soap.Table("DF_WorkflowTasks", "Label", "TaskGUID", "Type", "State:int", "Instructions", "AssignmentLabel", "AssignmentType", "AssignmentState:int",
                "AssignmentId:long", "ExecutedOn", "ExecutedBy", "Comments");
            foreach (var t in i.Tasks)
            {
                if (t.Assignments.Count == 0) wt.Add(t.Label, t.Guid, t.Type, t.State, t.Instructions, "", "", 0, 0L, "", "", "");
                foreach (var x in t.Assignments.OrderBy(x => x.Id).ThenBy(x => x.Type))
                {
                    wt.Add(t.Label, t.Guid, t.Type, t.State, t.Instructions, x.Tuple, x.Type, x.State, x.Id, x.ExecutedOn, x.ExecutedBy, x.Comments);
                    foreach (var (type, value) in x.Users) ua.Add(t.Guid, x.Id, x.Type, value, type);
                }
            }
            return Soap.Xml(wf, ua, wt);
        }

        // ---------------------------------------------------------------- file library
        // Folders are paths such as "{Shared}\Budgets". A user sees their own files, files shared
        // with them and everything under {Shared} and {Public}.

        bool Sees(LibFile f, User u) => Store.Eq(f.Owner, u.Id) || f.Shared.Any(s => Store.Eq(S.Identify(s)?.Id, u.Id)) || f.Folder.StartsWith("{Shared}", StringComparison.OrdinalIgnoreCase) || f.Folder.StartsWith("{Public}", StringComparison.OrdinalIgnoreCase);

        LibFile FindFile(App a, Req r, bool folders = false) =>
            a.Files.FirstOrDefault(f => r["sFileGUID"] != "" && Store.Eq(f.Guid, r["sFileGUID"]) && Sees(f, r.User))
            ?? a.Files.FirstOrDefault(f => f.IsFolder == folders && Store.Eq(f.Folder, r["sFolder"]) && Store.Eq(f.Name, r["sFileName"]) && Sees(f, r.User));

        string Library(App a, User u, string folder)
        {
            var t = Soap.Table("Table", "Label", "ParentLabel", "FileGUID", "ParentGUID", "OwnerId", "Type", "ChangeDateTime:date", "Size:long").Key("FileGUID");
            foreach (var f in a.Files.Where(f => Sees(f, u) && (folder == "" || Store.Eq(f.Folder, folder))).OrderBy(f => f.Folder).ThenBy(f => f.Name))
            {
                var parent = a.Files.FirstOrDefault(p => p.IsFolder && Store.Eq(p.Folder + "\\" + p.Name, f.Folder));
                t.Add(f.Name, f.Folder, f.Guid, parent?.Guid ?? "", f.Owner, f.IsFolder ? "Folder" : "Excel", f.Changed, f.IsFolder ? 0L : (long)(f.Content.Length / 4 * 3 - f.Content.Count(c => c == '=')));
            }
            return Soap.Xml(t);
        }

        public string GetFileLibrary(Req r) => Library(Ap(r), r.User, r["sFolder"]);

        public string SaveFiletoLibrary(Req r)
        {
            var a = Ap(r);
            if (r["sFileName"].Trim() == "") throw new Fail("The file has no name");
            try { Convert.FromBase64String(r["sFileContents"]); }
            catch (FormatException) { throw new Fail("The file contents are not base64"); }
            var f = FindFile(a, r);
            if (f != null && !Store.Eq(f.Owner, r.User.Id) && !f.Folder.StartsWith("{Shared}", StringComparison.OrdinalIgnoreCase)) throw new Fail($"{f.Name} belongs to {f.Owner}");
            if (f == null) a.Files.Add(f = new LibFile { Owner = r.User.Id, Guid = r["sFileGUID"] != "" ? r["sFileGUID"] : Guid.NewGuid().ToString() });
            f.Folder = r["sFolder"];
            f.Name = r["sFileName"];
            f.Content = r["sFileContents"];
            f.Changed = DateTime.Now;
            return f.Guid;
        }

        public string OpenFileFromLibrary(Req r)
        {
            var f = FindFile(Ap(r), r) ?? throw new Fail($"No file {r["sFolder"]}\\{r["sFileName"]} in the library");
            return f.IsFolder ? throw new Fail($"{f.Name} is a folder") : f.Content;
        }

        public string DeleteFileFromLibrary(Req r)
        {
            var a = Ap(r);
            var f = FindFile(a, r) ?? throw new Fail($"No file {r["sFolder"]}\\{r["sFileName"]} in the library");
            if (!Store.Eq(f.Owner, r.User.Id) && r.User.Admin != 1) throw new Fail($"{f.Name} belongs to {f.Owner}");
            a.Files.Remove(f);
            return Library(a, r.User, r["sFolder"]);
        }

        /// <summary>sAction Create (folder sFileName in sFolder), Rename (to sFileName), Move (into sParent) or Delete.</summary>
        public string FileLibraryFolderActions(Req r)
        {
            var a = Ap(r);
            switch (r["sAction"].ToLowerInvariant())
            {
                case "create": case "add": case "new":
                    if (r["sFileName"].Trim() == "") throw new Fail("The folder has no name");
                    if (FindFile(a, r, true) != null) throw new Fail($"Folder {r["sFolder"]}\\{r["sFileName"]} exists");
                    a.Files.Add(new LibFile { IsFolder = true, Folder = r["sFolder"], Name = r["sFileName"], Owner = r.User.Id });
                    return "Success";
            }
            var f = a.Files.FirstOrDefault(x => x.IsFolder && Store.Eq(x.Guid, r["sFileGUID"]) && Sees(x, r.User))
                    ?? a.Files.FirstOrDefault(x => x.IsFolder && Store.Eq(x.Folder + "\\" + x.Name, r["sFolder"]) && Sees(x, r.User))
                    ?? throw new Fail($"No folder {r["sFolder"]} in the library");
            string path = f.Folder + "\\" + f.Name;
            bool inside(LibFile x) => Store.Eq(x.Folder, path) || x.Folder.StartsWith(path + "\\", StringComparison.OrdinalIgnoreCase);
            void repath(string to) { foreach (var x in a.Files.Where(inside)) x.Folder = to + x.Folder.Substring(path.Length); }
            switch (r["sAction"].ToLowerInvariant())
            {
                case "rename": repath(f.Folder + "\\" + r["sFileName"]); f.Name = r["sFileName"]; return "Success";
                case "move": repath(r["sParent"] + "\\" + f.Name); f.Folder = r["sParent"]; return "Success";
                case "delete": a.Files.RemoveAll(x => x == f || inside(x)); return "Success";
            }
            throw new Fail($"Folder action '{r["sAction"]}' is not supported by the stand-in server");
        }

        LibFile SharedFile(Req r) => Ap(r).Files.FirstOrDefault(f => Store.Eq(f.Guid, r["sFileGUID"])) ?? throw new Fail($"No file {r["sFileGUID"]} in the library");

        public string GetFileSharedUsers(Req r)
        {
            var t = Soap.Table("Table", "UserId", "DisplayName", "Type").Key("UserId");
            foreach (var s in SharedFile(r).Shared) t.Add(s, S.Identify(s)?.Name ?? s, r["sType"] == "" ? "U" : r["sType"]);
            return Soap.Xml(t);
        }

        public string AddUserToSharedFile(Req r)
        {
            var f = SharedFile(r);
            if (r["sUserId"].Trim() == "") throw new Fail("No user to share with");
            if (!f.Shared.Any(s => Store.Eq(s, r["sUserId"]))) f.Shared.Add(r["sUserId"]);
            return "Success";
        }

        public string RemoveUserFromSharedFile(Req r) => Done(SharedFile(r).Shared.RemoveAll(s => Store.Eq(s, r["sUserId"])) > 0, $"share with {r["sUserId"]}");

        // ---------------------------------------------------------------- mail

        /// <summary>Writes the message as a text file, and the base64 attachment (unzipped too for UNZIP) beside it.</summary>
        public string SendEmail(Req r)
        {
            Ap(r);
            if (r["sSendto"].Trim() == "") throw new Fail("The message has no recipient");
            Directory.CreateDirectory(MailDir);
            string stem = Path.Combine(MailDir, $"{DateTime.Now:yyyyMMdd-HHmmss-fff}-{++S.NextId}");
            string attachment = r["sFiles"].Split('\\', '/').Last();
            var text = new StringBuilder()
                .AppendLine("From: " + (r["sFromEmail"] != "" ? r["sFromEmail"] : r.User.Email))
                .AppendLine("To: " + r["sSendto"])
                .AppendLine("Subject: " + r["sSubject"])
                .AppendLine("Date: " + DateTime.Now.ToString("R"))
                .AppendLine("X-Application: " + r["sApplication"])
                .AppendLine("X-Sent-By: " + r.User.Id)
                .AppendLine("X-Attachment-Type: " + r["sAttachmentType"])
                .AppendLine("X-Attachments: " + r["sFiles"]);
            if (r["sZipBase64Contnent"] != "")
            {
                byte[] bytes;
                try { bytes = Convert.FromBase64String(r["sZipBase64Contnent"]); }
                catch (FormatException) { throw new Fail("The attachment is not base64"); }
                string file = stem + "-" + (attachment == "" ? "attachment" : attachment);
                File.WriteAllBytes(file, bytes);
                text.AppendLine("X-Attachment-File: " + Path.GetFileName(file) + $" ({bytes.Length} bytes)");
                if (Store.Eq(r["sAttachmentType"], "UNZIP") && bytes.Length > 4 && bytes[0] == 'P' && bytes[1] == 'K')
                {
                    using (var zip = new ZipArchive(new MemoryStream(bytes)))
                        foreach (var e in zip.Entries.Where(e => e.Name != ""))
                        {
                            string dest = Path.Combine(stem + "-files", e.FullName.Replace('\\', '/'));
                            if (!Path.GetFullPath(dest).StartsWith(Path.GetFullPath(stem + "-files"))) continue;
                            Directory.CreateDirectory(Path.GetDirectoryName(dest));
                            e.ExtractToFile(dest, true);
                        }
                    text.AppendLine("X-Unzipped-To: " + Path.GetFileName(stem + "-files"));
                }
            }
            text.AppendLine().Append(r["sContent"]);
            File.WriteAllText(stem + ".txt", text.ToString(), new UTF8Encoding(false));
            return "Success";
        }
    }
}
