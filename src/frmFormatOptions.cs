/*
 * Edits a report's formatting as an XML string, using up to four three-column grids: a hidden
 * property key, a label and a value. dFLoad builds the option lists for the scope, fills the cell
 * grid and one header grid, and then applies any saved XML. Users change values through combo
 * boxes, text cells, color swatches, a border preset menu and a cell-format dialog. Colors and
 * cell formats keep their stored value in the cell's Tag, while every other option keeps it in
 * Value. btnOK_Click turns the visible grids back into elements, wraps them in fmt or pfmt, and
 * puts the result in FormattingOptions for the caller. dFLoad must run before the form is shown,
 * because the Shown handler sizes the columns that dFLoad adds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Helpers;
namespace pelroNix {
	public class frmFormatOptions : Form
	{
		/// <summary>
		/// Grid that last received a mouse-down, set by dgv_MouseDown; BorderOptions_Click writes
		/// border presets into this grid, so the menu acts on whichever grid opened it.
		/// </summary>
		private DataGridView dgvFormattingOptions;
		/// <summary>
		/// Scale factor returned by FormScale.ComputeScale; zero means not yet computed. Column
		/// widths are multiplied by it, so 1.25 gives a Label column of (int)137.5 = 137 px and a
		/// Value column of (int)112.5 = 112 px.
		/// </summary>
		private float fltFOFontSize = 0;
		private IContainer components = null;
		private Button btnCancel;
		private Button btnOK;
		private DataGridView dgvHHdrFormatOptions;
		private DataGridView dgvCellFormatOptions;
		private Label lblHHeaders;
		private Label lblCellValues;
		private ColorDialog dlgColorDialog;
		private Label lblRHeaders;
		private DataGridView dgvRHdrFormatOptions;
		private Label lblCHeaders;
		private DataGridView dgvCHdrFormatOptions;
		private Button btnClearCellFormats;
		private Button btnClearReportHeaders;
		private Button btnClearRowHeaders;
		private Button btnClearColumnHeaders;
		/// <summary>
		/// Result read by the caller after the dialog closes; it stays empty after Cancel, or when
		/// OK is pressed with no option set.
		/// </summary>
		public string FormattingOptions = "";
		/// <summary>
		/// One of "Report", "Row" or "Column"; it decides which header grid is shown, loaded from
		/// XML and written back.
		/// </summary>
		private string strScope = "";
		/// <summary>
		/// Shared option layout for all three header grids; for each scope only one of those grids
		/// is filled from it.
		/// </summary>
		private List<FormatOption> lstReportHeaders = new List<FormatOption>();
		private List<FormatOption> lstCellFormats = new List<FormatOption>();
		/// <summary>
		/// Design-time height and width passed to FormScale.ComputeScale as the baseline for
		/// scaling.
		/// </summary>
		private int intInitFormHeight = 486;
		private int intInitFormWidth = 888;
		/// <summary>
		/// Scale ratios from FormScale.ComputeScale; the Shown handler uses only the vertical
		/// ratio, to scale the clear buttons.
		/// </summary>
		private float fltRatioX = 1;
		private float fltRatioY = 1;
		/// <summary>
		/// Chooses the pfmt wrapper over fmt, both when reading saved XML and when writing the
		/// result.
		/// </summary>
		public bool ParentLevel = false;

		public frmFormatOptions()
		{
			InitializeComponent();
			// Made before any edit: Mono's grids bind again, ending the edit, when the form first makes its
			// BindingContext, which the first drop-down cell's combo box otherwise does as it opens.
			this.BindingContext = new BindingContext();

			this.Icon = FormIcon.GetImage();
		}

		/// <summary>
		/// Takes a scope, the saved XML (empty string for none) and the parent-level flag. Each
		/// call appends options to the lists and adds grid columns and rows, so it is meant to run
		/// once per form instance.
		/// </summary>
		public void dFLoad(string sScope, string sFormattingXML, bool bParentLevel)
		{
			this.strScope = sScope;
			this.ParentLevel = bParentLevel;

			this.Text = sScope + (bParentLevel ? " Parent" : "") + " Formatting Options";

			// Row 0 of the header layout is a width for Column and Report scopes and a height for
			// Row scope.
			if ((sScope == "Column" || sScope == "Report"))
			{
				this.lstReportHeaders.Add(new FormatOption { Index = 0, Property = "width", XMLAttribute = "wt", Label = "Width (px)", Type = "TextBox" });
			}
			else
			{
				this.lstReportHeaders.Add(new FormatOption { Index = 0, Property = "height", XMLAttribute = "ht", Label = "Height (px)", Type = "TextBox" });
			}

			// Only Report scope has both width and height, so the other scopes get a blank spacer
			// row at index 1.
			if (sScope == "Report")
			{
				this.lstReportHeaders.Add(new FormatOption { Index = 1, Property = "height", XMLAttribute = "ht", Label = "Height (px)", Type = "TextBox" });
			}
			else
			{
				// Type "None" rows become bold, read-only labels in subLoadGrid; with an empty
				// label they act as spacers that keep the later rows at the same indexes in every
				// scope.
				this.lstReportHeaders.Add(new FormatOption { Index = 1, Property = "", Label = "", Type = "None" });
			}

			this.lstReportHeaders.Add(new FormatOption { Index = 2, Property = "", Label = "", Type = "None" });
			this.lstReportHeaders.Add(new FormatOption { Index = 3, Property = "align", XMLAttribute = "aln", Label = "Alignment", Type = "ComboBox" });
			this.lstReportHeaders.Add(new FormatOption { Index = 4, Property = "fontfamily", XMLAttribute = "ff", Label = "Font Family", Type = "ComboBox" });
			this.lstReportHeaders.Add(new FormatOption { Index = 5, Property = "fontsize", XMLAttribute = "fs", Label = "Font Size", Type = "ComboBox" });
			this.lstReportHeaders.Add(new FormatOption { Index = 6, Property = "fontweight", XMLAttribute = "fw", Label = "Font Weight", Type = "ComboBox" });
			this.lstReportHeaders.Add(new FormatOption { Index = 7, Property = "fontcolor", XMLAttribute = "fc", Label = "Font Color", Type = "ColorImage" });
			this.lstReportHeaders.Add(new FormatOption { Index = 8, Property = "fillcolor", XMLAttribute = "flc", Label = "Fill Color", Type = "ColorImage" });
			this.lstReportHeaders.Add(new FormatOption { Index = 9, Property = "", Label = "[Borders]", Type = "[Borders]" });
			this.lstReportHeaders.Add(new FormatOption { Index = 10, Property = "overline", XMLAttribute = "ol", Label = "Top", Type = "ComboBox" });
			this.lstReportHeaders.Add(new FormatOption { Index = 11, Property = "underline", XMLAttribute = "ul", Label = "Bottom", Type = "ComboBox" });
			this.lstReportHeaders.Add(new FormatOption { Index = 12, Property = "leftline", XMLAttribute = "ll", Label = "Left Line", Type = "ComboBox" });
			this.lstReportHeaders.Add(new FormatOption { Index = 13, Property = "rightline", XMLAttribute = "rl", Label = "Right Line", Type = "ComboBox" });
			this.lstReportHeaders.Add(new FormatOption { Index = 14, Property = "insidevline", XMLAttribute = "ivl", Label = "Inside Vertical Line", Type = "ComboBox" });
			this.lstReportHeaders.Add(new FormatOption { Index = 15, Property = "insidehline", XMLAttribute = "ihl", Label = "Inside Horizontal Line", Type = "ComboBox" });
			this.lstReportHeaders.Add(new FormatOption { Index = 16, Property = "linethickness", XMLAttribute = "lt", Label = "Line Thickness", Type = "ComboBox" });
			this.lstReportHeaders.Add(new FormatOption { Index = 17, Property = "linecolor", XMLAttribute = "lc", Label = "Line Color", Type = "ColorImage" });

			// The cell layout matches the header layout from index 3 on, so both lists place
			// alignment, fonts, colors and borders on the same rows. Index must equal list
			// position, because subLoadGrid addresses rows by Index while load and save address
			// them by loop counter.
			this.lstCellFormats.Add(new FormatOption { Index = 0, Property = "format", XMLAttribute = "fmt", Label = "Cell Format", Type = "CellFormat" });
			this.lstCellFormats.Add(new FormatOption { Index = 1, Property = "", Label = "", Type = "None" });
			this.lstCellFormats.Add(new FormatOption { Index = 2, Property = "", Label = "", Type = "None" });
			this.lstCellFormats.Add(new FormatOption { Index = 3, Property = "align", XMLAttribute = "aln", Label = "Alignment", Type = "ComboBox" });
			this.lstCellFormats.Add(new FormatOption { Index = 4, Property = "fontfamily", XMLAttribute = "ff", Label = "Font Family", Type = "ComboBox" });
			this.lstCellFormats.Add(new FormatOption { Index = 5, Property = "fontsize", XMLAttribute = "fs", Label = "Font Size", Type = "ComboBox" });
			this.lstCellFormats.Add(new FormatOption { Index = 6, Property = "fontweight", XMLAttribute = "fw", Label = "Font Weight", Type = "ComboBox" });
			this.lstCellFormats.Add(new FormatOption { Index = 7, Property = "fontcolor", XMLAttribute = "fc", Label = "Font Color", Type = "ColorImage" });
			this.lstCellFormats.Add(new FormatOption { Index = 8, Property = "fillcolor", XMLAttribute = "flc", Label = "Fill Color", Type = "ColorImage" });
			this.lstCellFormats.Add(new FormatOption { Index = 9, Property = "", Label = "[Borders]", Type = "[Borders]" });
			this.lstCellFormats.Add(new FormatOption { Index = 10, Property = "overline", XMLAttribute = "ol", Label = "Top", Type = "ComboBox" });
			this.lstCellFormats.Add(new FormatOption { Index = 11, Property = "underline", XMLAttribute = "ul", Label = "Bottom", Type = "ComboBox" });
			this.lstCellFormats.Add(new FormatOption { Index = 12, Property = "leftline", XMLAttribute = "ll", Label = "Left Line", Type = "ComboBox" });
			this.lstCellFormats.Add(new FormatOption { Index = 13, Property = "rightline", XMLAttribute = "rl", Label = "Right Line", Type = "ComboBox" });
			this.lstCellFormats.Add(new FormatOption { Index = 14, Property = "insidevline", XMLAttribute = "ivl", Label = "Inside Vertical Line", Type = "ComboBox" });
			this.lstCellFormats.Add(new FormatOption { Index = 15, Property = "insidehline", XMLAttribute = "ihl", Label = "Inside Horizontal Line", Type = "ComboBox" });
			this.lstCellFormats.Add(new FormatOption { Index = 16, Property = "linethickness", XMLAttribute = "lt", Label = "Line Thickness", Type = "ComboBox" });
			this.lstCellFormats.Add(new FormatOption { Index = 17, Property = "linecolor", XMLAttribute = "lc", Label = "Line Color", Type = "ColorImage" });

			// Column 0 holds the Property key that every handler reads to decide what a row does;
			// it is hidden because only the label and the value are meant to be seen.
			dgvCellFormatOptions.Columns.Add("Property", "Property");
			dgvCellFormatOptions.Columns.Add("Label", "Options");
			dgvCellFormatOptions.Columns.Add("Value", "Value");
			this.dgvCellFormatOptions.Columns[0].Visible = false;
			this.dgvCellFormatOptions.Columns["Label"].ReadOnly = true;
			this.dgvCellFormatOptions.Columns["Label"].SortMode = DataGridViewColumnSortMode.NotSortable;
			this.dgvCellFormatOptions.Columns["Value"].SortMode = DataGridViewColumnSortMode.NotSortable;
			// Adds one empty row per option up front, so that subLoadGrid can write to rows by
			// index.
			dgvCellFormatOptions.Rows.Add(lstCellFormats.Count);

			dgvHHdrFormatOptions.Columns.Add("Property", "Property");
			dgvHHdrFormatOptions.Columns.Add("Label", "Options");
			dgvHHdrFormatOptions.Columns.Add("Value", "Value");
			this.dgvHHdrFormatOptions.Columns[0].Visible = false;
			this.dgvHHdrFormatOptions.Columns["Label"].ReadOnly = true;
			this.dgvHHdrFormatOptions.Columns["Label"].SortMode = DataGridViewColumnSortMode.NotSortable;
			this.dgvHHdrFormatOptions.Columns["Value"].SortMode = DataGridViewColumnSortMode.NotSortable;
			dgvHHdrFormatOptions.Rows.Add(lstReportHeaders.Count);
			// Header grids start hidden unless their scope matches; the Row and Column grids are
			// later moved into the Report grid's slot.
			this.dgvHHdrFormatOptions.Visible = (sScope == "Report");
			this.lblHHeaders.Visible = (sScope == "Report");

			dgvRHdrFormatOptions.Columns.Add("Property", "Property");
			dgvRHdrFormatOptions.Columns.Add("Label", "Options");
			dgvRHdrFormatOptions.Columns.Add("Value", "Value");
			this.dgvRHdrFormatOptions.Columns[0].Visible = false;
			this.dgvRHdrFormatOptions.Columns["Label"].ReadOnly = true;
			this.dgvRHdrFormatOptions.Columns["Label"].SortMode = DataGridViewColumnSortMode.NotSortable;
			this.dgvRHdrFormatOptions.Columns["Value"].SortMode = DataGridViewColumnSortMode.NotSortable;
			dgvRHdrFormatOptions.Rows.Add(lstReportHeaders.Count);
			this.dgvRHdrFormatOptions.Visible = (sScope == "Row");
			this.lblRHeaders.Visible = (sScope == "Row");
			this.btnClearRowHeaders.Visible = (sScope == "Row");

			dgvCHdrFormatOptions.Columns.Add("Property", "Property");
			dgvCHdrFormatOptions.Columns.Add("Label", "Options");
			dgvCHdrFormatOptions.Columns.Add("Value", "Value");
			this.dgvCHdrFormatOptions.Columns[0].Visible = false;
			this.dgvCHdrFormatOptions.Columns["Label"].ReadOnly = true;
			this.dgvCHdrFormatOptions.Columns["Label"].SortMode = DataGridViewColumnSortMode.NotSortable;
			this.dgvCHdrFormatOptions.Columns["Value"].SortMode = DataGridViewColumnSortMode.NotSortable;
			dgvCHdrFormatOptions.Rows.Add(lstReportHeaders.Count);
			this.dgvCHdrFormatOptions.Visible = (sScope == "Column");
			this.lblCHeaders.Visible = (sScope == "Column");
			this.btnClearColumnHeaders.Visible = (sScope == "Column");

			// The cell grid is always loaded; only the one header grid that matches the scope is
			// filled.
			subLoadGrid(dgvCellFormatOptions, lstCellFormats, sScope);

			if (sScope == "Report")
			{
				subLoadGrid(dgvHHdrFormatOptions, lstReportHeaders, sScope);
			}
			if (sScope == "Column")
			{
				subLoadGrid(dgvCHdrFormatOptions, lstReportHeaders, sScope);
			}
			if (sScope == "Row")
			{
				subLoadGrid(dgvRHdrFormatOptions, lstReportHeaders, sScope);
			}

			// An empty string means there is no saved formatting, and every value stays blank.
			if (sFormattingXML != "")
			{
				XmlDocument xdDoc = new XmlDocument();
				// With no resolver, the parser does not fetch external DTDs or entities while
				// reading the saved XML.
				xdDoc.XmlResolver = null;
				xdDoc.LoadXml(sFormattingXML);

				// The XML element names must match the ones btnOK_Click writes: Column scope reads
				// and writes "chdr" and Row scope "rhdr", the names the report renderer reads.
				if (sScope == "Report")
				{
					subLoadFormattingXML(dgvHHdrFormatOptions, lstReportHeaders, "hhdr", xdDoc);
				}
				if (sScope == "Column")
				{
					subLoadFormattingXML(dgvCHdrFormatOptions, lstReportHeaders, "chdr", xdDoc);
				}
				if (sScope == "Row")
				{
					subLoadFormattingXML(dgvRHdrFormatOptions, lstReportHeaders, "rhdr", xdDoc);
				}
				// Cell values are read from the "cell" element in every scope.
				subLoadFormattingXML(dgvCellFormatOptions, lstCellFormats, "cell", xdDoc);
			}

			// Moves the Row or Column header controls into the Report slot at the second position.
			// The Shown handler then narrows the form, so only two grids remain visible.
			if (sScope == "Row")
			{
				this.lblRHeaders.Left = this.lblHHeaders.Left;
				this.dgvRHdrFormatOptions.Left = this.dgvHHdrFormatOptions.Left;
				this.btnClearRowHeaders.Left = this.btnClearReportHeaders.Left;
				this.lblHHeaders.Visible = false;
				this.dgvHHdrFormatOptions.Visible = false;
				this.btnClearReportHeaders.Visible = false;
			}
			else
			if (sScope == "Column")
			{
				this.lblCHeaders.Left = this.lblHHeaders.Left;
				this.dgvCHdrFormatOptions.Left = this.dgvHHdrFormatOptions.Left;
				this.btnClearColumnHeaders.Left = this.btnClearReportHeaders.Left;
				this.lblHHeaders.Visible = false;
				this.dgvHHdrFormatOptions.Visible = false;
				this.btnClearReportHeaders.Visible = false;
			}
		}

		/// <summary>
		/// Writes each option's key and label into the row given by its Index, then sets up the
		/// value cell by Type. Combo and text options get new cells. Color and cell-format cells
		/// become read-only and are edited only by double-click. "None" rows become bold read-only
		/// labels, and the "[Borders]" row becomes a picture cell that opens a preset menu.
		/// </summary>
		private void subLoadGrid(DataGridView dtgGrid, List<FormatOption> lstFormat, string sScope)
		{
			foreach (FormatOption clsFormatOption in lstFormat)
			{
				dtgGrid.Rows[clsFormatOption.Index].Cells[0].Value = clsFormatOption.Property;
				dtgGrid.Rows[clsFormatOption.Index].Cells[1].Value = clsFormatOption.Label;

				switch (clsFormatOption.Type)
				{
					case "ComboBox":
						// Replacing the whole cell is how the row gets a drop-down whose item list
						// depends on the property and the scope.
						dtgGrid.Rows[clsFormatOption.Index].Cells[2] = subCreateComboBoxCell(sScope, clsFormatOption.Property);
						break;
					case "ColorImage":
						dtgGrid.Rows[clsFormatOption.Index].Cells[2].ReadOnly = true;
						// An empty Tag marks "no color chosen". The double-click handlers call
						// Tag.ToString(), and the save step skips empty tags, so the Tag must not
						// be left null.
						dtgGrid.Rows[clsFormatOption.Index].Cells[2].Tag = "";
						break;
					case "TextBox":
						dtgGrid.Rows[clsFormatOption.Index].Cells[2] = subCreateTextBoxCell();
						break;
					case "CellFormat":
						// The format value is set only through frmCellFormat on double-click,
						// which stores the format XML in the Tag.
						dtgGrid.Rows[clsFormatOption.Index].Cells[2].ReadOnly = true;
						break;
					case "None":
						dtgGrid.Rows[clsFormatOption.Index].Cells[1].Style.Font = new Font(dtgGrid.DefaultCellStyle.Font.FontFamily, dtgGrid.DefaultCellStyle.Font.Size, FontStyle.Bold);
						dtgGrid.Rows[clsFormatOption.Index].Cells[2].ReadOnly = true;
						break;
					case "[Borders]":
						// Wraps the image in a new Bitmap, so each grid's border cell holds its
						// own bitmap.
						Bitmap bmpOriginal = new Bitmap(ImageResources.GetImage());

						DataGridViewImageCell newImageCell = new DataGridViewImageCell();
						newImageCell.Value = bmpOriginal;
						newImageCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
						dtgGrid.Rows[clsFormatOption.Index].Cells[2] = newImageCell;
						dtgGrid.Rows[clsFormatOption.Index].Cells[2].ReadOnly = true;
						break;
				}
			}
		}

		private DataGridViewTextBoxCell subCreateTextBoxCell()
		{
			DataGridViewTextBoxCell newCell = new DataGridViewTextBoxCell();

			return newCell;
		}

		/// <summary>
		/// Builds a color swatch. A real color fills a 40x15 bitmap drawn inside a 2 px black
		/// frame, which gives a 44x19 image. Transparent stands for "no color" and gives a 1x1
		/// white image with no frame, which shows as a blank cell.
		/// </summary>
		private DataGridViewImageCell subCreateImageFormatCell(Color clrFormatColor)
		{
			DataGridViewImageCell newCell = new DataGridViewImageCell();

			int margin = 2;

			Bitmap bmpOriginal;
			Color clrSquare;

			if (clrFormatColor == Color.Transparent)
			{
				margin = 0;
				clrFormatColor = Color.White;
				clrSquare = Color.White;
				bmpOriginal = new Bitmap(1, 1);
			}
			else
			{
				clrSquare = Color.Black;
				bmpOriginal = new Bitmap(40, 15);
			}

			System.Drawing.Graphics graphics;

			using (graphics = System.Drawing.Graphics.FromImage(bmpOriginal))
			{
				graphics.Clear(clrFormatColor);
			}

			// Frame size is the inner bitmap plus twice the margin on each axis: 40 + 4 = 44 wide
			// and 15 + 4 = 19 high.
			int width = bmpOriginal.Width + (2 * margin);
			int height = bmpOriginal.Height + (2 * margin);

			Image image = new Bitmap(width, height);

			using (graphics = System.Drawing.Graphics.FromImage(image))
			{
				using (System.Drawing.Brush backgroundBrush = new SolidBrush(clrSquare))
				{
					// Paints the whole image in the frame color first; the inner bitmap drawn on
					// top leaves only the margin showing as the border.
					graphics.FillRectangle(backgroundBrush, 0, 0, width, height);
				}

				graphics.DrawImage(bmpOriginal, new Rectangle(margin, margin, bmpOriginal.Width, bmpOriginal.Height));
			}

			newCell.Value = image;

			return newCell;
		}

		/// <summary>
		/// Returns a drop-down cell with the choices for one property. DisplayStyle Nothing hides
		/// the arrow until the cell is edited.
		/// </summary>
		private DataGridViewComboBoxCell subCreateComboBoxCell(string cScope, string cProperty)
		{
			DataGridViewComboBoxCell cmbCell = new DataGridViewComboBoxCell();
			cmbCell.Style.BackColor = Color.White;
			cmbCell.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;

			// Every list starts with "" so the user can pick no value; the save step omits empty
			// values from the XML. Properties not listed here get an empty drop-down.
			switch (cProperty)
			{
				case "fontfamily":
					// One extra slot holds the leading blank entry before the installed font
					// family names.
					string[] cmbOptionsFF = new string[FontFamily.Families.Length + 1];

					int i = 0;
					cmbOptionsFF[i++] = "";
					foreach (FontFamily oFontFamily in FontFamily.Families)
					{
						cmbOptionsFF[i++] = oFontFamily.Name;
					} 
					cmbCell.Items.AddRange(cmbOptionsFF);
					break;
				case "fontsize":
					cmbCell.Items.AddRange(new string[] { "", "8", "9", "10", "11", "12", "14", "16", "18", "20", "22", "24", "26", "28", "36", "48", "72" });
					break;
				case "fontweight":
					cmbCell.Items.AddRange(new string[] { "", "Normal","Bold","Italic","Bold Italic" });
					break;
				case "overline":
				case "underline":
				case "leftline":
				case "rightline":
				case "insidevline":
				case "insidehline":
					cmbCell.Items.AddRange(new string[] { "", "Solid", "Double", "Dotted", "None" });
					break;
				case "linethickness":
					cmbCell.Items.AddRange(new string[] { "", "1", "2", "3", "4" });
					break;
				case "align":
					// Wrap-text alignments are offered in Column and Row scopes, for header and
					// cell grids alike. Report scope gets only the plain three alignments.
					if (cScope == "Column" || cScope == "Row")
					{
						cmbCell.Items.AddRange(new string[] { "", "Left", "Right", "Center", "Left - Wrap Text", "Right - Wrap Text", "Center - Wrap Text" });
					} 
					else
					{
						cmbCell.Items.AddRange(new string[] { "", "Left", "Right", "Center" });
					}
					break;
					
			}

			return cmbCell;

		}

		/// <summary>
		/// Builds each fragment with subCreateFormattingOptionXML and joins them as report, column,
		/// row, cell; only one header fragment can be non-empty. Example: Column scope with width
		/// 120 and cell weight Bold gives &lt;fmt&gt;&lt;chdr wt="120"/&gt;&lt;cell
		/// fw="Bold"/&gt;&lt;/fmt&gt;.
		/// </summary>
		private void btnOK_Click(object sender, EventArgs e)
		{
			FormattingOptions = "";
			string cCellFormatOptions;
			string cReportFormatOptions = "";
			string cRowFormatOptions = "";
			string cColumnFormatOptions = "";

			if (strScope == "Report")
			{
				// These element names must stay paired with subLoadFormattingXML: Report uses
				// "hhdr", Row uses "rhdr", Column uses "chdr" and cells use "cell".
				cReportFormatOptions = subCreateFormattingOptionXML(dgvHHdrFormatOptions, lstReportHeaders, "hhdr");
			}
			if (strScope == "Row")
			{
				cRowFormatOptions = subCreateFormattingOptionXML(dgvRHdrFormatOptions, lstReportHeaders, "rhdr");
			}
			if (strScope == "Column")
			{
				cColumnFormatOptions = subCreateFormattingOptionXML(dgvCHdrFormatOptions, lstReportHeaders, "chdr");
			}
			cCellFormatOptions = subCreateFormattingOptionXML(dgvCellFormatOptions, lstCellFormats, "cell");

			// A parent-level result is wrapped in pfmt whenever any fragment is non-empty, so
			// parent-level loading finds it again.
			if (ParentLevel && (cReportFormatOptions != "" || (cColumnFormatOptions != "" || (cRowFormatOptions != "" || cCellFormatOptions != ""))))
			{
				FormattingOptions = "<pfmt>" + cReportFormatOptions + cColumnFormatOptions + cRowFormatOptions + cCellFormatOptions + "</pfmt>";
			}
			else if (cReportFormatOptions != "" || (cColumnFormatOptions != "" || (cRowFormatOptions != "" || cCellFormatOptions != "")))
			{
				FormattingOptions = "<fmt>" + cReportFormatOptions + cColumnFormatOptions + cRowFormatOptions + cCellFormatOptions + "</fmt>";
			}
			// Hide rather than Close keeps the instance alive, so the caller can still read
			// FormattingOptions after the modal dialog returns.
			this.DialogResult = DialogResult.OK;
			this.Hide();
		}

		/// <summary>
		/// Here sScope is the element name ("hhdr", "rhdr", "chdr" or "cell"). The XPath "//" finds
		/// the first such element under any fmt or pfmt wrapper; if there is none, the grid keeps
		/// its defaults.
		/// </summary>
		private void subLoadFormattingXML(DataGridView dtgGrid, List<FormatOption> lstFormat, string sScope, XmlDocument xdDoc)
		{

			XmlNode xnFormat;
			XmlNode xnCellFormat;

			if (ParentLevel)
			{
				xnFormat = xdDoc.SelectSingleNode("//pfmt/" + sScope);
			}
			else
			{
				xnFormat = xdDoc.SelectSingleNode("//fmt/" + sScope);
			}
			if (xnFormat == null)
			{
				return;
			}
			System.Drawing.Color colorformat;

			string cFormatOption;
			// Loop position i is used as the grid row. This depends on each option's Index
			// equalling its list position, as subLoadGrid places them.
			for (int i=0; i < lstFormat.Count; i++)
			{
				FormatOption clsFormatOption = lstFormat[i];

				if (xnFormat.Attributes[clsFormatOption.XMLAttribute] != null)
				{
					cFormatOption = xnFormat.Attributes.GetNamedItem(clsFormatOption.XMLAttribute).Value;
					if (cFormatOption != "")
					{
						if (clsFormatOption.Property == "fontcolor" || clsFormatOption.Property == "linecolor" || clsFormatOption.Property == "fillcolor") {
							// Colors are stored as OLE color integers, so for example "255" yields
							// pure red. The swatch cell replaces the old cell, and the raw string
							// is kept in the Tag for saving.
							colorformat = System.Drawing.ColorTranslator.FromOle(Convert.ToInt32(cFormatOption));
							dtgGrid.Rows[i].Cells[2] = subCreateImageFormatCell(colorformat);
							dtgGrid.Rows[i].Cells[2].Tag = cFormatOption;
						}
						else
						{
							if (clsFormatOption.Property == "format")
							{
								if (sScope == "cell")
								{
									// For the cell format, the Value holds the attribute text and
									// the Tag holds the whole cfmt child element. Both are written
									// back by subCreateFormattingOptionXML.
									xnCellFormat = xnFormat.SelectSingleNode("cfmt");
									if (xnCellFormat != null)
									{
										dtgGrid.Rows[i].Cells[2].Tag = xnCellFormat.OuterXml;
									}
								}
							}
							dtgGrid.Rows[i].Cells[2].Value = cFormatOption;

						}
					}
				}
			}
		}

		/// <summary>
		/// Returns "" when no option in the grid has a value; otherwise it returns a single element
		/// named sScope. Attributes appear in list order, each written as name="value" with a
		/// trailing space that TrimEnd removes.
		/// </summary>
		private string subCreateFormattingOptionXML(DataGridView dtgGrid, List<FormatOption> lstFormat, string sScope)
		{
			string cAttributes = "";
			string cCellFmt = "";

			for (int i = 0; i < lstFormat.Count; i++)
			{
				FormatOption clsFormatOption = lstFormat[i];

				// Spacer and "[Borders]" rows have an empty Property and are never written.
				if (clsFormatOption.Property != "")
				{
					// Colors are saved from the Tag, which holds the OLE color string, because the
					// Value holds only the swatch image.
					if (clsFormatOption.Property == "fontcolor" || clsFormatOption.Property == "linecolor" || clsFormatOption.Property == "fillcolor")
					{
						if (dtgGrid.Rows[i].Cells[2].Tag != null)
						{
							if (dtgGrid.Rows[i].Cells[2].Tag.ToString() != "")
							{
								cAttributes = cAttributes + clsFormatOption.XMLAttribute + "=\"" + dtgGrid.Rows[i].Cells[2].Tag.ToString() + "\" ";
							}
						}
					}
					else
					if (dtgGrid.Rows[i].Cells[2].Value != null)
					{
						if (dtgGrid.Rows[i].Cells[2].Value.ToString() != "")
						{
							if (clsFormatOption.Property == "format")
							{
								if (sScope == "cell")
								{
									// The format cell's Tag may be unset when the loaded section
									// had no cfmt child, and then no cfmt is written.
									cCellFmt = dtgGrid.Rows[i].Cells[2].Tag == null ? "" : dtgGrid.Rows[i].Cells[2].Tag.ToString();
								}
							}
							cAttributes = cAttributes + clsFormatOption.XMLAttribute + "=\"" + dtgGrid.Rows[i].Cells[2].Value.ToString() + "\" ";
						}
					}
				}
			}

			if (cAttributes == "")
			{
				return "";
			}
			else
			{
				// With a cfmt child, the element is written open and closed around it, for example
				// <cell fmt="..."><cfmt .../></cell>; otherwise it is self-closing.
				return "<" + sScope + " " + cAttributes.TrimEnd() + (cCellFmt != "" ? ">" + cCellFmt + "</" + sScope + ">" : "/>");
			}
		}

		/// <summary>
		/// Clears the result before closing, so a caller that reads FormattingOptions after Cancel
		/// gets "" and not an earlier result.
		/// </summary>
		private void btnCancel_Click(object sender, EventArgs e)
		{
			this.FormattingOptions = "";
			Close();
		}

		/// <summary>
		/// Handling DataError stops the grid from showing its default error dialog. This matters
		/// for combo cells whose value, for example one loaded from XML, is not in the item list.
		/// </summary>
		private void dgvFormattingOptions_DataError(object sender, DataGridViewDataErrorEventArgs e)
		{
			e.Cancel = false;
		}

		/// <summary>
		/// Records the clicked grid for BorderOptions_Click. Clicks outside the value column or on
		/// the header row return early, and only the "[Borders]" row opens the preset menu at the
		/// click point.
		/// </summary>
		private void dgv_MouseDown(object sender, MouseEventArgs e)
		{
			dgvFormattingOptions = (DataGridView)sender;

			DataGridView.HitTestInfo info = dgvFormattingOptions.HitTest(e.X, e.Y);
			if (info.ColumnIndex != 2 || info.RowIndex == -1)
				return;

			if (dgvFormattingOptions.Rows[info.RowIndex].Cells[1].Value.ToString() == "[Borders]")
			{
				ContextMenuStrip ctxMnuStrip = new ContextMenuStrip();
				// BorderOptions_Click parses these item texts by prefix and suffix, so any new
				// preset must keep the "Area - Style" form.
				ToolStripMenuItem tsmiBorderOption = new ToolStripMenuItem("No Borders", null, BorderOptions_Click);
				ctxMnuStrip.Items.Add(tsmiBorderOption);

				ctxMnuStrip.Items.Add("-");
				tsmiBorderOption = new ToolStripMenuItem("All - Solid", null, BorderOptions_Click);
				ctxMnuStrip.Items.Add(tsmiBorderOption);

				tsmiBorderOption = new ToolStripMenuItem("Outside - Solid", null, BorderOptions_Click);
				ctxMnuStrip.Items.Add(tsmiBorderOption);

				tsmiBorderOption = new ToolStripMenuItem("Top/Bottom - Solid", null, BorderOptions_Click);
				ctxMnuStrip.Items.Add(tsmiBorderOption);

				tsmiBorderOption = new ToolStripMenuItem("Left/Right - Solid", null, BorderOptions_Click);
				ctxMnuStrip.Items.Add(tsmiBorderOption);

				ctxMnuStrip.Items.Add("-");
				tsmiBorderOption = new ToolStripMenuItem("All - Double", null, BorderOptions_Click);
				ctxMnuStrip.Items.Add(tsmiBorderOption);

				tsmiBorderOption = new ToolStripMenuItem("Outside - Double", null, BorderOptions_Click);
				ctxMnuStrip.Items.Add(tsmiBorderOption);

				tsmiBorderOption = new ToolStripMenuItem("Top/Bottom - Double", null, BorderOptions_Click);
				ctxMnuStrip.Items.Add(tsmiBorderOption);

				tsmiBorderOption = new ToolStripMenuItem("Left/Right - Double", null, BorderOptions_Click);
				ctxMnuStrip.Items.Add(tsmiBorderOption);

				ctxMnuStrip.Items.Add("-");
				tsmiBorderOption = new ToolStripMenuItem("All - Dotted", null, BorderOptions_Click);
				ctxMnuStrip.Items.Add(tsmiBorderOption);

				tsmiBorderOption = new ToolStripMenuItem("Outside - Dotted", null, BorderOptions_Click);
				ctxMnuStrip.Items.Add(tsmiBorderOption);

				tsmiBorderOption = new ToolStripMenuItem("Top/Bottom - Dotted", null, BorderOptions_Click);
				ctxMnuStrip.Items.Add(tsmiBorderOption);

				tsmiBorderOption = new ToolStripMenuItem("Left/Right - Dotted", null, BorderOptions_Click);
				ctxMnuStrip.Items.Add(tsmiBorderOption);

				ctxMnuStrip.Show(dgvFormattingOptions, new Point(e.X, e.Y));
			}
		}

		/// <summary>
		/// Applies one preset to the six border lines of the last-clicked grid. Lines covered by
		/// the preset get its style, and the others are set to "None". Example: "Top/Bottom -
		/// Double" sets Top and Bottom to Double and sets left, right and both inside lines to
		/// None. "No Borders" matches no area, so all six become None.
		/// </summary>
		private void BorderOptions_Click(object sender, EventArgs e)
		{
			string cSelection = ((ToolStripMenuItem)sender).Text;

			for (int i = 0; i < dgvFormattingOptions.Rows.Count; i++)
			{
				string cProperty = dgvFormattingOptions.Rows[i].Cells[0].Value as string;
				// The "as" cast gives null for rows without a string key. Any other non-border row
				// is skipped by the final else.
				if (cProperty == null)
					continue;

				bool bApply;
				if (cProperty == "overline" || cProperty == "underline")
				{
					bApply = cSelection.StartsWith("All") || cSelection.StartsWith("Top") || cSelection.StartsWith("Outside");
				}
				else if (cProperty == "rightline" || cProperty == "leftline")
				{
					bApply = cSelection.StartsWith("All") || cSelection.StartsWith("Left") || cSelection.StartsWith("Outside");
				}
				else if (cProperty == "insidevline" || cProperty == "insidehline")
				{
					bApply = cSelection.StartsWith("All");
				}
				else
				{
					continue;
				}

				if (bApply)
				{
					if (cSelection.EndsWith("Solid"))
					{
						dgvFormattingOptions.Rows[i].Cells[2].Value = "Solid";
					}
					else if (cSelection.EndsWith("Double"))
					{
						dgvFormattingOptions.Rows[i].Cells[2].Value = "Double";
					}
					else if (cSelection.EndsWith("Dotted"))
					{
						dgvFormattingOptions.Rows[i].Cells[2].Value = "Dotted";
					}
				}
				else
				{
					dgvFormattingOptions.Rows[i].Cells[2].Value = "None";
				}
			}
		}

		/// <summary>
		/// Maps the sender's Name to its grid and a quoted caption, then asks for confirmation with
		/// No as the default button.
		/// </summary>
		private void btnClearOptions_Click(object sender, EventArgs e)
		{
			Button btnClear = (Button)sender;
			DataGridView dgvGrid = null;
			string cDelimiter = "";

			String sButtonName = btnClear.Name;

			switch (sButtonName)
			{
				case "btnClearCellFormats":
					dgvGrid = dgvCellFormatOptions;
					cDelimiter = "'Cell Value Formats'";
					break;
				case "btnClearReportHeaders":
					dgvGrid = dgvHHdrFormatOptions;
					cDelimiter = "'Report Header Formats'";
					break;
				case "btnClearRowHeaders":
					dgvGrid = dgvRHdrFormatOptions;
					cDelimiter = "'Row Header Formats'";
					break;
				case "btnClearColumnHeaders":
					dgvGrid = dgvCHdrFormatOptions;
					cDelimiter = "'Column Header Formats'";
					break;
			}

			if (MessageBox.Show("Are you sure you wish to clear the " + cDelimiter + "? ", "Warning: " + cDelimiter, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
				return;


			for (int i = 0; i < dgvGrid.Rows.Count; i++)
			{
				// Skips the "[Borders]" row so that its picture stays. Color cells that hold a
				// swatch image are replaced with a blank swatch; color cells never set are still
				// text cells and are simply emptied.
				if (dgvGrid.Rows[i].Cells[1].Value.ToString() != "[Borders]")
				{
					if (dgvGrid.Rows[i].Cells[2].FormattedValueType.Name == "Image")
					{
						dgvGrid.Rows[i].Cells[2] = subCreateImageFormatCell(Color.Transparent);
					}
					else
					{
						dgvGrid.Rows[i].Cells[2].Value = "";
					}
					// An empty Tag also drops any stored color value or cfmt XML, so the save step
					// writes nothing for the row.
					dgvGrid.Rows[i].Cells[2].Tag = "";
				}
			}
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.dgvHHdrFormatOptions = new System.Windows.Forms.DataGridView();
			this.dgvCellFormatOptions = new System.Windows.Forms.DataGridView();
			this.lblHHeaders = new System.Windows.Forms.Label();
			this.lblCellValues = new System.Windows.Forms.Label();
			this.dlgColorDialog = new System.Windows.Forms.ColorDialog();
			this.lblRHeaders = new System.Windows.Forms.Label();
			this.dgvRHdrFormatOptions = new System.Windows.Forms.DataGridView();
			this.lblCHeaders = new System.Windows.Forms.Label();
			this.dgvCHdrFormatOptions = new System.Windows.Forms.DataGridView();
			this.btnClearCellFormats = new System.Windows.Forms.Button();
			this.btnClearReportHeaders = new System.Windows.Forms.Button();
			this.btnClearRowHeaders = new System.Windows.Forms.Button();
			this.btnClearColumnHeaders = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.dgvHHdrFormatOptions)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dgvCellFormatOptions)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dgvRHdrFormatOptions)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dgvCHdrFormatOptions)).BeginInit();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(439, 462);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 51;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(358, 462);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 50;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// dgvHHdrFormatOptions
			// 
			this.dgvHHdrFormatOptions.AllowUserToAddRows = false;
			this.dgvHHdrFormatOptions.AllowUserToDeleteRows = false;
			this.dgvHHdrFormatOptions.AllowUserToOrderColumns = true;
			this.dgvHHdrFormatOptions.AllowUserToResizeColumns = false;
			this.dgvHHdrFormatOptions.AllowUserToResizeRows = false;
			this.dgvHHdrFormatOptions.BackgroundColor = System.Drawing.SystemColors.Window;
			this.dgvHHdrFormatOptions.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvHHdrFormatOptions.Location = new System.Drawing.Point(224, 25);
			this.dgvHHdrFormatOptions.Name = "dgvHHdrFormatOptions";
			this.dgvHHdrFormatOptions.RowHeadersVisible = false;
			this.dgvHHdrFormatOptions.Size = new System.Drawing.Size(210, 430);
			this.dgvHHdrFormatOptions.TabIndex = 45;
			this.dgvHHdrFormatOptions.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvFormattingOptions_CellDoubleClick);
			this.dgvHHdrFormatOptions.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dgvFormattingOptions_CellValidating);
			this.dgvHHdrFormatOptions.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvFormattingOptions_DataError);
			this.dgvHHdrFormatOptions.KeyUp += new System.Windows.Forms.KeyEventHandler(this.dgvFormattingOptions_KeyUp);
			this.dgvHHdrFormatOptions.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dgv_MouseDown);
			// 
			// dgvCellFormatOptions
			// 
			this.dgvCellFormatOptions.AllowUserToAddRows = false;
			this.dgvCellFormatOptions.AllowUserToDeleteRows = false;
			this.dgvCellFormatOptions.AllowUserToOrderColumns = true;
			this.dgvCellFormatOptions.AllowUserToResizeColumns = false;
			this.dgvCellFormatOptions.AllowUserToResizeRows = false;
			this.dgvCellFormatOptions.BackgroundColor = System.Drawing.SystemColors.Window;
			this.dgvCellFormatOptions.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvCellFormatOptions.Location = new System.Drawing.Point(10, 25);
			this.dgvCellFormatOptions.Name = "dgvCellFormatOptions";
			this.dgvCellFormatOptions.RowHeadersVisible = false;
			this.dgvCellFormatOptions.Size = new System.Drawing.Size(210, 430);
			this.dgvCellFormatOptions.TabIndex = 44;
			this.dgvCellFormatOptions.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvCellFormatOptions_CellDoubleClick);
			this.dgvCellFormatOptions.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvFormattingOptions_DataError);
			this.dgvCellFormatOptions.KeyUp += new System.Windows.Forms.KeyEventHandler(this.dgvCellFormatOptions_KeyUp);
			this.dgvCellFormatOptions.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dgv_MouseDown);
			// 
			// lblHHeaders
			// 
			this.lblHHeaders.AutoSize = true;
			this.lblHHeaders.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.lblHHeaders.Location = new System.Drawing.Point(221, 6);
			this.lblHHeaders.Name = "lblHHeaders";
			this.lblHHeaders.Size = new System.Drawing.Size(96, 13);
			this.lblHHeaders.TabIndex = 46;
			this.lblHHeaders.Text = "Report Headers";
			// 
			// lblCellValues
			// 
			this.lblCellValues.AutoSize = true;
			this.lblCellValues.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.lblCellValues.Location = new System.Drawing.Point(10, 6);
			this.lblCellValues.Name = "lblCellValues";
			this.lblCellValues.Size = new System.Drawing.Size(70, 13);
			this.lblCellValues.TabIndex = 47;
			this.lblCellValues.Text = "Cell Values";
			// 
			// lblRHeaders
			// 
			this.lblRHeaders.AutoSize = true;
			this.lblRHeaders.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.lblRHeaders.Location = new System.Drawing.Point(435, 6);
			this.lblRHeaders.Name = "lblRHeaders";
			this.lblRHeaders.Size = new System.Drawing.Size(83, 13);
			this.lblRHeaders.TabIndex = 49;
			this.lblRHeaders.Text = "Row Headers";
			// 
			// dgvRHdrFormatOptions
			// 
			this.dgvRHdrFormatOptions.AllowUserToAddRows = false;
			this.dgvRHdrFormatOptions.AllowUserToDeleteRows = false;
			this.dgvRHdrFormatOptions.AllowUserToOrderColumns = true;
			this.dgvRHdrFormatOptions.AllowUserToResizeColumns = false;
			this.dgvRHdrFormatOptions.AllowUserToResizeRows = false;
			this.dgvRHdrFormatOptions.BackgroundColor = System.Drawing.SystemColors.Window;
			this.dgvRHdrFormatOptions.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvRHdrFormatOptions.Location = new System.Drawing.Point(438, 25);
			this.dgvRHdrFormatOptions.Name = "dgvRHdrFormatOptions";
			this.dgvRHdrFormatOptions.RowHeadersVisible = false;
			this.dgvRHdrFormatOptions.Size = new System.Drawing.Size(210, 430);
			this.dgvRHdrFormatOptions.TabIndex = 46;
			this.dgvRHdrFormatOptions.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvFormattingOptions_CellDoubleClick);
			this.dgvRHdrFormatOptions.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dgvFormattingOptions_CellValidating);
			this.dgvRHdrFormatOptions.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvFormattingOptions_DataError);
			this.dgvRHdrFormatOptions.KeyUp += new System.Windows.Forms.KeyEventHandler(this.dgvFormattingOptions_KeyUp);
			this.dgvRHdrFormatOptions.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dgv_MouseDown);
			// 
			// lblCHeaders
			// 
			this.lblCHeaders.AutoSize = true;
			this.lblCHeaders.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.lblCHeaders.Location = new System.Drawing.Point(649, 6);
			this.lblCHeaders.Name = "lblCHeaders";
			this.lblCHeaders.Size = new System.Drawing.Size(99, 13);
			this.lblCHeaders.TabIndex = 51;
			this.lblCHeaders.Text = "Column Headers";
			// 
			// dgvCHdrFormatOptions
			// 
			this.dgvCHdrFormatOptions.AllowUserToAddRows = false;
			this.dgvCHdrFormatOptions.AllowUserToDeleteRows = false;
			this.dgvCHdrFormatOptions.AllowUserToOrderColumns = true;
			this.dgvCHdrFormatOptions.AllowUserToResizeColumns = false;
			this.dgvCHdrFormatOptions.AllowUserToResizeRows = false;
			this.dgvCHdrFormatOptions.BackgroundColor = System.Drawing.SystemColors.Window;
			this.dgvCHdrFormatOptions.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvCHdrFormatOptions.Location = new System.Drawing.Point(652, 25);
			this.dgvCHdrFormatOptions.Name = "dgvCHdrFormatOptions";
			this.dgvCHdrFormatOptions.RowHeadersVisible = false;
			this.dgvCHdrFormatOptions.Size = new System.Drawing.Size(210, 430);
			this.dgvCHdrFormatOptions.TabIndex = 47;
			this.dgvCHdrFormatOptions.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvFormattingOptions_CellDoubleClick);
			this.dgvCHdrFormatOptions.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dgvFormattingOptions_CellValidating);
			this.dgvCHdrFormatOptions.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvFormattingOptions_DataError);
			this.dgvCHdrFormatOptions.KeyUp += new System.Windows.Forms.KeyEventHandler(this.dgvFormattingOptions_KeyUp);
			this.dgvCHdrFormatOptions.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dgv_MouseDown);
			// 
			// btnClearCellFormats
			// 
			this.btnClearCellFormats.AutoSize = true;
			this.btnClearCellFormats.BackColor = System.Drawing.Color.Transparent;
			this.btnClearCellFormats.FlatAppearance.BorderSize = 0;
			this.btnClearCellFormats.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnClearCellFormats.Image = ClearImage.GetImage();
			this.btnClearCellFormats.Location = new System.Drawing.Point(185, 0);
			this.btnClearCellFormats.Name = "btnClearCellFormats";
			this.btnClearCellFormats.Size = new System.Drawing.Size(30, 24);
			this.btnClearCellFormats.TabIndex = 54;
			this.btnClearCellFormats.TabStop = false;
			this.btnClearCellFormats.UseVisualStyleBackColor = false;
			this.btnClearCellFormats.Click += new System.EventHandler(this.btnClearOptions_Click);
			// 
			// btnClearReportHeaders
			// 
			this.btnClearReportHeaders.AutoSize = true;
			this.btnClearReportHeaders.BackColor = System.Drawing.Color.Transparent;
			this.btnClearReportHeaders.FlatAppearance.BorderSize = 0;
			this.btnClearReportHeaders.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnClearReportHeaders.Image = ClearImage.GetImage();
			this.btnClearReportHeaders.Location = new System.Drawing.Point(402, 0);
			this.btnClearReportHeaders.Name = "btnClearReportHeaders";
			this.btnClearReportHeaders.Size = new System.Drawing.Size(30, 24);
			this.btnClearReportHeaders.TabIndex = 55;
			this.btnClearReportHeaders.TabStop = false;
			this.btnClearReportHeaders.UseVisualStyleBackColor = false;
			this.btnClearReportHeaders.Click += new System.EventHandler(this.btnClearOptions_Click);
			// 
			// btnClearRowHeaders
			// 
			this.btnClearRowHeaders.AutoSize = true;
			this.btnClearRowHeaders.BackColor = System.Drawing.Color.Transparent;
			this.btnClearRowHeaders.FlatAppearance.BorderSize = 0;
			this.btnClearRowHeaders.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnClearRowHeaders.Image = ClearImage.GetImage();
			this.btnClearRowHeaders.Location = new System.Drawing.Point(616, 0);
			this.btnClearRowHeaders.Name = "btnClearRowHeaders";
			this.btnClearRowHeaders.Size = new System.Drawing.Size(30, 24);
			this.btnClearRowHeaders.TabIndex = 56;
			this.btnClearRowHeaders.TabStop = false;
			this.btnClearRowHeaders.UseVisualStyleBackColor = false;
			this.btnClearRowHeaders.Click += new System.EventHandler(this.btnClearOptions_Click);
			// 
			// btnClearColumnHeaders
			// 
			this.btnClearColumnHeaders.AutoSize = true;
			this.btnClearColumnHeaders.BackColor = System.Drawing.Color.Transparent;
			this.btnClearColumnHeaders.FlatAppearance.BorderSize = 0;
			this.btnClearColumnHeaders.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnClearColumnHeaders.Image = ClearImage.GetImage();
			this.btnClearColumnHeaders.Location = new System.Drawing.Point(830, 0);
			this.btnClearColumnHeaders.Name = "btnClearColumnHeaders";
			this.btnClearColumnHeaders.Size = new System.Drawing.Size(30, 24);
			this.btnClearColumnHeaders.TabIndex = 57;
			this.btnClearColumnHeaders.TabStop = false;
			this.btnClearColumnHeaders.UseVisualStyleBackColor = false;
			this.btnClearColumnHeaders.Click += new System.EventHandler(this.btnClearOptions_Click);
			// 
			// frmFormatOptions
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(872, 493);
			this.Controls.Add(this.btnClearColumnHeaders);
			this.Controls.Add(this.btnClearRowHeaders);
			this.Controls.Add(this.btnClearReportHeaders);
			this.Controls.Add(this.btnClearCellFormats);
			this.Controls.Add(this.lblCHeaders);
			this.Controls.Add(this.dgvCHdrFormatOptions);
			this.Controls.Add(this.lblRHeaders);
			this.Controls.Add(this.dgvRHdrFormatOptions);
			this.Controls.Add(this.lblCellValues);
			this.Controls.Add(this.lblHHeaders);
			this.Controls.Add(this.dgvCellFormatOptions);
			this.Controls.Add(this.dgvHHdrFormatOptions);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Name = "frmFormatOptions";
			this.Text = "Format Options";
			this.Shown += new System.EventHandler(this.frmFormatOptions_Shown);
			((System.ComponentModel.ISupportInitialize)(this.dgvHHdrFormatOptions)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dgvCellFormatOptions)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dgvRHdrFormatOptions)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dgvCHdrFormatOptions)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Runs on each showing. It applies the scale, sets the grid column widths, and narrows the
		/// layout when only two grids are visible.
		/// </summary>
		private void frmFormatOptions_Shown(object sender, EventArgs e)
		{
			subSizeForm();

			if (fltRatioY != 1)
			{
				ControlScaler.ScaleControl(btnClearCellFormats, fltRatioY);
				ControlScaler.ScaleControl(btnClearReportHeaders, fltRatioY);
				ControlScaler.ScaleControl(btnClearColumnHeaders, fltRatioY);
				ControlScaler.ScaleControl(btnClearRowHeaders, fltRatioY);
			}

			dgvCellFormatOptions.Columns["Label"].Width = (int)(110 * fltFOFontSize);
			dgvCellFormatOptions.Columns["Value"].Width = (int)(90 * fltFOFontSize);
			dgvHHdrFormatOptions.Columns["Label"].Width = (int)(110 * fltFOFontSize);
			dgvHHdrFormatOptions.Columns["Value"].Width = (int)(90 * fltFOFontSize);
			dgvRHdrFormatOptions.Columns["Label"].Width = (int)(110 * fltFOFontSize);
			dgvRHdrFormatOptions.Columns["Value"].Width = (int)(90 * fltFOFontSize);
			dgvCHdrFormatOptions.Columns["Label"].Width = (int)(110 * fltFOFontSize);
			dgvCHdrFormatOptions.Columns["Value"].Width = (int)(90 * fltFOFontSize);

			// Outside Report scope two grid columns are hidden, so 428 scaled px are removed. OK
			// moves just left of the second grid slot and Cancel moves to that slot. At scale 1
			// and x 224, OK lands at 224 - 75 - 5 = 144.
			if (strScope != "Report")
			{
				this.Width = this.Width - (int)(428 * fltFOFontSize);
				this.btnOK.Left = this.dgvHHdrFormatOptions.Left - this.btnOK.Width - (int)(5 * fltFOFontSize);
				this.btnCancel.Left = this.dgvHHdrFormatOptions.Left;
			}

		}

		/// <summary>
		/// The zero check makes the scale computed only once, even when a hidden form is shown
		/// again.
		/// </summary>
		private void subSizeForm()
		{
			if (fltFOFontSize == 0)
				FormScale.ComputeScale(this, intInitFormWidth, intInitFormHeight, out fltFOFontSize, out fltRatioX, out fltRatioY);
		}

		/// <summary>
		/// On Delete in the cell grid, the current row's color is reset to a blank swatch or its
		/// cell format is emptied; other options are left to normal editing.
		/// </summary>
		private void dgvCellFormatOptions_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				int iRow = dgvCellFormatOptions.CurrentCell.RowIndex;
				string cProperty = dgvCellFormatOptions.Rows[iRow].Cells[0].Value.ToString();

				if (dgvCellFormatOptions.CurrentCell.ColumnIndex != -1)
				{
					if (cProperty == "fontcolor" || cProperty == "linecolor" || cProperty == "fillcolor")
					{ 
						dgvCellFormatOptions.Rows[iRow].Cells[2] = subCreateImageFormatCell(Color.Transparent);
						dgvCellFormatOptions.Rows[iRow].Cells[2].Tag = "";
					}
					else if (cProperty == "format")
					{
						dgvCellFormatOptions.Rows[iRow].Cells[2].Value = "";
						dgvCellFormatOptions.Rows[iRow].Cells[2].Tag = "";
					}
				}
			}
		}

		/// <summary>
		/// Header-grid version of Delete: only color rows are reset, because header grids have no
		/// format row.
		/// </summary>
		private void dgvFormattingOptions_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				DataGridView dgvGrid = (DataGridView)sender;
				int iRow = dgvGrid.CurrentCell.RowIndex;
				string cProperty = dgvGrid.Rows[iRow].Cells[0].Value.ToString();

				if (dgvGrid.CurrentCell.ColumnIndex != -1)
				{
					if (cProperty == "fontcolor" || cProperty == "linecolor" || cProperty == "fillcolor")
					{ 
						dgvGrid.Rows[iRow].Cells[2] = subCreateImageFormatCell(Color.Transparent);
						dgvGrid.Rows[iRow].Cells[2].Tag = "";
					}
				}
			}
		}

		/// <summary>
		/// Wired to the header grids only. A width or height may be blank; a number of zero or more
		/// is rounded with Convert.ToInt32 (round half to even, so 12.5 gives 12 and 13.5 gives 14)
		/// and written back. Anything else cancels the edit and keeps focus in the cell.
		/// </summary>
		private void dgvFormattingOptions_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
		{

			if (e.RowIndex == -1 || e.ColumnIndex != 2)
				return;
			int iRow = e.RowIndex;

			DataGridView dgvGrid = (DataGridView)sender;

			if (dgvGrid.Rows[iRow].Cells[0].Value.ToString() == "width" || dgvGrid.Rows[iRow].Cells[0].Value.ToString() == "height")
			{
				string cValidateValue = e.FormattedValue.ToString().Trim();
				if (cValidateValue == "")
					return;

				double newInteger;

				if (double.TryParse(cValidateValue, out newInteger) && newInteger >= 0)
				{
					int intNewInteger = Convert.ToInt32(newInteger);
					dgvGrid.Rows[iRow].Cells[e.ColumnIndex].Value = intNewInteger.ToString();
					// Refreshes the open editor so that it shows the rounded integer rather than
					// the text typed.
					dgvGrid.RefreshEdit();
				}
				else
				{
					e.Cancel = true;
					MessageBox.Show("Please enter a valid integer value >= 0.");
				}
			}
		}

		/// <summary>
		/// Double-click on a value in the cell grid. Color rows open the spreadsheet's built-in
		/// edit-color dialog on palette entry 1, starting from the stored color, or from black when
		/// the Tag is empty. Format rows open frmCellFormat.
		/// </summary>
		private void dgvCellFormatOptions_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex == -1)
				return;

			int iRow = e.RowIndex;

			DataGridView dgvGrid = (DataGridView)sender;
			string cProperty = dgvGrid.Rows[iRow].Cells[0].Value.ToString();

			if (e.ColumnIndex == 2)
			{
				if (cProperty == "fontcolor" || cProperty == "linecolor" || cProperty == "fillcolor")
				{
					// The grid is disabled while the application's modal color dialog is open, and
					// enabled again afterwards.
					dgvGrid.Enabled = false;
					bool bResult;

					if (dgvGrid.Rows[iRow].Cells[2].Tag.ToString() == "")
					{
						bResult = AddinHost.Addin.Application.Dialogs[Microsoft.Office.Interop.Excel.XlBuiltInDialog.xlDialogEditColor].Show(1, 0, 0, 0);

					}
					else {
						System.Drawing.Color colorExisting = System.Drawing.ColorTranslator.FromOle(Convert.ToInt32(dgvGrid.Rows[iRow].Cells[2].Tag.ToString()));

						bResult = AddinHost.Addin.Application.Dialogs[Microsoft.Office.Interop.Excel.XlBuiltInDialog.xlDialogEditColor].Show(1, colorExisting.R, colorExisting.G, colorExisting.B);
					}

					dgvGrid.Enabled = true;

					if (bResult)
					{
						// The chosen color is read back from palette entry 1 of the active
						// workbook as an OLE integer. That value becomes the saved Tag and the
						// swatch color.
						string cColorValue = AddinHost.Addin.Application.ActiveWorkbook.Colors[1].ToString();
						System.Drawing.Color colorNew = System.Drawing.ColorTranslator.FromOle(Convert.ToInt32(cColorValue));

						dgvGrid.Rows[iRow].Cells[2] = subCreateImageFormatCell(colorNew);
						dgvGrid.Rows[iRow].Cells[2].Tag = cColorValue;
					}
				}
				else
				if (cProperty == "format")
				{
					// The Tag holds the cfmt XML and the Value holds the format name. They are
					// passed to frmCellFormat as its type and value, and null is turned into "".
					string sCellValue = dgvGrid.Rows[iRow].Cells[2].Value == null ? "" : dgvGrid.Rows[iRow].Cells[2].Value.ToString();
					string sCellType = dgvGrid.Rows[iRow].Cells[2].Tag == null ? "" : dgvGrid.Rows[iRow].Cells[2].Tag.ToString();

					frmCellFormat dlgCellFormat = new frmCellFormat();

					dlgCellFormat.StartPosition = FormStartPosition.CenterParent;
					dlgCellFormat.dFLoad(sCellType, sCellValue);
					dlgCellFormat.ShowDialog();

					if (dlgCellFormat.DialogResult == DialogResult.OK)
					{
						// An empty CellType from the dialog clears both Value and Tag, so no fmt
						// attribute or cfmt child is saved.
						if (dlgCellFormat.CellType != "")
						{
							dgvGrid.Rows[iRow].Cells[2].Value = dlgCellFormat.CellType;
							dgvGrid.Rows[iRow].Cells[2].Tag = dlgCellFormat.CellFormat;
						}
						else
						{
							dgvGrid.Rows[iRow].Cells[2].Value = "";
							dgvGrid.Rows[iRow].Cells[2].Tag = "";
						}

						dlgCellFormat.Close();
					}
				}
			}
		}

		/// <summary>
		/// Header-grid version of the color double-click: the same palette-entry-1 flow, without
		/// disabling the grid while the dialog is open.
		/// </summary>
		private void dgvFormattingOptions_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex == -1)
				return;

			int iRow = e.RowIndex;

			DataGridView dgvGrid = (DataGridView)sender;
			string cProperty = dgvGrid.Rows[iRow].Cells[0].Value.ToString();

			if (e.ColumnIndex == 2)
			{
				if (cProperty == "fontcolor" || cProperty == "linecolor" || cProperty == "fillcolor")
				{
					bool bResult;

					if (dgvGrid.Rows[iRow].Cells[2].Tag.ToString() == "")
					{
						bResult = AddinHost.Addin.Application.Dialogs[Microsoft.Office.Interop.Excel.XlBuiltInDialog.xlDialogEditColor].Show(1, 0, 0, 0);
					}
					else {
						System.Drawing.Color colorExisting = System.Drawing.ColorTranslator.FromOle(Convert.ToInt32(dgvGrid.Rows[iRow].Cells[2].Tag.ToString()));

						bResult = AddinHost.Addin.Application.Dialogs[Microsoft.Office.Interop.Excel.XlBuiltInDialog.xlDialogEditColor].Show(1, colorExisting.R, colorExisting.G, colorExisting.B);
					}

					if (bResult)
					{
						string cColorValue = AddinHost.Addin.Application.ActiveWorkbook.Colors[1].ToString();
						System.Drawing.Color colorNew = System.Drawing.ColorTranslator.FromOle(Convert.ToInt32(cColorValue));

						dgvGrid.Rows[iRow].Cells[2] = subCreateImageFormatCell(colorNew);
						dgvGrid.Rows[iRow].Cells[2].Tag = cColorValue;
					}
				}
			}
		}
	}
}
