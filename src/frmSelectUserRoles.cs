/*
 * Shows a dialog for choosing users and/or security roles from a tree, and keeps the choice in
 * UserSelected. The caller should call dFLoad before showing the form, because the Shown handler
 * builds the tree from the options it stores and from any entries already in UserSelected. In
 * checkbox mode each check or uncheck goes through treeView_AfterCheck, which keeps UserSelected
 * and the tvPreview list in step. Find walks the tree for wildcard matches, and
 * treeView_AfterSelect moves the search position when the user picks a node by hand. OK in
 * single-select mode replaces the whole selection with the selected node's text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace pelroNix
{
    public partial class frmSelectUserRoles : Form
    {
        /// <summary>
        /// Ordered so GetUserRolesDisplay lists items in the order they were checked. In checkbox
        /// mode the key is the node Tag and the value is a dFUserOrRole; in single-select mode
        /// OK_Click stores the node text as both key and value.
        /// </summary>
        public OrderedDictionary UserSelected  = new OrderedDictionary();
        private string _sSelectedText = "";
        private string _sApplication = "";
        private string _sTagField = "";

        /// <summary>
        /// Set while PopulateTreeView checks nodes itself, so treeView_AfterCheck does not add a
        /// second preview node for entries that are already selected.
        /// </summary>
        private bool _bIgnoreCheckChanges;
        /// <summary>
        /// Starts true so treeView_AfterSelect does nothing until a search has found matches;
        /// Search also reads it as a request to run the search again.
        /// </summary>
        private bool _bIgnoreSelectChanges = true;
        /// <summary>
        /// Compared with enumUserOrRole: User builds only the Users branch, Role only the Roles
        /// branch, and any other value builds both.
        /// </summary>
        int _nSelectOptions = 0;

        /// <summary>
        /// Matches in tree order, plus each match's Name mapped to its index in _Found;
        /// treeView_AfterSelect uses the map to realign the search position.
        /// </summary>
        List<TreeNode> _Found = new List<TreeNode>();
        Dictionary<string, int> _FoundOrder = new Dictionary<string, int>();

        /// <summary>
        /// Index in _Found of the next match to show. After a match is shown it is one past that
        /// match, so _Found[_nFind - 1] is the node on screen.
        /// </summary>
        int _nFind = 0;
        /// <summary>
        /// Set once the last match has been shown; the next Find shows a message instead of a node
        /// and then clears it, so the Find after that starts again at the first match.
        /// </summary>
        bool _bEndSearch = false;
        string _LastSearch = "";
        /// <summary>
        /// Zero until Resize_Handler first computes the scale, which happens only once.
        /// </summary>
        private float _Factor;
        private int _InitialWidth = 500;
        private int _InitialHeight = 800;
        private float _DPIRatio = 1;
        private float _cbFactor = 1;

        public frmSelectUserRoles()
        {
            InitializeComponent();

            // add the user and role images used by the preview
            imageList.Images.Add(Helpers.UserImage.GetImage());
            // The order matters: image index 0 is the user icon and 1 is the role icon, as used
            // when preview nodes are added.
            imageList.Images.Add(Helpers.RoleImage.GetImage());
        }

        /// <summary>
        /// Stores the options that PopulateTreeView reads later, when the form is shown.
        /// bMultiSelect turns on checkboxes; without it the dialog returns a single selected node.
        /// </summary>
        public void dFLoad(string sText, bool bShowClear, bool bMultiSelect, int nSelectOptions, bool bUseCurrentApplication, string sTagField)
        {
            Text = sText;
            _nSelectOptions = nSelectOptions;
            _sApplication = (bUseCurrentApplication == false) ? "" : dFGlobals.dFCurrentApplication;
            _sTagField = sTagField;
            btnClear.Visible = bShowClear;

            SuspendLayout();
            treeView.CheckBoxes = bMultiSelect;
            Icon = Helpers.FormIcon.GetImage();
            ResumeLayout();
        }

        /// <summary>
        /// Rebuilds the tree from application data. It then checks any pre-filled UserSelected
        /// entries and lists them in the preview.
        /// </summary>
        private void PopulateTreeView(string sSelectedText = "")
        {
            _bIgnoreCheckChanges = true;
            Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            treeView.BeginUpdate();
            treeView.Nodes.Clear();

            if (_nSelectOptions != (int)enumUserOrRole.User)
            {
                DataTable roles = dFGlobals.GetApplicationData("SECURITYROLES", "");
                TreeNode Roles = treeView.Nodes.Add("Roles");
                Roles.Tag = "{Roles}";
                foreach (DataRow roleNode in roles.Rows)
                {
                    TreeNode node = Roles.Nodes.Add(roleNode["Label"].ToString());
                    node.Name = roleNode["Label"].ToString();
                    node.Tag = roleNode["Label"].ToString();
                }
            }

            if (_nSelectOptions != (int)enumUserOrRole.Role)
            {
                DataTable users = dFGlobals.GetApplicationData("USERS", _sApplication);
                TreeNode Users = treeView.Nodes.Add("Users");
                Users.Tag = "{Users}";

                foreach (DataRow userNode in users.Rows)
                {
                    TreeNode node = Users.Nodes.Add(userNode["MemberId"].ToString() + " - " + userNode["Email"].ToString());
                    node.Name = userNode["MemberId"].ToString();
                    // The Tag, read from the column named in dFLoad, becomes the UserSelected key
                    // when the node is checked. The Name stays MemberId, so Nodes.Find matches
                    // users by MemberId.
                    node.Tag = userNode[_sTagField].ToString();
                }

                // Drawing resumes before SelectedNode is set, so the selection is shown.
                treeView.EndUpdate();

                // Set selected one node, to force tree to show current selection
                if (UserSelected.Count == 1)
                {
                    // A single entry with an empty key makes the first root node the selection.
                    // The entry is then removed so it is not treated as a user or role below.
                    if (UserSelected.Contains(""))
                    { 
                        treeView.SelectedNode = treeView.Nodes[0];
                        UserSelected.Remove("");
                    }
                }
            }
            else
            {
                treeView.EndUpdate();
            }

            if (treeView.CheckBoxes)
            {
                foreach (var item in UserSelected)
                {
                    dFUserOrRole user = (dFUserOrRole)((DictionaryEntry)item).Value;

                    // Nodes.Find matches on node Name, which is the label for roles and the
                    // MemberId for users. A pre-filled user is found only when its Label equals
                    // its MemberId. Entries with no match are neither checked nor previewed.
                    TreeNode[] th = treeView.Nodes.Find(user.Label, true);
                    if (th.Count() != 0)
                    {
                        th.ElementAt(0).Checked = true;
                        if (user.Type == "U")
                        {
                            TreeNode node = tvPreview.Nodes.Add(user.Type + ":" + user.Label, user.Label, 0);
                        }
                        else
                        {
                            TreeNode node = tvPreview.Nodes.Add(user.Type + ":" + user.Label, user.Label, 1);
                        }
                    }
                }

                if (treeView.Nodes.Count != 0)
                {
                    treeView.SelectedNode = treeView.Nodes[0];

                }
            }

            // Expand the nodes
            treeView.ExpandAll();

            Cursor.Current = System.Windows.Forms.Cursors.Default;

            // Check events are handled again only after every pre-filled node has been checked.
            _bIgnoreCheckChanges = false;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            OK_Click();
        }

        /// <summary>
        /// In checkbox mode UserSelected is already current from treeView_AfterCheck. In
        /// single-select mode it is replaced by the selected node's text, which may also be a root
        /// such as "Roles".
        /// </summary>
        private void OK_Click()
        {
            // If only for handling selecting one record, update selected list, before closing
            if (treeView.CheckBoxes == false)
            {
                UserSelected.Clear();
                if (treeView.SelectedNode != null)
                    UserSelected.Add(treeView.SelectedNode.Text, treeView.SelectedNode.Text);
            }
            DialogResult = DialogResult.OK;
            Close();
        } 

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Moves the search position to the clicked node, so the next Find continues from where the
        /// user is rather than from the last match.
        /// </summary>
        private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (!_bIgnoreSelectChanges)
            {
                // Runs when the search has wrapped, or when the selection is not the last match
                // Search showed. Search increments _nFind before it selects a node, so its own
                // selections equal _Found[_nFind - 1] and are skipped here.
                if ((_bEndSearch && _nFind == 0) || (_nFind != 0 && treeView.SelectedNode != _Found[_nFind - 1]))
                {
                    _nFind = 0;
                    _bEndSearch = false;

                    TreeNode p = dFTreeViewFunctions.FindNextNode(treeView.SelectedNode, _FoundOrder);
                    if (p != null)
                    {
                        if (_FoundOrder[p.Name] != 0)
                        {
                            _nFind = _FoundOrder[p.Name] - 1;
                            return;
                        }
                    }

                    // No usable match after the clicked node, so the lookup is repeated from the
                    // first root. If that also fails, _nFind stays 0 and the next Find starts at
                    // the first match.
                    p = dFTreeViewFunctions.FindNextNode(treeView.Nodes[0], _FoundOrder);
                    if (p != null)
                    {
                        if (_FoundOrder[p.Name] != 0)
                        {
                            _nFind = _FoundOrder[p.Name] - 1;
                        }
                    }
                }
            }
        }

        private void btnFind_Click(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(txtFind.Text.ToString()) == true)
                return;

            this.Search(txtFind.Text, "Label");

            btnFind.Focus();
        }

        /// <summary>
        /// Each call shows one match. A new or first search collects all matches from the first
        /// root. Later calls with the same text step through them and wrap around after a message.
        /// </summary>
        public void Search(string searchText, string sProperty)
        {
            // A changed text or a search that has not yet found anything starts over. The same
            // text continues from _nFind.
            if (_LastSearch != searchText || _bIgnoreSelectChanges)
            {
                _Found.Clear();
                _FoundOrder.Clear();
                _bEndSearch = false;
                _LastSearch = searchText;
                _nFind = 0;

                SearchTree(searchText, sProperty, treeView.Nodes[0], _Found, _FoundOrder);

                // Anything found?
                if (_Found.Count == 0)
                {
                    DialogResult dialogResult = MessageBox.Show("No matches found!", "deFacto: Find", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;

                }

                _bIgnoreSelectChanges = false;
            }

            if (_bEndSearch == true)
            {
                DialogResult dialogResult = MessageBox.Show("You have reached the end of the search.", "deFacto: Find", MessageBoxButtons.OK, MessageBoxIcon.Information);
                _bEndSearch = false;
                return;
            }

            if (_nFind >= 0)
            {
                if (_Found.Count > 0)
                {
                    var node = _Found[_nFind];

                    // Incremented before the selection changes so treeView_AfterSelect sees the
                    // node as _Found[_nFind - 1] and leaves the position alone.
                    _nFind++;

                    treeView.SelectedNode = node;
                    treeView.SelectedNode.EnsureVisible();
                    treeView.Select();

                    // With 2 matches: the first Find shows match 0 (_nFind 1), the second shows
                    // match 1 (_nFind 2, so it resets to 0 and marks the end), the third shows the
                    // end message, and the fourth shows match 0 again.
                    if (_nFind >= _Found.Count)
                    {
                        _nFind = 0;
                        _bEndSearch = true;
                    }
                }
            }
        }

        /// <summary>
        /// Resize_Handler runs first so _DPIRatio and _cbFactor are known before the item height
        /// and buttons are scaled. The tree is filled here, after dFLoad has stored its options.
        /// </summary>
        private void frmSelectRecord_Shown(object sender, EventArgs e)
        {
            Resize_Handler();

            if (_cbFactor != 1)
            {
                treeView.ItemHeight = (int)(16 * _DPIRatio);
                Helpers.ControlScaler.ScaleControl(btnFind, _cbFactor);
                Helpers.ControlScaler.ScaleControl(btnClear, _cbFactor);
            }

            PopulateTreeView();
        }

        /// <summary>
        /// The two root nodes can never be checked. Because of that, every checked node has a
        /// parent, which treeView_AfterCheck relies on.
        /// </summary>
        protected void treeView_BeforeCheck(object sender, TreeViewCancelEventArgs e)
        {
            string name = e.Node.Text;

            if (name == "Roles")
            {
                e.Cancel = true;
            }

            if (name == "Users")
            {
                e.Cancel = true;
            }
        }

        private void treeView_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (_bIgnoreCheckChanges) return;


            // The key is the node Tag, so a role is keyed by its label and a user by the tag-field
            // value. Checking an already selected key changes nothing.
            string name = e.Node.Tag.ToString();

            if (e.Node.Checked == false)
            {
                if (UserSelected.Contains(name))
                {
                    dFUserOrRole userDelete = (dFUserOrRole)UserSelected[name];
                    tvPreview.Nodes.RemoveByKey(userDelete.Type + ":" + userDelete.Label);
                    UserSelected.Remove(name);
                }
            }
            else
            {
                if (!UserSelected.Contains(name))
                {
                    dFUserOrRole user = new dFUserOrRole();

                    user.Label = name;
                    // The parent is never null here, because treeView_BeforeCheck blocks checks on
                    // the roots.
                    if (e.Node.Parent.Text == "Roles")
                    {
                        user.Type = "R";
                    }
                    else
                    {
                        user.Type = "U";
                    }

                    UserSelected.Add(name, user);
                    // The preview key "Type:Label", for example "R:Admin", is what RemoveByKey
                    // uses when the node is unchecked.
                    if (user.Type == "U")
                    {
                        TreeNode node = tvPreview.Nodes.Add(user.Type + ":" + user.Label, user.Label, 0);
                    }
                    else
                    {
                        TreeNode node = tvPreview.Nodes.Add(user.Type + ":" + user.Label, user.Label, 1);
                    }
                }
            }
        }

        /// <summary>
        /// Closes with OK and an empty selection, so the caller receives "nothing selected" as a
        /// confirmed result.
        /// </summary>
        private void btnClear_Click(object sender, EventArgs e)
        {
            UserSelected.Clear();
            DialogResult = DialogResult.OK;
            Close();
        }

        private void txtFind_TextChanged(object sender, EventArgs e)
        {
            // Once text is typed, Enter triggers Find instead of any other accept button.
            AcceptButton = btnFind;
        }

        /// <summary>
        /// Depth-first, in display order: it checks each node, recurses into its first child, then
        /// moves to the next sibling. Matching compares node Text without regard to case.
        /// </summary>
        private void SearchTree(string searchText, string sProterty, TreeNode node, List<TreeNode> Found, Dictionary<string, int> FoundOrderList)
        {
            while (node != null)
            {
                string Display = node.Text;

                // "*son" matches texts ending in "son", "jo*" texts starting with "jo", and "*dm*"
                // or "dm" texts containing "dm".
                if (searchText.StartsWith("*") && searchText.EndsWith("*") == false)
                {
                    string searchText1 = searchText.Remove(0, 1);
                    if (Display.ToLower().EndsWith(searchText1.ToLower()))
                    {
                        // FoundOrderList is keyed by node.Name, so of two matching nodes with the
                        // same Name only the first gets an order entry. For example, a role and a
                        // user whose MemberId equals that role's label.
                        if (!FoundOrderList.ContainsKey(node.Name))
                            FoundOrderList.Add(node.Name, Found.Count);
                        Found.Add(node);
                    }

                    if (node.Nodes.Count != 0)
                    {
                        SearchTree(searchText, sProterty, node.Nodes[0], Found, FoundOrderList);
                    }

                    node = node.NextNode;
                }
                else if (searchText.EndsWith("*") && searchText.StartsWith("*") == false)
                {
                    string searchText1 = searchText.Remove(searchText.Length - 1, 1);
                    if (Display.ToLower().StartsWith(searchText1.ToLower()))
                    {
                        if (!FoundOrderList.ContainsKey(node.Name))
                            FoundOrderList.Add(node.Name, Found.Count);
                        Found.Add(node);
                    }

                    if (node.Nodes.Count != 0)
                    {
                        SearchTree(searchText, sProterty, node.Nodes[0], Found, FoundOrderList);
                    }

                    node = node.NextNode;
                }
                else
                {
                    string searchText1 = searchText;

                    if (searchText.StartsWith("*") && searchText.EndsWith("*") == true)
                    {
                        searchText1 = searchText1.Remove(0, 1);
                        searchText1 = searchText1.Remove(searchText1.Length - 1, 1);
                    }

                    if (Display.ToLower().Contains(searchText1.ToLower()))
                    {
                        if (!FoundOrderList.ContainsKey(node.Name))
                            FoundOrderList.Add(node.Name, Found.Count);
                        Found.Add(node);
                    }

                    if (node.Nodes.Count != 0)
                    {
                        SearchTree(searchText, sProterty, node.Nodes[0], Found, FoundOrderList);
                    }

                    node = node.NextNode;
                }
            }
        }
        /// <summary>
        /// Joins the labels in selection order with ";", for example "Admin;Editor". Returns an
        /// empty string when nothing is selected.
        /// </summary>
        public string GetUserRolesDisplay()
        {
            string selected = "";
            foreach (var item in UserSelected)
            {
                DictionaryEntry user = (DictionaryEntry)item;
                if (selected != "")
                {
                    selected = selected + ";";
                }
                selected = selected + ((dFUserOrRole)user.Value).Label;
            }

            return selected;
        }

        private void frmSelectUserRoles_Resize(object sender, EventArgs e)
        {
            Resize_Handler();
        }
        /// <summary>
        /// The preview gets 45% of the form width, and the check tree gets the rest. The preview is
        /// sized first because the tree's width is computed from it.
        /// </summary>
        private void Resize_Handler()
        {
            if (_Factor == 0)
            {
                Helpers.FormScale.ComputeScale(this, _InitialHeight, _InitialWidth, out _Factor, out _DPIRatio, out _cbFactor);
            }

            // Example: Width 800 with _Factor 1 gives a preview 360 wide, a tree 800-360-40 = 400
            // wide, and a preview Left of 10+400+5 = 415.
            tvPreview.Size = new System.Drawing.Size((int)(Width * 0.45), Height - treeView.Top - btnOK.Height - (int)(50 * _DPIRatio));
            treeView.Size = new System.Drawing.Size(Width - tvPreview.Width - (int)(40*_Factor), tvPreview.Height);
            tvPreview.Left = treeView.Left + treeView.Width + (int)(5*_Factor);
            lblPreview.Left = tvPreview.Left;
        }

        /// <summary>
        /// Delete on a preview item unchecks the matching tree node. treeView_AfterCheck then
        /// removes the item from UserSelected and from the preview.
        /// </summary>
        private void tree_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                e.Handled = true;
                if (tvPreview.SelectedNode != null)
                {
                    // Looks up the tree node by the preview label through Name, so it works for
                    // roles and for users whose label equals the MemberId.
                    TreeNode[] th = treeView.Nodes.Find(tvPreview.SelectedNode.Text, true);
                    if (th.Count() != 0)
                    {
                        th[0].Checked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Turns a double-click on a checkbox into a plain button press. A fast second click on a
        /// checkbox then toggles it again, like a normal click.
        /// </summary>
        private class CheckBoxTreeView : TreeView
        {
                protected override void WndProc(ref Message m)
            {
                if (m.Msg == 0x0203)
                {   // identify left mouse button double-click
                    if (this.CheckBoxes)
                    {   //only for tree with checkboxes
                        Point position = this.PointToClient(Cursor.Position);
                        if (this.HitTest(position).Location == TreeViewHitTestLocations.StateImage)
                        {   //only for clicking at checkbox
                            m.Msg = 0x0201; // treat as left mouse button down
                        }
                    }
                }
                base.WndProc(ref m);
            }
        }
    }
}
