using System;
using System.ComponentModel;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;

namespace pelroNix
{
    public partial class frmDesigner
    {
        /// <summary>
        /// Checks a cell list before a cell is added. FirstItem tells that the list already holds
        /// a formula, so the new cell has to be a Blank one; the result is ShowFormula's.
        /// </summary>
        private bool verifyItemCanBeAdded(frmDesigner oDesigner, ListView cellList, int nCurrentIndex, ref bool FirstItem)
        {
            FirstItem = false;
            return oDesigner.ShowFormula(cellList, nCurrentIndex, ref FirstItem);
        }

        /// <summary>
        /// Stores a sheet setting as a sheet-level name holding TRUE or FALSE.
        /// </summary>
        private void UpdateCustomProperty(object oProperty, bool bValue)
        {
            Excel.Worksheet oSheet = Helpers.AddinHost.Addin.Application.ActiveSheet;
            if (oSheet != null)
            {
                oSheet.Names.Add(oProperty.ToString(), bValue ? "=TRUE" : "=FALSE", false);
            }
        }
    }

    /// <summary>
    /// The parts of a designer cell shown in its list entry ("Type: detail").
    /// </summary>
    internal static class cls_cellType
    {
        public static string getDefinitionType(dsgCellDefinition oCell)
        {
            return oCell == null ? "" : oCell.Action;
        }
    }

    internal static class cls_formula
    {
        public static string getText(dsgCellDefinition oCell)
        {
            return oCell == null ? "" : oCell.Formula;
        }
    }

    internal static class cls_ranges
    {
        public static string getText(dsgCellDefinition oCell)
        {
            return oCell == null ? "" : oCell.RangeName;
        }
    }

    /// <summary>
    /// A Repeat cell shows how many sections it repeats.
    /// </summary>
    internal static class cls_ID
    {
        public static int getText(dsgCellDefinition oCell)
        {
            return oCell == null ? 0 : oCell.RepeatNext;
        }
    }

    internal static class cls_table
    {
        public static string getText(dsgCellDefinition oCell)
        {
            return oCell == null ? "" : oCell.Dimension;
        }
    }

    internal static class cls_field
    {
        public static string getText(dsgCellDefinition oCell)
        {
            return oCell == null ? "" : oCell.PropertyName;
        }
    }

    /// <summary>
    /// A cell's description is its display text; a new cell takes it over from its neighbour.
    /// </summary>
    internal static class cls_description
    {
        public static string getText(dsgCellDefinition oCell)
        {
            return oCell == null ? "" : oCell.CellText;
        }
    }

    /// <summary>
    /// A cell's comment is its formatting options; a new cell takes them over from its
    /// neighbour.
    /// </summary>
    internal static class cls_comment
    {
        public static string getText(dsgCellDefinition oCell)
        {
            return oCell == null ? "" : oCell.Formatting;
        }
    }

    internal static class PropUtil
    {
        internal static class modPropUtil
        {
            /// <summary>
            /// Sets the property a property grid shows under sLabel (its display name or its
            /// name), converting the value to the property's type.
            /// </summary>
            public static void SetPropertyValue(object oTarget, string sLabel, object oValue)
            {
                foreach (PropertyDescriptor oProperty in TypeDescriptor.GetProperties(oTarget))
                {
                    if (oProperty.DisplayName == sLabel || oProperty.Name == sLabel)
                    {
                        if (oProperty.IsReadOnly)
                        {
                            return;
                        }

                        if (oValue != null && !oProperty.PropertyType.IsInstanceOfType(oValue))
                        {
                            oValue = oProperty.Converter.CanConvertFrom(oValue.GetType())
                                ? oProperty.Converter.ConvertFrom(oValue)
                                : Convert.ChangeType(oValue, oProperty.PropertyType);
                        }
                        oProperty.SetValue(oTarget, oValue);
                        return;
                    }
                }
            }
        }
    }
}
