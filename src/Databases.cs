using System.Xml;

namespace pelroNix
{
    /// <summary>
    /// The extract jobs of one application, sent to the server.
    /// </summary>
    public class Databases
    {
        private readonly dFApplication oApplication;

        public Databases(dFApplication oApp)
        {
            oApplication = oApp;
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
