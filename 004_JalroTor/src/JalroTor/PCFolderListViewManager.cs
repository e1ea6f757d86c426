/*
 * Fills a history list view with only the items stored on the device content filter. It gives each
 * one a list row with open-folder and delete-from-PC commands, plus a notification item with a
 * details command. Other history entries are skipped and count as success.
 */
using System.Collections.Generic;
using Common;
using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.DataTypes.PurchaseSync;
using Aldavo.Common.Queueing;

namespace JalroTor
{
    public class PCFolderListViewManager : HistoryListManagerBase
    {
        public PCFolderListViewManager(SkinListViewNew aSkinListView)
            : base(aSkinListView)
        {
        }

        protected override AldavoError AddHistoryItem(HistoryData aHistoryData)
        {
            List<CommandItem> _cmdItems;
            AldavoError _state = AldavoError.ALDAVO_ERROR_OK;

            if (aHistoryData.ContentFilter != EContentFilter.EContentFilterInDevice)
                return AldavoError.ALDAVO_ERROR_OK;

            // One command list is reused: it is filled for the row, cleared, then refilled for the
            // notification. The returned status is the one from the notification add.
            _cmdItems = new List<CommandItem>();

            _cmdItems.Add(CreateCommandItem(ECommandNumber.ECommandOpenContainingFolder, aHistoryData.Key));
            _cmdItems.Add(CreateCommandItem(ECommandNumber.ECommandDeleteContentFromPC, aHistoryData.Key));

            _state = this.skinListView.AddListViewItem(aHistoryData.AbsolutePCPaths, _cmdItems, aHistoryData);

            _cmdItems.Clear();
            _cmdItems.Add(CreateCommandItem(ECommandNumber.ECommandDetails, aHistoryData.Key));

            _state = this.skinListView.AddNotificationItem(_cmdItems, aHistoryData);
            this.skinListView.SetButtonVisible(aHistoryData);

            return _state;
        }
    }
}
