/*
 * Records the user's current cell selection as worksheet-level Excel names from two ribbon
 * handlers: grid ranges named zallaNor_G followed by a number, and views that reuse a grid's
 * number with _V. CreateGridRange only accepts selections of at least 3 rows and 3 columns.
 * ShowGridRangeView lists the existing grid names in a modal picker and asks before redefining a
 * view name that already exists.
 */
using Microsoft.Office.Tools.Ribbon;
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace pelroNix
{
    public partial class dFAddinRibbon : RibbonBase
    {
        private void CreateGridRange(object sender, RibbonControlEventArgs e)
        {
            Range rngSelected = Helpers.AddinHost.Addin.Application.Selection;
            // With a 2 by 5 selection, Rows.Count is 2, so the warning shows and no name is added.
            if (rngSelected.Rows.Count < 3 || rngSelected.Columns.Count < 3)
            {
                DialogResult result = System.Windows.Forms.MessageBox.Show("GridRange must contain a minimum of 3 Rows and 3 Columns.", "zallaNor", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            Dictionary<string, string> pairs = Helpers.AddinHost.Addin.FindAllNamedRangesLike("ZALLANOR_G", "WS");
            int intCnt = 0;
            // Picks the lowest unused suffix: with zallaNor_G0 and zallaNor_G2 present, the new name
            // is zallaNor_G1.
            while (pairs.ContainsKey("zallaNor_G" + intCnt.ToString()))
            {
                intCnt++;
            }

            Worksheet wSheet = Helpers.AddinHost.Addin.Application.ActiveSheet;
            // The sheet name is wrapped in single quotes so names with spaces still parse, giving
            // a formula like ='My Sheet'!$A$1:$C$3. Omitted address arguments yield absolute
            // references, and true makes the name visible.
            Name nGRV = wSheet.Names.Add("zallaNor_G" + intCnt.ToString(), "='" + wSheet.Name + "'!" + rngSelected.get_Address(Type.Missing, Type.Missing, Microsoft.Office.Interop.Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing), true);
        }

        private void ShowGridRangeView(object sender, RibbonControlEventArgs e)
        {
            Dictionary<string, string> pairs = Helpers.AddinHost.Addin.FindAllNamedRangesLike("ZALLANOR_G", "WS");
            // Without any grid names there is nothing to pick a view for, so the handler stops
            // before building the dialog.
            if (pairs.Count == 0)
            {
                DialogResult result = System.Windows.Forms.MessageBox.Show("No GridRange found in current WorkSheet.", "zallaNor", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            pelroNix.frmComboBox cBox = new pelroNix.frmComboBox();
            cBox.PopulateComboBox("Create GridRange View", "For GridRange", pairs);
            cBox.StartPosition = FormStartPosition.CenterParent;
            // ShowDialog blocks until the picker closes, so the result and SelectedValue below are
            // final.
            cBox.ShowDialog();
            
            if (cBox.DialogResult == DialogResult.OK)
            {
                // The view covers whatever is selected when the dialog returns, not the chosen
                // grid range itself.
                Range rngSelected = Helpers.AddinHost.Addin.Application.Selection;

                Worksheet wSheet = Helpers.AddinHost.Addin.Application.ActiveSheet;
                // The view name is derived from the grid name by swapping _G for _V, so zallaNor_G1
                // pairs with zallaNor_V1. This replaces every occurrence of _G in the value.
                string strGR = cBox.SelectedValue.Replace("_G", "_V");
                Name nGRV = Helpers.AddinHost.Addin.FindNamedRange(strGR, "WS");
                cBox.Close();

                if (nGRV != null)
                {
                    // Answering No leaves the existing name untouched.
                    if (System.Windows.Forms.MessageBox.Show("GridRange View '" + strGR + "' Range already exists do you wish to update it?", "Warning: zallaNor", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                    {
                        return;
                    }
                }
                // Adding a name that already exists replaces its definition, which is how the
                // update works.
                wSheet.Names.Add(strGR, "='" + wSheet.Name + "'!" + rngSelected.get_Address(Type.Missing, Type.Missing, Microsoft.Office.Interop.Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing), true);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The components container is released only on explicit disposal, while the base class
            // is always called.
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
