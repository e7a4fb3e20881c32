/*
 * Maintains the AddSuppressed collection of a report definition and finds worksheet rows around a
 * suppressed entry. RebuildSuppressedEntries and AddSuppressedEntry create entries keyed by
 * section ID, with the sheet name appended for sections inside a repeater, and copy each section's
 * suppressed dimensions into them. RemoveRepeaterSuppressed deletes the plain-ID entries of
 * repeater member sections. FindRowAfterSection turns the position of the next non-repeater
 * section into a row offset. FindPriorSectionRow scans upward for the nearest row with a known
 * tuple and records each dimension's hierarchy from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Excel = Microsoft.Office.Interop.Excel;
using Microsoft.Office.Interop;
using System.Collections;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Data.SqlClient;
using System.Data.Odbc;

namespace pelroNix
{
 public partial class clsAddinActions 
 {
  private void RebuildSuppressedEntries(dFReportDefinition selectedRange, clsReportSection sectionRepeater, string sheetName)
  {
   // Positions are recorded before any insert, so each new sheet-specific entry is placed at the
   // position its section ID had in the original key order.
   Dictionary<string, int> addSuppressedKeys = new Dictionary<string, int>();

   int index = 0;
   foreach (DictionaryEntry kpv in selectedRange.AddSuppressed)
   {
    addSuppressedKeys.Add(kpv.Key.ToString(), index);
    index++;
   }

   clsReportSection section;
   int indexStart = sectionRepeater.inRepeater;
   // The repeater's first cell holds its member count; for a repeater at index 3 with Cells[0]
   // equal to 2, sections 4 and 5 are processed.
   int indexEnd = sectionRepeater.inRepeater + Convert.ToInt32(selectedRange.RowSections[indexStart].Cells[0]);

   for (int i = indexStart + 1; i <= indexEnd; i++)
   {
    section = selectedRange.RowSections[i];

    if (section.AddSuppressedDimensions.Count > 0)
    {
     // Requires section.ID to already be a key, or the dictionary lookup throws; appending
     // sheetName gives each sheet its own entry.
     selectedRange.AddSuppressed.Insert(addSuppressedKeys[section.ID], section.ID + sheetName, new AddSuppressed() { SectionIndex = i, Type = section.CellType });

     AddSuppressed cellAddSuppressed = (AddSuppressed)selectedRange.AddSuppressed[section.ID + sheetName];

     for (int j = 0; j < section.AddSuppressedDimensions.Count; j++)
      cellAddSuppressed.Dimensions.Add(new AddSuppressedDimension() { Dimension = section.AddSuppressedDimensions[j].Dimension, Text = section.AddSuppressedDimensions[j].Text, CellOffset = section.AddSuppressedDimensions[j].CellOffset });
    }
   }
  }

  private void AddSuppressedEntry(dFReportDefinition selectedRange, clsReportSection sectionRepeater, int i)
  {
   selectedRange.AddSuppressed.Add(sectionRepeater.ID, new AddSuppressed() { SectionIndex = i, Type = sectionRepeater.CellType });

   AddSuppressed cellAddSuppressed = (AddSuppressed)selectedRange.AddSuppressed[sectionRepeater.ID];

   // Only sections outside a repeater get their dimensions copied here; repeater members receive
   // them under sheet-specific keys in RebuildSuppressedEntries.
   if (sectionRepeater.inRepeater == -1)
   {
    for (int j = 0; j < sectionRepeater.AddSuppressedDimensions.Count; j++)
     cellAddSuppressed.Dimensions.Add(new AddSuppressedDimension() { Dimension = sectionRepeater.AddSuppressedDimensions[j].Dimension, Text = sectionRepeater.AddSuppressedDimensions[j].Text, CellOffset = sectionRepeater.AddSuppressedDimensions[j].CellOffset });
   }
  }

  private void RemoveRepeaterSuppressed(dFReportDefinition selectedRange)
  {
   clsReportSection section;

   for (int i = 0; i < selectedRange.RowSections.Count; i++)
   {
    section = selectedRange.RowSections[i];

    if (section.inRepeater != -1)
    {
     if (section.AddSuppressedDimensions.Count > 0)
     {
      // Only the plain-ID entries are removed; the sheet-suffixed copies built by
      // RebuildSuppressedEntries remain.
      selectedRange.AddSuppressed.Remove(section.ID);
     }
    }
   }
  }

  private int FindRowAfterSection(Excel.Worksheet wsheet, Excel.Range cell, dFReportDefinition selRange, string sheetName, int rowSectionIndex, int TValue, AddSuppressed cellAddSuppressed, int isRepeater)
  {
   // This offset is kept if no later section is found in the column.
   int rowOffset = cellAddSuppressed.RowOffset + TValue;
   Excel.Range cAddressStart;

   string columnLetter = dFGlobals.ColumnLetter(cell.Column);

   // When the suppressed section is the last one, there is no later section to search for, so the
   // else branch computes the offset directly.
   if (cellAddSuppressed.SectionIndex + 1 != selRange.RowSections.Count)
   {
    for (int i = cellAddSuppressed.SectionIndex + 1; i < selRange.RowSections.Count; i++)
    {
     clsReportSection reportSection = selRange.RowSections[i];

     if (reportSection.isRepeater)
      continue;

     if (reportSection.inRepeater == -1)
     {
      // not in repeater
      cAddressStart = wsheet.Range["" + columnLetter + ":" + columnLetter].Find(selRange.RowSections[i].ID, Type.Missing, Type.Missing, Excel.XlLookAt.xlWhole, Type.Missing, Excel.XlSearchDirection.xlNext, Type.Missing, Type.Missing, Type.Missing);
     }
     else
     {
      // in repeater
      int repeaterRowCount = wsheet.Range[selRange.RangeName].Rows.Count;
      int firstRepeaterCellIndex = wsheet.Range[selRange.RangeName].Row;

      // The search starts isRepeater + 1 rows below the range's first row, and the wildcard
      // matches IDs that carry a suffix.
      cAddressStart = wsheet.Range["" + columnLetter + "" + (firstRepeaterCellIndex + isRepeater + 1) + ":" + columnLetter + "" + (firstRepeaterCellIndex + repeaterRowCount) + ""].Find(selRange.RowSections[i].ID + "_*", Type.Missing, Type.Missing, Excel.XlLookAt.xlWhole, Type.Missing, Excel.XlSearchDirection.xlNext, Type.Missing, Type.Missing, Type.Missing);
     }

     if (cAddressStart != null)
     {
      // The offset is relative to the cell; a match in row 20 for a cell in row 12 gives 8.
      rowOffset = cAddressStart.Row - cell.Row;
      break;
     }
    }
   }
   else
   {
    if (selRange.RowSections[cellAddSuppressed.SectionIndex].inRepeater != -1)
     rowOffset += 1;
    else
     rowOffset = 1 + rowSectionIndex + 1;
   }

   return rowOffset;
  }

  private int FindPriorSectionRow(Excel.Range cell, dFReportDefinition selRange, string valuesTable, AddSuppressed cellAddSuppressed)
  {
   var tValue = cellAddSuppressed.RowOffset;
   int rowValue;
   int columnNumber;
   int columnValue = 0;
   int j;

   // find Tuple
   string tuple = "";

   for (int i = tValue - 1; i >= 0; i--)
   {
    // Rows are scanned upward from the one above the suppressed row; a non-numeric or empty
    // cell-id cell (column offset 1) counts as row key 0.
    rowValue = Int32.TryParse(Convert.ToString(cell.Cells[i + 1, 2].Value), out columnValue) ? columnValue : 0;

    // concatenate tuples
    for (j = 2; j < selRange.ColumnCount; j++)
    {
     // The column key is always read from the column-id row (row offset 1) of the range, so only the
     // row part changes as the scan moves up.
     columnNumber = Int32.TryParse(Convert.ToString(cell.Cells[2, j + 1].Value), out columnValue) ? columnValue : 0;

     // A key is the row and column IDs joined by a colon, for example "5:7".
     tuple = (String.Concat(rowValue.ToString(), ":", columnNumber.ToString()));

     if (selRange.Tuples.ContainsKey(tuple))
     {
      break;
     }
    }

    // found tuple
    if (j < selRange.ColumnCount)
    {
     if (selRange.Tuples.ContainsKey(tuple))
     {
      XElement tupleXml = XElement.Parse(selRange.Tuples[tuple]);
      for (int k = 0; k < cellAddSuppressed.Dimensions.Count; k++)
      {
       string member = dFCommonFunctions.ExtractTupleValue(tupleXml.Value, cellAddSuppressed.Dimensions[k].Dimension);

       if (!String.Equals(member, ""))
       {
        string[] memberArray = member.Split('.');

        // Only the text before the first dot is kept, so "Account.Sales" stores "Account".
        cellAddSuppressed.Dimensions[k].Hierarchy = memberArray[0];
       }
      }

      return i;
     }
    }
   }
   // Reaching this return means no row above had a known tuple.
   return -1;
  }
 }
}
