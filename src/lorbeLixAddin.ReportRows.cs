/*
 * Writes and repairs rows of an Excel report that are driven by the AddSuppressed entries of a
 * report definition. RewriteSuppressedFormulas walks each area of a data range and, for entries of
 * one validation type, points a formula containing '!' at the area's own address. WriteReportRow
 * fills one row at an entry's row offset below an anchor cell. That row gets a description, a new
 * cell ID from the definition's counter, dimension member properties looked up in application
 * data, and blanks in numbered data columns.
 */
namespace pelroNix
{
    using System;
    using System.Data;
    using System.Windows.Forms;
    using System.IO.Compression;
    using System.Net.Http;
    using Microsoft.Identity.Client;
    using Office = Microsoft.Office.Core;
    using Excel = Microsoft.Office.Interop.Excel;
    using Microsoft.Office.Tools.Excel;
    using Thick = Microsoft.VisualStudio.Tools.Applications.Runtime;
    using Win32 = Microsoft.Win32;

    [global::System.Security.Permissions.PermissionSet(global::System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    public sealed partial class lorbeLixAddin : Microsoft.Office.Tools.AddInBase
    {

        /// <summary>
        /// An area is matched only when its column sits CellOffset columns from the range's first
        /// column and the text of its Hidden state equals the dimension's Text.
        /// </summary>
        private void RewriteSuppressedFormulas(Excel.Range dataRange, dFReportDefinition template, string reportValidation)
        {
            AddSuppressed validation;
            string[] dataRangeRefSplit;

            // Excel interop collections are 1-based, so Areas runs from 1 through Count.
            for (int i = 1; i <= dataRange.Areas.Count; i++)
            {
                for (int k = 0; k < template.AddSuppressed.Count; k++)
                {
                    validation = (AddSuppressed)template.AddSuppressed[k];
                    if (validation.Type == reportValidation)
                    {
                        for (int l = 0; l < validation.Dimensions.Count; l++)
                        {
                            if (dataRange.Column + validation.Dimensions[l].CellOffset == dataRange.Areas[i].Column)
                            {
                                if (System.Convert.ToString(dataRange.Areas[i].Columns.Hidden) == validation.Dimensions[l].Text)
                                {
                                    string address = dataRange.Areas[i].Formula;
                                    dataRangeRefSplit = address.Split('!');
                                    // Index 1 is the text after the first '!'; a formula without one
                                    // (a constant, a reference on the same sheet) is left as it is.
                                    // '$' is stripped from both sides so that absolute and relative
                                    // forms of the same address compare equal.
                                    if (dataRangeRefSplit.Length > 1 && Convert.ToString(dataRangeRefSplit[1].Replace("$", "")) != Convert.ToString(dataRange.Areas[i].get_Address(Type.Missing, Type.Missing, Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing).Replace("$", "")))
                                    {
                                        // The text before '!' (equals sign and sheet) is kept and
                                        // the area's absolute address is appended; e.g. =Data!B5
                                        // in an area at C7 becomes =Data!$C$7.
                                        dataRange.Areas[i].Formula = (dataRangeRefSplit[0]) + "!" + Convert.ToString(dataRange.Areas[i].get_Address(Type.Missing, Type.Missing, Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing));

                                    }
                                }
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// strTitlerange holds one member key per entry dimension, separated by '~'; the i-th key
        /// serves the i-th dimension, so fewer keys than dimensions throws on indexing.
        /// </summary>
        private void WriteReportRow(Excel.Worksheet ws, dFReportDefinition template, Excel.Range c, AddSuppressed validation, string strDescription, int section, string[] dimValues, string strTitlerange)
        {
            string strTitle = strTitlerange;
            string[] strSplit = strTitle.Split('~');
            clsReportSection s = template.RowSections[section];
            c.get_Offset(validation.RowOffset, 0).Value = strDescription;
            Excel.Range titleCell = c.get_Offset(validation.RowOffset, 1);
            // Pre-increment stores the counter's next value in the row and keeps it on the
            // definition for the following call.
            titleCell.Value = (++template.CellID).ToString();
            for (int i = 0; i < validation.Dimensions.Count; i++)
            {
                // Member tables are named by the dimension, plus '.Hierarchy' when one is set; a
                // key with no matching row skips that dimension.
                string strDimensionFolder = validation.Dimensions[i].Dimension + (validation.Dimensions[i].Hierarchy != "" ? "." + validation.Dimensions[i].Hierarchy : "");
                DataRow drDim = dFGlobals.GetApplicationData("DIMENSIONMEMBERS", strDimensionFolder).Rows.Find(strSplit[i]);
                if (drDim != null)
                {
                    for (int j = 0; j < s.Cells.Count; j++)
                    {
                        if (System.Convert.ToString(s.Cells[j]) == validation.Dimensions[i].Dimension)
                        {
                            // The leading apostrophe makes Excel keep the value as text; padding
                            // to |Indent|+1 adds |Indent| spaces, e.g. Indent -2 gives an
                            // apostrophe and two spaces. Column j+2 skips the description and ID
                            // columns.
                            int indentspace = Math.Abs(s.Cells[j].Indent) + 1;
                            c.get_Offset(validation.RowOffset, j + 1 + 1).Value = ("'".PadRight(indentspace, ' ')) + Convert.ToString(drDim[s.Cells[j].PropertyName]);
                        }
                    }
                }
            }
            for (int i = 1; i < template.ColumnCount; i++)
            {
                int intColumnID;
                int intParsed = 0;
                // The row just below c holds column IDs; non-integer text counts as 0 and leaves
                // that column untouched.
                intColumnID = int.TryParse(Convert.ToString(c.get_Offset(1, i).Value), out intParsed) ? intParsed : 0;
                // A numbered cell in the new row is blanked only when the cell directly above it
                // holds no formula.
                if (intColumnID > 0 && !c.get_Offset(validation.RowOffset - 1, i).HasFormula)
                {
                    c.get_Offset(validation.RowOffset, i).Value = "";
                }
            }
        }
    }
}
