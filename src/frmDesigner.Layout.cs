/*
 * Lays out and initialises the report designer window and handles its cancel, delete and
 * report-type actions. LoadDesigner runs first. It turns on double buffering and measures sizes
 * from hidden sample controls. It then either builds a new definition with one column and one row
 * section or takes the stored one for the active sheet range, fills three drop-downs from it, and
 * calls RebuildLayout. LayoutControls sizes every control from the form's current size, scaled by
 * factors computed once. Both cancel and delete close the form with a Cancel result, and delete
 * first removes the definition from the workbook dictionary and the stored XML parts.
 */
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
                // The caller always gets Cancel here, even after the definition has been reloaded.
                DialogResult = DialogResult.Cancel;
                Close();
            }
        
        /// <summary>
        /// Every resize reruns the whole layout; only the scale factors carry over between calls.
        /// </summary>
        private void HandleResize(object sender, EventArgs e)
            {
                LayoutControls();
            }
        private void LayoutControls()
            {
                // A zero ScaleFactor means the factors have not been computed yet, so
                // fCalculateFactorSize runs only on the first layout and its three out values are
                // reused after that.
                if (ScaleFactor == 0)
                {
                    clsCommonOperations.fCalculateFactorSize(this, maxLayoutHeight, panelHeight, out ScaleFactor, out rowHeightScale, out layoutScale);
                }

            // resize the design area
            pnlBottom.Size = new Size(this.Width - (int)(18 * ScaleFactor), btnCancel.Height + (int)(7 * rowHeightScale));
                // The tab control gets the form height left over after the bottom panel, the
                // button, the tab strip and a 13-unit margin. For example, with rowHeightScale
                // 1.0, a form 600 high, a panel 40 high, a button 23 high and tabs 20 high give
                // 600-40-23-20-13 = 504.
                tabDesigner.Size = new Size(this.Width - (int)(18 * ScaleFactor), this.Height - pnlBottom.Height - btnCancel.Height - tabDesigner.ItemSize.Height - (int)(13 * rowHeightScale));
                // The bottom panel sits 5 scaled units below the tab control, so the tab control
                // must be sized first.
                pnlBottom.Top = tabDesigner.Top + tabDesigner.Height + (int)(5 * rowHeightScale);
                // Buttons are right-aligned: Cancel sits 18 units in from the panel's right edge,
                // and OK sits 5 units to Cancel's left. OK's position reads Cancel's, so this
                // order must be kept.
                btnCancel.Left = pnlBottom.Width - btnCancel.Width - (int)(18 * ScaleFactor);
                btnOK.Left = btnCancel.Left - btnOK.Width - (int)(5 * ScaleFactor);
                pnlButtons.Left = pnlRptDesigner.Left + (int)(5 * ScaleFactor);

                // The cell slicer grid goes just below the property grid and uses the remaining
                // tab height.
                dgvCellSlicer.Top = pgReportCell.Top + pgReportCell.Height + (int)(4 * rowHeightScale);
                dgvCellSlicer.Height = tabDesigner.Height - pgReportCell.Height - pnlBottom.Height - (int)(6 * rowHeightScale);
                // The report slicer and the macros grid copy the cell slicer's position, so these
                // lines must follow the two above.
                dgvReportSlicer.Height = dgvCellSlicer.Height;
                dgvReportSlicer.Top = dgvCellSlicer.Top;
                dgvMacros.Top = dgvReportSlicer.Top;
                dgvMacros.Size = new Size((int)(410 * ScaleFactor), (int)(115 * rowHeightScale));

                // The design panel fills the tab width not taken by the property grid.
                pnlRptDesigner.Size = new Size(tabDesigner.Width - pgReportCell.Width - (int)(18 * ScaleFactor), tabDesigner.Height - (int)(30 * rowHeightScale));
            }


        private void ConfirmDeleteReport(object sender, EventArgs e)
            {
                
            // No is the default button, so pressing Enter does not delete.
            var mr=MessageBox.Show("Are you sure you wish to delete the current Report Definition? ", "Warning: " + dFGlobals.dFCurrentApplication, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
            if (mr == System.Windows.Forms.DialogResult.No)
                {
                    return;
                }
                else if (mr == System.Windows.Forms.DialogResult.Yes)
                {
                    // The entry is removed only when both the workbook and the range name are
                    // registered. Either way, the sheet range is cleared and the form closes.
                    if (dFGlobals.dFReportDefinition.ContainsKey(dFGlobals.ActiveWorkbookName))
                    {

                        if (dFGlobals.dFReportDefinition[dFGlobals.ActiveWorkbookName].Keys.Contains(ReportDesign.RangeName))
                        {
                            // An empty GUID means there is no stored XML part, so only the
                            // dictionary entry is dropped.
                            if (ReportDesign.GUID != "")

                                {
                                    dFGlobals.dFXMLParts.Remove(ReportDesign.GUID, ReportDesign.RangeName);
                                }

                            dFGlobals.dFReportDefinition[dFGlobals.ActiveWorkbookName].Remove(ReportDesign.RangeName);

                        }
                    }
                    dFGlobals.ActiveSheetReportRange = "";
                    // ReportPickupPastedExcelFormulae is reset to false once the definition is
                    // gone.
                    UpdateCustomProperty(dFGlobals.dFEditInPlace.Calc.ReportPickupPastedExcelFormulae, false);

                    DialogResult = DialogResult.Cancel;
                    Close();
                }
                
            }


        void ExpandSelectedSection(object sender, EventArgs e)
            {
                // This casts the property grid's selected object to dsgCellDefinition, which
                // throws if any other object is selected.
                dFGlobals.SelectSlicer((DataGridView)sender, ((dsgCellDefinition)pgReportCell.SelectedObject).Section.CurrentView, true);
            }
        void ExpandReportSection(object sender, EventArgs e)
            {
                dFGlobals.SelectSlicer((DataGridView)sender, ReportDesign.CurrentView, true);
            }
        private void LoadDesigner(object sender, EventArgs e)
            {
                Cursor.Current = Cursors.WaitCursor;
                // isLoading stays true until the method ends. That span covers the SelectedIndex
                // assignments below, which raise change events.
                isLoading = true;
                EnableDoubleBuffering(this);
                EnableDoubleBuffering(tabDesigner);
                EnableDoubleBuffering(tabReportOptions);
                EnableDoubleBuffering(pgReportCell);
                EnableDoubleBuffering(dgvReportSlicer);
                EnableDoubleBuffering(rbReport);
                EnableDoubleBuffering(rbInput);
                EnableDoubleBuffering(btnInputBackColor);
                EnableDoubleBuffering(lblBackColor);
                EnableDoubleBuffering(tabBody);
                EnableDoubleBuffering(dgvCellSlicer);
                EnableDoubleBuffering(pnlRptDesigner);
                EnableDoubleBuffering(layoutPanel);
                EnableDoubleBuffering(lblRows);
                EnableDoubleBuffering(lblColumns);

                // Header height is read from a list view row, and column and check-box sizes from
                // hidden sample controls, so layout sizes match what these controls render.
                headerHeight = MeasureItemHeight();
                columnWidth = lblHidden.Width;
                headerCheckHeight = chkHidden.Height;
                checkBoxWidth = chkHidden.Width;
                panelWidth = columnWidth + borderSize;
                // The layout panel starts one column wide, plus the border, and as tall as the
                // header plus one row label.
                layoutPanel.Size = new Size(panelWidth, headerHeight + lblRows.Height + borderSize);


                // An empty active sheet range means a new report is being designed.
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

                    // The count is raised first so that the index passed is the new last column;
                    // each new section takes an ID from GetNextID.
                    layoutPanel.ColumnCount += 1;
                    AddColumnControl(layoutPanel.ColumnCount - 1, null, null, ReportDesign.GetNextID());

                    layoutPanel.RowCount += 1;
                    AddRowControl(layoutPanel.RowCount - 1, null, null, ReportDesign.GetNextID());
                }
                else
                {
                    ReportDesign = dFGlobals.dFReportDefinition[dFGlobals.ActiveWorkbookName][dFGlobals.ActiveSheetReportRange];
                    // lastId is copied from the stored definition's LastID.
                    lastId = ReportDesign.LastID;

                }
                cboFormulaExpansions.DropDownStyle = ComboBoxStyle.DropDownList;
                cboFormulaExpansions.DrawMode = DrawMode.OwnerDrawFixed;
                cboFormulaExpansions.DrawItem += new DrawItemEventHandler(dFGlobals.Combobox_DrawItem);
                _ = cboFormulaExpansions.Items.Add(new ComboBoxItem("None", "None"));
                _ = cboFormulaExpansions.Items.Add(new ComboBoxItem("Rows", "On Rows"));
                _ = cboFormulaExpansions.Items.Add(new ComboBoxItem("Columns", "On Columns"));
                _ = cboFormulaExpansions.Items.Add(new ComboBoxItem("Both", "On Rows and Columns"));
                cboFormulaExpansions.ValueMember = "Value";
                cboFormulaExpansions.DisplayMember = "Text";
                // The saved value is matched to an item index; the combo boxes select by value,
                // not by position.
                cboFormulaExpansions.SelectedIndex = dFUtility.GetItemIndexByValue(cboFormulaExpansions, ReportDesign.FormulaExpansions);


                cboModel.DropDownStyle = ComboBoxStyle.DropDownList;
                cboModel.DrawMode = DrawMode.OwnerDrawFixed;
                cboModel.DrawItem += new DrawItemEventHandler(dFGlobals.Combobox_DrawItem);
                _ = cboModel.Items.Add(new ComboBoxItem("<Current Model>", "Current Model"));
                cboModel.ValueMember = "Value";
                cboModel.DisplayMember = "Text";

                // A model label equal to ReportModel becomes the selection and is also set as
                // PropertyGridModel.
                for (int i = 0, loopTo = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModels.Rows.Count - 1; i <= loopTo; i++)
                {
                    var sModel = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFModels.Rows[i]["Label"].ToString();
                    _ = cboModel.Items.Add(new ComboBoxItem(sModel, sModel));
                    if (sModel == ReportDesign.ReportModel)
                    {
                        cboModel.SelectedIndex = cboModel.Items.Count - 1;
                        dFGlobals.PropertyGridModel = sModel;
                    }
                }

                // If no label matched, the list falls back to "<Current Model>" at index 0.
                if (cboModel.SelectedIndex == -1)
                {
                    cboModel.SelectedIndex = 0;
                }


                HashSet<string> arrWorkSheets = Connectivity.ListWorksheetsInSupportFile();
                cboDependentSheet.DropDownStyle = ComboBoxStyle.DropDownList;
                cboDependentSheet.DrawMode = DrawMode.OwnerDrawFixed;
                cboDependentSheet.DrawItem += new DrawItemEventHandler(dFGlobals.Combobox_DrawItem);
                // The blank first entry allows the report to have no dependent sheet.
                _ = cboDependentSheet.Items.Add(new ComboBoxItem("", ""));
                cboDependentSheet.ValueMember = "Value";
                cboDependentSheet.DisplayMember = "Text";
                foreach (var item in arrWorkSheets)
                {
                    // The active sheet is left out, so a report cannot name its own sheet as its
                    // dependency.
                    if (item != AddinHost.Addin.Application.ActiveSheet.Name)
                    {
                        int i = cboDependentSheet.Items.Add(new ComboBoxItem(item, item));
                    }
                }
                cboDependentSheet.SelectedIndex= dFUtility.GetItemIndexByValue(cboDependentSheet, ReportDesign.DependentWS);
                // The layout is rebuilt only after the definition and all drop-downs are ready.
                RebuildLayout();
                isLoading = false;
                Cursor.Current = Cursors.Default;
            }
        private int MeasureItemHeight()
        {

            // Each call adds another column and item, but only item 0 is measured.
            _ = lvHidden.Columns.Add("", columnWidth);
            lvHidden.Items.Add("Expand");
            return lvHidden.Items[0].Bounds.Height;
        }

        private void ReportTypeChanged(object sender, EventArgs e)
            {
                var b = (RadioButton)sender;
                // Both radio buttons raise this event when the choice changes, and only the
                // checked one writes Type. The checks below run on both events.
                if (b.Checked)
                {
                    ReportDesign.Type = b.Text == "Report" ? ReportTypes.Report : ReportTypes.InputTemplate;
                }

                if (ReportDesign.Type == ReportTypes.InputTemplate)
                {
                    // A zero InputBackColor means none has been set yet, so a default OLE colour
                    // is stored and shown in the label.
                    if (ReportDesign.InputBackColor == 0)
                    {

                            ReportDesign.InputBackColor = 8454143;
                            lblBackColor.BackColor = ColorTranslator.FromOle(ReportDesign.InputBackColor);
                        

                    }
                    // Input templates always create the tuple dictionary, so the box is ticked and
                    // locked.
                    chkCreateTupleDictionary.Checked = true;
                    chkCreateTupleDictionary.Enabled = false;

                }
                else
                {
                    // For reports the box is unlocked, but its ticked state is left as it was.
                    chkCreateTupleDictionary.Enabled = true;
                }


            }
    }
}
