/*
 * Builds and handles the right-click menus for the designer's row and column header lists, and
 * moves keyboard focus between neighbouring header lists. Row headers are ListViews in column 1 of
 * layoutPanel, with a CheckBox in column 0. Column headers are ListViews in row 1, with a CheckBox
 * in row 0. ShowContextMenu stores the right-clicked list in CellList, and both menu-click
 * handlers later act on that field. They pick the action by matching the clicked item's Text, so
 * the captions built here and the case labels must stay identical. PopulateSection fills one list
 * with new cell definitions made from another list's items.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Helpers;

namespace pelroNix
{
    public partial class frmDesigner : System.Windows.Forms.Form
    {
        /// <summary>
        /// Acts only on a right-click over an actual item; clicks on empty space in the list show
        /// no menu.
        /// </summary>
        private void ShowContextMenu(object sender, MouseEventArgs e)
        {
            if ((e.Button == MouseButtons.Right))
            {
                // CellList is shared state: HandleRowMenuClick and HandleColumnMenuClick read it
                // later, so it must be set here before the menu opens.
                this.CellList = ((ListView)sender);
                ListViewItem objClickedMenu = CellList.HitTest(e.X, e.Y).Item;
                if (objClickedMenu is object)
                {
                    ContextMenuStrip objMenuStrip = new ContextMenuStrip();
                    // The Action tested below comes from the focused item's definition, not from
                    // the hit-tested item, so it depends on which item currently has focus.
                    var strCurrentValue = ((dsgCellDefinition)CellList.FocusedItem.Tag);
                    // A list whose name starts with "Row_" gets the row menu; any other list gets
                    // the column menu.
                    if (CellList.Name.Substring(0, 4) == "Row_")
                    {
                        int intMenuRow;
                        intMenuRow = layoutPanel.GetRow(CellList);
                        objMenuStrip.Items.Add(new ToolStripMenuItem("Insert Row Attribute", Properties.Resources.Add, new System.EventHandler(HandleRowMenuClick)));
                        // Insert Row Attribute stays visible but is greyed out for "Repeat" and
                        // "MultiRange" cells, while Append is greyed out only for "MultiRange".
                        if (strCurrentValue.Action == "Repeat" | strCurrentValue.Action == "MultiRange")
                            objMenuStrip.Items[objMenuStrip.Items.Count - 1].Enabled = false;
                        objMenuStrip.Items.Add(new ToolStripMenuItem("Append Row Attribute", Properties.Resources.Add, new System.EventHandler(HandleRowMenuClick)));
                        if (strCurrentValue.Action == "MultiRange")
                            objMenuStrip.Items[objMenuStrip.Items.Count - 1].Enabled = false;
                        // Delete Row Attribute is offered only while the list holds at least two
                        // items, so this menu can never empty a row.
                        if (CellList.Items.Count > 1)
                        {
                            objMenuStrip.Items.Add(new ToolStripMenuItem("Delete Row Attribute", Properties.Resources.Delete_Row, new System.EventHandler(HandleRowMenuClick)));
                        }

                        objMenuStrip.Items.Add(new ToolStripMenuItem("Insert Row", Properties.Resources.Insert_Row, new System.EventHandler(HandleRowMenuClick)));
                        objMenuStrip.Items.Add(new ToolStripMenuItem("Append Row", Properties.Resources.Insert_Row, new System.EventHandler(HandleRowMenuClick)));
                        // Delete Row appears only for data rows, and only when more than one
                        // exists. For example, with firstRowIndex 2 and RowCount 3 only row 2
                        // exists and nothing is offered; with RowCount 4 it is.
                        if (intMenuRow >= firstRowIndex)
                        {
                            if (layoutPanel.RowCount > firstRowIndex + 1)
                            {
                                objMenuStrip.Items.Add(new ToolStripMenuItem("Delete Row", Properties.Resources.Delete_column, new System.EventHandler(HandleRowMenuClick)));
                            }
                        }

                        objMenuStrip.Items.Add(new ToolStripMenuItem("Duplicate Row", Properties.Resources.Copy, new System.EventHandler(HandleRowMenuClick)));
                    }
                    else
                    {
                        int intMenuCol;
                        intMenuCol = layoutPanel.GetColumn(CellList);
                        objMenuStrip.Items.Add(new ToolStripMenuItem("Insert Column Attribute", Properties.Resources.Add, new System.EventHandler(HandleColumnMenuClick)));
                        // Column attributes are disabled only for "MultiRange"; unlike rows,
                        // "Repeat" does not block inserting.
                        if (strCurrentValue.Action == "MultiRange")
                            objMenuStrip.Items[objMenuStrip.Items.Count - 1].Enabled = false;
                        objMenuStrip.Items.Add(new ToolStripMenuItem("Append Column Attribute", Properties.Resources.Add, new System.EventHandler(HandleColumnMenuClick)));
                        if (strCurrentValue.Action == "MultiRange")
                            objMenuStrip.Items[objMenuStrip.Items.Count - 1].Enabled = false;
                        if (CellList.Items.Count > 1)
                        {
                            objMenuStrip.Items.Add(new ToolStripMenuItem("Delete Column Attribute", Properties.Resources.Delete_Row, new System.EventHandler(HandleColumnMenuClick)));
                        }

                        objMenuStrip.Items.Add(new ToolStripMenuItem("Insert Column", Properties.Resources.Insert_column, new System.EventHandler(HandleColumnMenuClick)));
                        objMenuStrip.Items.Add(new ToolStripMenuItem("Append Column", Properties.Resources.Insert_column, new System.EventHandler(HandleColumnMenuClick)));
                        // Same rule as for rows: Delete Column needs a data column and at least
                        // two of them, counted from firstColumnIndex.
                        if (intMenuCol >= firstColumnIndex)
                        {
                            if (layoutPanel.ColumnCount > firstColumnIndex + 1)
                            {
                                objMenuStrip.Items.Add(new ToolStripMenuItem("Delete Column", Properties.Resources.Delete_column, new System.EventHandler(HandleColumnMenuClick)));
                            }
                        }

                        objMenuStrip.Items.Add(new ToolStripMenuItem("Duplicate Column", Properties.Resources.Copy, new System.EventHandler(HandleColumnMenuClick)));
                    }

                    // The menu opens at the mouse position, relative to the clicked list.
                    objMenuStrip.Show(CellList, new Point(e.X, e.Y));
                }
            }
        }

        /// <summary>
        /// Moves focus to the matching item in the neighbouring header list. Up/Down move between
        /// row lists; Left/Right move between column lists.
        /// </summary>
        private void HandleArrowKeys(object sender, KeyEventArgs e)
        {
            var obj_Items = (ListView)sender;
            if (obj_Items.FocusedItem is object)
            {
                if (obj_Items.Name.Substring(0, 4) == "Row_")
                {
                    int intRow, intColumn;
                    intRow = layoutPanel.GetRow(obj_Items);
                    // For a row list, the focused item's index is the position to keep when moving
                    // to another row.
                    intColumn = obj_Items.FocusedItem.Index;
                    // Up stops at firstRowIndex, so focus never leaves the data rows upward.
                    if (e.KeyCode == Keys.Up & intRow > firstRowIndex)
                    {
                        obj_Items = (ListView)layoutPanel.GetControlFromPosition(1, --intRow);
                        // Clamps the position to the target list's last item. For example, index 4
                        // moving to a list of 3 items becomes 2.
                        if (obj_Items.Items.Count - 1 < intColumn)
                            intColumn = obj_Items.Items.Count - 1;
                        SelectListItem(obj_Items, intColumn);
                    }
                    else if (e.KeyCode == Keys.Down & intRow > 1)
                    {
                        // Down moves only while a row exists below, that is, below RowCount - 1.
                        if (intRow < layoutPanel.RowCount - 1)
                        {
                            obj_Items = (ListView)layoutPanel.GetControlFromPosition(1, ++intRow);
                            if (obj_Items.Items.Count - 1 < intColumn)
                                intColumn = obj_Items.Items.Count - 1;
                            SelectListItem(obj_Items, intColumn);
                        }
                    }
                }
                else
                {
                    int intRow, intColumn;
                    intColumn = layoutPanel.GetColumn(obj_Items);
                    intRow = obj_Items.FocusedItem.Index;
                    // Left stops at firstColumnIndex; the clamping below mirrors the row case,
                    // with item index standing for the row.
                    if (e.KeyCode == Keys.Left & intColumn > firstColumnIndex)
                    {
                        obj_Items = (ListView)layoutPanel.GetControlFromPosition(--intColumn, 1);
                        if (obj_Items.Items.Count - 1 < intRow)
                            intRow = obj_Items.Items.Count - 1;
                        SelectListItem(obj_Items, intRow);
                    }
                    else if (e.KeyCode == Keys.Right & intColumn > 0)
                    {
                        if (intColumn < layoutPanel.ColumnCount - 1)
                        {
                            obj_Items = (ListView)layoutPanel.GetControlFromPosition(++intColumn, 1);
                            if (obj_Items.Items.Count - 1 < intRow)
                                intRow = obj_Items.Items.Count - 1;
                            SelectListItem(obj_Items, intRow);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Carries out the row menu command chosen in ShowContextMenu, acting on the CellList it
        /// stored.
        /// </summary>
        private void HandleRowMenuClick(object sender, EventArgs e)
        {
            var objMenuStrip = (ToolStripMenuItem)sender;
            string strClickedMenu = objMenuStrip.Text;
            int intRow, intRow2;
            ListView objListView;
            CheckBox objCheckBox;
            switch (strClickedMenu ?? "")
            {
                case "Append Row":
                    {
                        // Append grows the panel by one row and builds the new controls at the new
                        // last index.
                        layoutPanel.RowCount += 1;
                        intRow2 = layoutPanel.RowCount - 1;
                        AddRowControl(intRow2, null, null, ReportDesign.strDesign);
                        break;
                    }
                case "Insert Row":
                case "Duplicate Row":
                    {
                        intRow = layoutPanel.GetRow(CellList);
                        layoutPanel.RowCount += 1;
                        // Walks from the new last row back up to intRow + 1, moving each row's
                        // list and checkbox down by one. For example, with intRow 3 and RowCount
                        // now 6, row 4 moves to 5, then row 3 moves to 4. Going bottom-up means
                        // each target cell is already empty when a control arrives, and row intRow
                        // is left free.
                        for (int x = layoutPanel.RowCount - 1, loopTo = intRow + 1; x >= loopTo; x -= 1)
                        {
                            objListView = (ListView)layoutPanel.GetControlFromPosition(1, x - 1);
                            layoutPanel.SetRow(objListView, x);
                            objCheckBox = (CheckBox)layoutPanel.GetControlFromPosition(0, x - 1);
                            layoutPanel.SetRow(objCheckBox, x);
                        }

                        // Duplicate passes the clicked list as the third argument to
                        // AddRowControl; Insert passes null there.
                        if (objMenuStrip.Text == "Duplicate Row")
                        {
                            AddRowControl(intRow, null, CellList, ReportDesign.strDesign);
                        }
                        else
                        {
                            AddRowControl(intRow, null, null, ReportDesign.strDesign);
                        }

                        break;
                    }
                case "Append Row Attribute":
                    {
                        AddRowCell(CellList, CellDefinitionHolder.CellDefinition);
                        break;
                    }
                case "Insert Row Attribute":
                    {
                        cellRowAddIndent(CellList);
                        break;
                    }
                case "Delete Row Attribute":
                    {
                        // Saves the widest row's item count so the code can tell whether this
                        // deletion made the widest row narrower.
                        int iSize = maxRowItems;
                        var withBlock = CellList;
                        withBlock.BeginUpdate();
                        // Removes the first selected item, so an item must be selected when this
                        // command runs.
                        withBlock.SelectedItems[0].Remove();
                        withBlock.EndUpdate();
                        UpdateMaxRowItems();
                        withBlock.Width -= columnWidth;
                        // The panel narrows only if the maximum dropped. With rows of 4 and 3
                        // items, deleting from the 4-item row gives max 3 and shrinks the panel;
                        // deleting from the 3-item row leaves it unchanged.
                        if (maxRowItems < iSize)
                        {
                            layoutPanel.Width -= columnWidth;
                        }

                        UpdateRepeaterRows();
                        // If focus now sits on the last item, a Left keystroke is sent to the
                        // active control to move the selection.
                        if (withBlock.FocusedItem.Index == withBlock.Items.Count - 1)
                        {
                            SendKeys.Send("{LEFT}");
                        }

                        break;
                    }
                case "Delete Row":
                    {
                        var withBlock1 = CellList;
                        intRow = layoutPanel.GetRow(withBlock1);
                        // After RemoveRow, if intRow equals RowCount there is no row at that
                        // index, so focus moves to the row above. Otherwise it goes to the row
                        // that now occupies intRow.
                        RemoveRow(intRow);
                        if (intRow == layoutPanel.RowCount)
                        {
                            withBlock1 = (ListView)layoutPanel.GetControlFromPosition(1, --intRow);
                        }
                        else
                        {
                            withBlock1 = (ListView)layoutPanel.GetControlFromPosition(1, intRow);
                        }

                        UpdateRepeaterRows();
                        SelectListItem(withBlock1, 0);
                        break;
                    }
            }
        }

        /// <summary>
        /// Recomputes maxRowItems as the largest item count among the row lists from firstRowIndex
        /// to the last row. Its floor is 1, so it is at least 1 even when every list is empty or no
        /// data rows exist.
        /// </summary>
        private void UpdateMaxRowItems()
        {
            maxRowItems = 1;
            for (int i = firstRowIndex, loopTo = layoutPanel.RowCount - 1; i <= loopTo; i++)
            {
                var objListView = (ListView)layoutPanel.GetControlFromPosition(1, i);
                if (objListView.Items.Count > maxRowItems)
                    maxRowItems = objListView.Items.Count;
            }
        }

        /// <summary>
        /// Returns how far iRow exceeds the current maximum, in pixels, after refreshing that
        /// maximum. For example, iRow 5, maxRowItems 3 and columnWidth 100 give 200; any iRow at or
        /// below the maximum gives 0.
        /// </summary>
        private int ComputeRowWidthOffset(int iRow)
        {
            UpdateMaxRowItems();
            if (iRow - maxRowItems <= 0)
            {
                return 0;
            }

            return (iRow - maxRowItems) * columnWidth;
        }

        /// <summary>
        /// Column counterpart of HandleRowMenuClick, with the axes swapped: column lists sit in row
        /// 1 and their checkboxes in row 0.
        /// </summary>
        private void HandleColumnMenuClick(object sender, EventArgs e)
        {
            var objMenuStrip = (ToolStripMenuItem)sender;
            string strClickedMenu = objMenuStrip.Text;
            int intColumn, intColumn2;
            ListView objListView;
            CheckBox objCheckBox;
            switch (strClickedMenu ?? "")
            {
                case "Append Column":
                    {
                        layoutPanel.ColumnCount += 1;
                        intColumn2 = layoutPanel.ColumnCount - 1;
                        AddColumnControl(intColumn2, null, null, ReportDesign.strDesign);
                        break;
                    }
                case "Insert Column":
                case "Duplicate Column":
                    {
                        intColumn = layoutPanel.GetColumn(CellList);
                        layoutPanel.ColumnCount += 1;

                        // Shifts columns right from the new last column down to intColumn + 1, in
                        // the same bottom-up order as the row insert, leaving column intColumn
                        // empty for the new control.
                        for (int x = layoutPanel.ColumnCount - 1, loopTo = intColumn + 1; x >= loopTo; x -= 1)
                        {
                            objListView = (ListView)layoutPanel.GetControlFromPosition(x - 1, 1);
                            layoutPanel.SetColumn(objListView, x);
                            objCheckBox = (CheckBox)layoutPanel.GetControlFromPosition(x - 1, 0);
                            layoutPanel.SetColumn(objCheckBox, x);
                        }

                        if (objMenuStrip.Text == "Duplicate Column")
                        {
                            AddColumnControl(intColumn, null, CellList, ReportDesign.strDesign);
                        }
                        else
                        {
                            AddColumnControl(intColumn, null, null, ReportDesign.strDesign);
                        }

                        break;
                    }
                case "Append Column Attribute":
                    {
                        AddColumnCell(CellList, CellDefinitionHolder.CellDefinition);
                        break;
                    }
                case "Insert Column Attribute":
                    {
                        cellAddIndent(CellList);
                        break;
                    }
                case "Delete Column Attribute":
                    {
                        // Saves maxColumnItems so the code can tell after the deletion whether the
                        // tallest column got shorter.
                        int iSize = maxColumnItems;
                        var withBlock = CellList;
                        withBlock.BeginUpdate();
                        withBlock.SelectedItems[0].Remove();
                        withBlock.EndUpdate();
                        // findMaxNumRowsDefined runs before maxColumnItems is compared with the
                        // saved value. The list always loses headerHeight, but the panel does so
                        // only when that value has dropped.
                        findMaxNumRowsDefined();
                        withBlock.Height -= headerHeight;
                        if (maxColumnItems < iSize)
                        {
                            layoutPanel.Height -= headerHeight;
                        }

                        // When focus ends on the last item, an Up keystroke is sent; unlike the
                        // row case, UpdateRepeaterRows is not called here.
                        if (withBlock.FocusedItem.Index == withBlock.Items.Count - 1)
                            SendKeys.Send("{UP}");
                        break;
                    }
                case "Delete Column":
                    {
                        var withBlock1 = CellList;
                        intColumn = layoutPanel.GetColumn(withBlock1);
                        // Focus is moved only when RemoveColumn returns true. If the removed index
                        // now equals ColumnCount, the column to its left is chosen.
                        if (RemoveColumn(intColumn))
                        {
                            if (intColumn == layoutPanel.ColumnCount)
                            {
                                withBlock1 = (ListView)layoutPanel.GetControlFromPosition(--intColumn, 1);
                            }
                            else
                            {
                                withBlock1 = (ListView)layoutPanel.GetControlFromPosition(intColumn, 1);
                            }

                            SelectListItem(withBlock1, 0);
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Copies objList2's section settings and items into objItemInfo and objList1. The source
        /// section is looked up in sectionsById by objList2's Tag, read as a string key.
        /// </summary>
        private void PopulateSection(dsgReportSection objItemInfo, ListView objList1, ListView objList2)
        {
            dsgReportSection varItemInfo;
            dsgCellDefinition objSelectedItem, objItem;
            varItemInfo = sectionsById[(string)objList2.Tag];
            objItemInfo.SortOptions = varItemInfo.SortOptions;
            objItemInfo.isRepeater = varItemInfo.isRepeater;
            objItemInfo.inRepeater = varItemInfo.inRepeater;
            // CurrentView is a separate dFCurrentView object built from the source's view, rather
            // than the same reference.
            objItemInfo.CurrentView = new dFCurrentView(varItemInfo.CurrentView);
            // Each source item becomes a new dsgCellDefinition tied to objItemInfo. It is added to
            // objList1 with its Tag set to that new definition, and items already in objList1 are
            // kept.
            for (int i = 0; i <= objList2.Items.Count - 1; i++)
            {
                objSelectedItem = (dsgCellDefinition)objList2.Items[i].Tag;
                objItem = new dsgCellDefinition(objItemInfo, objSelectedItem);
                objList1.Items.Add(ListViewItemText(objItem));
                objList1.Items[objList1.Items.Count - 1].Tag = objItem;
            }

            // objList1 is finally given objList2's size, so the copy lines up with its source.
            objList1.Width = objList2.Width;
            objList1.Height = objList2.Height;
        }
    }
}
