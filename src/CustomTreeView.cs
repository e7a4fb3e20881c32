using System.Windows.Forms;

namespace pelroNix
{
    /// <summary>
    /// The tree of dFHierarchyTree. A double click on a check box raises AfterCheck once for
    /// each click but the box ends up unchanged, which leaves the member list out of step with
    /// the boxes, so double clicks on check boxes are treated as single clicks.
    /// </summary>
    public class CustomTreeView : TreeView
    {
        private const int WM_LBUTTONDBLCLK = 0x0203;

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_LBUTTONDBLCLK && this.CheckBoxes)
            {
                TreeViewHitTestInfo oHit = this.HitTest(PointToClient(Cursor.Position));
                if (oHit.Location == TreeViewHitTestLocations.StateImage)
                {
                    m.Msg = 0x0201;
                }
            }
            base.WndProc(ref m);
        }
    }
}
