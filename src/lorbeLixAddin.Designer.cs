using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Microsoft.Office.Interop.Excel;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using Excel = Microsoft.Office.Interop.Excel;
using Office = Microsoft.Office.Core;
using Microsoft.Office.Tools.Excel;


namespace pelroNix
{
      [global::System.Security.Permissions.PermissionSetAttribute(global::System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    
    public sealed partial class lorbeLixAddin : Microsoft.Office.Tools.AddInBase
    {
        private bool ValidateDimensionSheet(Microsoft.Office.Interop.Excel.Range dFCell)
        {

            Microsoft.Office.Interop.Excel.Worksheet dFWorksheet = dFCell.Worksheet;
            string cubeName;
            System.Data.DataTable dFMasterDataTable;
            Dictionary<string, string> DimensionsDictionary;

            cubeName = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].SelectedCube;
            dFMasterDataTable = dFGlobals.RelDataSets["MODELDIMENSIONS"];
            DimensionsDictionary = dFMasterDataTable.AsEnumerable().Where(d => d.Field<string>("DimensionType") != "Data").Select(d => d.Field<string>("Dimension")).ToDictionary<string, string>(d => d);
            commandBarName = "";

            bool dFRetVal = true;

            //Must contain the headers as per below
            if (("" + dFWorksheet.Cells[1, 1].Value2).ToLower() != (cubeName.ToLower() + "_datatype"))
                dFRetVal = false;

            if (("" + dFWorksheet.Cells[1, DimensionsDictionary.Count].Value2).ToLower() != "from_value")
                dFRetVal = false;

            if (("" + dFWorksheet.Cells[1, DimensionsDictionary.Count + 1].Value2).ToLower() != "to_value")
                dFRetVal = false;

            if (("" + dFWorksheet.Cells[1, DimensionsDictionary.Count + 2].Value2).ToLower() != "changedatetime")
                dFRetVal = false;

            if (("" + dFWorksheet.Cells[1, DimensionsDictionary.Count + 3].Value2).ToLower() != "userid")
                dFRetVal = false;

            if (dFRetVal)
            {
                for (int i = 2; i <= DimensionsDictionary.Count - 1; i++)
                {
                    string xDimension = "" + dFWorksheet.Cells[1, i].Value2;
                    if (!DimensionsDictionary.ContainsKey(xDimension))
                    {
                        dFRetVal = false;
                        break;
                    }
                }
            }

            if (dFRetVal)
            {
                System.Collections.Generic.HashSet<int> dFHashSet = new System.Collections.Generic.HashSet<int>();

                for (int i = 1; i <= dFWorksheet.UsedRange.Columns.Count; i++)
                {
                    foreach (Microsoft.Office.Interop.Excel.Range cell in dFCell.Columns[i].Cells)
                    {
                        if (cell.Column <= DimensionsDictionary.Count + 3)
                        {
                            string xDataType = "" + dFWorksheet.Cells[cell.Row, 1].Value2;
                            if (xDataType == "Value" || xDataType == "Comment")
                            {
                                if (!dFHashSet.Contains(cell.Row))
                                    dFHashSet.Add(cell.Row);
                            }
                        }
                    }
                }

                if (dFHashSet.Count > 0)
                {
                    commandBarName = "{" + string.Join(",", dFHashSet) + "}";
                }
            }

            return dFRetVal;

        }
    }
}
