using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.DataTypes.Configuration10;
using Aldavo.Common.Queueing;
using Common;
using Common.DataTypes.CookieSync;
using Engine.EngineServices.MyNokia;
using Xunit;

namespace JalroTor.Tests.Engine
{
    public class EngineTests
    {
        private static CookieOperation Cookie(string key, string value)
        {
            CookieOperation cookie = new CookieOperation();
            cookie.Key = key;
            cookie.Values = new Dictionary<string, string> { { "0", value } };
            cookie.SourceUri = "http://127.0.0.1/";
            return cookie;
        }

        [Fact]
        public void SharedCookiesAreSyncedBetweenServerAndBrowsers()
        {
            using (EngineHarness engine = new EngineHarness(SamplePhones.Nokia6300))
            {
                engine.ActivatePhone();
                int sentBefore = EngineHarness.Count(engine.Server, ECommandNumber.UpdatePreminetCookies);
                int browsedBefore = EngineHarness.Count(engine.Ui, ECommandNumber.UpdateBrowsers);

                // the store's configuration names the shared cookies and brings their values
                engine.Send(ECommandNumber.SCGetCatalogs);
                Seen configuration = EngineHarness.WaitFor(engine.Ui, ECommandNumber.SCGetCatalogs, s => s.Response);
                Assert.True(configuration.ErrorCode == AldavoError.OK, configuration.ErrorCode + " " + configuration.Item.ErrorMsg);
                Dictionary<string, CookieOperation> sent = (Dictionary<string, CookieOperation>)EngineHarness.WaitFor(engine.Server, ECommandNumber.UpdatePreminetCookies, null, sentBefore + 1).Object;
                Assert.Equal("UTC", sent["timezone"].Values["0"]);
                Assert.Equal(engine.Store.BaseUri + "web/main.html", engine.Settings.MyNokiaMiniview);
                Assert.Equal(ETargetBrowser.BOTH, EngineHarness.WaitFor(engine.Ui, ECommandNumber.UpdateBrowsers, null, browsedBefore + 1).Object);

                // a new value from the store server goes to the browsers
                engine.Send(ECommandNumber.PreminetCookiesReceived, new Dictionary<string, CookieOperation> { { "timezone", Cookie("timezone", "CET") } });
                sent = (Dictionary<string, CookieOperation>)EngineHarness.WaitFor(engine.Server, ECommandNumber.UpdatePreminetCookies, null, sentBefore + 2).Object;
                Assert.Equal("CET", sent["timezone"].Values["0"]);
                EngineHarness.WaitFor(engine.Ui, ECommandNumber.UpdateBrowsers, null, browsedBefore + 2);

                // a new value seen by a browser goes to the server and to the other browser; other cookies stay out
                ALDAVOHttpCookie browserCookie = new ALDAVOHttpCookie();
                browserCookie.CookieString = "locale=fi-FI; other=o2";
                browserCookie.SourceUrl = "http://127.0.0.1/";
                browserCookie.ESource = ECookieSource.COOKIE_SOURCE_MINI_VIEW;
                engine.Send(ECommandNumber.HTTPCookiesReceived, browserCookie);
                sent = (Dictionary<string, CookieOperation>)EngineHarness.WaitFor(engine.Server, ECommandNumber.UpdatePreminetCookies, null, sentBefore + 3).Object;
                Assert.Equal(new[] { "locale", "timezone" }, sent.Keys.OrderBy(k => k));
                Assert.Equal("fi-FI", sent["locale"].Values["0"]);
                Assert.Equal(ETargetBrowser.LANDING_VIEW, EngineHarness.WaitFor(engine.Ui, ECommandNumber.UpdateBrowsers, null, browsedBefore + 3).Object);
            }
        }

        [Fact]
        public void ACookieOfSeveralCrumbsReachesTheBrowsersWhole()
        {
            using (TempFolder folder = new TempFolder())
            {
                CookieSync sync = new CookieSync(folder.Path);
                sync.Setup("ssid");
                sync.UpdateSharedCookies("locale");
                CookieOperation cookie = Cookie("locale", "fi");
                cookie.Values.Add("1", "-FI");
                sync.SyncCookies(new Dictionary<string, CookieOperation> { { "locale", cookie } });

                Assert.Equal("locale=fi-FI", sync.GetHttpCookies().Last().CookieString);
            }
        }

        [Fact]
        public void CommandLinesRunAndAFailureIsShown()
        {
            using (EngineHarness engine = new EngineHarness())
            {
                string marker = Path.Combine(engine.Folder.Path, "ran");
                engine.Send(ECommandNumber.RunCommandLine, new ProcessStartInfo("/bin/sh", "-c 'touch \"" + marker + "\"'") { UseShellExecute = false });
                for (int i = 0; i < 100 && !File.Exists(marker); i++)
                    Thread.Sleep(50);
                Assert.True(File.Exists(marker));

                engine.Send(ECommandNumber.RunCommandLine, new ProcessStartInfo(Path.Combine(engine.Folder.Path, "missing-program")) { UseShellExecute = false });
                NotificationMessage message = (NotificationMessage)EngineHarness.WaitFor(engine.Ui, ECommandNumber.SendNotificationMessageNtf).Object;
                Assert.Equal(NotificationForum.Panel | NotificationForum.MessageBox, message.NotificationForum);
            }
        }

        [Fact]
        public void NotificationItemsReachTheUiOnce()
        {
            using (EngineHarness engine = new EngineHarness())
            {
                NotificationMessage added = new NotificationMessage { Name = "New item" };
                engine.Send(ECommandNumber.AddNewItemNotification, added);
                Assert.Same(added, EngineHarness.WaitFor(engine.Ui, ECommandNumber.AddNewItemNotification).Object);
                engine.Send(ECommandNumber.UpdateNotificationItem, added);
                EngineHarness.WaitFor(engine.Ui, ECommandNumber.UpdateNotificationItem);

                // a response that passes the engine on its way to the UI is delivered once too
                engine.Send(ECommandNumber.GetActiveDevice);
                EngineHarness.WaitFor(engine.Ui, ECommandNumber.GetActiveDevice);
                Thread.Sleep(300);
                Assert.Equal(1, EngineHarness.Count(engine.Ui, ECommandNumber.AddNewItemNotification));
                Assert.Equal(1, EngineHarness.Count(engine.Ui, ECommandNumber.UpdateNotificationItem));
                Assert.Equal(1, EngineHarness.Count(engine.Ui, ECommandNumber.GetActiveDevice));
            }
        }

        [Fact]
        public void SaveSettingsWritesTheSettingsFile()
        {
            using (EngineHarness engine = new EngineHarness())
            {
                engine.Settings.ProxyAddress = "proxy.example:8080";
                engine.Send(ECommandNumber.SaveSettings);
                string saved = null;
                for (int i = 0; i < 100 && saved != "proxy.example:8080"; i++)
                {
                    Thread.Sleep(50);
                    try { saved = new Settings(engine.Folder.Path).ProxyAddress; } catch (System.Xml.XmlException) { }
                }
                Assert.Equal("proxy.example:8080", saved);
            }
        }

        [Fact]
        public void EveryCommandHasItsPluginAndAnUnknownOneIsRefused()
        {
            using (EngineHarness engine = new EngineHarness())
            {
                CommandItem unknown = new CommandItem((ECommandNumber)999);
                engine.Engine.EnqueueCommand(unknown);
                for (int i = 0; i < 100 && unknown.ErrorCode != AldavoError.NotFound; i++)
                    Thread.Sleep(50);
                Assert.Equal(AldavoError.NotFound, unknown.ErrorCode);
            }

            global::Engine.CommandProcessor.CommandProcessorPlugins plugins = new global::Engine.CommandProcessor.CommandProcessorPlugins();
            plugins.Initialize();
            for (ECommandNumber command = ECommandNumber.AllCreated; command <= ECommandNumber.Quit; command++)
                Assert.True(plugins.ContainsKey(command), command + " has no plugin");
            Assert.Equal(79, plugins.Count);
        }
    }
}
