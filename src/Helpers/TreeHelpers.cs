using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using pelroNix;

namespace Helpers
{
    internal static class TreeNodeBuilder
    {
        internal static TreeNode[] BuildNodes(DataTable members, string hierarchy, DataRow[] rows, DataTable memberSelect, string nodeNameField) =>
            dFTreeViewFunctions.PopulateTreeView(members, hierarchy, rows, memberSelect, nodeNameField);
    }

    internal static class TreeSearch
    {
        internal static void FindMatches(string searchText, string property, TreeNode startNode, DataTable members, List<TreeNode> matches, Dictionary<string, int> matchKeys) =>
            dFTreeViewFunctions.SearchNodes(searchText, property, startNode, members, matches, matchKeys);
    }

    internal static class DataRowCast
    {
        internal static DataRow Cast(object tag) => (DataRow)tag;
    }

    // The hierarchy tree is hosted by a dimension selector, or by another control (then null).
    internal static class DimensionSelectCaster
    {
        internal static dFDimensionSelect Cast(Control parent) => parent as dFDimensionSelect;
    }

    internal static class InstanceHolder13
    {
        internal static void RefreshMembers(dFDimensionSelect dimensionSelect, string dimension)
        {
            if (dimensionSelect != null)
            {
                dimensionSelect.UpdateMemberCount(dimension);
            }
        }
    }

    internal static class InstanceHolder08
    {
        internal static string GetLeavesOnly(dFHierarchyTree tree) => tree.IsLeavesOnly();
    }

    // A copy of the selected members, so unchecking nodes while iterating it can change the original.
    internal static class MemberDictionaryAccessor
    {
        internal static Dictionary<string, dFMember> GetDictionary(Dictionary<string, dFMember> members) => new Dictionary<string, dFMember>(members);
    }

    internal static class InstanceHolder103
    {
        internal static void Highlight2(frmSelectUserRoles form, string searchText, string property) => form.Search(searchText, property);
    }
}

namespace pelroNix
{
    // Called from a file that does not import Helpers.
    internal static class BRHelper
    {
        internal static void findNode(string searchText, string property, TreeNode startNode, DataTable members, List<TreeNode> matches, Dictionary<string, int> matchKeys) =>
            dFTreeViewFunctions.SearchNodes(searchText, property, startNode, members, matches, matchKeys);
    }
}
