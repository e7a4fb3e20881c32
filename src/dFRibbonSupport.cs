using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace pelroNix
{
    // Settings for the add-in's forms, read from the configuration at logon.
    public static class clsWinForms
    {
        public static string FontFamilyName = "Microsoft Sans Serif";
    }

    // Messages of the COM errors Excel raises while it is busy; a send hit by one is dropped quietly.
    public static class dFStd
    {
        public const string ERROR_APP_BUSYREJECTED = "The message filter indicated that the application is busy. (Exception from HRESULT: 0x8001010A (RPC_E_SERVERCALL_RETRYLATER))";
        public const string ERROR_XL_BUSYREJECTED = "Call was rejected by callee. (Exception from HRESULT: 0x80010001 (RPC_E_CALL_REJECTED))";
    }

    public static class dFUtilitySupport
    {
        /// <summary>
        /// Reports an unexpected error raised in sSource: the message goes to dFMessage and, unless
        /// a macro is running, to a dialog. A non-zero nErrorNumber is shown with it.
        /// </summary>
        public static void GenericExceptionBlock(string sSource, Exception oException, int nErrorNumber)
        {
            dFGlobals.dFMessage = sSource + ": " + dFUtility.GetProperExceptionMessage(oException);
            if (nErrorNumber != 0)
            {
                dFGlobals.dFMessage += " (" + nErrorNumber.ToString() + ")";
            }

            if (!dFGlobals.dFInMacro)
            {
                MessageBox.Show(dFGlobals.dFMessage, dFGlobals.ProductLabel, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }

    public static class dFCodeWorkbook
    {
        const string Base36Digits = "0123456789abcdefghijklmnopqrstuvwxyz";

        /// <summary>
        /// The UTF-8 bytes of sText read as one unsigned big-endian number, written in base 36, so
        /// a grid tuple fits in an XML attribute whatever characters its labels hold.
        /// </summary>
        public static string Base36Encode(string sText)
        {
            List<int> oNumber = new List<int>();
            foreach (byte b in Encoding.UTF8.GetBytes(sText))
            {
                oNumber.Add(b);
            }

            StringBuilder sb = new StringBuilder();
            // Repeated division by 36 of the base-256 digits; each remainder is the next base-36
            // digit, lowest first.
            while (oNumber.Count > 0)
            {
                List<int> oQuotient = new List<int>();
                int nRemainder = 0;
                foreach (int nDigit in oNumber)
                {
                    int nValue = nRemainder * 256 + nDigit;
                    int q = nValue / 36;
                    nRemainder = nValue % 36;
                    if (oQuotient.Count > 0 || q > 0)
                    {
                        oQuotient.Add(q);
                    }
                }
                sb.Insert(0, Base36Digits[nRemainder]);
                oNumber = oQuotient;
            }

            return sb.Length == 0 ? "0" : sb.ToString();
        }
    }
}
