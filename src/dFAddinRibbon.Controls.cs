/*
 * Declares the fields that hold every control of the add-in's ribbon tab: the tab, five groups,
 * two vertical boxes, split buttons, menus, drop-downs and buttons. The fields are internal, so
 * other code in the same assembly can read them and change labels, visibility, enabled state or
 * menu items after the controls are built.
 */
namespace pelroNix
{
    using Microsoft.Office.Tools.Ribbon;

    // The pelroNix tab's controls, created in InitializeRibbonControls (dFAddinRibbon.InitializeControls.cs).
    public partial class dFAddinRibbon
    {
        internal Microsoft.Office.Tools.Ribbon.RibbonTab tabpelroNixMain;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup rgpConnection;
        /// <summary>
        /// rddCatalog and rddCube start with no items, so their lists must be filled at run time
        /// before either can offer a choice.
        /// </summary>
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown rddCatalog;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown rddCube;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup rgpReporting;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup rgpDataManager;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup rgpCurrentView;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup rgpAbout;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton rbtConnect;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton rbtAbout;
        internal Microsoft.Office.Tools.Ribbon.RibbonBox boxReport;
        /// <summary>
        /// Each of the four split buttons pairs a clickable main part with a drop-down list of
        /// items, and each item has its own field.
        /// </summary>
        internal Microsoft.Office.Tools.Ribbon.RibbonSplitButton rbtSharedLibrary;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton rbtOpenLibrary;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton rbtImportReport;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton rbtPublishBook;
        internal Microsoft.Office.Tools.Ribbon.RibbonSplitButton rbtReportDesigner;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton rbtDesignReport;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton rbtCopyReport;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton rbtCreateGridRange;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton rbtCreateGridRangeView;
        internal Microsoft.Office.Tools.Ribbon.RibbonSplitButton rbtUserPreferences;
        internal Microsoft.Office.Tools.Ribbon.RibbonMenu rbmCurrentView;
        /// <summary>
        /// rbmCVSelect, rbmCVSave and rbmCVDelete are Dynamic menus. They are the only controls
        /// here whose items can be replaced at run time.
        /// </summary>
        internal Microsoft.Office.Tools.Ribbon.RibbonMenu rbmCVSelect;
        internal Microsoft.Office.Tools.Ribbon.RibbonMenu rbmCVSave;
        internal Microsoft.Office.Tools.Ribbon.RibbonMenu rbmCVDelete;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton rbtTeams;
        internal Microsoft.Office.Tools.Ribbon.RibbonBox boxData;
        internal Microsoft.Office.Tools.Ribbon.RibbonSplitButton rbtSendData;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton rbtSendDataWS;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton rbtSendDataWB;
        /// <summary>
        /// This button shows the caption "Check Status"; the count-bearing caption belongs to
        /// rbtWorkflowMonitor on the next line.
        /// </summary>
        internal Microsoft.Office.Tools.Ribbon.RibbonButton rbtRuleActivityMonitor;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton rbtWorkflowMonitor;
        internal Microsoft.Office.Tools.Ribbon.RibbonSplitButton rbtRefresh;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton rbtRefreshWS;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton rbtRefreshWB;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton rbtReloadApplication;
        /// <summary>
        /// rbmDataManager is a plain menu: it has no main part to click, only its four items below.
        /// </summary>
        internal Microsoft.Office.Tools.Ribbon.RibbonMenu rbmDataManager;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton rbtClearData;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton rbtLoadData;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton rbtExtractData;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton rbtRunBusinessRule;
        /// <summary>
        /// rbtDim_1 to rbtDim_21 are fixed slots, and slot n is the nth button in the Current View
        /// group.
        /// </summary>
        internal Microsoft.Office.Tools.Ribbon.RibbonButton rbtDim_1;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton rbtDim_2;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton rbtDim_3;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton rbtDim_4;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton rbtDim_5;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton rbtDim_6;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton rbtDim_7;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton rbtDim_8;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton rbtDim_9;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton rbtDim_10;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton rbtDim_11;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton rbtDim_12;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton rbtDim_13;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton rbtDim_14;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton rbtDim_15;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton rbtDim_16;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton rbtDim_17;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton rbtDim_18;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton rbtDim_19;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton rbtDim_20;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton rbtDim_21;
        /// <summary>
        /// btnChatBot is the only control in the About group.
        /// </summary>
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnChatBot;

        // Polls the job activity (CheckStatus) until no request is pending.
        private System.Timers.Timer UpdateTimer;
    }
}
