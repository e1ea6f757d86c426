using System;
using System.Threading;
using Aldavo.Common;
using Aldavo.Common.Queueing;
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
            global::Engine.Engine engine = new global::Engine.Engine(settings, AldavoConsts.QueueNotificationLimit);
            engine.EngineEvent.AddListener(settings.OnEngineEvent);
            engine.Start();

            engine.EnqueueCommand(new CommandItem(ECommandNumber.AllCreated));
            engine.EnqueueCommand(new CommandItem(ECommandNumber.UIInitialized));

            // Until the main window comes in, the user ends the program with Ctrl+C.
            ManualResetEvent end = new ManualResetEvent(false);
            Console.CancelKeyPress += delegate (object sender, ConsoleCancelEventArgs e)
            {
                e.Cancel = true;
                end.Set();
            };
            Console.WriteLine("JalroTor is running; Ctrl+C ends it.");
            end.WaitOne();

            Shutdown(engine);
        }

        /// <summary>
        /// Tells the modules to shut down, then to quit; the Engine's queue stops on Quit.
        /// </summary>
        public static void Shutdown(global::Engine.Engine engine)
        {
            engine.EnqueueCommand(new CommandItem(ECommandNumber.Shutdown));
            engine.EnqueueCommand(new CommandItem(ECommandNumber.Quit));
            engine.Join();
        }
    }
}
