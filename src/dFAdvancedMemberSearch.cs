/*
 * A dialog for finding one dimension member by a chosen property and match type, then handing back
 * that member's label and hierarchy. The caller creates the form and calls dFLoad with the
 * dimension before showing it, because dFLoad fills the property list, the match list and the grid
 * columns that btnFind_Click relies on. btnFind_Click filters member tables from
 * dFGlobals.GetApplicationData into the grid. OK or a double-click copies the chosen row into
 * Label and Hierarchy and hides the form, so both fields can still be read from the instance
 * afterwards.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace pelroNix
{
    partial class dFAdvancedMemberSearch : Form
    {
        /// <summary>
        /// Set from column 0 (Member) of the chosen row; stays empty when nothing is picked.
        /// </summary>
        public string Label = "";
        /// <summary>
        /// Set from column 2 of the chosen row, which is empty when the dimension has no
        /// hierarchies.
        /// </summary>
        public string Hierarchy = "";

        string dimension = "";
        string dimensiontype = "";
        /// <summary>
        /// Nominal size passed to dFGlobals.ResizeApplication, height before width, to get the
        /// scale factors below.
        /// </summary>
        int iNominalWidth = 354;
        int iNominalHeight = 620;

        /// <summary>
        /// Left at 0 until the first resizeForm call, which uses that 0 as its cue to fetch all
        /// three scale factors.
        /// </summary>
        float resizeNominalWidth;
        float resizeNominalHeight = 1;
        float resizeNominalScale = 1;

        public dFAdvancedMemberSearch()
        {
            InitializeComponent();
            this.FormBorderStyle = FormBorderStyle.Sizable;
            // Resets the title so dFLoad can append the dimension name to it.
            this.Text = "Advanced Member Search:";

        }

        public void dFLoad(string sDimension, string sDimensionType)
        {
            dimension = sDimension;
            dimensiontype = sDimensionType;

            // For example, with dimension "Entity" the title becomes "Advanced Member Search:
            // Entity".
            this.Text = this.Text + " " + dimension;

            Icon = dFGlobals.dEpi;

            cboProperty.DropDownStyle = ComboBoxStyle.DropDownList;
            cboProperty.DrawMode = DrawMode.OwnerDrawFixed;
            cboProperty.DrawItem += new DrawItemEventHandler(dFGlobals.Combobox_DrawItem);

            cboProperty.Items.Clear();
            // A Time dimension gets three fixed properties; any other dimension lists the Label of
            // each row that DIMHIERPROPERTIES returns for it.
            if (!dimensiontype.Equals("Time"))
            {
                foreach (DataRow dr in dFGlobals.GetApplicationData("DIMHIERPROPERTIES", dimension).Rows)
                {
                    int iIndex = cboProperty.Items.Add(new ComboBoxItem(dr["Label"].ToString(), dr["Label"].ToString()));
                }
            }
            else
            {
                int iIndex = cboProperty.Items.Add(new ComboBoxItem("MemberId", "MemberId"));
                iIndex = cboProperty.Items.Add(new ComboBoxItem("Label", "Label"));
                iIndex = cboProperty.Items.Add(new ComboBoxItem("Description", "Description"));
            }

            cboProperty.ValueMember = "Value";
            cboProperty.DisplayMember = "Text";
            // With DropDownList, setting Text selects the item shown as "Label" if the list has
            // one.
            cboProperty.Text = "Label";

            cboSearchType.DropDownStyle = ComboBoxStyle.DropDownList;
            cboSearchType.DrawMode = DrawMode.OwnerDrawFixed;
            cboSearchType.DrawItem += new DrawItemEventHandler(dFGlobals.Combobox_DrawItem);
            int iIndex2 = cboSearchType.Items.Add(new ComboBoxItem("Contains", "Contains"));
            iIndex2 = cboSearchType.Items.Add(new ComboBoxItem("Equals", "Equals"));
            iIndex2 = cboSearchType.Items.Add(new ComboBoxItem("Begins With", "Begins With"));
            iIndex2 = cboSearchType.Items.Add(new ComboBoxItem("Ends With", "Ends With"));
            // Contains is the default match type.
            cboSearchType.SelectedIndex = 0;

            dgvResults.Columns.Clear();
            int dgvCol = dgvResults.Columns.Add("Member", "Member");
            dgvResults.Columns["Member"].ReadOnly = true;
            dgvCol = dgvResults.Columns.Add("Property", "Property");
            dgvCol = dgvResults.Columns.Add("Hierarchy", "Hierarchy");

            dgvResults.RowHeadersWidth = 24;

        }



        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Hide();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // With no result rows there is nothing to return, so the dialog reports Cancel.
            if (dgvResults.Rows.Count == 0)
            {
                this.DialogResult = DialogResult.Cancel;
            }
            else
            {
                // FullRowSelect with MultiSelect off means SelectedRows holds the one highlighted
                // row.
                Label = dgvResults.SelectedRows[0].Cells[0].Value.ToString();
                Hierarchy = dgvResults.SelectedRows[0].Cells[2].Value.ToString();
                this.DialogResult = DialogResult.OK;
            }
            this.Hide();
        }

        private void btnFind_Click(object sender, EventArgs e)
        {
            DataTable dtHierarchies = dFGlobals.GetApplicationData("DIMHIERARCHYLIST", dimension);
            DataRow[] drResult;
            int dgvRow, maxRows = 50;
            string hierarchy = "";
            string sCondFormat = "";
            string sProperty = ((ComboBoxItem)cboProperty.SelectedItem).Value.ToString().RemoveUnicode();
            string sMatchType = ((ComboBoxItem)cboSearchType.SelectedItem).Value.ToString().RemoveUnicode();

            // Label and Description are compared as they are; any other property is converted to a
            // string so that LIKE can be applied to it.
            if(sProperty.Equals("Label") || sProperty.Equals("Description"))
            {
                sCondFormat = "[{0}] ";
            }
            else //assumes MemberId
            {
                sCondFormat = "convert([{0}], System.String) ";
            }


            // For example, MemberId with Begins With gives "convert([{0}], System.String) LIKE
            // '{1}%'", which format turns into "convert([MemberId], System.String) LIKE '10%'" for
            // the text 10.
            switch (sMatchType)
            {
                case "Contains":
                    {
                        sCondFormat += "LIKE '%{1}%'";
                        break;
                    }
                case "Begins With":
                    {
                        sCondFormat += "LIKE '{1}%'";
                        break;
                    }
                case "Ends With":
                    {
                        sCondFormat += "LIKE '%{1}'";
                        break;
                    }
                case "Equals":
                    {
                        sCondFormat += "= '{1}'";
                        break;
                    }
            }

            // LIKE takes wildcard and bracket characters literally only inside brackets, so the
            // LIKE match types bracket each of them; Equals compares the text as it is.
            string sFind = txtFind.Text.TrimEnd().Replace("'", "''");
            if (!sMatchType.Equals("Equals"))
            {
                sFind = System.Text.RegularExpressions.Regex.Replace(sFind, @"[\[\]*%]", "[$0]");
            }

            dgvResults.Rows.Clear();

            // With no hierarchies the dimension's own member table is searched and the Hierarchy
            // cell is left empty.
            if (dtHierarchies.Rows.Count == 0)
            {

                // The quote doubling keeps typed text inside the DataTable.Select string literal;
                // trailing spaces are trimmed but leading ones are kept, and LIKE wildcards such
                // as % or * in the text are bracketed above.
                drResult = dFGlobals.GetApplicationData("DIMENSIONMEMBERS", dimension).Select(string.Format(sCondFormat, sProperty, sFind));

                // At most 50 matches are shown; for example, 120 matches fill 50 rows and 7
                // matches fill 7.
                if (drResult.Count() <= 50)
                {
                    maxRows = drResult.Count();
                }
                else
                {
                    maxRows = 50;
                }


                for (int x = 0; x < maxRows; x++)
                {
                    dgvRow = dgvResults.Rows.Add();
                    dgvResults.Rows[dgvRow].Cells[0].Value = drResult[x]["Label"].ToString();
                    dgvResults.Rows[dgvRow].Cells[1].Value = drResult[x][sProperty].ToString();
                    dgvResults.Rows[dgvRow].Cells[2].Value = "";
                }

            }
            else
            {
                // Each hierarchy is searched through the key "dimension.hierarchy" and capped at
                // 50 on its own, so three hierarchies can fill up to 150 rows.
                for (int h = 0; h < dtHierarchies.Rows.Count; h++)
                {
                    hierarchy = dtHierarchies.Rows[h]["Label"].ToString();
                    drResult = dFGlobals.GetApplicationData("DIMENSIONMEMBERS", dimension + "." + hierarchy).Select(string.Format(sCondFormat, sProperty, sFind));

                    if (drResult.Count() <= 50)
                    {
                        maxRows = drResult.Count();
                    }
                    else
                    {
                        maxRows = 50;
                    }

                    for (int x = 0; x < maxRows; x++)
                    {
                        dgvRow = dgvResults.Rows.Add();
                        dgvResults.Rows[dgvRow].Cells[0].Value = drResult[x]["Label"].ToString();
                        dgvResults.Rows[dgvRow].Cells[1].Value = drResult[x][sProperty].ToString();
                        dgvResults.Rows[dgvRow].Cells[2].Value = hierarchy;
                    }
                }
            }
            
        }

        private void dFAdvancedMemberSearch_Resize(object sender, EventArgs e)
        {
            resizeForm();

        }

        private void resizeForm()
        {

            // The scale factors are fetched once; later resizes reuse them.
            if (resizeNominalWidth == 0)
            {
                dFGlobals.ResizeApplication(this, iNominalHeight, iNominalWidth, out resizeNominalWidth, out resizeNominalHeight, out resizeNominalScale);
            }

            // Keeps fixed, scaled margins: with a Width of 620 and scale 1 the grid is 620 - 38 =
            // 582 wide.
            dgvResults.Size = new System.Drawing.Size(this.Width - (int)(38 * resizeNominalWidth), this.Height - dgvResults.Top - btnOK.Height - (int)(50 * resizeNominalHeight));

            btnOK.Top = this.Height - btnOK.Height - (int)(45 * resizeNominalHeight);
            btnCancel.Top = btnOK.Top;

            // Anchors the buttons to the bottom right: with Width 620 and scale 1, Cancel sits at
            // 620 - 75 - 26 = 519 and OK at 519 - 75 - 6 = 438.
            btnCancel.Left = this.Width - btnCancel.Width - (int)(26 * resizeNominalWidth);
            btnOK.Left = btnCancel.Left - btnOK.Width - (int)(6 * resizeNominalWidth);


        }

        private void dFAdvancedMemberSearch_Shown(object sender, EventArgs e)
        {

            // resizeForm runs first so that resizeNominalWidth is set before the column widths are
            // scaled; at scale 1.25 the Member column is 180 * 1.25 = 225 wide.
            resizeForm();
            dgvResults.Columns["Member"].Width = (int)(180 * resizeNominalWidth);
            dgvResults.Columns["Property"].Width = (int)(174 * resizeNominalWidth);
            dgvResults.Columns["Hierarchy"].Width = (int)(174 * resizeNominalWidth);

        }

        private void dgvResults_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // A RowIndex of -1 is the column header row, which carries no member.
            if (e.RowIndex >= 0)
            {
                Label = dgvResults.Rows[e.RowIndex].Cells[0].Value.ToString();
                Hierarchy = dgvResults.Rows[e.RowIndex].Cells[2].Value.ToString();
                this.DialogResult = DialogResult.OK;
                this.Hide();
            }
        }


    }
}
