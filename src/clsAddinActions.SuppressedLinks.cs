/*
 * Writes bracketed, self-linking labels into a results range, builds full-row A1 addresses within
 * a report range, and copies one template row's formats and validation onto a block of rows. The
 * Excel operations go through the active selection (Select, then act on Application.Selection), so
 * each call changes what is selected on the sheet.
 */
namespace pelroNix
{

	public partial class clsAddinActions
	{

		public string AddSuppressedItemsHyperLinks(Microsoft.Office.Interop.Excel.Worksheet oWS, Microsoft.Office.Interop.Excel.Range oResultRng, AddSuppressed oAddSuppressed)
		{
			string sIssue = "";
			// Each dimension adds one two-character "?~" marker, so the returned string is twice
			// the dimension count long, or empty when there are no dimensions.
			for (int i = 0; i < oAddSuppressed.Dimensions.Count; i++)
			{
				// Cells is 1-based, so the 0-based offsets get +1; for example, RowOffset 0 and
				// CellOffset 2 address the cell in the first row and third column of the range.
				oResultRng.Cells[oAddSuppressed.RowOffset + 1, oAddSuppressed.Dimensions[i].CellOffset + 1].Value = "[ " + oAddSuppressed.Dimensions[i].Text + " ]";
				oResultRng.Cells[oAddSuppressed.RowOffset + 1, oAddSuppressed.Dimensions[i].CellOffset + 1].Select();
				// The link targets the cell's own sheet-qualified address and uses the dimension
				// text as its screen tip.
				oWS.Hyperlinks.Add(oWS.Application.Selection, "", "'" + oWS.Name + "'!" + oResultRng.Cells[oAddSuppressed.RowOffset + 1, oAddSuppressed.Dimensions[i].CellOffset + 1].Address(System.Type.Missing, System.Type.Missing, Microsoft.Office.Interop.Excel.XlReferenceStyle.xlA1, System.Type.Missing, System.Type.Missing), oAddSuppressed.Dimensions[i].Text);
				sIssue = sIssue + "?~";
			}
			return sIssue;
		}


		public string GetRowAddressInRange(Microsoft.Office.Interop.Excel.Worksheet oWS, Microsoft.Office.Interop.Excel.Range oReportRange, int nRow)
		{
			string sEntireRow = oReportRange.Rows[nRow, System.Type.Missing].Address(System.Type.Missing, System.Type.Missing, Microsoft.Office.Interop.Excel.XlReferenceStyle.xlA1, System.Type.Missing, System.Type.Missing);
			string[] arrRow = sEntireRow.Split(new[] { ':' } );
			// Rebuilds the address from its parts; for example, "$B$5:$F$5" splits into "$B$5" and
			// "F", with row "5" taken from the first part, giving "$B$5:$F$5" again.
			return string.Concat(string.Concat(string.Concat(string.Concat(arrRow[0], ":$"), arrRow[1].Split(new[] { '$' } )[1]), "$"), arrRow[0].Split(new[] { '$' } )[2]);
		}

		private void CopyRowBlockWithFormats(Microsoft.Office.Interop.Excel.Worksheet oWS, string sColumn, Microsoft.Office.Interop.Excel.Range oResultRng, int nNameStartRow, int nNameStartCol, int nRowStartOffset, int nRowEndOffset, int nParserInputType)
		{

			// For input types 1 and 3, nothing is done when the target row is hidden.
			if (!((nParserInputType == 1 || nParserInputType == 3) && oWS.Range[(oResultRng.Row + nNameStartRow).ToString() + ":" + (oResultRng.Row + nNameStartRow).ToString(), System.Type.Missing].EntireRow.Hidden))
			{

				string sStartCol = dFGlobals.ColumnLetter(oWS.Range[sColumn, System.Type.Missing].Column);
				string sEndCol = dFGlobals.ColumnLetter(oWS.Range[sColumn, System.Type.Missing].Column + oWS.Range[sColumn, System.Type.Missing].Columns.Count - 1);
				// A zero start offset falls back to nNameStartCol as the row offset.
				if (nRowStartOffset == 0)
				{
					nRowStartOffset = nNameStartCol;
				}
				string[] arrSourceRange = {
					sStartCol,
					(oResultRng.Row + nRowStartOffset).ToString(),
					":",
					sEndCol,
					(oResultRng.Row + nRowStartOffset).ToString()
				};
				oWS.Range[string.Concat(arrSourceRange), System.Type.Missing].Select();
				// The source row's height is read before copying so a collapsed template row can
				// be detected later.
				double nBlankLength = oWS.Range[(oResultRng.Row + nRowStartOffset).ToString() + ":" + (oResultRng.Row + nRowStartOffset).ToString(), System.Type.Missing].EntireRow.RowHeight;
				oWS.Application.Selection.Copy();

				// The target is the nRowEndOffset rows ending at the name row; for example, with
				// Row 10, nNameStartRow 5 and nRowEndOffset 3, this gives rows 13 to 15.
				string[] arrTargetRange = {
					sStartCol,
					(oResultRng.Row + nNameStartRow - nRowEndOffset + 1).ToString(),
					":",
					sEndCol,
					(oResultRng.Row + nNameStartRow).ToString()
				};
				oWS.Range[string.Concat(arrTargetRange), System.Type.Missing].Select();
				// Only formats and validation are pasted, so the values in the target cells are
				// kept.
				oWS.Application.Selection.PasteSpecial(Microsoft.Office.Interop.Excel.XlPasteType.xlPasteFormats);
				oWS.Application.Selection.PasteSpecial(Microsoft.Office.Interop.Excel.XlPasteType.xlPasteValidation);
				oWS.Application.CutCopyMode = 0;


				System.Windows.Forms.Application.DoEvents();
				// If the template row was 1 point or shorter, the target rows get a fixed 15-point
				// height.
				if (nBlankLength <= 1)
				{
					oWS.Range[(oResultRng.Row + nNameStartRow - nRowEndOffset + 1).ToString() + ":" + (oResultRng.Row + nNameStartRow).ToString(), System.Type.Missing].RowHeight = 15;

				}
			}

		}


	}

}
