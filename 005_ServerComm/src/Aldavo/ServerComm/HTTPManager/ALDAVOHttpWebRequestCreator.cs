using System;

using System.Net;

namespace Aldavo.ServerComm.HTTPManager
{
    //Custom Web Requester class registered for the http:// URI prefix.
    public class ALDAVOHttpWebRequestCreator : IWebRequestCreate
    {
        public ALDAVOHttpWebRequestCreator() { }

        /// <summary>
        /// Create expects Uri to ensure string is formatted
        /// according to RFC standards.
        /// </summary>
        public WebRequest Create(Uri uri)
        {
            // CreateDefault skips registered prefixes, so this never re-enters itself; callers get
            // the standard request.
            return WebRequest.CreateDefault(uri);
        }
    }
}
