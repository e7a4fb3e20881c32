/*
 * Dialog that lets the user pick a Numeric or Date cell format, edit its options in a grid, and
 * get them back as a single XML element such as <cfmt dec="2" tsp=","/>. The caller runs dFLoad
 * once with the current type and XML. dFLoad builds both option grids from FormatOption lists,
 * whose Index values are also the grid row numbers, and then fills in values from the XML. Each
 * typed edit, combo selection or colour change rebuilds a live sample from the visible grid:
 * either a date formatted with the mask, or three numbers (positive, negative, zero) formatted by
 * dFFormatNumber. OK turns the grid into CellFormat and hides the form; negative colours travel as
 * OLE colour integers kept in the cell Tag and chosen through Excel's built-in colour dialog.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using System.Runtime.CompilerServices;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using Microsoft.Office.Tools.Excel;
using Excel = Microsoft.Office.Interop.Excel;
using Helpers;
namespace pelroNix
{
    public partial class frmCellFormat : Form
    {
        /// <summary>
        /// Results read after OK: CellFormat receives the built XML and CellType the selected
        /// category, which btnOk_Click clears when no option has a value.
        /// </summary>
        public String CellFormat = "";
        public String CellType = "";
        /// <summary>
        /// Numeric option descriptors; each Index is the row the option occupies in its grid, and
        /// dFBuildFormatString and fShowNumericSample use the list position as the row, so Index
        /// must equal position.
        /// </summary>
        private List<FormatOption> lFormatOptions = new List<FormatOption>();
        /// <summary>
        /// Date option descriptors for dgvDateOptions, under the same rule that Index equals list
        /// position.
        /// </summary>
        private List<FormatOption> lFormatOptions2 = new List<FormatOption>();
        /// <summary>
        /// Maps a scale as stored in the XML (digits only) to the comma-grouped text of the scale
        /// combo box, e.g. "1000" to "1,000"; dFBuildFormatString reverses this by stripping the
        /// commas.
        /// </summary>
        private Dictionary<String, String> dScale = new Dictionary<String, String>();

        /// <summary>
        /// Base client width and height handed to clsCommonOperations.fCalculateFactorSize;
        /// fltSizeFactor stays 0 until that call, which is how fResizeForm knows to run it only
        /// once.
        /// </summary>
        int intSizeHeight = 398; int intSizeWidth = 554; float fltSizeFactor = 0;
        float fltHeight = 1; float fltWidth = 1;

        public frmCellFormat()
        {
            InitializeComponent();
            this.Icon = Properties.Resources.favicon;
        }

        /// <summary>
        /// Must be called once on a new instance before it is shown: it appends to the option lists
        /// and to dScale, so a second call would throw on dScale's duplicate keys. An empty
        /// sFormatXML leaves every value blank.
        /// </summary>
        public void dFLoad(String sCellType, String sFormatXML)
        {
            lFormatOptions.Add(new FormatOption { Index = 0, Property = "decimals", XMLAttribute = "dec", Label = "Decimals Places", Type = "TextBox" });
            lFormatOptions.Add(new FormatOption { Index = 1, Property = "thousandseperator", XMLAttribute = "tsp", Label = "Thousands Seperator", Type = "ComboBox" });
            lFormatOptions.Add(new FormatOption { Index = 2, Property = "negativerepresentation", XMLAttribute = "ngr", Label = "Negative Representation", Type = "ComboBox" });
            lFormatOptions.Add(new FormatOption { Index = 3, Property = "negativecolor", XMLAttribute = "ngc", Label = "Negative Color", Type = "ColorImage" });
            lFormatOptions.Add(new FormatOption { Index = 4, Property = "zerorepresentation", XMLAttribute = "zer", Label = "Zero Representation", Type = "ComboBox" });
            lFormatOptions.Add(new FormatOption { Index = 5, Property = "symbol", XMLAttribute = "sym", Label = "Symbol", Type = "ComboBox" });
            lFormatOptions.Add(new FormatOption { Index = 6, Property = "symbollocation", XMLAttribute = "syl", Label = "Symbol Location", Type = "ComboBox" });
            lFormatOptions.Add(new FormatOption { Index = 7, Property = "scale", XMLAttribute = "scl", Label = "Scale", Type = "ComboBox" });

            lFormatOptions2.Add(new FormatOption { Index = 0, Property = "mask", XMLAttribute = "mask", Label = "Date Mask", Type = "ComboBox" });

            // Keys must match what dFBuildFormatString writes for each scale combo item, otherwise
            // the dScale lookup in dFLoadCellFormatOptions throws KeyNotFoundException.
            dScale.Add("", "");
            dScale.Add("1", "1");
            dScale.Add("1000", "1,000");
            dScale.Add("1000000", "1,000,000");
            dScale.Add("1000000000", "1,000,000,000");
            dScale.Add("1000000000000", "1,000,000,000,000");
            dScale.Add("1000000000000000", "1,000,000,000,000,000");

            // Three columns: a hidden Property key that the event handlers use to identify rows, a
            // read-only Label, and the editable Value that every reader takes from Cells[2].
            Int32 iParameterColumn = dgvNumericOptions.Columns.Add("Property", "Property");
            Int32 iLabelColumn = dgvNumericOptions.Columns.Add("Label", "Options");
            Int32 iValueColumn = dgvNumericOptions.Columns.Add("Value", "Value");
            dgvNumericOptions.Columns[0].Visible = false;
            dgvNumericOptions.Columns[1].ReadOnly = true;
            dgvNumericOptions.Columns[1].SortMode = DataGridViewColumnSortMode.NotSortable;
            dgvNumericOptions.Columns[2].SortMode = DataGridViewColumnSortMode.NotSortable;
            // Rows.Add(count) creates that many empty rows in one call, so dFLoadGrid can address
            // them by Index.
            Int32 rowId = dgvNumericOptions.Rows.Add(lFormatOptions.Count);

            iParameterColumn = dgvDateOptions.Columns.Add("Property", "Property");
            iLabelColumn = dgvDateOptions.Columns.Add("Label", "Options");
            iValueColumn = dgvDateOptions.Columns.Add("Value", "Value");
            dgvDateOptions.Columns[0].Visible = false;
            dgvDateOptions.Columns[1].ReadOnly = true;
            dgvDateOptions.Columns[1].SortMode = DataGridViewColumnSortMode.NotSortable;
            dgvDateOptions.Columns[2].SortMode = DataGridViewColumnSortMode.NotSortable;
            rowId = dgvDateOptions.Rows.Add(lFormatOptions2.Count);

            // The grids are filled before a category is selected, because the selection below
            // raises lstCategory_SelectedIndexChanged, which already reads a grid to draw a
            // sample.
            dFLoadGrid(dgvNumericOptions, lFormatOptions);
            dFLoadGrid(dgvDateOptions, lFormatOptions2);

            // An unknown or empty type falls back to index 0, "Numeric". Changing SelectedIndex
            // from its initial -1 raises lstCategory_SelectedIndexChanged, which sets CellType and
            // shows the matching grid.
            Int32 iIndex = lstCategory.FindStringExact(sCellType);
            this.lstCategory.SelectedIndex = iIndex != -1 ? iIndex : 0;
            // The target grid follows the sCellType argument: "Numeric" goes to the numeric grid
            // and any other value to the date grid. The sample is redrawn once the values are in.
            // LoadXml throws on malformed text.
            if (sFormatXML != "")
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.LoadXml(sFormatXML);
                if (sCellType.Equals("Numeric"))
                {
                    dFLoadCellFormatOptions(dgvNumericOptions, lFormatOptions, "cfmt", xDoc);
                    fShowNumericSample();
                }
                else
                {
                    dFLoadCellFormatOptions(dgvDateOptions, lFormatOptions2, "cfmt", xDoc);
                    dFShowDateSample();
                }
            }
        }

        /// <summary>
        /// Fills the key and label columns and swaps in the kind of value cell that each option's
        /// Type asks for. A ColorImage cell keeps the default text cell, made read-only with an
        /// empty Tag, because colours are set by double-click and read from Tag rather than Value.
        /// </summary>
        private void dFLoadGrid(DataGridView dgvGrid, List<FormatOption> lFormats)
        {
            foreach (FormatOption oFormat in lFormats)
            {
                dgvGrid.Rows[oFormat.Index].Cells[0].Value = oFormat.Property;
                dgvGrid.Rows[oFormat.Index].Cells[1].Value = oFormat.Label;
                switch (oFormat.Type)
                {
                    case "ComboBox":
                        dgvGrid.Rows[oFormat.Index].Cells[2] = dGridViewComboBoxCell(oFormat.Property);
                        break;
                    case "ColorImage":
                        dgvGrid.Rows[oFormat.Index].Cells[2].ReadOnly = true;
                        dgvGrid.Rows[oFormat.Index].Cells[2].Tag = "";
                        break;
                    case "TextBox":
                        dgvGrid.Rows[oFormat.Index].Cells[2] = dGridViewTextBoxCell();
                        break;
                    case "None":
                        dgvGrid.Rows[oFormat.Index].Cells[1].Style.Font = new Font(dgvGrid.DefaultCellStyle.Font.FontFamily, dgvGrid.DefaultCellStyle.Font.Size, FontStyle.Bold);
                        dgvGrid.Rows[oFormat.Index].Cells[2].ReadOnly = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Both grids sit at the same location, so only the grid for the chosen category is shown,
        /// and the sample is redrawn from it. CellType changes here, so btnOk_Click serialises
        /// whichever category is selected at that moment.
        /// </summary>
        private void lstCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.CellType = lstCategory.SelectedItem.ToString();
            switch (this.CellType)
            {
                case "Numeric":
                    dgvNumericOptions.Visible = true;
                    dgvDateOptions.Visible = false;
                    fShowNumericSample();
                    break;
                case "Date":
                    dgvDateOptions.Visible = true;
                    dgvNumericOptions.Visible = false;
                    dFShowDateSample();
                    break;
            }
        }

        #region "General Methods"

        private DataGridViewTextBoxCell dGridViewTextBoxCell()
        {
            return new DataGridViewTextBoxCell();
        }
        /// <summary>
        /// DisplayStyle Nothing hides the drop-down button until the cell is edited. Each list
        /// starts with "", which lets the user clear an option; an empty value is left out of the
        /// XML and the sample. The item texts are the values written to and read from the XML,
        /// except for scale, which dScale translates.
        /// </summary>
        private DataGridViewComboBoxCell dGridViewComboBoxCell(String colName)
        {
            DataGridViewComboBoxCell item = new DataGridViewComboBoxCell();
            item.Style.BackColor = Color.White;
            item.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            Font fBold = new Font(dgvNumericOptions.DefaultCellStyle.Font.FontFamily, 10, FontStyle.Bold);
            switch (colName)
            {
                case "symbol":
                    item.Style.Font = fBold;
                    item.Items.AddRange(new object[] { "", "$", "%", "€", "£" });
                    break;
                case "symbollocation":
                    item.Items.AddRange(new object[] { "", "Left", "Right" });
                    break;
                case "thousandseperator":
                    item.Style.Font = fBold;
                    item.Items.AddRange(new object[] { "", "," });
                    break;
                case "negativerepresentation":
                    item.Style.Font = fBold;
                    item.Items.AddRange(new object[] { "", "-", "( )" });
                    break;
                case "zerorepresentation":
                    item.Style.Font = fBold;
                    item.Items.AddRange(new object[] { "", "-", "0" });
                    break;
                case "scale":
                    item.Items.AddRange(new object[] { "", "1", "1,000", "1,000,000", "1,000,000,000", "1,000,000,000,000", "1,000,000,000,000,000" });
                    break;
                case "mask":
                    item.Items.AddRange(new object[] { "", "MM/dd/yyyy", "dd/MM/yyyy", "yyyy/MM/dd", "MM-dd-yyyy", "dd-MM-yyyy", "yyyy-MM-dd" });
                    break;
            }
            return item;
        }

        /// <summary>
        /// Builds the swatch for the negative colour. A real colour gives a 40x15 bitmap framed by
        /// a 2-pixel black border, so the image is 44x19 (40+2*2 by 15+2*2). Color.Transparent
        /// stands for "no colour" and gives a 1x1 white image with no border.
        /// </summary>
        private DataGridViewImageCell dGridViewImageCell(Color oColor)
        {
            DataGridViewImageCell img = new DataGridViewImageCell();
            Int32 iOffset = 2;
            Bitmap bmp;
            Color oTmpColor;

            if (oColor == Color.Transparent)
            {
                iOffset = 0;
                oColor = Color.White;
                oTmpColor = Color.White;
                bmp = new Bitmap(1, 1);
            }
            else
            {
                oTmpColor = Color.Black;
                bmp = new Bitmap(40, 15);
            }
                    
            Graphics.FromImage(bmp).Clear(oColor);
            Int32 width = bmp.Width + 2 * iOffset;
            Int32 height = bmp.Height + 2 * iOffset;
            Image image = new Bitmap(width, height);
            
            // Fills the whole image with the border colour, then draws the swatch inset by
            // iOffset, leaving the border visible around it.
            using (Graphics g = Graphics.FromImage(image))
            {
                using (Brush borderBrush = new SolidBrush(oTmpColor))
                    g.FillRectangle(borderBrush, 0, 0, width, height);
                g.DrawImage(bmp, new Rectangle(iOffset, iOffset, bmp.Width, bmp.Height));
            }
            img.Value = image;
            return img;
        }

        /// <summary>
        /// Only a double-click on the Value column of the negativecolor row has an effect; header
        /// clicks (RowIndex -1) return at once.
        /// </summary>
        private void dgvNumericOptions_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex == -1) { return; }

            Int32 rowIndex = e.RowIndex;
            DataGridView dgvGrid = (DataGridView)sender;
            String sProperty = dgvGrid.Rows[rowIndex].Cells[0].Value.ToString();
            if (e.ColumnIndex == 2)
            {
                if (sProperty.Equals("negativecolor"))
                {
                    // The grid is disabled while Excel's modal colour dialog is open and
                    // re-enabled whatever the result.
                    dgvGrid.Enabled = false;
                    Boolean bSelected;
                    // With no colour yet, the dialog opens with 0,0,0; otherwise the stored OLE
                    // colour is split into red, green and blue to preselect it. The dialog edits
                    // colour 1 of the active workbook's palette.
                    if (dgvGrid.Rows[rowIndex].Cells[2].Tag.ToString().Equals(""))
                    {
                        bSelected = AddinHost.Addin.Application.Dialogs[Microsoft.Office.Interop.Excel.XlBuiltInDialog.xlDialogEditColor].Show(1, 0, 0, 0);
                    }
                    else
                    {
                        Color oColor = ColorTranslator.FromOle(Convert.ToInt32(dgvGrid.Rows[rowIndex].Cells[2].Tag.ToString()));
                        bSelected = AddinHost.Addin.Application.Dialogs[Microsoft.Office.Interop.Excel.XlBuiltInDialog.xlDialogEditColor].Show(1, (Int32)oColor.R, (Int32)oColor.G, (Int32)oColor.B);
                    }
                    dgvGrid.Enabled = true;
                    // On confirmation, the chosen colour is read back from palette entry 1 of the
                    // active workbook, shown as a swatch, and kept as its OLE integer string in
                    // Tag, which is what the XML and the sample use.
                    if (bSelected == true)
                    {
                        String sTmpValue = (String)AddinHost.Addin.Application.ActiveWorkbook.get_Colors(1).ToString();
                        Color oColor = ColorTranslator.FromOle(Convert.ToInt32(sTmpValue));
                        // Replacing the cell discards its Tag, so the Tag is set after the
                        // replacement.
                        dgvGrid.Rows[rowIndex].Cells[2] = dGridViewImageCell(oColor);
                        dgvGrid.Rows[rowIndex].Cells[2].Tag = sTmpValue;
                        fShowNumericSample();
                    }
                }
            }
        }

        /// <summary>
        /// Delete on the negativecolor row clears the colour: it puts in a blank swatch with an
        /// empty Tag, which dFBuildFormatString then leaves out.
        /// </summary>
        private void dgvNumericOptions_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                DataGridView dgvGrid = (DataGridView)sender;
                Int32 iRowIndex = dgvGrid.CurrentCell.RowIndex;
                String sProperty = dgvGrid.Rows[iRowIndex].Cells[0].Value.ToString();
                if (dgvGrid.CurrentCell.ColumnIndex != -1)
                {
                    if (sProperty.Equals("negativecolor"))
                    {
                        dgvGrid.Rows[iRowIndex].Cells[2] = dGridViewImageCell(Color.Transparent);
                        dgvGrid.Rows[iRowIndex].Cells[2].Tag = "";
                        fShowNumericSample();
                    }
                }
            }
        }

        /// <summary>
        /// Column widths are applied once the form is shown, after fResizeForm has produced the
        /// scale factor; the base widths 140 and 190 are multiplied by it.
        /// </summary>
        private void frmCellFormat_Shown(object sender, EventArgs e)
        {
            fResizeForm();
            dgvNumericOptions.Columns[1].Width = (int)(140 * fltSizeFactor);
            dgvNumericOptions.Columns[2].Width = (int)(190 * fltSizeFactor);
        }

        private void frmCellFormat_Resize(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The factor is computed on the first call only; later calls find it non-zero and do
        /// nothing.
        /// </summary>
        private void fResizeForm()
        {
            if (fltSizeFactor == 0)
            {
                clsCommonOperations.fCalculateFactorSize(this, intSizeWidth, intSizeHeight, out fltSizeFactor, out fltHeight, out fltWidth);
            }
        }

        #endregion

        #region "Button Control"

        /// <summary>
        /// An all-empty grid yields "", which clears CellType and leaves CellFormat as it was. The
        /// form is hidden rather than closed, so the instance and its public fields remain
        /// available.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            String sFormatInfo;
            if (this.CellType.Equals("Numeric"))
            {
                sFormatInfo = dFBuildFormatString(dgvNumericOptions, lFormatOptions, "cfmt");
            }
            else
            {
                sFormatInfo = dFBuildFormatString(dgvDateOptions, lFormatOptions2, "cfmt");
            }
            if (sFormatInfo.Equals("")) { this.CellType = ""; }
            else { this.CellFormat = sFormatInfo; }
            this.DialogResult = DialogResult.OK;
            this.Hide();
        }
        #endregion

        #region "Xml Method"

        /// <summary>
        /// Reads the first cfmt element anywhere in the document and copies each option's attribute
        /// into its row. Missing or empty attributes leave the row untouched, and a document with
        /// no cfmt element changes nothing.
        /// </summary>
        private void dFLoadCellFormatOptions(DataGridView dgvGrid, List<FormatOption> lFormats, String sPath, XmlDocument xFormat)
        {
            XmlNode nCurrentNode = xFormat.SelectSingleNode("//" + sPath);
            if (nCurrentNode == null) { return; }
            foreach (FormatOption oFormat in lFormats)
            {
                if (nCurrentNode.Attributes[oFormat.XMLAttribute] != null)
                {
                    String sValue = nCurrentNode.Attributes.GetNamedItem(oFormat.XMLAttribute).Value;
                    if (sValue.Equals("") == false)
                    {
                        switch (oFormat.Property)
                        {
                            // The colour is stored as an OLE integer string; it is drawn as a
                            // swatch, and the string is kept in Tag as the double-click handler
                            // does.
                            case "negativecolor":
                                Color oColor = ColorTranslator.FromOle(Convert.ToInt32(sValue));
                                dgvGrid.Rows[oFormat.Index].Cells[2] = dGridViewImageCell(oColor);
                                dgvGrid.Rows[oFormat.Index].Cells[2].Tag = sValue;
                                break;
                            // Stored scale digits are shown in comma form, e.g. "1000000" as
                            // "1,000,000"; a value that is not a dScale key throws
                            // KeyNotFoundException.
                            case "scale":
                                dgvGrid.Rows[oFormat.Index].Cells[2].Value = dScale[sValue];
                                break;
                            default:
                                dgvGrid.Rows[oFormat.Index].Cells[2].Value = sValue;
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks the options in list order, using each position as the row, and appends
        /// attr="value" for every non-empty option. For example, decimals 2, separator "," and
        /// scale "1,000" give &lt;cfmt dec="2" tsp="," scl="1000"/&gt;. If nothing is set, the
        /// result is "" rather than an empty element.
        /// </summary>
        private String dFBuildFormatString(DataGridView dgvGrid, List<FormatOption> lFormats, String sPath)
        {
            String TagValue = "";
            FormatOption oFormat;
            for (int iRowIndex = 0; iRowIndex < lFormats.Count; iRowIndex++)
            {
                oFormat = lFormats[iRowIndex];
                // The colour lives in Tag, not Value, because the cell holds the swatch image.
                if (oFormat.Property.Equals("negativecolor"))
                {
                    if (dgvGrid.Rows[iRowIndex].Cells[2].Tag != null)
                    {
                        if (dgvGrid.Rows[iRowIndex].Cells[2].Tag.ToString().Equals("") == false)
                        {
                            TagValue += oFormat.XMLAttribute + "=\"" + dgvGrid.Rows[iRowIndex].Cells[2].Tag.ToString() + "\" ";
                        }
                    }
                }
                else
                {
                    if (dgvGrid.Rows[iRowIndex].Cells[2].Value != null)
                    {
                        if (dgvGrid.Rows[iRowIndex].Cells[2].Value.ToString().Equals("") == false)
                        {
                            if (oFormat.Property.Equals("scale"))
                            {
                                // Commas are stripped so the stored scale is plain digits, which
                                // dFLoadCellFormatOptions can look up in dScale and dFFormatNumber
                                // can pass to Convert.ToInt64.
                                TagValue += oFormat.XMLAttribute + "=\"" + dgvGrid.Rows[iRowIndex].Cells[2].Value.ToString().Replace(",", "") + "\" ";
                            }
                            else
                            {
                                TagValue += oFormat.XMLAttribute + "=\"" + dgvGrid.Rows[iRowIndex].Cells[2].Value.ToString() + "\" ";
                            }
                        }
                    }
                }
            }
            if (TagValue.Equals(""))
            {
                return "";
            }
            else
            {
                return "<" + sPath + " " + TagValue.TrimEnd() + "/>";
            }
        }

        #endregion

        #region "Sampling"

        private void dgvDateOptions_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            dFShowDateSample();
        }

        /// <summary>
        /// Redraws the sample after a typed edit, such as the decimals text box, which the combo
        /// handler does not cover.
        /// </summary>
        private void dgvNumericOptions_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            fShowNumericSample();
        }

        /// <summary>
        /// Any blank option ends the method with all three sample boxes empty. Otherwise the last
        /// option's value, the mask, formats the current date into txtPositive; dates have no
        /// negative or zero sample.
        /// </summary>
        private void dFShowDateSample()
        {
            String sMask = "";
            txtPositive.Text = "";
            txtNegative.Text = "";
            txtZero.Text = "";
            for (Int32 i = 0; i < lFormatOptions2.Count; i++)
            {
                if (dgvDateOptions.Rows[i].Cells[2].Value == null || String.IsNullOrWhiteSpace(dgvDateOptions.Rows[i].Cells[2].Value.ToString()))
                {
                    return;
                }
                sMask = dgvDateOptions.Rows[i].Cells[2].Value.ToString();
            }
            txtPositive.Text = DateTime.Now.ToString(sMask);
        }

        /// <summary>
        /// Collects the numeric grid into a SampleValues, leaving each blank option at its default,
        /// then renders 1234567.8912, its negative and zero through dFFormatNumber.
        /// </summary>
        private void fShowNumericSample()
        {
            String sParameter;
            SampleValues oFormat = new SampleValues();
            Color oColor;
            for (Int32 iRowIndex = 0; iRowIndex < lFormatOptions.Count; iRowIndex++)
            {
                FormatOption oFormatOption = lFormatOptions[iRowIndex];
                if (oFormatOption.Property.Equals("negativecolor"))
                {
                    if (dgvNumericOptions.Rows[iRowIndex].Cells[2].Tag == null || String.IsNullOrWhiteSpace(dgvNumericOptions.Rows[iRowIndex].Cells[2].Tag.ToString()))
                    {
                        continue;
                    }
                    // A non-blank Tag holds the OLE colour integer; otherwise NegativeColor stays
                    // -1 and the negative sample is drawn in black.
                    oFormat.NegativeColor = Convert.ToInt32(dgvNumericOptions.Rows[iRowIndex].Cells[2].Tag.ToString());
                    continue;
                }
                if (dgvNumericOptions.Rows[iRowIndex].Cells[2].Value == null || dgvNumericOptions.Rows[iRowIndex].Cells[2].Value.ToString().Equals(""))
                {
                    continue;
                }
                sParameter = oFormatOption.Property;
                switch (sParameter)
                {
                    case "decimals":
                        // Text that does not parse becomes 0, and the parsed number is written
                        // back so the grid shows what the sample uses. NumberDecimalDigits accepts
                        // only 0 to 99, so a value outside that range is clamped to it.
                        Int32.TryParse(dgvNumericOptions.Rows[iRowIndex].Cells[2].Value.ToString(), out oFormat.DecimalPlaces);
                        oFormat.DecimalPlaces = Math.Max(0, Math.Min(99, oFormat.DecimalPlaces));
                        dgvNumericOptions.Rows[iRowIndex].Cells[2].Value = oFormat.DecimalPlaces;
                        break;
                    case "thousandseperator":
                        oFormat.ThousandsSeparator = dgvNumericOptions.Rows[iRowIndex].Cells[2].Value.ToString().Trim();
                        break;
                    case "symbol":
                        oFormat.Symbol = dgvNumericOptions.Rows[iRowIndex].Cells[2].Value.ToString().Trim();
                        break;
                    case "symbollocation":
                        oFormat.SymbolLocation = dgvNumericOptions.Rows[iRowIndex].Cells[2].Value.ToString().Trim();
                        if (String.IsNullOrWhiteSpace(oFormat.Symbol) == false && String.IsNullOrWhiteSpace(oFormat.SymbolLocation))
                        {
                            if (oFormat.Symbol.Equals("%")) { oFormat.SymbolLocation = "Right"; }
                            else { oFormat.SymbolLocation = "Left"; }
                        }
                        break;
                    case "zerorepresentation":
                        oFormat.ZeroRepresentation = dgvNumericOptions.Rows[iRowIndex].Cells[2].Value.ToString().Trim();
                        break;
                    case "negativerepresentation":
                        oFormat.NegativeRepresentation = dgvNumericOptions.Rows[iRowIndex].Cells[2].Value.ToString().Trim();
                        break;
                    case "scale":
                        oFormat.Scale = dgvNumericOptions.Rows[iRowIndex].Cells[2].Value.ToString().Trim().Replace(",", "");
                        break;
                }
            }
            // With decimals 2, separator ",", symbol "$" on the left, negatives "( )" and scale
            // "1,000", the positive sample shows "$1,234.57" and the negative sample
            // "($1,234.57)".
            txtPositive.Text = dFFormatNumber(1234567.8912m, oFormat);
            // -1 is the "no colour" value that SampleValues starts with.
            if (oFormat.NegativeColor != -1)
            {
                oColor = ColorTranslator.FromOle(oFormat.NegativeColor);
            }
            else { oColor = Color.Black; }
            txtNegative.ForeColor = oColor;
            txtNegative.Text = dFFormatNumber(-1234567.8912m, oFormat);
            txtZero.Text = dFFormatNumber(0, oFormat);
        }
        /// <summary>
        /// A zero value returns the chosen zero text directly unless that text is "0", so a blank
        /// choice gives an empty sample; "0" falls through and is formatted with the usual
        /// decimals.
        /// </summary>
        private String dFFormatNumber(Decimal dValue, SampleValues oFormat)
        {
            if (dValue == 0 && oFormat.ZeroRepresentation.Equals("0") == false) { return oFormat.ZeroRepresentation; }
            String prefix = "";
            String suffix = "";
            String strFormat1 = "";
            String strFormat2 = "";
            String number = "";

            // A fresh NumberFormatInfo fixes "." as the decimal separator whatever the culture,
            // and "{0:N}" without a precision takes its digits from NumberDecimalDigits. An empty
            // group separator gives ungrouped digits, e.g. "1234567.89" with 2 decimals.
            NumberFormatInfo nfo = new NumberFormatInfo();
            nfo.NumberGroupSeparator = oFormat.ThousandsSeparator;
            nfo.NumberDecimalSeparator = ".";
            nfo.NumberDecimalDigits = oFormat.DecimalPlaces;
            nfo.CurrencySymbol = "";
            // The symbol goes after the number only for "Right"; a blank or "Left" location puts
            // it in front.
            if (oFormat.SymbolLocation.Equals("Right"))
            {
                strFormat2 = oFormat.Symbol;
            }
            else
            {
                strFormat1 = oFormat.Symbol;
            }
            // With "( )", the sign is dropped and the number is wrapped in parentheses. Any other
            // choice keeps N's own minus sign, which lands after a left symbol, e.g.
            // "$-1,234,567.89".
            if (dValue < 0)
            {
                if (oFormat.NegativeRepresentation.Equals("( )"))
                {
                    prefix = "(";
                    suffix = ")";
                    dValue = Math.Abs(dValue);
                }
            }
            // Scale divides the value before formatting, e.g. 1234567.8912 / 1000 = 1234.5678912.
            if (String.IsNullOrWhiteSpace(oFormat.Scale) == false)
            {
                dValue = dValue / Convert.ToInt64(oFormat.Scale);
            }
            number = String.Format(nfo, prefix + strFormat1 + "{0:N}" + strFormat2 + suffix, dValue);
            return number;
        }

        #endregion

        /// <summary>
        /// Only the numeric grid is wired to this handler. The grid reuses its editing ComboBox
        /// between cells, so the handler is removed before it is added, keeping exactly one
        /// subscription.
        /// </summary>
        private void OnEditingControlShowing(object sender,
                DataGridViewEditingControlShowingEventArgs e)
        {
            if (dgvNumericOptions.CurrentCell.EditType == typeof(DataGridViewComboBoxEditingControl))
            {
                ComboBox cb = e.Control as ComboBox;
                if (cb != null)
                {
                    cb.SelectedIndexChanged -= new
                        EventHandler(cb_SelectedIndexChanged);
                    cb.SelectedIndexChanged += new
                        EventHandler(cb_SelectedIndexChanged);
                    e.CellStyle.BackColor = dgvNumericOptions.DefaultCellStyle.BackColor;
                }
            }
        }

        /// <summary>
        /// Commits the combo choice at once, so the sample follows each selection instead of
        /// waiting for CellEndEdit. Row 5 is the symbol option and row 7 the scale, so picking "%"
        /// clears the scale.
        /// </summary>
        private void cb_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (sender as ComboBox != null)
            {
                if (dgvNumericOptions.CurrentCell.RowIndex == 5)
                {
                    if (dgvNumericOptions.CurrentCell.EditedFormattedValue.ToString().Equals("%"))
                    {
                        dgvNumericOptions.Rows[7].Cells[2].Value = "";
                    }
                }
                dgvNumericOptions.CommitEdit(DataGridViewDataErrorContexts.Commit);
                fShowNumericSample();
            }
        }

        /// <summary>
        /// Working set for one sample render. Empty strings mean an option is not set,
        /// DecimalPlaces 0 formats without decimals, and NegativeColor -1 means no colour.
        /// </summary>
        private class SampleValues
        {
            public int DecimalPlaces;
            public int NegativeColor = -1;
            public String Symbol = "";
            public String SymbolLocation = "";
            public String ThousandsSeparator = "";
            public String ZeroRepresentation = "";
            public String NegativeRepresentation = "";
            public String Scale = "";
        }
    }
}
