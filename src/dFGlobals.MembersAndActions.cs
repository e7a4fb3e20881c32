/*
 * Static helpers for dimension members, slicer selection and the data-manager actions of the
 * add-in, all working through shared dFGlobals state. Member lookups load a member table per
 * "dimension" or "dimension.hierarchy" key. They report failure through a table named
 * "ErrorTable", with the reason left in dFMessage. SelectSlicer round-trips a grid row's slicer
 * members through a modal member-select dialog and rebuilds the row's display text.
 * ReSubmitBusinessRule rebuilds a data-manager dialog from a stored request XML and keeps it in
 * the global DataManagerForm, which dFExtractAction reads and then clears. ProcessAction and
 * CancelAction dispatch or unwind actions against the running Excel application.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;

namespace pelroNix
{
    public sealed partial class dFGlobals
    {
        /// <summary>
        /// Looks up oMember.Label in the member table of the dimension, or of "dimension.hierarchy"
        /// when sHierarchy is non-empty, and copies the found row's attributes into oMember.
        /// Rows.Find searches the table's primary key, so the returned table must be keyed on
        /// label. It returns false, leaving oMember untouched, on an error table or an unknown
        /// label. LevelNumber and isLeafMember go through their string form, so a value of "2"
        /// becomes 2; non-numeric text throws FormatException.
        /// </summary>
        public static bool GetMemberLiteHierarchyAttributes(string sDimension, string sHierarchy, dFMemberLite oMember)
        {
            DataTable dataTable;
            if (sHierarchy == "")
            {
                dataTable = GetApplicationData("DIMENSIONMEMBERS", sDimension);
            }
            else
            {
                dataTable = GetApplicationData("DIMENSIONMEMBERS", $"{sDimension}.{sHierarchy}");
            }
            if (dataTable.TableName != "ErrorTable")
            {
                DataRow dataRow = dataTable.Rows.Find(oMember.Label);
                if (dataRow != null)
                {
                    oMember.Label = dataRow["Label"].ToString();
                    oMember.MemberId = dataRow["MemberId"].ToString();
                    // The caller's hierarchy is stored, not one read from the row.
                    oMember.Hierarchy = sHierarchy;
                    oMember.LevelNumber = Convert.ToInt32(dataRow["LevelNumber"].ToString());
                    oMember.isLeafMember = Convert.ToInt32(dataRow["isLeafMember"].ToString());
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks that every label in the slicer list exists. The dimension, hierarchy and type are
        /// all taken from the first member only, so the list must be non-empty and share one
        /// dimension.
        /// </summary>
        public static bool ValidateMemberLabels(string sModel, CloneableList<dFMember> dFDimensionSlicer, out string sMessage)
        {
            sMessage = "";
            // "{ALL}" and variable or range references on the first member are not concrete
            // labels, so the whole list passes without a lookup.
            if (dFDimensionSlicer[0].Label == "{ALL}" || dFDimensionSlicer[0].Label.Contains("@Variable:") || dFDimensionSlicer[0].Label.Contains("@Range:"))
            {
                return true;
            }
            string text = dFDimensionSlicer[0].Dimension;
            if (dFDimensionSlicer[0].Hierarchy != "")
            {
                text = $"{text}.{dFDimensionSlicer[0].Hierarchy}";
            }
            DataTable dataTable = GetApplicationData("DIMENSIONMEMBERS", text);
            if (dFDimensionSlicer[0].DimensionType == "Measure")
            {
                // Measure dimensions are looked up through the web-service API, and that table
                // replaces the one loaded just above.
                dataTable = dFWSAPI.getMeasureDimMembers(sModel, text);
            }
            // The lookups signal failure by returning a table named "ErrorTable". In that case
            // the reason is taken from dFMessage.
            if (dataTable.TableName == "ErrorTable")
            {
                sMessage = dFMessage;
                return false;
            }
            for (int i = 0; i < dFDimensionSlicer.Count; i++)
            {
                // One missing label stops the check. For example, label "X" in dimension
                // "Account.Main" gives "Member Label 'X' not found in Dimension 'Account.Main'".
                if (dataTable.Rows.Find(dFDimensionSlicer[i].Label) == null)
                {
                    sMessage = "Member Label '" + dFDimensionSlicer[i].Label + "' not found in Dimension '" + text + "'";
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds an empty, named table whose columns depend on sObjectType. An unrecognised type
        /// yields a table with no columns.
        /// </summary>
        public static DataTable CreateDataTableStructures(string sObjectType, string sTableName)
        {
            DataTable dataTable = new DataTable();
            dataTable.TableName = sTableName;
            switch (sObjectType)
            {
                case "MemberCommon":
                    dataTable.Columns.Add("MemberId", Type.GetType("System.String"));
                    dataTable.Columns.Add("Label", Type.GetType("System.String"));
                    dataTable.Columns.Add("Description", Type.GetType("System.String"));
                    break;
                case "MemberSelect":
                    dataTable.Columns.Add("Id", Type.GetType("System.String"));
                    dataTable.Columns.Add("Label", Type.GetType("System.String"));
                    dataTable.Columns.Add("Dimension", Type.GetType("System.String"));
                    dataTable.Columns.Add("Hierarchy", Type.GetType("System.String"));
                    break;
                case "HierarchyProperties":
                    dataTable.Columns.Add("Label", Type.GetType("System.String"));
                    dataTable.Columns.Add("DataType", Type.GetType("System.String"));
                    break;
                case "List":
                    dataTable.Columns.Add("Label", Type.GetType("System.String"));
                    dataTable.Columns.Add("Value", Type.GetType("System.String"));
                    // Only the "List" layout gets a primary key, so Rows.Find works on it without
                    // further setup.
                    dataTable.PrimaryKey = new DataColumn[1]
                    {
                    dataTable.Columns["Label"]
                    };
                    break;
                case "MemberDetailed":
                    dataTable.Columns.Add("MemberId", Type.GetType("System.String"));
                    dataTable.Columns.Add("LevelNumber", Type.GetType("System.Int32"));
                    dataTable.Columns.Add("Label", Type.GetType("System.String"));
                    dataTable.Columns.Add("Description", Type.GetType("System.String"));
                    dataTable.Columns.Add("isLeafMember", Type.GetType("System.Int32"));
                    break;
            }
            return dataTable;
        }

        /// <summary>
        /// Uses the current grid row: cell 0 holds the slicer key into odFCV.Slicer and cell 1
        /// shows the chosen members. The row must be selected and its slicer list non-empty,
        /// because slicerMembers[0] is read.
        /// </summary>
        public static void SelectSlicer(DataGridView dgv, dFCurrentView odFCV, bool bMultiSelect)
        {
            if (dgv  != null)
            {
                if (dgv.CurrentRow.Selected)
                {
                    CloneableList<dFMember> slicerMembers = odFCV.Slicer[dgv.CurrentRow.Cells[0].Value.ToString()];
                    frmMemberSelect memberSelectForm = new frmMemberSelect();
                    memberSelectForm.StartPosition = FormStartPosition.CenterParent;
                    memberSelectForm.MembersSelected.Clear();
                    // The dialog gets copies, so cancelling it leaves the slicer list as it was.
                    // The "<Current View Member>" placeholder is not offered as a preselection.
                    for (int i = 0; i < slicerMembers.Count; i++)
                    {
                        dFMember member = new dFMember
                        {
                            Dimension = slicerMembers[i].Dimension,
                            Label = slicerMembers[i].Label,
                            DimensionType = slicerMembers[i].DimensionType,
                            Hierarchy = slicerMembers[i].Hierarchy,
                            RangeOrVariable = slicerMembers[i].RangeOrVariable,
                            Parameters = slicerMembers[i].Parameters,
                        };

                        dFMember value = member;
                        if (value.Label != "<Current View Member>")
                        {
                            memberSelectForm.MembersSelected.Add(value.Label, value);
                        }
                    }
                    // Time and measure dimensions are loaded with the model's time hierarchies,
                    // and false is passed in place of the caller's bMultiSelect.
                    if (slicerMembers[0].DimensionType == "TimeDataView" || slicerMembers[0].DimensionType == "Time" || slicerMembers[0].DimensionType == "Measure")
                    {
                        memberSelectForm.dFLoad(slicerMembers[0].Dimension, dFApplications[dFCurrentApplication].dFModelInfo[PropertyGridModel].TimeHierarchies, "Clear", true, false, true, true, true);
                    }
                    else
                    {
                        memberSelectForm.dFLoad(slicerMembers[0].Dimension, null, "Clear", true, bMultiSelect, true, true, true);
                    }
                    DialogResult dialogResult = memberSelectForm.ShowDialog();
                    if (memberSelectForm.DialogResult == DialogResult.OK)
                    {
                        string text = "";
                        // Confirming with nothing selected puts back a single "<Current View
                        // Member>" placeholder, keyed by the member's Hierarchy, a dot and the
                        // placeholder label.
                        if (memberSelectForm.MembersSelected.Count == 0)
                        {
                            dFMember member = new dFMember
                            {
                                Dimension = slicerMembers[0].Dimension,
                                Label = "<Current View Member>",
                                DimensionType = slicerMembers[0].DimensionType,
                            };

                            memberSelectForm.MembersSelected.Add($"{member.Hierarchy}.{member.Label}", member);
                        }
                        // The slicer list is cleared and refilled in place, so odFCV.Slicer sees
                        // the new selection through the same list object.
                        slicerMembers.Clear();
                        for (int j = 0; j < memberSelectForm.MembersSelected.Count; j++)
                        {
                            dFMember member = (dFMember)memberSelectForm.MembersSelected[j];
                            slicerMembers.Add(new dFMember
                            {
                                Dimension = member.Dimension,
                                DimensionType = member.DimensionType,
                                Label = member.Label,
                                Hierarchy = member.Hierarchy,
                                LevelNumber = member.LevelNumber,
                                MemberId = member.MemberId,
                                isLeafMember = member.isLeafMember,
                                RangeOrVariable = member.RangeOrVariable,
                                Parameters = member.Parameters,
                            });

                            if (slicerMembers[j].DimensionType == "TimeDataView")
                            {
                                // A TimeDataView member's Parameters become a suffix in brackets:
                                // label "Q1" with Parameters "P" is shown as "Q1(P)". The variable
                                // is not reset inside the loop, so the suffix also stays on the
                                // labels of the members that follow.
                                if (slicerMembers[j].Parameters != "")
                                {
                                    text = $"({slicerMembers[j].Parameters})";
                                }
                            }
                            if (member.Label != "<Current View Member>")
                            {
                                // HierarchyColumns comes from the dimension's hierarchy map, keyed
                                // by the member's hierarchy; a hierarchy missing from that map
                                // throws KeyNotFoundException. With no map, or for range and
                                // variable members, it falls back to "Label".
                                Dictionary<string, string> hierarchyProperites = getDimensionHierarchyInfo(slicerMembers[j].Dimension);
                                if (hierarchyProperites == null || slicerMembers[j].RangeOrVariable != "")
                                {
                                    slicerMembers[j].HierarchyColumns = "Label";
                                }
                                else
                                {
                                    slicerMembers[j].HierarchyColumns = hierarchyProperites[slicerMembers[j].Hierarchy];
                                }
                            }
                            // The first member resets the display cell and each later one appends
                            // ", ", giving for example "A, B".
                            if (j == 0)
                            {
                                dgv.CurrentRow.Cells[1].Value = "";
                            }
                            else
                            {
                                DataGridViewCell dataGridViewCell = dgv.CurrentRow.Cells[1];
                                dataGridViewCell.Value = $"{dataGridViewCell.Value}, ";
                            }
                            // Range and variable members are shown by their reference text instead
                            // of their label.
                            if (slicerMembers[j].RangeOrVariable != "")
                            {
                                DataGridViewCell dataGridViewCell = dgv.CurrentRow.Cells[1];
                                dataGridViewCell.Value = $"{dataGridViewCell.Value}{slicerMembers[j].RangeOrVariable}";
                            }
                            else
                            {
                                DataGridViewCell dataGridViewCell = dgv.CurrentRow.Cells[1];
                                dataGridViewCell.Value = $"{dataGridViewCell.Value}{slicerMembers[j].Label}{text}";
                            }
                        }
                        // A multi-member selection is marked with a leading "+", so "A, B" becomes
                        // "+A, B".
                        if (memberSelectForm.MembersSelected.Count > 1)
                        {
                            DataGridViewCell selectionCell = dgv.CurrentRow.Cells[1];
                            selectionCell.Value = $"+{dgv.CurrentRow.Cells[1].Value}";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the index of the first item whose text matches sFindValue, ignoring case under
        /// the current culture, or -1 if none does. Appending "" turns a null item into "" before
        /// the comparison.
        /// </summary>
        public static int FindItemIndexByValue(ComboBox oCbo, string sFindValue)
        {
            for (int i = 0; i < oCbo.Items.Count; i++)
            {
                if (string.Equals(oCbo.Items[i] + "", sFindValue, StringComparison.CurrentCultureIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// An empty string passes only when bEmptyStringAllowed is set. A null string reaches
        /// Regex.IsMatch, which throws ArgumentNullException.
        /// </summary>
        public static bool isValidText(string toValidate, bool bEmptyStringAllowed, bool bSpacesAllowed)
        {
            if (!bEmptyStringAllowed && toValidate == "")
            {
                return false;
            }
            if (toValidate == "")
            {
                return true;
            }
            if (bSpacesAllowed)
            {
                // With spaces allowed, the text must start and end with a letter or digit and be
                // at least two characters long: "A b" passes, while "A" and "ab " fail.
                Regex regex = new Regex("^[a-zA-Z0-9]+[a-zA-Z0-9-_ ]*[a-zA-Z0-9]$");
                return regex.IsMatch(toValidate);
            }
            // Without spaces, only letters, digits, hyphen and underscore are allowed; the hyphen
            // after 0-9 is taken literally in the character class.
            Regex regex2 = new Regex("^[a-zA-Z0-9-_]+$");
            return regex2.IsMatch(toValidate);
        }

        /// <summary>
        /// Owner-draw handler for combo boxes. It draws white text on a selected item's highlighted
        /// background and black text otherwise.
        /// </summary>
        public static void Combobox_DrawItem(object sender, DrawItemEventArgs e)
        {
            bool isSelected = (e.State & DrawItemState.Selected) == DrawItemState.Selected;
            e.DrawBackground();
            Brush brush = isSelected ? Brushes.White : Brushes.Black;
            // An index of -1 means there is no item to draw, so only the background and focus
            // rectangle are painted.
            if (e.Index >= 0)
            {
                string text = ((ComboBox)sender).Items[e.Index] + "";
                e.Graphics.DrawString(text, e.Font, brush, e.Bounds, StringFormat.GenericDefault);
            }
            e.DrawFocusRectangle();
        }

        /// <summary>
        /// Shows the activity detail modally, centred on screen, and returns how it was closed.
        /// </summary>
        public static DialogResult ShowRuleActivityDetail(string sRequestXML, string sStatus, string sMessage, string sModel, string sAction, string sUserId, string sBusinessRule)
        {
            frmActivityDetail frmActivityDetail = new frmActivityDetail();
            frmActivityDetail.dFLoad(sRequestXML, sStatus, sMessage, sModel, sAction, sUserId, sBusinessRule);
            frmActivityDetail.StartPosition = FormStartPosition.CenterScreen;
            DialogResult result = frmActivityDetail.ShowDialog();
            return frmActivityDetail.DialogResult;
        }

        /// <summary>
        /// Rebuilds the current application after dropping its connection while keeping the
        /// connection data. The selected cube and calendar XML are read before the application
        /// object is replaced, because the new object is created without them. The view is then
        /// reselected with the new connection string.
        /// </summary>
        public static void ReloadApplication()
        {
            string text = ModZallaNor.DecryptString(dFApplications[dFCurrentApplication]);
            ServerConnect.DropConnection(clearConnectionData: false);
            string text2 = ServerConnect.GetConnection("", "");
            string text3 = dFCurrentApplication;
            string sViewId = dFApplications[text3].SelectedCube;
            string text4 = dFApplications[text3].CalendarInfo.GetCalendarsXML();
            AddinStructure.GetCurrentZallanor(dFApplications[dFCurrentApplication]);
            dFApplications[dFCurrentApplication] = new dFApplication(dFCurrentApplication, text4, "");
            ModZallaNor.SelectZallaNorView(Helpers.AddinHost.Addin.Application.ActiveWorkbook, text3, sViewId, text2);
        }

        /// <summary>
        /// Reopens the data-manager dialog from a stored request. The XML must contain a "job"
        /// element, since its attributes and children are read without null checks.
        /// </summary>
        public static DialogResult ReSubmitBusinessRule(string sAction, string sModel, string sBusinessRule, string sRequestXML)
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.LoadXml(sRequestXML);
            XmlNode xmlNode = xmlDocument.SelectSingleNode("//job");
            XmlNodeList sMembers;
            XmlNode filterNode;
            // EXTRACT requests list their members under "members", while other actions list them
            // under "requestmemberfilters".
            if (sAction == "EXTRACT")
            {
                sMembers = xmlNode.SelectNodes("members/member");
            }
            else
            {
                sMembers = xmlNode.SelectNodes("requestmemberfilters/member");
            }
            filterNode = xmlNode.SelectSingleNode("filters");
            DataManagerForm = new frmDataManager();
            DataManagerForm.setSelectionList(sBusinessRule, sMembers, filterNode);
            if (sAction == "EXTRACT" || sAction == "CLEARDATA")
            {
                // The "xtype" attribute is optional and defaults to "Values".
                string text = ((xmlNode.Attributes["xtype"] == null) ? "Values" : xmlNode.Attributes["xtype"].Value);

                if (sAction == "CLEARDATA")
                {
                    DataManagerForm.dFLoad(sModel, sAction, true);
                    DataManagerForm.setClearOptions(text);
                }
                else
                {
                    DataManagerForm.dFLoad(sModel, sAction, false);
                    // For EXTRACT the suppresszero, sumvalues and usesign attributes are required;
                    // a missing one throws NullReferenceException. Their values must parse as
                    // booleans, such as "true" or "False".
                    bool suppressZeros = Convert.ToBoolean(xmlNode.Attributes["suppresszero"].Value);
                    bool sumValues = Convert.ToBoolean(xmlNode.Attributes["sumvalues"].Value);
                    bool useSign = Convert.ToBoolean(xmlNode.Attributes["usesign"].Value);
                    string dateRangeFrom = "";
                    string dateRangeTo = "";
                    // The date range is optional, but when it is present both "from" and "to" must
                    // exist.
                    XmlNode xmlNode2 = xmlNode.SelectSingleNode("daterange");
                    if (xmlNode2 != null)
                    {
                        dateRangeFrom = xmlNode2.Attributes["from"].Value;
                        dateRangeTo = xmlNode2.Attributes["to"].Value;
                    }
                    DataManagerForm.setExtractOptions(text, suppressZeros, sumValues, useSign, dateRangeFrom, dateRangeTo);
                }
            }
            else
            {
                // The "runauto" attribute is optional and defaults to true.
                bool bAutoRun = ((xmlNode.Attributes["runauto"] != null) ? Convert.ToBoolean(xmlNode.Attributes["runauto"].Value) : true);
                DataManagerForm.dFLoad(sModel, sAction, bAutoRun);
            }
            DataManagerForm.StartPosition = FormStartPosition.CenterScreen;
            DialogResult dialogResult = DataManagerForm.ShowDialog();
            DialogResult result = DataManagerForm.DialogResult;
            // dFExtractAction reads DataManagerForm.Success, so it has to run before the form
            // reference is cleared below.
            if (sAction == "EXTRACT")
            {
                dFExtractAction();
            }
            DataManagerForm = null;
            return result;
        }

        /// <summary>
        /// Follows a successful data-manager dialog with the extract: a modal progress form when
        /// CancelRefreshOption is set, otherwise a direct ribbon extract. DataManagerForm must be
        /// set on entry and is null on exit either way.
        /// </summary>
        public static void dFExtractAction()
        {
            if (DataManagerForm.Success)
            {
                if (CancelRefreshOption)
                {
                    ProcessActionForm = new frmProcessAction();
                    ProcessActionForm.StartPosition = FormStartPosition.CenterParent;
                    ProcessActionForm.Action = "EXTRACT";
                    ProcessActionForm.Description = "Extracting Data from Server";
                    DialogResult dialogResult = ProcessActionForm.ShowDialog();
                    ProcessActionForm = null;
                }
                else
                {
                    ProcessActionForm = null;
                    Helpers.AddinHost.Wrapper.AddinRibbon.ExtractData();
                }
            }
            DataManagerForm = null;
        }

        /// <summary>
        /// Sends the action name to the ribbon. The workbook refresh passes true and the sheet
        /// refresh passes false, each with the global progress form; unrecognised names do nothing.
        /// </summary>
        public static void ProcessAction(string sAction)
        {
            switch (sAction)
            {
                case "REFRESHWBWS":
                    Helpers.AddinHost.Wrapper.AddinRibbon.RefreshMenu(dFGlobals.ProcessActionForm, true);
                    break;
                case "EXTRACT":
                    Helpers.AddinHost.Wrapper.AddinRibbon.ExtractData();
                    break;
                case "REFRESHWS":
                    Helpers.AddinHost.Wrapper.AddinRibbon.RefreshMenu(dFGlobals.ProcessActionForm, false);
                    break;
            }
        }

        /// <summary>
        /// Unwinds a cancelled action. For refresh and extract it restores the saved calculation
        /// mode, where 0 means none was saved, re-enables sheet calculation and clears the pending
        /// dFXValues and dFXSends. DisplayAlerts and ScreenUpdating are left off, and "Cancelled!"
        /// in dFMessage is what later readers of dFMessage see.
        /// </summary>
        public static void CancelAction(string sAction)
        {
            Helpers.AddinHost.Addin.Application.DisplayAlerts = false;
            Helpers.AddinHost.Addin.Application.ScreenUpdating = false;
            if (sAction == "REFRESHWS" || sAction == "REFRESHWBWS" || sAction == "EXTRACT")
            {
                if (Helpers.AddinHost.Addin.Application.Calculation != SavedCalcMode && SavedCalcMode != 0)
                {
                    Helpers.AddinHost.Addin.Application.Calculation = SavedCalcMode;
                }
                Helpers.AddinHost.Addin.Application.ActiveSheet.EnableCalculation = true;
                dFXValues.Clear();
                dFXSends.Clear();
            }
            Helpers.AddinHost.Addin.Application.Cursor = Microsoft.Office.Interop.Excel.XlMousePointer.xlDefault;
            dFMessage = "Cancelled!";
        }

        public static string GetVariableValue(string sApplication, string sModel, string sVariable)
        {
            return "";
        }
    }
}
