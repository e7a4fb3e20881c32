/*
 * Edits a cell's property filters through a modal condition builder. EditValue reads the dimension
 * type, action, filter XML and cell type from the dsgCellDefinition and falls back to the base
 * editor when the dimension type is empty. On OK it writes the new filter XML and ApplyFiltersTo
 * directly onto the cell, then returns the dialog's DisplayFilter as the property value. On cancel
 * the incoming value is returned.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Drawing.Design;

namespace pelroNix
{
    public class CustomPropertyFiltersModalEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context?.Instance == null)
            {
                return base.GetEditStyle(context);
            }
            if (!context.PropertyDescriptor.IsReadOnly)
            {
                return UITypeEditorEditStyle.Modal;
            }
            return UITypeEditorEditStyle.None;
        }
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            //get valid dfDim.

            string sDim = GlobalMethods.getDfDimType((context.Instance as dsgCellDefinition).Dimension);
            if (sDim == "")
            {
                return base.EditValue(context, provider, value);
            }
            // The filter names are used only when the cell's action is "ExpandList".
            string PFilterType = (context.Instance as dsgCellDefinition).Action;
            string sXMLFilter = (context.Instance as dsgCellDefinition).PropertyFiltersXML;

            string sCellType = (context.Instance as dsgCellDefinition).CellType;

            if (context == null || context.Instance == null || provider == null)
            {
                return value;
            }
            IWindowsFormsEditorService svc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            frmConditionBuilder frm = new frmConditionBuilder();
            // Any action other than ExpandList, including an empty or null one, loads the builder
            // without filter names.
            bool bUseFilterName = (PFilterType == "ExpandList");
            frm.dFLoad(sDim, sXMLFilter, bUseFilterName);
            frm.StartPosition = FormStartPosition.CenterParent;
            // The cell is changed here as a side effect, before the property grid stores whatever
            // this method returns.
            if (svc.ShowDialog(frm) == DialogResult.OK)
            {
                (context.Instance as dsgCellDefinition).PropertyFiltersXML = frm.XMLFilter;
                //set these 2 properties as other classes look at these and not directly at Properties Filter XML.
                (context.Instance as dsgCellDefinition).ApplyFiltersTo = frm.ApplyFilterTo;
                // sCellType only carries the display text back as the return value; the cell's
                // CellType property is left as it was.
                sCellType = frm.DisplayFilter;
                frm.Close();
            }
            // On cancel the property keeps its value.
            return frm.DialogResult == DialogResult.OK ? sCellType : value;
        }
    }

}
