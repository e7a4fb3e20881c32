/*
 * Acquires Azure AD tokens through MSAL by interactive sign-in, username and password, or client
 * secret, and checks through Microsoft Graph whether a user exists. Each sign-in method builds a
 * new client application from its arguments, stores it in a field and requests the resource's
 * .default scope. The two public-client methods can first try a silent token from the cache.
 * Errors are written to Message in error tags before being rethrown, so a caller can read Message
 * after catching; the Graph check returns false on HTTP failure instead.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using Microsoft.Identity.Client;
using System.Threading.Tasks;

namespace pelroNix
{
    public class dFMSALAuth
    {
        IPublicClientApplication oPublicClientApplication;
        IConfidentialClientApplication oConfidentialClientApplication;
        /// <summary>
        /// GetAzureToken and validateAzureADUser clear this at the start, but the username-password
        /// and client-secret methods do not, so it can still hold text from an earlier call.
        /// </summary>
        public string Message = "";

        public async Task<AuthenticationResult> GetAzureToken(string sResourceID, string sAADInstance, string sClientId, string sRedirectUri, bool bUseCache, bool bUseFileCache)
        {

            string[] scopes = new string[] { $"{sResourceID}/.default" };

            AuthenticationResult authResult = null;
            Message = "";
            try
            {
                // The client is rebuilt on every call and replaces the field. The shared cache
                // option lets separate instances share MSAL's in-memory token cache, which is how
                // the silent attempt below can find an earlier sign-in.
                oPublicClientApplication = PublicClientApplicationBuilder.Create(sClientId)
                                .WithAuthority(sAADInstance, true)
                                   .WithCacheOptions(CacheOptions.EnableSharedCacheOptions)
                                   .WithRedirectUri(sRedirectUri)
                                   .Build();
            }
            catch (Exception e) { Message = $"<error>{e.Message}</error>"; throw; }

            if (bUseCache)
                try
                {
                    var accounts = await oPublicClientApplication.GetAccountsAsync();
                    // With no cached account, FirstOrDefault passes null and MSAL raises
                    // MsalUiRequiredException. It is caught below and leaves authResult null, so
                    // the interactive path runs.
                    authResult = await oPublicClientApplication.AcquireTokenSilent(scopes, accounts.FirstOrDefault())
                                        .ExecuteAsync();
                }
                catch (MsalUiRequiredException e)
                {
                    Message = $"<error>{e.Message}</error>";
                }
            if (authResult == null)
                try
                {
                    authResult = await oPublicClientApplication.AcquireTokenInteractive(scopes)
                                        .ExecuteAsync();
                    // Clears the silent-attempt error recorded above once the interactive sign-in
                    // has succeeded.
                    Message = "";
                }
                catch (Exception e)
                {
                    Message = $"<error>{e.Message}</error>";
                    throw;
                }


            return authResult;
        }

        public async Task<AuthenticationResult> SignInWithUserNamePassword(string sResourceID, string sAADInstance, string sClientId, string sUserId, string sPwd, bool bUseCache)
        {
            string[] scopes = new string[] { $"{sResourceID}/.default" };

            AuthenticationResult authResult = null;

            try
            {
                oPublicClientApplication = PublicClientApplicationBuilder.Create(sClientId)
                                .WithAuthority(sAADInstance, true)
                                .WithCacheOptions(CacheOptions.EnableSharedCacheOptions)
                                .Build();
            }
            catch (Exception e) { Message = $"<error>{e.Message}</error>"; throw; }

            if (bUseCache)
                try
                {
                    var accounts = await oPublicClientApplication.GetAccountsAsync();
                    authResult = await oPublicClientApplication.AcquireTokenSilent(scopes, accounts.FirstOrDefault())
                                        .ExecuteAsync();
                }
                catch (MsalUiRequiredException e)
                {
                    Message = $"<error>{e.Message}</error>";
                }
            if (authResult == null)
                try
                {
                    // Resource-owner password flow. Only MsalException sets Message here; other
                    // exception types propagate with Message unchanged.
                    authResult = await oPublicClientApplication.AcquireTokenByUsernamePassword(scopes, sUserId, sPwd)
                                        .ExecuteAsync();
                }
                catch (MsalException e)
                {
                    Message = $"<error>{e.Message}</error>";
                    throw;
                }
            return authResult;
        }

        public async Task<AuthenticationResult> SignInWithClientSecret(string sResourceID, string sAADInstance, string sClientId, string sPwd, bool bUseCache)
        {
            string[] scopes = new string[] { $"{sResourceID}/.default" };

            try
            {
                // The confidential client signs in as the application itself, so there is no
                // account to look up and no separate silent step.
                oConfidentialClientApplication = ConfidentialClientApplicationBuilder.Create(sClientId)
                                .WithAuthority(sAADInstance, true)
                                .WithClientSecret(sPwd)
                                .WithCacheOptions(CacheOptions.EnableSharedCacheOptions)
                                .Build();
            }
            catch (Exception e) { Message = $"<error>{e.Message}</error>"; throw; }

            try
            {
                // Successful results are returned straight away; only MsalException failures are
                // recorded in Message.
                var authResult = await oConfidentialClientApplication.AcquireTokenForClient(scopes)
                                    .ExecuteAsync();

                return authResult;
            }
            catch (MsalException e)
            {
                Message = $"<error>{e.Message}</error>";
                throw;
            }
        }

        /// <summary>
        /// The caller's HttpClient must already carry a Graph bearer token, for example one
        /// obtained through the methods above.
        /// </summary>
        public async Task<bool> validateAzureADUser(HttpClient oHttpClient, string sUser, bool bExternal)
        {
            try
            {
                Message = "";
                // A guest lookup filters the user list, so an unknown mail still returns 200 with
                // an empty list, which is checked below and yields false; only a direct lookup by
                // id or principal name fails with 404. Any non-success status throws
                // HttpRequestException and yields false.
                string sResponse = await oHttpClient.GetStringAsync(bExternal ? $"https://graph.microsoft.com/v1.0/users?$filter=userType eq 'Guest' and mail eq '{sUser}'" : $"https://graph.microsoft.com/v1.0/users/{sUser}");
                // Spaces are removed so that both "value": [] and "value":[] match an empty guest
                // list.
                if (bExternal && sResponse.Replace(" ", "").Contains("\"value\":[]"))
                    return false;
                return true;

            }
            catch (HttpRequestException e)
            {
                Message = $"<error>{e.Message}</error>";
                return false;
            }

        }
    }
}
