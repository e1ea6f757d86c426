/*
 * Builds and switches the home screen of the main form. Initialize creates seven sub-panels that
 * all start from the same client rectangle and adds them as child controls: a business-group tree,
 * an offline progress panel, an embedded web browser, a catalogs list, an item list, an item
 * detail view and a disclaimer. The GoTo methods change the view only by toggling the Visible
 * flags of these sub-panels, and the browsed, basic and detail views do nothing while the main
 * form is offline. A purchase request takes one of three routes: open a web address, start a free
 * download, or queue a purchase command and show the purchase sub-panel. Events from the main form
 * and from settings are marshalled onto the control's thread with Invoke. After each page load in
 * the browser, its cookies are queued to the main form as a command.
 */
namespace JalroTor
{
    using System;
    using System.Drawing;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Diagnostics;
    using global::Common;
    using global::Common.DataTypes.CookieSync;
    using Aldavo.Common;
    using Aldavo.Common.DataTypes;
    using Aldavo.Common.DataTypes.Preminet20;
    using Aldavo.Common.Queueing;
    using System.Web;

    /// <summary>
    /// Home panel
    /// </summary>
    public class HomePanel : CatalogsPanel
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public HomePanel(MainForm parent)
            : base(parent)
        {
            this.Name = "HomePanel";
            // The main form is kept separately from the base-class reference because Recalculate,
            // Dispose, Navigate and the cookie handler all read its settings, panels and command
            // queue.
            m_parent = parent;
            this.AutoScroll = false;

            LoadBackGround("");

            m_skinOptions.SetSaveBehind(true);
            m_skinOptions.SetTransparent(false);
            SkinOptions.EnableGradient("COLOR4000", "COLOR4001"); 
            this.Visible = true;  
        }

        /// <summary>
        /// Update layout for Home offline view
        /// </summary>
        public void GoToHomeOfflineView()
        {
            // The offline view first hides all five online sub-panels, so only the offline panel
            // and whatever the base catalog offline view shows stay on screen.
            m_businessGroup.Visible = false;
            m_myNokiaSubPanel.Visible = false;
            m_catalogsSubPanel.Visible = false;
            m_homeItemSubPanel.Visible = false;
            m_homeItemDetailPanel.Visible = false;
                       
            GoToCatalogOfflineView();
            m_homeOfflinePanel.Visible = true;
            // The progress bar is shown here and hidden again only by GoToHomeOnlineView or
            // GoToHomeBasicView, so those are the exits from the offline state.
            m_homeOfflinePanel.SetProgressBarVisible(true);
            // The tree's timer is reset each time the offline view is entered, so any timing it
            // does restarts from this point.
            m_businessGroup.HomeBGSubPanelTree.ResetTimer();
            // Invalidate marks the panel dirty and Update paints it at once, so the new layout
            // shows before this method returns rather than on a later paint message.
            Invalidate();
            Update();
        }

        /// <summary>
        /// Update layout for Home online view
        /// </summary>
        /// <param name="tree">
        /// SkinNodeGroup
        /// </param>
        public void GoToHomeOnlineView(SkinNodeGroup tree)
        {
            // The main form's online event carries a tree. Only a HomeTree switches this panel,
            // and any other group leaves the layout unchanged.
            if (!(tree is HomeTree))
            {
                return;
            }
            // The progress bar is hidden before its panel so that it doesn't keep running on a
            // hidden control.
            m_homeOfflinePanel.SetProgressBarVisible(false);
            m_homeOfflinePanel.Visible = false;
            m_businessGroup.Visible = true;
            m_myNokiaSubPanel.Visible = true;
            m_catalogsSubPanel.Visible = true;

            Invalidate();
            Update();
        }

        public AldavoError GoToHomeBrowsedView()
        {
            AldavoError error = AldavoError.NoError;

            // While offline, no sub-panel changes and the result is still NoError, so callers
            // can't tell a skipped switch from a done one.
            if (!GetMainForm().IsOnline)
            {
                return AldavoError.NoError;
            }

            // The business-group tree is not hidden here, so the item list appears next to the
            // tree that was used to pick it.
            m_homeDisclaimerPanel.Visible = false;

            // hide views that have other purposes
            m_myNokiaSubPanel.Visible = false;
            m_catalogsSubPanel.Visible = false;
            m_homeItemDetailPanel.Visible = false;

            // show the component browsing view
            m_homeItemSubPanel.Visible = true;
            return error;
        }

        public void GoToHomeItemDetailView(CatalogNode node)
        {
            // Like the browsed view, this is a silent no-op while the main form is offline.
            if (!GetMainForm().IsOnline)
            {
                return;
            }

            // hide views that have other purposes
            m_myNokiaSubPanel.Visible = false;
            m_catalogsSubPanel.Visible = false;
            m_homeItemSubPanel.Visible = false;

            // setup the item and show the component item view
            m_homeItemDetailPanel.CatalogNode = node;
            m_homeItemDetailPanel.Visible = true;
        }
        /// <summary>
        /// Create the purchase.
        /// </summary>
        /// <param name="node">
        /// Catalog Node 
        /// </param>
        /// <returns>
        /// AldavoError.
        /// </returns>
        public AldavoError CreatePurchase(CatalogNode node)
        {
            DataEntity itemEntity = node.GetEntity();                      
            // The first detail entry, keyed "0", set to "services" marks a service item. For such
            // an item, the first purchase option's download details are cast to a Uri and opened
            // with the shell's default handler. NoError is returned even when there is no address
            // or it is rejected.
            if(itemEntity.Details != null && itemEntity.Details.Count>0 && 
               itemEntity.Details["0"].Value.Equals("services"))
             {
                if (itemEntity.PurchaseOptions != null && itemEntity.PurchaseOptions.Count > 0 && 
                    itemEntity.PurchaseOptions["0"].DownloadDetails != null)
                    {                        
                     string address = ((Aldavo.Common.DataTypes.Preminet20.Uri)itemEntity.PurchaseOptions["0"].DownloadDetails).UriAddress;
                     if (IsWebAddress(address))
                     {
                         Process.Start(address);
                     }
                    }
                    return AldavoError.NoError;
             }
             // A free first option skips the purchase flow entirely and hands the node straight to
             // the main form's download.
             if (itemEntity.PurchaseOptions["0"].Free)
             {
                 SkinOptions.MainForm.StartDownload(node);
                 return AldavoError.NoError;
             }
             
            {
                // The item list is swapped for the purchase sub-panel before the command is
                // queued, so the purchase view is on screen while the engine processes it.
                m_homeItemSubPanel.Visible = false;
                CatalogsPurchaseSubPanel.Visible = true;

                HomeVisibility();

                CommandItem purchaseCommand = new CommandItem(ECommandNumber.SendBCUCreatePurchase);
                purchaseCommand.Object = node;
                // The command carries the node and a one-entry dictionary built from the first
                // purchase option. The engine receives both through Object and Object2.
                purchaseCommand.Object2 = GetPurchaseEntity(itemEntity, "0");
                m_skinOptions.MainForm.EnqueueCommand(purchaseCommand);
                // The false argument is passed through to the purchase sub-panel unchanged.
                CatalogsPurchaseSubPanel.GoToFirstPanel(node, false);
            }
            
            return AldavoError.NoError;
        }
        
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The browser sub-panel is disposed explicitly, and the settings listener added in
                // Initialize is removed so settings changes no longer call into a disposed panel.
                m_myNokiaSubPanel.Dispose();
                m_parent.Settings.RemoveListener(OnSettingsChanged);
            }
            base.Dispose(disposing);
        }

        public override AldavoError Initialize()
        {
            AldavoError error = AldavoError.NoError;

            // Engine commands and settings changes are subscribed first. Their handlers only
            // marshal through Invoke, which fails until a handle exists, and those failures are
            // swallowed.
            m_parent.EngineCommandReceivedEvent += new MainForm.EngineCommandDispatchHandler(OnEngineEvent);
            m_parent.Settings.AddListener(OnSettingsChanged);

            // Each sub-panel starts with this panel's client rectangle. Their real bounds come
            // from their own Recalculate, which runs through the call near the end of this method.
            m_businessGroup = new HomeBGSubPanel(this,
                                       this.ClientRectangle.X,
                                       this.ClientRectangle.Y,
                                       this.ClientRectangle.Width,
                                       this.ClientRectangle.Height);
            m_businessGroup.Initialize();
            // In Windows Forms, controls added earlier sit higher in the z-order, so overlapping
            // visible sub-panels stack in this order of adding.
            Controls.Add(m_businessGroup);

            m_homeOfflinePanel = new HomeOfflinePanel(this);
            m_homeOfflinePanel.Initialize();
            Controls.Add(m_homeOfflinePanel);

            // The browser sub-panel is the only one that gets no Initialize call here.
            m_myNokiaSubPanel = new HomeMyNokiaSubPanel(this,
                                                  this.ClientRectangle.X,
                                                  this.ClientRectangle.Y,
                                                  this.ClientRectangle.Width,
                                                  this.ClientRectangle.Height);
            Controls.Add(m_myNokiaSubPanel);

            m_catalogsSubPanel = new HomeCatalogsSubPanel(this,
                                       this.ClientRectangle.X,
                                       this.ClientRectangle.Y,
                                       this.ClientRectangle.Width,
                                       this.ClientRectangle.Height,
                                       false);
            m_catalogsSubPanel.Initialize();
            Controls.Add(m_catalogsSubPanel);

            m_homeItemSubPanel = new HomeBGItemSubPanel(this,
					  this.ClientRectangle.X,
                                       this.ClientRectangle.Y,
                                       this.ClientRectangle.Width,
                                       this.ClientRectangle.Height);
            m_homeItemSubPanel.Initialize();
	    Controls.Add(m_homeItemSubPanel);

            m_homeItemDetailPanel = new HomeItemDetailPanel(this);
            m_homeItemDetailPanel.Initialize();
            Controls.Add(m_homeItemDetailPanel);

            m_homeDisclaimerPanel = new HomeDisclaimerPanel(this);
            m_homeDisclaimerPanel.Initialize();
            // The disclaimer's two buttons are wired here: accept opens the browsed item list and
            // decline returns to the basic view.
            m_homeDisclaimerPanel.AcceptButton.SkinButtonClickedEvent += new SkinButtonClicked(AcceptButton_SkinButtonClickedEvent);
            m_homeDisclaimerPanel.DeclineButton.SkinButtonClickedEvent += new SkinButtonClicked(DeclineButton_SkinButtonClickedEvent);
            Controls.Add(m_homeDisclaimerPanel);
           
            // The online event drives GoToHomeOnlineView, and the active-device change only resets
            // the cursor.
            GetMainForm().GoToOnlineEvent += new MainForm.GoToOnline(HomePanel_GoToOnlineEvent);
            GetMainForm().ActiveDeviceChangingEvent += new MainForm.ActiveDeviceChanging(HomePanel_ActiveDeviceChangingEvent);

            // Recalculate runs after every sub-panel exists, so all of them get sized.
            // UsingHomeView is set before base.Initialize so the base can read it.
            Recalculate();
            UsingHomeView = true;
            base.Initialize();
            HomeVisibility();
            return error;
        }



        protected override void OnCursorChanged(EventArgs e)
        {
            // Setting the cursor on this panel propagates it to six sub-panels, for example a wait
            // cursor during loading. The browser sub-panel is not among them.
            base.OnCursorChanged(e);

            // set the cursor of the subpanels to be equal to the cursor
            // of the HomeServicesPanel

            m_businessGroup.Cursor = this.Cursor;
            m_homeOfflinePanel.Cursor = this.Cursor;
            m_catalogsSubPanel.Cursor = this.Cursor;
            m_homeItemSubPanel.Cursor = this.Cursor;
            m_homeItemDetailPanel.Cursor = this.Cursor;
            m_homeDisclaimerPanel.Cursor = this.Cursor;
        }

        /// <summary>
        /// Relocate the location and size for the component. Make
        /// room for the DevicePanel and the StatusPanel.
        /// </summary>
        public override AldavoError Recalculate()
        {
            AldavoError error = AldavoError.NoError;
            // Without a main form, nothing moves and the result is still NoError.
            MainForm mainForm = GetMainForm();

            if (mainForm != null)
            {
                // Get the original size of the rectangle.
                int notBarHeight = mainForm.NotificationsPanel.Height;
                int menuHeight = mainForm.SkinMenu.Height;
                int sessionBarWidth = mainForm.DevicePanel.Width;
                int statusBarHeight = 0;
                if (mainForm.StatusPanel.Visible)
                {
                    statusBarHeight = mainForm.StatusPanel.Height;
                }

                // Get the position.
                int x = this.ClientRectangle.X + sessionBarWidth;
                int y = this.ClientRectangle.Y + menuHeight;

                // Get the size.
                int width = mainForm.ClientRectangle.Width - x;
                int height = mainForm.ClientRectangle.Height - y - notBarHeight - statusBarHeight;

                Location = new Point(x, y);
                Width = width;
                Height = height;
                // The base and sub-panels recalculate after this panel's own size is set, because
                // they size themselves from it.
                base.Recalculate();

                //  Recalculate all the subpanels
                if (m_homeOfflinePanel != null)
                {
                    m_homeOfflinePanel.Recalculate();
                }

                if (m_businessGroup != null)
                {
                    m_businessGroup.Recalculate();
                }
                if (m_myNokiaSubPanel != null)
                {
                    m_myNokiaSubPanel.Recalculate();
                }

                if (m_catalogsSubPanel != null)
                {
                    m_catalogsSubPanel.Recalculate();
                }

               if (m_homeItemSubPanel != null)
               {
                   m_homeItemSubPanel.Recalculate();
               }
               
               if (m_homeItemDetailPanel != null)
               {
                   m_homeItemDetailPanel.Recalculate();
               }

               if (m_homeDisclaimerPanel != null)
               {
                   m_homeDisclaimerPanel.Recalculate();
               }
            }
            return error;
        }
        
        public override Bitmap GetParentBehind()
        {
            // The background behind this panel comes from the main form's behind bitmap.
            return m_parent.GetBehind();
        }

        /// <summary>
        /// A new device is selected as the active one.
        /// </summary>
        /// <returns>
        /// An AldavoError.
        /// </returns>
        public override AldavoError Reset()
        {
            AldavoError error = AldavoError.NoError;

            // go down to the bottom of the browsed list
            m_businessGroup.HomeBGSubPanelTree.CollapseRootLevelNodes();

            // hide the item view if the browsing the items of a device
            m_homeItemDetailPanel.Visible = false;
            m_homeItemSubPanel.Visible = false;
            m_homeItemSubPanel.DownloadButton.Visible = false;
            m_homeDisclaimerPanel.Visible = false;
            return error;
        }

        /// <summary>
        /// Go to device browsed view.
        /// </summary>     
       
        /// <returns>
        /// AldavoError
        /// </returns>
        public override AldavoError GoToCatalogBrowsedView()
        {
            // Base-class callers that ask for the catalog browsed view get the home browsed view,
            // including its offline no-op.
            return GoToHomeBrowsedView();
        }
        
        /// <summary>
        /// Create the purchase.
        /// </summary>
        /// <param name="cmdObject">
        /// Command object
        /// </param>
        /// <param name="data">
        /// object
        /// </param>
        /// <returns>
        /// AldavoError
        /// </returns>
        public override AldavoError CreatePurchase(CmdObject cmdObject, object data)
        {
            AldavoError error = AldavoError.NoError;
            // The command's Tag must hold a CatalogNode, and the first purchase option must exist,
            // or the cast or lookup throws.
            CatalogNode node = (CatalogNode)cmdObject.Tag;
            DataEntity itemEntity = node.GetEntity();

            if (itemEntity.PurchaseOptions["0"].Free)
            {
                SkinOptions.MainForm.StartDownload(node);
                return AldavoError.NoError;
            }
            // Non-free items go through the base purchase flow, and its error is returned. The
            // item views are hidden and the purchase sub-panel shown whatever that error is.
            error = base.CreatePurchase(cmdObject, data);
            
            m_homeItemSubPanel.Visible = false;
            m_homeItemDetailPanel.Visible = false;
            CatalogsPurchaseSubPanel.Visible = true;

            HomeVisibility();
            return error;
        }
        
        /// <summary>
        /// Update layout for Home online view
        /// </summary>
        /// <returns>
        /// AldavoError
        /// </returns>
        public AldavoError GoToHomeBasicView()
        {
            AldavoError error = AldavoError.NoError;
            // Offline, the basic view is not entered, so the offline panel stays up until the
            // online event arrives.
            if (!GetMainForm().IsOnline)
            {
                return AldavoError.NoError;
            }

            // go down to the bottom of the browsed list
            m_businessGroup.HomeBGSubPanelTree.CollapseRootLevelNodes();

            // The basic view undoes every other view: it collapses the tree, stops and hides the
            // offline panel, hides the item, detail and disclaimer views, and shows the tree,
            // browser and catalogs sub-panels.
            m_homeOfflinePanel.SetProgressBarVisible(false);
            m_homeOfflinePanel.Visible = false;

            // hide the item view if the browsing the items of a device
            m_homeItemDetailPanel.Visible = false;
            m_homeItemSubPanel.Visible = false;
            m_homeItemSubPanel.DownloadButton.Visible = false;
            m_homeDisclaimerPanel.Visible = false;

            m_businessGroup.Visible = true;
            m_myNokiaSubPanel.Visible = true;
            m_catalogsSubPanel.Visible = true;
            

            return error;            
        }

        /// <summary>
        /// Go to device basic view.
        /// </summary>
        /// <returns>
        /// AldavoError
        /// </returns>
        public override AldavoError GoToCatalogBasicView()
        {
            // Base-class callers asking for the catalog basic view land on the home basic view.
            return GoToHomeBasicView();
        }

        /// <summary>
        /// The device is changed to another one.
        /// </summary>
        /// <param name="sender">
        /// The object that called the event.
        /// </param>
        /// <param name="activeDevice">
        /// The new active device.
        /// </param>
        private void HomePanel_ActiveDeviceChangingEvent(object sender, IDevice activeDevice)
        {
            // A device change drops any busy cursor back to the default one, which OnCursorChanged
            // then copies into the sub-panels.
            Cursor = Cursors.Default;
        }

     
        private AldavoError DeclineButton_SkinButtonClickedEvent(object sender, CmdObject cmdObject, object data)
        {
            // Declining the disclaimer returns to the basic view, and the error from
            // GoToHomeBasicView is ignored.
            GoToHomeBasicView();
            return AldavoError.NoError;
        }

        private AldavoError AcceptButton_SkinButtonClickedEvent(object sender, CmdObject cmdObject, object data)
        {
            // The old item list is cleared first, so the browsed view never shows items from a
            // previous selection. Invalidate and Update then repaint it at once, empty.
            m_homeItemSubPanel.ClearList();
            GoToHomeBrowsedView();
            m_homeItemSubPanel.Invalidate();
            m_homeItemSubPanel.Update();
            m_businessGroup.Visible = true;
            // Acceptance is reported to the node last expanded in the tree. That node must be set,
            // which holds when the disclaimer was opened from an expanded node.
            m_businessGroup.HomeBGSubPanelTree.LastExpanded.FireDisclaimerAccepted();
            return AldavoError.NoError;
                

        }

        private void HomePanel_GoToOnlineEvent(SkinNodeGroup tree)
        {
            try
            {
                // Invoke runs GoToHomeOnlineView on the control's thread and blocks until it
                // finishes. Any exception, including one from the view switch itself, is
                // discarded.
                GoToOnlineView dg = new GoToOnlineView(GoToHomeOnlineView);
                Invoke(dg, new object[] { tree });
            }
            catch (Exception) { }
        }

        /// <summary>
        /// When a command is recieved from the BCU Engine Interface.
        /// </summary>
        /// <param name="cmdItem">
        /// Includes the CommandNumber.
        /// </param>
        private void OnEngineEvent(CommandItem cmdItem, IEngine engine, ISettings settings)
        {
            try
            {
                // Engine commands are marshalled the same way to OnEngine, which has an empty
                // body, so the only effect is the round trip to the control's thread.
                CommandDelegate dg = new CommandDelegate(OnEngine);
                Invoke(dg, new object[] { cmdItem, engine, settings });
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Dummy method.
        /// </summary>
        /// <param name="cmdItem">
        /// Includes the CommandNumber.
        /// </param>
        private void OnEngine(CommandItem cmdItem, IEngine engine, ISettings settings)
        {
        }

        /// <summary>
        /// Delegate voor OnSettingsChanged method
        /// </summary>
        private void OnSettingsChanged()
        {
            try
            {
                // Settings changes are marshalled to OnSettings, which has an empty body.
                // Exceptions, such as Invoke on a control without a handle, are discarded.
                Invoke(new SettingsChanged(OnSettings));
            }
            catch (Exception) { }
        }

        /// <summary>
        /// When a property in Settings has changed. 
        /// </summary>
        private void OnSettings()
        {
        }

        /// <summary>
        /// Cookie property. Used by .dll.
        /// </summary>
        public List<string> Cookies
        {
            get
            {
                return m_cookies;
            }

            set
            {
                // Assigning the cookie list reloads the miniview page through Navigate, even if
                // the same list is assigned again.
                m_cookies = value;
                Navigate();
            }
        }

        /// <summary>
        /// Used to navigate.
        /// </summary>
        public void NavigateBlankDoc()
        {
            // If the browser has no document loaded yet, this does nothing. Otherwise it replaces
            // the current page with an empty white one and turns scroll bars off.
            if (m_myNokiaSubPanel != null)
            {
                if (m_myNokiaSubPanel.Document != null)
                {
                    m_myNokiaSubPanel.Document.OpenNew(false);
                    m_myNokiaSubPanel.Document.Write("<html><body BGCOLOR=\"white\"></body></html>");
                    m_myNokiaSubPanel.ScrollBarsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Used to navigate.
        /// </summary>
        protected void Navigate()
        {
            // The miniview setting is stored URL-encoded and is decoded before both the empty
            // check and navigation. For example, "a%20b" becomes "a b". An empty or null setting
            // leaves the browser where it is.
            if (!string.IsNullOrEmpty(HttpUtility.UrlDecode(m_parent.Settings.MyNokiaMiniview)))
            {
                m_myNokiaSubPanel.Navigate(HttpUtility.UrlDecode(m_parent.Settings.MyNokiaMiniview));
            }
        }

        public AldavoError Navigate(string url)
        {
            string myNokiaMiniview = HttpUtility.UrlDecode(m_parent.Settings.MyNokiaMiniview);
            
            // Scroll bars come back on for real pages. NavigateBlankDoc turns them off for the
            // blank page.
            m_myNokiaSubPanel.ScrollBarsEnabled = true;
            // Removing the handler before adding it keeps exactly one subscription, however often
            // this is called, so each page load queues at most one cookie command.
            m_myNokiaSubPanel.Navigated -= new WebBrowserNavigatedEventHandler(WebBrowser_Navigated);
            m_myNokiaSubPanel.Navigated += new WebBrowserNavigatedEventHandler(WebBrowser_Navigated);
            m_myNokiaSubPanel.Navigate(url);
            return AldavoError.NoError;
        }

        /// <summary>
        /// Eventhandler for the WebBrowser.Navigated event.
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event arguments</param>
        private void WebBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            // The browser's cookie string is decoded and sent only when non-empty. A null cookie
            // string becomes empty and sends nothing.
            string cookies = HttpUtility.UrlDecode(m_myNokiaSubPanel.Document.Cookie);
            if (cookies == null)
            {
                cookies = string.Empty;
            }

            if (!string.IsNullOrEmpty(cookies))
            {
                CommandItem cmdItem = new CommandItem(ECommandNumber.LogHttpCookie);
                ALDAVOHttpCookie cookie = new ALDAVOHttpCookie();
                cookie.ESource = ECookieSource.ECookieSourcePreminet;
                cookie.CookieString = cookies;
                cookie.SourceUrl = e.Url.Scheme + "://" + e.Url.DnsSafeHost;
                cmdItem.Object = cookie;
                // The cookie travels as a LogHttpCookie command on the main form's queue rather
                // than being handled here.
                m_parent.EnqueueCommand(cmdItem);
            }
        }

        /// <summary>
        /// Checks that an address is an absolute http or https address.
        /// </summary>
        /// <param name="address">Address</param>
        /// <returns>True for an absolute http or https address.</returns>
        private static bool IsWebAddress(string address)
        {
            System.Uri uri;
            // TryCreate with UriKind.Absolute rejects relative strings and null without throwing.
            // The scheme check then admits only http and https.
            return System.Uri.TryCreate(address, UriKind.Absolute, out uri) &&
                   (uri.Scheme == System.Uri.UriSchemeHttp || uri.Scheme == System.Uri.UriSchemeHttps);
        }

        /// <summary>
        /// Gets the Purchase entities.
        /// </summary>
        /// <param name="itemEntity">DataEntity</param>
        /// <param name="key">Key</param>
        /// <returns>Dictionary</returns>
        private Dictionary<string, PurchaseEntity>  GetPurchaseEntity(DataEntity itemEntity, string key)
        {
            // The result holds one entry keyed by the item's Id, with the chosen option's Id, no
            // ticket and Gift false. The key must exist in PurchaseOptions, or the lookup throws.
            Dictionary<string, PurchaseEntity> entity = new Dictionary<string, PurchaseEntity>();
            PurchaseEntity purchaseEntity = new PurchaseEntity();
            purchaseEntity.Id = itemEntity.Id;
            purchaseEntity.Timestamp = itemEntity.Timestamp;
            purchaseEntity.PurchaseOptionId = itemEntity.PurchaseOptions[key].Id;
            purchaseEntity.Ticket = null;
            purchaseEntity.Gift = false;
            entity.Add(purchaseEntity.Id, purchaseEntity);
            return entity;
        }

        /// <summary>
        /// Returns the HomeBGSubPanel.
        /// </summary>
        public HomeBGSubPanel HomeBGSubPanel
        {
            get
            {
                // The property name differs from its field: this returns the business-group tree
                // panel.
                return m_businessGroup;
            }
        }  
        /// <summary>
        /// Returns the CatalogsSubPanel.
        /// </summary>
        public HomeCatalogsSubPanel HomeCatalogsSubPanel
        {
            get
            {
                return m_catalogsSubPanel;
            }
        }

        /// <summary>
        /// Return Home MyNokiaSubPanel
        /// </summary>
        public HomeMyNokiaSubPanel MyNokiaSubPanel
        {
            get
            {
                // Returns null until Initialize has run, like the other sub-panel properties
                // below.
                return m_myNokiaSubPanel;
            }
        }

      
        /// <summary>
        /// Returns the HomeOfflinePanel.
        /// </summary>
        public HomeOfflinePanel HomeOfflinePanel
        {
            get
            {
                return m_homeOfflinePanel;
            }
        }

        /// <summary>
        /// Return the HomeBGItemSubPanel.
        /// </summary>
        public HomeBGItemSubPanel HomeBGItemSubPanel
        {
            get
            {
                return m_homeItemSubPanel;
            }
        }

        /// <summary>
        /// Return the SkinDetailPanel.
        /// </summary>
        public HomeItemDetailPanel HomeItemDetailPanel
        {
            get
            {
                return m_homeItemDetailPanel;
            }
        }

        /// <summary>
        /// Returns the device browse disclaimer with acceptance buttons used in the Products views
        /// </summary>
        public HomeDisclaimerPanel HomeDisclaimerPanel
        {
            get
            {
                return m_homeDisclaimerPanel;
            }
        }

        /// <summary>
        /// The main form that owns this panel, set in the constructor.
        /// </summary>
        private MainForm m_parent;
        private HomeOfflinePanel m_homeOfflinePanel;
        /// <summary>
        /// The business-group panel holding the tree that Reset, GoToHomeBasicView and the
        /// disclaimer handlers work on.
        /// </summary>
        private HomeBGSubPanel m_businessGroup;
        /// <summary>
        /// The embedded browser sub-panel used by the Navigate methods and the cookie handler.
        /// </summary>
        private HomeMyNokiaSubPanel m_myNokiaSubPanel;
        private HomeCatalogsSubPanel m_catalogsSubPanel;
        /// <summary>
        /// The item list shown in the browsed view. Its download button is hidden on reset and on
        /// the basic view.
        /// </summary>
        private HomeBGItemSubPanel m_homeItemSubPanel;
        private HomeItemDetailPanel m_homeItemDetailPanel;
        private HomeDisclaimerPanel m_homeDisclaimerPanel;
        /// <summary>
        /// Starts as an empty list, so the Cookies getter returns a non-null list until a caller
        /// assigns null.
        /// </summary>
        private List<string> m_cookies = new List<string>();
    }
}
