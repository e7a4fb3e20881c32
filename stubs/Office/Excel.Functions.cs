// Stand-in for the host (Excel), not the real Microsoft.Office.Interop.Excel API.
// Worksheet functions of automation add-ins: when a cell "=NAME(arg, ...)" is calculated and the
// host registered NAME, the function is called with the cell as Application.Caller; a reference
// argument arrives as a Range, which in Excel reaches .NET as a COM object (__ComObject), a
// missing one as Missing. A function that throws gives #VALUE!, as in Excel.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Excel
{
    // A Range handed to a worksheet function, named as Excel's ranges are when they reach .NET.
    public sealed class __ComObject : Range
    {
        internal __ComObject(Worksheet sheet, Area[] areas) : base(sheet, areas) { }
    }

    internal static class Udf
    {
        static readonly Regex Call = new Regex(@"^\s*=?\s*([A-Za-z_][\w.]*)\s*\((.*)\)\s*$", RegexOptions.Singleline);

        // The value of a registered function's formula in cell (r, c) (r 0: evaluated by a macro), or NoValue when the formula is no such call.
        internal static object Evaluate(Worksheet sheet, int r, int c, string formula)
        {
            var m = Call.Match(formula);
            var function = m.Success ? sheet.Application.Function(m.Groups[1].Value) : null;
            if (function == null) return _Worksheet.NoValue;
            var args = Split(m.Groups[2].Value).Select(a => Argument(sheet, a)).ToArray();
            object caller = sheet.Application.Caller;
            if (r > 0) sheet.Application.Caller = new __ComObject(sheet, new[] { new Area(r, c, r, c) });   // r 0: a macro's Evaluate, no cell
            try { return Ref.Normalize(function(args)); }
            catch (Exception) { return "#VALUE!"; }
            finally { sheet.Application.Caller = caller; }
        }

        // Arguments at the top level of the list (commas inside quotes or parentheses belong to an argument).
        static IEnumerable<string> Split(string list)
        {
            if (list.Trim() == "") yield break;
            int depth = 0, start = 0;
            bool quoted = false;
            for (int i = 0; i < list.Length; i++)
            {
                char ch = list[i];
                if (ch == '"') quoted = !quoted;
                else if (!quoted && ch == '(') depth++;
                else if (!quoted && ch == ')') depth--;
                else if (!quoted && depth == 0 && ch == ',') { yield return list.Substring(start, i - start).Trim(); start = i + 1; }
            }
            yield return list.Substring(start).Trim();
        }

        static object Argument(Worksheet sheet, string a)
        {
            if (a == "") return Type.Missing;
            var parsed = Ref.Parse(a);
            if (parsed != null)
            {
                var target = parsed.Sheet == null ? sheet : sheet.Workbook.FindSheet(parsed.Sheet);
                if (target != null) return new __ComObject(target, parsed.Areas.ToArray());
            }
            var value = sheet.EvalSimple(a);
            return value == _Worksheet.NoValue ? a : value;
        }
    }
}
