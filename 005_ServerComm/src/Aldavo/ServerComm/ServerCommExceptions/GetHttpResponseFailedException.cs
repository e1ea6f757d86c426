using System;
using Aldavo.Common;

namespace Aldavo.ServerComm.ServerCommExceptions
{
    /// <summary>
    /// This exception is raised when the HTTP response couldn't be obtained.
    /// </summary>
    public class GetHttpResponseFailedException : Exception
    {
        public GetHttpResponseFailedException()
        {
        }
    }
}
