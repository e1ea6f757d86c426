using System;
using System.Collections.Generic;
using System.Windows.Forms;
using JalroTor;
using Aldavo.Common.DataTypes.PurchaseSync;
using Aldavo.Common.Queueing;
using Common;
using Aldavo.Common;

namespace JalroTor
{
    public abstract class HistoryListManagerBase : IHistoryListManager
    {
        protected HistoryData historyData;
        protected SkinListViewNew skinListView;
        protected ListViewCommandManager commandGenerator;

        public HistoryListManagerBase(SkinListViewNew aSkinListView)
        {
            skinListView = aSkinListView;
            commandGenerator = new ListViewCommandManager(skinListView.CurrentLocalizationProvider);
        }
        public virtual AldavoError Update(Dictionary<EContentFilter, List<HistoryData>> historyDataDic)
        {
            AldavoError err = AldavoError.ENoError;
            skinListView.ClearList();
            skinListView.UpdateList();

            List<HistoryData> updateList = skinListView.SelectHistoryDataList(historyDataDic);

            foreach (HistoryData item in updateList)
            {
                AddHistoryItem(item);
            }


            return err;

        }

        public virtual AldavoError Update(HistoryData aHistoryData)
        {
            AldavoError err = AldavoError.ENoError;

            historyData = aHistoryData;

            switch (historyData.UpdateType)
            {
                case EUpdateType.EAddDependency:
                    err = AddDependency();
                    break;

                case EUpdateType.EAddNewDownloadFile:
                    err = AddDownloadFile();
                    break;

                case EUpdateType.EAddNewInstallationDetail:
                    err = AddInstallationDetail();
                    break;

                case EUpdateType.EAddNewMultipleFile:
                    err = AddMultipleFile();
                    break;

                case EUpdateType.EDownloadAgainFailed:
                    err = DownloadAgainFailed();
                    break;

                case EUpdateType.EDownloadFileRemoved:
                    err = FileRemovedFromDevice();
                    break;

                case EUpdateType.EInitialAdd:
                    err = InitialAdd();
                    break;

                case EUpdateType.ENotificationFlagCleared:
                    err = NotificationFlagCleared();
                    break;

                case EUpdateType.ERemoveDownloadFile:
                    err = RemoveDownloadFile();
                    break;

                case EUpdateType.ERemoveInstallationDetail:
                    err = RemoveInstallationDetail();
                    break;

                case EUpdateType.ERenameDownloadFile:
                    err = RenameDownloadFile();
                    break;

                default:
                    err = AldavoError.EInvalidArgument;
                    break;
            }


            return err;
        }

        protected virtual AldavoError AddDependency()
        {
            return AldavoError.ENotImplemented;
        }

        protected virtual AldavoError InitialAdd()
        {
            return AldavoError.ENotImplemented;
        }

        protected virtual AldavoError AddInstallationDetail()
        {
            return AldavoError.ENotImplemented;
        }

        protected virtual AldavoError AddMultipleFile()
        {
            return AldavoError.ENotImplemented;
        }

        protected virtual AldavoError AddDownloadFile()
        {
            return AddHistoryItem(historyData);
        }

        protected virtual AldavoError DownloadAgainFailed()
        {
            return AldavoError.ENotImplemented;
        }

        protected virtual AldavoError NotificationFlagCleared()
        {
            return RemoveFromNotificationsList();
        }

        protected virtual AldavoError RemoveDownloadFile()
        {
            AldavoError err = AldavoError.ENoError;
            err = RemoveFromNotificationsList();
            // Find and remove from MyDownloads
            skinListView.RemoveItem(FindFromList());
            return err;
        }

        protected virtual AldavoError RemoveFromNotificationsList()
        {
            AldavoError err = AldavoError.ENoError;
            // Find and remove from notifications
            skinListView.RemoveNotification(FindFromNotificationsList());
            return err;
        }

        protected virtual AldavoError FileRemovedFromDevice()
        {
            AldavoError err = AldavoError.ENoError;
            skinListView.SetButtonVisible(ECommandNumber.EBUY, false, historyData);
            return err;
        }

        protected virtual AldavoError AddHistoryItem(HistoryData aHistoryData)
        {
            return AldavoError.ENotImplemented;
        }

        protected virtual AldavoError ReplaceItemData(Object data)
        {
            return AldavoError.ENotImplemented;
        }

        protected virtual AldavoError RenameDownloadFile()
        {
            return AldavoError.ENotImplemented;
        }

        protected virtual AldavoError RemoveInstallationDetail()
        {
            return AldavoError.ENotImplemented;
        }

        protected VirtualItem FindFromNotificationsList()
        {
            return skinListView.NotificationItems.Find(FindHistoryListItem);
        }

        protected VirtualItem FindFromList()
        {
            return skinListView.ListViewItems.Find(FindHistoryListItem);
        }

        protected bool FindHistoryListItem(VirtualItem item)
        {
            try
            {
                if (item.DataTag == null)
                {
                    return false;
                }
                if (((HistoryData)item.DataTag).Key.Equals(historyData.Key))
                {
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        protected global::Common.CommandItem CreateCommandItem(ECommandNumber aCommandNumber, string aKey)
        {
            return commandGenerator.Create(aCommandNumber, aKey);
        }
    }

    public class MobilePCListViewManager : HistoryListManagerBase
    {
        public MobilePCListViewManager(SkinListViewNew aSkinListView)
            : base(aSkinListView)
        {
        }

        protected override AldavoError AddHistoryItem(Aldavo.Common.DataTypes.PurchaseSync.HistoryData aHistoryData)
        {
            AldavoError err = AldavoError.ENoError;
            if (aHistoryData.ContentFilter != EContentFilter.EMobilePC)
            {
                return AldavoError.ENoError;
            }

            List<global::Common.CommandItem> cmdlist = new List<global::Common.CommandItem>();


            err = skinListView.AddListViewItem(aHistoryData.AbsolutePCPaths, cmdlist, aHistoryData);

            cmdlist.Clear();
            cmdlist.Add(CreateCommandItem(ECommandNumber.EViewDownloadDetail, aHistoryData.Key));

            err = skinListView.AddNotificationItem(cmdlist, aHistoryData);

            return err;
        }

    }
}
