/*
 * Holds one application's in-memory state on the client: the logged-on user's rights,
 * application-level DataTables, per-dimension lookup dictionaries and the current view's slicer.
 * The constructor sets the label, calendar defaults and user info. LoadCubes then pulls the model
 * and dimension tables through dFGlobals.GetApplicationData, builds one dFDimension and one
 * hierarchy table per distinct dimension, and seeds a default slicer member for each. Clear resets
 * this state for another load. dFCube reads its calendars from the application registered in
 * dFGlobals under the name it is given, so that application and its CalendarInfo must exist before
 * cubes are built; the remaining classes are plain data holders.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace pelroNix
{
    public partial class dFApplication
    {
        #region Public Variables

        /// <summary>
        /// Application key passed to every GetApplicationData and LogonUserAccess call made in this
        /// class.
        /// </summary>
        public string Label = "";
        public dFUser dFUserInfo;
        // Collection of application level datatables
        public DataTable dFDimensions, dFModels, dFLists, dFBusinessRules, dFDynamicMembers,
                         dFVariables, dFAppUsers, dFSecurityRoles, dFWorkflows, dFPartitions;
        // Collection of operational workbook users
        public DataTable CheckOutStatus;
        /// <summary>
        /// dFCube constructors look up their time hierarchies in CalendarInfo.TimeCalendars, so the
        /// calendar defaults must be set before any cube is built.
        /// </summary>
        public dFCalendars CalendarInfo = new dFCalendars();
        public string SelectedCube = "";
        // Keep a dictionary collections of the various collections grouped by local object name
        public Dictionary<string, dFCube> dFModelInfo = new Dictionary<string, dFCube>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, dFDimension> dFDimensionInfo = new Dictionary<string, dFDimension>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Unlike the two dictionaries above, these use the default case-sensitive comparer, so
        /// keys must match the dimension label's exact casing; dFDimHierarchys is keyed by the
        /// Dimension value from the DIMENSIONS table.
        /// </summary>
        public Dictionary<string, DataTable> dFDimHierarchys = new Dictionary<string, DataTable>();
        public Dictionary<string, DataTable> dFDimMembers = new Dictionary<string, DataTable>();
        public Dictionary<string, DataTable> dFDeployedDimMembers = new Dictionary<string, DataTable>();
        public Dictionary<string, DataTable> dFDimWriteMembers = new Dictionary<string, DataTable>();
        public Dictionary<string, DataTable> dFDataLocks = new Dictionary<string, DataTable>();
        public Dictionary<string, DataTable> dFDimProperties = new Dictionary<string, DataTable>();
        public Dictionary<string, DataTable> dFListFields = new Dictionary<string, DataTable>();
        public Dictionary<string, DataTable> dFListMembers = new Dictionary<string, DataTable>();
        public Dictionary<string, DataTable> dFModelBusinessRules = new Dictionary<string, DataTable>();
        public Dictionary<string, DataTable> dFBusinessRuleSteps = new Dictionary<string, DataTable>();
        public Dictionary<string, DataTable> dFSecurityRoleMembers = new Dictionary<string, DataTable>();
        public Dictionary<string, dFObjectState> dFObjectsState = new Dictionary<string, dFObjectState>();
        public dFCurrentView dFCV = new dFCurrentView();
        
        #endregion

        /// <summary>
        /// An empty sLogonUserAccess makes the constructor fetch the user XML from
        /// dFWSActions.LogonUserAccess for this label; otherwise the supplied XML is parsed
        /// directly.
        /// </summary>
        public dFApplication(string sLabel, string sAttributes, string sLogonUserAccess)
        {
            Label = sLabel;
            CalendarInfo.SetCalendarDefaults(sAttributes);
            if (sLogonUserAccess == "")
            {
                dFUserInfo = new dFUser(dFWSActions.LogonUserAccess(Label));
            }
            else
            {
                dFUserInfo = new dFUser(sLogonUserAccess);
            }
        }

        /// <summary>
        /// After Clear, dFDimensionInfo and dFCV.Slicer are empty and the time, account and
        /// TimeDataView dimension names held by the old view are gone, so LoadCubes must run again
        /// before they are read.
        /// </summary>
        public void Clear()
        {
            // Clear all collections for the Application
            SelectedCube = "";
            dFModelInfo.Clear();
            dFDimensionInfo.Clear();
            dFDimHierarchys.Clear();
            dFDimMembers.Clear();
            dFDimProperties.Clear();
            dFListFields.Clear();
            dFListMembers.Clear();
            dFModelBusinessRules.Clear();
            dFBusinessRuleSteps.Clear();
            dFSecurityRoleMembers.Clear();
            dFObjectsState.Clear();
            // Clear all DataTables; the ones GetApplicationData loads on demand are set to null so they load again
            this.dFDimensions = null;
            this.dFModels = null;
            this.dFLists = null;
            this.dFBusinessRules = new DataTable();
            this.dFDynamicMembers = new DataTable();
            this.dFVariables = null;
            this.dFSecurityRoles = null;
            this.dFWorkflows = new DataTable();
            this.dFPartitions = new DataTable();
            this.CheckOutStatus = new DataTable();
            // Reset current view
            dFCV = new dFCurrentView();
        }

        /// <summary>
        /// Loads the MODELS and DIMENSIONS tables for this label, then walks the dimension rows to
        /// fill dFDimensionInfo, dFDimHierarchys, the slicer and the special dimension names on
        /// dFCV.
        /// </summary>
        public void LoadCubes()
        {
            string sDimension;
            string sDimensionType;
            // Tracks dimensions already handled so that a dimension appearing on several
            // DIMENSIONS rows is processed once, from its first row.
            HashSet<string> hTemp = new HashSet<string>();

            // Collection of application level datatable loaded at application level
            dFModels = dFGlobals.GetApplicationData("MODELS",Label);
            dFDimensions = dFGlobals.GetApplicationData("DIMENSIONS",Label);
            // The hierarchy list is fetched once with an empty key and then filtered per dimension
            // in LoadDimensionHierarchyColumns.
            DataTable dFDimHiers = dFGlobals.GetApplicationData("DIMHIERARCHYLIST", "");

            // Load the dimensions
            foreach (DataRow oRow in this.dFDimensions.Rows)
            {
                sDimension = oRow["Dimension"].ToString();
                if (!hTemp.Contains(sDimension))
                {
                    hTemp.Add(sDimension);
                    sDimensionType = oRow["DimensionType"].ToString();

                    // Load Hierarchies 
                    LoadDimensionHierarchyColumns(dFDimHiers, sDimension);

                    // An existing dFDimension is kept as is, so calling LoadCubes again without
                    // Clear does not rebuild its hierarchy columns.
                    if (!this.dFDimensionInfo.ContainsKey(sDimension))
                    {
                        this.dFDimensionInfo.Add(sDimension, new dFDimension(oRow));
                    }

                    // Only dimensions missing from the view get a default member, so a slicer
                    // already set by the user survives a reload.
                    if (!this.dFCV.Slicer.ContainsKey(sDimension))
                    {
                        // Set the extra columns property for the slicer

                        Dictionary<string, string> hExtraCols = dFGlobals.getDimensionHierarchyInfo(sDimension);

                        this.dFCV.Slicer.Add(sDimension, new CloneableList<dFMember>());
                        // Default member by type: TimeDataView gets "RAWDATA" with an empty
                        // hierarchy, Measure gets "Default", Account gets "NONE" with "-1", and
                        // every other type gets "{ALL}" with "0" on the dimension's default
                        // hierarchy.
                        if (sDimensionType.Equals("TimeDataView"))
                        {
                            this.dFCV.Slicer[sDimension].Add(new dFMember(sDimension, "", "RAWDATA", "1", hExtraCols, sDimensionType));
                        }
                        else if (sDimensionType.Equals("Measure"))
                        {
                            // This lookup relies on the dFDimensionInfo entry added just above for
                            // the same dimension.
                            this.dFCV.Slicer[sDimension].Add(new dFMember(sDimension, dFDimensionInfo[sDimension].DefaultHierarchy, "Default", "1", hExtraCols, sDimensionType));
                        }
                        else if (sDimensionType.Equals("Account"))
                        {
                            this.dFCV.Slicer[sDimension].Add(new dFMember(sDimension, dFDimensionInfo[sDimension].DefaultHierarchy, "NONE", "-1", hExtraCols, sDimensionType));
                        }
                        else
                        {
                            this.dFCV.Slicer[sDimension].Add(new dFMember(sDimension, dFDimensionInfo[sDimension].DefaultHierarchy, "{ALL}", "0", hExtraCols, sDimensionType));
                        }
                    }

                    // If several dimensions share one of these types, the last one processed is
                    // recorded.
                    if (sDimensionType.Equals("Time"))
                    {
                        this.dFCV.dFTimeDimension = sDimension;
                    }
                    else if (sDimensionType.Equals("Account"))
                    {
                        this.dFCV.dFAccountDimension = sDimension;
                    }
                    else if (sDimensionType.Equals("TimeDataView"))
                    {
                        this.dFCV.dFTDVDimension = sDimension;
                    }
                }
            }

        }
        /// <summary>
        /// Rebuilds the hierarchy table for one dimension from the shared hierarchy list. The
        /// filter doubles single quotes, so O'Neil becomes 'O''Neil', and a null name is treated as
        /// empty. The sort puts rows with the higher DefaultHierarchy value first, then orders by
        /// label.
        /// </summary>
        public void LoadDimensionHierarchyColumns(DataTable oDTDimHiers, string sDimension)
        {
            //ARCSTUDIO-5263 Make sure DefaultHierarchy comes first
            DataRow[] oHierRows = oDTDimHiers.Select("[Dimension] = '" + (sDimension ?? "").Replace("'", "''") + "'", "[DefaultHierarchy] DESC, [Label] ASC");
            DataTable oDTHiercols;
            // Replicate Dimension Hierarchy information to the Application dictionaries
            if(oHierRows.Length != 0)
            {
                // CopyToDataTable throws on an empty row array, so a dimension with no hierarchies
                // gets an empty table with the same schema.
                oDTHiercols = oHierRows.CopyToDataTable();
            }
            else
            {
                oDTHiercols = oDTDimHiers.Clone();
            }
            // The Dimension column is dropped because every row shares it, and Label becomes the
            // primary key for Rows.Find; two rows with the same label for one dimension would make
            // setting the key throw.
            oDTHiercols.Columns.Remove("Dimension");
            DataColumn[] keyColumns = new DataColumn[1];
            keyColumns[0] = oDTHiercols.Columns["Label"];
            oDTHiercols.PrimaryKey = keyColumns;
            // Any table from an earlier load is replaced, not merged.
            if (!this.dFDimHierarchys.ContainsKey(sDimension))
            {
                this.dFDimHierarchys.Add(sDimension, oDTHiercols);
            }
            else
            {
                this.dFDimHierarchys[sDimension] = oDTHiercols;
            }

        }

        /// <summary>
        /// Reads the dimensions of the current application in dFGlobals rather than this instance.
        /// A dimension Entity with hierarchy Legal mapped to columns A,B yields &lt;hierarchy
        /// label="Entity.Legal" hycols="A,B"/&gt;, and a dimension with no hierarchies yields the
        /// label "Entity." from its empty placeholder key.
        /// </summary>
        public string GetAllHierarchiesXML()
        {
            dFDimension oDim;
            StringBuilder oReturn = new StringBuilder();
            oReturn.Append(@"<hierarchies>");
            foreach (KeyValuePair<string, dFDimension> kvp in dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo)
            {
                oDim = kvp.Value;
                foreach (KeyValuePair<string, string> kvp2 in oDim.HierarchyColumns)
                {
                    oReturn.Append(@"<hierarchy label=""").Append(oDim.Label).Append(".").Append(kvp2.Key).Append(@""" hycols=""").Append(kvp2.Value).Append(@"""/>");
                }
            }
            oReturn.Append(@"</hierarchies>");

            return oReturn.ToString();
        }

        public void SetUserCV(string sCVXml)
        {
            // An empty view is detected only by this exact string, so whitespace or a self-closing
            // <cv/> still goes through the parser.
            if (sCVXml != "<cv></cv>") 
            {
                // Save off existing slicer in the event something is wrong with 
                // argument or the parse failed
                CloneableDictionary<string, CloneableList<dFMember>> dSlicerSave = this.dFCV.Slicer.Clone();
                bool bCVSuccess = this.dFCV.SetSlicerXML(sCVXml, false);
                if(!bCVSuccess)
                {
                    this.dFCV.Slicer = dSlicerSave.Clone();
                }
                // A view that leaves out a dimension keeps that dimension's current member.
                dFCurrentView.LoadDefaultSlicerWhenApplicable(this.dFCV, dSlicerSave);
            }
        }
        
    }

    /// <summary>
    /// Model description built from one MODELS row; Convert.ToInt32 throws on a DBNull in
    /// EnableAuditLog.
    /// </summary>
    public class dFCube
    {
        #region Public Variables

        public string Label = "";
        public string Description = "";
        public string ModelType = "";
        public int EnableAuditLog;
        public string DefaultWB = "";
        public int ContainsDynamicMembers;

        public Dictionary<string, string> TimeHierarchies = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public DataTable dFDimensions;
        public DataTable CustomMeasures;

        public List<string> dFCVList = new List<string>();
        
        #endregion

        public dFCube(string sApplication, DataRow oRow)
        {
            Label = oRow["Label"].ToString();
            Description = oRow["Description"].ToString();
            ModelType = oRow["Type"].ToString();
            EnableAuditLog = Convert.ToInt32(oRow["EnableAuditLog"]);
            DefaultWB = oRow["DefaultWB"].ToString();

            // The column is optional; when absent ContainsDynamicMembers stays 0.
            if (oRow.Table.Columns.Contains("ContainsDynamicMembers"))
            {
                ContainsDynamicMembers = Convert.ToInt32(oRow["ContainsDynamicMembers"]);
            }
            string sTemp = oRow["TimeHierarchies"].ToString();
            dFTime oTime;
            // ToDictionary keyed on the names themselves throws on a repeated name such as
            // "Fiscal,Fiscal". Names with no matching calendar, including the single empty name
            // from an empty column, are skipped, and kept ones are stored under the calendar's own
            // Label.
            foreach (KeyValuePair<string, string> kvp in sTemp.Split(',').ToDictionary(sKey => sKey))
            {
                dFGlobals.dFApplications[sApplication].CalendarInfo.TimeCalendars.TryGetValue(kvp.Key, out oTime);
                if (oTime != null)
                {
                    TimeHierarchies.Add(oTime.Label, oTime.Label);
                }
            }
        }
        /// <summary>
        /// Marks this cube as the application's selected model and loads its dimension list by the
        /// cube label.
        /// </summary>
        public void LoadCube(dFApplication oApplication)
        {
            oApplication.SelectedCube = Label;
            this.dFDimensions = dFGlobals.GetApplicationData("MODELDIMENSIONS", Label);
        }
    }

    /// <summary>
    /// Dimension description built from one DIMENSIONS row, with a map from hierarchy name to its
    /// columns.
    /// </summary>
    public class dFDimension
    {
        #region Public Variables

        public string Label = "";
        public string Description = "";
        public string Type = "Generic";
        public int Secured;
        /// <summary>
        /// Used as the column of the placeholder hierarchy when a dimension has none.
        /// </summary>
        public string AltKeyField = "Label";
        public string DefaultHierarchy = "";
        public Dictionary<string, string> HierarchyColumns = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, string> HierarchyLabels = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public string ShortLabel = "";
        public string RibbonDisplay = "Label";
        public DateTime LastChangeDateTime = DateTime.Now;

        #endregion

        /// <summary>
        /// DefaultHierarchy is read before LoadHierarchyColumns runs, so the first hierarchy row
        /// only becomes the default when the record leaves it empty.
        /// </summary>
        public dFDimension(DataRow oRecord)
        {
            Label = oRecord["Dimension"].ToString();
            Description = oRecord["Description"].ToString();
            Type = oRecord["DimensionType"].ToString();
            ShortLabel = oRecord["ShortLabel"].ToString();
            if (oRecord.Table.Columns.Contains("RibbonDisplay"))
            {
                RibbonDisplay = oRecord["RibbonDisplay"].ToString();
            }
            Secured = Convert.ToInt32(oRecord["Secured"]);
            DefaultHierarchy = oRecord["DefaultHierarchy"].ToString(); 
            // Convert.ToDateTime throws on a DBNull ChangeDateTime.
            LastChangeDateTime = Convert.ToDateTime(oRecord["ChangeDateTime"]);
            // Each dimension makes its own hierarchy-list request keyed by its label, separate
            // from the shared list LoadCubes uses.
            this.LoadHierarchyColumns(dFGlobals.GetApplicationData("DIMHIERARCHYLIST",Label));
        }

        /// <summary>
        /// With no rows, a single entry under the empty name maps to AltKeyField, so a lookup with
        /// no hierarchy still finds the column "Label". Otherwise each row adds its label; a label
        /// repeated in any casing makes Add throw, because both dictionaries ignore case.
        /// </summary>
        public void LoadHierarchyColumns(DataTable odtHierColumns)
        {
            HierarchyColumns.Clear();
            HierarchyLabels.Clear();
            if (odtHierColumns.Rows.Count == 0)
            {
                HierarchyColumns.Add("", AltKeyField);
                HierarchyLabels.Add("", "");
            }
            else
            {
                string sLabel;
                string sColumn;
                for (int nRow = 0; nRow < odtHierColumns.Rows.Count; nRow++)
                {
                    sLabel = odtHierColumns.Rows[nRow]["Label"].ToString();
                    sColumn = odtHierColumns.Rows[nRow]["HierarchyColumns"].ToString();
                    if (DefaultHierarchy == "")
                    {
                        DefaultHierarchy = sLabel;
                    }
                    HierarchyColumns.Add(sLabel, sColumn);
                    HierarchyLabels.Add(sLabel, sLabel);
                }
            }
        }
    }

    /// <summary>
    /// Load, change and refresh times all start at the creation time, so a state that has never
    /// changed shows equal timestamps.
    /// </summary>
    public class dFObjectState
    {
        public bool IsDirty;
        public DateTime LoadDateTime;
        public DateTime ChangeDateTime;
        public DateTime RefreshDateTime;
        /// <summary>
        /// Entries keep their insertion order and their keys ignore case.
        /// </summary>
        public System.Collections.Specialized.OrderedDictionary TrackChanges = new System.Collections.Specialized.OrderedDictionary(StringComparer.OrdinalIgnoreCase);

        public dFObjectState()
        {
            LoadDateTime = DateTime.Now;
            RefreshDateTime = LoadDateTime;
            ChangeDateTime = LoadDateTime;
        }
    }

    public class dFUser
    {
        #region Public Variables

        public string UserId = "";
        public string DisplayName = "";
        public int isSysAdmin;
        public int AddinAccess;
        public int ModelerAccess;
        public int ModelerAccessRW;

        #endregion

        /// <summary>
        /// An empty string leaves every field at its default: empty ids and 0 rights. Otherwise the
        /// XML needs a root user element carrying userid, displayname, adminrights, addinactions
        /// and modeleractions; a missing one makes GetNamedItem return null and .Value throw.
        /// </summary>
        public dFUser(string sXML)
        {
            if (sXML != "")
            {
                System.Xml.XmlDocument oXML = new System.Xml.XmlDocument();
                oXML.LoadXml(sXML);
                System.Xml.XmlNode oXN = oXML.SelectSingleNode(@"/user");
                UserId = oXN.Attributes.GetNamedItem("userid").Value;
                DisplayName = oXN.Attributes.GetNamedItem("displayname").Value;
                isSysAdmin = Convert.ToInt32(oXN.Attributes.GetNamedItem("adminrights").Value);
                AddinAccess = Convert.ToInt32(oXN.Attributes.GetNamedItem("addinactions").Value);
                ModelerAccess = Convert.ToInt32(oXN.Attributes.GetNamedItem("modeleractions").Value);
                // modeleractionsrw is optional; with modeleractions="3" and no modeleractionsrw,
                // ModelerAccessRW is also 3.
                ModelerAccessRW = oXN.Attributes.GetNamedItem("modeleractionsrw") == null ? ModelerAccess : Convert.ToInt32(oXN.Attributes.GetNamedItem("modeleractionsrw").Value);
            }
        }

    }

    /// <summary>
    /// Pairs an object label with an action name.
    /// </summary>
    public class dFChange
    {
        public string Label;
        public string Action;
    }

    /// <summary>
    /// Names a member within a dimension and its model-specific dimension.
    /// </summary>
    public class dFWriteMember
    {
        public string Dimension;
        public string Model_Dimension;
        public string MemberId;
    }

    /// <summary>
    /// One cell value: Key is paired with a number, text, a tick count and a comment flag.
    /// </summary>
    public class dFTupleValue
    {
        #region Public Variables

        public string Key = "";
        public decimal Value;
        public string Text = "";
        public long Ticks;
        public bool isComment;

        #endregion
    }

    /// <summary>
    /// One workflow task assignment with its state and who carried it out, and when.
    /// </summary>
    public class dFWorkflowTask
    {
        #region Public Variables

        public long AssignmentId;
        public string TaskGUID = "";
        public string Type = "";
        public string AssignmentType = "";
        public string AssignmentTuple = "";
        public int State;
        public string ExecutedOn = "";
        public string ExecutedBy = "";
        public string Comments = "";

        #endregion
    }

    /// <summary>
    /// DataLocks, DimWrites and LockedScenarios stay null until assigned, while the two validated
    /// maps start out empty.
    /// </summary>
    public class dFPermissions
    {
        #region Public Variables

        public string Model = "";
        public string ScenarioDimLabel = "";
        public DataTable DataLocks;
        public Dictionary<string, dFWriteMember> DimWrites;
        public Dictionary<string, List<string>> LockedScenarios;
        public Dictionary<string, int> ValidatedDimWrites = new Dictionary<string, int>();
        public Dictionary<string, int> ValidatedLockedDimWrites = new Dictionary<string, int>();

        #endregion
    }

}
