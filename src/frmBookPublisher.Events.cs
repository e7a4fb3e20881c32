using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;
using Helpers;

namespace pelroNix
{
    public partial class frmBookPublisher : Form
    {
        private void OnDisplayModeChanged(object sender, EventArgs e)
        {
            RadioButton rb = (RadioButton)sender;
            // Unchecking a radio button also raises this event. Only the newly checked button
            // changes the layout.
            if (rb.Checked)
            {
                // Hides every mode-specific control first, then shows only the controls for the
                // checked mode.
                expandGroup.Visible = false;
                listCombo.Visible = false;
                listMembersBox.Visible = false;
                expandMembersBox.Visible = false;
                browseButton.Visible = false;
                moveUpButton.Visible = false;
                cancelButton.Visible = false;
                cacheExcludeLeafCheck.Visible = false;

                string buttonText = rb.Text;
                if (buttonText == "Expand")
                {
                    expandMembersBox.Visible = true;
                    expandGroup.Visible = true;
                    browseButton.Visible = true;
                    // The expand box is given its placeholder text and an empty selection only the
                    // first time it is shown, so an earlier choice is kept.
                    if (expandMembersBox.Tag == null)
                    {
                        expandMembersBox.Text = "<Current View Member>";
                        expandMembersBox.Tag = new OrderedDictionary();
                    }
                    // The exclude-leaf cache option only applies in Expand mode when the book uses
                    // cached reports.
                    if (currentBook.UseCachedReports) cacheExcludeLeafCheck.Visible = true;
                }
                else if (buttonText == "List")
                {
                    listMembersBox.Visible = true;
                    browseButton.Visible = true;
                    moveUpButton.Visible = true;
                    cancelButton.Visible = true;
                }
                else
                    listCombo.Visible = true;
            }
        }

        private void OnSelectMembersClicked(object sender, EventArgs e)
        {
            if (dimensionCombo.SelectedItem == null)
            {
                MessageBox.Show("You must first select a dimension!", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                dimensionCombo.Focus();
                return;
            }

            OrderedDictionary selectedMembers;
            string dimension = ComboBoxItemCast.Cast(dimensionCombo.SelectedItem).Value.ToString();
            string modelName = (string)dimensionCombo.Tag;

            String whichControls = "Expand";
            if (listMembersBox.Visible)
            {
                whichControls = "List";
                selectedMembers = (OrderedDictionary)listMembersBox.Tag;
            }
            else
            {
                selectedMembers = (OrderedDictionary)expandMembersBox.Tag;
            }

            // The Tag may not be set yet. Starting from an empty dictionary gives the dialog an
            // empty selection.
            if (selectedMembers == null)
            {
                selectedMembers = new OrderedDictionary();
            }

            frmMemberSelect fS = new frmMemberSelect();
            fS.StartPosition = FormStartPosition.CenterParent;

            // The member dialog works on a copy, so cancelling leaves the stored selection
            // unchanged.
            fS.MembersSelected = DictionaryConverter.Clone(selectedMembers);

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
                // The result is copied before it is stored.
                selectedMembers = DictionaryConverter.Clone(fS.MembersSelected);

                if (whichControls == "List")
                {
                    //Re-populate the member list box.
                    FillMemberList(selectedMembers);
                }
                else
                {
                    expandMembersBox.Tag = selectedMembers;
                    // The first selected member labels the box. This assumes the dialog returned
                    // at least one member.
                    expandMembersBox.Text = ((dFMember)selectedMembers[0]).Label;
                    // An empty label falls back to the placeholder text used before any selection
                    // was made.
                    if ((expandMembersBox.Text == ""))
                    {
                        expandMembersBox.Text = "<Current View Member>";
                    }
                }
            }
        }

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
            fL.Close();

            if (fL.DialogResult == DialogResult.OK)
            {
                TreeNode tn = bookTree.SelectedNode;
                // The selected node's grandparent holds the Book or BookReports node that owns the
                // Reports collection.
                dFBookPublisherNode parentNode = (dFBookPublisherNode)tn.Parent.Parent.Tag;
                dFBookPublisherNode myNode = (dFBookPublisherNode)tn.Tag;

                dFBookReport rp;

                // Node names are report keys in the form "[path\file]sheet". The report entry is
                // only replaced when the key changes, so reselecting the same sheet keeps the
                // existing report object.
                string oldKey = tn.Name;
                string newKey = $"[{fL.PathSelected}\\{fL.FileNameSelected}]" + fL.Worksheets[0];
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

                // Looked up again so that both the new-key and same-key paths end up with the
                // stored report.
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

                filterNameBox.Text = rp.WorkbookPath + @"\" + rp.WorkbookName;
                filterValueBox.Text = rp.SheetName;
                tn.Text = $"[{rp.WorkbookName}]{rp.SheetName}";
            }
        }

        private void OnBrowseFolderClicked(object sender, EventArgs e)
        {
            FolderBrowserDialog fileDialog = new FolderBrowserDialog();
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                cachePathBox.Text = fileDialog.SelectedPath;
            }
        }

        private void OnFixedFiltersToggled(object sender, EventArgs e)
        {
            CheckBox ck = (CheckBox)sender;
            dimensionGroup.Visible = false;
            cacheGroup.Visible = false;
            TreeNode parentNode = bookTree.Nodes["Book"];
            TreeNode fixedFilterNode = parentNode.Nodes["BookFixedFilters"];
            TreeNode standardReports = parentNode.Nodes["Reports"];
            // Checked shows the cache options and greys out the fixed filter and standard report
            // nodes. Unchecked shows the dimension options and restores normal text colour.
            if (ck.Checked)
            {
                cacheGroup.Visible = true;
                fixedFilterNode.ForeColor = System.Drawing.SystemColors.GrayText;
                standardReports.ForeColor = System.Drawing.SystemColors.GrayText;
            }
            else
            {
                dimensionGroup.Visible = true;
                fixedFilterNode.ForeColor = System.Drawing.SystemColors.WindowText;
                standardReports.ForeColor = System.Drawing.SystemColors.WindowText;
            }
        }

        private void OnFormResized(Object sender, System.EventArgs e)
        {
            ApplyInitialScale();
            // Pictures are only rescaled when the vertical DPI scale differs from 1.
            if (dpiScaleY != 1f)
            {
                PictureScaler.ScalePicture(topLeftPicture, dpiScaleY);
                PictureScaler.ScalePicture(bottomPicture, dpiScaleY);
                PictureScaler.ScalePicture(topRightPicture, dpiScaleY);
            }
        }

        /// <summary>
        /// The scale is computed once. A layoutScale of 0 means it has not been computed yet.
        /// </summary>
        private void ApplyInitialScale()
        {
            if (layoutScale == 0.0F)
            {
                FormScale.ComputeScale(this, displayHeight, displayWidth, out layoutScale, out dpiScaleX, out dpiScaleY);
            }
        }

        private void OnMoveUpClicked(object sender, EventArgs e)
        {
            int i = listMembersBox.SelectedIndex;
            // Also returns when the top item is selected (0) or nothing is selected (-1).
            if (listMembersBox.Items.Count == 0 || i <= 0)
            {
                return;
            }

            SwapMemberPosition(i);
            listMembersBox.SelectedIndex = i - 1;
        }

        private void OnMoveDownClicked(object sender, EventArgs e)
        {
            int i = listMembersBox.SelectedIndex;
            // Also returns when the bottom item is selected or nothing is selected (-1).
            if (listMembersBox.Items.Count == 0 || i < 0 || i == listMembersBox.Items.Count - 1)
            {
                return;
            }

            // Swapping i with i+1 is the same as moving i+1 up. The selection then follows the
            // moved item to i+1.
            SwapMemberPosition(i + 1);
            listMembersBox.SelectedIndex = i + 1;
        }

        /// <summary>
        /// Moves the member at the given index up one place, in both the list box and the
        /// OrderedDictionary in its Tag, so the two stay in the same order. Index must be at least
        /// 1. Moving down is done by moving the next item up, e.g. index 2 down means
        /// SwapMemberPosition(3).
        /// </summary>
        private void SwapMemberPosition(int iListBoxIndexZeroBased)
        {
            OrderedDictionary dNewMbrs = (OrderedDictionary)listMembersBox.Tag;
            dFMember mbr = (dFMember)dNewMbrs[iListBoxIndexZeroBased];

            listMembersBox.Items.RemoveAt(iListBoxIndexZeroBased);
            listMembersBox.Items.Insert(iListBoxIndexZeroBased - 1, mbr.Label);

            // The dictionary key is the member label. RemoveAt frees that key before Insert reuses
            // it, so this order avoids a duplicate-key error.
            dNewMbrs.RemoveAt(iListBoxIndexZeroBased);
            dNewMbrs.Insert(iListBoxIndexZeroBased - 1, mbr.Label, mbr);

            listMembersBox.Tag = dNewMbrs;
        }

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
