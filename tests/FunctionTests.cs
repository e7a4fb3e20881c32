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

        // The active sheet's A1 down hold cells, B1 the formula; B1's value once Excel calculates the sheet.
        object Calc(string formula, params string[] cells) => f.Run(() =>
        {
            for (int i = 0; i < cells.Length; i++) f.Host.ActiveSheet.Cells[i + 1, 1].Value2 = cells[i];
            f.Host.Edit("B1", formula);
            f.Host.ActiveSheet.Calculate();
            return (object)f.Host.ActiveSheet.Cells[1, 2].Value2;
        });

        // A new workbook whose B1 asks DFXValue for the Finance sales revenue of an entity in a month.
        void ValueSheet(string entity, string month)
        {
            f.Run(() => f.Host.Application.Workbooks.Add());
            Calc("=DFXValue(A1,A2,A3,A4,A5)", "Finance", "[Entity].[Region].[" + entity + "]", "[Account].[Account].[SalesRevenue]", "[Scenario].[Scenario].[Actual]", "[Time].[Calendar].[" + month + "]");
        }

        double B1() => f.Run(() => Convert.ToDouble(f.Host.ActiveSheet.Cells[1, 2].Value2));

        [Fact]
        public void DfxValueShowsTheServersSumAfterARefresh()
        {
            f.Logon();
            ValueSheet("North", "Jan 2024");   // N1's 1200 in North
            f.Run(() => f.Host.Click("rbtRefreshWS"));
            Assert.Equal(1200.0, B1());
            Assert.Empty(f.Messages);
            f.Run(() => f.Host.Click("rbtSendDataWS"));   // the send recalculates the sheet: the cell keeps its value
            Assert.Equal(1200.0, B1());
        }

        [Fact]
        public void MacroFunctionsForwardToTheAutomationObject()
        {
            f.Logon();
            ValueSheet("South", "Feb 2024");   // S1's 800 in South
            Assert.Equal(true, f.Run(() => f.Host.Application.Evaluate("DFXRefreshWorksheet()")));
            Assert.Equal(800.0, B1());
            Assert.Empty(f.Messages);
        }

        // The time-offset rule: a count of periods at a level, or a factor (BEG/END: the first/last period of the year).
        [Fact]
        public void TimeOffsetsMoveAlongTheCalendar()
        {
            f.Logon();
            f.Run(() => f.Host.Application.Workbooks.Add());
            const string mar = "\"[Time].[Calendar].[Mar 2024]\"";
            Assert.Equal("[Time].[Calendar].[Feb 2024]", Calc("=DFXTimeOffset(" + mar + ",-1,\"Month\")"));
            Assert.Equal("[Time].[Calendar].[Q2 2024]", Calc("=DFXTimeOffset(" + mar + ",1,\"Quarter\")"));
            Assert.Equal("[Time].[Calendar].[Jan 2024]", Calc("=DFXTimeOffset(\"[Time].[Calendar].[May 2024]\",\"BEG\",\"Month\")"));
            Assert.Equal("[Calendar],Feb 2024,Mar 2024,Apr 2024,May 2024", Calc("=DFXTimeOffsetRange(" + mar + ",-1," + mar + ",2,\"Month\")"));
        }

        [Fact]
        public void MemberFunctionsReadTheMemberTablesAndTheView()
        {
            f.Logon();
            f.Run(() => f.Host.Application.Workbooks.Add());
            var entity = f.Run(() => f.Host.AllControls().Select(c => c.Tag).OfType<dFMember>().First(m => m.Dimension == "Entity"));
            Assert.Equal("DEMO\\bob", Calc("=DFXProperty(\"[Entity].[Region].[N1]\",\"manager\")"));
            Assert.Equal("[Entity].[" + entity.Hierarchy + "].[" + entity.Label + "]", Calc("=DFXCurrentMember(\"Entity\")"));
            Assert.Equal("[Entity].[Region],North,N1,N2", Calc("=DFXList(\"[Entity].[Region].[North]\",FALSE,\"true\",1)"));
            Assert.Equal("[Time].[Calendar].[Jan 2024]", Calc("=DFXInfo(\"variable\",\"CurrentMonth\")"));
        }
    }
}
