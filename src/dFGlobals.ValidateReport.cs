/*
 * Checks a report definition against the model it will query and returns false with a message at
 * the first problem, or true when every check passes. It picks the model, falling back to the
 * application's selected cube. It then loads that model's dimension names into a case-insensitive
 * dictionary and walks each Options Slicer entry, checking its dimension, member, hierarchy and
 * time member. Row sections and then column sections go to ValidateReportSection, which shares the
 * dimension dictionary, the time calendar and a running output limit passed by ref. The definition
 * is also changed along the way: Warnings is reset, ReportModel is normalised and slicer hierarchy
 * fields are filled in.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Identity.Client;

namespace pelroNix
{
    public sealed partial class dFGlobals
    {

        public static bool ValidateReport(dFApplication oApp, dFReportDefinition oReportDesign, bool bAllowWarnings, out string sMessage)
        {
            sMessage = "";

            // This overall function attempts to identify any missing object on a report; it does not attempt to verify correct syntax (though it may indirectly catch syntax errors).

            // Steps:
            // 1. Get the ReportModel from the Current View. If it's "<Current Model>" we use the CV model. Else (i.e. for a specific model) we use that.
            // 2. Get all the MODELDIMENSIONS for that model, populate a Dictionary<string, string>.
            // 3. For Options Slicers (if not required for data query): Check that all dimensions exist.
            // 4. If any Slicer uses a TimeID, it must exist in this Model too.
            try
            {
                // Reset first so a count from an earlier validation does not carry over into this
                // one.
                oReportDesign.Warnings = 0;

                string sModel;

                // An empty ReportModel is written back as "<Current Model>", so the saved
                // definition is normalised; the model actually checked is then the application's
                // SelectedCube.
                if (oReportDesign.ReportModel == "<Current Model>" || oReportDesign.ReportModel == "")
                {
                    oReportDesign.ReportModel = "<Current Model>";
                    sModel = oApp.SelectedCube;
                }
                else
                {
                    sModel = oReportDesign.ReportModel;
                }

                // An unknown model fails here, before any model data is fetched.
                if (!oApp.dFModelInfo.ContainsKey(sModel))
                {
                    sMessage = "Model '" + sModel + "' does not exist in Application '" + oApp.Label + "'!";
                    return false;
                }

                DataTable oModelDimensions = GetApplicationData("MODELDIMENSIONS", sModel);
                Dictionary<string, string> dModelDimensions = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

                // ElementAt(0) throws if the model has no time hierarchy; the catch below turns
                // that into a "Report Validation Error" message.
                dFTime dFT = oApp.CalendarInfo.TimeCalendars[oApp.dFModelInfo[sModel].TimeHierarchies.Values.ElementAt(0)];  //Taking the first Time - fine for validation purposes.

                foreach (DataRow dr in oModelDimensions.Rows)
                {
                    // Add throws on a repeated dimension name, and because of OrdinalIgnoreCase
                    // this includes names differing only by case; the catch reports it.
                    dModelDimensions.Add(dr["Dimension"].ToString(), dr["Dimension"].ToString());
                }

                // Most checks look only at the first member of each slicer list; the whole list is
                // checked later by ValidateMemberLabels.
                foreach (KeyValuePair<string, CloneableList<dFMember>> dm in oReportDesign.CurrentView.Slicer)
                {
                    // Placeholder entries take their value from the current view, so the
                    // dimension, member and hierarchy checks are skipped for them.
                    if (dm.Value[0].Label != "<Current View Member>")
                    {
                        //Check the Dimension exists
                        if (!dModelDimensions.ContainsKey(dm.Value[0].Dimension))
                        {
                            sMessage = "Report Options Slicer: Dimension '" + dm.Value[0].Dimension + "' not found in Model '" + sModel + "'!";
                            return false;
                        }

                        //Check that the member exists.
                        if (!ValidateSlicerMember(dm.Value[0], true, "Report Options Slicer", out sMessage)) return false;

                        // Property-based selections set only DimensionType, and continue skips
                        // hierarchy resolution, the time check and the label check.
                        if (dm.Value[0].RangeOrVariable.StartsWith("@Property:"))
                        {
                            dm.Value[0].DimensionType = oApp.dFDimensionInfo[dm.Value[0].Dimension].Type;  //Just so there's something set.

                            continue;
                        }

                        //Check that the hierarchy exists - use default if not.
                        Dictionary<string, string> sHierarchies = oApp.GetHierarchyColumns(dm.Value[0].Dimension);

                        // Columns come from the named hierarchy or else from the first one listed,
                        // and are overwritten below if an empty name is replaced by the
                        // dimension's default.
                        if (sHierarchies.ContainsKey(dm.Value[0].Hierarchy))
                        {
                            dm.Value[0].HierarchyColumns = sHierarchies[dm.Value[0].Hierarchy];
                        }
                        else
                        {
                            dm.Value[0].HierarchyColumns = sHierarchies.ElementAt(0).Value;
                        }

                        if (dm.Value[0].Hierarchy == "")
                        {
                            if (oApp.dFDimensionInfo[dm.Value[0].Dimension].DefaultHierarchy != "")
                            {
                                dm.Value[0].Hierarchy = oApp.dFDimensionInfo[dm.Value[0].Dimension].DefaultHierarchy;

                                if (sHierarchies.ContainsKey(dm.Value[0].Hierarchy))
                                {
                                    dm.Value[0].HierarchyColumns = sHierarchies[dm.Value[0].Hierarchy];
                                }
                            }
                        }

                        // An unknown hierarchy is reset to "" when the dimension has an unnamed
                        // hierarchy. For example, if "Fiscal" is missing and "" exists, Hierarchy
                        // becomes "". If Hierarchy is already "" and still missing, validation
                        // fails.
                        if (!oApp.dFDimensionInfo[dm.Value[0].Dimension].HierarchyColumns.ContainsKey(dm.Value[0].Hierarchy))
                        {
                            if (oApp.dFDimensionInfo[dm.Value[0].Dimension].HierarchyColumns.ContainsKey("") && dm.Value[0].Hierarchy != "")
                            {
                                dm.Value[0].Hierarchy = "";
                            }
                            else
                            {
                                sMessage = "Report Options Slicer: Hierarchy '" + dm.Value[0].Hierarchy + "' not found in Dimension '" + dm.Value[0].Dimension + "'!";
                                return false;
                            }
                        }
                    }

                    // For the time dimension, an explicit label is checked against the calendar,
                    // and a placeholder is checked using the application's current view time
                    // member. Both paths continue, so time entries never reach
                    // ValidateMemberLabels.
                    if (dm.Value[0].Dimension == oReportDesign.CurrentView.dFTDVDimension)
                    {
                        if (dm.Value[0].Label != "<Current View Member>")
                        {
                            if (dFT.MemberExists(dm.Value[0].Label)) continue;

                            sMessage = "Report Options Slicer: " + dm.Value[0].Dimension + " '" + dm.Value[0].Label + "' is not available in Model '" + sModel + "'!";
                            return false;
                        }

                        if (dFT.MemberExists(oApp.dFCV.Slicer[oApp.dFCV.dFTDVDimension][0].Label)) continue;

                        sMessage = "Current View Slicer: " + oApp.dFCV.dFTDVDimension + " '" + oApp.dFCV.Slicer[oApp.dFCV.dFTDVDimension][0].Label + "' is not available in Model '" + sModel + "'!";
                        return false;
                    }

                    // Non-time, non-placeholder entries have every member in the list checked, and
                    // the returned message gets a prefix.
                    if (dm.Value[0].Label != "<Current View Member>")
                    {
                        if (!dFGlobals.ValidateMemberLabels(sModel, dm.Value, out sMessage))
                        {
                            sMessage = "Report Options Slicer: " + sMessage;
                            return false;
                        }
                    }
                }

                // Passed by ref through every section, row sections first, so one section's use of
                // the limit carries into the next.
                int iMaxCoordinate = Convert.ToInt32(oReportDesign.MaximumOutputs_PerSection);

                for (int i = 0; i < oReportDesign.RowSections.Count; i++)
                {
                    if (!ValidateReportSection(oApp, sModel, oReportDesign, oReportDesign.RowSections[i], dModelDimensions, dFT, ref iMaxCoordinate, bAllowWarnings, ref sMessage)) return false;
                }

                for (int i = 0; i < oReportDesign.ColumnSections.Count; i++)
                {
                    if (!ValidateReportSection(oApp, sModel, oReportDesign, oReportDesign.ColumnSections[i], dModelDimensions, dFT, ref iMaxCoordinate, bAllowWarnings, ref sMessage)) return false;
                }
            }
            catch (Exception ex)
            {
                // Any exception from the lookups above ends up here as a failed validation instead
                // of escaping the caller.
                sMessage = "Report Validation Error: " + ex.Message;
                return false;
            }

            // Reached only when no check returned false and nothing threw.
            return true;
        }
    }
}
