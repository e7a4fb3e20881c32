using System;
using System.Collections.Generic;
using System.Linq;
using Excel = Microsoft.Office.Interop.Excel;
using Office = Microsoft.Office.Core;

namespace pelroNix
{
    /// <summary>
    /// The part that the VSTO designer generates for an add-in: the host's Application, the
    /// initialisation the loader calls, the ribbons it asks for, and the fields the other parts share.
    /// </summary>
    public sealed partial class lorbeLixAddin
    {
        internal Excel.Application Application;

        internal clsAddinActions AddinActions { get; } = new clsAddinActions();

        // Context of the last right-clicked report cell, read by the Cell menu handlers.
        private List<ReportRangeExpansion> rangeExpansions;
        private string sheetLabel;
        private string commandBarName;
        private string controlCaption;
        private string controlTag;
        private object missingArgument;

        // Name of the workbook at its last save, so the after-save handler can see a rename.
        private string rangeLabel;
        private bool bRemoveOldReportDefinitions;
        private object comAddInAutomationService;

        // Tags of Cell menu items that older versions added and start-up removes.
        private const string cloneUpLabel = "dFCloneUp";
        private const string cloneDownLabel = "dFCloneDown";
        private const string pullUpLabel = "dFPullUp";
        private const string pushDownLabel = "dFPushDown";
        private const string clearCashFormulaeLabel = "dFClearCashFormulae";

        protected override void Initialize()
        {
            base.Initialize();
            this.Application = this.GetHostItem<Excel.Application>(typeof(Excel.Application), "Application");
            this.Dispatcher = new AddinDispatcher();
            Helpers.AddinHost.Addin = this;
            SubscribeStartupEvents();
        }

        protected override Microsoft.Office.Tools.Ribbon.IRibbonExtension[] CreateRibbonObjects()
        {
            return new Microsoft.Office.Tools.Ribbon.IRibbonExtension[] { new dFAddinRibbon() };
        }

        /// <summary>Opens a dialog where the user clicked.</summary>
        internal void SetPopupLocation(System.Windows.Forms.Form form)
        {
            form.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            form.Location = System.Windows.Forms.Cursor.Position;
        }

        /// <summary>
        /// Reloads the member tables of the current application's dimensions after start-up has
        /// finished, so the cached members are current; not awaited by the caller.
        /// </summary>
        private async System.Threading.Tasks.Task UpdateDagCacheAsync(dFGlobals.ACTIVE_USER_OPTION_KEY option)
        {
            await System.Threading.Tasks.Task.Yield();
            if (!dFGlobals.dFApplications.ContainsKey(dFGlobals.dFCurrentApplication)) { return; }
            foreach (string dimension in dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo.Keys.ToList())
            {
                dFGlobals.GetApplicationData("DIMENSIONMEMBERS", dimension);
            }
        }

        private Office.CommandBars GetCommandBars() => this.Application.CommandBars;

        private void lorbeLix_Startup(object sender, EventArgs e)
        {
            this.Application.WorkbookOpen += OnWorkbookOpen;
            // Another workbook made active is taken up as an opened one: its name, its parts and its sheet's report.
            this.Application.WorkbookActivate += OnWorkbookOpen;
            this.Application.WorkbookBeforeClose += OnWorkbookBeforeClose;
            this.Application.WorkbookBeforeClose += OnLastWorkbookClosed;
            this.Application.WorkbookBeforeSave += OnWorkbookBeforeSave;
            this.Application.WorkbookAfterSave += OnWorkbookAfterSave;
            this.Application.SheetFollowHyperlink += OnAddSuppressedClicked;
            this.Application.SheetBeforeRightClick += OnSheetBeforeRightClick;
            // An activated sheet's report range is looked up (RefreshReports and ClearWBReports
            // activate each sheet for that).
            this.Application.SheetActivate += Sh => this.AddinActions.ActiveSheetSettings();
        }

        private void OnLastWorkbookClosed(Excel.Workbook Wb, ref bool Cancel) => OnLastWorkbookClosed(Wb);

        // Cell menu entries added for the last right-click; deleted again before the next one.
        private readonly List<Office.CommandBarControl> cellMenuItems = new List<Office.CommandBarControl>();

        /// <summary>
        /// Fills the Cell menu for a right-clicked cell: rollback on an audit sheet, extract and
        /// drill-down on a grid range, drill and investigate entries on a report, with the tags the
        /// handlers parse.
        /// </summary>
        private void OnSheetBeforeRightClick(object Sh, Excel.Range Target, ref bool Cancel)
        {
            foreach (Office.CommandBarControl item in cellMenuItems) { item.Delete(); }
            cellMenuItems.Clear();
            rangeExpansions.Clear();
            commandBarName = controlCaption = controlTag = sheetLabel = "";
            if (!dFGlobals.dFConnection.isConnected || dFGlobals.dFCurrentApplication == "") { return; }
            Excel.Worksheet sheet = (Excel.Worksheet)Sh;

            if (ValidateDimensionSheet(Target) && commandBarName != "")
            {
                AddCellMenuButton(GetCellCommandBar().Controls, "Rollback Selected Cells", "", RollbackSelectedCells);
                return;
            }

            Dictionary<string, string> gridRanges = FindAllNamedRangesLike("ZALLANOR_G", "WS");
            if (gridRanges.Count > 0)
            {
                Office.CommandBarPopup drillMenu = AddCellMenuPopup("Drill Down");
                Office.CommandBarPopup securityMenu = AddCellMenuPopup("Security");
                ApplyCellFormula(sheet, gridRanges, Target, drillMenu, securityMenu);
                foreach (Office.CommandBarPopup popup in new[] { drillMenu, securityMenu })
                {
                    if (popup.Controls.Count == 0) { popup.Delete(); cellMenuItems.Remove(popup); }
                }
                if (commandBarName != "") { AddCellMenuButton(GetCellCommandBar().Controls, "Extract Data", "", OnExtractDataClick); }
            }

            if (!dFGlobals.dFReportDefinition.ContainsKey(dFGlobals.ActiveWorkbookName)) { return; }
            foreach (dFReportDefinition report in dFGlobals.dFReportDefinition[dFGlobals.ActiveWorkbookName].Values)
            {
                Excel.Name reportName = FindNamedRange(report.RangeName, "WS");
                if (reportName == null || Application.Intersect(Target, reportName.RefersToRange) == null) { continue; }
                Excel.Range reportRange = reportName.RefersToRange;
                dFGlobals.ActiveSheetReportRange = report.RangeName;
                LoadTupleCell(reportRange.Cells[1, 1], Target, report);
                if (controlCaption == "") { return; }
                int rowSection = Convert.ToInt32(controlCaption), columnSection = Convert.ToInt32(controlTag);
                dFGlobals.SelectedRangeRowNumber = rowSection;
                dFGlobals.SelectedRangeColNumber = columnSection;

                // Every Expand cell of the report, row sections first, so the entry numbers agree
                // with the drill options dialog.
                for (int i = 0; i < report.RowSections.Count; i++) { AddRowExpansions(reportRange.Row, reportRange.Rows.Count, Target.Row, Target.Column, report, i); }
                for (int i = 0; i < report.ColumnSections.Count; i++) { AddColumnExpansions(reportRange.Column, reportRange.Columns.Count, Target.Row, Target.Column, report, rowSection, i); }
                for (int i = 0; i < rangeExpansions.Count; i++)
                {
                    ReportRangeExpansion expansion = rangeExpansions[i];
                    if (expansion.Index != (expansion.Type == "erow" ? rowSection : columnSection)) { continue; }
                    string tag = "~" + expansion.Dimension + "~" + expansion.Dimension + "~" + i + "~" + expansion.ExpandLevels;
                    AddCellMenuButton(GetCellCommandBar().Controls, "Drill Up " + expansion.Dimension, expansion.Type + "~U" + tag, HandleExpandClick);
                    AddCellMenuButton(GetCellCommandBar().Controls, "Drill Down " + expansion.Dimension, expansion.Type + "~D" + tag, HandleExpandClick);
                }
                if (rangeExpansions.Count > 0) { AddCellMenuButton(GetCellCommandBar().Controls, "Drill Options...", "", ShowDrillOptions); }
                AddCellMenuButton(GetCellCommandBar().Controls, "Investigate...", "", ShowInvestigate);
                Office.CommandBarButton drillAnywhere = AddCellMenuButton(GetCellCommandBar().Controls, "DrillAnywhere", "", OnDrillAnywhereClick);
                drillAnywhere.Enabled = false;
                UpdateDrillAnywhereButton(drillAnywhere, Target, reportRange, report, rowSection, columnSection);
                AddCellMenuButton(GetCellCommandBar().Controls, "Teams Message...", "", ShowTeamsMessage);
                return;
            }
        }

        /// <summary>
        /// For a member in a grid range's row or column headers, adds a Drill Down entry that
        /// inserts the member's children (InsertDimensionRows reads the tag:
        /// range~dimension~hierarchy~R|C~member~address~first header row~first header column~level).
        /// </summary>
        private void BuildDrillDownLinks(Excel.Range cell, Office.CommandBarPopup drillMenu, Office.CommandBarPopup securityMenu, Excel.Range gridRange,
            string gridName, int dataRow, int dataColumn, System.Collections.Specialized.OrderedDictionary rowMembers, System.Collections.Specialized.OrderedDictionary columnMembers)
        {
            int row = cell.Row - gridRange.Row + 1, column = cell.Column - gridRange.Column + 1;
            string member = Convert.ToString(cell.Cells[1, 1].Value2 ?? "").Trim();
            string[] dimension;
            string axis;
            if (row >= dataRow && column <= rowMembers.Count) { dimension = (string[])rowMembers[column - 1]; axis = "R"; }
            else if (column >= dataColumn && row >= 2 && row - 2 < columnMembers.Count) { dimension = (string[])columnMembers[row - 2]; axis = "C"; }
            else { return; }
            if (member == "") { return; }
            string tag = string.Join("~", gridName, dimension[0], dimension.Length > 1 ? dimension[1] : "", axis, member,
                cell.get_Address(true, true, Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing), row, column, axis == "R" ? column : row - 1);
            AddCellMenuButton(drillMenu.Controls, member + " (" + dimension[0] + ")", tag, InsertDimensionRows);
        }

        private Office.CommandBarButton AddCellMenuButton(Office.CommandBarControls controls, string caption, string tag, Office._CommandBarButtonEvents_ClickEventHandler handler)
        {
            Office.CommandBarButton button = (Office.CommandBarButton)controls.Add(Office.MsoControlType.msoControlButton, Type.Missing, Type.Missing, Type.Missing, true);
            button.Caption = caption;
            button.Tag = tag;
            button.Click += handler;
            if (controls == GetCellCommandBar().Controls) { button.BeginGroup = cellMenuItems.Count == 0; cellMenuItems.Add(button); }
            return button;
        }

        private Office.CommandBarPopup AddCellMenuPopup(string caption)
        {
            Office.CommandBarPopup popup = (Office.CommandBarPopup)GetCellCommandBar().Controls.Add(Office.MsoControlType.msoControlPopup, Type.Missing, Type.Missing, Type.Missing, true);
            popup.Caption = caption;
            popup.BeginGroup = cellMenuItems.Count == 0;
            cellMenuItems.Add(popup);
            return popup;
        }
    }

    /// <summary>
    /// Runs actions on the add-in's UI thread (the thread that created it) and waits for them.
    /// It stands where WPF's Dispatcher stood: under Mono its Invoke throws or never returns.
    /// </summary>
    public sealed class AddinDispatcher
    {
        private readonly System.Windows.Forms.Control marshal = new System.Windows.Forms.Control();

        public AddinDispatcher() { IntPtr handle = marshal.Handle; }

        public void Invoke(Action action)
        {
            if (marshal.InvokeRequired) { marshal.Invoke(action); } else { action(); }
        }
    }
}
