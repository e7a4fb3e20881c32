using System.Collections.Generic;

// Required for serialization of System.Windows.Forms.TreeView because it needs a, serializable, custom class in order to set a 'Tag' object.

namespace pelroNix
{
   /// <summary>
   /// Plain public fields and a parameterless constructor keep this serializable; child nodes nest
   /// recursively in Nodes.
   /// </summary>
   public class dFTreeNode
   {
      // Tag property defaults to null.
      public object Tag=null;
      public string Name="";
      public string Text="";

      public List<dFTreeNode> Nodes=new List<dFTreeNode>();
   
      public dFTreeNode()
      {
      }

      /// <summary>
      /// Only direct children are dropped; Name, Text and Tag stay as they are.
      /// </summary>
      public void Clear()
      {
         Nodes.Clear();      
      } // public void Clear()

      public void Add(dFTreeNode oTreeNode)
      {
         Nodes.Add(oTreeNode);
      } // public void Add(dFTreeNode oTreeNode)


   } // public class dFTreeNode
}
