// Stand-in for the connectivity layer's connection watch: every folder with a phone.xml under the phones folder
// is a connected phone. A folder that appears is a connection, one that goes is a disconnection, and a phone.xml
// written again is a change of the phone. The folder is looked at once a second.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace PhoneConnectivity
{
    public class HandsetMonitor
    {
        private readonly string m_root;
        private readonly Dictionary<string, DateTime> m_seen = new Dictionary<string, DateTime>();
        private Timer m_timer;

        public HandsetMonitor(string phonesFolder)
        {
            m_root = phonesFolder;
        }

        /// <summary>
        /// A phone was connected (its folder appeared).
        /// </summary>
        public event Action<Handset> Connected;

        /// <summary>
        /// A phone was disconnected: the folder it was in.
        /// </summary>
        public event Action<string> Disconnected;

        /// <summary>
        /// A connected phone's phone.xml changed.
        /// </summary>
        public event Action<Handset> Changed;

        /// <summary>
        /// Looks at the phones folder now and then once a second.
        /// </summary>
        public void Start()
        {
            Scan();
            m_timer = new Timer(delegate { Scan(); }, null, 1000, 1000);
        }

        public void Stop()
        {
            if (m_timer != null)
                m_timer.Dispose();
        }

        /// <summary>
        /// Compares the phones folder with what was seen before, and tells of each difference.
        /// </summary>
        public void Scan()
        {
            lock (m_seen)
            {
                Dictionary<string, DateTime> now = new Dictionary<string, DateTime>();
                if (Directory.Exists(m_root))
                {
                    foreach (string folder in Directory.GetDirectories(m_root))
                    {
                        string phone = Path.Combine(folder, "phone.xml");
                        if (File.Exists(phone))
                            now[folder] = File.GetLastWriteTimeUtc(phone);
                    }
                }
                foreach (string folder in new List<string>(m_seen.Keys))
                {
                    if (!now.ContainsKey(folder))
                    {
                        m_seen.Remove(folder);
                        Tell(Disconnected, folder);
                    }
                }
                foreach (KeyValuePair<string, DateTime> phone in now)
                {
                    DateTime before;
                    bool known = m_seen.TryGetValue(phone.Key, out before);
                    if (known && before == phone.Value)
                        continue;
                    // a phone.xml that cannot be read yet is looked at again next time
                    if (Tell(known ? Changed : Connected, phone.Key))
                        m_seen[phone.Key] = phone.Value;
                }
            }
        }

        private static bool Tell(Action<Handset> handler, string folder)
        {
            Handset handset;
            try
            {
                handset = new Handset(folder);
            }
            catch (Exception)
            {
                return false;
            }
            if (handler != null)
                handler(handset);
            return true;
        }

        private static void Tell(Action<string> handler, string folder)
        {
            if (handler != null)
                handler(folder);
        }
    }
}
