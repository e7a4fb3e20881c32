using System;
using System.Linq;
using Xunit;

namespace pelroNix.Tests
{
    [Collection("host")]
    public class FunctionTests
    {
        readonly HostFixture f;
        public FunctionTests(HostFixture f) { this.f = f; f.Messages.Clear(); }

        // A new workbook whose sheet holds the values in A1 down and the formula in B1, and B1's value.
        object Evaluate(string formula, params string[] cells) => f.Run(() =>
        {
            f.Host.Application.Workbooks.Add();
            for (int i = 0; i < cells.Length; i++) f.Host.ActiveSheet.Cells[i + 1, 1].Value2 = cells[i];
            f.Host.Edit("B1", formula);
            return (object)f.Host.ActiveSheet.Cells[1, 2].Value2;
        });

        [Fact]
        public void DfxValueShowsTheServersSumAfterARefresh()
        {
            f.Logon();
            Evaluate("=DFXValue(A1,A2,A3,A4,A5)", "Finance", "[Entity].[Region].[North]", "[Account].[Account].[Revenue]", "[Scenario].[Scenario].[Actual]", "[Time].[Calendar].[Jan 2024]");
            f.Run(() => f.Host.Click("rbtRefreshWS"));
            Assert.Equal(1200.0, f.Run(() => Convert.ToDouble(f.Host.ActiveSheet.Cells[1, 2].Value2)));
            Assert.Empty(f.Messages);
        }
    }
}
