using System.Data;
using System.Linq;
using Xunit;

namespace pelroNix.Tests
{
    [Collection("host")]
    public class DataTests
    {
        readonly HostFixture f;
        public DataTests(HostFixture f) { this.f = f; }

        // The automation object a macro reaches through COMAddIns("pelroNix").Object (call inside f.Run).
        dynamic Api() { object key = "pelroNix"; return f.Host.Application.COMAddIns.Item(ref key).Object; }

        // The newest request of the log the rule activity monitor reads.
        DataRow LastRequest() => f.Run(() => dFWSActions.RuleActivityMonitor("All", "25").Rows[0]);

        [Fact]
        public void RunBusinessRuleSilentlyRecordsTheRequest()
        {
            f.Logon();
            bool ok = f.Run(() => (bool)Api().DF_RunBusinessRule("AllocateRent", "Finance", false, false, "[Scenario].[Scenario].[Budget],[Time].[Calendar].[Jan 2024],[Entity].[Region].[North]"));
            Assert.True(ok, f.Run(() => dFGlobals.dFMessage) + string.Join("|", f.Messages));
            var r = LastRequest();
            Assert.Equal("AllocateRent", r["BusinessRule"]);
        }

        [Fact]
        public void ExtractDataSilentlyWritesTheValuesIntoAWorkbook()
        {
            f.Logon();
            bool ok = f.Run(() => (bool)Api().DF_ExtractData("Finance", "Values", false, false, false, false, "[Entity].[Region].[N1],[Scenario].[Scenario].[Actual]"));
            Assert.True(ok, f.Run(() => dFGlobals.dFMessage) + string.Join("|", f.Messages));
            string text = f.Run(() =>
            {
                var used = f.Host.ActiveSheet.UsedRange;
                return string.Join(";", Enumerable.Range(1, used.Rows.Count).Select(r => string.Join(",", Enumerable.Range(1, used.Columns.Count).Select(c => (string)System.Convert.ToString(used.Cells[r, c].Value2)))));
            });
            Assert.Contains("1200", text);
        }
    }
}
