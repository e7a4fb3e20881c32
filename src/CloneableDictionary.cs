/*
 * A dictionary whose Clone copies each value through the value's own Clone, keeping the same keys
 * and comparer.
 */
using System;
using System.Collections.Generic;

namespace pelroNix
{
   public class CloneableDictionary<TKey,TValue>:Dictionary<TKey,TValue>where TValue:ICloneable
   {
      public CloneableDictionary()
      {
      }

      public CloneableDictionary(IEqualityComparer<TKey> comparer):base(comparer)
      {
      }

      public CloneableDictionary<TKey,TValue> Clone()
      {
         CloneableDictionary<TKey,TValue> clone=new CloneableDictionary<TKey,TValue>(this.Comparer);

         foreach(KeyValuePair<TKey,TValue> entry in this)
         {
            // Keys go in unchanged; the cast throws if a value's Clone returns another type.
            clone.Add(entry.Key,(TValue)entry.Value.Clone());
         }

         return clone;
      } // public CloneableDictionary<TKey,TValue> Clone()
   }
}
