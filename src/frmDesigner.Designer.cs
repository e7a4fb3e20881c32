using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

namespace pelroNix
{
    public partial class frmDesigner : System.Windows.Forms.Form
    {
        /// <summary>
        /// Set or unset browsable attribute at runtime.
        /// </summary>
        /// <param name="propertyName">Property name</param>
        /// <param name="browsable">true or false</param>
        private void SetPropertyBrowsable(string propertyName, bool browsable)
        {
            var attributes = TypeDescriptor.GetProperties(pgReportCell.SelectedObject.GetType())[propertyName].Attributes;
            var attribute = (BrowsableAttribute)attributes[typeof(BrowsableAttribute)];
            // The attribute's private field (Mono keeps it as the backing field of its property).
            var field = attribute.GetType().GetField("browsable",
                              BindingFlags.NonPublic | BindingFlags.Instance) ?? attribute.GetType().GetField("<Browsable>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance);
            if (field != null
                && !ReferenceEquals(attribute, BrowsableAttribute.Default)
                && !ReferenceEquals(attribute, BrowsableAttribute.Yes)
                && !ReferenceEquals(attribute, BrowsableAttribute.No))
            {
                field.SetValue(attribute, browsable);
            }
            // Selecting the objects again rebuilds the rows (Mono ignores the same SelectedObject).
            pgReportCell.SelectedObjects = pgReportCell.SelectedObjects;
        }


        private void ApplyLayout(object sender, EventArgs e)
        {
            LayoutControls();
            // ensure larger controls are acceptable fit
            if (layoutScale != 1)
            {
                Helpers.ControlScaler.ScaleControl(btnDeleteReport, layoutScale);
                Helpers.ControlScaler.ScaleControl(btnShowHide, layoutScale);
                Helpers.ControlScaler.ScaleControl(btnShiftDown, layoutScale);
                Helpers.ControlScaler.ScaleControl(btnShiftUp, layoutScale);
                Helpers.ControlScaler.ScaleControl(btnShiftRight, layoutScale);
                Helpers.ControlScaler.ScaleControl(btnShiftLeft, layoutScale);
                Helpers.ControlScaler.ScaleControl(btnRemoveSections, layoutScale);
            }
            // set widths of member label and dimension columns
            dgvCellSlicer.Columns["Dimension"].Width = (int)(160F * ScaleFactor);
            dgvCellSlicer.Columns["MemberLabel"].Width = (int)(220F * ScaleFactor);

            dgvReportSlicer.Columns["RDimension"].Width = (int)(160F * ScaleFactor);
            dgvReportSlicer.Columns["RMemberLabel"].Width = (int)(220F * ScaleFactor);
            dgvMacros.Columns[0].Width = (int)(120F * ScaleFactor);
            dgvMacros.Columns[1].Width = (int)(220F * ScaleFactor);
            layoutPanel.Height = layoutPanel.Height + (btnRemoveSections.Height + (int)(borderSize * ScaleFactor));
            btnInputBackColor.Left = pnlReportType.Left + pnlReportType.Width + (int)(10 * ScaleFactor);

            lblBackColor.Left = btnInputBackColor.Left + btnInputBackColor.Width + (int)(2 * ScaleFactor);
            btnFormatOptions.Left = lblBackColor.Left + lblBackColor.Width + (int)(11 * ScaleFactor);
            lblFormatOptions.Left = btnFormatOptions.Left + btnFormatOptions.Width + (int)(2 * ScaleFactor);
            lblBackColor.Height = (int)(23 * rowHeightScale);
            chkMergeConditionalFormatting.Left = grbHeadingsInstructions.Left;
            chkMergeConditionalFormatting.Top = cboFormulaExpansions.Top;
            //enforce default selection
            if (CurrentCol == 0)
            {
                CurrentCol = 1;
            }
            if (CurrentRow == 0)
            {
                CurrentRow = 1;
            }
            var lv = (ListView)layoutPanel.GetControlFromPosition(CurrentCol, CurrentRow);
            SelectListItem(lv, 0);
            RefreshDocComments();
        }

        private void EnableEditing(object sender, EventArgs e)
        {
            enableHighlight(true);
        }

        private void DisableEditing(object sender, EventArgs e)
        {
            enableHighlight(false);
        }
    }
}
