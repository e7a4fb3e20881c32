/*
 * Renders a report result XML string into the report's named range on the active worksheet, then
 * saves the resulting layout back into the report definition. ExcelRenderResults first fits the
 * range: it adds the extra ID row and column that older layouts lack, and it inserts or deletes
 * rows and columns to match the result. It then streams the XML with an XmlReader, keeping a
 * running row index and column index relative to the range's top-left cell. Start elements set up
 * state and reshape rows or columns, text nodes hold the cell text, and end elements write that
 * text or a formula into the sheet; for input templates they also collect writeable values and
 * tuple entries. After the stream ends it applies styles, sorts sections, inserts suppressed rows,
 * resizes and hides the range's ID rows and columns, restores saved conditional formats and writes
 * the definition to the workbook.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using Helpers;
using Excel = Microsoft.Office.Interop.Excel;

namespace pelroNix
{
	public partial class clsAddinActions
	{
		/// <summary>
		/// Inside the range, row offset 0 holds column IDs and row offset 1 holds column cell IDs,
		/// while column offset 0 holds row IDs and column offset 1 holds row cell IDs; one trailing
		/// row and column complete the layout. An empty sResults clears the report and returns
		/// early. bWBRefresh skips reselecting the active cell and the repaint, and bBookPublishing
		/// keeps a "&lt;&lt;" heading text that would otherwise be blanked.
		/// </summary>
		public void ExcelRenderResults(dFReportDefinition oRptDefn, string sResults, bool bWBRefresh, bool bBookPublishing)
		{
			// All work targets the active sheet, so the definition's RangeName must resolve on
			// that sheet.
			Excel.Worksheet oWS = AddinHost.Addin.Application.ActiveSheet;
			// oReportRange keeps the original extent for size checks, while oAnchor also starts as
			// the whole range and is narrowed to its top-left cell when the heading element is
			// read, so that later Offset calls address single cells.
			Excel.Range oReportRange = oWS.get_Range(oRptDefn.RangeName, Type.Missing);
			Excel.Range oAnchor = oWS.get_Range(oRptDefn.RangeName, Type.Missing);
			Excel.Range oTempRng;
			string sTempAddress, sColLetter;
			int iReportAreaWidth, iReportAreaHeight;

			// Definitions below Version 1 lack one ID column and one ID row, so a column is
			// inserted after the anchor column and one copied row is added before measuring; this
			// runs even when the result is empty. Their report area is the range less 2, while
			// Version 1 reserves 3: the two hidden ID offsets plus the trailing one. For example,
			// a Version 1 range of 12 rows by 8 columns gives an area of 9 by 5.
			if (oRptDefn.Version < 1 && !string.IsNullOrEmpty(sResults))
			{
				iReportAreaHeight = oReportRange.Rows.Count - 2;
				iReportAreaWidth = oReportRange.Columns.Count - 2;
				sColLetter = dFGlobals.ColumnLetter(oAnchor.Column + 1);
				sTempAddress = sColLetter + ":" + sColLetter;
				InsertCellsAndClear(oWS, oAnchor, oWS.get_Range(sTempAddress, Type.Missing), sColLetter, 1, 0);
				sTempAddress = this.setCellRelativeReference(oWS, oReportRange, 1);
				InsertCopiedRows(oWS, oWS.get_Range(sTempAddress, Type.Missing), 1);
			}
			else
			{
				iReportAreaHeight = oReportRange.Rows.Count - 3;
				iReportAreaWidth = oReportRange.Columns.Count - 3;
			}

			// An empty result only clears the existing report contents, sized by the header line
			// and heading counts, and returns without renaming the range or touching the Version.
			if (string.IsNullOrEmpty(sResults))
			{
				AddinHost.Wrapper.AddinRibbon.ClearWSReportRangeContents(oWS, oRptDefn.ColumnHeaderLines, oRptDefn.ReportHeadings.Count);

				return;
			}

			//Initializations
			bool bValidationOverridden = false;
			// Both default to 1 until the report element supplies them; the error handler also
			// uses them to size the range name, so they must hold sensible values even if parsing
			// fails early.
			int iTotalRows = 1;
			int iTotalCols = 1;
			// Offsets from the anchor cell. Each row element adds 1 to the row index and resets
			// the column to 1, so the first data column lands at offset 2, after the two ID
			// columns.
			int iRowIndex = 1;
			int iColIndex = 1;
			// Set from the header element to heading rows plus header rows plus 2; it is used for
			// format copying and to correct the first header row before input colouring.
			int iRowsAndColumnsOffset = 0;
			// 0 means no axis keeps existing sheet rows or columns, 1 rows, 2 columns and 3 both,
			// chosen from FormulaExpansions below.
			int iProductArea = 0;
			int iRowOper = 0;
			int iColOper = 0;
			int iSign = 1;
			int iWriteStatus = 1;
			// Set to the current row index when a leaf cell on a leaf column is processed, so the
			// row end can record where a suppressed-items entry belongs; -1 means no such cell in
			// this row.
			int iLeafRow = -1;
			int iRowSecIndex = -1;
			int iColSecIndex = -1;
			int iLastHeaderRow = 0;
			int iFirstHeaderRow = 0;
			int iBlankCol = 0;
			int iFirstDataRow = 0;
			int iRowCellID = 0;
			// Keyed by column index, created by the report element and filled at each header
			// column end with that column's blank-column index and later its cell ID; data columns
			// look up their entry, so header columns must come before data rows.
			Dictionary<int, CellState> dColInfoStructure = null;
			string sCurrRowID = "";
			string sCurrColID = "";
			string sTuple;
			string sRow_TupleUID = "";
			string sCol_TupleUID = "";
			string sSTuple, sCheckTuple, sActiveCellAddress, sCellKey;
			string sCurrRowID_Orig = "";
			string sExistingRowID = "";
			string sPrevRowID = "";
			string sModel;
			string sValue = "";
			string sCurrColID_Orig = "";
			string sExistingColID = "";
			// Starts as a value that differs from "", so even a first header column with an empty
			// ID counts as a new column ID.
			string sPrevColID = "???";
			string sRowFormatBlock = "0";
			string sColFormatBlock = "0";
			clsReportSection oRowSection;
			// Maps each row ID, on first sight, to the last header row above it; it is passed to
			// SetInputColor at the end.
			Dictionary<string, int> dRowHeaderRows = new Dictionary<string, int>();
			Dictionary<string, int> dRepeaterKeys = new Dictionary<string, int>();
			List<int> lSubGroupRow = new List<int>();
			Dictionary<string, CloneableDictionary<string, string>> dSectionFormatting = null;
			// Row spans are keyed by row ID and added when the ID changes from the previous row;
			// column spans are added once per non-empty column ID and get their section index on
			// the first data row.
			Dictionary<string, ColumnSpan> dRowSpans = new Dictionary<string, ColumnSpan>();
			Dictionary<string, ColumnSpan> dColumnSpans = new Dictionary<string, ColumnSpan>();
			List<Excel.FormatCondition> dConditionalFormats = null;
			List<string> lConditionalFormatRanges = null;

			// Restarts the cell ID counter, so the row and column cell IDs written to the sheet
			// and the "row:column" keys are numbered from 1 on every render.
			oRptDefn.CellID = 0;

			try
			{
				// Saved so the user's selection can be restored after rendering.
				sActiveCellAddress = AddinHost.Addin.Application.ActiveCell.get_Address(Type.Missing, Type.Missing, Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing);

				// The sheet is unprotected to allow writing; AutoFilter is turned off and the
				// report range is locked before any content changes. It is only reprotected at the
				// end for input templates with ProtectSheet.
				if (oWS.ProtectContents || oWS.ProtectDrawingObjects)
				{
					oWS.Unprotect(Type.Missing);
					oWS.EnableAutoFilter = false;
					oReportRange.Locked = true;
				}

				int iHeadingRows, iHeaderRows, iDataGridRows, iMoveCount, iFromIndex, iToIndex;
				XmlReader xReader;
				string sText, sAddress;
				string[] aAddressParts;
				dFPermissions oPermissions;
				OrderedDictionary dRowRuns, dColRuns;
				AddSuppressed oSuppressed;
				Dictionary<string, string> dSortOptions;
				Dictionary<string, SortSpec> dRowSorts;
				Dictionary<string, int> dColsToSort;
				SortSpec oSort;
				string[] aSortParts, aRowIDParts;
				Excel.FormatCondition oCondition;

				// Without Excel formatting, cell formats are rebuilt from the definition's
				// options, so existing formats on the whole range are cleared. Only conditions of
				// type 1 or 2 are kept, each with its applies-to address, so they can be re-added
				// to the resized range at the end.
				if (!oRptDefn.UseExcelFormatting)
				{
					// save the existing conditional formats so they can be restored after rendering
					dSectionFormatting = new Dictionary<string, CloneableDictionary<string, string>>();
					lConditionalFormatRanges = new List<string>();
					dConditionalFormats = new List<Excel.FormatCondition>();

					for (int cfCnt = 1; cfCnt <= oAnchor.FormatConditions.Count; cfCnt++)
					{
						int iType = oAnchor.FormatConditions.Item(cfCnt).Type;

						if (iType == 1 || iType == 2)
						{
							oCondition = oAnchor.FormatConditions.Item(cfCnt);
							lConditionalFormatRanges.Add(oCondition.AppliesTo.get_Address(Type.Missing, Type.Missing, Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing));
							dConditionalFormats.Add(oCondition);
						}
					}

					LoadCellStyles(dSectionFormatting, oRptDefn.FormattingOptions);
					oAnchor.ClearFormats();
				}

				// Input templates turn on validation, which enables permission checks,
				// write-status tracking and suppressed-row handling below.
				if (oRptDefn.Type == ReportTypes.InputTemplate)
				{
					bValidationOverridden = true;
					int iName = oWS.Names.Count;

					// Names are scanned from the last down. Names written as "[ ... ]" that
					// overlap the report have their whole rows deleted. After each deletion the
					// scan restarts from the current name count, because deleting rows can remove
					// names and renumber the collection.
					while (iName > 0)
					{
						string sName = oWS.Names.Item(iName, Type.Missing, Type.Missing).Name;

						if (sName != null && sName.StartsWith("[ ") && sName.EndsWith(" ]"))
						{
							if (AddinHost.Addin.Application.Intersect(oReportRange, oWS.Names.Item(iName, Type.Missing, Type.Missing).RefersToRange) != null)
							{
								oWS.Names.Item(iName, Type.Missing, Type.Missing).RefersToRange.EntireRow.Delete(Excel.XlDirection.xlUp);
								iName = oWS.Names.Count;
								continue;
							}
						}

						iName--;
					}
				}

				iHeadingRows = 0;
				iHeaderRows = 1;
				iDataGridRows = 0;
				// The whole result is read forward once; the state variables above carry context
				// from start elements to the matching text and end elements.
				xReader = XmlReader.Create(new StringReader(sResults));
				sText = "";
				sAddress = "";
				oPermissions = null;
				dRowRuns = null;
				dColRuns = null;

				// "<Current Model>" resolves to the cube selected in the current application; the
				// model name keys the cached permissions.
				if (oRptDefn.ReportModel == "<Current Model>")
					sModel = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].SelectedCube;
				else
					sModel = oRptDefn.ReportModel;

				// Run tables record the runs of IDs already in the sheet's ID column or ID row, so
				// existing rows or columns can be reused or moved. Each entry maps an ID to an
				// int[] whose [0] is the run's position in the ordered dictionary and [1] its
				// length in rows or columns, as the reconcile code reads them.
				switch (oRptDefn.FormulaExpansions)
				{
					case "Rows":
						iProductArea = 1;
						dRowRuns = new OrderedDictionary();
						BuildValueRuns(oWS, oReportRange, dRowRuns);
						break;

					case "Columns":
						iProductArea = 2;
						dColRuns = new OrderedDictionary();
						IndexRunsOfValues(oWS, oReportRange, dColRuns);
						break;

					case "Both":
						iProductArea = 3;
						dRowRuns = new OrderedDictionary();
						BuildValueRuns(oWS, oReportRange, dRowRuns);
						dColRuns = new OrderedDictionary();
						IndexRunsOfValues(oWS, oReportRange, dColRuns);
						break;
				}

				// Write permissions are loaded once per model and cached globally. AddSuppressed
				// is emptied so the section loop below can rebuild it for this render.
				if (bValidationOverridden)
				{
					if (!dFGlobals.dFModelPermissions.ContainsKey(sModel))
					{
						oPermissions = new dFPermissions();
						dFWSActions.ForceReloadWritePermissions(sModel, oPermissions);
						dFGlobals.dFModelPermissions.Add(sModel, oPermissions);
					}
					else
						oPermissions = dFGlobals.dFModelPermissions[sModel];

					oRptDefn.AddSuppressed.Clear();
				}

				dSortOptions = new Dictionary<string, string>();
				dRowSorts = new Dictionary<string, SortSpec>();
				dColsToSort = new Dictionary<string, int>();

				// SortOptions reads as "order:columnID". The section ID keys the order, and Add
				// throws if two sections with sort options share an ID. Each sort column starts at
				// -1 until a data column with that ID is seen.
				for (int iSection = 0; iSection < oRptDefn.RowSections.Count; iSection++)
				{
					oRowSection = oRptDefn.RowSections[iSection];

					if (bValidationOverridden && oRowSection.AddSuppressedDimensions.Count != 0)
						AddSuppressedEntry(oRptDefn, oRowSection, iSection);

					if (!string.IsNullOrEmpty(oRowSection.SortOptions))
					{
						aSortParts = oRowSection.SortOptions.Split(':');
						dSortOptions.Add(oRowSection.ID, oRowSection.SortOptions);

						if (!dColsToSort.ContainsKey(aSortParts[1]))
							dColsToSort.Add(aSortParts[1], -1);
					}
				}

				// Only element starts, element ends and text nodes matter; other node types fall
				// through the switch.
				while (xReader.Read())
				{
					switch (xReader.NodeType)
					{
						case XmlNodeType.Element:
						{
							switch (xReader.Name)
							{
								case "col":
								{
									// Starts a data cell. The blank-column index comes from the
									// matching header column, and iColOper is 1 only when both the
									// row and the column are all-leaf.
									iColIndex++;
									iBlankCol = dColInfoStructure[iColIndex].BlankCol;
									iColOper = iRowOper * Convert.ToInt32(xReader.GetAttribute("isallleaf"));
									sCurrColID = xReader.GetAttribute("tuple");

									// The substitute tuple is kept only on input templates; it is
									// combined with the row's one when the cell ends.
									if (bValidationOverridden && xReader.GetAttribute("stuple") != null)
										sCol_TupleUID = xReader.GetAttribute("stuple");
									else
										sCol_TupleUID = "";

									iSign = Convert.ToInt32(xReader.GetAttribute("sign"));
									iColSecIndex = Convert.ToInt32(xReader.GetAttribute("cs"));
									sColFormatBlock = xReader.GetAttribute("pf");
									sCurrColID_Orig = xReader.GetAttribute("id");
									sText = "";

									// On the first data row each column gets its section index and
									// a cell ID written into row offset 1. Formula columns, whose
									// tuple starts with "{F", and columns with no tuple get an
									// empty cell instead. The dColumnSpans indexer requires the ID
									// to have been added by a header column.
									if (iRowIndex == iFirstDataRow && sCurrColID_Orig != "")
									{
										dColumnSpans[sCurrColID_Orig].SectionIndex = iColSecIndex;

										if (sCurrColID != "" && !sCurrColID.StartsWith("{F"))
										{
											oRptDefn.CellID = oRptDefn.CellID + 1;
											dColInfoStructure[iColIndex].CellID = oRptDefn.CellID;
											oAnchor.Offset[1, iColIndex].Value = dColInfoStructure[iColIndex].CellID.ToString();
										}
										else
											oAnchor.Offset[1, iColIndex].Value = "";
									}

									// Records the first column index carrying each sort column ID,
									// which the sort step turns into a key column.
									if (dColsToSort.Count != 0 && dColsToSort.ContainsKey(sCurrColID_Orig) && dColsToSort[sCurrColID_Orig] == -1)
										dColsToSort[sCurrColID_Orig] = iColIndex;

									break;
								}

								case "row":
								{
									// For rows, isallleaf is read as an integer and later
									// multiplied into iColOper; the substitute tuple is kept only
									// for leaf rows on input templates.
									iRowOper = Convert.ToInt32(xReader.GetAttribute("isallleaf"));
									sCurrRowID = xReader.GetAttribute("tuple");

									if (bValidationOverridden && iRowOper == 1 && xReader.GetAttribute("stuple") != null)
										sRow_TupleUID = xReader.GetAttribute("stuple");
									else
										sRow_TupleUID = "";

									iRowSecIndex = Convert.ToInt32(xReader.GetAttribute("rs"));
									sRowFormatBlock = xReader.GetAttribute("pf");
									iColIndex = 1;
									iLeafRow = -1;
									iRowIndex++;
									sCurrRowID_Orig = xReader.GetAttribute("id");
									// Row ids are the section id, "sectionID_suffix" in a repeater
									// instance. Part 0 selects the sort options and part 1 keys
									// repeater instances.
									aRowIDParts = sCurrRowID_Orig.Split('_');

									// track the first and last row of each sorted row section
									if (dSortOptions.Count != 0 && dSortOptions.ContainsKey(aRowIDParts[0]))
									{
										// Sort spans are keyed by the full row ID, so each
										// repeater instance sorts on its own. FirstRow is fixed
										// when the ID first appears and LastRow moves with each
										// row; rows 8 to 12 with the same ID give FirstRow 8 and
										// LastRow 12.
										if (!dRowSorts.ContainsKey(sCurrRowID_Orig))
										{
											aSortParts = dSortOptions[aRowIDParts[0]].Split(':');
											oSort = new SortSpec() { SortOrder = aSortParts[0], SortColumnID = aSortParts[1], FirstRow = iRowIndex };
											dRowSorts.Add(sCurrRowID_Orig, oSort);
										}

										dRowSorts[sCurrRowID_Orig].LastRow = iRowIndex;
									}

									// Suppressed entries are rebuilt once per repeater and
									// instance pair. For a section in repeater 2 and row ID "S3_4"
									// the key is "2_4", so later rows of that instance skip the
									// rebuild.
									if (bValidationOverridden && iRowSecIndex != -1)
									{
										oRowSection = oRptDefn.RowSections[iRowSecIndex];

										if (oRowSection.inRepeater != -1)
										{
											if (!dRepeaterKeys.ContainsKey(oRowSection.inRepeater.ToString() + "_" + aRowIDParts[1]))
											{
												RebuildSuppressedEntries(oRptDefn, oRowSection, "_" + aRowIDParts[1]);
												dRepeaterKeys.Add(oRowSection.inRepeater.ToString() + "_" + aRowIDParts[1], oRowSection.inRepeater);
											}
										}
									}

									// In row-expansion mode the ID already in column offset 0 at
									// this row is compared with the wanted ID, so existing sheet
									// rows and their formulas are reused rather than recreated.
									if (iProductArea == 1 || iProductArea == 3)
									{
										sExistingRowID = Convert.ToString(oAnchor.Offset[iRowIndex, 0].Value);

										if (sExistingRowID != sCurrRowID_Orig)
										{
											// The sheet still shows the previous run's ID, so that
											// run had more sheet rows than the result needs. The
											// difference is deleted from here down; a run of 5
											// rows with a result span of 3 loses 2 rows. The ID is
											// then reread.
											if (sPrevRowID == sExistingRowID)
											{
												// remove the surplus rows of the previous run
												oTempRng = oWS.get_Range((oAnchor.Row + iRowIndex).ToString() + ":" + (oAnchor.Row + iRowIndex + (((int[])dRowRuns[sExistingRowID])[1] - dRowSpans[sPrevRowID].Span) - 1).ToString(), Type.Missing);
												oTempRng.EntireRow.Delete(Excel.XlDirection.xlUp);
												sExistingRowID = Convert.ToString(oAnchor.Offset[iRowIndex, 0].Value);
											}

											// The wanted run exists further down. Rows from here
											// covering the runs between the existing run and the
											// wanted one are copied and inserted above the
											// report's last row. With runs A(3), B(2), C(4) and
											// existing A, wanted C, 5 rows move; if the wanted run
											// comes first, the count runs to the table's end.
											if (sExistingRowID != null && sCurrRowID_Orig != sExistingRowID && sPrevRowID != sCurrRowID_Orig && dRowRuns.Contains(sCurrRowID_Orig))
											{
												// move the existing rows of this run to where they are needed
												iFromIndex = ((int[])dRowRuns[sExistingRowID])[0];
												iToIndex = ((int[])dRowRuns[sCurrRowID_Orig])[0];
												iMoveCount = 0;

												if (iToIndex < iFromIndex)
													iToIndex = dRowRuns.Count;

												for (int iRun = iFromIndex; iRun < iToIndex; iRun++)
													iMoveCount += ((int[])dRowRuns[iRun])[1];

												oWS.get_Range(oReportRange.Offset[iRowIndex, Type.Missing].Row.ToString() + ":" + oReportRange.Offset[iRowIndex + iMoveCount - 1, Type.Missing].Row.ToString(), Type.Missing).EntireRow.Copy(Type.Missing);
												oTempRng = oWS.get_Range(oReportRange.Offset[oReportRange.Rows.Count - 1, Type.Missing].Row.ToString() + ":" + oReportRange.Offset[oReportRange.Rows.Count - 1, Type.Missing].Row.ToString(), Type.Missing).EntireRow;
												oTempRng.Insert(Excel.XlInsertShiftDirection.xlShiftDown, Type.Missing);
												AddinHost.Addin.Application.CutCopyMode = 0;
												Application.DoEvents();
												sExistingRowID = Convert.ToString(oAnchor.Offset[iRowIndex, 0].Value);
											}
										}

										// Still no match: when the sheet shows another ID, rc
										// copied rows are inserted here; an empty ID row only has
										// its constants cleared. SpecialCells throws when it finds
										// no constants, so that case is ignored.
										if (sCurrRowID_Orig != sExistingRowID)
										{
											sAddress = this.setCellRelativeReference(oWS, oReportRange, iRowIndex);

											if (!string.IsNullOrEmpty(sExistingRowID))
												InsertCopiedRows(oWS, oWS.get_Range(sAddress, Type.Missing), Convert.ToInt32(xReader.GetAttribute("rc")));
											else
											{
												oTempRng = oWS.get_Range(sAddress, Type.Missing).EntireRow;

												try
												{
													oTempRng.SpecialCells(Excel.XlCellType.xlCellTypeConstants, Type.Missing).ClearContents();
												}
												catch
												{
												}
											}
										}
									}

									// First row of a new ID: its span records the section index
									// (from rs, or looked up by ID), position and rc row count.
									// With Excel formatting outside row expansion, the finished
									// previous block is copied with its formats unless it ended on
									// the last header row.
									if (sPrevRowID != sCurrRowID_Orig)
									{
										dRowSpans.Add(sCurrRowID_Orig, new ColumnSpan() { SectionIndex = iRowSecIndex != -1 ? iRowSecIndex : oRptDefn.FindReportSectionIndexByID(oRptDefn.RowSections, sCurrRowID_Orig, -1), Position = iRowIndex, Span = Convert.ToInt32(xReader.GetAttribute("rc")) });

										if (oRptDefn.UseExcelFormatting)
										{
											if (!string.IsNullOrEmpty(sPrevRowID) && iRowIndex - 1 != iLastHeaderRow && iProductArea != 1 && iProductArea != 3)
												CopyRowBlockWithFormats(oWS, oRptDefn.RangeName, oAnchor, iRowIndex - 1, iRowsAndColumnsOffset, iLastHeaderRow, dRowSpans[sPrevRowID].Span, iProductArea);
										}

										sPrevRowID = sCurrRowID_Orig;
									}

									// Rows without a tuple and without a section are header rows
									// and set the first and last header row; the first other row
									// fixes the first data row.
									if (string.IsNullOrEmpty(sCurrRowID) && iRowSecIndex == -1)
									{
										if (iFirstHeaderRow == 0)
											iFirstHeaderRow = iRowIndex;
										iLastHeaderRow = iRowIndex;
									}
									else if (iFirstDataRow == 0)
										iFirstDataRow = iRowIndex;

									if (!dRowHeaderRows.ContainsKey(sCurrRowID_Orig))
										dRowHeaderRows.Add(sCurrRowID_Orig, iLastHeaderRow);

									// Every row writes its ID; rows with a tuple also get a fresh
									// cell ID, and the others get 0, which makes their cell ends
									// skip value collection.
									oAnchor.Offset[iRowIndex, 0].Value = sCurrRowID_Orig;

									if (sCurrRowID != "")
									{
										oRptDefn.CellID = oRptDefn.CellID + 1;
										iRowCellID = oRptDefn.CellID;
										oAnchor.Offset[iRowIndex, 1].Value = iRowCellID.ToString();
									}
									else
										iRowCellID = 0;

									break;
								}

								case "hcol":
								{
									// Header column start: in column-expansion mode the ID in row
									// offset 0 is reconciled with the wanted ID, as for rows but
									// using column letters.
									iColIndex++;
									sText = "";
									sCurrColID_Orig = xReader.GetAttribute("id");

									if (iProductArea == 2 || iProductArea == 3)
									{
										sExistingColID = Convert.ToString(oAnchor.Offset[0, iColIndex].Value);

										if (!string.IsNullOrEmpty(sExistingColID) || !string.IsNullOrEmpty(sCurrColID_Orig))
										{
											// An existing ID where the result has none: cc columns
											// are inserted and cleared at this position.
											if (!string.IsNullOrEmpty(sExistingColID) && string.IsNullOrEmpty(sCurrColID_Orig))
											{
												sColLetter = dFGlobals.ColumnLetter(oAnchor.Column + iColIndex);
												sAddress = sColLetter + ":" + sColLetter;
												InsertCellsAndClear(oWS, oAnchor, oWS.get_Range(sAddress, Type.Missing), sColLetter, Convert.ToInt32(xReader.GetAttribute("cc")), 0);
											}
											else if (sExistingColID != sCurrColID_Orig)
											{
												if (!string.IsNullOrEmpty(sExistingColID))
												{
													// Surplus columns of the previous run are deleted; a
													// run of 4 columns with a span of 1 loses 3 columns
													// starting here.
													if (sPrevColID == sExistingColID)
													{
														// remove the surplus columns of the previous run
														oTempRng = oWS.get_Range(dFGlobals.ColumnLetter(oAnchor.Column + iColIndex) + ":" + dFGlobals.ColumnLetter(oAnchor.Column + iColIndex + (((int[])dColRuns[sExistingColID])[1] - dColumnSpans[sPrevColID].Span) - 1), Type.Missing);
														oTempRng.EntireColumn.Delete(Excel.XlDirection.xlToLeft);
														sExistingColID = Convert.ToString(oAnchor.Offset[0, iColIndex].Value);
													}

													// The columns from here covering the runs between
													// the existing and the wanted run are copied and
													// inserted before the range's last column, counted
													// as for rows.
													if (sExistingColID != null && sCurrColID_Orig != sExistingColID && sPrevColID != sCurrColID_Orig && dColRuns.Contains(sCurrColID_Orig))
													{
														// move the existing columns of this run to where they are needed
														iFromIndex = ((int[])dColRuns[sExistingColID])[0];
														iToIndex = ((int[])dColRuns[sCurrColID_Orig])[0];
														iMoveCount = 0;

														if (iToIndex < iFromIndex)
															iToIndex = dColRuns.Count;

														for (int iRun = iFromIndex; iRun < iToIndex; iRun++)
															iMoveCount += ((int[])dColRuns[iRun])[1];

														oWS.get_Range(dFGlobals.ColumnLetter(oAnchor.Column + iColIndex) + ":" + dFGlobals.ColumnLetter(oAnchor.Column + iColIndex + iMoveCount - 1), Type.Missing).EntireColumn.Copy(Type.Missing);
														oTempRng = oWS.get_Range(dFGlobals.ColumnLetter(oAnchor.Column + oWS.get_Range(oRptDefn.RangeName, Type.Missing).Columns.Count - 1) + ":" + dFGlobals.ColumnLetter(oAnchor.Column + oWS.get_Range(oRptDefn.RangeName, Type.Missing).Columns.Count - 1), Type.Missing).EntireColumn;
														oTempRng.Insert(Excel.XlInsertShiftDirection.xlShiftToRight, Type.Missing);
														AddinHost.Addin.Application.CutCopyMode = 0;
														Application.DoEvents();
														sExistingColID = Convert.ToString(oAnchor.Offset[0, iColIndex].Value);
													}

													// Still mismatched: cc columns are inserted, taking
													// their content from the blank column when one is
													// set. With Excel formatting, formats are pasted
													// once per new ID across those columns.
													if (sCurrColID_Orig != sExistingColID && !string.IsNullOrEmpty(sExistingColID))
													{
														sColLetter = dFGlobals.ColumnLetter(oAnchor.Column + iColIndex);
														sAddress = sColLetter + ":" + sColLetter;
														InsertCellsAndClear(oWS, oAnchor, oWS.get_Range(sAddress, Type.Missing), sColLetter, Convert.ToInt32(xReader.GetAttribute("cc")), iBlankCol);

														if (oRptDefn.UseExcelFormatting && sPrevColID != sCurrColID_Orig)
														{
															sAddress = sColLetter + ":" + dFGlobals.ColumnLetter(oAnchor.Column + iColIndex + Convert.ToInt32(xReader.GetAttribute("cc")) - 1);
															PasteRangeWithFormats(oWS, oAnchor, sAddress, iColIndex, oRptDefn.RowHeaderLines, iBlankCol);
														}
													}
												}
												else if (oRptDefn.UseExcelFormatting)
												{
													// No ID in the sheet here, so only the formats are
													// pasted for a new ID.
													if (sPrevColID != sCurrColID_Orig)
													{
														sColLetter = dFGlobals.ColumnLetter(oAnchor.Column + iColIndex);
														sAddress = sColLetter + ":" + sColLetter;
														PasteRangeWithFormats(oWS, oAnchor, sAddress, iColIndex, oRptDefn.RowHeaderLines, iBlankCol);
													}
												}
											}
										}
									}

									// The span, position and cc count are recorded the first time
									// each non-empty column ID appears.
									if (sPrevColID != sCurrColID_Orig)
									{
										if (sCurrColID_Orig != "" && !dColumnSpans.ContainsKey(sCurrColID_Orig))
											dColumnSpans.Add(sCurrColID_Orig, new ColumnSpan() { Position = iColIndex, Span = Convert.ToInt32(xReader.GetAttribute("cc")) });

										sPrevColID = sCurrColID_Orig;
									}

									// The column ID is written to row offset 0 so the next render
									// can reconcile against it.
									oAnchor.Offset[0, iColIndex].Value = sCurrColID_Orig;
									break;
								}

								case "hrow":
								{
									// A header row resets the blank column. In row-expansion mode,
									// a row whose ID cell is filled gets one copied row inserted;
									// an empty one only has its constants cleared.
									iBlankCol = 0;
									iColIndex = 1;
									iRowIndex++;

									if (iProductArea != 1 && iProductArea != 3)
										break;

									sExistingRowID = Convert.ToString(oAnchor.Offset[iRowIndex, 0].Value);
									sAddress = this.setCellRelativeReference(oWS, oReportRange, iRowIndex);
									oTempRng = oWS.get_Range(sAddress, Type.Missing).EntireRow;

									if (!string.IsNullOrEmpty(sExistingRowID))
									{
										InsertCopiedRows(oWS, oTempRng, 1);
										break;
									}

									try
									{
										oTempRng.SpecialCells(Excel.XlCellType.xlCellTypeConstants, Type.Missing).ClearContents();
									}
									catch
									{
									}

									break;
								}

								case "hdgcol":
								{
									iColIndex++;
									sText = "";
									break;
								}

								case "hdgrow":
								{
									// Same reuse handling as header rows, but the blank-column
									// index is left unchanged.
									iColIndex = 1;
									iRowIndex++;

									if (iProductArea != 1 && iProductArea != 3)
										break;

									sExistingRowID = Convert.ToString(oAnchor.Offset[iRowIndex, 0].Value);
									sAddress = this.setCellRelativeReference(oWS, oReportRange, iRowIndex);
									oTempRng = oWS.get_Range(sAddress, Type.Missing).EntireRow;

									if (!string.IsNullOrEmpty(sExistingRowID))
									{
										InsertCopiedRows(oWS, oTempRng, 1);
										break;
									}

									try
									{
										oTempRng.SpecialCells(Excel.XlCellType.xlCellTypeConstants, Type.Missing).ClearContents();
									}
									catch
									{
									}

									break;
								}

								case "report":
								{
									// totalrows and columns drive all later resizing; the
									// dictionary is sized for the data columns plus the 3 reserved
									// ones.
									iTotalRows = Convert.ToInt32(xReader.GetAttribute("totalrows"));
									iTotalCols = Convert.ToInt32(xReader.GetAttribute("columns"));
									dColInfoStructure = new Dictionary<int, CellState>(iTotalCols + 3);
									break;
								}

								case "heading":
								{
									// At least 3 columns are assumed. Where columns are not
									// expanded, the range is widened or narrowed to fit. With an
									// area width of 5 and 8 columns, cells from offset 8 are
									// unmerged and 3 columns are inserted at anchor column + 6;
									// with a width of 8 and 5 columns, columns anchor + 6 to + 8
									// are deleted across the range's rows.
									iHeadingRows = Convert.ToInt32(xReader.GetAttribute("rows"));

									if (iTotalCols < 3)
										iTotalCols = 3;

									if (iProductArea == 0 || iProductArea == 1)
									{
										if (iReportAreaWidth < iTotalCols)
										{
											aAddressParts = oWS.get_Range(oRptDefn.RangeName, Type.Missing).Offset[Type.Missing, iReportAreaWidth - (iReportAreaWidth - iTotalCols)].get_Address(Type.Missing, Type.Missing, Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing).Split(':');
											sTempAddress = aAddressParts[0] + ":";
											aAddressParts = oWS.get_Range(oRptDefn.RangeName, Type.Missing).get_Address(Type.Missing, Type.Missing, Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing).Split(':');
											sTempAddress = sTempAddress + aAddressParts[1];
											oWS.get_Range(sTempAddress, Type.Missing).UnMerge();
											sColLetter = dFGlobals.ColumnLetter(oAnchor.Column + iReportAreaWidth + 1);
											sTempAddress = sColLetter + ":" + sColLetter;
											InsertCellsAndClear(oWS, oAnchor, oWS.get_Range(sTempAddress, Type.Missing), sColLetter, iTotalCols - iReportAreaWidth, 0);
										}
										else if (iReportAreaWidth > iTotalCols)
										{
											aAddressParts = oWS.get_Range(oRptDefn.RangeName, Type.Missing).Offset[Type.Missing, iReportAreaWidth - (iReportAreaWidth - iTotalCols - 1)].get_Address(Type.Missing, Type.Missing, Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing).Split(':');
											int iFirstCol = oWS.get_Range(aAddressParts[0], Type.Missing).Column;
											sTempAddress = string.Concat(aAddressParts[0].Split('$')[1], oWS.get_Range(oRptDefn.RangeName, Type.Missing).Row.ToString(), ":", dFGlobals.ColumnLetter(iFirstCol + (iReportAreaWidth - iTotalCols - 1)), (oWS.get_Range(oRptDefn.RangeName, Type.Missing).Row + oWS.get_Range(oRptDefn.RangeName, Type.Missing).Rows.Count - 1).ToString());
											oTempRng = oWS.get_Range(sTempAddress, Type.Missing);
											oTempRng.Delete(Excel.XlDirection.xlToLeft);
										}
									}

									// Old constants are cleared from the range, shifted by one
									// column and/or row in expansion modes so that the ID column
									// or ID row used for reuse keeps its values. SpecialCells
									// throws when there is nothing to clear.
									try
									{
										switch (iProductArea)
										{
											case 1:
												sTempAddress = oWS.get_Range(oRptDefn.RangeName, Type.Missing).Offset[0, 1].get_Address(Type.Missing, Type.Missing, Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing);
												break;
											case 2:
												sTempAddress = oWS.get_Range(oRptDefn.RangeName, Type.Missing).Offset[1, 0].get_Address(Type.Missing, Type.Missing, Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing);
												break;
											case 3:
												sTempAddress = oWS.get_Range(oRptDefn.RangeName, Type.Missing).Offset[1, 1].get_Address(Type.Missing, Type.Missing, Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing);
												break;
											default:
												sTempAddress = oRptDefn.RangeName;
												break;
										}

										oTempRng = oWS.get_Range(sTempAddress, Type.Missing).SpecialCells(Excel.XlCellType.xlCellTypeConstants, Type.Missing);
										oTempRng.ClearContents();
									}
									catch (Exception)
									{
									}

									// From here oAnchor is the single top-left cell, so Offset[r,
									// c] addresses exactly one cell.
									aAddressParts = oReportRange.get_Address(Type.Missing, Type.Missing, Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing).Split(':');
									oAnchor = oWS.get_Range(aAddressParts[0], Type.Missing);
									break;
								}

								case "header":
								{
									// For example, 2 heading rows and 3 header rows give an offset
									// of 7. With Excel formatting, columns added beyond the old
									// width receive pasted formats.
									iHeaderRows = Convert.ToInt32(xReader.GetAttribute("rows"));
									iRowsAndColumnsOffset = iHeadingRows + iHeaderRows + 1 + 1;

									if (oRptDefn.UseExcelFormatting && (iProductArea == 0 || iProductArea == 1) && iTotalCols > iReportAreaWidth)
									{
										sAddress = dFGlobals.ColumnLetter(oAnchor.Column + iReportAreaWidth + 1) + ":" + dFGlobals.ColumnLetter(oAnchor.Column + iTotalCols);
										PasteRangeWithFormats(oWS, oAnchor, sAddress, iReportAreaWidth, oRptDefn.RowHeaderLines, iReportAreaWidth);
									}

									break;
								}

								case "datagrid":
								{
									// Where rows are not expanded, the grid is fitted to
									// totalrows. An area of 10 rows with 14 in the result inserts
									// 4 copied rows at the range's last row; with 14 and 10, rows
									// from offset 11 down by the surplus are deleted.
									iDataGridRows = Convert.ToInt32(xReader.GetAttribute("rows"));

									if (iProductArea == 0 || iProductArea == 2)
									{
										if (iTotalRows > iReportAreaHeight)
										{
											sTempAddress = this.setCellRelativeReference(oWS, oReportRange, oReportRange.Rows.Count);
											InsertCopiedRows(oWS, oWS.get_Range(sTempAddress, Type.Missing), iTotalRows - iReportAreaHeight);
										}
										else if (iReportAreaHeight > iTotalRows)
										{
											aAddressParts = oWS.get_Range(oRptDefn.RangeName, Type.Missing).Offset[iTotalRows + 1, Type.Missing].get_Address(Type.Missing, Type.Missing, Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing).Split(':');
											oTempRng = oWS.get_Range(aAddressParts[0].Replace("$", ""), aAddressParts[0].Split('$')[1] + (Convert.ToInt32(aAddressParts[0].Split('$')[2]) + (iReportAreaHeight - iTotalRows)).ToString());
											oTempRng.EntireRow.Delete(Excel.XlDirection.xlUp);
										}
									}

									break;
								}
							}

							break;
						}

						case XmlNodeType.EndElement:
						{
							switch (xReader.Name)
							{
								case "col":
								{
									// Cell end: the target cell is at the current row and column
									// offsets, and sText holds the text node read for this cell,
									// or "" if there was none.
									oTempRng = oAnchor.Offset[iRowIndex, iColIndex];

									// Header rows keep an existing formula, otherwise take the
									// blank column's formula in R1C1 form, otherwise write the
									// text.
									if (string.IsNullOrEmpty(sCurrRowID) && !sCurrColID.StartsWith("{F"))
									{
										if (oTempRng.HasFormula)
											break;

										if (iBlankCol != 0 && iColIndex >= iHeaderRows && iBlankCol != iColIndex && oAnchor.Offset[iRowIndex, iBlankCol].HasFormula)
										{
											oTempRng.FormulaR1C1 = oAnchor.Offset[iRowIndex, iBlankCol].FormulaR1C1;
											break;
										}

										oTempRng.Value = sText;
										break;
									}

									// For formula columns the result text is written as the cell's
									// formula.
									if (sCurrColID.StartsWith("{F") && !string.IsNullOrEmpty(sText))
									{
										oTempRng.Formula = sText;
										break;
									}

									// Data cells never overwrite an existing formula. Otherwise
									// they copy the blank column's formula in this row, or the
									// last header row's formula in this column, and only then
									// write the value.
									if (!oTempRng.HasFormula)
									{
										if (iColIndex >= iHeaderRows)
										{
											if (iBlankCol != 0 && iBlankCol != iColIndex && oAnchor.Offset[iRowIndex, iBlankCol].HasFormula)
												oTempRng.FormulaR1C1 = oAnchor.Offset[iRowIndex, iBlankCol].FormulaR1C1;
											else if (iLastHeaderRow != 0 && oAnchor.Offset[iLastHeaderRow, iColIndex].HasFormula)
												oTempRng.FormulaR1C1 = oAnchor.Offset[iLastHeaderRow, iColIndex].FormulaR1C1;
											else
												oTempRng.Value = sText;
										}
										else
											oTempRng.Value = sText;
									}

									// Rows without a cell ID and columns without a tuple produce
									// no value or tuple entry.
									if (iRowCellID == 0 || string.IsNullOrEmpty(sCurrColID))
										break;

									// The key joins the row and column cell IDs, for example "7:3"
									// for row cell 7 and column cell 3; it must be unique in
									// Values and Tuples.
									sCellKey = iRowCellID.ToString() + ":" + dColInfoStructure[iColIndex].CellID.ToString();
									sTuple = sCurrRowID + sCurrColID;

									// Only leaf cells, or those with sign 0, on input templates
									// get a write status. A status of 0 queues the value for
									// writing. Values of any sign are escaped for the XML below.
									if (bValidationOverridden && (iColOper == 1 || iSign == 0))
									{
										sSTuple = sRow_TupleUID + sCol_TupleUID;

										if (sSTuple != "")
										{
											// When substitute tuples exist, the permission check
											// uses the tuple returned by OverrideTuple, and the
											// substitute is also emitted as an stuple attribute.
											sCheckTuple = dFClientFunctions.OverrideTuple(sTuple, sSTuple);
											sSTuple = " stuple=\"" + sSTuple + "\"";
										}
										else
											sCheckTuple = sTuple;

										// The permission check uses the model's cached
										// permissions; only a status of 0 adds the escaped value
										// to Values.
										iWriteStatus = dFClientFunctions.isTupleReadOnly(sCheckTuple, "", iSign, 1, oPermissions.DimWrites, oPermissions.ValidatedDimWrites, oPermissions.ScenarioDimLabel, oPermissions.DataLocks, oPermissions.LockedScenarios, oPermissions.ValidatedLockedDimWrites);
										sValue = dFGlobals.XMLValue(sText);

										if (iWriteStatus == 0)
											oRptDefn.Values.Add(sCellKey, string.Format("<value id=\"{0}\" sgn=\"{1}\" val=\"{2}\"/>", sCellKey, iSign, sValue));

										if (iColOper == 1)
											iLeafRow = iRowIndex;
									}
									else
									{
										// Cells outside the check are marked 1 and carry no value.
										iWriteStatus = 1;
										sValue = "";
										sSTuple = "";
									}

									// The tuple entry holds the key, write status, sign, escaped
									// value, section indexes, format blocks, any stuple attribute
									// and the combined tuple as text.
									if (!oRptDefn.CreateTupleDictionary)
										break;

									oRptDefn.Tuples.Add(sCellKey, string.Format("<tuple id=\"{0}\" ro=\"{1}\" sgn=\"{2}\" val=\"{3}\" rs=\"{4}\" cs=\"{5}\" rpf=\"{6}\" cpf=\"{7}\"{8}>{9}</tuple>", sCellKey, iWriteStatus, iSign, sValue, iRowSecIndex, iColSecIndex, sRowFormatBlock, sColFormatBlock, sSTuple, sTuple));
									break;
								}

								case "row":
								{
									// A leaf row found in this row ID's suppressed entry gets its
									// row offset, which later places the added suppressed row.
									if (iLeafRow != -1 && oRptDefn.AddSuppressed.Contains(sCurrRowID_Orig))
										((AddSuppressed)oRptDefn.AddSuppressed[sCurrRowID_Orig]).RowOffset = iLeafRow;

									break;
								}

								case "hcol":
								{
									// Header column end: the text is written unless the cell holds
									// a formula.
									if (!oAnchor.Offset[iRowIndex, iColIndex].HasFormula)
										oAnchor.Offset[iRowIndex, iColIndex].Value = sText;

									// An ID column with no text whose section's first cell has the
									// "Blank" action becomes the blank column that later cells
									// copy formulas from.
									if (!string.IsNullOrEmpty(sCurrColID_Orig) && string.IsNullOrEmpty(sText))
									{
										if (oRptDefn.ColumnSections[oRptDefn.FindReportSectionIndexByID(oRptDefn.ColumnSections, sCurrColID_Orig, 0)].Cells[0].Action == "Blank")
											iBlankCol = iColIndex;
									}

									// The blank-column index is stored per column index for the
									// matching data cells.
									if (dColInfoStructure.ContainsKey(iColIndex))
									{
										dColInfoStructure[iColIndex].BlankCol = iBlankCol;
										break;
									}

									dColInfoStructure.Add(iColIndex, new CellState() { BlankCol = iBlankCol });
									break;
								}

								case "hdgcol":
								{
									if (string.IsNullOrEmpty(sText))
										break;

									// Heading cells by column: 2 is the title (a "<<" on row 2 is
									// cleared unless publishing), 3 is a sub group heading
									// collected for centring when there are more than 4 columns,
									// and 4 is right-aligned at the range's last column or after
									// the data columns.
									switch (iColIndex)
									{
										case 2:
											if (!bBookPublishing && iRowIndex == 2 && sText == "<<")
												sText = "";

											oAnchor.Offset[iRowIndex, iColIndex].Value = sText;
											break;

										case 3:
											oAnchor.Offset[iRowIndex, iColIndex].Value = sText;

											if (iTotalCols > 4)
												lSubGroupRow.Add(iRowIndex);
											break;

										case 4:
											if (iProductArea == 2 || iProductArea == 3)
											{
												int iLastCol = oWS.get_Range(oRptDefn.RangeName, Type.Missing).Columns.Count - 2;

												if (iLastCol > 2)
												{
													oAnchor.Offset[iRowIndex, iLastCol].Value = sText;
													oAnchor.Offset[iRowIndex, iLastCol].HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;
												}
											}
											else
											{
												oAnchor.Offset[iRowIndex, 1 + iTotalCols].Value = sText;
												oAnchor.Offset[iRowIndex, 1].HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;
											}
											break;
									}

									break;
								}

								case "header":
								{
									// In column-expansion mode, columns beyond the last header
									// column up to the trailing column are deleted; with a range
									// of 12 columns and the last header at 6, columns anchor + 7
									// to + 10 go.
									if (iProductArea == 2 || iProductArea == 3)
									{
										int iColumnCount = oWS.get_Range(oRptDefn.RangeName, Type.Missing).Columns.Count;

										if (iColIndex + 1 < iColumnCount - 1)
										{
											// remove the surplus columns to the right of the report
											oTempRng = oWS.get_Range(dFGlobals.ColumnLetter(oAnchor.Column + iColIndex + 1) + ":" + dFGlobals.ColumnLetter(oAnchor.Column + iColIndex + (iColumnCount - iColIndex) - 2), Type.Missing);
											oTempRng.EntireColumn.Delete(Excel.XlDirection.xlToLeft);
										}
									}

									// centre the sub group headings across the report
									foreach (int iSubRow in lSubGroupRow)
									{
										object oSubValue = oAnchor.Offset[iSubRow, 3].Value;

										// If column 2 and the last data column are empty, the
										// heading moves to column 2 and is centred across the full
										// width; otherwise it stays in column 3 and is centred up
										// to the column before the last.
										if (oAnchor.Offset[iSubRow, 2].Text == "" && oAnchor.Offset[iSubRow, 1 + iTotalCols].Text == "")
										{
											oTempRng = oWS.get_Range(oAnchor.Offset[iSubRow, 2].get_Address(Type.Missing, Type.Missing, Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing), oAnchor.Offset[iSubRow, 1 + iTotalCols].get_Address(Type.Missing, Type.Missing, Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing));
											oTempRng.ClearContents();
											oAnchor.Offset[iSubRow, 2].Value = oSubValue;
										}
										else
										{
											oTempRng = oWS.get_Range(oAnchor.Offset[iSubRow, 3].get_Address(Type.Missing, Type.Missing, Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing), oAnchor.Offset[iSubRow, 1 + iTotalCols - 1].get_Address(Type.Missing, Type.Missing, Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing));
											oTempRng.ClearContents();
											oAnchor.Offset[iSubRow, 3].Value = oSubValue;
										}

										oTempRng.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenterAcrossSelection;
									}

									break;
								}
							}

							break;
						}

						case XmlNodeType.Text:
						{
							// Only text starting with an apostrophe is HTML-decoded; other text is
							// used as read. The value stays in sText until the enclosing end
							// element writes it.
							sText = xReader.Value.StartsWith("'") ? WebUtility.HtmlDecode(xReader.Value) : xReader.Value;

							break;
						}
					}
				}

				xReader.Close();
				xReader.Dispose();

				// The column count includes the two ID columns and the trailing column.
				oRptDefn.ColumnCount = iTotalCols + 3;

				// With Excel formatting the last row block is copied here, since blocks are
				// otherwise copied only when the next ID starts; without it, styles, row sections
				// and columns are formatted from the saved options.
				if (oRptDefn.UseExcelFormatting)
				{
					if (!string.IsNullOrEmpty(sPrevRowID) && iRowIndex != iLastHeaderRow)
						CopyRowBlockWithFormats(oWS, oRptDefn.RangeName, oAnchor, iRowIndex, iRowsAndColumnsOffset, iLastHeaderRow, dRowSpans[sPrevRowID].Span, iProductArea);
				}
				else
				{
					ApplyRangeStyles(oWS, oAnchor, dSectionFormatting, oRptDefn.RowHeaderLines, iHeadingRows, iHeaderRows, iDataGridRows, iTotalCols);
					WriteRowSections(oWS, oRptDefn, oAnchor, dSectionFormatting, dRowSpans, oRptDefn.RowHeaderLines, iTotalCols);
					WriteFormattedColumns(oWS, oRptDefn, oAnchor, dSectionFormatting, dColumnSpans, iHeadingRows, iHeaderRows, iDataGridRows);
				}

				// In row-expansion mode, reused rows left below the last written row are deleted,
				// keeping the range's last row.
				if (iProductArea == 1 || iProductArea == 3)
				{
					if (iRowIndex + 1 < oWS.get_Range(oRptDefn.RangeName, Type.Missing).Rows.Count - 1)
					{
						// remove the surplus rows below the report
						oTempRng = oWS.get_Range((oAnchor.Row + iRowIndex + 1).ToString() + ":" + (oAnchor.Row + oWS.get_Range(oRptDefn.RangeName, Type.Missing).Rows.Count - 1).ToString(), Type.Missing);
						oTempRng.EntireRow.Delete(Excel.XlDirection.xlUp);
					}
				}

				// now we know all columns (and rows) we can sort them
				if (dRowSorts.Count != 0)
				{
					Excel.Range tRng = oWS.get_Range(oRptDefn.RangeName, Type.Missing);

					foreach (KeyValuePair<string, SortSpec> oEntry in dRowSorts)
					{
						oSort = oEntry.Value;

						if (dColsToSort[oSort.SortColumnID] != -1)
						{
							oTempRng = oWS.get_Range(string.Concat(dFGlobals.ColumnLetter(tRng.Column), (tRng.Row + oSort.FirstRow).ToString(), ":", dFGlobals.ColumnLetter(tRng.Column + tRng.Columns.Count - 1), (tRng.Row + oSort.LastRow).ToString()), Type.Missing);

							if (oSort.SortOrder == "Ascending")
								oTempRng.Sort(oTempRng.Columns[dColsToSort[oSort.SortColumnID] + 1], Excel.XlSortOrder.xlAscending);
							else
								oTempRng.Sort(oTempRng.Columns[dColsToSort[oSort.SortColumnID] + 1], Excel.XlSortOrder.xlDescending);
						}
					}
				}

				if (bValidationOverridden)
				{
					// Suppressed rows are inserted in definition order. iAddedRows shifts later
					// offsets down by the rows already added, and iNextRow starts just below the
					// headings and column header lines.
					RemoveRepeaterSuppressed(oRptDefn);
					int iAddedRows = 0;
					int iPriorRow = 0;
					int iNextRow = 1 + oRptDefn.ReportHeadings.Count + oRptDefn.ColumnHeaderLines + 1;
					string sTuples;
					string sSuppressedID = "";

					for (int iSuppressed = 0; iSuppressed < oRptDefn.AddSuppressed.Count; iSuppressed++)
					{
						oSuppressed = (AddSuppressed)oRptDefn.AddSuppressed[iSuppressed];
						sTuples = "";

						if (oSuppressed.Type == "Row")
						{
							// The entry's key, taken by position in the ordered dictionary, is the
							// row section ID written into the new row.
							sSuppressedID = oRptDefn.AddSuppressed.Cast<DictionaryEntry>().ElementAt(iSuppressed).Key.ToString();

							// An entry with no leaf row seen gets its position from the section
							// search and looks for a prior section row; one with a leaf row
							// offsets that row by the rows added so far.
							if (oSuppressed.RowOffset == -1)
							{
								oSuppressed.RowOffset = iNextRow;
								oSuppressed.RowOffset = FindRowAfterSection(oWS, oAnchor, oRptDefn, sSuppressedID, iTotalRows, iAddedRows, oSuppressed, iNextRow);
								iPriorRow = FindPriorSectionRow(oAnchor, oRptDefn, sSuppressedID, oSuppressed);
							}
							else
							{
								iPriorRow = oSuppressed.RowOffset + iAddedRows;
								oSuppressed.RowOffset = FindRowAfterSection(oWS, oAnchor, oRptDefn, sSuppressedID, iTotalRows, iAddedRows, oSuppressed, iNextRow);
							}

							iNextRow = oSuppressed.RowOffset;

							// A prior row of -1 means no row could be chosen, and the entry is
							// skipped.
							if (iPriorRow != -1)
							{
								sAddress = this.setCellRelativeReference(oWS, oReportRange, oSuppressed.RowOffset);
								// Row height defaults to 22 pixels unless the section's "rhdr"
								// style gives "ht", and it is converted to points for the
								// duplicated row.
								int iRowHeight = 22;

								if (!oRptDefn.UseExcelFormatting)
								{
									int iSectionIndex = oRptDefn.FindReportSectionIndexByID(oRptDefn.RowSections, sSuppressedID, -1);

									if (iSectionIndex != -1 && oRptDefn.RowSections[iSectionIndex].FormattingOptions != "")
									{
										XElement xParse = XElement.Parse(oRptDefn.RowSections[iSectionIndex].FormattingOptions);
										CloneableDictionary<string, string> fmtProps = insensitiveDictionary();

										if (ReadStyleAttributes(fmtProps, xParse, "rhdr") && fmtProps.ContainsKey("ht"))
											iRowHeight = Convert.ToInt32(fmtProps["ht"]);
									}
								}

								// The duplicated row gets the section ID, increases the totals
								// that size the final range, and receives hyperlinks whose
								// "~"-separated tuples feed the tuple row.
								this.DuplicateRow(oWS, oRptDefn, oWS.get_Range(sAddress, Type.Missing), PixelsToPoints(iRowHeight), true);
								oAnchor.Offset[oSuppressed.RowOffset, 0].Value = sSuppressedID;
								iTotalRows++;
								iAddedRows++;
								sTuples = this.AddSuppressedItemsHyperLinks(oWS, oAnchor, oSuppressed);
								this.InsertTupleRow(oRptDefn, oAnchor, oSuppressed.Dimensions, oSuppressed.SectionIndex, iPriorRow, oSuppressed.RowOffset, sTuples.Split('~'));
								Application.DoEvents();
							}
						}
					}

					// Unless it equals iRowsAndColumnsOffset, the first header row is replaced by
					// that offset minus 1. SetInputColor then starts one row lower; with 20 rows
					// and a first header row of 6, it starts at 7 and covers 15 rows.
					if (iFirstHeaderRow < iRowsAndColumnsOffset || iFirstHeaderRow > iRowsAndColumnsOffset)
						iFirstHeaderRow = iRowsAndColumnsOffset - 1;

					this.SetInputColor(oRptDefn, oAnchor, iFirstHeaderRow + 1, iTotalRows + 3 - 1 - (iFirstHeaderRow + 1), oRptDefn.ColumnCount, dRowHeaderRows);
				}

				// Only for interactive renders: the saved cell is reselected and the screen is
				// repainted once, with updating left off afterwards.
				if (!bWBRefresh && !oRptDefn.UseExcelFormatting)
				{
					try
					{
						oWS.get_Range(sActiveCellAddress, Type.Missing).Select();
					}
					catch (Exception)
					{
					}

					AddinHost.Addin.Application.ScreenUpdating = true;
					Application.DoEvents();
					AddinHost.Addin.Application.ScreenUpdating = false;
				}
			}
			catch (Exception ex)
			{
				// On failure the name is still resized to the result's size so later renders find
				// the range, and the method returns before the Version, hiding and saving. Thread
				// aborts are not reported.
				oAnchor = oWS.get_Range(oRptDefn.RangeName, Type.Missing);
				oAnchor = oAnchor.Resize[iTotalRows + 3, iTotalCols + 3];
				oAnchor.Name = oRptDefn.RangeName;

				if (ex.GetType().Name != "ThreadAbortException")
					MessageBox.Show(ex.Message, "Excel Render Results", MessageBoxButtons.OK, MessageBoxIcon.Hand);

				return;
			}

			// The name is resized to the written rows plus 3 and to ColumnCount, and Version 1
			// marks the layout as having both ID offsets, so the legacy branch is skipped next
			// time.
			oAnchor = oWS.get_Range(oRptDefn.RangeName, Type.Missing);
			oAnchor = oAnchor.Resize[iTotalRows + 3, oRptDefn.ColumnCount];
			oAnchor.Name = oRptDefn.RangeName;

			oRptDefn.Version = 1;

			// Rows 1 and 2 and columns 1 and 2 of the range hold IDs and cell IDs and are hidden;
			// the trailing column gets a fixed width.
			for (int iHideRow = 1; iHideRow < 3; iHideRow++)
			{
				oTempRng = oWS.get_Range(oRptDefn.RangeName, Type.Missing).Cells[iHideRow, 1];
				oTempRng.EntireRow.Hidden = true;

				for (int iHideCol = 1; iHideCol < 3; iHideCol++)
				{
					oTempRng = oWS.get_Range(oRptDefn.RangeName, Type.Missing).Cells[1, iHideCol];
					oTempRng.EntireColumn.Hidden = true;
				}
			}

			oTempRng = oWS.get_Range(oRptDefn.RangeName, Type.Missing).Cells[1, oWS.get_Range(oRptDefn.RangeName, Type.Missing).Columns.Count];
			oTempRng.EntireColumn.ColumnWidth = 3.57;

			try
			{
				if (!oRptDefn.UseExcelFormatting)
				{
					// restore the saved conditional formats
					Excel.FormatCondition oNewCondition, oOldCondition;

					// Saved conditions are re-added to the resized range: type 1 with its operator
					// and both formulas, type 2 with its first formula only; font, fill, borders,
					// stop flag and priority are copied, and each is moved back to its saved
					// applies-to address.
					for (int iCondition = 0; iCondition < dConditionalFormats.Count; iCondition++)
					{
						oOldCondition = dConditionalFormats[iCondition];

						if (oOldCondition.Type == 1)
							oNewCondition = oAnchor.FormatConditions.Add((Excel.XlFormatConditionType)oOldCondition.Type, oOldCondition.Operator, oOldCondition.Formula1, oOldCondition.Formula2, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
						else if (oOldCondition.Type == 2)
							oNewCondition = oAnchor.FormatConditions.Add((Excel.XlFormatConditionType)oOldCondition.Type, Type.Missing, oOldCondition.Formula1, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
						else
							continue;

						oNewCondition.Font.Bold = oOldCondition.Font.Bold;
						oNewCondition.Font.Italic = oOldCondition.Font.Italic;
						oNewCondition.Font.Underline = oOldCondition.Font.Underline;
						oNewCondition.Font.Strikethrough = oOldCondition.Font.Strikethrough;
						oNewCondition.Font.Color = oOldCondition.Font.Color;
						oNewCondition.Font.TintAndShade = oOldCondition.Font.TintAndShade;
						oNewCondition.Interior.Color = oOldCondition.Interior.Color;

						// A uniform border line style is copied as a whole; otherwise each edge is
						// copied separately.
						if (oOldCondition.Borders.LineStyle != (int)Excel.XlLineStyle.xlLineStyleNone)
							oNewCondition.Borders.LineStyle = oOldCondition.Borders.LineStyle;
						else
						{
							oNewCondition.Borders[Excel.XlBordersIndex.xlEdgeTop].LineStyle = oOldCondition.Borders[Excel.XlBordersIndex.xlEdgeTop].LineStyle;
							oNewCondition.Borders[Excel.XlBordersIndex.xlEdgeLeft].LineStyle = oOldCondition.Borders[Excel.XlBordersIndex.xlEdgeLeft].LineStyle;
							oNewCondition.Borders[Excel.XlBordersIndex.xlEdgeRight].LineStyle = oOldCondition.Borders[Excel.XlBordersIndex.xlEdgeRight].LineStyle;
							oNewCondition.Borders[Excel.XlBordersIndex.xlEdgeBottom].LineStyle = oOldCondition.Borders[Excel.XlBordersIndex.xlEdgeBottom].LineStyle;
						}

						if (oOldCondition.Borders.Color.ToString() != "")
							oNewCondition.Borders.Color = oOldCondition.Borders.Color;

						// A border colour index of mixed value reads as DBNull and is not copied.
						if (oOldCondition.Borders.ColorIndex.GetType().ToString() != "System.DBNull")
							oNewCondition.Borders.ColorIndex = oOldCondition.Borders.ColorIndex;

						oNewCondition.StopIfTrue = oOldCondition.StopIfTrue;
						oNewCondition.Priority = oOldCondition.Priority;
						oNewCondition.ModifyAppliesToRange(oWS.get_Range(lConditionalFormatRanges[iCondition], Type.Missing));
					}
				}

				if (oRptDefn.MergeConditionalFormatting)
				{
					AddinHost.Addin.MergeConditionalFormatting(oWS, true);
				}

				// The range's position is recorded and the definition is written to the workbook;
				// the returned GUID identifies the stored XML part for this range name.
				oRptDefn.RangeRSCS = dFGlobals.GetRangeNameRSCS(oWS, oRptDefn.RangeName);
				oRptDefn.WriteReportDefinitionToWB("");
				oRptDefn.GUID = dFGlobals.dFXMLParts.fSetXML(oRptDefn.RangeName, oRptDefn.GUID, oRptDefn.XML);
			}
			catch (Exception ex)
			{
				if (ex.GetType().Name != "ThreadAbortException")
					MessageBox.Show(ex.Message, "Excel Render Results", MessageBoxButtons.OK, MessageBoxIcon.Hand);

				return;
			}

			try
			{
				// Input templates are reprotected when requested; the final selection is best
				// effort and any failure is ignored.
				if (bValidationOverridden && oRptDefn.ProtectSheet)
				{
					oWS.Protect(Type.Missing, true, true, true, true, true, true, true, false, false, false, false, false, false, true, false);
				}

				oWS.get_Range(sActiveCellAddress, Type.Missing).Select();
			}
			catch (Exception)
			{
			}
		}
	}
}
