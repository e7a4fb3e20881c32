/*
 * Context-menu handlers for Excel report cells: one shows a message dialog, one edits the
 * workbook's drill settings and applies them, and one builds an investigation from the selected
 * cell and runs it on a new sheet. The investigate handler and BuildMemberQuery read the active
 * workbook, the sheet's report range and the selected row and column numbers from shared dFGlobals
 * state, so that state must be set before they run. BuildMemberQuery turns the list or range
 * members of one dimension in the selected row section into a query fragment, plus a time fragment
 * when asked for time.
 */
using Microsoft.Identity.Client;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Tools;
using System;
using System.Collections.Generic;
using System.Data;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Xml.XPath;
using stdole;
using Microsoft.Office.Core;
using Application = Microsoft.Office.Interop.Excel.Application;
using XlFileFormat = Microsoft.Office.Interop.Excel.XlFileFormat;

namespace pelroNix
{
    public sealed partial class lorbeLixAddin
    {

        /// <summary>
        /// Returns a pair of strings that stay empty when time series drilling is off or no cell
        /// matches; only the first matching cell is used.
        /// </summary>
        private string[] BuildMemberQuery(dFReportDefinition reportDefinition, string reportMember, string actionType)
        {

            // need to check if an investigation involves a rowsection that has a time based measure/period and floats, if so drill time as a string

            string[] reportProperties = new string[2] { "", "" };

            // The setting is compared as text, so only an exact "0" turns the feature off.
            if (dFGlobals.ContextActiveLevels["DynamicDrillIsTimeSeriesEnabled"] == "0")
            {
                return reportProperties;
            }

            clsReportSection tSection = reportDefinition.RowSections[Convert.ToInt32(dFGlobals.SelectedRangeRowNumber)];

            for (int s = 0; s < tSection.Cells.Count; s++)
            {
                if (tSection.Cells[s].Dimension == reportMember)
                {
                    if (tSection.Cells[s].iListRange == 1)
                    {
                        // Wrapping in tildes means only the exact types List or Range match; an
                        // empty type gives "~~", which is not found.
                        if ("~List~Range~".Contains("~" + tSection.Cells[s].GetProperty("MemberType") + "~"))
                        {

                            // The first member supplies the hierarchy used to pick the member
                            // table below.
                            dFMember tMember = dFMember.FromString(tSection.Cells[s].arrMembers[0]);

                            if (actionType == "Time")
                            {

                                DataRow dr;
                                // The table is keyed as dimension.hierarchy, for example
                                // "Period.Fiscal".
                                DataTable dt = dFGlobals.GetApplicationData("DIMENSIONMEMBERS", reportMember + "." + tMember.Hierarchy);

                                for (int iMember = 0; iMember < tSection.Cells[s].arrMembers.Count; iMember++)
                                {

                                    tMember = dFMember.FromString(tSection.Cells[s].arrMembers[iMember]);

                                    // Members without a row in the table are skipped in both
                                    // lists, so dates and ids stay paired by position.
                                    dr = dt.Rows.Find(tMember.Label);

                                    if (dr != null)
                                    {
                                        // A separator goes only before the second and later
                                        // entries.
                                        if (reportProperties[0] != "")
                                        {
                                            reportProperties[0] += "|";
                                            reportProperties[1] += "|";
                                        }
                                        reportProperties[0] += dr["DateValue"].ToString();
                                        reportProperties[1] += tMember.MemberId;
                                    }

                                }

                            }
                            else
                            {
                                if (reportProperties[0] != "")
                                {
                                    reportProperties[0] += "|";
                                }

                                reportProperties[0] += tMember.MemberId;
                            }

                            // Example: members 101 and 102 with dates d1 and d2 in hierarchy
                            // Fiscal give "Period=Fiscal.d1|d2;". For non-time actions it is
                            // "Period=Fiscal.101;". In the time case the hierarchy comes from the
                            // last member read.
                            reportProperties[0] = reportMember + "=" + tMember.Hierarchy + "." + reportProperties[0] + ";";

                            if (actionType == "Time")
                            {
                                // With the same members this gives "_Time_=Fiscal.101|102;".
                                reportProperties[1] = "_Time_=" + tMember.Hierarchy + "." + reportProperties[1] + ";";
                            }

                            return reportProperties;

                        }
                    }
                }
            }


            return reportProperties;

        }


        /// <summary>
        /// Shows the dialog modally, centred on its parent.
        /// </summary>
        private void ShowTeamsMessage(Microsoft.Office.Core.CommandBarButton Ctrl, ref bool CancelDefault)
        {

            frmTeamsMessage f = new frmTeamsMessage();

            f.StartPosition = FormStartPosition.CenterParent;
            DialogResult frmResult = f.ShowDialog();

        }


        private void ShowDrillOptions(Microsoft.Office.Core.CommandBarButton Ctrl, ref bool CancelDefault)
        {

            frmDrillOptions drillForm = new frmDrillOptions();

            clsDrill drill = new clsDrill();

            // Drill settings are loaded for the active workbook only.
            drillForm.DrillInfo = drill.LoadRef(dFGlobals.ActiveWorkbookName);

            drillForm.StartPosition = FormStartPosition.CenterParent;
            DialogResult frmResult = drillForm.ShowDialog();

            if (drillForm.DialogResult == DialogResult.OK)
            {
                // The expansion is applied only when the dialog ends with OK.
                ApplyDrillExpansion(drillForm.DrillInfo);
                drillForm.Close();
            }

        }

        private void ShowInvestigate(Microsoft.Office.Core.CommandBarButton Ctrl, ref bool CancelDefault)
        {

            frmInvestigate frmInvestigate = new frmInvestigate();
            dFReportDefinition reportDef = dFGlobals.dFReportDefinition[dFGlobals.ActiveWorkbookName][dFGlobals.ActiveSheetReportRange];

            // The form is seeded with the row and column sections at the selected cell's row and
            // column numbers.
            frmInvestigate.LoadFrmInvestigateSelections(reportDef, reportDef.RowSections[Convert.ToInt32(dFGlobals.SelectedRangeRowNumber)], 
                                                        reportDef.ColumnSections[Convert.ToInt32(dFGlobals.SelectedRangeColNumber)], commandBarName);

            frmInvestigate.StartPosition = FormStartPosition.CenterParent;
            DialogResult frmResult = frmInvestigate.ShowDialog();

            if (frmInvestigate.DialogResult == DialogResult.OK)
            {

                // The new definition inherits the source report's version and starts with an empty
                // label.
                frmInvestigate.InvestigateDefinition.Version = reportDef.Version;

                frmInvestigate.InvestigateDefinition.Label = "";
                // It is run as the report of a new sheet, under the workbook's next report name.
                frmInvestigate.InvestigateDefinition.RangeName = dFGlobals.dFXMLParts.NextRangeName;
                frmInvestigate.InvestigateDefinition.BuildXML("");

                string rhinoML = frmInvestigate.InvestigateDefinition.XML;

                frmInvestigate.Close();

                // The XML is stored as the Investigate action and marked as not a refresh before
                // the new sheet is made.
                dFGlobals.XML.set_ActionXML(cFO.eActions.Investigate, rhinoML);
                dFGlobals.XML.set_ActionIsRefresh(cFO.eActions.Investigate, false, dFGlobals.CancelRefreshOption);

                // The stored investigation becomes the part of a new sheet's report range, sized as
                // the designer sizes a report, and that sheet is refreshed.
                dFReportDefinition oInvestigation = frmInvestigate.InvestigateDefinition;
                Worksheet oWS = this.Application.ActiveWorkbook.Worksheets.Add();
                // Example: 2 column header lines and 3 headings give 9 rows; 1 row header line and
                // 5 column sections give 10 columns, so the name covers R1C1:R9C10.
                oWS.Names.Add(oInvestigation.RangeName, Type.Missing, true, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, "=" + oWS.Name + "!R1C1:R" + (oInvestigation.ColumnHeaderLines + oInvestigation.ReportHeadings.Count + 4) + "C" + (oInvestigation.RowHeaderLines + oInvestigation.ColumnSections.Count + 4), Type.Missing);
                // The XML part is saved under the new range name, using the action XML stored just
                // above.
                dFGlobals.dFXMLParts.fSetXML(oInvestigation.RangeName, "", dFGlobals.XML.ActionXML[cFO.eActions.Investigate]);
                // Sheet settings are updated for the new sheet before the ribbon refresh runs.
                this.AddinActions.ActiveSheetSettings();
                Helpers.AddinHost.Wrapper.AddinRibbon.Refresh(false, dFGlobals.XML.CancelRefreshOption);

            }
        }

    }
}
