/*
 * Part of the add-in's ribbon: resolves member labels against a dimension's hierarchies, writes
 * view selections as XML, and handles the refresh, publish, current-view and workflow-workbook
 * buttons. Almost everything works on the current application's entry in dFGlobals.dFApplications,
 * reached through dFGlobals.dFCurrentApplication, so that entry must be loaded before any handler
 * runs. The current-view handlers keep the selected cube's dFCVList and the ribbon in step. After
 * a successful save or delete they change the list and then rebuild the buttons with
 * setCurrentViewList.
 */
namespace pelroNix
{
    using Helpers;
    using Microsoft.Office.Interop.Excel;
    using Microsoft.Office.Tools.Excel;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.IO;
    using System.Linq;
    using Microsoft.Identity.Client;
    using System.IO.Compression;
    using System.Net.Http;
    using System.Text;
    using System.Windows.Forms;
    using Microsoft.Office.Tools.Ribbon;
    using _Excel = Microsoft.Office.Interop.Excel;

    public partial class dFAddinRibbon : RibbonBase
    {
        /// <summary>
        /// Resolves sLabel to a member of sDimension and passes oMember to
        /// GetMemberLiteHierarchyAttributes. A label with a hierarchy prefix is tried only in that
        /// hierarchy. A bare label is tried first in the hierarchy mapped from sHierarchy, then in
        /// each other hierarchy in turn, and the first match returns true.
        /// </summary>
        public bool FindMemberLite(string sDimension, string sHierarchy, string sLabel, dFMemberLite oMember)
        {
            string[] sTokens = SplitMemberPath(sDimension, sLabel);

            dFDimension oDim = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo[sDimension];

            if (sTokens.Length == 1)
            {
                oMember.Label = sTokens[0];

                // In this branch sHierarchy is a key of HierarchyLabels and is replaced by its
                // mapped value. The fallback loop below compares against that value.
                sHierarchy = oDim.HierarchyLabels[sHierarchy];

                if (dFGlobals.GetMemberLiteHierarchyAttributes(sDimension, sHierarchy, oMember))
                {
                    return true;
                }
            }
            else
            {

                oMember.Label = sTokens[1];

                // The prefix token is a HierarchyLabels key, as SplitMemberPath checked. A miss
                // here returns false without trying the other hierarchies.
                sHierarchy = oDim.HierarchyLabels[sTokens[0]];

                return dFGlobals.GetMemberLiteHierarchyAttributes(sDimension, sHierarchy, oMember);
            }

            foreach (KeyValuePair<string, string> h in oDim.HierarchyLabels)
            {
                if (h.Value == sHierarchy)
                {

                    // Skips the hierarchy already tried above so it is not queried twice.
                    continue;
                }

                if (dFGlobals.GetMemberLiteHierarchyAttributes(sDimension, h.Value, oMember))
                {
                    sHierarchy = h.Value;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns one token (the member label) or two (hierarchy key, member label). A hierarchy
        /// is split off only when the first dot-separated part, with brackets removed, is a key of
        /// the dimension's HierarchyLabels. Example: "[H].[A.B]" with key "H" gives {"H", "A.B"};
        /// "A.B" without such a key gives {"A.B"}.
        /// </summary>
        private string[] SplitMemberPath(string sDimension, string sLabel)
        {
            string sMemberPart = sLabel.Replace("[", "").Replace("]", "");

            string[] sTokens = sMemberPart.Split(char.Parse("."));

            if (sTokens.Length == 1)
            {
                // A label with no dot comes back unchanged, brackets included, while the
                // multi-part results below have their brackets stripped.
                return new string[1] { sLabel };
            }

            //look for hierarchy label in sTokens[0]

            if (!dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo[sDimension].HierarchyLabels.ContainsKey(sTokens[0]))
            {
                return new string[1] { String.Join(".", sTokens) };
            }

            //still could be 3 or more parts -- i.e. standard hiearchy with hierarchy.dimension label followed by member label 

            if (sTokens.Length > 2)
            {
                // Only the first dot separates the hierarchy, so member labels that contain dots
                // stay whole: "H.A.B" gives {"H", "A.B"}.
                return new string[2] { sTokens[0], String.Join(".", sTokens.Skip(1)) };
            }
            else
            {
                return sTokens;
            }
        }

		/// <summary>
		/// Appends one sTag element per entry of sIDDict, with the entry's value as the id. Each
		/// element holds a dim element per dimension, in oDimorder order, listing that dimension's
		/// members. oMultiMemberDict must hold each sIDDict key, and each inner dictionary must
		/// hold each dimension in oDimorder.
		/// </summary>
		private void WriteViewXml(string sTag, Dictionary<string, Dictionary<string, Dictionary<string, dFMemberLite>>> oMultiMemberDict, Dictionary<string, string> sIDDict, OrderedDictionary oDimorder, StringBuilder sb)
		{
			foreach (KeyValuePair<string, string> u in sIDDict)
			{
				sb.Append("<" + sTag);

				sb.Append(" id=\"" + u.Value);

				sb.Append("\">");

				Dictionary<string, Dictionary<string, dFMemberLite>> sMemberDict = oMultiMemberDict[u.Key];

                // The key is '~'-separated and segment 0 is not a hierarchy. Segment i gives the
                // hierarchy of the i-th dimension in oDimorder, so a key needs one more segment
                // than there are dimensions. Example: "x~H1~H2" with dimensions D1, D2 writes
                // hierarchy "H1" for D1 and "H2" for D2.
                var Hi = (u.Key.ToString()).Split('~');

                int iHi = 1;

                foreach (DictionaryEntry pair in oDimorder)
				{
					string sDimension = pair.Key.ToString();


					sb.Append("<dim label=\"" + sDimension + "\" ");

                    sb.Append("hierarchy=\"" + Hi[iHi] + "\" ");

                    sb.Append("type=\"");

					sb.Append(dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimensionInfo[sDimension].Type);

					sb.Append("\">");

					//Based on Order of Dimension in the Report
					
					foreach (KeyValuePair<string, dFMemberLite> memberpair in sMemberDict[sDimension])
					{
						dFMemberLite oMember = memberpair.Value;

						// Only '&' is escaped in the label. The dimension label, hierarchy and
						// other attributes are written as they are.
						sb.Append("<member label=\"" + oMember.Label.Replace("&", "&amp;") + "\" ");

						sb.Append("id=\"" + oMember.MemberId + "\" ");

						sb.Append("levelnumber=\"" + oMember.LevelNumber + "\" ");

						sb.Append("isleafmember=\"" + oMember.isLeafMember + "\"/>");
					}

					sb.Append("</dim>");

					// Advances to the hierarchy segment of the next dimension in step with the
					// oDimorder loop.
					iHi++;
				}

				sb.Append("</" + sTag + ">");
			}
		}
        private void OnRefreshClick(object sender, RibbonControlEventArgs e)
        {
            // The wait cursor is restored only if ReloadApplication returns normally; an exception
            // leaves it showing.
            AddinHost.Addin.Application.Cursor = _Excel.XlMousePointer.xlWait;

            dFGlobals.ReloadApplication();

            AddinHost.Addin.Application.Cursor = _Excel.XlMousePointer.xlDefault;
        }

        private void OnPublishClick(object sender, RibbonControlEventArgs e)
        {
            // Nothing opens once the trial has expired.
            if (!IsTrialExpired())
            {
                frmBookPublisher dlg = new frmBookPublisher();
                dlg.dFLoad();

                Helpers.AddinHost.Addin.SetPopupLocation(dlg);

                dlg.StartPosition = FormStartPosition.CenterParent;

                DialogResult rslt = dlg.ShowDialog();

                // Only an OK close with the "Publish" action publishes; other actions chosen in
                // the dialog do nothing here.
                if (dlg.DialogResult == DialogResult.OK)
                {
                    if (dlg.dFAction == "Publish")
                    {
                        DF_Publish();
                    }
                }
            }
        }

        /// <summary>
        /// Publishes the book whose GUID is stored in dFXMLParts.BookPublishGUID and returns
        /// whether it succeeded. On failure the reason is left in dFGlobals.dFMessage. A message
        /// box is shown only when not running inside a macro.
        /// </summary>
        public bool DF_Publish()
        {
            // An empty GUID means no book definition has been saved, so nothing is loaded.
            if (dFGlobals.dFXMLParts.BookPublishGUID == "")
            {
                dFGlobals.dFMessage = "No Book Definition exists to Publish!";

                if (!dFGlobals.dFInMacro)
                {
                    DialogResult rslt = MessageBox.Show(dFGlobals.dFMessage, @"Publish Book", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

                return false;
            }

            dFBook dFBook = new dFBook();

            dFBook.LoadDefinition(dFGlobals.dFXMLParts.BookPublishGUID);

            // LoadDefinition loads the book definition first; Publish then reports failure
            // through dFBook.ErrorMessage.
            if (!dFBook.Publish())
            {
                dFGlobals.dFMessage = dFBook.ErrorMessage;

                if (!dFGlobals.dFInMacro)
                {
                    DialogResult rslt = MessageBox.Show(dFGlobals.dFMessage, @"Publish Book", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                return false;
            }
            return true;
        }


        private void OnTeamsMessageClick(object sender, RibbonControlEventArgs e)
        {
            frmTeamsMessage dlg = new frmTeamsMessage();

            dlg.StartPosition = FormStartPosition.CenterParent;

            // Sets the form's messageBox to "Save" before showing it; the dialog result is not
            // used.
            dlg.messageBox = "Save";

            DialogResult rslt = dlg.ShowDialog();
        }

        private void OnCubeButtonClick(object sender, RibbonControlEventArgs e)
        {


            RibbonButton b = (RibbonButton)sender;

            string selectedCube = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].SelectedCube;

            // The button label is turned into a current-view label for the selected cube, whose
            // details are loaded before the view is made current.
            string sCVLabel = extractCVDetailsFromButton(selectedCube, b.Label);

            dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].loadCVDetails(sCVLabel);

            setCurrentView(b.Label);

        }

        private void OnSaveViewClick(object sender, RibbonControlEventArgs e)
        {
            // The "new view" button is named "rbtCVSave_0". A saved view's button has suffix N and
            // stands for dFCVList[N - 1], so "rbtCVSave_3" maps to index 2. The same numbering is
            // used by OnDeleteViewClick.
            RibbonButton b = (RibbonButton)sender;

            bool bNewCV = true;
            string sCVOldValue = "";
            int iCVLabelIndex = -1;

            if (b.Name != "rbtCVSave_0")
            {
                bNewCV = false;
                sCVOldValue = b.Label;

                string btnName = b.Name;
                iCVLabelIndex = Convert.ToInt32(btnName.Split('_')[1]) - 1;
            }

            string selectedCube = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].SelectedCube;

            List<string> sCVButtons = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModelInfo[selectedCube].dFCVList;

            frmInputBox dlg = new frmInputBox();

            dlg.setProperties("Save Current View", "Current View Label", sCVOldValue, "Label", 50);

            dlg.StartPosition = FormStartPosition.CenterParent;

            DialogResult rslt;
            // Shows the label dialog again after each duplicate warning until the user cancels or
            // enters an acceptable label. A new view needs a label not yet in the list. An
            // existing view may keep its own label or take an unused one.
            do
            {
                rslt = dlg.ShowDialog();

                if (dlg.DialogResult != DialogResult.OK)
                {
                    break;
                }

                if (bNewCV)

                {
                    if (!sCVButtons.Contains(dlg.NewValue))
                    {
                        break;
                    }
                }

                else

                {
                    if (dlg.OldValue == dlg.NewValue)
                    {
                        break;
                    }

                    if (!sCVButtons.Contains(dlg.NewValue))
                    {
                        break;
                    }
                }

                rslt = MessageBox.Show("Current View Label already exists in this Model: " + dlg.NewValue + "!", "Warning: " + dFGlobals.dFCurrentApplication,
                            MessageBoxButtons.OK, MessageBoxIcon.Error);

            } while (rslt == DialogResult.OK);

            // The dialog's result is still OK only when the loop ended on an accepted label.
            if (dlg.DialogResult == DialogResult.OK)
            {

                string sValid = "";

                if (bNewCV)
                {
                    // An empty old label tells SaveUserCV to create a view rather than overwrite
                    // one.
                    sValid = dFWSActions.SaveUserCV(dFGlobals.dFApplications[dFGlobals.dFCurrentApplication], selectedCube, dlg.NewValue, "");
                }
                else
                {
                    DialogResult drSaveOver = MessageBox.Show("Are you sure you wish to overwite the settings for the Current View Definition: " + ((RibbonButton)sender).Label + "? ", "Warning: " + dFGlobals.dFCurrentApplication,
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                    if (drSaveOver == DialogResult.No)
                    {
                        return;
                    }

                    sValid = dFWSActions.SaveUserCV(dFGlobals.dFApplications[dFGlobals.dFCurrentApplication], selectedCube, dlg.NewValue, dlg.OldValue);
                }

                // The list and ribbon change only when the service returns exactly "Success"; any
                // other text leaves them untouched.
                if (sValid == "Success")
                {
                    //update the global dictionary and recreate the ribbon

                    if (bNewCV)
                    {
                        sCVButtons.Add(dlg.NewValue);
                    }
                    else if (dlg.OldValue != dlg.NewValue)

                    {
                        // A rename replaces the entry at the button's index in place, keeping the
                        // button order. Saving over a view under the same label changes nothing in
                        // the list.
                        sCVButtons[iCVLabelIndex] = dlg.NewValue;
                    }

                    // Rebuilds the current-view buttons from the updated list.
                    setCurrentViewList(null);

                    rgpCurrentView.Label = "Current View: " + dlg.NewValue;

                }
            }
        }

        private void OnDeleteViewClick(object sender, RibbonControlEventArgs e)
        {
            RibbonButton b = (RibbonButton)sender;

            string btnName = b.Name;

            // Suffix N of the button name is the view's position N - 1 in dFCVList, so "..._2"
            // removes index 1.
            int iCVLabelIndex = Convert.ToInt32(btnName.Split('_')[1]) - 1;

            string selectedCube = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].SelectedCube;

            DialogResult drDelete = MessageBox.Show("Are you sure you wish to delete the Current View Definition: " + ((RibbonButton)sender).Label + "? ", "Warning: " + dFGlobals.dFCurrentApplication,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

            if (drDelete == DialogResult.No)
            {
                return;
            }

            string sValid = dFWSActions.DeleteUserCV(dFGlobals.dFCurrentApplication, selectedCube, ((RibbonButton)sender).Label);

            if (sValid == "Success")
            {
                //update the global dictionary and recreate the ribbon
                dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModelInfo[selectedCube].dFCVList.RemoveAt(iCVLabelIndex);

                setCurrentViewList(null);
            }

        }

        /// <summary>
        /// Lets the user pick a workflow workbook and opens it. An already-open copy, matched by
        /// file name, is activated instead. Each path that opens or activates a workbook then
        /// refreshes it.
        /// </summary>
        private void OnOpenWorkbookClick(object sender, RibbonControlEventArgs e)
        {
            frmWorkflowMonitor dlg = new frmWorkflowMonitor();

            Boolean rslt = dlg.dFLoad();

            if (rslt)
            {
                dlg.StartPosition = FormStartPosition.CenterParent;

                dlg.ShowDialog();

                if (dlg.Workbook != "")
                {

                    // Only the file name is used to check whether the workbook is already open.
                    string zallaNorWorkflowWorkbook = Path.GetFileName(dlg.Workbook);

                    //open pull-down workbook

                    if (!IsTrialExpired())
                    {
                        if (!AddinHost.Addin.WorkBookNameExists(zallaNorWorkflowWorkbook))
                        {

                            string sWorkbookPath = Path.GetDirectoryName(dlg.Workbook);

                            // The folders are created under the add-in's data root before the
                            // workbook path is checked against it.
                            string sZallaNorRoot = dFFileFunctions.CreateAppDataFolders();

                            //Check folder structure

                            string sPathValid = verifyBookPath(dFGlobals.dFCurrentApplication, sWorkbookPath, zallaNorWorkflowWorkbook, sZallaNorRoot, "");

                            // An empty result from verifyBookPath sends the user to the report
                            // library to pick the file, starting at the chosen workbook's path.
                            // Any other result opens the workbook directly from the data root.
                            if (sPathValid == "")
                            {
                                frmReportLibrary oRptDlg = new frmReportLibrary();

                                oRptDlg.StartPosition = FormStartPosition.CenterParent;

                                oRptDlg.PathSelected = dlg.Workbook;

                                oRptDlg.SelectionType = "SelectWorkbook";

                                oRptDlg.ShowDialog();

                                if (oRptDlg.DialogResult == DialogResult.OK)
                                {
                                    if (oRptDlg.FileNameSelected != "")
                                    {
                                        _Excel._Workbook workbook = AddinHost.Addin.AddinActions.OpenWorkbook(oRptDlg.FilePathSelected, oRptDlg.FileNameSelected, false);

                                        Refresh(true, dFGlobals.CancelRefreshOption);
                                    }
                                }

                                // Closed on every path once the library dialog returns, whether or
                                // not a file was opened.
                                oRptDlg.Close();
                            }
                            else
                            {

                                // The path is built as root\directory\name; for example root
                                // "C:\R", directory "Sales" and name "Q1.xlsx" give
                                // "C:\R\Sales\Q1.xlsx".
                                _Excel._Workbook workbook = AddinHost.Addin.AddinActions.OpenWorkbook(sZallaNorRoot + "\\" + sWorkbookPath + "\\" + zallaNorWorkflowWorkbook, zallaNorWorkflowWorkbook, false);

                                Refresh(true, dFGlobals.CancelRefreshOption);

                            }


                        }
                        else
                        {
                            // The workbook is fetched from Excel's Workbooks collection by its
                            // file name, the same name used in the open check above.
                            _Excel.Workbook workbook = AddinHost.Addin.Application.Workbooks.get_Item(zallaNorWorkflowWorkbook);

                            workbook.Activate();

                            Refresh(true, dFGlobals.CancelRefreshOption);
                        }

                    }
                    else
                    {
                        var exMsgboxResponse = System.Windows.Forms.MessageBox.Show("Unable to open workbook.\r\n\r\n" +
                        "A cell is in edit mode. Please exit out of the cell and try again!", "Warning: " + zallaNorWorkflowWorkbook, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
        }

    }
}
