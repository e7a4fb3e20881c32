/*
 * Picks members of one dimension through an embedded dFDimensionSelect. dFLoad stamps the
 * dimension on the incoming members, shows the options the caller asked for, and turns the current
 * selection into bracketed member XML that the selector loads after its own dFLoad. OK collects
 * either a typed range or variable reference or the members checked in the selector's trees,
 * stores them in MembersSelected and, if asked, writes their labels into the sheet. Clear, Select
 * All and Search all work through the same selector, so its trees are the single source of the
 * checked state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Drawing;
using System.Security;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Excel = Microsoft.Office.Interop.Excel;

namespace pelroNix
{
    /// <summary>
    /// The member picker of one dimension. It hosts a dFDimensionSelect loaded with that single
    /// dimension, so the hierarchy list, the hierarchy trees and the find box are the selector's.
    /// MembersSelected goes in as the current selection and comes out keyed "Hierarchy.Label".
    /// Options: sClearAction "Hidden" (no Clear button), "Clear" (Clear unchecks everything) or
    /// "ClearValue" (Clear returns OK with no members); bAllSelect adds Select All in
    /// multi-select; bRangeVariableSelect allows a named range or variable instead of members;
    /// bCaptureTDVParameter asks for the date parameter of a TimeDataView member; CopyDownAcross
    /// offers to write the selection into the sheet below or right of the active cell
    /// (CopyDownAcrossSetting 1 or 2). With ShowDialogForm false nothing is shown and the given
    /// members are returned with DialogResult OK.
    /// </summary>
    public class frmMemberSelect : Form
    {
        /// <summary>
        /// Keys follow the "Hierarchy.Label" form; after OK or ClearValue this holds a new
        /// dictionary, not the one passed in.
        /// </summary>
        public OrderedDictionary MembersSelected = new OrderedDictionary();
        public bool ShowDialogForm = true;
        public bool CopyDownAcross = false;
        /// <summary>
        /// 0 no copy, 1 down, 2 across, following the item order of cboCopy.
        /// </summary>
        public int CopyDownAcrossSetting = 0;

        private string sDimension = "";
        private string sDimensionType = "";
        private string sClearAction = "Hidden";
        private bool bMultiSelect = false;
        private bool bClearCrossHierarchy = false;
        private bool bCaptureTDVParameter = false;

        private dFDimensionSelect dFMemberSelector;
        private Label lblRangeVariable;
        private ComboBox cboRangeVariable;
        private TextBox txtRangeVariable;
        private Label lblParameter;
        private DateTimePicker dtpParameter;
        private Label lblCopy;
        private ComboBox cboCopy;
        private Button btnAdvancedSearch;
        private Button btnSelectAll;
        private Button btnClear;
        private Button btnOK;
        private Button btnCancel;

        public frmMemberSelect()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set MembersSelected first. oTimeHierarchies is the TimeHierarchies of the model whose
        /// time hierarchies are offered (null for the selected model). In single-select mode a
        /// pick in one hierarchy drops the others, so bClearCrossHierarchy only matters with
        /// multi-select, where only the members of the hierarchy shown are returned.
        /// </summary>
        public void dFLoad(string sDimension, Dictionary<string, string> oTimeHierarchies, string sClearAction, bool bAllSelect, bool bMultiSelect, bool bRangeVariableSelect, bool bClearCrossHierarchy, bool bCaptureTDVParameter)
        {
            dFApplication oApplication = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication];

            this.sDimension = sDimension;
            // A dimension missing from dFDimensionInfo gets an empty type, which also turns off
            // the parameter capture below.
            this.sDimensionType = oApplication.dFDimensionInfo.ContainsKey(sDimension) ? oApplication.dFDimensionInfo[sDimension].Type : "";
            this.sClearAction = sClearAction ?? "Hidden";
            this.bMultiSelect = bMultiSelect;
            this.bClearCrossHierarchy = bClearCrossHierarchy;
            // The date parameter is only asked for when the dimension type is "TimeDataView",
            // whatever the caller passed.
            this.bCaptureTDVParameter = bCaptureTDVParameter && sDimensionType == "TimeDataView";

            this.Text = "Select " + sDimension + (bMultiSelect ? " Members" : " Member");

            // Runs before the ShowDialogForm check, so members returned without a dialog carry the
            // dimension and its type too.
            foreach (DictionaryEntry oEntry in MembersSelected)
            {
                dFMember oMember = (dFMember)oEntry.Value;
                oMember.Dimension = sDimension;
                oMember.DimensionType = sDimensionType;
            }

            // The return comes before any control is set up or the selector is loaded.
            if (!ShowDialogForm)
            {
                // Nothing is shown: the given members are the answer.
                this.DialogResult = DialogResult.OK;
                return;
            }

            btnClear.Visible = this.sClearAction != "Hidden";
            btnSelectAll.Visible = bAllSelect && bMultiSelect;
            lblRangeVariable.Visible = bRangeVariableSelect;
            cboRangeVariable.Visible = bRangeVariableSelect;
            txtRangeVariable.Visible = bRangeVariableSelect;
            lblParameter.Visible = this.bCaptureTDVParameter;
            dtpParameter.Visible = this.bCaptureTDVParameter;
            lblCopy.Visible = CopyDownAcross;
            cboCopy.Visible = CopyDownAcross;
            // Index 0 is "No", so no copy happens unless the user picks one.
            cboCopy.SelectedIndex = 0;

            // The first member's hierarchy opens first; its range or variable and parameter fill
            // their boxes.
            string sFirstHierarchy = "";
            StringBuilder sbMembers = new StringBuilder("<members>");
            foreach (DictionaryEntry oEntry in MembersSelected)
            {
                dFMember oMember = (dFMember)oEntry.Value;

                if (sFirstHierarchy == "" && !string.IsNullOrEmpty(oMember.Hierarchy))
                {
                    sFirstHierarchy = oMember.Hierarchy;
                }

                // A range or variable member fills the text box and is left out of the XML. If
                // several are given, the last one wins. For "@Variable:Year" the combo goes to
                // index 1 and the box gets "Year".
                if (!string.IsNullOrEmpty(oMember.RangeOrVariable) && (oMember.RangeOrVariable.StartsWith("@Range:") || oMember.RangeOrVariable.StartsWith("@Variable:")))
                {
                    cboRangeVariable.SelectedIndex = oMember.RangeOrVariable.StartsWith("@Range:") ? 0 : 1;
                    txtRangeVariable.Text = oMember.RangeOrVariable.Substring(oMember.RangeOrVariable.IndexOf(':') + 1);
                    continue;
                }

                if (this.bCaptureTDVParameter && !string.IsNullOrEmpty(oMember.Parameters))
                {
                    // Only text in the exact yyyyMMddHHmmss form moves the picker; anything else
                    // leaves its value as it was.
                    if (DateTime.TryParseExact(oMember.Parameters, "yyyyMMddHHmmss", null, System.Globalization.DateTimeStyles.None, out DateTime dParameter))
                    {
                        dtpParameter.Value = dParameter;
                    }
                }

                // Each label becomes "[Dimension].[Hierarchy].[Label]", escaped so quotes or
                // ampersands in a label cannot break LoadXml. Placeholder "<Current View Member>"
                // entries are skipped.
                if (!string.IsNullOrEmpty(oMember.Label) && oMember.Label != "<Current View Member>")
                {
                    sbMembers.Append("<member label=\"" + SecurityElement.Escape("[" + sDimension + "].[" + oMember.Hierarchy + "].[" + oMember.Label + "]") + "\"/>");
                }
            }
            sbMembers.Append("</members>");

            // The selector receives a one-row table, so it offers only this dimension.
            DataTable dtDimension = new DataTable("Dimensions");
            dtDimension.Columns.Add("Dimension", typeof(string));
            dtDimension.Columns.Add("DimensionType", typeof(string));
            dtDimension.Rows.Add(sDimension, sDimensionType);

            // The default hierarchy is set before the selector's dFLoad, and the selections are
            // loaded only after that load.
            if (sFirstHierarchy != "")
            {
                dFMemberSelector.SetDefaultHierarchy(sDimension, sFirstHierarchy);
            }
            dFMemberSelector.dFLoad(ModelOfTimeHierarchies(oTimeHierarchies), dtDimension, bMultiSelect, 0, false, true, false);

            XmlDocument xdMembers = new XmlDocument();
            xdMembers.LoadXml(sbMembers.ToString());
            XmlNodeList xnlMembers = xdMembers.SelectNodes("members/member");
            // The selector is not called when every member was a range, a variable or a
            // placeholder.
            if (xnlMembers.Count > 0)
            {
                dFMemberSelector.loadDimSelections(xnlMembers, false);
            }
        }

        /// <summary>
        /// The model that owns oTimeHierarchies, so the selector offers its time hierarchies.
        /// </summary>
        private static string ModelOfTimeHierarchies(Dictionary<string, string> oTimeHierarchies)
        {
            // Matching is by reference, so only the exact dictionary object held by a model
            // counts. A copy with the same content, or null, falls back to the selected cube.
            dFApplication oApplication = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication];
            if (oTimeHierarchies != null)
            {
                foreach (KeyValuePair<string, dFCube> oModel in oApplication.dFModelInfo)
                {
                    if (ReferenceEquals(oModel.Value.TimeHierarchies, oTimeHierarchies))
                    {
                        return oModel.Key;
                    }
                }
            }
            return oApplication.SelectedCube;
        }

        /// <summary>
        /// The members checked in the selector's trees, keyed "Hierarchy.Label".
        /// </summary>
        private OrderedDictionary CheckedMembers()
        {
            // Returns an empty dictionary when the selector has no trees for the dimension.
            OrderedDictionary oMembers = new OrderedDictionary();

            if (dFMemberSelector.DimensionHierarchyTrees.ContainsKey(sDimension))
            {
                foreach (dFHierarchyTree oTree in dFMemberSelector.DimensionHierarchyTrees[sDimension])
                {
                    // With bClearCrossHierarchy, trees that are not visible are skipped, so only
                    // the hierarchy on screen counts.
                    if (bClearCrossHierarchy && !oTree.Visible)
                    {
                        continue;
                    }

                    foreach (dFMember oChecked in oTree.MembersSelected.Values)
                    {
                        string sKey = oChecked.Hierarchy + "." + oChecked.Label;
                        // When the same key comes from two trees, the first tree's member is kept.
                        if (oMembers.Contains(sKey))
                        {
                            continue;
                        }

                        // Works on the value returned by Clone, so the tree's own entry is left
                        // unchanged; the range or variable field is cleared because checked
                        // members stand for themselves.
                        dFMember oMember = (dFMember)oChecked.Clone();
                        oMember.Dimension = sDimension;
                        oMember.DimensionType = sDimensionType;
                        oMember.RangeOrVariable = "";

                        // A member that was already selected keeps its parameters.
                        if (MembersSelected.Contains(sKey))
                        {
                            oMember.Parameters = ((dFMember)MembersSelected[sKey]).Parameters;
                        }
                        // With parameter capture on, the picker value replaces any parameter kept
                        // from the earlier selection.
                        if (bCaptureTDVParameter)
                        {
                            oMember.Parameters = dtpParameter.Value.ToString("yyyyMMddHHmmss");
                        }

                        oMembers.Add(sKey, oMember);
                    }
                }
            }

            return oMembers;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            OrderedDictionary oMembers;

            // Non-empty text in the visible range or variable box takes precedence over anything
            // checked in the trees.
            if (txtRangeVariable.Visible && txtRangeVariable.Text.Trim() != "")
            {
                // A named range or variable stands in for the members; it is resolved when the
                // view is used.
                dFMember oMember = new dFMember();
                oMember.Dimension = sDimension;
                oMember.DimensionType = sDimensionType;
                oMember.RangeOrVariable = (cboRangeVariable.SelectedIndex == 1 ? "@Variable:" : "@Range:") + txtRangeVariable.Text.Trim();
                oMember.Label = oMember.RangeOrVariable;
                oMembers = new OrderedDictionary();
                // The key has an empty hierarchy part, matching the "Hierarchy.Label" form; for
                // example "@Range:Regions" is keyed ".@Range:Regions".
                oMembers.Add("." + oMember.Label, oMember);
            }
            else
            {
                oMembers = CheckedMembers();
            }

            // An empty result is accepted only when a Clear action is configured; with "Hidden"
            // the user must pick something.
            if (oMembers.Count == 0 && sClearAction == "Hidden")
            {
                MessageBox.Show("Select a member!", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            MembersSelected = oMembers;
            // A hidden copy combo always gives 0, so nothing is written to the sheet.
            CopyDownAcrossSetting = cboCopy.Visible ? cboCopy.SelectedIndex : 0;
            if (CopyDownAcrossSetting != 0)
            {
                // The sheet is written before DialogResult is set, using the MembersSelected just
                // assigned.
                WriteToSheet(CopyDownAcrossSetting == 1);
            }

            this.DialogResult = DialogResult.OK;
            this.Hide();
        }

        /// <summary>
        /// Writes the selected member labels from the active cell down or across.
        /// </summary>
        private void WriteToSheet(bool bDown)
        {
            // Nothing is written when there is no active cell.
            Excel.Range oCell = Helpers.AddinHost.Addin.Application.ActiveCell;
            if (oCell == null)
            {
                return;
            }

            int i = 0;
            foreach (DictionaryEntry oEntry in MembersSelected)
            {
                // The first label goes into the active cell itself, and the i-th one i rows below
                // it or i columns to its right. A range or variable entry writes its "@Range:" or
                // "@Variable:" text.
                Excel.Range oTarget = bDown ? oCell.get_Offset(i, 0) : oCell.get_Offset(0, i);
                oTarget.Value2 = ((dFMember)oEntry.Value).Label;
                i++;
            }
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            // ClearValue ends the dialog with OK and an empty selection, and resets the copy
            // setting so nothing is written to the sheet.
            if (sClearAction == "ClearValue")
            {
                MembersSelected = new OrderedDictionary();
                CopyDownAcrossSetting = 0;
                this.DialogResult = DialogResult.OK;
                this.Hide();
                return;
            }

            // In "Clear" mode the dialog stays open. The selector call and the emptied text box
            // mean a later OK falls back to whatever gets checked next.
            dFMemberSelector.setHierarchyReadOnly(false, true);
            txtRangeVariable.Text = "";
        }

        private void btnSelectAll_Click(object sender, EventArgs e)
        {
            if (!dFMemberSelector.DimensionHierarchyTrees.ContainsKey(sDimension))
            {
                return;
            }

            foreach (dFHierarchyTree oTree in dFMemberSelector.DimensionHierarchyTrees[sDimension])
            {
                // Only the hierarchies on screen are filled, and each visible tree gets its own
                // lookup.
                if (!oTree.Visible)
                {
                    continue;
                }

                StringBuilder sbMembers = new StringBuilder("<members>");
                // A tree with an empty hierarchy asks for the plain dimension members; otherwise
                // it asks by "Dimension.Hierarchy".
                DataTable dtMembers = oTree.Hierarchy == ""
                    ? dFWSActions.GetDimensionMembers(dFMemberSelector.ModelName, sDimension, sDimensionType, "", "", DateTime.Now, 0)
                    : dFWSActions.GetDimensionHierarchyMembers(dFMemberSelector.ModelName, sDimension + "." + oTree.Hierarchy, sDimensionType, "", "", DateTime.Now, 0);
                // When the result has no Label column, an empty list is loaded and nothing new is
                // checked.
                if (dtMembers.Columns.Contains("Label"))
                {
                    foreach (DataRow oRow in dtMembers.Rows)
                    {
                        sbMembers.Append("<member label=\"" + SecurityElement.Escape("[" + sDimension + "].[" + oTree.Hierarchy + "].[" + oRow["Label"].ToString() + "]") + "\"/>");
                    }
                }
                sbMembers.Append("</members>");

                XmlDocument xdMembers = new XmlDocument();
                xdMembers.LoadXml(sbMembers.ToString());
                dFMemberSelector.loadDimSelections(xdMembers.SelectNodes("members/member"), false);
            }
        }

        private void btnAdvancedSearch_Click(object sender, EventArgs e)
        {
            dFAdvancedMemberSearch oSearch = new dFAdvancedMemberSearch();
            oSearch.dFLoad(sDimension, sDimensionType);
            oSearch.StartPosition = FormStartPosition.CenterParent;
            oSearch.ShowDialog(this);

            // A cancelled search or an empty label changes nothing.
            if (oSearch.DialogResult == DialogResult.OK && oSearch.Label != "")
            {
                // In single-select the selector call runs first, before the found member is
                // loaded; multi-select adds it to the members already chosen.
                if (!bMultiSelect)
                {
                    dFMemberSelector.setHierarchyReadOnly(false, true);
                }

                XmlDocument xdMembers = new XmlDocument();
                xdMembers.LoadXml("<members><member label=\"" + SecurityElement.Escape("[" + sDimension + "].[" + oSearch.Hierarchy + "].[" + oSearch.Label + "]") + "\"/></members>");
                dFMemberSelector.loadDimSelections(xdMembers.SelectNodes("members/member"), false);
            }
            // Close runs only after the result has been read from the search form.
            oSearch.Close();
        }

        private void frmMemberSelect_Shown(object sender, EventArgs e)
        {
            // Enter only triggers OK after the form has been shown, because AcceptButton is not
            // set before that.
            this.AcceptButton = btnOK;
        }

        private void InitializeComponent()
        {
            this.dFMemberSelector = new dFDimensionSelect();
            this.lblRangeVariable = new Label();
            this.cboRangeVariable = new ComboBox();
            this.txtRangeVariable = new TextBox();
            this.lblParameter = new Label();
            this.dtpParameter = new DateTimePicker();
            this.lblCopy = new Label();
            this.cboCopy = new ComboBox();
            this.btnAdvancedSearch = new Button();
            this.btnSelectAll = new Button();
            this.btnClear = new Button();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // dFMemberSelector
            // 
            this.dFMemberSelector.Anchor = (((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right);
            this.dFMemberSelector.Location = new Point(6, 6);
            this.dFMemberSelector.Name = "dFMemberSelector";
            this.dFMemberSelector.Size = new Size(735, 448);
            this.dFMemberSelector.TabIndex = 0;
            // 
            // lblRangeVariable
            // 
            this.lblRangeVariable.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            this.lblRangeVariable.AutoSize = true;
            this.lblRangeVariable.Location = new Point(10, 465);
            this.lblRangeVariable.Name = "lblRangeVariable";
            this.lblRangeVariable.TabIndex = 1;
            this.lblRangeVariable.Text = "Or use";
            this.lblRangeVariable.Visible = false;
            // 
            // cboRangeVariable
            // 
            this.cboRangeVariable.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            this.cboRangeVariable.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboRangeVariable.Items.AddRange(new object[] { "Range", "Variable" });
            this.cboRangeVariable.Location = new Point(56, 462);
            this.cboRangeVariable.Name = "cboRangeVariable";
            this.cboRangeVariable.SelectedIndex = 0;
            this.cboRangeVariable.Size = new Size(80, 21);
            this.cboRangeVariable.TabIndex = 2;
            this.cboRangeVariable.Visible = false;
            // 
            // txtRangeVariable
            // 
            this.txtRangeVariable.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            this.txtRangeVariable.Location = new Point(142, 462);
            this.txtRangeVariable.Name = "txtRangeVariable";
            this.txtRangeVariable.Size = new Size(150, 20);
            this.txtRangeVariable.TabIndex = 3;
            this.txtRangeVariable.Visible = false;
            // 
            // lblParameter
            // 
            this.lblParameter.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            this.lblParameter.AutoSize = true;
            this.lblParameter.Location = new Point(10, 493);
            this.lblParameter.Name = "lblParameter";
            this.lblParameter.TabIndex = 4;
            this.lblParameter.Text = "As of";
            this.lblParameter.Visible = false;
            // 
            // dtpParameter
            // 
            this.dtpParameter.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            this.dtpParameter.CustomFormat = "yyyy-MM-dd HH:mm:ss";
            this.dtpParameter.Format = DateTimePickerFormat.Custom;
            this.dtpParameter.Location = new Point(56, 490);
            this.dtpParameter.Name = "dtpParameter";
            this.dtpParameter.Size = new Size(160, 20);
            this.dtpParameter.TabIndex = 5;
            this.dtpParameter.Visible = false;
            // 
            // lblCopy
            // 
            this.lblCopy.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            this.lblCopy.AutoSize = true;
            this.lblCopy.Location = new Point(300, 465);
            this.lblCopy.Name = "lblCopy";
            this.lblCopy.TabIndex = 6;
            this.lblCopy.Text = "Copy";
            this.lblCopy.Visible = false;
            // 
            // cboCopy
            // 
            this.cboCopy.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            this.cboCopy.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboCopy.Items.AddRange(new object[] { "No", "Down", "Across" });
            this.cboCopy.Location = new Point(336, 462);
            this.cboCopy.Name = "cboCopy";
            this.cboCopy.Size = new Size(80, 21);
            this.cboCopy.TabIndex = 7;
            this.cboCopy.Visible = false;
            // 
            // btnAdvancedSearch
            // 
            this.btnAdvancedSearch.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            this.btnAdvancedSearch.Location = new Point(424, 518);
            this.btnAdvancedSearch.Name = "btnAdvancedSearch";
            this.btnAdvancedSearch.Size = new Size(75, 23);
            this.btnAdvancedSearch.TabIndex = 8;
            this.btnAdvancedSearch.Text = "Search...";
            this.btnAdvancedSearch.UseVisualStyleBackColor = true;
            this.btnAdvancedSearch.Click += new EventHandler(this.btnAdvancedSearch_Click);
            // 
            // btnSelectAll
            // 
            this.btnSelectAll.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            this.btnSelectAll.Location = new Point(505, 518);
            this.btnSelectAll.Name = "btnSelectAll";
            this.btnSelectAll.Size = new Size(75, 23);
            this.btnSelectAll.TabIndex = 9;
            this.btnSelectAll.Text = "Select All";
            this.btnSelectAll.UseVisualStyleBackColor = true;
            this.btnSelectAll.Visible = false;
            this.btnSelectAll.Click += new EventHandler(this.btnSelectAll_Click);
            // 
            // btnClear
            // 
            this.btnClear.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            this.btnClear.Location = new Point(586, 518);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new Size(75, 23);
            this.btnClear.TabIndex = 10;
            this.btnClear.Text = "Clear";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Visible = false;
            this.btnClear.Click += new EventHandler(this.btnClear_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            this.btnOK.Location = new Point(586, 547);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 11;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(667, 547);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // frmMemberSelect
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(748, 580);
            this.Controls.Add(this.dFMemberSelector);
            this.Controls.Add(this.lblRangeVariable);
            this.Controls.Add(this.cboRangeVariable);
            this.Controls.Add(this.txtRangeVariable);
            this.Controls.Add(this.lblParameter);
            this.Controls.Add(this.dtpParameter);
            this.Controls.Add(this.lblCopy);
            this.Controls.Add(this.cboCopy);
            this.Controls.Add(this.btnAdvancedSearch);
            this.Controls.Add(this.btnSelectAll);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.MinimizeBox = false;
            this.MinimumSize = new Size(600, 400);
            this.Name = "frmMemberSelect";
            this.ShowInTaskbar = false;
            this.Shown += new EventHandler(this.frmMemberSelect_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
