/*
 * Provides two TypeConverters that pass string values straight through for display, plus the
 * constructor that builds a designer-side dsgReportSection from a clsReportSection.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;

namespace Helpers
{
	internal class ObjectValueConverter : TypeConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destType)
		{
			if (destType == typeof(string))
			{
				// Only a string value converted to string is returned as is; any other value or
				// target type is handled by the base TypeConverter.
				if (value as string != null)
				{
					return (string)value;
				}
			}
			return base.ConvertTo(context, culture, value, destType);
		}
	}

	internal class StringValueConverter : TypeConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destType)
		{
			if (destType == typeof(string))
			{
				if (value as string != null)
				{
					return (string)value;
				}
			}
			return base.ConvertTo(context, culture, value, destType);
		}
	}
}

namespace pelroNix
{
	public partial class dsgReportSection
	{
		public string ID;
		public bool isRepeater;
		public string SortOptions = "";

		public int CurrentIndex = -1;
		public int inRepeater = -1;

		public dFCurrentView CurrentView = new dFCurrentView();

		public dsgReportSection() { }
		/// <summary>
		/// Copies the ID as text, the repeater flag and the sort options, then the view's Slicer
		/// and role dimensions, and finally adds one designer cell per source cell through AddCell,
		/// in source order.
		/// </summary>
		public dsgReportSection(clsReportSection oSect)
		{
			ID = oSect.ID.ToString();
			isRepeater = oSect.isRepeater;
			SortOptions = oSect.SortOptions;
			// The Slicer is cloned, so edits in the designer do not reach the source section; the
			// role dimensions are assigned as they are.
			CurrentView.Slicer = oSect.dFCV.Slicer.Clone();

			CurrentView.dFAccountDimension = oSect.dFCV.dFAccountDimension;
			CurrentView.dFTimeDimension = oSect.dFCV.dFTimeDimension;
			CurrentView.dFTDVDimension = oSect.dFCV.dFTDVDimension;
			CurrentView.dFMeasureDimension = oSect.dFCV.dFMeasureDimension;

			// AddCell runs after CurrentView is filled, so each added cell can already see the
			// section's view.
			foreach (clsCellDefinition oCell in oSect.Cells)
			{
				AddCell(oCell);
			}
		}
	}


}
