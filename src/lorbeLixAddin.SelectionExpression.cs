/*
 * Builds a semicolon-separated filter string that identifies one data point for a worksheet row,
 * as pairs of dimension and hierarchy-qualified member. Members come from three sources in turn:
 * axis cells, point-of-view cells, and the current view's slicer for any remaining model
 * dimension. Each cell label is resolved through the ribbon's FindMemberLite. Time members are
 * also looked up in the cached DIMENSIONMEMBERS table to obtain their DateValue. An empty return
 * means the row cannot be resolved.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Net.Http;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Security.Permissions;
using System.Dynamic;
using System.IO.Compression;
using Microsoft.Identity.Client;
using Excel = Microsoft.Office.Interop.Excel;

namespace pelroNix
{
    [global::System.Security.Permissions.PermissionSet(global::System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    public sealed partial class lorbeLixAddin : Microsoft.Office.Tools.AddInBase
    {
        /// <summary>
        /// mAxesDimensions and mPOVDimensions are read both by position and by key: each value is a
        /// string array holding the dimension name and an optional reference. mUnitMemberLabel is
        /// only overwritten when a member of the view's dFTDVDimension is matched.
        /// </summary>
        private string BuildSelectionExpression(string mModel, dFCurrentView mCurrentView, Excel.Range mRow, string[] mQuery, OrderedDictionary mPOVDimensions, OrderedDictionary mAxesDimensions, int mCols, int mRight, ref string mUnitMemberLabel)
        {
            // Pieces are appended in the form "Dimension=Hierarchy.MemberId;". For example,
            // dimension Account, hierarchy H1 and member id 42 give "Account=H1.42;".
            string mFilter = "";
            string mOut;
            string mRef;
            string mDim;
            string[] mDimArray;
            // mQuery[0] gives the worksheet row of the POV cells and mQuery[1] the worksheet
            // column of the axis labels. Both are converted to offsets inside mRow below.
            int mRowStart = Convert.ToInt32(mQuery[0]);
            int mRowEnd = Convert.ToInt32(mQuery[1]);
            dFMemberLite mMemberQ;
            DataRow mRow_;
            // Axis entries start at offset 2, so the dimension for mCol is entry mCol - 2. When
            // mCols is 2 or less, this loop does nothing.
            for (int mCol = 2; mCol < mCols; mCol++)
            {
                // Row mCol of the range is read, in the column at worksheet column mQuery[1] made
                // relative to the range's first column. The empty-string concatenation turns a
                // null Value2 into "".
                mOut = "" + mRow.Cells[mCol, mRowEnd - mRow.Column + 1].Value2;
                if (String.IsNullOrWhiteSpace(mOut))
                {
                    // A single blank axis label makes the whole row unusable, so no partial filter
                    // is returned.
                    return "";
                }
                mOut = mOut.Trim();
                mDimArray = (string[])mAxesDimensions[mCol - 2];
                mDim = mDimArray[0];
                if (mDimArray.Length > 1)
                {
                    mRef = mDimArray[1];
                }
                else
                {
                    mRef = "";
                }
                mMemberQ = new dFMemberLite();
                // FindMemberLite fills mMemberQ in place and reports whether the label matched. An
                // unmatched axis label aborts with "".
                if (Helpers.AddinHost.Wrapper.AddinRibbon.FindMemberLite(mDim, mRef, mOut, mMemberQ))
                {
                    if (mDim == mCurrentView.dFTimeDimension)
                    {
                        // Rows.Find needs the primary key of the DIMENSIONMEMBERS table for this
                        // dimension and hierarchy. The member label is used as that key.
                        mRow_ = dFGlobals.GetApplicationData("DIMENSIONMEMBERS", mDim + "." + mMemberQ.Hierarchy).Rows.Find(mMemberQ.Label);
                        if (mRow_ == null)   // vis Time dimension - not relevant to UnitDimension
                        {
                            return "";
                        }
                        else
                        {
                            // Time contributes two pairs: the dimension keyed by DateValue, and a
                            // "_Time_" pair keyed by member id. For example, hierarchy FY,
                            // DateValue D and id 7 give "Time=FY.D;_Time_=FY.7;".
                            mFilter = mFilter + mDim + "=" + mMemberQ.Hierarchy + "." + mRow_["DateValue"].ToString() + ";" +
                                "_Time_=" + mMemberQ.Hierarchy + "." + mMemberQ.MemberId + ";";
                        }
                    }
                    else
                    {
                        if (mDim == mCurrentView.dFTDVDimension)
                        {
                            // Only the last matched member of the TDV dimension is kept for the
                            // caller.
                            mUnitMemberLabel = mMemberQ.Label;
                        }
                        mFilter = mFilter + mDim + "=" + mMemberQ.Hierarchy + "." + mMemberQ.MemberId + ";";
                    }
                }
                else
                {
                    return "";
                }
            }
            #region MODEL VERTICALDIMENSION LOOP
            // Should never be a case in Formula points where VerticalDimension did not exist. Unless MODELDIMENSIONS sheet in a zallaNor model was incorrect.
            if (mFilter != "")
            {
                // This loop runs only when the axis loop added something. POV cells sit in the
                // worksheet row mQuery[0], at range columns 1 to mRight - 2, matched to POV entry
                // mCol - 1.
                for (int mCol = 1; mCol < mRight - 1; mCol++)
                {
                    // The row offset mRowStart - mRow.Row + 1 converts worksheet row mQuery[0]
                    // into a 1-based row inside mRow.
                    mOut = "" + mRow.Cells[mRowStart - mRow.Row + 1, mCol].Value2;

                    if (String.IsNullOrWhiteSpace(mOut))
                    {
                        return "";
                    }
                    mOut = mOut.Trim();

                    mDimArray = (string[])mPOVDimensions[mCol - 1];
                    mDim = mDimArray[0];
                    if (mDimArray.Length > 1)
                    {
                        mRef = mDimArray[1];
                    }
                    else
                    {
                        mRef = "";
                    }
                    mMemberQ = new dFMemberLite();
                    if (Helpers.AddinHost.Wrapper.AddinRibbon.FindMemberLite(mDim, mRef, mOut, mMemberQ))
                    {
                        if (mDim == mCurrentView.dFTimeDimension)
                        {
                            mRow_ = dFGlobals.GetApplicationData("DIMENSIONMEMBERS", mDim + "." + mMemberQ.Hierarchy).Rows.Find(mMemberQ.Label);
                            if (mRow_ == null)   // vis Time dimension - not relevant to UnitDimension
                            {
                                return "";
                            }
                            else
                            {
                                mFilter = mFilter + mDim + "=" + mMemberQ.Hierarchy + "." + mRow_["DateValue"].ToString() + ";" +
                                    "_Time_=" + mMemberQ.Hierarchy + "." + mMemberQ.MemberId + ";";
                            }
                        }
                        else
                        {
                            if (mDim == mCurrentView.dFTDVDimension)
                            {
                                mUnitMemberLabel = mMemberQ.Label;
                            }
                            mFilter = mFilter + mDim + "=" + mMemberQ.Hierarchy + "." + mMemberQ.MemberId + ";";
                        }
                    }
                    else
                    {
                        return "";
                    }
                }
            }
            // Every model dimension not already covered by the POV or the axes is filled from the
            // current view's slicer. This runs even when mFilter is still empty.
            foreach (DataRow mRow__ in dFGlobals.GetApplicationData("MODELDIMENSIONS", mModel).Rows)
            {
                mDim = mRow__["Dimension"].ToString();
                // OrderedDictionary.Contains checks keys, so this test compares dimension names
                // against the dictionary keys.
                if (!mPOVDimensions.Contains(mDim))
                {
                    if (!mAxesDimensions.Contains(mDim))
                    {
                        if (!(mRow__["DimensionType"].ToString() == "Measure"))        // Measure dimension would be in Slicer
                        {
                            mMemberQ = new dFMemberLite();
                            // The first slicer member for the dimension is used. When it cannot be
                            // resolved, the dimension is skipped rather than failing the whole
                            // expression.
                            if (Helpers.AddinHost.Wrapper.AddinRibbon.FindMemberLite(mDim, mCurrentView.Slicer[mDim][0].Hierarchy, mCurrentView.Slicer[mDim][0].Label, mMemberQ))
                            {
                                if (mDim == mCurrentView.dFTimeDimension)
                                {
                                    mRow_ = dFGlobals.GetApplicationData("DIMENSIONMEMBERS", mDim + "." + mMemberQ.Hierarchy).Rows.Find(mMemberQ.Label);
                                    if (mRow_ == null)   // vis Time dimension - not relevant to UnitDimension
                                    {
                                        return "";
                                    }
                                    else
                                    {
                                        mFilter = mFilter + mDim + "=" + mMemberQ.Hierarchy + "." + mRow_["DateValue"].ToString() + ";" +
                                            "_Time_=" + mMemberQ.Hierarchy + "." + mMemberQ.MemberId + ";";
                                    }
                                }
                                else
                                {
                                    mFilter = mFilter + mDim + "=" + mMemberQ.Hierarchy + "." + mMemberQ.MemberId + ";";
                                }
                            }
                        }
                    }
                }
            }
            #endregion MODEL VERTICALDIMENSION LOOP

            // The result can still be empty when no axis entries exist and no slicer member
            // resolves.
            return mFilter;
        }
    }
}
