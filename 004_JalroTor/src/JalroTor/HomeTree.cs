using System;
using System.Windows.Forms;
using System.Resources;
using Aldavo.Common;
using Aldavo.Common.Queueing;
using Aldavo.Common.DataTypes.Configuration10;
using Aldavo.Common.DataTypes.Preminet20;
using Common;

namespace JalroTor
{
    class HomeTree : SkinNodeGroup
    {
        #region constructor

        private HomeBGSubPanel m_parent;


        public HomeTree(HomeBGSubPanel parent)
            : base(parent)
        {
            m_parent = parent;
            m_parent.GetMainForm().NonCompatibleDeviceEvent += new MainForm.NonCompatibleDevice(HomeTree_NonCompatibleDeviceEvent);
            m_bExpandingAllowed = false; // Disables expanding the first depth category and automatically expands the next
            m_bUseIcons = true;
            BrowsingFailedEvent += new BrowsingFailed(HomeTree_BrowsingFailedEvent);
            ExpandingEvent += new Expanding(HomeTree_ExpandingEvent);
            CollapsedEvent += new Collapsed(HomeTree_CollapsedEvent);
        }
        #endregion

        #region eventhandlers

        private void HomeTree_NonCompatibleDeviceEvent(object sender)
        {
            ClearTree();
            Invalidate();
            Update();
        }
        private void HomeTree_CollapsedEvent(VirtualNode nodeCollapsed)
        {
            m_parent.m_parent.HomeBGItemSubPanel.ClearList();
        }

        private void HomeTree_ExpandingEvent(VirtualNode nodeExpanding)
        {
            m_parent.m_parent.HomeBGItemSubPanel.ClearList();
        }

        private void HomeTree_BrowsingFailedEvent()
        {
            m_parent.m_parent.Cursor = System.Windows.Forms.Cursors.Default;
            m_parent.m_parent.HomeBGItemSubPanel.BrowsingFailed();
        }
        #endregion

        /// <summary>
        /// Get the node for the catalogs where the categories and products available on the phone
        /// phone catalogs are hierarchically presented
        /// </summary>
        /// <param name="cmdItemIn"></param>
        protected override void TriggerCatalogLoading(CommandItem cmdItemIn)
        {
            if (cmdItemIn.ErrorCode != AldavoError.ALDAVO_NO_ERROR)
            {
                return;
            }
            ConfigurationResponse config_response = (ConfigurationResponse)cmdItemIn.Object;
            ICatalogBrowse downloadCatalog = null; //used to browse the categories and products to purchase

            if (config_response.ClientConfiguration.PCClientConfiguration != null)
            {

                PCClientConfiguration pcConfig = config_response.ClientConfiguration.PCClientConfiguration;
                // Get catalog browsing interface
                if (!pcConfig.PCConfigurationCatalogs.TryGetValue("download", out downloadCatalog))
                {
                    return;
                }
                // Set the max icon size for browsing purposes, this detemines what images that are downloaded
                string iconSize = String.Empty;
                if (pcConfig.PCClientConfigurations.TryGetValue("maxIconSize", out iconSize))
                {
                    ResolveMaxIconSize(iconSize);
                }


            }

            if (downloadCatalog == null)
            {
                return;
            }

            CommandItem cmdItem = new CommandItem((ECommandNumber)PreminetCommands_e.CMD_CATALOG_BROWSE);

            cmdItem.Object = downloadCatalog;

            ulong cmdKey = m_skinOptions.MainForm.EnqueueCommand(cmdItem);
            m_commandsInProgess.Add(cmdKey, "download");

            // Clears the list view from 'store' items
            m_parent.m_parent.Reset();
    
            // Clear nodes
            ClearTree();
        }

        protected override void OnBrowseCatalogChildNodes(Catalog20 catalog, CatalogNode node)
        {
            CatalogNode rootNode = catalog.GetRootNode();
            CatalogNode firstNode = (CatalogNode)rootNode.FirstChild;
            //headerCategory in the listview
            m_parent.SetHeader(firstNode);

            AddToCatalogTree(catalog, node, firstNode);
        }

        /// <summary>
        /// When a CatalogNode belongs to the Tree will be clicked in the left Panel 
        ///(Belongs to the HomeBGPanel)    The products related to the node will be 
        ///loaded in the right panel (HomeBGItemSubPanel)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="cmdItem"></param>
        public override void virtualNode_CommandEvent(object sender, CommandItem cmdItem)
        {
            // show category products in Product Item panel
            m_parent.m_parent.CreatePurchase((CatalogNode)cmdItem.Object);
        }
    }
}
