/*
 * Builds the add-in's single Excel ribbon tab in code and connects each control to the handler
 * that reacts to it. First every control is created through the ribbon Factory. Then layout is
 * suspended on the tab, the five groups, the two boxes and the ribbon itself. Next each container
 * gets its children through Items.Add, and each control gets its image, label, visibility and
 * event handler. Finally the tab is added to the ribbon, the Load handler is attached, and layout
 * is resumed on the same containers.
 */
namespace pelroNix
{
    public partial class dFAddinRibbon : global::Microsoft.Office.Tools.Ribbon.RibbonBase
    {
        /// <summary>
        /// Builds the whole ribbon tree in code: creates every control, attaches each to its parent
        /// group, box, split button or menu, sets its look, and wires its Click or SelectionChanged
        /// handler. Only the connection group starts visible; everything that needs a live
        /// connection starts hidden.
        /// </summary>
        private void InitializeRibbonControls()
        {
            // The ribbon's resource file is not shipped, so the GetObject calls below get blank
            // placeholder images ("rbtDim_2.Image" and so on).
            global::System.ComponentModel.ComponentResourceManager resources = new Properties.Resources.BlankFormResources();
            // Every control must be created through the ribbon Factory before any property is set
            // or any Items.Add call is made. The rest of this method assumes none of these fields
            // are null.
            this.tabpelroNixMain = this.Factory.CreateRibbonTab();
            // The five groups are created here, but which group a control lands in is decided
            // later by Items.Add, not by the order of these calls.
            this.rgpConnection = this.Factory.CreateRibbonGroup();
            this.rddCatalog = this.Factory.CreateRibbonDropDown();
            this.rddCube = this.Factory.CreateRibbonDropDown();
            this.rgpReporting = this.Factory.CreateRibbonGroup();
            this.rgpDataManager = this.Factory.CreateRibbonGroup();
            this.rgpCurrentView = this.Factory.CreateRibbonGroup();
            this.rgpAbout = this.Factory.CreateRibbonGroup();
            // Plain buttons all come from CreateRibbonButton, whether they end up in a group, a
            // box, a split button's list or a menu. Only the parent's Items.Add decides where each
            // one appears.
            this.rbtConnect = this.Factory.CreateRibbonButton();
            this.rbtAbout = this.Factory.CreateRibbonButton();
            this.boxReport = this.Factory.CreateRibbonBox();
            // Split buttons are created empty. Their list items are created as separate buttons
            // and joined to them later through Items.Add.
            this.rbtSharedLibrary = this.Factory.CreateRibbonSplitButton();
            this.rbtOpenLibrary = this.Factory.CreateRibbonButton();
            this.rbtImportReport = this.Factory.CreateRibbonButton();
            this.rbtPublishBook = this.Factory.CreateRibbonButton();
            this.rbtReportDesigner = this.Factory.CreateRibbonSplitButton();
            this.rbtDesignReport = this.Factory.CreateRibbonButton();
            this.rbtCopyReport = this.Factory.CreateRibbonButton();
            this.rbtCreateGridRange = this.Factory.CreateRibbonButton();
            this.rbtCreateGridRangeView = this.Factory.CreateRibbonButton();
            this.rbtUserPreferences = this.Factory.CreateRibbonSplitButton();
            // Menus are created the same way. rbmCVSelect, rbmCVSave and rbmCVDelete become
            // submenus of rbmCurrentView once they are added to its Items.
            this.rbmCurrentView = this.Factory.CreateRibbonMenu();
            this.rbmCVSelect = this.Factory.CreateRibbonMenu();
            this.rbmCVSave = this.Factory.CreateRibbonMenu();
            this.rbmCVDelete = this.Factory.CreateRibbonMenu();
            this.rbtTeams = this.Factory.CreateRibbonButton();
            // The second vertical box. boxReport and boxData together form the left part of the
            // Reporting group.
            this.boxData = this.Factory.CreateRibbonBox();
            this.rbtSendData = this.Factory.CreateRibbonSplitButton();
            this.rbtSendDataWS = this.Factory.CreateRibbonButton();
            this.rbtSendDataWB = this.Factory.CreateRibbonButton();
            this.rbtRuleActivityMonitor = this.Factory.CreateRibbonButton();
            this.rbtWorkflowMonitor = this.Factory.CreateRibbonButton();
            this.rbtRefresh = this.Factory.CreateRibbonSplitButton();
            this.rbtRefreshWS = this.Factory.CreateRibbonButton();
            this.rbtRefreshWB = this.Factory.CreateRibbonButton();
            this.rbtReloadApplication = this.Factory.CreateRibbonButton();
            this.rbmDataManager = this.Factory.CreateRibbonMenu();
            this.rbtClearData = this.Factory.CreateRibbonButton();
            this.rbtLoadData = this.Factory.CreateRibbonButton();
            this.rbtExtractData = this.Factory.CreateRibbonButton();
            this.rbtRunBusinessRule = this.Factory.CreateRibbonButton();
            // Twenty-one dimension buttons are created up front as fixed slots, because ribbon
            // groups cannot gain controls at run time. A current view with more than twenty-one
            // dimensions has no slot left for the extra ones.
            this.rbtDim_1 = this.Factory.CreateRibbonButton();
            this.rbtDim_2 = this.Factory.CreateRibbonButton();
            this.rbtDim_3 = this.Factory.CreateRibbonButton();
            this.rbtDim_4 = this.Factory.CreateRibbonButton();
            this.rbtDim_5 = this.Factory.CreateRibbonButton();
            this.rbtDim_6 = this.Factory.CreateRibbonButton();
            this.rbtDim_7 = this.Factory.CreateRibbonButton();
            this.rbtDim_8 = this.Factory.CreateRibbonButton();
            this.rbtDim_9 = this.Factory.CreateRibbonButton();
            this.rbtDim_10 = this.Factory.CreateRibbonButton();
            this.rbtDim_11 = this.Factory.CreateRibbonButton();
            this.rbtDim_12 = this.Factory.CreateRibbonButton();
            this.rbtDim_13 = this.Factory.CreateRibbonButton();
            this.rbtDim_14 = this.Factory.CreateRibbonButton();
            this.rbtDim_15 = this.Factory.CreateRibbonButton();
            this.rbtDim_16 = this.Factory.CreateRibbonButton();
            this.rbtDim_17 = this.Factory.CreateRibbonButton();
            this.rbtDim_18 = this.Factory.CreateRibbonButton();
            this.rbtDim_19 = this.Factory.CreateRibbonButton();
            this.rbtDim_20 = this.Factory.CreateRibbonButton();
            this.rbtDim_21 = this.Factory.CreateRibbonButton();
            // The chat button is the last control created, and it is the only one whose parent is
            // the About group.
            this.btnChatBot = this.Factory.CreateRibbonButton();
            // Layout is suspended on every container before children are added, and resumed in the
            // closing block. Each container added here needs a matching ResumeLayout there, or its
            // layout stays suspended.
            this.tabpelroNixMain.SuspendLayout();
            this.rgpConnection.SuspendLayout();
            this.rgpReporting.SuspendLayout();
            this.rgpDataManager.SuspendLayout();
            // Current View is suspended like the other groups because all twenty-one slot buttons
            // are added to it below.
            this.rgpCurrentView.SuspendLayout();
            this.rgpAbout.SuspendLayout();
            this.boxReport.SuspendLayout();
            this.boxData.SuspendLayout();
            // The ribbon itself is suspended last, after the tab, five groups and two boxes. That
            // makes nine SuspendLayout calls in all, each matched by one ResumeLayout at the end
            // of the method.
            this.SuspendLayout();
            // 
            // tabpelroNixMain
            // 
            this.tabpelroNixMain.Groups.Add(this.rgpConnection);
            // Groups appear on the tab in the order they are added: Connection, Reporting, Data
            // Manager, Current View, About.
            this.tabpelroNixMain.Groups.Add(this.rgpReporting);
            this.tabpelroNixMain.Groups.Add(this.rgpDataManager);
            this.tabpelroNixMain.Groups.Add(this.rgpCurrentView);
            this.tabpelroNixMain.Groups.Add(this.rgpAbout);
            // Label is the caption the user sees on the tab; Name is the identifier set for the
            // control and does not depend on the caption.
            this.tabpelroNixMain.Label = "pelroNix";
            this.tabpelroNixMain.Name = "tabpelroNixMain";
            // 
            // rgpConnection
            // 
            this.rgpConnection.Items.Add(this.rbtConnect);
            // Items appear in the order they are added: Connect, the catalog drop-down, the cube
            // drop-down, and About last.
            this.rgpConnection.Items.Add(this.rddCatalog);
            this.rgpConnection.Items.Add(this.rddCube);
            this.rgpConnection.Items.Add(this.rbtAbout);
            // The leading and trailing spaces in this label are kept as written. Trimming them
            // changes the rendered width of the group caption.
            this.rgpConnection.Label = " Connection ";
            this.rgpConnection.Name = "rgpConnection";
            // 
            // rddCatalog
            // 
            this.rddCatalog.Image = global::Helpers.ConnectImageProvider.GetImage();
            this.rddCatalog.Label = "A";
            this.rddCatalog.Name = "rddCatalog";
            this.rddCatalog.ShowImage = true;
            // With ShowLabel false, the one-letter label "A" is not drawn next to the drop-down,
            // so only its image marks it on the ribbon.
            this.rddCatalog.ShowLabel = false;
            // SuperTip is the longer body text of the hover tooltip. Both drop-downs carry the
            // same string.
            this.rddCatalog.SuperTip = "XXXXXXXXXXXXXXXXXXXXXXXXX";
            // Both drop-downs start hidden, so a catalog or cube can only be picked after they are
            // made visible at run time.
            this.rddCatalog.Visible = false;
            // Changing the catalog runs the same RibbonLoad handler rather than a handler of its
            // own. Any change to RibbonLoad therefore also changes what a catalog switch does.
            this.rddCatalog.SelectionChanged += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.RibbonLoad);
            // 
            // rddCube
            // 
            this.rddCube.Image = global::Helpers.SecondImageProvider.GetImage();
            // The cube drop-down repeats the catalog drop-down's setup: a 16x16 image, a
            // one-letter label hidden by ShowLabel, the same SuperTip, and no items until run
            // time.
            this.rddCube.Label = "C";
            this.rddCube.Name = "rddCube";
            this.rddCube.ShowImage = true;
            this.rddCube.ShowLabel = false;
            this.rddCube.SuperTip = "XXXXXXXXXXXXXXXXXXXXXXXXX";
            this.rddCube.Visible = false;
            // The cube drop-down has its own handler, separate from the catalog drop-down.
            this.rddCube.SelectionChanged += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.OnCubeSelectionChanged);
            // 
            // rgpReporting
            // 
            this.rgpReporting.Items.Add(this.boxReport);
            this.rgpReporting.Items.Add(this.boxData);
            this.rgpReporting.Items.Add(this.rbtRefresh);
            this.rgpReporting.Label = "Reporting";
            this.rgpReporting.Name = "rgpReporting";
            // Reporting, Data Manager, Current View and the About group all start with Visible =
            // false. Until code elsewhere sets Visible = true, their buttons cannot be clicked,
            // even though their handlers are wired here.
            this.rgpReporting.Visible = false;
            // 
            // rgpDataManager
            // 
            this.rgpDataManager.Items.Add(this.rbmDataManager);
            // This group has no Label set, so it shows no caption under its single large menu.
            this.rgpDataManager.Name = "rgpDataManager";
            // Data Manager is hidden like Reporting. Its only content is the large rbmDataManager
            // menu added above.
            this.rgpDataManager.Visible = false;
            // 
            // rgpCurrentView
            // 
            this.rgpCurrentView.Items.Add(this.rbtDim_1);
            this.rgpCurrentView.Items.Add(this.rbtDim_2);
            this.rgpCurrentView.Items.Add(this.rbtDim_3);
            this.rgpCurrentView.Items.Add(this.rbtDim_4);
            this.rgpCurrentView.Items.Add(this.rbtDim_5);
            this.rgpCurrentView.Items.Add(this.rbtDim_6);
            this.rgpCurrentView.Items.Add(this.rbtDim_7);
            this.rgpCurrentView.Items.Add(this.rbtDim_8);
            this.rgpCurrentView.Items.Add(this.rbtDim_9);
            this.rgpCurrentView.Items.Add(this.rbtDim_10);
            this.rgpCurrentView.Items.Add(this.rbtDim_11);
            this.rgpCurrentView.Items.Add(this.rbtDim_12);
            this.rgpCurrentView.Items.Add(this.rbtDim_13);
            this.rgpCurrentView.Items.Add(this.rbtDim_14);
            this.rgpCurrentView.Items.Add(this.rbtDim_15);
            this.rgpCurrentView.Items.Add(this.rbtDim_16);
            this.rgpCurrentView.Items.Add(this.rbtDim_17);
            this.rgpCurrentView.Items.Add(this.rbtDim_18);
            this.rgpCurrentView.Items.Add(this.rbtDim_19);
            this.rgpCurrentView.Items.Add(this.rbtDim_20);
            this.rgpCurrentView.Items.Add(this.rbtDim_21);
            this.rgpCurrentView.Label = "Current View";
            this.rgpCurrentView.Name = "rgpCurrentView";
            // While this group is hidden, even a slot that has been made visible stays out of
            // sight until the group itself is shown.
            this.rgpCurrentView.Visible = false;
            // 
            // rgpAbout
            // 
            this.rgpAbout.Items.Add(this.btnChatBot);
            // The About group holds only the chat button. The About button sits in the Connection
            // group instead, so it stays reachable while the other groups are hidden.
            this.rgpAbout.Name = "rgpAbout";
            // rgpAbout holds only btnChatBot and starts hidden, so the chat button cannot be
            // reached until this group is made visible.
            this.rgpAbout.Visible = false;
            // 
            // rbtConnect
            // 
            this.rbtConnect.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.rbtConnect.Image = global::Helpers.LargeConnectImageProvider.GetImage();
            this.rbtConnect.Label = "Connect";
            this.rbtConnect.Name = "rbtConnect";
            this.rbtConnect.ShowImage = true;
            // Connect is the only large control that is visible from the start, so it is the entry
            // point for the user.
            this.rbtConnect.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.OnConnectToggleClick);
            // 
            // rbtAbout
            // 
            this.rbtAbout.Image = global::Helpers.AboutImage.GetImage();
            this.rbtAbout.Label = "About";
            this.rbtAbout.Name = "rbtAbout";
            this.rbtAbout.ShowImage = true;
            // About keeps the default small size and a 16x16 image, and its click goes to
            // ShowAboutClick.
            this.rbtAbout.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ShowAboutClick);
            // 
            // boxReport
            // 
            this.boxReport.BoxStyle = Microsoft.Office.Tools.Ribbon.RibbonBoxStyle.Vertical;
            this.boxReport.Items.Add(this.rbtSharedLibrary);
            this.boxReport.Items.Add(this.rbtReportDesigner);
            this.boxReport.Items.Add(this.rbtUserPreferences);
            this.boxReport.Name = "boxReport";
            // 
            // rbtSharedLibrary
            // 
            this.rbtSharedLibrary.Image = global::Helpers.SharedLibraryImage.GetImage();
            // The drop-down lists Open Report, Import Report and Publish Book, in that order.
            this.rbtSharedLibrary.Items.Add(this.rbtOpenLibrary);
            this.rbtSharedLibrary.Items.Add(this.rbtImportReport);
            this.rbtSharedLibrary.Items.Add(this.rbtPublishBook);
            this.rbtSharedLibrary.Label = "Report Library";
            this.rbtSharedLibrary.Name = "rbtSharedLibrary";
            // Clicking the main part of Report Library goes to OnRibbonButtonClick; Open Report,
            // in its menu, opens the library through OnRibbonToggleClick.
            this.rbtSharedLibrary.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.OnRibbonButtonClick);
            // 
            // rbtOpenLibrary
            // 
            this.rbtOpenLibrary.Image = global::Helpers.OpenReportImageProvider.GetImage();
            this.rbtOpenLibrary.Label = "Open Report";
            this.rbtOpenLibrary.Name = "rbtOpenLibrary";
            this.rbtOpenLibrary.ShowImage = true;
            this.rbtOpenLibrary.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.OnRibbonToggleClick);
            // 
            // rbtImportReport
            // 
            this.rbtImportReport.Image = global::Helpers.ImportImage.GetImage();
            this.rbtImportReport.Label = "Import Report";
            this.rbtImportReport.Name = "rbtImportReport";
            this.rbtImportReport.ShowImage = true;
            // Import Report opens through OpenImportReport. No other control in this method uses
            // that handler.
            this.rbtImportReport.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.OpenImportReport);
            // 
            // rbtPublishBook
            // 
            this.rbtPublishBook.Image = global::Helpers.PublishImageProvider.GetImage();
            this.rbtPublishBook.Label = "Publish Book";
            this.rbtPublishBook.Name = "rbtPublishBook";
            this.rbtPublishBook.ShowImage = true;
            // Publish Book is handled by OnPublishClick, a handler no other control here shares.
            this.rbtPublishBook.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.OnPublishClick);
            // 
            // rbtReportDesigner
            // 
            this.rbtReportDesigner.Image = global::Helpers.WorksheetImage.GetImage();
            // Report Designer's list holds Design Report, Copy Report, Create Grid Range and
            // Create Grid Range View, in that order.
            this.rbtReportDesigner.Items.Add(this.rbtDesignReport);
            this.rbtReportDesigner.Items.Add(this.rbtCopyReport);
            this.rbtReportDesigner.Items.Add(this.rbtCreateGridRange);
            this.rbtReportDesigner.Items.Add(this.rbtCreateGridRangeView);
            this.rbtReportDesigner.Label = "Report Designer";
            this.rbtReportDesigner.Name = "rbtReportDesigner";
            // The main part of Report Designer and the Design Report item share
            // OpenReportDesigner, so both do the same thing.
            this.rbtReportDesigner.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.OpenReportDesigner);
            // 
            // rbtDesignReport
            // 
            this.rbtDesignReport.Image = global::Helpers.WorksheetImage.GetImage();
            this.rbtDesignReport.Label = "Design Report";
            this.rbtDesignReport.Name = "rbtDesignReport";
            this.rbtDesignReport.ShowImage = true;
            this.rbtDesignReport.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.OpenReportDesigner);
            // 
            // rbtCopyReport
            // 
            this.rbtCopyReport.Image = global::Helpers.CopyReportImage.GetImage();
            this.rbtCopyReport.Label = "Copy Report";
            this.rbtCopyReport.Name = "rbtCopyReport";
            this.rbtCopyReport.ShowImage = true;
            // Copy Report is wired to ShowReportXml, so what the item does is decided there, not
            // by its label.
            this.rbtCopyReport.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ShowReportXml);
            // 
            // rbtCreateGridRange
            // 
            this.rbtCreateGridRange.Label = "Create Grid Range";
            this.rbtCreateGridRange.Name = "rbtCreateGridRange";
            // ScreenTip is the bold title line of the item's tooltip. This item sets no SuperTip
            // body.
            this.rbtCreateGridRange.ScreenTip = "NameDefine";
            this.rbtCreateGridRange.ShowImage = true;
            // Create Grid Range goes to CreateGridRange, and Create Grid Range View goes to
            // ShowGridRangeView.
            this.rbtCreateGridRange.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.CreateGridRange);
            // 
            // rbtCreateGridRangeView
            // 
            this.rbtCreateGridRangeView.Image = global::Helpers.ViewImage.GetImage();
            this.rbtCreateGridRangeView.Label = "Create Grid Range View";
            this.rbtCreateGridRangeView.Name = "rbtCreateGridRangeView";
            this.rbtCreateGridRangeView.ShowImage = true;
            this.rbtCreateGridRangeView.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ShowGridRangeView);
            // 
            // rbtUserPreferences
            // 
            this.rbtUserPreferences.Image = global::Helpers.UserSettingsImage.GetImage();
            // This list mixes control types: a submenu, rbmCurrentView, and a plain button,
            // rbtTeams.
            this.rbtUserPreferences.Items.Add(this.rbmCurrentView);
            this.rbtUserPreferences.Items.Add(this.rbtTeams);
            this.rbtUserPreferences.Label = "User Settings";
            // This split button has no Click handler, so clicking its main part does nothing; only
            // its menu items act.
            this.rbtUserPreferences.Name = "rbtUserPreferences";
            // 
            // rbmCurrentView
            // 
            this.rbmCurrentView.Image = global::Helpers.ViewImage.GetImage();
            this.rbmCurrentView.Items.Add(this.rbmCVSelect);
            this.rbmCurrentView.Items.Add(this.rbmCVSave);
            this.rbmCurrentView.Items.Add(this.rbmCVDelete);
            this.rbmCurrentView.Label = "Current View";
            this.rbmCurrentView.Name = "rbmCurrentView";
            this.rbmCurrentView.ShowImage = true;
            // 
            // rbmCVSelect
            // 
            this.rbmCVSelect.Dynamic = true;
            // Select starts disabled, so it cannot be opened until Enabled is set to true.
            this.rbmCVSelect.Enabled = false;
            this.rbmCVSelect.Image = global::Helpers.ViewImage.GetImage();
            this.rbmCVSelect.Label = "Select";
            this.rbmCVSelect.Name = "rbmCVSelect";
            this.rbmCVSelect.ShowImage = true;
            // 
            // rbmCVSave
            // 
            this.rbmCVSave.Dynamic = true;
            this.rbmCVSave.Image = global::Helpers.SaveImageProvider.GetImage();
            this.rbmCVSave.Label = "Save";
            this.rbmCVSave.Name = "rbmCVSave";
            this.rbmCVSave.ShowImage = true;
            // 
            // rbmCVDelete
            // 
            this.rbmCVDelete.Dynamic = true;
            // Delete starts disabled, the same as Select.
            this.rbmCVDelete.Enabled = false;
            this.rbmCVDelete.Image = global::Helpers.DeleteImage.GetImage();
            this.rbmCVDelete.Label = "Delete";
            this.rbmCVDelete.Name = "rbmCVDelete";
            this.rbmCVDelete.ShowImage = true;
            // 
            // rbtTeams
            // 
            this.rbtTeams.Image = global::Helpers.TeamsImage.GetImage();
            this.rbtTeams.Label = "Teams";
            this.rbtTeams.Name = "rbtTeams";
            this.rbtTeams.ShowImage = true;
            // Teams is handled by OnTeamsMessageClick.
            this.rbtTeams.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.OnTeamsMessageClick);
            // 
            // boxData
            // 
            this.boxData.BoxStyle = Microsoft.Office.Tools.Ribbon.RibbonBoxStyle.Vertical;
            this.boxData.Items.Add(this.rbtSendData);
            this.boxData.Items.Add(this.rbtRuleActivityMonitor);
            this.boxData.Items.Add(this.rbtWorkflowMonitor);
            this.boxData.Name = "boxData";
            // 
            // rbtSendData
            // 
            this.rbtSendData.Image = global::Helpers.SendDataImage.GetImage();
            // Send Data's list holds Send Worksheet and then Send Workbook.
            this.rbtSendData.Items.Add(this.rbtSendDataWS);
            this.rbtSendData.Items.Add(this.rbtSendDataWB);
            this.rbtSendData.Label = "Send Data";
            this.rbtSendData.Name = "rbtSendData";
            // The main Send Data part and Send Worksheet share OnRibbonControlAction, so both
            // perform the worksheet send. Send Workbook goes to a different handler.
            this.rbtSendData.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.OnRibbonControlAction);
            // 
            // rbtSendDataWS
            // 
            this.rbtSendDataWS.Image = global::Helpers.WorksheetImage.GetImage();
            this.rbtSendDataWS.Label = "Send Worksheet";
            this.rbtSendDataWS.Name = "rbtSendDataWS";
            this.rbtSendDataWS.ShowImage = true;
            this.rbtSendDataWS.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.OnRibbonControlAction);
            // 
            // rbtSendDataWB
            // 
            this.rbtSendDataWB.Image = global::Helpers.WorkbookImage.GetImage();
            this.rbtSendDataWB.Label = "Send Workbook";
            this.rbtSendDataWB.Name = "rbtSendDataWB";
            this.rbtSendDataWB.ShowImage = true;
            // Send Workbook is the only send item with a handler of its own, OnSendWorkbookClick.
            this.rbtSendDataWB.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.OnSendWorkbookClick);
            // 
            // rbtRuleActivityMonitor
            // 
            this.rbtRuleActivityMonitor.Image = ((System.Drawing.Image)(resources.GetObject("rbtRuleActivityMonitor.Image")));
            this.rbtRuleActivityMonitor.Label = "Check Status";
            this.rbtRuleActivityMonitor.Name = "rbtRuleActivityMonitor";
            this.rbtRuleActivityMonitor.ShowImage = true;
            // The Check Status caption is wired to ShowRuleActivityMonitor.
            this.rbtRuleActivityMonitor.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ShowRuleActivityMonitor);
            // 
            // rbtWorkflowMonitor
            // 
            this.rbtWorkflowMonitor.Image = ((System.Drawing.Image)(resources.GetObject("rbtWorkflowMonitor.Image")));
            // "(0)" is only the starting caption. Any count shown here has to be written into
            // Label at run time.
            this.rbtWorkflowMonitor.Label = "Workflow (0)";
            this.rbtWorkflowMonitor.Name = "rbtWorkflowMonitor";
            this.rbtWorkflowMonitor.ShowImage = true;
            // The workflow monitor button is wired to OnOpenWorkbookClick, not to a monitor-named
            // handler. Changing that handler affects this button.
            this.rbtWorkflowMonitor.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.OnOpenWorkbookClick);
            // 
            // rbtRefresh
            // 
            this.rbtRefresh.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.rbtRefresh.Image = global::Helpers.RefreshImageProvider.GetImage();
            // The list holds Refresh Worksheet, Refresh Workbook and Reload Application, in that
            // order.
            this.rbtRefresh.Items.Add(this.rbtRefreshWS);
            this.rbtRefresh.Items.Add(this.rbtRefreshWB);
            this.rbtRefresh.Items.Add(this.rbtReloadApplication);
            this.rbtRefresh.Label = "Refresh";
            this.rbtRefresh.Name = "rbtRefresh";
            // The large Refresh part and Refresh Worksheet share RefreshCube. Refresh Workbook
            // uses RefreshCubeWithCancel instead, and Reload Application uses OnRefreshClick.
            this.rbtRefresh.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.RefreshCube);
            // 
            // rbtRefreshWS
            // 
            this.rbtRefreshWS.Image = global::Helpers.WorksheetImage.GetImage();
            this.rbtRefreshWS.Label = "Refresh Worksheet";
            this.rbtRefreshWS.Name = "rbtRefreshWS";
            this.rbtRefreshWS.ShowImage = true;
            this.rbtRefreshWS.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.RefreshCube);
            // 
            // rbtRefreshWB
            // 
            this.rbtRefreshWB.Image = global::Helpers.WorkbookImage.GetImage();
            this.rbtRefreshWB.Label = "Refresh Workbook";
            this.rbtRefreshWB.Name = "rbtRefreshWB";
            this.rbtRefreshWB.ShowImage = true;
            this.rbtRefreshWB.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.RefreshCubeWithCancel);
            // 
            // rbtReloadApplication
            // 
            this.rbtReloadApplication.Image = global::Helpers.ConnectImageProvider.GetImage();
            this.rbtReloadApplication.Label = "Reload Application";
            this.rbtReloadApplication.Name = "rbtReloadApplication";
            this.rbtReloadApplication.ShowImage = true;
            this.rbtReloadApplication.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.OnRefreshClick);
            // 
            // rbmDataManager
            // 
            this.rbmDataManager.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            // The large menu gets a 32x32 bitmap from DataManagerImage.
            this.rbmDataManager.Image = global::Helpers.DataManagerImage.GetImage();
            this.rbmDataManager.Items.Add(this.rbtClearData);
            this.rbmDataManager.Items.Add(this.rbtLoadData);
            this.rbmDataManager.Items.Add(this.rbtExtractData);
            this.rbmDataManager.Items.Add(this.rbtRunBusinessRule);
            this.rbmDataManager.Label = "Data Manager";
            this.rbmDataManager.Name = "rbmDataManager";
            this.rbmDataManager.ShowImage = true;
            // 
            // rbtClearData
            // 
            this.rbtClearData.Image = global::Helpers.ClearImage.GetImage();
            this.rbtClearData.Label = "Clear Data";
            this.rbtClearData.Name = "rbtClearData";
            this.rbtClearData.ShowImage = true;
            this.rbtClearData.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ShowClearDataManager);
            // 
            // rbtLoadData
            // 
            this.rbtLoadData.Image = global::Helpers.LoadDataImage.GetImage();
            this.rbtLoadData.Label = "Load Data";
            this.rbtLoadData.Name = "rbtLoadData";
            this.rbtLoadData.ShowImage = true;
            this.rbtLoadData.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ShowDataManagerLoad);
            // 
            // rbtExtractData
            // 
            this.rbtExtractData.Image = global::Helpers.ImportImage.GetImage();
            this.rbtExtractData.Label = "Extract Data";
            this.rbtExtractData.Name = "rbtExtractData";
            this.rbtExtractData.ShowImage = true;
            this.rbtExtractData.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ShowExtractDataManager);
            // 
            // rbtRunBusinessRule
            // 
            this.rbtRunBusinessRule.Image = global::Helpers.StateHolder060.GetImage();
            this.rbtRunBusinessRule.Label = "Run Business Rule";
            this.rbtRunBusinessRule.Name = "rbtRunBusinessRule";
            this.rbtRunBusinessRule.ShowImage = true;
            this.rbtRunBusinessRule.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ShowRunBusinessRuleManager);
            // 
            // rbtDim_1
            // 
            this.rbtDim_1.Image = global::Helpers.DimOneImageProvider.GetImage();
            // "Dim_n: ..." is only a placeholder caption, and the slot is hidden. Both the caption
            // and Visible have to be set at run time for a dimension to show.
            this.rbtDim_1.Label = "Dim_1: ...";
            this.rbtDim_1.Name = "rbtDim_1";
            this.rbtDim_1.ShowImage = true;
            this.rbtDim_1.Visible = false;
            // All twenty-one slots share HideMemberClick, so the handler has to work out which
            // dimension was clicked from the sender.
            this.rbtDim_1.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.HideMemberClick);
            // 
            // rbtDim_2
            // 
            this.rbtDim_2.Image = ((System.Drawing.Image)(resources.GetObject("rbtDim_2.Image")));
            this.rbtDim_2.Label = "Dim_2: ...";
            this.rbtDim_2.Name = "rbtDim_2";
            this.rbtDim_2.ShowImage = true;
            this.rbtDim_2.Visible = false;
            // Each slot has its own Click subscription. A slot without one would still show but
            // would do nothing when clicked.
            this.rbtDim_2.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.HideMemberClick);
            // 
            // rbtDim_3
            // 
            this.rbtDim_3.Image = ((System.Drawing.Image)(resources.GetObject("rbtDim_3.Image")));
            this.rbtDim_3.Label = "Dim_3: ...";
            this.rbtDim_3.Name = "rbtDim_3";
            this.rbtDim_3.ShowImage = true;
            this.rbtDim_3.Visible = false;
            this.rbtDim_3.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.HideMemberClick);
            // 
            // rbtDim_4
            // 
            this.rbtDim_4.Image = ((System.Drawing.Image)(resources.GetObject("rbtDim_4.Image")));
            this.rbtDim_4.Label = "Dim_4: ...";
            this.rbtDim_4.Name = "rbtDim_4";
            this.rbtDim_4.ShowImage = true;
            this.rbtDim_4.Visible = false;
            this.rbtDim_4.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.HideMemberClick);
            // 
            // rbtDim_5
            // 
            this.rbtDim_5.Image = ((System.Drawing.Image)(resources.GetObject("rbtDim_5.Image")));
            this.rbtDim_5.Label = "Dim_5: ...";
            this.rbtDim_5.Name = "rbtDim_5";
            this.rbtDim_5.ShowImage = true;
            this.rbtDim_5.Visible = false;
            this.rbtDim_5.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.HideMemberClick);
            // 
            // rbtDim_6
            // 
            this.rbtDim_6.Image = ((System.Drawing.Image)(resources.GetObject("rbtDim_6.Image")));
            this.rbtDim_6.Label = "Dim_6: ...";
            this.rbtDim_6.Name = "rbtDim_6";
            this.rbtDim_6.ShowImage = true;
            this.rbtDim_6.Visible = false;
            this.rbtDim_6.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.HideMemberClick);
            // 
            // rbtDim_7
            // 
            this.rbtDim_7.Image = ((System.Drawing.Image)(resources.GetObject("rbtDim_7.Image")));
            this.rbtDim_7.Label = "Dim_7: ...";
            this.rbtDim_7.Name = "rbtDim_7";
            this.rbtDim_7.ShowImage = true;
            this.rbtDim_7.Visible = false;
            this.rbtDim_7.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.HideMemberClick);
            // 
            // rbtDim_8
            // 
            this.rbtDim_8.Image = ((System.Drawing.Image)(resources.GetObject("rbtDim_8.Image")));
            this.rbtDim_8.Label = "Dim_8: ...";
            this.rbtDim_8.Name = "rbtDim_8";
            this.rbtDim_8.ShowImage = true;
            this.rbtDim_8.Visible = false;
            this.rbtDim_8.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.HideMemberClick);
            // 
            // rbtDim_9
            // 
            this.rbtDim_9.Image = ((System.Drawing.Image)(resources.GetObject("rbtDim_9.Image")));
            this.rbtDim_9.Label = "Dim_9: ...";
            this.rbtDim_9.Name = "rbtDim_9";
            this.rbtDim_9.ShowImage = true;
            this.rbtDim_9.Visible = false;
            this.rbtDim_9.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.HideMemberClick);
            // 
            // rbtDim_10
            // 
            this.rbtDim_10.Image = ((System.Drawing.Image)(resources.GetObject("rbtDim_10.Image")));
            this.rbtDim_10.Label = "Dim_10: ...";
            this.rbtDim_10.Name = "rbtDim_10";
            this.rbtDim_10.ShowImage = true;
            this.rbtDim_10.Visible = false;
            this.rbtDim_10.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.HideMemberClick);
            // 
            // rbtDim_11
            // 
            this.rbtDim_11.Image = ((System.Drawing.Image)(resources.GetObject("rbtDim_11.Image")));
            this.rbtDim_11.Label = "Dim_11: ...";
            this.rbtDim_11.Name = "rbtDim_11";
            this.rbtDim_11.ShowImage = true;
            this.rbtDim_11.Visible = false;
            this.rbtDim_11.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.HideMemberClick);
            // 
            // rbtDim_12
            // 
            this.rbtDim_12.Image = ((System.Drawing.Image)(resources.GetObject("rbtDim_12.Image")));
            this.rbtDim_12.Label = "Dim_12: ...";
            this.rbtDim_12.Name = "rbtDim_12";
            this.rbtDim_12.ShowImage = true;
            this.rbtDim_12.Visible = false;
            this.rbtDim_12.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.HideMemberClick);
            // 
            // rbtDim_13
            // 
            this.rbtDim_13.Image = ((System.Drawing.Image)(resources.GetObject("rbtDim_13.Image")));
            this.rbtDim_13.Label = "Dim_13: ...";
            this.rbtDim_13.Name = "rbtDim_13";
            this.rbtDim_13.ShowImage = true;
            this.rbtDim_13.Visible = false;
            this.rbtDim_13.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.HideMemberClick);
            // 
            // rbtDim_14
            // 
            this.rbtDim_14.Image = ((System.Drawing.Image)(resources.GetObject("rbtDim_14.Image")));
            this.rbtDim_14.Label = "Dim_14: ...";
            this.rbtDim_14.Name = "rbtDim_14";
            this.rbtDim_14.ShowImage = true;
            this.rbtDim_14.Visible = false;
            this.rbtDim_14.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.HideMemberClick);
            // 
            // rbtDim_15
            // 
            this.rbtDim_15.Image = ((System.Drawing.Image)(resources.GetObject("rbtDim_15.Image")));
            this.rbtDim_15.Label = "Dim_15: ...";
            this.rbtDim_15.Name = "rbtDim_15";
            this.rbtDim_15.ShowImage = true;
            this.rbtDim_15.Visible = false;
            this.rbtDim_15.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.HideMemberClick);
            // 
            // rbtDim_16
            // 
            this.rbtDim_16.Image = ((System.Drawing.Image)(resources.GetObject("rbtDim_16.Image")));
            this.rbtDim_16.Label = "Dim_16: ...";
            this.rbtDim_16.Name = "rbtDim_16";
            this.rbtDim_16.ShowImage = true;
            this.rbtDim_16.Visible = false;
            this.rbtDim_16.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.HideMemberClick);
            // 
            // rbtDim_17
            // 
            this.rbtDim_17.Image = ((System.Drawing.Image)(resources.GetObject("rbtDim_17.Image")));
            this.rbtDim_17.Label = "Dim_17: ...";
            this.rbtDim_17.Name = "rbtDim_17";
            this.rbtDim_17.ShowImage = true;
            this.rbtDim_17.Visible = false;
            this.rbtDim_17.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.HideMemberClick);
            // 
            // rbtDim_18
            // 
            this.rbtDim_18.Image = ((System.Drawing.Image)(resources.GetObject("rbtDim_18.Image")));
            this.rbtDim_18.Label = "Dim_18: ...";
            this.rbtDim_18.Name = "rbtDim_18";
            this.rbtDim_18.ShowImage = true;
            this.rbtDim_18.Visible = false;
            this.rbtDim_18.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.HideMemberClick);
            // 
            // rbtDim_19
            // 
            this.rbtDim_19.Image = ((System.Drawing.Image)(resources.GetObject("rbtDim_19.Image")));
            this.rbtDim_19.Label = "Dim_19: ...";
            this.rbtDim_19.Name = "rbtDim_19";
            this.rbtDim_19.ShowImage = true;
            this.rbtDim_19.Visible = false;
            this.rbtDim_19.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.HideMemberClick);
            // 
            // rbtDim_20
            // 
            this.rbtDim_20.Image = ((System.Drawing.Image)(resources.GetObject("rbtDim_20.Image")));
            this.rbtDim_20.Label = "Dim_20: ...";
            this.rbtDim_20.Name = "rbtDim_20";
            this.rbtDim_20.ShowImage = true;
            this.rbtDim_20.Visible = false;
            this.rbtDim_20.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.HideMemberClick);
            // 
            // rbtDim_21
            // 
            this.rbtDim_21.Image = ((System.Drawing.Image)(resources.GetObject("rbtDim_21.Image")));
            this.rbtDim_21.Label = "Dim_21: ...";
            this.rbtDim_21.Name = "rbtDim_21";
            this.rbtDim_21.ShowImage = true;
            // The last slot starts hidden too, so none of the twenty-one dimension buttons shows
            // until Visible is set to true.
            this.rbtDim_21.Visible = false;
            this.rbtDim_21.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.HideMemberClick);
            // 
            // btnChatBot
            // 
            this.btnChatBot.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnChatBot.Image = global::Helpers.ChatBotImage.GetImage();
            // The label is shown as written and is not derived from anything here.
            this.btnChatBot.Label = "zallaNorid";
            this.btnChatBot.Name = "btnChatBot";
            this.btnChatBot.ShowImage = true;
            // The chat button's click goes to OpenChatBot.
            this.btnChatBot.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.OpenChatBot);
            // 
            // dFAddinRibbon
            // 
            this.Name = "dFAddinRibbon";
            // This ribbon is bound to Excel workbook windows only; it is not loaded in other
            // Office hosts.
            this.RibbonType = "Microsoft.Excel.Workbook";
            // The tab is attached only after all its groups and controls are set up, and it is the
            // only tab this ribbon adds.
            this.Tabs.Add(this.tabpelroNixMain);
            // OnRibbonLoad runs once when the ribbon loads, after this method has built the
            // controls. It is a different handler from the RibbonLoad used by the catalog
            // drop-down.
            this.Load += new Microsoft.Office.Tools.Ribbon.RibbonUIEventHandler(this.OnRibbonLoad);
            // Each container's layout is resumed without forcing an immediate layout, then
            // PerformLayout applies all the queued changes at once. The ribbon itself is resumed
            // last, after all of its children.
            this.tabpelroNixMain.ResumeLayout(false);
            // Each ResumeLayout(false) is followed by PerformLayout on the same container, in the
            // order: tab, five groups, two boxes.
            this.tabpelroNixMain.PerformLayout();
            this.rgpConnection.ResumeLayout(false);
            this.rgpConnection.PerformLayout();
            this.rgpReporting.ResumeLayout(false);
            this.rgpReporting.PerformLayout();
            this.rgpDataManager.ResumeLayout(false);
            this.rgpDataManager.PerformLayout();
            this.rgpCurrentView.ResumeLayout(false);
            this.rgpCurrentView.PerformLayout();
            this.rgpAbout.ResumeLayout(false);
            this.rgpAbout.PerformLayout();
            this.boxReport.ResumeLayout(false);
            this.boxReport.PerformLayout();
            this.boxData.ResumeLayout(false);
            this.boxData.PerformLayout();
            // The ribbon's own layout is resumed last, with no PerformLayout call of its own. This
            // closes the nine suspend calls made at the start.
            this.ResumeLayout(false);
        }
    }
}
