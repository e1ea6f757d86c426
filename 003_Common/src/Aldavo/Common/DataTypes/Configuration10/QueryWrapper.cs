using System;
using Aldavo.Common.DataTypes.Preminet20;

namespace Aldavo.Common.DataTypes.Configuration10
{
    /// <summary>
    /// This class creates a QueryResponse based on a given QueryRequest object.
    /// 
    /// By default all responses are valid and everything is enabled.
    /// If you wish to set a response as canceled simply set this.
    /// </summary>
    [Serializable]
    public class QueryWrapper
    {
        private System.Collections.Generic.Dictionary<string, QueryResponse>
                m_queryResponseDict;

        private QueryResponse m_queryResponse = new QueryResponse();

# region PUBLIC

	/// <summary>
	/// Builds one QueryResponse per request, keyed by the request's Id rather than by its
	/// dictionary key. A null argument throws NullReferenceException.
	/// </summary>
	public QueryWrapper( System.Collections.Generic.Dictionary<string, 
              QueryRequest> queryRequest )
	{
		// Take this request and convert it into a query response
		QueryResponseWrapper( queryRequest );
	}

	private void QueryResponseWrapper( System.Collections.Generic.Dictionary<string, 
              QueryRequest> queryRequest )
	{
		m_queryResponseDict = new System.Collections.Generic.Dictionary<string, QueryResponse>();

		QueryResponse qr = null;
		Response response;

		foreach ( 
         System.Collections.Generic.KeyValuePair<string, QueryRequest> item in queryRequest 
       )
		{
			 qr = new QueryResponse();

			 qr.Id = item.Value.Id;
			 qr.Semantics = item.Value.Semantics;
			 qr.Cancel = false;
			 qr.Response = new System.Collections.Generic.Dictionary<string, Response>();

			foreach ( System.Collections.Generic.KeyValuePair<string, QueryElement> ele in item.Value.QueryElement )
			{
				response = new Response();
				response.Id = ele.Value.Id;
				response.Semantics = ele.Value.Semantics ;

				// Add throws ArgumentException when two elements share an Id, and
				// ArgumentNullException when an Id is null.
				qr.Response.Add( response.Id, response );
			}

			// The same rule applies to requests: two requests that both have Id "q1" make this Add
			// throw.
			m_queryResponseDict.Add( qr.Id, qr );
		}
	}

	public System.Collections.Generic.Dictionary<string,QueryResponse> QueryResponseDict
	{
		get
		{
			return m_queryResponseDict;
		}
	}

# endregion
    }
}
