/*
 * Edits a time offset string of the form Interval(Periods), such as Period(2). The constructor
 * fills the interval list from the time levels of the current model's first time hierarchy. Shown
 * splits any preset TimeOffset back into the two controls, and OK validates the period count and
 * writes the combined string back before hiding the form. Callers therefore set TimeOffset before
 * showing the dialog and read it after a DialogResult of OK.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Net.Mail;

namespace pelroNix
{
    public partial class frmTimeOffset : System.Windows.Forms.Form
    {
        public string TimeOffset = "";
        public frmTimeOffset()
        {
            InitializeComponent();
            this.Icon = pelroNix.Properties.Resources.zallaNor;
            dFCube thiscube = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModelInfo[dFGlobals.PropertyGridModel];
            // Only the first time hierarchy of the cube decides which calendar's levels are
            // listed.
            string lHierarchy = thiscube.TimeHierarchies[thiscube.TimeHierarchies.Keys.ElementAt(0)];
            dFTime timeinfo = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].CalendarInfo.TimeCalendars[lHierarchy];
            //Interval Combobox
            cboTimeInterval.DropDownStyle = ComboBoxStyle.DropDownList;
            cboTimeInterval.DrawMode = DrawMode.OwnerDrawFixed;
            cboTimeInterval.DrawItem += dFGlobals.Combobox_DrawItem;
            cboTimeInterval.ValueMember = "Value";
            cboTimeInterval.DisplayMember = "Text";
            int i = cboTimeInterval.Items.Add(new ComboBoxItem("None", ""));
            int j = cboTimeInterval.Items.Add(new ComboBoxItem("Period", "Period"));
            // Levels are read by keys 1 through Count, each added with its name as both text and
            // value.
            for (int lrow = 1; lrow <= timeinfo.TimeLevels.Count; lrow++)
            {
                int lfound = cboTimeInterval.Items.Add(new ComboBoxItem(timeinfo.TimeLevels[lrow].LevelName, timeinfo.TimeLevels[lrow].LevelName));
            }
        }
        private void btnOk_Click(System.Object sender, System.EventArgs e)
        {
            if (((ComboBoxItem)cboTimeInterval.SelectedItem).Value.ToString() == "None")
            {
                TimeOffset = "";
            }
            else
            {
                // The parsed number is discarded and only the text is kept, so e.g. -3 passes but
                // 2.5 is rejected.
                if (!int.TryParse(txtPeriods.Text, out _))
                {
                    MessageBox.Show("Invalid number entered for Periods!");
                    return;
                }
                TimeOffset = ((ComboBoxItem)cboTimeInterval.SelectedItem).Value + "(" + txtPeriods.Text + ")";
            }
            this.DialogResult = DialogResult.OK;
            // Hides rather than closes, so the caller can still read TimeOffset from the instance.
            this.Hide();
        }
        private void btnCancel_Click(System.Object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Hide();
        }
        private void frmTimeOffset_Shown(object sender, EventArgs e)
        {
            if (TimeOffset == "")
            {
                // With no preset offset the dialog defaults to one Period.
                cboTimeInterval.SelectedIndex = 1;
                txtPeriods.Text = "1";
            }
            else
            {
                // E.g. Period(2) splits into Period and 2), and the closing bracket is stripped
                // below.
                string[] lparts = TimeOffset.Split('(');
                cboTimeInterval.SelectedIndex = dFGlobals.FindItemIndexByValue(cboTimeInterval, lparts[0].ToString());
                txtPeriods.Text = lparts[1].Replace(")", "");
            }
        }

    }
}
