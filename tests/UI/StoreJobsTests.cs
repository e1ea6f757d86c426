using System;
using System.Drawing;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Common;
using Aldavo.Common.DataTypes.Configuration10;
using Aldavo.Common.DataTypes.Preminet20;
using Aldavo.Common.Queueing;
using JalroTor.Tests.Engine;
using Xunit;

namespace JalroTor.Tests.UI
{
    /// <summary>
    /// The jobs of the main window with the store: from the program's start, with the store-server stand-in.
    /// </summary>
    public class StoreJobsTests
    {
        /// <summary>
        /// A store catalog as the UI browses it once the configuration has come (the catalog that holds an item).
        /// </summary>
        private static Catalog20 Browse(EngineHarness harness, string catalog, string item)
        {
            ConfigurationResponse configuration = (ConfigurationResponse)EngineHarness.WaitFor(harness.Ui, ECommandNumber.SCGetCatalogs, s => s.Response && s.ErrorCode == AldavoError.OK).Object;
            harness.Send(ECommandNumber.SCBrowseCatalogChildNodes, configuration.ClientConfiguration.Catalogs[catalog]);
            return (Catalog20)EngineHarness.WaitFor(harness.Ui, ECommandNumber.SCBrowseCatalogChildNodes,
                s => s.Response && s.Object is Catalog20 && ((Catalog20)s.Object).EntityRefs.ContainsKey(item)).Object;
        }
        /// <summary>
        /// The root node of a catalog tree showing a catalog entity of that name.
        /// </summary>
        private static VirtualNode Node(SkinNodeGroup tree, string name)
        {
            return tree.RootNode.ChildNodes.Find(n => n.Tag is CatalogNode && Name((CatalogNode)n.Tag) == name);
        }

        private static string Name(CatalogNode node)
        {
            return node.GetEntity() is LocalEntity ? ((LocalEntity)node.GetEntity()).Name : null;
        }

        /// <summary>
        /// A click on the text of a tree's row, where the tree has drawn it.
        /// </summary>
        private static void ClickNode(SkinNodeGroup tree, VirtualNode node)
        {
            SkinControl text = tree.SkinControls.Find(c => c.Type == VirtualType.EOther);
            Screen.Click(tree, node.VirtualX + text.PositionX + text.SkinObject.LeftMarginal + 10, node.VirtualY - tree.VirtualY + text.SkinObject.TopMarginal + 5);
        }

        /// <summary>
        /// The row button of a catalog entity in an item list.
        /// </summary>
        private static SkinButton Row(Control rows, string name)
        {
            return Screen.Child<SkinButton>(rows, b => b.m_buttonId == ButtonId.EImage && b.Tag is CatalogNode && Name((CatalogNode)b.Tag) == name);
        }

        [Fact]
        public void HomeExtrasListTheExtrasCatalogWithItsIconsAndAnItemOpensItsDetails()
        {
            using (EngineHarness harness = new EngineHarness(true, "NokiaN95"))
            {
                MainForm form = Screen.WaitFor<MainForm>();
                SkinNodeGroup tree = form.HomePanel.HomeBGSubPanel.HomeBGSubPanelTree;
                VirtualNode player = null;
                Screen.Until(form, () => { tree.Refresh(); player = Node(tree, "Music player"); return player != null && player.VirtualY > 0; }, "the Extras in the tree");
                // its SVG icon, rasterized, in place of the default icon
                Screen.Until(form, () => { Bitmap icon = tree.GetIcon(player.ImageKey); return icon != null && icon.GetPixel(icon.Width - 2, 1).ToArgb() == Color.FromArgb(0x70, 0x30, 0xc0).ToArgb(); },
                             "the music player's SVG icon");
                ClickNode(tree, player);
                Screen.Until(form, () => form.HomePanel.HomeItemDetailPanel.Visible, "the item's details");
                // its product name, content type and version, as the Catalogs item details show them
                Screen.Until(form, () => Screen.Child<SkinTextPanel>(form.HomePanel.HomeItemDetailPanel, t => t.Text.Contains("Music player") && t.Text.Contains("application/vnd.symbian.install") && t.Text.Contains("1.2")) != null,
                             "the item's name, type and version");
            }
        }

        [Fact]
        public void HomeCatalogsShowAButtonPerCatalogAndOneOpensItsCatalog()
        {
            using (EngineHarness harness = new EngineHarness(true, "NokiaN95"))
            {
                MainForm form = Screen.WaitFor<MainForm>();
                HomeCatalogsButton games = null;
                Screen.Until(form, () => (games = Screen.Child<HomeCatalogsButton>(form.HomePanel, b => b.Text == "Games")) != null && games.Width > TextRenderer.MeasureText(games.Text, games.Font).Width
                                         && Screen.Child<HomeCatalogsButton>(form.HomePanel, b => b.Text == "Personalise") != null, "the catalogs' buttons, wide enough for their names");
                Screen.Click(games, games.Width / 2, games.Height / 2);
                Screen.Until(form, () => form.CatalogsPanel.Visible && Row(form.CatalogsPanel.CatalogsItemSubPanel.CatalogsItemSubPanelList, "Snake") != null, "the Games catalog's rows");
            }
        }

        [Fact]
        public void ACatalogOpensAfterItsDisclaimerAndItsListWalksIntoAFolderAndBack()
        {
            using (EngineHarness harness = new EngineHarness(true, "NokiaN95"))
            {
                MainForm form = Screen.WaitFor<MainForm>();
                Screen.Menu(form, "View", "Catalogs");
                Screen.Until(form, () => form.CatalogsPanel.Visible && form.IsOnline, "Catalogs online");
                SkinNodeGroup tree = form.CatalogsPanel.CatalogsTreeSubPanel.CatalogsTreeView;
                VirtualNode personalise = null;
                Screen.Until(form, () => { tree.Refresh(); personalise = Node(tree, "Personalise"); return personalise != null && Node(tree, "Games") != null && Node(tree, "Games").VirtualY != personalise.VirtualY; },
                             "the catalogs in the tree");

                // its disclaimer first: Decline leaves the catalog closed, Accept opens it
                CatalogsDisclaimerPanel disclaimer = form.CatalogsPanel.CatalogsDisclaimerPanel;
                ClickNode(tree, personalise);
                Screen.Until(form, () => disclaimer.Visible && Screen.Child<RichTextBox>(disclaimer, t => t.Text.Contains("own use")) != null, "the disclaimer");
                Screen.Click(disclaimer.DeclineButton);
                Screen.Until(form, () => !disclaimer.Visible, "declined");
                Assert.False(((CatalogNode)personalise.Tag).Catalog.DisclaimerShown);
                ClickNode(tree, personalise);
                Screen.Until(form, () => disclaimer.Visible, "the disclaimer again");
                Screen.Click(disclaimer.AcceptButton);
                Control rows = form.CatalogsPanel.CatalogsItemSubPanel.CatalogsItemSubPanelList;
                SkinButton ringtones = null;
                Screen.Until(form, () => (ringtones = Row(rows, "Ringtones")) != null && Row(rows, "Sunrise") != null, "the catalog's rows, its folder among them");

                // a folder row opens the folder; the back link goes back
                Screen.Click(ringtones);
                Screen.Until(form, () => Row(rows, "Bells") != null && Row(rows, "Ringtones") == null, "the folder's items");
                Screen.Click(Screen.On(form, () => Screen.Child<SkinTextPanel>(form.CatalogsPanel.CatalogsItemSubPanel, t => t.Text == form.Lang.GetString("CatalogsBrowsing.BackLink"))));
                Screen.Until(form, () => Row(rows, "Bells") == null && Row(rows, "Ringtones") != null, "back in the catalog");
        }

            }

        /// <summary>
        /// The button of a row of the Notifications panel used, as a click on it does.
        /// </summary>
        private static void ClickNotice(NotificationsListView list, VirtualItem row)
        {
            list.BeginInvoke((MethodInvoker)delegate
            {
                typeof(VirtualItem).GetMethod("HandleControlClick", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(row, new object[] { row.Controls.Find(c => c.Type == VirtualType.EButton) });
            });
        }

        [Fact]
        public void MyNokiaTakesTheLandingViewAndHomeTheMainViewOfTheConfiguration()
        {
            using (EngineHarness harness = new EngineHarness(true, "NokiaN95"))
            {
                MainForm form = Screen.WaitFor<MainForm>();
                // the Engine and the UI both apply the configuration's addresses, the UI after the Engine
                EngineHarness.WaitFor(harness.Ui, ECommandNumber.SCGetCatalogs, s => s.Response && s.ErrorCode == Aldavo.Common.AldavoError.OK);
                EngineHarness.WaitFor(harness.Ui, ECommandNumber.UpdateBrowsers);
                Screen.Until(form, () => harness.Settings.MyNokia.EndsWith("web/landing.html"), "My Nokia on the landing view");
                Thread.Sleep(500);
                Assert.EndsWith("web/landing.html", harness.Settings.MyNokia);
                Assert.EndsWith("web/main.html", harness.Settings.MyNokiaMiniview);
            }
        }

        [Fact]
        public void StatusShowsOnlineAfterTheCatalogsAndOfflineWithoutTheServer()
        {
            using (EngineHarness harness = new EngineHarness(true, "NokiaN95"))
            {
                MainForm form = Screen.WaitFor<MainForm>();
                // the Home offline panel's header after each start-up step
                BigSkinPanelHeader header = Screen.On(form, () => Screen.Child<BigSkinPanelHeader>(form.HomePanel.HomeOfflinePanel));
                System.Collections.Generic.List<string> steps = new System.Collections.Generic.List<string>();
                Screen.On(form, () => form.UICommandReceivedEvent += item => { if (steps.Count == 0 || steps[steps.Count - 1] != header.Text) steps.Add(header.Text); });
                EngineHarness.WaitFor(harness.Ui, ECommandNumber.SCGetCatalogs, s => s.Response && s.ErrorCode == AldavoError.OK);
                Screen.Until(form, () => form.StatusPanel.IsOnline(), "the status bar online");
                Screen.Until(form, () => !form.HomePanel.HomeOfflinePanel.Visible, "the Home offline panel gone once the trees are built");
                Assert.Equal(new[] { form.Lang.GetString("HomePanel.Offline.ConnectingServer"), form.Lang.GetString("HomePanel.Offline.ContactingCatalogs") },
                             steps.GetRange(steps.Count - 2, 2));

                // without the server, Refresh content leaves the status offline (after the "no connection" message)
                harness.Store.Dispose();
                Screen.Menu(form, "Tools", "RefreshContent");
                MessageDlg message = Screen.WaitFor<MessageDlg>();
                Screen.Click(Screen.Child<SkinButton>(message, b => b.m_buttonId == ButtonId.EOk));
                Screen.Until(form, () => !form.StatusPanel.IsOnline(), "the status bar offline");
            }
        }

        [Fact]
        public void RefreshContentClearsTheCacheAndFetchesThePhoneAndTheCatalogsAgain()
        {
            using (EngineHarness harness = new EngineHarness(true, "NokiaN95"))
            {
                MainForm form = Screen.WaitFor<MainForm>();
                Screen.Until(form, () => !form.HomePanel.HomeOfflinePanel.Visible && form.DevicePanel.DeviceList.Enabled, "the first catalogs shown");
                int catalogs = EngineHarness.Count(harness.Server, ECommandNumber.SCGetCatalogs, s => s.Object is IDevice);

                Screen.Menu(form, "Tools", "RefreshContent");
                EngineHarness.WaitFor(harness.Server, ECommandNumber.ClearCache);
                EngineHarness.WaitFor(harness.Phone, ECommandNumber.GetDeviceInfo);
                EngineHarness.WaitFor(harness.Server, ECommandNumber.SCGetCatalogs, s => s.Object is IDevice, catalogs + 1);
                // the screens come back online as soon as the trees are built again (not after the 15 s timer)
                DateTime asked = DateTime.Now;
                Screen.Until(form, () => !form.HomePanel.HomeOfflinePanel.Visible && form.DevicePanel.DeviceList.Enabled, "the catalogs shown again");
                Assert.True(DateTime.Now - asked < TimeSpan.FromSeconds(8));
            }
        }

        [Fact]
        public void AnImagePreviewOpensOverThePhonesPreviewPicture()
        {
            using (EngineHarness harness = new EngineHarness(true, "NokiaN95"))
            {
                MainForm form = Screen.WaitFor<MainForm>();
                Catalog20 personalise = Browse(harness, "store.example_personalise", "sunrise");

                // the preview button of an item row creates a PreviewCreator for its node
                Type creator = typeof(MainForm).Assembly.GetType("JalroTor.PreviewCreator");
                Screen.On(form, () => Activator.CreateInstance(creator, personalise.EntityRefs["sunrise"], form));
                PreviewDlg preview = Screen.WaitFor<PreviewDlg>();
                Assert.NotNull(Screen.On(preview, () => preview.ContentPreviewPanel.ContentImage.SkinOptions.Image));
                Assert.NotNull(Screen.On(preview, () => preview.DevicePreviewPanel.DeviceImage.SkinOptions.Image));
                Assert.Null(Screen.Find<MessageDlg>());
                Screen.On(preview, () => preview.Close());
            }
        }

        [Fact]
        public void TheSubscriptionsTabShowsTheSubscriptionReportOfTheServer()
        {
            using (EngineHarness harness = new EngineHarness(true, "NokiaN95"))
            {
                MainForm form = Screen.WaitFor<MainForm>();
                EngineHarness.WaitFor(harness.Ui, ECommandNumber.SCManageSubscriptions, s => s.Response && s.ErrorCode == AldavoError.OK);
                Screen.Menu(form, "View", "MyDownloads");
                MyDownloadsSubPanel downloads = form.MyDownloadsPanel.MyDownloadsSubPanel;
                Screen.Click(Screen.On(form, () => Screen.Child<SkinCheckButton>(downloads, b => b.Text == "Subscriptions")));
                Screen.Until(form, () => downloads.SubscriptionsTabPage.Visible && !downloads.HistoryTabPage.Visible, "the Subscriptions tab");
                SubscriptionsListView list = Screen.On(form, () => Screen.Child<SubscriptionsListView>(downloads.SubscriptionsTabPage));
                Screen.Until(form, () => list.ListViewItems.Count == 2, "a row for each subscription of the report");
            }
        }

        [Fact]
        public void HistoryShowsThePurchaseHistoryAndManageOpensTheTabOfTheRow()
        {
            using (EngineHarness harness = new EngineHarness(true, "NokiaN95"))
            {
                MainForm form = Screen.WaitFor<MainForm>();
                MyDownloadsSubPanel downloads = form.MyDownloadsPanel.MyDownloadsSubPanel;
                HistoryListView history = downloads.HistoryTabPage.HistoryListView;
                VirtualItem row = null;
                Screen.Until(form, () => (row = history.ListViewItems.Find(i => ((Aldavo.Common.DataTypes.PurchaseSync.HistoryData)i.DataTag).Name == "Chime")) != null,
                             "the phone's purchase in History");
                Aldavo.Common.DataTypes.PurchaseSync.HistoryData chime = (Aldavo.Common.DataTypes.PurchaseSync.HistoryData)row.DataTag;

                Screen.Menu(form, "View", "MyDownloads");
                Screen.Click(Screen.On(form, () => Screen.Child<SkinCheckButton>(downloads, b => b.Text == form.Lang.GetString("MyDownloadsPanel.HistoryTab.Header"))));
                Screen.Until(form, () => downloads.HistoryTabPage.Visible, "the History tab");
                // the row's Manage button
                CommandItem manage = new CommandItem(ECommandNumber.EManageCmd);
                manage.Object = form.Lang.GetString("MyDownloadsPanel.Button.Manage");
                manage.Object2 = chime.Key;
                Screen.On(form, () => form.EnqueueCommand(manage));
                Screen.Until(form, () => !downloads.HistoryTabPage.Visible
                                         && (chime.ContentFilter == Aldavo.Common.DataTypes.PurchaseSync.EContentFilter.ECF_S1 ? downloads.MobileTabPage.Visible : downloads.PCTabPage.Visible),
                             "the tab of the row's content");
            }
        }

        [Fact]
        public void AFavouriteIsAddedFromAFolderShownOpenedAndDeleted()
        {
            using (EngineHarness harness = new EngineHarness(true, "NokiaN95"))
            {
                MainForm form = Screen.WaitFor<MainForm>();
                Catalog20 games = Browse(harness, "store.example_games", "snake");
                CatalogNode folder = (CatalogNode)games.GetRootNode().FirstChild;

                // the favourites button of a folder row asks for the name, and the favourite is listed
                CatalogsItemSubPanelList rows = Screen.On(form, () => Screen.Child<CatalogsItemSubPanelList>(form.CatalogsPanel));
                form.BeginInvoke((MethodInvoker)delegate
                {
                    typeof(CatalogsItemSubPanelList).GetMethod("favoritesButton_SkinButtonClickedEvent", BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(rows, new object[] { null, new CmdObject { Tag = folder }, null });
                });
                AddFavoriteDlg add = Screen.WaitFor<AddFavoriteDlg>();
                Screen.Click(Screen.Child<SkinButton>(add, b => b.m_buttonId == ButtonId.EOk));
                CatalogsMyFavouritesList favourites = Screen.On(form, () => Screen.Child<CatalogsMyFavouritesList>(form.CatalogsPanel));
                SkinButton listed = null;
                Screen.Until(form, () => (listed = Screen.Child<SkinButton>(favourites, b => b.Tag is CatalogNode)) != null, "the favourite listed");

                // a click opens its folder: the item list shows its rows
                Assert.Equal(0, Screen.On(form, () => rows.Controls.Count));
                Screen.Click(listed);
                Screen.Until(form, () => rows.Controls.Count > 0, "the favourite's folder in the item list");

                // Tools > Delete Favorites: the checked favourite is deleted after the question
                Screen.Menu(form, "Tools", "DeleteFavorites");
                DeleteFavoritesDlg delete = Screen.WaitFor<DeleteFavoritesDlg>();
                Screen.Until(delete, () => Screen.Child<SkinItem>(delete, item => item.Tag is IFavorite) != null, "the favourite in the dialog");
                Screen.On(delete, () => Screen.Child<SkinItem>(delete, item => item.Tag is IFavorite).IsChecked = true);
                Screen.Click(Screen.Child<SkinButton>(delete, b => b.m_buttonId == ButtonId.EDelete));
                ConfirmationDlg question = Screen.WaitFor<ConfirmationDlg>();
                Screen.Click(Screen.Child<SkinButton>(question, b => b.m_buttonId == ButtonId.EOk));
                Screen.Until(form, () => Screen.Child<SkinButton>(favourites, b => b.Tag is CatalogNode) == null, "the favourite gone from the list");
            }
        }

        [Fact]
        public void ItemDetailsShowThePurchaseOptionsAndSelectTheFirst()
        {
            using (EngineHarness harness = new EngineHarness(true, "NokiaN95"))
            {
                MainForm form = Screen.WaitFor<MainForm>();
                Catalog20 games = Browse(harness, "store.example_games", "chess");

                // on Catalogs, once online, a click on an item's name opens its details
                Screen.Menu(form, "View", "Catalogs");
                Screen.Until(form, () => form.CatalogsPanel.Visible && form.IsOnline, "Catalogs online");
                Control details = form.CatalogsPanel.CatalogsItemDetailSubPanel;
                // (the trees may still be finishing and show their own panels: the click is made again then)
                Screen.Until(form, () => { form.CatalogsPanel.GoToCatalogItemDetailView(games.EntityRefs["chess"]); return details.Visible; }, "the details");
                Assert.NotNull(Screen.On(form, () => Screen.Child<Control>(details, c => c.GetType().Name == "SkinRadioButton" && c.Text.Contains("2.50"))));
                Assert.NotNull(Screen.On(form, () => Screen.Child<SkinTextPanel>(details, c => c.Text.Contains("Content type: application/java-archive") && c.Text.Contains("Version: 2.1"))));
                CatalogsItemSubPanelList rows = Screen.On(form, () => Screen.Child<CatalogsItemSubPanelList>(form.CatalogsPanel));
                Assert.Equal("po-chess", Screen.On(form, () => rows.SelectedPurchase.Id));
            }
        }

        [Fact]
        public void ANoticeWithAnActionAppearsInTheNotificationsPanel()
        {
            using (EngineHarness harness = new EngineHarness(true, "NokiaN95"))
            {
                MainForm form = Screen.WaitFor<MainForm>();
                // once the phone is active and the screens online (a phone change clears the list)
                Screen.Until(form, () => form.IsOnline, "online");
                NotificationsListView list = Screen.On(form, () => Screen.Child<NotificationsListView>(form));
                int before = Screen.On(form, () => list.ItemCount);

                NotificationMessage notice = new NotificationMessage();
                notice.Name = "Nokia Download!";
                notice.Description = "Sunrise was saved on the PC.";
                notice.MessageType = NotificationMessageType.EInformation;
                notice.NotificationForum = NotificationForum.Panel;
                notice.CommandItem = new CommandItem(ECommandNumber.SCManageSubscriptions);
                harness.Send(ECommandNumber.ENotifyUser, notice);
                Screen.Until(form, () => list.ItemCount > before, "the notice in the Notifications panel");

                // its button runs its command
                ClickNotice(list, Screen.On(form, () => list.Items.Find(row => row.Tag == notice)));
                EngineHarness.WaitFor(harness.Server, ECommandNumber.SCManageSubscriptions, s => s.Item == notice.CommandItem);
            }
        }

        [Fact]
        public void AFreeItemIsDownloadedAndCopiedToThePhone()
        {
            using (EngineHarness harness = new EngineHarness(true, "NokiaN95"))
            {
                MainForm form = Screen.WaitFor<MainForm>();
                Catalog20 personalise = Browse(harness, "store.example_personalise", "sunrise");
                Screen.Until(form, () => form.IsOnline, "online");

                // the Download button of a free item; each question is answered yes (copy to the phone, where, set as)
                Screen.On(form, () => form.StartDownload(personalise.EntityRefs["sunrise"]));
                string phone = Path.Combine(harness.Settings.PhonesFolder, "NokiaN95");
                Func<bool> copied = () => Directory.GetFiles(phone, "sunrise.png", SearchOption.AllDirectories).Length > 0;
                for (int i = 0; i < 300 && !copied(); i++)
                {
                    ConfirmationDlg question = Screen.Find<ConfirmationDlg>();
                    if (question != null)
                    {
                        Screen.Click(Screen.Child<SkinButton>(question, b => b.m_buttonId == ButtonId.EOk));
                        Screen.Until(form, () => !question.Visible, "the question answered");
                    }
                    Thread.Sleep(50);
                }
                Assert.True(copied(), "sunrise.png on the phone");
                Screen.Until(form, () => File.ReadAllText(Path.Combine(phone, "phone.xml")).Contains("sunrise.png</wallpaper>"), "sunrise.png the phone's wallpaper");
                Assert.True(File.Exists(Path.Combine(Folders.GetDownloadsFolder(harness.Settings, Screen.On(form, () => form.ActiveDevice)), "sunrise.png")));
                HistoryListView history = form.MyDownloadsPanel.MyDownloadsSubPanel.HistoryTabPage.HistoryListView;
                Screen.Until(form, () => history.ListViewItems.Exists(i => ((Aldavo.Common.DataTypes.PurchaseSync.HistoryData)i.DataTag).Name == "Sunrise"), "Sunrise recorded in History");
            }
        }

        [Fact]
        public void TheDownloadsPanelShowsATransfersProgressAndCancelStopsIt()
        {
            // a server that sends the first tenth of a file and then waits
            System.Net.Sockets.TcpListener slow = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            slow.Start();
            ManualResetEvent done = new ManualResetEvent(false);
            new Thread(() =>
            {
                using (System.Net.Sockets.TcpClient client = slow.AcceptTcpClient())
                {
                    Stream stream = client.GetStream();
                    stream.Read(new byte[4096], 0, 4096);
                    byte[] header = System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/octet-stream\r\nContent-Length: 1000000\r\n\r\n");
                    stream.Write(header, 0, header.Length);
                    stream.Write(new byte[100000], 0, 100000);
                    done.WaitOne(20000);
                }
            }) { IsBackground = true }.Start();
            using (EngineHarness harness = new EngineHarness(true, "NokiaN95"))
            {
                MainForm form = Screen.WaitFor<MainForm>();
                Screen.Until(form, () => form.IsOnline, "online");
                FileDownload download = new FileDownload("http://127.0.0.1:" + ((System.Net.IPEndPoint)slow.LocalEndpoint).Port + "/big.bin", "big",
                                                         harness.Engine, harness.Settings, Folders.GetTempFolder(harness.Settings) + Path.DirectorySeparatorChar);
                download.Name = "Big";
                harness.Send(ECommandNumber.EHandleFileDownload, download);

                // its row shows the progress; its cancel button asks, and yes stops the transfer and drops the row
                DownloadsItemList list = Screen.On(form, () => Screen.Child<DownloadsItemList>(form));
                SkinItem row = null;
                Screen.Until(form, () => (row = Screen.Child<SkinItem>(list, i => i.Name == download.Identifier)) != null, "the transfer's row");
                SkinProgressBar bar = Screen.On(form, () => Screen.Child<SkinProgressBar>(row));
                Screen.Until(form, () => bar.PrevProgress == 10, "a tenth done");
                Screen.Click(Screen.On(form, () => Screen.Child<SkinIconButton>(row)));
                ConfirmationDlg question = Screen.WaitFor<ConfirmationDlg>();
                Screen.Click(Screen.Child<SkinButton>(question, b => b.m_buttonId == ButtonId.EOk));
                Screen.Until(form, () => Screen.Child<SkinItem>(list, i => i.Name == download.Identifier) == null, "the row gone");
                Screen.Until(form, () => download.DownloadStatus == EDownloadStatus.Cancelled, "the transfer cancelled");
                done.Set();
            }
        }

        [Fact]
        public void AnSmsPaymentGoesThroughThePhoneAndBillingsRefusalShowsWithItsReason()
        {
            using (EngineHarness harness = new EngineHarness(true, "NokiaN95"))
            {
                MainForm form = Screen.WaitFor<MainForm>();
                Catalog20 games = Browse(harness, "store.example_games", "chess");
                Screen.Menu(form, "View", "Catalogs");
                Screen.Until(form, () => form.CatalogsPanel.Visible && form.IsOnline, "Catalogs online");
                SkinButton buy = null;
                Screen.Until(form, () => { form.CatalogsPanel.GoToCatalogItemDetailView(games.EntityRefs["chess"]);
                                           return (buy = Screen.Child<SkinButton>(form.CatalogsPanel, b => b.Visible && b.Text == "Buy")) != null; }, "the details' Buy");

                // Buy on the paid item offers its payment methods; SMS is chosen, then confirmed
                Screen.Click(buy);
                CatalogsPurchaseSubPanel purchase = form.CatalogsPanel.CatalogsPurchaseSubPanel;
                SkinButton sms = null;
                Screen.Until(form, () => (sms = Screen.Child<SkinButton>(purchase, b => b.m_buttonId == ButtonId.ESMSPurchase && b.Enabled)) != null
                                         && Screen.Child<SkinButton>(purchase, b => b.m_buttonId == ButtonId.ECreditCardPurchase && b.Enabled) != null, "SMS and credit card offered");
                Screen.Click(sms);
                Screen.Until(form, () => purchase.ButtonNext.Enabled, "Next");
                Screen.Click(purchase.ButtonNext);
                Screen.Until(form, () => purchase.CatalogsPurchasePaymentPanel.CurrentPanel == PanelId.EConfirmation, "the confirmation");
                Screen.Click(purchase.ButtonNext);

                // the phone sends the SMS; billing (the stand-in) answers unpaid, and its reason is shown, not "Purchase complete"
                string sent = Path.Combine(harness.Settings.PhonesFolder, "NokiaN95", "sms");
                Screen.Until(form, () => Directory.Exists(sent) && Directory.GetFiles(sent).Length == 1, "the SMS sent by the phone");
                MessageDlg message = Screen.WaitFor<MessageDlg>();
                Assert.Contains("The payment for Chess was not received.", Screen.On(message, () => Screen.Child<SkinTextPanel>(message).Text));
                Screen.Click(Screen.Child<SkinButton>(message, b => b.m_buttonId == ButtonId.EOk));
                Screen.Until(form, () => purchase.CatalogsPurchasePaymentPanel.CurrentPanel == PanelId.EReceipt, "the receipt");
                Assert.NotEqual("Purchase complete", Screen.On(form, () => purchase.CatalogsPurchasePaymentPanel.PanelHeader.Text));
                // and the refused purchase is not recorded
                Thread.Sleep(1000);
                HistoryListView history = form.MyDownloadsPanel.MyDownloadsSubPanel.HistoryTabPage.HistoryListView;
                Assert.Null(Screen.On(form, () => history.ListViewItems.Find(i => ((Aldavo.Common.DataTypes.PurchaseSync.HistoryData)i.DataTag).Name == "Chess")));
            }
        }

        [Fact]
        public void ADownloadNoticeOfTheEngineAsksToCopyTheItemOrOpensMyDownloads()
        {
            using (EngineHarness harness = new EngineHarness(true, "NokiaN95"))
            {
                MainForm form = Screen.WaitFor<MainForm>();
                Catalog20 personalise = Browse(harness, "store.example_personalise", "sunrise");
                Screen.Until(form, () => form.IsOnline, "online");
                NotificationsListView list = Screen.On(form, () => Screen.Child<NotificationsListView>(form));

                // a free item downloaded to the PC and not copied to the phone: the engine posts a notice of it
                Screen.On(form, () => form.StartDownload(personalise.EntityRefs["sunrise"]));
                ConfirmationDlg copy = Screen.WaitFor<ConfirmationDlg>();
                Screen.Click(Screen.Child<SkinButton>(copy, b => b.m_buttonId == ButtonId.ECancel));
                Screen.Closed(form, copy);
                VirtualItem download = null;
                Screen.Until(form, () => (download = list.Items.Find(row => ((NotificationMessage)row.Tag).CommandItem.CommandNumber == ECommandNumber.ECommandNumber_GetDownloadNotifications)) != null,
                             "the download notice");
                Assert.Equal("1 new item on the PC", Screen.On(form, () => ((NotificationMessage)download.Tag).Name));

                // its button asks to copy it now; no: My Downloads › Mobile (from Home, as My Downloads may show already)
                Screen.Menu(form, "View", "Home");
                Screen.Until(form, () => form.HomePanel.Visible && !form.MyDownloadsPanel.Visible, "Home");
                ClickNotice(list, download);
                ConfirmationDlg now = Screen.WaitFor<ConfirmationDlg>();
                Screen.Click(Screen.Child<SkinButton>(now, b => b.m_buttonId == ButtonId.ECancel));
                Screen.Closed(form, now);
                Screen.Until(form, () => form.MyDownloadsPanel.Visible && form.MyDownloadsPanel.MyDownloadsSubPanel.MobileTabPage.Visible, "My Downloads › Mobile");
            }
        }

        [Fact]
        public void AnOlderMobileClientOnThePhoneIsOfferedInTheNotificationsPanelAndDownloaded()
        {
            Action<string> older = SamplePhones.Edit("NokiaN95", "<mobileClientVersion>1.0.0<", "<mobileClientVersion>0.9.0<");
            using (EngineHarness harness = new EngineHarness(true, older, "NokiaN95"))
            {
                MainForm form = Screen.WaitFor<MainForm>();
                Screen.Until(form, () => form.IsOnline, "online");
                NotificationsListView list = Screen.On(form, () => Screen.Child<NotificationsListView>(form));

                // the server's "client/update" action for a newer version: a notice whose button downloads the client
                VirtualItem update = null;
                Screen.Until(form, () => (update = list.Items.Find(row => ((NotificationMessage)row.Tag).Name == "Client update")) != null, "the client update notice");
                ClickNotice(list, update);
                string downloads = Folders.GetDownloadsFolder(harness.Settings, Screen.On(form, () => form.ActiveDevice));
                Screen.Until(form, () => Directory.GetFiles(downloads, "MobileClient*").Length > 0, "the mobile client downloaded");
            }
        }

        [Fact]
        public void APhoneOfAModelWithATheme_GetsTheThemeFromTheServerAndItsSkinFromIt()
        {
            // a phone of the model for which the server has a theme (the stand-in's RM-320, "Nokia7500")
            Action<string> themed = SamplePhones.Edit("Nokia6300", "RM-217", "RM-320", "<deviceModel>Nokia6300<", "<deviceModel>Nokia7500<");
            string theme = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "skins", "Nokia7500_theme.zip");
            File.Delete(theme);
            try
            {
                using (EngineHarness harness = new EngineHarness(true, themed, "Nokia6300"))
                {
                    MainForm form = Screen.WaitFor<MainForm>();
                    // the theme has the NSeries colours, the phone's skin would otherwise be Classic
                    Color themeColor = SkinLoading.SkinReaderFactory.GetReader(harness.Settings, "NokiaN95", null).GetColor("COLOR1000");
                    Screen.Until(form, () => File.Exists(theme) && form.SkinLoader.GetColor("COLOR1000") == themeColor, "the theme downloaded and the phone's skin read from it");
                }
            }
            finally
            {
                File.Delete(theme);
            }
        }

        [Fact]
        public void TheFavouritesKeptForThePhoneAreListedWhenItIsActivated()
        {
            // a favourite saved by an earlier run, in the phone's folder (by its serial number)
            Action<string> saved = phones =>
            {
                Dictionary<string, IFavorite> favourites = new Dictionary<string, IFavorite>();
                favourites["action"] = new global::Engine.EngineServices.Favorites.Favorite { UserTitle = "Action", FolderID = "games-action", CatalogNamespace = "store.example" };
                string folder = Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(phones), "356938035643809")).FullName;
                using (FileStream file = File.Create(Path.Combine(folder, "favorites.bin")))
                    new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(file, favourites);
            };
            using (EngineHarness harness = new EngineHarness(true, saved, "NokiaN95"))
            {
                MainForm form = Screen.WaitFor<MainForm>();
                CatalogsMyFavouritesList favourites = Screen.On(form, () => Screen.Child<CatalogsMyFavouritesList>(form.CatalogsPanel));
                Screen.Until(form, () => Screen.Child<SkinButton>(favourites, b => b.Tag is CatalogNode) != null, "the kept favourite listed");
            }
        }

        [Fact]
        public void HistoryClearsTheNoticeOfARowAndDownloadsItAgain()
        {
            using (EngineHarness harness = new EngineHarness(true, "NokiaN95"))
            {
                MainForm form = Screen.WaitFor<MainForm>();
                Catalog20 personalise = Browse(harness, "store.example_personalise", "sunrise");
                Screen.Until(form, () => form.IsOnline, "online");
                HistoryListView history = form.MyDownloadsPanel.MyDownloadsSubPanel.HistoryTabPage.HistoryListView;
                Func<string, Aldavo.Common.DataTypes.PurchaseSync.HistoryData?> row = name =>
                {
                    VirtualItem item = history.ListViewItems.Find(i => ((Aldavo.Common.DataTypes.PurchaseSync.HistoryData)i.DataTag).Name == name);
                    return item == null ? null : (Aldavo.Common.DataTypes.PurchaseSync.HistoryData?)item.DataTag;
                };
                // a free item downloaded to the PC and not copied: a row with a notice, which Remove clears
                Screen.On(form, () => form.StartDownload(personalise.EntityRefs["sunrise"]));
                ConfirmationDlg copy = Screen.WaitFor<ConfirmationDlg>();
                Screen.Click(Screen.Child<SkinButton>(copy, b => b.m_buttonId == ButtonId.ECancel));
                Screen.Closed(form, copy);
                Func<bool> notice = () => history.NotificationItems.Exists(i => ((Aldavo.Common.DataTypes.PurchaseSync.HistoryData)i.DataTag).Name == "Sunrise");
                Screen.Until(form, () => row("Sunrise") != null && notice(), "the notice of the download");
                string key = Screen.On(form, () => row("Sunrise").Value.Key);
                CommandItem remove = new CommandItem(ECommandNumber.EClearNotificationFlagCmd);
                remove.Object2 = key;
                Screen.On(form, () => form.EnqueueCommand(remove));
                Screen.Until(form, () => !notice(), "the notice cleared");

                // its file deleted on the PC: Download again fetches it again
                string file = Path.Combine(Folders.GetDownloadsFolder(harness.Settings, Screen.On(form, () => form.ActiveDevice)), "sunrise.png");
                File.Delete(file);
                Screen.Until(form, () => row("Sunrise").Value.DownloadAgainButton, "Download again offered");
                CommandItem again = new CommandItem(ECommandNumber.EDownloadAgainCmd);
                again.Object2 = key;
                Screen.On(form, () => form.EnqueueCommand(again));
                Screen.Until(form, () => File.Exists(file), "the item downloaded again");
            }
        }

        [Fact]
        public void ACookieOfTheMiniViewGoesToTheServerTheBrowsersAndTheCookieJar()
        {
            using (EngineHarness harness = new EngineHarness(true, "NokiaN95"))
            {
                MainForm form = Screen.WaitFor<MainForm>();
                // the configuration's shared cookies applied: the server's locale is in the cookie jar
                string jar = Environment.GetEnvironmentVariable("JALROTOR_COOKIE_JAR");
                Screen.Until(form, () => File.Exists(jar) && File.ReadAllText(jar).Contains("\tlocale\ten-GB"), "the server's cookie in the cookie jar");
                int browsers = EngineHarness.Count(harness.Ui, ECommandNumber.UpdateBrowsers);

                // what the mini view's Navigated handler sends for the cookies of its page (Mono's WebBrowser shows none)
                CommandItem logged = new CommandItem(ECommandNumber.LogHttpCookie);
                logged.Object = new global::Common.DataTypes.CookieSync.ALDAVOHttpCookie { ESource = global::Common.DataTypes.CookieSync.ECookieSource.ECookieSourcePreminet,
                                                                                   CookieString = "locale=fi-FI", SourceUrl = "http://127.0.0.1" };
                Screen.On(form, () => form.EnqueueCommand(logged));
                EngineHarness.WaitFor(harness.Server, ECommandNumber.UpdatePreminetCookies,
                                      s => { CookieOperation locale; return s.Object is Dictionary<string, CookieOperation> && ((Dictionary<string, CookieOperation>)s.Object).TryGetValue("locale", out locale) && locale.Values.ContainsValue("fi-FI"); });
                EngineHarness.WaitFor(harness.Ui, ECommandNumber.UpdateBrowsers, null, browsers + 1);
                Screen.Until(form, () => File.ReadAllText(jar).Contains("\tlocale\tfi-FI"), "the cookie in the cookie jar");
            }
        }
    }
}
