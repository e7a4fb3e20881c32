using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace pelroNix
{
    /// <summary>
    /// One cell (attribute) of a row or column section in a report definition. The property grid
    /// edits it through dsgCellDefinition, which overrides the virtual properties.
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
