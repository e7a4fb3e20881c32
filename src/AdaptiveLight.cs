/*
 * Declares shared enumerations, a Win32 scroll-bar structure, a generic clone contract, and a
 * static class that holds message texts and builds a workbook path. Two long-backed enums are bit
 * flags, and each of their named combinations is an OR of single bits. Several of the other enums
 * start at 1 or leave gaps, so zero, or a stored integer cast back, may not be a named member.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace pelroNix
{
    /// <summary>
    /// Bit flags in which each permission owns one bit (1 to 64), so a set of rights fits in one
    /// long and is checked with (rights &amp; flag) != 0; a combination grants every bit it
    /// contains.
    /// </summary>
    public enum AddinAction : long
    {
        ReportEditor = 1L << 0,
        PublicSharedLibrary = 1L << 1,
        SendData = 1L << 2,
        LoadData = 1L << 3,
        RunRule = 1L << 4,
        ClearData = 1L << 5,
        Workflows = 1L << 6,

        /// <summary>
        /// 1 | 2 = 3.
        /// </summary>
        ReportDesigner = ReportEditor | PublicSharedLibrary,
        /// <summary>
        /// Zero holds no bits, so ANDing with it always gives 0, and Enum.HasFlag(ReportConsumer)
        /// is true for any value; test it by equality instead.
        /// </summary>
        ReportConsumer = 0L,

        /// <summary>
        /// 4 | 8 | 16 | 32 = 60.
        /// </summary>
        BudgetConsumer = SendData | LoadData | RunRule | ClearData,
        /// <summary>
        /// 0xFFF sets bits 0 to 11: the seven named flags plus five bits with no name.
        /// </summary>
        All = 0x0000FFF, 
    }

    public enum BRPStatus
    {
        Queued,
        Running,
        Success,
        Failed,
        Aborted,
        ProcessModel
    }

    public enum BusinessRuleParamaterOptions
    {
        None = 0,
        PropertySelect = 1,
    }

    public enum DimensionTypes
    {
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        Account = 1,

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        BusinessProcess = 2,

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        Currency = 3,

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        Entity = 4,

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        Generic = 5,

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        Intercompany = 6,

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        Rate = 7,

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        Scenario = 8,

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        Time = 9,

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        TimeDataView = 10,

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        LegalEntity = 11,

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        Measure = 12,
    }

    /// <summary>
    /// Mimic ICloneable to make it generic
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface ICloneable<T> : ICloneable where T : ICloneable<T> // used only for classes
    {
        /// <summary>
        /// Clone a class
        /// </summary>
        /// <returns></returns>
        new T Clone();
    }

    /// <summary>
    /// Value 4 has no member, so a cast from 4 gives an unnamed value.
    /// </summary>
    public enum ListTypes
    {
        BookPublishing = 1,
        Workflow = 2,
        ETLConfiguration = 3,
        Generic = 5,
    }

    public enum ModelTypes
    {
        Rate = 1,
        Generic = 5,
    }

    /// <summary>
    /// Uses the same scheme as AddinAction, with eleven flags from 1 to 1024 (Partitions is 1
    /// &lt;&lt; 10); All = 0xFFF also sets bit 11, which has no name.
    /// </summary>
    public enum ModelerAction : long
    {
        Application = 1L << 0,
        Models = 1L << 1,
        Dimensions = 1L << 2,
        Lists = 1L << 3,
        Variables = 1L << 4,
        BusinessRules = 1L << 5,
        SecurityRoles = 1L << 6,
        DynamicMembers = 1L << 7,
        DataLocks = 1L << 8,
        Workflows = 1L << 9,
        Partitions = 1L <<10,
        All = 0xFFF,
    }

    public enum ProductBranding
    {
        zallaNor = 1,
        PowerON = 2,
        dFTM    = 3,
    }
    
    public enum ReportTypes
    {
        /// <summary>
        /// Report has no initializer, so it is 0, and 1 is not a member.
        /// </summary>
        Report,
        InputTemplate = 2,
    }
    /// <summary>
    /// used to get and set shroll bar
    /// </summary>
    public struct ScrollInfoStruct
    {
        /// <summary>
        /// The fields follow the Win32 SCROLLINFO layout in order; before the structure is passed
        /// to the scroll-bar API, cbSize must hold its byte size, which is 28 for seven ints.
        /// </summary>
        public int cbSize;
        public int fMask;
        public int nMin;
        public int nMax;
        public int nPage;
        public int nPos;
        public int nTrackPos;
    }

    public enum TraceLevels
    {
        /// <summary>
        /// Values rise with verbosity and skip 1 and 3, so a threshold test such as level &gt;=
        /// Info admits Info, Debug and All.
        /// </summary>
        [System.ComponentModel.Description("Off")] Off = 0,
        [System.ComponentModel.Description("Error")] Error = 2,
        [System.ComponentModel.Description("Info")] Info = 4,
        [System.ComponentModel.Description("Debug")] Debug = 5,
        [System.ComponentModel.Description("All")] All = 6,
    }

    public enum WorkflowState
    {
        NotStarted = 0,
        InProgress = 1,
        Completed  = 2,
        Stopped = 3,
        Paused = 4,
    }

    /// <summary>
    /// Values 0 to 3 match WorkflowTaskState and WorkflowState, so a cast keeps those meanings; 4
    /// is PendingApproval here but Paused in WorkflowState.
    /// </summary>
    public enum WorkflowTaskAssignmentState
    {
        NotStarted = 0,
        InProgress = 1,
        Completed = 2,
        Stopped = 3,
        PendingApproval = 4,
        Approved = 5,
        Rejected = 6,
    }

    public enum WorkflowTasks
    {
        Assignment      = 1,
        BusinessRule    = 2,
        Process         = 3,
    }

    public enum WorkflowTaskState
    {
        NotStarted  = 0,
        InProgress  = 1,
        Completed   = 2,
        Stopped     = 3,
    }

    /// <summary>
    /// list of constants that should not be changed.
    /// </summary>
    public static class dFConstants
    {
        public const string RequestDenied = "Request has been denied.";
        public const string InsufficientPrivileges = "Insufficient privileges!";
        public const string DimensionIsCheckedOut = "Dimension is currently checked out!";

        // Catalog name that stands for the current application's own database.
        public const string dFCurrentCatalog = "";

        /// <summary>
        /// The command that opens and refreshes a model's default workbook: the workbook's path,
        /// "{Folder}\Name.xlsx" for a library workbook.
        /// </summary>
        public static string dFccRunDefaultWB(string sApplication, string sWorkbookPath, string sWorkbookName, string sLoginId, string sOptions)
        {
            // For a null or empty folder, the bare name is returned with no leading separator.
            if (string.IsNullOrEmpty(sWorkbookPath))
            {
                return sWorkbookName;
            }
            // Trailing backslashes are trimmed so that exactly one separates the parts: "C:\Lib\"
            // and "Book.xlsx" give "C:\Lib\Book.xlsx".
            return sWorkbookPath.TrimEnd('\\') + "\\" + sWorkbookName;
        }
    }
}
