using System;

namespace pelroNix
{
    /// <summary>
    /// Combo box entry with a stored value and a display text (the same as ComboBoxItem, which
    /// is sealed); shown through DisplayMember "Text" or ToString.
    /// </summary>
    public class ComboboxItem
    {
        public ComboboxItem(string value, string text)
        {
            Value = value;
            Text = text;
        }

        public string Value { get; private set; }

        public string Text { get; private set; }

        public override string ToString()
        {
            return Text;
        }
    }

    /// <summary>
    /// Combo box entry whose value is read through Value().
    /// </summary>
    public class dFComboItem
    {
        private readonly string _sValue;
        private readonly string _sText;

        public dFComboItem(string sValue, string sText)
        {
            _sValue = sValue;
            _sText = sText;
        }

        public string Value()
        {
            return _sValue;
        }

        public override string ToString()
        {
            return _sText;
        }
    }
}
