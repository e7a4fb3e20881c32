/*
 * Shows one workflow task taken from a grid row and lets the user complete, approve, reject, run a
 * business rule for, or open it. dFLoad must run before the form is shown. It copies the row's
 * cells into fields, parses the row's filter XML into member nodes, fetches the task definition
 * through the "Fetch" action, and chooses which buttons appear. Run and Open both work from the
 * stored task definition and member nodes. OK and Reject send the new comment plus the comment
 * history back through the same service.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Helpers;

namespace pelroNix
{
	public class frmWorkflowTaskAction : Form
	{
		/// <summary>
		/// The task element from the Fetch reply, read for instructions, model and
		/// businessrulefilters.
		/// </summary>
		private XmlNode oTaskDef;

		/// <summary>
		/// Member elements under requestmemberfilters from the row's Filters cell, used by both Run
		/// and Open.
		/// </summary>
		private XmlNodeList oXmlNodeList2;

		/// <summary>
		/// Stays zero until dFInit computes the scale, so later Shown or Resize events skip
		/// recomputing it.
		/// </summary>
		private float dRatio;

		/// <summary>
		/// A non-empty value makes the Open button and the workbook fields visible.
		/// </summary>
		public string Workbook = "";

		private string sWorkflow = "";

		private string sModel = "";

		private string sLastInstanceID = "";

		private string sTypeCode = "";

		public bool blnProcessed;

		private string sTaskGUID = "";

		private string sAssignmentType = "";

		private string sAssignment = "";

		private string sAssignmentID = "";

		private string sInstanceName = "";

		private string sTargetEndDate = "";

		/// <summary>
		/// Preferred size handed to FormScale.ComputeScale.
		/// </summary>
		private int iPreferredWidth = 1080;

		private int iPreferredHeight = 700;

		private float rwc = 1f;

		private float rhc = 1f;

		private IContainer components;

		private Button btnOK;

		private Button btnCancel;

		private Button btnReject;

		private Button btnRun;

		private Button btnOpen;

		private TextBox txtWorkbook;

		private Label lblWorkbook;

		private TextBox txtAssignment;

		private Label lblAssignment;

		private GroupBox grbInstructions;

		private TextBox txtInstructions;

		private TextBox txtAction;

		private Label lblAction;

		private TextBox txtWorkflow;

		private Label lblWorkflow;

		private Panel pnlInfo;

		private TextBox txtInstance;

		private Label lblInstance;

		private TextBox txtComment;

		private GroupBox grbComments;

		private TextBox txtComments;

		private TextBox txtTargetEndDate;

		private Label lblTargetEndDate;

		public frmWorkflowTaskAction()
		{
			InitializeComponent();
			base.Icon = FormIcon.GetImage();
		}

		/// <summary>
		/// Every named cell must exist with a non-null Value, since ToString is called directly on
		/// it. The Filters cell and the Fetch reply must be well-formed XML, and the reply needs a
		/// task element, or an exception is thrown. Reaching the end always returns true.
		/// </summary>
		public bool dFLoad(DataGridViewRow oTaskRow)
		{
			sWorkflow = oTaskRow.Cells["Workflow"].Value.ToString();
			sModel = oTaskRow.Cells["Model"].Value.ToString();
			sLastInstanceID = oTaskRow.Cells["LastInstanceId"].Value.ToString();
			sTypeCode = oTaskRow.Cells["Type"].Value.ToString();
			sTaskGUID = oTaskRow.Cells["TaskGUID"].Value.ToString();
			sAssignmentType = oTaskRow.Cells["AssignmentType"].Value.ToString();
			sAssignment = oTaskRow.Cells["Assignment"].Value.ToString();
			sAssignmentID = oTaskRow.Cells["AssignmentId"].Value.ToString();
			Workbook = oTaskRow.Cells["Workbook"].Value.ToString();
			sInstanceName = oTaskRow.Cells["InstanceName"].Value.ToString();
			sTargetEndDate = oTaskRow.Cells["TargetEndDate"].Value.ToString();
			Text = "Workflow Action: " + sTypeCode;
			// History is stored with bare \n, so it is widened to \r\n for the multiline box to
			// break lines; dFWorkflowAction reverses this.
			txtComments.Text = oTaskRow.Cells["Comments"].Value.ToString().Replace("\n", "\r\n");
			txtComment.Text = "";
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.LoadXml(oTaskRow.Cells["Filters"].Value.ToString());
			oXmlNodeList2 = xmlDocument.SelectNodes("//requestmemberfilters/member");
			// SecurityElement.Escape keeps quotes, ampersands and angle brackets in the values
			// from breaking the attributes.
			string xmlMessage = $"<workflow label=\"{System.Security.SecurityElement.Escape(sWorkflow)}\" instanceid=\"{System.Security.SecurityElement.Escape(sLastInstanceID)}\" task=\"{System.Security.SecurityElement.Escape(sTaskGUID)}\" id=\"{System.Security.SecurityElement.Escape(sAssignmentID)}\"/>";
			string xmlString = dFWSActions.WorkflowAction("Fetch", xmlMessage);
			xmlDocument = new XmlDocument();
			xmlDocument.LoadXml(xmlString);
			oTaskDef = xmlDocument.SelectSingleNode("//task");
			string text = ((oTaskDef.Attributes["instructions"] != null) ? oTaskDef.Attributes.GetNamedItem("instructions").Value : "");
			txtWorkflow.Text = sWorkflow;
			txtInstance.Text = sInstanceName;
			txtTargetEndDate.Text = sTargetEndDate;
			txtAction.Text = sTypeCode;
			txtAssignment.Text = sAssignment;
			txtWorkbook.Text = Workbook;
			txtInstructions.Text = text;
			if (Workbook != "")
			{
				btnOpen.Visible = true;
				lblWorkbook.Visible = true;
				txtWorkbook.Visible = true;
			}
			// This check comes after the workbook check, so a BusinessRule hides Open even when a
			// workbook is set. It also replaces the row's model with the task's model attribute,
			// or with empty when that attribute is absent.
			if (sTypeCode == "BusinessRule")
			{
				btnRun.Visible = true;
				btnOpen.Visible = false;
				lblWorkbook.Visible = false;
				txtWorkbook.Visible = false;
				sModel = ((oTaskDef.Attributes["model"] != null) ? oTaskDef.Attributes.GetNamedItem("model").Value : "");
			}
			// Any type other than A0 shows Reject and relabels OK as Approve, but OK still sends
			// the "Completed" action.
			if (sAssignmentType != "A0")
			{
				btnReject.Visible = true;
				btnOK.Text = "Approve";
			}
			else
			{
				btnReject.Visible = false;
				btnOK.Text = "Completed";
			}
			return true;
		}

		/// <summary>
		/// Builds member filters from the task's businessrulefilters dimensions. "Selected" copies
		/// the dimension element's inner XML, "Workflow" copies each row member whose dimension
		/// equals the label, and other sources add nothing. For example, label X with source
		/// Workflow and row members from X and Y adds only the X member.
		/// </summary>
		private void btnRun_Click(object sender, EventArgs e)
		{
			// The default slice is applied only when the model is the current cube; the returned
			// flag is not used.
			if (dFU.dFEquals(sModel, dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].SelectedCube))
			{
				bool flag = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFApplyDefaultSlice("", sModel);
			}
			string text = "";
			XmlNodeList xmlNodeList = oTaskDef.SelectNodes("businessrulefilters/dimension");
			string text2 = null;
			foreach (XmlNode item in xmlNodeList)
			{
				string value = item.Attributes.GetNamedItem("label").Value;
				string value2 = item.Attributes.GetNamedItem("source").Value;
				switch (value2)
				{
				case "Selected":
					text += item.InnerXml;
					break;
				case "Workflow":
					{
						foreach (XmlNode item2 in oXmlNodeList2)
						{
							text2 = item2.Attributes.GetNamedItem("label").Value;
							dFMember dFMember = new dFMember();
							dFMember.SetLabelAndHierarchy(text2.Trim());
							if (dFU.dFEquals(dFMember.Dimension, value))
							{
								text += item2.OuterXml;
							}
						}
						break;
					}
				}
			}
			// Wrapping the fragments in one root lets them parse as a single document and be
			// selected by one path.
			string text3 = "<job>";
			text3 = text3 + "<requestmemberfilters>" + text;
			text3 = text3 + "</requestmemberfilters>" + "</job>";
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.LoadXml(text3);
			xmlNodeList = xmlDocument.SelectNodes("//job/requestmemberfilters/member");
			// Opens the data manager in "BRP" mode with the filters appended; only an OK result
			// closes this form, with Ignore.
			frmDataManager frmDataManager = new frmDataManager();
			dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFAppendFilters(frmDataManager, txtWorkflow.Text, xmlNodeList, dFApplication.MemberFilterTypeCodeLocator.BizRule);
			frmDataManager.dFLoad(sModel, "BRP", false);
			frmDataManager.StartPosition = FormStartPosition.CenterScreen;
			frmDataManager.ShowDialog();
			if (frmDataManager.DialogResult == DialogResult.OK)
			{
				base.DialogResult = DialogResult.Ignore;
				Close();
			}
		}

		/// <summary>
		/// Sends "Completed" before closing, so the comment is submitted even when the button reads
		/// Approve.
		/// </summary>
		private void btnOK_Click(object sender, EventArgs e)
		{
			dFWorkflowAction("Completed");
			base.DialogResult = DialogResult.OK;
			Close();
		}

		private void frmWorkflowTaskAction_Shown(object sender, EventArgs e)
		{
			dFInit();
		}

		private void frmWorkflowTaskAction_Resize(object sender, EventArgs e)
		{
			dFInit();
		}

		/// <summary>
		/// Scale is computed once, on the first Shown or Resize event.
		/// </summary>
		private void dFInit()
		{
			if (dRatio == 0f)
			{
				FormScale.ComputeScale(this, iPreferredWidth, iPreferredHeight, out dRatio, out rwc, out rhc);
			}
		}

		/// <summary>
		/// First applies each Time-dimension member from the row filters, then each ';'-separated
		/// entry of the assignment, for example two calls for "A;B". Each member goes alone into a
		/// dictionary keyed Hierarchy.Label and is passed to dFUserSelection as "Hidden" with
		/// messages suppressed. Members whose dimension is not in dFDimensionInfo are skipped. The
		/// form then always closes with Ignore.
		/// </summary>
		private void btnOpen_Click(object sender, EventArgs e)
		{
			if (dFU.dFEquals(sModel, dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].SelectedCube))
			{
				bool flag = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFApplyDefaultSlice("", sModel);
			}
			dFMember dFMember = new dFMember();
			System.Collections.Specialized.OrderedDictionary orderedDictionary = new System.Collections.Specialized.OrderedDictionary();
			char[] separator = new char[1] { ';' };
			string[] array = sAssignment.Split(separator);
			foreach (XmlNode item in oXmlNodeList2)
			{
				string text = item.Attributes.GetNamedItem("label").Value.ToString();
				if (dFU.dFEquals(item.Attributes.GetNamedItem("dimensiontype").Value.ToString(), "Time"))
				{
					// Clearing first ensures each dFUserSelection call sees only this one member.
					orderedDictionary.Clear();
					dFMember = new dFMember();
					dFMember.SetLabelAndHierarchy(text.Trim());
					orderedDictionary.Add(dFMember.Hierarchy + "." + dFMember.Label, dFMember);
					if (dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo.ContainsKey(dFMember.Dimension))
					{
						Microsoft.Office.Tools.Ribbon.RibbonButton dFDimensionButton = dFGlobals.dFRibbon.getCurrentViewButton(dFMember.Dimension);
						orderedDictionary = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFUserSelection(dFGlobals.dFCurrentApplication, dFMember.Dimension, dFDimensionButton, orderedDictionary, "Hidden", bValidateZeroSuppress: true, bRollUpData: false, bForceRedo: true, bCheckOnly: false, bSuppressMessages: true);
					}
				}
			}
			int num = 0;
			while (num < dFGlobals.dFUtil.dFNzInteger(array.Length))
			{
				orderedDictionary.Clear();
				dFMember = new dFMember();
				dFMember.SetLabelAndHierarchy(array[num].Trim());
				orderedDictionary.Add(dFMember.Hierarchy + "." + dFMember.Label, dFMember);
				if (dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo.ContainsKey(dFMember.Dimension))
				{
					Microsoft.Office.Tools.Ribbon.RibbonButton dFDimensionButton2 = dFGlobals.dFRibbon.getCurrentViewButton(dFMember.Dimension);
					orderedDictionary = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFUserSelection(dFGlobals.dFCurrentApplication, dFMember.Dimension, dFDimensionButton2, orderedDictionary, "Hidden", bValidateZeroSuppress: true, bRollUpData: false, bForceRedo: true, bCheckOnly: false, bSuppressMessages: true);
				}
				num++;
			}
			base.DialogResult = DialogResult.Ignore;
			Close();
		}

		private void btnReject_Click(object sender, EventArgs e)
		{
			dFWorkflowAction("Reject");
			base.DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// The comments element holds the new comment, a blank line, then the history, each with
		/// \r\n narrowed to \n and passed through XMLValue. For example, "ok" over history "x\r\ny"
		/// gives "ok\n\nx\ny" before encoding. The service reply is ignored.
		/// </summary>
		private void dFWorkflowAction(string sAction)
		{
			string text = $"<workflow label=\"{System.Security.SecurityElement.Escape(sWorkflow)}\" instanceid=\"{System.Security.SecurityElement.Escape(sLastInstanceID)}\" task=\"{System.Security.SecurityElement.Escape(sTaskGUID)}\" assignmenttype=\"{System.Security.SecurityElement.Escape(sAssignmentType)}\" id=\"{System.Security.SecurityElement.Escape(sAssignmentID)}\">";
			string text2 = (text + "<comments>" + dFGlobals.XMLValue(txtComment.Text.Replace("\r\n", "\n")) + "\n\n") + dFGlobals.XMLValue(txtComments.Text.Replace("\r\n", "\n"));
			text2 += "</comments>";
			text2 += "</workflow>";
			dFWSActions.WorkflowAction(sAction, text2);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Reject, Run, Open and the workbook fields start hidden until dFLoad reveals them, and
		/// both Shown and Resize are wired to dFInit.
		/// </summary>
		private void InitializeComponent()
		{
			btnOK = new System.Windows.Forms.Button();
			btnCancel = new System.Windows.Forms.Button();
			btnReject = new System.Windows.Forms.Button();
			btnRun = new System.Windows.Forms.Button();
			btnOpen = new System.Windows.Forms.Button();
			txtWorkbook = new System.Windows.Forms.TextBox();
			lblWorkbook = new System.Windows.Forms.Label();
			txtAssignment = new System.Windows.Forms.TextBox();
			lblAssignment = new System.Windows.Forms.Label();
			grbInstructions = new System.Windows.Forms.GroupBox();
			txtInstructions = new System.Windows.Forms.TextBox();
			txtAction = new System.Windows.Forms.TextBox();
			lblAction = new System.Windows.Forms.Label();
			txtWorkflow = new System.Windows.Forms.TextBox();
			lblWorkflow = new System.Windows.Forms.Label();
			pnlInfo = new System.Windows.Forms.Panel();
			lblTargetEndDate = new System.Windows.Forms.Label();
			txtTargetEndDate = new System.Windows.Forms.TextBox();
			lblInstance = new System.Windows.Forms.Label();
			txtInstance = new System.Windows.Forms.TextBox();
			grbComments = new System.Windows.Forms.GroupBox();
			txtComment = new System.Windows.Forms.TextBox();
			txtComments = new System.Windows.Forms.TextBox();
			grbInstructions.SuspendLayout();
			pnlInfo.SuspendLayout();
			grbComments.SuspendLayout();
			SuspendLayout();
			btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			btnOK.Location = new System.Drawing.Point(849, 628);
			btnOK.Margin = new System.Windows.Forms.Padding(4);
			btnOK.Name = "btnOK";
			btnOK.Size = new System.Drawing.Size(100, 28);
			btnOK.TabIndex = 12;
			btnOK.Text = "Completed";
			btnOK.UseVisualStyleBackColor = true;
			btnOK.Click += new System.EventHandler(btnOK_Click);
			btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			btnCancel.Location = new System.Drawing.Point(956, 628);
			btnCancel.Margin = new System.Windows.Forms.Padding(4);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new System.Drawing.Size(100, 28);
			btnCancel.TabIndex = 13;
			btnCancel.Text = "Cancel";
			btnCancel.UseVisualStyleBackColor = true;
			btnReject.Location = new System.Drawing.Point(741, 628);
			btnReject.Margin = new System.Windows.Forms.Padding(4);
			btnReject.Name = "btnReject";
			btnReject.Size = new System.Drawing.Size(100, 28);
			btnReject.TabIndex = 11;
			btnReject.Text = "Reject";
			btnReject.UseVisualStyleBackColor = true;
			btnReject.Visible = false;
			btnReject.Click += new System.EventHandler(btnReject_Click);
			btnRun.Location = new System.Drawing.Point(712, 97);
			btnRun.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			btnRun.Name = "btnRun";
			btnRun.Size = new System.Drawing.Size(75, 26);
			btnRun.TabIndex = 5;
			btnRun.Text = "Run";
			btnRun.UseVisualStyleBackColor = true;
			btnRun.Visible = false;
			btnRun.Click += new System.EventHandler(btnRun_Click);
			btnOpen.Location = new System.Drawing.Point(712, 125);
			btnOpen.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			btnOpen.Name = "btnOpen";
			btnOpen.Size = new System.Drawing.Size(75, 26);
			btnOpen.TabIndex = 7;
			btnOpen.Text = "Open";
			btnOpen.UseVisualStyleBackColor = true;
			btnOpen.Visible = false;
			btnOpen.Click += new System.EventHandler(btnOpen_Click);
			txtWorkbook.Location = new System.Drawing.Point(107, 128);
			txtWorkbook.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			txtWorkbook.Name = "txtWorkbook";
			txtWorkbook.ReadOnly = true;
			txtWorkbook.Size = new System.Drawing.Size(601, 20);
			txtWorkbook.TabIndex = 6;
			txtWorkbook.Visible = false;
			lblWorkbook.AutoSize = true;
			lblWorkbook.Location = new System.Drawing.Point(19, 130);
			lblWorkbook.Name = "lblWorkbook";
			lblWorkbook.Size = new System.Drawing.Size(57, 13);
			lblWorkbook.TabIndex = 67;
			lblWorkbook.Text = "Workbook";
			lblWorkbook.Visible = false;
			txtAssignment.Location = new System.Drawing.Point(107, 100);
			txtAssignment.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			txtAssignment.Name = "txtAssignment";
			txtAssignment.ReadOnly = true;
			txtAssignment.Size = new System.Drawing.Size(601, 20);
			txtAssignment.TabIndex = 4;
			lblAssignment.AutoSize = true;
			lblAssignment.Location = new System.Drawing.Point(19, 102);
			lblAssignment.Name = "lblAssignment";
			lblAssignment.Size = new System.Drawing.Size(61, 13);
			lblAssignment.TabIndex = 65;
			lblAssignment.Text = "Assignment";
			grbInstructions.Controls.Add(txtInstructions);
			grbInstructions.Location = new System.Drawing.Point(13, 192);
			grbInstructions.Margin = new System.Windows.Forms.Padding(4);
			grbInstructions.Name = "grbInstructions";
			grbInstructions.Padding = new System.Windows.Forms.Padding(4);
			grbInstructions.Size = new System.Drawing.Size(1042, 184);
			grbInstructions.TabIndex = 64;
			grbInstructions.TabStop = false;
			grbInstructions.Text = "Instructions";
			txtInstructions.BorderStyle = System.Windows.Forms.BorderStyle.None;
			txtInstructions.Location = new System.Drawing.Point(8, 18);
			txtInstructions.Margin = new System.Windows.Forms.Padding(4);
			txtInstructions.Multiline = true;
			txtInstructions.Name = "txtInstructions";
			txtInstructions.ReadOnly = true;
			txtInstructions.Size = new System.Drawing.Size(1025, 156);
			txtInstructions.TabIndex = 9;
			txtAction.Location = new System.Drawing.Point(107, 71);
			txtAction.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			txtAction.Name = "txtAction";
			txtAction.ReadOnly = true;
			txtAction.Size = new System.Drawing.Size(377, 20);
			txtAction.TabIndex = 3;
			lblAction.AutoSize = true;
			lblAction.Location = new System.Drawing.Point(19, 75);
			lblAction.Name = "lblAction";
			lblAction.Size = new System.Drawing.Size(37, 13);
			lblAction.TabIndex = 62;
			lblAction.Text = "Action";
			txtWorkflow.Location = new System.Drawing.Point(107, 12);
			txtWorkflow.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			txtWorkflow.Name = "txtWorkflow";
			txtWorkflow.ReadOnly = true;
			txtWorkflow.Size = new System.Drawing.Size(377, 20);
			txtWorkflow.TabIndex = 1;
			lblWorkflow.AutoSize = true;
			lblWorkflow.Location = new System.Drawing.Point(19, 16);
			lblWorkflow.Name = "lblWorkflow";
			lblWorkflow.Size = new System.Drawing.Size(52, 13);
			lblWorkflow.TabIndex = 60;
			lblWorkflow.Text = "Workflow";
			pnlInfo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			pnlInfo.Controls.Add(lblTargetEndDate);
			pnlInfo.Controls.Add(txtTargetEndDate);
			pnlInfo.Controls.Add(lblInstance);
			pnlInfo.Controls.Add(txtInstance);
			pnlInfo.Controls.Add(btnOpen);
			pnlInfo.Controls.Add(btnRun);
			pnlInfo.Controls.Add(lblWorkflow);
			pnlInfo.Controls.Add(txtWorkflow);
			pnlInfo.Controls.Add(txtWorkbook);
			pnlInfo.Controls.Add(lblAction);
			pnlInfo.Controls.Add(lblWorkbook);
			pnlInfo.Controls.Add(txtAction);
			pnlInfo.Controls.Add(txtAssignment);
			pnlInfo.Controls.Add(lblAssignment);
			pnlInfo.Location = new System.Drawing.Point(13, 15);
			pnlInfo.Margin = new System.Windows.Forms.Padding(4);
			pnlInfo.Name = "pnlInfo";
			pnlInfo.Size = new System.Drawing.Size(1042, 169);
			pnlInfo.TabIndex = 70;
			lblTargetEndDate.AutoSize = true;
			lblTargetEndDate.Location = new System.Drawing.Point(767, 12);
			lblTargetEndDate.Name = "lblTargetEndDate";
			lblTargetEndDate.Size = new System.Drawing.Size(86, 13);
			lblTargetEndDate.TabIndex = 72;
			lblTargetEndDate.Text = "Target End Date";
			txtTargetEndDate.Location = new System.Drawing.Point(859, 9);
			txtTargetEndDate.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			txtTargetEndDate.Name = "txtTargetEndDate";
			txtTargetEndDate.ReadOnly = true;
			txtTargetEndDate.Size = new System.Drawing.Size(176, 20);
			txtTargetEndDate.TabIndex = 8;
			lblInstance.AutoSize = true;
			lblInstance.Location = new System.Drawing.Point(19, 46);
			lblInstance.Name = "lblInstance";
			lblInstance.Size = new System.Drawing.Size(48, 13);
			lblInstance.TabIndex = 70;
			lblInstance.Text = "Instance";
			txtInstance.Location = new System.Drawing.Point(107, 42);
			txtInstance.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			txtInstance.Name = "txtInstance";
			txtInstance.ReadOnly = true;
			txtInstance.Size = new System.Drawing.Size(601, 20);
			txtInstance.TabIndex = 2;
			grbComments.Controls.Add(txtComment);
			grbComments.Controls.Add(txtComments);
			grbComments.Location = new System.Drawing.Point(14, 383);
			grbComments.Margin = new System.Windows.Forms.Padding(4);
			grbComments.Name = "grbComments";
			grbComments.Padding = new System.Windows.Forms.Padding(4);
			grbComments.Size = new System.Drawing.Size(1042, 240);
			grbComments.TabIndex = 72;
			grbComments.TabStop = false;
			grbComments.Text = "Comments";
			txtComment.AcceptsReturn = true;
			txtComment.AcceptsTab = true;
			txtComment.Location = new System.Drawing.Point(9, 183);
			txtComment.Margin = new System.Windows.Forms.Padding(4);
			txtComment.Multiline = true;
			txtComment.Name = "txtComment";
			txtComment.Size = new System.Drawing.Size(1025, 47);
			txtComment.TabIndex = 3;
			txtComments.AcceptsReturn = true;
			txtComments.AcceptsTab = true;
			txtComments.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			txtComments.Location = new System.Drawing.Point(8, 18);
			txtComments.Margin = new System.Windows.Forms.Padding(4);
			txtComments.Multiline = true;
			txtComments.Name = "txtComments";
			txtComments.ReadOnly = true;
			txtComments.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			txtComments.Size = new System.Drawing.Size(1025, 157);
			txtComments.TabIndex = 10;
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.ClientSize = new System.Drawing.Size(1064, 661);
			base.Controls.Add(grbComments);
			base.Controls.Add(pnlInfo);
			base.Controls.Add(grbInstructions);
			base.Controls.Add(btnReject);
			base.Controls.Add(btnCancel);
			base.Controls.Add(btnOK);
			base.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			base.Name = "frmWorkflowTaskAction";
			Text = "Workflow Action";
			base.Shown += new System.EventHandler(frmWorkflowTaskAction_Shown);
			base.Resize += new System.EventHandler(frmWorkflowTaskAction_Resize);
			grbInstructions.ResumeLayout(false);
			grbInstructions.PerformLayout();
			pnlInfo.ResumeLayout(false);
			pnlInfo.PerformLayout();
			grbComments.ResumeLayout(false);
			grbComments.PerformLayout();
			ResumeLayout(false);
		}
	}
}
