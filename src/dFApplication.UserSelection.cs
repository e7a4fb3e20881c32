using System.Collections.Specialized;
using Microsoft.Office.Tools.Ribbon;

namespace pelroNix
{
    public partial class dFApplication
    {
        /// <summary>
        /// Sets a dimension's current view member without a dialog, through the ribbon's member
        /// picker; oButton is the dimension's ribbon button (none: the view is left alone).
        /// With bCheckOnly the members are only checked and returned. The other flags are kept
        /// for the callers and change nothing here.
        /// </summary>
        public OrderedDictionary dFUserSelection(string sApplication, string sDimension, RibbonButton oButton, OrderedDictionary oMembers, string sClearAction,
            bool bValidateZeroSuppress, bool bRollUpData, bool bForceRedo, bool bCheckOnly, bool bSuppressMessages)
        {
            bool bSetCurrentView = oButton != null && !bCheckOnly;
            return Helpers.AddinHost.Wrapper.AddinRibbon.MemberSelect(sDimension, oButton, oMembers, bSetCurrentView, sClearAction, true, false, false, true, true, false, false);
        }
    }
}
