using System;
using System.Collections.Generic;

namespace pelroNix
{
    /// <summary>
    /// Drill settings of the active sheet's report, for the drill options dialog.
    /// </summary>
    public class clsDrill
    {
        /// <summary>
        /// One entry per Expand cell of the report on the active sheet of the workbook, row
        /// sections first, in the form ApplyDrillExpansion reads:
        /// "erow|ecol~L~dimension~dimension~entry number~drill levels" ("L" = set the level).
        /// Empty when the sheet has no report.
        /// </summary>
        public List<string> LoadRef(string sWorkbookName)
        {
            List<string> oEntries = new List<string>();
            if (!dFGlobals.dFReportDefinition.ContainsKey(sWorkbookName)) { return oEntries; }
            Dictionary<string, dFReportDefinition> oReports = dFGlobals.dFReportDefinition[sWorkbookName];
            if (!oReports.ContainsKey(dFGlobals.ActiveSheetReportRange)) { return oEntries; }
            dFReportDefinition oReport = oReports[dFGlobals.ActiveSheetReportRange];
            AddEntries(oEntries, "erow", oReport.RowSections);
            AddEntries(oEntries, "ecol", oReport.ColumnSections);
            return oEntries;
        }

        private static void AddEntries(List<string> oEntries, string sType, List<clsReportSection> oSections)
        {
            if (oSections == null) { return; }
            foreach (clsReportSection oSection in oSections)
            {
                foreach (clsCellDefinition oCell in oSection.Cells)
                {
                    if (!oCell.Action.StartsWith("Expand")) { continue; }
                    oEntries.Add(string.Join("~", sType, "L", oCell.Dimension, oCell.Dimension, oEntries.Count.ToString(), oCell.DrillExpandLevels.ToString()));
                }
            }
        }
    }
}
