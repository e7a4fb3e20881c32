/*
 * Drives an Excel add-in ribbon. It connects to a server and tears the connection down again,
 * fills the cube dropdown for the current application, builds the save, select and delete menus
 * for current views, and maps the selected cube's dimensions onto the buttons of the current-view
 * group. All methods share state in dFGlobals: the connection, the dFApplications map, its
 * dFCurrentApplication key and the message text. DFConnect has to succeed before the rest make
 * sense. LoadCubes fills dFModelInfo, which setCurrentViewList and setCurrentView then read
 * through the application's SelectedCube.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Office.Tools.Ribbon;
using System.Linq;
using System.IO.Compression;
using Helpers;

namespace pelroNix
{
    public partial class dFAddinRibbon : RibbonBase
    {
        /// <summary>
        /// Builds the ribbon with the factory supplied by the add-in host, then creates its
        /// controls.
        /// </summary>
        public dFAddinRibbon()
            : base(AddinHost.ApplicationFactory.GetRibbonFactory())
        {
            InitializeRibbonControls();
            InitializeComponent();
        }

        /// <summary>
        /// Acts as a toggle. When not connected it runs DFConnect with the logon dialog and ignores
        /// the returned message; otherwise it runs the disconnect path below.
        /// </summary>
        private void OnConnectToggleClick(object sender, RibbonControlEventArgs e)
        {
            if (!dFGlobals.dFConnection.isConnected)
            {
                string dFResult = DFConnect(true);
                return;
            }
            AddinHost.Addin.Application.Cursor = Microsoft.Office.Interop.Excel.XlMousePointer.xlWait;
            // DFDisconnect reads dFConnection.Server and the current application entry. It must
            // therefore run before the connection is dropped and the global maps and key are
            // cleared a few lines below.
            DFDisconnect();
            rbtConnect.Label = "Connect";
            rgpReporting.Visible = false;
            rgpDataManager.Visible = false;
            rgpCurrentView.Visible = false;
            rddCatalog.Visible = false;
            rddCube.Visible = false;
            rbtConnect.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            dFGlobals.dFConnection.Disconnect();
            dFGlobals.dFApplications.Clear();
            dFGlobals.dFWorksheetConnections.Clear();
            dFGlobals.dFCurrentApplication = "";
            AddinHost.Addin.Application.Cursor = Microsoft.Office.Interop.Excel.XlMousePointer.xlDefault;
        }

        /// <summary>
        /// Returns dFGlobals.dFMessage. It is empty after a successful connect, "Login aborted!"
        /// when no connection was made, or whatever the message holds when the session check or
        /// application load fails. The config file is reread on every call, so edited settings take
        /// effect at the next connect.
        /// </summary>
        public string DFConnect(bool bShowDialog)
        {
            dFGlobals.XMLConfig.DFReadConfigXMl(dFGlobals.ConfigFile);
            clsWinForms.FontFamilyName = dFGlobals.XMLConfig.DFReadSetting("fontfamilyname", "Microsoft Sans Serif");
            // Convert.ToBoolean only accepts "true" or "false" text (case and surrounding white
            // space ignored) and throws on anything else.
            dFGlobals.CancelRefreshOption = Convert.ToBoolean(dFGlobals.XMLConfig.DFReadSetting("cancelrefreshoption", "true"));
            if (bShowDialog)
            {
                // Only the dialog path creates a fresh connection object, taking the server from
                // config with a localhost default. The silent path reuses the existing
                // dFGlobals.dFConnection.
                dFGlobals.dFConnection = new dFConnection();
                dFGlobals.dFConnection.Server = dFGlobals.XMLConfig.DFReadSetting("serverurl", "http://localhost");
            }

            if (bShowDialog)
            {
                frmLogon frm = new frmLogon();
                frm.StartPosition = FormStartPosition.CenterParent;
                // The dialog result is not used; success is judged afterwards by isConnected
                // alone.
                DialogResult dr = frm.ShowDialog();
            }
            else
            {
                // An empty table means there is no session to reuse. In that case the connection
                // is dropped and the current message is returned without changing the ribbon.
                DataTable dt = dFGlobals.dFConnection.CheckConnection(true);
                if (dt.Rows.Count == 0)
                {
                    dFGlobals.dFConnection.Disconnect();
                    return (dFGlobals.dFMessage);
                }

                // The returned rows are handed to the logon form, which logs in without showing a
                // dialog.
                frmLogon.AutoLogin(dt);
            }
            if (dFGlobals.dFConnection.isConnected)
            {
                // If the applications cannot be loaded, the connection is dropped again, so the
                // ribbon keeps its disconnected layout.
                bool boolLoadApplications = LoadApplications();
                if (!boolLoadApplications)
                {
                    dFGlobals.dFConnection.Disconnect();
                    return (dFGlobals.dFMessage);
                }

                rbtConnect.Label = "Disconnect";
                rbtConnect.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeRegular;
                // Only the catalog dropdown appears here; the cube dropdown is shown later by
                // LoadCubes once models exist.
                rddCatalog.Visible = true;
                AddinHost.Addin.AddinActions.UpdateReportTree();
                dFGlobals.dFMessage = "";
            }
            else
            {
                dFGlobals.dFMessage = "Login aborted!";
            }
            
            return (dFGlobals.dFMessage);
        }

        /// <summary>
        /// Persists the server and cancel-refresh settings. When both a catalog and a cube are
        /// selected, it also logs out in the config and saves the user's current view. Any
        /// exception is swallowed so the caller's teardown always continues.
        /// </summary>
        public void DFDisconnect()
        {
            try
            {
                dFGlobals.XMLConfig.DFWriteSetting("url", dFGlobals.dFConnection.Server, null, null, dFGlobals.dFCurrentApplication);
                dFGlobals.XMLConfig.DFWriteSetting("cancelrefreshoption", dFGlobals.CancelRefreshOption.ToString());

                if (rddCatalog.SelectedItem != null)
                {
                    if (rddCube.SelectedItem != null)
                    {
                        dFGlobals.XMLConfig.DFLogout();
                        string dFResult = dFWSActions.SaveUserCV(dFGlobals.dFApplications[dFGlobals.dFCurrentApplication], "", "", "");
                    }
                }

            }
            catch (Exception ex)
            {
            }

        }

        /// <summary>
        /// Rebuilds the cube dropdown from the current application's dFModels rows and picks the
        /// item whose label equals sLastCube. For models A, B, C and sLastCube "B" the index
        /// becomes 1; if labels repeat, the last match wins.
        /// </summary>
        public void LoadCubes(string sLastCube)
        {
            rddCube.Items.Clear();
            foreach (DataRow dr in dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModels.Rows)
            {
                RibbonDropDownItem item = this.Factory.CreateRibbonDropDownItem();
                item.Label = dr["Label"].ToString();
                item.Image = Properties.Resources.Document_Cube32x32;
                rddCube.Items.Add(item);

                // A dFCube is created only for labels not yet cached. Existing entries and their
                // view lists survive a reload.
                if (!dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModelInfo.ContainsKey(item.Label.ToString()))
                {
                    dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModelInfo.Add(item.Label.ToString(), new dFCube(dFGlobals.dFCurrentApplication, dr));
                }
                if (String.Equals(item.Label.ToString(), sLastCube))
                {
                    rddCube.SelectedItemIndex = rddCube.Items.Count - 1;
                }
            }
            if (rddCube.Items.Count > 0)
            {
                rddCube.Visible = true;
                // With no selected item (index -1), for example when sLastCube matched nothing,
                // the first cube is chosen.
                if (rddCube.SelectedItemIndex == -1)
                {
                    rddCube.SelectedItemIndex = 0;
                }
                // The chosen cube is always loaded, even when it was only picked as the fallback.
                dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModelInfo[rddCube.SelectedItem.Label].LoadCube(dFGlobals.dFApplications[dFGlobals.dFCurrentApplication]);
            }
            else
            {
                // With no models, the dropdown is hidden and the user is warned. No cube is
                // loaded.
                rddCube.Visible = false;
                MessageBox.Show("You do not have access to any Models in the '" + dFGlobals.dFCurrentApplication + "' application.\r\n\r\nPlease contact your system Administrator.", "zallaNor", MessageBoxButtons.OK, MessageBoxIcon.Warning);

            }
        }

        /// <summary>
        /// Fills the current-view menus for the selected cube. A non-null oParentNode first
        /// rebuilds the view lists of every cached cube; with null, the lists already held in
        /// dFModelInfo are reused.
        /// </summary>
        public void setCurrentViewList(XmlNode oParentNode)
        {
            string sCube = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].SelectedCube; 

            rbmCVSelect.Items.Clear();
            rbmCVDelete.Items.Clear();
            rbmCVSave.Items.Clear();

            // An empty selected cube disables the whole menu after the three submenus have been
            // emptied.
            if(String.Equals(sCube,"")){
                rbmCurrentView.Enabled=false;
                return;
            }

                RibbonButton btn;
                List<string> ccviewList;

                if (oParentNode != null)
                {
                    foreach(KeyValuePair<string,dFCube> kvp in dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModelInfo)
                    {
                        kvp.Value.dFCVList.Clear();
                    }
                    
                    String sName;
                    String sModel;

                    // Each "cv" child needs both a label and a model attribute: GetNamedItem
                    // returns null for a missing one and reading Value then throws. Views whose
                    // model is not cached are skipped.
                    XmlNodeList xmlViews = oParentNode.SelectNodes("cv");
                    for (int i = 0; i < xmlViews.Count; i++)
                    {
                        sName=xmlViews[i].Attributes.GetNamedItem("label").Value;
                        sModel = xmlViews[i].Attributes.GetNamedItem("model").Value;  
                        if (dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModelInfo.ContainsKey(sModel)){
                            dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModelInfo[sModel].dFCVList.Add(sName);
                        }
                    }
                }

                btnCVArea.Visible = false;
                rbmCurrentView.Enabled = true;
                // "New..." takes suffix 0 in the save menu, so view i takes suffix i+1. For
                // example, views X and Y become rbtCVSave_1 and rbtCVSave_2 after rbtCVSave_0.
                btn = this.Factory.CreateRibbonButton();
                btn.Label = "New...";
                btn.Name = "rbtCVSave_0";
                btn.Visible = true;
                btn.Image = Properties.Resources.documents32x32;
                btn.Click += new RibbonControlEventHandler(this.OnSaveViewClick);
                rbmCVSave.Items.Add(btn);


                ccviewList = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModelInfo[sCube].dFCVList;
                for (int i = 0; i < ccviewList.Count; i++)
                {
                    btn = this.Factory.CreateRibbonButton();
                    btn.Label = ccviewList[i];
                    btn.Name = "rbtCVSelect_" + (i + 1).ToString();
                    btn.Visible = true;
                    btn.Image = Properties.Resources.documents32x32;
                    btn.Click += new RibbonControlEventHandler(this.OnCubeButtonClick);
                    rbmCVSelect.Items.Add(btn);

                    btn = this.Factory.CreateRibbonButton();
                    btn.Label = ccviewList[i];
                    btn.Name = "rbtCVSave_" + (i + 1).ToString();
                    btn.Visible = true;
                    btn.Image = Properties.Resources.documents32x32;
                    btn.Click += new RibbonControlEventHandler(this.OnSaveViewClick);
                    rbmCVSave.Items.Add(btn);

                    btn = this.Factory.CreateRibbonButton();
                    btn.Label = ccviewList[i];
                    btn.Name = "rbtCVDelete_" + (i + 1).ToString();
                    btn.Visible = true;
                    btn.Image = Properties.Resources.documents32x32;
                    btn.Click += new RibbonControlEventHandler(this.OnDeleteViewClick);
                    rbmCVDelete.Items.Add(btn);

                }
                // With no saved views, the select and delete menus are disabled and only "New..." is
                // offered.
                if (ccviewList.Count == 0)
                {
                    rbmCVSelect.Enabled = false;
                    rbmCVDelete.Enabled = false;
                    return;
                }
                // The menus are re-enabled because an earlier call with no views may have disabled
                // them.
                rbmCVSelect.Enabled = true;
                rbmCVDelete.Enabled = true;
        }

        /// <summary>
        /// Shows the reporting, data and current-view groups only when a cube is selected. It then
        /// assigns dimension row i to the i-th button of the current-view group, in order. With
        /// five buttons and three dimension rows, buttons 0 to 2 get members and buttons 3 and 4
        /// are hidden and cleared.
        /// </summary>
        public void setCurrentView(String sCVLabel)
        {
            string sDimension, sShortLabel;
            // Stays "Label" unless the dimension table has a RibbonDisplay column, in which case
            // each row supplies its own value.
            string sRibbonDisplay="Label";
            string sDimensionType;
            RibbonButton button;
            dFMember member;
            dFApplication application;
            dFCube cube;

            int i = 0;
            bool boolRibbonDisplay;
            string sCube=dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].SelectedCube;  

            if(String.Equals(sCube,"")){
                rgpReporting.Visible=false;
                rgpDataManager.Visible=false;
                rgpCurrentView.Visible=false;
            }
            else {
                rgpReporting.Visible = true;
                rgpDataManager.Visible = true;
                rgpCurrentView.Visible = true;

                application = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication];
                cube = application.dFModelInfo[sCube];
                boolRibbonDisplay = cube.dFDimensions.Columns.Contains("RibbonDisplay");
                rgpCurrentView.Label = "Current View: " + sCVLabel;
                for (int r = 0; r <= rgpCurrentView.Items.Count - 1; r++)
                {
                    // Every item in the group is cast to RibbonButton outside the try block, so a
                    // failed cast is not handled by the catch below.
                    button = (RibbonButton)rgpCurrentView.Items[r];
                    try
                    {
                        if (i < cube.dFDimensions.Rows.Count)
                        {
                            sDimension = cube.dFDimensions.Rows[i]["Dimension"].ToString();
                            sShortLabel = cube.dFDimensions.Rows[i]["ShortLabel"].ToString().Trim();
                            if (boolRibbonDisplay)
                            {
                                sRibbonDisplay = cube.dFDimensions.Rows[i]["RibbonDisplay"].ToString();
                            }
                            sDimensionType = cube.dFDimensions.Rows[i]["DimensionType"].ToString().Trim();
                            if (String.Equals(sDimensionType, "Time"))
                            {
                                //if the current hierarchy is not contained in this cube's list of time hierarchies, then make the first one the new hierarchy
                                if (!cube.TimeHierarchies.ContainsKey(application.dFCV.Slicer[sDimension][0].Hierarchy))
                                {
                                    // ElementAt(0) throws when the cube has no time hierarchies.
                                    // The catch then hides this button.
                                    string sFirstKey = cube.TimeHierarchies.ElementAt(0).Key;
                                    application.dFCV.Slicer[sDimension][0].Hierarchy = sFirstKey;
                                    // The hierarchy columns are copied only when the dimension
                                    // defines a map. A map without sFirstKey throws into the
                                    // catch.
                                    Dictionary<string, string> dHierarchies = application.dFDimensionInfo[sDimension].HierarchyColumns;
                                    if(dHierarchies !=null)
                                    {
                                        application.dFCV.Slicer[sDimension][0].HierarchyColumns = dHierarchies[sFirstKey];
                                    }                                   
                                }
                            }

                            // A new member is built from the first slicer entry of the dimension,
                            // so relabelling it below leaves the slicer itself unchanged.
                            member = new dFMember
                            {
                                Dimension = sDimension,
                                DimensionType = sDimensionType,
                                Label = application.dFCV.Slicer[sDimension][0].Label,
                                Hierarchy = application.dFCV.Slicer[sDimension][0].Hierarchy,
                                LevelNumber = application.dFCV.Slicer[sDimension][0].LevelNumber,
                                isLeafMember = application.dFCV.Slicer[sDimension][0].isLeafMember,
                                Parameters = application.dFCV.Slicer[sDimension][0].Parameters
                            };

                            if (String.Equals (member.DimensionType,"Account")) {
                                // Records which dimension is the account dimension on the
                                // application's current view.
                                application.dFCV.dFAccountDimension = sDimension;
                            }
                            else if (String.Equals(member.DimensionType, "Measure")){
                                if (String.Equals(member.Label, "{ALL}")){
                                    // Only the displayed copy shows "Default"; the slicer entry
                                    // keeps "{ALL}".
                                    member.Label = "Default";
                                }
                            }


                            this.UpdateButtonLabel(button, member, sShortLabel, sRibbonDisplay);
                            // The member is kept in Tag for later use by the button's handlers.
                            button.Tag = member;
                            button.Visible = true;
                            // The row index also advances after an exception (see the catch
                            // below), so the next button moves on to the next row.
                            i++;
                        }
                        else
                        {
                            button.Visible = false;
                            button.Label = "";
                            button.Tag = String.Empty;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A row that throws, for example when its dimension has no slicer entry,
                        // leaves its button hidden and cleared, just like an unused button.
                        button.Visible = false;
                        button.Label = "";
                        button.Tag = String.Empty;
                        i++;
                    }
                }
                // Asks the ribbon to redraw so the new labels and visibility take effect.
                this.Invalidate();
            }

        }

    }
}
