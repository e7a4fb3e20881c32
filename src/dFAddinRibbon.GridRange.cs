/*
 * Validates a grid-range header in an Excel range and records its row and column dimensions. The
 * first row is read left to right for row-dimension entries until a blank cell. The column holding
 * that blank is then read downward from row 2 for column-dimension entries until a blank, a marker
 * or a number. Each entry is a bracketed Dimension.Hierarchy pair, checked against the model's
 * dimension list and the application's hierarchy data. Results go into caller-owned collections
 * and the two ref start positions; any problem shows a message box and returns false.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Tools.Ribbon;

namespace pelroNix
{
    public partial class dFAddinRibbon : RibbonBase
	{
		/// <summary>
		/// Entries are added as they are found and stay in place if validation fails partway. True
		/// is returned only when at least one row dimension and one column dimension are read.
		/// </summary>
		public bool GetGridRangeDefinition(Microsoft.Office.Interop.Excel.Range oRange, string sReportModel, OrderedDictionary oDimensionRows, OrderedDictionary oDimensionCols, Dictionary<string, Dictionary<string, dFMemberLite>> oFoundMembers, ref int nRowStart, ref int nColStart)
		{
			try
			{
				dFApplication dFApplication = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication];
				// Lookup from the names typed in the sheet to the model's dimension names; an
				// entry whose first part is not a key here is rejected.
				Dictionary<string, object> obj = dFCommonFunctions.GetDictionary(dFGlobals.GetApplicationData("MODELDIMENSIONS", sReportModel), "Dimension", "Dimension");

				for (int i = 1; i <= oRange.Columns.Count; i++)
				{

					string str = "";
					if (oRange.Cells[1, i].Value2 != null)
					{
						str = oRange.Cells[1, i].Value2.ToString();
					}
					if (str == "")
					{
						// Example: cells "[Account].[Main]", "[Entity].[Geo]", "" give nColStart
						// 4, so column 3 is scanned below. If row 1 has no blank cell, nColStart
						// keeps the caller's value.
						nColStart = i + 1;
						break;
					}
					// Brackets are stripped before splitting, so "[Entity].[Geo]" becomes
					// {"Entity","Geo"}. Text with two dots yields three parts and is reported as
					// an unknown hierarchy.
					string[] array = str.Replace("[", "").Replace("]", "").Split('.');
					if (obj.ContainsKey(array[0]))
					{
						string text = obj[array[0]].ToString();
						if (array.Length == 2 && dFApplication.dFDimensionInfo[text].HierarchyColumns.ContainsKey(array[1]))
						{
							if (!oDimensionRows.Contains(text))
							{
								// Rows and columns share this key space, so a dimension already
								// added from the other axis makes Add throw, and the catch reports
								// it as a generic error.
								oFoundMembers.Add(text, new Dictionary<string, dFMemberLite>(StringComparer.OrdinalIgnoreCase));
								oDimensionRows.Add(text, array);
								continue;
							}
							MessageBox.Show("Dimension '" + text + "' defined more than once in Rows definition!", "Grid Range Validation", MessageBoxButtons.OK, MessageBoxIcon.Hand);
							return false;
						}
						if (array.Length == 1)
						{
							// With a single part, the presence of an empty-named hierarchy means
							// the dimension is usable but the dot separator was left out.
							if (dFApplication.dFDimensionInfo[text].HierarchyColumns.ContainsKey(""))
							{
								MessageBox.Show("The '.' is missing after the Dimension '" + array[0] + "' in Rows definition!", "Grid Range Validation", MessageBoxButtons.OK, MessageBoxIcon.Hand);
							}
							else
							{
								MessageBox.Show("No Hierarchy has been defined for the Dimension '" + array[0] + "' in Rows definition!", "Grid Range Validation", MessageBoxButtons.OK, MessageBoxIcon.Hand);
							}
						}
						else
						{
							MessageBox.Show("Hierarchy '" + array[1] + "' not found in Dimension '" + text + "' in Rows definition!", "Grid Range Validation", MessageBoxButtons.OK, MessageBoxIcon.Hand);
						}
						return false;
					}
					MessageBox.Show("Dimension '" + array[0] + "' not found in Model '" + sReportModel + "' in Rows definition!", "Grid Range Validation", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return false;
				}
				if (oDimensionRows.Count == 0)
				{
					MessageBox.Show("Unable to read Rows, invalid Grid Range definition!", "Grid Range Validation", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return false;
				}
				int j = 2;
				while (j <= oRange.Rows.Count)
				{
					string str2 = "";
					// Scans the column that held the blank header cell, starting just under the
					// header row.
					if (oRange.Cells[j, nColStart - 1].Value2 != null)
					{
						str2 = oRange.Cells[j, nColStart - 1].Value2.ToString();
					}
					// A blank, "[+]", "[x]" in any case, or a bracketed integer such as "[12]"
					// ends the column definitions and marks where data rows begin.
					if (str2 == "" || str2 == "[+]" || str2.ToLower() == "[x]" || int.TryParse(str2.Replace("[", "").Replace("]", ""), out var _))
					{
						nRowStart = j;
						break;
					}
					string[] array2 = str2.Replace("[", "").Replace("]", "").Split('.');
					if (obj.ContainsKey(array2[0]))
					{
						string text = obj[array2[0]].ToString();
						if (array2.Length == 2 && dFApplication.dFDimensionInfo[text].HierarchyColumns.ContainsKey(array2[1]))
						{
							if (!oDimensionCols.Contains(text))
							{
								oFoundMembers.Add(text, new Dictionary<string, dFMemberLite>(StringComparer.OrdinalIgnoreCase));
								oDimensionCols.Add(text, array2);
								// Only this successful path advances j; every other path through
								// the loop body returns.
								j++;
								continue;
							}
							MessageBox.Show("Dimension '" + text + "' defined more than once in Columns definition!", "Grid Range Validation", MessageBoxButtons.OK, MessageBoxIcon.Hand);
							return false;
						}
						if (array2.Length == 1)
						{
							if (dFApplication.dFDimensionInfo[text].HierarchyColumns.ContainsKey(""))
							{
								MessageBox.Show("The '.' is missing after the Dimension '" + array2[0] + "' in Columns definition!", "Grid Range Validation", MessageBoxButtons.OK, MessageBoxIcon.Hand);
							}
							else
							{
								MessageBox.Show("No Hierarchy has been defined for the Dimension '" + array2[0] + "' in Columns definition!", "Grid Range Validation", MessageBoxButtons.OK, MessageBoxIcon.Hand);
							}
						}
						else
						{
							MessageBox.Show("Hierarchy '" + array2[1] + "' not found in Dimension '" + text + "' in Columns definition!", "Grid Range Validation", MessageBoxButtons.OK, MessageBoxIcon.Hand);
						}
						return false;
					}
					MessageBox.Show("Dimension '" + array2[0] + "' not found in Model '" + sReportModel + "' in Columns definition!", "Grid Range Validation", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return false;
				}
				if (oDimensionCols.Count == 0)
				{
					MessageBox.Show("Unable to read Columns, invalid Grid Range definition!", "Grid Range Validation", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return false;
				}
			}
			catch (Exception ex)
			{
				// Exceptions from Excel interop, dictionary lookups or duplicate keys all end here
				// as a failed validation.
				MessageBox.Show("Error:" + ex.Message + "!", "Grid Range Validation", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return false;
			}
			return true;
		}
	}
}
