/*
 * Shows download history in a skinned list view, pairing each history entry with a main row and a
 * notification row. HistoryListViewManager turns history events from its base class into list
 * operations: adding rows with Manage and Download again buttons, rebinding row data, and
 * adjusting button visibility. HistoryListView sets up localized fixed-width columns and creates
 * the manager once the list is initialized. It also translates selected cells through the
 * localizer and decides which buttons each entry shows.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Aldavo.Common.DataTypes.PurchaseSync;
using System.Windows.Forms;
using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.Queueing;
using Common;

namespace JalroTor
{
    public class HistoryListViewManager : HistoryListManagerBase
    {
        public HistoryListViewManager(SkinListViewNew aSkinListView)
            : base(aSkinListView)
        {
        }

        protected override AldavoError AddHistoryItem(HistoryData aHistoryData)
        {
            AldavoError err = AldavoError.ENoError;
            // The same list is reused. It first holds the main row's two buttons, then is cleared
            // and refilled with the single button of the notification row.
            List<CommandItem> buttons = new List<CommandItem>();       // buttons to add
            buttons.Add(CreateCommandItem(ECommandNumber.EManageCmd, aHistoryData.Key));         // manage button
            buttons.Add(CreateCommandItem(ECommandNumber.EDownloadAgainCmd, aHistoryData.Key));         // download again button

            err = skinListView.AddListViewItem(buttons, aHistoryData);
            buttons.Clear();
            buttons.Add(CreateCommandItem(ECommandNumber.EClearNotificationFlagCmd, aHistoryData.Key));
            // err is overwritten here, so only the notification row's result is returned.
            err = skinListView.AddNotificationItem(buttons, aHistoryData);

            skinListView.SetButtonVisible(aHistoryData); // maybe better to move to GUI independent part

            return err;
        }

        protected override AldavoError DownloadAgainFailed()
        {
            AldavoError err = AldavoError.ENoError;
            // After a failed download the entry offers Download again instead of Manage.
            // historyData is the entry the base class is currently handling.
            skinListView.SetButtonVisible(ECommandNumber.EManageCmd, false, historyData);
            skinListView.SetButtonVisible(ECommandNumber.EDownloadAgainCmd, true, historyData);
            return err;
        }

        protected override AldavoError AddDownloadFile()
        {
            return ReplaceItemData(historyData);
        }

        protected override AldavoError InitialAdd()
        {
            return AddHistoryItem(historyData);
        }

        protected override AldavoError RemoveDownloadFile()
        {
            AldavoError err = AldavoError.ENoError;
            // ReplaceItemData always returns ENoError, so the result of removing the notification
            // is overwritten and this method reports success.
            err = RemoveFromNotificationsList();
            err = ReplaceItemData(historyData);
            return err;
        }

        protected override AldavoError ReplaceItemData(object data)
        {
            List<CommandItem> NotificationButtons = new List<CommandItem>();
            // The cast throws if data is not a HistoryData.
            HistoryData tempHistory = (HistoryData)data;
            // Rebinds the row found by FindFromList to the new data, then adds a notification row
            // with a Clear button and recomputes button visibility.
            skinListView.ReplaceItemData(FindFromList(), tempHistory);
            NotificationButtons.Add(CreateCommandItem(ECommandNumber.EClearNotificationFlagCmd, tempHistory.Key));
            // do the adding of notification here
            skinListView.AddNotificationItem(NotificationButtons, tempHistory);
            skinListView.SetButtonVisible(tempHistory);
            return AldavoError.ENoError;
        }
    }

    public class HistoryListView : SkinListViewNew
    {
        #region Fields
        private HistoryTabPage m_parent = null;
        /// <summary>
        /// Fixed pixel widths by column index. InitializeColumns reads one entry per column, so no
        /// more than seven columns can be added.
        /// </summary>
        int[] m_initialColumnWidths = new int[] { 200, 100, 40, 100, 110, 10, 10 };
        #endregion

        #region Constructors

        public HistoryListView(HistoryTabPage parent)
            : base(parent)
        {
            m_parent = parent;
            m_bIsNotificationsList = true;
        }


        // Destructor
        ~HistoryListView()
        {
        }
        #endregion

        #region Methods
        public override AldavoError Initialize()
        {
            AldavoError err = 0;
            LocalizationProvider lp = m_skinOptions.MainForm.Lang;

            string[] columnTexts =
			{
				lp.GetString ("Column.Name"),
				lp.GetString ("Column.ContentType"),
				lp.GetString ("Column.Price"),
				lp.GetString ("Column.DownloadedWith"),
				lp.GetString ("Column.DateDownloaded")
			};

            Initialize(false, columnTexts, 712, true);

            // The manager is created after the list is set up and keeps this view for all later
            // row operations.
            historyListManager = new HistoryListViewManager(this);

            return err;
        }

        protected override string[] HistoryDataToArray(Aldavo.Common.DataTypes.PurchaseSync.HistoryData aHistoryData)
        {
            string[] arrayItems = aHistoryData.ToArray();
            // Cells 1 and 3 hold localization keys rather than display text. In column order these
            // are the content type and the downloaded-with column.
            arrayItems[1] = m_locProvider.GetString(arrayItems[1]);
            arrayItems[3] = m_locProvider.GetString(arrayItems[3]);
            return arrayItems;
        }

        public override AldavoError AddNotificationItem(string[] itemTexts, List<CommandItem> buttons, HistoryData aHistoryData)
        {
            AldavoError err = AldavoError.EOperationFailed;

            // Only EOperationFailed counts as failure here. Any other code lets the tagging and
            // the preview request go ahead.
            err = AddNotificationItem(aHistoryData.AbsolutePCPaths, itemTexts, buttons);

            if (err != AldavoError.EOperationFailed)
            {
                // The new row is the last one in the notifications list, so the history data is
                // attached to the item at Count - 1.
                m_notificationsList.Items[m_notificationsList.Items.Count - 1].DataTag = aHistoryData;

                if (aHistoryData.IsProtected)
                {
                    m_notificationsList.Items[m_notificationsList.Items.Count - 1].EnableOverlayIcon(1);   // just some icon ID
                }

                // Requests a preview icon for this entry. The message carries an overlay-enable
                // command aimed at the taskbar, with the history data attached.
                NotificationMessage data = new NotificationMessage();
                data.CommandItem = new CommandItem(ECommandNumber.EIconOverlayEnable);
                data.MessageType = NotificationMessageType.ETaskbar;
                data.CommandItem.Object = aHistoryData;
                SendCommand(ECommandNumber.EGetPreviewIcon, data, aHistoryData);
            }

            return err;
        }

        public override void UpdateList()
        {
        }

        protected override AldavoError InitializeColumns(string[] columnTexts, bool hasButtons)
        {
            int nofColumns = columnTexts.Length;
            int nofColumnsToRecalculate = nofColumns;

            if (hasButtons)
            {
                nofColumnsToRecalculate++;
            }

            m_avgColumnWidth = (m_initialWidth - m_skinOptions.LeftMarginal - m_skinOptions.RightMarginal) / nofColumnsToRecalculate;
            m_usedWidth = 0;
            for (int i = 0; i < nofColumns; i++)
            {
                // Each column takes its width from m_initialColumnWidths by index, for example 200
                // for the name column and 100 for the content type column.
                m_avgColumnWidth = m_initialColumnWidths[i];
                m_columnHeader.AvgColumnWidth = m_avgColumnWidth;
                AddColumn(columnTexts[i], i);
            }

            return AldavoError.ENoError;
        }

        /// <summary>
        /// Download again follows the entry's own flag. Manage is shown whenever the content is on
        /// the PC. Otherwise it is shown only when there is no active device or the device is
        /// connected, the entry is mobile content, and that content is on the phone. Example: with
        /// a connected device, ContentInPC false and the content present on the phone, Manage is
        /// visible; the same entry with the device disconnected hides it.
        /// </summary>
        public override void SetButtonVisible(HistoryData historyData)
        {        
            IDevice activeDevice = m_skinOptions.MainForm.ActiveDevice;

            m_list.SetButtonVisible(ECommandNumber.EDownloadAgainCmd, historyData.DownloadAgainButton, historyData);

            // A null active device takes the else branch, just as a connected one does.
            if (activeDevice != null && !activeDevice.IsConnected)
            {
                if (historyData.ContentInPC)
                {
                    m_list.SetButtonVisible(ECommandNumber.EManageCmd, true, historyData);
                }
                else
                {
                    m_list.SetButtonVisible(ECommandNumber.EManageCmd, false, historyData);
                }
            }
            else
            {
                if (historyData.ContentInPC)
                {
                    m_list.SetButtonVisible(ECommandNumber.EManageCmd, true, historyData);
                }
                else
                {
                    if (historyData.ContentFilter == EContentFilter.EMobileContent)
                    {
                        if (historyData.ContentInMobile)
                        {
                            m_list.SetButtonVisible(ECommandNumber.EManageCmd, true, historyData);
                        }
                        else
                        {
                            m_list.SetButtonVisible(ECommandNumber.EManageCmd, false, historyData);
                        }
                    }
                    else
                    {
                        m_list.SetButtonVisible(ECommandNumber.EManageCmd, false, historyData);
                    }
                }
            }

        }
        #endregion

    }
}
