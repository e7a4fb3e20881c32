/*
 * Resolves placeholders in report header text and moves time members by an offset, both by reading
 * member tables from dFGlobals.GetDimensionMembers. HeaderStringEvaluate replaces each "{{...}}"
 * token either from the current dimension selections in odFCV or, for "{{@...}}" tokens, from an
 * application variable that SetMemberFromValue parses into a member. EvaluateTimeOffset finds the
 * member's row in its time hierarchy, shifts it by a numeric or named offset at a chosen level,
 * and writes the resulting label and id back into the member it was given. Failures show up as
 * "!!!...!!!" markers in the header text, where requested, or as "#NAME?" from the offset
 * evaluation.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

namespace pelroNix
{
    public static class dFReportCommon
    {
        public static string HeaderStringEvaluate(string sApplication, string sModel, string sCellText, Dictionary<string, CloneableList<dFMember>> odFCV, dFTime oTimeInfo, bool bReplaceTextOnError)
        {
            // Empty text is returned at once; with bReplaceTextOnError false, a token that fails
            // most checks below stays in the text unchanged.
            if (sCellText == "")
                return sCellText;

            string sWhereValue;

            string sHeaderText = sCellText;

            // Each match runs from a "{{" to the nearest following "}}", so "{{A:B}} / {{C:D}}"
            // yields two tokens.
            List<string> l_sPlaceholders = (from Match match in System.Text.RegularExpressions.Regex.Matches(sCellText, @"{{(.*?).*?}}") select match.Value).ToList();

            // Makes dimension lookups ignore case; keys in odFCV that differ only by case make
            // this copy throw.
            Dictionary<string, CloneableList<dFMember>> odFCV_lower = new Dictionary<string, CloneableList<dFMember>>(odFCV, StringComparer.OrdinalIgnoreCase);

            for (int iCountWI = 0; iCountWI < l_sPlaceholders.Count; iCountWI++)
            {
                string[] dd = l_sPlaceholders[iCountWI].Split(':');

                // Only the "{{Dimension:Property}}" shape splits into exactly two parts, and it
                // takes the else branch; every other shape and every "{{@" token is treated as a
                // variable.
                if (dd.Length != 2 || l_sPlaceholders[iCountWI].StartsWith("{{@"))
                {
                    // Variables are resolved only when a model is given.
                    if (sModel == "")
                    {
                        if (bReplaceTextOnError)
                            sHeaderText = sHeaderText.Replace(l_sPlaceholders[iCountWI], "!!!Invalid Format!!!");
                    }
                    else
                    {
                        // After trimming, "{{@Sel:Caption}}" gives "Sel" and "Caption", and
                        // "{{@NOW}}" gives "NOW".
                        dd[0] = dd[0].Replace("{{@", "");

                        if (dd.Length == 1)
                        {
                            dd[0] = dd[0].Replace("}}", "");
                        }
                        else if (dd.Length == 2)
                        {
                            dd[1] = dd[1].Replace("}}", "");
                        }

                        // NOW, in any case, needs no lookup and inserts the local clock time in a
                        // fixed format.
                        if ((dd[0].ToUpper() == "NOW"))
                        {
                            DateTime nowTime = DateTime.Now;
                            sWhereValue = nowTime.ToString("yyyy-MM-dd HH:mm:ss");
                        }
                        else
                        {
                            sWhereValue = GetVariableValue(sApplication, sModel, dd[0]);
                        }

                        // An empty expression means GetVariableValue found no such variable.
                        if (sWhereValue == "")
                        {
                            if (bReplaceTextOnError)
                                sHeaderText = sHeaderText.Replace(l_sPlaceholders[iCountWI], "!!!Invalid Variable!!!");
                        }
                        else if (dd.Length == 1)
                        {
                            // A token without a property inserts the variable's raw expression.
                            sHeaderText = sHeaderText.Replace(l_sPlaceholders[iCountWI], sWhereValue);
                        }
                        else
                        {
                            dFMember oMember = new dFMember();
                            // The expression must parse as a member; if it does not, the Dimension
                            // stays empty, which the next check reports.
                            SetMemberFromValue(oMember, sWhereValue);

                            if (oMember.Dimension == "")
                            {
                                if (bReplaceTextOnError)
                                    sHeaderText = sHeaderText.Replace(l_sPlaceholders[iCountWI], "!!!Invalid Member!!!");
                            }
                            else if (dd[1].ToLower() == "label")
                            {
                                // The label property, in any case, comes straight from the parsed
                                // value with no table lookup.
                                sHeaderText = sHeaderText.Replace(l_sPlaceholders[iCountWI], oMember.Label);
                            }
                            else
                            {
                                DataTable dmemberstable;

                                try
                                {
                                    // The dimension type comes from the first selected member of
                                    // that dimension in odFCV; a dimension absent from odFCV
                                    // throws here and lands in the catch, as does a failing table
                                    // load.
                                    dmemberstable = dFGlobals.GetDimensionMembers(sApplication, oMember.Dimension + "." + oMember.Hierarchy, odFCV_lower[oMember.Dimension][0].DimensionType, oTimeInfo);
                                }
                                catch (Exception)
                                {
                                    if (bReplaceTextOnError)
                                        sHeaderText = sHeaderText.Replace(l_sPlaceholders[iCountWI], "!!!Invalid Dimension.Hierarchy!!!");

                                    // Skips the property checks for this token, since there is no
                                    // table to read.
                                    continue;
                                }
                                
                                // Property names are the column names of the member table.
                                if (!dmemberstable.Columns.Contains(dd[1]))
                                {
                                    if (bReplaceTextOnError)
                                        sHeaderText = sHeaderText.Replace(l_sPlaceholders[iCountWI], "!!!Invalid Property (" + dd[1] + ")!!!");
                                }
                                else
                                {
                                    // Find searches the table's primary key for the member label.
                                    DataRow oRow = dmemberstable.Rows.Find(oMember.Label);
                                
                                    if (oRow == null)
                                    {
                                        if (bReplaceTextOnError)
                                            sHeaderText = sHeaderText.Replace(l_sPlaceholders[iCountWI], "!!!Invalid Member!!!");
                                    }
                                    else
                                    {
                                        sHeaderText = sHeaderText.Replace(l_sPlaceholders[iCountWI], oRow[dd[1]].ToString());
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // "{{Entity:Description}}" becomes "Entity" and "Description".
                    dd[0] = dd[0].Replace("{{", "");
                    dd[1] = dd[1].Replace("}}", "");

                    if (odFCV_lower.Keys.Contains(dd[0]))
                    {
                        string sDimension, sLabel;

                        sDimension = odFCV_lower[dd[0]][0].Dimension;
                        sLabel = odFCV_lower[dd[0]][0].Label;

                        // When the first selected member's label is "{ALL}", the token becomes
                        // "{ALL}" without any table lookup.
                        if (sLabel != "{ALL}")
                        {
                            // One table load, using the first member's hierarchy, serves every
                            // selected member of the dimension.
                            DataTable oTableMembers = dFGlobals.GetDimensionMembers(sApplication, sDimension + "." + odFCV_lower[dd[0]][0].Hierarchy, odFCV_lower[dd[0]][0].DimensionType, oTimeInfo);

                            sLabel = "";

                            // Selected members A and B with Description values "Alpha" and "Beta"
                            // give "Alpha, Beta".
                            for (int i = 0; i < odFCV_lower[dd[0]].Count; i++)
                            {
                                if (sLabel != "")
                                    sLabel += ", ";

                                if (oTableMembers.Columns.Contains(dd[1]))
                                {
                                    DataRow oRow = oTableMembers.Rows.Find(odFCV_lower[dd[0]][i].Label);

                                    if (oRow != null)
                                    {
                                        sLabel += oRow[dd[1]].ToString();
                                    }
                                    else
                                    {
                                        // A missing member adds an inline marker and the loop goes
                                        // on, while a missing column adds one marker and stops;
                                        // both markers are written whatever bReplaceTextOnError
                                        // is.
                                        sLabel += "!!!Invalid Member (" + odFCV_lower[dd[0]][i].Label + ")!!!";
                                    }
                                }
                                else
                                {
                                    sLabel += "!!!Invalid Property (" + dd[1] + ")!!!";
                                    break;
                                }
                            }
                        }

                        // The joined text replaces the token even when it holds markers.
                        sHeaderText = sHeaderText.Replace(l_sPlaceholders[iCountWI], sLabel);
                    }
                    else
                    {
                        if (bReplaceTextOnError)
                            sHeaderText = sHeaderText.Replace(l_sPlaceholders[iCountWI], "!!!Invalid Dimension!!!");
                    }
                }
            }

            return sHeaderText;
        }

        /// <summary>
        /// Returns the shifted label, or "#NAME?" when anything fails; on success oMember itself is
        /// changed.
        /// </summary>
        public static string EvaluateTimeOffset(string sApplication, dFMember oMember, string _sLevelName, string _sTimeOffset, dFTime oTimeInfo)
        {
            string sLabel = "";
            string sMemberId = "";

            try
            {
                int iLevel;

                if (String.Equals(_sLevelName, "Period", StringComparison.OrdinalIgnoreCase) == true)
                {
                    // "Period" means the member's own level, so the name check below always passes
                    // for it.
                    iLevel = oMember.LevelNumber;
                    _sLevelName = oTimeInfo.TimeLevels[iLevel].LevelName;
                }
                else
                {
                    iLevel = oTimeInfo.TimeLevels.FindTimeLevel("_" + _sLevelName);
                }

                // A level index whose name does not match is rejected, and an index out of range
                // throws into the catch, giving the same result.
                if (_sLevelName.ToLower() != oTimeInfo.TimeLevels[iLevel].LevelName.ToLower())
                    return "#NAME?";

                DataTable tblTimeHierarchy = dFGlobals.GetDimensionMembers(sApplication, oMember.Dimension + "." + oMember.Hierarchy, "Time", oTimeInfo);

                // Candidate rows at the target level, ordered by SortOrder, from which the offset
                // is counted.
                DataRow[] drTemp = tblTimeHierarchy.Select("[DateValue] > '1900-01-01' AND [LevelNumber] = " + iLevel.ToString(), "[SortOrder] ASC");

                DataRow drTemp2 = tblTimeHierarchy.Rows.Find(oMember.Label);

                string sBaseLevel = oTimeInfo.TimeLevels[oMember.LevelNumber].LevelName;

                // With Type "Fiscal" and base level "Month", this reads the member's
                // "Fiscal_Month" value, which the year realignment below matches.
                string sTimeRef = drTemp2[oTimeInfo.Type + "_" + sBaseLevel].ToString();

                DateTime dBaseDateValue = Convert.ToDateTime(drTemp2["DateValue"].ToString());

                // For a target level numbered below the member's, the anchor becomes the first row
                // Select returns at that level in the same year with a DateValue on or after the
                // member's; no such row throws into the catch.
                if (iLevel < oMember.LevelNumber)
                {
                    DataTable tblTimeYear = tblTimeHierarchy;

                    drTemp2 = tblTimeYear.Select("[DateValue] >= '" + drTemp2["DateValue"].ToString() + "' AND [" + oTimeInfo.Type + "_Year] = " + drTemp2[oTimeInfo.Type + "_Year"].ToString() + " AND [LevelNumber] = " + iLevel.ToString())[0];
                }

                int _itimeoffset;
                int _start_level = 0;

                // A failed TryParse leaves _itimeoffset at 0, so the date shift further down then
                // adds nothing.
                if (!int.TryParse(_sTimeOffset, out _itimeoffset))
                {
                    sLabel = dFCommonFunctions.EvaluateStartTimeOffset(_sTimeOffset, oMember, drTemp, drTemp2["DateValue"].ToString(), oTimeInfo, iLevel, out _start_level, out sMemberId);
                }
                else
                {
                    sLabel = dFCommonFunctions.GetTimeOffset(drTemp, drTemp2["DateValue"].ToString(), _itimeoffset, iLevel, out _start_level, out sMemberId);
                }

                bool bYearResolved = false;

                if (_sLevelName.ToLower() != sBaseLevel.ToLower())
                {
                    // Shifting a non-day member by years keeps its position in the year: a month-3
                    // member moved to year Y is found as the month-3 row of Y at the member's own
                    // level.
                    if (_sLevelName.ToLower() == "year" && sBaseLevel.ToLower() != "day")
                    {
                        drTemp2 = tblTimeHierarchy.Rows.Find(sLabel);

                        string sYear = drTemp2[oTimeInfo.Type + "_Year"].ToString();

                        drTemp = tblTimeHierarchy.Select("[" + oTimeInfo.Type + "_Year] = " + sYear + " AND [" + oTimeInfo.Type + "_" + sBaseLevel + "] = " + sTimeRef + " AND [LevelNumber] = " + oMember.LevelNumber.ToString(), "[SortOrder] ASC");

                        if (drTemp.Count() != 0)
                        {
                            sMemberId = drTemp[0]["MemberId"].ToString();
                            sLabel = drTemp[0]["Label"].ToString();
                        }

                        // Set even when no row matched, which leaves sLabel on the year-level
                        // label.
                        bYearResolved = true;
                    }
                }
                
                if (!bYearResolved && iLevel < oMember.LevelNumber)
                {
                    // Day-based calendars map the shift onto the member's own date instead, using
                    // the entry at index TimeLevels.Count.
                    if (oTimeInfo.TimeLevels[oTimeInfo.TimeLevels.Count].LevelName == "Day")
                    {
                        string formattedDate = "";

                        switch (_sLevelName.ToLower())
                        {
                            case "year":
                                formattedDate = dBaseDateValue.AddYears(_itimeoffset).ToString("yyyy-MM-dd");
                                break;
                            case "quarter":
                                // A quarter is 3 months and a week 7 days; AddMonths clamps to the
                                // end of a shorter month, so the 31st plus one month lands on the
                                // 28th, 29th or 30th.
                                formattedDate = dBaseDateValue.AddMonths(_itimeoffset * 3).ToString("yyyy-MM-dd");
                                break;
                            case "month":
                                formattedDate = dBaseDateValue.AddMonths(_itimeoffset).ToString("yyyy-MM-dd");
                                break;
                            case "week":
                                formattedDate = dBaseDateValue.AddDays(_itimeoffset * 7).ToString("yyyy-MM-dd");
                                break;
                        }

                        // Other level names leave formattedDate empty, so this only keeps the
                        // earlier result when no row has that date.
                        drTemp = tblTimeHierarchy.Select("[DateValue] = '" + formattedDate + "' AND [LevelNumber] = " + oMember.LevelNumber.ToString());

                        if (drTemp.Count() != 0)
                        {
                            sMemberId = drTemp[0]["MemberId"].ToString();
                            sLabel = drTemp[0]["Label"].ToString();
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Returning here leaves oMember unchanged.
                return "#NAME?";
            }

            // The caller's member now points at the shifted period.
            oMember.MemberId = sMemberId;
            oMember.Label = sLabel;

            return sLabel;
        }

        /// <summary>
        /// The expression of a variable of the current application, or "" when it is not defined.
        /// </summary>
        private static string GetVariableValue(string sApplication, string sModel, string sVariable)
        {
            DataTable oVariables = dFGlobals.GetApplicationData("VARIABLES", "");
            // A missing table or Expression column counts as undefined, which HeaderStringEvaluate
            // reports as an invalid variable.
            if (oVariables == null || !oVariables.Columns.Contains("Expression"))
                return "";
            DataRow oRow = oVariables.Rows.Find(sVariable);
            return oRow == null ? "" : oRow["Expression"].ToString();
        }

        /// <summary>
        /// Fills oMember from a "[Dimension].[Hierarchy].[Label]" value. A value that does not
        /// parse leaves the Dimension empty.
        /// </summary>
        private static void SetMemberFromValue(dFMember oMember, string sValue)
        {
            try
            {
                oMember.SetLabelAndHierarchy(sValue);
            }
            catch (Exception)
            {
                // An empty Dimension is the signal HeaderStringEvaluate checks to report an
                // invalid member.
                oMember.Dimension = "";
            }
        }
    }
}
