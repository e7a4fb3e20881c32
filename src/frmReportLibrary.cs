/*
 * Builds a folder tree from the flat table that dFWSActions.GetFileLibrary returns. Each
 * TreeNode's Tag holds a LibraryEntry, and every handler reads it back to decide what the node is.
 * A pick flows from the tree or the Local File button into btnOK_Click, which fetches the entry,
 * fills the public result fields and sets DialogResult OK; the caller reads those fields once
 * ShowDialog returns. Setting SelectionType reshapes the form at once through ApplyMode. Every
 * change sent to the server is followed by LoadLibrary, which rebuilds the whole tree.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;

namespace pelroNix
{
    /// <summary>
    /// Browses the server's file library ({Personal}, {Public}, {Shared} and their folders) and
    /// picks a workbook from it or from a local file. Library files are downloaded into the local
    /// application folder, so FilePathSelected is always a local path; PathSelected is the library
    /// folder (or the local directory) and OpenedFromLibrary tells which.
    /// Modes (SelectionType / SetParameters): "" opens a workbook with a MenuAction,
    /// "SelectWorkbook" only picks a workbook, "SelectSingleReport" also picks one worksheet
    /// (Worksheets[0]), "ImportReport" copies report definitions from the picked workbook into the
    /// active one. The folder menu manages folders, saves the active workbook to the library,
    /// deletes, shares and copies reports.
    /// </summary>
    public class frmReportLibrary : Form
    {
        /// <summary>
        /// Before the dialog is shown, its file name is used to preselect a matching library file.
        /// After OK it holds the entry's folder: a library path such as {Public}\\Sales, or the
        /// directory of a local file.
        /// </summary>
        public string PathSelected = "";
        public string FilePathSelected = "";
        /// <summary>
        /// When set before loading, it picks the file to preselect and takes precedence over
        /// PathSelected.
        /// </summary>
        public string FileNameSelected = "";
        public string FileGUID = "";
        public bool OpenedFromLibrary = false;
        /// <summary>
        /// After OK this is the action combo's text. Outside the default mode the hidden combo
        /// keeps its first item, so the value stays "Open".
        /// </summary>
        public string MenuAction = "Open";
        /// <summary>
        /// Replaced on every OK. It holds one sheet name in SelectSingleReport mode and is empty
        /// otherwise.
        /// </summary>
        public List<string> Worksheets = new List<string>();

        private string sSelectionType = "";
        private string sLocalRoot = "";
        /// <summary>
        /// These are always created as tree roots, even when the library has nothing under them.
        /// </summary>
        private static readonly string[] RootFolders = { "{Personal}", "{Public}", "{Shared}" };

        // One library entry; for a folder, Path is where its own contents live.
        private class LibraryEntry
        {
            public string Label = "";
            public string Folder = "";
            public string GUID = "";
            public bool IsFolder;
            /// <summary>
            /// Set only for a file chosen through Local File. Folder is then the file's directory,
            /// and GUID stays "".
            /// </summary>
            public bool IsLocal;

            public string Path
            {
                // Example: a folder with Label "Q1" and Folder "{Public}\\Sales" gives
                // "{Public}\\Sales\\Q1". A root, whose Folder is "", gives just its Label.
                get { return IsFolder ? (Folder == "" ? Label : Folder + "\\" + Label) : Folder; }
            }
        }

        private TreeView tvLibrary;
        private ListBox lstWorksheets;
        private Label lblWorksheets;
        private Label lblAction;
        private ComboBox cboAction;
        private Button btnLocalFile;
        private Button btnSaveWorkbook;
        private Button btnOK;
        private Button btnCancel;
        private ContextMenuStrip cmsLibrary;
        private ToolStripMenuItem tsmNewFolder;
        private ToolStripMenuItem tsmRenameFolder;
        private ToolStripMenuItem tsmDelete;
        private ToolStripMenuItem tsmShare;
        private ToolStripMenuItem tsmCopyReports;
        private ToolStripMenuItem tsmRefresh;

        public frmReportLibrary()
        {
            InitializeComponent();

            // These texts are passed out unchanged as MenuAction.
            cboAction.Items.Add("Open");
            cboAction.Items.Add("Open & Refresh Workbook");
            cboAction.Items.Add("Open & Refresh Worksheet");
            cboAction.SelectedIndex = 0;
        }

        public string SelectionType
        {
            get { return sSelectionType; }
            set
            {
                // null becomes "", which selects the default open mode.
                sSelectionType = value ?? "";
                ApplyMode();
            }
        }

        public void SetParameters(string sSelectionType)
        {
            SelectionType = sSelectionType;
        }

        private void ApplyMode()
        {
            bool bWorksheets = sSelectionType == "SelectSingleReport";
            lblWorksheets.Visible = bWorksheets;
            lstWorksheets.Visible = bWorksheets;
            // The tree either ends 6 pixels left of the worksheet list or stretches to the list's
            // right edge. With the designer layout that gives 392 - 12 - 6 = 374 wide, or 572 - 12
            // = 560.
            tvLibrary.Width = bWorksheets ? lstWorksheets.Left - tvLibrary.Left - 6 : lstWorksheets.Right - tvLibrary.Left;

            // The action choice is shown only in the default mode; when hidden it still holds
            // "Open".
            bool bOpen = sSelectionType == "";
            lblAction.Visible = bOpen;
            cboAction.Visible = bOpen;

            switch (sSelectionType)
            {
                case "SelectWorkbook":
                    this.Text = "Select Workbook";
                    break;
                case "SelectSingleReport":
                    this.Text = "Select Report";
                    break;
                case "ImportReport":
                    this.Text = "Import Reports";
                    btnOK.Text = "Import";
                    break;
                default:
                    this.Text = "Report Library";
                    break;
            }
        }

        private void frmReportLibrary_Load(object sender, EventArgs e)
        {
            // sLocalRoot must be set before anything downloads, because DownloadEntry and the save
            // of a never-saved workbook both place files under it.
            sLocalRoot = dFFileFunctions.CreateAppDataFolders();
            LoadLibrary();
        }

        #region library tree

        private void LoadLibrary()
        {
            Cursor.Current = Cursors.WaitCursor;
            // BeginUpdate and EndUpdate suppress repainting while the tree is rebuilt node by
            // node.
            tvLibrary.BeginUpdate();
            // Every rebuild drops Local File nodes and the current selection.
            tvLibrary.Nodes.Clear();

            // Maps a folder path to its node, ignoring case, so "{public}\\a" and "{Public}\\A"
            // share one node. FolderNode fills it.
            Dictionary<string, TreeNode> dFolders = new Dictionary<string, TreeNode>(StringComparer.OrdinalIgnoreCase);
            foreach (string sRoot in RootFolders)
            {
                FolderNode(dFolders, sRoot);
            }

            DataTable dtLibrary = dFWSActions.GetFileLibrary(dFGlobals.dFCurrentApplication, "");
            // Without a Label column no rows are read, and only the three roots remain.
            if (dtLibrary.Columns.Contains("Label"))
            {
                foreach (DataRow oRow in dtLibrary.Rows)
                {
                    LibraryEntry oEntry = new LibraryEntry
                    {
                        Label = oRow["Label"].ToString(),
                        Folder = oRow["ParentLabel"].ToString(),
                        GUID = oRow["FileGUID"].ToString(),
                        IsFolder = oRow["Type"].ToString() == "Folder"
                    };

                    // A folder row can arrive after files inside it have already created its node.
                    // FolderNode then returns that node, and only its GUID is filled in.
                    if (oEntry.IsFolder)
                    {
                        TreeNode oFolder = FolderNode(dFolders, oEntry.Path);
                        ((LibraryEntry)oFolder.Tag).GUID = oEntry.GUID;
                    }
                    else
                    {
                        // A file's parent folder is created on demand, so the order of rows does
                        // not matter.
                        TreeNode oFile = FolderNode(dFolders, oEntry.Folder).Nodes.Add(oEntry.Label);
                        oFile.Tag = oEntry;
                        oFile.ForeColor = Color.DarkBlue;

                        // The workbook asked for (by full path or by name) is preselected.
                        if (FileNameSelected != "" ? oEntry.Label.Equals(FileNameSelected, StringComparison.OrdinalIgnoreCase)
                                                   : (PathSelected != "" && oEntry.Label.Equals(Path.GetFileName(PathSelected), StringComparison.OrdinalIgnoreCase)))
                        {
                            // If several files match, the last one in the table stays selected.
                            // Selecting raises AfterSelect, which in SelectSingleReport mode
                            // downloads the file to list its sheets.
                            tvLibrary.SelectedNode = oFile;
                        }
                    }
                }
            }

            foreach (TreeNode oRoot in tvLibrary.Nodes)
            {
                // Only the top level is expanded; deeper folders stay collapsed.
                oRoot.Expand();
            }

            tvLibrary.EndUpdate();
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// The node of a folder path, created with its parents when missing.
        /// </summary>
        private TreeNode FolderNode(Dictionary<string, TreeNode> dFolders, string sPath)
        {
            if (dFolders.ContainsKey(sPath))
            {
                return dFolders[sPath];
            }

            // Splits at the last backslash: "{Public}\\Sales\\Q1" gives Label "Q1" and Folder
            // "{Public}\\Sales". A path with no backslash becomes a top-level node.
            int iSlash = sPath.LastIndexOf('\\');
            LibraryEntry oEntry = new LibraryEntry
            {
                Label = iSlash == -1 ? sPath : sPath.Substring(iSlash + 1),
                Folder = iSlash == -1 ? "" : sPath.Substring(0, iSlash),
                IsFolder = true
            };

            // The recursion creates missing ancestors first, so the chain always ends at a node
            // already in the dictionary or at a new top-level node.
            TreeNode oNode = oEntry.Folder == "" ? tvLibrary.Nodes.Add(oEntry.Label) : FolderNode(dFolders, oEntry.Folder).Nodes.Add(oEntry.Label);
            oNode.Tag = oEntry;
            oNode.NodeFont = new Font(tvLibrary.Font, FontStyle.Bold);
            // Registered under the path as given, so a later lookup in any casing returns this
            // node.
            dFolders.Add(sPath, oNode);
            return oNode;
        }

        private LibraryEntry SelectedEntry
        {
            // null when nothing is selected. Every node this form adds carries a LibraryEntry Tag,
            // so the cast holds.
            get { return tvLibrary.SelectedNode == null ? null : (LibraryEntry)tvLibrary.SelectedNode.Tag; }
        }

        /// <summary>
        /// The folder the selection is in: the folder itself, or the folder of a file.
        /// </summary>
        private TreeNode SelectedFolderNode
        {
            get
            {
                TreeNode oNode = tvLibrary.SelectedNode;
                if (oNode != null && !((LibraryEntry)oNode.Tag).IsFolder)
                {
                    // A Local File node sits at the top level with no parent, so for it the result
                    // is null.
                    oNode = oNode.Parent;
                }
                return oNode;
            }
        }

        private void tvLibrary_AfterSelect(object sender, TreeViewEventArgs e)
        {
            LibraryEntry oEntry = (LibraryEntry)e.Node.Tag;
            // Roots are folders with no parent folder, which are the three fixed ones; they cannot
            // be renamed or deleted.
            bool bRoot = oEntry.IsFolder && oEntry.Folder == "";

            tsmRenameFolder.Enabled = oEntry.IsFolder && !bRoot;
            tsmDelete.Enabled = !bRoot;
            // Share and Copy apply only to files. A local file still enables Share, but
            // tsmShare_Click turns it away.
            tsmShare.Enabled = !oEntry.IsFolder;
            tsmCopyReports.Enabled = !oEntry.IsFolder;

            lstWorksheets.Items.Clear();
            // Sheets are read only in SelectSingleReport mode, and each selection of a library
            // file downloads it again.
            if (!oEntry.IsFolder && lstWorksheets.Visible)
            {
                string sLocalPath = DownloadEntry(oEntry);
                if (sLocalPath != "")
                {
                    LoadWorksheets(sLocalPath);
                }
            }
        }

        private void tvLibrary_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // A right click selects the node the menu is for.
            if (e.Button == MouseButtons.Right)
            {
                tvLibrary.SelectedNode = e.Node;
            }
        }

        private void tvLibrary_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // A double-click on a file confirms it at once unless a worksheet still has to be
            // chosen. On a folder, the tree's own expand and collapse is all that happens.
            if (!((LibraryEntry)e.Node.Tag).IsFolder && !lstWorksheets.Visible)
            {
                btnOK_Click(sender, e);
            }
        }

        #endregion

        #region files

        /// <summary>
        /// The local copy of an entry: library files are downloaded into the local application
        /// folder. "" when the download fails.
        /// </summary>
        private string DownloadEntry(LibraryEntry oEntry)
        {
            if (oEntry.IsLocal)
            {
                // A local file is used where it is, never copied.
                return Path.Combine(oEntry.Folder, oEntry.Label);
            }

            Cursor.Current = Cursors.WaitCursor;
            string sLocalPath = dFWSActions.OpenFileFromLibrary(dFGlobals.dFCurrentApplication, oEntry.Folder, oEntry.Label, sLocalRoot, oEntry.GUID);
            Cursor.Current = Cursors.Default;
            return sLocalPath;
        }

        /// <summary>
        /// Lists the sheets of a workbook; a workbook that was not open is opened for this and
        /// closed again.
        /// </summary>
        private void LoadWorksheets(string sLocalPath)
        {
            lstWorksheets.Items.Clear();

            Excel.Application oApp = Helpers.AddinHost.Addin.Application;
            // An open workbook is matched by file name only, so an open workbook with the same
            // name from another folder is the one listed.
            Excel.Workbook oWorkbook = FindOpenWorkbook(Path.GetFileName(sLocalPath));
            bool bOpened = false;

            try
            {
                if (oWorkbook == null)
                {
                    // The third argument opens the file read-only, so this temporary open cannot
                    // change it.
                    oWorkbook = oApp.Workbooks.Open(sLocalPath, Type.Missing, true);
                    bOpened = true;
                }

                foreach (Excel.Worksheet oSheet in oWorkbook.Worksheets)
                {
                    lstWorksheets.Items.Add(oSheet.Name);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unable to read the worksheets of " + Path.GetFileName(sLocalPath) + ": " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                // Only a workbook opened here is closed, without saving; one the user already had
                // open stays open.
                if (bOpened && oWorkbook != null)
                {
                    oWorkbook.Close(false);
                }
            }

            if (lstWorksheets.Items.Count > 0)
            {
                // The first sheet is preselected, so OK works without a click in the list.
                lstWorksheets.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Returns the first open workbook whose Name, the file name with extension, equals sName
        /// ignoring case, or null when there is none.
        /// </summary>
        private static Excel.Workbook FindOpenWorkbook(string sName)
        {
            foreach (Excel.Workbook oWorkbook in Helpers.AddinHost.Addin.Application.Workbooks)
            {
                if (oWorkbook.Name.Equals(sName, StringComparison.OrdinalIgnoreCase))
                {
                    return oWorkbook;
                }
            }
            return null;
        }

        private void btnLocalFile_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog oDialog = new OpenFileDialog())
            {
                oDialog.Filter = "Excel Workbooks|*.xlsx;*.xlsm;*.xlsb;*.xls|All Files|*.*";
                oDialog.Title = this.Text;
                if (oDialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }

                LibraryEntry oEntry = new LibraryEntry
                {
                    Label = Path.GetFileName(oDialog.FileName),
                    Folder = Path.GetDirectoryName(oDialog.FileName),
                    IsLocal = true
                };

                // The local file is shown as its own entry so it can be picked like a library file.
                TreeNode oNode = tvLibrary.Nodes.Add(oDialog.FileName);
                // The node text shows the full path, while Label keeps only the file name that
                // becomes FileNameSelected. Library-changing menu actions and Save to Library
                // refuse the node through IsLocal or its missing parent.
                oNode.Tag = oEntry;
                tvLibrary.SelectedNode = oNode;

                // When no worksheet has to be chosen, the pick is confirmed at once. In
                // SelectSingleReport mode, selecting the node has already listed its sheets.
                if (!lstWorksheets.Visible)
                {
                    btnOK_Click(sender, e);
                }
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            LibraryEntry oEntry = SelectedEntry;
            if (oEntry == null || oEntry.IsFolder)
            {
                MessageBox.Show("Select a workbook!", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (lstWorksheets.Visible && lstWorksheets.SelectedItem == null)
            {
                MessageBox.Show("Select a worksheet!", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Library files are fetched again through DownloadEntry even if AfterSelect already
            // did so. A failed fetch leaves the dialog open and the result fields unchanged.
            string sLocalPath = DownloadEntry(oEntry);
            if (sLocalPath == "")
            {
                return;
            }

            FilePathSelected = sLocalPath;
            FileNameSelected = oEntry.Label;
            PathSelected = oEntry.Folder;
            FileGUID = oEntry.GUID;
            OpenedFromLibrary = !oEntry.IsLocal;
            MenuAction = cboAction.Text;

            Worksheets = new List<string>();
            if (lstWorksheets.Visible)
            {
                Worksheets.Add(lstWorksheets.SelectedItem.ToString());
            }

            // In ImportReport mode OK succeeds only when the copy dialog returns OK. Otherwise the
            // fields above are already set, but the dialog stays open.
            if (sSelectionType == "ImportReport")
            {
                if (!CopyReportsFrom(sLocalPath))
                {
                    return;
                }
            }

            this.DialogResult = DialogResult.OK;
            // This ends ShowDialog with the result set above; the form object and its fields
            // remain for the caller.
            this.Hide();
        }

        /// <summary>
        /// Opens the workbook and lets the user copy its report definitions into the workbook
        /// that was active.
        /// </summary>
        private bool CopyReportsFrom(string sLocalPath)
        {
            Excel.Application oApp = Helpers.AddinHost.Addin.Application;
            Excel.Workbook oDestination = oApp.ActiveWorkbook;
            if (oDestination == null)
            {
                MessageBox.Show("Open the workbook to copy the reports into first!", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            // Compared by full path, ignoring case; copying a workbook into itself is refused.
            if (oDestination.FullName.Equals(sLocalPath, StringComparison.OrdinalIgnoreCase))
            {
                MessageBox.Show("Select a workbook other than the active one!", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // The next free report name belongs to the destination, so it is read before the
            // source becomes the active workbook.
            string sNextRangeName = dFGlobals.dFXMLParts.NextRangeName;

            // A source that is already open under that name is reused and is left open afterwards.
            Excel.Workbook oSource = FindOpenWorkbook(Path.GetFileName(sLocalPath));
            bool bOpened = false;
            if (oSource == null)
            {
                // Unlike in LoadWorksheets the file is opened editable here; it is closed without
                // saving below.
                oSource = oApp.Workbooks.Open(sLocalPath);
                bOpened = true;
            }
            // The source stays active while frmCopyReport loads and runs, and the destination
            // reaches it only through DestinationWB.
            oSource.Activate();

            frmCopyReport oCopy = new frmCopyReport();
            oCopy.DestinationWB = oDestination;
            oCopy.NextRangeName = sNextRangeName;
            oCopy.dFLoad(sLocalPath);
            oCopy.StartPosition = FormStartPosition.CenterParent;
            // Without events while copying: a copy made active before its definition part is added
            // would lose its report name (a name with no part is dropped), and the copy re-activates
            // the destination unannounced, so the destination is set up again below.
            oApp.EnableEvents = false;
            DialogResult oResult = oCopy.ShowDialog(this);
            oApp.EnableEvents = true;
            oCopy.Close();

            if (bOpened)
            {
                oSource.Close(false);
            }
            oDestination.Activate();
            // This runs after Cancel as well as OK, so the destination is set up again even when
            // nothing was copied.
            Helpers.AddinHost.Addin.OnWorkbookOpen(oDestination);

            // Only OK counts as a successful import; tsmCopyReports_Click ignores the result.
            return oResult == DialogResult.OK;
        }

        private void btnSaveWorkbook_Click(object sender, EventArgs e)
        {
            Excel.Workbook oWorkbook = Helpers.AddinHost.Addin.Application.ActiveWorkbook;
            // The target is the selected folder, or the folder that holds the selected file. A
            // Local File node yields null.
            TreeNode oFolderNode = SelectedFolderNode;
            if (oWorkbook == null)
            {
                MessageBox.Show("There is no active workbook to save!", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (oFolderNode == null || ((LibraryEntry)oFolderNode.Tag).IsLocal)
            {
                MessageBox.Show("Select the library folder to save the workbook in!", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            LibraryEntry oFolder = (LibraryEntry)oFolderNode.Tag;
            string sFileName = oWorkbook.Name;
            string sFileGUID = "";

            // Only direct children of the folder are checked for the same file name. A match's
            // GUID is passed to SaveFiletoLibrary; for a new name it stays "".
            foreach (TreeNode oNode in oFolderNode.Nodes)
            {
                LibraryEntry oEntry = (LibraryEntry)oNode.Tag;
                if (!oEntry.IsFolder && oEntry.Label.Equals(sFileName, StringComparison.OrdinalIgnoreCase))
                {
                    if (MessageBox.Show(sFileName + " already exists in " + oFolder.Path + ". Do you wish to replace it?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    {
                        return;
                    }
                    sFileGUID = oEntry.GUID;
                }
            }

            Cursor.Current = Cursors.WaitCursor;

            // The workbook is saved (into the local library folder when it has never been saved)
            // and a copy of the file is sent; SaveFiletoLibrary deletes the copy.
            if (oWorkbook.Path == "")
            {
                // Example: folder "{Public}\\Sales" under local root R gives R\\{Public}\\Sales,
                // mirroring the library path on disk.
                string sFolder = Path.Combine(sLocalRoot, oFolder.Path);
                Directory.CreateDirectory(sFolder);
                oWorkbook.SaveAs(Path.Combine(sFolder, sFileName));
                // SaveAs can add an extension to a new workbook's name, so the name is read back.
                sFileName = oWorkbook.Name;
            }
            else
            {
                oWorkbook.Save();
            }

            // The copy is named by a new GUID plus the workbook's extension, so the sent file
            // keeps its type.
            string sTmpFileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + Path.GetExtension(sFileName));
            File.Copy(oWorkbook.FullName, sTmpFileName, true);

            // The workbook's report definitions, keyed by workbook name, are concatenated inside
            // one reports element. A workbook without definitions sends an empty element.
            StringBuilder sbDefinitions = new StringBuilder("<reports>");
            if (dFGlobals.dFReportDefinition.ContainsKey(oWorkbook.Name))
            {
                foreach (dFReportDefinition oDefinition in dFGlobals.dFReportDefinition[oWorkbook.Name].Values)
                {
                    sbDefinitions.Append(oDefinition.XML);
                }
            }
            sbDefinitions.Append("</reports>");

            dFWSActions.SaveFiletoLibrary(dFGlobals.dFCurrentApplication, oFolder.Path, sFileName, sFileGUID, oFolder.GUID, sTmpFileName, sbDefinitions.ToString());
            Cursor.Current = Cursors.Default;

            // An empty dFGlobals.dFMessage after the upload is taken as success, and only then is
            // the tree reloaded.
            if (dFGlobals.dFMessage == "")
            {
                LoadLibrary();
            }
        }

        #endregion

        #region folder menu

        private string AskName(string sTitle, string sOldValue)
        {
            frmInputBox oInput = new frmInputBox();
            oInput.setProperties(sTitle, "Folder Name", sOldValue, "Folder Name", 100);
            oInput.StartPosition = FormStartPosition.CenterParent;
            // Cancel yields "", which every caller treats as no change.
            string sName = oInput.ShowDialog(this) == DialogResult.OK ? oInput.NewValue : "";
            oInput.Close();

            // Characters not allowed in Windows file names are refused; the backslash also
            // separates folder levels in Path.
            if (sName.IndexOfAny(new char[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' }) != -1)
            {
                MessageBox.Show("A folder name cannot contain \\ / : * ? \" < > |", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return "";
            }
            return sName;
        }

        private void tsmNewFolder_Click(object sender, EventArgs e)
        {
            // The new folder goes into the selected folder, or beside the selected file. A Local
            // File node gives a null folder and is refused.
            TreeNode oFolderNode = SelectedFolderNode;
            if (oFolderNode == null || ((LibraryEntry)oFolderNode.Tag).IsLocal)
            {
                return;
            }

            LibraryEntry oParent = (LibraryEntry)oFolderNode.Tag;
            string sName = AskName("New Folder", "");
            if (sName != "")
            {
                // A non-empty return is taken as success and triggers a full reload.
                if (dFWSActions.FileLibraryFolderActions("Create", oParent.Path, sName, "", oParent.GUID) != "")
                {
                    LoadLibrary();
                }
            }
        }

        private void tsmRenameFolder_Click(object sender, EventArgs e)
        {
            LibraryEntry oEntry = SelectedEntry;
            // Roots, whose Folder is "", and files are turned away, matching how AfterSelect
            // enables the item.
            if (oEntry == null || !oEntry.IsFolder || oEntry.Folder == "" || oEntry.IsLocal)
            {
                return;
            }

            string sName = AskName("Rename Folder", oEntry.Label);
            // The check is case-sensitive, so a change of case alone is still sent.
            if (sName != "" && sName != oEntry.Label)
            {
                // Rename passes the folder's own GUID as the fourth argument, while Create passes
                // the parent's GUID as the fifth.
                if (dFWSActions.FileLibraryFolderActions("Rename", oEntry.Path, sName, oEntry.GUID, "") != "")
                {
                    LoadLibrary();
                }
            }
        }

        private void tsmDelete_Click(object sender, EventArgs e)
        {
            LibraryEntry oEntry = SelectedEntry;
            if (oEntry == null || oEntry.IsLocal || (oEntry.IsFolder && oEntry.Folder == ""))
            {
                return;
            }

            string sQuestion = oEntry.IsFolder ? "Are you sure you wish to delete the folder " + oEntry.Path + " and everything in it?"
                                               : "Are you sure you wish to delete " + oEntry.Label + " from the library?";
            // Button2 makes No the default, so pressing Enter does not delete.
            if (MessageBox.Show(sQuestion, "Warning: " + dFGlobals.dFCurrentApplication, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
            {
                return;
            }

            if (oEntry.IsFolder)
            {
                dFWSActions.FileLibraryFolderActions("Delete", oEntry.Path, "", oEntry.GUID, "");
            }
            else
            {
                dFWSActions.DeleteFileFromLibrary(dFGlobals.dFCurrentApplication, oEntry.Folder, oEntry.Label, oEntry.GUID);
            }
            // The tree is rebuilt whatever the server returned.
            LoadLibrary();
        }

        private void tsmShare_Click(object sender, EventArgs e)
        {
            LibraryEntry oEntry = SelectedEntry;
            // The menu item is enabled for every file, so local files are turned away here.
            if (oEntry == null || oEntry.IsFolder || oEntry.IsLocal)
            {
                return;
            }

            frmShareReport oShare = new frmShareReport();
            oShare.dFLoad(oEntry.Folder, oEntry.Label, oEntry.GUID);
            oShare.StartPosition = FormStartPosition.CenterParent;
            oShare.ShowDialog(this);
            oShare.Close();
        }

        private void tsmCopyReports_Click(object sender, EventArgs e)
        {
            LibraryEntry oEntry = SelectedEntry;
            // Unlike the other menu actions, this one accepts a Local File entry and uses it in
            // place.
            if (oEntry == null || oEntry.IsFolder)
            {
                return;
            }

            string sLocalPath = DownloadEntry(oEntry);
            if (sLocalPath != "")
            {
                // The result is ignored, and the library dialog stays open after copying.
                CopyReportsFrom(sLocalPath);
            }
        }

        private void tsmRefresh_Click(object sender, EventArgs e)
        {
            LoadLibrary();
        }

        #endregion

        /// <summary>
        /// ApplyMode later sizes tvLibrary from these positions, so moving lstWorksheets changes
        /// the tree's width.
        /// </summary>
        private void InitializeComponent()
        {
            this.tvLibrary = new TreeView();
            this.lblWorksheets = new Label();
            this.lstWorksheets = new ListBox();
            this.lblAction = new Label();
            this.cboAction = new ComboBox();
            this.btnLocalFile = new Button();
            this.btnSaveWorkbook = new Button();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.cmsLibrary = new ContextMenuStrip();
            this.tsmNewFolder = new ToolStripMenuItem();
            this.tsmRenameFolder = new ToolStripMenuItem();
            this.tsmDelete = new ToolStripMenuItem();
            this.tsmShare = new ToolStripMenuItem();
            this.tsmCopyReports = new ToolStripMenuItem();
            this.tsmRefresh = new ToolStripMenuItem();
            this.cmsLibrary.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmsLibrary
            // 
            this.cmsLibrary.Items.AddRange(new ToolStripItem[] { this.tsmNewFolder, this.tsmRenameFolder, this.tsmDelete, this.tsmShare, this.tsmCopyReports, this.tsmRefresh });
            this.cmsLibrary.Name = "cmsLibrary";
            // 
            // tsmNewFolder
            // 
            this.tsmNewFolder.Name = "tsmNewFolder";
            this.tsmNewFolder.Text = "New Folder...";
            this.tsmNewFolder.Click += new EventHandler(this.tsmNewFolder_Click);
            // 
            // tsmRenameFolder
            // 
            this.tsmRenameFolder.Name = "tsmRenameFolder";
            this.tsmRenameFolder.Text = "Rename Folder...";
            this.tsmRenameFolder.Click += new EventHandler(this.tsmRenameFolder_Click);
            // 
            // tsmDelete
            // 
            this.tsmDelete.Name = "tsmDelete";
            this.tsmDelete.Text = "Delete";
            this.tsmDelete.Click += new EventHandler(this.tsmDelete_Click);
            // 
            // tsmShare
            // 
            this.tsmShare.Name = "tsmShare";
            this.tsmShare.Text = "Share...";
            this.tsmShare.Click += new EventHandler(this.tsmShare_Click);
            // 
            // tsmCopyReports
            // 
            this.tsmCopyReports.Name = "tsmCopyReports";
            this.tsmCopyReports.Text = "Copy Reports to Active Workbook...";
            this.tsmCopyReports.Click += new EventHandler(this.tsmCopyReports_Click);
            // 
            // tsmRefresh
            // 
            this.tsmRefresh.Name = "tsmRefresh";
            this.tsmRefresh.Text = "Refresh";
            this.tsmRefresh.Click += new EventHandler(this.tsmRefresh_Click);
            // 
            // tvLibrary
            // 
            this.tvLibrary.Anchor = (((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right);
            this.tvLibrary.ContextMenuStrip = this.cmsLibrary;
            this.tvLibrary.HideSelection = false;
            this.tvLibrary.Location = new Point(12, 12);
            this.tvLibrary.Name = "tvLibrary";
            this.tvLibrary.Size = new Size(560, 330);
            this.tvLibrary.TabIndex = 0;
            this.tvLibrary.AfterSelect += new TreeViewEventHandler(this.tvLibrary_AfterSelect);
            this.tvLibrary.NodeMouseClick += new TreeNodeMouseClickEventHandler(this.tvLibrary_NodeMouseClick);
            this.tvLibrary.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(this.tvLibrary_NodeMouseDoubleClick);
            // 
            // lblWorksheets
            // 
            this.lblWorksheets.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            this.lblWorksheets.AutoSize = true;
            this.lblWorksheets.Location = new Point(392, 12);
            this.lblWorksheets.Name = "lblWorksheets";
            this.lblWorksheets.TabIndex = 1;
            this.lblWorksheets.Text = "Worksheet";
            this.lblWorksheets.Visible = false;
            // 
            // lstWorksheets
            // 
            this.lstWorksheets.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Right);
            this.lstWorksheets.FormattingEnabled = true;
            this.lstWorksheets.Location = new Point(392, 30);
            this.lstWorksheets.Name = "lstWorksheets";
            this.lstWorksheets.Size = new Size(180, 303);
            this.lstWorksheets.TabIndex = 2;
            this.lstWorksheets.Visible = false;
            // 
            // lblAction
            // 
            this.lblAction.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            this.lblAction.AutoSize = true;
            this.lblAction.Location = new Point(12, 355);
            this.lblAction.Name = "lblAction";
            this.lblAction.TabIndex = 3;
            this.lblAction.Text = "Action";
            // 
            // cboAction
            // 
            this.cboAction.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            this.cboAction.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboAction.FormattingEnabled = true;
            this.cboAction.Location = new Point(56, 352);
            this.cboAction.Name = "cboAction";
            this.cboAction.Size = new Size(170, 21);
            this.cboAction.TabIndex = 4;
            // 
            // btnLocalFile
            // 
            this.btnLocalFile.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            this.btnLocalFile.Location = new Point(232, 351);
            this.btnLocalFile.Name = "btnLocalFile";
            this.btnLocalFile.Size = new Size(85, 23);
            this.btnLocalFile.TabIndex = 5;
            this.btnLocalFile.Text = "Local File...";
            this.btnLocalFile.UseVisualStyleBackColor = true;
            this.btnLocalFile.Click += new EventHandler(this.btnLocalFile_Click);
            // 
            // btnSaveWorkbook
            // 
            this.btnSaveWorkbook.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            this.btnSaveWorkbook.Location = new Point(323, 351);
            this.btnSaveWorkbook.Name = "btnSaveWorkbook";
            this.btnSaveWorkbook.Size = new Size(87, 23);
            this.btnSaveWorkbook.TabIndex = 6;
            this.btnSaveWorkbook.Text = "Save to Library";
            this.btnSaveWorkbook.UseVisualStyleBackColor = true;
            this.btnSaveWorkbook.Click += new EventHandler(this.btnSaveWorkbook_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            this.btnOK.Location = new Point(416, 351);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 7;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(497, 351);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // frmReportLibrary
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(584, 386);
            this.Controls.Add(this.tvLibrary);
            this.Controls.Add(this.lblWorksheets);
            this.Controls.Add(this.lstWorksheets);
            this.Controls.Add(this.lblAction);
            this.Controls.Add(this.cboAction);
            this.Controls.Add(this.btnLocalFile);
            this.Controls.Add(this.btnSaveWorkbook);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.MinimizeBox = false;
            this.MinimumSize = new Size(500, 300);
            this.Name = "frmReportLibrary";
            this.ShowInTaskbar = false;
            this.Text = "Report Library";
            this.Load += new EventHandler(this.frmReportLibrary_Load);
            this.cmsLibrary.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
