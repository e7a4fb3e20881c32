using System;
using System.Text.RegularExpressions;

namespace pelroNix
{
    /// <summary>
    /// String helpers used as extension methods by the forms and report code.
    /// </summary>
    public static class StringExtensions
    {
        public static bool EqualsIgnoreCase(this string sValue, string sOther)
        {
            return string.Equals(sValue, sOther, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A combo box item that stores sValue and shows sLabel.
        /// </summary>
        public static ComboBoxItem Fixlabel(this string sValue, string sLabel)
        {
            return new ComboBoxItem(sValue, sLabel);
        }

        /// <summary>
        /// Drops every character outside the 7-bit ASCII range.
        /// </summary>
        public static string RemoveUnicode(this string sValue)
        {
            return Regex.Replace(sValue ?? "", @"[^\u0000-\u007F]", "");
        }
    }
}
