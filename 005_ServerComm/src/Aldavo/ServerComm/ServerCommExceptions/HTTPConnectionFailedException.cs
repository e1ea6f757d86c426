using System;
using Aldavo.Common;

namespace Aldavo.ServerComm.ServerCommExceptions
{
    /// <summary>
    /// This exception is raised when the HTTP Connection couldn't be made.
    /// </summary>
    public class HTTPConnectionFailedException : Exception
    {
        public HTTPConnectionFailedException()
        {
        }
    }
}
