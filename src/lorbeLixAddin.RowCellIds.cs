/*
 * Reads identifiers from the row of a result range that lines up with a target cell, so both
 * helpers assume the target sits on a row the range covers.
 */
using System;
using Microsoft.Office.Tools.Excel;
using Excel = Microsoft.Office.Interop.Excel;
using System.Net.Http.Headers;
using System.Windows.Forms;
using Microsoft.Identity.Client;
using System.Net.Http;
using Microsoft.Office.Interop.Excel;
using System.Runtime.InteropServices;
using System.Timers;
using Microsoft.Office.Tools.Ribbon;
using System.Security.Permissions;
using pelroNix.Properties;

namespace pelroNix
{
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public sealed partial class lorbeLixAddin
    {
        #region Helper Functions

        public string GetRowSectionSectionID(Microsoft.Office.Interop.Excel.Range oResultRng, Microsoft.Office.Interop.Excel.Range oTarget)
        {
            // Converts the sheet row into a 1-based row inside the range: a range starting at row
            // 5 and a target on row 7 give 3.
            int intRow = oTarget.Row - oResultRng.Row + 1;
            string strValue = oResultRng.Cells[intRow, 1].Value2 == null ? "" : Convert.ToString(oResultRng.Cells[intRow, 1].Value2);
            // Text before the first underscore; without one the whole value returns, and an empty
            // cell yields "".
            return strValue.Split('_')[0];
        }

        public int GetRowCellID(Microsoft.Office.Interop.Excel.Range oResultRng, Microsoft.Office.Interop.Excel.Range oTarget)
        {
            int intRow = oTarget.Row - oResultRng.Row + 1;
            int x;
            // Empty or non-integer second-column values return 0, indistinguishable from a real
            // zero.
            if (int.TryParse(Convert.ToString(oResultRng.Cells[intRow, 2].Value2), out x))
                return x;
            return 0;
        }
        #endregion
    }
}
