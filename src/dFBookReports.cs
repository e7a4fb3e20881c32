using System;
using System.Collections.Specialized;

namespace pelroNix
{
    /// <summary>
    /// A book publisher node that owns an ordered report list (a book workbook).
    /// </summary>
    public interface dFBookReports
    {
        OrderedDictionary Reports { get; }
    }

    public partial class dFBookWorkbook : dFBookReports
    {
        OrderedDictionary dFBookReports.Reports { get { return Reports; } }
    }
}
