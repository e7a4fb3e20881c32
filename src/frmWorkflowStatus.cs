/*
 * Shows one workflow instance as a tree of tasks and their assignment levels, and lets a workflow
 * administrator change assignments, users and approval levels. dFLoad stores the workflow,
 * instance, model and state, fills both image lists and calls dFClear, which asks the server for
 * the details and rebuilds the header fields, the filter text, the users grid and the tree.
 * Selecting a node fills the right-hand panes from the dFWorkflowTask kept in the node's Tag.
 * Right-clicking builds a context menu whose handlers send an XML request through
 * dFWSActions.WorkflowAction and, on a "Success" reply, call dFClear again with the name of the
 * node to reselect. Task nodes are named by TaskGUID and assignment nodes by
 * "TaskGUID:AssignmentId:AssignmentType", and dFNodeExpanded carries the expand state of task
 * nodes across rebuilds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Security;
using System.Windows.Forms;
using System.Xml;

namespace pelroNix
{
    public class frmWorkflowStatus : Form
    {
        /// <summary>
        /// State codes compared against the numeric State values read from the server rows. A
        /// completed or rejected task blocks the right-click menu, a completed assignment gets no
        /// user or level removal items, and a pending approval state adds Approve and Reject.
        /// </summary>
        private const int dFStateCompleted = 2;
        private const int dFStateRejected = 3;
        private const int dFStatePendingApproval = 4;

        /// <summary>
        /// Zero means the form has not been scaled yet. dFSetSize fills it once, and the UserId
        /// column width is multiplied by it.
        /// </summary>
        private float dFScaling = 0f;
        /// <summary>
        /// Decides whether the Refresh button shows (InProgress only) and whether right-click menus
        /// are offered (InProgress or Paused only).
        /// </summary>
        private WorkflowState dFWorkflowState;

        /// <summary>
        /// Text built in dFClear from the request member filters and shown in the instructions pane
        /// when the Start node is selected.
        /// </summary>
        private string dFFilters;
        /// <summary>
        /// Holds the slicer built from the workflow filters in dFClear. AfterSelect evaluates
        /// instruction text against it, so it must be set by a successful dFClear before a task
        /// node is selected.
        /// </summary>
        private dFCurrentView dFCV;
        /// <summary>
        /// Calendar taken from the first filter member whose dimension is the time dimension; stays
        /// null when no filter member is in that dimension.
        /// </summary>
        private dFTime dFTC;

        /// <summary>
        /// When false, tvWorkflow_MouseDown returns before any menu is built, so the form is
        /// read-only.
        /// </summary>
        private bool dFWorkflowAdmin;

        /// <summary>
        /// Passed to dFU.dFScaleFormToScreenSize, which takes the height before the width.
        /// </summary>
        private int dFMinimumWidth = 700;
        private int dFMinimumHeight = 1080;

        /// <summary>
        /// Filled by the out parameters of dFScaleFormToScreenSize. A height value other than 1.0
        /// makes the Shown handler rescale the tree rows, the Refresh button and the node images.
        /// </summary>
        private float dFOriginalWidth = 1.0f;
        private float dFOriginalHeight = 1.0f;

        /// <summary>
        /// Workflow label and instance id go, escaped, into every server request; the model selects
        /// the dimension table used by Add Assignment.
        /// </summary>
        private string dFWorkflow = "";
        private string dFInstanceId = "";
        private string dFModel = "";

        #region Component Designer generated code

        //Required by the Component Designer
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Top-level nodes are tasks and their children are assignment levels; every node's Tag
        /// holds a dFWorkflowTask.
        /// </summary>
        private System.Windows.Forms.TreeView tvWorkflow;
        /// <summary>
        /// State image list indexed by node kind: 0 to 4 for the task types Start, Assignment,
        /// Process, BusinessRule and End, 5 for an assigned-to child and 6 for an approval-level
        /// child.
        /// </summary>
        private System.Windows.Forms.ImageList imgsWorkflow;
        /// <summary>
        /// Image list indexed directly by the numeric State of a task or assignment, so the order
        /// in which images are added must not change.
        /// </summary>
        private System.Windows.Forms.ImageList imgWorkflow;
        private System.Windows.Forms.Panel pnlHeader;
        private System.Windows.Forms.Label lblWorkflow;
        private System.Windows.Forms.TextBox txtWorkflow;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.GroupBox grbUsers;
        /// <summary>
        /// Bound to the DF_UserAssignments table; AfterSelect narrows it to one assignment level
        /// through its DefaultView row filter.
        /// </summary>
        private System.Windows.Forms.DataGridView dgvUsers;
        private System.Windows.Forms.Label lblTargetEndDate;
        private System.Windows.Forms.TextBox txtTargetEndDate;
        private System.Windows.Forms.Label lblInstance;
        private System.Windows.Forms.TextBox txtInstance;
        private System.Windows.Forms.Panel pnlAssignApproveInfo;
        private System.Windows.Forms.TextBox txtCompletedOn;
        private System.Windows.Forms.Label lblCompletedOn;
        private System.Windows.Forms.Label lblCompletedBy;
        private System.Windows.Forms.TextBox txtCompletedBy;
        private System.Windows.Forms.GroupBox grbComments;
        private System.Windows.Forms.TextBox txtComments;
        private System.Windows.Forms.Label lblLabel;
        private System.Windows.Forms.GroupBox grbInstructions;
        private System.Windows.Forms.RichTextBox txtInstructions;
        private System.Windows.Forms.Button btnRefresh;

        #endregion Component Designer generated code

        /// <summary>
        /// Keyed by task node Name (the TaskGUID). An entry is added only for tasks that have at
        /// least one assignment row, the expand and collapse handlers only update existing entries,
        /// and the dictionary outlives each dFClear rebuild so expanded tasks reopen.
        /// </summary>
        private Dictionary<string, bool> dFNodeExpanded = new Dictionary<string, bool>();

        #region Constructor
        public frmWorkflowStatus()
        {
            // InitializeComponent also wires the tree, Shown, Resize and button handlers.
            InitializeComponent();

            this.Icon = Properties.Resources.pelronix_01;
        }
        #endregion Constructor

        #region dFLoad
        /// <summary>
        /// Entry point that must be called before the form is used; the handlers and every dFClear
        /// rebuild read the fields stored here.
        /// </summary>
        public void dFLoad(string sWorkflow, string sInstanceId, string sModel, WorkflowState oState, bool bIsWorkflowAdmin)
        {
            dFWorkflow = sWorkflow;
            dFInstanceId = sInstanceId;
            dFModel = sModel;
            dFWorkflowState = oState;
            dFWorkflowAdmin = bIsWorkflowAdmin;

            // The designer gives lblLabel a single border; it is removed at load time.
            lblLabel.BorderStyle = BorderStyle.None;

            // The designer hides Refresh, so it only appears for a workflow that is in progress.
            if (dFWorkflowState == WorkflowState.InProgress)
            {
                this.btnRefresh.Visible = true;
            }

            txtWorkflow.Text = sWorkflow;

            // Clearing first keeps a second dFLoad call from appending duplicates, which would
            // shift every index the nodes rely on.
            imgsWorkflow.Images.Clear();

            // Add order fixes the indexes: 0 Start, 1 Assignment, 2 Process, 3 BusinessRule, 4
            // End, 5 assigned-to child, 6 approval-level child.
            imgsWorkflow.Images.Add(Properties.Resources.not_running);
            imgsWorkflow.Images.Add(Properties.Resources.running);
            imgsWorkflow.Images.Add(Properties.Resources.completed);
            imgsWorkflow.Images.Add(Properties.Resources.paused);
            imgsWorkflow.Images.Add(Properties.Resources.waiting2);
            imgsWorkflow.Images.Add(Properties.Resources.group);
            imgsWorkflow.Images.Add(Properties.Resources.layer);

            imgWorkflow.Images.Clear();

            // The image at index n stands for state n, so these seven entries cover state values 0
            // to 6; waiting3 and running_blue each appear twice. The Shown handler repeats this
            // list in the same order.
            imgWorkflow.Images.Add(Properties.Resources.not_running_blue);
            imgWorkflow.Images.Add(Properties.Resources.waiting3);
            imgWorkflow.Images.Add(Properties.Resources.running_blue);
            imgWorkflow.Images.Add(Properties.Resources.completed_blue);
            imgWorkflow.Images.Add(Properties.Resources.waiting3);
            imgWorkflow.Images.Add(Properties.Resources.running_blue);
            imgWorkflow.Images.Add(Properties.Resources.alert);

            // Each node's StateImageIndex carries the type icon from imgsWorkflow, and ImageIndex
            // carries the state icon from imgWorkflow.
            tvWorkflow.CheckBoxes = false;
            tvWorkflow.StateImageList = imgsWorkflow;
            tvWorkflow.ImageList = imgWorkflow;

            // An empty target rebuilds the tree without selecting any node.
            dFClear("");
        }
        #endregion dFLoad

        #region dFClear
        /// <summary>
        /// Reloads everything from the server and is the refresh step after every successful menu
        /// action. dFToTaskGUID is a node Name to select afterwards, either a TaskGUID or
        /// "TaskGUID:AssignmentId:AssignmentType"; empty selects nothing and a name that is not
        /// found also leaves nothing selected.
        /// </summary>
        void dFClear(string dFToTaskGUID)
        {
            txtWorkflow.Text = dFWorkflow;

            // Both panes stay hidden until a node selection shows them again.
            grbUsers.Visible = false;
            pnlAssignApproveInfo.Visible = false;

            // The workflow label and instance id are escaped into attribute values, so a quote or
            // ampersand in either reaches the server as it is. The server reply is turned into
            // a DataSet; an "ErrorDataSet" reply leaves the tree empty, because the nodes are
            // cleared before the check.
            string dFXmlIn = string.Format("<workflow label=\"{0}\" instanceid=\"{1}\"/>", SecurityElement.Escape(dFWorkflow), SecurityElement.Escape(dFInstanceId));
            DataSet dFDS = dFWSActions.XMLLoadDS(dFWSActions.WorkflowAction("WorkflowDetails", dFXmlIn));

            tvWorkflow.Nodes.Clear();

            if (dFU.dFEquals(dFDS.DataSetName, "ErrorDataSet") == false)
            {
                DataTable dFDT;

                // Only the first DF_Workflow row is read, so a successful reply must carry at
                // least one row; its Filters column holds XML with requestmemberfilters/member
                // elements, each with a label attribute.
                dFDT = dFDS.Tables["DF_Workflow"];
                txtInstance.Text = dFDT.Rows[0]["InstanceName"].ToString();
                txtTargetEndDate.Text = dFDT.Rows[0]["TargetEndDate"].ToString();

                XmlDocument dFXML = new XmlDocument();
                dFXML.LoadXml(dFDT.Rows[0]["Filters"].ToString());

                XmlNodeList dFSM = dFXML.SelectNodes("//requestmemberfilters/member");
                // dFCV starts with only the time dimension of the current application's view;
                // dFView2 gathers the filter members by dimension and is copied into dFCV after
                // the loop.
                dFCV = new dFCurrentView();
                dFCV.dFTimeDimension = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFCV.dFTimeDimension;

                dFCurrentView dFView2 = new dFCurrentView();
                dFView2.dFTimeDimension = dFCV.dFTimeDimension;

                // Reset so a rebuild does not carry a calendar or filter text over from the
                // previous load.
                dFTC = null;
                dFFilters = "";

                // Each member label becomes a dFMember grouped under its Dimension in
                // dFView2.Slicer. The first member of a new dimension also appends a line "Dim:
                // {{Dim:Label}}" to dFFilters, after a blank line when text already exists. For
                // members in Region, Region and Product the text becomes "Region:
                // {{Region:Label}}", a blank line, then "Product: {{Product:Label}}", and the
                // Region list holds two members.
                for (int i = 0; i < dFSM.Count; i++)
                {
                    dFMember dFM = new dFMember();

                    string dFLabel = dFSM[i].Attributes.GetNamedItem("label").Value;

                    dFM.SetLabelAndHierarchy(dFLabel);

                    if (dFU.dFEquals(dFM.Dimension, dFView2.dFTimeDimension))
                    {
                        dFM.DimensionType = "Time";

                        // Only the first time-dimension member picks the calendar, looked up by
                        // its Hierarchy in the application's calendar info.
                        if (dFTC == null)
                        {
                            dFTC = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].CalendarInfo.TimeCalendars[dFM.Hierarchy];
                        }
                    }

                    if (dFView2.Slicer.ContainsKey(dFM.Dimension) == false)
                    {
                        if (dFU.dFEquals(dFFilters, "") == false)
                        {
                            dFFilters = string.Concat(dFFilters, "\r\n\r\n");
                        }

                        dFFilters = ("" + dFFilters + dFM.Dimension + ": {{" + dFM.Dimension + ":Label}}");

                        dFView2.Slicer.Add(dFM.Dimension, new CloneableList<dFMember>());
                    }

                    dFView2.Slicer[dFM.Dimension].Add(dFM);
                }

                // Copies the grouped members into dFCV, which later evaluations read.
                dFU.dFCopyCurrentViewFromSlicer(dFCV, dFView2.Slicer);

                // The placeholder text is passed through dFReportCommon.HeaderStringEvaluate with
                // dFCV.Slicer and dFTC, and the returned text replaces dFFilters for display under
                // the Start node.
                dFFilters = dFReportCommon.HeaderStringEvaluate(dFGlobals.dFCurrentApplication, "", dFFilters, dFCV.Slicer, dFTC, false);

                // Each rebuild binds a new table, so any row filter set by an earlier selection is
                // dropped until AfterSelect runs again.
                dgvUsers.DataSource = dFDS.Tables["DF_UserAssignments"];
                Helpers.GridColumns.Keep(dgvUsers);
                // These key columns stay in the table because the AfterSelect row filter compares
                // on them.
                this.dgvUsers.Columns["TaskGUID"].Visible = false;
                this.dgvUsers.Columns["AssignmentId"].Visible = false;
                this.dgvUsers.Columns["AssignmentType"].Visible = false;
                // The Shown handler sets this width again after scaling is known.
                this.dgvUsers.Columns["UserId"].Width = (int)(230 * dFScaling);

                TreeNode dFTVn = null;

                // One row per task and assignment pair. Rows of the same task must be consecutive,
                // because a new task node starts whenever a row's Label differs from the previous
                // row's.
                dFDT = dFDS.Tables["DF_WorkflowTasks"];

                string dFTaskLabel;
                string dFTaskType = "";
                string dFTaskLabelOld = "";
                string dFAssignmentLabel;
                string dFAssignmentType;
                string dFTaskGUID = "";

                int dFTaskState;
                int dFAssignmentState;
                int dFAssignmentId;

                // Assignment rows attach to dFTVn, the task node created last. Rows (Review, A0),
                // (Review, A1), (Approve, no assignment type) give a Review node with two children
                // and an Approve node with none.
                for (int i = 0; i < dFDT.Rows.Count; i++)
                {
                    dFTaskLabel = dFDT.Rows[i]["Label"].ToString();

                    // Grouping is by Label: adjacent rows with the same Label go under one task
                    // node, which takes TaskGUID, Type and State from the first of them.
                    if (dFU.dFEquals(dFTaskLabel, dFTaskLabelOld) == false)
                    {
                        dFTaskGUID = dFDT.Rows[i]["TaskGUID"].ToString();
                        dFTaskType = dFDT.Rows[i]["Type"].ToString();
                        dFAssignmentLabel = dFDT.Rows[i]["AssignmentLabel"].ToString();

                        // Convert.ToInt32 throws a FormatException if the State column is not an
                        // integer.
                        dFTaskState = Convert.ToInt32(dFDT.Rows[i]["State"].ToString());

                        dFTVn = tvWorkflow.Nodes.Add(dFTaskLabel);
                        // The TaskGUID name lets Nodes.Find reselect the task and keys its entry
                        // in dFNodeExpanded.
                        dFTVn.Name = dFTaskGUID;
                        // AssignmentType is not set on a task node's Tag; AfterSelect and
                        // tvWorkflow_MouseDown tell task nodes from assignment nodes by comparing
                        // it with the empty string.
                        dFTVn.Tag = new dFWorkflowTask()
                        {
                            TaskGUID = dFTaskGUID,
                            Type = dFTaskType,
                            State = dFTaskState,
                            AssignmentTuple = dFAssignmentLabel,
                            Comments = dFDT.Rows[i]["Instructions"].ToString()
                        };
                        // The state number is used directly as the imgWorkflow index.
                        dFTVn.SelectedImageIndex = dFTaskState;
                        dFTVn.ImageIndex = dFTaskState;

                        // A type outside these five leaves StateImageIndex at its default.
                        if (dFU.dFEquals(dFTaskType, "Start"))
                        {
                            dFTVn.StateImageIndex = 0;
                        }
                        else if (dFU.dFEquals(dFTaskType, "Assignment"))
                        {
                            dFTVn.StateImageIndex = 1;
                        }
                        else if (dFU.dFEquals(dFTaskType, "Process"))
                        {
                            dFTVn.StateImageIndex = 2;
                        }
                        else if (dFU.dFEquals(dFTaskType, "BusinessRule"))
                        {
                            dFTVn.StateImageIndex = 3;
                        }
                        else if (dFU.dFEquals(dFTaskType, "End"))
                        {
                            dFTVn.StateImageIndex = 4;
                        }
                    }

                    // A row with an empty AssignmentType adds no child, so a task with no
                    // assignments still gets its node.
                    dFAssignmentType = dFDT.Rows[i]["AssignmentType"].ToString();

                    if (dFU.dFEquals(dFAssignmentType, "") == false)
                    {
                        dFAssignmentLabel = dFDT.Rows[i]["AssignmentLabel"].ToString();
                        dFAssignmentState = Convert.ToInt32(dFDT.Rows[i]["AssignmentState"].ToString());
                        dFAssignmentId = Convert.ToInt32(dFDT.Rows[i]["AssignmentId"].ToString());

                        TreeNode dFTVn2;
                        // "A0" is the assigned-to level; any other code becomes an approval label
                        // by replacing "A", so "A2" on "Sales" reads "Sales - Approval Level 2".
                        if (dFU.dFEquals(dFAssignmentType, "A0"))   // Assignment
                        {
                            dFTVn2 = dFTVn.Nodes.Add(string.Concat(dFAssignmentLabel, " - Assigned to"));
                            dFTVn2.StateImageIndex = 5;
                        }
                        else
                        {
                            dFTVn2 = dFTVn.Nodes.Add(string.Concat(dFAssignmentLabel, " - ", dFAssignmentType.Replace("A", "Approval Level ")));
                            dFTVn2.StateImageIndex = 6;
                        }
                        // A task GUID "abc", id 7 and type "A1" give the name "abc:7:A1"; the menu
                        // handlers and Refresh build the same string to reselect this node after a
                        // rebuild.
                        dFTVn2.Name = "" + dFTaskGUID + ":" + dFAssignmentId.ToString() + ":" + dFAssignmentType;

                        // The parent's saved expand state is restored here, so only tasks with
                        // children are tracked; a task seen for the first time is recorded as
                        // collapsed.
                        if (dFNodeExpanded.ContainsKey(dFTVn.Name))
                        {
                            if (dFNodeExpanded[dFTVn.Name])
                            {
                                dFTVn.Expand();
                            }
                        }
                        else
                        {
                            dFNodeExpanded.Add(dFTVn.Name, false);
                        }
                        
                        // The assignment's own state picks its imgWorkflow icon.
                        dFTVn2.SelectedImageIndex = dFAssignmentState;
                        dFTVn2.ImageIndex = dFAssignmentState;
                        // The child's Tag copies the parent task's GUID and Type. Comment line
                        // breaks become "\r\n" so the multiline comments box splits them into
                        // lines.
                        dFTVn2.Tag = new dFWorkflowTask()
                        {
                            TaskGUID = dFTaskGUID,
                            Type = dFTaskType,
                            AssignmentType = dFAssignmentType,
                            AssignmentId = dFAssignmentId,
                            AssignmentTuple = dFAssignmentLabel,
                            State = dFAssignmentState,
                            ExecutedOn = dFDT.Rows[i]["ExecutedOn"].ToString(),
                            ExecutedBy = dFDT.Rows[i]["ExecutedBy"].ToString(),
                            Comments = dFDT.Rows[i]["Comments"].ToString().Replace("\n", "\r\n")
                        };
                    }

                    // Remembered so the next row can tell whether it starts a new task.
                    dFTaskLabelOld = dFTaskLabel;
                }

                if (dFU.dFEquals(dFToTaskGUID, ""))
                {
                }
                else
                {
                    // Searching all children matches the Name at any level; the first match is
                    // selected, which raises AfterSelect, and is scrolled into view.
                    TreeNode[] dFTVNs = tvWorkflow.Nodes.Find(dFToTaskGUID, true);
                    if (dFTVNs.Length != 0)
                    {
                        tvWorkflow.SelectedNode = dFTVNs[0];
                        dFTVNs[0].EnsureVisible();
                    }
                }

                // Focus returns to the tree after every rebuild, including those that follow a
                // menu action.
                tvWorkflow.Focus();
            }
        }
        #endregion dFClear

        #region frmWorkflowStatus_Shown
        /// <summary>
        /// dFSetSize runs first so the scaling values exist before they are used below.
        /// </summary>
        private void frmWorkflowStatus_Shown(object sender, EventArgs e)
        {
            dFSetSize();

            if (dFOriginalHeight != 1.0f)
            {
                // Row height is the designer's 16 scaled by the width factor.
                tvWorkflow.ItemHeight = (int)(16 * dFOriginalWidth);
                Helpers.ControlScaler.ScaleControl(this.btnRefresh, dFOriginalHeight);

                imgWorkflow.ImageSize = new Size((int)(16 * dFScaling), (int)(16 * dFOriginalWidth));

                // Changing ImageSize empties an ImageList, so the state icons are added again in
                // the same order as in dFLoad to keep the index equal to the state.
                imgWorkflow.Images.Clear();

                imgWorkflow.Images.Add(Properties.Resources.not_running_blue);
                imgWorkflow.Images.Add(Properties.Resources.waiting3);
                imgWorkflow.Images.Add(Properties.Resources.running_blue);
                imgWorkflow.Images.Add(Properties.Resources.completed_blue);
                imgWorkflow.Images.Add(Properties.Resources.waiting3);
                imgWorkflow.Images.Add(Properties.Resources.running_blue);
                imgWorkflow.Images.Add(Properties.Resources.alert);
            }

            // The grid has columns only after dFClear has bound data; after an error reply there
            // is no UserId column to resize.
            if (this.dgvUsers.ColumnCount > 0)
            {
                this.dgvUsers.Columns["UserId"].Width = (int)(230 * dFScaling);
            }
        }
        #endregion frmWorkflowStatus_Shown

        #region frmWorkflowStatus_Resize
        /// <summary>
        /// After the first scaling dFSetSize does nothing, so later resizes change nothing here.
        /// </summary>
        private void frmWorkFlowStatus_Resize(object sender, System.EventArgs e)
        {
            dFSetSize();
        }
        #endregion frmWorkflowStatus_Resize

        #region dFSetSize
        /// <summary>
        /// Whichever of Resize or Shown comes first scales the form to the screen, and the out
        /// values fill dFScaling, dFOriginalWidth and dFOriginalHeight. If the call leaves
        /// dFScaling at zero, the next call tries again.
        /// </summary>
        void dFSetSize()
        {
            if (dFScaling == 0f)
            {
                dFU.dFScaleFormToScreenSize(this, dFMinimumHeight, dFMinimumWidth, out dFScaling, out dFOriginalWidth, out dFOriginalHeight);
            }
        }
        #endregion dFSetSize

        #region btnOK_Click
        private void btnOK_Click(object sender, EventArgs e)
        {
            // The designer also gives this button a DialogResult of OK.
            this.Close();
        }
        #endregion btnOK_Click

        #region tvWorkflow_AfterSelect
        /// <summary>
        /// Task nodes show the label and instructions; assignment nodes show the users of that
        /// level, who completed it and when, and its comments.
        /// </summary>
        private void tvWorkflow_AfterSelect(object sender, TreeViewEventArgs e)
        {
            dFWorkflowTask dFW = ((dFWorkflowTask)(tvWorkflow.SelectedNode.Tag));

            if (dFU.dFEquals(dFW.AssignmentType, ""))
            {
                grbInstructions.Text = " Instructions ";
                txtInstructions.Text = "";
                // The task's Type decides the caption, the label and which text fills the
                // instructions pane.
                switch (dFW.Type)
                {
                    case "BusinessRule":
                        {
                            lblLabel.Text = string.Concat("Business Rule: ", dFW.AssignmentTuple);
                            // Comments on a task node hold the Instructions column, evaluated
                            // against the filter slicer and calendar.
                            txtInstructions.Text = dFReportCommon.HeaderStringEvaluate(dFGlobals.dFCurrentApplication, "", dFW.Comments, dFCV.Slicer, dFTC, false);
                            grbInstructions.Visible = true;
                            break;
                        }

                    case "Start":
                        {
                            // The Start node shows the evaluated filter text under a different
                            // caption.
                            grbInstructions.Text = " Workflow Filters ";
                            txtInstructions.Text = dFFilters;
                            grbInstructions.Visible = true;
                            lblLabel.Text = tvWorkflow.SelectedNode.Text;
                            break;
                        }

                    case "End":
                        {
                            // End has no instructions, so the pane is hidden.
                            grbInstructions.Visible = false;
                            lblLabel.Text = tvWorkflow.SelectedNode.Text;
                            break;
                        }

                    default:
                        {
                            lblLabel.Text = tvWorkflow.SelectedNode.Text;
                            txtInstructions.Text = dFReportCommon.HeaderStringEvaluate(dFGlobals.dFCurrentApplication, "", dFW.Comments, dFCV.Slicer, dFTC, false);
                            grbInstructions.Visible = true;
                            break;
                        }
                }

                grbComments.Visible = false;

                grbUsers.Visible = false;
                pnlAssignApproveInfo.Visible = false;
            }
            else
            {
                // A task type other than these three leaves lblLabel as the previous selection set
                // it.
                switch (dFW.Type)
                {
                    case "BusinessRule":
                        {
                            lblLabel.Text = string.Concat("Business Rule: ", dFW.AssignmentTuple);
                            break;
                        }

                    case "Process":
                        {
                            lblLabel.Text = tvWorkflow.SelectedNode.Text;
                            break;
                        }
                    case "Assignment":
                        {
                            lblLabel.Text = dFW.AssignmentTuple;
                            break;
                        }
                }


                // The cast relies on dFClear having bound a DataTable. With task "abc", id 7 and
                // type "A1" the filter reads [TaskGUID] = 'abc' AND [AssignmentId] = 7 AND
                // [AssignmentType] = 'A1', so the grid lists only that level's users.
                DataView dFFilter = ((DataTable)dgvUsers.DataSource).DefaultView;

                string[] dFXs = {"[TaskGUID] = '",
                                      dFW.TaskGUID,
                                      "' AND [AssignmentId] = ",
                                      dFW.AssignmentId.ToString(),
                                      " AND [AssignmentType] = '",
                                      dFW.AssignmentType,
                                      "'"};
                dFFilter.RowFilter = string.Concat(dFXs);

                txtCompletedBy.Text = dFW.ExecutedBy;
                txtCompletedOn.Text = dFW.ExecutedOn;
                txtComments.Text = dFW.Comments;

                this.dgvUsers.Columns["TaskGUID"].Visible = false;
                this.dgvUsers.Columns["AssignmentType"].Visible = false;

                grbUsers.Visible = true;
                pnlAssignApproveInfo.Visible = true;
                grbComments.Visible = true;

                // The instructions pane and the users pane sit in the same place, so only one of
                // them is visible at a time.
                grbInstructions.Visible = false;
            }
        }
        #endregion tvWorkflow_AfterSelect

        #region tvWorkflow_MouseDown
        /// <summary>
        /// Builds and shows the right-click menu. It is offered only for the right button, to a
        /// workflow admin, while the workflow is in progress or paused, and only over a node.
        /// Assignment children, and task nodes of type Assignment, qualify.
        /// </summary>
        private void tvWorkflow_MouseDown(object sender, MouseEventArgs e)
        {
            TreeNode dFTVN;

            // Show menu only if the right mouse button is clicked.
            if (e.Button != MouseButtons.Right)
            {
                return;
            }

            if (this.dFWorkflowAdmin == false)
            {
                return;
            }

            // Any other workflow state gets no menu.
            if (this.dFWorkflowState != WorkflowState.InProgress && this.dFWorkflowState != WorkflowState.Paused)
            {
                return;
            }
            // Point where the mouse is clicked.
            {
                Point p = new Point(e.X, e.Y);

                // Get the node that the user has clicked.
                dFTVN = tvWorkflow.GetNodeAt(p.X, p.Y);
                // A click on empty tree space does nothing.
                if (dFTVN == null)
                {
                    return;
                }

                // Select the node the user has clicked.
                tvWorkflow.SelectedNode = dFTVN;

                dFWorkflowTask dFCurTask = ((dFWorkflowTask)(dFTVN.Tag));

                // Among task nodes only those of type Assignment can get a menu.
                if (dFU.dFEquals(dFCurTask.AssignmentType, ""))
                {
                    if (dFU.dFEquals(dFCurTask.Type, "Assignment") == false)
                    {
                        return;
                    }
                }
            }

            // Create a new ContextMenu object.
            ContextMenuStrip oMenu = new ContextMenuStrip();
            ToolStripMenuItem oMenuItem;

            // The menu is built from the same Tag that passed the checks above.
            dFWorkflowTask dFCurTask2 = ((dFWorkflowTask)(dFTVN.Tag));
            int iMenuItemIndex;

            if (dFU.dFEquals(dFCurTask2.AssignmentType, ""))
            {
                if (dFU.dFEquals(dFCurTask2.Type, "Assignment"))
                {
                    // A completed or rejected Assignment task offers nothing; otherwise its only
                    // item is Add Assignment.
                    if (dFCurTask2.State == dFStateCompleted || dFCurTask2.State == dFStateRejected)
                    {
                        return;
                    }

                    oMenuItem = new ToolStripMenuItem("Add Assignment", Properties.Resources.running, new System.EventHandler(dFAddAssignment));
                    iMenuItemIndex = oMenu.Items.Add(oMenuItem);
                }
            }
            else
            {
                // For an assignment child the parent task's state decides: a completed or rejected
                // parent blocks the menu.
                TreeNode dFParent = dFTVN.Parent;
                dFWorkflowTask dFParentTask = ((dFWorkflowTask)(dFParent.Tag));

                if (dFParentTask.State == dFStateCompleted || dFParentTask.State == dFStateRejected)
                {
                    return;
                }

                dFWorkflowTask dFOldTask = null;

                // The next sibling lets dFProcessShowMenu offer level changes only on the last
                // level of an assignment. With children A0 id 7, A1 id 7 and A0 id 8, the A1 node
                // qualifies because the next sibling has id 8, while the first A0 does not.
                if (dFTVN.NextNode != null)
                {
                    dFOldTask = ((dFWorkflowTask)(dFTVN.NextNode.Tag));
                }

                dFProcessShowMenu(oMenu, dFCurTask2, dFOldTask);

            }

            // The menu opens only when it has items and the click point lies within the selected
            // node's Bounds.
            if (oMenu.Items.Count > 0)
            {
                // Display the menu only if the click is within the selected node.
                Rectangle r = tvWorkflow.SelectedNode.Bounds;
                if (r.Contains(e.Location))
                {
                    oMenu.Show(this.tvWorkflow, new Point(e.X, e.Y));
                }
            }
        }
        #endregion tvWorkflow_MouseDown

        #region dFProcessShowMenu
        /// <summary>
        /// From the node's level it works out two captions: dFARemove names the current level for
        /// the user items, and dFAssign with dFAssignType names the next level. Under an Assignment
        /// task, A1 gives "Add Approver Level 1 Users" and "Add Approver Level 2" tagged "A2";
        /// under any other task type, A0 gives "Add Assigned To Users" and "Add Approver Level"
        /// tagged "A1".
        /// </summary>
        private void dFProcessShowMenu(ContextMenuStrip dFMM, dFWorkflowTask dFCurTask, dFWorkflowTask dFOldTask)
        {
            // Create a new MenuItem object.
            ToolStripMenuItem oMenuItem;

            string dFARemove = "";
            string dFAssign = "";
            string dFAssignType = "";

            string dFType = dFCurTask.AssignmentType;

            // Only Assignment tasks number the first approver level, since other task types get a
            // single approval level at most.
            if (dFU.dFEquals(dFType, "A0"))
            {
                dFARemove = "Assigned To";
                if (dFU.dFEquals(dFCurTask.Type, "Assignment") == false)
                {
                    dFAssign = "Approver Level";
                }
                else
                {
                    dFAssign = "Approver Level 1";
                }
                dFAssignType = "A1";
            }
            else if (dFU.dFEquals(dFType, "A1"))
            {
                if (dFU.dFEquals(dFCurTask.Type, "Assignment") == false)
                {
                    dFARemove = "Approver Level";
                }
                else
                {
                    dFARemove = "Approver Level 1";
                }
                dFAssign = "Approver Level 2";
                dFAssignType = "A2";
            }
            else if (dFU.dFEquals(dFType, "A2"))
            {
                dFARemove = "Approver Level 2";
                dFAssign = "Approver Level 3";
                dFAssignType = "A3";
            }
            else if (dFU.dFEquals(dFType, "A3"))
            {
                // A3 is the top level, so dFAssignType stays empty.
                dFARemove = "Approver Level 3";
                dFAssign = "Approver Level 3";
            }
            // User items are offered only while this assignment level is not completed.
            if (dFCurTask.State != dFStateCompleted)
            {
                // Remove Assignment applies only to the assigned-to level of an Assignment task.
                if (dFU.dFEquals(dFCurTask.AssignmentType, "A0"))
                {
                    if (dFU.dFEquals(dFCurTask.Type, "Assignment"))
                    {
                        oMenuItem = new ToolStripMenuItem("Remove Assignment", Properties.Resources.running, new System.EventHandler(dFRemoveAssignment));
                        oMenuItem.Tag = dFCurTask.AssignmentType;
                        int iMenuItemIndex = dFMM.Items.Add(oMenuItem);
                    }
                }

                oMenuItem = new ToolStripMenuItem(string.Concat("Add ", dFARemove, " Users"), Properties.Resources.running, new System.EventHandler(dFAddUser));
                // The Tag carries the level code to the handler, which reads it from the clicked
                // item.
                oMenuItem.Tag = dFCurTask.AssignmentType;
                {
                    int iMenuItemIndex = dFMM.Items.Add(oMenuItem);
                }

                // Row count reflects the grid as filtered by AfterSelect, which ran when MouseDown
                // selected the node, so removal is offered only when this level has users.
                if (dgvUsers.Rows.Count > 0)
                {
                    oMenuItem = new ToolStripMenuItem(string.Concat("Remove ", dFARemove, " Users"), Properties.Resources.running, new System.EventHandler(dFRemoveUser));
                    oMenuItem.Tag = dFCurTask.AssignmentType;
                    int iMenuItemIndex = dFMM.Items.Add(oMenuItem);
                }
            }
            // Level items appear only when this node is the last child or the next sibling belongs
            // to another assignment id.
            if (dFOldTask == null || dFOldTask.AssignmentId != dFCurTask.AssignmentId)
            {
                if (dFU.dFEquals(dFAssign, ""))
                {
                }
                else
                {
                    // The condition reads as (not Assignment and A0) or (Assignment and not A3).
                    // So a Process A0 node offers "Add Approver Level" tagged "A1", a Process A1
                    // node offers no new level, and an Assignment node offers the next level from
                    // A0, A1 or A2 but not from A3.
                    if (dFU.dFEquals(dFCurTask.Type, "Assignment") == false && dFU.dFEquals(dFCurTask.AssignmentType, "A0") ||
                        dFU.dFEquals(dFCurTask.Type, "Assignment") && dFU.dFEquals(dFCurTask.AssignmentType, "A3") == false)
                    {
                        oMenuItem = new ToolStripMenuItem(string.Concat("Add ", dFAssign), Properties.Resources.layer, new System.EventHandler(dFAddApproval));
                        oMenuItem.Tag = dFAssignType;
                        int iMenuItemIndex = dFMM.Items.Add(oMenuItem);
                    }

                    if (dFCurTask.State != dFStateCompleted)
                    {
                        // "A1", "A2" and "A3" compare at or above "A1" and "A0" compares below it,
                        // so the assigned-to level cannot be removed here.
                        if (System.String.Compare(dFCurTask.AssignmentType, "A1") >= 0)
                        {
                            oMenuItem = new ToolStripMenuItem("Remove Approval Level", Properties.Resources.layer, new System.EventHandler(dFRemoveApproval));
                            oMenuItem.Tag = dFCurTask.AssignmentType;
                            int iMenuItemIndex = dFMM.Items.Add(oMenuItem);
                        }
                    }

                }
            }
            // A level waiting for approval offers Approve and Reject whether or not the items
            // above were added; their handlers read the selected node.
            if (dFCurTask.State == dFStatePendingApproval)
            {
                oMenuItem = new ToolStripMenuItem("Approve", Properties.Resources.layer, new System.EventHandler(dFApproveLevel));
                int iMenuItemIndex = dFMM.Items.Add(oMenuItem);
                oMenuItem = new ToolStripMenuItem("Reject", Properties.Resources.alert, new System.EventHandler(dFRejectLevel));
                iMenuItemIndex = dFMM.Items.Add(oMenuItem);
            }
        }
        #endregion dFProcessShowMenu

        #region dFAddAssignment
        /// <summary>
        /// Reads the task's definition from the server, and for an assignment that is not of type
        /// "List" lets the user pick a tuple over the task's dimensions, then sends it as a new
        /// assignment.
        /// </summary>
        private void dFAddAssignment(object sender, EventArgs e)
        {
            dFWorkflowTask dFCurTask = ((dFWorkflowTask)(tvWorkflow.SelectedNode.Tag));

            // The task GUID goes into the attribute unescaped.
            string dFXmlIn = string.Format("<workflow label=\"{0}\" task=\"{1}\"/>", SecurityElement.Escape(dFWorkflow), dFCurTask.TaskGUID);
            string dFXmlOut = dFWSActions.WorkflowAction("Fetch", dFXmlIn);

            XmlDocument dFXD = new XmlDocument();
            // LoadXml throws if the Fetch reply is not well-formed XML.
            dFXD.LoadXml(dFXmlOut);
            XmlNode dFTaskAssignment = dFXD.SelectSingleNode("//task/assignment");

            // A task definition without an assignment element ends here.
            if (dFTaskAssignment == null)
            {
                return;
            }

            if (dFU.dFEquals(dFTaskAssignment.Attributes.GetNamedItem("type").Value, "List"))
            {
                return;
            }

            XmlNodeList dFDimensions;

            List<string> dFSelectD = new List<string>();

            dFDimensions = dFTaskAssignment.SelectNodes("dimensions/dimension");
            for (int d = 0; d < dFDimensions.Count; d++)
            {
                // Each dimension label is quoted for the IN list, so dimensions Region and Product
                // give [Dimension] IN ('Region','Product').
                dFSelectD.Add(string.Concat("'", dFDimensions[d].Attributes.GetNamedItem("label").Value, "'"));
            }

            frmTupleSelector dFTS = new frmTupleSelector();

            // CopyToDataTable throws an InvalidOperationException when no model dimension matches
            // the list.
            DataTable dFDTD = dFGlobals.GetApplicationData("MODELDIMENSIONS", dFModel).Select(string.Concat("[Dimension] IN (", string.Join(",", dFSelectD.ToArray()), ")")).CopyToDataTable<DataRow>();

            dFTS.dFLoad(dFDTD, dFModel, "", "", false, true, 0);

            dFTS.Text = "Select Assignment";
            dFTS.Location = this.Location;
            dFTS.StartPosition = FormStartPosition.CenterParent;
            // The dialog is modal; only an OK result sends the request.
            DialogResult dFDR = dFTS.ShowDialog();

            if (dFTS.DialogResult == DialogResult.OK)
            {
                string dFTuple;

                // The request carries the selected node's task, level, id and state, followed by
                // one tuple from dFU.dFAssignmentTuple.
                dFXmlIn = "<workflow label=\"{0}\" instanceid=\"{1}\" task=\"{2}\" assignmenttype=\"{3}\" id=\"{4}\" state=\"{5}\">";
                dFXmlIn = string.Format(dFXmlIn, SecurityElement.Escape(dFWorkflow), SecurityElement.Escape(dFInstanceId), dFCurTask.TaskGUID, dFCurTask.AssignmentType, dFCurTask.AssignmentId, dFCurTask.State);

                dFXmlIn = string.Concat(dFXmlIn, "<tuples><tuple>");

                dFTuple = dFU.dFAssignmentTuple(dFTS);
                dFXmlIn = string.Concat(dFXmlIn, dFTuple);

                dFXmlIn = string.Concat(dFXmlIn, "</tuple></tuples>");
                dFXmlIn = string.Concat(dFXmlIn, "</workflow>");

                dFXmlOut = dFWSActions.WorkflowAction("Assignment", dFXmlIn);

                // Only an exact "Success" reply triggers a rebuild; any other reply leaves the
                // tree unchanged without a message.
                if (dFU.dFEquals(dFXmlOut, "Success"))
                {
                    // Asks dFClear to select the node named TaskGUID:AssignmentId:A0, built from
                    // the selected node's Tag.
                    dFClear(string.Concat(dFCurTask.TaskGUID, ":", dFCurTask.AssignmentId.ToString(), ":A0"));
                }
            }
        }
        #endregion dFAddAssignment

        #region dFRemoveAssignment
        /// <summary>
        /// Removes the assigned-to level of an Assignment task after a Yes/No confirmation whose
        /// default button is No.
        /// </summary>
        private void dFRemoveAssignment(object sender, EventArgs e)
        {
            dFWorkflowTask dFCurTask = ((dFWorkflowTask)(tvWorkflow.SelectedNode.Tag));

            DialogResult dFDR;
            dFDR = MessageBox.Show(string.Concat("Are you sure you wish to remove the Assignment for\r\n", dFCurTask.AssignmentTuple, "?"), string.Concat("Warning: ", dFGlobals.dFCurrentApplication), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

            if (dFDR == DialogResult.No)
            {
                return;
            }

            if (dFDR == DialogResult.Yes)
            {
                string dFXmlIn = "<workflow label=\"{0}\" instanceid=\"{1}\" task=\"{2}\" id=\"{3}\"/>";
                dFXmlIn = string.Format(dFXmlIn, SecurityElement.Escape(dFWorkflow), SecurityElement.Escape(dFInstanceId), dFCurTask.TaskGUID, dFCurTask.AssignmentId);

                string dFXmlOut = dFWSActions.WorkflowAction("RemoveAssignment", dFXmlIn);

                if (dFU.dFEquals(dFXmlOut, "Success"))
                {
                    // The removed node no longer exists, so the rebuild selects its task node by
                    // GUID.
                    dFClear(dFCurTask.TaskGUID);
                }
            }
        }
        #endregion dFRemoveAssignment

        #region dFRemoveApproval
        /// <summary>
        /// Removes the selected approval level after confirmation and reselects the assigned-to
        /// node of the same assignment.
        /// </summary>
        private void dFRemoveApproval(object sender, EventArgs e)
        {
            dFWorkflowTask dFCurTask = ((dFWorkflowTask)(tvWorkflow.SelectedNode.Tag));

            DialogResult dFDR;
            dFDR = MessageBox.Show(string.Concat("Are you sure you wish to remove the Approval Level for\r\n", dFCurTask.AssignmentTuple, "?"), string.Concat("Warning: ", dFGlobals.dFCurrentApplication), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

            if (dFDR == DialogResult.No)
            {
                return;
            }

            if (dFDR == DialogResult.Yes)
            {
                string dFXmlIn = "<workflow label=\"{0}\" instanceid=\"{1}\" task=\"{2}\" id=\"{3}\" assignmenttype=\"{4}\"/>";
                dFXmlIn = string.Format(dFXmlIn, SecurityElement.Escape(dFWorkflow), SecurityElement.Escape(dFInstanceId), dFCurTask.TaskGUID, dFCurTask.AssignmentId, dFCurTask.AssignmentType);

                string dFXmlOut = dFWSActions.WorkflowAction("RemoveApprovalLevel", dFXmlIn);

                if (dFU.dFEquals(dFXmlOut, "Success"))
                {
                    dFClear(string.Concat(dFCurTask.TaskGUID, ":", dFCurTask.AssignmentId.ToString(), ":A0"));
                }
            }
        }
        #endregion dFRemoveApproval

        #region dFAddUser
        /// <summary>
        /// The assignment type comes from the menu item's Tag, not from the node. The selected
        /// users and roles are sent as type/label pairs, and the labels are escaped into the XML.
        /// </summary>
        private void dFAddUser(object sender, EventArgs e)
        {
            dFWorkflowTask dFCurTask = ((dFWorkflowTask)(tvWorkflow.SelectedNode.Tag));

            string dFAssignmentType = (string)((ToolStripMenuItem)(sender)).Tag;

            string dFLabel;
            if (dFU.dFEquals(dFAssignmentType, "A0"))
            {
                dFLabel = "Assign To";
            }
            else
            {
                dFLabel = "Approval";
            }

            frmSelectUserRoles dFSUR = new frmSelectUserRoles();
            dFSUR.Location = this.Location;
            dFSUR.StartPosition = FormStartPosition.CenterParent;
            // A fresh dictionary is handed to the dialog before it loads.
            dFSUR.UserSelected = new OrderedDictionary();

            dFSUR.dFLoad(string.Concat("Add ", dFLabel, " Users"), true, true, 2, true, "MemberId");

            DialogResult dFDR = dFSUR.ShowDialog();

            if (dFSUR.DialogResult == DialogResult.OK)
            {
                dFUserOrRole dFS3;

                // The loop works on a clone of the dialog's selection.
                OrderedDictionary dFSelected = dFU.dFOrderedDictionaryClone(dFSUR.UserSelected);

                string dFXmlIn = "";
                dFXmlIn = string.Concat(dFXmlIn, string.Format("<workflow label=\"{0}\" instanceid=\"{1}\" task=\"{2}\" assignmenttype=\"{3}\" id=\"{4}\" state=\"{5}\">",
                                                                      SecurityElement.Escape(dFWorkflow), SecurityElement.Escape(dFInstanceId), dFCurTask.TaskGUID, dFAssignmentType, dFCurTask.AssignmentId, dFCurTask.State));

                dFXmlIn = string.Concat(dFXmlIn, "<users>");

                foreach (DictionaryEntry dFEntry in dFSelected)
                {
                    dFS3 = ((dFUserOrRole)(dFEntry.Value));

                    // The Type goes in as it is and only the Label is escaped, so a user label
                    // "J&K" of type "U" gives <list type="U" value="J&amp;K"/>. An empty selection
                    // still sends an empty users element.
                    dFXmlIn = string.Concat(dFXmlIn, "<list type=\"", dFS3.Type, "\" value=\"", SecurityElement.Escape(dFS3.Label), "\"/>");
                }

                dFXmlIn = string.Concat(dFXmlIn, "</users>");
                dFXmlIn = string.Concat(dFXmlIn, "</workflow>");

                string dFXmlOut = dFWSActions.WorkflowAction("userassignment", dFXmlIn);

                if (dFU.dFEquals(dFXmlOut, "Success"))
                {
                    // Reselects the same level node after the rebuild.
                    dFClear(string.Concat(dFCurTask.TaskGUID, ":", dFCurTask.AssignmentId.ToString(), ":", dFAssignmentType));
                }
            }
        }
        #endregion dFAddUser

        #region dFRemoveUser
        /// <summary>
        /// Offers the users shown for the selected level, sends the chosen ones with type "U" after
        /// a second confirmation, and reselects the same level.
        /// </summary>
        private void dFRemoveUser(object sender, EventArgs e)
        {
            dFWorkflowTask dFCurTask = ((dFWorkflowTask)(tvWorkflow.SelectedNode.Tag));

            string dFAssignmentType = (string)((ToolStripMenuItem)(sender)).Tag;

            string dFLabel;
            if (dFU.dFEquals(dFAssignmentType, "A0"))
            {
                dFLabel = "Assign To";
            }
            else
            {
                dFLabel = "Approval";
            }

            // ToTable copies only the rows that pass the grid's current row filter, which is the
            // selected level's users.
            DataTable dFDT = ((DataTable)dgvUsers.DataSource).DefaultView.ToTable();

            frmListSelect dFLS = new frmListSelect();
            dFLS.Location = this.Location;
            dFLS.StartPosition = FormStartPosition.CenterParent;

            dFLS.dFLoad(string.Concat("Remove ", dFLabel, " Users"), dFDT, null, "UserId", "UserId", false, true, false, "");

            DialogResult dFDR = dFLS.ShowDialog();

            if (dFLS.DialogResult == DialogResult.OK)
            {
                // A confirmation follows the selection, with No as the default button.
                dFDR = MessageBox.Show(string.Concat("Are you sure you wish to remove the selected ", dFLabel, " Users? "), string.Concat("Warning: ", dFGlobals.dFCurrentApplication), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

                if (dFDR == DialogResult.No)
                {
                    return;
                }

                if (dFDR == DialogResult.Yes)
                {
                    string dFXmlIn = "";
                    dFXmlIn = string.Concat(dFXmlIn, string.Format("<workflow label=\"{0}\" instanceid=\"{1}\" task=\"{2}\" assignmenttype=\"{3}\" id=\"{4}\" state=\"{5}\">",
                                                                          SecurityElement.Escape(dFWorkflow), SecurityElement.Escape(dFInstanceId), dFCurTask.TaskGUID, dFAssignmentType, dFCurTask.AssignmentId, dFCurTask.State));

                    dFXmlIn = string.Concat(dFXmlIn, "<users>");
                    for (int d = 0; d < dFLS.SelectedValues.Count; d++)
                    {
                        dFXmlIn = string.Concat(dFXmlIn, "<list type=\"U\" value=\"", SecurityElement.Escape(dFLS.SelectedValues[d]), "\"/>");
                    }
                    dFXmlIn = string.Concat(dFXmlIn, "</users>");
                    dFXmlIn = string.Concat(dFXmlIn, "</workflow>");

                    string dFXmlOut = dFWSActions.WorkflowAction("removeuserassignment", dFXmlIn);

                    if (dFU.dFEquals(dFXmlOut, "Success"))
                    {
                        dFClear(string.Concat(dFCurTask.TaskGUID, ":", dFCurTask.AssignmentId.ToString(), ":", dFAssignmentType));
                    }
                }
            }
        }
        #endregion dFRemoveUser

        #region dFAddApproval
        /// <summary>
        /// The menu Tag holds the next level code, such as "A2", while the id and state come from
        /// the selected node.
        /// </summary>
        private void dFAddApproval(object sender, EventArgs e)
        {
            dFWorkflowTask dFCurTask = ((dFWorkflowTask)(tvWorkflow.SelectedNode.Tag));

            string dFAssignmentType = (string)((ToolStripMenuItem)(sender)).Tag;

            string dFXmlIn;

            dFXmlIn = "<workflow label=\"{0}\" instanceid=\"{1}\" task=\"{2}\" assignmenttype=\"{3}\" id=\"{4}\" state=\"{5}\"/>";
            dFXmlIn = string.Format(dFXmlIn, SecurityElement.Escape(dFWorkflow), SecurityElement.Escape(dFInstanceId), dFCurTask.TaskGUID, dFAssignmentType, dFCurTask.AssignmentId, dFCurTask.State);

            string dFXmlOut = dFWSActions.WorkflowAction("ApprovalLevel", dFXmlIn);

            if (dFU.dFEquals(dFXmlOut, "Success"))
            {
                // The rebuild selects the assigned-to node of the same assignment.
                dFClear(string.Concat(dFCurTask.TaskGUID, ":", dFCurTask.AssignmentId.ToString(), ":A0"));
            }
        }
        #endregion dFAddApproval

        #region dFApproveLevel
        /// <summary>
        /// Approves the selected level without a confirmation and reselects it after a successful
        /// reply.
        /// </summary>
        private void dFApproveLevel(object sender, EventArgs e)
        {
            dFWorkflowTask dFCurTask = ((dFWorkflowTask)(tvWorkflow.SelectedNode.Tag));

            string dFXmlIn;

            dFXmlIn = "<workflow label=\"{0}\" instanceid=\"{1}\" task=\"{2}\" assignmenttype=\"{3}\" id=\"{4}\"/>";
            dFXmlIn = string.Format(dFXmlIn, SecurityElement.Escape(dFWorkflow), SecurityElement.Escape(dFInstanceId), dFCurTask.TaskGUID, dFCurTask.AssignmentType, dFCurTask.AssignmentId);

            string dFXmlOut = dFWSActions.WorkflowAction("Approved", dFXmlIn);

            if (dFU.dFEquals(dFXmlOut, "Success"))
            {
                dFClear(string.Concat(dFCurTask.TaskGUID, ":", dFCurTask.AssignmentId.ToString(), ":", dFCurTask.AssignmentType));
            }
        }
        #endregion dFApproveLevel

        #region dFRejectLevel
        /// <summary>
        /// Rejects the selected level without a confirmation and reselects it after a successful
        /// reply.
        /// </summary>
        private void dFRejectLevel(object sender, EventArgs e)
        {
            dFWorkflowTask dFCurTask = ((dFWorkflowTask)(tvWorkflow.SelectedNode.Tag));

            string dFXmlIn;

            dFXmlIn = "<workflow label=\"{0}\" instanceid=\"{1}\" task=\"{2}\" assignmenttype=\"{3}\" id=\"{4}\"/>";
            dFXmlIn = string.Format(dFXmlIn, SecurityElement.Escape(dFWorkflow), SecurityElement.Escape(dFInstanceId), dFCurTask.TaskGUID, dFCurTask.AssignmentType, dFCurTask.AssignmentId);

            string dFXmlOut = dFWSActions.WorkflowAction("Reject", dFXmlIn);

            if (dFU.dFEquals(dFXmlOut, "Success"))
            {
                dFClear(string.Concat(dFCurTask.TaskGUID, ":", dFCurTask.AssignmentId.ToString(), ":", dFCurTask.AssignmentType));
            }
        }
        #endregion dFRejectLevel

        #region tvWorkflow_AfterExpand
        /// <summary>
        /// Only task names already in dFNodeExpanded are updated, so tasks without assignment rows
        /// are not tracked.
        /// </summary>
        private void tvWorkflow_AfterExpand(object sender, TreeViewEventArgs e)
        {
            string dFName = e.Node.Name;

            if (dFNodeExpanded.ContainsKey(dFName))
            {
                dFNodeExpanded[dFName] = true;
            }
        }
        #endregion tvWorkflow_AfterExpand

        #region tvWorkflow_AfterCollapse
        /// <summary>
        /// Records the collapse so the next rebuild keeps the task closed.
        /// </summary>
        private void tvWorkflow_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            string dFName = e.Node.Name;

            if (dFNodeExpanded.ContainsKey(dFName))
            {
                dFNodeExpanded[dFName] = false;
            }
        }
        #endregion tvWorkflow_AfterCollapse

        #region btnRefresh_Click
        /// <summary>
        /// Reloads while keeping the current selection, building the node name the same way dFClear
        /// does.
        /// </summary>
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            if (tvWorkflow.SelectedNode == null)
            {
                dFClear("");
                return;
            }

            dFWorkflowTask dFCurTask = ((dFWorkflowTask)(tvWorkflow.SelectedNode.Tag));

            // Level 0 nodes are tasks, named by GUID only.
            if (tvWorkflow.SelectedNode.Level == 0)
            {
                dFClear(dFCurTask.TaskGUID);
                return;
            }

            dFClear(string.Concat(dFCurTask.TaskGUID, ":", dFCurTask.AssignmentId.ToString(), ":", dFCurTask.AssignmentType));
        }
        #endregion btnRefresh_Click

        #region dFDispose
        /// <summary>
        /// components owns the two ImageLists created in InitializeComponent; the base call
        /// disposes the form's controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion dFDispose

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tvWorkflow = new System.Windows.Forms.TreeView();
            this.imgWorkflow = new System.Windows.Forms.ImageList(this.components);
            this.imgsWorkflow = new System.Windows.Forms.ImageList(this.components);
            this.pnlHeader = new System.Windows.Forms.Panel();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.lblTargetEndDate = new System.Windows.Forms.Label();
            this.txtTargetEndDate = new System.Windows.Forms.TextBox();
            this.lblInstance = new System.Windows.Forms.Label();
            this.txtInstance = new System.Windows.Forms.TextBox();
            this.lblWorkflow = new System.Windows.Forms.Label();
            this.txtWorkflow = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.grbUsers = new System.Windows.Forms.GroupBox();
            this.dgvUsers = new System.Windows.Forms.DataGridView();
            this.pnlAssignApproveInfo = new System.Windows.Forms.Panel();
            this.txtCompletedOn = new System.Windows.Forms.TextBox();
            this.lblCompletedOn = new System.Windows.Forms.Label();
            this.lblCompletedBy = new System.Windows.Forms.Label();
            this.txtCompletedBy = new System.Windows.Forms.TextBox();
            this.grbComments = new System.Windows.Forms.GroupBox();
            this.txtComments = new System.Windows.Forms.TextBox();
            this.lblLabel = new System.Windows.Forms.Label();
            this.grbInstructions = new System.Windows.Forms.GroupBox();
            this.txtInstructions = new System.Windows.Forms.RichTextBox();
            this.pnlHeader.SuspendLayout();
            this.grbUsers.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvUsers)).BeginInit();
            this.pnlAssignApproveInfo.SuspendLayout();
            this.grbComments.SuspendLayout();
            this.grbInstructions.SuspendLayout();
            this.SuspendLayout();
            // 
            // tvWorkflow
            // 
            this.tvWorkflow.ImageIndex = 0;
            this.tvWorkflow.ImageList = this.imgWorkflow;
            this.tvWorkflow.ItemHeight = 16;
            this.tvWorkflow.Location = new System.Drawing.Point(13, 103);
            this.tvWorkflow.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.tvWorkflow.Name = "tvWorkflow";
            this.tvWorkflow.SelectedImageIndex = 0;
            this.tvWorkflow.Size = new System.Drawing.Size(439, 398);
            this.tvWorkflow.StateImageList = this.imgsWorkflow;
            this.tvWorkflow.TabIndex = 0;
            this.tvWorkflow.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.tvWorkflow_AfterCollapse);
            this.tvWorkflow.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.tvWorkflow_AfterExpand);
            this.tvWorkflow.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvWorkflow_AfterSelect);
            this.tvWorkflow.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tvWorkflow_MouseDown);
            // 
            // imgWorkflow
            // 
            this.imgWorkflow.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imgWorkflow.ImageSize = new System.Drawing.Size(16, 16);
            this.imgWorkflow.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // imgsWorkflow
            // 
            this.imgsWorkflow.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imgsWorkflow.ImageSize = new System.Drawing.Size(16, 16);
            this.imgsWorkflow.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // pnlHeader
            // 
            this.pnlHeader.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlHeader.Controls.Add(this.btnRefresh);
            this.pnlHeader.Controls.Add(this.lblTargetEndDate);
            this.pnlHeader.Controls.Add(this.txtTargetEndDate);
            this.pnlHeader.Controls.Add(this.lblInstance);
            this.pnlHeader.Controls.Add(this.txtInstance);
            this.pnlHeader.Controls.Add(this.lblWorkflow);
            this.pnlHeader.Controls.Add(this.txtWorkflow);
            this.pnlHeader.Location = new System.Drawing.Point(13, 12);
            this.pnlHeader.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new System.Drawing.Size(1042, 83);
            this.pnlHeader.TabIndex = 1;
            // 
            // btnRefresh
            // 
            this.btnRefresh.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.btnRefresh.AutoSize = true;
            this.btnRefresh.Image = global::pelroNix.Properties.Resources.synchronize;
            this.btnRefresh.Location = new System.Drawing.Point(452, 7);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(32, 32);
            this.btnRefresh.TabIndex = 78;
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Visible = false;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // lblTargetEndDate
            // 
            this.lblTargetEndDate.AutoSize = true;
            this.lblTargetEndDate.Location = new System.Drawing.Point(759, 17);
            this.lblTargetEndDate.Name = "lblTargetEndDate";
            this.lblTargetEndDate.Size = new System.Drawing.Size(86, 13);
            this.lblTargetEndDate.TabIndex = 76;
            this.lblTargetEndDate.Text = "Target End Date";
            // 
            // txtTargetEndDate
            // 
            this.txtTargetEndDate.Location = new System.Drawing.Point(851, 14);
            this.txtTargetEndDate.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.txtTargetEndDate.Name = "txtTargetEndDate";
            this.txtTargetEndDate.ReadOnly = true;
            this.txtTargetEndDate.Size = new System.Drawing.Size(176, 20);
            this.txtTargetEndDate.TabIndex = 77;
            // 
            // lblInstance
            // 
            this.lblInstance.AutoSize = true;
            this.lblInstance.Location = new System.Drawing.Point(15, 47);
            this.lblInstance.Name = "lblInstance";
            this.lblInstance.Size = new System.Drawing.Size(48, 13);
            this.lblInstance.TabIndex = 74;
            this.lblInstance.Text = "Instance";
            // 
            // txtInstance
            // 
            this.txtInstance.Location = new System.Drawing.Point(103, 43);
            this.txtInstance.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.txtInstance.Name = "txtInstance";
            this.txtInstance.ReadOnly = true;
            this.txtInstance.Size = new System.Drawing.Size(642, 20);
            this.txtInstance.TabIndex = 75;
            // 
            // lblWorkflow
            // 
            this.lblWorkflow.AutoSize = true;
            this.lblWorkflow.Location = new System.Drawing.Point(15, 17);
            this.lblWorkflow.Name = "lblWorkflow";
            this.lblWorkflow.Size = new System.Drawing.Size(52, 13);
            this.lblWorkflow.TabIndex = 62;
            this.lblWorkflow.Text = "Workflow";
            // 
            // txtWorkflow
            // 
            this.txtWorkflow.Location = new System.Drawing.Point(103, 14);
            this.txtWorkflow.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.txtWorkflow.Name = "txtWorkflow";
            this.txtWorkflow.ReadOnly = true;
            this.txtWorkflow.Size = new System.Drawing.Size(347, 20);
            this.txtWorkflow.TabIndex = 63;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(957, 627);
            this.btnOK.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(100, 28);
            this.btnOK.TabIndex = 34;
            this.btnOK.Text = "Close";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // grbUsers
            // 
            this.grbUsers.Controls.Add(this.dgvUsers);
            this.grbUsers.Location = new System.Drawing.Point(461, 202);
            this.grbUsers.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.grbUsers.Name = "grbUsers";
            this.grbUsers.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.grbUsers.Size = new System.Drawing.Size(596, 300);
            this.grbUsers.TabIndex = 35;
            this.grbUsers.TabStop = false;
            this.grbUsers.Text = "Assigned To";
            // 
            // dgvUsers
            // 
            this.dgvUsers.AllowUserToAddRows = false;
            this.dgvUsers.AllowUserToDeleteRows = false;
            this.dgvUsers.AllowUserToResizeRows = false;
            this.dgvUsers.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgvUsers.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgvUsers.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleVertical;
            this.dgvUsers.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvUsers.Location = new System.Drawing.Point(9, 18);
            this.dgvUsers.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.dgvUsers.MultiSelect = false;
            this.dgvUsers.Name = "dgvUsers";
            this.dgvUsers.ReadOnly = true;
            this.dgvUsers.RowHeadersWidth = 24;
            this.dgvUsers.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvUsers.Size = new System.Drawing.Size(581, 274);
            this.dgvUsers.TabIndex = 35;
            // 
            // pnlAssignApproveInfo
            // 
            this.pnlAssignApproveInfo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlAssignApproveInfo.Controls.Add(this.txtCompletedOn);
            this.pnlAssignApproveInfo.Controls.Add(this.lblCompletedOn);
            this.pnlAssignApproveInfo.Controls.Add(this.lblCompletedBy);
            this.pnlAssignApproveInfo.Controls.Add(this.txtCompletedBy);
            this.pnlAssignApproveInfo.Location = new System.Drawing.Point(461, 126);
            this.pnlAssignApproveInfo.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.pnlAssignApproveInfo.Name = "pnlAssignApproveInfo";
            this.pnlAssignApproveInfo.Size = new System.Drawing.Size(459, 71);
            this.pnlAssignApproveInfo.TabIndex = 36;
            // 
            // txtCompletedOn
            // 
            this.txtCompletedOn.Location = new System.Drawing.Point(121, 37);
            this.txtCompletedOn.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.txtCompletedOn.Name = "txtCompletedOn";
            this.txtCompletedOn.ReadOnly = true;
            this.txtCompletedOn.Size = new System.Drawing.Size(176, 20);
            this.txtCompletedOn.TabIndex = 78;
            // 
            // lblCompletedOn
            // 
            this.lblCompletedOn.AutoSize = true;
            this.lblCompletedOn.Location = new System.Drawing.Point(17, 41);
            this.lblCompletedOn.Name = "lblCompletedOn";
            this.lblCompletedOn.Size = new System.Drawing.Size(74, 13);
            this.lblCompletedOn.TabIndex = 66;
            this.lblCompletedOn.Text = "Completed On";
            // 
            // lblCompletedBy
            // 
            this.lblCompletedBy.AutoSize = true;
            this.lblCompletedBy.Location = new System.Drawing.Point(17, 11);
            this.lblCompletedBy.Name = "lblCompletedBy";
            this.lblCompletedBy.Size = new System.Drawing.Size(72, 13);
            this.lblCompletedBy.TabIndex = 64;
            this.lblCompletedBy.Text = "Completed By";
            // 
            // txtCompletedBy
            // 
            this.txtCompletedBy.Location = new System.Drawing.Point(121, 7);
            this.txtCompletedBy.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.txtCompletedBy.Name = "txtCompletedBy";
            this.txtCompletedBy.ReadOnly = true;
            this.txtCompletedBy.Size = new System.Drawing.Size(327, 20);
            this.txtCompletedBy.TabIndex = 65;
            // 
            // grbComments
            // 
            this.grbComments.Controls.Add(this.txtComments);
            this.grbComments.Location = new System.Drawing.Point(13, 508);
            this.grbComments.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.grbComments.Name = "grbComments";
            this.grbComments.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.grbComments.Size = new System.Drawing.Size(1044, 114);
            this.grbComments.TabIndex = 37;
            this.grbComments.TabStop = false;
            this.grbComments.Text = "Comments";
            // 
            // txtComments
            // 
            this.txtComments.AcceptsReturn = true;
            this.txtComments.AcceptsTab = true;
            this.txtComments.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtComments.Location = new System.Drawing.Point(7, 20);
            this.txtComments.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.txtComments.Multiline = true;
            this.txtComments.Name = "txtComments";
            this.txtComments.ReadOnly = true;
            this.txtComments.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtComments.Size = new System.Drawing.Size(1029, 83);
            this.txtComments.TabIndex = 3;
            // 
            // lblLabel
            // 
            this.lblLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.lblLabel.Location = new System.Drawing.Point(460, 103);
            this.lblLabel.Name = "lblLabel";
            this.lblLabel.Size = new System.Drawing.Size(595, 19);
            this.lblLabel.TabIndex = 38;
            // 
            // grbInstructions
            // 
            this.grbInstructions.Controls.Add(this.txtInstructions);
            this.grbInstructions.Location = new System.Drawing.Point(460, 202);
            this.grbInstructions.Name = "grbInstructions";
            this.grbInstructions.Size = new System.Drawing.Size(596, 300);
            this.grbInstructions.TabIndex = 40;
            this.grbInstructions.TabStop = false;
            this.grbInstructions.Text = " Instructions ";
            // 
            // txtInstructions
            // 
            this.txtInstructions.BackColor = System.Drawing.SystemColors.Control;
            this.txtInstructions.Location = new System.Drawing.Point(9, 17);
            this.txtInstructions.Margin = new System.Windows.Forms.Padding(1, 1, 1, 1);
            this.txtInstructions.Name = "txtInstructions";
            this.txtInstructions.ReadOnly = true;
            this.txtInstructions.Size = new System.Drawing.Size(580, 275);
            this.txtInstructions.TabIndex = 106;
            this.txtInstructions.Text = "";
            // 
            // frmWorkflowStatus
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1064, 661);
            this.Controls.Add(this.grbInstructions);
            this.Controls.Add(this.lblLabel);
            this.Controls.Add(this.grbComments);
            this.Controls.Add(this.pnlAssignApproveInfo);
            this.Controls.Add(this.grbUsers);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.pnlHeader);
            this.Controls.Add(this.tvWorkflow);
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "frmWorkflowStatus";
            this.Text = "Workflow Status";
            this.Shown += new System.EventHandler(this.frmWorkflowStatus_Shown);
            this.Resize += new System.EventHandler(this.frmWorkFlowStatus_Resize);
            this.pnlHeader.ResumeLayout(false);
            this.pnlHeader.PerformLayout();
            this.grbUsers.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvUsers)).EndInit();
            this.pnlAssignApproveInfo.ResumeLayout(false);
            this.pnlAssignApproveInfo.PerformLayout();
            this.grbComments.ResumeLayout(false);
            this.grbComments.PerformLayout();
            this.grbInstructions.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion Windows Form Designer generated code
    }
}
