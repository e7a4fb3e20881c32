using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Data;
using System.Text.RegularExpressions;
using System.Security;
using Helpers;

namespace pelroNix
{
    /// <summary>
    /// Converts one legacy report definition into the new report XML. All working state is held in
    /// static fields that setup resets, so conversions must not run at the same time or overlap.
    /// </summary>
    public class dFReportConverter
    {
        /// <summary>
        /// Template for a padding cell. Its action "Blank" is how appendBlankCell recognises a line
        /// that already starts with padding and skips it.
        /// </summary>
        static readonly string pubEmptyCell = "<cell action=\"Blank\" dimension=\"\" propertyname=\"Label\"><cv></cv><expand levels=\"0\" indent=\"0\" drilllevels=\"0\" memberdisplay=\"Current\" suppresszero=\"True\" timeoffset=\"\" rangename=\"\"/></cell>";
        /// <summary>
        /// Indexed by the legacy "parflag" attribute, so only 0, 1 and 2 are valid. For example,
        /// parflag "1" gives memberdisplay "ParentBefore".
        /// </summary>
        static readonly string[] pubParFlag = { "Current", "ParentBefore", "ParentAfter" };
        /// <summary>
        /// Indexed by the legacy "timeoffsettype" attribute. Index 0 yields an empty prefix, so
        /// type "0" with offset "-1" becomes "(-1)".
        /// </summary>
        static readonly string[] pubTimeOffset = { "", "Period", "Year", "Quarter", "Month" };
        /// <summary>
        /// Maps legacy property ids to new property names. Any id not listed here is written as
        /// "Description".
        /// </summary>
        static readonly Dictionary<string, string> pubPropertyIDs = new Dictionary<string, string>() {{"NAME", "Label"}, {"DESCRIPTION", "Description"}, {"ISBASELEVEL", "isLeafMember"}, {"LEVEL_NUMBER", "LevelNumber"}, {"MEMBER_KEY", "MemberId"}, {"PRODUCTFAMILY", "ProductFamily"}, {"CURRENCY", "Currency"}, {"ELIM", "Elim"}};

        /// <summary>
        /// The output being built. It is replaced by the reparsed and padded document at the end of
        /// updateMeasureSuppressZero.
        /// </summary>
        static StringBuilder pubStrBld;
        static XmlDocument pubXMLdoc;
        static string pubModel;
        /// <summary>
        /// This is the caller's own list, not a copy, so every warning added during conversion
        /// lands directly in the list passed to newXML.
        /// </summary>
        static List<string> pubWarnings;
        static bool pubHasFormula;
        /// <summary>
        /// Property and heading cells from column nodes. They are held back until the whole
        /// document exists, then attached to member cells.
        /// </summary>
        static List<PendingCell> pubColMeasures;
        static List<PendingCell> pubRowMeasures;
        /// <summary>
        /// Counts unrecognised row nodes seen before any real row cell. It sets how many blank
        /// cells are prepended to each column.
        /// </summary>
        static int pubColCount;
        /// <summary>
        /// Counts unrecognised column nodes seen before any real column cell. It sets how many
        /// blank cells are prepended to each row.
        /// </summary>
        static int pubRowCount;

        /// <summary>
        /// The sections are appended in the order the new format expects. The closing tag must be
        /// written before updateMeasureSuppressZero, because that step parses the whole string as
        /// XML.
        /// </summary>
        public static string newXML(string oldXML, string nameRange, bool hasformula, ref List<string> conversionwarnings)
        {
            // Setup
            setup(oldXML, hasformula, ref conversionwarnings);

            // Start report output
            pubStrBld.Append(string.Format("<report ver=\"{0}\" type=\"Report\" reportmodel=\"{1}\">", 1, SecurityElement.Escape(pubModel)));

            // Extract reportKey
            pubStrBld.Append(getReportKey(pubXMLdoc.SelectNodes("//reportdef/reportkey/mbr")));

            // Extract range (named range in Excel)
            pubStrBld.Append("<range>" + nameRange + "</range>");

            // Extract headings
            extractHeaders();

            // Extract rows
            extractRows();

            // Extract columns
            extractColumns();

            // Output empty tuples node
            pubStrBld.Append("<tuples></tuples>");

            // Write closing tag
            pubStrBld.Append("</report>");

            // Update expand suppresszero for measure cells
            updateMeasureSuppressZero();

            // The returned string is the reparsed document, not the raw builder contents.
            return pubStrBld.ToString();
        }

        /// <summary>
        /// Initialize variables for the "conversion" process.
        /// </summary>
        static void setup(string oldXML, bool hasformula, ref List<string> conversionwarnings)
        {
            // Clear contents since this converter keeps its state in static fields.
            pubStrBld = new StringBuilder();
            // Each call gets a fresh document and builder, so output from a previous conversion
            // cannot leak into this one.
            pubXMLdoc = new XmlDocument();
            // With no resolver, external DTDs or entities referenced in the legacy XML are not
            // fetched while loading.
            pubXMLdoc.XmlResolver = null;

            // Assigned by reference, so warnings accumulate in the caller's list.
            pubWarnings = conversionwarnings;
            pubHasFormula = hasformula;
            pubColMeasures = new List<PendingCell>();
            pubRowMeasures = new List<PendingCell>();
            pubColCount = 0;
            pubRowCount = 0;

            // Load old XML
            pubXMLdoc.LoadXml(oldXML);
            XmlNode modelNode = pubXMLdoc.SelectSingleNode("//reportdef/reportkey/model");
            // A model element with no id becomes "<Current Model>". A missing model element
            // becomes "", and the dimension lookups then filter on the dimension name alone.
            pubModel = (modelNode != null) ? getAttr(modelNode.Attributes["id"], "<Current Model>") : "";
        }

        /// <summary>
        /// Extracts report key details from the old XML file and returns it as a string. This "string" (reportKey) is placed at the start of the new XML.
        /// </summary>
        static string getReportKey(XmlNodeList mbrlist)
        {
            // The output is always wrapped in <cv>. An empty member list, or a list where every
            // member is skipped, still yields "<cv></cv>".
            StringBuilder sb1 = new StringBuilder();
            sb1.Append("<cv>");

            // Get the reportkey members
            foreach (XmlNode mbr in mbrlist)
            {
                // A key looks like "[Entity].[H1].&[100]". The regex below collects the text
                // inside each bracket pair, here "Entity", "H1" and "100", in that order.
                string memberKey = getAttr(mbr.Attributes["id"], "");

                // Retrieve dimension, hierarchy, and member caption.
                MatchCollection matches = Regex.Matches(memberKey, @"(?<=\[)[^]]*(?=\])"); // Text between square brackets
                string dimension = (matches.Count >= 1) ? matches[0].Value : "";
                string hierarchy = (matches.Count >= 2) ? matches[1].Value : "";
                // The caption, not the bracketed text, is the key used to find the member row.
                string caption = getAttr(mbr.Attributes["caption"], "");

                // Older client versions do not include the '[' and ']' brackets around the member name. So we search for the last '&' sign in the MEMBER_KEY attribute.
                int andLastIndex = memberKey.LastIndexOf('&');

                // Find the dimension type using the dimension name. Fall back to "Generic" if not found.
                DataTable DIMENSIONS = dFGlobals.GetApplicationData("DIMENSIONS", dimension);
                // The model filter is only applied when a model was named. The first matching row
                // supplies the dimension type.
                DataRow[] dr;
                if (pubModel == "")
                    dr = DIMENSIONS.Select("Dimension = '" + dimension + "'");
                else
                    dr = DIMENSIONS.Select("Model = '" + pubModel + "' AND Dimension = '" + dimension + "'");
                string dimt = (dr.Length != 0) ? getval(DIMENSIONS, dr[0], "dimensiontype") : "Generic";

                // For "[Entity].[H1].&[100]" the prefix becomes "[Entity].[H1]." and the caption
                // is added below. A key with no '&' is kept whole with "." appended.
                string prefix = (andLastIndex != -1) ? memberKey.Substring(0, andLastIndex) : memberKey + ".";

                // Measures are reported and left out, so a key made only of measures produces an
                // empty <cv>.
                if (dimension.Equals("Measures"))
                {
                    pubWarnings.Add("(CV Error) Measures dimension is not currently supported.");
                    // Let's not try to export what we don't support. These measures don't really belong in the report key anyway!
                }
                else
                {
                    // Defaults to the "Label" column unless a hierarchy row names other columns.
                    string hierarchyColumns = "Label";

                    // If a hierarchy is given, look it up in the dimension hierarchies. This helps to determine if the hypcube is calc member or not.
                    DataRow[] hsrow;
                    DataTable al;
                    if (hierarchy != "")
                    {
                        al = dFGlobals.GetApplicationData("DIMHIERARCHYLIST", dimension);
                        // The hierarchy name is matched against the Label column of the
                        // dimension's hierarchy list.
                        hsrow = al.Select("[Label] = '" + hierarchy + "'");
                        if (hsrow != null && hsrow.Length != 0)
                            hierarchyColumns = hsrow[0]["HierarchyColumns"].ToString();
                        else
                        {
                            // An unknown hierarchy is skipped with a warning, except when the
                            // dimension type is TimeDataView, or when both the type and the
                            // hierarchy are "Scenario".
                            if (!dimt.Equals("Scenario") || !hierarchy.Equals("Scenario"))
                            {
                                if (!dimt.Equals("TimeDataView"))
                                {
                                    pubWarnings.Add("(CV Error) Not found: hierarchy [" + hierarchy + "] in dimension [" + dimension + "]");
                                    // Skips only this member; the remaining key members are still
                                    // processed.
                                    continue;
                                }
                            }

                            // Time/Scenario Dimension has no predefined hierarchies so hierarchy returned is blank. Set it to a fixed "[]" string. This is from the legacy converter. Left in code just in case of backward compatibility issues.
                            hierarchy = "";
                            hierarchyColumns = "Label";
                            // For these dimensions the label becomes "[Dim].[].[caption]", and
                            // member rows are looked up under the dimension name alone.
                            prefix = string.Format("[{0}].[].", dimension);
                        }
                    }
                    else
                    {
                        hierarchyColumns = "Label"; // By default, all hierarchies use "Label". Future: Read HierarchyColumn and process multiple columns if there are more than one.
                    }

                    // Combine prefix and caption
                    prefix = prefix + "[" + caption + "]";

                    // Retrieve fields
                    string currTable = "DIMENSIONMEMBERS";
                    // The member table is cached per "Dimension.Hierarchy", or per dimension when
                    // there is no hierarchy.
                    string key = hierarchy != "" ? dimension + "." + hierarchy : dimension;
                    DataTable dmt = dFGlobals.GetApplicationData(currTable, key);
                    // Rows.Find needs the member table to have a primary key; here that key is
                    // matched against the caption.
                    DataRow row = dmt.Rows.Find(caption);
                    if (row == null)
                    {
                        pubWarnings.Add("(CV Error) Could not find member [" + caption + "] in dimension [" + dimension + "]");
                    }
                    else
                    {
                        // These column names must exist in the member table; getval throws if one
                        // is missing.
                        string isLeafMember = getval(dmt, row, "isLeafMember");
                        string levelNumber = getval(dmt, row, "LevelNumber");
                        string memberid = getval(dmt, row, "MemberId");
                        sb1.Append("<member");
                        sb1.Append(" label=\"" + prefix + "\"");
                        sb1.Append(" id=\"" + memberid + "\"");
                        sb1.Append(" levelnumber=\"" + levelNumber + "\"");
                        sb1.Append(" isleafmember=\"" + isLeafMember + "\"");
                        sb1.Append(" dimension=\"" + dimension + "\"");
                        sb1.Append(" hierarchy=\"" + hierarchy + "\"");
                        sb1.Append(" hierarchycolumns=\"" + hierarchyColumns + "\"");
                        sb1.Append(" dimensiontype=\"" + dimt + "\"");
                        sb1.Append(" parameters=\"\"/>");
                    }
                }
            }
            sb1.Append("</cv>");
            return sb1.ToString();
        }

        /// <summary>
        /// Extract headers from the old XML and write output to the new XML.
        /// </summary>
        static void extractHeaders()
        {
            // The headings section is always written, even when the legacy XML has no header rows.
            pubStrBld.Append("<headings>");
            foreach (XmlNode hrow in pubXMLdoc.SelectNodes("//reportdef/headers/hrow"))
            {
                pubStrBld.Append("<header");
                // Header text is passed through stringWrap before being written into the
                // attribute.
                pubStrBld.Append(" left=\"" + dFGlobals.XMLValue(getAttr(hrow.Attributes["left"], "")) + "\"");
                pubStrBld.Append(" right=\"" + dFGlobals.XMLValue(getAttr(hrow.Attributes["right"], "")) + "\"");
                pubStrBld.Append(" center=\"" + dFGlobals.XMLValue(getAttr(hrow.Attributes["center"], "")) + "\"");
                pubStrBld.Append("/>");
            }
            // An empty header is always appended after the converted ones.
            pubStrBld.Append("<header left=\"\" right=\"\" center=\"\"/>");
            pubStrBld.Append("</headings>");
        }

        /// <summary>
        /// Only two levels are read: each top-level row node and its direct child nodes. Deeper
        /// nesting is ignored.
        /// </summary>
        static void extractRows()
        {
            pubStrBld.Append("<rows maxcells=\"1\">");
            // Counts the <row> elements written so far. Pending cells store it as the position
            // they belong at.
            int rowNum = 0; // rowcallow
            bool hasAtLeastOneCell = false; // AOK

            // Retrieve rows
            foreach (XmlNode level1 in pubXMLdoc.SelectNodes("//reportdef/row/node"))
            {
                extractRowColCell(level1, true, ref rowNum, ref hasAtLeastOneCell);

                // Get child rows
                foreach (XmlNode level2 in level1.SelectNodes("./node"))
                {
                    extractRowColCell(level2, true, ref rowNum, ref hasAtLeastOneCell);
                }
            }
            pubStrBld.Append("</rows>");
        }

        /// <summary>
        /// Same two-level walk as extractRows, applied to column nodes.
        /// </summary>
        static void extractColumns()
        {
            pubStrBld.Append("<columns maxcells=\"1\">");
            int colNum = 0; // rowcallow
            bool hasAtLeastOneCell = false; // AOK

            // Retrieve columns
            foreach (XmlNode level1 in pubXMLdoc.SelectNodes("//reportdef/column/node"))
            {
                extractRowColCell(level1, false, ref colNum, ref hasAtLeastOneCell);

                // Get child columns
                foreach (XmlNode level2 in level1.SelectNodes("./node"))
                {
                    extractRowColCell(level2, false, ref colNum, ref hasAtLeastOneCell);
                }
            }
            pubStrBld.Append("</columns>");
        }

        /// <summary>
        /// Writes one legacy node as a row or column, or defers it as a pending cell. row_num
        /// counts the lines written; hasAtLeastOneCell turns true once the first member, expand or
        /// list line exists.
        /// </summary>
        static void extractRowColCell(XmlNode node, bool isRow, ref int row_num, ref bool hasAtLeastOneCell)
        {
            // The type attribute must be present and non-empty, because the next line reads its
            // first character.
            string nodeType = getAttr(node.Attributes["type"], "");
            nodeType = nodeType[0].ToString().ToUpper() + nodeType.Substring(1); // Capitalise first letter of node type. E.g. "list" to "List"
            string dimension = getAttr(node.Attributes["dimid"], ""); // Dimension attribute for the cell.

            // Measures nodes produce a warning and nothing else, and they do not advance row_num.
            if (dimension.Equals("Measures")) // Currently, manually entered measures (via dfx functions) from the previous Excel Bridge version are NOT supported.
            {
                string nodeId = getAttr(node.Attributes["id"], "without id");
                pubWarnings.Add("(Node " + nodeId + ") Measures dimension is not currently supported.");
            }
            // property cells represent the node that already exists in the new CV syntax within a col/row. This can exist on top of any property or node. Hence the check here.
            else if (nodeType.Equals("Property"))
            {
                // The content is built without an opening <cell> tag. attachMeasures and
                // insertMembers add the tag once the cell's action and dimension are known.
                StringBuilder sb1 = new StringBuilder();
                // zerosuppress defaults to "1", so a missing attribute means suppresszero="True".
                string suppresszero = getAttr(node.Attributes["zerosuppress"], "1").Equals("1") ? "True" : "False"; // Check member expansion of descendants (suppresszero = null)
                string timeoffset = getFullPeriodOffset(node.Attributes["timeoffsettype"], node.Attributes["timeoffset"]);
                string propname = getAttr(node.Attributes["propertyid"], "");
                // An id that is absent or unknown falls back to "Description". Only a non-empty
                // unknown id raises a warning.
                string propertyname = pubPropertyIDs.ContainsKey(propname) ? pubPropertyIDs[propname] : "Description";
                if (!pubPropertyIDs.ContainsKey(propname))
                {
                    if (propname != "")
                    {
                        string nodeId = getAttr(node.Attributes["id"], "without id");
                        pubWarnings.Add("(Property node " + nodeId + ") Currently unsupported: property \"" + nodeId + "\". Set to Description.");
                    }
                    propertyname = "Description";
                }

                // Write the cell (property)
                sb1.Append(getReportKey(node.SelectNodes(".//mbr")));
                sb1.Append("<expand levels=\"0\"");
                sb1.Append(" indent=\"0\"");
                sb1.Append(" drilllevels=\"0\"");
                sb1.Append(" memberdisplay=\"Current\"");
                sb1.Append(" suppresszero=\"" + suppresszero + "\"");
                sb1.Append(" timeoffset=\"" + timeoffset + "\"");
                sb1.Append(" rangename=\"\"/>");
                sb1.Append("</cell>");
                (isRow ? pubRowMeasures : pubColMeasures).Insert(0, new PendingCell(dimension, sb1.ToString(), propertyname, row_num, !hasAtLeastOneCell));

                // Property nodes add no line of their own, so row_num is not advanced.
                return;
            }
            else if (nodeType.Equals("Heading"))
            {
                // Nothing much has to be kept since this just represents a header, with no members.
                StringBuilder sb1 = new StringBuilder();
                string suppresszero = getAttr(node.Attributes["zerosuppress"], "1").Equals("1") ? "True" : "False"; // Check member expansion of descendants (suppresszero = null)
                string timeoffset = getFullPeriodOffset(node.Attributes["timeoffsettype"], node.Attributes["timeoffset"]);

                // Write the cell (property)
                sb1.Append(getReportKey(node.SelectNodes(".//mbr")));
                sb1.Append("<expand levels=\"0\"");
                sb1.Append(" indent=\"0\"");
                sb1.Append(" drilllevels=\"0\"");
                sb1.Append(" memberdisplay=\"Current\"");
                sb1.Append(" suppresszero=\"" + suppresszero + "\"");
                sb1.Append(" timeoffset=\"" + timeoffset + "\"");
                sb1.Append(" rangename=\"\"/>");
                sb1.Append("</cell>");
                (isRow ? pubRowMeasures : pubColMeasures).Insert(0, new PendingCell("", sb1.ToString(), "Description", row_num, false));
                return;
            }
            // Expand
            // member and decendants: it appears isDeep can be 0 for all... so just have to deal with parFlag and levels.
            else if (nodeType.Equals("Member"))
            {
                // Member cells are written directly, with no expansion: levels, indent and
                // drilllevels are all 0.
                string suppresszero = getAttr(node.Attributes["zerosuppress"], "1").Equals("1") ? "True" : "False"; // Check member expansion of descendants (suppresszero = null)
                string timeoffset = getFullPeriodOffset(node.Attributes["timeoffsettype"], node.Attributes["timeoffset"]); // Check time offset (timeoffset=null)

                pubStrBld.Append(isRow ? "<row>" : "<column>");

                pubStrBld.Append("<cell action=\"" + nodeType + "\"");
                pubStrBld.Append(" dimension=\"" + dimension + "\"");
                pubStrBld.Append(" propertyname=\"Description\">");

                pubStrBld.Append(getReportKey(node.SelectNodes(".//mbr")));

                pubStrBld.Append("<expand levels=\"0\"");
                pubStrBld.Append(" indent=\"0\"");
                pubStrBld.Append(" drilllevels=\"0\"");
                pubStrBld.Append(" memberdisplay=\"Current\"");
                pubStrBld.Append(" suppresszero=\"" + suppresszero + "\"");
                pubStrBld.Append(" timeoffset=\"" + timeoffset + "\"");
                pubStrBld.Append(" rangename=\"\"/>");

                pubStrBld.Append("</cell>");

                pubStrBld.Append(isRow ? "</row>" : "</column>");

                // Every written line advances the counter, so later pending cells record the right
                // position.
                row_num++;
                hasAtLeastOneCell = true;
            }
            // List
            else if (nodeType.Equals("Expand"))
            {
                // A missing levels attribute gives "99", used for both levels and drilllevels. A
                // missing autoindentcount gives "4".
                string levels = getAttr(node.Attributes["levels"], "99");
                string autoindentcount = getAttr(node.Attributes["autoindentcount"], "4");
                // The parflag attribute is required here and must parse to 0, 1 or 2.
                string memberdisplay = pubParFlag[int.Parse(node.Attributes["parflag"].Value)];
                string suppresszero = getAttr(node.Attributes["zerosuppress"], "1").Equals("1") ? "True" : "False"; // Check member expansion of descendants (suppresszero = null)
                string timeoffset = getFullPeriodOffset(node.Attributes["timeoffsettype"], node.Attributes["timeoffset"]); // Check time offset (timeoffset=null)

                pubStrBld.Append(isRow ? "<row>" : "<column>");

                pubStrBld.Append("<cell action=\"" + nodeType + "\"");
                pubStrBld.Append(" dimension=\"" + dimension + "\"");
                pubStrBld.Append(" propertyname=\"Description\">");

                pubStrBld.Append(getReportKey(node.SelectNodes(".//mbr")));

                pubStrBld.Append("<expand levels=\"" + levels + "\"");
                pubStrBld.Append(" indent=\"" + autoindentcount + "\"");
                pubStrBld.Append(" drilllevels=\"" + levels + "\"");
                pubStrBld.Append(" memberdisplay=\"" + memberdisplay + "\"");
                pubStrBld.Append(" suppresszero=\"" + suppresszero + "\"");
                pubStrBld.Append(" timeoffset=\"" + timeoffset + "\"");
                pubStrBld.Append(" rangename=\"\"/>");

                pubStrBld.Append("</cell>");

                pubStrBld.Append(isRow ? "</row>" : "</column>");

                row_num++;
                hasAtLeastOneCell = true;
            }
            else if (nodeType.Equals("List"))
            {
                // Get node id
                string nodeId = getAttr(node.Attributes["id"], "without id");

                // Get node zero suppress
                string suppresszero = getAttr(node.Attributes["zerosuppress"], "1").Equals("1") ? "True" : "False";
                string timeoffset = getFullPeriodOffset(node.Attributes["timeoffsettype"], node.Attributes["timeoffset"]);

                // Empty entries are dropped by the split, so "a||b" yields two names. The "||"
                // check below still warns about it.
                string[] mbrnames = getAttr(node.Attributes["mbrnames"], "").Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < mbrnames.Length; i++)
                {
                    string memberKey = mbrnames[i];
                    if (memberKey.StartsWith("["))
                    {
                        // For "[A].[B]", last is 4 and the substring is (5, 1), giving "B". Names
                        // that are not fully bracketed are kept as they are.
                        if (memberKey.EndsWith("]"))
                        {
                            int last = memberKey.LastIndexOf("[");
                            mbrnames[i] = memberKey.Substring(last + 1, (memberKey.Length - last - 2));
                        }
                    }
                }

                // Check model and dimension in database
                DataTable DIMENSIONS = dFGlobals.GetApplicationData("DIMENSIONS", dimension);
                DataRow[] ds;
                if (pubModel == "")
                    ds = DIMENSIONS.Select("Dimension = '" + dimension + "'");
                else
                    ds = DIMENSIONS.Select("Model = '" + pubModel + "' AND Dimension = '" + dimension + "'");
                // When there is no matching row the type would be "Generic", but the check below
                // stops the node first.
                string dimt = (ds.Length != 0) ? getval(DIMENSIONS, ds[0], "dimensiontype") : "Generic"; // e.g. "Account" dimension is "Generic"

                // An unknown dimension drops the whole list node, with a warning, and writes no
                // line.
                if (ds.Length == 0)
                {
                    string modelName = pubModel;
                    pubWarnings.Add("(List node " + nodeId + ") Could not find any matching model [" + modelName + "] / dimension [" + dimension + "] in database");
                    return;
                }

                string hiername = "";
                DataTable DIMHIERARCHYLIST = dFGlobals.GetApplicationData("DIMHIERARCHYLIST", dimension);

                // After the search, S1 holds the member table of the hierarchy where the first
                // resolvable name was found. Every later name is looked up in that same table.
                DataTable S1 = new DataTable();
                // The first name found in any hierarchy decides the hierarchy for the whole list.
                foreach (string m in mbrnames)
                {
                    foreach (DataRow hier in DIMHIERARCHYLIST.Rows)
                    {
                        string hierName = getval(DIMHIERARCHYLIST, hier, "Label");
                        S1 = dFGlobals.GetApplicationData("DIMENSIONMEMBERS", dimension + "." + hierName);
                        if (S1.Rows.Find(m) != null)
                        {
                            hiername = hierName;
                            break;
                        }
                    }

                    if (hiername != "")
                        break;
                }
                // When no name is found in any hierarchy, the node is dropped with a warning and
                // no line is written.
                if (hiername == "")
                {
                    string mbrNames = getAttr(node.Attributes["mbrnames"], "");
                    pubWarnings.Add("(List node " + nodeId + ") Could not find any given members of dimension [" + dimension + "]. Given members: \"" + mbrNames + "\"");
                    return;
                }

                if (getAttr(node.Attributes["mbrnames"], "").Contains("||"))
                {
                    string mbrNames = getAttr(node.Attributes["mbrnames"], "");
                    pubWarnings.Add("(List node " + nodeId + ") Currently unsupported: empty blank members (e.g. ||). Given members: \"" + mbrNames + "\"");
                }

                // Find the "list" header. Note: Other other technique to get the list is to use node expansion "autolist" features, but this is more complicated, and requires indepth testing.

                string listhier = ""; // List Header details
                // Uses the HierarchyColumns of the chosen hierarchy, or "Label" if the hierarchy
                // has no row.
                DataRow[] headers = DIMHIERARCHYLIST.Select("[Label] = '" + hiername + "'");
                if (headers != null && headers.Length != 0)
                    listhier = headers[0]["HierarchyColumns"].ToString();
                else
                    listhier = "Label"; // Default. Label is the default column for hierarchies in a relational database. Future: Test programatically to add support for multiple member keys per list hierarchy

                // Built separately and appended only once complete.
                StringBuilder sb1 = new StringBuilder();

                sb1.Append(isRow ? "<row>" : "<column>");

                sb1.Append("<cell action=\"" + nodeType + "\"");
                sb1.Append(" dimension=\"" + dimension + "\"");
                sb1.Append(" propertyname=\"Description\">");
                sb1.Append("<cv>");
                // The list cell's key is a synthetic "{ALL}" member of the chosen hierarchy, with
                // an empty id and level 1.
                string label = "[" + dimension + "].[" + hiername + "].[{ALL}]"; // e.g. [Entity].[Entity H1].[{ALL}]
                string id = "";
                string isleafmember = "0";
                sb1.Append("<member");
                sb1.Append(" label=\"" + label + "\"");
                sb1.Append(" id=\"" + id + "\"");
                sb1.Append(" levelnumber=\"1\"");
                sb1.Append(" isleafmember=\"" + isleafmember + "\"");
                sb1.Append(" dimension=\"" + dimension + "\"");
                sb1.Append(" hierarchy=\"" + hiername + "\"");
                sb1.Append(" hierarchycolumns=\"" + listhier + "\"");
                sb1.Append(" dimensiontype=\"" + dimt + "\"");
                sb1.Append(" parameters=\"\"/>");
                sb1.Append("</cv>");

                sb1.Append("<expand levels=\"0\"");
                sb1.Append(" indent=\"0\"");
                sb1.Append(" drilllevels=\"0\"");
                sb1.Append(" memberdisplay=\"Current\"");
                sb1.Append(" suppresszero=\"" + suppresszero + "\"");
                sb1.Append(" timeoffset=\"" + timeoffset + "\"");
                sb1.Append(" rangename=\"\"/>");

                // Write list members
                sb1.Append("<members>");
                foreach (string m in mbrnames)
                {
                    DataRowCollection drc = S1.Rows;
                    DataRow d_memberRow = drc.Find(m);
                    // A name missing from the chosen hierarchy is left out of the list with a
                    // warning; the remaining members are still written.
                    if (d_memberRow == null)
                    {
                        pubWarnings.Add("(List node " + nodeId + ") Could not find list member [" + m + "] in dimension [" + dimension + "]");
                        continue;
                    }
                    label = SecurityElement.Escape(getval(S1, d_memberRow, "Label"));
                    id = SecurityElement.Escape(getval(S1, d_memberRow, "MemberId"));
                    isleafmember = getval(S1, d_memberRow, "isLeafMember");
                    string levelnumber = getval(S1, d_memberRow, "LevelNumber");
                    sb1.Append("<member");
                    sb1.Append(" label=\"" + label + "\"");
                    sb1.Append(" id=\"" + id + "\"");
                    sb1.Append(" levelnumber=\"" + levelnumber + "\"");
                    sb1.Append(" isleafmember=\"" + isleafmember + "\"");
                    sb1.Append(" dimension=\"" + dimension + "\"");
                    sb1.Append(" hierarchy=\"" + hiername + "\"");
                    sb1.Append(" hierarchycolumns=\"" + listhier + "\"");
                    sb1.Append(" dimensiontype=\"" + dimt + "\"");
                    sb1.Append(" parameters=\"\"/>");
                }
                sb1.Append("</members>");

                sb1.Append("</cell>");

                sb1.Append(isRow ? "</row>" : "</column>");

                pubStrBld.Append(sb1.ToString());

                row_num++;
                hasAtLeastOneCell = true;
            }
            else if (hasAtLeastOneCell)
            {
                // Any other node type, met after the first real line, becomes a blank padding line
                // and advances the counter.
                pubStrBld.Append(isRow ? "<row>" : "<column>");
                pubStrBld.Append(pubEmptyCell);
                pubStrBld.Append(isRow ? "</row>" : "</column>");

                row_num++;
            }
            else
            {
                // Unrecognised nodes met before any real line are only counted. Row nodes go into
                // pubColCount and column nodes into pubRowCount, and padding cells are added later
                // instead.
                if (isRow)
                    pubColCount++;
                else
                    pubRowCount++;
            }
        }

        /// <summary>
        /// This must run on the finished document. The steps are ordered: attaching first reports
        /// which pending cells found no host; member lines are then inserted for those; empty
        /// sections are then given a blank line, which appendBlankCell later recognises and skips.
        /// </summary>
        static void updateMeasureSuppressZero()
        {
            // Updates suppresszero of measures. This can only be done at the end after the XML has been completely generated because measures (i.e. new cells) can appear before their corresponding base/member nodes.
            XmlDocument pubNew_XML = new XmlDocument();
            // Throws if the assembled string is not well-formed XML.
            pubNew_XML.LoadXml(pubStrBld.ToString());

            List<int> fauxNodesAffected = attachMeasures(pubNew_XML, true);
            List<int> fauxNodesAffected2 = attachMeasures(pubNew_XML, false);

            insertMembers(pubNew_XML, fauxNodesAffected, true);
            insertMembers(pubNew_XML, fauxNodesAffected2, false);

            appendEmptyCells(pubNew_XML, true);
            appendEmptyCells(pubNew_XML, false);

            appendBlankCell(pubNew_XML, true);
            appendBlankCell(pubNew_XML, false);

            // Replaces the builder, so newXML returns the modified document.
            pubStrBld = new StringBuilder(pubNew_XML.OuterXml);
        }

        /// <summary>
        /// Attaches properties to member nodes.
        /// </summary>
        static List<int> attachMeasures(XmlDocument newxml, bool isRow)
        {   
            // Pending cells from row nodes are matched against the cells inside <column> elements,
            // and pending cells from column nodes against the cells inside <row> elements.
            List<PendingCell> measures = (isRow) ? pubRowMeasures : pubColMeasures;
            // Collects the indexes of pending cells that matched no member cell; insertMembers
            // uses them.
            List<int> fauxMemberNeeded = new List<int>();

            string xpath = isRow ? "//report/columns/column/" : "//report/rows/row/";
            XmlNodeList memberColCells = newxml.SelectNodes(xpath + "cell[@action=\"Expand\" or @action=\"List\" or @action=\"Member\"]");
            for (int j = 0; j < measures.Count; j++)
            {
                PendingCell measureDetails = measures[j];
                bool hasAttached = false;

                // Reloaded for each match, so each inserted cell is a separate node.
                XmlDocument BtoM = new XmlDocument();

                // A pending cell is inserted next to every matching member cell, not just the
                // first.
                foreach (XmlNode memberColCell in memberColCells)
                {
                    string artiType;
                    string measureDimension;

                    // If row property, OR listed level expansion
                    if (measureDetails.PropertyName.Equals("Label") || measureDetails.PropertyName.Equals("Description") && measureDetails.Dimension != "")
                    {
                        measureDimension = measureDetails.Dimension;
                        // A pending cell whose dimension differs from the member cell's dimension
                        // becomes a Member cell.
                        if (measureDimension.Equals(getAttr(memberColCell.Attributes["dimension"], "")))
                        {
                            // This is done because "{All}" members do not have labels, so this lines up the properties with the "{All}" members. Similar to placing running numbers in Excel just to have a row that matches another row, resulting in a sort for the original uncooperative row.
                            XmlNode potentialPropertyCell = memberColCell.ParentNode.SelectSingleNode($"./cell[(@propertyname=\"Label\" or @propertyname=\"Description\") and @dimension=\"{measureDimension}\"]");
                            // When the line already holds a Label or Description cell for this
                            // dimension, that existing node is moved rather than a new one added.
                            // This counts as attached.
                            if (potentialPropertyCell != null)
                            {
                                if (measureDetails.PrependCell)
                                { XmlNode measureCell1_inserted = memberColCell.ParentNode.PrependChild(potentialPropertyCell); }
                                else
                                { XmlNode measureCell2_inserted = memberColCell.ParentNode.InsertAfter(potentialPropertyCell, memberColCell); }
                                hasAttached = true;
                                continue;
                            }
                            artiType = "Property";
                        }
                        else
                        {
                            artiType = "Member";
                        }
                    }
                    else
                    {
                        artiType = "Property";
                        measureDimension = measureDetails.Dimension != "" ? measureDetails.Dimension : getAttr(memberColCell.Attributes["dimension"], "");
                    }

                    // Supplies the opening <cell> tag that the pending content lacks.
                    string cellXML = $"<cell action=\"{artiType}\" dimension=\"{measureDimension}\" propertyname=\"{measureDetails.PropertyName}\">" + measureDetails.Content;
                    BtoM.LoadXml(cellXML);
                    XmlNode MtoB = newxml.ImportNode(BtoM.DocumentElement, true);

                    /*
                     * From an exported <report> from the legacy converter, when suppresszero = true, all property cells appear like:
                        <row>
                        <cell action="Property" dimension="Organisation" propertyname="Label"> ... </cell>
                        <cell action="Property" dimension="FS_Fund" propertyname="Description"> ... </cell>
                        </row>

                        But when suppresszero = false, it is:
                        <row>
                        <cell action="Property" dimension="Organisation" propertyname="Label"> ... </cell>
                        <cell action="Property" dimension="Organisation" propertyname="Label"> ... </cell>
                        <cell action="Property" dimension="FS_Fund" propertyname="Description"> ... </cell>
                        </row>

                        In the case above the second node which the measure is describing is "Organisation" which also "Label", whereas the FS_Fund is "Description". So we need to find the node that has the property described.
                    */
                    MtoB.SelectSingleNode("expand").Attributes["suppresszero"].Value = memberColCell.SelectSingleNode("expand").Attributes["suppresszero"].Value;

                    // Cells from before the first member line go to the front of the line; all
                    // others go right after the member cell.
                    if (measureDetails.PrependCell)
                    { XmlNode measureCell1_inserted = memberColCell.ParentNode.PrependChild(MtoB); }
                    else
                    { XmlNode measureCell2_inserted = memberColCell.ParentNode.InsertAfter(MtoB, memberColCell); }
                    hasAttached = true;
                }
                if (!hasAttached)
                { fauxMemberNeeded.Add(j); }
            }

            return fauxMemberNeeded;
        }

        /// <summary>
        /// Inserts redundant member nodes, and puts the properties under them.
        /// </summary>
        static void insertMembers(XmlDocument newxml, List<int> measuresNotAttached, bool isRows)
        {
            // Indexes refer to the same list that attachMeasures read, so it must not change
            // between the two calls.
            List<PendingCell> sourceMeasure = (isRows) ? pubRowMeasures : pubColMeasures;
            string xpath = isRows ? "//report/rows/row" : "//report/columns/column";

            // The list is taken once, before any insertion, so each Index refers to positions in
            // the original order.
            XmlNodeList rowcolnodes = newxml.SelectNodes(xpath);

            foreach (int i in measuresNotAttached)
            {
                PendingCell measure = sourceMeasure[i];

                // Create a member node for this measure since it doesn't exist
                string allmemberForProperty = (isRows ? "<row>" : "<column>") +
                                              "<cell action=\"Member\" dimension=\"" + measure.Dimension + "\" propertyname=\"Label\">" +
                                              measure.Content +
                                              (isRows ? "</row>" : "</column>");

                XmlDocument fauxMeasure = new XmlDocument();
                fauxMeasure.LoadXml(allmemberForProperty);

                // Insert the prepared but awaiting node at the right index. E.g. just above another row is pushed down, or just left of another column is pushed right.
                XmlNode awaitingNode = rowcolnodes.Item(measure.Index);
                XmlNode newNode = newxml.ImportNode(fauxMeasure.DocumentElement, true);
                XmlNode measureCell1_inserted = (awaitingNode != null) ? awaitingNode.ParentNode.InsertBefore(newNode, awaitingNode) : newxml.SelectSingleNode(xpath.Substring(0, xpath.LastIndexOf('/'))).AppendChild(newNode);
            }
        }

        /// <summary>
        /// Adds blank padding cells so that formulas using row or column offsets still point at the
        /// right cells.
        /// </summary>
        static void appendBlankCell(XmlDocument newxml, bool isRows)
        { 
            // When Excel formulas are used as offsets to cells. e.g. =dFCurrent($B$15&"[Location].[abc]", row_column, cell_option)
            // If there are no columns being used when row_column = 0, the blank empty cell of [row(s)/column] is not used. E.g. <columns maxcells="1"> but does NOT have <column>..</column>.
            // Likewise, when column_row = 0 and no rows exist in the XML file.

            string xpath = isRows ? "//report/columns/column" : "//report/rows/row";
            XmlNodeList rowcolnodes = newxml.SelectNodes(xpath);
            // When isRows is true the node list holds <column> elements and the count comes from
            // pubColCount; the false case is the mirror image.
            int callowed = isRows ? pubColCount : pubRowCount; // number of column(s) to prepend to each row, or rows to prepend below each column.

            // This prepends the "blank cells" row only needed for column formulas. E.g. =dFCurrent($B$15&"[Location].[abc]", -1, cell_option)
            XmlDocument fauxnode1 = new XmlDocument();
            XmlNode newNode;
            // Only added to rows, and only when the caller said formulas are used. The new row is
            // placed first under <rows>.
            if (isRows && pubHasFormula)
            {
                fauxnode1.LoadXml("<row>" + pubEmptyCell + "</row>");
                newNode = newxml.ImportNode(fauxnode1.DocumentElement, true);
                XmlNode prepended = newxml.SelectSingleNode("//report/rows").PrependChild(newNode);
            }

            foreach (XmlNode rowcolnode in rowcolnodes)
            {
                // Lines that already begin with a blank cell get no further padding. Every other
                // line must have a first child cell.
                if (!getAttr(rowcolnode.FirstChild.Attributes["action"], "").Equals("Blank"))
                {
                    fauxnode1.LoadXml(pubEmptyCell);
                    newNode = newxml.ImportNode(fauxnode1.DocumentElement, true);
                    // The padding takes the suppresszero of the first cell in the line.
                    newNode.SelectSingleNode("expand").Attributes["suppresszero"].Value = rowcolnode.SelectSingleNode("./cell/expand").Attributes["suppresszero"].Value;

                    for (int j = 0; j < callowed; j++)
                    {
                        // The node is inserted before being cloned, so each pass inserts a
                        // separate copy. A count of 0 adds nothing.
                        XmlNode emptyCell = rowcolnode.PrependChild(newNode);
                        newNode = newNode.CloneNode(true);
                    }
                }
            }
        }

        /// <summary>
        /// Prepend an empty row or column to reports whose rows or columns section has no entries at all.
        /// </summary>
        static void appendEmptyCells(XmlDocument newxml, bool IsRows)
        {
            string xpath = IsRows ? "//report/rows" : "//report/columns";
            XmlNode rowColParent = newxml.SelectSingleNode(xpath);

            // Ensures each section holds at least one line, so the padding step always has
            // something to work on.
            if (!rowColParent.HasChildNodes)
            {
                XmlDocument fauxnode1 = new XmlDocument();
                fauxnode1.LoadXml(IsRows ? "<row>" + pubEmptyCell + "</row>" : "<column>" + pubEmptyCell + "</column>");
                XmlNode newNode = newxml.ImportNode(fauxnode1.DocumentElement, true);
                XmlNode prepended = rowColParent.PrependChild(newNode);
            }
        }

        /// <summary>
        /// Returns falseString only when the attribute is missing; an attribute that is present but
        /// empty returns "".
        /// </summary>
        static string getAttr(XmlAttribute attribute, string falseString = "")
        {
            if (attribute == null)
            {
                return falseString;
            }
            return attribute.Value;

        }

        /// <summary>
        /// If a type is given, the offset attribute must also be present. For example, type "2"
        /// with offset "-1" gives "Year(-1)". With no type the result is "", whatever the offset.
        /// </summary>
        static string getFullPeriodOffset(XmlAttribute timeOffsetType, XmlAttribute timeOffset)
        {
            if (timeOffsetType != null)
            {
                int typeIndex = int.Parse(timeOffsetType.Value);
                return pubTimeOffset[typeIndex] + "(" + timeOffset.Value + ")";
            }

            return "";
        }

        /// <summary>
        /// The column must exist in V, or the lookup throws.
        /// </summary>
        static string getval(DataTable V, DataRow R, string propname)
        {
            return R[V.Columns[propname].Ordinal].ToString();
        }

        /// <summary>
        /// A property or heading cell waiting to be placed. Content holds everything after the
        /// opening &lt;cell&gt; tag; Index is the line count when the node was read; PrependCell is
        /// set when no member line came before it.
        /// </summary>
        private struct PendingCell
        {
            public string Content;
            public string Dimension;
            public string PropertyName;
            public int Index;
            public bool PrependCell;

            public PendingCell(string _dimension, string _measureData, string _propertyname, int _row_callowed, bool _insertAsFirst)
            {
                Dimension = _dimension;
                Content = _measureData;
                PropertyName = _propertyname;
                Index = _row_callowed;
                PrependCell = _insertAsFirst;
            }
        }
    }
}
