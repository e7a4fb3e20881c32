using System;
using System.Collections.Generic;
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
            this.Dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            Helpers.AddinHost.Addin = this;
            SubscribeStartupEvents();
        }

        protected override Microsoft.Office.Tools.Ribbon.IRibbonExtension[] CreateRibbonObjects()
        {
            return new Microsoft.Office.Tools.Ribbon.IRibbonExtension[] { new dFAddinRibbon() };
        }

        private Office.CommandBars GetCommandBars() => this.Application.CommandBars;

        private void lorbeLix_Startup(object sender, EventArgs e)
        {
            this.Application.WorkbookOpen += OnWorkbookOpen;
            this.Application.WorkbookBeforeClose += OnWorkbookBeforeClose;
            this.Application.WorkbookBeforeClose += OnLastWorkbookClosed;
            this.Application.WorkbookBeforeSave += OnWorkbookBeforeSave;
            this.Application.WorkbookAfterSave += OnWorkbookAfterSave;
            this.Application.SheetFollowHyperlink += OnAddSuppressedClicked;
            this.Application.SheetBeforeRightClick += OnSheetBeforeRightClick;
        }

        private void OnLastWorkbookClosed(Excel.Workbook Wb, ref bool Cancel) => OnLastWorkbookClosed(Wb);
    }
}
