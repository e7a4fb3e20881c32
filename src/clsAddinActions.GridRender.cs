/*
 * Renders grid data into the active Excel sheet and builds the style settings used for grid cells
 * and headers. ExcelRenderGridResults reads a row/col XML string with a forward-only reader. It
 * turns each row and col element into zero-based offsets from the grid's top-left cell and fills
 * only cells that are still empty. LoadCellStyles seeds four named groups of string settings with
 * defaults. ReadStyleAttributes then overlays attributes from a saved XML style document onto each
 * group, so saved values replace the defaults.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;
using System.Xml;
using System.IO;
using System.Net;
using System.Reflection;
using System.Xml.Linq;
using System.Linq;
using System.Xml.XPath;

namespace pelroNix
{
    public partial class clsAddinActions
    {
        #region Excel

        /// <summary>
        /// Writes each &lt;col&gt; text of the &lt;row&gt;/&lt;col&gt; XML in sResults into the
        /// active sheet, counting cells from the top-left cell of oGridRng. nRowStart and nColStart
        /// are 1-based positions inside the grid. A cell is written only when it is empty (no value,
        /// or an empty string).
        /// </summary>
        public void ExcelRenderGridResults(Microsoft.Office.Interop.Excel.Range oGridRng, Microsoft.Office.Interop.Excel.Range oPartialGridRange, string  sResults, int nRowStart, int nColStart)
        {
            // Null or empty input leaves the sheet untouched; any other text must be well-formed
            // XML, or the reader throws while reading it.
            if (String.IsNullOrEmpty(sResults))
                return;

            string sText = "";
            int nRow;
            int nCol = 0;
            int nRowOffset = 0;
            int nColOffset = 0;

            Microsoft.Office.Interop.Excel.Worksheet oSheet = Helpers.AddinHost.Addin.Application.ActiveWorkbook.ActiveSheet;

            // The part before any colon is the top-left cell of the grid, or the whole address for
            // a single cell; it is the origin for every offset below.
            string[] parts = oGridRng.get_Address(Missing.Value, Missing.Value, XlReferenceStyle.xlA1, Missing.Value, Missing.Value).Split(':');
            Microsoft.Office.Interop.Excel.Range rngStart = oSheet.get_Range(parts[0], Missing.Value);

            // A partial range moves output to its own position, and an offset is computed only
            // where its column or row differs from the grid's. Example: grid starts in column B
            // (2), nColStart is 1, partial range starts in column E (5): nColOffset = 5 - (2 + 1 -
            // 1) = 3, so the first col lands three columns right of B, in E.
            if (oPartialGridRange != null)
            {
                if (oPartialGridRange.Column != oGridRng.Column)
                {
                    nColOffset = oPartialGridRange.Column - (oGridRng.Column + nColStart - 1);
                }
                if (oPartialGridRange.Row != oGridRng.Row)
                {
                    nRowOffset = oPartialGridRange.Row - (oGridRng.Row + nRowStart -1);
                }
            }

            // Starts two below the target so the first row element's increment gives the
            // zero-based offset nRowStart + nRowOffset - 1; with nRowStart 1 and no offset, nRow
            // goes from -1 to 0, the grid's top row.
            nRow = nRowStart + nRowOffset - 2;
            XmlReader rdr = XmlReader.Create(new System.IO.StringReader(sResults));
            while (rdr.Read())
            {
                switch (rdr.NodeType)
                {
                    // Elements other than row and col are ignored, so a wrapping root element is
                    // harmless. A self-closing col still advances nCol but yields no EndElement,
                    // so its cell is skipped.
                    case XmlNodeType.Element:
                        string sElementName = rdr.Name;
                        if (sElementName == "col")
                        {
                            nCol += 1;
                            // Clearing here makes a col with no text node write an empty string
                            // rather than the previous cell's text.
                            sText = "";
                        }
                        else if (sElementName == "row")
                        {
                            // Each row restarts the column counter so its first col maps to offset
                            // nColStart + nColOffset - 1, mirroring the row arithmetic.
                            nCol = nColStart + nColOffset - 2;
                            nRow += 1;
                        }
                       break;
                    case XmlNodeType.Text:
                        sText = rdr.Value;
                        // Only text beginning with an apostrophe is HTML-decoded; other text is
                        // written as the reader returns it, with XML entities already resolved.
                        if (sText.StartsWith("'"))
                        {
                            sText = WebUtility.HtmlDecode(sText);
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (rdr.Name == "col")
                        {
                            // Offsets are relative to rngStart, so (0,0) is the grid's top-left
                            // cell.
                            Microsoft.Office.Interop.Excel.Range oCell = rngStart.get_Offset(nRow, nCol);
                            if (Convert.ToString((object)oCell.Value) == string.Empty)
                            {
                                oCell.set_Value(Missing.Value, sText);
                            }
                        }
                        break;
                }
            }
            rdr.Close();
            rdr.Dispose();
        }

        private void LoadCellStyles(Dictionary<string, CloneableDictionary<string, string>> oDictFormatProperties, string sXml)
        {
            // Dictionary.Add throws if a group key already exists, and this runs outside the try
            // block, so the caller must pass a dictionary without the cell, hhdr, rhdr and chdr
            // keys.
            oDictFormatProperties.Add("cell",new CloneableDictionary<string, string>());
            oDictFormatProperties["cell"].Add("fs", "11");
            oDictFormatProperties["cell"].Add("ff", "Segoe UI");
            oDictFormatProperties["cell"].Add("fc", "");
            oDictFormatProperties["cell"].Add("flc", "");
            oDictFormatProperties["cell"].Add("fw", "Normal");
            oDictFormatProperties["cell"].Add("aln", "Right");
            oDictFormatProperties["cell"].Add("ol", "");
            oDictFormatProperties["cell"].Add("ul", "");
            oDictFormatProperties["cell"].Add("rl", "");
            oDictFormatProperties["cell"].Add("ll", "");
            oDictFormatProperties["cell"].Add("ls", "");
            oDictFormatProperties["cell"].Add("lt", "");
            oDictFormatProperties["cell"].Add("lc", "");
            oDictFormatProperties["cell"].Add("fmt", "Numeric");
            oDictFormatProperties["cell"].Add("dec", "0");
            oDictFormatProperties["cell"].Add("ngr", "( )");
            oDictFormatProperties["cell"].Add("ngc", "");
            oDictFormatProperties["cell"].Add("syl", "Left");
            oDictFormatProperties["cell"].Add("sym", "");
            oDictFormatProperties["cell"].Add("tsp", ",");
            oDictFormatProperties["cell"].Add("zer", "-");
            oDictFormatProperties["cell"].Add("mask", "");
            oDictFormatProperties["cell"].Add("scl", "");

            // The header groups share the font and line keys of cell but lack its number-format
            // keys; only hhdr adds ht.
            oDictFormatProperties.Add("hhdr", new CloneableDictionary<string, string>());
            oDictFormatProperties["hhdr"].Add("fs", "11");
            oDictFormatProperties["hhdr"].Add("ff", "Segoe UI");
            oDictFormatProperties["hhdr"].Add("fc", "");
            oDictFormatProperties["hhdr"].Add("flc", "");
            oDictFormatProperties["hhdr"].Add("fw", "Normal");
            oDictFormatProperties["hhdr"].Add("aln", "");
            oDictFormatProperties["hhdr"].Add("ol", "");
            oDictFormatProperties["hhdr"].Add("ul", "");
            oDictFormatProperties["hhdr"].Add("rl", "");
            oDictFormatProperties["hhdr"].Add("ll", "");
            oDictFormatProperties["hhdr"].Add("ls", "");
            oDictFormatProperties["hhdr"].Add("lt", "");
            oDictFormatProperties["hhdr"].Add("lc", "");
            oDictFormatProperties["hhdr"].Add("ht", "");

            oDictFormatProperties.Add("rhdr", new CloneableDictionary<string, string>());
            oDictFormatProperties["rhdr"].Add("fs", "11");
            oDictFormatProperties["rhdr"].Add("ff", "Segoe UI");
            oDictFormatProperties["rhdr"].Add("fc", "");
            oDictFormatProperties["rhdr"].Add("flc", "");
            oDictFormatProperties["rhdr"].Add("fw", "Normal");
            oDictFormatProperties["rhdr"].Add("aln", "Left");
            oDictFormatProperties["rhdr"].Add("ol", "");
            oDictFormatProperties["rhdr"].Add("ul", "");
            oDictFormatProperties["rhdr"].Add("rl", "");
            oDictFormatProperties["rhdr"].Add("ll", "");
            oDictFormatProperties["rhdr"].Add("ls", "");
            oDictFormatProperties["rhdr"].Add("lt", "");
            oDictFormatProperties["rhdr"].Add("lc", "");

            oDictFormatProperties.Add("chdr", new CloneableDictionary<string, string>());
            oDictFormatProperties["chdr"].Add("fs", "11");
            oDictFormatProperties["chdr"].Add("ff", "Segoe UI");
            oDictFormatProperties["chdr"].Add("fc", "");
            oDictFormatProperties["chdr"].Add("flc", "");
            // chdr differs from rhdr only in this weight default, Bold instead of Normal.
            oDictFormatProperties["chdr"].Add("fw", "Bold");
            oDictFormatProperties["chdr"].Add("aln", "Left");
            oDictFormatProperties["chdr"].Add("ol", "");
            oDictFormatProperties["chdr"].Add("ul", "");
            oDictFormatProperties["chdr"].Add("rl", "");
            oDictFormatProperties["chdr"].Add("ll", "");
            oDictFormatProperties["chdr"].Add("ls", "");
            oDictFormatProperties["chdr"].Add("lt", "");
            oDictFormatProperties["chdr"].Add("lc", "");

            try
            {
                // Only the empty string skips loading. Any parse failure, including one from a
                // null string, is caught below and shown as a message, and the defaults already
                // added stay in place.
                if (sXml != "")
                {
                    bool bSavedFormat;

                    XElement oXml = XElement.Parse(sXml);
                    // Each group is overlaid on its own; a group whose element is missing keeps
                    // its defaults.
                    bSavedFormat = ReadStyleAttributes(oDictFormatProperties["cell"], oXml, "cell");
                    bSavedFormat = ReadStyleAttributes(oDictFormatProperties["hhdr"], oXml, "hhdr");
                    bSavedFormat = ReadStyleAttributes(oDictFormatProperties["rhdr"], oXml, "rhdr");
                    bSavedFormat = ReadStyleAttributes(oDictFormatProperties["chdr"], oXml, "chdr");

                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        private bool ReadStyleAttributes(CloneableDictionary<string, string> oDictFormat, XElement oXml, string sXmlElementName)
        {
            // Descendants searches at any depth below oXml but not oXml itself, and takes the
            // first match in document order, so later elements of the same name are ignored.
            XElement oXmlElement = oXml.Descendants(sXmlElementName).FirstOrDefault();
            if (oXmlElement == null)
            {
                return false;
            }
            foreach (var attribute in oXmlElement.Attributes())
            {
                // Attributes are matched by local name. A known key is overwritten and an unknown
                // one is added, so saved XML can introduce keys beyond the defaults.
                if(oDictFormat.ContainsKey(attribute.Name.LocalName))
                {
                    oDictFormat[attribute.Name.LocalName] = attribute.Value;
                }
                else
                {
                    oDictFormat.Add(attribute.Name.LocalName, attribute.Value);
                }
            }
            // The first cfmt element inside cell is merged into the same dictionary after cell's
            // own attributes, so a cfmt attribute replaces a same-named cell attribute. The nested
            // call's result is not used; true only reports that the named element itself was
            // found.
            if (sXmlElementName == "cell")
            {
                ReadStyleAttributes(oDictFormat, oXmlElement, "cfmt");
            }
            return true;
        }
        #endregion

    }
}
