/*
 * Fills a current view's slicer from an Excel range and resolves slicer members that reference a
 * range, a variable or a dimension property. LoadCVFromRange parses each cell into a member,
 * checks its dimension and hierarchy against the current application, and calls
 * GetMemberHierarchyAttributes to fill in the member's id, level and leaf flag from the member
 * table. ValidateSlicerMember calls GetRangeorVariable to turn an "@Range:", "@Variable:" or
 * "@Property:" reference into a qualified member string, then writes its hierarchy and label back
 * onto the member. Lookup failures are reported to the user in a message box, and the method then
 * returns false, an error string or an empty string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;


namespace pelroNix
{
    public sealed partial class dFGlobals
    {
        //-----------------------------------------------------------------------------------------------
        static public bool LoadCVFromRange(string sVRangeName, dFCurrentView oCV, Microsoft.Office.Interop.Excel.Range oRange, ref string sReportModel)
        {
			// Holds one string per cell; a single-cell range is handled separately because Value2
			// of one cell is a scalar, not a 2-D array.
			string[] svdTemp;
			dFMember oMember;
			dFApplication oApp = dFApplications[dFCurrentApplication];
            if (oRange.Cells.Count > 1)
            {
                svdTemp = dFCommonFunctions.ConvertToStringArray(oRange.Cells.Value2);
            }
            else
            {
                svdTemp = new string[1] { oRange.Value2 == null ? "" : oRange.Value2.ToString() };
            }
            // Each non-empty cell becomes one slicer member; empty cells are skipped. A failure
            // returns false at once, but members already added to oCV from earlier cells stay in
            // place.
            for (int i = 0; i < svdTemp.Length; i++)
            {
                oMember = new dFMember();
                oMember.SetLabelAndHierarchy(svdTemp[i]);
                // Only the first cell may name a report model instead of a member; it is returned
                // through sReportModel and not added to the slicer.
                if (i == 0 && dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModelInfo.ContainsKey(oMember.Label) == true)
                {
                    sReportModel = oMember.Label;
                    continue;
                }
				else if (oMember.Label != "")
				{
                    if (!oApp.dFDimensionInfo.ContainsKey(oMember.Dimension))
                    {
                        DialogResult dr = System.Windows.Forms.MessageBox.Show("Dimension '" + oMember.Dimension + "' defined in '" + sVRangeName + "' not found in Application!", dFGlobals.ProductLabel,
                                                                System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                        return false;
                    }
                    if (!oApp.dFDimensionInfo[oMember.Dimension].HierarchyColumns.ContainsKey(oMember.Hierarchy))
                    {
                        DialogResult dr = System.Windows.Forms.MessageBox.Show("Hierarchy '" + oMember.Hierarchy + "' defined in '" + sVRangeName +
                            "' not found in Dimension '" + oMember.Dimension + "'!", dFGlobals.ProductLabel, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                        return false;
                    }
                    // Replaces the parsed dimension text with the dimension's stored label before
                    // the member attributes are looked up.
                    oMember.Dimension = oApp.dFDimensionInfo[oMember.Dimension].Label;
                    oMember.HierarchyColumns = oApp.dFDimensionInfo[oMember.Dimension].HierarchyColumns[oMember.Hierarchy];
                    // Clears Label to "" when the member is not in the dimension's member table,
                    // which the next check turns into a warning using the original cell text.
                    dFGlobals.GetMemberHierarchyAttributes(oApp.Label, oMember);
                    if (oMember.Label == "")
                    {
                        DialogResult dr = System.Windows.Forms.MessageBox.Show("Label '" + svdTemp[i] + "' defined in '" + sVRangeName +
                            "' not found in Dimension '" + oMember.Dimension + "'!", dFGlobals.ProductLabel, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                        return false;
                    }
                    // Keeps one member per dimension: a later cell for the same dimension replaces
                    // the earlier one.
                    if (oCV.Slicer.ContainsKey(oMember.Dimension))
                    {
                        oCV.Slicer[oMember.Dimension].Clear();
                    }
                    oCV.Slicer[oMember.Dimension].Add(oMember);
                }
			}
            return true;
        }

        //-----------------------------------------------------------------------------------------------
        static private bool ValidateSlicerMember(dFMember oS, bool bCheck, string sSlicerName, out string sReturnError)
        {
            // Members without a reference prefix, or calls with bCheck false, pass unchanged with
            // an empty error. The prefix test is case-sensitive, unlike the prefix test in
            // GetRangeorVariable.
            if (bCheck == true
                && (oS.RangeOrVariable.StartsWith("@Variable:") || oS.RangeOrVariable.StartsWith("@Range:") || oS.RangeOrVariable.StartsWith("@Property:")))
            {
                string sVRangeName = GetRangeorVariable(oS.RangeOrVariable);
                if (oS.RangeOrVariable.StartsWith("@Property:"))
                {
                    // A property reference resolves to "[MemberHierarchy].[]" with no dimension,
                    // so the slicer's dimension is put in front to form three parts, e.g.
                    // "[Entity].[Region].[]".
                    sVRangeName = "[" + oS.Dimension + "]." + sVRangeName;
                }
                string[] svdMemberProps = dFGlobals.ParseFullyQualified(oS, sVRangeName);
                // Anything other than dimension, hierarchy and label is rejected; the error quotes
                // the first part found.
                if (svdMemberProps.Length != 3)
                {
                    sReturnError = sSlicerName + ": Invalid Member '" + svdMemberProps[0] + "' defined in\r\n" +
                        "Range or Variable " + oS.RangeOrVariable + " for Slicer Dimension '" +
                         oS.Dimension + "'!\r\n" + "\r\nFully Qualified Member is expected [Dimension].[Hierarchy].[MemberLabel].";
                    return false;
                }
                else if (string.Compare(svdMemberProps[0], oS.Dimension, true) != 0)
                {
                    sReturnError = sSlicerName + ": Dimension '" + svdMemberProps[0] + "' defined in\r\n" +
                        "Range or Variable " + oS.RangeOrVariable + " does not match Slicer Dimension '" + oS.Dimension + "'!";
                    return false;
                }
                else
                {
                    svdMemberProps[0] = oS.Dimension;
                }
                // An empty hierarchy skips the check against the dimension's hierarchy list and is
                // stored as empty.
                if (svdMemberProps[1] != "")
                {
                    if (dFGlobals.GetApplicationData("DIMHIERARCHYLIST", oS.Dimension).Rows.Find(svdMemberProps[1]) == null)
                    {
                        sReturnError = sSlicerName + ": Hierarchy '" + svdMemberProps[1] + "' in Variable does not exist for Dimension '" + oS.Dimension + "'!";
                        return false;
                    }
                }
                oS.Hierarchy = svdMemberProps[1];
                oS.Label = svdMemberProps[2];
            }
            sReturnError = "";
            return true;
        }

        //-----------------------------------------------------------------------------------------------
        static public Dictionary<string, string> FindAllNamedRangesLike(string sLabel, string sScope)
        {
            return Helpers.AddinHost.Addin.FindAllNamedRangesLike(sLabel, sScope);
        }

        //-----------------------------------------------------------------------------------------------
        static public string GetRangeorVariable(string sLabel)
        {
            // The text before the first colon picks the source and the text after it is the name;
            // the prefix compare ignores case. Text not starting with "@" returns "" with no
            // message.
            string[] svdRangeParts = sLabel.Split(':');
            string sReturnValue = "";
            if (svdRangeParts[0].ToLower() == "@range")
            {
                // Returns whatever value the add-in reads from the named range.
                sReturnValue = Helpers.AddinHost.Addin.GetRangeValue(svdRangeParts[1]);
            }
            else if (svdRangeParts[0].ToLower() == "@variable")
            {
                // Variables are looked up by primary key in the application's variable table, and
                // their Expression column is the result; a missing variable shows a warning and
                // returns "".
                DataRow drRow = dFGlobals.GetApplicationData("VARIABLES", "").Rows.Find(svdRangeParts[1]);
                if (drRow == null)
                {
                    DialogResult dr = System.Windows.Forms.MessageBox.Show("Variable not found in Application!\r\n\r\n" + sLabel, dFGlobals.ProductLabel,
                                                                           System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                }
                else
                {
                    sReturnValue = drRow["Expression"].ToString();
                }
            }
            else if (svdRangeParts[0].ToLower() == "@property")
            {
                // "@Property:" is 10 characters, so the remainder is the property definition. With
                // "@Property:{{Account:Parent}}", removing the braces gives "Account:Parent",
                // which splits into dimension and property.
                if (sLabel.Length > 10)
                {
                    string sTemp = sLabel.Substring(10).Replace("{{", "").Replace("}}", "");
                    string[] svdRangeParts1 = sTemp.Split(':');
                    if (svdRangeParts1.Length != 2)
                    {
                        DialogResult dr = System.Windows.Forms.MessageBox.Show("Invalid Property Definition!", dFGlobals.ProductLabel, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                        return "";
                    }
                    // Single quotes are doubled so the dimension name can sit inside the
                    // DataTable.Select filter literal.
                    DataRow[] drCheckDims = dFGlobals.GetApplicationData("DIMENSIONS", dFGlobals.dFCurrentApplication).Select("[Dimension] = '" + svdRangeParts1[0].Replace("'", "''") + "'");
                    if (drCheckDims.Count() == 0)
                    {
                        DialogResult dr = System.Windows.Forms.MessageBox.Show("Invalid Property Definition: Dimension '" + svdRangeParts1[0] + "' not found!", dFGlobals.ProductLabel, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                        return "";
                    }
                    // The property is found by key in the matched dimension's property table,
                    // using the dimension name as stored in that row.
                    DataRow drRow = dFGlobals.GetApplicationData("DIMPROPERTIES", drCheckDims[0]["Dimension"].ToString()).Rows.Find(svdRangeParts1[1]);
                    if (drRow == null)
                    {
                        DialogResult dr = System.Windows.Forms.MessageBox.Show("Invalid Property Definition: Property '" + svdRangeParts1[1] + "' not found!", dFGlobals.ProductLabel, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                        return "";
                    }
                    // Only properties whose values are members can stand in for a slicer member;
                    // any other data type is rejected with "".
                    if (drRow["DataType"].ToString().ToLower() != "member")
                    {
                        DialogResult dr = System.Windows.Forms.MessageBox.Show("Invalid Property Definition: Property datatype must be of type 'member'!", dFGlobals.ProductLabel, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                        return "";
                    }
                    // The member label is left empty; only the hierarchy comes from the property
                    // definition.
                    sReturnValue = "[" + drRow["MemberHierarchy"].ToString() + "].[]";
                }
            }
            else if (sLabel.StartsWith("@"))
            {
                DialogResult dr = System.Windows.Forms.MessageBox.Show("Incorrect Range or Variable definition!\r\n\r\n" + sLabel, dFGlobals.ProductLabel,
                                                                       System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
            return sReturnValue;
        }

        //-----------------------------------------------------------------------------------------------
        static public void GetMemberHierarchyAttributes(string sApplication, dFMember oMember)
        {
            // MemberId is reset first, so every early return below leaves "0", whereas a label
            // missing from the member table gives "-99".
            oMember.MemberId = "0";

			// An empty application name means the current application.
			if (sApplication == "")
            {
                sApplication = dFCurrentApplication;
            }
            if (!dFApplications[sApplication].dFDimensionInfo.ContainsKey(oMember.Dimension))
            {
                return;
            }
            dFDimension oDim = dFApplications[sApplication].dFDimensionInfo[oMember.Dimension];
            oMember.DimensionType = oDim.Type;
            DataTable dtMember;

            // The hierarchy is the member's own one or, if that is empty, the dimension's default;
            // with neither, the flat member list keyed by Label is used.
            if (oMember.Hierarchy != "" || (oMember.Hierarchy == "" && oDim.DefaultHierarchy != ""))
            {
                if (oMember.Hierarchy == "")
                {
                    oMember.Hierarchy = oDim.DefaultHierarchy;
                }
                // A dimension that has an entry for the empty hierarchy always uses the flat
                // member list, overriding any hierarchy just chosen.
                if (oDim.HierarchyColumns.ContainsKey(""))
                {
                    oMember.Hierarchy = "";
                    oMember.HierarchyColumns = "Label";
                    dtMember = dFGlobals.GetApplicationData("DIMENSIONMEMBERS", oMember.Dimension);
                }
                else if (oDim.HierarchyColumns.ContainsKey(oMember.Hierarchy))
                {
                    // Normalizes the hierarchy to its stored label before reading its columns and
                    // loading the hierarchy's member table.
                    oMember.Hierarchy = oDim.HierarchyLabels[oMember.Hierarchy];
                    oMember.HierarchyColumns = oDim.HierarchyColumns[oMember.Hierarchy];
                    dtMember = dFGlobals.GetApplicationData("DIMENSIONMEMBERS", oMember.Dimension + "." + oMember.Hierarchy);
                }
                else
                {
                    // An unknown hierarchy leaves the member with MemberId "0" and no level or
                    // leaf data.
                    return;
                }
            }
            else
            {
                oMember.HierarchyColumns = "Label";
                dtMember = dFGlobals.GetApplicationData("DIMENSIONMEMBERS", oMember.Dimension);
            }
            // Labels starting with "{" are not looked up and keep MemberId "0".
            if (!oMember.Label.StartsWith("{"))
            {
                // A table named "ErrorTable" marks a failed data load, and the member then stays
                // unresolved.
                if (dtMember.TableName != "ErrorTable")
                {
                    DataRow drTemp = dtMember.Rows.Find(oMember.Label);
                    if (drTemp != null)
                    {
                        // Replaces the label with the table's own spelling and copies the id,
                        // level number and leaf flag. Both numbers are parsed from text.
                        oMember.Label = drTemp["Label"].ToString();
                        oMember.MemberId = drTemp["MemberId"].ToString();
                        oMember.LevelNumber = Convert.ToInt32(drTemp["LevelNumber"].ToString());
                        oMember.isLeafMember = Convert.ToInt32(drTemp["isLeafMember"].ToString());
                    }
                    else
                    {
                        oMember.MemberId = "-99";
                        oMember.Label = "";
                    }
                }
            }
        }
    }
}
