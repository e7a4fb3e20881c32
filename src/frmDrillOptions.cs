/*
 * Shows each drill expansion entry as a grid row and lets the user edit its level. Setting
 * DrillInfo splits every '~' entry into a read-only Range and On pair plus an editable Levels
 * cell, and keeps the raw entry in the row's Tag. On OK each row is split again, its level is
 * checked, and only the entries whose level changed are joined back, with the action and level
 * replaced.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace pelroNix
{
    /// <summary>
    /// Edits the expansion levels of the report's drill ranges. DrillInfo holds one entry per
    /// expansion, "erow|ecol~action~~ExpandRange~entry~level"; after OK it holds only the entries
    /// whose level was changed, each with action "S" (set) and the new level.
    /// </summary>
    public class frmDrillOptions : Form
    {
        /// <summary>
        /// Holds the list exactly as it was set until OK replaces it; Cancel leaves it untouched.
        /// </summary>
        private List<string> lDrillInfo = new List<string>();

        private DataGridView dgvDrill;
        private DataGridViewTextBoxColumn colRange;
        private DataGridViewTextBoxColumn colType;
        private DataGridViewTextBoxColumn colLevels;
        private Button btnOK;
        private Button btnCancel;

        public frmDrillOptions()
        {
            InitializeComponent();
        }

        public List<string> DrillInfo
        {
            get { return lDrillInfo; }
            set
            {
                // A null list becomes empty, and every assignment rebuilds the grid so the rows
                // always match the list.
                lDrillInfo = value ?? new List<string>();
                FillGrid();
            }
        }

        private static string[] SplitEntry(string sEntry)
        {
            // Short entries are padded to six parts with empty strings so indexes 0 to 5 never
            // fail; longer entries keep their extra parts, and string.Join puts them back.
            string[] aParts = sEntry.Split('~');
            if (aParts.Length < 6)
            {
                Array.Resize(ref aParts, 6);
            }
            for (int i = 0; i < aParts.Length; i++)
            {
                aParts[i] = aParts[i] ?? "";
            }
            return aParts;
        }

        private void FillGrid()
        {
            dgvDrill.Rows.Clear();
            foreach (string sEntry in lDrillInfo)
            {
                string[] aParts = SplitEntry(sEntry);
                int iRow = dgvDrill.Rows.Add(aParts[3], aParts[0] == "ecol" ? "Columns" : "Rows", aParts[5]);
                // The Tag keeps the unedited entry, so OK rebuilds it with only parts 1 and 5
                // replaced.
                dgvDrill.Rows[iRow].Tag = sEntry;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            List<string> lChanged = new List<string>();

            foreach (DataGridViewRow oRow in dgvDrill.Rows)
            {
                string[] aParts = SplitEntry((string)oRow.Tag);
                string sLevel = Convert.ToString(oRow.Cells[colLevels.Index].Value).Trim();

                // A blank or null cell converts to "" and fails to parse; the first bad row stops
                // OK before DrillInfo is replaced.
                if (!int.TryParse(sLevel, out int iLevel) || iLevel < 0)
                {
                    MessageBox.Show("The expansion level of " + aParts[3] + " must be a whole number!", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // The parsed number is compared as text: a stored "03" left unedited becomes "3"
                // and counts as changed.
                if (iLevel.ToString() != aParts[5])
                {
                    aParts[1] = "S";
                    aParts[5] = iLevel.ToString();
                    lChanged.Add(string.Join("~", aParts));
                }
            }

            lDrillInfo = lChanged;
            this.DialogResult = DialogResult.OK;
            this.Hide();
        }

        private void InitializeComponent()
        {
            this.dgvDrill = new DataGridView();
            this.colRange = new DataGridViewTextBoxColumn();
            this.colType = new DataGridViewTextBoxColumn();
            this.colLevels = new DataGridViewTextBoxColumn();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgvDrill)).BeginInit();
            this.SuspendLayout();
            // 
            // colRange
            // 
            this.colRange.HeaderText = "Range";
            this.colRange.Name = "colRange";
            this.colRange.ReadOnly = true;
            this.colRange.Width = 180;
            // 
            // colType
            // 
            this.colType.HeaderText = "On";
            this.colType.Name = "colType";
            this.colType.ReadOnly = true;
            this.colType.Width = 70;
            // 
            // colLevels
            // 
            this.colLevels.HeaderText = "Levels";
            this.colLevels.Name = "colLevels";
            this.colLevels.Width = 60;
            // 
            // dgvDrill
            // 
            this.dgvDrill.AllowUserToAddRows = false;
            this.dgvDrill.AllowUserToDeleteRows = false;
            this.dgvDrill.Anchor = (((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right);
            this.dgvDrill.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvDrill.Columns.AddRange(new DataGridViewColumn[] { this.colRange, this.colType, this.colLevels });
            this.dgvDrill.Location = new Point(12, 12);
            this.dgvDrill.Name = "dgvDrill";
            this.dgvDrill.RowHeadersVisible = false;
            this.dgvDrill.Size = new Size(340, 200);
            this.dgvDrill.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            this.btnOK.Location = new Point(196, 222);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(277, 222);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // frmDrillOptions
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(364, 257);
            this.Controls.Add(this.dgvDrill);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.MinimizeBox = false;
            this.Name = "frmDrillOptions";
            this.ShowInTaskbar = false;
            this.Text = "Drill Options";
            ((System.ComponentModel.ISupportInitialize)(this.dgvDrill)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
