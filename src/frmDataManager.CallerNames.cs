using System;
using System.Windows.Forms;
using System.Xml;
using Excel = Microsoft.Office.Interop.Excel;

namespace pelroNix
{
    /// <summary>
    /// The names the Data Manager's callers use: the set* and get* names are the form's own
    /// setup and request members; the wk* fields describe a request made by a macro, which the
    /// form loads when it is shown or when RunInputSchedule runs it without a dialog.
    /// </summary>
    public partial class frmDataManager
    {
        public XmlNodeList wkDataManagerFilter;
        public Excel.Worksheet dFInputSheet;
        public string wkCubeName = "";
        public string wkDPRequest = "";
        public bool wkAutomaticRule;
        public string wkValueOptions = "Values";
        public bool wkSuppressZeros;
        public bool wkSumValues;
        public bool wkUseAccountingSign;
        public string wkFavoriteName = "";
        public string wkCheckedPVs = "";

        private bool bWorkFieldsLoaded = false;

        /// <summary>
        /// Sets the form up from the wk* fields once; a request without wkDPRequest is left to
        /// the caller's own dFLoad. For a business rule the form's Text carries the rule name.
        /// </summary>
        private void LoadWorkFields()
        {
            if (bWorkFieldsLoaded || string.IsNullOrEmpty(wkDPRequest))
            {
                return;
            }
            bWorkFieldsLoaded = true;

            string sBusinessRule = this.Text;
            setSelectionList(sBusinessRule, wkDataManagerFilter, null);
            dFLoad(wkCubeName, wkDPRequest, wkAutomaticRule);

            if (wkDPRequest == "EXTRACT")
            {
                setExtractOptions(wkValueOptions, wkSuppressZeros, wkSumValues, wkUseAccountingSign, "", "");
            }
        }

        /// <summary>
        /// Runs the wk* request without showing the form. Success holds the outcome, and
        /// dFGlobals.dFMessage the reason for a failure.
        /// </summary>
        public bool RunInputSchedule(bool bShowDialog)
        {
            LoadWorkFields();
            Success = dFAction(bShowDialog);
            return Success;
        }

        /// <summary>
        /// Ends a finished request: the form is closed and released from
        /// dFGlobals.DataManagerForm. bShowDialog confirms the end to the user.
        /// </summary>
        public bool OK2Close(bool bShowDialog)
        {
            if (bShowDialog)
            {
                MessageBox.Show(this.Text + " completed.", dFGlobals.ProductLabel, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            if (ReferenceEquals(dFGlobals.DataManagerForm, this))
            {
                dFGlobals.DataManagerForm = null;
            }
            this.Close();
            return true;
        }

        protected override void OnLoad(EventArgs e)
        {
            LoadWorkFields();
            base.OnLoad(e);
        }
    }
}
