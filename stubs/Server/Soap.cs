// Stand-in for the planning server: SOAP request parsing, reply envelopes and the two table
// formats the add-in reads (DataSet XML with an inline schema, and the LIGHT binary form).
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;
using System.Text;
using System.Xml;

namespace PlanningStandIn
{
    /// <summary>One call: the action (first child of soap:Body), its parameters and the caller.</summary>
    sealed class Req
    {
        public string Action = "";
        public User User;
        public Dictionary<string, string> P = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public string this[string name] => P.TryGetValue(name, out var v) ? v : "";
    }

    /// <summary>An answer that reaches the client as &lt;error&gt;message&lt;/error&gt;.</summary>
    sealed class Fail : Exception { public Fail(string m) : base(m) { } }

    static class Soap
    {
        public static Req Parse(string body)
        {
            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(body);
            var soapBody = doc.DocumentElement?.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName == "Body")
                ?? throw new Fail("The request has no soap:Body");
            var action = soapBody.ChildNodes.OfType<XmlElement>().FirstOrDefault() ?? throw new Fail("The soap:Body names no action");
            var r = new Req { Action = action.LocalName };
            foreach (var p in action.ChildNodes.OfType<XmlElement>()) r.P[p.LocalName] = p.InnerText;
            return r;
        }

        /// <summary>ASMX-style envelope; the result is the only text node, as the client reads InnerText.</summary>
        public static string Envelope(string action, string result) =>
            "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" " +
            "xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" +
            $"<{action}Response xmlns=\"http://zallaNorglobal.com/dFService\"><{action}Result>{Esc(Clean(result))}</{action}Result>" +
            $"</{action}Response></soap:Body></soap:Envelope>";

        public static string Error(string message) => "<error>" + message + "</error>";   // shown as text by the client, not parsed
        public static string Esc(string s) => SecurityElement.Escape(s ?? "") ?? "";

        /// <summary>Drops characters XML 1.0 cannot carry, so the envelope always parses.</summary>
        static string Clean(string s) => new string((s ?? "").Where(XmlConvert.IsXmlChar).ToArray());

        /// <summary>A table from column specs "Name" (string), "Name:int", ":long", ":bool", ":date", ":double".</summary>
        public static DataTable Table(string name, params string[] cols)
        {
            var t = new DataTable(name);
            foreach (var c in cols)
            {
                var p = c.Split(':');
                var type = p.Length == 1 ? typeof(string) : p[1] switch
                {
                    "int" => typeof(int), "long" => typeof(long), "bool" => typeof(bool), "date" => typeof(DateTime), "double" => typeof(double),
                    _ => throw new ArgumentException(c)
                };
                t.Columns.Add(p[0], type);
            }
            return t;
        }

        public static DataTable Key(this DataTable t, params string[] cols)
        {
            t.PrimaryKey = cols.Select(c => t.Columns[c]).ToArray();
            return t;
        }

        public static void Add(this DataTable t, params object[] values) => t.Rows.Add(values);

        /// <summary>DataSet.WriteXml(WriteSchema): what XMLLoadDT and XMLLoadDS read.</summary>
        public static string Xml(params DataTable[] tables)
        {
            var ds = new DataSet("NewDataSet");
            foreach (var t in tables) ds.Tables.Add(t);
            var sw = new StringWriter();
            using (var w = XmlWriter.Create(sw, new XmlWriterSettings { OmitXmlDeclaration = true }))
                ds.WriteXml(w, XmlWriteMode.WriteSchema);
            return sw.ToString();
        }

        /// <summary>
        /// The LIGHT form read by LightWeightDeserialize: the table's XSD and, base64, a
        /// BinaryFormatter stream of object[][] (one array per row, in column order). No DBNull:
        /// its serialized form is rejected by the client's binder, so nulls go out as "" or 0.
        /// </summary>
        public static string Light(DataTable t)
        {
            var schema = new StringWriter();
            t.WriteXmlSchema(schema);
            var rows = t.Rows.Cast<DataRow>().Select(r => t.Columns.Cast<DataColumn>().Select(c =>
                r.IsNull(c) ? (c.DataType == typeof(string) ? (object)"" : Convert.ChangeType(0, c.DataType)) : r[c]).ToArray()).ToArray();
            var ms = new MemoryStream();
            new BinaryFormatter().Serialize(ms, rows);
            return "<dataset><schema>" + Esc(schema.ToString()) + "</schema><data>" + Convert.ToBase64String(ms.ToArray()) + "</data></dataset>";
        }

        public static string Attr(this XmlNode n, string name, string d = "") => n?.Attributes?[name]?.Value ?? d;

        public static XmlDocument Doc(string xml, string what)
        {
            var d = new XmlDocument { XmlResolver = null };
            try { d.LoadXml(xml); }
            catch (XmlException e) { throw new Fail($"The {what} XML does not parse: {e.Message}"); }
            return d;
        }

        public static string Num(double v) => v.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
    }
}
