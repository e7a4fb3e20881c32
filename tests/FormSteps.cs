using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace pelroNix.Tests
{
    /// <summary>Walks of a form's controls and tree nodes, shared by the tests.</summary>
    static class FormSteps
    {
        public static IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes) => nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(Nodes(n.Nodes)));
        public static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));
        // The headers of a grid's visible columns, sorted.
        public static string Shown(DataGridView grid) => string.Join(",", grid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).Select(c => c.HeaderText).OrderBy(h => h));
    }
}
