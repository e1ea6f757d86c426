using System;
using System.Net;

namespace Aldavo.ServerComm.HTTPManager
{
    public class ALDAVOHttpWebRequest : WebRequest
    {
        Uri m_uri;

        public ALDAVOHttpWebRequest(Uri uri)
        {
            m_uri = uri;
        }

        public override System.Uri RequestUri
        {
            get { return m_uri; }
        }

        public static bool Register()
        {
            IWebRequestCreate creator = new ALDAVOHttpWebRequestCreator();

            // Returns false when the prefix is already registered.
            return WebRequest.RegisterPrefix("http://", creator);
        }
    }
}
