/*
 * Builds a scrolling list of the child entries of one catalog folder, one row per child with an
 * icon, a name, optional price radio buttons, an optional preview button, and either a
 * buy/download button or a favorites button. UpdateList is the entry point: it accepts only a
 * folder node that matches the tree's last expanded node, sets the breadcrumb text, then raises
 * either ShowSubscriptionPanel or ShowItems, and the constructors subscribe this same instance to
 * both. Clicks on a row go through HandleItemClick, which clears the list and then either expands
 * a folder in the catalog tree or opens the item detail view. The chosen purchase option is kept
 * per row and in one list-wide field, which price radio buttons, buy clicks and the main form's
 * PurchaseSelected event all overwrite.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using Aldavo.Common;
using Aldavo.Common.Queueing;
using Aldavo.Common.DataTypes;
using Engine.EngineServices;
using Common;
using System.Drawing.Imaging;
using Aldavo.Common.DataTypes.Configuration10;
using Aldavo.Common.DataTypes.Preminet20;
using Engine.EngineServices.Favorites;
using System.Web;

namespace JalroTor      
{      

    /// <summary>
    /// A SkinObjectGroup whose children are CatalogsSkinItem rows; each instance both raises and
    /// handles its own ShowItems and ShowSubscriptionPanel events, and also listens to device and
    /// purchase events from the main form.
    /// </summary>
    public class CatalogsItemSubPanelList : SkinObjectGroup
    {
        /// <summary>
        /// The owning sub panel; code reaches through m_parent.m_parent for the outer panel that
        /// owns the cursor, the catalog tree, the detail panel and purchase creation. Only the
        /// constructor taking a CatalogsItemSubPanel assigns it.
        /// </summary>
        public CatalogsItemSubPanel m_parent;
        /// <summary>
        /// Backing delegate for ShowSubscriptionPanelEvent; it is null until a handler is added,
        /// and FireShowSubscriptionPanel checks for that.
        /// </summary>
        private ShowSubscriptionPanel m_showSubscriptionPanelEvent;
        /// <summary>
        /// Backing delegate for ShowItemsEvent; it is null until a handler is added, and
        /// FireShowItems checks for that.
        /// </summary>
        private ShowItems m_showItemsEvent;
        /// <summary>
        /// The row whose price radio button most recently raised a check state change.
        /// </summary>
        private CatalogsSkinItem m_lastChecked;
        /// <summary>
        /// List-wide purchase option. Each AddPriceButtonGroup call for an entity with options
        /// resets it to null and then sets it to that row's first priced option. After a full build
        /// it therefore holds the default of the last row whose options were not null, or null if
        /// that row had no priced option.
        /// </summary>
        private PurchaseOption m_selectedPurchase;
        #region CTORs
        //-----------------------------------------------------------------
        //
        //  CTORs
        //
        //------------------------------------------------------------------
        public CatalogsItemSubPanelList(SkinPanel parent) : 
			base(parent)
        {
            // Scrolling is turned off while rows are built and turned back on afterwards.
            AutoScroll = true;
            this.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.SetStyle(ControlStyles.ResizeRedraw, true);

            // Sets the skin: transparent, no save-behind, a vertical two-colour gradient and a
            // font colour, all chosen by skin colour keys. FireSkinChanged applies them, and the
            // gradient is then switched off below.
            m_skinOptions.SetTransparent(true);
            m_skinOptions.SetSaveBehind(false);
            m_skinOptions.EnableGradient("COLOR4002","COLOR4003");
            m_skinOptions.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            m_skinOptions.GradientType = GradientType.ELinearTwoColors;
            m_skinOptions.SetFontColor("COLOR5001");
            m_skinOptions.FireSkinChanged();
            m_skinOptions.IsParentFilled = true;
            m_skinOptions.IsBorders = true;
            
            // Device changes clear the rows, and purchase selections from the detail list are
            // adopted as the list-wide selection.
            m_skinOptions.MainForm.ActiveDeviceChangingEvent += new MainForm.ActiveDeviceChanging(MainForm_ActiveDeviceChangingEvent);
            m_skinOptions.MainForm.NonCompatibleDeviceEvent += new MainForm.NonCompatibleDevice(MainForm_NonCompatibleDeviceEvent);
            m_skinOptions.MainForm.PurchaseSelectedEvent += new MainForm.PurchaseSelected(MainForm_PurchaseSelectedEvent);

            // Disable gradient as default 
            SkinOptions.DisableGradient();
            // UpdateList only raises these events, so the row building and subscription handling
            // depend on these self-subscriptions being in place before UpdateList is called.
            ShowItemsEvent += new ShowItems(CatalogsItemSubPanelList_ShowItemsEvent);
            ShowSubscriptionPanelEvent += new ShowSubscriptionPanel(CatalogsItemSubPanelList_ShowSubscriptionPanelEvent);
        }

        /// <summary>
        /// Does the same setup as the other constructor and also stores the parent. The handlers
        /// that go through m_parent expect this constructor to have been used.
        /// </summary>
        public CatalogsItemSubPanelList(CatalogsItemSubPanel parent) : 
            base(parent)
        {
            AutoScroll = true;
            m_parent = parent;
            this.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.SetStyle(ControlStyles.ResizeRedraw, true);

            m_skinOptions.SetTransparent(true);
            m_skinOptions.SetSaveBehind(false);
            m_skinOptions.EnableGradient("COLOR4002","COLOR4003");
            m_skinOptions.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            m_skinOptions.GradientType = GradientType.ELinearTwoColors;
            m_skinOptions.SetFontColor("COLOR5001");
            m_skinOptions.FireSkinChanged();
            m_skinOptions.IsParentFilled = true;
            m_skinOptions.IsBorders = true;

            m_skinOptions.MainForm.ActiveDeviceChangingEvent += new MainForm.ActiveDeviceChanging(MainForm_ActiveDeviceChangingEvent);
            m_skinOptions.MainForm.NonCompatibleDeviceEvent += new MainForm.NonCompatibleDevice(MainForm_NonCompatibleDeviceEvent);
            m_skinOptions.MainForm.PurchaseSelectedEvent += new MainForm.PurchaseSelected(MainForm_PurchaseSelectedEvent);

            // Disable gradient as default 
            SkinOptions.DisableGradient();

            ShowItemsEvent += new ShowItems(CatalogsItemSubPanelList_ShowItemsEvent);
            ShowSubscriptionPanelEvent += new ShowSubscriptionPanel(CatalogsItemSubPanelList_ShowSubscriptionPanelEvent);
        }
        #endregion CTORs
        #region Properties
        //-----------------------------------------------------------------
        //
        //  Properties
        //
        //------------------------------------------------------------------
        public PurchaseOption SelectedPurchase 
        {
            // Returns the same field that radio buttons, buy clicks and main-form selection events
            // write.
            get 
            {
                return m_selectedPurchase;
            }
            // Overwrites the list-wide selection; the rows' own SelectedPurchaseOption values are
            // not changed.
            set
            {
                m_selectedPurchase = value;
            }
        }
        #endregion Properties
        //-----------------------------------------------------------------
        //
        //  Event Handlers
        //
        //------------------------------------------------------------------        

        #region Event Handlers
        private void MainForm_PurchaseSelectedEvent(object sender, PurchaseOption selectedPurchase)
        {
            // Only selections raised by a sender whose runtime simple type name is exactly
            // CatalogsItemDetailSubPanelList are taken; every other sender is ignored.
            if(sender.GetType().Name == "CatalogsItemDetailSubPanelList")
            {
                m_selectedPurchase = selectedPurchase;
            }
        }
        private void MainForm_NonCompatibleDeviceEvent(object sender)
        {
            // Calls base.ClearList directly and skips this class's override, so the panel is not
            // hidden and EnableAnimation is not called. Because of that, nothing undoes the
            // DisableAnimation after the return to the basic catalog view.
            base.ClearList();
            m_parent.m_parent.GoToCatalogBasicView();
            m_parent.DisableAnimation();
        }

        private void MainForm_ActiveDeviceChangingEvent(object sender, IDevice activeDevice)
        {
            // Only the rows are removed; visibility and animation stay as they were, because the
            // override is bypassed.
            base.ClearList();            
        }
        #region ShowItemsEvent
        /// <summary>
        /// A folder that carries purchase options gets no rows. It is wrapped as a CmdObject Tag
        /// and handed to the outer panel's purchase creation with null data.
        /// </summary>
        private void CatalogsItemSubPanelList_ShowSubscriptionPanelEvent(object sender, CatalogNode catalogNode)
        {
            //call purchasePanel
            CmdObject cmdObject = new CmdObject();
            cmdObject.Tag = catalogNode;
            this.m_parent.m_parent.CreatePurchase(
                cmdObject
                , null);
        }
        #endregion
        #region ShowItemsEvent
        /// <summary>
        /// Builds one row per usable child of catalogNode, walking FirstChild and then NextSibling
        /// until the end.
        /// </summary>
        private void CatalogsItemSubPanelList_ShowItemsEvent(object sender, CatalogNode catalogNode)
        {
            // The panel is made visible before the child check. An empty folder returns before the
            // try block, so AutoScroll stays false and no Recalculate or repaint happens.
            this.AutoScroll = false;
            this.Visible = true;

            CatalogNode firstChild = (CatalogNode)catalogNode.FirstChild;
            if(firstChild == null)
            {
                return;
            }

            m_parent.DisableAnimation();

            // Both this panel's backlink and the detail panel's backlink are tagged with the
            // folder being listed.
            this.m_parent.Backlink.Tag = catalogNode;
            this.m_parent.m_parent.CatalogsItemDetailSubPanel.Backlink.Tag = catalogNode;

            // Row index counted only over rows actually created. With children A (no name), B and
            // C, B gets 0 and C gets 1.
            int i=0;
            try
            {
                //Will loop until firstChild == null 
                while(firstChild != null)
                {
                    // Children with no entity, or with a null or empty name, are skipped and
                    // produce no row.
                    DataEntity dataEntity = firstChild.GetEntity();
                    if(dataEntity == null || dataEntity.Name == null || dataEntity.Name.Equals(string.Empty) || dataEntity.Equals("\n"))
                    {
                        firstChild = (CatalogNode)firstChild.NextSibling;
                        continue;
                    }
                    // Create a skin item for this node
                    CatalogsSkinItem skinItem = new CatalogsSkinItem(this, i++);

                    // Starting height only; Recalculate runs in the finally block after all rows
                    // are added.
                    skinItem.Height = 10;
                    // The row's Tag is the entity, while each clickable control inside the row is
                    // tagged with the CatalogNode.
                    skinItem.Tag = dataEntity;

                    // Store the entity type and reference into CatalogsSkinItem
                    skinItem.EntityType = firstChild.Value.Type;

                    // Add icon
                    SkinButton imageButton = new SkinButton(skinItem, "", 0, 0, 100, 25, ButtonId.EImage);
                    imageButton.IsHandCursorUsed = true;
                    imageButton.IsWaitCursorUsed = true;
                    // The click handlers for these controls cast cmdObject.Tag to CatalogNode.
                    imageButton.Tag = firstChild;
                    imageButton.SkinOptions.DrawMode = DrawMode.ENormal;
                    imageButton.SkinOptions.SetMarginals(16, 16, 0, 0);

                    // When SetIcon returns a download object, a completion listener is attached to
                    // it; a null return attaches no listener.
                    FileDownload fd = imageButton.SetIcon(dataEntity.Icon, catalogNode.Catalog);
                    if (fd != null)
                    {
                        fd.AddProgressCompletedListener(new ProgressCompletedHandler(iconDownload_DownloadCompletedEvent));
                    }
                    // Clicking the icon or the name both lead to HandleItemClick.
                    imageButton.SkinButtonClickedEvent += new SkinButtonClicked(this.imageButton_SkinButtonClickedEvent);
                    skinItem.AddObject(imageButton);

                    // Add text
                    SkinTextPanel name = new SkinTextPanel(skinItem, dataEntity.Name);
                    // Tagged with the node, like the icon, so a click on the name can be resolved
                    // to the child.
                    name.Tag = firstChild;
                    name.IsHandCursorUsed = true;                            
                    name.Width = 250;
                    name.SkinOptions.TopMarginal = 0;
                    name.SkinOptions.LeftMarginal = 8;
                    name.TextHorizontalAlignement = StringAlignment.Near;
                    name.TextVerticalAlignement = StringAlignment.Center;
                    name.SkinTextPanelClickedEvent += new SkinTextPanelClicked(this.name_SkinTextPanelClickedEvent);
                    skinItem.AddObject(name);

                    // Add price (optional)
                    AddPriceButtonGroup(ref skinItem, ref dataEntity, ref firstChild);

                    // Add preview button (optional)
                    if(dataEntity.Preview.Count > 0)
                    {
                        // Shown only when the entity has at least one preview; its caption comes
                        // from the language table.
                        SkinButton previewButton = new SkinButton(skinItem, "Preview", 0, 0, 80, 25, ButtonId.EPreview);
                        previewButton.Tag = firstChild;

                        previewButton.Text = m_skinOptions.MainForm.Lang.GetString("Global.Button.Preview");
                        previewButton.Initialize();
                        previewButton.SkinOptions.FireSkinChanged();                
                        previewButton.SkinButtonClickedEvent += new SkinButtonClicked(this.previewButton_SkinButtonClickedEvent);
                        
                        previewButton.SkinOptions.TopMarginal = 16;
                        previewButton.SkinOptions.LeftMarginal = 0;
                        skinItem.AddObject(previewButton);
                    }


                    // Add buy button (if leaf node)
                    if(firstChild.Value.Type.Equals(EntityTypes.ItemRef))
                    {
                        // Leaf entries (ItemRef) get a buy button, and every other child type gets
                        // the favorites button in the else branch.
                        SkinButton buyButton = new SkinButton(skinItem, "Buy", 0, 0, 80, 25, ButtonId.EBuy);
                        buyButton.Tag = firstChild;
                        // Looks up the purchase option under key "0"; Free selects the Download
                        // caption and anything else the Buy caption. If the key is missing, the
                        // exception leaves the loop through the catch. The half-built row is then
                        // not added, the remaining children are not processed, and the finally
                        // block still runs.
                        if(dataEntity.PurchaseOptions["0"].Free)
                        {
                            buyButton.Text = m_skinOptions.MainForm.Lang.GetString("CatalogsPanel.Button.Download");
                        }
                        else
                        {
                            buyButton.Text = m_skinOptions.MainForm.Lang.GetString("CatalogsPanel.Button.Buy");
                        }                    

                        // Initialize and FireSkinChanged are called after the caption is set, as
                        // with the preview button.
                        buyButton.Initialize();
                        buyButton.SkinOptions.FireSkinChanged();                
                        buyButton.SkinButtonClickedEvent += new SkinButtonClicked(this.buyButton_SkinButtonClickedEvent);
                        
                        buyButton.SkinOptions.TopMarginal = 16;
                        buyButton.SkinOptions.LeftMarginal = 8;
                        buyButton.SkinOptions.RightMarginal = 16;
                        skinItem.AddObject(buyButton);
                    }

                    // Add favorites button (if non leaf node)
                    else
                    {
                        // The favorites button uses four multistate images and one repeated icon
                        // name, and shares the image button's target icon name.
                        SkinIconButton favoritesButton = new SkinIconButton(skinItem, ButtonId.EFavorites);

                        string[] multiStateIconNames = 
                            {"PNG9030", "PNG9031", "PNG9032", "PNG9033"};

                        string[] iconIconNames = 
                            {"PNG9059", "PNG9059", "PNG9059", "PNG9059"};

                        favoritesButton.SkinOptions.TargetIconName = imageButton.SkinOptions.TargetIconName;

                        favoritesButton.SkinOptions.EnableMultistate(multiStateIconNames);
                        favoritesButton.SkinOptions.EnableIcons(iconIconNames);
                        favoritesButton.SkinOptions.FireSkinChanged();
                        favoritesButton.SkinOptions.TopMarginal = 16;
                        favoritesButton.SkinOptions.LeftMarginal = 16;
                        favoritesButton.SkinOptions.RightMarginal = 16;
                        favoritesButton.SkinButtonClickedEvent += new SkinButtonClicked(this.favoritesButton_SkinButtonClickedEvent);
                        favoritesButton.Tag = firstChild;
                        skinItem.AddObject(favoritesButton);
                        
                    }
                    // The row is added to the list only after all of its controls are attached.
                    AddObject(skinItem);

                    // Moves on to the next sibling; a null sibling ends the loop.
                    firstChild = (CatalogNode)firstChild.NextSibling;
                }
            }
            catch(Exception)
            {
            }
            finally
            {
                // Runs on normal completion and after a caught exception alike. It lays out the
                // rows, restores scrolling, resets the cursor that HandleItemClick may have set to
                // wait, then repaints at once with Invalidate followed by Update.
                Recalculate();
                AutoScroll = true;
                m_parent.m_parent.Cursor = Cursors.Default;

                Invalidate();
                Update();
            }
        }
        #endregion
        #region AddPriceButtonGroup
        /// <summary>
        /// Adds a radio button group with one button for each purchase option whose price text is
        /// non-null and not "0". The references are never reassigned here.
        /// </summary>
        private void AddPriceButtonGroup(
            ref CatalogsSkinItem skinItem
            , ref DataEntity itemEntity
            , ref CatalogNode node)
        {
            int j = 0;
            // When the entity has no options dictionary, nothing is added, and neither the row's
            // nor the list-wide selection is reset.
            if(itemEntity.PurchaseOptions != null)
            {                                                                                                                   
                // IdentifyWithObject is set on the group before any buttons are added.
                SkinButtonGroup group = new SkinButtonGroup(skinItem);
                group.SkinOptions.SetMarginals(5, 0, 5, 0);
                group.IdentifyWithObject = true;

                // "First" below means the first priced option in the order the dictionary's
                // enumerator yields.
                Dictionary<string, PurchaseOption>.Enumerator enumerator = 
                    itemEntity.PurchaseOptions.GetEnumerator();

                //purchase panel will be selecting this
                skinItem.SelectedPurchaseOption = null;
                m_selectedPurchase              = null;
                while(enumerator.MoveNext())
                {
                    // Each option is checked for being free and for having a price independently.
                    PurchaseOption purchaseOption = enumerator.Current.Value;

                    //If even one of the radiobuttons is free then set the boolean value                    
                    if(purchaseOption.Free)
                    {
                        // HasFree becomes true for any free option, including one that gets no
                        // radio button because its price text is "0".
                        skinItem.HasFree = true;
                    }
                    // For options {Free with price "0"} and {price "4.99"}, only one radio button
                    // is made, with j reaching 1, so it is pre-selected; HasFree and HasPrice both
                    // end up true.
                    if(purchaseOption.PriceText != null && !purchaseOption.PriceText.Equals("0"))
                    {
                        skinItem.HasPrice = true;
                        j++;
                        SkinRadioButton priceRadioButton = new SkinRadioButton(
                            group
                            ,purchaseOption.PriceText
                            , 0, 0, 80, 25
                            , ButtonId.EPurchaseOption);
                        
                        priceRadioButton.Tag = purchaseOption;

                        //this is to select the first of the purchase options as the default
                        if(j == 1)
                        {
                            // The first shown option is pre-checked both visually and as check
                            // state. It is recorded on the row and list-wide, and passed to the
                            // row's ChangePurchaseButtonText.
                            priceRadioButton.SetObjectState(ObjectState.EPushedHover);
                            priceRadioButton.SetCheckState(true);
                            //set the default selected purchase
                            skinItem.SelectedPurchaseOption = purchaseOption;
                            m_selectedPurchase = purchaseOption;
                            skinItem.ChangePurchaseButtonText(purchaseOption);
                        }
                        // The change handler is attached after the default check is set.
                        priceRadioButton.CheckStateChangedEvent += new CheckStateChanged(purchaseOption_CheckStateChangedEvent);
                        group.AddControl(priceRadioButton);
                    }
                }
                // The group is attached only if at least one radio button was created; otherwise
                // it is dropped.
                if(skinItem.HasPrice)
                {
                    skinItem.AddObject(group);
                }
            }
        }        
        /// <summary>
        /// Walks from the radio button to its group and then to the row. It assumes the layout
        /// built by AddPriceButtonGroup: a radio button inside a SkinButtonGroup inside a
        /// CatalogsSkinItem.
        /// </summary>
        private void purchaseOption_CheckStateChangedEvent(object sender, bool checkState) 
        {
            SkinRadioButton priceRadioButton    = (SkinRadioButton)sender;
            SkinButtonGroup buttonGroup         = (SkinButtonGroup)priceRadioButton.Parent;
            CatalogsSkinItem skinItem           = (CatalogsSkinItem)buttonGroup.Parent;
            // The checkState argument is not consulted. Whenever this fires for a tagged option,
            // that option becomes the row's and the list's selection.
            PurchaseOption purchaseOption       = (PurchaseOption)priceRadioButton.Tag;

            if(purchaseOption != null)
            {
                skinItem.SelectedPurchaseOption = purchaseOption;          
                skinItem.ChangePurchaseButtonText(purchaseOption);
                m_selectedPurchase = purchaseOption;
            }
            // Recorded even when the tag is null.
            m_lastChecked = skinItem;
        }
        #endregion
        #region SkinTextPanelClickedEvents
        /// <summary>
        /// Same routing as a click on the name or the icon.
        /// </summary>
        private AldavoError price_SkinTextPanelClickedEvent(object sender, CmdObject cmdObject, object data)
        {
            return HandleItemClick(sender, cmdObject, data);        
        }
        private AldavoError name_SkinTextPanelClickedEvent(object sender, CmdObject cmdObject, object data)
        {
            return HandleItemClick(sender, cmdObject, data);        
        }
        #endregion
        #endregion Event Handlers

        #region Update panel list
        //-----------------------------------------------------------------
        //
        //  Update panel list
        //
        //------------------------------------------------------------------
        /**
            *  This function accepts a catalog root node for creation.<p>
            *  
            *  @param catalogNode The catalog node for creation.
            *  @param collapsingEvent Whether the update comes from a collapsing event.
            */
        public void UpdateList(CatalogNode catalogNode, bool collapsingEvent)
        {
            if(catalogNode == null) 
            {
                return;
            }
            // Leaf nodes never replace the list contents through this path.
            if(!catalogNode.Value.Type.Equals(EntityTypes.FolderRef))
            {
                return;
            }

            // Example: if the tree's last expanded node is X and Y arrives, it is ignored unless
            // collapsingEvent is true. Favorites nodes always pass.
            if(!CheckIfNodeIsLastExpandedNode(catalogNode) && !collapsingEvent)
            {
                return;
            }
                            
            // Set backlink text
            SetBacklinkText(catalogNode);

            //create all the items inside the dataentity folder
            DataEntity dataEntity = catalogNode.GetEntity();
                       
            // A folder with one or more purchase options goes to the subscription path. A folder
            // whose options are null or empty gets its children listed.
            if(dataEntity.PurchaseOptions != null && dataEntity.PurchaseOptions.Count > 0)
            {
                FireShowSubscriptionPanel(this, catalogNode);
            }
            else
            {
                FireShowItems(this, catalogNode);
            }
            // Resets the cursor on both paths after the event handlers have run synchronously.
            m_parent.m_parent.Cursor = Cursors.Default;
        }
        #endregion Update panel list

        #region  Button Event Handlers 
        //-----------------------------------------------------------------
        //
        //  Button Event Handlers  
        //
        //------------------------------------------------------------------             
        private AldavoError favoritesButton_SkinButtonClickedEvent(object sender, CmdObject cmdObject, object data)
        {      
            // Builds a Favorite for the clicked folder node, using the entity name as both the
            // initial user title and the catalog name.
            Favorite favorite       = new Favorite();
            CatalogNode node        = (CatalogNode)cmdObject.Tag;
            object converted        = node.GetEntity();
            DataEntity entity = null;
            if(converted != null) 
            {
                entity = (DataEntity)converted;
            }

            favorite.UserTitle      = entity.Name;
            favorite.CatalogNamespace       = node.Catalog.Namespace;
            favorite.FolderID       = node.Key;
            favorite.CatalogName    = entity.Name;
            favorite.Tag            = node;
            favorite.CatalogURI     = node.Catalog.UriAddress;
            favorite.NameSpace      = node.Catalog.Namespace;
            // Stays empty unless an icon source is found below; only a non-empty value is passed
            // to SetIconData.
            string inlineIcon       = string.Empty;

            // Modal dialog; any result other than OK adds nothing and still returns ECodeOk.
            AddFavoriteDlg dlg = new AddFavoriteDlg(favorite.UserTitle, SkinOptions.MainForm);            
            DialogResult result = dlg.ShowDialog();
            if( DialogResult.OK == result )
            {
                favorite.UserTitle = dlg.m_favoriteName;
                MainForm mainForm;
                string path, file;

                if (entity.Icon != null)
                {
                    if (!entity.Icon.Uri.Equals(string.Empty))
                    {
                        // Try to load icon from cached files
                        mainForm = SkinOptions.MainForm;
                        // Lookup in the active device's icon download folder. The cached file name
                        // is tried first: the URL-encoded form of Uri + "_" + Id, e.g. "a/b.png"
                        // with Id "7" becomes "a%2fb.png_7". If that file is missing, the file
                        // name part of the URI ("b.png") is tried.
                        path = Folders.GetIconDownloadsFolder(mainForm.Settings, mainForm.ActiveDevice) + Path.DirectorySeparatorChar;

                        file = HttpUtility.UrlEncode(entity.Icon.Uri + "_" + entity.Icon.Id);

                        // Check if the cached file exists
                        if (File.Exists(path + file))
                        {
                            byte[] iconBytes = File.ReadAllBytes(path + file);
                            inlineIcon = Convert.ToBase64String(iconBytes);
                        }
                        else
                        {
                            file = Path.GetFileName(entity.Icon.Uri);

                            if (File.Exists(path + file))
                            {
                                byte[] iconBytes = File.ReadAllBytes(path + file);
                                inlineIcon = Convert.ToBase64String(iconBytes);
                            }
                        }
                    }
                    else if (entity.Icon.IsInline)
                    {
                        inlineIcon = entity.Icon.InlineIcon;
                    }
                    else if (!entity.Icon.DataBlock.Equals(string.Empty))
                    {
                        inlineIcon = node.Catalog.DataBlocks[entity.Icon.DataBlock].Data;
                    }

                    if (!inlineIcon.Equals(string.Empty))
                    {
                        favorite.SetIconData(inlineIcon);
                    }
                }
                else
                {
                    // An entity without any icon gets the skin's not-supported-format bitmap.
                    favorite.SetIcon(m_skinOptions.MainForm.SkinLoader.GetBitmap( "CatalogsNotSupportedFileFormatIcon" ) );
                }
   
                // The favorite and the active device are queued as a command instead of being
                // added here.
                m_skinOptions.MainForm.EnqueueCommand( new global::Common.CommandItem(ECommandNumber.ECmdCatalogFavoritesAdd) { Object = favorite, Object2 = m_skinOptions.MainForm.ActiveDevice } );
            }

            return AldavoError.ECodeOk;
        }    
        private AldavoError imageButton_SkinButtonClickedEvent(object sender, CmdObject cmdObject, object data)
        {
            return HandleItemClick(sender, cmdObject, data);
        }
        /// <summary>
        /// Clears and hides the list first, so it is empty whichever path follows.
        /// </summary>
        private AldavoError HandleItemClick(object sender, CmdObject cmdObject, object data)
        {  
            ClearList();

            CatalogNode firstChild = (CatalogNode)cmdObject.Tag;

            // ***** FOLDER ENTITY = EXPANDED TREE NODE ***** //
            if(firstChild.Value.Type.Equals(EntityTypes.FolderRef))
            {              
                // Set before the tree is asked to expand the folder; it is reset to Default in
                // UpdateList and in the ShowItems finally block.
                m_parent.m_parent.Cursor = Cursors.WaitCursor;

                // The favorites flag is copied from the parent to the child. That keeps the
                // last-expanded check passing and the breadcrumb headed by the favourites text for
                // deeper folders.
                if(((CatalogNode)firstChild.ParentNode).IsFavoritesNode)
                {
                    firstChild.IsFavoritesNode = true;
                }

                return CreateBrowseRequest(firstChild);
            }
            // Any non-folder entry opens the detail view.
            return ShowEntityDetails(cmdObject, data);            
        }        
        /// <summary>
        /// True for favorites nodes, and false when the tree has no last expanded node. Otherwise
        /// it is true unless the last expanded node's Tag is a CatalogNode that is a different
        /// object from node (a reference comparison). A Tag that is not a CatalogNode counts as a
        /// match.
        /// </summary>
        private bool CheckIfNodeIsLastExpandedNode(CatalogNode node)
        {
            if(node.IsFavoritesNode == true)
            {
                return true;
            }
            CatalogNode lastExpandedNode = null;
            VirtualNode virtualNode = null;

            // When the outer panel is a HomePanel, the home tree's last expanded node is used
            // instead of the catalogs tree.
            if(m_parent.m_parent is HomePanel)
            {
                virtualNode = m_skinOptions.MainForm.HomePanel.HomeBGSubPanel.HomeBGSubPanelTree.LastExpanded;
            }
            else
            {
                virtualNode = m_parent.m_parent.CatalogsTreeSubPanel.CatalogsTreeView.LastExpanded;
            }
            if (virtualNode == null) 
            {
                return false;
            }
            object converted        = virtualNode.Tag;

            if(converted != null && converted is CatalogNode)
            {
                lastExpandedNode        = (CatalogNode)converted;
            }
            if(lastExpandedNode != null && node != lastExpandedNode)
            {
                return false;
            }
            return true;
        }
        #region SetBacklinkText
        /// <summary>
        /// Builds the breadcrumb by prepending each ancestor's name, starting from node. Names of
        /// nodes with no entity are left out. The root's own name is never added, and every name
        /// keeps a trailing " &gt; ".
        /// </summary>
        private void SetBacklinkText(CatalogNode node)
        {
            CatalogNode parentNode = node;
            string backlinkText    = string.Empty;

            // Example: Root > Music > Rock with node Rock gives "Rock > ", then "Music > Rock > ",
            // then stops at Root. After the header is added the text is "Header > Music > Rock >
            // ". A node with no parent yields just "Header > ".
            while(parentNode.ParentNode != null)
            {            
                DataEntity currentDataEntity = parentNode.GetEntity();

                if(currentDataEntity != null)
                {
                    backlinkText = currentDataEntity.Name + " > " + backlinkText;
                }
                parentNode = (CatalogNode)(parentNode.ParentNode);

                //if parent is root then we have reached the end
                if(parentNode.IsRoot)
                {
                    break;
                }
            }
            string backlinkFirstText = string.Empty;
            // The header text is the favourites header for favorites nodes and the catalogs header
            // otherwise.
            if(node.IsFavoritesNode)
            {
                backlinkFirstText = m_skinOptions.MainForm.Lang.GetString("CatalogsPanel.Favourites.Header");
                backlinkText = backlinkFirstText + " > " + backlinkText;
            }
            else
            {
                backlinkFirstText = m_skinOptions.MainForm.Lang.GetString("CatalogsPanel.Header");
                backlinkText = backlinkFirstText + " > " + backlinkText;
            }
            this.m_parent.Backlink.Text = backlinkText;
        }
        #endregion
        #endregion Button Event Handlers

        /// <summary>
        /// Opens the detail view for the node in cmdObject.Tag; the data argument is not used.
        /// </summary>
        private AldavoError ShowEntityDetails(CmdObject cmdObject, object data)
        {
            CatalogNode firstChild = (CatalogNode)cmdObject.Tag;
            m_parent.m_parent.GoToCatalogItemDetailView(firstChild);
            return AldavoError.ECodeOk;
        }

        /// <summary>
        /// Acts only when the sender is a SkinButton inside a CatalogsSkinItem; any other sender
        /// returns ECodeOk and nothing happens.
        /// </summary>
        private AldavoError buyButton_SkinButtonClickedEvent(object sender, CmdObject cmdObject, object data)
        {
            if(sender is SkinButton)
            {
                SkinButton skinButton = (SkinButton)sender;

                if(skinButton.Parent is CatalogsSkinItem)
                {
                    CatalogsSkinItem skinItem = (CatalogsSkinItem)skinButton.Parent;
                    // The row's chosen option replaces the incoming data and becomes the list-wide
                    // selection. When the row has none, the incoming data is passed on unchanged.
                    if(skinItem.SelectedPurchaseOption != null)
                    {
                        data = skinItem.SelectedPurchaseOption;
                        m_selectedPurchase = skinItem.SelectedPurchaseOption;
                    }
                    return m_parent.m_parent.CreatePurchase(cmdObject, data);
                }
            }
            return AldavoError.ECodeOk;
        }
        /// <summary>
        /// Constructing PreviewCreator for the node is the whole action; no reference to it is kept
        /// and ECodeOk is always returned.
        /// </summary>
        private AldavoError previewButton_SkinButtonClickedEvent(object sender, CmdObject cmdObject, object data)
        {               
            AldavoError ock = AldavoError.ECodeOk;
            CatalogNode node = (CatalogNode)cmdObject.Tag;
            new PreviewCreator(node, m_skinOptions.MainForm);
            return ock;
        }
        #region Visibility
        //-----------------------------------------------------------------
        //
        //  Visibility
        //
        //------------------------------------------------------------------        
        protected override void OnVisibleChanged(EventArgs e)
        {
            // Only defers to the base class.
            base.OnVisibleChanged(e);
        }
        #endregion
        #region ClearList
        //-----------------------------------------------------------------
        //
        //  ClearList
        //
        //------------------------------------------------------------------
		/**
		    *  This function hides the panel and clears its content.<p>
		    *  
		    *  @return 
		    */
        public override AldavoError ClearList() 
        {
            // Hides the panel before removing rows and re-enables the parent's animation. It
            // returns ECodeOk whatever base.ClearList returns.
            AldavoError ock = AldavoError.ECodeOk;
            this.Visible = false;

            m_parent.EnableAnimation();

            base.ClearList();
    
            return ock;
        }
        #endregion	

        #region CreateBrowseRequest
        //-----------------------------------------------------------------              
        // 
        //  CreateBrowseRequest
        //
        //------------------------------------------------------------------ 
        /**
            *  This function creates a request out of <i>node</i>.<p>
            *  
            *  Assume the node is valid.
            *  
            *  @return The error code.
            */
        private AldavoError CreateBrowseRequest(CatalogNode node) 
        {
            // For favorites nodes the key is stored on the tree before expansion. This always uses
            // the catalogs tree, even where CheckIfNodeIsLastExpandedNode reads the home tree.
            if(node.IsFavoritesNode)
            {
                m_parent.m_parent.CatalogsTreeSubPanel.CatalogsTreeView.FavoritesNodeKey = node.Key;
            }
            //Tell the catalog tree that we clicked a folder
            m_parent.m_parent.CatalogsTreeSubPanel.CatalogsTreeView.ExpandNode(node); 
            
            // Always returns ECodeOk.
            return AldavoError.ECodeOk;
        } 
        #endregion
        #region Events and their firing functions
        //-----------------------------------------------------------------
        //
        //  Events and their firing functions
        //
        //------------------------------------------------------------------        
        #region ShowItemsEvent      
        /// <summary>	
		///	Implement this event
		/// </summary>
		public event ShowItems ShowItemsEvent
        {
            // Custom accessors that combine handlers into the private delegate field.
            add
            {
                this.m_showItemsEvent += value;
            }
            remove
            {
                this.m_showItemsEvent -= value;
            }
        }

        /// <summary>
        /// Same pattern as ShowItemsEvent, backed by m_showSubscriptionPanelEvent.
        /// </summary>
        public event ShowSubscriptionPanel ShowSubscriptionPanelEvent
        {
            add
            {
                this.m_showSubscriptionPanelEvent += value;
            }
            remove
            {
                this.m_showSubscriptionPanelEvent -= value;
            }
        }
        /// <summary>	
        ///	Fire event
        /// </summary>
        public void FireShowItems(object sender, CatalogNode catalogNode)
        {
            // Handlers run synchronously on the caller's thread; this does nothing if every
            // handler has been removed.
            if ( m_showItemsEvent != null )
            {
                m_showItemsEvent( sender, catalogNode );
            }
        }

        public void FireShowSubscriptionPanel(object sender, CatalogNode catalogNode)
        {
            // Invokes the subscription handlers synchronously; this does nothing when none are
            // attached.
            if ( m_showSubscriptionPanelEvent != null )
            {
                m_showSubscriptionPanelEvent( sender, catalogNode );
            }
        }
        #endregion ShowItemsEvent
        #endregion event
    }
}
