using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Common;

namespace JalroTor.Tests
{
    /// <summary>
    /// A folder of its own for a test, deleted at the end.
    /// </summary>
    public sealed class TempFolder : IDisposable
    {
        public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "jalrotor-tests-" + Guid.NewGuid().ToString("N"));

        public TempFolder()
        {
            Directory.CreateDirectory(Path);
        }

        public void Dispose()
        {
            try { Directory.Delete(Path, true); } catch (IOException) { }
        }
    }

    /// <summary>
    /// An engine that keeps what is enqueued.
    /// </summary>
    public sealed class RecordingEngine : IEngine
    {
        public readonly List<CommandItem> Commands = new List<CommandItem>();

        public ulong EnqueueCommand(CommandItem commandItem)
        {
            lock (Commands) { Commands.Add(commandItem); }
            return (ulong)Commands.Count;
        }

        public IEngineDispatcher EngineDispatcher { get { return null; } }
    }

    /// <summary>
    /// An HTTP server on 127.0.0.1 that answers each path with the content given for it.
    /// A path with a delay sends half of its body, then waits that long before the rest.
    /// </summary>
    public sealed class LocalHttpServer : IDisposable
    {
        private class Route { public string ContentType; public byte[] Body; public string Disposition; public int DelayMs; public int Status = 200; }

        private readonly HttpListener m_listener = new HttpListener();
        private readonly Dictionary<string, Route> m_routes = new Dictionary<string, Route>();
        public readonly string BaseUri;

        public LocalHttpServer()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUri = "http://127.0.0.1:" + port + "/";
            m_listener.Prefixes.Add(BaseUri);
            m_listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string Add(string path, string contentType, byte[] body, string disposition = null, int delayMs = 0)
        {
            lock (m_routes) { m_routes[path] = new Route { ContentType = contentType, Body = body, Disposition = disposition, DelayMs = delayMs }; }
            return BaseUri + path.TrimStart('/');
        }

        public string Add(string path, string contentType, string body, int status = 200)
        {
            string uri = Add(path, contentType, Encoding.UTF8.GetBytes(body));
            lock (m_routes) { m_routes[path].Status = status; }
            return uri;
        }

        private void Serve()
        {
            while (m_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = m_listener.GetContext(); } catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(delegate { Answer(context); });
            }
        }

        private void Answer(HttpListenerContext context)
        {
            Route route;
            lock (m_routes) { m_routes.TryGetValue(context.Request.Url.PathAndQuery, out route); }
            try
            {
                if (route == null)
                {
                    context.Response.StatusCode = 404;
                    context.Response.Close();
                    return;
                }
                context.Response.StatusCode = route.Status;
                context.Response.ContentType = route.ContentType;
                if (route.Disposition != null)
                    context.Response.AddHeader("Content-Disposition", route.Disposition);
                context.Response.ContentLength64 = route.Body.Length;
                int half = route.DelayMs > 0 ? route.Body.Length / 2 : route.Body.Length;
                context.Response.OutputStream.Write(route.Body, 0, half);
                context.Response.OutputStream.Flush();
                Thread.Sleep(route.DelayMs);
                context.Response.OutputStream.Write(route.Body, half, route.Body.Length - half);
                context.Response.Close();
            }
            catch (Exception) { }
        }

        public void Dispose()
        {
            m_listener.Close();
        }
    }
}
