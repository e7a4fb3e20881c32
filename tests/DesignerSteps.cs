using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace pelroNix.Tests
{
    /// <summary>Steps in the report designer (frmDesigner) shared by the report and designer tests.</summary>
    static class DesignerSteps
    {
        // Picks the model `name` in the designer's Options.
        public static void Model(Form form, string name)
        {
            var model = (ComboBox)form.Controls.Find("cboModel", true)[0];
            model.SelectedIndex = model.Items.Cast<object>().Select(model.GetItemText).ToList().IndexOf(name);
        }

        // Picks the first cell of a designer list and sets its properties as in the property grid
        // (a property the grid does not show is set alike).
        public static void SetCell(Form form, string list, params (string, object)[] values)
        {
            var lv = (ListView)form.Controls.Find(list, true)[0];
            lv.Focus();
            lv.Items[0].Selected = false;   // a list picked again selects its cell again
            lv.Items[0].Selected = true;
            var grid = (PropertyGrid)form.Controls.Find("pgReportCell", true)[0];
            foreach (var (name, value) in values)
            {
                var item = Items(grid).FirstOrDefault(i => i.Label == name);
                var property = TypeDescriptor.GetProperties(grid.SelectedObject)[name];
                object old = property.GetValue(grid.SelectedObject);
                property.SetValue(grid.SelectedObject, value);
                if (item != null)
                    typeof(PropertyGrid).GetMethod("OnPropertyValueChanged", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(grid, new object[] { new PropertyValueChangedEventArgs(item, old) });
            }
        }

        public static GridItem[] Items(PropertyGrid grid)
        {
            GridItem root = grid.SelectedGridItem;
            while (root.Parent != null) root = root.Parent;
            return root.GridItems.Cast<GridItem>().ToArray();
        }

        // Runs an item of a designer list's context menu ("Append Row" of HandleRowMenuClick) and gives back the name of the
        // section list added last.
        public static string Menu(Form form, string handler, string item)
        {
            form.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { new ToolStripMenuItem(item), EventArgs.Empty });
            return FormSteps.All(form).OfType<ListView>().Last(l => l.Name.StartsWith(handler.Contains("Row") ? "Row_" : "Col_")).Name;
        }

        public static void Click(Form form, string button) => ((Button)form.Controls.Find(button, true)[0]).PerformClick();

        // Clicks the "..." button of a property in the designer's grid after the current dialog handler
        // returns (so the editor's dialog is handed over), then `then` (e.g. OK of the designer).
        public static void OpenEditor(Form form, string property, Action then)
        {
            var grid = (PropertyGrid)form.Controls.Find("pgReportCell", true)[0];
            Items(grid).First(i => i.Label == property).Select();
            var view = grid.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>()).First(c => c.GetType().Name == "PropertyGridView");
            form.BeginInvoke((Action)(() =>
            {
                view.GetType().GetMethod("DialogButtonClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, new object[] { null, EventArgs.Empty });
                then();
            }));
        }

        // Double-clicks the dimension's row of a designer slicer grid, checks the members in the member picker that opens
        // (after the current dialog handler returns), then runs `then`.
        public static void PickSlicer(HostFixture f, Form form, string grid, string dimension, string[] members, Action then)
        {
            var slicer = (DataGridView)form.Controls.Find(grid, true)[0];
            slicer.CurrentCell = slicer.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[0].Value == dimension).Cells[0];
            f.OnNextDialog(select =>
            {
                foreach (var node in FormSteps.All(select).OfType<TreeView>().SelectMany(t => FormSteps.Nodes(t.Nodes)).Where(n => members.Contains((n.Tag as DataRow)?["Label"].ToString()))) node.Checked = true;
                Click(select, "btnOK");
            });
            form.BeginInvoke((Action)(() =>
            {
                typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(slicer, new object[] { EventArgs.Empty });
                then();
            }));
        }

        // Logged on, in a new workbook whose reports refresh without asking.
        public static void NewBook(HostFixture f)
        {
            f.Logon();
            f.Run(() => { dFGlobals.CancelRefreshOption = false; f.Host.Application.Workbooks.Add(); });
        }

        // Opens the designer on the active sheet, defines the report (Account rows one level below its root by
        // Entity columns; `more` changes it and OKs it) and OKs it.
        public static void Design(HostFixture f, Action<Form> more = null)
        {
            f.OnNextDialog(form =>
            {
                SetCell(form, "Row_ListView_1", ("Dimension", "Account"), ("ExpandLevels", 1));
                SetCell(form, "Col_ListView_1", ("Dimension", "Entity"));
                if (more != null) more(form); else form.BeginInvoke((Action)(() => Click(form, "btnOK")));
            });
            Assert.True(f.Run(() => f.Host.Click("rbtReportDesigner")));
        }
    }
}
