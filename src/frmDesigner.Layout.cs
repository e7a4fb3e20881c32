using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Interop = Microsoft.Office.Interop;
using System.Xml.Serialization;
using Microsoft.CSharp.RuntimeBinder;
using Helpers;

namespace pelroNix
{
    public partial class frmDesigner : Form
    {
            private void exportAndClose(object sender, EventArgs e)
            {
                // Cancel puts the definition back to its saved XML; a new report has none yet.
                if (ReportDesign.XML != "")
                {
                    ReportDesign.LoadXMLReportDesign(ReportDesign.XML, true, false);
                }
                DialogResult = DialogResult.Cancel;
                Close();
            }
        
        private void HandleResize(object sender, EventArgs e)
            {
                LayoutControls();
            }
        private void LayoutControls()
            {
                if (ScaleFactor == 0)
                {
                    clsCommonOperations.fCalculateFactorSize(this, maxLayoutHeight, panelHeight, out ScaleFactor, out rowHeightScale, out layoutScale);
                }

            // resize the design area
            bottomPanel2.Size = new Size(this.Width - (int)(18 * ScaleFactor), addRowButton.Height + (int)(7 * rowHeightScale));
                mainTabControl.Size = new Size(this.Width - (int)(18 * ScaleFactor), this.Height - bottomPanel2.Height - addRowButton.Height - mainTabControl.ItemSize.Height - (int)(13 * rowHeightScale));
                bottomPanel2.Top = mainTabControl.Top + mainTabControl.Height + (int)(5 * rowHeightScale);
                addRowButton.Left = bottomPanel2.Width - addRowButton.Width - (int)(18 * ScaleFactor);
                deleteButton.Left = addRowButton.Left - deleteButton.Width - (int)(5 * ScaleFactor);
                bottomPanel.Left = sidePanel2.Left + (int)(5 * ScaleFactor);

                dimensionGrid.Top = propertyGrid.Top + propertyGrid.Height + (int)(4 * rowHeightScale);
                dimensionGrid.Height = mainTabControl.Height - propertyGrid.Height - bottomPanel2.Height - (int)(6 * rowHeightScale);
                columnGrid.Height = dimensionGrid.Height;
                columnGrid.Top = dimensionGrid.Top;
                macrosGrid.Top = columnGrid.Top;
                macrosGrid.Size = new Size((int)(410 * ScaleFactor), (int)(115 * rowHeightScale));

                sidePanel2.Size = new Size(mainTabControl.Width - propertyGrid.Width - (int)(18 * ScaleFactor), mainTabControl.Height - (int)(30 * rowHeightScale));
            }


        private void ConfirmDeleteReport(object sender, EventArgs e)
            {
                
            var mr=MessageBox.Show("Are you sure you wish to delete the current Report Definition? ", "Warning: " + dFGlobals.dFCurrentApplication, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
            if (mr == System.Windows.Forms.DialogResult.No)
                {
                    return;
                }
                else if (mr == System.Windows.Forms.DialogResult.Yes)
                {
                    if (dFGlobals.dFReportDefinition.ContainsKey(dFGlobals.ActiveWorkbookName))
                    {

                        if (dFGlobals.dFReportDefinition[dFGlobals.ActiveWorkbookName].Keys.Contains(ReportDesign.RangeName))
                        {
                            if (ReportDesign.GUID != "")

                                {
                                    dFGlobals.dFXMLParts.Remove(ReportDesign.GUID, ReportDesign.RangeName);
                                }

                            dFGlobals.dFReportDefinition[dFGlobals.ActiveWorkbookName].Remove(ReportDesign.RangeName);

                        }
                    }
                    dFGlobals.ActiveSheetReportRange = "";
                    UpdateCustomProperty(dFGlobals.dFEditInPlace.Calc.ReportPickupPastedExcelFormulae, false);

                    DialogResult = DialogResult.Cancel;
                    Close();
                }
                
            }


        void ExpandSelectedSection(object sender, EventArgs e)
            {
                dFGlobals.SelectSlicer((DataGridView)sender, ((dsgCellDefinition)propertyGrid.SelectedObject).Section.CurrentView, true);
            }
        void ExpandReportSection(object sender, EventArgs e)
            {
                dFGlobals.SelectSlicer((DataGridView)sender, ReportDesign.CurrentView, true);
            }
        private void LoadDesigner(object sender, EventArgs e)
            {
                Cursor.Current = Cursors.WaitCursor;
                isLoading = true;
                EnableDoubleBuffering(this);
                EnableDoubleBuffering(mainTabControl);
                EnableDoubleBuffering(sectionsTab);
                EnableDoubleBuffering(propertyGrid);
                EnableDoubleBuffering(columnGrid);
                EnableDoubleBuffering(basicViewRadio);
                EnableDoubleBuffering(fullViewRadio);
                EnableDoubleBuffering(actionButton);
                EnableDoubleBuffering(inputColorLabel);
                EnableDoubleBuffering(designTab);
                EnableDoubleBuffering(dimensionGrid);
                EnableDoubleBuffering(sidePanel2);
                EnableDoubleBuffering(layoutPanel);
                EnableDoubleBuffering(sizeLabel);
                EnableDoubleBuffering(subtitleLabel);

                headerHeight = MeasureItemHeight();
                columnWidth = firstColumnLabel.Width;
                headerCheckHeight = headerCheck.Height;
                checkBoxWidth = headerCheck.Width;
                panelWidth = columnWidth + borderSize;
                layoutPanel.Size = new Size(panelWidth, headerHeight + sizeLabel.Height + borderSize);


                if (dFGlobals.ActiveSheetReportRange == "")
                {
                    ReportDesign = new dFReportDefinition
                    {
                        RowSections = new List<clsReportSection>(),
                        ColumnSections = new List<clsReportSection>(),
                        RangeName = dFGlobals.dFXMLParts.NextRangeName,
                        Version = 1
                    };
                    
                    dFGlobals.SetSlicertoCVMember(ReportDesign.ReportModel, ref ReportDesign.CurrentView);

                    layoutPanel.ColumnCount += 1;
                    AddColumnControl(layoutPanel.ColumnCount - 1, null, null, ReportDesign.GetNextID());

                    layoutPanel.RowCount += 1;
                    AddRowControl(layoutPanel.RowCount - 1, null, null, ReportDesign.GetNextID());
                }
                else
                {
                    ReportDesign = dFGlobals.dFReportDefinition[dFGlobals.ActiveWorkbookName][dFGlobals.ActiveSheetReportRange];
                    lastId = ReportDesign.LastID;

                }
                comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                comboBox.DrawMode = DrawMode.OwnerDrawFixed;
                comboBox.DrawItem += new DrawItemEventHandler(dFGlobals.Combobox_DrawItem);
                _ = comboBox.Items.Add(new ComboBoxItem("None", "None"));
                _ = comboBox.Items.Add(new ComboBoxItem("Rows", "On Rows"));
                _ = comboBox.Items.Add(new ComboBoxItem("Columns", "On Columns"));
                _ = comboBox.Items.Add(new ComboBoxItem("Both", "On Rows and Columns"));
                comboBox.ValueMember = "Value";
                comboBox.DisplayMember = "Text";
                comboBox.SelectedIndex = dFUtility.GetItemIndexByValue(comboBox, ReportDesign.FormulaExpansions);


                firstComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                firstComboBox.DrawMode = DrawMode.OwnerDrawFixed;
                firstComboBox.DrawItem += new DrawItemEventHandler(dFGlobals.Combobox_DrawItem);
                _ = firstComboBox.Items.Add(new ComboBoxItem("<Current Model>", "Current Model"));
                firstComboBox.ValueMember = "Value";
                firstComboBox.DisplayMember = "Text";

                for (int i = 0, loopTo = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModels.Rows.Count - 1; i <= loopTo; i++)
                {
                    var sModel = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModels.Rows[i]["Label"].ToString();
                    _ = firstComboBox.Items.Add(new ComboBoxItem(sModel, sModel));
                    if (sModel == ReportDesign.ReportModel)
                    {
                        firstComboBox.SelectedIndex = firstComboBox.Items.Count - 1;
                        dFGlobals.PropertyGridModel = sModel;
                    }
                }

                if (firstComboBox.SelectedIndex == -1)
                {
                    firstComboBox.SelectedIndex = 0;
                }


                HashSet<string> arrWorkSheets = Connectivity.ListWorksheetsInSupportFile();
                dependentCombo.DropDownStyle = ComboBoxStyle.DropDownList;
                dependentCombo.DrawMode = DrawMode.OwnerDrawFixed;
                dependentCombo.DrawItem += new DrawItemEventHandler(dFGlobals.Combobox_DrawItem);
                _ = dependentCombo.Items.Add(new ComboBoxItem("", ""));
                dependentCombo.ValueMember = "Value";
                dependentCombo.DisplayMember = "Text";
                foreach (var item in arrWorkSheets)
                {
                    if (item != AddinHost.Addin.Application.ActiveSheet.Name)
                    {
                        int i = dependentCombo.Items.Add(new ComboBoxItem(item, item));
                    }
                }
                dependentCombo.SelectedIndex= dFUtility.GetItemIndexByValue(dependentCombo, ReportDesign.DependentWS);
                RebuildLayout();
                isLoading = false;
                Cursor.Current = Cursors.Default;
            }
        private int MeasureItemHeight()
        {

            _ = expandList.Columns.Add("", columnWidth);
            expandList.Items.Add("Expand");
            return expandList.Items[0].Bounds.Height;
        }

        private void ReportTypeChanged(object sender, EventArgs e)
            {
                var b = (RadioButton)sender;
                if (b.Checked)
                {
                    ReportDesign.Type = b.Text == "Report" ? ReportTypes.Report : ReportTypes.InputTemplate;
                }

                if (ReportDesign.Type == ReportTypes.InputTemplate)
                {
                    if (ReportDesign.InputBackColor == 0)
                    {

                            ReportDesign.InputBackColor = 8454143;
                            inputColorLabel.BackColor = ColorTranslator.FromOle(ReportDesign.InputBackColor);
                        

                    }
                    createTuplesCheck.Checked = true;
                    createTuplesCheck.Enabled = false;

                }
                else
                {
                    createTuplesCheck.Enabled = true;
                }


            }
    }
}
