/*
 * Starts a workflow instance from a dialog: the caller must call dFLoad before showing the form,
 * which filters the model's dimensions down to those named in the start task XML and loads them
 * and their preset members into the dimension selector. On OK the form requires an instance name
 * and a selection for every dimension. It warns about any chosen Scenario members that appear in
 * the unlocked-scenarios data, then fills InstanceName, TargetEndDate and RequestFilters and
 * closes with DialogResult.OK. The resize handlers keep the selector filling the client area below
 * its top offset.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Data.OleDb;

namespace pelroNix
{
    public partial class frmRunWorkflow : Form
    {
        #region Win Form initialization

        /// <summary>
        /// Zero means the scaling factors are not yet computed, so resizeForm computes them once on
        /// its first call.
        /// </summary>
        float fOrigSize = 0;
        int iOrigWidth = 770;
        int iOrigHeight = 560;
        float fOrigRatio = 1;
        float fWidthRatio = 1;

        /// <summary>
        /// Workflow and Model are set by dFLoad; InstanceName, TargetEndDate and RequestFilters are
        /// set only on a successful OK, and TargetEndDate stays empty when the date box is
        /// unchecked.
        /// </summary>
        public string Workflow = "";
        public string Model = "";
        public string InstanceName = "";
        public string TargetEndDate = "";
        public string RequestFilters = "";

        public frmRunWorkflow()
        {
            InitializeComponent();
            this.Icon = dFUtility.GetAppIcon();
            // The selector gets the same margin on both sides. For example, a client width of 754
            // with Left 10 gives a width of 734.
            dFDimensionSelector.Size = new System.Drawing.Size(this.ClientSize.Width - dFDimensionSelector.Left * 2, this.ClientSize.Height - dFDimensionSelector.Top);
        }
        #endregion

        public void dFLoad(string sWorkflow, string sModel, string sStartTaskXML)
        {
            Workflow = sWorkflow; Model = sModel;
            txtInstance.Text = sWorkflow;

            // The copy lets rows be deleted below without changing the table returned by GetData.
            DataTable dtDimensions = (dFGlobals.dFBase.GetData("MODELDIMENSIONS", Model)).Copy();
            XmlDocument xdStart = new XmlDocument();
            xdStart.LoadXml(sStartTaskXML);
            XmlNodeList xnlDimensions = xdStart.SelectNodes("//task/workflowfilters/dimension");
            XmlNodeList xnlDim; string sDim; dFMember dfm;
            Dictionary<string, string> dSelected = new Dictionary<string, string>();
            string sWorkflowFilters; XmlNodeList xnlFilter;
            for (int i = 0; i < xnlDimensions.Count; i++)
            {
                dfm = new dFMember();
                sDim = xnlDimensions[i].Attributes.GetNamedItem("label").Value;
                xnlDim = xnlDimensions[i].SelectNodes("member");
                // A dimension label repeated in the task XML makes Dictionary.Add throw.
                dSelected.Add(sDim, "");
                for (int j = 0; j < xnlDim.Count; j++)
                {
                    dfm.Label = xnlDim[j].Attributes.GetNamedItem("label").Value;
                    // The OuterXml of each member is appended under its dimension, so one
                    // dimension can carry several member elements.
                    dSelected[sDim] = dSelected[sDim] + xnlDim[j].OuterXml;
                }
            }
            // Dimensions absent from the task's workflowfilters are marked deleted. AcceptChanges
            // then removes them, because the next loop reads Dimension and that would fail on a
            // deleted row.
            for (int i = dtDimensions.Rows.Count - 1; i >= 0; i--)
            {
                if (!dSelected.ContainsKey(dtDimensions.Rows[i]["Dimension"].ToString()))
                {
                    dtDimensions.Rows[i].Delete();
                }
            }
            dtDimensions.AcceptChanges();
            // Members are rebuilt in the table's row order and wrapped in a root element so
            // xdStart can be reloaded and queried.
            sWorkflowFilters = "<workflow><members>";
            for (int i = 0; i < dtDimensions.Rows.Count; i++)
            {
                sWorkflowFilters = sWorkflowFilters + dSelected[dtDimensions.Rows[i]["Dimension"].ToString()];
            }
            sWorkflowFilters = sWorkflowFilters + "</members></workflow>";
            xdStart.LoadXml(sWorkflowFilters);
            xnlFilter = xdStart.SelectNodes("//workflow/members/member");

            dFDimensionSelector.dFLoad(sModel, dtDimensions, true, 0, false, false, false);
            dFDimensionSelector.loadDimSelections(xnlFilter, true);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // A blank instance name returns silently and leaves the dialog open.
            if (txtInstance.Text.Trim() == "") { return; }

            if (!dFDimensionSelector.AllDimsRepresented())
            {
                DialogResult dr = MessageBox.Show("A selection must be made for each Dimension listed!", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); return;
            }
            string sWorkflow = string.Format("<workflow label=\"{0}\" model=\"{1}\"/>", Workflow, Model);
            // Making Label the primary key lets Rows.Find look up scenarios by label.
            DataTable dtUnlocked = dFGlobals.dFBase.GetData("UnlockedScenarios", sWorkflow); DataColumn[] keyColumns = new DataColumn[1];
            keyColumns[0] = dtUnlocked.Columns["Label"];
            dtUnlocked.PrimaryKey = keyColumns;
            RequestFilters = dFDimensionSelector.GetRequestMemberFilters();
            string sLockWarnings = ""; XmlDocument xdFilters = new XmlDocument(); xdFilters.LoadXml("<requestmemberfilters>" + RequestFilters + "</requestmemberfilters>");


            string sMemberLabel; dFMember dfm;
            XmlNodeList xnlMembers = xdFilters.SelectNodes("//requestmemberfilters/member[@dimensiontype='Scenario']");
            for (int i = 0; i < xnlMembers.Count; i++)
            {
                dfm = new dFMember();
                sMemberLabel = xnlMembers[i].Attributes.GetNamedItem("label").Value;
                dfm.SetLabelAndHierarchy(sMemberLabel);
                // A scenario label found in the unlocked table counts as not locked and is added
                // to the warning list, one label per line.
                if (dtUnlocked.Rows.Find(dfm.Label) != null)
                {
                    if (sLockWarnings != "") { sLockWarnings = sLockWarnings + "\r\n"; }
                    sLockWarnings = sLockWarnings + dfm.Label;
                }
            }
            if (sLockWarnings != "")
            {
                // The default button is No; answering No keeps the dialog open so the selection
                // can be changed.
                if (MessageBox.Show("The following Scenario(s) are not currently locked. Do you still want to start the workflow?\r\n\r\n" + sLockWarnings, "Warning: " + dFGlobals.dFCurrentApplication, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No) { return; }
            }
            InstanceName = txtInstance.Text;
            if (dtpTargetEndDate.Checked)
            {
                // ToShortDateString uses the current culture's format, not the picker's yyyy-MM-dd
                // display format.
                TargetEndDate = dtpTargetEndDate.Value.ToShortDateString();
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
        #region Event Handlers

        private void resizeForm()
        {
            if (fOrigSize == 0)
            {
                clsCommonOperations.fCalculateFactorSize(this, iOrigWidth, iOrigHeight, out fOrigSize, out fOrigRatio, out fWidthRatio);
            }
            dFDimensionSelector.Size = new System.Drawing.Size(this.ClientSize.Width - dFDimensionSelector.Left * 2, this.ClientSize.Height - dFDimensionSelector.Top);
        }
        private void frmRunWorkflow_Shown(object sender, EventArgs e)
        {
            this.resizeForm();
            // The selector is rescaled only when the computed width ratio differs from 1.
            if (fWidthRatio != 1)
            {
                dFDimensionSelector.dFShown(fWidthRatio);
            }
        }
        private void frmRunWorkflow_Resize(object sender, EventArgs e)
        {
            this.resizeForm();
        }

        private void frmRunWorkflow_Load(object sender, EventArgs e)
        {
            // Pressing Enter triggers the selector's search button instead of OK.
            this.AcceptButton = dFDimensionSelector.GetSearchButton();
        }
        #endregion
    }
}
