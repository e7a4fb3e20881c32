using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Windows.Forms;
using pelroNix;

namespace Helpers
{
    // Helpers that stand for members of the model, report and global classes.

    // The key under which a report range's XML part is kept: its range name.
    internal static class XMLHelper
    {
        internal static string RangeXMLFilter(object partKind, string rangeName, string scope) => rangeName;
    }

    // Reads the view range (given by its RefersTo formula) into the view and the model name.
    internal static class SelectionValidator
    {
        internal static bool Validate(string viewRangeName, dFCurrentView view, object refersTo, ref string cubeName)
        {
            Microsoft.Office.Interop.Excel.Range viewRange = AddinHost.Addin.Application.Evaluate(refersTo);
            return AddinHost.Wrapper.AddinRibbon.Fill_TuplesCurrentView(viewRangeName, view, viewRange, ref cubeName);
        }
    }

    internal static class CubeMembersLoader
    {
        internal static bool PopulateDimensionsList(dFAddinRibbon ribbon, Microsoft.Office.Interop.Excel.Range gridRange, string model, OrderedDictionary rowDimensions,
            OrderedDictionary columnDimensions, Dictionary<string, Dictionary<string, dFMemberLite>> foundMembers, ref int rowStart, ref int columnStart) =>
            ribbon.GetGridRangeDefinition(gridRange, model, rowDimensions, columnDimensions, foundMembers, ref rowStart, ref columnStart);
    }

    // The query handed to the drill add-in: the cell's identifier, its tuple and the dimension
    // elements; empty when the cell has no identifier.
    internal static class InstanceHolder98
    {
        internal static string BuildKey(string cellId, string tuple, string dimensionsXml)
        {
            if (string.IsNullOrEmpty(cellId))
            {
                return "";
            }
            return "<query id=\"" + dFUtil.XMLEscape(cellId) + "\" tuple=\"" + dFUtil.XMLEscape(tuple) + "\">" + dimensionsXml + "</query>";
        }
    }
}

namespace pelroNix
{
}
