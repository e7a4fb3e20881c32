using Xunit;

namespace pelroNix.Tests
{
    [Collection("host")]
    public class StartTests
    {
        readonly HostFixture f;
        public StartTests(HostFixture f) { this.f = f; }

        [Fact]
        public void LogonFillsTheApplicationsFromTheServer()
        {
            string result = f.Logon();
            Assert.True(f.Run(() => dFGlobals.dFConnection.isConnected), "not connected: " + result + " / " + dFGlobals.dFMessage);
            Assert.Equal("Planning", f.Run(() => dFGlobals.dFCurrentApplication));
        }
    }
}
