using System;
using System.Data;
using System.IO;
using System.Xml;

namespace pelroNix
{
    /// <summary>
    /// The client settings file (dFGlobals.ConfigFile, "pelroNix.cnf"):
    /// &lt;config&gt;&lt;settings&gt;&lt;setting key="" value="" [server=""] [userid=""] [application=""]/&gt;&lt;/settings&gt;
    /// &lt;servers&gt;&lt;server url="" userid="" authentication="" application=""/&gt;&lt;/servers&gt;&lt;/config&gt;.
    /// Settings are written to the file as soon as they change.
    /// </summary>
    public class clsConfig
    {
        internal XmlDocument Document = new XmlDocument();
        internal string FileName = "";

        public clsConfig()
        {
            Document.LoadXml("<config><settings/><servers/></config>");
        }

        // The version of this add-in, compared with the server's version at logon.
        public string ZallaNorVersion
        {
            get { return typeof(clsConfig).Assembly.GetName().Version.ToString(); }
        }

        public static clsConfig GetClientConfig()
        {
            clsConfig oConfig = new clsConfig();
            oConfig.DFReadConfigXMl(dFGlobals.ConfigFile);
            return oConfig;
        }

        // Loads the settings file; a missing or unreadable file leaves empty settings.
        public void DFReadConfigXMl(string sFileName)
        {
            FileName = sFileName ?? "";
            XmlDocument oDocument = new XmlDocument();
            oDocument.XmlResolver = null;
            try
            {
                if (File.Exists(FileName))
                {
                    oDocument.Load(FileName);
                }
            }
            catch (Exception)
            {
                oDocument = new XmlDocument();
            }
            if (oDocument.DocumentElement == null || oDocument.DocumentElement.Name != "config")
            {
                oDocument.LoadXml("<config/>");
            }
            if (oDocument.DocumentElement.SelectSingleNode("settings") == null)
            {
                oDocument.DocumentElement.AppendChild(oDocument.CreateElement("settings"));
            }
            if (oDocument.DocumentElement.SelectSingleNode("servers") == null)
            {
                oDocument.DocumentElement.AppendChild(oDocument.CreateElement("servers"));
            }
            Document = oDocument;
        }

        public string DFReadSetting(string sKey, string sDefault)
        {
            XmlElement oSetting = FindSetting(sKey, null, null, null);
            if (oSetting == null) return sDefault;
            return oSetting.GetAttribute("value");
        }

        /// <summary>
        /// Stores a setting; a server, user or application given makes it a setting of that
        /// server, user or application only (e.g. the "url" used last with an application).
        /// </summary>
        public void DFWriteSetting(string sKey, string sValue, string sServer = null, string sUserId = null, string sApplication = null)
        {
            XmlElement oSetting = FindSetting(sKey, sServer, sUserId, sApplication);
            if (oSetting == null)
            {
                oSetting = Document.CreateElement("setting");
                oSetting.SetAttribute("key", sKey);
                if (sServer != null) oSetting.SetAttribute("server", sServer);
                if (sUserId != null) oSetting.SetAttribute("userid", sUserId);
                if (sApplication != null) oSetting.SetAttribute("application", sApplication);
                Document.DocumentElement.SelectSingleNode("settings").AppendChild(oSetting);
            }
            oSetting.SetAttribute("value", sValue ?? "");
            Save();
        }

        /// <summary>
        /// Records the end of a session: the application in use becomes the one offered first at
        /// the next logon to this server.
        /// </summary>
        public void DFLogout()
        {
            string sServer = dFGlobals.dFConnection.Server;
            if (sServer != "")
            {
                XmlElement oServer = XMLHandling.FindServer(this, sServer);
                if (oServer != null)
                {
                    oServer.SetAttribute("application", dFGlobals.dFCurrentApplication);
                }
            }
            DFWriteSetting("lastapplication", dFGlobals.dFCurrentApplication);
        }

        internal void Save()
        {
            if (FileName == "") return;
            try
            {
                string sFolder = Path.GetDirectoryName(FileName);
                if (!string.IsNullOrEmpty(sFolder) && !Directory.Exists(sFolder))
                {
                    Directory.CreateDirectory(sFolder);
                }
                Document.Save(FileName);
            }
            catch (Exception)
            {
                // the settings stay in memory when the file cannot be written
            }
        }

        private XmlElement FindSetting(string sKey, string sServer, string sUserId, string sApplication)
        {
            foreach (XmlElement oSetting in Document.DocumentElement.SelectNodes("settings/setting"))
            {
                if (oSetting.GetAttribute("key") == sKey
                    && Matches(oSetting, "server", sServer) && Matches(oSetting, "userid", sUserId) && Matches(oSetting, "application", sApplication))
                {
                    return oSetting;
                }
            }
            return null;
        }

        private static bool Matches(XmlElement oSetting, string sAttribute, string sValue)
        {
            if (sValue == null) return !oSetting.HasAttribute(sAttribute);
            return oSetting.HasAttribute(sAttribute) && oSetting.GetAttribute(sAttribute) == sValue;
        }
    }

    /// <summary>
    /// The list of servers of the settings file, as the logon form offers them.
    /// </summary>
    public static class XMLHandling
    {
        // One row per saved server: url (the key), userid, authentication, application.
        public static DataTable GetServers(clsConfig oConfig)
        {
            DataTable dtServers = new DataTable("servers");
            DataColumn oUrl = dtServers.Columns.Add("url", typeof(string));
            dtServers.Columns.Add("userid", typeof(string));
            dtServers.Columns.Add("authentication", typeof(string));
            dtServers.Columns.Add("application", typeof(string));
            dtServers.PrimaryKey = new DataColumn[] { oUrl };
            foreach (XmlElement oServer in oConfig.Document.DocumentElement.SelectNodes("servers/server"))
            {
                string sUrl = oServer.GetAttribute("url");
                if (sUrl == "" || dtServers.Rows.Find(sUrl) != null) continue;
                dtServers.Rows.Add(sUrl, oServer.GetAttribute("userid"), oServer.GetAttribute("authentication"), oServer.GetAttribute("application"));
            }
            return dtServers;
        }

        public static void NewServer(clsConfig oConfig, string sUrl, dFConnection oConnection)
        {
            XmlElement oServer = FindServer(oConfig, sUrl);
            if (oServer == null)
            {
                oServer = oConfig.Document.CreateElement("server");
                oServer.SetAttribute("url", sUrl);
                oConfig.Document.DocumentElement.SelectSingleNode("servers").AppendChild(oServer);
            }
            oServer.SetAttribute("userid", oConnection.FullyQualifiedUserId != "" ? oConnection.FullyQualifiedUserId : oConnection.UserId);
            oServer.SetAttribute("authentication", dFGlobals.AuthChallenge);
            if (!oServer.HasAttribute("application")) oServer.SetAttribute("application", "");
        }

        /// <summary>
        /// Updates the server entry whose sKeyAttribute equals sKeyValue with the authentication and
        /// user last used; sSource names the form that made the change.
        /// </summary>
        public static void ChangeServer(clsConfig oConfig, string sKeyAttribute, string sKeyValue, string sAuthentication, string sUserId, string sSource)
        {
            foreach (XmlElement oServer in oConfig.Document.DocumentElement.SelectNodes("servers/server"))
            {
                if (string.Equals(oServer.GetAttribute(sKeyAttribute), sKeyValue, StringComparison.OrdinalIgnoreCase))
                {
                    oServer.SetAttribute("authentication", sAuthentication);
                    oServer.SetAttribute("userid", sUserId);
                }
            }
        }

        public static void DeleteServer(clsConfig oConfig, string sUrl)
        {
            XmlElement oServer = FindServer(oConfig, sUrl);
            if (oServer != null)
            {
                oServer.ParentNode.RemoveChild(oServer);
                oConfig.Save();
            }
        }

        internal static XmlElement FindServer(clsConfig oConfig, string sUrl)
        {
            foreach (XmlElement oServer in oConfig.Document.DocumentElement.SelectNodes("servers/server"))
            {
                if (string.Equals(oServer.GetAttribute("url"), sUrl, StringComparison.OrdinalIgnoreCase))
                {
                    return oServer;
                }
            }
            return null;
        }
    }
}
