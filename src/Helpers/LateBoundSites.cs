/*
 * Wraps single Excel object-model reads, writes and calls in small static methods that take plain
 * object arguments and cast them to dynamic. Every member is therefore resolved at run time
 * through COM late binding rather than against the interop types. The interop enums only give some
 * parameters a type; the calls themselves are still late-bound. Most helpers return dynamic, so a
 * caller can pass one result straight into the next helper, for example a workbook's Worksheets
 * into SheetsAdder. A wrong object or member name fails only when the call runs, never at compile
 * time.
 */
using Microsoft.Office.Interop.Excel;

namespace Helpers
{
    // Each helper performs one late-bound Excel member access for its call site.

    internal static class ActiveSheetAccessor
    {
        /// <summary>
        /// The argument must be the Excel Application object, or the ActiveSheet lookup fails at
        /// run time.
        /// </summary>
        internal static dynamic Invoke(object application) => ((dynamic)application).ActiveSheet;
    }

    internal static class ActiveWorkbookAccessor
    {
        internal static dynamic Invoke(object application) => ((dynamic)application).ActiveWorkbook;
    }

    internal static class WorkbookActiveSheetAccessor
    {
        internal static dynamic Invoke(object workbook) => ((dynamic)workbook).ActiveSheet;
    }

    internal static class WorkbookSheetsAccessor
    {
        internal static dynamic Invoke(object workbook) => ((dynamic)workbook).Worksheets;
    }

    // Adds a worksheet (which becomes the active sheet).
    internal static class SheetsAdder
    {
        /// <summary>
        /// Arguments reach Sheets.Add by position as Before, After, Count, Type. An argument the
        /// caller leaves out has to be passed as Type.Missing so that the later ones keep their
        /// place.
        /// </summary>
        internal static dynamic Invoke(object sheets, object before, object after, object count, object type) => ((dynamic)sheets).Add(before, after, count, type);
    }

    internal static class ClipboardTargetReader
    {
        internal static dynamic Invoke(object application) => ((dynamic)application).Selection;
    }

    internal static class CursorSetter
    {
        internal static void Invoke(object application, XlMousePointer cursor) => ((dynamic)application).Cursor = cursor;
    }

    internal static class ScreenUpdatingSetter
    {
        internal static void Invoke(object application, bool screenUpdating) => ((dynamic)application).ScreenUpdating = screenUpdating;
    }

    internal static class EnableEventsSetter
    {
        internal static void Invoke(object application, bool enableEvents) => ((dynamic)application).EnableEvents = enableEvents;
    }

    internal static class CutCopyModeSetter
    {
        /// <summary>
        /// The int is cast to XlCutCopyMode without any range check, so whatever number the caller
        /// passes goes to Excel unchanged.
        /// </summary>
        internal static void Invoke(object application, int mode) => ((dynamic)application).CutCopyMode = (XlCutCopyMode)mode;
    }

    // A range of a sheet from one or two cell references or a name.
    internal static class RangeGetter
    {
        /// <summary>
        /// Calls get_Range, the accessor form of the parameterised Range property. cell2 can be
        /// Type.Missing when one reference or a name is enough.
        /// </summary>
        internal static dynamic Invoke(object worksheet, object cell1, object cell2) => ((dynamic)worksheet).get_Range(cell1, cell2);
    }

    // The block of cells holding the sheet's data.
    internal static class UsedRangeAccessor
    {
        internal static dynamic Invoke(object worksheet) => ((dynamic)worksheet).UsedRange;
    }

    internal static class ColumnsAccessor
    {
        internal static dynamic Invoke(object worksheet) => ((dynamic)worksheet).Columns;
    }

    internal static class FormatConditionsAccessor
    {
        internal static dynamic Invoke(object range) => ((dynamic)range).FormatConditions;
    }

    internal static class CountReader
    {
        /// <summary>
        /// Count comes back dynamic and is converted to int on return; that conversion also happens
        /// at run time.
        /// </summary>
        internal static int Invoke(object conditions) => ((dynamic)conditions).Count;
    }

    internal static class AutoFilterApplier
    {
        /// <summary>
        /// field is the 1-based column within the range that the filter applies to, so 2 filters on
        /// the range's second column.
        /// </summary>
        internal static dynamic Invoke(object range, int field, object criteria1, XlAutoFilterOperator filterOperator, object criteria2, object visibleDropDown) =>
            ((dynamic)range).AutoFilter(field, criteria1, filterOperator, criteria2, visibleDropDown);
    }

    internal static class OffsetGetter
    {
        /// <summary>
        /// Offsets count from the range's top-left cell. For A1, (1, 0) gives A2, (0, 2) gives C1,
        /// and negative values move up or left.
        /// </summary>
        internal static dynamic Invoke(object range, int rowOffset, int columnOffset) => ((dynamic)range).get_Offset(rowOffset, columnOffset);
    }

    internal static class AddressGetter
    {
        /// <summary>
        /// For cell B3 with both absolute flags true and the xlA1 style, Excel returns "$B$3"; with
        /// both flags false it returns "B3".
        /// </summary>
        internal static string Invoke(object range, object rowAbsolute, object columnAbsolute, XlReferenceStyle referenceStyle, object external, object relativeTo) =>
            ((dynamic)range).get_Address(rowAbsolute, columnAbsolute, referenceStyle, external, relativeTo);
    }

    internal static class Value2Setter
    {
        /// <summary>
        /// Value2 is written as given, so an object[,] array fills a whole block of cells in one
        /// call.
        /// </summary>
        internal static void Invoke(object range, object values) => ((dynamic)range).Value2 = values;
    }

    internal static class InteriorAccessor
    {
        internal static dynamic Invoke(object range) => ((dynamic)range).Interior;
    }

    internal static class ColorIndexSetter
    {
        internal static void Invoke(object interior, int colorIndex) => ((dynamic)interior).ColorIndex = colorIndex;
    }

    internal static class RowNumberReader
    {
        /// <summary>
        /// Row is the 1-based number of the range's first row, so B3:D5 gives 3.
        /// </summary>
        internal static int Invoke(object range) => ((dynamic)range).Row;
    }

    internal static class EntireRowAccessor
    {
        internal static dynamic Invoke(object range) => ((dynamic)range).EntireRow;
    }

    internal static class RangeInserter
    {
        internal static dynamic Invoke(object range, XlInsertShiftDirection shift, object copyOrigin) => ((dynamic)range).Insert(shift, copyOrigin);
    }

    internal static class RangeCopier
    {
        internal static dynamic Invoke(object range, object destination) => ((dynamic)range).Copy(destination);
    }

    internal static class RangeSelector
    {
        internal static dynamic Invoke(object range) => ((dynamic)range).Select();
    }

    // The rows' hidden state as 1 (hidden) or 0.
    internal static class HiddenReader
    {
        /// <summary>
        /// Convert.ToBoolean turns a null Hidden value into false, so that case reads as 0. The
        /// result is a boxed int, not a bool.
        /// </summary>
        internal static object Invoke(object rows) => System.Convert.ToBoolean(((dynamic)rows).Hidden) ? 1 : 0;
    }

    internal static class HiddenSetter
    {
        internal static void Invoke(object rows, bool hidden) => ((dynamic)rows).Hidden = hidden;
    }

    internal static class SpecialCellsFinder
    {
        /// <summary>
        /// When no cell matches the requested type, Excel raises an error, and it surfaces here as
        /// an exception rather than as an empty range.
        /// </summary>
        internal static dynamic Invoke(object range, XlCellType type, object value) => ((dynamic)range).SpecialCells(type, value);
    }

    internal static class ContentsClearer
    {
        internal static dynamic Invoke(object range) => ((dynamic)range).ClearContents();
    }

    internal static class BorderGetter
    {
        internal static dynamic GetBorder(object borders, XlBordersIndex index) => ((dynamic)borders)[index];
    }

    internal static class WorkbookFullNameReader
    {
        internal static string Invoke(object workbook) => ((dynamic)workbook).FullName;
    }

    // The user's temporary folder, without a trailing separator.
    internal static class TempFolder
    {
        /// <summary>
        /// GetTempPath ends with a separator, and TrimEnd removes every trailing \ or /. For
        /// example, "C:\Temp\" becomes "C:\Temp", so callers add their own separator when they
        /// build a path.
        /// </summary>
        internal static string Invoke() => System.IO.Path.GetTempPath().TrimEnd('\\', '/');
    }

    // Enables the ribbon control passed in (late-bound, as the controls differ in type).
    internal static class EnabledSetter
    {
        /// <summary>
        /// A control without an Enabled member throws at run time; it is not silently skipped.
        /// </summary>
        internal static void Invoke(object control, bool enabled) => ((dynamic)control).Enabled = enabled;
    }
}
