/*
 * Builds and extends the designer grid, a table layout that holds column lists and row lists of
 * report cell definitions. AddColumnControl and AddRowControl create one list, with its labelled
 * checkbox, per section, register a section under the list's name and wire the shared event
 * handlers. The AddColumnCell and AddRowCell methods append cells, and cellAddIndent and
 * cellRowAddIndent insert them, tagging each item with its dsgCellDefinition. Column lists grow
 * downward and row lists grow sideways, and maxColumnItems and maxRowItems track the longest ones
 * so the panel only grows when a list becomes the new longest. Selection moves are skipped while
 * isLoading is set.
 */
using Helpers;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace pelroNix
{
    public partial class frmDesigner : System.Windows.Forms.Form
    {
        /// <summary>
        /// Builds an item caption as the definition type, a colon and a detail that depends on the
        /// type; for example a Property cell with table Orders and field Total reads "Property:
        /// Orders.Total".
        /// </summary>
        private string ListViewItemText(dsgCellDefinition i_CellDefinition)
        {
            string strText = cls_cellType.getDefinitionType(i_CellDefinition) + ": ";
            // Blank and Formula both show formula text, Repeat shows the ID, and any type not
            // listed falls back to the table name alone.
            switch (cls_cellType.getDefinitionType(i_CellDefinition))
            {
                case "Blank":
                case "Formula":
                    strText += cls_formula.getText(i_CellDefinition);
                    break;
                case "MultiRange":
                    strText += cls_ranges.getText(i_CellDefinition);
                    break;
                case "Repeat":
                    strText += cls_ID.getText(i_CellDefinition).ToString();
                    break;
                case "Property":
                    strText += cls_table.getText(i_CellDefinition) + "." + cls_field.getText(i_CellDefinition);
                    break;
                case "Range":
                    strText += cls_table.getText(i_CellDefinition) + "." + cls_ranges.getText(i_CellDefinition);
                    break;
                default:
                    strText += cls_table.getText(i_CellDefinition);
                    break;
            }
            return strText;
        }

        /// <summary>
        /// Scans row 1 of every column from firstColumnIndex onward and stores the largest item
        /// count in maxColumnItems, never less than 1; it assumes each of those cells holds a
        /// ListView.
        /// </summary>
        private void findMaxNumRowsDefined()
        {
            maxColumnItems = 1;
            for (int i = firstColumnIndex; i < layoutPanel.ColumnCount; i++)
            {
                System.Windows.Forms.ListView ctrl = (System.Windows.Forms.ListView)layoutPanel.GetControlFromPosition(i, 1);
                if (ctrl.Items.Count > maxColumnItems)
                {
                    maxColumnItems = ctrl.Items.Count;
                }
            }
        }

        /// <summary>
        /// Returns how many extra pixels are needed to show i_Rows items beyond what the longest
        /// column list already shows; for example with i_Rows 5, a longest list of 3 and
        /// headerHeight 20 it returns (5 - 3) * 20 = 40, and 0 when i_Rows is not larger.
        /// </summary>
        private int getExpandHeight(int i_Rows)
        {
            // Refreshes maxColumnItems first so the result reflects the lists as they are now, not
            // the cached value.
            findMaxNumRowsDefined();
            if (i_Rows - maxColumnItems <= 0)
            {
                return 0;
            }
            return (i_Rows - maxColumnItems) * headerHeight;
        }

        /// <summary>
        /// Appends a cell at the end of a column list, either a new one (null definition) or a
        /// given one, then grows the list by one row and moves the selection down to the new item.
        /// </summary>
        private void AddColumnCell(System.Windows.Forms.ListView cellList, dsgCellDefinition i_CellDefinition)
        {
            // Measured before the add: the distance from the selected item to the end, which after
            // the append equals the Down presses needed to reach the new last item; with 3 items
            // and index 1 selected this is 2, landing on index 3.
            int gap = cellList.Items.Count - cellList.SelectedIndices[0];
            if (i_CellDefinition == null)
            {
                // The section comes from the list's Tag, so the list must have been registered
                // through AddColumnControl first.
                i_CellDefinition = new dsgCellDefinition(sectionsById[(string)cellList.Tag], "Column");
                bool FirstItem = false;
                // FirstItem decides whether the new cell starts as a Blank cell or as an expand
                // placeholder; the returned bool is not consulted here.
                bool result = verifyItemCanBeAdded(this, cellList, 0, ref FirstItem);
                if (FirstItem)
                {
                    i_CellDefinition.Action = "Blank";
                    System.Windows.Forms.ListViewItem item = cellList.Items.Add("Blank:");
                }
                else
                {
                    System.Windows.Forms.ListViewItem item = cellList.Items.Add(ExpandLabelText);
                }

                // Requires a selected item; the new cell copies the description and comment of the
                // currently selected cell, which is still the old item because the new one went to
                // the end.
                i_CellDefinition.CellText = cls_description.getText(cellList.Items[cellList.SelectedIndices[0]].Tag as dsgCellDefinition);
                i_CellDefinition.Formatting = cls_comment.getText(cellList.Items[cellList.SelectedIndices[0]].Tag as dsgCellDefinition);
            }
            else
            {
                System.Windows.Forms.ListViewItem item = cellList.Items.Add(ListViewItemText(i_CellDefinition));
            }
            // The appended item is always the last one, so it is tagged by position rather than
            // through the local item variable.
            cellList.Items[cellList.Items.Count - 1].Tag = i_CellDefinition;
            // The panel height follows only the longest column list, so it grows just when this
            // list passes the previous maximum, while the list itself grows on every add.
            if (cellList.Items.Count > maxColumnItems)
            {
                maxColumnItems = cellList.Items.Count;
                layoutPanel.Height = layoutPanel.Height + headerHeight;
            }
            cellList.Height += headerHeight;
            if (!isLoading)
            {
                if (gap != 0)
                {
                    // SendKeys acts on the focused control, so this relies on the list having
                    // focus; it is skipped during loading.
                    System.Windows.Forms.SendKeys.Send(dFGlobals.Repeat("{DOWN}", gap));
                }
            }
        }

        /// <summary>
        /// Inserts a new cell before the selected one in a column list; the old selected item
        /// shifts to index + 1 and the new cell takes its place at index.
        /// </summary>
        private void cellAddIndent(System.Windows.Forms.ListView cellList)
        {
            // BeginUpdate and EndUpdate bracket the insert so the list redraws once.
            cellList.BeginUpdate();
            int index = cellList.SelectedIndices[0];

            dsgCellDefinition itemToInsert = new dsgCellDefinition(sectionsById[(string)cellList.Tag], "Column");
            System.Windows.Forms.ListViewItem item;
            bool FirstItem = false;
            bool result = verifyItemCanBeAdded(this, cellList, 0, ref FirstItem);
            if (FirstItem)
            {
                itemToInsert.Action = "Blank";
                item = cellList.Items.Insert(index, "Blank:");
            }
            else
            {
                item = cellList.Items.Insert(index, ExpandLabelText);
            }
            cellList.EndUpdate();

            // After the insert the previously selected cell sits at index + 1, so its description
            // and comment are read from there.
            itemToInsert.CellText = cls_description.getText(cellList.Items[index + 1].Tag as dsgCellDefinition);
            itemToInsert.Formatting = cls_comment.getText(cellList.Items[index + 1].Tag as dsgCellDefinition);
            item.Tag = itemToInsert;

            if (cellList.Items.Count > maxColumnItems)
            {
                maxColumnItems = cellList.Items.Count;
                layoutPanel.Height = layoutPanel.Height + headerHeight;
            }
            cellList.Height += headerHeight;
            if (!isLoading)
            {
                // Selects the inserted item directly at index instead of sending keys, since it
                // already sits at the old selection position.
                SelectListItem(cellList, index);
            }
        }

        /// <summary>
        /// Creates a column list and its checkbox in column i_ColPosition; a null definition makes
        /// a new section named ListName, then either one placeholder cell or a copy of
        /// i_ExistingListView's cells via PopulateSection, while a given definition adds one cell
        /// and no new section.
        /// </summary>
        private void AddColumnControl(int i_ColPosition, dsgCellDefinition i_CellDefinition, System.Windows.Forms.ListView i_ExistingListView, string ListName)
        {
            System.Windows.Forms.ListView Col_ListView = new ListView();
            EnableDoubleBuffering(Col_ListView);
            Col_ListView.View = System.Windows.Forms.View.Details;
            Col_ListView.BackColor = System.Drawing.Color.Silver;
            ColumnHeader ch = Col_ListView.Columns.Add("", columnWidth);
            Col_ListView.HeaderStyle = ColumnHeaderStyle.None;
            Col_ListView.Dock = DockStyle.None;
            Col_ListView.Name = "Col_ListView_" + (++columnViewSeq).ToString();
            Col_ListView.FullRowSelect = true;
            Col_ListView.LabelWrap = false;
            Col_ListView.Scrollable = false;
            Col_ListView.MultiSelect = false;
            Col_ListView.BorderStyle = BorderStyle.None;

            // Only this branch registers ListName in sectionsById, so callers passing a definition
            // must have registered the section already for later adds to find it.
            if (i_CellDefinition == null)
            {
                dsgReportSection section = new dsgReportSection();
                section.ID = ListName;
                sectionsById.Add(ListName, section);
                if (i_ExistingListView == null)
                {
                    i_CellDefinition = new dsgCellDefinition(section, "Column");
                    System.Windows.Forms.ListViewItem item = Col_ListView.Items.Add(ExpandLabelText);
                }
                else
                {
                    PopulateSection(section, Col_ListView, i_ExistingListView);
                }
            }
            else
            {
                System.Windows.Forms.ListViewItem item = Col_ListView.Items.Add(ListViewItemText(i_CellDefinition));
            }
            Col_ListView.Tag = ListName;
            // Assumes the list has at least one item here, either the one added above or one
            // supplied by PopulateSection.
            Col_ListView.Items[0].Selected = true;
            // Width, height and the first item's tag are set only for a fresh list; for a copied
            // list these are left to PopulateSection.
            if (i_ExistingListView == null)
            {
                Col_ListView.Width = columnWidth;
                Col_ListView.Height = headerHeight;
                Col_ListView.Items[0].Tag = i_CellDefinition;
            }

            // Row lists get the same four handlers, so both kinds of list share selection, context
            // menu and arrow key handling.
            Col_ListView.Enter += new EventHandler(this.OnListViewSelectedIndexChanged);
            Col_ListView.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(this.OnListViewItemSelectionChanged);
            Col_ListView.MouseDown += new MouseEventHandler(this.ShowContextMenu);
            Col_ListView.KeyDown += new KeyEventHandler(this.HandleArrowKeys);

            CheckBox Col_ChkBox = new CheckBox();
            Col_ChkBox.AutoSize = true;
            Col_ChkBox.Height = headerHeight;
            // The checkbox shows the list name only while btnShowHide.Tag is "1". The Tag always
            // holds the name.
            if ((string)btnShowHide.Tag == "1")
            {
                Col_ChkBox.Text = ListName;
            }
            Col_ChkBox.Tag = ListName;
            Col_ChkBox.BackColor = System.Drawing.Color.Silver;
            Col_ChkBox.TextAlign = ContentAlignment.MiddleLeft;
            Col_ChkBox.MouseClick += ClickOnTableLayoutPanel;

            // Row 0 of the column holds the checkbox and row 1 holds the list, which is the cell
            // findMaxNumRowsDefined reads.
            layoutPanel.Controls.Add(Col_ChkBox, i_ColPosition, 0);
            layoutPanel.Controls.Add(Col_ListView, i_ColPosition, 1);
            // The panel widens by the new list's width plus one border so the added column fits.
            layoutPanel.Width += Col_ListView.Width + borderSize;

            // Records the new list's grid cell as the current position, row 1 and the new column.
            CurrentRow = 1;
            CurrentCol = i_ColPosition;
            if (!isLoading)
            {
                SelectListItem(Col_ListView, 0);
            }
        }

        /// <summary>
        /// Row counterpart of AddColumnCell: appends a cell horizontally, grows width by
        /// columnWidth, tracks maxRowItems and moves right instead of down.
        /// </summary>
        private void AddRowCell(System.Windows.Forms.ListView cellList, dsgCellDefinition i_CellDefinition)
        {
            // As in AddColumnCell, this count of Right presses from the selected item reaches the
            // new last tile after the append.
            int gap = cellList.Items.Count - cellList.SelectedIndices[0];
            if (i_CellDefinition == null)
            {
                i_CellDefinition = new dsgCellDefinition(sectionsById[(string)cellList.Tag], "Row");
                bool FirstItem = false;
                bool result = verifyItemCanBeAdded(this, cellList, 0, ref FirstItem);
                if (FirstItem)
                {
                    i_CellDefinition.Action = "Blank";
                    System.Windows.Forms.ListViewItem item = cellList.Items.Add("Blank:");
                }
                else
                {
                    System.Windows.Forms.ListViewItem item = cellList.Items.Add(ExpandLabelText);
                }
                i_CellDefinition.CellText = cls_description.getText(cellList.Items[cellList.SelectedIndices[0]].Tag as dsgCellDefinition);
                i_CellDefinition.Formatting = cls_comment.getText(cellList.Items[cellList.SelectedIndices[0]].Tag as dsgCellDefinition);
            }
            else
            {
                System.Windows.Forms.ListViewItem item = cellList.Items.Add(ListViewItemText(i_CellDefinition));
            }
            cellList.Items[cellList.Items.Count - 1].Tag = i_CellDefinition;
            // The panel width follows only the widest row list, so it grows just when this list
            // passes maxRowItems.
            if (cellList.Items.Count > maxRowItems)
            {
                maxRowItems = cellList.Items.Count;
                layoutPanel.Width = layoutPanel.Width + columnWidth;
            }
            cellList.Width += columnWidth;
            if (!isLoading)
            {
                if (gap != 0)
                {
                    System.Windows.Forms.SendKeys.Send(dFGlobals.Repeat("{RIGHT}", gap));
                }
            }

        }

        /// <summary>
        /// Row counterpart of cellAddIndent, inserting a new tile before the selected one and
        /// copying the shifted cell's description and comment.
        /// </summary>
        private void cellRowAddIndent(System.Windows.Forms.ListView cellList)
        {
            cellList.BeginUpdate();
            // The list is put in Details view for the insert and set back to Tile, the view
            // AddRowControl gives it, before EndUpdate.
            cellList.View = System.Windows.Forms.View.Details;
            int index = cellList.SelectedIndices[0];
            dsgCellDefinition itemToInsert = new dsgCellDefinition(sectionsById[(string)cellList.Tag], "Row");

            System.Windows.Forms.ListViewItem item;
            bool FirstItem = false;
            bool result = verifyItemCanBeAdded(this, cellList, 0, ref FirstItem);
            if (FirstItem)
            {
                itemToInsert.Action = "Blank";
                item = cellList.Items.Insert(index, "Blank:");
            }
            else
            {
                item = cellList.Items.Insert(index, ExpandLabelText);
            }

            cellList.View = System.Windows.Forms.View.Tile;
            cellList.EndUpdate();
            // After the insert the previously selected tile is at index + 1, so its texts are
            // copied from there.
            itemToInsert.CellText = cls_description.getText(cellList.Items[index + 1].Tag as dsgCellDefinition);
            itemToInsert.Formatting = cls_comment.getText(cellList.Items[index + 1].Tag as dsgCellDefinition);

            item.Tag = itemToInsert;
            if (cellList.Items.Count > maxRowItems)
            {
                maxRowItems = cellList.Items.Count;
                layoutPanel.Width = layoutPanel.Width + columnWidth;
            }
            cellList.Width += columnWidth;
            if (!isLoading)
            {
                SelectListItem(cellList, index);
            }

        }

        /// <summary>
        /// Creates a row list and its checkbox at grid row i_RowPosition, with the same section and
        /// population rules as AddColumnControl but laid out as tiles side by side.
        /// </summary>
        private void AddRowControl(int i_RowPosition, dsgCellDefinition i_CellDefinition, System.Windows.Forms.ListView i_ExistingListView, string RowListName)
        {
            System.Windows.Forms.ListView Row_ListView = new ListView();
            EnableDoubleBuffering(Row_ListView);
            Row_ListView.View = System.Windows.Forms.View.Tile;
            Row_ListView.BackColor = System.Drawing.Color.DarkSeaGreen;
            Row_ListView.HeaderStyle = ColumnHeaderStyle.None;
            Row_ListView.Dock = DockStyle.None;
            Row_ListView.Name = "Row_ListView_" + (++rowViewSeq).ToString();
            Row_ListView.FullRowSelect = true;
            Row_ListView.LabelWrap = false;
            Row_ListView.Scrollable = false;
            Row_ListView.MultiSelect = false;
            Row_ListView.BorderStyle = BorderStyle.None;
            // Each tile is one column wide and one checkbox row high, so every added cell widens
            // the list by columnWidth.
            Row_ListView.TileSize = new Size(columnWidth, headerCheckHeight);

            if (i_CellDefinition == null)
            {
                dsgReportSection section = new dsgReportSection();
                section.ID = RowListName;
                sectionsById.Add(RowListName, section);
                if (i_ExistingListView == null)
                {
                    System.Windows.Forms.ListViewItem item = Row_ListView.Items.Add(ExpandLabelText);
                    i_CellDefinition = new dsgCellDefinition(section, "Row");
                }
                else
                {
                    PopulateSection(section, Row_ListView, i_ExistingListView);
                }
            }
            else
            {
                System.Windows.Forms.ListViewItem item = Row_ListView.Items.Add(ListViewItemText(i_CellDefinition));
            }
            Row_ListView.Tag = RowListName;
            Row_ListView.Items[0].Selected = true;
            if (i_ExistingListView == null)
            {
                Row_ListView.Width = columnWidth;
                Row_ListView.Height = headerHeight;
                Row_ListView.Items[0].Tag = i_CellDefinition;
            }
            Row_ListView.Enter += new EventHandler(this.OnListViewSelectedIndexChanged);
            Row_ListView.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(this.OnListViewItemSelectionChanged);
            Row_ListView.MouseDown += new MouseEventHandler(this.ShowContextMenu);
            Row_ListView.KeyDown += new KeyEventHandler(this.HandleArrowKeys);

            CheckBox Row_ChkBox = new CheckBox();
            Row_ChkBox.Height = headerCheckHeight;
            Row_ChkBox.Width = checkBoxWidth;
            if ((string)btnShowHide.Tag == "1")
            {
                Row_ChkBox.Text = RowListName;
            }
            Row_ChkBox.Tag = RowListName;
            Row_ChkBox.BackColor = System.Drawing.Color.PowderBlue;
            Row_ChkBox.TextAlign = ContentAlignment.BottomLeft;
            Row_ChkBox.MouseClick += ClickOnTableLayoutPanel;

            // Column 0 of the row holds the checkbox and column 1 holds the list.
            layoutPanel.Controls.Add(Row_ChkBox, 0, i_RowPosition);
            layoutPanel.Controls.Add(Row_ListView, 1, i_RowPosition);
            // The panel grows by one checkbox row plus a border for each new row list.
            layoutPanel.Height += headerCheckHeight + borderSize;

            CurrentRow = i_RowPosition;
            CurrentCol = 1;
            if (!isLoading)
            {
                // After a row is added interactively the repeater rows are refreshed before the
                // first tile is selected.
                UpdateRepeaterRows();
                SelectListItem(Row_ListView, 0);
            }
        }


    }
}
