namespace pelroNix
{
    public partial class dFApplication
    {
        private Databases oDatabases;
        private wbLog oWbLog;

        // Data requests (clear, extract, business rules) and the cached tables of this application.
        public Databases Databases
        {
            get
            {
                if (oDatabases == null) oDatabases = new Databases(this);
                return oDatabases;
            }
        }

        // The metadata side of the same data access: dimension tables, variables, named ranges.
        public Databases mdDB
        {
            get { return Databases; }
        }

        // Job activity, queries and mail of this application.
        public wbLog wbLog
        {
            get
            {
                if (oWbLog == null) oWbLog = new wbLog(this);
                return oWbLog;
            }
        }

        // Submits a data job (SENDDATA, LOADDATA, BRP, ...) for one of this application's models.
        public string ExecuteJob(string sModel, string sAction, string sBusinessRule, string sXML)
        {
            return dFWSActions.SubmitRequest(this, sModel, sAction, sBusinessRule, sXML);
        }

        public static string ApplicationsModelDataActionSubmit(dFApplication oApplication, string sModel, string sAction, string sBusinessRule, string sXML)
        {
            return dFWSActions.SubmitRequest(oApplication, sModel, sAction, sBusinessRule, sXML);
        }
    }
}
