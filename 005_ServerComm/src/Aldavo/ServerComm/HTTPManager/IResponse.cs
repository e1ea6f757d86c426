namespace Aldavo.ServerComm.HTTPManager
{
    /// <summary>
    /// defines response object
    /// </summary>
    public interface IResponse
    {
        /// <summary>
        /// Returns whether xmlResponse was parsed.
        /// </summary>
        bool ParseResponse(string xmlResponse);
 
    }
}
