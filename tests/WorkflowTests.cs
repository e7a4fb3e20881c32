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

        static T Ctl<T>(Form form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

        // Runs one of the monitor's handlers (a context-menu item or a grid event) as the user's click does.
        static void Handler(Form form, string name, params object[] args) =>
            form.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, args);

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
            System.Exception error = null;
            f.OnNextDialog(monitor => monitor.BeginInvoke((System.Action)(() =>
            {
                try { steps(monitor); } catch (System.Exception e) { error = e; }
                monitor.Close();
            })));
            f.Run(() => f.Host.Click("rbtWorkflowMonitor"), 30);
            if (error != null) throw new System.Exception(error.Message, error);
        }

        // Starts a new instance of the seed workflow through frmRunWorkflow (stopping a running one first).
        void Start(Form monitor, string instance)
        {
            if (State(monitor) == "1") Handler(monitor, "frmWFStatusUpdate_Stop_Workflow", null, System.EventArgs.Empty);
            f.OnNextDialog(run =>
            {
                Ctl<TextBox>(run, "txtInstance").Text = instance;
                run.BeginInvoke((System.Action)(() => Ctl<Button>(run, "btnOK").PerformClick()));
            });
            Budget(monitor);
            Handler(monitor, "frmWFStatusUpdate_Start_Workflow", null, System.EventArgs.Empty);
        }

        [Fact]
        public void MonitorStartsTheSeedWorkflowThroughRunWorkflow()
        {
            f.Logon();
            string state = null;
            Monitor(monitor => { Start(monitor, "Start37"); state = State(monitor); });
            Assert.Equal("1", state);   // in progress
            Assert.Empty(f.Messages);
        }
    
        static object[] CellArgs(DataGridViewRow row) => new object[] { row.DataGridView, new DataGridViewCellEventArgs(1, row.Index) };

        [Fact]
        public void TaskDoubleClickCompletesTheAssignmentInTaskAction()
        {
            f.Logon();
            Monitor(monitor => Start(monitor, "Task37"));
            string assignment = null;
            int left = -1;
            Monitor(monitor =>
            {
                f.OnNextDialog(action =>
                {
                    assignment = Ctl<TextBox>(action, "txtInstance").Text + " " + Ctl<TextBox>(action, "txtAssignment").Text;
                    Ctl<TextBox>(action, "txtComment").Text = "South entered";
                    Ctl<Button>(action, "btnOK").PerformClick();
                });
                var row = Ctl<DataGridView>(monitor, "dgvTasks").Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["InstanceName"].Value == "Task37");
                Handler(monitor, "frmWFStatusUpdate_dgvTasks_DoubleClick", CellArgs(row));
                left = Ctl<DataGridView>(monitor, "dgvTasks").Rows.Cast<DataGridViewRow>().Count(r => (string)r.Cells["InstanceName"].Value == "Task37");
            });
            Assert.Equal("Task37 [Entity].[Region].[South]", assignment);
            Assert.Equal(0, left);
            Assert.Empty(f.Messages);
        }

        [Fact]
        public void InstanceDoubleClickShowsItsStatus()
        {
            f.Logon();
            string shown = null;
            Monitor(monitor =>
            {
                Start(monitor, "Status37");
                f.OnNextDialog(status => { shown = Ctl<TextBox>(status, "txtInstance").Text + ": " + string.Join(",", Ctl<TreeView>(status, "tvWorkflow").Nodes.Cast<TreeNode>().Select(n => n.Text)); status.Close(); });
                Handler(monitor, "frmWFStatusUpdate_HistoryList_CellClick", CellArgs(Budget(monitor)));
            });
            Assert.StartsWith("Status37: ", shown);
            Assert.Contains("Enter budget", shown);
            Assert.Empty(f.Messages);
        }
    }
}
