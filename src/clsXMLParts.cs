using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using Excel = Microsoft.Office.Interop.Excel;
using Office = Microsoft.Office.Core;

namespace pelroNix
{
    /// <summary>
    /// The add-in's custom XML parts of the active workbook: report definitions (&lt;report&gt;)
    /// and the book publishing definition (&lt;dfbookpublisher&gt;). XMLParts maps each part id
    /// (GUID) to its XML and each report range name to its part id. The map is read from the
    /// workbook on first use and again after Clear.
    /// </summary>
    public class clsXMLParts
    {
        private const string RangeNamePrefix = "zallaNor_R";

        private Dictionary<string, string> _oParts;
        private string _sBookPublishGUID = "";

        private static Excel.Workbook ActiveWorkbook
        {
            get
            {
                if (Helpers.AddinHost.Addin == null || Helpers.AddinHost.Addin.Application == null) { return null; }
                return Helpers.AddinHost.Addin.Application.ActiveWorkbook;
            }
        }

        public Dictionary<string, string> XMLParts
        {
            get
            {
                Load();
                return _oParts ?? new Dictionary<string, string>();
            }
        }

        /// <summary>
        /// Part id of the book publishing definition, "" when the workbook has none.
        /// </summary>
        public string BookPublishGUID
        {
            get
            {
                Load();
                return _sBookPublishGUID;
            }
        }

        /// <summary>
        /// The next free report range name, "zallaNor_R" followed by one more than the highest
        /// number used by a report part or a workbook name.
        /// </summary>
        public string NextRangeName
        {
            get
            {
                Regex rx = new Regex("^" + RangeNamePrefix + @"(\d+)$", RegexOptions.IgnoreCase);
                int nMax = 0;
                List<string> oNames = new List<string>(XMLParts.Keys);
                Excel.Workbook oWB = ActiveWorkbook;
                if (oWB != null)
                {
                    foreach (Excel.Name oName in oWB.Names)
                    {
                        string sName = oName.Name;
                        oNames.Add(sName.Substring(sName.LastIndexOf('!') + 1));
                    }
                }
                foreach (string sName in oNames)
                {
                    Match m = rx.Match(sName);
                    if (m.Success) { nMax = Math.Max(nMax, Convert.ToInt32(m.Groups[1].Value)); }
                }
                return RangeNamePrefix + (nMax + 1).ToString();
            }
        }

        /// <summary>
        /// Drops the loaded map; the next use reads the active workbook's parts again.
        /// </summary>
        public void Clear()
        {
            _oParts = null;
            _sBookPublishGUID = "";
        }

        private void Load()
        {
            if (_oParts != null) { return; }
            Excel.Workbook oWB = ActiveWorkbook;
            if (oWB == null) { return; }
            _oParts = new Dictionary<string, string>();
            _sBookPublishGUID = "";
            foreach (Office.CustomXMLPart oPart in oWB.CustomXMLParts)
            {
                Register(oPart.Id, oPart.XML, "");
            }
        }

        /// <summary>
        /// Records a part of ours by its root element; other parts are left out.
        /// </summary>
        private void Register(string sGUID, string sXML, string sRangeName)
        {
            XmlDocument xd = new XmlDocument();
            xd.XmlResolver = null;
            try { xd.LoadXml(sXML); } catch (XmlException) { return; }
            switch (xd.DocumentElement.Name)
            {
                case "report":
                    _oParts[sGUID] = sXML;
                    if (sRangeName == "")
                    {
                        XmlNode xnRange = xd.SelectSingleNode("/report/range");
                        if (xnRange != null) { sRangeName = xnRange.InnerText; }
                    }
                    if (sRangeName != "") { _oParts[sRangeName] = sGUID; }
                    break;
                case "dfbookpublisher":
                    _oParts[sGUID] = sXML;
                    _sBookPublishGUID = sGUID;
                    break;
            }
        }

        /// <summary>
        /// Stores sXML as a workbook part, replacing the part sGUID when given, and returns the
        /// id of the stored part. An empty sXML writes nothing and keeps sGUID.
        /// </summary>
        public string fSetXML(string sRangeName, string sGUID, string sXML)
        {
            Excel.Workbook oWB = ActiveWorkbook;
            if (oWB == null || string.IsNullOrEmpty(sXML)) { return sGUID; }
            Load();
            if (!string.IsNullOrEmpty(sGUID)) { Remove(sGUID, sRangeName); }
            Office.CustomXMLPart oPart = oWB.CustomXMLParts.Add(sXML, Type.Missing);
            Register(oPart.Id, sXML, sRangeName ?? "");
            return oPart.Id;
        }

        /// <summary>
        /// Deletes the part sGUID from the workbook and from the map, with every range name that
        /// points to it and the entry sRangeName.
        /// </summary>
        public void Remove(string sGUID, string sRangeName)
        {
            Load();
            Office.CustomXMLPart oPart = XMLPart(sGUID);
            if (oPart != null) { oPart.Delete(); }
            if (_oParts != null)
            {
                foreach (string sKey in _oParts.Where(kv => kv.Value == sGUID).Select(kv => kv.Key).ToList())
                {
                    _oParts.Remove(sKey);
                }
                _oParts.Remove(sGUID);
                if (!string.IsNullOrEmpty(sRangeName)) { _oParts.Remove(sRangeName); }
            }
            if (_sBookPublishGUID == sGUID) { _sBookPublishGUID = ""; }
        }

        /// <summary>
        /// The workbook part with this id, or null.
        /// </summary>
        public Office.CustomXMLPart XMLPart(string sGUID)
        {
            Excel.Workbook oWB = ActiveWorkbook;
            if (oWB == null || string.IsNullOrEmpty(sGUID)) { return null; }
            return oWB.CustomXMLParts[sGUID];
        }
    }
}
