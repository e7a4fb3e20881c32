#pragma warning disable CS1591

namespace pelroNix
{
    using Helpers;

    partial class dFAddinRibbon : Microsoft.Office.Tools.Ribbon.RibbonBase
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
        public dFAddinRibbon(Microsoft.Office.Tools.Ribbon.RibbonFactory factory)
            : base(AddinHost.ApplicationFactory.GetRibbonFactory())
        {
            InitializeComponent();
        }

        private Microsoft.Office.Tools.Ribbon.RibbonButton btnDMSfolderActions;
        private Microsoft.Office.Tools.Ribbon.RibbonGroup group1;
        private Microsoft.Office.Tools.Ribbon.RibbonTab tabDroID;


        private void InitializeComponent()
        {
            this.tabDroID = this.Factory.CreateRibbonTab();
            this.group1 = this.Factory.CreateRibbonGroup();
            this.btnDMSfolderActions = this.Factory.CreateRibbonButton();
            this.tabDroID.SuspendLayout();
            this.group1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabDroID
            // 
            this.tabDroID.ControlId.ControlIdType = Microsoft.Office.Tools.Ribbon.RibbonControlIdType.Office;
            this.tabDroID.Groups.Add(this.group1);
            this.tabDroID.Label = "Document Mangement & QMS";
            this.tabDroID.Name = "tabDroID";
            // 
            // group1
            // 
            this.group1.Items.Add(this.btnDMSfolderActions);
            this.group1.Label = "Document Management (DMS)";
            this.group1.Name = "group1";
            // 
            // btnDMSfolderActions
            // 
            this.btnDMSfolderActions.Label = "Actions";
            this.btnDMSfolderActions.Name = "btnDMSfolderActions";
            this.btnDMSfolderActions.OfficeImageId = "FolderOpen";
            this.btnDMSfolderActions.ShowImage = true;
            this.btnDMSfolderActions.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnDMSfolderActions_Click);
            // 
            // dFAddinRibbon
            // 
            this.Name = "dFAddinRibbon";
            this.RibbonType = "Microsoft.Excel.Workbook";
            this.Tabs.Add(this.tabDroID);
            this.tabDroID.ResumeLayout(false);
            this.tabDroID.PerformLayout();
            this.group1.ResumeLayout(false);
            this.group1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
