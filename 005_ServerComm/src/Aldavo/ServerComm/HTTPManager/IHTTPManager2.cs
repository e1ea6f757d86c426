using Aldavo.Common;
using Aldavo.Common.DataTypes.Preminet20;

namespace Aldavo.ServerComm.HTTPManager
{
    /// <summary>
    /// The values start at 1, so the default value 0 matches no named member.
    /// </summary>
    public enum EServerCertificateError
    {
        CertificationHasExpired = 1,
        CertificateHasNotValidName = 2
    }

    /// <summary>
    /// defines a HTTP manager. Used to perform HTTP commands such as
    /// downloads and http request messages.
    /// </summary>
    public interface IHTTPManager2
    {
        /// <summary>
        /// Sends the request built by reqProc to uri, and hands the reply back to the same object
        /// to parse.
        /// </summary>
        AldavoError ProcessRequest(string uri, IRequestProcess reqProc );

        AldavoError ProcessDownload(global::Common.FileDownload download);

        EServerCertificateError EServerError { get;}
    }
}
