using System;
using Aldavo.Common;

namespace Aldavo.ServerComm.ServerCommExceptions
{
    /// <summary>
    /// This exception is raised when the request to BrowseCatalog command has failed.
    /// </summary>
    public class BrowseCatalogFailedException : Exception
    {
        public BrowseCatalogFailedException()
        {
        }
    }
}
