/*
 * Event handlers for the report designer form. Some write design settings into ReportDesign as
 * controls change: the input back colour via Excel's colour dialog, the model, formula expansions
 * and formatting flags. Others paint and rearrange the layout grid, a TableLayoutPanel that keeps
 * row checkboxes in column 0 with each row's ListView in column 1, and column checkboxes in row 0
 * with each column's ListView in row 1. CellList is the active ListView that most handlers read.
 * After each move, click or delete, SelectListItem is called again so a selection remains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;
using Excel = Microsoft.Office.Interop.Excel;
using Office = Microsoft.Office.Core;
using System.Drawing;
using Helpers;

namespace pelroNix
{
    public partial class frmDesigner : System.Windows.Forms.Form
    {
        private void EditInputBackColor(object sender, EventArgs e)
        {
            // ReportDesign.InputBackColor holds an OLE colour integer, so it is turned into a
            // Color to seed the dialog with its red, green and blue parts.
            Color inputColour = ColorTranslator.FromOle(ReportDesign.InputBackColor);
            // Excel's edit-colour dialog is asked to edit palette entry 1, starting from the
            // current colour; Show returns true only when the user accepts.
            if (AddinHost.Addin.Application.Dialogs[Excel.XlBuiltInDialog.xlDialogEditColor].Show(1, inputColour.R, inputColour.G, inputColour.B))
            {
                // The accepted colour is read back from palette entry 1 of the active workbook, so
                // an active workbook must exist here.
                int number = Convert.ToInt32(AddinHost.Addin.Application.ActiveWorkbook.Colors[1].ToString());
                ReportDesign.InputBackColor = number;
                // The label colour is rebuilt from the stored value, so it shows exactly what was
                // saved.
                inputColour = ColorTranslator.FromOle(ReportDesign.InputBackColor);
                lblBackColor.BackColor = inputColour;
            }

        }
        private void RefreshReportModel(object sender, EventArgs e)
        {
            // The selected ComboBoxItem's Value becomes the model; a null SelectedItem would throw
            // here.
            ReportDesign.ReportModel = ((ComboBoxItem)cboModel.SelectedItem).Value;
            // The "<Current Model>" entry resolves to the selected cube of the current
            // application; any other entry is used as the model name itself.
            dFGlobals.PropertyGridModel = ReportDesign.ReportModel == "<Current Model>" ? dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].SelectedCube : ReportDesign.ReportModel;
            // The report-level slicer grid is refilled from the report's view, passed by ref so
            // the call can replace it.
            FillSlicerGrid(dgvReportSlicer, ref ReportDesign.dFCV);
            // The one cell slicer grid is refilled once per section, so after the loop it holds
            // whatever the last section in dictionary order produced.
            foreach (KeyValuePair<string, dsgReportSection> rs in sectionsById)
            {
                FillSlicerGrid(dgvCellSlicer, ref rs.Value.CurrentView);
            }
        }
        private void PaintTableCell(object sender, TableLayoutCellPaintEventArgs e)
        {
            if ((e.Column < firstColumnIndex && e.Row < firstRowIndex) || e.Column == 0)
            {
                // The header corner, up to firstColumnIndex and firstRowIndex, and every cell in
                // column 0 are painted powder blue.
                e.Graphics.FillRectangle(Brushes.PowderBlue, e.CellBounds);
            }
            else if (e.Column > 1 && e.Row < 2)
            {
                // Cells past column 1 in rows 0 and 1 are the column headers and lists, painted
                // silver.
                e.Graphics.FillRectangle(Brushes.Silver, e.CellBounds);
            }
            else if (e.Column == 1 && e.Row > 2)
            {
                // Below row 2, column 1 holds the row lists; the pattern match skips empty cells.
                if ((ListView)layoutPanel.GetControlFromPosition(e.Column, e.Row) is ListView listView)
                {
                    // The first item's Tag carries the cell definition for the whole row, so the
                    // list must have at least one item.
                    dsgCellDefinition cellDefinition = (dsgCellDefinition)listView.Items[0].Tag;
                    // Sections that are repeaters, or inside one (inRepeater other than -1), are
                    // shown light sea green; all others are dark sea green.
                    if (cellDefinition.Section.isRepeater || cellDefinition.Section.inRepeater != -1)
                    {
                        if (listView.FocusedItem != null)
                        {
                            // The focused item of the active list is left unpainted so the
                            // highlight set by enableHighlight stays; the Tags are compared by
                            // reference.
                            if (listView.Tag != CellList.Tag)
                            { listView.FocusedItem.BackColor = Color.LightSeaGreen; }
                        }

                        listView.BackColor = Color.LightSeaGreen;
                        e.Graphics.FillRectangle(Brushes.LightSeaGreen, e.CellBounds);
                    }
                    else
                    {
                        if (listView.FocusedItem != null)
                        {
                            if (listView.Tag != CellList.Tag)
                            { listView.FocusedItem.BackColor = Color.DarkSeaGreen; }
                        }

                        listView.BackColor = Color.DarkSeaGreen;
                        e.Graphics.FillRectangle(Brushes.DarkSeaGreen, e.CellBounds);
                    }
                }
            }
        }
        private void OnListViewGotFocus(object sender, EventArgs e)
        {
            enableHighlight(true);
        }
        private void OnListViewLostFocus(object sender, EventArgs e)
        {
            enableHighlight(false);
        }
        /// <summary>
        /// When focus arrives, the focused item of CellList gets the system highlight with white
        /// text. When focus leaves, black text is restored, and the item's background returns to
        /// the colour its list is painted with: sea green for lists named "Row_…", silver for
        /// others. Substring(0, 4) needs a name of at least four characters.
        /// </summary>
        private void enableHighlight(bool enable)
        {
            if (CellList != null)
                if (CellList.FocusedItem != null)
                    if (enable)
                    {
                        CellList.FocusedItem.BackColor = SystemColors.Highlight;
                        CellList.FocusedItem.ForeColor = Color.White;
                    }
                    else
                    {
                        CellList.FocusedItem.ForeColor = Color.Black;
                        if (CellList.Name.Substring(0, 4) == "Row_")
                        {
                            dsgCellDefinition cellDefinition = (dsgCellDefinition)CellList.Items[0].Tag;
                            if (cellDefinition.Section.isRepeater || cellDefinition.Section.inRepeater != -1)
                            {
                                CellList.BackColor = Color.LightSeaGreen;
                                CellList.FocusedItem.BackColor = Color.LightSeaGreen;
                            }
                            else
                            {
                                CellList.BackColor = Color.DarkSeaGreen;
                                CellList.FocusedItem.BackColor = Color.DarkSeaGreen;
                            }
                        }
                        else
                            CellList.FocusedItem.BackColor = Color.Silver;
                    }
        }
        private void OnTabPageChanged(object sender, TabControlEventArgs e)
        {
            // The show/hide and shift buttons are offered only on the body tab.
            if (e.TabPage == tabBody)
            {
                btnShowHide.Visible = true;
                btnShiftDown.Visible = true;
                btnShiftLeft.Visible = true;
                btnShiftRight.Visible = true;
                btnShiftUp.Visible = true;
                // Reselects the current item, so CellList must have a selected item when the body
                // tab is shown.
                int currentRow = CellList.SelectedItems[0].Index;
                SelectListItem(CellList, currentRow);
            }
            else
            {
                btnShowHide.Visible = false;
                btnShiftDown.Visible = false;
                btnShiftLeft.Visible = false;
                btnShiftRight.Visible = false;
                btnShiftUp.Visible = false;
            }
        }
        /// <summary>
        /// Swaps whatever controls occupy the two cells; if one cell is empty, the other control
        /// simply moves into it. Afterwards the item at index row in CellList is reselected.
        /// </summary>
        private void swapListView(TableLayoutPanel tlp, TableLayoutPanelCellPosition tlpFirst, TableLayoutPanelCellPosition tlpSecond, int row)
        {
            Control firstControl = tlp.GetControlFromPosition(tlpFirst.Column, tlpFirst.Row);
            Control secondControl = tlp.GetControlFromPosition(tlpSecond.Column, tlpSecond.Row);
            if (firstControl != null)
                tlp.SetCellPosition(firstControl, tlpSecond);
            if (secondControl != null)
                tlp.SetCellPosition(secondControl, tlpFirst);

            SelectListItem(CellList, row);
        }
        private void MoveColumnRight(object sender, EventArgs e)
        {
            // A "Column" item moves the whole column: its header in row 0 and its list in row 1
            // both swap with the column to the right. Any other item moves one place down inside
            // its own list.
            dsgCellDefinition cellDefinition = (dsgCellDefinition)CellList.SelectedItems[0].Tag;
            int row = CellList.SelectedItems[0].Index;
            if (cellDefinition.CellType == "Column")
            {
                // The grid column of the active list identifies which column to move.
                int column = layoutPanel.GetColumn(CellList);
                swapListView(layoutPanel, new TableLayoutPanelCellPosition(column, 0), new TableLayoutPanelCellPosition(column + 1, 0), row);
                swapListView(layoutPanel, new TableLayoutPanelCellPosition(column, 1), new TableLayoutPanelCellPosition(column + 1, 1), row);
            }
            else
                swapCells(cellDefinition.CellType, row, 1);
        }
        private void MoveColumnLeft(object sender, EventArgs e)
        {
            // Same as moving right, with the neighbour on the left and an offset of -1.
            dsgCellDefinition cellDefinition = (dsgCellDefinition)CellList.SelectedItems[0].Tag;
            int row = CellList.SelectedItems[0].Index;
            if (cellDefinition.CellType == "Column")
            {
                int column = layoutPanel.GetColumn(CellList);
                swapListView(layoutPanel, new TableLayoutPanelCellPosition(column, 0), new TableLayoutPanelCellPosition(column - 1, 0), row);
                swapListView(layoutPanel, new TableLayoutPanelCellPosition(column, 1), new TableLayoutPanelCellPosition(column - 1, 1), row);
            }
            else
                swapCells(cellDefinition.CellType, row, -1);
        }
        private void MoveRowDown(object sender, EventArgs e)
        {
            // A "Row" item swaps its checkbox in column 0 and its list in column 1 with the row
            // below. Any other item moves one place later inside the list.
            dsgCellDefinition cellDefinition = (dsgCellDefinition)CellList.SelectedItems[0].Tag;
            int row = CellList.SelectedItems[0].Index;
            if (cellDefinition.CellType == "Row")
            {
                int thisRow = layoutPanel.GetRow(CellList);
                swapListView(layoutPanel, new TableLayoutPanelCellPosition(0, thisRow), new TableLayoutPanelCellPosition(0, thisRow + 1), row);
                swapListView(layoutPanel, new TableLayoutPanelCellPosition(1, thisRow), new TableLayoutPanelCellPosition(1, thisRow + 1), row);
            }
            else
                swapCells(cellDefinition.CellType, row, 1);
        }
        private void MoveRowUp(object sender, EventArgs e)
        {
            // Same as moving down, with the row above and an offset of -1.
            dsgCellDefinition cellDefinition = (dsgCellDefinition)CellList.SelectedItems[0].Tag;
            int row = CellList.SelectedItems[0].Index;
            if (cellDefinition.CellType == "Row")
            {
                int thisRow = layoutPanel.GetRow(CellList);
                swapListView(layoutPanel, new TableLayoutPanelCellPosition(0, thisRow), new TableLayoutPanelCellPosition(0, thisRow - 1), row);
                swapListView(layoutPanel, new TableLayoutPanelCellPosition(1, thisRow), new TableLayoutPanelCellPosition(1, thisRow - 1), row);
            }
            else
                swapCells(cellDefinition.CellType, row, -1);
        }
        /// <summary>
        /// Moves the selected item from index curCell by the offset newCell, which is +1 or -1 at
        /// the call sites. A target outside the list returns without change: with 3 items, curCell
        /// 2 and newCell 1 give 3, which is not below 3.
        /// </summary>
        private void swapCells(string cellType, int curCell, int newCell)
        {
            ListViewItem cell = CellList.SelectedItems[0];
            if (curCell + newCell < 0 || curCell + newCell >= CellList.Items.Count)
                return;
            // isLoading stays true from here until the item has been reinserted, and is cleared
            // before the item is selected again.
            isLoading = true;
            CellList.BeginUpdate();
            if (cellType == "Row")
            {
                // Row lists are switched to Details view while the item moves, then back to Tile
                // view afterwards.
                CellList.View = View.Details;
            }
            CellList.SelectedItems.Clear();
            // The item is removed before it is inserted, so the target index counts in the
            // shortened list. Moving A at 0 by +1 in A,B,C gives B,C after removal, then B,A,C
            // after inserting at 1.
            CellList.Items.RemoveAt(curCell);
            CellList.Items.Insert(curCell + newCell, cell);
            if (cellType == "Row")
            {
                CellList.View = View.Tile;
            }
            CellList.EndUpdate();
            isLoading = false;
            SelectListItem(CellList, curCell + newCell);
        }
        private void SaveLastIdOnCancel(object sender, FormClosingEventArgs e)
        {
            // On Cancel, ReportDesign.LastID is set back to the value kept in lastId; on any other
            // result it is left as it is.
            if (DialogResult == DialogResult.Cancel)
            {
                ReportDesign.LastID = lastId;
            }
        }
        private void OnFormulaExpansionsChanged(object sender, EventArgs e)
        {
            // This handler and the three below it write each change straight into ReportDesign.
            ReportDesign.FormulaExpansions = ((ComboBoxItem)cboFormulaExpansions.SelectedItem).Value;
        }
        private void OnMergeConditionalFormattingChanged(object sender, EventArgs e)
        {
            ReportDesign.MergeConditionalFormatting = chkMergeConditionalFormatting.Checked;
        }
        private void OnUseExcelFormattingChanged(object sender, EventArgs e)
        {
            ReportDesign.UseExcelFormatting = chkUseExcelFormatting.Checked;
        }
        private void OnHideLockedDimensionsChanged(object sender, EventArgs e)
        {
            ReportDesign.HideLockedDimensions = chkHideLockedDimensions.Checked;
        }
        public void ClickOnTableLayoutPanel(Object sender, MouseEventArgs e)
        {
            // The sender is a grid header. In column 0 it stands for a row, whose list sits in
            // column 1; otherwise it stands for a column, whose list sits in row 1.
            int row = layoutPanel.GetRow((Control)(sender));
            int col = layoutPanel.GetColumn((Control)(sender));
            ListView listView;
            if (col == 0)
                listView = (ListView)layoutPanel.GetControlFromPosition(1, row);
            else
                listView = (ListView)layoutPanel.GetControlFromPosition(col, 1);
            SelectListItem(listView, 0);
        }
        /// <summary>
        /// Finds the cell under the mouse by summing row heights and column widths. With rows of 20
        /// and 30, a click at y 35 misses row 0 (0–20) and hits row 1 (20–50). Only a hit in column
        /// 0 at or below firstRowIndex, or in row 0 at or right of firstColumnIndex, selects a
        /// list. Any other hit ends the search without action.
        /// </summary>
        private void HandleTableMouseDown(object sender, MouseEventArgs e)
        {
            // Get row heights
            int[] rowHeights = layoutPanel.GetRowHeights();
            int y = 0; // Row heights are inclusive of pixel = so start at 0
            int row = 0;
            foreach (int h in rowHeights)
            {
                // Get column widths
                int[] colWidths = layoutPanel.GetColumnWidths();
                // Reset X for each new column
                int x = 0; // Column width is inclusive of pixel = so start at 0
                int col = 0;
                foreach (int w in colWidths)
                {
                    // Create a square to compare 
                    Rectangle rect = new Rectangle(x, y, w, h);
                    // Comparison for selection
                    if (rect.Contains(e.Location))
                    {
                        if (col == 0 && row >= firstRowIndex)
                        {
                            SelectListItem((ListView)layoutPanel.GetControlFromPosition(1, row), 0);
                        }
                        else if (row == 0 && col >= firstColumnIndex)
                        {
                            SelectListItem((ListView)layoutPanel.GetControlFromPosition(col, 1), 0);
                        }
                        return; // exit the loops
                    }
                    else x += w; // Increment position
                    col++;
                }
                y += h;
                row++;
            }
        }

        /// <summary>
        /// Removes every checked row and column, then makes sure at least one data row and one data
        /// column remain.
        /// </summary>
        private void DeleteCheckedRowsAndColumns(object sender, EventArgs e)
        {
            ListView listControl;
            // Working from the bottom up, each index i still refers to a row not yet checked, even
            // if RemoveRow shifts the rows below it.
            for (int i = layoutPanel.RowCount - 1; i >= firstRowIndex; i--)
            {
                if (((CheckBox)layoutPanel.GetControlFromPosition(0, i)).Checked)
                    RemoveRow(i);
            }
            if (layoutPanel.RowCount == firstRowIndex)
            {
                // When every data row has gone, one new empty row with a fresh ID from
                // ReportDesign is added at the end.
                layoutPanel.RowCount++;
                AddRowControl(layoutPanel.RowCount - 1, null, null, ReportDesign.GetNextID());
            }
            for (int i = layoutPanel.ColumnCount - 1; i >= firstColumnIndex; i--)
            {
                if (((CheckBox)layoutPanel.GetControlFromPosition(i, 0)).Checked)
                {
                    // Column removal stops at the first column that RemoveColumn refuses, leaving
                    // the remaining checked columns in place.
                    if (!RemoveColumn(i))
                        break;
                }
            }
            if (layoutPanel.ColumnCount == firstColumnIndex)
            {
                layoutPanel.ColumnCount++;
                AddColumnControl(layoutPanel.ColumnCount - 1, null, null, ReportDesign.GetNextID());
            }
            // Selection goes to the first item of the first data row's list once the repeater rows
            // are updated.
            listControl = (ListView)layoutPanel.GetControlFromPosition(1, firstRowIndex);
            UpdateRepeaterRows();
            SelectListItem(listControl, 0);
        }
    }
}
