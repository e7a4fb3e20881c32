/*
 * Compares two late-bound values, treating two nulls as equal and exactly one null as unequal.
 */
using System.Security.Permissions;
using Microsoft.VisualStudio.Tools.Applications.Runtime;

namespace pelroNix {
   [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
   public sealed partial class lorbeLixAddin : Microsoft.Office.Tools.AddInBase {
      private bool CompareDynamic(dynamic oProp, dynamic oPropCmp) {
         bool tCompareDynamic = false;
         if (oProp == null && oPropCmp == null) {
            tCompareDynamic = true;
         } else if (oProp != null && oPropCmp != null) {
            // With dynamic operands, == binds at run time to their actual types, so boxed numbers
            // compare by value and most objects compare by reference.
            if (oProp == oPropCmp) {
               tCompareDynamic = true;
            }
         }
         return tCompareDynamic;
      }
   }
}
