/*
 * Turns a named Excel range into an ordered set of row keys: the first row holds one member key
 * per column, and each later row becomes a "~"-joined tuple string keyed into the caller's list.
 * Each non-blank cell becomes a dFMember whose dimension and hierarchy are matched against
 * oApp.dFDimensionInfo before its tuple syntax is appended. Blank rows, rows flagged by a member
 * id of "-99", and repeated tuples get generated "Blank_" keys from nNextID. A row must be either
 * fully filled or fully empty, or the whole load returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Interop.Excel;
using Excel = Microsoft.Office.Interop.Excel;
using System.Collections.Specialized;
using System.Windows.Forms;

namespace pelroNix
{
    public sealed partial class dFGlobals
    {
        /// <summary>
        /// Create a collection of member data from a range. Check for blanks and duplicates.
        /// </summary>
        /// <param name="oApp">Application the members belong to</param>
        /// <param name="oRangeName">Excel range name</param>
        /// <param name="oMemberList">List containing all zallaNor Members for the report</param>
        /// <param name="nNextID">Next number used for blank entries</param>
        public static bool LoadMemberListFromMultiRangeRow(dFApplication oApp, Name oRangeName, OrderedDictionary oMemberList,
                                                           ref int nNextID)
        {
            bool bSuccess = false;
            string sRow;
            bool bFoundPreviousMember;
            bool bFoundHierarchy;
            string sValue;
            Range oRange;
            string[] sMemberKey;
            dFMember oLocalMember;

            oRange = oRangeName.RefersToRange;

            // One slot more than the column count so headers can be indexed 1-based like Excel
            // cells; slot 0 stays unused.
            sMemberKey = new string[oRange.Cells.Columns.Count + 1];
            for (int nCol = 1; nCol <= oRange.Cells.Columns.Count; nCol++)
            {
                sMemberKey[nCol] = oRange.Cells[1, nCol].Value2;
            }

            // The caller's list is emptied and rebuilt; on a false return it keeps whatever rows
            // were added before the failure.
            oMemberList.Clear();
            try
            {
                // Row 1 is the header row, so data starts at row 2.
                for (int nRow = 2; nRow <= oRange.Cells.Rows.Count; nRow++)
                {
                    sRow = "";
                    bFoundPreviousMember = false;
                    bFoundHierarchy = false;
                    for (int nCol = 1; nCol <= oRange.Cells.Columns.Count; nCol++)
                    {
                        sValue = ("" + oRange.Cells[nRow, nCol].Value2).Trim();
                        // The separator is added before every column after the first non-blank
                        // one, so an all-blank row leaves sRow as "".
                        if (sRow != "")
                        {
                            sRow = sRow + "~";
                        }
                        if (!String.IsNullOrWhiteSpace(sValue))
                        {
                            oLocalMember = new dFMember();
                            string[] keyParam = oLocalMember.SplitUniqueName(sValue);
                            if (keyParam.Length >= 3)
                            {
                                string sKeyDimension = keyParam[0].ToLower();
                                // Header dimension is the text before the first '.', with brackets
                                // removed and lowercased, e.g. "[Product].[Brand]" gives
                                // "product".
                                string sMemberKeyDimension = sMemberKey[nCol].Split('.')[0].Replace("[", "").Replace("]", "").ToLower();
                                // The cell is taken as a full unique name only if it names this
                                // column's dimension and a hierarchy that dimension has; otherwise
                                // it is treated as a bare label under the column header.
                                if (sKeyDimension == sMemberKeyDimension && oApp.dFDimensionInfo[keyParam[0]].HierarchyColumns.ContainsKey(keyParam[1]))
                                {
                                    oLocalMember.SetLabelAndHierarchy(sValue);
                                }
                                else
                                {
                                    oLocalMember.SetLabelAndHierarchy(sMemberKey[nCol] + ".[" + sValue + "]");
                                }
                            }
                            else
                            {
                                oLocalMember.SetLabelAndHierarchy(sMemberKey[nCol] + ".[" + sValue + "]");
                            }

                            // Now check that there is a dimension and a hierachy - if not then we will try to put it in.
                            if (oApp.dFDimensionInfo.ContainsKey(oLocalMember.Dimension))
                            {
                                oLocalMember.Dimension = oApp.dFDimensionInfo[oLocalMember.Dimension].Label;
                                // A hierarchy the dimension does not have is replaced by its default one.
                                oLocalMember.Hierarchy = oApp.dFDimensionInfo[oLocalMember.Dimension].HierarchyColumns.ContainsKey(oLocalMember.Hierarchy) ? oLocalMember.Hierarchy : oApp.dFDimensionInfo[oLocalMember.Dimension].DefaultHierarchy;
                            }
                            oLocalMember.HierarchyColumns = oApp.dFDimensionInfo[oLocalMember.Dimension].HierarchyColumns[oLocalMember.Hierarchy];

                            GetMemberHierarchyAttributes(oApp.Label, oLocalMember);

                            // A member id of "-99" after the attribute lookup makes the whole row
                            // get a plain "Blank_" key.
                            if (oLocalMember.MemberId == "-99")
                                bFoundHierarchy = true;

                            // bFoundPreviousMember is set by a blank cell, so a value after a
                            // blank fails the load.
                            if (nCol > 1 && bFoundPreviousMember)
                                return false;
                            sRow = sRow + oLocalMember.GetMemberTupleSyntax(false, true);
                            bSuccess = true;
                        }
                        else
                        {
                            // A blank after a filled column fails the load; a blank in column 1
                            // only marks the row as empty so far.
                            if (nCol > 1 && !bFoundPreviousMember)
                                return false;
                            bFoundPreviousMember = true;
                        }
                    }
                    if (sRow == "" | bFoundHierarchy | oMemberList.Contains(sRow))
                    {
                        if (sRow == "" | bFoundHierarchy)
                        {
                            // Post-increment: with nNextID at 5 the key is "Blank_5" and nNextID
                            // becomes 6.
                            sRow = String.Concat("Blank_", nNextID++.ToString());

                        }
                        else
                        {
                            // A repeated tuple keeps its row but gets a unique key built from the
                            // counter and the ToString() of the entry already stored under that
                            // tuple.
                            sRow = String.Concat("Blank_", nNextID++.ToString(), "_", oMemberList[sRow].ToString(),
                                "_R");
                        }
                    }
                    // The stored value is a placeholder member whose Label equals its key; the
                    // tuple text lives only in the key.
                    oLocalMember = new dFMember();
                    oLocalMember.Dimension = "";
                    oLocalMember.Label = sRow;
                    oMemberList.Add(sRow, oLocalMember);
                }
            }
            catch (Exception)
            {
                return false;
            }
            // Stays false if no cell in any data row held a value, even though blank entries were
            // added.
            return bSuccess;
        }
    }
}
