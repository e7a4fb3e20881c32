using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace pelroNix
{
    public sealed partial class dFGlobals
    {
        public enum ACTIVE_USER_OPTION_KEY
        {
            user
        }

        // Names of the report designer's custom properties.
        public static class dFEditInPlace
        {
            public static class Calc
            {
                public const string ReportPickupPastedExcelFormulae = "ReportPickupPastedExcelFormulae";
            }
        }

        // True while the active sheet holds a report range.
        public static bool ReportRange = false;

        // The data selections offered for the current connection.
        public static dFDataSelections dFData = new dFDataSelections();

        // Drill options read by the context menu; time-series drilling is on unless switched off.
        public static Dictionary<string, string> ContextActiveLevels = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "DynamicDrillIsTimeSeriesEnabled", "1" }
        };

        // Row and column section of the report cell the context menu was opened on.
        public static int SelectedRangeRowNumber = 0;
        public static int SelectedRangeColNumber = 0;

        // Write permissions per model, shared between the cell functions of one send.
        public static Dictionary<string, dFPermissions> ModelScenarioDims = new Dictionary<string, dFPermissions>();

        // Action XML and refresh flags waiting for the next report refresh.
        public static dFActionSettings XML = new dFActionSettings();

        public static dFUtilityFunctions dFUtil = new dFUtilityFunctions();

        public static dFBaseData dFBase = new dFBaseData();

        public static dFRelDataSets RelDataSets = new dFRelDataSets();

        private static Icon oBlankIcon;

        /// <summary>
        /// Form icon: a blank 32x32 placeholder.
        /// </summary>
        public static Icon dEpi
        {
            get
            {
                if (oBlankIcon == null)
                {
                    try
                    {
                        oBlankIcon = Icon.FromHandle(new Bitmap(32, 32).GetHicon());
                    }
                    catch (Exception)
                    {
                    }
                }
                return oBlankIcon;
            }
        }

        /// <summary>
        /// Image for the workflow button: a blank 32x32 placeholder.
        /// </summary>
        public static Image GetWorkflowImage()
        {
            return new Bitmap(32, 32);
        }

        /// <summary>
        /// Splits "[Dimension].[Hierarchy].[Label]" into its three parts without brackets. Text that
        /// is not in that form gives fewer or more parts.
        /// </summary>
        public static string[] ParseFullyQualified(dFMember oMember, string sValue)
        {
            string s = (sValue ?? "").Trim();
            if (s.StartsWith("["))
            {
                s = s.Substring(1);
            }
            if (s.EndsWith("]"))
            {
                s = s.Substring(0, s.Length - 1);
            }
            return s.Split(new string[] { "].[" }, StringSplitOptions.None);
        }

        /// <summary>
        /// A DataTable row filter that keeps the members of sDimension selected in the slicer and
        /// their descendants: each member matches on the hierarchy column of its own level, e.g.
        /// "([Year] = '2024' OR [Quarter] = 'Q1')". With no selection, "{ALL}" or a range or
        /// variable member, every row matches.
        /// </summary>
        public static string dFReportMemberFilter(string sApplication, string sModel, string sDimension, Dictionary<string, CloneableList<dFMember>> oSlicer, dFTime oTimeInfo, bool bLeavesOnly)
        {
            CloneableList<dFMember> oMembers;
            if (!oSlicer.TryGetValue(sDimension, out oMembers) || oMembers.Count == 0)
            {
                return "1 = 1";
            }
            StringBuilder sbFilter = new StringBuilder();
            foreach (dFMember oMember in oMembers)
            {
                if (oMember.Label == "" || oMember.Label == "{ALL}" || oMember.Label == "<Current View Member>" || !string.IsNullOrEmpty(oMember.RangeOrVariable))
                {
                    return "1 = 1";
                }
                string[] arrColumns = (oMember.HierarchyColumns ?? "").Split(',');
                string sColumn = (oMember.LevelNumber >= 1 && oMember.LevelNumber <= arrColumns.Length && arrColumns[oMember.LevelNumber - 1].Trim() != "")
                    ? arrColumns[oMember.LevelNumber - 1].Trim() : "Label";
                if (sbFilter.Length > 0)
                {
                    sbFilter.Append(" OR ");
                }
                sbFilter.Append("[").Append(sColumn).Append("] = '").Append(oMember.Label.Replace("'", "''")).Append("'");
            }
            return "(" + sbFilter.ToString() + ")";
        }

        /// <summary>
        /// Scale factors of the screen against the 96 dpi the forms were laid out for: width,
        /// height and the smaller of the two. The nominal size is the form's design size.
        /// </summary>
        public static void ResizeApplication(Form oForm, int nNominalHeight, int nNominalWidth, out float fWidthRatio, out float fHeightRatio, out float fScale)
        {
            fWidthRatio = 1;
            fHeightRatio = 1;
            try
            {
                using (Graphics g = oForm.CreateGraphics())
                {
                    fWidthRatio = g.DpiX / 96F;
                    fHeightRatio = g.DpiY / 96F;
                }
            }
            catch (Exception)
            {
            }
            if (fWidthRatio <= 0) fWidthRatio = 1;
            if (fHeightRatio <= 0) fHeightRatio = 1;
            fScale = Math.Min(fWidthRatio, fHeightRatio);
        }
    }

    public class dFDataSelection
    {
        public string Name = "";
        public string Guid = "";
    }

    public class dFDataSelections
    {
        public List<dFDataSelection> dFData = new List<dFDataSelection>();
    }

    /// <summary>
    /// XML and refresh flags set per report action, read when the report is next refreshed.
    /// </summary>
    public class dFActionSettings
    {
        public Dictionary<object, string> ActionXML = new Dictionary<object, string>();
        public Dictionary<object, bool> ActionIsRefresh = new Dictionary<object, bool>();
        public bool CancelRefreshOption = true;

        public void set_ActionXML(object oAction, string sXML)
        {
            ActionXML[oAction] = sXML;
        }

        public void set_ActionIsRefresh(object oAction, bool bIsRefresh, bool bCancelRefreshOption)
        {
            ActionIsRefresh[oAction] = bIsRefresh;
            CancelRefreshOption = bCancelRefreshOption;
        }
    }

    /// <summary>
    /// Small helpers for the workflow forms.
    /// </summary>
    public class dFUtilityFunctions
    {
        // A null or non-numeric value counts as 0.
        public int dFNzInteger(object oValue)
        {
            int n;
            return oValue != null && int.TryParse(oValue.ToString(), out n) ? n : 0;
        }
    }

    /// <summary>
    /// Application data by object type, as GetApplicationData, plus the scenarios of a workflow's
    /// model that are not locked.
    /// </summary>
    public class dFBaseData
    {
        public DataTable GetData(string sObjectType, string sObjectLabel)
        {
            if (sObjectType == "UnlockedScenarios")
            {
                return GetUnlockedScenarios(sObjectLabel);
            }
            return dFGlobals.GetApplicationData(sObjectType, sObjectLabel);
        }

        /// <summary>
        /// sWorkflowXML is &lt;workflow label=".." model=".."/&gt;. Returns the members (Label,
        /// MemberId) of the model's Scenario dimension that carry no whole-scenario data lock.
        /// </summary>
        private DataTable GetUnlockedScenarios(string sWorkflowXML)
        {
            DataTable oResult = new DataTable("UnlockedScenarios");
            oResult.Columns.Add("Label", typeof(string));
            oResult.Columns.Add("MemberId", typeof(string));

            XmlDocument oDoc = new XmlDocument();
            oDoc.LoadXml(sWorkflowXML);
            XmlNode oNode = oDoc.SelectSingleNode("//workflow");
            string sModel = oNode == null || oNode.Attributes["model"] == null ? "" : oNode.Attributes["model"].Value;

            DataTable oModelDimensions = dFGlobals.GetApplicationData("MODELDIMENSIONS", sModel);
            if (oModelDimensions == null || !oModelDimensions.Columns.Contains("DimensionType"))
            {
                return oResult;
            }
            DataRow oScenarioRow = oModelDimensions.AsEnumerable().FirstOrDefault(r => r["DimensionType"].ToString() == "Scenario");
            if (oScenarioRow == null)
            {
                return oResult;
            }
            DataTable oMembers = dFGlobals.GetApplicationData("DIMENSIONMEMBERS", oScenarioRow["Dimension"].ToString());
            if (oMembers == null)
            {
                return oResult;
            }
            Dictionary<string, List<string>> oLocked = new Dictionary<string, List<string>>();
            DataTable oDataLocks = dFGlobals.GetApplicationData("DATALOCKS", sModel);
            if (oDataLocks != null && oDataLocks.Columns.Contains("ScenarioMemberId"))
            {
                oLocked = dFCommonFunctions.LoadLockedScenarios(sModel, oDataLocks, oModelDimensions);
            }
            foreach (DataRow oRow in oMembers.Rows)
            {
                if (!oLocked.ContainsKey(oRow["MemberId"].ToString()))
                {
                    oResult.Rows.Add(oRow["Label"].ToString(), oRow["MemberId"].ToString());
                }
            }
            return oResult;
        }
    }

    /// <summary>
    /// Application tables by object type for the selected model, e.g. RelDataSets["MODELDIMENSIONS"].
    /// </summary>
    public class dFRelDataSets
    {
        public DataTable this[string sObjectType]
        {
            get
            {
                return dFGlobals.GetApplicationData(sObjectType, dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].SelectedCube);
            }
        }
    }
}
