/*
 * Edits a publishing "book" definition shown as a tree, where every node's Tag is a
 * dFBookPublisherNode that pairs a NodeType string with the model object behind that node. dFLoad
 * fills the form after construction: it sets the caption and tooltips, loads the book through
 * LoadBookPublish, and only then builds the tree from it. Right-clicking a node shows a context
 * menu chosen by its NodeType. Each menu item carries the clicked node in its Tag. The workbook
 * handlers read that node back and change the book's collections and the tree together, so the two
 * keep the same order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace pelroNix
{
	public partial class frmBookPublisher : Form
	{
		/// <summary>
		/// The book being edited, assigned in dFLoad; the root "Book" node's tag refers to this
		/// same object, which the workbook handlers reach through the tree.
		/// </summary>
		private dFBook currentBook;

		private bool isReady;

		private float layoutScale;

		private IContainer components;

		private TreeView treeViewBook;

		private Button btnCancel;

		private Button btnOK;

		private Button btnPublish;

		private GroupBox gbBook;

		private GroupBox gbFixedFilters;

		private GroupBox gbWorkbook;

		private GroupBox gbReport;

		private TextBox txtPublishPath;

		private Label lblPublishPath;

		private TextBox txtPublishFileName;

		private Label lblPublishFile;

		private RadioButton rdoPDF;

		private RadioButton rdoExcelWB;

		private GroupBox gbDynamicFilter;

		private Label lblModel;

		private ComboBox cboModel;

		private Label lblReportSlicer;

		private DataGridView dgvReportSlicer;

		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;

		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;

		private CheckBox chkWorksheetDisabled;

		private ComboBox cboDimension;

		private Label lblDimension;

		private Label lblMemberSelectionType;

		private GroupBox gbExpandOptions;

		private RadioButton rdoIncludeParentLevel;

		private CheckBox chkExcludeCurrentMbr;

		private Label lblExpandLevels;

		private TextBox txtExpandLevels;

		private ComboBox cboNamedRange;

		private TextBox txtMember;

		private Button btnMemberSelect;

		private ListBox lstMember;

		private RadioButton rdoIncludeBaseLevel;

		private Button btnPublishPath;

		private GroupBox gbEmail;

		private TextBox txtEmailMessage;

		private TextBox txtEmailSubject;

		private TextBox txtEmailSendTo;

		private Label lblEmailMessage;

		private Label lblEmailSubject;

		private Label lblEmailSendTo;

		private CheckBox chkWBDisabled;

		private CheckBox chkEmailReports;

		private CheckBox chkClearReports;

		private ComboBox cbodFLists;

		private GroupBox gbBookEmail;

		private TextBox txtBookEmailMessage;

		private TextBox txtBookEmailSubject;

		private TextBox txtBookEmailSendto;

		private Label lblBookEmailMessage;

		private Label lblBookEmailSubject;

		private Label lblBookEmailSendto;

		private Panel pnlIteration;

		private RadioButton rdoToWorksheet;

		private RadioButton rdoToWorkbook;

		private Panel pnlMemberSelection;

		private RadioButton rdoNamedRange;

		private RadioButton rdoList;

		private RadioButton rdoExpand;

		private CheckBox chkBookOutline;

		private CheckBox chkPublishIndex;

		private Label lblLoadDefinitionList;

		private Label lblPublishTo;

		private GroupBox gbDFReport;

		private TextBox txtTemplateWSName;

		private Label lblTemplateWSName;

		private Button btnSelectWS;

		private TextBox txtReportWorksheet;

		private Label lblReportWorksheet;

		private TextBox txtReportWorkbook;

		private Label lblReportWorkbook;

		private GroupBox gbCachedReport;

		private TextBox txtCachedWBTemplate;

		private Label lblCachedWBTemplate;

		private Button btnPublishedCachePath;

		private TextBox txtPublishedCachePath;

		private Label lblPublishedCachePath;

		private CheckBox chkUseCachedReports;

		private CheckBox chkExcludeLeafMembers;

		private CheckBox chkCreateIndexPublishedWS;

		private ToolTip toolTip;

		private PictureBox pbxPublishFileNameTip;

		private PictureBox pbxTemplateWSNameTip;

		private PictureBox pbxTemplateWBNameTip;

		private Button btnShiftDown;

		private Button btnShiftUp;

		private CheckBox chkSortWSTabs;

		public string dFAction = "";

		private int displayWidth = 518;

		private int displayHeight = 880;

		private float dpiScaleX = 1f;

		private float dpiScaleY = 1f;

		/// <summary>
		/// Only creates the controls; the tree stays empty until dFLoad is called.
		/// </summary>
		public frmBookPublisher()
		{
			this.InitializeComponent();
		}

		public void dFLoad()
		{
			// The caption names the active workbook as held in dFGlobals when the form is loaded,
			// not when it was constructed.
			this.Text = "Book Publisher: " + dFGlobals.ActiveWorkbookName;
			this.Icon = resources.iMonkey;
			this.chkBookOutline.Enabled = false;
			this.chkClearReports.Enabled = false;
			this.chkPublishIndex.Enabled = false;
			this.cbodFLists.Enabled = false;
			// These three tooltips explain the {{Dimension: PropertyName}} template syntax, with
			// the worked example Location_{{Entity:Description}} giving "Location_US East".
			this.toolTip.SetToolTip(this.pbxPublishFileNameTip, "Syntax to enable a dynamic Publish to File Name using dimension members:\r\n\r\n{{Dimension: PropertyName}}\r\n\r\nExample: Location_{{Entity:Description}}\r\n\r\nResult: Location_US East");
			this.toolTip.SetToolTip(this.pbxTemplateWBNameTip, "Syntax to enable a dynamic Cached Workbook Name using dimension members:\r\n\r\n{{Dimension: PropertyName}}\r\n\r\nExample: Location_{{Entity:Description}}\r\n\r\nResult: Location_US East");
			this.toolTip.SetToolTip(this.pbxTemplateWSNameTip, "Syntax to enable a dynamic Worksheet Name using dimension members:\r\n\r\n{{Dimension: PropertyName}}\r\n\r\nExample: Location_{{Entity:Description}}\r\n\r\nResult: Location_US East");
			// Must come before BuildTree, which reads FixedFilters, Email, Reports and Workbooks
			// from currentBook.
			this.currentBook = this.LoadBookPublish();
			this.BuildTree();
			this.treeViewBook.ExpandAll();
		}

		private void BuildTree()
		{
			// Builds the root "Book" node with four children in fixed order: Fixed Filters, Email,
			// Reports and Workbooks; the string keys given to Nodes.Add are what Nodes[key]
			// lookups later match.
			TreeNode node = this.treeViewBook.Nodes.Add("Book", "Book");
			dFBookPublisherNode dfbookPublisherNode = new dFBookPublisherNode();
			dfbookPublisherNode.NodeType = "Book";
			dfbookPublisherNode.Node = this.currentBook;
			node.Tag = dfbookPublisherNode;
			TreeNode treeNode = node.Nodes.Add("BookFixedFilters", "Fixed Filters");
			dfbookPublisherNode = new dFBookPublisherNode();
			dfbookPublisherNode.NodeType = "BookFixedFilters";
			dfbookPublisherNode.Node = this.currentBook.FixedFilters;
			treeNode.Tag = dfbookPublisherNode;
			TreeNode treeNode2 = node.Nodes.Add("BookEmail", "Email");
			dfbookPublisherNode = new dFBookPublisherNode();
			dfbookPublisherNode.NodeType = "BookEmail";
			dfbookPublisherNode.Node = this.currentBook.Email;
			treeNode2.Tag = dfbookPublisherNode;
			TreeNode treeNode3 = node.Nodes.Add("Reports", "Reports");
			dfbookPublisherNode = new dFBookPublisherNode();
			dfbookPublisherNode.NodeType = "Reports";
			// The Reports group's tag holds a new dFBookReport rather than the book's collection,
			// so code needing the book climbs to the root node's tag instead.
			dfbookPublisherNode.Node = new dFBookReport();
			treeNode3.Tag = dfbookPublisherNode;
			foreach (object obj in this.currentBook.Reports)
			{
				// Reports is enumerated as DictionaryEntry items, so each report is taken from the
				// entry's Value.
				DictionaryEntry dictionaryEntry = (DictionaryEntry)obj;
				dFBookReport report = (dFBookReport)dictionaryEntry.Value;
				// The label joins path, file and sheet; for example WorkbookPath "C:\Reports",
				// WorkbookName "Sales.xlsx" and SheetName "Q1" give "[C:\Reports\Sales.xlsx]Q1".
				string text = "[" + report.WorkbookPath + "\\" + report.WorkbookName + "]" + report.SheetName;
				// Passes -1 for the position, where the insert handlers pass a sibling index
				// instead.
				this.AddReportNode(text, treeNode3, report, -1);
			}
			TreeNode treeNode4 = node.Nodes.Add("Workbooks", "Workbooks");
			dfbookPublisherNode = new dFBookPublisherNode();
			dfbookPublisherNode.NodeType = "Workbooks";
			dfbookPublisherNode.Node = new dFBookReport();
			treeNode4.Tag = dfbookPublisherNode;
			foreach (object obj2 in this.currentBook.Workbooks)
			{
				dFBookWorkbook node2 = (dFBookWorkbook)((DictionaryEntry)obj2).Value;
				TreeNode treeNode5 = this.AddWorkbookNode(treeNode4, node2, -1);
				foreach (KeyValuePair<string, dFDynamicFilter> keyValuePair in node2.DynamicFilters)
				{
					// The lookup depends on AddWorkbookNode having created a child keyed
					// "WBDynamicFilters_" plus the workbook's GUID; Nodes[key] yields null when no
					// child has that key.
					this.AddDynamicFilterNode(treeNode5.Nodes["WBDynamicFilters_" + node2.GUID], keyValuePair.Value, -1);
				}
				foreach (object obj3 in node2.Reports)
				{
					dFBookReport workbookReport = (dFBookReport)((DictionaryEntry)obj3).Value;
					string text2 = "[" + workbookReport.WorkbookPath + "\\" + workbookReport.WorkbookName + "]" + workbookReport.SheetName;
					// Same pattern as above, using the child keyed "WBReports_" plus the GUID, so
					// each workbook's reports sit under their own workbook node.
					this.AddReportNode(text2, treeNode5.Nodes["WBReports_" + node2.GUID], workbookReport, -1);
				}
			}
			treeNode4.ExpandAll();
		}

		private void OnTreeMouseDown(object sender, MouseEventArgs e)
		{
			// Only a right click opens a menu; other buttons leave selection to the TreeView's
			// default handling.
			if (e.Button != MouseButtons.Right)
			{
				return;
			}
			TreeNode nodeAt = this.treeViewBook.GetNodeAt(e.X, e.Y);
			// The node under the pointer is selected first, so a right click on empty space clears
			// the selection before returning.
			this.treeViewBook.SelectedNode = nodeAt;
			if (nodeAt == null)
			{
				return;
			}
			// The cast assumes every node's Tag is a dFBookPublisherNode, as BuildTree and the add
			// handlers set it.
			string nodeType = ((dFBookPublisherNode)nodeAt.Tag).NodeType;
			ContextMenuStrip contextMenuStrip;
			ToolStripMenuItem toolStripMenuItem;
			// Node types with no case here, such as Book, BookFixedFilters and BookEmail, get no
			// menu; a new ContextMenuStrip is built on each right click.
			switch (nodeType)
			{
				case "Workbooks":
					contextMenuStrip = new ContextMenuStrip();
					toolStripMenuItem = new ToolStripMenuItem("Add Workbook", resources.iAdd, new EventHandler(this.OnAddWorkbookClick));
					contextMenuStrip.Items.Add(toolStripMenuItem);
					// The clicked node is stored on the item so the click handler knows which node
					// it acts on.
					toolStripMenuItem.Tag = nodeAt;
					contextMenuStrip.Show(this.treeViewBook, new Point(e.X, e.Y));
					return;
				case "WBDynamicFilters":
					contextMenuStrip = new ContextMenuStrip();
					toolStripMenuItem = new ToolStripMenuItem("Add Dynamic Filter", resources.iAdd, new EventHandler(this.AddDynamicFilterClick));
					contextMenuStrip.Items.Add(toolStripMenuItem);
					toolStripMenuItem.Tag = nodeAt;
					contextMenuStrip.Show(this.treeViewBook, new Point(e.X, e.Y));
					return;
				case "Reports":
				case "WBReports":
					contextMenuStrip = new ContextMenuStrip();
					toolStripMenuItem = new ToolStripMenuItem("Add Worksheet(s)", resources.iAdd, new EventHandler(this.AddReportClick));
					contextMenuStrip.Items.Add(toolStripMenuItem);
					toolStripMenuItem.Tag = nodeAt;
					contextMenuStrip.Show(this.treeViewBook, new Point(e.X, e.Y));
					return;
				case "Workbook":
					contextMenuStrip = new ContextMenuStrip();
					toolStripMenuItem = new ToolStripMenuItem("Insert Workbook", resources.iAdd, new EventHandler(this.OnInsertWorkbookClick));
					contextMenuStrip.Items.Add(toolStripMenuItem);
					toolStripMenuItem.Tag = nodeAt;
					toolStripMenuItem = new ToolStripMenuItem("Delete Workbook", resources.iDelete, new EventHandler(this.OnDeleteWorkbookClick));
					contextMenuStrip.Items.Add(toolStripMenuItem);
					toolStripMenuItem.Tag = nodeAt;
					contextMenuStrip.Show(this.treeViewBook, new Point(e.X, e.Y));
					return;
				case "Worksheet":
					contextMenuStrip = new ContextMenuStrip();
					toolStripMenuItem = new ToolStripMenuItem("Insert Worksheet", resources.iAdd, new EventHandler(this.InsertReportClick));
					contextMenuStrip.Items.Add(toolStripMenuItem);
					toolStripMenuItem.Tag = nodeAt;
					toolStripMenuItem = new ToolStripMenuItem("Delete Worksheet", resources.iDelete, new EventHandler(this.RemoveReportClick));
					contextMenuStrip.Items.Add(toolStripMenuItem);
					toolStripMenuItem.Tag = nodeAt;
					contextMenuStrip.Show(this.treeViewBook, new Point(e.X, e.Y));
					return;
				case "WBDynamicFilter":
					contextMenuStrip = new ContextMenuStrip();
					toolStripMenuItem = new ToolStripMenuItem("Insert Dynamic Filter", resources.iAdd, new EventHandler(this.InsertDynamicFilterClick));
					contextMenuStrip.Items.Add(toolStripMenuItem);
					toolStripMenuItem.Tag = nodeAt;
					toolStripMenuItem = new ToolStripMenuItem("Delete Dynamic Filter", resources.iDelete, new EventHandler(this.RemoveDynamicFilterClick));
					contextMenuStrip.Items.Add(toolStripMenuItem);
					toolStripMenuItem.Tag = nodeAt;
					contextMenuStrip.Show(this.treeViewBook, new Point(e.X, e.Y));
					return;
			}
		}

		/// <summary>
		/// Appends a workbook when right-clicking the Workbooks group: the group's Parent is the
		/// root, whose tag holds the book.
		/// </summary>
		private void OnAddWorkbookClick(object sender, EventArgs e)
		{
			TreeNode tag = (TreeNode)((ToolStripMenuItem)sender).Tag;
			dFBook dfbook = (dFBook)((dFBookPublisherNode)tag.Parent.Tag).Node;
			dFBookWorkbook dfbookWorkbook = new dFBookWorkbook();
			// A fresh GUID is both the workbook's key in Workbooks and the suffix of its child
			// node keys, so delete and child lookups find the right entries.
			dfbookWorkbook.GUID = Guid.NewGuid().ToString();
			dfbook.Workbooks.Add(dfbookWorkbook.GUID, dfbookWorkbook);
			TreeNode treeNode = this.AddWorkbookNode(tag, dfbookWorkbook, -1);
			tag.ExpandAll();
			if (treeNode != null)
			{
				this.treeViewBook.SelectedNode = treeNode;
			}
		}

		/// <summary>
		/// Here the clicked node is a single Workbook, so the book is two levels up: Workbook, then
		/// the Workbooks group, then the root.
		/// </summary>
		private void OnInsertWorkbookClick(object sender, EventArgs e)
		{
			TreeNode tag = (TreeNode)((ToolStripMenuItem)sender).Tag;
			dFBook dfbook = (dFBook)((dFBookPublisherNode)tag.Parent.Parent.Tag).Node;
			TreeNode parent = tag.Parent;
			dFBookWorkbook dfbookWorkbook = new dFBookWorkbook();
			dfbookWorkbook.GUID = Guid.NewGuid().ToString();
			// Uses the clicked node's index for both the collection and the tree, so the new
			// workbook lands just before it in both; clicking the third workbook (index 2) puts
			// the new one at 2 and moves the clicked one to 3.
			dfbook.Workbooks.Insert(tag.Index, dfbookWorkbook.GUID, dfbookWorkbook);
			TreeNode treeNode = this.AddWorkbookNode(parent, dfbookWorkbook, tag.Index);
			parent.ExpandAll();
			if (treeNode != null)
			{
				this.treeViewBook.SelectedNode = treeNode;
			}
		}

		/// <summary>
		/// Removes the workbook by its GUID key from the book, then drops its tree node, which
		/// takes the workbook's filter and report child nodes with it.
		/// </summary>
		private void OnDeleteWorkbookClick(object sender, EventArgs e)
		{
			TreeNode tag = (TreeNode)((ToolStripMenuItem)sender).Tag;
			dFBook dfbook = (dFBook)((dFBookPublisherNode)tag.Parent.Parent.Tag).Node;
			dFBookWorkbook dfbookWorkbook = (dFBookWorkbook)((dFBookPublisherNode)tag.Tag).Node;
			dfbook.Workbooks.Remove(dfbookWorkbook.GUID);
			this.treeViewBook.Nodes.Remove(tag);
		}
	}
}
