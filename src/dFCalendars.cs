/*
 * Keeps time calendars keyed by label, ignoring case, and converts them to and from a "<calendars
 * autogrow=...>" XML document. GetCalendarsXML wraps each calendar's own XML in that root element;
 * SetCalendars reads autogrow, then clears and rebuilds the set from each "time" child element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace pelroNix
{
    public partial class dFCalendars
    {
        public static string[] TimeLevelNames;
        public static int[] TimeLevelZeroPad;

        public int AutoGrow = 5;
        public Dictionary<string, dFTime> TimeCalendars = new Dictionary<string, dFTime>(StringComparer.OrdinalIgnoreCase);
        
        public string GetCalendarsXML()
        {
            StringBuilder oResult = new StringBuilder();

            oResult.Append("<calendars autogrow=\"" + AutoGrow.ToString() + "\">");

            foreach (var kvPair in TimeCalendars)
            {
                oResult.Append(kvPair.Value.GetTimeLevelsXML());
            }

            oResult.Append("</calendars>");

            return oResult.ToString();
        }

        public void SetCalendars(string sXML)
        {
            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                // With no resolver, LoadXml does not fetch external DTDs or entities.
                xmlDocument.XmlResolver = null;

                xmlDocument.LoadXml(sXML);

                // A missing root element or autogrow attribute throws before Clear, so the catch
                // leaves the current calendars untouched.
                var calendarNode = xmlDocument.SelectSingleNode("//calendars");

                AutoGrow = Convert.ToInt32(calendarNode.Attributes.GetNamedItem("autogrow").Value);

                XmlNodeList oTimeCalendars = calendarNode.SelectNodes("time");

                TimeCalendars.Clear();

                for (int i = 0; i < oTimeCalendars.Count; i++)
                {
                    dFTime oTimeInfo = new dFTime();

                    oTimeInfo.SetTimeLevels(oTimeCalendars[i].OuterXml);

                    // A duplicate label makes Add throw; the catch then ends the load with only
                    // the calendars added so far.
                    TimeCalendars.Add(oTimeInfo.Label, oTimeInfo);
                }
            }
            catch(Exception)
            {
            }
        }

        public dFTime GetTimeInfoByType(String sType)
        {
            foreach (var kvPair in TimeCalendars)
            {
                // Type is compared case-sensitively, unlike the dictionary keys; the first match
                // in enumeration order wins, and null means no match.
                if(kvPair.Value.Type == sType)
                {
                    return kvPair.Value;
                }
            }

            return null;
        }
    }
}
