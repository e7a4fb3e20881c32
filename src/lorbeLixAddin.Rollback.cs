/*
 * Rolls back the selected worksheet rows by turning each row into a tuple key, checking whether it
 * can be written, and submitting the surviving values and comments as one "senddata" job. The
 * handler loads member tables for every dimension of the selected cube, then parses row numbers
 * out of commandBarName. It resolves each row's labels against those tables and tests the
 * resulting key against freshly reloaded write permissions. Duplicates are collapsed by timestamp
 * before the XML is built and sent. Rows with unknown labels, read-only keys or non-numeric values
 * are dropped without a message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Excel = Microsoft.Office.Interop.Excel;
namespace pelroNix
{
    [PermissionSet(SecurityAction.Demand,Name = "FullTrust")]
    public sealed partial class lorbeLixAddin : Microsoft.Office.Tools.AddInBase
    {
        /// <summary>
        /// Asks for confirmation first, so answering No returns before the wait cursor is set.
        /// </summary>
        private void RollbackSelectedCells(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            if(MessageBox.Show("Are you sure you wish to Rollback the selected cells? ", "Warning: " + dFGlobals.dFCurrentApplication, MessageBoxButtons.YesNo, MessageBoxIcon.Question ) == DialogResult.No)
            {
                return;
            }

            this.Application.Cursor = Excel.XlMousePointer.xlWait;
            // Strips braces and splits on commas, e.g. "{5,7}" gives "5" and "7", each later
            // parsed as a sheet row number.
            string addrs = commandBarName.Replace("{", "").Replace("}", "");
            string[] addrsarr = addrs.Split(',');
            int row;
            string dim;
            // Keys are case-insensitive because they are matched against header text read from the
            // sheet's first row.
            Dictionary<string, DataTable> baseMembers = new Dictionary<string, DataTable>(StringComparer.OrdinalIgnoreCase);
            // Holds a label-to-id map per dimension; the time dimension maps labels to DateValue,
            // and a separate "_Time_" entry maps the same labels to MemberId.
            Dictionary<string, Dictionary<string, object>> LabeltoIdX = new Dictionary<string, Dictionary<string, object>>();
            Excel.Range sheetCells = ((Excel.Worksheet) this.Application.ActiveSheet).Cells;



                DataRow row1;

            string model = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].SelectedCube;
            Dictionary<string, object> dFDims = dFCommonFunctions.GetDictionary(dFGlobals.GetApplicationData("MODELDIMENSIONS", model), "Dimension", "DimensionType");
            string timedim = "";
            string timehierarchy = "";
            foreach (KeyValuePair<string, object> obj in dFDims)
            {
                string dimtype = obj.Value.ToString();
                dim = obj.Key;

                if (dimtype.Equals("Time"))
                {
                    // The time hierarchy comes from the first slicer entry of that dimension and
                    // is also sent in the job header.
                    timehierarchy = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFCV.Slicer[dim][0].Hierarchy;
                    timedim = dim;
                    // Time members are fetched for "dimension.hierarchy" so labels resolve within
                    // that hierarchy.
                    baseMembers.Add(dim, dFGlobals.GetApplicationData("DIMENSIONMEMBERS", dim + "." + timehierarchy));
                    if (!LabeltoIdX.ContainsKey(dim))
                    {
                        LabeltoIdX.Add(dim, dFCommonFunctions.GetDictionary(baseMembers[dim], "Label", "DateValue"));
                    }

                    if (!LabeltoIdX.ContainsKey("_Time_"))
                    {
                        LabeltoIdX.Add("_Time_", dFCommonFunctions.GetDictionary(baseMembers[dim], "Label", "MemberId"));
                    }

                }
                else
                {
                    baseMembers.Add(dim, dFGlobals.GetApplicationData("DIMENSIONMEMBERS", dim));
                    if (!LabeltoIdX.ContainsKey(dim))
                    {
                        LabeltoIdX.Add(dim, dFCommonFunctions.GetDictionary(baseMembers[dim], "Label", "MemberId"));
                    }
                }
            }

                string cell;

                string TupleKey;
                string TupleComment;
                string MemberId;
                string DateValue;
                long Ticks;
                decimal val;
                dFTupleValue Tuple;
                bool isComment;
                string Ucomment;
            
            dFPermissions dFPerms = new dFPermissions();
            // Permissions are reloaded here so the read-only test below sees current locks, not
            // cached ones.
            dFWSActions.ForceReloadWritePermissions(model, dFPerms);

            Dictionary<string, dFTupleValue> tuples = new Dictionary<string, dFTupleValue>();

            for (int i = 0; i <= (addrsarr.Length) - 1; i++)
            {
                // Text that is not an integer becomes row 0.
                row = int.TryParse(addrsarr[i], out row)
                    ? row
                    : 0;
                // Prefixing "" turns an empty cell's null Value2 into an empty string.
                cell = (string) ("" + sheetCells.Cells[row, 1].Value2);
                isComment = cell.Equals("Comment");
                // The first column text starts the de-duplication key, so a "Comment" row and a
                // value row for the same members stay separate entries.
                Ucomment = cell;
                TupleKey = "";
                var loopTo = dFDims.Count - 1;
                // Label columns run from 2 to dFDims.Count - 1; with 5 dimensions, columns 2 to 4
                // are read.
                for (int j = 2;
                    j <= loopTo;
                    j++)
                {
                    dim = (string) ("" + sheetCells.Cells[1, j].Value2);
                    cell = (string) ("" + sheetCells.Cells[row, j].Value2);
                    // Find searches the table's primary key; any unresolved label clears the key
                    // and ends the loop, so the row is skipped.
                    row1 = baseMembers[dim].Rows.Find(cell);
                    if (row1 == null)
                    {
                        TupleKey = "";
                        break;
                    }

                    // A time member adds two parts, e.g. "Period=<DateValue>;_Time_=<MemberId>;",
                    // while other dimensions add only their MemberId.
                    if (dFDims[dim].ToString().Equals("Time"))
                    {
                        DateValue = row1["DateValue"].ToString();
                        MemberId = row1["MemberId"].ToString();
                        Ucomment += "~" + DateValue;
                        TupleKey = TupleKey + dim + "=" + DateValue + ";";
                        TupleKey = TupleKey + "_Time_=" + MemberId + ";";
                    }
                    else
                    {
                        MemberId = row1["MemberId"].ToString();
                        Ucomment += "~" + MemberId;
                        TupleKey = TupleKey + dim + "=" + MemberId + ";";
                    }
                }

                if (!TupleKey.Equals(""))
                {
                    // Only a result of 0 is treated as writable; every other result skips the row.
                    int U = dFClientFunctions.isTupleReadOnly(TupleKey, timehierarchy, 1, 0, dFPerms.DimWrites, dFPerms.ValidatedDimWrites, dFPerms.ScenarioDimLabel, dFPerms.DataLocks, dFPerms.LockedScenarios, dFPerms.ValidatedLockedDimWrites);
                    if (U == 0)
                    {
                        // The value sits in column dFDims.Count, and its timestamp is read two
                        // columns further right.
                        cell = "" + Convert.ToString((object)sheetCells.Cells[row, dFDims.Count].Value2, CultureInfo.InvariantCulture);
                        Ticks = (long) Convert.ToDateTime("" + sheetCells.Cells[row, dFDims.Count + 2].Value2).Ticks;
                        TupleComment = "";
                        Tuple = new dFTupleValue();
                        Tuple.Key = TupleKey;
                        Tuple.isComment = isComment;
                        if (isComment == true)
                        {
                            TupleComment = cell;
                            Tuple.Text = TupleComment;
                        }
                        else if (!decimal.TryParse(cell, NumberStyles.Float, CultureInfo.InvariantCulture, out val))
                        {
                            // Value rows whose text is not a decimal are skipped and never reach
                            // the job.
                            continue;
                        }
                        else
                        {
                            Tuple.Value = val;
                        }

                        if (tuples.ContainsKey(Ucomment))
                        {
                            // When the same key appears again, the entry with the smaller tick
                            // count wins; equal ticks let the later row replace the earlier one.
                            if (Ticks <= tuples[Ucomment].Ticks)
                            {
                                Tuple.Ticks = Ticks;
                                tuples[Ucomment] = Tuple;
                            }
                        }
                        else
                        {
                            Tuple.Ticks = Ticks;
                            tuples.Add(Ucomment, Tuple);
                        }
                    }
                }
            }

            if (tuples.Count > 0)
            {
                string comments = "";
                string tuplestr = "";
                int loadType;
                string data;
                foreach (dFTupleValue tupl in tuples.Values)
                {
                    if (tupl.isComment)
                    {
                        // Comment text is XML-escaped, while numeric values are written with
                        // decimal's default formatting.
                        comments = comments + "<data tuple=\"" + tupl.Key + "\">" + SecurityElement.Escape(tupl.Text) + "</data>";
                    }
                    else
                    {
                        tuplestr = tuplestr + "<data tuple=\"" + tupl.Key + "\">" + tupl.Value + "</data>";
                    }
                }

                // loadType is a sum: 1 for values, 2 for comments, 3 for both; because tuples is
                // non-empty, it ends between 1 and 3.
                loadType = 0;
                if (!tuplestr.Equals(""))
                {
                    loadType = 1;
                }

                if (!comments.Equals(""))
                {
                    loadType = loadType + 2;
                }

                data = "";
                // The job carries model, load type and time settings as attributes, with values
                // and comments in separate child elements.
                data = data + "<job label=\"senddata\" model=\"" + model + "\" loadtype=\"" + loadType.ToString() + "\" timedimension=\"" + timedim + "\" timehierarchy=\"" + timehierarchy + "\">";
                data = data + "<tuples>" + tuplestr + "</tuples>";
                data = data + "<comments>" + comments + "</comments>";
                data = data + "</job>";
                // Refreshes the workflow monitor icon before the request is submitted.
                dFGlobals.dFRibbon.rbtWorkflowMonitor.Image = dFGlobals.GetWorkflowImage();
                dFWSActions.SubmitRequest(dFGlobals.dFApplications[dFGlobals.dFCurrentApplication], model, "SENDDATA", "", data);
                this.Application.Cursor = Excel.XlMousePointer.xlDefault;
            }
            else
            {
                // This also covers rows dropped for unresolved labels or unparseable values, not
                // only locked or read-only data.
                DialogResult U = MessageBox.Show("Unable to Rollback Value! Data is either Locked or Readonly.", "Audit Rollback", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                this.Application.Cursor = Excel.XlMousePointer.xlDefault;
                return;
            }

            // Reached only after a submission, since the empty branch returns first.
            dFGlobals.dFRibbon.Invalidate();
        }
    }
}
