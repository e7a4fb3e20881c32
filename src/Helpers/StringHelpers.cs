/*
 * Wraps string ==, != and + and an XmlNode-to-XmlElement cast as static calls. == compares by
 * value, + treats null as empty, and the cast throws InvalidCastException for any node that is not
 * an element.
 */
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

        internal static string Concatenate(string first, string second, string third) => first + second + third;
    }

    internal static class XmlNodeCaster
    {
        internal static System.Xml.XmlElement ToElement(System.Xml.XmlNode node) => (System.Xml.XmlElement)node;
    }
}
