/*
 * A dialog for picking a tuple in an embedded dFDimensionSelect control, with an optional operand
 * label and an optional property select. The caller constructs it and calls dFLoad to configure
 * the panels and load the control. It may then call SetPropertySelect, show the dialog modally
 * and, after an OK result, read GetTupleXML and GetOperandLabel. m_sOperandLabel holds the last
 * accepted label and is restored when a typed label is rejected.
 */
using System;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

namespace pelroNix
{
	public class frmTupleSelector : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Panel pnlOperand;
		private System.Windows.Forms.TextBox txtOperand;
		private System.Windows.Forms.Label lblOperand;
		private System.Windows.Forms.Panel pnlPropertySelect;
		private System.Windows.Forms.CheckBox chkPropertySelect;
		private System.Windows.Forms.TextBox txtPropertySelect;
		private System.ComponentModel.Container components = null;

		dFDimensionSelect dFDimensionSelectControl;

		bool m_bIsOperand;
		string m_sModel = "";
		string m_sOperandLabel = "";

		public frmTupleSelector()
		{
			InitializeComponent();
		}

		public void dFLoad(System.Data.DataTable dtDimensions,
			string sModel,
			string sTupleLabel,
			string sTupleXML,
			bool bIsOperand,
			bool bMultiLevel,
			int nParameterOptions)
		{
			m_sModel = sModel;

			m_bIsOperand = bIsOperand;

			//set the ui based on the type
			pnlOperand.Visible = bIsOperand;
			// Only bit 1 counts: 3 & 1 = 1 shows the property-select controls, while 2 & 1 = 0
			// hides them.
			bool
				bProperty = ((nParameterOptions & 1) == 1);
			pnlPropertySelect.Visible = bProperty;
			txtPropertySelect.Visible = bProperty;


			//load the tuple
			if (m_bIsOperand)
			{
				// Operand mode shows metadata, multi-level shows the hierarchy, and single-level
				// shows members with the sixth argument set to true.
				dFUtility.LoadDimensionSelect(dFDimensionSelectControl, m_sModel, dtDimensions, false, dFDimensionSelect.DisplayData.Metadata, false, true, false);
			}
			else
			{
				if (bMultiLevel)
				{
					dFUtility.LoadDimensionSelect(dFDimensionSelectControl, m_sModel, dtDimensions, false, dFDimensionSelect.DisplayData.Hierarchy, false, true, false);
				}
				else
				{
					dFUtility.LoadDimensionSelect(dFDimensionSelectControl, m_sModel, dtDimensions, false,
						dFDimensionSelect.DisplayData.Members, true, true, false);
				}
			}

			// Applies the saved tuple XML after the control has been loaded in the chosen display
			// mode.
			dFDimensionSelectControl.loadDimSelections(sTupleXML);

			m_sOperandLabel = sTupleLabel;
			txtOperand.Text = m_sOperandLabel;
		}

		public string GetOperandLabel()
		{
			return m_sOperandLabel;
		}

		/// <summary>
		/// Uses no form state. It parses sTupleXML, takes each member element under the tuple root
		/// and has BuildMemberList build the returned string, discarding the filter it outputs.
		/// Malformed XML makes LoadXml throw.
		/// </summary>
		public string GetTupleSelections(string sTupleXML)
		{
			XmlDocument
				myXmlDocument = new System.Xml.XmlDocument();

			myXmlDocument.LoadXml(sTupleXML);
			XmlNodeList 
				myNodeList = myXmlDocument.SelectNodes("tuple/member");

			string sFilter;

			return dFCommonFunctions.BuildMemberList(myNodeList, false, out sFilter);
		}

		public string GetTupleXML()
		{
			System.Text.StringBuilder sbTuple = new System.Text.StringBuilder();

			sbTuple.Append(dFUtility.GetTupleXML(dFDimensionSelectControl));

			return sbTuple.ToString();
		}

		/// <summary>
		/// The check-box handler is unhooked while Checked is set, so the change does not run
		/// chkPropertySelect_CheckStateChanged, which would clear the text and pass true to
		/// setHierarchyReadOnly. An empty value unchecks the box and locks the text box.
		/// </summary>
		public void SetPropertySelect(string sValue)
		{
			chkPropertySelect.CheckStateChanged -= new System.EventHandler(chkPropertySelect_CheckStateChanged);

			if (string.Equals(sValue, ""))
			{
				chkPropertySelect.Checked = false;
				txtPropertySelect.ReadOnly = true;
			}
			else
			{
				chkPropertySelect.Checked = true;
				txtPropertySelect.ReadOnly = false;
			}

			chkPropertySelect.CheckStateChanged += new System.EventHandler(chkPropertySelect_CheckStateChanged);

			txtPropertySelect.Validating -= new System.ComponentModel.CancelEventHandler(txtPropertySelect_Validating);

			txtPropertySelect.Text = sValue;

			txtPropertySelect.Validating += new System.ComponentModel.CancelEventHandler(txtPropertySelect_Validating);

			dFDimensionSelectControl.setHierarchyReadOnly(chkPropertySelect.Checked, false);
		}

		#region private methods

		/// <summary>
		/// In operand mode the label must pass IsAlphanumeric and be non-empty before it is stored
		/// and the dialog closes with OK. A failing label is replaced by the last accepted one and
		/// selected, and the dialog stays open.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			if (m_bIsOperand)
			{
				if (dFUtility.IsAlphanumeric(txtOperand.Text.ToString(), true, false))
				{
					if (string.Equals(txtOperand.Text.ToString(), ""))
					{
						DialogResult dlgresult;

						dlgresult = MessageBox.Show("Operand label field cannot be empty!");
						return;
					}

					m_sOperandLabel = txtOperand.Text;
					DialogResult = System.Windows.Forms.DialogResult.OK;
				}
				else
				{
					DialogResult dlgresult;

					dlgresult = MessageBox.Show("Operand label is not alphanumerical!");
					txtOperand.Text = m_sOperandLabel;
					txtOperand.SelectionStart = 0;
					txtOperand.SelectionLength = txtOperand.Text.Length;
				}
			}
			else
			{
				DialogResult = System.Windows.Forms.DialogResult.OK;
			}

		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = System.Windows.Forms.DialogResult.Cancel;	
		}
	
		/// <summary>
		/// Enter triggers the dimension control's search button rather than btnOK.
		/// </summary>
		private void frmTupleSelector_Load(object sender, System.EventArgs e)
		{
			//set the icon


			this.Icon = dFUtility.GetAppIcon();

			//set the default buttons
			this.AcceptButton = dFDimensionSelectControl.GetSearchButton();
		}

		/// <summary>
		/// Unchecking clears the property text, and the text box is editable only while the box is
		/// checked.
		/// </summary>
		private void chkPropertySelect_CheckStateChanged(object sender, System.EventArgs e)
		{
			txtPropertySelect.ReadOnly = !chkPropertySelect.Checked;
			if (!chkPropertySelect.Checked)
			{
				txtPropertySelect.Text = "";
			}

			dFDimensionSelectControl.setHierarchyReadOnly(chkPropertySelect.Checked, true);
		}

		/// <summary>
		/// Sends the typed text to the dimension control each time the text box validates, such as
		/// when it loses focus.
		/// </summary>
		private void txtPropertySelect_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			dFDimensionSelectControl.SetPropertySelect(txtPropertySelect.Text);
		}

		#endregion

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new Properties.Resources.BlankFormResources();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.pnlOperand = new System.Windows.Forms.Panel();
			this.txtOperand = new System.Windows.Forms.TextBox();
			this.lblOperand = new System.Windows.Forms.Label();
			this.pnlPropertySelect = new System.Windows.Forms.Panel();
			this.chkPropertySelect = new System.Windows.Forms.CheckBox();
			this.txtPropertySelect = new System.Windows.Forms.TextBox();
			this.dFDimensionSelectControl = new pelroNix.dFDimensionSelect();
			this.pnlOperand.SuspendLayout();
			this.pnlPropertySelect.SuspendLayout();
			this.SuspendLayout();
			//
			//btnOK
			//
			this.btnOK.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnOK.Location = new System.Drawing.Point(572, 482);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			//
			//btnCancel
			//
			this.btnCancel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnCancel.Location = new System.Drawing.Point(653, 482);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			//
			//pnlOperand
			//
			this.pnlOperand.Controls.Add(this.txtOperand);
			this.pnlOperand.Controls.Add(this.lblOperand);
			this.pnlOperand.Location = new System.Drawing.Point(1, 3);
			this.pnlOperand.Name = "pnlOperand";
			this.pnlOperand.Size = new System.Drawing.Size(264, 30);
			this.pnlOperand.TabIndex = 5;
			//
			//txtOperand
			//
			this.txtOperand.Location = new System.Drawing.Point(72, 5);
			this.txtOperand.Name = "txtOperand";
			this.txtOperand.Size = new System.Drawing.Size(188, 20);
			this.txtOperand.TabIndex = 6;
			//
			//lblOperand
			//
			this.lblOperand.AutoSize = true;
			this.lblOperand.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.lblOperand.Location = new System.Drawing.Point(5, 9);
			this.lblOperand.Name = "lblOperand";
			this.lblOperand.Size = new System.Drawing.Size(54, 13);
			this.lblOperand.TabIndex = 5;
			this.lblOperand.Text = "Operand: ";
			//
			//pnlPropertySelect
			//
			this.pnlPropertySelect.Controls.Add(this.chkPropertySelect);
			this.pnlPropertySelect.Location = new System.Drawing.Point(1, 3);
			this.pnlPropertySelect.Name = "pnlPropertySelect";
			this.pnlPropertySelect.Size = new System.Drawing.Size(264, 30);
			this.pnlPropertySelect.TabIndex = 6;
			//
			//chkPropertySelect
			//
			this.chkPropertySelect.AutoSize = true;
			this.chkPropertySelect.Location = new System.Drawing.Point(9, 7);
			this.chkPropertySelect.Name = "chkPropertySelect";
			this.chkPropertySelect.Size = new System.Drawing.Size(134, 17);
			this.chkPropertySelect.TabIndex = 0;
			this.chkPropertySelect.Text = "Enable Property Select";
			this.chkPropertySelect.UseVisualStyleBackColor = true;
			this.chkPropertySelect.CheckStateChanged += new System.EventHandler(this.chkPropertySelect_CheckStateChanged);
			//
			//txtPropertySelect
			//
			this.txtPropertySelect.Location = new System.Drawing.Point(270, 8);
			this.txtPropertySelect.Name = "txtPropertySelect";
			this.txtPropertySelect.ReadOnly = true;
			this.txtPropertySelect.Size = new System.Drawing.Size(220, 20);
			this.txtPropertySelect.TabIndex = 7;
			this.txtPropertySelect.Validating += new System.ComponentModel.CancelEventHandler(this.txtPropertySelect_Validating);
			//
			//dFDimensionSelectControl
			//
			this.dFDimensionSelectControl.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
			this.dFDimensionSelectControl.Location = new System.Drawing.Point(1, 33);
			this.dFDimensionSelectControl.Name = "dFDimensionSelectControl";
			this.dFDimensionSelectControl.Size = new System.Drawing.Size(735, 445);
			this.dFDimensionSelectControl.TabIndex = 0;
			//
			//frmTupleSelector
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(739, 511);
			this.Controls.Add(this.txtPropertySelect);
			this.Controls.Add(this.pnlPropertySelect);
			this.Controls.Add(this.pnlOperand);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.dFDimensionSelectControl);
			this.Icon = ((System.Drawing.Icon) (resources.GetObject("$this.Icon")));
			this.Name = "frmTupleSelector";
			this.Text = "Tuple Selector";
			this.Load += new System.EventHandler(this.frmTupleSelector_Load);
			this.pnlOperand.ResumeLayout(false);
			this.pnlOperand.PerformLayout();
			this.pnlPropertySelect.ResumeLayout(false);
			this.pnlPropertySelect.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	
	}
}
