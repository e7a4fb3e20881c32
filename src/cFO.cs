using System;

namespace pelroNix
{
    /// <summary>
    /// Keys of the actions whose request XML dFGlobals.XML keeps for the next refresh.
    /// </summary>
    public static class cFO
    {
        public enum eActions
        {
            Investigate
        }
    }
}
