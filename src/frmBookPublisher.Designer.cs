using Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace pelroNix
{
    public partial class frmBookPublisher : Form
    {
        /// <summary>
        /// Field names often differ from the control Name strings, so designer names such as
        /// "btnCancel" don't match the fields. Each comment below names the control's real role.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.treeViewBook = new System.Windows.Forms.TreeView();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnPublish = new System.Windows.Forms.Button();
            this.gbBook = new System.Windows.Forms.GroupBox();
            this.chkUseCachedReports = new System.Windows.Forms.CheckBox();
            this.lblLoadDefinitionList = new System.Windows.Forms.Label();
            this.chkBookOutline = new System.Windows.Forms.CheckBox();
            this.chkPublishIndex = new System.Windows.Forms.CheckBox();
            this.cbodFLists = new System.Windows.Forms.ComboBox();
            this.chkEmailReports = new System.Windows.Forms.CheckBox();
            this.chkClearReports = new System.Windows.Forms.CheckBox();
            this.btnPublishPath = new System.Windows.Forms.Button();
            this.txtPublishPath = new System.Windows.Forms.TextBox();
            this.lblPublishPath = new System.Windows.Forms.Label();
            this.gbFixedFilters = new System.Windows.Forms.GroupBox();
            this.lblModel = new System.Windows.Forms.Label();
            this.cboModel = new System.Windows.Forms.ComboBox();
            this.lblReportSlicer = new System.Windows.Forms.Label();
            this.dgvReportSlicer = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.gbWorkbook = new System.Windows.Forms.GroupBox();
            this.pbxPublishFileNameTip = new System.Windows.Forms.PictureBox();
            this.chkCreateIndexPublishedWS = new System.Windows.Forms.CheckBox();
            this.chkWBDisabled = new System.Windows.Forms.CheckBox();
            this.gbEmail = new System.Windows.Forms.GroupBox();
            this.txtEmailMessage = new System.Windows.Forms.TextBox();
            this.txtEmailSubject = new System.Windows.Forms.TextBox();
            this.txtEmailSendTo = new System.Windows.Forms.TextBox();
            this.lblEmailMessage = new System.Windows.Forms.Label();
            this.lblEmailSubject = new System.Windows.Forms.Label();
            this.lblEmailSendTo = new System.Windows.Forms.Label();
            this.txtPublishFileName = new System.Windows.Forms.TextBox();
            this.lblPublishFile = new System.Windows.Forms.Label();
            this.rdoPDF = new System.Windows.Forms.RadioButton();
            this.rdoExcelWB = new System.Windows.Forms.RadioButton();
            this.gbReport = new System.Windows.Forms.GroupBox();
            this.gbDFReport = new System.Windows.Forms.GroupBox();
            this.pbxTemplateWSNameTip = new System.Windows.Forms.PictureBox();
            this.txtTemplateWSName = new System.Windows.Forms.TextBox();
            this.lblTemplateWSName = new System.Windows.Forms.Label();
            this.btnSelectWS = new System.Windows.Forms.Button();
            this.txtReportWorksheet = new System.Windows.Forms.TextBox();
            this.lblReportWorksheet = new System.Windows.Forms.Label();
            this.txtReportWorkbook = new System.Windows.Forms.TextBox();
            this.lblReportWorkbook = new System.Windows.Forms.Label();
            this.gbCachedReport = new System.Windows.Forms.GroupBox();
            this.pbxTemplateWBNameTip = new System.Windows.Forms.PictureBox();
            this.txtCachedWBTemplate = new System.Windows.Forms.TextBox();
            this.lblCachedWBTemplate = new System.Windows.Forms.Label();
            this.btnPublishedCachePath = new System.Windows.Forms.Button();
            this.txtPublishedCachePath = new System.Windows.Forms.TextBox();
            this.lblPublishedCachePath = new System.Windows.Forms.Label();
            this.chkWorksheetDisabled = new System.Windows.Forms.CheckBox();
            this.gbDynamicFilter = new System.Windows.Forms.GroupBox();
            this.btnShiftDown = new System.Windows.Forms.Button();
            this.btnShiftUp = new System.Windows.Forms.Button();
            this.chkExcludeLeafMembers = new System.Windows.Forms.CheckBox();
            this.lblPublishTo = new System.Windows.Forms.Label();
            this.pnlMemberSelection = new System.Windows.Forms.Panel();
            this.rdoNamedRange = new System.Windows.Forms.RadioButton();
            this.rdoList = new System.Windows.Forms.RadioButton();
            this.rdoExpand = new System.Windows.Forms.RadioButton();
            this.pnlIteration = new System.Windows.Forms.Panel();
            this.rdoToWorksheet = new System.Windows.Forms.RadioButton();
            this.rdoToWorkbook = new System.Windows.Forms.RadioButton();
            this.gbExpandOptions = new System.Windows.Forms.GroupBox();
            this.rdoIncludeBaseLevel = new System.Windows.Forms.RadioButton();
            this.rdoIncludeParentLevel = new System.Windows.Forms.RadioButton();
            this.chkExcludeCurrentMbr = new System.Windows.Forms.CheckBox();
            this.lblExpandLevels = new System.Windows.Forms.Label();
            this.txtExpandLevels = new System.Windows.Forms.TextBox();
            this.cboNamedRange = new System.Windows.Forms.ComboBox();
            this.txtMember = new System.Windows.Forms.TextBox();
            this.btnMemberSelect = new System.Windows.Forms.Button();
            this.lstMember = new System.Windows.Forms.ListBox();
            this.lblMemberSelectionType = new System.Windows.Forms.Label();
            this.cboDimension = new System.Windows.Forms.ComboBox();
            this.lblDimension = new System.Windows.Forms.Label();
            this.gbBookEmail = new System.Windows.Forms.GroupBox();
            this.txtBookEmailMessage = new System.Windows.Forms.TextBox();
            this.txtBookEmailSubject = new System.Windows.Forms.TextBox();
            this.txtBookEmailSendto = new System.Windows.Forms.TextBox();
            this.lblBookEmailMessage = new System.Windows.Forms.Label();
            this.lblBookEmailSubject = new System.Windows.Forms.Label();
            this.lblBookEmailSendto = new System.Windows.Forms.Label();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.chkSortWSTabs = new System.Windows.Forms.CheckBox();
            this.gbBook.SuspendLayout();
            this.gbFixedFilters.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvReportSlicer)).BeginInit();
            this.gbWorkbook.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxPublishFileNameTip)).BeginInit();
            this.gbEmail.SuspendLayout();
            this.gbReport.SuspendLayout();
            this.gbDFReport.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxTemplateWSNameTip)).BeginInit();
            this.gbCachedReport.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxTemplateWBNameTip)).BeginInit();
            this.gbDynamicFilter.SuspendLayout();
            this.pnlMemberSelection.SuspendLayout();
            this.pnlIteration.SuspendLayout();
            this.gbExpandOptions.SuspendLayout();
            this.gbBookEmail.SuspendLayout();
            this.SuspendLayout();
            // 
            // treeViewBook
            // 
            this.treeViewBook.FullRowSelect = true;
            this.treeViewBook.HideSelection = false;
            this.treeViewBook.Location = new System.Drawing.Point(12, 12);
            this.treeViewBook.Name = "treeViewBook";
            this.treeViewBook.Size = new System.Drawing.Size(380, 426);
            this.treeViewBook.TabIndex = 0;
            this.treeViewBook.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.OnTreeBeforeSelect);
            this.treeViewBook.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.TreeViewAfterSelect);
            this.treeViewBook.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnTreeMouseDown);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(776, 444);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 36;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(695, 444);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 35;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.SaveButtonClick);
            // 
            // btnPublish
            // 
            this.btnPublish.Location = new System.Drawing.Point(614, 444);
            this.btnPublish.Name = "btnPublish";
            this.btnPublish.Size = new System.Drawing.Size(75, 23);
            this.btnPublish.TabIndex = 34;
            this.btnPublish.Text = "Publish";
            this.btnPublish.UseVisualStyleBackColor = true;
            this.btnPublish.Click += new System.EventHandler(this.OnPublishClicked);
            // 
            // gbBook
            // 
            this.gbBook.Controls.Add(this.chkUseCachedReports);
            this.gbBook.Controls.Add(this.lblLoadDefinitionList);
            this.gbBook.Controls.Add(this.chkBookOutline);
            this.gbBook.Controls.Add(this.chkPublishIndex);
            this.gbBook.Controls.Add(this.cbodFLists);
            this.gbBook.Controls.Add(this.chkEmailReports);
            this.gbBook.Controls.Add(this.chkClearReports);
            this.gbBook.Controls.Add(this.btnPublishPath);
            this.gbBook.Controls.Add(this.txtPublishPath);
            this.gbBook.Controls.Add(this.lblPublishPath);
            this.gbBook.Location = new System.Drawing.Point(400, 12);
            this.gbBook.Name = "gbBook";
            this.gbBook.Size = new System.Drawing.Size(450, 426);
            this.gbBook.TabIndex = 37;
            this.gbBook.TabStop = false;
            this.gbBook.Text = " Book ";
            // 
            // chkUseCachedReports
            // 
            this.chkUseCachedReports.AutoSize = true;
            this.chkUseCachedReports.Location = new System.Drawing.Point(20, 179);
            this.chkUseCachedReports.Name = "chkUseCachedReports";
            this.chkUseCachedReports.Size = new System.Drawing.Size(125, 17);
            this.chkUseCachedReports.TabIndex = 6;
            this.chkUseCachedReports.Text = "Use Cached Reports";
            this.chkUseCachedReports.UseVisualStyleBackColor = true;
            this.chkUseCachedReports.CheckedChanged += new System.EventHandler(this.OnFixedFiltersToggled);
            // 
            // lblLoadDefinitionList
            // 
            this.lblLoadDefinitionList.AutoSize = true;
            this.lblLoadDefinitionList.Location = new System.Drawing.Point(18, 213);
            this.lblLoadDefinitionList.Name = "lblLoadDefinitionList";
            this.lblLoadDefinitionList.Size = new System.Drawing.Size(162, 13);
            this.lblLoadDefinitionList.TabIndex = 74;
            this.lblLoadDefinitionList.Text = "Load Definition from zallaNor List";
            // 
            // chkBookOutline
            // 
            this.chkBookOutline.AutoSize = true;
            this.chkBookOutline.Location = new System.Drawing.Point(20, 77);
            this.chkBookOutline.Name = "chkBookOutline";
            this.chkBookOutline.Size = new System.Drawing.Size(121, 17);
            this.chkBookOutline.TabIndex = 2;
            this.chkBookOutline.Text = "Create Book Outline";
            this.chkBookOutline.UseVisualStyleBackColor = true;
            // 
            // chkPublishIndex
            // 
            this.chkPublishIndex.AutoSize = true;
            this.chkPublishIndex.Location = new System.Drawing.Point(20, 103);
            this.chkPublishIndex.Name = "chkPublishIndex";
            this.chkPublishIndex.Size = new System.Drawing.Size(154, 17);
            this.chkPublishIndex.TabIndex = 3;
            this.chkPublishIndex.Text = "Create Published File Index";
            this.chkPublishIndex.UseVisualStyleBackColor = true;
            // 
            // cbodFLists
            // 
            this.cbodFLists.BackColor = System.Drawing.Color.White;
            this.cbodFLists.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbodFLists.FormattingEnabled = true;
            this.cbodFLists.Location = new System.Drawing.Point(20, 231);
            this.cbodFLists.Name = "cbodFLists";
            this.cbodFLists.Size = new System.Drawing.Size(398, 21);
            this.cbodFLists.TabIndex = 7;
            // 
            // chkEmailReports
            // 
            this.chkEmailReports.AutoSize = true;
            this.chkEmailReports.Location = new System.Drawing.Point(20, 155);
            this.chkEmailReports.Name = "chkEmailReports";
            this.chkEmailReports.Size = new System.Drawing.Size(91, 17);
            this.chkEmailReports.TabIndex = 5;
            this.chkEmailReports.Text = "Email Reports";
            this.chkEmailReports.UseVisualStyleBackColor = true;
            // 
            // chkClearReports
            // 
            this.chkClearReports.AutoSize = true;
            this.chkClearReports.Location = new System.Drawing.Point(20, 129);
            this.chkClearReports.Name = "chkClearReports";
            this.chkClearReports.Size = new System.Drawing.Size(196, 17);
            this.chkClearReports.TabIndex = 4;
            this.chkClearReports.Text = "Clear All Reports in Published Folder";
            this.chkClearReports.UseVisualStyleBackColor = true;
            // 
            // btnPublishPath
            // 
            this.btnPublishPath.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnPublishPath.Location = new System.Drawing.Point(419, 47);
            this.btnPublishPath.Name = "btnPublishPath";
            this.btnPublishPath.Size = new System.Drawing.Size(24, 23);
            this.btnPublishPath.TabIndex = 8;
            this.btnPublishPath.Text = "...";
            this.btnPublishPath.UseVisualStyleBackColor = true;
            this.btnPublishPath.Click += new System.EventHandler(this.BrowsePublishPathClick);
            // 
            // txtPublishPath
            // 
            this.txtPublishPath.Location = new System.Drawing.Point(20, 49);
            this.txtPublishPath.Name = "txtPublishPath";
            this.txtPublishPath.Size = new System.Drawing.Size(398, 20);
            this.txtPublishPath.TabIndex = 1;
            // 
            // lblPublishPath
            // 
            this.lblPublishPath.AutoSize = true;
            this.lblPublishPath.Location = new System.Drawing.Point(20, 30);
            this.lblPublishPath.Name = "lblPublishPath";
            this.lblPublishPath.Size = new System.Drawing.Size(85, 13);
            this.lblPublishPath.TabIndex = 0;
            this.lblPublishPath.Text = "Publish to Folder";
            // 
            // gbFixedFilters
            // 
            this.gbFixedFilters.Controls.Add(this.lblModel);
            this.gbFixedFilters.Controls.Add(this.cboModel);
            this.gbFixedFilters.Controls.Add(this.lblReportSlicer);
            this.gbFixedFilters.Controls.Add(this.dgvReportSlicer);
            this.gbFixedFilters.Location = new System.Drawing.Point(400, 12);
            this.gbFixedFilters.Name = "gbFixedFilters";
            this.gbFixedFilters.Size = new System.Drawing.Size(450, 426);
            this.gbFixedFilters.TabIndex = 38;
            this.gbFixedFilters.TabStop = false;
            this.gbFixedFilters.Text = " Fixed Filters ";
            // 
            // lblModel
            // 
            this.lblModel.AutoSize = true;
            this.lblModel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblModel.Location = new System.Drawing.Point(18, 30);
            this.lblModel.Name = "lblModel";
            this.lblModel.Size = new System.Drawing.Size(45, 13);
            this.lblModel.TabIndex = 60;
            this.lblModel.Text = "Model:";
            // 
            // cboModel
            // 
            this.cboModel.BackColor = System.Drawing.Color.White;
            this.cboModel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cboModel.FormattingEnabled = true;
            this.cboModel.Location = new System.Drawing.Point(74, 26);
            this.cboModel.Name = "cboModel";
            this.cboModel.Size = new System.Drawing.Size(362, 21);
            this.cboModel.TabIndex = 61;
            this.cboModel.SelectedIndexChanged += new System.EventHandler(this.ModelComboChanged);
            // 
            // lblReportSlicer
            // 
            this.lblReportSlicer.AutoSize = true;
            this.lblReportSlicer.BackColor = System.Drawing.SystemColors.Control;
            this.lblReportSlicer.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblReportSlicer.Location = new System.Drawing.Point(18, 58);
            this.lblReportSlicer.Name = "lblReportSlicer";
            this.lblReportSlicer.Size = new System.Drawing.Size(39, 13);
            this.lblReportSlicer.TabIndex = 62;
            this.lblReportSlicer.Text = "Slicer";
            // 
            // dgvReportSlicer
            // 
            this.dgvReportSlicer.AllowUserToAddRows = false;
            this.dgvReportSlicer.AllowUserToDeleteRows = false;
            this.dgvReportSlicer.AllowUserToResizeRows = false;
            this.dgvReportSlicer.BackgroundColor = System.Drawing.SystemColors.Control;
            this.dgvReportSlicer.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgvReportSlicer.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvReportSlicer.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1,
            this.dataGridViewTextBoxColumn2});
            this.dgvReportSlicer.Location = new System.Drawing.Point(20, 76);
            this.dgvReportSlicer.MultiSelect = false;
            this.dgvReportSlicer.Name = "dgvReportSlicer";
            this.dgvReportSlicer.ReadOnly = true;
            this.dgvReportSlicer.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dgvReportSlicer.RowHeadersVisible = false;
            this.dgvReportSlicer.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvReportSlicer.Size = new System.Drawing.Size(416, 344);
            this.dgvReportSlicer.TabIndex = 63;
            this.dgvReportSlicer.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.ReportGridCellClick);
            // 
            // dataGridViewTextBoxColumn1
            // 
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            this.dataGridViewTextBoxColumn1.DefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridViewTextBoxColumn1.HeaderText = "Dimension";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.Width = 160;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.HeaderText = "Member Label";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            this.dataGridViewTextBoxColumn2.Width = 220;
            // 
            // gbWorkbook
            // 
            this.gbWorkbook.Controls.Add(this.chkSortWSTabs);
            this.gbWorkbook.Controls.Add(this.pbxPublishFileNameTip);
            this.gbWorkbook.Controls.Add(this.chkCreateIndexPublishedWS);
            this.gbWorkbook.Controls.Add(this.chkWBDisabled);
            this.gbWorkbook.Controls.Add(this.gbEmail);
            this.gbWorkbook.Controls.Add(this.txtPublishFileName);
            this.gbWorkbook.Controls.Add(this.lblPublishFile);
            this.gbWorkbook.Controls.Add(this.rdoPDF);
            this.gbWorkbook.Controls.Add(this.rdoExcelWB);
            this.gbWorkbook.Location = new System.Drawing.Point(400, 12);
            this.gbWorkbook.Name = "gbWorkbook";
            this.gbWorkbook.Size = new System.Drawing.Size(450, 426);
            this.gbWorkbook.TabIndex = 39;
            this.gbWorkbook.TabStop = false;
            this.gbWorkbook.Text = "Workbook";
            // 
            // pbxPublishFileNameTip
            // 
            this.pbxPublishFileNameTip.Image = ((System.Drawing.Image)(TipPicture.GetImage()));
            this.pbxPublishFileNameTip.InitialImage = ImageHolder.Picture;
            this.pbxPublishFileNameTip.Location = new System.Drawing.Point(430, 63);
            this.pbxPublishFileNameTip.Name = "pbxPublishFileNameTip";
            this.pbxPublishFileNameTip.Size = new System.Drawing.Size(16, 16);
            this.pbxPublishFileNameTip.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pbxPublishFileNameTip.TabIndex = 19;
            this.pbxPublishFileNameTip.TabStop = false;
            // 
            // chkCreateIndexPublishedWS
            // 
            this.chkCreateIndexPublishedWS.AutoSize = true;
            this.chkCreateIndexPublishedWS.Location = new System.Drawing.Point(20, 87);
            this.chkCreateIndexPublishedWS.Name = "chkCreateIndexPublishedWS";
            this.chkCreateIndexPublishedWS.Size = new System.Drawing.Size(207, 17);
            this.chkCreateIndexPublishedWS.TabIndex = 3;
            this.chkCreateIndexPublishedWS.Text = "Create Index of Published Worksheets";
            this.chkCreateIndexPublishedWS.UseVisualStyleBackColor = true;
            // 
            // chkWBDisabled
            // 
            this.chkWBDisabled.AutoSize = true;
            this.chkWBDisabled.Location = new System.Drawing.Point(362, 23);
            this.chkWBDisabled.Name = "chkWBDisabled";
            this.chkWBDisabled.Size = new System.Drawing.Size(67, 17);
            this.chkWBDisabled.TabIndex = 7;
            this.chkWBDisabled.Text = "Disabled";
            this.chkWBDisabled.UseVisualStyleBackColor = true;
            // 
            // gbEmail
            // 
            this.gbEmail.Controls.Add(this.txtEmailMessage);
            this.gbEmail.Controls.Add(this.txtEmailSubject);
            this.gbEmail.Controls.Add(this.txtEmailSendTo);
            this.gbEmail.Controls.Add(this.lblEmailMessage);
            this.gbEmail.Controls.Add(this.lblEmailSubject);
            this.gbEmail.Controls.Add(this.lblEmailSendTo);
            this.gbEmail.Location = new System.Drawing.Point(20, 113);
            this.gbEmail.Name = "gbEmail";
            this.gbEmail.Size = new System.Drawing.Size(416, 307);
            this.gbEmail.TabIndex = 6;
            this.gbEmail.TabStop = false;
            this.gbEmail.Text = " Email ";
            // 
            // txtEmailMessage
            // 
            this.txtEmailMessage.Location = new System.Drawing.Point(12, 157);
            this.txtEmailMessage.Multiline = true;
            this.txtEmailMessage.Name = "txtEmailMessage";
            this.txtEmailMessage.Size = new System.Drawing.Size(397, 144);
            this.txtEmailMessage.TabIndex = 7;
            // 
            // txtEmailSubject
            // 
            this.txtEmailSubject.Location = new System.Drawing.Point(12, 113);
            this.txtEmailSubject.Name = "txtEmailSubject";
            this.txtEmailSubject.Size = new System.Drawing.Size(397, 20);
            this.txtEmailSubject.TabIndex = 6;
            // 
            // txtEmailSendTo
            // 
            this.txtEmailSendTo.Location = new System.Drawing.Point(12, 38);
            this.txtEmailSendTo.Multiline = true;
            this.txtEmailSendTo.Name = "txtEmailSendTo";
            this.txtEmailSendTo.Size = new System.Drawing.Size(397, 50);
            this.txtEmailSendTo.TabIndex = 5;
            // 
            // lblEmailMessage
            // 
            this.lblEmailMessage.AutoSize = true;
            this.lblEmailMessage.Location = new System.Drawing.Point(9, 141);
            this.lblEmailMessage.Name = "lblEmailMessage";
            this.lblEmailMessage.Size = new System.Drawing.Size(50, 13);
            this.lblEmailMessage.TabIndex = 7;
            this.lblEmailMessage.Text = "Message";
            // 
            // lblEmailSubject
            // 
            this.lblEmailSubject.AutoSize = true;
            this.lblEmailSubject.Location = new System.Drawing.Point(9, 97);
            this.lblEmailSubject.Name = "lblEmailSubject";
            this.lblEmailSubject.Size = new System.Drawing.Size(43, 13);
            this.lblEmailSubject.TabIndex = 6;
            this.lblEmailSubject.Text = "Subject";
            // 
            // lblEmailSendTo
            // 
            this.lblEmailSendTo.AutoSize = true;
            this.lblEmailSendTo.Location = new System.Drawing.Point(9, 22);
            this.lblEmailSendTo.Name = "lblEmailSendTo";
            this.lblEmailSendTo.Size = new System.Drawing.Size(48, 13);
            this.lblEmailSendTo.TabIndex = 5;
            this.lblEmailSendTo.Text = "Send To";
            // 
            // txtPublishFileName
            // 
            this.txtPublishFileName.Location = new System.Drawing.Point(20, 62);
            this.txtPublishFileName.Name = "txtPublishFileName";
            this.txtPublishFileName.Size = new System.Drawing.Size(409, 20);
            this.txtPublishFileName.TabIndex = 2;
            // 
            // lblPublishFile
            // 
            this.lblPublishFile.AutoSize = true;
            this.lblPublishFile.Location = new System.Drawing.Point(17, 46);
            this.lblPublishFile.Name = "lblPublishFile";
            this.lblPublishFile.Size = new System.Drawing.Size(103, 13);
            this.lblPublishFile.TabIndex = 2;
            this.lblPublishFile.Text = "Publish to File Name";
            // 
            // rdoPDF
            // 
            this.rdoPDF.AutoSize = true;
            this.rdoPDF.Location = new System.Drawing.Point(155, 22);
            this.rdoPDF.Name = "rdoPDF";
            this.rdoPDF.Size = new System.Drawing.Size(65, 17);
            this.rdoPDF.TabIndex = 1;
            this.rdoPDF.Text = "PDF File";
            this.rdoPDF.UseVisualStyleBackColor = true;
            // 
            // rdoExcelWB
            // 
            this.rdoExcelWB.AutoSize = true;
            this.rdoExcelWB.Checked = true;
            this.rdoExcelWB.Location = new System.Drawing.Point(20, 21);
            this.rdoExcelWB.Name = "rdoExcelWB";
            this.rdoExcelWB.Size = new System.Drawing.Size(104, 17);
            this.rdoExcelWB.TabIndex = 0;
            this.rdoExcelWB.TabStop = true;
            this.rdoExcelWB.Text = "Excel Workbook";
            this.rdoExcelWB.UseVisualStyleBackColor = true;
            // 
            // gbReport
            // 
            this.gbReport.Controls.Add(this.gbDFReport);
            this.gbReport.Controls.Add(this.gbCachedReport);
            this.gbReport.Controls.Add(this.chkWorksheetDisabled);
            this.gbReport.Location = new System.Drawing.Point(400, 12);
            this.gbReport.Name = "gbReport";
            this.gbReport.Size = new System.Drawing.Size(450, 426);
            this.gbReport.TabIndex = 40;
            this.gbReport.TabStop = false;
            this.gbReport.Text = "Report";
            // 
            // gbDFReport
            // 
            this.gbDFReport.Controls.Add(this.pbxTemplateWSNameTip);
            this.gbDFReport.Controls.Add(this.txtTemplateWSName);
            this.gbDFReport.Controls.Add(this.lblTemplateWSName);
            this.gbDFReport.Controls.Add(this.btnSelectWS);
            this.gbDFReport.Controls.Add(this.txtReportWorksheet);
            this.gbDFReport.Controls.Add(this.lblReportWorksheet);
            this.gbDFReport.Controls.Add(this.txtReportWorkbook);
            this.gbDFReport.Controls.Add(this.lblReportWorkbook);
            this.gbDFReport.Location = new System.Drawing.Point(20, 60);
            this.gbDFReport.Name = "gbDFReport";
            this.gbDFReport.Size = new System.Drawing.Size(415, 173);
            this.gbDFReport.TabIndex = 72;
            this.gbDFReport.TabStop = false;
            this.gbDFReport.Text = " Dynamic Report ";
            // 
            // pbxTemplateWSNameTip
            // 
            this.pbxTemplateWSNameTip.Image = ((System.Drawing.Image)(TipPicture.GetImage()));
            this.pbxTemplateWSNameTip.InitialImage = ImageHolder.Picture;
            this.pbxTemplateWSNameTip.Location = new System.Drawing.Point(385, 127);
            this.pbxTemplateWSNameTip.Name = "pbxTemplateWSNameTip";
            this.pbxTemplateWSNameTip.Size = new System.Drawing.Size(16, 16);
            this.pbxTemplateWSNameTip.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pbxTemplateWSNameTip.TabIndex = 79;
            this.pbxTemplateWSNameTip.TabStop = false;
            // 
            // txtTemplateWSName
            // 
            this.txtTemplateWSName.Location = new System.Drawing.Point(9, 125);
            this.txtTemplateWSName.Name = "txtTemplateWSName";
            this.txtTemplateWSName.Size = new System.Drawing.Size(374, 20);
            this.txtTemplateWSName.TabIndex = 78;
            // 
            // lblTemplateWSName
            // 
            this.lblTemplateWSName.AutoSize = true;
            this.lblTemplateWSName.Location = new System.Drawing.Point(6, 109);
            this.lblTemplateWSName.Name = "lblTemplateWSName";
            this.lblTemplateWSName.Size = new System.Drawing.Size(152, 13);
            this.lblTemplateWSName.TabIndex = 77;
            this.lblTemplateWSName.Text = "Template for Worksheet Name";
            // 
            // btnSelectWS
            // 
            this.btnSelectWS.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSelectWS.Location = new System.Drawing.Point(385, 37);
            this.btnSelectWS.Name = "btnSelectWS";
            this.btnSelectWS.Size = new System.Drawing.Size(24, 23);
            this.btnSelectWS.TabIndex = 76;
            this.btnSelectWS.Text = "...";
            this.btnSelectWS.UseVisualStyleBackColor = true;
            this.btnSelectWS.Click += new System.EventHandler(this.OnSelectReportClicked);
            // 
            // txtReportWorksheet
            // 
            this.txtReportWorksheet.Location = new System.Drawing.Point(9, 82);
            this.txtReportWorksheet.Name = "txtReportWorksheet";
            this.txtReportWorksheet.ReadOnly = true;
            this.txtReportWorksheet.Size = new System.Drawing.Size(373, 20);
            this.txtReportWorksheet.TabIndex = 75;
            // 
            // lblReportWorksheet
            // 
            this.lblReportWorksheet.AutoSize = true;
            this.lblReportWorksheet.Location = new System.Drawing.Point(6, 66);
            this.lblReportWorksheet.Name = "lblReportWorksheet";
            this.lblReportWorksheet.Size = new System.Drawing.Size(62, 13);
            this.lblReportWorksheet.TabIndex = 74;
            this.lblReportWorksheet.Text = "Worksheet:";
            // 
            // txtReportWorkbook
            // 
            this.txtReportWorkbook.Location = new System.Drawing.Point(9, 39);
            this.txtReportWorkbook.Name = "txtReportWorkbook";
            this.txtReportWorkbook.ReadOnly = true;
            this.txtReportWorkbook.Size = new System.Drawing.Size(375, 20);
            this.txtReportWorkbook.TabIndex = 73;
            // 
            // lblReportWorkbook
            // 
            this.lblReportWorkbook.AutoSize = true;
            this.lblReportWorkbook.Location = new System.Drawing.Point(6, 23);
            this.lblReportWorkbook.Name = "lblReportWorkbook";
            this.lblReportWorkbook.Size = new System.Drawing.Size(57, 13);
            this.lblReportWorkbook.TabIndex = 72;
            this.lblReportWorkbook.Text = "Workbook";
            // 
            // gbCachedReport
            // 
            this.gbCachedReport.Controls.Add(this.pbxTemplateWBNameTip);
            this.gbCachedReport.Controls.Add(this.txtCachedWBTemplate);
            this.gbCachedReport.Controls.Add(this.lblCachedWBTemplate);
            this.gbCachedReport.Controls.Add(this.btnPublishedCachePath);
            this.gbCachedReport.Controls.Add(this.txtPublishedCachePath);
            this.gbCachedReport.Controls.Add(this.lblPublishedCachePath);
            this.gbCachedReport.Location = new System.Drawing.Point(20, 60);
            this.gbCachedReport.Name = "gbCachedReport";
            this.gbCachedReport.Size = new System.Drawing.Size(414, 160);
            this.gbCachedReport.TabIndex = 75;
            this.gbCachedReport.TabStop = false;
            this.gbCachedReport.Text = " Cached Report ";
            this.gbCachedReport.Visible = false;
            // 
            // pbxTemplateWBNameTip
            // 
            this.pbxTemplateWBNameTip.Image = ((System.Drawing.Image)(TipPicture.GetImage()));
            this.pbxTemplateWBNameTip.InitialImage = ImageHolder.Picture;
            this.pbxTemplateWBNameTip.Location = new System.Drawing.Point(385, 86);
            this.pbxTemplateWBNameTip.Name = "pbxTemplateWBNameTip";
            this.pbxTemplateWBNameTip.Size = new System.Drawing.Size(16, 16);
            this.pbxTemplateWBNameTip.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pbxTemplateWBNameTip.TabIndex = 84;
            this.pbxTemplateWBNameTip.TabStop = false;
            // 
            // txtCachedWBTemplate
            // 
            this.txtCachedWBTemplate.Location = new System.Drawing.Point(9, 85);
            this.txtCachedWBTemplate.Name = "txtCachedWBTemplate";
            this.txtCachedWBTemplate.Size = new System.Drawing.Size(374, 20);
            this.txtCachedWBTemplate.TabIndex = 83;
            // 
            // lblCachedWBTemplate
            // 
            this.lblCachedWBTemplate.AutoSize = true;
            this.lblCachedWBTemplate.Location = new System.Drawing.Point(6, 67);
            this.lblCachedWBTemplate.Name = "lblCachedWBTemplate";
            this.lblCachedWBTemplate.Size = new System.Drawing.Size(150, 13);
            this.lblCachedWBTemplate.TabIndex = 82;
            this.lblCachedWBTemplate.Text = "Template for Workbook Name";
            // 
            // btnPublishedCachePath
            // 
            this.btnPublishedCachePath.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnPublishedCachePath.Location = new System.Drawing.Point(385, 37);
            this.btnPublishedCachePath.Name = "btnPublishedCachePath";
            this.btnPublishedCachePath.Size = new System.Drawing.Size(24, 23);
            this.btnPublishedCachePath.TabIndex = 81;
            this.btnPublishedCachePath.Text = "...";
            this.btnPublishedCachePath.UseVisualStyleBackColor = true;
            this.btnPublishedCachePath.Click += new System.EventHandler(this.OnBrowseFolderClicked);
            // 
            // txtPublishedCachePath
            // 
            this.txtPublishedCachePath.Location = new System.Drawing.Point(9, 39);
            this.txtPublishedCachePath.Name = "txtPublishedCachePath";
            this.txtPublishedCachePath.ReadOnly = true;
            this.txtPublishedCachePath.Size = new System.Drawing.Size(375, 20);
            this.txtPublishedCachePath.TabIndex = 80;
            // 
            // lblPublishedCachePath
            // 
            this.lblPublishedCachePath.AutoSize = true;
            this.lblPublishedCachePath.Location = new System.Drawing.Point(6, 23);
            this.lblPublishedCachePath.Name = "lblPublishedCachePath";
            this.lblPublishedCachePath.Size = new System.Drawing.Size(112, 13);
            this.lblPublishedCachePath.TabIndex = 79;
            this.lblPublishedCachePath.Text = "Published Cache Path";
            // 
            // chkWorksheetDisabled
            // 
            this.chkWorksheetDisabled.AutoSize = true;
            this.chkWorksheetDisabled.Location = new System.Drawing.Point(368, 28);
            this.chkWorksheetDisabled.Name = "chkWorksheetDisabled";
            this.chkWorksheetDisabled.Size = new System.Drawing.Size(67, 17);
            this.chkWorksheetDisabled.TabIndex = 4;
            this.chkWorksheetDisabled.Text = "Disabled";
            this.chkWorksheetDisabled.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.chkWorksheetDisabled.UseVisualStyleBackColor = true;
            // 
            // gbDynamicFilter
            // 
            this.gbDynamicFilter.Controls.Add(this.btnShiftDown);
            this.gbDynamicFilter.Controls.Add(this.btnShiftUp);
            this.gbDynamicFilter.Controls.Add(this.chkExcludeLeafMembers);
            this.gbDynamicFilter.Controls.Add(this.lblPublishTo);
            this.gbDynamicFilter.Controls.Add(this.pnlMemberSelection);
            this.gbDynamicFilter.Controls.Add(this.pnlIteration);
            this.gbDynamicFilter.Controls.Add(this.gbExpandOptions);
            this.gbDynamicFilter.Controls.Add(this.cboNamedRange);
            this.gbDynamicFilter.Controls.Add(this.txtMember);
            this.gbDynamicFilter.Controls.Add(this.btnMemberSelect);
            this.gbDynamicFilter.Controls.Add(this.lstMember);
            this.gbDynamicFilter.Controls.Add(this.lblMemberSelectionType);
            this.gbDynamicFilter.Controls.Add(this.cboDimension);
            this.gbDynamicFilter.Controls.Add(this.lblDimension);
            this.gbDynamicFilter.Location = new System.Drawing.Point(400, 12);
            this.gbDynamicFilter.Name = "gbDynamicFilter";
            this.gbDynamicFilter.Size = new System.Drawing.Size(450, 426);
            this.gbDynamicFilter.TabIndex = 41;
            this.gbDynamicFilter.TabStop = false;
            this.gbDynamicFilter.Text = " Dynamic Filter ";
            // 
            // btnShiftDown
            // 
            this.btnShiftDown.Image = ((System.Drawing.Image)(ShiftDownImage.GetImage()));
            this.btnShiftDown.Location = new System.Drawing.Point(407, 214);
            this.btnShiftDown.Name = "btnShiftDown";
            this.btnShiftDown.Size = new System.Drawing.Size(24, 22);
            this.btnShiftDown.TabIndex = 87;
            this.btnShiftDown.UseVisualStyleBackColor = true;
            this.btnShiftDown.Visible = false;
            this.btnShiftDown.Click += new System.EventHandler(this.OnMoveDownClicked);
            // 
            // btnShiftUp
            // 
            this.btnShiftUp.Image = ((System.Drawing.Image)(ShiftUpImage.GetImage()));
            this.btnShiftUp.Location = new System.Drawing.Point(407, 186);
            this.btnShiftUp.Name = "btnShiftUp";
            this.btnShiftUp.Size = new System.Drawing.Size(24, 22);
            this.btnShiftUp.TabIndex = 86;
            this.btnShiftUp.UseVisualStyleBackColor = true;
            this.btnShiftUp.Visible = false;
            this.btnShiftUp.Click += new System.EventHandler(this.OnMoveUpClicked);
            // 
            // chkExcludeLeafMembers
            // 
            this.chkExcludeLeafMembers.AutoSize = true;
            this.chkExcludeLeafMembers.Location = new System.Drawing.Point(23, 340);
            this.chkExcludeLeafMembers.Name = "chkExcludeLeafMembers";
            this.chkExcludeLeafMembers.Size = new System.Drawing.Size(205, 17);
            this.chkExcludeLeafMembers.TabIndex = 85;
            this.chkExcludeLeafMembers.Text = "Do not Create Book for Leaf Members";
            this.chkExcludeLeafMembers.UseVisualStyleBackColor = true;
            this.chkExcludeLeafMembers.Visible = false;
            // 
            // lblPublishTo
            // 
            this.lblPublishTo.AutoSize = true;
            this.lblPublishTo.Location = new System.Drawing.Point(20, 26);
            this.lblPublishTo.Name = "lblPublishTo";
            this.lblPublishTo.Size = new System.Drawing.Size(60, 13);
            this.lblPublishTo.TabIndex = 74;
            this.lblPublishTo.Text = "Publish To:";
            // 
            // pnlMemberSelection
            // 
            this.pnlMemberSelection.Controls.Add(this.rdoNamedRange);
            this.pnlMemberSelection.Controls.Add(this.rdoList);
            this.pnlMemberSelection.Controls.Add(this.rdoExpand);
            this.pnlMemberSelection.Location = new System.Drawing.Point(23, 122);
            this.pnlMemberSelection.Name = "pnlMemberSelection";
            this.pnlMemberSelection.Size = new System.Drawing.Size(382, 29);
            this.pnlMemberSelection.TabIndex = 73;
            // 
            // rdoNamedRange
            // 
            this.rdoNamedRange.AutoSize = true;
            this.rdoNamedRange.Location = new System.Drawing.Point(168, 6);
            this.rdoNamedRange.Name = "rdoNamedRange";
            this.rdoNamedRange.Size = new System.Drawing.Size(94, 17);
            this.rdoNamedRange.TabIndex = 69;
            this.rdoNamedRange.Text = "Named Range";
            this.rdoNamedRange.UseVisualStyleBackColor = true;
            // 
            // rdoList
            // 
            this.rdoList.AutoSize = true;
            this.rdoList.Location = new System.Drawing.Point(101, 6);
            this.rdoList.Name = "rdoList";
            this.rdoList.Size = new System.Drawing.Size(41, 17);
            this.rdoList.TabIndex = 68;
            this.rdoList.Text = "List";
            this.rdoList.UseVisualStyleBackColor = true;
            // 
            // rdoExpand
            // 
            this.rdoExpand.AutoSize = true;
            this.rdoExpand.Checked = true;
            this.rdoExpand.Location = new System.Drawing.Point(5, 6);
            this.rdoExpand.Name = "rdoExpand";
            this.rdoExpand.Size = new System.Drawing.Size(61, 17);
            this.rdoExpand.TabIndex = 67;
            this.rdoExpand.TabStop = true;
            this.rdoExpand.Text = "Expand";
            this.rdoExpand.UseVisualStyleBackColor = true;
            // 
            // pnlIteration
            // 
            this.pnlIteration.Controls.Add(this.rdoToWorksheet);
            this.pnlIteration.Controls.Add(this.rdoToWorkbook);
            this.pnlIteration.Location = new System.Drawing.Point(87, 20);
            this.pnlIteration.Name = "pnlIteration";
            this.pnlIteration.Size = new System.Drawing.Size(318, 24);
            this.pnlIteration.TabIndex = 72;
            // 
            // rdoToWorksheet
            // 
            this.rdoToWorksheet.AutoSize = true;
            this.rdoToWorksheet.Checked = true;
            this.rdoToWorksheet.Location = new System.Drawing.Point(127, 4);
            this.rdoToWorksheet.Name = "rdoToWorksheet";
            this.rdoToWorksheet.Size = new System.Drawing.Size(82, 17);
            this.rdoToWorksheet.TabIndex = 63;
            this.rdoToWorksheet.TabStop = true;
            this.rdoToWorksheet.Text = "Worksheets";
            this.rdoToWorksheet.UseVisualStyleBackColor = true;
            // 
            // rdoToWorkbook
            // 
            this.rdoToWorkbook.AutoSize = true;
            this.rdoToWorkbook.Location = new System.Drawing.Point(4, 4);
            this.rdoToWorkbook.Name = "rdoToWorkbook";
            this.rdoToWorkbook.Size = new System.Drawing.Size(80, 17);
            this.rdoToWorkbook.TabIndex = 62;
            this.rdoToWorkbook.Text = "Workbooks";
            this.rdoToWorkbook.UseVisualStyleBackColor = true;
            // 
            // gbExpandOptions
            // 
            this.gbExpandOptions.Controls.Add(this.rdoIncludeBaseLevel);
            this.gbExpandOptions.Controls.Add(this.rdoIncludeParentLevel);
            this.gbExpandOptions.Controls.Add(this.chkExcludeCurrentMbr);
            this.gbExpandOptions.Controls.Add(this.lblExpandLevels);
            this.gbExpandOptions.Controls.Add(this.txtExpandLevels);
            this.gbExpandOptions.Location = new System.Drawing.Point(23, 189);
            this.gbExpandOptions.Name = "gbExpandOptions";
            this.gbExpandOptions.Size = new System.Drawing.Size(382, 136);
            this.gbExpandOptions.TabIndex = 71;
            this.gbExpandOptions.TabStop = false;
            this.gbExpandOptions.Text = " Expand Options";
            // 
            // rdoIncludeBaseLevel
            // 
            this.rdoIncludeBaseLevel.AutoSize = true;
            this.rdoIncludeBaseLevel.Location = new System.Drawing.Point(28, 97);
            this.rdoIncludeBaseLevel.Name = "rdoIncludeBaseLevel";
            this.rdoIncludeBaseLevel.Size = new System.Drawing.Size(186, 17);
            this.rdoIncludeBaseLevel.TabIndex = 4;
            this.rdoIncludeBaseLevel.Text = "Only Include Base Level Members";
            this.rdoIncludeBaseLevel.UseVisualStyleBackColor = true;
            // 
            // rdoIncludeParentLevel
            // 
            this.rdoIncludeParentLevel.AutoSize = true;
            this.rdoIncludeParentLevel.Checked = true;
            this.rdoIncludeParentLevel.Location = new System.Drawing.Point(28, 74);
            this.rdoIncludeParentLevel.Name = "rdoIncludeParentLevel";
            this.rdoIncludeParentLevel.Size = new System.Drawing.Size(169, 17);
            this.rdoIncludeParentLevel.TabIndex = 3;
            this.rdoIncludeParentLevel.TabStop = true;
            this.rdoIncludeParentLevel.Text = "Include Parent Level Members";
            this.rdoIncludeParentLevel.UseVisualStyleBackColor = true;
            // 
            // chkExcludeCurrentMbr
            // 
            this.chkExcludeCurrentMbr.AutoSize = true;
            this.chkExcludeCurrentMbr.Location = new System.Drawing.Point(28, 51);
            this.chkExcludeCurrentMbr.Name = "chkExcludeCurrentMbr";
            this.chkExcludeCurrentMbr.Size = new System.Drawing.Size(142, 17);
            this.chkExcludeCurrentMbr.TabIndex = 2;
            this.chkExcludeCurrentMbr.Text = "Exclude Current Member";
            this.chkExcludeCurrentMbr.UseVisualStyleBackColor = true;
            // 
            // lblExpandLevels
            // 
            this.lblExpandLevels.AutoSize = true;
            this.lblExpandLevels.Location = new System.Drawing.Point(46, 25);
            this.lblExpandLevels.Name = "lblExpandLevels";
            this.lblExpandLevels.Size = new System.Drawing.Size(111, 13);
            this.lblExpandLevels.TabIndex = 1;
            this.lblExpandLevels.Text = "# of Levels to Expand";
            // 
            // txtExpandLevels
            // 
            this.txtExpandLevels.Location = new System.Drawing.Point(6, 22);
            this.txtExpandLevels.Name = "txtExpandLevels";
            this.txtExpandLevels.Size = new System.Drawing.Size(36, 20);
            this.txtExpandLevels.TabIndex = 0;
            // 
            // cboNamedRange
            // 
            this.cboNamedRange.BackColor = System.Drawing.Color.White;
            this.cboNamedRange.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cboNamedRange.FormattingEnabled = true;
            this.cboNamedRange.Location = new System.Drawing.Point(23, 160);
            this.cboNamedRange.Name = "cboNamedRange";
            this.cboNamedRange.Size = new System.Drawing.Size(382, 21);
            this.cboNamedRange.TabIndex = 70;
            this.cboNamedRange.Visible = false;
            // 
            // txtMember
            // 
            this.txtMember.Location = new System.Drawing.Point(23, 161);
            this.txtMember.Name = "txtMember";
            this.txtMember.Size = new System.Drawing.Size(382, 20);
            this.txtMember.TabIndex = 69;
            // 
            // btnMemberSelect
            // 
            this.btnMemberSelect.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnMemberSelect.Location = new System.Drawing.Point(407, 159);
            this.btnMemberSelect.Name = "btnMemberSelect";
            this.btnMemberSelect.Size = new System.Drawing.Size(24, 23);
            this.btnMemberSelect.TabIndex = 68;
            this.btnMemberSelect.Text = "...";
            this.btnMemberSelect.UseVisualStyleBackColor = true;
            this.btnMemberSelect.Click += new System.EventHandler(this.OnSelectMembersClicked);
            // 
            // lstMember
            // 
            this.lstMember.FormattingEnabled = true;
            this.lstMember.Location = new System.Drawing.Point(23, 160);
            this.lstMember.Name = "lstMember";
            this.lstMember.Size = new System.Drawing.Size(382, 173);
            this.lstMember.TabIndex = 67;
            this.lstMember.Visible = false;
            // 
            // lblMemberSelectionType
            // 
            this.lblMemberSelectionType.AutoSize = true;
            this.lblMemberSelectionType.Location = new System.Drawing.Point(20, 103);
            this.lblMemberSelectionType.Name = "lblMemberSelectionType";
            this.lblMemberSelectionType.Size = new System.Drawing.Size(119, 13);
            this.lblMemberSelectionType.TabIndex = 64;
            this.lblMemberSelectionType.Text = "Member Selection Type";
            // 
            // cboDimension
            // 
            this.cboDimension.BackColor = System.Drawing.Color.White;
            this.cboDimension.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cboDimension.FormattingEnabled = true;
            this.cboDimension.Location = new System.Drawing.Point(23, 69);
            this.cboDimension.Name = "cboDimension";
            this.cboDimension.Size = new System.Drawing.Size(382, 21);
            this.cboDimension.TabIndex = 62;
            // 
            // lblDimension
            // 
            this.lblDimension.AutoSize = true;
            this.lblDimension.Location = new System.Drawing.Point(20, 53);
            this.lblDimension.Name = "lblDimension";
            this.lblDimension.Size = new System.Drawing.Size(56, 13);
            this.lblDimension.TabIndex = 0;
            this.lblDimension.Text = "Dimension";
            // 
            // gbBookEmail
            // 
            this.gbBookEmail.Controls.Add(this.txtBookEmailMessage);
            this.gbBookEmail.Controls.Add(this.txtBookEmailSubject);
            this.gbBookEmail.Controls.Add(this.txtBookEmailSendto);
            this.gbBookEmail.Controls.Add(this.lblBookEmailMessage);
            this.gbBookEmail.Controls.Add(this.lblBookEmailSubject);
            this.gbBookEmail.Controls.Add(this.lblBookEmailSendto);
            this.gbBookEmail.Location = new System.Drawing.Point(400, 12);
            this.gbBookEmail.Name = "gbBookEmail";
            this.gbBookEmail.Size = new System.Drawing.Size(450, 426);
            this.gbBookEmail.TabIndex = 42;
            this.gbBookEmail.TabStop = false;
            this.gbBookEmail.Text = " Email ";
            // 
            // txtBookEmailMessage
            // 
            this.txtBookEmailMessage.Location = new System.Drawing.Point(20, 157);
            this.txtBookEmailMessage.Multiline = true;
            this.txtBookEmailMessage.Name = "txtBookEmailMessage";
            this.txtBookEmailMessage.Size = new System.Drawing.Size(412, 93);
            this.txtBookEmailMessage.TabIndex = 10;
            // 
            // txtBookEmailSubject
            // 
            this.txtBookEmailSubject.Location = new System.Drawing.Point(20, 113);
            this.txtBookEmailSubject.Name = "txtBookEmailSubject";
            this.txtBookEmailSubject.Size = new System.Drawing.Size(412, 20);
            this.txtBookEmailSubject.TabIndex = 9;
            // 
            // txtBookEmailSendto
            // 
            this.txtBookEmailSendto.Location = new System.Drawing.Point(20, 38);
            this.txtBookEmailSendto.Multiline = true;
            this.txtBookEmailSendto.Name = "txtBookEmailSendto";
            this.txtBookEmailSendto.Size = new System.Drawing.Size(412, 50);
            this.txtBookEmailSendto.TabIndex = 8;
            // 
            // lblBookEmailMessage
            // 
            this.lblBookEmailMessage.AutoSize = true;
            this.lblBookEmailMessage.Location = new System.Drawing.Point(18, 141);
            this.lblBookEmailMessage.Name = "lblBookEmailMessage";
            this.lblBookEmailMessage.Size = new System.Drawing.Size(50, 13);
            this.lblBookEmailMessage.TabIndex = 7;
            this.lblBookEmailMessage.Text = "Message";
            // 
            // lblBookEmailSubject
            // 
            this.lblBookEmailSubject.AutoSize = true;
            this.lblBookEmailSubject.Location = new System.Drawing.Point(18, 97);
            this.lblBookEmailSubject.Name = "lblBookEmailSubject";
            this.lblBookEmailSubject.Size = new System.Drawing.Size(43, 13);
            this.lblBookEmailSubject.TabIndex = 6;
            this.lblBookEmailSubject.Text = "Subject";
            // 
            // lblBookEmailSendto
            // 
            this.lblBookEmailSendto.AutoSize = true;
            this.lblBookEmailSendto.Location = new System.Drawing.Point(18, 22);
            this.lblBookEmailSendto.Name = "lblBookEmailSendto";
            this.lblBookEmailSendto.Size = new System.Drawing.Size(48, 13);
            this.lblBookEmailSendto.TabIndex = 5;
            this.lblBookEmailSendto.Text = "Send To";
            // 
            // chkSortWSTabs
            // 
            this.chkSortWSTabs.AutoSize = true;
            this.chkSortWSTabs.Location = new System.Drawing.Point(302, 87);
            this.chkSortWSTabs.Name = "chkSortWSTabs";
            this.chkSortWSTabs.Size = new System.Drawing.Size(127, 17);
            this.chkSortWSTabs.TabIndex = 4;
            this.chkSortWSTabs.Text = "Sort Worksheet Tabs";
            this.chkSortWSTabs.UseVisualStyleBackColor = true;
            // 
            // frmBookPublisher
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(864, 479);
            this.Controls.Add(this.gbBook);
            this.Controls.Add(this.gbDynamicFilter);
            this.Controls.Add(this.gbFixedFilters);
            this.Controls.Add(this.gbBookEmail);
            this.Controls.Add(this.btnPublish);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.treeViewBook);
            this.Controls.Add(this.gbReport);
            this.Controls.Add(this.gbWorkbook);
            this.Name = "frmBookPublisher";
            this.Text = "Book Publisher";
            this.Load += new System.EventHandler(this.InitializeControls);
            this.Shown += new System.EventHandler(this.OnFormResized);
            this.gbBook.ResumeLayout(false);
            this.gbBook.PerformLayout();
            this.gbFixedFilters.ResumeLayout(false);
            this.gbFixedFilters.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvReportSlicer)).EndInit();
            this.gbWorkbook.ResumeLayout(false);
            this.gbWorkbook.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxPublishFileNameTip)).EndInit();
            this.gbEmail.ResumeLayout(false);
            this.gbEmail.PerformLayout();
            this.gbReport.ResumeLayout(false);
            this.gbReport.PerformLayout();
            this.gbDFReport.ResumeLayout(false);
            this.gbDFReport.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxTemplateWSNameTip)).EndInit();
            this.gbCachedReport.ResumeLayout(false);
            this.gbCachedReport.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxTemplateWBNameTip)).EndInit();
            this.gbDynamicFilter.ResumeLayout(false);
            this.gbDynamicFilter.PerformLayout();
            this.pnlMemberSelection.ResumeLayout(false);
            this.pnlMemberSelection.PerformLayout();
            this.pnlIteration.ResumeLayout(false);
            this.pnlIteration.PerformLayout();
            this.gbExpandOptions.ResumeLayout(false);
            this.gbExpandOptions.PerformLayout();
            this.gbBookEmail.ResumeLayout(false);
            this.gbBookEmail.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
