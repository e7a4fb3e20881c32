/*
 * Shows a list of dimensions on the left and, for the selected one, a dFHierarchyTree of members
 * for the chosen hierarchy on a hidden-header tab, so the user can check members per dimension.
 * dFLoad must run first: it fills the dimension tree, and selecting its first node builds the
 * first tab through AfterSelect. Tabs are keyed by a Tag of "dimension.hierarchy", and their trees
 * are also listed per dimension in DimensionHierarchyTrees. UpdateMemberCount sums those trees
 * into DimensionSelectCount and the node captions. GetRequestMemberFilters and
 * GetRequestPropertyFilters turn the selections and the per-dimension conditions into XML
 * fragments, and the two loadDimSelections overloads and loadDimFilters restore them from XML.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Xml;

namespace pelroNix
{
    public class dFDimensionSelect : UserControl
    {
        /// <summary>
        /// When true, every hierarchy opened for a dimension keeps its own tab; when false, opening
        /// a hierarchy removes that dimension's tabs for other hierarchies.
        /// </summary>
        public Boolean MultiSelect;
        /// <summary>
        /// Passed unchanged to every dFHierarchyTree.dFLoad this control makes.
        /// </summary>
        Boolean bEnforceLeavesOnly;
        /// <summary>
        /// Stays -1 until dFLoad sets it; loadDimSelections also uses it, as text, when a member
        /// element has no "leaves" attribute.
        /// </summary>
        public int OptionLeavesOnly = -1;
        /// <summary>
        /// Null when dFLoad was called with filtering off; otherwise holds one entry per listed
        /// dimension. GetRequestPropertyFilters, loadDimFilters and btnFilter_Click index it
        /// without a null check.
        /// </summary>
        Dictionary<string, FilterState> dictionaryfilter;
        ToolTip tooltipMemberFilter;
        /// <summary>
        /// Per dimension: the total of checked members across all of its trees, or 1 while a
        /// property selection is set; 0 means nothing is chosen.
        /// </summary>
        public Dictionary<string, int> DimensionSelectCount = new Dictionary<string, int>();
        /// <summary>
        /// Every tree made for a dimension, one per opened hierarchy; UpdateMemberCount sums over
        /// the whole list.
        /// </summary>
        public Dictionary<string, List<dFHierarchyTree>> DimensionHierarchyTrees = new Dictionary<string, List<dFHierarchyTree>>();
        /// <summary>
        /// Written by GetRequestMemberFilters: "" when no Time tree has members, the hierarchy name
        /// when exactly one has, and "{ERROR}" when two or more have.
        /// </summary>
        public String TimeHierarchy = "";
        internal String ModelName = "";
        /// <summary>
        /// Last hierarchy used per dimension; AfterSelect reads it to preselect the hierarchy combo
        /// when the dimension is chosen again.
        /// </summary>
        Dictionary<string, string> dictDefaultHierarchy = new Dictionary<string, string>();
        /// <summary>
        /// Per dimension, "" means members come from the trees; any other value is a property
        /// selection that replaces the tree members in the request and counts as one selection.
        /// </summary>
        Dictionary<string, string> dictDefaultProperty = new Dictionary<string, string>();

        private IContainer components;
        private Label lblHierarchy;
        private ComboBox cboProperty;
        private Button btnFind;
        private TextBox txtFind;
        private ComboBox cboHierarchy;
        private TabControl tabHierarchy;
        private ImageList ImageListDictionaryTree;
        private TreeView treeViewDimensions;
        private Button btnFilter;

        /// <summary>
        /// How the member trees offer a dimension; the value is the OptionLeavesOnly passed to
        /// dFLoad: Hierarchy allows any level, Members offers a Leaves Only choice, Metadata
        /// allows leaves only.
        /// </summary>
        public enum DisplayData
        {
            Hierarchy = 0,
            Members = 1,
            Metadata = 2
        }

        /// <summary>
        /// XmlFilter holds the condition builder's XML and DisplayFilter its readable text; an
        /// empty DisplayFilter means the dimension has no filter.
        /// </summary>
        private class FilterState
        {
            public String XmlFilter = "";
            public String DisplayFilter = "";
        }

        public dFDimensionSelect()
        {
            InitializeComponent();

            // Made here rather than in InitializeComponent, so it is not added to components.
            tooltipMemberFilter = new ToolTip();
        }

        public Button GetSearchButton()
        {
            return btnFind;
        }

        /// <summary>
        /// Resets the trees, tabs, counts and property selections, then adds a root node for each
        /// row of oDT except "&lt;Add Dimension&gt;". TimeDataView and Measure rows are skipped
        /// unless bInclude_TDV_MEA is set. Each node's Tag keeps the DimensionType, which
        /// AfterSelect reads. A dimension name that appears twice in oDT throws at the first
        /// Dictionary.Add.
        /// </summary>
        public void dFLoad(string sModel, DataTable oDT, Boolean bMultiSelect, int iOptionLeavesOnly, Boolean bEnforceLeavesOnly, Boolean bInclude_TDV_MEA, Boolean bEnableFiltering)
        {
            ModelName = sModel;

            MultiSelect = bMultiSelect;
            OptionLeavesOnly = iOptionLeavesOnly;
            this.bEnforceLeavesOnly = bEnforceLeavesOnly;
            btnFilter.Visible = bEnableFiltering;
            tooltipMemberFilter.SetToolTip(btnFilter, "");

            if (bEnableFiltering)
            {
                dictionaryfilter = new Dictionary<string, FilterState>();
            }
            else
            {
                dictionaryfilter = null;
            }

            // Image 0 is the blank state image for unselected nodes and image 1 the arrow for the
            // selected node; BeforeSelect and AfterSelect switch between these indexes.
            ImageListDictionaryTree.ImageSize = new Size(16, 16);
            ImageListDictionaryTree.Images.Add("NoImage", new Bitmap(1, 1));
            ImageListDictionaryTree.Images.Add("ArrowRight", Properties.Resources.ArrowRight);

            // dictDefaultHierarchy is not cleared here, so a hierarchy picked in an earlier load
            // still preselects the combo.
            treeViewDimensions.Nodes.Clear();
            tabHierarchy.TabPages.Clear();

            DimensionSelectCount.Clear();
            DimensionHierarchyTrees.Clear();

            dictDefaultProperty.Clear();

            foreach (DataRow oDR in oDT.Rows)
            {
                string sDim = oDR["Dimension"].ToString();

                if ((oDR["DimensionType"].ToString().Equals("TimeDataView") || oDR["DimensionType"].ToString().Equals("Measure")) && (!bInclude_TDV_MEA))
                {
                    continue;
                }

                if (!sDim.Equals("<Add Dimension>"))
                {
                    TreeNode oTN = new TreeNode
                    {
                        Text = sDim,
                        Name = sDim,
                        Tag = oDR["DimensionType"].ToString()
                    };

                    treeViewDimensions.Nodes.Add(oTN);

                    // Starts each node with the blank state image.
                    treeViewDimensions.Nodes[treeViewDimensions.Nodes.Count - 1].StateImageIndex = 0;

                    DimensionSelectCount.Add(sDim, 0);
                    dictDefaultProperty.Add(sDim, "");

                    if (bEnableFiltering)
                    {
                        dictionaryfilter.Add(sDim, new FilterState());
                    }
                }
            }

            if (treeViewDimensions.Nodes.Count > 0)
            {
                // Selecting the first node raises AfterSelect, which fills the hierarchy combo and
                // builds the first member tab.
                treeViewDimensions.SelectedNode = treeViewDimensions.Nodes[0];
            }

            // The dimension tree spans the height with equal top and bottom margins: for a client
            // height of 448 and a Top of 4 it gets 448 - 8 - 3 = 437. The tab control starts 3
            // pixels left of the property combo and reaches the right edge.
            treeViewDimensions.Height = this.ClientSize.Height - (treeViewDimensions.Top * 2) - 3;
            tabHierarchy.Height = this.ClientSize.Height - tabHierarchy.Top - treeViewDimensions.Top;
            tabHierarchy.Left = cboProperty.Left - 3;
            tabHierarchy.Width = this.ClientSize.Width - tabHierarchy.Left;
        }

        /// <summary>
        /// Scales the find button by the DPI factor given; nothing else is scaled here.
        /// </summary>
        public void dFShown(float DPIScale)
        {
            Helpers.ControlScaler.ScaleControl(btnFind, DPIScale);
        }

        /// <summary>
        /// Nodes.Find searches all levels, and taking item [0] requires the dimension to be listed.
        /// Without a property selection, the method also requires a list in DimensionHierarchyTrees
        /// for that dimension; otherwise the lookup throws KeyNotFoundException. For example, trees
        /// with 3 and 2 checked members give a count of 5 and the caption "Product (5)". A count of
        /// 0 shows the bare name.
        /// </summary>
        public void UpdateMemberCount(string sDimension)
        {
            TreeNode oTN = treeViewDimensions.Nodes.Find(sDimension, true)[0];

            if (dictDefaultProperty[sDimension].Equals(""))
            {
                List<dFHierarchyTree> ohierarchytrees = DimensionHierarchyTrees[sDimension];

                DimensionSelectCount[oTN.Name] = 0;

                foreach (dFHierarchyTree oHierarchyTree in ohierarchytrees)
                {
                    DimensionSelectCount[oTN.Name] += oHierarchyTree.GetMemberCount();
                }
            }
            else
            {
                DimensionSelectCount[oTN.Name] = 1;
            }

            oTN.Text = (DimensionSelectCount[oTN.Name] == 0) ? oTN.Name : String.Format("{0} ({1})", oTN.Name, DimensionSelectCount[oTN.Name]);

            // The filter button is enabled only when it is shown and the dimension has something
            // chosen.
            btnFilter.Enabled = btnFilter.Visible && (DimensionSelectCount[oTN.Name] != 0);
        }

        public String GetRequestMemberFilters()
        {
            StringBuilder sb = new StringBuilder();

            TabControl.TabPageCollection tabCollection = tabHierarchy.TabPages;

            string sMember;

            TimeHierarchy = "";

            foreach (TabPage tabPage in tabCollection)
            {
                // Each tab holds its tree as its first control.
                dFHierarchyTree oTree = (dFHierarchyTree)tabPage.Controls[0];

                if (dictDefaultProperty[oTree.Dimension].Equals(""))
                {
                    sMember = oTree.GetMembers();
                    sb.Append(sMember);

                    if (oTree.DimensionType.Equals("Time"))
                    {
                        if (!sMember.Equals(""))
                        {
                            if (TimeHierarchy.Equals(""))
                            {
                                TimeHierarchy = oTree.Hierarchy;
                            }
                            else
                            {
                                // Members in two Time hierarchies cannot be reduced to one
                                // hierarchy, so the marker value records that.
                                TimeHierarchy = "{ERROR}";
                            }
                        }
                    }
                }
            }


            foreach (KeyValuePair<string, string> oDimensionDefaultProperty in dictDefaultProperty)
            {
                if (!oDimensionDefaultProperty.Value.Equals(""))
                {
                    // The empty middle bracket fills the hierarchy slot, so the label keeps the
                    // three-bracket form that loadDimSelections splits. The dimension type comes
                    // from the current application's dimension info, which must hold this
                    // dimension.
                    sb.Append("<member label=\"@Property:[" + oDimensionDefaultProperty.Key + "].[].[" + oDimensionDefaultProperty.Value + "]\" dimensiontype=\"" + dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo[oDimensionDefaultProperty.Key].Type + "\" hierarchycolumns=\"\"/>");
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Each dimension whose DisplayFilter is non-empty gives a &lt;filter&gt; element holding
        /// the URL-encoded readable expression followed by the raw XmlFilter. The whole is wrapped
        /// in &lt;filters&gt; only when at least one element was written, so no filters yields "".
        /// Requires filtering to have been enabled in dFLoad, because dictionaryfilter is otherwise
        /// null.
        /// </summary>
        public String GetRequestPropertyFilters()
        {
            StringBuilder sb = new StringBuilder();

            foreach (KeyValuePair<string, FilterState> oFilter in dictionaryfilter)
            {
                if (!oFilter.Value.DisplayFilter.Equals(""))
                {
                    sb.AppendFormat("<filter dimension=\"{0}\">", oFilter.Key);
                    sb.AppendFormat("<propertyfilterexpression>{0}</propertyfilterexpression>", WebUtility.UrlEncode(oFilter.Value.DisplayFilter));
                    sb.Append(oFilter.Value.XmlFilter);
                    sb.Append("</filter>");
                }
            }

            if (sb.Length > 0)
            {
                sb.Insert(0, "<filters>");
                sb.Append("</filters>");
            }

            return sb.ToString();
        }

        /// <summary>
        /// True only when every listed dimension has a nonzero count, and also true when no
        /// dimensions are listed. It reads the stored counts, which change only through
        /// UpdateMemberCount.
        /// </summary>
        public Boolean AllDimsRepresented()
        {
            foreach (KeyValuePair<string, int> oKeyValuePair in DimensionSelectCount)
            {
                if (oKeyValuePair.Value == 0)
                {
                    return false;
                }
            }

            return true;
        }

        public void loadDimSelections(string sXML)
        {
            if (sXML != "")
            {
                // The lazy group matches each bracketed part separately; every match still
                // includes its brackets, which the Substring calls strip.
                Regex rgAttributes = new Regex(@"\[(.*?)\]");

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(sXML);

                foreach (XmlNode oXMLNode in xmlDoc.SelectNodes("tuple/member"))
                {
                    string sDimension;
                    string sHierarchy;
                    string sName;

                    string sLabel = oXMLNode.Attributes.GetNamedItem("label").Value.ToString();

                    Boolean bProperty = sLabel.StartsWith("@Property:");

                    if (bProperty)
                    {
                        // Drops the ten characters of "@Property:".
                        sLabel = sLabel.Substring(10);
                    }

                    MatchCollection matchCollection = rgAttributes.Matches(sLabel);

                    if (matchCollection.Count != 0)
                    {
                        // The first three bracket groups are dimension, hierarchy and member name,
                        // in that order.
                        sDimension = matchCollection[0].ToString();
                        sDimension = sDimension.Substring(1, sDimension.Length - 2);

                        sHierarchy = matchCollection[1].ToString();
                        sHierarchy = sHierarchy.Substring(1, sHierarchy.Length - 2);

                        sName = matchCollection[2].ToString();
                        sName = sName.Substring(1, sName.Length - 2);

                        if (!bProperty)
                        {
                            // A "leaves" attribute on the element overrides the control's
                            // OptionLeavesOnly for this one member.
                            string iOptionLeavesOnly = (oXMLNode.Attributes["leaves"] != null) ? oXMLNode.Attributes.GetNamedItem("leaves").Value.ToString() : OptionLeavesOnly.ToString();

                            // Members whose dimension or hierarchy is unknown to the current
                            // application are skipped.
                            if (dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo.ContainsKey(sDimension))
                            {
                                if (dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo[sDimension].HierarchyColumns.ContainsKey(sHierarchy))
                                {
                                    dFHierarchyTree oHierarchyTree = new dFHierarchyTree();

                                    oHierarchyTree.Parent = this;

                                    oHierarchyTree.dFLoad(sDimension, sHierarchy, MultiSelect, true, OptionLeavesOnly, bEnforceLeavesOnly);

                                    if (!DimensionHierarchyTrees.ContainsKey(sDimension))
                                    {
                                        List<dFHierarchyTree> oHierarchyTrees = new List<dFHierarchyTree>();
                                        DimensionHierarchyTrees.Add(sDimension, oHierarchyTrees);
                                    }
                                    DimensionHierarchyTrees[sDimension].Add(oHierarchyTree);

                                    // The restored hierarchy replaces any earlier entry, such as
                                    // the one AfterSelect set for the first dimension.
                                    dictDefaultHierarchy[sDimension] = sHierarchy;

                                    oHierarchyTree.SetMemberChecked(sName, iOptionLeavesOnly);

                                    oHierarchyTree.Dock = DockStyle.Fill;

                                    TabPage tabpage = new TabPage(sDimension + "." + sHierarchy);
                                    tabpage.Tag = sDimension + "." + sHierarchy;
                                    tabpage.Controls.Add(oHierarchyTree);
                                    tabHierarchy.TabPages.Add(tabpage);
                                }
                            }
                        }
                        else
                        {
                            // The braces are removed only for the check: for example
                            // "{{Colour:Red}}" becomes "Colour:Red", splits into two parts and is
                            // accepted, and the stored value keeps the braces. Values with no
                            // colon, or with more than one, are not stored.
                            string sPropertySelect = sName.Replace("{{", "").Replace("}}", "");

                            if (sPropertySelect.Split(':').Length == 2)
                            {
                                if (dictDefaultProperty.ContainsKey(sDimension))
                                {
                                    dictDefaultProperty[sDimension] = sName;
                                }
                            }

                            // Runs whether or not the property was accepted, so without one the
                            // count falls back to the dimension's trees.
                            UpdateMemberCount(sDimension);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads each "filter" child of oXmlNode, such as the &lt;filters&gt; element built by
        /// GetRequestPropertyFilters. The dimension must already be in dictionaryfilter, and both
        /// the "propertyfilterexpression" and "propertyfilters" children must be present.
        /// </summary>
        public void loadDimFilters(XmlNode oXmlNode)
        {
            XmlNodeList oXNodeList = oXmlNode.SelectNodes("filter");

            for (int i = 0; i < oXNodeList.Count; i++)
            {
                string sDimension = oXNodeList[i].Attributes.GetNamedItem("dimension").Value;

                XmlNode oXNPropertyFilter = oXNodeList[i].SelectSingleNode("propertyfilterexpression");
                XmlNode oXNPropertyFilters = oXNodeList[i].SelectSingleNode("propertyfilters");

                // The expression was saved URL-encoded (GetRequestPropertyFilters), so it is decoded.
                dictionaryfilter[sDimension].DisplayFilter = WebUtility.UrlDecode(oXNPropertyFilter.InnerText);
                // The stored XML is the "propertyfilters" element itself, outer tags included.
                dictionaryfilter[sDimension].XmlFilter = oXNPropertyFilters.OuterXml;
            }
        }

        /// <summary>
        /// Unlike the string overload, this one reuses the tab already open for a dimension and
        /// hierarchy and only creates one when none matches. Each member is checked with the option
        /// "0". Every label must hold at least three bracket groups.
        /// </summary>
        public void loadDimSelections(XmlNodeList xmlNodeList, Boolean bReadOnly)
        {
            Regex rgAttributes = new Regex(@"\[(.*?)\]");

            foreach (XmlNode node in xmlNodeList)
            {
                string sLabel = node.Attributes.GetNamedItem("label").Value.ToString();

                MatchCollection matchCollection = rgAttributes.Matches(sLabel);

                string sDimension = matchCollection[0].ToString();
                sDimension = sDimension.Substring(1, sDimension.Length - 2);

                string sHierarchy = matchCollection[1].ToString();
                sHierarchy = sHierarchy.Substring(1, sHierarchy.Length - 2);

                string sName = matchCollection[2].ToString();
                sName = sName.Substring(1, sName.Length - 2);

                if (dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo.ContainsKey(sDimension))
                {
                    if (dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo[sDimension].HierarchyColumns.ContainsKey(sHierarchy))
                    {
                        TabPage oTabPage = null;
                        dFHierarchyTree oHierarchyTree = null;

                        foreach (TabPage tabpage in tabHierarchy.TabPages)
                        {
                            if (tabpage.Tag.ToString().Equals(sDimension + "." + sHierarchy))
                            {
                                oTabPage = tabpage;
                                // Each tab holds one tree; trees made by the hierarchy combo
                                // carry no name, so the tree is taken by position.
                                oHierarchyTree = (dFHierarchyTree)tabpage.Controls[0];
                                break;
                            }
                        }

                        if (oTabPage == null)
                        {
                            oTabPage = new TabPage(sDimension + "." + sHierarchy);
                            oTabPage.Tag = sDimension + "." + sHierarchy;
                            tabHierarchy.TabPages.Add(oTabPage);

                            oHierarchyTree = new dFHierarchyTree();

                            oHierarchyTree.Parent = this;
                            // Only trees made here carry a name.
                            oHierarchyTree.Name = sHierarchy;
                            
                            oHierarchyTree.dFLoad(sDimension, sHierarchy, MultiSelect, true, OptionLeavesOnly, bEnforceLeavesOnly);

                            if (!DimensionHierarchyTrees.ContainsKey(sDimension))
                            {
                                List<dFHierarchyTree> oHierarchyTrees = new List<dFHierarchyTree>();
                                DimensionHierarchyTrees.Add(sDimension, oHierarchyTrees);
                            }
                            DimensionHierarchyTrees[sDimension].Add(oHierarchyTree);

                            dictDefaultHierarchy[sDimension] = sHierarchy;

                            oHierarchyTree.Dock = DockStyle.Fill;
                            oTabPage.Controls.Add(oHierarchyTree);
                        }

                        oHierarchyTree.SetMemberChecked(sName, "0");
                    }
                }
            }

            // Read-only is applied to every tree on every tab, including ones this list did not
            // touch; passing false leaves existing flags as they are.
            if (bReadOnly)
            {
                foreach (TabPage oTabPage in tabHierarchy.TabPages)
                {
                    for (int i = 0; i < oTabPage.Controls.Count; i++)
                    {
                        ((dFHierarchyTree)oTabPage.Controls[i]).isReadOnly = bReadOnly;
                    }
                }
            }
        }

        /// <summary>
        /// Makes sHierarchy the hierarchy a dimension opens with; call it before dFLoad.
        /// </summary>
        public void SetDefaultHierarchy(string sDimension, string sHierarchy)
        {
            dictDefaultHierarchy[sDimension] = sHierarchy;
        }

        /// <summary>
        /// Acts on every tab whose Tag begins with the selected dimension, taking the part before
        /// the first dot. Selections are cleared before the read-only flag changes. Unlocking also
        /// drops the property selection, so the count goes back to the trees. UpdateMemberCount
        /// runs once for each matching tab.
        /// </summary>
        public void setHierarchyReadOnly(Boolean bReadOnly, Boolean bClearSelections)
        {
            String sDimension = treeViewDimensions.SelectedNode.Name;

            foreach (TabPage oTabPage in tabHierarchy.TabPages)
            {
                string sDimText = oTabPage.Tag.ToString();

                if (sDimText.Split('.')[0] == sDimension)
                {
                    for (int i = 0; i < oTabPage.Controls.Count; i++)
                    {
                        dFHierarchyTree oHierarchyTree = (dFHierarchyTree)oTabPage.Controls[i];

                        oHierarchyTree.ClearSelections(bReadOnly, bClearSelections);
                       
                        oHierarchyTree.isReadOnly = bReadOnly;
                    }

                    if (!bReadOnly)
                    {
                        dictDefaultProperty[sDimension] = "";
                    }

                    UpdateMemberCount(sDimension);
                }
            }
        }

        /// <summary>
        /// Applies to the dimension selected in the tree; a non-empty value counts as one selection
        /// and keeps that dimension's trees out of GetRequestMemberFilters.
        /// </summary>
        public void SetPropertySelect(string sProperty)
        {
            string sDimension = treeViewDimensions.SelectedNode.Name;

            dictDefaultProperty[sDimension] = sProperty;

            UpdateMemberCount(sDimension);
        }

        /// <summary>
        /// InitializeComponent wires this to the property combo's SelectedIndexChanged; it resets
        /// the horizontal scroll of the visible tree.
        /// </summary>
        private void tabHierarchy_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (tabHierarchy.SelectedTab != null)
            {
                dFUtil.ResetTreeViewHorizontalScroll((dFHierarchyTree)tabHierarchy.SelectedTab.Controls[0], true);
            }
        }

        /// <summary>
        /// Both combos become owner-drawn drop-down lists painted by the shared handler. Tab items
        /// are one pixel high, so the tab headers are hidden and tabs change only through code.
        /// </summary>
        private void dFDimensionSelect_Load(object sender, EventArgs e)
        {
            this.cboHierarchy.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboHierarchy.DrawMode = DrawMode.OwnerDrawFixed;
            this.cboHierarchy.DrawItem += new DrawItemEventHandler(dFGlobals.Combobox_DrawItem);

            this.cboProperty.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboProperty.DrawMode = DrawMode.OwnerDrawFixed;
            this.cboProperty.DrawItem += new DrawItemEventHandler(dFGlobals.Combobox_DrawItem);

            tabHierarchy.Appearance = TabAppearance.FlatButtons;
            tabHierarchy.ItemSize = new Size(0, 1);
            tabHierarchy.SizeMode = TabSizeMode.Fixed;
        }

        /// <summary>
        /// Puts the blank state image back on the node that is losing the selection.
        /// </summary>
        private void treeViewDimension_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            if (treeViewDimensions.SelectedNode != null)
            {
                treeViewDimensions.SelectedNode.StateImageIndex = 0;
            }
        }

        /// <summary>
        /// Rebuilds the hierarchy combo for the new dimension, leaving out "&lt;Add Hierarchy&gt;"
        /// and, for Time dimensions, any hierarchy not registered as a time hierarchy of ModelName.
        /// For example, rows "&lt;Add Hierarchy&gt;", Calendar (default 0) and Fiscal (default 1)
        /// give the items Calendar and Fiscal and an index of 1. When several rows are flagged, the
        /// last one wins.
        /// </summary>
        private void treeViewDimension_AfterSelect(object sender, TreeViewEventArgs e)
        {
            e.Node.StateImageIndex = 1;

            String sDimension = e.Node.Name;
            String sDimType = e.Node.Tag.ToString();


            string sHier;
            int iTimeHier = 0;

            DataTable dtHier = dFGlobals.GetApplicationData("DIMHIERARCHYLIST", sDimension);

            cboHierarchy.Items.Clear();

            foreach (DataRow oDR in dtHier.Rows)
            {
                sHier = oDR["Label"].ToString();

                if (sHier.Equals("<Add Hierarchy>"))
                {
                    continue;
                }

                Boolean bMatchTimeOnly = !sDimType.Equals("Time")
                    || (sDimType.Equals("Time") && dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModelInfo[ModelName].TimeHierarchies.ContainsKey(sHier));

                if (bMatchTimeOnly)
                {
                    if (Convert.ToInt32(oDR["DefaultHierarchy"]) == 1)
                    {
                        iTimeHier = cboHierarchy.Items.Count;
                    }

                    ComboBoxItem item = new ComboBoxItem(sHier, sHier);
                    cboHierarchy.Items.Add(item);

                    if (dictDefaultHierarchy.ContainsKey(sDimension))
                    {
                        if (sHier.Equals(dictDefaultHierarchy[sDimension]))
                        {
                            // Selecting the item raises cboHierarchy_SelectedIndexChanged, which
                            // records the hierarchy and builds or shows its tab.
                            cboHierarchy.SelectedItem = item;
                        }
                    }
                }

            }

            cboHierarchy.ValueMember = "Value";
            cboHierarchy.DisplayMember = "Text";

            if (cboHierarchy.Items.Count != 0)
            {
                cboHierarchy.Enabled = true;

                if (dictDefaultHierarchy.ContainsKey(sDimension))
                {
                    // Runs again after the loop for a remembered hierarchy; it finds the tab built
                    // during the loop rather than making another.
                    cboHierarchy_Changeby_code(sDimension, dictDefaultHierarchy[sDimension]);
                }
                else
                {
                    // Setting the index raises SelectedIndexChanged, which records this hierarchy
                    // as the default and shows its tab.
                    cboHierarchy.SelectedIndex = iTimeHier;
                }
            }
            else
            {
                cboHierarchy.Enabled = false;

                // With no hierarchies, properties load by dimension alone and the tab is tagged
                // with an empty hierarchy, as "Product.".
                cboHierarchy_Changeby_code(sDimension, "");
            }

            // When hosted directly in frmTupleSelector, the form is given this dimension's
            // property selection.
            if (this.Parent.Name.Equals("frmTupleSelector"))
            {
                frmTupleSelector oForm = (frmTupleSelector)this.Parent;
                oForm.SetPropertySelect(dictDefaultProperty[sDimension]);
            }

            // The filter button is enabled only when the dimension has a selection. It turns
            // aquamarine, with the filter text as its tooltip, while a filter is set.
            if (btnFilter.Visible)
            {
                btnFilter.Enabled = DimensionSelectCount[sDimension] != 0;

                if (!dictionaryfilter[sDimension].DisplayFilter.Equals(""))
                {
                    tooltipMemberFilter.SetToolTip(btnFilter, dictionaryfilter[sDimension].DisplayFilter);
                    btnFilter.BackColor = System.Drawing.Color.Aquamarine;
                }
                else
                {
                    tooltipMemberFilter.SetToolTip(btnFilter, "");
                    btnFilter.BackColor = Color.Transparent;
                }
            }

            treeViewDimensions.Focus();
        }

        /// <summary>
        /// Remembers the chosen hierarchy for the selected dimension, so selecting the dimension
        /// again returns to it, and then shows that hierarchy.
        /// </summary>
        private void cboHierarchy_SelectedIndexChanged(object sender, EventArgs e)
        {
            String sDimension = treeViewDimensions.SelectedNode.Name;

            String sHierarchy = dFUtil.GetItemText((ComboBoxItem)cboHierarchy.Items[cboHierarchy.SelectedIndex]);

            if (!dictDefaultHierarchy.ContainsKey(sDimension))
            {
                dictDefaultHierarchy.Add(sDimension, sHierarchy);
            }
            else
            {
                dictDefaultHierarchy[sDimension] = sHierarchy;
            }

            cboHierarchy_Changeby_code(sDimension, sHierarchy);
        }

        /// <summary>
        /// Reloads the property combo for the dimension and hierarchy, then finds or creates the
        /// tab tagged "dimension.hierarchy" and selects it. Without MultiSelect, the dimension's
        /// tabs for other hierarchies are removed, their trees are dropped from
        /// DimensionHierarchyTrees, and the count is updated.
        /// </summary>
        void cboHierarchy_Changeby_code(string sDimension, string sHierarchy)
        {
            DataTable dtProperties;

            if (!sHierarchy.Equals(""))
            {
                dtProperties = dFGlobals.GetApplicationData("DIMHIERPROPERTIES", sDimension + "." + sHierarchy);
            }
            else
            {
                dtProperties = dFGlobals.GetApplicationData("DIMHIERPROPERTIES", sDimension);
            }

            cboProperty.Items.Clear();

            foreach (DataRow dr in dtProperties.Rows)
            {
                cboProperty.Items.Add(new ComboBoxItem(dr["Label"].ToString(), dr["Label"].ToString()));
            }

            cboProperty.ValueMember = "Value";
            cboProperty.DisplayMember = "Text";
            // In a drop-down list, setting Text selects the item named "Label" when one exists;
            // btnFind_Click passes this text to Search.
            cboProperty.Text = "Label";

            TabPage tabpageSelect = null;

            if (MultiSelect)
            {
                string sTabText = sDimension + "." + sHierarchy;

                foreach (TabPage tabpage in tabHierarchy.TabPages)
                {
                    if (tabpage.Tag.ToString().Equals(sTabText))
                    {
                        tabpageSelect = tabpage;
                        break;
                    }
                }

                if (tabpageSelect == null)
                {
                    // Building a tree loads its members, so the wait cursor is shown meanwhile.
                    Cursor.Current = Cursors.WaitCursor;

                    dFHierarchyTree oHierarchyTree = new dFHierarchyTree();
                    oHierarchyTree.Parent = this;
                    oHierarchyTree.dFLoad(sDimension, sHierarchy, MultiSelect, true, OptionLeavesOnly, bEnforceLeavesOnly);
                    oHierarchyTree.Dock = DockStyle.Fill;

                    if (!DimensionHierarchyTrees.ContainsKey(sDimension))
                    {
                        List<dFHierarchyTree> oHierarchyTrees = new List<dFHierarchyTree>();
                        DimensionHierarchyTrees.Add(sDimension, oHierarchyTrees);
                    }

                    DimensionHierarchyTrees[sDimension].Add(oHierarchyTree);

                    tabpageSelect = new TabPage(sTabText);
                    tabpageSelect.Tag = sTabText;
                    tabpageSelect.Controls.Add(oHierarchyTree);
                    tabHierarchy.TabPages.Add(tabpageSelect);

                    Cursor.Current = Cursors.Default;
                }

            }
            else
            {
                string sTabText = sDimension + "." + sHierarchy;

                TabControl.TabPageCollection tabCollection = tabHierarchy.TabPages;

                foreach (TabPage tabpage in tabCollection)
                {
                    string temp = tabpage.Tag.ToString();
                    if (temp.Split('.')[0].Equals(sDimension))
                    {
                        if (!tabpage.Tag.ToString().Split('.')[1].Equals(sHierarchy))
                        {
                            tabCollection.Remove(tabpage);
                            Boolean bRemoved = DimensionHierarchyTrees[sDimension].Remove((dFHierarchyTree)tabpage.Controls[0]);
                            UpdateMemberCount(sDimension);
                            continue;
                        }
                    }

                    if (tabpage.Tag.ToString().Equals(sTabText))
                    {
                        tabpageSelect = tabpage;
                    }
                }

                if (tabpageSelect == null)
                {
                    Cursor.Current = Cursors.WaitCursor;

                    dFHierarchyTree oHierarchyTree = new dFHierarchyTree();
                    oHierarchyTree.Parent = this;
                    oHierarchyTree.dFLoad(sDimension, sHierarchy, MultiSelect, true, OptionLeavesOnly, bEnforceLeavesOnly);
                    oHierarchyTree.Dock = DockStyle.Fill;

                    if (!DimensionHierarchyTrees.ContainsKey(sDimension))
                    {
                        List<dFHierarchyTree> oHierarchyTrees = new List<dFHierarchyTree>();
                        DimensionHierarchyTrees.Add(sDimension, oHierarchyTrees);
                    }
                    DimensionHierarchyTrees[sDimension].Add(oHierarchyTree);

                    tabpageSelect = new TabPage(sTabText);
                    tabpageSelect.Tag = sTabText;
                    tabpageSelect.Controls.Add(oHierarchyTree);
                    tabHierarchy.TabPages.Add(tabpageSelect);

                    Cursor.Current = Cursors.Default;
                }
            }

            // With the tab headers hidden, this line is the only way a tab becomes visible.
            tabHierarchy.SelectedTab = tabpageSelect;
        }

        private void btnFind_Click(object sender, EventArgs e)
        {
            // An empty search box does nothing.
            if (String.IsNullOrEmpty(txtFind.Text.ToString()))
            {
                return;
            }

            ((dFHierarchyTree)tabHierarchy.SelectedTab.Controls[0]).Search(txtFind.Text, cboProperty.Text.ToString());
        }

        /// <summary>
        /// Brings the dimension tree and the tab control to the front of the other controls on
        /// every resize.
        /// </summary>
        private void dFDimensionSelect_Resize(object sender, EventArgs e)
        {
            treeViewDimensions.BringToFront();
            tabHierarchy.BringToFront();
        }

        /// <summary>
        /// Opens the condition builder seeded with the dimension's current XmlFilter. On OK a
        /// non-empty result is stored and an empty one clears the filter; on cancel nothing
        /// changes. Relies on dictionaryfilter, which exists only when filtering was enabled, the
        /// same condition that makes this button visible.
        /// </summary>
        private void btnFilter_Click(object sender, EventArgs e)
        {
            String sDimension = treeViewDimensions.SelectedNode.Name;

            frmConditionBuilder oFilterForm = new frmConditionBuilder();

            oFilterForm.dFLoad(sDimension, dictionaryfilter[sDimension].XmlFilter, false);

            oFilterForm.StartPosition = FormStartPosition.CenterParent;

            if (oFilterForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (!oFilterForm.XMLFilter.Equals(""))
                {
                    dictionaryfilter[sDimension].XmlFilter = oFilterForm.XMLFilter;
                    dictionaryfilter[sDimension].DisplayFilter = oFilterForm.DisplayFilter;

                    btnFilter.BackColor = Color.Aquamarine;
                    tooltipMemberFilter.SetToolTip(btnFilter, dictionaryfilter[sDimension].DisplayFilter);
                }
                else
                {
                    dictionaryfilter[sDimension].XmlFilter = "";
                    dictionaryfilter[sDimension].DisplayFilter = "";

                    btnFilter.BackColor = Color.Transparent;
                    tooltipMemberFilter.SetToolTip(btnFilter, "");
                }

                oFilterForm.Close();
            }
        }

        /// <summary>
        /// Disposes the designer components container along with the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The filter button starts hidden until dFLoad shows it, and the property
        /// combo's SelectedIndexChanged is wired to tabHierarchy_SelectedIndexChanged.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblHierarchy = new System.Windows.Forms.Label();
            this.cboProperty = new System.Windows.Forms.ComboBox();
            this.txtFind = new System.Windows.Forms.TextBox();
            this.cboHierarchy = new System.Windows.Forms.ComboBox();
            this.tabHierarchy = new System.Windows.Forms.TabControl();
            this.ImageListDictionaryTree = new System.Windows.Forms.ImageList(this.components);
            this.treeViewDimensions = new System.Windows.Forms.TreeView();
            this.btnFilter = new System.Windows.Forms.Button();
            this.btnFind = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblHierarchy
            // 
            this.lblHierarchy.AutoSize = true;
            this.lblHierarchy.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.lblHierarchy.Location = new System.Drawing.Point(268, 12);
            this.lblHierarchy.Name = "lblHierarchy";
            this.lblHierarchy.Size = new System.Drawing.Size(52, 13);
            this.lblHierarchy.TabIndex = 41;
            this.lblHierarchy.Text = "Hierarchy";
            // 
            // cboProperty
            // 
            this.cboProperty.BackColor = System.Drawing.Color.White;
            this.cboProperty.FormattingEnabled = true;
            this.cboProperty.Location = new System.Drawing.Point(494, 29);
            this.cboProperty.Name = "cboProperty";
            this.cboProperty.Size = new System.Drawing.Size(238, 21);
            this.cboProperty.TabIndex = 4;
            this.cboProperty.SelectedIndexChanged += new System.EventHandler(this.tabHierarchy_SelectedIndexChanged);
            // 
            // txtFind
            // 
            this.txtFind.Location = new System.Drawing.Point(494, 5);
            this.txtFind.Name = "txtFind";
            this.txtFind.Size = new System.Drawing.Size(213, 20);
            this.txtFind.TabIndex = 3;
            // 
            // cboHierarchy
            // 
            this.cboHierarchy.BackColor = System.Drawing.Color.White;
            this.cboHierarchy.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cboHierarchy.FormattingEnabled = true;
            this.cboHierarchy.Location = new System.Drawing.Point(268, 29);
            this.cboHierarchy.Name = "cboHierarchy";
            this.cboHierarchy.Size = new System.Drawing.Size(220, 21);
            this.cboHierarchy.TabIndex = 2;
            this.cboHierarchy.SelectedIndexChanged += new System.EventHandler(this.cboHierarchy_SelectedIndexChanged);
            // 
            // tabHierarchy
            // 
            this.tabHierarchy.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right);
            this.tabHierarchy.ItemSize = new System.Drawing.Size(0, 1);
            this.tabHierarchy.Location = new System.Drawing.Point(268, 55);
            this.tabHierarchy.Name = "tabHierarchy";
            this.tabHierarchy.Padding = new System.Drawing.Point(3, 3);
            this.tabHierarchy.SelectedIndex = 0;
            this.tabHierarchy.Size = new System.Drawing.Size(466, 388);
            this.tabHierarchy.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.tabHierarchy.TabIndex = 6;
            // 
            // ImageListDictionaryTree
            // 
            this.ImageListDictionaryTree.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.ImageListDictionaryTree.ImageSize = new System.Drawing.Size(16, 16);
            this.ImageListDictionaryTree.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // treeViewDimensions
            // 
            this.treeViewDimensions.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left);
            this.treeViewDimensions.Indent = 5;
            this.treeViewDimensions.LineColor = System.Drawing.Color.White;
            this.treeViewDimensions.Location = new System.Drawing.Point(4, 4);
            this.treeViewDimensions.Name = "treeViewDimensions";
            this.treeViewDimensions.Size = new System.Drawing.Size(258, 438);
            this.treeViewDimensions.StateImageList = this.ImageListDictionaryTree;
            this.treeViewDimensions.TabIndex = 1;
            this.treeViewDimensions.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeViewDimension_BeforeSelect);
            this.treeViewDimensions.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewDimension_AfterSelect);
            // 
            // btnFilter
            // 
            this.btnFilter.AutoSize = true;
            this.btnFilter.Image = dFResources.Filter();
            this.btnFilter.Location = new System.Drawing.Point(463, 3);
            this.btnFilter.Name = "btnFilter";
            this.btnFilter.Size = new System.Drawing.Size(25, 23);
            this.btnFilter.TabIndex = 42;
            this.btnFilter.UseVisualStyleBackColor = true;
            this.btnFilter.Visible = false;
            this.btnFilter.Click += new System.EventHandler(this.btnFilter_Click);
            // 
            // btnFind
            // 
            this.btnFind.AutoSize = true;
            this.btnFind.Image = dFResources.Find();
            this.btnFind.Location = new System.Drawing.Point(708, 3);
            this.btnFind.Name = "btnFind";
            this.btnFind.Size = new System.Drawing.Size(25, 23);
            this.btnFind.TabIndex = 5;
            this.btnFind.UseVisualStyleBackColor = true;
            this.btnFind.Click += new System.EventHandler(this.btnFind_Click);
            // 
            // dFDimensionSelect
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnFilter);
            this.Controls.Add(this.treeViewDimensions);
            this.Controls.Add(this.tabHierarchy);
            this.Controls.Add(this.cboHierarchy);
            this.Controls.Add(this.lblHierarchy);
            this.Controls.Add(this.cboProperty);
            this.Controls.Add(this.btnFind);
            this.Controls.Add(this.txtFind);
            this.Name = "dFDimensionSelect";
            this.Size = new System.Drawing.Size(735, 448);
            this.Load += new System.EventHandler(this.dFDimensionSelect_Load);
            this.Resize += new System.EventHandler(this.dFDimensionSelect_Resize);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
