using System;
using System.Collections.Generic;
using Aldavo.Common;
using Aldavo.Common.Queueing;
using Aldavo.Engine.Device;
using Aldavo.ServerComm;
using Common;

namespace JalroTor
{
    /// <summary>
    /// The program's start: the settings, the Engine and its modules, each on its own thread.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Settings settings = new Settings();
            List<AbstractRunnable> modules = StartModules(settings);
            IEngine engine = (IEngine)modules[0];
            UI ui = StartUI(engine, settings);
            engine.EnqueueCommand(new CommandItem(ECommandNumber.AllCreated));
            engine.EnqueueCommand(new CommandItem(ECommandNumber.UIInitialized));

            // The program ends when the main window is closed.
            ui.Join();
            Shutdown(modules);
        }

        /// <summary>
        /// Creates the UI module, joins it to the Engine, and starts it: the main window opens on the UI's thread.
        /// </summary>
        public static UI StartUI(IEngine engine, Settings settings)
        {
            UI ui = new UI();
            ui.InitializeModule(engine, AldavoConsts.QueueNotificationLimit, settings);
            ui.Start();
            return ui;
        }

        /// <summary>
        /// Creates the Engine and the modules, joins them, and starts each on its thread; the Engine comes first.
        /// </summary>
        public static List<AbstractRunnable> StartModules(Settings settings)
        {
            global::Engine.Engine engine = new global::Engine.Engine(settings, AldavoConsts.QueueNotificationLimit);
            engine.EngineEvent.AddListener(settings.OnEngineEvent);
            PhoneComm phoneComm = new PhoneComm(settings.PhonesFolder);
            phoneComm.InitializeModule(engine, AldavoConsts.QueueNotificationLimit, settings);
            ServerComm serverComm = new ServerComm(engine, AldavoConsts.QueueNotificationLimit, settings);
            List<AbstractRunnable> modules = new List<AbstractRunnable> { engine, phoneComm, serverComm };
            foreach (AbstractRunnable module in modules)
            {
                module.Start();
            }
            return modules;
        }

        /// <summary>
        /// Tells the modules to shut down, then to quit, and waits until each has ended.
        /// </summary>
        public static void Shutdown(List<AbstractRunnable> modules)
        {
            IEngine engine = (IEngine)modules[0];
            engine.EnqueueCommand(new CommandItem(ECommandNumber.Shutdown));
            engine.EnqueueCommand(new CommandItem(ECommandNumber.Quit));
            foreach (AbstractRunnable module in modules)
            {
                module.Join();
            }
        }
    }
}
