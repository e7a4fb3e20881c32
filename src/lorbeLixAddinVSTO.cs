/*
 * Runs an Excel VSTO add-in. The constructor seeds empty labels, a range-expansion list and the
 * COM missing-argument marker, and passes the application factory to a shared host helper. On
 * startup it loads a UDF add-in from two startup values, updates registration, removes its buttons
 * from the cell context menu, and refreshes a cache only while a connection is open.
 */
using System;
using Excel = Microsoft.Office.Interop.Excel;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.Reflection;
using Microsoft.Office.Core;
using Microsoft.Office.Tools;

namespace pelroNix
{
    [global::Microsoft.VisualStudio.Tools.Applications.Runtime.StartupObject(0)]
    [global::System.Security.Permissions.PermissionSet(global::System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    public sealed partial class lorbeLixAddin : Microsoft.Office.Tools.AddInBase
    {
        public AddinDispatcher Dispatcher { get; private set; }
        [System.Diagnostics.DebuggerNonUserCode()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public lorbeLixAddin(Microsoft.Office.Tools.Excel.ApplicationFactory factory, System.IServiceProvider serviceProvider)
            : base(factory, serviceProvider, "AddIn", "ThisAddIn")
        {
            rangeExpansions = new List<ReportRangeExpansion>();
            sheetLabel = "";
            rangeLabel = "";
            commandBarName = "";
            controlCaption = "";
            controlTag = "";
            // Type.Missing fills optional parameters left out of COM interop calls.
            missingArgument = System.Type.Missing;

            Helpers.AddinHost.ApplicationFactory = factory;
        }
        #region COM ADD-IN OVERRIDES
        protected override object RequestComAddInAutomationService()
        {
            // The automation object is built on the first request, and later requests get the same
            // instance.
            if (comAddInAutomationService == null)
                comAddInAutomationService = new dFSharedClass();
            return comAddInAutomationService;
        }
        #endregion

        private void OnStartup2(object sender, System.EventArgs e)
        {
            // Reads indexes 0 and 1, so the startup values must hold at least two entries.
            LoadUDFAddin(Helpers.StartupArgs.Value[0], Helpers.StartupArgs.Value[1]);
            UpdateAddinRegistration();
            RemoveCellMenuItems();
            if (dFGlobals.dFConnection.isConnected)
            {
                UpdateDagCacheAsync(dFGlobals.ACTIVE_USER_OPTION_KEY.user);
            }
        }
        /// <summary>
        /// "Cell" names Excel's built-in right-click menu for worksheet cells.
        /// </summary>
        CommandBar GetCellCommandBar() => GetCommandBars()["Cell"];
        private void RemoveCellMenuItems()
        {
            RemoveCellMenuItem(cloneUpLabel);
            RemoveCellMenuItem(cloneDownLabel);
            RemoveCellMenuItem(pullUpLabel);
            RemoveCellMenuItem(pushDownLabel);
            RemoveCellMenuItem(clearCashFormulaeLabel);
        }
        private void RemoveCellMenuItem(string buttonLabel)
        {
            try
            {
                // The label is passed as FindControl's Tag argument. If no match is found, the
                // exception is caught, so removing an absent button does nothing.
                GetCellCommandBar().FindControl(MsoControlType.msoControlButton, Type.Missing, buttonLabel).Delete();
            }
            catch (Exception ex) { }
        }

    }
}
