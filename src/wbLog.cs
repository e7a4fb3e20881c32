namespace pelroNix
{
    /// <summary>
    /// Job activity, queries, book publishing and mail of one application, as reached by the
    /// automation API.
    /// </summary>
    public class wbLog
    {
        private readonly dFApplication oApplication;

        public wbLog(dFApplication oApp)
        {
            oApplication = oApp;
        }

        // "<requests pending=\"n\" .../>", or "" when the request failed.
        public string CheckJobActivity(string sModel, string sRequestId)
        {
            return dFWSActions.CheckJobActivity(sModel, sRequestId);
        }

        // A DataTable when sOutputFormat is "XML", otherwise the reply text.
        public object DF_ExecuteQuery(string sQueryorProc, string sOutputFormat, string sQuery)
        {
            return dFWSActions.ExecuteQuery(sQueryorProc, sOutputFormat, sQuery);
        }

        // Publishes the book defined in the active workbook.
        public bool DF_ProcessAllData()
        {
            return Helpers.AddinHost.Wrapper.AddinRibbon.DF_Publish();
        }

        public string SendMail(string sFromEmail, string sSendto, string sSubject, string sContent, string sAttachmentType, string sFiles)
        {
            return dFWSActions.SendEmail(sFromEmail, sSendto, sSubject, sContent, sAttachmentType, sFiles);
        }
    }
}
