/*
 * Keeps a tree of book, workbook, filter and report nodes in step with the model objects behind
 * them. Each node's Tag holds a dFBookPublisherNode that pairs a NodeType string with the object
 * it edits. Context-menu handlers find their target TreeNode in the menu item's own Tag, change
 * the owner's DynamicFilters or Reports collection, and add or remove the matching node, using the
 * same GUID or report key as both collection key and node name. SaveNodeDetails copies the form's
 * controls back into the object of the node being left; OnTreeBeforeSelect calls it before every
 * selection change unless isReady is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace pelroNix
{
    public partial class frmBookPublisher : System.Windows.Forms.Form
    {
        /// <summary>
        /// idx -1 appends the workbook node and any other value inserts it at that position. Three
        /// fixed children follow, and each child's key is prefixed with its role plus the workbook
        /// GUID, so names stay unique across workbooks.
        /// </summary>
        private TreeNode AddWorkbookNode(System.Windows.Forms.TreeNode tnParent,dFBookWorkbook dFBWB, int idx) 
        {
            TreeNode tnBook;
            if (idx == -1)
            {
                tnBook = tnParent.Nodes.Add(dFBWB.GUID, dFBWB.PublishFileName);
            }
            else
            {
                tnBook = tnParent.Nodes.Insert(idx, dFBWB.GUID, dFBWB.PublishFileName);
            }
            dFBookPublisherNode myBookNode1 = new dFBookPublisherNode();
            myBookNode1.NodeType = "Workbook";
            myBookNode1.Node = dFBWB;
            tnBook.Tag = myBookNode1;
            TreeNode tnFixedFilters;
            tnFixedFilters = tnBook.Nodes.Add("WBFixedFilters_" + dFBWB.GUID, "Fixed Filters");
            dFBookPublisherNode myBookNode2 = new dFBookPublisherNode();
            myBookNode2.NodeType = "WBFixedFilters";
            myBookNode2.Node = dFBWB.FixedFilters;
            tnFixedFilters.Tag = myBookNode2;
            TreeNode tnDynamicFilters = tnBook.Nodes.Add("WBDynamicFilters_" + dFBWB.GUID, "Dynamic Filters");
            dFBookPublisherNode myBookNode3 = new dFBookPublisherNode();
            myBookNode3.NodeType = "WBDynamicFilters";
            // The Dynamic Filters node carries no object; the handlers reach the workbook through
            // this node's Parent.Tag instead.
            myBookNode3.Node = null;
            tnDynamicFilters.Tag = myBookNode3;
            TreeNode tnReports = tnBook.Nodes.Add("WBReports_" + dFBWB.GUID, "Reports");
            dFBookPublisherNode myBookNode4 = new dFBookPublisherNode();
            myBookNode4.NodeType = "WBReports";
            // The Reports node stores only the workbook GUID string, so report handlers read the
            // owning object from the parent node's Tag.
            myBookNode4.Node = dFBWB.GUID;
            tnReports.Tag = myBookNode4;
            return tnBook;
        }
        private void AddDynamicFilterClick(object sender, EventArgs e)
        {
            // The menu item's Tag is the "Dynamic Filters" node, and its parent is the workbook
            // node whose Tag holds the dFBookWorkbook.
            TreeNode tnDynamicFilters = (TreeNode)((ToolStripItem)sender).Tag;
            dFBookWorkbook dFBWB = (dFBookWorkbook)((dFBookPublisherNode)tnDynamicFilters.Parent.Tag).Node;
            dFDynamicFilter dynFlt = new dFDynamicFilter();
            dynFlt.GUID = System.Guid.NewGuid().ToString();
            dFBWB.DynamicFilters.Add(dynFlt.GUID, dynFlt);
            TreeNode tnDynamicFilter = AddDynamicFilterNode(tnDynamicFilters, dynFlt, -1);
            // The member list and its Tag are emptied before the new filter is selected.
            this.lstMember.Items.Clear();
            this.lstMember.Tag = null;
            tnDynamicFilters.ExpandAll();
            // Assigning SelectedNode raises BeforeSelect, which saves the node being left before
            // the new filter is shown.
            if (tnDynamicFilter != null)
            {
                this.treeViewBook.SelectedNode = tnDynamicFilter;
            }
            return;
        }

        private void InsertDynamicFilterClick(object sender, EventArgs e)
        {
            // Here the menu item's Tag is an existing filter node, so the workbook is two levels
            // up and the container is its parent.
            TreeNode tnDynamicFilters = (TreeNode)((ToolStripItem)sender).Tag;
            // The clicked filter is saved now because the selection change below runs with isReady
            // set, which makes SaveNodeDetails return without saving.
            SaveNodeDetails(tnDynamicFilters);
            int selDynFltIdx = tnDynamicFilters.Index;

            dFBookWorkbook dFBWB = (dFBookWorkbook)((dFBookPublisherNode)tnDynamicFilters.Parent.Parent.Tag).Node;
            tnDynamicFilters = tnDynamicFilters.Parent;
            dFDynamicFilter dynFlt = new dFDynamicFilter();
            dynFlt.GUID = System.Guid.NewGuid().ToString();
            dFBWB.DynamicFilters.Add(dynFlt.GUID, dynFlt);
            // The new node takes the clicked filter's index and pushes it down: clicking the
            // filter at index 2 puts the new one at 2 and the old one at 3.
            TreeNode tnDynamicFilter = AddDynamicFilterNode(tnDynamicFilters, dynFlt, selDynFltIdx);
            this.lstMember.Items.Clear();
            this.lstMember.Tag = null;
            tnDynamicFilters.ExpandAll();
            if (tnDynamicFilter != null)
            {
                // isReady is raised only around the assignment so OnTreeBeforeSelect skips its
                // save, then lowered so later selection changes save again.
                isReady = true;
                this.treeViewBook.SelectedNode = tnDynamicFilter;
                isReady = false;
            }
            return;
        }
        private void RemoveDynamicFilterClick(object sender, EventArgs e)
        {
            TreeNode tnDynamicFilter = (TreeNode)((ToolStripItem)sender).Tag;
            // The menu item's Tag is the filter node; its grandparent holds the owning workbook,
            // and the filter is removed from DynamicFilters by its GUID.
            dFBookPublisherNode pBookNode = (dFBookPublisherNode)tnDynamicFilter.Parent.Parent.Tag;
            dFDynamicFilter dFWS =(dFDynamicFilter) ((dFBookPublisherNode)tnDynamicFilter.Tag).Node;
            bool bRemoved = ((dFBookWorkbook)pBookNode.Node).DynamicFilters.Remove(dFWS.GUID);
            // TreeNodeCollection.Remove detaches the node from whichever parent it has, even when
            // called on the root collection.
            treeViewBook.Nodes.Remove(tnDynamicFilter);
            return;
        }


        /// <summary>
        /// The node is named by the filter GUID and labelled with its Dimension; SaveNodeDetails
        /// refreshes the label when the dimension is saved.
        /// </summary>
        private TreeNode AddDynamicFilterNode(TreeNode tnDynamicFilters, dFDynamicFilter dFWSFilter, int idx)
        {
            TreeNode tnDynamicFilter;
            if (idx == -1)
            {
                tnDynamicFilter = tnDynamicFilters.Nodes.Add(dFWSFilter.GUID, dFWSFilter.Dimension);
            }
            else
            {
                tnDynamicFilter = tnDynamicFilters.Nodes.Insert(idx, dFWSFilter.GUID, dFWSFilter.Dimension);
            }
            dFBookPublisherNode myBookNode5 = new dFBookPublisherNode();
            myBookNode5.NodeType = "WBDynamicFilter";
            myBookNode5.Node = dFWSFilter;
            tnDynamicFilter.Tag = myBookNode5;
            return (tnDynamicFilter);
        }

        private void AddReportClick(object sender, EventArgs e)
        {

            TreeNode tnReports = (TreeNode)((ToolStripItem)sender).Tag;
            // The Reports node's parent is either a "Book" node holding a dFBook or a workbook
            // node holding a dFBookWorkbook; both keep a Reports collection keyed the same way.
            dFBookPublisherNode pWSBkNode =(dFBookPublisherNode) tnReports.Parent.Tag;
            dFBookReport dFWS = new dFBookReport();
            // The key joins path, file name and sheet: path Reports, name Q1.xlsx and sheet Sheet1
            // give "[Reports\Q1.xlsx]Sheet1".
            string dFBTKey = "[" + dFWS.WorkbookPath + "\\" + dFWS.WorkbookName + "]" + dFWS.SheetName;
            if (pWSBkNode.NodeType == "Book")
            {
                // A report whose key is already in the owner's collection is not added again; the
                // handler returns with the tree unchanged.
                if (((dFBook)pWSBkNode.Node).Reports.Contains(dFBTKey)) {
                    return;
                }
                ((dFBook)pWSBkNode.Node).Reports.Add(dFBTKey, dFWS);
            }
            else
            {
                if (((dFBookWorkbook)pWSBkNode.Node).Reports.Contains(dFBTKey))
                {
                    return;
                }
                ((dFBookWorkbook)pWSBkNode.Node).Reports.Add(dFBTKey, dFWS);
            }

            TreeNode tnWS = AddReportNode(dFBTKey, tnReports, dFWS, -1);
            tnReports.Expand();
            if (tnWS != null)
            {
                treeViewBook.SelectedNode = tnWS;
            }
            return;
        }


        private void InsertReportClick(object sender, EventArgs e)
        {
  
            // The menu item's Tag is an existing report node, so the Reports container is its
            // parent and the owner is two levels up.
            TreeNode tnReports = (TreeNode)((ToolStripItem)sender).Tag;
            TreeNode tnWSNode = tnReports.Parent;
            dFBookPublisherNode pWSBkNode = (dFBookPublisherNode)tnWSNode.Parent.Tag;
            dFBookReport dFWS = new dFBookReport();
            string dFBTKey = "[" + dFWS.WorkbookPath + "\\" + dFWS.WorkbookName + "]" + dFWS.SheetName;
            if (pWSBkNode.NodeType == "Book")
            {
                if (((dFBook)pWSBkNode.Node).Reports.Contains(dFBTKey))
                {
                    return;
                }
                ((dFBook)pWSBkNode.Node).Reports.Insert(tnReports.Index, dFBTKey, dFWS);
            }
            else
            {
                if (((dFBookWorkbook)pWSBkNode.Node).Reports.Contains(dFBTKey))
                {
                    return;
                }
                ((dFBookWorkbook)pWSBkNode.Node).Reports.Insert(tnReports.Index, dFBTKey, dFWS);
            }
            // The collection and the tree both use the clicked report's index, so the new report
            // sits at the same position in each: clicking index 1 puts it at 1 in both.
            TreeNode tnWS = AddReportNode(dFBTKey, tnWSNode, dFWS, tnReports.Index);
            tnWSNode.Expand();
            if (tnWS != null)
            {
                treeViewBook.SelectedNode = tnWS;
            }
            return;
        }

        private void RemoveReportClick(object sender, EventArgs e)
        {

            TreeNode tnReports = (TreeNode)((ToolStripItem)sender).Tag;
            // The owner is the report node's grandparent; the entry is removed by the node's Name,
            // which is the key assigned when the node was created.
            dFBookPublisherNode pWSBkNode = (dFBookPublisherNode)tnReports.Parent.Parent.Tag;
            if (pWSBkNode.NodeType == "Book")
            {
                ((dFBook)pWSBkNode.Node).Reports.Remove(tnReports.Name);
            }
            else
            {
            ((dFBookWorkbook)pWSBkNode.Node).Reports.Remove(tnReports.Name);
            }
             treeViewBook.Nodes.Remove(tnReports);
            return;
        }

        /// <summary>
        /// The node name is the full key, including the path, while the label shows only
        /// "[name]sheet", so the same label can appear under different names.
        /// </summary>
        private TreeNode AddReportNode(string dFBTKey, TreeNode tnWorkbook, dFBookReport dFWS, int idx) 
        {
            TreeNode tnWS;
            if (idx == -1)
            {
                tnWS = tnWorkbook.Nodes.Add(dFBTKey, "[" + dFWS.WorkbookName + "]" + dFWS.SheetName);
            }
            else
            {
                tnWS = tnWorkbook.Nodes.Insert(idx, dFBTKey, "[" + dFWS.WorkbookName + "]" + dFWS.SheetName);
            }
            dFBookPublisherNode myBookNode6 = new dFBookPublisherNode();
            myBookNode6.NodeType = "Worksheet";
            myBookNode6.Node = dFWS;
            tnWS.Tag = myBookNode6;
            return (tnWS);
        }


        /// <summary>
        /// The node being left is saved even when the new selection is refused; nodes drawn in
        /// GrayText cannot be selected.
        /// </summary>
        private void OnTreeBeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            SaveNodeDetails(this.treeViewBook.SelectedNode);
            if (SystemColors.GrayText == e.Node.ForeColor) {
                e.Cancel = true;
            }
            return;
        }

        /// <summary>
        /// Does nothing for a null node or while isReady is set. Node types without a case here,
        /// such as "WBDynamicFilters" and "WBReports", are left unchanged.
        /// </summary>
        private void SaveNodeDetails(TreeNode SelectedNode)
        {
            if (SelectedNode == null || isReady)
            {
                return;
            }
            dFBookPublisherNode sBN = (dFBookPublisherNode)SelectedNode.Tag;
            switch (sBN.NodeType)
            {
                 case "Book":
                    dFBook pBook;
                    pBook = (dFBook)sBN.Node;
                    pBook.PublishPath = txtPublishPath.Text;
                    pBook.CreateOutline = chkBookOutline.Checked;
                    pBook.CreatePublishedFileIndex = chkPublishIndex.Checked;
                    pBook.ClearFolder = chkClearReports.Checked;
                    pBook.EmailReports = chkEmailReports.Checked;
                    // With no list selected, the book keeps its earlier label value.
                    if (cbodFLists.SelectedItem != null)
                    {
                        pBook.ZallaNorListLabel = ((ComboBoxItem)cbodFLists.SelectedItem).Value.ToString();
                    }
                    pBook.UseCachedReports = chkUseCachedReports.Checked;
                    break;

                 case "BookEmail":
                    dFBookEmail pBkEmail;
                    pBkEmail = (dFBookEmail)sBN.Node;
                    pBkEmail.Sendto = txtBookEmailSendto.Text;
                    pBkEmail.Subject = txtBookEmailSubject.Text;
                    pBkEmail.Message = txtBookEmailMessage.Text;
                    break;
                case "Workbook":
                    dFBookWorkbook pWSBookB;
                    pWSBookB = (dFBookWorkbook)sBN.Node;
                    pWSBookB.PublishFileName = txtPublishFileName.Text;
                    // Only the Excel option gives "XLS"; any other state of the radio buttons
                    // saves "PDF".
                    pWSBookB.OutputFormat = rdoExcelWB.Checked ? "XLS" : "PDF";
                    pWSBookB.Disabled = chkWBDisabled.Checked;
                    pWSBookB.CreateIndexPublishedWS = chkCreateIndexPublishedWS.Checked;
                    pWSBookB.SortWSTabs = chkSortWSTabs.Checked;
                    pWSBookB.Email.Sendto = txtEmailSendTo.Text;
                    pWSBookB.Email.Subject = txtEmailSubject.Text;
                    pWSBookB.Email.Message = txtEmailMessage.Text;
                    // The tree label follows the edited publish file name.
                    SelectedNode.Text = pWSBookB.PublishFileName;
                    break;

                case "Worksheet":
                    dFBookReport pWSReport;
                    pWSReport = (dFBookReport)sBN.Node;
                    pWSReport.Disabled = chkWorksheetDisabled.Checked;
                    // The current book's UseCachedReports setting decides the source: cached mode
                    // points the report at the cache path and template and blanks the sheet name
                    // and sheet-name template.
                    if (currentBook.UseCachedReports) { 
                        pWSReport.OpenFromLibrary = false;
                        pWSReport.WorkbookPath = txtPublishedCachePath.Text;
                        pWSReport.WorkbookName = txtCachedWBTemplate.Text;
                        pWSReport.SheetName = "";
                        pWSReport.WorksheetNameTemplate = "";
                    }
                    else {
                        // The full workbook path is split into folder and file name:
                        // "Reports\Q1.xlsx" gives "Reports" and "Q1.xlsx".
                        pWSReport.WorkbookPath = System.IO.Path.GetDirectoryName(txtReportWorkbook.Text);
                        pWSReport.WorkbookName = System.IO.Path.GetFileName(txtReportWorkbook.Text);
                        pWSReport.SheetName = txtReportWorksheet.Text;
                        pWSReport.WorksheetNameTemplate = txtTemplateWSName.Text;
                    }
                    // The label is rebuilt from the saved fields. The report's collection key is
                    // not updated here; it stays the node's name, which removal uses.
                    SelectedNode.Text = "[" + pWSReport.WorkbookName + "]" + pWSReport.SheetName;
                    break;
                case "WBFixedFilters":
                // Book-level and workbook-level fixed filters are saved the same way; the current
                // view is taken from the slicer grid's Tag.
                case "BookFixedFilters":
                    dFBookFilters pWSF=(dFBookFilters)sBN.Node;
                    pWSF.Model = ((ComboBoxItem)cboModel.SelectedItem).Value.ToString();
                    pWSF.FilterView = (dFCurrentView)dgvReportSlicer.Tag;
                    break;
                case "WBDynamicFilter":
                    dFDynamicFilter pWS= (dFDynamicFilter)sBN.Node;
                    pWS.IterateToSheets = rdoToWorksheet.Checked;
                    if (cboDimension.SelectedItem != null)
                    {
                        pWS.Dimension = ((ComboBoxItem)cboDimension.SelectedItem).Value.ToString();
                    }
                    // The label is set from Dimension even when no dimension is selected, so it
                    // keeps the filter's earlier value.
                    SelectedNode.Text = pWS.Dimension;
                    // Text that does not parse as an integer, such as "abc" or an empty box, falls
                    // back to one level; "3" gives 3.
                    if (!int.TryParse(txtExpandLevels.Text, out pWS.ExpandLevels))
                    {
                        pWS.ExpandLevels = 1;
                    }
                    pWS.ExcludeCurrentMember = chkExcludeCurrentMbr.Checked;
                    pWS.IncludeParentLevelMembers = rdoIncludeParentLevel.Checked;
                    // The checked radio button picks the type. Expand takes its members from
                    // txtMember.Tag and List from lstMember.Tag. Range gets an empty member list
                    // plus the chosen named range. Only Expand keeps the exclude-leaf setting.
                    if (rdoExpand.Checked)
                    {
                        pWS.Type = "Expand";
                        pWS.MemberList = (OrderedDictionary)txtMember.Tag;
                        pWS.CacheExcludeLeafMembers = chkExcludeLeafMembers.Checked;
                    }
                    else if (rdoList.Checked)
                    {
                        pWS.Type = "List";
                        pWS.MemberList = (OrderedDictionary)lstMember.Tag;
                        pWS.CacheExcludeLeafMembers = false;
                    }
                    else 
                    {
                        pWS.Type = "Range";
                        pWS.MemberList = new OrderedDictionary();
                        pWS.NamedRange = ((ComboBoxItem)cboNamedRange.SelectedItem).Value.ToString();
                        pWS.CacheExcludeLeafMembers = false; 
                    }
                    break;
            }
        }
    }
}
