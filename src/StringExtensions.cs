using System;
using System.Text.RegularExpressions;

namespace pelroNix
{
    /// <summary>
    /// String helpers used as extension methods by the forms and report code.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// A combo box item that shows and stores sValue: the book publisher finds its items by the
        /// stored model or list label ("&lt;Current Model&gt;", "" for none) and reads the shown text back.
        /// </summary>
        public static ComboBoxItem Fixlabel(this string sValue, string sLabel)
        {
            return new ComboBoxItem(sValue, sValue);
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
