namespace Helpers
{
    /// <summary>
    /// The worksheet-function add-in that start-up registers with Excel: its ProgID (the name
    /// Excel's OPEN entry loads with "/A") and its CLSID (found in the add-in's path once Excel
    /// lists it).
    /// </summary>
    internal static class StartupArgs
    {
        internal static readonly string[] Value = { typeof(pelroNix.DFXFunctions).FullName, typeof(pelroNix.DFXFunctions).GUID.ToString("B").ToUpperInvariant() };
    }
}
