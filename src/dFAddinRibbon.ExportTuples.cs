/*
 * Compares each id-tagged cell of the active sheet's report range with the tuple and value XML
 * stored in the report definition, and appends the cells whose text changed to caller-supplied
 * buffers. Zero-sign cells go to a deletion buffer and all others to a write buffer, and the
 * matching ref counter goes up with each entry. The range must still have the row and column
 * counts recorded in the definition, otherwise the method returns 2 before reading any cell. A
 * locked intersection stops the scan with 1, keeping whatever was already appended. A full pass
 * returns 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Resources;
using Microsoft.Office.Tools.Ribbon;
using Office = Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using Excel = Microsoft.Office.Interop.Excel;
using System.Windows.Forms;
using System.Net.Http;
using System.IO.Compression;
using System.Reflection;
using Microsoft.Identity.Client;
using System.Net.Http.Headers;

namespace pelroNix
{
    public partial class dFAddinRibbon
    {
        /// <summary>
        /// The buffers and counters are added to, never reset, so the caller's starting counts
        /// carry through, and on a return of 1 they hold a partial result.
        /// </summary>
        private int ExportReportTuples(
            dFReportDefinition lDFRD,
            dFPermissions lDFP,
            StringBuilder lValidDataIntersections,
            StringBuilder lForDeletion,
            ref int lCountOfWrites,
            ref int lCountOfDeletions
            )
        {
            // Set only by the TryParse of a nonzero-sign cell, and read only in that same branch
            // when the sign is applied.
            decimal lValue;

            lValue = 0;

            Excel.Worksheet lDFRWS = (Excel.Worksheet)Helpers.AddinHost.Addin.Application.ActiveSheet;
            Excel.Range lDFRDNR = lDFRWS.get_Range(lDFRD.RangeName);

            int lDFRDNumRows = lDFRDNR.Rows.Count;
            int lDFRDNumCols = lDFRDNR.Columns.Count;

            string[] lDFRDDimExtents;

            // RangeRSCS has the form "rows:cols". For example, "20:8" accepts a 20-row, 8-column
            // range, and 21 rows returns 2.
            lDFRDDimExtents = lDFRD.RangeRSCS.Split(':');

            if (lDFRDNumRows != Convert.ToInt32(lDFRDDimExtents[0]) || lDFRDNumCols != Convert.ToInt32(lDFRDDimExtents[1])) { return 2; }

            // The A1 address comes back as "first:last" for a multi-cell range; only the part
            // before the colon is used.
            string lRangeName = lDFRWS.get_Range(lDFRD.RangeName, Type.Missing).get_Address(Type.Missing, Type.Missing, Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing);
            string[] lDFRDAddressAndSheet = lRangeName.Split(':');

            // The range is narrowed to its top-left cell, so every Cells[r, c] below is an offset
            // from that corner: Cells[1, 1] is the corner itself.
            lDFRDNR = lDFRWS.get_Range(lDFRDAddressAndSheet[0], Type.Missing);

            string leTDVDimension = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFCV.dFTDVDimension;
            string leAccountDimension = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFCV.dFAccountDimension;

            // Maps account MemberId to Sign; used on the write path to replace the sign taken from
            // the stored value XML.
            Dictionary<string, object> dFMemberlist =
                BuildMemberDictionary(dFGlobals.GetApplicationData("DIMENSIONMEMBERS", leAccountDimension), "MemberId", "Sign");

            // Row offset 1 holds the column cell ids and column offset 1 the row cell ids. Both loops
            // stop one short of the count, so the last row and last column are never read.
            for (int rowNumber = 2; rowNumber < lDFRDNumRows; rowNumber++)
            {
                int VMemInt = 0;
                // A blank, non-numeric, zero or negative row id skips the whole row without
                // reading its cells.
                if (Int32.TryParse(Convert.ToString(((Excel.Range)lDFRDNR.Cells[rowNumber + 1, 2]).Value2), out VMemInt) && VMemInt > 0)
                {
                    for (int colNumber = 2; colNumber < lDFRDNumCols; colNumber++)
                    {
                        int DMemInt = 0;
                        // Column ids get the same test, so only cells with a positive row id and a
                        // positive column id are looked up.
                        if (Int32.TryParse(Convert.ToString(((Excel.Range)lDFRDNR.Cells[2, colNumber + 1]).Value2), out DMemInt) && DMemInt > 0)
                        {
                            // The key is "rowId:colId", e.g. row 7 and column 3 give "7:3". A key
                            // missing from Tuples skips the cell.
                            string ltupleKey = VMemInt + ":" + DMemInt;

                            XElement xelement = lDFRD.Tuples.ContainsKey(ltupleKey) ? XElement.Parse(lDFRD.Tuples[ltupleKey]) : null;
                            // A tuple whose text contains "=?;" is passed over.
                            if (xelement != null && !xelement.Value.Contains("=?;"))
                            {
                                // Both a tuple entry and a value entry must exist for the key; a
                                // cell with only one of them is ignored.
                                if (lDFRD.Values.ContainsKey(ltupleKey) == true)
                                {
                                    string sDIMENSIONELEMENTNAME;
                                    string sDIMENSIONELEMENTSIGN;
                                    string ltstuple;
                                    string lreplacedValueKeepDformat;
                                    int sign;
                                    if (lDFRD.Tuples.ContainsKey(ltupleKey) == true)
                                    {
                                        xelement = XElement.Parse(lDFRD.Tuples[ltupleKey]);
                                        XElement xelementv = XElement.Parse(lDFRD.Values[ltupleKey]);
                                        // The stored sgn attribute picks the path: 0 sends the
                                        // cell to the deletion buffer, and any other value sends
                                        // it to the write buffer and later scales it.
                                        sign = Convert.ToInt32(xelementv.Attribute("sgn").Value);
                                        Excel.Range lDFRCell = (Excel.Range)lDFRDNR.Cells[rowNumber + 1, colNumber + 1];
                                        // The trimmed Value2 text is what gets compared with the
                                        // stored val and, on the deletion path, sent as-is.
                                        lreplacedValueKeepDformat = (lDFRCell.Value2 == null) ? "" : Convert.ToString(lDFRCell.Value2).Trim();

                                        if (sign == 0)
                                        {
                                            // Error values of formula cells are not deleted
                                            if (lDFRCell.HasFormula && ((string)lDFRCell.Text).StartsWith("#") && lreplacedValueKeepDformat.StartsWith("-"))
                                            {
                                                continue;
                                            }
                                        }
                                        else
                                        {
                                            if (string.IsNullOrEmpty(lreplacedValueKeepDformat))
                                            {
                                                // A cleared cell counts as "0". Because val is
                                                // compared by exact string, a stored "0" then
                                                // matches and nothing is sent, while a stored "0.00"
                                                // does not match.
                                                lreplacedValueKeepDformat = "0";
                                            }

                                            // Text that does not parse as a decimal under the
                                            // current culture, or a formula showing an error,
                                            // skips the cell silently.
                                            if (!decimal.TryParse(lreplacedValueKeepDformat, out lValue) || (lDFRCell.HasFormula && ((string)lDFRCell.Text).StartsWith("#")))
                                            {
                                                continue;
                                            }
                                        }

                                        // Only changed values are exported
                                        if (xelementv.Attribute("val").Value != lreplacedValueKeepDformat)
                                        {
                                            //get the type of tuple
                                            if (xelement.Attribute("stuple") != null)
                                            {
                                                if (xelement.Attribute("stuple").Value != "")
                                                {
                                                    // A non-empty stuple attribute overrides members of
                                                    // the tuple before the lock check.
                                                    ltstuple = dFClientFunctions.OverrideTuple(xelement.Value, xelement.Attribute("stuple").Value);
                                                }
                                                else
                                                {
                                                    ltstuple = xelement.Value;
                                                }
                                            }
                                            else
                                            {
                                                ltstuple = xelement.Value;
                                            }


                                            // One locked location ends the whole export with 1.
                                            // Entries already appended to either buffer stay
                                            // there, so the caller has to decide whether to
                                            // discard them.
                                            if (dFClientFunctions.isTupleReadOnly(ltstuple, "", sign, 1, lDFP.DimWrites, lDFP.ValidatedDimWrites, lDFP.ScenarioDimLabel, lDFP.DataLocks, lDFP.LockedScenarios, lDFP.ValidatedLockedDimWrites) == 1)
                                            {
                                                //Check if specific location is locked
                                                return 1;
                                            }

                                            if (sign == 0)
                                            {
                                                // On the deletion path, an empty return from
                                                // SendDataTuple drops the cell without counting it.
                                                ltstuple = dFCommonFunctions.SendDataTuple(ltstuple, leAccountDimension, leTDVDimension, true, out sDIMENSIONELEMENTNAME, out sDIMENSIONELEMENTSIGN);

                                                if (ltstuple != "")
                                                {
                                                    lCountOfDeletions += 1;

                                                    lForDeletion.Append("<data tuple=\"" + ltstuple + "\">" + lreplacedValueKeepDformat + "</data>");

                                                }
                                            }
                                            else
                                            {
                                                // The out name from this call is the key into the
                                                // member list below. If it is absent, sign keeps the
                                                // value read from sgn.
                                                ltstuple = dFCommonFunctions.SendDataTuple(ltstuple, leAccountDimension, leTDVDimension, false, out sDIMENSIONELEMENTNAME, out sDIMENSIONELEMENTSIGN);

                                                if (ltstuple != "")
                                                {
                                                    if (dFMemberlist.ContainsKey(sDIMENSIONELEMENTNAME))
                                                    {
                                                        sign = Convert.ToInt32(dFMemberlist[sDIMENSIONELEMENTNAME]);
                                                    }

                                                    lCountOfWrites += 1;

                                                    // Only when the returned element sign is not "1" is
                                                    // the parsed number scaled. For example, a cell of
                                                    // 250 with member sign -1 is sent as "-250", while
                                                    // an element sign of "1" sends the cell text
                                                    // unchanged.
                                                    if (sDIMENSIONELEMENTSIGN != "1")
                                                    {
                                                        lreplacedValueKeepDformat = string.Format("{0}", lValue * sign);
                                                    }

                                                    lValidDataIntersections.Append("<data tuple=\"" + ltstuple + "\">" + lreplacedValueKeepDformat + "</data>");
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Reached only when no cell hit a lock, including when the range has no valid ids at
            // all.
            return 0;
        }
    }
}
