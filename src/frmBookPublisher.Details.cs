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
        private void TreeViewAfterSelect(object sender, TreeViewEventArgs e)
        {
            if (bookTree.SelectedNode == null)
            {
                return;
            }

            dFBookFilters dFBookFilters;

            TreeNode s = bookTree.SelectedNode;
            dFBookPublisherNode dFBookPublisherNode = (dFBookPublisherNode)s.Tag;

            // Hide every settings panel first so only the one for the chosen node shows; the cases
            // below turn one back on.
            workbookGroup.Visible = false;
            emailGroup.Visible = false;
            smtpGroup.Visible = false;
            filterGroup.Visible = false;
            reportGroup.Visible = false;
            sheetGroup.Visible = false;

            // Each node carries a dFBookPublisherNode in its Tag, and NodeType picks which cast of
            // Node is valid; a NodeType matching no case leaves every panel hidden.
            switch (dFBookPublisherNode.NodeType)
            {
                case "Book":
                    dFBook dFBook = (dFBook)dFBookPublisherNode.Node;

                    publishPathBox.Text = dFBook.PublishPath;
                    createOutlineCheck.Checked = dFBook.CreateOutline;
                    createIndexCheck.Checked = dFBook.CreatePublishedFileIndex;
                    clearFolderCheck.Checked = dFBook.ClearFolder;
                    attachPdfCheck.Checked = dFBook.EmailReports;
                    cacheEnabledCheck.Checked = dFBook.UseCachedReports;

                    emailFormatCombo.SelectedIndex = emailFormatCombo.FindStringExact(dFBook.ZallaNorListLabel);

                    workbookGroup.Visible = true;
                    break;

                case "BookEmail":
                    dFBookEmail dFBookEmail = (dFBookEmail)dFBookPublisherNode.Node;
                    bookEmailSendToBox.Text = dFBookEmail.Sendto;
                    bookEmailSubjectBox.Text = dFBookEmail.Subject;
                    bookEmailMessageBox.Text = dFBookEmail.Message;

                    smtpGroup.Visible = true;
                    break;

                case "Workbook":
                    dFBookWorkbook dFBookWorkbook = (dFBookWorkbook)dFBookPublisherNode.Node;
                    publishFileNameBox.Text = dFBookWorkbook.PublishFileName;
                    saveFileRadio.Checked = dFBookWorkbook.OutputFormat == "XLS";
                    sendEmailRadio.Checked = dFBookWorkbook.OutputFormat == "PDF";
                    sendCopyCheck.Checked = dFBookWorkbook.Disabled;
                    cacheAutoCheck.Checked = dFBookWorkbook.CreateIndexPublishedWS;
                    enabledCheck.Checked = dFBookWorkbook.SortWSTabs;

                    messageBox.Text = dFBookWorkbook.Email.Sendto;
                    recipientBox.Text = dFBookWorkbook.Email.Subject;
                    subjectBox.Text = dFBookWorkbook.Email.Message;

                    reportGroup.Visible = true;
                    break;

                case "Worksheet":
                    dFBookReport dFBookReport = (dFBookReport)dFBookPublisherNode.Node;
                    // A worksheet node sits two levels below its workbook node, so Parent.Parent
                    // is assumed to exist here.
                    dFBookPublisherNode dFBookPublisherNodeWorkbook = (dFBookPublisherNode)bookTree.SelectedNode.Parent.Parent.Tag;

                    includeHiddenCheck.Checked = dFBookReport.Disabled;
                    // With cached reports the path and name go to the cache boxes; otherwise the
                    // path and name are joined with a backslash, so "C:\Books" and "Sales.xlsx"
                    // show as "C:\Books\Sales.xlsx".
                    if (currentBook.UseCachedReports)
                    {
                        cachePathBox.Text = dFBookReport.WorkbookPath;
                        cacheBox.Text = dFBookReport.WorkbookName;
                    }
                    else
                    {
                        filterNameBox.Text = dFBookReport.WorkbookPath + "\\" + dFBookReport.WorkbookName;
                        filterValueBox.Text = dFBookReport.SheetName;
                        dimensionBox.Text = dFBookReport.WorksheetNameTemplate;
                    }


                    filterGroup.Visible = true;
                    break;

                case "WBFixedFilters":
                    dFBookFilters = (dFBookFilters)dFBookPublisherNode.Node;

                    // The grid's Tag holds the view that the grid edits; RefreshSlicerGrid and the
                    // cell click handler read it back from here.
                    filtersGrid.Tag = dFBookFilters.FilterView;

                    // The node type is kept on the combo so the model change handler can tell
                    // workbook filters from book filters.
                    formatCombo.Tag = dFBookPublisherNode.NodeType;
                    // Resetting to -1 before choosing the model makes the selection change even
                    // when the same model is chosen again, so the change handler refreshes the
                    // filter grid for this node.
                    formatCombo.SelectedIndex = -1;
                    formatCombo.SelectedIndex = formatCombo.FindStringExact(dFBookFilters.Model);

                    emailGroup.Visible = true;
                    break;
                case "BookFixedFilters":
                    dFBookFilters = (dFBookFilters)dFBookPublisherNode.Node;

                    filtersGrid.Tag = dFBookFilters.FilterView;

                    formatCombo.Tag = dFBookPublisherNode.NodeType;
                    formatCombo.SelectedIndex = -1;
                    formatCombo.SelectedIndex = formatCombo.FindStringExact(dFBookFilters.Model);

                    emailGroup.Visible = true;
                    break;
                case "WBDynamicFilter":
                    dFDynamicFilter dFDynamicFilter = (dFDynamicFilter)dFBookPublisherNode.Node;
                    filtersGrid.Tag = dFDynamicFilter;
                    sheetGroup.Visible = true;

                    // A dynamic filter node also sits two levels below its workbook node; that
                    // workbook's fixed filters decide which model the dimensions come from.
                    dFBookWorkbook = (dFBookWorkbook)((dFBookPublisherNode)(bookTree.SelectedNode.Parent.Parent.Tag)).Node;
                    // "<Current Model>" is resolved in two steps: a workbook set to it takes the
                    // book's model, and if the book is also set to it, the application's selected
                    // cube is used.
                    string Model = dFBookWorkbook.FixedFilters.Model == "<Current Model>"
                        ? currentBook.FixedFilters.Model
                        : dFBookWorkbook.FixedFilters.Model;
                    Model = Model == "<Current Model>"
                        ? dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].SelectedCube
                        : Model;
                    dimensionCombo.Tag = Model;

                    iterateSheetsRadio.Checked = dFDynamicFilter.IterateToSheets;
                    excelRadio.Checked = !dFDynamicFilter.IterateToSheets;


                    DataTable dfd;
                    // Throws if the resolved model has no entry in dFModelInfo.
                    dfd = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModelInfo[Model].dFDimensions;
                    dimensionCombo.Items.Clear();
                    for (int i = 0; i < dfd.Rows.Count; i++)
                    {
                        dimensionCombo.Items.Add(dfd.Rows[i]["Dimension"].ToString().Fixlabel(dfd.Rows[i]["Dimension"].ToString()));
                    }

                    // FindStringExact returns -1 when the stored dimension is not in the list,
                    // which leaves no dimension selected.
                    dimensionCombo.SelectedIndex = dimensionCombo.FindStringExact(dFDynamicFilter.Dimension);

                    // Each filter type shows its own input: Expand uses the member box and browse
                    // button, List uses the member list and browse button, Range uses the named
                    // range combo. An unknown type changes no control.
                    switch (dFDynamicFilter.Type)
                    {
                        case "Expand":
                            browseButton.Visible = true;
                            expandMembersBox.Visible = true;
                            listMembersBox.Visible = false;
                            listCombo.Visible = false;
                            expandTypeRadio.Checked = true;

                            expandMembersBox.Tag = dFDynamicFilter.MemberList;
                            expandLevelsBox.Text = dFDynamicFilter.ExpandLevels.ToString();
                            autoRefreshCheck.Checked = dFDynamicFilter.ExcludeCurrentMember;
                            exportAllRadio.Checked = dFDynamicFilter.IncludeParentLevelMembers;
                            singleReportRadio.Checked = !dFDynamicFilter.IncludeParentLevelMembers;
                            // The leaf exclusion option only applies with cached reports;
                            // otherwise it is hidden and cleared so no stale value remains.
                            if (currentBook.UseCachedReports)
                            {
                                cacheExcludeLeafCheck.Visible = true;
                                cacheExcludeLeafCheck.Checked = dFDynamicFilter.CacheExcludeLeafMembers;
                            }
                            else
                            {
                                cacheExcludeLeafCheck.Visible = false;
                                cacheExcludeLeafCheck.Checked = false;
                            }

                            // An empty member list stands for the member of the current view, and
                            // only the first member's label is shown.
                            if (dFDynamicFilter.MemberList.Count == 0)
                            {
                                expandMembersBox.Text = "<Current View Member>";
                            }
                            else
                            {
                                expandMembersBox.Text = ((dFMember)dFDynamicFilter.MemberList[0]).Label;
                            }
                            break;
                        case "List":
                            cacheExcludeLeafCheck.Visible = false;
                            cacheExcludeLeafCheck.Checked = false;

                            browseButton.Visible = true;
                            listMembersBox.Visible = true;
                            expandMembersBox.Visible = false;
                            listCombo.Visible = false;

                            htmlRadio.Checked = true;

                            FillMemberList(dFDynamicFilter.MemberList);
                            break;
                        case "Range":
                            cacheExcludeLeafCheck.Visible = false;
                            cacheExcludeLeafCheck.Checked = false;

                            listCombo.Visible = true;
                            browseButton.Visible = false;
                            expandMembersBox.Visible = false;
                            listMembersBox.Visible = false;

                            csvRadio.Checked = true;
                            listCombo.SelectedIndex = listCombo.FindStringExact(dFDynamicFilter.NamedRange);
                            break;
                    }
                    break;
            }
            return;
        }

        private void FillMemberList(OrderedDictionary setMemberNames)
        {

            // A null list leaves the list box and its Tag as they were.
            if (setMemberNames == null)
            {
                return;
            }
            listMembersBox.Items.Clear();
            // Members are added in the dictionary's insertion order, and the dictionary itself is
            // kept in Tag so later edits use the same object.
            foreach (dFMember dfm in setMemberNames.Values)
            {
                int i = listMembersBox.Items.Add(dfm.Label);
            }
            listMembersBox.Tag = setMemberNames;
            // Select the first member only when there is one; index 0 on an empty list box would
            // throw.
            if (setMemberNames.Count > 0)
            {
                listMembersBox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Parses the new model value into the view held in the grid's Tag, then rebuilds one row
        /// per slicer dimension.
        /// </summary>
        private void RefreshSlicerGrid(string newModel)
        {
            dFCurrentView parsedDFCV = (dFCurrentView)filtersGrid.Tag;

            dFGlobals.SetSlicertoCVMember(newModel, ref parsedDFCV);


            filtersGrid.Rows.Clear();
            foreach (
                KeyValuePair<string, CloneableList<dFMember>> item 
                in parsedDFCV.Slicer)
            {
                // Only the first member of each slicer entry is shown, so an entry with no members
                // would throw here.
                filtersGrid.Rows.Add(item.Value[0].Dimension, item.Value[0].Label);
            }

            // The parsed view is stored back because it is passed by ref and may have been
            // replaced.
            filtersGrid.Tag = parsedDFCV;
        }

        private void InitializeControls(object sender, EventArgs e)
        {
            formatCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            formatCombo.DrawMode = DrawMode.OwnerDrawFixed;
            formatCombo.DrawItem += new DrawItemEventHandler(dFGlobals.Combobox_DrawItem);

            // Index 0 of the model combo is always the "<Current Model>" entry, ahead of the
            // models of the current application.
            int i = formatCombo.Items.Add("<Current Model>".Fixlabel("Current Model"));
            formatCombo.ValueMember = "Value";
            formatCombo.DisplayMember = "Text";

            string ModelName;
            for (i = 0; i < dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModels.Rows.Count; i++)
            {
                ModelName = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModels.Rows[i]["Label"].ToString();
                formatCombo.Items.Add(ModelName.Fixlabel(ModelName));
            }

            emailFormatCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            emailFormatCombo.DrawMode = DrawMode.OwnerDrawFixed;
            emailFormatCombo.DrawItem += new DrawItemEventHandler(dFGlobals.Combobox_DrawItem);
            emailFormatCombo.ValueMember = "Value";
            emailFormatCombo.DisplayMember = "Text";

            // The first email format entry is an empty label, so a book with no list label selects
            // index 0.
            i = emailFormatCombo.Items.Add("".Fixlabel("False"));

            DataTable dataTable = dFGlobals.GetApplicationData("LISTS", "");
            if (dataTable != null)
            {
                foreach (DataRow dfr in dataTable.Rows)
                {
                    emailFormatCombo.Items.Add(dfr["Label"].ToString().Fixlabel(dfr["Label"].ToString()));
                }
            }


            // Index 0 always exists because the empty entry was added above, so this never throws.
            emailFormatCombo.SelectedIndex = 0;
            if (emailFormatCombo.Items.Count > 0)
            {
                emailFormatCombo.Enabled = true;
            }



            dimensionCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            dimensionCombo.DrawMode = DrawMode.OwnerDrawFixed;
            dimensionCombo.DrawItem += new DrawItemEventHandler(dFGlobals.Combobox_DrawItem);
            dimensionCombo.ValueMember = "Value";
            dimensionCombo.DisplayMember = "Text";

            listCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            listCombo.DrawMode = DrawMode.OwnerDrawFixed;
            listCombo.DrawItem += new DrawItemEventHandler(dFGlobals.Combobox_DrawItem);
            listCombo.ValueMember = "Value";
            listCombo.DisplayMember = "Text";
            // An empty first entry lets a range filter have no named range chosen; only ranges
            // with the "DF_" prefix follow.
            i = listCombo.Items.Add("".Fixlabel(""));

            foreach (KeyValuePair<string, string> key in dFGlobals.FindAllNamedRangesLike("DF_", "ALL"))
            {
                i = listCombo.Items.Add(key.Key.Fixlabel(key.Key));
            }
            listCombo.SelectedIndex = 0;

            // The display mode handlers are attached after the combos are filled, so filling them
            // does not raise these events.
            expandTypeRadio.CheckedChanged += new EventHandler(OnDisplayModeChanged);
            htmlRadio.CheckedChanged += new EventHandler(OnDisplayModeChanged);
            csvRadio.CheckedChanged += new EventHandler(OnDisplayModeChanged);
            expandMembersBox.ReadOnly = true;

        }

        private void ReportGridCellClick(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView tmpGrid = (DataGridView)sender;
            dFGlobals.SelectSlicer(tmpGrid, (dFCurrentView)tmpGrid.Tag, false);
        }

        private void ModelComboChanged(object sender, EventArgs e)
        {
            // Skip the -1 reset that TreeViewAfterSelect makes before choosing the real model.
            if (formatCombo.SelectedIndex != -1)
            {
                string tmpModel = ((ComboBoxItem)formatCombo.SelectedItem).Text;
                // For workbook filters "<Current Model>" first means the book's model; the
                // application's selected cube is used only when that is also "<Current Model>".
                if ((string)formatCombo.Tag == "WBFixedFilters")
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
            FolderBrowserDialog pathDialog = new FolderBrowserDialog();
            if (pathDialog.ShowDialog() == DialogResult.OK)
            {
                publishPathBox.Text = pathDialog.SelectedPath;
            }
        }

        private void SaveButtonClick(object sender, EventArgs e)
        {
            // The dialog result is set only after validation has passed and the book has been
            // stored.
            if (!ValidatePublication())
            {
                return;
            }
            dFAction = "Save";
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        /// <summary>
        /// Saves the open node's edits first so the checks below see them; returns false after
        /// telling the user what is missing.
        /// </summary>
        private bool ValidatePublication()
        {
            // Save current node
            SaveNodeDetails(bookTree.SelectedNode);

            // Workbook checks run only when no list label is set; with a list label the book is
            // stored without them.
            if (currentBook.ZallaNorListLabel == "")
            {
                if (currentBook.Workbooks.Count == 0)
                {
                    DialogResult q = MessageBox.Show("You must define at least one Workbook to publish!", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                foreach (DictionaryEntry de in currentBook.Workbooks)
                {
                    // "[Empty Workbook]" marks a workbook whose publish file name was never set.
                    if (((dFBookWorkbook)de.Value).PublishFileName == "[Empty Workbook]")
                    {
                        DialogResult q = MessageBox.Show("You must define a Publish to FileName for the '[Empty Workbook]'", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return false;
                    }
                }

            }
            // The definition is stored under the book's GUID, and the returned GUID is kept so
            // later saves use the same entry.
            currentBook.GUID = dFGlobals.dFXMLParts.fSetXML("", currentBook.GUID, currentBook.GetXML());
            return true;
        }

        private dFBook LoadBookPublish()
        {
            dFBook tmpBook = new dFBook();
            // With no stored GUID a new, empty book is returned.
            if (dFGlobals.dFXMLParts.BookPublishGUID == "")
            {
                return tmpBook;
            }
            tmpBook.LoadDefinition(dFGlobals.dFXMLParts.BookPublishGUID);
            return tmpBook;
        }
    }
}
