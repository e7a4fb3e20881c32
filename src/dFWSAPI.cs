using System;
using System.Data;

namespace pelroNix
{
    /// <summary>
    /// The server reads behind dFGlobals.GetApplicationData: one method per cached table, each
    /// sending the matching dFWSActions request. Failed requests give a table named "ErrorTable".
    /// </summary>
    public static class dFWSAPI
    {
        public static DataTable getModels(string sApplication)
        {
            return SetKey(dFWSActions.GetModelList(sApplication), "Label");
        }

        // The time formats sent with member requests of a time hierarchy: its calendar's levels.
        public static string getTimePartition(dFTime oTimeInfo)
        {
            return oTimeInfo == null ? "" : oTimeInfo.GetTimeLevelsXML();
        }

        // Members of a measure dimension, limited by the server to the ones of the model.
        public static DataTable getMeasureDimMembers(string sModel, string sDimension)
        {
            DataTable dtMembers = dFWSActions.GetDimensionMembers(sModel, sDimension, "Measure", "", "", DateTime.Now, 0);
            return SetKey(dtMembers, "Label");
        }

        /// <summary>
        /// Parent-child member table of "Dimension.Hierarchy" as the server builds it (secured or
        /// time dimensions), with the ParentLabel column the hierarchy trees read. The table is
        /// kept in the local member cache under sCacheLabel.
        /// </summary>
        public static DataTable getModelDims(string sModel, string sDimensionHierarchy, string sDimensionType, string sTimeFormatsXML,
            string sCacheLabel, DateTime FileCreationTime, int nIsSecured)
        {
            DataTable dtMembers = dFWSActions.GetDimensionHierarchyMembers(sModel, sDimensionHierarchy, sDimensionType, sTimeFormatsXML, "", FileCreationTime, nIsSecured);
            if (dtMembers.TableName == "ErrorTable") return dtMembers;

            string[] arrDimHier = sDimensionHierarchy.Split('.');
            AddParentLabel(dtMembers, arrDimHier.Length > 1 ? arrDimHier[1] : "");
            if (sCacheLabel != "" && nIsSecured == 0)
            {
                dFFileFunctions.WriteCacheFile(dFGlobals.ProductPath,
                    dFGlobals.dFConnection.Server + "_" + dFGlobals.dFCurrentApplication + "_" + sCacheLabel, dtMembers, FileCreationTime);
            }
            return dtMembers;
        }

        /// <summary>
        /// Parent-child member table of one hierarchy built from the dimension's member table
        /// (the HL_{Hierarchy}_Parent column becomes ParentLabel); used for dimensions that are
        /// neither secured nor time, and kept in the local member cache.
        /// </summary>
        public static DataTable getModelDimsAlt(string sDimensionHierarchy, string sDimension, string sHierarchy, string sModel = "")
        {
            DataTable dtSource = dFGlobals.GetApplicationData("DIMENSIONMEMBERS", sDimensionHierarchy, sModel);
            if (dtSource == null) return new DataTable("ErrorTable");
            if (dtSource.TableName == "ErrorTable") return dtSource;

            DataTable dtMembers = dtSource.Copy();
            AddParentLabel(dtMembers, sHierarchy);

            DateTime LastChangeDateTime = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo[sDimension].LastChangeDateTime;
            dFFileFunctions.WriteCacheFile(dFGlobals.ProductPath,
                dFGlobals.dFConnection.Server + "_" + dFGlobals.dFCurrentApplication + "_" + sDimensionHierarchy + "$PC", dtMembers, LastChangeDateTime);
            return dtMembers;
        }

        private static DataTable SetKey(DataTable dtTable, string sColumn)
        {
            if (dtTable != null && dtTable.Columns.Contains(sColumn))
            {
                try
                {
                    dtTable.PrimaryKey = new DataColumn[] { dtTable.Columns[sColumn] };
                }
                catch (ArgumentException)
                {
                    // duplicate labels: the table is used without a key
                }
            }
            return dtTable;
        }

        private static void AddParentLabel(DataTable dtMembers, string sHierarchy)
        {
            if (dtMembers.Columns.Contains("ParentLabel")) return;

            DataColumn oParent = dtMembers.Columns.Add("ParentLabel", typeof(string));
            string sParentColumn = "HL_" + sHierarchy + "_Parent";
            foreach (DataRow oRow in dtMembers.Rows)
            {
                oRow[oParent] = dtMembers.Columns.Contains(sParentColumn) ? oRow[sParentColumn].ToString() : "";
            }
        }
    }
}
