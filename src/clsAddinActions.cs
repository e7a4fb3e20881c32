/*
 * Ties the Excel add-in's active sheet to its saved data connection, report definition and
 * cell-fetch requests, all through shared state on dFGlobals and the running Excel Application.
 * ActiveSheetSettings is the entry point for the active sheet. It writes out stored XML parts,
 * reselects the connection and data saved by SaveSheetConnection under the sheet's name, loads the
 * sheet's report definition and, when connected, fetches models over the used range.
 * BuildFetchCellsRequest turns collected function references into batches of fetch elements keyed
 * "key~index", and loadResultsToDictionary or loadResultsToCells read that same key format back
 * from results XML. ReFreshStart and ReFreshStop bracket a refresh and share one Stopwatch.
 */
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Diagnostics;
using Application = Microsoft.Office.Interop.Excel.Application;
using Window = Microsoft.Office.Interop.Excel.Window;
using Range = Microsoft.Office.Interop.Excel.Range;
using Worksheet = Microsoft.Office.Interop.Excel.Worksheet;

namespace pelroNix
{
    public partial class clsAddinActions
    {
        public clsAddinActions()
        { }
        /// <summary>
        /// Returns the value stored for the active sheet's name. It returns "." when not connected,
        /// when the active workbook's name is empty, or when the sheet has no entry. A "." splits
        /// into two empty parts, which ActiveSheetSettings treats as no saved connection.
        /// </summary>
        public string GetSheetConnection()
        {
            if (!dFGlobals.dFConnection.isConnected)
            {
                return ".";
            }
            if ((Helpers.AddinHost.Addin.Application.ActiveWorkbook.Name ?? "").Length == 0)
            {
                return ".";
            }
            string sKey = Helpers.AddinHost.Addin.Application.ActiveSheet.Name;
            if (!dFGlobals.dFWorksheetConnections.ContainsKey(sKey))
            {
                return ".";
            }
            return dFGlobals.dFWorksheetConnections[sKey];
        }
        /// <summary>
        /// Stores the connection string under the active sheet's name, adding a new entry or
        /// overwriting an existing one. The key is the sheet name alone, without the workbook.
        /// Nothing is stored when there is no active workbook.
        /// </summary>
        public void SaveSheetConnection(string sConnection)
        {
            string sKey = "";
            if (Helpers.AddinHost.Addin.Application.ActiveWorkbook != null)
            {
                sKey = Helpers.AddinHost.Addin.Application.ActiveSheet.Name;
            }
            if ((sKey ?? "") != "")
            {
                if (!dFGlobals.dFWorksheetConnections.ContainsKey(sKey))
                {
                    dFGlobals.dFWorksheetConnections.Add(sKey, sConnection);
                }
                else
                {
                    dFGlobals.dFWorksheetConnections[sKey] = sConnection;
                }

            }
        }
        public void ActiveSheetSettings()
        {
            //
            //Control active sheet functionality.
            //  activate and display zallanor
            //  save and reaload XML Part        
            //  load and activate selected connection if we have one
            Helpers.AddinHost.Addin.Application.StatusBar = false;
            // The current cursor is kept so it can be put back at the end, after the wait cursor
            // shown during the work.
            var oCursor = Helpers.AddinHost.Addin.Application.Cursor;
            Helpers.AddinHost.Addin.Application.Cursor = Microsoft.Office.Interop.Excel.XlMousePointer.xlWait;

            //
            //write out all loaded xmlparts
            foreach (KeyValuePair<string, string> oKV in dFGlobals.dFXMLParts.XMLParts)
            {
                // Every stored XML part is passed to XMLPart except one whose key equals the
                // active sheet's name.
                if (!Helpers.AddinHost.Addin.Application.ActiveSheet.Name.Equals(oKV.Key))
                {
                    dFGlobals.dFXMLParts.XMLPart(oKV.Value);
                }
            }

            //
            //select the connection saved for this sheet
            string[] sConnection = Helpers.AddinHost.Addin.AddinActions.GetSheetConnection().Split('.');
            if (dFGlobals.dFConnection.isConnected)
            {
                // The saved value is read as the connection name before the first dot and the data
                // name after it. An empty connection name means nothing is reselected.
                if (!"".Equals(sConnection[0]))
                {
                    int i = 0;
                    while (i < dFGlobals.dFConnection.connections.Count)
                    {
                        if (sConnection[0].Equals(dFGlobals.dFConnection.connections[i].Name))
                        {
                            // When the saved connection is not the current one, it becomes current
                            // and the loop ends. The saved data name is therefore applied only
                            // when that connection was already selected.
                            if (i != dFGlobals.dFConnection.connection)
                            {
                                dFGlobals.dFConnection.connection = i;
                                dFGlobals.dFConnection.activeConnection = dFGlobals.dFConnection.connections[i].Guid;
                                break;
                            }

                            // Finds the data entry whose name matches the second part and selects
                            // it by index and Guid if it differs. The outer break follows whether
                            // or not a match is found.
                            int j = 0;
                            while (j < dFGlobals.dFData.dFData.Count)
                            {
                                if (sConnection[1].Equals(dFGlobals.dFData.dFData[j].Name))
                                {
                                    if (j != dFGlobals.dFConnection.dataSelection)
                                    {
                                        dFGlobals.dFConnection.dataSelection = j;
                                        dFGlobals.dFConnection.activeData = dFGlobals.dFData.dFData[j].Guid;
                                    }
                                    break;
                                }
                                j++;
                            }
                            break;
                        }
                        i++;
                    }
                }
            }
            //
            //load the XML report definition part and set the REPORTRANGE flag
            dynamic scope = this;
            // The returned range name is empty when the sheet has no report-range name or its XML
            // part is missing. Below, it sets ReportRange only while connected, and only then is
            // the used range passed to FetchModels.
            dFGlobals.ActiveSheetReportRange = scope.LoadReportDefintionXMLPart(Helpers.AddinHost.Addin.Application.ActiveSheet);

            //
            //populate/refresh current worksheet
            if (dFGlobals.dFConnection.isConnected)
            {
                if (!"".Equals(dFGlobals.ActiveSheetReportRange))
                {
                    dFGlobals.ReportRange = true;
                }
                else
                {
                    dFGlobals.ReportRange = false;
                }
                clsAddinModelActions.FetchModels(Helpers.AddinHost.Addin.Application.ActiveSheet.UsedRange);
            }

            Helpers.AddinHost.Addin.Application.Cursor = oCursor;
        }

        /// <summary>
        /// Finds the sheet's report-range name, caches its report definition per workbook and range
        /// name, and returns the range name used as the key.
        /// </summary>
        public string LoadReportDefintionXMLPart(Worksheet oWS)
        {
            string sRange = "";
            dynamic sRangeAddress;
            string[] sRangeN;

            // The "zallaNor_R" name marks the sheet's report range; without it an empty string is
            // returned and no report range is set.
            Name zallanor_r = this.GetName(Helpers.AddinHost.Addin.Application.ActiveWorkbook, "zallaNor_R", oWS);
            if (zallanor_r != null)
            {
                sRangeAddress = zallanor_r.Name;
                // The name is "Sheet!zallaNor_Rn" for a sheet's own name; the part after "!" is
                // the key into the XML parts, otherwise the whole name is used.
                sRangeN = sRangeAddress.Split('!');
                if (sRangeN.Count() > 1)
                {
                    sRange = sRangeN[1];
                }
                else
                {
                    sRange = zallanor_r.Name;
                }
                // The workbook-level dictionary is created even when not connected, so the lookups
                // by ActiveWorkbookName below always find it.
                if (!dFGlobals.dFReportDefinition.ContainsKey(dFGlobals.ActiveWorkbookName))
                {
                    dFGlobals.dFReportDefinition.Add(dFGlobals.ActiveWorkbookName, new Dictionary<string, dFReportDefinition>());
                }
                if (dFGlobals.dFConnection.isConnected)
                {
                    //
                    //extract the report definition from the XMLPart into the reportDefinition collection
                    if (!dFGlobals.dFReportDefinition[dFGlobals.ActiveWorkbookName].ContainsKey(sRange))
                    {
                        if (dFGlobals.dFXMLParts.XMLParts.ContainsKey(sRange))
                        {
                            //
                            //handle reportDefintion
                            dFGlobals.dFReportDefinition[dFGlobals.ActiveWorkbookName].Add(sRange, new dFReportDefinition());
                            dFReportDefinition oRD = dFGlobals.dFReportDefinition[dFGlobals.ActiveWorkbookName][sRange];
                            oRD.RangeName = sRange;
                            // XMLParts is read twice: the range name maps to a GUID, and that GUID
                            // maps to the XML text.
                            oRD.GUID = dFGlobals.dFXMLParts.XMLParts[sRange];
                            oRD.XML = dFGlobals.dFXMLParts.XMLParts[oRD.GUID];
                            // The third argument is false only when the current connection's Type
                            // is "Demos".
                            oRD.LoadXMLReportDesign(oRD.XML, true, !"Demos".Equals(dFGlobals.dFConnection.connections[dFGlobals.dFConnection.connection].Type));
                        }
                        else
                        {
                            // When no XML part exists for the name, the name is deleted from the
                            // workbook and an empty string is returned, so ActiveSheetSettings
                            // sets ReportRange to false.
                            sRange = "";
                            zallanor_r.Delete();
                        }

                    }
                }
            }
            return sRange;
        }

        /// <summary>
        /// Starts a refresh by turning screen updating off and resetting RefreshPass to 0. The
        /// returned Stopwatch is meant for ReFreshStop, which turns updating back on.
        /// </summary>
        public Stopwatch ReFreshStart()
        {
            Helpers.AddinHost.Addin.Application.ScreenUpdating = false;
            dFGlobals.RefreshPass = 0;
            var oSW = new System.Diagnostics.Stopwatch();
            oSW.Start();
            return oSW;
        }
        public void ReFreshStop(Stopwatch oSW)
        {
            oSW.Stop();
            dFGlobals.RefreshPass = 0;
            // Elapsed is a TimeSpan, so the status bar reads like "Elapsed Time:
            // 00:00:02.5000000".
            Helpers.AddinHost.Addin.Application.StatusBar = "Elapsed Time: " + oSW.Elapsed.ToString();
            Helpers.AddinHost.Addin.Application.ScreenUpdating = true;
        }

        /// <summary>
        /// Builds strings of concatenated fetch elements, one element per reference whose
        /// StringValue is not "#NAME?". Those references are reset to "0" until results are loaded.
        /// Each key attribute is the dictionary key, "~" and the item's position, the format both
        /// load methods split on '~'. An empty input returns an empty list.
        /// </summary>
        public List<string> BuildFetchCellsRequest(Dictionary<string, OrderedDictionary> oFXValues)
        {
            var fetchXML = new List<string>();
            var buildFetchCells = new StringBuilder(4096);
            clsFunctionReference oDFV;
            var nBatch = 0;
            foreach (KeyValuePair<string, OrderedDictionary> oKV in oFXValues)
            {
                int i = 0;
                while (i < oKV.Value.Count)
                {
                    oDFV = (clsFunctionReference)oKV.Value[i];
                    if (oDFV.StringValue != "#NAME?")
                    {
                        oDFV.StringValue = "0";
                        buildFetchCells.Append("<fetch key=\"").Append(System.Security.SecurityElement.Escape(oKV.Key)).Append("~").Append(i).Append("\" model=\"").Append(System.Security.SecurityElement.Escape(Convert.ToString(oDFV.Model)));
                        buildFetchCells.Append("\">").Append(oDFV.CV.GetSlicerXML(true, true)).Append("</fetch>");
                        nBatch++;
                        // A batch is flushed only once it exceeds DFXValueBatchSize and only at a
                        // key's last item, so one key's cells stay in one string and a batch can
                        // exceed the size. With size 2 and one key of five items, nBatch is 3 at i
                        // = 2, but the flush happens at i = 4 with all five elements. If a key's
                        // last item is "#NAME?", the check does not run for that key.
                        if (nBatch > dFGlobals.ServerSettings.DFXValueBatchSize && i == oKV.Value.Count - 1)
                        {
                            fetchXML.Add(buildFetchCells.ToString());
                            buildFetchCells.Clear();
                            nBatch = 0;
                        }
                    }
                    i++;
                }
            }
            // Whatever remains after the last key becomes the final string.
            if (nBatch != 0)
            {
                fetchXML.Add(buildFetchCells.ToString());
            }
            return fetchXML;
        }

        /// <summary>
        /// Reads fetch elements from the results and stores each one's text on the
        /// clsFunctionReference found in dFXValues by the key and position in its key attribute.
        /// </summary>
        public void loadResultsToDictionary(string sXMLResults)
        {
            //
            //ignore any empty strings
            if ("".Equals(sXMLResults))
            {
                return;
            }
            // When capture is set to "fetchcells", the raw results are also written to the capture
            // path with ".out" appended.
            if ("fetchcells".Equals(dFGlobals.dFCaptureReportInfo[0]))
            {
                File.WriteAllText(dFGlobals.dFCaptureReportInfo[1] + ".out", sXMLResults);
            }

            using (var oXmlReader = XmlReader.Create(new StringReader(sXMLResults)))
            {

                while (oXmlReader.Read())
                {
                    if (oXmlReader.NodeType == XmlNodeType.Element)
                    {
                        if ("fetch".Equals(oXmlReader.Name))
                        {
                            string[] key = oXmlReader.GetAttribute("key").Split('~');
                            // For a non-empty element, Read moves to its first child, so Value is
                            // its text. For an empty element the reader stays on the element,
                            // whose Value is an empty string.
                            var readText = oXmlReader.IsEmptyElement ? false : oXmlReader.Read();
                            ((clsFunctionReference)dFGlobals.dFXValues[key[0]][Convert.ToInt32(key[1])]).StringValue = oXmlReader.Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes each fetch result's text as a formula into the active workbook, taking the sheet
        /// and cell address from the key.
        /// </summary>
        public void loadResultsToCells(string sXMLResults)
        {
            //
            //ignore any empty strings
            if ("".Equals(sXMLResults))
            {
                return;
            }

            Application app = Helpers.AddinHost.Addin.Application;

            var oXMLDoc = new XmlDocument();
            oXMLDoc.LoadXml(sXMLResults);
            var oNodeList = oXMLDoc.SelectNodes("//fetchcells/fetch");
            for (var i = 0; i < oNodeList.Count; i++)
            {
                string fetchKey = oNodeList[i].Attributes.GetNamedItem("key").Value.Split('~')[0];
                // The part before "~" must split on an apostrophe into exactly two pieces, sheet
                // name and address. For example, "Sheet1'B4~0" sets Sheet1 cell B4, while keys
                // with no apostrophe or more than one are skipped.
                string[] workSheetRange = fetchKey.Split('\'');
                if (workSheetRange.Length == 2)
                {
                    app.ActiveWorkbook.Sheets[workSheetRange[0]].Range[workSheetRange[1]].Formula = oNodeList[i].InnerText;
                }
            }
        }

        /// <summary>
        /// Returns the range from A1 to the last row and last column that hold any content, found
        /// by searching rather than taken from UsedRange.
        /// </summary>
        public Range ActualUsedRange(Worksheet oWS)
        {
            // An active AutoFilter is cleared with ShowAllData, so every filtered-out row stays
            // shown after this returns.
            if (oWS.AutoFilterMode)
            {
                oWS.AutoFilter.ShowAllData();
            }
            Range xlstrActualLastCell;
            // Searching "*" backward by rows finds the last row with content, and backward by
            // columns the last column. The two can come from different cells: content down to row
            // 20 in column C plus a value in column H of row 5 gives A1:H20.
            Range oFLast = oWS.Cells.Find("*", Missing.Value, Missing.Value, Missing.Value, XlSearchOrder.xlByRows, XlSearchDirection.xlPrevious, false, Missing.Value, Missing.Value);
            Range oFCLast = oWS.Cells.Find("*", Missing.Value, Missing.Value, Missing.Value, XlSearchOrder.xlByColumns, XlSearchDirection.xlPrevious, false, Missing.Value, Missing.Value);
            if (oFLast != null && oFCLast != null)
            {
                xlstrActualLastCell = oWS.get_Range("A$1", oWS.Cells[oFLast.Row, oFCLast.Column]);
            }
            else
            {
                // When either search finds nothing, UsedRange is returned instead.
                xlstrActualLastCell = oWS.UsedRange;
            }
            return xlstrActualLastCell;
        }
    }
}
