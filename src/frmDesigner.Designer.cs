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
            var attributes = TypeDescriptor.GetProperties(propertyGrid.SelectedObject.GetType())[propertyName].Attributes;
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
            propertyGrid.SelectedObjects = propertyGrid.SelectedObjects;
        }


        private void ApplyLayout(object sender, EventArgs e)
        {
            LayoutControls();
            // ensure larger controls are acceptable fit
            if (layoutScale != 1)
            {
                Helpers.ControlScaler.ScaleControl(applyButton, layoutScale);
                Helpers.ControlScaler.ScaleControl(downButton, layoutScale);
                Helpers.ControlScaler.ScaleControl(browseButton, layoutScale);
                Helpers.ControlScaler.ScaleControl(moveUpButton, layoutScale);
                Helpers.ControlScaler.ScaleControl(closeButton, layoutScale);
                Helpers.ControlScaler.ScaleControl(movePreviousButton, layoutScale);
                Helpers.ControlScaler.ScaleControl(addButton, layoutScale);
            }
            // set widths of member label and dimension columns
            dimensionGrid.Columns["Dimension"].Width = (int)(160F * ScaleFactor);
            dimensionGrid.Columns["MemberLabel"].Width = (int)(220F * ScaleFactor);

            columnGrid.Columns["RDimension"].Width = (int)(160F * ScaleFactor);
            columnGrid.Columns["RMemberLabel"].Width = (int)(220F * ScaleFactor);
            macrosGrid.Columns[0].Width = (int)(120F * ScaleFactor);
            macrosGrid.Columns[1].Width = (int)(220F * ScaleFactor);
            layoutPanel.Height = layoutPanel.Height + (addButton.Height + (int)(borderSize * ScaleFactor));
            actionButton.Left = sidePanel.Left + sidePanel.Width + (int)(10 * ScaleFactor);

            inputColorLabel.Left = actionButton.Left + actionButton.Width + (int)(2 * ScaleFactor);
            formatButton.Left = inputColorLabel.Left + inputColorLabel.Width + (int)(11 * ScaleFactor);
            formatStatusLabel.Left = formatButton.Left + formatButton.Width + (int)(2 * ScaleFactor);
            inputColorLabel.Height = (int)(23 * rowHeightScale);
            checkBox.Left = optionsGroup.Left;
            checkBox.Top = comboBox.Top;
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
