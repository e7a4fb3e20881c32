namespace pelroNix
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using Microsoft.Office.Tools.Ribbon;
    using Excel = Microsoft.Office.Interop.Excel;

    public partial class dFAddinRibbon
    {
        // The current-view area button: not on the tab, so showing or hiding it changes nothing
        // the user sees.
        private RibbonButton btnCVArea
        {
            get { return _btnCVArea ?? (_btnCVArea = this.Factory.CreateRibbonButton()); }
        }
        private RibbonButton _btnCVArea;

        // The tab has no check box for job-activity polling; this keeps its checked state.
        private readonly CheckState JobActivityCheck = new CheckState();

        private sealed class CheckState
        {
            internal bool Checked;
        }

        /// <summary>
        /// Refreshes the active worksheet: runs its report on the server and renders it, fills its
        /// grid ranges, then fetches the values of its DFXValue formulas. bWBRefresh is true when
        /// the sheet is refreshed as part of its workbook. oProgressForm is the progress form
        /// running the refresh, or null.
        /// </summary>
        public void RefreshMenu(frmProcessAction oProgressForm, bool bWBRefresh)
        {
            dFApplication oApplication = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication];
            Excel.Worksheet oWS = Helpers.AddinHost.Addin.Application.ActiveSheet;
            // While a book is published, its sheet view replaces the application's view.
            dFCurrentView oCV = dFGlobals.BookPublishingCV ?? oApplication.dFCV;
            dFReportDefinition oRptDefn = null;

            if (!string.IsNullOrEmpty(dFGlobals.ActiveSheetReportRange))
            {
                oRptDefn = dFGlobals.dFReportDefinition[dFGlobals.ActiveWorkbookName][dFGlobals.ActiveSheetReportRange];
                // The request is built from the definition as it stands: a drill changes its cells.
                oRptDefn.BuildXML("");
                // The render adds each cell's tuple and value afresh, as it numbers the cells.
                oRptDefn.Tuples.Clear();
                oRptDefn.Values.Clear();
                string sResults = dFWSActions.RunReport(oApplication, oRptDefn.ReportModel, oCV, oRptDefn.XML, "Refreshing Worksheet " + oWS.Name);
                Helpers.AddinHost.Addin.AddinActions.ExcelRenderResults(oRptDefn, sResults, bWBRefresh, dFGlobals.BookPublishingCV != null);
            }

            Dictionary<string, string> oGridRanges = Helpers.AddinHost.Addin.FindAllNamedRangesLike("ZALLANOR_G", "WS");
            if (oGridRanges.Count > 0)
            {
                RefreshGridRanges(oCV, oGridRanges, null);
            }

            // DFXValue formulas: in pass 2 each cell records what it asks for, the values are
            // fetched, and the calculation after pass 2 shows them.
            dFGlobals.dFXValues.Clear();
            dFGlobals.RefreshPass = 2;
            oWS.Calculate();
            foreach (string sFetch in Helpers.AddinHost.Addin.AddinActions.BuildFetchCellsRequest(dFGlobals.dFXValues))
            {
                Helpers.AddinHost.Addin.AddinActions.loadResultsToDictionary(dFWSActions.FetchCells(oApplication, dFGlobals.BookPublishingCV, oRptDefn == null ? null : oRptDefn.CurrentView, sFetch));
            }
            dFGlobals.RefreshPass = 3;
            oWS.Calculate();
            dFGlobals.RefreshPass = 0;
        }

        #region Names the ribbon's other users call it by

        /// <summary>
        /// Refreshes the active sheet (or its workbook) with oCV as the view, as book publishing
        /// does for each sheet; the caller clears dFGlobals.BookPublishingCV afterwards.
        /// </summary>
        public void RefreshCurrentView(dFCurrentView oCV, bool bRefreshWB)
        {
            dFGlobals.BookPublishingCV = oCV;
            Refresh(bRefreshWB, dFGlobals.CancelRefreshOption);
        }

        // The Current View button that shows sDimension.
        public T FindControlOfType<T>(string sDimension) where T : RibbonControl
        {
            return getCurrentViewButton(sDimension) as T;
        }

        #endregion

        // Fills the catalog with the user's applications (dFLogin) and loads the one selected.
        private bool LoadApplications()
        {
            if (!dFGlobals.dFLogin())
            {
                return false;
            }

            RibbonLoad(rddCatalog, null);
            return true;
        }

        // Shows the loaded current view on the dimension buttons and redraws the ribbon.
        private void RefreshRibbon(dFAddinRibbon oRibbon)
        {
            if (dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].SelectedCube != "")
            {
                oRibbon.setCurrentView("Default");
                oRibbon.setCurrentViewToolTip();
            }
            oRibbon.Invalidate();
        }

        // The saved view a menu button stands for: its label, when the cube lists it, else "".
        private string extractCVDetailsFromButton(string sCube, string sLabel)
        {
            return dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModelInfo[sCube].dFCVList.Contains(sLabel) ? sLabel : "";
        }

        /// <summary>
        /// The full path of workbook sWorkbook in folder sPath under the library root sRoot, or ""
        /// when it is not there.
        /// </summary>
        private string verifyBookPath(string sApplication, string sPath, string sWorkbook, string sRoot, string sOwner)
        {
            string sFullPath = Path.Combine(sRoot, sPath, sWorkbook);
            return File.Exists(sFullPath) ? sFullPath : "";
        }

        /// <summary>
        /// Applies the members listed in a grid range view (each cell "[Dimension].[Hierarchy].[Member]",
        /// or a model name, which becomes sModel) to oCV. Returns false, after a message, when a
        /// member is not found.
        /// </summary>
        internal bool Fill_TuplesCurrentView(string sRangeName, dFCurrentView oCV, Excel.Range oRange, ref string sModel)
        {
            dFApplication oApplication = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication];

            for (int r = 1; r <= oRange.Rows.Count; r++)
            {
                for (int c = 1; c <= oRange.Columns.Count; c++)
                {
                    string sText = Convert.ToString(oRange.Cells[r, c].Value2);
                    sText = sText == null ? "" : sText.Trim();
                    if (sText == "")
                    {
                        continue;
                    }

                    if (oApplication.dFModelInfo.ContainsKey(sText))
                    {
                        sModel = oApplication.dFModelInfo[sText].Label;
                        continue;
                    }

                    dFMember oMember = new dFMember();
                    oMember.SetLabelAndHierarchy(sText);
                    dFMemberLite oFound = new dFMemberLite();
                    oFound.Label = oMember.Label;
                    if (!oApplication.dFDimensionInfo.ContainsKey(oMember.Dimension) || !dFGlobals.GetMemberLiteHierarchyAttributes(oMember.Dimension, oMember.Hierarchy, oFound))
                    {
                        MessageBox.Show("Member '" + sText + "' of '" + sRangeName + "' not found!", "Grid Range Validation", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return false;
                    }

                    oMember.Label = oFound.Label;
                    oMember.MemberId = oFound.MemberId;
                    oMember.LevelNumber = oFound.LevelNumber;
                    oMember.isLeafMember = oFound.isLeafMember;
                    oCV.Slicer[oMember.Dimension] = new CloneableList<dFMember> { oMember };
                }
            }

            return true;
        }

        #region Parts of the classes in dFAddinRibbonDesignerLogic.cs

        internal sealed partial class ConverterHolder
        {
            internal static ConverterHolder Instance;
        }

        private sealed partial class RowKeyMapper
        {
            internal string keyColumnName;
            internal string valueColumnName;
        }

        private sealed partial class ActionFormUpdater
        {
            internal dFReportDefinition model;
            internal string range;
            internal bool options;
            internal bool refresh;
        }

        // The late-bound call sites ActionFormUpdater builds on first use.
        private static class ActionFormSites
        {
            internal static CallSite<Action<CallSite, frmProcessAction, object, bool>> DescriptionSite;
            internal static CallSite<Func<CallSite, string, object, object>> DescriptionConcatSite;
            internal static CallSite<Func<CallSite, object, object>> SheetNameSite;
            internal static CallSite<Action<CallSite, frmProcessAction, object, bool>> RefreshDescriptionSite;
            internal static CallSite<Func<CallSite, string, object, object>> RefreshConcatSite;
            internal static CallSite<Func<CallSite, object, object>> RefreshSheetNameSite;
        }

        #endregion
    }
}
