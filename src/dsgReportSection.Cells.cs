using System;
using System.Collections.Generic;

namespace pelroNix
{
	public partial class dsgReportSection
	{
		/// <summary>
		/// The grid object of each cell of the source section, keyed by the source cell.
		/// </summary>
		public Dictionary<clsCellDefinition, dsgCellDefinition> Cells = new Dictionary<clsCellDefinition, dsgCellDefinition>();

		/// <summary>
		/// A cell that is already a grid object is taken over; any other is copied into one.
		/// </summary>
		private void AddCell(clsCellDefinition oCell)
		{
			dsgCellDefinition oGridCell = oCell as dsgCellDefinition;
			if (oGridCell != null)
			{
				oGridCell.Section = this;
			}
			else
			{
				oGridCell = new dsgCellDefinition(this, oCell);
			}
			Cells[oCell] = oGridCell;
		}
	}
}
