namespace pelroNix
{
    // Access to the add-in's ribbon for code that refers to it as Ribbon (dfGlobals.cs).
    public static class ExcelRibbon
    {
        public static dFAddinRibbon GetDefaultTabUC()
        {
            return Helpers.AddinHost.Wrapper.AddinRibbon;
        }
    }
}
