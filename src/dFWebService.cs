using System;
using System.Net.Security;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Identity.Client;

namespace pelroNix
{
    public class dFWebService
    {
        // set to true when an asynchronous request has completed or failed.
        public bool AllDone = false;
        
        //StringBuilder used to store request information sent remotely
        public StringBuilder RequestData;

        const string SOAPEnvelopeHdr =
            @"<?xml version=""1.0"" encoding=""utf-8""?>"
            + @"<soap:Envelope xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"""
            + @" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"""
            + @" xmlns:soap=""http://schemas.xmlsoap.org/soap/envelope/"">";
        
        public string ProductURL = "";
        public string WService = "";
        public string WSProxy = "";
        public int    WSTimeout = -1;
        public dFInProgress InProgress;
        public dFConnection dFConnection; 
        public string Message = "";

        public dFWebService(string sProductURL, string sWService, string sProxy, dFConnection odFConn)
        {
            ProductURL = sProductURL;
            WService   = sWService;
            WSProxy    = sProxy;
            dFConnection = odFConn;
        }

        /// <summary>
        /// Ends the session with the server before a new one is started: the request in flight
        /// is aborted and the pooled connections of the connection group are closed. The user id
        /// is the single sign-on name from the add-in settings ("" when there is none).
        /// </summary>
        public static void CloseConnection(string sApplication, string sConnectionGroup, string sUserId)
        {
            HttpWebRequest oRequest = dFGlobals.dFHTTPRequest;
            if (oRequest != null)
            {
                oRequest.Abort();
                dFGlobals.dFHTTPRequest = null;
            }

            if (dFGlobals.dFConnection == null || dFGlobals.dFConnection.Server == "") return;
            try
            {
                ServicePoint oServicePoint = ServicePointManager.FindServicePoint(new Uri(dFGlobals.dFConnection.Server + "/dFService/dFService.asmx"));
                bool bClosed = oServicePoint.CloseConnectionGroup(sConnectionGroup ?? "");
            }
            catch (Exception)
            {
                // an address that does not parse has no pooled connections to close
            }
        }

        public string CreateSOAPEnvelope(string sAction, string sXML)
        {
            StringBuilder strSoap = new StringBuilder();
            strSoap.Append(SOAPEnvelopeHdr);
            strSoap.Append("<soap:Body>");
            strSoap.Append("<" + sAction + " xmlns=\"" + ProductURL + "/" + WService + "\">");
            strSoap.Append(sXML);
            strSoap.AppendFormat("</{0}></soap:Body></soap:Envelope>", sAction);
            return strSoap.ToString();
        }

        public string SendXMLRequest(string szURL, string szXML, string szAction, string szUserID, string szPassword, string sReturnType)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            string szData;

            try
            {
                Byte[] ByteArray = encoding.GetBytes(szXML);
                if (ServicePointManager.ServerCertificateValidationCallback == null)
                {
#if CODE_ANALYSIS
#pragma warning disable CA1416
#else
#pragma warning disable 618
#endif
                    ServicePointManager.ServerCertificateValidationCallback +=
                    new RemoteCertificateValidationCallback(ValidateServerCertificate);
                    ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls13
                                                         |  SecurityProtocolType.Tls12
                                                         |  SecurityProtocolType.Tls11;
                    ServicePointManager.Expect100Continue = false;
                }

                if (!GetToken(szUserID, szPassword, false))
                {
                    return Message;
                }

                var oWebRequest = (HttpWebRequest)WebRequest.CreateDefault(new Uri(szURL));
                if (WSProxy == "")
                    oWebRequest.Proxy = WebRequest.DefaultWebProxy;
                else if (WSProxy != "{DEFAULT}")
                    oWebRequest.Proxy = new WebProxy(WSProxy);

                
                if (dFConnection.Authentication == "AAD")
                {
                    if (dFConnection.Token != null)
                    {
                        //Add the token to the header
                        oWebRequest.Headers.Add("Bearer", dFConnection.Token.AccessToken);
                        oWebRequest.Headers.Add("UserId", dFConnection.Token.Account.Username);
                    }
                }
                else
                {
                    if (szPassword != "")
                        oWebRequest.Credentials = dFConnection.ServerCredentials;
                    else
                        oWebRequest.UseDefaultCredentials = true;
                }

                
                // HTTP Head
                oWebRequest.ContentType = "text/xml;charset=utf-8";
                oWebRequest.ContentLength = ByteArray.Length;
                oWebRequest.Method = "POST";
                oWebRequest.Accept = "text/xml";
                oWebRequest.Headers.Add("SOAPAction", "\"" + ProductURL + "/" + WService + "/" + szAction + "\"");

                oWebRequest.AllowWriteStreamBuffering = true;
                if (WSTimeout != -1)
                {
                    oWebRequest.Timeout = WSTimeout * 1000;
                }

                // Write the request data to the request stream
                using (Stream sIn = oWebRequest.GetRequestStream())
                {
                    sIn.Write(ByteArray, 0, ByteArray.Length);
                    sIn.Close();
                }

                // Remember HTTPRequest so that we can cancel it
                dFGlobals.dFHTTPRequest = oWebRequest;
                
                // Gets the response to the request.  
                // Waits until response has been received.  
                // Response contains the XML that resulted from the Web Service call.
                using (HttpWebResponse httpWebResponse = (HttpWebResponse)oWebRequest.GetResponse()) {  

                    // HTTPRequest no longer valid
                    dFGlobals.dFHTTPRequest = null;
                    
                    XmlDocument oXml = new XmlDocument();
                    // Produces an XML document from the XML stream returned
                    // from the Web Service call.
                    using (Stream sIn = httpWebResponse.GetResponseStream()) {
                        oXml.Load(sIn);
                        sIn.Close();
                    }
                    httpWebResponse.Close();

                    // Extracts the contents of the first node of the 
                    // document. Since the returned XML consists of a
                    // series of nodes, the "response node" should contain
                    // the primary data.
                    if (sReturnType == "String")
                        szData = oXml.InnerText;
                    else
                        szData = oXml.InnerXml;
                }
            }
            catch (System.Net.WebException oWebEx)
            {
                // HTTPRequest no longer valid
                dFGlobals.dFHTTPRequest = null;
                szData = "<error>" + oWebEx.Message + "</error>";
            }
            catch (Exception oEx)
            {
                // HTTPRequest no longer valid
                dFGlobals.dFHTTPRequest = null;
                szData = "<error>" + oEx.Message + "</error>";
            }

            return szData;

        }

        public void SendAsyncXMLRequest(string szURL, string szXML, string szAction, string szUserID, string szPassword, string sReturnType)
        {
            RequestData = new StringBuilder();
            RequestState oRequestState = new RequestState(4096);
            UTF8Encoding encoding = new UTF8Encoding();
            
            try
            {
                Byte[] ByteArray = encoding.GetBytes(szXML);

                if (ServicePointManager.ServerCertificateValidationCallback == null)
                {
#if CODE_ANALYSIS
#pragma warning disable CA1416
#else
#pragma warning disable 618
#endif
                    ServicePointManager.ServerCertificateValidationCallback +=
                    new RemoteCertificateValidationCallback(ValidateServerCertificate);
                    ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls13
                                                         | SecurityProtocolType.Tls12
                                                         | SecurityProtocolType.Tls11;
                    ServicePointManager.Expect100Continue = false;
                }

                if (!GetToken(szUserID, szPassword, true))
                {
                    return;
                }

                var oWebRequest = (HttpWebRequest)WebRequest.CreateDefault(new Uri(szURL));
                oRequestState.request = oWebRequest;
                oRequestState.InProgress = InProgress;
                oRequestState.AllDone = false;
                oRequestState.WebService = this;

                if (WSProxy == "")
                    oWebRequest.Proxy = WebRequest.DefaultWebProxy;
                else if (WSProxy != "{DEFAULT}")
                    oWebRequest.Proxy = new WebProxy(WSProxy);

                if (dFConnection.Authentication == "AAD")
                {
                    if (dFConnection.Token != null)
                    {
                        oWebRequest.Headers.Add("Bearer", dFConnection.Token.AccessToken);
                        oWebRequest.Headers.Add("UserId", dFConnection.Token.Account.Username);
                    }
                }
                else
                {
                    if (szPassword != "")
                        oWebRequest.Credentials = dFConnection.ServerCredentials;
                    else
                        oWebRequest.UseDefaultCredentials = true;
                }
                
                // HTTP Head
                oWebRequest.ContentType = "text/xml;charset=\"utf-8\"";
                oWebRequest.ContentLength = ByteArray.Length;
                oWebRequest.Headers.Add("SOAPAction", "\"" + ProductURL + "/" + WService + "/" + szAction + "\"");
                oWebRequest.Method = "POST";
                oWebRequest.Accept = "text/xml";
                
                if (WSTimeout != -1)
                {
                    oWebRequest.Timeout = WSTimeout * 1000;
                }
                
                //
                // on certain PROs, the pinging of d-Copilot is problematic and I don't understand why we 
                // have to keep this alive in Async calls but we have to so that we don't get 
                // a crappy socket or network response.
                //
                if (dFConnection.CustomerId != "")
                {
                    oWebRequest.ServicePoint.SetTcpKeepAlive(true, 20000, 20000);
                    oWebRequest.KeepAlive = true;
                }
                
                // Write the request data to the request stream
                using (Stream sIn = oWebRequest.GetRequestStream())
                {
                    sIn.Write(ByteArray, 0, ByteArray.Length);
                    sIn.Close();
                }
                
                // Start the call to the Web Service but Async.
                IAsyncResult oIAsyncResult = oWebRequest.BeginGetResponse(new AsyncCallback(RespCallback), oRequestState);

            }
            catch (System.Net.WebException oWebEx)
            {
                StringBuilder objWebError = this.RequestData.Append("<error>" + oWebEx.Message + "</error>");
                this.AllDone = true;
            }
            catch (System.Exception oEx)
            {
                StringBuilder objWebError = this.RequestData.Append("<error>" + oEx.Message + "</error>");
                this.AllDone = true;
            }
        }

        private static bool ValidateServerCertificate(object sender, X509Certificate cer, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            //Accept the certificate only if it passed validation.
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        private bool GetToken(string szUserID, string szPassword, bool bAsync)
        {
            string szUser = szUserID;
            string szPwd = szPassword;
            Message = "";
            if (dFConnection.Authentication == "AAD")
            {
                if (dFConnection.AADInstance != "")
                {
                    if (dFGlobals.AuthChallenge == "AAD")
                    {
                        dFConnection.Token = Task.Run(() => dFConnection.Auth.SignInWithUserNamePassword(dFConnection.ResourceId, dFConnection.AADInstance, dFConnection.ClientId, szUser, szPwd, dFConnection.isConnected)).Result;
                    }
                    else
                    {
                        dFConnection.Token = Task.Run(() => dFConnection.Auth.GetAzureToken(dFConnection.ResourceId, dFConnection.AADInstance, dFConnection.ClientId, dFConnection.RedirectURI, dFConnection.isConnected, false)).Result;
                    }

                    if (dFConnection.Token == null)
                    {
                        if (bAsync)
                        {
                            StringBuilder objWebError = this.RequestData.Append("<error>Error Acquiring Azure Token!</error>");
                            this.AllDone = true;
                        }
                        else
                            Message = "<error>" + dFConnection.Auth.Message + "</error>";
                        return false;
                    }
                }
                else
                    dFConnection.Token = null;
            }
            else
            {
                // if credentials not already assigned (by previous call presumably) then either do it now...
                // note, if GetToken is called before a call to SendAsyncXMLRequest, then the credentials
                // will still be null, and SendAsyncXMLRequest then sets this.dFConnection.ServerCredentials
                if (dFConnection.ServerCredentials == null)
                {
                    if (szPwd != "")
                    {
                        string [] szUserIds = szUser.Split('\\'); //split uid into user id part and domain part
                        string szDomain = "";
                        string szUserId = "";
                    
                        if (szUserIds.Length == 2)
                        {
                            szDomain = szUserIds[0];
                            szUserId = szUserIds[1];
                        }
                        else
                        {
                            szUserId = szUserIds[0];
                        }
                    
                        dFConnection.ServerCredentials = new NetworkCredential(szUserId, szPwd, szDomain);
                    }
                    else // or get default credential from logged in windows user if there is not one
                    {
                        //Get Server Credentials
                        dFConnection.ServerCredentials = CredentialCache.DefaultNetworkCredentials;
                    }
                }
            }
            return true;
        }
       
        private static void RespCallback(IAsyncResult asyncResult)
        {
            RequestState oRequestState = (RequestState)asyncResult.AsyncState;
        
            try
            {
                // This is where the response returned to us from the web
                // service call is retrieved and reading of its stream starts.
                WebRequest oWebRequest = oRequestState.request;
                
                oRequestState.response = oWebRequest.EndGetResponse(asyncResult);
                
                // Store the response object
                var oStream = oRequestState.response.GetResponseStream();
                oRequestState.responseStream = oStream;
                
                IAsyncResult oIAsyncResult = oStream.BeginRead(oRequestState.bufferRead, 0, oRequestState.BUFFER_SIZE, new AsyncCallback(ReadCallBack), oRequestState);
                
            }
            catch (Exception oEx)
            {
                if (oRequestState.InProgress == null)
                {
                    StringBuilder objWebError = oRequestState.WebService.RequestData.Append("<error>" + "RespCallback: " + String.Format("Message:{0}", oEx.Message) + "</error>");
                }
                else
                {
                    oRequestState.InProgress.ChatAppendText("RespCallback: Exception raised!", false);
                    oRequestState.InProgress.ChatAppendText(String.Format("Message:{0}", oEx.Message), true);
                }
                oRequestState.AllDone = true;
                oRequestState.WebService.AllDone = true;
                }
        }

        private static void ReadCallBack(IAsyncResult asyncResult)
        {
            RequestState oRequestState = (RequestState)asyncResult.AsyncState;
            try
            {
                Stream oStream = oRequestState.responseStream;
                int read = oStream.EndRead(asyncResult);
                // Read the next chunk of the response and keep reading until it is exhausted.
                if (read > 0)
                {
                    char[] aChars = new char[oRequestState.decoder.GetCharCount(oRequestState.bufferRead, 0, read)];
                    string szHtmlChunk = new string(aChars, 0, oRequestState.decoder.GetChars(oRequestState.bufferRead, 0, read, aChars, 0));

                    //strip \r\n from the buffer when we are w/d-Copilot
                    if (dFGlobals.dFConnection.CustomerId != "")
                        szHtmlChunk = szHtmlChunk.Replace("\r\n", "");

                    if (szHtmlChunk != "")
                    {
                        oRequestState.WebService.RequestData.Append(szHtmlChunk);

                        if (oRequestState.InProgress != null)
                            oRequestState.InProgress.ChatAppendText(szHtmlChunk, false);
                    }
                    IAsyncResult oIAsyncResult = oStream.BeginRead(oRequestState.bufferRead, 0, oRequestState.BUFFER_SIZE, new AsyncCallback(ReadCallBack), oRequestState);
                }
                else
                {
                    oStream.Close();
                    oRequestState.AllDone = true;
                    oRequestState.WebService.AllDone = true;
                    if (oRequestState.InProgress != null)
                        oRequestState.InProgress.ChatAppendText("", true);
                }
            }
            catch (Exception oEx)
            {
                if (oRequestState.InProgress == null)
                {
                    StringBuilder objWebError = oRequestState.WebService.RequestData.Append("<error>" + "RespCallback: " + String.Format("Message:{0}", oEx.Message) + "</error>");
                }
                else
                {
                    oRequestState.InProgress.ChatAppendText("ReadCallBack: Exception raised!", false);
                    oRequestState.InProgress.ChatAppendText(String.Format("Message:{0}", oEx.Message), true);
                }
                oRequestState.AllDone = true;
                oRequestState.WebService.AllDone = true;
            }
        }
    }

    public class RequestState
    {

        public byte[] bufferRead;
        public WebRequest  request;
        public WebResponse response;
        public Stream       responseStream;
        public dFInProgress InProgress;
        public dFWebService WebService;
        public bool AllDone = false;
        public int BUFFER_SIZE = 1024;
        public Decoder decoder = Encoding.UTF8.GetDecoder();
        
        public RequestState(int nBufferSize)
        {
            BUFFER_SIZE = nBufferSize;
            this.bufferRead = new byte[BUFFER_SIZE];
            this.WebService = null;
            this.request = null;
            this.responseStream = null;
            }
    }
}
