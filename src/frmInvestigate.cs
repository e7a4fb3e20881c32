/*
 * Builds an editable copy of a report definition for investigating one cell, then lets the user
 * rearrange that cell's row and column dimensions. LoadFrmInvestigateSelections copies the report,
 * turning the cells of the row section and the matching column section into nodes of a two-root
 * tree. For any dimension that has a member in the cell tuple, it pins that member in the copied
 * section's slicer. Each child node's Tag holds its clsCellDefinition, and the property editor
 * works on one node at a time: BeforeSelect saves the node being left and AfterSelect loads the
 * node being entered. OK writes the tree order back into InvestigateDefinition and hides the form
 * so the caller can read it. The usedDimensions list is shared between loading, the add dialog and
 * removal.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Helpers;

namespace pelroNix
{
	/// <summary>
	/// Modal dialog; the caller must call LoadFrmInvestigateSelections before showing it and reads
	/// InvestigateDefinition after an OK result.
	/// </summary>
	public class frmInvestigate : Form
	{
		/// <summary>
		/// Index in InvestigateDefinition.ColumnSections whose cells are replaced by the Columns
		/// tree on OK; it stays 0 if no column section ID matches during load.
		/// </summary>
		private int investigatedColumnIndex;

		/// <summary>
		/// Zero means scaling has not been computed yet; ScaleForm uses that as its run-once
		/// marker.
		/// </summary>
		private float scaleFactor;

		private IContainer components;

		private TreeView DimensionTreeView;

		private ToolStrip tsPartitionSteps;

		private ToolStripButton btnAddDimension;

		private ToolStripButton btnRemoveDimension;

		private ToolStripSeparator toolStripSeparator1;

		private ToolStripButton btnListUp;

		private ToolStripButton btnListDown;

		private GroupBox grbProperties;

		private Label lblPropertyName;

		private Label lblSuppressZero;

		private Label lblIndent;

		private Label lblExpandLevels;

		private Label lblMemberDisplay;

		private Label lblDimension;

		private Button btnOK;

		private TextBox txtDimension;

		private Button btnCancel;

		private ComboBox cboPropertyName;

		private ComboBox cboSuppressZero;

		private TextBox txtIndent;

		private TextBox txtExpandLevels;

		private ComboBox cboMemberDisplay;

		/// <summary>
		/// Result of the dialog, built during load and finished in btnOK_Click.
		/// </summary>
		public dFReportDefinition InvestigateDefinition = new dFReportDefinition();

		/// <summary>
		/// Dimension names keyed by themselves, collected from the investigated sections' cells and
		/// passed to the add-dimension dialog; add and remove keep it in step with the tree.
		/// </summary>
		private OrderedDictionary usedDimensions = new OrderedDictionary();

		/// <summary>
		/// Design size handed to FormScale.ComputeScale together with baseWidth.
		/// </summary>
		private int baseHeight = 336;

		private int baseWidth = 600;

		private float verticalScale = 1f;

		private float horizontalScale = 1f;

		public frmInvestigate()
		{
			InitializeComponent();
			base.Icon = FormIcon.GetImage();
			base.Text = "Investigate";
		}

		/// <summary>
		/// Fills the combos, copies report-level settings, and builds the row and column copies;
		/// this also fills the tree, so it must run before the form is shown.
		/// </summary>
		public void LoadFrmInvestigateSelections(dFReportDefinition oRptDefn, clsReportSection oRowSection, clsReportSection oColumnSection, string sCellTuple)
		{
			// The combo items use a Value/Text pair. The Value is what gets written to the cell,
			// and dFUtility.GetItemIndexByValue selects by it in AfterSelect.
			cboMemberDisplay.DropDownStyle = ComboBoxStyle.DropDownList;
			cboMemberDisplay.DrawMode = DrawMode.OwnerDrawFixed;
			cboMemberDisplay.DrawItem += dFGlobals.Combobox_DrawItem;
			// Each option string serves as both Value and Text, so a cell's MemberDisplay is
			// selected and saved unchanged.
			string[] memberDisplayOptions = new string[5]
			{
				"Base",
				"ParentBefore",
				"ParentAfter",
				"ExcludeCurrentParentBefore",
				"ExcludeCurrentParentAfter"
			};
			for (int i = 0; i < memberDisplayOptions.Length; i++)
			{
				cboMemberDisplay.Items.Add(new ComboBoxItem(memberDisplayOptions[i], memberDisplayOptions[i]));
			}
			cboMemberDisplay.ValueMember = "Value";
			cboMemberDisplay.DisplayMember = "Text";
			cboSuppressZero.DropDownStyle = ComboBoxStyle.DropDownList;
			cboSuppressZero.DrawMode = DrawMode.OwnerDrawFixed;
			cboSuppressZero.DrawItem += dFGlobals.Combobox_DrawItem;
			// Value "1"/"0" maps to the SuppressZero bool: AfterSelect picks by this value and
			// SaveCellProperties treats anything but "0" as true.
			cboSuppressZero.Items.Add(new ComboBoxItem("1", "True"));
			cboSuppressZero.Items.Add(new ComboBoxItem("0", "False"));
			cboSuppressZero.ValueMember = "Value";
			cboSuppressZero.DisplayMember = "Text";
			cboPropertyName.DropDownStyle = ComboBoxStyle.DropDownList;
			cboPropertyName.DrawMode = DrawMode.OwnerDrawFixed;
			cboPropertyName.DrawItem += dFGlobals.Combobox_DrawItem;
			cboPropertyName.Items.Add(new ComboBoxItem("Label", "Label"));
			cboPropertyName.Items.Add(new ComboBoxItem("Description", "Description"));
			cboPropertyName.ValueMember = "Value";
			cboPropertyName.DisplayMember = "Text";
			InvestigateDefinition.Type = oRptDefn.Type;
			InvestigateDefinition.ReportModel = oRptDefn.ReportModel;
			InvestigateDefinition.FormulaExpansions = oRptDefn.FormulaExpansions;
			InvestigateDefinition.FormattingOptions = oRptDefn.FormattingOptions;
			InvestigateDefinition.InputBackColor = oRptDefn.InputBackColor;
			// Overrides the plain copy made above: "<Current Model>" is resolved to the current
			// application's selected cube.
			InvestigateDefinition.ReportModel = (oRptDefn.ReportModel == "<Current Model>") ? dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].SelectedCube : oRptDefn.ReportModel;
			InvestigateDefinition.MergeConditionalFormatting = oRptDefn.MergeConditionalFormatting;
			InvestigateDefinition.UseExcelFormatting = oRptDefn.UseExcelFormatting;
			InvestigateDefinition.CreateTupleDictionary = oRptDefn.CreateTupleDictionary;
			InvestigateDefinition.HideLockedDimensions = oRptDefn.HideLockedDimensions;
			InvestigateDefinition.CurrentView.Slicer = oRptDefn.CurrentView.Slicer.Clone();
			InvestigateDefinition.CurrentView.dFAccountDimension = oRptDefn.CurrentView.dFAccountDimension;
			InvestigateDefinition.CurrentView.dFMeasureDimension = oRptDefn.CurrentView.dFMeasureDimension;
			InvestigateDefinition.CurrentView.dFTDVDimension = oRptDefn.CurrentView.dFTDVDimension;
			InvestigateDefinition.CurrentView.dFTimeDimension = oRptDefn.CurrentView.dFTimeDimension;
			// LastID becomes the largest of its current value and the two section IDs, e.g. row ID
			// 7 and column ID 12 from a lower start give 12.
			if (Convert.ToInt32(oRowSection.ID) > InvestigateDefinition.LastID)
			{
				InvestigateDefinition.LastID = Convert.ToInt32(oRowSection.ID);
			}
			if (Convert.ToInt32(oColumnSection.ID) > InvestigateDefinition.LastID)
			{
				InvestigateDefinition.LastID = Convert.ToInt32(oColumnSection.ID);
			}
			InvestigateDefinition.ReportHeadings = oRptDefn.ReportHeadings.Clone();
			// Only the row section being investigated is carried over, as the single entry of
			// RowSections.
			InvestigateDefinition.RowSections = new List<clsReportSection>(1);
			clsReportSection rowSection = CopySection(oRowSection, sCellTuple, true);
			InvestigateDefinition.RowSections.Add(rowSection);
			InvestigateDefinition.ColumnSections = new List<clsReportSection>(oRptDefn.ColumnSections.Count);
			for (int i = 0; i < oRptDefn.ColumnSections.Count; i++)
			{
				// Only the column section with the investigated ID is exploded into tree nodes;
				// all other column sections are copied as they are.
				bool isInvestigated = oRptDefn.ColumnSections[i].ID == oColumnSection.ID;
				if (isInvestigated)
				{
					investigatedColumnIndex = i;
				}
				clsReportSection columnSection = CopySection(oRptDefn.ColumnSections[i], sCellTuple, isInvestigated);
				InvestigateDefinition.ColumnSections.Add(columnSection);
			}
			// Nodes[0] is the Rows root; selecting its first child fires AfterSelect so the editor
			// opens on that cell, which requires the row section to have produced at least one
			// node.
			DimensionTreeView.ExpandAll();
			DimensionTreeView.SelectedNode = DimensionTreeView.Nodes[0].Nodes[0];
		}

		/// <summary>
		/// For an investigated section the cells go into tree nodes, not into section.Cells, which
		/// btnOK_Click fills later from the tree; otherwise every cell is copied field by field
		/// into section.Cells with DrillExpandLevels reset to 0.
		/// </summary>
		private clsReportSection CopySection(clsReportSection sourceSection, string cellTuple, bool isInvestigated)
		{
			clsCellDefinition cell;
			string nodeText;
			clsReportSection section = new clsReportSection(sourceSection.CellType);
			section.ID = sourceSection.ID;
			section.FormattingOptions = sourceSection.FormattingOptions;
			section.ParentFormattingOptions = sourceSection.ParentFormattingOptions;
			section.dFCV.Slicer = sourceSection.dFCV.Slicer.Clone();
			section.dFCV.dFAccountDimension = sourceSection.dFCV.dFAccountDimension;
			section.dFCV.dFMeasureDimension = sourceSection.dFCV.dFMeasureDimension;
			section.dFCV.dFTDVDimension = sourceSection.dFCV.dFTDVDimension;
			section.dFCV.dFTimeDimension = sourceSection.dFCV.dFTimeDimension;
			if (isInvestigated)
			{
				for (int i = 0; i < sourceSection.Cells.Count; i++)
				{
					// The Dimension string is recorded once, as it stands, even when it joins
					// several names with '~'.
					if (!usedDimensions.Contains(sourceSection.Cells[i].Dimension))
					{
						usedDimensions.Add(sourceSection.Cells[i].Dimension, sourceSection.Cells[i].Dimension);
					}
					// Blank and Property cells stay a single node and keep only their action,
					// dimension, text and property name.
					if (sourceSection.Cells[i].Action == "Blank" || sourceSection.Cells[i].Action == "Property")
					{
						cell = new clsCellDefinition();
						cell.Action = sourceSection.Cells[i].Action;
						cell.Dimension = sourceSection.Cells[i].Dimension;
						cell.CellText = sourceSection.Cells[i].CellText;
						cell.PropertyName = sourceSection.Cells[i].PropertyName;
						cell.CellType = sourceSection.CellType;
						// Node text is the action plus a detail, e.g. "Property: Label", or
						// "Blank: Total" when a blank cell has text, else just "Blank".
						nodeText = cell.Action;
						if (cell.Action == "Property")
						{
							nodeText = nodeText + ": " + cell.PropertyName;
						}
						else if (cell.CellText != "")
						{
							nodeText = nodeText + ": " + cell.CellText;
						}
						// Root nodes are found by CellType plus "s", so "Row" maps to "Rows" and
						// "Column" to "Columns", matching the root Names set in
						// InitializeComponent.
						TreeNodeCollection blankNodes = DimensionTreeView.Nodes[sourceSection.CellType + "s"].Nodes;
						// The "0" name prefix marks a node that came from the report; AfterSelect
						// disables Remove for such nodes.
						blankNodes.Add("0" + Guid.NewGuid().ToString(), nodeText).Tag = cell;
					}
					else
					{
						string dimensions = sourceSection.Cells[i].Dimension;
						char[] dimensionSeparator = new char[1];
						dimensionSeparator[0] = '~';
						// A cell over "A~B" becomes two nodes, one cell per dimension, each with
						// its own settings.
						string[] dimensionNames = dimensions.Split(dimensionSeparator);
						for (int j = 0; j < dimensionNames.Length; j++)
						{
							cell = new clsCellDefinition();
							cell.Dimension = dimensionNames[j];
							cell.dFDimType = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo[cell.Dimension].Type;
							// Measure dimensions are shown as a property line; every other type is
							// expanded.
							if (cell.dFDimType == "Measure")
							{
								cell.Action = "Property";
							}
							else
							{
								cell.Action = "Expand";
							}
							// Rows expand one level, and columns zero levels.
							if (sourceSection.CellType == "Row")
							{
								cell.ExpandLevels = 1;
								cell.DrillExpandLevels = 1;
							}
							else
							{
								cell.ExpandLevels = 0;
								cell.DrillExpandLevels = 0;
							}
							cell.Indent = sourceSection.Cells[i].Indent;
							// The source MemberDisplay is kept only for an Expand-style action;
							// otherwise ParentAfter is used.
							if (sourceSection.Cells[i].Action.StartsWith("Expand"))
							{
								cell.MemberDisplay = sourceSection.Cells[i].MemberDisplay;
							}
							else
							{
								cell.MemberDisplay = "ParentAfter";
							}
							cell.SuppressZero = sourceSection.Cells[i].SuppressZero;
							cell.PropertyName = sourceSection.Cells[i].PropertyName;
							cell.CellType = sourceSection.CellType;
							DataTable members;
							DataRow[] memberRows;
							string tupleKey;
							// The time dimension is looked up in the tuple under the fixed
							// "_Time_" key instead of its own name.
							if (cell.dFDimType == "Time")
							{
								tupleKey = "_Time_";
							}
							else
							{
								tupleKey = cell.Dimension;
							}
							string tupleMember = dFCommonFunctions.ExtractTupleValue(cellTuple, tupleKey);
							// When the tuple names a member, this section's slicer entry for the
							// dimension is emptied or created, so it ends up holding exactly that
							// one member.
							if (tupleMember != "")
							{
								if (section.dFCV.Slicer.ContainsKey(cell.Dimension))
								{
									section.dFCV.Slicer[cell.Dimension].Clear();
								}
								else
								{
									section.dFCV.Slicer.Add(cell.Dimension, new CloneableList<dFMember>());
								}
								// The tuple value is split on '.': the first part is a hierarchy,
								// possibly empty, and the second is the member id. For example
								// "H.100" reads the members of "Dim.H" and looks up id 100, while
								// ".100" reads the members of the dimension itself.
								string memberText = tupleMember;
								char[] memberSeparator = new char[1];
								memberSeparator[0] = '.';
								string[] memberParts = memberText.Split(memberSeparator);
								if (memberParts[0] != "")
								{
									members = dFGlobals.GetApplicationData("DIMENSIONMEMBERS", cell.Dimension + "." + memberParts[0]);
								}
								else
								{
									members = dFGlobals.GetApplicationData("DIMENSIONMEMBERS", cell.Dimension);
								}
								// Member ids are quoted as text in the DataTable filter for every dimension: an
								// unquoted id is compared as a number against text ids and misses them.
								memberRows = members.Select("[MemberId] = '" + memberParts[1] + "'");
								// The list is empty at this point, so the new member sits at index
								// 0 and is filled from the first matching member row.
								section.dFCV.Slicer[cell.Dimension].Add(new dFMember());
								section.dFCV.Slicer[cell.Dimension][0].Dimension = cell.Dimension;
								section.dFCV.Slicer[cell.Dimension][0].DimensionType = cell.dFDimType;
								section.dFCV.Slicer[cell.Dimension][0].Label = memberRows[0]["Label"].ToString();
								section.dFCV.Slicer[cell.Dimension][0].Hierarchy = memberParts[0];
								section.dFCV.Slicer[cell.Dimension][0].LevelNumber = Convert.ToInt32(memberRows[0]["LevelNumber"]);
								section.dFCV.Slicer[cell.Dimension][0].MemberId = memberParts[1];
								section.dFCV.Slicer[cell.Dimension][0].isLeafMember = Convert.ToInt32(memberRows[0]["isLeafMember"]);
								section.dFCV.Slicer[cell.Dimension][0].RangeOrVariable = "";
							}
							// Expanded dimensions also get a "0"-prefixed, non-removable node
							// under their section's root.
							TreeNodeCollection dimensionNodes = DimensionTreeView.Nodes[sourceSection.CellType + "s"].Nodes;
							dimensionNodes.Add("0" + Guid.NewGuid().ToString(), cell.Dimension).Tag = cell;
						}
					}
				}
			}
			else
			{
				for (int i = 0; i < sourceSection.Cells.Count; i++)
				{
					cell = new clsCellDefinition();
					cell.Action = sourceSection.Cells[i].Action;
					cell.Dimension = sourceSection.Cells[i].Dimension;
					cell.CellText = sourceSection.Cells[i].CellText;
					cell.PropertyName = sourceSection.Cells[i].PropertyName;
					cell.ExpandLevels = sourceSection.Cells[i].ExpandLevels;
					cell.DrillExpandLevels = 0;
					cell.Indent = sourceSection.Cells[i].Indent;
					cell.MemberDisplay = sourceSection.Cells[i].MemberDisplay;
					cell.SuppressZero = sourceSection.Cells[i].SuppressZero;
					cell.PropertyName = sourceSection.Cells[i].PropertyName;
					cell.CellType = sourceSection.CellType;
					cell.TimeOffset = sourceSection.Cells[i].TimeOffset;
					cell.RangeName = sourceSection.Cells[i].RangeName;
					cell.PropertyFilterExpression = sourceSection.Cells[i].PropertyFilterExpression;
					cell.PropertyFiltersXML = sourceSection.Cells[i].PropertyFiltersXML;
					cell.DrillThru = sourceSection.Cells[i].DrillThru;
					cell.AddSuppressedItems = sourceSection.Cells[i].AddSuppressedItems;
					cell.AddItem = sourceSection.Cells[i].AddItem;
					cell.Formula = sourceSection.Cells[i].Formula;
					cell.RangeOptions = sourceSection.Cells[i].RangeOptions;
					cell.SendTo = sourceSection.Cells[i].SendTo;
					cell.RepeatNext = sourceSection.Cells[i].RepeatNext;
					cell.MemberList = DictionaryConverter.Clone(sourceSection.Cells[i].MemberList);
					section.Cells.Add(cell);
				}
			}
			return section;
		}

		/// <summary>
		/// Copies the editor back into a cell; Blank and Property cells are skipped because the
		/// editor is hidden for them. Convert.ToInt32 throws a FormatException if the levels or
		/// indent text is not an integer.
		/// </summary>
		private void SaveCellProperties(clsCellDefinition cell)
		{
			if (cell.Action == "Blank" || cell.Action == "Property")
			{
				return;
			}
			cell.ExpandLevels = Convert.ToInt32(txtExpandLevels.Text);
			// Drill depth is kept equal to the expand depth entered.
			cell.DrillExpandLevels = cell.ExpandLevels;
			cell.Indent = Convert.ToInt32(txtIndent.Text);
			cell.MemberDisplay = ComboBoxItemCast.Cast(cboMemberDisplay.SelectedItem).Value;
			cell.SuppressZero = (ComboBoxItemCast.Cast(cboSuppressZero.SelectedItem).Value != "0");
			cell.PropertyName = ComboBoxItemCast.Cast(cboPropertyName.SelectedItem).Value;
		}

		/// <summary>
		/// SelectedNode still refers to the node being left, so its edits are saved before
		/// AfterSelect loads the next one; root nodes carry no cell.
		/// </summary>
		private void DimensionTreeView_BeforeSelect(object sender, TreeViewCancelEventArgs e)
		{
			TreeNode selectedNode = ((TreeView)sender).SelectedNode;
			if (selectedNode != null && selectedNode.Name != "Rows" && selectedNode.Name != "Columns")
			{
				clsCellDefinition cell = (clsCellDefinition)selectedNode.Tag;
				SaveCellProperties(cell);
			}
		}

		/// <summary>
		/// Loads the entered cell into the editor and sets which toolbar buttons apply to it.
		/// </summary>
		private void DimensionTreeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			TreeNode selectedNode = ((TreeView)sender).SelectedNode;
			// Root nodes have no cell, so the editor is hidden and remove and move are disabled.
			if (selectedNode.Name == "Rows" || selectedNode.Name == "Columns")
			{
				grbProperties.Visible = false;
				btnRemoveDimension.Enabled = false;
				btnListDown.Enabled = false;
				btnListUp.Enabled = false;
				return;
			}
			clsCellDefinition cell = (clsCellDefinition)selectedNode.Tag;
			if (cell.Action == "Blank" || cell.Action == "Property")
			{
				grbProperties.Visible = false;
			}
			else
			{
				txtExpandLevels.Text = cell.ExpandLevels.ToString();
				txtDimension.Text = cell.Dimension;
				txtIndent.Text = cell.Indent.ToString();
				// Combos are selected by Value through the same strings that SaveCellProperties
				// writes back.
				cboMemberDisplay.SelectedIndex = dFUtility.GetItemIndexByValue(cboMemberDisplay, cell.MemberDisplay);
				cboSuppressZero.SelectedIndex = dFUtility.GetItemIndexByValue(cboSuppressZero, cell.SuppressZero ? "1" : "0");
				cboPropertyName.SelectedIndex = dFUtility.GetItemIndexByValue(cboPropertyName, cell.PropertyName);
				// Indent is offered for row cells only.
				if (cell.CellType == "Row")
				{
					lblIndent.Visible = true;
					txtIndent.Visible = true;
				}
				else
				{
					lblIndent.Visible = false;
					txtIndent.Visible = false;
				}
				grbProperties.Visible = true;
			}
			// Up is disabled on a root's first child, and Down on its last.
			if (selectedNode.Index == 0)
			{
				btnListUp.Enabled = false;
			}
			else
			{
				btnListUp.Enabled = true;
			}
			if (selectedNode.Index < selectedNode.Parent.Nodes.Count - 1)
			{
				btnListDown.Enabled = true;
			}
			else
			{
				btnListDown.Enabled = false;
			}
			// Nodes loaded from the report ("0" prefix) cannot be removed; nodes added here ("1"
			// prefix) can.
			if (selectedNode.Name.StartsWith("0"))
			{
				btnRemoveDimension.Enabled = false;
				return;
			}
			btnRemoveDimension.Enabled = true;
		}

		/// <summary>
		/// Swaps the node with its upper sibling by removing it and reinserting it one index lower;
		/// root nodes have no parent and are left alone.
		/// </summary>
		private void btnListUp_Click(object sender, EventArgs e)
		{
			TreeNode node = DimensionTreeView.SelectedNode;
			TreeNode parent = node.Parent;
			if (parent != null)
			{
				int index = parent.Nodes.IndexOf(node);
				if (index > 0)
				{
					parent.Nodes.RemoveAt(index);
					parent.Nodes.Insert(index - 1, node);
					// Reselecting fires the select events, which save the cell and refresh the
					// move buttons for the new position.
					node.TreeView.SelectedNode = node;
				}
			}
		}

		private void btnListDown_Click(object sender, EventArgs e)
		{
			TreeNode node = DimensionTreeView.SelectedNode;
			TreeNode parent = node.Parent;
			if (parent != null)
			{
				int index = parent.Nodes.IndexOf(node);
				if (index < parent.Nodes.Count - 1)
				{
					parent.Nodes.RemoveAt(index);
					parent.Nodes.Insert(index + 1, node);
					node.TreeView.SelectedNode = node;
				}
			}
		}

		/// <summary>
		/// Saves the open cell, rebuilds the investigated sections from the tree order, and closes
		/// with OK.
		/// </summary>
		private void btnOK_Click(object sender, EventArgs e)
		{
			// Root nodes have a null Tag, so nothing is saved when a root is selected.
			clsCellDefinition cell = (clsCellDefinition)DimensionTreeView.SelectedNode.Tag;
			if (cell != null)
			{
				SaveCellProperties(cell);
			}
			InvestigateDefinition.RowSections[0].Cells.Clear();
			for (int i = 0; i < DimensionTreeView.Nodes["Rows"].Nodes.Count; i++)
			{
				InvestigateDefinition.RowSections[0].Cells.Add((clsCellDefinition)DimensionTreeView.Nodes["Rows"].Nodes[i].Tag);
			}
			// One row header line per row cell, e.g. three nodes under Rows give 3.
			InvestigateDefinition.RowHeaderLines = InvestigateDefinition.RowSections[0].Cells.Count;
			InvestigateDefinition.ColumnSections[investigatedColumnIndex].Cells.Clear();
			for (int i = 0; i < DimensionTreeView.Nodes["Columns"].Nodes.Count; i++)
			{
				InvestigateDefinition.ColumnSections[investigatedColumnIndex].Cells.Add((clsCellDefinition)DimensionTreeView.Nodes["Columns"].Nodes[i].Tag);
				// Column header lines are only raised, never lowered: with 2 existing lines and 3
				// column nodes the result is 3.
				if (InvestigateDefinition.ColumnSections[investigatedColumnIndex].Cells.Count > InvestigateDefinition.ColumnHeaderLines)
				{
					InvestigateDefinition.ColumnHeaderLines = InvestigateDefinition.ColumnSections[investigatedColumnIndex].Cells.Count;
				}
			}
			DialogResult = DialogResult.OK;
			// The form is hidden rather than closed, so the caller can still read
			// InvestigateDefinition.
			Hide();
		}

		/// <summary>
		/// Opens the add dialog with the used names; on OK the chosen dimension is recorded and
		/// added to the tree.
		/// </summary>
		private void btnAddDimension_Click(object sender, EventArgs e)
		{
			frmAddDimension frmAddDimension = new frmAddDimension();
			frmAddDimension.dFLoad(InvestigateDefinition.ReportModel, "Investigate By", usedDimensions);
			frmAddDimension.Location = Location;
			frmAddDimension.StartPosition = FormStartPosition.CenterParent;
			frmAddDimension.ShowDialog();
			if (frmAddDimension.DialogResult == DialogResult.OK)
			{
				string dimension = frmAddDimension.Dimension;
				string type = frmAddDimension.Type;
				frmAddDimension.Close();
				usedDimensions.Add(dimension, dimension);
				AddDimension(dimension, type);
				return;
			}
			frmAddDimension.Close();
		}

		/// <summary>
		/// With a root selected, the new node is appended under it; with a child selected, it is
		/// inserted at that child's index, placing it above the child.
		/// </summary>
		private void AddDimension(string dimension, string dimensionType)
		{
			bool insert = false;
			int insertIndex = 0;
			string cellType;
			clsReportSection section;
			TreeNode treeNode = DimensionTreeView.SelectedNode;
			if (treeNode.Parent == null)
			{
				if (treeNode.Text == "Rows")
				{
					section = InvestigateDefinition.RowSections[0];
					cellType = "Row";
				}
				else
				{
					section = InvestigateDefinition.ColumnSections[0];
					cellType = "Column";
				}
				treeNode = treeNode.Nodes[0];
				insert = false;
			}
			else
			{
				if (treeNode.Parent.Text == "Rows")
				{
					section = InvestigateDefinition.RowSections[0];
					cellType = "Row";
				}
				else
				{
					section = InvestigateDefinition.ColumnSections[0];
					cellType = "Column";
				}
				insert = true;
				insertIndex = treeNode.Parent.Nodes.IndexOf(treeNode);
			}
			// New dimensions start as an expanded cell: one level, indent 4, ParentAfter, zeros
			// suppressed, and Label as the property.
			clsCellDefinition cell = new clsCellDefinition();
			cell.Action = "Expand";
			cell.Dimension = dimension;
			cell.dFDimType = dimensionType;
			cell.ExpandLevels = 1;
			cell.DrillExpandLevels = 1;
			cell.Indent = 4;
			cell.MemberDisplay = "ParentAfter";
			cell.SuppressZero = true;
			cell.PropertyName = "Label";
			cell.CellType = cellType;
			if (insert)
			{
				// The "1" prefix marks the node as added here, so Remove stays enabled for it.
				treeNode = DimensionTreeView.Nodes[section.CellType + "s"].Nodes.Insert(insertIndex, "1" + Guid.NewGuid().ToString(), cell.Dimension);
			}
			else
			{
				treeNode = DimensionTreeView.Nodes[section.CellType + "s"].Nodes.Add("1" + Guid.NewGuid().ToString(), cell.Dimension);
			}
			treeNode.Tag = cell;
			// Selecting the new node opens it in the editor through AfterSelect.
			DimensionTreeView.SelectedNode = treeNode;
		}

		/// <summary>
		/// Drops the cell's dimension from usedDimensions so the add dialog can offer it again,
		/// then moves the selection to the previous sibling, or to the new first child.
		/// </summary>
		private void btnRemoveDimension_Click(object sender, EventArgs e)
		{
			TreeNode selectedNode = DimensionTreeView.SelectedNode;
			clsCellDefinition cell = (clsCellDefinition)selectedNode.Tag;
			if (usedDimensions.Contains(cell.Dimension))
			{
				usedDimensions.Remove(cell.Dimension);
			}
			TreeNode parent = selectedNode.Parent;
			int index = parent.Nodes.IndexOf(selectedNode);
			parent.Nodes.RemoveAt(index);
			if (index > 0)
			{
				DimensionTreeView.SelectedNode = parent.Nodes[index - 1];
				return;
			}
			DimensionTreeView.SelectedNode = parent.Nodes[0];
		}

		/// <summary>
		/// Scales once the form is on screen; row height becomes 16 times the vertical scale, e.g.
		/// 1.25 gives 20, when the horizontal scale is not 1.
		/// </summary>
		private void frmInvestigate_Shown(object sender, EventArgs e)
		{
			ScaleForm();
			if (horizontalScale != 1f)
			{
				DimensionTreeView.ItemHeight = (int)(16f * verticalScale);
			}
		}

		/// <summary>
		/// Computes the scales only once, while scaleFactor is still zero.
		/// </summary>
		private void ScaleForm()
		{
			if (scaleFactor != 0f)
			{
				return;
			}
			FormScale.ComputeScale(this, baseWidth, baseHeight, out scaleFactor, out verticalScale, out horizontalScale);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the controls; the root node Names "Rows" and "Columns" are the keys used
		/// throughout, and Cancel closes the dialog with DialogResult.Cancel.
		/// </summary>
		private void InitializeComponent()
		{
			TreeNode rowsNode = new TreeNode("Rows");
			TreeNode columnsNode = new TreeNode("Columns");
			DimensionTreeView = new TreeView();
			tsPartitionSteps = new ToolStrip();
			btnAddDimension = new ToolStripButton();
			btnRemoveDimension = new ToolStripButton();
			toolStripSeparator1 = new ToolStripSeparator();
			btnListUp = new ToolStripButton();
			btnListDown = new ToolStripButton();
			grbProperties = new GroupBox();
			cboPropertyName = new ComboBox();
			cboSuppressZero = new ComboBox();
			txtIndent = new TextBox();
			txtExpandLevels = new TextBox();
			cboMemberDisplay = new ComboBox();
			txtDimension = new TextBox();
			lblPropertyName = new Label();
			lblSuppressZero = new Label();
			lblIndent = new Label();
			lblExpandLevels = new Label();
			lblMemberDisplay = new Label();
			lblDimension = new Label();
			btnOK = new Button();
			btnCancel = new Button();
			tsPartitionSteps.SuspendLayout();
			grbProperties.SuspendLayout();
			SuspendLayout();
			DimensionTreeView.HideSelection = false;
			DimensionTreeView.ItemHeight = 18;
			DimensionTreeView.Location = new Point(7, 33);
			DimensionTreeView.Margin = new Padding(1);
			DimensionTreeView.Name = "DimensionTreeView";
			rowsNode.Name = "Rows";
			rowsNode.Text = "Rows";
			columnsNode.Name = "Columns";
			columnsNode.Text = "Columns";
			DimensionTreeView.Nodes.AddRange(new TreeNode[2]
			{
				rowsNode,
				columnsNode
			});
			DimensionTreeView.Size = new Size(194, 226);
			DimensionTreeView.TabIndex = 2;
			DimensionTreeView.BeforeSelect += DimensionTreeView_BeforeSelect;
			DimensionTreeView.AfterSelect += DimensionTreeView_AfterSelect;
			tsPartitionSteps.AutoSize = false;
			tsPartitionSteps.Dock = DockStyle.None;
			tsPartitionSteps.Items.AddRange(new ToolStripItem[5]
			{
				btnAddDimension,
				btnRemoveDimension,
				toolStripSeparator1,
				btnListUp,
				btnListDown
			});
			tsPartitionSteps.Location = new Point(7, 7);
			tsPartitionSteps.Name = "tsPartitionSteps";
			tsPartitionSteps.Size = new Size(194, 25);
			tsPartitionSteps.TabIndex = 93;
			tsPartitionSteps.Text = "tsWorkFlowTasks";
			btnAddDimension.DisplayStyle = ToolStripItemDisplayStyle.Image;
			btnAddDimension.Image = AddDimensionIcon.Get();
			btnAddDimension.ImageTransparentColor = Color.Magenta;
			btnAddDimension.Name = "btnAddDimension";
			btnAddDimension.Size = new Size(23, 22);
			btnAddDimension.Text = "Add Dimension";
			btnAddDimension.ToolTipText = "Add Dimension";
			btnAddDimension.Click += btnAddDimension_Click;
			btnRemoveDimension.DisplayStyle = ToolStripItemDisplayStyle.Image;
			btnRemoveDimension.Image = RemoveDimensionIcon.Get();
			btnRemoveDimension.ImageTransparentColor = Color.Magenta;
			btnRemoveDimension.Name = "btnRemoveDimension";
			btnRemoveDimension.Size = new Size(23, 22);
			btnRemoveDimension.Text = "Remove Dimension";
			btnRemoveDimension.ToolTipText = "Remove Dimension";
			btnRemoveDimension.Click += btnRemoveDimension_Click;
			toolStripSeparator1.Name = "toolStripSeparator1";
			toolStripSeparator1.Size = new Size(6, 25);
			btnListUp.DisplayStyle = ToolStripItemDisplayStyle.Image;
			btnListUp.Image = ListUpIcon.Get();
			btnListUp.ImageTransparentColor = Color.Magenta;
			btnListUp.Name = "btnListUp";
			btnListUp.Size = new Size(23, 22);
			btnListUp.Text = "Move Dimension Up";
			btnListUp.ToolTipText = "Move Dimension Up";
			btnListUp.Click += btnListUp_Click;
			btnListDown.DisplayStyle = ToolStripItemDisplayStyle.Image;
			btnListDown.Image = ListDownIcon.Get();
			btnListDown.ImageTransparentColor = Color.Magenta;
			btnListDown.Name = "btnListDown";
			btnListDown.Size = new Size(23, 22);
			btnListDown.Text = "Move Dimension Down";
			btnListDown.ToolTipText = "Move Dimension Down";
			btnListDown.Click += btnListDown_Click;
			grbProperties.Controls.Add(cboPropertyName);
			grbProperties.Controls.Add(cboSuppressZero);
			grbProperties.Controls.Add(txtIndent);
			grbProperties.Controls.Add(txtExpandLevels);
			grbProperties.Controls.Add(cboMemberDisplay);
			grbProperties.Controls.Add(txtDimension);
			grbProperties.Controls.Add(lblPropertyName);
			grbProperties.Controls.Add(lblSuppressZero);
			grbProperties.Controls.Add(lblIndent);
			grbProperties.Controls.Add(lblExpandLevels);
			grbProperties.Controls.Add(lblMemberDisplay);
			grbProperties.Controls.Add(lblDimension);
			grbProperties.Location = new Point(206, 33);
			grbProperties.Name = "grbProperties";
			grbProperties.Size = new Size(370, 226);
			grbProperties.TabIndex = 94;
			grbProperties.TabStop = false;
			grbProperties.Text = "Properties";
			cboPropertyName.FormattingEnabled = true;
			cboPropertyName.Location = new Point(102, 130);
			cboPropertyName.Name = "cboPropertyName";
			cboPropertyName.Size = new Size(183, 21);
			cboPropertyName.TabIndex = 10;
			cboSuppressZero.FormattingEnabled = true;
			cboSuppressZero.Location = new Point(102, 103);
			cboSuppressZero.Name = "cboSuppressZero";
			cboSuppressZero.Size = new Size(74, 21);
			cboSuppressZero.TabIndex = 9;
			txtIndent.Location = new Point(102, 157);
			txtIndent.Name = "txtIndent";
			txtIndent.Size = new Size(48, 20);
			txtIndent.TabIndex = 11;
			txtExpandLevels.Location = new Point(102, 78);
			txtExpandLevels.Name = "txtExpandLevels";
			txtExpandLevels.Size = new Size(48, 20);
			txtExpandLevels.TabIndex = 8;
			cboMemberDisplay.FormattingEnabled = true;
			cboMemberDisplay.Location = new Point(102, 52);
			cboMemberDisplay.Name = "cboMemberDisplay";
			cboMemberDisplay.Size = new Size(183, 21);
			cboMemberDisplay.TabIndex = 7;
			txtDimension.Location = new Point(102, 25);
			txtDimension.Name = "txtDimension";
			txtDimension.ReadOnly = true;
			txtDimension.Size = new Size(183, 20);
			txtDimension.TabIndex = 6;
			lblPropertyName.AutoSize = true;
			lblPropertyName.Location = new Point(10, 133);
			lblPropertyName.Name = "lblPropertyName";
			lblPropertyName.Size = new Size(77, 13);
			lblPropertyName.TabIndex = 5;
			lblPropertyName.Text = "Property Name";
			lblSuppressZero.AutoSize = true;
			lblSuppressZero.Location = new Point(10, 106);
			lblSuppressZero.Name = "lblSuppressZero";
			lblSuppressZero.Size = new Size(76, 13);
			lblSuppressZero.TabIndex = 4;
			lblSuppressZero.Text = "Suppress Zero";
			lblIndent.AutoSize = true;
			lblIndent.Location = new Point(10, 160);
			lblIndent.Name = "lblIndent";
			lblIndent.Size = new Size(37, 13);
			lblIndent.TabIndex = 3;
			lblIndent.Text = "Indent";
			lblExpandLevels.AutoSize = true;
			lblExpandLevels.Location = new Point(10, 81);
			lblExpandLevels.Name = "lblExpandLevels";
			lblExpandLevels.Size = new Size(77, 13);
			lblExpandLevels.TabIndex = 2;
			lblExpandLevels.Text = "Expand Levels";
			lblMemberDisplay.AutoSize = true;
			lblMemberDisplay.Location = new Point(10, 55);
			lblMemberDisplay.Name = "lblMemberDisplay";
			lblMemberDisplay.Size = new Size(82, 13);
			lblMemberDisplay.TabIndex = 1;
			lblMemberDisplay.Text = "Member Display";
			lblDimension.AutoSize = true;
			lblDimension.Location = new Point(10, 28);
			lblDimension.Name = "lblDimension";
			lblDimension.Size = new Size(56, 13);
			lblDimension.TabIndex = 0;
			lblDimension.Text = "Dimension";
			btnOK.Location = new Point(248, 265);
			btnOK.Name = "btnOK";
			btnOK.Size = new Size(74, 23);
			btnOK.TabIndex = 102;
			btnOK.Text = "OK";
			btnOK.UseVisualStyleBackColor = true;
			btnOK.Click += btnOK_Click;
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Location = new Point(328, 265);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new Size(74, 23);
			btnCancel.TabIndex = 103;
			btnCancel.Text = "Cancel";
			btnCancel.UseVisualStyleBackColor = true;
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(584, 297);
			Controls.Add(btnCancel);
			Controls.Add(btnOK);
			Controls.Add(grbProperties);
			Controls.Add(tsPartitionSteps);
			Controls.Add(DimensionTreeView);
			Name = "frmInvestigate";
			Shown += frmInvestigate_Shown;
			tsPartitionSteps.ResumeLayout(false);
			tsPartitionSteps.PerformLayout();
			grbProperties.ResumeLayout(false);
			grbProperties.PerformLayout();
			ResumeLayout(false);
		}
	}
}
