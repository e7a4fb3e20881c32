using System.Data;
using System.Windows.Forms;
using pelroNix;

namespace Helpers
{
    /// <summary>
    /// Cached application tables (MODELS, DIMENSIONS, MODELDIMENSIONS, DIMENSIONMEMBERS, ...):
    /// the label names the object the table belongs to, e.g. "Dimension.Hierarchy".
    /// </summary>
    internal static class SharedHolder119
    {
        internal static DataTable BuildKey(string sObjectType, string sObjectLabel)
        {
            return dFGlobals.GetApplicationData(sObjectType, sObjectLabel);
        }

        internal static DataTable dFGetTableFromCache(string sObjectType, string sObjectLabel)
        {
            return dFGlobals.GetApplicationData(sObjectType, sObjectLabel);
        }
    }

    // The rule activity monitor's list of submitted requests.
    internal static class InstanceHolder18
    {
        internal static DataTable GetRuleRequests(string sFilter, string sTop)
        {
            return dFWSActions.RuleActivityMonitor(sFilter, sTop);
        }
    }

    internal static class FavoriteFlagger
    {
        internal static string SetFavorite(string sRequestId, string sFavorite)
        {
            return dFWSActions.SetRuleFavorite(sRequestId, sFavorite);
        }
    }

    internal static class StateHolder145
    {
        /// <summary>
        /// Reopens a logged request in the data manager with its members and filters filled in,
        /// so that it can be submitted again.
        /// </summary>
        internal static DialogResult RepopulateRequestXML(string sAction, string sModel, string sBusinessRule, string sRequestXML)
        {
            return dFGlobals.ReSubmitBusinessRule(sAction, sModel, sBusinessRule, sRequestXML);
        }
    }
}
