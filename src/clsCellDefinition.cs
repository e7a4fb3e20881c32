using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace pelroNix
{
    /// <summary>
    /// One cell (attribute) of a row or column section in a report definition. The property grid
    /// edits it through dsgCellDefinition, which overrides the virtual properties; the other
    /// names used by the report code are aliases that go through those virtual properties.
    /// </summary>
    public class clsCellDefinition
    {
        // Storage of the virtual properties; dsgCellDefinition's copy constructor reads these.
        protected internal string _sAction = "Expand";
        protected internal string _sDimension = "";
        protected internal int _iExpandLevels = 1;
        protected internal int _iRepeatNext = -1;
        protected internal int _iIndent = 4;
        protected internal string _sMemberDisplay = "ParentAfter";
        protected internal string _sPropertyName = "Label";
        protected internal bool _bSuppressZero = true;
        protected internal string _sRangeName = "";
        protected internal OrderedDictionary _oMemberList = new OrderedDictionary();
        protected internal int _iAddItem = 0;
        protected internal string _sTimeOffset = "";
        protected internal string _sPropertyFilter = "";
        protected internal string _sDrillThru = "";
        protected internal string _sRangeOptions = "";
        protected internal string _sSuppressedMbrInput = "";
        protected internal string _sCellText = "";
        protected internal string _sFormula = "";
        protected internal string _sSortOptions = "";
        protected internal string _sFormattingOptions = "";
        protected internal string _sParentFormattingOptions = "";
        protected internal string _sSendToProperty = "";

        /// <summary>
        /// "Row" or "Column".
        /// </summary>
        public string CellType = "";
        public string dFDimType = "";
        public int DrillExpandLevels = 1;
        public string PropertyFiltersXML = "";
        /// <summary>
        /// Which members the property filters of an ExpandList cell apply to ("Leaf" when the
        /// definition does not say).
        /// </summary>
        public string ApplyFiltersTo = "";

        #region virtual properties
        public virtual string Action { get { return _sAction; } set { _sAction = value; } }
        public virtual int RepeatNext { get { return _iRepeatNext; } set { _iRepeatNext = value; } }
        public virtual string Dimension { get { return _sDimension; } set { _sDimension = value; } }
        public virtual string MemberDisplay { get { return _sMemberDisplay; } set { _sMemberDisplay = value; } }
        public virtual int ExpandLevels { get { return _iExpandLevels; } set { _iExpandLevels = value; } }
        public virtual int Indent { get { return _iIndent; } set { _iIndent = value; } }
        public virtual bool SuppressZero { get { return _bSuppressZero; } set { _bSuppressZero = value; } }
        public virtual string PropertyName { get { return _sPropertyName; } set { _sPropertyName = value; } }
        public virtual string RangeName { get { return _sRangeName; } set { _sRangeName = value; } }
        public virtual OrderedDictionary MemberList { get { return _oMemberList; } set { _oMemberList = value; } }
        public virtual int AddItem { get { return _iAddItem; } set { _iAddItem = value; } }
        public virtual string CellText { get { return _sCellText; } set { _sCellText = value; } }
        public virtual string Formula { get { return _sFormula; } set { _sFormula = value; } }
        public virtual string TimeOffset { get { return _sTimeOffset; } set { _sTimeOffset = value; } }
        public virtual string PropertyFilterExpression { get { return _sPropertyFilter; } set { _sPropertyFilter = value; } }
        public virtual string DrillThru { get { return _sDrillThru; } set { _sDrillThru = value; } }
        public virtual string RangeOptions { get { return _sRangeOptions; } set { _sRangeOptions = value; } }
        public virtual string AddSuppressedItems { get { return _sSuppressedMbrInput; } set { _sSuppressedMbrInput = value; } }
        public virtual string SortOptions { get { return _sSortOptions; } set { _sSortOptions = value; } }
        public virtual string Formatting { get { return _sFormattingOptions; } set { _sFormattingOptions = value; } }
        public virtual string ParentFormatting { get { return _sParentFormattingOptions; } set { _sParentFormattingOptions = value; } }
        public virtual string SendTo { get { return _sSendToProperty; } set { _sSendToProperty = value; } }
        #endregion

        #region names used by the report code
        [Browsable(false)] public string CellAction { get { return Action; } set { Action = value; } }
        [Browsable(false)] public string Type { get { return Action; } set { Action = value; } }
        [Browsable(false)] public string OptionType { get { return Action; } set { Action = value; } }
        [Browsable(false)] public string Alias { get { return Dimension; } set { Dimension = value; } }
        /// <summary>
        /// The cell's dimension; a MultiRange cell joins several with '~'.
        /// </summary>
        [Browsable(false)] public string CellReference { get { return Dimension; } set { Dimension = value; } }
        [Browsable(false)] public string AliasTransform { get { return PropertyName; } set { PropertyName = value; } }
        [Browsable(false)] public int IndentPosition { get { return Indent; } set { Indent = value; } }
        [Browsable(false)] public int HierarchicalIndent { get { return Indent; } set { Indent = value; } }
        [Browsable(false)] public bool SuppressZeroRecords { get { return SuppressZero; } set { SuppressZero = value; } }
        [Browsable(false)] public OrderedDictionary ListMembers { get { return MemberList; } set { MemberList = value; } }
        [Browsable(false)] public OrderedDictionary Members { get { return MemberList; } set { MemberList = value; } }
        [Browsable(false)] public int IncludeSupporting { get { return AddItem; } set { AddItem = value; } }
        [Browsable(false)] public string ParentText { get { return CellText; } set { CellText = value; } }
        [Browsable(false)] public string CustomFormula { get { return Formula; } set { Formula = value; } }
        [Browsable(false)] public string SimplifiedPropertyFilter { get { return PropertyFilterExpression; } set { PropertyFilterExpression = value; } }
        [Browsable(false)] public string DrillThruLinks { get { return DrillThru; } set { DrillThru = value; } }
        /// <summary>
        /// The predefined drill query of the cell, which the drill add-in is started with.
        /// </summary>
        [Browsable(false)] public string CellID { get { return DrillThru; } set { DrillThru = value; } }
        [Browsable(false)] public string SelectionType { get { return Action; } set { Action = value; } }
        /// <summary>
        /// Number of sections that follow a Repeat cell and are repeated with it.
        /// </summary>
        [Browsable(false)] public int NextCellOffset { get { return RepeatNext; } set { RepeatNext = value; } }
        [Browsable(false)] public string AddSuppressed { get { return AddSuppressedItems; } set { AddSuppressedItems = value; } }
        [Browsable(false)] public string FormattingOptions { get { return Formatting; } set { Formatting = value; } }
        [Browsable(false)] public string ParentFormattingOptions { get { return ParentFormatting; } set { ParentFormatting = value; } }
        [Browsable(false)] public string sString { get { return Dimension; } }
        /// <summary>
        /// The dimension an Expand cell expands, matched against the drill entry.
        /// </summary>
        [Browsable(false)] public string ExpandRange { get { return Dimension; } }
        /// <summary>
        /// The property filter the members offered for an Expand cell are expanded with.
        /// </summary>
        [Browsable(false)] public string DrillLevel { get { return PropertyFilterExpression; } }
        /// <summary>
        /// 1 for a List or Range cell, whose members are fixed, else 0.
        /// </summary>
        [Browsable(false)] public int iListRange { get { return (Action == "List" || Action == "Range") ? 1 : 0; } }
        /// <summary>
        /// The list members, each as written by dFMember.MemberToDefinition.
        /// </summary>
        [Browsable(false)] public List<string> arrMembers
        {
            get { return MemberList.Values.Cast<object>().OfType<dFMember>().Select(dFMember.MemberToDefinition).ToList(); }
        }

        /// <summary>
        /// A cell setting by name; "MemberType" is the cell's action.
        /// </summary>
        public string GetProperty(string sName)
        {
            if (sName == "MemberType") { return Action; }
            System.Reflection.PropertyInfo oProperty = GetType().GetProperty(sName);
            object oValue = oProperty == null ? null : oProperty.GetValue(this, null);
            return oValue == null ? "" : oValue.ToString();
        }
        #endregion

        /// <summary>
        /// The cell's dimension, which the drill and expansion code read through ToString.
        /// </summary>
        public override string ToString()
        {
            return Dimension;
        }
    }
}
