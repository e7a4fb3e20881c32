// Throwaway declaration so the build reaches method bodies; the owner replaces it with the real class and deletes this file.
using System;
namespace pelroNix {
public class clsCellDefinition {
  public virtual string Action{get;set;} public virtual int RepeatNext{get;set;} public virtual string Dimension{get;set;} public virtual string MemberDisplay{get;set;}
  public virtual int ExpandLevels{get;set;} public virtual int Indent{get;set;} public virtual bool SuppressZero{get;set;} public virtual string PropertyName{get;set;}
  public virtual string RangeName{get;set;} public virtual System.Collections.Specialized.OrderedDictionary MemberList{get;set;} public virtual int AddItem{get;set;}
  public virtual string CellText{get;set;} public virtual string Formula{get;set;} public virtual string TimeOffset{get;set;} public virtual string PropertyFilterExpression{get;set;}
  public virtual string DrillThru{get;set;} public virtual string RangeOptions{get;set;} public virtual string AddSuppressedItems{get;set;} public virtual string SortOptions{get;set;}
  public virtual string Formatting{get;set;} public virtual string ParentFormatting{get;set;} public virtual string SendTo{get;set;} }
}
