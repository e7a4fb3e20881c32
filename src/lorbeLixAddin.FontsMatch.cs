using System;
using System.Net.Http;
using System.Net.Http.Headers;

using Excel = Microsoft.Office.Interop.Excel;
using Microsoft.Office.Tools.Excel;
using Office = Microsoft.Office.Core;

using System.Windows.Forms;

using System.IO.Compression;
using System.Drawing;
using pelroNix.Properties;
using Microsoft.Identity.Client;



namespace pelroNix
{
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    public sealed partial class lorbeLixAddin : Microsoft.Office.Tools.AddInBase
    {


        /// <summary>
        /// Fonts match when neither Bold can be read, when both are mixed (null), or when both Bold
        /// values are equal. One readable side and one unreadable side never match.
        /// </summary>
        private bool FontsMatch(Excel.Font font1, Excel.Font font2)
        {
            var result = false;

            var fontError1 = false;
            var fontError2 = false;


            // Reading Bold can throw here; the probe only records whether it failed, and the value
            // is discarded.
            try
            {
                var afb = font1.Bold == null;
            }
            catch (Exception)
            {
                fontError1 = true;
            }

            try
            {
                var afb = font2.Bold == null;
            }
            catch (Exception)
            {
                fontError2 = true;
            }


            if (fontError1 & fontError2)
            {
                result = true;
            }
            else if (!fontError1 && !fontError2)
            {
                // A null Bold means the range holds mixed bold settings, so two mixed sides count
                // as equal.
                if (font1.Bold == null && font2.Bold == null)
                {
                    result = true;
                }
                else if (font1.Bold != null && font2.Bold != null)
                {
                    // A null on only one side leaves the result false.
                    if (font1.Bold == font2.Bold)
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

    }
}
