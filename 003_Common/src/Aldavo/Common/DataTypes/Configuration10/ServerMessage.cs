using System;

namespace Aldavo.Common.DataTypes.Configuration10
{
    /// <summary>
    /// A message of the server to show to the user: a query with a title and a body text.
    /// </summary>
    [Serializable]
    public class ServerMessage : QueryRequest
    {
    }
}
