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
            this.bookTree = new System.Windows.Forms.TreeView();
            this.refreshButton = new System.Windows.Forms.Button();
            this.closeButton = new System.Windows.Forms.Button();
            this.helpButton = new System.Windows.Forms.Button();
            this.workbookGroup = new System.Windows.Forms.GroupBox();
            this.cacheEnabledCheck = new System.Windows.Forms.CheckBox();
            this.cacheNameLabel = new System.Windows.Forms.Label();
            this.createOutlineCheck = new System.Windows.Forms.CheckBox();
            this.createIndexCheck = new System.Windows.Forms.CheckBox();
            this.emailFormatCombo = new System.Windows.Forms.ComboBox();
            this.attachPdfCheck = new System.Windows.Forms.CheckBox();
            this.clearFolderCheck = new System.Windows.Forms.CheckBox();
            this.runButton = new System.Windows.Forms.Button();
            this.publishPathBox = new System.Windows.Forms.TextBox();
            this.workbookNameLabel = new System.Windows.Forms.Label();
            this.emailGroup = new System.Windows.Forms.GroupBox();
            this.formatLabel = new System.Windows.Forms.Label();
            this.formatCombo = new System.Windows.Forms.ComboBox();
            this.dimensionLabel = new System.Windows.Forms.Label();
            this.filtersGrid = new System.Windows.Forms.DataGridView();
            this.dimensionColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.valueColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.reportGroup = new System.Windows.Forms.GroupBox();
            this.topLeftPicture = new System.Windows.Forms.PictureBox();
            this.cacheAutoCheck = new System.Windows.Forms.CheckBox();
            this.sendCopyCheck = new System.Windows.Forms.CheckBox();
            this.optionsGroup = new System.Windows.Forms.GroupBox();
            this.subjectBox = new System.Windows.Forms.TextBox();
            this.recipientBox = new System.Windows.Forms.TextBox();
            this.messageBox = new System.Windows.Forms.TextBox();
            this.subjectLabel = new System.Windows.Forms.Label();
            this.recipientLabel = new System.Windows.Forms.Label();
            this.messageLabel = new System.Windows.Forms.Label();
            this.publishFileNameBox = new System.Windows.Forms.TextBox();
            this.sheetNameLabel = new System.Windows.Forms.Label();
            this.sendEmailRadio = new System.Windows.Forms.RadioButton();
            this.saveFileRadio = new System.Windows.Forms.RadioButton();
            this.filterGroup = new System.Windows.Forms.GroupBox();
            this.dimensionGroup = new System.Windows.Forms.GroupBox();
            this.topRightPicture = new System.Windows.Forms.PictureBox();
            this.dimensionBox = new System.Windows.Forms.TextBox();
            this.dimensionHintLabel = new System.Windows.Forms.Label();
            this.addFilterButton = new System.Windows.Forms.Button();
            this.filterValueBox = new System.Windows.Forms.TextBox();
            this.filterValueLabel = new System.Windows.Forms.Label();
            this.filterNameBox = new System.Windows.Forms.TextBox();
            this.filterNameLabel = new System.Windows.Forms.Label();
            this.cacheGroup = new System.Windows.Forms.GroupBox();
            this.bottomPicture = new System.Windows.Forms.PictureBox();
            this.cacheBox = new System.Windows.Forms.TextBox();
            this.cacheLabel = new System.Windows.Forms.Label();
            this.clearCacheButton = new System.Windows.Forms.Button();
            this.cachePathBox = new System.Windows.Forms.TextBox();
            this.cachePathLabel = new System.Windows.Forms.Label();
            this.includeHiddenCheck = new System.Windows.Forms.CheckBox();
            this.sheetGroup = new System.Windows.Forms.GroupBox();
            this.moveUpButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.cacheExcludeLeafCheck = new System.Windows.Forms.CheckBox();
            this.sheetTitleLabel = new System.Windows.Forms.Label();
            this.rightPanel = new System.Windows.Forms.Panel();
            this.csvRadio = new System.Windows.Forms.RadioButton();
            this.htmlRadio = new System.Windows.Forms.RadioButton();
            this.expandTypeRadio = new System.Windows.Forms.RadioButton();
            this.leftPanel = new System.Windows.Forms.Panel();
            this.iterateSheetsRadio = new System.Windows.Forms.RadioButton();
            this.excelRadio = new System.Windows.Forms.RadioButton();
            this.expandGroup = new System.Windows.Forms.GroupBox();
            this.singleReportRadio = new System.Windows.Forms.RadioButton();
            this.exportAllRadio = new System.Windows.Forms.RadioButton();
            this.autoRefreshCheck = new System.Windows.Forms.CheckBox();
            this.pathLabel = new System.Windows.Forms.Label();
            this.expandLevelsBox = new System.Windows.Forms.TextBox();
            this.listCombo = new System.Windows.Forms.ComboBox();
            this.expandMembersBox = new System.Windows.Forms.TextBox();
            this.browseButton = new System.Windows.Forms.Button();
            this.listMembersBox = new System.Windows.Forms.ListBox();
            this.memberLabel = new System.Windows.Forms.Label();
            this.dimensionCombo = new System.Windows.Forms.ComboBox();
            this.valueLabel = new System.Windows.Forms.Label();
            this.smtpGroup = new System.Windows.Forms.GroupBox();
            this.bookEmailMessageBox = new System.Windows.Forms.TextBox();
            this.bookEmailSubjectBox = new System.Windows.Forms.TextBox();
            this.bookEmailSendToBox = new System.Windows.Forms.TextBox();
            this.smtpHostLabel = new System.Windows.Forms.Label();
            this.smtpPortLabel = new System.Windows.Forms.Label();
            this.smtpUserLabel = new System.Windows.Forms.Label();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.enabledCheck = new System.Windows.Forms.CheckBox();
            this.workbookGroup.SuspendLayout();
            this.emailGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.filtersGrid)).BeginInit();
            this.reportGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.topLeftPicture)).BeginInit();
            this.optionsGroup.SuspendLayout();
            this.filterGroup.SuspendLayout();
            this.dimensionGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.topRightPicture)).BeginInit();
            this.cacheGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bottomPicture)).BeginInit();
            this.sheetGroup.SuspendLayout();
            this.rightPanel.SuspendLayout();
            this.leftPanel.SuspendLayout();
            this.expandGroup.SuspendLayout();
            this.smtpGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // treeViewBook
            // 
            this.bookTree.FullRowSelect = true;
            this.bookTree.HideSelection = false;
            this.bookTree.Location = new System.Drawing.Point(12, 12);
            this.bookTree.Name = "treeViewBook";
            this.bookTree.Size = new System.Drawing.Size(380, 426);
            this.bookTree.TabIndex = 0;
            this.bookTree.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.OnTreeBeforeSelect);
            this.bookTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.TreeViewAfterSelect);
            this.bookTree.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnTreeMouseDown);
            // 
            // btnCancel
            // 
            this.refreshButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.refreshButton.Location = new System.Drawing.Point(776, 444);
            this.refreshButton.Name = "btnCancel";
            this.refreshButton.Size = new System.Drawing.Size(75, 23);
            this.refreshButton.TabIndex = 36;
            this.refreshButton.Text = "Cancel";
            this.refreshButton.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.closeButton.Location = new System.Drawing.Point(695, 444);
            this.closeButton.Name = "btnOK";
            this.closeButton.Size = new System.Drawing.Size(75, 23);
            this.closeButton.TabIndex = 35;
            this.closeButton.Text = "OK";
            this.closeButton.UseVisualStyleBackColor = true;
            this.closeButton.Click += new System.EventHandler(this.SaveButtonClick);
            // 
            // btnPublish
            // 
            this.helpButton.Location = new System.Drawing.Point(614, 444);
            this.helpButton.Name = "btnPublish";
            this.helpButton.Size = new System.Drawing.Size(75, 23);
            this.helpButton.TabIndex = 34;
            this.helpButton.Text = "Publish";
            this.helpButton.UseVisualStyleBackColor = true;
            this.helpButton.Click += new System.EventHandler(this.OnPublishClicked);
            // 
            // gbBook
            // 
            this.workbookGroup.Controls.Add(this.cacheEnabledCheck);
            this.workbookGroup.Controls.Add(this.cacheNameLabel);
            this.workbookGroup.Controls.Add(this.createOutlineCheck);
            this.workbookGroup.Controls.Add(this.createIndexCheck);
            this.workbookGroup.Controls.Add(this.emailFormatCombo);
            this.workbookGroup.Controls.Add(this.attachPdfCheck);
            this.workbookGroup.Controls.Add(this.clearFolderCheck);
            this.workbookGroup.Controls.Add(this.runButton);
            this.workbookGroup.Controls.Add(this.publishPathBox);
            this.workbookGroup.Controls.Add(this.workbookNameLabel);
            this.workbookGroup.Location = new System.Drawing.Point(400, 12);
            this.workbookGroup.Name = "gbBook";
            this.workbookGroup.Size = new System.Drawing.Size(450, 426);
            this.workbookGroup.TabIndex = 37;
            this.workbookGroup.TabStop = false;
            this.workbookGroup.Text = " Book ";
            // 
            // chkUseCachedReports
            // 
            this.cacheEnabledCheck.AutoSize = true;
            this.cacheEnabledCheck.Location = new System.Drawing.Point(20, 179);
            this.cacheEnabledCheck.Name = "chkUseCachedReports";
            this.cacheEnabledCheck.Size = new System.Drawing.Size(125, 17);
            this.cacheEnabledCheck.TabIndex = 6;
            this.cacheEnabledCheck.Text = "Use Cached Reports";
            this.cacheEnabledCheck.UseVisualStyleBackColor = true;
            this.cacheEnabledCheck.CheckedChanged += new System.EventHandler(this.OnFixedFiltersToggled);
            // 
            // lblLoadDefinitionList
            // 
            this.cacheNameLabel.AutoSize = true;
            this.cacheNameLabel.Location = new System.Drawing.Point(18, 213);
            this.cacheNameLabel.Name = "lblLoadDefinitionList";
            this.cacheNameLabel.Size = new System.Drawing.Size(162, 13);
            this.cacheNameLabel.TabIndex = 74;
            this.cacheNameLabel.Text = "Load Definition from zallaNor List";
            // 
            // chkBookOutline
            // 
            this.createOutlineCheck.AutoSize = true;
            this.createOutlineCheck.Location = new System.Drawing.Point(20, 77);
            this.createOutlineCheck.Name = "chkBookOutline";
            this.createOutlineCheck.Size = new System.Drawing.Size(121, 17);
            this.createOutlineCheck.TabIndex = 2;
            this.createOutlineCheck.Text = "Create Book Outline";
            this.createOutlineCheck.UseVisualStyleBackColor = true;
            // 
            // chkPublishIndex
            // 
            this.createIndexCheck.AutoSize = true;
            this.createIndexCheck.Location = new System.Drawing.Point(20, 103);
            this.createIndexCheck.Name = "chkPublishIndex";
            this.createIndexCheck.Size = new System.Drawing.Size(154, 17);
            this.createIndexCheck.TabIndex = 3;
            this.createIndexCheck.Text = "Create Published File Index";
            this.createIndexCheck.UseVisualStyleBackColor = true;
            // 
            // cbodFLists
            // 
            this.emailFormatCombo.BackColor = System.Drawing.Color.White;
            this.emailFormatCombo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.emailFormatCombo.FormattingEnabled = true;
            this.emailFormatCombo.Location = new System.Drawing.Point(20, 231);
            this.emailFormatCombo.Name = "cbodFLists";
            this.emailFormatCombo.Size = new System.Drawing.Size(398, 21);
            this.emailFormatCombo.TabIndex = 7;
            // 
            // chkEmailReports
            // 
            this.attachPdfCheck.AutoSize = true;
            this.attachPdfCheck.Location = new System.Drawing.Point(20, 155);
            this.attachPdfCheck.Name = "chkEmailReports";
            this.attachPdfCheck.Size = new System.Drawing.Size(91, 17);
            this.attachPdfCheck.TabIndex = 5;
            this.attachPdfCheck.Text = "Email Reports";
            this.attachPdfCheck.UseVisualStyleBackColor = true;
            // 
            // chkClearReports
            // 
            this.clearFolderCheck.AutoSize = true;
            this.clearFolderCheck.Location = new System.Drawing.Point(20, 129);
            this.clearFolderCheck.Name = "chkClearReports";
            this.clearFolderCheck.Size = new System.Drawing.Size(196, 17);
            this.clearFolderCheck.TabIndex = 4;
            this.clearFolderCheck.Text = "Clear All Reports in Published Folder";
            this.clearFolderCheck.UseVisualStyleBackColor = true;
            // 
            // btnPublishPath
            // 
            this.runButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.runButton.Location = new System.Drawing.Point(419, 47);
            this.runButton.Name = "btnPublishPath";
            this.runButton.Size = new System.Drawing.Size(24, 23);
            this.runButton.TabIndex = 8;
            this.runButton.Text = "...";
            this.runButton.UseVisualStyleBackColor = true;
            this.runButton.Click += new System.EventHandler(this.BrowsePublishPathClick);
            // 
            // txtPublishPath
            // 
            this.publishPathBox.Location = new System.Drawing.Point(20, 49);
            this.publishPathBox.Name = "txtPublishPath";
            this.publishPathBox.Size = new System.Drawing.Size(398, 20);
            this.publishPathBox.TabIndex = 1;
            // 
            // lblPublishPath
            // 
            this.workbookNameLabel.AutoSize = true;
            this.workbookNameLabel.Location = new System.Drawing.Point(20, 30);
            this.workbookNameLabel.Name = "lblPublishPath";
            this.workbookNameLabel.Size = new System.Drawing.Size(85, 13);
            this.workbookNameLabel.TabIndex = 0;
            this.workbookNameLabel.Text = "Publish to Folder";
            // 
            // gbFixedFilters
            // 
            this.emailGroup.Controls.Add(this.formatLabel);
            this.emailGroup.Controls.Add(this.formatCombo);
            this.emailGroup.Controls.Add(this.dimensionLabel);
            this.emailGroup.Controls.Add(this.filtersGrid);
            this.emailGroup.Location = new System.Drawing.Point(400, 12);
            this.emailGroup.Name = "gbFixedFilters";
            this.emailGroup.Size = new System.Drawing.Size(450, 426);
            this.emailGroup.TabIndex = 38;
            this.emailGroup.TabStop = false;
            this.emailGroup.Text = " Fixed Filters ";
            // 
            // lblModel
            // 
            this.formatLabel.AutoSize = true;
            this.formatLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.formatLabel.Location = new System.Drawing.Point(18, 30);
            this.formatLabel.Name = "lblModel";
            this.formatLabel.Size = new System.Drawing.Size(45, 13);
            this.formatLabel.TabIndex = 60;
            this.formatLabel.Text = "Model:";
            // 
            // cboModel
            // 
            this.formatCombo.BackColor = System.Drawing.Color.White;
            this.formatCombo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.formatCombo.FormattingEnabled = true;
            this.formatCombo.Location = new System.Drawing.Point(74, 26);
            this.formatCombo.Name = "cboModel";
            this.formatCombo.Size = new System.Drawing.Size(362, 21);
            this.formatCombo.TabIndex = 61;
            this.formatCombo.SelectedIndexChanged += new System.EventHandler(this.ModelComboChanged);
            // 
            // lblReportSlicer
            // 
            this.dimensionLabel.AutoSize = true;
            this.dimensionLabel.BackColor = System.Drawing.SystemColors.Control;
            this.dimensionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dimensionLabel.Location = new System.Drawing.Point(18, 58);
            this.dimensionLabel.Name = "lblReportSlicer";
            this.dimensionLabel.Size = new System.Drawing.Size(39, 13);
            this.dimensionLabel.TabIndex = 62;
            this.dimensionLabel.Text = "Slicer";
            // 
            // dgvReportSlicer
            // 
            this.filtersGrid.AllowUserToAddRows = false;
            this.filtersGrid.AllowUserToDeleteRows = false;
            this.filtersGrid.AllowUserToResizeRows = false;
            this.filtersGrid.BackgroundColor = System.Drawing.SystemColors.Control;
            this.filtersGrid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.filtersGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.filtersGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dimensionColumn,
            this.valueColumn});
            this.filtersGrid.Location = new System.Drawing.Point(20, 76);
            this.filtersGrid.MultiSelect = false;
            this.filtersGrid.Name = "dgvReportSlicer";
            this.filtersGrid.ReadOnly = true;
            this.filtersGrid.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.filtersGrid.RowHeadersVisible = false;
            this.filtersGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.filtersGrid.Size = new System.Drawing.Size(416, 344);
            this.filtersGrid.TabIndex = 63;
            this.filtersGrid.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.ReportGridCellClick);
            // 
            // dataGridViewTextBoxColumn1
            // 
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            this.dimensionColumn.DefaultCellStyle = dataGridViewCellStyle3;
            this.dimensionColumn.HeaderText = "Dimension";
            this.dimensionColumn.Name = "dataGridViewTextBoxColumn1";
            this.dimensionColumn.ReadOnly = true;
            this.dimensionColumn.Width = 160;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.valueColumn.HeaderText = "Member Label";
            this.valueColumn.Name = "dataGridViewTextBoxColumn2";
            this.valueColumn.ReadOnly = true;
            this.valueColumn.Width = 220;
            // 
            // gbWorkbook
            // 
            this.reportGroup.Controls.Add(this.enabledCheck);
            this.reportGroup.Controls.Add(this.topLeftPicture);
            this.reportGroup.Controls.Add(this.cacheAutoCheck);
            this.reportGroup.Controls.Add(this.sendCopyCheck);
            this.reportGroup.Controls.Add(this.optionsGroup);
            this.reportGroup.Controls.Add(this.publishFileNameBox);
            this.reportGroup.Controls.Add(this.sheetNameLabel);
            this.reportGroup.Controls.Add(this.sendEmailRadio);
            this.reportGroup.Controls.Add(this.saveFileRadio);
            this.reportGroup.Location = new System.Drawing.Point(400, 12);
            this.reportGroup.Name = "gbWorkbook";
            this.reportGroup.Size = new System.Drawing.Size(450, 426);
            this.reportGroup.TabIndex = 39;
            this.reportGroup.TabStop = false;
            this.reportGroup.Text = "Workbook";
            // 
            // pbxPublishFileNameTip
            // 
            this.topLeftPicture.Image = ((System.Drawing.Image)(PublisherPicture.GetImage()));
            this.topLeftPicture.InitialImage = ImageHolder.Picture;
            this.topLeftPicture.Location = new System.Drawing.Point(430, 63);
            this.topLeftPicture.Name = "pbxPublishFileNameTip";
            this.topLeftPicture.Size = new System.Drawing.Size(16, 16);
            this.topLeftPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.topLeftPicture.TabIndex = 19;
            this.topLeftPicture.TabStop = false;
            // 
            // chkCreateIndexPublishedWS
            // 
            this.cacheAutoCheck.AutoSize = true;
            this.cacheAutoCheck.Location = new System.Drawing.Point(20, 87);
            this.cacheAutoCheck.Name = "chkCreateIndexPublishedWS";
            this.cacheAutoCheck.Size = new System.Drawing.Size(207, 17);
            this.cacheAutoCheck.TabIndex = 3;
            this.cacheAutoCheck.Text = "Create Index of Published Worksheets";
            this.cacheAutoCheck.UseVisualStyleBackColor = true;
            // 
            // chkWBDisabled
            // 
            this.sendCopyCheck.AutoSize = true;
            this.sendCopyCheck.Location = new System.Drawing.Point(362, 23);
            this.sendCopyCheck.Name = "chkWBDisabled";
            this.sendCopyCheck.Size = new System.Drawing.Size(67, 17);
            this.sendCopyCheck.TabIndex = 7;
            this.sendCopyCheck.Text = "Disabled";
            this.sendCopyCheck.UseVisualStyleBackColor = true;
            // 
            // gbEmail
            // 
            this.optionsGroup.Controls.Add(this.subjectBox);
            this.optionsGroup.Controls.Add(this.recipientBox);
            this.optionsGroup.Controls.Add(this.messageBox);
            this.optionsGroup.Controls.Add(this.subjectLabel);
            this.optionsGroup.Controls.Add(this.recipientLabel);
            this.optionsGroup.Controls.Add(this.messageLabel);
            this.optionsGroup.Location = new System.Drawing.Point(20, 113);
            this.optionsGroup.Name = "gbEmail";
            this.optionsGroup.Size = new System.Drawing.Size(416, 307);
            this.optionsGroup.TabIndex = 6;
            this.optionsGroup.TabStop = false;
            this.optionsGroup.Text = " Email ";
            // 
            // txtEmailMessage
            // 
            this.subjectBox.Location = new System.Drawing.Point(12, 157);
            this.subjectBox.Multiline = true;
            this.subjectBox.Name = "txtEmailMessage";
            this.subjectBox.Size = new System.Drawing.Size(397, 144);
            this.subjectBox.TabIndex = 7;
            // 
            // txtEmailSubject
            // 
            this.recipientBox.Location = new System.Drawing.Point(12, 113);
            this.recipientBox.Name = "txtEmailSubject";
            this.recipientBox.Size = new System.Drawing.Size(397, 20);
            this.recipientBox.TabIndex = 6;
            // 
            // txtEmailSendTo
            // 
            this.messageBox.Location = new System.Drawing.Point(12, 38);
            this.messageBox.Multiline = true;
            this.messageBox.Name = "txtEmailSendTo";
            this.messageBox.Size = new System.Drawing.Size(397, 50);
            this.messageBox.TabIndex = 5;
            // 
            // lblEmailMessage
            // 
            this.subjectLabel.AutoSize = true;
            this.subjectLabel.Location = new System.Drawing.Point(9, 141);
            this.subjectLabel.Name = "lblEmailMessage";
            this.subjectLabel.Size = new System.Drawing.Size(50, 13);
            this.subjectLabel.TabIndex = 7;
            this.subjectLabel.Text = "Message";
            // 
            // lblEmailSubject
            // 
            this.recipientLabel.AutoSize = true;
            this.recipientLabel.Location = new System.Drawing.Point(9, 97);
            this.recipientLabel.Name = "lblEmailSubject";
            this.recipientLabel.Size = new System.Drawing.Size(43, 13);
            this.recipientLabel.TabIndex = 6;
            this.recipientLabel.Text = "Subject";
            // 
            // lblEmailSendTo
            // 
            this.messageLabel.AutoSize = true;
            this.messageLabel.Location = new System.Drawing.Point(9, 22);
            this.messageLabel.Name = "lblEmailSendTo";
            this.messageLabel.Size = new System.Drawing.Size(48, 13);
            this.messageLabel.TabIndex = 5;
            this.messageLabel.Text = "Send To";
            // 
            // txtPublishFileName
            // 
            this.publishFileNameBox.Location = new System.Drawing.Point(20, 62);
            this.publishFileNameBox.Name = "txtPublishFileName";
            this.publishFileNameBox.Size = new System.Drawing.Size(409, 20);
            this.publishFileNameBox.TabIndex = 2;
            // 
            // lblPublishFile
            // 
            this.sheetNameLabel.AutoSize = true;
            this.sheetNameLabel.Location = new System.Drawing.Point(17, 46);
            this.sheetNameLabel.Name = "lblPublishFile";
            this.sheetNameLabel.Size = new System.Drawing.Size(103, 13);
            this.sheetNameLabel.TabIndex = 2;
            this.sheetNameLabel.Text = "Publish to File Name";
            // 
            // rdoPDF
            // 
            this.sendEmailRadio.AutoSize = true;
            this.sendEmailRadio.Location = new System.Drawing.Point(155, 22);
            this.sendEmailRadio.Name = "rdoPDF";
            this.sendEmailRadio.Size = new System.Drawing.Size(65, 17);
            this.sendEmailRadio.TabIndex = 1;
            this.sendEmailRadio.Text = "PDF File";
            this.sendEmailRadio.UseVisualStyleBackColor = true;
            // 
            // rdoExcelWB
            // 
            this.saveFileRadio.AutoSize = true;
            this.saveFileRadio.Checked = true;
            this.saveFileRadio.Location = new System.Drawing.Point(20, 21);
            this.saveFileRadio.Name = "rdoExcelWB";
            this.saveFileRadio.Size = new System.Drawing.Size(104, 17);
            this.saveFileRadio.TabIndex = 0;
            this.saveFileRadio.TabStop = true;
            this.saveFileRadio.Text = "Excel Workbook";
            this.saveFileRadio.UseVisualStyleBackColor = true;
            // 
            // gbReport
            // 
            this.filterGroup.Controls.Add(this.dimensionGroup);
            this.filterGroup.Controls.Add(this.cacheGroup);
            this.filterGroup.Controls.Add(this.includeHiddenCheck);
            this.filterGroup.Location = new System.Drawing.Point(400, 12);
            this.filterGroup.Name = "gbReport";
            this.filterGroup.Size = new System.Drawing.Size(450, 426);
            this.filterGroup.TabIndex = 40;
            this.filterGroup.TabStop = false;
            this.filterGroup.Text = "Report";
            // 
            // gbDFReport
            // 
            this.dimensionGroup.Controls.Add(this.topRightPicture);
            this.dimensionGroup.Controls.Add(this.dimensionBox);
            this.dimensionGroup.Controls.Add(this.dimensionHintLabel);
            this.dimensionGroup.Controls.Add(this.addFilterButton);
            this.dimensionGroup.Controls.Add(this.filterValueBox);
            this.dimensionGroup.Controls.Add(this.filterValueLabel);
            this.dimensionGroup.Controls.Add(this.filterNameBox);
            this.dimensionGroup.Controls.Add(this.filterNameLabel);
            this.dimensionGroup.Location = new System.Drawing.Point(20, 60);
            this.dimensionGroup.Name = "gbDFReport";
            this.dimensionGroup.Size = new System.Drawing.Size(415, 173);
            this.dimensionGroup.TabIndex = 72;
            this.dimensionGroup.TabStop = false;
            this.dimensionGroup.Text = " Dynamic Report ";
            // 
            // pbxTemplateWSNameTip
            // 
            this.topRightPicture.Image = ((System.Drawing.Image)(PublisherPicture.GetImage()));
            this.topRightPicture.InitialImage = ImageHolder.Picture;
            this.topRightPicture.Location = new System.Drawing.Point(385, 127);
            this.topRightPicture.Name = "pbxTemplateWSNameTip";
            this.topRightPicture.Size = new System.Drawing.Size(16, 16);
            this.topRightPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.topRightPicture.TabIndex = 79;
            this.topRightPicture.TabStop = false;
            // 
            // txtTemplateWSName
            // 
            this.dimensionBox.Location = new System.Drawing.Point(9, 125);
            this.dimensionBox.Name = "txtTemplateWSName";
            this.dimensionBox.Size = new System.Drawing.Size(374, 20);
            this.dimensionBox.TabIndex = 78;
            // 
            // lblTemplateWSName
            // 
            this.dimensionHintLabel.AutoSize = true;
            this.dimensionHintLabel.Location = new System.Drawing.Point(6, 109);
            this.dimensionHintLabel.Name = "lblTemplateWSName";
            this.dimensionHintLabel.Size = new System.Drawing.Size(152, 13);
            this.dimensionHintLabel.TabIndex = 77;
            this.dimensionHintLabel.Text = "Template for Worksheet Name";
            // 
            // btnSelectWS
            // 
            this.addFilterButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.addFilterButton.Location = new System.Drawing.Point(385, 37);
            this.addFilterButton.Name = "btnSelectWS";
            this.addFilterButton.Size = new System.Drawing.Size(24, 23);
            this.addFilterButton.TabIndex = 76;
            this.addFilterButton.Text = "...";
            this.addFilterButton.UseVisualStyleBackColor = true;
            this.addFilterButton.Click += new System.EventHandler(this.OnSelectReportClicked);
            // 
            // txtReportWorksheet
            // 
            this.filterValueBox.Location = new System.Drawing.Point(9, 82);
            this.filterValueBox.Name = "txtReportWorksheet";
            this.filterValueBox.ReadOnly = true;
            this.filterValueBox.Size = new System.Drawing.Size(373, 20);
            this.filterValueBox.TabIndex = 75;
            // 
            // lblReportWorksheet
            // 
            this.filterValueLabel.AutoSize = true;
            this.filterValueLabel.Location = new System.Drawing.Point(6, 66);
            this.filterValueLabel.Name = "lblReportWorksheet";
            this.filterValueLabel.Size = new System.Drawing.Size(62, 13);
            this.filterValueLabel.TabIndex = 74;
            this.filterValueLabel.Text = "Worksheet:";
            // 
            // txtReportWorkbook
            // 
            this.filterNameBox.Location = new System.Drawing.Point(9, 39);
            this.filterNameBox.Name = "txtReportWorkbook";
            this.filterNameBox.ReadOnly = true;
            this.filterNameBox.Size = new System.Drawing.Size(375, 20);
            this.filterNameBox.TabIndex = 73;
            // 
            // lblReportWorkbook
            // 
            this.filterNameLabel.AutoSize = true;
            this.filterNameLabel.Location = new System.Drawing.Point(6, 23);
            this.filterNameLabel.Name = "lblReportWorkbook";
            this.filterNameLabel.Size = new System.Drawing.Size(57, 13);
            this.filterNameLabel.TabIndex = 72;
            this.filterNameLabel.Text = "Workbook";
            // 
            // gbCachedReport
            // 
            this.cacheGroup.Controls.Add(this.bottomPicture);
            this.cacheGroup.Controls.Add(this.cacheBox);
            this.cacheGroup.Controls.Add(this.cacheLabel);
            this.cacheGroup.Controls.Add(this.clearCacheButton);
            this.cacheGroup.Controls.Add(this.cachePathBox);
            this.cacheGroup.Controls.Add(this.cachePathLabel);
            this.cacheGroup.Location = new System.Drawing.Point(20, 60);
            this.cacheGroup.Name = "gbCachedReport";
            this.cacheGroup.Size = new System.Drawing.Size(414, 160);
            this.cacheGroup.TabIndex = 75;
            this.cacheGroup.TabStop = false;
            this.cacheGroup.Text = " Cached Report ";
            this.cacheGroup.Visible = false;
            // 
            // pbxTemplateWBNameTip
            // 
            this.bottomPicture.Image = ((System.Drawing.Image)(PublisherPicture.GetImage()));
            this.bottomPicture.InitialImage = ImageHolder.Picture;
            this.bottomPicture.Location = new System.Drawing.Point(385, 86);
            this.bottomPicture.Name = "pbxTemplateWBNameTip";
            this.bottomPicture.Size = new System.Drawing.Size(16, 16);
            this.bottomPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.bottomPicture.TabIndex = 84;
            this.bottomPicture.TabStop = false;
            // 
            // txtCachedWBTemplate
            // 
            this.cacheBox.Location = new System.Drawing.Point(9, 85);
            this.cacheBox.Name = "txtCachedWBTemplate";
            this.cacheBox.Size = new System.Drawing.Size(374, 20);
            this.cacheBox.TabIndex = 83;
            // 
            // lblCachedWBTemplate
            // 
            this.cacheLabel.AutoSize = true;
            this.cacheLabel.Location = new System.Drawing.Point(6, 67);
            this.cacheLabel.Name = "lblCachedWBTemplate";
            this.cacheLabel.Size = new System.Drawing.Size(150, 13);
            this.cacheLabel.TabIndex = 82;
            this.cacheLabel.Text = "Template for Workbook Name";
            // 
            // btnPublishedCachePath
            // 
            this.clearCacheButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.clearCacheButton.Location = new System.Drawing.Point(385, 37);
            this.clearCacheButton.Name = "btnPublishedCachePath";
            this.clearCacheButton.Size = new System.Drawing.Size(24, 23);
            this.clearCacheButton.TabIndex = 81;
            this.clearCacheButton.Text = "...";
            this.clearCacheButton.UseVisualStyleBackColor = true;
            this.clearCacheButton.Click += new System.EventHandler(this.OnBrowseFolderClicked);
            // 
            // txtPublishedCachePath
            // 
            this.cachePathBox.Location = new System.Drawing.Point(9, 39);
            this.cachePathBox.Name = "txtPublishedCachePath";
            this.cachePathBox.ReadOnly = true;
            this.cachePathBox.Size = new System.Drawing.Size(375, 20);
            this.cachePathBox.TabIndex = 80;
            // 
            // lblPublishedCachePath
            // 
            this.cachePathLabel.AutoSize = true;
            this.cachePathLabel.Location = new System.Drawing.Point(6, 23);
            this.cachePathLabel.Name = "lblPublishedCachePath";
            this.cachePathLabel.Size = new System.Drawing.Size(112, 13);
            this.cachePathLabel.TabIndex = 79;
            this.cachePathLabel.Text = "Published Cache Path";
            // 
            // chkWorksheetDisabled
            // 
            this.includeHiddenCheck.AutoSize = true;
            this.includeHiddenCheck.Location = new System.Drawing.Point(368, 28);
            this.includeHiddenCheck.Name = "chkWorksheetDisabled";
            this.includeHiddenCheck.Size = new System.Drawing.Size(67, 17);
            this.includeHiddenCheck.TabIndex = 4;
            this.includeHiddenCheck.Text = "Disabled";
            this.includeHiddenCheck.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.includeHiddenCheck.UseVisualStyleBackColor = true;
            // 
            // gbDynamicFilter
            // 
            this.sheetGroup.Controls.Add(this.moveUpButton);
            this.sheetGroup.Controls.Add(this.cancelButton);
            this.sheetGroup.Controls.Add(this.cacheExcludeLeafCheck);
            this.sheetGroup.Controls.Add(this.sheetTitleLabel);
            this.sheetGroup.Controls.Add(this.rightPanel);
            this.sheetGroup.Controls.Add(this.leftPanel);
            this.sheetGroup.Controls.Add(this.expandGroup);
            this.sheetGroup.Controls.Add(this.listCombo);
            this.sheetGroup.Controls.Add(this.expandMembersBox);
            this.sheetGroup.Controls.Add(this.browseButton);
            this.sheetGroup.Controls.Add(this.listMembersBox);
            this.sheetGroup.Controls.Add(this.memberLabel);
            this.sheetGroup.Controls.Add(this.dimensionCombo);
            this.sheetGroup.Controls.Add(this.valueLabel);
            this.sheetGroup.Location = new System.Drawing.Point(400, 12);
            this.sheetGroup.Name = "gbDynamicFilter";
            this.sheetGroup.Size = new System.Drawing.Size(450, 426);
            this.sheetGroup.TabIndex = 41;
            this.sheetGroup.TabStop = false;
            this.sheetGroup.Text = " Dynamic Filter ";
            // 
            // btnShiftDown
            // 
            this.moveUpButton.Image = ((System.Drawing.Image)(SharedHolder98.GetImage()));
            this.moveUpButton.Location = new System.Drawing.Point(407, 214);
            this.moveUpButton.Name = "btnShiftDown";
            this.moveUpButton.Size = new System.Drawing.Size(24, 22);
            this.moveUpButton.TabIndex = 87;
            this.moveUpButton.UseVisualStyleBackColor = true;
            this.moveUpButton.Visible = false;
            this.moveUpButton.Click += new System.EventHandler(this.OnMoveDownClicked);
            // 
            // btnShiftUp
            // 
            this.cancelButton.Image = ((System.Drawing.Image)(StateHolder082.GetImage()));
            this.cancelButton.Location = new System.Drawing.Point(407, 186);
            this.cancelButton.Name = "btnShiftUp";
            this.cancelButton.Size = new System.Drawing.Size(24, 22);
            this.cancelButton.TabIndex = 86;
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Visible = false;
            this.cancelButton.Click += new System.EventHandler(this.OnMoveUpClicked);
            // 
            // chkExcludeLeafMembers
            // 
            this.cacheExcludeLeafCheck.AutoSize = true;
            this.cacheExcludeLeafCheck.Location = new System.Drawing.Point(23, 340);
            this.cacheExcludeLeafCheck.Name = "chkExcludeLeafMembers";
            this.cacheExcludeLeafCheck.Size = new System.Drawing.Size(205, 17);
            this.cacheExcludeLeafCheck.TabIndex = 85;
            this.cacheExcludeLeafCheck.Text = "Do not Create Book for Leaf Members";
            this.cacheExcludeLeafCheck.UseVisualStyleBackColor = true;
            this.cacheExcludeLeafCheck.Visible = false;
            // 
            // lblPublishTo
            // 
            this.sheetTitleLabel.AutoSize = true;
            this.sheetTitleLabel.Location = new System.Drawing.Point(20, 26);
            this.sheetTitleLabel.Name = "lblPublishTo";
            this.sheetTitleLabel.Size = new System.Drawing.Size(60, 13);
            this.sheetTitleLabel.TabIndex = 74;
            this.sheetTitleLabel.Text = "Publish To:";
            // 
            // pnlMemberSelection
            // 
            this.rightPanel.Controls.Add(this.csvRadio);
            this.rightPanel.Controls.Add(this.htmlRadio);
            this.rightPanel.Controls.Add(this.expandTypeRadio);
            this.rightPanel.Location = new System.Drawing.Point(23, 122);
            this.rightPanel.Name = "pnlMemberSelection";
            this.rightPanel.Size = new System.Drawing.Size(382, 29);
            this.rightPanel.TabIndex = 73;
            // 
            // rdoNamedRange
            // 
            this.csvRadio.AutoSize = true;
            this.csvRadio.Location = new System.Drawing.Point(168, 6);
            this.csvRadio.Name = "rdoNamedRange";
            this.csvRadio.Size = new System.Drawing.Size(94, 17);
            this.csvRadio.TabIndex = 69;
            this.csvRadio.Text = "Named Range";
            this.csvRadio.UseVisualStyleBackColor = true;
            // 
            // rdoList
            // 
            this.htmlRadio.AutoSize = true;
            this.htmlRadio.Location = new System.Drawing.Point(101, 6);
            this.htmlRadio.Name = "rdoList";
            this.htmlRadio.Size = new System.Drawing.Size(41, 17);
            this.htmlRadio.TabIndex = 68;
            this.htmlRadio.Text = "List";
            this.htmlRadio.UseVisualStyleBackColor = true;
            // 
            // rdoExpand
            // 
            this.expandTypeRadio.AutoSize = true;
            this.expandTypeRadio.Checked = true;
            this.expandTypeRadio.Location = new System.Drawing.Point(5, 6);
            this.expandTypeRadio.Name = "rdoExpand";
            this.expandTypeRadio.Size = new System.Drawing.Size(61, 17);
            this.expandTypeRadio.TabIndex = 67;
            this.expandTypeRadio.TabStop = true;
            this.expandTypeRadio.Text = "Expand";
            this.expandTypeRadio.UseVisualStyleBackColor = true;
            // 
            // pnlIteration
            // 
            this.leftPanel.Controls.Add(this.iterateSheetsRadio);
            this.leftPanel.Controls.Add(this.excelRadio);
            this.leftPanel.Location = new System.Drawing.Point(87, 20);
            this.leftPanel.Name = "pnlIteration";
            this.leftPanel.Size = new System.Drawing.Size(318, 24);
            this.leftPanel.TabIndex = 72;
            // 
            // rdoToWorksheet
            // 
            this.iterateSheetsRadio.AutoSize = true;
            this.iterateSheetsRadio.Checked = true;
            this.iterateSheetsRadio.Location = new System.Drawing.Point(127, 4);
            this.iterateSheetsRadio.Name = "rdoToWorksheet";
            this.iterateSheetsRadio.Size = new System.Drawing.Size(82, 17);
            this.iterateSheetsRadio.TabIndex = 63;
            this.iterateSheetsRadio.TabStop = true;
            this.iterateSheetsRadio.Text = "Worksheets";
            this.iterateSheetsRadio.UseVisualStyleBackColor = true;
            // 
            // rdoToWorkbook
            // 
            this.excelRadio.AutoSize = true;
            this.excelRadio.Location = new System.Drawing.Point(4, 4);
            this.excelRadio.Name = "rdoToWorkbook";
            this.excelRadio.Size = new System.Drawing.Size(80, 17);
            this.excelRadio.TabIndex = 62;
            this.excelRadio.Text = "Workbooks";
            this.excelRadio.UseVisualStyleBackColor = true;
            // 
            // gbExpandOptions
            // 
            this.expandGroup.Controls.Add(this.singleReportRadio);
            this.expandGroup.Controls.Add(this.exportAllRadio);
            this.expandGroup.Controls.Add(this.autoRefreshCheck);
            this.expandGroup.Controls.Add(this.pathLabel);
            this.expandGroup.Controls.Add(this.expandLevelsBox);
            this.expandGroup.Location = new System.Drawing.Point(23, 189);
            this.expandGroup.Name = "gbExpandOptions";
            this.expandGroup.Size = new System.Drawing.Size(382, 136);
            this.expandGroup.TabIndex = 71;
            this.expandGroup.TabStop = false;
            this.expandGroup.Text = " Expand Options";
            // 
            // rdoIncludeBaseLevel
            // 
            this.singleReportRadio.AutoSize = true;
            this.singleReportRadio.Location = new System.Drawing.Point(28, 97);
            this.singleReportRadio.Name = "rdoIncludeBaseLevel";
            this.singleReportRadio.Size = new System.Drawing.Size(186, 17);
            this.singleReportRadio.TabIndex = 4;
            this.singleReportRadio.Text = "Only Include Base Level Members";
            this.singleReportRadio.UseVisualStyleBackColor = true;
            // 
            // rdoIncludeParentLevel
            // 
            this.exportAllRadio.AutoSize = true;
            this.exportAllRadio.Checked = true;
            this.exportAllRadio.Location = new System.Drawing.Point(28, 74);
            this.exportAllRadio.Name = "rdoIncludeParentLevel";
            this.exportAllRadio.Size = new System.Drawing.Size(169, 17);
            this.exportAllRadio.TabIndex = 3;
            this.exportAllRadio.TabStop = true;
            this.exportAllRadio.Text = "Include Parent Level Members";
            this.exportAllRadio.UseVisualStyleBackColor = true;
            // 
            // chkExcludeCurrentMbr
            // 
            this.autoRefreshCheck.AutoSize = true;
            this.autoRefreshCheck.Location = new System.Drawing.Point(28, 51);
            this.autoRefreshCheck.Name = "chkExcludeCurrentMbr";
            this.autoRefreshCheck.Size = new System.Drawing.Size(142, 17);
            this.autoRefreshCheck.TabIndex = 2;
            this.autoRefreshCheck.Text = "Exclude Current Member";
            this.autoRefreshCheck.UseVisualStyleBackColor = true;
            // 
            // lblExpandLevels
            // 
            this.pathLabel.AutoSize = true;
            this.pathLabel.Location = new System.Drawing.Point(46, 25);
            this.pathLabel.Name = "lblExpandLevels";
            this.pathLabel.Size = new System.Drawing.Size(111, 13);
            this.pathLabel.TabIndex = 1;
            this.pathLabel.Text = "# of Levels to Expand";
            // 
            // txtExpandLevels
            // 
            this.expandLevelsBox.Location = new System.Drawing.Point(6, 22);
            this.expandLevelsBox.Name = "txtExpandLevels";
            this.expandLevelsBox.Size = new System.Drawing.Size(36, 20);
            this.expandLevelsBox.TabIndex = 0;
            // 
            // cboNamedRange
            // 
            this.listCombo.BackColor = System.Drawing.Color.White;
            this.listCombo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listCombo.FormattingEnabled = true;
            this.listCombo.Location = new System.Drawing.Point(23, 160);
            this.listCombo.Name = "cboNamedRange";
            this.listCombo.Size = new System.Drawing.Size(382, 21);
            this.listCombo.TabIndex = 70;
            this.listCombo.Visible = false;
            // 
            // txtMember
            // 
            this.expandMembersBox.Location = new System.Drawing.Point(23, 161);
            this.expandMembersBox.Name = "txtMember";
            this.expandMembersBox.Size = new System.Drawing.Size(382, 20);
            this.expandMembersBox.TabIndex = 69;
            // 
            // btnMemberSelect
            // 
            this.browseButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.browseButton.Location = new System.Drawing.Point(407, 159);
            this.browseButton.Name = "btnMemberSelect";
            this.browseButton.Size = new System.Drawing.Size(24, 23);
            this.browseButton.TabIndex = 68;
            this.browseButton.Text = "...";
            this.browseButton.UseVisualStyleBackColor = true;
            this.browseButton.Click += new System.EventHandler(this.OnSelectMembersClicked);
            // 
            // lstMember
            // 
            this.listMembersBox.FormattingEnabled = true;
            this.listMembersBox.Location = new System.Drawing.Point(23, 160);
            this.listMembersBox.Name = "lstMember";
            this.listMembersBox.Size = new System.Drawing.Size(382, 173);
            this.listMembersBox.TabIndex = 67;
            this.listMembersBox.Visible = false;
            // 
            // lblMemberSelectionType
            // 
            this.memberLabel.AutoSize = true;
            this.memberLabel.Location = new System.Drawing.Point(20, 103);
            this.memberLabel.Name = "lblMemberSelectionType";
            this.memberLabel.Size = new System.Drawing.Size(119, 13);
            this.memberLabel.TabIndex = 64;
            this.memberLabel.Text = "Member Selection Type";
            // 
            // cboDimension
            // 
            this.dimensionCombo.BackColor = System.Drawing.Color.White;
            this.dimensionCombo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dimensionCombo.FormattingEnabled = true;
            this.dimensionCombo.Location = new System.Drawing.Point(23, 69);
            this.dimensionCombo.Name = "cboDimension";
            this.dimensionCombo.Size = new System.Drawing.Size(382, 21);
            this.dimensionCombo.TabIndex = 62;
            // 
            // lblDimension
            // 
            this.valueLabel.AutoSize = true;
            this.valueLabel.Location = new System.Drawing.Point(20, 53);
            this.valueLabel.Name = "lblDimension";
            this.valueLabel.Size = new System.Drawing.Size(56, 13);
            this.valueLabel.TabIndex = 0;
            this.valueLabel.Text = "Dimension";
            // 
            // gbBookEmail
            // 
            this.smtpGroup.Controls.Add(this.bookEmailMessageBox);
            this.smtpGroup.Controls.Add(this.bookEmailSubjectBox);
            this.smtpGroup.Controls.Add(this.bookEmailSendToBox);
            this.smtpGroup.Controls.Add(this.smtpHostLabel);
            this.smtpGroup.Controls.Add(this.smtpPortLabel);
            this.smtpGroup.Controls.Add(this.smtpUserLabel);
            this.smtpGroup.Location = new System.Drawing.Point(400, 12);
            this.smtpGroup.Name = "gbBookEmail";
            this.smtpGroup.Size = new System.Drawing.Size(450, 426);
            this.smtpGroup.TabIndex = 42;
            this.smtpGroup.TabStop = false;
            this.smtpGroup.Text = " Email ";
            // 
            // txtBookEmailMessage
            // 
            this.bookEmailMessageBox.Location = new System.Drawing.Point(20, 157);
            this.bookEmailMessageBox.Multiline = true;
            this.bookEmailMessageBox.Name = "txtBookEmailMessage";
            this.bookEmailMessageBox.Size = new System.Drawing.Size(412, 93);
            this.bookEmailMessageBox.TabIndex = 10;
            // 
            // txtBookEmailSubject
            // 
            this.bookEmailSubjectBox.Location = new System.Drawing.Point(20, 113);
            this.bookEmailSubjectBox.Name = "txtBookEmailSubject";
            this.bookEmailSubjectBox.Size = new System.Drawing.Size(412, 20);
            this.bookEmailSubjectBox.TabIndex = 9;
            // 
            // txtBookEmailSendto
            // 
            this.bookEmailSendToBox.Location = new System.Drawing.Point(20, 38);
            this.bookEmailSendToBox.Multiline = true;
            this.bookEmailSendToBox.Name = "txtBookEmailSendto";
            this.bookEmailSendToBox.Size = new System.Drawing.Size(412, 50);
            this.bookEmailSendToBox.TabIndex = 8;
            // 
            // lblBookEmailMessage
            // 
            this.smtpHostLabel.AutoSize = true;
            this.smtpHostLabel.Location = new System.Drawing.Point(18, 141);
            this.smtpHostLabel.Name = "lblBookEmailMessage";
            this.smtpHostLabel.Size = new System.Drawing.Size(50, 13);
            this.smtpHostLabel.TabIndex = 7;
            this.smtpHostLabel.Text = "Message";
            // 
            // lblBookEmailSubject
            // 
            this.smtpPortLabel.AutoSize = true;
            this.smtpPortLabel.Location = new System.Drawing.Point(18, 97);
            this.smtpPortLabel.Name = "lblBookEmailSubject";
            this.smtpPortLabel.Size = new System.Drawing.Size(43, 13);
            this.smtpPortLabel.TabIndex = 6;
            this.smtpPortLabel.Text = "Subject";
            // 
            // lblBookEmailSendto
            // 
            this.smtpUserLabel.AutoSize = true;
            this.smtpUserLabel.Location = new System.Drawing.Point(18, 22);
            this.smtpUserLabel.Name = "lblBookEmailSendto";
            this.smtpUserLabel.Size = new System.Drawing.Size(48, 13);
            this.smtpUserLabel.TabIndex = 5;
            this.smtpUserLabel.Text = "Send To";
            // 
            // chkSortWSTabs
            // 
            this.enabledCheck.AutoSize = true;
            this.enabledCheck.Location = new System.Drawing.Point(302, 87);
            this.enabledCheck.Name = "chkSortWSTabs";
            this.enabledCheck.Size = new System.Drawing.Size(127, 17);
            this.enabledCheck.TabIndex = 4;
            this.enabledCheck.Text = "Sort Worksheet Tabs";
            this.enabledCheck.UseVisualStyleBackColor = true;
            // 
            // frmBookPublisher
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.refreshButton;
            this.ClientSize = new System.Drawing.Size(864, 479);
            this.Controls.Add(this.workbookGroup);
            this.Controls.Add(this.sheetGroup);
            this.Controls.Add(this.emailGroup);
            this.Controls.Add(this.smtpGroup);
            this.Controls.Add(this.helpButton);
            this.Controls.Add(this.refreshButton);
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.bookTree);
            this.Controls.Add(this.filterGroup);
            this.Controls.Add(this.reportGroup);
            this.Name = "frmBookPublisher";
            this.Text = "Book Publisher";
            this.Load += new System.EventHandler(this.InitializeControls);
            this.Shown += new System.EventHandler(this.OnFormResized);
            this.workbookGroup.ResumeLayout(false);
            this.workbookGroup.PerformLayout();
            this.emailGroup.ResumeLayout(false);
            this.emailGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.filtersGrid)).EndInit();
            this.reportGroup.ResumeLayout(false);
            this.reportGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.topLeftPicture)).EndInit();
            this.optionsGroup.ResumeLayout(false);
            this.optionsGroup.PerformLayout();
            this.filterGroup.ResumeLayout(false);
            this.filterGroup.PerformLayout();
            this.dimensionGroup.ResumeLayout(false);
            this.dimensionGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.topRightPicture)).EndInit();
            this.cacheGroup.ResumeLayout(false);
            this.cacheGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bottomPicture)).EndInit();
            this.sheetGroup.ResumeLayout(false);
            this.sheetGroup.PerformLayout();
            this.rightPanel.ResumeLayout(false);
            this.rightPanel.PerformLayout();
            this.leftPanel.ResumeLayout(false);
            this.leftPanel.PerformLayout();
            this.expandGroup.ResumeLayout(false);
            this.expandGroup.PerformLayout();
            this.smtpGroup.ResumeLayout(false);
            this.smtpGroup.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
