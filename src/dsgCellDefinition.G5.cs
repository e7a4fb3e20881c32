using System.ComponentModel;

namespace pelroNix
{
    /// <summary>
    /// Names the designer code uses for the grid properties.
    /// </summary>
    public partial class dsgCellDefinition
    {
        [Browsable(false)] public string ListPrefix { get; set; } = "";
        [Browsable(false)] public string DimensionMemberName { get; set; } = "";
    }
}
