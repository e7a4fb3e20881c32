/*
 * Keeps the ribbon's current-view controls in step with the selected application.
 * ApplicationChange switches dFGlobals.dFCurrentApplication, fetches the user's current-view XML
 * and passes it to LoadApplicationModels, which reloads the model, workflow count, access rights
 * and view list. MemberSelect runs the member dialog and, for a current-view button, copies the
 * chosen member onto the button's Tag, relabels it, writes it into the shared Slicer and refreshes
 * every button's tooltip. All lookups go through dFApplications keyed by dFCurrentApplication, so
 * that name must be set before any of these run.
 */
namespace pelroNix {
using System;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;

using Microsoft.VisualStudio.Tools.Applications.Runtime;
using Microsoft.Office.Tools.Ribbon;


public partial class dFAddinRibbon : RibbonBase
{
  /// <summary>
  /// Builds "prefix: value(params)". The prefix is sReplacementStringA, or the dimension name when
  /// A is empty. The value is the member label, or, when B names a column of the dimension member
  /// table, that column's value for the row whose key matches the label. For example, A "", B
  /// "Label", Dimension "Entity", Label "R&amp;D" gives "Entity: R&amp;&amp;D".
  /// </summary>
  private void UpdateButtonLabel(RibbonButton rbThis, dFMember oSliceMember, string sReplacementStringA, string sReplacementStringB)
  {
    string sDimParams;
    // Only TimeDataView members with non-empty Parameters get the "(params)" suffix.
    if (("TimeDataView").Equals(oSliceMember.DimensionType, StringComparison.OrdinalIgnoreCase) && !"".Equals(oSliceMember.Parameters))
    {
      sDimParams = "(" + oSliceMember.Parameters + ")";
    }
    else
    {
      sDimParams = "";
    }

    string sSetText;
    if ("".Equals(sReplacementStringA, StringComparison.OrdinalIgnoreCase))
    {
      sSetText = oSliceMember.Dimension + ": ";
    }
    else
    {
      sSetText = sReplacementStringA + ": ";
    }

    if ("Label".Equals(sReplacementStringB, StringComparison.OrdinalIgnoreCase))
    {
      // Doubled ampersands display as one literal ampersand instead of an accelerator marker.
      sSetText = sSetText + oSliceMember.Label.Replace(@"&", @"&&") + sDimParams;
    }
    else
    {
      DataTable dtDimMembers;
      if ("".Equals(oSliceMember.Hierarchy, StringComparison.OrdinalIgnoreCase))
      {
        dtDimMembers = dFGlobals.GetApplicationData("DIMENSIONMEMBERS", oSliceMember.Dimension);
      }
      else
      {
        dtDimMembers = dFGlobals.GetApplicationData("DIMENSIONMEMBERS", oSliceMember.Dimension + "." + oSliceMember.Hierarchy);
      }

      if (dtDimMembers.Columns.Contains(sReplacementStringB))
      {
        // Rows.Find looks the label up by the table's primary key, so this relies on the member
        // table being keyed on the label.
        DataRow dr = dtDimMembers.Rows.Find(oSliceMember.Label);
        if (dr != null)
        {
          sSetText = sSetText + dr[sReplacementStringB].ToString().Replace(@"&", @"&&") + sDimParams;
        }
        else
        {
          // not a member of this dimension so just use Label
          sSetText = sSetText + oSliceMember.Label.Replace(@"&", @"&&") + sDimParams;
        }
      }
      else
      {
        // if invalid replacement string use Label instead
        sSetText = sSetText + oSliceMember.Label.Replace(@"&", @"&&") + sDimParams;
      }
    }

    // Text longer than 25 characters is cut to 21 characters plus "... ", which makes a
    // 25-character label, so a 30-character text also ends up 25 long.
    rbThis.Label = sSetText.Length > 25 ? sSetText.Substring(0, 21) + "... " : sSetText;
  }

  /// <summary>
  /// Returns the first current-view button whose Tag dimension matches sDimension, ignoring case.
  /// If none matches, the loop runs out and the last button examined is returned. It returns null
  /// only when the list is empty.
  /// </summary>
  public RibbonButton getCurrentViewButton(string sDimension)
  {
    RibbonButton rb0 = null;
    dFMember o;

    for (int i = 0; i <= dFGlobals.dFCurrentRibbonButtonGroupList.Count - 1; i++)
    {
      rb0 = dFUtility.dfuGetRibbonButton(dFGlobals.dFCurrentRibbonButtonGroupList[i]);
      o = (dFMember)rb0.Tag;
      if (o != null)
      {
        if (string.Compare(o.Dimension, sDimension, true) == 0)
          break;
      }
    }

    return rb0;
  }

  public void setCurrentViewToolTip()
  {
    string sModel = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].SelectedCube;
    // Appends 100 spaces after the application.model heading.
    string sToolTip = "Current View: " + dFGlobals.dFCurrentApplication + "." + sModel + "".PadLeft(100, ' ');

    string sLinefeed = "";
    // Collects the dimension names of the selected model so that slicer entries for dimensions
    // outside this model are left out of the tip.
    var sCurrentViewDimensions = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModelInfo[sModel].dFDimensions.Select().Select(row => row["Dimension"].ToString()).ToArray();
    foreach (KeyValuePair<string, CloneableList<dFMember>> o in dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFCV.Slicer)
    {
      if (sCurrentViewDimensions.Contains(o.Value[0].Dimension))
      {
        // Each line reads "Dimension[.Hierarchy]: Label", taken from the first member of each
        // slicer entry.
        sLinefeed += o.Value[0].Dimension + ("".Equals(o.Value[0].Hierarchy, StringComparison.OrdinalIgnoreCase) ? "" : "." + o.Value[0].Hierarchy) + ": " + o.Value[0].Label + "\r\n";
      }
    }

    // set current view tip on all buttons
    for (int i = 0; i <= dFGlobals.dFCurrentRibbonButtonGroupList.Count - 1; i++)
    {
      RibbonButton bi = dFUtility.dfuGetRibbonButton(dFGlobals.dFCurrentRibbonButtonGroupList[i]);
      bi.ScreenTip = sToolTip;
      bi.SuperTip = sLinefeed;
    }
  }

  private void HideMemberClick(object sender, RibbonControlEventArgs e)
  {
    RibbonButton rb0 = dFUtility.dfuGetRibbonButton(sender);

    dFMember o0 = (dFMember)rb0.Tag;
    // A copy is passed, so the dialog works on its own member and not on the button's Tag.
    dFMember o1 = new dFMember()
    {
      Dimension = o0.Dimension,
      Hierarchy = o0.Hierarchy,
      Label = o0.Label,
      Parameters = o0.Parameters
    };

    OrderedDictionary oMembers = new OrderedDictionary();
    // The key is "Hierarchy.Label"; with an empty hierarchy it becomes ".Label".
    oMembers.Add(string.Concat(o1.Hierarchy, ".", o1.Label), o1);
    MemberSelect(o1.Dimension, rb0, oMembers, true, "Hidden", true, false, false, true, true, true, true);
  }

  /// <summary>
  /// Returns a clone of the members chosen in the dialog, or the caller's own dictionary emptied
  /// when the result is not OK. When bShowDialog is false, the outcome depends on the DialogResult
  /// the form holds after dFLoad.
  /// </summary>
  public OrderedDictionary MemberSelect(string sDimension, RibbonButton oButton, OrderedDictionary oMembers, bool bSetCurrrentView, string sClearAction, bool bAllSelect, bool bMultiSelect, bool bRangeVariableSelect, bool bClearCrossHierarchy, bool bCaptureTDVParameter, bool bCopyDownAcross, bool bShowDialog)
  {
    // go get a list of members
    frmMemberSelect memberList = new frmMemberSelect();
    memberList.StartPosition = FormStartPosition.CenterParent;
    memberList.MembersSelected = dFUtility.dfuCloneOrderedDictionary(oMembers);
    memberList.ShowDialogForm = bShowDialog;
    memberList.CopyDownAcross = bCopyDownAcross;

    // The time hierarchies come from the model currently selected in the current application.
    memberList.dFLoad(sDimension, dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModelInfo[dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].SelectedCube].TimeHierarchies, sClearAction, bAllSelect, bMultiSelect, bRangeVariableSelect, bClearCrossHierarchy, bCaptureTDVParameter);

    if (bShowDialog)
    {
      DialogResult result = memberList.ShowDialog();
    }

    if (memberList.DialogResult == DialogResult.OK)
    {
      oMembers = dFUtility.dfuCloneOrderedDictionary(memberList.MembersSelected);

      // Only a single, non-copy-down selection is written back to the button and slicer. The first
      // selected member wins.
      if (bSetCurrrentView && memberList.CopyDownAcrossSetting == 0)
      {
        string sRibbonShortLabel = "";
        dFMember om = (dFMember)oMembers[0];
        dFMember o = (dFMember)oButton.Tag;
        o.Label = om.Label;
        o.Hierarchy = om.Hierarchy;
        o.LevelNumber = om.LevelNumber;
        o.MemberId = om.MemberId;
        o.isLeafMember = om.isLeafMember;
        o.Parameters = om.Parameters;

        UpdateButtonLabel(oButton, o, dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo[o.Dimension].ShortLabel, dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo[o.Dimension].RibbonDisplay);

        Dictionary<string, string> dicHierarchyShortLabel = dFGlobals.getDimensionHierarchyInfo(o.Dimension);
        if (dicHierarchyShortLabel != null)
        {
          if (dicHierarchyShortLabel.ContainsKey(o.Hierarchy))
          {
            sRibbonShortLabel = dicHierarchyShortLabel[o.Hierarchy];
          }
        }

        // A new dFMember goes into the slicer, so it does not share the button's Tag object.
        dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFCV.Slicer[o.Dimension][0] = new dFMember(o.Dimension, o.Hierarchy, o.Label, o.MemberId, o.LevelNumber, o.isLeafMember, sRibbonShortLabel, o.DimensionType, string.Format("{0:yyyyMMddHHmmss}", o.Parameters));

        setCurrentViewToolTip();
        // Save is enabled only while the updated current view passes IsValid.
        rbmCVSave.Enabled = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFCV.IsValid();
      }
    }
    else
    {
      oMembers.Clear();
    }

    memberList.Close();

    return oMembers;
  }

  /// <summary>
  /// Returns true only when toggling Application.Interactive throws. If Interactive is already
  /// false, nothing is toggled and the result is false.
  /// </summary>
  private bool IsTrialExpired()
  {
    try
    {
      if (!Helpers.AddinHost.Addin.Application.Interactive)
      {
        return false;
      }
      else
      {
        Helpers.AddinHost.Addin.Application.Interactive = false;
        Helpers.AddinHost.Addin.Application.Interactive = true;
        return false;
      }
    }
    catch
    {
      return true;
    }
  }

  private void ShowAboutClick(object sender, RibbonControlEventArgs e)
  {
    frmAbout frmAbout = new frmAbout();
    frmAbout.StartPosition = FormStartPosition.CenterParent;
    DialogResult result = frmAbout.ShowDialog();
  }

  private void RibbonLoad(object sender, RibbonControlEventArgs e)
  {
    // The selected catalog entry in rddCatalog becomes the current application, and the ribbon is
    // refreshed before the dropdown label is set back to it.
    ApplicationChange(dFUtility.dfuGetRibbonDropDownSelectedItemLabel(dFUtility.dfuGetRibbonDropDown(this.rddCatalog)));
    RefreshRibbon(this);
    dFUtility.dfuSetRibbonDropDownLabel(this.rddCatalog, dFGlobals.dFCurrentApplication);
  }

  public void ApplicationChange(string sApplication)
  {
    // The event is logged against the application that was current before the switch.
    dFGlLib.dfblEventLog(dFGlobals.dFApplications[dFGlobals.dFCurrentApplication], "", "", "");
    string sLast = dFGlobals.dFCurrentApplication;

    dFGlobals.dFCurrentApplication = sApplication;

    // The XML is fetched after dFCurrentApplication changes, and it is loaded through the
    // wrapper's ribbon instance.
    string sCVSXML = dFWSActions.GetUserCV("", "");
    Helpers.AddinHost.Wrapper.AddinRibbon.LoadApplicationModels(sLast, "", sCVSXML);
  }

  public void LoadApplicationModels(string sLastApplication, string sLastCube, string sCVSXML)
  {
    // Empty XML leaves everything as it was, except the application name already switched by
    // ApplicationChange.
    if ("".Equals(sCVSXML))
    {
      return;
    }

    dFGlobals.dFXMembers.Clear();

    XmlDocument xd = new XmlDocument();
    xd.LoadXml(sCVSXML);
    var oNode = xd.SelectSingleNode("//cvs/cv");
    // The first cv node is handed whole to dFLoadCube. Its model attribute supplies the cube when
    // the caller gives none.
    string sCV = oNode.OuterXml;

    if ("".Equals(sLastCube))
    {
      if (oNode.Attributes["model"] != null)
      {
        sLastCube = oNode.Attributes.GetNamedItem("model").Value;
      }
    }

    oNode = xd.SelectSingleNode("//cvs/workflow");

    int nTasks = 0;
    if (oNode != null)
    {
      if (oNode.Attributes["tasks"] != null)
      {
        // For example, workflow tasks="3" shows "Workflow (3)". With no workflow node or tasks
        // attribute, the count stays 0.
        nTasks = System.Convert.ToInt32(oNode.Attributes.GetNamedItem("tasks").Value);
      }
    }

    setWorkflowTaskCount(nTasks);


    oNode = xd.SelectSingleNode("//cvs/cvlist");

    // The application is cleared before the cube is loaded, and the cube is loaded before access
    // rights, the view list and the cube list are applied.
    dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].Clear();

    dFUtility.dfuSetRibbonDropDownLabel(rddCube, sLastCube);

    dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFLoadCube(sCV);

    ApplyAccessRights();

    setCurrentViewList(oNode);

    LoadCubes(sLastCube);
  }

  public void setWorkflowTaskCount(int nCount)
  {
    this.rbtWorkflowMonitor.Label = string.Concat("Workflow (", nCount.ToString(), ")");

    // Any positive count switches the button to the tasks image, and zero uses the plain workflow
    // image.
    if (nCount > 0)
    {
      dFUtility.dfuSetRibbonButtonImage(this.rbtWorkflowMonitor, Properties.Resources.WorkflowTasks);
    }
    else
    {
      dFUtility.dfuSetRibbonButtonImage(this.rbtWorkflowMonitor, Properties.Resources.Workflow);
    }
  }
}
}
