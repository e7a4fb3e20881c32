/*
 * Handles the designer's OK button by building a report definition from the form and validating it
 * against the current application. A failed validation shows the message and keeps the dialog
 * open. A valid definition takes over the current design's identity, gets a named sheet range if
 * it has none, and is saved as XML. It is then cached per workbook and range name before the
 * dialog closes with OK.
 */
using System;
using Helpers;

namespace pelroNix
{
  public partial class frmDesigner : System.Windows.Forms.Form
  {
    private void OnOkClicked(
      object sender,
      EventArgs e)
    {
      // A null result means the form could not produce a definition, so nothing happens.
      dFReportDefinition reportDefinition = this.BuildReportDefinition();
      if (reportDefinition == null)
        return;
      string message;
      if (!dFGlobals.ValidateReport(dFGlobals.dFApplications[dFGlobals.dFCurrentApplication], reportDefinition, true, out message))
      {
        System.Windows.Forms.MessageBox.Show("Report Definition for worksheet '" + ActiveSheetAccessor.Invoke(AddinHost.Addin.Application).Name + "'\r\n\r\n" + message, "Report Definition Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
      }
      else
      {
        // A nonzero warning count still shows the validation message, but saving goes on.
        if (reportDefinition.Warnings != 0)
        {
          System.Windows.Forms.MessageBox.Show("Report Definition for worksheet '" + ActiveSheetAccessor.Invoke(AddinHost.Addin.Application).Name + "'\r\n\r\n" + message, "Report Definition Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
        }
        // The range name, GUID and LastID are copied from the current design before it is
        // replaced.
        reportDefinition.RangeName = this.ReportDesign.RangeName;
        reportDefinition.GUID = this.ReportDesign.GUID;
        reportDefinition.LastID = this.ReportDesign.LastID;
        this.ReportDesign = reportDefinition;
        if (!AddinHost.Addin.NamedRangeExists(this.ReportDesign.RangeName))
        {
          // The range spans R1C1 to the header, heading and layout row and column counts. For
          // example, 2 header lines, 1 heading and 3 layout rows give R5. Quotes in the sheet name
          // are doubled for the formula.
          ActiveSheetAccessor.Invoke(AddinHost.Addin.Application).Names.Add(this.ReportDesign.RangeName, Type.Missing, true, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, "='" + WorkbookActiveSheetAccessor.Invoke(ActiveWorkbookAccessor.Invoke(AddinHost.Addin.Application)).Name.Replace("'", "''") + "'!R1C1:R" + (this.ReportDesign.ColumnHeaderLines + this.ReportDesign.ReportHeadings.Count + this.layoutPanel.RowCount - 1) + "C" + (this.ReportDesign.RowHeaderLines + this.layoutPanel.ColumnCount), Type.Missing);
          dFGlobals.ActiveSheetReportRange = this.ReportDesign.RangeName;
        }
        this.ReportDesign.RangeRC = dFGlobals.GetRangeNameRC(ActiveSheetAccessor.Invoke(AddinHost.Addin.Application), this.ReportDesign.RangeName);
        this.ReportDesign.RangeRSCS = dFGlobals.GetRangeNameRSCS(ActiveSheetAccessor.Invoke(AddinHost.Addin.Application), this.ReportDesign.RangeName);
        this.ReportDesign.BuildXML("");
        // The GUID is replaced by the value fSetXML returns.
        this.ReportDesign.GUID = dFGlobals.dFXMLParts.fSetXML(this.ReportDesign.RangeName, this.ReportDesign.GUID, this.ReportDesign.XML);
        // The per-workbook dictionary is created on first use, then the entry is added or
        // overwritten.
        if (!dFGlobals.dFReportDefinition.ContainsKey(dFGlobals.ActiveWorkbookName))
          dFGlobals.dFReportDefinition.Add(dFGlobals.ActiveWorkbookName, new System.Collections.Generic.Dictionary<string, dFReportDefinition>());
        if (!dFGlobals.dFReportDefinition[dFGlobals.ActiveWorkbookName].ContainsKey(this.ReportDesign.RangeName))
          dFGlobals.dFReportDefinition[dFGlobals.ActiveWorkbookName].Add(this.ReportDesign.RangeName, this.ReportDesign);
        else
          dFGlobals.dFReportDefinition[dFGlobals.ActiveWorkbookName][this.ReportDesign.RangeName] = this.ReportDesign;
        EnabledSetter.Invoke(AddinHost.Wrapper.AddinRibbon.rbtCopyReport, true);
        this.DialogResult = System.Windows.Forms.DialogResult.OK;
        this.Close();
      }
    }
  }
}
