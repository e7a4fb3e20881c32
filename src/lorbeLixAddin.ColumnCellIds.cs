/*
 * Reads per-column identifiers from the first two rows of a result range for the column that holds
 * a target cell. It also decides whether a command bar control should be enabled for
 * drill-through. The drill-through check keeps its chosen label in the shared sheetLabel field,
 * which it clears at the start of every call, before either early return.
 */
namespace pelroNix
{
    using System;
    using System.Security.Permissions;
    using Microsoft.Office.Tools;
    using Microsoft.VisualStudio.Tools.Applications.Runtime;

    [PermissionSet(SecurityAction.Demand, Name="FullTrust")]
    public sealed partial class lorbeLixAddin : AddInBase
    {
        public string GetColSectionSectionID(Microsoft.Office.Interop.Excel.Range oResultRng, Microsoft.Office.Interop.Excel.Range oTarget) {
            // Turns the absolute sheet column into a 1-based offset within the result range; a
            // range starting in column C (3) with the target in E (5) gives 3.
            int colNumber = (Convert.ToInt32(oTarget.Column) - Convert.ToInt32(oResultRng.Column)) + 1;
            if (oResultRng.Cells[1, colNumber].Value2 != null) {
                // Row 1 holds values such as "12_x"; only the text before the first underscore is
                // returned, or the whole value if there is no underscore.
                return Convert.ToString(oResultRng.Cells[1, colNumber].Value2).Split('_')[0];
            }
            return "";
        }
        
        public int GetColCellID(Microsoft.Office.Interop.Excel.Range oResultRng, Microsoft.Office.Interop.Excel.Range oTarget) {
            int colNumber = (Convert.ToInt32(oTarget.Column) - Convert.ToInt32(oResultRng.Column)) + 1;
            int result = new int();
            // Row 2 holds the cell ID; blank or non-numeric content yields 0.
            if (!System.Int32.TryParse(Convert.ToString(oResultRng.Cells[2, colNumber].Value2), out result)) {
                return 0;
            }
            return result;
        }

        private void UpdateDrillAnywhereButton(Microsoft.Office.Core.CommandBarControl Ctrl, Microsoft.Office.Interop.Excel.Range oActiveCell, Microsoft.Office.Interop.Excel.Range oTargetRange, dFReportDefinition dfRepDef, int RowSectionNo, int ColSectionNo) {
            this.sheetLabel = "";
            if (this.commandBarName == "") {
                 return;
            }
            Microsoft.Office.Core.COMAddIn Addin = this.FindAddIn("Pelvatia.DrillAnywhere");
            if (Addin == null) {
                Addin = this.FindAddIn("DrillAnywhere");
            }
            if (Addin == null) {
                 return;
            }
            // Each later non-empty DrillThru value overwrites the earlier one, so column-section
            // labels win over row-section labels.
            for (int i = 0; (i < dfRepDef.RowSections[RowSectionNo].Cells.Count); i++) {
                if (dfRepDef.RowSections[RowSectionNo].Cells[i].DrillThru != "") {
                    this.sheetLabel = dfRepDef.RowSections[RowSectionNo].Cells[i].DrillThru;
                }
            }
            for (int i = 0; (i < dfRepDef.ColumnSections[ColSectionNo].Cells.Count); i++) {
                if (dfRepDef.ColumnSections[ColSectionNo].Cells[i].DrillThru != "") {
                    this.sheetLabel = dfRepDef.ColumnSections[ColSectionNo].Cells[i].DrillThru;
                }
            }
            // The control is only ever enabled here, never disabled.
            if (this.sheetLabel != "") {
                Ctrl.Enabled = true;
            }
        }
    }
}
