namespace pelroNix
{
    public partial class dFApplication
    {
        private Databases oDatabases;

        // Data requests (clear, extract, business rules) and the cached tables of this application.
        public Databases Databases
        {
            get
            {
                if (oDatabases == null) oDatabases = new Databases(this);
                return oDatabases;
            }
        }

        // Submits a data job (SENDDATA, LOADDATA, BRP, ...) for one of this application's models.
        public string ExecuteJob(string sModel, string sAction, string sBusinessRule, string sXML)
        {
            return dFWSActions.SubmitRequest(this, sModel, sAction, sBusinessRule, sXML);
        }
    }
}
