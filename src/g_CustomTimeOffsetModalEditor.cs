/*
 * Holds three property-grid helpers. Two modal editors open frmTimeOffset and frmSortOptions on
 * the current string and return what the form holds once the dialog closes. AddItemConverter maps
 * an integer property to one of three fixed labels and back. It also lists the integer positions
 * as standard values so the grid can show a drop-down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Drawing.Design;

namespace pelroNix
{
    public class CustomTimeOffsetModalEditor : UITypeEditor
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
            if (context == null || context.Instance == null || provider == null)
            {
                return value;
            }

            IWindowsFormsEditorService svc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            frmTimeOffset frm = new frmTimeOffset();
            frm.StartPosition = FormStartPosition.CenterParent;
            frm.TimeOffset = (string)value;
            DialogResult DR = svc.ShowDialog(frm);
            // The result comes from frm.TimeOffset whatever DR is, so the same path runs after OK
            // or cancel.
            string retValue = frm.TimeOffset;
            frm.Close();
            return retValue;
        }
    }

    public class CustomSortOptionsModalEditor : UITypeEditor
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
            if (context == null || context.Instance == null || provider == null)
            {
                return value;
            }

            IWindowsFormsEditorService svc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

            frmSortOptions frm = new frmSortOptions();
            frm.StartPosition = FormStartPosition.CenterParent;
            // Besides the current sort string, the form receives the report designer form.
            frm.SetValue(dFGlobals.ReportDesignerForm, (string)value);
            DialogResult DR = svc.ShowDialog(frm);
            // As in the time offset editor, the returned value is read from the form regardless of
            // the dialog result.
            string retValue = frm.SortOption;
            frm.Close();
            return retValue;
        }
    }
    public class AddItemConverter : TypeConverter
    {
        /// <summary>
        /// A label's position in this list is the integer that gets stored: 0 is No, 1 is Yes with
        /// Details, 2 is Yes suppress Details.
        /// </summary>
        private List<string> _items = new List<string>();
        public AddItemConverter()
        {
            _items.Add("No");
            _items.Add("Yes with Details");
            _items.Add("Yes suppress Details");
        }

        public override object ConvertTo(
            ITypeDescriptorContext context,
            System.Globalization.CultureInfo culture,
            object value,
            Type destinationType)
        {
            // Any non-null value is unboxed as int, so the property must hold an int. Numbers
            // outside 0 to 2 show as the first label: 2 gives Yes suppress Details, while 5 or -1
            // give No. A null value is returned as null.
            if (value?.ToString() != null)
            {
                int i = (int)value;
                if (i >= 0)
                {
                    if (i < _items.Count) { return _items[i]; }
                }
                return _items[0];
            }
            else
            {
                return value;
            }
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            else
            {
                return base.CanConvertFrom(context, sourceType);
            }
        }
        public override object ConvertFrom(
                ITypeDescriptorContext context,
                System.Globalization.CultureInfo culture,
                object value)
        {
            string s = value as string;
            if (s != null)
            {
                // An exact, case-sensitive label match wins first. Otherwise the text is parsed as
                // a number, and an unknown label, unparsable text or a number outside 0 to 2
                // becomes 0. For example, "1" gives 1 and "7" gives 0.
                int i = _items.IndexOf(s);
                if (i >= 0)
                {
                    return i;
                }
                else
                {
                    if (int.TryParse(s, out i))
                    {
                        if (i >= 0)
                        {
                            {
                                if (i < _items.Count) { return i; }
                            }
                        }
                    }
                    return 0;
                }
            }
            else
            {
                // Non-string input goes to the base converter.
                return base.ConvertFrom(context, culture, value);
            }
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The standard values are the integers 0 to Count-1, and ConvertTo turns each of them
            // into its label in the drop-down.
            return new StandardValuesCollection(Enumerable.Range(0, _items.Count).ToList());
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
    }
}
