using System.Collections.Specialized;
using Microsoft.Office.Tools.Ribbon;

namespace pelroNix
{
    /// <summary>
    /// The dialogs the automation API opens: the member picker and the logon.
    /// </summary>
    public static class dFForm
    {
        /// <summary>
        /// The ribbon's member picker; see dFAddinRibbon.MemberSelect.
        /// </summary>
        public static OrderedDictionary DF_CascadingMemberSelect(string sDimension, RibbonButton oButton, OrderedDictionary oMembers, bool bSetCurrentView, string sClearAction, bool bAllSelect, bool bMultiSelect,
            bool bRangeVariableSelect, bool bClearCrossHierarchy, bool bCaptureTDVParameter, bool bCopyDownAcross, bool bShowDialog)
        {
            return Helpers.AddinHost.Wrapper.AddinRibbon.MemberSelect(sDimension, oButton, oMembers, bSetCurrentView, sClearAction, bAllSelect, bMultiSelect,
                bRangeVariableSelect, bClearCrossHierarchy, bCaptureTDVParameter, bCopyDownAcross, bShowDialog);
        }
    }
}
