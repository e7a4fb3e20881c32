/*
 * Converts a publishing book's settings to and from XML. GetXML writes a root element whose
 * attributes hold the book-level options, followed by the book's email, fixed filters, reports and
 * workbooks; each workbook repeats that email/fixed-filter/report layout and adds its dynamic
 * filters. ReadDynamicFilters, ReadReports and FillEmail rebuild those collections from XML nodes
 * using the same attribute names the writers emit. Booleans written through string formatting come
 * out as "True"/"False", which Convert.ToBoolean accepts on the way back. The UseCachedReports
 * setting is read on both sides to decide the leaf-exclusion flag of dynamic filters.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Xml;
using Helpers;

namespace pelroNix
{
    public partial class dFBook
    {
        /// <summary>
        /// Rebuilds oFilters from the given dynfilter nodes, keyed by each filter's GUID. The
        /// filter-level attributes are read without a presence check, so each one must be present
        /// and convertible or the read stops with an exception.
        /// </summary>
        void ReadDynamicFilters(Dictionary<string, dFDynamicFilter> oFilters, XmlNodeList oNodes)
        {
            // Clearing first means a read that fails part way leaves only the filters added before
            // the failure.
            oFilters.Clear();

            for (int i = 0; i < oNodes.Count; i++)
            {
                dFDynamicFilter x = new dFDynamicFilter();
                x.GUID = oNodes[i].Attributes.GetNamedItem("guid").Value.ToString();
                x.Dimension = oNodes[i].Attributes.GetNamedItem("dimension").Value.ToString();
                x.Type = oNodes[i].Attributes.GetNamedItem("type").Value.ToString();
                x.NamedRange = oNodes[i].Attributes.GetNamedItem("namedrange").Value.ToString();
                x.IterateToSheets = Convert.ToBoolean(oNodes[i].Attributes.GetNamedItem("tosheets").Value);
                x.ExpandLevels = Convert.ToInt32(oNodes[i].Attributes.GetNamedItem("expandlevels").Value);
                x.ExcludeCurrentMember = Convert.ToBoolean(oNodes[i].Attributes.GetNamedItem("excurrmbr").Value);
                x.IncludeParentLevelMembers = Convert.ToBoolean(oNodes[i].Attributes.GetNamedItem("incparentmbrs").Value);

                // A missing xleaf attribute counts as true when cached reports are on; with
                // caching off the flag is always false, matching what BuildDynamicFilterXml
                // writes.
                if (UseCachedReports)
                    x.CacheExcludeLeafMembers =
                        oNodes[i].Attributes["xleaf"] == null
                            ? true //this is a first version of dFCVs cached on a client
                            : Convert.ToBoolean(oNodes[i].Attributes.GetNamedItem("xleaf").Value);
                else
                    x.CacheExcludeLeafMembers = false;

                // Members are read from the members/member children, the layout produced by
                // BuildDynamicFilterXml.
                XmlNodeList oMembers = oNodes[i].SelectNodes("members/member");
                for (int j = 0; j < oMembers.Count; j++)
                {
                    // Any exception while reading, converting or adding one member skips only that
                    // member; the filter keeps the others.
                    try
                    {
                        dFMember oMbr = new dFMember();
                        oMbr.Fill(oMembers[j].Attributes.GetNamedItem("dimension").Value,
                            oMembers[j].Attributes.GetNamedItem("hierarchy").Value,
                            oMembers[j].Attributes.GetNamedItem("label").Value,
                            oMembers[j].Attributes.GetNamedItem("id").Value,
                            Convert.ToInt32(oMembers[j].Attributes.GetNamedItem("levelnumber").Value),
                            Convert.ToInt32(oMembers[j].Attributes.GetNamedItem("isleafmember").Value),
                            oMembers[j].Attributes.GetNamedItem("hierarchycolumns").Value,
                            oMembers[j].Attributes.GetNamedItem("dimensiontype").Value,
                            oMembers[j].Attributes.GetNamedItem("parameters").Value);
                        // Members are keyed by Label, so two members with the same label cannot
                        // both be kept.
                        x.MemberList.Add(oMbr.Label, oMbr);
                    }
                    catch (Exception)
                    {
                    }
                }
                // Dictionary.Add throws on a GUID already present, which ends the whole read.
                oFilters.Add(x.GUID, x);
            }
        }



        /// <summary>
        /// Rebuilds oDeliverables from ws nodes, keeping document order because OrderedDictionary
        /// preserves insertion order.
        /// </summary>
        void ReadReports(OrderedDictionary oDeliverables, XmlNodeList oNodes)
        {
            oDeliverables.Clear();
            for (int i = 0; i < oNodes.Count; i++)
            {
                dFBookReport x = new dFBookReport();
                x.WorkbookPath = oNodes[i].Attributes.GetNamedItem("srcwbpath").Value.ToString();
                x.WorkbookName = oNodes[i].Attributes.GetNamedItem("srcwb").Value.ToString();
                x.SheetName = oNodes[i].Attributes.GetNamedItem("srcws").Value.ToString();
                x.FileGUID = oNodes[i].Attributes.GetNamedItem("guid").Value.ToString();
                x.Disabled = Convert.ToBoolean(oNodes[i].Attributes.GetNamedItem("disabled").Value);
                // Older XML without wstemplate falls back to the sheet name, and without lib the
                // report opens from the library.
                x.WorksheetNameTemplate = oNodes[i].Attributes["wstemplate"] == null ? x.SheetName : oNodes[i].Attributes.GetNamedItem("wstemplate").Value.ToString();
                x.OpenFromLibrary = oNodes[i].Attributes["lib"] == null ? true : Convert.ToBoolean(oNodes[i].Attributes.GetNamedItem("lib").Value);

                // The key is rebuilt from path, workbook and sheet and is never written to XML;
                // for example path C:\R, workbook a.xlsx and sheet S1 give "[C:\R\a.xlsx]S1". Two
                // reports with the same key make Add throw.
                string sReportID = "[" + x.WorkbookPath + "\\" + x.WorkbookName + "]" + x.SheetName;

                oDeliverables.Add(sReportID, x);
            }
        }


        /// <summary>
        /// Reads the email child of oNode into x; the message comes from the element text, which
        /// the parser returns unescaped.
        /// </summary>
        void FillEmail(dFBookEmail x, XmlNode oNode)
        {
            XmlNode n = oNode.SelectSingleNode("email");
            x.Sendto = n.Attributes.GetNamedItem("sendto").Value;
            x.Subject = n.Attributes.GetNamedItem("subject").Value;
            x.Message = n.InnerText;
        }


        /// <summary>
        /// Serializes the whole book; the order of sections here is the order they appear under the
        /// root element.
        /// </summary>
        public string GetXML()
        {
            StringBuilder s = new StringBuilder();
            // Only the path and list label go through XMLValue; the remaining values are booleans
            // written as "True"/"False".
            s.AppendFormat("<dfbookpublisher publishpath=\"{0}\" outline=\"{1}\" fileindex=\"{2}\" clearfolder=\"{3}\" email=\"{4}\" dflist=\"{5}\" cache=\"{6}\">",
                dFGlobals.XMLValue(this.PublishPath),
                this.CreateOutline,
                this.CreatePublishedFileIndex,
                this.ClearFolder,
                this.EmailReports,
                dFGlobals.XMLValue(this.ZallaNorListLabel),
                this.UseCachedReports
                );
            s.Append(FormatEmailXml(this.Email));
            // Fixed filters are written as the view's own <cv> XML (GetSlicerXML), not the
            // dynamic-filter format below, so they are read back as a current view.
            s.AppendFormat("<fixedfilters model=\"{0}\">", dFGlobals.XMLValue(this.FixedFilters.Model));
            s.Append(this.FixedFilters.FilterView.GetSlicerXML(false, false));
            s.Append("</fixedfilters>");

            s.Append(BuildReportsXml(this.Reports));
            s.Append(BuildWorkbooksXml(this.Workbooks));
            s.Append("</dfbookpublisher>");

            return s.ToString();
        }

        /// <summary>
        /// Produces one email element with sendto and subject as attributes and the message as
        /// escaped element text, the form FillEmail reads.
        /// </summary>
        string FormatEmailXml(dFBookEmail x)
        {
            return string.Format("<email sendto=\"{0}\" subject=\"{1}\">{2}</email>",
                dFGlobals.XMLValue(x.Sendto), dFGlobals.XMLValue(x.Subject), dFGlobals.XMLValue(x.Message));
        }

        /// <summary>
        /// Wraps each workbook's XML in a wbs element, in the dictionary's insertion order.
        /// </summary>
        string BuildWorkbooksXml(OrderedDictionary x)
        {
            string s = "";
            s += "<wbs>";
            foreach (System.Collections.DictionaryEntry o in x)
            {
                s += BuildWorkbookXml(((dFBookWorkbook)o.Value));
            }
            s += "</wbs>";
            return s;
        }

        /// <summary>
        /// Emits a wb element with the same email, fixed-filter and report sections as the book
        /// root, plus the workbook's dynamic filters.
        /// </summary>
        string BuildWorkbookXml(dFBookWorkbook x)
        {
            StringBuilder s = new StringBuilder();
            s.AppendFormat("<wb pfilename=\"{0}\" guid=\"{1}\" output=\"{2}\" disabled=\"{3}\" createindexpublishedws=\"{4}\" sortwstabs=\"{5}\">",
                dFGlobals.XMLValue(x.PublishFileName), x.GUID, x.OutputFormat, x.Disabled, x.CreateIndexPublishedWS, x.SortWSTabs);
            s.Append(FormatEmailXml(x.Email));
            s.AppendFormat("<fixedfilters model=\"{0}\">", dFGlobals.XMLValue(x.FixedFilters.Model));
            s.Append(x.FixedFilters.FilterView.GetSlicerXML(false, false));
            s.Append("</fixedfilters>");

            s.Append(BuildDynamicFiltersXml(x.DynamicFilters));
            s.Append(BuildReportsXml(x.Reports));
            s.Append("</wb>");

            return s.ToString();
        }

        /// <summary>
        /// Wraps each dynamic filter's XML in a dynfilters element; an empty dictionary gives an
        /// empty wrapper.
        /// </summary>
        string BuildDynamicFiltersXml(Dictionary<string, dFDynamicFilter> x)
        {
            string s = "";
            s += "<dynfilters>";
            foreach (KeyValuePair<string, dFDynamicFilter> o in x)
            {
                s += BuildDynamicFilterXml(o.Value);
            }
            s += "</dynfilters>";
            return s;
        }

        string BuildDynamicFilterXml(dFDynamicFilter df)
        {
            StringBuilder s = new StringBuilder();

            // This changes the filter object itself, not just the output, so the in-memory flag
            // matches what was written.
            if (!UseCachedReports)
                df.CacheExcludeLeafMembers = false;


            // Attribute names match those read in ReadDynamicFilters; only the dimension is
            // escaped here.
            s.Append(string.Format("<dynfilter guid=\"{0}\" dimension=\"{1}\" type=\"{2}\" namedrange=\"{3}\" tosheets=\"{4}\" expandlevels=\"{5}\" excurrmbr=\"{6}\" incparentmbrs=\"{7}\" xleaf=\"{8}\">",
                df.GUID, dFGlobals.XMLValue(df.Dimension), df.Type, df.NamedRange, df.IterateToSheets, df.ExpandLevels, df.ExcludeCurrentMember, df.IncludeParentLevelMembers, df.CacheExcludeLeafMembers));

            s.Append("<members>");
            foreach (System.Collections.DictionaryEntry o in df.MemberList)
            {
                dFMember m = (dFMember)o.Value;
                // The text attributes are escaped; ReadDynamicFilters reads them back as they were.
                s.Append("<member label=\"" + dFGlobals.XMLValue(m.Label) + "\" ");
                s.Append("id=\"" + dFGlobals.XMLValue(m.MemberId) + "\" ");
                // ReadDynamicFilters converts levelnumber and isleafmember with Convert.ToInt32,
                // so both must be written as integer text.
                s.Append("levelnumber=\"" + m.LevelNumber + "\" ");
                s.Append("isleafmember=\"" + m.isLeafMember + "\" ");
                s.Append("dimension=\"" + dFGlobals.XMLValue(m.Dimension) + "\" ");
                s.Append("hierarchy=\"" + dFGlobals.XMLValue(m.Hierarchy) + "\" ");
                s.Append("hierarchycolumns=\"" + dFGlobals.XMLValue(m.HierarchyColumns) + "\" ");
                s.Append("dimensiontype=\"" + dFGlobals.XMLValue(m.DimensionType) + "\" ");
                s.Append("parameters=\"" + dFGlobals.XMLValue(m.Parameters) + "\" ");
                s.Append("/>");
            }
            s.Append("</members>");
            s.Append("</dynfilter>");
            return s.ToString();
        }

        /// <summary>
        /// Writes one self-closing ws element per report, in dictionary order, with the attribute
        /// names ReadReports expects.
        /// </summary>
        string BuildReportsXml(OrderedDictionary x)
        {
            string s = "";
            s += "<reports>";
            foreach (System.Collections.DictionaryEntry o in x)
            {
                dFBookReport y = (dFBookReport)((o.Value));
                s += string.Format("<ws srcwbpath=\"{0}\" srcwb=\"{1}\" srcws=\"{2}\" guid=\"{3}\" wstemplate=\"{4}\" lib=\"{5}\" disabled=\"{6}\"/>",
                    dFGlobals.XMLValue(y.WorkbookPath), dFGlobals.XMLValue(y.WorkbookName), dFGlobals.XMLValue(y.SheetName), y.FileGUID,
                    dFGlobals.XMLValue(y.WorksheetNameTemplate), y.OpenFromLibrary, y.Disabled);
            }
            s += "</reports>";
            return s;
        }
    }
}
