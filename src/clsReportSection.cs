using System;
using System.Collections.Generic;
using Microsoft.Office.Interop.Excel;

namespace pelroNix
{
    /// <summary>
    /// A row or column section of a report definition: its cells, its own slicer view, sort and
    /// formatting options, and its place in a repeater.
    /// </summary>
    public class clsReportSection
    {
        public string ID = "";
        /// <summary>
        /// "Row" or "Column".
        /// </summary>
        public string CellType = "";
        public List<clsCellDefinition> Cells = new List<clsCellDefinition>();
        public dFCurrentView dFCV = new dFCurrentView();
        /// <summary>
        /// "order:columnID", e.g. "Ascending:12".
        /// </summary>
        public string SortOptions = "";
        public bool isRepeater = false;
        /// <summary>
        /// Index of the repeater section this section belongs to, or -1.
        /// </summary>
        public int inRepeater = -1;
        public string FormattingOptions = "";
        public string ParentFormattingOptions = "";
        public List<AddSuppressedDimensionInfo> AddSuppressedDimensions = new List<AddSuppressedDimensionInfo>();

        public clsReportSection(string sCellType)
        {
            CellType = sCellType;
        }
    }
}
