/*
 * Holds one report design and converts it between its in-memory fields and a <report> XML string.
 * LoadXMLReportDesign parses the document into the header fields, headings and macros.
 * LoadDimensions then builds the row and column sections with their cells, and GetTupleInfo fills
 * the Tuples and Values dictionaries when tuples are requested. BuildXML goes the other way,
 * writing each axis through DimensionXML and storing the result in XML, which UpdateOtherNodes can
 * later edit to swap in new tuples. Section ids come from the LastID counter, which GetNextID
 * advances and which is saved with the report.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Xml;

namespace pelroNix
{
  public partial class dFReportDefinition
  {
    /// <summary>
    /// Ten placeholders fill the tuple's attributes and its inner content; {8} follows the cpf
    /// attribute with no space, so any extra attributes passed there must start with their own
    /// leading space.
    /// </summary>
    public const string TupleFormat = @"<tuple id=""{0}"" ro=""{1}"" sgn=""{2}"" val=""{3}"" rs=""{4}"" cs=""{5}"" rpf=""{6}"" cpf=""{7}""{8}>{9}</tuple>";
    /// <summary>
    /// Three placeholders for the id, sgn and val attributes of a self-closing value element.
    /// </summary>
    public const string ValueFormat = @"<value id=""{0}"" sgn=""{1}"" val=""{2}""/>";

    public const int CurrentReportVersion = 1;

    /// <summary>
    /// LoadDimensions uses this pair to place suppressed-item info: a cell at index i gets
    /// CellOffset i + 3 - 1, so the first cell (i = 0) gets offset 2.
    /// </summary>
    public const int ReservedCellCount = 3;
    public const int ReservedCellsEndPosition = 1;

    /// <summary>
    /// Read from the "ver" attribute, or set to 0 when that attribute is absent; BuildXML writes it
    /// back as it stands.
    /// </summary>
    public int Version = 0;
    public ReportTypes Type = ReportTypes.Report;

    public string RangeName = "";
    /// <summary>
    /// Both defaults are written into the range element when no range node was loaded, as
    /// row:column and rows:columns pairs.
    /// </summary>
    public string RangeRC = "1:1";
    public string RangeRSCS = "0:0";
    public string GUID = "";

    public string DependentWS = "";
    public string FormulaExpansions = "None";
    public string FormattingOptions = "";
    public string ReportModel = "<Current Model>";

    public int RowHeaderLines = 0;
    public int ColumnHeaderLines = 0;
    public int InputBackColor = 0;

    public bool MergeConditionalFormatting = true;
    public bool UseExcelFormatting = true;
    public bool CreateTupleDictionary = true;

    /// <summary>
    /// LastID is persisted as the "lastid" attribute and is advanced by GetNextID. CellID is raised
    /// by GetTupleInfo to the largest number found in the tuple ids.
    /// </summary>
    public int LastID = 0;
    public int CellID = 0;
    public int ColumnCount = 0;

    public int Warnings = 0;

    public bool HideLockedDimensions = false;
    public bool ProtectSheet = false;
    public dFCurrentView CurrentView = new dFCurrentView();

    public CloneableList<string[]> ReportHeadings = new CloneableList<string[]>();

    public List<clsReportSection> ColumnSections;
    public List<clsReportSection> RowSections;

    /// <summary>
    /// Cleared at the start of a load only when additional info is not being loaded.
    /// </summary>
    public OrderedDictionary AddSuppressed = new OrderedDictionary();

    /// <summary>
    /// Each is keyed by its id (or, for Macros, by the action) and holds raw XML or the command
    /// text. Tuples and Values are not cleared before GetTupleInfo adds to them, so a repeated id
    /// makes Dictionary.Add throw.
    /// </summary>
    public Dictionary<string, string> Tuples = new Dictionary<string, string>();
    public Dictionary<string, string> Values = new Dictionary<string, string>();
    public Dictionary<string, string> Macros = new Dictionary<string, string>();

    /// <summary>
    /// Set only by BuildXML and UpdateOtherNodes; empty until BuildXML has run.
    /// </summary>
    public string XML = "";

    /// <summary>
    /// An attribute that is absent leaves its field at its current value. Any exception, such as a
    /// missing required node or attribute, is caught and discarded, so fields parsed before the
    /// failure keep their new values and later ones keep their old values.
    /// </summary>
    public void LoadXMLReportDesign(string sXML, bool bLoadAdditionalInfo, bool bLoadTuples)
    {
      #region Get Description

      // An empty string returns before anything is cleared or changed.
      if (sXML == "") { return; }

      XmlNodeList xnl;
      XmlNode xnCols;
      XmlNode xnRows;
      XmlDocument xn = new XmlDocument();
      // With no resolver, the parser does not fetch DTDs or external entities that the document
      // refers to.
      xn.XmlResolver = null;
      XmlNode xnS;

      try
      {
        if (!bLoadAdditionalInfo) { AddSuppressed.Clear(); }

        xn.LoadXml(sXML);

        // Takes the first report element anywhere in the document; if there is none, the null
        // access below throws and the load stops in the catch.
        xnS = xn.SelectSingleNode("//report");
        Version = xnS.Attributes["ver"] == null ? 0 : Convert.ToInt32(xnS.Attributes.GetNamedItem("ver").Value);
        // Only the exact text "Input Template" selects InputTemplate; every other value maps to
        // Report.
        if (xnS.Attributes["type"] != null) { Type = xnS.Attributes.GetNamedItem("type").Value == "Input Template" ? ReportTypes.InputTemplate : ReportTypes.Report; }

        if (xnS.Attributes["fx"] != null) { FormulaExpansions = xnS.Attributes.GetNamedItem("fx").Value; }
        if (xnS.Attributes["inputbackcolor"] != null) { InputBackColor = Convert.ToInt32(xnS.Attributes.GetNamedItem("inputbackcolor").Value); }
        if (xnS.Attributes["reportmodel"] != null) { ReportModel = xnS.Attributes.GetNamedItem("reportmodel").Value; }
        // LastID is read before the sections are loaded, so ids that GetNextID generates for
        // sections without an id continue past the stored counter.
        if (xnS.Attributes["lastid"] != null) { LastID = Convert.ToInt32(xnS.Attributes.GetNamedItem("lastid").Value); }
        // Convert.ToBoolean accepts "True"/"False" in any case, which matches the bool.ToString
        // output that BuildXML writes.
        if (xnS.Attributes["mcf"] != null) { MergeConditionalFormatting = Convert.ToBoolean(xnS.Attributes.GetNamedItem("mcf").Value); }
        if (xnS.Attributes["legacy"] != null) { UseExcelFormatting = Convert.ToBoolean(xnS.Attributes.GetNamedItem("legacy").Value); }
        if (xnS.Attributes["createtupledictionary"] != null) { CreateTupleDictionary = Convert.ToBoolean(xnS.Attributes.GetNamedItem("createtupledictionary").Value); }
        if (xnS.Attributes["hld"] != null) { HideLockedDimensions = Convert.ToBoolean(xnS.Attributes.GetNamedItem("hld").Value); }
        if (xnS.Attributes["depws"] != null) { DependentWS = xnS.Attributes.GetNamedItem("depws").Value; }

        // The cv node is required. Without it the call throws, and the headings, macros and
        // sections are not loaded.
        xnS = xn.SelectSingleNode("//report/cv");
        CurrentView.SetSlicerXML(xnS.OuterXml, true);

        xnS = xn.SelectSingleNode("//report/range");
        if (xnS != null)
        {
          RangeName = xnS.InnerText;
          if (xnS.Attributes["rc"] != null) { RangeRC = xnS.Attributes.GetNamedItem("rc").Value; }
          if (xnS.Attributes["rscs"] != null) { RangeRSCS = xnS.Attributes.GetNamedItem("rscs").Value; }
        }

        // get report headings
        xnl = xn.SelectNodes("//report/headings/header");
        // Each header must carry left, center and right attributes; together they fill the
        // three-slot array that BuildXML writes back.
        ReportHeadings.Clear();
        string[] sHeadings;
        for (int i = 0; i < xnl.Count; i++)
        {
          sHeadings = new string[3];
          sHeadings[0] = xnl[i].Attributes.GetNamedItem("left").Value;
          sHeadings[1] = xnl[i].Attributes.GetNamedItem("center").Value;
          sHeadings[2] = xnl[i].Attributes.GetNamedItem("right").Value;
          ReportHeadings.Add(sHeadings);
        }

        xnl = xn.SelectNodes("//report/macros/macro");
        // Adding a second macro with the same action throws, which ends the load through the
        // catch.
        Macros.Clear();
        for (int i = 0; i < xnl.Count; i++)
        {
          Macros.Add(xnl[i].Attributes.GetNamedItem("action").Value, xnl[i].Attributes.GetNamedItem("cmd").Value);
        }

        xnCols = xn.SelectSingleNode("//report/columns");
        // Both the columns and rows nodes are required, and their maxcells values become the
        // header line counts.
        ColumnHeaderLines = Convert.ToInt32(xnCols.Attributes.GetNamedItem("maxcells").Value);

        xnRows = xn.SelectSingleNode("//report/rows");
        RowHeaderLines = Convert.ToInt32(xnRows.Attributes.GetNamedItem("maxcells").Value);

        // Each call replaces RowSections or ColumnSections with a new list. Rows are loaded first,
        // so generated ids are handed out to rows before columns.
        LoadDimensions("row", "Row", xnRows, bLoadAdditionalInfo);
        LoadDimensions("column", "Column", xnCols, bLoadAdditionalInfo);

        if (bLoadAdditionalInfo)
        {
          xnS = xn.SelectSingleNode("//report/fmt");
          if (xnS != null) { FormattingOptions = xnS.OuterXml; }

          // Tuples load only when additional info and tuples are both requested and the
          // createtupledictionary flag, which may just have been read above, is true.
          if (bLoadTuples && CreateTupleDictionary)
          {
            xnS = xn.SelectSingleNode("//report/tuples");
            GetTupleInfo(xnS);
          }
        }
      }
      catch (Exception)
      {
      }
      #endregion
    }

    /// <summary>
    /// A missing tuples node returns without change. Otherwise every cells/tuple element is stored
    /// under its id, and for input templates the values/value elements are stored as well.
    /// </summary>
    private void GetTupleInfo(XmlNode xnTuples)
    {
      if (xnTuples == null) { return; }

      XmlNodeList xnl = xnTuples.SelectNodes("cells/tuple");
      string sTupleID;
      int nIDParsed;
      for (int i = 0; i < xnl.Count; i++)
      {
        sTupleID = xnl[i].Attributes.GetNamedItem("id").Value;
        // Ids must hold at least two numeric parts separated by ':'. Both parts raise CellID, so
        // "12:40" leaves CellID at least 40.
        string[] sID = sTupleID.Split(':');
        Tuples.Add(sTupleID, xnl[i].OuterXml);

        nIDParsed = Convert.ToInt32(sID[0]);
        if (nIDParsed > CellID) { CellID = nIDParsed; }
        nIDParsed = Convert.ToInt32(sID[1]);
        if (nIDParsed > CellID) { CellID = nIDParsed; }
      }

      // Type here is the report field, already set from the "type" attribute.
      if (Type == ReportTypes.InputTemplate)
      {
        xnl = xnTuples.SelectNodes("values/value");
        for (int i = 0; i < xnl.Count; i++)
        {
          sTupleID = xnl[i].Attributes.GetNamedItem("id").Value;
          Values.Add(sTupleID, xnl[i].OuterXml);
        }
      }

      // The counter never falls below the ids already stored, so new cell ids do not collide.
      CellID = Math.Max(CellID, xnl.Count);
    }

    /// <summary>
    /// The Type parameter ("Row" or "Column") hides the report's Type field throughout this method.
    /// Sections are the child elements named by sNodeType, each holding cell elements.
    /// </summary>
    private void LoadDimensions(string sNodeType, string Type, XmlNode np, bool bLoadAdditionalInfo)
    {
      XmlNodeList xnl;
      XmlNode xn;
      clsReportSection rs;
      clsCellDefinition oCell;
      // Sections from the one after a repeater through j + next (next taken from a cell's "next"
      // attribute) are tagged with the repeater's index. For example, a repeater at j = 2 with
      // next = 3 marks sections 3, 4 and 5 with inRepeater = 2. While both values stay at -1, no
      // section matches.
      int nRepeaterStart = -1;
      int nRepeaterEnd = -1;

      xnl = np.SelectNodes(sNodeType);
      int n = xnl.Count;

      List<clsReportSection> sections;
      if (Type == "Row")
      {
        RowSections = new List<clsReportSection>(n);
        sections = RowSections;
      }
      else
      {
        ColumnSections = new List<clsReportSection>(n);
        sections = ColumnSections;
      }

      // One scratch view is reused for every cell with a cv in this call.
      dFCurrentView dFCV = new dFCurrentView();

      for (int j = 0; j < n; j++)
      {
        rs = new clsReportSection(Type);
        // A section with no id gets a new one from GetNextID, which advances LastID.
        rs.ID = xnl[j].Attributes["id"] == null ? GetNextID() : xnl[j].Attributes.GetNamedItem("id").Value;
        rs.SortOptions = xnl[j].Attributes["sort"] == null ? "" : xnl[j].Attributes.GetNamedItem("sort").Value;
        rs.isRepeater = xnl[j].Attributes["repeater"] == null ? false : Convert.ToBoolean(xnl[j].Attributes.GetNamedItem("repeater").Value);
        if (rs.isRepeater) { nRepeaterStart = j + 1; }
        if (j >= nRepeaterStart && j <= nRepeaterEnd) { rs.inRepeater = nRepeaterStart - 1; }

        if (bLoadAdditionalInfo)
        {
          // These are read before the cells so that each cell can copy the section's formatting;
          // when additional info is skipped, the cells copy whatever the section already holds.
          xn = xnl[j].SelectSingleNode("fmt");
          if (xn != null) { rs.FormattingOptions = xn.OuterXml; }
          xn = xnl[j].SelectSingleNode("pfmt");
          if (xn != null) { rs.ParentFormattingOptions = xn.OuterXml; }
        }

        xn = xnl[j].SelectSingleNode("cv");
        if (xn != null) { rs.dFCV.SetSlicerXML(xn.OuterXml, true); }

        // The section is added before its cells are read; the cells are attached to the same
        // object afterwards.
        sections.Add(rs);

        XmlNodeList xnlCell = xnl[j].SelectNodes("cell");
        for (int i = 0; i < xnlCell.Count; i++)
        {
          oCell = new clsCellDefinition();
          oCell.CellType = Type;
          // action, dimension and propertyname are required; a missing one throws and ends the
          // load.
          oCell.Action = xnlCell[i].Attributes.GetNamedItem("action").Value; 
          oCell.Dimension = xnlCell[i].Attributes.GetNamedItem("dimension").Value;
          oCell.PropertyName = xnlCell[i].Attributes.GetNamedItem("propertyname").Value;
          oCell.Formatting = rs.FormattingOptions;
          oCell.ParentFormatting = rs.ParentFormattingOptions;

          if (rs.isRepeater)
          {
            // "next" is read only on cells of a repeater section; when several cells have it, the
            // last one sets the repeater's end.
            if (xnlCell[i].Attributes["next"] != null)
            {
              oCell.RepeatNext = Convert.ToInt32(xnlCell[i].Attributes.GetNamedItem("next").Value);
              nRepeaterEnd = j + oCell.RepeatNext;
            }
          }

          xn = xnlCell[i].SelectSingleNode("cv");
          if (xn != null)
          {
            dFCV.SetSlicerXML(xn.OuterXml, true);

            // merge the cell's slicer into the section's slicer
            dFCV.MergeSlicer(rs.dFCV.Slicer);
            // The section's slicer is replaced by the merged result, so each later cell with a cv
            // builds on the slicer left by the cells before it.
            rs.dFCV.Slicer = dFCV.Slicer.Clone();
          }

          xn = xnlCell[i].SelectSingleNode("expand");
          // The expand element and its levels and memberdisplay attributes are required. indent
          // keeps the cell's default when absent, and drilllevels defaults to the expand levels.
          oCell.ExpandLevels = Convert.ToInt32(xn.Attributes.GetNamedItem("levels").Value);
          oCell.Indent = xn.Attributes["indent"] == null ? oCell.Indent : Convert.ToInt32(xn.Attributes.GetNamedItem("indent").Value);
          oCell.DrillExpandLevels = xn.Attributes["drilllevels"] == null ? oCell.ExpandLevels : Convert.ToInt32(xn.Attributes.GetNamedItem("drilllevels").Value);
          oCell.MemberDisplay = xn.Attributes.GetNamedItem("memberdisplay").Value;

          // A "Current" display is rewritten: Expand rows become Base, Expand columns become
          // ParentAfter with indent reset to 0, and ExpandList cells become ParentBefore.
          if (oCell.Action == "Expand") { if (oCell.MemberDisplay == "Current") { if (Type == "Row") { oCell.MemberDisplay = "Base"; } else { oCell.MemberDisplay = "ParentAfter"; } oCell.Indent = 0; } }
          if (oCell.Action == "ExpandList") { if (oCell.MemberDisplay == "Current") { oCell.MemberDisplay = "ParentBefore"; } }
          
          // suppresszero defaults to true when absent; the remaining optional attributes default
          // to "" or 0.
          oCell.SuppressZero = xn.Attributes["suppresszero"] == null ? true : Convert.ToBoolean(xn.Attributes.GetNamedItem("suppresszero").Value);
          oCell.TimeOffset = xn.Attributes["timeoffset"] == null ? "" : xn.Attributes.GetNamedItem("timeoffset").Value;
          oCell.RangeName = xn.Attributes["rangename"] == null ? "" : xn.Attributes.GetNamedItem("rangename").Value;
          oCell.DrillThru = xn.Attributes["drillthru"] == null ? "" : xn.Attributes.GetNamedItem("drillthru").Value;
          oCell.AddSuppressedItems = xn.Attributes["addsuppressed"] == null ? "" : xn.Attributes.GetNamedItem("addsuppressed").Value;
          oCell.AddItem = xn.Attributes["additem"] == null ? 0 : Convert.ToInt32(xn.Attributes.GetNamedItem("additem").Value);
          oCell.CellText = xn.Attributes["ctext"] == null ? "" : xn.Attributes.GetNamedItem("ctext").Value;
          oCell.Formula = xn.Attributes["formula"] == null ? "" : xn.Attributes.GetNamedItem("formula").Value;
          oCell.RangeOptions = xn.Attributes["rangeoptions"] == null ? "" : xn.Attributes.GetNamedItem("rangeoptions").Value;
          oCell.SendTo = xn.Attributes["sendto"] == null ? "" : xn.Attributes.GetNamedItem("sendto").Value;

          if (oCell.AddSuppressedItems != "")
          {
            // Records the dimension and its text along with the cell's offset, which is the cell
            // index shifted by the reserved cells.
            rs.AddSuppressedDimensions.Add(new AddSuppressedDimensionInfo() { Dimension = oCell.Dimension, Text = oCell.AddSuppressedItems, CellOffset = i + ReservedCellCount - ReservedCellsEndPosition });
          }

          xn = xnlCell[i].SelectSingleNode("propertyfilterexpression");
          if (xn != null) { oCell.PropertyFilterExpression = xn.InnerText; }
          // xn is reused: after this line it is the propertyfilters node or null, and the
          // ExpandList branch reads applyfiltersto from it, falling back to "Leaf".
          xn = xnlCell[i].SelectSingleNode("propertyfilters");
          if (xn != null) { oCell.PropertyFiltersXML = xn.OuterXml; }

          if (oCell.Action == "ExpandList")
          {
            oCell.ApplyFiltersTo = xn == null || xn.Attributes["applyfiltersto"] == null ? "Leaf" : xn.Attributes.GetNamedItem("applyfiltersto").Value;
          }
          else if (oCell.Action == "List" || oCell.Action == "Range" || oCell.Action == "MultiRange")
          {
            XmlNodeList xnlMembers = xnlCell[i].SelectNodes("members/member");
            for (int k = 0; k < xnlMembers.Count; k++)
            {
              // Each member is parsed inside its own try, so a member with a missing or
              // non-numeric attribute, or one whose Add throws, is skipped while the others still
              // load.
              try
              {
                dFMember oDFMember = new dFMember();
                oDFMember.Fill(
                  xnlMembers[k].Attributes.GetNamedItem("dimension").Value,
                  xnlMembers[k].Attributes.GetNamedItem("hierarchy").Value,
                  xnlMembers[k].Attributes.GetNamedItem("label").Value,
                  xnlMembers[k].Attributes.GetNamedItem("id").Value,
                  Convert.ToInt32(xnlMembers[k].Attributes.GetNamedItem("levelnumber").Value),
                  Convert.ToInt32(xnlMembers[k].Attributes.GetNamedItem("isleafmember").Value),
                  xnlMembers[k].Attributes.GetNamedItem("hierarchycolumns").Value,
                  xnlMembers[k].Attributes.GetNamedItem("dimensiontype").Value,
                  xnlMembers[k].Attributes["parameters"] == null ? "" : xnlMembers[k].Attributes.GetNamedItem("parameters").Value
                  );
                // Members are keyed by label.
                oCell.MemberList.Add(oDFMember.Label, oDFMember);
              }
              catch { }
            }
          }
          rs.Cells.Add(oCell);
        }
      }
    }

    /// <summary>
    /// Serializes definition for report to XML to store with report.
    /// </summary>
    public void BuildXML(string sTuples)
    {
      #region Build XML

      StringBuilder sb = new StringBuilder();
      sb.Append("<report ver=\"").Append(Version.ToString()).Append("\" type=");
      // Input templates are written as "Input Template", the exact text the loader checks for;
      // other types use their enum name, which the loader reads back as Report.
      if (Type == ReportTypes.InputTemplate) { sb.Append("\"Input Template\""); } else { sb.Append("\"").Append(Type.ToString()).Append("\""); }

      sb.Append(" fx=\"").Append(FormulaExpansions).Append("\"");
      // A zero color is omitted; the loader then keeps its current value, which defaults to 0.
      if (InputBackColor != 0) { sb.Append(" inputbackcolor=\"").Append(InputBackColor.ToString()).Append("\""); }
      sb.Append(" reportmodel=\"").Append(dFGlobals.XMLValue(ReportModel)).Append("\" lastid=\"").Append(LastID.ToString()).Append("\" mcf=\"").Append(MergeConditionalFormatting.ToString()).Append("\" legacy=\"").Append(UseExcelFormatting.ToString()).Append("\" createtupledictionary=\"").Append(CreateTupleDictionary.ToString()).Append("\" hld=\"").Append(HideLockedDimensions.ToString()).Append("\" depws=\"").Append(DependentWS).Append("\">");

      // FormattingOptions already holds the full fmt element, so it is appended as is.
      if (FormattingOptions != "") { sb.Append(FormattingOptions); }

      // Add Curentview
      sb.Append(CurrentView.GetSlicerXML(true, false));

      sb.Append(@"<range rc=""").Append(RangeRC).Append(@""" rscs=""").Append(RangeRSCS).Append(@""">").Append(RangeName).Append("</range>");

      sb.Append("<headings>");
      // Every heading array must have at least three elements, one for each position.
      for (int i=0; i < ReportHeadings.Count; i++) { sb.Append("<header left=\"").Append(dFGlobals.XMLValue(ReportHeadings[i][0])).Append("\" center=\"").Append(dFGlobals.XMLValue(ReportHeadings[i][1])).Append("\" right=\"").Append(dFGlobals.XMLValue(ReportHeadings[i][2])).Append("\"/>"); }
      sb.Append("</headings>");

      sb.Append("<macros>");
      // Macro action and cmd are escaped, so a command with quotes or an ampersand loads again.
      foreach(string sKey in Macros.Keys) {sb.Append(string.Format("<macro action=\"{0}\" cmd=\"{1}\"/>", dFGlobals.XMLValue(sKey), dFGlobals.XMLValue(Macros[sKey])));}
      sb.Append("</macros>");

      //*********************************************************************************************************
      // Add Row and Column section definitions 
      //*********************************************************************************************************
      sb.Append(this.DimensionXML("row", RowSections, RowHeaderLines));
      sb.Append(this.DimensionXML("column", ColumnSections, ColumnHeaderLines));

      // The tuples wrapper is always written, even when empty, so UpdateOtherNodes can find
      // /report/tuples.
      sb.Append("<tuples>");
      if (sTuples.Length > 0) { sb.Append(sTuples); }
      sb.Append("</tuples>");

      sb.Append("</report>");
      #endregion

      XML = sb.ToString();
    }

    /// <summary>
    /// Writes one axis as a plural element (for example "row" becomes &lt;rows maxcells="…"&gt;)
    /// holding one element per section. Before writing each cell, it fills the section's slicer
    /// with "{ALL}" entries for the dimensions that the cell uses.
    /// </summary>
    private string DimensionXML(string sNode, List<clsReportSection> oSections, int nHeaderLines)
    {
      clsCellDefinition oCD;
      clsReportSection oRS;

      StringBuilder sbs = new StringBuilder();

      sbs.Append("<").Append(sNode).Append("s maxcells=\"").Append(nHeaderLines.ToString()).Append("\">");

      for (int i = 0; i < oSections.Count; i++)
      {
        oRS = oSections[i];
        sbs.Append("<").Append(sNode).Append(" id=\"").Append(oSections[i].ID).Append("\"");
        if (oRS.SortOptions != "") { sbs.Append(" sort=\"").Append(oRS.SortOptions).Append("\""); }
        // repeater is written only when true; the loader defaults a missing attribute to false.
        if (oRS.isRepeater) { sbs.Append(" repeater=\"").Append(oRS.isRepeater.ToString()).Append("\""); }
        sbs.Append(">");

        for (int j = 0; j < oSections[i].Cells.Count; j++)
        {
          oRS = oSections[i];
          oCD = oSections[i].Cells[j];
          // update slicer
          if (oCD.Action == "List" || oCD.Action == "Range")
          {
            // Makes sure the slicer has a one-member entry for the cell's dimension. That member
            // is set to "{ALL}" and takes its hierarchy from the cell's first listed member, if
            // there is one.
            if (!oRS.dFCV.Slicer.ContainsKey(oCD.Dimension))
            {
              oRS.dFCV.Slicer.Add(oCD.Dimension, new CloneableList<dFMember>());
              oRS.dFCV.Slicer[oCD.Dimension].Add(new dFMember());
              oRS.dFCV.Slicer[oCD.Dimension][0].Dimension = oCD.Dimension;
            }

            oRS.dFCV.Slicer[oCD.Dimension][0].Label = "{ALL}";

            if (oCD.MemberList.Count != 0)
            {
              oRS.dFCV.Slicer[oCD.Dimension][0].Hierarchy = ((dFMember)oCD.MemberList[0]).Hierarchy;
              oRS.dFCV.Slicer[oCD.Dimension][0].HierarchyColumns = ((dFMember)oCD.MemberList[0]).HierarchyColumns;
            }
          }
          else if (oCD.Action == "MultiRange")
          {
            string sLabel = "";
            // first look for a non-blank member to build list from
            for(int i2=0;i2<oCD.MemberList.Count;i2++ ) {
              // If every member is blank, sLabel ends up as the last blank label, which yields no
              // parts below.
              sLabel = ((dFMember)oCD.MemberList[i2]).Label;
              if (!sLabel.StartsWith("Blank_")) { break; }
            }

            // A MultiRange label joins several dimension parts with '~'; each part adds an "{ALL}"
            // slicer entry, and the cell dimension is rebuilt from the resolved names, for example
            // "A~B".
            // With no non-blank member nothing is rebuilt and the cell keeps its dimension.
            string[] sRangeDims = (sLabel == "" || sLabel.StartsWith("Blank_")) ? new string[0] : sLabel.Split('~');
            string sDims = "";
            string[] sDH = new string[2];
            string sDimName="";
            string sHierarchy="";
            dFMember oMember = new dFMember();

            for (int i2 = 0; i2 < sRangeDims.Length; i2++ )
            {
              // SplitUniqueName returns the dimension in slot 0 and the hierarchy in slot 1.
              sDH = oMember.SplitUniqueName(sRangeDims[i2]);
              sDimName = sDH[0];
              sHierarchy=sDH[1];

              // When the application knows the dimension, the name is replaced by its Label and
              // the hierarchy by the stored key that matches ignoring case; First throws if no key
              // matches.
              if (dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo.ContainsKey(sDimName))
              {
                sDimName = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo[sDH[0]].Label;
                sHierarchy = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo[sDimName].HierarchyColumns.First(h => h.Key.ToLower() == sDH[1].ToLower()).Key;
              }
              
              if (!oRS.dFCV.Slicer.ContainsKey(sDimName))
              {
                oRS.dFCV.Slicer.Add(sDimName, new CloneableList<dFMember>());
                oRS.dFCV.Slicer[sDimName].Add(new dFMember());
                oRS.dFCV.Slicer[sDimName][0].Dimension = sDimName;
              }

              oRS.dFCV.Slicer[sDimName][0].Label = "{ALL}";
              oRS.dFCV.Slicer[sDimName][0].Hierarchy = sHierarchy;
              oRS.dFCV.Slicer[sDimName][0].HierarchyColumns = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo[sDimName].HierarchyColumns[sHierarchy];
              oRS.dFCV.Slicer[sDimName][0].DimensionType = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo[sDimName].Type;

              if (i2 != 0) { sDims += "~";}
              sDims += sDimName;
            }
            if (sRangeDims.Length != 0) { oCD.Dimension = sDims; }
          }

          // action, dimension and propertyname are the attributes the loader requires on every
          // cell.
          sbs.Append("<cell action=\"").Append(oCD.Action).Append("\" dimension=\"").Append(oCD.Dimension).Append("\" propertyname=\"").Append(oCD.PropertyName).Append("\"");

          // next is written only for cells whose Action is "Repeat"; the loader reads it back only
          // in sections marked as repeaters.
          if (oCD.Action == "Repeat") {sbs.Append(" next=\"").Append(oCD.RepeatNext.ToString()).Append("\"");}
          sbs.Append(">");
          // The expand element is self-closing and carries every attribute the loader requires,
          // plus drilllevels and suppresszero, which are always written.
          sbs.Append("<expand levels=\"").Append(oCD.ExpandLevels.ToString()).Append("\" indent=\"").Append(oCD.Indent.ToString()).Append("\" drilllevels=\"").Append(oCD.DrillExpandLevels.ToString()).Append("\" memberdisplay=\"").Append(oCD.MemberDisplay).Append("\" suppresszero=\"").Append(oCD.SuppressZero.ToString()).Append("\"");
          sbs.Append(" additem=\"").Append(oCD.AddItem.ToString()).Append("\"");
          if (oCD.TimeOffset != "") { sbs.Append(" timeoffset=\"").Append(oCD.TimeOffset).Append("\""); }
          if (oCD.RangeName != "") { sbs.Append(" rangename=\"").Append(oCD.RangeName).Append("\""); }
          if (oCD.DrillThru != "") { sbs.Append(" drillthru=\"").Append(dFGlobals.XMLValue(oCD.DrillThru)).Append("\""); }
          if (oCD.AddSuppressedItems != "") { sbs.Append(" addsuppressed=\"").Append(dFGlobals.XMLValue(oCD.AddSuppressedItems)).Append("\""); }
          if (oCD.CellText != "") { sbs.Append(" ctext=\"").Append(dFGlobals.XMLValue(oCD.CellText)).Append("\""); }
          if (oCD.Formula != "") { sbs.Append(" formula=\"").Append(dFGlobals.XMLValue(oCD.Formula)).Append("\""); }
          // This is a substring test on the joined names, so Expand, Property and MultiRange pass,
          // and so does any substring of them, such as Range.
          if ("Expand~Property~MultiRange".Contains(oCD.Action)) { if (oCD.RangeOptions != "") { sbs.Append(" rangeoptions=\"").Append(oCD.RangeOptions).Append("\""); } }
          // Here Type is the report's field, so sendto is kept only in input templates.
          if (Type == ReportTypes.InputTemplate) { if (oCD.SendTo != "") { sbs.Append(" sendto=\"").Append(oCD.SendTo).Append("\""); } }
          sbs.Append("/>");

          // The stored property filter XML is written only when a filter expression is set.
          if (oCD.PropertyFilterExpression != "") { sbs.Append("<propertyfilterexpression>").Append(dFGlobals.XMLValue(oCD.PropertyFilterExpression)).Append("</propertyfilterexpression>"); sbs.Append(oCD.PropertyFiltersXML); }
          if (oCD.Action == "List" || oCD.Action == "Range" || oCD.Action == "MultiRange")
          {
            sbs.Append("<members>");
            // Every member gets all the attributes the loader reads, and parameters is written
            // even when empty.
            foreach (dFMember oMember in oCD.MemberList.Values)
            {
              sbs.Append("<member label=\"").Append(dFGlobals.XMLValue(oMember.Label)).Append("\" ");
              sbs.Append("id=\"").Append(oMember.MemberId).Append("\" ");
              sbs.Append("levelnumber=\"").Append(oMember.LevelNumber.ToString()).Append("\" ");
              sbs.Append("isleafmember=\"").Append(oMember.isLeafMember.ToString()).Append("\" ");
              sbs.Append("dimension=\"").Append(oMember.Dimension).Append("\" ");
              sbs.Append("hierarchy=\"").Append(oMember.Hierarchy).Append("\" ");
              sbs.Append("hierarchycolumns=\"").Append(oMember.HierarchyColumns).Append("\" ");
              sbs.Append("dimensiontype=\"").Append(oMember.DimensionType).Append("\" ");
              sbs.Append("parameters=\"").Append(oMember.Parameters).Append("\"/>");
            }
            sbs.Append("</members>");
          }
          sbs.Append("</cell>");
        }
        // The section's formatting and its cv follow the cells; the cv includes the "{ALL}"
        // entries added above.
        if (oSections[i].FormattingOptions != "") { sbs.Append(oSections[i].FormattingOptions); }
        if (oSections[i].ParentFormattingOptions != "") { sbs.Append(oSections[i].ParentFormattingOptions); }
        sbs.Append(oSections[i].dFCV.GetSlicerXML(true, false));
        sbs.Append("</").Append(sNode).Append(">");
      }
      sbs.Append("</").Append(sNode).Append("s>");

      return sbs.ToString();
    }

    /// <summary>
    /// Needs XML already built by BuildXML: LoadXml throws on an empty string, and a missing tuples
    /// node gives a null reference. The tuples content is replaced by sTuples, which must parse as
    /// an XML fragment.
    /// </summary>
    public void UpdateOtherNodes(string sTuples)
    {
      XmlDocument xn = new XmlDocument();
      xn.LoadXml(XML);
      xn.SelectSingleNode("/report/tuples").InnerXml = sTuples;

      XML = xn.OuterXml;
    }

    /// <summary>
    /// Matches only the part of sID before the first '_' and returns the first section with that
    /// ID. For example, "7_3" finds the section with ID "7". A null id or no match returns
    /// nNotFoundReturnValue.
    /// </summary>
    public int FindReportSectionIndexByID(List<clsReportSection> oSections, string sID, int nNotFoundReturnValue)
    {
      if (sID != null)
      {
        string[] sRowID = sID.Split('_');
        for (int i = 0; i < oSections.Count; i++)
        {
          if (oSections[i].ID == sRowID[0])
          {
            return i;
          }
        }
      }
      return nNotFoundReturnValue;
    }

    public string GetNextID()
    {
      // Pre-increment: with LastID at 5, this returns "6" and leaves LastID at 6, so an id is
      // never handed out twice until LastID is reset by a load.
      int n = ++LastID;
      return n.ToString();
    }


  }
}
