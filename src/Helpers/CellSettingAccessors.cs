using System.Collections.Specialized;
using pelroNix;

namespace Helpers
{
    // Each pair reads or writes one setting of a report cell definition; the investigate dialog
    // copies a source cell into a new one setting by setting.
    internal static class InstanceHolder114
    {
        internal static void Set(clsCellDefinition cell, string value) => cell.Action = value;
    }
    internal static class LabelSetter
    {
        internal static void Set(clsCellDefinition cell, string value) => cell.Dimension = value;
    }
    internal static class FernToken
    {
        internal static void Set(clsCellDefinition cell, string value) => cell.CellText = value;
    }
    internal static class VioletToken
    {
        internal static void Set(clsCellDefinition cell, string value) => cell.PropertyName = value;
    }
    internal static class QuarryToken
    {
        internal static void Set(clsCellDefinition cell, int value) => cell.ExpandLevels = value;
    }
    internal static class InstanceHolder26
    {
        internal static void Set(clsCellDefinition cell, int value) => cell.Indent = value;
    }
    internal static class InstanceHolder91
    {
        internal static void Set(clsCellDefinition cell, string value) => cell.MemberDisplay = value;
    }
    internal static class ExpandSetter
    {
        internal static void Set(clsCellDefinition cell, bool value) => cell.SuppressZero = value;
    }
    internal static class DefaultHolder63
    {
        internal static void Set(clsCellDefinition cell, string value) => cell.TimeOffset = value;
    }
    internal static class CellSettingWriter2
    {
        internal static void Set(clsCellDefinition cell, string value) => cell.RangeName = value;
    }
    internal static class CellSettingWriter3
    {
        internal static void Set(clsCellDefinition cell, string value) => cell.PropertyFilterExpression = value;
    }
    internal static class StateHolder106
    {
        internal static void Set(clsCellDefinition cell, string value) => cell.DrillThru = value;
    }
    internal static class StateHolder010
    {
        internal static void Set(clsCellDefinition cell, string value) => cell.AddSuppressedItems = value;
    }
    internal static class QuillToken
    {
        internal static void Set(clsCellDefinition cell, int value) => cell.AddItem = value;
    }
    internal static class CellSettingWriter8
    {
        internal static void Set(clsCellDefinition cell, string value) => cell.Formula = value;
    }
    internal static class StateHolder032
    {
        internal static void Set(clsCellDefinition cell, string value) => cell.RangeOptions = value;
    }
    internal static class CellSettingWriter10
    {
        internal static void Set(clsCellDefinition cell, string value) => cell.SendTo = value;
    }
    internal static class CellSettingWriter11
    {
        internal static void Set(clsCellDefinition cell, int value) => cell.RepeatNext = value;
    }
    internal static class CellSettingWriter12
    {
        internal static void Set(clsCellDefinition cell, OrderedDictionary value) => cell.MemberList = value;
    }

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
