using System;
using System.Data;

namespace pelroNix
{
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
            dtLabels.Columns.Add("DataType", typeof(string));
            dtLabels.PrimaryKey = new DataColumn[] { oLabel };
            return dtLabels;
        }
    }
}
