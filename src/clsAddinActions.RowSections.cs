/*
 * Applies row-section formatting to a report already laid out on a worksheet, and optionally a
 * parent format to individual tuple rows. Each entry in sectionsWithHeaderFormatting picks a
 * report row section by SectionIndex. Its XML formatting is read into case-insensitive
 * dictionaries by ReadStyleAttributes and written to cell ranges by ApplyCellFormat. Positions
 * come from the sheet layout around startingCell. Its first column holds each row's section key
 * and its second a tuple row number. Row header columns run up to maxRowHeight and data cells up
 * to maxColumnWidth. Rows whose formatting changed are auto-fitted.
 */
using pelroNix.Properties;
using Shell = Microsoft.Office.Core;
using Excel = Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Xml.Linq;
using Clipboard = System.Windows.Forms.Clipboard;
using DataTable = System.Data.DataTable;
using Form = System.Windows.Forms.Form;
using Timer = System.Threading.Timer;

namespace pelroNix
{
    public partial class clsAddinActions
    {
        /// <summary>
        /// Both return statements below exit the whole method, so any sections after the failing
        /// one are left unformatted.
        /// </summary>
        private void WriteRowSections(Excel.Worksheet ws, dFReportDefinition r, Excel.Range startingCell, Dictionary<string, CloneableDictionary<string, string>> formattingOptions, Dictionary<string, ColumnSpan> sectionsWithHeaderFormatting, int maxRowHeight, int maxColumnWidth)
        {
            CloneableDictionary<string, string> cell;
            // One dictionary is reused across sections and cleared before each read, so header
            // attributes from one section never carry into the next.
            CloneableDictionary<string, string> rhdr = insensitiveDictionary();
            XElement sFormattingDefinition;
            string cellFirstColumn;
            string cellLastColumn;
            string rhdrFirstColumn;
            string rhdrLastColumn;
            string sectionFirstCell;
            string sectionLastCell;
            string rowKey;
            Excel.Range setCell;
            int rowOffset;
            bool rhdrUpdated;
            bool cellUpdated;
            int parsedValue = 0;

            foreach (KeyValuePair<string, ColumnSpan> section in sectionsWithHeaderFormatting)
            {
                // The flags are reset per section but not per row, so they carry from the section
                // block into the parent-format loop below.
                cell = null;
                rhdrUpdated = false;
                cellUpdated = false;

                if (r.RowSections[section.Value.SectionIndex].FormattingOptions != "")
                {
                    // The cell dictionary starts as a copy of the shared "cell" defaults, so
                    // ReadStyleAttributes only overrides what the section defines and the caller's
                    // dictionary stays unchanged.
                    cell = deepCopyInsensitiveDictionary(formattingOptions["cell"]);
                    rhdr.Clear();

                    sFormattingDefinition = XElement.Parse(r.RowSections[section.Value.SectionIndex].FormattingOptions);

                    rowOffset = section.Value.Position;

                    // Example: startingCell at column 3, row 5, with Position 4 and Span 2. The
                    // section starts at column 5, row 9. With maxColumnWidth 6 it ends at column
                    // 10, row 10.
                    sectionFirstCell = dFGlobals.ColumnLetter(startingCell.Column + 1 + 1) + (startingCell.Row + rowOffset).ToString();
                    sectionLastCell = dFGlobals.ColumnLetter(startingCell.Column + 1 + maxColumnWidth) + (startingCell.Row + section.Value.Position + section.Value.Span - 1).ToString();

                    // Row header //

                    if (ReadStyleAttributes(rhdr, sFormattingDefinition, "rhdr"))
                    {
                        rhdrLastColumn = dFGlobals.ColumnLetter(startingCell.Column + 1 + maxRowHeight);

                        setCell = startingCell.Cells[rowOffset + 1, 1];
                        // The key in the anchor column must match the section key before the
                        // header is formatted. This guards against the sheet layout and the
                        // section list disagreeing.
                        rowKey = setCell.Value2 == null ? "" : Convert.ToString(setCell.Value2);

                        if (rowKey != section.Key)
                        {
                            return;
                        }

                        // Header range: from the section's first column to column
                        // startingCell.Column + 1 + maxRowHeight, over every row of the span.
                        setCell = ws.Range[sectionFirstCell + ":" + rhdrLastColumn + (startingCell.Row + section.Value.Position + section.Value.Span - 1).ToString(), Type.Missing];
                        rhdrUpdated = ApplyCellFormat(setCell, rhdr, "rhdr");
                    }

                    // Table Cells //

                    if (ReadStyleAttributes(cell, sFormattingDefinition, "cell"))
                    {
                        // Data cells start one column after the last header column. With
                        // maxRowHeight 2 and the example above, they run from column 7 to column
                        // 10.
                        cellFirstColumn = dFGlobals.ColumnLetter(startingCell.Column + 1 + maxRowHeight + 1);
                        setCell = ws.Range[cellFirstColumn + (startingCell.Row + rowOffset).ToString() + ":" + sectionLastCell, Type.Missing];
                        cellUpdated = ApplyCellFormat(setCell, cell, "cell");
                    }

                    if (rhdrUpdated | cellUpdated)
                    {
                        setCell = ws.Range[sectionFirstCell + ":" + sectionLastCell, Type.Missing];
                        setCell.EntireRow.AutoFit();
                    }
                }

                // The non-short-circuit & evaluates both operands, but the block still runs only
                // when the parent options are non-empty and CreateTupleDictionary is true.
                if (r.RowSections[section.Value.SectionIndex].ParentFormattingOptions != "" & r.CreateTupleDictionary)
                {
                    // If the section block already ran, its cell dictionary is reused, so section
                    // cell attributes stay under the parent's.
                    if (cell == null)
                    {
                        cell = deepCopyInsensitiveDictionary(formattingOptions["cell"]);
                    }

                    rhdr.Clear();

                    sFormattingDefinition = XElement.Parse(r.RowSections[section.Value.SectionIndex].ParentFormattingOptions);

                    bool cellParentFormatDefinitionLoaded = ReadStyleAttributes(cell, sFormattingDefinition, "cell");
                    bool rhdrParentFormatDefinitionLoaded = ReadStyleAttributes(rhdr, sFormattingDefinition, "rhdr");

                    rhdrFirstColumn = dFGlobals.ColumnLetter(startingCell.Column + 1 + 1);
                    rhdrLastColumn = dFGlobals.ColumnLetter(startingCell.Column + 1 + maxRowHeight);
                    cellFirstColumn = dFGlobals.ColumnLetter(startingCell.Column + 1 + maxRowHeight + 1);
                    cellLastColumn = dFGlobals.ColumnLetter(startingCell.Column + 1 + maxColumnWidth);

                    rowOffset = section.Value.Position;

                    int columnIndex = maxRowHeight;
                    int tupleColumn = 0;

                    // This scans the second sheet row from startingCell.Column + maxRowHeight to
                    // startingCell.Column + maxColumnWidth. It stops at the first positive
                    // integer, which becomes the tuple column used in every lookup key.
                    for (; columnIndex <= maxColumnWidth; columnIndex++)
                    {
                        tupleColumn = int.TryParse(Convert.ToString(startingCell.Cells[2, columnIndex + 1].Value2), out parsedValue) ? parsedValue : 0;
                        if (tupleColumn > 0)
                        {
                            break;
                        }
                    }

                    // Without a positive column number no tuple can be addressed, so the method
                    // returns.
                    if (tupleColumn <= 0)
                    {
                        return;
                    }

                    // Walks down from the section's first row for as long as rows still belong to
                    // this section.
                    while (true)
                    {
                        setCell = startingCell.Cells[rowOffset + 1, 1];
                        rowKey = setCell.Value2 == null ? "" : Convert.ToString(setCell.Value2);

                        int tupleRow = int.TryParse(Convert.ToString(startingCell.Cells[rowOffset + 1, 2].Value2), out parsedValue) ? parsedValue : 0;

                        // The loop stops at the first row with a different key or a non-positive
                        // or non-numeric tuple row. This bounds the walk by the sheet contents
                        // rather than by Span.
                        if (rowKey != section.Key || tupleRow <= 0)
                        {
                            break;
                        }

                        // Tuples are keyed as "row:column". For example, tuple row 12 with tuple
                        // column 3 gives "12:3".
                        sFormattingDefinition = XElement.Parse(r.Tuples[tupleRow.ToString() + ":" + tupleColumn.ToString()]);

                        // Only tuples whose rpf attribute is "1" get the parent format. Other rows
                        // are passed over but still counted by rowOffset.
                        if (sFormattingDefinition.Attribute("rpf").Value == "1")
                        {
                            if (rhdrParentFormatDefinitionLoaded)
                            {
                                // The parent format covers a single sheet row, unlike the section
                                // format, which covers the whole span.
                                setCell = ws.Range[rhdrFirstColumn + (startingCell.Row + rowOffset).ToString() + ":" + rhdrLastColumn + (startingCell.Row + rowOffset).ToString(), Type.Missing];
                                if (ApplyCellFormat(setCell, rhdr, "rhdr") && !rhdrUpdated)
                                {
                                    rhdrUpdated = true;
                                }
                            }

                            if (cellParentFormatDefinitionLoaded)
                            {
                                setCell = ws.Range[cellFirstColumn + (startingCell.Row + rowOffset).ToString() + ":" + cellLastColumn + (startingCell.Row + rowOffset).ToString(), Type.Missing];
                                if (ApplyCellFormat(setCell, cell, "cell") && !cellUpdated)
                                {
                                    cellUpdated = true;
                                }
                            }
                        }

                        // Because the flags are never cleared inside the loop, once either is set
                        // every later row in this section is auto-fitted too.
                        if (rhdrUpdated | cellUpdated)
                        {
                            setCell = ws.Range[rhdrFirstColumn + (startingCell.Row + rowOffset).ToString() + ":" + cellLastColumn + (startingCell.Row + rowOffset).ToString(), Type.Missing];
                            setCell.EntireRow.AutoFit();
                        }

                        // Moves to the next sheet row; the key check above ends the loop.
                        rowOffset++;
                    }
                }
            }
        }
    }
}
