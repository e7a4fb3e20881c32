/*
 * Converts pixel sizes to Excel column widths and row heights in points, and styles four blocks of
 * a worksheet laid out from a master range's top-left corner. The blocks stack vertically, with
 * their row counts and column extents taken from the count arguments, and each is styled by
 * ApplyCellFormat with its own style dictionary and key.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO.Compression;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;


namespace pelroNix
{
    public partial class clsAddinActions
    {
        #region column-row size conversion functions
        private double CalculateColumnWidth(int pixels)
        {
          if (pixels <= 0) { return 0; }
            // Equals pixels times 0.14099 times 1.013, so 100 pixels gives about 14.28, capped at
            // Excel's 255-character column limit.
            double width = pixels * 0.14099 - ((pixels * 0.14099 / 100) * -1.3);
            if (width > 255) { width = 255; }
            
            return width;            
        }

        private double PixelsToPoints(int pixels)
        {
          if (pixels <= 0) { return 0; }
            // Uses 0.75 points per pixel (72/96), so 96 pixels gives 72 points.
            double height = pixels * 0.75;
            return height;
        }


        private void ApplyRangeStyles(Excel.Worksheet master_table, Excel.Range master_range, Dictionary<string, CloneableDictionary<string, string>> headers, int sp_existing_col_count, int sp_updates_col_count, int p21_dod_col_count, int p21_swe_col_count, int import_cells_count)
        {
            // Every block starts two columns right of the master range's first column, and the
            // first block starts two rows below its first row.
            string top_left_cell_id_left = dFGlobals.ColumnLetter(master_range.Column + 1 + 1);
            string top_left_cell_id_right = dFGlobals.ColumnLetter(master_range.Column + 1 + import_cells_count);

            Excel.Range hhdr = master_table.Range[
                        top_left_cell_id_left + (master_range.Row + 2).ToString() + ":" + top_left_cell_id_right + (master_range.Row + sp_updates_col_count + 1).ToString(), System.Type.Missing];
            // The dictionary indexers throw KeyNotFoundException if headers lacks hhdr, chdr, rhdr
            // or cell.
            ApplyCellFormat(hhdr, headers["hhdr"], "hhdr");
            Excel.Range hhdr2 = master_table.Range[
                        top_left_cell_id_left + (master_range.Row + sp_updates_col_count + 2).ToString() + ":" + top_left_cell_id_right + (master_range.Row + sp_updates_col_count + p21_dod_col_count + 1).ToString(), System.Type.Missing];
            ApplyCellFormat(hhdr2, headers["chdr"], "chdr");

            // The lower row-header block spans only the existing columns, not the full import
            // width.
            top_left_cell_id_right = dFGlobals.ColumnLetter(master_range.Column + 1 + sp_existing_col_count);

            Excel.Range rhdr = master_table.Range[
                top_left_cell_id_left + (master_range.Row + sp_updates_col_count + p21_dod_col_count + 2).ToString() + ":" + top_left_cell_id_right + (master_range.Row + sp_updates_col_count + p21_dod_col_count + p21_swe_col_count + 1).ToString(), System.Type.Missing];
            ApplyCellFormat(rhdr, headers["rhdr"], "rhdr");


            // With Column=1, Row=1, updates=3, dod=2, swe=4, existing=2 and import=5, the data
            // block covers columns 5–7 of rows 8–11, beside the row headers in columns 3–4.
            top_left_cell_id_left = dFGlobals.ColumnLetter(master_range.Column + 1 + sp_existing_col_count + 1);
            top_left_cell_id_right = dFGlobals.ColumnLetter(master_range.Column + 1 + import_cells_count);

            Excel.Range cell = master_table.Range
                [top_left_cell_id_left + (master_range.Row + sp_updates_col_count + p21_dod_col_count + 2).ToString() + ":" + top_left_cell_id_right + (master_range.Row + sp_updates_col_count + p21_dod_col_count + p21_swe_col_count + 1).ToString(), System.Type.Missing];
            ApplyCellFormat(cell, headers["cell"], "cell");

        }

        #endregion

    }
}
