/*
 * Holds a time-dimension definition (label, type, fiscal year end, week end and a set of levels
 * keyed by level number) and turns it into XML and into SQL or DAX query text. SetTimeLevels fills
 * the fields from a time element with level children, and GetTimeLevelsXML writes the same
 * attribute names back out. The query builders start from loadTimeHierarchyFields, which maps each
 * level to a hierarchy column and an end-date column. They then join one SELECT per level with
 * UNION ALL, using GetLevelIdFormat, GetLevelLabelFormat and GetLevelSortFormat for member ids,
 * labels and sort keys. Each method that walks the levels reads TimeLevels by keys 1..Count, so
 * the level numbers must run without gaps from 1.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace pelroNix
{
    public partial class dFTime
    {
        public String Label = "Calendar";
        /// <summary>
        /// Also used as the column prefix in every generated query: a level named Month becomes the
        /// column [&lt;Type&gt;_Month]. The value "Alternate" changes the Day filler in
        /// GetLevelSortFormat.
        /// </summary>
        public String Type = "Calendar";
        /// <summary>
        /// SetTimeLevels stores this upper-cased. The label builders test it for the prefix "445:",
        /// which switches month names to be built from the month number column.
        /// </summary>
        public String FiscalYearEnd = "12/31";
        /// <summary>
        /// Derived in SetTimeLevels as the text after the last ':' in FiscalYearEnd. For example,
        /// "445:12/31" gives "12/31", and a value with no colon is copied whole.
        /// </summary>
        public String Method = "";
        public Int32 FiscalYearEndMonth = 12;
        public Int32 WeekEnds = 7;
        /// <summary>
        /// Keyed by each level's Level number. Callers read keys 1..Count in order, so a missing
        /// key raises KeyNotFoundException.
        /// </summary>
        public Dictionary<int, dFTimeLevel> TimeLevels = new Dictionary<int, dFTimeLevel>();
        public String LeafLevel = "";

        // Initialize empty time definition
        public dFTime()
        {
        }

        // This function reads the XML parameter string and populates the time levels
        public void SetTimeLevels(String sXML)
        {
            // Any failure below (malformed XML, a missing element or attribute, a bad number, a
            // duplicate level) is swallowed by the empty catch. Fields already assigned before the
            // failure keep their new values.
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, the parser does not fetch external DTDs or entities that the input
            // refers to.
            xmlDoc.XmlResolver = null;
            try
            {
                xmlDoc.LoadXml(sXML);
                // Takes the first time element anywhere in the document. If there is none,
                // timeNode is null and the next line throws into the catch, leaving every field
                // unchanged.
                XmlNode timeNode = xmlDoc.SelectSingleNode("//time");
                this.Label = timeNode.Attributes.GetNamedItem("label").Value;
                this.Type = timeNode.Attributes.GetNamedItem("type").Value;
                // GetNamedItem returns null for an absent attribute, so each required attribute
                // that is missing ends the load at that point.
                this.FiscalYearEnd = timeNode.Attributes.GetNamedItem("fiscalyearend").Value.ToUpper();
                this.FiscalYearEndMonth = Convert.ToInt32(timeNode.Attributes.GetNamedItem("fiscalyearendmonth").Value);
                this.WeekEnds = Convert.ToInt32(timeNode.Attributes.GetNamedItem("weekends").Value);
                this.LeafLevel = timeNode.Attributes.GetNamedItem("leaflevel").Value;
                // For example, "445:12/31" splits into ["445", "12/31"]. The last part becomes
                // Method.
                String[] sFiscalYearTypes = this.FiscalYearEnd.Split(':');
                this.Method = (sFiscalYearTypes[sFiscalYearTypes.Length - 1]);
                XmlNodeList levelNodes = timeNode.SelectNodes("level");
                // Cleared only after all time attributes have been read, so a failure above keeps
                // the old levels. A failure inside the loop below leaves only the levels added so
                // far.
                this.TimeLevels.Clear();
                for (Int32 i = 0; i < levelNodes.Count; i++)
                {
                    // Only direct level children of the time element are read. The index, type and
                    // format attributes go to the constructor in that order, and a missing one
                    // ends the load.
                    dFTimeLevel tl = new dFTimeLevel(levelNodes[i].Attributes.GetNamedItem("index").Value, levelNodes[i].Attributes.GetNamedItem("type").Value, levelNodes[i].Attributes.GetNamedItem("format").Value);
                    // A repeated index makes Dictionary.Add throw, which stops the loop and drops
                    // the remaining levels.
                    this.TimeLevels.Add(tl.Level, tl);
                    continue;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Maps a column name to its 1-based level by taking the text after the last underscore.
        /// For example, "Calendar_Month" gives "Month", which returns 2 when Month is level 2.
        /// </summary>
        public Int32 GetLevelNumber(string sHierarchyColumn)
        {
            String[] sDimInfo = sHierarchyColumn.Split('_');
            String sLevelName = sDimInfo[sDimInfo.Length - 1];
            // Numeric value is 1 based
            for (Int32 nLevel = 1; nLevel <= this.TimeLevels.Count; nLevel++)
            {
                // The name match ignores case here, unlike the exact matches in
                // loadTimeHierarchyFields and ContainsLevel.
                if (String.Equals(sLevelName, this.TimeLevels[nLevel].LevelName, StringComparison.OrdinalIgnoreCase))
                {
                    return nLevel;
                }
            }
            // An unmatched name falls back to level 1, not an error value, so callers cannot tell
            // a miss from a real top-level match.
            return 1;
        }

        public String GetTimeLevelsXML()
        {
            StringBuilder sb = new StringBuilder();
            // Uses the same attribute names that SetTimeLevels reads, so its output can be passed
            // back in. Method is not written because SetTimeLevels derives it from fiscalyearend.
            // Attribute values are inserted exactly as stored.
            sb.Append("<time label=\"" + this.Label + "\" type=\"" + this.Type + "\" fiscalyearendmonth=\"" + this.FiscalYearEndMonth.ToString() + "\" fiscalyearend=\"" + this.FiscalYearEnd.ToString() + "\" weekends=\"" + this.WeekEnds.ToString() + "\" leaflevel=\"" + this.LeafLevel + "\">");
            sb.Append(this.GetLevelsXML());
            sb.Append("</time>");
            return sb.ToString();
        }

        public String GetLevelsXML()
        {
            StringBuilder sb = new StringBuilder();
            // Walks keys 1..Count instead of dictionary order, so levels come out sorted by level
            // number whatever order they were loaded in. Each level's name is written as the type
            // attribute that SetTimeLevels reads back.
            for (Int32 i = 1; (i <= this.TimeLevels.Count); i++)
            {
                sb.Append("<level index=\"" + this.TimeLevels[i].Level.ToString() + "\" type=\"" + this.TimeLevels[i].LevelName + "\" format=\"" + this.TimeLevels[i].Format + "\"/>");
            }
            return sb.ToString();
        }

        #region SQL / DAX Queries

        /// <summary>
        /// Fills two arrays with one slot per level, where index i belongs to level i+1.
        /// arrHierColumns names the level's number column and arrDateField names its date column.
        /// Level names other than Year, Quarter, Month, Week and Day (matched exactly) leave null
        /// slots.
        /// </summary>
        public void loadTimeHierarchyFields(String sDimension, String sQueryEngine, out String[] arrHierColumns, out String[] arrDateField)
        {
            String delimiter = "";
            arrHierColumns = new String[this.TimeLevels.Count];
            arrDateField = new String[this.TimeLevels.Count];
            // DAX column references need a table qualifier, so each column is prefixed with the
            // quoted dimension name. Any other engine string gets bare bracketed names.
            if (sQueryEngine.Equals("DAX"))
            {
                delimiter = "'" + sDimension + "'";
            }
            for (int i = 0; i < this.TimeLevels.Count; i++)
            {
                String sLevelName = this.TimeLevels[i + 1].LevelName;
                // For example, with Type "Calendar" and DAX dimension "Time", a Month level gives
                // 'Time'[Calendar_Month] and 'Time'[Calendar_MonthEnd].
                if (sLevelName.Equals("Year") || sLevelName.Equals("Quarter") || sLevelName.Equals("Month") || sLevelName.Equals("Week"))
                {
                    arrHierColumns[i] = delimiter + "[" + this.Type + "_" + this.TimeLevels[i + 1].LevelName + "]";
                    arrDateField[i] = delimiter + "[" + this.Type + "_" + this.TimeLevels[i + 1].LevelName + "End]";
                }
                else if (sLevelName.Equals("Day"))
                {
                    // Day has no separate end column; its date is the row's own [DateValue].
                    arrHierColumns[i] = delimiter + "[" + this.Type + "_" + this.TimeLevels[i + 1].LevelName + "]";
                    arrDateField[i] = delimiter + "[DateValue]";
                }
            }
        }

        /// <summary>
        /// Builds a CREATE TABLE statement whose middle columns follow the level order. For
        /// example, levels Year and Month with Type "Calendar" add "[Calendar_Year]
        /// [int],[Calendar_Month] [int],".
        /// </summary>
        public String CreateDimensionMembersHierarchyTableSQL(String sDimension, String sTableName)
        {
            String[] arrHierColumns;
            String[] arrDateField;
            this.loadTimeHierarchyFields(sDimension, "SQL", out arrHierColumns, out arrDateField);
            StringBuilder sb = new StringBuilder();
            StringBuilder sbT = sb.Append("CREATE TABLE [dbo].[" + sTableName + "](");
            // The fixed columns match the names that BuildMemberQuery and the hierarchy queries
            // select from and produce.
            sb.Append("[MemberId] [nvarchar](20) NOT NULL,");
            sb.Append("[Label] [nvarchar](255) NOT NULL,");
            sb.Append("[Description] [nvarchar](512) NOT NULL,");
            sb.Append("[DateValue] [Date] NOT NULL,");
            // Relies on every level having a recognised name. A null slot from
            // loadTimeHierarchyFields would add a column with no name.
            for (int i = 0; i < this.TimeLevels.Count; i++)
            {
                sb.Append(arrHierColumns[i] + " [int],");
            }
            sb.Append("[SortOrder] [bigint] NULL,");
            sb.Append("[SortOrderAfter] [float] NULL,");
            sb.Append("[LevelNumber] [int] NULL,");
            // Kept last because it is the only column written without a trailing comma before the
            // closing parenthesis.
            sb.Append("[isLeafMember] [int] NULL");
            sb.Append(") ON [PRIMARY];");
            return sb.ToString();
        }

        /// <summary>
        /// Builds a SQL parent/child list with one SELECT DISTINCT per level, joined by UNION ALL.
        /// Each level's member id expression becomes the next level's parent id, and SortOrder is a
        /// row number over the text MemberId.
        /// </summary>
        public String BuildHierarchyQuery(String sDimension, String sHierarchy, String sTableName)
        {
            String sQueryString;
            String sDateField;
            String sParentField = "";
            String[] arrHierColumns;
            String[] arrDateField;
            this.loadTimeHierarchyFields(sDimension, "SQL", out arrHierColumns, out arrDateField);
            // Top-level members have the literal parent '0'.
            sParentField = "'0'";
            sQueryString = "SELECT [MemberId], [ParentMemberId], (Row_Number() OVER (ORDER BY [MemberId] ASC)) AS SortOrder ";
            sQueryString = sQueryString + "FROM (";
            // The loop runs top to bottom because each pass needs the previous level's id
            // expression as its parent.
            for (Int32 nLevel = 0; nLevel < this.TimeLevels.Count; nLevel++)
            {
                if (nLevel != 0)
                {
                    sQueryString = sQueryString + " UNION ALL ";
                }
                // For example, with levels Year and Quarter, the Quarter pass selects the
                // Year-and-Quarter id as MemberId and the Year-only id as ParentMemberId.
                sDateField = this.GetLevelIdFormat(nLevel + 1, arrHierColumns, "SQL");
                sQueryString = sQueryString + "SELECT DISTINCT " + sDateField + " AS [MemberId]";
                if (nLevel > 0)
                {
                    sQueryString = sQueryString + "," + sParentField + " AS [ParentMemberId] ";
                }
                else
                {
                    // Only the first level reads rows dated 1900-01-01. At this point sParentField
                    // is still '0', so both CASE branches give '0'.
                    sQueryString = sQueryString + ",CASE WHEN [DateValue] = '1900-01-01' THEN '0' ELSE " + sParentField + "END AS [ParentMemberId] ";
                }
                sQueryString = sQueryString + "FROM [" + sTableName + "] ";
                if (nLevel > 0)
                {
                    // Lower levels skip the 1900-01-01 rows, so those rows produce only a
                    // top-level member and no children.
                    sQueryString = sQueryString + "WHERE [DateValue] > '1900-01-01' ";
                }
                // Carries this level's id expression forward as the parent for the next pass.
                sParentField = sDateField;
            }
            sQueryString = sQueryString + ") DRV ";
            // Drops rows where an id expression evaluated to NULL, for example because a level
            // column was NULL.
            sQueryString = sQueryString + "WHERE [MemberId] IS NOT NULL AND [ParentMemberId] IS NOT NULL";

            return sQueryString;
        }

        /// <summary>
        /// Builds a SQL member list with one row set per level, joined by UNION ALL. It gives each
        /// member's id, label, date, level columns, two sort keys, its level number and whether it
        /// is the bottom level.
        /// </summary>
        public String BuildMemberQuery(String sDimension, String sHierarchy, String sTableName)
        {
            String sQueryString;
            String sMemberIdField;
            String sFormat;
            String[] arrHierColumns;
            String[] arrDateField;
            this.loadTimeHierarchyFields(sDimension, "SQL", out arrHierColumns, out arrDateField);
            // Output column order must match the order that each per-level SELECT below produces,
            // because UNION ALL matches columns by position.
            sQueryString = "SELECT [MemberId],[Label],[Description],[DateValue] ";
            // Hierarchy columns
            for (Int32 i = 0; i < this.TimeLevels.Count; i++)
            {
                sQueryString = sQueryString + "," + arrHierColumns[i];
            }
            sQueryString = sQueryString + ",convert(bigint, [SortOrder]) AS [SortOrder], convert(float, [SortOrderAfter]) AS [SortOrderAfter] ";
            sQueryString = sQueryString + ",[LevelNumber],[isLeafMember] ";
            sQueryString = sQueryString + "FROM (";
            for (Int32 nLevel = 0; nLevel < this.TimeLevels.Count; nLevel++)
            {
                if (nLevel != 0)
                {
                    sQueryString = sQueryString + " UNION ALL ";
                }
                sMemberIdField = this.GetLevelIdFormat(nLevel + 1, arrHierColumns, "SQL");
                // Called with bDateSummerize true, which skips the Alternate-type month naming
                // branch in GetLevelLabelFormat. The same expression is used for both Label and
                // Description.
                sFormat = this.GetLevelLabelFormat(nLevel + 1, arrHierColumns, arrDateField[nLevel], "SQL", true);
                sQueryString = sQueryString + "SELECT DISTINCT " + sMemberIdField + " AS [MemberId]," + sFormat + " AS [Label]," + sFormat + " AS [Description]";
                sQueryString = sQueryString + "," + arrDateField[nLevel] + " AS [DateValue] ";
                // For example, with levels Year, Month and Day, a Month row keeps its Year and
                // Month columns and writes 0 for Day.
                for (Int32 j = 0; j < this.TimeLevels.Count; j++)
                {
                    // Dates in levels which are below current levels must become zero
                    if (j > nLevel)
                    {
                        sQueryString = sQueryString + ",0 AS " + arrHierColumns[j];
                    }
                    else
                    {
                        sQueryString = sQueryString + "," + arrHierColumns[j];
                    }
                }
                // Adds two columns, SortOrder and SortOrderAfter, from the level's own number
                // columns.
                sQueryString = sQueryString + "," + this.GetLevelSortFormat(nLevel + 1, arrHierColumns, arrDateField[nLevel], "SQL");
                sQueryString = sQueryString + "," + (nLevel + 1).ToString() + " AS [LevelNumber]";
                // Only the deepest level is flagged as a leaf. With three levels, passes 0 and 1
                // write 0 and pass 2 writes 1.
                sQueryString = sQueryString + "," + (nLevel == TimeLevels.Count - 1 ? 1 : 0).ToString() + " AS [isLeafMember] ";
                sQueryString = sQueryString + "FROM [" + sTableName + "]";
                // As in the parent/child query, rows dated 1900-01-01 reach only the first level.
                if (nLevel > 0)
                {
                    sQueryString = sQueryString + "WHERE [DateValue] > '1900-01-01' ";
                }
            }
            sQueryString = sQueryString + ") DRV ";
            // Unlike BuildHierarchyQuery, this filter tests DateValue instead of ParentMemberId,
            // because no parent column is produced here.
            sQueryString = sQueryString + "WHERE [MemberId] IS NOT NULL AND [DateValue] IS NOT NULL";
            return sQueryString;
        }

        /// <summary>
        /// Engine-aware version that also returns labels, parent labels and leaf flags. Only the
        /// "SQL" engine is handled; any other value falls through the switch and returns an empty
        /// string.
        /// </summary>
        public String BuildHierarchyQuery(String sDimension, String sHierarchy, String sTableName, String sQueryEngine)
        {
            String sQueryString = "";
            String sTmpStr = "";
            String sMemberId = "";
            String sLabel = "";
            String sDateField;
            String sParentField;
            String[] arrHierColumns;
            String[] arrDateField;
            this.loadTimeHierarchyFields(sDimension, sQueryEngine, out arrHierColumns, out arrDateField);

            switch (sQueryEngine)
            {
                case "SQL":
                    sParentField = "'0'";
                    sLabel = "''";
                    // Column order here must match the order used in every SELECT of the union
                    // below.
                    sQueryString = "SELECT [MemberId], [Label], [Description], [ParentMemberId], [ParentLabel], [DateValue], (Row_Number() OVER (ORDER BY [MemberId] ASC)) AS SortOrder, [isLeafMember]";
                    sQueryString = sQueryString + "FROM (";
                    // Each pass records its id and label expressions as the next level's parent id
                    // and parent label.
                    for (Int32 nLevel = 0; nLevel < this.TimeLevels.Count; nLevel++)
                    {
                        if (nLevel != 0)
                        {
                            sQueryString = sQueryString + " UNION ALL ";
                        }
                        sDateField = this.GetLevelIdFormat(nLevel + 1, arrHierColumns, sQueryEngine);
                        // The label expression is computed once and reused for Label and
                        // Description, and later for the child level's ParentLabel.
                        sTmpStr = this.GetLevelLabelFormat(nLevel + 1, arrHierColumns, arrDateField[nLevel], sQueryEngine, true);
                        sQueryString = sQueryString + "SELECT DISTINCT " + sDateField + " AS [MemberId], " + sTmpStr + " AS [Label], " + sTmpStr + " AS [Description]";
                        // Style 120 in CONVERT gives the date as yyyy-mm-dd text, so the result
                        // has the same text type at every level.
                        sQueryString = sQueryString + "," + sParentField + " AS [ParentMemberId], " + sLabel + " AS [ParentLabel], convert(varchar(10)," + arrDateField[nLevel] + ", 120) AS [DateValue], ";
                        // Unlike the three-argument version, every level here excludes 1900-01-01
                        // rows. Those rows are added separately below.
                        sQueryString = sQueryString + (nLevel == this.TimeLevels.Count - 1 ? "1" : "0") + " AS [isLeafMember] FROM [" + sTableName + "] WHERE [DateValue] > '1900-01-01' ";
                        sParentField = sDateField;
                        sLabel = sTmpStr;
                    }
                    // First record with MemberId = 'None'
                    sQueryString = sQueryString + " UNION ALL ";
                    // Builds the level-1 id for the 1900-01-01 rows. These become one leaf member
                    // labelled 'None' directly under '0'.
                    sDateField = this.GetLevelIdFormat(1, arrHierColumns, sQueryEngine);
                    sQueryString = sQueryString + "SELECT " + sDateField + " AS [MemberId], 'None' AS [Label], 'None' AS [Description]";
                    // Takes its date from the bottom level's date column, for example [DateValue]
                    // when the bottom level is Day.
                    sQueryString = sQueryString + ",'0' AS [ParentMemberId], '' AS [ParentLabel], convert(varchar(10)," + arrDateField[this.TimeLevels.Count - 1] + ", 120) AS [DateValue], ";
                    sQueryString = sQueryString + "1 AS [isLeafMember] FROM [" + sTableName + "] WHERE [DateValue] = '1900-01-01'";

                    sQueryString = sQueryString + ") DRV ";
                    // Drops rows whose id expression came out NULL.
                    sQueryString = sQueryString + "WHERE [MemberId] IS NOT NULL";
                    break;
            }
            return sQueryString;
        }

        /// <summary>
        /// Returns a SQL or DAX expression for the member id of level nLevel. A token template is
        /// built for the levels down to that level, and nested REPLACE or SUBSTITUTE calls then
        /// fill each token from its level column.
        /// </summary>
        public String GetLevelIdFormat(int nLevel, String[] arrHierColumns, String sQueryEngine)
        {
            String sLevelName;
            String sFormat = "";
            String sReturnvalue;
            String sReplace = "REPLACE";
            String sDelimiter = "'";
            String sLevel = this.TimeLevels[nLevel].LevelName;
            // Both engines share the same structure. DAX needs SUBSTITUTE and double-quoted
            // literals where SQL uses REPLACE and single quotes.
            if (sQueryEngine.Equals("DAX"))
            {
                sReplace = "SUBSTITUTE";
                sDelimiter = "\"";
            }
            // Joins one token per level with underscores and stops after the level whose name
            // equals the target level's name. Only Year, Quarter, Month, Week and Day get a token.
            for (Int32 i = 0; i < this.TimeLevels.Count; i++)
            {
                if (i != 0)
                {
                    sFormat = sFormat + "_";
                }
                sLevelName = this.TimeLevels[i + 1].LevelName;
                if (sLevelName.Equals("Year"))
                {
                    sFormat = sFormat + "{YYYY}";
                }
                else if (sLevelName.Equals("Quarter"))
                {
                    sFormat = sFormat + "{Q}";
                }
                else if (sLevelName.Equals("Month"))
                {
                    sFormat = sFormat + "{MM}";
                }
                else if (sLevelName.Equals("Week"))
                {
                    sFormat = sFormat + "{WK}";
                }
                else if (sLevelName.Equals("Day"))
                {
                    sFormat = sFormat + "{DD}";
                }
                if (sLevel.Equals(sLevelName))
                {
                    break;
                }
            }
            // The opening function call and template literal. Each later level adds one more call
            // around this text.
            sReturnvalue = sReplace + "(" + sDelimiter + sFormat + sDelimiter;
            // Wraps one replace per level from 1 to nLevel. For example, levels Year and Quarter
            // with nLevel 2 give
            // REPLACE(REPLACE('{YYYY}_{Q}','{YYYY}',[Calendar_Year]),'{Q}',[Calendar_Quarter]), so
            // year 2024 and quarter 3 give "2024_3".
            for (Int32 i = 0; i < nLevel; i++)
            {
                if (i != 0)
                {
                    // Prepends the next function call so that the argument list appended below
                    // closes it.
                    sReturnvalue = sReplace + "(" + sReturnvalue;
                }
                sLevelName = this.TimeLevels[i + 1].LevelName;
                if (sLevelName.Equals("Year"))
                {
                    sReturnvalue = sReturnvalue + "," + sDelimiter + "{YYYY}" + sDelimiter + "," + arrHierColumns[i] + ")";
                    continue;
                }
                if (sLevelName.Equals("Quarter"))
                {
                    sReturnvalue = sReturnvalue + "," + sDelimiter + "{Q}" + sDelimiter + "," + arrHierColumns[i] + ")";
                    continue;
                }
                if (sLevelName.Equals("Month"))
                {
                    // Month, Week and Day are padded to two digits, so month 5 becomes "05". This
                    // keeps ids of equal length within a level.
                    sReturnvalue = sReturnvalue + "," + sDelimiter + "{MM}" + sDelimiter + ",FORMAT(" + arrHierColumns[i] + "," + sDelimiter + "00" + sDelimiter + "))";
                    continue;
                }
                if (sLevelName.Equals("Week"))
                {
                    sReturnvalue = sReturnvalue + "," + sDelimiter + "{WK}" + sDelimiter + ",FORMAT(" + arrHierColumns[i] + "," + sDelimiter + "00" + sDelimiter + "))";
                    continue;
                }
                if (sLevelName.Equals("Day"))
                {
                    sReturnvalue = sReturnvalue + "," + sDelimiter + "{DD}" + sDelimiter + ",FORMAT(" + arrHierColumns[i] + "," + sDelimiter + "00" + sDelimiter + "))";
                    continue;
                }
            }

            return sReturnvalue;
        }

        /// <summary>
        /// Returns a label expression made from the target level's Format template. Each token such
        /// as {YYYY}, {Q}, {MMM} or {DD} is replaced by a value taken from a level column or from
        /// sDateField. Which source and which format pattern are used depends on the target level,
        /// the fiscal year setting and the engine.
        /// </summary>
        public String GetLevelLabelFormat(int nLevel, String[] arrHierColumns, String sDateField, String sQueryEngine, bool bDateSummerize)
        {
            String sLevelName;
            String sFormat = "";
            String sReplace;
            String sDelimiter;
            if (sQueryEngine.Equals("DAX"))
            {
                sReplace = "SUBSTITUTE";
                sDelimiter = "\"";
                // A top-level member whose year column is 1900 is labelled "None" instead of being
                // formatted. The matching close is added after the loop.
                if (nLevel == 1)
                {
                    sFormat = sFormat + "IF(" + (arrHierColumns[0]) + " = 1900, " + sDelimiter + "None" + sDelimiter + ",";
                }
            }
            else
            {
                sReplace = "REPLACE";
                sDelimiter = "'";
                if (nLevel == 1)
                {
                    sFormat = sFormat + "CASE WHEN " + (arrHierColumns[0]) + " = 1900 THEN " + sDelimiter + "None" + sDelimiter + " ELSE ";
                }
            }
            // Starts from the target level's own Format, so each ancestor level only replaces
            // tokens that this format contains.
            sFormat = sFormat + sReplace + "(" + sDelimiter + TimeLevels[nLevel].Format + sDelimiter;
            // Walks ancestor levels 1..nLevel and wraps one more replace call per level, just as
            // GetLevelIdFormat does.
            for (Int32 i = 0; i < nLevel; i++)
            {
                if (i != 0)
                {
                    sFormat = sReplace + "(" + sFormat;
                }
                sLevelName = this.TimeLevels[i + 1].LevelName;
                if (sLevelName.Equals("Year"))
                {
                    // The && binds tighter than ||, so the test reads as (Month and not 445) or
                    // Week or Day. For those target levels the year comes from the level's end
                    // date; otherwise it comes from the year column.
                    if (this.TimeLevels[nLevel].LevelName.Equals("Month") && !FiscalYearEnd.StartsWith("445:") || this.TimeLevels[nLevel].LevelName.Equals("Week") || this.TimeLevels[nLevel].LevelName.Equals("Day"))
                    {
                        // For example, with date field [Calendar_MonthEnd] and format "{MMM}
                        // {YYYY}", Year gives REPLACE('{MMM}
                        // {YYYY}','{YYYY}',FORMAT([Calendar_MonthEnd],'yyyy')).
                        if (this.TimeLevels[nLevel].Format.IndexOf("{YY}") != -1)
                        {
                            sFormat = sFormat + "," + sDelimiter + "{YY}" + sDelimiter + ",FORMAT(" + sDateField + "," + sDelimiter + "yy" + sDelimiter + "))";
                        }
                        else
                        {
                            sFormat = sFormat + "," + sDelimiter + "{YYYY}" + sDelimiter + ",FORMAT(" + sDateField + "," + sDelimiter + "yyyy" + sDelimiter + "))";
                        }
                    }
                    else
                    {
                        // {YY} takes the last two characters of the year column, so 2024 becomes
                        // "24".
                        if (this.TimeLevels[nLevel].Format.IndexOf("{YY}") != -1)
                        {
                            sFormat = sFormat + "," + sDelimiter + "{YY}" + sDelimiter + ",RIGHT(" + arrHierColumns[i] + ",2))";
                        }
                        else
                        {
                            sFormat = sFormat + "," + sDelimiter + "{YYYY}" + sDelimiter + "," + arrHierColumns[i] + ")";
                        }
                    }
                    continue;
                }
                if (sLevelName.Equals("Quarter"))
                {
                    // When the format has no {Q}, the token is replaced by an empty string. This
                    // changes nothing, but it keeps the nesting count equal to the number of
                    // levels.
                    if (this.TimeLevels[nLevel].Format.IndexOf("{Q}") != -1)
                    {
                        sFormat = sFormat + "," + sDelimiter + "{Q}" + sDelimiter + "," + arrHierColumns[i] + ")";
                    }
                    else
                    {
                        sFormat = sFormat + "," + sDelimiter + "{Q}" + sDelimiter + "," + sDelimiter + sDelimiter + ")";
                    }
                    continue;
                }
                if (sLevelName.Equals("Month"))
                {
                    // {P} inserts the month column unpadded and {PP} pads it to two digits. Either
                    // one ends the Month handling for this pass.
                    if (this.TimeLevels[nLevel].Format.IndexOf("{P}") != -1)
                    {
                        sFormat = sFormat + "," + sDelimiter + "{P}" + sDelimiter + "," + arrHierColumns[i] + ")";
                        continue;
                    }
                    if (this.TimeLevels[nLevel].Format.IndexOf("{PP}") != -1)
                    {
                        sFormat = sFormat + "," + sDelimiter + "{PP}" + sDelimiter + ",FORMAT(" + arrHierColumns[i] + "," + sDelimiter + "00" + sDelimiter + "))";
                        continue;
                    }
                    // Outside 445 calendars and when not summarising, a hierarchy whose first
                    // column is the Alternate year builds its own month names and returns early.
                    // BuildMemberQuery and the four-argument BuildHierarchyQuery pass true, so
                    // they skip this branch.
                    if (!FiscalYearEnd.StartsWith("445:") && !bDateSummerize)
                    {
                        if (arrHierColumns[0].Contains("[Alternate_Year]"))
                        {
                            if (this.TimeLevels[nLevel].Format.IndexOf("{MM}") != -1)
                            {
                                sFormat = sFormat + "," + sDelimiter + "{MM}" + sDelimiter + ",FORMAT(" + sDateField + "," + sDelimiter + "MM" + sDelimiter + "))";
                            }
                            else
                            {
                                if (this.TimeLevels[nLevel].Format.IndexOf("{MMM}") != -1)
                                {
                                    if (this.TimeLevels[nLevel].LevelName.Equals("Month") || this.TimeLevels[nLevel].LevelName.Equals("Week"))
                                    {
                                        // For these date columns the month name comes from the
                                        // month number column and not from the date. A date
                                        // 1900-MM-01 is built, so month 7 formats as "Jul" or
                                        // "July".
                                        if (sDateField.Contains("[Alternate_MonthEnd]") || sDateField.Contains("[Alternate_WeekEnd]") || sDateField.Contains("[DateValue]"))
                                        {
                                            if (sQueryEngine.Equals("DAX"))
                                            {
                                                // DAX builds the date with DATEVALUE and the &
                                                // operator, and SQL uses CONVERT(DATE, ...). Both
                                                // produce the same 1900-MM-01 date.
                                                sFormat = sFormat + "," + sDelimiter + "{MMM}" + sDelimiter + ",FORMAT(DATEVALUE(\"1900-\" & " + arrHierColumns[i] + " & \"-01\")," + sDelimiter + "MMM" + sDelimiter + "))";
                                            }
                                            else
                                            {
                                                sFormat = sFormat + "," + sDelimiter + "{MMM}" + sDelimiter + ",FORMAT(CONVERT(DATE, '1900-' + CONVERT(varchar(2)," + arrHierColumns[i] + ") + '-01')," + sDelimiter + "MMM" + sDelimiter + "))";
                                            }
                                        }
                                        else
                                        {
                                            sFormat = sFormat + "," + sDelimiter + "{MMM}" + sDelimiter + ",FORMAT(" + sDateField + "," + sDelimiter + "MMM" + sDelimiter + "))";
                                        }
                                    }
                                    else
                                    {
                                        sFormat = sFormat + "," + sDelimiter + "{MMM}" + sDelimiter + ",FORMAT(" + sDateField + "," + sDelimiter + "MMM" + sDelimiter + "))";
                                    }
                                }
                                else
                                {
                                    if (this.TimeLevels[nLevel].LevelName.Equals("Month") || this.TimeLevels[nLevel].LevelName.Equals("Week"))
                                    {
                                        if (sDateField.Contains("[Alternate_MonthEnd]") || sDateField.Contains("[Alternate_WeekEnd]") || sDateField.Contains("[DateValue]"))
                                        {
                                            if (sQueryEngine.Equals("DAX"))
                                            {
                                                sFormat = sFormat + "," + sDelimiter + "{MMMM}" + sDelimiter + ",FORMAT(DATEVALUE(\"1900-\" & " + arrHierColumns[i] + " & \"-01\")," + sDelimiter + "MMMM" + sDelimiter + "))";
                                            }
                                            else
                                            {
                                                sFormat = sFormat + "," + sDelimiter + "{MMMM}" + sDelimiter + ",FORMAT(CONVERT(DATE, '1900-' + CONVERT(varchar(2)," + arrHierColumns[i] + ") + '-01')," + sDelimiter + "MMMM" + sDelimiter + "))";
                                            }
                                        }
                                        else
                                        {
                                            sFormat = sFormat + "," + sDelimiter + "{MMMM}" + sDelimiter + ",FORMAT(" + sDateField + "," + sDelimiter + "MMMM" + sDelimiter + "))";
                                        }
                                    }
                                    else
                                    {
                                        sFormat = sFormat + "," + sDelimiter + "{MMMM}" + sDelimiter + ",FORMAT(" + sDateField + "," + sDelimiter + "MMMM" + sDelimiter + "))";
                                    }
                                }
                            }
                            continue;
                        }
                    }
                    // In 445 calendars a Month level's name is always taken from its month number
                    // column, never from the end date.
                    if (this.FiscalYearEnd.StartsWith("445:"))
                    {
                        if (this.TimeLevels[nLevel].LevelName.Equals("Month"))
                        {
                            // {MMM} gives the short month name and any other format gives the full
                            // name.
                            if (this.TimeLevels[nLevel].Format.IndexOf("{MMM}") != -1)
                            {
                                if (sQueryEngine.Equals("DAX"))
                                {
                                    sFormat = sFormat + "," + sDelimiter + "{MMM}" + sDelimiter + ",FORMAT(DATEVALUE(\"1900-\" & " + arrHierColumns[i] + " & \"-01\")," + sDelimiter + "MMM" + sDelimiter + "))";
                                }
                                else
                                {
                                    sFormat = sFormat + "," + sDelimiter + "{MMM}" + sDelimiter + ",FORMAT(CONVERT(DATE, '1900-' + CONVERT(varchar(2)," + arrHierColumns[i] + ") + '-01')," + sDelimiter + "MMM" + sDelimiter + "))";
                                }
                            }
                            else
                            {
                                if (sQueryEngine.Equals("DAX"))
                                {
                                    sFormat = sFormat + "," + sDelimiter + "{MMMM}" + sDelimiter + ",FORMAT(DATEVALUE(\"1900-\" & " + arrHierColumns[i] + " & \"-01\")," + sDelimiter + "MMMM" + sDelimiter + "))";
                                }
                                else
                                {
                                    sFormat = sFormat + "," + sDelimiter + "{MMMM}" + sDelimiter + ",FORMAT(CONVERT(DATE, '1900-' + CONVERT(varchar(2)," + arrHierColumns[i] + ") + '-01')," + sDelimiter + "MMMM" + sDelimiter + "))";
                                }
                            }
                            continue;
                        }
                    }
                    // Default case: the month is formatted from the level's date field. {MM} gives
                    // two digits, {MMM} a short name, and otherwise the full name.
                    if (this.TimeLevels[nLevel].Format.IndexOf("{MM}") != -1)
                    {
                        sFormat = sFormat + "," + sDelimiter + "{MM}" + sDelimiter + ",FORMAT(" + sDateField + "," + sDelimiter + "MM" + sDelimiter + "))";
                    }
                    else
                    {
                        if (this.TimeLevels[nLevel].Format.IndexOf("{MMM}") != -1)
                        {
                            sFormat = sFormat + "," + sDelimiter + "{MMM}" + sDelimiter + ",FORMAT(" + sDateField + "," + sDelimiter + "MMM" + sDelimiter + "))";
                        }
                        else
                        {
                            sFormat = sFormat + "," + sDelimiter + "{MMMM}" + sDelimiter + ",FORMAT(" + sDateField + "," + sDelimiter + "MMMM" + sDelimiter + "))";
                        }
                    }
                    continue;
                }
                if (sLevelName.Equals("Week"))
                {
                    // {WK} inserts the week column padded to two digits.
                    if (this.TimeLevels[nLevel].Format.IndexOf("{WK}") != -1)
                    {
                        sFormat = sFormat + "," + sDelimiter + "{WK}" + sDelimiter + ",FORMAT(" + arrHierColumns[i] + "," + sDelimiter + "00" + sDelimiter + "))";
                    }
                    else
                    {
                        // The test i == nLevel - 1 holds only when the level being replaced is the
                        // target level itself. So the day of the week's end is used only in a Week
                        // level's own label.
                        if (this.TimeLevels[nLevel].Format.IndexOf("{DD}") != -1 && i == nLevel - 1)
                        {
                            // {DD} is requested -> show last day of Week
                            if (sDateField.Contains("[Alternate_WeekEnd]") || sDateField.Contains("[DateValue]"))
                            {
                                if (sDateField.Contains("[DateValue]") && !bDateSummerize)
                                {
                                    // Moves the date by (week column * 7) minus the next level's
                                    // column, in days, before taking the day of month.
                                    sFormat = sFormat + "," + sDelimiter + "{DD}" + sDelimiter + ",FORMAT(DATEADD(" + sDateField + ",(" + (arrHierColumns[i + 1]) + " * -1) + (" + (arrHierColumns[i]) + " * 7), day)," + sDelimiter + "dd" + sDelimiter + "))";
                                }
                                else
                                {
                                    sFormat = sFormat + "," + sDelimiter + "{DD}" + sDelimiter + ",FORMAT(" + sDateField + "," + sDelimiter + "dd" + sDelimiter + "))";
                                }
                            }
                            else
                            {
                                sFormat = sFormat + "," + sDelimiter + "{WK}" + sDelimiter + "," + sDelimiter + sDelimiter + ")";
                            }
                        }
                        else
                        {
                            // The placeholder is replaced with an empty string so that the call
                            // count still matches the level count.
                            sFormat = sFormat + "," + sDelimiter + "{WK}" + sDelimiter + "," + sDelimiter + sDelimiter + ")";
                        }
                    }
                    continue;
                }
                if (sLevelName.Equals("Day"))
                {
                    // {DD} is the two-digit day of the level's date field.
                    if (this.TimeLevels[nLevel].Format.IndexOf("{DD}") != -1)
                    {
                        sFormat = sFormat + "," + sDelimiter + "{DD}" + sDelimiter + ",FORMAT(" + sDateField + "," + sDelimiter + "dd" + sDelimiter + "))";
                    }
                    else
                    {
                        sFormat = sFormat + "," + sDelimiter + "{DD}" + sDelimiter + "," + sDelimiter + sDelimiter + ")";
                    }
                    continue;
                }
            }
            // Closes the "None" test opened before the loop: a parenthesis for DAX IF, END for SQL
            // CASE.
            if (nLevel == 1)
            {
                if (sQueryEngine.Equals("DAX"))
                {
                    sFormat = sFormat + ")";
                }
                else
                {
                    sFormat = sFormat + " END";
                }
            }
            return sFormat;
        }

        /// <summary>
        /// DAX-only label builder for extracts. Each date reference is
        /// '&lt;sModel&gt;'[&lt;sDimension&gt;_&lt;sDateField&gt;], and ancestor numbers are
        /// fetched with LOOKUPVALUE keyed on that column. For example, model "Sales", dimension
        /// "Time" and field "DateValue" read 'Sales'[Time_DateValue].
        /// </summary>
        public String GetExtractLevelLabelFormat(String sModel, String sDimension, int nLevel, String[] arrHierColumns, String sDateField)
        {
            String sLevelName;
            String sReplace = "SUBSTITUTE";
            String sDelimiter = "\"";
            // sDateField here is a bare column name without brackets; the brackets are added where
            // it is used.
            String sFormat = sReplace + "(" + sDelimiter + TimeLevels[nLevel].Format + sDelimiter;
            for (Int32 i = 0; i < nLevel; i++)
            {
                if (i != 0)
                {
                    sFormat = sReplace + "(" + sFormat;
                }
                sLevelName = this.TimeLevels[i + 1].LevelName;
                if (sLevelName.Equals("Year"))
                {
                    // Unlike GetLevelLabelFormat, there is no 445 or Alternate test. Month, Week
                    // and Day targets always take the year from the date column.
                    if (this.TimeLevels[nLevel].LevelName.Equals("Month") || this.TimeLevels[nLevel].LevelName.Equals("Week") || this.TimeLevels[nLevel].LevelName.Equals("Day"))
                    {
                        if (this.TimeLevels[nLevel].Format.IndexOf("{YY}") != -1)
                        {
                            sFormat = sFormat + "," + sDelimiter + "{YY}" + sDelimiter + ",FORMAT('" + sModel + "'[" + sDimension + "_" + sDateField + "]," + sDelimiter + "yy" + sDelimiter + "))";
                        }
                        else
                        {
                            sFormat = sFormat + "," + sDelimiter + "{YYYY}" + sDelimiter + ",FORMAT('" + sModel + "'[" + sDimension + "_" + sDateField + "]," + sDelimiter + "yyyy" + sDelimiter + "))";
                        }
                    }
                    else
                    {
                        if (this.TimeLevels[nLevel].Format.IndexOf("{YY}") != -1)
                        {
                            // LOOKUPVALUE returns the year column's value on the row whose
                            // [sDateField] equals the model's date, and RIGHT keeps two digits.
                            sFormat = sFormat + "," + sDelimiter + "{YY}" + sDelimiter + ",RIGHT(LOOKUPVALUE(" + arrHierColumns[i] + ",[" + sDateField + "],'" + sModel + "'[" + sDimension + "_" + sDateField + "]),2))";
                        }
                        else
                        {
                            sFormat = sFormat + "," + sDelimiter + "{YYYY}" + sDelimiter + ",LOOKUPVALUE(" + arrHierColumns[i] + ",[" + sDateField + "],'" + sModel + "'[" + sDimension + "_" + sDateField + "]))";
                        }
                    }
                    continue;
                }
                if (sLevelName.Equals("Quarter"))
                {
                    if (this.TimeLevels[nLevel].Format.IndexOf("{Q}") != -1)
                    {
                        sFormat = sFormat + "," + sDelimiter + "{Q}" + sDelimiter + ",LOOKUPVALUE(" + arrHierColumns[i] + ",[" + sDateField + "],'" + sModel + "'[" + sDimension + "_" + sDateField + "]))";
                    }
                    else
                    {
                        sFormat = sFormat + "," + sDelimiter + "{Q}" + sDelimiter + "," + sDelimiter + sDelimiter + ")";
                    }
                    continue;
                }
                if (sLevelName.Equals("Month"))
                {
                    if (this.TimeLevels[nLevel].Format.IndexOf("{P}") != -1)
                    {
                        sFormat = sFormat + "," + sDelimiter + "{P}" + sDelimiter + ",LOOKUPVALUE(" + arrHierColumns[i] + ",[" + sDateField + "],'" + sModel + "'[" + sDimension + "_" + sDateField + "]))";
                        continue;
                    }
                    if (this.TimeLevels[nLevel].Format.IndexOf("{PP}") != -1)
                    {
                        sFormat = sFormat + "," + sDelimiter + "{PP}" + sDelimiter + ",FORMAT(LOOKUPVALUE(" + arrHierColumns[i] + ",[" + sDateField + "],'" + sModel + "'[" + sDimension + "_" + sDateField + "])," + sDelimiter + "00" + sDelimiter + "))";
                        continue;
                    }
                    // Month names and numbers always come from the model's date column in this
                    // version.
                    if (this.TimeLevels[nLevel].Format.IndexOf("{MM}") != -1)
                    {
                        sFormat = sFormat + "," + sDelimiter + "{MM}" + sDelimiter + ",FORMAT('" + sModel + "'[" + sDimension + "_" + sDateField + "]," + sDelimiter + "MM" + sDelimiter + "))";
                    }
                    else
                    {
                        if (this.TimeLevels[nLevel].Format.IndexOf("{MMM}") != -1)
                        {
                            sFormat = sFormat + "," + sDelimiter + "{MMM}" + sDelimiter + ",FORMAT('" + sModel + "'[" + sDimension + "_" + sDateField + "]," + sDelimiter + "MMM" + sDelimiter + "))";
                        }
                        else
                        {
                            sFormat = sFormat + "," + sDelimiter + "{MMMM}" + sDelimiter + ",FORMAT('" + sModel + "'[" + sDimension + "_" + sDateField + "]," + sDelimiter + "MMMM" + sDelimiter + "))";
                        }
                    }
                    continue;
                }
                if (sLevelName.Equals("Week"))
                {
                    if (this.TimeLevels[nLevel].Format.IndexOf("{WK}") != -1)
                    {
                        sFormat = sFormat + "," + sDelimiter + "{WK}" + sDelimiter + ",FORMAT(LOOKUPVALUE(" + arrHierColumns[i] + ",[" + sDateField + "],'" + sModel + "'[" + sDimension + "_" + sDateField + "])," + sDelimiter + "00" + sDelimiter + "))";
                    }
                    else
                    {
                        // Without {WK}, a {DD} format shows the day of the date column.
                        if (this.TimeLevels[nLevel].Format.IndexOf("{DD}") != -1)
                        {
                            sFormat = sFormat + "," + sDelimiter + "{DD}" + sDelimiter + ",FORMAT('" + sModel + "'[" + sDimension + "_" + sDateField + "]," + sDelimiter + "dd" + sDelimiter + "))";
                        }
                        else
                        {
                            sFormat = sFormat + "," + sDelimiter + "{WK}" + sDelimiter + "," + sDelimiter + sDelimiter + ")";
                        }
                    }
                    continue;
                }
                if (sLevelName.Equals("Day"))
                {
                    if (this.TimeLevels[nLevel].Format.IndexOf("{DD}") != -1)
                    {
                        sFormat = sFormat + "," + sDelimiter + "{DD}" + sDelimiter + ",FORMAT('" + sModel + "'[" + sDimension + "_" + sDateField + "]," + sDelimiter + "dd" + sDelimiter + "))";
                    }
                    else
                    {
                        sFormat = sFormat + "," + sDelimiter + "{DD}" + sDelimiter + "," + sDelimiter + sDelimiter + ")";
                    }
                    continue;
                }
            }
            // Wraps the whole expression so that the 1900-01-01 date labels as "None". This test
            // is on the date, where GetLevelLabelFormat tests the year column.
            sFormat = "IF('" + sModel + "'[" + sDimension + "_" + sDateField + "] = DATEVALUE(\"1900-01-01\"), \"None\"," + sFormat + ")";
            return sFormat;
        }

        /// <summary>
        /// Returns two numeric-text sort keys. For SQL they are aliased SortOrder and
        /// SortOrderAfter; for DAX they are name/value pairs. SortOrder places a member before its
        /// children, and SortOrderAfter places it after them.
        /// </summary>
        public String GetLevelSortFormat(int nLevel, String[] arrHierColumns, String sDateField, String sQueryEngine)
        {
            String sLevelName;
            String sLevelFormat = "";
            String sLevelGlobalFormat = "";
            String sTmpStr = "";
            String sFormat = "";
            String sFormat2 = "";
            String sReplace;
            String sDelimiter;
            if (sQueryEngine.Equals("DAX"))
            {
                sReplace = "SUBSTITUTE";
                sDelimiter = "\"";
            }
            else
            {
                sReplace = "REPLACE";
                sDelimiter = "'";
            }

            // Builds two templates over all levels. Levels down to nLevel get placeholders; deeper
            // levels get zeros in sLevelFormat and fixed fillers in sLevelGlobalFormat.
            for (Int32 i = 0; i < this.TimeLevels.Count; i++)
            {
                sLevelName = this.TimeLevels[i + 1].LevelName;
                if (sLevelName.Equals("Year"))
                {
                    // Year always gets a placeholder, whatever nLevel is, so the Year level is
                    // expected to be level 1.
                    sLevelFormat = sLevelFormat + "YYYY";
                    sLevelGlobalFormat = sLevelGlobalFormat + "YYYY";
                    continue;
                }
                if (sLevelName.Equals("Quarter"))
                {
                    if (i < nLevel)
                    {
                        sLevelFormat = sLevelFormat + "Q";
                        sLevelGlobalFormat = sLevelGlobalFormat + "Q";
                    }
                    else
                    {
                        // For example, with levels Year, Quarter, Month and Day and nLevel 2, the
                        // templates are "YYYYQ00000" and "YYYYQ15032". For 2024 Q3 they give
                        // 2024300000 and 2024315032, and July's month row sorts between them at
                        // 2024307000.
                        sLevelFormat = sLevelFormat + "0";
                        sLevelGlobalFormat = sLevelGlobalFormat + "5";
                    }
                    continue;
                }
                if (sLevelName.Equals("Month"))
                {
                    if (i < nLevel)
                    {
                        sLevelFormat = sLevelFormat + "MM";
                        sLevelGlobalFormat = sLevelGlobalFormat + "MM";
                    }
                    else
                    {
                        sLevelFormat = sLevelFormat + "00";
                        // The month filler 15 is greater than any month 1-12, so a parent's
                        // SortOrderAfter sorts after each of its months.
                        sLevelGlobalFormat = sLevelGlobalFormat + "15";
                    }
                    continue;
                }
                if (sLevelName.Equals("Week"))
                {
                    if (i < nLevel)
                    {
                        sLevelFormat = sLevelFormat + "WK";
                        sLevelGlobalFormat = sLevelGlobalFormat + "WK";
                    }
                    else
                    {
                        sLevelFormat = sLevelFormat + "00";
                        sLevelGlobalFormat = sLevelGlobalFormat + "55";
                    }
                    continue;
                }
                if (sLevelName.Equals("Day"))
                {
                    if (i < nLevel)
                    {
                        sLevelFormat = sLevelFormat + "DD";
                        sLevelGlobalFormat = sLevelGlobalFormat + "DD";
                    }
                    else
                    {
                        // Day uses three digits because its column is formatted with "000" below,
                        // which leaves room for a day-of-year number.
                        sLevelFormat = sLevelFormat + "000";
                        // Alternate hierarchies use filler 366, so their day numbers are
                        // day-of-year values. Others use 032, which is just above day 31.
                        if (Type.Equals("Alternate"))
                        {
                            sLevelGlobalFormat = sLevelGlobalFormat + "366";
                        }
                        else
                        {
                            sLevelGlobalFormat = sLevelGlobalFormat + "032";
                        }
                    }
                }
            }
            // The nested replace below fills only the placeholders of levels 1..nLevel. The zero
            // or filler digits of deeper levels stay as they are.
            sFormat = sReplace + "(" + sDelimiter + sLevelFormat + sDelimiter;
            sFormat2 = sReplace + "(" + sDelimiter + sLevelGlobalFormat + sDelimiter;
            // The same replacement text goes into both templates, because they differ only in the
            // positions of deeper levels.
            for (Int32 i = 0; i < nLevel; i++)
            {
                sLevelName = this.TimeLevels[i + 1].LevelName;
                if (i != 0)
                {
                    sFormat = sReplace + "(" + sFormat;
                    sFormat2 = sReplace + "(" + sFormat2;
                }
                if (sLevelName.Equals("Year"))
                {
                    // Each placeholder's width matches its padded value: YYYY to four digits, Q to
                    // one, MM and WK to two, and the two-letter DD to three.
                    sTmpStr = "," + sDelimiter + "YYYY" + sDelimiter + ",FORMAT(" + (arrHierColumns[i]) + "," + sDelimiter + "0000" + sDelimiter + "))";
                }
                else
                {
                    if (sLevelName.Equals("Quarter"))
                    {
                        sTmpStr = "," + sDelimiter + "Q" + sDelimiter + ",FORMAT(" + (arrHierColumns[i]) + "," + sDelimiter + "0" + sDelimiter + "))";
                    }
                    else
                    {
                        if (sLevelName.Equals("Month"))
                        {
                            sTmpStr = "," + sDelimiter + "MM" + sDelimiter + ",FORMAT(" + (arrHierColumns[i]) + "," + sDelimiter + "00" + sDelimiter + "))";
                        }
                        else
                        {
                            if (sLevelName.Equals("Week"))
                            {
                                sTmpStr = "," + sDelimiter + "WK" + sDelimiter + ",FORMAT(" + (arrHierColumns[i]) + "," + sDelimiter + "00" + sDelimiter + "))";
                            }
                            else
                            {
                                if (sLevelName.Equals("Day"))
                                {
                                    sTmpStr = "," + sDelimiter + "DD" + sDelimiter + ",FORMAT(" + (arrHierColumns[i]) + "," + sDelimiter + "000" + sDelimiter + "))";
                                }
                            }
                        }
                    }
                }
                sFormat = sFormat + sTmpStr;
                sFormat2 = sFormat2 + sTmpStr;
            }
            // DAX wraps each key in VALUE so that it becomes a number. SQL returns the text, which
            // BuildMemberQuery converts to bigint and float.
            if (sQueryEngine.Equals("DAX"))
            {
                sFormat = "\"SortOrder\", VALUE(" + sFormat + "), \"SortOrderAfter\", VALUE(" + sFormat2 + ")";
            }
            else
            {
                sFormat = sFormat + " AS [SortOrder], " + sFormat2 + " AS [SortOrderAfter]";
            }
            return sFormat;
        }

        #endregion

        // Does the hierarchy type include this level
        public Boolean ContainsLevel(String sLevelName)
        {
            // The name match is exact and case-sensitive.
            for (Int32 i = 1; i <= this.TimeLevels.Count; i++)
            {
                if (this.TimeLevels[i].LevelName.Equals(sLevelName))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Decides whether a to-date view fits the level set: QTD, MTD and WTD each need their
        /// period level present and a bottom level below it. Any other code returns true.
        /// </summary>
        public Boolean ValidTDV(String sTDV)
        {
            Boolean bValid = false;
            // The bottom level is the one with the highest key, Count. With no levels loaded, key
            // 0 is missing and this throws KeyNotFoundException.
            String sBottomLevel = this.TimeLevels[this.TimeLevels.Count].LevelName;
            if (sTDV.Equals("QTD"))
            {
                // The test is a substring check on "Month~Week~Day". For example, a Day bottom
                // level with a Quarter level passes, but a Quarter bottom level does not.
                if ("Month~Week~Day".Contains(sBottomLevel) && this.ContainsLevel("Quarter"))
                {
                    return true;
                }
            }
            else
            {
                if (sTDV.Equals("MTD"))
                {
                    // MTD needs a Month level and a bottom level of Week or Day.
                    if ("Week~Day".Contains(sBottomLevel) && this.ContainsLevel("Month"))
                    {
                        return true;
                    }
                }
                else
                {
                    if (sTDV.Equals("WTD"))
                    {
                        // WTD is valid only when Day is the bottom level and a Week level exists.
                        if (sBottomLevel.Equals("Day") && this.ContainsLevel("Week"))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        // Any other to-date view is valid for all hierarchy types
                        return true;
                    }
                }
            }
            // Reached only when QTD, MTD or WTD failed its test, so the result is false.
            return bValid;
        }

    }
}
