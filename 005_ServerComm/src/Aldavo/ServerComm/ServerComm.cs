/*
 * Routes server-communication commands from the engine onto a command queue, and lazily creates
 * the catalog, purchase, download and HTTP managers that talk to the server. InitializeModule must
 * run first: it stores the engine and settings, subscribes to the engine's ServerCommEvent and to
 * settings changes, and creates the queue whose ServerCommMessageHandler is given this object.
 * Events only enqueue commands, and Run processes them through HandleQueue. ShutDown stops the
 * queue and then each manager that was created.
 */
using Common;
using Aldavo.Common.DataTypes.Configuration10;

namespace Aldavo.ServerComm
{
    /// <summary>
    /// It will synchronous important data in the application with server
    /// 
    /// It will mainly get three important info at application level
    /// software, settings and firmware
    /// and then get more specific catalogs and downloads
    /// </summary>
    public class ServerComm : AbstractRunnable, IEngineModule
    {
        private IEngine m_engine;
        private ISettings m_settings;

        private Aldavo.ServerComm.CatalogManager.CatalogManager m_catalogMgr;
        private Aldavo.ServerComm.PurchaseManager.IPurchaseManager m_purchaseMgr;
        private DownloadManager m_downloadMgr;
        private Aldavo.ServerComm.HTTPManager.HTTPManager2 m_httpMgr;

        private CommandQueue m_serverCommQueue;

        public IEngine Engine { get { return m_engine; } }
        public ISettings Settings { get { return m_settings; } }

        #region Manager Instances
        public Aldavo.ServerComm.HTTPManager.HTTPManager2 HttpManager
        {
            get
            {
                // This is our entry point to CGW code
                if (m_httpMgr == null)
                {
                    // One HTTPManager2 is created, and each manager getter below hands this same
                    // instance to its manager.
                    m_httpMgr = new Aldavo.ServerComm.HTTPManager.HTTPManager2(Settings, Engine);
                }
                return m_httpMgr;
            }
        }

        public Aldavo.ServerComm.CatalogManager.CatalogManager CatalogMgr
        {
            get
            {
                if (m_catalogMgr == null)
                {
                    m_catalogMgr = new Aldavo.ServerComm.CatalogManager.CatalogManager(Engine, Settings);
                    m_catalogMgr.HttpManager = this.HttpManager;
                }
                return m_catalogMgr;
            }
        }

        public Aldavo.ServerComm.PurchaseManager.IPurchaseManager PurchaseMgr
        {
            get
            {
                if (m_purchaseMgr == null)
                {
                    // This passes the m_catalogMgr field, not CatalogMgr, so the purchase manager
                    // gets a catalog manager only if CatalogMgr was read earlier; otherwise it
                    // gets null.
                    m_purchaseMgr = new Aldavo.ServerComm.PurchaseManager.PurchaseManager(Engine, Settings, m_catalogMgr);
                    m_purchaseMgr.HttpManager = this.HttpManager;
                }
                return m_purchaseMgr;
            }
        }

        public DownloadManager DownloadMgr
        {
            get
            {
                if (m_downloadMgr == null)
                {
                    m_downloadMgr = new DownloadManager(Engine, Settings);
                    m_downloadMgr.HttpManager = this.HttpManager;
                }
                return m_downloadMgr;
            }
        }
        #endregion

        #region Initialize
        //init
        public void InitializeModule(IEngine engine, int queueLimit, ISettings settings)
        {
            m_engine = engine;
            m_settings = settings;
            m_engine.EngineDispatcher.ServerCommEvent.AddListener(new CommandDelegate(OnServerCommEvent));
            m_settings.AddListener(new SettingsChanged(OnSettingsChanged));

            // The message handler is given this module, and queue handling goes through it.
            m_serverCommQueue = new CommandQueue(new ServerCommMessageHandler(this), queueLimit);
        }

        /// <summary>
        /// Leaves the module uninitialized; InitializeModule must be called before events arrive or
        /// Run starts, since both use the queue.
        /// </summary>
        public ServerComm()
        {
        }

        public ServerComm(IEngine engine, int queueLimit, ISettings settings)
            : this()
        {
            InitializeModule(engine, queueLimit, settings);
        }

        //destruct
        ~ServerComm()
        {
            m_engine.EngineDispatcher.ServerCommEvent.RemoveListener(new CommandDelegate(OnServerCommEvent));
            m_settings.RemoveListener(new SettingsChanged(OnSettingsChanged));
        }
        #endregion

        #region Event Handlers
        private void OnServerCommEvent(CommandItem item, IEngine engine, ISettings settings)
        {
            // Runs on whichever thread raises the event and only enqueues; HandleQueue deals with
            // the command later.
            m_serverCommQueue.EnqueueCommand(item);
        }

        private void OnSettingsChanged()
        {
        }
        #endregion

        protected override void Run()
        {
            // The start event is set before queue handling begins, so anything waiting on it is
            // released as soon as Run starts.
            m_startEvent.Set();
            m_serverCommQueue.HandleQueue();
        }

        /// <summary>
        /// Allows ServerComm to stop the background command queue and quit
        /// </summary>
        public void ShutDown()
        {
            // The queue is stopped first; managers whose getters were never read are still null
            // and are skipped.
            m_serverCommQueue.StopQueue();

            // Stop the HTTPManagers
            if (m_httpMgr != null)
            {
                m_httpMgr.Shutdown();
            }

            // Stop the DownloadManager
            if (m_downloadMgr != null)
            {
                m_downloadMgr.ShutDown();
            }

            // Stop the PurchaseManager
            if (m_purchaseMgr != null)
            {
                m_purchaseMgr.Shutdown();
            }

            // Stop the CatalogManager
            if (m_catalogMgr != null)
            {
                m_catalogMgr.Shutdown();
            }

            // Blocks the caller for one second after the shutdown calls return.
            System.Threading.Thread.Sleep(1000);
        }
    }
}
