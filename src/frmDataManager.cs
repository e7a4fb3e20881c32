/*
 * A dialog that drives three server actions on a model: clearing data, extracting data, or running
 * a business rule. A caller may first hand over saved selections with setSelectionList, then calls
 * dFLoad with the action name, and may preset options with setClearOptions or setExtractOptions.
 * dFLoad shapes the form for that action and loads the dimension selector, either from the model's
 * dimensions or from the dimensions of the rule picked in the tree. dFAction, reached through OK
 * or called directly with no dialogs, checks the selections, builds an XML job request, asks for
 * confirmation, and submits it. The form keeps a find-state over the rule tree and computes a
 * display scale once, on its first show or resize.
 */
using System;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Drawing.Drawing2D;
using Excel = Microsoft.Office.Interop.Excel;
using System.Linq;

namespace pelroNix
{
    public partial class frmDataManager : Form
    {
        /// <summary>
        /// Set by btnOK_Click from dFAction's result; true only after the chosen action was
        /// confirmed and submitted.
        /// </summary>
        public bool Success;
        /// <summary>
        /// Holds the model's dimension table for Clear and Extract, but the rule list from
        /// GetBusinessRuleList (rows with Label and a comma-separated Dimension) for business-rule
        /// runs, which is what loadBusinessRuleDimensions filters.
        /// </summary>
        private DataTable dtDimensions;
        /// <summary>
        /// Rule labels for the tree; each row's Label becomes one root node.
        /// </summary>
        private DataTable BRDetails;
        /// <summary>
        /// Saved member selections from setSelectionList; they are applied to the selector once and
        /// then set to null after a rule's dimensions are loaded.
        /// </summary>
        private XmlNodeList cdlModelMembers;
        /// <summary>
        /// Saved property filters, applied only on the Extract path.
        /// </summary>
        private XmlNode oProperties;
        /// <summary>
        /// Stays 0 until dFResize first computes the scale, so the computation runs only once.
        /// </summary>
        private float formScale;
        /// <summary>
        /// True once the last match of the current search has been selected; the next find shows
        /// the end-of-search message instead of moving.
        /// </summary>
        private bool newSearch;
        /// <summary>
        /// Index in nodeList of the next match that find will select.
        /// </summary>
        private int iNum;
        private string searchTerm;
        /// <summary>
        /// Normalised by dFLoad to "Clear", "Extract" or "RunBusinessRule" after setup; dFAction
        /// switches on its upper-case form.
        /// </summary>
        public string Action = "";
        public string Model = "";
        public string XMLRequestFilters = "";
        public string XMLPropertyFilters = "";
        public string ExtractType = "";
        /// <summary>
        /// Copied from the selector in dFAction; when empty, the XML builders fill it from the
        /// first slicer entry of the time dimension.
        /// </summary>
        public string TimeHierarchy = "";
        /// <summary>
        /// Rule label to preselect in the tree; it is matched only while Action still holds a
        /// caller alias rather than "RunBusinessRule".
        /// </summary>
        private string sBRSelected = "";
        /// <summary>
        /// Base size passed to the scale computation in dFResize, together with iBaseWidth.
        /// </summary>
        private int iBaseHeight = 678;
        private int iBaseWidth = 764;
        private float widthScale = 1f;
        private float fontScale = 1f;
        /// <summary>
        /// Forces the first find to build the match list even when the search text is unchanged; it
        /// becomes false once a search finds matches.
        /// </summary>
        private bool blnReset = true;
        /// <summary>
        /// Matches collected by the tree search in tree order; cmdFind steps through them with
        /// iNum.
        /// </summary>
        private List<TreeNode> nodeList = new List<TreeNode>();
        private Dictionary<string, int> nodeDict = new Dictionary<string, int>();

        // Constructor
        public frmDataManager() // Constructor
        { // Constructor
            // The selector is stretched to fill the client area below its top edge: with a client
            // size of 748 x 639 and the selector at (3, 178), it becomes 742 x 461.
            InitializeComponent();
            this.Icon = RibbonButtons.GetRibbonImage("PelroNix.Resources.dF.ico");
            this.dFDimensionSelector.Size = new Size(this.ClientSize.Width - (this.dFDimensionSelector.Left * 2), this.ClientSize.Height - this.dFDimensionSelector.Top);
        } // Constructor

        /// <summary>
        /// dFLoad - This event will prepare the Dimension member list prior to form showing. 
        /// </summary>
        public void dFLoad(string sModel, string sAction, bool bProcessAutomaticRule)
        { // Load          
            // Action starts as the caller's alias and is replaced by the canonical name at the end
            // of each case, so loadTreeViewBusinessRules still sees the alias while it runs.
            this.Action = sAction;
            this.Model = sModel;
            // Set before the switch so the business-rule path starts with the caller's choice;
            // other actions hide this box.
            this.chkProcessAutoRule.Checked = bProcessAutomaticRule;

            // Preset menu items.
            //       
            try
            {
                // Each action accepts two or more spellings; unknown names leave the form in its
                // designer state with no dimensions loaded.
                switch (sAction)
                { // Select Action

                    case "Clear":
                    case "CLEARDATA":
                        // Clear hides the extract-only boxes and the rule tree but keeps the type
                        // combo, which chooses whether values, comments or both are cleared.
                        this.Text = "Data Manager: Clear Data";
                        this.txtInstructions.Text = "Define the region of data to clear by selecting members of dimensions.";
                        this.chkSumValues.Visible = false;
                        this.chkSuppressZero.Visible = false;
                        this.chkUseSign.Visible = false;
                        this.chkProcessAutoRule.Visible = false;
                        this.chkRepeatRuleByTime.Visible = false;
                        this.grbOptionsBR.Visible = false;
                        this.cboExtractType.DropDownStyle = ComboBoxStyle.DropDownList;
                        this.cboExtractType.DrawMode = DrawMode.OwnerDrawFixed;
                        // The combo is owner-drawn from here, so items are painted by the shared
                        // draw handler rather than the default renderer.
                        this.cboExtractType.DrawItem += new DrawItemEventHandler(dFGlobals.Combobox_DrawItem);
                        int val = this.cboExtractType.Items.Add(new ComboBoxItem("Values", "Values"));
                        int comments = this.cboExtractType.Items.Add(new ComboBoxItem("Comments", "Comments"));
                        int both = this.cboExtractType.Items.Add(new ComboBoxItem("Both", "Values and Comments")); //Both options         
                        // ComboBoxItem's Value is what dFAction, PrepareXMLRequest and
                        // setClearOptions read back; Text is only shown.
                        this.cboExtractType.ValueMember = "Value";
                        this.cboExtractType.DisplayMember = "Text";
                        this.cboExtractType.SelectedIndex = 0;
                        //
                        this.dtDimensions = dFGlobals.GetApplicationData("MODELDIMENSIONS", Model);
                        // Loads the selector from the model's dimensions; the Extract call differs
                        // only in its last argument.
                        this.dFDimensionSelector.dFLoad(Model, this.dtDimensions, true, 0, false, false, false);
                        // Only the "CLEARDATA" alias restores saved selections, so callers passing
                        // "Clear" get an empty selector.
                        if (sAction != "Clear")
                        {
                            Action = "Clear";
                            if (this.cdlModelMembers != null && this.cdlModelMembers.Count > 0)
                            {
                                this.dFDimensionSelector.loadDimSelections(this.cdlModelMembers, false);
                            }
                        }
                        break;
                    case "Extract":
                    case "EXTRACT":
                        // A workbook is opened if Excel has none, so the extract has somewhere to
                        // go.
                        if (Helpers.AddinHost.Addin.Application.Workbooks.Count == 0)
                        {
                            Excel.Workbook myWorkBook = Helpers.AddinHost.Addin.Application.Workbooks.Add(Type.Missing);
                        }
                        this.cboExtractType.DropDownStyle = ComboBoxStyle.DropDownList;
                        this.cboExtractType.DrawMode = DrawMode.OwnerDrawFixed;
                        this.cboExtractType.DrawItem += new DrawItemEventHandler(dFGlobals.Combobox_DrawItem);
                        int valO = this.cboExtractType.Items.Add(new ComboBoxItem("Values", "Values"));
                        int commentsO = this.cboExtractType.Items.Add(new ComboBoxItem("Comments", "Comments"));
                        int bothO = this.cboExtractType.Items.Add(new ComboBoxItem("Both", "Values and Comments")); //Both options 
                        // The three audit types are offered only when the model's audit log flag
                        // is 1, so the audit-only date controls cannot appear otherwise.
                        if (dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModelInfo[Model].EnableAuditLog == 1)
                        {
                            int values = this.cboExtractType.Items.Add(new ComboBoxItem("AuditValues", "Audit Values"));
                            int comments1 = this.cboExtractType.Items.Add(new ComboBoxItem("AuditComments", "Audit Comments"));
                            int both1 = this.cboExtractType.Items.Add(new ComboBoxItem("AuditBoth", "Audit Values and Comments")); //Both options
                        }

                        this.cboExtractType.ValueMember = "Value";
                        this.cboExtractType.DisplayMember = "Text";
                        this.cboExtractType.SelectedIndex = 0;
                        // Attached after SelectedIndex is set to 0, so the initial selection does
                        // not run the handler; later changes, including those from
                        // setExtractOptions, do.
                        this.cboExtractType.SelectedIndexChanged += new EventHandler(cboExtractType_SelectedIndexChanged);
                        this.Text = "Data Manager: Extract Data";
                        this.txtInstructions.Text = "Define the region of data to extract by selecting members of dimensions.";
                        this.chkProcessAutoRule.Visible = false;
                        this.chkRepeatRuleByTime.Visible = false;
                        this.grbOptionsBR.Visible = false;

                        // Rate models always extract with the accounting sign, so the box is
                        // forced on and locked.
                        if (dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModelInfo[Model].ModelType == "Rate")
                        {
                            this.chkUseSign.Checked = true;
                            this.chkUseSign.Enabled = false;
                        }

                        this.dtDimensions = dFGlobals.GetApplicationData("MODELDIMENSIONS", Model);
                        this.dFDimensionSelector.dFLoad(Model, this.dtDimensions, true, 0, false, false, true);

                        // Saved selections and property filters are restored only when called with
                        // the "EXTRACT" alias.
                        if (sAction != "Extract")
                        {
                            Action = "Extract";
                            if (cdlModelMembers != null)
                            {
                                if (cdlModelMembers.Count > 0)
                                {
                                    this.dFDimensionSelector.loadDimSelections(this.cdlModelMembers, false);
                                }
                            }

                            if ((this.oProperties != null))
                            {
                                this.dFDimensionSelector.loadDimFilters(this.oProperties);
                            }
                        }
                        break;
                    case "RunBusinessRule":
                    case "BRP":
                    case "BRPM":
                    case "TBRP":
                        //Reduce the size of the Property Filters image list
                        this.imlPropertyFilters.ImageSize = new Size(16, 16);
                        // State image 0 is the blank image a node shows when not selected, and 1
                        // is the arrow put on the selected rule; the tree handlers use these two
                        // indexes.
                        this.imlPropertyFilters.Images.Add("NoImage", new Bitmap(1, 1));
                        this.imlPropertyFilters.Images.Add("ArrowRight", Properties.Resources.ArrowRight);
                        // "TBRP" is a business-rule run with the repeat-by-time box already
                        // ticked; it is then handled as "BRP".
                        if (sAction == "TBRP")
                        {
                            sAction = "BRP";
                            this.chkRepeatRuleByTime.Checked = true;
                        }
                        this.Text = "Data Manager: Run Business Rule";
                        this.txtInstructions.Text = "Select a rule and select the region of the database.";
                        // The rule group sits where the options group is, so the options are
                        // hidden and the rule tree brought to the front.
                        grbOptionsExtract.Visible = false;                        
                        grbOptionsBR.BringToFront();
                        //Load rule names.
                        //MOD-003-S - BEGIN CHANGES
                        this.BRDetails = dFGlobals.GetApplicationData("MODELBUSINESSRULES", Model);
                        // dtDimensions is replaced with the rule list so that
                        // loadBusinessRuleDimensions can look up the dimensions of the selected
                        // rule.
                        this.dtDimensions = dFWSActions.GetBusinessRuleList(Model);
                        // Must follow the two loads above: selecting a node here leads to
                        // loadBusinessRuleDimensions, which reads dtDimensions.
                        this.loadTreeViewBusinessRules(BRDetails);
                        //MOD-003-E - END CHANGES
                        if (sAction != "RunBusinessRule")
                        {
                            Action = "RunBusinessRule";
                            // "BRPM" also loads the selected rule's dimensions and any saved
                            // member selections straight away.
                            if (sAction == "BRPM")
                            {
                                this.loadBusinessRuleDimensions();
                            }
                        }
                        break;
            } // Select Action
            }
            catch (Exception ex)
            {
                // Any failure during setup is shown as a warning and the form stays open with
                // whatever was set up before it.
                DialogResult buttonclicked = MessageBox.Show("dFLoad: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }                      
        } // Load  

        /// <summary>
        /// setSelectionList - This method will set the libMemberSelect option.
        /// </summary>
        public void setSelectionList(string sBusinessRule,  XmlNodeList oMemberList, XmlNode oPropertyFilters)
        {
           // Only stores the values; dFLoad reads them, so this has to be called before dFLoad to
           // take effect.
           this.cdlModelMembers = oMemberList;
           this.oProperties = oPropertyFilters;
           this.sBRSelected = sBusinessRule;
        }

        /// <summary>
        /// setClearOptions - This method will set the Clear options.
        /// </summary>
        public void setClearOptions(string sValueOptions)
        {
            // GetItemIndexByValue returns -1 when no item has that Value, and the current
            // selection is then kept.
            int i = dFUtility.GetItemIndexByValue(this.cboExtractType, sValueOptions);
            if (i != -1)
            {
                this.cboExtractType.SelectedIndex = i;
            } // if
        }


        /// <summary>
        /// setExtractOptions - This method will set the extract options.
        /// </summary>
        public void setExtractOptions(string sValueOptions, bool bSuppressZeros, bool bSumValues, bool bUseAccountingSign, string sFromDate, string sToDate)
        {
            // The combo is set first because its change handler clears and disables the boxes for
            // non-value types; the flags below are applied after that.
            int i = dFUtility.GetItemIndexByValue(this.cboExtractType, sValueOptions);
            if (i != -1)
            {
                this.cboExtractType.SelectedIndex = i;
            } // if
            this.chkSuppressZero.Checked = bSuppressZeros;
            this.chkSumValues.Checked = bSumValues;
            // Same Rate-model rule as in dFLoad: the caller's sign flag is ignored for Rate
            // models.
            if (dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModelInfo[Model].ModelType == "Rate")
            {
                this.chkUseSign.Checked = true;
                this.chkUseSign.Enabled = false;
            }
            else
            {
                this.chkUseSign.Checked = bUseAccountingSign;
            }
            // A non-empty date is written into the picker and its check box ticked, which is what
            // makes PrepareXMLRequest send it.
            if (dFU.dFEquals(sFromDate, "") == false)
            {
                this.dtpFrom.Text = sFromDate;
                this.dtpFrom.Checked = true;
            } // if
            if (dFU.dFEquals(sToDate, "") == false)
            {
                this.dtpTo.Text = sToDate;
                this.dtpTo.Checked = true;
            } // if 
        }

        /// <summary>
        /// loadTreeViewBusinessRules - This method will load the tree view with business rule names.
        /// </summary>
        ///         
         //MOD-003-S - BEGIN CHANGES
        private void loadTreeViewBusinessRules(DataTable dtbr)
        {
            try
            {
                // The tree is flat: each rule becomes a root node keyed and labelled by its Label,
                // starting with state image 0.
                this.trvBR.Nodes.Clear();
                TreeNode oNode = null;
                foreach (DataRow oRow in dtbr.Rows)
                {
                    string labelName = oRow["Label"].ToString();
                    TreeNode oChild = this.trvBR.Nodes.Add(labelName, labelName);
                    this.trvBR.Nodes[this.trvBR.Nodes.Count - 1].StateImageIndex = 0;
                    // Once Action is "RunBusinessRule" the saved rule name is ignored and the
                    // first node is selected.
                    if (Action != "RunBusinessRule")
                    {
                        if (labelName == this.sBRSelected)
                        {
                            oNode = this.trvBR.Nodes[this.trvBR.Nodes.Count - 1];
                        }
                    }
                }
                // With no rules nothing is selected and the selector stays empty.
                if (this.trvBR.Nodes.Count > 0)
                {
                    if(oNode == null)
                    {
                        if (Action != "RunBusinessRule")
                        {
                            // When the saved rule is not found, its saved member selections are
                            // dropped so they are not applied to a different rule's dimensions.
                            this.cdlModelMembers = null;
                        }
                        // Selecting a node here goes through the tree's select handlers, which
                        // mark the node and load its dimensions.
                        this.trvBR.SelectedNode = this.trvBR.Nodes[0];
                    }
                    else
                    {
                        this.trvBR.SelectedNode = oNode;
                    }
                }
            }
            catch (Exception ex)
            {
                DialogResult buttonclicked = MessageBox.Show("loadTreeViewBusinessRules: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        //MOD-003-E - END CHANGES
 

        /// <summary>
        ///   btnOK_Click - This event will call the dFAction funtion and, if successful, close the form.
        /// </summary>
        //MOD-004-S - BEGIN CHANGES
        private void btnOK_Click(object sender, EventArgs e)
        {
            // OK closes the form only on success; on a failed check or a declined confirmation the
            // form stays open for changes.
            Success = dFAction(true);
            if (Success)
            {
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
                this.Close();
            }
        }
        //MOD-004-E - END CHANGES
        
        public bool dFAction(bool bShowDialog)
        {
            // Each return path below resets the cursor except where the request was handed off.
            Cursor.Current = Cursors.WaitCursor;

            // Reading the member filters also sets the selector's TimeHierarchy, which is checked
            // next.
            this.XMLRequestFilters = dFDimensionSelector.GetRequestMemberFilters();
            // "{ERROR}" marks time members chosen from more than one hierarchy; it is cleared on
            // the selector before returning.
            if (dFU.dFEquals(this.dFDimensionSelector.TimeHierarchy, "{ERROR}"))
            {
                dFGlobals.dFMessage = "Time Member selections accross multiple Hierarchies is not permitted!";
                if(bShowDialog)
                {
                    DialogResult buttonclicked = MessageBox.Show(dFGlobals.dFMessage, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                this.dFDimensionSelector.TimeHierarchy = "";
                Cursor.Current = Cursors.Default;
                return false;
            }
            this.TimeHierarchy = this.dFDimensionSelector.TimeHierarchy;
            // An empty filter string means no members were selected, and nothing is submitted for
            // any action.
            if (dFU.dFEquals(this.XMLRequestFilters, "") == false)
            {
                switch (Action.ToUpper())
                {
                    case "CLEAR":
                    case "CLEARDATA":
                        // Every secured dimension is listed in the message, but only a secured
                        // dimension with a count of 0 fails the check.
                        bool allRequiredDimensionsFound = true;
                        string secureDimensions = "";
                        //should be at least one member in each secure dimension.
                        for (int i = 0; i < this.dFDimensionSelector.DimensionSelectCount.Count; i++)
                        {
                            string dimensionName = this.dFDimensionSelector.DimensionSelectCount.Keys.ElementAt<string>(i);
                            if (dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo[dimensionName].Secured == 1)
                            {
                                if (dFU.dFEquals(secureDimensions, "") == false)
                                {
                                    secureDimensions = secureDimensions + "\r\n";
                                }
                                secureDimensions = secureDimensions + dimensionName;
                                // For example, counts {Entity: 2, Account: 0} with both secured
                                // give the message "Entity" and "Account" on separate lines and no
                                // clear.
                                if(this.dFDimensionSelector.DimensionSelectCount[dimensionName] == 0)
                                {
                                    allRequiredDimensionsFound = false;
                                }
                            }
                        }
                        if (allRequiredDimensionsFound)
                        {
                            // The clear job carries the selected type (Values, Comments or Both)
                            // as xtype.
                            string xMLExtractString = this.PrepareXMLRequest("clear", XMLRequestFilters, "");
                            if (RunActionConfirm("CLEARDATA", "", "Clear Data", bShowDialog, xMLExtractString))
                            {
                                Cursor.Current = Cursors.WaitCursor;
                                dFWSActions.SubmitRequest(dFGlobals.dFApplications[dFGlobals.dFCurrentApplication], Model, "CLEARDATA", "", xMLExtractString);
                                Cursor.Current = Cursors.Default;
                                return true;
                            }
                        }
                        else
                        {
                            dFGlobals.dFMessage = "At least one Member selection must be made for each of the following Secure Dimensions!\r\n\r\n" + secureDimensions;
                            if (bShowDialog)
                            {
                                DialogResult buttonclicked = MessageBox.Show(dFGlobals.dFMessage, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                        }
                        break;
                    case "EXTRACT":
                        // The Value of the chosen item, for example "Values" or "AuditBoth";
                        // PrepareXMLRequest reads the combo again.
                        this.ExtractType = ((ComboBoxItem)this.cboExtractType.SelectedItem).Value;
                        this.XMLPropertyFilters = this.dFDimensionSelector.GetRequestPropertyFilters();
                        // The date range is checked only for audit types and only when both dates
                        // are ticked; one open end is allowed.
                        if(this.ExtractType.StartsWith("Audit"))
                        {
                            if(this.dtpFrom.Checked)
                            {
                                if(this.dtpTo.Checked)
                                {
                                    if (this.dtpTo.Value < this.dtpFrom.Value)
                                    {
                                        dFGlobals.dFMessage = "The Date Range is invalid!";
                                        if (bShowDialog)
                                        {
                                            DialogResult buttonclicked = MessageBox.Show(dFGlobals.dFMessage, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        }
                                        return false;
                                    }
                                }
                            }
                        }
                        // With no property filters the extract goes through the ribbon's extract;
                        // with filters an explicit XML request is built and sent.
                        if (dFU.dFEquals(this.XMLPropertyFilters, ""))
                        {
                            // This path confirms without an XML request, so RunActionConfirm
                            // passes an empty request to its check.
                            if (RunActionConfirm("Extract", "", "Extract Data", bShowDialog))//MOD-005-S/E//O91-4574 - S/E - Extract Confirmation 
                            {
                                bool Suppress;
                                // Audit extracts never suppress zeros, whatever the box shows.
                                if(this.ExtractType.StartsWith("Audit"))
                                {
                                    Suppress = false;
                                }
                                else
                                {
                                    Suppress = this.chkSuppressZero.Checked;
                                }
                                bool Sum = this.chkSumValues.Checked;
                                // The request is built from the boxes, so the audit rule above
                                // reaches it through chkSuppressZero.
                                this.chkSuppressZero.Checked = Suppress;
                                this.chkSumValues.Checked = Sum;
                                // The ribbon's extract reads the request from
                                // dFGlobals.DataManagerForm, so this form is set there for the
                                // call and the caller's reference is put back afterwards.
                                frmDataManager oCallerForm = dFGlobals.DataManagerForm;
                                dFGlobals.DataManagerForm = this;
                                // The ribbon's extract result becomes this method's result.
                                bool bExtracted = Helpers.AddinHost.Wrapper.AddinRibbon.ExtractData();
                                dFGlobals.DataManagerForm = oCallerForm;
                                Cursor.Current = Cursors.Default;
                                return bExtracted;
                            }
                        }
                        else
                        {
                            // Property filters are placed ahead of the member filters in the job.
                            string xMLExtractString = this.PrepareXMLRequest("extract", XMLRequestFilters, this.XMLPropertyFilters);
                            if (RunActionConfirm("Extract", "", "Extract Data", bShowDialog, xMLExtractString))//MOD-005-S/E //O91-4574 - S/E - Extract Confirmation
                            {
                                bool Suppress = this.chkSuppressZero.Checked;
                                bool Sum = this.chkSumValues.Checked;
                                // Suppress-zero and sum flags are passed from the boxes as they
                                // stand; the extract type is the combo value read above.
                                dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].Databases.ExecuteExtract(xMLExtractString, this.chkSuppressZero.Checked, this.chkSumValues.Checked, this.ExtractType, true);
                                return true;
                            }
                        }
                        break;
                    case "RUNBUSINESSRULE":
                    case "BRP":
                    case "BRPM":
                        // A rule run needs a selection in every dimension the selector lists for
                        // the rule.
                        if(this.dFDimensionSelector.AllDimsRepresented())
                        {
                            TreeNode oNode = trvBR.SelectedNode;
                            // The job is built from the node's Text, which is the rule's Label.
                            string xMLExtractString = this.BuildBusinessRuleRunXML(oNode.Text, XMLRequestFilters);
                            if (RunActionConfirm("BRP", oNode.Text, oNode.Text, bShowDialog, xMLExtractString))
                            {
                                // The repeat-by-time box switches the server action from "BRP" to
                                // "TBRP"; the XML body is the same.
                                string xMLString = dFWSActions.SubmitRequest(dFGlobals.dFApplications[dFGlobals.dFCurrentApplication], Model, this.chkRepeatRuleByTime.Checked? "TBRP" : "BRP", oNode.Text, xMLExtractString);
                                
                                return true;
                            }
                        }
                        else
                        {
                            Cursor.Current = Cursors.Default;
                            dFGlobals.dFMessage = "A selection must be made for each Dimension listed!";
                            if(bShowDialog)
                            {
                                DialogResult buttonclicked = MessageBox.Show(dFGlobals.dFMessage, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                        }
                        break;
                }
            }
            else
            {
                Cursor.Current = Cursors.Default;
                // dFGlobals.dFMessage is set on every failure, so callers running without dialogs
                // can read why the action stopped.
                dFGlobals.dFMessage = "No Member selections have been made!";
                if (bShowDialog)
                {
                    DialogResult buttonclicked = MessageBox.Show(dFGlobals.dFMessage, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            Cursor.Current = Cursors.Default;
            return false;
        }

        /// <summary>
        /// RunActionConfirm - This method will show the user a confirmation message before running the action.
        /// </summary>
        /// <param name="serverAction">Clear, BRP, Extract</param>
        /// <param name="CommandType">BR name, Clear, Refresh</param>
        /// <param name="ConfirmationMessage">Message to display</param>
        /// <param name="showConfirmation">To display or not to display message</param>
        private bool RunActionConfirm(string serverAction, string CommandType, string ConfirmationMessage, bool showConfirmation, string XMLRequest = "")
        {
            // The check returns a table named "ErrorTable" on failure; otherwise its rows, if any,
            // are members removed from the selection, each with Dimension and Label.
            DataTable dtError = dFApplications.CheckAndRemove(dFGlobals.dFApplications[dFGlobals.dFCurrentApplication], Model, serverAction, CommandType, XMLRequest);

            if (dtError.TableName != "ErrorTable")
            {
                if (showConfirmation)
                {
                    // When members were removed, the user sees them listed as [Dimension].[Label]
                    // lines and the plain confirmation below is skipped.
                    if (dtError.Rows.Count > 0)
                    {
                        string message = "The following Dimension members have been suppressed from your selection!\r\n\r\n";
                        message = message + "Do you wish to continue?\r\n\r\n";
                        foreach (DataRow row in dtError.Rows)
                        {
                            message = message + "[" + row["Dimension"].ToString() + "].[" + row["Label"].ToString() + "]\r\n";
                        }
                        frmNotifications notif = new frmNotifications("Suppressed Dimension Members", message, MessageBoxButtons.YesNo);
                        notif.StartPosition = FormStartPosition.CenterParent;
                        notif.ShowDialog();
                        notif.Close();
                        // The result is read after Close; only an explicit No stops the action.
                        if (notif.DialogResult == DialogResult.No)
                        {
                            return false;
                        }
                    }
                    else if (MessageBox.Show("Are you sure you wish to run the '" + ConfirmationMessage + "' rule for the selected Dimension Member(s)? ", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    {
                        return false;
                    }
                }
            }
            else
            {
                // On a failed check the stored dFGlobals.dFMessage is shown only when confirmation
                // was asked for and dFGlobals.dFInMacro is set; the action never runs.
                if (showConfirmation && dFGlobals.dFInMacro)
                {
                    DialogResult buttonclicked = MessageBox.Show(dFGlobals.dFMessage, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                return false;
            }

            // With showConfirmation false and no error table, the action runs with no prompt at
            // all.
            return true;
        }

        /// <summary>
        /// BuildBusinessRuleRunXML - This method will build an XML string of required job elements.
        /// </summary>
        /// <param name="sBusinessRuleLabel">Business Rule Label</param>
        public string BuildBusinessRuleRunXML(string sBusinessRuleLabel, string sXMLRequestFilters)
        {
            // Produces one job element wrapping the member filters, for example <job label="R1"
            // model="M" ... runauto="True"><requestmemberfilters>...</requestmemberfilters></job>.
            StringBuilder oSB = new StringBuilder();
            string TimeDimension = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFCV.dFTimeDimension;
            // When dFAction found no hierarchy, the first slicer entry of the time dimension
            // supplies it, and it is stored in TimeHierarchy for later calls.
            if(dFU.dFEquals(this.TimeHierarchy, ""))
            {
                 this.TimeHierarchy = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFCV.Slicer[TimeDimension][0].Hierarchy;
            }            
            //Job
            oSB.Append("<job label=\"" + System.Security.SecurityElement.Escape(sBusinessRuleLabel) + "\" model=\"" + this.Model + "\" timedimension=\"" + TimeDimension + "\" timehierarchy=\"" + this.TimeHierarchy + "\" runauto=\"" + this.chkProcessAutoRule.Checked.ToString() + "\">");
            //RequestMemberFilters
            oSB.Append("<requestmemberfilters>");
            // The filters are inserted as raw XML produced by the selector.
            oSB.Append(sXMLRequestFilters);
            oSB.Append("</requestmemberfilters>");
            //Close Job
            oSB.Append("</job>");         
            return oSB.ToString();
        }


        /// <summary>
        /// PrepareXMLRequest - This method will handle the Preparation of the XML Request that will be sent to the API to get the data.
        /// </summary>
        public string PrepareXMLRequest(string sAction, string sXMLRequestFilters, string sXMLPropertyFilters)
        {
            // Both job kinds start with label, model, time dimension and hierarchy; only the
            // non-clear kind adds the extract flags, date range, property filters, members and
            // dimension list.
            StringBuilder xmlRequest = new StringBuilder();
            string TimeDimension = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFCV.dFTimeDimension;
            if (dFU.dFEquals(this.TimeHierarchy, ""))
            {
                this.TimeHierarchy = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFCV.Slicer[TimeDimension][0].Hierarchy;
            }
            // Read from the combo each time, so a clear also sends the chosen Values, Comments or
            // Both type.
            string ExtractType = ((ComboBoxItem)this.cboExtractType.SelectedItem).Value;

            // Any label other than "clear" builds the extract form of the job.
            if (sAction == "clear")
            {
                xmlRequest.Append("<job label=\"" + sAction + "\" model=\"" + this.Model + "\" timedimension=\"" + TimeDimension + "\" timehierarchy=\"" + this.TimeHierarchy + "\" xtype=\"" + ExtractType + "\">");
                xmlRequest.Append("<requestmemberfilters>");
                xmlRequest.Append(sXMLRequestFilters);
                xmlRequest.Append("</requestmemberfilters>");
            }
            else
            {
                // Boolean flags are written with bool.ToString, so they appear as "True" or
                // "False".
                xmlRequest.Append("<job label=\"" + sAction + "\" model=\"" + this.Model + "\" timedimension=\"" + TimeDimension + "\" timehierarchy=\"" + this.TimeHierarchy + "\" suppresszero=\"" + this.chkSuppressZero.Checked.ToString() + "\" sumvalues=\"" + this.chkSumValues.Checked.ToString() + "\" usesign=\"" + this.chkUseSign.Checked.ToString() + "\" xtype=\"" + ExtractType + "\">");
                // The date range is added for the audit extract types, whatever label the
                // caller passes.
                if (ExtractType.StartsWith("Audit"))
                {
                    // One ticked picker is enough; the unticked end is sent as an empty attribute,
                    // for example from="2024-01-01" to="".
                    if (this.dtpFrom.Checked || this.dtpTo.Checked)
                    {
                        string dateFrom = this.dtpFrom.Checked ? this.dtpFrom.Text : "";
                        string dateTo = this.dtpTo.Checked ? this.dtpTo.Text : "";
                        xmlRequest.AppendFormat(@"<daterange from=""{0}"" to=""{1}""/>", dateFrom, dateTo);
                    }
                }
                if (dFU.dFEquals(sXMLPropertyFilters, "") == false)
                {
                    xmlRequest.Append(sXMLPropertyFilters);
                }
                xmlRequest.Append("<members>");
                xmlRequest.Append(sXMLRequestFilters);

                xmlRequest.Append("</members>");

                // The dimension list is read again for the model here, so this works even when the
                // form's own dimension table holds a rule list.
                DataTable dtDimensions = dFGlobals.GetApplicationData("MODELDIMENSIONS", Model);
                //Starting <Dimensions> block
                xmlRequest.Append("<dimensions>");
                foreach (DataRow drRow in dtDimensions.Rows)
                {
                    // Time data view and measure dimensions are left out of the dimension list.
                    if (drRow["DimensionType"].ToString() != "TimeDataView")
                    {
                        if (drRow["DimensionType"].ToString() != "Measure")
                        {
                            xmlRequest.Append(@"<dimension label=""" + drRow["Dimension"].ToString() + @""" type=""" + drRow["DimensionType"].ToString() + @"""/>");
                        }
                    }
                }
                //Ending </Dimensions> block
                xmlRequest.Append("</dimensions>");
            }
            //Close the Job
            xmlRequest.Append("</job>");

            return xmlRequest.ToString();
        }

        /// <summary>
        /// trvBR_BeforeSelect - This event will set the before selected node image.
        /// </summary>
        private void trvBR_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            // The previous node loses its arrow before the new one is selected; on the first
            // selection there is no previous node.
            if(this.trvBR.SelectedNode != null)
            {
                this.trvBR.SelectedNode.StateImageIndex = 0;
            }
        }

        /// <summary>
        /// trvBR_AfterSelect - Run Business Rule handler. Initializes the Member Selection Control with Business Rule Dimensions.
        /// </summary>
        //MOD-003-S - BEGIN CHANGES        
        private void treeViewBusinessRules_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Each change of rule reloads the selector with that rule's dimensions.
            this.loadBusinessRuleDimensions();
        }

        /// <summary>
        /// loadBusinessRuleDimensions - This method will display the dimensions of the selected business rule.
        /// </summary>
        private void loadBusinessRuleDimensions()
        {
            //Show the arrow that this node was clicked
            this.trvBR.SelectedNode.StateImageIndex = 1;
            //Filter the rule details based on the label the user has selected.
            IEnumerable<DataRow> query =
                from DataRow order in this.dtDimensions.Rows
                where (string)order["Label"] == this.trvBR.SelectedNode.Text
                select order;
            // Rows of the rule list whose Label matches the selected node; with no match an empty
            // copy keeps the same columns.
            DataTable BusinessRule;
            //Create a datatable variable BusinessRule
            if (query.Count() > 0)
            {
               BusinessRule = query.CopyToDataTable();
            }
            else
            {
               BusinessRule = this.dtDimensions.Clone();
            }
            
            // An empty table with the application dimension table's columns, filled with this
            // rule's dimensions.
            DataTable dt = dFGlobals.GetApplicationData("DIMENSIONS", "").Clone();
            //foreach dr in BusinessRule dt
            foreach (DataRow drBR in BusinessRule.Rows)
            {
                //foreach dimension of this rule
                string[] dimensions = drBR["Dimension"].ToString().Split(',');
                // A Dimension of "Account,Entity" gives two rows; names not found in the
                // application's dimension info are skipped.
                for (int i = 0; i < dimensions.Length; i++)
                {
                    if (dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo.ContainsKey(dimensions[i]))
                    {
                        DataRow drNew = dt.NewRow();
                        drNew["Dimension"] = dimensions[i];
                        drNew["DimensionType"] = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo[dimensions[i]].Type;
                        dt.Rows.Add(drNew);
                    }
                }
            }
            DataView dv = new DataView(dt);
            // Distinct on both columns, so a dimension named by more than one matching row appears
            // once.
            dt = dv.ToTable(true, "Dimension", "DimensionType");
            this.dFDimensionSelector.dFLoad(Model, dt, true, 0, false, false, false);

            // Saved selections are applied once, to the first rule loaded, and then dropped so
            // later rule changes start empty.
            if (this.cdlModelMembers != null)
            {
                this.dFDimensionSelector.loadDimSelections(this.cdlModelMembers, false);
                this.cdlModelMembers = null;
            }
            // Focus returns to the tree after the selector reloads.
            this.trvBR.Focus();
        }
        //MOD-003-E- END CHANGES

        /// <summary>
        /// cboExtractType_SelectedIndexChanged - This event will enable/disable options depending on the extract type.
        /// </summary>
        ///         
        private void cboExtractType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only wired in the Extract setup, so it runs only when the form extracts.
            string selText = ((ComboBoxItem)this.cboExtractType.SelectedItem).Value;
            // Values and Both re-enable the three boxes; the date pickers keep their current
            // visibility.
            if (selText == "Values" || selText == "Both")
            {
                chkSumValues.Enabled = true;
                chkSuppressZero.Enabled = true;
                chkUseSign.Enabled = true;
            }
            else
            {
                // Non-value types untick and lock the three boxes, so those flags go out as False.
                chkSumValues.Checked = false;
                chkSuppressZero.Checked = false;
                chkUseSign.Checked = false;
                chkSumValues.Enabled = false;
                chkSuppressZero.Enabled = false;
                chkUseSign.Enabled = false;
                // The date range pickers and their label appear only for audit types.
                if (selText.StartsWith("Audit"))
                {
                    this.dtpFrom.Visible = true;
                    this.dtpTo.Visible = true;
                    this.lblTo.Visible = true;
                }
                else
                {
                    this.dtpFrom.Visible = false;
                    this.dtpTo.Visible = false;
                    this.lblTo.Visible = false;
                }
            }
        }

        /// <summary>
        /// frmDataManager_Load - This event will set the accept button of the form.
        /// </summary>
        private void frmDataManager_Load(object sender, EventArgs e)
        {
            // Enter triggers the selector's search button instead of OK.
            this.AcceptButton = this.dFDimensionSelector.GetSearchButton();
        }

        /// <summary>
        /// frmDataManager_Shown - This event will size and scale the controls once the form is shown.
        /// </summary>
        private void frmDataManager_Shown(object sender, EventArgs e)
        {
            // Shown runs after the form has its final size, so the first scale computation sees
            // it.
            this.dFResize();
            // Controls are rescaled only when the font scale differs from 1.
            if (this.fontScale != 1f)
            {
                // The find button and the selector are scaled separately by the computed font
                // scale.
                Helpers.ControlScaler.ScaleControl(this.btnFind, this.fontScale);
                this.dFDimensionSelector.dFShown(this.fontScale);
            }
        }

        /// <summary>
        /// frmDataManager_Resize - This event will resize the dimension selector with the form.
        /// </summary>
        private void frmDataManager_Resize(object sender, EventArgs e)
        {
            this.dFResize();
        }

        /// <summary>
        /// dFResize - This method will compute the form scale once and fit the dimension selector to the form.
        /// </summary>
        private void dFResize()
        {
            if (this.formScale == 0f)
            {
                // Compares the current form with the base size of 764 x 678 and writes all three
                // scale factors.
                Helpers.FormScale.ComputeScale(this, this.iBaseWidth, this.iBaseHeight, out this.formScale, out this.widthScale, out this.fontScale);
            }
            // Same fill rule as in the constructor: the selector keeps equal side margins and
            // reaches the bottom of the client area.
            this.dFDimensionSelector.Size = new Size(this.ClientSize.Width - (this.dFDimensionSelector.Left * 2), this.ClientSize.Height - this.dFDimensionSelector.Top);
        }

        /// <summary>
        /// btnFind_Click - This event will find and select a node that matches the search text.
        /// </summary>
        private void btnFind_Click(object sender, EventArgs e)
        {
            // Empty search text does nothing; otherwise focus returns to the find button after
            // each step.
            if (!String.IsNullOrEmpty(this.txtFind.Text.ToString()))
            {
                this.cmdFind(this.txtFind.Text);
                this.btnFind.Focus();
            }
        }

        /// <summary>
        /// cmdFind - This method will select the next node that matches the search text.
        /// </summary>
        private void cmdFind(string sFind)
        {
            // The match list is rebuilt when the text changes or on the first search; otherwise
            // each click moves to the next match in the list.
            if (this.searchTerm != sFind || this.blnReset)
            {
                this.nodeList.Clear();
                this.nodeDict.Clear();
                this.newSearch = false;
                this.searchTerm = sFind;
                this.iNum = 0;
                // The search starts at the first root node only; with no rules in the tree there is
                // nothing to search, and no match is found.
                if (this.trvBR.Nodes.Count > 0)
                    dFTreeViewFunctions.SearchNodes(sFind, "", this.trvBR.Nodes[0], null, nodeList, nodeDict);
                // With no matches the search state is not marked as built, so the next click
                // searches again.
                if ( this.nodeList.Count == 0 )
                {
                    MessageBox.Show("No matches found!", "zallaNor: Find", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                else
                {
                    this.blnReset = false;
                }
            }
            // After the last match, one click shows the end message; the click after that starts
            // again from the first match.
            if (this.newSearch)
            {
                DialogResult buttonclicked = MessageBox.Show("You have reached the end of the search.", "zallaNor: Find", MessageBoxButtons.OK, MessageBoxIcon.Information);
                this.newSearch = false;
                return;
            }
            // With three matches, clicks select matches 0, 1 and 2; after the third, iNum wraps to
            // 0 and newSearch is set.
            if (this.iNum >= 0)
            {
                if (this.nodeList.Count > 0)
                {
                    TreeNode mynode = this.nodeList[this.iNum];
                    this.iNum++;
                    // This will make sure that the selected node is visible.
                    this.trvBR.SelectedNode = mynode;
                    this.trvBR.SelectedNode.EnsureVisible();
                    this.trvBR.Select();
                    // Wrapping here, not at the next click, keeps iNum within the list for the
                    // next lookup.
                    if (this.iNum >= nodeList.Count)
                    {
                        this.iNum = 0;
                        this.newSearch = true;
                    } // if
                } //if
            } // if
        }

    } // class
} // namespace
