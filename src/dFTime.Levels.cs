using System;
using System.Collections.Generic;

namespace pelroNix
{
    public partial class dFTime
    {
        /// <summary>
        /// Whether a time data view member (RAWDATA, YTD, QTD, MTD, WTD ...) is available in this
        /// calendar, i.e. its to-date view fits the calendar's levels.
        /// </summary>
        public Boolean MemberExists(String sLabel)
        {
            if (this.TimeLevels.Count == 0) { return false; }
            return ValidTDV((sLabel ?? "").ToUpper());
        }
    }

    public static class dFTimeLevelExtensions
    {
        /// <summary>
        /// 1-based level whose name matches the text after the last '_', ignoring case, e.g.
        /// "_Month" or "Fiscal_Month"; 1 (the top level) when none matches, so the caller can
        /// compare the found name with the one asked for.
        /// </summary>
        public static int FindTimeLevel(this Dictionary<int, dFTimeLevel> oTimeLevels, string sLevelName)
        {
            string[] sParts = (sLevelName ?? "").Split('_');
            string sName = sParts[sParts.Length - 1];
            for (int nLevel = 1; nLevel <= oTimeLevels.Count; nLevel++)
            {
                if (oTimeLevels.ContainsKey(nLevel) && String.Equals(sName, oTimeLevels[nLevel].LevelName, StringComparison.OrdinalIgnoreCase))
                {
                    return nLevel;
                }
            }
            return 1;
        }
    }
}
