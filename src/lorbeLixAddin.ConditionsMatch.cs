using System;
using Microsoft.Office.Tools.Excel;
namespace pelroNix
{
    /// <summary>
    /// The main class of the pelroNix Add-in for Microsoft Excel.
    /// </summary>
    public sealed partial class lorbeLixAddin : Microsoft.Office.Tools.AddInBase
    {
        private bool ConditionsMatch(
            Microsoft.Office.Interop.Excel.FormatCondition fc1,
            Microsoft.Office.Interop.Excel.FormatCondition fc2,
            bool checkStopIfTrue = false)
        {
            // Starts false and is set true only when every check below passes.
            bool isSame = false;

            // The type of condition needs to be equal
            if (fc1.Type == fc2.Type)
            {
                // Only cell-value and expression conditions are compared; any other type leaves
                // isSame false, so such rules never match, even against themselves.
                switch (fc1.Type)
                {
                    // For these types of conditions, property Operator needs to be equal
                    case (int)Microsoft.Office.Interop.Excel.XlFormatConditionType.xlCellValue:
                    case (int)Microsoft.Office.Interop.Excel.XlFormatConditionType.xlExpression:
                        if (fc1.Type == (int)Microsoft.Office.Interop.Excel.XlFormatConditionType.xlExpression || fc1.Operator == fc2.Operator) // Operator needs to be equal
                        {
                            // The target areas may differ (the merge joins them), but they must be
                            // on one sheet, as their Union needs.
                            if (fc1.AppliesTo.Worksheet.Name == fc2.AppliesTo.Worksheet.Name) // AppliesTo needs to be on the same sheet
                            {
                                // StopIfTrue is only compared when the caller asks for it; by
                                // default two rules differing only in this flag still match.
                                if ((!checkStopIfTrue) || (checkStopIfTrue && fc1.StopIfTrue == fc2.StopIfTrue)) // StopIfTrue needs to be equal
                                {
                                    // NumberFormat is compared through CompareDynamic because it
                                    // comes from interop as a dynamic value.
                                    if (this.CompareDynamic(fc1.NumberFormat, fc2.NumberFormat)) // NumberFormat needs to be equal
                                    {
                                        if (this.AreColorsEqual(fc1.Interior, fc2.Interior)) // Interior needs to be equal
                                        {
                                            // Each formula is converted to R1C1 relative to the
                                            // first cell of its own applies-to area, so rules
                                            // whose A1 text differs only because they are anchored
                                            // differently compare as equal.
                                            if (Application.ConvertFormula(fc1.Formula1, Microsoft.Office.Interop.Excel.XlReferenceStyle.xlA1, Microsoft.Office.Interop.Excel.XlReferenceStyle.xlR1C1, Type.Missing, fc1.AppliesTo.Cells[1, 1]) == // Formula1 needs to be equal
                                                Application.ConvertFormula(fc2.Formula1, Microsoft.Office.Interop.Excel.XlReferenceStyle.xlA1, Microsoft.Office.Interop.Excel.XlReferenceStyle.xlR1C1, Type.Missing, fc2.AppliesTo.Cells[1, 1]))
                                            {
                                                if (this.FontsMatch(fc1.Font, fc2.Font))
                                                {
                                                    if (this.AreBordersEqual(fc1.Borders, fc2.Borders))
                                                    {
                                                        isSame = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                }
            }
            return isSame;
        }
    }
}
