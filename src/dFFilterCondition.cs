/*
 * Holds one filter condition as strings and renders it as tree-node text.
 */
using System;

namespace pelroNix
{
   public partial class dFFilterCondition
   {
      public string Type="";
      public string Parent="";
      public string Property="";
      public string Operator="";
      public string DataType="";
      public string Value="";

      public dFFilterCondition()
      {
      }
      
      public string BuildNodeText()
      {
         // Type "Row", Property "Age", Operator ">" and Value "5" give "Row: Age > 5"; Parent and
         // DataType take no part.
         string sNodeText=Type+": "+
                                  Property+" "+
                                  Operator+" "+
                                  Value;

         return sNodeText;
      }
   }
}
