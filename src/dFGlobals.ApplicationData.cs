/*
 * Serves application metadata as DataTables and caches each result on the current application's
 * entry in dFApplications, so `dFCurrentApplication` must name a loaded application before any
 * call. GetApplicationData switches on an object-type string. Most cases check an in-memory field
 * or a dictionary keyed by the object label, fetch from dFWSActions or dFWSAPI when the entry is
 * absent, set a primary key and store the table. The dimension-member cases first try a local file
 * cache keyed by server, application and label, but only when the dimension is not secured.
 * GetDimensionMembers and SetSlicertoCVMember route through GetApplicationData, and the small
 * helpers at the end build column letters, repeat strings and escape XML text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Text;
using System.Security;


namespace pelroNix
{
    public sealed partial class dFGlobals
    {

        /// <summary>
        /// Returns null for any object type the switch does not handle. Some cases return tables
        /// without a primary key, or do not cache them, so callers should not assume either.
        /// </summary>
        public static DataTable GetApplicationData(string dFObjectType, string sObjectLabel, string sModel = "")
        {
            // Put all application objects in one dflabels tables
            DataTable oReturn = null;

            switch (dFObjectType)
            {
                // Loaded once per application and returned as is, with no primary key set. Later
                // calls see the same table instance until dFDimensions is reset.
                case "DIMENSIONS":
                    //Get Dataset if it is not in memory
                    if (dFApplications[dFCurrentApplication].dFDimensions == null)
                    {
                        dFApplications[dFCurrentApplication].dFDimensions = dFWSActions.GetDimensionList(dFCurrentApplication);
                    }
                    return dFApplications[dFCurrentApplication].dFDimensions;


                // Loaded once per application, like DIMENSIONS, and returned without a primary
                // key.
                case "MODELS":
                    //Get Dataset if it is not in memory
                    if (dFApplications[dFCurrentApplication].dFModels == null)
                    {
                        dFApplications[dFCurrentApplication].dFModels = dFWSAPI.getModels(dFCurrentApplication);
                    }
                    return dFApplications[dFCurrentApplication].dFModels;

                // Builds the result from the application-wide dimension list, loading and caching
                // that list first when needed. sObjectLabel is not read here, so the result is the
                // same for every label.
                case "MODELDIMENSIONS":
                    //Get Dataset if it is not in memory
                    if (dFApplications[dFCurrentApplication].dFDimensions == null)
                    {
                        dFApplications[dFCurrentApplication].dFDimensions = dFWSActions.GetDimensionList(dFCurrentApplication);
                    }

                    // Keeps rows whose Type is anything other than "Dimension". CopyToDataTable
                    // throws InvalidOperationException when no rows pass the filter. The copy is a
                    // new table on each call and is not cached.
                    oReturn = dFApplications[dFCurrentApplication].dFDimensions.Rows.Cast<DataRow>()
                              .Where(row => row.Field<string>("Type") != "Dimension").CopyToDataTable();
                    DataColumn[] oKeyColumnModel = new DataColumn[1];
                    oKeyColumnModel[0] = oReturn.Columns["Dimension"];
                    // A primary key on "Dimension" lets callers use Rows.Find by dimension name.
                    // Setting it throws if two copied rows share a dimension name.
                    oReturn.PrimaryKey = oKeyColumnModel;
                    return oReturn;

                // sObjectLabel is "Dimension" or "Dimension.Hierarchy". Part [0] must be a key of
                // dFDimensionInfo, or the indexer below throws.
                case "DIMENSIONMEMBERS":
                    string[] dimHierList = sObjectLabel.Split('.');
                    if (!dFApplications[dFCurrentApplication].dFDimMembers.ContainsKey(sObjectLabel))
                    {
                        // Not in memory, now check if it is dependent on time or Property dependent

                        string sTimePartition;
                        // A time partition is requested only for the time dimension with exactly
                        // two label parts. The second part then keys TimeCalendars. In every other
                        // case an empty partition is passed to the server.
                        if (dimHierList[0] == dFApplications[dFCurrentApplication].dFCV.dFTimeDimension && dimHierList.Length == 2)
                        {
                            sTimePartition = dFWSAPI.getTimePartition(dFApplications[dFCurrentApplication].CalendarInfo.TimeCalendars[dimHierList[1]]);
                        }
                        else
                        {
                            sTimePartition = "";
                        }

                        // Secured and LastChangeDateTime come from the dimension's info. The
                        // timestamp is handed to the file cache and the server call, and Secured
                        // chooses whether the local cache is tried at all.
                        int nSecured = dFApplications[dFCurrentApplication].dFDimensionInfo[dimHierList[0]].Secured;
                        DateTime LastChangeDateTime = dFApplications[dFCurrentApplication].dFDimensionInfo[dimHierList[0]].LastChangeDateTime;

                        // Get from LOCAL CACHE
                        if (nSecured == 0)
                        {
                            // The TDV dimension always skips the local file cache and goes to the
                            // server, even when it is unsecured.
                            if (dimHierList[0] != dFApplications[dFCurrentApplication].dFCV.dFTDVDimension)
                            {
                                // CALL THE LOCAL CACHE
                                oReturn = dFFileFunctions.GetCacheFile(ProductPath, dFConnection.Server + "_" + dFCurrentApplication + "_" + sObjectLabel, LastChangeDateTime);
                            }
                        }

                        // Not in Cache, pull from server

                        if (oReturn == null)
                        {

                            
                            // CALL THE SERVER
                            oReturn = dFWSActions.GetDimensionMembers(dFApplications[dFCurrentApplication].SelectedCube, sObjectLabel,
                                dFApplications[dFCurrentApplication].dFDimensionInfo[dimHierList[0]].Type, sTimePartition, sObjectLabel, LastChangeDateTime, nSecured);


                        }
                        // Members are keyed by "Label", so a duplicate label in the fetched rows
                        // makes setting the key throw.
                        DataColumn[] oKeyColumn = new DataColumn[1];
                        oKeyColumn[0] = oReturn.Columns["Label"];
                        oReturn.PrimaryKey = oKeyColumn;
                        // An empty result leaves the switch here. The empty table is returned
                        // without being cached and without the Measure refetch below, so the next
                        // call tries again.
                        if (oReturn.Rows.Count == 0)
                        {
                            break;
                        }
                        dFApplications[dFCurrentApplication].dFDimMembers.Add(sObjectLabel, oReturn);
                    }

                    // Go back to display vs working dimensions

                    if (dFApplications[dFCurrentApplication].dFDimensionInfo[dimHierList[0]].Type == "Measure")
                    {
                        // Measure members are fetched from the server on every call. The table
                        // stored above only serves as a has-been-loaded marker for this branch. They are
                        // sModel's (a member picker's model) when given, else the selected cube's.
                        oReturn = dFWSAPI.getMeasureDimMembers(string.IsNullOrEmpty(sModel) ? dFApplications[dFCurrentApplication].SelectedCube : sModel, sObjectLabel);
                    }
                    else
                    {
                        // Non-Measure dimensions are served from the dictionary entry, either the
                        // one just added or one from an earlier call.
                        oReturn = dFApplications[dFCurrentApplication].dFDimMembers[sObjectLabel];
                    }
                    break;

                // An empty label fetches the full hierarchy list on every call. That list is not
                // cached and gets no primary key.
                case "DIMHIERARCHYLIST":
                    if (sObjectLabel == "")
                    {
                        oReturn = dFWSActions.GetDimensionHierarchyList(dFCurrentApplication, "");
                        break;
                    }
                    if (!dFApplications[dFCurrentApplication].dFDimHierarchys.ContainsKey(sObjectLabel))
                    {
                        oReturn = dFWSActions.GetDimensionHierarchyList(dFCurrentApplication, sObjectLabel);
                        // dFMessage being non-empty after the call is treated as a failed fetch.
                        // The table is returned as it stands, with no key and no cache entry, so
                        // the next call retries.
                        if (dFMessage != "")
                        {
                            // Don't cache ERRORS
                            break;
                        }
                        DataColumn[] oKeyColumnHierarchy = new DataColumn[1];
                        oKeyColumnHierarchy[0] = oReturn.Columns["Label"];
                        oReturn.PrimaryKey = oKeyColumnHierarchy;
                        dFApplications[dFCurrentApplication].dFDimHierarchys.Add(sObjectLabel, oReturn);
                        break;
                    }
                    oReturn = dFApplications[dFCurrentApplication].dFDimHierarchys[sObjectLabel];
                    break;

                // The cache key appends "$PC" and, for Measure dimensions, a model name. For
                // example, label "Account.Main" becomes "Account.Main$PC" for an ordinary
                // dimension, and "Account.Main$PCSales" for a Measure dimension when sModel is
                // "Sales".
                case "DIMENSIONMEMBERS_PC":
                    // Since this is part of an exported model (the members may not be in memory yet
                    // explicitly check to see if it is in memory

                    // Measure members are a model's: they are kept under the model's name as well.
                    string sObjectLabelPC = sObjectLabel + "$PC" + (dFApplications[dFCurrentApplication].dFDimensionInfo[sObjectLabel.Split('.')[0]].Type == "Measure"
                        ? (string.IsNullOrEmpty(sModel) ? dFApplications[dFCurrentApplication].SelectedCube : sModel) : "");

                    // The same dFDimMembers dictionary holds DIMENSIONMEMBERS entries. The "$PC"
                    // suffix keeps these entries from colliding with them.
                    if (!dFApplications[dFCurrentApplication].dFDimMembers.ContainsKey(sObjectLabelPC))
                    {

                        // Not in cache
                        string[] dimHierListPC = sObjectLabel.Split('.');
                        string sTimePartition; 
                        // Unlike the DIMENSIONMEMBERS case, the time check here does not test the
                        // part count. The time dimension therefore needs a second label part, or
                        // the TimeCalendars lookup throws.
                        bool bTimeDimension = dimHierListPC[0] == dFApplications[dFCurrentApplication].dFCV.dFTimeDimension;
                        if (bTimeDimension)
                        {
                            sTimePartition = dFWSAPI.getTimePartition(dFApplications[dFCurrentApplication].CalendarInfo.TimeCalendars[dimHierListPC[1]]);
                        }
                        else
                        {
                            sTimePartition = "";
                        }
                        int nSecured = dFApplications[dFCurrentApplication].dFDimensionInfo[dimHierListPC[0]].Secured;
                        DateTime LastChangeDateTime = dFApplications[dFCurrentApplication].dFDimensionInfo[dimHierListPC[0]].LastChangeDateTime;

                        // Unsecured dimensions try the local file cache, including the time
                        // dimension and the TDV dimension, which the DIMENSIONMEMBERS case treats
                        // differently.
                        if (nSecured == 0)
                        {
                            // CALL THE LOCAL CACHE
                            oReturn = dFFileFunctions.GetCacheFile(ProductPath, dFConnection.Server + "_" + dFCurrentApplication + "_" + sObjectLabelPC, LastChangeDateTime);
                        }

                        if (oReturn == null)
                        {
                            // Secured dimensions (Secured == 1) and the time dimension use
                            // getModelDims with the partition and timestamp. Everything else uses
                            // getModelDimsAlt, which reads label part [1] and passes sModel.
                            if ((nSecured == 1) | bTimeDimension)
                            {
                                oReturn = dFWSAPI.getModelDims(dFApplications[dFCurrentApplication].SelectedCube, sObjectLabel,
                                    dFApplications[dFCurrentApplication].dFDimensionInfo[dimHierListPC[0]].Type, sTimePartition, sObjectLabelPC, LastChangeDateTime, nSecured);
                            }
                            else
                            {
                                oReturn = dFWSAPI.getModelDimsAlt(sObjectLabel, dimHierListPC[0], dimHierListPC[1], sModel);
                            }
                        }
                    
                        DataColumn[] oKeyColumn = new DataColumn[1];
                        oKeyColumn[0] = oReturn.Columns["Label"];
                        oReturn.PrimaryKey = oKeyColumn;
                        // As in DIMENSIONMEMBERS, an empty result is returned with its key set but
                        // is not cached, so the next call repeats the fetch.
                        if (oReturn.Rows.Count != 0)
                        {
                            dFApplications[dFCurrentApplication].dFDimMembers.Add(sObjectLabelPC, oReturn);
                        }

                        break;
                    }
                    oReturn = dFApplications[dFCurrentApplication].dFDimMembers[sObjectLabelPC];
                    break;

                // The label's second part, not the first, is the key into dFDimensionInfo. The
                // label must therefore contain a dot.
                case "DIMENSIONWRITES":
                    // Since this is only for DimWrite Cache, we can always check for it in cache only
                    string[] dimHierListWrite = sObjectLabel.Split('.');
                    if (!dFApplications[dFCurrentApplication].dFDimWriteMembers.ContainsKey(sObjectLabel))
                    {
                        oReturn = dFWSActions.GetDimensionWriteMembers(dFCurrentApplication, dimHierListWrite[0],dimHierListWrite[1], dFApplications[dFCurrentApplication].dFDimensionInfo[dimHierListWrite[1]].Type);

                        DataColumn[] oKeyColumn = new DataColumn[1];
                        // The primary key is "MemberId" here, not "Label", and it is set before
                        // the error check, so an error table must also carry that column.
                        oKeyColumn[0] = oReturn.Columns["MemberId"];
                        oReturn.PrimaryKey = oKeyColumn;
                        // A table named "ErrorTable" marks a failed fetch. It is returned to the
                        // caller but never cached, so the next call retries.
                        if (oReturn.TableName == "ErrorTable")
                        {
                            // Don't cache ERRORS
                            break;
                        }
                        dFApplications[dFCurrentApplication].dFDimWriteMembers.Add(sObjectLabel, oReturn);
                        break;
                    }
                    oReturn = dFApplications[dFCurrentApplication].dFDimWriteMembers[sObjectLabel];
                    break;

                // Data locks are fetched from the server on every call. No cached copy is ever
                // returned from this case.
                case "DATALOCKS":
                    oReturn = dFWSActions.GetDataLocks(dFCurrentApplication, sObjectLabel);
                    // A composite key of scenario member, dimension, hierarchy and member
                    // identifies one lock. Duplicate combinations make this assignment throw.
                    DataColumn[] oKeyColumns = new DataColumn[4];
                    oKeyColumns[0] = oReturn.Columns["ScenarioMemberId"];
                    oKeyColumns[1] = oReturn.Columns["Dimension"];
                    oKeyColumns[2] = oReturn.Columns["Hierarchy"];
                    oKeyColumns[3] = oReturn.Columns["MemberId"];
                    oReturn.PrimaryKey = oKeyColumns;
                    // The dictionary always ends up holding the latest fetched table for the
                    // label, whether or not an entry already existed.
                    if (!dFApplications[dFCurrentApplication].dFDataLocks.ContainsKey(sObjectLabel))
                    {
                        dFApplications[dFCurrentApplication].dFDataLocks.Add(sObjectLabel, oReturn);
                    }
                    else
                    {
                        dFApplications[dFCurrentApplication].dFDataLocks[sObjectLabel]  = oReturn;
                    }
                    break;
                // HierarchyProperties lists the columns of the dimension members with their data types
                case "DIMHIERPROPERTIES":
                    // Just get the properties members
                    DataTable tPropMembers = GetApplicationData("DIMENSIONMEMBERS", sObjectLabel);
                    // Takes a fresh labels table shaped for hierarchy properties, which is filled
                    // with one row per member column.
                    oReturn = dFDFLabels.getDFLabelsDataTable("HierarchyProperties", "HierarchyProperties");
                    
                    // For example, a members table with columns Label (string) and Level (int)
                    // gives two rows: "Label"/"System.String" and "Level"/"System.Int32". sModel
                    // is not forwarded, so Measure members come from the selected cube.
                    for (int iColIndex = 0; iColIndex < tPropMembers.Columns.Count; iColIndex++)
                    {
                        DataRow nRow = oReturn.NewRow();
                        nRow["Label"] = tPropMembers.Columns[iColIndex].ColumnName;
                        nRow["DataType"] = tPropMembers.Columns[iColIndex].DataType.ToString(); ;
                        oReturn.Rows.Add(nRow);
                    }
                    break;
                // Here sObjectLabel is a bare dimension name, used directly as the dFDimensionInfo
                // key. The application's calendars are sent as XML with the request.
                case "DIMPROPERTIES":
                    if (!dFApplications[dFCurrentApplication].dFDimProperties.ContainsKey(sObjectLabel))
                    {
                        oReturn = dFWSActions.GetDimensionProperties(dFCurrentApplication, sObjectLabel, dFApplications[dFCurrentApplication].dFDimensionInfo[sObjectLabel].Type, dFApplications[dFCurrentApplication].CalendarInfo.GetCalendarsXML());
                        DataColumn[] oKeyColumnProperties = new DataColumn[1];
                        oKeyColumnProperties[0] = oReturn.Columns["Label"];
                        oReturn.PrimaryKey = oKeyColumnProperties;
                        dFApplications[dFCurrentApplication].dFDimProperties.Add(sObjectLabel, oReturn);
                        break;
                    }
                    oReturn = dFApplications[dFCurrentApplication].dFDimProperties[sObjectLabel];
                    break;
                // The key is reassigned on the cached table on every call. Callers therefore
                // always get the same instance, keyed on "Label".
                case "LISTS":
                    if (dFApplications[dFCurrentApplication].dFLists == null)
                    {
                        dFApplications[dFCurrentApplication].dFLists = dFWSActions.GetLists(dFCurrentApplication);
                    }
                    oReturn = dFApplications[dFCurrentApplication].dFLists;
                    DataColumn[] oListKeyColumn = new DataColumn[1];
                    oListKeyColumn[0] = oReturn.Columns["Label"];
                    oReturn.PrimaryKey = oListKeyColumn;
                    break;
                // Cached per list label on the first fetch. No error check is made, so whatever
                // table the call returns is stored and served from then on.
                case "LISTALLMEMBERS":
                    if (!dFApplications[dFCurrentApplication].dFListMembers.ContainsKey(sObjectLabel))
                    {
                        oReturn = dFWSActions.GetListMembers(dFCurrentApplication, sObjectLabel);
                        DataColumn[] oListKeyColumn2 = new DataColumn[1];
                        oListKeyColumn2[0] = oReturn.Columns["Label"];
                        oReturn.PrimaryKey = oListKeyColumn2;
                        dFApplications[dFCurrentApplication].dFListMembers.Add(sObjectLabel, oReturn);
                        break;
                    }
                    oReturn = dFApplications[dFCurrentApplication].dFListMembers[sObjectLabel];
                    break;
                // Cached per model label, like list members. The fetch receives only the label,
                // not the application.
                case "MODELBUSINESSRULES":
                    if (!dFApplications[dFCurrentApplication].dFModelBusinessRules.ContainsKey(sObjectLabel))
                    {
                        oReturn = dFWSActions.GetBusinessRuleList(sObjectLabel);
                        DataColumn[] oKeyColumnRules = new DataColumn[1];
                        oKeyColumnRules[0] = oReturn.Columns["Label"];
                        oReturn.PrimaryKey = oKeyColumnRules;
                        dFApplications[dFCurrentApplication].dFModelBusinessRules.Add(sObjectLabel, oReturn);
                        break;
                    }
                    oReturn = dFApplications[dFCurrentApplication].dFModelBusinessRules[sObjectLabel];
                    break;
                // The variable list is loaded once. It is not scoped by application in the call,
                // yet it is stored on the current application's entry.
                case "VARIABLES":
                    // Get Dataset if it is not in memory
                    if (dFApplications[dFCurrentApplication].dFVariables == null)
                    {
                        dFApplications[dFCurrentApplication].dFVariables = dFWSActions.GetVariableList();
                    }

                    oReturn = dFApplications[dFCurrentApplication].dFVariables;
                    // If keying fails, for example on duplicate "Label" values or a null table, a
                    // message box is shown and null is returned. The cached table stays in place,
                    // so the next call tries the key again.
                    try
                    {
                        DataColumn[] oKeyColumnVar = new DataColumn[1];
                        oKeyColumnVar[0] = oReturn.Columns["Label"];
                        oReturn.PrimaryKey = oKeyColumnVar;
                    }
                    catch (System.Exception ex)
                    {
                        DialogResult answer = MessageBox.Show("Variables: " + ex.Message, dFGlobals.ProductLabel, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        oReturn = null;
                    }
                    break;

                // Users are cached once per application and keyed by "UserId" rather than "Label".
                case "USERS":
                    if (dFApplications[dFCurrentApplication].dFAppUsers == null)
                    {
                        dFApplications[dFCurrentApplication].dFAppUsers = dFWSActions.GetUsers(dFCurrentApplication);
                    }
                    oReturn = dFApplications[dFCurrentApplication].dFAppUsers;
                    DataColumn[] oUserKeyColumn = new DataColumn[1];
                    oUserKeyColumn[0] = oReturn.Columns["UserId"];
                    oReturn.PrimaryKey = oUserKeyColumn;
                    break;
                // Security roles are cached once per application and keyed by "Label".
                case "SECURITYROLES":
                    if (dFApplications[dFCurrentApplication].dFSecurityRoles == null)
                    {
                        dFApplications[dFCurrentApplication].dFSecurityRoles = dFWSActions.GetSecurityRoleList(dFCurrentApplication);
                    }
                    oReturn = dFApplications[dFCurrentApplication].dFSecurityRoles;
                    DataColumn[] oSecurityKeyColumn = new DataColumn[1];
                    oSecurityKeyColumn[0] = oReturn.Columns["Label"];
                    oReturn.PrimaryKey = oSecurityKeyColumn;
                    break;

                // Only the first two dot-separated parts of the label are passed, and at least two
                // must exist. The result is fetched on every call and never cached.
                case "FILESHAREDLIBRARY":
                    string[] arrFileName = sObjectLabel.Split('.');
                    oReturn = dFWSActions.GetFileSharedUsers(arrFileName[0], arrFileName[1]);
                    DataColumn[] oRuleKeyColumn = new DataColumn[1];
                    oRuleKeyColumn[0] = oReturn.Columns["UserId"];
                    oReturn.PrimaryKey = oRuleKeyColumn;
                    break;


            }
            return oReturn;
        }

        /// <summary>
        /// sApplication, sDimType and oTimeInfo are not read here. The lookup always goes through
        /// the current application. The hierarchy string must contain a dot, or DimHierArr[1]
        /// throws.
        /// </summary>
        public static DataTable GetDimensionMembers(String sApplication, String sDimensionHierarchy, String sDimType, dFTime oTimeInfo)
        {
            DataTable oMembers;
            String[] DimHierArr = sDimensionHierarchy.Split('.');

            // A trailing dot such as "Entity." means the default hierarchy, which is looked up by
            // the bare dimension name "Entity".
            if (DimHierArr[1] == "")
            {
                // Get Default Hierarchy
                oMembers = GetApplicationData("DIMENSIONMEMBERS", DimHierArr[0]);
            }
            else
            {
                // Get Specified Hierarchy
                oMembers = GetApplicationData("DIMENSIONMEMBERS", sDimensionHierarchy);
            }
            return oMembers;
        }

        /// <summary>
        /// Returns null for a dimension absent from the current application's info, so callers must
        /// check before using the result.
        /// </summary>
        public static Dictionary<String, String> getDimensionHierarchyInfo(String sDimension)
        {
            if (dFApplications[dFCurrentApplication].dFDimensionInfo.ContainsKey(sDimension))
            {
                return dFApplications[dFCurrentApplication].dFDimensionInfo[sDimension].HierarchyColumns;
            }
            return null;
        }

        // Excel COLUMN LETTER Algorithm needed to turn a index number into a Column Letter
        public static string ColumnLetter(int nColumnNumber)
        {
            String result = "";
            int remainder;

            // Bijective base 26 with no zero digit. For 28: remainder 27 % 26 = 1 gives 'B', then
            // n = 27 / 26 = 1; remainder 0 gives 'A', then n = 0, so the result is "AB". For 26,
            // remainder 25 gives 'Z' and n becomes 0. Zero or a negative number gives "".
            while (nColumnNumber > 0) //as long as our number is bigger than 0 we do the following
            {
                remainder = (nColumnNumber - 1) % 26; //calculate the remainder of dividing by 26.
                result = ((char)(65 + remainder)) + result; //add the corresponding character to our column name
                nColumnNumber = (nColumnNumber - remainder) / 26; //substract the remainder and divide by 26 to get the next number
            }

            return result;
        }

        // Utility function to return the specified string repeated n times using a StringBuilder (high performance)
        public static string Repeat(string sString, int nTimes)
        {
            // Capacity is presized to the final length. A negative nTimes makes this constructor
            // throw ArgumentOutOfRangeException, and zero returns "".
            var sb = new StringBuilder(sString.Length * nTimes);
            for (var i = 0; i < nTimes; i++)
                sb.Append(sString);
            return sb.ToString();
        }

        public static string XMLValue(string sValue)
        {
            // Replaces <, >, &, " and ' with XML entities so the value can be placed inside
            // element text or attributes.
            return SecurityElement.Escape(sValue);
        }

        /// <summary>
        /// Rebuilds the slicer from a clone of the application's current view. Each slicer
        /// dimension is either dropped, copied from the passed view, or given a placeholder member.
        /// The result then replaces the caller's view through the ref parameter.
        /// </summary>
        public static void SetSlicertoCVMember(string sSelectedModel, ref dFCurrentView dFCV)
        {
            //Copy the application's dFCV so we can verifiy is the CV slicer dims are still found in the current model, which they should be.
            dFCurrentView dFCVClone = dFApplications[dFCurrentApplication].dFCV.Clone();


            // Check to see if the model in the current view is "<Current Model>"
            // If it is currently "<Current Model>" set the model to the current dFGlobals.Cube  the default model for the application

            if (sSelectedModel == "<Current Model>")
            {
                // For "<Current Model>" the model-dimension load below is skipped, so the selected
                // cube's dFModelInfo entry must already hold its dimensions, or the Select call
                // throws.
                sSelectedModel = dFApplications[dFCurrentApplication].SelectedCube;
            }
            // Get udapted Model Dims
            else if (dFApplications[dFCurrentApplication].dFModelInfo[sSelectedModel].dFDimensions == null)
            {
                dFApplications[dFCurrentApplication].dFModelInfo[sSelectedModel].dFDimensions = GetApplicationData("MODELDIMENSIONS", sSelectedModel);
            }

            // Collects the "Dimension" column of the model's dimension table into an array for the
            // membership checks below.
            String[] ModelDimArr = Array.ConvertAll<DataRow, String>(dFApplications[dFCurrentApplication].dFModelInfo[sSelectedModel].dFDimensions.Select(), row => (string)row["Dimension"]);

            // Keys are copied to an array first, so removing entries inside the loop does not
            // change the collection being enumerated.
            string[] DCVItems = dFCVClone.Slicer.Keys.ToArray();
            CloneableList<dFMember> sliceMembers;
            dFMember dfMember;
            for (int i = 0; i < DCVItems.Length; i++)
            {
                //If model dim does not contain the DCV item remove it
                //THIS SHOULD NEVER HAPPEN
                if (!ModelDimArr.Contains(DCVItems[i]))
                {
                    dFCVClone.Slicer.Remove(DCVItems[i]);
                }

                //If the CV contains the current dim set that value
                else if (dFCV.Slicer.Keys.Contains(DCVItems[i]))
                {
                    sliceMembers = dFCV.Slicer[DCVItems[i]];
                    dFCVClone.setSlice(DCVItems[i], sliceMembers);
                    
                }
                else
                {
                    //if the current DCV item cannot be found create a new CV member
                    dfMember = new dFMember();
                    dfMember.Dimension = DCVItems[i];
                    dfMember.Label = "<Current View Member>";
                    // The placeholder borrows its dimension type from the first member of the
                    // clone's existing slice, so that slice must hold at least one member.
                    dfMember.DimensionType = dFCVClone.Slicer[dfMember.Dimension][0].DimensionType;
                    
                    sliceMembers = new dFSlice();
                    sliceMembers.Add(dfMember);
                    dFCVClone.setSlice(DCVItems[i], sliceMembers);
                }
            }

            // The caller's variable now refers to the rebuilt clone, and the original view object
            // it held is no longer referenced here.
            dFCV = dFCVClone;
        }
    }

}
