/*
 * Shows the members of one dimension, or of one hierarchy of it, as a tree inside a user control.
 * It keeps the checked members in MembersSelected so they can be turned into a string of member
 * elements. dFLoad must run first: it reads the member table and builds the nodes. When
 * OptionLeavesOnly is 1, it also creates the Leaves Only checkbox that IsLeavesOnly,
 * SetMemberChecked and the resize handler read. Checking a node raises AfterCheck, whose handler
 * applies the single or multi select rules and updates MembersSelected; SetMemberChecked and
 * ClearSelections only change check states and let that handler do the bookkeeping. Search steps
 * through a stored list of matching nodes one per call, the AfterSelect handler moves that
 * position when the user picks another node, and GetMembers reads MembersSelected to build the
 * output.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace pelroNix
{
    public class dFHierarchyTree : UserControl
    {
        /// <summary>
        /// Controls
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Nodes are looked up with Nodes.Find by name, and names are compared with each member's
        /// MemberId, so a node's name serves as its member id.
        /// </summary>
        private CustomTreeView treeViewHierarchy;

        /// <summary>
        /// Data
        /// </summary>
        public string Dimension = "";
        public string Hierarchy = "";
        public string DimensionType = "";
        /// <summary>
        /// Stays -1 until dFLoad sets it. 1 shows the Leaves Only checkbox, 2 accepts only leaf
        /// nodes when checking, and 0 writes no leaves attribute in GetMembers; any other value
        /// makes GetMembers append nothing for a member.
        /// </summary>
        public int OptionLeavesOnly = -1;
        /// <summary>
        /// In multi select the key is the member label; in single select the key is the Dimension
        /// name, so the dictionary then holds at most one entry.
        /// </summary>
        public CloneableDictionary<string, dFMember> MembersSelected = new CloneableDictionary<string, dFMember>();

        /// <summary>
        /// Search
        /// </summary>
        List<TreeNode> searchMatches = new List<TreeNode>();
        /// <summary>
        /// Filled together with the match list by SearchNodes on each new search; the AfterSelect
        /// handler treats a value of 0 as no position and otherwise uses the value minus one as an
        /// index into the match list.
        /// </summary>
        Dictionary<string, int> searchIndex = new Dictionary<string, int>();
        /// <summary>
        /// Index in the match list of the node the next Search call selects.
        /// </summary>
        private int searchPosition;
        private string lastSearchText;
        /// <summary>
        /// True forces the next Search call to rebuild the match list even when the text is
        /// unchanged; it stays true after a search that found nothing.
        /// </summary>
        bool isNewSearch = true;
        /// <summary>
        /// Set once the last match has been shown, so the next Search call reports the end instead
        /// of selecting.
        /// </summary>
        private bool searchEnded;

        /// <summary>
        /// Private Members
        /// </summary>
        private DataTable dtMembers;
        /// <summary>
        /// Empty member selection table passed to PopulateTreeView while the nodes are built.
        /// </summary>
        private DataTable dtMemberSelect;
        /// <summary>
        /// Exists only after dFLoad ran with OptionLeavesOnly equal to 1; each reader checks that
        /// option before touching it.
        /// </summary>
        private CheckBox chkLeavesOnly;
        /// <summary>
        /// Holds the parent only when it is a dFDimensionSelect, otherwise null, which is why its
        /// uses go through ?.
        /// </summary>
        private dFDimensionSelect dimensionSelect;

        /// <summary>
        /// Control Flags
        /// </summary>
        public bool MultiSelect;
        /// <summary>
        /// With OptionLeavesOnly 1, true disables the checkbox (left checked) and makes GetMembers
        /// write leaves="1" regardless of it.
        /// </summary>
        public bool EnforceLeavesOnly;
        /// <summary>
        /// Read by the AfterCheck handler, which undoes every check change while it is true;
        /// ClearSelections recolours the tree but does not set it.
        /// </summary>
        public bool isReadOnly;

        // Constructor
        public dFHierarchyTree()
        {
            InitializeComponent();
        }

        // Check if Leaves Only checkbox is selected
        public string IsLeavesOnly()
        {
            // Returns "1" or "0" from the checkbox only when it exists under option 1; for every
            // other option the result is an empty string.
            if (OptionLeavesOnly == 1)
            {
                if (this.chkLeavesOnly.Checked)
                {
                    return "1";
                }
                else
                {
                    return "0";
                }
            }
            else
            {
                return "";
            }
        }

        // Load the Tree from Stored Changes
        public void dFLoad(string sDimension, string sHierarchy, bool bMultiSelect,
            bool bCheckBoxes, int iOptionLeavesOnly, bool bEnforceLeavesOnly)
        {
            // Get the Dimension Member Select Dialog
            this.dimensionSelect =
                Parent as dFDimensionSelect;

            // Set control memeber variables
            Dimension = sDimension;
            Hierarchy = sHierarchy;
            // DimensionType picks the root rows here, the search table in Search and the datevalue
            // attribute in GetMembers; the lookup needs Dimension to exist in the current
            // application's dimension info.
            DimensionType = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication]
                .dFDimensionInfo[Dimension].Type;
            OptionLeavesOnly = iOptionLeavesOnly;
            EnforceLeavesOnly = bEnforceLeavesOnly;

            // Provide controls with consistent size
            Helpers.ControlScaleReader.GetScale(this, out float scaler);
            CustomTreeView customTreeView = this.treeViewHierarchy;
            // Item height follows the control's scale factor, e.g. a scaler of 1.5 gives (int)(16
            // * 1.5) = 24 pixels.
            customTreeView.ItemHeight = (int) (16f * scaler);
            this.treeViewHierarchy.CheckBoxes = bCheckBoxes;

            // If Multiselect add checkboxes
            if (bCheckBoxes)
            {
                // MultiSelect is assigned only when checkboxes are shown; otherwise it keeps
                // whatever value it had before.
                MultiSelect = bMultiSelect;
            }

            // If Option Leaves Only add to checkbox to display
            if (OptionLeavesOnly == 1)
            {
                // Create the Checkbox
                this.chkLeavesOnly = new CheckBox();
                this.chkLeavesOnly.Text = "Leaves Only";
                // Starts checked, so leaves-only is the default and, when enforced below, the only
                // possible value.
                this.chkLeavesOnly.Checked = true;
                this.chkLeavesOnly.Enabled = true;
                this.chkLeavesOnly.Visible = true;

                // If leaves only is enforced then remove selection option
                if (EnforceLeavesOnly)
                {
                    this.chkLeavesOnly.Enabled = false;
                }

                // Show the control
                this.chkLeavesOnly.BringToFront();
                this.chkLeavesOnly.Show();
                // Its position is set by the Resize handler, which reserves the checkbox height
                // under the tree.
                Controls.Add(chkLeavesOnly);

            }

            // Get Datatable for Member Selection
            dtMemberSelect = dFGlobals.CreateDataTableStructures(
                "MemberSelect", "MemberSelect");

            // Get Dimension Member Datatable
            if (Helpers.StringInequality.IsNotEqual(Hierarchy, ""))
            {
                // With a hierarchy, members come from the parent-child table keyed
                // "Dimension.Hierarchy"; without one, from the flat member table of the dimension;
                // both pass the parent's model name when there is one.
                this.dtMembers = dFGlobals.GetApplicationData(
                    "DIMENSIONMEMBERS_PC",
                    Helpers.StringConcat.Concatenate(Dimension, ".", Hierarchy), dimensionSelect?.ModelName);
            }
            else
            {
                this.dtMembers = dFGlobals.GetApplicationData(
                    "DIMENSIONMEMBERS",
                    Dimension, dimensionSelect?.ModelName);
            }

            // Populate the Tree
            this.treeViewHierarchy.BeginUpdate();
            // Nodes are cleared before the try block, so a failure inside it cannot leave nodes
            // from an earlier load mixed with new ones; the catch swallows any exception.
            this.treeViewHierarchy.Nodes.Clear();
            try
            {
                // Select the top most nodes in the structure based on datatype
                DataRow[] rows;
                if (Helpers.StringInequality.IsNotEqual(Hierarchy, ""))
                {
                    // Parent-child data: only root rows, those with an empty ParentLabel, are
                    // passed in SortOrder order, together with the whole table.
                    rows = dtMembers.Select("[ParentLabel]=''", "SortOrder ASC");
                }
                else if (Helpers.StringEquality.IsEqual(DimensionType, "TimeDataView") ||
                         Helpers.StringEquality.IsEqual(DimensionType, "Measure"))
                {
                    // TimeDataView and Measure dimensions are listed flat, ordered by SortOrder
                    // when the table has that column and by MemberId otherwise.
                    if (dtMembers.Columns.Contains("SortOrder"))
                    {
                        rows = dtMembers.Select("", "SortOrder ASC");
                    }
                    else
                    {
                        rows = dtMembers.Select("", "MemberId ASC");
                    }
                }
                else
                {
                    // Any other flat dimension keeps the table's own row order.
                    rows = dtMembers.Select();
                }

                // Load the tree recursively
                TreeNode[] nodes =
                    dFTreeViewFunctions.PopulateTreeView(dtMembers, Hierarchy, rows, dtMemberSelect, "MemberId");
                treeViewHierarchy.Nodes.AddRange(nodes);

            }
            catch (Exception)
            {
            }
            // Placed after the try with an empty catch, so redrawing resumes even when population
            // fails.
            this.treeViewHierarchy.EndUpdate();

            // Mark which node is selected so Tree opens in the right location
            if (this.treeViewHierarchy.Nodes.Count != 0)
            {
                // Opening on the first root gives the user and later selection a starting point;
                // with no nodes nothing is selected.
                this.treeViewHierarchy.Nodes[0].Expand();
                this.treeViewHierarchy.SelectedNode =
                    this.treeViewHierarchy.Nodes[0];
            }
        }

        // Clear selections and highlight read only hierarchies
        public void ClearSelections(bool bReadOnly, bool bClearSelections)
        {
            // Change background colour if Read Only
            if (bReadOnly)
            {
                // Only the colour changes here; whether check changes are undone depends on
                // isReadOnly in the AfterCheck handler.
                treeViewHierarchy.BackColor = SystemColors.ControlLight;
            }
            else
            {
                treeViewHierarchy.BackColor = SystemColors.Window;
            }

            // Clear previous selections
            if (bClearSelections)
            {
                // Iterates over a copy because each uncheck raises AfterCheck, whose handler
                // removes the entry from MembersSelected while this loop runs.
                foreach (var kvp in new Dictionary<string, dFMember>(MembersSelected))
                {
                    // The node is found by the stored MemberId across all levels, since node names
                    // match member ids.
                    treeViewHierarchy.Nodes.Find(kvp.Value.MemberId, true)[0].Checked = false;
                }
            }
        }

        // Search the Tree for text
        public void Search(string searchText, string sProperty)
        {
            // If new search string...
            if (Helpers.StringInequality.IsNotEqual(lastSearchText, searchText)
                || isNewSearch)
            {
                // Reset variables
                searchMatches.Clear();
                // A new match list is built when the text differs from the last one or isNewSearch
                // is set; otherwise the call just moves to the next stored match.
                searchIndex.Clear();
                searchEnded = false;
                lastSearchText = searchText;
                searchPosition = 0;

                // Get the datatable for searching
                string p;
                // The search table key is "Dimension.Hierarchy" when a hierarchy is set or the
                // type is Time, and the dimension alone otherwise; Search reads it from
                // DIMENSIONMEMBERS, not from dFLoad's parent-child table.
                if (Helpers.StringInequality.IsNotEqual(Hierarchy, "") ||
                    Helpers.StringEquality.IsEqual(DimensionType, "Time"))
                {
                    p = Helpers.StringConcat.Concatenate(Dimension, ".", Hierarchy);
                }
                else
                {
                    p = Dimension;
                }
                // SearchNodes starts at the first root node, so the tree must hold at least one
                // node when Search is called.
                dFTreeViewFunctions.SearchNodes(searchText, sProperty, this.treeViewHierarchy.Nodes[0], dFGlobals.GetApplicationData("DIMENSIONMEMBERS", p), searchMatches, searchIndex);
                // Let the user know if no matches found
                if (searchMatches.Count == 0)
                {
                    DialogResult result = MessageBox.Show("No matches found!", "zallaNor: Find",
                        MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    // Returns with isNewSearch still set, so the next call searches again even
                    // with the same text.
                    return;
                }

                // Cleared only once matches exist, so later calls with the same text step through
                // the stored list.
                isNewSearch = false;
            }

            // Notify user that there are no more matches
            if (searchEnded)
            {
                // Shown on the call after the last match was selected; the flag is cleared and the
                // position is already 0, so the next call restarts at the first match. With three
                // matches, calls one to three select matches 0, 1 and 2, call four shows this
                // message and call five selects match 0 again.
                DialogResult result = MessageBox.Show("You have reached the end of the search.",
                    "zallaNor: Find", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                // Reset End Search flag
                searchEnded = false;

                return;
            }

            // Select the matches, one by one if there are results
            if (searchPosition >= 0)
            {
                if (searchMatches.Count > 0)
                {
                    TreeNode d = this.searchMatches[this.searchPosition];
                    // The position is advanced before SelectedNode is set because that raises
                    // AfterSelect, which compares the selected node with
                    // searchMatches[searchPosition - 1] and leaves the position alone when they
                    // match.
                    searchPosition++;
                    this.treeViewHierarchy.SelectedNode = d;
                    this.treeViewHierarchy.SelectedNode.EnsureVisible();
                    this.treeViewHierarchy.Select();

                    // end the selection process if there are no more matches
                    if (searchPosition >= searchMatches.Count)
                    {
                        // After the last match the position wraps to 0 and searchEnded makes the
                        // next call report the end.
                        searchPosition = 0;
                        searchEnded = true;
                    }
                }
            }
        }

        // Set the search to be new
        public void setNewSearch(bool isNew)
        {
            // Passing true makes the next Search call rebuild its match list even for the same
            // text.
            isNewSearch = isNew;
        }

        public void SetMemberChecked(string sLabel, string sLeavesOnly)
        {
            // Restores a stored selection: checking the node raises AfterCheck, and that handler,
            // not this method, adds the member to MembersSelected.
            if (dtMembers.Rows.Count != 0)
            {
                // Check appropriate nodes  based on member and leaf setting
                DataRow row = dtMembers.Rows.Find(sLabel);
                // Rows.Find searches dtMembers by its primary key, so sLabel must be a key value;
                // a label not in the table changes nothing.
                if (row != null)
                {
                    // Set the selected member as checked
                    TreeNode treeNode = treeViewHierarchy.Nodes.Find(row["MemberId"].ToString(), true)[0];
                    treeNode.Checked = true;
                    // EnsureVisible expands the ancestors so the restored member is in view.
                    treeNode.EnsureVisible();
                    // Set the leaves only checkbox to the proper value

                    if (OptionLeavesOnly == 1)
                    {
                        // Only "1" and "0" change the checkbox; any other value leaves its current
                        // state.
                        if (Helpers.StringEquality.IsEqual(sLeavesOnly, "1"))
                        {
                            this.chkLeavesOnly.Checked = true;
                        }
                    }
                    if (OptionLeavesOnly == 1)
                    {
                        if (Helpers.StringEquality.IsEqual(sLeavesOnly, "0"))
                        {
                            this.chkLeavesOnly.Checked = false;
                        }
                    }
                }
            }
        }

        // Return the number of members
        public int GetMemberCount()
        {
            // In single select this is at most 1, since the key is the dimension name.
            return MembersSelected.Count;
        }

        // Return the member string
        public string GetMembers()
        {
            // If the dimension has been removed...
            if (!dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo
                .ContainsKey(Dimension))
            {
                // A dimension no longer in the current application's info yields an empty string
                // instead of a lookup failure.
                return "";
            }

            string[] columns;

            // columns holds the comma separated level column names: the AltKeyField without a
            // hierarchy, the hierarchy's own columns otherwise, where an unknown hierarchy also
            // yields an empty string.
            if (Helpers.StringEquality.IsEqual(Hierarchy, ""))
            {
                var text = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication]
                    .dFDimensionInfo[Dimension].AltKeyField;
                columns =
                    text.Split(new char[] { ',' });
            }
            else
            {
                if (!dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo[Dimension]
                    .HierarchyColumns.ContainsKey(Hierarchy))
                {
                    return "";
                }

                string text2 = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication]
                    .dFDimensionInfo[Dimension].HierarchyColumns[Hierarchy];
                columns = text2.Split(new char[] { ',' });
            }

            // Each selected member becomes one self-closing member element, appended with no
            // separator; with no selected members the result is empty.
            var stringBuilder = new System.Text.StringBuilder();

            // If Time Dimension need to get the Datetime value of the member for execution in Cellsets
            if (Helpers.StringEquality.IsEqual(DimensionType, "Time"))
            {
                // Obtain the DataTable with the Datetime values
                DataTable dataTable = dFGlobals.GetApplicationData("DIMENSIONMEMBERS",
                    Helpers.StringConcat.Concatenate(Dimension, ".", Hierarchy));

                // Add the selected members to the Members Tag(TM1 XML STRING) with the Datetime values as (dateValue) attribute's values
                foreach (KeyValuePair<string, dFMember> keyValuePair in MembersSelected)
                {
                    // The date row is found by member label through the table's primary key, and
                    // its DateValue is written as yyyy-MM-dd.
                    var dataRow = dataTable.Rows.Find(keyValuePair.Value.Label);

                    // The OptionLeavesOnly branches differ only in the leaves attribute: none for
                    // 0, "1" for 2 or when enforced, and the checkbox value through IsLeavesOnly
                    // for 1 otherwise.
                    if (OptionLeavesOnly == 0)
                    {
                        // columns[LevelNumber - 1] picks the column for the member's depth: a root
                        // has LevelNumber 1 and uses columns[0], a node two levels below a root
                        // uses columns[2].
                        stringBuilder.Append(string.Concat(
                            new string[] { "<member label=\"[", Dimension, "].[", Hierarchy, "].[",
                                dFGlobals.XMLValue(keyValuePair.Value.Label), "]\" datevalue=\"",
                                string.Format("{0:yyyy-MM-dd}",
                                    dataRow["DateValue"])
                                , "\" dimensiontype=\"", DimensionType, "\" hierarchycolumns=\"",
                                columns[keyValuePair.Value.LevelNumber - 1],
                                "\"/>"
                            }
                        ));
                    }

                    if (OptionLeavesOnly == 1)
                    {
                        if (EnforceLeavesOnly)
                        {
                            stringBuilder.Append(string.Concat(
                                new string[]
                                {
                                    "<member label=\"[",
                                    Dimension,
                                    "].[",
                                    Hierarchy,
                                    "].[",
                                    dFGlobals.XMLValue(
                                        keyValuePair.Value.Label),
                                    "]\" datevalue=\"",
                                    string.Format("{0:yyyy-MM-dd}",
                                        dataRow["DateValue"]),
                                    "\" dimensiontype=\"",
                                    DimensionType,
                                    "\" hierarchycolumns=\"",
                                    columns[keyValuePair.Value.LevelNumber - 1],
                                    "\" leaves=\"1\"/>"
                                }));
                        }

                        else
                        {
                            stringBuilder.Append(string.Concat(
                                new string[]
                                {
                                    "<member label=\"[",
                                    Dimension,
                                    "].[",
                                    Hierarchy,
                                    "].[",
                                    dFGlobals.XMLValue(
                                        keyValuePair.Value.Label),
                                    "]\" datevalue=\"",
                                    string.Format("{0:yyyy-MM-dd}",
                                        dataRow["DateValue"]),
                                    "\" dimensiontype=\"",
                                    DimensionType,
                                    "\" hierarchycolumns=\"",
                                    columns[keyValuePair.Value.LevelNumber - 1],
                                    "\" leaves=\"",
                                    this.IsLeavesOnly(),
                                    "\"/>"
                                }));
                        }
                    }

                    if (OptionLeavesOnly == 2)
                    {
                        // Option 2 always writes leaves="1", matching the AfterCheck rule that
                        // only nodes without children can be checked.
                        stringBuilder.Append(string.Concat(
                            new string[] { "<member label=\"[", Dimension, "].[", Hierarchy, "].[",
                                dFGlobals.XMLValue(keyValuePair.Value.Label), "]\" datevalue=\"",
                                string.Format("{0:yyyy-MM-dd}",
                                    dataRow["DateValue"])
                                , "\" dimensiontype=\"", DimensionType, "\" hierarchycolumns=\"",
                                columns[keyValuePair.Value.LevelNumber - 1],
                                "\" leaves=\"1\"/>"
                            }
                        ));
                    }
                }
            }

            // If Measure or Cube Type dimensions handle as no Datetime values in these cases...
            else
            {
                // Add the selected members to the Members (TM1 XML STRING)
                foreach (KeyValuePair<string, dFMember> keyValuePair2 in MembersSelected)
                {
                    {
                        // Every type other than Time writes the same elements without a datevalue
                        // attribute.
                        if (OptionLeavesOnly == 0)
                        {
                            // For Dimension Region, Hierarchy Geo and a root member North this
                            // gives <member label="[Region].[Geo].[North]" dimensiontype="…"
                            // hierarchycolumns="…"/>, with the label as returned by XMLValue and
                            // the first column name.
                            stringBuilder.Append(string.Concat(
                                new string[] { "<member label=\"[", Dimension, "].[", Hierarchy, "].[",
                                    dFGlobals.XMLValue(
                                        keyValuePair2.Value.Label), "]\" dimensiontype=\"",
                                    DimensionType, "\" hierarchycolumns=\"",
                                    columns[keyValuePair2.Value.LevelNumber - 1], "\"/>"
                                }
                            ));
                        }

                        if (OptionLeavesOnly == 1)
                        {
                            if (EnforceLeavesOnly)
                            {
                                stringBuilder.Append(string.Concat(
                                    new string[]
                                    {
                                        "<member label=\"[",
                                        Dimension,
                                        "].[",
                                        Hierarchy,
                                        "].[",
                                        dFGlobals.XMLValue(
                                            keyValuePair2.Value.Label),
                                        "]\" dimensiontype=\"",
                                        DimensionType,
                                        "\" hierarchycolumns=\"",
                                        columns[keyValuePair2.Value.LevelNumber - 1],
                                        "\" leaves=\"1\"/>"
                                    }));
                            }

                            else
                            {
                                stringBuilder.Append(string.Concat(
                                    new string[]
                                    {
                                        "<member label=\"[",
                                        Dimension,
                                        "].[",
                                        Hierarchy,
                                        "].[",
                                        dFGlobals.XMLValue(
                                            keyValuePair2.Value.Label),
                                        "]\" dimensiontype=\"",
                                        DimensionType,
                                        "\" hierarchycolumns=\"",
                                        columns[keyValuePair2.Value.LevelNumber - 1],
                                        "\" leaves=\"",
                                        this.IsLeavesOnly(),
                                        "\"/>"
                                    }));
                            }
                        }

                        if (OptionLeavesOnly == 2)
                        {
                            stringBuilder.Append(string.Concat(
                                new string[] { "<member label=\"[", Dimension, "].[", Hierarchy, "].[",
                                    dFGlobals.XMLValue(
                                        keyValuePair2.Value.Label), "]\" dimensiontype=\"",
                                    DimensionType, "\" hierarchycolumns=\"",
                                    columns[keyValuePair2.Value.LevelNumber - 1],
                                    "\" leaves=\"1\"/>"
                                }
                            ));
                        }
                    }
                }
            }
            
            // Return the string of selected members
            return stringBuilder.ToString();
        }

        // Resize the tree and the Leaves Only checkbox
        private void dFHierarchyTree_Resize(object sender, EventArgs e)
        {
            // The checkbox exists only under option 1, so every other option gives the tree the
            // whole client area. Under option 1 with a client height of 388 and a checkbox 24
            // high, the tree gets 364 and the checkbox sits at y 364, right-aligned to the tree.
            if (OptionLeavesOnly == 1)
            {
                this.treeViewHierarchy.Size =
                    new Size(ClientSize.Width, ClientSize.Height - this.chkLeavesOnly.Height);
                this.chkLeavesOnly.Location =
                    new Point(this.treeViewHierarchy.Width - this.chkLeavesOnly.Width,
                        ClientSize.Height - this.chkLeavesOnly.Height);
            }
            else
            {
                this.treeViewHierarchy.Size = new Size(ClientSize.Width, ClientSize.Height);
            }
        }

        // When checking a node apply rules for single or multi select (match to check)
        private void MatchCheckedItem(object sender, TreeViewEventArgs e)
        {
            // if the hierarchy is read only flip the checked
            if (isReadOnly)
            {
                // Setting Checked inside this handler raises AfterCheck again, so the handler is
                // detached while the change is undone and then reattached; the leaf rule below
                // uses the same pattern.
                treeViewHierarchy.AfterCheck -= new TreeViewEventHandler(MatchCheckedItem);
                e.Node.Checked = !e.Node.Checked;
                treeViewHierarchy.AfterCheck += new TreeViewEventHandler(MatchCheckedItem);
                return;
            }

            // Each node's Tag holds its member DataRow, read here for Label and Id.
            DataRow dataRow = (DataRow)e.Node.Tag;
            // Under option 2, a node that has children is unchecked again after the message, so
            // only leaves end up selected.
            if (OptionLeavesOnly == 2 && e.Node.Nodes.Count != 0)
            {
                DialogResult result = MessageBox.Show("Error: Your selection must be a leaf.");
                this.treeViewHierarchy.AfterCheck -= new TreeViewEventHandler(this.MatchCheckedItem);
                e.Node.Checked = false;
                this.treeViewHierarchy.AfterCheck += new TreeViewEventHandler(this.MatchCheckedItem);
                return;
            }

            // If this member is checked apply checked rules
            // For Multiselect...
            if (MultiSelect)
            {
                // Are we unchecking the box?...
                if (!e.Node.Checked)
                {
                    // Multi select keys by label, so unchecking removes that label and checking a
                    // label already present keeps the earlier entry.
                    if (MembersSelected.Keys.Contains(dataRow["Label"].ToString()))
                    {
                        bool isRemoved = MembersSelected.Remove(dataRow["Label"].ToString());
                    }
                }

                // Else add the member
                else
                {
                    // Load the selected member
                    dFMember dFMember = new dFMember();
                    dFMember.Dimension = Dimension;
                    dFMember.Label = dataRow["Label"].ToString();
                    dFMember.MemberId = dataRow["Id"].ToString();
                    // LevelNumber is 1-based (a root at Level 0 gets 1); GetMembers uses it to
                    // pick the hierarchy column.
                    dFMember.LevelNumber = e.Node.Level + 1;
                    // A member counts as a leaf when its node has no descendants at any depth.
                    dFMember.isLeafMember = (e.Node.GetNodeCount(true) == 0 ? 1 : 0);
                    dFMember.Hierarchy = Hierarchy;
                    // The HierarchyColumns key is the Hierarchy string exactly as loaded,
                    // including when it is empty.
                    dFMember.HierarchyColumns =
                        dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo[dFMember.Dimension]
                            .HierarchyColumns[dFMember.Hierarchy];

                    // Add the member if it is not in the list.
                    if (!MembersSelected.Keys.Contains(dataRow["Label"].ToString()))
                    {
                        MembersSelected.Add(dFMember.Label, dFMember);
                    }
                }
            }
            
            // For singleselect...
            else
            {
                // Are we unchecking the box?...
                if (!e.Node.Checked)
                {
                    // Single select keys by Dimension, so unchecking any node in this tree clears
                    // the one stored member.
                    if (MembersSelected.Keys.Contains(Dimension))
                    {
                        bool isRemoved = MembersSelected.Remove(Dimension);
                    }
                }

                // Otherwise add the member (if there are any)...
                else
                {
                    // Take out last member before adding this one
                    if (MembersSelected.ContainsKey(Dimension))
                    {
                        // The earlier node is unchecked only when it differs from the node just
                        // checked; that uncheck raises AfterCheck, whose unchecking branch runs
                        // before the Remove below.
                        if (Helpers.StringInequality.IsNotEqual(e.Node.Name.ToString(),
                                MembersSelected[Dimension].MemberId))
                        {
                            treeViewHierarchy.Nodes.Find(MembersSelected[Dimension].MemberId, true)[0]
                                .Checked = false;
                        }

                        bool isRemoved = MembersSelected.Remove(Dimension);
                    }

                    // Load the selected member
                    dFMember dFMember = new dFMember();
                    dFMember.Dimension = Dimension;
                    dFMember.Label = dataRow["Label"].ToString();
                    dFMember.MemberId = dataRow["Id"].ToString();
                    dFMember.LevelNumber = e.Node.Level + 1;
                    dFMember.isLeafMember = (e.Node.GetNodeCount(true) == 0 ? 1 : 0);
                    dFMember.Hierarchy = Hierarchy;
                    dFMember.HierarchyColumns =
                        dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo[dFMember.Dimension]
                            .HierarchyColumns[dFMember.Hierarchy];

                    // Add the member if it is not in the list
                    if (!MembersSelected.Keys.Contains(Dimension))
                    {
                        MembersSelected.Add(Dimension, dFMember);
                    }
                }
            }

            // Update the member control
            this.dimensionSelect?.UpdateMemberCount(Dimension);

        }

        // Reset the search position when another node is selected
        private void dFHierarchyTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Code needed to set the search back to the beginning if a new location in the tree is selected.
            if (!isNewSearch)
            {
                // if they hit the end of the search and has selected a node, or 
                // this is not the current search location -- begin new search.
                if ((searchEnded && searchPosition == 0) ||
                    (searchPosition != 0 && this.treeViewHierarchy.SelectedNode !=
                        this.searchMatches[this.searchPosition - 1]))
                {
                    // The position restarts when the search had wrapped or when the selected node
                    // is not the match Search selected last; Search's own selections pass this
                    // check because it advances the position before selecting.
                    searchPosition = 0;
                    searchEnded = false;

                    // try to start searching before the selected node
                    TreeNode selectedNode =
                        dFTreeViewFunctions.FindNextNode(treeViewHierarchy.SelectedNode,
                            searchIndex);
                    // FindNextNode is given the selected node and searchIndex, and the returned
                    // node's name is then read from searchIndex; a stored 0 is skipped, other
                    // values minus one become the position, e.g. 3 makes searchMatches[2] the next
                    // match.
                    if (selectedNode != null && searchIndex[selectedNode.Name] != 0)
                    {
                        this.searchPosition =
                            this.searchIndex[selectedNode.Name] - 1;
                    }
                    else
                    {
                        // Otherwise -- begin search from the top node
                        selectedNode =
                            dFTreeViewFunctions.FindNextNode(this.treeViewHierarchy.Nodes[0],
                                searchIndex);
                        // Falls back to the first root; if that gives no usable entry the position
                        // stays 0 and the next Search call starts at the first match.
                        if (selectedNode != null && searchIndex[selectedNode.Name] != 0)
                        {
                            searchPosition =
                                this.searchIndex[selectedNode.Name] - 1;
                        }
                    }
                }
            }
        }

        // Clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Releases designer-created components; child controls such as the tree and the
                // checkbox are disposed by the base call.
                if (components != null) components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.treeViewHierarchy = new CustomTreeView();
            this.SuspendLayout();
            // 
            // treeViewHierarchy
            // 
            this.treeViewHierarchy.AllowDrop = true;
            this.treeViewHierarchy.HideSelection = false;
            this.treeViewHierarchy.Location = new System.Drawing.Point(0, 0);
            this.treeViewHierarchy.Name = "treeViewHierarchy";
            this.treeViewHierarchy.Size = new System.Drawing.Size(270, 387);
            this.treeViewHierarchy.TabIndex = 0;
            this.treeViewHierarchy.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.MatchCheckedItem);
            this.treeViewHierarchy.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.dFHierarchyTree_AfterSelect);
            //
            // this
            //
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = System.Drawing.Color.Transparent;
            Controls.Add(this.treeViewHierarchy);
            Name = "dFHierarchyTree";
            Size = new System.Drawing.Size(271, 388);
            this.Resize += new System.EventHandler(this.dFHierarchyTree_Resize);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
