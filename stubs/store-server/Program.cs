// Stand-in for the content store's server (see StoreServer.cs): the command that starts it.
using System;
using System.IO;
using System.Threading;

namespace StoreServer
{
    public static class Program
    {
        /// <summary>
        /// StoreServer.exe [port] [data folder]: serves http://127.0.0.1:port/ (8080 by default) from the data folder
        /// (data beside the program by default) until it is ended (Ctrl+C).
        /// </summary>
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            string data = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            StoreServer server = new StoreServer(data, port);
            Console.WriteLine("Store server on " + server.BaseUri + "; the client's MasterUri is " + server.BaseUri + "config");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
