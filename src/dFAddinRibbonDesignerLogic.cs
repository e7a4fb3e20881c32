/*
 * Reads values out of DataRow objects and drives Excel rendering while reporting progress on a
 * shared process-action form. ConverterHolder keeps one static Instance and reads a dimension name
 * and a leaf flag from rows. RowKeyMapper turns a row's Int64 key column into text and reads a
 * value column as object. ExtractResult and ActionFormUpdater each test
 * dFGlobals.ProcessActionForm for null before writing a status line, then pass tables or the
 * model, range and options to the add-in's actions for output. ActionFormUpdater builds its status
 * text with late-bound calls whose call sites are cached in static fields of ActionFormSites.
 */
namespace pelroNix {
    using System;
    using System.Data;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using Microsoft.CSharp.RuntimeBinder;
    using Microsoft.Office.Interop.Excel;
    using Excel = Microsoft.Office.Interop.Excel;
    using Office = Microsoft.Office.Core;
    using Microsoft.Office.Tools.Ribbon;

    public partial class dFAddinRibbon
    {
        [Serializable]
        internal sealed partial class ConverterHolder
        {
            /// <summary>
            /// The static constructor runs once, before the type is first used, so Instance already
            /// exists when any caller reads it.
            /// </summary>
            static ConverterHolder()
            {
                Instance = new dFAddinRibbon.ConverterHolder();
            }

            /// <summary>
            /// Being public, this constructor also allows instances other than the shared Instance.
            /// </summary>
            public ConverterHolder()
            {
            }

            internal string GetDimension(global::System.Data.DataRow row)
            {
                // The DataRow indexer throws ArgumentException if the table has no Dimension
                // column.
                return row["Dimension"].ToString();
            }

            internal bool IsLeafMemberInt(global::System.Data.DataRow row)
            {
                // Field<object> maps DBNull to null, so a row with no value is treated as not a
                // leaf instead of failing the typed read below.
                if (global::System.Data.DataRowExtensions.Field<object>(row, "isLeafMember") != null)
                {
                    // Field<int> unboxes the stored value, so it throws InvalidCastException when
                    // the column holds Int64. Such columns need IsLeafMemberLong. Only a value of
                    // exactly 1 counts as a leaf; 0, 2 or -1 return false.
                    return global::System.Data.DataRowExtensions.Field<int>(row, "isLeafMember") == 1;
                }
                return false;
            }

            internal bool IsLeafMemberLong(global::System.Data.DataRow row)
            {
                // This is the same null guard as IsLeafMemberInt, for columns typed Int64.
                if (global::System.Data.DataRowExtensions.Field<object>(row, "isLeafMember") != null)
                {
                    // If the column holds a boxed Int32, the unboxing to long throws. A stored 1L
                    // returns true and any other number returns false.
                    return global::System.Data.DataRowExtensions.Field<long>(row, "isLeafMember") == 1L;
                }

                return false;
            }
        }

        private sealed partial class RowKeyMapper
        {
            public RowKeyMapper()
            {
            }

            internal string KeyToString(global::System.Data.DataRow row)
            {
                // Field<long> throws on DBNull, so the key column must hold a non-null Int64. A
                // key of 42 becomes "42".
                return global::System.Data.DataRowExtensions.Field<long>(row, keyColumnName).ToString();
            }

            /// <summary>
            /// Field&lt;object&gt; returns null rather than DBNull.Value for an empty cell, so
            /// callers only need a null test.
            /// </summary>
            internal object GetKeyValue(global::System.Data.DataRow row)
            {
                return global::System.Data.DataRowExtensions.Field<object>(row, valueColumnName);
            }

            /// <summary>
            /// This gives the same result as KeyToString, since both read keyColumnName as long.
            /// </summary>
            internal string KeyToText(global::System.Data.DataRow row)
            {
                return global::System.Data.DataRowExtensions.Field<long>(row, keyColumnName).ToString();
            }

            /// <summary>
            /// This gives the same result as GetKeyValue, since both read valueColumnName and map
            /// DBNull to null.
            /// </summary>
            internal object GetValue(global::System.Data.DataRow row)
            {
                return global::System.Data.DataRowExtensions.Field<object>(row, valueColumnName);
            }
        }

        private sealed partial class ExtractResult
        {
            public ExtractResult()
            {
            }

            internal void RenderExtractResults()
            {
                // The progress form may not be open, so the status update is skipped when the
                // global is null, but rendering still goes ahead.
                if (global::pelroNix.dFGlobals.ProcessActionForm != null)
                {
                    global::pelroNix.dFGlobals.ProcessActionForm.setDescription("Rendering Extract Results", false);
                }

                // The data manager's model is passed along with both tables, and output is
                // anchored at cell A1.
                global::Helpers.AddinHost.Addin.AddinActions.PopulateExcelRows(global::pelroNix.dFGlobals.DataManagerForm.Model, ValuesTable, CommentsTable, "A1");
            }
        }

        private sealed partial class ActionFormUpdater
        {
            public ActionFormUpdater()
            {
            }

            /// <summary>
            /// This shows "Rendering Worksheet &lt;name&gt;" with false, asks the add-in to render,
            /// then shows "Refreshing Worksheet &lt;name&gt;" with true. The status steps run only
            /// while a progress form exists.
            /// </summary>
            internal void UpdateActionForm()
            {
                if (global::pelroNix.dFGlobals.ProcessActionForm != null)
                {
                    // Each call site is created on first use and kept in a static field, so
                    // binding work is done once and later calls reuse the cached site.
                    if (dFAddinRibbon.ActionFormSites.DescriptionSite == null)
                    {
                        // The result of setDescription is discarded. The three arguments are the
                        // form receiver (its compile-time type is used), the dynamic text, and a
                        // constant bool.
                        CSharpBinderFlags flags = CSharpBinderFlags.ResultDiscarded;
                        string name = "setDescription";
                        Type type = typeof(dFAddinRibbon);
                        CSharpArgumentInfo[] array = new CSharpArgumentInfo[3];
                        array[0] = CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null);
                        array[1] = CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null);
                        array[2] = CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null);
                        dFAddinRibbon.ActionFormSites.DescriptionSite = CallSite<Action<CallSite, frmProcessAction, object, bool>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.InvokeMember(flags, name, null, type, array));
                    }

                    Action<CallSite, frmProcessAction, object, bool> target = dFAddinRibbon.ActionFormSites.DescriptionSite.Target;
                    CallSite<Action<CallSite, frmProcessAction, object, bool>> callSite = dFAddinRibbon.ActionFormSites.DescriptionSite;
                    frmProcessAction processActionForm = global::pelroNix.dFGlobals.ProcessActionForm;
                    // This site performs '+' on a constant string and a dynamic operand at run
                    // time, so the concatenation result is typed object.
                    if (dFAddinRibbon.ActionFormSites.DescriptionConcatSite == null)
                    {
                        CSharpBinderFlags flags2 = CSharpBinderFlags.None;
                        global::System.Linq.Expressions.ExpressionType operation = global::System.Linq.Expressions.ExpressionType.Add;
                        Type type2 = typeof(dFAddinRibbon);
                        CSharpArgumentInfo[] array2 = new CSharpArgumentInfo[2];
                        array2[0] = CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null);
                        array2[1] = CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null);
                        dFAddinRibbon.ActionFormSites.DescriptionConcatSite = CallSite<Func<CallSite, string, object, object>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.BinaryOperation(flags2, operation, type2, array2));
                    }

                    Func<CallSite, string, object, object> target2 = dFAddinRibbon.ActionFormSites.DescriptionConcatSite.Target;
                    CallSite<Func<CallSite, string, object, object>> callSite2 = dFAddinRibbon.ActionFormSites.DescriptionConcatSite;
                    string arg = "Rendering Worksheet ";
                    // ActiveSheetAccessor returns an untyped object, so Name is read through a
                    // late-bound member lookup.
                    if (dFAddinRibbon.ActionFormSites.SheetNameSite == null)
                    {
                        CSharpBinderFlags flags3 = CSharpBinderFlags.None;
                        string name2 = "Name";
                        Type type3 = typeof(dFAddinRibbon);
                        CSharpArgumentInfo[] array3 = new CSharpArgumentInfo[1];
                        array3[0] = CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null);
                        dFAddinRibbon.ActionFormSites.SheetNameSite = CallSite<Func<CallSite, object, object>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.GetMember(flags3, name2, type3, array3));
                    }

                    // The active sheet is fetched first, then its Name is read and appended to the
                    // prefix, and the result is passed to setDescription with false. For an active
                    // sheet named Sheet1 the form shows "Rendering Worksheet Sheet1".
                    target.Invoke(callSite, processActionForm, target2.Invoke(callSite2, arg, dFAddinRibbon.ActionFormSites.SheetNameSite.Target(dFAddinRibbon.ActionFormSites.SheetNameSite, global::Helpers.ActiveSheetAccessor.Invoke(global::Helpers.AddinHost.Addin.Application))), false);
                }

                // This runs whether or not a progress form exists. model, range, options and
                // refresh are fields of this class, passed through unchanged.
                global::Helpers.AddinHost.Addin.AddinActions.ExcelRenderResults(model, range, options, refresh);
                // The global is read again after rendering, and this block uses its own cached
                // sites, separate from those used before rendering.
                if (dFGlobals.ProcessActionForm != null)
                {
                    if (dFAddinRibbon.ActionFormSites.RefreshDescriptionSite == null)
                    {
                        CSharpBinderFlags flags4 = CSharpBinderFlags.ResultDiscarded;
                        string name3 = "setDescription";
                        Type type4 = typeof(dFAddinRibbon);
                        CSharpArgumentInfo[] array4 = new CSharpArgumentInfo[3];
                        array4[0] = CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null);
                        array4[1] = CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null);
                        array4[2] = CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null);
                        dFAddinRibbon.ActionFormSites.RefreshDescriptionSite = CallSite<Action<CallSite, frmProcessAction, object, bool>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.InvokeMember(flags4, name3, null, type4, array4));
                    }

                    Action<CallSite, frmProcessAction, object, bool> target3 = dFAddinRibbon.ActionFormSites.RefreshDescriptionSite.Target;
                    CallSite<Action<CallSite, frmProcessAction, object, bool>> callSite3 = dFAddinRibbon.ActionFormSites.RefreshDescriptionSite;
                    frmProcessAction processActionForm2 = global::pelroNix.dFGlobals.ProcessActionForm;
                    if (dFAddinRibbon.ActionFormSites.RefreshConcatSite == null)
                    {
                        CSharpBinderFlags flags5 = CSharpBinderFlags.None;
                        global::System.Linq.Expressions.ExpressionType operation2 = global::System.Linq.Expressions.ExpressionType.Add;
                        Type type5 = typeof(dFAddinRibbon);
                        CSharpArgumentInfo[] array5 = new CSharpArgumentInfo[2];
                        array5[0] = CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null);
                        array5[1] = CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null);
                        dFAddinRibbon.ActionFormSites.RefreshConcatSite = CallSite<Func<CallSite, string, object, object>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.BinaryOperation(flags5, operation2, type5, array5));
                    }

                    Func<CallSite, string, object, object> target4 = dFAddinRibbon.ActionFormSites.RefreshConcatSite.Target;
                    CallSite<Func<CallSite, string, object, object>> callSite4 = dFAddinRibbon.ActionFormSites.RefreshConcatSite;
                    string arg2 = "Refreshing Worksheet ";
                    // The sheet name is looked up again here, so the refresh message uses
                    // whichever sheet is active after rendering.
                    if (dFAddinRibbon.ActionFormSites.RefreshSheetNameSite == null)
                    {
                        CSharpBinderFlags flags6 = CSharpBinderFlags.None;
                        string name4 = "Name";
                        Type type6 = typeof(dFAddinRibbon);
                        CSharpArgumentInfo[] array6 = new CSharpArgumentInfo[1];
                        array6[0] = CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null);
                        dFAddinRibbon.ActionFormSites.RefreshSheetNameSite = CallSite<Func<CallSite, object, object>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.GetMember(flags6, name4, type6, array6));
                    }

                    // For Sheet1 the text becomes "Refreshing Worksheet Sheet1" and is sent with
                    // true instead of false.
                    target3.Invoke(callSite3, processActionForm2, target4.Invoke(callSite4, arg2, dFAddinRibbon.ActionFormSites.RefreshSheetNameSite.Target(dFAddinRibbon.ActionFormSites.RefreshSheetNameSite, global::Helpers.ActiveSheetAccessor.Invoke(global::Helpers.AddinHost.Addin.Application))), true);
                }
            }
        }
    }
}
