/*
 * A list whose Clone fills a new list with each item's own Clone, in the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace pelroNix
{
   public class CloneableList<T>:List<T>,ICloneable<CloneableList<T>>,ICloneable where T:ICloneable
   {
      public CloneableList()
      {
      }

      public CloneableList<T> Clone()
      {
         CloneableList<T> clone=new CloneableList<T>();

         clone.AddRange(this.Select(item=>(T)item.Clone()));

         return clone;
      } // public CloneableList<T> Clone()

      #region ICloneable Members

      /// <summary>
      /// Lets callers holding only the non-generic interface get the same copy, as an object.
      /// </summary>
      object ICloneable.Clone()
      {
         return Clone();
      } // object ICloneable.Clone()

      #endregion
   }
}
