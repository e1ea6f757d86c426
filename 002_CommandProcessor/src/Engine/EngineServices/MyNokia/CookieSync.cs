using System;
using System.Collections.Generic;

using Common.DataTypes.CookieSync;
using Aldavo.Common.DataTypes.Configuration10;

using System.IO;
using Common;
using System.Runtime.Serialization;

namespace Engine.EngineServices.MyNokia
{
    //
    // Manages a session's instance of CookieSync
    // Each session involves creating a CookieSync instance for cookies synch.
    //
    // One session will have one instance of CookieSync
    //
    // m_sharedCookies
    // Shared cookies are identified from HTTP cookies usually when 
    // dealing with a request for the mynokia origin
    //
    // m_current Cookies
    // This object will always reflect the current HTTP cookies, together
    // persisted in a file for a particular session
    //
    public class CookieSync
    {
        private bool m_cookiesChanged = false; // have current cookies changed?
        private List<string> m_sharedCookies = new List<string>();
        private Dictionary<string, CookieOperation> m_currentCookies =
                    new Dictionary<string, CookieOperation>();
        private string m_VersionCookieCrumbName = "Version"; // We need to ignore this crumb as it has no value and messes this up

        private string m_baseCookiePath = string.Empty;
        private string m_cookiesFilePath = string.Empty;
        private string m_sharedCookiesFilePath = string.Empty;
        private string m_ssid = string.Empty;

        /// <param name="baseCookiePath">Root path for cookie files</param>
        public CookieSync(string baseCookiePath)
        {
            m_baseCookiePath = baseCookiePath;
        }

        public bool CookiesChanged
        {
            get { return m_cookiesChanged; }
            set { m_cookiesChanged = value; }
        }


        public void Setup(string ssid)
        {
            // add the session's ssid to the CookieSync cookie file
            m_ssid = ssid;
            Directory.CreateDirectory(m_baseCookiePath);
            m_sharedCookiesFilePath = Path.Combine(m_baseCookiePath, "SharedCookies_" + ssid);
            m_cookiesFilePath = Path.Combine(m_baseCookiePath, "Cookies_" + ssid);

            // check for existing shared cookie instance for this ssid
            m_sharedCookies = (List<string>)LoadData(m_sharedCookiesFilePath, typeof(List<string>));

            // no serialized cookie instance. Create new one			
            if(m_sharedCookies == null)
                m_sharedCookies = new List<string>();

            m_currentCookies = (Dictionary<string, CookieOperation>) 
                LoadData(m_cookiesFilePath, typeof(Dictionary<string, CookieOperation>));

            if(m_currentCookies == null)
                m_currentCookies = new Dictionary<string, CookieOperation>();
        }


        public Dictionary<string, CookieOperation> GetPreminetCookies()
        {
            return m_currentCookies;
        }

        /// <summary>
        /// Build HTTP cookies from all the current cookies
        /// </summary>
        public List<ALDAVOHttpCookie> GetHttpCookies()
        {
            string tmpCookieString = string.Empty;
            string strCrumbValue = string.Empty;
            string key = string.Empty;
            List<ALDAVOHttpCookie> colCookies = new List<ALDAVOHttpCookie>();
            if (m_currentCookies != null)
            {
                foreach (KeyValuePair<string, CookieOperation> entry in 
                    m_currentCookies)
                {
                    CookieOperation cookie = entry.Value;
                    ALDAVOHttpCookie aldavoHttpCookie = new ALDAVOHttpCookie();
                    key = cookie.Key;
                    strCrumbValue = string.Empty;
                    foreach(KeyValuePair<string, string> crumb 
                            in cookie.Values)
                    {
                        strCrumbValue = strCrumbValue + crumb.Value;
                        tmpCookieString = tmpCookieString + key + "=" + strCrumbValue;
                        aldavoHttpCookie.CookieString = tmpCookieString;
                        aldavoHttpCookie.SourceUrl = cookie.SourceUri;
                        colCookies.Add(aldavoHttpCookie);
                        tmpCookieString = "";
                    }
                }
            }
            return colCookies;
        }

        public void UpdateSharedCookies(string sharedCookies)
        {
            string[] cookieArray = sharedCookies.Split(' ');

            for (int i = 0; i < cookieArray.Length; i++)
            {
                if (!m_sharedCookies.Contains(cookieArray[i]))
                    m_sharedCookies.Add(cookieArray[i]);
            }
            SaveData(m_sharedCookiesFilePath, m_sharedCookies);
        }


        private object LoadData(string strPath, Type dataType)
        {
            object obj = null;
            FileStream fs = null;
            DataContractSerializer serializer = new DataContractSerializer(dataType);

            if(File.Exists(strPath))
            {
                try
                {
                    fs = new FileStream(strPath, FileMode.OpenOrCreate);
                    obj = serializer.ReadObject(fs);
                }
                catch(FileNotFoundException)
                {}
                catch(ArgumentNullException)
                {}
                catch(System.Runtime.Serialization.SerializationException)
                {}
                catch(System.Security.SecurityException)
                {}
                finally
                {
                    fs.Close();
                }
            }

            return obj;
        }


        private void SaveData(string path, object data)
         {
             if(data != null)
             {
                 DataContractSerializer serializer = new DataContractSerializer(data.GetType());
                 FileStream fs = null;
                 try
                 {
                     fs = new FileStream(path, FileMode.Create);
                     serializer.WriteObject(fs, data);
                 }
                 catch(ArgumentNullException)
                 {}
                 catch(System.Runtime.Serialization.SerializationException)
                 {}
                 catch(System.Security.SecurityException)
                 {}
                 finally
                 {
                     fs.Close();
                 }
             }
         }


        private Dictionary<string, CookieOperation> ParseHTTPCookies(string httpCookies, string strSourceUri)
        {
            CookieOperation cookieOp = null;
            string[] tmpArray = null;
            string strCookie = string.Empty;
            Dictionary<string, CookieOperation> destCookies = 
                new Dictionary<string, CookieOperation>();
            // This normally is HTTP request cookies

            if (httpCookies == string.Empty)
                return null;

            foreach (string str in httpCookies.Split(';'))
            {
                strCookie = str;
                strCookie = strCookie.Trim();
                tmpArray = strCookie.Split('=');                
                if (tmpArray.Length == 2)
                {
					if(!tmpArray[0].Equals(m_VersionCookieCrumbName))
					{
						cookieOp = new CookieOperation();
						cookieOp.Values = new Dictionary<string, string>();
						cookieOp.Key = tmpArray[0];
						cookieOp.Values.Add("0", tmpArray[1]);
						cookieOp.SourceUri = strSourceUri;
						destCookies.Add(cookieOp.Key, cookieOp);
					}
                }
            }
            return destCookies;
        }

        /// <summary>
        /// Parse the HTTP cookies and sync them with the current cookies
        /// </summary>
        public void SyncCookies(string httpCookies, string strSourceUri)
        {
            SyncCookies(ParseHTTPCookies(httpCookies, strSourceUri));
        }

		private string GetVersion(string strCookieValue)
		{
			// Contains any version statement?
			if(strCookieValue.Contains(m_VersionCookieCrumbName))
			{
				// Split off all cookie crumbs
				foreach(string strCrumb in strCookieValue.Split(';'))
				{
					if(strCrumb.Contains(m_VersionCookieCrumbName)) // version?
					{
						return strCrumb; // we found "Version"
					}
				}
			}
			// Nome of our crumbs had "Version"
			return string.Empty;
		}

		/// <summary>
        /// Check for changes in Dictionaries and update
        /// </summary>
        public void SyncCookies(Dictionary<string, CookieOperation> preminetCookies)
        {
			m_cookiesChanged = false;

            CookieOperation cookieOp = null;
			string strCookieValue = string.Empty;

            if (preminetCookies != null)
            {
                foreach (KeyValuePair<string, CookieOperation> kvp in 
                    preminetCookies)
                {
                    cookieOp = kvp.Value;

                    if ((cookieOp != null) && m_sharedCookies.Contains(cookieOp.Key))
                    {
                        if (m_currentCookies.ContainsKey(cookieOp.Key))
                        {
							// get the cookie's crumb string value
							strCookieValue = m_currentCookies[cookieOp.Key].Values["0"];
						
							// we have a mismatch between the cookie in curren and the one from Premium
							if(strCookieValue.Equals(cookieOp.Values["0"]) == false)
                            {
                                m_currentCookies[cookieOp.Key] = cookieOp;
                                m_cookiesChanged = true;
                            }
                        }
                        else
                        {
                            m_cookiesChanged = true;
                            m_currentCookies.Add(cookieOp.Key, cookieOp);
                        }
                    }
                }

                if (m_cookiesChanged)
                {
                    SaveData(m_cookiesFilePath, m_currentCookies);
                }
            }
        }
    }
}
