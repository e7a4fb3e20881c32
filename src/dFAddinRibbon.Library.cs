/*
 * Ribbon actions for the report library: copying a sheet's report to a new sheet, opening
 * workbooks from the library dialog with an optional refresh, and pulling report definitions out
 * of a workbook while blanking its data. Much of it relies on Excel's active sheet: activating a
 * sheet is what makes dFGlobals.ActiveSheetReportRange describe that sheet. CopyReport and
 * ClearWBReports both change which sheet is active. ClearWBReports puts the original workbook and
 * sheet back before it returns.
 */
using System;
using System.Text;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Tools.Ribbon;

using Microsoft.Office.Interop.Excel;
using Excel = Microsoft.Office.Interop.Excel;
using Office = Microsoft.Office.Core;
using System.IO;

namespace pelroNix
{
  public partial class dFAddinRibbon : RibbonBase
  {
    /// <summary>
    /// Copies the active sheet to after the last worksheet and gives the copy its own report name.
    /// If sXML holds a range element, it is rewritten to point at that name.
    /// </summary>
    public void CopyReport(string sXML)
    {
      Excel.Workbook oWB = Helpers.AddinHost.Addin.AddinActions.oWorkbook;
      string sSheetName = oWB.ActiveSheet.Name;
      Excel.Worksheet wsSheetWhereReportIs = (Excel.Worksheet)oWB.Worksheets[sSheetName];
      string sAddressOfRepoRng = dFGlobals.ActiveSheetReportRange;

      // Excel makes the new copy the active sheet, which the next line depends on.
      wsSheetWhereReportIs.Copy(Type.Missing, oWB.Worksheets[oWB.Worksheets.Count]);

      Excel.Worksheet ws = (Excel.Worksheet)oWB.ActiveSheet;
      string NewSheetName = ws.Name;
      // The copy holds the report's name, copied with the sheet as Excel does: its own name below
      // takes that name's cells, and the copied one goes, so the copy holds its own report only.
      Excel.Name oCopiedName = ws.Names.Item(sAddressOfRepoRng);
      sAddressOfRepoRng = oCopiedName.RefersTo;
      oCopiedName.Delete();

      string sRangeName = dFGlobals.dFXMLParts.NextRangeName;
      // The sheet name is quoted and any apostrophe doubled, so a sheet called Bob's becomes
      // 'Bob''s'!. The name is scoped to the copy, with the old name's address.
      Excel.Name oDefinedName =
          oWB.Names.Add("'" + NewSheetName.Replace("'", "''") + "'!" + sRangeName, sAddressOfRepoRng
          , Type.Missing, Type.Missing, Type.Missing, Type.Missing
          , Type.Missing, Type.Missing, Type.Missing, Type.Missing
          , Type.Missing);
      // The R1C1 form of the new name's address is reused below to add the same name through the
      // sheet's own Names collection.
      string sRefersToR1C1 = (string)oDefinedName.RefersToR1C1;

      Excel.Name rc =
        ws.Names.Add
           (sRangeName, Type.Missing, true
             , Type.Missing, Type.Missing
             , Type.Missing, Type.Missing
             , Type.Missing, Type.Missing
             , sRefersToR1C1
             , Type.Missing);

      //------- Fix an f-up in the sXML if it happens
      Int32 iRptRng = sXML.IndexOf("<range");
      // Only the first range element is replaced. The text from its start up to the first closing
      // tag is rebuilt with fresh rc and rscs attributes and the new name. The closing tag and
      // everything after it are kept, so a closing tag must follow.
      if (iRptRng != -1) 
      {
        string sNewRC = dFGlobals.GetRangeNameRC(ws, sRangeName);
        Int32 iRE = sXML.IndexOf("</range>");
        sXML = sXML.Substring(0, iRptRng) + "<range rc=\"" + sNewRC + "\" rscs=\"" + dFGlobals.GetRangeNameRSCS(ws, sRangeName) + "\">" + sRangeName + sXML.Substring(iRE);
        string sReportRngDefinition = 
          dFGlobals.dFXMLParts.fSetXML(sRangeName, "", sXML);
      }

      // Runs whether or not the XML was rewritten.
      Helpers.AddinHost.Addin.AddinActions.UpdateReportTree();
    }

    private void OnRibbonButtonClick(object sender, RibbonControlEventArgs e)
    {
      bool b = DesignMode;
    }

    /// <summary>
    /// Returns false if the trial has expired or the dialog is not closed with OK. Otherwise it
    /// returns whether DF_OpenWorkbook succeeded.
    /// </summary>
    public bool DF_OpenLibrary()
    {
      bool bActionExecuted = false;

      if (!IsTrialExpired())
      {
        frmReportLibrary oForm = new frmReportLibrary();

        oForm.StartPosition = FormStartPosition.CenterParent;
        // When a workbook is open, the dialog starts at its folder and file.
        if (Helpers.AddinHost.Addin.AddinActions.oWorkbook != null)
        {
          oForm.FilePathSelected = Helpers.AddinHost.Addin.AddinActions.oWorkbook.FullName;
          oForm.PathSelected = Path.GetDirectoryName(oForm.FilePathSelected);
          oForm.FileNameSelected = Helpers.AddinHost.Addin.AddinActions.oWorkbook.Name;
        }
        oForm.Tag = "ReportLibrary";
        oForm.ShowDialog();
        if (oForm.DialogResult == DialogResult.OK)
        {
          bActionExecuted =
            DF_OpenWorkbook(oForm.MenuAction, oForm.FilePathSelected
            , oForm.FileNameSelected, oForm.OpenedFromLibrary);
         }
        oForm.Close();
      }
      return bActionExecuted;
    }

    /// <summary>
    /// Success means OpenWorkbook returned a workbook. The refresh only runs after that.
    /// </summary>
    public bool DF_OpenWorkbook(string sAction, string sFilePathSelected
            , string sFileNameSelected, bool bOpenedFromLibrary)
    {
      bool bActionExecuted = false;

      bActionExecuted =
              Helpers.AddinHost.Addin.AddinActions.OpenWorkbook(sFilePathSelected, sFileNameSelected
                                        , bOpenedFromLibrary) != null;
      if (bActionExecuted)
      {
        switch (sAction)
        {
          // The boolean passed to Refresh chooses the whole workbook (true) or the active
          // worksheet (false). An action string that matches no case just opens the workbook.
          case "Open & Refresh Workbook":
            Refresh(true
              , dFGlobals.CancelRefreshOption);
            break;
          case "Open & Refresh Worksheet":
            Refresh(false
              , dFGlobals.CancelRefreshOption);
            break;
          case "Open":
          default:
            break;
        }
      }

      return bActionExecuted;
    }

    /// <summary>
    /// Opens the given workbook and walks its worksheets. For each sheet with a report range, it
    /// wraps that report's definition XML in a sheet element named by the decrypted sheet name,
    /// then clears the report's data rows. It returns the joined XML, which is empty if no sheet
    /// has a report.
    /// </summary>
    public string ClearWBReports(string sWBFileName, string sWBName)
    {
      StringBuilder sBldr = new StringBuilder();
      dFReportDefinition dfRepodef;

      Excel._Workbook wbThisWB = Helpers.AddinHost.Addin.AddinActions.oWorkbook;
      Excel._Worksheet wsActiveSheet =
        (Excel._Worksheet)wbThisWB.ActiveSheet;

      // Both listener flags stay false during this work and are set to true just before returning.
      Helpers.AddinHost.Addin.AddinActions.DoNotListenForSheetActivation = false;
      Helpers.AddinHost.Addin.AddinActions.DoNotListenForDataRefresh = false;

      Excel._Workbook wbReportsSource
        = Helpers.AddinHost.Addin.AddinActions.OpenWorkbook(sWBFileName, sWBName, false);

      Excel._Workbook oWB = Helpers.AddinHost.Addin.AddinActions.oWorkbook;
      Excel._Worksheet ws = (Excel._Worksheet)oWB.ActiveSheet;

      try
      {
        foreach (Excel._Worksheet oSht in oWB.Worksheets)
        {
          // Activating the sheet is what makes ActiveSheetReportRange refer to it.
          oSht.Activate();

          if (dFGlobals.ActiveSheetReportRange != "")
          {
            dfRepodef =
              dFGlobals.dFReportDefinition
                [dFGlobals.ActiveWorkbookName]
                [dFGlobals.ActiveSheetReportRange];

            sBldr.Append("<sheet name=\"" + 
              Helpers.AddinHost.Addin.AddinActions.Decrypt(oSht.Name) + "\">");
            sBldr.Append(dfRepodef.XML);
            sBldr.Append("</sheet>");
            ClearWSReportRangeContents(oSht
                                       , dfRepodef.ColumnHeaderLines
                                       , dfRepodef.ReportHeadings.Count);
          }
        }
      }
      catch (Exception e) { }

      ws.Activate();

      // An existing connection entry for the original workbook is never overwritten.
      if (!dFGlobals.dFWorksheetConnections.ContainsKey(wbThisWB.Name))
      {
        dFGlobals.dFWorksheetConnections[wbThisWB.Name] =
          dFGlobals.dFCurrentApplication + "."
          + oWB.Name;
      }

      oWB.Close(Type.Missing, Type.Missing, Type.Missing);

      wbThisWB.Activate();
      wsActiveSheet.Activate();
      Helpers.AddinHost.Addin.AddinActions.DoNotListenForDataRefresh = true;
      Helpers.AddinHost.Addin.AddinActions.DoNotListenForSheetActivation = true;

      return sBldr.ToString();

    }

    /// <summary>
    /// Clears constant values from the first data row to the range's bottom-right corner. Header
    /// rows and formulas stay in place.
    /// </summary>
    public void ClearWSReportRangeContents(Excel._Worksheet oSheet
                                           , int ColumnHeaderLines
                                           , int nReportHeadingsCount)
    {
      // Data starts at row 1 + ColumnHeaderLines + nReportHeadingsCount + 1 of the range. For
      // example, 2 header lines and 3 headings give row 7, column 1.
      string sDelRange =
        oSheet.Range[dFGlobals.ActiveSheetReportRange].Cells
                   [1 + ColumnHeaderLines + nReportHeadingsCount + 1, 1]
                   .Address(Missing.Value, Missing.Value
                           , Excel.XlReferenceStyle.xlA1
                           , Missing.Value, Missing.Value);
      // A single cell's address has no colon, so this is the whole address.
      string xlDown = sDelRange.Split(':')[0];
      // The part after the colon is the range's bottom-right cell, so the report range must span
      // more than one cell.
      string xlToLeft =
        oSheet.Range[dFGlobals.ActiveSheetReportRange].Address(
          Missing.Value, Missing.Value
          , Excel.XlReferenceStyle.xlA1, Missing.Value, Missing.Value)
          .Split(':')[1];

      Excel.Range oRng = oSheet.Range[xlDown, xlToLeft];

      try
      {
        // SpecialCells throws when the area has no constants. The catch turns that case into doing
        // nothing.
        object oTest = oRng.SpecialCells
                                (Excel.XlCellType.xlCellTypeConstants, Type.Missing)
                                .ClearContents();
      }
      catch (Exception e) { }
    }

    private void OnRibbonToggleClick(object sender, RibbonControlEventArgs e)
    {
      // The result of opening the library is not used here.
      bool b = DF_OpenLibrary();
    }
  }
}
