using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.DataTypes.Configuration10;
using Aldavo.Common.DataTypes.Preminet20;
using Aldavo.Common.Queueing;
using Aldavo.Protocol.Preminet20;
using Common;
using JalroTor.Tests.Engine;
using Xunit;

namespace JalroTor.Tests.ServerComm
{
    /// <summary>
    /// The server jobs, through the Engine, the plugins, ServerComm and the store-server stand-in.
    /// </summary>
    public class ServerCommTests : System.IDisposable
    {
        private readonly EngineHarness m_engine = new EngineHarness(SamplePhones.NokiaN95);

        public ServerCommTests()
        {
            m_engine.ActivatePhone();
        }

        public void Dispose()
        {
            m_engine.Dispose();
        }

        private Seen Ask(ECommandNumber command, object data = null, object data2 = null)
        {
            int before = EngineHarness.Count(m_engine.Ui, command, s => s.Response);
            m_engine.Send(command, data, data2);
            return EngineHarness.WaitFor(m_engine.Ui, command, s => s.Response, before + 1);
        }

        private ConfigurationResponse Configuration()
        {
            Seen answer = Ask(ECommandNumber.SCGetCatalogs);
            Assert.Equal(AldavoError.OK, answer.ErrorCode);
            return (ConfigurationResponse)answer.Object;
        }

        private Catalog20 Browse(ICatalogBrowse catalog, CatalogNode node = null)
        {
            Seen answer = Ask(ECommandNumber.SCBrowseCatalogChildNodes, catalog, node);
            Assert.Equal(AldavoError.OK, answer.ErrorCode);
            return (Catalog20)answer.Object;
        }

        private Catalog20 Games()
        {
            return Browse(Configuration().ClientConfiguration.Catalogs["store.example_games"]);
        }

        private static CatalogNode Node(Catalog20 catalog, string id)
        {
            return catalog.EntityRefs[id];
        }

        private static Dictionary<string, PurchaseEntity> Purchase(CatalogNode node)
        {
            DataEntity entity = node.GetEntity();
            return new Dictionary<string, PurchaseEntity> { { entity.Id, new PurchaseEntity { Id = entity.Id, Timestamp = entity.Timestamp, PurchaseOptionId = entity.PurchaseOptions["0"].Id } } };
        }

        private IPaymentMethods PaymentMethods(CatalogNode node, string method)
        {
            Seen answer = Ask(ECommandNumber.SCGetPaymentMethods, node, Purchase(node));
            Assert.Equal(AldavoError.OK, answer.ErrorCode);
            IPaymentMethods methods = ((Dictionary<string, IPaymentMethods>)answer.Object)[method];
            methods.PaymentMethod = method;
            return methods;
        }

        [Fact]
        public void ConfigurationBringsCatalogsAndThePcClientsSettings()
        {
            ConfigurationResponse configuration = Configuration();

            Assert.Equal(new[] { "store.example_games", "store.example_personalise" }, configuration.ClientConfiguration.Catalogs.Keys.OrderBy(k => k));
            PCClientConfiguration pc = configuration.ClientConfiguration.PCClientConfiguration;
            Assert.Equal(m_engine.Store.BaseUri + "store", pc.PCConfigurationCatalogs["download"].UriAddress);
            Assert.True(pc.PCConfigurationCatalogs.ContainsKey("manuals"));
            Assert.Equal(m_engine.Store.BaseUri + "devices/NokiaN95_device.zip", pc.PCClientConfigurations["deviceImage"]);
            Assert.Contains(configuration.ActionRequest.Values, action => action.Target == "pcclient" && action.UpdateDetails.Version == "1.0.0.0");

            // the PC client configurations come the same way
            Seen pcConfigurations = Ask(ECommandNumber.SCBrowsePCClientConfigurations);
            Assert.Equal(AldavoError.OK, pcConfigurations.ErrorCode);
            Assert.True(((ConfigurationResponse)pcConfigurations.Object).ClientConfiguration.PCClientConfiguration.PCConfigurationCatalogs.ContainsKey("download"));
        }

        [Fact]
        public void BrowsingShowsFoldersItemsAndTheirDetailsAndIsCached()
        {
            Catalog20 games = Games();
            Assert.Equal("games", games.Id);
            CatalogNode root = (CatalogNode)games.GetRootNode().FirstChild;
            List<string> children = new List<string>();
            for (CatalogNode child = (CatalogNode)root.FirstChild; child != null; child = (CatalogNode)child.NextSibling)
                children.Add(child.Key);
            Assert.Equal(new[] { "search-games", "games-action", "snake", "chess" }, children);
            DataEntity chess = Node(games, "chess").GetEntity();
            Assert.Equal("Chess", chess.Name);
            Assert.Equal("image/svg+xml", chess.Icon.Mime);
            Assert.False(chess.PurchaseOptions["0"].Free);
            Assert.Equal("2.50", chess.PurchaseOptions["0"].Price.Value);
            Assert.Equal("terminal", chess.Details["0"].Value);
            Assert.EndsWith("files/snake.jar", Node(games, "snake").GetEntity().PurchaseOptions["0"].DownloadDetails.UriAddress);

            Catalog20 action = Browse(games, Node(games, "games-action"));
            Assert.Equal("Racer", action.EntityRefs["racer"].GetEntity().Name);

            // the second browse is answered by the cache: the server is gone
            m_engine.Store.Dispose();
            Assert.Equal("Racer", Browse(games, Node(games, "games-action")).EntityRefs["racer"].GetEntity().Name);

            // until the cache is cleared
            Ask(ECommandNumber.ClearCache);
            Assert.NotEqual(AldavoError.OK, Ask(ECommandNumber.SCBrowseCatalogChildNodes, games, Node(games, "games-action")).ErrorCode);
        }

        [Fact]
        public void PaymentMethodsAreOfferedForPaidAndFreeItems()
        {
            Catalog20 games = Games();
            Seen chess = Ask(ECommandNumber.SCGetPaymentMethods, Node(games, "chess"), Purchase(Node(games, "chess")));
            Dictionary<string, IPaymentMethods> methods = (Dictionary<string, IPaymentMethods>)chess.Object;
            Assert.Equal(new[] { "creditcard", "sms" }, methods.Keys.OrderBy(k => k));
            Assert.Equal("12345", methods["sms"].PurchaseOptions["sms"].SmsDetails["12345"].Address);

            Catalog20 extras = Browse(Configuration().ClientConfiguration.PCClientConfiguration.PCConfigurationCatalogs["download"]);
            Assert.Equal(new[] { "custom" }, ((Dictionary<string, IPaymentMethods>)Ask(ECommandNumber.SCGetPaymentMethods, Node(extras, "pcsuite"), Purchase(Node(extras, "pcsuite"))).Object).Keys);
        }

        [Fact]
        public void AFreeItemIsDeliveredAndAPaidOneOnlyWhenPaid()
        {
            Catalog20 extras = Browse(Configuration().ClientConfiguration.PCClientConfiguration.PCConfigurationCatalogs["download"]);
            Seen free = Ask(ECommandNumber.SCMakePayment, PaymentMethods(Node(extras, "pcsuite"), "custom"));
            Assert.Equal(AldavoError.OK, free.ErrorCode);
            Assert.EndsWith("files/pcsuite.exe?ticket=TK-pcsuite-T-1", ((IPaymentMethods)free.Object).GetPurchasedDownload()["0"].UriAddress);

            Catalog20 games = Games();
            Seen unpaid = Ask(ECommandNumber.SCMakePayment, PaymentMethods(Node(games, "chess"), "creditcard"));
            Assert.Equal(AldavoError.MakePaymentFailed, unpaid.ErrorCode);
            NotificationMessage refused = (NotificationMessage)EngineHarness.WaitFor(m_engine.Ui, ECommandNumber.SendNotificationMessageNtf,
                s => ((NotificationMessage)s.Object).Name == "Payment required").Object;
            Assert.Equal("The payment for Chess was not received.", refused.Description);

            m_engine.Store.MarkPaid("chess");
            Seen paid = Ask(ECommandNumber.SCMakePayment, PaymentMethods(Node(games, "chess"), "creditcard"));
            Assert.Equal(AldavoError.OK, paid.ErrorCode);
            Assert.Contains("files/chess.jar", ((IPaymentMethods)paid.Object).GetPurchasedDownload()["0"].UriAddress);
        }

        [Fact]
        public void SubscriptionsAreReported()
        {
            Seen answer = Ask(ECommandNumber.SCManageSubscriptions, Configuration().ClientConfiguration.Catalogs["store.example_games"]);
            Assert.Equal(AldavoError.OK, answer.ErrorCode);
            SubscriptionStatusReport report = ((SubscriptionStatus)answer.Object).SubscriptionStatusReport;
            Assert.Equal(new[] { "music-club" }, report.ValidSubscriptions.Keys);
            Assert.Equal(new[] { "games-club" }, report.OldSubscriptions.Keys);
        }

        [Fact]
        public void FilesAreDownloadedAndTheirInstallationNotified()
        {
            Catalog20 games = Games();
            ExtendedDownload snake = Node(games, "snake").GetEntity().PurchaseOptions["0"].DownloadDetails;
            FileDownload download = new FileDownload(snake.UriAddress, "snake", m_engine.Engine, m_engine.Settings, m_engine.Folder.Path + Path.DirectorySeparatorChar);
            ManualResetEvent done = new ManualResetEvent(false);
            download.AddProgressCompletedListener((sender, status, file) => done.Set());
            Assert.Equal(AldavoError.OK, Ask(ECommandNumber.Download, download).ErrorCode);
            Assert.True(done.WaitOne(10000));
            Assert.Equal(EDownloadStatus.OK, download.DownloadStatus);
            Assert.Equal(File.ReadAllBytes(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "data", "files", "snake.jar")), File.ReadAllBytes(download.FileName));

            Assert.Empty((List<FileDownload>)Ask(ECommandNumber.SCGetDownloadingStatus).Object);

            Ask(ECommandNumber.SendInstallNotify, m_engine.Store.BaseUri + "notify/TK-snake");
            for (int i = 0; i < 100 && m_engine.Store.InstallNotifications.Count == 0; i++)
                Thread.Sleep(50);
            Assert.Equal(new[] { "TK-snake" }, m_engine.Store.InstallNotifications);
        }

        [Fact]
        public void SearchFindsItemsByKeyword()
        {
            Catalog20 games = Games();
            Catalog20 search = Browse(games, Node(games, "search-games"));
            ActionData action = (ActionData)search.Entities["search-games"];
            action.Search.EntityFilter.Keywords.Keyword.Add("0", new Keyword { Value = "CARS" });

            Seen answer = Ask(ECommandNumber.SCMakeSearch, search);

            Assert.Equal(AldavoError.OK, answer.ErrorCode);
            Catalog20 results = (Catalog20)answer.Object;
            Assert.Equal(new[] { "racer" }, results.EntityRefs.Keys.Where(k => results.Entities.ContainsKey(k) && results.EntityRefs[k].Value.Type == "ItemRef"));
        }

        [Fact]
        public void ServerFailuresComeBackAsErrors()
        {
            // an error element: the store has no such folder
            Catalog20 games = Games();
            CatalogNode missing = new CatalogNode { Key = "no-such-folder", Catalog = games, Value = new EntityRef { Id = "no-such-folder" } };
            Seen notFound = Ask(ECommandNumber.SCBrowseCatalogChildNodes, games, missing);
            Assert.True(AldavoError.GetCatalogChildNodesResFailed == notFound.ErrorCode, notFound.ErrorCode + ": " + notFound.Item.ErrorMsg);
            Assert.Equal(404, ((Catalog20)notFound.Object).Error["404"].Code);

            using (LocalHttpServer broken = new LocalHttpServer())
            {
                m_engine.Settings.MasterUri = broken.Add("/config", "text/xml", "<configurationResponse version=\"1.0\"><clientConfiguration>");
                Assert.Equal(AldavoError.ParseResponseFailed, Ask(ECommandNumber.SCGetCatalogs).ErrorCode);

                m_engine.Settings.MasterUri = broken.Add("/failing", "text/plain", "failure", 500);
                Assert.Equal(AldavoError.SendHttpRequestError, Ask(ECommandNumber.SCGetCatalogs).ErrorCode);
                NotificationMessage message = (NotificationMessage)EngineHarness.WaitFor(m_engine.Ui, ECommandNumber.SendNotificationMessageNtf).Object;
                Assert.Equal("ErrorMsg.InternetConnection", message.Description);
            }

            // no server at all
            Assert.Equal(AldavoError.SendHttpRequestError, Ask(ECommandNumber.SCGetCatalogs).ErrorCode);
        }
    }

    public class ResponseParserTests
    {
        private class DescriptorParser : BaseResponseParser
        {
            public Descriptor Descriptor;

            protected override void ParseContextResponse(XmlReader reader)
            {
                Descriptor = ParseDescriptor(reader);
            }
        }

        [Fact]
        public void ADescriptorKeepsItsTypeAndItsUri()
        {
            DescriptorParser parser = new DescriptorParser();
            Assert.Equal(AldavoError.NO_ERROR, parser.ParseResponse("<descriptor type=\"application/vnd.oma.dd+xml\" name=\"game.dd\" uri=\"http://store/game.dd\">MAC</descriptor>"));
            Assert.Equal("application/vnd.oma.dd+xml", parser.Descriptor.Type);
            Assert.Equal("http://store/game.dd", parser.Descriptor.Uri);
            Assert.Equal("MAC", parser.Descriptor.Value);
        }
    }
}
