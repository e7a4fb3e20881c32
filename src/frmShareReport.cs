/*
 * Lets the user share a file with other users by dragging their ids between two list views: one
 * for users with access, one for users without. dFLoad stores the file GUID and calls load, which
 * fills both lists from the user table and the file's shared-user rows. Each drag moves the
 * selected items to the other list and toggles them in a pending list. A flag set when a drag
 * starts decides which list accepts the drop. OK calls a share or unshare procedure for each
 * pending item, chosen by the list it ends in; Cancel closes without any calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace pelroNix
{
    public class frmShareReport : Form
    {
        private DataTable dtUsersTable;
        private DataTable dtSharedUsers;
        /// <summary>
        /// Set when a drag starts, so that each DragEnter handler accepts only drags coming from
        /// the other list.
        /// </summary>
        private bool IsDraggingFromShared = false;

        private System.ComponentModel.IContainer components = null;
        private Button btnOK;
        private Button btnCancel;
        private ListView lvShared;
        private Label lblSharedWith;
        private ListView lvUsers;
        private Label lblNotSharedWith;

        /// <summary>
        /// Holds only items whose list differs from the one they were loaded into. Entries are
        /// toggled, so for example dragging a user to Shared and back again leaves them off this
        /// list, and OK makes no call for them.
        /// </summary>
        private readonly List<ListViewItem> UsersPendingSave = new List<ListViewItem>();

        // Private data
        private string sGlobalParentGUID = "";

        public frmShareReport()
        {
            // Required for Windows Form Designer support
            InitializeComponent();
            Icon = Helpers.FormIcon.GetImage();
        }

        public void dFLoad(string sFolder, string sFileName, string sFileGUID)
        {
            this.Text = "Share " + sFileName + " with...";
            // Must be set before load, which uses it to read the shared-user rows.
            sGlobalParentGUID = sFileGUID;
            load();
        }

        private void load()
        {
            this.lvUsers.Clear();
            this.lvUsers.Columns.Add("User Id");
            this.lvUsers.HeaderStyle = ColumnHeaderStyle.None;
            lvUsers.Update();

            this.lvShared.Clear();
            this.lvShared.Columns.Add("User Id");
            this.lvShared.HeaderStyle = ColumnHeaderStyle.None;
            lvShared.Update();

            this.dtUsersTable = dFGlobals.GetApplicationData("USERS", "");

            // Rows.Find below looks up rows by user id, so this table needs a primary key;
            // DataTable.Rows.Find throws when there is none.
            this.dtSharedUsers = dFGlobals.GetApplicationData("FILESHAREDLIBRARY", this.sGlobalParentGUID + ".U");

            // Add all of the users in the database except ourselves to the Users listview, unless they happen to correspond to users in the Shared list view
            foreach (DataRow dtUser in dtUsersTable.Rows)
            {
                // The user id is used as both the item text and its image key.
                var lvitemUser = new ListViewItem(dtUser["UserId"].ToString(), dtUser["UserId"].ToString());
                // The connected user is skipped, case-insensitively, so they never appear in
                // either list.
                if (!string.Equals(dtUser["UserId"].ToString(), dFGlobals.dFConnection.FullyQualifiedUserId, StringComparison.OrdinalIgnoreCase))
                {
                    var drFK = dtSharedUsers.Rows.Find(dtUser["UserId"].ToString());
                    if (drFK == null)
                    { // User is not in the shared with list
                        var listViewItem = this.lvUsers.Items.Add(lvitemUser);
                    }
                    else
                    { // User is in the shared with list
                        var listViewItem = this.lvShared.Items.Add(lvitemUser);
                    }
                }
            }

            this.lvUsers.AutoResizeColumn(0, ColumnHeaderAutoResizeStyle.ColumnContent);
            this.lvUsers.Update();
            this.lvShared.AutoResizeColumn(0, ColumnHeaderAutoResizeStyle.ColumnContent);
            this.lvShared.Update();
        }
        /// <summary>
        /// The same ListViewItem object moves between the lists, and List.Contains uses reference
        /// equality here, so a second move of one item removes it again.
        /// </summary>
        private void listViewItemPending(ListViewItem listViewItem)
        {
            if (!UsersPendingSave.Contains(listViewItem))
            {
                UsersPendingSave.Add(listViewItem);
            }
            else
            {
                UsersPendingSave.Remove(listViewItem);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Save any changes in the lv_shared list to Database
            foreach (var item in UsersPendingSave)
            {
                // Pending items have changed since load, so being in Shared now means newly shared
                // and being elsewhere means newly unshared. The returned strings are not checked.
                if (this.lvShared.Items.Contains(item))
                {
                    string sResult = dFGlobals.dFConnection.dbExecuteStoredProcedure("si_share_fileoffice", this.sGlobalParentGUID, item.Text.ToString(), "U");
                }
                else
                {   // User no longer shared with
                    string sResult = dFGlobals.dFConnection.dbExecuteStoredProcedure("si_unshare_fileoffice", this.sGlobalParentGUID, item.Text.ToString(), "U");
                }
            }
            UsersPendingSave.Clear();

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void lvSharedList_DragItem(object sender, ItemDragEventArgs e)
        {
            // Get the current items in listView, drag and drop as a group.
            this.IsDraggingFromShared = true;
            // Passes the source list's SelectedItems collection as the drag data, which the drop
            // handler casts back. DoDragDrop returns only when the drag ends.
            DragDropEffects a = this.lvShared.DoDragDrop(this.lvShared.SelectedItems,
                DragDropEffects.Move);
        }

        private void lvUsersList_DragItem(object sender, ItemDragEventArgs e)
        {
            // Get the current items in listView, drag and drop as a group.
            this.IsDraggingFromShared = false;
            DragDropEffects b = this.lvUsers.DoDragDrop(this.lvUsers.SelectedItems,
                DragDropEffects.Move);
        }

        private void lvShared_DragEnter(object sender, DragEventArgs e)
        {
            // If the data can be converted into items, drop is allowed.
            if (this.IsDraggingFromShared == false)
            {
                if (e.Data.GetDataPresent(typeof(ListView.SelectedListViewItemCollection)))
                {
                    e.Effect = DragDropEffects.Move;
                }
            }
        }
        private void lvUsers_DragEnter(object sender, DragEventArgs e)
        {
            // If the data can be converted into items, drop is allowed.
            if (this.IsDraggingFromShared == true)
            {
                if (e.Data.GetDataPresent(typeof(ListView.SelectedListViewItemCollection)))
                {
                    e.Effect = DragDropEffects.Move;
                }
            }
        }

        private void lvShared_DragDrop(object sender, DragEventArgs e)
        {          
            // Move the dragged items to the shared list
            foreach (var item in (ListView.SelectedListViewItemCollection)e.Data.GetData(
                typeof(ListView.SelectedListViewItemCollection)))
            {
                var i = (ListViewItem)item;
                // The item is removed from its old list before it is added, because a ListViewItem
                // cannot belong to two ListViews at once.
                this.lvUsers.Items.Remove(i);
                var listViewItem = this.lvShared.Items.Add(i);
                // Records or cancels the change for this user, depending on whether it was already
                // pending.
                listViewItemPending(i);
            }
            // Both columns are resized because one list lost items and the other gained them.
            this.lvUsers.AutoResizeColumn(0, ColumnHeaderAutoResizeStyle.ColumnContent);
            this.lvUsers.Update();
            this.lvShared.AutoResizeColumn(0, ColumnHeaderAutoResizeStyle.ColumnContent);
            this.lvShared.Update();
           
            // Deselects the moved items, which stay highlighted otherwise because HideSelection is
            // false.
            this.lvShared.SelectedItems.Clear();
        }

        private void lvUsers_DragDrop(object sender, DragEventArgs e)
        {
            // Move the dragged items to the user list
            foreach (var item in (ListView.SelectedListViewItemCollection)e.Data.GetData(
                typeof(ListView.SelectedListViewItemCollection)))
            {
                var i = (ListViewItem)item;
                // This mirrors the move into Shared: remove from Shared first, then add to Users
                // and toggle the item's pending state.
                this.lvShared.Items.Remove(i);
                var listViewItem = this.lvUsers.Items.Add(i);
                listViewItemPending(i);
            }
            this.lvUsers.AutoResizeColumn(0, ColumnHeaderAutoResizeStyle.ColumnContent);
            this.lvUsers.Update();
            this.lvShared.AutoResizeColumn(0, ColumnHeaderAutoResizeStyle.ColumnContent);
            this.lvShared.Update();

            this.lvUsers.SelectedItems.Clear();
        }

        /// <summary>
        /// Disposes the designer container, if one was created, before the base form's resources
        /// are freed.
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

        /// <summary>
        /// Builds the layout and connects the click, drag and drop events. The column setup and
        /// hidden headers are applied later in load.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.lvShared = new ListView();
            this.lblSharedWith = new Label();
            this.lvUsers = new ListView();
            this.lblNotSharedWith = new Label();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Location = new Point(469, 275);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(550, 275);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // lvShared
            // 
            this.lvShared.AllowDrop = true;
            this.lvShared.HideSelection = false;
            this.lvShared.Location = new Point(12, 27);
            this.lvShared.Name = "lvShared";
            this.lvShared.Size = new Size(300, 240);
            this.lvShared.TabIndex = 3;
            this.lvShared.UseCompatibleStateImageBehavior = false;
            this.lvShared.View = View.Details;
            this.lvShared.ItemDrag += new ItemDragEventHandler(this.lvSharedList_DragItem);
            this.lvShared.DragDrop += new DragEventHandler(this.lvShared_DragDrop);
            this.lvShared.DragEnter += new DragEventHandler(this.lvShared_DragEnter);
            // 
            // lblSharedWith
            // 
            this.lblSharedWith.AutoSize = true;
            this.lblSharedWith.Location = new Point(9, 9);
            this.lblSharedWith.Name = "lblSharedWith";
            this.lblSharedWith.Size = new Size(97, 13);
            this.lblSharedWith.TabIndex = 5;
            this.lblSharedWith.Text = "Users With Access";
            // 
            // lvUsers
            // 
            this.lvUsers.AllowDrop = true;
            this.lvUsers.HideSelection = false;
            this.lvUsers.Location = new Point(325, 27);
            this.lvUsers.Name = "lvUsers";
            this.lvUsers.Size = new Size(300, 240);
            this.lvUsers.TabIndex = 6;
            this.lvUsers.UseCompatibleStateImageBehavior = false;
            this.lvUsers.View = View.Details;
            this.lvUsers.ItemDrag += new ItemDragEventHandler(this.lvUsersList_DragItem);
            this.lvUsers.DragDrop += new DragEventHandler(this.lvUsers_DragDrop);
            this.lvUsers.DragEnter += new DragEventHandler(this.lvUsers_DragEnter);
            // 
            // lblNotSharedWith
            // 
            this.lblNotSharedWith.AutoSize = true;
            this.lblNotSharedWith.Location = new Point(322, 9);
            this.lblNotSharedWith.Name = "lblNotSharedWith";
            this.lblNotSharedWith.Size = new Size(112, 13);
            this.lblNotSharedWith.TabIndex = 7;
            this.lblNotSharedWith.Text = "Users Without Access";
            // 
            // frmShareReport
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(634, 305);
            this.Controls.Add(this.lblNotSharedWith);
            this.Controls.Add(this.lvUsers);
            this.Controls.Add(this.lblSharedWith);
            this.Controls.Add(this.lvShared);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Name = "frmShareReport";
            this.Text = "Share";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
