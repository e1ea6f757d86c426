/*
 * Shows download notifications as a list row inside a notifications panel, keeping one row keyed
 * by the CheckDownloadNotificationStatus command and replacing it on each add. Engine events for
 * status and status updates are moved to the UI thread, then add a row or relabel it. Shared state
 * is a dictionary of tracked history items plus two counters, copy-to-device and launch-from-PC.
 * UpdateCounters turns their sum into the row's localized text and removes the row when the sum
 * reaches zero. A click on the row's button enqueues the message's own command, switches to a My
 * Downloads tab chosen from the counters, or, for one copy-to-device item, asks for confirmation
 * and starts a transfer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.Queueing;
using Common;
using Aldavo.Common.DataTypes.PurchaseSync;
using JalroTor;

namespace JalroTor
{
    public class NotificationsListView : SkinObjectGroupNew
    {
        /// <summary>
        /// Owning panel; Recalculate takes its client rectangle and header height, GetBehind falls
        /// back to its background, and UpdateCounters gets the main form for localized strings from
        /// it.
        /// </summary>
        private NotificationsPanel m_parent;
        /// <summary>
        /// Number of tracked items whose content filter is CopyToDevice. Its sum with
        /// m_launchFromPC picks the row text, the click behaviour, and whether a click removes the
        /// row.
        /// </summary>
        private int m_copyToDeviceCount = 0;
        /// <summary>
        /// Number of tracked items whose content filter is LaunchFromPC, kept the same way as
        /// m_copyToDeviceCount.
        /// </summary>
        private int m_launchFromPC = 0;
        /// <summary>
        /// Key that FindItemWithKey compares against, since a List.Find predicate gets only the
        /// item; set it right before every m_controls.Find call.
        /// </summary>
        private ECommandNumber m_keyToFind;
        /// <summary>
        /// Tracked history items keyed by HistoryData.Key. AddVirtualItem relies on Dictionary.Add
        /// throwing on a duplicate key, so the same item is never counted twice.
        /// </summary>
        public Dictionary<string, HistoryData> m_itemsInNotificationsList;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent"></param>
        /// 
        public NotificationsListView(NotificationsPanel parent)
            : base(parent)
        {
            this.AutoScroll = false;
            m_parent = parent;
            // Sets the transparent, borderless, gradient-free look before the list-view flags are
            // set.
            this.InitializeSkin();
            m_bIsDetailsPanel = false;
            m_bIsSelectionEnabled = false;
            // List-view mode with no details panel, selection or checkboxes; Recalculate only
            // sizes the row template when m_bIsListView is true.
            m_bIsListView = true;
            m_bUseCheckbox =false;          

            // Starts with no rows. AddVirtualItem grows m_virtualHeight per row and
            // NotificationsListView_CommandEvent shrinks it.
            VirtualHeight = 0;
            // Row clicks reach this handler; it expects Object2 to hold the row index that
            // item_CommandEvent stores.
            this.CommandEvent += NotificationsListView_CommandEvent;


            // Engine status events add or relabel rows, DeviceReady resets everything, and
            // changing the active device empties the list.
            m_skinOptions.MainForm.EngineCommandReceivedEvent += OnEngineEvent;
            m_skinOptions.MainForm.UICommandReceivedEvent += OnCommandReceivedEvent;
            m_skinOptions.MainForm.ActiveDeviceChangingEvent += MainForm_ActiveDeviceChangingEvent;

            // Two scaling weights, 0.9 and 0.1, passed to EnableScaling; ScaleControls lays out
            // controls 0 (text) and 1 (button) when scaling is on.
            Dictionary<string,float> scalingData = new Dictionary<string,float>();
            scalingData.Add("0", 0.9f);
            scalingData.Add("1", 0.1f);
            this.EnableScaling(scalingData);
            m_itemsInNotificationsList = new Dictionary<string, Aldavo.Common.DataTypes.PurchaseSync.HistoryData>();

        }


        /// <summary>
        /// Add another item into the list
        /// </summary>
        /// <param name="cmdItem">command carrying the notification message</param>
        /// <returns>returns error code</returns>
        public AldavoError AddNotification(CommandItem cmdItem)
        {
            /*--create dummy items--*/
            NotificationMessage msg = (NotificationMessage) cmdItem.Object;
            List<CommandItem> m_itemList = new List<CommandItem>();
         

            if (msg != null)
            {
                // A message without its own command gives the button nothing to act on, so nothing
                // is added and no relayout happens.
                if (msg.CommandItem == null)
                    return AldavoError.ALDAVO_ERROR_OK;
                string count = msg.Description;
                string[] itemDescArray = { msg.Name +": "+ count};
                
                /*--nodes in the middle go here--*/
                CommandItem btnCmdItem =  msg.CommandItem;
               
                // The first notification builds the shared row template: text element first, then
                // button. That order matters, because ScaleControls and the update paths index
                // Controls[0] as text and Controls[1] as button.
                if (m_item == null)
                {
                    CreateItem();
                    CreateTextElement(ref count, 0);
                    AddButton(btnCmdItem);
                    AddItem();
                    // Scroll steps start at one row height (19 from CreateItem). SetScrollBars,
                    // reached through Recalculate below, replaces them with fractions of the
                    // maximum whenever rows exist.
                    m_verScroll.SmallChange = m_item.VirtualHeight;
                    m_verScroll.LargeChange = m_item.VirtualHeight;
                    AddVirtualItem(cmdItem);                   
                }
                else
                {
                    if ((m_copyToDeviceCount + m_launchFromPC) > 0)
                    {                    
                        AddVirtualItem(cmdItem);
                    }
                    else
                    {                  
                        AddVirtualItem(cmdItem);
                    }
                }
            
            }
            // Rows are sorted with NotificationsListComparer; any exception from the sort is
            // swallowed, so the relayout below still runs.
            try
            {
                if (m_controls.Count > 0)
                {
                    m_controls.Sort(new NotificationsListComparer());
                }
            }
            catch (Exception ex)
            {
                
                
            }
            
            // Recalculate resizes the control and resets the scroll bars. Invalidate followed by
            // Update repaints at once instead of waiting for the next paint message.
            Recalculate();
            this.Invalidate();
            this.Update();
  
            return AldavoError.ALDAVO_ERROR_OK;
        }


        /// <summary>
        /// Only removal updates change anything. Object2 carries the HistoryData describing the
        /// change, and the message's own command holds the HistoryData whose key is tracked.
        /// </summary>
        public Aldavo.Common.AldavoError UpdateNotification(CommandItem cmdItem)
        {
            /*--create dummy items--*/
            NotificationMessage msg = (NotificationMessage)cmdItem.Object;
            List<CommandItem> m_itemList = new List<CommandItem>();

            if (msg != null)
            {
               
                VirtualItem item= null;
                m_keyToFind = ECommandNumber.ECommandNumber_CheckDownloadNotificationStatus;
                // Without a notification row there is nothing to relabel, so the update is
                // dropped.
                item  = m_controls.Find(FindItemWithKey);
                HistoryData data = (HistoryData)cmdItem.Object2;
                if (item == null)
                {
                    return AldavoError.ALDAVO_ERROR_OK;
                }
            
                if (data.UpdateType == EUpdateType.Removed)
                {
                    string count = msg.Description;
                    string[] itemDescArray = {null}; ;
                    try
                    {

                        // Remove returns false for a key that is not tracked, for example a second
                        // removal of the same item; returning here keeps the counters from being
                        // decremented twice.
                        if (!m_itemsInNotificationsList.Remove(((HistoryData)msg.CommandItem.Object).Key))
                        {
                            return AldavoError.ALDAVO_ERROR_OK;
                        }

                        // ALDAVO_PROGRESS means the sum reached zero and UpdateCounters already
                        // removed the row, so there is no label left to set.
                        if (AldavoError.ALDAVO_PROGRESS == this.UpdateCounters(cmdItem, "remove", out count))
                        {
                            return AldavoError.ALDAVO_ERROR_OK;
                        }
                        itemDescArray[0] = count;
                        msg.Name = itemDescArray[0];
                        // The new Tag lets a later click see the relabelled message, and
                        // Controls[0] is the text element created first in the template.
                        item.Tag = msg;
                        item.Controls[0].Text = msg.Name;
                    }
                    catch (Exception ex)
                    {                    
                    
                    }
                }
             
            }
            this.Invalidate();
            this.Update();
         return AldavoError.ALDAVO_ERROR_OK;
        }

        

        /// <summary>
        /// Matches rows by ItemKey, which AddVirtualItem sets to the command number's name; the
        /// first match, or null, goes to the base RemoveItem.
        /// </summary>
        public void RemoveItem(ECommandNumber cmdNumber)
        {
            VirtualItem item = null;
            m_keyToFind = cmdNumber;
            item = m_controls.Find(FindItemWithKey);
            RemoveItem(item);
        }


        /// <summary>
        /// Same work as the removal branch of UpdateNotification, but it starts from a HistoryData
        /// and handles both Removed and NoAction updates.
        /// </summary>
        public void ClearHistoryItem(HistoryData historyData)
        {
            try
            {
                if (EUpdateType.Removed == historyData.UpdateType || EUpdateType.NoAction == historyData.UpdateType)
                {
                    VirtualItem item = null;
                    m_keyToFind = ECommandNumber.ECommandNumber_CheckDownloadNotificationStatus;
                    item = m_controls.Find(FindItemWithKey);
                    if (null == item)
                    {
                        return;
                    }


                    string count = null;
                    string[] itemDescArray = { null };

                    // Only a tracked key changes the counters, so clearing the same history item
                    // twice decrements once.
                    if (m_itemsInNotificationsList.ContainsKey(historyData.Key))
                    {

                        m_itemsInNotificationsList.Remove(historyData.Key);

                        if (AldavoError.ALDAVO_PROGRESS == this.UpdateCounters(historyData, "remove", out count))
                        {
                            return;
                        }
                        // The rebuilt message carries a GetDownloadNotifications command, so a
                        // later click on the row navigates or copies through item_CommandEvent
                        // instead of enqueuing the command.
                        NotificationMessage msg = new NotificationMessage();
                        msg.CommandItem = new CommandItem(ECommandNumber.ECommandNumber_GetDownloadNotifications);
                        msg.MessageType = NotificationMessageType.ECheckUpdates;
                        msg.CommandItem.Object = historyData;

                        itemDescArray[0] = count;
                        msg.Name = itemDescArray[0];

                        item.Tag = msg;
                        item.Controls[0].Text = count;
                        this.Invalidate();
                        this.Update();
                    }
                }
            
            }
            catch (Exception ex)
            { 
            
            }
        }
        
        /// <summary>
        /// Destructor
        /// </summary>
        ~NotificationsListView()
        {
            m_skinOptions.MainForm.UICommandReceivedEvent -= OnCommandReceivedEvent;
        }

        /// <summary>
        /// Only the rows are cleared here; tracked keys and counters are reset on DeviceReady in
        /// OnCommandReceivedEvent.
        /// </summary>
        private void MainForm_ActiveDeviceChangingEvent(object sender, IDevice activeDevice)
        {
            this.ClearList();
        }

        #region event handlers


        private void NotificationsListView_CommandEvent(object sender, CommandItem cmdItem)
        {
            // While the notification still counts items, a click on it leaves the row in place.
            if (cmdItem.CommandNumber == ECommandNumber.ECommandNumber_CheckDownloadNotificationStatus && ((m_copyToDeviceCount + m_launchFromPC) > 0))
            {
                return ;
            }
            // Object2 is the row index that item_CommandEvent looked up. UpdateControlPositions
            // gets it while that row is still in m_controls, and it is removed afterwards.
            int index = (int)cmdItem.Object2;
            this.m_virtualHeight -= m_item.VirtualHeight;            
            this.UpdateControlPositions(index);
            m_controls.RemoveAt(index);
            this.Recalculate();
            this.Invalidate();
            this.Update();
        }

        /// <summary>
        /// Description: Handles a command, clears the list when the device is ready
        /// </summary>
        /// <param name="cmdItem">command parameters</param>
        private void OnCommandReceivedEvent(CommandItem cmdItem)
        {
            ECommandNumber nEvent = cmdItem.CommandNumber;

            // Only DeviceReady matters. It drops every row, every tracked key and both counters,
            // so the next status events count from zero.
            if (ECommandNumber.ECommandNumber_DeviceReady != nEvent)
            {
                return;
            }

            ClearList();
            m_itemsInNotificationsList.Clear();
            m_copyToDeviceCount = 0;
            m_launchFromPC = 0;
            
        }


        private void OnEngineEvent(CommandItem cmdItem, IEngine engine, ISettings settings)
        {
            // Only these three commands pass; ClearDownloadNotification gets through this filter,
            // but OnEngine takes no action for it.
            if (cmdItem.CommandNumber != ECommandNumber.ECommandNumber_ClearDownloadNotification &&
                cmdItem.CommandNumber != ECommandNumber.ECommandNumber_CheckDownloadNotificationStatus 
                && cmdItem.CommandNumber != ECommandNumber.ECommandNumber_CheckDownloadNotificationStatusUpdate)
            {
                return;
            }
           

            try
            {

                // Control.Invoke runs OnEngine on the thread that owns this control and waits for
                // it. Exceptions, including Invoke failing on a control with no handle, are
                // swallowed.
                CommandDelegate m = new CommandDelegate(OnEngine);
                this.Invoke(m, cmdItem, engine, settings);
            }
            catch (Exception ex)
            {               
            }
        }

        private void OnEngine(CommandItem cmdItem, IEngine engine, ISettings settings)
        {
           
            // Status events add a notification and status-update events relabel it; any other
            // command does nothing.
            if (cmdItem.CommandNumber == ECommandNumber.ECommandNumber_CheckDownloadNotificationStatus )
            {
                AddNotification(cmdItem);
                return;
            }
            else if (cmdItem.CommandNumber == ECommandNumber.ECommandNumber_CheckDownloadNotificationStatusUpdate)
            {              
                UpdateNotification (cmdItem);
                return;
            }
  

        }

        #endregion event handlers



        #region UI Event handlers
        /// <summary>
        /// Feature: Download Notification support        
        /// Button click event handler for the notification items.
        /// </summary>
        /// <param name="sender">Object that raised the event</param>
        /// <param name="cmdItem">Event data</param>
        void item_CommandEvent(object sender, CommandItem cmdItem)
        {
            // The sender is the clicked button; its parent row's index in m_controls travels in
            // Object2 to NotificationsListView_CommandEvent.
            VirtualItem parent1 = ((VirtualControl)sender).Parent;
            int indexOfControl = m_controls.IndexOf(parent1);
            cmdItem.Object2 = indexOfControl;

            try
            {
                NotificationMessage msg = (NotificationMessage)cmdItem.Object;
                if (msg.CommandItem != null)
                {
                    // A message carrying any other command simply has that command enqueued on the
                    // main form.
                    if (msg.CommandItem.CommandNumber != ECommandNumber.ECommandNumber_GetDownloadNotifications)
                    {
                        SkinOptions.MainForm.EnqueueCommand(msg.CommandItem);
                    }
                    else if ((m_copyToDeviceCount + m_launchFromPC) > 1)
                    {
                        // For several items, the Mobile tab opens when any copy-to-device item
                        // exists, otherwise the PC tab. Example: copy 1 and launch 2 give a sum of
                        // 3, and copy > 0 selects the Mobile tab.
                        if (m_copyToDeviceCount > 0)
                        {
                            m_mainForm.NavigationPanel.m_buttonsGroup.ActiveButtonChanged(this, ButtonId.EMyDownloads);
                            m_mainForm.MyDownloadsPanel.MyDownloadsSubPanel.TabHeader.TabControl.FireActiveButtonChanged(this, ButtonId.EMobileTab);
                        }
                        else
                        {
                            m_mainForm.NavigationPanel.m_buttonsGroup.ActiveButtonChanged(this, ButtonId.EMyDownloads);
                            m_mainForm.MyDownloadsPanel.MyDownloadsSubPanel.TabHeader.TabControl.FireActiveButtonChanged(this, ButtonId.EPCTab);
                        }
         
                    }//multiple items should be switched to the Files
                    else if (null != m_mainForm.ActiveDevice)// single item
                    {
                        // The single-item path needs an active device; one copy-to-device item
                        // leads to a confirmation on a connected device.
                        if (m_copyToDeviceCount == 1)
                        {
                            //Pop-Up Confirmation
                            if (this.MainForm.ActiveDevice.IsConnected)
                            {
                                ConfirmationDlg copyonConfirmation = new ConfirmationDlg(m_mainForm, m_mainForm.Lang.GetString("MessageBox.CopyToDeviceNow"), "Nokia Download!");
                                
                                if (DialogResult.OK == copyonConfirmation.ShowDialog())
                                {
                                    HistoryData data = (HistoryData)msg.CommandItem.Object;
                                    // Connection and compatibility are checked again after the
                                    // modal dialog. Catalog-compatible devices and MOSS content
                                    // both qualify.
                                    if (this.MainForm.ActiveDevice.IsConnected && (this.MainForm.ActiveDevice.IsCatalogsCompatible || ESpecialContent.MOSS == data.SpecialContent))
                                    {
                                        // Transfer first, then ClearNotification drops the tracked
                                        // keys and decrements the counter. If the transfer throws,
                                        // the catch below skips the clear.
                                        TransferFileToDevice(msg);
                                        ClearNotification(msg);
                                    }
                                    else
                                    {
                                        MessageDlg infoMessage = new MessageDlg(m_mainForm, m_mainForm.Lang.GetString("ErrorMsg.Failed.DeviceNotCompatible"), "Nokia Download!");
                                        infoMessage.ShowDialog();
                                        // Returning here skips FireCommandEvent, so the row stays;
                                        // the disconnected path below does the same.
                                        return;
                                    }

                                }
                                else
                                {
                                    // Declining the copy still opens My Downloads on the Mobile
                                    // tab.
                                    m_mainForm.NavigationPanel.m_buttonsGroup.ActiveButtonChanged(this, ButtonId.EMyDownloads);
                                    m_mainForm.MyDownloadsPanel.MyDownloadsSubPanel.TabHeader.TabControl.FireActiveButtonChanged(this, ButtonId.EMobileTab);    
                                }


                            }
                            else 
                            {
                                MessageDlg infoMessage = new MessageDlg(m_mainForm, m_mainForm.Lang.GetString("ErrorMsg.Failed.DeviceNotConnected"), "Nokia Download!");
                                infoMessage.ShowDialog();
                                return;
                            }
                          
                        }
                        else if (m_launchFromPC == 1)
                        {
                            // A single launch-from-PC item opens the PC tab.
                            m_mainForm.NavigationPanel.m_buttonsGroup.ActiveButtonChanged(this, ButtonId.EMyDownloads);
                            m_mainForm.MyDownloadsPanel.MyDownloadsSubPanel.TabHeader.TabControl.FireActiveButtonChanged(this, ButtonId.EPCTab);
                        }
                    }


                }
            }
            catch (Exception ex)
            {
                
            
            }
            // Reached even after a swallowed exception above; the click goes on with the row index
            // in Object2.
            FireCommandEvent(this, cmdItem);
        }
       

        #endregion UI Event handlers

        #region Overridden functions for skin object group

        /// <summary>
        /// Feature: Skinning UI
        /// Skin initialization function, loads needed skin for parent panel and this object.
        /// </summary>
        /// <returns>returns error code</returns>
        public override AldavoError InitializeSkin()
        {
            // Transparent look for this control 
            m_skinOptions.SetTransparent(true);
            // No saved background; as a transparent control it draws over what GetBehind returns.
            m_skinOptions.SetSaveBehind(false);
            m_skinOptions.IsBorders = false;
            // Default Theme = No Gradient.
            m_skinOptions.DisableGradient();
            return AldavoError.ALDAVO_ERROR_OK;
        }

        // Area directly behind of this control determined by parent.
        public override Bitmap GetBehind()
        {
            // Its own background image wins; otherwise the parent's background is used.
            if (null != BackgroundImage)
            {
                return ((Bitmap)BackgroundImage);
            }
            return m_parent.GetBehind();
        }

        // Area directly behind of parent.
        public override Bitmap GetParentBehind()
        {
            return m_parent.GetBehind();
        }

        protected override void CreateTextElement(ref string itemText, int index)
        {
            // Text element for the row template, 19 high like the template. The starting width of
            // 200 on the skin object is later overridden for the control by ScaleControls.
            SkinControl sControl = new SkinControl(m_item, VirtualType.EOther,null);
            sControl.IsScalable = true;
            sControl.SkinObject.VirtualHeight = 19;
            SkinObjectNew new_SkinObject = new SkinObjectNew(sControl);
            new_SkinObject.SetMarginals(0, 0, 0, 0);            
            new_SkinObject.TextHorizontalAlignement = StringAlignment.Near;
            new_SkinObject.TextVerticalAlignement = StringAlignment.Center;
            new_SkinObject.IsCheckingUsed = false;
            new_SkinObject.Text = itemText;
            new_SkinObject.VirtualWidth = 200;
            sControl.AddObject(new_SkinObject);
            // Text control height follows the template row height.
            sControl.VirtualHeight = m_item.VirtualHeight;
            m_item.AddControl(sControl);
         
        }
        protected void CreateItem()
        {
                // Row template with zero width; Recalculate sets its width from the client area,
                // and its height of 19 becomes the row height in AddVirtualItem.
                m_item = new SkinItemNew(this);
                m_item.SkinObject.IsBorders = false;
                m_item.VirtualWidth = 0;
                m_item.VirtualHeight = 19;
                m_item.SkinObject.IsSelectionEnabled = false;            

        }

        /// <summary>
        /// Creates command button.
        /// </summary>
        /// <param name="cmdItem">command item</param>
        protected override void AddButton(CommandItem cmdItem)
        {
            
            SkinControl sControl = new SkinControl(m_item, VirtualType.EButton, cmdItem);
            // Right margin leaves room for the vertical scroll bar so the button is not drawn
            // under it.
            sControl.SkinObject.RightMarginal = m_verScroll.Width;
            sControl.SkinObject.RedrawOnStateChange = true;

            sControl.SkinObject.SetMarginals(0, 2, m_skinOptions.MainForm.GetVScrollWidth() + 2, 0);
            
            SkinObjectNew new_SkinObject = new SkinObjectNew(sControl);
            new_SkinObject.IsCheckingUsed = false;
            new_SkinObject.TextHorizontalAlignement = StringAlignment.Center;
            new_SkinObject.TextVerticalAlignement = StringAlignment.Center;
            new_SkinObject.RedrawOnStateChange = true;
                        
            new_SkinObject.DrawMode = DrawMode.ENormal;
            // The same bitmap ID is given for all four states, so the button looks the same in
            // each.
            string[] stateBitmapIds = { "PNG9066", "PNG9066"
                                 ,"PNG9066","PNG9066"};
            new_SkinObject.EnableMultistate(stateBitmapIds);
            new_SkinObject.FireSkinChanged();
            // The control width is taken from the skin object after FireSkinChanged has applied
            // the skin.
            sControl.VirtualWidth = new_SkinObject.VirtualWidth;
            sControl.AddObject(new_SkinObject);
            m_item.AddControl(sControl);
            

        }

        /// <summary>
        /// Recalculate listview inner rect size and location.        
        /// </summary>
        /// <returns>returns error code</returns>
        public override AldavoError Recalculate()
        {
            
            AldavoError err = AldavoError.ALDAVO_ERROR_OK;
            
            int xLocation;
            int yLocation;
            int width;
            int height;
            
            // Placed inside the parent's client area by this control's margins, and pushed down by
            // the parent header minus its own. Example: parent top 0, top margin 4, parent header
            // 24, own header 0 give y 28; with parent height 200 and bottom margin 4, height is
            // 168.
            xLocation = m_parent.ClientRectangle.Left + m_skinOptions.LeftMarginal;
            yLocation = m_parent.ClientRectangle.Top + m_skinOptions.TopMarginal + m_parent.SkinOptions.HeaderHeight -m_skinOptions.HeaderHeight;
            width = m_parent.ClientRectangle.Width - m_skinOptions.LeftMarginal - m_skinOptions.RightMarginal;
            height = m_parent.ClientRectangle.Height - yLocation - m_skinOptions.BottomMarginal;
            this.Location = new Point(xLocation, yLocation);
            this.Width = width;
            this.Height = height;

            /*--We have several items list views--*/
            if (m_bIsListView && m_controls != null && m_controls.Count > 0)
            {
                // Template, first row and virtual width all take the client width minus a visible
                // vertical scroll bar, so rows never need horizontal scrolling.
                int actualSize = this.ClientRectangle.Width;
                if (m_verScroll.Visible)
                {
                    actualSize -= m_verScroll.Width;

                }                                
            
                m_item.VirtualWidth = actualSize;
                this.Items[0].VirtualWidth = actualSize;
                m_virtualWidth = actualSize;
            }

            if (m_bScaleItems)
            {
                ScaleControls();
            }

            if (m_detailsPanel != null)
            {
                this.RecalculateDetailsPanel();
            }
            // Scroll bars are set last because they depend on the final client size and virtual
            // width.
            this.SetScrollBars();
            return err;            
        }

        /// <summary>
        /// Set the correct viewport size and scroll button values
        /// </summary>
        public override void SetScrollBars()
        {
            int count = m_controls.Count;
            // With no rows both bars are hidden and their ranges stay as they were.
            if (count == 0)
            {
                // hide scroll-right/down
                m_verScroll.Visible = false;
                m_horScroll.Visible = false;
                return;
            }

            // Example: virtual height 100, client height 80 and parent header 24 give -4, so the
            // vertical bar is hidden; the maximum adds the horizontal bar's height and the header
            // back.
            int realHeight = m_virtualHeight - this.ClientRectangle.Height - m_parent.SkinOptions.HeaderHeight; // this can be negative
            int realWidth = m_virtualWidth - this.ClientRectangle.Width; // this can be negative
            m_verScroll.Minimum = this.ClientRectangle.Top;
            if (realHeight > 0)
            {
                m_verScroll.Visible = true;
                m_verScroll.Maximum = realHeight + m_horScroll.Height + m_parent.SkinOptions.HeaderHeight;
            }
            else
            {   
                m_verScroll.Visible = false;
            }
            m_horScroll.Minimum = this.ClientRectangle.Left;
            if (realWidth > 0)
            {
                m_horScroll.Visible = true;
                m_horScroll.Maximum = realWidth + m_verScroll.Width;
            }
            else
            {
                m_horScroll.Visible = false;
            }
            // Steps are a tenth and a twentieth of the maximum: a maximum of 200 gives a large
            // change of 20 and a small change of 10.
            m_verScroll.LargeChange = m_verScroll.Maximum / 10;
            m_horScroll.LargeChange = m_horScroll.Maximum / 10;
            m_verScroll.SmallChange = m_verScroll.Maximum / 20;
            m_horScroll.SmallChange = m_horScroll.Maximum / 20;
            

        }
        protected void AddVirtualItem(CommandItem cmdItem)
        {
            NotificationMessage msg = (NotificationMessage)cmdItem.Object;
            List<CommandItem> m_itemList = new List<CommandItem>();


            if (msg != null)
            {
                
                string count = msg.Description;
                string[] itemDescArray = { msg.Name + count};
                // Name becomes Name plus Description; for the two status commands it is replaced
                // by the counter text below.
                msg.Name = itemDescArray[0];
                    
                    // Update MOSS content counters. 
                if (cmdItem.CommandNumber == ECommandNumber.ECommandNumber_CheckDownloadNotificationStatus || cmdItem.CommandNumber == ECommandNumber.ECommandNumber_CheckDownloadNotificationStatusUpdate )
                {

                    
                    try
                    {
                        // A duplicate key makes Add throw, and returning here adds no row and
                        // leaves the counters untouched.
                        m_itemsInNotificationsList.Add(((HistoryData)msg.CommandItem.Object).Key, (HistoryData)msg.CommandItem.Object);
                    }
                    catch (Exception ee)
                    {

                        return;
                    }
                    this.UpdateCounters(cmdItem,"add", out count);
                    itemDescArray[0] = count;
                    msg.Name = itemDescArray[0];
                    // The old notification row is removed so the new one replaces it, leaving one
                    // row with this key.
                    this.RemoveItem(ECommandNumber.ECommandNumber_CheckDownloadNotificationStatus);

                }
                
                /*--nodes in the middle go here--*/
                CommandItem btnCmdItem = msg.CommandItem;

                int columnHeaderHeight = m_item.VirtualHeight ;                
                // Rows are placed by insertion count: with height 19, the third call places its
                // row at y 38.
                int cur_Y = m_itemCount * columnHeaderHeight;
                m_itemCount++;

                /*--create an item--*/
                VirtualItem vitem = new VirtualItem(this, cur_Y, ref m_item, cmdItem);

                vitem.VirtualWidth = this.DisplayRectangle.Width;
              vitem.Tag = msg;
              // The Tag holds the message for clicks and relabelling, and ItemKey is what
              // FindItemWithKey matches.
              vitem.ItemKey = cmdItem.CommandNumber.ToString();

                vitem.VirtualHeight = columnHeaderHeight;

                m_controls.Add(vitem);
                // Total scroll height grows by one row plus the template's top and bottom margins.
                m_virtualHeight += m_item.VirtualHeight + m_item.SkinObject.TopMarginal + m_item.SkinObject.BottomMarginal;

                vitem.CommandEvent += item_CommandEvent;

                List<CommandItem> cmdItemList = new List<CommandItem>();
                CommandItem cmd = new CommandItem(ECommandNumber.ECommandNumber_GetDiscInfoReady);
                cmd.Object = "";
                cmdItemList.Add(cmd);

                CommandItem count_CmdItem = new CommandItem();
                count_CmdItem.Object = m_itemCount.ToString();
                cmdItemList.Add(count_CmdItem);
            }
        }

       
        /// <summary>
        /// rescale the controls according to the window's size
        /// </summary>
        protected void ScaleControls()
        {
           
            if (m_item != null)
            {
                // The button (control 1) sits against the right edge minus its width and right
                // margin, and the text (control 0) gets the rest. Example: client width 400,
                // button 60 and margin 20 put the button at x 320 with text width 320.
                SkinControl sControl = m_item.Controls[1];         
                m_item.Controls[1].PositionX = this.ClientRectangle.Right - sControl.VirtualWidth  -sControl.SkinObject.RightMarginal ;
 
                m_item.Controls[0].VirtualWidth = this.ClientRectangle.Width - sControl.VirtualWidth -sControl.SkinObject.RightMarginal;    
              }
        }

        private bool FindItemWithKey(VirtualItem item)
        {
            try
            {
              // Keys are compared as strings; any exception, such as a null ItemKey, counts as no
              // match.
              if(item.ItemKey.ToString().Equals(m_keyToFind.ToString() ))
              {
                  return true;
              }
            return false;
            }
            catch
            {
                return false;
            }
        }


        #region Common Methods

        /// <summary>
        /// Initiatate Copy To Device Operation
        /// </summary>
        /// <param name="msg">Info of the item to be copied to Device</param>
        private void TransferFileToDevice(NotificationMessage msg)
        {
            try
            {
                FileTransferManager filetransfer = new FileTransferManager(m_skinOptions.MainForm);
                HistoryData data = (HistoryData)msg.CommandItem.Object;
                // The message's item is replaced by the last entry enumerated from the tracked
                // dictionary, and that entry decides the kind of transfer.
                foreach (KeyValuePair <string, HistoryData> keyValuePair in this.m_itemsInNotificationsList)
                {
                    data = keyValuePair.Value;
                }
                  // Multiple-file and dependency items are sent as key lists in engine commands;
                  // other items become a single PC-to-device file transfer from their first PC
                  // path.
                  if(data.IsMultipleFilesItem)
                  {
                      List<string> keylist = new List<string>();
                      keylist.Add(data.Key);
                      CommandItem cmdItemMultiple = new CommandItem(ECommandNumber.ECommandNumber_DownloadMultipleFiles);
                      cmdItemMultiple.Object = keylist;
                      m_skinOptions.MainForm.EnqueueCommand(cmdItemMultiple);

                  }
                else if (data.IsDependencyItem)
                  {
                      List<string> keylist = new List<string>();
                      keylist.Add(data.Key);
                      CommandItem cmdItemDependancy = new CommandItem(ECommandNumber.ECommandNumber_CopyFileToDevice);
                      cmdItemDependancy.Object = keylist;
                      m_skinOptions.MainForm.EnqueueCommand(cmdItemDependancy);

                  }
                 
                  else
                  {
                      FileTransferInfo fileTransferInfo = new FileTransferInfo();
                      fileTransferInfo.Direction = EFileTransferDirection.EPCToDevice;
                      fileTransferInfo.SourceFile = data.AbsolutePCPaths[0];
                      fileTransferInfo.ContentType = data.ContentType; 
                      fileTransferInfo.MIMEType = data.Mime;
                      fileTransferInfo.DeliveryMIME = data.DeliveryMime;
                      fileTransferInfo.UserData = data.Key;

                      fileTransferInfo.RightsObjects = data.RightsObjects;

                      if (ESpecialContent.MOSS == data.SpecialContent)
                      {
                          // MOSS content is marked for direct mobile client update.
                          fileTransferInfo.DirectMobileClientUpdate = true;
                      }
                      // Transfer ItemLocation
                      filetransfer.TransferLocation(fileTransferInfo);
                      filetransfer.Add(fileTransferInfo);
                     if (m_skinOptions != null && filetransfer.Count > 0)
                     {
                          // A single queued file is set as an option before Send.
                          if (1 == filetransfer.Count)
                          {
                              filetransfer.SetAsOption();
                          }
                            filetransfer.Send();  
                      }
                  }
                

            }
            catch (Exception ex)
            {
                // Rethrown to item_CommandEvent, whose catch swallows it after ClearNotification
                // has been skipped.
                throw;
            }

        }
        

        /// <summary>
        /// update the number counter for downloadable contents on pc
        /// </summary>
        /// <param name="cmdItem"></param>
        private AldavoError UpdateCounters(CommandItem cmdItem, string type, out string message)
        {
            AldavoError err = AldavoError.ALDAVO_ERROR_OK;
            NotificationMessage msg = (NotificationMessage)cmdItem.Object;
            // The type is matched by string value; filters other than the two shown leave the
            // counters unchanged, but the text is still rebuilt.
            switch (((HistoryData)msg.CommandItem.Object).ContentFilter)
            {
                case EContentFilter.CopyToDevice:
                    if ("add" == type)
                    { 
                        m_copyToDeviceCount++; 
                    }
                    else if ("remove" == type)
                    {
                        m_copyToDeviceCount--;
                    }
                    break;
                case EContentFilter.LaunchFromPC:
                    if ("add" == type)
                    {
                        m_launchFromPC++;
                     }
                    else if ("remove" == type)
                    {
                        m_launchFromPC--;
                    }
                    break;
            }
    
        // Sum above 1 uses the plural string, exactly 1 the singular string, and zero or below
        // removes the row and returns ALDAVO_PROGRESS with an empty message. Example: copy 2 and
        // launch 1, then removing a launch-from-PC item leaves 2 and the plural text.
        if ((m_copyToDeviceCount + m_launchFromPC) > 1 )
            {
                //#BRANDING1924
                message = String.Format(m_parent.GetMainForm().Lang.GetString("Notification.NewItemsPC"),(m_copyToDeviceCount + m_launchFromPC ));
            }
            else if ((m_copyToDeviceCount + m_launchFromPC) == 1) 
            {
                message = String.Format(m_parent.GetMainForm().Lang.GetString("Notification.NewItemPC"), (m_copyToDeviceCount + m_launchFromPC));
    
            }
            else 
            {
                this.RemoveItem(ECommandNumber.ECommandNumber_CheckDownloadNotificationStatus);
                this.Invalidate();
                this.Update();
                message = "";
                err = AldavoError.ALDAVO_PROGRESS;
            }
       
        return err;
        }


        /// <summary>
        /// Same counting and text rules, starting from a HistoryData; ClearHistoryItem uses this
        /// overload.
        /// </summary>
        private AldavoError UpdateCounters(HistoryData historyData, string type, out string message)
        {
            AldavoError err = AldavoError.ALDAVO_ERROR_OK;
          
            switch (historyData.ContentFilter)
            {
                case EContentFilter.CopyToDevice:
                    if ("add" == type)
                    { 
                        m_copyToDeviceCount++; 
                    }
                    else if ("remove" == type)
                    {
                        m_copyToDeviceCount--;
                    }
                    break;
                case EContentFilter.LaunchFromPC:
                    if ("add" == type)
                    {
                        m_launchFromPC++;
                     }
                    else if ("remove" == type)
                    {
                        m_launchFromPC--;
                    }
                    break;
            }
    
        if ((m_copyToDeviceCount + m_launchFromPC) > 1 )
            {
                //#BRANDING1924
                message = String.Format(m_parent.GetMainForm().Lang.GetString("Notification.NewItemsPC"),(m_copyToDeviceCount + m_launchFromPC ));
            }
            else if ((m_copyToDeviceCount + m_launchFromPC) == 1) 
            {
                message = String.Format(m_parent.GetMainForm().Lang.GetString("Notification.NewItemPC"), (m_copyToDeviceCount + m_launchFromPC));
    
            }
            else 
            {
                this.RemoveItem(ECommandNumber.ECommandNumber_CheckDownloadNotificationStatus);
                this.Invalidate();
                this.Update();
                message = "";
                err = AldavoError.ALDAVO_PROGRESS;
            }
       
        return err;
        }

		private void ClearNotification(NotificationMessage msg)
        {
            HistoryData data = (HistoryData)msg.CommandItem.Object;
            CommandItem cmd = new CommandItem(ECommandNumber.ECommandNumber_ClearDownloadNotification);
            string[] tmpCmdObject = new string[1];
            // The first tracked key goes into both Object and Object2 of the
            // ClearDownloadNotification command.
            m_itemsInNotificationsList.Keys.CopyTo(tmpCmdObject,0);
            cmd.Object = tmpCmdObject [0];
            cmd.Object2 = tmpCmdObject[0];
            m_skinOptions.MainForm.EnqueueCommand(cmd);
            // All tracked keys are dropped, but only the counter for this item's filter is
            // decremented, and the row text is not refreshed here.
            m_itemsInNotificationsList.Clear();
            switch (data.ContentFilter)
            {
                case EContentFilter.CopyToDevice:
                    m_copyToDeviceCount--;
                    break;
                case EContentFilter.LaunchFromPC:
                    m_launchFromPC--;
                    break;
                default:
                    break;
            }
         }
        #endregion Common Methods
        #endregion  Overridden functions for skin object group
    }

}
