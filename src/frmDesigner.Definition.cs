/*
 * Converts the designer's layout grid into a report definition and runs the cell-selection UI.
 * BuildReportDefinition copies report-wide settings from ReportDesign and reads headings and
 * macros from their grids. It then walks the list views in layoutPanel, where column 1 holds row
 * sections from firstRowIndex down and row 1 holds column sections from firstColumnIndex across;
 * each list view's Tag is looked up in sectionsById to find its design section. The sort helpers
 * scan the same row list views and compare the second colon-separated part of SortOptions. The
 * selection handlers go through SelectListItem, which stores the active list view in CellList,
 * shows the cell and enables shift buttons by position, and which does nothing while isLoading is
 * set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
namespace pelroNix
{
	public partial class frmDesigner : Form
	{
		/// <summary>
		/// Returns null after showing an error if a repeater is nested in another or if no row or
		/// no column section results, so callers must handle null.
		/// </summary>
		private dFReportDefinition BuildReportDefinition()
		{
			// Keys are running per-list-view offsets and values are indexes into ColumnSections or
			// RowSections. Because each list view gets its own offset, all qualifying cells of one
			// list view share one section, and a list view with no qualifying cell adds no
			// section.
			Dictionary<int, int> ColDictionary = new Dictionary<int, int>();
			Dictionary<int, int> RowDictionary = new Dictionary<int, int>();
			ListView ListControl;
			dsgCellDefinition cDef = null;
			clsReportSection rSet = null;
			dsgReportSection dsgSet = default(dsgReportSection);
			dFReportDefinition dRpt = new dFReportDefinition();
			dRpt.ReportModel = ReportDesign.ReportModel;
			dRpt.InputBackColor = ReportDesign.InputBackColor;
			dRpt.FormattingOptions = ReportDesign.FormattingOptions;
			dRpt.Type = ReportDesign.Type;
			dRpt.FormulaExpansions = ReportDesign.FormulaExpansions;
			dRpt.MergeConditionalFormatting = ReportDesign.MergeConditionalFormatting;
			dRpt.UseExcelFormatting = ReportDesign.UseExcelFormatting;
			dRpt.CreateTupleDictionary = ReportDesign.CreateTupleDictionary;
			dRpt.HideLockedDimensions = ReportDesign.HideLockedDimensions;
			dRpt.DependentWS = ReportDesign.DependentWS;
			dRpt.Version = ReportDesign.Version;
			var rpt = dRpt;
			rpt.CurrentView.dFAccountDimension = ReportDesign.CurrentView.dFAccountDimension;
			rpt.CurrentView.dFTDVDimension = ReportDesign.CurrentView.dFTDVDimension;
			rpt.CurrentView.dFTimeDimension = ReportDesign.CurrentView.dFTimeDimension;
			// The slicer is cloned rather than assigned, unlike the three dimension values above.
			rpt.CurrentView.Slicer = ReportDesign.CurrentView.Slicer.Clone();

			// The last grid row is not read, so a grid with three rows yields two headings.
			for (int j = 0; j <= dgvReportHeadings.Rows.Count - 2; j++)
			{
				// A null cell becomes an empty string, so every heading has exactly three entries.
				string[] sNewRow = new string[] {
				dgvReportHeadings.Rows[j].Cells[0].Value != null ? dgvReportHeadings.Rows[j].Cells[0].Value.ToString() : "",
				dgvReportHeadings.Rows[j].Cells[1].Value != null ? dgvReportHeadings.Rows[j].Cells[1].Value.ToString() : "",
				dgvReportHeadings.Rows[j].Cells[2].Value != null ? dgvReportHeadings.Rows[j].Cells[2].Value.ToString() : ""
			};
				rpt.ReportHeadings.Add(sNewRow);
			}

			// Macro rows are fixed by position: rows 0 to 3 become keys BR, AR, BS and AS. A blank
			// or whitespace-only value adds no key, and the grid must have at least four rows.
			if (dgvMacros.Rows[0].Cells[1].Value != null)
			{
				if (dgvMacros.Rows[0].Cells[1].Value.ToString().Trim() != "")
				{
					rpt.Macros.Add("BR", dgvMacros.Rows[0].Cells[1].Value.ToString().Trim());
				}
			}
			if (dgvMacros.Rows[1].Cells[1].Value != null)
			{
				if (dgvMacros.Rows[1].Cells[1].Value.ToString().Trim() != "")
				{
					rpt.Macros.Add("AR", dgvMacros.Rows[1].Cells[1].Value.ToString().Trim());
				}
			}
			if (dgvMacros.Rows[2].Cells[1].Value != null)
			{
				if (dgvMacros.Rows[2].Cells[1].Value.ToString().Trim() != "")
				{
					rpt.Macros.Add("BS", dgvMacros.Rows[2].Cells[1].Value.ToString().Trim());
				}
			}
			if (dgvMacros.Rows[3].Cells[1].Value != null)
			{
				if (dgvMacros.Rows[3].Cells[1].Value.ToString().Trim() != "")
				{
					rpt.Macros.Add("AS", dgvMacros.Rows[3].Cells[1].Value.ToString().Trim());
				}
			}

			// RowHeaderLines becomes the item count of the longest non-repeater row list view;
			// repeaters never widen it.
			for (int j = firstRowIndex; j < layoutPanel.RowCount; j++)
			{
				ListControl = (ListView)layoutPanel.GetControlFromPosition(1, j);
				dsgSet = sectionsById[ListControl.Tag.ToString()];
				if (!dsgSet.isRepeater)
				{
					if (ListControl.Items.Count > rpt.RowHeaderLines)
					{
						rpt.RowHeaderLines = ListControl.Items.Count;
					}
				}
			}

			// ColumnHeaderLines is the largest item count over all column list views, and it seeds
			// ColumnOffset below.
			for (int j = firstColumnIndex; j < layoutPanel.ColumnCount; j++)
			{
				ListControl = (ListView)layoutPanel.GetControlFromPosition(j, 1);
				if (ListControl.Items.Count > rpt.ColumnHeaderLines)
				{
					rpt.ColumnHeaderLines = ListControl.Items.Count;
				}
			}

			// These bound the section indexes inside the current repeater; -1 means no repeater
			// has been seen yet.
			int minRepeater = -1;
			int maxRepeater = -1;
			int ColumnOffset = rpt.ColumnHeaderLines;

			rpt.RowSections = new List<clsReportSection>(layoutPanel.RowCount);
			for (int j = firstRowIndex; j < layoutPanel.RowCount; j++)
			{
				ListControl = (ListView)layoutPanel.GetControlFromPosition(1, j);
				dsgSet = sectionsById[ListControl.Tag.ToString()];
				if (dsgSet.isRepeater)
				{
					// A new repeater that starts while the section count is still within the
					// previous repeater's span is nested. For example, maxRepeater 5 with a count
					// of 3 fails.
					if (rpt.RowSections.Count <= maxRepeater)
					{
						var resMsg = MessageBox.Show("You may not define a Repeater Section within another Repeater!", "Report Definition Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
						return null;
					}
					// The repeater's own section takes index Count, so members start one higher. A
					// repeater at index 2 gives minRepeater 3, and later members get inRepeater 2.
					minRepeater = rpt.RowSections.Count + 1;
				}
				for (int k = 0; k < ListControl.Items.Count; k++)
				{
					cDef = (dsgCellDefinition)ListControl.Items[k].Tag;
					if (cDef.CellType.Equals("Row"))
					{
						// A cell is kept if it has a non-Blank action and a dimension, or if its
						// action is Formula, Blank or MultiRange, or if it has a formula. Every
						// cell of a repeater section is kept. The trailing "~" stops a shorter
						// action from matching inside a longer listed one.
						if (cDef.Action != "Blank" && cDef.Dimension != "" || ("Formula~Blank~MultiRange~".Contains(cDef.Action + "~") || dsgSet.isRepeater || cDef.Formula != ""))
						{
							if (RowDictionary.ContainsKey(ColumnOffset))
							{
								rSet = rpt.RowSections[RowDictionary[ColumnOffset]];
							}
							else
							{
								clsReportSection rSet_tmp = new clsReportSection("Row") { ID = ListControl.Tag.ToString() };
								rSet = rSet_tmp;
								RowDictionary.Add(ColumnOffset, rpt.RowSections.Count);
								rpt.RowSections.Add(rSet);
							}
							// The section found or just added is always the last one, because
							// offsets are unique per list view.
							int sectionIndex = rpt.RowSections.Count - 1;
							rSet.SortOptions = dsgSet.SortOptions;
							rSet.isRepeater = dsgSet.isRepeater;
							if (rSet.isRepeater)
							{
								if (cDef.Action.Equals("Repeat"))
								{
									// A Repeat cell sets the last section index the repeater
									// spans; with sectionIndex 2 and RepeatNext 3, sections up to
									// index 5 belong to it.
									maxRepeater = sectionIndex + cDef.RepeatNext;
								}
							}
							// With minRepeater 3 and maxRepeater 5, sections 3, 4 and 5 are marked
							// as inside the repeater whose section index is 2.
							if (sectionIndex >= minRepeater && sectionIndex <= maxRepeater)
							{
								rSet.inRepeater = minRepeater - 1;
							}
							// The view is rebuilt for each kept cell, but every cell of one list
							// view uses the same dsgSet view.
							rSet.dFCV = new dFCurrentView(dsgSet.CurrentView);
							rSet.Cells.Add(cDef);
							if (cDef.AddSuppressedItems != "")
							{
								// CellOffset is the item position plus two, so item 0 maps to 2.
								var suppressItem = new AddSuppressedDimensionInfo() { Dimension = cDef.Dimension, Text = cDef.AddSuppressedItems, CellOffset = k + 3 - 1 };
								List<AddSuppressedDimensionInfo> sa = rSet.AddSuppressedDimensions;
								sa.Add(suppressItem);
							}
						}
					}
				}
				ColumnOffset += 1;
			}
			// Column sections mirror the row pass, keyed by an offset starting at RowHeaderLines.
			// The Comment action also qualifies here, and there is no repeater handling.
			int rowOffset = rpt.RowHeaderLines;
			//Create a new report section object for each list-view representing a column and add it to the report definition object
			rpt.ColumnSections = new List<clsReportSection>(layoutPanel.ColumnCount);
			for (int j = firstColumnIndex; j < layoutPanel.ColumnCount; j++)
			{
				ListControl = (ListView)layoutPanel.GetControlFromPosition(j, 1);
				dsgSet = sectionsById[ListControl.Tag.ToString()];
				for (int k = 0; k < ListControl.Items.Count; k++)
				{
					cDef = (dsgCellDefinition)ListControl.Items[k].Tag;
					if (cDef.CellType.Equals("Column"))
					{
						if (cDef.Action != "Blank" && cDef.Dimension != "" || ("Formula~Blank~MultiRange~Comment~".Contains(cDef.Action + "~") || cDef.Formula != ""))
						{
							if (ColDictionary.ContainsKey(rowOffset))
							{
								rSet = rpt.ColumnSections[ColDictionary[rowOffset]];
							}
							else
							{
								clsReportSection rSet_tmp = new clsReportSection("Column") { ID = ListControl.Tag.ToString() };
								rSet = rSet_tmp;
								ColDictionary.Add(rowOffset, rpt.ColumnSections.Count);
								rpt.ColumnSections.Add(rSet);
							}
							rSet.dFCV = new dFCurrentView(dsgSet.CurrentView);
							rSet.Cells.Add(cDef);
						}
					}
				}
				rowOffset += 1;
			}
			// This check runs after both passes, so a layout whose list views hold only
			// non-qualifying cells is rejected here.
			if (rpt.ColumnSections.Count == 0 || rpt.RowSections.Count == 0)
			{
				var resMsg = MessageBox.Show("You must define at least one Column and Row Section!", "Report Definition Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return null;
			}


			return rpt;
		}
		/// <summary>
		/// Any non-empty SortOptions must contain a colon, otherwise indexing the split result at 1
		/// throws. Returns true on the first row section whose second part equals SortOption.
		/// </summary>
		private bool HasSortOption(string SortOption)
		{
			ListView ListControl_tmp = default(ListView);
			dsgReportSection SortControl_tmp = default(dsgReportSection);
			//Search the rows for the sort option
			for (int i = firstRowIndex; i < layoutPanel.RowCount; i++)
			{
				ListControl_tmp = (ListView)layoutPanel.GetControlFromPosition(1, i);
				SortControl_tmp = sectionsById[ListControl_tmp.Tag.ToString()];
				if (SortControl_tmp.SortOptions != "")
				{
					if (SortControl_tmp.SortOptions.Split(':')[1].Equals(SortOption))
					{
						return true;
					}
				}

			}
			return false;
		}
		/// <summary>
		/// An empty SortOption clears the sort of every row section; otherwise only sections whose
		/// second part matches are cleared.
		/// </summary>
		private void ClearSortOptions(string SortOption, bool ForgetAll)
		{
			ListView ListControl_tmp = default(ListView);
			dsgReportSection SortControl_tmp = default(dsgReportSection);
			string[] SortMembers;
			for (int i = firstRowIndex; i < layoutPanel.RowCount; i++)
			{
				ListControl_tmp = (ListView)layoutPanel.GetControlFromPosition(1, i);
				SortControl_tmp = sectionsById[ListControl_tmp.Tag.ToString()];
				if (SortControl_tmp.SortOptions != "")
				{
					SortMembers = SortControl_tmp.SortOptions.Split(':');
					if (SortOption == "" || SortMembers[1].Equals(SortOption))
					{
						SortControl_tmp.SortOptions = "";
					}
				}
			}
		}
		/// <summary>
		/// Returns section IDs in left-to-right layout order, one for each column list view.
		/// </summary>
		public List<string> GetColumnList()
		{
			ListView ActiveControl_tmp = default(ListView);
			dsgReportSection ActiveSet_tmp = default(dsgReportSection);
			List<string> ColList = new List<string>();

			for (int i = firstColumnIndex; i < layoutPanel.ColumnCount; i++)
			{
				ActiveControl_tmp = (ListView)layoutPanel.GetControlFromPosition(i, 1);
				ActiveSet_tmp = sectionsById[ActiveControl_tmp.Tag.ToString()];
				ColList.Add(ActiveSet_tmp.ID);

			}
			return ColList;
		}
		/// <summary>
		/// Passes -1 when the selection was cleared, so SelectListItem only re-reads what is still
		/// selected.
		/// </summary>
		private void OnListViewSelectedIndexChanged(object sender, EventArgs e)
		{
			if (isLoading)
				return;
			var LV = (ListView)sender;
			SelectListItem(LV, LV.SelectedItems.Count == 0 ? -1 : LV.SelectedIndices[0]);
		}


		/// <summary>
		/// Acts only when an item becomes selected and a list view is already current, and it
		/// routes to CellList rather than the sender.
		/// </summary>
		private void OnListViewItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
		{
			if ((CellList != null))
			{
				if (e.IsSelected)
				{
					SelectListItem(CellList, e.ItemIndex);
				}
			}
		}
		/// <summary>
		/// The slicer grid is filled from the section's view before the type rules are applied to
		/// the property display.
		/// </summary>
		private void ShowCellProperties(dsgCellDefinition curCDef)
		{

			FillSlicerGrid(dgvCellSlicer, ref curCDef.Section.CurrentView);
			ApplyCellTypeRules(curCDef.CellType, curCDef.Action);
		}
		/// <summary>
		/// All four shift buttons are disabled first, so each one ends up enabled only if its own
		/// rule below passes.
		/// </summary>
		private void SelectListItem(ListView curControl, int curIndex)
		{
			if (isLoading)
			{
				return;
			}
			btnShiftRight.Enabled = false;
			btnShiftLeft.Enabled = false;
			btnShiftDown.Enabled = false;
			btnShiftUp.Enabled = false;
			CellList = curControl;
			if (curIndex != -1)
			{
				// The index is selected and focused in code, so a programmatic call matches a user
				// click.
				CellList.FocusedItem = CellList.Items[curIndex];
				CellList.Items[curIndex].Selected = true;
				CellList.Items[curIndex].Focused = true;
			}
			if (CellList.SelectedItems.Count != 0)
			{

				dsgCellDefinition Cell = (dsgCellDefinition)CellList.SelectedItems[0].Tag;
				// The chosen index is stored on the section so later actions know which cell is
				// current.
				Cell.Section.CurrentIndex = curIndex;
				pgReportCell.Refresh();
				pgReportCell.SelectedObject = Cell;
				ShowCellProperties(Cell);
				CellList.EnsureVisible(curIndex);
				CellList.Select();
				int curColumn = layoutPanel.GetColumn(CellList);
				int curRow = layoutPanel.GetRow(CellList);
				// Right is allowed for column cells that are not in the last layout column, and
				// for row cells that are not last in their list. The first item of a repeater is
				// excluded.
				if (Cell.CellType.Equals("Column") && curColumn >= firstColumnIndex && curColumn < layoutPanel.ColumnCount - 1 || (Cell.CellType.Equals("Row") && CellList.SelectedItems[0].Index < CellList.Items.Count - 1 && (CellList.SelectedItems[0].Index != 0 || !Cell.Section.isRepeater)))
				{
					btnShiftRight.Enabled = true;
				}
				// Left is allowed for column cells past the first column, and for row cells past
				// item 0. In a repeater, a row cell must be past item 1, so nothing moves before
				// its first item.
				if (Cell.CellType.Equals("Column") && curColumn > firstColumnIndex || (Cell.CellType.Equals("Row") && (CellList.SelectedItems[0].Index > 1 || (CellList.SelectedItems[0].Index > 0 && !Cell.Section.isRepeater))))
				{
					btnShiftLeft.Enabled = true;
				}
				// Down is allowed for row sections above the last layout row, and for column cells
				// that are not last in their list.
				if (Cell.CellType.Equals("Row") && curRow >= firstRowIndex && curRow < layoutPanel.RowCount - 1 || (Cell.CellType.Equals("Column") && CellList.SelectedItems[0].Index < CellList.Items.Count - 1))
				{
					btnShiftDown.Enabled = true;
				}
				// Up is allowed for row sections below the first row section, and for column cells
				// past item 0.
				if (Cell.CellType.Equals("Row") && curRow > firstRowIndex || (Cell.CellType.Equals("Column") && CellList.SelectedItems[0].Index > 0))
				{
					btnShiftUp.Enabled = true;
				}
			}
		}

	}
}
