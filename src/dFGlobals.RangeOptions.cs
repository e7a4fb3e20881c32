/*
 * Applies per-section settings from a named worksheet range to a cell definition: row 1 of each
 * column holds an option name and row 2 its value. Each column is read left to right, and the
 * option name is matched regardless of case. The section's Action decides which options apply.
 * Values that fail to parse, fall out of range or are unrecognised leave the section unchanged.
 * When a later column repeats an option, it overwrites what an earlier one set.
 */
using System;
using System.Collections.Generic;


namespace pelroNix
{
    sealed public partial class dFGlobals
    {

        public static void LoadRangeOptions(clsCellDefinition oSection, Microsoft.Office.Interop.Excel.Name oRangeName)
        {
            Microsoft.Office.Interop.Excel.Range Rng = oRangeName.RefersToRange;

            // A range needs a name row and a value row, so a single-row range sets nothing.
            if (Rng.Rows.Count < 2) return;

            String sOptionType = oSection.Action;

            for (int i = 1; i <= Rng.Columns.Count; i++)
            {
                // Prefixing "" turns an empty cell's null Value2 into an empty string, so the
                // ToLower below has a string to work on.
                string sOption = "" + Rng.Cells[1, i].Value2;

                string sParameter = "" + Rng.Cells[2, i].Value2;

                // Fix Odds And Ends
                switch (sOption.ToLower())
                {
                    // Option names that match no case here are skipped silently.
                    case "dimension":
                        // The parameter must be a key in the current application's dimension info;
                        // the section stores that entry's Label, not the raw text.
                        if (dFApplications[dFCurrentApplication].dFDimensionInfo.ContainsKey(sParameter))
                        {
                            oSection.Dimension = dFApplications[dFCurrentApplication].dFDimensionInfo[sParameter].Label;
                        }
                        break;

                    // StartsWith accepts any Action beginning with "Expand", while the options
                    // below compare Action exactly.
                    case "expandlevels":
                        // This only makes sense when the optionType is Expand
                        if (sOptionType.StartsWith("Expand"))
                        {
                            // This should be an integer
                            int iParem;

                            if (int.TryParse(sParameter, out iParem))
                            {
                                // "2" sets both expand values to 2; "-1" or "abc" leaves both as
                                // they were.
                                if (iParem >= 0)
                                {
                                    oSection.ExpandLevels = iParem;
                                    oSection.DrillExpandLevels = iParem;
                                }
                            }
                        }
                        break;

                    case "suppresszero":
                        // Only "true" or "false", in any case, parse; other text leaves
                        // SuppressZero unchanged.
                        if (sOptionType.Equals("Expand") || sOptionType.Equals("MultiRange"))
                        {
                            // This needs a boolean Parameter
                            bool bParam;

                            if (bool.TryParse(sParameter, out bParam))
                            {
                                oSection.SuppressZero = bParam;
                            }
                        }
                        break;

                    case "memberdisplay":
                        if (sOptionType.Equals("Expand"))
                        {
                            // The parameter is matched in lower case and stored in a fixed casing,
                            // so "PARENTBEFORE" becomes "ParentBefore"; an unknown value is
                            // ignored.
                            string sParamter = sParameter.ToLower();

                            if (sParamter.Equals("base"))
                            {
                                oSection.MemberDisplay = "Base";
                            }
                            else if (sParamter.Equals("parentbefore"))
                            {
                                oSection.MemberDisplay = "ParentBefore";
                            }
                            else if (sParamter.Equals("parentafter"))

                            {
                                oSection.MemberDisplay = "ParentAfter";
                            }
                            else if (sParamter.Equals("excludecurrentparentbefore"))
                            {
                                oSection.MemberDisplay = "ExcludeCurrentParentBefore";
                            }
                            else if (sParamter.Equals("excludecurrentparentafter"))
                            {
                                oSection.MemberDisplay = "ExcludeCurrentParentAfter";
                            }
                        }
                        break;

                    case "indent":
                        if (sOptionType.Equals("Expand"))
                        {
                            int iParem;

                            if (int.TryParse(sParameter, out iParem))
                            {
                                if (iParem >= 0)
                                    oSection.Indent = iParem;
                            }
                        }
                        break;

                    case "propertyname":
                        // "label" and "description" are accepted for any Action and stored in a
                        // fixed casing; any other value is kept as typed, and only when Action is
                        // exactly "Property".
                        string sVar = sParameter.ToLower();

                        if (sVar.Equals("label"))
                        {
                            // Label normally means Alias
                            oSection.PropertyName = "Label";
                        }
                        else if (sVar.Equals("description"))
                        {
                            oSection.PropertyName = "Description";
                        }
                        else if (sOptionType.Equals("Property"))
                        {
                            oSection.PropertyName = sParameter;
                        }
                        break;
                }
            }
        }
    }
}
