/*
 * Gathers stateless helpers for a model and its time hierarchy. They build DAX column references
 * and DataTable.Select filters from time-view labels, and find members in arrays of level rows by
 * reference date and offset. They also convert filter expressions between SQL-like and DAX syntax,
 * parse and edit "label=value;" tuple strings, and turn DataTables into case-insensitive
 * dictionaries. Compress and Decompress are inverses using Deflate with Base64. The methods share
 * no state; apart from ColumnLetter, which forwards to dFGlobals, SendDataTuple calling
 * TupleToDictionary is the only call between them.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Xml;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Collections;
using IO = System.IO;
using IOC = System.IO.Compression;

namespace pelroNix
{
    /// <summary>
    /// Being static and non-nested lets this class host the CartesianProduct extension method
    /// further down.
    /// </summary>
    public static class dFCommonFunctions
    {
    
        /// <summary>
        /// Forwards unchanged to dFGlobals.ColumnLetter, so both entry points always return the
        /// same text.
        /// </summary>
        public static string ColumnLetter(int nColumnNumber)
        {
            return dFGlobals.ColumnLetter(nColumnNumber);
        }

        public static string GetVersionInfo()
        {
            string sVersion = "";

            try
            {
                // GetCallingAssembly reads the assembly of the method that called this one, not
                // this class's own; a missing Version gives "" instead of null.
                sVersion = Assembly.GetCallingAssembly().GetName().Version?.ToString() ?? "";
            }
            catch (Exception)
            {
            }

            return sVersion;
        }

        public static string GetCopyrightInfo()
        {
            string sCopyright = "";

            try
            {
                sCopyright = ((AssemblyCopyrightAttribute)Assembly.GetCallingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
            }
            catch (Exception)
            {
            }

            return sCopyright;
        }

        public static string GetCompanyInfo()
        {
            string sCompany = "";

            try
            {
                // Same pattern as GetCopyrightInfo: no company attribute, or any other exception,
                // yields "".
                sCompany = ((AssemblyCompanyAttribute)Assembly.GetCallingAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), false)[0]).Company;
            }
            catch (Exception)
            {
            }

            return sCompany;
        }

        /// <summary>
        /// Builds a DAX column reference of the form 'Model'[Column], choosing the column suffix
        /// from the time-view label; matching on both labels is case-sensitive.
        /// </summary>
        public static string GetModelValue(string sModel, string sTDVLabel, string sTimeInfoType, string sTimeInfoLabel)
        {
            string sValue;

            switch (sTDVLabel)
            {
                case "RAWDATA":
                case "PERIODIC":
                    // Raw and periodic views read the plain total column, e.g. model "Sales" gives
                    // 'Sales'[Sales Total].
                    sValue = String.Concat("'", sModel, "'[", sModel, " Total]");
                    break;

                case "YTD":
                    // Only the exact type "Calendar" omits the time label; e.g. "Sales", YTD,
                    // calendar gives 'Sales'[Sales_YTD], while any other type with label "FY"
                    // gives 'Sales'[Sales_FY_YTD].
                    if (sTimeInfoType == "Calendar")
                    {
                        sValue = String.Concat("'", sModel, "'[", sModel, "_", sTDVLabel, "]");
                    }
                    else
                    {
                        sValue = String.Concat("'", sModel, "'[", sModel, "_", sTimeInfoLabel, "_", sTDVLabel, "]");
                    }
                    break;

                case "YTG":
                    if (sTimeInfoType == "Calendar")
                    {
                        sValue = String.Concat("'", sModel, "'[", sModel, "_YTG]");
                    }
                    else
                    {
                        sValue = String.Concat("'", sModel, "'[", sModel, "_", sTimeInfoLabel, "_YTG]");
                    }
                    break;

                case "QTD":
                case "MTD":
                    // Unlike YTD and YTG, quarter and month views insert the time label only for
                    // the "Alternate" type; every other type gets the plain suffix.
                    if (sTimeInfoType == "Alternate")
                    {
                        sValue = String.Concat("'", sModel, "'[", sModel, "_", sTimeInfoLabel, "_", sTDVLabel, "]");
                    }
                    else
                    {
                        sValue = String.Concat("'", sModel, "'[", sModel, "_", sTDVLabel, "]");
                    }
                    break;

                // Week-to-date always carries the time label, whatever the type.
                case "WTD":
                    sValue = String.Concat("'", sModel, "'[", sModel, "_", sTimeInfoLabel, "_", sTDVLabel, "]");
                    break;

                case "TODATE":
                    sValue = String.Concat("'", sModel, "'[", sModel, "_", sTDVLabel, "]");
                    break;

                // Unrecognised labels fall back to the same total column as RAWDATA and PERIODIC.
                default:
                    sValue = String.Concat("'", sModel, "'[", sModel, " Total]");
                    break;


            }

            return sValue;
        }

        /// <summary>
        /// Returns the label of the first (BEG) or last (END) row that shares the reference
        /// member's parent, along with that row's index and MemberId. The parent is the first "_"
        /// segment of MemberId. Level 1 has no parent, so there the whole array is used. Example:
        /// MemberIds A_1, A_2, B_1, B_2 with the reference at B_2 (index 3): BEG walks back to
        /// index 2 and stops at A_2; END stays at 3.
        /// </summary>
        public static string EvaluateStartTimeOffset(string sTimeOffset, dFMember oMember, DataRow[] oLevelRows, string sReferenceDate, dFTime oTimeInfo, int nLevelNumber, out int nIndex, out string _sMemberId)
        {
            string[] _arrTemp = new string[0];
            int i = 0;

            // Leaves i at the first row whose DateValue equals the reference date, or at the array
            // length when none matches.
            for (i = 0; i < oLevelRows.Count(); i++)
            {
                if (oLevelRows[i]["DateValue"].ToString() == sReferenceDate)
                {
                    // Only levels below the first need the reference member's "_" segments,
                    // because only they are limited to a parent.
                    if (nLevelNumber != 1)
                    {
                        _arrTemp = oLevelRows[i]["MemberId"].ToString().Split('_');
                    }
                    break;
                }
            }
 
            // Upper-casing accepts "beg", "Beg" and so on; any other offset gives "#NAME?", an
            // empty id and index 0.
            switch (sTimeOffset.ToUpper())
            {
                case "BEG":
                    if (nLevelNumber == 1)
                    {
                        nIndex = 0;
                    }
                    else
                    {
                        nIndex = i;

                        // Starts at the reference row itself, so the result is never later than
                        // it, and stops at the first row with a different parent segment.
                        for (int j = nIndex; j >= 0; j--)
                        {
                            if (oLevelRows[j]["MemberId"].ToString().Split('_')[0] == _arrTemp[0])
                            {
                                nIndex = j;
                            }
                            else
                            {
                                break;
                            }
                        }
                    }

                    _sMemberId = oLevelRows[nIndex]["MemberId"].ToString();
                    return oLevelRows[nIndex]["Label"].ToString();
                    

                case "END":
                    if (nLevelNumber == 1)
                    {
                        nIndex = oLevelRows.Count() - 1;
                    }
                    else
                    {
                        nIndex = i;

                        // Mirror of the BEG walk: moves forward from the reference row while the
                        // parent segment still matches.
                        for (int j = nIndex; j < oLevelRows.Count(); j++)
                        {
                            if (oLevelRows[j]["MemberId"].ToString().Split('_')[0] == _arrTemp[0])
                            {
                                nIndex = j;
                            }
                            else
                            {
                                break;
                            }
                        }
                    }

                    _sMemberId = oLevelRows[nIndex]["MemberId"].ToString();
                    return oLevelRows[nIndex]["Label"].ToString();

                default:
                    _sMemberId = "";
                    nIndex = 0;
                    return "#NAME?";
            }
        }

        /// <summary>
        /// Moves nOffset rows from the row whose DateValue equals the reference date and returns
        /// that row's Label and MemberId. Targets past either end are clamped to the first or last
        /// row. Example: 5 rows, reference at index 3: offset +4 gives 7, clamped to 4; offset -5
        /// gives -2, clamped to 0.
        /// </summary>
        public static string GetTimeOffset(DataRow[] oLevelRows, string sReferenceDate, int nOffset, int nLevel, out int nIndex, out string _sMemberId)
        {
            int i = 0;

            //find reference date in current level
            for (i = 0; i < oLevelRows.Count(); i++)
            {
                if (oLevelRows[i]["DateValue"].ToString() == sReferenceDate)
                {
                    break;
                }
            }

            // i equals the length only when no row matched, which is reported as "#NAME?" with an
            // empty id.
            if (i == oLevelRows.Count())
            {
                _sMemberId = "";
                nIndex = 0;
                return "#NAME?";
            }

            //check boundaries
            if (i + nOffset < 0)
            {
                nIndex = 0;  //start of current level
            }
            else if (i + nOffset >= oLevelRows.Count())
            {
                nIndex = oLevelRows.Count() - 1; //end of current level
            }
            else
            {
                nIndex = i + nOffset;
            }

            _sMemberId = oLevelRows[nIndex]["MemberId"].ToString();
            return oLevelRows[nIndex]["Label"].ToString();
        }

        /// <summary>
        /// Flattens a 1-based one- or two-dimensional array into a 0-based string array. Rows come
        /// out in row-major order, so a 2x3 array yields (1,1),(1,2),(1,3),(2,1)... and nulls
        /// become "". The result has Length slots; when the input is 0-based, index 0 is skipped
        /// and trailing slots stay null.
        /// </summary>
        public static string[] ConvertToStringArray(System.Array arrValues)
        {
            string[] _arrValues = new string[arrValues.Length];

            int i = 0;

            if (arrValues.Rank == 2)
            {

                for (int rCnt = 1; rCnt <= arrValues.GetUpperBound(0); rCnt++)
                {
                    for (int cCnt = 1; cCnt <= arrValues.GetUpperBound(1); cCnt++)
                    {
                        if (arrValues.GetValue(rCnt, cCnt) == null)
                        {
                            _arrValues[i] = "";
                        }
                        else
                        {
                            // Two-dimensional values are trimmed; the one-dimensional branch below
                            // keeps them as they are.
                            _arrValues[i] = arrValues.GetValue(rCnt, cCnt).ToString().Trim();
                        }

                        i++;
                    }
                }
            }
            else
            {

                for (int rCnt = 1; rCnt <= arrValues.GetUpperBound(0); rCnt++)
                {
                    if (arrValues.GetValue(rCnt) == null)
                    {
                        _arrValues[i] = "";
                    }
                    else
                    {
                        _arrValues[i] = arrValues.GetValue(rCnt).ToString();
                    }

                    i++;
                }
            }

            return _arrValues;
        }

        /// <summary>
        /// Joins each node's "label" attribute with ", ", e.g. labels A and B give "A, B". When
        /// asked, it also concatenates every node's OuterXml into sNodeListXML. An empty list gives
        /// "" for both. Every node must carry a label attribute.
        /// </summary>
        public static string BuildMemberList(XmlNodeList oMemberNodeList, bool bBuildNodeListXML, out string sNodeListXML)
        {
            StringBuilder oString = new StringBuilder(); 
            sNodeListXML = "";

            for (int i = 0; i < oMemberNodeList.Count; i++)
            {
                if (i != 0)
                {
                    oString.Append(", ");
                }

                oString.Append(oMemberNodeList[i].Attributes.GetNamedItem("label").Value.ToString());

                if (bBuildNodeListXML)
                {
                    sNodeListXML = sNodeListXML + oMemberNodeList[i].OuterXml;
                }
            }

            return oString.ToString();
        }

        /// <summary>
        /// Rewrites a SQL-style filter into DAX in three passes: single quotes become double
        /// quotes, each LIKE clause becomes a SEARCH test, and AND/OR become &amp;&amp;/|| with
        /// every "[" qualified by the dimension. Each LIKE operand must be a bracketed column and
        /// each pattern must end in %'. Example with dimension "Product": [Name] LIKE '%ab%'
        /// becomes SEARCH("ab", 'Product'[Name], 1, 0) &gt; 0 plus a trailing space.
        /// </summary>
        public static string SQLtoDAXExpression(string sDimension, string sExpression)
        {
            string _sValue = sExpression;
            _sValue = _sValue.Replace("'", @"""");

            if (_sValue.IndexOf(" LIKE ") != -1)
            {
                string _sOperator;
                _sValue = _sValue + " ";
                int nIndex = _sValue.IndexOf(" LIKE ");

                while (nIndex != -1)
                {
                    // A " NOT" just before the LIKE turns the test into "= 0" (text not found);
                    // otherwise "> 0" (found).
                    if (nIndex - 4 >= 0 && _sValue.Substring(nIndex - 4, 4) == " NOT")
                    {
                        _sOperator = "=";
                    }
                    else
                    {
                        _sOperator = ">";
                    }

                    // The clause runs from the column's opening "[" back from LIKE to the closing
                    // quote after the pattern's final %, so nStartIndex points at that quote.
                    int nEndIndex = _sValue.LastIndexOf("[", nIndex);
                    int nStartIndex = _sValue.IndexOf(@"%""", nIndex) + 1;
                    string _sFirstHalf = _sValue.Substring(0, nEndIndex);
                    string _sSecondHalf = _sValue.Substring(nStartIndex + 1);
                    string _sCompareValue = _sValue.Substring(nEndIndex, nStartIndex - nEndIndex + 1);
                    _sCompareValue = _sCompareValue.Replace("%", "");

                    string[] _arrTemp;

                    if (_sOperator == ">")
                    {
                        _arrTemp = System.Text.RegularExpressions.Regex.Split(_sCompareValue, " LIKE ");
                    }
                    else
                    {
                        _arrTemp = System.Text.RegularExpressions.Regex.Split(_sCompareValue, " NOT LIKE ");
                    }

                    // SEARCH is given the pattern first and the column second, with 0 as the
                    // not-found result, so the sign of the comparison carries LIKE versus NOT
                    // LIKE.
                    _sCompareValue = "SEARCH(" + _arrTemp[1] + @", " + _arrTemp[0] + ", 1, 0) " + _sOperator + " 0";

                    _sValue = _sFirstHalf + _sCompareValue + _sSecondHalf;

                    // The rewritten clause no longer contains " LIKE ", so the search moves on to
                    // the next clause until none remain.
                    nIndex = _sValue.IndexOf(" LIKE ");
                }

            }

            _sValue = _sValue.Replace(" AND ", " && ").Replace(" OR ", " || ").Replace("[", "'" + sDimension + "'[");

            return _sValue;
        }

        /// <summary>
        /// Reverses SQLtoDAXExpression. The quote replacements turn 'Product'[Name] into
        /// [Product].[Name] and "x" back into 'x'. Each SEARCH('ab', [Product].[Name], 1, 0) &gt; 0
        /// then becomes [Product].[Name] LIKE '%ab%', and "= 0" gives NOT LIKE. A round trip
        /// therefore leaves columns qualified with the dimension.
        /// </summary>
        public static string DAXtoSQLExpression(string sDimension, string sExpression)
        {
            string _sValue = sExpression;
            _sValue = _sValue.Replace("'[", "].[").Replace("'", "[").Replace(@"""", "'").Replace(" || ", " OR ").Replace(" && ", " AND ");

            if (_sValue.IndexOf("SEARCH(") != -1)
            {
                int nIndex = _sValue.IndexOf("SEARCH(");

                while (nIndex != -1)
                {
                    int nStartIndex = nIndex;
                    // Points at the operator character that follows the "0) " closing the SEARCH
                    // call.
                    int nEndIndex = _sValue.IndexOf("0) ", nIndex) + 3;
                    string _sFirstHalf;
                    string _sSecondHalf;
                    string _sCompareValue;
                    string _sOperator;

                    if (_sValue.Substring(nEndIndex, 1) == "=")
                    {
                        _sOperator = " NOT";
                    }
                    else
                    {
                        _sOperator = "";
                    }

                    // Moves to the final "0" of the operator and " 0" after it, so the whole comparison is removed
                    // from the string.
                    nEndIndex = nEndIndex + 2;
                    _sFirstHalf = _sValue.Substring(0, nStartIndex);
                    _sSecondHalf = _sValue.Substring(nEndIndex + 1);
                    _sCompareValue = _sValue.Substring(nStartIndex, nEndIndex - nStartIndex + 1);
                    _sCompareValue = _sCompareValue.Replace("SEARCH('", "");

                    // After "SEARCH('" is removed, splitting on "', " separates the pattern from
                    // the rest, and the text before the next comma is the column.
                    string[] _arrTemp = System.Text.RegularExpressions.Regex.Split(_sCompareValue, "', ");

                    _sCompareValue = _arrTemp[1].Split(',')[0] + _sOperator + " LIKE '%" + _arrTemp[0] + "%'";
                    _sValue = _sFirstHalf + _sCompareValue + _sSecondHalf;

                    nIndex = _sValue.IndexOf("SEARCH(");
                }
            }

            return _sValue;
        }

        /// <summary>
        /// Builds a DataTable.Select filter that picks the leaf time rows a view adds up for one
        /// member. Periodic views match the MemberId exactly. To-date views match the member's "_"
        /// segments level by level, with the date capped at sDateValue. TODATE takes every leaf row
        /// between a fixed lower bound and sDateValue. Other labels give "".
        /// </summary>
        public static string BuildTimeQueryCondition(string sDimension, string sHierarchy, string sTimeMemberId, string sDateValue, dFTime oTime, string[] arrHierarchyColumns, string sTDVLabel)
        {
            string _sReturn = "";
            string _sPeriodLevel = "";

            switch (sTDVLabel)
            {
                case "RAWDATA":
                case "PERIODIC":
                    _sReturn = "[MemberId]='" + sTimeMemberId + "'";
                    break;

                case "YTD":
                case "QTD":
                case "MTD":
                case "WTD":
                    if (sTDVLabel == "YTD")
                    {
                        _sPeriodLevel = "Year";
                    }
                    else if (sTDVLabel == "QTD")
                    {
                        _sPeriodLevel = "Quarter";
                    }
                    else if (sTDVLabel == "MTD")
                    {
                        _sPeriodLevel = "Month";
                    }
                    else if (sTDVLabel == "WTD")
                    {
                        _sPeriodLevel = "Week";
                    }
                        
                    _sReturn = "";

                    // Levels are looked up with keys 1..Count; each adds an unquoted equality on
                    // the matching hierarchy column. Example: levels Year, Quarter, Month, member
                    // 7_2_5, QTD gives [c1] = 7 AND [c2] = 2 AND, where c1 and c2 are the first
                    // two hierarchy columns. If no level name matches, every level is added.
                    for (int i = 1; i <= oTime.TimeLevels.Count; i++)
                    {
                        _sReturn = _sReturn + "[" + arrHierarchyColumns[i-1] + "] = " + sTimeMemberId.Split('_')[i-1] + " AND ";
                        if (oTime.TimeLevels[i].LevelName == _sPeriodLevel)
                        {
                            break;
                        }
                    }
                    _sReturn = _sReturn + "[DateValue] <= '" + sDateValue + "' AND [isLeafMember] = 1";
                                                                   
                    break;

                case "TODATE":
                    _sReturn = _sReturn + "[DateValue] > '1900-01-01' AND [DateValue] <= '" + sDateValue + "' AND [isLeafMember] = 1";
                    break;

                default:
            
                    break;

            }
            
            return _sReturn;
        }

        /// <summary>
        /// Returns the position of sKey among the keys, or -1 when it is absent, using ordinal
        /// case-sensitive equality; all keys must be strings for the copy to succeed.
        /// </summary>
        public static int DictionaryIndexOf(OrderedDictionary oDict, string sKey)
        {
            string[] _a = new string[oDict.Keys.Count];
            oDict.Keys.CopyTo(_a, 0);

            return Array.IndexOf(_a, sKey);
        }

        /// <summary>
        /// Maps each scenario that has a lock row with MemberId '0' to the distinct non-empty
        /// dimensions locked for it. Only dimensions listed in oModelDimensions are kept, matched
        /// case-insensitively. Two such rows for one scenario make Add throw, as do duplicate
        /// dimension names in oModelDimensions.
        /// </summary>
        public static Dictionary<string, List<string>> LoadLockedScenarios(string sModel, DataTable oDataLocks, DataTable oModelDimensions)
        {
            Dictionary<string, List<string>> _arrLockedScenarios = new Dictionary<string, List<string>>();
            string _sScenarioMemberId;

            Dictionary<string, object> _oDict = oModelDimensions.AsEnumerable().ToDictionary<DataRow, string, object>(c => c.Field<string>("Dimension"), c => c.Field<object>("Dimension"), StringComparer.OrdinalIgnoreCase);
            DataRow[] _arrLogLockRows = oDataLocks.Select("[MemberId] = '0'");

            for (int i = 0; i < _arrLogLockRows.Count(); i++)
            {
                DataRow _oRow = _arrLogLockRows[i];
                _sScenarioMemberId = _oRow["ScenarioMemberId"].ToString();
                // ToList runs the query inside this iteration, so the lambda sees the current
                // value of the shared _sScenarioMemberId, not a later one.
                _arrLockedScenarios.Add(_sScenarioMemberId, oDataLocks.AsEnumerable().Where((DataRow c) => c.Field<string>("ScenarioMemberId") == _sScenarioMemberId && c.Field<string>("Dimension") != "" && (_oDict.ContainsKey(c.Field<string>("Dimension")))).Select(b => b.Field<string>("Dimension")).Distinct().ToList());
            }

            return _arrLockedScenarios;
        }

        /// <summary>
        /// Turns a tuple of key=X.Y entries into "key=Y;" pairs, recording the Y of the account
        /// entry in sAccountId and of the view entry in sTDVId. The view entry is left out, and so
        /// is _Time_ unless isComment is set. A "?" before the dot returns "" at once, possibly
        /// after some out values are set. Every value needs a dot. Example:
        /// "Account=a.100;Region=r.7;_Time_=t.3;View=v.2" gives "Account=100;Region=7;".
        /// </summary>
        public static string SendDataTuple(string sTuple, string sAccountLabel, string sTDVLabel, bool isComment, out string sAccountId, out string sTDVId)
        {
            string _sReturn = "";
            Dictionary<string, string> _oDict = TupleToDictionary(sTuple, ";");
            sTDVId = "";
            sAccountId = "";

            foreach (KeyValuePair<string, string> oPair in _oDict)
            {
                if ((oPair.Key == "_Time_" && !isComment) || oPair.Key == sTDVLabel)
                {
                    if (oPair.Key == sTDVLabel)
                    {
                        sTDVId = (oPair.Value.Split('.'))[1];
                    }
                    
                    continue;
                }

                var _arrValue = oPair.Value.Split('.');

                if (_arrValue[0] == "?")
                {
                    return "";
                }

                _sReturn = _sReturn + oPair.Key + "=" + _arrValue[1] + ";";

                if (oPair.Key == sAccountLabel)
                {
                    sAccountId = _arrValue[1];
                }
            }

            return _sReturn;
        }

        /// <summary>
        /// Removes the "label=...;" entry, e.g. "A=1;B=2;" minus A gives "B=2;". Replace removes
        /// every identical copy of that entry. The entry must end with ';'. An absent label returns
        /// the tuple unchanged.
        /// </summary>
        public static string RemoveTuple(string sTuple, string sLabel)
        {
            int i = sTuple.IndexOf(sLabel + "=");
            if (i == -1)
            {
                return sTuple;
            }
            
            int j = sTuple.IndexOf(";", i);

            return sTuple.Replace(sTuple.Substring(i, j - i + 1), "");
        }

        public static string UpdateTuple(string sTuple, string sLabel, string sHierarchy, string sValue)
        {
            int i = sTuple.IndexOf(sLabel + "=");
            if (i == -1)
            {
                return sTuple;
            }

            int j = sTuple.IndexOf(";", i);

            // The hierarchy and value are joined directly, so the caller supplies any separator:
            // "A=1;B=2;" with B, "H.", "5" gives "A=1;B=H.5;".
            return sTuple.Replace(sTuple.Substring(i, j - i + 1), sLabel + "=" + sHierarchy + sValue + ";");            
        }

        public static string ExtractTupleValue(string sTuple, string sLabel)
        {
            int i = sTuple.IndexOf(sLabel + "=");
            if (i == -1)
            {
                return "";
            }

            int j = sTuple.IndexOf(";", i);
            // Takes the text between "=" and the next ';': in "A=1;B=22;" for B, i is 4 and j is
            // 8, giving Substring(6, 2) = "22".
            return sTuple.Substring(i + sLabel.Length + 1, j - i - sLabel.Length - 1 );
        }

        public static Dictionary<string, string> TupleToDictionary(string sTuple, string sDelim)
        {
            // Lazy groups and \s* trim spaces around keys and values, e.g. "a = 1 ; b=2" gives a:1
            // and b:2. sDelim goes into the pattern unescaped, so regex metacharacters in it act
            // as regex syntax.
            Regex regex = new Regex(@"\s*(.*?)\s*=\s*(.*?)\s*(" + sDelim + "|$)");

            // Keys are compared case-insensitively, so "A=1;a=2" throws on the duplicate key.
            return regex.Matches(sTuple).OfType<Match>()
                .ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value, StringComparer.OrdinalIgnoreCase);


        }

        /// <summary>
        /// The key column must hold strings, and each value is kept as object. Duplicate keys, even
        /// if they differ only by case, throw.
        /// </summary>
        public static Dictionary<string, object> GetDictionary(DataTable dt, int nKeyIndex, int nValueIndex)
        {
            return dt.AsEnumerable().ToDictionary<DataRow, string, object>(
                c => c.Field<string>(nKeyIndex), c => c.Field<object>(nValueIndex), StringComparer.OrdinalIgnoreCase);
        }

        public static Dictionary<string, object> GetDictionary(DataTable dt, int nKeyIndex, string sValueFieldName)
        {
            // The key column must be Int64; its number becomes the string key, so
            // case-insensitivity has no effect here.
            return dt.AsEnumerable().ToDictionary<DataRow, string, object>(
                c => c.Field<long>(nKeyIndex).ToString(), c => c.Field<object>(sValueFieldName), StringComparer.OrdinalIgnoreCase);
        }

        public static Dictionary<string, object> GetDictionary(DataTable dt, string sKeyFieldName, string sValueFieldName)
        {

            return dt.AsEnumerable().ToDictionary<DataRow, string, object>(
                c => c.Field<string>(sKeyFieldName), c => c.Field<object>(sValueFieldName), StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Keeps only rows whose isLeafMember is 1, reading the column as Int32 when it has that
        /// type and as Int64 otherwise. DBNull reads as null and is skipped. The table must have an
        /// isLeafMember column.
        /// </summary>
        public static Dictionary<string, object> GetDictionaryLeafMembers(DataTable dt, string sKeyField, string sValueField)
        {
            if (dt.Columns["isLeafMember"].DataType == typeof(int))
            {
                return dt.AsEnumerable()
                    .Where(c => c.Field<object>("isLeafMember") != null
                                    && c.Field<int>("isLeafMember") == 1)
                    .ToDictionary<DataRow, string, object>(
                        c => c.Field<string>(sKeyField), c => c.Field<object>(sValueField),
                        StringComparer.OrdinalIgnoreCase);
            }

            return dt.AsEnumerable()
                .Where(c => c.Field<object>("isLeafMember") != null
                                && c.Field<long>("isLeafMember") == 1)
                .ToDictionary<DataRow, string, object>(
                    c => c.Field<string>(sKeyField), c => c.Field<object>(sValueField),
                    StringComparer.OrdinalIgnoreCase);


        }

        public static T GetEnumMemberFromName<T>(string name)
        {
            // Enum.Parse is case-sensitive, throws for unknown names or a non-enum T, and also
            // accepts numeric strings and comma-separated flag names.
            return (T)Enum.Parse(typeof(T), name);
        }

        /// <summary>
        /// Copies each value into a new List&lt;string&gt;, so adding or removing items in the
        /// clone leaves the original's lists untouched; keys are shared. Each value must implement
        /// IEnumerable&lt;string&gt;.
        /// </summary>
        public static OrderedDictionary CloneMemberList(OrderedDictionary oMemberList)
        {
            OrderedDictionary _oCloneList = new OrderedDictionary();

            foreach (DictionaryEntry _oEntry in oMemberList)
            {
                _oCloneList.Add(_oEntry.Key, new List<string>(((IEnumerable<string>)_oEntry.Value)));
            }

            return _oCloneList;
            
        }

        /// <summary>
        /// Same copy as CloneMemberList, applied to a user-to-roles list.
        /// </summary>
        public static OrderedDictionary CloneUserRolesList(OrderedDictionary oUserList)
        {
            OrderedDictionary _oCloneList = new OrderedDictionary();

            foreach (DictionaryEntry _oEntry in oUserList)
            {
                _oCloneList.Add(_oEntry.Key, new List<string>(((IEnumerable<string>)_oEntry.Value)));
            }

            return _oCloneList;

        }

        public static int CountChar(string sValue, string sChar)
        {
            // Counts removed characters: "a;b;c" with ";" gives 5 - 3 = 2. A longer sChar returns
            // occurrences times its length, and an empty sChar makes Replace throw.
            return sValue.Length - sValue.Replace(sChar, "").Length;
        }

        public static IEnumerable<IEnumerable<T>> CartesianProduct<T>(
            this IEnumerable<IEnumerable<T>> sequences)
        {
            // Seeding with one empty combination lets the first fold step yield one single-item
            // sequence per item. An empty outer input returns that one empty combination.
            IEnumerable<IEnumerable<T>> _emptyProduct =
                new[] { Enumerable.Empty<T>() };
            // Each step appends every item of the next sequence to every prefix built so far:
            // {1,2} then {3} gives {1,3} and {2,3}. Any empty inner sequence yields no
            // combinations. Results are built lazily and re-read the inputs on each enumeration.
            return sequences.Aggregate(
                _emptyProduct,
                (accumulator, sequence) =>
                    from accseq in accumulator
                    from item in sequence
                    select accseq.Concat(new[] { item }));
        }

        /// <summary>
        /// Encodes the text as UTF-8, compresses it as raw Deflate data with no gzip or zlib
        /// header, and returns Base64 so the result can be stored as text; Decompress reverses
        /// this.
        /// </summary>
        public static string Compress(string uncompressedString)
        {
            byte[] compressedBytes;
            using (var uncompressedStream = new IO.MemoryStream(Encoding.UTF8.GetBytes(uncompressedString)))
            {
                using (var compressedStream = new IO.MemoryStream())
                {
                    // setting the leaveOpen parameter to true to ensure that compressedStream will not be closed when compressorStream is disposed
                    // this allows compressorStream to close and flush its buffers to compressedStream and guarantees that compressedStream.ToArray() can be called afterward
                    using (var compressorStream = new IOC.DeflateStream(compressedStream, IOC.CompressionLevel.Fastest, true))
                    {
                        uncompressedStream.CopyTo(compressorStream);
                    }
                    compressedBytes = compressedStream.ToArray();
                }
            }
            return Convert.ToBase64String(compressedBytes);
        }

        public static string Decompress(string compressedString)
        {
            byte[] decompressedBytes;

            // Left out of a using block because DeflateStream, opened without leaveOpen, disposes
            // this stream along with itself.
            var compressedStream = new IO.MemoryStream(Convert.FromBase64String(compressedString));
            using (var decompressorStream = new IOC.DeflateStream(compressedStream, IOC.CompressionMode.Decompress))
            {
                using (var decompressedStream = new IO.MemoryStream())
                {
                    // Non-Base64 input has already thrown FormatException above; invalid Deflate
                    // data throws here when it is read.
                    decompressorStream.CopyTo(decompressedStream);

                    decompressedBytes = decompressedStream.ToArray();
                }
            }

            return Encoding.UTF8.GetString(decompressedBytes);
        }

    }
}
