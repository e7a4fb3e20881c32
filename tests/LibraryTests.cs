using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace pelroNix.Tests
{
    [Collection("host")]
    public class LibraryTests
    {
        readonly HostFixture f;
        public LibraryTests(HostFixture f) { this.f = f; }

        static T Ctl<T>(Form form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

        static TreeNode Node(Form form, string label) =>
            All(Ctl<TreeView>(form, "tvLibrary").Nodes).First(n => n.Text == label);

        static System.Collections.Generic.IEnumerable<TreeNode> All(TreeNodeCollection nodes) =>
            nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(All(n.Nodes)));

        // A workbook saved under a name of its own, then saved to {Personal} through the library form.
        void SaveToLibrary(string name, string a1)
        {
            f.Run(() =>
            {
                var wb = f.Host.Application.Workbooks.Add();
                f.Host.ActiveSheet.Range["A1"].Value2 = a1;
                wb.SaveAs(Path.Combine(Path.GetTempPath(), name));
            });
            f.OnNextDialog(form =>
            {
                Ctl<TreeView>(form, "tvLibrary").SelectedNode = Node(form, "{Personal}");
                Ctl<Button>(form, "btnSaveWorkbook").PerformClick();
                form.Close();
            });
            f.Run(() => f.Host.Click("rbtOpenLibrary"));
            f.Run(() => f.Host.Application.Workbooks[name].Close(false));
        }

        [Fact]
        public void OpenReportFromLibraryOpensTheWorkbookInTheHost()
        {
            f.Logon();
            SaveToLibrary("Lib22.xlsx", "from the library");
            f.OnNextDialog(form =>
            {
                Ctl<TreeView>(form, "tvLibrary").SelectedNode = Node(form, "Lib22.xlsx");
                Ctl<ComboBox>(form, "cboAction").Text = "Open & Refresh Worksheet";
                Ctl<Button>(form, "btnOK").PerformClick();
            });
            f.Run(() => f.Host.Click("rbtOpenLibrary"));
            Assert.Equal("Lib22.xlsx", f.Run(() => f.Host.Application.ActiveWorkbook.Name));
            Assert.Equal("from the library", f.Run(() => (string)f.Host.ActiveSheet.Range["A1"].Value2));
            Assert.Empty(f.Messages);
        }
    }
}
