using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Windows.Forms;
using Helpers;
using Excel = Microsoft.Office.Interop.Excel;
using Office = Microsoft.Office.Core;
using System.Xml.Linq;
using System.Data.SqlClient;
using Microsoft.Identity.Client;
using Microsoft.Identity.Client.AuthScheme.PoP;
using System.IO.Compression;

namespace pelroNix
{
    /// <summary>
    /// Addin functions
    /// </summary>
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    public sealed partial class lorbeLixAddin : Microsoft.Office.Tools.AddInBase
    {
/* Private functions */
        /// <summary>
        /// Remove values of locked or non-leaf tuples from the value list of a report
        /// </summary>
        /// <param name="pReportDefinition">Report defintion</param>
        /// <param name="pTopLeft">Top left cell of report</param>
        /// <param name="pRow">Report data row</param>
        private void ProcessReport(dFReportDefinition pReportDefinition, Excel.Range pTopLeft, int pRow)
        {
            int dValue;
            int i;
            int dFirstValueCol;
            int dRowKey;
            int dColumnKey;
            int dParsed = 0;
            int dMember;
            string dDimension;
            string dScenarioDimension = "";
            string dTimeDimension = "";
            string dModel;
            XElement dTupleElement;
            Dictionary<string, dFWriteMember> dWriteMemberList = new Dictionary<string, dFWriteMember>();
            // First determine for which dimensions this model uses security
            if (pReportDefinition.ReportModel == "<Current Model>")
            {
                // The placeholder model name resolves to the cube selected in the current
                // application, so cache lookups below use a real model name.
                dModel = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].SelectedCube;
            }
            else
            {
                dModel = pReportDefinition.ReportModel;
            }
            DataTable dDataLocks = dFGlobals.GetApplicationData("DATALOCKS", dModel);
            DataTable dModelDimensions = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModelInfo[dModel].dFDimensions;
            Dictionary<string, List<string>> dSecuredMembers = dFCommonFunctions.LoadLockedScenarios(dModel, dDataLocks, dModelDimensions);
            for (i = 0; i < dModelDimensions.Rows.Count; i++)
            {
                dDimension = dModelDimensions.Rows[i]["Dimension"].ToString();
                if (dModelDimensions.Rows[i]["Secured"].ToString() == "1")
                {
                    // Only dimensions flagged "1" in the Secured column take part in the lock
                    // check; a repeated dimension name would throw on Add.
                    dWriteMemberList.Add(dDimension, new dFWriteMember() { Dimension = dDimension, Model_Dimension = dModel + "." + dDimension });
                }
                // If no dimension has the Scenario or Time type, the matching name stays empty and
                // is passed on as is.
                if (dModelDimensions.Rows[i]["DimensionType"].ToString() == "Scenario")
                {
                    dScenarioDimension = dDimension;
                }
                else if (dModelDimensions.Rows[i]["DimensionType"].ToString() == "Time")
                {
                    dTimeDimension = dDimension;
                }
            }
            // Values start in the third report column
            dFirstValueCol = 2;
            // Row key of the report data row, taken from its cell-id column (column offset 1)
            dRowKey = int.TryParse(Convert.ToString(((Excel.Range)pTopLeft[pRow + 1, 2]).Value), out dParsed) ? dParsed : 0;
            // Check the tuple of each value column
            for (i = dFirstValueCol; i < pReportDefinition.ColumnCount; i++)
            {
                // Column key, taken from the column-id row (row offset 1)
                dColumnKey = int.TryParse(Convert.ToString(((Excel.Range)pTopLeft[2, i + 1]).Value), out dParsed) ? dParsed : 0;
                // Tuples and values are keyed as "row:column", e.g. row key 12 and column key 3
                // give "12:3"; a key cell that does not parse as an integer contributes 0.
                string dSearchText = dRowKey.ToString() + ":" + dColumnKey.ToString();
                if (pReportDefinition.Tuples.ContainsKey(dSearchText))
                {
                    dTupleElement = XElement.Parse(pReportDefinition.Tuples[dSearchText]);
                    if (pReportDefinition.Values.ContainsKey(dSearchText))
                    {
                        // The "sgn" attribute of the stored value XML is passed to the lock check
                        // as an integer; a missing attribute or non-numeric text throws here and
                        // is not caught in this method.
                        dValue = Convert.ToInt32(XElement.Parse(pReportDefinition.Values[dSearchText]).Attribute("sgn").Value);
                        if (IsLeafSelection(dTupleElement.Value, dTimeDimension))
                        {
                            // A result of 1 means the tuple is locked and its value is dropped;
                            // fresh empty dictionaries are passed on each call, so nothing carries
                            // over between columns.
                            dMember = dFClientFunctions.isTupleReadOnly(dTupleElement.Value, "", dValue, 1, dWriteMemberList, new Dictionary<string, int>(),
                                                               dScenarioDimension, dDataLocks, dSecuredMembers, new Dictionary<string, int>());
                        }
                        else
                        {
                            // A tuple that is not all leaf members is treated like a locked one,
                            // so its value is removed as well.
                            dMember = 1;
                        }
                        if (dMember == 1)
                        {
                            // Locked or non-leaf value is removed from valuelist
                            pReportDefinition.Values.Remove(dSearchText);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Check whether all members of a tuple are leaf members
        /// </summary>
        /// <param name="pTuple">Tuple</param>
        /// <param name="pFilter">Time dimension</param>
        /// <returns>False if a member is not a leaf member or cannot be checked</returns>
        private bool IsLeafSelection(string pTuple, string pFilter)
        {
            bool dResult = true;
            try
            {
                string[] dMemberParts;
                string dDimension;
                DataTable dDimensionMembers;
                int dLeaf;
                foreach (KeyValuePair<string, string> dKVP in dFCommonFunctions.TupleToDictionary(pTuple, ";"))
                {
                    // The entry keyed by the time dimension itself is skipped; time members are
                    // checked through the "_Time_" entry, which is mapped onto the time dimension
                    // below.
                    if (dKVP.Key == pFilter)
                    {
                        // Skip time dimension piggy back
                        continue;
                    }
                    dMemberParts = dKVP.Value.Split('.');
                    if (dKVP.Key == "_Time_")
                    {
                        dDimension = pFilter;
                    }
                    else
                    {
                        dDimension = dKVP.Key;
                    }
                    // A value of the form "hierarchy.member" reads the member table for that
                    // hierarchy; with an empty prefix the whole dimension table is read.
                    if (dMemberParts[0] != "")
                    {
                        dDimensionMembers = dFGlobals.GetApplicationData("DIMENSIONMEMBERS", dDimension + "." + dMemberParts[0]);
                    }
                    else
                    {
                        dDimensionMembers = dFGlobals.GetApplicationData("DIMENSIONMEMBERS", dDimension);
                    }
                    // Member ids are quoted in the row filter as text for every dimension, Time or not.
                    dLeaf = Convert.ToInt32(dDimensionMembers.Select("[MemberId] = '" + dMemberParts[1] + "'")[0]["isLeafMember"]);
                    // One non-leaf member is enough to reject the whole tuple.
                    if (dLeaf == 0)
                    {
                        return false;
                    }
                }
            }
            catch (Exception)
            {
                // A missing member part, an unmatched member id or a failed lookup ends up here,
                // and the tuple counts as non-leaf, so its value is removed by the caller.
                return false;
            }
            return dResult;
        }
    }
}
