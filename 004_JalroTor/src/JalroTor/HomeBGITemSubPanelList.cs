/*
 * Lists the children of a catalog folder as rows. Each row can hold an icon button, a name label,
 * price radio buttons, an optional Preview button and a Buy or Download button. UpdateList walks
 * the folder's child nodes and tags every clickable control with its node. The click handlers read
 * that node back from cmdObject.Tag to either expand a subfolder in the tree or open the item
 * detail view. A single m_selectedPurchase is shared by all rows. It is set by the radio buttons,
 * by selections raised from the detail list, and while rows are built, and the Buy handler passes
 * it on. Device-change events from the main form empty the list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using Common;
using Aldavo.Common.DataTypes.Preminet20;
using Aldavo.Common.DataTypes;
using Aldavo.Common;


namespace JalroTor
{
    public partial class HomeBGITemSubPanelList : SkinObjectGroup
    {
        /// <summary>
        /// Its own m_parent is the home view used for every navigation call here.
        /// </summary>
        public HomeBGItemSubPanel m_parent = null;
        private SkinItem m_screenShot;
        private CatalogsSkinItem m_lastChecked;
        /// <summary>
        /// One value for the whole list, not per row. It is reset for each row that has purchase
        /// options, so after UpdateList it holds the first priced option of the last such row, or
        /// null.
        /// </summary>
        private PurchaseOption m_selectedPurchase = null;
        private Dictionary<ulong, string> m_commandsInProgess = new Dictionary<ulong, string>();

        public HomeBGITemSubPanelList(HomeBGItemSubPanel parent)
            : base(parent)
        {
            m_parent = parent;
            this.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.SetStyle(System.Windows.Forms.ControlStyles.ResizeRedraw, true);

            SkinOptions.EnableGradient("COLOR4002", "COLOR4003");
            m_skinOptions.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            m_skinOptions.GradientType = GradientType.ELinearThreeColors;
            m_skinOptions.SetTransparent(true);
            m_skinOptions.SetSaveBehind(false);
            m_skinOptions.DisableGradient();
            m_skinOptions.FireSkinChanged();

            m_screenShot = new SkinItem(this, 2);
            m_screenShot.SkinOptions.SetBitmapIds("PNG5008");
            m_screenShot.SkinOptions.SizeSetAllowedInFireSkin = true;
            m_screenShot.SkinOptions.FireSkinChanged();
            m_screenShot.SkinOptions.IsScaled = true;
            m_screenShot.SkinOptions.SetTransparent(true);
            m_screenShot.SkinOptions.SetSaveBehind(true);

            m_skinOptions.MainForm.ActiveDeviceChangingEvent += new MainForm.ActiveDeviceChanging(MainForm_ActiveDeviceChangingEvent);
            m_skinOptions.MainForm.NonCompatibleDeviceEvent += new MainForm.NonCompatibleDevice(MainForm_NonCompatibleDeviceEvent);
            m_skinOptions.MainForm.PurchaseSelectedEvent += new JalroTor.MainForm.PurchaseSelected(MainForm_PurchaseSelectedEvent);
        }

        /// <summary>
        /// Accepts the selection only when the sender's runtime type name is
        /// HomeItemDetailSubPanelList; selections from any other sender are ignored.
        /// </summary>
        private void MainForm_PurchaseSelectedEvent(object sender, PurchaseOption selectedPurchase)
        {
            if (sender.GetType().Name == "HomeItemDetailSubPanelList")
            {
                m_selectedPurchase = selectedPurchase;
            }
        }

        private void MainForm_NonCompatibleDeviceEvent(object sender)
        {
            // Calls the base ClearList directly, so this class's override (hide the list, enable
            // animation) is skipped. DisableAnimation then runs explicitly.
            base.ClearList();
            this.m_parent.m_parent.GoToHomeBasicView();

            this.m_parent.DisableAnimation();
        }

        private void MainForm_ActiveDeviceChangingEvent(object sender, IDevice activeDevice)
        {
            base.ClearList();
        }

        /// <summary>
        /// Rebuilds rows from the folder's children. It returns early, leaving the list untouched,
        /// for a null node, a node that is not a FolderRef, or a folder without children. In the
        /// childless case the list has already been made visible.
        /// </summary>
        public void UpdateList(CatalogNode catalogNode)
        {
            this.m_parent.DisableAnimation();

            if (catalogNode == null)
                return;
            if (catalogNode.Value.Type.Equals(EntityTypes.FolderRef) == false)
                return;

            this.Visible = true;
         
            CatalogNode node = (CatalogNode)catalogNode.FirstChild;
            if (node == null)
                return;

            AutoScroll = false;
            // Both back links carry the folder so back navigation can return to it.
            m_parent.Backlink.Tag = catalogNode;
            m_parent.m_parent.HomeItemDetailPanel.Backlink.Tag = catalogNode;

            // Incremented only for rows actually built, so skipped entries consume no id.
            int id = 0;

            // Any exception ends the build silently and keeps the rows added so far. The finally
            // block always relays out, restores AutoScroll, resets the wait cursor set in
            // HandleItemClick, and repaints.
            try
            {
                while (node != null)
                {
                    DataEntity itemEntity = node.GetEntity();
                    // Entries without a name are skipped by moving straight to the next sibling.
                    if (itemEntity.Name == null || itemEntity.Name.Equals(string.Empty) || itemEntity.Equals("\n"))
                    {
                        node = (CatalogNode)node.NextSibling;
                        continue;
                    }
                    CatalogsSkinItem catalogsItem = new CatalogsSkinItem(this, id++);
                    catalogsItem.Height = 10;
                    catalogsItem.Tag = itemEntity;

                    SkinButton skinButton = new SkinButton(catalogsItem, "", 0, 0, 100, 25, ButtonId.EImage);
                    skinButton.Tag = node;
                    skinButton.IsHandCursorUsed = true;
                    skinButton.SkinOptions.DrawMode = DrawMode.ENormal;
                    skinButton.SkinOptions.SetMarginals(16, 16, 0, 0);
                    FileDownload iconDownload = skinButton.SetIcon(itemEntity.Icon, catalogNode.Catalog);
                    // A completion listener is attached only when SetIcon returns a download.
                    if (iconDownload != null)
                        iconDownload.AddProgressCompletedListener(new ProgressCompletedHandler(iconDownload_DownloadCompletedEvent));
                    skinButton.SkinButtonClickedEvent += new SkinButtonClicked(imageButton_SkinButtonClickedEvent);
                    catalogsItem.AddObject(skinButton);

                    SkinTextPanel skinTextPanel = new SkinTextPanel(catalogsItem, itemEntity.Name);
                    skinTextPanel.Tag = node;
                    skinTextPanel.IsHandCursorUsed = true;
                    skinTextPanel.Width = 100;
                    skinTextPanel.SkinOptions.TopMarginal = 16;
                    skinTextPanel.SkinOptions.LeftMarginal = 8;
                    skinTextPanel.SkinTextPanelClickedEvent += new SkinTextPanelClicked(textPanel_SkinTextPanelClickedEvent);
                   
                    catalogsItem.AddObject(skinTextPanel);

                    AddPriceButtonGroup(ref catalogsItem, ref itemEntity, ref node);

                    // The Preview button is added only when the entity has at least one preview.
                    if (itemEntity.Preview.Count > 0)
                    {
                        SkinButton skinPreviewButton = new SkinButton(catalogsItem, "Preview", 0, 0, 80, 25, ButtonId.EPreview);
                        skinPreviewButton.Tag = node;
                        skinPreviewButton.Text = m_skinOptions.MainForm.Lang.GetString("Global.Button.Preview");
                        skinPreviewButton.Initialize();
                        skinPreviewButton.SkinOptions.FireSkinChanged();
                        skinPreviewButton.SkinButtonClickedEvent += new SkinButtonClicked(previewButton_SkinButtonClickedEvent);
                        skinPreviewButton.SkinOptions.TopMarginal = 16;
                        skinPreviewButton.SkinOptions.LeftMarginal = 0;
                        catalogsItem.AddObject(skinPreviewButton);
                    }

                    // Only ItemRef nodes get a Buy or Download button; folders do not.
                    if (node.Value.Type.Equals(EntityTypes.ItemRef))
                    {
                        SkinButton skinBuyButton = new SkinButton(catalogsItem, "Download", 0, 0, 80, 25, ButtonId.EBuy);
                        skinBuyButton.Tag = node;
                        // Looks up the key "0" in the options dictionary. A missing key or null
                        // options throws, and the catch above then ends the whole list build.
                        if (itemEntity.PurchaseOptions["0"].Free)
                        { 
                            skinBuyButton.Text = m_skinOptions.MainForm.Lang.GetString("CatalogsPanel.Button.Download");
                        }
                        else
                        {
                            skinBuyButton.Text = m_skinOptions.MainForm.Lang.GetString("CatalogsPanel.Button.Buy");
                        }
                        
                        skinBuyButton.Initialize();
                        skinBuyButton.SkinOptions.FireSkinChanged();
                        skinBuyButton.SkinButtonClickedEvent += new SkinButtonClicked(buyButton_SkinButtonClickedEvent);
                        skinBuyButton.SkinOptions.TopMarginal = 16;
                        skinBuyButton.SkinOptions.LeftMarginal = 8;
                        skinBuyButton.SkinOptions.RightMarginal = 16;
                        catalogsItem.AddObject(skinBuyButton);
                    }
                    
                    // The row is added to the list only after all of its child controls.
                    AddObject(catalogsItem);

                    node = (CatalogNode)node.NextSibling;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                Recalculate();
                AutoScroll = true;
                this.m_parent.m_parent.Cursor = Cursors.Default;
                this.Invalidate();
                Update();
            }
        }

        /// <summary>
        /// Adds a radio button for each option whose PriceText is non-null and not "0". The first
        /// of these in dictionary enumeration order is checked and selected. For example, a free
        /// option priced "0" plus one priced "2.99" sets HasFree, creates one checked "2.99" radio
        /// and selects it. The group is attached only if some option had a price.
        /// </summary>
        private void AddPriceButtonGroup(ref CatalogsSkinItem skinItem, ref DataEntity itemEntity, ref CatalogNode node)
        {
            int count = 0;
 
            if (itemEntity.PurchaseOptions != null)
            {
                SkinButtonGroup skinButtonGroup = new SkinButtonGroup(skinItem);
                skinButtonGroup.SkinOptions.SetMarginals(5, 0, 5, 0);
                skinButtonGroup.IdentifyWithObject = true;

                Dictionary<string, PurchaseOption>.Enumerator purEnum = itemEntity.PurchaseOptions.GetEnumerator();
                skinItem.SelectedPurchaseOption = null;
                // Cleared before scanning, so a row with options but no priced one leaves the
                // list-wide selection null.
                m_selectedPurchase = null;

                while (purEnum.MoveNext())
                {
                    PurchaseOption option = purEnum.Current.Value;
                    
                    if (option.Free == true)
                    {
                        skinItem.HasFree = true;
                    }

                    if (option.PriceText != null && !option.PriceText.Equals("0"))
                    {
                        skinItem.HasPrice = true;
                        count++;
                        SkinRadioButton skinRadioButton = new SkinRadioButton(skinButtonGroup, option.PriceText, 0, 0, 80, 25, ButtonId.EPurchaseOption);
                        skinRadioButton.Tag = option;

                        if (count == 1)
                        {
                            skinRadioButton.SetObjectState(ObjectState.EPushedHover);
                            skinRadioButton.SetCheckState(true);
                            skinItem.SelectedPurchaseOption = option;
                            m_selectedPurchase = option;
                            skinItem.ChangePurchaseButtonText(option);
                        }

                        skinRadioButton.CheckStateChangedEvent += new CheckStateChanged(purchaseOption_CheckStateChangedEvent);
                        skinButtonGroup.AddControl(skinRadioButton);
                    }
                }

                if (skinItem.HasPrice == true)
                {
                    skinItem.AddObject(skinButtonGroup);
                }
            }
        }

        private AldavoError textPanel_SkinTextPanelClickedEvent(object sender, CmdObject cmdObject, object data)
        {
            return HandleItemClick(sender, cmdObject, data);
        }

        private AldavoError imageButton_SkinButtonClickedEvent(object sender, CmdObject cmdObject, object data)
        {
            return HandleItemClick(sender, cmdObject, data);
        }

        private AldavoError ShowEntityDetails(CmdObject cmdObject, object data)
        {
            CatalogNode node = (CatalogNode)cmdObject.Tag;
            this.m_parent.m_parent.GoToHomeItemDetailView(node);
            return AldavoError.ENoError;
        }

        private AldavoError buyButton_SkinButtonClickedEvent(object sender, CmdObject cmdObject, object data)
        {
            // Passes the list-wide selection, not the clicked row's SelectedPurchaseOption.
            return this.m_parent.m_parent.CreatePurchase(cmdObject, m_selectedPurchase);
        }

        private AldavoError previewButton_SkinButtonClickedEvent(object sender, CmdObject cmdObject, object data)
        {
            AldavoError err = AldavoError.ENoError;
            CatalogNode catalogNode = (CatalogNode)cmdObject.Tag;
            // The PreviewCreator is constructed with the node and the main form and not kept.
            new PreviewCreator(catalogNode, (MainForm)m_skinOptions.MainForm);

            return err;
        }

        private void purchaseOption_CheckStateChangedEvent(object sender, bool checkState)
        {
            // The casts depend on the hierarchy built in AddPriceButtonGroup: radio button, then
            // button group, then row.
            SkinRadioButton btn = (SkinRadioButton)sender;
            SkinButtonGroup btnGrp = (SkinButtonGroup)btn.Parent;
            CatalogsSkinItem catalogsSkinItem = (CatalogsSkinItem)btnGrp.Parent;
            PurchaseOption purchaseOption = (PurchaseOption)btn.Tag;

            if (purchaseOption != null)
            {
                catalogsSkinItem.SelectedPurchaseOption = purchaseOption;
                catalogsSkinItem.ChangePurchaseButtonText(purchaseOption);
                m_selectedPurchase = purchaseOption;
            }

            m_lastChecked = catalogsSkinItem;
        }

        private AldavoError CreateBrowseRequest(CatalogNode node)
        {
            // Opening a subfolder is delegated to the tree, which expands that node.
            this.m_parent.m_parent.HomeBGSubPanel.HomeBGSubPanelTree.ExpandNode(node);
            return AldavoError.ENoError;
        }

        public override AldavoError Initialize()
        {
            return AldavoError.ENoError;
        }

        public override AldavoError Recalculate()
        {
            AldavoError err = AldavoError.ENoError;
            base.Recalculate();
            return err;
        }

        /// <summary>
        /// Hides the list and re-enables the parent's animation before removing the rows.
        /// </summary>
        public override AldavoError ClearList()
        {
            AldavoError err = AldavoError.ENoError;
            this.Visible = false;
            m_parent.EnableAnimation();
            base.ClearList();
            return err;
        }

        private AldavoError download_SkinButtonClickedEvent(CmdObject cmdObject, object data)
        {
            m_skinOptions.MainForm.StartDownload(cmdObject, data);    
            this.m_parent.m_parent.GoToHomeBasicView();
            return AldavoError.ENoError;
        }

        private AldavoError button_SkinButtonClickedEvent(CmdObject cmdObject, object data)
        {
            CatalogNode node = (CatalogNode)cmdObject.Tag;
            this.m_parent.m_parent.GoToHomeBrowsedView();
            return AldavoError.ENoError;
        }

        private AldavoError HandleItemClick(object sender, CmdObject cmdObject, object data)
        {
            // The list is cleared first, so it is hidden whether the click opens a folder or shows
            // item details.
            ClearList();
            CatalogNode catalogNode = (CatalogNode)cmdObject.Tag;
            if (catalogNode.Value.Type.Equals(EntityTypes.FolderRef) == true)
            {  
                this.m_parent.m_parent.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                // A folder opened from a favourites folder is itself marked as favourites.
                if (((CatalogNode)catalogNode.ParentNode).IsFavoritesNode)
                {
                    catalogNode.IsFavoritesNode = true;
                }

                return CreateBrowseRequest(catalogNode);
            }
            return ShowEntityDetails(cmdObject, data);
        }

        public PurchaseOption SelectedPurchase { get { return m_selectedPurchase; } set { m_selectedPurchase = value; } }
    }
}
