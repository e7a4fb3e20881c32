/*
 * Sorts ListView rows by the text of one column, and holds default values for a function
 * reference. A caller sets ColumnIndex, ColumnType and SortDirection on the comparer, then hands
 * it to a ListView's sorter. Compare parses both cells according to the type's full name, or falls
 * back to text comparison, and flips the sign for descending order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;
using System.Data.SqlClient;
using Microsoft.Identity.Client;
using pelroNix;


namespace pelroNix
{
    /// <summary>
    /// A new comparer has no sort order and column 0; ColumnType stays null until set, which sends
    /// every comparison to the text branch.
    /// </summary>
    public class clsListViewItemComparer : System.Collections.IComparer
	{
		private int pIndex;
		private System.Windows.Forms.SortOrder pSort;
		private Type pType;

		public clsListViewItemComparer()
		{
			pSort = System.Windows.Forms.SortOrder.None;
		}

		public int ColumnIndex
		{
			get
			{
				return pIndex;
			}
			set
			{
				pIndex = value;
			}
		}

		public System.Windows.Forms.SortOrder SortDirection
		{
			get
			{
				return pSort;
			}
			set
			{
				pSort = value;
			}
		}

		public Type ColumnType
		{
			get
			{
				return pType;
			}
			set
			{
				pType = value;
			}
		}


		public int Compare(object x, object y)
		{
			int compareVal;
			ListViewItem item1 = (ListViewItem)x;
			ListViewItem item2 = (ListViewItem)y;

			// Handle NULL ListViewItems
			if (item1 == null)
			{
				// A null item sorts before any real item, and two nulls count as equal.
				compareVal = (item2 == null ? 0 : -1);
				return compareVal;
			}

			else if (item2 == null)
			{
				compareVal = 1;
				return compareVal;
			}

			// The null-conditional operator gives null for an unset type, which matches no case
			// and falls through to default.
			string cellType = this.ColumnType?.FullName;
			switch (cellType)
			{
				case "System.DateTime":
					// Convert the cell To a DateTime, And do a DateTime compare
					DateTime dx = DateTime.Parse(item1.SubItems[ColumnIndex].Text);
					DateTime dy = DateTime.Parse(item2.SubItems[ColumnIndex].Text);
					compareVal = DateTime.Compare(dx, dy);
					break;
				case "System.Decimal":
					// Dollar signs and thousands separators are removed first, so "$1,234.50"
					// parses as 1234.50 and sorts above "987" by value rather than by text.
					decimal decX = decimal.Parse(item1.SubItems[ColumnIndex].Text.Replace("$", string.Empty).Replace(",", string.Empty));
					decimal decY = decimal.Parse(item2.SubItems[ColumnIndex].Text.Replace("$", string.Empty).Replace(",", string.Empty));
					compareVal = decimal.Compare(decX, decY);
					break;
				case "System.Short":
					short shrX = short.Parse(item1.SubItems[ColumnIndex].Text);
					short shrY = short.Parse(item2.SubItems[ColumnIndex].Text);
					compareVal = shrX.CompareTo(shrY);
					break;
				case "System.Int":
					int intX = int.Parse(item1.SubItems[ColumnIndex].Text);
					int intY = int.Parse(item2.SubItems[ColumnIndex].Text);
					compareVal = intX.CompareTo(intY);
					break;
				case "System.Long":
					long lngX = long.Parse(item1.SubItems[ColumnIndex].Text);
					long lngY = long.Parse(item2.SubItems[ColumnIndex].Text);
					compareVal = lngX.CompareTo(lngY);
					break;
				default:
					// The comparison is culture-sensitive, and the false argument keeps it
					// case-sensitive.
					compareVal = string.Compare(item1.SubItems[ColumnIndex].Text, item2.SubItems[ColumnIndex].Text, false);
					break;
			}
			// Descending negates the result, so both Ascending and None keep the natural order.
			return SortDirection == System.Windows.Forms.SortOrder.Descending ? -compareVal : compareVal;
		}
	}

	public class clsFunctionReference
	{


		public string StringValue = "#DFREFRESH";
		public string Model = "";
		public dFCurrentView CV = new dFCurrentView();
		public bool FullyCalculated = true;
	}

}
