using System;
using System.Collections.Generic;
using System.Security;
using System.Text;
using System.Xml;

namespace pelroNix
{
    /// <summary>
    /// One member of a dimension hierarchy as the slicers, report cells and worksheet functions
    /// hold it. Its unique name is written "[Dimension].[Hierarchy].[Label]" (a "]" inside a part
    /// doubled, "&amp;[id]" for a key part); data tuples use "Dimension=Hierarchy.MemberId;".
    /// </summary>
    public class dFMember : ICloneable
    {
        public string Dimension = "";
        public string Hierarchy = "";
        public string Label = "";
        public string MemberId = "";
        public int LevelNumber = 1;
        public int isLeafMember = 0;
        public string HierarchyColumns = "";
        public string DimensionType = "";
        public string Parameters = "";
        public string RangeOrVariable = "";
        public string Description = "";
        public int Sign = 1;

        public dFMember()
        {
        }

        /// <summary>
        /// Default slicer member: the hierarchy columns are taken from the dimension's
        /// hierarchy-to-columns map, "Label" when the map has no entry for the hierarchy.
        /// </summary>
        public dFMember(string sDimension, string sHierarchy, string sLabel, string sMemberId, Dictionary<string, string> oHierarchyColumns, string sDimensionType)
        {
            Dimension = sDimension;
            Hierarchy = sHierarchy;
            Label = sLabel;
            MemberId = sMemberId;
            HierarchyColumns = (oHierarchyColumns != null && oHierarchyColumns.ContainsKey(sHierarchy)) ? oHierarchyColumns[sHierarchy] : "Label";
            DimensionType = sDimensionType;
        }

        public dFMember(string sDimension, string sHierarchy, string sLabel, string sMemberId, int nLevelNumber, int nIsLeafMember, string sHierarchyColumns, string sDimensionType, string sParameters)
        {
            Fill(sDimension, sHierarchy, sLabel, sMemberId, nLevelNumber, nIsLeafMember, sHierarchyColumns, sDimensionType, sParameters);
        }

        public object Clone()
        {
            return MemberwiseClone();
        }

        public void Fill(string sDimension, string sHierarchy, string sLabel, string sMemberId, int nLevelNumber, int nIsLeafMember, string sHierarchyColumns, string sDimensionType, string sParameters)
        {
            Dimension = sDimension;
            Hierarchy = sHierarchy;
            Label = sLabel;
            MemberId = sMemberId;
            LevelNumber = nLevelNumber;
            isLeafMember = nIsLeafMember;
            HierarchyColumns = sHierarchyColumns;
            DimensionType = sDimensionType;
            Parameters = sParameters;
        }

        #region Unique name syntax

        /// <summary>
        /// Splits "[A].[B].[C]" into its parts {"A","B","C"}; a key part "&amp;[7]" gives "&amp;7".
        /// Text that is not in bracket form comes back whole as a single part.
        /// </summary>
        public string[] SplitUniqueName(string sValue)
        {
            List<string> parts = new List<string>();
            string s = (sValue ?? "").Trim();
            int i = 0;
            while (i < s.Length)
            {
                bool bKey = false;
                if (s[i] == '&') { bKey = true; i++; }
                if (i >= s.Length || s[i] != '[') { return new string[] { s }; }
                StringBuilder sb = new StringBuilder();
                i++;
                bool bClosed = false;
                while (i < s.Length)
                {
                    if (s[i] == ']')
                    {
                        if (i + 1 < s.Length && s[i + 1] == ']') { sb.Append(']'); i += 2; continue; }
                        bClosed = true;
                        i++;
                        break;
                    }
                    sb.Append(s[i]);
                    i++;
                }
                if (!bClosed) { return new string[] { s }; }
                parts.Add((bKey ? "&" : "") + sb.ToString());
                if (i < s.Length)
                {
                    if (s[i] != '.') { return new string[] { s }; }
                    i++;
                }
            }
            if (parts.Count == 0) { return new string[] { s }; }
            return parts.ToArray();
        }

        /// <summary>
        /// Sets the member from a unique name read from its end: the last part is the label (or
        /// the member id for a key part), the one before it the hierarchy and the one before that
        /// the dimension. A text without brackets becomes the label, with no dimension or
        /// hierarchy.
        /// </summary>
        public void SetLabelAndHierarchy(string sValue)
        {
            string[] parts = SplitUniqueName(sValue);
            int n = parts.Length;
            if (n == 1 && !(sValue ?? "").Trim().StartsWith("[") && !(sValue ?? "").Trim().StartsWith("&["))
            {
                Dimension = "";
                Hierarchy = "";
                Label = parts[0];
                return;
            }
            if (parts[n - 1].StartsWith("&"))
            {
                MemberId = parts[n - 1].Substring(1);
            }
            else
            {
                Label = parts[n - 1];
            }
            Hierarchy = n >= 2 ? parts[n - 2] : "";
            if (n >= 3) { Dimension = parts[n - 3]; }
        }

        private static string Bracket(string sPart)
        {
            return "[" + (sPart ?? "").Replace("]", "]]") + "]";
        }

        /// <summary>
        /// "[Dimension].[Hierarchy].[Label]"; bUseMemberId writes the key form ".&amp;[MemberId]"
        /// as the last part, and without bIncludeDimension the dimension part is left out. A
        /// TRAILING or LAG time data view member is written with its periods, "TRAILING(3)", as
        /// the worksheet functions read it back.
        /// </summary>
        public string GetMemberTupleSyntax(bool bUseMemberId, bool bIncludeDimension)
        {
            StringBuilder sb = new StringBuilder();
            if (bIncludeDimension) { sb.Append(Bracket(Dimension)).Append('.'); }
            sb.Append(Bracket(Hierarchy)).Append('.');
            if (bUseMemberId)
            {
                sb.Append('&').Append(Bracket(MemberId));
            }
            else if (DimensionType == "TimeDataView" && !string.IsNullOrEmpty(Parameters) && (Label.ToUpper() == "TRAILING" || Label.ToUpper() == "LAG"))
            {
                sb.Append(Bracket(Label + "(" + Parameters + ")"));
            }
            else
            {
                sb.Append(Bracket(Label));
            }
            return sb.ToString();
        }

        /// <summary>
        /// The label attribute of a cv member element: the full unique name, escaped for XML.
        /// It always carries the dimension, because without full detail the element has no
        /// dimension attribute of its own.
        /// </summary>
        public string GetMemberLabelWithAttributes(bool bFullDetail)
        {
            return SecurityElement.Escape(GetMemberTupleSyntax(false, true));
        }

        #endregion

        #region Member definitions

        /// <summary>
        /// The member as a &lt;member .../&gt; element with the attributes the report and book
        /// definitions store for list members.
        /// </summary>
        public static string MemberToDefinition(dFMember oMember)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<member label=\"").Append(SecurityElement.Escape(oMember.Label)).Append("\"");
            sb.Append(" id=\"").Append(SecurityElement.Escape(oMember.MemberId)).Append("\"");
            sb.Append(" levelnumber=\"").Append(oMember.LevelNumber.ToString()).Append("\"");
            sb.Append(" isleafmember=\"").Append(oMember.isLeafMember.ToString()).Append("\"");
            sb.Append(" dimension=\"").Append(SecurityElement.Escape(oMember.Dimension)).Append("\"");
            sb.Append(" hierarchy=\"").Append(SecurityElement.Escape(oMember.Hierarchy)).Append("\"");
            sb.Append(" hierarchycolumns=\"").Append(SecurityElement.Escape(oMember.HierarchyColumns)).Append("\"");
            sb.Append(" dimensiontype=\"").Append(SecurityElement.Escape(oMember.DimensionType)).Append("\"");
            sb.Append(" parameters=\"").Append(SecurityElement.Escape(oMember.Parameters)).Append("\"");
            if (!string.IsNullOrEmpty(oMember.RangeOrVariable)) { sb.Append(" rangeorvariable=\"").Append(SecurityElement.Escape(oMember.RangeOrVariable)).Append("\""); }
            sb.Append("/>");
            return sb.ToString();
        }

        /// <summary>
        /// Reads a member written by MemberToDefinition, or a unique name.
        /// </summary>
        public static dFMember FromString(string sValue)
        {
            dFMember oMember = new dFMember();
            if (sValue != null && sValue.TrimStart().StartsWith("<"))
            {
                XmlDocument xd = new XmlDocument();
                xd.XmlResolver = null;
                xd.LoadXml(sValue);
                XmlAttributeCollection a = xd.DocumentElement.Attributes;
                oMember.Label = a["label"] == null ? "" : a["label"].Value;
                oMember.MemberId = a["id"] == null ? "" : a["id"].Value;
                oMember.LevelNumber = a["levelnumber"] == null ? 1 : Convert.ToInt32(a["levelnumber"].Value);
                oMember.isLeafMember = a["isleafmember"] == null ? 0 : Convert.ToInt32(a["isleafmember"].Value);
                oMember.Dimension = a["dimension"] == null ? "" : a["dimension"].Value;
                oMember.Hierarchy = a["hierarchy"] == null ? "" : a["hierarchy"].Value;
                oMember.HierarchyColumns = a["hierarchycolumns"] == null ? "" : a["hierarchycolumns"].Value;
                oMember.DimensionType = a["dimensiontype"] == null ? "" : a["dimensiontype"].Value;
                oMember.Parameters = a["parameters"] == null ? "" : a["parameters"].Value;
                oMember.RangeOrVariable = a["rangeorvariable"] == null ? "" : a["rangeorvariable"].Value;
            }
            else
            {
                oMember.SetLabelAndHierarchy(sValue);
            }
            return oMember;
        }

        /// <summary>
        /// Sets the member from a unique name and completes it (id, level, leaf flag, hierarchy
        /// columns) from the dimension's member table; an unknown label is left blank with id
        /// "-99".
        /// </summary>
        public static void SetMemberFromLabel(dFMember oMember, string sLabel)
        {
            oMember.SetLabelAndHierarchy(sLabel);
            if (oMember.Dimension != "")
            {
                dFGlobals.GetMemberHierarchyAttributes("", oMember);
            }
        }

        /// <summary>
        /// A label still holding its unique-name tags, e.g. "[Hierarchy].[Label]", is split into
        /// hierarchy and label (and dimension when given), then completed from the member table;
        /// an unknown label is left blank.
        /// </summary>
        public static void cRemovePropertyTags(string sApplication, dFMember oMember)
        {
            if (oMember.Label.StartsWith("["))
            {
                string sDimension = oMember.Dimension;
                oMember.SetLabelAndHierarchy(oMember.Label);
                if (oMember.Dimension == "") { oMember.Dimension = sDimension; }
            }
            dFGlobals.GetMemberHierarchyAttributes(sApplication, oMember);
        }

        #endregion
    }

    /// <summary>
    /// The few member fields the grid-range and ribbon lookups need.
    /// </summary>
    public class dFMemberLite
    {
        public string Hierarchy = "";
        public string Label = "";
        public string MemberId = "";
        public int LevelNumber = 1;
        public int isLeafMember = 0;
    }

    /// <summary>
    /// The member list of one slicer dimension.
    /// </summary>
    public class dFSlice : CloneableList<dFMember>
    {
    }
}
