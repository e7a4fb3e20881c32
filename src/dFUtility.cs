using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Office.Tools.Ribbon;

namespace pelroNix
{
    /// <summary>
    /// Small helpers shared by the ribbon and the selection forms: ribbon control access, combo
    /// box lookups, the dimension-select control and string checks.
    /// </summary>
    public static class dFUtility
    {
        #region Ribbon

        public static RibbonButton dfuGetRibbonButton(object oControl)
        {
            return (RibbonButton)oControl;
        }

        public static RibbonDropDown dfuGetRibbonDropDown(object oControl)
        {
            return (RibbonDropDown)oControl;
        }

        public static string dfuGetRibbonDropDownSelectedItemLabel(RibbonDropDown oDropDown)
        {
            return oDropDown.SelectedItem == null ? "" : oDropDown.SelectedItem.Label;
        }

        // Selects the item labelled sLabel; the selection stays as it is when there is none.
        public static void dfuSetRibbonDropDownLabel(RibbonDropDown oDropDown, string sLabel)
        {
            for (int i = 0; i < oDropDown.Items.Count; i++)
            {
                if (string.Equals(oDropDown.Items[i].Label, sLabel))
                {
                    oDropDown.SelectedItemIndex = i;
                    return;
                }
            }
        }

        public static void dfuSetRibbonButtonImage(RibbonControl oControl, Image oImage)
        {
            if (oControl is RibbonButton)
            {
                ((RibbonButton)oControl).Image = oImage;
            }
            else if (oControl is RibbonSplitButton)
            {
                ((RibbonSplitButton)oControl).Image = oImage;
            }
            else if (oControl is RibbonMenu)
            {
                ((RibbonMenu)oControl).Image = oImage;
            }
        }

        /// <summary>
        /// Copies the dictionary; values that can be cloned (such as dFMember) are cloned, so the
        /// copy can be changed without touching the original.
        /// </summary>
        public static OrderedDictionary dfuCloneOrderedDictionary(OrderedDictionary oSource)
        {
            OrderedDictionary oClone = new OrderedDictionary();
            foreach (DictionaryEntry oEntry in oSource)
            {
                oClone.Add(oEntry.Key, oEntry.Value is ICloneable ? ((ICloneable)oEntry.Value).Clone() : oEntry.Value);
            }
            return oClone;
        }

        #endregion

        #region Forms

        // Index of the item whose value (the ValueMember property, "Value" by default) is sValue, or -1.
        public static int GetItemIndexByValue(ComboBox oCombo, string sValue)
        {
            string sMember = string.IsNullOrEmpty(oCombo.ValueMember) ? "Value" : oCombo.ValueMember;
            for (int i = 0; i < oCombo.Items.Count; i++)
            {
                object oItem = oCombo.Items[i];
                PropertyInfo oProperty = oItem.GetType().GetProperty(sMember);
                object oValue = oProperty != null ? oProperty.GetValue(oItem, null) : oItem;
                if (string.Equals(Convert.ToString(oValue), sValue, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }

        public static Icon GetAppIcon()
        {
            return Properties.Resources.pelroNixIco;
        }

        /// <summary>
        /// Ratios of the form's size to its design size, and of the screen resolution to the
        /// standard 96 dpi.
        /// </summary>
        public static void GetObjectRatioForHiRes(Form oForm, int nDesignWidth, int nDesignHeight, out float fWidthRatio, out float fHeightRatio, out float fScaleRatio)
        {
            fWidthRatio = (float)oForm.Width / nDesignWidth;
            fHeightRatio = (float)oForm.Height / nDesignHeight;
            using (Graphics oGraphics = oForm.CreateGraphics())
            {
                fScaleRatio = oGraphics.DpiX / 96F;
            }
        }

        /// <summary>
        /// Loads the dimension-select control. eDisplay (dFDimensionSelect.DisplayData) sets the
        /// leaves-only option: Members offers it (1), Hierarchy allows any level (0), Metadata has
        /// none (-1).
        /// </summary>
        public static void LoadDimensionSelect(dFDimensionSelect oControl, string sModel, DataTable dtDimensions, bool bMultiSelect, Enum eDisplay, bool bEnforceLeavesOnly, bool bIncludeTDVMeasure, bool bEnableFiltering)
        {
            int nOptionLeavesOnly;
            switch (eDisplay.ToString())
            {
                case "Members":
                    nOptionLeavesOnly = 1;
                    break;
                case "Hierarchy":
                    nOptionLeavesOnly = 0;
                    break;
                default:
                    nOptionLeavesOnly = -1;
                    break;
            }
            oControl.dFLoad(sModel, dtDimensions, bMultiSelect, nOptionLeavesOnly, bEnforceLeavesOnly, bIncludeTDVMeasure, bEnableFiltering);
        }

        public static string GetTupleXML(dFDimensionSelect oControl)
        {
            return "<tuple>" + oControl.GetRequestMemberFilters() + "</tuple>";
        }

        // An empty copy of the table's columns.
        public static DataTable DFTableCopyStructure(DataTable oTable, string sTableName)
        {
            DataTable oCopy = oTable.Clone();
            if (sTableName != "")
            {
                oCopy.TableName = sTableName;
            }
            return oCopy;
        }

        #endregion

        #region Strings

        /// <summary>
        /// True when sValue holds only letters and digits, plus spaces when bAllowSpaces and
        /// underscores when bAllowUnderscore.
        /// </summary>
        public static bool IsAlphanumeric(string sValue, bool bAllowSpaces, bool bAllowUnderscore)
        {
            return sValue.All(c => char.IsLetterOrDigit(c) || (bAllowSpaces && c == ' ') || (bAllowUnderscore && c == '_'));
        }

        // The message of the innermost exception, which names the actual cause.
        public static string GetProperExceptionMessage(Exception oException)
        {
            return oException.GetBaseException().Message;
        }

        #endregion
    }
}
