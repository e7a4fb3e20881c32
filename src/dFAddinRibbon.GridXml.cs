/*
 * Turns a grid-shaped worksheet range into an XML string that describes its column and row headers
 * and the member sets they use. BuildGridXml first has GetGridRangeDefinition fill the per-axis
 * property lists, a shared member cache and the header sizes. It then walks every data column and
 * every data row, resolving each header cell to a dFMemberLite through the cache or through
 * FindMemberLite. Each position becomes a cell element whose tuple joins the member labels with a
 * set index, and positions with the same group number, hierarchies and attribution share one set.
 * WriteViewXml then writes the collected sets, rows before columns, into the same StringBuilder.
 */
using Microsoft.Office.Tools.Ribbon;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

using Microsoft.Identity.Client;

using System.IO.Compression;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

using Excel = Microsoft.Office.Interop.Excel;

namespace pelroNix
{
    public partial class dFAddinRibbon : RibbonBase
    {
#pragma warning disable IDE0022
        /// <summary>
        /// Returns "" when GetGridRangeDefinition fails; otherwise it returns the grid markup
        /// followed by a report element. GetGridRangeDefinition sets the two ref counts, and they
        /// are then used as header sizes, so data starts at relative row fp_intReportHeaderRows and
        /// column fp_intReportHeaderColumns. When fp_oWorksheetRangePage is given, only its cells
        /// are walked. fp_objPropertyName picks the dimension whose member id is added to each set
        /// key.
        /// </summary>
        string BuildGridXml(string fp_dFCodeWorkbook, Excel.Range fp_oWorksheetRange, Excel.Range fp_oWorksheetRangePage, string fp_objPropertyName, ref int fp_intReportHeaderRows, ref int fp_intReportHeaderColumns)
        {
            // Shared by both axes, so set indices run 1, 2, ... over the column sets and then
            // continue through the row sets, and no two sets share an index.
            int intSetIndex = 1;
            int intRowSuppress = 0;
            int intColumnSuppress = 0;
            string strPlaceholderMember;
            string strTuple;
            string strPlaceholderDimension;
            string strPlaceholderHierarchy;
            string strPin;
            string strAttribution;
            string[] strValues;
            // Grouping switches: "[x]" in the flag cell turns grouping off, so every position
            // stays in group 0. "[n]" starts a new group every n positions. Anything else leaves
            // the interval at 0, so only cells reading "[+]" start a group.
            bool blnRowSuppress = true;
            bool blnColumnSuppress = true;

            dFMemberLite objMemberLite;

            OrderedDictionary objRowProperties = new OrderedDictionary(StringComparer.OrdinalIgnoreCase);
            OrderedDictionary objColumnProperties = new OrderedDictionary(StringComparer.OrdinalIgnoreCase);

            // Shared by both axes and keyed by trimmed cell text. Every dimension in the property
            // lists must already have an entry here, because the loops index it directly. Only
            // successful lookups are stored, so text that fails is looked up again in each later
            // cell.
            Dictionary<string, Dictionary<string, dFMemberLite>> objRowMembers = new Dictionary<string, Dictionary<string, dFMemberLite>>(StringComparer.OrdinalIgnoreCase); // dimension => member => details

            // Keyed by the pin built for each position; each set maps every property key to its
            // distinct labels, keeping the first member seen for a label.
            Dictionary<string, Dictionary<string, Dictionary<string, dFMemberLite>>> objRowSets = new Dictionary<string, Dictionary<string, Dictionary<string, dFMemberLite>>>(StringComparer.OrdinalIgnoreCase); // pin => property => label => member

            Dictionary<string, Dictionary<string, Dictionary<string, dFMemberLite>>> objColumnSets = new Dictionary<string, Dictionary<string, Dictionary<string, dFMemberLite>>>(StringComparer.OrdinalIgnoreCase); // pin => property => label => member

            Dictionary<string, Dictionary<string, dFMemberLite>> objSet;

            dFMemberLite[] objRowArray;
            dFMemberLite[] objColumnArray;

            // Maps each pin to its set index as text, added at the moment the pin's set is
            // created.
            Dictionary<string, string> objRowIndexLookup = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase); // pin => index
            Dictionary<string, string> objColumnIndexLookup = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase); // pin => index

            if (!GetGridRangeDefinition(fp_oWorksheetRange, fp_dFCodeWorkbook, objRowProperties, objColumnProperties, objRowMembers, ref fp_intReportHeaderRows, ref fp_intReportHeaderColumns))
            {
                return "";
            }

            // The row-1 cell of the first data column holds the column grouping setting. For
            // example, "[3]" parses to 3, while "[abc]" fails to parse and leaves 0.
            strPlaceholderMember = "" + fp_oWorksheetRange.Cells[1, fp_intReportHeaderColumns].Value2;

            if (strPlaceholderMember.StartsWith("["))
            {
                if (strPlaceholderMember.EndsWith("]"))
                {
                    if (strPlaceholderMember.ToLower().Equals("[x]"))
                    {
                        blnColumnSuppress = false;
                    }
                    else
                    {
                        intColumnSuppress = int.TryParse(strPlaceholderMember.Replace("[", "").Replace("]", ""), out intColumnSuppress) ? intColumnSuppress : 0;
                    }
                }
            }

            // Hold the members resolved for the current position, one slot per property in
            // property order; each position overwrites them and the set-building step reads them
            // back by the same index.
            objRowArray = new dFMemberLite[objRowProperties.Count];
            objColumnArray = new dFMemberLite[objColumnProperties.Count];

            int intMemberId;
            int intGroup = 0;
            int intRowSummaryCount = 0;
            int intColumnSummaryCount = 0;
            int intRowCount, intColumnCount;

            StringBuilder objCellValues = new StringBuilder(4096);

            // With a page range, the walk covers only that range, and the summary counts are its
            // offsets from the first data column or row. Example: a range starting at column 1
            // with 3 header columns and a page starting at column 5 gives 5 - (1 + 3 - 1) = 2, so
            // reading starts at relative column 3 + 2 = 5.
            if (fp_oWorksheetRangePage != null)
            {
                if (fp_oWorksheetRangePage.Column != fp_oWorksheetRange.Column)
                {
                    intColumnSummaryCount = (fp_oWorksheetRangePage.Column - (fp_oWorksheetRange.Column + fp_intReportHeaderColumns - 1));
                }
                if (fp_oWorksheetRangePage.Row != fp_oWorksheetRange.Row)
                {
                    intRowSummaryCount = (fp_oWorksheetRangePage.Row - (fp_oWorksheetRange.Row + fp_intReportHeaderRows - 1));
                }
                // Counts are one less than the span because the loops below run up to the count
                // inclusive.
                intColumnCount = fp_oWorksheetRangePage.Columns.Count - 1;
                intRowCount = fp_oWorksheetRangePage.Rows.Count - 1;
            }
            else
            {
                // Example: a range 10 columns wide with 3 header columns gives 7, so x runs from 0
                // to 7 and reads relative columns 3 to 10.
                intColumnCount = fp_oWorksheetRange.Columns.Count - fp_intReportHeaderColumns;
                intRowCount = fp_oWorksheetRange.Rows.Count - fp_intReportHeaderRows;
            }

            //
            // Columns
            //

            objCellValues.Append("<grid><columns>");

            for (int x = 0; x <= intColumnCount; x++)
            {
                strTuple = "";
                // Relative column inside fp_oWorksheetRange; its row-1 cell is this column's
                // grouping flag.
                intMemberId = x + fp_intReportHeaderColumns + intColumnSummaryCount;

                strPlaceholderMember = "" + fp_oWorksheetRange.Cells[1, intMemberId].Value2;

                if (blnColumnSuppress)
                {
                    // The group number rises before the pin is built, so the flagged column opens
                    // the new group. Example with "[3]": x = 0 and 1 are in group 0, x = 2 to 4 in
                    // group 1, and x = 5 starts group 2.
                    if ((intColumnSuppress == 0 && strPlaceholderMember == "[+]") || (intColumnSuppress != 0 && (x + 1) % intColumnSuppress == 0))
                    {
                        intGroup++;
                    }
                }

                // The pin starts with the group number, gains each member's hierarchy joined by
                // "~", and ends with the attribution; positions with equal pins share one set.
                strPin = intGroup.ToString() + "~";
                strAttribution = "";

                // Rows 2 to fp_intReportHeaderRows - 1 hold the column members, and row y maps to
                // column property y - 2.
                for (int y = 2; y < fp_intReportHeaderRows; y++)
                {
                    strPlaceholderMember = "" + fp_oWorksheetRange.Cells[y, intMemberId].Value2;

                    // A blank or unresolvable header cell clears the tuple and stops the loop, so
                    // the position is written with an empty tuple and joins no set.
                    if (string.IsNullOrWhiteSpace(strPlaceholderMember))
                    {
                        strTuple = "";
                        break;
                    }

                    strPlaceholderMember = strPlaceholderMember.Trim();

                    // Each property value is a string array holding the dimension and, when
                    // present, a hierarchy for FindMemberLite. Values are read by position, so
                    // property order must match header order.
                    strValues = (string[])objColumnProperties[y - 2];

                    strPlaceholderDimension = strValues[0];

                    if (strValues.Count() > 1)
                    {
                        strPlaceholderHierarchy = strValues[1];
                    }
                    else
                    {
                        strPlaceholderHierarchy = "";
                    }

                    // The cache lookup is per dimension and ignores case; a new dFMemberLite
                    // filled by FindMemberLite is cached only when that call returns true.
                    if (!objRowMembers[strPlaceholderDimension].ContainsKey(strPlaceholderMember))
                    {
                        objMemberLite = new dFMemberLite();

                        if (FindMemberLite(strPlaceholderDimension, strPlaceholderHierarchy, strPlaceholderMember, objMemberLite))
                        {
                            objRowMembers[strPlaceholderDimension].Add(strPlaceholderMember, objMemberLite);
                            objColumnArray[y - 2] = objMemberLite;
                        }
                        else
                        {
                            strTuple = "";
                            break;
                        }
                    }
                    else
                    {
                        objMemberLite = objRowMembers[strPlaceholderDimension][strPlaceholderMember];
                        objColumnArray[y - 2] = objMemberLite;
                    }

                    // When this header's dimension is fp_objPropertyName, its member id is
                    // appended to the pin, so positions that differ only in that member land in
                    // different sets; if several headers match, the last one read wins.
                    if (strPlaceholderDimension == fp_objPropertyName)
                    {
                        strAttribution = "~" + objMemberLite.MemberId;
                    }

                    // Separators go before every member but the first. For example, labels A and B
                    // in group 1 with hierarchies H1 and H2 give tuple "A|B" and pin "1~H1~H2".
                    if (y != 2)
                    {
                        strTuple = strTuple + "|";
                        strPin = strPin + "~";
                    }

                    strTuple = strTuple + objMemberLite.Label;
                    strPin = strPin + objMemberLite.Hierarchy;
                }

                if (strTuple != "")
                {
                    strPin = strPin + strAttribution;

                    // A new pin takes the next set index and one empty label dictionary per column
                    // property, keyed by the property keys.
                    if (!objColumnSets.ContainsKey(strPin))
                    {
                        objColumnIndexLookup.Add(strPin, intSetIndex.ToString());
                        objColumnSets.Add(strPin, new Dictionary<string, Dictionary<string, dFMemberLite>>(StringComparer.OrdinalIgnoreCase));
                        intSetIndex++;
                        for (int y = 0; y < objColumnProperties.Count; y++)
                        {
                            strPlaceholderDimension = objColumnProperties.Cast<DictionaryEntry>().ElementAt(y).Key.ToString();
                            objColumnSets[strPin].Add(strPlaceholderDimension, new Dictionary<string, dFMemberLite>(StringComparer.OrdinalIgnoreCase));
                        }
                    }

                    objSet = objColumnSets[strPin];

                    // Adds each resolved member to its property's set under its label; when a
                    // label is already present, the first member is kept.
                    for (int y = 0; y < objColumnProperties.Count; y++)
                    {
                        strPlaceholderDimension = objColumnProperties.Cast<DictionaryEntry>().ElementAt(y).Key.ToString();
                        if (!objSet[strPlaceholderDimension].ContainsKey(objColumnArray[y].Label))
                        {
                            objSet[strPlaceholderDimension].Add(objColumnArray[y].Label, objColumnArray[y]);
                        }
                    }

                    // Column tuples put the set index last, for example "A|B|4"; row tuples put it
                    // first.
                    strTuple = strTuple + "|" + objColumnIndexLookup[strPin];
                }

                // Every position writes one cell element, including those with an empty tuple, so
                // the cell count matches the positions walked; the tuple passes through
                // dFCodeWorkbook.Base36Encode before it is written.
                objCellValues.Append("<cell tuple=\"").Append("" + dFCodeWorkbook.Base36Encode(strTuple) + "").Append("\"/>");
            }

            objCellValues.Append("</columns>");

            //
            // Rows
            //

            int intFlagColumn = fp_intReportHeaderColumns - 1;

            // Groups restart at 0 for rows, but intSetIndex does not, so row set numbers continue
            // after the column sets.
            intGroup = 0;

            // The row grouping flag sits in the first data row, in the column just left of the
            // data; the first row iteration also reads this same cell as its own flag.
            strPlaceholderMember = "" + fp_oWorksheetRange.Cells[fp_intReportHeaderRows, intFlagColumn].Value2;

            if (strPlaceholderMember.StartsWith("["))
            {
                if (strPlaceholderMember.EndsWith("]"))
                {
                    if (strPlaceholderMember.ToLower().Equals("[x]"))
                    {
                        blnRowSuppress = false;
                    }
                    else
                    {
                        intRowSuppress = int.TryParse(strPlaceholderMember.Replace("[", "").Replace("]", ""), out intRowSuppress) ? intRowSuppress : 0;
                    }
                }
            }

            objCellValues.Append("<rows>");

            for (int x = 0; x <= intRowCount; x++)
            {
                strTuple = "";
                intMemberId = x + fp_intReportHeaderRows + intRowSummaryCount;

                strPlaceholderMember = "" + fp_oWorksheetRange.Cells[intMemberId, intFlagColumn].Value2;

                if (blnRowSuppress)
                {
                    if ((intRowSuppress == 0 && strPlaceholderMember == "[+]") || (intRowSuppress != 0 && (x + 1) % intRowSuppress == 0))
                    {
                        intGroup++;
                    }
                }

                strPin = intGroup.ToString() + "~";
                strAttribution = "";

                // Columns 1 to fp_intReportHeaderColumns - 2 hold the row members, and column y
                // maps to row property y - 1; the flag column follows them.
                for (int y = 1; y < fp_intReportHeaderColumns - 1; y++)
                {
                    strPlaceholderMember = "" + fp_oWorksheetRange.Cells[intMemberId, y].Value2;
                    if (string.IsNullOrWhiteSpace(strPlaceholderMember))
                    {
                        strTuple = "";
                        break;
                    }

                    strPlaceholderMember = strPlaceholderMember.Trim();

                    strValues = (string[])objRowProperties[y - 1];

                    strPlaceholderDimension = strValues[0];

                    if (strValues.Count() > 1)
                    {
                        strPlaceholderHierarchy = strValues[1];
                    }
                    else
                    {
                        strPlaceholderHierarchy = "";
                    }

                    if (!objRowMembers[strPlaceholderDimension].ContainsKey(strPlaceholderMember))
                    {
                        objMemberLite = new dFMemberLite();
                        if (FindMemberLite(strPlaceholderDimension, strPlaceholderHierarchy, strPlaceholderMember, objMemberLite))
                        {
                            objRowMembers[strPlaceholderDimension].Add(strPlaceholderMember, objMemberLite);
                            objRowArray[y - 1] = objMemberLite;
                        }
                        else
                        {
                            strTuple = "";
                            break;
                        }
                    }
                    else
                    {
                        objMemberLite = objRowMembers[strPlaceholderDimension][strPlaceholderMember];
                        objRowArray[y - 1] = objMemberLite;
                    }

                    if (strPlaceholderDimension == fp_objPropertyName)
                    {
                        strAttribution = "~" + objMemberLite.MemberId;
                    }

                    if (y != 1)
                    {
                        strTuple = strTuple + "|";
                        strPin = strPin + "~";
                    }

                    strTuple = strTuple + objMemberLite.Label;
                    strPin = strPin + objMemberLite.Hierarchy;
                }

                // Builds sets exactly as for columns, but over the row properties, row sets and
                // row index lookup.
                if (strTuple != "")
                {
                    strPin = strPin + strAttribution;
                    if (!objRowSets.ContainsKey(strPin))
                    {
                        objRowIndexLookup.Add(strPin, intSetIndex.ToString());
                        objRowSets.Add(strPin, new Dictionary<string, Dictionary<string, dFMemberLite>>(StringComparer.OrdinalIgnoreCase));
                        intSetIndex++;
                        for (int y = 0; y < objRowProperties.Count; y++)
                        {
                            strPlaceholderDimension = objRowProperties.Cast<DictionaryEntry>().ElementAt(y).Key.ToString();
                            objRowSets[strPin].Add(strPlaceholderDimension, new Dictionary<string, dFMemberLite>(StringComparer.OrdinalIgnoreCase));
                        }
                    }

                    objSet = objRowSets[strPin];

                    for (int y = 0; y < objRowProperties.Count; y++)
                    {
                        strPlaceholderDimension = objRowProperties.Cast<DictionaryEntry>().ElementAt(y).Key.ToString();
                        if (!objSet[strPlaceholderDimension].ContainsKey(objRowArray[y].Label))
                        {
                            objSet[strPlaceholderDimension].Add(objRowArray[y].Label, objRowArray[y]);
                        }
                    }

                    // Example: set 5 with labels A and B gives "5|A|B".
                    strTuple = objRowIndexLookup[strPin] + "|" + strTuple;
                }

                objCellValues.Append("<cell tuple=\"").Append("" + dFCodeWorkbook.Base36Encode(strTuple) + "").Append("\"/>");
            }

            objCellValues.Append("</rows>");

            //
            // Sets, rows first
            //

            objRowMembers.Clear();

            // Both calls append to the builder after the closing rows tag, each with its own sets,
            // index lookup and property order. The member cache has just been cleared, but its
            // members stay reachable through the sets.
            WriteViewXml("row", objRowSets, objRowIndexLookup, objRowProperties, objCellValues);
            WriteViewXml("column", objColumnSets, objColumnIndexLookup, objColumnProperties, objCellValues);

            objCellValues.Append("</grid>");

            // The report element comes after the closing grid tag, so the returned string holds
            // two top-level elements rather than one root.
            objCellValues.Append("<report type=\"GridRange\"/>");

            return objCellValues.ToString();
#pragma warning restore IDE0022
        }
    }
}
