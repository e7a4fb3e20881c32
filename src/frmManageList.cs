/*
 * Lets the user edit an ordered list of dimension member labels, one label per line of a multiline
 * text box, checked against the member table of the chosen hierarchy. A caller fills
 * MembersSelected, keyed "Hierarchy.Label", and then calls dFLoad, which fills the hierarchy
 * combo, preselects a hierarchy and has SetList write the entries into the box. SaveList parses
 * the box back into MembersSelected. Every button handler calls it first, so moves, the selection
 * dialog and OK all start from the text as typed. Blank lines survive the round trip as
 * "{Blank_n}" placeholder labels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Collections.Specialized;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace pelroNix
{
	public partial class frmManageList : Form
	{
		#region Constructor

		public frmManageList()
		{
			InitializeComponent();

			Icon = Properties.Resources.ZallaNorML2010_Form_Icon;
		}

		#endregion

        #region Members

        #region Public

        /// <summary>
        /// Entries keep list order; each value is a dFMember and each key is its Hierarchy and
        /// Label joined by a dot. It must be filled before dFLoad, which reads its first entry.
        /// </summary>
        public OrderedDictionary MembersSelected = new OrderedDictionary();

		#endregion
		
		#region Private

		private string _sCellType = "";
		private string _sDimensionType = "";

		#endregion

        #endregion

        #region Methods

        #region Public

        public void dFLoad(string sModel, string sDimension, string sCellType)
		{
			txtDimension.Text = sDimension;
			_sCellType = sCellType;
			// The dimension type is looked up once here; a value of "Time" limits the combo to the
			// model's time hierarchies.
			_sDimensionType = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo[sDimension].Type;

			Dictionary<string, string> TimeHierarchies = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModelInfo[sModel].TimeHierarchies;

			// Get all hierarchies
			
			string sHierarchySelected = "";
			
			// The first member's hierarchy is taken as the hierarchy of the whole list.
			if(MembersSelected.Count > 0)
			{
				sHierarchySelected = ((dFMember) MembersSelected[0]).Hierarchy;
			}

            // Load hierarchy combo
            int iSelect = -1;
            // Ends as the combo index of the last row flagged DefaultHierarchy = 1, or 0 if no row
            // is flagged.
            int iDefaultHierarchy = 0;
            DataTable dtLinkTables = dFGlobals.GetApplicationData("DIMHIERARCHYLIST", sDimension);
            cboHierarchy.Items.Clear();
            foreach (DataRow rowLinkTable in dtLinkTables.Rows)
            {
                string sLinkType = rowLinkTable["Label"].ToString();

                // Only include date / time hierarchies if time
                if (!sLinkType.Equals("<Add Hierarchy>"))
                {
                    if (!_sDimensionType.Equals("Time")
                        || (_sDimensionType.Equals("Time")
                            && TimeHierarchies.ContainsKey(sLinkType)))
                    {
                        // Is it a default hierarchy
                        if (Convert.ToInt32(rowLinkTable["DefaultHierarchy"]) == 1)
                        {
                            // Items.Count here is the index the item gets from the Add below.
                            iDefaultHierarchy = cboHierarchy.Items.Count;
                        }

                        // Is it a default selection
                        if (sLinkType.Equals(sHierarchySelected))
                        {
                            iSelect = cboHierarchy.Items.Count;
                        }

                        cboHierarchy.Items.Add(new dFComboItem(sLinkType, sLinkType));
                    }
                }
            }

            // The combo items are dFComboItems, so these names pick their Value and Text members.
            cboHierarchy.ValueMember = "Value";
			cboHierarchy.DisplayMember = "Text";

			if(cboHierarchy.Items.Count > 0)
			{
				if(iSelect == -1)
				{
					iSelect = iDefaultHierarchy;
				}

				// The members' own hierarchy wins over the default. Example: rows A (default) and
				// B with members in B give index 1.
				cboHierarchy.SelectedIndex = iSelect;
			}
			else
			{
				cboHierarchy.Enabled = false;
			}

			// Must follow the combo selection, because SetList picks its member table by the
			// selected hierarchy.
			SetList();

			dFSetTextboxLine(txtList, 0);
		}

		#endregion

		#region Private

		private void btnShiftUp_Click(object sender, EventArgs e)
		{
			int iLine = txtList.GetLineFromCharIndex(txtList.SelectionStart);
			// SaveList can drop duplicate lines, so the caret's line is mapped to the entry it
			// will become.
			int iEntry = EntryOfLine(iLine);

			// SaveList runs first so that entry iEntry of MembersSelected is the member of line
			// iLine of the text box before the swap.
			if(!SaveList() || iEntry <= 0)
			{
				dFSetTextboxLine(txtList, iLine);
				return;
			}

			// Removing and reinserting at iEntry - 1 swaps the entry with its upper neighbour. The
			// key is rebuilt in the same form SaveList uses.
			dFMember dfM = (dFMember) MembersSelected[iEntry];

			MembersSelected.RemoveAt(iEntry);

			MembersSelected.Insert(iEntry - 1, string.Concat(dfM.Hierarchy, ".", dfM.Label), dfM);

			SetList();

			// After SetList each entry is one line, so the new entry index is also the line to
			// highlight.
			dFSetTextboxLine(txtList, iEntry - 1);
		}

		private void btnShiftDown_Click(object sender, EventArgs e)
		{
			int iLine = txtList.GetLineFromCharIndex(txtList.SelectionStart);
			// A result of -1 with an empty list also meets the check below, since Count - 1 is
			// then -1.
			int iEntry = EntryOfLine(iLine);

			// Moving the last entry down is refused.
			if(!SaveList() || iEntry == (MembersSelected.Count - 1))
			{
				dFSetTextboxLine(txtList, iLine);
				return;
			}

			dFMember dfM = (dFMember) MembersSelected[iEntry];

			MembersSelected.RemoveAt(iEntry);

			MembersSelected.Insert(iEntry + 1, string.Concat(dfM.Hierarchy, ".", dfM.Label), dfM);

			SetList();

			dFSetTextboxLine(txtList, iEntry + 1);
		}

		// SaveList keeps one entry per label, so the entry of a line is the place of its label
		// among the distinct lines (blank lines are all kept); -1 when the box has no such line.
		private int EntryOfLine(int iLine)
		{
			List<string> labels = txtList.Lines.Select((s, i) => s.TrimEnd().Equals("") ? string.Concat("{Blank_", i, "}") : s.ToLower()).ToList();
			return labels.Distinct().ToList().IndexOf(labels.ElementAtOrDefault(iLine));
		}

		private void dFSetTextboxLine(TextBox txt, int iLine)
		{
			txt.Focus();
			int iPosition = 0;

			for(int iL = 0; iL < txt.Lines.Length; iL++)
			{
				if(iL == iLine)
				{
					txt.SelectionStart = iPosition;
					txt.Select(iPosition, txt.Lines[iL].Length + 2);
					break;
				}

				iPosition += txt.Lines[iL].Length + 2;
			}
		}

		private void btnSelect_Click(object sender, EventArgs e)
		{
			if(!SaveList())
			{
				return;
			}

			frmMemberSelect dfSelect = new frmMemberSelect();
			
			dfSelect.StartPosition = FormStartPosition.CenterParent;

			// The dialog works on a copy, so Cancel leaves MembersSelected as SaveList left it.
			dfSelect.MembersSelected = CopyMembers(MembersSelected);
			
			if(dfSelect.MembersSelected.Count == 0)
			{
				// An empty list is seeded with a member of empty label in the current hierarchy,
				// which passes the dimension and hierarchy on to the dialog.
				dFMember dfM = new dFMember();
				dfM.Dimension = txtDimension.Text;
				dfM.Hierarchy = cboHierarchy.SelectedItem != null ? ((dFComboItem) cboHierarchy.SelectedItem).Value() : "";
				dfM.Label = "";

				dfSelect.MembersSelected.Add(string.Concat(dfM.Hierarchy, ".", dfM.Label), dfM);
			}

			dfSelect.dFLoad(txtDimension.Text, dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModelInfo[dFGlobals.PropertyGridModel].TimeHierarchies, "ClearValue", false, true, false, 
							true, false);

			if(dfSelect.ShowDialog() == DialogResult.OK)
			{
				// The returned hierarchy drives the combo, so SetList below looks the labels up in
				// that hierarchy.
				MembersSelected = CopyMembers(dfSelect.MembersSelected);

				string sHierarchySelected = "";
			
				if(MembersSelected.Count > 0)
				{
					sHierarchySelected = ((dFMember) MembersSelected[0]).Hierarchy;
				}

				// The combo holds dFComboItems; -1, when no item's value is the returned hierarchy,
				// clears the selection.
				cboHierarchy.SelectedIndex = cboHierarchy.Items.Cast<dFComboItem>().ToList().FindIndex(oItem => oItem.Value() == sHierarchySelected);

				SetList();
				
				dFSetTextboxLine(txtList, 0);
			}
		}

		/// <summary>
		/// Copies keys and values in order into a new dictionary. The dFMember values themselves
		/// are not cloned.
		/// </summary>
		internal static OrderedDictionary CopyMembers(OrderedDictionary source)
		{
			OrderedDictionary copy = new OrderedDictionary();

			foreach(DictionaryEntry entry in source)
			{
				copy.Add(entry.Key, entry.Value);
			}

			return copy;
		}

		private bool SaveList()
		{
			// With no hierarchy selected, the members of the whole dimension are used.
			string sHierarchySelected = cboHierarchy.SelectedItem != null ? ((dFComboItem) cboHierarchy.SelectedItem).Value() : "";

			DataTable dtMembers;

			if(!sHierarchySelected.Equals(""))
			{
				dtMembers = dFGlobals.GetApplicationData("DIMENSIONMEMBERS", string.Concat(txtDimension.Text, ".", sHierarchySelected));
			}
			else
			{
				dtMembers = dFGlobals.GetApplicationData("DIMENSIONMEMBERS", txtDimension.Text);
			}

			// MembersSelected is rebuilt from the box. A failed lookup below returns false and
			// leaves it holding only the lines before the failing one.
			MembersSelected.Clear();
			for(int iL = 0; iL < txtList.Lines.Length; iL++)
			{
                if(txtList.Lines[iL].TrimEnd().Equals(""))
                {
					dFMember dfM = new dFMember();
					dfM.Dimension = txtDimension.Text;
					dfM.Hierarchy = sHierarchySelected;
					// The line index makes each blank's key unique, so several blank lines can
					// coexist.
					dfM.Label = string.Concat("{Blank_", iL,"}");
					MembersSelected.Add(string.Concat(dfM.Hierarchy, ".", dfM.Label), dfM);
				}
				else
				{
					// DataRowCollection.Find matches on the table's primary key and throws if the
					// table has none.
					DataRow rowMember = dtMembers.Rows.Find(txtList.Lines[iL]);
					if(rowMember == null)
					{
						DialogResult dlgR = MessageBox.Show(string.Concat("Label not found '", txtList.Lines[iL], "'!"), "zallaNor", MessageBoxButtons.OK, MessageBoxIcon.Error);
						return false;
					}

					dFMember dfM = new dFMember();
					dfM.Dimension = txtDimension.Text;
					dfM.Hierarchy = sHierarchySelected;
					// The label is stored as the table spells it, not as it was typed.
					dfM.Label = rowMember["Label"].ToString();
					
					// A duplicate is reported and skipped; parsing goes on and still returns true.
					if(MembersSelected.Contains(string.Concat(dfM.Hierarchy, ".", dfM.Label)))
                    {
						DialogResult dlgR = MessageBox.Show(string.Concat("Duplicate Label '", dfM.Label, "' was found in list. Duplicate entry removed."), "zallaNor", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					else
                    {
						MembersSelected.Add(string.Concat(dfM.Hierarchy, ".", dfM.Label), dfM);
					}
				}
			}

			return true;
		}

		private void SetList()
		{
			string sHierarchySelected = cboHierarchy.SelectedItem != null ? ((dFComboItem) cboHierarchy.SelectedItem).Value() : "";

			DataTable dtMembers;

			if(!sHierarchySelected.Equals(""))
			{
				dtMembers = dFGlobals.GetApplicationData("DIMENSIONMEMBERS", string.Concat(txtDimension.Text, ".", sHierarchySelected));
			}
			else
			{
				dtMembers = dFGlobals.GetApplicationData("DIMENSIONMEMBERS", txtDimension.Text);
			}

			int iL = 0;
			txtList.Clear();
			
            IDictionaryEnumerator memberEnumerator = MembersSelected.GetEnumerator();
			while (memberEnumerator.MoveNext())
			{
				dFMember dfM = (dFMember) ((DictionaryEntry) memberEnumerator.Current).Value;
				// The separator goes before every entry but the first, so n entries give exactly n
				// lines and no trailing line break.
				if(iL++ != 0) txtList.AppendText("\r\n");

                if (dfM.Label.StartsWith("{Blank_") && dfM.Label.EndsWith("}"))
                {
					txtList.AppendText("");
				}
				else
				{
					DataRow rowMember = dtMembers.Rows.Find(dfM.Label);
					if(rowMember == null)
					{
						// An unknown label is reported but still written, so the user can correct
						// it in place.
						DialogResult dlgR = MessageBox.Show(string.Concat("Label not found '", dfM.Label, "'!"), "zallaNor", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}

					txtList.AppendText(dfM.Label);
				}
			}
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			if(!SaveList())
			{
				return;
			}

			// Setting DialogResult closes the modal form; a failed SaveList keeps it open for
			// corrections.
			DialogResult = DialogResult.OK;
		}

		#endregion

		#endregion
	}
}
