using System.Collections.Generic;
using Aldavo.Common;
using Aldavo.Common.DataTypes.PurchaseSync;

namespace JalroTor
{
    public interface IHistoryListManager
    {
        AldavoError Update(Dictionary<EContentFilter, List<HistoryData>> historyDataDic);
        AldavoError Update(HistoryData historyData);
    }

    interface IListViewUpdate
    {
        void UpdateProcessingMode(bool bEnable);
        void UpdateData(object aData);
    }

    public interface IPCContentInformation
    {
        string DownloadedFolder();
        string GuidesAndManualsFolder();
    }
}
