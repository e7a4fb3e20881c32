using pelroNix;

namespace Helpers
{
    // The property dialogs fill their combo boxes with ComboBoxItem value/text pairs.
    internal static class ComboBoxItemCast
    {
        internal static ComboBoxItem Cast(object item) => (ComboBoxItem)item;
    }
}
