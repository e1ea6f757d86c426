using System;
using Aldavo.Common;

namespace Aldavo.ServerComm.ServerCommExceptions
{
    /// <summary>
    /// This exception is raised when the request to GetCatalogs command has failed.
    /// </summary>
    public class GetCatalogsFailedException : Exception
    {
        public GetCatalogsFailedException()
        {
            
        }

    }
}
