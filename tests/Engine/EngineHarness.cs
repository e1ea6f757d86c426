using System;
using System.Collections.Generic;
using System.Threading;
using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.Queueing;
using Common;
using Xunit;

namespace JalroTor.Tests.Engine
{
    /// <summary>
    /// A phone as the engine sees it, with fixed values.
    /// </summary>
    public sealed class TestDevice : IDevice
    {
        public TestDevice(string serialNumber) { SerialNumber = serialNumber; }
        public string SerialNumber { get; private set; }
        public string FriendlyName { get { return "Test phone"; } }
        public string Model { get { return "RM-1"; } }
        public string DeviceModel { get { return "N95"; } }
        public List<int> MediaTypes { get { return new List<int>(); } }
        public bool IsConnected { get { return true; } }
        public bool IsFileSystemOpen { get { return true; } }
        public string ThemeFileName { get; set; }
        public string SSID { get { return "SSID-" + SerialNumber; } }
        public bool IsCatalogsCompatible { get { return true; } }
        public bool IsNSeriesDevice { get { return true; } }
        public EDeviceValidity DeviceValidity { get; set; }
        public string DeviceInfo { get { return ""; } }
        public string ClientInfo { get { return ""; } }
        public string FamilyUid { get { return "FAMILY-1"; } }
        public string NetworkInfo { get { return ""; } }
        public string VersionInfo { get { return ""; } }
        public MemoryStatus ExternalMemoryStatus { get { return null; } }
        public uint GetPurchaseHistoryFromDevice(string strHistoryFilePath) { return 0; }
        public uint SetPurchaseHistoryToDevice(string strHistoryFilePath) { return 0; }
        public string MobileClientVersion { get { return "1.0"; } }
    }

    /// <summary>
    /// A command as one of the engine's channels saw it.
    /// </summary>
    public sealed class Seen
    {
        public CommandItem Item;
        public ECommandNumber CommandNumber;
        public bool Response;
        public object Object, Object2;
        public AldavoError ErrorCode;
    }

    /// <summary>
    /// The real Engine with its plugins, started as the program starts it, with the test listening on the
    /// UI, server and phone channels. The phone channel answers SetActiveDevice with the test's phone, and each
    /// request in PhoneAnswers is answered by the function given for it, as the phone module would.
    /// </summary>
    public sealed class EngineHarness : IDisposable
    {
        public readonly TempFolder Folder = new TempFolder();
        public readonly Settings Settings;
        public readonly global::Engine.Engine Engine;
        public readonly TestDevice Device = new TestDevice("SERIAL-1");
        public readonly List<Seen> Ui = new List<Seen>(), Server = new List<Seen>(), Phone = new List<Seen>();
        public readonly Dictionary<ECommandNumber, Action<CommandItem>> PhoneAnswers = new Dictionary<ECommandNumber, Action<CommandItem>>();
        public readonly Dictionary<ECommandNumber, Action<CommandItem>> ServerAnswers = new Dictionary<ECommandNumber, Action<CommandItem>>();

        public EngineHarness()
        {
            Settings = new Settings(Folder.Path);
            Environment.SetEnvironmentVariable("JALROTOR_COOKIE_JAR", System.IO.Path.Combine(Folder.Path, "InternetCookies.txt"));
            Engine = new global::Engine.Engine(Settings, AldavoConsts.QueueNotificationLimit);
            Engine.EngineEvent.AddListener(Settings.OnEngineEvent);
            Engine.UIEvent.AddListener((item, engine, settings) => Record(Ui, item));
            Engine.ServerCommEvent.AddListener((item, engine, settings) => Answer(Server, ServerAnswers, item));
            Engine.PhoneCommEvent.AddListener((item, engine, settings) => Answer(Phone, PhoneAnswers, item));
            PhoneAnswers[ECommandNumber.SetActiveDevice] = item => item.Object = Device;
            Engine.Start();
        }

        private static void Record(List<Seen> seen, CommandItem item)
        {
            lock (seen)
            {
                seen.Add(new Seen { Item = item, CommandNumber = item.CommandNumber, Response = item.Processed,
                                    Object = item.Object, Object2 = item.Object2, ErrorCode = item.ErrorCode });
            }
        }

        private void Answer(List<Seen> seen, Dictionary<ECommandNumber, Action<CommandItem>> answers, CommandItem item)
        {
            Record(seen, item);
            Action<CommandItem> answer;
            if (!item.Processed && answers.TryGetValue(item.CommandNumber, out answer))
            {
                answer(item);
                Engine.EnqueueCommand(item);
            }
        }

        public void Send(ECommandNumber command, object data = null, object data2 = null)
        {
            CommandItem item = new CommandItem(command);
            item.Object = data;
            item.Object2 = data2;
            Engine.EnqueueCommand(item);
        }

        /// <summary>
        /// Waits for a command on a channel, the n-th one that matches.
        /// </summary>
        public static Seen WaitFor(List<Seen> seen, ECommandNumber command, Func<Seen, bool> match = null, int nth = 1)
        {
            for (int i = 0; i < 200; i++)
            {
                lock (seen)
                {
                    List<Seen> found = seen.FindAll(s => s.CommandNumber == command && (match == null || match(s)));
                    if (found.Count >= nth)
                        return found[nth - 1];
                }
                Thread.Sleep(50);
            }
            lock (seen)
                throw new Xunit.Sdk.XunitException("the engine sent no " + command + " (" + nth + "); it sent: " +
                                                   string.Join(", ", seen.ConvertAll(s => s.CommandNumber + (s.Response ? "/response" : ""))));
        }

        public static int Count(List<Seen> seen, ECommandNumber command, Func<Seen, bool> match = null)
        {
            lock (seen) { return seen.FindAll(s => s.CommandNumber == command && (match == null || match(s))).Count; }
        }

        /// <summary>
        /// Makes the test's phone the active one, as the UI does when a phone is chosen.
        /// </summary>
        public void ActivatePhone()
        {
            Send(ECommandNumber.SetActiveDevice, Device);
            WaitFor(Ui, ECommandNumber.PurchaseHistorySyncNtf);
        }

        public void Dispose()
        {
            Send(ECommandNumber.Shutdown);
            Send(ECommandNumber.Quit);
            Engine.Join();
            Folder.Dispose();
        }
    }
}
