using System;
using System.Collections.Generic;
using System.Text;

namespace pelroNix
{
  public partial class dFReportDefinition
  {
    public string Label = "";

    /// <summary>
    /// Starting value of the running counter the report validation passes from section to
    /// section (it numbers the placeholder members of multi-range rows and columns).
    /// </summary>
    public int MaximumOutputs_PerSection = 0;

    /// <summary>
    /// The report's view; a ref return so it can be passed by reference like a field.
    /// </summary>
    public ref dFCurrentView dFCV
    {
      get { return ref CurrentView; }
    }

    /// <summary>
    /// A new section id for the designer; each read hands out the next id.
    /// </summary>
    public string strDesign
    {
      get { return GetNextID(); }
    }

    /// <summary>
    /// Rebuilds XML from the definition. With sTuples empty the tuples element is written from
    /// the Tuples (and, for an input template, Values) dictionaries, when the definition keeps a
    /// tuple dictionary.
    /// </summary>
    public void WriteReportDefinitionToWB(string sTuples)
    {
      if (string.IsNullOrEmpty(sTuples) && CreateTupleDictionary)
      {
        StringBuilder sb = new StringBuilder();
        if (Tuples.Count > 0)
        {
          sb.Append("<cells>");
          foreach (string sTuple in Tuples.Values) { sb.Append(sTuple); }
          sb.Append("</cells>");
        }
        if (Type == ReportTypes.InputTemplate && Values.Count > 0)
        {
          sb.Append("<values>");
          foreach (string sValue in Values.Values) { sb.Append(sValue); }
          sb.Append("</values>");
        }
        sTuples = sb.ToString();
      }
      BuildXML(sTuples ?? "");
    }
  }
}
