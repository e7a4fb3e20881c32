using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;
using System.Collections.Specialized;
using System.Security;
using System.Xml;
using Helpers;

namespace pelroNix
{
    /// <summary>
    /// ComVisible together with a fixed GUID lets COM clients bind to this class through
    /// IdFSharedClass; changing the GUID changes the identity those clients register against.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    [System.Runtime.InteropServices.GuidAttribute("CC6B51CF-E5AB-41E2-AA95-3D43A20F0684")]
    public class dFSharedClass: IdFSharedClass
    {
        /// <summary>
        /// The constructor is empty because every method reads and writes dFGlobals, so all
        /// instances see the same connection, application and pass state.
        /// </summary>
        public dFSharedClass()
        {
        }

        /// <summary>
        /// With bShowDialog false, the caller's credentials are placed in a new dFConnection before
        /// DFConnect runs, and the call counts as a macro call. With the dialog, the existing
        /// connection object is left for the user's input. The string returned by DFConnect is
        /// passed back unchanged.
        /// </summary>
        public string DF_Logon(string sServerUrl, string sDomainUser, string sPassword, string sAuthentication, bool bShowDialog)
        {
            // The macro flag is the inverse of bShowDialog, so only a silent logon is marked as
            // running from a macro.
            dFGlobals.dFInMacro = !bShowDialog;

            if (!bShowDialog)
            {
                dFConnection cc = new dFConnection();
                
                cc.Server = sServerUrl;
                cc.UserId = sDomainUser;
                cc.Password = sPassword;
                cc.Authentication = sAuthentication;
                // This replaces any earlier connection object, so details from a previous logon
                // are not carried into this one.
                dFGlobals.dFConnection = cc;
            }

            // DFConnect receives the same flag, so it can choose between the dialog and the stored
            // credentials.
            string s = AddinHost.Wrapper.AddinRibbon.DFConnect(bShowDialog);

            dFGlobals.dFInMacro = false;

            return s;
        }

        /// <summary>
        /// sRequest is matched case-insensitively. "dimensions" returns the current application's
        /// dimension keys, "checkjobactivity" returns a pending-request count or -1, and
        /// "application" returns the current application name. Any other request returns null.
        /// sParameter1 is never read.
        /// </summary>
        public object DF_Info(string sRequest, [Optional] object sParameter1)
        {
            object s = null;
            string argc;
            XmlDocument argd;
            string sRequest1 = sRequest.ToLower();
            if ((sRequest1 == "dimensions"))
            {
                string[] dFDimensionArray;
                // Copying the keys into an array of exactly Keys.Count elements gives COM callers
                // a plain string array, ordered as the dictionary enumerates its keys.
                dFDimensionArray = new string[dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo.Keys.Count];
                dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo.Keys.CopyTo(dFDimensionArray, 0);
                return dFDimensionArray;
            }
            else if ((sRequest1 == "checkjobactivity"))
            {
                // The job check runs against the selected cube with an empty second argument, and
                // its reply is XML text.
                argc = dFWSActions.CheckJobActivity(dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].SelectedCube, "");
                argd = new XmlDocument();
                // A null or empty reply skips parsing and gives -1, so callers can tell "no
                // answer" apart from zero pending jobs.
                bool argComparison = string.IsNullOrEmpty(argc);
                if ((argComparison == false))
                {
                    argd.LoadXml(argc);
                    // The "//requests" query finds the first requests element at any depth, and
                    // its pending attribute becomes the integer result; for example, a reply
                    // containing <requests pending="3"/> gives 3.
                    s = Convert.ToInt32(argd.SelectSingleNode("//requests").Attributes["pending"].Value);
                }
                else
                {
                    s = -1;
                }

                return s;
            }
            else if ((sRequest1 == "application"))
            {
                return dFGlobals.dFCurrentApplication;
            }

            return null;
        }

        /// <summary>
        /// The search runs over the current entry's wkApplications list and compares names exactly
        /// and case-sensitively. The first match stops it. When no name matches, false is returned
        /// and no state changes. On a match the result is whatever DF_Login reports for sModel.
        /// </summary>
        public bool DF_SelectApplication(string sApplication, string sModel)
        {
            bool s = false;
            int iApp = 0;
            // i is the position in wkApplications; it is kept as iApp so the index can be stored
            // alongside the name.
            for (int i = 0; (i < dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].wkApplications.Count); i++)
            {
                bool argComparison = sApplication == dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].wkApplications[i];
                if (argComparison)
                {
                    iApp = i;
                    s = true;
                    break;
                }
            }

            if ((s == false))
            {
                return s;
            }
            else
            {
                // The index and the name are written onto the same object that is then passed to
                // DF_Login, so the login receives the new selection.
                dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].wkCurrentApplication = iApp;
                dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].SelectedApplication = sApplication;
                s = wbCommon.DF_Login(dFGlobals.dFApplications[dFGlobals.dFCurrentApplication], sModel);
                return s;
            }
        }

        /// <summary>
        /// Opens a workbook by path. A path starting with "{" is a server folder path. For the
        /// "{Shared}" folder, the owner's file GUID is looked up in that folder's library table. An empty path
        /// opens through the default workbook dialog.
        /// </summary>
        public bool DF_OpenWorkbook(string sWorkbook, bool bAutoRefresh, string sOwnerId)
        {
            // dFMessage is cleared here so that DF_GetLastError afterwards reports only what this
            // call added.
            dFGlobals.dFInMacro = true;
            dFGlobals.dFMessage = "";
            bool b;
            string sOwner = "";
            string sTemp = sWorkbook;
            if ((string.IsNullOrEmpty(sWorkbook) == false))
            {
                // GetFileName and GetDirectoryName split a server path at its last separator; for
                // example, "{Shared}\Budget.xlsx" gives the name "Budget.xlsx" and the folder
                // "{Shared}".
                string sName = System.IO.Path.GetFileName(sTemp);
                // Only the first character decides between a server path and a local path. A
                // non-empty string is required here, which the IsNullOrEmpty test above
                // guarantees.
                bool argComparison = sWorkbook.Substring(0, 1) == "{";
                if (argComparison)
                {
                    string sFolder = System.IO.Path.GetDirectoryName(sTemp);
                    string sDomain = wbCommon.DF_GetDomain();
                    bool argComparison1 = sFolder == "{Shared}";
                    if (argComparison1)
                    {
                        // For the folder {Shared}, the name Budget.xlsx and the owner X, the
                        // filter reads [ParentLabel] = '{Shared}' AND [Label] = 'Budget.xlsx' AND
                        // [OwnerId] = 'X'.
                        string argsFilter = (("[ParentLabel] = \'" 
                                    + (sFolder + ("\' AND [Label] = \'" 
                                    + (sName + ("\' AND [OwnerId] = \'" 
                                    + (sOwnerId + "\'")))))));
                        DataRow[] argrows = dFWSActions.GetFileLibrary(dFGlobals.dFCurrentApplication, sFolder).Select(argsFilter);
                        // When no library row matches, sOwner stays empty and DF_GetFileInfo
                        // receives an empty owner. When several rows match, only the first one is
                        // used.
                        if ((argrows.Length != 0))
                        {
                            sOwner = argrows[0]["FileGUID"].ToString();
                        }
                    }

                    // sTemp is replaced by what DF_GetFileInfo returns for the folder, name,
                    // domain and owner, and that value is what the ribbon opens; the final true
                    // marks it as a server file.
                    sTemp = wbCommon.DF_GetFileInfo(dFGlobals.dFCurrentApplication, sFolder, sName, sDomain, sOwner);
                    b = AddinHost.Wrapper.AddinRibbon.DF_OpenWorkbook((bAutoRefresh ? "Open & Refresh Workbook" : "Open Workbook"), sTemp, sName, true);
                }
                else
                {
                    // A local path is passed to the ribbon as given, with false as the final
                    // argument.
                    b = AddinHost.Wrapper.AddinRibbon.DF_OpenWorkbook((bAutoRefresh ? "Open & Refresh Workbook" : "Open Workbook"), sTemp, sName, false);
                }
            }
            else
            {
                // An empty path passes the whole current application object to
                // wbCommon.DF_OpenWorkbook; no path or name is given.
                b = wbCommon.DF_OpenWorkbook(dFGlobals.dFApplications[dFGlobals.dFCurrentApplication]);
            }

            dFGlobals.dFInMacro = false;
            return b;
        }

        /// <summary>
        /// Always opens with "Open &amp; Refresh Workbook". Publishing the lowercased action and
        /// the output path in dFCaptureReportInfo lets the refresh run with them. The finally block
        /// clears that info, resets the flag and closes the opened workbook without saving it. The
        /// result is whether the open succeeded; an empty path returns false.
        /// </summary>
        public bool DF_CaptureReport(string sWorkbook, string sOutputFileAndPath, string sReportAction, string sOwnerId)
        {
            dFGlobals.dFInMacro = true;
            dFGlobals.dFMessage = "";
            string[] laNew = {
                sReportAction.ToLower(),
                sOutputFileAndPath};

            // The capture info must be set before the workbook opens, because the open-and-refresh
            // runs inside the call below; the finally block resets it to two empty strings.
            dFGlobals.dFCaptureReportInfo = laNew;
            Excel._Workbook oWB = default(Excel._Workbook);
            bool b;
            string sOwner = "";
            // sTemp starts as the caller's path and is replaced only when the path is a server
            // path.
            string sTemp = sWorkbook;
            try
            {
                if ((string.IsNullOrEmpty(sWorkbook) == false))
                {
                    string sName = System.IO.Path.GetFileName(sTemp);
                    bool argComparison = sWorkbook.Substring(0, 1) == "{";
                    if (argComparison)
                    {
                        string sFolder = System.IO.Path.GetDirectoryName(sTemp);
                        string sDomain = wbCommon.DF_GetDomain();
                        bool argComparison1 = sFolder == "{Shared}";
                        if (argComparison1)
                        {
                            string argsFilter = (("[ParentLabel] = \'" 
                                        + (sFolder + ("\' AND [Label] = \'" 
                                        + (sName + ("\' AND [OwnerId] = \'" 
                                        + (sOwnerId + "\'")))))));
                            DataRow[] argrows = dFWSActions.GetFileLibrary(dFGlobals.dFCurrentApplication, sFolder).Select(argsFilter);
                            if ((argrows.Length != 0))
                            {
                                sOwner = argrows[0]["FileGUID"].ToString();
                            }
                        }

                        sTemp = wbCommon.DF_GetFileInfo(dFGlobals.dFCurrentApplication, sFolder, sName, sDomain, sOwner);
                        // This uses the same server lookup as DF_OpenWorkbook, but the caption is
                        // fixed to the refresh variant, so a capture always refreshes.
                        b = AddinHost.Wrapper.AddinRibbon.DF_OpenWorkbook("Open & Refresh Workbook", sTemp, sName, true);
                    }
                    else
                    {
                        b = AddinHost.Wrapper.AddinRibbon.DF_OpenWorkbook("Open & Refresh Workbook", sTemp, sName, false);
                    }

                    if (b)
                    {
                        // The active workbook right after a successful open is taken to be the one
                        // just opened, and it is the workbook the finally block closes.
                        oWB = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].XLApp.ActiveWorkbook;
                    }
                    else
                    {
                        // On failure the workbook path is appended to the existing message after a
                        // blank line, for example "...\r\n\r\n{Shared}\Budget.xlsx".
                        // DF_GetLastError then names the file.
                        dFGlobals.dFMessage = (dFGlobals.dFMessage + ("\r\n\r\n" + sWorkbook));
                    }
                }
                else
                {
                    // With an empty path nothing is opened, but the finally block still clears the
                    // capture info and the flag.
                    b = false;
                }
            }
            finally
            {
                // Because this cleanup sits in finally, the flag and capture info are reset even
                // when opening throws.
                dFGlobals.dFInMacro = false;
                string[] argl = {
                    "",
                    ""};

                dFGlobals.dFCaptureReportInfo = argl;
                if ((oWB != null))
                {
                    // Close(false) discards any changes, so the captured workbook is never saved
                    // back. It runs only when a workbook was actually taken after a successful
                    // open.
                    oWB.Close(false, Type.Missing, Type.Missing);
                }

            }

            return b;
        }

        /// <summary>
        /// Builds a preselection from sDimMbrs and runs the cascading member selection for
        /// sDimensionName. It returns each chosen member in tuple syntax. The result is null when
        /// the dimension is unknown, when the selection returns null, or when it returns no
        /// members.
        /// </summary>
        public object DF_MemberSelect(string sDimensionName, bool bMultiSelect, bool bSetCurrentView, bool bShowDialog, [Optional] object sDimMbrs)
        {
            string[] s = null;
            Microsoft.Office.Tools.Ribbon.RibbonButton oButtonRef = null;
            // thisMember is replaced for each list entry and each result entry; this first
            // instance is only a placeholder.
            dFMember thisMember = new dFMember();
            OrderedDictionary oRTMembers = new OrderedDictionary();
            // A macro that leaves out the member list preselects nothing.
            string[] sDimMbrsArray = sDimMbrs == Type.Missing ? new string[0] : ConvertMemberListToStringArray(sDimMbrs);
            foreach (string item  in sDimMbrsArray)
            {
                thisMember = new dFMember();
                thisMember.SetLabelAndHierarchy(item);
                // Each entry is keyed as its hierarchy, a dot, then its label; for hierarchy H and
                // label L the key is "H.L". OrderedDictionary.Add throws ArgumentException when
                // two entries give the same key.
                oRTMembers.Add((thisMember.Hierarchy + ("." + thisMember.Label)), thisMember);
            }

            // An unknown dimension name skips the dialog entirely and returns null.
            if (dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo.ContainsKey(sDimensionName))
            {
                if (bSetCurrentView)
                {
                    // The ribbon button named after the dimension is looked up only when
                    // bSetCurrentView is true; otherwise null is passed on.
                    oButtonRef = AddinHost.Wrapper.AddinRibbon.FindControlOfType<Microsoft.Office.Tools.Ribbon.RibbonButton>(sDimensionName);
                }

                // The preselection goes in, and the selection that comes back replaces it. The
                // flag arguments are passed through exactly as written.
                oRTMembers = dFForm.DF_CascadingMemberSelect(sDimensionName, oButtonRef, oRTMembers, bSetCurrentView, "Hidden", true, bMultiSelect, false, true, true, true, bShowDialog);
                // A null or empty selection leaves s null, so a COM caller receives no array at
                // all rather than an empty one.
                if ((oRTMembers != null))
                {
                    if ((oRTMembers.Count > 0))
                    {
                        int i = 0;
                        s = new string[oRTMembers.Count];
                        foreach (DictionaryEntry item  in oRTMembers)
                        {
                            thisMember = ((dFMember)(item.Value));
                            // Results keep the OrderedDictionary's order, and each member is
                            // written with GetMemberTupleSyntax(false, true).
                            s[i] = thisMember.GetMemberTupleSyntax(false, true);
                            i = (i + 1);
                        }

                    }

                }
            }

            return s;
        }

        /// <summary>
        /// Runs a query or procedure through dFWSActions.ExecuteQuery and returns a two-dimensional
        /// string array. Row 0 holds the column names and each following row holds one data row.
        /// For example, a result of 2 rows by 3 columns becomes a 3 by 3 array.
        /// </summary>
        public object DF_ExecuteQuery(string sQueryorProc, string sQuery)
        {
            int i;
            int j;
            dFGlobals.dFInMacro = true;
            dFGlobals.dFMessage = "";

            // The reply is cast to DataTable, so ExecuteQuery must return one for this method to
            // continue.
            DataTable dt = (DataTable)dFWSActions.ExecuteQuery(sQueryorProc, "XML", sQuery);
            // One extra row is allocated for the header, which is why data rows are written at i +
            // 1 below.
            string[,] values = new string[dt.Rows.Count + 1, dt.Columns.Count];
            for (i = 0; i < dt.Columns.Count; i++)
                values[0, i] = dt.Columns[i].ColumnName;
            for (i = 0; i < dt.Rows.Count; i++)
            {
                for (j = 0; j < dt.Columns.Count; j++)
                {
                    // Every value goes through ToString, so numbers arrive as text and a DBNull
                    // becomes an empty string.
                    values[i + 1, j] = dt.Rows[i][j].ToString();
                }
            }

            dFGlobals.dFInMacro = false;
            return values;
        }

        /// <summary>
        /// bRefreshInputSchedules is never read. When BookPublishingCV is set, the ribbon refresh
        /// runs with both flags false. Otherwise it uses bRefreshWorkbook and the global
        /// CancelRefreshOption. The method always returns true.
        /// </summary>
        public bool DF_RefreshReports(bool bRefreshWorkbook = false, bool bRefreshInputSchedules = true)
        {
            dFGlobals.dFInMacro = true;
            dFGlobals.dFMessage = "";
            if ((dFGlobals.BookPublishingCV != null))
            {
                Helpers.AddinHost.Wrapper.AddinRibbon.Refresh(false, false);
            }
            else
            {
                Helpers.AddinHost.Wrapper.AddinRibbon.Refresh(bRefreshWorkbook, dFGlobals.CancelRefreshOption);
            }

            dFGlobals.dFInMacro = false;
            return true;
        }

        /// <summary>
        /// After the ExtractData privilege check, the model defaults to the selected cube. sDimMbrs
        /// becomes a list of member filter nodes, and a new frmDataManager is set up for an
        /// "EXTRACT" request. It then runs as a modal dialog or silently. On success the form's
        /// OK2Close(false) runs; on failure the global form reference is cleared.
        /// </summary>
        public bool DF_ExtractData(string sModelName, string sValueOptions, bool bSuppressZeros, bool bSumValues, bool bUseAccountingSign, bool bShowDialog, [Optional] object sDimMbrs)
        {
            bool b = true;
            dFGlobals.dFInMacro = true;
            dFGlobals.dFMessage = "";
            object argo = NetWebAPI2.Constants.Security.Privileges.ExtractData;
            // The privilege is boxed into an object and passed by reference, as
            // CheckUserGroupAcces requires; a false result stops the method before any form is
            // built.
            bool argcheckDataExtract = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].CheckUserGroupAcces(ref argo);
            if ((argcheckDataExtract == false))
            {
                dFGlobals.dFMessage = "You are not authorized to Extract Data!";
                b = false;
            }
            else
            {
                // An empty model name falls back to the current application's selected cube, which
                // is also the default used by the business-rule and load methods.
                if ((string.IsNullOrEmpty(sModelName) == true))
                {
                    sModelName = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].SelectedCube;
                }

                // The member list is turned into XML text and loaded straight back, so the form
                // receives an XmlNodeList of member elements, each with a label attribute. A
                // missing list gives an empty root element and therefore an empty node list.
                string sDmFilters = ConvertMemberListToXMLString(sDimMbrs);
                XmlDocument myDocument = new XmlDocument();
                myDocument.LoadXml(sDmFilters);
                XmlNodeList allElements = myDocument.SelectNodes("/requestmemberfilters/member");

                // The form is kept in dFGlobals.DataManagerForm and replaces any earlier instance,
                // so other code can reach the running extract through the global.
                dFGlobals.DataManagerForm = new frmDataManager();
                dFGlobals.DataManagerForm.wkDataManagerFilter = allElements;
                dFGlobals.DataManagerForm.Text = "";
                dFGlobals.DataManagerForm.dFInputSheet = null;
                dFGlobals.DataManagerForm.wkCubeName = sModelName;
                dFGlobals.DataManagerForm.wkDPRequest = "EXTRACT";
                dFGlobals.DataManagerForm.wkAutomaticRule = false;
                dFGlobals.DataManagerForm.wkValueOptions = sValueOptions;
                dFGlobals.DataManagerForm.wkSuppressZeros = bSuppressZeros;
                dFGlobals.DataManagerForm.wkSumValues = bSumValues;
                dFGlobals.DataManagerForm.wkUseAccountingSign = bUseAccountingSign;
                dFGlobals.DataManagerForm.wkFavoriteName = "";
                dFGlobals.DataManagerForm.wkCheckedPVs = "";

                // The dialog path reads the form's Success flag after it closes; the silent path
                // uses the return value of RunInputSchedule(false).
                if (bShowDialog)
                {
                    dFGlobals.DataManagerForm.StartPosition = FormStartPosition.CenterParent;
                    // dgRes is not read; the dialog result is ignored in favour of Success.
                    var dgRes = dFGlobals.DataManagerForm.ShowDialog();
                    b = dFGlobals.DataManagerForm.Success;
                }
                else
                {
                    b = dFGlobals.DataManagerForm.RunInputSchedule(false);
                }

                if (b)
                {
                    dFGlobals.DataManagerForm.OK2Close(false);
                }
                else
                {
                    // After a failure the global reference is cleared, so a failed extract leaves
                    // no form behind in dFGlobals.
                    dFGlobals.DataManagerForm = null;
                }
            }

            dFGlobals.dFInMacro = false;
            return b;
        }

        /// <summary>
        /// Follows the same privilege, model-default and filter steps as DF_ExtractData. The form
        /// is local, though, and never stored in dFGlobals. The request is "BRP" with the dialog
        /// and "BRPM" without it. bProcessAutomaticRule is passed to the form in both paths.
        /// </summary>
        public bool DF_RunBusinessRule(string sRuleName, string sModelName, bool bProcessAutomaticRule, bool bShowDialog, [Optional] object sDimMbrs)
        {
            bool b = true;
            dFGlobals.dFInMacro = true;
            dFGlobals.dFMessage = "";
            object argo = NetWebAPI2.Constants.Security.Privileges.RunBusinessRule;
            bool argcheckDataExtract = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].CheckUserGroupAcces(ref argo);
            if ((argcheckDataExtract == false))
            {
                dFGlobals.dFMessage = "You are not authorized to Run Business Rules!";
                b = false;
            }
            else
            {
                if ((string.IsNullOrEmpty(sModelName) == true))
                {
                    sModelName = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].SelectedCube;
                }

                string sDmFilters = ConvertMemberListToXMLString(sDimMbrs);
                XmlDocument myDocument = new XmlDocument();
                myDocument.LoadXml(sDmFilters);
                XmlNodeList allElements = myDocument.SelectNodes("/requestmemberfilters/member");

                // A new local form is created per call, so nothing from a previous rule run is
                // reused.
                frmDataManager oBP = new frmDataManager();
                oBP.wkDataManagerFilter = allElements;
                // The form's Text carries the rule name; both paths rely on it to say which rule
                // runs.
                oBP.Text = sRuleName;

                if (bShowDialog)
                {
                    oBP.dFInputSheet = null;
                    oBP.wkCubeName = sModelName;
                    oBP.wkDPRequest = "BRP";
                    oBP.wkAutomaticRule = bProcessAutomaticRule;
                    oBP.StartPosition = FormStartPosition.CenterParent;
                    var dgRes = oBP.ShowDialog();
                    b = oBP.Success;
                }
                else
                {
                    oBP.dFInputSheet = null;
                    oBP.wkCubeName = sModelName;
                    oBP.wkDPRequest = "BRPM";
                    oBP.wkAutomaticRule = bProcessAutomaticRule;
                    b = oBP.RunInputSchedule(false);
                }
            }

            dFGlobals.dFInMacro = false;
            return b;
        }

        /// <summary>
        /// After the LoadData privilege check, a frmDataManagerLoad is filled from the arguments.
        /// It then runs as a dialog, returning its Success flag, or silently through RunLoad.
        /// </summary>
        public bool DF_LoadData(string sModelName, string sWS_NamedRange, bool bIsWorksheet, bool bUseAccountingSign, bool bProcessAutomaticRule, bool bShowDialog)
        {
            bool b = true;

            dFGlobals.dFInMacro = true;
            dFGlobals.dFMessage = "";

            object argo = NetWebAPI2.Constants.Security.Privileges.LoadData;
            bool argcheckDataLoad = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].CheckUserGroupAcces(ref argo);
            if ((argcheckDataLoad == false))
            {
                dFGlobals.dFMessage = "You are not authorized to Load Data!";
                b = false;
            }
            else
            {
                if ((string.IsNullOrEmpty(sModelName) == true))
                {
                    sModelName = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].SelectedCube;
                }

                // When loading a whole worksheet with no name given, the active sheet's name is
                // used; a named range still needs its name.
                if (bIsWorksheet && string.IsNullOrEmpty(sWS_NamedRange))
                {
                    sWS_NamedRange = AddinHost.Addin.Application.ActiveSheet.Name;
                }

                frmDataManagerLoad oBP = new frmDataManagerLoad();
                oBP.wkCubeName = sModelName;
                oBP.wkNamedRange = sWS_NamedRange;
                oBP.wkIsWorksheet = bIsWorksheet;
                oBP.wkAutomaticRule = bProcessAutomaticRule;
                oBP.wkUseAccountingSign = bUseAccountingSign;

                if (bShowDialog)
                {
                    oBP.StartPosition = FormStartPosition.CenterParent;
                    var dgRes = oBP.ShowDialog();
                    b = oBP.Success;
                }
                else
                {
                    b = oBP.RunLoad();
                }
            }

            dFGlobals.dFInMacro = false;
            return b;
        }

        /// <summary>
        /// After the SendData privilege check, bSendWorkbook false sends the active workbook
        /// through the current entry's wkAdd.SendWorkbookData with false as the last argument.
        /// bSendWorkbook true goes through the ribbon's SendDataWB. Either way the method returns
        /// that call's result.
        /// </summary>
        public bool DF_SendData(bool bSendWorkbook)
        {
            bool b = true;
            dFGlobals.dFInMacro = true;
            dFGlobals.dFMessage = "";
            object argoSecurityRight = NetWebAPI2.Constants.Security.Privileges.SendData;
            bool argcheckDataExtract = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].CheckUserGroupAcces(ref argoSecurityRight);
            if ((argcheckDataExtract == false))
            {
                dFGlobals.dFMessage = "You are not authorized to Send Data!";
                b = false;
            }
            else if (!bSendWorkbook)
            {
                // The application entry is passed both as the owner of wkAdd and as an argument,
                // along with its own active workbook.
                b = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].wkAdd.SendWorkbookData(dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].XLApp.ActiveWorkbook, dFGlobals.dFApplications[dFGlobals.dFCurrentApplication], false);
            }
            else
            {
                b = AddinHost.Wrapper.AddinRibbon.SendDataWB();
            }

            dFGlobals.dFInMacro = false;
            return b;
        }

        // Asked for by a worksheet function while a refresh calculates the sheet, it leaves that refresh its values.
        public bool DFXRefreshWorksheet(bool bRefreshWorkbook, bool bRefreshInputSchedules)
        {
            // Any nonzero RefreshPass returns true at once without refreshing; only when it is 0
            // does the macro refresh run and its result come back.
            return dFGlobals.RefreshPass != 0 || DF_RefreshReports(bRefreshWorkbook, bRefreshInputSchedules);
        }

        // Asked for by a worksheet function while a send calculates the sheet, it leaves that send its values.
        public bool DFXSend(bool bSendWorkbook)
        {
            // Any nonzero SendDataPass returns true at once; only when it is 0 does DF_SendData
            // run.
            return dFGlobals.SendDataPass != 0 || DF_SendData(bSendWorkbook);
        }

        /// <summary>
        /// Unlike the two wrappers above, this one has no pass check and always publishes.
        /// </summary>
        public bool DFXPublishBook()
        {
            return DF_PublishBook();
        }

        /// <summary>
        /// Publishing goes entirely through the ribbon's DF_Publish, wrapped in the macro flag and
        /// a cleared message.
        /// </summary>
        public bool DF_PublishBook()
        {
            dFGlobals.dFInMacro = true;
            dFGlobals.dFMessage = "";
            bool b = Helpers.AddinHost.Wrapper.AddinRibbon.DF_Publish();
            dFGlobals.dFInMacro = false;
            return b;
        }

        /// <summary>
        /// Success is judged by whether dFWSActions.SendEmail left text in dFMessage. The message
        /// is cleared first so that only this send counts. Any return value of SendEmail is not
        /// used.
        /// </summary>
        public bool DF_SendEmail(string sFromEmail, string sSendto, string sSubject, string sMessage, string sAttachmentType, string sFiles)
        {
            bool b = true;
            dFGlobals.dFInMacro = true;
            dFGlobals.dFMessage = "";
            dFWSActions.SendEmail(sFromEmail, sSendto, sSubject, sMessage, sAttachmentType, sFiles);
            bool argComparison = string.IsNullOrEmpty(dFGlobals.dFMessage);
            if ((argComparison == false))
            {
                b = false;
            }

            dFGlobals.dFInMacro = false;
            return b;
        }

        /// <summary>
        /// DF_Info, DF_SelectApplication, DF_MemberSelect and DF_Logon do not clear the message, so
        /// after them this still shows text from an earlier call.
        /// </summary>
        public string DF_GetLastError()
        {
            return dFGlobals.dFMessage;
        }

        /// <summary>
        /// Turns a member list into &lt;requestmemberfilters&gt; XML with one &lt;member
        /// label="..."/&gt; per usable entry; a missing argument gives an empty root element.
        /// Entries whose SplitUniqueName result does not have exactly three parts are dropped
        /// without notice.
        /// </summary>
        private string ConvertMemberListToXMLString(object ctlMbrsExcel)
        {
            // Type.Missing is what an omitted [Optional] object parameter receives from COM.
            if ((ctlMbrsExcel == Type.Missing))
            {
                return "<requestmemberfilters></requestmemberfilters>";
            }

            dFMember thisMember = new dFMember();
            // The same conversion that DF_MemberSelect uses turns ranges, arrays or comma lists
            // into strings.
            string[] ctlMbrsExcelArray = ConvertMemberListToStringArray(ctlMbrsExcel);
            string sFilters = "<requestmemberfilters>";
            for (int i = 0; (i < ctlMbrsExcelArray.Length); i++)
            {
                // One dFMember instance serves only to split names and is reused for every entry.
                if ((thisMember.SplitUniqueName(ctlMbrsExcelArray[i]).Length == 3))
                {
                    // SecurityElement.Escape turns <, >, &, " and ' into XML entities, so a label
                    // containing a quote still produces a well-formed attribute.
                    sFilters = (sFilters + ("<member label=\"" + (SecurityElement.Escape(ctlMbrsExcelArray[i]) + "\"/>")));
                }
            }

            sFilters = (sFilters + "</requestmemberfilters>");
            return sFilters;
        }

        /// <summary>
        /// The input is converted according to its runtime type name. A COM object is cast to an
        /// Excel range and its cell values are read. A one-dimensional string array whose lower
        /// bound is not zero (which the runtime names "String[*]") and an ordinary string array are
        /// both accepted. Any other value is converted with ToString and split on commas.
        /// </summary>
        private string[] ConvertMemberListToStringArray(object ctlMbrsExcel)
        {
            string[] ctlMbrsExcelArray;
            Excel.Range oDim;
            // GetType().Name is compared as a string, because COM wrappers all report the name
            // "__ComObject".
            string type = ctlMbrsExcel.GetType().Name;
            if ((type == "__ComObject"))
            {
                // Any COM object is assumed here to be an Excel range, and all of its cell values
                // are read at once.
                oDim = (Excel.Range)(ctlMbrsExcel);
                ctlMbrsExcelArray = dFCommonFunctions.ConvertToStringArray((Array)oDim.Cells.get_Value(Type.Missing));
            }
            else if ((type == "String[*]"))
            {
                // Arrays with a non-zero lower bound cannot be cast to string[], so they are
                // copied element by element through the helper.
                ctlMbrsExcelArray = dFCommonFunctions.ConvertToStringArray((Array)ctlMbrsExcel);
            }
            else if ((type == "String[]"))
            {
                ctlMbrsExcelArray = (string[])ctlMbrsExcel;
            }
            else
            {
                // A plain string such as "A,B,C" becomes three entries. No trimming happens, so
                // "A, B" gives " B" with a leading space.
                string argv2_1 = ctlMbrsExcel.ToString();
                char argv2_2 = ',';
                ctlMbrsExcelArray = argv2_1.Split(argv2_2);
            }

            return ctlMbrsExcelArray;
        }

        /// <summary>
        /// Worksheet function whose behaviour depends on RefreshPass. Below 2, it returns the
        /// number already shown in its own cell. In pass 2, it records a clsFunctionReference for
        /// the caller cell under a key made of the model and the first value of each argument.
        /// Above 2, it rebuilds that key and returns the recorded value, or "#NUM!" when the cell
        /// was never recorded.
        /// </summary>
        public object DFXValue([Optional] object MemberCellRef1, [Optional] object MemberCellRef2, [Optional] object MemberCellRef3, [Optional] object MemberCellRef4, [Optional] object MemberCellRef5, [Optional] object MemberCellRef6, [Optional] object MemberCellRef7, [Optional] object MemberCellRef8, [Optional] object MemberCellRef9, [Optional] object MemberCellRef10, [Optional] object MemberCellRef11, [Optional] object MemberCellRef12, [Optional] object MemberCellRef13, [Optional] object MemberCellRef14, [Optional] object MemberCellRef15, [Optional] object MemberCellRef16, [Optional] object MemberCellRef17, [Optional] object MemberCellRef18, [Optional] object MemberCellRef19, [Optional] object MemberCellRef20)
        {
            Excel.Range oFR;
            // Caller is the cell whose formula is being calculated; its address identifies this
            // call in dFXValues.
            oFR = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].XLApp.Caller;
            // Outside a refresh's recording and reading passes, the formula gives back what its
            // cell already displays, so a plain recalculation does not need the server.
            if ((dFGlobals.RefreshPass < 2))
            {
                dynamic argo = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].XLApp.Application.WorksheetFunction;
                // Text is the formatted value the cell currently shows, which is the result from
                // the last completed refresh.
                string contents1 = ((string)oFR.Text).Trim();
                // A dash or "#VALUE!" in the cell counts as 0, so sums over these cells keep
                // working.
                if (((contents1 == "-") || (contents1 == "#VALUE!")))
                {
                    return 0;
                }
                else if ((contents1 == "#NAME?")) {
                    return contents1;
                }
                else
                {
                    // NumberValue parses the text using the global decimal and group separators;
                    // for example, "1.234,50" with "," as the decimal separator and "." as the
                    // group separator gives 1234.5.
                    return argo.NumberValue(oFR.Text, dFGlobals.DecimalSeparator, dFGlobals.GroupSeparator);
                }

            }
            else if ((dFGlobals.RefreshPass == 2))
            {
                // The key is the caller's A1 address with absolute markers and no sheet name, for
                // example "$B$4". The inner dictionary holds one entry per distinct key that the
                // cell's formulas produce.
                if ((dFGlobals.dFXValues.ContainsKey(oFR.get_Address(Type.Missing, Type.Missing, Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing)) == false))
                {
                    dFGlobals.dFXValues.Add(oFR.get_Address(Type.Missing, Type.Missing, Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing), new OrderedDictionary());
                }

                // One reference per call collects the model, the slicer members and the value
                // text; the helpers below write StringValue and FullyCalculated on it.
                clsFunctionReference oFunctionReference = new clsFunctionReference();
                try
                {
                    string wkCubeName;
                    string[] ParseFormulaReferenceResponse;
                    // With no arguments at all, the key is just the selected cube.
                    if (MemberCellRef1 != Type.Missing)
                    {
                        // If the first value of the first argument is a model name, that model's
                        // label becomes the model and the argument adds no members. Otherwise the
                        // selected cube is the model and the argument is read as member
                        // references.
                        ParseFormulaReferenceResponse = ParseFormulaReference(MemberCellRef1, oFunctionReference);
                        // A referenced cell that is empty but holds a formula marks the reference
                        // as not calculated; the call then returns early and records nothing for
                        // this pass.
                        if (oFunctionReference.FullyCalculated == false)
                        {
                            return oFunctionReference.StringValue;
                        }

                        if ((dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModelInfo.ContainsKey(ParseFormulaReferenceResponse[0]) == false))
                        {
                            oFunctionReference.Model = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].SelectedCube;
                            // wkCubeName starts as the model label and grows by one
                            // comma-separated value per argument. For example, with the selected
                            // cube "Sales" and the arguments "Jan" and "Revenue", it becomes
                            // "Sales,Jan,Revenue".
                            wkCubeName = oFunctionReference.Model;
                            // The first argument is loaded only after Model is set, because member
                            // lookup inside LoadCVandWkLevelInfo checks time hierarchies against
                            // that model.
                            LoadCVandWkLevelInfo(oFunctionReference, MemberCellRef1, ref wkCubeName);
                        }
                        else
                        {
                            // A model named in the first argument is replaced by its label, so
                            // different spellings that map to the same model build the same key.
                            oFunctionReference.Model = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModelInfo[ParseFormulaReferenceResponse[0]].Label;
                            wkCubeName = oFunctionReference.Model;
                        }

                    }
                    else
                    {
                        oFunctionReference.Model = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].SelectedCube;
                        wkCubeName = oFunctionReference.Model;
                    }

                    // Each later argument adds its members and its key part in order; the first
                    // one that is not yet calculated ends the call early.
                    if ((MemberCellRef2 != Type.Missing))
                    {
                        LoadCVandWkLevelInfo(oFunctionReference, MemberCellRef2, ref wkCubeName);
                        if (oFunctionReference.FullyCalculated == false)
                        {
                            return oFunctionReference.StringValue;
                        }
                    }

                    if ((MemberCellRef3 != Type.Missing))
                    {
                        LoadCVandWkLevelInfo(oFunctionReference, MemberCellRef3, ref wkCubeName);
                        if (oFunctionReference.FullyCalculated == false)
                        {
                            return oFunctionReference.StringValue;
                        }
                    }

                    if ((MemberCellRef4 != Type.Missing))
                    {
                        LoadCVandWkLevelInfo(oFunctionReference, MemberCellRef4, ref wkCubeName);
                        if (oFunctionReference.FullyCalculated == false)
                        {
                            return oFunctionReference.StringValue;
                        }
                    }

                    if ((MemberCellRef5 != Type.Missing))
                    {
                        LoadCVandWkLevelInfo(oFunctionReference, MemberCellRef5, ref wkCubeName);
                        if (oFunctionReference.FullyCalculated == false)
                        {
                            return oFunctionReference.StringValue;
                        }
                    }

                    if ((MemberCellRef6 != Type.Missing))
                    {
                        LoadCVandWkLevelInfo(oFunctionReference, MemberCellRef6, ref wkCubeName);
                        if (oFunctionReference.FullyCalculated == false)
                        {
                            return oFunctionReference.StringValue;
                        }
                    }

                    if ((MemberCellRef7 != Type.Missing))
                    {
                        LoadCVandWkLevelInfo(oFunctionReference, MemberCellRef7, ref wkCubeName);
                        if (oFunctionReference.FullyCalculated == false)
                        {
                            return oFunctionReference.StringValue;
                        }
                    }

                    if ((MemberCellRef8 != Type.Missing))
                    {
                        LoadCVandWkLevelInfo(oFunctionReference, MemberCellRef8, ref wkCubeName);
                        if (oFunctionReference.FullyCalculated == false)
                        {
                            return oFunctionReference.StringValue;
                        }
                    }

                    if ((MemberCellRef9 != Type.Missing))
                    {
                        LoadCVandWkLevelInfo(oFunctionReference, MemberCellRef9, ref wkCubeName);
                        if (oFunctionReference.FullyCalculated == false)
                        {
                            return oFunctionReference.StringValue;
                        }
                    }

                    if ((MemberCellRef10 != Type.Missing))
                    {
                        LoadCVandWkLevelInfo(oFunctionReference, MemberCellRef10, ref wkCubeName);
                        if (oFunctionReference.FullyCalculated == false)
                        {
                            return oFunctionReference.StringValue;
                        }
                    }

                    if ((MemberCellRef11 != Type.Missing))
                    {
                        LoadCVandWkLevelInfo(oFunctionReference, MemberCellRef11, ref wkCubeName);
                        if (oFunctionReference.FullyCalculated == false)
                        {
                            return oFunctionReference.StringValue;
                        }
                    }

                    if ((MemberCellRef12 != Type.Missing))
                    {
                        LoadCVandWkLevelInfo(oFunctionReference, MemberCellRef12, ref wkCubeName);
                        if (oFunctionReference.FullyCalculated == false)
                        {
                            return oFunctionReference.StringValue;
                        }
                    }

                    if ((MemberCellRef13 != Type.Missing))
                    {
                        LoadCVandWkLevelInfo(oFunctionReference, MemberCellRef13, ref wkCubeName);
                        if (oFunctionReference.FullyCalculated == false)
                        {
                            return oFunctionReference.StringValue;
                        }
                    }

                    if ((MemberCellRef14 != Type.Missing))
                    {
                        LoadCVandWkLevelInfo(oFunctionReference, MemberCellRef14, ref wkCubeName);
                        if (oFunctionReference.FullyCalculated == false)
                        {
                            return oFunctionReference.StringValue;
                        }
                    }

                    if ((MemberCellRef15 != Type.Missing))
                    {
                        LoadCVandWkLevelInfo(oFunctionReference, MemberCellRef15, ref wkCubeName);
                        if (oFunctionReference.FullyCalculated == false)
                        {
                            return oFunctionReference.StringValue;
                        }
                    }

                    if ((MemberCellRef16 != Type.Missing))
                    {
                        LoadCVandWkLevelInfo(oFunctionReference, MemberCellRef16, ref wkCubeName);
                        if (oFunctionReference.FullyCalculated == false)
                        {
                            return oFunctionReference.StringValue;
                        }
                    }

                    if ((MemberCellRef17 != Type.Missing))
                    {
                        LoadCVandWkLevelInfo(oFunctionReference, MemberCellRef17, ref wkCubeName);
                        if (oFunctionReference.FullyCalculated == false)
                        {
                            return oFunctionReference.StringValue;
                        }
                    }

                    if ((MemberCellRef18 != Type.Missing))
                    {
                        LoadCVandWkLevelInfo(oFunctionReference, MemberCellRef18, ref wkCubeName);
                        if (oFunctionReference.FullyCalculated == false)
                        {
                            return oFunctionReference.StringValue;
                        }
                    }

                    if ((MemberCellRef19 != Type.Missing))
                    {
                        LoadCVandWkLevelInfo(oFunctionReference, MemberCellRef19, ref wkCubeName);
                        if (oFunctionReference.FullyCalculated == false)
                        {
                            return oFunctionReference.StringValue;
                        }
                    }

                    // The twentieth argument has no early return of its own; the FullyCalculated
                    // test below covers it.
                    if ((MemberCellRef20 != Type.Missing))
                    {
                        LoadCVandWkLevelInfo(oFunctionReference, MemberCellRef20, ref wkCubeName);
                    }

                    // Only fully calculated references are stored. The key is lowercased, and the
                    // first reference recorded for a key in this cell is kept; later duplicates do
                    // not replace it.
                    if (oFunctionReference.FullyCalculated)
                    {
                        OrderedDictionary dict1 = dFGlobals.dFXValues[oFR.get_Address(Type.Missing, Type.Missing, Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing)];
                        wkCubeName = wkCubeName.ToLower();
                        if ((dict1.Contains(wkCubeName) == false))
                        {
                            dict1.Add(wkCubeName, oFunctionReference);
                        }

                    }

                    // This returns whatever value text the reference holds during recording, which
                    // is "#NAME?" if a member failed to resolve.
                    return oFunctionReference.StringValue;
                }
                catch (Exception ex)
                {
                    // Any exception while parsing or resolving turns this call's result into
                    // "#NAME?".
                    oFunctionReference.StringValue = "#NAME?";
                    return oFunctionReference.StringValue;
                }

            }
            else
            {
                // In the reading pass the key is rebuilt with ParseFormulaValue. Like pass 2, it
                // uses the first value of each argument and adds the selected cube when the first
                // argument is not a model, so it must produce exactly the text that pass 2 stored.
                if ((dFGlobals.dFXValues.ContainsKey(oFR.get_Address(Type.Missing, Type.Missing, Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing)) == true))
                {
                    string wkCubeName;
                    if ((MemberCellRef1 != Type.Missing))
                    {
                        // For a multi-cell argument, ParseFormulaValue reads only the top-left
                        // cell; pass 2 also added only the first value of each argument to the
                        // key.
                        wkCubeName = ParseFormulaValue(MemberCellRef1);
                        if ((dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModelInfo.ContainsKey(wkCubeName) == false))
                        {
                            // When the first argument is not a model, it is both preceded by the
                            // selected cube and kept as a member, matching what
                            // LoadCVandWkLevelInfo appended in pass 2.
                            wkCubeName = (dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].SelectedCube + ("," + wkCubeName));
                        }
                        else
                        {
                            // A model argument contributes only its label, just as in pass 2,
                            // where it added no member part.
                            wkCubeName = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModelInfo[wkCubeName].Label;
                        }

                    }
                    else
                    {
                        wkCubeName = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].SelectedCube;
                    }

                    // Each remaining argument adds one comma and its value, in the same order as
                    // the recording pass.
                    if ((MemberCellRef2 != Type.Missing))
                    {
                        wkCubeName = (wkCubeName + ("," + ParseFormulaValue(MemberCellRef2)));
                    }

                    if ((MemberCellRef3 != Type.Missing))
                    {
                        wkCubeName = (wkCubeName + ("," + ParseFormulaValue(MemberCellRef3)));
                    }

                    if ((MemberCellRef4 != Type.Missing))
                    {
                        wkCubeName = (wkCubeName + ("," + ParseFormulaValue(MemberCellRef4)));
                    }

                    if ((MemberCellRef5 != Type.Missing))
                    {
                        wkCubeName = (wkCubeName + ("," + ParseFormulaValue(MemberCellRef5)));
                    }

                    if ((MemberCellRef6 != Type.Missing))
                    {
                        wkCubeName = (wkCubeName + ("," + ParseFormulaValue(MemberCellRef6)));
                    }

                    if ((MemberCellRef7 != Type.Missing))
                    {
                        wkCubeName = (wkCubeName + ("," + ParseFormulaValue(MemberCellRef7)));
                    }

                    if ((MemberCellRef8 != Type.Missing))
                    {
                        wkCubeName = (wkCubeName + ("," + ParseFormulaValue(MemberCellRef8)));
                    }

                    if ((MemberCellRef9 != Type.Missing))
                    {
                        wkCubeName = (wkCubeName + ("," + ParseFormulaValue(MemberCellRef9)));
                    }

                    if ((MemberCellRef10 != Type.Missing))
                    {
                        wkCubeName = (wkCubeName + ("," + ParseFormulaValue(MemberCellRef10)));
                    }

                    if ((MemberCellRef11 != Type.Missing))
                    {
                        wkCubeName = (wkCubeName + ("," + ParseFormulaValue(MemberCellRef11)));
                    }

                    if ((MemberCellRef12 != Type.Missing))
                    {
                        wkCubeName = (wkCubeName + ("," + ParseFormulaValue(MemberCellRef12)));
                    }

                    if ((MemberCellRef13 != Type.Missing))
                    {
                        wkCubeName = (wkCubeName + ("," + ParseFormulaValue(MemberCellRef13)));
                    }

                    if ((MemberCellRef14 != Type.Missing))
                    {
                        wkCubeName = (wkCubeName + ("," + ParseFormulaValue(MemberCellRef14)));
                    }

                    if ((MemberCellRef15 != Type.Missing))
                    {
                        wkCubeName = (wkCubeName + ("," + ParseFormulaValue(MemberCellRef15)));
                    }

                    if ((MemberCellRef16 != Type.Missing))
                    {
                        wkCubeName = (wkCubeName + ("," + ParseFormulaValue(MemberCellRef16)));
                    }

                    if ((MemberCellRef17 != Type.Missing))
                    {
                        wkCubeName = (wkCubeName + ("," + ParseFormulaValue(MemberCellRef17)));
                    }

                    if ((MemberCellRef18 != Type.Missing))
                    {
                        wkCubeName = (wkCubeName + ("," + ParseFormulaValue(MemberCellRef18)));
                    }

                    if ((MemberCellRef19 != Type.Missing))
                    {
                        wkCubeName = (wkCubeName + ("," + ParseFormulaValue(MemberCellRef19)));
                    }

                    if ((MemberCellRef20 != Type.Missing))
                    {
                        wkCubeName = (wkCubeName + ("," + ParseFormulaValue(MemberCellRef20)));
                    }

                    // The stored reference is found by address and the lowercased key, and its
                    // StringValue holds the value for this cell.
                    string strXlS = ((clsFunctionReference)(dFGlobals.dFXValues[oFR.get_Address(Type.Missing, Type.Missing, Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing)][wkCubeName.ToLower()])).StringValue;
                    decimal result;
                    // Numeric text comes back as a decimal so Excel gets a number; anything else,
                    // such as an error string, comes back as text. decimal.TryParse uses the
                    // current culture.
                    bool argTryParse = decimal.TryParse(strXlS, out result);
                    if ((argTryParse == true))
                    {
                        return result;
                    }

                    return strXlS;
                }

                // "#NUM!" means the caller cell was not recorded during pass 2.
                return "#NUM!";
            }

        }

        /// <summary>
        /// Records a value to send together with its member references, and always returns the
        /// value itself, as a decimal when numeric and as text otherwise. Recording happens only in
        /// SendDataPass 2 or RefreshPass 2. In the send pass the location is the caller cell's
        /// address. In the refresh pass it comes from the Value argument, and recording is skipped
        /// when Value is a formula cell.
        /// </summary>
        public object DFXSend(object Value, [Optional] object MemberCellRef1, [Optional] object MemberCellRef2, [Optional] object MemberCellRef3, [Optional] object MemberCellRef4, [Optional] object MemberCellRef5, [Optional] object MemberCellRef6, [Optional] object MemberCellRef7, [Optional] object MemberCellRef8, [Optional] object MemberCellRef9, [Optional] object MemberCellRef10, [Optional] object MemberCellRef11, [Optional] object MemberCellRef12, [Optional] object MemberCellRef13, [Optional] object MemberCellRef14, [Optional] object MemberCellRef15, [Optional] object MemberCellRef16, [Optional] object MemberCellRef17, [Optional] object MemberCellRef18, [Optional] object MemberCellRef19, [Optional] object MemberCellRef20)
        {
            Excel.Range oFR;
            // The caller cell is read first because in the send pass its address becomes the
            // location key.
            oFR = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].XLApp.Caller;
            string strValue;
            // In any other pass, the method only converts Value and returns it.
            if ((dFGlobals.SendDataPass == 2 || dFGlobals.RefreshPass == 2))
            {
                string strFR;
                // The sheet name is only a starting value; both branches below replace it when
                // Value or the caller is a range.
                strFR = oFR.Worksheet.Name;
                bool blnRecalc = false;
                if ((dFGlobals.SendDataPass == 2))
                {
                    // In the send pass, Value is read without the reference overload, so blnRecalc
                    // stays false and recording always goes ahead.
                    strValue = this.ParseFormulaValue(Value);
                    strFR = oFR.get_Address(Type.Missing, Type.Missing, Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing);
                }
                else
                {
                    // In the refresh pass, a range Value sets strFR to its sheet name, an
                    // apostrophe and its address, for example "Sheet1'$C$5", and sets blnRecalc
                    // when that cell holds a formula. A non-range Value keeps the caller's sheet
                    // name as strFR.
                    strValue = this.ParseFormulaValue(Value, ref strFR, ref blnRecalc);
                }

                // Values taken from formula cells are not recorded in the refresh pass, so only
                // typed-in values are collected there.
                if ((blnRecalc == false))
                {
                    // Each location gets its own OrderedDictionary the first time it is seen,
                    // keyed by the same model-and-members text that DFXValue builds.
                    if ((dFGlobals.dFXSends.ContainsKey(strFR) == false))
                    {
                        dFGlobals.dFXSends.Add(strFR, new OrderedDictionary());
                    }

                    // A fresh reference per call carries the value text together with its model
                    // and slicer members.
                    clsFunctionReference oFunctionReference = new clsFunctionReference();
                    try
                    {
                        // The value is stored before the members are resolved; a member failure
                        // later overwrites it with "#NAME?".
                        oFunctionReference.StringValue = strValue;
                        string wkCubeName;
                        string[] ParseFormulaReferenceResponse;
                        // Model selection and the key-building rules here are the same as in
                        // DFXValue: a model name in the first argument sets the model, and
                        // otherwise the selected cube is used.
                        if (MemberCellRef1 != Type.Missing)
                        {
                            ParseFormulaReferenceResponse = ParseFormulaReference(MemberCellRef1, oFunctionReference);
                            if (oFunctionReference.FullyCalculated == false)
                            {
                                return oFunctionReference.StringValue;
                            }

                            if ((dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModelInfo.ContainsKey(ParseFormulaReferenceResponse[0]) == false))
                            {
                                oFunctionReference.Model = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].SelectedCube;
                                wkCubeName = oFunctionReference.Model;
                                LoadCVandWkLevelInfo(oFunctionReference, MemberCellRef1, ref wkCubeName);
                            }
                            else
                            {
                                oFunctionReference.Model = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModelInfo[ParseFormulaReferenceResponse[0]].Label;
                                wkCubeName = oFunctionReference.Model;
                            }

                        }
                        else
                        {
                            oFunctionReference.Model = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].SelectedCube;
                            wkCubeName = oFunctionReference.Model;
                        }

                        if ((MemberCellRef2 != Type.Missing))
                        {
                            LoadCVandWkLevelInfo(oFunctionReference, MemberCellRef2, ref wkCubeName);
                            if (oFunctionReference.FullyCalculated == false)
                            {
                                return oFunctionReference.StringValue;
                            }

                        }

                        if ((MemberCellRef3 != Type.Missing))
                        {
                            LoadCVandWkLevelInfo(oFunctionReference, MemberCellRef3, ref wkCubeName);
                            if (oFunctionReference.FullyCalculated == false)
                            {
                                return oFunctionReference.StringValue;
                            }

                        }

                        if ((MemberCellRef4 != Type.Missing))
                        {
                            LoadCVandWkLevelInfo(oFunctionReference, MemberCellRef4, ref wkCubeName);
                            if (oFunctionReference.FullyCalculated == false)
                            {
                                return oFunctionReference.StringValue;
                            }

                        }

                        if ((MemberCellRef5 != Type.Missing))
                        {
                            LoadCVandWkLevelInfo(oFunctionReference, MemberCellRef5, ref wkCubeName);
                            if (oFunctionReference.FullyCalculated == false)
                            {
                                return oFunctionReference.StringValue;
                            }

                        }

                        if ((MemberCellRef6 != Type.Missing))
                        {
                            LoadCVandWkLevelInfo(oFunctionReference, MemberCellRef6, ref wkCubeName);
                            if (oFunctionReference.FullyCalculated == false)
                            {
                                return oFunctionReference.StringValue;
                            }

                        }

                        if ((MemberCellRef7 != Type.Missing))
                        {
                            LoadCVandWkLevelInfo(oFunctionReference, MemberCellRef7, ref wkCubeName);
                            if (oFunctionReference.FullyCalculated == false)
                            {
                                return oFunctionReference.StringValue;
                            }

                        }

                        if ((MemberCellRef8 != Type.Missing))
                        {
                            LoadCVandWkLevelInfo(oFunctionReference, MemberCellRef8, ref wkCubeName);
                            if (oFunctionReference.FullyCalculated == false)
                            {
                                return oFunctionReference.StringValue;
                            }

                        }

                        if ((MemberCellRef9 != Type.Missing))
                        {
                            LoadCVandWkLevelInfo(oFunctionReference, MemberCellRef9, ref wkCubeName);
                            if (oFunctionReference.FullyCalculated == false)
                            {
                                return oFunctionReference.StringValue;
                            }

                        }

                        if ((MemberCellRef10 != Type.Missing))
                        {
                            LoadCVandWkLevelInfo(oFunctionReference, MemberCellRef10, ref wkCubeName);
                            if (oFunctionReference.FullyCalculated == false)
                            {
                                return oFunctionReference.StringValue;
                            }

                        }

                        if ((MemberCellRef11 != Type.Missing))
                        {
                            LoadCVandWkLevelInfo(oFunctionReference, MemberCellRef11, ref wkCubeName);
                            if (oFunctionReference.FullyCalculated == false)
                            {
                                return oFunctionReference.StringValue;
                            }

                        }

                        if ((MemberCellRef12 != Type.Missing))
                        {
                            LoadCVandWkLevelInfo(oFunctionReference, MemberCellRef12, ref wkCubeName);
                            if (oFunctionReference.FullyCalculated == false)
                            {
                                return oFunctionReference.StringValue;
                            }

                        }

                        if ((MemberCellRef13 != Type.Missing))
                        {
                            LoadCVandWkLevelInfo(oFunctionReference, MemberCellRef13, ref wkCubeName);
                            if (oFunctionReference.FullyCalculated == false)
                            {
                                return oFunctionReference.StringValue;
                            }

                        }

                        if ((MemberCellRef14 != Type.Missing))
                        {
                            LoadCVandWkLevelInfo(oFunctionReference, MemberCellRef14, ref wkCubeName);
                            if (oFunctionReference.FullyCalculated == false)
                            {
                                return oFunctionReference.StringValue;
                            }

                        }

                        if ((MemberCellRef15 != Type.Missing))
                        {
                            LoadCVandWkLevelInfo(oFunctionReference, MemberCellRef15, ref wkCubeName);
                            if (oFunctionReference.FullyCalculated == false)
                            {
                                return oFunctionReference.StringValue;
                            }

                        }

                        if ((MemberCellRef16 != Type.Missing))
                        {
                            LoadCVandWkLevelInfo(oFunctionReference, MemberCellRef16, ref wkCubeName);
                            if (oFunctionReference.FullyCalculated == false)
                            {
                                return oFunctionReference.StringValue;
                            }

                        }

                        if ((MemberCellRef17 != Type.Missing))
                        {
                            LoadCVandWkLevelInfo(oFunctionReference, MemberCellRef17, ref wkCubeName);
                            if (oFunctionReference.FullyCalculated == false)
                            {
                                return oFunctionReference.StringValue;
                            }

                        }

                        if ((MemberCellRef18 != Type.Missing))
                        {
                            LoadCVandWkLevelInfo(oFunctionReference, MemberCellRef18, ref wkCubeName);
                            if (oFunctionReference.FullyCalculated == false)
                            {
                                return oFunctionReference.StringValue;
                            }

                        }

                        if ((MemberCellRef19 != Type.Missing))
                        {
                            LoadCVandWkLevelInfo(oFunctionReference, MemberCellRef19, ref wkCubeName);
                            if (oFunctionReference.FullyCalculated == false)
                            {
                                return oFunctionReference.StringValue;
                            }

                        }

                        // As in DFXValue, the last argument has no early return; the
                        // FullyCalculated test below covers it.
                        if ((MemberCellRef20 != Type.Missing))
                        {
                            LoadCVandWkLevelInfo(oFunctionReference, MemberCellRef20, ref wkCubeName);
                        }

                        // Only a fully calculated reference is recorded, under its lowercased key;
                        // a key already present in this location is not replaced.
                        if (oFunctionReference.FullyCalculated)
                        {
                            OrderedDictionary dict1 = dFGlobals.dFXSends[strFR];
                            wkCubeName = wkCubeName.ToLower();
                            if ((dict1.Contains(wkCubeName) == false))
                            {
                                dict1.Add(wkCubeName, oFunctionReference);
                            }

                        }

                    }
                    catch (Exception ex)
                    {
                        // Any exception during recording returns "#NAME?" instead of the value.
                        oFunctionReference.StringValue = "#NAME?";
                        return oFunctionReference.StringValue;
                    }

                }

            }
            else
            {
                // Outside the recording passes only the value is converted, so the formula still
                // shows what it would send.
                strValue = this.ParseFormulaValue(Value);
            }

            // Numeric text becomes a decimal using the current culture; otherwise the text itself
            // is returned.
            decimal result;
            bool argTryParse = decimal.TryParse(strValue, out result);
            if ((argTryParse == true))
            {
                return result;
            }
            else
            {
                return strValue;
            }

        }

        /// <summary>
        /// Reads one formula argument, adds its first value to the key, and puts every non-empty
        /// value as a member on the reference's slicer. Members are resolved once and cached in
        /// dFGlobals.dFXMembers. A value that does not resolve sets StringValue to "#NAME?" and
        /// stops processing the remaining values.
        /// </summary>
        private void LoadCVandWkLevelInfo(clsFunctionReference oFunctionReference, object oTupleMbrSel, ref string wkCubeName)
        {
            string[] FRlist;
            string strMbrName;
            // For an empty cell this returns one empty string and may clear FullyCalculated, so
            // the loop below adds nothing.
            FRlist = this.ParseFormulaReference(oTupleMbrSel, oFunctionReference);
            // Only the first value goes into the key, even for a multi-cell range; for example, a
            // range holding "Jan" and "Revenue" adds ",Jan" while both values still become slicer
            // members.
            wkCubeName = (wkCubeName + ("," + FRlist[0]));
            int i = 0;
            for (i = 0; i < FRlist.Length; i++)
            {
                // Values are lowercased, so "JAN" and "jan" share one cache entry and one member.
                strMbrName = FRlist[i].ToLower();
                if ((string.IsNullOrEmpty(strMbrName) == false))
                {
                    // The cache is global and its key does not include the model, so a member
                    // resolved for one reference is reused by every later reference with the same
                    // text.
                    if ((dFGlobals.dFXMembers.ContainsKey(strMbrName) == false))
                    {
                        // The lookup passes the reference's model, so a time member whose
                        // hierarchy is not on that model comes back null.
                        dFMember thisMember = ConvertMembertoTuple(strMbrName, "", oFunctionReference.Model);
                        if ((thisMember != null))
                        {
                            dFGlobals.dFXMembers.Add(strMbrName, thisMember);
                        }
                        else
                        {
                            // StringValue is set to "#NAME?" and the method returns; the caller
                            // checks FullyCalculated or returns StringValue itself.
                            oFunctionReference.StringValue = "#NAME?";
                            return;
                        }

                    }

                    // The return value of SetSlicer is not used; the call matters only for its
                    // effect on the reference.
                    dynamic argo = oFunctionReference.CV.SetSlicer(dFGlobals.dFXMembers[strMbrName]);
                }

            }

        }

        /// <summary>
        /// Maps the dimension argument to its label through dFDimensionInfo. It then returns the
        /// first slicer member for that dimension in tuple syntax, taken from BookPublishingCV when
        /// that is set and otherwise from the application's dFCV. "#DFREFRESH" means not connected;
        /// any lookup failure gives "#NAME?".
        /// </summary>
        public string DFXCurrentMember(object sDimension)
        {
            string rv;
            try
            {
                // The connection check runs before any parsing, so every DFX lookup function shows
                // "#DFREFRESH" until a logon succeeds.
                if ((dFGlobals.dFConnection.isConnected == false))
                {
                    return "#DFREFRESH";
                }

                string wkDim = ParseFormulaValue(sDimension);
                // An unknown dimension makes the dictionary indexer throw, which the catch turns
                // into "#NAME?".
                wkDim = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo[wkDim].Label;
                // The publishing view takes priority whenever it is set, so formulas follow the
                // book being published rather than the user's current view.
                if ((dFGlobals.BookPublishingCV != null))
                {
                    // Only the first slicer member for the dimension is returned, even when
                    // several are set.
                    rv = dFGlobals.BookPublishingCV.Slicer[wkDim][0].GetMemberTupleSyntax(false, true);
                }
                else
                {
                    rv = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFCV.Slicer[wkDim][0].GetMemberTupleSyntax(false, true);
                }

            }
            catch (Exception ex)
            {
                // Every failure, including a dimension with no slicer entry, returns the same
                // "#NAME?".
                return "#NAME?";
            }

            return rv;
        }

        /// <summary>
        /// Resolves the member with the property name, which makes LoadMemberPropertyInfo copy that
        /// column of the member's row into Parameters, and returns it. Any failure, a null member,
        /// or a MemberId of "0" (which ConvertMembertoTuple gives the {all} member) returns
        /// "#NAME?".
        /// </summary>
        public object DFXProperty(object sMemberUniqueId, object sProperty)
        {
            try
            {
                if ((dFGlobals.dFConnection.isConnected == false))
                {
                    return "#DFREFRESH";
                }

                // Both arguments may be cells, literals or {{@...}} variable references.
                string wMbrId = ParseFormulaValue(sMemberUniqueId);
                string wkPropName = ParseFormulaValue(sProperty);
                // Passing a property makes ConvertMembertoTuple return null instead of throwing,
                // for example when the column does not exist.
                var thisMbr = ConvertMembertoTuple(wMbrId, wkPropName);
                if ((thisMbr != null))
                {
                    // The {all} member has no table row, so it has no property value to return.
                    if ((thisMbr.MemberId != "0"))
                    {
                        return thisMbr.Parameters;
                    }

                }

            }
            catch (Exception ex)
            {
            }

            // This single fallback covers the null member, the {all} member and any exception
            // swallowed above.
            return "#NAME?";
        }

        /// <summary>
        /// Returns the tuple of the time member that is a given offset away at the named level. The
        /// offset is either an integer count or a non-numeric factor that EvaluateStartTimeOffset
        /// resolves. Only the label of the parsed member is replaced, so its dimension and
        /// hierarchy stay the same.
        /// </summary>
        public string DFXTimeOffset(object sMemberUniqueID, object nTimeOffset, object sLevelName)
        {
            // rv ends up as the label of the offset member; jv receives an output that is never
            // read.
            string rv = "";
            string jv = "";
            dFMember thisMember;
            try
            {
                if ((dFGlobals.dFConnection.isConnected == false))
                {
                    return "#DFREFRESH";
                }

                int iStart = 0;
                string wkMemberTupleStr = ParseFormulaValue(sMemberUniqueID);
                // ConvertMembertoTuple also fills LevelNumber, Hierarchy and Dimension, which the
                // calendar and level lookups below depend on.
                thisMember = ConvertMembertoTuple(wkMemberTupleStr);
                if ((thisMember == null))
                {
                    return "#NAME?";
                }

                string wkLevelName = ParseFormulaValue(sLevelName);
                string wkFactor = ParseFormulaValue(nTimeOffset);
                // The calendar is chosen by the member's hierarchy; a hierarchy without a calendar
                // throws and becomes "#NAME?".
                var tCalInfo = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].CalendarInfo.TimeCalendars[thisMember.Hierarchy];
                // FindTimeLevel is given the level name with a leading underscore. The index it
                // returns is accepted only if that level's name equals the requested one, ignoring
                // case; otherwise the result is "#NAME?".
                int telIdx = tCalInfo.TimeLevels.FindTimeLevel(("_" + wkLevelName));
                if ((wkLevelName.ToString().ToLower() != tCalInfo.TimeLevels[telIdx].LevelName.ToLower()))
                {
                    return "#NAME?";
                }

                // The member table for "Dimension.Hierarchy" of the time dimension comes with the
                // calendar information.
                var dt5 = dFGlobals.GetDimensionMembers(dFGlobals.dFCurrentApplication, (thisMember.Dimension + ("." + thisMember.Hierarchy)), thisMember.DimensionType, tCalInfo);
                // These rows, every member at the target level with a DateValue after the filter's
                // cutoff, form the sequence that offsets count along.
                string argsFilter = ("[DateValue] > \'1900-01-01\' AND [LevelNumber] = " + (telIdx + ""));
                string argsSort = "[SortOrder] ASC";
                // Sorting by SortOrder puts the sequence in order, so an offset of n moves n
                // positions along it.
                DataRow[] argrows = dt5.Select(argsFilter, argsSort);
                // Find searches the table's primary key with the member's label to get its row,
                // which holds the date and the level columns.
                var foundRow = dt5.Rows.Find(thisMember.Label);
                // The member's own level name and its value in column "<Type>_<Level>" are kept;
                // for example, with Type "C" and level "Month", column "C_Month" is read, for the
                // year mapping below.
                string wkLevelToMatch = tCalInfo.TimeLevels[thisMember.LevelNumber].LevelName;
                string wkLevelToMatchValue = foundRow[(tCalInfo.Type + ("_" + wkLevelToMatch))].ToString();
                // The member's date is kept for the calendar arithmetic further down.
                System.DateTime strAsDate = System.DateTime.Parse(foundRow["DateValue"].ToString());
                // When the target level has a lower level number than the member, the anchor
                // becomes the first row at the target level dated on or after the member and
                // carrying the same "<Type>_Year" value, taken in table order.
                if ((telIdx < thisMember.LevelNumber))
                {
                    DataTable argsourceTable = dt5;
                    // The year value is written into the filter unquoted, so the year column must
                    // be numeric.
                    string argsFilter0 = ("[DateValue] >= \'" 
                                + (foundRow["DateValue"].ToString() + ("\' AND [" 
                                + (tCalInfo.Type + ("_Year] = " 
                                + (foundRow[(tCalInfo.Type + "_Year")].ToString() + (" AND [LevelNumber] = " + (telIdx + ""))))))));
                    DataRow[] argsourceRows = argsourceTable.Select(argsFilter0);
                    foundRow = argsourceRows[0];
                }

                int idxFrom;
                // A whole-number factor counts positions with GetTimeOffset; any other text goes
                // to EvaluateStartTimeOffset. Both return a label and the start position iStart.
                if ((int.TryParse(wkFactor, out idxFrom) == false))
                {
                    rv = dFCommonFunctions.EvaluateStartTimeOffset(wkFactor, thisMember, argrows, foundRow["DateValue"].ToString(), tCalInfo, telIdx, out iStart, out jv);
                }
                else
                {
                    rv = dFCommonFunctions.GetTimeOffset(argrows, foundRow["DateValue"].ToString(), idxFrom, telIdx, out iStart, out jv);
                }

                // bYearMatched records whether the year mapping below replaced rv, which decides
                // whether the calendar arithmetic still runs.
                bool bYearMatched = false;
                // The mapping applies only when the offset is taken at year level from a deeper
                // member whose own level is not named day.
                if ((telIdx < thisMember.LevelNumber))
                {
                    if ((wkLevelName.ToLower() == "year"))
                    {
                        if ((wkLevelToMatch.ToLower() != "day"))
                        {
                            bYearMatched = true;
                            // foundRow now points at the offset year's row, whose year value
                            // defines the target year.
                            foundRow = dt5.Rows.Find(rv);
                            string wkPeriod = foundRow[(tCalInfo.Type + "_Year")].ToString();
                            // For a month member whose month column holds 3, this finds the row in
                            // the offset year that has month 3 at the member's level, so the
                            // offset keeps the member's place within the year.
                            argsFilter = (("[" 
                                        + (tCalInfo.Type + ("_Year] = " 
                                        + (wkPeriod + (" AND [" 
                                        + (tCalInfo.Type + ("_" 
                                        + (wkLevelToMatch + ("] = " 
                                        + (wkLevelToMatchValue 
                                        + (" AND [LevelNumber] = " + thisMember.LevelNumber))))))))))));
                            // Rows are taken in SortOrder; when none match, rv stays the year
                            // label from the offset.
                            argrows = dt5.Select(argsFilter, "[SortOrder] ASC");
                            if ((argrows.Length != 0))
                            {
                                rv = argrows[0]["Label"].ToString();
                            }

                        }

                    }

                }

                // If there is no year mapping, the offset is applied to the member's date as
                // calendar arithmetic: quarter times 3 months, week times 7 days. The result is
                // then looked up at the member's own level. This path uses idxFrom, so it runs
                // only when the factor parsed as an integer.
                if ((bYearMatched == false) && (telIdx < thisMember.LevelNumber) && int.TryParse(wkFactor, out idxFrom))
                {
                    int tcount = tCalInfo.TimeLevels.Count;
                    if ((tCalInfo.TimeLevels[tcount].LevelName == "Day"))
                    {
                        string wkDate = "";
                        if ((wkLevelName.ToLower() == "year"))
                        {
                            // Offsets here use the member's own date; for example, a factor of 2
                            // at quarter level moves the date 6 months forward.
                            wkDate = strAsDate.AddYears(idxFrom).ToString("yyyy-MM-dd");
                        }
                        else if ((wkLevelName.ToLower() == "quarter"))
                        {
                            wkDate = strAsDate.AddMonths((idxFrom * 3)).ToString("yyyy-MM-dd");
                        }
                        else if ((wkLevelName.ToLower() == "month"))
                        {
                            wkDate = strAsDate.AddMonths(idxFrom).ToString("yyyy-MM-dd");
                        }
                        else if ((wkLevelName.ToLower() == "week"))
                        {
                            // For any level name other than year, quarter, month or week, wkDate
                            // stays empty.
                            wkDate = strAsDate.AddDays((idxFrom * 7)).ToString("yyyy-MM-dd");
                        }

                        // The new date is written as yyyy-MM-dd and looked up at the member's own
                        // level number.
                        string argsFilter1 = ("[DateValue] = \'" 
                                    + (wkDate + ("\' AND [LevelNumber] = " + (thisMember.LevelNumber + ""))));
                        DataRow[] argrows1 = dt5.Select(argsFilter1);
                        if ((argrows1.Length != 0))
                        {
                            // When no row has that exact date, rv keeps the label found by the
                            // offset above.
                            rv = argrows1[0]["Label"].ToString();
                        }

                    }

                }

                thisMember.Label = rv;
            }
            catch (Exception ex)
            {
                return "#NAME?";
            }

            // The member's tuple syntax now carries the new label.
            return thisMember.GetMemberTupleSyntax(false, true);
        }

        /// <summary>
        /// Returns "[Hierarchy]" followed by the labels of every target-level member from the
        /// offset start to the offset end, inclusive. Both ends must resolve, share a hierarchy,
        /// and the end position must not come before the start; any failure returns "#NAME?". For
        /// example, start position 2 and end position 4 list three labels.
        /// </summary>
        public string DFXTimeOffsetRange(object sMemberTimeStart, object nStartOffset, object sMemberTimeEnd, object nEndOffset, object sLevelName)
        {
            try
            {
                if ((dFGlobals.dFConnection.isConnected == false))
                {
                    return "#DFREFRESH";
                }

                int iStart = 0;
                int iEnd = 0;
                string jv = "";
                string wkMemberStart = ParseFormulaValue(sMemberTimeStart);
                string wkMemberEnd = ParseFormulaValue(sMemberTimeEnd);
                string wkLevelName = ParseFormulaValue(sLevelName);
                // Each end is resolved separately, so either one can be a cell, a literal or a
                // variable.
                dFMember hierStart = ConvertMembertoTuple(wkMemberStart);
                if ((hierStart == null))
                {
                    return "#NAME?";
                }

                dFMember hierEnd = ConvertMembertoTuple(wkMemberEnd);
                if ((hierEnd == null))
                {
                    return "#NAME?";
                }

                // Both ends must use the same hierarchy, because their positions are counted in
                // one shared sequence.
                bool argComparison = hierStart.Hierarchy == hierEnd.Hierarchy;
                if ((argComparison == false))
                {
                    return "#NAME?";
                }

                string wkFactorStart = ParseFormulaValue(nStartOffset);
                string wkFactorEnd = ParseFormulaValue(nEndOffset);
                // The calendar and the level check use the start member's hierarchy, which the
                // test above makes equal to the end's.
                var tCalInfo = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].CalendarInfo.TimeCalendars[hierStart.Hierarchy];
                int telIdx = tCalInfo.TimeLevels.FindTimeLevel(("_" + wkLevelName));
                bool argComparison1 = wkLevelName.ToString().ToLower() == tCalInfo.TimeLevels[telIdx].LevelName.ToLower();
                if ((argComparison1 == false))
                {
                    return "#NAME?";
                }

                var dt5 = dFGlobals.GetDimensionMembers(dFGlobals.dFCurrentApplication, (hierStart.Dimension + ("." + hierStart.Hierarchy)), hierStart.DimensionType, tCalInfo);
                DataRow foundRow;
                string argsFilter1 = ("[DateValue] > \'1900-01-01\' AND [LevelNumber] = " + (telIdx + ""));
                string argsSort = "[SortOrder] ASC";
                // One sorted list serves both ends, so iStart and iEnd are positions in the same
                // sequence and can be compared.
                DataRow[] matches = dt5.Select(argsFilter1, argsSort);
                // The start anchor is found the same way as in DFXTimeOffset, including moving up
                // to the target level within the same year.
                foundRow = dt5.Rows.Find(hierStart.Label);
                if ((telIdx < hierStart.LevelNumber))
                {
                    DataTable argsourceTable2 = dt5;
                    string argsFilter2 = ("[DateValue] >= \'" 
                                + (foundRow["DateValue"].ToString() + ("\' AND [" 
                                + (tCalInfo.Type + ("_Year] = " 
                                + (foundRow[(tCalInfo.Type + "_Year")].ToString() + (" AND [LevelNumber] = " + (telIdx + ""))))))));
                    DataRow[] argsourceRows2 = argsourceTable2.Select(argsFilter2);
                    foundRow = argsourceRows2[0];
                }

                int idxFrom;
                if ((int.TryParse(wkFactorStart, out idxFrom) == false))
                {
                    wkMemberStart = dFCommonFunctions.EvaluateStartTimeOffset(wkFactorStart, hierStart, matches, foundRow["DateValue"].ToString(), tCalInfo, telIdx, out iStart, out jv);
                }
                else
                {
                    wkMemberStart = dFCommonFunctions.GetTimeOffset(matches, foundRow["DateValue"].ToString(), idxFrom, telIdx, out iStart, out jv);
                }

                // The end anchor is found independently from the end member's own row and level.
                foundRow = dt5.Rows.Find(hierEnd.Label);
                if ((telIdx < hierEnd.LevelNumber))
                {
                    DataTable argsourceTable = dt5;
                    string argsFilter = ("[DateValue] >= \'" 
                                + (foundRow["DateValue"].ToString() + ("\' AND [" 
                                + (tCalInfo.Type + ("_Year] = " 
                                + (foundRow[(tCalInfo.Type + "_Year")].ToString() + (" AND [LevelNumber] = " + (telIdx + ""))))))));
                    DataRow[] argsourceRows = argsourceTable.Select(argsFilter);
                    foundRow = argsourceRows[0];
                }

                int idxTo;
                if ((int.TryParse(wkFactorEnd, out idxTo) == false))
                {
                    wkMemberEnd = dFCommonFunctions.EvaluateStartTimeOffset(wkFactorEnd, hierEnd, matches, foundRow["DateValue"].ToString(), tCalInfo, telIdx, out iEnd, out jv);
                }
                else
                {
                    wkMemberEnd = dFCommonFunctions.GetTimeOffset(matches, foundRow["DateValue"].ToString(), idxTo, telIdx, out iEnd, out jv);
                }

                // A reversed range, where the end falls before the start, gives "#NAME?" rather
                // than an empty list.
                if ((iEnd < iStart))
                {
                    return "#NAME?";
                }

                // The prefix holds only the hierarchy in brackets, not the dimension, unlike
                // DFXList.
                string strLRs = ("[" + (hierStart.Hierarchy + "]"));
                // Labels are taken from the sorted sequence between the two positions, inclusive
                // of both.
                for (int i = iStart; (i <= iEnd); i++)
                {
                    strLRs = (strLRs + ("," + matches[i]["Label"].ToString()));
                }

                return strLRs;
            }

            catch (Exception ex)
            {
                return "#NAME?";
            }

        }

        /// <summary>
        /// Lists a member and the members below it, down to nExpandLevels levels, as
        /// "[Dimension].[Hierarchy]" followed by comma-separated labels. The include-parents option
        /// ("false", "base", "parentafter" or anything else) and the exclude flag decide which
        /// levels and rows are kept. Time dimensions and other dimensions build different filters.
        /// Any failure returns "#NAME?".
        /// </summary>
        public string DFXList(object sMemberUniqueID, object bExcludeCurrentMember, object sIncludeParentLevelMembers, object nExpandLevels)
        {
            try
            {
                if ((dFGlobals.dFConnection.isConnected == false))
                {
                    return "#DFREFRESH";
                }

                string wkMemberList = "";
                string wkMemberSet = "";
                string strWhereLevel = "";
                string wkMemberId = ParseFormulaValue(sMemberUniqueID);
                // Convert.ToBoolean accepts "True" or "False" in any letter case; other text
                // throws and ends in "#NAME?".
                bool bExcludeMember = System.Convert.ToBoolean(ParseFormulaValue(bExcludeCurrentMember));
                // The option is lowercased, so "Base" and "base" behave the same.
                string wkIncludeParents = ParseFormulaValue(sIncludeParentLevelMembers).ToLower();
                int iExpandLevels = System.Convert.ToInt32(ParseFormulaValue(nExpandLevels));
                dFMember rowMember = new dFMember();
                // The member text is split into dimension, hierarchy and label before its level
                // and type are looked up.
                rowMember.SetLabelAndHierarchy(wkMemberId);
                // This fills rowMember's Dimension, DimensionType, LevelNumber and MemberId, which
                // every filter below uses.
                dFGlobals.GetMemberHierarchyAttributes(dFGlobals.dFCurrentApplication, rowMember);
                // The hierarchy's level columns are stored as one comma-separated string, where
                // level n is at index n - 1; for example, "Region,Country,City" has three levels.
                string[] hierLevels = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo[rowMember.Dimension].HierarchyColumns[rowMember.Hierarchy].Split(',');
                // The expansion is clamped so it never goes past the last level column; with three
                // levels, a level 1 member asked to expand 5 levels expands 2.
                if ((rowMember.LevelNumber + iExpandLevels > hierLevels.Length))
                {
                    iExpandLevels = (hierLevels.Length - rowMember.LevelNumber);
                }

                string wkOrderBy;
                string orderByCol;
                bool argComparison = rowMember.DimensionType == "Time";
                // orderByCol names the column whose distinct values become the result: Label for
                // time or flat dimensions, otherwise the level column at LevelNumber + expand - 1
                // (for a level 1 member expanding 2 levels in the example above, "City").
                if ((argComparison || string.IsNullOrEmpty(rowMember.Hierarchy)))
                {
                    wkOrderBy = "SortOrder";
                    orderByCol = "Label";
                }
                else
                {
                    wkOrderBy = "SortOrder";
                    orderByCol = hierLevels[((rowMember.LevelNumber + iExpandLevels) - 1)];
                }

                bool argComparison1 = wkIncludeParents == "parentafter";
                if (argComparison1)
                {
                    // "parentafter" sorts by SortOrderAfter instead of SortOrder; the rows
                    // selected stay the same.
                    wkOrderBy = (wkOrderBy + "After");
                }

                DataTable dtHier;
                bool argComparison2 = string.IsNullOrEmpty(rowMember.Hierarchy);
                if ((argComparison2 == false))
                {
                    // The hierarchy-specific member table is used whenever the member names a
                    // hierarchy.
                    dtHier = dFGlobals.GetApplicationData("DIMENSIONMEMBERS", (rowMember.Dimension + ("." + rowMember.Hierarchy)));
                    bool argComparison3 = rowMember.DimensionType == "Time";
                    if (argComparison3)
                    {
                        bool argComparison4 = rowMember.Label == "{ALL}";
                        if ((argComparison4 == false))
                        {
                            // A time MemberId is split on underscores into one value per level,
                            // and each value restricts the matching level column; for example,
                            // "A_B" adds [col0] = A AND [col1] = B. The values are written
                            // unquoted.
                            string[] wkTQuals = rowMember.MemberId.Split(new Char[] {'_'});
                            for (int i = 0; (i 
                                        <= (wkTQuals.Length - 1)); i++)
                            {
                                wkMemberSet = (wkMemberSet + ((" AND [" 
                                            + (hierLevels[i] + ("] = " 
                                            + (wkTQuals[i] + " "))))));
                            }

                        }

                        // "false" and "base" share the same time filter; any other option takes
                        // the branch below.
                        bool argComparison5 = wkIncludeParents == "false";
                        if ((argComparison5 == false))
                        {
                            bool argComparison6 = wkIncludeParents == "base";
                            if ((argComparison6 == false))
                            {
                                // The default option keeps every level from the member's down to
                                // the expanded level within its branch; the exclude flag removes
                                // the member's own label.
                                strWhereLevel = ("[LevelNumber] >= " 
                                            + (rowMember.LevelNumber + (" AND [LevelNumber] <= " 
                                            + ((rowMember.LevelNumber + iExpandLevels) + ""))));
                                strWhereLevel = (strWhereLevel + wkMemberSet);
                                if (bExcludeMember)
                                {
                                    // Without the exclude flag, the member is included by virtue
                                    // of its own level number.
                                    strWhereLevel = (strWhereLevel + (" AND [Label] <> \'" 
                                                + (rowMember.Label + "\'")));
                                }

                            }
                            else
                            {
                                // With "base", only the expanded level is kept; the appended OR
                                // [Label] clause binds after the ANDs, so it adds the member's own
                                // row back unless excluded.
                                strWhereLevel = ("[LevelNumber] = " + ((rowMember.LevelNumber + iExpandLevels) + ""));
                                strWhereLevel = (strWhereLevel + wkMemberSet);
                                if (!bExcludeMember)
                                {
                                    strWhereLevel = (strWhereLevel + (" OR [Label] = \'" 
                                                + (rowMember.Label + "\'")));
                                }

                            }

                        }
                        else
                        {
                            // For time dimensions "false" builds the same filter as "base".
                            strWhereLevel = ("[LevelNumber] = " + ((rowMember.LevelNumber + iExpandLevels) + ""));
                            strWhereLevel = (strWhereLevel + wkMemberSet);
                            if (!bExcludeMember)
                            {
                                strWhereLevel = (strWhereLevel + (" OR [Label] = \'" 
                                            + (rowMember.Label + "\'")));
                            }

                        }

                    }
                    else
                    {
                        bool argComparison7 = wkIncludeParents == "false";
                        if ((argComparison7 == false))
                        {
                            bool argComparison8 = wkIncludeParents == "base";
                            if ((argComparison8 == false))
                            {
                                // Outside time dimensions, the default option keeps every row
                                // whose column for the member's level equals the member's label,
                                // which is its whole branch at every depth.
                                strWhereLevel = ("[" 
                                            + (hierLevels[(rowMember.LevelNumber - 1)] + ("] = \'" 
                                            + (rowMember.Label + "\'"))));
                                if (bExcludeMember)
                                {
                                    // The exclude flag drops rows whose expanded-level column
                                    // equals the member's level column, a comparison between two
                                    // columns of the same row.
                                    strWhereLevel = (strWhereLevel 
                                                + (" AND [" 
                                                + (hierLevels[((rowMember.LevelNumber + iExpandLevels) - 1)] + ("] <> [" 
                                                + (hierLevels[(rowMember.LevelNumber - 1)] + "]")))));
                                }

                            }
                            else
                            {
                                // "base" keeps branch rows where the expanded-level column differs
                                // from the column one level up, or equals it on a leaf row.
                                strWhereLevel = ("([" 
                                            + (hierLevels[(rowMember.LevelNumber - 1)] + ("] = \'" 
                                            + (rowMember.Label + "\'"))));
                                // That comparison needs a column one level up, so it is added only
                                // when LevelNumber + expand - 2 is above 0; a level 1 member
                                // expanding 1 level gets the branch test alone.
                                if ((((rowMember.LevelNumber + iExpandLevels) - 2) > 0))
                                {
                                    strWhereLevel = (strWhereLevel + (" AND ([" 
                                                + (hierLevels[((rowMember.LevelNumber + iExpandLevels) - 1)] + ("] <> [" 
                                                + (hierLevels[((rowMember.LevelNumber + iExpandLevels) - 2)] + ("] OR ([" 
                                                + (hierLevels[((rowMember.LevelNumber + iExpandLevels) - 1)] + ("] = [" 
                                                + (hierLevels[((rowMember.LevelNumber + iExpandLevels) - 2)] + "] AND isLeafMember = 1))")))))))));
                                }

                                strWhereLevel = (strWhereLevel + ")");
                                // The closing parenthesis groups the branch test, so the OR
                                // [Label] clause adds the member's row on its own.
                                if (!bExcludeMember)
                                {
                                    strWhereLevel = (strWhereLevel + (" OR [Label] = \'" 
                                                + (rowMember.Label + "\'")));
                                }

                            }

                        }
                        else
                        {
                            // For non-time dimensions "false" builds the same filter as "base".
                            strWhereLevel = ("([" 
                                        + (hierLevels[(rowMember.LevelNumber - 1)] + ("] = \'" 
                                        + (rowMember.Label + "\'"))));
                            if ((((rowMember.LevelNumber + iExpandLevels) - 2) > 0))
                            {
                                strWhereLevel = (strWhereLevel + (" AND ([" 
                                            + (hierLevels[((rowMember.LevelNumber + iExpandLevels) - 1)] + ("] <> [" 
                                            + (hierLevels[((rowMember.LevelNumber + iExpandLevels) - 2)] + ("] OR ([" 
                                            + (hierLevels[((rowMember.LevelNumber + iExpandLevels) - 1)] + ("] = [" 
                                            + (hierLevels[((rowMember.LevelNumber + iExpandLevels) - 2)] + "] AND isLeafMember = 1))")))))))));
                            }

                            strWhereLevel = (strWhereLevel + ")");
                            if (!bExcludeMember)
                            {
                                strWhereLevel = (strWhereLevel + (" OR [Label] = \'" 
                                            + (rowMember.Label + "\'")));
                            }

                        }

                    }

                }
                else
                {
                    // Without a hierarchy the plain dimension table is used and strWhereLevel
                    // stays empty, so Select returns every row.
                    dtHier = dFGlobals.GetApplicationData("DIMENSIONMEMBERS", rowMember.Dimension);
                }

                string[] filteredColumns = {
                    orderByCol};

                // When no row matches, CopyToDataTable throws and the function returns "#NAME?"
                // rather than an empty list.
                DataView filtered1Dv = new DataView(dtHier.Select(strWhereLevel).CopyToDataTable());
                // ToTable(true, ...) keeps only distinct values of orderByCol, giving the set of
                // labels to return.
                DataTable dt5 = filtered1Dv.ToTable(true, filteredColumns);
                DataTable dtResult = new DataTable();
                IEnumerable<DataRow> FilteredList;
                bool argComparison9 = rowMember.DimensionType == "Time";
                if (argComparison9)
                {
                    dtResult.Columns.Add("Label", System.Type.GetType("System.String"));
                    dtResult.Columns.Add("SortOrder", System.Type.GetType("System.Int64"));
                    dtResult.Columns.Add("SortOrderAfter", System.Type.GetType("System.Double"));
                    // The labels are indexed lowercased; two values that differ only by case make
                    // ToDictionary throw, which also ends in "#NAME?".
                    Dictionary<string, DataRow> labelIndex = dt5.AsEnumerable().ToDictionary((x) => x[orderByCol].ToString().ToLower());
                    // Rows of the full member table whose Label appears in that set are copied
                    // into dtResult. Time tables read SortOrder as long, others as int, matching
                    // each table's column type.
                    FilteredList = dtHier.AsEnumerable().Where((r) => labelIndex.ContainsKey(r["Label"].ToString().ToLower())).Select((c) => dtResult.LoadDataRow(new object[] {
                            c.Field<string>("Label"),
                            c.Field<long>("SortOrder"),
                            c.Field<double>("SortOrderAfter")}, false));
                }
                else
                {
                    dtResult.Columns.Add("Label", System.Type.GetType("System.String"));
                    dtResult.Columns.Add("SortOrder", System.Type.GetType("System.Int32"));
                    dtResult.Columns.Add("SortOrderAfter", System.Type.GetType("System.Double"));
                    Dictionary<string, DataRow> labelIndex = dt5.AsEnumerable().ToDictionary((x) => x[orderByCol].ToString().ToLower());
                    FilteredList = dtHier.AsEnumerable().Where((r) => labelIndex.ContainsKey(r["Label"].ToString().ToLower())).Select((c) => dtResult.LoadDataRow(new object[] {
                            c.Field<string>("Label"),
                            c.Field<int>("SortOrder"),
                            c.Field<double>("SortOrderAfter")}, false));
                }

                // The query above is lazy; Count() enumerates it, and that is what runs
                // LoadDataRow and fills dtResult. Without this line the result would be empty.
                int iLoaded = FilteredList.Count();
                DataView sortedDV = new DataView(dtResult);
                // The view sorts by SortOrder or SortOrderAfter, so the output order comes from
                // the stored sort columns, not from table order.
                sortedDV.Sort = (wkOrderBy + " ASC");
                // The prefix names both dimension and hierarchy, and then every selected label
                // follows after a comma.
                wkMemberList = (wkMemberList + ("[" + (rowMember.Dimension + ("].[" + (rowMember.Hierarchy + "]")))));
                foreach (DataRowView row in sortedDV)
                {
                    wkMemberList = (wkMemberList + ("," + row["Label"]));
                }

                return wkMemberList;
            }

            catch (Exception ex)
            {
                return "#NAME?";
            }

        }

        /// <summary>
        /// sObjectType is matched case-insensitively. "variable" returns a variable's Expression,
        /// "model" returns the selected cube, and "application" returns the current application
        /// name. "dimension" returns a comma list of dimensions, either for the application or for
        /// the model given in sLabel. "dimensionhierarchy" returns "Dimension.Hierarchy" pairs.
        /// Anything else, a missing variable label, or an error returns "#NAME?".
        /// </summary>
        public object DFXInfo(string sObjectType, [Optional] object sLabel)
        {
            string strRetVal = "#NAME?";
            try
            {
                if ((dFGlobals.dFConnection.isConnected == false))
                {
                    return "#DFREFRESH";
                }

                DataTable dt5;
                string wkLabel;
                string wkSObjectType = sObjectType.ToLower();
                bool argComparison8 = wkSObjectType == "variable";
                // The variable table is searched by its primary key with the label; an unknown
                // variable leaves the result at "#NAME?".
                if (argComparison8)
                {
                    // A variable request without a label returns "#NAME?" immediately.
                    if ((sLabel == Type.Missing))
                    {
                        return strRetVal;
                    }

                    wkLabel = ParseFormulaValue(sLabel);
                    dt5 = dFGlobals.GetApplicationData("VARIABLES", "");
                    var variableLookup = dt5.Rows.Find(wkLabel);
                    if ((variableLookup != null))
                    {
                        strRetVal = variableLookup["Expression"].ToString();
                    }

                }
                else
                {
                    // "model" and "application" ignore sLabel entirely.
                    bool argComparison = wkSObjectType == "model";
                    if (argComparison)
                    {
                        strRetVal = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].SelectedCube;
                    }
                    else
                    {
                        bool argComparison5 = wkSObjectType == "application";
                        if (argComparison5)
                        {
                            strRetVal = dFGlobals.dFCurrentApplication;
                        }
                        else
                        {
                            bool argComparison3 = wkSObjectType == "dimension";
                            bool argComparison4 = wkSObjectType == "dimensionhierarchy";
                            // Both dimension requests share how the list of dimensions is
                            // obtained; they differ only in output format.
                            if ((argComparison3 || argComparison4))
                            {
                                DataView filteredModelsList;
                                if ((sLabel == Type.Missing))
                                {
                                    // Without a label, every application dimension is listed once,
                                    // because ToTable(true, "Dimension") removes duplicates.
                                    filteredModelsList = dFGlobals.GetApplicationData("DIMENSIONS", "").DefaultView;
                                    filteredModelsList = filteredModelsList.ToTable(true, "Dimension").DefaultView;
                                }
                                else
                                {
                                    strRetVal = "";
                                    string strModelMatch = ParseFormulaValue(sLabel);
                                    // A model name that is a key in dFModelInfo is replaced by its
                                    // label; any other text is passed on as typed.
                                    if ((dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModelInfo.ContainsKey(strModelMatch) == true))
                                    {
                                        strModelMatch = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModelInfo[strModelMatch].Label;
                                    }

                                    // The dimension list comes from that model's dimension table.
                                    filteredModelsList = dFGlobals.GetApplicationData("MODELDIMENSIONS", strModelMatch).DefaultView;
                                }

                                strRetVal = "";
                                // The original argument is lowercased again here, which gives the
                                // same result as wkSObjectType.
                                if ((sObjectType.ToLower() == "dimension"))
                                {
                                    int i = 0;
                                    for (i = 0; (i 
                                                <= (filteredModelsList.Count - 1)); i++)
                                    {
                                        if ((i != 0))
                                        {
                                            strRetVal = (strRetVal + ",");
                                        }

                                        strRetVal = (strRetVal + filteredModelsList[i]["Dimension"].ToString());
                                    }

                                }
                                else
                                {
                                    int i = 0;
                                    for (i = 0; (i 
                                                <= (filteredModelsList.Count - 1)); i++)
                                    {
                                        // Each dimension's hierarchies come from a separate
                                        // request, one per dimension in the list.
                                        dt5 = dFGlobals.GetApplicationData("DIMHIERARCHYLIST", filteredModelsList[i]["Dimension"].ToString());
                                        if ((dt5.Rows.Count > 0))
                                        {
                                            int j = 0;
                                            for (j = 0; (j 
                                                        <= (dt5.Rows.Count - 1)); j++)
                                            {
                                                if ((strRetVal != ""))
                                                {
                                                    strRetVal = (strRetVal + ",");
                                                }

                                                strRetVal = (strRetVal 
                                                            + (filteredModelsList[i]["Dimension"] + ("." 
                                                            + (dt5.Rows[j]["Label"] + ""))));
                                            }

                                        }
                                        else
                                        {
                                            if ((strRetVal != ""))
                                            {
                                                strRetVal = (strRetVal + ",");
                                            }

                                            // A dimension with no hierarchies still appears, as
                                            // its name followed by a bare dot, for example
                                            // "Product.".
                                            strRetVal = (strRetVal + (filteredModelsList[i]["Dimension"] + "."));
                                        }

                                    }

                                }

                            }
                            else
                            {
                                // Unrecognised object types return "#NAME?" without touching the
                                // server.
                                return strRetVal;
                            }

                        }

                    }

                }

            }
            catch (Exception ex)
            {
                return strRetVal;
            }

            return strRetVal;
        }

        /// <summary>
        /// Turns member text into a filled dFMember, or returns null when the member cannot be
        /// found. The text is split by ParseMember and looked up in the member table of its
        /// dimension. When no dimension is given, every dimension's tables are searched, and
        /// finally "lag(n)" or "trailing(n)" text is accepted. Exceptions are rethrown unless a
        /// property was asked for, in which case null is returned.
        /// </summary>
        private dFMember ConvertMembertoTuple(string strLabelorMemberId, string MemberProperty = "", string aCube = "")
        {
            dFMember thisMember;
            try
            {
                // A null from ParseMember means a time hierarchy that is not on aCube, and it is
                // passed straight up as not found.
                thisMember = ParseMember(strLabelorMemberId, aCube);
                if ((thisMember == null))
                {
                    return null;
                }

                // Only the exact lowercase "{all}" label is treated as the all member; it gets the
                // label "{ALL}" and MemberId "0" with no table lookup.
                bool argComparison = thisMember.Label == "{all}";
                if ((argComparison == true))
                {
                    thisMember.Label = "{ALL}";
                    thisMember.MemberId = "0";
                }
                else
                {
                    // A known dimension is looked up in its own table; text with no dimension
                    // falls through to the search over all dimensions.
                    bool argComparison1 = string.IsNullOrEmpty(thisMember.Dimension);
                    if ((argComparison1 == false))
                    {
                        DataTable dtList;
                        bool argComparison2 = (string.IsNullOrEmpty(thisMember.Hierarchy) == false);
                        if (argComparison2)
                        {
                            dtList = dFGlobals.GetApplicationData("DIMENSIONMEMBERS", (thisMember.Dimension + ("." + thisMember.Hierarchy)));
                        }
                        else
                        {
                            dtList = dFGlobals.GetApplicationData("DIMENSIONMEMBERS", thisMember.Dimension);
                        }

                        DataRow foundRow;
                        bool argComparison3 = string.IsNullOrEmpty(MemberProperty);
                        if (argComparison3)
                        {
                            // Only plain lookups on a TimeDataView dimension reinterpret the
                            // label; with a property requested, the label is searched as given.
                            bool argComparison4 = thisMember.DimensionType == "TimeDataView";
                            if (argComparison4)
                            {
                                string wkMbr = thisMember.Label.ToUpper();
                                bool argComparison5 = wkMbr == "TRAILING";
                                if (argComparison5)
                                {
                                    // A bare "TRAILING" or "LAG" with no count is rejected.
                                    return null;
                                }
                                else
                                {
                                    bool argComparison6 = wkMbr == "LAG";
                                    if (argComparison6)
                                    {
                                        return null;
                                    }
                                    else
                                    {
                                        // The label is uppercased into wkMbr first, so "Lag(3)" is
                                        // recognised as well.
                                        bool argComparison7 = wkMbr.StartsWith("TRAILING(");
                                        bool argComparison8 = wkMbr.StartsWith("LAG(");
                                        if ((argComparison7 || argComparison8))
                                        {
                                            bool argComparison9 = wkMbr.EndsWith(")");
                                            if (argComparison9)
                                            {
                                                int idx1 = wkMbr.IndexOf("(");
                                                // Parameters takes the text after "(" with every ")"
                                                // removed; for example, "LAG(12)" gives "12".
                                                thisMember.Parameters = wkMbr.Substring((idx1 + 1)).Replace(")", "");
                                                int iLastDays;
                                                bool argTryParse = int.TryParse(thisMember.Parameters, out iLastDays);
                                                bool argComparison10 = (argTryParse && (iLastDays > 0));
                                                if (argComparison10)
                                                {
                                                    // Only a positive whole count shortens the label to
                                                    // "LAG" or "TRAILING". Otherwise the original label
                                                    // is searched unchanged, while Parameters keeps the
                                                    // text from the parentheses.
                                                    thisMember.Label = wkMbr.Substring(0, idx1);
                                                }

                                            }

                                        }

                                    }

                                }

                            }

                        }

                        // Find searches the table's primary key with the label, so "LAG" and
                        // "TRAILING" must exist as rows in that table.
                        foundRow = dtList.Rows.Find(thisMember.Label);
                        if (foundRow == null)
                        {
                            return null;
                        }

                        // The found row supplies the member's id, level and leaf flag, plus either
                        // the requested property or its sign or date.
                        LoadMemberPropertyInfo(foundRow, thisMember, MemberProperty);
                    }
                    else
                    {
                        Boolean bFound;
                        // With no dimension in the text, the label is searched in every hierarchy
                        // of every dimension, and the first hit wins.
                        bFound = this.ConvertFlattenedMembertoTuple(thisMember, MemberProperty);
                        if (bFound == false)
                        {
                            // This fallback accepts only lowercase "lag(" or "trailing(" that ends
                            // in ")".
                            bool argComparison11 = (thisMember.Label.StartsWith("lag(") || thisMember.Label.StartsWith("trailing(")) && thisMember.Label.EndsWith(")");
                            if ((argComparison11 == false))
                            {
                                return null;
                            }

                            int idx2 = thisMember.Label.IndexOf("(");
                            thisMember.Parameters = thisMember.Label.Substring((idx2 + 1)).Replace(")", "");
                            int iPeriods;
                            if (int.TryParse(thisMember.Parameters, out iPeriods) && (iPeriods > 0))
                            {
                                // For example, "trailing(6)" becomes the label "TRAILING" with
                                // Parameters "6"; a missing, zero or negative count returns null.
                                thisMember.Label = thisMember.Label.Substring(0, idx2).ToUpper();
                            }
                            else
                            {
                                return null;
                            }

                            // The member is placed on dFCV's dFTDVDimension with no hierarchy and
                            // marked as a leaf, so it can go onto a slicer like any other member.
                            thisMember.Dimension = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFCV.dFTDVDimension;
                            thisMember.Hierarchy = "";
                            thisMember.DimensionType = "TimeDataView";
                            thisMember.isLeafMember = 1;
                        }

                    }

                }

            }

            catch (Exception ex)
            {
                // With a property requested, any failure, such as an unknown column, quietly
                // returns null; plain lookups rethrow, and their DFX callers catch the exception.
                if ((string.IsNullOrEmpty(MemberProperty) == false))
                {
                    return null;
                }

                throw;
            }

            return thisMember;
        }

        private string[] ParseFormulaReference(object oTupleMbrSel, clsFunctionReference oFunctionReference)
        {
            string[] FRlist;
            // COM wrappers report the type name "__ComObject", and any such object is assumed to
            // be an Excel range.
            if ((oTupleMbrSel.GetType().Name == "__ComObject"))
            {
                Excel.Range oRange = (Excel.Range)(oTupleMbrSel);
                // An empty cell with a formula has not been calculated yet, so FullyCalculated is
                // set to false; an empty cell without a formula stays valid.
                if ((oRange.Value == null))
                {
                    oFunctionReference.FullyCalculated = !oRange.HasFormula;
                    FRlist = new string[] { "" };
                    return FRlist;
                }

                if ((oRange.Cells.Count > 1))
                {
                    // A multi-cell range yields every cell's value, so one argument can carry
                    // several members.
                    FRlist = dFCommonFunctions.ConvertToStringArray(oRange.Cells.Value);
                }
                else
                {
                    // A single cell gives its value trimmed of surrounding spaces.
                    FRlist = new string[] { oRange.Value.ToString().Trim() };
                }

            }
            else
            {
                FRlist = new string[] { oTupleMbrSel.ToString() };
            }

            // Only the first entry is checked for a variable reference.
            if (FRlist[0].StartsWith("{{@"))
            {
                if (FRlist[0].EndsWith("}}"))
                {
                    // For example, "{{@Period}}" is resolved with
                    // GetRangeorVariable("@variable:Period").
                    FRlist[0] = dFGlobals.GetRangeorVariable(FRlist[0].Replace("{{@", "@variable:").Replace("}}", ""));
                }
            }

            return FRlist;
        }

        /// <summary>
        /// Reads a single value and also reports where it comes from. For a range, strFR becomes
        /// the sheet name, an apostrophe and the A1 address, and blnRecalc becomes whether the cell
        /// holds a formula. For any other value, blnRecalc is false and strFR is left unchanged.
        /// </summary>
        private string ParseFormulaValue(object oValue, ref string strFR, ref bool blnRecalc)
        {
            string strValue;
            if ((oValue.GetType().Name == "__ComObject"))
            {
                Excel.Range oRange = (Excel.Range)(oValue);
                dynamic oContents;
                // Value is read as text when present; an empty cell falls back to its displayed
                // Text.
                if ((oRange.Value != null))
                {
                    oContents = oRange.Value.ToString();
                }
                else
                {
                    // The displayed text is read dynamically, so Trim below runs on whatever Text
                    // returns.
                    oContents = oRange.Text;
                }

                strValue = oContents.Trim();
                // DFXSend skips recording whenever this is true.
                blnRecalc = oRange.HasFormula;
                // For example, cell C5 on Sheet1 gives "Sheet1'$C$5".
                strFR = (oRange.Worksheet.Name + ("\'" + oRange.get_Address(Type.Missing, Type.Missing, Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing)));
            }
            else
            {
                strValue = oValue.ToString();
                blnRecalc = false;
            }

            // {{@name}} references are resolved through GetRangeorVariable, as in
            // ParseFormulaReference.
            if (strValue.StartsWith("{{@"))
            {
                if (strValue.EndsWith("}}"))
                {
                    strValue = dFGlobals.GetRangeorVariable(strValue.Replace("{{@", "@variable:").Replace("}}", ""));
                }
            }

            return strValue;
        }

        private string ParseFormulaValue(object oValue)
        {
            string strValue;
            if ((oValue.GetType().Name == "__ComObject"))
            {
                Excel.Range oRange = (Excel.Range)(oValue);
                if ((oRange.Value == null))
                {
                    // This early return bypasses the {{@...}} resolution below.
                    return ((string)oRange.Text).Trim();
                }

                if ((oRange.Cells.Count > 1))
                {
                    // Value2 gives the raw cell value, so a date in the top-left cell arrives as
                    // its serial number rather than as date text.
                    strValue = ("" + oRange.Cells[1, 1].Value2).Trim();
                }
                else
                {
                    strValue = oRange.Value.ToString().Trim();
                }

            }
            else
            {
                strValue = oValue.ToString();
            }

            if (strValue.StartsWith("{{@"))
            {
                if (strValue.EndsWith("}}"))
                {
                    strValue = dFGlobals.GetRangeorVariable(strValue.Replace("{{@", "@variable:").Replace("}}", ""));
                }
            }

            return strValue;
        }

        /// <summary>
        /// Splits the member text with SetLabelAndHierarchy and maps its dimension and hierarchy to
        /// their stored labels. An unknown dimension or hierarchy blanks both and puts the whole
        /// original text in Label, so ConvertMembertoTuple searches all dimensions instead. A time
        /// member whose hierarchy is not on aCube returns null.
        /// </summary>
        private dFMember ParseMember(string strLabelorMemberId, string aCube)
        {
            dFMember thisMember = new dFMember();
            dFApplication oApp = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication];
            // SetLabelAndHierarchy fills Dimension, Hierarchy and Label from the text; a bare
            // label leaves Dimension empty and skips every check below.
            thisMember.SetLabelAndHierarchy(strLabelorMemberId);
            if ((string.IsNullOrEmpty(thisMember.Dimension) == false))
            {
                // An unrecognised dimension part is not an error here; the whole text becomes a
                // label to search for.
                if ((oApp.dFDimensionInfo.ContainsKey(thisMember.Dimension) == false))
                {
                    thisMember.Dimension = "";
                    thisMember.Hierarchy = "";
                    thisMember.Label = strLabelorMemberId;
                    return thisMember;
                }

                // The dimension is replaced by its stored label, and the following lookups index
                // dFDimensionInfo with that label.
                thisMember.Dimension = oApp.dFDimensionInfo[thisMember.Dimension].Label;
                thisMember.DimensionType = oApp.dFDimensionInfo[thisMember.Dimension].Type;
                if ((oApp.dFDimensionInfo[thisMember.Dimension].HierarchyLabels.ContainsKey(thisMember.Hierarchy) == false))
                {
                    thisMember.Dimension = "";
                    thisMember.Hierarchy = "";
                    thisMember.Label = strLabelorMemberId;
                    return thisMember;
                }

                // The model check applies only to time dimensions, and only when a cube is given.
                if ((thisMember.DimensionType == "Time"))
                {
                    if ((string.IsNullOrEmpty(aCube) == false))
                    {
                        // The model's TimeHierarchies are checked with the hierarchy text as
                        // written, before it is mapped below; an unknown aCube makes the indexer
                        // throw.
                        if ((oApp.dFModelInfo[aCube].TimeHierarchies.ContainsKey(thisMember.Hierarchy) == false))
                        {
                            return null;
                        }
                    }
                }

                // The hierarchy is mapped last, so later lookups use its stored label.
                thisMember.Hierarchy = oApp.dFDimensionInfo[thisMember.Dimension].HierarchyLabels[thisMember.Hierarchy];
            }

            return thisMember;
        }

        /// <summary>
        /// Searches every dimension and hierarchy of the current application for a row matching the
        /// member's label. The first table that has it sets the member's dimension, type and
        /// hierarchy and loads its row. The search order follows the dictionaries' enumeration
        /// order, and the method returns false when no table matches.
        /// </summary>
        private bool ConvertFlattenedMembertoTuple(dFMember thisMember, string MemberProperty)
        {
            DataTable dtList;
            DataRow foundRow;
            // The search runs over all dimensions, so a label shared by several dimensions
            // resolves to whichever is enumerated first.
            foreach (dFDimension oDim in dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo.Values)
            {
                foreach (KeyValuePair<string, string> oHier in oDim.HierarchyLabels)
                {
                    // A dimension with an empty hierarchy key is searched in its plain table, once
                    // for each of its hierarchy entries.
                    if ((oDim.HierarchyLabels.ContainsKey("") == false))
                    {
                        dtList = dFGlobals.GetApplicationData("DIMENSIONMEMBERS", (oDim.Label + ("." + oHier.Value)));
                    }
                    else
                    {
                        dtList = dFGlobals.GetApplicationData("DIMENSIONMEMBERS", oDim.Label);
                    }

                    // Find searches each table's primary key with the label as written.
                    foundRow = dtList.Rows.Find(thisMember.Label);
                    if ((foundRow != null))
                    {
                        thisMember.Dimension = oDim.Label;
                        thisMember.DimensionType = oDim.Type;
                        thisMember.Hierarchy = oHier.Value;
                        LoadMemberPropertyInfo(foundRow, thisMember, MemberProperty);
                        return true;
                    }

                }

            }

            return false;
        }

        /// <summary>
        /// Copies the found row's Label, MemberId, LevelNumber and isLeafMember into the member.
        /// With no property requested, account members also get Sign and time members get their
        /// DateValue in Parameters. With a property requested, that column's value goes into
        /// Parameters instead.
        /// </summary>
        private void LoadMemberPropertyInfo(DataRow foundRow, dFMember thisMember, string MemberProperty)
        {
            // The label is replaced by the table's own spelling, so text typed in a different case
            // ends up with the stored label.
            thisMember.Label = (string)foundRow["Label"];
            thisMember.MemberId = foundRow["MemberId"].ToString();
            thisMember.LevelNumber = System.Convert.ToInt32(foundRow["LevelNumber"]);
            thisMember.isLeafMember = System.Convert.ToInt32(foundRow["isLeafMember"]);
            bool argComparison = string.IsNullOrEmpty(MemberProperty);
            if (argComparison)
            {
                // Sign and DateValue are loaded only for plain lookups, because a property lookup
                // uses Parameters for the property value.
                bool argComparison1 = thisMember.DimensionType == "Account";
                if (argComparison1)
                {
                    thisMember.Sign = System.Convert.ToInt32(foundRow["Sign"]);
                }
                else
                {
                    bool argComparison2 = thisMember.DimensionType == "Time";
                    if (argComparison2)
                    {
                        thisMember.Parameters = foundRow["DateValue"].ToString();
                    }

                }

            }
            else
            {
                // The property is read by column name; an unknown column makes the DataRow indexer
                // throw, and ConvertMembertoTuple turns that into null.
                thisMember.Parameters = foundRow[MemberProperty].ToString();
            }

        }
    }
}
