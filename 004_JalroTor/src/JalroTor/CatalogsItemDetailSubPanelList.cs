/*
 * Builds and fills the detail view for one catalog item inside a parent SkinPanel. Initialize must
 * run first: it creates three stacked CatalogsSkinItem rows, which are identification (icon plus
 * info text), description and screenshot banner. Assigning CatalogNode then fills those rows from
 * the node's DataEntity and rebuilds the purchase radio buttons. Selecting a purchase option,
 * whether by default while the buttons are built or later by a check-state change, is reported to
 * MainForm through SelectPurchase. Loading the banner bitmap triggers Recalculate, which grows the
 * banner row to fit the image.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Windows.Forms;

using Common;

using Aldavo;
using Aldavo.Common;
using Aldavo.Common.DataTypes.Preminet20;
using JalroTor;

namespace JalroTor
{
    public class CatalogsItemDetailSubPanelList : SkinObjectGroup
    {
        /// <summary>
        /// Kept to supply the behind bitmap in GetParentBehind, and to receive the entity name as
        /// its PanelHeader text when a node is assigned.
        /// </summary>
        private SkinPanel m_parent = null;
        private SkinTextPanel m_info = null;
        private SkinTextPanel m_description = null;
        private SkinButton m_banner = null;
        private SkinIconButton m_productIcon = null;
        /// <summary>
        /// Row 0 also hosts the purchase button group, which AddPriceButtonGroup removes and
        /// re-adds on every node change.
        /// </summary>
        private CatalogsSkinItem m_productIdentification = null;
        private CatalogsSkinItem m_productDescription = null;
        private CatalogsSkinItem m_productBanner = null;
        /// <summary>
        /// Written by the check-state handler with the CatalogsSkinItem that owns the radio button
        /// that last changed.
        /// </summary>
        private CatalogsSkinItem m_lastChecked = null;

        public CatalogsItemDetailSubPanelList(SkinPanel parent): base(parent)
        {
            this.m_parent = parent;

            this.BorderStyle = BorderStyle.None;
            this.Dock = System.Windows.Forms.DockStyle.None;
            // ResizeRedraw repaints the whole control on every resize, so the gradient is redrawn
            // at the new height rather than stretched from stale pixels.
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.AutoScroll = false;
            m_skinOptions.SetTransparent(false);
            m_skinOptions.SetSaveBehind(true);
            // The two colour keys are resolved by the skin options; together with the next two
            // lines they give a two-colour vertical linear gradient background.
            m_skinOptions.EnableGradient("COLOR4002", "COLOR4003");
            m_skinOptions.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            m_skinOptions.GradientType = GradientType.ELinearTwoColors;
            m_skinOptions.SetFontColor("COLOR5001");
            m_skinOptions.TopMarginal = 0;
            m_skinOptions.LeftMarginal = 0;
            m_skinOptions.BottomMarginal = 0;
            m_skinOptions.RightMarginal = 0;
            m_skinOptions.IsBorders = true;
            // All four marginals are zero, so children start at the control's edge, and the parent
            // is marked as filled.
            m_skinOptions.IsParentFilled = true;
        }

        public override AldavoError Initialize()
        {
            // Nothing in this method changes the error value, so Initialize reports success
            // whenever it returns normally.
            AldavoError error = AldavoError.ENoError;
            
            //********************Product identification********************/
            m_productIdentification = new CatalogsSkinItem(this, 0);
            (m_productIdentification as CatalogsSkinItem).IsDetailedItem = true;
            //
            m_productIcon = new SkinIconButton(m_productIdentification, ButtonId.EImage);

            // The icon is first set with empty arguments; the CatalogNode setter calls SetIcon
            // again with the entity's icon and catalog.
            m_productIcon.SkinOptions.SetIcon("", "");
            m_productIcon.SkinOptions.SetMarginals(16, 0, 16, 0);
            m_productIdentification.AddObject(m_productIcon);
            //
            string text = m_skinOptions.MainForm.Lang.GetString("CatalogsPanel.ItemDetail.ProductName") + Environment.NewLine +
                          m_skinOptions.MainForm.Lang.GetString("CatalogsPanel.ItemDetail.ContentType") + Environment.NewLine +
                          m_skinOptions.MainForm.Lang.GetString("MyDownloadsPanel.ItemDetail.Version") + Environment.NewLine;
            // Info
            m_info = new SkinTextPanel(m_productIdentification, text);
            m_info.IsVirtualScrollingUsed = true;
            // Matching the icon's full height, including its top and bottom marginals, lets the
            // centred text line up with the icon; for example, a 48 pixel icon with 16 pixel top
            // and bottom marginals gives an 80 pixel info panel.
            m_info.Height = m_productIcon.Height + m_productIcon.SkinOptions.TopMarginal + m_productIcon.SkinOptions.BottomMarginal;
            m_info.TextVerticalAlignement = System.Drawing.StringAlignment.Center;
            m_info.SkinOptions.SetMarginals(0, 0, 0, 0);
            m_productIdentification.AddObject(m_info);
            // Rows are added in the order identification, description, banner, which matches the
            // indices 0, 1 and 2 passed to their constructors.
            AddObject(m_productIdentification);
            
            
            //********************Product descriptoin********************/
            m_productDescription = new CatalogsSkinItem(this, 1);
            // The literal text only shows until a node is assigned, because the setter overwrites
            // it with the entity description.
            m_description = new SkinTextPanel(m_productDescription, "Product Description");
            m_description.IsVirtualScrollingUsed = true;
            m_productDescription.AddObject(m_description);
            AddObject(m_productDescription);


            //********************Product Screenshot********************/
            m_productBanner = new CatalogsSkinItem(this, 2);

            m_banner = new SkinButton(m_productBanner, ButtonId.EImage);
            // The 16 pixel offset on each axis pairs with the +32 in Recalculate, which leaves 16
            // pixels above and below the banner.
            m_banner.Location = new Point(16,16);
            m_banner.SkinOptions.SetIcon("", "");
            // The banner's real size is only known once its bitmap arrives, so this event drives
            // the relayout that makes the banner row tall enough.
            m_banner.SkinOptions.BitmapLoadedEvent += new BitmapLoaded(SkinOptions_BitmapLoadedEvent);            
            (m_productBanner as CatalogsSkinItem).AddObject(m_banner);
            AddObject(m_productBanner);

            return error;
        }

        private void SkinOptions_BitmapLoadedEvent()
        {
            // Recalculate adjusts heights first, then Invalidate marks the control dirty and
            // Update repaints at once, so the new layout shows without waiting for the message
            // loop.
            Recalculate();
            this.Invalidate();
            this.Update();
        }

        /**
        * Obtains parent's behind - (bitmap of collidable items from ZetaList's point of view!)
        */ 
        public override System.Drawing.Bitmap GetParentBehind()
        {
            return m_parent.GetBehind();
        }       

        /**
        * Sets CatalogNode to display in details panel.
        */
        public CatalogNode CatalogNode
        {
            get 
            { 
                // The node lives in the control's Tag, so a null Tag yields null and a Tag of
                // another type throws on the cast.
                return (CatalogNode)this.Tag; 
            }

            set 
            {                
                // The node is copied into the Tag of each child control, so handlers that only
                // receive one of those controls can still reach the item.
                this.Tag = value;
                CatalogNode node = value;
                m_info.Tag = node;
                m_description.Tag = node;
                m_banner.Tag = node;
                m_productIcon.Tag = node;
                // The setter dereferences the node and its entity directly, so assigning null
                // throws here.
                DataEntity entity = node.GetEntity();

                // Each label is followed by its value and a newline, for example the product-name
                // label, then entity.Name, then a line break; Initialize built the same three
                // lines with labels only.
                string text = m_skinOptions.MainForm.Lang.GetString("CatalogsPanel.ItemDetail.ProductName") + entity.Name + Environment.NewLine +
                       m_skinOptions.MainForm.Lang.GetString("CatalogsPanel.ItemDetail.ContentType") + entity.DownloadableContent.Mime + Environment.NewLine +
                       m_skinOptions.MainForm.Lang.GetString("MyDownloadsPanel.ItemDetail.Version") + entity.DownloadableContent.Version + Environment.NewLine;

                m_parent.PanelHeader.Text = entity.Name;
                m_info.Text = text;
                m_description.Text = entity.Description;
                
                // Any exception while reading the screenshot collection or setting the banner icon
                // is swallowed, so the purchase buttons and the icon below are still updated.
                try
                {
                    // Screenshots are looked up by the string key "0", so only the first one
                    // becomes the banner; with none, the banner is hidden and its row keeps its
                    // current height.
                    if (entity.ScreenShot.Count > 0)
                    {
                        m_banner.SkinOptions.SetIcon(
                         entity.ScreenShot["0"].UriAddress,
                         entity.Id);

                         m_banner.Show();
                    }
                    else 
                    {
                        m_banner.Hide();
                    }
                }
                catch (Exception) { }
                
                // The purchase group is rebuilt on every assignment, so buttons from the
                // previously shown node are removed before new ones are added.
                AddPriceButtonGroup(ref m_productIdentification, ref entity, ref node);               
                m_productIcon.SkinOptions.SetIcon(entity.Icon,node.Catalog);
            }
        }
       
        /// <summary>
        /// Builds one radio button for each priced option and selects a default. It first strips
        /// any existing SkinButtonGroup from the row, then adds a new group only when at least one
        /// priced option was found.
        /// </summary>
        private void AddPriceButtonGroup (ref CatalogsSkinItem skinItem, ref DataEntity itemEntity, ref CatalogNode node)
        {
            int i = 0;
            bool available = false;
            PurchaseOption free_option = null;
            
            foreach (Control control in skinItem.Controls)
            {
                if (control is SkinButtonGroup)
                {
                    SkinButtonGroup temp_control = (SkinButtonGroup)control;
                    skinItem.Controls.Remove(temp_control);
                }
            }

            // When PurchaseOptions is null no group is created, and the row keeps whatever
            // HasPrice and HasFree values it already had.
            if (itemEntity.PurchaseOptions != null)
            {
                SkinButtonGroup group = new SkinButtonGroup(skinItem);                

                group.SkinOptions.SetMarginals(5, 16, 5, 16);
                group.IdentifyWithObject = true;

                foreach (PurchaseOption option in itemEntity.PurchaseOptions.Values)                
                {
                    // An option with a null or "0" price text is taken as the free option: it gets
                    // no button and only the last such option is remembered.
                    if(option.PriceText==null || option.PriceText.Equals("0"))
                    {
                        available=true;
                        free_option=option;
                        continue;
                    }
                    else{
                        // Because available is reset by each priced option, it ends true only when
                        // the last option visited was free; for example, free then priced leaves
                        // it false, while priced then free leaves it true.
                        available = false;
                    }

                    // The Free flag only sets HasFree on the row; it does not affect whether the
                    // option gets a button, because that was decided by the price text above.
                    if (option.Free == true) skinItem.HasFree = true;
                    skinItem.HasPrice = true;
                    i++;

                    // Each button is 80 by 25 pixels and shows the option's price text.
                    SkinRadioButton purchaseOption = new SkinRadioButton(
                            group,
                            option.PriceText,
                            0, // autoscroll coordinates (when autoscroll is needed --> reserved for future)
                            0, // autoscroll coordinates (when autoscroll is needed --> reserved for future)
                            80,
                            25,
                            ButtonId.EPurchaseOption);
                    // The option is stored in Tag so the check-state handler can tell which
                    // purchase the button stands for.
                    purchaseOption.Tag = option;
                    
                    purchaseOption.CheckStateChangedEvent += new CheckStateChanged(purchaseOption_CheckStateChangedEvent);
                    // Only the first priced option (i reaches 1) starts checked and is reported
                    // through SelectPurchase; later buttons start unchecked.
                    if (i == 1)
                    {
                        purchaseOption.SetObjectState(ObjectState.EPushedHover);
                        purchaseOption.SetCheckState(true);

                        SelectPurchase(option);
                    }
                    group.AddControl(purchaseOption);
                }

                // Selecting the free option after the loop means that, when both kinds exist and
                // available is true, the free selection is reported after the first priced one and
                // becomes the later event.
                if (available == true && free_option!=null)
                {
                    SelectPurchase(free_option);                   
                    skinItem.ChangePurchaseButtonText(free_option);
                }

                // The group is attached only when a priced option set HasPrice, so an item whose
                // options are all free shows no radio buttons.
                if (skinItem.HasPrice == true)
                {
                    skinItem.AddObject(group);
                }                
            }            
        }

        void purchaseOption_CheckStateChangedEvent(object sender, bool checkState)
        {          
            // The casts assume the sender is a SkinRadioButton inside a SkinButtonGroup inside a
            // CatalogsSkinItem, as AddPriceButtonGroup builds them; any other sender throws here.
            SkinRadioButton radioButton = (SkinRadioButton)sender;
            SkinButtonGroup group = (SkinButtonGroup)radioButton.Parent;
            CatalogsSkinItem skinItem = (CatalogsSkinItem)group.Parent;

            PurchaseOption option = (PurchaseOption)radioButton.Tag;
            // A button with no option in its Tag changes nothing, although the row is still
            // recorded as last checked below.
            if (option != null)
            {
                skinItem.SelectedPurchaseOption = option;                    
                skinItem.ChangePurchaseButtonText(option);
                SelectPurchase(option);
            }

            m_lastChecked = skinItem;
        }

        /**
        * Updates height of ZetaList's item as position and height of ProductBanner's height might've changed.
        */
        public override AldavoError Recalculate()
        {                        
            // The banner row only ever grows, to the banner height plus 32 pixels; for example, a
            // 100 pixel banner makes a shorter row 132 pixels tall, and a taller row keeps its
            // height.
            if(this.m_productBanner.Height < this.m_banner.Height + 32)
            {
                this.m_productBanner.Height = this.m_banner.Height + 32;
            }
            
            return base.Recalculate();
        }

        /// <summary>
        /// purchase method to call, when purchase option is selected        
        /// </summary>
        /// <param name="selectedPurchase">selected purchase</param>
        public void SelectPurchase(PurchaseOption selectedPurchase)
        {
            // With no MainForm available the selection is not reported anywhere.
            MainForm mainForm = m_skinOptions.MainForm;
            if (mainForm != null)
            {
                mainForm.FirePurchaseSelectedEvent(this, selectedPurchase);
            }
        }
    }
}
