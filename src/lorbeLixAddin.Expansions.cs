/*
 * This partial of the add-in does two jobs: it records the expandable dimensions of a report's row
 * and column sections, and it sends a drill query for the current cell to a separate COM add-in.
 * AddRowExpansions and AddColumnExpansions turn each section cell whose action starts with
 * "Expand" into a ReportRangeExpansion and append it to the shared rangeExpansions list. Before
 * appending, they ask ResolveExpansionLevels for the entry's current and maximum level.
 * OnDrillAnywhereClick reads the fields controlTag and controlCaption as column and row section
 * indexes, and commandBarName and sheetLabel as strings; it does not set any of them itself.
 */
using System;
using System.Data;
using System.Security.Permissions;
using System.Windows.Forms;
using Helpers;
using Office = Microsoft.Office.Core;
using Excel = Microsoft.Office.Interop.Excel;

namespace pelroNix
{
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public sealed partial class lorbeLixAddin : Microsoft.Office.Tools.AddInBase
    {
        #region Private members

        #region Voyager Functions

        /// <summary>
        /// Adds one "erow" expansion for each "Expand" cell of the given row section, but only when
        /// controlCell falls inside the report body. For example, with captionRow 5, two report
        /// headings, one column header line and receivingRows 20, the accepted range is 9 through
        /// 23.
        /// </summary>
        private void AddRowExpansions(
            Int32 captionRow,
            Int32 receivingRows,
            Int32 controlCell,
            Int32 defaultColumn,
            dFReportDefinition rDef,
            Int32 sectionCounter
        )
        {
            //Find "Expand" cells in the row section
            if (sectionCounter == -1 || controlCell < captionRow + 1 + rDef.ReportHeadings.Count + rDef.ColumnHeaderLines || controlCell > captionRow + receivingRows - 2)
            {
                // Also leaves early when sectionCounter is -1, so no section is indexed with a
                // negative value.
                return;
            }
            ReportRangeExpansion wrkExp;
            for (int j = 0; j < rDef.RowSections[sectionCounter].Cells.Count; j++)
            {
                if (rDef.RowSections[sectionCounter].Cells[j].Action.StartsWith("Expand"))
                {
                    // Every matching cell adds its own entry, and nothing checks rangeExpansions
                    // for an entry with the same dimension. The cell's ToString text serves as the
                    // dimension name.
                    wrkExp = new ReportRangeExpansion
                    {
                        Type = "erow",
                        Index = sectionCounter,
                        Dimension = rDef.RowSections[sectionCounter].Cells[j].ToString(),
                        ExpandLevels = rDef.RowSections[sectionCounter].Cells[j].DrillExpandLevels
                    };
                    // No column section is passed, since only the "ecol" branch of
                    // ResolveExpansionLevels reads it.
                    ResolveExpansionLevels(
                        wrkExp.Type,
                        wrkExp.Dimension,
                        rDef.RowSections[sectionCounter],
                        null,
                        rDef.CurrentView,
                        out int wrkCurrLevel,
                        out int wrkMaxLevel
                    );
                    wrkExp.CurrentLevel = wrkCurrLevel;
                    wrkExp.MaxLevels = wrkMaxLevel;
                    rangeExpansions.Add(wrkExp);

                }
            }
        }

        /// <summary>
        /// Column counterpart of AddRowExpansions, with "ecol" entries indexed by the column
        /// section. The row section index is needed as well, because level lookup falls back to the
        /// row section's slicer. It returns early when either index is -1, or when defaultColumn
        /// lies outside captionRow + 1 + RowHeaderLines through captionRow + receivingRows - 2.
        /// </summary>
        private void AddColumnExpansions(
            Int32 captionRow,
            Int32 receivingRows,
            Int32 controlCell,
            Int32 defaultColumn,
            dFReportDefinition rDef,
            Int32 sectionCounter,
            Int32 columnSectionCounter
        )
        {
            //Find "Expand" columns in the column section
            if (columnSectionCounter == -1 || sectionCounter == -1 || defaultColumn < captionRow + 1 + rDef.RowHeaderLines || defaultColumn > captionRow + receivingRows - 2)
            {
                return;
            }
            ReportRangeExpansion wrkExp;

            for (int j = 0; j < rDef.ColumnSections[columnSectionCounter].Cells.Count; j++)
            {
                if (rDef.ColumnSections[columnSectionCounter].Cells[j].Action.StartsWith("Expand"))
                {
                    wrkExp = new ReportRangeExpansion
                    {
                        Type = "ecol",
                        Index = columnSectionCounter,
                        Dimension = rDef.ColumnSections[columnSectionCounter].Cells[j].ToString(),
                        ExpandLevels = rDef.ColumnSections[columnSectionCounter].Cells[j].DrillExpandLevels
                    };
                    ResolveExpansionLevels(
                        wrkExp.Type,
                        wrkExp.Dimension,
                        rDef.RowSections[sectionCounter],
                        rDef.ColumnSections[columnSectionCounter],
                        rDef.CurrentView,
                        out int wrkCurrLevel,
                        out int wrkMaxLevel
                    );
                    wrkExp.CurrentLevel = wrkCurrLevel;
                    wrkExp.MaxLevels = wrkMaxLevel;
                    rangeExpansions.Add(wrkExp);

                }
            }
        }

        /// <summary>
        /// Finds the first slicer that holds Dimension and whose first member is a real member
        /// rather than "&lt;Current View Member&gt;". The search runs through the column section
        /// (for "ecol" only), then the row section, then the report's current view, then the
        /// application's view. CurrentLevel comes from that member's LevelNumber. MaxLevels is the
        /// number of comma-separated names in HierarchyColumns, so "Year,Quarter,Month" gives 3.
        /// </summary>
        private void ResolveExpansionLevels(
            String ExpType,
            String Dimension,
            clsReportSection rSect,
            clsReportSection cSect,
            dFCurrentView rDefCV,
            out Int32 CurrentLevel,
            out Int32 MaxLevels
        )
        {
            //Get levels off expanded dimension in current expansion
            if (ExpType == "ecol")
            {
                // Only element [0] of the member list for the dimension is inspected at every
                // stage.
                if (cSect.dFCV.Slicer.ContainsKey(Dimension))
                {
                    if (cSect.dFCV.Slicer[Dimension][0].Label != "<Current View Member>")
                    {
                        CurrentLevel = cSect.dFCV.Slicer[Dimension][0].LevelNumber;
                        MaxLevels = Convert.ToInt32(cSect.dFCV.Slicer[Dimension][0].HierarchyColumns.Split(',').Length);
                        return;
                    }
                }
            }
            // The loop body never uses i, so the row section's slicer is checked only if the
            // section has at least one cell, and it gives the same result on every pass.
            for (int i = rSect.Cells.Count - 1; i >= 0; i--)
            {
                if (rSect.dFCV.Slicer.ContainsKey(Dimension))
                {
                    if (rSect.dFCV.Slicer[Dimension][0].Label != "<Current View Member>")
                    {
                        CurrentLevel = rSect.dFCV.Slicer[Dimension][0].LevelNumber;
                        MaxLevels = Convert.ToInt32(rSect.dFCV.Slicer[Dimension][0].HierarchyColumns.Split(',').Length);
                        return;
                    }
                }
            }
            if (rDefCV.Slicer.ContainsKey(Dimension))
            {
                if (rDefCV.Slicer[Dimension][0].Label != "<Current View Member>")
                {
                    CurrentLevel = rDefCV.Slicer[Dimension][0].LevelNumber;
                    MaxLevels = Convert.ToInt32(rDefCV.Slicer[Dimension][0].HierarchyColumns.Split(',').Length);
                    return;
                }
            }
            // At the application level the placeholder label is not checked, so the first member
            // is used as it stands.
            if (dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFCV.Slicer.ContainsKey(Dimension))
            {
                CurrentLevel = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFCV.Slicer[Dimension][0].LevelNumber;
                MaxLevels = Convert.ToInt32(dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFCV.Slicer[Dimension][0].HierarchyColumns.Split(',').Length);
                return;
            }
            // Both outputs are 0 when no slicer along the chain holds the dimension.
            CurrentLevel = 0;
            MaxLevels = 0;
        }
        #endregion

        #region DrillAnywhere Functions

        /// <summary>
        /// Sends the other add-in a key describing the clicked report cell, built from the section
        /// filter values and the member queries for the model dimensions. Both registered names are
        /// tried before giving up, and a loaded add-in with no Object counts as inactive.
        /// </summary>
        private void OnDrillAnywhereClick(Office.CommandBarButton Ctrl, ref Boolean CancelDefault)
        {
            Office.COMAddIn drillAddIn = FindAddIn("Praxinet.DrillAnywhere");
            if (drillAddIn == null)
            {
                drillAddIn = FindAddIn("DrillAnywhere");
            }
            if (drillAddIn == null)
            {
                MessageBox.Show("DrillAnywhere Add-in is not installed!", "zallaNor", MessageBoxButtons.OK);
                return;
            }
            if (drillAddIn.Object == null)
            {
                MessageBox.Show("DrillAnywhere Add-in is inactive!", "zallaNor", MessageBoxButtons.OK);
                return;
            }

            // The wait cursor is set only after both checks pass, so the early returns above leave
            // the cursor unchanged.
            AddinHost.Addin.Application.Cursor = Excel.XlMousePointer.xlWait;
            var rDef = dFGlobals.dFReportDefinition[dFGlobals.ActiveWorkbookName][dFGlobals.ActiveSheetReportRange];
            var wrkActiveCube = rDef.ReportModel;
            // The "<Current Model>" placeholder resolves to the cube currently selected in the
            // application.
            if (wrkActiveCube == "<Current Model>")
            {
                wrkActiveCube = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].SelectedCube;
            }
            // The dimension list starts from commandBarName; member queries are appended to it
            // below.
            var wrkSectionDimensions = commandBarName;
            DataTable wrkDPDimensions = dFGlobals.GetApplicationData("MODELDIMENSIONS", wrkActiveCube);

            // Slicers are merged in this order, from the column section through to the
            // application's view. Convert.ToInt32 throws if controlTag or controlCaption is not
            // numeric.
            var wrkView = new dFCurrentView();
            wrkView.MergeSlicer(rDef.ColumnSections[Convert.ToInt32(controlTag)].dFCV.Slicer);
            wrkView.MergeSlicer(rDef.RowSections[Convert.ToInt32(controlCaption)].dFCV.Slicer);
            wrkView.MergeSlicer(rDef.CurrentView.Slicer);
            wrkView.MergeSlicer(dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFCV.Slicer);
            var rowText = "";

            // Each row section cell with text, unless its filters apply only to expansion, adds a
            // dimension element whose value is the header string evaluated against the merged
            // slicer. The value passes through XMLValue; the label is inserted as it is.
            var wrkSection = rDef.RowSections[Convert.ToInt32(controlCaption)];
            for (int i = 0; i < wrkSection.Cells.Count; i++)
            {
                if (wrkSection.Cells[i].ToString() != string.Empty)
                {
                    if (wrkSection.Cells[i].ApplyFiltersTo != "Expansion")
                    {
                        rowText += "<dimension label=\"" + wrkSection.Cells[i].ToString() + "\">" +
                            dFGlobals.XMLValue(
                                dFReportCommon.HeaderStringEvaluate(
                                    dFGlobals.dFCurrentApplication,
                                    wrkActiveCube,
                                    wrkSection.Cells[i].ToString(),
                                    wrkView.Slicer,
                                    null,
                                    false
                                )
                            )
                            + "</dimension>";
                    }
                }
            }

            // The column section cells are appended to the same rowText in the same way, after the
            // row cells.
            wrkSection = rDef.ColumnSections[Convert.ToInt32(controlTag)];
            for (int i = 0; i < wrkSection.Cells.Count; i++)
            {
                if (wrkSection.Cells[i].ToString() != string.Empty)
                {
                    if (wrkSection.Cells[i].ApplyFiltersTo != "Expansion")
                    {
                        rowText += "<dimension label=\"" + wrkSection.Cells[i].ToString() + "\">" +
                            dFGlobals.XMLValue(
                                dFReportCommon.HeaderStringEvaluate(
                                    dFGlobals.dFCurrentApplication,
                                    wrkActiveCube,
                                    wrkSection.Cells[i].ToString(),
                                    wrkView.Slicer,
                                    null,
                                    false
                                )
                            )
                            + "</dimension>";
                    }
                }
            }

            // Dimensions of type TimeDataView or Measure are skipped. Any other dimension that has
            // no value in commandBarName gets its member query from BuildMemberQuery. Both parts
            // of that query are appended only when the first part is not empty.
            foreach (DataRow wrkCube in wrkDPDimensions.Rows)
            {
                var wrkDimType = wrkCube["DimensionType"].ToString();
                if (!
                    (
                        wrkDimType == "TimeDataView"
                        || wrkDimType == "Measure"
                    )
                )
                {
                    var wrkDimension = wrkCube["Dimension"].ToString();
                    if (dFCommonFunctions.ExtractTupleValue(commandBarName, wrkDimension) == string.Empty)
                    {
                        var wrkParentList = BuildMemberQuery(rDef, wrkDimension, wrkDimType);
                        if (wrkParentList[0] != string.Empty)
                        {
                            wrkSectionDimensions += wrkParentList[0];
                            wrkSectionDimensions += wrkParentList[1];
                        }
                    }
                }
            }

            // An empty key means no query is sent, but the cursor is still reset below.
            var rowTag = DrillRowTag.BuildKey(sheetLabel, wrkSectionDimensions, rowText);
            if (rowTag != string.Empty)
            {
                // Excel events are switched off while the drill query runs, so its sheet changes
                // don't fire this add-in's handlers. They are switched back on even if RunQuery throws.
                AddinHost.Addin.Application.EnableEvents = false;
                try
                {
                    drillAddIn.Object.RunQuery(rowTag);
                }
                finally
                {
                    AddinHost.Addin.Application.EnableEvents = true;
                }
            }
            // Restores the normal cursor after the drill query.
            AddinHost.Addin.Application.Cursor = Excel.XlMousePointer.xlDefault;
        }

        /// <summary>
        /// Runs the report export job under the "extractdata" mode, showing the wait cursor while
        /// it runs.
        /// </summary>
        private void OnExtractDataClick(Office.CommandBarButton Ctrl, ref Boolean CancelDefault)
        {
            AddinHost.Addin.Application.Cursor = Excel.XlMousePointer.xlWait;
            ExportReportJob("extractdata");
            AddinHost.Addin.Application.Cursor = Excel.XlMousePointer.xlDefault;
        }
        #endregion

        #endregion
    }
}
