using System;
using Aldavo.Common;

namespace Aldavo.ServerComm.ServerCommExceptions
{
    /// <summary>
    /// This exception is raised when the request to BrowsePCClientConfigurations command has failed. 
    /// </summary>
    public class BrowsePCClientConfigurationsFailedException : Exception
    {
        public BrowsePCClientConfigurationsFailedException()
        {
        }
    }
}
