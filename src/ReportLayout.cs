using System;
using System.Collections.Generic;
using System.Data;

namespace pelroNix
{
    /// <summary>
    /// Where a rendered section sits in the report grid: its section index, the first row (or
    /// column) offset and how many rows (or columns) it spans. The row code and the column code
    /// read it under their own names.
    /// </summary>
    public class ColumnSpan
    {
        public int SectionIndex = 0;
        public int Position = 0;
        public int Span = 0;

    }

    /// <summary>
    /// Sort of a rendered row section: order ("Ascending" or "Descending"), the column section
    /// id sorted on and the first and last report rows of the section.
    /// </summary>
    public class SortSpec
    {
        public string SortOrder = "";
        public string SortColumnID = "";
        public int FirstRow = 0;
        public int LastRow = 0;
    }

    /// <summary>
    /// Per report column while rendering: its cell id and the blank column it copies formulas
    /// from (0 for none).
    /// </summary>
    public class CellState
    {
        public int BlankCol = 0;
        public int CellID = 0;
    }

    /// <summary>
    /// An Expand cell of the active report offered for drilling: "erow" or "ecol", the section
    /// index, the dimension, its drill levels and the member's current and maximum level.
    /// </summary>
    public class ReportRangeExpansion
    {
        public string Type = "";
        public int Index = 0;
        public string Dimension = "";
        public int ExpandLevels = 0;
        public int CurrentLevel = 0;
        public int MaxLevels = 0;
    }

    /// <summary>
    /// Keeps the leaf rows of a member table whose MemberId is writable.
    /// </summary>
    public class LeafMemberLookupFilter
    {
        /// <summary>
        /// Writable members keyed by MemberId.
        /// </summary>
        public Dictionary<string, object> WritableMembers = new Dictionary<string, object>();

        public bool IsTrackedLeafMember(DataRow oRow)
        {
            return new LeafMemberTest().IsLeafMember(oRow) && WritableMembers.ContainsKey(oRow["MemberId"].ToString());
        }
    }

    public class LeafMemberTest
    {
        public bool IsLeafMember(DataRow oRow)
        {
            return Convert.ToInt32(oRow["isLeafMember"]) == 1;
        }
    }
}
