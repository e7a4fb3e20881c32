/*
 * Adds a report row by cloning the tuple and value XML of a template row for each report column. A
 * new cell id is taken from the report definition's counter and written into the new row. It is
 * then joined with each column number to form the "row:column" keys under which the clones are
 * stored. Members in each cloned tuple are replaced from arrValue, matched by position to
 * Dimensions. A first value of "?" switches to a mode that writes members without a hierarchy
 * prefix and sets the tuple's id and rs attributes.
 */
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.Office.Tools.Ribbon;
using Microsoft.Office.Tools.Excel;

namespace pelroNix
{
    public partial class clsAddinActions
    {
        /// <summary>
        /// arrValue holds one member per entry of Dimensions, in the same order. nCopyRow and
        /// nNewRow are zero-based, while oResultRng is indexed from 1, hence the +1 wherever they
        /// are used.
        /// </summary>
        public void InsertTupleRow(dFReportDefinition oRptDefn, Microsoft.Office.Interop.Excel.Range oResultRng, List<AddSuppressedDimension> Dimensions, int nRowSection, int nCopyRow, int nNewRow, string[] arrValue)
        {
            string sKey;
            int nRow;
            int nColumn;
            int nCellId;
            int i;
            XElement oTuple;
            XElement oValue;

            // With a single dimension, a concrete member is added to that dimension's MemberIds,
            // keyed and valued by itself, unless it is already there; "?" is not added.
            if (Dimensions.Count == 1)
            {
                if (arrValue[0] != "?")
                {
                    if (!(Dimensions[0].MemberIds.ContainsKey(arrValue[0])))
                    {
                        Dimensions[0].MemberIds.Add(arrValue[0], arrValue[0]);
                    }
                }
            }

            // The counter is advanced before use, so the new row gets an id one above the last one
            // issued; for example, 40 becomes 41.
            oRptDefn.CellID += 1;
            nCellId = oRptDefn.CellID;

            oResultRng[nNewRow + 1, 2].value = nCellId.ToString();

            for (i = 0; i < oRptDefn.ColumnCount; i++)
            {
                // Column offset 1 of the template row holds its cell id. If that cell is not numeric,
                // the row part becomes 0, and the key then matches only tuples stored under row 0.
                if (int.TryParse(oResultRng[nCopyRow + 1, 2].value.ToString(), out nRow))
                {
                }
                else
                {
                    nRow = 0;
                }

                // Row 2 of the range holds the column numbers; a blank or non-numeric header gives
                // column 0.
                if (int.TryParse(Convert.ToString(oResultRng[2, i + 1].value), out nColumn))
                {
                }
                else
                {
                    nColumn = 0;
                }

                // Example: template cell id 12 and column header 3 give "12:3"; with new cell id
                // 41 the clone is stored as "41:3".
                sKey = string.Concat(nRow.ToString(), ":", nColumn.ToString());

                // Columns with no template tuple get no tuple or value for the new row.
                if (oRptDefn.Tuples.ContainsKey(sKey))
                {
                    string sNewKey = string.Concat(nCellId.ToString(), ":", nColumn.ToString());

                    oTuple = XElement.Parse(oRptDefn.Tuples[sKey]);

                    if (arrValue[0] == "?")
                    {
                        for (int j = 0; j < Dimensions.Count; j++)
                        {
                            // Members of the time dimension are also written to the tuple's
                            // "_Time_" entry.
                            if (Dimensions[j].Dimension == dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFCV.dFTimeDimension)
                            {
                                oTuple.Value = dFCommonFunctions.UpdateTuple(oTuple.Value, Dimensions[j].Dimension, "", arrValue[j]);
                                oTuple.Value = dFCommonFunctions.UpdateTuple(oTuple.Value, "_Time_", "", arrValue[j]);
                            }
                            else
                            {
                                oTuple.Value = dFCommonFunctions.UpdateTuple(oTuple.Value, Dimensions[j].Dimension, "", arrValue[j]);
                            }
                        }

                        oTuple.SetAttributeValue("id", sNewKey);
                        oTuple.SetAttributeValue("rs", nRowSection.ToString());
                    }
                    else
                    {
                        for (int j = 0; j < Dimensions.Count; j++)
                        {
                            if (Dimensions[j].Dimension == dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFCV.dFTimeDimension)
                            {
                                // DateValue is read from the first dimension-member row whose
                                // MemberId matches; single quotes are doubled so the id stays
                                // valid inside the filter expression.
                                string sTime = dFGlobals.GetApplicationData("DIMENSIONMEMBERS", Dimensions[j].Dimension + "." + Dimensions[j].Hierarchy).Select("[MemberId] = '" + (arrValue[j] ?? string.Empty).Replace("'", "''") + "'")[0]["DateValue"].ToString();

                                // The time dimension receives the date value, while "_Time_" keeps
                                // the member id; both are prefixed with the hierarchy name and a
                                // dot.
                                oTuple.Value = dFCommonFunctions.UpdateTuple(oTuple.Value, Dimensions[j].Dimension, Dimensions[j].Hierarchy + ".", sTime);
                                oTuple.Value = dFCommonFunctions.UpdateTuple(oTuple.Value, "_Time_", Dimensions[j].Hierarchy + ".", arrValue[j]);
                            }
                            else
                            {
                                oTuple.Value = dFCommonFunctions.UpdateTuple(oTuple.Value, Dimensions[j].Dimension, Dimensions[j].Hierarchy + ".", arrValue[j]);
                            }
                        }
                    }

                    oRptDefn.Tuples.Add(sNewKey, oTuple.ToString());

                    // An existing value is copied with its id changed and its amount set to "0";
                    // its other attributes are kept.
                    if (oRptDefn.Values.ContainsKey(sKey))
                    {
                        oValue = XElement.Parse(oRptDefn.Values[sKey]);

                        oValue.SetAttributeValue("id", sNewKey);
                        oValue.SetAttributeValue("val", "0");

                        oRptDefn.Values.Add(sNewKey, oValue.ToString());
                    }
                    else
                    {
                        // With no template value, one is built only in "?" mode. Its sgn comes
                        // from the tuple, which must then carry an integer sgn attribute.
                        if (arrValue[0] == "?")
                        {
                            int intSign;

                            intSign = int.Parse(oTuple.Attribute("sgn").Value);

                            oRptDefn.Values.Add(sNewKey, string.Format("<value id=\"{0}\" sgn=\"{1}\" val=\"{2}\"/>", new object[] { sNewKey, intSign, 0 }));
                        }
                    }
                }
            }
        }
    }
}
