/*
 * Collects Excel defined names whose unqualified part starts with a given prefix, mapping each
 * name to its current value as text. Names on the active sheet are read first. Unless the scope is
 * "WS", the active workbook's names are added next. Keys already present are skipped, so a
 * sheet-level name shadows a workbook name with the same text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;
namespace pelroNix
{
    /// <summary>
    ///   Represents the state of an add-in.
    /// </summary>
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    public sealed partial class lorbeLixAddin : Microsoft.Office.Tools.AddInBase
    {
        
        /// <summary>
        /// Returns an empty map when no workbook is open. sScope "WS" limits the search to the
        /// active sheet and "ALL" takes every workbook name. Any other value keeps only names whose
        /// parent has the active workbook's name.
        /// </summary>
        public Dictionary<string, string> FindAllNamedRangesLike(string sName, string sScope)
        {
            string[] parts;
            Dictionary<string, string> oNamedRanges = new Dictionary<string, string>();
            if ((this.Application.Workbooks.Count == 0))
            {
                return oNamedRanges;
            }
            foreach (Excel.Name n in this.Application.ActiveSheet.Names)
            {
                // Sheet-scoped names read as "Sheet!Name", and only the part after the '!' becomes
                // the key.
                parts = n.Name.Split('!');
                // The name is upper-cased but sName is not, so a prefix containing lowercase
                // letters never matches.
                if (parts[1].ToUpper().StartsWith(sName))
                {
                    try
                    {
                        Excel.Range range = n.RefersToRange;
                        dynamic dValue;
                        // An empty cell gives "" rather than null.
                        if ((range.Value2 == null))
                        {
                            dValue = "";
                        }
                        else
                        {
                            dValue = range.Value.ToString();
                        }
                        oNamedRanges.Add(parts[1], dValue);
                    }
                    catch (Exception ex)
                    {
                        // RefersToRange throws when the name denotes a constant or formula rather
                        // than a range, and evaluating its R1C1 reference then supplies the value.
                        // A duplicate key also lands here, its second Add throws too and is
                        // dropped, so the first entry wins.
                        try
                        {
                            string sValue = this.Application.Evaluate(n.RefersToR1C1).ToString();
                            oNamedRanges.Add(parts[1], sValue);
                        }
                        catch (Exception e1)
                        {
                        }
                    }
                }
            }
            if ((sScope == "WS"))
            {
                return oNamedRanges;
            }
            foreach (Excel.Name n in this.Application.ActiveWorkbook.Names)
            {
                string q;
                parts = n.Name.Split('!');
                // Workbook-scoped names have no '!', so the whole name is the key.
                if ((parts.Length > 1))
                {
                    q = parts[1];
                }
                else
                {
                    q = parts[0];
                }
                if ((q.ToUpper().StartsWith(sName) && ((sScope == "ALL") 
                            || (this.Application.ActiveWorkbook.Name == n.Parent.Name))))
                {
                    // A key added in the sheet pass wins, e.g. "Data!RATE" on the active sheet
                    // shadows a workbook-level "RATE".
                    if ((oNamedRanges.Keys.Contains(q) == false))
                    {
                        try
                        {
                            Excel.Range range = n.RefersToRange;
                            dynamic dValue;
                            if ((range.Value2 == null))
                            {
                                dValue = "";
                            }
                            else
                            {
                                dValue = range.Value.ToString();
                            }
                            oNamedRanges.Add(q, dValue);
                        }
                        catch (Exception ex)
                        {
                            try
                            {
                                string sValue = this.Application.Evaluate(n.RefersToR1C1).ToString();
                                oNamedRanges.Add(q, sValue);
                            }
                            catch (Exception e1)
                            {
                            }
                        }
                    }
                }
            }
            return oNamedRanges;
        }
    }
}
