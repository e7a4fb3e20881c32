using System;
using System.Diagnostics;

namespace pelroNix
{
    /// <summary>
    /// The ribbon's event log.
    /// </summary>
    public static class dFGlLib
    {
        /// <summary>
        /// Writes an entry for the application (its selected model and the given details) to the
        /// trace log and returns it.
        /// </summary>
        public static string dfblEventLog(dFApplication oApplication, string sEvent, string sDetail1, string sDetail2)
        {
            string sEntry = string.Format("{0:yyyy-MM-dd HH:mm:ss} {1}.{2} {3} {4} {5}", DateTime.Now, oApplication.Label, oApplication.SelectedCube, sEvent, sDetail1, sDetail2).TrimEnd();
            Trace.WriteLine(sEntry, dFGlobals.ProductLabel);
            return sEntry;
        }
    }
}
