using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using Excel = Microsoft.Office.Interop.Excel;

namespace pelroNix
{
    /// <summary>
    /// Helpers of the grid range extract: grid names, selection expressions
    /// ("Dim=Hierarchy.MemberId;...;_Time_=Hierarchy.MemberId;") and the ExtractData call.
    /// </summary>
    public static class WSFunctions
    {
        // An empty view carrying the dimension roles of the current application's view.
        public static dFCurrentView dFCVTemplate()
        {
            dFCurrentView oCV = new dFCurrentView();
            dFCurrentView oAppCV = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFCV;
            oCV.dFAccountDimension = oAppCV.dFAccountDimension;
            oCV.dFTDVDimension = oAppCV.dFTDVDimension;
            oCV.dFTimeDimension = oAppCV.dFTimeDimension;
            oCV.dFMeasureDimension = oAppCV.dFMeasureDimension;
            return oCV;
        }

        // The cells a defined name refers to, or null when it refers to no range.
        public static Excel.Range Name(Excel.Name oName)
        {
            if (oName == null) return null;
            try
            {
                return oName.RefersToRange;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads the grid header into the row (POV) and column (axes) dimensions; nMinimum gets the
        /// first data row and nMaximum the first data column of the grid.
        /// </summary>
        public static bool GetFingerPrints(Dictionary<string, dFDimension> oDimensionInfo, Excel.Range oGrid, string sModel,
            OrderedDictionary oPOVDimensions, OrderedDictionary oAxesDimensions,
            Dictionary<string, Dictionary<string, dFMemberLite>> oFoundMembers, ref int nMinimum, ref int nMaximum)
        {
            if (oGrid == null) return false;
            return Helpers.AddinHost.Wrapper.AddinRibbon.GetGridRangeDefinition(oGrid, sModel, oPOVDimensions, oAxesDimensions, oFoundMembers, ref nMinimum, ref nMaximum);
        }

        /// <summary>
        /// The "Hierarchy.MemberId" value the selection expression holds for sDimension, or ""
        /// when the dimension is not in it.
        /// </summary>
        public static string dFGetCurrentMemberFromMemberCollection(string sExpression, string sDimension)
        {
            if (string.IsNullOrEmpty(sExpression)) return "";
            foreach (string sPair in sExpression.Split(';'))
            {
                int nEquals = sPair.IndexOf('=');
                if (nEquals > 0 && string.Equals(sPair.Substring(0, nEquals).Trim(), sDimension, StringComparison.OrdinalIgnoreCase))
                {
                    return sPair.Substring(nEquals + 1).Trim();
                }
            }
            return "";
        }

        // Filter on the time member table that selects the member sTimeMemberId of the hierarchy.
        public static string dFTimeMemberToWhereClause(string sDimension, string sHierarchy, string sTimeMemberId, string sDateValue,
            dFTime oTime, string[] arrHierarchyColumns, string sTDVLabel)
        {
            return dFCommonFunctions.BuildTimeQueryCondition(sDimension, sHierarchy, sTimeMemberId, sDateValue, oTime, arrHierarchyColumns, sTDVLabel);
        }

        // Member labels arrive URL-encoded from the model; the job XML carries them decoded.
        public static string dFURLDecodeDaxName(string sName)
        {
            return Uri.UnescapeDataString(sName ?? "");
        }
    }
}
