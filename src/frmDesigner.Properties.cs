/*
 * Keeps a cell definition and the property grid that edits it in step whenever a property is
 * changed in the designer. OnPropertyValueChanged writes the edit into the selected cell, clears
 * properties that no longer fit its action, and copies some settings to every cell in CellList. It
 * then calls ApplyCellTypeRules to choose which properties the grid shows, or UpdateRepeaterRows
 * when a repeat span changes. GetPropertyValue and SetPropertyReadOnly read and change the grid's
 * selected object through TypeDescriptor. RefreshDocComments resizes the grid's description panel.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Xml;
using System.Reflection;

namespace pelroNix
{
    public partial class frmDesigner : Form
    {
        /// <summary>
        /// Handles edits from the cell property grid; with no selected item in CellList there is no
        /// cell to update, so it returns at once.
        /// </summary>
        private void OnPropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            // Property Changed event handler
            if (CellList.SelectedItems.Count == 0) { return; }

            // Used only by the loops that copy a value to every cell in CellList.
            dsgCellDefinition cell;
            dsgCellDefinition dCell = (dsgCellDefinition)CellList.SelectedItems[0].Tag;
            // The new value is written before the switch, so every check below already sees it;
            // after an Action change, dCell.Action holds the new action.
            PropUtil.modPropUtil.SetPropertyValue(dCell, e.ChangedItem.Label, e.ChangedItem.Value);
            switch (e.ChangedItem.Label)
            {
                case "Action":
                    // Only when the section's CurrentIndex is 0 does the action decide whether the
                    // whole section is a repeater. A new Repeat starts with RepeatNext 0, which
                    // covers no following rows, and any other action sets it to -1.
                    if (dCell.Section.CurrentIndex == 0)
                    {
                        if (dCell.Action == "Repeat")
                        {
                            dCell.RepeatNext = 0;
                            dCell.Section.isRepeater = true;
                        }
                        else
                        {
                            dCell.Section.isRepeater = false;
                            dCell.RepeatNext = -1;
                        }
                    }

                    // Actions other than Expand and ExpandList get their expansion settings reset
                    // to defaults, and ParentFormatting is hidden for them.
                    if (dCell.Action != "Expand" && dCell.Action != "ExpandList")
                    {
                        dCell.ExpandLevels = 0;
                        dCell.Indent = 0;
                        dCell.MemberDisplay = "Current";

                        // Clear dimension properties if type is not member
                        if (dCell.Action != "Member")
                        {
                            dCell.PropertyFilterExpression = "";
                            dCell.PropertyFiltersXML = "";
                            dCell.DimensionMemberName = "";
                        }
                        // clear conflicting properties
                        if ("Formula~Blank~MultiRange~Comment~".Contains(dCell.Action + "~"))
                        {
                            dCell.RangeName = "";
                        }

                        // With exactly one cell in CellList, SuppressZero gets a default from the
                        // action: off for the actions in this list, on for the rest.
                        if (CellList.Items.Count == 1)
                        {
                            if ("Formula~Blank~Property~".Contains(dCell.Action))
                            {
                                dCell.SuppressZero = false;
                            }
                            else
                            {
                                dCell.SuppressZero = true;
                            }
                        }
                        this.SetPropertyBrowsable("ParentFormatting", false);
                    }
                    else
                    {
                        dCell.MemberDisplay = "ParentAfter";
                        if (dCell.CellType == "Column")
                        {
                            dCell.Indent = 0;
                        }
                        this.SetPropertyBrowsable("ParentFormatting", true);
                    }

                    // clear conflicting properties
                    if (dCell.Action != "List")
                    {
                        if (dCell.Action != "MultiRange")
                        {
                            dCell.MemberList.Clear();
                        }
                    }
                    if (dCell.Action == "List")
                    {
                        // A RangeName containing '~' goes with MultiRange, so a List whose
                        // RangeName has one loses its member list.
                        if (dCell.RangeName.Contains("~"))
                        {
                            dCell.MemberList.Clear();
                        }
                    }
                    if (dCell.Action == "MultiRange")
                    {
                        if (!dCell.RangeName.Contains("~"))
                        {
                            dCell.MemberList.Clear();
                        }
                    }
                    // Any action but MultiRange loses a '~' RangeName; this runs after the List
                    // check above, which still needed to see it.
                    if (dCell.Action != "MultiRange")
                    {
                        if (dCell.RangeName.Contains("~"))
                        {
                            dCell.RangeName = "";
                        }
                    }
                    if (dCell.Action != "Range")
                    {
                        if (dCell.Action != "MultiRange")
                        {
                            dCell.ListPrefix = "";
                        }
                    }
                    if (dCell.Action != "Range")
                    {
                        if (dCell.Action != "List")
                        {
                            dCell.AddItem = 0;
                        }
                    }
                    // Appending '~' to the action before the search matches it against the
                    // tilde-separated names in the list.
                    if ("Formula~Blank~Range~List~Member~".Contains(dCell.Action + "~"))
                    {
                        dCell.RangeOptions = "";
                    }

                    if ("Formula~Blank~Property~Comment~".Contains(dCell.Action))
                    {
                        dCell.DrillThru = "";
                    }

                    // SendTo is kept only in input templates, and only for actions found in this
                    // list.
                    if (!"Expand~List~Range~".Contains(dCell.Action) || ReportDesign.Type != ReportTypes.InputTemplate)
                    {
                        dCell.SendTo = "";
                    }

                    if (!"Expand~Property~MultiRange".Contains(dCell.Action))
                    {
                        dCell.TimeOffset = "";
                    }

                    if ("Formula~Blank~Property~Comment~Repeat~".Contains(dCell.Action + "~"))
                    {
                        dCell.Formatting = "";
                    }
                    // Runs after all clearing, so the grid's visible properties match the new
                    // action.
                    this.ApplyCellTypeRules(dCell.CellType, dCell.Action);

                    break;
                // Current and Base hide ParentFormatting; Current also resets ExpandLevels, as it
                // is the value set for non-expanding actions.
                case "MemberDisplay":
                    if (dCell.MemberDisplay == "Current" || dCell.MemberDisplay == "Base")
                    {
                        this.SetPropertyBrowsable("ParentFormatting", false);
                        if (dCell.MemberDisplay == "Current")
                        {
                            dCell.ExpandLevels = 0;
                        }
                    }
                    else
                    {
                        this.SetPropertyBrowsable("ParentFormatting", true);
                    }
                    break;
                case "Dimension":
                    // Changing the dimension makes an existing member list for a List cell stale,
                    // so it is emptied.
                    if (dCell.Action == "List")
                    {
                        dCell.MemberList.Clear();
                    }
                    break;
                // SuppressZero is shared by every cell in CellList: the value goes to each of
                // them, and turning it off clears each cell's SendTo.
                case "SuppressZero":
                    // suppress-zero for all cells
                    bool SupZ = Convert.ToBoolean(e.ChangedItem.Value.ToString());
                    for (int i = 0; i < CellList.Items.Count; i++)
                    {
                        cell = (dsgCellDefinition)CellList.Items[i].Tag;
                        PropUtil.modPropUtil.SetPropertyValue(cell, e.ChangedItem.Label, e.ChangedItem.Value);
                        if (!SupZ)
                        {
                            cell.SendTo = "";
                        }
                    }

                    // For the actions in this list, AddSuppressedItems is shown only while
                    // SuppressZero is on.
                    if ("Expand~List~Range~".Contains(dCell.Action))
                    {
                        this.SetPropertyBrowsable("AddSuppressedItems", SupZ);
                    }
                    break;
                case "Formatting":
                // Formatting and ParentFormatting are also copied to every cell in CellList, the
                // edited cell included.
                case "ParentFormatting":
                    for (int i = 0; i < CellList.Items.Count; i++)
                    {
                        cell = (dsgCellDefinition)CellList.Items[i].Tag;
                        PropUtil.modPropUtil.SetPropertyValue(cell, e.ChangedItem.Label, e.ChangedItem.Value);
                    }
                    break;
                case "RepeatNext":
                    // RepeatNext changes how many rows a repeater covers, so every section's
                    // membership is worked out again.
                    UpdateRepeaterRows();
                    break;

            }
            // Runs for every property, so the list item's text reflects the edited cell.
            CellList.SelectedItems[0].Text = ListViewItemText(dCell);
        }

        /// <summary>
        /// Walks the layout rows in order, tracking the span of rows that follows the last repeater
        /// section seen.
        /// </summary>
        private void UpdateRepeaterRows()
        {
            // Determines whether a section belongs in a Repeat Section
            int beginRange = -1, endRange = -1;
            ListView lv;
            dsgReportSection section;
            dsgCellDefinition dRowItem;
            // Column 1 of each layout row holds a ListView whose Tag is the key of its section in
            // sectionsById.
            for (int row = this.firstRowIndex; row < this.layoutPanel.RowCount; row++)
            {
                lv = (ListView)this.layoutPanel.GetControlFromPosition(1, row);
                section = sectionsById[(string)lv.Tag];
                if (section.isRepeater)
                {
                    // The span comes from the RepeatNext of the section's first cell. A later
                    // repeater replaces the span of an earlier one.
                    dRowItem = (dsgCellDefinition)lv.Items[0].Tag;
                    beginRange = row + 1;
                    endRange = row + dRowItem.RepeatNext;
                }
                // Example: a repeater at row 3 with RepeatNext 2 gives beginRange 4 and endRange
                // 5, so rows 4 and 5 get inRepeater 3 while row 3 itself gets -1. RepeatNext 0
                // makes endRange smaller than beginRange, so no row matches. Before any repeater,
                // both bounds are -1 and no row index matches either.
                if (row >= beginRange && row <= endRange)
                {
                    section.inRepeater = beginRange - 1;
                }
                else
                {
                    section.inRepeater = -1;
                }
            }
        }

        /// <summary>
        /// cellType is the cell's CellType (Row or Column) and cType its action. The same baseline
        /// is set first, so nothing shown for a previous action carries over.
        /// </summary>
        private void ApplyCellTypeRules(string cellType, string cType)
        {
            // controls properties visibility based on cell type and action types 
            this.SetPropertyBrowsable("Dimension", true);
            this.SetPropertyBrowsable("SuppressZero", true);
            this.SetPropertyBrowsable("PropertyName", true);
            this.SetPropertyBrowsable("TimeOffset", true);
            this.SetPropertyBrowsable("DrillThru", true);
            this.SetPropertyBrowsable("AddSuppressedItems", true);
            this.SetPropertyBrowsable("Formatting", true);
            this.SetPropertyBrowsable("SendTo", false);
            this.SetPropertyBrowsable("SortOptions", true);
            this.SetPropertyBrowsable("MemberDisplay", false);
            this.SetPropertyBrowsable("RepeatNext", false);
            this.SetPropertyBrowsable("ExpandLevels", false);
            this.SetPropertyBrowsable("Indent", false);
            this.SetPropertyBrowsable("RangeName", false);
            this.SetPropertyBrowsable("MemberList", false);
            this.SetPropertyBrowsable("PropertyFilterExpression", false);
            this.SetPropertyBrowsable("AddItem", false);
            this.SetPropertyBrowsable("CellText", false);
            this.SetPropertyBrowsable("Formula", false);
            this.SetPropertyBrowsable("RangeOptions", false);
            this.SetPropertyBrowsable("ParentFormatting", false);

            // An action with no case here keeps the baseline unchanged.
            switch (cType)
            {
                case "Expand":
                case "ExpandList":
                    this.SetPropertyBrowsable("MemberDisplay", true);
                    if (cType == "Expand")
                    {
                        this.SetPropertyBrowsable("RangeOptions", true);
                    }
                    // ExpandLevels is made editable only for Expand and ExpandList; no other path
                    // here changes its read-only state.
                    this.SetPropertyReadOnly("ExpandLevels", false);
                    if (cellType == "Row")
                    {
                        this.SetPropertyBrowsable("Indent", true);
                        // keeps AddSuppressedItems only in Input templates where suppress Zero is True
                        if (this.ReportDesign.Type != ReportTypes.InputTemplate || this.GetPropertyValue("SuppressZero") != "True")
                        {
                            // The SuppressZero check reads the value now in the grid, compared as
                            // the text "True" produced by a bool.
                            this.SetPropertyBrowsable("AddSuppressedItems", false);
                        }
                    }
                    else if (cellType == "Column")
                    {
                        this.SetPropertyBrowsable("AddSuppressedItems", false);
                    }
                    this.SetPropertyBrowsable("ExpandLevels", true);
                    this.SetPropertyBrowsable("ParentFormatting", true);
                    this.SetPropertyBrowsable("PropertyFilterExpression", true);

                    if (this.ReportDesign.Type == ReportTypes.InputTemplate)
                    {
                        this.SetPropertyBrowsable("SendTo", true);
                    }
                    break;
                case "Member":
                    this.SetPropertyBrowsable("PropertyFilterExpression", true);
                    this.SetPropertyBrowsable("CellText", true);
                    if (cellType == "Row")
                    {
                        this.SetPropertyBrowsable("Indent", true);
                    }
                    this.SetPropertyBrowsable("AddSuppressedItems", false);
                    if (this.ReportDesign.Type == ReportTypes.InputTemplate)
                    {
                        this.SetPropertyBrowsable("SendTo", true);
                    }
                    break;
                case "List":
                case "Range":
                    this.SetPropertyBrowsable("AddItem", true);
                    this.SetPropertyBrowsable("CellText", true);
                    if (cellType == "Row")
                    {
                        // For List and Range rows, AddSuppressedItems is shown unless the design
                        // is an input template with SuppressZero on.
                        if (this.ReportDesign.Type != ReportTypes.InputTemplate || this.GetPropertyValue("SuppressZero") != "True")
                        {
                            this.SetPropertyBrowsable("AddSuppressedItems", true);
                        }
                        this.SetPropertyBrowsable("Indent", true);
                    }
                    else
                    {
                        this.SetPropertyBrowsable("AddSuppressedItems", false);
                    }
                    if (cType == "Range")
                    {
                        this.SetPropertyBrowsable("RangeName", true);
                    }
                    else
                    {
                        this.SetPropertyBrowsable("MemberList", true);
                    }
                    if (this.ReportDesign.Type == ReportTypes.InputTemplate)
                    {
                        this.SetPropertyBrowsable("SendTo", true);
                    }
                    break;
                case "MultiRange":
                    this.SetPropertyBrowsable("Dimension", false);
                    this.SetPropertyBrowsable("AddSuppressedItems", false);
                    this.SetPropertyBrowsable("RangeName", true);
                    this.SetPropertyBrowsable("RangeOptions", true);
                    break;
                case "Property":
                    this.SetPropertyBrowsable("RangeOptions", true);
                    this.SetPropertyBrowsable("DrillThru", false);
                    this.SetPropertyBrowsable("SuppressZero", false);
                    this.SetPropertyBrowsable("TimeOffset", false);
                    this.SetPropertyBrowsable("AddSuppressedItems", false);
                    break;
                case "Blank":
                case "Formula":
                case "Comment":
                case "Repeat":
                    // Repeat hides both formatting properties and shows RepeatNext, which sets how
                    // many following rows it covers.
                    if (cType == "Repeat")
                    {
                        this.SetPropertyBrowsable("Formatting", false);
                        this.SetPropertyBrowsable("ParentFormatting", false);
                        this.SetPropertyBrowsable("RepeatNext", true);
                    }
                    // cType here is Blank, Formula, Comment or Repeat, and of these only Blank and
                    // Formula occur in the text.
                    if ("Blank~Formula".Contains(cType))
                    {
                        this.SetPropertyBrowsable("SuppressZero", false);
                        this.SetPropertyBrowsable("CellText", true);
                        if (cType == "Formula")
                        {
                            this.SetPropertyBrowsable("Formula", true);
                        }
                    }
                    this.SetPropertyBrowsable("Dimension", false);
                    this.SetPropertyBrowsable("PropertyName", false);
                    this.SetPropertyBrowsable("TimeOffset", false);
                    this.SetPropertyBrowsable("DrillThru", false);
                    this.SetPropertyBrowsable("AddSuppressedItems", false);
                    break;
            }
        }

        private string GetPropertyValue(string label)
        {
            // Looks up the property by name on the type of the grid's selected object and returns
            // its value as text, so a bool comes back as "True" or "False".
            return TypeDescriptor.GetProperties(this.pgReportCell.SelectedObject.GetType())[label].GetValue(this.pgReportCell.SelectedObject).ToString();
        }

        /// <summary>
        /// Works on the grid's own child controls, found by type name, since they are not exposed
        /// as public members.
        /// </summary>
        private void RefreshDocComments()
        {
            // Makes Docomment control bigger
            foreach (Control c in this.pgReportCell.Controls)
            {
                if (c.GetType().Name == "DocComment")
                {
                    // Sets the panel's non-public userSized field through reflection before the
                    // height is set, so the grid treats the size as chosen by the user.
                    FieldInfo field = c.GetType().GetField("userSized", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                    field.SetValue(c, true);
                    // The height is 60 multiplied by ScaleFactor; with a ScaleFactor of 1.5 it is
                    // 90.
                    c.Height = (int)(60 * this.ScaleFactor);
                }
            }
            // Hiding and showing the grid makes it lay out its child controls again with the new
            // panel height.
            this.pgReportCell.Visible = false;
            this.pgReportCell.Visible = true;
        }

        /// <summary>
        /// Changes the Read-Only attribute of fields in the Cell Grid
        /// </summary>
        /// <param name="fieldName">Name of the Field</param>
        /// <param name="isReadOnly">Is Readonly: true/false</param>
        private void SetPropertyReadOnly(string fieldName, bool isReadOnly)
        {
            // Gets the ReadOnlyAttribute attached to the named property of the selected object's
            // type.
            ReadOnlyAttribute attribute = TypeDescriptor.GetProperties(this.pgReportCell.SelectedObject.GetType())[fieldName].Attributes[typeof(ReadOnlyAttribute)] as ReadOnlyAttribute;
            // ReadOnlyAttribute has no public setter, so its non-public isReadOnly field is
            // changed through reflection; when no such field is found, the attribute is left as it
            // was.
            FieldInfo mReadOnly = attribute.GetType().GetField("isReadOnly", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            if (mReadOnly != null) { mReadOnly.SetValue(attribute, isReadOnly); }
            // Assigning the same selected object again makes the grid rebuild its rows and read
            // the changed attribute.
            this.pgReportCell.SelectedObject = this.pgReportCell.SelectedObject;
        }
    }
}
