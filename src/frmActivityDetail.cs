/*
 * Shows one recorded activity: a status icon, the action or business rule name, its message, and a
 * tree of dimension, member and category parsed from the request XML, with an optional re-submit.
 * The caller builds the form and then calls dFLoad, which stores the request XML, model, action,
 * user and rule name in fields that the Re-submit handler later passes on. Resize and Shown both
 * run setTooSmall, which computes scale factors once and then lays the controls out from the
 * current form size.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;

namespace pelroNix
{
    public class frmActivityDetail : System.Windows.Forms.Form 
    {
        /// <summary>
        /// Zero means the scale factors have not been computed yet; setTooSmall calls ComputeScale
        /// only while it is still zero.
        /// </summary>
        private float tooSmall = 0.0F;
        /// <summary>
        /// Baseline form size handed to ComputeScale to derive tooSmall, relativefontSize and
        /// relativeWidth.
        /// </summary>
        private int originalFormWidth = 400;
        private int originalFormHeight = 500;
        private float relativefontSize = 1.0F;
        private float relativeWidth = 1.0F;
        private string sOriginalRequestXML = "";
        private string sModelId = "";
        private string sOriginalAction = "";
        private string sUserId = "";
        private string sBusinessRuleName = "";

        #region "Windows Form Designer generated code"
        public frmActivityDetail()
            : base()
        {
            InitializeComponent();
            System.Drawing.Icon dicon;
            dicon = Helpers.FormIcon.GetImage();
            this.Icon = dicon;
        }

        /// <summary>
        /// The label must be set before RepopulateTreeView runs, because for POWERONRULE that
        /// method appends the job label to the text already in lblActionBR.
        /// </summary>
        public void dFLoad(string sRequestXML, string sStatus, string sMessage, string sModel, string sAction, string sUserId, string sBusinessRule)
        {
            this.Text = "Activity Details";
            sOriginalRequestXML = sRequestXML;
            sModelId = sModel;
            sOriginalAction = sAction;
            this.sUserId = sUserId.ToLower();
            sBusinessRuleName = sBusinessRule;

            // An empty business rule name falls back to the action name.
            lblActionBR.Text = (sBusinessRuleName == "" ? sOriginalAction : sBusinessRuleName);
            txtMessage.Text = sMessage;

            // For LOADDATA the request XML is not parsed and the tree stays empty.
            if (!String.Equals(sOriginalAction, "LOADDATA"))
                RepopulateTreeView(sOriginalRequestXML);

            ImageList images = new ImageList();
            images.Images.Add(Helpers.RequestStatus0Image.GetImage());  //case 0
            images.Images.Add(Helpers.StateHolder060.GetImage());  //case 1
            images.Images.Add(Helpers.StateHolder038.GetImage());  //case 2
            images.Images.Add(Helpers.RequestStatus3Image.GetImage());  //case 3
            images.Images.Add(Helpers.CancelledStatusImage.GetImage());  //case 4
            images.Images.Add(Helpers.SecondImageProvider.GetImage());  //case 5

            // The status string is parsed as an index into the six images above, so "3" shows
            // RequestStatus3Image; text that is not a number makes int.Parse throw, and a number
            // outside 0 to 5 fails at the indexer.
            imgStatus.Image = images.Images[int.Parse(sStatus)];
            // Resubmit stays visible only under zallaNor branding, when the signed-in user matches
            // the recorded user (both lower-cased), and the action is not LOADDATA, SENDDATA or
            // POWERONRULE.
            if (dFGlobals.ProductBranding != ProductBranding.zallaNor || 
                !String.Equals(dFGlobals.dFConnection.FullyQualifiedUserId.ToLower(), this.sUserId) || 
                String.Equals(sOriginalAction, "LOADDATA") || 
                String.Equals(this.sOriginalAction, "SENDDATA") || 
                String.Equals(this.sOriginalAction, "POWERONRULE"))
                btnResubmit.Visible = false;
        }

        /// <summary>
        /// Builds the tree in three passes over the same member nodes: dimensions first, then
        /// members under them, then categories under members, so each Find in a later pass hits a
        /// node added earlier.
        /// </summary>
        private void RepopulateTreeView(string originalRequestXml)
        {
            string dimension;
            string dimensionMember;
            string dimensionMemberCategory;

            // The lazy pattern takes each bracketed part separately: for a label
            // "[Region][East][Actual]" the matches are "[Region]", "[East]" and "[Actual]", and
            // Substring strips the brackets to give Region, East and Actual.
            Regex mr = new Regex(@"\[(.*?)\]");
            XmlDocument xd = new XmlDocument();
            xd.LoadXml(originalRequestXml);
            // SelectSingleNode returns the first job element anywhere in the document.
            XmlNode xnRequest = xd.SelectSingleNode("//job");

            if (String.Equals(sOriginalAction, "POWERONRULE"))
                lblActionBR.Text = lblActionBR.Text + " - " + xnRequest.Attributes["label"].Value;

            //restore the member selections based on the action
            XmlNodeList xnMembers;
            // EXTRACT requests keep their selections under members, every other action under
            // requestmemberfilters.
            if (String.Equals(sOriginalAction, "EXTRACT"))
            {
                xnMembers = xnRequest.SelectNodes("members/member");
            }
            else
            {
                xnMembers = xnRequest.SelectNodes("requestmemberfilters/member");
            }

            treeViewActivityDetail.Nodes.Clear();
            foreach (XmlNode xn in xnMembers)
            {
                string sLabel = Helpers.XmlNodeCaster.ToElement(xn).Attributes.GetNamedItem("label").Value.ToString();
                // A label needs at least one bracketed part here, two in the second pass and three
                // in the third, or the match index throws.
                dimension = mr.Matches(sLabel)[0].ToString();
                dimension = dimension.Substring(1, dimension.Length - 2);
                // ContainsKey keeps a dimension that appears in several labels to a single root
                // node.
                if (!treeViewActivityDetail.Nodes.ContainsKey(dimension))
                    treeViewActivityDetail.Nodes.Add(dimension, dimension);
            }

            foreach (XmlNode xn in xnMembers)
            {
                string sLabel = Helpers.XmlNodeCaster.ToElement(xn).Attributes.GetNamedItem("label").Value.ToString();
                MatchCollection mc = mr.Matches(sLabel);
                dimension = mc[0].ToString();
                dimension = dimension.Substring(1, dimension.Length - 2);
                dimensionMember = mc[1].ToString();
                dimensionMember = dimensionMember.Substring(1, dimensionMember.Length - 2);
                TreeNode tn = treeViewActivityDetail.Nodes.Find(dimension, false)[0];
                if (!tn.Nodes.ContainsKey(dimensionMember))
                    tn.Nodes.Add(dimensionMember, dimensionMember);
            }

            //member filters
            foreach (XmlNode xn in xnMembers)
            {
                string sLabel = Helpers.XmlNodeCaster.ToElement(xn).Attributes.GetNamedItem("label").Value.ToString();
                MatchCollection mc = mr.Matches(sLabel);
                dimension = mc[0].ToString();
                dimension = dimension.Substring(1, dimension.Length - 2);
                dimensionMember = mc[1].ToString();
                dimensionMember = dimensionMember.Substring(1, dimensionMember.Length - 2);
                dimensionMemberCategory = mc[2].ToString();
                dimensionMemberCategory = dimensionMemberCategory.Substring(1, dimensionMemberCategory.Length - 2);
                // Categories are added without a ContainsKey check, so two labels with the same
                // three parts give two identical leaves.
                treeViewActivityDetail.Nodes.Find(dimension, false)[0].Nodes.Find(dimensionMember, false)[0].Nodes.Add(dimensionMemberCategory, dimensionMemberCategory);
            }
            treeViewActivityDetail.ExpandAll();
        }

        /// <summary>
        /// Wired to the Re-submit button; the form closes with OK only when ReSubmitBusinessRule
        /// returns OK, otherwise it stays open.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (dFGlobals.ReSubmitBusinessRule (sOriginalAction, sModelId, sBusinessRuleName, sOriginalRequestXML) == DialogResult.OK) {
                DialogResult = DialogResult.OK;
                Close();
            }
        }
        
        
        /// <summary>
        /// Wired to the Close button.
        /// </summary>
        private void btnCancel_Click (object sender, System.EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Shows the activity message as a tooltip on the status icon.
        /// </summary>
        private void imgStatus_MouseHover(object sender, System.EventArgs e)
        {
            System.Windows.Forms.ToolTip toolTip1 = new System.Windows.Forms.ToolTip();
            toolTip1.SetToolTip(imgStatus, txtMessage.Text);
        }

        private void frmActivityDetail_Resize(object sender, System.EventArgs e)
        {
            setTooSmall();
        }

        /// <summary>
        /// Shown runs setTooSmall again and, when the scale exceeds 1, moves the status icon right
        /// of lblStatus, scales it and moves lblActionBR right of the icon.
        /// </summary>
        private void frmActivityDetail_Shown(object sender, System.EventArgs e)
        {
            setTooSmall();
            if (tooSmall > 1)
            {
                imgStatus.Left = lblStatus.Left + lblStatus.Width + (int)(5 * tooSmall);
                Helpers.PictureScaler.ScalePicture(imgStatus, relativeWidth);
                lblActionBR.Left = imgStatus.Left + imgStatus.Width + (int)(5 * tooSmall);
            }
        }

        /// <summary>
        /// With height 500, width 400 and both factors at 1, txtMessage.Top is 500 - 138 = 362,
        /// btnOK.Top is 430, btnOK.Left is 400 - 75 - 26 = 299 and btnResubmit.Left is 299 - 75 - 6
        /// = 218, matching the designer positions.
        /// </summary>
        private void setTooSmall()
        {
            if (tooSmall == 0)
            {
                Helpers.FormScale.ComputeScale(this, originalFormWidth, originalFormHeight, out tooSmall, out relativefontSize, out relativeWidth);
            }
            // The tree takes whatever height remains between its top and the message box, buttons
            // and a 60-unit margin.
            treeViewActivityDetail.Size = new Size(this.Width - (int)(38 * tooSmall), this.Height - treeViewActivityDetail.Top - txtMessage.Height - btnOK.Height - (int)(60 * relativefontSize));
            txtMessage.Width = this.Width - (int)(38 * tooSmall);
            txtMessage.Top = this.Height - (int)(138 * relativefontSize);
            btnOK.Top = this.Height - (int)(70 * relativefontSize);
            btnResubmit.Top = btnOK.Top;
            btnOK.Left = this.Width - btnOK.Width - (int)(26 * tooSmall);
            btnResubmit.Left = btnOK.Left - btnResubmit.Width - (int)(6 * tooSmall);
        }
        #endregion

        /// <summary>
        /// Disposes the designer component container along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        //Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;

        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.
        //Do not modify it using the code editor.
        private Button btnOK;
        /// <summary>
        /// Hidden by dFLoad unless the branding, user and action checks all allow it.
        /// </summary>
        private Button btnResubmit;
        private TreeView treeViewActivityDetail;
        private Label lblStatus;
        private PictureBox imgStatus;
        private TextBox txtMessage;
        private Label lblActionBR;

        /// <summary>
        /// btnOK is the CancelButton with DialogResult Cancel, so Escape or Close ends the dialog
        /// as Cancel, while only a successful re-submit sets OK.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOK = new Button();
            this.btnResubmit = new Button();
            this.treeViewActivityDetail = new TreeView();
            this.lblStatus = new Label();
            this.imgStatus = new PictureBox();
            this.txtMessage = new TextBox();
            this.lblActionBR = new Label();
            ((System.ComponentModel.ISupportInitialize)(this.imgStatus)).BeginInit();
            this.SuspendLayout();
            //
            //btnOK
            //
            this.btnOK.DialogResult = DialogResult.Cancel;
            this.btnOK.Location = new System.Drawing.Point(299, 430);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "Close";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnCancel_Click);
            //
            //btnResubmit
            //
            this.btnResubmit.Location = new System.Drawing.Point(218, 430);
            this.btnResubmit.Name = "btnResubmit";
            this.btnResubmit.Size = new System.Drawing.Size(75, 23);
            this.btnResubmit.TabIndex = 1;
            this.btnResubmit.Text = "Re-submit";
            this.btnResubmit.UseVisualStyleBackColor = true;
            this.btnResubmit.Click += new EventHandler(btnOK_Click);
            //
            //treeViewActivityDetail
            //
            this.treeViewActivityDetail.Location = new System.Drawing.Point(12, 25);
            this.treeViewActivityDetail.Name = "treeViewActivityDetail";
            this.treeViewActivityDetail.ShowPlusMinus = false;
            this.treeViewActivityDetail.Size = new System.Drawing.Size(362, 332);
            this.treeViewActivityDetail.TabIndex = 2;
            //
            //lblStatus
            //
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new System.Drawing.Point(10, 6);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(40, 13);
            this.lblStatus.TabIndex = 3;
            this.lblStatus.Text = "Status:";
            //
            //imgStatus
            //
            this.imgStatus.Location = new System.Drawing.Point(55, 4);
            this.imgStatus.Name = "imgStatus";
            this.imgStatus.Size = new System.Drawing.Size(16, 16);
            this.imgStatus.TabIndex = 4;
            this.imgStatus.TabStop = false;
            this.imgStatus.MouseHover += new EventHandler(this.imgStatus_MouseHover);
            //
            //txtMessage
            //
            this.txtMessage.Location = new System.Drawing.Point(12, 362);
            this.txtMessage.Multiline = true;
            this.txtMessage.Name = "txtMessage";
            this.txtMessage.ReadOnly = true;
            this.txtMessage.Size = new System.Drawing.Size(362, 60);
            this.txtMessage.TabIndex = 5;
            //
            //lblActionBR
            //
            this.lblActionBR.AutoSize = true;
            this.lblActionBR.Location = new System.Drawing.Point(76, 6);
            this.lblActionBR.Name = "lblActionBR";
            this.lblActionBR.Size = new System.Drawing.Size(0, 13);
            this.lblActionBR.TabIndex = 6;
            //
            //frmActivityDetail
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6.0F, 13.0F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnOK;
            this.ClientSize = new System.Drawing.Size(384, 461);
            this.Controls.Add(this.lblActionBR);
            this.Controls.Add(this.txtMessage);
            this.Controls.Add(this.imgStatus);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.treeViewActivityDetail);
            this.Controls.Add(this.btnResubmit);
            this.Controls.Add(this.btnOK);
            this.Name = "frmActivityDetail";
            this.Shown += new System.EventHandler(this.frmActivityDetail_Shown);
            this.Resize += new System.EventHandler(this.frmActivityDetail_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.imgStatus)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
