using System;
using System.Data;

namespace pelroNix
{
    // The names below are older names of the cached application tables of dFGlobals.GetApplicationData
    // ("DIMENSIONS", "DIMENSIONMEMBERS", "DIMHIERARCHYLIST", "MODELDIMENSIONS", ...).

    public static class LibraryData
    {
        public static DataTable GetData(string sObjectType, string sObjectLabel)
        {
            return dFGlobals.GetApplicationData(sObjectType, sObjectLabel) ?? new DataTable("ErrorTable");
        }

        /// <summary>
        /// "MEASURES" gives the members of the measure dimension sObjectLabel ("Dim" or
        /// "Dim.Hier") that belong to sModel; other types ignore the model.
        /// </summary>
        public static DataTable GetData(string sObjectType, string sModel, string sObjectLabel)
        {
            if (sObjectType == "MEASURES")
            {
                return dFWSAPI.getMeasureDimMembers(sModel, sObjectLabel);
            }
            return GetData(sObjectType, sObjectLabel);
        }
    }





    public static class dFDFLabels
    {
        /// <summary>
        /// An empty label table: Label (the key) and DataType, e.g. the "HierarchyProperties"
        /// list of member table columns with their types.
        /// </summary>
        public static DataTable getDFLabelsDataTable(string sTableName, string sLabelSet)
        {
            DataTable dtLabels = new DataTable(sTableName);
            DataColumn oLabel = dtLabels.Columns.Add("Label", typeof(string));
            DataColumn oDataType = dtLabels.Columns.Add("DataType", typeof(string));
            dtLabels.PrimaryKey = new DataColumn[] { oLabel };
            return dtLabels;
        }
    }

    public static class SqlQuery
    {
        // The "Hierarchy.MemberId" a tuple ("Dim=Hier.Id;Dim2=...;") holds for one dimension, "" if none.
        public static string ReplaceParam(string sTuple, string sDimension)
        {
            return dFCommonFunctions.ExtractTupleValue(sTuple ?? "", sDimension);
        }
    }
}
