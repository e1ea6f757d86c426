/*
 * Runs catalog browses in the background and reports their progress and completion through
 * AsyncOperation, which posts callbacks to the synchronization context captured when BrowseAsync
 * creates the operation. BrowseAsync registers each operation under its command's ticket ID in a
 * locked dictionary and then starts the derived BrowseWorker through a delegate's BeginInvoke. The
 * worker is handed onCompletionMethodDelegate, which leads to CompletionMethod: it removes the
 * ticket and posts completion, raising CatalogBrowseCompleted. CancelAsync posts a cancelled
 * completion for one ticket, and Shutdown does so for every registered ticket.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Threading;

using Common;
using Aldavo.ServerComm.CatalogManager;
using Aldavo.ServerComm.HTTPManager;
using Aldavo.Common.DataTypes;
using Aldavo.Common;

namespace Aldavo.ServerComm
{
	/// <summary>
	/// Abstract base class for all browsers in ServerComm
	/// </summary>
	public abstract class AbstractBrowser
	{
		#region Constructors

		public AbstractBrowser()
		{
			// The callbacks are built here so they exist before any BrowseAsync call hands them to
			// a worker.
			InitializeDelegates();
		}

		#endregion // Constructors
		#region Private member functions
		
		private void InitializeDelegates() {
			onProgressReportDelegate = new SendOrPostCallback(ReportProgress);
            onCompletedDelegate = new SendOrPostCallback(CatalogBrowsed);
			onCompletionMethodDelegate = new SendOrPostCallback(CompletionMethod);
		}
		
		private void ReportProgress(object state)
		{
			ProgressChangedEventArgs e = state as ProgressChangedEventArgs;
			OnReportProgress(e);
		}
            
		private void CatalogBrowsed(object state) {
            AsyncCompletedEventArgs e = state as AsyncCompletedEventArgs;
            OnCatalogBrowseCompleted(e);
		}
		
		private void CompletionMethod(object state) {			
            // The state must be a BrowseCatalogState whose operation carries the CommandItem,
            // because BrowseAsync passed cmdItem to CreateOperation as the user state.
            BrowseCatalogState s = state as BrowseCatalogState;

            AsyncCompletedEventArgs completedArgs = new AsyncCompletedEventArgs(null, false, s);
			// A thread's Name can be set only once, so it is assigned only when still unnamed.
			if (Thread.CurrentThread.Name == null)
				Thread.CurrentThread.Name = GetType().ToString();

			lock (m_userBrowsesToLifetime.SyncRoot)
			{
				// Removing the ticket lets a later BrowseAsync reuse the same TicketID.
				m_userBrowsesToLifetime.Remove(((CommandItem)s.AsyncOperation.UserSuppliedState).TicketID);
			}
			try {
                // PostOperationCompleted ends the operation; posting on an operation that has
                // already completed throws InvalidOperationException.
                s.AsyncOperation.PostOperationCompleted(onCompletedDelegate, completedArgs);
			}
			catch (InvalidOperationException) {
				// Comming here means that the user has already called CancelAsync()
			}
		}
        
		#endregion // Private member functions

        #region Protected member functions

		/// <summary>
		/// Call this function to shutdown the browser.
		/// It cancels all the running async operations.
		/// </summary>
		public void Shutdown() {
			lock (m_userBrowsesToLifetime.SyncRoot)
			{
				foreach(DictionaryEntry keyValue in m_userBrowsesToLifetime)
				{
					// CancelAsync takes the same lock again, which works because a Monitor lock is
					// re-entrant on the owning thread.
					CancelAsync((UInt64)keyValue.Key);
				}
			}
		}
		
        public virtual void BrowseAsync(CommandItem cmdItem,
            ICatalogManager catalogMgr, IHTTPManager2 httpMgr,
            IEngine engine, ISettings settings, IDevice device, string catalogAccessKey)
		{
			AsyncOperation asyncOp =
				AsyncOperationManager.CreateOperation(cmdItem);
		    
			lock (m_userBrowsesToLifetime.SyncRoot)
			{
				// The duplicate check runs under the lock, so two concurrent calls with the same
				// TicketID cannot both register; the second gets ArgumentException before any
				// worker starts.
				if (m_userBrowsesToLifetime.Contains(cmdItem.TicketID)) {
					throw new ArgumentException(
						"There is already a task with ticketID (" + cmdItem.TicketID + ")", "ticketID");
				}
				m_userBrowsesToLifetime[cmdItem.TicketID] = asyncOp;
			}

			workerDelegate = new WorkerEventHandler(BrowseWorker);
            workerDelegate.BeginInvoke(cmdItem, catalogMgr, httpMgr, 
                engine, settings, device, asyncOp, onCompletionMethodDelegate,
                catalogAccessKey, null, null);
        }
		/// <summary>
		/// Cancel a started async operation for the state with ticketID
		/// </summary>
		public void CancelAsync(UInt64 ticketID) {
			lock (m_userBrowsesToLifetime.SyncRoot) {
				// The HybridDictionary indexer returns null for an unknown key, so cancelling an
				// unregistered ticket does nothing.
				Object o = m_userBrowsesToLifetime[ticketID];
				if (o != null) {
					AsyncOperation asyncOp = o as AsyncOperation;
					
					// The cancelled completion carries a fresh state holding only the operation,
					// and the ticket stays registered until CompletionMethod removes it.
					BrowseCatalogState s = new BrowseCatalogState(asyncOp);
					AsyncCompletedEventArgs completedArgs = new AsyncCompletedEventArgs(null, true, s);
					try {
						asyncOp.PostOperationCompleted(this.onCompletedDelegate, completedArgs);
					}
					catch (InvalidOperationException) {
						// Comming here means that the user has already called CancelAsync()
					}
				}
			}
		}
		
		// This is the 'real worker function' for browsing.
        protected abstract void BrowseWorker(CommandItem cmdItem,
            ICatalogManager catalogMgr, IHTTPManager2 httpMgr,
            IEngine engine, ISettings settings, IDevice device,
            AsyncOperation asyncOp, SendOrPostCallback completionMethodDelegate, string catalogAccessKey);

		private delegate void WorkerEventHandler(CommandItem cmdItem,
            ICatalogManager catalogMgr, IHTTPManager2 httpMgr,
            IEngine engine, ISettings settings, IDevice device,
            AsyncOperation asyncOp, SendOrPostCallback completionMethodDelegate, string catalogAccessKey);
        
        protected void OnCatalogBrowseCompleted(AsyncCompletedEventArgs e)
        {
            if (CatalogBrowseCompleted != null)
            {
                CatalogBrowseCompleted(this, e) ;
            }
        }

        protected void OnReportProgress(ProgressChangedEventArgs e)
        {
            if (ProgressChanged != null)
            {
                ProgressChanged(e) ;
            }
        }
        
        #endregion // Protected member functions

        #region Private member variables

        /// <summary>
        /// Maps each UInt64 ticket ID to its AsyncOperation; every access goes through SyncRoot
        /// because workers and callers touch it from different threads.
        /// </summary>
        private HybridDictionary		            m_userBrowsesToLifetime	            = new HybridDictionary() ;
        private WorkerEventHandler                  workerDelegate;

		#endregion // Private member variables

		#region Protected member variables

		protected SendOrPostCallback            onProgressReportDelegate;
        protected SendOrPostCallback            onCompletedDelegate;
	    protected SendOrPostCallback		    onCompletionMethodDelegate;
        
        #endregion // Protected member variables

        #region Event handling
		
        /// <summary>
        /// This event is fired if ReportProgress call is made. ReportProgress () can be called by the methods called by the background thread.
        /// </summary>
        public event ProgressChangedEventHandler ProgressChanged ;

        /// <summary>
        /// This event is called after CatalogBrowse method has completed
        /// </summary>
        public event CatalogBrowseCompletedEventHandler CatalogBrowseCompleted ;

        #endregion // Event handling
        
	}
}
