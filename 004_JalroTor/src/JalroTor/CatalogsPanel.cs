/*
 * Hosts the catalog screen: it owns the tree, favourites, item list, purchase, offline, item
 * detail and disclaimer sub-panels and switches views by toggling their visibility. Initialize
 * must run before any view method or cursor change, because every sub-panel field stays null until
 * it does. Recalculate fits the panel into the main form between the device panel, menu,
 * notification and status panels, then lays out each sub-panel. CreatePurchase chooses between
 * opening a web address, starting a free download, and showing the purchase panel while enqueuing
 * a CMD_POST_TICKET command. Main-form online and device events are subscribed only outside home
 * view, and the online event is marshalled to the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.DataTypes.Preminet20;
using Common;
using Aldavo.Common.Queueing;
using System.Xml.Serialization;

namespace JalroTor
{
    public class CatalogsPanel : SkinPanel
	{
		private CatalogsTreeSubPanel	m_catalogsTreeSubPanel	    = null;
		private CatalogsMyFavouritesSubPanel m_myFavouritesSubPanel = null;
		private CatalogsItemSubPanel	m_catalogsItemSubPanel	    = null;
        private CatalogsPurchaseSubPanel m_catalogsPurchaseSubPanel = null;
        private CatalogsOfflinePanel    m_catalogsOfflinePanel      = null;
        private CatalogsItemDetailPanel m_catalogsItemDetailPanel   = null;
        private CatalogsDisclaimerPanel m_catalogsDisclaimerPanel   = null;

        /// <summary>
        /// Read by Initialize to decide event subscriptions and by the offline and online view
        /// switches; it must be set before Initialize for the subscription choice to apply.
        /// </summary>
        private bool m_usingHomeView = false;

        ///////////////////////////////////////////////////////////////////////////////
        public CatalogsPanel( MainForm parent )
			: base( parent )
		{
			Name = "CatalogsPanel";

			m_parent				= parent;
			AutoScroll		= false;

			LoadBackGround("");

			m_skinOptions.SetSaveBehind( true );
			m_skinOptions.SetTransparent( false );

			m_skinOptions.EnableGradient( "COLOR4000", "COLOR4001");
			m_skinOptions.FireSkinChanged();

			// The panel itself starts hidden.
			Visible = false;
		}


        ///////////////////////////////////////////////////////////////////////////////
        public void HomeVisibility()
        {
            // Hides every sub-panel except the purchase panel, which keeps its current visibility,
            // and puts the item list back into normal view mode.
            m_catalogsTreeSubPanel.Visible      = false;
            m_myFavouritesSubPanel.Visible      = false;
            m_catalogsItemSubPanel.Visible      = false;
            m_catalogsItemSubPanel.CatalogsItemSubPanelList.Visible = false;
            m_catalogsItemSubPanel.SetViewMode( ViewMode.EModeNormal );
            m_catalogsOfflinePanel.Visible      = false;
            m_catalogsItemDetailPanel.Visible   = false;
            m_catalogsDisclaimerPanel.Visible   = false;
        }


        ///////////////////////////////////////////////////////////////////////////////
        public void GoToCatalogOfflineView()
        {
            m_catalogsTreeSubPanel.Visible      = false;
            m_catalogsItemSubPanel.Visible      = false;
            m_catalogsItemDetailPanel.Visible   = false;
            m_catalogsDisclaimerPanel.Visible   = false;
            m_catalogsPurchaseSubPanel.Visible  = false;
            m_myFavouritesSubPanel.Visible      = false;

            // In home view the offline panel and its progress bar stay hidden and the tree timer
            // is left alone.
            if( !UsingHomeView )
            {
                m_catalogsItemSubPanel.SetSizeMode( SizeMode.EModeSmall );

                m_catalogsOfflinePanel.Visible = true;
                m_catalogsOfflinePanel.SetProgressBarVisible( true );

                m_catalogsTreeSubPanel.CatalogsTreeView.ResetTimer();
            }
            else
            {
                m_catalogsOfflinePanel.Visible = false;
                m_catalogsOfflinePanel.SetProgressBarVisible( false );
            }

            Invalidate( true );
            Update();
        }


        ///////////////////////////////////////////////////////////////////////////////
        public void GoToCatalogOnlineView( SkinNodeGroup tree )
        {
            // In home view the call changes nothing.
            if( UsingHomeView )
            {
                return;
            }

            m_catalogsOfflinePanel.SetProgressBarVisible( false );
            m_catalogsOfflinePanel.Visible      = false;
            m_catalogsItemDetailPanel.Visible   = false;
            m_catalogsTreeSubPanel.Visible      = true;
            m_catalogsItemSubPanel.Visible      = true;

            // Favourites appear only next to the small item list; in big size mode the list is
            // shown without them.
            if( m_catalogsItemSubPanel.GetSizeMode() == SizeMode.EModeSmall )            
                m_myFavouritesSubPanel.Visible  = true;

            Invalidate( true );
            Update();
        }


        ///////////////////////////////////////////////////////////////////////////////
        public virtual AldavoError Reset()
        {
            AldavoError aldavoError = AldavoError.ALDAVO_NO_ERROR;

            m_catalogsDisclaimerPanel.Visible   = false;
            // Tree and item list visibility is left unchanged; only the tree is collapsed, overlay
            // panels are hidden and the item list is shrunk and emptied.
            m_catalogsTreeSubPanel.CatalogsTreeView.CollapseRootLevelNodes();
            m_catalogsPurchaseSubPanel.Visible  = false;
            m_catalogsItemDetailPanel.Visible   = false;
            m_catalogsItemSubPanel.SetSizeMode( SizeMode.EModeSmall );
            m_catalogsItemSubPanel.ClearList();

            return aldavoError;
        }


        ///////////////////////////////////////////////////////////////////////////////
        public virtual AldavoError GoToCatalogBasicView()
        {
            AldavoError aldavoError = AldavoError.ALDAVO_NO_ERROR;

            // When offline nothing changes, yet the call still reports no error.
            if( !GetMainForm().IsOnline )
            {
                return AldavoError.ALDAVO_NO_ERROR;
            }

            m_catalogsOfflinePanel.SetProgressBarVisible( false );
            m_catalogsOfflinePanel.Visible      = false;
            m_catalogsDisclaimerPanel.Visible   = false;
            m_catalogsTreeSubPanel.CatalogsTreeView.CollapseRootLevelNodes();
            m_catalogsPurchaseSubPanel.Visible  = false;
            m_catalogsItemDetailPanel.Visible   = false;
            m_catalogsTreeSubPanel.Visible      = true;
            m_catalogsItemSubPanel.SetSizeMode( SizeMode.EModeSmall );
            m_catalogsItemSubPanel.Visible      = true;

            // The basic view consists of the tree, the small item list and the favourites.
            m_myFavouritesSubPanel.Visible      = true;

            m_catalogsItemSubPanel.ClearList();

            return aldavoError;
        }



        ///////////////////////////////////////////////////////////////////////////////
        public virtual AldavoError GoToCatalogBrowsedView()
		{
            AldavoError aldavoError = AldavoError.ALDAVO_NO_ERROR;

			if( !GetMainForm().IsOnline )
			{
				return AldavoError.ALDAVO_NO_ERROR;
			}

            m_catalogsPurchaseSubPanel.Visible  = false;
            m_catalogsItemDetailPanel.Visible   = false;
            m_catalogsDisclaimerPanel.Visible   = false;

            // The browsed view drops the favourites and enlarges the item list; tree visibility is
            // left as it was.
            m_myFavouritesSubPanel.Visible = false;
            m_catalogsItemSubPanel.SetSizeMode( SizeMode.EModeBig );
            m_catalogsItemSubPanel.Visible      = true;
            
			return aldavoError;
		}


        ///////////////////////////////////////////////////////////////////////////////
        public void GoToCatalogItemDetailView(CatalogNode node)
        {
            // When offline the current view stays as it is.
            if (!GetMainForm().IsOnline)
            {
                return;
            }

            m_catalogsPurchaseSubPanel.Visible      = false;
            m_myFavouritesSubPanel.Visible          = false;
            m_catalogsItemSubPanel.Visible          = false;
            m_catalogsOfflinePanel.Visible          = false;

            // The node is assigned before the panel is shown.
            m_catalogsItemDetailPanel.CatalogNode   = node;
            m_catalogsItemDetailPanel.Visible       = true;
        }


        ///////////////////////////////////////////////////////////////////////////////
        public void RefreshOtherPanels()
        {
            // All four panels are invalidated before any is updated, then each Update repaints its
            // pending region immediately.
            m_myFavouritesSubPanel.Invalidate();
            m_catalogsItemSubPanel.Invalidate();
            m_catalogsPurchaseSubPanel.Invalidate();
            m_catalogsItemDetailPanel.Invalidate();

            m_myFavouritesSubPanel.Update();
            m_catalogsItemSubPanel.Update();
            m_catalogsPurchaseSubPanel.Update();
            m_catalogsItemDetailPanel.Update();
        }


        ///////////////////////////////////////////////////////////////////////////////
        public virtual AldavoError CreatePurchase( CmdObject cmdObject, object data )
        {
            // Any exception in the purchase flow is swallowed and the method still returns no
            // error, leaving the panels in whatever state they had reached.
            try
            {
                //Purchase process pre delivering card
                CatalogNode node = (CatalogNode)cmdObject.Tag;
                DataEntity dataEntity = node.GetEntity();

                // A non-null data picks one option, given either as the PurchaseOption itself or
                // as a string key into the entity's PurchaseOptions; any other type throws inside
                // the try and is swallowed.
                if( data != null )
                {
                    PurchaseOption option = null;
                    string key = null;
                    if( data is PurchaseOption )
                    {
                        option = (PurchaseOption)data;
                    }
                    else
                    {
                        key = (string)data;
                        option = dataEntity.PurchaseOptions[key];
                    }

                    // Entities whose Details entry under key "0" has the value "services" take
                    // this branch and return early; if Details is non-empty but has no "0" key,
                    // the lookup throws and the exception is swallowed.
                    if( dataEntity.Details != null && dataEntity.Details.Count > 0 && dataEntity.Details["0"].Value.Equals( "services" ) )
                    {
                        //Koodi ajetaan ainoastaan Services tabin yhteydessä,
                        //jolloin oletetaan että yksityiskohdissa pitää olla key "0" johon on laitettu services.
                        //Ja jolloin myös oletetaan ettei tätä koodia ala suorittamaan purchacen yhteydessä.
                        //Eli tämä suoritiin ainoastaan services tabin puolella.

                        if( option != null && option.DownloadDetails != null )
                        {
                            // The download details are cast to the catalog Uri type; its address
                            // is opened with the system's default handler only when IsWebAddress
                            // accepts it.
                            string address = ((Aldavo.Common.DataTypes.Preminet20.Uri)option.DownloadDetails).UriAddress;
                            if( IsWebAddress( address ) )
                            {
                                System.Diagnostics.Process.Start( address );
                            }
                        }

                        return AldavoError.ALDAVO_NO_ERROR;
                    }

                    // Free options that need no purchase process skip the ticket and start the
                    // download straight away.
                    if( option.Free && !option.RequirePurchaseProcess )
                    {
                        SkinOptions.MainForm.StartDownload( cmdObject, data );
                        return AldavoError.ALDAVO_NO_ERROR;
                    }

                    // Any other option switches the screen to the purchase panel before the ticket
                    // request is queued.
                    m_myFavouritesSubPanel.Visible      = false;
                    m_catalogsItemSubPanel.Visible      = false;
                    m_catalogsPurchaseSubPanel.Visible  = true;

                    //HTTP POST
                    CommandItem cmdItem = new CommandItem( ECommandNumber.CMD_POST_TICKET );
                    // The ticket command carries the node and a one-entry dictionary keyed by the
                    // entity Id; the queue processes it apart from this call.
                    Dictionary<string, PurchaseEntity> dicPurchaseEntities = GetPurchaseEntity(dataEntity, option);

                    cmdItem.Object  = node;
                    cmdItem.Object2 = dicPurchaseEntities;

                    m_skinOptions.MainForm.EnqueueCommand( cmdItem );

                    // The purchase panel opens on its first page for the chosen option while the
                    // ticket command is still pending.
                    this.CatalogsPurchaseSubPanel.GoToFirstPanel( option, node, false );

                }
                else if( dataEntity.PurchaseOptions.Count > 1 )
                {
                    // With no option given and several available, the purchase panel opens in
                    // selection mode so the user can pick one.
                    m_myFavouritesSubPanel.Visible      = false;
                    m_catalogsItemSubPanel.Visible      = false;
                    m_catalogsPurchaseSubPanel.Visible  = true;

                    if( data == null )
                    {
                        this.CatalogsPurchaseSubPanel.GoToFirstPanel( node, true );
                    }
                }
                else
                {
                    // Otherwise the option under key "0" is used; an entity with no options throws
                    // on this lookup, and the exception is swallowed.
                    PurchaseOption option = dataEntity.PurchaseOptions["0"];
                    if( option.Free && !option.RequirePurchaseProcess )
                    {
                        SkinOptions.MainForm.StartDownload( cmdObject, data );
                        return AldavoError.ALDAVO_NO_ERROR;
                    }

                    m_myFavouritesSubPanel.Visible      = false;
                    m_catalogsItemSubPanel.Visible      = false;
                    m_catalogsPurchaseSubPanel.Visible  = true;

                    //HTTP POST
                    CommandItem cmdItem = new CommandItem( ECommandNumber.CMD_POST_TICKET );
                    cmdItem.Object  = node;
                    // The key overload looks the option up again under "0" to fill
                    // PurchaseOptionId.
                    cmdItem.Object2 = GetPurchaseEntity( dataEntity, "0" );
                    m_skinOptions.MainForm.EnqueueCommand( cmdItem );

                    this.CatalogsPurchaseSubPanel.GoToFirstPanel( node, false );
                }
            }
            catch( Exception )
            {
            }

            return AldavoError.ALDAVO_NO_ERROR;
        }


        ///////////////////////////////////////////////////////////////////////////////
        private static bool IsWebAddress( string address )
        {
            // Returns false for relative or malformed addresses and for any scheme other than http
            // and https, such as file or ftp.
            System.Uri target;
            if( !System.Uri.TryCreate( address, UriKind.Absolute, out target ) )
                return false;

            return target.Scheme == System.Uri.UriSchemeHttp || target.Scheme == System.Uri.UriSchemeHttps;
        }


        ///////////////////////////////////////////////////////////////////////////////
        public Dictionary<string, PurchaseEntity> GetPurchaseEntity( DataEntity itemEntity, string key )
        {
            // Builds a one-entry dictionary keyed by the entity Id, with no ticket and no gift
            // flag; a key missing from PurchaseOptions throws KeyNotFoundException.
            Dictionary<string, PurchaseEntity> dicPurchaseEntities = new Dictionary<string, PurchaseEntity>();
            PurchaseEntity purchaseEntity = new PurchaseEntity();

            purchaseEntity.Id                   = itemEntity.Id;
            purchaseEntity.Timestamp            = itemEntity.Timestamp;
            purchaseEntity.PurchaseOptionId     = itemEntity.PurchaseOptions[key].Id;
            purchaseEntity.Ticket               = null;
            purchaseEntity.Gift                 = false;

            dicPurchaseEntities.Add(purchaseEntity.Id, purchaseEntity);

            return dicPurchaseEntities;
        }


        ///////////////////////////////////////////////////////////////////////////////
        public Dictionary<string, PurchaseEntity> GetPurchaseEntity( DataEntity itemEntity, PurchaseOption option )
        {
            // Same result as the key overload, but takes the option's Id directly, so no
            // dictionary lookup can fail.
            Dictionary<string, PurchaseEntity> dicPurchaseEntities = new Dictionary<string, PurchaseEntity>();
            PurchaseEntity purchaseEntity = new PurchaseEntity();

            purchaseEntity.Id                   = itemEntity.Id;
            purchaseEntity.Timestamp            = itemEntity.Timestamp;
            purchaseEntity.PurchaseOptionId     = option.Id;
            purchaseEntity.Ticket               = null;
            purchaseEntity.Gift                 = false;

            dicPurchaseEntities.Add(purchaseEntity.Id, purchaseEntity);

            return dicPurchaseEntities;
        }


        ///////////////////////////////////////////////////////////////////////////////
        public override AldavoError Initialize()
		{
			AldavoError aldavoError = AldavoError.ALDAVO_NO_ERROR;

			// Each sub-panel is initialized before it is added, and the order of the Add calls
			// fixes the child order.
			m_catalogsTreeSubPanel	= new CatalogsTreeSubPanel( this, false );
			m_catalogsTreeSubPanel.Initialize();
			// Favourites browsing started in the tree switches this panel to the browsed view.
			m_catalogsTreeSubPanel.CatalogsTreeView.FavoritesBrowingStartedEvent += new FavoritesBrowingStarted(CatalogsTreeView_FavoritesBrowingStartedEvent);
			Controls.Add( m_catalogsTreeSubPanel );

			m_myFavouritesSubPanel	= new CatalogsMyFavouritesSubPanel( this );
			m_myFavouritesSubPanel.Initialize();
			Controls.Add( m_myFavouritesSubPanel );

			m_catalogsItemSubPanel = new CatalogsItemSubPanel( this );
			m_catalogsItemSubPanel.Initialize();
			Controls.Add( m_catalogsItemSubPanel );

            m_catalogsPurchaseSubPanel = new CatalogsPurchaseSubPanel( this );
            m_catalogsPurchaseSubPanel.Initialize();
            Controls.Add( m_catalogsPurchaseSubPanel );

            m_catalogsOfflinePanel = new CatalogsOfflinePanel( this );
            m_catalogsOfflinePanel.Initialize();
            Controls.Add( m_catalogsOfflinePanel );

            m_catalogsItemDetailPanel = new CatalogsItemDetailPanel( this );
            m_catalogsItemDetailPanel.Initialize();
            Controls.Add( m_catalogsItemDetailPanel );

            m_catalogsDisclaimerPanel = new CatalogsDisclaimerPanel( this );
            m_catalogsDisclaimerPanel.Initialize();
            // Accepting the disclaimer leads to the browsed view; declining returns to the basic
            // view.
            m_catalogsDisclaimerPanel.AcceptButton.SkinButtonClickedEvent   += new SkinButtonClicked( AcceptButton_SkinButtonClickedEvent );
            m_catalogsDisclaimerPanel.DeclineButton.SkinButtonClickedEvent  += new SkinButtonClicked( DeclineButton_SkinButtonClickedEvent );
            Controls.Add( m_catalogsDisclaimerPanel );

            // Home-view instances never react to the main form going online or changing the active
            // device.
            if( !UsingHomeView )
            {
                GetMainForm().GoToOnlineEvent               += new MainForm.GoToOnline( CatalogsPanel_GoToOnlineEvent );
                GetMainForm().ActiveDeviceChangingEvent     += new MainForm.ActiveDeviceChanging( CatalogsPanel_ActiveDeviceChangingEvent );
            }

			return aldavoError;
		}


        ///////////////////////////////////////////////////////////////////////////////
        protected override void OnCursorChanged( EventArgs e )
		{
			base.OnCursorChanged( e );

			// Copies this panel's cursor, for example a wait cursor, to every sub-panel; this
			// needs Initialize to have run.
			m_catalogsTreeSubPanel.Cursor       = Cursor;
			m_myFavouritesSubPanel.Cursor       = Cursor;
			m_catalogsItemSubPanel.Cursor       = Cursor;
            m_catalogsPurchaseSubPanel.Cursor   = Cursor;
            m_catalogsOfflinePanel.Cursor       = Cursor;
            m_catalogsItemDetailPanel.Cursor    = Cursor;
            m_catalogsDisclaimerPanel.Cursor    = Cursor;
		}


        ///////////////////////////////////////////////////////////////////////////////
        public override AldavoError Recalculate()
		{
			AldavoError aldavoError = AldavoError.ALDAVO_NO_ERROR;

			MainForm f = GetMainForm();
			if ( f != null )
			{
				// Example: a 1024x768 main-form client area, a 200-wide device panel, a 40-high
				// menu, 30-high notifications and a visible 20-high status panel give X=200, Y=40,
				// width 824 and height 678, since ClientRectangle always starts at 0,0.
				int notificationsPanelHeight	= f.NotificationsPanel.Height;
				int menuHeight					= f.SkinMenu.Height;
				int devicePanelWidth			= f.DevicePanel.Width;
				int statusPanelHeight			= 0;

				// A hidden status panel takes up no height.
				if(f.StatusPanel.Visible)
					statusPanelHeight			= f.StatusPanel.Height;

				int myX			= ClientRectangle.Location.X + devicePanelWidth;
				int myY			= ClientRectangle.Location.Y + menuHeight;
				int myWidth		= f.ClientRectangle.Width - myX;
				int myHeight	= f.ClientRectangle.Height - myY - notificationsPanelHeight - statusPanelHeight;

				Location	= new Point(myX,myY);
				Width		= myWidth;
				Height      = myHeight;

				VerticalScroll.Visible = false;

                // The base layout runs first, and the null checks let Recalculate run safely
                // before Initialize has created the sub-panels.
                base.Recalculate();

                if (m_catalogsOfflinePanel != null) m_catalogsOfflinePanel.Recalculate();

                if (m_catalogsTreeSubPanel != null) m_catalogsTreeSubPanel.Recalculate();

                if (m_myFavouritesSubPanel != null) m_myFavouritesSubPanel.Recalculate();

                if (m_catalogsItemSubPanel != null) m_catalogsItemSubPanel.Recalculate();

                if (m_catalogsPurchaseSubPanel != null) m_catalogsPurchaseSubPanel.Recalculate();

                if (m_catalogsItemDetailPanel != null) m_catalogsItemDetailPanel.Recalculate();

                if (m_catalogsDisclaimerPanel != null) m_catalogsDisclaimerPanel.Recalculate();
            }

			return aldavoError;
		}


        ///////////////////////////////////////////////////////////////////////////////
        public override Bitmap GetBehind()
		{
			// Uses its own background image when there is one and otherwise falls back to the
			// parent's.
			if ( BackgroundImage != null )
				return (Bitmap)BackgroundImage;
			return m_parent.GetBehind();
		}


        ///////////////////////////////////////////////////////////////////////////////
        public override Bitmap GetParentBehind()
		{
			return m_parent.GetBehind();
		}

#region PublicClacks
        ///////////////////////////////////////////////////////////////////////////////
        public void CatalogsTreeView_FavoritesBrowingStartedEvent( object sender )
		{
			GoToCatalogBrowsedView();
		}
#endregion

#region PrivateClacks
        ///////////////////////////////////////////////////////////////////////////////
        private void CatalogsPanel_ActiveDeviceChangingEvent( object sender, IDevice activeDevice )
        {
            // When the active device changes, any busy cursor is reset to the default.
            this.Cursor = Cursors.Default;
        }


        ///////////////////////////////////////////////////////////////////////////////
        private AldavoError DeclineButton_SkinButtonClickedEvent( object sender, CmdObject cmdObject, object data )
        {
            GoToCatalogBasicView();

            return AldavoError.ALDAVO_NO_ERROR;
        }


        ///////////////////////////////////////////////////////////////////////////////
        private AldavoError AcceptButton_SkinButtonClickedEvent( object sender, CmdObject cmdObject, object data )
        {
            // The list is emptied and repainted immediately before the tree is shown again and the
            // last expanded node is told the disclaimer was accepted.
            m_catalogsItemSubPanel.ClearList();
            GoToCatalogBrowsedView();
            m_catalogsItemSubPanel.Invalidate();
            m_catalogsItemSubPanel.Update();

            m_catalogsTreeSubPanel.Visible = true;
            m_catalogsTreeSubPanel.CatalogsTreeView.LastExpanded.FireDisclaimerAccepted();

            return AldavoError.ALDAVO_NO_ERROR;
        }


        ///////////////////////////////////////////////////////////////////////////////
        private void CatalogsPanel_GoToOnlineEvent( SkinNodeGroup tree )
        {
            try
            {
                // Moves the online switch onto the UI thread; exceptions from Invoke, for instance
                // when the handle is missing, are swallowed.
                this.Invoke( new GoToOnlineView( GoToCatalogOnlineView ), new object[] { tree } );
            }
            catch( Exception )
            {

            }
        }
#endregion


#region properties
        ///////////////////////////////////////////////////////////////////////////////
        public CatalogsTreeSubPanel CatalogsTreeSubPanel
		{
			get { return m_catalogsTreeSubPanel; }
		}


        ///////////////////////////////////////////////////////////////////////////////
        public CatalogsItemSubPanel CatalogsItemSubPanel
		{
			get { return m_catalogsItemSubPanel; }
		}


        ///////////////////////////////////////////////////////////////////////////////
        public CatalogsMyFavouritesSubPanel CatalogsMyFavouritesSubPanel
		{
			get { return m_myFavouritesSubPanel; }
		}


        ///////////////////////////////////////////////////////////////////////////////
        public CatalogsPurchaseSubPanel CatalogsPurchaseSubPanel
        {
            get { return m_catalogsPurchaseSubPanel; }
        }


        ///////////////////////////////////////////////////////////////////////////////
        public CatalogsOfflinePanel CatalogsOfflinePanel
        {
            get { return m_catalogsOfflinePanel; }
        }


        ///////////////////////////////////////////////////////////////////////////////
        public CatalogsItemDetailPanel CatalogsItemDetailSubPanel
        {
            get { return m_catalogsItemDetailPanel; }
        }


        ///////////////////////////////////////////////////////////////////////////////
        public CatalogsDisclaimerPanel CatalogsDisclaimerPanel
        {
            get { return m_catalogsDisclaimerPanel; }
        }


        ///////////////////////////////////////////////////////////////////////////////
        public bool UsingHomeView
        {
            get { return m_usingHomeView; }
            set { m_usingHomeView = value; }
        }
#endregion

    }
}
