/*
 * Shows a catalog's top-level folders as clickable buttons inside one HomeCatalogsSkinItem, which
 * is always the first child control. Initialize(true) creates that item and subscribes to the main
 * form's command and active-device events. Later rebuilds call Initialize(false) so that the
 * handlers are not subscribed again. Enumeration commands clear and refill the list, and each
 * button click switches the main form to the catalogs panel and expands the clicked node.
 * Recalculate(x, y, width, height) places the view under the parent's header and divides its
 * height among height-scaled items.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.Queueing;
using Aldavo.Common.DataTypes.Preminet20;

using Common;

namespace JalroTor
{
    /// <summary>
    /// List view of the home catalogs.
    /// </summary>
    public class HomeCatalogsSubPanelListView : SkinObjectGroup
    {
        #region Class members
        /// <summary>
        /// Used for the header height in layout, and its own parent (m_parent.m_parent) is
        /// recalculated after buttons are added or an icon download completes.
        /// </summary>
        private HomeCatalogsSubPanel m_parent;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="parent">A parent panel.</param>
        public HomeCatalogsSubPanelListView(HomeCatalogsSubPanel parent) : base(parent)
        {
            m_parent = parent;
            m_skinOptions.SetTransparent(true);
            m_skinOptions.SetSaveBehind(false);
        }
        #endregion

        #region main functions
        /// <summary>
        /// Each call adds a new skin item. Callers clear the list first or call it only when no
        /// controls exist, so Controls[0] stays the single item. Passing addListeners = true more
        /// than once would make every handler run once per subscription.
        /// </summary>
        private AldavoError Initialize(bool addListeners)
        {
            AldavoError status = AldavoError.ALDAVO_NO_ERROR;

            // Creation of list items
            HomeCatalogsSkinItem skinItem = new HomeCatalogsSkinItem(this, 0);
            skinItem.AutoScroll = true;
            skinItem.IsHeightScaled = true;
            skinItem.IsItemsScaled = false;
            // The starting height is only a placeholder. Because IsHeightScaled is set,
            // Recalculate overwrites it whenever the base's scalable item count is non-zero.
            skinItem.Height = 10;

            AddObject(skinItem);

            if (addListeners)
            {
                m_skinOptions.MainForm.UICommandReceivedEvent +=
                new MainForm.CommandDispatchHandler(
                OnCommandReceivedEvent);
                m_skinOptions.MainForm.ActiveDeviceChangingEvent +=
                    new MainForm.ActiveDeviceChanging(
                    MainForm_ActiveDeviceChangingEvent);
            }

            return status;
        }

        /// <summary>
        /// Clears the list when the device changes, so buttons from the previous device's catalog
        /// do not stay visible until the next enumeration refills the list.
        /// </summary>
        private void MainForm_ActiveDeviceChangingEvent(object sender,
            IDevice activeDevice)
        {
            ClearList();
        }

        /// <summary>
        /// Intializes the list view.
        /// </summary>
        /// <returns>zero on success, non-zero otherwise.</returns>
        public override AldavoError Initialize()
        {
            return Initialize(true);
        }

        #region event handling functions

        private void OnCommandReceivedEvent(CommandItem cmdItem)
        {
            switch (cmdItem.CommandNumber)
            {
                // A finished enumeration empties the list and recreates the empty item, without
                // resubscribing to events.
                case ECommandNumber.ENUMERATE_OBJ_COMPLETE:
                    ClearList();
                    Initialize(false);
                    break;
                // Carries one catalog and its parent node. Failed commands are ignored, and any
                // exception from the casts or from AddCatalog ends handling of this command.
                case ECommandNumber.ENUMERATE_OBJ_COMPLETE1:
                    if (cmdItem.ErrorCode != AldavoError.ALDAVO_NO_ERROR)
                        break;
                    try
                    {
                        AddCatalog((Catalog20) cmdItem.Object, (CatalogNode) cmdItem.Object2);
                    }
                    catch (Exception)
                    {
                        break;
                    }
                    break;
            }
        }
        #endregion
        /// <summary>
        /// Recalculates dimensions of the object.
        /// </summary>
        /// <returns>zero on success, non-zero otherwise.</returns>
        public override AldavoError Recalculate()
        {
            AldavoError status = AldavoError.ALDAVO_NO_ERROR;

            // This object does not support anchoring (or no need to support).
            // Just call the parent's Recalculate function.
            base.Recalculate();

            return status;
        }
        private void AddCatalog(Catalog20 catalog, CatalogNode parentNode)
        {
            // Only a catalog reported without a parent node is listed. Notifications for nested
            // nodes are ignored.
            if (parentNode != null)
                return;

            // skip the hidden root
            CatalogNode documentsNode = (CatalogNode) catalog.GetRootNode();
            // Starts at the first child because the root node itself is not shown.
            CatalogNode childNode = (CatalogNode) documentsNode.FirstChild;
            int count = Controls.Count;
            // Recreates the item if the list was cleared, so the Controls[0] cast below has
            // something to read.
            if (count == 0)
            {
                Initialize(false);
            }    
            // Creates new list item and adds it to the list view
            HomeCatalogsSkinItem skinItem = (HomeCatalogsSkinItem)Controls[0];
            while (childNode != null)
            {
                // Only folder references get a button, and the keys "manuals", "download" and
                // "catalogs" are skipped. For example, root children manuals, games and news, with
                // games and news as folder refs, yield two buttons.
                if (childNode.Value.Type.Equals(EntityTypes.FolderRef) &&
                    !childNode.Key.Equals("manuals") &&
                    !childNode.Key.Equals("download") &&
                    !childNode.Key.Equals("catalogs"))
                {
                    
                    // Starts with zero position and size and takes its name from the entity. Its
                    // Tag is set below to the node itself.
                    HomeCatalogsButton skinButton = 
                        new HomeCatalogsButton(skinItem, ((LocalEntity)childNode.GetEntity()).Name, 0, 0, 0, 0,
                        ButtonId.EImage, childNode.Key);
                    skinButton.SkinOptions.TopMarginal = 8;
                    skinButton.SkinOptions.BottomMarginal = 50;
                    skinButton.SkinOptions.LeftMarginal = 14;

                    // The same color key fills all four slots, so the text color does not change
                    // between them.
                    String[] fontColors = {"COLOR4007",
                                                 "COLOR4007",
                                                 "COLOR4007",
                                                 "COLOR4007"};
                    skinButton.SkinOptions.SetFontColors(fontColors);

                    skinButton.SkinOptions.FireSkinChanged();
                    skinButton.IsHandCursorUsed = true;

                    // The click handler casts cmdObject.Tag back to CatalogNode, so this tag must
                    // be the node.
                    skinButton.Tag = childNode;
                    // A listener is attached only when SetIcon returns a download object.
                    FileDownload iconDownload = skinButton.SetIcon(((LocalEntity)childNode.GetEntity()).Icon, childNode.Catalog);
                    if (iconDownload != null)
                        iconDownload.AddProgressCompletedListener(new ProgressCompletedHandler(
                            iconDownload_DownloadCompletedEvent));

                    // Add event handler
                    skinButton.SkinButtonClickedEvent += 
                        new SkinButtonClicked(skinButton_SkinButtonClickedEvent);

                    ((SkinItem)Controls[0]).AddObject(skinButton);
                    // Both branches advance to the next sibling. The loop ends when NextSibling is
                    // null.
                    childNode = (CatalogNode) childNode.NextSibling;
                }
                else
                {
                    childNode = (CatalogNode) childNode.NextSibling;
                }
            }

            // The grandparent is laid out once, after every button has been added.
            m_parent.m_parent.Recalculate();
        }
        /// <summary>
        /// A finished icon download changes what is drawn, so the grandparent layout is
        /// recalculated.
        /// </summary>
        protected override void OnIconDownloadCompleted(object sender, uint status, String fileName)
        {
            m_parent.m_parent.Recalculate();
        }

        /// <summary>
        /// Gets called when a skin button is pressed.
        /// </summary>
        /// <param name="sender">a skin button.</param>
        /// <param name="cmdObject">command object of the button.</param>
        /// <param name="data">additional data.</param>
        /// <returns>AldavoError.ALDAVO_NO_ERROR.</returns>
        private AldavoError skinButton_SkinButtonClickedEvent(object sender,
            CmdObject cmdObject, object data)
        {
            // The button's own ID is replaced so that the panel switch and the navigation check
            // both target the catalogs panel.
            cmdObject.ButtonId = ButtonId.ECatalogs;
            MainForm form = GetMainForm();
            form.ActivePanelChanged(cmdObject.ButtonId);
            form.NavigationPanel.CheckNavigationButton(cmdObject.ButtonId);
            CatalogNode catalogNode = (CatalogNode) cmdObject.Tag;
            String catalog = catalogNode.Key;
            // The item list is cleared before the tree expands the clicked node.
            form.CatalogsPanel.CatalogsItemSubPanel.ClearList();
            form.CatalogsPanel.CatalogsTreeSubPanel.CatalogsTreeView.ExpandNode(catalogNode);
            return AldavoError.ALDAVO_NO_ERROR;
        }

        /// <summary>
        /// Removes list item.
        /// </summary>
        /// <param name="id">node id.</param>
        /// <returns>AldavoError.ALDAVO_NO_ERROR on success, AldavoError.ALDAVO_ERROR otherwise.</returns>
        public AldavoError RemoveItem(String id)
        {
            // Returns no error whether or not an object with this id existed.
            RemoveObject(id);

            return AldavoError.ALDAVO_NO_ERROR;
        }

        /// <summary>
        /// Recalculates dimensions of the object.
        /// </summary>
        /// <param name="x">initial x position.</param>
        /// <param name="y">initial y position.</param>
        /// <param name="width">parent width.</param>
        /// <param name="height">parent height.</param>
        /// <returns>zero on success, non-zero otherwise.</returns>
        public override AldavoError Recalculate(int x, int y, int width, int height)
        {
            AldavoError status = AldavoError.ALDAVO_NO_ERROR;
            int totalHeight;
            int itemY;         

            // Skip recalculation if parent does not exist
            if (m_parent == null)
                return status;

            // Get dimensions of the available area (parent's client area)
            Rectangle clientRect = m_parent.ClientRectangle;

            // Calculate object position on the panel
            int objX = x + SkinOptions.LeftMarginal;
            // The offset includes the parent's header height so the list starts below the header.
            // For example, y = 0, a top margin of 4 and a header of 30 give objY = 34.
            int objY = y + SkinOptions.TopMarginal + m_parent.SkinOptions.HeaderHeight;
            // objX is subtracted, not only the left margin. For example, x = 10, left margin 5,
            // right margin 5 and width 300 give objX = 15 and width 280.
            int objWidth = width - objX - SkinOptions.RightMarginal;
            Location = new Point(objX, objY);
            Width = objWidth;
            Height = height;

            // Recalculate positions of all items
            totalHeight = Controls.Count;
            itemY = objY;
            for (int i = 0; i < totalHeight; i++)
            {
                Control skinObject = Controls[i];
                // The exact type name is compared, so subclasses of HomeCatalogsSkinItem are
                // passed over.
                if (skinObject.GetType().Name == "HomeCatalogsSkinItem")
                {
                    HomeCatalogsSkinItem skinItem = (HomeCatalogsSkinItem)skinObject;
                    // Items are renumbered by their current position.
                    skinItem.SetId(i);
                    if (skinItem.IsHeightScaled)
                    {
                        // Height is shared out by integer division. For example, Height 400, fixed
                        // height 100, top margin 0 and one scalable item give 300. A zero count
                        // keeps the existing height.
                        if (m_scalableItemsCount != 0)
                            skinItem.Height = (Height - m_fixedItemsHeight -
                                skinItem.SkinOptions.TopMarginal) /
                                m_scalableItemsCount;
                    }
                    skinItem.Recalculate();
                    itemY += skinItem.Height;
                }
                else
                    continue;
            }
            return status;
        }
        #endregion
    }
}
