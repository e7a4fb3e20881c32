/*
 * Edits a cell definition's collection-valued property from a property grid through a modal list
 * dialog. GetEditStyle offers the modal button only when there is an instance and the property is
 * writable. EditValue resolves the cell's dimension type, gives frmManageList a copy of the
 * current OrderedDictionary, and returns a new copy of the dialog's selection on OK or the
 * dictionary it was given otherwise.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Drawing.Design;

namespace pelroNix
{
    public class CustomCollectionModalEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context?.Instance == null)
            {
                return base.GetEditStyle(context);
            }
            if (!context.PropertyDescriptor.IsReadOnly) { 
                return UITypeEditorEditStyle.Modal;
            }
            return UITypeEditorEditStyle.None;
        }
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider,object value)
        {
            string sDim = GlobalMethods.getDfDimType((context.Instance as dsgCellDefinition).Dimension);
            // When the dimension type resolves to an empty string, the base UITypeEditor handles
            // the edit and returns the value unchanged.
            if (sDim == "") { 
                return base.EditValue(context, provider, value);
            }
            string sCellType = (context.Instance as dsgCellDefinition).CellType;

            if (context == null || context.Instance == null || provider == null)
            {
                return value;
            }

            IWindowsFormsEditorService svc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            OrderedDictionary dict = (OrderedDictionary)value;
            frmManageList frm = new frmManageList();
            frm.StartPosition = FormStartPosition.CenterParent;
            // The dialog works on a copy, so a cancel leaves the incoming dictionary as it was.
            frm.MembersSelected = frmManageList.CopyMembers(dict);
            frm.dFLoad(dFGlobals.PropertyGridModel, sDim, sCellType);
            if (svc.ShowDialog(frm) == DialogResult.OK)
            {
                dict = frmManageList.CopyMembers(frm.MembersSelected);
            }
            return dict;
        }
    }
}
