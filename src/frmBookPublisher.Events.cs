/*
 * Event handlers for a book-publishing form that store the user's member selection in control Tags
 * as an OrderedDictionary of dFMember, either in txtMember (Expand mode) or lstMember (List mode).
 * The display-mode radio buttons decide which controls are visible, and the member picker reads
 * that visibility to decide which Tag to edit and which flags to pass to dFLoad. Choosing a report
 * re-keys the selected tree node and its entry in the parent's Reports collection at the same
 * index, so the tree order and the collection order stay matched. The move buttons swap entries at
 * one index in both lstMember.Items and lstMember.Tag, which relies on both holding members in the
 * same order.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;
using Helpers;

namespace pelroNix
{
    public partial class frmBookPublisher : Form
    {
        /// <summary>
        /// Acts only when the sender is now checked, so a sender that was just cleared changes
        /// nothing. All mode-specific controls are hidden first, then only those for the chosen
        /// mode are shown.
        /// </summary>
        private void OnDisplayModeChanged(object sender, EventArgs e)
        {
            RadioButton rb = (RadioButton)sender;
            if (rb.Checked)
            {
                gbExpandOptions.Visible = false;
                cboNamedRange.Visible = false;
                lstMember.Visible = false;
                txtMember.Visible = false;
                btnMemberSelect.Visible = false;
                btnShiftDown.Visible = false;
                btnShiftUp.Visible = false;
                chkExcludeLeafMembers.Visible = false;

                string buttonText = rb.Text;
                // Any button text other than "Expand" or "List" falls through to named-range mode.
                if (buttonText == "Expand")
                {
                    txtMember.Visible = true;
                    gbExpandOptions.Visible = true;
                    btnMemberSelect.Visible = true;
                    // A null Tag means no member has been picked yet. Seeding an empty dictionary
                    // and placeholder text keeps later reads of the Tag from getting null.
                    if (txtMember.Tag == null)
                    {
                        txtMember.Text = "<Current View Member>";
                        txtMember.Tag = new OrderedDictionary();
                    }
                    // The leaf-exclusion option appears only when the current book uses cached
                    // reports.
                    if (currentBook.UseCachedReports) chkExcludeLeafMembers.Visible = true;
                }
                else if (buttonText == "List")
                {
                    lstMember.Visible = true;
                    btnMemberSelect.Visible = true;
                    btnShiftDown.Visible = true;
                    btnShiftUp.Visible = true;
                }
                else
                    cboNamedRange.Visible = true;
            }
        }

        private void OnSelectMembersClicked(object sender, EventArgs e)
        {
            if (cboDimension.SelectedItem == null)
            {
                MessageBox.Show("You must first select a dimension!", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                cboDimension.Focus();
                return;
            }

            OrderedDictionary selectedMembers;
            string dimension = ComboBoxItemCast.Cast(cboDimension.SelectedItem).Value.ToString();
            // The combo's Tag holds the model name used to find the time hierarchies passed to
            // dFLoad.
            string modelName = (string)cboDimension.Tag;

            String whichControls = "Expand";
            // The mode is taken from lstMember visibility, which OnDisplayModeChanged sets. In
            // named-range mode the Expand branch runs and reads txtMember.Tag.
            if (lstMember.Visible)
            {
                whichControls = "List";
                selectedMembers = (OrderedDictionary)lstMember.Tag;
            }
            else
            {
                selectedMembers = (OrderedDictionary)txtMember.Tag;
            }

            if (selectedMembers == null)
            {
                selectedMembers = new OrderedDictionary();
            }

            frmMemberSelect fS = new frmMemberSelect();
            fS.StartPosition = FormStartPosition.CenterParent;

            // The picker edits a clone, so cancelling leaves the stored selection untouched.
            fS.MembersSelected = DictionaryConverter.Clone(selectedMembers);

            // The List and Expand calls differ only in the second and fourth boolean arguments.
            if (whichControls == "List")
            {
                fS.dFLoad(dimension, dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModelInfo[modelName].TimeHierarchies, "Clear", false, true, false, true, false);
            }
            else
            {
                fS.dFLoad(dimension, dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModelInfo[modelName].TimeHierarchies, "Clear", false, false, false, false, false);
            }

            DialogResult r = fS.ShowDialog();
            if (fS.DialogResult == DialogResult.OK)
            {
                selectedMembers = DictionaryConverter.Clone(fS.MembersSelected);

                if (whichControls == "List")
                {
                    //Re-populate the member list box.
                    FillMemberList(selectedMembers);
                }
                else
                {
                    txtMember.Tag = selectedMembers;
                    // The box shows the first selected member's label. An empty label reverts to
                    // the placeholder.
                    txtMember.Text = ((dFMember)selectedMembers[0]).Label;
                    if ((txtMember.Text == ""))
                    {
                        txtMember.Text = "<Current View Member>";
                    }
                }
            }
        }

        /// <summary>
        /// Sets dFAction and closes with OK only when ValidatePublication passes. Otherwise the
        /// form stays open.
        /// </summary>
        private void OnPublishClicked(object sender, EventArgs e)
        {
            if (!ValidatePublication()) return;

            this.dFAction = "Publish";
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void OnSelectReportClicked(object sender, EventArgs e)
        {
            frmReportLibrary fL = new frmReportLibrary();
            fL.StartPosition = FormStartPosition.CenterParent;
            fL.SetParameters("SelectSingleReport");
            DialogResult r = fL.ShowDialog();
            // The dialog is closed, but its selection properties are still read below.
            fL.Close();

            if (fL.DialogResult == DialogResult.OK)
            {
                TreeNode tn = treeViewBook.SelectedNode;
                // The grandparent node's Tag is the Book or Reports container that owns the
                // Reports collection for this report node.
                dFBookPublisherNode parentNode = (dFBookPublisherNode)tn.Parent.Parent.Tag;
                dFBookPublisherNode myNode = (dFBookPublisherNode)tn.Tag;

                dFBookReport rp;

                string oldKey = tn.Name;
                // The key joins path, file and first worksheet. For example, path Lib, file
                // Sales.xlsx and sheet Q1 give "[Lib\Sales.xlsx]Q1".
                string newKey = $"[{fL.PathSelected}\\{fL.FileNameSelected}]" + fL.Worksheets[0];
                // When the key changes, the old entry is removed and a blank report is inserted at
                // the node's index. An unchanged key keeps the existing report, which is then
                // updated in place.
                if (newKey != oldKey)
                {
                    rp = new dFBookReport();
                    tn.Name = newKey;
                    if (parentNode.NodeType == "Book")
                    {
                        ((dFBook)parentNode.Node).Reports.Remove(oldKey);
                        ((dFBook)parentNode.Node).Reports.Insert(tn.Index, newKey, rp);
                    }
                    else
                    {
                        ((dFBookReports)parentNode.Node).Reports.Remove(oldKey);
                        ((dFBookReports)parentNode.Node).Reports.Insert(tn.Index, newKey, rp);
                    }
                }

                // Looking up by newKey returns either the report just inserted or the existing
                // one.
                if (parentNode.NodeType == "Book")
                {
                    rp = (dFBookReport)((dFBook)parentNode.Node).Reports[newKey];
                }
                else
                {
                    rp = (dFBookReport)((dFBookReports)parentNode.Node).Reports[newKey];
                }
                rp.OpenFromLibrary = fL.OpenedFromLibrary;
                rp.WorkbookPath = fL.PathSelected;
                rp.WorkbookName = fL.FileNameSelected;
                rp.FileGUID = fL.FileGUID;
                rp.SheetName = fL.Worksheets[0];

                myNode.Node = rp;

                txtReportWorkbook.Text = rp.WorkbookPath + @"\" + rp.WorkbookName;
                txtReportWorksheet.Text = rp.SheetName;
                // The node text shows only the workbook name and sheet, while the node Name key
                // also includes the path.
                tn.Text = $"[{rp.WorkbookName}]{rp.SheetName}";
            }
        }

        private void OnBrowseFolderClicked(object sender, EventArgs e)
        {
            // Cancelling the dialog leaves the cache path unchanged.
            FolderBrowserDialog fileDialog = new FolderBrowserDialog();
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                txtPublishedCachePath.Text = fileDialog.SelectedPath;
            }
        }

        /// <summary>
        /// When checked, the cached-report group is shown and the fixed-filter and Reports nodes
        /// are greyed. When unchecked, the standard report group is shown and the normal text
        /// colour is restored.
        /// </summary>
        private void OnFixedFiltersToggled(object sender, EventArgs e)
        {
            CheckBox ck = (CheckBox)sender;
            gbDFReport.Visible = false;
            gbCachedReport.Visible = false;
            TreeNode parentNode = treeViewBook.Nodes["Book"];
            TreeNode fixedFilterNode = parentNode.Nodes["BookFixedFilters"];
            TreeNode standardReports = parentNode.Nodes["Reports"];
            if (ck.Checked)
            {
                gbCachedReport.Visible = true;
                fixedFilterNode.ForeColor = System.Drawing.SystemColors.GrayText;
                standardReports.ForeColor = System.Drawing.SystemColors.GrayText;
            }
            else
            {
                gbDFReport.Visible = true;
                fixedFilterNode.ForeColor = System.Drawing.SystemColors.WindowText;
                standardReports.ForeColor = System.Drawing.SystemColors.WindowText;
            }
        }

        private void OnFormResized(Object sender, System.EventArgs e)
        {
            // Scaling factors are computed before the tip pictures are scaled by the vertical DPI
            // factor, which is skipped when that factor is exactly 1.
            ApplyInitialScale();
            if (dpiScaleY != 1f)
            {
                PictureScaler.ScalePicture(pbxPublishFileNameTip, dpiScaleY);
                PictureScaler.ScalePicture(pbxTemplateWBNameTip, dpiScaleY);
                PictureScaler.ScalePicture(pbxTemplateWSNameTip, dpiScaleY);
            }
        }

        private void ApplyInitialScale()
        {
            // A layoutScale of zero means the scale has not been computed yet, so ComputeScale
            // runs once and later calls do nothing.
            if (layoutScale == 0.0F)
            {
                FormScale.ComputeScale(this, displayHeight, displayWidth, out layoutScale, out dpiScaleX, out dpiScaleY);
            }
        }

        private void OnMoveUpClicked(object sender, EventArgs e)
        {
            int i = lstMember.SelectedIndex;
            // i <= 0 covers both a selected top item and no selection (-1).
            if (lstMember.Items.Count == 0 || i <= 0)
            {
                return;
            }

            // SwapMemberPosition(i) moves item i one place up, and the selection follows it.
            SwapMemberPosition(i);
            lstMember.SelectedIndex = i - 1;
        }

        private void OnMoveDownClicked(object sender, EventArgs e)
        {
            int i = lstMember.SelectedIndex;
            // Also returns when the bottom item is selected or nothing is selected (-1).
            if (lstMember.Items.Count == 0 || i < 0 || i == lstMember.Items.Count - 1)
            {
                return;
            }

            // Moving item i down is done by moving item i + 1 up past it.
            SwapMemberPosition(i + 1);
            lstMember.SelectedIndex = i + 1;
        }

        /// <summary>
        /// Moves the entry at the given index one place earlier in both the list box items and the
        /// Tag dictionary, re-keyed by label. For example, index 2 on [A,B,C] gives [A,C,B].
        /// Callers pass an index of at least 1.
        /// </summary>
        private void SwapMemberPosition(int iListBoxIndexZeroBased)
        {
            OrderedDictionary dNewMbrs = (OrderedDictionary)lstMember.Tag;
            dFMember mbr = (dFMember)dNewMbrs[iListBoxIndexZeroBased];

            lstMember.Items.RemoveAt(iListBoxIndexZeroBased);
            lstMember.Items.Insert(iListBoxIndexZeroBased - 1, mbr.Label);

            dNewMbrs.RemoveAt(iListBoxIndexZeroBased);
            dNewMbrs.Insert(iListBoxIndexZeroBased - 1, mbr.Label, mbr);

            lstMember.Tag = dNewMbrs;
        }

        /// <summary>
        /// Disposes the designer component container only on explicit disposal, then lets the base
        /// Form release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
