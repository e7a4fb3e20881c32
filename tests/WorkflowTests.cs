/*
 * Drives the workflow monitor, opened from its ribbon button, through starting, listing,
 * completing and inspecting instances of the seed workflow "Budget2024". Monitor and Status
 * register a callback for the next form. The callback queues the test steps with BeginInvoke so
 * they run from the form's message loop, records any exception, and always closes the form. The
 * recorded exception is rethrown once the opening call returns. The form's event handlers are
 * private, so Handler calls them by reflection with the sender and arguments a real event passes.
 * Popups are found through ToolStripManager's private list of tool strips.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace pelroNix.Tests
{
    [Collection("host")]
    public class WorkflowTests
    {
        readonly HostFixture f;
        public WorkflowTests(HostFixture f) { this.f = f; f.Messages.Clear(); }

        /// <summary>
        /// Searches nested controls too. Single throws when the name is missing or repeated.
        /// </summary>
        static T Ctl<T>(Form form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

        // Runs one of the monitor's handlers (a context-menu item or a grid event) as the user's click does.
        static void Handler(Form form, string name, params object[] args) =>
            form.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, args);

        /// <summary>
        /// Selecting the row is a side effect that later handlers rely on, because they act on the
        /// selected workflow.
        /// </summary>
        static DataGridViewRow Budget(Form monitor)
        {
            var row = Ctl<DataGridView>(monitor, "dgvWorkflows").Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["Label"].Value == "Budget2024");
            row.Selected = true;
            return row;
        }

        static string State(Form monitor) => Budget(monitor).Cells["State"].Value.ToString();

        // Opens the monitor, hands it to steps, and closes it.
        void Monitor(System.Action<Form> steps)
        {
            // An exception thrown inside the queued steps would surface on the form's thread, not
            // in the test. It is kept here and rethrown below with the same message.
            System.Exception error = null;
            f.OnNextDialog(monitor => monitor.BeginInvoke((System.Action)(() =>
            {
                try { steps(monitor); } catch (System.Exception e) { error = e; }
                // Closing in every case lets the click that opened the monitor return, even when a
                // step failed.
                monitor.Close();
            })));
            f.Run(() => f.Host.Click("rbtWorkflowMonitor"), 30);
            if (error != null) throw new System.Exception(error.Message, error);
        }

        // Starts a new instance of the seed workflow through frmRunWorkflow (stopping a running one first);
        // true when the start warned, as it should, that the workflow's Budget scenario is not locked.
        bool Start(Form monitor, string instance)
        {
            if (State(monitor) == "1") Handler(monitor, "frmWFStatusUpdate_Stop_Workflow", null, System.EventArgs.Empty);
            // The run dialog's OK click is queued so the instance name is set before the dialog
            // processes it.
            f.OnNextDialog(run =>
            {
                Ctl<TextBox>(run, "txtInstance").Text = instance;
                run.BeginInvoke((System.Action)(() => Ctl<Button>(run, "btnOK").PerformClick()));
            });
            // Reselects the seed row so that the start handler acts on Budget2024.
            Budget(monitor);
            Handler(monitor, "frmWFStatusUpdate_Start_Workflow", null, System.EventArgs.Empty);
            // Remove returns true only if that exact prompt was recorded. Removing it also keeps
            // it from failing the later empty-messages checks.
            return f.Messages.Remove("The following Scenario(s) are not currently locked. Do you still want to start the workflow?\r\n\r\nBudget");
        }

        [Fact]
        public void MonitorStartsTheSeedWorkflowThroughRunWorkflow()
        {
            f.Logon();
            string state = null;
            bool warned = false;
            var columns = new System.Collections.Generic.List<string>();
            Monitor(monitor =>
            {
                // Records the visible columns of the task grid and the workflow grid as "tasks |
                // workflows". It is taken once before the start and again after both refreshes.
                System.Action shown = () => columns.Add(FormSteps.Shown(Ctl<DataGridView>(monitor, "dgvTasks")) + " | " + FormSteps.Shown(Ctl<DataGridView>(monitor, "dgvWorkflows")));
                shown();
                warned = Start(monitor, "Start37");
                state = State(monitor);
                // Refresh on the My Tasks tab, then on the Workflows tab
                Ctl<Button>(monitor, "btnRefresh").PerformClick();
                // Index 1 is the second tab, named in the comment above as the Workflows tab.
                Ctl<TabControl>(monitor, "tbcWorkflowMonitor").SelectedIndex = 1;
                Ctl<Button>(monitor, "btnRefresh").PerformClick();
                shown();
            });
            Assert.True(warned);
            Assert.Equal("1", state);   // in progress
            Assert.All(columns, c => Assert.Equal("Assignment,State,Task,Type,Workflow | Description,Label,Model,State", c));
            Assert.Empty(f.Messages);
        }

        [Fact]
        public void RibbonShowsTheWorkflowTaskCount()
        {
            f.Logon();
            // Logging on again after the start is what the test relies on to show the task count
            // in the monitor button's label.
            Monitor(monitor => Start(monitor, "Count37"));   // a new instance: alice enters South
            f.Logon();
            Assert.Equal("Workflow (1)", f.Run(() => ((Microsoft.Office.Tools.Ribbon.RibbonControl)f.Host.FindControl("rbtWorkflowMonitor")).Label));
        }

        /// <summary>
        /// Passes the grid as sender and a click on column 1 of the row, as the grid's cell events
        /// do. OnCellDoubleClick takes only the event arguments, so callers that use it skip the
        /// sender.
        /// </summary>
        static object[] CellArgs(DataGridViewRow row) => new object[] { row.DataGridView, new DataGridViewCellEventArgs(1, row.Index) };

        [Fact]
        public void TaskDoubleClickCompletesAndApprovesTheAssignmentInTaskAction()
        {
            f.Logon();
            Monitor(monitor => Start(monitor, "Task37"));
            string assignment = "";
            int left = -1;
            Monitor(monitor =>
            {
                for (int i = 0; i < 2; i++)   // the South entry, then its approval (alice approves South)
                {
                    f.OnNextDialog(action =>
                    {
                        // Records the OK button's text, the instance and the assignment, giving
                        // "Completed ..." for the first pass and "Approve ..." for the second.
                        assignment += Ctl<Button>(action, "btnOK").Text + " " + Ctl<TextBox>(action, "txtInstance").Text + " " + Ctl<TextBox>(action, "txtAssignment").Text + ";";
                        Ctl<TextBox>(action, "txtComment").Text = "South entered";
                        action.BeginInvoke((System.Action)(() => Ctl<Button>(action, "btnOK").PerformClick()));
                    });
                    // The row is looked up again on each pass because the task list changes after
                    // each action.
                    var row = Ctl<DataGridView>(monitor, "dgvTasks").Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["InstanceName"].Value == "Task37");
                    Handler(monitor, "frmWFStatusUpdate_dgvTasks_DoubleClick", CellArgs(row));
                }
                // After both actions, no task rows for Task37 should remain.
                left = Ctl<DataGridView>(monitor, "dgvTasks").Rows.Cast<DataGridViewRow>().Count(r => (string)r.Cells["InstanceName"].Value == "Task37");
            });
            Assert.Equal("Completed Task37 [Entity].[Region].[South];Approve Task37 [Entity].[Region].[South];", assignment);
            Assert.Equal(0, left);
            Assert.Empty(f.Messages);
        }

        // The open popups (ToolStripDropDowns, which Mono lists in ToolStripManager).
        static System.Collections.Generic.IEnumerable<ToolStripDropDown> Popups() =>
            ((System.Collections.Generic.List<System.WeakReference>)typeof(ToolStripManager).GetField("toolstrips", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))
                .Select(w => w.Target).OfType<ToolStripDropDown>().Where(d => d.Visible);

        // The monitor's history popup.
        static DataGridView HistoryGrid() =>
            Popups().SelectMany(d => d.Items.OfType<ToolStripControlHost>()).Select(h => h.Control).OfType<DataGridView>().Last(g => g.Name == "dgvHistory");

        [Fact]
        public void HistoryListsTheInstanceAndItsDoubleClickShowsItsStatus()
        {
            f.Logon();
            string[] instances = null;
            string shown = null, columns = null;
            Monitor(monitor =>
            {
                Start(monitor, "History37");
                Handler(monitor, "frmWFStatusUpdate_History_Workflow", null, System.EventArgs.Empty);
                // Last picks the most recently listed visible popup holding a grid named
                // dgvHistory.
                var history = HistoryGrid();
                instances = history.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["InstanceName"].Value).ToArray();
                columns = FormSteps.Shown(history);
                f.OnNextDialog(status => { shown = Ctl<TextBox>(status, "txtInstance").Text + ": " + string.Join(",", Ctl<TreeView>(status, "tvWorkflow").Nodes.Cast<TreeNode>().Select(n => n.Text)); status.Close(); });
                var row = history.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["InstanceName"].Value == "History37");
                // Calling the grid's protected OnCellDoubleClick raises CellDoubleClick as a real
                // double-click would, which opens the status form handled above.
                typeof(DataGridView).GetMethod("OnCellDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(history, CellArgs(row).Skip(1).ToArray());
            });
            Assert.Contains("History37", instances);
            Assert.Equal("Initiated On,InstanceName,StartedBy,State", columns);
            Assert.Empty(f.Run(() => Popups().ToList()));   // the history closes with the monitor
            Assert.StartsWith("History37: ", shown);
            Assert.Contains("Enter budget", shown);
            Assert.Empty(f.Messages);
        }

        [Fact]
        public void StatusShowsAWorkflowWhoseLabelHasAnAmpersand()
        {
            f.Logon();
            // The label is escaped as &amp; in the XML, so the grid should list it as "R&D
            // Review".
            Assert.Equal("Success", f.Run(() => dFWSActions.WorkflowAction("Start", "<workflow label=\"R&amp;D Review\" instance=\"RD37\"/>")));
            string shown = null;
            Monitor(monitor =>
            {
                f.OnNextDialog(status => { shown = string.Join(",", Ctl<TreeView>(status, "tvWorkflow").Nodes.Cast<TreeNode>().Select(n => n.Text)); status.Close(); });
                var row = Ctl<DataGridView>(monitor, "dgvWorkflows").Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["Label"].Value == "R&D Review");
                row.Selected = true;
                // A cell click on the selected workflow opens its status. A workflow with no tasks
                // is expected to show only the Start and End nodes.
                Handler(monitor, "frmWFStatusUpdate_HistoryList_CellClick", CellArgs(row));
            });
            Assert.Equal("Start,End", shown);
            Assert.Empty(f.Messages);
        }

        // Starts an instance, opens its status (a double-click on the workflow) and hands it to steps.
        void Status(string instance, System.Action<Form> steps)
        {
            // Works like Monitor, one level deeper. Exceptions from the status steps are kept and
            // rethrown after the monitor has closed.
            System.Exception error = null;
            Monitor(monitor =>
            {
                Start(monitor, instance);
                f.OnNextDialog(status => status.BeginInvoke((System.Action)(() =>
                {
                    try { steps(status); } catch (System.Exception e) { error = e; }
                    status.Close();
                })));
                // A cell click on the seed row opens the status form registered just above.
                Handler(monitor, "frmWFStatusUpdate_HistoryList_CellClick", CellArgs(Budget(monitor)));
            });
            if (error != null) throw new System.Exception(error.Message, error);
        }

        // A right-click on a node of the status tree, then a click on an item of the menu it shows.
        static void Menu(Form status, TreeNode node, string item)
        {
            var tree = Ctl<TreeView>(status, "tvWorkflow");
            // A right button press two pixels inside the node's bounds makes the tree's handler
            // see a right-click on that node, which shows the context menu.
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(tree, new object[] { new MouseEventArgs(MouseButtons.Right, 1, node.Bounds.X + 2, node.Bounds.Y + 2, 0) });
            // Last takes the most recently added item with that text, so menus left from earlier
            // popups are passed over.
            Popups().SelectMany(d => d.Items.OfType<ToolStripMenuItem>()).Last(i => i.Text == item).PerformClick();
        }

        /// <summary>
        /// Single throws unless the status tree has exactly one top-level "Enter budget" node.
        /// </summary>
        static TreeNode EnterBudget(Form status) => Ctl<TreeView>(status, "tvWorkflow").Nodes.Cast<TreeNode>().Single(n => n.Text == "Enter budget");

        [Fact]
        public void StatusAddsAssignmentUsersThroughTheUserPicker()
        {
            f.Logon();
            string[] users = null;
            var columns = new System.Collections.Generic.List<string>();
            Status("Users37", status =>
            {
                // Column snapshots are taken before and after users are added, and both must
                // match.
                columns.Add(FormSteps.Shown(Ctl<DataGridView>(status, "dgvUsers")));
                var task = EnterBudget(status);
                task.Expand();
                var north = task.Nodes.Cast<TreeNode>().First(n => n.Text.StartsWith("[Entity].[Region].[North]"));
                f.OnNextDialog(picker =>
                {
                    Ctl<TextBox>(picker, "txtFind").Text = "e";   // matches both roots, "Roles" and "Users"
                    Ctl<Button>(picker, "btnFind").PerformClick();
                    // Nodes.Find matches node keys at any depth, and Single requires exactly one
                    // match.
                    Ctl<TreeView>(picker, "treeView").Nodes.Find("DEMO\\alice", true).Single().Checked = true;
                    Ctl<TreeView>(picker, "treeView").Nodes.Find("R&D Planners", true).Single().Checked = true;
                    picker.BeginInvoke((System.Action)(() => Ctl<Button>(picker, "btnOK").PerformClick()));
                });
                Menu(status, north, "Add Assigned To Users");
                users = Ctl<DataGridView>(status, "dgvUsers").Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["UserId"].Value).ToArray();
                columns.Add(FormSteps.Shown(Ctl<DataGridView>(status, "dgvUsers")));
            });
            Assert.Equal(new[] { "DEMO\\bob", "DEMO\\alice", "R&D Planners" }, users);   // the North assignment's users
            Assert.All(columns, c => Assert.Equal("Type,UserId", c));
            Assert.Empty(f.Messages);
        }

        [Fact]
        public void StatusAddsAnAssignmentThroughTheTupleSelector()
        {
            f.Logon();
            string[] assignments = null;
            Status("Tuple37", status =>
            {
                f.OnNextDialog(selector =>
                {
                    var doc = new System.Xml.XmlDocument();
                    // Loads the selection from a node list, while the second pass below uses the
                    // string overload with a whole tuple.
                    doc.LoadXml("<m><member label=\"[Entity].[Region].[S2]\"/></m>");
                    Ctl<dFDimensionSelect>(selector, "dFDimensionSelectControl").loadDimSelections(doc.SelectNodes("m/member"), false);
                    selector.BeginInvoke((System.Action)(() => Ctl<Button>(selector, "btnOK").PerformClick()));
                });
                Menu(status, EnterBudget(status), "Add Assignment");
                f.OnNextDialog(selector =>
                {
                    // The OK click is queued first but runs only after this callback returns, so
                    // the selection below is already loaded when OK is processed.
                    selector.BeginInvoke((System.Action)(() => Ctl<Button>(selector, "btnOK").PerformClick()));
                    // a saved tuple restored into Entity, the dimension the selector opens on
                    Ctl<dFDimensionSelect>(selector, "dFDimensionSelectControl").loadDimSelections("<tuple><member label=\"[Entity].[Region].[S1]\"/></tuple>");
                });
                Menu(status, EnterBudget(status), "Add Assignment");
                // The task's child nodes list its assignments, including those just added.
                assignments = EnterBudget(status).Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
            });
            Assert.Contains("[Entity].[Region].[S2] - Assigned to", assignments);
            Assert.Contains("[Entity].[Region].[S1] - Assigned to", assignments);
            Assert.Empty(f.Messages);
        }
    }
}
