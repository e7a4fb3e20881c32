using Microsoft.Identity.Client;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using static System.Windows.Forms.VisualStyles.VisualStyleElement;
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
        /// <summary>
        /// async void, so callers cannot await it; the reset fields below are set only after the
        /// account loop ends, and an exception is kept in Message instead of being thrown.
        /// </summary>
        public async void Close()
        {
            try
            {
                // Cached cloud accounts exist only for AAD sign-in with a client id; other modes
                // skip straight to resetting the fields.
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
                // A failed sign-out still lets the fields below be reset; the error text is kept
                // for the caller as an XML-like fragment.
                this.Message = "<error>" + ex.Message + "</error>";
            }
            this.ServerCredentials = null;
            this.isSysAdmin = false;
            this.CustomerId = "";
            this.isConnected = false;
        }

    }
}
