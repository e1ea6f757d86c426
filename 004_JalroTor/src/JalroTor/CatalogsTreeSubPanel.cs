/*
 * Shows the catalog tree as a skinned panel at the left of a CatalogsPanel and passes tree events
 * to the parent's sibling panels. Initialize builds the header, an optional status bar and the
 * CatalogsTree, hooks the tree events, and subscribes to language and main-form command events,
 * which the finalizer detaches. A configuration response with a "catalogs" entry enqueues a browse
 * command and records its ticket. The matching browse response renames the header. Expand,
 * collapse and disclaimer events switch the parent's views and refill the item list, and WndProc
 * reworks paint and scroll messages.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.Queueing;
using Aldavo.Common.DataTypes.Preminet20;
using Common;
using Aldavo.Common.DataTypes.Configuration10;
using System.Security.Permissions;
using ESkinningMode = JalroTor.SKINNINGMODE;

namespace JalroTor
{
    public class CatalogsTreeSubPanel : SkinPanel
    {
        #region Member Variables

        public CatalogsPanel m_parent = null;
        private CatalogsTree m_nodeGroup = null;
        private bool m_statusBarVisible = false;

        /// <summary>
        /// Holds the ticket IDs of browse commands this panel enqueued. Responses whose ticket is
        /// not here are ignored, and a successful response removes its ticket.
        /// </summary>
        private Dictionary<ulong, string> m_commandsInProgess = new Dictionary<ulong, string>();

        #endregion

        #region Constructor

        /// <summary>
        /// Both constructors leave the panel hidden. This one lets the panel scroll, while the
        /// positioned overload turns scrolling off.
        /// </summary>
        public CatalogsTreeSubPanel( CatalogsPanel parent, bool statusBarVisible ) : base( parent.GetMainForm() )
        {
            this.Name = "CatalogsTreeSubPanel";
            m_parent = parent;

            #region Skin options

            this.AutoScroll = true; 


            m_skinOptions.SetSaveBehind( true );
            m_skinOptions.SetTransparent( false );
            m_skinOptions.EnableGradient( "COLOR4002", "COLOR4003" );
            m_skinOptions.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            m_skinOptions.GradientType = GradientType.ELinearTwoColors;
            m_skinOptions.SetFontColor( "COLOR5001" ); 

            #endregion

            m_statusBarVisible = statusBarVisible;

            m_skinOptions.IsBorders = true;

            Visible = false;
        }

        public CatalogsTreeSubPanel( CatalogsPanel parent, int x, int y, int width, int height, bool statusBarVisible ) : base( parent.GetMainForm() )
        {
            this.Name = "CatalogsTreeSubPanel";

            this.AutoScroll = false; //never scroll, autoscroll mess panel looks

            m_parent = parent;

            #region Skin options

            m_skinOptions.SetSaveBehind( true );
            m_skinOptions.SetTransparent( false );
            m_skinOptions.EnableGradient( "COLOR4002", "COLOR4003" );
            m_skinOptions.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            m_skinOptions.GradientType = GradientType.ELinearTwoColors;
            m_skinOptions.SetFontColor( "COLOR5001" ); 
            #endregion
          
    
            m_statusBarVisible = statusBarVisible;

            m_skinOptions.IsBorders = true;

            Visible = false;
        }

        /// <summary>
        /// Removes the language and command handlers added in Initialize. It uses new delegates for
        /// the same instance methods, and delegate removal matches them by target and method.
        /// </summary>
        ~CatalogsTreeSubPanel()
        {
            m_skinOptions.MainForm.Lang.LanguageEvents -= new LocalizationProvider.LanguageNotificationCallback(OnLanguageChange);
            m_skinOptions.MainForm.UICommandReceivedEvent -= new MainForm.CommandDispatchHandler(OnCommandReceivedEvent);
        }

        #endregion

        #region Actions
      
        /// <summary>
        /// Initializes the sub panel.
        /// </summary>
        /// <returns>AldavoError.AldavoSuccess if OK, AldavoError.AldavoUnexpectedError otherwise.</returns>
        public override AldavoError Initialize()
        {
            AldavoError err = AldavoError.AldavoSuccess;

            #region Create Header & StatusBar

            m_panelHeader = new BigSkinPanelHeader( this, "Catalogs");
            m_panelHeader.Initialize();
            m_panelHeader.SkinOptions.SetFontColor( "COLOR5000" );
            Controls.Add( m_panelHeader );

            // The status bar is optional. When it is created, its height goes into StatusbarHeight
            // so skin layout can reserve space for it.
            if( m_statusBarVisible == true )
            {
                m_statusBar = new BigSkinPanelStatusBar( this );
                m_statusBar.Initialize();
                Controls.Add( m_statusBar );

                m_skinOptions.StatusbarHeight = m_statusBar.Height;
            }

            #endregion


            m_nodeGroup = new CatalogsTree( this );
            m_nodeGroup.Initialize(true, false);
            m_nodeGroup.CollapsedEvent += new Collapsed(m_nodeGroup_CollapsedEvent);
            m_nodeGroup.ExpandedEvent += new Expanded( m_nodeGroup_ExpandedEvent );
            m_nodeGroup.CursorChangedEvent += new CursorChangedDelegate( m_nodeGroup_CursorChangedEvent );
            m_nodeGroup.ShowDisclaimerEvent += new ShowDisclaimer( m_nodeGroup_ShowDisclaimerEvent );
            Controls.Add( m_nodeGroup );

            // The minimum height is the parent's maximum height less 32, the same 16-pixel top and
            // bottom inset that Recalculate uses.
            MinimumSize = new Size( MinimumSize.Width, m_parent.MaximumSize.Height - 32 );

            // Subscribe to language updates
            m_skinOptions.MainForm.Lang.LanguageEvents += new LocalizationProvider.LanguageNotificationCallback(OnLanguageChange);
            m_skinOptions.MainForm.UICommandReceivedEvent += new MainForm.CommandDispatchHandler(OnCommandReceivedEvent);
            // Applies the current language at once, replacing the "Catalogs" header text set when
            // the header was created.
            UpdateLocalizations(m_skinOptions.MainForm.Lang);
           
            return err;
        }

        /// <summary>
        /// Hides the item, favourites, detail and purchase panels, then gives the node to the
        /// disclaimer panel; data must be a CatalogNode or the cast throws. When
        /// InitializeDisclaimer returns false, the disclaimer stays hidden and an accept click is
        /// fired straight away.
        /// </summary>
        void m_nodeGroup_ShowDisclaimerEvent(object sender, object data)
        {
            // hide subpanels
            m_parent.CatalogsItemSubPanel.Visible = false;
            m_parent.CatalogsMyFavouritesSubPanel.Visible = false;
            m_parent.CatalogsItemDetailSubPanel.Visible = false;
            m_parent.CatalogsPurchaseSubPanel.Visible = false;

            m_parent.CatalogsDisclaimerPanel.CatalogNode = (CatalogNode)data;

            if (m_parent.CatalogsDisclaimerPanel.InitializeDisclaimer())
            {
                m_parent.CatalogsDisclaimerPanel.Visible = true;
            }
            else
            {
                m_parent.CatalogsDisclaimerPanel.AcceptButton.FireSkinButtonClicked(null, null);
            }
        }

        /// <summary>
        /// Passes the panel's cursor down to the tree. The tree's own cursor changes travel up to
        /// the parent through m_nodeGroup_CursorChangedEvent.
        /// </summary>
        protected override void OnCursorChanged(EventArgs e)
        {
            base.OnCursorChanged(e);

            m_nodeGroup.Cursor = this.Cursor;
        }

        private void m_nodeGroup_CursorChangedEvent( Cursor cursor )
        {
            m_parent.Cursor = cursor; 
        }

        private void m_nodeGroup_CollapsedEvent( VirtualNode nodeCollapsed )
        {
            // Collapsing a top-level node returns the parent to its basic view. In every case the
            // item list is refreshed from the collapsed node's parent, so that node needs a Parent
            // whose Tag is a CatalogNode.
            if( nodeCollapsed.Level == 0 )
            {
                m_parent.GoToCatalogBasicView();
            }

            m_parent.CatalogsItemSubPanel.UpdateList( (CatalogNode)nodeCollapsed.Parent.Tag, true );
        }

        private void m_nodeGroup_ExpandedEvent( CatalogNode nodeExpanded, SkinNodeGroup nodeGroup )
        {
            if( nodeGroup is CatalogsTree )
            {
                // SilentLoading suppresses the view change once. The flag is cleared and nothing
                // else happens for that expansion.
                if( nodeExpanded.SilentLoading )
                {
                    nodeExpanded.SilentLoading = false;
                }
                else
                {
                    m_parent.GoToCatalogBrowsedView();

                    // A favourites node refills the list even without children. Other nodes refill
                    // it only when they have a first child, and otherwise only the cursor is reset
                    // to Default.
                    if (nodeExpanded.IsFavoritesNode == true)
                    {
                        m_parent.CatalogsItemSubPanel.UpdateList(nodeExpanded);
                        return;
                    }

                    if (nodeExpanded.FirstChild != null)
                    {
                        m_parent.CatalogsItemSubPanel.UpdateList(nodeExpanded);
                    }
                    else
                    {               
                        m_parent.Cursor = Cursors.Default;
                    }
                    
                } 
                   
           
            }
        }
       
        /// <summary>
        /// Only successful commands are handled. A configuration response that lists a "catalogs"
        /// browse starts a browse, and a browse response goes to OnBrowseResponseEvent, which
        /// filters it by ticket.
        /// </summary>
        private void OnCommandReceivedEvent(CommandItem cmdItem)
        {
            if (cmdItem.ErrorCode != AldavoError.AldavoSuccess)
            {
                return;
            }

            switch (cmdItem.CommandNumber)
            {
                case ECommandNumber.EGetConfiguration:
                    ConfigurationResponse r = (ConfigurationResponse)cmdItem.Object;
                    Dictionary<string, ICatalogBrowse> browses = r.ClientConfiguration.Catalogs;
                    ICatalogBrowse catalogBrowse = null;
                    
                    if (browses.TryGetValue("catalogs", out catalogBrowse) == true)
                    {
                        TriggerCatalogBrowse(catalogBrowse);
                    }
                    
                    break;

                case ECommandNumber.EBrowseCatalogNodeV2:
                    OnBrowseResponseEvent(cmdItem, (Catalog20)cmdItem.Object);
                    
                    break;
            }
        }

        private void TriggerCatalogBrowse(ICatalogBrowse catalog)
        {
            CommandItem catalogBrowseCmdItem = new CommandItem(ECommandNumber.EBrowseCatalogNodeV2);
            
            catalogBrowseCmdItem.Object = catalog;
            
            // EnqueueCommand returns the ticket ID that the later response carries. Dictionary.Add
            // throws if that ticket is already recorded.
            ulong ticketID = m_skinOptions.MainForm.EnqueueCommand(catalogBrowseCmdItem);
            
            m_commandsInProgess.Add(ticketID, ticketID.ToString());
        }

        private void OnBrowseResponseEvent(CommandItem cmdItem, Catalog20 catalog)
        {
            // Browse responses for commands this panel did not enqueue stop here.
            if (m_commandsInProgess.ContainsKey(cmdItem.TicketID) == false)
            {
                return;
            }

            // On failure the item panel's animation stops and the parent's cursor is reset before
            // returning.
            if (cmdItem.ErrorCode != AldavoError.AldavoSuccess)
            {
                m_parent.CatalogsItemSubPanel.DisableAnimation();
                m_parent.Cursor = Cursors.Default;
                return;
            }

            CatalogNode root = null;
            
            switch( cmdItem.CommandNumber )
            {
                case ECommandNumber.EBrowseCatalogNodeV2:
                    root = catalog.GetRootNode();
                    
                    CatalogNode firstNode = (CatalogNode)root.FirstChild; 
                    
                    // The root must have a first child. The header takes that child's localized
                    // entity name only when the child's Id is "catalogs", and a later language
                    // change resets it to the "CatalogsPanel.Header" string.
                    if (((Entity)firstNode.Value).Id == "catalogs")
                    {
                        m_panelHeader.Text = ((LocalEntity)firstNode.GetEntity()).Name;
                        m_panelHeader.Invalidate();
                        m_panelHeader.Update();
                    }
                    break;
            }

            // Reached only on success, so each handled ticket is consumed once.
            m_commandsInProgess.Remove(cmdItem.TicketID);
        }
    
        /// <summary>
        /// Language changed event listener method.
        /// </summary>
        /// <param name="inLang">New language.</param>
        private void OnLanguageChange(LocalizationProvider localizer)
        {
            UpdateLocalizations(localizer);
        }

        public void UpdateLocalizations(LocalizationProvider localizer)
        {
            m_panelHeader.Text = localizer.GetString("CatalogsPanel.Header");
        }

        #endregion
        #region Sizing and positioning
        /// <summary>
        /// Recalculates connections to other controls.
        /// </summary>
        /// <returns>AldavoError.AldavoSuccess if OK, AldavoError.AldavoGeneralError otherwise.</returns>
        public override AldavoError Recalculate()
        {
            AldavoError err = AldavoError.AldavoSuccess;

            SkinForm mainForm = GetMainForm();
            if( mainForm != null && m_parent != null )
            {
                #region size & location
                // Fixed layout: a 16-pixel inset from the parent's top-left, 298 pixels wide, with
                // 16 left free at the top and the bottom. For a parent client height of 600 the
                // panel sits at (16,16) and measures 298 by 568.
                Rectangle rect = m_parent.ClientRectangle;
                int x = rect.Left + 16;
                int y = rect.Top + 16;
                int w = 298;
                int h = rect.Height - 32;

                // set location and size
                this.Location = new  Point( x, y );
                this.Width = w;
                this.Height = h;
                #endregion

                // The vertical scrollbar is hidden on each layout pass. The base, status bar and
                // tree then recalculate against the new size, and the status bar and tree stay
                // null until Initialize runs.
                this.VerticalScroll.Visible = false; 

                base.Recalculate(); // for skinobjects

                if (m_statusBar != null)
                {
                    m_statusBar.Recalculate();
                }

                if( m_nodeGroup != null )
                {
                    m_nodeGroup.Recalculate();
                }

            }

            return err;
        }

        /// <summary>
        /// Uses this panel's own background image when one is set, otherwise the parent's saved
        /// bitmap.
        /// </summary>
        public override System.Drawing.Bitmap GetBehind()
        {
            if (this.BackgroundImage != null)
            {
                return (System.Drawing.Bitmap)this.BackgroundImage;
            }
            return m_parent.GetBehind();
        }
        public void RefreshOtherPanels()
        {
            m_parent.RefreshOtherPanels();
        }
       
        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case Win32API.WM_ERASEBKGND:
                    // In rendering mode the erase message is replaced by a fresh one that carries
                    // only the message number, and it reaches the base handler after the switch.
                    // Other modes pass the original message through and return.
                    if (SkinOptions.SkinningMode == ESkinningMode.ERendering)
                    {
                        m = new Message();
                        m.Msg = Win32API.WM_ERASEBKGND;
                    }
                    else
                    {
                        base.WndProc(ref m);
                        return;
                    }
                    break;
                case Win32API.WM_PAINT:
                    if (SkinOptions.SkinningMode == ESkinningMode.ERendering)
                    {
                        // SkinRenderer draws the client first. A fresh WM_PAINT for this handle
                        // then goes to the base handler after the switch.
                        SkinRenderer.RenderClient(this, ref m);  // draw child panels fist
                        
                        m = new Message();
                        m.HWnd = Handle;
                        m.Msg = Win32API.WM_PAINT;
                    }
                    else
                    {
                        base.WndProc(ref m);
                        return;
                    }
                    break;

                case Win32API.WM_MOUSEWHEEL:
                    // Redraw is switched off while the base class scrolls, so the in-between
                    // frames are not painted. Then the panel and its children are invalidated and
                    // repainted at once, and Result 0 reports the message as handled.
                    Win32API.SetRedraw(Handle, 0);
                    base.WndProc(ref m);
                    Win32API.SetRedraw(Handle, 1);
                    m.Result = new IntPtr(0);

                    Invalidate(true);
    
                    Update();
                    return;

                case Win32API.WM_VSCROLL:
                    Win32API.SetRedraw(Handle, 0);
                    base.WndProc(ref m);
                    Win32API.SetRedraw(Handle, 1);
                    m.Result = new IntPtr(0);

                    Invalidate(true);

                    // WParam 0 and 1 are the line-step scroll codes. For those the repaint waits
                    // for the normal paint cycle, while page, thumb and other codes repaint at
                    // once with Update.
                    if (m.WParam.ToInt32() != 0 && m.WParam.ToInt32() != 1)
                    {
                        Update();
                    }                 
                
                    return;

                case Win32API.WM_HSCROLL:
                    Win32API.SetRedraw(Handle, 0);
                    base.WndProc(ref m);
                    Win32API.SetRedraw(Handle, 1);
                    m.Result = new IntPtr(0);

                    Invalidate(true);

                    // Handled like vertical scrolling: line steps left or right skip the immediate
                    // Update.
                    if (m.WParam.ToInt32() != 0 && m.WParam.ToInt32() != 1)
                    {
                        Update();
                    }
                    return;
            }
            base.WndProc(ref m); // call the normal stuff
        }

        /// <summary>
        /// Get function for parent form background for rendering.
        /// </summary>
        /// <returns>Background of main form.</returns>
        public override Bitmap GetParentBehind()
        {
            return m_parent.GetBehind();
        }

        public SkinNodeGroup CatalogsTreeView
        {
            get
            {
                return m_nodeGroup;
            }
        }

        #endregion

    }
}
