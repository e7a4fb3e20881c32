namespace pelroNix
{
    public sealed partial class dFGlobals
    {
        // The logon form's data (DL) and window (UL) services.
        public static dFLogonServices oApp = new dFLogonServices();
    }
}
