using System;
using Aldavo.Common;

namespace Aldavo.ServerComm.ServerCommExceptions
{
    /// <summary>
    /// This exception is raised when the certificate verification failed.
    /// </summary>
    public class InvalidCertificateException : Exception
    {
        public InvalidCertificateException()
        {
        }
    }
}
