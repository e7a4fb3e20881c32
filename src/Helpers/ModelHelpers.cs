using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using pelroNix;

namespace Helpers
{
    // Helpers that stand for members of the model, report and global classes.

    internal static class MemberFactory
    {
        internal static dFMember Create() => new dFMember();
    }

    internal static class ConverterHolderFactory
    {
        internal static dFAddinRibbon.ConverterHolder Create() => new dFAddinRibbon.ConverterHolder();
    }

    internal static class SlicerMerger
    {
        internal static void Merge(dFCurrentView view, CloneableDictionary<string, CloneableList<dFMember>> slicer) => view.MergeSlicer(slicer);
    }

    internal static class StateHolder007
    {
        internal static Dictionary<string, object> FindModelDimensions(DataTable table, string keyField, string valueField) =>
            dFCommonFunctions.GetDictionary(table, keyField, valueField);
    }

    internal static class RowDictionaryBuilder
    {
        internal static Dictionary<string, object> Build(DataTable table, int keyIndex, string valueField) =>
            dFCommonFunctions.GetDictionary(table, keyIndex, valueField);
    }

    internal static class StateHolder050
    {
        internal static Dictionary<string, List<string>> dFDetermineSecuredMembers(string model, DataTable dataLocks, DataTable modelDimensions) =>
            dFCommonFunctions.LoadLockedScenarios(model, dataLocks, modelDimensions);
    }

    internal static class InstanceHolder100
    {
        internal static int dFCheckMemberLock(string tuple, string timeHierarchy, int sign, int memberIdIndex, Dictionary<string, dFWriteMember> dimWrites,
            Dictionary<string, int> validatedDimWrites, string scenarioDimension, DataTable dataLocks, Dictionary<string, List<string>> lockedScenarios,
            Dictionary<string, int> validatedLockedDimWrites) =>
            dFClientFunctions.isTupleReadOnly(tuple, timeHierarchy, sign, memberIdIndex, dimWrites, validatedDimWrites, scenarioDimension, dataLocks, lockedScenarios, validatedLockedDimWrites);
    }

    internal static class StateHolder116
    {
        internal static DataTable GetMembers(string dimension, dFCurrentView view, bool excludeCurrentMember, bool includeParentLevelMembers, int expandLevels, string propertyFilterExpression) =>
            dFWSActions.GetExpansionMembers(dimension, view, excludeCurrentMember, includeParentLevelMembers, expandLevels, propertyFilterExpression);
    }

    internal static class MemberValidation
    {
        internal static bool ValidateMembers(string model, CloneableList<dFMember> members, out string message) =>
            dFGlobals.ValidateMemberLabels(model, members, out message);
    }

    internal static class InstanceHolder96
    {
        internal static bool Validate(dFApplication application, dFReportDefinition reportDefinition, bool allowWarnings, out string message) =>
            dFGlobals.ValidateReport(application, reportDefinition, allowWarnings, out message);
    }

    internal static class DetailsDialog
    {
        internal static DialogResult Show(string requestXml, string status, string message, string model, string action, string userId, string businessRule) =>
            dFGlobals.ShowRuleActivityDetail(requestXml, status, message, model, action, userId, businessRule);
    }

    // A new section id for a row or column section added in the designer.
    internal static class InstanceHolder24
    {
        internal static string GetValue(dFReportDefinition reportDefinition) => reportDefinition.GetNextID();
    }

    internal static class DefaultHolder131
    {
        internal static void Invoke(dFReportDefinition reportDefinition, string tuples) => reportDefinition.BuildXML(tuples);
    }

    internal static class InstanceHolder33
    {
        internal static void Invoke(dFReportDefinition reportDefinition, string tuples) => reportDefinition.UpdateOtherNodes(tuples);
    }

    // Stores a report definition's XML as a workbook XML part and returns the part's id.
    internal static class SaddleToken
    {
        internal static string Invoke(clsXMLParts parts, string rangeName, string guid, string xml) => parts.fSetXML(rangeName, guid, xml);
    }

    // The key under which a report range's XML part is kept: its range name.
    internal static class XMLHelper
    {
        internal static string RangeXMLFilter(object partKind, string rangeName, string scope) => rangeName;
    }

    internal static class NameChecker
    {
        internal static bool Invoke(lorbeLixAddin addin, string rangeName) => addin.NamedRangeExists(rangeName);
    }

    internal static class StateHolder110
    {
        internal static Microsoft.Office.Interop.Excel.Name FindName(lorbeLixAddin addin, string name, string scope) => addin.FindNamedRange(name, scope);

        internal static Microsoft.Office.Interop.Excel.Name Invoke(lorbeLixAddin addin, string name, string scope) => addin.FindNamedRange(name, scope);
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

    internal static class ProcessActionDescriber
    {
        internal static void Invoke(frmProcessAction form, string description, bool refreshing) => form.setDescription(description, refreshing);
    }

    internal static class ActionRunner
    {
        internal static void Invoke(clsAddinActions actions, string model, DataTable values, DataTable comments, string rangeName) =>
            actions.PopulateExcelRows(model, values, comments, rangeName);
    }

    internal static class WorksheetRenderer
    {
        internal static void Invoke(clsAddinActions actions, dFReportDefinition reportDefinition, string results, bool workbookRefresh, bool bookPublishing) =>
            actions.ExcelRenderResults(reportDefinition, results, workbookRefresh, bookPublishing);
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
            return "<query id=\"" + StateHolder115.Escape(cellId) + "\" tuple=\"" + StateHolder115.Escape(tuple) + "\">" + dimensionsXml + "</query>";
        }
    }
}

namespace pelroNix
{
    // Called from a file that does not import Helpers.
    internal static class RangeHelper
    {
        internal static Microsoft.Office.Interop.Excel.Range GetNameRange(Microsoft.Office.Interop.Excel.Name name) => name.RefersToRange;
    }
}
