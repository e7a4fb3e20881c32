/*
 * Drives the details panel of a book-publishing tree. Selecting a node hides every group box, then
 * fills and shows the one that matches the node's NodeType, using the object held in the node's
 * Tag. InitializeControls fills the model, list, dimension and named-range combos. The slicer grid
 * keeps its current view (or dynamic filter) in its own Tag, where RefreshSlicerGrid and
 * ReportGridCellClick read it. Saving first writes the selected node back through SaveNodeDetails,
 * then validates the workbooks, stores the book's XML and keeps the GUID that comes back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Windows.Forms;

namespace pelroNix
{
    public partial class frmBookPublisher : System.Windows.Forms.Form
    {
        /// <summary>
        /// Each node's Tag must hold a dFBookPublisherNode whose Node object matches its NodeType,
        /// because every case casts Node directly and a mismatch throws InvalidCastException.
        /// </summary>
        private void TreeViewAfterSelect(object sender, TreeViewEventArgs e)
        {
            // When nothing is selected, for example while the tree is being cleared, the panels
            // are left exactly as they were.
            if (treeViewBook.SelectedNode == null)
            {
                return;
            }

            dFBookFilters dFBookFilters;

            TreeNode s = treeViewBook.SelectedNode;
            dFBookPublisherNode dFBookPublisherNode = (dFBookPublisherNode)s.Tag;

            // Hiding all six boxes first means only the box for the matched case ends up visible,
            // and a NodeType that matches no case shows none.
            gbBook.Visible = false;
            gbFixedFilters.Visible = false;
            gbBookEmail.Visible = false;
            gbReport.Visible = false;
            gbWorkbook.Visible = false;
            gbDynamicFilter.Visible = false;

            switch (dFBookPublisherNode.NodeType)
            {
                case "Book":
                    dFBook dFBook = (dFBook)dFBookPublisherNode.Node;

                    txtPublishPath.Text = dFBook.PublishPath;
                    chkBookOutline.Checked = dFBook.CreateOutline;
                    chkPublishIndex.Checked = dFBook.CreatePublishedFileIndex;
                    chkClearReports.Checked = dFBook.ClearFolder;
                    chkEmailReports.Checked = dFBook.EmailReports;
                    chkUseCachedReports.Checked = dFBook.UseCachedReports;

                    // FindStringExact returns -1 when the book's list label is not in the combo,
                    // so the selection is cleared instead of keeping the previous book's choice.
                    cbodFLists.SelectedIndex = cbodFLists.FindStringExact(dFBook.ZallaNorListLabel);

                    gbBook.Visible = true;
                    break;

                case "BookEmail":
                    dFBookEmail dFBookEmail = (dFBookEmail)dFBookPublisherNode.Node;
                    txtBookEmailSendto.Text = dFBookEmail.Sendto;
                    txtBookEmailSubject.Text = dFBookEmail.Subject;
                    txtBookEmailMessage.Text = dFBookEmail.Message;

                    gbBookEmail.Visible = true;
                    break;

                case "Workbook":
                    dFBookWorkbook dFBookWorkbook = (dFBookWorkbook)dFBookPublisherNode.Node;
                    txtPublishFileName.Text = dFBookWorkbook.PublishFileName;
                    // Both radios are driven from one string: "XLS" checks the Excel one and "PDF"
                    // the other, while any other value leaves both unchecked.
                    rdoExcelWB.Checked = dFBookWorkbook.OutputFormat == "XLS";
                    rdoPDF.Checked = dFBookWorkbook.OutputFormat == "PDF";
                    chkWBDisabled.Checked = dFBookWorkbook.Disabled;
                    chkCreateIndexPublishedWS.Checked = dFBookWorkbook.CreateIndexPublishedWS;
                    chkSortWSTabs.Checked = dFBookWorkbook.SortWSTabs;

                    txtEmailSendTo.Text = dFBookWorkbook.Email.Sendto;
                    txtEmailSubject.Text = dFBookWorkbook.Email.Subject;
                    txtEmailMessage.Text = dFBookWorkbook.Email.Message;

                    gbWorkbook.Visible = true;
                    break;

                case "Worksheet":
                    dFBookReport dFBookReport = (dFBookReport)dFBookPublisherNode.Node;
                    // A worksheet node must sit two levels under its workbook node, because the
                    // grandparent's Tag is cast here.
                    dFBookPublisherNode dFBookPublisherNodeWorkbook = (dFBookPublisherNode)treeViewBook.SelectedNode.Parent.Parent.Tag;

                    chkWorksheetDisabled.Checked = dFBookReport.Disabled;
                    // The book-level UseCachedReports flag, not anything on the report, decides
                    // which set of text boxes is filled, and the other set keeps whatever text it
                    // already had.
                    if (currentBook.UseCachedReports)
                    {
                        txtPublishedCachePath.Text = dFBookReport.WorkbookPath;
                        txtCachedWBTemplate.Text = dFBookReport.WorkbookName;
                    }
                    else
                    {
                        // Path and name are joined with a backslash, so "C:\Reports" and
                        // "Sales.xlsx" display as "C:\Reports\Sales.xlsx", and an empty path gives
                        // "\Sales.xlsx".
                        txtReportWorkbook.Text = dFBookReport.WorkbookPath + "\\" + dFBookReport.WorkbookName;
                        txtReportWorksheet.Text = dFBookReport.SheetName;
                        txtTemplateWSName.Text = dFBookReport.WorksheetNameTemplate;
                    }


                    gbReport.Visible = true;
                    break;

                case "WBFixedFilters":
                    dFBookFilters = (dFBookFilters)dFBookPublisherNode.Node;

                    // The grid's Tag carries the filter view itself, so RefreshSlicerGrid and
                    // ReportGridCellClick edit it in place.
                    dgvReportSlicer.Tag = dFBookFilters.FilterView;

                    // The Tag records which filter level is being edited, and ModelComboChanged
                    // reads it to decide whether "<Current Model>" falls back to the book's own
                    // model.
                    cboModel.Tag = dFBookPublisherNode.NodeType;
                    // Resetting to -1 before the lookup makes the index change even when two nodes
                    // use the same model, so handlers tied to the index change run again for this
                    // node.
                    cboModel.SelectedIndex = -1;
                    cboModel.SelectedIndex = cboModel.FindStringExact(dFBookFilters.Model);

                    gbFixedFilters.Visible = true;
                    break;
                // Same steps as the workbook-level case, except that the combo's Tag marks the
                // book level, so "<Current Model>" skips the book fallback in ModelComboChanged.
                case "BookFixedFilters":
                    dFBookFilters = (dFBookFilters)dFBookPublisherNode.Node;

                    dgvReportSlicer.Tag = dFBookFilters.FilterView;

                    cboModel.Tag = dFBookPublisherNode.NodeType;
                    cboModel.SelectedIndex = -1;
                    cboModel.SelectedIndex = cboModel.FindStringExact(dFBookFilters.Model);

                    gbFixedFilters.Visible = true;
                    break;
                case "WBDynamicFilter":
                    dFDynamicFilter dFDynamicFilter = (dFDynamicFilter)dFBookPublisherNode.Node;
                    // For dynamic filters the grid's Tag holds the dFDynamicFilter itself, not a
                    // dFCurrentView.
                    dgvReportSlicer.Tag = dFDynamicFilter;
                    gbDynamicFilter.Visible = true;

                    // The model is resolved in two steps. If the workbook's fixed-filter model is
                    // "<Current Model>", the book's model is used. If that is also "<Current
                    // Model>", the application's SelectedCube is used. So a workbook set to
                    // "<Current Model>" under a book set to "Sales" resolves to "Sales".
                    dFBookWorkbook = (dFBookWorkbook)((dFBookPublisherNode)(treeViewBook.SelectedNode.Parent.Parent.Tag)).Node;
                    string Model = dFBookWorkbook.FixedFilters.Model == "<Current Model>"
                        ? currentBook.FixedFilters.Model
                        : dFBookWorkbook.FixedFilters.Model;
                    Model = Model == "<Current Model>"
                        ? dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].SelectedCube
                        : Model;
                    // The dimension combo's Tag keeps the resolved model name rather than the
                    // placeholder.
                    cboDimension.Tag = Model;

                    rdoToWorksheet.Checked = dFDynamicFilter.IterateToSheets;
                    rdoToWorkbook.Checked = !dFDynamicFilter.IterateToSheets;


                    DataTable dfd;
                    // dFModelInfo must have an entry for the resolved model, and each row's
                    // "Dimension" column becomes one combo item, in row order.
                    dfd = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModelInfo[Model].dFDimensions;
                    cboDimension.Items.Clear();
                    for (int i = 0; i < dfd.Rows.Count; i++)
                    {
                        cboDimension.Items.Add(dfd.Rows[i]["Dimension"].ToString().Fixlabel(dfd.Rows[i]["Dimension"].ToString()));
                    }

                    // The filter's dimension is selected only after the refill. A dimension
                    // missing from the model leaves the index at -1.
                    cboDimension.SelectedIndex = cboDimension.FindStringExact(dFDynamicFilter.Dimension);

                    // Type decides which member control is shown. A Type other than these three
                    // leaves visibility and radios as the previous node set them.
                    switch (dFDynamicFilter.Type)
                    {
                        case "Expand":
                            btnMemberSelect.Visible = true;
                            txtMember.Visible = true;
                            lstMember.Visible = false;
                            cboNamedRange.Visible = false;
                            rdoExpand.Checked = true;

                            // The Tag keeps the whole member list, while the text box shows only
                            // the first member's label.
                            txtMember.Tag = dFDynamicFilter.MemberList;
                            txtExpandLevels.Text = dFDynamicFilter.ExpandLevels.ToString();
                            chkExcludeCurrentMbr.Checked = dFDynamicFilter.ExcludeCurrentMember;
                            rdoIncludeParentLevel.Checked = dFDynamicFilter.IncludeParentLevelMembers;
                            rdoIncludeBaseLevel.Checked = !dFDynamicFilter.IncludeParentLevelMembers;
                            // Leaf-member exclusion is offered only for cached reports. Otherwise
                            // it is hidden and forced off, so no stale tick carries over.
                            if (currentBook.UseCachedReports)
                            {
                                chkExcludeLeafMembers.Visible = true;
                                chkExcludeLeafMembers.Checked = dFDynamicFilter.CacheExcludeLeafMembers;
                            }
                            else
                            {
                                chkExcludeLeafMembers.Visible = false;
                                chkExcludeLeafMembers.Checked = false;
                            }

                            // With no members, the placeholder "<Current View Member>" is shown.
                            // Otherwise position 0 of the OrderedDictionary is read through its
                            // integer indexer.
                            if (dFDynamicFilter.MemberList.Count == 0)
                            {
                                txtMember.Text = "<Current View Member>";
                            }
                            else
                            {
                                txtMember.Text = ((dFMember)dFDynamicFilter.MemberList[0]).Label;
                            }
                            break;
                        case "List":
                            chkExcludeLeafMembers.Visible = false;
                            chkExcludeLeafMembers.Checked = false;

                            btnMemberSelect.Visible = true;
                            lstMember.Visible = true;
                            txtMember.Visible = false;
                            cboNamedRange.Visible = false;

                            rdoList.Checked = true;

                            FillMemberList(dFDynamicFilter.MemberList);
                            break;
                        case "Range":
                            chkExcludeLeafMembers.Visible = false;
                            chkExcludeLeafMembers.Checked = false;

                            cboNamedRange.Visible = true;
                            btnMemberSelect.Visible = false;
                            txtMember.Visible = false;
                            lstMember.Visible = false;

                            rdoNamedRange.Checked = true;
                            cboNamedRange.SelectedIndex = cboNamedRange.FindStringExact(dFDynamicFilter.NamedRange);
                            break;
                    }
                    break;
            }
            return;
        }

        /// <summary>
        /// Fills lstMember with each dFMember's label in the dictionary's insertion order, keeps
        /// the dictionary in the list's Tag and selects the first entry. A null dictionary returns
        /// before anything is cleared, so the previous items and Tag stay. Every value must be a
        /// dFMember, or the foreach cast throws.
        /// </summary>
        private void FillMemberList(OrderedDictionary setMemberNames)
        {

            if (setMemberNames == null)
            {
                return;
            }
            lstMember.Items.Clear();
            foreach (dFMember dfm in setMemberNames.Values)
            {
                int i = lstMember.Items.Add(dfm.Label);
            }
            lstMember.Tag = setMemberNames;
            if (setMemberNames.Count > 0)
            {
                lstMember.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Reads the dFCurrentView from the grid's Tag and hands it by ref to SetSlicertoCVMember
        /// for the new model, then rebuilds one row per slicer dimension.
        /// </summary>
        private void RefreshSlicerGrid(string newModel)
        {
            dFCurrentView parsedDFCV = (dFCurrentView)dgvReportSlicer.Tag;

            dFGlobals.SetSlicertoCVMember(newModel, ref parsedDFCV);


            dgvReportSlicer.Rows.Clear();
            foreach (
                KeyValuePair<string, CloneableList<dFMember>> item 
                in parsedDFCV.Slicer)
            {
                // Only the first member of each slicer entry is shown, so each entry needs at
                // least one member or the index throws.
                dgvReportSlicer.Rows.Add(item.Value[0].Dimension, item.Value[0].Label);
            }

            // Writing the view back keeps the grid's Tag pointing at the instance
            // SetSlicertoCVMember left in the ref variable.
            dgvReportSlicer.Tag = parsedDFCV;
        }

        /// <summary>
        /// Sets up the four combos as owner-drawn drop-down lists that share
        /// dFGlobals.Combobox_DrawItem, fills them, then hooks the three filter-type radios to
        /// OnDisplayModeChanged.
        /// </summary>
        private void InitializeControls(object sender, EventArgs e)
        {
            cboModel.DropDownStyle = ComboBoxStyle.DropDownList;
            cboModel.DrawMode = DrawMode.OwnerDrawFixed;
            cboModel.DrawItem += new DrawItemEventHandler(dFGlobals.Combobox_DrawItem);

            // The placeholder goes in first, so index 0 of the model combo always stands for
            // "<Current Model>". The returned index is overwritten by the loop counter straight
            // after.
            int i = cboModel.Items.Add("<Current Model>".Fixlabel("Current Model"));
            cboModel.ValueMember = "Value";
            cboModel.DisplayMember = "Text";

            string ModelName;
            for (i = 0; i < dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModels.Rows.Count; i++)
            {
                ModelName = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModels.Rows[i]["Label"].ToString();
                cboModel.Items.Add(ModelName.Fixlabel(ModelName));
            }

            cbodFLists.DropDownStyle = ComboBoxStyle.DropDownList;
            cbodFLists.DrawMode = DrawMode.OwnerDrawFixed;
            cbodFLists.DrawItem += new DrawItemEventHandler(dFGlobals.Combobox_DrawItem);
            cbodFLists.ValueMember = "Value";
            cbodFLists.DisplayMember = "Text";

            // An empty leading entry comes before the lists from GetApplicationData. A null table
            // leaves just that entry.
            i = cbodFLists.Items.Add("".Fixlabel("False"));

            DataTable dataTable = dFGlobals.GetApplicationData("LISTS", "");
            if (dataTable != null)
            {
                foreach (DataRow dfr in dataTable.Rows)
                {
                    cbodFLists.Items.Add(dfr["Label"].ToString().Fixlabel(dfr["Label"].ToString()));
                }
            }


            cbodFLists.SelectedIndex = 0;
            if (cbodFLists.Items.Count > 0)
            {
                cbodFLists.Enabled = true;
            }



            cboDimension.DropDownStyle = ComboBoxStyle.DropDownList;
            cboDimension.DrawMode = DrawMode.OwnerDrawFixed;
            cboDimension.DrawItem += new DrawItemEventHandler(dFGlobals.Combobox_DrawItem);
            cboDimension.ValueMember = "Value";
            cboDimension.DisplayMember = "Text";

            cboNamedRange.DropDownStyle = ComboBoxStyle.DropDownList;
            cboNamedRange.DrawMode = DrawMode.OwnerDrawFixed;
            cboNamedRange.DrawItem += new DrawItemEventHandler(dFGlobals.Combobox_DrawItem);
            cboNamedRange.ValueMember = "Value";
            cboNamedRange.DisplayMember = "Text";
            // A blank first entry comes before the named ranges found by FindAllNamedRangesLike,
            // so selected index 0 is the blank one.
            i = cboNamedRange.Items.Add("".Fixlabel(""));

            foreach (KeyValuePair<string, string> key in dFGlobals.FindAllNamedRangesLike("DF_", "ALL"))
            {
                i = cboNamedRange.Items.Add(key.Key.Fixlabel(key.Key));
            }
            cboNamedRange.SelectedIndex = 0;

            // The radio handlers are attached only after the combos are filled. All three radios
            // share one handler.
            rdoExpand.CheckedChanged += new EventHandler(OnDisplayModeChanged);
            rdoList.CheckedChanged += new EventHandler(OnDisplayModeChanged);
            rdoNamedRange.CheckedChanged += new EventHandler(OnDisplayModeChanged);
            // Users cannot type into the member box. Its value lives in its Tag.
            txtMember.ReadOnly = true;

        }

        /// <summary>
        /// The grid's Tag is cast to dFCurrentView, so this expects the fixed-filter view stored
        /// when a filter node was selected. The grid is passed with false as the third argument.
        /// </summary>
        private void ReportGridCellClick(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView tmpGrid = (DataGridView)sender;
            dFGlobals.SelectSlicer(tmpGrid, (dFCurrentView)tmpGrid.Tag, false);
        }

        /// <summary>
        /// Turns the chosen model into a real name and stores it in the shared
        /// dFGlobals.PropertyGridModel before rebuilding the grid. For a workbook filter with book
        /// model "Finance", choosing "&lt;Current Model&gt;" gives "Finance". At book level, or
        /// when the book's model is itself the placeholder, the application's SelectedCube is used.
        /// </summary>
        private void ModelComboChanged(object sender, EventArgs e)
        {
            // An index of -1 occurs when TreeViewAfterSelect resets the combo, and skipping it
            // avoids rebuilding the grid with no model.
            if (cboModel.SelectedIndex != -1)
            {
                // The comparison relies on the item's display Text being the literal placeholder
                // string.
                string tmpModel = ((ComboBoxItem)cboModel.SelectedItem).Text;
                if ((string)cboModel.Tag == "WBFixedFilters")
                {
                    if (tmpModel == "<Current Model>")
                    {
                        tmpModel = currentBook.FixedFilters.Model;
                    }
                }
                dFGlobals.PropertyGridModel = tmpModel == "<Current Model>"
                    ? dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].SelectedCube
                    : tmpModel;
                RefreshSlicerGrid(dFGlobals.PropertyGridModel);
            }
        }

        private void BrowsePublishPathClick(object sender, EventArgs e)
        {
            // Cancelling the dialog leaves the existing path untouched.
            FolderBrowserDialog pathDialog = new FolderBrowserDialog();
            if (pathDialog.ShowDialog() == DialogResult.OK)
            {
                txtPublishPath.Text = pathDialog.SelectedPath;
            }
        }

        /// <summary>
        /// The form closes with OK only when validation passes. dFAction tells the caller to save.
        /// </summary>
        private void SaveButtonClick(object sender, EventArgs e)
        {
            if (!ValidatePublication())
            {
                return;
            }
            dFAction = "Save";
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        /// <summary>
        /// SaveNodeDetails runs first, so edits in the open panel reach currentBook before the
        /// checks and the XML. Workbook checks apply only when ZallaNorListLabel is empty: at least
        /// one workbook must exist, and none may keep the "[Empty Workbook]" file name.
        /// </summary>
        private bool ValidatePublication()
        {
            // Save current node
            SaveNodeDetails(treeViewBook.SelectedNode);

            if (currentBook.ZallaNorListLabel == "")
            {
                if (currentBook.Workbooks.Count == 0)
                {
                    DialogResult q = MessageBox.Show("You must define at least one Workbook to publish!", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                foreach (DictionaryEntry de in currentBook.Workbooks)
                {
                    if (((dFBookWorkbook)de.Value).PublishFileName == "[Empty Workbook]")
                    {
                        DialogResult q = MessageBox.Show("You must define a Publish to FileName for the '[Empty Workbook]'", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return false;
                    }
                }

            }
            // The book's current GUID goes in and the returned one replaces it, so later saves use
            // what fSetXML handed back.
            currentBook.GUID = dFGlobals.dFXMLParts.fSetXML("", currentBook.GUID, currentBook.GetXML());
            return true;
        }

        /// <summary>
        /// Returns an empty dFBook when no BookPublishGUID is stored. Otherwise it loads the
        /// definition under that GUID.
        /// </summary>
        private dFBook LoadBookPublish()
        {
            dFBook tmpBook = new dFBook();
            if (dFGlobals.dFXMLParts.BookPublishGUID == "")
            {
                return tmpBook;
            }
            tmpBook.LoadDefinition(dFGlobals.dFXMLParts.BookPublishGUID);
            return tmpBook;
        }
    }
}
