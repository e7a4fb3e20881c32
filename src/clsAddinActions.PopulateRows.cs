/*
 * Writes one or two DataTables into a newly added Excel worksheet as a single block, and
 * separately inserts blank rows that take their formatting from the row above. PopulateExcelRows
 * switches off screen updating, events and calculation. It then fills an object array with a
 * header row followed by "Value" rows and "Comment" rows, and writes the array with one Value2
 * assignment at a named range. After that it adds a filter, shades the header and autofits, and
 * its finally block restores the application state. InsertCopiedRows inserts rows at a target row
 * and pastes the formats of the row just above into them.
 */
using Helpers;
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using DataTable = System.Data.DataTable;

namespace pelroNix
{
	public partial class clsAddinActions
	{
		public void PopulateExcelRows(string sModel, DataTable oDTValues, DataTable oDTComments, string sNameRange)
		{
			// Sheets.Add activates the new sheet, so every later ActiveSheet call, including the
			// calculation switch and the write, acts on that sheet.
			SheetsAdder.Invoke(WorkbookSheetsAccessor.Invoke(ActiveWorkbookAccessor.Invoke(AddinHost.Addin.Application)), Missing.Value, Missing.Value, Missing.Value, Missing.Value);
			CursorSetter.Invoke(AddinHost.Addin.Application, XlMousePointer.xlWait);
			ScreenUpdatingSetter.Invoke(AddinHost.Addin.Application, false);
			EnableEventsSetter.Invoke(AddinHost.Addin.Application, false);
			ActiveSheetAccessor.Invoke(AddinHost.Addin.Application).EnableCalculation = false;
			try
			{
			// Columns named here keep their original value type. Every other column is written as
			// text behind an apostrophe, so Excel does not reinterpret codes or numbers.
			HashSet<string> values = new HashSet<string>();
			values.Add(StringConcat.Concatenate(sModel, "_Value"));
			values.Add("From_Value");
			values.Add("To_Value");
			values.Add("ChangeDateTime");
			// This return runs after updating, events and calculation were switched off above; the
			// finally block switches them back on.
			if (oDTValues == null && oDTComments == null)
			{
				return;
			}
			int num = 0;
			int num2 = 0;
			DataTable dataTable;
			if (oDTValues != null)
			{
				dataTable = oDTValues;
			}
			else
			{
				dataTable = oDTComments;
			}
			if (oDTValues != null)
			{
				num2 += oDTValues.Rows.Count;
			}
			if (oDTComments != null)
			{
				num2 += oDTComments.Rows.Count;
			}
			// Width is one label column plus the columns of the values table, or of the comments
			// table when no values are given. Comment rows are placed by field position under
			// these headers, so both tables are expected to share one column layout.
			int num3 = dataTable.Columns.Count + 1;
			// One array row per data row plus the header: with 3 value rows, 2 comment rows and 4
			// columns, the array is 6 by 5.
			object[,] array = new object[num2 + 1, num3];
			array[num, 0] = StringConcat.Concatenate(sModel, "_DataType");
			for (int i = 0; i < dataTable.Columns.Count; i++)
			{
				array[num, i + 1] = dataTable.Columns[i].ColumnName;
			}
			num++;
			IDataReader dataReader;
			if (oDTValues != null)
			{
				dataReader = oDTValues.CreateDataReader();
				if (dataReader == null)
				{
					// Returning here also passes through the finally block that switches them back on.
					return;
				}
				while (dataReader.Read())
				{
					array[num, 0] = "Value";
					for (int i = 0; i < dataReader.FieldCount; i++)
					{
						if (!values.Contains(dataReader.GetName(i)))
						{
							object cellValue = dataReader.GetValue(i);
							array[num, i + 1] = StringConcat.Concatenate("'", cellValue == null ? TextHolder.Text : cellValue.ToString());
						}
						else
						{
							array[num, i + 1] = dataReader.GetValue(i);
						}
					}
					num++;
				}
				dataReader.Close();
			}
			if (oDTComments != null)
			{
				dataReader = oDTComments.CreateDataReader();
				if (dataReader == null)
				{
					return;
				}
				while (dataReader.Read())
				{
					array[num, 0] = "Comment";
					for (int i = 0; i < dataReader.FieldCount; i++)
					{
						if (!values.Contains(dataReader.GetName(i)))
						{
							object cellValue = dataReader.GetValue(i);
							array[num, i + 1] = StringConcat.Concatenate("'", cellValue == null ? TextHolder.Text : cellValue.ToString());
						}
						else
						{
							array[num, i + 1] = dataReader.GetValue(i);
						}
					}
					num++;
				}
				dataReader.Close();
			}
			Worksheet worksheet = ActiveSheetAccessor.Invoke(AddinHost.Addin.Application);
			Range range = RangeGetter.Invoke(worksheet, sNameRange, Missing.Value);
			// The target runs from the range's top-left cell to the cell offset by the last filled
			// row and column. In the 6 by 5 example num ends at 6, so the corner is offset (5, 4),
			// which matches the array exactly.
			Value2Setter.Invoke(RangeGetter.Invoke(worksheet, AddressGetter.Invoke(OffsetGetter.Invoke(range, 0, 0), Missing.Value, Missing.Value, XlReferenceStyle.xlA1, Missing.Value, Missing.Value), AddressGetter.Invoke(OffsetGetter.Invoke(range, num - 1, num3 - 1), Missing.Value, Missing.Value, XlReferenceStyle.xlA1, Missing.Value, Missing.Value)), array);
			AutoFilterApplier.Invoke(UsedRangeAccessor.Invoke(worksheet), 1, Missing.Value, XlAutoFilterOperator.xlAnd, Missing.Value, Missing.Value);
			// Shades the header row from column A to column num3, the last column written.
			ColorIndexSetter.Invoke(InteriorAccessor.Invoke(RangeGetter.Invoke(worksheet, "A1", StringConcat.Concatenate(pelroNix.dFGlobals.ColumnLetter(num3), "1"))), 15);
			object value = ColumnsAutoFitter.Invoke(ColumnsAccessor.Invoke(worksheet));
			}
			finally
			{
			ScreenUpdatingSetter.Invoke(AddinHost.Addin.Application, true);
			EnableEventsSetter.Invoke(AddinHost.Addin.Application, true);
			ActiveSheetAccessor.Invoke(AddinHost.Addin.Application).EnableCalculation = true;
			CursorSetter.Invoke(AddinHost.Addin.Application, XlMousePointer.xlDefault);
			}
		}

		private void InsertCopiedRows(Worksheet worksheet, Range target, int numCols)
		{
			int num = RowNumberReader.Invoke(target);
			// numCols is used as a row count: for target row 10 and numCols 3 the address is
			// "10:12".
			string range = StringConcat.Concatenate(num.ToString(), ":", (num + numCols - 1).ToString());
			Range range2 = EntireRowAccessor.Invoke(RangeGetter.Invoke(worksheet, range, Missing.Value));
			object value = RangeInserter.Invoke(range2, XlInsertShiftDirection.xlShiftDown, Missing.Value);
			try
			{
				// Copies the row directly above the inserted block, row 9 in that example, as the
				// format source.
				object value2 = RangeCopier.Invoke(RangeGetter.Invoke(worksheet, StringConcat.Concatenate((num - 1).ToString(), ":", (num - 1).ToString()), Missing.Value), Missing.Value);
				object value3 = RangeSelector.Invoke(EntireRowAccessor.Invoke(RangeGetter.Invoke(worksheet, range, Missing.Value)));
				// Conditional formats are merged into the new rows only when the used range has
				// any.
				if (CountReader.Invoke(FormatConditionsAccessor.Invoke(UsedRangeAccessor.Invoke(worksheet))) > 0)
				{
					ClipboardTargetReader.Invoke(AddinHost.Addin.Application).PasteSpecial(XlPasteType.xlPasteAllMergingConditionalFormats);
				}
				else
				{
					ClipboardTargetReader.Invoke(AddinHost.Addin.Application).PasteSpecial(XlPasteType.xlPasteFormats);
				}
				// Leaving cut/copy mode ends the copy marquee, and DoEvents lets Excel finish the
				// paste before the rows are read again.
				CutCopyModeSetter.Invoke(AddinHost.Addin.Application, 0);
				System.Windows.Forms.Application.DoEvents();
				range2 = EntireRowAccessor.Invoke(RangeGetter.Invoke(worksheet, range, Missing.Value));
				if (HiddenReader.Invoke(EntireRowAccessor.Invoke(range2)) == 1)
				{
					HiddenSetter.Invoke(EntireRowAccessor.Invoke(range2), false);
				}
				// Clears constants in the new rows but leaves formulas in place. When there are no
				// constants, SpecialCells raises an error, which the catch absorbs.
				object value4 = ContentsClearer.Invoke(SpecialCellsFinder.Invoke(range2, XlCellType.xlCellTypeConstants, Missing.Value));
			}
			catch
			{
			}
		}
	}
}
