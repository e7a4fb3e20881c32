namespace pelroNix
{
    public sealed partial class ComboBoxItem
    {
        // Owner-drawn combo boxes (dFGlobals.Combobox_DrawItem) draw an item's ToString.
        public override string ToString()
        {
            return itemText;
        }
    }
}
