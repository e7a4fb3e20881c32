/*
 * Keeps process-wide shared state in sealed classes that each expose one internal static field, so
 * code in the assembly can set a value in one place and read it elsewhere without passing it
 * along. Nothing here assigns the fields, so each stays null until some caller sets it, and
 * readers must check for that. No locking guards the fields, and each holds only the last value
 * written.
 */
namespace Helpers
{
    internal sealed class ApplicationHolder
    {
        internal static Microsoft.Identity.Client.IPublicClientApplication Application;
    }
    internal sealed class DataManagerHolder
    {
        internal static pelroNix.frmDataManager DataManager;
    }
    internal sealed class CellDefinitionHolder
    {
        internal static pelroNix.dsgCellDefinition CellDefinition;
    }
    internal sealed class RangeHolder
    {
        internal static Microsoft.Office.Interop.Excel.Range Range;
    }
    internal sealed class ValuesHolder
    {
        internal static pelroNix.CloneableDictionary<string, string> Values;
    }
    internal sealed class ReportSectionHolder
    {
        internal static pelroNix.clsReportSection ReportSection;
    }
    internal sealed class TextHolder
    {
        internal static string Text;
    }
    internal sealed class FormatConditionsHolder
    {
        internal static System.Collections.Generic.List<Microsoft.Office.Interop.Excel.FormatCondition> FormatConditions;
    }
    internal sealed class RibbonButtonHolder
    {
        internal static Microsoft.Office.Tools.Ribbon.RibbonButton Button;
    }
    internal sealed class WebRequestHolder
    {
        internal static System.Net.WebRequest Request;
    }
    internal sealed class ImageHolder
    {
        internal static System.Drawing.Image Picture;
    }
    internal sealed class RowsHolder
    {
        /// <summary>
        /// Each entry is a named tuple; the date is held as a string apart from the integer age, so
        /// nothing here ties the two together.
        /// </summary>
        internal static System.Collections.Generic.List<(int RowIdx, string Source, string Date, int DaysOld)> Rows;
    }
    internal sealed class ProxyHolder
    {
        internal static System.Net.IWebProxy Proxy;
    }
    internal sealed class InProgressHolder
    {
        /// <summary>
        /// The progress form of the long server call under way, handed to the asynchronous send;
        /// null when none is shown.
        /// </summary>
        internal static pelroNix.dFInProgress Current;
    }
}
