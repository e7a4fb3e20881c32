using System;

namespace pelroNix
{
   public partial class CloneableList<T>
   {
      public static CloneableList<T> New()
      {
         return new CloneableList<T>();
      }
   }
}
