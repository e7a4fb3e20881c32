/*
 * Creates this application's Databases collection on first read, passing this application to it,
 * and returns that same instance on every later read.
 */
namespace pelroNix
{
    public partial class dFApplication
    {
        private Databases oDatabases;

        // The extract requests of this application.
        public Databases Databases
        {
            get
            {
                if (oDatabases == null) oDatabases = new Databases(this);
                return oDatabases;
            }
        }
    }
}
