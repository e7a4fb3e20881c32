/*
 * Captures and restores a worksheet's AutoFilter criteria, and turns queued cell values into
 * per-model XML data fragments. ReadAutoFilterCriteria takes a snapshot of the active column
 * filters and the filter range address, and ApplyAutoFilterCriteria replays that snapshot onto the
 * same address. WriteDataTuples walks dFGlobals.dFXSends and builds a dimension tuple for each
 * reference from its view merged with the application's default slicer. It drops locked or
 * non-numeric entries and appends <data> elements to a StringBuilder per model in DataRowMap,
 * counting them in DataRowCount. Model write permissions load lazily into both modPermissions and
 * dFGlobals.ModelScenarioDims.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Text;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Tools.Ribbon;
using System.Windows.Forms;

namespace pelroNix
{
    public partial class dFAddinRibbon : RibbonBase
    {
        /// <summary>
        /// Each entry holds the field index within the filter range, Criteria1 as Key, Criteria2 as
        /// Value and the operator as an int. With no AutoFilter, or on any exception, the result is
        /// an empty list; on an exception the address may already be set.
        /// </summary>
        private List<(int Index, string Key, string Value, int Op)> ReadAutoFilterCriteria(Worksheet ws, out string filterAddress)
        {
            var captured = new List<(int Index, string Key, string Value, int Op)>();
            filterAddress = "";

            try
            {
                if (ws.AutoFilter == null)
                    return captured;

                var range = ws.AutoFilter.Range;
                filterAddress = range.get_Address(ReferenceStyle: XlReferenceStyle.xlA1);

                var filters = ws.AutoFilter.Filters;
                captured = new List<(int, string, string, int)>();

                // Excel's Filters collection is 1-based, so i runs from 1 to Count and matches the
                // Field argument that Range.AutoFilter expects when replaying.
                for (int i = 1; i <= filters.Count; i++)
                {
                    var f = filters[i];
                    if (f.On)
                    {
                        string key = f.Criteria1?.ToString();
                        // Operator 0 is treated as a single-criterion filter, so Value is stored
                        // empty and the replay uses the one-criterion form.
                        string value = f.Operator == 0 ? "" : f.Criteria2?.ToString();
                        captured.Add((
                            i,
                            key,
                            value,
                            (int)f.Operator
                        ));
                    }
                }
            }
            catch (Exception)
            {
                // A failure partway discards the entries captured so far, so the caller replays
                // nothing rather than a subset.
                return new List<(int, string, string, int)>();
            }

            return captured;
        }

        /// <summary>
        /// filterAddress must still cover the same columns as when captured, because Index is a
        /// field position inside that range.
        /// </summary>
        private void ApplyAutoFilterCriteria(Worksheet ws, List<(int Index, string Key, string Value, int Op)> filters, string filterAddress)
        {
            if (!ws.AutoFilterMode || filters == null) return;

            try
            {
                foreach (var filter in filters)
                {
                    // Op 0 entries pass only Key with xlAnd; the others pass their stored operator
                    // and Value as the second criterion.
                    if (filter.Op == 0)
                        ws.get_Range(filterAddress).AutoFilter(filter.Index, filter.Key, XlAutoFilterOperator.xlAnd);
                    else
                        ws.get_Range(filterAddress).AutoFilter(filter.Index, filter.Key, (XlAutoFilterOperator)filter.Op, filter.Value);
                }
            }
            catch (Exception)
            {
                // If any filter fails to reapply, ShowAllData clears the filtering, including
                // filters applied before the failure.
                ws.AutoFilter.ShowAllData();
            }
        }

        private void WriteDataTuples(Dictionary<string, dFPermissions> modPermissions, OrderedDictionary DataRowMap, ref int DataRowCount)
        {
            decimal aDecimal;
            string tuple, dsCol1, FORMULATYPE;
            string undefinedMembersExclLocks = "";
            aDecimal = 0;
            bool Locked;
            int Sign = 1;
            clsFunctionReference aFuncRef;
            dFCurrentView Slicer;
            dFMember Member;
            // Case-insensitive cache of each model's dimension names for this call; the first
            // sighting of a model also triggers loading its dimensions and permissions.
            var dimInfos = new Dictionary<string, Dictionary<string, object>>(StringComparer.OrdinalIgnoreCase);
            dFMember mTimeArrTwo = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFCV.Slicer[dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFCV.dFTimeDimension][0];
            // The current view's first time member is looked up by label, and its DateValue serves
            // as the fallback time key; if no row is found the fallback is empty.
            System.Data.DataRow MemberMappedRow = dFGlobals.GetApplicationData("DIMENSIONMEMBERS", mTimeArrTwo.Dimension + "." + mTimeArrTwo.Hierarchy).Rows.Find(mTimeArrTwo.Label);
            string Searchdatevalue = "";
            if (MemberMappedRow != null)
            {
                Searchdatevalue = MemberMappedRow["DateValue"].ToString();
            }

            foreach (var item in dFGlobals.dFXSends)
            {
                for (int i = 0; i < item.Value.Count; i++)
                {
                    aFuncRef = (clsFunctionReference)item.Value[i];
                    // References holding Excel's #NAME? error are skipped entirely and never
                    // counted.
                    if (aFuncRef.StringValue != "#NAME?")
                    {
                        Locked = false;

                        if (!dimInfos.ContainsKey(aFuncRef.Model))
                        {
                            if (dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModelInfo[aFuncRef.Model].dFDimensions == null)
                            {
                                // The dimension table is fetched once and stored on the model
                                // info, so later calls reuse it.
                                dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModelInfo[aFuncRef.Model].dFDimensions = dFGlobals.GetApplicationData("MODELDIMENSIONS", aFuncRef.Model);
                            }
                            dimInfos.Add(aFuncRef.Model, dFCommonFunctions.GetDictionary(dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModelInfo[aFuncRef.Model].dFDimensions, "Dimension", "Dimension"));
                            // Permissions load only when the caller's dictionary lacks the model,
                            // and they are stored both there and in the global ModelScenarioDims.
                            if (!modPermissions.ContainsKey(aFuncRef.Model))
                            {
                                var newPermissions = new dFPermissions();
                                dFWSActions.ForceReloadWritePermissions(aFuncRef.Model, newPermissions);
                                dFGlobals.ModelScenarioDims[aFuncRef.Model] = newPermissions;
                                modPermissions.Add(aFuncRef.Model, newPermissions);
                            }
                        }

                        Slicer = new dFCurrentView(aFuncRef.CV); //simulates ByVal
                        dFCurrentView.LoadDefaultSlicerWhenApplicable(Slicer, dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFCV.Slicer);
                        tuple = "";
                        // Dimensions are visited in dimInfos order, each appending
                        // "Dimension=Hierarchy.MemberId;"; the first locking member stops the
                        // loop.
                        foreach (var dimInfo in dimInfos[aFuncRef.Model])
                        {
                            Member = Slicer.Slicer[dimInfo.Key][0];
                            // Non-leaf members and empty or "0" ids lock the tuple. A valid leaf
                            // measure member with id "1" locks it too. Any other valid measure
                            // member takes the empty branch and is left out of the tuple.
                            if ((Member.isLeafMember == 0) || (Member.Dimension == Slicer.dFMeasureDimension) || ((Member.MemberId == "") || (Member.MemberId == "0")))
                            {
                                if ((Member.isLeafMember != 0) && (Member.MemberId != "") && (Member.MemberId != "0") && ((Member.Dimension != Slicer.dFMeasureDimension) || (Member.MemberId != "1"))) //if not measure then continue as default view can have measure member that isn't a number
                                { }
                                else
                                {
                                    Locked = true;
                                    break;
                                }
                            }
                            else if (Member.Dimension == Slicer.dFTimeDimension)
                            {
                                // Parameters is preferred over the fallback DateValue, and the
                                // member id follows as a "_Time_" entry. For example, Parameters
                                // P, hierarchy H and id 42 give "Time=H.P;_Time_=H.42;".
                                if (Member.Parameters != "")
                                {
                                    tuple = tuple + Member.Dimension + "=" + Member.Hierarchy + "." + Member.Parameters + ";";
                                }
                                else if (Searchdatevalue != "")
                                {
                                    tuple = tuple + Member.Dimension + "=" + Member.Hierarchy + "." + Searchdatevalue + ";"; //if the label isn't the same leaf as view member then use the member
                                }
                                else
                                {
                                    Locked = true;
                                    break;
                                }
                                tuple = tuple + "_Time_=" + Member.Hierarchy + "." + Member.MemberId + ";";
                            }
                            else
                            {
                                tuple = tuple + Member.Dimension + "=" + Member.Hierarchy + "." + Member.MemberId + ";";
                            }
                        }

                        // Sign comes from the account member even for locked entries and later
                        // multiplies numeric values.
                        Sign = Slicer.Slicer[Slicer.dFAccountDimension][0].Sign;

                        if (!Locked)
                        {
                            // A nonzero result from isTupleReadOnly means the tuple is not
                            // writable under the model's permissions.
                            Locked = dFClientFunctions.isTupleReadOnly(tuple, undefinedMembersExclLocks, Sign, 1, modPermissions[aFuncRef.Model].DimWrites, modPermissions[aFuncRef.Model].ValidatedDimWrites, modPermissions[aFuncRef.Model].ScenarioDimLabel, modPermissions[aFuncRef.Model].DataLocks, modPermissions[aFuncRef.Model].LockedScenarios, modPermissions[aFuncRef.Model].ValidatedLockedDimWrites) != 0;
                        }
                        if (!Locked)
                        {   //send even blank to profitability
                            {
                                // A blank value becomes "0", written back onto the reference, so
                                // an empty cell still sends zero.
                                if (string.IsNullOrEmpty(aFuncRef.StringValue)) { aFuncRef.StringValue = "0"; }
                                // Values that don't parse as decimal are silently dropped and not
                                // counted.
                                if (decimal.TryParse(aFuncRef.StringValue, out aDecimal))
                                {
                                    // OrderedDictionary keeps models in first-seen order, with one
                                    // StringBuilder each.
                                    if (!DataRowMap.Contains(aFuncRef.Model))
                                    {
                                        DataRowMap.Add(aFuncRef.Model, new StringBuilder());
                                    }
                                    // The returned hash becomes the tuple attribute; FORMULATYPE
                                    // and dsCol1 are not used afterward.
                                    var thisHash = dFCommonFunctions.SendDataTuple(tuple, Slicer.dFAccountDimension, Slicer.dFTDVDimension, false, out FORMULATYPE, out dsCol1);
                                    var thisRow = ((StringBuilder)DataRowMap[aFuncRef.Model]).Append("<data tuple=").Append("\"").Append(thisHash).Append("\">");
                                    // If the TDV member id isn't "1", the parsed value times Sign
                                    // is written, so "12.50" with Sign -1 becomes "-12.50";
                                    // otherwise the raw string is written unsigned.
                                    if (Slicer.Slicer[Slicer.dFTDVDimension][0].MemberId != "1")
                                    {
                                        thisRow.Append(string.Format("{0}", (aDecimal * Sign).ToString())).Append("</data>");
                                    }
                                    else
                                    {
                                        thisRow.Append(aFuncRef.StringValue).Append("</data>");
                                    }
                                    // Counts every <data> element appended across all models,
                                    // added to the caller's running total.
                                    ++DataRowCount;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
