/*
 * Decides whether two Excel borders count as matching. A border whose LineStyle cannot be read is
 * treated as missing. Two missing borders match, and one missing border never matches. Two
 * readable borders match only when line style, colour and weight all agree.
 */
using System;
using System.Security.Permissions;
using Excel = Microsoft.Office.Interop.Excel;

namespace pelroNix
{

    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public sealed partial class lorbeLixAddin : Microsoft.Office.Tools.AddInBase
    {
        private bool BordersMatch(Excel.Border borderAbove, Excel.Border borderBelow)
        {
            bool result = false;
            bool isErrAbove = false;
            bool isErrBelow = false;

            try
            {
                // Reading the value is the test here: if the call throws, the border is treated as
                // missing.
                if (borderAbove.LineStyle != null)
                {
                    isErrAbove = false;
                }
            }
            catch (Exception enull)
            {
                isErrAbove = true;
            }
            try
            {
                if (borderBelow.LineStyle != null)
                {
                    isErrBelow = false;
                }
            }
            catch (Exception enull)
            {
                isErrBelow = true;
            }

            // Short-circuiting keeps LineStyle from being read again on a border whose read
            // already threw.
            if (isErrAbove || isErrBelow || borderAbove.LineStyle == borderBelow.LineStyle)
            {
                if (isErrAbove && isErrBelow)
                {
                    result = true; // true means all missing borders              
                }
                else if (!isErrAbove && !isErrBelow)
                {
                    // Reached only when both borders are readable and their line styles are equal.
                    if (borderAbove.Color == borderBelow.Color)
                    {
                        if (borderAbove.Weight == borderBelow.Weight)
                        {
                            result = true;
                        }
                    }
                }
            }
            return result;
        }
    }
}
