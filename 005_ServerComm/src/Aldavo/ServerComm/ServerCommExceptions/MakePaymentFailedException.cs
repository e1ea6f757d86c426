using System;
using Aldavo.Common;

namespace Aldavo.ServerComm.ServerCommExceptions
{
    /// <summary>
    /// This exception is raised when the request to MakePayment command has failed.
    /// </summary>
    public class MakePaymentFailedException : Exception
    {
        public MakePaymentFailedException()
        {
        }
    }
}
