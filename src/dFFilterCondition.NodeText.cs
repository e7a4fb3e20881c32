using System;

namespace pelroNix
{
   public partial class dFFilterCondition
   {
      /// <summary>
      /// Text of the condition's tree node.
      /// </summary>
      public string PropertyCriteria
      {
         get { return BuildNodeText(); }
      }
   }
}
