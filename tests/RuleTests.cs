/*
 * Checks that the add-in's stored keys and formats survive a round trip: a current view's slicer
 * goes to XML and back, tuple strings are read and edited by dimension key, report and book
 * definitions are built, saved and reloaded, and two slicers are merged. Tests that touch live
 * add-in state log on first and run their body through the fixture's Run. The tuple and merge
 * tests call the library directly.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace pelroNix.Tests
{
    /// <summary>The keys and formats the jobs rest on: member labels, tuples, report definitions, custom XML parts.</summary>
    [Collection("host")]
    public class RuleTests
    {
        readonly HostFixture f;
        /// <summary>
        /// xUnit makes a new instance for each test, and the "host" collection shares one fixture
        /// across classes, so the message list is emptied here before every test.
        /// </summary>
        public RuleTests(HostFixture f) { this.f = f; f.Messages.Clear(); }

        [Fact]
        public void CurrentViewXmlKeepsEachMemberKey()
        {
            f.Logon();
            f.Run(() =>
            {
                var view = new dFCurrentView(dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFCV);
                // The bracket, dot, quote and ampersand characters must come back unchanged after
                // the XML is written and parsed.
                view.Slicer["Entity"][0].Label = "North [old].2024";
                view.Slicer["Entity"][0].RangeOrVariable = "@Range:'P&L'!B2";   // a sheet named P&L
                var copy = new dFCurrentView();
                Assert.True(copy.SetSlicerXML(view.GetSlicerXML(true, false), true));
                // Only dimensions with a concrete first member are compared. Entries still holding
                // the placeholder label are left out of the check.
                foreach (var dimension in view.Slicer.Keys.Where(d => view.Slicer[d][0].Label != "<Current View Member>"))
                {
                    dFMember a = view.Slicer[dimension][0], b = copy.Slicer[dimension][0];
                    Assert.Equal(new[] { a.Dimension, a.Hierarchy, a.Label, a.MemberId, a.RangeOrVariable }, new[] { b.Dimension, b.Hierarchy, b.Label, b.MemberId, b.RangeOrVariable });
                }
            });
        }

        [Fact]
        public void TupleKeysAreReadAndReplacedByDimension()
        {
            // Both "Time" and "_Time_" are present, so a lookup that matched part of a key would
            // return the wrong value.
            string tuple = "Time=Calendar.2024-01-31;_Time_=Calendar.20240101;Account=Account.1110;";
            Assert.Equal("Calendar.20240101", dFCommonFunctions.ExtractTupleValue(tuple, "_Time_"));
            // The Account value 1110 is replaced by the prefix "Account." plus "1210". The
            // dictionary built from the result is then read with the lowercase key "account".
            Assert.Equal("Account.1210", dFCommonFunctions.TupleToDictionary(dFCommonFunctions.UpdateTuple(tuple, "Account", "Account.", "1210"), ";")["account"]);
            Assert.Equal("Time=Calendar.2024-01-31;Account=Account.1110;", dFCommonFunctions.RemoveTuple(tuple, "_Time_"));
            // A dimension that is absent from the tuple gives an empty string rather than an
            // error.
            Assert.Equal("", dFCommonFunctions.ExtractTupleValue(tuple, "Entity"));
        }

        [Fact]
        public void ReportDefinitionKeepsItsSectionsAndCellsThroughXml()
        {
            f.Logon();
            f.Run(() =>
            {
                var report = new dFReportDefinition { RowSections = new List<clsReportSection>(), ColumnSections = new List<clsReportSection>(), RangeName = "zallaNor_R7", ReportModel = "Finance", RowHeaderLines = 1, ColumnHeaderLines = 1 };
                // A heading with an ampersand checks that text is escaped when the design is
                // written to XML.
                report.ReportHeadings.Add(new[] { "Left & co", "Centre", "Right" });
                var rows = new clsReportSection("Row") { ID = "1" };
                rows.Cells.Add(new clsCellDefinition { Action = "Expand", Dimension = "Account", ExpandLevels = 2 });
                var columns = new clsReportSection("Column") { ID = "2" };
                columns.Cells.Add(new clsCellDefinition { Action = "Expand", Dimension = "Time", ExpandLevels = 1 });
                report.RowSections.Add(rows);
                report.ColumnSections.Add(columns);
                report.Macros["BS"] = "Checks \"R&D\"";
                // Both stored tuple ids carry 40 after the colon, and the reloaded definition is
                // expected to take its CellID from them.
                report.BuildXML("<cells><tuple id=\"3:40\"/><tuple id=\"4:40\"/></cells>");

                var loaded = new dFReportDefinition();
                loaded.LoadXMLReportDesign(report.XML, true, true);
                Assert.Equal("zallaNor_R7", loaded.RangeName);
                Assert.Equal("Left & co", loaded.ReportHeadings[0][0]);
                Assert.Equal("Checks \"R&D\"", loaded.Macros["BS"]);
                Assert.Equal(40, loaded.CellID);   // new cells are numbered after the stored ones
                // Single also asserts that exactly one section with exactly one cell survived on
                // each axis.
                clsCellDefinition row = loaded.RowSections.Single().Cells.Single(), column = loaded.ColumnSections.Single().Cells.Single();
                Assert.Equal(new object[] { "Expand", "Account", 2 }, new object[] { row.Action, row.Dimension, row.ExpandLevels });
                Assert.Equal(new object[] { "Expand", "Time", 1 }, new object[] { column.Action, column.Dimension, column.ExpandLevels });
            });
        }

        [Fact]
        public void BookDefinitionKeepsItsDynamicFilterMembersThroughXml()
        {
            f.Logon();
            f.Run(() =>
            {
                var member = new dFMember();
                // The label "Research" and the member id "R&D" differ. Because the member list is
                // keyed by Label, the read-back below shows which of the two was used as the key.
                member.Fill("Entity", "Region", "Research", "R&D", 2, 1, "Region_L1,Region_L2", "Generic", "");
                var filter = new dFDynamicFilter { GUID = "df7", Dimension = "Entity" };
                filter.MemberList.Add(member.Label, member);
                var workbook = new dFBookWorkbook { GUID = "wb7" };
                workbook.DynamicFilters.Add(filter.GUID, filter);
                var book = new dFBook();
                book.Workbooks.Add(workbook.GUID, workbook);
                f.Host.Application.Workbooks.Add();
                var loaded = new dFBook();
                loaded.LoadDefinition(dFGlobals.dFXMLParts.fSetXML("", "", book.GetXML()));
                Assert.Equal("", loaded.ErrorMessage);
                // The workbook and member collections are read back as object, hence the casts.
                var read = (dFMember)((dFBookWorkbook)loaded.Workbooks["wb7"]).DynamicFilters["df7"].MemberList["Research"];
                Assert.Equal(new[] { "Entity", "Region", "R&D", "Region_L1,Region_L2" }, new[] { read.Dimension, read.Hierarchy, read.MemberId, read.HierarchyColumns });
            });
        }

        [Fact]
        public void MergedSlicersKeepTheNarrowerSelection()
        {
            var section = new dFCurrentView();
            section.Slicer.Add("Entity", new CloneableList<dFMember> { new dFMember { Dimension = "Entity", Label = "North" } });
            var report = new dFCurrentView();
            report.Slicer.Add("Entity", new CloneableList<dFMember> { new dFMember { Dimension = "Entity", Label = "Total" } });
            report.Slicer.Add("Time", new CloneableList<dFMember> { new dFMember { Dimension = "Time", Label = "<Current View Member>" } });
            report.Slicer.Add("Account", new CloneableList<dFMember> { new dFMember { Dimension = "Account", Label = "Rent" } });
            // Entity keeps the section's own "North" rather than the report's "Total". Account,
            // which is missing from the section, is added as "Rent". The report's Time entry holds
            // only the placeholder label and is not copied in.
            section.MergeSlicer(report.Slicer);
            Assert.Equal("North", section.Slicer["Entity"][0].Label);
            Assert.Equal("Rent", section.Slicer["Account"][0].Label);
            Assert.False(section.Slicer.ContainsKey("Time"));
        }
    }
}
