/*
 * Edits a nested filter of property conditions for one dimension as a tree, and turns that tree
 * into criteria text and XML. dFLoad fills the property, operator and applies-to lists and parses
 * a saved or default XML filter. PopulateTreeView then builds tree nodes whose Tag holds a
 * dFFilterCondition. Context-menu and button handlers add, edit, toggle and remove nodes, and
 * after saves, deletes and toggles RefreshCriteria walks the tree again to rewrite txtCriteria. On
 * OK, BuildXML serialises the tree into XMLFilter and the form hides, leaving XMLFilter,
 * DisplayFilter and ApplyFilterTo for the caller to read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Helpers;

namespace pelroNix
{
	public class frmConditionBuilder : Form
	{
		/// <summary>
		/// Last number used in node names. AddCondition pre-increments it, so a counter of 6 names
		/// the next node C7. dFLoad sets it from the loaded XML.
		/// </summary>
		private int _conditionNodeCounter;
		/// <summary>
		/// Maps each listed property label to its data type string. dFLoad fills it alongside
		/// cboProperty, and BtnSave_Click reads it to stamp DataType onto a condition.
		/// </summary>
		private Dictionary<string, string> _properties;
		/// <summary>
		/// Data types, compared in lower case, whose values are wrapped in single quotes in the
		/// criteria. Only these types accept the word operators (BeginsWith, Contains, EndsWith and
		/// their NOT forms).
		/// </summary>
		private string[] _quotedDataTypes;
		private float _scaleRatio = 1.0F;
		private float _formHeightRatio = 1.0F;
		/// <summary>
		/// Starts at 0, which UpdateFormSizing treats as not yet measured; until then the editor
		/// box is placed at x 0.
		/// </summary>
		private float _formWidthRatio;
		/// <summary>
		/// Base form size handed to the hi-res ratio calculation in UpdateFormSizing.
		/// </summary>
		private int FormHeight = 560;
		private int FormWidth = 822 - 6;
		/// <summary>
		/// Output fields read by the caller after the form hides: the serialised tree, the criteria
		/// text and the chosen applies-to value.
		/// </summary>
		public string XMLFilter = "";
		public string DisplayFilter = "";
		public string ApplyFilterTo = "";
		/// <summary>
		/// Fallback filter: a single root AND group named C1 with an empty parent, used when no
		/// filter is passed or loading fails.
		/// </summary>
		public string XMLDefault = "<propertyfilters><condition type=\"Group\" node=\"C1\" parent=\"\" operator=\"AND\"/></propertyfilters>";

		public frmConditionBuilder()
		{
			_properties = new Dictionary<string, string>();
			_quotedDataTypes = new[]
			{
				"text",
				"chartext",
				"date",
				"nvarchar",
				"varchar",
				"member",
				"list"
			};
			InitializeComponent();
			Icon = Properties.Resources.pelroNixIco;
		}

		/// <summary>
		/// Must run before the form is shown. sXMLFilter may be empty for a fresh filter.
		/// bShowAppliesTo enables the applies-to combo, which PopulateTreeView later checks, so the
		/// combo is set up before the tree is built.
		/// </summary>
		public void dFLoad(string sDimension, string sXMLFilter, bool bShowAppliesTo)
		{
			XmlDocument XMLDoc = new XmlDocument();
			lblDimension.Text = sDimension;
			string[] arrIgnoreFields = { "Label", "Description" };
			Dictionary<string, string> TimeBalanceLevels = new Dictionary<string, string>();
			DataTable dtProps;
			DataTable dtPropCalendar;
			bool bUseMetaData = true;
			// The dimension type decides which properties are offered: Time dimensions list only
			// time balance level fields.
			var sDimensionType = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo[sDimension].Type;

			Text = "Filter Property: " + sDimension;

			//Build Property List for dropdown
			try
			{
				if (bUseMetaData)
				{
					dtProps = dFGlobals.GetApplicationData("DIMPROPERTIES", sDimension);
				}
				else
				{
					dtPropCalendar = dFGlobals.GetApplicationData("DIMPROPERTIES", sDimension);

					dtProps = dFUtility.DFTableCopyStructure(dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFConnections[0].GetGenericData(dFConstants.dFCurrentCatalog, "Properties", "Properties"), "");
					dtProps.Rows.Add("Label", "nvarchar", 0);
					dtProps.Rows.Add("Description", "nvarchar", 0);
					for (int i = 0; i < dtPropCalendar.Rows.Count; i++)
					{
						dtProps.Rows.Add(dtPropCalendar.Rows[i]["Label"], dtPropCalendar.Rows[i]["DataType"], 1);
					} // end of for-loop
				}



				//Time Balances
				foreach (KeyValuePair<string, dFTime> CalendarProperties in dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].CalendarInfo.TimeCalendars)
				{
					// Field names join the calendar type and level name with an underscore, so a
					// type Balance with a level Month gives Balance_Month. A name repeated across
					// calendars makes Add throw and lands in the catch.
					var sTimeBalance = CalendarProperties.Value.Type;
					for (int i = 0; i < CalendarProperties.Value.TimeLevels.Count; i++)
					{
						var sField = sTimeBalance + "_" + CalendarProperties.Value.TimeLevels[i + 1].LevelName;
						TimeBalanceLevels.Add(sField, sField);
						if (bUseMetaData == false)
						{
							dtProps.Rows.Add(sField, "int", 0);
						}
					} //for
				} //foreach

				//Property Dropdown

				cboProperty.DropDownStyle = ComboBoxStyle.DropDownList;
				cboProperty.DrawMode = DrawMode.OwnerDrawFixed;
				cboProperty.DrawItem += dFGlobals.Combobox_DrawItem;



				for (var i = 0; i < dtProps.Rows.Count; i++)
				{
					var sLabel = dtProps.Rows[i]["Label"].ToString();
					// Because && binds tighter than ||, this reads as (user-defined, or
					// Label/Description) and not Time, or else Time and a known time balance
					// field. For example, Label is listed in a non-Time dimension even when
					// UserDefined is 0.
					if (((dtProps.Rows[i]["UserDefined"].ToString() == "1") || arrIgnoreFields.Contains(sLabel)) && (sDimensionType != "Time") || ((sDimensionType == "Time") && TimeBalanceLevels.ContainsKey(sLabel)))
					{
						var whatever = cboProperty.Items.Add(new { Text = sLabel, Value = sLabel });
						// A label appearing twice throws here, which skips the rest of the setup
						// and falls back to the default XML.
						_properties.Add(sLabel, dtProps.Rows[i]["DataType"].ToString());
					}
				} //field loop



				///////
				/// Condition
				///////

				cboOperator.DropDownStyle = ComboBoxStyle.DropDownList;
				cboOperator.DrawMode = DrawMode.OwnerDrawFixed;
				cboOperator.DrawItem += dFGlobals.Combobox_DrawItem;

				// Text is the operator token stored on the condition, matched by FindStringExact
				// and emitted by RefreshCriteria; Value is a longer description. Symbolic tokens
				// reach the criteria as they are, while the word tokens are rewritten in
				// RefreshCriteria's switch.
				var itemEquals = cboOperator.Items.Add(new { Text = "=", Value = " =  Equal" });
				var itemNotEquals = cboOperator.Items.Add(new { Text = "<>", Value = "<> Not Equal" });
				var itemLess = cboOperator.Items.Add(new { Text = "<", Value = " <  Less" });
				var itemLessOrEquals = cboOperator.Items.Add(new { Text = "<=", Value = "<= Less or Equal" });
				var itemGreater = cboOperator.Items.Add(new { Text = ">", Value = " >  Greater" });
				var itemGreaterOrEquals = cboOperator.Items.Add(new { Text = ">=", Value = ">= Greater or Equal" });
				var itemBeginsWith = cboOperator.Items.Add(new { Text = "BeginsWith", Value = "Begins With" });
				var itemContains = cboOperator.Items.Add(new { Text = "Contains", Value = "Contains" });
				var itemEndsWith = cboOperator.Items.Add(new { Text = "EndsWith", Value = "Ends With" });
				var itemNOTBeginsWith = cboOperator.Items.Add(new { Text = "NOT BeginsWith", Value = "NOT Begins With" });
				var itemNOTContains = cboOperator.Items.Add(new { Text = "NOT Contains", Value = "NOT Contains" });
				var itemNOTEndsWith = cboOperator.Items.Add(new { Text = "NOT EndsWith", Value = "NOT Ends With" });

				// With DisplayMember set to Text, FindStringExact compares against Text when the
				// editor reselects a saved operator.
				cboOperator.ValueMember = "Value";
				cboOperator.DisplayMember = "Text";

				///////
				/// Apply to
				///////

				if (bShowAppliesTo)
				{
					cboApplyFilterTo.DropDownStyle = ComboBoxStyle.DropDownList;
					cboApplyFilterTo.DrawMode = DrawMode.OwnerDrawFixed;
					cboApplyFilterTo.DrawItem += dFGlobals.Combobox_DrawItem;

					// The display texts Expansion, Leaf and Both are what PopulateTreeView matches
					// against the XML attribute; btnOK_Click writes the Value out.
					var itemExpansion = cboApplyFilterTo.Items.Add(new { Text = "Expansion", Value = "Expansion Members" });
					var itemLeaf = cboApplyFilterTo.Items.Add(new { Text = "Leaf", Value = "Leaf Members" });
					var itemBoth = cboApplyFilterTo.Items.Add(new { Text = "Both", Value = "Expansion and Leaf Members" });

					cboApplyFilterTo.ValueMember = "Value";
					cboApplyFilterTo.DisplayMember = "Text";
					cboApplyFilterTo.Enabled = true;
					cboApplyFilterTo.Visible = true;
					lblApplyFiltersTo.Visible = true;
				}

				// An empty string selects the default root group; a parse failure throws into the
				// catch below.
				if (sXMLFilter == "")
				{
					XMLDoc.LoadXml(XMLDefault);
				}
				else
				{
					XMLDoc.LoadXml(sXMLFilter);
				}
			}
			catch (Exception ex)
			{
				// Any failure while building the lists or parsing the filter is reported, and the
				// tree is then built from the default root group instead.
				var dr = MessageBox.Show("Error: " + ex.Message, "zallaNor", MessageBoxButtons.OK, MessageBoxIcon.Error);
				XMLDoc.LoadXml(XMLDefault);
			}


			///////
			/// Tree
			///////

			PopulateTreeView(XMLDoc, "", treeViewConditions.Nodes);
			treeViewConditions.ExpandAll();
			// New node names continue from the highest loaded "C" number (or the node count, if
			// larger), so a filter saved after deletions (C1, C2, C5) makes the next node "C6".
			_conditionNodeCounter = XMLDoc.SelectNodes("//condition/@node").Cast<XmlNode>().Select(oNode => int.TryParse(oNode.Value.TrimStart('C'), out int iNode) ? iNode : 0).Concat(new[] { treeViewConditions.GetNodeCount(true) }).Max();
			// Writes the initial criteria into txtCriteria; the returned text is not needed.
			// Nodes[0] is the root group, whose operator decides whether the whole text is
			// parenthesised.
			var sGroupOperator = RefreshCriteria(treeViewConditions.Nodes, "", ((dFFilterCondition)(treeViewConditions.Nodes[0].Tag)).Operator);
		}

		/// <summary>
		/// Recursive: each call adds, in document order, the condition elements whose parent
		/// attribute equals sParentId, then descends into each group using its node name. The first
		/// call passes "" to pick the root group.
		/// </summary>
		public void PopulateTreeView(XmlDocument XMLDoc, string sParentId, TreeNodeCollection parentNode)
		{
			//This method will process the XML and build a Tree structure

			string sType, sOperator, sParent, sNodeName, sValue, sProperty, sDataType;
			TreeNode tnNewNode;
			dFFilterCondition locFilterCondition;

			XmlNode root = XMLDoc.SelectSingleNode("//propertyfilters");

			// Enabled is true only when dFLoad set up the applies-to combo. A missing
			// applyfiltersto attribute defaults to Leaf.
			if (cboApplyFilterTo.Enabled == true)
			{
				ApplyFilterTo = root.Attributes["applyfiltersto"] != null ? root.Attributes.GetNamedItem("applyfiltersto").Value : "Leaf";
				// Matches the display Text. A value matching none yields -1, which leaves no item
				// selected.
				cboApplyFilterTo.SelectedIndex = cboApplyFilterTo.FindStringExact(ApplyFilterTo);
			}

			// Matching is on the parent attribute only, so elements whose parent is not a group
			// reachable from the root are never loaded.
			XmlNodeList nodes = root.SelectNodes("condition[@parent='" + sParentId + "']");

			for (int i = 0; i < nodes.Count; i++)
			{
				sType = nodes[i].Attributes.GetNamedItem("type").Value.ToString();
				sOperator = nodes[i].Attributes.GetNamedItem("operator").Value.ToString();
				sNodeName = nodes[i].Attributes.GetNamedItem("node").Value.ToString();
				sParent = nodes[i].Attributes.GetNamedItem("parent").Value.ToString();
				// Groups carry only type, operator, node and parent; their property stays empty.
				if (sType == "Group")
				{
					sProperty = "";
					sValue = "";
					sDataType = "";
				}
				else
				{
					sProperty = nodes[i].Attributes.GetNamedItem("property").Value.ToString();
					sValue = nodes[i].Attributes.GetNamedItem("value").Value.ToString();
					sDataType = nodes[i].Attributes.GetNamedItem("datatype").Value.ToString();
				}
				locFilterCondition = new dFFilterCondition { Type = sType, Property = sProperty, Operator = sOperator, Parent = sParent, DataType = sDataType, Value = sValue };
				// Tag holds the condition object that every handler casts and mutates. The node
				// Name is the C-number that BuildXML writes as node and as the children's parent.
				tnNewNode = new TreeNode {Name = sNodeName, Text = locFilterCondition.PropertyCriteria, Tag = locFilterCondition};
				parentNode.Add(tnNewNode);
				if (sType == "Group")
				{
					PopulateTreeView(XMLDoc, sNodeName, tnNewNode.Nodes);
				}
			}
		}

		/// <summary>
		/// Right-click first selects the node under the pointer, so the menu handlers, which all
		/// work on SelectedNode, act on it. A click on empty space clears the selection and shows
		/// no menu.
		/// </summary>
		private void TreeView_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Right)
			{
				return;
			}
			var selectedNode = treeViewConditions.GetNodeAt(e.X, e.Y);
			treeViewConditions.SelectedNode = selectedNode;
			if (selectedNode == null)
			{
				return;
			}

			dFFilterCondition locFilterCondition = (dFFilterCondition)(selectedNode.Tag);

			if (locFilterCondition.Type == "Group") //Clicked a Group Node
			{
				// A group with an empty Parent is the root. It cannot be deleted, so Nodes[0],
				// which every RefreshCriteria call site reads, stays in place.
				if (locFilterCondition.Parent == "")
				{
					toolStrip_Groups_DeleteGroup.Enabled = false;
				}
				else
				{
					toolStrip_Groups_DeleteGroup.Enabled = true;
				}
				groupContextMenu.Show(treeViewConditions, new Point(e.X, e.Y));
			}
			else
			{
				conditionContextMenu.Show(treeViewConditions, new Point(e.X, e.Y));
			}
		}

		/// <summary>
		/// Selecting any node hides the editor, including the new node that AddCondition selects.
		/// Callers that want the editor open call toolStrip_Condition_Edit_Click afterwards.
		/// </summary>
		private void TreeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			EnableEditControls(false);
		}

		private void toolStrip_Groups_AddCondition_Click(object sender, EventArgs e)
		{
			AddCondition("Condition", "=");
			toolStrip_Condition_Edit_Click();
		}
		/// <summary>
		/// Adds a child at the top of a selected group, or a sibling right after a selected
		/// condition, then selects it. It does not refresh the criteria: a new condition has no
		/// property, and RefreshCriteria skips it until it is saved.
		/// </summary>
		private void AddCondition(string conditionType, string conditionOperator)
		{
			var selectedNode = treeViewConditions.SelectedNode;
			var parentFilterCondition = (dFFilterCondition)(selectedNode.Tag);
			// Parent takes the selected node's name even for a sibling insert. BuildXML writes the
			// parent from the tree position, and within this form the field is read only by
			// TreeView_MouseDown's root check.
			var locFilterCondition = new dFFilterCondition
			{
				Type = conditionType,
				Operator = conditionOperator,
				Parent = selectedNode.Name
			};
			// Pre-increment: with the counter at 6, the node is named C7 and the counter becomes
			// 7.
			var newNode = new TreeNode { Name = "C" + ++_conditionNodeCounter, Text = locFilterCondition.PropertyCriteria, Tag = locFilterCondition };
			if (parentFilterCondition.Type == "Group") //Add to a Group Node
			{
				selectedNode.Nodes.Insert(0, newNode);
				selectedNode.Expand();
			}
			else
			{
				selectedNode.Parent.Nodes.Insert(selectedNode.Index + 1, newNode);
				selectedNode.Expand();
			}
			treeViewConditions.SelectedNode = newNode;
		}

		private void toolStrip_Condition_Edit_Click(object sender, EventArgs e)
		{
			toolStrip_Condition_Edit_Click();
		}
		/// <summary>
		/// Copies the selected condition into the editor controls and moves the editor just under
		/// the node. With both ratios at 1 and the node at Y 100, the box lands at (42, 150).
		/// </summary>
		private void toolStrip_Condition_Edit_Click()
		{
			var selectedNode = treeViewConditions.SelectedNode;
			var locFilterCondition = (dFFilterCondition)(selectedNode.Tag);
			cboProperty.SelectedIndex = cboProperty.FindStringExact(locFilterCondition.Property);
			cboOperator.SelectedIndex = cboOperator.FindStringExact(locFilterCondition.Operator);
			txtValue.Text = locFilterCondition.Value;
			grbCondition.Location = new Point((int)(42.0F * _formWidthRatio), (selectedNode.Bounds.Y + (int)(50.0F * _formHeightRatio)));
			EnableEditControls(true);
		}
		/// <summary>
		/// While editing, OK, Cancel and Delete are disabled. FilterConditionBuilder_FormClosing
		/// refuses to close while OK is disabled, so the form cannot close mid-edit.
		/// </summary>
		private void EnableEditControls(bool editMode)
		{
			btnOK.Enabled = !editMode;
			btnCancel.Enabled = !editMode;
			btnDeleteFilter.Enabled = !editMode;
			grbCondition.Visible = editMode;
		}

		private void toolStrip_Groups_AddGroup_Click(object sender, EventArgs e)
		{
			AddCondition("Group", "AND");
		}

		private void toolStrip_Condition_Add_Click(object sender, EventArgs e)
		{
			AddCondition("Condition", "=");
			toolStrip_Condition_Edit_Click();
		}

		private void toolStrip_Condition_Delete_Click(object sender, EventArgs e)
		{
			// Removing a node drops its whole subtree; the criteria text is then rebuilt from what
			// remains.
			treeViewConditions.SelectedNode.Remove();
			var sGroupOperator = RefreshCriteria(treeViewConditions.Nodes, "", ((dFFilterCondition)(treeViewConditions.Nodes[0].Tag)).Operator);
		}

		private void toolStrip_Groups_DeleteGroup_Click(object sender, EventArgs e)
		{
			treeViewConditions.SelectedNode.Remove();
			var sGroupOperator = RefreshCriteria(treeViewConditions.Nodes, "", ((dFFilterCondition)(treeViewConditions.Nodes[0].Tag)).Operator);
		}

		private void toolStrip_Groups_ToggleAndOr_Click(object sender, EventArgs e)
		{
			var selectedNode = treeViewConditions.SelectedNode;
			var locFilterCondition = (dFFilterCondition)(selectedNode.Tag);
			// Any operator other than AND becomes AND.
			if (locFilterCondition.Operator == "AND") //Toggle Operator
			{
				locFilterCondition.Operator = "OR";
			}
			else
			{
				locFilterCondition.Operator = "AND";
			}
			selectedNode.Text = locFilterCondition.PropertyCriteria;
			var sGroupOperator = RefreshCriteria(treeViewConditions.Nodes, "", ((dFFilterCondition)(treeViewConditions.Nodes[0].Tag)).Operator);
		}

		private void toolStrip_Condition_AddGroup_Click(object sender, EventArgs e)
		{
			AddCondition("Group", "AND");
		}

		/// <summary>
		/// Wired to the editor's discard button; it closes the editor without saving.
		/// </summary>
		private void btnCancel_Click(object sender, EventArgs e)
		{
			// A new condition discarded before it was ever saved has no property; it is taken out.
			if (((dFFilterCondition)treeViewConditions.SelectedNode.Tag).Property == "")
			{
				// No criteria refresh is needed, since RefreshCriteria never emitted the
				// property-less condition.
				treeViewConditions.SelectedNode.Remove();
			}
			grbCondition.Visible = false;
			btnOK.Enabled = true;
			btnCancel.Enabled = true;
			btnDeleteFilter.Enabled = true;
		}

		/// <summary>
		/// Copies the editor values into the selected node's condition and checks the operator
		/// against the data type. It then refreshes the node text and criteria and closes the
		/// editor.
		/// </summary>
		private void BtnSave_Click(object sender, EventArgs e)
		{
			if (cboProperty.SelectedItem == null)
			{
				var dr = MessageBox.Show("You must select a Property!", "zallaNor", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			var selectedNode = treeViewConditions.SelectedNode;
			var locFilterCondition = (dFFilterCondition)selectedNode.Tag;
			locFilterCondition.Property = ((dynamic)(cboProperty.SelectedItem)).Value;
			locFilterCondition.Operator = ((dynamic)(cboOperator.SelectedItem)).Text;
			locFilterCondition.DataType = _properties[locFilterCondition.Property];
			locFilterCondition.Value = txtValue.Text;
			//Check the operator against the data type
			string sOperatorType = locFilterCondition.Operator.Substring(0, 1);
			if (!_quotedDataTypes.Contains(locFilterCondition.DataType.ToLower()))
			{
				if (!((sOperatorType == "<") || (sOperatorType == ">") || (sOperatorType == "=")))
				{
					var dr = MessageBox.Show("You cannot use the '" + locFilterCondition.Operator + "' operator on a non Text data type property!", "zallaNor", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
			}
			selectedNode.Text = locFilterCondition.PropertyCriteria;
			var sGroupOperator = RefreshCriteria(treeViewConditions.Nodes, "", ((dFFilterCondition)(treeViewConditions.Nodes[0].Tag)).Operator);
			grbCondition.Visible = false;
			btnOK.Enabled = true;
			btnCancel.Enabled = true;
			btnDeleteFilter.Enabled = true;
		}

		/// <summary>
		/// Rebuilds txtCriteria in place by recursion and returns its full text. The top call
		/// passes the tree's Nodes, an empty sParentId and the root's operator. Nested groups add
		/// parentheses joined by their parent's operator, and conditions with no property are
		/// skipped. Example: a root AND over Name = A (text) and an OR group of Size &gt; 5 and
		/// Size &lt; 2 (int) gives [Name] = 'A' AND ([Size] &gt; 5 OR [Size] &lt; 2).
		/// </summary>
		public string RefreshCriteria(TreeNodeCollection parentNode, string sParentId, string sGroupOperator)
		{
			dFFilterCondition locFilterCondition;
			string quotecharToUse;

			for (int x = 0; x < parentNode.Count; x++)
			{
				locFilterCondition = (dFFilterCondition)(parentNode[x]).Tag;
				if (locFilterCondition.Type == "Group")
				{
					if (x == 0)
					{
						if (sParentId == "")
						{
							if (sGroupOperator == "OR")
							{
								txtCriteria.Text = "(";
							}
							else
							{
								txtCriteria.Text = "";
							}
						}
						else
						{
							txtCriteria.Text += " (";
						}
					}
					else
					{
						txtCriteria.Text += " " + sGroupOperator + " (";
					}
					RefreshCriteria(parentNode[x].Nodes, parentNode[x].Name, locFilterCondition.Operator);
					// The root group gets a closing parenthesis only under OR, matching the
					// opening one written for it above.
					if ((sParentId != "") || (sGroupOperator == "OR"))
					{
						txtCriteria.Text += ")";
					}
				}
				else if (locFilterCondition.Property != "")
				{
					if (_quotedDataTypes.Contains(locFilterCondition.DataType.ToLower()))
					{
						quotecharToUse = "'";
					}
					else
					{
						quotecharToUse = "";
					}
					// Quoted values double their single quotes, so it's becomes 'it''s'; unquoted
					// values go in as typed.
					string sValue = quotecharToUse == "'" ? locFilterCondition.Value.Replace("'", "''") : locFilterCondition.Value;
					if(x != 0)
					{
						txtCriteria.Text += " " + sGroupOperator + " ";
					}

					switch (locFilterCondition.Operator)
					{
						case "BeginsWith":
							// LEFT and RIGHT take the raw value's length, so BeginsWith ab on Code
							// gives LEFT([Code], 2) = 'ab'.
							txtCriteria.Text = txtCriteria.Text + "LEFT([" + locFilterCondition.Property + "], " + locFilterCondition.Value.Length + ") = " + quotecharToUse + sValue + quotecharToUse;
							break;
						case "NOT BeginsWith":
							txtCriteria.Text = txtCriteria.Text + "LEFT([" + locFilterCondition.Property + "], " + locFilterCondition.Value.Length + ") <> " + quotecharToUse + sValue + quotecharToUse;
							break;
						case "Contains":
							// Contains wraps the value in % wildcards, giving [Code] LIKE '%ab%'.
							txtCriteria.Text = txtCriteria.Text + "[" + locFilterCondition.Property + "] LIKE " + quotecharToUse + "%" + sValue + "%" + quotecharToUse;
							break;
						case "NOT Contains":
							txtCriteria.Text = txtCriteria.Text + "[" + locFilterCondition.Property + "] NOT LIKE " + quotecharToUse + "%" + sValue + "%" + quotecharToUse;
							break;
						case "EndsWith":
							txtCriteria.Text = txtCriteria.Text + "RIGHT([" + locFilterCondition.Property + "], " + locFilterCondition.Value.Length + ") = " + quotecharToUse + sValue + quotecharToUse;
							break;
						case "NOT EndsWith":
							txtCriteria.Text = txtCriteria.Text + "RIGHT([" + locFilterCondition.Property + "], " + locFilterCondition.Value.Length + ") <> " + quotecharToUse + sValue + quotecharToUse;
							break;
						default:
							// Symbolic operators are inserted verbatim between the bracketed
							// property and the value.
							txtCriteria.Text = txtCriteria.Text + "[" + locFilterCondition.Property + "] " + locFilterCondition.Operator + " " + quotecharToUse + sValue + quotecharToUse;
							break;
					} //Switch
				} //If
			} //For
			return txtCriteria.Text;
		}

		/// <summary>
		/// Appends to XMLFilter one self-closing condition element per node, parent before
		/// children, taking the parent attribute from the tree position so PopulateTreeView can
		/// rebuild the same nesting. Operator and value are escaped because operators contain &lt;
		/// and &gt; and values are free text; for example, &lt;= is written as &amp;lt;=.
		/// </summary>
		private void BuildXML(string sParentId, TreeNodeCollection parentNodes)
		{
			dFFilterCondition locFilterCondition;

			for (int x = 0; x < parentNodes.Count; x++)
			{
				locFilterCondition = (dFFilterCondition)(parentNodes[x]).Tag;
				if (locFilterCondition.Type == "Group")
				{
					XMLFilter += "<condition type=\"" + locFilterCondition.Type + "\" node=\"" + (parentNodes[x]).Name + "\" parent=\"" + sParentId + "\" operator=\"" + locFilterCondition.Operator + "\"/>";
					BuildXML((parentNodes[x]).Name, (parentNodes[x]).Nodes);
				}
				else
				{
					XMLFilter += "<condition type=\"" + locFilterCondition.Type + "\" node=\"" + (parentNodes[x]).Name + "\" parent=\"" + sParentId + "\" property=\"" + locFilterCondition.Property + "\" operator=\"" + System.Security.SecurityElement.Escape(locFilterCondition.Operator) + "\" datatype=\"" + locFilterCondition.DataType + "\" value=\"" + System.Security.SecurityElement.Escape(locFilterCondition.Value) + "\"/>";
				}
			}
		}

		/// <summary>
		/// A tree holding only the root group counts as no filter and clears all three outputs;
		/// otherwise XMLFilter is rebuilt from scratch. Hide keeps the instance, so the caller can
		/// read the public fields afterwards.
		/// </summary>
		private void btnOK_Click(object sender, EventArgs e)
		{
			if (treeViewConditions.GetNodeCount(true) == 1)
			{
				txtCriteria.Text = "";
				XMLFilter = "";
				ApplyFilterTo = "";
			}
			else
			{
				if (cboApplyFilterTo.Enabled)
				{
					ApplyFilterTo = ((dynamic)(cboApplyFilterTo.SelectedItem)).Value;
					XMLFilter = "<propertyfilters applyfiltersto=\"" + ApplyFilterTo + "\">";
				}
				else
				{
					XMLFilter = "<propertyfilters>";
					ApplyFilterTo = "";
				}

				BuildXML("", treeViewConditions.Nodes);
				XMLFilter += "</propertyfilters>";
			}
			DisplayFilter = txtCriteria.Text;
			Hide();
		}

		private void FilterConditionBuilder_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (!btnOK.Enabled)
			{
				e.Cancel = true;
			}
		}

		/// <summary>
		/// The confirmation defaults to No. On Yes the filter outputs are emptied and the form
		/// hides with DialogResult OK.
		/// </summary>
		private void btnDeleteFilter_Click(object sender, EventArgs e)
		{
			var dr = MessageBox.Show("Are you sure you wish to clear the current Dimension Property Filter? ", "Warning: " + lblDimension.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
			if (dr == DialogResult.No)
			{
				return;
			}
			if (dr == DialogResult.Yes) //Wipe
			{
				XMLFilter = "";
				DisplayFilter = "";
				DialogResult = DialogResult.OK;
				Hide();
			}
		}

		/// <summary>
		/// Handles the form's Shown event. It measures the scaling ratios, then resizes the three
		/// image buttons unless the scale ratio is exactly 1.
		/// </summary>
		private void EnlargeIconTimer_Tick(object sender, EventArgs e)
		{
			UpdateFormSizing();
			if(_scaleRatio != 1.0F)
			{
				ControlScaler.ScaleControl(btnDeleteFilter, _scaleRatio);
				ControlScaler.ScaleControl(btnDiscard, _scaleRatio);
				ControlScaler.ScaleControl(btnSave, _scaleRatio);
			}
		}

		private void UpdateFormSizing()
		{
			// _formWidthRatio starts at 0, so the ratios are computed on the first call and kept
			// after that.
			if (_formWidthRatio == 0.0F)		//one time
			{
				dFUtility.GetObjectRatioForHiRes(this, FormWidth, FormHeight, out _formWidthRatio, out _formHeightRatio, out _scaleRatio);
			}
		}

		private void TreeView_DoubleClick(object sender, EventArgs e)
		{
			// Double-click opens the editor only for a condition node: not the root, no children,
			// and not an (empty) group.
			if (treeViewConditions.SelectedNode.Level != 0)
			{
				if (treeViewConditions.SelectedNode.Nodes.Count == 0 && ((dFFilterCondition)treeViewConditions.SelectedNode.Tag).Type != "Group")
				{
					toolStrip_Condition_Edit_Click();
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				components?.Dispose();
			}
			base.Dispose(disposing);
		}

		private System.ComponentModel.IContainer components = null;
		private TreeView treeViewConditions;
		private GroupBox grbCondition;
		private GroupBox grbFilter;
		internal ContextMenu groupContextMenu;
		private MenuItem toolStrip_Groups_ToggleAndOr;
		private MenuItem toolStrip_Groups_Separator;
		private MenuItem toolStrip_Groups_AddCondition;
		private MenuItem toolStrip_Groups_AddGroup;
		private MenuItem toolStrip_Groups_DeleteGroup;
		internal ContextMenu conditionContextMenu;
		internal MenuItem addConditionNodeItem;
		private MenuItem toolStrip_Condition_Delete;
		private Button btnCancel;
		private Button btnOK;
		private Label lblDimension;
		private MenuItem toolStrip_Condition_AddGroup;
		private MenuItem toolStrip_Condition_Edit;
		private TextBox txtValue;
		private ComboBox cboOperator;
		private ComboBox cboProperty;
		private Button btnDiscard;
		private Button btnSave;
		private TextBox txtCriteria;
		private Button btnDeleteFilter;
		private ComboBox cboApplyFilterTo;
		private Label lblApplyFiltersTo;

		/// <summary>
		/// Besides layout, the wiring matters. The editor's discard button runs btnCancel_Click,
		/// and the form's Shown event runs EnlargeIconTimer_Tick. btnCancel, the form's
		/// CancelButton, closes with DialogResult Cancel and has no handler, so the output fields
		/// keep their previous values.
		/// </summary>
		private void InitializeComponent()
		{
			this.treeViewConditions = new System.Windows.Forms.TreeView();
			this.grbCondition = new System.Windows.Forms.GroupBox();
			this.btnSave = new System.Windows.Forms.Button();
			this.btnDiscard = new System.Windows.Forms.Button();
			this.txtValue = new System.Windows.Forms.TextBox();
			this.cboOperator = new System.Windows.Forms.ComboBox();
			this.cboProperty = new System.Windows.Forms.ComboBox();
			this.grbFilter = new System.Windows.Forms.GroupBox();
			this.txtCriteria = new System.Windows.Forms.TextBox();
			this.groupContextMenu = new System.Windows.Forms.ContextMenu();
			this.toolStrip_Groups_ToggleAndOr = new System.Windows.Forms.MenuItem();
			this.toolStrip_Groups_Separator = new System.Windows.Forms.MenuItem();
			this.toolStrip_Groups_AddCondition = new System.Windows.Forms.MenuItem();
			this.toolStrip_Groups_AddGroup = new System.Windows.Forms.MenuItem();
			this.toolStrip_Groups_DeleteGroup = new System.Windows.Forms.MenuItem();
			this.conditionContextMenu = new System.Windows.Forms.ContextMenu();
			this.toolStrip_Condition_Edit = new System.Windows.Forms.MenuItem();
			this.addConditionNodeItem = new System.Windows.Forms.MenuItem();
			this.toolStrip_Condition_Delete = new System.Windows.Forms.MenuItem();
			this.toolStrip_Condition_AddGroup = new System.Windows.Forms.MenuItem();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.lblDimension = new System.Windows.Forms.Label();
			this.btnDeleteFilter = new System.Windows.Forms.Button();
			this.cboApplyFilterTo = new System.Windows.Forms.ComboBox();
			this.lblApplyFiltersTo = new System.Windows.Forms.Label();
			this.grbCondition.SuspendLayout();
			this.grbFilter.SuspendLayout();
			this.SuspendLayout();
			// 
			// treeViewConditions
			// 
			this.treeViewConditions.Location = new System.Drawing.Point(12, 30);
			this.treeViewConditions.Name = "treeViewConditions";
			this.treeViewConditions.Size = new System.Drawing.Size(776, 337);
			this.treeViewConditions.TabIndex = 0;
			this.treeViewConditions.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.TreeView_AfterSelect);
			this.treeViewConditions.DoubleClick += new System.EventHandler(this.TreeView_DoubleClick);
			this.treeViewConditions.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TreeView_MouseDown);
			// 
			// grbCondition
			// 
			this.grbCondition.Controls.Add(this.btnSave);
			this.grbCondition.Controls.Add(this.btnDiscard);
			this.grbCondition.Controls.Add(this.txtValue);
			this.grbCondition.Controls.Add(this.cboOperator);
			this.grbCondition.Controls.Add(this.cboProperty);
			this.grbCondition.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.grbCondition.Location = new System.Drawing.Point(12, 522);
			this.grbCondition.Name = "grbCondition";
			this.grbCondition.Padding = new System.Windows.Forms.Padding(0);
			this.grbCondition.Size = new System.Drawing.Size(733, 41);
			this.grbCondition.TabIndex = 1;
			this.grbCondition.TabStop = false;
			this.grbCondition.Visible = false;
			// 
			// btnSave
			// 
			this.btnSave.Image = StateHolder038.GetImage();
			this.btnSave.Location = new System.Drawing.Point(676, 11);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(27, 24);
			this.btnSave.TabIndex = 18;
			this.btnSave.UseVisualStyleBackColor = true;
			this.btnSave.Click += new System.EventHandler(this.BtnSave_Click);
			// 
			// btnDiscard
			// 
			this.btnDiscard.Image = DiscardImage.GetImage();
			this.btnDiscard.Location = new System.Drawing.Point(703, 11);
			this.btnDiscard.Name = "btnDiscard";
			this.btnDiscard.Size = new System.Drawing.Size(27, 24);
			this.btnDiscard.TabIndex = 17;
			this.btnDiscard.UseVisualStyleBackColor = true;
			this.btnDiscard.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// txtValue
			// 
			this.txtValue.Location = new System.Drawing.Point(425, 13);
			this.txtValue.Name = "txtValue";
			this.txtValue.Size = new System.Drawing.Size(250, 20);
			this.txtValue.TabIndex = 16;
			// 
			// cboOperator
			// 
			this.cboOperator.BackColor = System.Drawing.SystemColors.ControlLight;
			this.cboOperator.FormattingEnabled = true;
			this.cboOperator.Location = new System.Drawing.Point(295, 13);
			this.cboOperator.Name = "cboOperator";
			this.cboOperator.Size = new System.Drawing.Size(128, 21);
			this.cboOperator.TabIndex = 15;
			// 
			// cboProperty
			// 
			this.cboProperty.BackColor = System.Drawing.SystemColors.ControlLight;
			this.cboProperty.FormattingEnabled = true;
			this.cboProperty.Location = new System.Drawing.Point(4, 13);
			this.cboProperty.Name = "cboProperty";
			this.cboProperty.Size = new System.Drawing.Size(289, 21);
			this.cboProperty.TabIndex = 14;
			// 
			// grbFilter
			// 
			this.grbFilter.Controls.Add(this.txtCriteria);
			this.grbFilter.Location = new System.Drawing.Point(12, 373);
			this.grbFilter.Name = "grbFilter";
			this.grbFilter.Size = new System.Drawing.Size(776, 111);
			this.grbFilter.TabIndex = 2;
			this.grbFilter.TabStop = false;
			this.grbFilter.Text = "Filter";
			// 
			// txtCriteria
			// 
			this.txtCriteria.Location = new System.Drawing.Point(7, 15);
			this.txtCriteria.Multiline = true;
			this.txtCriteria.Name = "txtCriteria";
			this.txtCriteria.ReadOnly = true;
			this.txtCriteria.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtCriteria.Size = new System.Drawing.Size(763, 86);
			this.txtCriteria.TabIndex = 0;
			// 
			// groupContextMenu
			// 
			this.groupContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.toolStrip_Groups_ToggleAndOr,
				this.toolStrip_Groups_Separator,
				this.toolStrip_Groups_AddCondition,
				this.toolStrip_Groups_AddGroup,
				this.toolStrip_Groups_DeleteGroup});
			// 
			// toolStrip_Groups_ToggleAndOr
			// 
			this.toolStrip_Groups_ToggleAndOr.Index = 0;
			this.toolStrip_Groups_ToggleAndOr.Text = "Toggle AND / OR";
			this.toolStrip_Groups_ToggleAndOr.Click += new System.EventHandler(this.toolStrip_Groups_ToggleAndOr_Click);
			// 
			// toolStrip_Groups_Separator
			// 
			this.toolStrip_Groups_Separator.Index = 1;
			this.toolStrip_Groups_Separator.Text = "-";
			// 
			// toolStrip_Groups_AddCondition
			// 
			this.toolStrip_Groups_AddCondition.Index = 2;
			this.toolStrip_Groups_AddCondition.Text = "Add Condition";
			this.toolStrip_Groups_AddCondition.Click += new System.EventHandler(this.toolStrip_Groups_AddCondition_Click);
			// 
			// toolStrip_Groups_AddGroup
			// 
			this.toolStrip_Groups_AddGroup.Index = 3;
			this.toolStrip_Groups_AddGroup.Text = "Add Group of Conditions";
			this.toolStrip_Groups_AddGroup.Click += new System.EventHandler(this.toolStrip_Groups_AddGroup_Click);
			// 
			// toolStrip_Groups_DeleteGroup
			// 
			this.toolStrip_Groups_DeleteGroup.Index = 4;
			this.toolStrip_Groups_DeleteGroup.Text = "Delete Group";
			this.toolStrip_Groups_DeleteGroup.Click += new System.EventHandler(this.toolStrip_Groups_DeleteGroup_Click);
			// 
			// conditionContextMenu
			// 
			this.conditionContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.toolStrip_Condition_Edit,
				this.addConditionNodeItem,
				this.toolStrip_Condition_Delete,
				this.toolStrip_Condition_AddGroup});
			// 
			// toolStrip_Condition_Edit
			// 
			this.toolStrip_Condition_Edit.Index = 0;
			this.toolStrip_Condition_Edit.Text = "Edit Condition";
			this.toolStrip_Condition_Edit.Click += new System.EventHandler(this.toolStrip_Condition_Edit_Click);
			// 
			// addConditionNodeItem
			// 
			this.addConditionNodeItem.Index = 1;
			this.addConditionNodeItem.Text = "Add Condition";
			this.addConditionNodeItem.Click += new System.EventHandler(this.toolStrip_Condition_Add_Click);
			// 
			// toolStrip_Condition_Delete
			// 
			this.toolStrip_Condition_Delete.Index = 2;
			this.toolStrip_Condition_Delete.Text = "Delete Condition";
			this.toolStrip_Condition_Delete.Click += new System.EventHandler(this.toolStrip_Condition_Delete_Click);
			// 
			// toolStrip_Condition_AddGroup
			// 
			this.toolStrip_Condition_AddGroup.Index = 3;
			this.toolStrip_Condition_AddGroup.Text = "Add Group";
			this.toolStrip_Condition_AddGroup.Click += new System.EventHandler(this.toolStrip_Condition_AddGroup_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(713, 492);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 43;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(632, 492);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 42;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// lblDimension
			// 
			this.lblDimension.AutoSize = true;
			this.lblDimension.Location = new System.Drawing.Point(13, 11);
			this.lblDimension.Name = "lblDimension";
			this.lblDimension.Size = new System.Drawing.Size(56, 13);
			this.lblDimension.TabIndex = 44;
			this.lblDimension.Text = "Dimension";
			// 
			// btnDeleteFilter
			// 
			this.btnDeleteFilter.Image = DeleteImage.GetImage();
			this.btnDeleteFilter.Location = new System.Drawing.Point(760, 2);
			this.btnDeleteFilter.Name = "btnDeleteFilter";
			this.btnDeleteFilter.Size = new System.Drawing.Size(28, 24);
			this.btnDeleteFilter.TabIndex = 45;
			this.btnDeleteFilter.UseVisualStyleBackColor = true;
			this.btnDeleteFilter.Click += new System.EventHandler(this.btnDeleteFilter_Click);
			// 
			// cboApplyFilterTo
			// 
			this.cboApplyFilterTo.BackColor = System.Drawing.Color.White;
			this.cboApplyFilterTo.Enabled = false;
			this.cboApplyFilterTo.FormattingEnabled = true;
			this.cboApplyFilterTo.Location = new System.Drawing.Point(94, 490);
			this.cboApplyFilterTo.Name = "cboApplyFilterTo";
			this.cboApplyFilterTo.Size = new System.Drawing.Size(251, 21);
			this.cboApplyFilterTo.TabIndex = 41;
			this.cboApplyFilterTo.Visible = false;
			// 
			// lblApplyFiltersTo
			// 
			this.lblApplyFiltersTo.AutoSize = true;
			this.lblApplyFiltersTo.Location = new System.Drawing.Point(13, 495);
			this.lblApplyFiltersTo.Name = "lblApplyFiltersTo";
			this.lblApplyFiltersTo.Size = new System.Drawing.Size(70, 13);
			this.lblApplyFiltersTo.TabIndex = 46;
			this.lblApplyFiltersTo.Text = "Apply Filter to";
			this.lblApplyFiltersTo.Visible = false;
			// 
			// frmConditionBuilder
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(800, 521);
			this.Controls.Add(this.lblApplyFiltersTo);
			this.Controls.Add(this.cboApplyFilterTo);
			this.Controls.Add(this.btnDeleteFilter);
			this.Controls.Add(this.lblDimension);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.grbFilter);
			this.Controls.Add(this.grbCondition);
			this.Controls.Add(this.treeViewConditions);
			this.Name = "frmConditionBuilder";
			this.Text = "Filter";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FilterConditionBuilder_FormClosing);
			this.Shown += new System.EventHandler(this.EnlargeIconTimer_Tick);
			this.grbCondition.ResumeLayout(false);
			this.grbCondition.PerformLayout();
			this.grbFilter.ResumeLayout(false);
			this.grbFilter.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
