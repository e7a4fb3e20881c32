namespace pelroNix
{
    using System;
    using System.Data;
    using System.Diagnostics;
    using System.Drawing;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;

    public class frmRuleActivityMonitor : Form
    {
        private int rMDefaultWidth = 910;
        private int rMDefaultHeight = 490;

        private DataTable dtstatus;
        private float scaleX;
        private float scaleY = 1;
        private float baseFontSize = 1;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.DataGridView dgvSubmissions;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Panel pnlRules;
        private System.Windows.Forms.RadioButton rdoAllRules;
        private System.Windows.Forms.RadioButton rdoRules;
        private System.Windows.Forms.Panel pnlTop;
        private System.Windows.Forms.RadioButton rdo100;
        private System.Windows.Forms.RadioButton rdo50;
        private System.Windows.Forms.RadioButton rdo25;
        private System.Windows.Forms.RadioButton rdoFavorites;
        private System.Windows.Forms.Button btnRefresh;
        private System.Windows.Forms.Label lblTop;
        private System.Windows.Forms.RadioButton rdo500;

        public frmRuleActivityMonitor()
        {
            InitializeComponent();

            this.Icon = Helpers.FormIcon.GetImage();

            dgvSubmissions.DefaultCellStyle.SelectionBackColor = Color.AliceBlue;
            dgvSubmissions.DefaultCellStyle.SelectionForeColor = Color.Black;

            // Attach radio button events to RefreshGrid
            rdoRules.CheckedChanged += new EventHandler(this.RefreshGrid);
            rdoAllRules.CheckedChanged += new EventHandler(this.RefreshGrid);
            rdoFavorites.CheckedChanged += new EventHandler(this.RefreshGrid);
            rdo25.CheckedChanged += new EventHandler(this.RefreshGrid);
            rdo50.CheckedChanged += new EventHandler(this.RefreshGrid);
            rdo100.CheckedChanged += new EventHandler(this.RefreshGrid);
            rdo500.CheckedChanged += new EventHandler(this.RefreshGrid);
        }

        public bool dFLoad()
        {
            Cursor.Current = Cursors.WaitCursor;

            // Get most recent 25 rules
            this.dtstatus = dFWSActions.RuleActivityMonitor("All", "25");

            if (this.dtstatus.TableName == "ErrorTable")
            {
                Cursor.Current = Cursors.Default;
                return false;
            }

            // Create PrimaryKey so RequestId lookup works
            DataColumn[] keys = new DataColumn[1];
            keys[0] = this.dtstatus.Columns["RequestId"];
            this.dtstatus.PrimaryKey = keys;

            dgvSubmissions.DataSource = this.dtstatus;
            Helpers.GridColumns.Keep(dgvSubmissions);

            // Status icon column
            var processImage = new DataGridViewImageColumn(false);
            processImage.DefaultCellStyle.NullValue = Helpers.BlankImages.Image;
            processImage.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            processImage.Name = "ProcessImage";
            processImage.HeaderText = "Status";
            int i = dgvSubmissions.Columns.Add((DataGridViewColumn)processImage);

            // Duration column
            var Duration = new DataGridViewTextBoxColumn();
            Duration.Name = "Duration";
            Duration.HeaderText = "Duration";
            Duration.Width = 72;
            Duration.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            int j = dgvSubmissions.Columns.Add((DataGridViewColumn)Duration);

            // Favorite icon column
            var favoriteImage = new DataGridViewImageColumn(false);
            favoriteImage.DefaultCellStyle.NullValue = Helpers.BlankImages.Image;
            favoriteImage.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            favoriteImage.Name = "FavoriteImage";
            favoriteImage.HeaderText = "";
            int k = dgvSubmissions.Columns.Add((DataGridViewColumn)favoriteImage);

            dgvSubmissions.Columns["ProcessImage"].DisplayIndex = 0;
            dgvSubmissions.Columns["RequestId"].DisplayIndex = 1;
            dgvSubmissions.Columns["Action"].DisplayIndex = 2;
            dgvSubmissions.Columns["Model"].DisplayIndex = 3;
            dgvSubmissions.Columns["BusinessRule"].DisplayIndex = 4;
            dgvSubmissions.Columns["CreateDateTime"].DisplayIndex = 5;
            dgvSubmissions.Columns["RunDateTime"].DisplayIndex = 6;
            dgvSubmissions.Columns["EndDateTime"].DisplayIndex = 7;
            dgvSubmissions.Columns["Duration"].DisplayIndex = 8;
            dgvSubmissions.Columns["UserId"].DisplayIndex = 9;
            dgvSubmissions.Columns["Processed"].DisplayIndex = 10;
            dgvSubmissions.Columns["Favorite"].DisplayIndex = 11;
            dgvSubmissions.Columns["Message"].DisplayIndex = 12;
            dgvSubmissions.Columns["FavoriteImage"].DisplayIndex = 13;

            dgvSubmissions.Columns["RequestId"].Visible = false;
            dgvSubmissions.Columns["Action"].Visible = false;
            dgvSubmissions.Columns["Favorite"].Visible = false;

            if (dFGlobals.ProductBranding != ProductBranding.zallaNor) dgvSubmissions.Columns["FavoriteImage"].Visible = false;

            dgvSubmissions.Columns["Processed"].Visible = false;
            dgvSubmissions.Columns["Message"].Visible = false;
            dgvSubmissions.Columns["Request"].Visible = false;

            Cursor.Current = Cursors.Default;

            return true;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void RefreshGrid(object sender, EventArgs e)
        {
            RadioButton rb = sender as RadioButton;

            if (rb.Checked)
            {
                RefreshGridData();
            }
        }

        private void RefreshGridData()
        {
            Cursor.Current = Cursors.WaitCursor;

            string type = "All";

            if (rdoAllRules.Checked)
            {
                type = "All";
            }
            else if (rdoRules.Checked)
            {
                type = "User";
            }
            else
            {
                type = "Favorites";
            }

            string topN = "25";

            if (rdo50.Checked)
            {
                topN = "50";
            }
            else if (rdo100.Checked)
            {
                topN = "100";
            }
            else if (rdo500.Checked)
            {
                topN = "500";
            }

            DataTable dt = dFWSActions.RuleActivityMonitor(type, topN);

            if (!(dt.TableName == "ErrorTable"))
            {
                dtstatus.Clear();
                dtstatus.Merge(dt);

                DataColumn[] keys = new DataColumn[1];
                keys[0] = dtstatus.Columns["RequestId"];
                dtstatus.PrimaryKey = keys;
            }

            Cursor.Current = Cursors.Default;
        }

        private void dgvSubmissions_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            string field = dgvSubmissions.Columns[e.ColumnIndex].Name;
            Bitmap image = Helpers.DefaultImages.Image;
            string status;
            TimeSpan duration;
            string r;

            if (field == "ProcessImage")
            {
                status = this.dgvSubmissions.Rows[e.RowIndex].Cells["Processed"].Value.ToString();

                switch (status)
                {
                    case "0":
                        image = Helpers.RequestStatus0Image.GetImage();
                        break;
                    case "1":
                        image = Helpers.StateHolder060.GetImage();
                        break;
                    case "2":
                        image = Helpers.StateHolder038.GetImage();
                        break;
                    case "3":
                        image = Helpers.RequestStatus3Image.GetImage();
                        break;
                    case "4":
                        image = Helpers.CancelledStatusImage.GetImage();
                        break;
                    case "5":
                        image = Helpers.SecondImageProvider.GetImage();
                        break;
                    default:
                        break;
                }

                if (this.baseFontSize > 1 && image != null)
                {
                    e.Value = Helpers.DisplayScale.Resize(image, this.baseFontSize);
                }
                else
                {
                    e.Value = (object)image;
                }
            }
            else if (field == "Duration")
            {
                if (this.dgvSubmissions.Rows[e.RowIndex].Cells["EndDateTime"].Value.ToString() != "" && this.dgvSubmissions.Rows[e.RowIndex].Cells["RunDateTime"].Value.ToString() != "")
                {
                    duration = Convert.ToDateTime(this.dgvSubmissions.Rows[e.RowIndex].Cells["EndDateTime"].Value) - Convert.ToDateTime(this.dgvSubmissions.Rows[e.RowIndex].Cells["RunDateTime"].Value);

                    r = "";
                    if (duration.Hours > 0)
                    {
                        r += duration.Hours + " h ";
                    }
                    if (duration.Hours > 0 || duration.Minutes > 0)
                    {
                        r += duration.Minutes + " m ";
                    }
                    r += duration.Seconds == 0 ? duration.Seconds + 1 + " s" : duration.Seconds + " s";

                    e.Value = r;
                }
            }
            else if (field == "FavoriteImage")
            {
                string guiUserId;
                guiUserId = this.dgvSubmissions.Rows[e.RowIndex].Cells["UserId"].Value.ToString().ToLower();

                if (dFGlobals.dFConnection.FullyQualifiedUserId.ToLower() == guiUserId)
                {
                    if (this.dgvSubmissions.Rows[e.RowIndex].Cells["Favorite"].Value.ToString() == "1")
                    {
                        image = Helpers.FavoriteOnImage.GetImage();
                    }
                    else
                    {
                        image = Helpers.FavoriteOffImage.GetImage();
                    }
                }

                if (this.baseFontSize > 1 && image != null)
                {
                    e.Value = Helpers.DisplayScale.Resize(image, this.baseFontSize);
                }
                else
                {
                    e.Value = (object)image;
                }
            }
        }

        private void dgvSubmissions_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.ColumnIndex == -1 || e.RowIndex == -1)
            {
                return;
            }

            string field = dgvSubmissions.Columns[e.ColumnIndex].Name;
            DataRow dr = this.dtstatus.Rows.Find(Convert.ToInt64(this.dgvSubmissions.Rows[e.RowIndex].Cells["RequestId"].Value));
            if (dr == null) return;
            string requestId = dr["RequestId"].ToString();
            string favorite = dr["Favorite"].ToString();

            if (field == "FavoriteImage")
            {
                if (this.dgvSubmissions[e.ColumnIndex, e.RowIndex].FormattedValue == null) return;

                if (favorite == "1")
                {
                    dFWSActions.SetRuleFavorite(requestId, "0");

                    dr["Favorite"] = 0;
                }
                else
                {
                    dFWSActions.SetRuleFavorite(requestId, "1");

                    dr["Favorite"] = 1;
                }
            }
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            RefreshGridData();
        }

        private void dgvSubmissions_CellToolTipTextNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e)
        {
            if (e.RowIndex > -1)
            {
                if (e.ColumnIndex > -1)
                {
                    string field = dgvSubmissions.Columns[e.ColumnIndex].Name;

                    if (field == "ProcessImage")
                    {
                        e.ToolTipText = this.dgvSubmissions.Rows[e.RowIndex].Cells["RequestId"].Value.ToString() + ": " + this.dgvSubmissions.Rows[e.RowIndex].Cells["Message"].Value.ToString();
                    }
                }
            }
        }

        private void dgvSubmissions_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (dFGlobals.ProductBranding != ProductBranding.zallaNor) return;

            if (e.ColumnIndex == -1 || e.RowIndex == -1)
            {
                return;
            }

            string request = "";
            Int64 requestId = Convert.ToInt64(this.dgvSubmissions.Rows[e.RowIndex].Cells["RequestId"].Value);
            DataRow dr = this.dtstatus.Rows.Find(requestId);

            object objRequest = dr["Request"];
            string action = dr["Action"].ToString();

            if (this.dtstatus.Columns["Request"].DataType.ToString() == "System.String")
            {
                request = dr["Request"].ToString();
                if (action == "EXTRACT")
                {
                    request = request.Substring(0, request.IndexOf("</members>")) + "</members></job>";
                }
                else
                {
                    int requestMemberFiltersIndex = request.IndexOf("</requestmemberfilters>");
                    if (requestMemberFiltersIndex != -1)
                    {
                        request = request.Substring(0, requestMemberFiltersIndex) + "</requestmemberfilters></job>";
                    }
                }
            }
            else
            {
                request = new UTF8Encoding().GetString((byte[])objRequest);
            }

            string processed = dr["Processed"].ToString();
            string message = dr["Message"].ToString();
            string model = dr["Model"].ToString();
            string userId = dr["UserId"].ToString();
            string businessRuleId = dr["BusinessRule"].ToString();

            if (dFGlobals.ShowRuleActivityDetail(request, processed, message, model, action, userId, businessRuleId) == DialogResult.OK)
            {
                if (action == "EXTRACT")
                {
                    this.Close();
                    return;
                }
                this.RefreshGridData();
            }
        }

        private void frmSubmissions_Shown(object sender, EventArgs e)
        {
            this.ScaleImages();
            if (this.baseFontSize != 1)
            {
                Helpers.ControlScaler.ScaleControl(this.btnRefresh, this.baseFontSize);
            }
            if (this.dgvSubmissions.ColumnCount != 0)
            {
                this.dgvSubmissions.Columns["ProcessImage"].Width = (int)(45 * this.scaleX);
                this.dgvSubmissions.Columns["Model"].Width = (int)(90 * this.scaleX);
                this.dgvSubmissions.Columns["BusinessRule"].Width = (int)(115 * this.scaleX);
                this.dgvSubmissions.Columns["CreateDateTime"].Width = (int)(115 * this.scaleX);
                this.dgvSubmissions.Columns["RunDateTime"].Width = (int)(115 * this.scaleX);
                this.dgvSubmissions.Columns["EndDateTime"].Width = (int)(115 * this.scaleX);
                this.dgvSubmissions.Columns["Duration"].Width = (int)(75 * this.scaleX);
                this.dgvSubmissions.Columns["UserId"].Width = (int)(135 * this.scaleX);
                this.dgvSubmissions.Columns["Favorite"].Width = (int)(45 * this.scaleX);

                this.dgvSubmissions.RowHeadersWidth = (int)(24 * this.scaleX);
            }
        }

        private void ScaleImages()
        {
            if (this.scaleX==0)
            {
                Helpers.FormScale.ComputeScale(this, this.rMDefaultWidth, this.rMDefaultHeight, out this.scaleX, out this.scaleY, out this.baseFontSize);
            }
            this.dgvSubmissions.Size = new Size(this.Width - (int)(38 * this.scaleX), this.Height - this.dgvSubmissions.Top - this.btnOK.Height - (int)(50 * this.scaleY));
            this.btnOK.Left = this.Width - this.btnOK.Width - (int)(26 * this.scaleX);
            this.btnOK.Top = this.Height - this.btnOK.Height - (int)(45 * this.scaleY);
        }

        private void frmSubmissions_Resize(object sender, EventArgs e)
        {
            this.ScaleImages();
        }

        #region Windows Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.dgvSubmissions = new System.Windows.Forms.DataGridView();
            this.btnOK = new System.Windows.Forms.Button();
            this.pnlRules = new System.Windows.Forms.Panel();
            this.rdoFavorites = new System.Windows.Forms.RadioButton();
            this.rdoAllRules = new System.Windows.Forms.RadioButton();
            this.rdoRules = new System.Windows.Forms.RadioButton();
            this.pnlTop = new System.Windows.Forms.Panel();
            this.rdo500 = new System.Windows.Forms.RadioButton();
            this.lblTop = new System.Windows.Forms.Label();
            this.rdo100 = new System.Windows.Forms.RadioButton();
            this.rdo50 = new System.Windows.Forms.RadioButton();
            this.rdo25 = new System.Windows.Forms.RadioButton();
            this.btnRefresh = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgvSubmissions)).BeginInit();
            this.pnlRules.SuspendLayout();
            this.pnlTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgvSubmissions
            // 
            this.dgvSubmissions.AllowUserToAddRows = false;
            this.dgvSubmissions.AllowUserToDeleteRows = false;
            this.dgvSubmissions.AllowUserToResizeRows = false;
            this.dgvSubmissions.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgvSubmissions.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgvSubmissions.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleVertical;
            this.dgvSubmissions.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvSubmissions.Location = new System.Drawing.Point(10, 37);
            this.dgvSubmissions.MultiSelect = false;
            this.dgvSubmissions.Name = "dgvSubmissions";
            this.dgvSubmissions.ReadOnly = true;
            this.dgvSubmissions.RowHeadersWidth = 24;
            this.dgvSubmissions.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvSubmissions.Size = new System.Drawing.Size(875, 380);
            this.dgvSubmissions.TabIndex = 31;
            this.dgvSubmissions.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvSubmissions_CellDoubleClick);
            this.dgvSubmissions.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dgvSubmissions_CellFormatting);
            this.dgvSubmissions.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvSubmissions_CellMouseDown);
            this.dgvSubmissions.CellToolTipTextNeeded += new System.Windows.Forms.DataGridViewCellToolTipTextNeededEventHandler(this.dgvSubmissions_CellToolTipTextNeeded);
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(810, 423);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 32;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // pnlRules
            // 
            this.pnlRules.AutoSize = true;
            this.pnlRules.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlRules.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlRules.Controls.Add(this.rdoFavorites);
            this.pnlRules.Controls.Add(this.rdoAllRules);
            this.pnlRules.Controls.Add(this.rdoRules);
            this.pnlRules.Location = new System.Drawing.Point(10, 7);
            this.pnlRules.Name = "pnlRules";
            this.pnlRules.Size = new System.Drawing.Size(248, 26);
            this.pnlRules.TabIndex = 39;
            // 
            // rdoFavorites
            // 
            this.rdoFavorites.AutoSize = true;
            this.rdoFavorites.Location = new System.Drawing.Point(158, 4);
            this.rdoFavorites.Name = "rdoFavorites";
            this.rdoFavorites.Size = new System.Drawing.Size(85, 17);
            this.rdoFavorites.TabIndex = 41;
            this.rdoFavorites.Text = "My Favorites";
            this.rdoFavorites.UseVisualStyleBackColor = true;
            // 
            // rdoAllRules
            // 
            this.rdoAllRules.AutoSize = true;
            this.rdoAllRules.Checked = true;
            this.rdoAllRules.Location = new System.Drawing.Point(5, 4);
            this.rdoAllRules.Name = "rdoAllRules";
            this.rdoAllRules.Size = new System.Drawing.Size(66, 17);
            this.rdoAllRules.TabIndex = 38;
            this.rdoAllRules.TabStop = true;
            this.rdoAllRules.Text = "All Rules";
            this.rdoAllRules.UseVisualStyleBackColor = true;
            // 
            // rdoRules
            // 
            this.rdoRules.AutoSize = true;
            this.rdoRules.Location = new System.Drawing.Point(80, 4);
            this.rdoRules.Name = "rdoRules";
            this.rdoRules.Size = new System.Drawing.Size(69, 17);
            this.rdoRules.TabIndex = 37;
            this.rdoRules.Text = "My Rules";
            this.rdoRules.UseVisualStyleBackColor = true;
            // 
            // pnlTop
            // 
            this.pnlTop.AutoSize = true;
            this.pnlTop.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlTop.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlTop.Controls.Add(this.rdo500);
            this.pnlTop.Controls.Add(this.lblTop);
            this.pnlTop.Controls.Add(this.rdo100);
            this.pnlTop.Controls.Add(this.rdo50);
            this.pnlTop.Controls.Add(this.rdo25);
            this.pnlTop.Location = new System.Drawing.Point(264, 8);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(238, 25);
            this.pnlTop.TabIndex = 40;
            // 
            // rdo500
            // 
            this.rdo500.AutoSize = true;
            this.rdo500.Location = new System.Drawing.Point(190, 3);
            this.rdo500.Name = "rdo500";
            this.rdo500.Size = new System.Drawing.Size(43, 17);
            this.rdo500.TabIndex = 42;
            this.rdo500.TabStop = true;
            this.rdo500.Text = "500";
            this.rdo500.UseVisualStyleBackColor = true;
            // 
            // lblTop
            // 
            this.lblTop.AutoSize = true;
            this.lblTop.Location = new System.Drawing.Point(6, 5);
            this.lblTop.Name = "lblTop";
            this.lblTop.Size = new System.Drawing.Size(26, 13);
            this.lblTop.TabIndex = 41;
            this.lblTop.Text = "Top";
            // 
            // rdo100
            // 
            this.rdo100.AutoSize = true;
            this.rdo100.Location = new System.Drawing.Point(140, 3);
            this.rdo100.Name = "rdo100";
            this.rdo100.Size = new System.Drawing.Size(43, 17);
            this.rdo100.TabIndex = 40;
            this.rdo100.TabStop = true;
            this.rdo100.Text = "100";
            this.rdo100.UseVisualStyleBackColor = true;
            // 
            // rdo50
            // 
            this.rdo50.AutoSize = true;
            this.rdo50.Location = new System.Drawing.Point(91, 3);
            this.rdo50.Name = "rdo50";
            this.rdo50.Size = new System.Drawing.Size(37, 17);
            this.rdo50.TabIndex = 39;
            this.rdo50.TabStop = true;
            this.rdo50.Text = "50";
            this.rdo50.UseVisualStyleBackColor = true;
            // 
            // rdo25
            // 
            this.rdo25.AutoSize = true;
            this.rdo25.Checked = true;
            this.rdo25.Location = new System.Drawing.Point(42, 3);
            this.rdo25.Name = "rdo25";
            this.rdo25.Size = new System.Drawing.Size(37, 17);
            this.rdo25.TabIndex = 38;
            this.rdo25.TabStop = true;
            this.rdo25.Text = "25";
            this.rdo25.UseVisualStyleBackColor = true;
            // 
            // btnRefresh
            // 
            this.btnRefresh.AutoSize = true;
            this.btnRefresh.Image = Helpers.RefreshIcon.GetImage();
            this.btnRefresh.Location = new System.Drawing.Point(506, 5);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(33, 30);
            this.btnRefresh.TabIndex = 41;
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // frmRuleActivityMonitor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnOK;
            this.ClientSize = new System.Drawing.Size(894, 451);
            this.Controls.Add(this.btnRefresh);
            this.Controls.Add(this.pnlTop);
            this.Controls.Add(this.pnlRules);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.dgvSubmissions);
            this.Name = "frmRuleActivityMonitor";
            this.Text = "Rule Activity Monitor";
            this.Shown += new System.EventHandler(this.frmSubmissions_Shown);
            this.Resize += new System.EventHandler(this.frmSubmissions_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.dgvSubmissions)).EndInit();
            this.pnlRules.ResumeLayout(false);
            this.pnlRules.PerformLayout();
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
