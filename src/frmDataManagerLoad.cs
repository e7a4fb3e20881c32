/*
 * Reads a worksheet's used range or a named range of the active workbook and turns each data row
 * into a tuple key of dimension labels, carrying a value, a comment, or both. The batch is then
 * handed to dFClientFunctions.SubmitDataLoad. dFLoad seeds the wk fields, the Load handler copies
 * them into the controls, and OK copies them back before calling RunLoad. RunLoad reads only the
 * wk fields, so it can also run right after dFLoad without showing the form. Errors pass through
 * ShowMessage, which records them in dFGlobals.dFMessage and shows a box only outside macro runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;

namespace pelroNix
{
    /// <summary>
    /// Loads data from a worksheet or a named range of the active workbook into a model. The
    /// range is a table: the first row names the model's dimensions and a "Value" column (and
    /// optionally a "Comment" column); each further row is one tuple of member labels. The rows
    /// are sent through dFClientFunctions.SubmitDataLoad as LOADDATA requests.
    /// </summary>
    public class frmDataManagerLoad : Form
    {
        /// <summary>
        /// Set to RunLoad's result only when OK is pressed with a source selected, so it stays
        /// false after Cancel.
        /// </summary>
        public bool Success = false;
        public string wkCubeName = "";
        /// <summary>
        /// Holds a sheet name or a workbook name, depending on wkIsWorksheet. FillSources also uses
        /// it as the preferred selection.
        /// </summary>
        public string wkNamedRange = "";
        public bool wkIsWorksheet = true;
        public bool wkAutomaticRule = false;
        public bool wkUseAccountingSign = false;

        private Label lblModel;
        private TextBox txtModel;
        private RadioButton rbWorksheet;
        private RadioButton rbNamedRange;
        private ComboBox cboSource;
        private CheckBox chkUseSign;
        private CheckBox chkProcessAutoRule;
        private Button btnOK;
        private Button btnCancel;

        public frmDataManagerLoad()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must run before the form is shown so that the Load handler has values to copy.
        /// wkCubeName changes only here, because the model text box is read-only.
        /// </summary>
        public void dFLoad(string sModel, string sWS_NamedRange, bool bIsWorksheet, bool bUseAccountingSign, bool bProcessAutomaticRule)
        {
            wkCubeName = sModel;
            wkNamedRange = sWS_NamedRange;
            wkIsWorksheet = bIsWorksheet;
            wkUseAccountingSign = bUseAccountingSign;
            wkAutomaticRule = bProcessAutomaticRule;
        }

        private void frmDataManagerLoad_Load(object sender, EventArgs e)
        {
            this.Text = "Data Manager: Load Data";
            txtModel.Text = wkCubeName;
            chkUseSign.Checked = wkUseAccountingSign;
            chkProcessAutoRule.Checked = wkAutomaticRule;
            // Changing these fires rbSource_CheckedChanged. When wkIsWorksheet is true nothing
            // changes and no event fires, which is why FillSources is also called explicitly.
            rbWorksheet.Checked = wkIsWorksheet;
            rbNamedRange.Checked = !wkIsWorksheet;
            FillSources();
        }

        private void rbSource_CheckedChanged(object sender, EventArgs e)
        {
            // Both radio buttons share this handler, and one switch fires it twice. Only the newly
            // checked button refills the list.
            if (((RadioButton)sender).Checked)
            {
                FillSources();
            }
        }

        private void FillSources()
        {
            cboSource.Items.Clear();

            // With no active workbook the list stays empty, and OK then refuses to continue.
            Excel.Workbook oWorkbook = Helpers.AddinHost.Addin.Application.ActiveWorkbook;
            if (oWorkbook != null)
            {
                if (rbWorksheet.Checked)
                {
                    foreach (Excel.Worksheet oSheet in oWorkbook.Worksheets)
                    {
                        cboSource.Items.Add(oSheet.Name);
                    }
                }
                else
                {
                    foreach (Excel.Name oName in oWorkbook.Names)
                    {
                        cboSource.Items.Add(oName.Name);
                    }
                }
            }

            // Keeps the earlier choice if the new list still contains it. Otherwise it selects the
            // first entry, or -1 when the list is empty.
            int i = cboSource.Items.IndexOf(wkNamedRange);
            cboSource.SelectedIndex = i != -1 ? i : (cboSource.Items.Count > 0 ? 0 : -1);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (cboSource.SelectedItem == null)
            {
                MessageBox.Show("Select the " + (rbWorksheet.Checked ? "Worksheet" : "Named Range") + " to load!", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The wk fields are overwritten first because RunLoad reads only them, not the
            // controls.
            wkNamedRange = cboSource.SelectedItem.ToString();
            wkIsWorksheet = rbWorksheet.Checked;
            wkUseAccountingSign = chkUseSign.Checked;
            wkAutomaticRule = chkProcessAutoRule.Checked;

            Success = RunLoad();
            // On failure the dialog stays open so another source can be chosen.
            if (Success)
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        /// <summary>
        /// Loads wkNamedRange into wkCubeName without a dialog. False, with the reason in
        /// dFGlobals.dFMessage, when the range cannot be read or the server refuses the data.
        /// </summary>
        public bool RunLoad()
        {
            // Cleared so that a message left by an earlier call cannot mark this load as failed,
            // since the result below depends on it.
            dFGlobals.dFMessage = "";

            // Null covers a missing workbook, an empty source name, or a failed lookup.
            Excel.Range oRange = GetSourceRange();
            if (oRange == null)
            {
                ShowMessage("The " + (wkIsWorksheet ? "Worksheet" : "Named Range") + " '" + wkNamedRange + "' was not found!");
                return false;
            }

            dFApplication oApplication = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication];
            int iRows = oRange.Rows.Count;
            int iColumns = oRange.Columns.Count;

            // 0 means the column was not found, because Excel columns are 1-based. A repeated
            // Value or Comment header keeps the last one.
            int iValueColumn = 0;
            int iCommentColumn = 0;
            Dictionary<int, string> dDimensionColumns = new Dictionary<int, string>();
            for (int c = 1; c <= iColumns; c++)
            {
                string sHeader = CellText(oRange, 1, c);
                if (sHeader.Equals("Value", StringComparison.OrdinalIgnoreCase))
                {
                    iValueColumn = c;
                }
                else if (sHeader.Equals("Comment", StringComparison.OrdinalIgnoreCase))
                {
                    iCommentColumn = c;
                }
                else if (oApplication.dFDimensionInfo.ContainsKey(sHeader))
                {
                    // Stores the dimension's Label by column number. Headers that match no
                    // dimension and are neither Value nor Comment are ignored.
                    dDimensionColumns.Add(c, oApplication.dFDimensionInfo[sHeader].Label);
                }
            }

            if (dDimensionColumns.Count == 0 || (iValueColumn == 0 && iCommentColumn == 0))
            {
                ShowMessage("The first row must name the Dimensions and a Value or Comment column!");
                return false;
            }

            Dictionary<string, dFTupleValue> oTuples = new Dictionary<string, dFTupleValue>();
            // Data starts at row 2. A range with only a header row yields no tuples, and the empty
            // check below fails.
            for (int r = 2; r <= iRows; r++)
            {
                string sTuple = "";
                foreach (KeyValuePair<int, string> oColumn in dDimensionColumns)
                {
                    // For example, labels Entity and Account with cells US and Sales give
                    // "Entity=US;Account=Sales;". An empty cell gives "Entity=;".
                    sTuple = sTuple + oColumn.Value + "=" + CellText(oRange, r, oColumn.Key) + ";";
                }

                if (iValueColumn != 0)
                {
                    string sValue = CellText(oRange, r, iValueColumn);
                    // Blank value cells are skipped, so no zero is sent for them.
                    if (sValue != "")
                    {
                        // Invariant culture is tried first ("1234.5"), then the current culture
                        // ("1234,5" where the comma is the decimal separator). One bad row aborts
                        // the whole load before anything is sent.
                        if (!decimal.TryParse(sValue, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out decimal dValue)
                            && !decimal.TryParse(sValue, out dValue))
                        {
                            ShowMessage("Row " + r + ": '" + sValue + "' is not a number!");
                            return false;
                        }
                        // A later row with the same tuple replaces the earlier one, so the last
                        // value wins.
                        oTuples[sTuple] = new dFTupleValue { Key = sTuple, Value = dValue, Text = sValue };
                    }
                }

                if (iCommentColumn != 0)
                {
                    string sComment = CellText(oRange, r, iCommentColumn);
                    if (sComment != "")
                    {
                        // The "C:" prefix stops a comment from overwriting the value stored under
                        // the same tuple, while Key stays the plain tuple.
                        oTuples["C:" + sTuple] = new dFTupleValue { Key = sTuple, Text = sComment, isComment = true };
                    }
                }
            }

            if (oTuples.Count == 0)
            {
                ShowMessage("There is no data to load!");
                return false;
            }

            // {0} takes the first request id the server returns, so later batches join it.
            string sLoadDataHdr = "<job label=\"loaddata\" model=\"" + System.Security.SecurityElement.Escape(wkCubeName) + "\" requestid=\"{0}\" usesign=\"" + wkUseAccountingSign.ToString() + "\" runauto=\"" + wkAutomaticRule.ToString() + "\">";

            // The wait cursor covers the synchronous submit.
            Cursor.Current = Cursors.WaitCursor;
            dFClientFunctions.SubmitDataLoad(wkCubeName, sLoadDataHdr, oTuples);
            Cursor.Current = Cursors.Default;

            // Success depends only on whether SubmitDataLoad, or anything it calls, left a message
            // in dFGlobals.dFMessage.
            return dFGlobals.dFMessage == "";
        }

        private Excel.Range GetSourceRange()
        {
            Excel.Workbook oWorkbook = Helpers.AddinHost.Addin.Application.ActiveWorkbook;
            if (oWorkbook == null || string.IsNullOrEmpty(wkNamedRange))
            {
                return null;
            }

            try
            {
                if (wkIsWorksheet)
                {
                    Excel.Worksheet oSheet = (Excel.Worksheet)oWorkbook.Worksheets[wkNamedRange];
                    // UsedRange starts at the first used cell rather than A1, so the header is the
                    // first used row.
                    return oSheet.UsedRange;
                }
                return oWorkbook.Names.Item(wkNamedRange).RefersToRange;
            }
            catch (Exception)
            {
                // A missing sheet or name, or a name whose RefersToRange cannot be read, ends up
                // here and is reported as not found.
                return null;
            }
        }

        private static string CellText(Excel.Range oRange, int iRow, int iColumn)
        {
            // Row and column are relative to the range's top-left cell. Value2 gives numbers as
            // doubles, so 1234.5 becomes "1234.5" in any locale.
            object oValue = ((Excel.Range)oRange.Cells[iRow, iColumn]).Value2;
            return oValue == null ? "" : Convert.ToString(oValue, System.Globalization.CultureInfo.InvariantCulture).Trim();
        }

        private void ShowMessage(string sMessage)
        {
            dFGlobals.dFMessage = sMessage;
            // During a macro run the message is only recorded, so no modal box blocks the caller.
            if (!dFGlobals.dFInMacro)
            {
                MessageBox.Show(sMessage, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void InitializeComponent()
        {
            this.lblModel = new Label();
            this.txtModel = new TextBox();
            this.rbWorksheet = new RadioButton();
            this.rbNamedRange = new RadioButton();
            this.cboSource = new ComboBox();
            this.chkUseSign = new CheckBox();
            this.chkProcessAutoRule = new CheckBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // lblModel
            // 
            this.lblModel.AutoSize = true;
            this.lblModel.Location = new Point(12, 15);
            this.lblModel.Name = "lblModel";
            this.lblModel.TabIndex = 0;
            this.lblModel.Text = "Model";
            // 
            // txtModel
            // 
            this.txtModel.Location = new Point(110, 12);
            this.txtModel.Name = "txtModel";
            this.txtModel.ReadOnly = true;
            this.txtModel.Size = new Size(222, 20);
            this.txtModel.TabIndex = 1;
            // 
            // rbWorksheet
            // 
            this.rbWorksheet.AutoSize = true;
            this.rbWorksheet.Checked = true;
            this.rbWorksheet.Location = new Point(15, 42);
            this.rbWorksheet.Name = "rbWorksheet";
            this.rbWorksheet.TabIndex = 2;
            this.rbWorksheet.TabStop = true;
            this.rbWorksheet.Text = "Worksheet";
            this.rbWorksheet.CheckedChanged += new EventHandler(this.rbSource_CheckedChanged);
            // 
            // rbNamedRange
            // 
            this.rbNamedRange.AutoSize = true;
            this.rbNamedRange.Location = new Point(110, 42);
            this.rbNamedRange.Name = "rbNamedRange";
            this.rbNamedRange.TabIndex = 3;
            this.rbNamedRange.Text = "Named Range";
            this.rbNamedRange.CheckedChanged += new EventHandler(this.rbSource_CheckedChanged);
            // 
            // cboSource
            // 
            this.cboSource.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboSource.FormattingEnabled = true;
            this.cboSource.Location = new Point(15, 68);
            this.cboSource.Name = "cboSource";
            this.cboSource.Size = new Size(317, 21);
            this.cboSource.TabIndex = 4;
            // 
            // chkUseSign
            // 
            this.chkUseSign.AutoSize = true;
            this.chkUseSign.Location = new Point(15, 98);
            this.chkUseSign.Name = "chkUseSign";
            this.chkUseSign.TabIndex = 5;
            this.chkUseSign.Text = "Use Accounting Sign";
            // 
            // chkProcessAutoRule
            // 
            this.chkProcessAutoRule.AutoSize = true;
            this.chkProcessAutoRule.Location = new Point(15, 121);
            this.chkProcessAutoRule.Name = "chkProcessAutoRule";
            this.chkProcessAutoRule.TabIndex = 6;
            this.chkProcessAutoRule.Text = "Process Automatic Rule";
            // 
            // btnOK
            // 
            this.btnOK.Location = new Point(176, 150);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 7;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(257, 150);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // frmDataManagerLoad
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(344, 185);
            this.Controls.Add(this.lblModel);
            this.Controls.Add(this.txtModel);
            this.Controls.Add(this.rbWorksheet);
            this.Controls.Add(this.rbNamedRange);
            this.Controls.Add(this.cboSource);
            this.Controls.Add(this.chkUseSign);
            this.Controls.Add(this.chkProcessAutoRule);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmDataManagerLoad";
            this.ShowInTaskbar = false;
            this.Load += new EventHandler(this.frmDataManagerLoad_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
