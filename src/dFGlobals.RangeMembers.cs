/*
 * Fills an ordered member list from the cells of an Excel named range, turning each cell entry
 * into a dimension member keyed by its label. A one-cell range holds a comma-separated list whose
 * first entry is the parent prefix. A larger range takes the parent from its top-left cell and
 * reads members from the other cells, row by row. Each member gets hierarchy columns from the
 * application's dimension info before property tags are stripped, and for a repeated label the
 * first member is kept.
 */
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Specialized;

#nullable disable
namespace pelroNix
{
    public sealed partial class dFGlobals
    {
        /// <summary>
        /// The list is cleared before reading starts, so when this returns false it holds only the
        /// members added before the exception.
        /// </summary>
        public static bool LoadMemberListFromRange(
          dFApplication oApp,
          string sDimension,
          Name oRangeName,
          OrderedDictionary oMemberList)
        {
            string str1 = "";
            Range rangeFromName = oRangeName.RefersToRange;
            oMemberList.Clear();
            try
            {
                // A one-cell range without a comma adds nothing and still returns true.
                if (rangeFromName.Rows.Count == 1 && rangeFromName.Columns.Count == 1)
                {
                    string input = "" + rangeFromName.Cells[1, 1].Value2;
                    if (input.Contains(","))
                    {
                        string str2 = input;
                        char[] chArray = new char[1] { ',' };
                        string[] strArray = str2.Split(chArray);
                        // Only the time dimension gets a bracketed name in front: "A,B" in time
                        // dimension "Period" gives prefix "[Period].A" and member
                        // "[Period].A.[B]"; other dimensions use the first entry as it is.
                        if (oApp.dFCV.dFTimeDimension == sDimension)
                            str1 = "[" + sDimension + "]." + strArray[0];
                        else
                            str1 = strArray[0];
                        // Starts at 1 because entry 0 is the prefix, not a member.
                        for (int index = 1; index < strArray.Length; ++index)
                        {
                            dFMember dfMember = new dFMember();
                            dfMember.Dimension = sDimension;
                            string str3 = strArray[index];
                            string str4 = str3.Trim();
                            // The unique name gives the member its hierarchy and label, e.g. parent
                            // "[Account]" and entry " Rent " give hierarchy Account and label Rent;
                            // an empty entry gives an empty label.
                            dfMember.SetLabelAndHierarchy(str1 + ".[" + str4 + "]");
                            if (!(dfMember.Label == ""))
                            {
                                dfMember.HierarchyColumns = oApp.dFDimensionInfo[dfMember.Dimension].HierarchyColumns[dfMember.Hierarchy];
                                dFMember.cRemovePropertyTags(oApp.Label, dfMember);
                                // The label is checked again after property tags are stripped.
                                if (dfMember.Label != "" && !oMemberList.Contains(dfMember.Label))
                                    oMemberList.Add(dfMember.Label, dfMember);
                            }
                        }
                    }
                }
                else
                {
                    for (int Index1 = 1; Index1 <= rangeFromName.Rows.Count; ++Index1)
                    {
                        int num;
                        // The first row's first cell is the parent, so members there start at
                        // column 2; a 2x3 range yields 2 + 3 = 5 candidates.
                        if (Index1 == 1)
                        {
                            num = 2;
                            // Here the dimension name is bracketed in front for every dimension.
                            str1 = "[" + sDimension + "]." + rangeFromName.Cells[Index1, 1].Value2;
                        }
                        else
                            num = 1;
                        int Index2 = num;
                        while (Index2 <= rangeFromName.Columns.Count)
                        {
                            dFMember dfMember = new dFMember();
                            dfMember.Dimension = sDimension;
                            // Concatenating with "" turns a blank cell's null value into an empty
                            // string.
                            string str = "" + rangeFromName.Cells[Index1, Index2].Value2;
                            dfMember.SetLabelAndHierarchy(str1 + ".[" + str.Trim() + "]");
                            if (!(dfMember.Label == ""))
                            {
                                dfMember.HierarchyColumns = oApp.dFDimensionInfo[dfMember.Dimension].HierarchyColumns[dfMember.Hierarchy];
                                dFMember.cRemovePropertyTags(oApp.Label, dfMember);
                                if (dfMember.Label != "" && !oMemberList.Contains(dfMember.Label))
                                    oMemberList.Add(dfMember.Label, dfMember);
                            }
                            ++Index2;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }
    }
}
