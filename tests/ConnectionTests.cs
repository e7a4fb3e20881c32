/*
 * Drives the add-in's connection ribbon controls and its automation object through the shared host
 * fixture. Each test then checks the connection state, ribbon labels, drop-down contents, saved
 * configuration or dialog text that results. Every test reaches the same host through the "host"
 * collection, so the connection state carries from one test to the next, and a test that needs a
 * known starting point calls f.Logon first. A dialog is answered by a handler registered with
 * f.OnNextDialog before the click that opens it.
 */
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;
using Xunit;

namespace pelroNix.Tests
{
    /// <summary>
    /// The shared collection makes xUnit run these tests one after another against the one host
    /// rather than in parallel.
    /// </summary>
    [Collection("host")]
    public class ConnectionTests
    {
        readonly HostFixture f;
        /// <summary>
        /// Messages are cleared before the test body runs, so a message raised by Logon itself also
        /// fails a later Assert.Empty(f.Messages).
        /// </summary>
        public ConnectionTests(HostFixture f) { this.f = f; f.Messages.Clear(); }

        /// <summary>
        /// A control of another type than T throws InvalidCastException here rather than giving
        /// null.
        /// </summary>
        T Ctl<T>(string name) where T : RibbonControl => (T)f.Host.FindControl(name);

        /// <summary>
        /// A click on rbtConnect while connected disconnects, so the check keeps this from
        /// connecting again when already disconnected.
        /// </summary>
        void Disconnect() => f.Run(() => { if (dFGlobals.dFConnection.isConnected) f.Host.Click("rbtConnect"); });

        [Fact]
        public void ConnectButtonLogsOnThroughTheLogonForm()
        {
            // Logging on and then disconnecting leaves the button on its connect path, so the next
            // click opens the logon form.
            f.Logon();
            Disconnect();
            f.OnNextDialog(form =>
            {
                var url = (ComboBox)form.Controls.Find("cboServerURL", true)[0];
                // Index -1 clears any server chosen from the list, so the typed URL with its
                // trailing '/' is the one used.
                url.SelectedIndex = -1;
                url.Text = f.ServerUrl + "/";
                var auth = (ComboBox)form.Controls.Find("cboAuthentication", true)[0];
                auth.SelectedIndex = 0;
                form.Controls.Find("txtUserId", true)[0].Text = @"DEMO\bob";
                ((Button)form.Controls.Find("btnOK", true)[0]).PerformClick();
            });
            f.Run(() => f.Host.Click("rbtConnect"));
            Assert.Empty(f.Messages);
            // One library row, the relabelled button and the server's catalogs and cubes all show
            // that the logon completed; the cube names are compared in order.
            Assert.Equal(@"DEMO\bob", f.Run(() => dFGlobals.dFConnection.UserId));
            Assert.Equal(1, f.Run(() => dFGlobals.oApp.PL.frmStart.dtLibraries.Rows.Count));
            Assert.Equal("Disconnect", f.Run(() => Ctl<RibbonButton>("rbtConnect").Label));
            Assert.Contains("Planning", f.Run(() => Ctl<RibbonDropDown>("rddCatalog").Items.Select(i => i.Label).ToList()));
            Assert.Equal(new[] { "Finance", "Sales" }, f.Run(() => Ctl<RibbonDropDown>("rddCube").Items.Select(i => i.Label).ToArray()));
        }

        [Fact]
        public void ConnectButtonDisconnectsWhenConnected()
        {
            f.Logon();
            // Logon leaves the add-in connected, so this single click takes the disconnect path.
            f.Run(() => f.Host.Click("rbtConnect"));
            Assert.Empty(f.Messages);
            Assert.False(f.Run(() => dFGlobals.dFConnection.isConnected));
            Assert.Equal("Connect", f.Run(() => Ctl<RibbonButton>("rbtConnect").Label));
            Assert.False(f.Run(() => Ctl<RibbonDropDown>("rddCatalog").Visible));
            // The config file still holds the server URL for Planning after disconnecting.
            Assert.Contains("key=\"url\" application=\"Planning\" value=\"" + f.ServerUrl, System.IO.File.ReadAllText(dFGlobals.ConfigFile));
        }

        [Fact]
        public void ChoosingAModelEnablesOnlyTheButtonsTheUsersRightsAllow()
        {
            // dave may open and refresh (rights 1 + 4) but not send, design or import; the server asks for a password
            // and refuses a user it does not know.
            int port = HostFixture.FreePort();
            // A second server on a free port started with --basic asks for a password; Kill in
            // finally stops it even when an assertion fails.
            var basic = HostFixture.StartServer(port, f.MailFolder, "--basic");
            try
            {
                object key = "pelroNix";
                // DF_Logon gives back text containing 401 for an unknown user and leaves the
                // add-in disconnected, while an empty string means success.
                Assert.Contains("401", f.Run(() => (string)f.Host.Application.COMAddIns.Item(ref key).Object.DF_Logon("http://127.0.0.1:" + port, "DEMO\\zed", "pw", "Windows", false)));
                Assert.False(f.Run(() => dFGlobals.dFConnection.isConnected));
                Assert.Equal("", f.Run(() => (string)f.Host.Application.COMAddIns.Item(ref key).Object.DF_Logon("http://127.0.0.1:" + port, "DEMO\\dave", "pw", "Windows", false)));
                f.Run(() => f.Host.Select("rddCube", "Sales"));
                Assert.Equal("Sales", f.Run(() => dFGlobals.dFApplications["Planning"].SelectedCube));
                // The names are listed in the order of the expected flags: open and refresh
                // enabled, send, design and import disabled.
                Assert.Equal(new[] { true, true, false, false, false }, f.Run(() => new[] { "rbtOpenLibrary", "rbtRefresh", "rbtSendData", "rbtReportDesigner", "rbtImportReport" }.Select(n => Ctl<RibbonControl>(n).Enabled).ToArray()));
                Assert.Empty(f.Messages);
            }
            finally { basic.Kill(); }
        }

        [Fact]
        public void AutomationLogonInfoAndSelectApplication()
        {
            // An empty result from Logon means the logon succeeded.
            Assert.Equal("", f.Logon());
            object key = "pelroNix";
            dynamic api = f.Run(() => f.Host.Application.COMAddIns.Item(ref key).Object);
            Assert.Equal("Planning", f.Run(() => (string)api.DF_Info("application")));
            Assert.Contains("Entity", f.Run(() => (string[])api.DF_Info("dimensions")));
            // DF_SelectApplication must move both the model's SelectedCube and the ribbon's cube
            // drop-down.
            Assert.True(f.Run(() => (bool)api.DF_SelectApplication("Planning", "Sales")));
            Assert.Equal("Sales", f.Run(() => dFGlobals.dFApplications["Planning"].SelectedCube));
            Assert.Equal("Sales", f.Run(() => Ctl<RibbonDropDown>("rddCube").SelectedItem.Label));
            Assert.Empty(f.Messages);
        }

        [Fact]
        public void AboutShowsTheProductAndConnection()
        {
            f.Logon();
            string shown = null;
            // The handler records the form's type name and its label texts, then closes the form
            // so the click can return.
            f.OnNextDialog(form => { shown = form.GetType().Name + ": " + string.Join(" | ", form.Controls.OfType<Label>().Select(l => l.Text)); form.Close(); });
            Assert.True(f.Run(() => f.Host.Click("rbtAbout")));
            // "frmAbout: zallaNor" is 18 characters, so only the type name and the start of the
            // first label are compared; a missing dialog leaves shown null and fails here.
            Assert.Equal("frmAbout: zallaNor", shown.Substring(0, 18));
            Assert.Contains("Server: " + f.ServerUrl, shown);
        }

        [Fact]
        public void TeamsSettingsSavesTheChannel()
        {
            f.Logon();
            f.OnNextDialog(form =>
            {
                form.Controls.Find("txtChannel", true)[0].Text = "t1-channel@example.com";
                ((Button)form.Controls.Find("btnOK", true)[0]).PerformClick();
            });
            Assert.True(f.Run(() => f.Host.Click("rbtTeams")));
            Assert.Empty(f.Messages);
            // The channel typed into the dialog must be stored in the XML config under
            // teamschannel.
            Assert.Equal("t1-channel@example.com", f.Run(() => dFGlobals.XMLConfig.DFReadSetting("teamschannel", "")));
        }
    }
}
