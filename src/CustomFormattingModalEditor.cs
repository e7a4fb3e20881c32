/*
 * Edits a cell's formatting string in the property grid through a modal dialog. GetEditStyle
 * offers the modal button only for a writable property on an instance. EditValue hands
 * frmFormatOptions the cell type and the current string, then returns the dialog's
 * FormattingOptions on OK or the original string otherwise.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Drawing.Design;

namespace pelroNix
{
    public class CustomFormattingModalEditor : UITypeEditor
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
            string sCellType = (context.Instance as dsgCellDefinition).CellType;
            string PropertyName = context.PropertyDescriptor.Name;
            if (context == null || context.Instance == null || provider == null)
            {
                return value;
            }
            IWindowsFormsEditorService svc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            string Formatter = (string)value;
            frmFormatOptions frm = new frmFormatOptions();
            frm.StartPosition = FormStartPosition.CenterParent;
            // The third argument is true only when the property being edited is named
            // ParentFormatting, so this one editor serves that property and any other formatting
            // property it is attached to.
            frm.dFLoad(sCellType, Formatter, PropertyName == "ParentFormatting");

            if (svc.ShowDialog(frm) == DialogResult.OK)
            {
                Formatter = frm.FormattingOptions;
            }
            return Formatter;
        }
    }
}
