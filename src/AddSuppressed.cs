using System;
using System.Collections.Generic;
using System.Data;

namespace pelroNix
{
    /// <summary>
    /// A dimension of a row section whose suppressed (zero) members the user may add back: the
    /// cell's dimension, the text of the add link and the cell's column offset in the report.
    /// </summary>
    public class AddSuppressedDimensionInfo
    {
        public string Dimension = "";
        public string Text = "";
        public int CellOffset = 0;
    }

    /// <summary>
    /// The same dimension while members are being added on a sheet: the hierarchy found in the
    /// section's tuples, the member ids already present, the member table offered and the labels
    /// picked.
    /// </summary>
    public class AddSuppressedDimension : AddSuppressedDimensionInfo
    {
        public string Hierarchy = "";
        public Dictionary<string, string> MemberIds = new Dictionary<string, string>();
        public DataTable Members;
        public List<string> SelectedMemberLabels = new List<string>();
    }

    /// <summary>
    /// Add-suppressed state of one rendered row section, kept in dFReportDefinition.AddSuppressed
    /// under the section id.
    /// </summary>
    public class AddSuppressed
    {
        public int SectionIndex = 0;
        /// <summary>
        /// "Row" or "Column".
        /// </summary>
        public string Type = "";
        /// <summary>
        /// Report row of the add links (-1 until a render places them); it moves down as members
        /// are inserted.
        /// </summary>
        public int RowOffset = -1;
        public List<AddSuppressedDimension> Dimensions = new List<AddSuppressedDimension>();
        /// <summary>
        /// Keys ("id~id~") of the member combinations the section already shows.
        /// </summary>
        public HashSet<string> Items = new HashSet<string>();
    }
}
