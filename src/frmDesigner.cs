/*
 * Builds and fills a report designer form from the report definition held in ReportDesign.
 * RebuildLayout copies each column section and row section into designer-side section and cell
 * objects and records each section in sectionsById. It gives each section one ListView in the
 * table layout, and then loads the report-level options, headings, macros and the report slicer
 * grid. ApplyCurrentViewLabel and FillSlicerGrid prepare and display slicer members, and
 * ShowFormula inspects a section ListView's cells. ReportDesign must be assigned before
 * RebuildLayout runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace pelroNix
{
    public partial class frmDesigner : Form
    {
        /// <summary>
        /// Read before RebuildLayout starts and written back at its end, so a rebuild leaves these
        /// values as they were.
        /// </summary>
        public int CurrentCol;
        public int CurrentRow;

        /// <summary>
        /// Source of everything RebuildLayout shows: sections, type, colours, options, headings,
        /// macros and the report-level current view.
        /// </summary>
        public dFReportDefinition ReportDesign = null;

        private int lastId;
        private ListView CellList;
        private int rowViewSeq;
        private int columnViewSeq;
        private bool isLoading;
        private float ScaleFactor;

        // Static String constant.
        private const string ExpandLabelText = "Expand: ???";

        private System.ComponentModel.IContainer components;
        private Button btnCancel;
        private Button btnOK;
        private Button btnDeleteReport;
        private TabControl tabDesigner;
        private TabPage tabBody;
        private TabPage tabReportOptions;
        private DataGridView dgvCellSlicer;
        private PropertyGrid pgReportCell;
        private Panel pnlRptDesigner;
        private TableLayoutPanel layoutPanel;
        private Label lblRows;
        private Label lblColumns;
        private DataGridView dgvReportSlicer;
        private RadioButton rbInput;
        private RadioButton rbReport;
        private Button btnInputBackColor;
        private ListView lvHidden;
        private Label lblModel;
        private ComboBox cboModel;
        private Label lblReportHeadings;
        private DataGridView dgvReportHeadings;
        private DataGridViewTextBoxColumn AlignLeft;
        private DataGridViewTextBoxColumn AlignCenter;
        private DataGridViewTextBoxColumn AlignRight;
        private Panel pnlReportType;
        private Panel pnlBottom;
        private Label lblHidden;
        private Button btnShiftRight;
        private Panel pnlButtons;
        private Button btnShiftLeft;
        private Button btnShiftUp;
        private Button btnShiftDown;
        private GroupBox grbHeadingsInstructions;
        private TextBox txtInstructions;
        private Label lblFormulaExpansions;
        private ComboBox cboFormulaExpansions;
        private Label lblBackColor;
        private CheckBox chkMergeConditionalFormatting;
        private CheckBox chkHideLockedDimensions;
        private DataGridView dgvMacros;
        private CheckBox chkHidden;
        private Button btnRemoveSections;
        private Button btnShowHide;
        private DataGridViewTextBoxColumn RDimension;
        private DataGridViewTextBoxColumn RMemberLabel;
        private DataGridViewTextBoxColumn slicerLabelColumn;
        private DataGridViewTextBoxColumn MemberLabel;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private Label lblFormatOptions;
        private Button btnFormatOptions;
        private CheckBox chkUseExcelFormatting;
        private Label lblDependantSheet;
        private ComboBox cboDependentSheet;
        private CheckBox chkCreateTupleDictionary;

        private int maxColumnItems = 1;
        private int maxRowItems = 1;
        /// <summary>
        /// Designer sections keyed by section ID. RebuildLayout fills it with Dictionary.Add, which
        /// throws on a duplicate key, so section IDs must be unique and the dictionary must not
        /// already hold them.
        /// </summary>
        Dictionary<string, dsgReportSection> sectionsById = new Dictionary<string, dsgReportSection>();
        private int firstRowIndex = 3;
        private int firstColumnIndex = 2;
        private int checkBoxWidth = 50;
        private int columnWidth = 163;
        private int headerHeight = 17;
        private int headerCheckHeight = 18;
        private int panelWidth = 171;
        private int borderSize = 7;
        private int panelHeight = 670;
        private int maxLayoutHeight = 1200;
        private float rowHeightScale = 1f;
        private float layoutScale = 1f;

        public frmDesigner()
        {
            InitializeComponent();

            this.Text = "Report Designer";
            this.Icon = Properties.Resources.Icon1;

            this.pgReportCell.PropertySort = PropertySort.NoSort;

            pnlButtons.BringToFront();

            dgvReportHeadings.AutoGenerateColumns = false;
            dgvReportHeadings.DataSource = null;

            // Rows.Add(4) adds four rows in one call. Their fixed order (0 Before Refresh, 1 After
            // Refresh, 2 Before Send, 3 After Send) is what RebuildLayout relies on when it maps
            // the macro keys BR, AR, BS and AS to rows 0 to 3.
            int RowIndex = dgvMacros.Rows.Add(4);
            dgvMacros.Rows[0].Cells[0].Value = "Before Refresh";
            dgvMacros.Rows[1].Cells[0].Value = "After Refresh";
            dgvMacros.Rows[2].Cells[0].Value = "Before Send";
            dgvMacros.Rows[3].Cells[0].Value = "After Send";

            // Column 0 holds the fixed event labels; only column 1, the macro value, can be
            // edited.
            dgvMacros.Columns[0].ReadOnly = true;
            dgvMacros.Columns[1].ReadOnly = false;

            btnShowHide.Tag = "0";

        }

        public ListView GetCurrentListView()
        {
            return this.CellList;
        }

        /// <summary>
        /// Walks every item of the ListView and ignores Blank cells. Any non-blank cell at an index
        /// other than nCurrentIndex makes the result false. bContainsFormula is set when any
        /// non-blank cell, the current one included, has the Formula action. For example, cells
        /// [Formula, Blank, List] with nCurrentIndex 0 return false with bContainsFormula true, and
        /// [List, Blank] with index 0 return true with it false. Each item's Tag must be a
        /// dsgCellDefinition, or the cast throws.
        /// </summary>
        public bool ShowFormula(ListView oListView, int nCurrentIndex, ref bool bContainsFormula)
        {
            bool allOK = true;

            bContainsFormula = false;
            for (int i = 0; i < oListView.Items.Count; i++)
            {
                dsgCellDefinition pDef = (dsgCellDefinition)oListView.Items[i].Tag;

                if (!(pDef.Action == "Blank"))
                {
                    if (pDef.Action != "Formula")
                    {
                        if (i != nCurrentIndex)
                        {
                            allOK = false;
                        }
                    }
                    else if (pDef.Action == "Formula" && i != nCurrentIndex)
                    {
                        bContainsFormula = true;
                        allOK = false;
                    }
                    else
                    {
                        bContainsFormula = true;
                    }
                }
            }
            return allOK;
        }

        /// <summary>
        /// DoubleBuffered is a protected member of Control, so it is reached through reflection
        /// with non-public instance binding flags and set to true on the given control.
        /// </summary>
        private void EnableDoubleBuffering(Control c)
        {
            System.Reflection.PropertyInfo aProp =
                  typeof(Control).GetProperty(
                        "DoubleBuffered",
                        System.Reflection.BindingFlags.NonPublic |
                        System.Reflection.BindingFlags.Instance);

            aProp.SetValue(c, true, null);
        }

        private void RebuildLayout()
        {
            dsgReportSection dsgReportSectionTo;
            dsgCellDefinition dsgCellDefinitionTo;

            ListView lvFirst = null;
            int TempCol = CurrentCol;
            int TempRow = CurrentRow;

            // Defers layout passes while many controls are added; ResumeLayout further down
            // applies them in one pass.
            this.layoutPanel.SuspendLayout();

            // Each call widens the panel by one check-box width plus one border, with no matching
            // reduction.
            this.layoutPanel.Width += checkBoxWidth + borderSize;

            for (int i = 0; i < ReportDesign.ColumnSections.Count; i++)
            {
                int j;
                // The designer section is built from the definition section, and its own
                // CurrentView is passed by ref to SetSlicertoCVMember before any cells are
                // created.
                dsgReportSectionTo = new dsgReportSection(ReportDesign.ColumnSections[i]);
                dFGlobals.SetSlicertoCVMember(ReportDesign.ReportModel, ref dsgReportSectionTo.CurrentView);
                sectionsById.Add(dsgReportSectionTo.ID, dsgReportSectionTo);

                for (j = 0; j < ReportDesign.ColumnSections[i].Cells.Count; j++)
                {
                    dsgCellDefinitionTo = new dsgCellDefinition(dsgReportSectionTo, ReportDesign.ColumnSections[i].Cells[j]);

                    // List, Range and MultiRange cells mark the slicer entries for their
                    // dimensions as the current-view placeholder.
                    if (dsgCellDefinitionTo.Action == "List" || dsgCellDefinitionTo.Action == "Range" || dsgCellDefinitionTo.Action == "MultiRange")
                    {
                        ApplyCurrentViewLabel(dsgReportSectionTo, dsgCellDefinitionTo);
                    }
                    if (j == 0)
                    {
                        // Postfix ++ returns the count before the increment. With 3 columns, the
                        // section goes into column 3 and ColumnCount becomes 4. Its ListView is
                        // then read back from row 1 of that column.
                        int ColCt = this.layoutPanel.ColumnCount++;
                        AddColumnControl(ColCt, dsgCellDefinitionTo, null, ReportDesign.ColumnSections[i].ID);
                        lvFirst = (ListView)layoutPanel.GetControlFromPosition(ColCt, 1);
                    }
                    else   // must be a sub-row
                    {
                        // Relies on the j == 0 branch having already set lvFirst for this section.
                        // A section with no cells adds nothing.
                        AddColumnCell(lvFirst, dsgCellDefinitionTo);
                    }
                }
            }

            for (int i = 0; i < ReportDesign.RowSections.Count; i++)
            {
                dsgReportSectionTo = new dsgReportSection(ReportDesign.RowSections[i]);
                dFGlobals.SetSlicertoCVMember(ReportDesign.ReportModel, ref dsgReportSectionTo.CurrentView);
                sectionsById.Add(dsgReportSectionTo.ID, dsgReportSectionTo);

                for (int j = 0; j < ReportDesign.RowSections[i].Cells.Count; j++)
                {
                    dsgCellDefinitionTo = new dsgCellDefinition(dsgReportSectionTo, ReportDesign.RowSections[i].Cells[j]);

                    if (dsgCellDefinitionTo.Action == "List" || dsgCellDefinitionTo.Action == "Range" || dsgCellDefinitionTo.Action == "MultiRange")
                    {
                        ApplyCurrentViewLabel(dsgReportSectionTo, dsgCellDefinitionTo);
                    }
                    if (j == 0)
                    {
                        // Same postfix pattern as for columns, except that the section's ListView
                        // sits in column 1 of the new row.
                        int RowCt = this.layoutPanel.RowCount++;
                        AddRowControl(RowCt, dsgCellDefinitionTo, null, ReportDesign.RowSections[i].ID);
                        lvFirst = (ListView)layoutPanel.GetControlFromPosition(1, RowCt);
                    }
                    else   // must be a sub-row
                    {
                        AddRowCell(lvFirst, dsgCellDefinitionTo);
                    }
                }
            }

            // Runs only after every column and row section has been placed.
            UpdateRepeaterRows();

            this.layoutPanel.ResumeLayout();

            if (ReportDesign.Type == ReportTypes.Report)
            {
                this.rbReport.Checked = true;
            }
            else
            {
                this.rbInput.Checked = true;
            }

            // Zero is treated as unset and leaves the label colour alone. Any other value is read
            // as an OLE colour.
            if (ReportDesign.InputBackColor != 0)
            {
                this.lblBackColor.BackColor = ColorTranslator.FromOle(ReportDesign.InputBackColor);
            }

            // Only an exact empty string shows <Default>; any other value, null included, shows
            // <Set>.
            if (ReportDesign.FormattingOptions == "")
            {
                lblFormatOptions.Text = "<Default>";
            }
            else
            {
                lblFormatOptions.Text = "<Set>";
            }

            this.chkMergeConditionalFormatting.Checked = ReportDesign.MergeConditionalFormatting;
            this.chkUseExcelFormatting.Checked = ReportDesign.UseExcelFormatting;
            this.chkCreateTupleDictionary.Checked = ReportDesign.CreateTupleDictionary;
            this.chkHideLockedDimensions.Checked = ReportDesign.HideLockedDimensions;

            int RowIndex;
            dgvReportHeadings.Rows.Clear();
            // Each heading entry is indexed 0 to 2 into the grid's three cells, so every entry
            // needs at least three elements.
            for (int i = 0; i < ReportDesign.ReportHeadings.Count; i++)
            {
                RowIndex = dgvReportHeadings.Rows.Add(1);
                dgvReportHeadings.Rows[RowIndex].Cells[0].Value = ReportDesign.ReportHeadings[i][0];
                dgvReportHeadings.Rows[RowIndex].Cells[1].Value = ReportDesign.ReportHeadings[i][1];
                dgvReportHeadings.Rows[RowIndex].Cells[2].Value = ReportDesign.ReportHeadings[i][2];
            }

            // A missing key leaves that row's macro cell as it was.
            if (ReportDesign.Macros.ContainsKey("BR") == true)
            {
                dgvMacros.Rows[0].Cells[1].Value = ReportDesign.Macros["BR"];
            }
            if (ReportDesign.Macros.ContainsKey("AR") == true)
            {
                dgvMacros.Rows[1].Cells[1].Value = ReportDesign.Macros["AR"];
            }
            if (ReportDesign.Macros.ContainsKey("BS") == true)
            {
                dgvMacros.Rows[2].Cells[1].Value = ReportDesign.Macros["BS"];
            }
            if (ReportDesign.Macros.ContainsKey("AS") == true)
            {
                dgvMacros.Rows[3].Cells[1].Value = ReportDesign.Macros["AS"];
            }

            // Shows the report-level current view; the same ref call also updates
            // ReportDesign.CurrentView through SetSlicertoCVMember.
            FillSlicerGrid(this.dgvReportSlicer, ref ReportDesign.CurrentView);

            this.CurrentCol = TempCol;
            this.CurrentRow = TempRow;
        }

        /// <summary>
        /// Dimension may name several dimensions separated by '~'. For example, "Time~Entity" gives
        /// two lookups. For each name found in the section's slicer, the first member becomes the
        /// &lt;Current View Member&gt; placeholder, its hierarchy is cleared and its hierarchy
        /// columns are set to Label. Names not in the slicer are skipped.
        /// </summary>
        private void ApplyCurrentViewLabel(dsgReportSection dsgReportSectionTo, clsCellDefinition dsgCellDefinitionTo)
        {
            string[] asVariables = dsgCellDefinitionTo.Dimension.Split('~');

            for (int j = 0; j < asVariables.Length; j++)
            {
                if (dsgReportSectionTo.CurrentView.Slicer.ContainsKey(asVariables[j]) == true)
                {
                    dsgReportSectionTo.CurrentView.Slicer[asVariables[j]][0].Label = "<Current View Member>";
                    dsgReportSectionTo.CurrentView.Slicer[asVariables[j]][0].Hierarchy = "";
                    dsgReportSectionTo.CurrentView.Slicer[asVariables[j]][0].HierarchyColumns = "Label";
                }
            }
        }

        /// <summary>
        /// Clears the grid and adds one row per slicer dimension. The row holds the first member's
        /// Dimension and a comma-joined text of all its members. The view is first passed through
        /// SetSlicertoCVMember by ref, so the caller's view may be updated as well.
        /// </summary>
        private void FillSlicerGrid(DataGridView dgvCurrentView, ref dFCurrentView dataFactoryCurrentView)
        {
            string sParameters;
            string sMembers = "";

            dFGlobals.SetSlicertoCVMember(ReportDesign.ReportModel, ref dataFactoryCurrentView);

            dgvCurrentView.Rows.Clear();
            foreach (var oKeyPair in dataFactoryCurrentView.Slicer)
            {
                for (int i = 0; i < oKeyPair.Value.Count; i++) // now must count the members added
                {
                    if (oKeyPair.Value[i].DimensionType == "TimeDataView")
                    {
                        // Only TimeDataView members with non-empty Parameters that are not the
                        // placeholder get their parameters appended in brackets, e.g. Label Q1
                        // with Parameters 2 gives "Q1(2)".
                        if (oKeyPair.Value[i].Parameters != "" &&
                            oKeyPair.Value[i].Label != "<Current View Member>")
                        {
                            sParameters = "(" + oKeyPair.Value[i].Parameters + ")";
                        }
                        else
                            sParameters = "";
                    }
                    else
                        sParameters = "";

                    // Resets the text at the first member of each dimension, so text never carries
                    // over between dimensions.
                    if (i == 0)
                    {
                        sMembers = "";
                    }
                    else
                    {
                        sMembers = sMembers + ", ";
                    }

                    // When a member's RangeOrVariable is set, the text taken is member 0's
                    // RangeOrVariable, not this member's own value.
                    sMembers = sMembers + (oKeyPair.Value[i].RangeOrVariable == "" ? oKeyPair.Value[i].Label + sParameters : oKeyPair.Value[0].RangeOrVariable);

                }

                // Dimensions with more than one member are shown with a leading "+". For example,
                // members A and B give "+A, B", while a single member A gives "A".
                if (oKeyPair.Value.Count > 1)
                {
                    sMembers = "+" + sMembers;
                }
                int k = dgvCurrentView.Rows.Add(new object[]{oKeyPair.Value[0].Dimension, sMembers});
            }
        }

    }
}
