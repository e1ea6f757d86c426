using System;
using Aldavo.Common;
using Aldavo.Common.LocMgr.Res;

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
