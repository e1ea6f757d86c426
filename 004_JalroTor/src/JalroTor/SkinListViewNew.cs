using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using Aldavo.Common;
using Aldavo.Common.DataTypes.PurchaseSync;
using Aldavo.Common.Queueing;
using Aldavo.Engine;
using Common;

namespace JalroTor
{
    public abstract class SkinListViewNew : SkinPanel 
    {
        public event CheckStatusChanged CheckStatusChangedEvent;

        protected SkinPanel m_parent;
        protected SkinItem m_columnHeader;

        protected SkinTextPanel m_notificationsHeader;
        protected SkinObjectGroupNew m_list;
        protected SkinObjectGroupNew m_notificationsList;

        private const int LIST_VIEW_WIDTH = 712;
        private const int HEADER_COLUMN_HEIGHT = 10;
        private const int COLUMN_HEIGHT = 10;

        protected int m_initialWidth = LIST_VIEW_WIDTH;
        private SkinProgressBar m_progress;
        protected bool m_bIsNotificationsList;
        private int m_currentColumn;
        protected int m_avgColumnWidth;
        protected int m_usedWidth;
        protected object m_comparerKey;
        private bool m_bProcessingModeEnabled;
        protected LocalizationProvider m_locProvider;
        private object synchronizer = new object();
        protected IHistoryListManager historyListManager;

        public SkinListViewNew(SkinPanel parent) : base(parent.GetMainForm())
        {
            m_parent = parent;

            m_skinOptions.SetSaveBehind(true);
            m_skinOptions.SetTransparent(false);

            this.SkinOptions.EnableGradient("COLOR4003", "COLOR4002");
            this.SkinOptions.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.SkinOptions.GradientType = GradientType.ELinearTwoColors;
            this.SkinOptions.SetFontColor("COLOR5001");

            m_locProvider = m_skinOptions.MainForm.Lang;
        }

        public virtual AldavoError Initialize(bool isCheckbox, string[] columnTexts, int initialWidth, bool hasButtons)
        {
            m_initialWidth = initialWidth;
            
            m_columnHeader = new SkinItem(this, 0);
            m_columnHeader.Height = HEADER_COLUMN_HEIGHT;            
            m_columnHeader.SkinOptions.SizeSetAllowedInFireSkin = true;

            m_columnHeader.SkinOptions.DrawMode = DrawMode.ETile;
            m_columnHeader.SkinOptions.SetBitmapIds("PNG9051", "PNG9051", "PNG9051");
            m_columnHeader.SkinOptions.FireSkinChanged();

            m_columnHeader.SkinOptions.IsScaled = true;
            m_columnHeader.IsItemsScaled = true;

            m_skinOptions.HeaderHeight = m_columnHeader.Height;
            
            m_columnHeader.SeparatorPositionChangedEvent += new SeparatorPositionChanged(m_columnHeader_SeparatorPositionChangedEvent);
            CheckStatusChangedEvent += new CheckStatusChanged(SkinListViewNew_CheckStatusChangedEvent);
            m_columnHeader.SortEvent += new Sort(m_columnHeader_SortEvent);
            this.Controls.Add(m_columnHeader);

            InitializeColumns(columnTexts, hasButtons);
            
            m_list = new SkinObjectGroupNew(this, ref m_columnHeader);            
            m_list.IsCheckbox = isCheckbox;
            m_list.CheckStatusChangedEvent += new CheckStatusChanged(m_list_CheckStatusChangedEvent);
            m_list.CursorChangedEvent += new CursorChangedDelegate(m_list_CursorChangedEvent);
            this.Controls.Add(m_list);

            if (m_bIsNotificationsList)
            {
                CreateNotificationsListHeader();
                CreateNotificationsList();
                m_notificationsList.CursorChangedEvent += new CursorChangedDelegate(m_notificationsList_CursorChangedEvent);
            }
            m_list.CommandEvent += new Command(OnHistoryListCommand);
            if (m_notificationsList != null)
            {
                m_notificationsList.CommandEvent += new Command(OnHistoryListCommand);
            }
            m_progress = new SkinProgressBar(this);
            m_progress.SkinOptions.DrawMode = DrawMode.ENormal;
            m_progress.SetProgressbarMode(SkinProgressBarMode.EAnimated);
            m_progress.SkinOptions.SetTransparent(true);
            m_progress.SkinOptions.SetBitmapIds("PNG9021");
            m_progress.SkinOptions.EnableAnimation("PNG9022", "PNG9023", "PNG9024", "PNG9025");
            m_progress.SkinOptions.FireSkinChanged();
            m_progress.Visible = false;
            this.Controls.Add(m_progress);
            return AldavoError.NO_ERROR;
        }

        void m_columnHeader_SortEvent(string itemId, int columnIndex)
        {
            
        }

        void SkinListViewNew_CheckStatusChangedEvent(bool checkState, int itemBottom)
        {
            
        }

        void m_notificationsList_CursorChangedEvent(Cursor cursor)
        {
            this.Cursor = cursor;
        }

        void m_list_CursorChangedEvent(Cursor cursor)
        {
            this.Cursor = cursor;
        }

        #region Properties
        /// <summary>
        /// Returns the list belonging to notifications list
        /// </summary>
        public List<VirtualItem> NotificationItems
        {
            get
            {
                List<VirtualItem> list = new List<VirtualItem>();
                if (m_notificationsList != null)
                {
                    list = m_notificationsList.Items;
                }
                return list;
            }
        }

        /// <summary>
        /// Returns the list observed in the list-view.
        /// </summary>
        public List<VirtualItem> ListViewItems
        {
            get
            {
                List<VirtualItem> list = new List<VirtualItem>();
                if (m_list != null)
                {
                    list = m_list.Items;
                }
                return list;
            }
        }

        public bool IsNotificationsList
        {
            get
            {
                return m_bIsNotificationsList;
            }

            set
            {
                m_bIsNotificationsList = value;
            }
        }

        public LocalizationProvider CurrentLocalizationProvider
        {
            get
            {
                return m_locProvider;
            }
        }
        #endregion // Properties

        #region AddItem interface
        public virtual AldavoError AddListViewItem(List<string> absolutePath, string[] itemTexts, List<CommandItem> buttons)
        {
            if (m_list != null)
            {
                return m_list.AddListViewItem(absolutePath, itemTexts, ref buttons, ref m_columnHeader);                
            }
            return AldavoError.UNKNOWN_ERROR;
        }

        /// <summary>
        /// Add an item to the list.
        /// </summary>
        /// <param name="absolutePath"></param>
        /// <param name="buttons"></param>
        /// <param name="aHistoryData"></param>
        /// <returns></returns>
        public virtual AldavoError AddListViewItem(List<string> absolutePath, List<CommandItem> buttons, HistoryData aHistoryData)
        {
            AldavoError returnValue = AldavoError.UNKNOWN_ERROR;
            if (m_list != null)
            {
                returnValue = m_list.AddListViewItem(absolutePath, HistoryDataToArray(aHistoryData), ref buttons, ref m_columnHeader);
                m_list.Items[m_list.Items.Count - 1].DataTag = aHistoryData;
                // Check the protected state and enable Overlay icon accordingly.
                if (aHistoryData.IsProtected == true)
                {
                    m_list.Items[m_list.Items.Count - 1].EnableOverlayIcon(OverlayIcon.EProtected);
                }
            }
            return returnValue;
        }


        public virtual AldavoError AddListViewItem(List<CommandItem> buttons, HistoryData aHistoryData)
        {            
            return AddListViewItem(new List<string>(), buttons, aHistoryData);
        }

        public virtual AldavoError AddNotificationItem(List<CommandItem> commandItems, HistoryData aHistoryData)
        {
            AldavoError returnValue = AldavoError.NO_ERROR;
            if (aHistoryData.NotificationFlag == true)
            {
                AddNotificationItem(HistoryDataToArray(aHistoryData), commandItems, aHistoryData);
            }
            return returnValue;
        }

        protected virtual AldavoError AddNotificationItem(List<string> absolutePath, string[] itemTexts, List<CommandItem> buttons)
        {
            AldavoError returnValue = AldavoError.UNKNOWN_ERROR;
            if (m_notificationsList != null)
            {
                returnValue = m_notificationsList.AddNotificationItem(absolutePath, itemTexts, ref buttons, ref m_columnHeader);                
                UpdateNotificationsHeader();
            }
            return returnValue;
        }

        public virtual AldavoError AddNotificationItem(String[] itemTexts, List<CommandItem> buttons, HistoryData aHistoryData)
        {
            return AddNotificationItem(aHistoryData.AbsolutePCPaths, itemTexts, buttons);
        }

        public virtual List<HistoryData> SelectHistoryDataList(Dictionary<EContentFilter, List<HistoryData>> historyDataDic)
        {
            List<HistoryData> returnVal = new List<HistoryData>();
            if(historyDataDic != null)
            {
                returnVal = historyDataDic[EContentFilter.EFilterPc];
            }
            return returnVal;
        }

        /// <summary>
        /// This function sets the button visibility. MUST BE OVERRIDDEN IN DESCENDANTS
        /// </summary>
        /// <param name="historyData"></param>
        public abstract void SetButtonVisible(HistoryData historyData);                

        protected virtual string[] HistoryDataToArray(HistoryData aHistoryData)
        {
            return aHistoryData.ToArray();
        }

        #endregion // AddItem Interface

        /// <summary>
        /// Update notifications header.
        /// </summary>
        /// <param name="aItemText"></param>
        /// <param name="aItemsText"></param>
        protected void UpdateNotificationsHeader(string aItemText, string aItemsText)
        {
            if (m_notificationsList != null)
            {
                m_notificationsHeader.Text = string.Empty;
                if (m_notificationsList.ItemCount > 1)
                {
                    m_notificationsHeader.Text = string.Format(m_locProvider.GetString(aItemsText), m_notificationsList.ItemCount.ToString());
                }
                else if (m_notificationsList.ItemCount == 1)
                {
                    m_notificationsHeader.Text = string.Format(m_locProvider.GetString(aItemText), m_notificationsList.ItemCount.ToString());
                }
            }
        }

        protected virtual void UpdateNotificationsHeader()
        {
            UpdateNotificationsHeader("Notification.NewItemPC", "Notification.NewItemsPC");
        }

        /// <summary>
        /// Implementation must be overriden
        /// </summary>
        public abstract void UpdateList();
        
        public virtual void SetButtonVisible(ECommandNumber cmdNumber, bool visible, HistoryData aHistoryData)
        {
            m_list.SetButtonVisible(cmdNumber, visible, aHistoryData);
        }

        /// <summary>
        /// Clears the Notification & ListView lists
        /// </summary>
        public void ClearList()
        {
            if (m_list != null)
            {
                m_list.ClearList();
            }

            if (m_notificationsList != null)
            {
                m_notificationsList.ClearList();
            }

            if (m_notificationsHeader != null)
            {
                m_notificationsHeader.Text = string.Empty;
            }
        }

        public void RemoveItem(int index)
        {
            if (m_list != null)
            {
                m_list.RemoveItem(index, true);
            }
        }

        public void RemoveItem(VirtualItem aVirtualItem)
        {
            if (m_list != null)
            {
                m_list.RemoveItem(aVirtualItem);
            }
        }

        public void RemoveNotification(VirtualItem aNotificationItem)
        {
            if (aNotificationItem != null && m_notificationsList != null)
            {
                m_notificationsList.RemoveItem(aNotificationItem);

                UpdateNotificationsHeader();
            }
        }

        public AldavoError Update(HistoryData historyData)
        {
            return historyListManager.Update(historyData);
        }
        /// <summary>
        /// Updates the list through the history list manager.
        /// </summary>
        public AldavoError Update(Dictionary<EContentFilter, List<HistoryData>> historyDataDic)
        {
            return historyListManager.Update(historyDataDic);
        }

        /// <summary>
        /// This function replaces the item data in the item.
        /// </summary>
        /// <param name="aReplacedItem"></param>
        /// <param name="aHistoryData"></param>
        /// <returns></returns>
        public virtual AldavoError ReplaceItemData(VirtualItem aReplacedItem, HistoryData aHistoryData)
        {
            AldavoError returnValue = AldavoError.UNKNOWN_ERROR;
            // Basically replace the data tag and reenter the texts.
            if (aReplacedItem != null)
            {
                aReplacedItem.DataTag = aHistoryData;
                aReplacedItem.UpdateItemTexts(HistoryDataToArray(aHistoryData));
                // Check the protected state and enable Overlay icon accordingly.
                if (aHistoryData.IsProtected == true)
                {
                    aReplacedItem.EnableOverlayIcon(OverlayIcon.EProtected);
                }
                returnValue = AldavoError.NO_ERROR;
            }
            return returnValue;
        }

        public void FireCheckStatusChangedEvent(bool checkState, int itemBottom)
        {
            if (CheckStatusChangedEvent != null)
            {
                CheckStatusChangedEvent(checkState, itemBottom);
            }
        }

        public void EnableProcessingMode()
        {
            try
            {
                System.Threading.Monitor.Enter(synchronizer);

                if (m_bProcessingModeEnabled == false)
                {
                    m_bProcessingModeEnabled = true;
                    if (m_list != null)
                    {
                        m_list.IsRenderingItemsLocked = true;
                        m_list.Visible = false;
                    }

                    if (m_notificationsList != null)
                    {
                        m_notificationsList.IsRenderingItemsLocked = true;
                        m_notificationsList.Visible = false;
                    }
                    if (m_columnHeader != null)
                    {
                        m_columnHeader.Visible = false; ;
                    }
                    if (m_notificationsHeader != null)
                    {
                        m_notificationsHeader.Visible = false; ;
                    }
                    if (m_progress != null)
                    {
                        m_progress.Visible = true;
                        m_progress.SkinOptions.StartAnimation();
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                System.Threading.Monitor.Exit(synchronizer);
            }
        }
        /// <summary>
        /// Delegate function for HistoryList command. The command is
        /// enqueued on the main form.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="cmdItem"></param>
        protected virtual void OnHistoryListCommand(object sender, CommandItem cmdItem)
        {
            // Enque function just adds the cmd item to the queue of the Parent.
            GetMainForm().EnqueueCommand(cmdItem);
        }
        public void DisableProcessingMode()
        {
            try
            {
                System.Threading.Monitor.Enter(synchronizer);
                // the list is shown and laid out on the UI's thread (shown from an updater's thread, under Mono it took
                // its new place only later, and its rows lay under its column header)
                if (GetMainForm().InvokeRequired)
                {
                    GetMainForm().BeginInvoke((MethodInvoker)DisableProcessingMode);
                    return;
                }

                if (m_bProcessingModeEnabled == true)
                {
                    m_bProcessingModeEnabled = false;
                    if (m_list != null)
                    {
                        m_list.IsRenderingItemsLocked = false;
                        // Increased stability.
                        if (m_list.Item != null)
                        {
                            m_list.Item.FirePositionsUpdated();
                        }
                    }

                    // Increased stability.
                    if (m_notificationsList != null)
                    {
                        m_notificationsList.IsRenderingItemsLocked = false;
                        if (m_notificationsList.Item != null)
                        {
                            m_notificationsList.Item.FirePositionsUpdated();
                        }
                    }
                    if (m_columnHeader != null)
                    {
                        m_columnHeader.Visible = true;
                    }
                    if (m_notificationsHeader != null)
                    {
                        m_notificationsHeader.Visible = true;
                    }
                    if (m_progress != null)
                    {
                        m_progress.Visible = false;
                        m_progress.SkinOptions.StopAnimation();
                    }
                    ShowLists(true);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                System.Threading.Monitor.Exit(synchronizer);
            }
        }

        public void ShowLists(bool visible)
        {
            bool invalidateLists = false;
            if (m_list != null)
            {
                if ((m_list.Visible != visible) && (m_list.IsRenderingItemsLocked == false))
                {
                    m_list.Visible = visible;
                    invalidateLists = true;
                }
            }
            if (m_notificationsList != null)
            {
                if ((m_notificationsList.Visible != visible) && (m_notificationsList.IsRenderingItemsLocked == false))
                {
                    m_notificationsList.Visible = visible;
                    invalidateLists = true;
                }
            }
            if (invalidateLists)
            {
                Recalculate();
                if (m_list != null)
                {
                    m_list.Invalidate();
                    m_list.Update();
                }
                if (m_notificationsList != null)
                {
                    m_notificationsList.Invalidate();
                    m_notificationsList.Update();
                }
            }
        }

        public override Bitmap GetBehind()
        {
            // CASE 10002
            // If a background image is present then return it. The reason for this assumption is: 
            // If background image is present then its behind is its image itself. In the look 
            // of the end user (normal list-view case). This means that both the drawers in skininstance.Draw
            // will see the same thing in their own perception of the GetBehind function. So the call
            // to the FireSkinChanged is postponed to skincontrol.SetBackgroundImage function.
            // Hence, we find ourselves calling GetBehind of the object on the 1. line of the drawing loop.
            if (this.BackgroundImage != null)
            {
                return (Bitmap)this.BackgroundImage;
            }
            return m_parent.GetBehind();
        }

        public override Bitmap GetParentBehind()
        {
            return m_parent.GetBehind();
        }

        public override AldavoError Recalculate()
        {
            SkinInstance skinInstance = m_skinOptions.MainForm;            
            
            Rectangle parentRect = m_parent.ClientRectangle;
            int left = parentRect.Left + m_skinOptions.LeftMarginal;
            int top = parentRect.Top + m_skinOptions.TopMarginal + m_parent.SkinOptions.HeaderHeight;
            int width = parentRect.Width - left - m_skinOptions.RightMarginal;            
            int height = parentRect.Height - top - m_skinOptions.BottomMarginal;

            this.Location = new Point(left, top);
            this.Width = width;
            this.Height = height;

            base.Recalculate();         
                        
            if (m_notificationsList != null)
            {
                int notificationsHeaderHeight = 0;
                if (m_notificationsHeader != null && m_notificationsHeader.Visible == true)
                {
                    notificationsHeaderHeight = m_notificationsHeader.Height;
                    top -= m_parent.SkinOptions.HeaderHeight;
                    m_notificationsHeader.Recalculate(left, top, this.Width, notificationsHeaderHeight);                    
                }

                int notificationsSkinObjectHeight = m_notificationsList.VirtualHeight;
                if (m_notificationsList.Item != null)
                {
                    int itemCount = m_notificationsList.ItemCount;
                    if (itemCount == 0)
                    {
                        notificationsSkinObjectHeight = 0;
                    }
                    else if (itemCount <= 5)
                    {
                        notificationsSkinObjectHeight = ((m_notificationsList.Item.VirtualHeight * m_notificationsList.ItemCount) +
                                                               m_notificationsList.HorScrollHeight);
                    }
                    else
                    {
                        notificationsSkinObjectHeight = ((m_notificationsList.Item.VirtualHeight * 5) +
                                                               m_notificationsList.HorScrollHeight);
                    }
                }

                m_notificationsList.Recalculate(left, top, notificationsSkinObjectHeight);
                int listHeight = height - m_skinOptions.HeaderHeight - m_notificationsList.Height - notificationsHeaderHeight;
                if (m_list != null)
                {
                    m_list.Recalculate(0, notificationsHeaderHeight + notificationsSkinObjectHeight, listHeight);
                }
                if (m_columnHeader != null)
                {
                    m_columnHeader.Recalculate(0, notificationsHeaderHeight + notificationsSkinObjectHeight);
                }
            }
            else
            {
                if (m_list != null)
                {
                    m_list.Recalculate();
                }
                if (m_columnHeader != null)
                {
                    m_columnHeader.Recalculate();
                }
            }
            
            if (m_progress != null)
            {
                m_progress.Recalculate(this.ClientRectangle.Left + (width / 2) - (m_progress.Width / 2),
                                       this.ClientRectangle.Bottom -  (height / 2) - (m_progress.Height / 2), 0, 0);
            }
            return AldavoError.NO_ERROR;
        }

        protected override void OnCursorChanged(EventArgs e)
        {
            base.OnCursorChanged(e);
            if (m_list != null)
            {
                m_list.Cursor = this.Cursor;
            }
            if (m_notificationsList != null)
            {
                m_notificationsList.Cursor = this.Cursor;
            }
        }

        void m_notificationsList_VirtualSizeChangedEvent(object sender, int virtualWidth, int virtualHeight)
        {
            if ((virtualHeight > 0) && (m_notificationsList.IsRenderingItemsLocked == false))
            {
                m_notificationsHeader.Visible = true;
            }
            else
            {
                m_notificationsHeader.Visible = false;
            }
        }

        void m_list_CheckStatusChangedEvent(bool checkState, int itemBottom)
        {
            FireCheckStatusChangedEvent(checkState, itemBottom);
        }

        void m_columnHeader_SeparatorPositionChangedEvent(int x, int y, string key)
        {
            this.Recalculate();
            this.Invalidate(true);
            this.Update();
        }

        protected void AddColumn(string text, int index)
        {
            // Create a new button with a 10px height.
            SkinButton columnButton = new SkinButton(m_columnHeader, ButtonId.EImage);
            columnButton.Height = COLUMN_HEIGHT;
            columnButton.ButtonIndex = index;
            columnButton.IsToggle = true;
            columnButton.Width = m_avgColumnWidth;
            columnButton.SkinOptions.SetMarginals(0, 0, 0, 0);
            columnButton.SkinOptions.DrawMode = DrawMode.ETile;
            columnButton.Text = text;
            columnButton.SkinOptions.IsScaled = true;
            columnButton.Name = m_currentColumn.ToString();
            columnButton.SkinOptions.SetFontColor("COLOR5001");
            columnButton.SkinOptions.StringAlignementHorizontal = StringAlignment.Near;

            m_columnHeader.SetWidth(columnButton.Name, columnButton.Width);
                        
            // Necessary images are added as icons to be drawn later by SkinButton.Draw
            
            string[] multiStateImages = { "PNG9051", "PNG9051", "PNG9051", "PNG9051", "PNG9051", "PNG9051",
                                          "PNG9051", "PNG9051", "PNG9051", "PNG9051", "PNG9051", "PNG9051" };

            columnButton.SkinOptions.EnableMultistate(multiStateImages);
            
            string[] iconPaths = { "PNG9054", "PNG9054", "PNG9052", "PNG9054" };

            columnButton.SkinOptions.EnableIcons(iconPaths);

            columnButton.SkinOptions.EnableColors("COLOR1007", "COLOR1007", "COLOR1007");

            columnButton.SkinOptions.FireSkinChanged();

            m_columnHeader.AddObject(columnButton);            
            m_usedWidth += m_avgColumnWidth;

            // Add columns separator
            SkinListViewSeparator columnSeparator = new SkinListViewSeparator(m_columnHeader, columnButton.Name);
            columnSeparator.IsDraggable = true;            
            m_columnHeader.AddObject(columnSeparator);

            m_usedWidth += columnSeparator.Width;

            m_currentColumn++;
        }

        private AldavoError CreateNotificationsListHeader()
        {
            m_notificationsHeader = new SkinTextPanel(this, "");
            m_notificationsHeader.TextVerticalAlignement = StringAlignment.Center;
            m_notificationsHeader.SkinOptions.DrawMode = DrawMode.ETile;
            m_notificationsHeader.SkinOptions.SetBitmapIds("PNG9051", "PNG9051", "PNG9051");
            m_notificationsHeader.SkinOptions.FireSkinChanged();
            this.Controls.Add(m_notificationsHeader);
            return AldavoError.NO_ERROR;
        }

        protected virtual AldavoError InitializeColumns(string[] columnTexts, bool hasButtons)
        {
            int columnCount = columnTexts.Length;
            int totalCount = columnCount;
            // This is where the number of columns is enlarged with 1 (actually if it has buttons)
            // In this way the button column will have the same width as the other columns...
            // That is why there are only <totalCount> number of columns instantiated.
            if (hasButtons)
            {
                totalCount++;
            }
            m_avgColumnWidth = (m_initialWidth - m_skinOptions.LeftMarginal - m_skinOptions.RightMarginal)  / totalCount;
            m_usedWidth = 0;

            m_columnHeader.AvgColumnWidth = m_avgColumnWidth;

            for(int i = 0; i < columnCount; i++)
            {
                AddColumn(columnTexts[i], i);
            }                        

            return AldavoError.NO_ERROR;
        }

        private AldavoError CreateNotificationsList()
        {            
            m_notificationsList = new SkinObjectGroupNew(this);
            m_notificationsList.IsNotificationsList = true;
            m_notificationsList.IsDetailsPanel = false;
            m_notificationsList.IsSelectionEnabled = false;
            m_notificationsList.IsCheckbox = false;
            m_notificationsList.SkinOptions.IsBorders = false;
            
            m_notificationsList.VirtualHeight = 0;
            
            m_notificationsList.SkinOptions.HeaderHeight = m_notificationsHeader.Height;

            m_notificationsList.VirtualSizeChangedEvent += new VirtualSizeChanged(m_notificationsList_VirtualSizeChangedEvent);
            this.Controls.Add(m_notificationsList);
            return AldavoError.NO_ERROR;
        }
    }
}
