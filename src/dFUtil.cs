using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace pelroNix
{
    /// <summary>
    /// Helpers shared by the service layer and the dialogs: views trimmed to a model, and thin
    /// operations on dFHierarchyTree.
    /// The instance members are the ones reached through dFGlobals.dFUtil.
    /// </summary>
    public class dFUtil
    {
        #region Views

        /// <summary>
        /// Drops the slicer entries of dimensions that the model does not use.
        /// "&lt;Current Model&gt;" stands for the current application's selected model.
        /// </summary>
        public static void CustomizeCVForModel(string sModel, ref dFCurrentView oCV)
        {
            if (sModel == "<Current Model>")
            {
                sModel = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].SelectedCube;
            }
            dFApplication oApplication = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication];
            if (string.IsNullOrEmpty(sModel) || !oApplication.dFModelInfo.ContainsKey(sModel)) return;

            // the model's dimensions as loaded with the model, else from the cached tables
            DataTable dtModelDims = oApplication.dFModelInfo[sModel].dFDimensions ?? dFGlobals.GetApplicationData("MODELDIMENSIONS", sModel);
            if (dtModelDims == null || !dtModelDims.Columns.Contains("Dimension") || dtModelDims.Rows.Count == 0) return;

            HashSet<string> hDims = new HashSet<string>(dtModelDims.Rows.Cast<DataRow>().Select(r => r["Dimension"].ToString()), StringComparer.OrdinalIgnoreCase);
            foreach (string sDimension in oCV.Slicer.Keys.ToList())
            {
                if (!hDims.Contains(sDimension))
                {
                    oCV.Slicer.Remove(sDimension);
                }
            }
        }

        #endregion

        #region Hierarchy trees

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Scrolls the tree inside the control back to its left edge, and with bSelected brings
        /// the selected node into view.
        /// </summary>
        public static void ResetTreeViewHorizontalScroll(dFHierarchyTree oTree, bool bSelected)
        {
            TreeView oTreeView = oTree.Controls.OfType<TreeView>().FirstOrDefault();
            if (oTreeView == null) return;

            if (bSelected && oTreeView.SelectedNode != null)
            {
                oTreeView.SelectedNode.EnsureVisible();
            }
            if (Environment.OSVersion.Platform == PlatformID.Win32NT && oTreeView.IsHandleCreated)
            {
                const int WM_HSCROLL = 0x0114;
                const int SB_LEFT = 6;
                SendMessage(oTreeView.Handle, WM_HSCROLL, (IntPtr)SB_LEFT, IntPtr.Zero);
            }
        }

        #endregion

        #region Dialog helpers

        public static string GetItemText(ComboBoxItem oItem)
        {
            return oItem == null ? "" : oItem.Value;
        }

        // The dependent worksheet combo lists sheet names as they are stored.
        public static string ResolveUserName(string sDisplayName)
        {
            return (sDisplayName ?? "").Trim();
        }

        #endregion
    }
}
