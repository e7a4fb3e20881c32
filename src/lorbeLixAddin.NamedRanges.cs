/*
 * Looks up an Excel defined name by its bare name, ignoring case and any sheet prefix before '!'.
 * Each lookup checks a sheet's own names first, then the workbook's Names collection, and returns
 * the first match or null. The string-scope overload uses the active sheet and workbook, and its
 * scope can end the search early or filter the workbook pass. NamedRangeExists is a null test over
 * the widest scope.
 */
using System;
using Excel = Microsoft.Office.Interop.Excel;

namespace pelroNix
{
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    public sealed partial class lorbeLixAddin : Microsoft.Office.Tools.AddInBase
    {
        public Excel.Name FindNamedRange(string sName, string sScope)
        {
            Excel.Name oFound = default;
            // With no workbook open there is no active sheet to read, so null is returned first.
            if (Application.Workbooks.Count == 0)
            {
                return oFound;
            }

            foreach (dynamic oName in Application.ActiveSheet.Names)
            {
                Excel.Name r = (Excel.Name)oName;
                // Sheet-level names carry a prefix: "Sheet1!Rate" splits to {"Sheet1","Rate"}, and
                // "Rate" is compared ignoring case.
                string[] sNamePart = r.Name.Split('!');
                if (string.Compare(sNamePart[1], sName, true) == 0)
                {
                    oFound = r;
                    return oFound;
                }
            }

            // Scope "WS" limits the search to the active sheet.
            if (sScope == "WS")
            {
                return oFound;
            }

            foreach (Excel.Name r in Application.ActiveWorkbook.Names)
            {
                string r1 = r.Name;
                string[] sNamePart = r1.Split('!');
                string sWBScopedName;
                // "Rate" without '!' splits to one element, so the whole text is used.
                if (sNamePart.Length > 1)
                {
                    sWBScopedName = sNamePart[1];
                }
                else
                {
                    sWBScopedName = sNamePart[0];
                }

                // Unless scope is "ALL", a match also needs the name's Parent to have the active
                // workbook's name; a null scope gets this filter.
                if (string.Compare(sWBScopedName, sName, true) == 0 && ((sScope ?? "") == "ALL" || Application.ActiveWorkbook.Name == r.Parent.Name))
                {
                    oFound = r;
                    break;
                }
            }

            return oFound;
        }

        public Excel.Name FindNamedRange(Excel.Workbook oWB, string sSheetName, string sName)
        {
            Excel.Name oFound = default;
            foreach (dynamic oName in oWB.Sheets[sSheetName].Names)
            {
                Excel.Name r1 = (Excel.Name)oName;
                string[] sNamePart = r1.Name.Split('!');
                if (string.Compare(sNamePart[1], sName, true) == 0)
                {
                    oFound = r1;
                    return oFound;
                }
            }

            // Unlike the other overload, this pass has no scope filter.
            foreach (Excel.Name r1 in oWB.Names)
            {
                string[] sNamePart = r1.Name.Split('!');
                string sWBScopedName;
                if (sNamePart.Length > 1)
                {
                    sWBScopedName = sNamePart[1];
                }
                else
                {
                    sWBScopedName = sNamePart[0];
                }

                if (string.Compare(sWBScopedName, sName, true) == 0)
                {
                    oFound = r1;
                    break;
                }
            }

            return oFound;
        }

        public bool NamedRangeExists(string sName)
        {
            bool functionReturnValue = false;

            // Scope "ALL" searches the sheet and every workbook name.
            if (FindNamedRange(sName, "ALL") == null)
            {
                functionReturnValue = false;
            }
            else
            {
                functionReturnValue = true;
            }

            return functionReturnValue;
        }
    }
}
