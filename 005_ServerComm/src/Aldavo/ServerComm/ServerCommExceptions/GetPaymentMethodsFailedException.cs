using System;

namespace Aldavo.ServerComm.ServerCommExceptions
{
    /// <summary>
    /// This exception is raised when the request to GetPaymentMethods command has failed.
    /// </summary>
    public class GetPaymentMethodsFailedException : Exception
    {
        /// <summary>
        /// Carries no message and no inner exception. Only its type tells the caller what failed.
        /// </summary>
        public GetPaymentMethodsFailedException()
        {
        }
    }
}
