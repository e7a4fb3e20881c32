namespace pelroNix
{
    /// <summary>
    /// Pairs a stored value with its display text; both are fixed at construction, and null is
    /// accepted and returned unchanged.
    /// </summary>
    public sealed class ComboBoxItem
    {
        private string itemValue;

        private string itemText;

        public ComboBoxItem(string value, string text)
        {
            itemValue = value;
            itemText = text;
        }

        public string Value
        {
            get
            {
                return itemValue;
            }
        }

        public string Text
        {
            get
            {
                return itemText;
            }
        }

        // Owner-drawn combo boxes draw an item by its string form, which is its display text.
        public override string ToString()
        {
            return itemText;
        }
    }
}
