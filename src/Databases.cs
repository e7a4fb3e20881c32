using System.Collections.Generic;
using System.Data;
using System.Xml;

namespace pelroNix
{
    /// <summary>
    /// Data access of one application: the cached metadata tables and the data jobs sent to the
    /// server (clear data, extract, business rules).
    /// </summary>
    public class Databases
    {
        private readonly dFApplication oApplication;

        public Databases(dFApplication oApp)
        {
            oApplication = oApp;
        }

        public string ClearData(string sModel, string sAction, string sBusinessRule, string sXML)
        {
            return dFWSActions.SubmitRequest(oApplication, sModel, sAction, sBusinessRule, sXML);
        }

        public string RunBusinessRule(string sModel, string sAction, string sBusinessRule, string sXML)
        {
            return dFWSActions.SubmitRequest(oApplication, sModel, sAction, sBusinessRule, sXML);
        }

        /// <summary>
        /// Submits an extract job; the job XML already carries the model, the extract type and the
        /// zero suppression and summing options. The extracted values are read afterwards with
        /// the ExtractData call. Returns the request id, or "" when the request failed.
        /// </summary>
        public string ExecuteExtract(string sXML, bool bSuppressZeros, bool bSumValues, string sExtractType, bool bShowMessages)
        {
            string sModel = oApplication.SelectedCube;
            try
            {
                XmlDocument oJob = new XmlDocument();
                oJob.LoadXml(sXML);
                XmlNode oModel = oJob.SelectSingleNode("//job/@model");
                if (oModel != null && oModel.Value != "") sModel = oModel.Value;
            }
            catch (XmlException)
            {
                // a job the parser rejects is sent as it is; the server reports the error
            }

            bool bInMacro = dFGlobals.dFInMacro;
            dFGlobals.dFInMacro = bInMacro || !bShowMessages;
            string sRequestId = dFWSActions.SubmitRequest(oApplication, sModel, "EXTRACT", "", sXML);
            dFGlobals.dFInMacro = bInMacro;
            return sRequestId;
        }
    }
}
