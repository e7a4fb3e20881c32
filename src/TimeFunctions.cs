/*
 * Builds a catalogue of date-mask formats for five time levels, plus Windows Forms tree views of
 * dimension members that can be built and searched. GetMasks returns a fresh dictionary on every
 * call, keyed by each mask's own TimeMask text. PopulateTreeView turns DataRows into TreeNodes by
 * recursion on ParentLabel and gives each node a detached member-select row as its Tag.
 * SearchNodes then collects matching nodes into a list and a name-to-position dictionary, and
 * FindNextNode uses that dictionary to step to the next match in depth-first order. The two
 * DataTable helpers shape the data these methods read from dFGlobals.
 */
using System.Linq;
using System.Windows.Forms;

namespace pelroNix
{
    public static class dFTimeMasks
    {
        /// <summary>
        /// Index groups the masks by level, 0 for Year through 4 for Day. Label is a sample
        /// rendering of the mask. Each of the five levels has exactly one entry with bDefaultMask
        /// set: {YYYY}, Qtr {Q}.{YYYY}, {MMM}.{YYYY}, No Weeks and No Days.
        /// </summary>
        public static System.Collections.Generic.Dictionary<string, dFTimeMask> GetMasks()
        {
            System.Collections.Generic.Dictionary<string, dFTimeMask> currentYearMasks = new System.Collections.Generic.Dictionary<string, dFTimeMask>
            {
                { "{YYYY}", new dFTimeMask(0, "Year", "{YYYY}", "2019", bDefaultMask: true) },
                { "{YYYY}.Total", new dFTimeMask(0, "Year", "{YYYY}.Total", "2019.Total", bDefaultMask: false) },
                { "CY-{YYYY}", new dFTimeMask(0, "Year", "CY-{YYYY}", "CY-2019", bDefaultMask: false) },
                { "FY-{YYYY}", new dFTimeMask(0, "Year", "FY-{YYYY}", "FY-2019", bDefaultMask: false) }
            };
            // Dictionary.Add throws ArgumentException on a key that is already present, so every
            // mask string added here must be distinct from all earlier ones.
            currentYearMasks.Add("{YYYY}.Q{Q}", new dFTimeMask(1, "Quarter", "{YYYY}.Q{Q}", "2019.Q1", bDefaultMask: false));
            currentYearMasks.Add("{YYYY}.Qtr{Q}", new dFTimeMask(1, "Quarter", "{YYYY}.Qtr{Q}", "2019.Qtr1", bDefaultMask: false));
            currentYearMasks.Add("{YYYY}-Q{Q}", new dFTimeMask(1, "Quarter", "{YYYY}-Q{Q}", "2019-Q1", bDefaultMask: false));
            currentYearMasks.Add("{YYYY}-Qtr{Q}", new dFTimeMask(1, "Quarter", "{YYYY}-Qtr{Q}", "2019-Qtr1", bDefaultMask: false));
            // "No Quarters" has no placeholders and an empty label, so it renders nothing. The
            // same holds for "No Weeks" and "No Days".
            currentYearMasks.Add("No Quarters", new dFTimeMask(1, "Quarter", "No Quarters", "", bDefaultMask: false));
            currentYearMasks.Add("Q{Q}.{YYYY}", new dFTimeMask(1, "Quarter", "Q{Q}.{YYYY}", "Q1.2019", bDefaultMask: false));
            currentYearMasks.Add("Q{Q}-{YYYY}", new dFTimeMask(1, "Quarter", "Q{Q}-{YYYY}", "Q1-2019", bDefaultMask: false));
            currentYearMasks.Add("Qtr {Q}.{YYYY}", new dFTimeMask(1, "Quarter", "Qtr {Q}.{YYYY}", "Qtr 1.2019", bDefaultMask: true));
            currentYearMasks.Add("Qtr {Q}-{YYYY}", new dFTimeMask(1, "Quarter", "Qtr {Q}-{YYYY}", "Qtr 1-2019", bDefaultMask: false));
            currentYearMasks.Add("Qtr{Q}.{YYYY}", new dFTimeMask(1, "Quarter", "Qtr{Q}.{YYYY}", "Qtr1.2019", bDefaultMask: false));
            currentYearMasks.Add("Qtr{Q}-{YYYY}", new dFTimeMask(1, "Quarter", "Qtr{Q}-{YYYY}", "Qtr1-2019", bDefaultMask: false));
            currentYearMasks.Add("{MMM}.{YYYY}", new dFTimeMask(2, "Month", "{MMM}.{YYYY}", "Mar.2019", bDefaultMask: true));
            currentYearMasks.Add("{MMM}-{YYYY}", new dFTimeMask(2, "Month", "{MMM}-{YYYY}", "Mar-2019", bDefaultMask: false));
            currentYearMasks.Add("{MMMM}.{YYYY}", new dFTimeMask(2, "Month", "{MMMM}.{YYYY}", "March.2019", bDefaultMask: false));
            currentYearMasks.Add("{MMMM}-{YYYY}", new dFTimeMask(2, "Month", "{MMMM}-{YYYY}", "March-2019", bDefaultMask: false));
            currentYearMasks.Add("{YYYY}.{MM}", new dFTimeMask(2, "Month", "{YYYY}.{MM}", "2019.03", bDefaultMask: false));
            currentYearMasks.Add("{YYYY}.{MMM}", new dFTimeMask(2, "Month", "{YYYY}.{MMM}", "2019.Mar", bDefaultMask: false));
            currentYearMasks.Add("{YYYY}.{MMMM}", new dFTimeMask(2, "Month", "{YYYY}.{MMMM}", "2019.March", bDefaultMask: false));
            // The labels show the difference between {P}, which renders unpadded as "P1", and
            // {PP}, which renders zero-padded to two digits as "P01".
            currentYearMasks.Add("{YYYY}.P{P}", new dFTimeMask(2, "Month", "{YYYY}.P{P}", "2019.P1", bDefaultMask: false));
            currentYearMasks.Add("{YYYY}.P{PP}", new dFTimeMask(2, "Month", "{YYYY}.P{PP}", "2019.P01", bDefaultMask: false));
            currentYearMasks.Add("{YYYY}-{MM}", new dFTimeMask(2, "Month", "{YYYY}-{MM}", "2019-03", bDefaultMask: false));
            currentYearMasks.Add("{YYYY}-{MMM}", new dFTimeMask(2, "Month", "{YYYY}-{MMM}", "2019-Mar", bDefaultMask: false));
            currentYearMasks.Add("{YYYY}-{MMMM}", new dFTimeMask(2, "Month", "{YYYY}-{MMMM}", "2019-March", bDefaultMask: false));
            currentYearMasks.Add("{YYYY}-P{P}", new dFTimeMask(2, "Month", "{YYYY}-P{P}", "2019-P1", bDefaultMask: false));
            currentYearMasks.Add("{YYYY}-P{PP}", new dFTimeMask(2, "Month", "{YYYY}-P{PP}", "2019-P01", bDefaultMask: false));
            currentYearMasks.Add("No Weeks", new dFTimeMask(3, "Week", "No Weeks", "", bDefaultMask: true));
            currentYearMasks.Add("WK {YYYY}.{MM}.{DD}", new dFTimeMask(3, "Week", "WK {YYYY}.{MM}.{DD}", "WK 2019.03.31", bDefaultMask: false));
            currentYearMasks.Add("{MM}.{DD}.{YYYY}", new dFTimeMask(4, "Day", "{MM}.{DD}.{YYYY}", "03.31.2019", bDefaultMask: false));
            currentYearMasks.Add("{MM}-{DD}-{YYYY}", new dFTimeMask(4, "Day", "{MM}-{DD}-{YYYY}", "03-31-2019", bDefaultMask: false));
            currentYearMasks.Add("{MMM}.{DD}.{YYYY}", new dFTimeMask(4, "Day", "{MMM}.{DD}.{YYYY}", "Mar.31.2019", bDefaultMask: false));
            currentYearMasks.Add("{MMM}-{DD}-{YYYY}", new dFTimeMask(4, "Day", "{MMM}-{DD}-{YYYY}", "Mar-31-2019", bDefaultMask: false));
            currentYearMasks.Add("{YYYY}.{MM}.{DD}", new dFTimeMask(4, "Day", "{YYYY}.{MM}.{DD}", "2019.03.31", bDefaultMask: false));
            currentYearMasks.Add("{YYYY}.{MMM}.{DD}", new dFTimeMask(4, "Day", "{YYYY}.{MMM}.{DD}", "2019.Mar.31", bDefaultMask: false));
            currentYearMasks.Add("{YYYY}-{MM}-{DD}", new dFTimeMask(4, "Day", "{YYYY}-{MM}-{DD}", "2019-03-31", bDefaultMask: false));
            currentYearMasks.Add("{YYYY}-{MMM}-{DD}", new dFTimeMask(4, "Day", "{YYYY}-{MMM}-{DD}", "2019-Mar-31", bDefaultMask: false));
            currentYearMasks.Add("No Days", new dFTimeMask(4, "Day", "No Days", "", bDefaultMask: true));
            return currentYearMasks;
        }
    }
    /// <summary>
    /// Plain record for one mask. Its values are copied straight from the constructor arguments.
    /// </summary>
    public class dFTimeMask
    {
        /// <summary>
        /// Level number shared by all masks of the same level, as used in GetMasks.
        /// </summary>
        public int Index = 0;
        public bool DefaultMask;
        public string LevelName = "";
        public string TimeMask = "";
        public string Label = "";

        public dFTimeMask(int nIndex, string sLevelName, string sTimeMask, string sLabel, bool bDefaultMask)
        {
            Index = nIndex;
            LevelName = sLevelName;
            TimeMask = sTimeMask;
            Label = sLabel;
            DefaultMask = bDefaultMask;
        }
    }
    public class dFTimeLevel
    {
        public int Level = 1;
        public string LevelName = "";
        public string Format = "";
        public dFTimeLevel(string sLevel, string sLevelName, string sFormat)
        {
            // Convert.ToInt32 throws FormatException for text that is not a number and
            // OverflowException for values outside the int range. A null string gives 0.
            Level = System.Convert.ToInt32(value: sLevel);
            LevelName = sLevelName;
            Format = sFormat;
        }
    }
    public static class dFTreeViewFunctions
    {
        /// <summary>
        /// oRows holds the rows for one tree level. Children are the rows in oTreeDT whose
        /// ParentLabel equals the row's Label, taken in ascending SortOrder. oMemberSelect must
        /// have Id and Label columns.
        /// </summary>
        public static TreeNode[] PopulateTreeView(System.Data.DataTable oTreeDT, string sHierarchy, System.Data.DataRow[] oRows, System.Data.DataTable oMemberSelect, string sNodeNameField)
        {
            System.Collections.Generic.List<TreeNode> nodes = new System.Collections.Generic.List<TreeNode>();
            System.Data.DataRow oNodeTag;

            foreach (System.Data.DataRow row in oRows)
            {
                TreeNode n = new TreeNode();

                // NewRow only creates a row with the table's schema. The row is never added to
                // oMemberSelect; it just travels with the node as its Tag.
                oNodeTag = oMemberSelect.NewRow();
                oNodeTag["Id"] = row["MemberId"];
                oNodeTag["Label"] = row["Label"];

                // The node Name comes from the caller's chosen column. SearchNodes and
                // FindNextNode use it as a dictionary key, so duplicate names matter there.
                n.Name = row[sNodeNameField].ToString();
                n.Text = row["Label"].ToString() + " - " + row["Description"].ToString();
                n.Tag = oNodeTag;

                // An empty hierarchy name produces a flat list, with no child lookup at all.
                if (sHierarchy != "")
                {
                    // Single quotes are doubled to escape them inside the Select filter literal.
                    // For example, O'Neil becomes [ParentLabel]='O''Neil'.
                    System.Data.DataRow[] children = oTreeDT.Select("[ParentLabel]='" + row["Label"].ToString().Replace("'", "''") + "'", "SortOrder ASC");
                    if (children.Length > 0)
                    {
                        TreeNode[] childNodes = PopulateTreeView(oTreeDT, sHierarchy, children, oMemberSelect, sNodeNameField);
                        // A row whose child rows yield no nodes is dropped altogether, not added
                        // as a leaf.
                        if (childNodes.Length == 0)
                        {
                            continue;
                        }
                        n.Nodes.AddRange(childNodes);
                    }
                }

                nodes.Add(n);
            }

            return nodes.ToArray();
        }
        /// <summary>
        /// The method visits StartNode and each following sibling through NextNode, recursing into
        /// the first child of each one. This is a pre-order walk that appends matches in visiting
        /// order. Both collections are filled by the caller's references and are never cleared
        /// here.
        /// </summary>
        public static void SearchNodes(string SearchText, string sProperty, TreeNode StartNode, System.Data.DataTable oMembers, System.Collections.Generic.List<TreeNode> oCurrentSearchMatches, System.Collections.Generic.Dictionary<string, int> oCurrentSearchKeys)
        {
            while (StartNode != null)
            {
                string sName;
                System.Data.DataRow oNodeTag;
                // With a member table, the Tag must be a DataRow with a Label column. Rows.Find
                // needs oMembers to have a primary key, such as the one FilterMeasures sets on
                // Label. Without a matching row, the node text is searched instead.
                if (oMembers != null)
                {
                    oNodeTag = (System.Data.DataRow)StartNode.Tag;
                    System.Data.DataRow aDr = oMembers.Rows.Find(oNodeTag["Label"].ToString());
                    if (aDr != null)
                    {
                        sName = aDr[sProperty].ToString();
                    }
                    else
                    {
                        sName = StartNode.Text;
                    }
                }
                else
                {
                    sName = StartNode.Text;
                }

                string strToCheck;

                // A leading asterisk alone means a suffix match. For example, "*cost" matches
                // "Total Cost", since both sides are lowercased before comparing.
                if (SearchText.StartsWith("*") && !SearchText.EndsWith("*"))
                {
                    strToCheck = SearchText.Remove(0, 1);
                    if (sName.ToLower().EndsWith(strToCheck.ToLower()))
                    {
                        // The value stored is the match's position in order: 0, 1, 2 and so on.
                        // Dictionary.Add throws if two matching nodes share a Name.
                        oCurrentSearchKeys.Add(StartNode.Name, oCurrentSearchKeys.Count);
                        oCurrentSearchMatches.Add(StartNode);
                    }
                    if (StartNode.Nodes.Count > 0)
                    {
                        SearchNodes(SearchText, sProperty, StartNode.Nodes[0], oMembers, oCurrentSearchMatches, oCurrentSearchKeys);
                    }
                    StartNode = StartNode.NextNode;
                    continue;
                }
                // A trailing asterisk alone means a prefix match. For example, "tot*" matches
                // "Total Cost".
                if (SearchText.EndsWith("*") && !SearchText.StartsWith("*"))
                {
                    strToCheck = SearchText.Remove(SearchText.Length - 1, 1);
                    if (sName.ToLower().StartsWith(strToCheck.ToLower()))
                    {
                        oCurrentSearchKeys.Add(StartNode.Name, oCurrentSearchKeys.Count);
                        oCurrentSearchMatches.Add(StartNode);
                    }
                    if (StartNode.Nodes.Count > 0)
                    {
                        SearchNodes(SearchText, sProperty, StartNode.Nodes[0], oMembers, oCurrentSearchMatches, oCurrentSearchKeys);
                    }
                    StartNode = StartNode.NextNode;
                    continue;
                }
                else
                {
                    // Without stars, or with stars at both ends, the search is a substring match.
                    // "*ab*" is stripped to "ab", while a lone "*" is stripped to an empty string,
                    // which Contains matches in every node.
                    strToCheck = SearchText;
                    if (SearchText.StartsWith("*") && SearchText.EndsWith("*"))
                    {
                        strToCheck = SearchText.Remove(0, 1);
                        if (strToCheck.Length > 0)
                        {
                            strToCheck = strToCheck.Remove(strToCheck.Length - 1, 1);
                        }
                    }
                    if (sName.ToLower().Contains(strToCheck.ToLower()))
                    {
                        oCurrentSearchKeys.Add(StartNode.Name, oCurrentSearchKeys.Count);
                        oCurrentSearchMatches.Add(StartNode);
                    }
                    if (StartNode.Nodes.Count > 0)
                    {
                        SearchNodes(SearchText, sProperty, StartNode.Nodes[0], oMembers, oCurrentSearchMatches, oCurrentSearchKeys);
                    }
                    StartNode = StartNode.NextNode;
                }
            }
        }
        /// <summary>
        /// The walk starts by moving away from StartNode, so StartNode itself is never returned. It
        /// returns the first later node in pre-order whose Name is among the search keys, or null
        /// when the walk reaches the end without finding one, with no wrap-around to the top.
        /// </summary>
        public static TreeNode FindNextNode(TreeNode StartNode, System.Collections.Generic.Dictionary<string, int> oCurrentSearchKeys)
        {
            TreeNode returnNode = StartNode;
            while (returnNode != null)
            {
                // The order is first child, then next sibling, then the parent's next sibling. The
                // final branch climbs further ancestors for deeper nesting.
                if (returnNode.Nodes.Count > 0)
                {
                    returnNode = returnNode.Nodes[0];
                }
                else if (returnNode.NextNode != null)
                {
                    returnNode = returnNode.NextNode;
                }
                else if (returnNode?.Parent?.NextNode != null)
                {
                    returnNode = returnNode.Parent.NextNode;
                }
                else
                {
                    TreeNode t = returnNode;
                    returnNode = null;
                    // Climbing stops at a root-level node. If no ancestor has a next sibling,
                    // returnNode stays null and the outer loop ends.
                    while (t.Level != 0)
                    {
                        t = t.Parent;
                        if (t.NextNode != null)
                        {
                            returnNode = t.NextNode;
                            break;
                        }
                    }
                }
                if (returnNode != null)
                {
                    if (oCurrentSearchKeys.ContainsKey(returnNode.Name))
                    {
                        return returnNode;
                    }
                }
            }
            returnNode = null;
            return returnNode;
        }
        /// <summary>
        /// The result is projected to exactly the six columns that PopulateTreeView and its callers
        /// read. ToTable throws if any of them, including the hierarchy's parent column, is missing
        /// from the data.
        /// </summary>
        public static System.Data.DataTable GetDimensionHierarchyMembers(string sObjectLabel, string sDimension, string sHierarchy)
        {
            System.Data.DataView dv = new System.Data.DataView(dFGlobals.GetApplicationData("DIMENSIONMEMBERS", sObjectLabel));
            // Passing false keeps duplicate rows rather than collapsing them to distinct values.
            System.Data.DataTable ret = dv.ToTable(
                                                false,
                                                "MemberId",
                                                "Label",
                                                "Description",
                                                "HL_" + sHierarchy + "_Parent",
                                                "SortOrder",
                                                "isLeafMember"
                                                );
            // The hierarchy-specific parent column is renamed so the tree code can use a single
            // filter. For example, sHierarchy "Main" turns HL_Main_Parent into ParentLabel.
            ret.Columns["HL_" + sHierarchy + "_Parent"].ColumnName = "ParentLabel";
            return ret;
        }
        /// <summary>
        /// The method keeps the current application's member rows for the dimension whose Model is
        /// sModel or "{ALL}". String.Equals here is ordinal and case-sensitive.
        /// </summary>
        public static System.Data.DataTable FilterMeasures(string sModel, string sDimension)
        {
            // CopyToDataTable throws InvalidOperationException when no rows match, so an empty
            // selection fails rather than returning an empty table.
            System.Data.DataTable ret = System.Data.DataTableExtensions.CopyToDataTable(
                                            from c in dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimMembers[sDimension].Rows.Cast<System.Data.DataRow>()
                                            where c["Model"].ToString().Equals(sModel) || c["Model"].ToString().Equals("{ALL}")
                                            select c
                                            );
            // The key on Label is what Rows.Find in SearchNodes looks up. Setting it throws if two
            // kept rows share a Label.
            ret.PrimaryKey = new System.Data.DataColumn[1] { ret.Columns["Label"] };
            return ret;
        }
    }
}
