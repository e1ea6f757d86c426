using System;
using System.Collections.Generic;

using Common;

using Aldavo.Common;
using Aldavo.Common.DataTypes.Configuration10;
using Aldavo.Common.DataTypes.Preminet20;
using Aldavo.Common.Queueing;
using JalroTor;

namespace JalroTor
{
    /// <summary>
    /// Represents a skin node group on the catalogs panel
    /// </summary>
    class CatalogsTree : SkinNodeGroup
    {
        private CatalogsTreeSubPanel m_parent = null;

        #region Constructor & Destructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent">Parent skin control</param>
        public CatalogsTree(CatalogsTreeSubPanel parent)
            : base(parent)
        {
            m_parent = parent;
            m_parent.GetMainForm().NonCompatibleDeviceEvent += new MainForm.NonCompatibleDevice(CatalogsTree_NonCompatibleDeviceEvent);

            AllowLeafs = false;
            AllowActionItems = false;

            BrowsingFailedEvent += new BrowsingFailed(CatalogsTree_BrowsingFailedEvent);
            ExpandingEvent += new Expanding(CatalogsTree_ExpandingEvent);
            CollapsedEvent += new Collapsed(CatalogsTree_CollapsedEvent);
        }

        void CatalogsTree_NonCompatibleDeviceEvent(object sender)
        {
            this.ClearTree();
            this.Invalidate();
            this.Update();
        }

        private void CatalogsTree_CollapsedEvent(VirtualNode nodeCollapsed)
        {
            this.m_parent.m_parent.CatalogsItemSubPanel.ClearList();
        }

        private void CatalogsTree_ExpandingEvent(VirtualNode nodeExpanding)
        {
            this.m_parent.m_parent.CatalogsItemSubPanel.ClearList();          
        }

        private void CatalogsTree_BrowsingFailedEvent()
        {
            m_parent.m_parent.Cursor = System.Windows.Forms.Cursors.Default;
            m_parent.m_parent.CatalogsItemSubPanel.BrowsingFailed();
        }

        protected override void TriggerCatalogLoading(CommandItem cmdItem)
        {
            if (m_parent.m_parent.UsingHomeView == true)
            {                
                // if home (featured) view is in use, catalogs content is not interesting
                // for catalogs panel, because featured content is presented on my download
                // screens (subscriptions and forthcoming)
                return;
            }

            // get consignment catalogs
            ConfigurationResponse response = (ConfigurationResponse)cmdItem.Object;
            if (cmdItem.ErrorCode != AldavoError.ENoError)
            {
                return;
            }

            Dictionary<string, ICatalogBrowse> catalogs = response.ClientConfiguration.Catalogs;
            foreach (KeyValuePair<string, ICatalogBrowse> entry in catalogs)
            {
                if (entry.Key.EndsWith("_download"))
                {
                    continue;
                }

                CommandItem browseCatalogIndexCmd =
                    new CommandItem(ECommandNumber.EBrowseCatalogIndex);
                browseCatalogIndexCmd.Object = entry.Value;
                ulong progressId = m_skinOptions.MainForm.EnqueueCommand(browseCatalogIndexCmd);
                m_commandsInProgess.Add(progressId, entry.Key);
            }

            m_parent.m_parent.Reset();
            this.ClearTree();
        }

        

        /// <summary>
        /// Catalogs, that are in catalog index body are browsed here
        /// </summary>
        /// <param name="catalog">catalog index</param>
        /// <param name="parentingNode">node catalogs will be linked to</param>
        /// <returns>true, if child catalogs were found, false otherwise</returns>
        private bool BrowseSubCatalogs(Catalog20 catalog, CatalogNode parentingNode)
        {
            bool childCatalogsFound = false;

            // get rooting node
            CatalogNode root = catalog.GetRootNode();

            // get un-skipped (actual) root node, that has only one child, containing links
            CatalogNode child = (CatalogNode)root.FirstChild;
            if (!child.HasChildren)
            {
                return false;
            }

            // child node will now hold list of children, that contain links to other catalogues
            child = (CatalogNode)child.FirstChild;
            while (child != null)
            {
                EntityRef entityRef = child.Value;

                // node is not catalog, if url is not known
                if (entityRef.Uri == null || entityRef.Uri.Equals(String.Empty))
                {
                    child = (CatalogNode)child.NextSibling;
                    continue;
                }

                childCatalogsFound = true;

                // create catalog based on information and request content for it
                Catalog20 childCatalog = new Catalog20(catalog.Namespace);
                childCatalog.UriAddress = entityRef.Uri;
                childCatalog.Session = catalog.Session;
                childCatalog.Id = child.Key;

                CommandItem browseCatalogIndexCmd =
                    new CommandItem(ECommandNumber.EBrowseCatalogIndex);
                browseCatalogIndexCmd.Object = childCatalog;
                browseCatalogIndexCmd.Object2 = parentingNode;
                ulong progressId = m_skinOptions.MainForm.EnqueueCommand(browseCatalogIndexCmd);
                m_commandsInProgess.Add(progressId, child.Key);

                // move to next sibling
                child = (CatalogNode)child.NextSibling;
            }

            return childCatalogsFound;
        }

        protected override void OnBrowseCatalogChildNodes(Catalog20 catalog, CatalogNode node)
        {
            // catalog content has been obtained, so populate tree with 
            // found catalog content
            AddToCatalogTree(catalog, node, null);
        }
    }
    #endregion Constructor & Destructor
}
