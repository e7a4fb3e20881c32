/*
 * Drives the host's ribbon and dialogs to check current-view behaviour. It covers picking a member
 * from a dimension button, calling DF_MemberSelect through the add-in's COM object, and saving,
 * selecting and deleting named views. Dialog steps are registered with OnNextDialog before the
 * click that opens the dialog. A saved view is found as a ribbon control whose name starts with
 * the menu prefix and whose label is the view name.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;
using Xunit;
using static pelroNix.Tests.FormSteps;

namespace pelroNix.Tests
{
    [Collection("host")]
    public class ViewTests
    {
        readonly HostFixture f;
        public ViewTests(HostFixture f) { this.f = f; f.Messages.Clear(); }

        [Fact]
        public void PickingAMemberOnADimensionButtonChangesTheView()
        {
            f.Logon();
            // Checks buttons rbtDim_1 to rbtDim_21 for one whose Tag is a dFMember of Entity.
            // Buttons with no such tag give null and are skipped, and First throws if none
            // matches.
            string button = f.Run(() => Enumerable.Range(1, 21).Select(i => "rbtDim_" + i)
                .First(n => (f.Host.FindControl(n).Tag as dFMember)?.Dimension == "Entity"));
            // The target is always different from the current label (North when the view is on
            // South, otherwise South), so the pick has to change the view.
            string target = f.Run(() => dFGlobals.dFApplications["Planning"].dFCV.Slicer["Entity"][0].Label) == "South" ? "North" : "South";
            f.OnNextDialog(form =>
            {
                // Searches every tree view on the dialog, including nested nodes, for the node
                // whose DataRow label matches the target.
                var node = All(form).OfType<TreeView>().SelectMany(t => Nodes(t.Nodes)).First(n => ((DataRow)n.Tag)["Label"].ToString() == target);
                node.Checked = true;
                ((Button)form.Controls.Find("btnOK", true)[0]).PerformClick();
            });
            f.Run(() => f.Host.Click(button));
            Assert.Empty(f.Messages);
            Assert.Equal("Ent: " + target, f.Run(() => ((RibbonButton)f.Host.FindControl(button)).Label));
            Assert.Equal(target, f.Run(() => dFGlobals.dFApplications["Planning"].dFCV.Slicer["Entity"][0].Label));
        }

        [Fact]
        public void MemberSelectWithoutTheDialogGivesBackEachMember()
        {
            f.Logon();
            object key = "pelroNix";
            // Late binding through dynamic lets the test call the add-in's automation methods by
            // name.
            dynamic api = f.Run(() => f.Host.Application.COMAddIns.Item(ref key).Object);
            var members = f.Run(() => (object)api.DF_MemberSelect("Entity", true, false, false, "[Entity].[Region].[N2],[Entity].[Legal].[CompanyB]"));
            Assert.Equal(new[] { "[Entity].[Region].[N2]", "[Entity].[Legal].[CompanyB]" }, members);
            Assert.Null(f.Run(() => (object)api.DF_MemberSelect("Entity", true, false, false)));   // no member list: nothing chosen
        }

        /// <summary>
        /// Returns null when no control matches, which the delete test relies on.
        /// </summary>
        RibbonControl ViewButton(string menu, string label) =>
            f.Run(() => f.Host.AllControls().FirstOrDefault(c => c.Name.StartsWith(menu + "_") && c.Label == label));

        void SaveView(string label)
        {
            // The name is typed into txtValue and confirmed before rbtCVSave_0 is clicked to open
            // the dialog.
            f.OnNextDialog(form =>
            {
                form.Controls.Find("txtValue", true)[0].Text = label;
                ((Button)form.Controls.Find("btnOK", true)[0]).PerformClick();
            });
            f.Run(() => f.Host.Click("rbtCVSave_0"));
        }

        [Fact]
        public void SavingANewViewListsItAndStoresItOnTheServer()
        {
            f.Logon();
            SaveView("T1 saved");
            Assert.Empty(f.Messages);
            Assert.NotNull(ViewButton("rbtCVSelect", "T1 saved"));
            Assert.Contains("<cv", f.Run(() => dFWSActions.GetUserCV("Finance", "T1 saved")));
        }

        [Fact]
        public void SelectingASavedViewLoadsIt()
        {
            f.Logon();
            SaveView("T1 select");
            string saved = f.Run(() => dFGlobals.dFApplications["Planning"].dFCV.Slicer["Entity"][0].Label);
            // The label is overwritten after saving, so only loading the view can bring the saved
            // value back.
            f.Run(() => dFGlobals.dFApplications["Planning"].dFCV.Slicer["Entity"][0].Label = "S2");
            string select = ViewButton("rbtCVSelect", "T1 select").Name;
            f.Run(() => f.Host.Click(select));
            Assert.Empty(f.Messages);
            Assert.Equal(saved, f.Run(() => dFGlobals.dFApplications["Planning"].dFCV.Slicer["Entity"][0].Label));
            Assert.Equal("Current View: T1 select", f.Run(() => f.Host.Ribbons.SelectMany(r => r.Tabs).SelectMany(t => t.Groups).First(g => g.Name == "rgpCurrentView").Label));
        }

        [Fact]
        public void DeletingASavedViewRemovesIt()
        {
            f.Logon();
            SaveView("T1 delete");
            string delete = ViewButton("rbtCVDelete", "T1 delete").Name;
            f.Run(() => f.Host.Click(delete));
            // The delete confirmation prompt is expected and is left out of the check.
            Assert.Empty(f.Messages.Where(m => !m.StartsWith("Are you sure")));
            Assert.Null(ViewButton("rbtCVSelect", "T1 delete"));
            Assert.DoesNotContain("T1 delete", f.Run(() => dFWSActions.GetUserCV("", "")));
        }
    }
}
