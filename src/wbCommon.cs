using System;
using System.Data;
using System.IO;
using System.Windows.Forms;

namespace pelroNix
{
    /// <summary>
    /// Application, model and workbook operations of the automation API (macros).
    /// </summary>
    public static class wbCommon
    {
        /// <summary>
        /// Makes oApplication current and selects sModel in it and on the ribbon ("" keeps the selected model, or
        /// takes the first one), loading the model list and the model's dimensions when needed.
        /// Returns false, with the reason in dFMessage, when the model does not exist.
        /// </summary>
        public static bool DF_Login(dFApplication oApplication, string sModel)
        {
            dFGlobals.dFCurrentApplication = oApplication.Label;
            if (oApplication.dFModels == null || oApplication.dFModels.Rows.Count == 0)
            {
                oApplication.LoadCubes();
            }
            if (oApplication.dFModels == null || oApplication.dFModels.Rows.Count == 0)
            {
                dFGlobals.dFMessage = "No Models are available in Application '" + oApplication.Label + "'!";
                return false;
            }

            if (string.IsNullOrEmpty(sModel))
            {
                sModel = oApplication.SelectedCube != "" ? oApplication.SelectedCube : oApplication.dFModels.Rows[0]["Label"].ToString();
            }

            if (!oApplication.dFModelInfo.ContainsKey(sModel))
            {
                DataRow oModelRow = null;
                foreach (DataRow oRow in oApplication.dFModels.Rows)
                {
                    if (string.Equals(oRow["Label"].ToString(), sModel, StringComparison.OrdinalIgnoreCase))
                    {
                        oModelRow = oRow;
                        break;
                    }
                }
                if (oModelRow == null)
                {
                    dFGlobals.dFMessage = "Model '" + sModel + "' does not exist in Application '" + oApplication.Label + "'!";
                    return false;
                }
                oApplication.dFModelInfo.Add(oModelRow["Label"].ToString(), new dFCube(oApplication.Label, oModelRow));
            }

            dFCube oCube = oApplication.dFModelInfo[sModel];
            oApplication.SelectedCube = oCube.Label;
            dFGlobals.dFRibbon.LoadCubes(oCube.Label);
            return true;
        }

        public static string DF_GetDomain()
        {
            return Environment.UserDomainName;
        }

        /// <summary>
        /// Downloads a library file ("{Shared}", "{Public}", "{Personal}" folders) into the
        /// application's local folder and returns its local path, or "" when the download failed.
        /// sOwner is the file GUID of a shared file; sDomain is the user's logon domain.
        /// </summary>
        public static string DF_GetFileInfo(string sApplication, string sFolder, string sName, string sDomain, string sOwner)
        {
            string sAppFolder = dFFileFunctions.CreateAppDataFolders();
            return dFWSActions.OpenFileFromLibrary(sApplication, sFolder, sName, sAppFolder, sOwner);
        }

        // Lets the user pick a workbook file and opens it; false when nothing was opened.
        public static bool DF_OpenWorkbook(dFApplication oApplication)
        {
            using (OpenFileDialog oDialog = new OpenFileDialog())
            {
                oDialog.Title = "Open Workbook";
                oDialog.Filter = "Excel Workbooks|*.xlsx;*.xlsm;*.xlsb;*.xls|All Files|*.*";
                oDialog.InitialDirectory = dFFileFunctions.CreateAppDataFolders();
                if (oDialog.ShowDialog() != DialogResult.OK || !File.Exists(oDialog.FileName))
                {
                    dFGlobals.dFMessage = "No Workbook selected!";
                    return false;
                }
                Helpers.AddinHost.Addin.Application.Workbooks.Open(oDialog.FileName);
            }
            return true;
        }
    }
}
