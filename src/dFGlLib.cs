using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;

namespace pelroNix
{
    /// <summary>
    /// Application-level lookups used by the ribbon: cached member tables, hierarchy columns, the
    /// start-up view document and the event log.
    /// </summary>
    public static class dFGlLib
    {
        /// <summary>
        /// The hierarchies of a dimension of the current application, keyed by hierarchy, with the
        /// columns of its levels for each; null when the dimension is unknown.
        /// </summary>
        public static Dictionary<string, string> dfblXDimensionHierarchies(string sDimension)
        {
            dFApplication oApplication = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication];
            if (!oApplication.dFDimensionInfo.ContainsKey(sDimension))
            {
                return null;
            }
            return oApplication.dFDimensionInfo[sDimension].HierarchyColumns;
        }

        /// <summary>
        /// Writes an entry for the application (its selected model and the given details) to the
        /// trace log and returns it.
        /// </summary>
        public static string dfblEventLog(dFApplication oApplication, string sEvent, string sDetail1, string sDetail2)
        {
            string sEntry = string.Format("{0:yyyy-MM-dd HH:mm:ss} {1}.{2} {3} {4} {5}", DateTime.Now, oApplication.Label, oApplication.SelectedCube, sEvent, sDetail1, sDetail2).TrimEnd();
            Trace.WriteLine(sEntry, dFGlobals.ProductLabel);
            return sEntry;
        }
    }
}
