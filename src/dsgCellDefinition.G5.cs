using System;
using System.Collections.Specialized;
using System.ComponentModel;

namespace pelroNix
{
    /// <summary>
    /// Names the designer code uses for the grid properties.
    /// </summary>
    public partial class dsgCellDefinition
    {
        [Browsable(false)] public string Content { get { return Action; } set { Action = value; } }
        [Browsable(false)] public string DescriptionType { get { return Action; } set { Action = value; } }
        [Browsable(false)] public string strText { get { return Action; } set { Action = value; } }
        /// <summary>
        /// "ExpandList" for an ExpandList cell (the property filter editor reads it as text).
        /// </summary>
        [Browsable(false)] public string ExpandList { get { return Action; } }
        [Browsable(false)] public string DFDim { get { return Dimension; } }
        /// <summary>
        /// Number of sections a Repeat cell repeats.
        /// </summary>
        [Browsable(false)] public int CellWidth { get { return RepeatNext; } set { RepeatNext = value; } }
        [Browsable(false)] public int RepeatSection { get { return RepeatNext; } set { RepeatNext = value; } }
        [Browsable(false)] public int ExpandFunction { get { return ExpandLevels; } set { ExpandLevels = value; } }
        [Browsable(false)] public int ExpandReferenceFunction { get { return Indent; } set { Indent = value; } }
        [Browsable(false)] public string Literal { get { return AddSuppressedItems; } set { AddSuppressedItems = value; } }
        [Browsable(false)] public OrderedDictionary MultipleRangeList { get { return MemberList; } set { MemberList = value; } }
        [Browsable(false)] public bool ParentSuppressZero { get { return SuppressZero; } set { SuppressZero = value; } }
        [Browsable(false)] public string PropertyFilters { get { return PropertyFilterExpression; } set { PropertyFilterExpression = value; } }
        /// <summary>
        /// Total line option of a List or Range cell.
        /// </summary>
        [Browsable(false)] public int ListLevelSelect { get { return AddItem; } set { AddItem = value; } }
        /// <summary>
        /// Ad hoc options range of an Expand, Property or MultiRange cell.
        /// </summary>
        [Browsable(false)] public string ListDelay { get { return RangeOptions; } set { RangeOptions = value; } }
        [Browsable(false)] public string ListPrefix { get; set; } = "";
        [Browsable(false)] public string DimensionMemberName { get; set; } = "";
    }
}
