/*
 * Sends one report template's edited values and comments to the server. ExportReportTuples first
 * fills per-model tuple and comment builders from the template. The active sheet is then
 * recalculated twice while the global dFGlobals.SendDataPass flag is 1 and then 2. Any entries
 * gathered in dFGlobals.dFXSends during those passes are written through WriteDataTuples. Each
 * model's builders are then wrapped in a job XML and passed to SubmitRequest, with optional "BS"
 * and "AS" macros run before and after.
 */
using Excel = Microsoft.Office.Interop.Excel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Xml.XPath;
using Microsoft.Office.Tools.Excel;
using XlCalculation = Microsoft.Office.Interop.Excel.XlCalculation;
using XlMousePointer = Microsoft.Office.Interop.Excel.XlMousePointer;
using System.Collections.Specialized;
using Microsoft.Office.Tools.Ribbon;
using System.Net.NetworkInformation;
using System.Security.Policy;
using System.Xml.Serialization;
using System.Net.Http;
using System.Security.Cryptography;
using Microsoft.Win32.SafeHandles;
using System.Security.RightsManagement;

namespace pelroNix
{
    public partial class dFAddinRibbon : RibbonBase
    {
        /// <summary>
        /// Returns the last SubmitRequest response, or "" when the template is skipped, nothing is
        /// pending, or an exception is caught. oReportDesign may be null, in which case only the
        /// recalculation and dFXSends path runs and sModelName stays null.
        /// </summary>
        public string SendData(dFReportDefinition oReportDesign, ref int nSendDataActions, Dictionary<string, dFPermissions> oModelPermissions, List<string> oListRefreshRequired, List<string> oListTampered, ref int nWBInputTemplates, ref int nDFXSendCount )
        {
            // An empty result means nothing was submitted, which is what the check before
            // nSendDataActions relies on.
            string sSendDataResult = "";
            string sModelName = null;
            string sModelNext;
            string sOpData = "";
            // Raised by ExportReportTuples and WriteDataTuples; with nCommentsCount it decides
            // whether any job is submitted at all.
            int nLoadType = 0;
            int nBlockStyle = 0;
            int nCommentsCount = 0;
            // Keyed by model name, and insertion order fixes the order in which jobs are
            // submitted.
            OrderedDictionary oSendComments = new OrderedDictionary();
            OrderedDictionary oSendData = new OrderedDictionary();
            string sMessage;
            int nTmp;
            Microsoft.Office.Interop.Excel.Worksheet oWS;
            List<(int col, string hierarchy, string display, int exposed)> oFieldsActiveWS;
            string sMapsXML;

            try
            {
                if (oReportDesign != null)
                {
                    nWBInputTemplates++;

                    // The template still counts in nWBInputTemplates, but its sheet is only queued
                    // for a refresh.
                    if (oReportDesign.RangeRSCS == "0:0")
                    {
                        oListRefreshRequired.Add(Helpers.AddinHost.Addin.Application.ActiveSheet.Name);
                        return sSendDataResult; // skipping template without a base cell
                    }

                    // The placeholder resolves to the cube selected in the current application.
                    if (oReportDesign.ReportModel == "<Current Model>")
                    {
                        sModelName = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].SelectedCube;
                    }
                    else
                    {
                        sModelName = oReportDesign.ReportModel;
                    }

                    // Permissions are cached in the caller's dictionary, so across calls each
                    // model's write permissions are loaded only once.
                    if (!(oModelPermissions.ContainsKey(sModelName)))
                    {
                        dFPermissions oModelPermission = new dFPermissions();
                        dFWSActions.ForceReloadWritePermissions(sModelName, oModelPermission);
                        oModelPermissions.Add(sModelName, oModelPermission);
                    }

                    oSendData.Add(sModelName, new StringBuilder());
                    oSendComments.Add(sModelName, new StringBuilder());
                    nTmp = ExportReportTuples(oReportDesign, oModelPermissions[sModelName], (StringBuilder)oSendData[sModelName],
                                              (StringBuilder)oSendComments[sModelName], ref nLoadType, ref nCommentsCount);
                    // Code 1 queues the sheet for refresh and code 2 marks it as tampered; both
                    // return before any recalculation or submission.
                    if (nTmp == 1)
                    {
                        oListRefreshRequired.Add(Helpers.AddinHost.Addin.Application.ActiveSheet.Name);
                        return sSendDataResult;
                    }
                    else if (nTmp == 2)
                    {
                        oListTampered.Add(Helpers.AddinHost.Addin.Application.ActiveSheet.Name);
                        return sSendDataResult;
                    }
                }

                // Cleared so that its count after the passes reflects only this call.
                dFGlobals.dFXSends.Clear();

                dFGlobals.SendDataPass = 1;
                oWS = Helpers.AddinHost.Addin.Application.ActiveSheet;
                // Filter criteria and map XML are captured before the used range is marked dirty
                // and are reapplied right after it.
                oFieldsActiveWS = ReadAutoFilterCriteria(oWS, out sMapsXML);  // it is much faster to store fields and mappings locally
                Microsoft.Office.Interop.Excel.Range xRSCSCele = Helpers.AddinHost.Addin.AddinActions.ActualUsedRange(oWS);

                xRSCSCele.Dirty();
                ApplyAutoFilterCriteria(oWS, oFieldsActiveWS, sMapsXML);
                // An explicit Calculate is needed only in manual mode, because automatic mode
                // recalculates dirty cells on its own.
                if (Helpers.AddinHost.Addin.Application.Calculation == XlCalculation.xlCalculationManual)
                {
                    oWS.Calculate();
                }

                dFGlobals.SendDataPass = 2;

                xRSCSCele.Dirty();
                if (Helpers.AddinHost.Addin.Application.Calculation == XlCalculation.xlCalculationManual)
                {
                    oWS.Calculate();
                }

                // Reset so that later recalculations outside a send do not run as a send pass.
                dFGlobals.SendDataPass = 0;
                if (dFGlobals.dFXSends.Count > 0)
                {
                    WriteDataTuples(oModelPermissions, oSendData, ref nLoadType);
                    nDFXSendCount += dFGlobals.dFXSends.Count;
                }

                // For example, with nLoadType 0 and no comments nothing is submitted and the
                // result stays "".
                if (nLoadType + nCommentsCount > 0)
                {
                    Helpers.AddinHost.Addin.Application.Cursor = Microsoft.Office.Interop.Excel.XlMousePointer.xlWait;

                    try
                    {
                        if (oReportDesign != null)
                        {
                            // Errors from the "BS" macro are swallowed so they cannot stop the
                            // submission.
                            if (oReportDesign.Macros.ContainsKey("BS"))
                            {
                                Helpers.AddinHost.Addin.Application.Run(oReportDesign.Macros["BS"]);
                            }
                        }
                    }
                    catch
                    {
                    }

                    foreach (DictionaryEntry oEntry in oSendData)
                    {
                        sModelNext = oEntry.Key.ToString();
                        sOpData = oEntry.Value.ToString();
                        sOpData = "<tuples>" + sOpData + "</tuples>";

                        // Only the template's own model gets a load type derived from its content.
                        if (sModelNext == sModelName)
                        {
                            // Bit 1 means data and bit 2 means comments: data plus 3 comments
                            // gives 3, comments alone give 2, and data alone gives 1.
                            nBlockStyle = 0;
                            if (((StringBuilder)oEntry.Value).Length > 0)
                            {
                                nBlockStyle = 1;
                            }

                            if (nCommentsCount > 0)
                            {
                                nBlockStyle = nBlockStyle + 2;
                                sOpData = sOpData + "<comments>" + ((StringBuilder)oSendComments[oEntry.Key]).ToString() + "</comments>";
                            }
                            else
                            {
                                sOpData = sOpData + "<comments></comments>";
                            }
                        }
                        else
                        {
                            // we will just send a struct job without data
                            nBlockStyle = 1;
                            // Other models in the dictionary always go with load type 1 and empty
                            // comments.
                            sOpData = sOpData + "<comments></comments>";
                        }

                        // The time dimension and the first hierarchy of its slicer entry come from
                        // the current application's view.
                        string sTimeDim = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFCV.dFTimeDimension;
                        string sTimeHier = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFCV.Slicer[sTimeDim][0].Hierarchy;
                        // For model Sales with style 3 this yields <job label="senddata"
                        // model="Sales" loadtype="3" timedimension=… timehierarchy=…> followed by
                        // the tuples and comments blocks.
                        string sOpDataJob = "<job label=\"senddata\" model=\"" + sModelNext + "\" loadtype=\"" + nBlockStyle.ToString() + "\"" +
                            " timedimension=\"" + sTimeDim + "\" timehierarchy=\"" + sTimeHier + "\">";
                        sOpDataJob = sOpDataJob + sOpData;
                        sOpDataJob = sOpDataJob + "</job>";

                        // Each iteration overwrites the result, so only the last model's response
                        // is returned.
                        sSendDataResult = dFWSActions.SubmitRequest(dFGlobals.dFApplications[dFGlobals.dFCurrentApplication], sModelNext, "SENDDATA", "", sOpDataJob);
                    }

                    if (sSendDataResult != "")
                    {
                        // Incremented once per call, however many models were submitted.
                        nSendDataActions++;

                        try
                        {
                            if (oReportDesign != null)
                            {
                                if (oReportDesign.Macros.ContainsKey("AS"))
                                {
                                    Helpers.AddinHost.Addin.Application.Run(oReportDesign.Macros["AS"]);
                                }
                            }
                        }
                        catch
                        {
                        }
                    }

                    Helpers.AddinHost.Addin.Application.Cursor = Microsoft.Office.Interop.Excel.XlMousePointer.xlDefault;
                }
            }
            catch (Exception f)
            {
                sMessage = dFUtility.GetProperExceptionMessage(f);
                // Busy-rejected errors are dropped silently, while any other error goes to the
                // generic handler; the result keeps whatever value it had before the failure.
                if (sMessage != dFStd.ERROR_APP_BUSYREJECTED && f.Message != dFStd.ERROR_XL_BUSYREJECTED)
                {
                    dFUtilitySupport.GenericExceptionBlock("dFAddinRibbon-SEND DATA", f, 0);
                }
            }

            return sSendDataResult;
        }
    }
}
