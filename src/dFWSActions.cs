/*
 * Turns client operations into SOAP calls to a web service and turns the replies back into
 * strings, DataTables or DataSets. Nearly every public method builds an XML fragment with one
 * element per parameter, putting free text inside CDATA or through dFGlobals.XMLValue, and passes
 * it to WSExecuteRequest. That method wraps the fragment in a SOAP envelope, posts it to the
 * connection's server with the user's credentials, and returns the reply, or an empty string after
 * reporting an error. XMLLoadDT, XMLLoadDS and LightWeightDeserialize then parse that reply and
 * turn an empty or unreadable one into an "ErrorTable" or "ErrorDataSet" object. Shared state
 * lives in dFGlobals: the connection, the current application, the message text and the
 * ServerSettings timeouts. SetCommonConnectionAndServerSettings fills that state from the logon
 * reply, so the timeouts must be set before they are used.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml;
using System.Drawing.Text;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.IO;
using System.IO.Compression;
using Microsoft.Identity.Client;

namespace pelroNix
{
    public static class dFWSActions
    {
        /// <summary>
        /// Copies the logon/version reply into the global connection and ServerSettings objects.
        /// Only row 0 is read. UserId, DisplayName, Version and isSysAdmin must be present, while
        /// every later column is optional and leaves the current global value untouched when
        /// absent.
        /// </summary>
        public static void SetCommonConnectionAndServerSettings(DataTable dtVersion)
        {
            // An empty reply table changes nothing, and isConnected is left as it was.
            if (dtVersion.Rows.Count == 0) return;

            // These four columns are read without a Contains check, so a reply lacking any of them
            // throws here and stops the method before isConnected is set.
            dFGlobals.dFConnection.FullyQualifiedUserId = dtVersion.Rows[0]["UserId"].ToString();
            dFGlobals.dFConnection.DisplayName = dtVersion.Rows[0]["DisplayName"].ToString();
            dFGlobals.dFConnection.WSVersion = dtVersion.Rows[0]["Version"].ToString();
            dFGlobals.dFConnection.isSysAdmin = Convert.ToBoolean(dtVersion.Rows[0]["isSysAdmin"]);

            // Branding is matched after ToUpper, so the comparison ignores letter case.
            if (dtVersion.Columns.Contains("ProductBranding"))
            {
                switch (dtVersion.Rows[0]["ProductBranding"].ToString().ToUpper())
                {
                    case "POWERON":
                        dFGlobals.ProductBranding = ProductBranding.PowerON;
                        break;
                    case "DFTM":
                        dFGlobals.ProductBranding = ProductBranding.dFTM;
                        break;
                    // Any branding text other than the two known values, including an empty one,
                    // selects zallaNor.
                    default:
                        dFGlobals.ProductBranding = ProductBranding.zallaNor;
                        break;
                }
            }

            // When the column is missing, CustomerId keeps its previous value. A non-empty
            // CustomerId later sends ProcessModelData and RunReport down the polling (async) path.
            if (dtVersion.Columns.Contains("CustomerId"))
            {
                dFGlobals.dFConnection.CustomerId = dtVersion.Rows[0]["CustomerId"].ToString();
            }

            // The connection is marked connected only after identity, branding and customer fields
            // are stored, and before the optional server settings are read.
            dFGlobals.dFConnection.isConnected = true;

            // Unlike the numeric settings below, this value is unboxed directly rather than
            // converted, so the column must hold a real boolean. A string such as "true" would
            // throw an InvalidCastException.
            if (dtVersion.Columns.Contains("HttpRequestKeepAlive"))
            {
                dFGlobals.ServerSettings.HttpRequestKeepAlive = (bool)dtVersion.Rows[0]["HttpRequestKeepAlive"];
            }
            // Each timeout is in seconds and is passed as the nTimeout argument of the request
            // methods. ServiceTimeoutSecs is the default used by the three-argument
            // WSExecuteRequest overload.
            if (dtVersion.Columns.Contains("ServiceTimeoutSecs"))
            {
                dFGlobals.ServerSettings.ServiceTimeoutSecs = Convert.ToInt32(dtVersion.Rows[0]["ServiceTimeoutSecs"]);
            }
            if (dtVersion.Columns.Contains("ReportRunTimeoutSecs"))
            {
                dFGlobals.ServerSettings.ReportRunTimeoutSecs = Convert.ToInt32(dtVersion.Rows[0]["ReportRunTimeoutSecs"]);
            }
            if (dtVersion.Columns.Contains("LoadDataTimeoutSecs"))
            {
                dFGlobals.ServerSettings.LoadDataTimeoutSecs = Convert.ToInt32(dtVersion.Rows[0]["LoadDataTimeoutSecs"]);
            }
            if (dtVersion.Columns.Contains("WorkflowTimeoutSecs"))
            {
                dFGlobals.ServerSettings.WorkflowTimeoutSecs = Convert.ToInt32(dtVersion.Rows[0]["WorkflowTimeoutSecs"]);
            }
            // The batch sizes are stored here for use elsewhere; no method in this class reads
            // them.
            if (dtVersion.Columns.Contains("LoadDataBatchSize"))
            {
                dFGlobals.ServerSettings.LoadDataBatchSize = Convert.ToInt32(dtVersion.Rows[0]["LoadDataBatchSize"]);
            }
            if (dtVersion.Columns.Contains("DFXValueBatchSize"))
            {
                dFGlobals.ServerSettings.DFXValueBatchSize = Convert.ToInt32(dtVersion.Rows[0]["DFXValueBatchSize"]);
            }
            if (dtVersion.Columns.Contains("AppCreateTimeoutSecs"))
            {
                dFGlobals.ServerSettings.AppCreateTimeoutSecs = Convert.ToInt32(dtVersion.Rows[0]["AppCreateTimeoutSecs"]);
            }
            if (dtVersion.Columns.Contains("AppConvertTimeoutSecs"))
            {
                dFGlobals.ServerSettings.AppConvertTimeoutSecs = Convert.ToInt32(dtVersion.Rows[0]["AppConvertTimeoutSecs"]);
            }
            if (dtVersion.Columns.Contains("AppDeployTimeoutSecs"))
            {
                dFGlobals.ServerSettings.AppDeployTimeoutSecs = Convert.ToInt32(dtVersion.Rows[0]["AppDeployTimeoutSecs"]);
            }
        }

        /// <summary>
        /// Sends the requested property name and returns the raw reply string, or "" if the service
        /// returned an error.
        /// </summary>
        public static string GetLicenseLimits(string sProperty)
        {
            string sXML = "<sProperty>" + sProperty + "</sProperty>";

            string sRetVal = WSExecuteRequest("GetLicenseLimits", sXML, "String");

            return sRetVal;
        }

        /// <summary>
        /// Sends no parameter elements at all, since the action takes none.
        /// </summary>
        public static string GetProductLicenseInfo()
        {
            string sRetVal = WSExecuteRequest("GetProductLicenseInfo", "", "String");

            return sRetVal;
        }

        /// <summary>
        /// bSave is sent as lower-case "true" or "false", the XML boolean form, because
        /// bool.ToString gives "True" or "False".
        /// </summary>
        public static string SaveProductLicense(string sLicense, bool bSave)
        {
            string sAction = "SaveProductLicense";

            string sXML = "<sLicense>" + sLicense + "</sLicense>";
            sXML += "<bSave>" + bSave.ToString().ToLower() + "</bSave>";

            string sRetVal = WSExecuteRequest(sAction, sXML, "String");

            return sRetVal;
        }

        /// <summary>
        /// Refreshes the write-permission data on oPermissions for one model of the current
        /// application. The steps run in order, because each later call takes values filled in by
        /// the one before it.
        /// </summary>
        public static void ForceReloadWritePermissions(string sModel, dFPermissions oPermissions)
        {
            //force reload of Write Permissions
            oPermissions.Model = sModel;
            // The model's cached data-lock entry is dropped before GetApplicationData is asked for
            // DATALOCKS, so the lookup cannot return the entry that was just removed.
            if (dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDataLocks.ContainsKey(sModel))
                dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDataLocks.Remove(sModel);

            // DataLocks must be filled before LoadLockedScenarios, which receives them along with
            // the model's dimensions table.
            oPermissions.DataLocks = dFGlobals.GetApplicationData("DATALOCKS", sModel);
            DataTable dtLocks = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModelInfo[sModel].dFDimensions;
            oPermissions.LockedScenarios = dFCommonFunctions.LoadLockedScenarios(sModel, oPermissions.DataLocks, dtLocks);
            // LoadDimensionWrites fills ScenarioDimLabel directly on oPermissions through the out
            // parameter, alongside DimWrites.
            oPermissions.DimWrites = dFClientFunctions.LoadDimensionWrites(sModel, dtLocks, out oPermissions.ScenarioDimLabel);
        }

        /// <summary>
        /// Sends a request without blocking on the socket, then waits on the calling thread by
        /// polling until the web service object reports it is done. The sReturnType argument is not
        /// used; "String" is always sent.
        /// </summary>
        public static string WSExecuteRequestAsync(string sAction, string sXMLRequest, string sReturnType, int nTimeout, dFInProgress oProgFrm)
        {
            //** initialize
            dFGlobals.dFMessage = "";
            //** WS initialization
            dFWebService oWebService = new dFWebService("http://zallaNorglobal.com", "dFService", dFGlobals.dFConnection.WSProxy, dFGlobals.dFConnection);
            // The progress form is handed to the web service object. A non-null form also switches
            // off the error check below, so the caller receives the raw error text.
            oWebService.InProgress = oProgFrm;
            // nTimeout is in seconds, taken from one of the ServerSettings values by the callers
            // in this class.
            oWebService.WSTimeout = nTimeout;

            // The parameters are wrapped in the SOAP envelope for this action before the send,
            // because the returned text replaces sXMLRequest.
            sXMLRequest = oWebService.CreateSOAPEnvelope(sAction, sXMLRequest);
            // The endpoint is the connection's Server with "/dFService/dFService.asmx" appended,
            // and the same path is used by the synchronous overload.
            oWebService.SendAsyncXMLRequest(dFGlobals.dFConnection.Server + "/dFService/dFService.asmx",
                                    sXMLRequest, sAction, dFGlobals.dFConnection.UserId, dFGlobals.dFConnection.Password, "String");

            // Checks the AllDone flag every 1.5 seconds. The loop has no limit of its own and ends
            // only when the web service object sets AllDone.
            while (!oWebService.AllDone)
                System.Threading.Thread.Sleep(1500);

            // Leading carriage returns and line feeds are trimmed so that the StartsWith("<error")
            // test below matches a reply that begins with blank lines.
            string sRetVal = oWebService.RequestData.ToString();
            sRetVal = sRetVal.TrimStart(new char[] { '\r', '\n' });
            // RequestData is cleared once its text is copied, so the buffer does not keep a
            // possibly large reply.
            oWebService.RequestData.Clear();

            if (oProgFrm == null) //only suppress messages in async mode
            {
                // Any reply starting with "<error" counts as a failure, whether it is written as
                // an element or as a self-closing tag.
                if (sRetVal.StartsWith("<error"))
                {
                    // The tags are stripped by plain text replacement. For example "<error>Bad
                    // model</error>" becomes "Bad model", and "<error text=\"x\"/>" becomes
                    // "text=\"x\"".
                    dFGlobals.dFMessage = sRetVal.Replace("<error>", "").Replace("</error>", "").Replace("<error ", "").Replace("/>", "");
                    // During a macro run no dialog is shown, and the text is left in
                    // dFGlobals.dFMessage for the caller to read.
                    if (!dFGlobals.dFInMacro)
                    {
                        DialogResult dlgRes = MessageBox.Show(dFGlobals.dFMessage, "zallaNor: " + sAction, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    // An error becomes an empty string, the same convention the synchronous
                    // overload uses, so XMLLoadDT turns it into an ErrorTable.
                    return "";
                }
            }
            return sRetVal;
        }

        /// <summary>
        /// Short form used by most methods here: it uses ServiceTimeoutSecs as the timeout and the
        /// action name as the error dialog title.
        /// </summary>
        public static string WSExecuteRequest(string sAction, string sXMLRequest, string sReturnType)
        {
            return WSExecuteRequest(sAction, sXMLRequest, sReturnType, dFGlobals.ServerSettings.ServiceTimeoutSecs, sAction);
        }

        /// <summary>
        /// Blocking send used by almost every method in this class. It returns the reply text on
        /// success. On an error reply it stores the message in dFGlobals.dFMessage, shows a dialog
        /// titled with sActionDescr unless a macro is running, and returns "".
        /// </summary>
        public static string WSExecuteRequest(string sAction, string sXMLRequest, string sReturnType, int nTimeout, string sActionDescr)
        {
            //** initialize
            dFGlobals.dFMessage = "";
            //** WS initialization
            dFWebService oWebService = new dFWebService("http://zallaNorglobal.com", "dFService", dFGlobals.dFConnection.WSProxy, dFGlobals.dFConnection);
            // The SOAP envelope built around the parameters is what gets sent.
            sXMLRequest = oWebService.CreateSOAPEnvelope(sAction, sXMLRequest);
            // Set after the envelope is built and before the send; the value is in seconds.
            oWebService.WSTimeout = nTimeout;
            // The user id and password come from the global connection on every call, so a changed
            // logon takes effect on the next request.
            string sRetVal = oWebService.SendXMLRequest(dFGlobals.dFConnection.Server + "/dFService/dFService.asmx",
                                    sXMLRequest, sAction, dFGlobals.dFConnection.UserId, dFGlobals.dFConnection.Password, sReturnType);

            // Unlike the async version, this reply is not trimmed first, so the error check only
            // works if the reply starts exactly with "<error".
            if (sRetVal.StartsWith("<error"))
            {
                // The same tag stripping as in WSExecuteRequestAsync, for example "<error>Access
                // denied</error>" becomes "Access denied".
                dFGlobals.dFMessage = sRetVal.Replace("<error>", "").Replace("</error>", "").Replace("<error ", "").Replace("/>", "");
                if (!dFGlobals.dFInMacro)
                {
                    DialogResult dlgRes = MessageBox.Show(dFGlobals.dFMessage, "zallaNor: " + sActionDescr, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                // Callers treat "" as failure. XMLLoadDT and LightWeightDeserialize turn it into
                // an ErrorTable without showing a second dialog.
                return "";
            }
            return sRetVal;
        }

        /// <summary>
        /// Asks the service to process one model of the current application, using the deploy
        /// timeout on both paths.
        /// </summary>
        public static string ProcessModelData(string sModel)
        {
            string  sXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";
                    sXML += "<sModel>" + sModel + "</sModel>";

            // Either a non-empty CustomerId or the HttpRequestKeepAlive setting selects the
            // polling path. RunReport uses the same test.
            if (dFGlobals.dFConnection.CustomerId != "" || dFGlobals.ServerSettings.HttpRequestKeepAlive)
            { //SaaS connection or HttpRequestKeepAlive method requested
                // On this path errors are checked only when no progress form is current. With a
                // form, the caller gets the raw reply, error text included.
                return WSExecuteRequestAsync("ProcessModelData", sXML.ToString(),
                                    "String", dFGlobals.ServerSettings.AppDeployTimeoutSecs, Helpers.InProgressHolder.Current);
            }
            else
            {
                return WSExecuteRequest("ProcessModelData", sXML.ToString(),
                                    "String", dFGlobals.ServerSettings.AppDeployTimeoutSecs, "Process Model Data");
            }
        }

        /// <summary>
        /// Deploy requests all carry the current application label and use AppDeployTimeoutSecs
        /// instead of the default service timeout.
        /// </summary>
        public static string DeployCustomMeasure(string sModel, string sCustomMeasure)
        {
            string  sXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";
                    sXML += "<sModel>" + sModel + "</sModel>";
                    sXML += "<sCustomMeasure>" + sCustomMeasure + "</sCustomMeasure>";

            return WSExecuteRequest("DeployCustomMeasure", sXML.ToString(),
                                    "String", dFGlobals.ServerSettings.AppDeployTimeoutSecs, "Deploy Custom Measure");
        }

        public static string DeployBusinessRule(string sModel, string sRule)
        {
            string  sXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";
                    sXML += "<sModel>" + sModel + "</sModel>";
                    sXML += "<sRule>" + sRule + "</sRule>";

            return WSExecuteRequest("DeployBusinessRule", sXML.ToString(),
                                    "String", dFGlobals.ServerSettings.AppDeployTimeoutSecs, "Deploy Business Rule");
        }

        /// <summary>
        /// Like the other deploy helpers, this returns the service reply or "" after an error has
        /// been shown.
        /// </summary>
        public static string DeployDimension(string sDimension)
        {
            string  sXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";
                    sXML += "<sDimension>" + sDimension + "</sDimension>";

            return WSExecuteRequest("DeployDimension", sXML.ToString(),
                                    "String", dFGlobals.ServerSettings.AppDeployTimeoutSecs, "Deploy Dimension");
        }

        public static string DeployList(string sList)
        {
            string  sXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";
                    sXML += "<sList>" + sList + "</sList>";

            return WSExecuteRequest("DeployList", sXML.ToString(),
                                    "String", dFGlobals.ServerSettings.AppDeployTimeoutSecs, "Deploy List");
        }

        /// <summary>
        /// The object type is sent as a parameter and also forms the error dialog title, for
        /// example "Deploy Report" when sObjectType is "Report".
        /// </summary>
        public static string DeployObject(string sObjectType, string sLabel)
        {
            string  sXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";
                    sXML += "<sObjectType>" + sObjectType + "</sObjectType>";
                    sXML += "<sLabel>" + sLabel + "</sLabel>";

            return WSExecuteRequest("DeployObject", sXML.ToString(),
                                    "String", dFGlobals.ServerSettings.AppDeployTimeoutSecs, "Deploy " + sObjectType);
        }

        /// <summary>
        /// The dialog title is fixed as "Deploy Security Roles" whatever role is passed.
        /// </summary>
        public static string DeployRoles(string sRole)
        {
            string sXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";
                    sXML += "<sRole>" + sRole + "</sRole>";

            return WSExecuteRequest("DeployRoles", sXML.ToString(),
                                    "String", dFGlobals.ServerSettings.AppDeployTimeoutSecs, "Deploy Security Roles");
        }

        public static string DeployVariable(string sVariable)
        {
            string  sXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";
                    sXML += "<sVariable>" + sVariable + "</sVariable>";

            return WSExecuteRequest("DeployVariable", sXML.ToString(),
                                    "String", dFGlobals.ServerSettings.AppDeployTimeoutSecs, "Deploy Variable");
        }

        /// <summary>
        /// Deploys the data locks of one model in the current application.
        /// </summary>
        public static string DeployDataLocks(string sModel)
        {
            string  sXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";
                    sXML += "<sModel>" + sModel + "</sModel>";

            return WSExecuteRequest("DeployDataLocks", sXML.ToString(),
                                    "String", dFGlobals.ServerSettings.AppDeployTimeoutSecs, "Deploy DataLocks");
        }

        /// <summary>
        /// Takes the application label as an argument rather than reading
        /// dFGlobals.dFCurrentApplication, so it can be called before a current application is
        /// chosen.
        /// </summary>
        public static string LogonUserAccess(string sApplication)
        {
            string  sXML = "<sApplication>" + sApplication + "</sApplication>";

            return WSExecuteRequest("LogonUserAccess", sXML.ToString(), "String");
        }

        /// <summary>
        /// Sends a payload for import into the named application. The source type goes in the
        /// sAction element, and the payload is wrapped in CDATA.
        /// </summary>
        public static string Import(string sApplication, string sSourceType, string sXML)
        {
            string sAction = "Import";

            StringBuilder sBldr = new StringBuilder();
            sBldr.Append("<sApplication>" + sApplication + "</sApplication>");
            sBldr.Append("<sAction>" + sSourceType + "</sAction>");
            // The payload is placed in a CDATA section so that its own markup is sent as text
            // rather than parsed as part of the request.
            sBldr.Append("<sXML><![CDATA[");
            sBldr.Append(sXML);
            sBldr.Append("]]></sXML>");

            // Imports use AppConvertTimeoutSecs, and the action name doubles as the dialog title.
            return WSExecuteRequest(sAction, sBldr.ToString(), "String", dFGlobals.ServerSettings.AppConvertTimeoutSecs, sAction);
        }

        /// <summary>
        /// Runs an extraction against one model of the current application and parses the reply
        /// into a table using the report-run timeout.
        /// </summary>
        public static DataTable ExtractData(string sModel, string sXML)
        {
            StringBuilder sBldr = new StringBuilder();
            sBldr.Append("<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>");
            sBldr.Append("<sModel>" + sModel + "</sModel>");
            sBldr.Append("<sXML><![CDATA[");
            sBldr.Append(sXML);
            sBldr.Append("]]></sXML>");

            // An error reply becomes "" and then an empty table named "ErrorTable", which callers
            // can test by TableName.
            return XMLLoadDT(WSExecuteRequest("ExtractData", sBldr.ToString(), "String", dFGlobals.ServerSettings.ReportRunTimeoutSecs, "Extract Data"));
        }

        /// <summary>
        /// Builds a &lt;fetchcells&gt; document for the application's selected cube and sends it
        /// with the report-run timeout. The document holds calendar XML, every hierarchy, the
        /// slicer of a chosen view and the caller's XML, in that order.
        /// </summary>
        public static string FetchCells(dFApplication oApplication, dFCurrentView oBPCV, dFCurrentView oRptCV, string sXML)
        {
            string sModel = oApplication.SelectedCube;

            dFCurrentView oCV;
            StringBuilder bldrRetVal = new StringBuilder();
            StringBuilder sbldrCD = new StringBuilder();

            sbldrCD.Append("<fetchcells>");
            // Append returns the same builder, so sbldrCalInfo and the similar locals below all
            // point to sbldrCD and hold nothing separate.
            StringBuilder sbldrCalInfo = sbldrCD.Append(oApplication.CalendarInfo.GetCalendarsXML());

            // View selection: an explicit view (oBPCV) is cloned. Otherwise a report view is
            // combined with the application's current view. Otherwise the current view is cloned.
            // Cloning keeps the application's own view untouched by this call.
            if (oBPCV == null)
            {
                if (oRptCV != null)
                {
                    // The account, TDV and time dimensions come from the report view only.
                    oCV = new dFCurrentView();
                    oCV.dFAccountDimension = oRptCV.dFAccountDimension;
                    oCV.dFTDVDimension = oRptCV.dFTDVDimension;
                    oCV.dFTimeDimension = oRptCV.dFTimeDimension;
                    // The report slicer is merged first and the application's current slicer
                    // second. The order is kept in case MergeSlicer gives the two sources
                    // different weight when both set the same dimension.
                    oCV.MergeSlicer(oRptCV.Slicer);
                    oCV.MergeSlicer(oApplication.dFCV.Slicer);
                }
                else
                {
                    // With neither view supplied, the request uses a clone of the application's
                    // current view.
                    oCV = oApplication.dFCV.Clone();
                }
            }
            else
            {
                oCV = oBPCV.Clone();
            }

            // Hierarchies are written before the slicer and the caller's XML, inside the
            // <fetchcells> element that was opened above.
            sbldrCD.Append(oApplication.GetAllHierarchiesXML());
            StringBuilder sbldrCV = sbldrCD.Append(oCV.GetSlicerXML(true, true));
            StringBuilder sbldrxml = sbldrCD.Append(sXML);
            sbldrCD.Append("</fetchcells>");

            // The application element uses oApplication.Label, not dFGlobals.dFCurrentApplication,
            // so a non-current application can be queried.
            StringBuilder sbldrWSInfo = bldrRetVal.Append("<sApplication>" + oApplication.Label + "</sApplication>");
            StringBuilder sbldrWSModel = bldrRetVal.Append("<sModel>" + sModel + "</sModel>");
            bldrRetVal.Append("<sXML><![CDATA[");
            // The whole <fetchcells> document goes inside a CDATA section of sXML, so the service
            // receives it as one string.
            bldrRetVal.Append(sbldrCD);
            bldrRetVal.Append("]]></sXML>");

            //capture report before send
            if (dFGlobals.dFCaptureReportInfo[0] == "fetchcells") File.WriteAllText(dFGlobals.dFCaptureReportInfo[1] + ".txt", bldrRetVal.ToString());

            // Sends the same string that may have been written to the capture file, with the
            // report-run timeout and "Fetch Cells" as the dialog title.
            return WSExecuteRequest("FetchCells", bldrRetVal.ToString(), "String", dFGlobals.ServerSettings.ReportRunTimeoutSecs, "Fetch Cells");
        }

        /// <summary>
        /// Builds a &lt;runreport&gt; request for one model and sends it either by polling or by a
        /// blocking call. Both paths use the report-run timeout, and only the blocking path can
        /// write a capture file.
        /// </summary>
        public static string RunReport(dFApplication oApplication, string sReportModel, dFCurrentView oCV, string sXML, string sDescription)
        {
            // The placeholder "<Current Model>" stands for the application's selected cube. Any
            // other value is used as the model name as given.
            string sModel = sReportModel == "<Current Model>" ? oApplication.SelectedCube : sReportModel;
            // Sized at 8192 characters up front, because calendars, hierarchies and the slicer
            // together can make a large request.
            StringBuilder bldrRetVal = new StringBuilder(8192);

            StringBuilder sbldrWSInfo = bldrRetVal.Append("<sApplication>" + oApplication.Label + "</sApplication>");
            StringBuilder sbldrWSModel = bldrRetVal.Append("<sModel>" + sModel + "</sModel>");

            // This test must match the one at the send below: "AsyncXML" is requested exactly when
            // the polling path will be taken.
            if (dFGlobals.dFConnection.CustomerId != "" || dFGlobals.ServerSettings.HttpRequestKeepAlive)
            {
                StringBuilder sbldrOutputFormat = bldrRetVal.Append("<sOutputFormat>AsyncXML</sOutputFormat>");
            }
            else
            {
                StringBuilder sbldrOutputFormat = bldrRetVal.Append("<sOutputFormat>XML</sOutputFormat>");
            }

            // The cdynmbrs attribute carries ContainsDynamicMembers as "True" or "False". The
            // dFModelInfo lookup needs sModel to be a model known to the application.
            bldrRetVal.Append("<sXML><![CDATA[<runreport cdynmbrs=\"" + oApplication.dFModelInfo[sModel].ContainsDynamicMembers.ToString() + "\">");
            StringBuilder sbldrCalInfo = bldrRetVal.Append(oApplication.CalendarInfo.GetCalendarsXML());
            bldrRetVal.Append(oApplication.GetAllHierarchiesXML());
            // The per-model customisation is applied to a view newly built from oCV, not to oCV
            // itself.
            dFCurrentView oMyCV = new dFCurrentView(oCV);
            dFUtil.CustomizeCVForModel(sReportModel, ref oMyCV);          
            StringBuilder sbldrCV = bldrRetVal.Append(oMyCV.GetSlicerXML(true, false));
            StringBuilder sbldrxml = bldrRetVal.Append(sXML);
            bldrRetVal.Append("</runreport>]]></sXML>");

            // Same condition as the output-format choice above, so an AsyncXML request is always
            // sent by the polling method.
            if (dFGlobals.dFConnection.CustomerId != "" || dFGlobals.ServerSettings.HttpRequestKeepAlive)
            { //SaaS connection or HttpRequestKeepAlive method requested
                    return WSExecuteRequestAsync("RunReport", bldrRetVal.ToString(),
                                        "String", dFGlobals.ServerSettings.ReportRunTimeoutSecs, Helpers.InProgressHolder.Current);
            }
            else
            {
                // Capture happens only on the blocking path, when capture mode is "report" or
                // "gridrange". The file is named by dFCaptureReportInfo[1] with ".txt" added.
                if (dFGlobals.dFCaptureReportInfo[0] == "report" || dFGlobals.dFCaptureReportInfo[0] == "gridrange")
                {
                    File.WriteAllText(dFGlobals.dFCaptureReportInfo[1] + ".txt", bldrRetVal.ToString());
                }
                // sDescription is only the dialog title used if the service reports an error.
                return WSExecuteRequest("RunReport", bldrRetVal.ToString(),
                                        "String", dFGlobals.ServerSettings.ReportRunTimeoutSecs, sDescription);
            }
        }

        /// <summary>
        /// Sends an email request through the service. Files are attached as Base64 only for the
        /// ZIP and UNZIP attachment types; for any other type the content element is sent empty.
        /// </summary>
        public static string SendEmail(string sFromEmail, string sSendto, string sSubject, string sContent,
                                        string sAttachmentType, string sFiles)
        {
            string  sBase64Content = "";

            // The comparison is case-sensitive, so "zip" does not load the files.
            if (sAttachmentType == "ZIP" || sAttachmentType == "UNZIP")
            {
                sBase64Content = dFFileFunctions.ReadFiletoBase64(sFiles);
            }

            string sXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";
                   sXML += "<sFromEmail>" + sFromEmail + "</sFromEmail>";
                   // Recipients and file names go through XMLValue, while subject and body are
                   // wrapped in CDATA.
                   sXML += "<sSendto>" + dFGlobals.XMLValue(sSendto) + "</sSendto>";
                   sXML += "<sSubject><![CDATA[" + sSubject + "]]></sSubject>";
                   sXML += "<sContent><![CDATA[" + sContent + "]]></sContent>";
                   sXML += "<sAttachmentType>" + sAttachmentType + "</sAttachmentType>";
                   sXML += "<sFiles>" + dFGlobals.XMLValue(sFiles) + "</sFiles>";
                   // Holds the Base64 text read above, or "" when no files were loaded.
                   sXML += "<sZipBase64Contnent>" + sBase64Content + "</sZipBase64Contnent>";

            return WSExecuteRequest("SendEmail", sXML, "String");
        }

        /// <summary>
        /// Asks for the members that expand from a dimension, given a view, and returns them as a
        /// table.
        /// </summary>
        public static DataTable GetExpansionMembers(string sDimension, dFCurrentView oCV,
                                        bool bExcludeCurrentMember, bool bIncludeParentLevelMembers,
                                        int nExpLevels, string sPropertyFilterExpression)
        {
            string sXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";
                sXML += "<sDimension>" + sDimension + "</sDimension>";
                // The view's slicer XML is sent inside CDATA so that its markup reaches the
                // service as text.
                sXML += "<sCVXML><![CDATA[" + oCV.GetSlicerXML(true, false) + "]]></sCVXML>";
                // Both flags are sent as lower-case XML booleans; nExpLevels is sent as its
                // decimal text.
                sXML += "<bExcludeCurrentMember>" + bExcludeCurrentMember.ToString().ToLower() + "</bExcludeCurrentMember>";
                sXML += "<bIncludeParentLevelMembers>" + bIncludeParentLevelMembers.ToString().ToLower() + "</bIncludeParentLevelMembers>";
                sXML += "<nExpLevels>" + nExpLevels + "</nExpLevels>";
                sXML += "<sPropertyFilterExpression>" + dFGlobals.XMLValue(sPropertyFilterExpression) + "</sPropertyFilterExpression>";

            return XMLLoadDT(WSExecuteRequest("GetExpansionMembers", sXML, "String"));
        }

        /// <summary>
        /// Submits a business-rule request and returns the service reply. Only the LOADDATA and
        /// SENDDATA actions use the longer load-data timeout; every other action uses
        /// ServiceTimeoutSecs.
        /// </summary>
        public static string SubmitRequest(dFApplication oApplication, string sModel, 
                                            string sBRPAction, string sBusinessRule, string sXML)
        {
            int nTimeout = dFGlobals.ServerSettings.ServiceTimeoutSecs;
            string sAction = "SubmitRequest";

            StringBuilder bldrXML = new StringBuilder();

            // The match is exact and case-sensitive. For example "LoadData" keeps the default
            // service timeout.
            if (sBRPAction == "LOADDATA" || sBRPAction == "SENDDATA")
            {
                nTimeout = dFGlobals.ServerSettings.LoadDataTimeoutSecs;
            }

            StringBuilder sBldr = bldrXML.Append("<sApplication>" + oApplication.Label + "</sApplication>");
            sBldr = bldrXML.Append("<sModel>" + sModel + "</sModel>");
            sBldr = bldrXML.Append("<sBRPAction>" + sBRPAction + "</sBRPAction>");
            sBldr = bldrXML.Append("<sBusinessRule>" + sBusinessRule + "</sBusinessRule>");
            sBldr = bldrXML.Append("<sXML><![CDATA[" + sXML + "]]></sXML>");

            // "SubmitRequest" is both the web method and the title of any error dialog.
            string sRetVal = WSExecuteRequest(sAction, bldrXML.ToString(), "String", nTimeout, sAction);
            return sRetVal;
        }

        /// <summary>
        /// Builds the same parameter set as SubmitRequest but calls PreviewRequest and parses the
        /// reply into a table, always with the default service timeout.
        /// </summary>
        public static DataTable PreviewRequest(dFApplication oApplication, string sModel, 
                                                string sBRPAction, string sBusinessRule, string sXML)
        {
            StringBuilder bldrXML = new StringBuilder();

            StringBuilder sBldr = bldrXML.Append("<sApplication>" + oApplication.Label + "</sApplication>");
            sBldr = bldrXML.Append("<sModel>" + sModel + "</sModel>");
            sBldr = bldrXML.Append("<sBRPAction>" + sBRPAction + "</sBRPAction>");
            sBldr = bldrXML.Append("<sBusinessRule>" + sBusinessRule + "</sBusinessRule>");
            sBldr = bldrXML.Append("<sXML><![CDATA[" + sXML + "]]></sXML>");

            return XMLLoadDT(WSExecuteRequest("PreviewRequest", bldrXML.ToString(), "String"));
        }

        /// <summary>
        /// Returns a DataTable when sOutputFormat is exactly "XML" and the raw reply string
        /// otherwise, so callers must cast the object to the type that matches the format they
        /// asked for.
        /// </summary>
        public static object ExecuteQuery(string sQueryorProc, string sOutputFormat, string sQuery)
        {
            string sXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";
                   sXML += "<sQueryorProc>" + sQueryorProc + "</sQueryorProc>";
                   sXML += "<sOutputFormat>" + sOutputFormat + "</sOutputFormat>";
                   sXML += "<sQuery><![CDATA[" + sQuery + "]]></sQuery>";

            string sRetVal = WSExecuteRequest("ExecuteQuery", sXML, "String");

            // In XML mode an error reply gives an "ErrorTable"; in other modes it gives "".
            if (sOutputFormat == "XML")
            {
                return XMLLoadDT(sRetVal);
            }
            else
            {
                return sRetVal;
            }
        }

        /// <summary>
        /// Creates an application and uses AppCreateTimeoutSecs. The type and time definitions go
        /// as CDATA; the start year and year count are passed through as text.
        /// </summary>
        public static string CreateApplication(string sApplication, string sTypeXML, string sTimeXML, string sStartYear, string sNumberOfYears)
        {
            string sXML = "<sApplication>" + sApplication + "</sApplication>";
                   sXML += "<sTypeXML><![CDATA[" + sTypeXML + "]]></sTypeXML>";
                   sXML += "<sTimeXML><![CDATA[" + sTimeXML + "]]></sTimeXML>";
                   // The start year travels in an element named sStartDate.
                   sXML += "<sStartDate>" + sStartYear + "</sStartDate>";
                   sXML += "<sNumberOfYears>" + sNumberOfYears + "</sNumberOfYears>";

            return WSExecuteRequest("CreateApplication", sXML, "String", dFGlobals.ServerSettings.AppCreateTimeoutSecs, "Create Application");
        }

        public static string DeleteApplication(string sApplication)
        {
            string sXML = "<sApplication>" + sApplication + "</sApplication>";

            return WSExecuteRequest("DeleteApplication", sXML, "String");
        }

        /// <summary>
        /// Unlike most list methods, this returns null, not an ErrorTable, when the request fails.
        /// </summary>
        public static DataTable GetApplicationList()
        {
            string sRetVal = WSExecuteRequest("GetApplicationList", "", "String");
            if (sRetVal == "") return null;
            return XMLLoadDT(sRetVal);
        }

        public static string CreateModel(string sModel, string sXML)
        {
            string sModelXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";
                   sModelXML += "<sModel>" + sModel + "</sModel>";
                   sModelXML += "<sXML><![CDATA[" + sXML + "]]></sXML>";

            return WSExecuteRequest("CreateModel", sModelXML, "String");
        }

        public static string DeleteModel(string sModel)
        {
            string sXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";
                   sXML += "<sModel>" + sModel + "</sModel>";

            return WSExecuteRequest("DeleteModel", sXML, "String");
        }

        /// <summary>
        /// Takes the application label as an argument instead of using the current application.
        /// </summary>
        public static DataTable GetModelList(string sApplication)
        {
            string sXML = "<sApplication>" + sApplication + "</sApplication>";

            return XMLLoadDT(WSExecuteRequest("GetModelList", sXML, "String"));
        }

        /// <summary>
        /// Sends only the user id, with no application element.
        /// </summary>
        public static DataTable GetApplicationModelAccess(string sUserId)
        {
            string sXML = "<sUserId>" + sUserId + "</sUserId>";

            return XMLLoadDT(WSExecuteRequest("GetApplicationModelAccess", sXML, "String"));
        }

        public static string CreateDimension(string sDimension, string sXML)
        {
            string sModelXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";
                   sModelXML += "<sDimension>" + sDimension + "</sDimension>";
                   sModelXML += "<sXML><![CDATA[" + sXML + "]]></sXML>";

            return WSExecuteRequest("CreateDimension", sModelXML, "String");
        }

        public static string DeleteDimension(string sDimension)
        {
            string sXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";
                   sXML += "<sDimension>" + sDimension + "</sDimension>";

            return WSExecuteRequest("DeleteDimension", sXML, "String");
        }

        public static DataTable GetDimensionList(string sApplication)
        {
            string sXML = "<sApplication>" + sApplication + "</sApplication>";

            return XMLLoadDT(WSExecuteRequest("GetDimensionList", sXML, "String"));
        }

        public static DataTable GetModelDimensionList(string sApplication, string sModel)
        {
            string sXML = "<sApplication>" + sApplication + "</sApplication>";
                   sXML += "<sModel>" + sModel + "</sModel>";

            return XMLLoadDT(WSExecuteRequest("GetModelDimensionList", sXML, "String"));
        }

        public static DataTable GetCustomMeasures(string sApplication, string sModel)
        {
            string sXML = "<sApplication>" + sApplication + "</sApplication>";
            sXML += "<sModel>" + sModel + "</sModel>";

            return XMLLoadDT(WSExecuteRequest("GetCustomMeasures", sXML, "String"));
        }

        /// <summary>
        /// Returns the lists of the named application, or an ErrorTable on failure.
        /// </summary>
        public static DataTable GetLists(string sApplication)
        {
            string sXML = "<sApplication>" + sApplication + "</sApplication>";

            return XMLLoadDT(WSExecuteRequest("GetLists", sXML, "String"));
        }

        public static string CreateList(string sList, string sXML)
        {
            string sModelXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";
                   sModelXML += "<sList>" + sList + "</sList>";
                   sModelXML += "<sXML><![CDATA[" + sXML + "]]></sXML>";

            return WSExecuteRequest("CreateList", sModelXML, "String");
        }

        public static string DeleteList(string sList)
        {
            string sXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";
                   sXML += "<sList>" + sList + "</sList>";

            return WSExecuteRequest("DeleteList", sXML, "String");
        }

        public static DataTable GetBusinessRuleList(string sModel)
        {
            string sXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";
                   sXML += "<sModel>" + sModel + "</sModel>";

            return XMLLoadDT(WSExecuteRequest("GetBusinessRuleList", sXML, "String"));
        }

        public static DataTable GetLibraryBusinessRuleList()
        {
            string sXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";

            return XMLLoadDT(WSExecuteRequest("GetLibraryBusinessRuleList", sXML, "String"));
        }

        /// <summary>
        /// The tag identifies the rule whose steps are returned for the current application.
        /// </summary>
        public static DataTable GetBusinessRuleSteps(string sTag)
        {
            string sXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";
                   sXML += "<sTag>" + sTag + "</sTag>";

            return XMLLoadDT(WSExecuteRequest("GetBusinessRuleSteps", sXML, "String"));
        }

        public static DataTable GetBusinessRuleDimFilters(string sModelRule)
        {
            string sXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";
                   sXML += "<sModelRule>" + sModelRule + "</sModelRule>";

            return XMLLoadDT(WSExecuteRequest("GetBusinessRuleDimFilters", sXML, "String"));
        }

        /// <summary>
        /// This library lookup sends only the tag, with no application element.
        /// </summary>
        public static DataTable GetLibraryBusinessRuleParameters(string sTag)
        {
            string sXML = "<sTag>" + sTag + "</sTag>";

            return XMLLoadDT(WSExecuteRequest("GetLibraryBusinessRuleParameters", sXML, "String"));
        }

        public static string CreateBusinessRule(string sModel, string sBusinessRule, string sXML)
        {
            string sModelXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";
                   sModelXML += "<sModel>" + sModel + "</sModel>";
                   sModelXML += "<sBusinessRule>" + sBusinessRule + "</sBusinessRule>";
                   sModelXML += "<sXML><![CDATA[" + sXML + "]]></sXML>";

            return WSExecuteRequest("CreateBusinessRule", sModelXML, "String");
        }

        /// <summary>
        /// Returns a whole DataSet because the reply can hold more than one table. A failed request
        /// gives a DataSet named "ErrorDataSet".
        /// </summary>
        public static DataSet GetDataLocksInfo(string sModel, string sScenarioDimension)
        {
            string sXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";
                   sXML += "<sModel>" + sModel + "</sModel>";
                   sXML += "<sScenarioDimension>" + sScenarioDimension + "</sScenarioDimension>";

            return XMLLoadDS(WSExecuteRequest("GetDataLocksInfo", sXML, "String"));
        }

        public static DataSet GetPartitionsInfo(string sModel)
        {
            string sXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";
                   sXML += "<sModel>" + sModel + "</sModel>";

            return XMLLoadDS(WSExecuteRequest("GetPartitionsInfo", sXML, "String"));
        }

        /// <summary>
        /// Queries the service about a job by its request id and returns the raw reply text.
        /// </summary>
        public static string CheckJobActivity(string sModel, string sRequestId)
        {
            string sXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";
                   sXML += "<sModel>" + sModel + "</sModel>";
                   sXML += "<sRequestId>" + sRequestId + "</sRequestId>";

            return WSExecuteRequest("CheckJobActivity", sXML, "String");
        }

        /// <summary>
        /// The dynamic member name goes through XMLValue, unlike most label parameters, and its
        /// definition goes in CDATA.
        /// </summary>
        public static string CreateDynamicMember(string sDynamicMember, string sXML)
        {
            string sModelXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";
                   sModelXML += "<sDynamicMember>" + dFGlobals.XMLValue(sDynamicMember) + "</sDynamicMember>";
                   sModelXML += "<sXML><![CDATA[" + sXML + "]]></sXML>";

            return WSExecuteRequest("CreateDynamicMember", sModelXML, "String");
        }

        public static string DeleteDynamicMember(string sDynamicMember)
        {
            string sXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";
                   sXML += "<sDynamicMember>" + dFGlobals.XMLValue(sDynamicMember) + "</sDynamicMember>";

            return WSExecuteRequest("DeleteDynamicMember", sXML, "String");
        }

        public static DataTable GetDynamicMemberList()
        {
            string sXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";

            return XMLLoadDT(WSExecuteRequest("GetDynamicMemberList", sXML, "String"));
        }

        public static string CreateVariable(string sVariable, string sXML)
        {
            string sVariableXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";
                   sVariableXML += "<sVariable>" + sVariable + "</sVariable>";
                   sVariableXML += "<sXML><![CDATA[" + sXML + "]]></sXML>";

            return WSExecuteRequest("CreateVariable", sVariableXML, "String");
        }

        public static string DeleteVariable(string sVariable)
        {
            string sXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";
                   sXML += "<sVariable>" + sVariable + "</sVariable>";

            return WSExecuteRequest("DeleteVariable", sXML, "String");
        }

        public static DataTable GetVariableList()
        {
            string sXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";

            return XMLLoadDT(WSExecuteRequest("GetVariableList", sXML, "String"));
        }

        /// <summary>
        /// Returns the users of the named application as a table.
        /// </summary>
        public static DataTable GetUsers(string sApplication)
        {
            string sXML = "<sApplication>" + sApplication + "</sApplication>";

            return XMLLoadDT(WSExecuteRequest("GetUsers", sXML, "String"));
        }

        public static string DeleteBusinessRule(string sModel, string sBusinessRule)
        {
            string  sXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";
                    sXML += "<sModel>" + sModel + "</sModel>";
                    sXML += "<sBusinessRule>" + sBusinessRule + "</sBusinessRule>";

            return WSExecuteRequest("DeleteBusinessRule", sXML, "String");
        }

        public static string DeleteWorkflow(string sWorkflow)
        {
            string sXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";
                   sXML += "<sWorkflow>" + sWorkflow + "</sWorkflow>";

            return WSExecuteRequest("DeleteWorkflow", sXML, "String");
        }

        public static string DeletePartition(string sModel)
        {
            string sXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";
                   sXML += "<sModel>" + sModel + "</sModel>";

            return WSExecuteRequest("DeletePartition", sXML, "String");
        }

        public static string CreateSecurityRole(string sSecurityRole, string sXML)
        {
            string sModelXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";
                   sModelXML += "<sSecurityRole>" + sSecurityRole + "</sSecurityRole>";
                   sModelXML += "<sXML><![CDATA[" + sXML + "]]></sXML>";

            return WSExecuteRequest("CreateSecurityRole", sModelXML, "String");
        }

        public static string DeleteSecurityRole(string sSecurityRole)
        {
            string  sXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";
                    sXML += "<sSecurityRole>" + sSecurityRole + "</sSecurityRole>";

            return WSExecuteRequest("DeleteSecurityRole", sXML, "String");
        }

        public static DataTable GetSecurityRoleList(string sApplication)
        {
            string sXML = "<sApplication>" + sApplication + "</sApplication>";

            return XMLLoadDT(WSExecuteRequest("GetSecurityRoleList", sXML, "String"));
        }

        public static DataTable GetSecurityRoleMembers(string sApplication, string sSecurityRole)
        {
            string sXML = "<sApplication>" + sApplication + "</sApplication>";
                   sXML += "<sSecurityRole>" + sSecurityRole + "</sSecurityRole>";

            return XMLLoadDT(WSExecuteRequest("GetSecurityRoleMembers", sXML, "String"));
        }

        public static DataTable GetSecurityRoleModelAccess(string sApplication, string sSecurityRole)
        {
            string sXML = "<sApplication>" + sApplication + "</sApplication>";
                   sXML += "<sSecurityRole>" + sSecurityRole + "</sSecurityRole>";

            return XMLLoadDT(WSExecuteRequest("GetSecurityRoleModelAccess", sXML, "String"));
        }

        public static DataTable GetSecurityRoleBusinessRuleAccess(string sApplication, string sSecurityRole)
        {
            string sXML = "<sApplication>" + sApplication + "</sApplication>";
                   sXML += "<sSecurityRole>" + sSecurityRole + "</sSecurityRole>";

            return XMLLoadDT(WSExecuteRequest("GetSecurityRoleBusinessRuleAccess", sXML, "String"));
        }

        public static DataTable GetWorkflowList(string sApplication)
        {
            string sXML = "<sApplication>" + sApplication + "</sApplication>";

            return XMLLoadDT(WSExecuteRequest("GetWorkflowList", sXML, "String"));
        }

        public static DataTable GetObjectList(string sApplication, string sObjectType)
        {
            string sXML = "<sApplication>" + sApplication + "</sApplication>";
                   sXML += "<sObjectType>" + sObjectType + "</sObjectType>";

            return XMLLoadDT(WSExecuteRequest("GetObjectList", sXML, "String"));
        }

        /// <summary>
        /// Both overloads call the same web method; this one sends no workflow element.
        /// </summary>
        public static DataTable GetWorkflowTasks(string sApplication)
        {
            string sXML = "<sApplication>" + sApplication + "</sApplication>";

            return XMLLoadDT(WSExecuteRequest("GetWorkflowTasks", sXML, "String"));
        }

        /// <summary>
        /// Adds the workflow label so the service can narrow the tasks to one workflow.
        /// </summary>
        public static DataTable GetWorkflowTasks(string sApplication, string sWorkflow)
        {
            string sXML = "<sApplication>" + sApplication + "</sApplication>";
                   sXML += "<sWorkflow>" + sWorkflow + "</sWorkflow>";

            return XMLLoadDT(WSExecuteRequest("GetWorkflowTasks", sXML, "String"));
        }

        public static string CreateWorkflow(string sWorkflow, string sXML)
        {
            string sModelXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";
                   sModelXML += "<sWorkflow>" + sWorkflow + "</sWorkflow>";
                   sModelXML += "<sXML><![CDATA[" + sXML + "]]></sXML>";

            return WSExecuteRequest("CreateWorkflow", sModelXML, "String");
        }

        /// <summary>
        /// Here sAction is a workflow action sent as a parameter, while the web method is always
        /// WorkflowAction. The action text is also the error dialog title.
        /// </summary>
        public static string WorkflowAction(string sAction, string sXML)
        {
            string sModelXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";
                   sModelXML += "<sAction>" + sAction + "</sAction>";
                   sModelXML += "<sXML><![CDATA[" + sXML + "]]></sXML>";

            // Workflow calls use WorkflowTimeoutSecs rather than the default service timeout.
            return WSExecuteRequest("WorkflowAction", sModelXML, "String", dFGlobals.ServerSettings.WorkflowTimeoutSecs, sAction);
        }

        /// <summary>
        /// Here sAction is itself the web method name, so one helper serves several check
        /// operations that share this parameter layout.
        /// </summary>
        public static string CheckAction(string sAction, string sApplication, string sObjectType, string sObjectLabel, string sXML)
        {
            string sModelXML = "<sApplication>" + sApplication + "</sApplication>";
                   sModelXML += "<sObjectType>" + sObjectType + "</sObjectType>";
                   sModelXML += "<sObjectLabel>" + sObjectLabel + "</sObjectLabel>";
                   sModelXML += "<sXML><![CDATA[" + sXML + "]]></sXML>";

            // The default service timeout applies, and the method name is the dialog title.
            return WSExecuteRequest(sAction, sModelXML, "String");
        }

        /// <summary>
        /// Returns the checkout list with a two-column primary key of Label and ObjectType, so
        /// callers can use Rows.Find with both values.
        /// </summary>
        public static DataTable GetCheckoutList(string sApplication)
        {
            string sXML = "<sApplication>" + sApplication + "</sApplication>";

            DataTable dtRetVal = XMLLoadDT(WSExecuteRequest("GetCheckoutList", sXML, "String"));
            // Columns[...] returns null for a missing column, which is what happens on an
            // ErrorTable. The key is therefore set only after the table-name check below.
            DataColumn[] oDCs = new DataColumn[2];
            oDCs[0] = dtRetVal.Columns["Label"];
            oDCs[1] = dtRetVal.Columns["ObjectType"];
            // Setting the primary key fails if Label and ObjectType pairs repeat in the reply,
            // because a key requires unique values.
            if (dtRetVal.TableName != "ErrorTable") dtRetVal.PrimaryKey = oDCs;

            return dtRetVal;
        }

        public static DataTable GetDimensionHierarchyList(string sApplication, string sDimension)
        {
            string sXML = "<sApplication>" + sApplication + "</sApplication>";
                   sXML += "<sDimension>" + sDimension + "</sDimension>";

            return XMLLoadDT(WSExecuteRequest("GetDimensionHierarchyList", sXML, "String"));
        }

        /// <summary>
        /// Asks for the members of a hierarchy and, on success, can also write the reply to a local
        /// cache file.
        /// </summary>
        public static DataTable GetDimensionHierarchyMembers(string sModel, string sDimensionHierarchy, string sDimensionType,
                                        string sTimeFormatsXML, string sCacheLabel, DateTime FileCreationTime, int nIsSecured)
        {   //used to obtain list for dFDimensionHierarchyList
            string sXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";
                   sXML += "<sModel>" + sModel + "</sModel>";
                   sXML += "<sDimensionHierarchy>" + sDimensionHierarchy + "</sDimensionHierarchy>";
                   sXML += "<sDimensionType>" + sDimensionType + "</sDimensionType>";
                   sXML += "<nIsSecured>" + nIsSecured + "</nIsSecured>";
                   sXML += "<sTimeFormatsXML><![CDATA[" + sTimeFormatsXML + "]]></sTimeFormatsXML>";


            string sRetVal = WSExecuteRequest("GetDimensionHierarchyMembers", sXML, "String");
            // The cache is written only when the request succeeded (non-empty reply) and the
            // caller gave a cache label.
            if (sRetVal != "")
            {
                if (sCacheLabel != "")
                {
                    // The cache name joins server, application and label with underscores; for
                    // server "srv1", application "Plan" and label "Acct" it is "srv1_Plan_Acct".
                    // The raw reply XML is stored with the given file time.
                    dFFileFunctions.WriteCacheFile(dFGlobals.ProductPath,
                        dFGlobals.dFConnection.Server + "_" + dFGlobals.dFCurrentApplication + "_" + sCacheLabel,
                        sRetVal, FileCreationTime);
                }
            }
            // An empty reply becomes an ErrorTable here, after the cache step has been skipped.
            return XMLLoadDT(sRetVal);
        }

        /// <summary>
        /// Like GetDimensionHierarchyMembers, but it asks for the compact serialized form and
        /// caches the parsed DataTable rather than the reply text.
        /// </summary>
        public static DataTable GetDimensionMembers(string sModel, string sDimension, string sDimensionType,
                                string sTimeFormatsXML, string sCacheLabel, DateTime FileCreationTime, int nIsSecured)
        {   //used to obtain list for dFDimensionMemberList
            string sXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";
                   sXML += "<sModel>" + sModel + "</sModel>";
                   sXML += "<sDimension>" + sDimension + "</sDimension>";
                   sXML += "<sDimensionType>" + sDimensionType + "</sDimensionType>";
                   sXML += "<nIsSecured>" + nIsSecured + "</nIsSecured>";
                   sXML += "<sTimeFormatsXML><![CDATA[" + sTimeFormatsXML + "]]></sTimeFormatsXML>";
                   // The LIGHT value asks for the schema-plus-Base64 reply that
                   // LightWeightDeserialize reads. XMLLoadDT cannot read that reply.
                   sXML += "<sTableSerializer>LIGHT</sTableSerializer>";

            // An error reply ("") or an unreadable reply both come back as a table named
            // "ErrorTable".
            DataTable dtRetVal = dFWSActions.LightWeightDeserialize(WSExecuteRequest("GetDimensionMembers", sXML, "String"));
            // The ErrorTable name is the only failure signal here, so the cache is never written
            // with an error table.
            if (dtRetVal.TableName != "ErrorTable")
            {
                if (sCacheLabel != "")
                {
                    // This call passes the DataTable itself to WriteCacheFile, unlike the
                    // hierarchy method, which passes XML text.
                    dFFileFunctions.WriteCacheFile(dFGlobals.ProductPath,
                        dFGlobals.dFConnection.Server + "_" + dFGlobals.dFCurrentApplication + "_" + sCacheLabel,
                        dtRetVal, FileCreationTime);
                }
            }
            return dtRetVal;
        }

        /// <summary>
        /// Same compact request as GetDimensionMembers for the deployed members, with no caching.
        /// </summary>
        public static DataTable GetDeployedDimensionMembers(string sModel, string sDimension, string sDimensionType,
                                string sTimeFormatsXML, int nIsSecured)
        {   //used to obtain list for dFDimensionMemberList
            string sXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";
                   sXML += "<sModel>" + sModel + "</sModel>";
                   sXML += "<sDimension>" + sDimension + "</sDimension>";
                   sXML += "<sDimensionType>" + sDimensionType + "</sDimensionType>";
                   sXML += "<nIsSecured>" + nIsSecured + "</nIsSecured>";
                   sXML += "<sTimeFormatsXML><![CDATA[" + sTimeFormatsXML + "]]></sTimeFormatsXML>";
                   sXML += "<sTableSerializer>LIGHT</sTableSerializer>";

            return dFWSActions.LightWeightDeserialize(WSExecuteRequest("GetDeployedDimensionMembers", sXML, "String"));
        }

        /// <summary>
        /// Takes the application and model explicitly and parses the data-lock reply into a table.
        /// </summary>
        public static DataTable GetDataLocks(string sApplication, string sModel)
        {   //used to obtain SCENDatalocks and VERDatalocks table
            string sXML = "<sApplication>" + sApplication + "</sApplication>";
                   sXML += "<sModel>" + sModel + "</sModel>";

            return XMLLoadDT(WSExecuteRequest("GetDataLocks", sXML, "String"));
        }

        public static DataTable GetDimensionWriteMembers(string sApplication, string sModel, string sDimension, string sDimensionType)
        {   //used to obtain list for Custom Views
            string sXML = "<sApplication>" + sApplication + "</sApplication>";
                   sXML += "<sModel>" + sModel + "</sModel>";
                   sXML += "<sDimension>" + sDimension + "</sDimension>";
                   sXML += "<sDimensionType>" + sDimensionType + "</sDimensionType>";

            return XMLLoadDT(WSExecuteRequest("GetDimensionWriteMembers", sXML, "String"));
        }

        public static DataTable GetListMembers(string sApplication, string sList)
        {
            string sXML = "<sApplication>" + sApplication + "</sApplication>";
                   sXML += "<sList>" + sList + "</sList>";

            return XMLLoadDT(WSExecuteRequest("GetListMembers", sXML, "String"));
        }

        /// <summary>
        /// The calendar description is sent inside CDATA along with the dimension and its type.
        /// </summary>
        public static DataTable GetDimensionProperties(string sApplication, string sDimension, string sDimensionType, string sCalendarInfoXML)
        {
            string sXML = "<sApplication>" + sApplication + "</sApplication>";
                   sXML += "<sDimension>" + sDimension + "</sDimension>";
                   sXML += "<sDimensionType>" + sDimensionType + "</sDimensionType>";
                   sXML += "<sCalendarInfoXML><![CDATA[" + sCalendarInfoXML + "]]></sCalendarInfoXML>";

            return XMLLoadDT(WSExecuteRequest("GetDimensionProperties", sXML, "String"));
        }

        public static DataTable GetListFields(string sApplication, string sList)
        {
            string sXML = "<sApplication>" + sApplication + "</sApplication>";
                   sXML += "<sList>" + sList + "</sList>";

            return XMLLoadDT(WSExecuteRequest("GetListFields", sXML, "String"));
        }

        public static DataTable GetFileLibrary(string sApplication, string sFolder)
        {
            string sXML = "<sApplication>" + sApplication + "</sApplication>";
                   sXML += "<sFolder>" + sFolder + "</sFolder>";

            return XMLLoadDT(WSExecuteRequest("GetFileLibrary", sXML, "String"));
        }

        /// <summary>
        /// Performs one folder or file action in the library of the current application. Only the
        /// file name goes through XMLValue; the other values are inserted as they are.
        /// </summary>
        public static string FileLibraryFolderActions(string sAction, string sFolder, string sFileName, string sFileGUID, string sParent)
        {
            string sXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";
                   sXML += "<sAction>" + sAction + "</sAction>";
                   sXML += "<sFolder>" + sFolder + "</sFolder>";
                   sXML += "<sFileName>" + dFGlobals.XMLValue(sFileName) + "</sFileName>";
                   sXML += "<sFileGUID>" + sFileGUID + "</sFileGUID>";
                   sXML += "<sParent>" + sParent + "</sParent>";

            return WSExecuteRequest("FileLibraryFolderActions", sXML, "String");
        }

        /// <summary>
        /// Uploads a local file to the file library along with its report definition. The reply is
        /// not returned, so a failure shows only as the error dialog or in dFGlobals.dFMessage.
        /// </summary>
        public static void SaveFiletoLibrary(string sApplication, string sFolder, string sFileName, string sFileGUID, string sParent, 
                                                string sTmpFileName, string sReportDefinitionXML)
        {
            // The file is read into Base64 and then deleted at once, before the upload is sent, so
            // the temporary file is gone even if the upload fails.
            string sFileContents = dFFileFunctions.ReadFiletoBase64(sTmpFileName);
            File.Delete(sTmpFileName);

            StringBuilder bldrRetVal = new StringBuilder();

            string sXmlFormatted = sReportDefinitionXML;

            int nStartpos = 0;

            // Empties every <tuples> element in the definition before it is sent, keeping the
            // opening and closing tags. The loop ends when no further "<tuples>" is found.
            int startPos = sXmlFormatted.IndexOf("<tuples>", nStartpos);
            while (startPos != -1)
            {
                int endPos = sXmlFormatted.IndexOf("</tuples>", nStartpos);
                // 8 is the length of "<tuples>". For "a<tuples>xyz</tuples>b", startPos is 1 and
                // endPos is 12, which gives "a<tuples></tuples>b".
                sXmlFormatted = sXmlFormatted.Substring(0, startPos + 8) + sXmlFormatted.Substring(endPos);
                // 17 is the length of "<tuples></tuples>", so the next search starts just after
                // the pair that was emptied. The closing-tag search also starts from nStartpos.
                nStartpos = startPos + 17;
                startPos = sXmlFormatted.IndexOf("<tuples>", nStartpos);
            }

            StringBuilder sBldr = bldrRetVal.Append("<sApplication>" + sApplication + "</sApplication>");
            sBldr = bldrRetVal.Append("<sFolder>" + sFolder + "</sFolder>");
            sBldr = bldrRetVal.Append("<sFileName>" + dFGlobals.XMLValue(sFileName) + "</sFileName>");
            // The Base64 contents go straight into the element; Base64 text contains no
            // XML-special characters.
            sBldr = bldrRetVal.Append("<sFileContents>");
            sBldr = bldrRetVal.Append(sFileContents);
            sBldr = bldrRetVal.Append("</sFileContents>");
            sBldr = bldrRetVal.Append("<sFileGUID>" + sFileGUID + "</sFileGUID>");
            sBldr = bldrRetVal.Append("<sParent>" + sParent + "</sParent>");
            sBldr = bldrRetVal.Append("<sReportDefinition><![CDATA[");
            sBldr = bldrRetVal.Append(sXmlFormatted);
            sBldr = bldrRetVal.Append("]]></sReportDefinition>");

            // The result is kept in sRetVal but never read.
            string sRetVal = WSExecuteRequest("SaveFiletoLibrary", bldrRetVal.ToString(), "String");
        }

        /// <summary>
        /// Deletes a library file and returns the reply parsed as a table.
        /// </summary>
        public static DataTable DeleteFileFromLibrary(string sApplication, string sFolder, string sFileName, string sFileGUID)
        {
            string sXML = "<sApplication>" + sApplication + "</sApplication>";
                   sXML += "<sFolder>" + sFolder + "</sFolder>";
                   sXML += "<sFileName>" + dFGlobals.XMLValue(sFileName) + "</sFileName>";
                   sXML += "<sFileGUID>" + sFileGUID + "</sFileGUID>";

            return XMLLoadDT(WSExecuteRequest("DeleteFileFromLibrary", sXML, "String"));
        }

        /// <summary>
        /// Downloads a library file into a local folder and returns its full path, or "" when the
        /// request failed. The file type is always sent as Excel.
        /// </summary>
        public static string OpenFileFromLibrary(string sApplication, string sFolder, string sFileName, string sFolderApplication, string sFileGUID)
        {
            string sXML = "<sApplication>" + sApplication + "</sApplication>";
                   sXML += "<sFolder>" + sFolder + "</sFolder>";
                   sXML += "<sFileName>" + dFGlobals.XMLValue(sFileName) + "</sFileName>";
                   sXML += "<sFileGUID>" + sFileGUID + "</sFileGUID>";
                   sXML += "<sFileType>Excel</sFileType>";

            string sRetVal = WSExecuteRequest("OpenFileFromLibrary", sXML, "String");
            if (sRetVal == "") return ""; //this is encoded!!
            // The local location is sFolderApplication followed by the library folder name. For
            // example "C:\\Apps\\Plan" and "Reports" give "C:\\Apps\\Plan\\Reports".
            string sFileLocation = sFolderApplication + "\\" + sFolder;
            if (!Directory.Exists(sFileLocation))
            {
                // A plain file with the folder's name would block CreateDirectory, so it is
                // deleted first.
                if (File.Exists(sFileLocation)) File.Delete(sFileLocation);
                Directory.CreateDirectory(sFileLocation);
            }
            string sNewPath = sFileLocation + "\\" + sFileName;
            // The Base64 reply is decoded into the file. The name comes from sFileName as given,
            // so an existing file of that name is replaced.
            dFFileFunctions.WriteFileFromBase64(sNewPath, sRetVal);

            return sNewPath;
        }

        public static DataTable GetFileSharedUsers(string sFileGUID, string sType)
        {
            string sXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";
                   sXML += "<sFileGUID>" + sFileGUID + "</sFileGUID>";
                   sXML += "<sType>" + sType + "</sType>";

            return XMLLoadDT(WSExecuteRequest("GetFileSharedUsers", sXML, "String"));
        }

        public static string AddUserToSharedFile(string sFileGUID, string sUserId, string sType)
        {
            string  sXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";
                    sXML += "<sFileGUID>" + sFileGUID + "</sFileGUID>";
                    sXML += "<sUserId>" + sUserId + "</sUserId>";
                    sXML += "<sType>" + sType + "</sType>";

            return WSExecuteRequest("AddUserToSharedFile", sXML, "String");
        }

        public static string RemoveUserFromSharedFile(string sFileGUID, string sUserId, string sType)
        {
            string  sXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";
                    sXML += "<sFileGUID>" + sFileGUID + "</sFileGUID>";
                    sXML += "<sUserId>" + sUserId + "</sUserId>";
                    sXML += "<sType>" + sType + "</sType>";

            return WSExecuteRequest("RemoveUserFromSharedFile", sXML, "String");
        }

        /// <summary>
        /// Fetches a saved current view by label for a model and returns the raw reply.
        /// </summary>
        public static string GetUserCV(string sModel, string sCVLabel)
        {
            string  sXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";
                    sXML += "<sModel>" + sModel + "</sModel>";
                    sXML += "<sCVLabel>" + sCVLabel + "</sCVLabel>";

            return WSExecuteRequest("GetUserCV", sXML, "String");
        }

        /// <summary>
        /// Saves the application's current view under a label, passing the previous label as well
        /// so the service can tell which saved view is meant.
        /// </summary>
        public static string SaveUserCV(dFApplication oApplication, string sModel, string sCVLabel, string sPrevCVLabel)
        {
            // The slicer XML is taken from the application's current view, not from a view passed
            // in.
            string sCHXml = oApplication.dFCV.GetSlicerXML(false, false);
            // The model is added as an attribute on the root tag: "<cv>" becomes "<cv
            // model=\"Sales\">" when the selected cube is Sales. Only a bare "<cv>" tag is
            // matched.
            sCHXml = sCHXml.Replace("<cv>", "<cv model=\"" + oApplication.SelectedCube + "\">");
            
            // The application element uses oApplication.Label, and the model element uses the
            // sModel argument, which may differ from the cube attribute above.
            string sXML = "<sApplication>" + oApplication.Label + "</sApplication>";
                    sXML += "<sModel>" + sModel + "</sModel>";
                    sXML += "<sCVLabel>" + sCVLabel + "</sCVLabel>";
                    sXML += "<sPrevCVLabel>" + sPrevCVLabel + "</sPrevCVLabel>";
                    sXML += "<sXML><![CDATA[" + sCHXml + "]]></sXML>";

            return WSExecuteRequest("SaveUserCV", sXML, "String");
        }

        public static string DeleteUserCV(string sApplication, string sModel, string sCVLabel)
        {
            string  sXML = "<sApplication>" + sApplication + "</sApplication>";
                    sXML += "<sModel>" + sModel + "</sModel>";
                    sXML += "<sCVLabel>" + sCVLabel + "</sCVLabel>";

            return WSExecuteRequest("DeleteUserCV", sXML, "String");
        }

        /// <summary>
        /// sTop is sent as text and passed unchanged to the service.
        /// </summary>
        public static DataTable RuleActivityMonitor(string sFilter, string sTop)
        {
            string sXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";
                   sXML += "<sFilter>" + sFilter + "</sFilter>";
                   sXML += "<sTop>" + sTop + "</sTop>";

            return XMLLoadDT(WSExecuteRequest("RuleActivityMonitor", sXML, "String"));
        }

        public static string SetRuleFavorite(string sRequestId, string sFavorite)
        {
            string sXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";
                   sXML += "<sRequestId>" + sRequestId + "</sRequestId>";
                   sXML += "<sFavorite>" + sFavorite + "</sFavorite>";

            return WSExecuteRequest("SetRuleFavorite", sXML, "String");
        }


        /// <summary>
        /// Builds a &lt;drillthru&gt; request from a definition, a tuple and filters, then sends it
        /// for the current application. A definition starting with "@" is first replaced by what
        /// ReadFile returns for it.
        /// </summary>
        public static string EvaluateDrillThru(string sDrillThruRequest, string sTuple, string sDimFiltersXML)
        {
            // If ReadFile returns "", the call stops and returns "" without contacting the
            // service.
            if (sDrillThruRequest.StartsWith("@"))
            {
                sDrillThruRequest = dFFileFunctions.ReadFile(sDrillThruRequest);
                if (sDrillThruRequest == "") return "";
            }
            // The time dimension attribute comes from the current application's view, so a current
            // application must be set.
            string sDTXml = "<drillthru timedimension=\"" + dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFCV.dFTimeDimension + "\">";
            // The definition is escaped with XMLValue, while the tuple and filters are inserted as
            // XML fragments.
            sDTXml += "<definition>" + dFGlobals.XMLValue(sDrillThruRequest) + "</definition>"; 
            sDTXml += "<tuple>" + sTuple + "</tuple>";
            sDTXml += "<filters>" + sDimFiltersXML + "</filters>";
            sDTXml += "</drillthru>";

            // The finished drillthru document goes in CDATA, so the service receives it as one
            // string.
            string sXML = "<sApplication>" + dFGlobals.dFCurrentApplication + "</sApplication>";
            sXML += "<sDrillThruXML><![CDATA[" + sDTXml + "]]></sDrillThruXML>";

            return WSExecuteRequest("EvaluateDrillThru", sXML, "String");
        }


        /// <summary>
        /// Fetches the service version table and is used at logon. For AAD authentication at logon
        /// it first runs a Discovery call and stores the Azure settings on the connection before
        /// asking for the version.
        /// </summary>
        public static DataTable GetWebServiceVersion(bool bLogon)
        {
            if (bLogon)
            {
                // Discovery runs only when bLogon is true and the authentication mode is exactly
                // "AAD".
                if (dFGlobals.dFConnection.Authentication == "AAD")
                {
                    // Discovery sends no parameters and uses the default timeout.
                    string sValidation = WSExecuteRequest("Discovery", "", "String");
                    if (sValidation != "")
                    {
                        XmlDocument xdoc = new XmlDocument();
                        xdoc.LoadXml(sValidation);
                        // The resource node must carry all four attributes read below; the values
                        // are stored on the global connection.
                        XmlNode Node = xdoc.SelectSingleNode("//azure/resource");
                        dFGlobals.dFConnection.ResourceId = Node.Attributes.GetNamedItem("resourceid").Value;
                        dFGlobals.dFConnection.AADInstance = Node.Attributes.GetNamedItem("aadinstance").Value;
                        dFGlobals.dFConnection.ClientId = Node.Attributes.GetNamedItem("clientid").Value;
                        dFGlobals.dFConnection.RedirectURI = Node.Attributes.GetNamedItem("redirecturi").Value;
                    }
                    else
                    {
                        // A failed Discovery ends the logon here with an ErrorTable, and the
                        // version request is never sent.
                        return new DataTable("ErrorTable");
                    }
                }
            }

            // bLogon is sent as a lower-case XML boolean.
            string sXML = "<bLogon>" + bLogon.ToString().ToLower() + "</bLogon>";

            // The error dialog title is "Logon". The resulting table is the kind of input
            // SetCommonConnectionAndServerSettings reads.
            return XMLLoadDT(WSExecuteRequest("GetWebServiceVersion", sXML, "String", dFGlobals.ServerSettings.ServiceTimeoutSecs, "Logon"));
        }

        public static DataTable GetOLAPApplicationList()
        {
            return XMLLoadDT(WSExecuteRequest("GetOLAPApplicationList", "", "String"));
        }

        public static DataTable GetOLAPDimensionProperties(string sApplication, string sDimension, string sDimensionType)
        {
            string sXML = "<sApplication>" + sApplication + "</sApplication>";
                   sXML += "<sDimension>" + sDimension + "</sDimension>";
                   sXML += "<sDimensionType>" + sDimensionType + "</sDimensionType>";

            return XMLLoadDT(WSExecuteRequest("GetOLAPDimensionProperties", sXML, "String"));
        }

        /// <summary>
        /// Like GetApplicationList, this returns null instead of an ErrorTable when the request
        /// fails.
        /// </summary>
        public static DataTable GetServerSettings()
        {
            string sRetVal = WSExecuteRequest("GetServerSettings", "", "String");
            if (sRetVal == "") return null;
            return XMLLoadDT(sRetVal);
        }

        /// <summary>
        /// Saves one settings tab, with the settings XML passed as CDATA.
        /// </summary>
        public static string SaveServerSettings(string sXML, string sSettingTab)
        {
            string sServerXML = "<sSettingTab>" + sSettingTab + "</sSettingTab>";
                   sServerXML += "<sXML><![CDATA[" + sXML + "]]></sXML>";

            return WSExecuteRequest(@"SaveServerSettings", sServerXML, "String");
        }

        /// <summary>
        /// Rebuilds a DataTable from the compact reply form: an XML schema plus Base64 binary row
        /// data. Every failure ends in an empty table named "ErrorTable", and a failure while
        /// reading also shows a dialog.
        /// </summary>
        public static DataTable LightWeightDeserialize(string sXML)
        {
            // An empty reply means WSExecuteRequest has already reported the error, so no second
            // dialog is shown here.
            if (sXML == "") return new DataTable("ErrorTable");
            try
            {       
                XmlDocument xDoc = new XmlDocument();
                xDoc.LoadXml(sXML);
                // The schema node's text is a full XML schema that defines the table's columns and
                // types.
                string schema = xDoc.SelectSingleNode("//dataset/schema").InnerText;
                // The data node holds Base64 text that decodes to the binary-formatted row values.
                byte[] data = Convert.FromBase64String(xDoc.SelectSingleNode("//dataset/data").InnerText);

                // Restore the new DataTable from the serialization result.
                DataTable dataTable = new DataTable();
                // The columns must exist before rows are added, because each row array is matched
                // to the columns by position.
                dataTable.ReadXmlSchema(new StringReader(schema));

                BinaryFormatter formatter = new BinaryFormatter();
                // The binder limits deserialization to the types it lists. Any other type raises a
                // SerializationException, which is caught below.
                formatter.Binder = new RowValuesBinder();

                object[][] values;
                using (MemoryStream stream = new MemoryStream(data))
                {
                    // The stream decodes to an array of rows, each row being an object array of
                    // column values in schema order.
                    values = (object[][])formatter.Deserialize(stream);
                }

                // MinimumCapacity is set to the row count so the table can reserve room for every
                // row before loading.
                dataTable.MinimumCapacity = values.Length;
                // BeginLoadData turns off notifications, index upkeep and constraint checks until
                // EndLoadData, which speeds up the bulk add. Constraints are checked again at
                // EndLoadData.
                dataTable.BeginLoadData();
                for (int i = 0; i < values.Length; i++)
                    dataTable.Rows.Add(values[i]);

                dataTable.EndLoadData();
                return dataTable;
            }
            catch (Exception ex)
            {
                // The exception detail is not shown: any parse, decode, binder or row error leads
                // to this same message.
                DialogResult dlgRes = MessageBox.Show("Error Reading data!\r\n\r\nPlease ensure you are running the lastest version of the program!",
                        "zallaNor", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return new DataTable("ErrorTable");
            }
        }

        /// <summary>
        /// Parses a reply that carries an inline schema into a single DataTable. An empty reply and
        /// a parse failure both give an empty table named "ErrorTable"; only the parse failure
        /// shows a dialog.
        /// </summary>
        public static DataTable XMLLoadDT(string sXml)
        {
            // Empty input means the request already failed and was reported, so no dialog is
            // shown.
            if (sXml == "") return (new DataTable("ErrorTable"));

            try
            {
                DataSet ds = new DataSet();
                // ReadSchema mode uses the schema embedded in the reply to create typed columns
                // before loading rows.
                XmlReadMode xReadMode = ds.ReadXml(new StringReader(sXml), XmlReadMode.ReadSchema);
                // Only the first table is kept. A reply that yields no tables throws here, and the
                // catch below returns an ErrorTable.
                DataTable dt = ds.Tables[0];
                // The table is removed from its DataSet so the caller can add it to another
                // DataSet; a DataTable can belong to only one.
                ds.Tables.Remove(dt);
                return dt;
            }
            catch (Exception ex)
            {
                // Shows the raw exception message, unlike LightWeightDeserialize, which shows a
                // fixed text.
                DialogResult dlgRes = MessageBox.Show(ex.Message);
                return new DataTable("ErrorTable");
            }
        }

        /// <summary>
        /// Parses a schema-bearing reply into a DataSet holding all of its tables.
        /// </summary>
        public static DataSet XMLLoadDS(string sXml)
        {
            // Empty input gives a DataSet named "ErrorDataSet". A parse failure below instead
            // gives an unnamed DataSet, so a test on the name alone only catches the empty case.
            if (sXml == "") return (new DataSet("ErrorDataSet"));

            try
            {
                DataSet ds = new DataSet();
                XmlReadMode xReadMode = ds.ReadXml(new StringReader(sXml), XmlReadMode.ReadSchema);

                return ds;
            }
            catch (Exception ex)
            {
                DialogResult dlgRes = MessageBox.Show(ex.Message);
                // After the dialog, a new DataSet with no tables is returned.
                return new DataSet();
            }
        }

        /// <summary>
        /// Shows a modal one-line text prompt and returns the button pressed. The two ratios scale
        /// the design-time positions and sizes, and value is always overwritten with the text box
        /// contents.
        /// </summary>
        public static DialogResult InputBox(string title, string promptText, float FormWidthRatio, float FormHeightRatio, ref string value)
        {
            Form form = new Form();
            Label label = new Label();
            TextBox textBox = new TextBox();
            Button buttonOk = new Button();
            Button buttonCancel = new Button();

            form.Text = title;
            label.Text = promptText;
            textBox.Text = value;
            buttonOk.Text = "OK";
            buttonCancel.Text = "Cancel";
            buttonOk.DialogResult = DialogResult.OK;
            buttonCancel.DialogResult = DialogResult.Cancel;

            // Each bound is a base coordinate multiplied by the ratio and truncated to int. With a
            // width ratio of 1.5, the label's x of 9 becomes 13 and its width of 372 becomes 558.
            label.SetBounds((int)(9 * FormWidthRatio), (int)(18 * FormHeightRatio), (int)(372 * FormWidthRatio), (int)(13 * FormHeightRatio));
            textBox.SetBounds((int)(12 * FormWidthRatio), (int)(36 * FormHeightRatio), (int)(372 * FormWidthRatio), (int)(20 * FormHeightRatio));
            buttonOk.SetBounds((int)(228 * FormWidthRatio), (int)(72 * FormHeightRatio), (int)(75 * FormWidthRatio)
                                                    , (int)(23 * FormHeightRatio));
            buttonCancel.SetBounds((int)(309 * FormWidthRatio), (int)(72 * FormHeightRatio), (int)(75 * FormWidthRatio)
                                                    , (int)(23 * FormHeightRatio));

            label.AutoSize = true;
            // Adding Right to the default Top|Left anchor makes the text box stretch when the form
            // gets wider.
            textBox.Anchor = textBox.Anchor | AnchorStyles.Right;
            buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            // The base client size does not use the ratios; only the width check below and the
            // font-based autoscaling can change it.
            form.ClientSize = new Size(396, 108);
            form.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            form.AutoScaleMode = AutoScaleMode.Font;
            form.Controls.AddRange(new Control[] { label, textBox, buttonOk, buttonCancel });
            // The form is widened only when the auto-sized label is wider than it. With ratio 1
            // and a label ending at x 450, the width becomes 460; a label ending at 300 leaves it
            // at 396.
            form.ClientSize = new Size(Math.Max(form.ClientSize.Width, label.Right + (int)(10 * FormWidthRatio)), form.ClientSize.Height);
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterScreen;
            form.MinimizeBox = false;
            form.MaximizeBox = false;
            form.AcceptButton = buttonOk;
            form.CancelButton = buttonCancel;

            // Blocks until OK, Cancel, Enter (accept button) or Escape (cancel button) closes the
            // form.
            DialogResult dialogResult = form.ShowDialog();
            // The entered text is copied back even on Cancel, so callers must check the returned
            // DialogResult before using value.
            value = textBox.Text;
            return dialogResult;
        }

        // Only lets plain row values (arrays of primitives, strings, dates and the like) through deserialization.
        private sealed class RowValuesBinder : SerializationBinder
        {
            /// <summary>
            /// The 22 allowed names are the array shapes plus the primitive, string, date, Guid,
            /// DBNull and byte-array types a row value can hold. DBNull lets null cells pass.
            /// </summary>
            private static readonly HashSet<string> AllowedTypes = new HashSet<string>
            {
                "System.Object[]", "System.Object[][]", "System.String", "System.Boolean", "System.Byte", "System.SByte",
                "System.Char", "System.Int16", "System.UInt16", "System.Int32", "System.UInt32", "System.Int64",
                "System.UInt64", "System.Single", "System.Double", "System.Decimal", "System.DateTime", "System.TimeSpan",
                "System.DateTimeOffset", "System.Guid", "System.DBNull", "System.Byte[]"
            };

            /// <summary>
            /// Called for each type name in the stream; a type is resolved only when it passes both
            /// checks.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Both the assembly (name starting with "mscorlib") and the exact full type name
                // must match. For example "System.Int32" from mscorlib passes, while the same name
                // from any other assembly does not.
                if (assemblyName != null && assemblyName.StartsWith("mscorlib") && AllowedTypes.Contains(typeName))
                    return Type.GetType(typeName);

                // The exception stops deserialization; LightWeightDeserialize catches it and
                // returns an ErrorTable.
                throw new SerializationException("Unexpected type in data: " + typeName);
            }
        }
    }
}
