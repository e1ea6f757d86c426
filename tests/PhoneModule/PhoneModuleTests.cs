using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.DataTypes.Preminet20;
using Aldavo.Common.Queueing;
using Aldavo.Engine.Device;
using Common;
using JalroTor.Tests.Engine;
using Xunit;

namespace JalroTor.Tests.PhoneModule
{
    public class PhoneModuleTests
    {
        private static Seen Ask(EngineHarness engine, List<Seen> channel, ECommandNumber command, object data = null, object data2 = null)
        {
            int before = EngineHarness.Count(channel, command, s => s.Response);
            engine.Send(command, data, data2);
            return EngineHarness.WaitFor(channel, command, s => s.Response, before + 1);
        }

        private static string PhoneFile(EngineHarness engine, string phone, string path)
        {
            return Path.Combine(new[] { engine.Settings.PhonesFolder, phone }.Concat(path.Split('/')).ToArray());
        }

        /// <summary>
        /// A transfer of a file, with what its progress and completion told.
        /// </summary>
        private sealed class Transfer
        {
            public readonly BaseFileTransferInfo Info = new BaseFileTransferInfo();
            public readonly List<int> Progress = new List<int>();
            public readonly ManualResetEvent Done = new ManualResetEvent(false);
            public uint Status = uint.MaxValue;

            public Transfer(string source, string target, EFileTransferDirection direction, EFileTransferAction action = EFileTransferAction.CopyOnly)
            {
                Info.SourceFile = source;
                Info.TargetLocation = target;
                Info.Direction = direction;
                Info.Action = action;
                Info.AddProgressChangedListener((sender, percentage, data) => { lock (Progress) Progress.Add(percentage); return 0; });
                Info.AddProgressCompletedListener((sender, status, file) => { Status = status; Done.Set(); });
            }
        }

        private static Seen Send(EngineHarness engine, params Transfer[] transfers)
        {
            Seen answer = Ask(engine, engine.Ui, ECommandNumber.TransferFile, transfers.Select(t => t.Info).ToList());
            foreach (Transfer transfer in transfers)
                Assert.True(transfer.Done.WaitOne(10000));
            return answer;
        }

        [Fact]
        public void PhonesAreFoundListedAndActivated()
        {
            using (EngineHarness engine = new EngineHarness(SamplePhones.NokiaN95, SamplePhones.Nokia6300))
            {
                EngineHarness.WaitFor(engine.Ui, ECommandNumber.EnumeratingConnectedDevicesNtf);
                List<IDevice> phones = (List<IDevice>)Ask(engine, engine.Ui, ECommandNumber.GetDeviceList).Object;
                Assert.Equal(new[] { "Nokia 6300", "Nokia N95" }, phones.Select(p => p.FriendlyName).OrderBy(n => n));
                Assert.All(phones, p => Assert.True(p.IsConnected && p.IsCatalogsCompatible));

                Seen active = Ask(engine, engine.Ui, ECommandNumber.GetActiveDevice);
                Assert.Equal(AldavoError.OK, active.ErrorCode);
                Assert.Contains(active.Object, phones);

                IDevice n95 = phones.Single(p => p.DeviceModel == "NokiaN95");
                Seen activated = Ask(engine, engine.Ui, ECommandNumber.SetActiveDevice, n95);
                Assert.Equal(AldavoError.OK, activated.ErrorCode);
                Assert.Same(n95, activated.Object);
                Assert.Same(n95, EngineHarness.WaitFor(engine.Server, ECommandNumber.SetActiveDevice, s => s.Response).Object);
                Assert.Same(n95, Ask(engine, engine.Ui, ECommandNumber.GetActiveDevice).Object);
                Assert.Equal("356938035643809", n95.SerialNumber);
                Assert.NotNull(n95.ExternalMemoryStatus);
                Assert.Null(phones.Single(p => p.DeviceModel == "Nokia6300").ExternalMemoryStatus);
            }
        }

        [Fact]
        public void ConnectingDisconnectingAndRemovingPhonesIsAnnounced()
        {
            using (EngineHarness engine = new EngineHarness(SamplePhones.Nokia6300))
            {
                SamplePhones.Copy(SamplePhones.NokiaN95, engine.Settings.PhonesFolder);
                IDevice added = (IDevice)EngineHarness.WaitFor(engine.Ui, ECommandNumber.DeviceAddedNtf).Object;
                Assert.Equal("Nokia N95", added.FriendlyName);
                Assert.Same(added, Ask(engine, engine.Ui, ECommandNumber.CreateDevice, added.SerialNumber).Object);

                Directory.Delete(Path.Combine(engine.Settings.PhonesFolder, SamplePhones.NokiaN95), true);
                Assert.Same(added, EngineHarness.WaitFor(engine.Ui, ECommandNumber.DeviceRemovedNtf).Object);
                Assert.False(added.IsConnected);
                Assert.Contains(added, (List<IDevice>)Ask(engine, engine.Ui, ECommandNumber.GetDeviceList).Object);

                Assert.Equal(AldavoError.OK, Ask(engine, engine.Ui, ECommandNumber.RemoveDevice, added).ErrorCode);
                EngineHarness.WaitFor(engine.Ui, ECommandNumber.DeviceListUpdatedNtf);
                Assert.DoesNotContain(added, (List<IDevice>)Ask(engine, engine.Ui, ECommandNumber.GetDeviceList).Object);

                IDevice connected = ((List<IDevice>)Ask(engine, engine.Ui, ECommandNumber.GetDeviceList).Object)[0];
                Assert.Equal(AldavoError.AlreadyInUse, Ask(engine, engine.Ui, ECommandNumber.RemoveDevice, connected).ErrorCode);
            }
        }

        [Fact]
        public void ARenamedPhoneKeepsItsNameAfterARestart()
        {
            using (EngineHarness engine = new EngineHarness(SamplePhones.Nokia6300))
            {
                engine.ActivatePhone();
                Ask(engine, engine.Ui, ECommandNumber.SetFriendlyName, engine.Device, "Work phone");
                Assert.Equal("Work phone", ((IDevice)EngineHarness.WaitFor(engine.Ui, ECommandNumber.DeviceUpdatedNtf).Object).FriendlyName);
                Assert.Contains("<friendlyName>Work phone</friendlyName>", File.ReadAllText(PhoneFile(engine, SamplePhones.Nokia6300, "phone.xml")));

                Directory.Delete(Path.Combine(engine.Settings.PhonesFolder, SamplePhones.Nokia6300), true);
                EngineHarness.WaitFor(engine.Ui, ECommandNumber.DeviceRemovedNtf);
                JalroTor.Program.Shutdown(engine.Modules);

                // the next start still knows the phone, though it is not connected
                List<AbstractRunnable> modules = JalroTor.Program.StartModules(engine.Settings);
                global::Engine.Engine next = (global::Engine.Engine)modules[0];
                ManualResetEvent listed = new ManualResetEvent(false);
                List<IDevice> phones = null;
                next.UIEvent.AddListener((item, e, s) => { if (item.CommandNumber == ECommandNumber.GetDeviceList) { phones = (List<IDevice>)item.Object; listed.Set(); } });
                next.EnqueueCommand(new CommandItem(ECommandNumber.GetDeviceList));
                Assert.True(listed.WaitOne(5000));
                JalroTor.Program.Shutdown(modules);
                IDevice known = Assert.Single(phones);
                Assert.Equal("Work phone", known.FriendlyName);
                Assert.False(known.IsConnected);
            }
        }

        [Fact]
        public void FoldersFilesApplicationsAndMemoryOfTheActivePhone()
        {
            using (EngineHarness engine = new EngineHarness(SamplePhones.NokiaN95))
            {
                engine.ActivatePhone();
                Dictionary<string, string> paths = (Dictionary<string, string>)EngineHarness.WaitFor(engine.Ui, ECommandNumber.GetDevicePaths).Object;
                Assert.Equal(new[] { "PhoneMemoryRoot", "MemoryCardRoot" }, paths.Keys.Take(2));
                Assert.Equal("Sounds\\Digital\\", paths["DigitalSounds"]);

                string[] folders = { "\\\\C:\\Data\\Images\\", "\\\\E:\\Sounds\\Digital\\", "\\\\E:\\Games\\" };
                Seen listing = Ask(engine, engine.Ui, ECommandNumber.GetDeviceFileList, folders);
                List<IDeviceFileInfo>[] files = (List<IDeviceFileInfo>[])listing.Object;
                Assert.Same(folders, listing.Object2);
                IDeviceFileInfo image = Assert.Single(files[0]);
                Assert.Equal("Sunset.png", image.Name);
                Assert.Equal("image/png", image.MIMEType);
                Assert.Equal(folders[0], image.Location);
                Assert.Equal("Chime.mid", Assert.Single(files[1]).Name);
                Assert.Empty(files[2]);

                ApplicationInfo maps = Assert.Single((List<ApplicationInfo>)Ask(engine, engine.Ui, ECommandNumber.GetDeviceApplicationList).Object);
                Assert.Equal("0x2000AFDE", maps.Uid);

                List<MemoryStatus> memory = (List<MemoryStatus>)Ask(engine, engine.Ui, ECommandNumber.GetDeviceMemoryStatus).Object;
                MemoryStatus phoneMemory = memory.Single(m => m.MediaType == "device");
                Assert.Equal("C", phoneMemory.DriveLetter);
                Assert.Equal(125829120 - new FileInfo(PhoneFile(engine, SamplePhones.NokiaN95, "C/Data/Images/Sunset.png")).Length, long.Parse(phoneMemory.AvailableAmount));
                Assert.Equal("E", memory.Single(m => m.MediaType == "memcard").DriveLetter);
            }
        }

        [Fact]
        public void FilesAreCopiedInstalledAndSetOnThePhoneAndCopiedBack()
        {
            using (EngineHarness engine = new EngineHarness(SamplePhones.NokiaN95))
            {
                engine.ActivatePhone();
                string picture = Path.Combine(engine.Folder.Path, "picture.png");
                File.WriteAllBytes(picture, new byte[50000]);
                string game = Path.Combine(engine.Folder.Path, "Snake.sis");
                File.WriteAllBytes(game, new byte[100]);
                Transfer wallpaper = new Transfer(picture, "\\\\C:\\Data\\Images\\", EFileTransferDirection.ToDevice, EFileTransferAction.SetWallPaper);
                Transfer install = new Transfer(game, "\\\\C:\\Data\\Others\\", EFileTransferDirection.ToDevice, EFileTransferAction.Install);
                Transfer back = new Transfer("\\\\E:\\Sounds\\Digital\\Chime.mid", engine.Folder.Path, EFileTransferDirection.ToPC);

                Seen answer = Send(engine, wallpaper, install, back);

                Assert.Equal(AldavoError.OK, answer.ErrorCode);
                Assert.All(new[] { wallpaper, install, back }, t => Assert.Equal(0u, t.Status));
                Assert.Contains(wallpaper.Progress, p => p > 0 && p < 100);
                Assert.True(File.Exists(PhoneFile(engine, SamplePhones.NokiaN95, "C/Data/Images/picture.png")));
                Assert.Contains("<wallpaper>C:\\Data\\Images\\picture.png</wallpaper>", File.ReadAllText(PhoneFile(engine, SamplePhones.NokiaN95, "phone.xml")));
                List<ApplicationInfo> applications = (List<ApplicationInfo>)Ask(engine, engine.Ui, ECommandNumber.GetDeviceApplicationList).Object;
                Assert.Contains(applications, a => a.Name == "Snake" && a.Uid == install.Info.ApplicationUid);
                Assert.Equal("Chime.mid", back.Info.Filename);
                Assert.True(File.Exists(Path.Combine(engine.Folder.Path, "Chime.mid")));

                // a second copy of the same file gets a name of its own
                Transfer again = new Transfer(picture, "\\\\C:\\Data\\Images\\", EFileTransferDirection.ToDevice);
                Send(engine, again);
                Assert.Equal("picture(1).png", again.Info.Filename);
            }
        }

        [Fact]
        public void ApplicationsAreUninstalledFilesDeletedAndContentSet()
        {
            using (EngineHarness engine = new EngineHarness(SamplePhones.NokiaN95))
            {
                engine.ActivatePhone();
                List<ApplicationInfo> applications = (List<ApplicationInfo>)Ask(engine, engine.Ui, ECommandNumber.GetDeviceApplicationList).Object;
                Seen uninstalled = Ask(engine, engine.Ui, ECommandNumber.UninstallApplication, applications);
                Assert.Equal(AldavoError.OK, uninstalled.ErrorCode);
                Assert.True(Assert.Single((List<ApplicationInfo>)uninstalled.Object).Uninstalled);
                Assert.Empty((List<ApplicationInfo>)Ask(engine, engine.Ui, ECommandNumber.GetDeviceApplicationList).Object);

                Assert.Equal(AldavoError.OK, Ask(engine, engine.Ui, ECommandNumber.SetRingtone, "\\\\E:\\Sounds\\Digital\\Chime.mid").ErrorCode);
                Assert.Equal(AldavoError.OK, Ask(engine, engine.Ui, ECommandNumber.SetWallpaper, "\\\\C:\\Data\\Images\\Sunset.png").ErrorCode);
                Assert.Equal(AldavoError.OK, Ask(engine, engine.Ui, ECommandNumber.SetTheme, "\\\\C:\\Data\\Images\\Sunset.png").ErrorCode);
                string phone = File.ReadAllText(PhoneFile(engine, SamplePhones.NokiaN95, "phone.xml"));
                Assert.Contains("<ringtone>E:\\Sounds\\Digital\\Chime.mid</ringtone>", phone);
                Assert.Contains("<theme>C:\\Data\\Images\\Sunset.png</theme>", phone);

                Seen deleted = Ask(engine, engine.Ui, ECommandNumber.DeleteFile, new List<DeleteFileInfo> { new DeleteFileInfo { FileName = "C:\\Data\\Images\\Sunset.png" } });
                Assert.True(Assert.Single((List<DeleteFileInfo>)deleted.Object).Deleted);
                Assert.False(File.Exists(PhoneFile(engine, SamplePhones.NokiaN95, "C/Data/Images/Sunset.png")));

                // what is not there
                deleted = Ask(engine, engine.Ui, ECommandNumber.DeleteFile, new List<DeleteFileInfo> { new DeleteFileInfo { FileName = "C:\\Data\\Images\\Sunset.png" } });
                Assert.Equal(AldavoError.NotFound, deleted.ErrorCode);
                Assert.False(Assert.Single((List<DeleteFileInfo>)deleted.Object).Deleted);
                Assert.Equal(AldavoError.NotFound, Ask(engine, engine.Ui, ECommandNumber.SetWallpaper, "\\\\C:\\Data\\Images\\Sunset.png").ErrorCode);
                Assert.Equal(AldavoError.DeviceOperationFailed, Ask(engine, engine.Ui, ECommandNumber.UninstallApplication, applications).ErrorCode);
            }
        }

        [Fact]
        public void PhoneInformationGoesToTheServerModule()
        {
            using (EngineHarness engine = new EngineHarness(SamplePhones.NokiaN95))
            {
                engine.ActivatePhone();
                Assert.Equal(engine.Device.ClientInfo, Ask(engine, engine.Server, ECommandNumber.GetClientInfo).Object);
                Assert.StartsWith("<client><software", engine.Device.ClientInfo);
                Assert.Equal("Nokia N95 (RM-159)", Ask(engine, engine.Server, ECommandNumber.GetDeviceInfo).Object);
                Assert.Equal("V 21.0.016", Ask(engine, engine.Server, ECommandNumber.GetVersionInfo, engine.Device).Object);
                Assert.StartsWith("<network><mcc>244</mcc>", (string)Ask(engine, engine.Server, ECommandNumber.GetNetworkInfo).Object);
                Assert.Equal("NokiaN95", Ask(engine, engine.Server, ECommandNumber.GetDeviceModel).Object);
            }
        }

        [Fact]
        public void PaymentSmsIsSentThroughThePhone()
        {
            using (EngineHarness engine = new EngineHarness(SamplePhones.NokiaN95))
            {
                engine.ActivatePhone();
                CommandItem sms = new CommandItem(ECommandNumber.SendSMS);
                sms.Object = new Dictionary<string, SMSDetail> { { "12345", new SMSDetail { Address = "12345", Message = "BUY 42" } } };
                ManualResetEvent executed = new ManualResetEvent(false);
                sms.CommandExecutedEvent += (sender, data) => executed.Set();
                engine.Engine.EnqueueCommand(sms);

                Assert.True(executed.WaitOne(5000));
                Assert.Equal(AldavoError.OK, sms.ErrorCode);
                Assert.Equal("to: 12345" + Environment.NewLine + "BUY 42", Assert.Single(engine.Device.Handset.SentSms));

                CommandItem empty = new CommandItem(ECommandNumber.SendSMS);
                executed.Reset();
                empty.CommandExecutedEvent += (sender, data) => executed.Set();
                engine.Engine.EnqueueCommand(empty);
                Assert.True(executed.WaitOne(5000));
                Assert.Equal(AldavoError.ObjectNull, empty.ErrorCode);
            }
        }

        [Fact]
        public void PurchaseHistoryIsSynchronizedWithThePhone()
        {
            using (EngineHarness engine = new EngineHarness(SamplePhones.NokiaN95))
            using (LocalHttpServer server = new LocalHttpServer())
            {

                // read from the phone on activation
                engine.ActivatePhone();
                Aldavo.Common.DataTypes.PurchaseSync.HistoryData chime = ((Aldavo.Common.DataTypes.PurchaseSync.HistoryData)EngineHarness.WaitFor(engine.Ui, ECommandNumber.PurchaseHistoryItemUpdated).Object);
                Assert.Equal("Chime", chime.Name);
                Assert.True(chime.ContentInMobile);

                // a purchase for the phone made on the PC is written to the phone at the next sync
                Catalog20 catalog = new Catalog20("urn:store:games");
                catalog.Entities = new Dictionary<string, Entity>();
                DataEntity entity = new DataEntity { Id = "snake-1", Name = "Snake" };
                entity.Details.Add("0", new Detail { Identifier = "target", Value = "terminal" });
                entity.PurchaseOptions.Add("0", new PurchaseOption { DownloadDetails = new ExtendedDownload { UriAddress = server.Add("/games/snake.jar", "application/java-archive", new byte[] { 80, 75 }) } });
                catalog.Entities.Add(entity.Id, entity);
                engine.Send(ECommandNumber.AddPurchaseToHistory, new CatalogNode { Key = entity.Id, Catalog = catalog });
                EngineHarness.WaitFor(engine.Ui, ECommandNumber.PurchaseDownloadCompleted);

                int synchronized = EngineHarness.Count(engine.Phone, ECommandNumber.SendPurchaseHistory);
                engine.Send(ECommandNumber.SetActiveDevice, engine.Device);
                EngineHarness.WaitFor(engine.Phone, ECommandNumber.SendPurchaseHistory, null, synchronized + 1);
                string phoneHistory = PhoneFile(engine, SamplePhones.NokiaN95, "history.xml");
                for (int i = 0; i < 100 && !File.ReadAllText(phoneHistory).Contains("snake-1"); i++)
                    Thread.Sleep(50);
                Assert.Contains("<EntityId>snake-1</EntityId>", File.ReadAllText(phoneHistory));
                Assert.Contains("<EntityId>chime-1</EntityId>", File.ReadAllText(phoneHistory));

                // the files of the sync are cleaned up; the PC's own history stays
                string folder = Folders.GetDeviceFolder(engine.Settings, engine.Device);
                for (int i = 0; i < 100 && Directory.GetFiles(folder, "*.xml").Length > 0; i++)
                    Thread.Sleep(50);
                Assert.Empty(Directory.GetFiles(folder, "*.xml"));
            }
        }

        [Fact]
        public void FavouritesAreKeptForEachPhone()
        {
            using (EngineHarness engine = new EngineHarness(SamplePhones.NokiaN95, SamplePhones.Nokia6300))
            {
                List<IDevice> phones = (List<IDevice>)Ask(engine, engine.Ui, ECommandNumber.GetDeviceList).Object;
                IDevice n95 = phones.Single(p => p.DeviceModel == "NokiaN95"), n6300 = phones.Single(p => p.DeviceModel == "Nokia6300");
                global::Engine.EngineServices.Favorites.Favorite games = new global::Engine.EngineServices.Favorites.Favorite { UserTitle = "Games", CatalogURI = "http://127.0.0.1/games", FolderID = "games" };
                global::Engine.EngineServices.Favorites.Favorite tones = new global::Engine.EngineServices.Favorites.Favorite { UserTitle = "Tones", CatalogURI = "http://127.0.0.1/tones", FolderID = "tones" };

                Ask(engine, engine.Ui, ECommandNumber.AddFavorite, games, n95);
                Ask(engine, engine.Ui, ECommandNumber.AddFavorite, tones, n95);
                games.Description = "All games";
                Ask(engine, engine.Ui, ECommandNumber.UpdateFavorite, games, n95);
                Ask(engine, engine.Ui, ECommandNumber.RemoveFavorite, new List<IFavorite> { tones }, n95);

                IFavorites n95Favorites = (IFavorites)Ask(engine, engine.Ui, ECommandNumber.GetFavorites, n95).Object;
                Assert.Equal("All games", Assert.Single(n95Favorites.GetFavorites().Values).Description);
                Assert.Empty(((IFavorites)Ask(engine, engine.Ui, ECommandNumber.GetFavorites, n6300).Object).GetFavorites());
                Assert.True(File.Exists(Path.Combine(Folders.GetDeviceFolder(engine.Settings, n95), "favorites.bin")));
                Assert.Equal(AldavoError.ObjectNull, Ask(engine, engine.Ui, ECommandNumber.GetFavorites).ErrorCode);
            }
        }

        [Fact]
        public void SettingsChangesSyncAndRightsObjectsAreAnswered()
        {
            using (EngineHarness engine = new EngineHarness(SamplePhones.NokiaN95))
            using (LocalHttpServer server = new LocalHttpServer())
            {
                engine.ActivatePhone();
                Assert.Equal(AldavoError.OK, Ask(engine, engine.Ui, ECommandNumber.SettingsChanged).ErrorCode);
                Assert.True(File.Exists(Path.Combine(engine.Settings.UserFolder, "Devices.xml")));
                engine.Send(ECommandNumber.SyncDevice);
                EngineHarness.WaitFor(engine.Phone, ECommandNumber.SyncDevice);

                string rights = server.Add("/rights/tune-1", "application/vnd.oma.drm.rights+xml", "<o-ex:rights/>");
                engine.Send(ECommandNumber.DownloadDRM, new List<RightsObject> { new RightsObject { Uri = rights } });
                for (int i = 0; i < 100 && !File.Exists(PhoneFile(engine, SamplePhones.NokiaN95, "C/Rights/tune-1.dr")); i++)
                    Thread.Sleep(50);
                Assert.Equal("<o-ex:rights/>", File.ReadAllText(PhoneFile(engine, SamplePhones.NokiaN95, "C/Rights/tune-1.dr")));
            }
        }

        [Fact]
        public void WithoutAConnectedPhoneDeviceCommandsFail()
        {
            using (EngineHarness engine = new EngineHarness())
            {
                Seen active = Ask(engine, engine.Ui, ECommandNumber.GetActiveDevice);
                Assert.Null(active.Object);
                Assert.Equal(AldavoError.NotFound, active.ErrorCode);
                Assert.Empty((List<IDevice>)Ask(engine, engine.Ui, ECommandNumber.GetDeviceList).Object);
                Assert.Equal(AldavoError.DeviceNotConnected, Ask(engine, engine.Ui, ECommandNumber.GetDeviceMemoryStatus).ErrorCode);
                Assert.Equal(AldavoError.DeviceNotConnected, Ask(engine, engine.Ui, ECommandNumber.GetDeviceFileList, new[] { "\\\\C:\\" }).ErrorCode);
            }
        }

        [Fact]
        public void TransfersStopWhenThePhoneIsFullOrRemoved()
        {
            using (EngineHarness engine = new EngineHarness(SamplePhones.Nokia6300))
            {
                engine.ActivatePhone();
                string video = Path.Combine(engine.Folder.Path, "video.mp4");
                File.WriteAllBytes(video, new byte[8 * 1024 * 1024]);

                Transfer tooBig = new Transfer(video, "\\\\C:\\Videos\\", EFileTransferDirection.ToDevice);
                Send(engine, tooBig);
                Assert.Equal((uint)AldavoError.DeviceMemoryFull, tooBig.Status);

                Transfer missing = new Transfer(Path.Combine(engine.Folder.Path, "none.mp4"), "\\\\C:\\Videos\\", EFileTransferDirection.ToDevice);
                Send(engine, missing);
                Assert.Equal((uint)AldavoError.NotFound, missing.Status);

                File.WriteAllBytes(video, new byte[1024 * 1024]);
                Transfer cut = new Transfer(video, "\\\\C:\\Videos\\", EFileTransferDirection.ToDevice);
                cut.Info.AddProgressChangedListener((sender, percentage, data) =>
                {
                    if (percentage > 0)
                        File.Delete(PhoneFile(engine, SamplePhones.Nokia6300, "phone.xml"));
                    return 0;
                });
                Seen answer = Send(engine, cut);
                Assert.Equal(AldavoError.DeviceConnectionLost, answer.ErrorCode);
                Assert.Equal((uint)AldavoError.DeviceConnectionLost, cut.Status);
                Assert.False(File.Exists(PhoneFile(engine, SamplePhones.Nokia6300, "C/Videos/video.mp4")));
            }
        }
    }
}
