/*
 * Carries one browse operation's data from the worker that runs it to the completion callback.
 * This includes the AsyncOperation given at construction, the command, and the request object. It
 * also holds the outcome as result data, status, exception and catalog access key. Every property
 * is a plain get/set with no locking.
 */
using System;
using System.ComponentModel;
using Common;
using Aldavo.ServerComm.HTTPManager;
using Aldavo.Common;

namespace Aldavo.ServerComm
{
    public class BrowseCatalogState
    {
		private object m_object;
		private CommandItem m_cmdItem;
		private AldavoError m_status;
		private Exception m_exception;
		private AsyncOperation m_asyncOp;
		private IRequestProcess m_reqProc;
		/// <summary>
		/// Starts as string.Empty rather than null.
		/// </summary>
		private string m_catalogAccessKey = string.Empty;
		public IRequestProcess RequestInstance
		{
			get { return m_reqProc; }
			set { m_reqProc = value; }
		}

		public BrowseCatalogState(AsyncOperation asyncOp)
		{
			m_asyncOp = asyncOp;
		}

		public AsyncOperation AsyncOperation
		{
			get { return m_asyncOp; }
		}

		public object ResultData
		{
			get { return m_object; }
			set { m_object = value; }
		}

		public CommandItem CommandItem
		{
			get { return m_cmdItem; }
			set { m_cmdItem = value; }
		}

		public AldavoError Status
		{
			get { return m_status; }
			set { m_status = value; }
		}

		public Exception Exception
		{
			get { return m_exception; }
			set { m_exception = value; }
		}

		public string CatalogAccessKey
		{
			get { return m_catalogAccessKey; }
			set { m_catalogAccessKey = value; }
		}
    }
}
