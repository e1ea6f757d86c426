using System;
using System.Collections.Generic;
using System.Threading;
using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.Queueing;
using Aldavo.Engine.Device;
using Common;
using Xunit;

namespace JalroTor.Tests.Engine
{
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
    /// The real Engine, its plugins and modules, started as the program starts them, on copies of the sample phones
    /// in a temporary folder and with the store-server stand-in on 127.0.0.1; the test listens on the UI, server and
    /// phone channels.
    /// </summary>
    public sealed class EngineHarness : IDisposable
    {
        public readonly TempFolder Folder = new TempFolder();
        public readonly Settings Settings;
        public readonly List<AbstractRunnable> Modules;
        public readonly global::Engine.Engine Engine;
        public readonly List<Seen> Ui = new List<Seen>(), Server = new List<Seen>(), Phone = new List<Seen>();
        public readonly StoreServer.StoreServer Store;
        public MobileDevice Device;

        /// <summary>
        /// The UI module, when the harness starts it as the program does: after the modules, before AllCreated.
        /// </summary>
        public JalroTor.UI UI;

        static EngineHarness()
        {
            // the tests start a UI (a message loop on its own thread) again and again in one process: Mono's X input
            // method is not safe for that (a crash in XFilterEvent while another UI thread creates a text box's context)
            Environment.SetEnvironmentVariable("MONO_WINFORMS_XIM_STYLE", "disabled");
        }

        /// <param name="phones">the sample phones (folders of stubs/phone/samples) connected at the start</param>
        public EngineHarness(params string[] phones) : this(false, phones)
        {
        }

        public EngineHarness(bool startUI, params string[] phones) : this(startUI, null, phones)
        {
        }

        public EngineHarness(bool startUI, Action<string> preparePhones, params string[] phones) : this(startUI, preparePhones, false, phones)
        {
        }

        /// <param name="preparePhones">changes the copied phones (the phones folder) before the start</param>
        /// <param name="firstStart">the UI starts as on the program's first start, with the first-time disclaimer</param>
        public EngineHarness(bool startUI, Action<string> preparePhones, bool firstStart, params string[] phones)
        {
            Settings = new Settings(Folder.Path);
            Settings.PhonesFolder = System.IO.Path.Combine(Folder.Path, "Phones");
            Store = new StoreServer.StoreServer(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data"), 0);
            Settings.MasterUri = Store.BaseUri + "config";
            foreach (string phone in phones)
                SamplePhones.Copy(phone, Settings.PhonesFolder);
            if (preparePhones != null)
                preparePhones(Settings.PhonesFolder);
            Environment.SetEnvironmentVariable("JALROTOR_COOKIE_JAR", System.IO.Path.Combine(Folder.Path, "InternetCookies.txt"));
            // the program has one ServerComm a process; its HTTP manager's shutdown flag is static, so it is cleared
            // for each start here
            typeof(Aldavo.ServerComm.HTTPManager.HTTPManager2).GetField("s_shutdown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
            // and its favourites manager (one a process, which keeps each phone's favourites) starts empty
            typeof(global::Engine.EngineServices.Favorites.FavoritesManager).GetField("s_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            Modules = JalroTor.Program.StartModules(Settings);
            Engine = (global::Engine.Engine)Modules[0];
            Engine.UIEvent.AddListener((item, engine, settings) => Record(Ui, item));
            Engine.ServerCommEvent.AddListener((item, engine, settings) => Record(Server, item));
            Engine.PhoneCommEvent.AddListener((item, engine, settings) => Record(Phone, item));
            if (startUI)
            {
                Settings.FirstTimeDisclaimer = firstStart;
                UI = JalroTor.Program.StartUI(Engine, Settings);
            }
            Send(ECommandNumber.AllCreated);
            Send(ECommandNumber.UIInitialized);
            // the disclaimer holds the Engine until it is answered
            if (!firstStart)
                WaitFor(Ui, ECommandNumber.EnumeratingDevicesDoneNtf);
        }

        private static void Record(List<Seen> seen, CommandItem item)
        {
            lock (seen)
            {
                seen.Add(new Seen { Item = item, CommandNumber = item.CommandNumber, Response = item.Processed,
                                    Object = item.Object, Object2 = item.Object2, ErrorCode = item.ErrorCode });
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
        /// Makes the first phone of the phone list the active one, as the UI does when a phone is chosen,
        /// and waits until its purchase history is synchronized.
        /// </summary>
        public void ActivatePhone()
        {
            int lists = Count(Ui, ECommandNumber.GetDeviceList);
            Send(ECommandNumber.GetDeviceList);
            Device = (MobileDevice)((List<IDevice>)WaitFor(Ui, ECommandNumber.GetDeviceList, null, lists + 1).Object)[0];
            int synchronized = Count(Phone, ECommandNumber.SendPurchaseHistory);
            Send(ECommandNumber.SetActiveDevice, Device);
            WaitFor(Phone, ECommandNumber.SendPurchaseHistory, null, synchronized + 1);
        }

        public void Dispose()
        {
            // dialogs and a main window left open by a test are closed without asking, each dialog once its
            // ShowDialog has destroyed its window (the main window closed inside a dialog's ending loop left the UI's
            // thread in its message loop for good); again while one is open (the code that showed a dialog may show another)
            for (int i = 0; i < 20 && System.Windows.Forms.Application.OpenForms.Count > 0; i++)
            {
                List<System.Windows.Forms.Form> forms = new List<System.Windows.Forms.Form>();
                foreach (System.Windows.Forms.Form open in System.Windows.Forms.Application.OpenForms)
                    forms.Insert(open is MainForm ? forms.Count : 0, open);
                foreach (System.Windows.Forms.Form form in forms)
                    if (form.IsHandleCreated)
                    {
                        form.Invoke((System.Windows.Forms.MethodInvoker)delegate
                        {
                            if (form is MainForm)
                                ((MainForm)form).DirectShutdown = ((MainForm)form).ShutdownEnabled = true;
                            form.Close();
                        });
                        for (int j = 0; j < 100 && !(form is MainForm) && form.IsHandleCreated; j++)
                            System.Threading.Thread.Sleep(50);
                    }
                System.Threading.Thread.Sleep(100);
            }
            JalroTor.Program.Shutdown(Modules);
            // the UI's thread ends before the next start's (two message loops at once crash Mono's X input method)
            if (UI != null)
                System.Threading.Tasks.Task.Run(() => UI.Join()).Wait(20000);
            Store.Dispose();
            Folder.Dispose();
        }
    }
}
