/*
 * Compares the fill colors of two Excel cell interiors and reports whether they match.
 */
using System.Drawing;
using System.Net.Http;
using Excel = Microsoft.Office.Interop.Excel;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Data.SqlClient;


namespace pelroNix
{
    public sealed partial class lorbeLixAddin
    {
        private bool AreColorsEqual(
        Excel.Interior Interior1,
        Excel.Interior Interior2)
        {
            // Starts as false, so the method returns true only when the two Color values compare
            // equal below.
            bool bIsEqual = false;

            if (Interior1.Color == Interior2.Color)
                bIsEqual = true;

            return bIsEqual;
        }
    }
}
