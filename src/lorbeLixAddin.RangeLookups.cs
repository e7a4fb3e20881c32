/*
 * Reads and searches defined names in the active Excel workbook. GetRangeValue turns a name into
 * text, warning the user if the name is missing and evaluating the name's formula when it is not a
 * cell range. FindAllSheetsWithReports gathers the parents of names with either of two report
 * prefixes, and FindNamedRangeLike returns the first name on a sheet that starts with a given
 * prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;
using Microsoft.Office.Core;
using Office = Microsoft.Office.Core;

namespace pelroNix
{
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    public sealed partial class lorbeLixAddin
    {
        public string GetRangeValue(string sNameRange)
        {
            Excel.Name oRefRange;

            // A null result from Functions.FindName means the name is absent, so the user is
            // warned and an empty string is returned.
            oRefRange = Functions.FindName(this.Application.ActiveWorkbook, sNameRange, "ALL");
            if (oRefRange == null)
            {
                MessageBox.Show("Named Range not found in Workbook!\r\n\r\n" + sNameRange, "zallaNor", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return "";
            }
            Excel.Range resultRange;
            string resultValue = "";
            try
            {
                // RefersToRange throws when the name holds a constant such as =5, which sends
                // control to the Evaluate fallback; that call would return "5".
                resultRange = oRefRange.RefersToRange;
                if (resultRange.Value != null)
                {
                    resultValue = resultRange.Value.ToString();
                }
                else
                {
                    resultValue = "";
                }
            }
            catch (Exception)
            {
                try
                {
                    // If evaluation also fails, the empty default is returned.
                    resultValue = this.Application.Evaluate(oRefRange.RefersTo).ToString();
                }
                catch (Exception)
                {
                }
            }
            return resultValue;
        }

        public HashSet<string> FindAllSheetsWithReports()
        {
            HashSet<string> sheetNames = new HashSet<string>();

                foreach (Excel.Name name in this.Application.ActiveWorkbook.Names)
                {
                    // Parent is the worksheet for a sheet-scoped name and the workbook otherwise,
                    // so a workbook's name can also enter the set.
                    string sheetName = name.Parent.Name;
                    // Sheet-scoped names read as Sheet!Name, so only the part after '!' is
                    // upper-cased and tested, which makes the prefix test ignore case.
                    string[] str = name.Name.Split('!');
                    string nameRange;
                    if (str.Count() > 1)
                    {
                        nameRange = str[1];
                    }
                    else
                    {
                        nameRange = str[0];
                    }
                    if (nameRange.ToUpper().StartsWith("ZALLANOR_R") || nameRange.ToUpper().StartsWith("ZALLANOR_G"))
                    {
                        if (!sheetNames.Contains(sheetName))
                        {
                            try
                            {
                                bool isadded = sheetNames.Add(sheetName);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }

            return sheetNames;
        }

        public Excel.Name FindNamedRangeLike(string sName, Excel.Worksheet oWS)
        {
            Excel.Name outRange = null;
            if (this.Application.ActiveWorkbook.Names.Count == 0)
            {
                return outRange;
            }
            foreach (Microsoft.Office.Interop.Excel.Name name in oWS.Names)
            {
                string[] str = name.Name.Split('!');
                // The prefix test is case-sensitive, and the first match in collection order is
                // returned.
                if (str[1].StartsWith(sName))
                {
                    outRange = name;
                    break;
                }
            }
            return outRange;
        }

    }
}
