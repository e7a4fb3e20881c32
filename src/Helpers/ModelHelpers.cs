using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Windows.Forms;
using pelroNix;

namespace Helpers
{
    // The query handed to the drill add-in: the cell's identifier, its tuple and the dimension
    // elements; empty when the cell has no identifier.
    internal static class DrillRowTag
    {
        internal static string BuildKey(string cellId, string tuple, string dimensionsXml)
        {
            if (string.IsNullOrEmpty(cellId))
            {
                return "";
            }
            return "<query id=\"" + dFGlobals.XMLValue(cellId) + "\" tuple=\"" + dFGlobals.XMLValue(tuple) + "\">" + dimensionsXml + "</query>";
        }
    }
}
