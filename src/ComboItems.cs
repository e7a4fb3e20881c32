using System;

namespace pelroNix
{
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
