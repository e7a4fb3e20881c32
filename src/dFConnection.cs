using Microsoft.Identity.Client;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using static System.Windows.Forms.VisualStyles.VisualStyleElement;
using System.Data;
using System.Data.SqlClient;

namespace pelroNix
{
    /// <summary>
    /// Holds one server connection's settings and sign-in state; Close resets the state that marks
    /// it as signed in.
    /// </summary>
    public class dFConnection
    {
        public Boolean isConnected;
        public string Server = "";
        public string Type = "";
        public int CompatibilityLevel = 1200;
        public NetworkCredential ServerCredentials;
        public string WSVersion = "";
        public string WSProxy = "";
        public string UserId = "";
        public string Password = "";
        public string FullyQualifiedUserId = "";
        public string DisplayName = "";
        public string Authentication = "Windows";
        public string ResourceId = "";
        public string AADInstance = "";
        public string ClientId = "";
        public string RedirectURI = "";
        public string CustomerId = "";
        public AuthenticationResult Token;
        public dFMSALAuth Auth = new dFMSALAuth();
        public string SQLUserId = "";
        public string SQLPassword = "";
        public string UseEffectiveUserName = "";
        public Boolean isSysAdmin;
        public string Domain = "";
        public string Message = "";

        // The applications of the server as named connections (see dFGlobals.dFWorksheetConnections:
        // "Application.Workbook"); connection is the index of the one in use.
        public int connection;
        public string activeConnection = "";
        public int dataSelection;
        public string activeData = "";
        private readonly Dictionary<string, string> dConnectionGuids = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public List<dFConnectionItem> connections
        {
            get
            {
                List<dFConnectionItem> oItems = new List<dFConnectionItem>();
                foreach (string sApplication in dFGlobals.dFApplications.Keys)
                {
                    oItems.Add(new dFConnectionItem() { Name = sApplication, Guid = GetConnectionGuid(sApplication), Type = Type });
                }
                // without applications the server itself is the only connection
                if (oItems.Count == 0)
                {
                    oItems.Add(new dFConnectionItem() { Name = Server, Guid = GetConnectionGuid(Server), Type = Type });
                }
                if (connection >= oItems.Count) connection = 0;
                return oItems;
            }
        }

        private string GetConnectionGuid(string sName)
        {
            if (!dConnectionGuids.ContainsKey(sName))
            {
                dConnectionGuids.Add(sName, System.Guid.NewGuid().ToString());
            }
            return dConnectionGuids[sName];
        }

        /// <summary>
        /// Asks the server for its version and the user's identity (the logon call); the reply
        /// has one row when the server accepts the user and no rows otherwise (the reason is then
        /// in dFGlobals.dFMessage). The connection itself is not changed here.
        /// </summary>
        public DataTable CheckConnection(bool bLogon)
        {
            if (Server == "")
            {
                dFGlobals.dFMessage = "No Server URL has been given!";
                return new DataTable("ErrorTable");
            }
            return dFWSActions.GetWebServiceVersion(bLogon);
        }

        // Ends the session: the request in flight is aborted and the sign-in state is reset.
        public void Disconnect()
        {
            dFWebService.CloseConnection(dFGlobals.dFCurrentApplication, "", "");
            Close();
        }

        /// <summary>
        /// The file sharing procedures of the report library: si_share_fileoffice adds and
        /// si_unshare_fileoffice removes a user (sType "U") of the file sFileGUID.
        /// </summary>
        public string dbExecuteStoredProcedure(string sProcedure, string sFileGUID, string sUserId, string sType)
        {
            switch (sProcedure.ToLower())
            {
                case "si_share_fileoffice":
                    return dFWSActions.AddUserToSharedFile(sFileGUID, sUserId, sType);
                case "si_unshare_fileoffice":
                    return dFWSActions.RemoveUserFromSharedFile(sFileGUID, sUserId, sType);
                default:
                    dFGlobals.dFMessage = "Unknown procedure '" + sProcedure + "'!";
                    return "";
            }
        }
        /// <summary>
        /// async void, so callers cannot await it; the fields are reset before the account loop
        /// starts, and an exception is kept in Message instead of being thrown.
        /// </summary>
        public async void Close()
        {
            this.ServerCredentials = null;
            this.isSysAdmin = false;
            this.CustomerId = "";
            this.isConnected = false;
            try
            {
                // Cached cloud accounts exist only for AAD sign-in with a client id; other modes
                // only have the fields reset.
                if ((Authentication == "AAD") && (ClientId != ""))
                {
                    IPublicClientApplication App = PublicClientApplicationBuilder.Create(ClientId)
                        .WithTenantId(AADInstance)
                        .WithCacheOptions(CacheOptions.EnableSharedCacheOptions)
                        .WithRedirectUri(RedirectURI)
                        .Build();
                    // The list is read again after each removal instead of being walked once, so
                    // the loop ends only when the shared cache reports no accounts.
                    List<IAccount> accounts = (await App.GetAccountsAsync()).ToList();
                    while (accounts.Any())
                    {
                        await App.RemoveAsync(accounts.First());
                        accounts = (await App.GetAccountsAsync()).ToList();
                    }
                }
            }
            catch (Exception ex)
            {
                // The fields are already reset; the error text of a failed sign-out is kept
                // for the caller as an XML-like fragment.
                this.Message = "<error>" + ex.Message + "</error>";
            }
        }

    }

    // One named connection of dFConnection.connections.
    public class dFConnectionItem
    {
        public string Name = "";
        public string Guid = "";
        public string Type = "";
    }
}
