using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml;
using Helpers;
using Excel = Microsoft.Office.Interop.Excel;

namespace pelroNix
{
    public partial class dFApplication
    {
        // How a member filter set handed to the data manager was built.
        public enum MemberFilterTypeCodeLocator
        {
            BizRule
        }

        // Index and name of the application chosen by a macro through DF_SelectApplication.
        public int wkCurrentApplication = 0;
        public string SelectedApplication = "";

        // Data sources for generic metadata tables.
        public List<dFGenericData> dFConnections = new List<dFGenericData>() { new dFGenericData() };

        public dFXLApp XLApp = new dFXLApp();

        public dFWorkbookActions wkAdd = new dFWorkbookActions();

        /// <summary>
        /// Names of the applications offered at logon.
        /// </summary>
        public List<string> wkApplications
        {
            get { return dFGlobals.dFApplications.Keys.ToList(); }
        }

        /// <summary>
        /// The hierarchy-to-columns map of a dimension of this application, or null when the
        /// dimension is unknown.
        /// </summary>
        public Dictionary<string, string> GetHierarchyColumns(string sDimension)
        {
            if (dFDimensionInfo.ContainsKey(sDimension))
            {
                return dFDimensionInfo[sDimension].HierarchyColumns;
            }
            return null;
        }

        /// <summary>
        /// True when the user is a system administrator or holds every add-in right in the
        /// privilege mask (an AddinAction value).
        /// </summary>
        public bool CheckUserGroupAcces(ref object oPrivilege)
        {
            if (dFGlobals.dFConnection.isSysAdmin || (dFUserInfo != null && dFUserInfo.isSysAdmin == 1))
            {
                return true;
            }
            long nMask = Convert.ToInt64(oPrivilege);
            return dFUserInfo != null && (dFUserInfo.AddinAccess & nMask) == nMask;
        }

        /// <summary>
        /// Loads the user's saved view sCVLabel ("" for the default) of sModel into the current
        /// view. Returns false when the server has none.
        /// </summary>
        public bool dFApplyDefaultSlice(string sCVLabel, string sModel)
        {
            string sXML = dFWSActions.GetUserCV(sModel, sCVLabel);
            if (string.IsNullOrEmpty(sXML))
            {
                return false;
            }
            SetUserCV(sXML);
            return true;
        }

        /// <summary>
        /// Hands the member filters to the data manager before it is shown.
        /// </summary>
        public void dFAppendFilters(frmDataManager oForm, string sLabel, XmlNodeList oMemberList, MemberFilterTypeCodeLocator eType)
        {
            oForm.setSelectionList(eType == MemberFilterTypeCodeLocator.BizRule ? sLabel : "", oMemberList, null);
        }
    }

    /// <summary>
    /// The Excel application as the macro interface uses it: the calling cell of a worksheet
    /// function, the active workbook, and opening a workbook with the ribbon's open actions.
    /// </summary>
    public class dFXLApp
    {
        public dynamic Application
        {
            get { return AddinHost.Addin.Application; }
        }

        public Excel.Workbook ActiveWorkbook
        {
            get { return AddinHost.Addin.Application.ActiveWorkbook; }
        }

        // The cell whose worksheet function is being calculated.
        public Excel.Range Caller
        {
            get { return (Excel.Range)Application.Caller; }
        }
    }

    /// <summary>
    /// Sends the data of the active worksheet or of the whole workbook, as the ribbon's send
    /// buttons do.
    /// </summary>
    public class dFWorkbookActions
    {
        public bool SendWorkbookData(Excel.Workbook oWB, dFApplication oApp, bool bAllWorksheets)
        {
            if (bAllWorksheets)
            {
                return AddinHost.Wrapper.AddinRibbon.SendDataWB();
            }
            return AddinHost.Wrapper.AddinRibbon.SendDataWS();
        }
    }

    /// <summary>
    /// Builds the empty metadata tables the condition builder fills itself.
    /// </summary>
    public class dFGenericData
    {
        public DataTable GetGenericData(string sCatalog, string sObjectType, string sTableName)
        {
            DataTable oTable = new DataTable(sTableName);
            if (sObjectType == "Properties")
            {
                // Property name, its data type, and 1 for a calendar property.
                oTable.Columns.Add("Label", typeof(string));
                oTable.Columns.Add("DataType", typeof(string));
                oTable.Columns.Add("IsCalendar", typeof(int));
            }
            return oTable;
        }
    }
}
