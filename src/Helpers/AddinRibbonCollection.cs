/*
 * Gives typed access to the add-in's ribbon: the constructor hands the ribbon factory to the base
 * collection, and AddinRibbon looks up the dFAddinRibbon instance from it.
 */
namespace Helpers {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class AddinRibbonCollection : Microsoft.Office.Tools.Ribbon.RibbonCollectionBase {
        
        internal AddinRibbonCollection(Microsoft.Office.Tools.Ribbon.RibbonFactory factory) : 
                base(factory) {
        }
        
        internal pelroNix.dFAddinRibbon AddinRibbon {
            get {
                // GetRibbon finds the ribbon of the requested type among those the collection
                // holds.
                return this.GetRibbon<pelroNix.dFAddinRibbon>();
            }
        }
    }
}
