/*
 * Applies one column's formatting settings to an Excel range through the Interop object model, and
 * reports whether text wrapping was switched on. The settings arrive as short string keys paired
 * with string values. ApplyCellFormat walks them once, and each recognised key drives one property
 * group: font, fill, alignment, borders, number format, row height or column width. Borders and
 * the numeric format also read companion keys straight from the same dictionary, so those
 * companions act only through their leading key and do not depend on iteration order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;
using System.Runtime.CompilerServices;

namespace pelroNix
{
    public partial class clsAddinActions
    {
        /// <summary>
        /// Returns true only when some "aln" value contains "Wrap Text". Numeric settings are
        /// parsed with Convert.ToInt32, so a non-numeric value throws and stops formatting partway,
        /// with earlier properties already applied.
        /// </summary>
        private bool ApplyCellFormat(Range prmRange, CloneableDictionary<string, string> prmThisColumn, string prmRowType)
        {

            bool lblnWrapText = false;
            foreach (KeyValuePair<string, string> lkvpFormatValue in prmThisColumn)
            {
                // A null or empty value leaves the matching Excel property as it was. The same
                // applies to companion keys checked further down.
                if (string.IsNullOrEmpty(lkvpFormatValue.Value)) { continue; }
                // Keys without a case are ignored here, among them companions such as "lt", "lc",
                // "dec", "tsp" and "sym". They only take effect when read by the "ol"–"ihl" or
                // "fmt" branches.
                switch (lkvpFormatValue.Key)
                {
                    case "fs":
                        prmRange.Font.Size = Convert.ToInt32(lkvpFormatValue.Value);
                        break;
                    case "ff":
                        prmRange.Font.Name = lkvpFormatValue.Value;
                        break;
                    case "fc":
                        // Colour values are passed to Excel as plain integers without conversion.
                        prmRange.Font.Color = Convert.ToInt32(lkvpFormatValue.Value);
                        break;
                    case "flc":
                        prmRange.Interior.Color = Convert.ToInt32(lkvpFormatValue.Value);
                        break;
                    case "fw":
                        // Any value other than "Normal", "Bold" or "Italic" falls to the last
                        // branch and sets both bold and italic.
                        if (lkvpFormatValue.Value == "Normal")
                        {
                            prmRange.Font.Bold = false;
                            prmRange.Font.Italic = false;
                        }
                        else if (lkvpFormatValue.Value == "Bold")
                        {
                            prmRange.Font.Bold = true;
                            prmRange.Font.Italic = false;
                        }
                        else if (lkvpFormatValue.Value == "Italic")
                        {
                            prmRange.Font.Bold = false;
                            prmRange.Font.Italic = true;
                        }
                        else
                        {
                            prmRange.Font.Bold = true;
                            prmRange.Font.Italic = true;
                        }
                        break;
                    case "aln":
                        // Prefix matching lets one value carry alignment and wrapping together,
                        // e.g. "Center Wrap Text" sets both. An unrecognised prefix leaves
                        // alignment unchanged but can still enable wrapping.
                        if (lkvpFormatValue.Value.StartsWith("Right"))
                        {
                            prmRange.HorizontalAlignment = XlHAlign.xlHAlignRight;
                        }
                        else if (lkvpFormatValue.Value.StartsWith("Left"))
                        {
                            prmRange.HorizontalAlignment = XlHAlign.xlHAlignLeft;
                        }
                        else if (lkvpFormatValue.Value.StartsWith("Center"))
                        {
                            prmRange.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                        }
                        if (lkvpFormatValue.Value.Contains("Wrap Text"))
                        {
                            prmRange.WrapText = true;
                            lblnWrapText = true;
                        }
                        break;
                    case "ol":
                    case "ul":
                    case "rl":
                    case "ll":
                    case "ivl":
                    case "ihl":
                        {
                            // Bottom edge is the default and is what "ul" ends up with. Every
                            // other border key overrides it below.
                            XlBordersIndex lxlBoderIndex = XlBordersIndex.xlEdgeBottom;
                            if (lkvpFormatValue.Key == "ol")
                            {
                                lxlBoderIndex = XlBordersIndex.xlEdgeTop;
                            }
                            else if (lkvpFormatValue.Key == "rl")
                            {
                                lxlBoderIndex = XlBordersIndex.xlEdgeRight;
                            }
                            else if (lkvpFormatValue.Key == "ll")
                            {
                                lxlBoderIndex = XlBordersIndex.xlEdgeLeft;
                            }
                            else if (lkvpFormatValue.Key == "ivl")
                            {
                                lxlBoderIndex = XlBordersIndex.xlInsideVertical;
                            }
                            else if (lkvpFormatValue.Key == "ihl")
                            {
                                lxlBoderIndex = XlBordersIndex.xlInsideHorizontal;
                            }
                            // A style other than Solid, Double, Dotted or None leaves the line
                            // style as it was, yet still receives the "lc" colour below, because
                            // only "None" skips it.
                            if (lkvpFormatValue.Value == "Solid")
                            {
                                prmRange.Borders[lxlBoderIndex].LineStyle = XlLineStyle.xlContinuous;
                            }
                            else if (lkvpFormatValue.Value == "Double")
                            {
                                prmRange.Borders[lxlBoderIndex].LineStyle = XlLineStyle.xlDouble;
                            }
                            else if (lkvpFormatValue.Value == "Dotted")
                            {
                                prmRange.Borders[lxlBoderIndex].LineStyle = XlLineStyle.xlDot;
                            }
                            else if (lkvpFormatValue.Value == "None")
                            {
                                prmRange.Borders[lxlBoderIndex].LineStyle = XlLineStyle.xlLineStyleNone;
                            }
                            // Line weight from "lt" is applied only to solid lines.
                            if (lkvpFormatValue.Value == "Solid")
                            {
                                if (prmThisColumn.ContainsKey("lt")) {
                                    if (prmThisColumn["lt"] != "") {
                                        prmRange.Borders[lxlBoderIndex].Weight = Convert.ToInt32(prmThisColumn["lt"]);
                                    }
                                }
                            }
                            // Colouring a border that was just removed is skipped, so "lc" applies
                            // to every style except "None".
                            if (lkvpFormatValue.Value != "None") {
                                if (prmThisColumn.ContainsKey("lc")){ 
                                    if (prmThisColumn["lc"] != "")
                                    {
                                        prmRange.Borders[lxlBoderIndex].Color = Convert.ToInt32(prmThisColumn["lc"]);
                                    }
                                }
                            }

                            break;
                        }
                    case "fmt":
                        // "Numeric" builds a three-section format (positive;negative;zero) from
                        // companion keys. Any other "fmt" value falls through to "mask".
                        if (lkvpFormatValue.Value == "Numeric")
                        {
                            // Base pattern for the positive section: at least one integer digit.
                            string ThousandSeperator = "#0";
                            string NegativeNumbers = "";
                            string ZeroFormat = "";
                            // A missing or empty "dec" means no decimal places. A non-numeric
                            // "dec" makes Convert throw.
                            int Decimals = prmThisColumn.ContainsKey("dec") && prmThisColumn["dec"] != "" ? Convert.ToInt32(prmThisColumn["dec"]) : 0;
                            if (prmThisColumn.ContainsKey("tsp")) {
                                if (prmThisColumn["tsp"] != "") {
                                    // With "tsp" set to ",", "#" + "," + "#" + "#0" gives "#,##0".
                                    ThousandSeperator = "#" + prmThisColumn["tsp"] + "#" + ThousandSeperator;
                                }
                            }
                            if (prmThisColumn.ContainsKey("zer"))
                            {
                                // The "zer" text becomes the zero section verbatim. "None" or a
                                // missing key leaves that section empty, which Excel shows as a
                                // blank cell for zero.
                                if (prmThisColumn["zer"] != "None")
                                {
                                    ZeroFormat = prmThisColumn["zer"];
                                }
                            }
                            if (Decimals > 0)
                            {
                                // Example: Decimals = 2 turns "#,##0" into "#,##0.00".
                                ThousandSeperator = ThousandSeperator + "." + new String('0', Decimals);
                            }
                            if (prmThisColumn.ContainsKey("scl"))
                            {
                                if (prmThisColumn["scl"] != "")
                                {
                                    string lstTmp = prmThisColumn["scl"];
                                    // Each trailing comma in an Excel format divides the shown
                                    // value by 1000. "1000" splits on '0' into 4 pieces, 4 / 3 = 1
                                    // comma; "1000000" gives 7 pieces, 7 / 3 = 2 commas.
                                    int lintScale = (lstTmp.Split('0')).Length / 3;
                                    ThousandSeperator = ThousandSeperator + new String(',', lintScale);
                                }
                            }
                            // The negative section copies the positive pattern after decimals and
                            // scaling but before the symbol. The symbol is then added to each
                            // section separately, so with "( )" and "$" prefixed the result is
                            // "$(#,##0.00)".
                            NegativeNumbers = ThousandSeperator;
                            if (prmThisColumn.ContainsKey("ngr"))
                            {
                                // Any "ngr" value other than "( )" or "-", or a missing key,
                                // leaves the negative section identical to the positive one with
                                // no sign added.
                                if (prmThisColumn["ngr"] == "( )")
                                {
                                    NegativeNumbers = "(" + NegativeNumbers + ")";
                                }
                                else if (prmThisColumn["ngr"] == "-")
                                {
                                    NegativeNumbers = "-" + NegativeNumbers;
                                }
                            }
                            if (prmThisColumn.ContainsKey("sym"))
                            {
                                if (prmThisColumn["sym"] != "")
                                {
                                    if (prmThisColumn.ContainsKey("syl"))
                                    {
                                        // Only "syl" equal to "Right" appends the symbol. Any
                                        // other value, or no "syl" key, puts it in front.
                                        if (prmThisColumn["syl"] == "Right")
                                        {
                                            ThousandSeperator = ThousandSeperator + prmThisColumn["sym"];
                                            NegativeNumbers = NegativeNumbers + prmThisColumn["sym"];
                                        }
                                        else
                                        {
                                            ThousandSeperator = prmThisColumn["sym"] + ThousandSeperator;
                                            NegativeNumbers = prmThisColumn["sym"] + NegativeNumbers;
                                        }
                                    }
                                    else
                                    {
                                        ThousandSeperator = prmThisColumn["sym"] + ThousandSeperator;
                                        NegativeNumbers = prmThisColumn["sym"] + NegativeNumbers;
                                    }
                                }
                            }
                            if (prmThisColumn.ContainsKey("ngc"))
                            {
                                if (prmThisColumn["ngc"] != "")
                                {
                                    // Excel format colour tags take a palette index from 1 to 56,
                                    // not an RGB integer. To find it, the first cell's font colour
                                    // is set temporarily to the "ngc" value and the ColorIndex
                                    // Excel reports is read back.
                                    Range lrngFont = prmRange.Cells[1, 1];
                                    double ldblFont = lrngFont.Font.Color;
                                    lrngFont.Font.Color = Convert.ToInt32(prmThisColumn["ngc"]);
                                    // An index outside 1–56 adds no tag, and negatives then use
                                    // the cell's own font colour.
                                    if (lrngFont.Font.ColorIndex >= 1 && lrngFont.Font.ColorIndex <= 56)
                                    {
                                        NegativeNumbers = "[Color" + lrngFont.Font.ColorIndex + "]" + NegativeNumbers;
                                    }
                                    // Restores the first cell's original font colour. This must
                                    // happen after ColorIndex is read, or the probe would report
                                    // the old colour.
                                    lrngFont.Font.Color = ldblFont;
                                }
                            }
                            // Looks strange, but is as per requered structure in Excel
                            prmRange.NumberFormat = $"{ThousandSeperator};{NegativeNumbers};{ZeroFormat}";
                        }
                        else if (prmThisColumn.ContainsKey("mask"))
                        {
                            // The mask is used only when "fmt" is something other than "Numeric",
                            // and is passed to Excel exactly as stored.
                            if (prmThisColumn["mask"] != "")
                            {
                                prmRange.NumberFormat = prmThisColumn["mask"];
                            }
                        }
                        break;

                    case "ht":
                        // Height applies only to these three row types. The value re-reads the
                        // current key and is converted by PixelsToPoints before being assigned.
                        if (prmRowType == "hhdr" || prmRowType == "rhdr" || prmRowType == "chdr")
                        {
                            prmRange.RowHeight = PixelsToPoints(Convert.ToInt32(prmThisColumn["ht"]));
                        }
                        break;
                    case "wt":
                        if (prmRowType == "rhdr" || prmRowType == "chdr")
                        {
                            // Width applies to "rhdr" and "chdr" rows but not "hhdr", unlike
                            // height. The pixel value is converted by CalculateColumnWidth.
                            prmRange.ColumnWidth = CalculateColumnWidth(Convert.ToInt32(prmThisColumn["wt"]));
                        }
                        break;
                }
            }
            // Lets the caller know wrapping was enabled. The flag is never cleared, so one "aln"
            // with "Wrap Text" is enough.
            return lblnWrapText;
        }

    }
}
