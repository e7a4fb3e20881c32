/*
 * Lists a model's dimensions, leaving out those already in use, and hands back the chosen one
 * through the public Dimension and Type fields. dFLoad must run before the form is shown. OK or a
 * double-click copies the selection and hides the form with DialogResult OK, while Cancel closes
 * it with DialogResult Cancel.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace pelroNix
{
    /// <summary>
    /// Picks one dimension of a model that is not in use yet. Dimension and Type (the dimension
    /// type) hold the choice after OK.
    /// </summary>
    public class frmAddDimension : Form
    {
        public string Dimension = "";
        public string Type = "";

        private Label lblDimension;
        private ListBox lstDimensions;
        private Button btnOK;
        private Button btnCancel;

        public frmAddDimension()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Lists the dimensions of sModel ("&lt;Current Model&gt;" is the selected model) whose
        /// names are not keys of oUsedDimensions.
        /// </summary>
        public void dFLoad(string sModel, string sTitle, OrderedDictionary oUsedDimensions)
        {
            this.Text = sTitle;

            if (string.IsNullOrEmpty(sModel) || sModel == "<Current Model>")
            {
                // An empty model name or the placeholder falls back to the selected cube of the
                // current application.
                sModel = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].SelectedCube;
            }

            lstDimensions.Items.Clear();
            DataTable dtDimensions = dFWSActions.GetModelDimensionList(dFGlobals.dFCurrentApplication, sModel);
            if (dtDimensions.Columns.Contains("Dimension"))
            {
                foreach (DataRow oRow in dtDimensions.Rows)
                {
                    string sDimension = oRow["Dimension"].ToString();
                    // A null oUsedDimensions excludes nothing; otherwise any dimension whose name
                    // is a key in it is skipped.
                    if (oUsedDimensions == null || !oUsedDimensions.Contains(sDimension))
                    {
                        // The item holds the type as Value and the name as Text, and DisplayMember
                        // shows the Text.
                        lstDimensions.Items.Add(new ComboBoxItem(oRow["DimensionType"].ToString(), sDimension));
                    }
                }
            }
            lstDimensions.DisplayMember = "Text";

            if (lstDimensions.Items.Count > 0)
            {
                lstDimensions.SelectedIndex = 0;
            }
            // When nothing is listed, OK stays disabled and only Cancel can close the form.
            btnOK.Enabled = lstDimensions.Items.Count > 0;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            ComboBoxItem oItem = (ComboBoxItem)lstDimensions.SelectedItem;
            // With no selected item the fields stay empty and the form stays open.
            if (oItem == null)
            {
                return;
            }

            Dimension = oItem.Text;
            Type = oItem.Value;
            this.DialogResult = DialogResult.OK;
            this.Hide();
        }

        private void InitializeComponent()
        {
            this.lblDimension = new Label();
            this.lstDimensions = new ListBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // lblDimension
            // 
            this.lblDimension.AutoSize = true;
            this.lblDimension.Location = new Point(12, 9);
            this.lblDimension.Name = "lblDimension";
            this.lblDimension.TabIndex = 0;
            this.lblDimension.Text = "Dimension";
            // 
            // lstDimensions
            // 
            this.lstDimensions.FormattingEnabled = true;
            this.lstDimensions.Location = new Point(15, 27);
            this.lstDimensions.Name = "lstDimensions";
            this.lstDimensions.Size = new Size(257, 199);
            this.lstDimensions.TabIndex = 1;
            this.lstDimensions.DoubleClick += new EventHandler(this.btnOK_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new Point(116, 236);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(197, 236);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // frmAddDimension
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(284, 271);
            this.Controls.Add(this.lblDimension);
            this.Controls.Add(this.lstDimensions);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAddDimension";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
