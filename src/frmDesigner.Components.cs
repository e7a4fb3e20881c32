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
        /// Builds the layout; button fields and Name strings differ, so match by Name.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle19 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle21 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle41 = new System.Windows.Forms.DataGridViewCellStyle();
            addRowButton = new System.Windows.Forms.Button();
            deleteButton = new System.Windows.Forms.Button();
            applyButton = new System.Windows.Forms.Button();
            mainTabControl = new System.Windows.Forms.TabControl();
            designTab = new System.Windows.Forms.TabPage();
            dimensionGrid = new System.Windows.Forms.DataGridView();
            slicerLabelColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            slicerHierarchyColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            propertyGrid = new System.Windows.Forms.PropertyGrid();
            sidePanel2 = new System.Windows.Forms.Panel();
            layoutPanel = new System.Windows.Forms.TableLayoutPanel();
            addButton = new System.Windows.Forms.Button();
            sizeLabel = new System.Windows.Forms.Label();
            subtitleLabel = new System.Windows.Forms.Label();
            sectionsTab = new System.Windows.Forms.TabPage();
            createTuplesCheck = new System.Windows.Forms.CheckBox();
            tupleLabel = new System.Windows.Forms.Label();
            dependentCombo = new System.Windows.Forms.ComboBox();
            useExcelFormatCheck = new System.Windows.Forms.CheckBox();
            formatStatusLabel = new System.Windows.Forms.Label();
            formatButton = new System.Windows.Forms.Button();
            macrosGrid = new System.Windows.Forms.DataGridView();
            slicerParametersColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            slicerRangeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            hideLockedCheck = new System.Windows.Forms.CheckBox();
            checkBox = new System.Windows.Forms.CheckBox();
            inputColorLabel = new System.Windows.Forms.Label();
            formulaLabel = new System.Windows.Forms.Label();
            comboBox = new System.Windows.Forms.ComboBox();
            optionsGroup = new System.Windows.Forms.GroupBox();
            labelTextBox = new System.Windows.Forms.TextBox();
            sidePanel = new System.Windows.Forms.Panel();
            basicViewRadio = new System.Windows.Forms.RadioButton();
            fullViewRadio = new System.Windows.Forms.RadioButton();
            valueLabel = new System.Windows.Forms.Label();
            headingsGrid = new System.Windows.Forms.DataGridView();
            headingTextColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            headingValueColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            headingNoteColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            colorLabel = new System.Windows.Forms.Label();
            firstComboBox = new System.Windows.Forms.ComboBox();
            actionButton = new System.Windows.Forms.Button();
            columnGrid = new System.Windows.Forms.DataGridView();
            slicerNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            slicerValueColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            expandList = new System.Windows.Forms.ListView();
            bottomPanel2 = new System.Windows.Forms.Panel();
            headerCheck = new System.Windows.Forms.CheckBox();
            firstColumnLabel = new System.Windows.Forms.Label();
            closeButton = new System.Windows.Forms.Button();
            bottomPanel = new System.Windows.Forms.Panel();
            downButton = new System.Windows.Forms.Button();
            browseButton = new System.Windows.Forms.Button();
            moveUpButton = new System.Windows.Forms.Button();
            movePreviousButton = new System.Windows.Forms.Button();
            mainTabControl.SuspendLayout();
            designTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dimensionGrid).BeginInit();
            sidePanel2.SuspendLayout();
            layoutPanel.SuspendLayout();
            sectionsTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)macrosGrid).BeginInit();
            optionsGroup.SuspendLayout();
            sidePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)headingsGrid).BeginInit();
            ((System.ComponentModel.ISupportInitialize)columnGrid).BeginInit();
            bottomPanel2.SuspendLayout();
            bottomPanel.SuspendLayout();
            SuspendLayout();
            // 
            // btnCancel
            // 
            addRowButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            addRowButton.Location = new System.Drawing.Point(1010, 3);
            addRowButton.Name = "btnCancel";
            addRowButton.Size = new System.Drawing.Size(74, 23);
            addRowButton.TabIndex = 102;
            addRowButton.Text = "Cancel";
            addRowButton.UseVisualStyleBackColor = true;
            addRowButton.Click += new System.EventHandler(exportAndClose);
            // 
            // btnOK
            // 
            deleteButton.Location = new System.Drawing.Point(930, 3);
            deleteButton.Name = "btnOK";
            deleteButton.Size = new System.Drawing.Size(74, 23);
            deleteButton.TabIndex = 101;
            deleteButton.Text = "OK";
            deleteButton.UseVisualStyleBackColor = true;
            deleteButton.Click += new System.EventHandler(OnOkClicked);
            // 
            // btnDeleteReport
            // 
            applyButton.Image = Helpers.SharedHolder6.GetImage();
            applyButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            applyButton.Location = new System.Drawing.Point(9, 3);
            applyButton.Name = "btnDeleteReport";
            applyButton.Size = new System.Drawing.Size(127, 24);
            applyButton.TabIndex = 100;
            applyButton.Text = "Delete Report";
            applyButton.UseVisualStyleBackColor = true;
            applyButton.Click += new System.EventHandler(ConfirmDeleteReport);
            // 
            // tabDesigner
            // 
            mainTabControl.Controls.Add(designTab);
            mainTabControl.Controls.Add(sectionsTab);
            mainTabControl.Location = new System.Drawing.Point(1, 4);
            mainTabControl.Name = "tabDesigner";
            mainTabControl.SelectedIndex = 0;
            mainTabControl.Size = new System.Drawing.Size(1098, 594);
            mainTabControl.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            mainTabControl.TabIndex = 39;
            mainTabControl.Selected += new System.Windows.Forms.TabControlEventHandler(OnTabPageChanged);
            // 
            // tabBody
            // 
            designTab.BackColor = System.Drawing.Color.White;
            designTab.Controls.Add(dimensionGrid);
            designTab.Controls.Add(propertyGrid);
            designTab.Controls.Add(sidePanel2);
            designTab.Location = new System.Drawing.Point(4, 22);
            designTab.Name = "tabBody";
            designTab.Padding = new System.Windows.Forms.Padding(3);
            designTab.Size = new System.Drawing.Size(1090, 568);
            designTab.TabIndex = 0;
            designTab.Text = "Body";
            // 
            // dgvCellSlicer
            // 
            dimensionGrid.AllowUserToAddRows = false;
            dimensionGrid.AllowUserToDeleteRows = false;
            dimensionGrid.AllowUserToResizeRows = false;
            dimensionGrid.BackgroundColor = System.Drawing.SystemColors.Control;
            dimensionGrid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            dimensionGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            dimensionGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dimensionGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { slicerLabelColumn, slicerHierarchyColumn });
            dimensionGrid.Location = new System.Drawing.Point(3, 336);
            dimensionGrid.MultiSelect = false;
            dimensionGrid.Name = "dgvCellSlicer";
            dimensionGrid.ReadOnly = true;
            dimensionGrid.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dimensionGrid.RowHeadersVisible = false;
            dimensionGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            dimensionGrid.Size = new System.Drawing.Size(400, 226);
            dimensionGrid.TabIndex = 43;
            dimensionGrid.DoubleClick += new System.EventHandler(ExpandSelectedSection);
            dimensionGrid.Enter += new System.EventHandler(OnListViewGotFocus);
            dimensionGrid.Leave += new System.EventHandler(OnListViewLostFocus);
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
            slicerHierarchyColumn.HeaderText = "Member Label";
            slicerHierarchyColumn.Name = "MemberLabel";
            slicerHierarchyColumn.ReadOnly = true;
            slicerHierarchyColumn.Width = 220;
            // 
            // pgReportCell
            // 
            propertyGrid.LineColor = System.Drawing.SystemColors.ControlDark;
            propertyGrid.Location = new System.Drawing.Point(3, 3);
            propertyGrid.Name = "pgReportCell";
            propertyGrid.Size = new System.Drawing.Size(400, 330);
            propertyGrid.TabIndex = 42;
            propertyGrid.ToolbarVisible = false;
            propertyGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(OnPropertyValueChanged);
            propertyGrid.Enter += new System.EventHandler(EnableEditing);
            propertyGrid.Leave += new System.EventHandler(DisableEditing);
            // 
            // pnlRptDesigner
            // 
            sidePanel2.AutoScroll = true;
            sidePanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            sidePanel2.BackColor = System.Drawing.Color.White;
            sidePanel2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            sidePanel2.Controls.Add(layoutPanel);
            sidePanel2.Location = new System.Drawing.Point(409, 3);
            sidePanel2.Name = "pnlRptDesigner";
            sidePanel2.Size = new System.Drawing.Size(676, 558);
            sidePanel2.TabIndex = 41;
            // 
            // tlpReport
            // 
            layoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            layoutPanel.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Single;
            layoutPanel.ColumnCount = 2;
            int tableLayoutPanel1 = layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            int tableLayoutPanel2 = layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            layoutPanel.Controls.Add(addButton, 0, 0);
            layoutPanel.Controls.Add(sizeLabel, 1, 2);
            layoutPanel.Controls.Add(subtitleLabel, 1, 1);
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
            addButton.AutoSize = true;
            addButton.BackColor = System.Drawing.Color.Transparent;
            addButton.FlatAppearance.BorderSize = 0;
            addButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            addButton.Image = Helpers.SharedHolder6.GetImage();
            addButton.Location = new System.Drawing.Point(4, 4);
            addButton.Name = "btnRemoveSections";
            addButton.Size = new System.Drawing.Size(30, 24);
            addButton.TabIndex = 53;
            addButton.UseVisualStyleBackColor = false;
            addButton.Click += new System.EventHandler(DeleteCheckedRowsAndColumns);
            // 
            // lblRows
            // 
            sizeLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            sizeLabel.AutoSize = true;
            sizeLabel.BackColor = System.Drawing.Color.PowderBlue;
            sizeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            sizeLabel.Location = new System.Drawing.Point(41, 47);
            sizeLabel.Name = "lblRows";
            sizeLabel.Size = new System.Drawing.Size(38, 13);
            sizeLabel.TabIndex = 6;
            sizeLabel.Text = "Rows";
            sizeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblColumns
            // 
            subtitleLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            subtitleLabel.AutoSize = true;
            subtitleLabel.BackColor = System.Drawing.Color.PowderBlue;
            subtitleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            subtitleLabel.Location = new System.Drawing.Point(86, 32);
            subtitleLabel.Name = "lblColumns";
            subtitleLabel.Size = new System.Drawing.Size(54, 13);
            subtitleLabel.TabIndex = 5;
            subtitleLabel.Text = "Columns";
            subtitleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // tabReportOptions
            // 
            sectionsTab.BackColor = System.Drawing.Color.White;
            sectionsTab.Controls.Add(createTuplesCheck);
            sectionsTab.Controls.Add(tupleLabel);
            sectionsTab.Controls.Add(dependentCombo);
            sectionsTab.Controls.Add(useExcelFormatCheck);
            sectionsTab.Controls.Add(formatStatusLabel);
            sectionsTab.Controls.Add(formatButton);
            sectionsTab.Controls.Add(macrosGrid);
            sectionsTab.Controls.Add(hideLockedCheck);
            sectionsTab.Controls.Add(checkBox);
            sectionsTab.Controls.Add(inputColorLabel);
            sectionsTab.Controls.Add(formulaLabel);
            sectionsTab.Controls.Add(comboBox);
            sectionsTab.Controls.Add(optionsGroup);
            sectionsTab.Controls.Add(sidePanel);
            sectionsTab.Controls.Add(valueLabel);
            sectionsTab.Controls.Add(headingsGrid);
            sectionsTab.Controls.Add(colorLabel);
            sectionsTab.Controls.Add(firstComboBox);
            sectionsTab.Controls.Add(actionButton);
            sectionsTab.Controls.Add(columnGrid);
            sectionsTab.Location = new System.Drawing.Point(4, 22);
            sectionsTab.Name = "tabReportOptions";
            sectionsTab.Padding = new System.Windows.Forms.Padding(3);
            sectionsTab.Size = new System.Drawing.Size(1090, 568);
            sectionsTab.TabIndex = 1;
            sectionsTab.Text = "Options";
            // 
            // chkCreateTupleDictionary
            // 
            createTuplesCheck.AutoSize = true;
            createTuplesCheck.Checked = true;
            createTuplesCheck.CheckState = System.Windows.Forms.CheckState.Checked;
            createTuplesCheck.Location = new System.Drawing.Point(547, 275);
            createTuplesCheck.Name = "chkCreateTupleDictionary";
            createTuplesCheck.Size = new System.Drawing.Size(137, 17);
            createTuplesCheck.TabIndex = 64;
            createTuplesCheck.Text = "Create Tuple Dictionary";
            createTuplesCheck.UseVisualStyleBackColor = true;
            createTuplesCheck.CheckedChanged += new System.EventHandler(OnCreateTuplesChanged);
            // 
            // lblDependantSheet
            // 
            tupleLabel.AutoSize = true;
            tupleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            tupleLabel.Location = new System.Drawing.Point(7, 260);
            tupleLabel.Name = "lblDependantSheet";
            tupleLabel.Size = new System.Drawing.Size(134, 13);
            tupleLabel.TabIndex = 57;
            tupleLabel.Text = "Dependent Worksheet";
            // 
            // cboDependentSheet
            // 
            dependentCombo.BackColor = System.Drawing.Color.White;
            dependentCombo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            dependentCombo.FormattingEnabled = true;
            dependentCombo.Location = new System.Drawing.Point(147, 257);
            dependentCombo.Name = "cboDependentSheet";
            dependentCombo.Size = new System.Drawing.Size(257, 21);
            dependentCombo.TabIndex = 57;
            dependentCombo.SelectedIndexChanged += new System.EventHandler(OnDependentWsChanged);
            // 
            // chkUseExcelFormatting
            // 
            useExcelFormatCheck.AutoSize = true;
            useExcelFormatCheck.Checked = true;
            useExcelFormatCheck.CheckState = System.Windows.Forms.CheckState.Checked;
            useExcelFormatCheck.Location = new System.Drawing.Point(547, 252);
            useExcelFormatCheck.Name = "chkUseExcelFormatting";
            useExcelFormatCheck.Size = new System.Drawing.Size(126, 17);
            useExcelFormatCheck.TabIndex = 63;
            useExcelFormatCheck.Text = "Use Excel Formatting";
            useExcelFormatCheck.UseVisualStyleBackColor = true;
            useExcelFormatCheck.CheckedChanged += new System.EventHandler(OnUseExcelFormattingChanged);
            // 
            // lblFormatOptions
            // 
            formatStatusLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            formatStatusLabel.Location = new System.Drawing.Point(478, 16);
            formatStatusLabel.Name = "lblFormatOptions";
            formatStatusLabel.Size = new System.Drawing.Size(62, 23);
            formatStatusLabel.TabIndex = 65;
            formatStatusLabel.Text = "<Default>";
            formatStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnFormatOptions
            // 
            formatButton.Location = new System.Drawing.Point(373, 16);
            formatButton.Name = "btnFormatOptions";
            formatButton.Size = new System.Drawing.Size(100, 23);
            formatButton.TabIndex = 64;
            formatButton.Text = "Format Options";
            formatButton.UseVisualStyleBackColor = true;
            formatButton.Click += new System.EventHandler(EditFormattingOptions);
            // 
            // dgvMacros
            // 
            macrosGrid.AllowUserToAddRows = false;
            macrosGrid.AllowUserToDeleteRows = false;
            macrosGrid.AllowUserToResizeColumns = false;
            macrosGrid.AllowUserToResizeRows = false;
            macrosGrid.BackgroundColor = System.Drawing.SystemColors.Control;
            macrosGrid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            macrosGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            macrosGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { slicerParametersColumn, slicerRangeColumn });
            macrosGrid.Location = new System.Drawing.Point(547, 318);
            macrosGrid.MultiSelect = false;
            macrosGrid.Name = "dgvMacros";
            macrosGrid.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            macrosGrid.RowHeadersVisible = false;
            macrosGrid.RowHeadersWidth = 24;
            macrosGrid.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            macrosGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            macrosGrid.Size = new System.Drawing.Size(410, 115);
            macrosGrid.TabIndex = 65;
            // 
            // Action
            // 
            dataGridViewCellStyle8.BackColor = System.Drawing.SystemColors.Control;
            slicerParametersColumn.DefaultCellStyle = dataGridViewCellStyle8;
            slicerParametersColumn.HeaderText = "Action";
            slicerParametersColumn.MaxInputLength = 50;
            slicerParametersColumn.Name = "dataGridViewTextBoxColumn1";
            slicerParametersColumn.ReadOnly = true;
            // 
            // Macro
            // 
            slicerRangeColumn.HeaderText = "Macro";
            slicerRangeColumn.MaxInputLength = 500;
            slicerRangeColumn.Name = "dataGridViewTextBoxColumn2";
            slicerRangeColumn.Width = 300;
            // 
            // chkHideLockedDimensions
            // 
            hideLockedCheck.AutoSize = true;
            hideLockedCheck.Location = new System.Drawing.Point(547, 229);
            hideLockedCheck.Name = "chkHideLockedDimensions";
            hideLockedCheck.Size = new System.Drawing.Size(144, 17);
            hideLockedCheck.TabIndex = 62;
            hideLockedCheck.Text = "Hide Locked Dimensions";
            hideLockedCheck.UseVisualStyleBackColor = true;
            hideLockedCheck.CheckedChanged += new System.EventHandler(OnHideLockedDimensionsChanged);
            // 
            // chkMergeConditionalFormatting
            // 
            checkBox.AutoSize = true;
            checkBox.Location = new System.Drawing.Point(547, 206);
            checkBox.Name = "chkMergeConditionalFormatting";
            checkBox.Size = new System.Drawing.Size(163, 17);
            checkBox.TabIndex = 61;
            checkBox.Text = "Merge Conditional Formatting";
            checkBox.UseVisualStyleBackColor = true;
            checkBox.CheckedChanged += new System.EventHandler(OnMergeConditionalFormattingChanged);
            // 
            // lblBackColor
            // 
            inputColorLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            inputColorLabel.Location = new System.Drawing.Point(312, 16);
            inputColorLabel.Name = "lblBackColor";
            inputColorLabel.Size = new System.Drawing.Size(50, 23);
            inputColorLabel.TabIndex = 60;
            // 
            // lblFormulaExpansions
            // 
            formulaLabel.AutoSize = true;
            formulaLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            formulaLabel.Location = new System.Drawing.Point(6, 207);
            formulaLabel.Name = "lblFormulaExpansions";
            formulaLabel.Size = new System.Drawing.Size(123, 13);
            formulaLabel.TabIndex = 54;
            formulaLabel.Text = "Formula Expansions:";
            // 
            // cboFormulaExpansions
            // 
            comboBox.BackColor = System.Drawing.Color.White;
            comboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            comboBox.FormattingEnabled = true;
            comboBox.Location = new System.Drawing.Point(147, 204);
            comboBox.Name = "cboFormulaExpansions";
            comboBox.Size = new System.Drawing.Size(256, 21);
            comboBox.TabIndex = 55;
            comboBox.SelectedIndexChanged += new System.EventHandler(OnFormulaExpansionsChanged);
            // 
            // grbHeadingsInstructions
            // 
            optionsGroup.Controls.Add(labelTextBox);
            optionsGroup.Location = new System.Drawing.Point(547, 62);
            optionsGroup.Name = "grbHeadingsInstructions";
            optionsGroup.Size = new System.Drawing.Size(319, 124);
            optionsGroup.TabIndex = 56;
            optionsGroup.TabStop = false;
            optionsGroup.Text = "Instructions";
            // 
            // txtInstructions
            // 
            labelTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            labelTextBox.Location = new System.Drawing.Point(6, 17);
            labelTextBox.Multiline = true;
            labelTextBox.Name = "txtInstructions";
            labelTextBox.ReadOnly = true;
            labelTextBox.Size = new System.Drawing.Size(306, 99);
            labelTextBox.TabIndex = 2;
            labelTextBox.TabStop = false;
            labelTextBox.Text = "Syntax to enable a dynamic headings using dimension members:\r\n \r\n{{Dimension:Prop" +
    "ertyName}} \r\n\r\nExample: Location - {{Entity:Description}}\r\nResult:    Location" +
    " - US East";
            // 
            // pnlReportType
            // 
            sidePanel.AutoSize = true;
            sidePanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            sidePanel.Controls.Add(basicViewRadio);
            sidePanel.Controls.Add(fullViewRadio);
            sidePanel.Location = new System.Drawing.Point(6, 14);
            sidePanel.Name = "pnlReportType";
            sidePanel.Size = new System.Drawing.Size(189, 25);
            sidePanel.TabIndex = 55;
            // 
            // rbReport
            // 
            basicViewRadio.AutoSize = true;
            basicViewRadio.Checked = true;
            basicViewRadio.Location = new System.Drawing.Point(13, 5);
            basicViewRadio.Name = "rbReport";
            basicViewRadio.Size = new System.Drawing.Size(57, 17);
            basicViewRadio.TabIndex = 47;
            basicViewRadio.TabStop = true;
            basicViewRadio.Text = "Report";
            basicViewRadio.UseVisualStyleBackColor = true;
            basicViewRadio.CheckedChanged += new System.EventHandler(ReportTypeChanged);
            // 
            // rbInput
            // 
            fullViewRadio.AutoSize = true;
            fullViewRadio.Location = new System.Drawing.Point(90, 5);
            fullViewRadio.Name = "rbInput";
            fullViewRadio.Size = new System.Drawing.Size(96, 17);
            fullViewRadio.TabIndex = 48;
            fullViewRadio.Text = "Input Template";
            fullViewRadio.UseVisualStyleBackColor = true;
            fullViewRadio.CheckedChanged += new System.EventHandler(ReportTypeChanged);
            // 
            // lblReportHeadings
            // 
            valueLabel.AutoSize = true;
            valueLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            valueLabel.Location = new System.Drawing.Point(6, 49);
            valueLabel.Name = "lblReportHeadings";
            valueLabel.Size = new System.Drawing.Size(102, 13);
            valueLabel.TabIndex = 54;
            valueLabel.Text = "Report Headings";
            // 
            // dgvReportHeadings
            // 
            headingsGrid.AllowUserToResizeRows = false;
            headingsGrid.BackgroundColor = System.Drawing.Color.White;
            headingsGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            headingsGrid.ColumnHeadersVisible = false;
            headingsGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { headingTextColumn, headingValueColumn, headingNoteColumn });
            headingsGrid.Location = new System.Drawing.Point(3, 68);
            headingsGrid.Name = "dgvReportHeadings";
            headingsGrid.RowHeadersWidth = 24;
            headingsGrid.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            headingsGrid.Size = new System.Drawing.Size(537, 116);
            headingsGrid.TabIndex = 53;
            // 
            // AlignLeft
            // 
            headingTextColumn.HeaderText = "Left";
            headingTextColumn.Name = "AlignLeft";
            headingTextColumn.Width = 200;
            // 
            // AlignCenter
            // 
            headingValueColumn.HeaderText = "Center";
            headingValueColumn.Name = "AlignCenter";
            headingValueColumn.Width = 200;
            // 
            // AlignRight
            // 
            headingNoteColumn.HeaderText = "Right";
            headingNoteColumn.Name = "AlignRight";
            headingNoteColumn.Width = 200;
            // 
            // lblModel
            // 
            colorLabel.AutoSize = true;
            colorLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            colorLabel.Location = new System.Drawing.Point(6, 234);
            colorLabel.Name = "lblModel";
            colorLabel.Size = new System.Drawing.Size(45, 13);
            colorLabel.TabIndex = 56;
            colorLabel.Text = "Model:";
            // 
            // cboModel
            // 
            firstComboBox.BackColor = System.Drawing.Color.White;
            firstComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            firstComboBox.FormattingEnabled = true;
            firstComboBox.Location = new System.Drawing.Point(147, 231);
            firstComboBox.Name = "cboModel";
            firstComboBox.Size = new System.Drawing.Size(256, 21);
            firstComboBox.TabIndex = 56;
            firstComboBox.SelectedIndexChanged += new System.EventHandler(RefreshReportModel);
            // 
            // btnInputBackColor
            // 
            actionButton.Location = new System.Drawing.Point(207, 16);
            actionButton.Name = "btnInputBackColor";
            actionButton.Size = new System.Drawing.Size(100, 23);
            actionButton.TabIndex = 49;
            actionButton.Text = "Input BackColor";
            actionButton.UseVisualStyleBackColor = true;
            actionButton.Click += new System.EventHandler(EditInputBackColor);
            // 
            // dgvReportSlicer
            // 
            columnGrid.AllowUserToAddRows = false;
            columnGrid.AllowUserToDeleteRows = false;
            columnGrid.AllowUserToResizeRows = false;
            columnGrid.BackgroundColor = System.Drawing.SystemColors.Control;
            columnGrid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            dataGridViewCellStyle21.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle21.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle21.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            dataGridViewCellStyle21.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle21.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle21.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle21.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            columnGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle21;
            columnGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            columnGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { slicerNameColumn, slicerValueColumn });
            columnGrid.Location = new System.Drawing.Point(3, 318);
            columnGrid.MultiSelect = false;
            columnGrid.Name = "dgvReportSlicer";
            columnGrid.ReadOnly = true;
            columnGrid.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            columnGrid.RowHeadersVisible = false;
            columnGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            columnGrid.Size = new System.Drawing.Size(400, 244);
            columnGrid.TabIndex = 59;
            columnGrid.DoubleClick += new System.EventHandler(ExpandReportSection);
            // 
            // RDimension
            // 
            dataGridViewCellStyle41.BackColor = System.Drawing.SystemColors.Control;
            slicerNameColumn.DefaultCellStyle = dataGridViewCellStyle41;
            slicerNameColumn.HeaderText = "Dimension Slicer";
            slicerNameColumn.Name = "RDimension";
            slicerNameColumn.ReadOnly = true;
            slicerNameColumn.Width = 160;
            // 
            // RMemberLabel
            // 
            slicerValueColumn.HeaderText = "Member Label";
            slicerValueColumn.Name = "RMemberLabel";
            slicerValueColumn.ReadOnly = true;
            slicerValueColumn.Width = 220;
            // 
            // lvHidden
            // 
            expandList.BorderStyle = System.Windows.Forms.BorderStyle.None;
            expandList.FullRowSelect = true;
            expandList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            expandList.HideSelection = false;
            expandList.LabelWrap = false;
            expandList.Location = new System.Drawing.Point(4, 602);
            expandList.MultiSelect = false;
            expandList.Name = "lvHidden";
            expandList.Scrollable = false;
            expandList.Size = new System.Drawing.Size(137, 17);
            expandList.TabIndex = 44;
            expandList.UseCompatibleStateImageBehavior = false;
            expandList.View = System.Windows.Forms.View.Details;
            expandList.Visible = false;
            // 
            // pnlBottom
            // 
            bottomPanel2.Controls.Add(headerCheck);
            bottomPanel2.Controls.Add(addRowButton);
            bottomPanel2.Controls.Add(applyButton);
            bottomPanel2.Controls.Add(deleteButton);
            bottomPanel2.Location = new System.Drawing.Point(5, 598);
            bottomPanel2.Name = "pnlBottom";
            bottomPanel2.Size = new System.Drawing.Size(1088, 30);
            bottomPanel2.TabIndex = 45;
            // 
            // chkHidden
            // 
            headerCheck.AutoSize = true;
            headerCheck.Location = new System.Drawing.Point(157, 7);
            headerCheck.Name = "chkHidden";
            headerCheck.Size = new System.Drawing.Size(50, 17);
            headerCheck.TabIndex = 49;
            headerCheck.Text = "9999";
            headerCheck.UseVisualStyleBackColor = true;
            headerCheck.Visible = false;
            // 
            // lblHidden
            // 
            firstColumnLabel.AutoSize = true;
            firstColumnLabel.Location = new System.Drawing.Point(422, 602);
            firstColumnLabel.Name = "lblHidden";
            firstColumnLabel.Size = new System.Drawing.Size(163, 13);
            firstColumnLabel.TabIndex = 46;
            firstColumnLabel.Text = "Expand: TimeDataView XXXXXX";
            firstColumnLabel.Visible = false;
            // 
            // btnShiftRight
            // 
            closeButton.Image = Helpers.CloseImage.GetImage();
            closeButton.Location = new System.Drawing.Point(102, 1);
            closeButton.Name = "btnShiftRight";
            closeButton.Size = new System.Drawing.Size(24, 22);
            closeButton.TabIndex = 52;
            closeButton.UseVisualStyleBackColor = true;
            closeButton.Click += new System.EventHandler(MoveColumnRight);
            // 
            // pnlButtons
            // 
            bottomPanel.AutoSize = true;
            bottomPanel.Controls.Add(downButton);
            bottomPanel.Controls.Add(browseButton);
            bottomPanel.Controls.Add(moveUpButton);
            bottomPanel.Controls.Add(movePreviousButton);
            bottomPanel.Controls.Add(closeButton);
            bottomPanel.Location = new System.Drawing.Point(416, 0);
            bottomPanel.Name = "pnlButtons";
            bottomPanel.Size = new System.Drawing.Size(129, 27);
            bottomPanel.TabIndex = 48;
            // 
            // btnShowHide
            // 
            downButton.Image = Helpers.DownButtonImage.GetImage();
            downButton.Location = new System.Drawing.Point(3, 2);
            downButton.Name = "btnShowHide";
            downButton.Size = new System.Drawing.Size(24, 22);
            downButton.TabIndex = 48;
            downButton.UseVisualStyleBackColor = true;
            downButton.Click += new System.EventHandler(ToggleLabelsClick);
            // 
            // btnShiftDown
            // 
            browseButton.Image = Helpers.SharedHolder98.GetImage();
            browseButton.Location = new System.Drawing.Point(53, 1);
            browseButton.Name = "btnShiftDown";
            browseButton.Size = new System.Drawing.Size(24, 22);
            browseButton.TabIndex = 50;
            browseButton.UseVisualStyleBackColor = true;
            browseButton.Click += new System.EventHandler(MoveRowDown);
            // 
            // btnShiftUp
            // 
            moveUpButton.Image = Helpers.StateHolder082.GetImage();
            moveUpButton.Location = new System.Drawing.Point(28, 1);
            moveUpButton.Name = "btnShiftUp";
            moveUpButton.Size = new System.Drawing.Size(24, 22);
            moveUpButton.TabIndex = 49;
            moveUpButton.UseVisualStyleBackColor = true;
            moveUpButton.Click += new System.EventHandler(MoveRowUp);
            // 
            // btnShiftLeft
            // 
            movePreviousButton.Image = Helpers.ShiftLeftIcons.GetImage();
            movePreviousButton.Location = new System.Drawing.Point(77, 1);
            movePreviousButton.Name = "btnShiftLeft";
            movePreviousButton.Size = new System.Drawing.Size(24, 22);
            movePreviousButton.TabIndex = 51;
            movePreviousButton.UseVisualStyleBackColor = true;
            movePreviousButton.Click += new System.EventHandler(MoveColumnLeft);
            // 
            // frmDesigner
            // 
            AcceptButton = deleteButton;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = addRowButton;
            ClientSize = new System.Drawing.Size(1184, 631);
            Controls.Add(bottomPanel2);
            Controls.Add(bottomPanel);
            Controls.Add(firstColumnLabel);
            Controls.Add(expandList);
            Controls.Add(mainTabControl);
            Name = "frmDesigner";
            Text = "Report Designer";
            FormClosing += new System.Windows.Forms.FormClosingEventHandler(SaveLastIdOnCancel);
            Load += new System.EventHandler(LoadDesigner);
            Shown += new System.EventHandler(ApplyLayout);
            Resize += new System.EventHandler(HandleResize);
            mainTabControl.ResumeLayout(false);
            designTab.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dimensionGrid).EndInit();
            sidePanel2.ResumeLayout(false);
            layoutPanel.ResumeLayout(false);
            layoutPanel.PerformLayout();
            sectionsTab.ResumeLayout(false);
            sectionsTab.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)macrosGrid).EndInit();
            optionsGroup.ResumeLayout(false);
            optionsGroup.PerformLayout();
            sidePanel.ResumeLayout(false);
            sidePanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)headingsGrid).EndInit();
            ((System.ComponentModel.ISupportInitialize)columnGrid).EndInit();
            bottomPanel2.ResumeLayout(false);
            bottomPanel2.PerformLayout();
            bottomPanel.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
