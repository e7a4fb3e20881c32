using pelroNix;

namespace Helpers
{
    // The property dialogs fill their combo boxes with ComboBoxItem value/text pairs.
    internal static class ComboBoxItemCast
    {
        internal static ComboBoxItem Cast(object item) => (ComboBoxItem)item;
    }
    internal static class SharedHolder123
    {
        // Index of the item whose Value equals the given value, or -1.
        internal static int FindIndex(System.Windows.Forms.ComboBox combo, string value)
        {
            for (int i = 0; i < combo.Items.Count; i++)
            {
                if (combo.Items[i] is ComboBoxItem item && item.Value == value)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
