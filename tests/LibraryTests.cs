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
        public LibraryTests(HostFixture f) { this.f = f; f.Messages.Clear(); }

        static T Ctl<T>(Form form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

        // Clicks after the fixture's handler returns, so the dialogs the click opens are handed over too.
        static void Click(Form form, string button) => form.BeginInvoke((System.Action)(() => Ctl<Button>(form, button).PerformClick()));

        static TreeNode Node(Form form, string label) =>
            All(Ctl<TreeView>(form, "tvLibrary").Nodes).First(n => n.Text == label);

        static System.Collections.Generic.IEnumerable<TreeNode> All(TreeNodeCollection nodes) =>
            nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(All(n.Nodes)));

        // A workbook saved under a name of its own, then saved to {Personal} through the library form.
        void SaveToLibrary(string name, string a1, string report = null)
        {
            f.Run(() =>
            {
                var wb = f.Host.Application.Workbooks.Add();
                f.Host.ActiveSheet.Range["A1"].Value2 = a1;
                if (report != null)   // a report saved by an earlier session: its range name and definition part
                {
                    f.Host.ActiveSheet.Name = report;
                    f.Host.ActiveSheet.Names.Add("zallaNor_R1", RefersToR1C1: "=" + report + "!R1C1:R4C3");
                    wb.CustomXMLParts.Add("<report><range>zallaNor_R1</range></report>");
                }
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
    
        [Fact]
        public void ImportReportCopiesTheReportSheetIntoTheActiveWorkbook()
        {
            f.Logon();
            SaveToLibrary("Imp23.xlsx", "imported", "Sales23");
            var target = f.Run(() => f.Host.Application.Workbooks.Add());
            f.OnNextDialog(form =>
            {
                Assert.Equal("Import Reports", form.Text);
                Ctl<TreeView>(form, "tvLibrary").SelectedNode = Node(form, "Imp23.xlsx");
                Click(form, "btnOK");
            });
            f.OnNextDialog(copy =>
            {
                Ctl<ListView>(copy, "lstReports").Items[0].Checked = true;
                Ctl<Button>(copy, "btnOK").PerformClick();
            });
            f.Run(() => f.Host.Click("rbtImportReport"), 20);
            Assert.Empty(f.Messages);
            Assert.Equal("imported", f.Run(() => (string)target.Worksheets["Sales23"].Range["A1"].Value2));
            Assert.Contains("zallaNor_R1", f.Run(() => target.CustomXMLParts.Cast<Microsoft.Office.Core.CustomXMLPart>().Single().XML));
        }
    }
}
