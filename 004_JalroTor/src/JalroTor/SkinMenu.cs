// native
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

// aldavo
using Common;
using Aldavo.Common;
using Aldavo.Common.Queueing;
using Aldavo.Common.DataTypes;
using UIMode = JalroTor.SKINNINGMODE;

namespace JalroTor
{
    /// <summary>
    /// This control includes all the menu items of the application and their event handlers.
    /// </summary>
    public class SkinMenu : MenuStrip
    {
      #region Constructor, Destructor

        /// <summary>
        /// The setup order matters here. The skin object comes first, because Initialize reaches
        /// the localizer through m_skinOptions.MainForm. Initialize runs before the renderer loop,
        /// so that loop finds the four main items already in Items. The two command subscriptions
        /// come last, so no command can reach a handler before every menu item field has been
        /// assigned.
        /// </summary>
        public SkinMenu( MainForm Parent )
        {
            // Store parent reference
            m_parent = Parent;

            // This must run before Initialize on the line below. Otherwise Initialize would read
            // MainForm.Lang from a null m_skinOptions.
            m_skinOptions = new SkinObject( Parent, this );

            // Setup control
            this.Dock = DockStyle.Top;
            // This first width comes from the full client rectangle. Recalculate later narrows it
            // by the form's border width whenever WndProc sees the resize message it handles.
            this.Width = m_parent.ClientRectangle.Width;
            Initialize();
            this.Dock   = DockStyle.Top;
            this.AutoSize     = true;
            this.Anchor = ( AnchorStyles.Top | AnchorStyles.Left );
            this.BackgroundImageLayout = ImageLayout.Stretch;
            // A single renderer instance is created from the parent form. The loop below shares it
            // with every top-level drop-down, so the bar and its menus draw from the same source.
            this.Renderer = new SkinToolStripRenderer( m_parent );
            // The cast to ToolStripMenuItem holds because Items holds only the four
            // SkinToolStripMenuItem objects added by AddMainMenuItems.
            foreach ( ToolStripMenuItem item in this.Items )
                item.DropDown.Renderer = this.Renderer;     // Mono's drop-downs do not take their owner's renderer
            this.ResumeLayout( false );
            // PerformLayout lays the strip out once, now that size, docking, anchoring and
            // renderer are all in place.
            this.PerformLayout();

            // UI commands are handled directly. Engine commands go through OnEngineEvent, which
            // moves them onto the UI thread before OnEngine runs.
            m_parent.UICommandReceivedEvent +=
                new MainForm.CommandDispatchHandler( OnCommandReceivedEvent );
            m_parent.EngineCommandReceivedEvent +=
                new MainForm.EngineCommandDispatchHandler( OnEngineEvent );
        }
        /// <summary>
        /// Delegate removal matches on target and method, so this new delegate removes the one
        /// Initialize added. This runs on the finalizer thread, not the UI thread.
        /// </summary>
        ~SkinMenu()
        {
            m_skinOptions.MainForm.Lang.LanguageEvents -=
                new LocalizationProvider.LanguageNotificationCallback( OnLanguageChange );
        }

      #endregion

      #region Initialize and localize the main and sub menu items

        /// <summary>
        /// Initializes all the menu items and line separators, and makes necessary connections.
        /// </summary>
        /// <returns>Result of the last initialization step.</returns>
        public AldavoError Initialize()
        {
            // Each step's result overwrites ret. An error from an earlier step is lost unless the
            // last step also fails.
            AldavoError ret = AldavoError.ALDAVO_ERROR_NONE;
            // Items are created before they are placed: main items, then sub items, then
            // separators. The two Add steps then attach them, main items first, so each drop-down
            // has an owner when its children are added.
            ret = InitializeMainMenuItems();
            ret = InitializeSubMenuItems();
            ret = InitializeLineSeparators();
            ret = AddMainMenuItems();
            ret = AddFileSubMenuItems();
            // The language subscription is made before the first UpdateLocalizations call. Any
            // later language change therefore reaches OnLanguageChange.
            m_skinOptions.MainForm.Lang.LanguageEvents +=
                new LocalizationProvider.LanguageNotificationCallback( OnLanguageChange );
            // This replaces the English Text literals set by AddMainMenuItems and
            // AddFileSubMenuItems. Those literals are shown only if a lookup returns them.
            UpdateLocalizations( m_skinOptions.MainForm.Lang );
            return ret;
        }

        /// <summary>
        /// Updates localized strings of the menu.
        /// </summary>
        private void OnLanguageChange( LocalizationProvider localizer )
        {
            // The handler passes on the provider from the event rather than the one held by the
            // main form. Text therefore follows whichever provider raised the notification.
            UpdateLocalizations( localizer );

        }

        /// <summary>
        /// Updates all the localized menu strings.
        /// </summary> 
        /// <remarks>
        /// Needs to be called whenever a new language translation is loaded.
        /// </remarks>
        public void UpdateLocalizations( LocalizationProvider localizer )
        {
            // Main and Tools/Help items use keys of the form "Menu.<main>.<item>". The five View
            // items use "Panel.<item>" keys instead. Separators carry no text and are not
            // localized.
            m_mainFile.Text = localizer.GetString( "Menu.File" );
            m_mainView.Text = localizer.GetString( "Menu.View" );
            m_mainTools.Text = localizer.GetString( "Menu.Tools" );
            m_mainHelp.Text = localizer.GetString( "Menu.Help" );

            m_subExit.Text = localizer.GetString( "Menu.File.Exit" );

            m_subRenameDevice.Text = localizer.GetString( "Menu.Tools.RenameDevice" );
            m_subAddNewPhone.Text = localizer.GetString( "Menu.Tools.AddDevice" );
            m_subDeletePhone.Text = localizer.GetString( "Menu.Tools.DeleteDevice" );
            m_subRefreshContent.Text = localizer.GetString( "Menu.Tools.RefreshContent" );
            m_subSettings.Text = localizer.GetString( "Menu.Tools.Settings" );
            
            m_subDeleteFavorites.Text = localizer.GetString( "Menu.Tools.DeleteFavorites" );

            m_subHelpTopics.Text = localizer.GetString( "Menu.Help.HelpTopics" );
            m_subAboutPCDownload.Text = localizer.GetString( "Menu.Help.About" );
    
            m_subHome.Text = localizer.GetString( "Panel.Home" );
            m_subCatalogs.Text = localizer.GetString( "Panel.Catalogs" );
            m_subGuidesManuals.Text = localizer.GetString( "Panel.GuidesManuals" );
            m_subMyDownloads.Text = localizer.GetString( "Panel.MyDownloads" );
            m_subMyNokia.Text = localizer.GetString( "Panel.MyNokia" );
        }
        /// <summary>
        /// Initializes the main menu items.
        /// </summary>
        /// <returns>ALDAVO_ERROR_NONE, if successful.</returns>
        private AldavoError InitializeMainMenuItems()
        {
            // err is never changed, so the method returns ALDAVO_ERROR_NONE unless one of the
            // checks returns early.
            AldavoError err = AldavoError.ALDAVO_ERROR_NONE;
            {
                // The second constructor argument is true for the four main items and false for
                // every sub item.
                m_mainFile = new SkinToolStripMenuItem( this, true );
                // A transparent background lets the strip's stretched BackgroundImage, set in the
                // constructor, show behind each main item.
                m_mainFile.BackColor = Color.Transparent;
                // When this check fires, the method returns at once and the main items after this
                // one are left unassigned.
                if ( m_mainFile == null )
                {
                    return AldavoError.ALDAVO_ERROR_NULL_POINTER;
                }
            }
            {
                m_mainView = new SkinToolStripMenuItem( this, true );
                m_mainView.BackColor = Color.Transparent;
                if ( m_mainView == null )
                {
                    return AldavoError.ALDAVO_ERROR_NULL_POINTER;
                }
            }
            {
                m_mainTools = new SkinToolStripMenuItem( this, true );
                m_mainTools.BackColor = Color.Transparent;
                if ( m_mainTools == null )
                {
                    return AldavoError.ALDAVO_ERROR_NULL_POINTER;
                }
            }
            {
                m_mainHelp = new SkinToolStripMenuItem( this, true );
                m_mainHelp.BackColor = Color.Transparent;
                if ( m_mainHelp == null )
                {
                    return AldavoError.ALDAVO_ERROR_NULL_POINTER;
                }
            }
            return err;
        }

        /// <summary>
        /// Initializes the sub menu items.
        /// </summary>
        /// <returns>ALDAVO_ERROR_NONE, if successful.</returns>
        private AldavoError InitializeSubMenuItems()
        {
            // The same create-and-check pattern as the main items. Creation order here does not
            // decide menu order; AddFileSubMenuItems decides that.
            AldavoError err = AldavoError.ALDAVO_ERROR_NONE;
            {
                m_subExit = new SkinToolStripMenuItem( this, false );
                if ( m_subExit == null )
                {
                    return AldavoError.ALDAVO_ERROR_NULL_POINTER;
                }
            }
            {
                m_subRenameDevice = new SkinToolStripMenuItem( this, false );
                if ( m_subRenameDevice == null )
                {
                    return AldavoError.ALDAVO_ERROR_NULL_POINTER;
                }
            }
            {
                m_subAddNewPhone = new SkinToolStripMenuItem( this, false );
                if ( m_subAddNewPhone == null )
                {
                    return AldavoError.ALDAVO_ERROR_NULL_POINTER;
                }
            }
            {
                m_subDeletePhone = new SkinToolStripMenuItem( this, false );
                if ( m_subDeletePhone == null )
                {
                    return AldavoError.ALDAVO_ERROR_NULL_POINTER;
                }
            }
            {
                m_subRefreshContent = new SkinToolStripMenuItem( this, false );
                if ( m_subRefreshContent == null )
                {
                    return AldavoError.ALDAVO_ERROR_NULL_POINTER;
                }
            }
            {
                m_subSettings = new SkinToolStripMenuItem( this, false );
                if ( m_subSettings == null )
                {
                    return AldavoError.ALDAVO_ERROR_NULL_POINTER;
                }
            }
            {
                m_subDeleteFavorites = new SkinToolStripMenuItem( this, false );
                if ( m_subDeleteFavorites == null )
                {
                    return AldavoError.ALDAVO_ERROR_NULL_POINTER;
                }
            }
            {
                m_subHelpTopics = new SkinToolStripMenuItem( this, false );
                if ( m_subHelpTopics == null )
                {
                    return AldavoError.ALDAVO_ERROR_NULL_POINTER;
                }
            }
            {
                m_subAboutPCDownload = new SkinToolStripMenuItem( this, false );
                if ( m_subAboutPCDownload == null )
                {
                    return AldavoError.ALDAVO_ERROR_NULL_POINTER;
                }
            }
            {
                m_subHome = new SkinToolStripMenuItem( this, false );
                if ( m_subHome == null )
                {
                    return AldavoError.ALDAVO_ERROR_NULL_POINTER;
                }
            }
            {
                m_subCatalogs = new SkinToolStripMenuItem( this, false );
                if ( m_subCatalogs == null )
                {
                    return AldavoError.ALDAVO_ERROR_NULL_POINTER;
                }
            }
            {
                m_subGuidesManuals = new SkinToolStripMenuItem( this, false );
                if ( m_subGuidesManuals == null )
                {
                    return AldavoError.ALDAVO_ERROR_NULL_POINTER;
                }
            }
            {
                m_subMyDownloads = new SkinToolStripMenuItem( this, false );
                if ( m_subMyDownloads == null )
                {
                    return AldavoError.ALDAVO_ERROR_NULL_POINTER;
                }
            }
            {
                m_subMyNokia = new SkinToolStripMenuItem( this, false );
                if ( m_subMyNokia == null )
                {
                    return AldavoError.ALDAVO_ERROR_NULL_POINTER;
                }
            }
            return err;
        }

        /// <summary>
        /// Initializes all the line separators. 
        /// </summary>
        /// <returns>ALDAVO_ERROR_NONE, if successful.</returns>
        private AldavoError InitializeLineSeparators()
        {
            // Separators take only the owning strip. UpdateChildren later recolors them through
            // UpdateColors, as it does the menu items.
            AldavoError err = AldavoError.ALDAVO_ERROR_NONE;
            {
                m_lineSeparatorFile1 = new SkinToolStripSeparator( this );
                if ( m_lineSeparatorFile1 == null )
                {
                    return AldavoError.ALDAVO_ERROR_NULL_POINTER;
                }
            }
            {
                m_lineSeparatorView1 = new SkinToolStripSeparator( this );
                if ( m_lineSeparatorView1 == null )
                {
                    return AldavoError.ALDAVO_ERROR_NULL_POINTER;
                }
            }
            {
                m_lineSeparatorTools1 = new SkinToolStripSeparator( this );
                if ( m_lineSeparatorTools1 == null )
                {
                    return AldavoError.ALDAVO_ERROR_NULL_POINTER;
                }
            }
            {
                m_lineSeparatorTools2 = new SkinToolStripSeparator( this );
                if ( m_lineSeparatorTools2 == null )
                {
                    return AldavoError.ALDAVO_ERROR_NULL_POINTER;
                }
            }
            {
                m_lineSeparatorTools3 = new SkinToolStripSeparator( this );
                if ( m_lineSeparatorTools3 == null )
                {
                    return AldavoError.ALDAVO_ERROR_NULL_POINTER;
                }
            }
            {
                m_lineSeparatorTools4 = new SkinToolStripSeparator( this );
                if ( m_lineSeparatorTools4 == null )
                {
                    return AldavoError.ALDAVO_ERROR_NULL_POINTER;
                }
            }
            {
                m_lineSeparatorHelp1 = new SkinToolStripSeparator( this );
                if ( m_lineSeparatorHelp1 == null )
                {
                    return AldavoError.ALDAVO_ERROR_NULL_POINTER;
                }
            }
            return err;
        }

        /// <summary>
        /// Add the main menu items to the menu items collection.
        /// </summary>
        /// <returns>ALDAVO_ERROR_NONE, if successful.</returns>
        private AldavoError AddMainMenuItems()
        {
            AldavoError err = AldavoError.ALDAVO_ERROR_NONE;
            // Each item's width is the running X value, which starts at 38 and grows by 15 per
            // item. File gets 38x20, View 53x20, Tools 68x20 and Help 83x20.
            int MenuItemCurrentX = m_firstMainMenuItemX;
            int MenuItemCurrentY = m_mainMenuItemY;

            {
                // The order of these AddRange calls is the left-to-right order on the bar. It is
                // also the order UpdateChildren walks.
                Items.AddRange( new ToolStripItem[] { m_mainFile } );
                // Name stays fixed. The Text literal is only a placeholder until Initialize calls
                // UpdateLocalizations.
                m_mainFile.Name = "File";
                m_mainFile.Size = new System.Drawing.Size( MenuItemCurrentX, MenuItemCurrentY );
                m_mainFile.Text = "File";
                MenuItemCurrentX += m_mainMenuItemMarginX;
            }
            {
                Items.AddRange( new ToolStripItem[] { m_mainView } );
                m_mainView.Name = "View";
                m_mainView.Size = new System.Drawing.Size( MenuItemCurrentX, MenuItemCurrentY );
                m_mainView.Text = "View";
                MenuItemCurrentX += m_mainMenuItemMarginX;
            }
            {
                Items.AddRange( new ToolStripItem[] { m_mainTools } );
                m_mainTools.Name = "Tools";
                m_mainTools.Size = new System.Drawing.Size( MenuItemCurrentX, MenuItemCurrentY );
                m_mainTools.Text = "Tools";
                MenuItemCurrentX += m_mainMenuItemMarginX;
            }
            {
                Items.AddRange( new ToolStripItem[] { m_mainHelp } );
                m_mainHelp.Name = "Help";
                m_mainHelp.Size = new System.Drawing.Size( MenuItemCurrentX, MenuItemCurrentY );
                m_mainHelp.Text = "Help";
                MenuItemCurrentX += m_mainMenuItemMarginX;
            }
            return err;
        }

        /// <summary>
        /// Add sub items to the main menu items and give them event handlers.
        /// </summary>
        /// <returns>ALDAVO_ERROR_NONE, if successful.</returns>
        private AldavoError AddFileSubMenuItems()
        {
            AldavoError err = AldavoError.ALDAVO_ERROR_NONE;
            {
                // File
                m_mainFile.DropDownItems.AddRange( new ToolStripItem[] { m_subExit } );
                // File holds only Exit. Every sub item in this method gets the same 152x22 size.
                m_subExit.Name = "Exit";
                m_subExit.Size = new System.Drawing.Size( 152, 22 );
                m_subExit.Text = "Exit";
                m_subExit.Click += new EventHandler( m_subExit_Click );

                // View
                m_mainView.DropDownItems.AddRange( new ToolStripItem[] { m_subHome } );
                // Each AddRange adds one item, so the View drop-down lists items in call order,
                // starting with Home.
                m_mainView.DropDownItems.AddRange( new ToolStripItem[] { m_subCatalogs } );
                m_mainView.DropDownItems.AddRange( new ToolStripItem[] { m_subGuidesManuals } );
                m_mainView.DropDownItems.AddRange( new ToolStripItem[] { m_subMyDownloads } );
                m_mainView.DropDownItems.AddRange( new ToolStripItem[] { m_subMyNokia } );
           
                m_subHome.Name = "Home";
                m_subHome.Size = new System.Drawing.Size( 152, 22 );
                m_subHome.Text = "Home";
                // Each View item's click handler selects the matching button on the main form's
                // navigation panel.
                m_subHome.Click += new EventHandler( m_subHome_Click );

                m_subCatalogs.Name = "Catalogs";
                m_subCatalogs.Size = new System.Drawing.Size( 152, 22 );
                m_subCatalogs.Text = "Catalogs";
                m_subCatalogs.Click += new EventHandler( m_subCatalogs_Click );

                m_subGuidesManuals.Name = "GuidesManuals";
                m_subGuidesManuals.Size = new System.Drawing.Size( 152, 22 );
                m_subGuidesManuals.Text = "Guides & Manuals";
                m_subGuidesManuals.Click += new EventHandler( m_subGuidesManuals_Click );

                m_subMyDownloads.Name = "MyDownloads";
                m_subMyDownloads.Size = new System.Drawing.Size( 152, 22 );
                m_subMyDownloads.Text = "My Downloads";
                m_subMyDownloads.Click += new EventHandler( m_subMyDownloads_Click );

                m_subMyNokia.Name = "MyNokia";
                m_subMyNokia.Size = new System.Drawing.Size( 152, 22 );
                m_subMyNokia.Text = "My Nokia";
                m_subMyNokia.Click += new EventHandler( m_subMyNokia_Click );

                // Tools
                m_mainTools.DropDownItems.AddRange( new ToolStripItem[] { m_subRenameDevice } );
                // The Tools drop-down reads: Rename Device; separator; add and delete device;
                // separator; refresh content and delete favorites; separator; Settings.
                m_mainTools.DropDownItems.AddRange( new ToolStripItem[] { m_lineSeparatorTools1 } );
                m_mainTools.DropDownItems.AddRange( new ToolStripItem[] { m_subAddNewPhone } );
                m_mainTools.DropDownItems.AddRange( new ToolStripItem[] { m_subDeletePhone } );
                m_mainTools.DropDownItems.AddRange( new ToolStripItem[] { m_lineSeparatorTools2 } );
                m_mainTools.DropDownItems.AddRange( new ToolStripItem[] { m_subRefreshContent } );
                m_mainTools.DropDownItems.AddRange( new ToolStripItem[] { m_subDeleteFavorites } );
                m_mainTools.DropDownItems.AddRange( new ToolStripItem[] { m_lineSeparatorTools3 } );
                m_mainTools.DropDownItems.AddRange( new ToolStripItem[] { m_subSettings } );
                
                m_subRenameDevice.Name = "RenameDevice";
                m_subRenameDevice.Size = new System.Drawing.Size( 152, 22 );
                m_subRenameDevice.Text = "Rename Device";
                // The Rename Device item is wired to m_subEditActivePhone_Click, so the handler's
                // name differs from the item's.
                m_subRenameDevice.Click += new EventHandler( m_subEditActivePhone_Click );


                m_lineSeparatorTools1.Name = "LineSeparatorTools1";
                // AutoSize is turned off so the fixed 10x1 size below takes effect. With AutoSize
                // on, the item would size itself.
                m_lineSeparatorTools1.AutoSize = false;
                m_lineSeparatorTools1.Size = new System.Drawing.Size( 10, 1 );


                m_subAddNewPhone.Name = "AddNewPhone";
                m_subAddNewPhone.Size = new System.Drawing.Size( 152, 22 );
                m_subAddNewPhone.Text = "Add new device";
                m_subAddNewPhone.Click += new EventHandler( m_subAddNewPhone_Click );

                m_subDeletePhone.Name = "DeletePhone";
                m_subDeletePhone.Size = new System.Drawing.Size( 152, 22 );
                m_subDeletePhone.Text = "Delete device";
                m_subDeletePhone.Click += new EventHandler( m_subDeletePhone_Click );


                m_lineSeparatorTools2.Name = "LineSeparatorTools2";
                m_lineSeparatorTools2.AutoSize = false;
                m_lineSeparatorTools2.Size = new System.Drawing.Size( 10, 1 );


                m_subRefreshContent.Name = "RefreshContent";
                m_subRefreshContent.Size = new System.Drawing.Size( 152, 22 );
                m_subRefreshContent.Text = "Refresh content";
                m_subRefreshContent.Click += new EventHandler( m_subRefreshContent_Click );

                m_subDeleteFavorites.Name = "DeleteFavorites";
                m_subDeleteFavorites.Size = new System.Drawing.Size( 152, 22 );
                m_subDeleteFavorites.Text = "Delete Favorites";
                m_subDeleteFavorites.Click += new EventHandler( m_subDeleteFavorites_Click );


                m_lineSeparatorTools3.Name = "LineSeparatorTools3";
                m_lineSeparatorTools3.AutoSize = false;
                m_lineSeparatorTools3.Size = new System.Drawing.Size( 10, 1 );


                m_subSettings.Name = "Settings";
                m_subSettings.Size = new System.Drawing.Size( 152, 22 );
                m_subSettings.Text = "Settings";
                m_subSettings.Click += new EventHandler( m_subSettings_Click );

                // Help
                m_mainHelp.DropDownItems.AddRange( new ToolStripItem[] { m_subHelpTopics } );
                // The Help drop-down reads: help topics; separator; about.
                m_mainHelp.DropDownItems.AddRange( new ToolStripItem[] { m_lineSeparatorHelp1 } );
                m_mainHelp.DropDownItems.AddRange( new ToolStripItem[] { m_subAboutPCDownload } );

                m_subHelpTopics.Name = "HelpTopics";
                m_subHelpTopics.Size = new System.Drawing.Size( 152, 22 );
                // The "(F1)" in this text is only a label and is replaced on localization. The
                // item's own action is the click handler.
                m_subHelpTopics.Text = "Help topics (F1)";
                m_subHelpTopics.Click += new EventHandler( m_subHelpTopics_Click );


                m_lineSeparatorHelp1.Name = "LineSeparatorHelp1";
                m_lineSeparatorHelp1.AutoSize = false;
                m_lineSeparatorHelp1.Size = new System.Drawing.Size( 10, 1 );


                m_subAboutPCDownload.Name = "AboutPCDownload";
                m_subAboutPCDownload.Size = new System.Drawing.Size( 152, 22 );
                m_subAboutPCDownload.Text = "About PC Download";
                // After this line every visible item has a click handler. The three separators are
                // inert.
                m_subAboutPCDownload.Click += new EventHandler( m_subAboutPCDownload_Click );
            }
            return err;
        }

      #endregion

        /// <summary>
        /// Recalculates the size of the menu according to size of the parent.
        /// </summary>
        /// <returns>ALDAVO_ERROR_NONE.</returns>
        public AldavoError Recalculate()
        {
            // For example, a parent client width of 800 with a border width of 4 gives 800 - 2*4 =
            // 792. Only the width changes; height is left to AutoSize.
            AldavoError ret = AldavoError.ALDAVO_ERROR_NONE;
            Rectangle parentRect = m_parent.ClientRectangle;
            this.Width = parentRect.Width - 2 * m_parent.GetBorderWidth();
            return ret;
        }

      #region Ovverridden WndProc

        /// <summary>
        /// Process window messages.
        /// </summary>
        /// <param name="m">The message object received from the system.</param>
        [System.Security.Permissions.PermissionSetAttribute(
            System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust" )]
        protected override void WndProc( ref Message m )
        {
            // Only message 1024 with WParam 532 is handled here. It resizes the strip, recolors
            // every item, invalidates the strip and its children, and calls Update to paint them
            // at once.
            switch ( m.Msg )
            {
                case 1024:
                    if ( m.WParam.Equals( (IntPtr) 532 ) )
                    {
                        Recalculate();
                        // Recoloring comes after the resize, so the repaint triggered below uses
                        // both the new width and the new colors.
                        UpdateChildren();
                        Invalidate( true );
                        // Update paints the invalidated area now rather than waiting for a later
                        // paint message.
                        Update();
                    }
                    break;
                default:
                    break;
            }

            // Every message, the handled one included, still goes to the base class, so normal
            // menu processing is kept.
            base.WndProc( ref m );
        }

      #endregion

      #region Private Methods

        /// <summary>
        /// This method propagates theme change to all child controls. 
        /// </summary>
        private void UpdateChildren()
        {
            // Each top-level item is cast to SkinToolStripMenuItem. Adding any other item type to
            // Items would make this cast throw.
            int NumberOfMenus = Items.Count;
            for ( int i = 0; i < NumberOfMenus; i++ )
            {
                SkinToolStripMenuItem tsmi = ( (SkinToolStripMenuItem) Items[i] );
                int ddiCount = tsmi.DropDownItems.Count;
                tsmi.UpdateColors();
                for ( int j = 0; j < ddiCount; j++ )
                {
                    // The match is on the exact runtime type name. A drop-down item of any other
                    // type, including a subclass with a different name, is skipped without being
                    // recolored.
                    if ( tsmi.DropDownItems[j].GetType().Name == "SkinToolStripMenuItem" )
                    {
                        SkinToolStripMenuItem curItem = (SkinToolStripMenuItem) tsmi.DropDownItems[j];
                        curItem.UpdateColors();
                    }
                    else if ( tsmi.DropDownItems[j].GetType().Name == "SkinToolStripSeparator" )
                    {
                        SkinToolStripSeparator stss = (SkinToolStripSeparator) tsmi.DropDownItems[j];
                        stss.UpdateColors();
                    }
                }
            }
        }

      #endregion

      #region Button click event handlers

        /// <summary>
        /// Only device-removed and content-package-removed commands are handled. Both handlers act
        /// only on ids this menu recorded in m_commandsInProgress, so commands started elsewhere
        /// pass through unchanged.
        /// </summary>
        private void OnCommandReceivedEvent( CommandItem cmdItem )
        {
            switch ( cmdItem.CommandNumber )
            {
                case ECommandNumber.EDeviceRemoved:
                    OnRemoveDevice( cmdItem );
                    break;
                case ECommandNumber.EContentPackageRemoved:
                    OnCacheClear( cmdItem );
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Passes an engine event to the UI thread.
        /// </summary>
        private void OnEngineEvent( CommandItem cmdItem, IEngine engine, ISettings settings )
        {
            try
            {
                // Invoke blocks the engine's calling thread until OnEngine finishes on the UI
                // thread. That wait includes any modal dialog that OnDeleteFavorites opens.
                CommandDelegate engineDelegate = new CommandDelegate( OnEngine );
                // Invoke rethrows exceptions raised inside OnEngine, and it throws if the control
                // has no handle. The catch below drops both, so the caller never sees them.
                this.Invoke( engineDelegate, new object[] { cmdItem, engine, settings } );
            }
            catch ( Exception )
            {
            }
        }

        /// <summary>
        /// Handles engine events on the UI thread.
        /// </summary>
        private void OnEngine( CommandItem cmdItem, IEngine engine, ISettings settings )
        {
            // Only the favorites reply is handled. Every other engine command is ignored by the
            // menu.
            switch ( cmdItem.CommandNumber )
            {
                case ECommandNumber.EGetFavorites:
                    OnDeleteFavorites( cmdItem );
                    break;
                default:
                    break;
            }
        }

        #region Main menu event handlers

        /// <summary>
        /// Event handler to process exit selected event. Closes application.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void m_subExit_Click( object sender, EventArgs e )
        {
            // Closing the main form is the whole Exit action. No command is queued first.
            m_parent.Close();
        }

        private void m_subHome_Click( object sender, EventArgs e )
        {
            // The View items only select a navigation button. The navigation panel does the actual
            // panel switch.
            m_parent.NavigationPanel.CheckNavigationButton( ButtonId.EHome );
        }

        private void m_subCatalogs_Click( object sender, EventArgs e )
        {
            m_parent.NavigationPanel.CheckNavigationButton( ButtonId.ECatalogs );
        }

        private void m_subGuidesManuals_Click( object sender, EventArgs e )
        {
            m_parent.NavigationPanel.CheckNavigationButton( ButtonId.EGuidesManuals );
        }

        private void m_subMyDownloads_Click( object sender, EventArgs e )
        {
            m_parent.NavigationPanel.CheckNavigationButton( ButtonId.EMyDownloads );
        }

        private void m_subMyNokia_Click( object sender, EventArgs e )
        {
            m_parent.NavigationPanel.CheckNavigationButton( ButtonId.EMyNokia );
        }

        /// <summary>
        /// Event handler to process shortcut settings menu item selected event. Shows a
        /// "not yet implemented" notification.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void m_subShortcuts_Click( object sender, EventArgs e )
        {
            // The notification is queued as an ENotificationMessage command, and the main form's
            // command processing shows it.
            NotificationMessage notMsg = new NotificationMessage();
            notMsg.Description = "Not yet implemented";
            notMsg.MessageType = NotificationMessageType.EInformation;
            CommandItem cmdItem = new CommandItem( ECommandNumber.ENotificationMessage );
            cmdItem.Object = notMsg;
            m_parent.EnqueueCommand( cmdItem );
        }

        #endregion
        #region Tools sub menu event handlers

        /// <summary>
        /// Event handler to process edit active device selected event. Launches edit device dialog.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void m_subEditActivePhone_Click( object sender, EventArgs e )
        {
            // Both checks are required. With no active device, or one without a friendly name, the
            // click does nothing.
            if ( m_parent.ActiveDevice != null && m_parent.ActiveDevice.FriendlyName != null )
            {
                // The dialog gets the engine and the current friendly name, and is shown modally
                // against the main form.
                RenameDeviceDlg dlg = new RenameDeviceDlg(
                    m_parent.EngineInstance, m_parent.ActiveDevice.FriendlyName, m_parent );
                dlg.ShowDialog();
            }
        }

        /// <summary>
        /// Event handler to process add new device selected event.
        /// Launches add new device dialog.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void m_subAddNewPhone_Click( object sender, EventArgs e )
        {
            // Adding a device is handed over entirely to the device panel's wizard.
            m_parent.DevicePanel.StartGCWizard();
        }

        /// <summary>
        /// Event handler to process delete device selected event.
        /// Removes the device selected in the remove device dialog.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void m_subDeletePhone_Click( object sender, EventArgs e )
        {
            // The handler acts only when the device panel lists at least one device. On an empty
            // list the click does nothing.
            DeviceListComboBox deviceList = m_parent.DevicePanel.DeviceList;
            if ( deviceList.Items.Count > 0 )
            {
                RemoveDeviceDlg removeDlg = new RemoveDeviceDlg( m_parent );
                DialogResult res1 = removeDlg.ShowDialog();
                // OK followed by an OK confirmation queues the removal without tracking it, so the
                // application keeps running.
                if ( DialogResult.OK == res1 )
                {
                    // The confirmation dialog belongs to the remove dialog, so it is shown only
                    // after the first dialog has closed with OK.
                    DialogResult res2 = removeDlg.ConfimationDlg.ShowDialog();
                    if ( DialogResult.OK == res2 )
                    {
                        SkinComboBox removeDevicelist = removeDlg.RemoveDevicePanel.DeviceList;
                        CommandItem cmdItem = new CommandItem( ECommandNumber.EDeviceRemoved );
                        // The device to remove is taken from the remove dialog's combo box, not
                        // from the main device panel.
                        cmdItem.Object = removeDevicelist.SelectedItem;
                        m_parent.EnqueueCommand( cmdItem );
                    }
                }
                else if ( DialogResult.Abort == res1 )
                {
                    SkinComboBox removeDevicelist = removeDlg.RemoveDevicePanel.DeviceList;
                    CommandItem cmdItem = new CommandItem( ECommandNumber.EDeviceRemoved );
                    cmdItem.Object = removeDevicelist.SelectedItem;
                    ulong ticket = m_parent.EnqueueCommand( cmdItem );
                    // An id of zero is treated as "not queued". Such a command is not tracked, and
                    // no follow-up action happens for it.
                    if ( 0 != ticket )
                    {
                        // Dictionary.Add throws ArgumentException if the same id is already
                        // tracked.
                        m_commandsInProgress.Add( ticket, "deleteDevice" );
                    }
                }
            }
        }

        /// <summary>
        /// Closes the application once a device removal started from this menu has been processed.
        /// </summary>
        /// <param name="cmdItemIn"></param>
        private void OnRemoveDevice( CommandItem cmdItemIn )
        {
            // A tracked id is not enough. The command must also be marked Processed before the
            // form shuts down.
            if ( m_commandsInProgress.ContainsKey( cmdItemIn.TicketID ) && cmdItemIn.Processed )
            {
                // DirectShutdown is set before Close, so the flag is already in place while the
                // form handles its closing.
                m_parent.DirectShutdown = true;
                m_parent.Close();
            }
        }

        /// <summary>
        /// Event handler to process refresh content selected event.
        /// Sets panels offline and requests the content cache to be cleared.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void m_subRefreshContent_Click( object sender, EventArgs e )
        {
            // Panels go offline and PreviousDevice is cleared before the cache-clear command is
            // queued.
            SkinOptions.MainForm.SetPanelsToOfflineState();
            SkinOptions.MainForm.PreviousDevice = null;
            CommandItem cmdItem = new CommandItem( ECommandNumber.EContentPackageRemoved );
            ulong ticket = m_parent.EnqueueCommand( cmdItem );
            if ( 0 != ticket )
            {
                // Tracking under this id lets OnCacheClear tell this menu's cache clear apart from
                // any other EContentPackageRemoved command.
                m_commandsInProgress.Add( ticket, "clearCache" );
            }
        }

        /// <summary>
        /// Refreshes device info and catalogs after a cache clear started from this menu,
        /// if a device is selected.
        /// </summary>
        /// <param name="cmdItemIn"></param>
        private void OnCacheClear( CommandItem cmdItemIn )
        {
            // Untracked ids return early, so a cache clear started elsewhere does not trigger a
            // refresh here. Unlike OnRemoveDevice, the Processed flag is not checked.
            if ( !m_commandsInProgress.ContainsKey( cmdItemIn.TicketID ) )
            {
                return;
            }

            DeviceListComboBox deviceList = m_parent.DevicePanel.DeviceList;
            int index = deviceList.SelectedIndex;

            // SelectedIndex is -1 when nothing is selected, so a missing selection skips both
            // refresh commands. The id is still removed below.
            if ( index >= 0 && index < deviceList.Items.Count )
            {
                CommandItem catalogRefreshEvent = new CommandItem( ECommandNumber.EGetCatalogContents );
                CommandItem updateDeviceEvent = new CommandItem( ECommandNumber.EUpdatePhoneInfo );
                updateDeviceEvent.Object = deviceList.SelectedItem;
                // The device-info update is queued before the catalog refresh, and both carry the
                // same selected device.
                m_parent.EnqueueCommand( updateDeviceEvent );
                catalogRefreshEvent.Object = deviceList.SelectedItem;
                m_parent.EnqueueCommand( catalogRefreshEvent );
            }
            // Removing the id means a second notification with the same id returns early.
            m_commandsInProgress.Remove( cmdItemIn.TicketID );
        }

        /// <summary>
        /// Event handler to process delete Favorites selected event.
        /// Requests the favorites of the active device.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void m_subDeleteFavorites_Click( object sender, EventArgs e )
        {
            CommandItem cmdItem = new CommandItem( ECommandNumber.EGetFavorites );
            // The request carries the main form's active device as it is at click time.
            cmdItem.Object = m_parent.ActiveDevice;
            ulong ticket = m_parent.EnqueueCommand( cmdItem );
            if ( 0 != ticket )
            {
                // Only this tracked request opens the dialog when its reply reaches
                // OnDeleteFavorites through OnEngine.
                m_commandsInProgress.Add( ticket, "getFavorites" );
            }
        }

        /// <summary>
        /// Shows the delete favorites dialog for favorites requested from this menu and
        /// requests the favorites again unless the dialog was cancelled.
        /// </summary>
        /// <param name="cmdItemIn"></param>
        private void OnDeleteFavorites( CommandItem cmdItemIn )
        {
            if ( !m_commandsInProgress.ContainsKey( cmdItemIn.TicketID ) )
            {
                return;
            }

            // The reply's Object is cast to IFavorites. Any other payload would make this cast
            // throw inside OnEngine, and OnEngineEvent would catch and drop that exception.
            DeleteFavoritesDlg favoritesDlg = new DeleteFavoritesDlg( m_parent, (IFavorites) cmdItemIn.Object );
            if ( DialogResult.Cancel != favoritesDlg.ShowDialog() )
            {
                // This follow-up request is not tracked, so its reply returns early in
                // OnDeleteFavorites and does not reopen the dialog.
                CommandItem cmdItem = new CommandItem( ECommandNumber.EGetFavorites );
                cmdItem.Object = m_skinOptions.MainForm.ActiveDevice;
                m_skinOptions.MainForm.EnqueueCommand( cmdItem );
            }
            // The id is removed whatever the dialog returned, so each tracked request opens the
            // dialog at most once.
            m_commandsInProgress.Remove( cmdItemIn.TicketID );
        }

        /// <summary>
        /// Event handler to process settings menu item selected event. Launches settings
        /// dialog.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void m_subSettings_Click( object sender, EventArgs e )
        {
            // The dialog works on the main form's engine instance and its current settings object.
            SettingsDlg settingsDlg = new SettingsDlg( m_parent.EngineInstance, m_parent.Settings, m_parent );
            settingsDlg.ShowDialog();
        }

        #endregion
        #region Help sub menu event handlers

        /// <summary>
        /// Shows help topics
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void m_subHelpTopics_Click( object sender, EventArgs e )
        {
            // The help file name comes from the settings language. A Language of X gives
            // "Download_For_PC_X.chm" inside the help folder.
            string helpFile = System.IO.Path.Combine(Folders.GetHelpFolder(), "Download_For_PC_" + m_parent.Settings.Language + ".chm");
            // ShowHelp opens that compiled help file with the main form as parent.
            System.Windows.Forms.Help.ShowHelp( m_parent, helpFile );
        }

        /// <summary>
        /// Event handler to process about dialog selected event. Launches about dialog.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void m_subAboutPCDownload_Click( object sender, EventArgs e )
        {
            // The about dialog is shown modally against the main form.
            AboutDlg aboutDlg = new AboutDlg( m_parent );
            aboutDlg.ShowDialog();
        }

        #endregion
        #region Change UI event handlers

        /// <summary>
        /// Event handler to process Change UI mode menu item selection. Shows a
        /// "not yet implemented" notification.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void m_changeToWindows_Click( object sender, EventArgs e )
        {
            // This builds the same informational notification as m_subShortcuts_Click and queues
            // it the same way.
            NotificationMessage notMsg = new NotificationMessage();
            notMsg.Description = "Not yet implemented";
            notMsg.MessageType = NotificationMessageType.EInformation;
            CommandItem cmdItem = new CommandItem( ECommandNumber.ENotificationMessage );
            cmdItem.Object = notMsg;
            m_parent.EnqueueCommand( cmdItem );
        }

        /// <summary>
        /// Event handler to process Change UI mode menu item selection. Changes user interface
        /// to Theme mode.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void m_changeToTheme_Click( object sender, EventArgs e )
        {
            // A skin is loaded only when the skinning mode is not Windows. Afterwards
            // RedrawDesktop repaints the screen with the new skin.
            if ( UIMode.Windows != SkinOptions.SkinningMode )
            {
                m_skinOptions.MainForm.SkinLoader.LoadSkin( "NSeries", "NSeries" );
                Win32API.RedrawDesktop();
            }
        }

        /// <summary>
        /// Event handler to process Change UI mode menu item selection. Changes user interface
        /// to Skin mode.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void m_changeToSkin_Click( object sender, EventArgs e )
        {
            // Same guard and redraw as m_changeToTheme_Click, but this handler loads the other
            // named skin pair.
            if ( UIMode.Windows != SkinOptions.SkinningMode )
            {
                m_skinOptions.MainForm.SkinLoader.LoadSkin( "Classic", "Classic" );
                Win32API.RedrawDesktop();
            }
        }

        #endregion

      #endregion

      #region SkinMenu private members

        #region Constant values
        /// <summary>
        /// These three constants are used only by AddMainMenuItems to set the main items' sizes.
        /// </summary>
        private const int m_firstMainMenuItemX = 38;
        private const int m_mainMenuItemY = 20;
        private const int m_mainMenuItemMarginX = 15;
        #endregion
        #region Variables

        /// <summary>
        /// This field is also returned as a SkinForm by GetParent, so MainForm must convert to
        /// SkinForm.
        /// </summary>
        public MainForm                 m_parent;
        protected SkinObject            m_skinOptions;
        private SkinToolStripMenuItem     m_mainFile;
        private SkinToolStripMenuItem     m_mainView;
        private SkinToolStripMenuItem     m_mainTools;
        private SkinToolStripMenuItem     m_mainHelp;
        private SkinToolStripMenuItem     m_subExit;
        /// <summary>
        /// These fields are typed as ToolStripSeparator but hold SkinToolStripSeparator instances.
        /// UpdateChildren finds them by their runtime type name.
        /// </summary>
        private ToolStripSeparator      m_lineSeparatorFile1;
        private ToolStripSeparator      m_lineSeparatorView1;
        private ToolStripSeparator      m_lineSeparatorTools1;
        private ToolStripSeparator      m_lineSeparatorTools2;
        private ToolStripSeparator      m_lineSeparatorTools3;
        private ToolStripSeparator      m_lineSeparatorTools4;
        private ToolStripSeparator      m_lineSeparatorHelp1;
        private SkinToolStripMenuItem     m_subRenameDevice;
        private SkinToolStripMenuItem     m_subAddNewPhone;
        private SkinToolStripMenuItem     m_subDeletePhone;
        private SkinToolStripMenuItem     m_subRefreshContent;
        private SkinToolStripMenuItem     m_subSettings;
        private SkinToolStripMenuItem     m_subDeleteFavorites;
        private SkinToolStripMenuItem     m_subHelpTopics;
        private SkinToolStripMenuItem     m_subAboutPCDownload;
     
        private SkinToolStripMenuItem     m_subHome;
        private SkinToolStripMenuItem     m_subCatalogs;
        private SkinToolStripMenuItem     m_subGuidesManuals;
        private SkinToolStripMenuItem     m_subMyDownloads;
        private SkinToolStripMenuItem     m_subMyNokia;

        /// <summary>
        /// Maps the non-zero queue ids of commands started from this menu to a label. The command
        /// handlers act only on ids found here, and remove them when they finish, except in the
        /// shutdown path.
        /// </summary>
        private Dictionary<ulong, string> m_commandsInProgress = new Dictionary<ulong, string>();

        /// <summary>
        /// Property that returns native skin object associated with SkinMenu.
        /// </summary>
        public SkinObject SkinOptions
        {
            // Returns the skin object created in the constructor. It is never null after
            // construction.
            get
            {
                return m_skinOptions;
            }
        }

        /// <summary>
        /// Property to access parent SkinForm.
        /// </summary>
        public SkinForm GetParent()
        {
            return m_parent;
        }

        #endregion
      #endregion

      #region Public Members

        /// <summary>
        /// The setter only swaps the field. The item already in Items stays on the bar, while
        /// UpdateLocalizations will then write the File text to the new object.
        /// </summary>
        public SkinToolStripMenuItem                MainFileMenuItem
        {
            get
            {
                return m_mainFile;
            }
            set
            {
                m_mainFile = value;
            }
        }

      #endregion
    }
}
