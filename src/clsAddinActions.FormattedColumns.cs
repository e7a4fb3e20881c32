/*
 * Applies per-column Excel formatting to a report block already on a worksheet, driven by XML
 * formatting options stored on each column section. For every column span, the section's own
 * options style the span's header rows and data rows, while its parent options style single
 * columns whose tuple entry has cpf equal to "1". ReadStyleAttributes fills a style dictionary
 * from the XML for a given tag, and ApplyCellFormat applies that dictionary to a range. Two flags
 * record whether any header or data style was applied (ApplyCellFormat returned true), so each
 * band can be auto-fitted once at the end.
 */
namespace pelroNix
{
    using Microsoft.Office.Interop.Excel;
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;
    
    
    public partial class clsAddinActions
    {
        /// <summary>
        /// Row bands are measured from mosInitialCell.Row: header rows run from Row+initialRow+2 to
        /// Row+1+initialRow+rowShift, and data rows take the next mosColumnShift rows. For example,
        /// Row 1, initialRow 2, rowShift 3 and columnShift 10 give header rows 5 to 7 and data rows
        /// 8 to 17.
        /// </summary>
        private void WriteFormattedColumns(Worksheet mosWorksheet, dFReportDefinition mosReportDefinition, Range mosInitialCell, Dictionary<string, CloneableDictionary<string, string>> mosTupleDictionary, Dictionary<string, ColumnSpan> mosArrayDefinitions, int mosInitialRow, int mosRowShift, int mosColumnShift)
        {
            // Serves only as the out target for the int.TryParse calls below.
            int returnValue = default(int);
            CloneableDictionary<string, string> mosCellTupleDictionary = new CloneableDictionary<string, string>();
            CloneableDictionary<string, string> mosStructTupleDictionary = new CloneableDictionary<string, string>();
            string mosFirstTupleStructName;
            string mosLastTupleStructName;
            string mosCurrentHeaderText;
            int mosCurrentColumnIndex;
            Range mosCurrentRange = default(Range);
            XElement mosFormattingOptionsElement;
            // These flags are set once any ApplyCellFormat call returns true and are never reset,
            // so they cover all definitions together.
            bool mosAreTupleStructsPresent = false;
            bool mosAreTupleCellsPresent = false;
            
            foreach (KeyValuePair<string, ColumnSpan> mosArrayDefinition in mosArrayDefinitions)
            {
                if (mosReportDefinition.ColumnSections[mosArrayDefinition.Value.SectionIndex].FormattingOptions != "")
                {
                    // Both dictionaries are reused across definitions, so they are emptied first
                    // to keep one section's styles from leaking into the next.
                    mosCellTupleDictionary.Clear();
                    mosStructTupleDictionary.Clear();
                    
                    mosFormattingOptionsElement = XElement.Parse(mosReportDefinition.ColumnSections[mosArrayDefinition.Value.SectionIndex].FormattingOptions);
                    mosCurrentColumnIndex = mosArrayDefinition.Value.Position;
                    // The span's first and last columns are offsets from mosInitialCell.Column;
                    // for example, column 2, Position 3 and Span 4 give columns 5 to 8.
                    mosFirstTupleStructName = dFGlobals.ColumnLetter(mosInitialCell.Column + mosCurrentColumnIndex);
                    mosLastTupleStructName = dFGlobals.ColumnLetter(mosInitialCell.Column + mosCurrentColumnIndex + mosArrayDefinition.Value.Span - 1);
                    if (ReadStyleAttributes(mosStructTupleDictionary, mosFormattingOptionsElement, @"chdr"))
                    {
                        // Cells[1, Position+1] is relative to mosInitialCell, so it addresses the
                        // same column as the span's first column above.
                        mosCurrentRange = (Range)mosInitialCell.Cells[1, mosCurrentColumnIndex + 1];
                        mosCurrentHeaderText = mosCurrentRange.Value2 == null ? "" : Convert.ToString(mosCurrentRange.Value2);
                        
                        // Header styles are applied only when this header cell's text matches the
                        // dictionary key; a mismatch leaves the whole loop over definitions.
                        if (mosCurrentHeaderText != mosArrayDefinition.Key) break;
                        mosCurrentRange = mosWorksheet.get_Range(mosFirstTupleStructName + (mosInitialCell.Row + 1 + mosInitialRow + 1) + ":" + mosLastTupleStructName + (mosInitialCell.Row + 1 + mosInitialRow + mosRowShift), Type.Missing);
                        if (ApplyCellFormat(mosCurrentRange, mosStructTupleDictionary, "chdr") && mosAreTupleStructsPresent == false)
                        {
                            mosAreTupleStructsPresent = true;
                        }
                    }

                    // Data-row styles come from the "cell" element and use the same column span,
                    // but they cover the data-row band.
                    if (ReadStyleAttributes(mosCellTupleDictionary, mosFormattingOptionsElement, @"cell"))
                    {
                        mosCurrentRange = mosWorksheet.get_Range(mosFirstTupleStructName + (mosInitialCell.Row + 1 + mosInitialRow + mosRowShift + 1) + ":" + mosLastTupleStructName + (mosInitialCell.Row + 1 + mosInitialRow + mosRowShift + mosColumnShift), Type.Missing);
                        
                        if (ApplyCellFormat(mosCurrentRange, mosCellTupleDictionary, "cell") && mosAreTupleCellsPresent == false)
                        {
                            mosAreTupleCellsPresent = true;
                        }
                    }
                }

                // Parent options are used only when the report definition has
                // CreateTupleDictionary set; they style columns one at a time instead of the whole
                // span.
                if (mosReportDefinition.ColumnSections[mosArrayDefinition.Value.SectionIndex].ParentFormattingOptions != "" && mosReportDefinition.CreateTupleDictionary)
                {
                    mosCellTupleDictionary.Clear();
                    mosStructTupleDictionary.Clear();
                    
                    mosFormattingOptionsElement = XElement.Parse(mosReportDefinition.ColumnSections[mosArrayDefinition.Value.SectionIndex].ParentFormattingOptions);
                    
                    bool cellsTupleSearchPresent = ReadStyleAttributes(mosCellTupleDictionary, mosFormattingOptionsElement, @"cell");
                    bool structTupleSearchPresent = ReadStyleAttributes(mosStructTupleDictionary, mosFormattingOptionsElement, @"chdr");
                    mosCurrentColumnIndex = mosArrayDefinition.Value.Position;
                    int xTupleKey;
                    int xTableColumnStart;
                    int xTableColumnSearch = 0;
                    // Looks down the second column of the block, starting at its second row, for
                    // the first cell holding a positive integer; that number becomes the first
                    // half of the Tuples key. If none is found, the value stays 0 and the column
                    // walk is skipped.
                    for (xTableColumnStart = 2; xTableColumnStart < mosInitialRow + mosRowShift + mosColumnShift; xTableColumnStart++)
                    {
                        xTableColumnSearch = int.TryParse(Convert.ToString(mosInitialCell.Cells[xTableColumnStart, 2].Value2), out returnValue) ? returnValue : 0;
                        if (xTableColumnSearch > 0) break;
                    }

                    if (xTableColumnSearch > 0)
                    {
                        // Walks right from the span's first column until the header text no longer
                        // matches the key or row 2 no longer holds a positive integer.
                        while (true)
                        {
                            mosCurrentRange = (Range)mosInitialCell.Cells[1, mosCurrentColumnIndex + 1];
                            mosCurrentHeaderText = mosCurrentRange.Value2 == null ? "" : Convert.ToString(mosCurrentRange.Value2);
                            xTupleKey = int.TryParse(Convert.ToString(mosInitialCell.Cells[2, mosCurrentColumnIndex + 1].Value2), out returnValue) ? returnValue : 0;
                            if (mosCurrentHeaderText != mosArrayDefinition.Key || xTupleKey <= 0) break;

                            mosFirstTupleStructName = dFGlobals.ColumnLetter(mosInitialCell.Column + mosCurrentColumnIndex);
                            // The tuple key joins the two numbers with a colon; for example, 4 in
                            // the search column and 7 in row 2 give "4:7".
                            mosFormattingOptionsElement = XElement.Parse(mosReportDefinition.Tuples[xTableColumnSearch.ToString() + ":" + xTupleKey.ToString()]);

                            // Only tuples whose cpf attribute is "1" get the parent styles, and
                            // each one is applied to this single column's header and data bands.
                            if (mosFormattingOptionsElement.Attribute("cpf").Value == "1")
                            {
                                if (structTupleSearchPresent)
                                {
                                    mosCurrentRange = mosWorksheet.get_Range(mosFirstTupleStructName + (mosInitialCell.Row + 1 + mosInitialRow + 1) + ":" + mosFirstTupleStructName + (mosInitialCell.Row + 1 + mosInitialRow + mosRowShift), Type.Missing);
                                    if (ApplyCellFormat(mosCurrentRange, mosStructTupleDictionary, "chdr") && mosAreTupleStructsPresent == false)
                                    {
                                        mosAreTupleStructsPresent = true;
                                    }
                                }

                                if (cellsTupleSearchPresent)
                                {
                                    mosCurrentRange = mosWorksheet.get_Range(mosFirstTupleStructName + (mosInitialCell.Row + 1 + mosInitialRow + mosRowShift + 1) + ":" + mosFirstTupleStructName + (mosInitialCell.Row + 1 + mosInitialRow + mosRowShift + mosColumnShift), Type.Missing);
                                    if (ApplyCellFormat(mosCurrentRange, mosCellTupleDictionary, "cell") && mosAreTupleCellsPresent == false)
                                    {
                                        mosAreTupleCellsPresent = true;
                                    }
                                }
                            }

                            // The column index advances even when a tuple is skipped, so the walk
                            // always moves forward.
                            mosCurrentColumnIndex += 1;
                        }
                    }
                }
            }

            if (mosAreTupleStructsPresent)
            {
                // The auto-fit runs from two columns past mosInitialCell to ColumnCount - 2
                // columns past it, over the header band only.
                mosCurrentRange = mosWorksheet.get_Range(dFGlobals.ColumnLetter(mosInitialCell.Column + 1 + 1) + (mosInitialCell.Row + 1 + mosInitialRow + 1) + ":" + dFGlobals.ColumnLetter(mosInitialCell.Column + mosReportDefinition.ColumnCount - 2) + (mosInitialCell.Row + 1 + mosInitialRow + mosRowShift), Type.Missing);
                mosCurrentRange.Columns.AutoFit();
            }

            if (mosAreTupleCellsPresent)
            {
                // Uses the same columns as the header auto-fit above, but fits the data-row band.
                mosCurrentRange = mosWorksheet.get_Range(dFGlobals.ColumnLetter(mosInitialCell.Column + 1 + 1) + (mosInitialCell.Row + 1 + mosInitialRow + mosRowShift + 1) + ":" + dFGlobals.ColumnLetter(mosInitialCell.Column + mosReportDefinition.ColumnCount - 2) + (mosInitialCell.Row + 1 + mosInitialRow + mosRowShift + mosColumnShift), Type.Missing);
                mosCurrentRange.Columns.AutoFit();
            }
        }
    }
}
