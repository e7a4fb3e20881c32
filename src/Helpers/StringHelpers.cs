namespace Helpers
{
    internal static class StringEquality
    {
        internal static bool IsEqual(string first, string second) => first == second;
    }

    internal static class StringInequality
    {
        internal static bool IsNotEqual(string first, string second) => first != second;
    }

    internal static class StringConcat
    {
        internal static string Concatenate(string first, string second) => first + second;
    }

    internal static class StringJoiner2
    {
        internal static string Concat2(string first, string second, string third) => first + second + third;
    }

    // Joins the parts of one XML element written piece by piece.
    internal static class StringJoiner
    {
        internal static string JoinLines(string[] parts) => string.Concat(parts);
    }

    // Escapes text for an XML attribute value or element content.
    internal static class StateHolder115
    {
        internal static string Escape(string text) => System.Security.SecurityElement.Escape(text ?? "");

        internal static string FormatLabel(string label) => Escape(label);

        internal static string stringWrap(string text) => Escape(text);

        internal static string BuildKey(string text) => Escape(text);
    }

    internal static class XmlNodeCaster
    {
        internal static System.Xml.XmlElement ToElement(System.Xml.XmlNode node) => (System.Xml.XmlElement)node;
    }

    internal static class AddressFormatter
    {
        internal static string ColumnLetter(int columnNumber) => pelroNix.dFGlobals.ColumnLetter(columnNumber);

        internal static string GetColumnLetter(int columnNumber) => pelroNix.dFGlobals.ColumnLetter(columnNumber);
    }
}
