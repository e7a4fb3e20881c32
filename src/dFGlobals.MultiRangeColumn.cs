/*
 * Builds a member list from a named Excel range whose first column holds one dimension identifier
 * per row and whose later columns each describe one member. Each filled cell in a column is
 * resolved into a member through the application's dimension info, and the members' tuple syntax
 * strings are joined with "~" to form that column's key. Blank columns, columns with a "-99"
 * member and duplicate keys get generated "Blank_" keys numbered from nNextID. Each column must be
 * either fully filled or fully blank.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;

#pragma warning disable 1591

namespace pelroNix
{
    public sealed partial class dFGlobals
    {
        /// <summary>
        /// Loads a MemberList (OrderedDictionary) from a header multi rows range.
        /// </summary>
        public static bool LoadMemberListFromMultiRangeColumn(dFApplication oApp, Excel.Name oRangeName, System.Collections.Specialized.OrderedDictionary oMemberList, ref int nNextID)
        {
            bool returnValue ;
            int iRow;
            dFMember tempMember;
            string tempExpression = "";
            bool copyRow;
            bool forceBlank;

            returnValue = true;
            Excel.Range columnRange = oRangeName.RefersToRange;

            // Fill the tempArrayIds with the cell expressions
            string[] tempArrayIds = new string[columnRange.Rows.Count + 1];

            // Slot 0 stays unused, so the array index matches Excel's 1-based row numbers.
            for (int indexRow = 1; indexRow <= columnRange.Rows.Count; indexRow++)
            {
                tempArrayIds[indexRow] = columnRange.Cells[indexRow, 1].Value2;
            }

            // The list is cleared before the try, so a false result can leave entries from columns
            // handled before the failure.
            oMemberList.Clear();

            // Add the members in the range to oMemberList (by row)
            try
            {
                // Despite its name, iRow walks columns starting from the second one, while
                // indexColumn below walks rows.
                for (iRow = 2; iRow <= columnRange.Columns.Count; iRow++)
                {
                    string name = "";
                    copyRow = false;
                    forceBlank = false;

                    for (int indexColumn = 1; indexColumn <= columnRange.Rows.Count; indexColumn++)
                    {
                        tempExpression = ("" + columnRange.Cells[indexColumn, iRow].Value2).Trim();

                        if (name != "")
                            name = name + "~";

                        if (tempExpression != "")
                        {
                            tempMember = new dFMember();
                            // Prefixing the row's identifier gives a label such as Time.[2020] for
                            // identifier Time and cell text 2020.
                            tempMember.SetLabelAndHierarchy(tempArrayIds[indexColumn] + ".[" + tempExpression + "]");

                            if (oApp.dFDimensionInfo.ContainsKey(tempMember.Dimension))
                            {
                                tempMember.Dimension = oApp.dFDimensionInfo[tempMember.Dimension].Label;
                                // Picks the first hierarchy key that contains the parsed hierarchy
                                // text; if none matches, First throws and the catch returns false.
                                tempMember.Hierarchy = oApp.dFDimensionInfo[tempMember.Dimension].HierarchyColumns.First(t => t.Key.IndexOf(tempMember.Hierarchy) > -1)
                                    .Key;
                            }
                            tempMember.HierarchyColumns = oApp.dFDimensionInfo[tempMember.Dimension].HierarchyColumns[tempMember.Hierarchy];
                            GetMemberHierarchyAttributes(oApp.Label, tempMember);

                            if (tempMember.MemberId == "-99")
                                forceBlank = true;

                            // copyRow is set only when the first row was blank, so a filled cell
                            // below it makes the column mixed and the load fails.
                            if (indexColumn > 1 & copyRow)
                            {
                                returnValue = false;
                                return returnValue;
                            }
                            else
                            {
                                name = name + tempMember.GetMemberTupleSyntax(false, true);
                                // Any filled cell clears returnValue, which the final return
                                // inverts into success.
                                returnValue = false;
                            }
                        }
                        else if (indexColumn > 1 && !copyRow)
                        {
                            // A blank cell under a filled first row also makes the column mixed.
                            returnValue = false;
                            return returnValue;
                        }
                        else
                            copyRow = true;
                    }

                    if (name == "" || forceBlank || oMemberList.Contains(name))
                    {
                        // nNextID is post-incremented: with nNextID 5 the key is Blank_5 and
                        // nNextID becomes 6; a duplicate key becomes Blank_5_ followed by the
                        // existing entry's text and _C.
                        if (name == "" || forceBlank)
                            name = "Blank_" + (nNextID++);
                        else
                            name = "Blank_" + nNextID++ + "_" + oMemberList[name].ToString() + "_C";
                    }

                    // The stored member carries only the key as its label, with an empty
                    // dimension.
                    tempMember = new dFMember();
                    tempMember.Dimension = "";
                    tempMember.Label = name;
                    oMemberList.Add(name, tempMember);
                }


                // Returns true only if some cell was filled; a range whose later columns are all
                // blank, or that has none, returns false.
                return !returnValue;
            }
            catch (Exception)
            {
                returnValue = false;
                return returnValue;
            }
        }
    }
}
