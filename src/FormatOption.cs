/*
 * Holds one formatting choice: its position, the property it sets, label, type and XML attribute.
 */
using System;
namespace pelroNix
{
    public class FormatOption
    {
        public int Index;
        public string Property;
        public string Label;
        public string Type;
        public string XMLAttribute;

        public FormatOption()
        {
        }
    }
}
