using System.Collections.Generic;
using Excel = Microsoft.Office.Interop.Excel;

namespace pelroNix
{
    public static class clsAddinModelActions
    {
        /// <summary>
        /// Makes sure the model the active sheet's report runs against is loaded, with its
        /// dimensions, before the sheet's cells are used. A sheet without a report, or a model the
        /// application does not have, loads nothing.
        /// </summary>
        public static void FetchModels(Excel.Range oUsedRange)
        {
            if (!dFGlobals.ReportRange || !dFGlobals.dFApplications.ContainsKey(dFGlobals.dFCurrentApplication))
            {
                return;
            }
            Dictionary<string, dFReportDefinition> oDefinitions;
            if (!dFGlobals.dFReportDefinition.TryGetValue(dFGlobals.ActiveWorkbookName, out oDefinitions) ||
                !oDefinitions.ContainsKey(dFGlobals.ActiveSheetReportRange))
            {
                return;
            }
            dFApplication oApp = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication];
            string sModel = oDefinitions[dFGlobals.ActiveSheetReportRange].ReportModel;
            if (sModel == "<Current Model>")
            {
                sModel = oApp.SelectedCube;
            }
            if (oApp.dFModelInfo.ContainsKey(sModel) && oApp.dFModelInfo[sModel].dFDimensions == null)
            {
                oApp.dFModelInfo[sModel].dFDimensions = dFGlobals.GetApplicationData("MODELDIMENSIONS", sModel);
            }
        }
    }
}
