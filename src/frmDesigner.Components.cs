/*
 * Builds the report designer window's controls, positions them and connects their events to
 * handlers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace pelroNix
{
    public partial class frmDesigner : Form
    {
        /// <summary>
        /// Layout is suspended throughout setup and resumed at the end, so controls lay out once.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle19 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle21 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle41 = new System.Windows.Forms.DataGridViewCellStyle();
            btnCancel = new System.Windows.Forms.Button();
            btnOK = new System.Windows.Forms.Button();
            btnDeleteReport = new System.Windows.Forms.Button();
            tabDesigner = new System.Windows.Forms.TabControl();
            tabBody = new System.Windows.Forms.TabPage();
            dgvCellSlicer = new System.Windows.Forms.DataGridView();
            slicerLabelColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            MemberLabel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            pgReportCell = new System.Windows.Forms.PropertyGrid();
            pnlRptDesigner = new System.Windows.Forms.Panel();
            layoutPanel = new System.Windows.Forms.TableLayoutPanel();
            btnRemoveSections = new System.Windows.Forms.Button();
            lblRows = new System.Windows.Forms.Label();
            lblColumns = new System.Windows.Forms.Label();
            tabReportOptions = new System.Windows.Forms.TabPage();
            chkCreateTupleDictionary = new System.Windows.Forms.CheckBox();
            lblDependantSheet = new System.Windows.Forms.Label();
            cboDependentSheet = new System.Windows.Forms.ComboBox();
            chkUseExcelFormatting = new System.Windows.Forms.CheckBox();
            lblFormatOptions = new System.Windows.Forms.Label();
            btnFormatOptions = new System.Windows.Forms.Button();
            dgvMacros = new System.Windows.Forms.DataGridView();
            dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            chkHideLockedDimensions = new System.Windows.Forms.CheckBox();
            chkMergeConditionalFormatting = new System.Windows.Forms.CheckBox();
            lblBackColor = new System.Windows.Forms.Label();
            lblFormulaExpansions = new System.Windows.Forms.Label();
            cboFormulaExpansions = new System.Windows.Forms.ComboBox();
            grbHeadingsInstructions = new System.Windows.Forms.GroupBox();
            txtInstructions = new System.Windows.Forms.TextBox();
            pnlReportType = new System.Windows.Forms.Panel();
            rbReport = new System.Windows.Forms.RadioButton();
            rbInput = new System.Windows.Forms.RadioButton();
            lblReportHeadings = new System.Windows.Forms.Label();
            dgvReportHeadings = new System.Windows.Forms.DataGridView();
            AlignLeft = new System.Windows.Forms.DataGridViewTextBoxColumn();
            AlignCenter = new System.Windows.Forms.DataGridViewTextBoxColumn();
            AlignRight = new System.Windows.Forms.DataGridViewTextBoxColumn();
            lblModel = new System.Windows.Forms.Label();
            cboModel = new System.Windows.Forms.ComboBox();
            btnInputBackColor = new System.Windows.Forms.Button();
            dgvReportSlicer = new System.Windows.Forms.DataGridView();
            RDimension = new System.Windows.Forms.DataGridViewTextBoxColumn();
            RMemberLabel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            lvHidden = new System.Windows.Forms.ListView();
            pnlBottom = new System.Windows.Forms.Panel();
            chkHidden = new System.Windows.Forms.CheckBox();
            lblHidden = new System.Windows.Forms.Label();
            btnShiftRight = new System.Windows.Forms.Button();
            pnlButtons = new System.Windows.Forms.Panel();
            btnShowHide = new System.Windows.Forms.Button();
            btnShiftDown = new System.Windows.Forms.Button();
            btnShiftUp = new System.Windows.Forms.Button();
            btnShiftLeft = new System.Windows.Forms.Button();
            tabDesigner.SuspendLayout();
            tabBody.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvCellSlicer).BeginInit();
            pnlRptDesigner.SuspendLayout();
            layoutPanel.SuspendLayout();
            tabReportOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvMacros).BeginInit();
            grbHeadingsInstructions.SuspendLayout();
            pnlReportType.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvReportHeadings).BeginInit();
            ((System.ComponentModel.ISupportInitialize)dgvReportSlicer).BeginInit();
            pnlBottom.SuspendLayout();
            pnlButtons.SuspendLayout();
            SuspendLayout();
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(1010, 3);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(74, 23);
            btnCancel.TabIndex = 102;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += new System.EventHandler(exportAndClose);
            // 
            // btnOK
            // 
            btnOK.Location = new System.Drawing.Point(930, 3);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(74, 23);
            btnOK.TabIndex = 101;
            btnOK.Text = "OK";
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += new System.EventHandler(OnOkClicked);
            // 
            // btnDeleteReport
            // 
            btnDeleteReport.Image = Helpers.DeleteImage.GetImage();
            btnDeleteReport.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnDeleteReport.Location = new System.Drawing.Point(9, 3);
            btnDeleteReport.Name = "btnDeleteReport";
            btnDeleteReport.Size = new System.Drawing.Size(127, 24);
            btnDeleteReport.TabIndex = 100;
            btnDeleteReport.Text = "Delete Report";
            btnDeleteReport.UseVisualStyleBackColor = true;
            btnDeleteReport.Click += new System.EventHandler(ConfirmDeleteReport);
            // 
            // tabDesigner
            // 
            tabDesigner.Controls.Add(tabBody);
            tabDesigner.Controls.Add(tabReportOptions);
            tabDesigner.Location = new System.Drawing.Point(1, 4);
            tabDesigner.Name = "tabDesigner";
            tabDesigner.SelectedIndex = 0;
            tabDesigner.Size = new System.Drawing.Size(1098, 594);
            tabDesigner.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            tabDesigner.TabIndex = 39;
            tabDesigner.Selected += new System.Windows.Forms.TabControlEventHandler(OnTabPageChanged);
            // 
            // tabBody
            // 
            tabBody.BackColor = System.Drawing.Color.White;
            tabBody.Controls.Add(dgvCellSlicer);
            tabBody.Controls.Add(pgReportCell);
            tabBody.Controls.Add(pnlRptDesigner);
            tabBody.Location = new System.Drawing.Point(4, 22);
            tabBody.Name = "tabBody";
            tabBody.Padding = new System.Windows.Forms.Padding(3);
            tabBody.Size = new System.Drawing.Size(1090, 568);
            tabBody.TabIndex = 0;
            tabBody.Text = "Body";
            // 
            // dgvCellSlicer
            // 
            dgvCellSlicer.AllowUserToAddRows = false;
            dgvCellSlicer.AllowUserToDeleteRows = false;
            dgvCellSlicer.AllowUserToResizeRows = false;
            dgvCellSlicer.BackgroundColor = System.Drawing.SystemColors.Control;
            dgvCellSlicer.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            dgvCellSlicer.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            dgvCellSlicer.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvCellSlicer.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { slicerLabelColumn, MemberLabel });
            dgvCellSlicer.Location = new System.Drawing.Point(3, 336);
            dgvCellSlicer.MultiSelect = false;
            dgvCellSlicer.Name = "dgvCellSlicer";
            dgvCellSlicer.ReadOnly = true;
            dgvCellSlicer.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dgvCellSlicer.RowHeadersVisible = false;
            dgvCellSlicer.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            dgvCellSlicer.Size = new System.Drawing.Size(400, 226);
            dgvCellSlicer.TabIndex = 43;
            dgvCellSlicer.DoubleClick += new System.EventHandler(ExpandSelectedSection);
            dgvCellSlicer.Enter += new System.EventHandler(OnListViewGotFocus);
            dgvCellSlicer.Leave += new System.EventHandler(OnListViewLostFocus);
            // 
            // Dimension
            // 
            dataGridViewCellStyle19.BackColor = System.Drawing.SystemColors.Control;
            slicerLabelColumn.DefaultCellStyle = dataGridViewCellStyle19;
            slicerLabelColumn.HeaderText = "Dimension Slicer";
            slicerLabelColumn.Name = "Dimension";
            slicerLabelColumn.ReadOnly = true;
            slicerLabelColumn.Width = 160;
            // 
            // MemberLabel
            // 
            MemberLabel.HeaderText = "Member Label";
            MemberLabel.Name = "MemberLabel";
            MemberLabel.ReadOnly = true;
            MemberLabel.Width = 220;
            // 
            // pgReportCell
            // 
            pgReportCell.LineColor = System.Drawing.SystemColors.ControlDark;
            pgReportCell.Location = new System.Drawing.Point(3, 3);
            pgReportCell.Name = "pgReportCell";
            pgReportCell.Size = new System.Drawing.Size(400, 330);
            pgReportCell.TabIndex = 42;
            pgReportCell.ToolbarVisible = false;
            pgReportCell.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(OnPropertyValueChanged);
            pgReportCell.Enter += new System.EventHandler(EnableEditing);
            pgReportCell.Leave += new System.EventHandler(DisableEditing);
            // 
            // pnlRptDesigner
            // 
            pnlRptDesigner.AutoScroll = true;
            pnlRptDesigner.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            pnlRptDesigner.BackColor = System.Drawing.Color.White;
            pnlRptDesigner.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            pnlRptDesigner.Controls.Add(layoutPanel);
            pnlRptDesigner.Location = new System.Drawing.Point(409, 3);
            pnlRptDesigner.Name = "pnlRptDesigner";
            pnlRptDesigner.Size = new System.Drawing.Size(676, 558);
            pnlRptDesigner.TabIndex = 41;
            // 
            // tlpReport
            // 
            layoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            layoutPanel.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Single;
            layoutPanel.ColumnCount = 2;
            int tableLayoutPanel1 = layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            int tableLayoutPanel2 = layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            layoutPanel.Controls.Add(btnRemoveSections, 0, 0);
            layoutPanel.Controls.Add(lblRows, 1, 2);
            layoutPanel.Controls.Add(lblColumns, 1, 1);
            layoutPanel.Location = new System.Drawing.Point(0, 0);
            layoutPanel.Name = "tlpReport";
            layoutPanel.RowCount = 3;
            int tableLayoutPanel3 = layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            int tableLayoutPanel4 = layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            int tableLayoutPanel5 = layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            layoutPanel.Size = new System.Drawing.Size(144, 62);
            layoutPanel.TabIndex = 2;
            layoutPanel.CellPaint += new System.Windows.Forms.TableLayoutCellPaintEventHandler(PaintTableCell);
            layoutPanel.MouseClick += new System.Windows.Forms.MouseEventHandler(HandleTableMouseDown);
            // 
            // btnRemoveSections
            // 
            btnRemoveSections.AutoSize = true;
            btnRemoveSections.BackColor = System.Drawing.Color.Transparent;
            btnRemoveSections.FlatAppearance.BorderSize = 0;
            btnRemoveSections.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnRemoveSections.Image = Helpers.DeleteImage.GetImage();
            btnRemoveSections.Location = new System.Drawing.Point(4, 4);
            btnRemoveSections.Name = "btnRemoveSections";
            btnRemoveSections.Size = new System.Drawing.Size(30, 24);
            btnRemoveSections.TabIndex = 53;
            btnRemoveSections.UseVisualStyleBackColor = false;
            btnRemoveSections.Click += new System.EventHandler(DeleteCheckedRowsAndColumns);
            // 
            // lblRows
            // 
            lblRows.Anchor = System.Windows.Forms.AnchorStyles.Left;
            lblRows.AutoSize = true;
            lblRows.BackColor = System.Drawing.Color.PowderBlue;
            lblRows.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            lblRows.Location = new System.Drawing.Point(41, 47);
            lblRows.Name = "lblRows";
            lblRows.Size = new System.Drawing.Size(38, 13);
            lblRows.TabIndex = 6;
            lblRows.Text = "Rows";
            lblRows.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblColumns
            // 
            lblColumns.Anchor = System.Windows.Forms.AnchorStyles.Right;
            lblColumns.AutoSize = true;
            lblColumns.BackColor = System.Drawing.Color.PowderBlue;
            lblColumns.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            lblColumns.Location = new System.Drawing.Point(86, 32);
            lblColumns.Name = "lblColumns";
            lblColumns.Size = new System.Drawing.Size(54, 13);
            lblColumns.TabIndex = 5;
            lblColumns.Text = "Columns";
            lblColumns.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // tabReportOptions
            // 
            tabReportOptions.BackColor = System.Drawing.Color.White;
            tabReportOptions.Controls.Add(chkCreateTupleDictionary);
            tabReportOptions.Controls.Add(lblDependantSheet);
            tabReportOptions.Controls.Add(cboDependentSheet);
            tabReportOptions.Controls.Add(chkUseExcelFormatting);
            tabReportOptions.Controls.Add(lblFormatOptions);
            tabReportOptions.Controls.Add(btnFormatOptions);
            tabReportOptions.Controls.Add(dgvMacros);
            tabReportOptions.Controls.Add(chkHideLockedDimensions);
            tabReportOptions.Controls.Add(chkMergeConditionalFormatting);
            tabReportOptions.Controls.Add(lblBackColor);
            tabReportOptions.Controls.Add(lblFormulaExpansions);
            tabReportOptions.Controls.Add(cboFormulaExpansions);
            tabReportOptions.Controls.Add(grbHeadingsInstructions);
            tabReportOptions.Controls.Add(pnlReportType);
            tabReportOptions.Controls.Add(lblReportHeadings);
            tabReportOptions.Controls.Add(dgvReportHeadings);
            tabReportOptions.Controls.Add(lblModel);
            tabReportOptions.Controls.Add(cboModel);
            tabReportOptions.Controls.Add(btnInputBackColor);
            tabReportOptions.Controls.Add(dgvReportSlicer);
            tabReportOptions.Location = new System.Drawing.Point(4, 22);
            tabReportOptions.Name = "tabReportOptions";
            tabReportOptions.Padding = new System.Windows.Forms.Padding(3);
            tabReportOptions.Size = new System.Drawing.Size(1090, 568);
            tabReportOptions.TabIndex = 1;
            tabReportOptions.Text = "Options";
            // 
            // chkCreateTupleDictionary
            // 
            chkCreateTupleDictionary.AutoSize = true;
            chkCreateTupleDictionary.Checked = true;
            chkCreateTupleDictionary.CheckState = System.Windows.Forms.CheckState.Checked;
            chkCreateTupleDictionary.Location = new System.Drawing.Point(547, 275);
            chkCreateTupleDictionary.Name = "chkCreateTupleDictionary";
            chkCreateTupleDictionary.Size = new System.Drawing.Size(137, 17);
            chkCreateTupleDictionary.TabIndex = 64;
            chkCreateTupleDictionary.Text = "Create Tuple Dictionary";
            chkCreateTupleDictionary.UseVisualStyleBackColor = true;
            chkCreateTupleDictionary.CheckedChanged += new System.EventHandler(OnCreateTuplesChanged);
            // 
            // lblDependantSheet
            // 
            lblDependantSheet.AutoSize = true;
            lblDependantSheet.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            lblDependantSheet.Location = new System.Drawing.Point(7, 260);
            lblDependantSheet.Name = "lblDependantSheet";
            lblDependantSheet.Size = new System.Drawing.Size(134, 13);
            lblDependantSheet.TabIndex = 57;
            lblDependantSheet.Text = "Dependent Worksheet";
            // 
            // cboDependentSheet
            // 
            cboDependentSheet.BackColor = System.Drawing.Color.White;
            cboDependentSheet.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            cboDependentSheet.FormattingEnabled = true;
            cboDependentSheet.Location = new System.Drawing.Point(147, 257);
            cboDependentSheet.Name = "cboDependentSheet";
            cboDependentSheet.Size = new System.Drawing.Size(257, 21);
            cboDependentSheet.TabIndex = 57;
            cboDependentSheet.SelectedIndexChanged += new System.EventHandler(OnDependentWsChanged);
            // 
            // chkUseExcelFormatting
            // 
            chkUseExcelFormatting.AutoSize = true;
            chkUseExcelFormatting.Checked = true;
            chkUseExcelFormatting.CheckState = System.Windows.Forms.CheckState.Checked;
            chkUseExcelFormatting.Location = new System.Drawing.Point(547, 252);
            chkUseExcelFormatting.Name = "chkUseExcelFormatting";
            chkUseExcelFormatting.Size = new System.Drawing.Size(126, 17);
            chkUseExcelFormatting.TabIndex = 63;
            chkUseExcelFormatting.Text = "Use Excel Formatting";
            chkUseExcelFormatting.UseVisualStyleBackColor = true;
            chkUseExcelFormatting.CheckedChanged += new System.EventHandler(OnUseExcelFormattingChanged);
            // 
            // lblFormatOptions
            // 
            lblFormatOptions.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            lblFormatOptions.Location = new System.Drawing.Point(478, 16);
            lblFormatOptions.Name = "lblFormatOptions";
            lblFormatOptions.Size = new System.Drawing.Size(62, 23);
            lblFormatOptions.TabIndex = 65;
            lblFormatOptions.Text = "<Default>";
            lblFormatOptions.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnFormatOptions
            // 
            btnFormatOptions.Location = new System.Drawing.Point(373, 16);
            btnFormatOptions.Name = "btnFormatOptions";
            btnFormatOptions.Size = new System.Drawing.Size(100, 23);
            btnFormatOptions.TabIndex = 64;
            btnFormatOptions.Text = "Format Options";
            btnFormatOptions.UseVisualStyleBackColor = true;
            btnFormatOptions.Click += new System.EventHandler(EditFormattingOptions);
            // 
            // dgvMacros
            // 
            dgvMacros.AllowUserToAddRows = false;
            dgvMacros.AllowUserToDeleteRows = false;
            dgvMacros.AllowUserToResizeColumns = false;
            dgvMacros.AllowUserToResizeRows = false;
            dgvMacros.BackgroundColor = System.Drawing.SystemColors.Control;
            dgvMacros.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            dgvMacros.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvMacros.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { dataGridViewTextBoxColumn1, dataGridViewTextBoxColumn2 });
            dgvMacros.Location = new System.Drawing.Point(547, 318);
            dgvMacros.MultiSelect = false;
            dgvMacros.Name = "dgvMacros";
            dgvMacros.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dgvMacros.RowHeadersVisible = false;
            dgvMacros.RowHeadersWidth = 24;
            dgvMacros.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            dgvMacros.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            dgvMacros.Size = new System.Drawing.Size(410, 115);
            dgvMacros.TabIndex = 65;
            // 
            // Action
            // 
            dataGridViewCellStyle8.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewTextBoxColumn1.DefaultCellStyle = dataGridViewCellStyle8;
            dataGridViewTextBoxColumn1.HeaderText = "Action";
            dataGridViewTextBoxColumn1.MaxInputLength = 50;
            dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // Macro
            // 
            dataGridViewTextBoxColumn2.HeaderText = "Macro";
            dataGridViewTextBoxColumn2.MaxInputLength = 500;
            dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            dataGridViewTextBoxColumn2.Width = 300;
            // 
            // chkHideLockedDimensions
            // 
            chkHideLockedDimensions.AutoSize = true;
            chkHideLockedDimensions.Location = new System.Drawing.Point(547, 229);
            chkHideLockedDimensions.Name = "chkHideLockedDimensions";
            chkHideLockedDimensions.Size = new System.Drawing.Size(144, 17);
            chkHideLockedDimensions.TabIndex = 62;
            chkHideLockedDimensions.Text = "Hide Locked Dimensions";
            chkHideLockedDimensions.UseVisualStyleBackColor = true;
            chkHideLockedDimensions.CheckedChanged += new System.EventHandler(OnHideLockedDimensionsChanged);
            // 
            // chkMergeConditionalFormatting
            // 
            chkMergeConditionalFormatting.AutoSize = true;
            chkMergeConditionalFormatting.Location = new System.Drawing.Point(547, 206);
            chkMergeConditionalFormatting.Name = "chkMergeConditionalFormatting";
            chkMergeConditionalFormatting.Size = new System.Drawing.Size(163, 17);
            chkMergeConditionalFormatting.TabIndex = 61;
            chkMergeConditionalFormatting.Text = "Merge Conditional Formatting";
            chkMergeConditionalFormatting.UseVisualStyleBackColor = true;
            chkMergeConditionalFormatting.CheckedChanged += new System.EventHandler(OnMergeConditionalFormattingChanged);
            // 
            // lblBackColor
            // 
            lblBackColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            lblBackColor.Location = new System.Drawing.Point(312, 16);
            lblBackColor.Name = "lblBackColor";
            lblBackColor.Size = new System.Drawing.Size(50, 23);
            lblBackColor.TabIndex = 60;
            // 
            // lblFormulaExpansions
            // 
            lblFormulaExpansions.AutoSize = true;
            lblFormulaExpansions.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            lblFormulaExpansions.Location = new System.Drawing.Point(6, 207);
            lblFormulaExpansions.Name = "lblFormulaExpansions";
            lblFormulaExpansions.Size = new System.Drawing.Size(123, 13);
            lblFormulaExpansions.TabIndex = 54;
            lblFormulaExpansions.Text = "Formula Expansions:";
            // 
            // cboFormulaExpansions
            // 
            cboFormulaExpansions.BackColor = System.Drawing.Color.White;
            cboFormulaExpansions.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            cboFormulaExpansions.FormattingEnabled = true;
            cboFormulaExpansions.Location = new System.Drawing.Point(147, 204);
            cboFormulaExpansions.Name = "cboFormulaExpansions";
            cboFormulaExpansions.Size = new System.Drawing.Size(256, 21);
            cboFormulaExpansions.TabIndex = 55;
            cboFormulaExpansions.SelectedIndexChanged += new System.EventHandler(OnFormulaExpansionsChanged);
            // 
            // grbHeadingsInstructions
            // 
            grbHeadingsInstructions.Controls.Add(txtInstructions);
            grbHeadingsInstructions.Location = new System.Drawing.Point(547, 62);
            grbHeadingsInstructions.Name = "grbHeadingsInstructions";
            grbHeadingsInstructions.Size = new System.Drawing.Size(319, 124);
            grbHeadingsInstructions.TabIndex = 56;
            grbHeadingsInstructions.TabStop = false;
            grbHeadingsInstructions.Text = "Instructions";
            // 
            // txtInstructions
            // 
            txtInstructions.BorderStyle = System.Windows.Forms.BorderStyle.None;
            txtInstructions.Location = new System.Drawing.Point(6, 17);
            txtInstructions.Multiline = true;
            txtInstructions.Name = "txtInstructions";
            txtInstructions.ReadOnly = true;
            txtInstructions.Size = new System.Drawing.Size(306, 99);
            txtInstructions.TabIndex = 2;
            txtInstructions.TabStop = false;
            txtInstructions.Text = "Syntax to enable a dynamic headings using dimension members:\r\n \r\n{{Dimension:Prop" +
    "ertyName}} \r\n\r\nExample: Location - {{Entity:Description}}\r\nResult:    Location" +
    " - US East";
            // 
            // pnlReportType
            // 
            pnlReportType.AutoSize = true;
            pnlReportType.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            pnlReportType.Controls.Add(rbReport);
            pnlReportType.Controls.Add(rbInput);
            pnlReportType.Location = new System.Drawing.Point(6, 14);
            pnlReportType.Name = "pnlReportType";
            pnlReportType.Size = new System.Drawing.Size(189, 25);
            pnlReportType.TabIndex = 55;
            // 
            // rbReport
            // 
            rbReport.AutoSize = true;
            rbReport.Checked = true;
            rbReport.Location = new System.Drawing.Point(13, 5);
            rbReport.Name = "rbReport";
            rbReport.Size = new System.Drawing.Size(57, 17);
            rbReport.TabIndex = 47;
            rbReport.TabStop = true;
            rbReport.Text = "Report";
            rbReport.UseVisualStyleBackColor = true;
            rbReport.CheckedChanged += new System.EventHandler(ReportTypeChanged);
            // 
            // rbInput
            // 
            rbInput.AutoSize = true;
            rbInput.Location = new System.Drawing.Point(90, 5);
            rbInput.Name = "rbInput";
            rbInput.Size = new System.Drawing.Size(96, 17);
            rbInput.TabIndex = 48;
            rbInput.Text = "Input Template";
            rbInput.UseVisualStyleBackColor = true;
            rbInput.CheckedChanged += new System.EventHandler(ReportTypeChanged);
            // 
            // lblReportHeadings
            // 
            lblReportHeadings.AutoSize = true;
            lblReportHeadings.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            lblReportHeadings.Location = new System.Drawing.Point(6, 49);
            lblReportHeadings.Name = "lblReportHeadings";
            lblReportHeadings.Size = new System.Drawing.Size(102, 13);
            lblReportHeadings.TabIndex = 54;
            lblReportHeadings.Text = "Report Headings";
            // 
            // dgvReportHeadings
            // 
            dgvReportHeadings.AllowUserToResizeRows = false;
            dgvReportHeadings.BackgroundColor = System.Drawing.Color.White;
            dgvReportHeadings.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvReportHeadings.ColumnHeadersVisible = false;
            dgvReportHeadings.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { AlignLeft, AlignCenter, AlignRight });
            dgvReportHeadings.Location = new System.Drawing.Point(3, 68);
            dgvReportHeadings.Name = "dgvReportHeadings";
            dgvReportHeadings.RowHeadersWidth = 24;
            dgvReportHeadings.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            dgvReportHeadings.Size = new System.Drawing.Size(537, 116);
            dgvReportHeadings.TabIndex = 53;
            // 
            // AlignLeft
            // 
            AlignLeft.HeaderText = "Left";
            AlignLeft.Name = "AlignLeft";
            AlignLeft.Width = 200;
            // 
            // AlignCenter
            // 
            AlignCenter.HeaderText = "Center";
            AlignCenter.Name = "AlignCenter";
            AlignCenter.Width = 200;
            // 
            // AlignRight
            // 
            AlignRight.HeaderText = "Right";
            AlignRight.Name = "AlignRight";
            AlignRight.Width = 200;
            // 
            // lblModel
            // 
            lblModel.AutoSize = true;
            lblModel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            lblModel.Location = new System.Drawing.Point(6, 234);
            lblModel.Name = "lblModel";
            lblModel.Size = new System.Drawing.Size(45, 13);
            lblModel.TabIndex = 56;
            lblModel.Text = "Model:";
            // 
            // cboModel
            // 
            cboModel.BackColor = System.Drawing.Color.White;
            cboModel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            cboModel.FormattingEnabled = true;
            cboModel.Location = new System.Drawing.Point(147, 231);
            cboModel.Name = "cboModel";
            cboModel.Size = new System.Drawing.Size(256, 21);
            cboModel.TabIndex = 56;
            cboModel.SelectedIndexChanged += new System.EventHandler(RefreshReportModel);
            // 
            // btnInputBackColor
            // 
            btnInputBackColor.Location = new System.Drawing.Point(207, 16);
            btnInputBackColor.Name = "btnInputBackColor";
            btnInputBackColor.Size = new System.Drawing.Size(100, 23);
            btnInputBackColor.TabIndex = 49;
            btnInputBackColor.Text = "Input BackColor";
            btnInputBackColor.UseVisualStyleBackColor = true;
            btnInputBackColor.Click += new System.EventHandler(EditInputBackColor);
            // 
            // dgvReportSlicer
            // 
            dgvReportSlicer.AllowUserToAddRows = false;
            dgvReportSlicer.AllowUserToDeleteRows = false;
            dgvReportSlicer.AllowUserToResizeRows = false;
            dgvReportSlicer.BackgroundColor = System.Drawing.SystemColors.Control;
            dgvReportSlicer.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            dataGridViewCellStyle21.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle21.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle21.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            dataGridViewCellStyle21.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle21.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle21.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle21.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            dgvReportSlicer.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle21;
            dgvReportSlicer.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvReportSlicer.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { RDimension, RMemberLabel });
            dgvReportSlicer.Location = new System.Drawing.Point(3, 318);
            dgvReportSlicer.MultiSelect = false;
            dgvReportSlicer.Name = "dgvReportSlicer";
            dgvReportSlicer.ReadOnly = true;
            dgvReportSlicer.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dgvReportSlicer.RowHeadersVisible = false;
            dgvReportSlicer.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            dgvReportSlicer.Size = new System.Drawing.Size(400, 244);
            dgvReportSlicer.TabIndex = 59;
            dgvReportSlicer.DoubleClick += new System.EventHandler(ExpandReportSection);
            // 
            // RDimension
            // 
            dataGridViewCellStyle41.BackColor = System.Drawing.SystemColors.Control;
            RDimension.DefaultCellStyle = dataGridViewCellStyle41;
            RDimension.HeaderText = "Dimension Slicer";
            RDimension.Name = "RDimension";
            RDimension.ReadOnly = true;
            RDimension.Width = 160;
            // 
            // RMemberLabel
            // 
            RMemberLabel.HeaderText = "Member Label";
            RMemberLabel.Name = "RMemberLabel";
            RMemberLabel.ReadOnly = true;
            RMemberLabel.Width = 220;
            // 
            // lvHidden
            // 
            lvHidden.BorderStyle = System.Windows.Forms.BorderStyle.None;
            lvHidden.FullRowSelect = true;
            lvHidden.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            lvHidden.HideSelection = false;
            lvHidden.LabelWrap = false;
            lvHidden.Location = new System.Drawing.Point(4, 602);
            lvHidden.MultiSelect = false;
            lvHidden.Name = "lvHidden";
            lvHidden.Scrollable = false;
            lvHidden.Size = new System.Drawing.Size(137, 17);
            lvHidden.TabIndex = 44;
            lvHidden.UseCompatibleStateImageBehavior = false;
            lvHidden.View = System.Windows.Forms.View.Details;
            lvHidden.Visible = false;
            // 
            // pnlBottom
            // 
            pnlBottom.Controls.Add(chkHidden);
            pnlBottom.Controls.Add(btnCancel);
            pnlBottom.Controls.Add(btnDeleteReport);
            pnlBottom.Controls.Add(btnOK);
            pnlBottom.Location = new System.Drawing.Point(5, 598);
            pnlBottom.Name = "pnlBottom";
            pnlBottom.Size = new System.Drawing.Size(1088, 30);
            pnlBottom.TabIndex = 45;
            // 
            // chkHidden
            // 
            chkHidden.AutoSize = true;
            chkHidden.Location = new System.Drawing.Point(157, 7);
            chkHidden.Name = "chkHidden";
            chkHidden.Size = new System.Drawing.Size(50, 17);
            chkHidden.TabIndex = 49;
            chkHidden.Text = "9999";
            chkHidden.UseVisualStyleBackColor = true;
            chkHidden.Visible = false;
            // 
            // lblHidden
            // 
            lblHidden.AutoSize = true;
            lblHidden.Location = new System.Drawing.Point(422, 602);
            lblHidden.Name = "lblHidden";
            lblHidden.Size = new System.Drawing.Size(163, 13);
            lblHidden.TabIndex = 46;
            lblHidden.Text = "Expand: TimeDataView XXXXXX";
            lblHidden.Visible = false;
            // 
            // btnShiftRight
            // 
            btnShiftRight.Image = Helpers.ShiftRightImage.GetImage();
            btnShiftRight.Location = new System.Drawing.Point(102, 1);
            btnShiftRight.Name = "btnShiftRight";
            btnShiftRight.Size = new System.Drawing.Size(24, 22);
            btnShiftRight.TabIndex = 52;
            btnShiftRight.UseVisualStyleBackColor = true;
            btnShiftRight.Click += new System.EventHandler(MoveColumnRight);
            // 
            // pnlButtons
            // 
            pnlButtons.AutoSize = true;
            pnlButtons.Controls.Add(btnShowHide);
            pnlButtons.Controls.Add(btnShiftDown);
            pnlButtons.Controls.Add(btnShiftUp);
            pnlButtons.Controls.Add(btnShiftLeft);
            pnlButtons.Controls.Add(btnShiftRight);
            pnlButtons.Location = new System.Drawing.Point(416, 0);
            pnlButtons.Name = "pnlButtons";
            pnlButtons.Size = new System.Drawing.Size(129, 27);
            pnlButtons.TabIndex = 48;
            // 
            // btnShowHide
            // 
            btnShowHide.Image = Helpers.ShowHideImage.GetImage();
            btnShowHide.Location = new System.Drawing.Point(3, 2);
            btnShowHide.Name = "btnShowHide";
            btnShowHide.Size = new System.Drawing.Size(24, 22);
            btnShowHide.TabIndex = 48;
            btnShowHide.UseVisualStyleBackColor = true;
            btnShowHide.Click += new System.EventHandler(ToggleLabelsClick);
            // 
            // btnShiftDown
            // 
            btnShiftDown.Image = Helpers.ShiftDownImage.GetImage();
            btnShiftDown.Location = new System.Drawing.Point(53, 1);
            btnShiftDown.Name = "btnShiftDown";
            btnShiftDown.Size = new System.Drawing.Size(24, 22);
            btnShiftDown.TabIndex = 50;
            btnShiftDown.UseVisualStyleBackColor = true;
            btnShiftDown.Click += new System.EventHandler(MoveRowDown);
            // 
            // btnShiftUp
            // 
            btnShiftUp.Image = Helpers.ShiftUpImage.GetImage();
            btnShiftUp.Location = new System.Drawing.Point(28, 1);
            btnShiftUp.Name = "btnShiftUp";
            btnShiftUp.Size = new System.Drawing.Size(24, 22);
            btnShiftUp.TabIndex = 49;
            btnShiftUp.UseVisualStyleBackColor = true;
            btnShiftUp.Click += new System.EventHandler(MoveRowUp);
            // 
            // btnShiftLeft
            // 
            btnShiftLeft.Image = Helpers.ShiftLeftIcons.GetImage();
            btnShiftLeft.Location = new System.Drawing.Point(77, 1);
            btnShiftLeft.Name = "btnShiftLeft";
            btnShiftLeft.Size = new System.Drawing.Size(24, 22);
            btnShiftLeft.TabIndex = 51;
            btnShiftLeft.UseVisualStyleBackColor = true;
            btnShiftLeft.Click += new System.EventHandler(MoveColumnLeft);
            // 
            // frmDesigner
            // 
            AcceptButton = btnOK;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(1184, 631);
            Controls.Add(pnlBottom);
            Controls.Add(pnlButtons);
            Controls.Add(lblHidden);
            Controls.Add(lvHidden);
            Controls.Add(tabDesigner);
            Name = "frmDesigner";
            Text = "Report Designer";
            FormClosing += new System.Windows.Forms.FormClosingEventHandler(SaveLastIdOnCancel);
            Load += new System.EventHandler(LoadDesigner);
            Shown += new System.EventHandler(ApplyLayout);
            Resize += new System.EventHandler(HandleResize);
            tabDesigner.ResumeLayout(false);
            tabBody.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dgvCellSlicer).EndInit();
            pnlRptDesigner.ResumeLayout(false);
            layoutPanel.ResumeLayout(false);
            layoutPanel.PerformLayout();
            tabReportOptions.ResumeLayout(false);
            tabReportOptions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)dgvMacros).EndInit();
            grbHeadingsInstructions.ResumeLayout(false);
            grbHeadingsInstructions.PerformLayout();
            pnlReportType.ResumeLayout(false);
            pnlReportType.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)dgvReportHeadings).EndInit();
            ((System.ComponentModel.ISupportInitialize)dgvReportSlicer).EndInit();
            pnlBottom.ResumeLayout(false);
            pnlBottom.PerformLayout();
            pnlButtons.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
