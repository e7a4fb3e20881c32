/*
 * Shows two grids, one of the user's workflow tasks and one of the application's workflows, and
 * lets the user act on them through modal dialogs and a per-row context menu. The caller must run
 * dFLoad before showing the form, because it fills both grids from dFWSActions and then adds the
 * image and label columns that the formatting, tooltip and Shown handlers look up by name. The raw
 * State, Type and AssignmentType columns stay hidden and are turned into images and labels each
 * time a cell is painted. Menu items and dialogs send small XML requests through
 * dFWSActions.WorkflowAction, then refill the affected grid. The scale factors are computed on the
 * first resize and shared by every sizing and image step.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace pelroNix
{
    public partial class frmWorkflowMonitor : Form
    {
        /// <summary>
        /// Stays empty unless a task dialog closes with DialogResult.Ignore; it is then copied from
        /// that dialog just before this form closes, so a caller can read it after the form has
        /// closed.
        /// </summary>
        public string Workbook = string.Empty;

        //  Design Time Values
        private bool _Editor;
        /// <summary>
        /// Zero until dFformResizeControls first runs, which treats zero as "not yet calculated"
        /// and then sets this through fCalculateFactorSize.
        /// </summary>
        private float _Scale;
        /// <summary>
        /// Reference form size handed to fCalculateFactorSize; the pixel constants used in sizing
        /// and column widths are relative to it.
        /// </summary>
        private int _DesignHeight = 592;
        private int _DesignWidth = 860;
        private float _HeightScale = 1; //height scale, no design-time parameters to apply
        /// <summary>
        /// Only values above 1 enlarge the grid bitmaps and the refresh button; a value of 1 or
        /// below leaves them at their stored size.
        /// </summary>
        private float _FontScale = 1; //default font scale, no design-time parameters to apply

        /// <summary>
        /// Sets up the controls only; no data is loaded until dFLoad is called.
        /// </summary>
        public frmWorkflowMonitor()
        {
            InitializeComponent();

            Icon = Properties.Resources.WorkflowErrorsFrmIcon;
            
            // Both grids use the same pale selection with black text, so a selected row stays
            // readable.
            dgvTasks.DefaultCellStyle.SelectionBackColor = Color.AliceBlue;
            dgvTasks.DefaultCellStyle.SelectionForeColor = Color.Black;
            dgvWorkflows.DefaultCellStyle.SelectionBackColor = Color.AliceBlue;
            dgvWorkflows.DefaultCellStyle.SelectionForeColor = Color.Black;
        }

        /// <summary>
        /// Returns false as soon as one fill fails; if the workflow fill fails, the task grid is
        /// never filled. The fills must come first because columns such as "UserId" and "Task"
        /// exist only once a DataTable has been bound.
        /// </summary>
        public bool dFLoad()
        {
            // Administrators short-circuit the check. Otherwise the bitwise AND keeps only the
            // Workflows bit, so the result is true exactly when that bit is set in AddinAccess,
            // whatever other bits are present.
            _Editor = (dFGlobals.dFConnection.isSysAdmin) ? (true) : ((dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFUserInfo.AddinAccess & (long)AddinAction.Workflows) == (long)AddinAction.Workflows);

            if (!dgvWorkflowsFill()) return false;
            if (!dgvTasksFill()) return false;

            // The refresh button overlaps the top-right corner of the tab control, so it is raised
            // above it to stay clickable.
            btnRefresh.BringToFront();

            // Unbound image column; its cells get their bitmap from the CellFormatting handler,
            // which reads the hidden State value. A null NullValue leaves cells with no bitmap
            // blank instead of showing the column's default placeholder image.
            DataGridViewImageColumn _dgvWIcol = new DataGridViewImageColumn(false);
            _dgvWIcol.DefaultCellStyle.NullValue = null;
            _dgvWIcol.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            _dgvWIcol.Name = "StateImage";
            _dgvWIcol.HeaderText = "State";
            dgvWorkflows.Columns.Add(_dgvWIcol);
            // These columns are hidden but still read: State drives the images and the menu, and
            // LastInstanceId is used by Stop and by the double-click handler.
            dgvWorkflows.Columns["UserId"].Visible = false;
            dgvWorkflows.Columns["ChangeDateTime"].Visible = false;
            dgvWorkflows.Columns["State"].Visible = false;
            dgvWorkflows.Columns["LastInstanceId"].Visible = false;

            // Unbound text column whose text is built during CellFormatting from the hidden Task
            // and AssignmentType values.
            DataGridViewTextBoxColumn _dgvTTBcol = new DataGridViewTextBoxColumn();
            _dgvTTBcol.DefaultCellStyle.NullValue = null;
            _dgvTTBcol.Name = "TaskLabel";
            _dgvTTBcol.HeaderText = "Task";
            dgvTasks.Columns.Add(_dgvTTBcol);

            _dgvWIcol = new DataGridViewImageColumn(false);
            _dgvWIcol.DefaultCellStyle.NullValue = null;
            _dgvWIcol.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            _dgvWIcol.Name = "TaskType";
            _dgvWIcol.HeaderText = "Type";
            dgvTasks.Columns.Add(_dgvWIcol);

            _dgvWIcol = new DataGridViewImageColumn(false);
            _dgvWIcol.DefaultCellStyle.NullValue = null;
            _dgvWIcol.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            _dgvWIcol.Name = "StateImage";
            _dgvWIcol.HeaderText = "State";
            dgvTasks.Columns.Add(_dgvWIcol);

            // DisplayIndex changes only where a column is drawn; code still finds columns by name,
            // so this ordering does not affect any lookup.
            dgvTasks.Columns["TaskType"].DisplayIndex = 0;
            dgvTasks.Columns["Workflow"].DisplayIndex = 1;
            dgvTasks.Columns["TaskLabel"].DisplayIndex = 2;
            dgvTasks.Columns["Assignment"].DisplayIndex = 3;
            dgvTasks.Columns["StateImage"].DisplayIndex = 4;
            // Hidden columns keep their values: Task, Type and AssignmentType feed the formatting
            // and tooltip handlers, and the whole row is passed to the task action dialog.
            dgvTasks.Columns["Task"].Visible = false;
            dgvTasks.Columns["Model"].Visible = false;
            dgvTasks.Columns["LastInstanceId"].Visible = false;
            dgvTasks.Columns["InstanceName"].Visible = false;
            dgvTasks.Columns["TargetEndDate"].Visible = false;
            dgvTasks.Columns["Filters"].Visible = false;
            dgvTasks.Columns["Type"].Visible = false;
            dgvTasks.Columns["TaskGUID"].Visible = false;
            dgvTasks.Columns["AssignmentType"].Visible = false;
            dgvTasks.Columns["AssignmentId"].Visible = false;
            dgvTasks.Columns["Workbook"].Visible = false;
            dgvTasks.Columns["Comments"].Visible = false;
                
            // Clears the wait cursor that the fill methods set.
            Cursor.Current = Cursors.Default;

            return true;
        }

        /// <summary>
        /// Failure is signalled by a table named "ErrorTable", not by an exception; in that case
        /// the grid keeps its previous data source and the method returns false.
        /// </summary>
        private bool dgvWorkflowsFill()
        {
            Cursor.Current = Cursors.WaitCursor;
            DataTable dtWorkflow = dFWSActions.GetWorkflowList(dFGlobals.dFCurrentApplication);
            if (dtWorkflow.TableName == "ErrorTable")
            {
                Cursor.Current = Cursors.Default;
                return false;
            }

            dgvWorkflows.DataSource = dtWorkflow;
            Helpers.GridColumns.Keep(dgvWorkflows);
            return true;       
        }

        /// <summary>
        /// The row count is traced before the error check, so an error table is also counted. On
        /// failure the previous rows stay in the grid.
        /// </summary>
        private bool dgvTasksFill()
        {
            Cursor.Current = Cursors.WaitCursor;
            DataTable dtTasks = dFWSActions.GetWorkflowTasks(dFGlobals.dFCurrentApplication);
            System.Diagnostics.Trace.WriteLine(string.Format("Executing {0}, Rows # {1}.", "Task Fill", dtTasks.Rows.Count));
            if (dtTasks.TableName == "ErrorTable")
            {
                Cursor.Current = Cursors.Default;
                return false;
            }

            dgvTasks.DataSource = dtTasks;
            Helpers.GridColumns.Keep(dgvTasks);
            return true;        
        }
        
        /// <summary>
        /// Refits the tab control and both grids to the new form size each time the form is
        /// resized.
        /// </summary>
        private void frmWFStatusUpdate_Resize(object sender, EventArgs e)
        {
            dFformResizeControls();
        }

        /// <summary>
        /// The resize step runs first so that _Scale is set before any width uses it. Widths are
        /// design pixels times _Scale; for example, _Scale 1.5 gives the Label column 300. The
        /// ColumnCount checks skip a grid that never got a data source, since looking up a missing
        /// column by name would throw.
        /// </summary>
        private void frmWFStatusUpdate_Shown(object sender, EventArgs e)
        {
            dFformResizeControls();

            if (_FontScale != 1)
                Helpers.ControlScaler.ScaleControl(btnRefresh, _FontScale);

            if (dgvWorkflows.ColumnCount != 0)
            {
                dgvWorkflows.Columns["StateImage"].Width = (int)(45f * _Scale);
                dgvWorkflows.Columns["Label"].Width = (int)(200f * _Scale);
                dgvWorkflows.Columns["Description"].Width = (int)(260f * _Scale);
                dgvWorkflows.Columns["Model"].Width = (int)(160f * _Scale);
            }

            if (dgvTasks.ColumnCount != 0)
            {
                dgvTasks.Columns["TaskType"].Width = (int)(45f * _Scale);
                dgvTasks.Columns["Workflow"].Width = (int)(200f * _Scale);
                dgvTasks.Columns["TaskLabel"].Width = (int)(225f * _Scale);
                dgvTasks.Columns["Assignment"].Width = (int)(260f * _Scale);
                dgvTasks.Columns["StateImage"].Width = (int)(45f * _Scale);
            }
        }

        /// <summary>
        /// Whichever of Resize or Shown fires first computes the scale factors; later calls reuse
        /// them. With Width 860 and _Scale 1 the tab control is 825 wide. With Height 592, Top 13,
        /// a 23-pixel OK button and _HeightScale 1 it is 592 - 13 - 23 - 52 = 504 high. The task
        /// grid is then 805 by 469, and the workflow grid copies that size.
        /// </summary>
        private void dFformResizeControls()
        {
            //	On initial call, the scaling factor will be zero, need to scale relative to the initial positioning
            if (_Scale == 0)
                clsCommonOperations.fCalculateFactorSize(this, _DesignWidth, _DesignHeight, out _Scale, out _HeightScale, out _FontScale);

            tbcWorkflowMonitor.Size = new Size(Width - (int)(35f * _Scale), Height - tbcWorkflowMonitor.Top - btnOK.Height - (int)(52f * _HeightScale));
            dgvTasks.Size = new Size(tbcWorkflowMonitor.Width - (int)(20f * _Scale), tbcWorkflowMonitor.Height  - (int)(35f * _HeightScale));
            dgvTasks.RowHeadersWidth = (int)(24f * _Scale);
            dgvWorkflows.Size = new Size(dgvTasks.Width, dgvTasks.Height);
            dgvWorkflows.RowHeadersWidth = (int)(24f * _Scale);
        }

        /// <summary>
        /// Only the StateImage column is handled; every other cell keeps its bound value.
        /// </summary>
        private void frmWFStatusUpdate_DataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            string _colName = dgvWorkflows.Columns[e.ColumnIndex].Name;
            Bitmap _bmp = null;

            if (_colName == "StateImage")
            {
                //  dynamically resizes the image (so that the graphic and its parent datagrid scale in response to the main form, see: dFformResizeControls())
                switch ((WorkflowState)Convert.ToInt32(dgvWorkflows.Rows[e.RowIndex].Cells["State"].Value.ToString())) //From xml-returned
                {
                    // NotStarted, and any state that matches no case, leave _bmp null, so the cell
                    // shows nothing.
                    case WorkflowState.NotStarted:
                        {
                            _bmp = null;
                            break;
                        }
                    case WorkflowState.InProgress:
                        {
                            _bmp = Properties.Resources.stuOpen65;
                            break;
                        }
                    case WorkflowState.Paused:
                        {
                            _bmp = Properties.Resources.stuPause65;
                            break;
                        }
                    case WorkflowState.Completed:
                        {
                            _bmp = Properties.Resources.stuComplete65;
                            break;
                        }
                    case WorkflowState.Stopped:
                        {
                            _bmp = Properties.Resources.stuStop65;
                            break;
                        }
                }

                // A new, larger bitmap is built on every formatting call when _FontScale is above
                // 1; for example, a 20 by 20 image at 1.5 becomes 30 by 30.
                if (_FontScale > 1f && _bmp != null)
                    e.Value = new Bitmap(_bmp, (int)(_bmp.Width * _FontScale), (int)(_bmp.Height * _FontScale));
                else
                    e.Value = _bmp;
            }
        }

        /// <summary>
        /// Clicks on the header row (index -1) are ignored. The right-clicked row is selected first
        /// because the Start, Stop, Pause, Resume and History handlers all read SelectedRows[0],
        /// and MultiSelect is off, so this row replaces any earlier selection.
        /// </summary>
        private void frmWFStatusUpdate_DataGridView_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex < 0)
                return;
            
            if (e.Button == MouseButtons.Right)
            {
                dgvWorkflows.Rows[e.RowIndex].Selected = true;
                string _label = dgvWorkflows.Rows[e.RowIndex].Cells["Label"].Value.ToString();
                int _state = Convert.ToInt32(dgvWorkflows.Rows[e.RowIndex].Cells["State"].Value.ToString());
                ContextMenuStrip _cms = new ContextMenuStrip();
                ToolStripMenuItem _tsmi;

                // Only editors get the action items. For InProgress the menu offers Start
                // disabled, Pause and Stop enabled. For Paused it offers Start, Resume and Stop,
                // all enabled. For NotStarted it offers Start enabled and Pause and Stop disabled.
                if (_Editor)
                {
                    _tsmi = new ToolStripMenuItem("Start", Properties.Resources.stuOpen65, new EventHandler(frmWFStatusUpdate_Start_Workflow));
                    if (_state == (int)WorkflowState.InProgress)
                        _tsmi.Enabled = false;
                    _cms.Items.Add(_tsmi);

                    // Paused swaps the Pause item for Resume; in every other state Pause is
                    // enabled only while InProgress.
                    if (_state == (int)WorkflowState.Paused)
                    {
                        _tsmi.Enabled = true;
                        _tsmi = new ToolStripMenuItem("Resume", Properties.Resources.stuPause65, new EventHandler(frmWFStatusUpdate_Resume_Workflow));
                        _cms.Items.Add(_tsmi);
                    }
                    else
                    {
                        _tsmi = new ToolStripMenuItem("Pause", Properties.Resources.stuPause65, new EventHandler(frmWFStatusUpdate_Pause_Workflow));
                        if (_state != (int)WorkflowState.InProgress)
                            _tsmi.Enabled = false;
                        _cms.Items.Add(_tsmi);
                    }

                    // Stop is enabled only for InProgress and Paused.
                    _tsmi = new ToolStripMenuItem("Stop", Properties.Resources.stuStop65, new EventHandler(frmWFStatusUpdate_Stop_Workflow));
                    switch (_state)
                    {
                        case (int)WorkflowState.InProgress:
                        case (int)WorkflowState.Paused:
                            {
                                break;
                            }
                        default:
                            {
                                _tsmi.Enabled = false;
                                break;
                            }
                    }         
                    _cms.Items.Add(_tsmi);
                }

                // History is offered to every user but is disabled for workflows that have not
                // started.
                _tsmi = new ToolStripMenuItem("History", Properties.Resources.stuHistory65, new EventHandler(frmWFStatusUpdate_History_Workflow));
                if (_state == (int)WorkflowState.NotStarted)
                    _tsmi.Enabled = false;

                _cms.Items.Add(_tsmi);

                // A new menu is built on each click and opened under the horizontal middle of the
                // clicked cell, in the grid's own coordinates.
                Rectangle r = dgvWorkflows.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, true);
                _cms.Show(dgvWorkflows, new Point(r.Right - (r.Width / 2), r.Bottom));
            }
        }

        /// <summary>
        /// Two server round trips. "Fetch" with task PageStart returns the data that frmRunWorkflow
        /// needs; an empty reply stops here. Only if the dialog closes with OK is a "Start" request
        /// sent, and the workflow grid is refilled whatever "Start" returns.
        /// </summary>
        private void frmWFStatusUpdate_Start_Workflow(object sender, EventArgs e)
        {
            string _label = dgvWorkflows.SelectedRows[0].Cells["Label"].Value.ToString();
            string _model = dgvWorkflows.SelectedRows[0].Cells["Model"].Value.ToString();
            //always needs to start at position 0
            string _runXml = string.Format("<workflow label=\"{0}\" task=\"{1}\"/>", _label, "PageStart");
            // For a workflow labelled Budget this sends <workflow label="Budget"
            // task="PageStart"/>.
            string _response = dFWSActions.WorkflowAction("Fetch", _runXml);

            if (_response != string.Empty)
            {
                frmRunWorkflow _frmRW = new frmRunWorkflow();
                _frmRW.StartPosition = FormStartPosition.CenterParent;
                _frmRW.dFLoad(_label, _model, _response);
                Cursor.Current = Cursors.Default;
                DialogResult _dr = _frmRW.ShowDialog();

                if (_frmRW.DialogResult == DialogResult.OK)
                {
                    // The instance name is escaped with SecurityElement.Escape so that quotes or
                    // angle brackets entered by the user cannot break the attribute. The request
                    // filters from the dialog are inserted as they are, inside the
                    // requestmemberfilters element.
                    _runXml = string.Format("<workflow label=\"{0}\" task=\"{1}\" instance=\"{2}\" model=\"{3}\" targetenddate=\"{4}\">",
                                                _label, "PageStart", System.Security.SecurityElement.Escape(_frmRW.InstanceName), _model, _frmRW.TargetEndDate);

                    _runXml = _runXml + "<requestmemberfilters>" + _frmRW.RequestFilters + "</requestmemberfilters>";
                    _runXml = _runXml + "</workflow>";
                    _response = dFWSActions.WorkflowAction("Start", _runXml);

                    //refresh
                    bool _wfSuccess = dgvWorkflowsFill();
                }
            }
        }

        /// <summary>
        /// Stop identifies the run by its LastInstanceId and task PageEnd; the grid is refilled
        /// only when the reply is exactly "Success".
        /// </summary>
        private void frmWFStatusUpdate_Stop_Workflow(object sender, EventArgs e)
        {
            string _label = dgvWorkflows.SelectedRows[0].Cells["Label"].Value.ToString();
            string _instanceId = dgvWorkflows.SelectedRows[0].Cells["LastInstanceId"].Value.ToString();
            string _runXml = string.Format("<workflow label=\"{0}\" instanceid=\"{1}\" task=\"{2}\"/> ", _label, _instanceId, "PageEnd");
            if (dFWSActions.WorkflowAction("Stop", _runXml) == "Success")
            {
                //refresh
                bool _wfSuccess = dgvWorkflowsFill();
            }
        }

        /// <summary>
        /// Pause sends only the workflow label and refills the grid only on a "Success" reply.
        /// </summary>
        private void frmWFStatusUpdate_Pause_Workflow(object sender, EventArgs e)
        {
            string _label = dgvWorkflows.SelectedRows[0].Cells["Label"].Value.ToString();
            string _runXml = string.Format("<workflow label=\"{0}\"/>", _label);
            if (dFWSActions.WorkflowAction("Pause", _runXml) == "Success")
            {
                //refresh
                bool _wfSuccess = dgvWorkflowsFill();
            }
        }

        /// <summary>
        /// Resume sends only the workflow label and refills the grid only on a "Success" reply.
        /// </summary>
        private void frmWFStatusUpdate_Resume_Workflow(object sender, EventArgs e)
        {
            string _label = dgvWorkflows.SelectedRows[0].Cells["Label"].Value.ToString();
            string _runXml = string.Format("<workflow label=\"{0}\"/>", _label);
            if (dFWSActions.WorkflowAction("Resume", _runXml) == "Success")
            {
                //refresh
                bool _wfSuccess = dgvWorkflowsFill();
            }

        }

        /// <summary>
        /// Shows the selected workflow's past runs in a grid hosted inside a drop-down just under
        /// the selected row. The popup grid's Workflow, InstanceId and Model columns are hidden but
        /// are read by its double-click handler.
        /// </summary>
        private void frmWFStatusUpdate_History_Workflow(object sender, EventArgs e)
        {
            DataGridView _dgvInstanceList = new DataGridView();
            _dgvInstanceList.BringToFront();
            _dgvInstanceList.AllowUserToAddRows = false;
            _dgvInstanceList.AllowUserToDeleteRows = false;
            _dgvInstanceList.BackgroundColor = System.Drawing.SystemColors.MenuBar;
            _dgvInstanceList.MultiSelect = false;
            _dgvInstanceList.Name = "dgvHistory";
            _dgvInstanceList.ReadOnly = true;
            _dgvInstanceList.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            _dgvInstanceList.Size = new Size(300, 200);
            _dgvInstanceList.AutoGenerateColumns = true;
            _dgvInstanceList.RowHeadersWidth = (int)(24f * _Scale);
            _dgvInstanceList.ColumnHeadersHeight = (int)(22f * _HeightScale);
            // Double-clicking a run in the popup opens the status form for that run.
            _dgvInstanceList.CellDoubleClick += new DataGridViewCellEventHandler(frmWFStatusUpdate_dgvHistory_CellDoubleClick);

            // Empty margins and padding let the hosted grid fill the drop-down with no border gap.
            ToolStripDropDown _tsdd = new ToolStripDropDown() { Margin = Padding.Empty, Padding = Padding.Empty };
            ToolStripControlHost _tsch = new ToolStripControlHost(_dgvInstanceList);
            _tsch.Size = new Size(300, 200);
            _tsch.Margin = Padding.Empty;
            _tsch.Padding = Padding.Empty;
            int _DDnewIndex1 = _tsdd.Items.Add(_tsch);
            
            //  Get history
            string _label = dgvWorkflows.SelectedRows[0].Cells["Label"].Value.ToString();
            string _runXml = string.Format("<workflow label=\"{0}\"/>", _label);     
            string _historyXml = dFWSActions.WorkflowAction("History", _runXml);

            // An empty reply leaves the popup showing an empty grid.
            if (_historyXml != string.Empty)
            {
                DataTable _dtInstanceList = dFWSActions.XMLLoadDT(_historyXml);

                // The popup grid has no parent form yet, so it is given its own BindingContext;
                // without one, binding the DataSource would not create the columns referenced
                // below.
                _dgvInstanceList.BindingContext = new BindingContext();
                _dgvInstanceList.DataSource = _dtInstanceList;
                Helpers.GridColumns.Keep(_dgvInstanceList);
                _dgvInstanceList.Columns["Workflow"].Visible = false;
                _dgvInstanceList.Columns["InstanceName"].Width = (int)(180f * _Scale);
                _dgvInstanceList.Columns["InstanceId"].Visible = false;
                _dgvInstanceList.Columns["Model"].Visible = false;
                _dgvInstanceList.Columns["StartDateTime"].HeaderText = "Initiated On";
                _dgvInstanceList.Columns["StartDateTime"].Width = (int)(120f * _Scale);
            }

            //Set the (Location) of the popup based on the selected row
            int _htHeader = dgvWorkflows.GetCellDisplayRectangle(0, dgvWorkflows.SelectedRows[0].Index, true).Location.Y;
            Point _pt = new Point(dgvWorkflows.Location.X + _dgvInstanceList.RowHeadersWidth, dgvWorkflows.Location.Y + _htHeader + dgvWorkflows.SelectedRows[0].Height);
            _tsdd.Show(tpWorkflows, _pt);
            // Mono leaves the drop-down open after its form has closed.
            FormClosed += (s, a) => _tsdd.Close();
        }

        /// <summary>
        /// Wired to double-click on the workflow grid. It reads the selected row rather than
        /// e.RowIndex, which works because full-row selection makes the double-clicked row the
        /// selected one.
        /// </summary>
        private void frmWFStatusUpdate_HistoryList_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
                return;

            string label = dgvWorkflows.SelectedRows[0].Cells["Label"].Value.ToString();
            string instanceId = dgvWorkflows.SelectedRows[0].Cells["LastInstanceId"].Value.ToString();
            string model = dgvWorkflows.SelectedRows[0].Cells["Model"].Value.ToString();
            WorkflowState state = (WorkflowState)Convert.ToInt32(dgvWorkflows.SelectedRows[0].Cells["State"].Value.ToString());

            // A LastInstanceId of "0" or "-1" opens no status form.
            if (instanceId == "0" || instanceId == "-1")
                return;

            // Opened centered on this form.
            dFrunWorkflowStatusForm(label, instanceId, model, state, FormStartPosition.CenterParent);
        }

        /// <summary>
        /// Index 0 is the My Tasks page. Switching tabs refills the page being shown, so changing
        /// tabs also refreshes it; on failure the old rows remain.
        /// </summary>
        private void frmWFStatusUpdate_Tbc_Click(object sender, EventArgs e)
        {
            if (((TabControl)sender).SelectedIndex == 0)
            {
                bool _wfSuccess = dgvTasksFill();
            }
            else
            {
                bool _wfSuccess = dgvWorkflowsFill();
            }
        }

        /// <summary>
        /// Refreshes only the grid on the current tab, using the same index test as the tab change
        /// handler.
        /// </summary>
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            if (tbcWorkflowMonitor.SelectedIndex == 0)
            {
                bool _wfSuccess = dgvTasksFill();
            }
            else
            {
                bool _wfSuccess = dgvWorkflowsFill();
            }
        }

        /// <summary>
        /// Each column branch returns, so only one rule applies per cell.
        /// </summary>
        private void frmWFStatusUpdate_dgvTasks_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            string _colName = dgvTasks.Columns[e.ColumnIndex].Name;
            Bitmap _bmp = null;

            // "A0" shows the task name alone and "A1" adds "Approval: " in front. Any other code
            // puts its text after the first character after "Approval #:"; for example, "A3" with
            // task Review gives "Approval #:3Review".
            if (_colName == "TaskLabel")
            {
                string _taskAssType = dgvTasks.Rows[e.RowIndex].Cells["AssignmentType"].Value.ToString();
                if (_taskAssType == "A0")
                    e.Value = dgvTasks.Rows[e.RowIndex].Cells["Task"].Value.ToString();
                else
                    if (_taskAssType == "A1")
                    e.Value = "Approval: " + dgvTasks.Rows[e.RowIndex].Cells["Task"].Value.ToString();
                else
                    e.Value = "Approval #:" + dgvTasks.Rows[e.RowIndex].Cells["AssignmentType"].Value.ToString().Substring(1) + dgvTasks.Rows[e.RowIndex].Cells["Task"].Value.ToString();

                return;
            }
            
            // Maps the hidden Type text to an icon; Process, Assignment and BusinessRule have
            // images, and any other type shows a blank cell.
            if (_colName == "TaskType")
            {
                dgvTasks.Rows[e.RowIndex].Cells["Type"].Style.BackColor = Color.Yellow;

                string _type = dgvTasks.Rows[e.RowIndex].Cells["Type"].Value.ToString();
                switch (_type)
                {
                    case "Process":
                        {
                            _bmp = Properties.Resources.taskProcess65;
                            break;
                        }
                    case "Assignment":
                        {
                            _bmp = Properties.Resources.taskAssignment65;
                            break;
                        }
                    case "BusinessRule":
                        {
                            _bmp = Properties.Resources.taskRules65;
                            break;
                        }
                }

                if (_FontScale > 1f && _bmp != null)
                    e.Value = new Bitmap(_bmp, (int)(_bmp.Width * _FontScale), (int)(_bmp.Height * _FontScale)); 
                else
                    e.Value = _bmp;

                return;
            }

            // "A0" shows the complete image and every other assignment type shows pending
            // approval, matching the "Pending Submission" and "Pending Approval" tooltips.
            if (_colName == "StateImage")
            {
                if (dgvTasks.Rows[e.RowIndex].Cells["AssignmentType"].Value.ToString() == "A0")
                    _bmp = Properties.Resources.complete65;
                else
                    _bmp = Properties.Resources.pendingApproval65;
                
                if (_FontScale > 1f && _bmp != null)
                    e.Value = new Bitmap(_bmp, (int)(_bmp.Width * _FontScale), (int)(_bmp.Height * _FontScale));
                else
                    e.Value = _bmp;
            }
        }

        /// <summary>
        /// Gives text to the two image columns, which have none of their own. Header cells, where
        /// either index is -1, get no tooltip.
        /// </summary>
        private void frmWFStatusUpdate_dgvTasks_CellToolTipTextNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e)
        {
            if (e.RowIndex > -1 && e.ColumnIndex > -1)
            {
                string _colName = dgvTasks.Columns[e.ColumnIndex].Name;
                if (_colName == "TaskType")
                    e.ToolTipText = dgvTasks.Rows[e.RowIndex].Cells["Type"].Value.ToString();
                if (_colName == "StateImage")
                {
                    if (dgvTasks.Rows[e.RowIndex].Cells["AssignmentType"].Value.ToString() == "A0")
                        e.ToolTipText = "Pending Submission";
                    else
                        e.ToolTipText = "Pending Approval";
                }   
            }
        }

        /// <summary>
        /// Opens the task action dialog with the whole row, hidden columns included. Ignore hands
        /// the dialog's Workbook to the caller and closes this form; OK refills the task grid; any
        /// other result changes nothing.
        /// </summary>
        private void frmWFStatusUpdate_dgvTasks_DoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex == -1 || e.ColumnIndex == -1)
                return;

            frmWorkflowTaskAction wta = new frmWorkflowTaskAction();
            wta.StartPosition = FormStartPosition.CenterParent;
            wta.dFLoad(dgvTasks.Rows[e.RowIndex]);
            
            Cursor.Current = Cursors.Default;
            DialogResult _dr = wta.ShowDialog();
            if (_dr == DialogResult.Ignore)
            {
                Workbook = wta.Workbook;
                Close();
            }
            else
                if (_dr == DialogResult.OK)
            {
                bool _wfSuccess = dgvTasksFill();
            }
        }

        /// <summary>
        /// The run's label, instance and model come from the popup row, but the state comes from
        /// the workflow grid's selected row, the one that was selected when the popup opened.
        /// </summary>
        private void frmWFStatusUpdate_dgvHistory_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex == -1 || e.ColumnIndex == -1)
                return;

            //revert to sender (dgvHistory)
            DataGridView _dgv = (DataGridView)sender;
            string label = _dgv.Rows[e.RowIndex].Cells["Workflow"].Value.ToString();
            string instanceId = _dgv.Rows[e.RowIndex].Cells["InstanceId"].Value.ToString();
            string model = _dgv.Rows[e.RowIndex].Cells["Model"].Value.ToString();
            WorkflowState state = (WorkflowState)Convert.ToInt32(dgvWorkflows.SelectedRows[0].Cells["State"].Value.ToString());

            // Opened centered on the screen, whereas opening from the workflow grid centers it on
            // this form.
            dFrunWorkflowStatusForm(label, instanceId, model, state, FormStartPosition.CenterScreen);
        }

        /// <summary>
        /// Shows the status form modally, passing _Editor so that it can apply the same editor
        /// access.
        /// </summary>
        private void dFrunWorkflowStatusForm(string label, string instanceId, string model, WorkflowState state, FormStartPosition formStartPosition)
        {
            frmWorkflowStatus _frmWorkflowStatus = new frmWorkflowStatus();
            _frmWorkflowStatus.StartPosition = formStartPosition;
            _frmWorkflowStatus.Location = this.Location;
            _frmWorkflowStatus.dFLoad(label, instanceId, model, state, _Editor);

            Cursor.Current = Cursors.Default;
            DialogResult _dr = _frmWorkflowStatus.ShowDialog();

            //refresh if status is: WorkflowState.InProgress (resolving params)
            if (state == WorkflowState.InProgress)
            {
                bool _wfSuccess = dgvWorkflowsFill();
                dgvTasksFill();
            }
        }
    }
}
