namespace Aldavo.ServerComm.HTTPManager
{
    /// <summary>
    /// defines request object
    /// </summary>
    public interface IRequest
    {
        /// <summary>
        /// Returns the request body to be sent.
        /// </summary>
        string GetRequest();
 
    }
}
