using System;
using System.Net;
using System.IO;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Aldavo.Common;
using Aldavo.Common.Queueing;
using Common;
using Aldavo.Common.DataTypes;

namespace Aldavo.ServerComm.HTTPManager
{
    /// <summary>
    /// Summary description for HTTPManager2.
    /// </summary>
    public class HTTPManager2 : IHTTPManager2
    {
        public bool CancelOperation { get { return m_cancelOperation; } set { m_cancelOperation = value; } }

        // True if shutdown request has arrived
        private static bool s_shutdown = false;

        // Settings object instance
        private ISettings m_settings = null;

        // Engine object reference
        private IEngine m_engine = null;
        
        // If true accept expired certificate
        private bool m_acceptExpiredCertificate = false;

        // Force the HTTP process to cancel
        private object m_processLock = new Object();
        private bool m_cancelOperation = false;
        private EServerCertificateError m_serverError;
        private System.Threading.ManualResetEvent m_userResponseHandler = new System.Threading.ManualResetEvent(false);

        // Lock for the log file
        private object locker = new Object();
       
        #region Ctor

        /// <summary>
        /// Standard Ctor
        /// </summary>
        /// <param name="settings">Settings object instance</param>
        /// <param name="engine">Look above</param>
        public HTTPManager2(ISettings settings, IEngine engine)
        {
            // Set the object references
            m_settings = settings;
            m_engine = engine;
            ALDAVOHttpWebRequest.Register();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Create and apply proxy for web request based on a possible saved 
        /// proxy parameter from settings or from IE settings
        /// </summary>
        /// <param name="uri">Request uri</param>
        /// <param name="settings">Settings obj</param>
        private IWebProxy ResolveProxy(string uri, ISettings settings)
        {
            IWebProxy proxy = null;

            // First check closed proxy settings
            if (m_settings.ProxyAddress != null && !m_settings.ProxyAddress.Equals(string.Empty))
                // Create proxy from settings                
                proxy = new WebProxy(settings.ProxyAddress);
            else
            {
                // Proxies
                string proxyService = null;

                // Build proxy from IE config that requires more steps
                ProxyApiWrapper wrap = new ProxyApiWrapper();
                if (wrap.GetIEProxyConfig(out proxyService, uri) == 0 & proxyService != null)
                {
                    #region Proxy config

                    // Proxy string
                    string proxyServices = proxyService.ToString();

                    // Split it at ';'
                    string[] serviceTypes = proxyServices.Split(new char[] { ';' });

                    // Check the proxy service address
                    if (serviceTypes == null || string.IsNullOrEmpty(serviceTypes[0]) || serviceTypes[0].ToLower().StartsWith("https://"))
                        proxy = new WebProxy();  // Build default non-proxy
                    else
                        // Create proxy from the first part of settings
                        proxy = new WebProxy(serviceTypes[0]);

                    // Free the array
                    wrap.FreeString();

                    #endregion
                }
            }

            return proxy;
        }

        /// <summary>
        /// Write to log
        /// </summary>
        /// <param name="bytesToWrite">Bytes to write</param>
        /// <param name="uri">Request uri</param>
        [System.Diagnostics.Conditional("RnD")]
        private void WriteToLog(byte[] bytesToWrite, Uri uri)
        {
            lock (locker)
            {
                try
                {
                    // Build log
                    FileStream stream = new FileStream("httpmgr.log", FileMode.Append, FileAccess.Write);
                    // Add some separator around request xml
                    string buf = Environment.NewLine + "==================================================" + Environment.NewLine;
                    // Write request uri to file
                    buf += " Uri: " + uri.AbsoluteUri + Environment.NewLine;
                    // Add sepa after uri
                    buf += "--------------------------------------------------" + Environment.NewLine;
                    // Convert to bytes
                    byte[] sepBytes = System.Text.Encoding.UTF8.GetBytes(buf);
                    // Write sepa to file
                    stream.Write(sepBytes, 0, sepBytes.Length);
                    // Write request to file
                    stream.Write(bytesToWrite, 0, bytesToWrite.Length);
                    // Write sepa to file
                    sepBytes = System.Text.Encoding.UTF8.GetBytes(Environment.NewLine + "++++++++++++++++++++++++++++++++++++++++++++++++++" + Environment.NewLine);
                    stream.Write(sepBytes, 0, sepBytes.Length);
                    // Flush
                    stream.Flush();
                    // Close
                    stream.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Send http request
        /// </summary>
        /// <param name="webRequest">Web request</param>
        /// <param name="reqProc">request processor</param>
        /// <returns></returns>
        private AldavoError SendRequest(WebRequest webRequest, IRequestProcess reqProc)
        {
            // Operation result
            AldavoError status = AldavoError.NO_ERROR;

            // Register function to check the server certificate
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(VerifyServerCertificate);
            Stream reqStream = null;
            try
            {
                // Generate the request string
                byte[] buff = System.Text.Encoding.UTF8.GetBytes(reqProc.GetRequest());

                // Set content length
                webRequest.ContentLength = buff.Length;

                // Get request stream from web request
                reqStream = webRequest.GetRequestStream();

                // Write bytes to request stream
                reqStream.Write(buff, 0, buff.Length);
            }
            catch (WebException)
            {
                throw; // Process this up ordinarily
            }
            catch (Exception /*ex*/)
            {
                status = AldavoError.SYSTEM_ERROR;
            }
            finally
            {
                // Close on success and on server error
                if (reqStream != null)
                    // Close request stream
                    reqStream.Close();
            }

            // Return operation result
            return status;
        }

        /// <summary>
        /// Get response stream from server
        /// </summary>
        /// <param name="webRequest">Web request</param>
        /// <param name="reqProc">request processor</param>
        /// <returns></returns>
        private AldavoError GetResponse(WebRequest webRequest, IRequestProcess reqProc)
        {
            // Operation status
            AldavoError status = AldavoError.NO_ERROR;

            // Response object
            WebResponse _response = null;

            // Response from server as stream
            StreamReader responseStream = null;
            
            try
            {
                // Sends a request, waits for the response, and then gets a web response object
                _response = webRequest.GetResponse();

                // Response string
                string respStr = null;

                // Get the respose stream
                responseStream = new System.IO.StreamReader(_response.GetResponseStream());

                // Read the stream as string
                respStr = responseStream.ReadToEnd();

                // Initialize the response processor with the string
                if (!reqProc.ParseResponse(respStr))
                    status = AldavoError.SERVER_ERROR;
            }
            catch (WebException)
            {
                throw;   // Process this up ordinarily
            }
            catch (Exception)
            {
                // Write the error
                status = AldavoError.SYSTEM_ERROR;
            }
            finally
            {
                // Close response stream
                if (responseStream != null)
                {
                    responseStream.Close();
                    responseStream = null;
                }
                // Close any response stream
                if (_response != null)
                {
                    // Close response stream
                    _response.Close();  
                    responseStream = null;
                }
            }
            return status;
        }

        /// <summary>
        /// Create and custom web request
        /// </summary>
        /// <param name="uri">Uri of request</param>
        /// <returns>Created (and customized) web request</returns>
        private WebRequest PrepareWebRequest(string uri)
        {
            // Create request instance
            WebRequest request = System.Net.WebRequest.CreateDefault(new Uri(uri));

            // Make sure it is http web request
            HttpWebRequest starterHTTPRequest = (request as HttpWebRequest);

            // Check that the cast succeeded
            if (starterHTTPRequest == null)
                throw new WebException("Using NON-HTTP web request! (" + request.GetType() + ")", WebExceptionStatus.ProtocolError);

            // Set post request as default
            starterHTTPRequest.Method = "POST";

            // Set content type
            starterHTTPRequest.ContentType = "application/x-www-form-urlencoded";

            // Set the timeout for the connection
            starterHTTPRequest.Timeout = m_settings.ServerTimeOut;

            // Hmmm. If this is not set we are modifing ServicePoint's
            // default value - which is typically false
            starterHTTPRequest.ServicePoint.Expect100Continue = true;

            // We do not expect to have multiple request to a same uri 
            // within the lifetime of this request (?)
            starterHTTPRequest.KeepAlive = false;

            // Return the request
            return starterHTTPRequest;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Process a request:
        /// Send a request to the server and fill the response object with the XML respinse string
        /// 
        /// Returns NO_ERROR on success. See AldavoError
        /// enumeration for more details
        /// </summary>
        /// <param name="uri">Uri</param>
        /// <param name="reqProc">Request processor</param>
        /// <returns>AldavoError</returns>
        public AldavoError ProcessRequest(string uri, IRequestProcess reqProc)
        {
            // Status
            AldavoError status = AldavoError.NO_ERROR;

            // Initialize uri in response
            reqProc.Uri = uri;

            // Related web request
            WebRequest webRequest = null;

            // Prepare web request
            webRequest = PrepareWebRequest(uri);

            // Apply proxy settings
            try
            {
                webRequest.Proxy = ResolveProxy(uri, m_settings);
            }
            catch (Exception /*proxye*/)
            {
                // Set the error
                status = AldavoError.SYSTEM_ERROR;
            }
            
            // Shut down?
            if (s_shutdown)
                status = AldavoError.COMMUNICATION_CANCELED;

            try
            {
                // Check status
                if (status == AldavoError.NO_ERROR)
                    // Send the request
                    status = SendRequest(webRequest, reqProc);

                // Check status
                if (status == AldavoError.NO_ERROR && s_shutdown)
                    status = AldavoError.COMMUNICATION_CANCELED;
            }
            catch (WebException)
            {
                throw;   // Process this up ordinarily
            }
            catch (Exception /*sndre*/)
            {
                // Set the error
                status = AldavoError.SYSTEM_ERROR;                
            }

            try
            {
                // Check status
                if (status == AldavoError.NO_ERROR)
                    // Get response from server and parse it
                    status = GetResponse(webRequest, reqProc);
            }
            catch (WebException)
            {
                throw;   // Process this up ordinarily
            }
            catch (Exception /*ge*/)
            {
                // Set the error
                status = AldavoError.SYSTEM_ERROR;
            }

            // Return the error
            return status;
        }

        /// <summary>
        /// Download
        /// </summary>
        /// <param name="download">FileDownload</param>
        /// <returns>AldavoError</returns>
        public AldavoError ProcessDownload(FileDownload download)
        {
            AldavoError status = AldavoError.NO_ERROR;

            // Start!
            try
            {
                download.StartDownload(ResolveProxy(download.Uri.AbsoluteUri, m_settings));
            }
            catch (WebException /*e*/)
            {
                status = AldavoError.MASTER_NOT_AVAILABLE;
            }
            catch (Exception /*e*/)
            {
                status = AldavoError.SYSTEM_ERROR;
            }

            return status;
        }

        /// <summary>
        /// Verifies HTTPS-connection's server certificate validity and its matching to the Profile's server address.
        /// If the hostname of the Profile's server address doesn't match to the server certificate's CN and user doesn't
        /// want to continue, then connection is terminated.
        /// If the server certificate is expired and user doesn't want to continue, then connection is terminated.
        /// If the server certificate is expired then the error code, EServerCertificateError.CertificationHasExpired is set.
        /// Else, if the hostname of the Profile's server address doesn't match to the server certificate's CN then 
        /// the error code, EServerCertificateError.CertificateHasNotValidName is set.
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="cert">Server certificate</param>
        /// <param name="chain">Server certificate's chain</param>
        /// <param name="sslPE">SSL policy errors</param>
        /// <returns>True if certificate is valid else false</returns>
        private bool VerifyServerCertificate(System.Object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors sslPE)
        {
            //                              NOTE!!!
            //
            // Client shall check does the hostname of the Profile's server address matches to the
            // server certificate's CN even if the HTTPS connection is not considered trusted. This
            // may happen, for example, if the Certificate Authority that has signed the server certificate
            // is not trusted by the device operating system.            

            if (!CheckCertificationName(sender, cert))
            {
                return false;
            }

            if (sslPE == SslPolicyErrors.None)
            {
                return true;
            }

            if ((sslPE & SslPolicyErrors.RemoteCertificateNotAvailable) != 0 ||
                ((sslPE & SslPolicyErrors.RemoteCertificateNameMismatch) != 0 && !((HttpWebRequest)sender).Address.Equals(m_settings.MasterUri)))
            {
                return false;
            }

            foreach (X509ChainStatus chainStatus in chain.ChainStatus)
            {
                if (chainStatus.Status != X509ChainStatusFlags.NoError && chainStatus.Status != X509ChainStatusFlags.NotTimeValid)
                {
                    return false;
                }
            }

            if (!CheckCertificationValidity(chain))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks if the server certificate has expired. Server certificate is considered
        /// expired if it is not time valid. If the server certificate is
        /// expired then the user is asked if he accepts expired certificates. If the user
        /// accepts expired certificates then the server certificate is considered valid
        /// else the invalid.
        /// </summary>
        /// <param name="chain">The server certificate's chain</param>
        /// <returns>
        /// Returns true if the server certificate is considered valid otherwise returns false
        /// </returns>
        private bool CheckCertificationValidity(X509Chain chain)
        {            
            foreach (X509ChainStatus chainStatus in chain.ChainStatus)
            {
                // If the certificate is not time valid
                if (chainStatus.Status == X509ChainStatusFlags.NotTimeValid)
                {
                    HandleYesNoMessageBox("MessageBox.ServerCertificationExpired");

                    // If user doesn't want to accept expired certificates
                    if (m_acceptExpiredCertificate == false)
                    {
                        EServerError = EServerCertificateError.CertificationHasExpired;
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Checks if the web request address matches to the server certificate's CN. Only requests
        /// sent to the Profile's master server address are checked, other addresses are considered valid.
        /// WebRequest sender is in form of System.Net.HttpWebRequest.
        /// If the web request address is invalid then the user is asked if he accepts invalid web request
        /// addresses. If the user accepts invalid web request addresses then the web request address is valid.
        /// </summary>
        /// <param name="sender">Web request sender</param>
        /// <param name="cert">Server certificate</param>
        /// <returns>
        /// Returns true if the web request address matches to the server certificate's CN otherwise returns false
        /// </returns>
        private bool CheckCertificationName(object sender, X509Certificate cert)
        {
            if (((HttpWebRequest)sender).Address.Equals(m_settings.MasterUri) &&
                new X509Certificate2(cert).GetNameInfo(X509NameType.SimpleName, false) != "config.catalogserver.example")
            {
                HandleYesNoMessageBox("MessageBox.ServerCertificationNameConflict");

                // If user doesn't want to accept expired certificates
                if (m_acceptExpiredCertificate == false)
                {
                    EServerError = EServerCertificateError.CertificateHasNotValidName;
                    return false;
                }
            }

            return true;
        }

        public EServerCertificateError EServerError
        {
            get { return m_serverError; }
            set { m_serverError = value; }
        }

        public void SendInstallNotify(string installNotifyUri)
        {
            Uri uri = new Uri(installNotifyUri);
            WebRequest request = WebRequest.Create(installNotifyUri);

            // Apply proxy settings
            request.Proxy = ResolveProxy(uri.DnsSafeHost, m_settings);
            
            request.Method = "GET";

            // Set content type
            request.ContentType = "application/x-www-form-urlencoded";

            // Set the timeout for the connection
            request.Timeout = m_settings.ServerTimeOut;

            // We do not expect to have multiple request to a same uri 
            // within the lifetime of this request (?)
            (request as HttpWebRequest).KeepAlive = false;
            
            // Get response. If there is any error, then exception is thrown.
            WebResponse response = request.GetResponse();
            response.Close();
        }

        /// <summary> 
        /// This method handles the "yes/no message box". Method first sends
        /// the message box request into the engine. Then it waits until the
        /// message box function of the engine thread handles the message.
        /// </summary> 
        /// <param name="message">Message that is displayed to the user</param>
        private void HandleYesNoMessageBox(string message)
        {
            // NotificationMessage
            NotificationMessage msg = new NotificationMessage();

            // Create a new command item
            CommandItem item = new CommandItem(ECommandNumber.NOTIFMSG);

            // That the client would localize the string.
            msg.RequestLocalizedString = true;

            // This is the notification message
            msg.Description = message;

            // This defines the character of the message
            msg.NotificationForum = NotificationForum.YESNO;

            // This is the message data
            item.Object = msg;

            // This is the handler when command is executed.
            item.CommandExecutedEvent += new CommandItem.CommandExecutedEventHandler(OnCommandExecutedEvent);

            // Put command item into the queue
            m_engine.EnqueueCommand(item);

            // Wait until the command is executed
            m_userResponseHandler.WaitOne();
            m_userResponseHandler.Reset();
        }

        /// <summary>
        /// This function is executed when request handling thread 
        /// gets response from engine thread.
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="data">User defined data</param>
        private void OnCommandExecutedEvent(CommandItem sender, object data)
        {
            m_acceptExpiredCertificate = (bool)data;
            m_userResponseHandler.Set();
        }

        public void Shutdown()
        {
            s_shutdown = true;
        }
        #endregion
    }
}
