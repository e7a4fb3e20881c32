using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Xml.Linq;

namespace pelroNix
{
    public partial class frmDesigner : System.Windows.Forms.Form
    {
        /// <summary>
        /// Removes one row section: column 1 holds its sort list and column 0 its swap checkbox;
        /// the rows below move up one.
        /// </summary>
        private void RemoveRow(int row)
        {
            // Save sort controls
            ListView sortOptions = (ListView)layoutPanel.GetControlFromPosition(1, row);
            // The item count is read before removal because the width offset depends on it.
            int intParams = sortOptions.Items.Count;

            //  Delete the controls at this row
            layoutPanel.Controls.Remove(sortOptions);
            CheckBox swapCols = (CheckBox)layoutPanel.GetControlFromPosition(0, row);
            layoutPanel.Controls.Remove(swapCols);

            // Shift all the others up a row
            for (int i = row; i < layoutPanel.RowCount - 1; i++)
            {
                sortOptions = (ListView)layoutPanel.GetControlFromPosition(1, i + 1);
                layoutPanel.SetRow(sortOptions, i);

                swapCols = (CheckBox)layoutPanel.GetControlFromPosition(0, i + 1);
                layoutPanel.SetRow(swapCols, i);
            }

            // Reduce the total height by headerCheckHeight
            layoutPanel.Height -= headerCheckHeight + borderSize;

            // Subtract 1 from RowCount
            layoutPanel.RowCount--;

            // Reduce the total width
            layoutPanel.Width -= ComputeRowWidthOffset(intParams);
        }
        /// <summary>
        /// Removes one column section: column 0 of row 1 holds its sort list and row 0 its swap
        /// checkbox. Returns false only when the user keeps a column that sorting refers to.
        /// </summary>
        private bool RemoveColumn(int col)
        {
            ListView sortOptions = (ListView)layoutPanel.GetControlFromPosition(col, 1);
            dsgReportSection section = sectionsById[(string)sortOptions.Tag];
            // The prompt defaults to No, so pressing Enter keeps the column.
            if (HasSortOption(section.ID)) // Prompt to delete anyway
            {
                DialogResult result = MessageBox.Show("Sort Options is referencing Column Section '" + section.ID + "'!" + "\r\nDo you still wish to delete this Column? ", "Warning: " + dFGlobals.dFCurrentApplication, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

                if (result == DialogResult.No)
                {
                    // Cancel this delete, since user wants to keep the reference
                    return false;
                }
                else if (result == DialogResult.Yes) // Remove reference from Sort Options
                {
                    // The reference is cleared before the controls go, while the section ID is
                    // still read from the list's Tag.
                    ClearSortOptions(section.ID, false);
                }
            }


            // Save sort controls
            int intParams = sortOptions.Items.Count;

            //  Delete the controls at this column
            layoutPanel.Controls.Remove(sortOptions);
            CheckBox swapRows = (CheckBox)layoutPanel.GetControlFromPosition(col, 0);
            layoutPanel.Controls.Remove(swapRows);

            // Shift all the others left a column
            for (int i = col; i < layoutPanel.ColumnCount - 1; i++)
            {
                sortOptions = (ListView)layoutPanel.GetControlFromPosition(i + 1, 1);
                layoutPanel.SetColumn(sortOptions, i);

                swapRows = (CheckBox)layoutPanel.GetControlFromPosition(i + 1, 0);
                layoutPanel.SetColumn(swapRows, i);
            }

            // Reduce the total width by columnWidth
            layoutPanel.Width -= columnWidth + borderSize;

            // Subtract 1 from ColumnCount
            layoutPanel.ColumnCount--;

            // Reduce the total height
            layoutPanel.Height -= getExpandHeight(intParams);
            return true;
        }

        private void ToggleLabelsClick(object sender, EventArgs e)
        {
            // Layout is suspended so the grid reflows once after all captions change.
            layoutPanel.SuspendLayout();

            // Show/Hide the checkbox captions
            CheckBox dependentcb;
            // Caption checkboxes start at firstColumnIndex and firstRowIndex; earlier cells are not toggled. Each
            // Tag holds the caption to restore.
            for (int i = firstColumnIndex; i < layoutPanel.ColumnCount; i++)
            {
                dependentcb = (CheckBox)layoutPanel.GetControlFromPosition(i, 0);

                if (dependentcb.Text == "")
                {
                    dependentcb.Text = (string)dependentcb.Tag;
                }
                else { dependentcb.Text = ""; }
            }
            for (int j = firstRowIndex; j < layoutPanel.RowCount; j++)
            {
                dependentcb = (CheckBox)layoutPanel.GetControlFromPosition(0, j);

                if (dependentcb.Text == "")
                {
                    dependentcb.Text = (string)dependentcb.Tag;
                }
                else { dependentcb.Text = ""; }
            }

            layoutPanel.ResumeLayout();

            // Toggle the state
            if ((string)btnShowHide.Tag == "0")
            {
                btnShowHide.Tag = "1";
            }
            else
            {
                btnShowHide.Tag = "0";
            }
        }
        private void EditFormattingOptions(object sender, EventArgs e)
        {
            frmFormatOptions frm = new frmFormatOptions();
            frm.StartPosition = FormStartPosition.CenterParent;
            frm.dFLoad("Report", ReportDesign.FormattingOptions, false);
            DialogResult result = frm.ShowDialog();

            // If OK, update the global styles strings & close the window
            if (frm.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                ReportDesign.FormattingOptions = frm.FormattingOptions;
                // An empty formatting string means the defaults apply.
                if (ReportDesign.FormattingOptions == "")
                {
                    lblFormatOptions.Text = "<Default>";
                }
                else
                {
                    lblFormatOptions.Text = "<Set>";
                }
                frm.Close();
            }
        }
        private void OnDependentWsChanged(object sender, EventArgs e)
        {
            // The combo holds ComboBoxItems; the sheet name is the item's value.
            ReportDesign.DependentWS = dFUtil.ResolveUserName(((ComboBoxItem)cboDependentSheet.SelectedItem).Value);
        }
        private void OnCreateTuplesChanged(object sender, EventArgs e)
        {
            ReportDesign.CreateTupleDictionary = chkCreateTupleDictionary.Checked;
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
