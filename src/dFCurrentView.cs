/*
 * Holds a report's current selection (the slicer): for each dimension name, a list of selected
 * members, plus the names of the dimensions that act as time, time data view, account and measure.
 * Members come in one at a time or as a whole list through SetSlicer, in bulk from a <cv> XML
 * string through SetSlicerXML, or from another slicer through MergeSlicer. GetSlicerXML writes
 * them back out in the same <cv><member/> shape. Every way in passes through SetSlicer, which sets
 * the role fields from the member's DimensionType, and both XML methods may look dimensions up in
 * the current application's dimension info in dFGlobals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace pelroNix
{
    public partial class dFCurrentView
    {
        /// <summary>
        /// Each role field holds a dimension name and stays empty until a member of that
        /// DimensionType is set; a later member of the same type in another dimension overwrites
        /// the name.
        /// </summary>
        public string dFAccountDimension = "";
        public string dFTDVDimension = "";
        public string dFTimeDimension = "";
        public string dFMeasureDimension = "";
        /// <summary>
        /// Reused by every SetSlicerXML call; LoadXml replaces its content each time.
        /// </summary>
        private XmlDocument oXmlDocument = new XmlDocument();
        /// <summary>
        /// Keyed by dimension name; each list keeps the order in which members were added, and
        /// GetSlicerXML writes them in that order.
        /// </summary>
        public CloneableDictionary<string, CloneableList<dFMember>> Slicer = new CloneableDictionary<string, CloneableList<dFMember>>();
        public dFCurrentView()
        {
        }
        /// <summary>
        /// Copy constructor: the role names are copied, and the slicer is taken from Slicer.Clone()
        /// rather than sharing the source's reference.
        /// </summary>
        public dFCurrentView(dFCurrentView oCVClone)
        {
            this.dFAccountDimension = oCVClone.dFAccountDimension;
            this.dFTimeDimension = oCVClone.dFTimeDimension;
            this.dFTDVDimension = oCVClone.dFTDVDimension;
            this.dFMeasureDimension = oCVClone.dFMeasureDimension;
            this.Slicer = oCVClone.Slicer.Clone();

        }
        /// <summary>
        /// Appends without checking for duplicates, so a member added twice appears twice and is
        /// written twice by GetSlicerXML. DimensionType values other than the four below, such as
        /// "Generic", leave the role fields unchanged.
        /// </summary>
        public CloneableList<dFMember> SetSlicer(dFMember oMember)
        {
            if (!this.Slicer.Keys.Contains(oMember.Dimension))
                this.Slicer.Add(oMember.Dimension, new CloneableList<dFMember>());
            this.Slicer[oMember.Dimension].Add(oMember);

            switch (oMember.DimensionType)
            {
                case "Time":
                    this.dFTimeDimension = oMember.Dimension;
                    break;
                case "TimeDataView":
                    this.dFTDVDimension = oMember.Dimension;
                    break;
                case "Account":
                    this.dFAccountDimension = oMember.Dimension;
                    break;
                case "Measure":
                    this.dFMeasureDimension = oMember.Dimension;
                    break;
            }
            return this.Slicer[oMember.Dimension];
        }
        /// <summary>
        /// Replaces the whole list with a clone of the source and takes the role from its first
        /// member, so the source must hold at least one member or indexing [0] throws.
        /// </summary>
        public CloneableList<dFMember> SetSlicer(string sDimension, CloneableList<dFMember> oSrcMemberList)
        {
            if (!this.Slicer.Keys.Contains(sDimension))
                this.Slicer.Add(sDimension, oSrcMemberList.Clone());
            else
                this.Slicer[sDimension] = oSrcMemberList.Clone();
            switch (this.Slicer[sDimension][0].DimensionType)
            {
                case "Time":
                    this.dFTimeDimension = sDimension;
                    break;
                case "TimeDataView":
                    this.dFTDVDimension = sDimension;
                    break;
                case "Account":
                    this.dFAccountDimension = sDimension;
                    break;
                case "Measure":
                    this.dFMeasureDimension = sDimension;
                    break;
            }
            return this.Slicer[sDimension];
        }
        /// <summary>
        /// Writes the selection as &lt;cv&gt;&lt;member .../&gt;...&lt;/cv&gt;. The label, id, range
        /// or variable and parameters are escaped; the other attribute values are appended as
        /// they are, so quotes or angle brackets in them produce invalid XML.
        /// </summary>
        public string GetSlicerXML(Boolean bFullDetail, Boolean bFetch)
        {
            StringBuilder sbScript = new StringBuilder(256);
            sbScript.Append("<cv>");
            foreach (var Axis in this.Slicer)
            {
                // A dimension whose first member is the "<Current View Member>" placeholder is
                // left out entirely, whatever its other members are.
                if (Axis.Value[0].Label != "<Current View Member>")
                {
                    for (int i = 0; i < Axis.Value.Count; i++)
                    {
                        // In full detail, a plain member (no @Variable: or @Range: marker) whose
                        // hierarchy is unknown to its dimension is switched to the dimension's
                        // first hierarchy. This changes the stored member, not just the output,
                        // and lets the hierarchycolumns lookup further down find its key.
                        if (bFullDetail)
                        {
                            if (!Axis.Value[i].RangeOrVariable.Contains("@Variable:"))
                            {
                                if (!Axis.Value[i].RangeOrVariable.Contains("@Range:"))
                                {
                                    if (!dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo[Axis.Value[i].Dimension].HierarchyColumns.ContainsKey(Axis.Value[i].Hierarchy))
                                    {
                                        Axis.Value[i].Hierarchy = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo[Axis.Value[i].Dimension].HierarchyColumns.Keys.First();
                                    }
                                }
                            }
                        }
                        sbScript.Append("<member label=\"")
                            .Append(Axis.Value[i].GetMemberLabelWithAttributes(bFullDetail))
                            .Append("\" id=\"")
                            .Append(dFGlobals.XMLValue(Axis.Value[i].MemberId))
                            .Append("\"");
                        if (!string.IsNullOrEmpty(Axis.Value[i].RangeOrVariable))
                            sbScript.Append(" rangeorvariable=\"")
                                .Append(dFGlobals.XMLValue(Axis.Value[i].RangeOrVariable))
                                .Append("\" ");
                        // Time members always carry type, level and leaf flag, other members only
                        // in full detail. The type written comes from the application's dimension
                        // info, not from the member's own DimensionType. The non-short-circuit |
                        // has only two booleans to evaluate.
                        if (Axis.Value[i].DimensionType == "Time" | bFullDetail)
                        {
                            sbScript.Append(" dimensiontype=\"")
                                .Append(dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo[Axis.Value[i].Dimension].Type)
                                .Append("\" levelnumber=\"")
                                .Append(Axis.Value[i].LevelNumber)
                                .Append("\" isleafmember=\"")
                                .Append(Axis.Value[i].isLeafMember)
                                .Append("\"");
                            // bFetch leaves out the hierarchy columns here and, below, writes the
                            // account sign instead of dimension and hierarchy. For example, a
                            // full-detail fetch of an Account member writes sign but no dimension,
                            // hierarchy or hierarchycolumns.
                            if (!bFetch)
                            {
                                sbScript.Append(" hierarchycolumns=\"")
                                    .Append(dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo[Axis.Value[i].Dimension].HierarchyColumns[Axis.Value[i].Hierarchy])
                                    .Append("\"");
                            }
                        }
                        if (bFullDetail)
                        {
                            if (!bFetch)
                            {
                                sbScript.Append(" dimension=\"")
                                        .Append(Axis.Value[i].Dimension)
                                        .Append("\" hierarchy=\"")
                                        .Append(Axis.Value[i].Hierarchy)
                                        .Append("\"");
                            }
                            else
                            {
                                if (Axis.Value[i].DimensionType == "Account")
                                {
                                    sbScript.Append(" sign=\"").Append(Axis.Value[i].Sign);
                                    sbScript.Append("\"");
                                }
                            }
                        }
                        if (!string.IsNullOrEmpty(Axis.Value[i].Parameters))
                            sbScript.Append(" parameters=\"")
                                .Append(dFGlobals.XMLValue(Axis.Value[i].Parameters))
                                .Append("\"");
                        sbScript.Append("/>");
                    }
                }
            }
            sbScript.Append("</cv>");
            return sbScript.ToString();
        }
        public Boolean MultipleMembersPerDim;
        public Boolean EvaluatePropertyFilter;
        public Boolean SetSlicerXML(string sXML, Boolean bFullDetail)
        {
            dFMember oMember;
            try
            {
                // A parse error throws here, before Clear, so the previous slicer survives and
                // false is returned. An error later in the loop also returns false, but leaves the
                // slicer partly rebuilt.
                this.oXmlDocument.LoadXml(sXML);
                this.Slicer.Clear();
                XmlNodeList xMembers = this.oXmlDocument.SelectNodes("//cv/member");
                for (int i = 0; i < xMembers.Count; i++)
                {
                    oMember = new dFMember();
                    // label and id are required: if either is missing, GetNamedItem returns null
                    // and the method returns false. Optional attributes default to level 1, leaf 0
                    // and empty range and parameters.
                    oMember.SetLabelAndHierarchy(xMembers[i].Attributes.GetNamedItem("label").Value);
                    oMember.MemberId = xMembers[i].Attributes.GetNamedItem("id").Value;
                    oMember.LevelNumber = (xMembers[i].Attributes["levelnumber"] == null) ? 1 : Convert.ToInt32(xMembers[i].Attributes.GetNamedItem("levelnumber").Value);
                    oMember.isLeafMember = (xMembers[i].Attributes["isleafmember"] == null) ? 0 : Convert.ToInt32(xMembers[i].Attributes.GetNamedItem("isleafmember").Value);
                    oMember.RangeOrVariable = (xMembers[i].Attributes["rangeorvariable"] == null) ? "" : xMembers[i].Attributes.GetNamedItem("rangeorvariable").Value;
                    oMember.Parameters = (xMembers[i].Attributes["parameters"] == null) ? "" : xMembers[i].Attributes.GetNamedItem("parameters").Value;
                    if (bFullDetail)
                    {
                        if (oMember.RangeOrVariable.StartsWith("@Property:"))
                            this.EvaluatePropertyFilter = true;
                        oMember.DimensionType = (xMembers[i].Attributes["dimensiontype"] == null) ? "Generic" : xMembers[i].Attributes.GetNamedItem("dimensiontype").Value;
                        oMember.HierarchyColumns = (xMembers[i].Attributes["hierarchycolumns"] == null) ? "Label" : xMembers[i].Attributes.GetNamedItem("hierarchycolumns").Value;
                        oMember.Sign = (xMembers[i].Attributes["sign"] == null) ? 1 : Convert.ToInt32(xMembers[i].Attributes.GetNamedItem("sign").Value);
                        // In the add-in, the current application's dimension info overrides the
                        // type and hierarchy columns read from the XML. A failed lookup is
                        // ignored; if only the hierarchy lookup fails, the type has already been
                        // replaced while the hierarchy columns keep the XML value.
                        if (dFGlobals.isAddin == true)
                        {
                            try
                            {
                                oMember.DimensionType = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo[oMember.Dimension].Type;
                                oMember.HierarchyColumns = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo[oMember.Dimension].HierarchyColumns[oMember.Hierarchy];
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    else
                    {
                        // Without full detail, members of dimensions unknown to the current
                        // application are dropped silently. A hierarchy missing from the
                        // hierarchy-columns map throws and makes the whole call return false.
                        if (!dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo.ContainsKey(oMember.Dimension))
                            continue;
                        oMember.DimensionType = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo[oMember.Dimension].Type;
                        Dictionary<String, String> oHCs = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].GetHierarchyColumns(oMember.Dimension);
                        if (oHCs != null)
                            oMember.HierarchyColumns = oHCs[oMember.Hierarchy];
                    }
                    if (!this.Slicer.ContainsKey(oMember.Dimension))
                        this.Slicer.Add(oMember.Dimension, new CloneableList<dFMember>());
                    else
                        this.MultipleMembersPerDim = true;
                    this.Slicer[oMember.Dimension].Add(oMember);
                    // Setting the list again through SetSlicer, with a clone of itself, is what
                    // updates the role fields from the dimension's first member.
                    this.SetSlicer(oMember.Dimension, this.Slicer[oMember.Dimension]);
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Adds only the dimensions this slicer lacks; dimensions already present keep their own
        /// members. Empty lists and lists headed by the "&lt;Current View Member&gt;" placeholder
        /// are skipped. Example: if this slicer has Time and the source has Time and Account, only
        /// Account is copied.
        /// </summary>
        public void MergeSlicer(CloneableDictionary<string, CloneableList<dFMember>> SrcSlicer)
        {
            foreach (var Axis in SrcSlicer)
            {
                if (!this.Slicer.Keys.Contains(Axis.Key))
                {
                    if (Axis.Value.Count > 0)
                    {
                        if (Axis.Value[0].Label != "<Current View Member>")
                        {
                            SetSlicer(Axis.Key, Axis.Value.Clone());
                        }
                    }
                }
            }
        }
    }
}
