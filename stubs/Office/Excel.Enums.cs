// Stand-in for the host (Excel), not the real Microsoft.Office.Interop.Excel API.
// Written from the add-in's call sites: only the enums and members it uses, with the
// numeric values of the real type library (the add-in casts and compares some of them).
namespace Microsoft.Office.Interop.Excel
{
    public enum XlAutoFilterOperator { xlAnd = 1, xlOr = 2 }
    public enum XlBordersIndex { xlDiagonalDown = 5, xlDiagonalUp = 6, xlEdgeLeft = 7, xlEdgeTop = 8, xlEdgeBottom = 9, xlEdgeRight = 10, xlInsideVertical = 11, xlInsideHorizontal = 12 }
    public enum XlBuiltInDialog { xlDialogEditColor = 223 }
    public enum XlCalculation { xlCalculationAutomatic = -4105, xlCalculationManual = -4135 }
    public enum XlCellType { xlCellTypeConstants = 2 }
    public enum XlCutCopyMode { xlCopy = 1, xlCut = 2 }
    public enum XlDirection { xlToLeft = -4159, xlUp = -4162 }
    /// <summary>
    /// XlFileFormat has no members in this stub, while Excel's type library defines one for each
    /// file format a workbook can be saved in.
    /// </summary>
    public enum XlFileFormat { }
    public enum XlFixedFormatType { xlTypePDF = 0 }
    public enum XlFormatConditionType { xlCellValue = 1, xlExpression = 2 }
    public enum XlHAlign { xlHAlignCenter = -4108, xlHAlignCenterAcrossSelection = 7, xlHAlignGeneral = 1, xlHAlignLeft = -4131, xlHAlignRight = -4152 }
    public enum XlInsertShiftDirection { xlShiftDown = -4121, xlShiftToRight = -4161 }
    public enum XlLineStyle { xlContinuous = 1, xlDot = -4118, xlDouble = -4119, xlLineStyleNone = -4142 }
    public enum XlLookAt { xlWhole = 1 }
    public enum XlMousePointer { xlDefault = -4143, xlWait = 2 }
    public enum XlPasteSpecialOperation { xlPasteSpecialOperationNone = -4142 }
    public enum XlPasteType
    {
        xlPasteAll = -4104, xlPasteAllMergingConditionalFormats = 14, xlPasteFormats = -4122, xlPasteFormulas = -4123,
        xlPasteValidation = 6, xlPasteValues = -4163, xlPasteValuesAndNumberFormats = 12
    }
    public enum XlReferenceStyle { xlA1 = 1, xlR1C1 = -4150 }
    public enum XlSearchDirection { xlNext = 1, xlPrevious = 2 }
    public enum XlSearchOrder { xlByRows = 1, xlByColumns = 2 }
    public enum XlSheetVisibility { xlSheetVisible = -1 }
    public enum XlSortDataOption { xlSortNormal = 0 }
    public enum XlSortMethod { xlPinYin = 1 }
    public enum XlSortOrder { xlAscending = 1, xlDescending = 2 }
    public enum XlSortOrientation { xlSortColumns = 1 }
    public enum XlYesNoGuess { xlYes = 1, xlNo = 2 }
}
