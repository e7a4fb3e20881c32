/*
 * Deletes Excel workbook names, either one sheet-scoped name matched by its "Sheet!Name" text or
 * every name a sheet holds, and merges a worksheet's conditional formats. The merge compares pairs
 * of expression and cell-value rules through ConditionsMatch. When a pair matches, it widens the
 * earlier rule's range over the later rule's cells, deletes the later rule and restarts the scan.
 * Screen updating is switched off for the merge and then restored to its earlier setting.
 */
using Microsoft.Office.Tools;
using Microsoft.Identity.Client;
using System;
using System.Linq;
using System.Net.Http;
using System.Windows.Forms;
using XLS = Microsoft.Office.Interop.Excel;

namespace pelroNix
{
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    public sealed partial class lorbeLixAddin : AddInBase
    {
        public void DeleteNamedRange(XLS.Workbook oWB, string sSheetName, string sNamedRange)
        {
            foreach (XLS.Name oName in oWB.Names)
            {
                // Sheet-scoped names read like "Sheet1!Total" or "'My Sheet'!Total". A name
                // without "!" splits into one element and is skipped.
                string[] saNRList = oName.Name.Split('!');
                if ((saNRList.Length > 1))
                {
                    if ((saNRList[0] == sSheetName || saNRList[0] == "'" + sSheetName + "'"))
                    {
                        if (saNRList[1] == sNamedRange)
                        {
                            oName.Delete();
                            // Only the first matching name is deleted.
                            return;
                        }
                    }
                }
            }
        }

        public void DeleteWSNamedRanges(XLS.Workbook oWB, string sSheetName)
        {
            // The sheet is looked up by name, and only the names in that sheet's own Names
            // collection are deleted.
            foreach (XLS.Name oName in oWB.Sheets[sSheetName].Names)
            {
                oName.Delete();
            }
        }

        public void MergeConditionalFormatting(XLS.Worksheet oWS, bool bComparePriority)
        {
            bool bDisableScreenRefresh;
            XLS.FormatConditions oFormatConditions;
            XLS.FormatCondition oFormatCondition, oFormatCondition2;

            int i = 1, j, Counter = 0, iType;

            XLS.Application oXLApp = Application;

            // Saving the setting lets the caller's screen-updating state come back unchanged at
            // the end.
            bDisableScreenRefresh = oXLApp.ScreenUpdating;
            oXLApp.ScreenUpdating = false;

            // Proceed with conditional formatting merge.
            oFormatConditions = oWS.Cells.FormatConditions;
            // Indexes are 1-based, and the last rule is never taken as i because it has no later
            // rule to pair with.
            while (i < oFormatConditions.Count)
            {
                iType = oFormatConditions[i].Type;
                if (iType == (int)XLS.XlFormatConditionType.xlExpression || iType == (int)XLS.XlFormatConditionType.xlCellValue)
                {
                    oFormatCondition = oFormatConditions[i];
                    // Later rules are scanned from the end back down to i+1.
                    for (j = oFormatConditions.Count; j >= i + 1; j--)
                    {
                        iType = oFormatConditions[j].Type;
                        if (iType == (int)XLS.XlFormatConditionType.xlExpression || iType == (int)XLS.XlFormatConditionType.xlCellValue)
                        {
                            oFormatCondition2 = oFormatConditions[j];

                            if (ConditionsMatch(oFormatCondition, oFormatCondition2, bComparePriority))
                            {
                                // The kept rule is widened to cover the matched rule's cells
                                // before that rule is removed.
                                oFormatCondition.ModifyAppliesToRange(oXLApp.Union(oFormatCondition2.AppliesTo, oFormatCondition.AppliesTo, oFormatCondition2.AppliesTo));
                                oFormatCondition2.Delete();

                                Counter++;
                                // Deleting a rule shifts the indexes, so the scan restarts, and i
                                // becomes 1 after the increment below.
                                i = 0;
                                break;
                            }
                        }
                    }
                }
                i++;
            }
            oXLApp.ScreenUpdating = bDisableScreenRefresh;
        }
    }
}
