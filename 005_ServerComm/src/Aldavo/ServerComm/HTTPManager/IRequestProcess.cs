namespace Aldavo.ServerComm.HTTPManager
{
    /// <summary>
    /// defines request and respons objects
    /// </summary>
    public interface IRequestProcess : IRequest, IResponse
    {
        /// <summary>
        /// The address the request goes to.
        /// </summary>
        string Uri { get; set; }
    }
}
