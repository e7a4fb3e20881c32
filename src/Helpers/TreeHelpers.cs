using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using pelroNix;

namespace Helpers
{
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
}
