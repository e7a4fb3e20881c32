using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Excel = Microsoft.Office.Interop.Excel;

namespace pelroNix
{
    /// <summary>
    /// Base of the drop-down converters of the cell property grid: a list of choices that the
    /// user may also type over.
    /// </summary>
    public abstract class dsgStandardValuesConverter : StringConverter
    {
        protected abstract List<string> GetChoices(dsgCellDefinition oCell);

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            List<string> oChoices;
            try
            {
                oChoices = GetChoices(context == null ? null : context.Instance as dsgCellDefinition);
            }
            catch (Exception)
            {
                oChoices = new List<string>();
            }
            return new StandardValuesCollection(oChoices);
        }

        /// <summary>
        /// Dimensions of the model the designer works on, in model order.
        /// </summary>
        internal static List<string> ModelDimensions()
        {
            List<string> oDims = new List<string>();
            if (dFGlobals.dFApplications == null || !dFGlobals.dFApplications.ContainsKey(dFGlobals.dFCurrentApplication)) { return oDims; }
            dFApplication oApp = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication];
            string sModel = dFGlobals.PropertyGridModel;
            if (sModel == "" || sModel == "<Current Model>") { sModel = oApp.SelectedCube; }
            DataTable dtDims = null;
            if (sModel != null && oApp.dFModelInfo.ContainsKey(sModel))
            {
                if (oApp.dFModelInfo[sModel].dFDimensions == null)
                {
                    oApp.dFModelInfo[sModel].dFDimensions = dFGlobals.GetApplicationData("MODELDIMENSIONS", sModel);
                }
                dtDims = oApp.dFModelInfo[sModel].dFDimensions;
            }
            if (dtDims != null && dtDims.Columns.Contains("Dimension"))
            {
                foreach (DataRow dr in dtDims.Rows) { oDims.Add(dr["Dimension"].ToString()); }
            }
            else
            {
                oDims.AddRange(oApp.dFDimensionInfo.Keys);
            }
            return oDims;
        }

        /// <summary>
        /// Rows of the dimension's property table (Label, DataType ...), none for an unknown
        /// dimension.
        /// </summary>
        internal static IEnumerable<DataRow> DimensionProperties(string sDimension)
        {
            if (string.IsNullOrEmpty(GlobalMethods.getDfDimType(sDimension))) { return new DataRow[0]; }
            DataTable dt = dFGlobals.GetApplicationData("DIMPROPERTIES", GlobalMethods.getDfDimType(sDimension));
            return dt == null ? new DataRow[0] : dt.Rows.Cast<DataRow>();
        }
    }

    /// <summary>
    /// The cell actions the report code handles; Repeat only on rows, Comment only on columns.
    /// </summary>
    public class ActionConverter : dsgStandardValuesConverter
    {
        protected override List<string> GetChoices(dsgCellDefinition oCell)
        {
            List<string> oActions = new List<string> { "Expand", "ExpandList", "Member", "List", "Range", "MultiRange", "Property", "Formula", "Blank" };
            if (oCell == null || oCell.CellType == "Row") { oActions.Add("Repeat"); }
            if (oCell == null || oCell.CellType == "Column") { oActions.Add("Comment"); }
            return oActions;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }
    }

    public class DimensionConverter : dsgStandardValuesConverter
    {
        protected override List<string> GetChoices(dsgCellDefinition oCell)
        {
            return ModelDimensions();
        }
    }

    public class MemberDisplayConverter : dsgStandardValuesConverter
    {
        protected override List<string> GetChoices(dsgCellDefinition oCell)
        {
            return new List<string> { "Base", "ParentBefore", "ParentAfter", "ExcludeCurrentParentBefore", "ExcludeCurrentParentAfter" };
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }
    }

    /// <summary>
    /// Label and Description, and for a Property cell the properties of its dimension.
    /// </summary>
    public class PropertyNameConverter : dsgStandardValuesConverter
    {
        protected override List<string> GetChoices(dsgCellDefinition oCell)
        {
            List<string> oNames = new List<string> { "Label", "Description" };
            if (oCell != null && oCell.Action == "Property")
            {
                foreach (DataRow dr in DimensionProperties(oCell.Dimension))
                {
                    string sName = dr["Label"].ToString();
                    if (!oNames.Contains(sName)) { oNames.Add(sName); }
                }
            }
            return oNames;
        }
    }

    /// <summary>
    /// Properties of the cell's dimension whose values are members, i.e. the alternate member
    /// an input cell can send its data to.
    /// </summary>
    public class SendToConverter : dsgStandardValuesConverter
    {
        protected override List<string> GetChoices(dsgCellDefinition oCell)
        {
            List<string> oNames = new List<string> { "" };
            if (oCell == null) { return oNames; }
            foreach (DataRow dr in DimensionProperties(oCell.Dimension))
            {
                if (dr.Table.Columns.Contains("DataType") && dr["DataType"].ToString().ToLower() != "member") { continue; }
                oNames.Add(dr["Label"].ToString());
            }
            return oNames;
        }
    }

    /// <summary>
    /// Named ranges of the active workbook (a sheet-level name without its sheet prefix).
    /// </summary>
    public class RangeListConverter : dsgStandardValuesConverter
    {
        protected override List<string> GetChoices(dsgCellDefinition oCell)
        {
            List<string> oNames = new List<string> { "" };
            if (Helpers.AddinHost.Addin == null || Helpers.AddinHost.Addin.Application == null) { return oNames; }
            Excel.Workbook oWB = Helpers.AddinHost.Addin.Application.ActiveWorkbook;
            if (oWB == null) { return oNames; }
            foreach (Excel.Name oName in oWB.Names)
            {
                string sName = oName.Name.Substring(oName.Name.LastIndexOf('!') + 1);
                if (!oNames.Contains(sName)) { oNames.Add(sName); }
            }
            return oNames;
        }
    }

    /// <summary>
    /// Shows formatting options, which are stored as XML, as "(Defined)"; the formatting editor
    /// sets the value itself.
    /// </summary>
    public class FormattingConverter : StringConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is string)
            {
                return (string)value == "" ? "" : "(Defined)";
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// Shows a member list as its labels joined with ", ".
    /// </summary>
    public class OrderedDictionaryConverter : TypeConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            OrderedDictionary oList = value as OrderedDictionary;
            if (destinationType == typeof(string) && oList != null)
            {
                List<string> oLabels = new List<string>();
                foreach (DictionaryEntry oEntry in oList)
                {
                    dFMember oMember = oEntry.Value as dFMember;
                    oLabels.Add(oMember != null ? oMember.Label : oEntry.Key.ToString());
                }
                return string.Join(", ", oLabels);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// Copies of member dictionaries for dialogs that must not change the original.
    /// </summary>
    public static class DictionaryConverter
    {
        /// <summary>
        /// A new dictionary in the same order; cloneable values (members) are cloned.
        /// </summary>
        public static OrderedDictionary Clone(OrderedDictionary oSource)
        {
            OrderedDictionary oCopy = new OrderedDictionary();
            if (oSource == null) { return oCopy; }
            foreach (DictionaryEntry oEntry in oSource)
            {
                ICloneable oValue = oEntry.Value as ICloneable;
                oCopy.Add(oEntry.Key, oValue != null ? oValue.Clone() : oEntry.Value);
            }
            return oCopy;
        }
    }

    public static class GlobalMethods
    {
        /// <summary>
        /// The dimension as the current application names it, or "" when the name (for example a
        /// MultiRange "A~B" or an empty one) is not a dimension of the application.
        /// </summary>
        public static string getDfDimType(string sDimension)
        {
            if (string.IsNullOrEmpty(sDimension) || dFGlobals.dFApplications == null || !dFGlobals.dFApplications.ContainsKey(dFGlobals.dFCurrentApplication)) { return ""; }
            Dictionary<string, dFDimension> oDims = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo;
            return oDims.ContainsKey(sDimension) ? oDims[sDimension].Label : "";
        }
    }
}
