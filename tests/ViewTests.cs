using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;
using Xunit;

namespace pelroNix.Tests
{
    [Collection("host")]
    public class ViewTests
    {
        readonly HostFixture f;
        public ViewTests(HostFixture f) { this.f = f; f.Messages.Clear(); }

        static IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes) => nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(Nodes(n.Nodes)));
        static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

        [Fact]
        public void PickingAMemberOnADimensionButtonChangesTheView()
        {
            f.Logon();
            string button = f.Run(() => Enumerable.Range(1, 21).Select(i => "rbtDim_" + i)
                .First(n => (f.Host.FindControl(n).Tag as dFMember)?.Dimension == "Entity"));
            f.OnNextDialog(form =>
            {
                var node = All(form).OfType<TreeView>().SelectMany(t => Nodes(t.Nodes)).First(n => ((DataRow)n.Tag)["Label"].ToString() == "South");
                node.Checked = true;
                ((Button)form.Controls.Find("btnOK", true)[0]).PerformClick();
            });
            f.Run(() => f.Host.Click(button));
            Assert.Empty(f.Messages);
            Assert.Equal("Ent: South", f.Run(() => ((RibbonButton)f.Host.FindControl(button)).Label));
            Assert.Equal("South", f.Run(() => dFGlobals.dFApplications["Planning"].dFCV.Slicer["Entity"][0].Label));
        }
    }
}
