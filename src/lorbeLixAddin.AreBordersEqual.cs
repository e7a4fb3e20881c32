/*
 * Decides whether two Excel Borders collections are equal by checking eight border positions, one
 * after another, with BordersMatch. Each check uses the pair of border objects that
 * Helpers.BorderGetter.GetBorder returns for the same XlBordersIndex from both collections. The
 * checks are nested, so the first position that does not match ends the comparison with a false
 * result. Only when all eight pass is the result true.
 */
namespace pelroNix {
    [global::System.Security.Permissions.PermissionSet(global::System.Security.Permissions.SecurityAction.Demand, Name="FullTrust")]
    public sealed partial class lorbeLixAddin : global::Microsoft.Office.Tools.AddInBase {
        /// <summary>
        /// The positions are checked in a fixed order: diagonal down, diagonal up, bottom edge,
        /// left edge, right edge, top edge, inside horizontal, inside vertical. For example, if the
        /// bottom edges differ, the left, right, top and inside borders are never fetched.
        /// </summary>
        private bool AreBordersEqual(global::Microsoft.Office.Interop.Excel.Borders first, global::Microsoft.Office.Interop.Excel.Borders second) {
            // Starts false so that any failed check falls through to the return with no further
            // assignment.
            bool equal = false;
            if (BordersMatch(global::Helpers.BorderGetter.GetBorder(first, global::Microsoft.Office.Interop.Excel.XlBordersIndex.xlDiagonalDown), global::Helpers.BorderGetter.GetBorder(second, global::Microsoft.Office.Interop.Excel.XlBordersIndex.xlDiagonalDown))) {
                if (BordersMatch(global::Helpers.BorderGetter.GetBorder(first, global::Microsoft.Office.Interop.Excel.XlBordersIndex.xlDiagonalUp), global::Helpers.BorderGetter.GetBorder(second, global::Microsoft.Office.Interop.Excel.XlBordersIndex.xlDiagonalUp))) {
                    if (BordersMatch(global::Helpers.BorderGetter.GetBorder(first, global::Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom), global::Helpers.BorderGetter.GetBorder(second, global::Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom))) {
                        if (BordersMatch(global::Helpers.BorderGetter.GetBorder(first, global::Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeLeft), global::Helpers.BorderGetter.GetBorder(second, global::Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeLeft))) {
                            if (BordersMatch(global::Helpers.BorderGetter.GetBorder(first, global::Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeRight), global::Helpers.BorderGetter.GetBorder(second, global::Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeRight))) {
                                if (BordersMatch(global::Helpers.BorderGetter.GetBorder(first, global::Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop), global::Helpers.BorderGetter.GetBorder(second, global::Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop))) {
                                    if (BordersMatch(global::Helpers.BorderGetter.GetBorder(first, global::Microsoft.Office.Interop.Excel.XlBordersIndex.xlInsideHorizontal), global::Helpers.BorderGetter.GetBorder(second, global::Microsoft.Office.Interop.Excel.XlBordersIndex.xlInsideHorizontal))) {
                                        if (BordersMatch(global::Helpers.BorderGetter.GetBorder(first, global::Microsoft.Office.Interop.Excel.XlBordersIndex.xlInsideVertical), global::Helpers.BorderGetter.GetBorder(second, global::Microsoft.Office.Interop.Excel.XlBordersIndex.xlInsideVertical))) {
                                            // Reached only after all eight positions have matched.
                                            equal = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return equal;
        }
    }
}
