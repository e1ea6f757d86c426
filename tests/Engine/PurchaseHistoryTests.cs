using System.Collections.Generic;
using System.IO;
using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.DataTypes.Preminet20;
using Aldavo.Common.DataTypes.PurchaseSync;
using Aldavo.Common.Queueing;
using Common;
using Xunit;

namespace JalroTor.Tests.Engine
{
    public class PurchaseHistoryTests : System.IDisposable
    {
        private readonly EngineHarness m_engine = new EngineHarness(SamplePhones.Nokia6300);
        private readonly LocalHttpServer m_server = new LocalHttpServer();

        public PurchaseHistoryTests()
        {
            m_engine.ActivatePhone();
        }

        public void Dispose()
        {
            m_engine.Dispose();
            m_server.Dispose();
        }

        private static CatalogNode FreeItem(string uri, string target)
        {
            Catalog20 catalog = new Catalog20("urn:store");
            catalog.Entities = new Dictionary<string, Entity>();
            DataEntity entity = new DataEntity();
            entity.Id = "tune-1";
            entity.Name = "Tune";
            entity.Details.Add("0", new Detail { Identifier = "target", Value = target });
            entity.PurchaseOptions.Add("0", new PurchaseOption { Name = "Free", DownloadDetails = new ExtendedDownload { UriAddress = uri } });
            catalog.Entities.Add(entity.Id, entity);
            return new CatalogNode { Key = entity.Id, Catalog = catalog };
        }

        private Dictionary<EContentFilter, List<HistoryData>> Query()
        {
            int answers = EngineHarness.Count(m_engine.Ui, ECommandNumber.QueryPurchaseHistory);
            m_engine.Send(ECommandNumber.QueryPurchaseHistory);
            return (Dictionary<EContentFilter, List<HistoryData>>)EngineHarness.WaitFor(m_engine.Ui, ECommandNumber.QueryPurchaseHistory, null, answers + 1).Object;
        }

        private void WaitForUpdate(EUpdateType type, int nth = 1)
        {
            EngineHarness.WaitFor(m_engine.Ui, ECommandNumber.PurchaseHistoryItemUpdated, s => ((HistoryData)s.Object).UpdateType == type, nth);
        }

        private HistoryData RecordFreeItem(string target)
        {
            string uri = m_server.Add("/content/tune.mid", "audio/midi", new byte[] { 77, 84, 104, 100 });
            m_engine.Send(ECommandNumber.AddPurchaseToHistory, FreeItem(uri, target));
            Seen done = EngineHarness.WaitFor(m_engine.Ui, ECommandNumber.PurchaseDownloadCompleted);
            Assert.Equal(EDownloadStatus.OK, ((FileDownload)done.Object).DownloadStatus);
            WaitForUpdate(EUpdateType.AddDownloadFile);
            return Assert.Single(Query()[EContentFilter.NotDefined]);
        }

        [Fact]
        public void FreePurchaseIsRecordedDownloadedAndListed()
        {
            Assert.Empty(Query()[EContentFilter.NotDefined]);

            HistoryData item = RecordFreeItem("PC");

            string file = Path.Combine(Folders.GetDownloadsFolder(m_engine.Settings, m_engine.Device), "tune.mid");
            Assert.Equal(new[] { file }, item.AbsolutePCPaths);
            Assert.True(File.Exists(file));
            Assert.Equal("Tune", item.Name);
            Assert.True(item.NotificationFlag);
            Assert.Equal(item.Key, Assert.Single(Query()[EContentFilter.PCContent]).Key);
            Assert.Empty(Query()[EContentFilter.MobileContent]);
        }

        [Fact]
        public void DownloadAgainFetchesTheItemAgain()
        {
            HistoryData item = RecordFreeItem("terminal");
            Assert.Equal(item.Key, Assert.Single(Query()[EContentFilter.MobileContent]).Key);

            m_engine.Send(ECommandNumber.DownloadAgain, null, item.Key);

            EngineHarness.WaitFor(m_engine.Server, ECommandNumber.Download, null, 2);
            EngineHarness.WaitFor(m_engine.Ui, ECommandNumber.PurchaseDownloadCompleted, null, 2);
        }

        [Fact]
        public void ClearingTheNotificationFlagIsRecordedAndAnnounced()
        {
            HistoryData item = RecordFreeItem("PC");

            m_engine.Send(ECommandNumber.ClearNotificationFlag, null, item.Key);

            Seen updated = EngineHarness.WaitFor(m_engine.Ui, ECommandNumber.PurchaseHistoryItemUpdated,
                s => ((HistoryData)s.Object).UpdateType == EUpdateType.NotificationFlagCleared);
            Assert.False(((HistoryData)updated.Object).NotificationFlag);
            Assert.False(Assert.Single(Query()[EContentFilter.NotDefined]).NotificationFlag);
        }

        [Fact]
        public void FilesDeletedOnThePcUpdateTheHistory()
        {
            HistoryData item = RecordFreeItem("PC");

            // deleted in the downloads folder (seen by the purchase sync's file watcher)
            File.Delete(item.AbsolutePCPaths[0]);
            WaitForUpdate(EUpdateType.RemoveDownloadFile);

            // deleted from My Downloads
            m_engine.Send(ECommandNumber.DeletePCFile, null, item.Key);
            WaitForUpdate(EUpdateType.RemoveDownloadFile, 2);
        }

        [Fact]
        public void TransfersAndRemovalsOnThePhoneUpdateTheHistory()
        {
            HistoryData item = RecordFreeItem("terminal");
            BaseFileTransferInfo transfer = new BaseFileTransferInfo();
            transfer.UserData = item.Key;
            transfer.Direction = EFileTransferDirection.ToDevice;
            transfer.Action = EFileTransferAction.CopyOnly;
            transfer.SourceFile = item.AbsolutePCPaths[0];
            transfer.TargetLocation = "\\\\C:\\Sounds\\Digital\\";

            m_engine.Send(ECommandNumber.TransferFile, new List<BaseFileTransferInfo> { transfer });
            EngineHarness.WaitFor(m_engine.Ui, ECommandNumber.PurchaseHistoryItemUpdated,
                s => ((HistoryData)s.Object).UpdateType == EUpdateType.NotificationFlagCleared && ((HistoryData)s.Object).ContentInMobile);

            m_engine.Send(ECommandNumber.DeleteFile, new List<DeleteFileInfo> { new DeleteFileInfo { FileName = "C:\\Sounds\\Digital\\tune.mid" } });
            WaitForUpdate(EUpdateType.FileRemovedFromDevice);
            Assert.False(Assert.Single(Query()[EContentFilter.NotDefined]).ContentInMobile);
        }

        [Fact]
        public void ClientUpdateIsRecordedAndDownloaded()
        {
            string uri = m_server.Add("/updates/client.exe", "application/octet-stream", new byte[] { 77, 90 });
            Aldavo.Common.DataTypes.Configuration10.Action update = new Aldavo.Common.DataTypes.Configuration10.Action();
            update.Target = "pcclient";
            update.UpdateDetails = new Aldavo.Common.DataTypes.Configuration10.UpdateDetails { Id = "7", Uri = uri, Version = "6.2.1" };

            m_engine.Send(ECommandNumber.ClientUpdate, update, "Nokia Download! 6.2.1");

            WaitForUpdate(EUpdateType.AddDownloadFile);
            HistoryData item = Assert.Single(Query()[EContentFilter.PCContent]);
            Assert.Equal("Nokia Download! 6.2.1", item.Name);
            Assert.Equal("6.2.1", item.Version);
            Assert.Equal(ESpecialContent.PCClient, item.SpecialContent);
        }

        [Fact]
        public void ArgumentsOfTheWrongKindComeBackAsErrors()
        {
            m_engine.Send(ECommandNumber.DownloadAgain);
            Assert.Equal(AldavoError.ObjectNull, EngineHarness.WaitFor(m_engine.Ui, ECommandNumber.DownloadAgain).ErrorCode);

            m_engine.Send(ECommandNumber.ClientUpdate, "not an action");
            Assert.Equal(AldavoError.ExceptionError, EngineHarness.WaitFor(m_engine.Ui, ECommandNumber.ClientUpdate).ErrorCode);
        }
    }
}
