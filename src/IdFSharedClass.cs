/*
 * Declares two COM-visible interfaces through which COM callers such as Excel reach worksheet
 * functions that read, send and describe model data, and, in the second, scripting calls for
 * logon, selection, workbooks, data loads and rules. Each Guid fixes an interface's COM identity,
 * and the member order fixes the slots that bound clients call. Most parameters are object so that
 * a caller may pass a number, text or a cell range; [Optional] lets trailing arguments be left
 * out, and an implementation has to convert each value.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace pelroNix
{
    #region IFunctions

    /// <summary>
    /// InterfaceIsDual exposes the members through IDispatch for late-bound callers such as
    /// formulas and VBA, and as a vtable for early binding.
    /// </summary>
    [Guid("B742E17D-1B1D-42E8-A2AA-1492D4117C97")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    [ComVisible(true)]
    public interface IFunctions
    {
        /// <summary>
        /// Takes up to twenty member or cell references, and any of them may be omitted; an omitted
        /// argument arrives as System.Reflection.Missing.Value, not null, so a null check alone
        /// will not see it.
        /// </summary>
        object DFXValue(
            [Optional] object MemberCellRef1,
            [Optional] object MemberCellRef2,
            [Optional] object MemberCellRef3,
            [Optional] object MemberCellRef4,
            [Optional] object MemberCellRef5,
            [Optional] object MemberCellRef6,
            [Optional] object MemberCellRef7,
            [Optional] object MemberCellRef8,
            [Optional] object MemberCellRef9,
            [Optional] object MemberCellRef10,
            [Optional] object MemberCellRef11,
            [Optional] object MemberCellRef12,
            [Optional] object MemberCellRef13,
            [Optional] object MemberCellRef14,
            [Optional] object MemberCellRef15,
            [Optional] object MemberCellRef16,
            [Optional] object MemberCellRef17,
            [Optional] object MemberCellRef18,
            [Optional] object MemberCellRef19,
            [Optional] object MemberCellRef20
            );


        /// <summary>
        /// Value is required and comes first; the twenty references after it follow the same rules
        /// as in DFXValue.
        /// </summary>
        object DFXSend(object Value, 
            [Optional] object MemberCellRef1,
            [Optional] object MemberCellRef2,
            [Optional] object MemberCellRef3,
            [Optional] object MemberCellRef4,
            [Optional] object MemberCellRef5,
            [Optional] object MemberCellRef6,
            [Optional] object MemberCellRef7,
            [Optional] object MemberCellRef8,
            [Optional] object MemberCellRef9,
            [Optional] object MemberCellRef10,
            [Optional] object MemberCellRef11,
            [Optional] object MemberCellRef12,
            [Optional] object MemberCellRef13,
            [Optional] object MemberCellRef14,
            [Optional] object MemberCellRef15,
            [Optional] object MemberCellRef16,
            [Optional] object MemberCellRef17,
            [Optional] object MemberCellRef18,
            [Optional] object MemberCellRef19,
            [Optional] object MemberCellRef20
            );

        object DFXProperty(object sMemberUniqueId, object sProperty);

        string DFXCurrentMember(object sDimension);

        /// <summary>
        /// nTimeOffset and sLevelName are object rather than int and string, so a cell reference or
        /// a number typed as text is accepted, and the implementation must convert it.
        /// </summary>
        string DFXTimeOffset(object sMemberUniqueId, object nTimeOffset, object sLevelName);
        
        string DFXTimeOffsetRange(object sMemberTimeStart, object nStartOffset, object sMemberTimeEnd, object nEndOffset, object sLevelName);
        
        string DFXList(object sMemberUniqueId, object bExcludeCurrentMember, object sIncludeParentLevelMembers, object nExpandLevels);
        
        object DFXInfo(string sObjectType, [Optional]object sLabel);

        /// <summary>
        /// These parameterless refresh and send calls exist only in this interface; the second
        /// interface instead takes bool arguments that choose worksheet or workbook scope.
        /// </summary>
        bool DFXRefreshWorksheet();

        bool DFXRefreshWorkbook();

        bool DFXSendWorksheet();

        bool DFXSendWorkbook();

        bool DFXPublishBook();
    }

    /// <summary>
    /// Interface for Excel Shared Class for zallaNor (exposed to com system).
    /// </summary>
    [Guid("915D4112-5E66-419A-B24E-84EB7A862184")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    [ComVisible(true)]
    public interface IdFSharedClass
    {
        /// <summary>
        /// With no InterfaceType attribute, this interface is exported with the default, dual. Its
        /// first eight members repeat those of IFunctions with the same signatures.
        /// </summary>
        object DFXValue(
            [Optional] object MemberCellRef1,
            [Optional] object MemberCellRef2,
            [Optional] object MemberCellRef3,
            [Optional] object MemberCellRef4,
            [Optional] object MemberCellRef5,
            [Optional] object MemberCellRef6,
            [Optional] object MemberCellRef7,
            [Optional] object MemberCellRef8,
            [Optional] object MemberCellRef9,
            [Optional] object MemberCellRef10,
            [Optional] object MemberCellRef11,
            [Optional] object MemberCellRef12,
            [Optional] object MemberCellRef13,
            [Optional] object MemberCellRef14,
            [Optional] object MemberCellRef15,
            [Optional] object MemberCellRef16,
            [Optional] object MemberCellRef17,
            [Optional] object MemberCellRef18,
            [Optional] object MemberCellRef19,
            [Optional] object MemberCellRef20
        );

        /// <summary>
        /// A later member has the same name but takes a single bool. COM has no overloads, so the
        /// type library exports that member under a suffixed name such as DFXSend_2, and late-bound
        /// callers must use that name.
        /// </summary>
        object DFXSend(object Value,
            [Optional] object MemberCellRef1,
            [Optional] object MemberCellRef2,
            [Optional] object MemberCellRef3,
            [Optional] object MemberCellRef4,
            [Optional] object MemberCellRef5,
            [Optional] object MemberCellRef6,
            [Optional] object MemberCellRef7,
            [Optional] object MemberCellRef8,
            [Optional] object MemberCellRef9,
            [Optional] object MemberCellRef10,
            [Optional] object MemberCellRef11,
            [Optional] object MemberCellRef12,
            [Optional] object MemberCellRef13,
            [Optional] object MemberCellRef14,
            [Optional] object MemberCellRef15,
            [Optional] object MemberCellRef16,
            [Optional] object MemberCellRef17,
            [Optional] object MemberCellRef18,
            [Optional] object MemberCellRef19,
            [Optional] object MemberCellRef20

        );

        object DFXProperty(object sMemberUniqueId, object sProperty);

        string DFXCurrentMember(object sDimension);

        string DFXTimeOffset(object sMemberUniqueId, object nTimeOffset, object sLevelName);

        string DFXTimeOffsetRange(object sMemberTimeStart, object nStartOffset, object sMemberTimeEnd, object nEndOffset, object sLevelName);

        /// <summary>
        /// All three trailing arguments are object, so a caller can pass TRUE/FALSE or a number
        /// straight from a cell.
        /// </summary>
        string DFXList(object sMemberUniqueId, object bExcludeCurrentMember, object sIncludeParentLevelMembers, object nExpandLevels);

        object DFXInfo(string sObjectType, [Optional]object sLabel);

        // Office Scripting SDK Functions
        string DF_Logon(string sServerUrl, string sDomainUser, string sPassword, string sAuthentication, bool bShowDialog);
        string DF_GetLastError();
        object DF_Info(string sRequest, [Optional]object sParameter1);
        bool DF_SelectApplication(string sApplication, string sModel);
        object DF_MemberSelect(string sDimensionName, bool bMultiSelect, bool bSetCurrentView, bool bShowDialog, [Optional]object sDimMbrs);
        bool DF_OpenWorkbook(string sWorkbook, bool bAutoRefresh, string sOwnerId);
        bool DF_CaptureReport(string sWorkbook, string sOutputFileAndPath, string sReportAction, string sOwnerId);
        /// <summary>
        /// C# default values become optional parameters with defaults in the type library, so a COM
        /// caller that passes nothing sends false and true.
        /// </summary>
        bool DF_RefreshReports ( bool bRefreshWorkbook = false, bool bRefreshInputSchedules = true );
        /// <summary>
        /// The optional sDimMbrs follows six required arguments; when it is omitted, it arrives as
        /// Missing, as in DFXValue.
        /// </summary>
        bool DF_ExtractData(string sModelName, string sValueOptions, bool bSuppressZeros, bool bSumValues, bool bUseAccountingSign, bool bShowDialog, [Optional]object sDimMbrs);
        bool DF_LoadData(string sModelName, string sWS_NamedRange, bool bIsWorksheet, bool bUseAccountingSign, bool bProcessAutomaticRule, bool bShowDialog);
        bool DF_SendData(bool bSendWorkbook);
        bool DF_RunBusinessRule(string sRuleName, string sModelName, bool bProcessAutomaticRule, bool bShowDialog, [Optional]object sDimMbrs);
        bool DF_PublishBook();
        bool DF_SendEmail(string sFromEmail, string sSendto, string sSubject, string sContent, string sAttachmentType, string sFiles);
        object DF_ExecuteQuery(string sQueryorProc, string sQuery);

        // Added after the existing members so their order, which COM clients bind to, is kept.
        /// <summary>
        /// Sends the data of the active worksheet (false) or of the whole workbook (true).
        /// </summary>
        bool DFXSend(bool bSendWorkbook);

        /// <summary>
        /// Unlike DF_RefreshReports, these parameters have no defaults, so COM callers must pass
        /// both bools.
        /// </summary>
        bool DFXRefreshWorksheet(bool bRefreshWorkbook, bool bRefreshInputSchedules);

        /// <summary>
        /// This has the same name as the IFunctions member, but each interface has its own slot, so
        /// a class that implements both can map both to one method.
        /// </summary>
        bool DFXPublishBook();

    }

        #endregion

}
