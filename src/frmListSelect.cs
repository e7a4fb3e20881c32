/*
 * A dialog that lets the user pick one value from a ListBox or several from a CheckedListBox, both
 * bound to a DataTable built by dFLoad (PopulateList forwards to it). dFLoad can drop source rows
 * whose value appears in oDTNotIn or whose MemberId is a key of NOTDictionary, and it preselects
 * from SelectedValues or sValue, so callers set those fields, SelectionPages and CurrentPage
 * before calling it. The buttons write the outcome into the public SelectedValues list and set
 * DialogResult, with Retry meaning go back a page. The find box runs a forward wildcard search
 * whose position persists in _lstIndex and _findStr. Layout is recomputed on Shown and on every
 * resize from scale factors computed once.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace pelroNix
{
    public partial class frmListSelect : Form
    {
        /// <summary>
        /// Zero means the scale factors are not yet computed; ResizeForm fills this and vertScale
        /// and horScale on its first call and reuses them afterwards.
        /// </summary>
        private float fScale = 0F;
        /// <summary>
        /// True only while dFLoad binds and prechecks items, so chkListBox_ItemCheck does not
        /// record those programmatic checks as user clicks.
        /// </summary>
        private bool _Loading = false;

        private bool bMultiSelect = false;
        /// <summary>
        /// When true, SelectedValues is kept in click order by chkListBox_ItemCheck, and
        /// UpdateselectedValues leaves it untouched.
        /// </summary>
        private bool bTrackSelectionOrder = false;

        private string sList = "";
        /// <summary>
        /// Index of the last find match; -1 makes the next search start at item 0.
        /// </summary>
        private int _lstIndex;
        /// <summary>
        /// Last search string; a different string restarts the search, and the same string
        /// continues after the previous match.
        /// </summary>
        private string _findStr;

        /// <summary>
        /// Keys are MemberId values to exclude from the source; it is consulted only when oDTNotIn
        /// is null, and the lookup is case-sensitive.
        /// </summary>
        public Dictionary<string, string> NOTDictionary;
        /// <summary>
        /// Serves as input, listing the values to precheck in multi-select mode, and as output,
        /// holding the values chosen when the form closes.
        /// </summary>
        public List<string> SelectedValues = new List<string>();

        /// <summary>
        /// Reference size that fCalculateFactorSize compares against the current form size to
        /// derive the scale factors.
        /// </summary>
        private int origialWidth = 355;
        private int originalHeight = 400;

        private float horScale = 1F;  // Scales by Width
        private float vertScale = 1F; // Scales by Height;

        /// <summary>
        /// With more than one page, these set Previous visibility and the OK caption; they must be
        /// set before dFLoad.
        /// </summary>
        public int SelectionPages = 1;
        public int CurrentPage = 1;

        #region Initialization

        public frmListSelect()
        {
            InitializeComponent();

            // Set after InitializeComponent so that it overrides the designer's border style.
            this.FormBorderStyle = FormBorderStyle.Sizable;
        }

        /// <summary>
        /// The name the suppressed-member prompt uses for dFLoad.
        /// </summary>
        public void PopulateList(string sTitle, DataTable oDTSource, DataTable oDTNotIn,
                                string sSrcLabelField, string sSrcValueField,
                                bool bShowClear, bool bMultiSelect, bool bTrackSelectionOrder, string sValue)
        {
            dFLoad(sTitle, oDTSource, oDTNotIn, sSrcLabelField, sSrcValueField, bShowClear, bMultiSelect, bTrackSelectionOrder, sValue);
        }

        public void dFLoad(string sTitle, DataTable oDTSource, DataTable oDTNotIn,
                                string sSrcLabelField, string sSrcValueField,
                                bool bShowClear, bool bMultiSelect, bool bTrackSelectionOrder, string sValue)
        {
            _Loading = true;

            // Default empty list; each branch below replaces it.
            DataTable oDTList = dFGlobals.CreateDataTableStructures("List", "List");

            // set field mapping from paramaters
            string sLabel = sSrcLabelField;
            string sValue2 = sSrcValueField;
            string sValueMember;

            // Appends the title to whatever caption the form already has.
            Text += " " + sTitle;
            this.bMultiSelect = bMultiSelect;
            this.bTrackSelectionOrder = bTrackSelectionOrder;

            btnClear.Visible = bShowClear;

            // Previous is shown only on pages 2 to N of a multi-page run, e.g. with SelectionPages
            // = 3 it is hidden for CurrentPage 1 and visible for 2 and 3.
            if (this.SelectionPages > 1)
            {
                if (CurrentPage != 1)
                    btnPrevious.Visible = true;
                else
                    btnPrevious.Visible = false;
            }
            else
                btnPrevious.Visible = false;

            // On the last page the caption becomes Done and on earlier pages Next; a single-page
            // dialog keeps the designer caption OK.
            if (this.SelectionPages > 1)
            {
                if (CurrentPage != this.SelectionPages)
                    btnOK.Text = "Next";
                else
                    btnOK.Text = "Done";
            }
            
            if (oDTNotIn != null)
            {
                DataTable oDTTarget = dFGlobals.CreateDataTableStructures("List", "List");
                // With no primary key, LoadDataRow cannot find an existing row to update, so every
                // call appends a new row.
                oDTTarget.PrimaryKey = new DataColumn[0];

                // Matching ignores case because both sides are lowercased; ToDictionary throws if
                // two rows in oDTNotIn have values that differ only in case.
                Dictionary<string, DataRow> notInRows = oDTNotIn.AsEnumerable()
                                                                .ToDictionary(p => p[sSrcValueField].ToString().ToLower());

                // The query is deferred, so the rows are built by LoadDataRow only when it is
                // enumerated; column 0 gets the label and column 1 the value.
                var filteredList = oDTSource.AsEnumerable()
                                            .Where(x => !notInRows.ContainsKey(x[sSrcValueField].ToString().ToLower()))
                                            .Select(x => oDTTarget.LoadDataRow(new object[] { x.Field<string>(sSrcLabelField), x.Field<string>(sSrcValueField) }, false));

                // CopyToDataTable throws on an empty sequence, hence the count check and the
                // fallback to an empty table.
                if (filteredList.Count() != 0)
                    oDTList = filteredList.CopyToDataTable();
                else
                    oDTList = dFGlobals.CreateDataTableStructures("List", "List");

                this.sList = "Label";
                sValueMember = "Value";
            }
            else
            {
                if (NOTDictionary != null)
                {
                    // Each row gets MemberId, the value, and a combined text, e.g. value 42 and
                    // label Smith give "42 - Smith".
                    DataTable oDTTarget = dFGlobals.CreateDataTableStructures("MemberCommon", "MemberCommon");
                    oDTTarget.PrimaryKey = new DataColumn[0];

                    var filteredList = oDTSource.AsEnumerable()
                                                .Where(x => !NOTDictionary.ContainsKey(x["MemberId"].ToString()))
                                                .Select(x => oDTTarget.LoadDataRow(new object[] { x.Field<string>("MemberId"), x.Field<string>(sSrcValueField), "" + x.Field<string>(sSrcValueField) + " - " + x.Field<string>(sSrcLabelField) }, false));

                    if (filteredList.Count() != 0)
                        oDTList = filteredList.CopyToDataTable();
                    else
                        oDTList = dFGlobals.CreateDataTableStructures("List", "List");
                }
                else
                {
                    // With no exclusions, the source table is bound directly and the caller's
                    // field names are used as the members.
                    oDTList = oDTSource;
                }

                sList = sLabel;
                sValueMember = sValue2;
            }

            //List Display

            if (bMultiSelect)
            {
                lstSelect.Visible = false;
                chkListBox.Visible = true;
                chkListBox.BringToFront();
                chkListBox.DataSource = oDTList;
                chkListBox.CheckOnClick = true;

                // CheckedListBox accepts only single or no selection; multiple picks come from the
                // checkboxes, not from the highlight.
                chkListBox.SelectionMode = SelectionMode.One;
                chkListBox.DisplayMember = sList;
                chkListBox.ValueMember = sValueMember;

                // Prechecks each row whose column 1 value equals an entry in SelectedValues, using
                // an exact, case-sensitive comparison.
                if (SelectedValues.Count != 0)
                {
                    //instantiate list from existing values
                    for (int i = 0; i < chkListBox.Items.Count; i++)
                    {
                        if (SelectedValues.Contains(((DataRowView)chkListBox.Items[i]).Row.ItemArray[1].ToString()))
                        {
                            chkListBox.SetItemChecked(i, true);
                        }
                    }
                }
            }
            else
            {
                chkListBox.Visible = false;
                lstSelect.Visible = true;
                lstSelect.BringToFront();
                lstSelect.DisplayMember = sList;
                lstSelect.ValueMember = sValueMember;
                lstSelect.DataSource = oDTList;

                if (sValue != "")
                {
                    // FindStringExact matches the displayed text, not the value, ignores case and
                    // returns the first hit, or -1 when nothing matches.
                    int iIndexSelected = lstSelect.FindStringExact(sValue);
                    if (iIndexSelected != -1)
                    {
                        this.lstSelect.SetSelected(iIndexSelected, true);
                    }
                }
            }

            _Loading = false;
        }

        private void frmListSelect_Load(object sender, EventArgs e)
        {
            Icon = Helpers.FormIcon.GetImage();
            AcceptButton = btnOK;
        }

        private void frmListSelect_Shown(object sender, EventArgs e)
        {
            // Runs on Shown so the first layout uses the form's real size; the two top buttons are
            // rescaled only when the width factor is not 1.
            ResizeForm();

            if (horScale != 1F)
            {
                Helpers.ControlScaler.ScaleControl(btnClear, horScale);
                Helpers.ControlScaler.ScaleControl(btnFind, horScale);
            }
        }

        #endregion Initialization

        #region FormButtons
       
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (bMultiSelect)
            {
                // Rebuilds SelectedValues from the checked items unless click order is being
                // tracked.
                UpdateselectedValues();

                if (btnOK.Text != "Previous")
                {
                    if (SelectedValues.Count == 1)
                    {
                        // A lone empty string is the marker for nothing checked; resetting
                        // DialogResult to None overrides the button's OK result so the dialog
                        // stays open.
                        if (SelectedValues[0] == "")
                        {
                            DialogResult result = MessageBox.Show("No selections have been made!", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            this.DialogResult = DialogResult.None;
                            return;
                        }
                    }
                }
            }
            else
            {
                // In single-select mode the result is the selected value, or an empty list when
                // nothing is selected.
                this.SelectedValues.Clear();

                if (this.lstSelect.SelectedValue != null)
                {
                    this.SelectedValues.Add(lstSelect.SelectedValue.ToString());
                }
            }
            
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.SelectedValues.Clear(); // cancels out selections
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            this.SelectedValues.Clear();

            // Returns OK with a single empty string, which a caller can tell apart from Cancel,
            // where the list is empty.
            this.SelectedValues.Add("");
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnPrevious_Click(object sender, EventArgs e)
        {
            // Selections are saved before returning Retry so that the calling code keeps this
            // page's choices.
            UpdateselectedValues();
            this.DialogResult = DialogResult.Retry;
            this.Close();
        }

        #endregion FormButtons

        #region List

        private void chkListBox_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // Unchecks every other item so that at most one stays checked.
            if (bMultiSelect == false)
            {
                for (int i = 0; i < chkListBox.Items.Count; i++)
                {
                    if (i != e.Index)
                    {
                        chkListBox.SetItemChecked(i, false);
                    }
                }
            }
            else if (_Loading == false && bTrackSelectionOrder == true)
            {
                // ItemCheck fires before the state changes, so e.NewValue, not CheckedItems, shows
                // the new state; e.g. checking B and then A yields ["B","A"], and unchecking B
                // leaves ["A"].
                if (e.NewValue == CheckState.Checked)
                {
                    if (!SelectedValues.Contains(((DataRowView)chkListBox.Items[e.Index]).Row.ItemArray[1].ToString()))
                    {
                        SelectedValues.Add(((DataRowView)chkListBox.Items[e.Index]).Row.ItemArray[1].ToString());
                    }
                }
                else
                {
                    if (SelectedValues.Contains(((DataRowView)chkListBox.Items[e.Index]).Row.ItemArray[1].ToString()))
                    {
                        SelectedValues.Remove(((DataRowView)chkListBox.Items[e.Index]).Row.ItemArray[1].ToString());
                    }
                }
            }
        }

        private void UpdateselectedValues()
        {
            // CheckedItems comes back in list order, so rebuilding here would lose the click order
            // kept in tracking mode.
            if (bTrackSelectionOrder == true)
                return;

            SelectedValues.Clear();

            if (chkListBox.CheckedItems.Count != 0)
            {
                foreach (DataRowView item in chkListBox.CheckedItems)
                {
                    SelectedValues.Add(item[chkListBox.ValueMember].ToString());
                }
            }
            else
            {
                // Adds the empty-string marker that btnOK_Click treats as no selection.
                SelectedValues.Add("");
            }
        }

        private void frmSelections_Resize(object sender, EventArgs e)
        {
            ResizeForm();
        }

        void ResizeForm()
        {
            if (fScale == 0F)
            {
                clsCommonOperations.fCalculateFactorSize(this, origialWidth, originalHeight, out fScale, out vertScale, out horScale);
            }

            // The panel fills the width less a scaled margin, and the height below its top less
            // the button row and a bottom margin.
            pnlSelection.Size = new Size(Width - (int)(30F * fScale), Height - pnlSelection.Top - btnOK.Height - (int)(50F * vertScale));

            btnFind.Left = Width - btnFind.Width - (int)(22F * fScale);
            txtFind.Left = btnFind.Left - txtFind.Width - (int)(2F * fScale);

            btnOK.Top = pnlSelection.Top + pnlSelection.Height + (int)(4F * vertScale);
            btnCancel.Top = btnOK.Top;
            btnPrevious.Top = btnOK.Top;

            // Buttons chain leftward from the right edge; e.g. with fScale 1 and Width 384,
            // Cancel.Left = 384-75-22 = 287, OK.Left = 287-75-2 = 210 and Previous.Left = 210-75-2
            // = 133.
            btnCancel.Left = Width - btnCancel.Width - (int)(22F * fScale);
            btnOK.Left = btnCancel.Left - btnOK.Width - (int)(2F * fScale);

            btnPrevious.Left = btnOK.Left - btnPrevious.Width - (int)(2F * fScale);
        }
        #endregion List

        #region FindMatch
        private void lstSelect_DoubleClick(object sender, EventArgs e)
        {
            // Double-click confirms and closes only in single-select mode; in multi-select mode it
            // does nothing.
            if (bMultiSelect == false)
            {
                if (this.lstSelect.SelectedValue != null)
                {
                    this.SelectedValues.Add(lstSelect.SelectedValue.ToString());
                }

                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        private void btnSelectMatch_Click(object sender, EventArgs e)
        {
            txtFind.Text.Trim();
            // An empty find box does nothing.
            if (!string.IsNullOrEmpty(txtFind.Text.ToString()))
            {
                FindMatch(txtFind.Text);
                // Focus stays on the find button, so activating it again moves on to the next
                // match.
                btnFind.Focus();
            }
        }

        void FindMatch(string sFind)
        {
            // A new search string resets the position so that the scan restarts near the top.
            if (_findStr != sFind)
            {
                _findStr = sFind;

                _lstIndex = -1;

                if (this.bMultiSelect)
                {
                    if (chkListBox.SelectedIndex != 0)
                        _lstIndex = 0;
                    else
                    {
                        if (this.lstSelect.SelectedIndex != 0)
                            _lstIndex = 0;
                    }
                }
            }

            int _iRow = searchList();

            if (_iRow == -1)
            {
                // If there was no earlier match, nothing matched at all; otherwise the scan ran
                // past the last match. In both cases the position resets so the next search wraps
                // to the top.
                if (_lstIndex <= 0)
                {
                    DialogResult result = MessageBox.Show("No match found!", "Find", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    DialogResult result = MessageBox.Show("You have reached the end of the search.", "Find", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

                _lstIndex = -1;
            }
            else
            {
                _lstIndex = _iRow;
            }
        }

        int searchList()
        {
                if (this.bMultiSelect)
                {
                    // Scans forward from the item after the last match, selects the first hit and
                    // returns its index, or -1 if none is found.
                    for (int i = _lstIndex + 1; i < this.chkListBox.Items.Count; i++)
                    {
                        if (matchCriteria(((DataRowView)chkListBox.Items[i])[this.chkListBox.DisplayMember].ToString()))
                        {
                            this.chkListBox.SelectedIndex = i;
                            return i;
                        }
                    }
                }
                else
                {
                    for (int i = _lstIndex + 1; i < this.lstSelect.Items.Count; i++)
                    {
                        if (matchCriteria(((DataRowView)lstSelect.Items[i])[this.lstSelect.DisplayMember].ToString()))
                        {
                            this.lstSelect.SelectedIndex = i;
                            return i;
                        }
                    }
                }
            return -1;
        }

        /// <summary>
        /// Matching ignores case: "*son" tests the end ("Jackson"), "smi*" tests the start
        /// ("Smith"), and anything else is a contains test, with enclosing stars stripped, so
        /// "*mit*" finds "Smith"; a lone "*" is searched literally.
        /// </summary>
        bool matchCriteria(string _Text)
        {
            string _sep;

            if ((_findStr.StartsWith("*")) && (!_findStr.EndsWith("*")))
            {
                _sep = _findStr.Remove(0, 1);

                if (_Text.ToLower().EndsWith(_sep.ToLower()))
                    return true;
            }

            else if ((_findStr.EndsWith("*")) && (!_findStr.StartsWith("*")))
            {
                _sep = _findStr.Remove(_findStr.Length - 1, 1);

                if (_Text.ToLower().StartsWith(_sep.ToLower()))
                    return true;
            }
            else
            {
                string _searchText = _findStr;

                //strip astricks for general contains search
                if ((_findStr.Length > 1) && (_findStr.StartsWith("*")) && (_findStr.EndsWith("*")))
                {
                    _searchText = _findStr.Remove(0, 1);
                    _searchText = _searchText.Remove(_searchText.Length - 1, 1);
                }

                if (_Text.ToLower().Contains(_searchText.ToLower()))
                    return true;
            }
            return false;
        }
        #endregion FindMatch
    }
}
