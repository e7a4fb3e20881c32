/*
 * Exposes one report cell's settings to a property grid by overriding the base class's properties,
 * and most getters and setters read and write the base's protected fields directly. A cell is
 * created in one of two ways: bare, with only a cell type, or by copying the settings of an
 * existing clsCellDefinition field by field. Each cell keeps a link to its dsgReportSection, and
 * two properties depend on that link. Setting Action on the cell at the section's index 0 switches
 * the section's repeater flag, and SortOptions is stored on the section rather than on the cell.
 * Attributes on each property choose its grid visibility, category, type converter and modal
 * editor.
 */
using Microsoft.Identity.Client;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using Helpers;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Policy;
using System.Windows;
using System.Windows.Forms;
using System.Xml;

namespace pelroNix
{
    /// <summary>
    /// Property-grid wrapper around a cell definition; each override stores into the base's field,
    /// and the attributes control what the grid shows, how it converts values and which modal
    /// editor it opens.
    /// </summary>
    public class dsgCellDefinition : clsCellDefinition
    {
        /// <summary>
        /// Owning section. The Action setter and both SortOptions accessors dereference it, so it
        /// must be assigned before either of them is used.
        /// </summary>
        public dsgReportSection Section;
        /// <summary>
        /// Hidden from the grid and initialised to an empty string, so a new cell starts with ""
        /// rather than null here and in DimensionMemberName.
        /// </summary>
        [Browsable(false)] public string ListPrefix { get; set; } = "";
        [Browsable(false)] public string DimensionMemberName { get; set; } = "";

        /// <summary>
        /// A new cell only sets its type; every other setting keeps the field defaults of clsCellDefinition.
        /// </summary>
        public dsgCellDefinition(dsgReportSection oSect, string sCellType)
        {
            this.CellType = sCellType;
            // A null section is skipped, which leaves Section unassigned until something sets it
            // later.
            if (oSect != null) { this.Section = oSect; }
        }
        /// <summary>
        /// Copy constructor. It copies the source cell's settings into this wrapper, mostly through
        /// the base's backing fields, so the setter logic (for example the Action rules) is not
        /// run.
        /// </summary>
        public dsgCellDefinition(dsgReportSection oSect, clsCellDefinition oCell)
        {
            if (oSect != null) { this.Section = oSect; }
            this._sAction = oCell._sAction;
            this._sDimension = oCell._sDimension;
            // The ExpandLevels override mirrors the value into DrillExpandLevels, and the next
            // line sets it from the same source value. The copy's drill levels therefore equal the
            // source's ExpandLevels, not the source's own DrillExpandLevels.
            this.ExpandLevels = oCell.ExpandLevels;
            this.DrillExpandLevels = oCell.ExpandLevels;
            this._iRepeatNext = oCell._iRepeatNext;
            this._iIndent = oCell._iIndent;
            this._sMemberDisplay = oCell._sMemberDisplay;
            this._sPropertyName = oCell._sPropertyName;
            this._bSuppressZero = oCell._bSuppressZero;
            this._sRangeName = oCell._sRangeName;
            // OrderedDictionary is a reference type, so both cells share one member list, and a
            // change made through either cell is seen by the other.
            this._oMemberList = oCell._oMemberList;
            this._iAddItem = oCell._iAddItem;
            this._sTimeOffset = oCell._sTimeOffset;
            this._sPropertyFilter = oCell._sPropertyFilter;
            // These three are assigned through properties rather than backing fields, unlike the
            // settings around them.
            this.PropertyFiltersXML = oCell.PropertyFiltersXML;
            this.CellType = oCell.CellType;
            this.dFDimType = oCell.dFDimType;
            this._sCellText = oCell._sCellText;
            this._sFormula = oCell._sFormula;
            this._sDrillThru = oCell._sDrillThru;
            this._sRangeOptions = oCell._sRangeOptions;
            this._sSuppressedMbrInput = oCell._sSuppressedMbrInput;
            this._sFormattingOptions = oCell._sFormattingOptions;
            this._sParentFormattingOptions = oCell._sParentFormattingOptions;
            this._sSendToProperty = oCell._sSendToProperty;
        }

        #region properties
        /// <summary>
        /// RefreshProperties.All makes the grid reread every property after Action changes, so a
        /// PropertyName that the setter overwrites is shown at once.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true)]
        [Description("Set the behavior of a row or column node")]
        [TypeConverter(typeof(ActionConverter))]
        [ReadOnly(false)]
        [Category("Action")]
        public override string Action
        {
            get { return this._sAction; }
            set
            {
                this._sAction = value;
                // Only the cell at the section's index 0 decides whether the section repeats. An
                // exact, case-sensitive "Repeat" sets isRepeater, and any other action clears it,
                // including one set earlier by this same cell.
                if (this.Section.CurrentIndex == 0)
                {
                    if (this._sAction == "Repeat") { this.Section.isRepeater = true; } else { this.Section.isRepeater = false; }
                }
                // Any action other than "Property" limits PropertyName to "Label" or
                // "Description". For example, Action "Expand" with PropertyName "Currency" ends as
                // "Label", while "Description" is kept. A null PropertyName also becomes "Label".
                if (this._sAction != "Property")
                {
                    if (this._sPropertyName != "Label")
                    {
                        if (this._sPropertyName != "Description") { this._sPropertyName = "Label"; }
                    }
                }
            }
        }

        /// <summary>
        /// Not browsable, so the grid never shows it, and only code can change the repeat count.
        /// </summary>
        [ReadOnly(false)]
        [Browsable(false)]
        [Description("Repeat the following 'n' sections for the Filters defined in the Repeat Section.")]
        [Category("Action")]
        public override int RepeatNext
        {
            get { return this._iRepeatNext; }
            set { this._iRepeatNext = value; }
        }

        /// <summary>
        /// The grid takes its choices from DimensionConverter, but the setter stores any string
        /// without checking it against those choices.
        /// </summary>
        [ReadOnly(false)]
        [Browsable(true)]
        [Category("Action")]
        [Description("Available dimensions based on the application/model connected to")]
        [TypeConverter(typeof(DimensionConverter))]
        public override string Dimension
        {
            get { return this._sDimension; }
            set { this._sDimension = value; }
        }

        /// <summary>
        /// Hidden from the grid. Its values come from MemberDisplayConverter when the property is
        /// made visible.
        /// </summary>
        [ReadOnly(false)]
        [Browsable(false)]
        [Description("Define the report output view of expanded members in a hierarchy")]
        [TypeConverter(typeof(MemberDisplayConverter))]
        [Category("Expansion Settings")]
        public override string MemberDisplay
        {
            get { return this._sMemberDisplay; }
            set { this._sMemberDisplay = value; }
        }

        /// <summary>
        /// Every write also overwrites DrillExpandLevels, so a separate drill depth set earlier is
        /// lost whenever the expand levels change.
        /// </summary>
        [Browsable(false)]
        [Description("The number of levels to expand down in the hierarchy from the current member")]
        [ReadOnly(false)]
        [Category("Expansion Settings")]
        public override int ExpandLevels
        {
            get { return this._iExpandLevels; }
            set
            {
                this._iExpandLevels = value;
                this.DrillExpandLevels = value;
            }
        }

        /// <summary>
        /// Plain integer with no range check, so a negative value is stored as given.
        /// </summary>
        [Browsable(false)]
        [Description("The number of spaces to indent the members in a hierarchy; only available on rows when the Expand action is selected. Fixed indent on remaining actions")]
        [ReadOnly(false)]
        [Category("Expansion Settings")]
        public override int Indent
        {
            get { return this._iIndent; }
            set { this._iIndent = value; }
        }

        /// <summary>
        /// Shown in the grid. AddSuppressedItems below only matters when this is true.
        /// </summary>
        [ReadOnly(false)]
        [Browsable(true)]
        [Description("Suppress any row or column intersection that has a zero value")]
        [Category("Expansion Settings")]
        public override bool SuppressZero
        {
            get { return this._bSuppressZero; }
            set { this._bSuppressZero = value; }
        }

        /// <summary>
        /// Any value is accepted here. The Action setter may later reset it to "Label".
        /// </summary>
        [Browsable(true)]
        [Description("Name of property to display in the report output")]
        [Category("Member Information")]
        [ReadOnly(false)]
        [TypeConverter(typeof(PropertyNameConverter))]
        public override string PropertyName
        {
            get { return this._sPropertyName; }
            set { this._sPropertyName = value; }
        }

        /// <summary>
        /// Shares RangeListConverter with RangeOptions, so both offer the same list of choices in
        /// the grid.
        /// </summary>
        [Description("Range Name containing list of Member Labels")]
        [ReadOnly(false)]
        [TypeConverter(typeof(RangeListConverter))]
        [Browsable(false)]
        [Category("Member Information")]
        public override string RangeName
        {
            get { return this._sRangeName; }
            set { this._sRangeName = value; }
        }

        /// <summary>
        /// The getter returns the stored dictionary itself, so code that modifies the returned
        /// object changes this cell without going through the setter.
        /// </summary>
        [Description("Select members to output when using the List action")]
        [ReadOnly(false)]
        [Browsable(false)]
        [Editor(typeof(CustomCollectionModalEditor), typeof(UITypeEditor))]
        [Category("Member Information")]
        [TypeConverter(typeof(OrderedDictionaryConverter))]
        public override OrderedDictionary MemberList
        {
            get { return this._oMemberList; }
            set { this._oMemberList = value; }
        }

        /// <summary>
        /// An integer whose grid display and parsing are handled by AddItemConverter.
        /// </summary>
        [ReadOnly(false)]
        [Description("Add total line item to current List/Range")]
        [Category("Member Information")]
        [Browsable(true)]
        [TypeConverter(typeof(AddItemConverter))]
        public override int AddItem
        {
            get { return this._iAddItem; }
            set { this._iAddItem = value; }
        }

        /// <summary>
        /// Stored as typed. Nothing here ties it to the cell type or action.
        /// </summary>
        [Browsable(true)]
        [Description("Enter the text to display for the current item/cell")]
        [ReadOnly(false)]
        [Category("Member Information")]
        public override string CellText
        {
            get { return this._sCellText; }
            set { this._sCellText = value; }
        }

        /// <summary>
        /// The formula text is kept verbatim. Placeholders such as {{R1}} are not expanded or
        /// validated in this class.
        /// </summary>
        [Browsable(true)]
        [Description("Enter an Excel Formula, for example {{R1}} for Rows {{C2:AVERAGE}} for Columns")]
        [ReadOnly(false)]
        [Category("Member Information")]
        public override string Formula
        {
            get { return this._sFormula; }
            set { this._sFormula = value; }
        }

        /// <summary>
        /// The grid opens CustomTimeOffsetModalEditor to build the offset, and the result is stored
        /// as a single string.
        /// </summary>
        [Description("Offset the current time member by defined intervals")]
        [ReadOnly(false)]
        [Browsable(true)]
        [Editor(typeof(CustomTimeOffsetModalEditor), typeof(UITypeEditor))]
        [Category("Member Information")]
        [TypeConverter(typeof(StringValueConverter))]
        public override string TimeOffset
        {
            get { return this._sTimeOffset; }
            set { this._sTimeOffset = value; }
        }

        /// <summary>
        /// Hidden from the grid. Edits go through CustomPropertyFiltersModalEditor and land in the
        /// base's property filter field, separate from PropertyFiltersXML.
        /// </summary>
        [Description("Define a condition to filter a row or column node based on a property")]
        [ReadOnly(false)]
        [Browsable(false)]
        [Editor(typeof(CustomPropertyFiltersModalEditor), typeof(UITypeEditor))]
        [Category("Member Information")]
        [TypeConverter(typeof(ObjectValueConverter))]
        public override string PropertyFilterExpression
        {
            get { return this._sPropertyFilter; }
            set { this._sPropertyFilter = value; }
        }

        /// <summary>
        /// Plain string with no converter or editor attached, so the grid edits it as free text.
        /// </summary>
        [Description("Drill into data using predefined queries")]
        [Browsable(true)]
        [ReadOnly(false)]
        [Category("Member Information")]
        public override string DrillThru
        {
            get { return this._sDrillThru; }
            set { this._sDrillThru = value; }
        }

        /// <summary>
        /// Reuses the same range-name converter as RangeName but stores into its own field.
        /// </summary>
        [ReadOnly(false)]
        [Browsable(true)]
        [Description("Range Name containing Adhoc Report Options")]
        [Category("Member Information")]
        [TypeConverter(typeof(RangeListConverter))]
        public override string RangeOptions
        {
            get { return this._sRangeOptions; }
            set { this._sRangeOptions = value; }
        }

        /// <summary>
        /// Free-text string. The setter does not check SuppressZero or the action it relates to.
        /// </summary>
        [Browsable(true)]
        [Description("Allows for input to members with zero values on Input Templates when SuppressZero=True for actions: Expand, ExpandList, List or Range")]
        [ReadOnly(false)]
        [Category("Member Information")]
        public override string AddSuppressedItems
        {
            get { return this._sSuppressedMbrInput; }
            set { this._sSuppressedMbrInput = value; }
        }

        /// <summary>
        /// The value lives on the Section, not in this cell, so every cell that references the same
        /// section object reads and writes one shared value.
        /// </summary>
        [ReadOnly(false)]
        [Browsable(true)]
        [Description("Sort Options")]
        [Editor(typeof(CustomSortOptionsModalEditor), typeof(UITypeEditor))]
        [Category("Member Information")]
        [TypeConverter(typeof(StringValueConverter))]
        public override string SortOptions
        {
            get
            {
                return this.Section.SortOptions;
            }
            set
            {
                this.Section.SortOptions = value;
            }
        }

        /// <summary>
        /// Formatting and ParentFormatting share one modal editor and converter but keep separate
        /// strings, so editing one does not change the other.
        /// </summary>
        [Description("Setting Formatting Options")]
        [ReadOnly(false)]
        [Browsable(false)]
        [Editor(typeof(CustomFormattingModalEditor), typeof(UITypeEditor))]
        [Category("Member Information")]
        [TypeConverter(typeof(FormattingConverter))]
        public override string Formatting
        {
            get { return this._sFormattingOptions; }
            set { this._sFormattingOptions = value; }
        }

        [Description("Setting Parent Level Formatting Options")]
        [ReadOnly(false)]
        [Browsable(false)]
        [Editor(typeof(CustomFormattingModalEditor), typeof(UITypeEditor))]
        [Category("Member Information")]
        [TypeConverter(typeof(FormattingConverter))]
        public override string ParentFormatting
        {
            get { return this._sParentFormattingOptions; }
            set { this._sParentFormattingOptions = value; }
        }

        /// <summary>
        /// Hidden from the grid. SendToConverter supplies the choices, and the setter stores
        /// whatever string it is given.
        /// </summary>
        [Description("Choose Property that contains the Alternate Member to send data to")]
        [ReadOnly(false)]
        [Browsable(false)]
        [TypeConverter(typeof(SendToConverter))]
        [Category("Member Information")]
        public override string SendTo
        {
            get { return this._sSendToProperty; }
            set { this._sSendToProperty = value; }
        }
        #endregion
    }
}
