// Stand-in for the host (Excel), not the real Microsoft.Office.Interop.Excel API.
// Internal helpers behind the stand-in: cell references (A1 and R1C1), the in-memory cell
// store and cell formats, number formatting for Range.Text. Written from the add-in's needs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Excel
{
    internal struct Area
    {
        public int R1, C1, R2, C2;
        public Area(int r1, int c1, int r2, int c2) { R1 = Math.Min(r1, r2); C1 = Math.Min(c1, c2); R2 = Math.Max(r1, r2); C2 = Math.Max(c1, c2); }
        public int Rows => R2 - R1 + 1;
        public int Cols => C2 - C1 + 1;
        public long Size => (long)Rows * Cols;
        public bool Contains(int r, int c) => r >= R1 && r <= R2 && c >= C1 && c <= C2;
        public bool EntireRows => C1 == 1 && C2 == Ref.MaxCols;
        public bool EntireCols => R1 == 1 && R2 == Ref.MaxRows;
        public Area? Intersect(Area o)
        {
            int r1 = Math.Max(R1, o.R1), c1 = Math.Max(C1, o.C1), r2 = Math.Min(R2, o.R2), c2 = Math.Min(C2, o.C2);
            return r1 <= r2 && c1 <= c2 ? new Area(r1, c1, r2, c2) : (Area?)null;
        }
    }

    // One parsed reference: an optional sheet name (null = the context sheet) and its areas.
    internal sealed class ParsedRef
    {
        public string Sheet;
        public string Book;
        public List<Area> Areas = new List<Area>();
    }

    internal static class Ref
    {
        public const int MaxRows = 1048576, MaxCols = 16384;

        public static bool IsMissing(object o) => o == null || o is System.Reflection.Missing;

        public static string ColName(int c)
        {
            var sb = new StringBuilder();
            for (; c > 0; c = (c - 1) / 26) sb.Insert(0, (char)('A' + (c - 1) % 26));
            return sb.ToString();
        }

        public static int ColIndex(string letters)
        {
            int c = 0;
            foreach (char ch in letters.ToUpperInvariant()) c = c * 26 + (ch - 'A' + 1);
            return c;
        }

        public static string QuoteSheet(string name) =>
            Regex.IsMatch(name, @"^[A-Za-z_][A-Za-z0-9_.]*$") && !Regex.IsMatch(name, @"^[A-Za-z]{1,3}\d+$") ? name : "'" + name.Replace("'", "''") + "'";

        static readonly Regex SheetPrefix = new Regex(@"^(?:\[(?<book>[^\]]+)\])?(?<sheet>'(?:[^']|'')+'|[^'!:,\s]+)!", RegexOptions.Compiled);
        static readonly Regex A1Area = new Regex(@"^\$?(?<c1>[A-Za-z]{1,3})\$?(?<r1>\d+)(?::\$?(?<c2>[A-Za-z]{1,3})\$?(?<r2>\d+))?$|^\$?(?<cc1>[A-Za-z]{1,3}):\$?(?<cc2>[A-Za-z]{1,3})$|^\$?(?<rr1>\d+):\$?(?<rr2>\d+)$", RegexOptions.Compiled);
        static readonly Regex R1C1Area = new Regex(@"^(?<a>R(?:\[-?\d+\]|\d+)?C(?:\[-?\d+\]|\d+)?)(?::(?<b>R(?:\[-?\d+\]|\d+)?C(?:\[-?\d+\]|\d+)?))?$|^(?<ra>R(?:\[-?\d+\]|\d+)?)(?::(?<rb>R(?:\[-?\d+\]|\d+)?))?$|^(?<ca>C(?:\[-?\d+\]|\d+)?)(?::(?<cb>C(?:\[-?\d+\]|\d+)?))?$", RegexOptions.Compiled | RegexOptions.IgnoreCase);

        static string StripSheet(ref string text, out string book)
        {
            book = null;
            var m = SheetPrefix.Match(text);
            if (!m.Success) return null;
            text = text.Substring(m.Length);
            if (m.Groups["book"].Success) book = m.Groups["book"].Value;
            string s = m.Groups["sheet"].Value;
            return s.StartsWith("'") ? s.Substring(1, s.Length - 2).Replace("''", "'") : s;
        }

        // Parses "A1", "$A$1:$B$2", "A:C", "1:3", "Sheet1!A1,Sheet1!B2", "'My Sheet'!A1" and,
        // when r1c1 is set, "R1C1", "R[1]C[-1]:R2C3", "R3", "C2" (relative to baseRow/baseCol).
        public static ParsedRef Parse(string text, bool r1c1 = false, int baseRow = 1, int baseCol = 1)
        {
            if (string.IsNullOrWhiteSpace(text)) return null;
            text = text.Trim();
            if (text.StartsWith("=")) text = text.Substring(1).Trim();
            var result = new ParsedRef();
            foreach (string raw in SplitTopLevel(text, ','))
            {
                string part = raw.Trim();
                string sheet = StripSheet(ref part, out string book);
                if (sheet != null)
                {
                    if (result.Sheet != null && !string.Equals(result.Sheet, sheet, StringComparison.OrdinalIgnoreCase)) return null;
                    result.Sheet = sheet; result.Book = book;
                }
                Area? a = r1c1 ? ParseR1C1Area(part, baseRow, baseCol) : ParseA1Area(part);
                if (a == null) return null;
                result.Areas.Add(a.Value);
            }
            return result.Areas.Count > 0 ? result : null;
        }

        static IEnumerable<string> SplitTopLevel(string text, char sep)
        {
            int start = 0; bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '\'') quoted = !quoted;
                else if (text[i] == sep && !quoted) { yield return text.Substring(start, i - start); start = i + 1; }
            }
            yield return text.Substring(start);
        }

        public static Area? ParseA1Area(string s)
        {
            var m = A1Area.Match(s.Trim());
            if (!m.Success) return null;
            if (m.Groups["c1"].Success)
            {
                int c1 = ColIndex(m.Groups["c1"].Value), r1 = int.Parse(m.Groups["r1"].Value);
                int c2 = m.Groups["c2"].Success ? ColIndex(m.Groups["c2"].Value) : c1, r2 = m.Groups["r2"].Success ? int.Parse(m.Groups["r2"].Value) : r1;
                return Valid(r1, c1) && Valid(r2, c2) ? new Area(r1, c1, r2, c2) : (Area?)null;
            }
            if (m.Groups["cc1"].Success)
            {
                int c1 = ColIndex(m.Groups["cc1"].Value), c2 = ColIndex(m.Groups["cc2"].Value);
                return Valid(1, c1) && Valid(1, c2) ? new Area(1, c1, MaxRows, c2) : (Area?)null;
            }
            int rr1 = int.Parse(m.Groups["rr1"].Value), rr2 = int.Parse(m.Groups["rr2"].Value);
            return Valid(rr1, 1) && Valid(rr2, 1) ? new Area(rr1, 1, rr2, MaxCols) : (Area?)null;
        }

        static bool Valid(int r, int c) => r >= 1 && r <= MaxRows && c >= 1 && c <= MaxCols;

        static int Part(string token, int baseValue)
        {
            // token like "R[2]", "R5", "R"; returns the absolute index.
            if (token.Length <= 1) return baseValue;
            string rest = token.Substring(1);
            return rest.StartsWith("[") ? baseValue + int.Parse(rest.Trim('[', ']')) : int.Parse(rest);
        }

        static Area? ParseR1C1Area(string s, int br, int bc)
        {
            var m = R1C1Area.Match(s.Trim());
            if (!m.Success) return null;
            if (m.Groups["a"].Success)
            {
                var p1 = Cell(m.Groups["a"].Value, br, bc);
                var p2 = m.Groups["b"].Success ? Cell(m.Groups["b"].Value, br, bc) : p1;
                return Valid(p1.r, p1.c) && Valid(p2.r, p2.c) ? new Area(p1.r, p1.c, p2.r, p2.c) : (Area?)null;
            }
            if (m.Groups["ra"].Success)
            {
                int r1 = Part(m.Groups["ra"].Value, br);
                int r2 = m.Groups["rb"].Success ? Part(m.Groups["rb"].Value, br) : r1;
                return Valid(r1, 1) && Valid(r2, 1) ? new Area(r1, 1, r2, MaxCols) : (Area?)null;
            }
            int c1 = Part(m.Groups["ca"].Value, bc);
            int c2 = m.Groups["cb"].Success ? Part(m.Groups["cb"].Value, bc) : c1;
            return Valid(1, c1) && Valid(1, c2) ? new Area(1, c1, MaxRows, c2) : (Area?)null;
        }

        static (int r, int c) Cell(string rc, int br, int bc)
        {
            int ci = rc.IndexOfAny(new[] { 'C', 'c' }, 1);
            return (Part(rc.Substring(0, ci), br), Part(rc.Substring(ci), bc));
        }

        public static string A1(int r, int c, bool absRow, bool absCol) => (absCol ? "$" : "") + ColName(c) + (absRow ? "$" : "") + r;

        public static string FormatA1(Area a, bool absRow = true, bool absCol = true)
        {
            string ar = absRow ? "$" : "", ac = absCol ? "$" : "";
            if (a.EntireRows) return ar + a.R1 + ":" + ar + a.R2;
            if (a.EntireCols) return ac + ColName(a.C1) + ":" + ac + ColName(a.C2);
            string first = A1(a.R1, a.C1, absRow, absCol);
            return a.R1 == a.R2 && a.C1 == a.C2 ? first : first + ":" + A1(a.R2, a.C2, absRow, absCol);
        }

        static string R(char k, int v, bool abs, int b) => abs ? k.ToString() + v : v == b ? k.ToString() : k + "[" + (v - b) + "]";

        public static string FormatR1C1(Area a, bool absRow = true, bool absCol = true, int br = 1, int bc = 1)
        {
            if (a.EntireRows) { string x = R('R', a.R1, absRow, br); return a.R1 == a.R2 ? x : x + ":" + R('R', a.R2, absRow, br); }
            if (a.EntireCols) { string x = R('C', a.C1, absCol, bc); return a.C1 == a.C2 ? x : x + ":" + R('C', a.C2, absCol, bc); }
            string f = R('R', a.R1, absRow, br) + R('C', a.C1, absCol, bc);
            return a.R1 == a.R2 && a.C1 == a.C2 ? f : f + ":" + R('R', a.R2, absRow, br) + R('C', a.C2, absCol, bc);
        }

        // Reference tokens inside a formula (outside string literals).
        static readonly Regex A1Token = new Regex(@"(?<![\w.\]])(?<pre>(?:\[[^\]]+\])?(?:'(?:[^']|'')+'|[A-Za-z_][\w.]*)!)?(?<ref>\$?[A-Za-z]{1,3}\$?\d+(?::\$?[A-Za-z]{1,3}\$?\d+)?|\$?[A-Za-z]{1,3}:\$?[A-Za-z]{1,3}|\$?\d+:\$?\d+)(?![\w(!])", RegexOptions.Compiled);
        static readonly Regex R1C1Token = new Regex(@"(?<![\w.\]])(?<pre>(?:\[[^\]]+\])?(?:'(?:[^']|'')+'|[A-Za-z_][\w.]*)!)?(?<ref>R(?:\[-?\d+\]|\d+)?C(?:\[-?\d+\]|\d+)?(?::R(?:\[-?\d+\]|\d+)?C(?:\[-?\d+\]|\d+)?)?|R(?:\[-?\d+\]|\d+)(?::R(?:\[-?\d+\]|\d+))?|C(?:\[-?\d+\]|\d+)(?::C(?:\[-?\d+\]|\d+))?)(?![\w(!])", RegexOptions.Compiled);
        static readonly Regex A1Piece = new Regex(@"(?<ac>\$?)(?<c>[A-Za-z]{1,3})(?<ar>\$?)(?<r>\d+)|(?<ac2>\$?)(?<c2>[A-Za-z]{1,3})$|^(?<ar2>\$?)(?<r2>\d+)", RegexOptions.Compiled);

        static string MapOutsideStrings(string formula, Regex token, MatchEvaluator eval)
        {
            var sb = new StringBuilder();
            int i = 0;
            while (i < formula.Length)
            {
                int q = formula.IndexOf('"', i);
                string chunk = q < 0 ? formula.Substring(i) : formula.Substring(i, q - i);
                sb.Append(token.Replace(chunk, eval));
                if (q < 0) break;
                int end = formula.IndexOf('"', q + 1);
                while (end >= 0 && end + 1 < formula.Length && formula[end + 1] == '"') end = formula.IndexOf('"', end + 2);
                if (end < 0) { sb.Append(formula.Substring(q)); break; }
                sb.Append(formula, q, end - q + 1);
                i = end + 1;
            }
            return sb.ToString();
        }

        // A1 formula text -> R1C1 text relative to (row, col); "$" parts become absolute.
        public static string A1ToR1C1(string formula, int row, int col) => MapOutsideStrings(formula, A1Token, m =>
        {
            var parts = m.Groups["ref"].Value.Split(':');
            var outParts = new List<string>();
            bool rowsOnly = Regex.IsMatch(parts[0], @"^\$?\d+$"), colsOnly = Regex.IsMatch(parts[0], @"^\$?[A-Za-z]+$");
            foreach (var p in parts)
            {
                if (rowsOnly) { bool abs = p.StartsWith("$"); outParts.Add(R('R', int.Parse(p.TrimStart('$')), abs, row)); continue; }
                if (colsOnly) { bool abs = p.StartsWith("$"); int cc = ColIndex(p.TrimStart('$')); if (cc > MaxCols) return m.Value; outParts.Add(R('C', cc, abs, col)); continue; }
                var pm = Regex.Match(p, @"^(\$?)([A-Za-z]{1,3})(\$?)(\d+)$");
                int c = ColIndex(pm.Groups[2].Value), r = int.Parse(pm.Groups[4].Value);
                if (c > MaxCols || r > MaxRows || r < 1) return m.Value;
                outParts.Add(R('R', r, pm.Groups[3].Value == "$", row) + R('C', c, pm.Groups[1].Value == "$", col));
            }
            return m.Groups["pre"].Value + string.Join(":", outParts);
        });

        // Moves the references of a formula that point into rows (or columns) shifted by an insert
        // (count > 0) or a delete (count < 0) at `at`, for the minor span m1..m2, as Excel does.
        public static string ShiftRefs(string formula, bool ownSheet, string sheetName, bool rows, int at, int count, int m1, int m2) => MapOutsideStrings(formula, A1Token, m =>
        {
            string pre = m.Groups["pre"].Value;
            string preSheet = pre.TrimEnd('!');
            if (preSheet.Contains("]")) preSheet = preSheet.Substring(preSheet.IndexOf(']') + 1);
            if (preSheet.StartsWith("'")) preSheet = preSheet.Substring(1, preSheet.Length - 2).Replace("''", "'");
            if (pre == "" ? !ownSheet : !string.Equals(preSheet, sheetName, StringComparison.OrdinalIgnoreCase)) return m.Value;
            var parts = m.Groups["ref"].Value.Split(':').Select(p => Regex.Match(p, @"^(\$?)([A-Za-z]{0,3})(\$?)(\d*)$")).ToArray();
            int Major(Match p) => rows ? (p.Groups[4].Value == "" ? -1 : int.Parse(p.Groups[4].Value)) : (p.Groups[2].Value == "" ? -1 : ColIndex(p.Groups[2].Value));
            int Minor(Match p) => rows ? (p.Groups[2].Value == "" ? -1 : ColIndex(p.Groups[2].Value)) : (p.Groups[4].Value == "" ? -1 : int.Parse(p.Groups[4].Value));
            if (parts.Any(p => Major(p) < 0) || parts.Any(p => Minor(p) >= 0 && (Minor(p) < m1 || Minor(p) > m2))) return m.Value;
            int n = Math.Abs(count), d2 = at + n - 1, max = rows ? MaxRows : MaxCols;
            var majors = parts.Select(Major).ToArray();
            if (count > 0) majors = majors.Select(x => x >= at ? Math.Min(max, x + n) : x).ToArray();
            else
            {
                // A reference lying wholly inside the deleted span becomes a bare #REF! here, with
                // any sheet prefix dropped, whereas Excel keeps the prefix, as in Sheet2!#REF!.
                if (majors.All(x => x >= at && x <= d2)) return "#REF!";
                if (majors.Length == 1) majors[0] = majors[0] > d2 ? majors[0] - n : majors[0];
                else
                {
                    int lo = Math.Min(majors[0], majors[1]), hi = Math.Max(majors[0], majors[1]);
                    int nlo = lo < at ? lo : lo > d2 ? lo - n : at, nhi = hi > d2 ? hi - n : hi >= at ? at - 1 : hi;
                    majors = majors[0] <= majors[1] ? new[] { nlo, nhi } : new[] { nhi, nlo };
                }
            }
            var rebuilt = parts.Select((p, i) => p.Groups[1].Value + (rows ? p.Groups[2].Value : ColName(majors[i])) + p.Groups[3].Value + (rows ? majors[i].ToString() : p.Groups[4].Value));
            return pre + string.Join(":", rebuilt);
        });

        // R1C1 formula text -> A1 text relative to (row, col).
        public static string R1C1ToA1(string formula, int row, int col) => MapOutsideStrings(formula, R1C1Token, m =>
        {
            var outParts = new List<string>();
            foreach (var p in m.Groups["ref"].Value.Split(':'))
            {
                var pm = Regex.Match(p, @"^(?:R(\[-?\d+\]|\d+)?)?(?:C(\[-?\d+\]|\d+)?)?$", RegexOptions.IgnoreCase);
                bool hasR = p.StartsWith("R", StringComparison.OrdinalIgnoreCase), hasC = p.IndexOf('C') >= 0 || p.IndexOf('c') >= 0;
                string rs = pm.Groups[1].Value, cs = pm.Groups[2].Value;
                int r = rs == "" ? row : rs.StartsWith("[") ? row + int.Parse(rs.Trim('[', ']')) : int.Parse(rs);
                int c = cs == "" ? col : cs.StartsWith("[") ? col + int.Parse(cs.Trim('[', ']')) : int.Parse(cs);
                bool absR = rs != "" && !rs.StartsWith("["), absC = cs != "" && !cs.StartsWith("[");
                if (!Valid(r, 1) || !Valid(1, c)) return m.Value;
                if (hasR && hasC) outParts.Add(A1(r, c, absR, absC));
                else if (hasR) outParts.Add((absR ? "$" : "") + r);
                else outParts.Add((absC ? "$" : "") + ColName(c));
            }
            return m.Groups["pre"].Value + string.Join(":", outParts);
        });

        public static object Normalize(object v)
        {
            switch (v)
            {
                case null: return null;
                case string _: case bool _: case double _: case DateTime _: return v;
                case int _: case long _: case short _: case byte _: case float _: case decimal _: case uint _: case ulong _: case ushort _: case sbyte _:
                    return Convert.ToDouble(v, CultureInfo.InvariantCulture);
                case Enum e: return Convert.ToDouble(e, CultureInfo.InvariantCulture);
                case DBNull _: return null;
                default: return v.ToString();
            }
        }

        // Range.Text: the value shown with its number format (a simple subset of Excel's formats).
        public static string FormatValue(object v, string nf)
        {
            if (v == null) return "";
            if (v is bool b) return b ? "TRUE" : "FALSE";
            if (v is string s) return s;
            double d = v is DateTime dt ? dt.ToOADate() : Convert.ToDouble(v, CultureInfo.InvariantCulture);
            if (string.IsNullOrEmpty(nf) || nf.Equals("General", StringComparison.OrdinalIgnoreCase))
                return v is DateTime dt2 ? dt2.ToString(CultureInfo.CurrentCulture) : General(d);
            if (nf == "@") return v is DateTime dt3 ? dt3.ToString(CultureInfo.CurrentCulture) : General(d);
            string f = Regex.Replace(nf, @"\[(?:Red|Black|Blue|Green|White|Yellow|Magenta|Cyan|Color\s*\d+|\$[^\]]*)\]", "", RegexOptions.IgnoreCase);
            f = Regex.Replace(f, @"_.|\*.", "");
            try
            {
                string bare = Regex.Replace(f, "\"[^\"]*\"", "");
                if (Regex.IsMatch(bare, "[yYdDhHsS]") || Regex.IsMatch(bare, @"(?<![0#])m", RegexOptions.IgnoreCase) && !bare.Contains("0"))
                {
                    // A serial outside the DateTime range falls back to General here, whereas
                    // Excel shows a negative date or time under a date format as a row of # signs.
                    if (d < -657435 || d > 2958465) return General(d);
                    // DateTime.FromOADate does not count Excel's fictitious leap day in 1900, so
                    // serials below 61 show one day earlier here than they do in Excel.
                    return DateTime.FromOADate(d).ToString(DateFormat(f), CultureInfo.CurrentCulture);
                }
                // Number formats go through .NET custom numeric format strings, which share
                // Excel's 0, #, comma, point and percent placeholders but not all of its codes (a
                // ? placeholder is not a digit slot there); and this stub never returns the ####
                // that Excel's Range.Text gives when the column is too narrow for the number.
                return d.ToString(f, CultureInfo.CurrentCulture);
            }
            catch (FormatException) { return General(d); }
        }

        static string General(double d)
        {
            if (d == 0) return "0";
            if (Math.Abs(d) >= 1e11 || Math.Abs(d) < 1e-9) return d.ToString("0.#####E+00", CultureInfo.CurrentCulture);
            return Math.Round(d, Math.Max(0, 10 - (int)Math.Floor(Math.Log10(Math.Abs(d))))).ToString("0.##########", CultureInfo.CurrentCulture);
        }

        static string DateFormat(string f)
        {
            var sb = new StringBuilder();
            bool afterHour = false;
            for (int i = 0; i < f.Length; i++)
            {
                char ch = f[i];
                if (ch == 'm' || ch == 'M')
                {
                    int n = 1; while (i + n < f.Length && char.ToLower(f[i + n]) == 'm') n++;
                    string rest = f.Substring(i + n).TrimStart(' ', ':');
                    bool minutes = n <= 2 && (afterHour || rest.StartsWith("s", StringComparison.OrdinalIgnoreCase));
                    sb.Append(minutes ? 'm' : 'M', n); i += n - 1; afterHour = false; continue;
                }
                if (ch == 'h' || ch == 'H') { afterHour = true; sb.Append(f.IndexOf("AM/PM", StringComparison.OrdinalIgnoreCase) >= 0 ? 'h' : 'H'); continue; }
                if (f.Substring(i).StartsWith("AM/PM", StringComparison.OrdinalIgnoreCase)) { sb.Append("tt"); i += 4; continue; }
                if (ch == 'D') ch = 'd';
                if (ch == 'Y') ch = 'y';
                if (ch == 'S') ch = 's';
                sb.Append(ch);
            }
            return sb.ToString();
        }

        // Excel's default 56-colour palette (RGB), used by ColorIndex and Workbook.Colors.
        public static readonly int[] DefaultPalette =
        {
            0x000000, 0xFFFFFF, 0xFF0000, 0x00FF00, 0x0000FF, 0xFFFF00, 0xFF00FF, 0x00FFFF, 0x800000, 0x008000, 0x000080, 0x808000, 0x800080, 0x008080,
            0xC0C0C0, 0x808080, 0x9999FF, 0x993366, 0xFFFFCC, 0xCCFFFF, 0x660066, 0xFF8080, 0x0066CC, 0xCCCCFF, 0x000080, 0xFF00FF, 0xFFFF00, 0x00FFFF,
            0x800080, 0x800000, 0x008080, 0x0000FF, 0x00CCFF, 0xCCFFFF, 0xCCFFCC, 0xFFFF99, 0x99CCFF, 0xFF99CC, 0xCC99FF, 0xFFCC99, 0x3366FF, 0x33CCCC,
            0x99CC00, 0xFFCC00, 0xFF9900, 0xFF6600, 0x666699, 0x969696, 0x003366, 0x339966, 0x003300, 0x333300, 0x993300, 0x993366, 0x333399, 0x333333
        };

        // RGB (0xRRGGBB) -> Excel colour value (R + G*256 + B*65536).
        public static double ToExcelColor(int rgb) => ((rgb >> 16) & 0xFF) + ((rgb >> 8) & 0xFF) * 256 + (rgb & 0xFF) * 65536;

        // ColorIndex of an Excel colour value: the nearest palette entry (1-56).
        public static int NearestIndex(object color)
        {
            int c = Convert.ToInt32(color), best = 1, bestDist = int.MaxValue;
            for (int i = 0; i < DefaultPalette.Length; i++)
            {
                int p = (int)ToExcelColor(DefaultPalette[i]);
                int dist = Math.Abs((p & 0xFF) - (c & 0xFF)) + Math.Abs(((p >> 8) & 0xFF) - ((c >> 8) & 0xFF)) + Math.Abs(((p >> 16) & 0xFF) - ((c >> 16) & 0xFF));
                if (dist < bestDist) { bestDist = dist; best = i + 1; }
            }
            return best;
        }

        public static object PaletteColor(object index) => ToExcelColor(DefaultPalette[Convert.ToInt32(index) - 1]);

        // Mixed values come back as Null (DBNull), as from Excel.
        public static object Common(IEnumerable<object> values)
        {
            var list = values.Distinct().Take(2).ToList();
            return list.Count == 1 ? list[0] : DBNull.Value;
        }
    }

    internal sealed class BorderData
    {
        public object LineStyle = (int)XlLineStyle.xlLineStyleNone;
        public object Color = 0d;
        public object Weight = 2;   // xlThin
        public BorderData Clone() => (BorderData)MemberwiseClone();
    }

    // The format of one cell (or of one format condition).
    internal sealed class Style
    {
        public object Bold = false, Italic = false, Strikethrough = false, FontColor = 0d, FontName = "Calibri", FontSize = 11d, TintAndShade = 0d;
        public object Underline = -4142;         // xlUnderlineStyleNone
        public object FontColorIndex;            // null = automatic
        public object InteriorColor;             // null = no fill
        public object HAlign = (int)XlHAlign.xlHAlignGeneral;
        public object WrapText = false, Locked = true;
        public object NumberFormat = "General";
        public BorderData[] Borders = new BorderData[13];

        public BorderData Border(int index) => Borders[index] ?? (Borders[index] = new BorderData());

        public Style Clone()
        {
            var s = (Style)MemberwiseClone();
            s.Borders = Borders.Select(b => b?.Clone()).ToArray();
            return s;
        }
    }

    internal sealed class Cell
    {
        public object Value;
        public string Formula;
        public Style Style;
        public bool IsEmpty => Value == null && Formula == null;
        public Cell Clone() => new Cell { Value = Value, Formula = Formula, Style = Style?.Clone() };
    }

    // Cells copied with Range.Copy, waiting for PasteSpecial or an Insert of copied cells.
    internal sealed class Clip
    {
        public int Row, Col, Rows, Cols;
        public List<(int dr, int dc, Cell cell)> Cells = new List<(int, int, Cell)>();
    }
}
