/*
 * Keeps a store of purchase histories in step with purchases, downloads, local file changes and a
 * device's history file. Purchases, free items and client updates become history entries, are
 * added to the store and turned into download commands queued on the engine. Completion callbacks
 * count finished downloads per history key in a static counter and record downloaded files,
 * failures and UI confirmations in the store, while a file system watcher on the downloads folder
 * forwards renames and deletions to it. Synchronize merges the device's XML history and writes new
 * and removed entries to a sibling XML file. Initialize loads the binary-serialized store and
 * starts the watcher; Terminate saves it and detaches the handlers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Engine.EngineServices.PurchaseSync;
using System.Xml;
using System.IO;
using System.Collections;
using System.Runtime.InteropServices;
using Common;
using System.Diagnostics;
using Aldavo.Common.DataTypes;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Aldavo.Common.DataTypes.PurchaseSync;
using Aldavo.Common.DataTypes.Preminet20;
using Aldavo.Common.DataTypes.Configuration10;
using Aldavo.Common.Queueing;
using Aldavo.Common;

namespace Engine.EngineServices.PurchaseSync
{
    public class PurchaseSync
    {
        /// <summary>
        /// Starts with the separator so it can be appended straight to a folder: a folder D gives D
        /// plus the separator plus history.dat.
        /// </summary>
        static readonly string historyDataFileName = Path.DirectorySeparatorChar + "history.dat";
        /// <summary>
        /// The whole store; LoadPurchaseHistories replaces this object, so anything configured on
        /// it must happen after loading, as Initialize does.
        /// </summary>
        PurchaseHistories m_histories;
        /// <summary>
        /// Full path of the binary history file, set by the constructor and the Folder setter and
        /// read by save and load.
        /// </summary>
        string m_dataPath;
        /// <summary>
        /// Folder scanned by CleanUpPurchaseSyncFiles; the Folder setter does not change it.
        /// </summary>
        string m_dataFolder;
        /// <summary>
        /// Shared between GeneratePCHistory and WriteElementList; it only points at an open file
        /// while GeneratePCHistory runs.
        /// </summary>
        XmlWriter m_xmlWriter;
        /// <summary>
        /// Set in Initialize and stamped into every history that ConvertToPurchaseHistory builds.
        /// </summary>
        private String m_clientUid;
        Common.IEngine m_engine;
        ISettings m_settings;
        Aldavo.Common.DataTypes.IDevice m_device;

        /// <summary>
        /// Outstanding download count per history key. Being static, it is shared by all instances;
        /// StartDownload seeds it, and the completion handlers decrement it and remove the key at
        /// zero.
        /// </summary>
        private static Dictionary<String, int> m_startedDownloadCounter = new Dictionary<String, int>();
        /// <summary>
        /// Created in the constructor on the downloads folder, but it only raises events once
        /// Initialize attaches the handlers and enables it.
        /// </summary>
        private System.IO.FileSystemWatcher m_fileSystemWatcher;

        // for dependency handling
        private struct PurchaseHistoryDependency
        {
            /// <summary>
            /// Boxed into a command's Object2 by AddPurchase and unboxed by
            /// HandleEntityIdDependency; ph is a reference, so changes made through it reach the
            /// stored history.
            /// </summary>
            public PurchaseHistory ph;
            /// <summary>
            /// Key into ph.EntityDependencies that the queued command is meant to fill.
            /// </summary>
            public string DependencyId;
        }

        /// <summary>
        /// Overrides the caller's defaults only when the download carries a MIME type. A value
        /// a/b;c/d gives mime a/b and lockMime c/d, and any parts after the second are dropped;
        /// without a semicolon lockMime keeps the value the caller passed.
        /// </summary>
        private void ResolveMimeType(FileDownload dl, ref string mime, ref string lockMime)
        {
            if (!string.IsNullOrEmpty(dl.MimeType))
            {
                if (dl.MimeType.Contains(";"))
                {
                    string[] temp = dl.MimeType.Split(';');
                    mime = temp[0];
                    lockMime = temp[1];
                }
                else
                {
                    mime = dl.MimeType;
                }
            }
        }

        private void OnMultipleDownloadCompleted(object sender, uint status, string fileName)
        {
            FileDownload dl = sender as FileDownload;
            // Detaches itself on the first callback; the history comes from the UserData that
            // StartDownload attached.
            dl.RemoveProgressCompletedListener(OnMultipleDownloadCompleted);
            PurchaseHistory ph = (PurchaseHistory)dl.UserData;
            string mime = ph.MimeType;
            string lockMime = String.Empty;
            ResolveMimeType(dl, ref mime, ref lockMime);

            // Keys without a counter are ignored, which covers every callback that arrives after a
            // failure has already removed the key.
            if (m_startedDownloadCounter.ContainsKey(ph.Key))
            {
                if (dl.DownloadStatus == EDownloadStatus.DownloadCompleted)
                {
                    // Success decrements the shared count. With three files the first two
                    // callbacks only record their file name, and the third reaches zero, stamps
                    // the download time, confirms to the UI and stores the downloaded info with
                    // that last file name.
                    m_startedDownloadCounter[ph.Key] = m_startedDownloadCounter[ph.Key] - 1;
                    if (m_startedDownloadCounter[ph.Key] == 0)
                    {
                        ph.TimeOfDownload = DateTime.Now;
                        m_startedDownloadCounter.Remove(ph.Key);
                        SendUIConfirmation(dl, ph, fileName, ECommandNumber.MultipleDownloadCompleted);
                        DownloadedPurchase dp = new DownloadedPurchase(fileName, mime, lockMime);
                        m_histories.PCUpdate(EUpdateType.AddDownloadedInfo, ph.Key, dp);
                    }
                    else
                    {
                        m_histories.PCUpdate(EUpdateType.AddDownloadedFile, ph.Key, fileName);
                    }
                }
                else
                {
                    // One failure ends the whole group: the UI is told, the counter is dropped and
                    // the history is marked failed.
                    SendUIConfirmation(dl, ph, fileName, ECommandNumber.MultipleDownloadCompleted);
                    m_startedDownloadCounter.Remove(ph.Key);
                    m_histories.PCUpdate(EUpdateType.NoteDownloadedFailed, ph.Key, null);
                }
            }
        }

        private void DownloadCompletedEvent(object sender, UInt32 status, String fileName)
        {
            FileDownload dl = sender as FileDownload;
            dl.RemoveProgressCompletedListener(DownloadCompletedEvent);
            PurchaseHistory ph = (PurchaseHistory)dl.UserData;
            // Size is copied before the slave check, so slave downloads still update the history
            // size but record nothing else and leave the counter alone.
            ph.Size = dl.Size;
            if (dl.IsSlave) return;
            String mime = ph.MimeType;
            String lockMime = String.Empty;
            ResolveMimeType(dl, ref mime, ref lockMime);

            // With dependencies, success sends nothing to the UI here; dependency files and the
            // main file are stored as different update types, told apart by the dependency marker
            // StartDownload puts in UserData2.
            if (ph.DependencyCount > 0)
            {
                if (dl.DownloadStatus == EDownloadStatus.DownloadCompleted)
                {
                    ph.TimeOfDownload = DateTime.Now;
                    if (dl.UserData2 != null && dl.UserData2 is string && ((string)dl.UserData2).Equals("dependency"))
                    {
                        m_histories.PCUpdate(EUpdateType.AddDependencyFile, ph.Key, fileName);
                    }
                    else
                    {
                        DownloadedPurchase dp = new DownloadedPurchase(fileName, mime, lockMime);
                        m_histories.PCUpdate(EUpdateType.AddDownloadedInfo, ph.Key, dp);
                    }
                }
                else
                {
                    // A failure of any part is confirmed at once and marks the history failed.
                    SendUIConfirmation(dl, ph, fileName, ECommandNumber.DownloadedContentsInsert);
                    m_histories.PCUpdate(EUpdateType.NoteDownloadedFailed, ph.Key, null);
                }
            }
            else
            {
                // Without dependencies the UI is confirmed for success and failure alike, before
                // the store is updated.
                SendUIConfirmation(dl, ph, fileName, ECommandNumber.DownloadedContentsInsert);
                if (dl.DownloadStatus == EDownloadStatus.DownloadCompleted)
                {
                    ph.TimeOfDownload = DateTime.Now;
                    DownloadedPurchase dp = new DownloadedPurchase(fileName, mime, lockMime);
                    m_histories.PCUpdate(EUpdateType.AddDownloadedInfo, ph.Key, dp);
                }
                else
                {
                    m_histories.PCUpdate(EUpdateType.NoteDownloadedFailed, ph.Key, null);
                }
            }

            // Unlike the multiple-file handler, this count drops on failure too. With one main
            // file and two dependencies it starts at three, and only the callback that brings it
            // to zero sends DependencyDownloadCompleted.
            if (m_startedDownloadCounter.ContainsKey(ph.Key))
            {
                m_startedDownloadCounter[ph.Key] = m_startedDownloadCounter[ph.Key] - 1;
                if (m_startedDownloadCounter[ph.Key] == 0)
                {
                    m_startedDownloadCounter.Remove(ph.Key);
                    if (ph.DependencyCount > 0)
                    {
                        SendUIConfirmation(dl, ph, fileName, ECommandNumber.DependencyDownloadCompleted);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the payload each command expects: the content insert gets the download plus a
        /// content-file record carrying the history's filter and file name, and both group commands
        /// get the history plus the download. Other command numbers are queued with no objects.
        /// </summary>
        private void SendUIConfirmation(FileDownload dl, PurchaseHistory ph, String fileName, Aldavo.Common.Queueing.ECommandNumber cmdNumber)
        {
            CommandItem completeCommand = new CommandItem(cmdNumber);
            switch (cmdNumber)
            {
                case ECommandNumber.DownloadedContentsInsert:
                    {
                        completeCommand.Object = dl;
                        DownloadedContentFile cf = new DownloadedContentFile();
                        cf.ContentType = ph.ContentFilter;
                        cf.Filename = fileName;
                        completeCommand.Object2 = cf;
                        break;
                    }
                case ECommandNumber.DependencyDownloadCompleted:
                case ECommandNumber.MultipleDownloadCompleted:
                    {
                        completeCommand.Object = ph;
                        completeCommand.Object2 = dl;
                        break;
                    }
            }
            m_engine.EnqueueCommand(completeCommand);
        }

        public void OnFileRenamed(Object source, RenamedEventArgs rea)
        {
            // A rename can touch several histories, so every key whose files match the old path is
            // updated. The watcher raises this on a thread-pool thread, not on the thread that
            // called Initialize.
            List<String> list = m_histories.SearchAffectedKeys(rea.OldFullPath);
            foreach (String key in list)
            {
                RenamePCFile(key, rea.OldFullPath, rea.FullPath);
            }
        }

        public void OnFileDeleted(object source, FileSystemEventArgs fsea)
        {
            // Each history linked to the deleted path is passed to DeletePCFile.
            List<String> list = m_histories.SearchAffectedKeys(fsea.FullPath);
            foreach (String key in list)
            {
                DeletePCFile(key);
            }
        }

        /// <summary>
        /// Builds an empty store so the instance stays usable if loading later fails; the history
        /// file path is the folder plus history.dat.
        /// </summary>
        public PurchaseSync(string folder, Common.IEngine engine, ISettings settings, IDevice device)
        {
            m_histories = new PurchaseHistories();
            m_dataPath = folder + historyDataFileName;
            m_dataFolder = folder;
            m_engine = engine;
            m_settings = settings;
            m_device = device;
            m_fileSystemWatcher = new FileSystemWatcher(Folders.GetDownloadsFolder(m_settings, device));
        }

        /// <summary>
        /// Get stored purchase history.
        /// </summary>
        public void Initialize(string clientUid)
        {
            m_clientUid = clientUid;
            // Loading replaces m_histories, so SetProperties must come after it; if loading fails,
            // the empty store from the constructor stays and the result is not checked.
            this.LoadPurchaseHistories();

            m_histories.SetProperties(m_engine, m_settings);

            // Handlers are attached before raising events is enabled, so no event arrives without
            // a handler.
            m_fileSystemWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.Attributes;
            m_fileSystemWatcher.Deleted += new FileSystemEventHandler(OnFileDeleted);
            m_fileSystemWatcher.Renamed += new RenamedEventHandler(OnFileRenamed);
            m_fileSystemWatcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// Save purchase history.
        /// </summary>
        public void Terminate()
        {
            // Saves first, then detaches both watcher handlers.
            this.SavePurchaseHistories();
            m_fileSystemWatcher.Deleted -= OnFileDeleted;
            m_fileSystemWatcher.Renamed -= OnFileRenamed;
        }

        public string Folder
        {
            set
            {
                // Only the binary history path moves; m_dataFolder, which CleanUpPurchaseSyncFiles
                // uses, keeps the constructor's folder.
                m_dataPath = value + historyDataFileName;
            }
        }

        /// <summary>
        /// Get history data
        /// </summary>
        /// <returns>Device and PC history list</returns>
        public Dictionary<EContentFilter, List<HistoryData>> GetHistoryData()
        {
            return m_histories.GetHistoryData();
        }

        /// <summary>
        /// Sync with external PC purchase histories.
        /// </summary>
        public void Synchronize(ref string xmlFilePath)
        {
            // Order matters: the status is reset, the device file is merged, and only then does
            // GeneratePCHistory read the new and removed lists.
            m_histories.ResetHistorySyncStatus();
            // The parse result is not checked; a file that fails to parse still leads to a PC file
            // being written.
            ParseHistoryFile(xmlFilePath);
            // Inserts _PC before the last dot, so history.xml becomes history_PC.xml. With no dot,
            // LastIndexOf returns -1 and Insert throws ArgumentOutOfRangeException.
            string xmlPath = xmlFilePath.Insert(xmlFilePath.LastIndexOf("."), "_PC");
            GeneratePCHistory(xmlPath);
            // The ref parameter hands the generated path back to the caller.
            xmlFilePath = xmlPath;
            m_histories.FireNotify(EContentFilter.DeviceContentOnly);
        }

        public void CleanUpPurchaseSyncFiles()
        {
            // Matches on the full path, so a file counts when history and .xml appear anywhere in
            // it, the generated _PC file included; history.dat stays unless the folder path itself
            // contains .xml.
            string[] files = System.IO.Directory.GetFiles(m_dataFolder);
            foreach (string file in files)
            {
                if (file.Contains("history") && file.Contains(".xml"))
                {
                    System.IO.File.Delete(file);
                }
            }
        }

        public void AddClientUpdate(Aldavo.Common.DataTypes.Configuration10.Action action, String itemName, ISettings settings, string strTargetPath)
        {
            UpdateDetails updateDetails = action.UpdateDetails;
            // Make a new history item and store it to the purchase list as a free item.
            PurchaseHistory ph = new PurchaseHistory(EItemCreator.TINA);
            ph.ItemName = itemName;
            // The entity id is the update URI and id joined by an underscore and URL-encoded: URI
            // u and id 7 give u_7 before encoding.
            ph.EntityId = System.Web.HttpUtility.UrlEncode(updateDetails.Uri + "_" + updateDetails.Id);
            ph.Purpose = 16;
            ph.Version = updateDetails.Version;
            // Target client marks device firmware and pcclient marks PC content; any other target,
            // null included, leaves both fields at their defaults.
            if (action.Target != null && action.Target.Equals("client"))
            {
                ph.SpecialContent = ESpecialContent.Firmware;
                ph.ContentFilter = EContentFilter.DeviceContentOnly;
            }
            else if ("pcclient".Equals(action.Target))
            {
                ph.SpecialContent = ESpecialContent.OwlSoftware;
                ph.ContentFilter = EContentFilter.PCContentOnly;
            }

            PurchaseDetailElement pde = new PurchaseDetailElement();
            pde.TimeOfPurchase = DateTime.Now;
            ph.PurchaseDetailElement = pde;

            // A single download detail holding just the update URI is attached before the entry is
            // added, so StartDownload can find it under ph.Key.
            DownloadDetailElement dde = new DownloadDetailElement();
            dde.Uri = updateDetails.Uri;
            ph.DownloadDetailElement = dde;

            m_histories.PCAdd(ph);

            // Runs with aAgain false, so an entry without download details starts nothing.
            StartDownload(ph.Key, settings, strTargetPath);
        }

        public void AddFreePurchase(CatalogNode node, ISettings settings, string strTargetPath)
        {
            // Free items are stamped with the current time and downloaded at once; they carry no
            // payment methods.
            PurchaseHistory ph = this.ConvertToPurchaseHistory(node, DateTime.Now);
            m_histories.PCAdd(ph);
            StartDownload(ph.Key, settings, strTargetPath);
        }

        public void AddPurchase(IPaymentMethods paymentMethods, ISettings settings, string strTargetPath)
        {

            // Make a new history for this item.
            StringBuilder sb = new StringBuilder();
            // The key is catalog namespace, entity id and timestamp joined with no separator, the
            // layout StartDownload takes apart when aAgain is set.
            sb.Append(paymentMethods.CatalogNode.Catalog.Namespace);
            sb.Append(paymentMethods.CatalogNode.GetEntity().Id);
            sb.Append(paymentMethods.CatalogNode.GetEntity().Timestamp);

            PurchaseHistory ph = null;
            if (m_histories.ContainsKey(sb.ToString())) // if exists already replace
            {
                // A repeat purchase replaces the stored entry and takes its purchase time from the
                // entity timestamp; a timestamp DateTime.Parse cannot read throws FormatException
                // here.
                ph = this.ConvertToPurchaseHistory(paymentMethods, DateTime.Parse(paymentMethods.CatalogNode.GetEntity().Timestamp));
                m_histories[sb.ToString()] = ph;
            }
            else
            {
                ph = this.ConvertToPurchaseHistory(paymentMethods, DateTime.Now);
                m_histories.PCAdd(ph);
            }

            bool iterationNotNeeded = false;
            // Any dependency without download details defers the main download. Each one found in
            // PurchaseDependencies gets a HandlePurchaseDependencyEntity command carrying the
            // payment methods, with a one-entry PurchaseEntity dictionary, and the history plus
            // dependency key; HandleEntityIdDependency then fills in the details.
            if (ph.DependencyCount > 0)
            {
                // start download of dependencies
                foreach (KeyValuePair<String, EntityDependency> item in ph.EntityDependencies)
                {
                    EntityDependency ed = item.Value;
                    if (ed.DownloadDetails == null)
                    {
                        // Set even when no matching purchase dependency exists, in which case
                        // nothing is queued for that dependency and no download starts here.
                        iterationNotNeeded = true;
                        if (ed.Entity != null  && paymentMethods.PurchaseDependencies.ContainsKey(ed.Entity.Id))
                        {
                            Dictionary<String, PurchaseEntity> entDic = new Dictionary<String, PurchaseEntity>();
                            entDic.Add(ed.Entity.Id, paymentMethods.PurchaseDependencies[ed.Entity.Id]);
                            paymentMethods.PurchaseEntity = entDic;
                            CommandItem purchaseEntityIDCmd = new CommandItem(Aldavo.Common.Queueing.ECommandNumber.HandlePurchaseDependencyEntity);
                            purchaseEntityIDCmd.Object = paymentMethods;
                            PurchaseHistoryDependency phd = new PurchaseHistoryDependency();
                            phd.ph = ph;
                            phd.DependencyId = item.Key;
                            purchaseEntityIDCmd.Object2 = phd;
                            m_engine.EnqueueCommand(purchaseEntityIDCmd);
                        }
                    }
                }
            }

            // Reached with no dependencies, or when every dependency already has download details.
            if (!iterationNotNeeded)
                StartDownload(ph.Key, settings, strTargetPath);
        }

        public void HandleEntityIdDependency(IPaymentMethods paymentMethods, object Data2, ISettings settings, string strTargetPath)
        {
            // Object2 of the command that AddPurchase queued, unboxed back to the struct.
            PurchaseHistoryDependency phd = (PurchaseHistoryDependency)Data2;
            PurchaseHistory ph = phd.ph;
            String dependencyId = phd.DependencyId;
            Dictionary<String, ExtendedDownload> downloadDictionary = paymentMethods.GetPurchasedDownload();
            ExtendedDownload dl = null;
            // Takes the first purchased download in enumeration order; an empty dictionary leaves
            // dl null.
            foreach (KeyValuePair<String, ExtendedDownload> item in downloadDictionary)
            {
                dl = item.Value;
                break;
            }
            ph.EntityDependencies[dependencyId].DownloadDetails = dl;

            // True only if the history has at least one dependency and every one now has details;
            // an empty dependency dictionary leaves it false and starts nothing.
            bool dependenciesComplete = false;
            foreach (KeyValuePair<String, EntityDependency> item in ph.EntityDependencies)
            {
                if (item.Value.DownloadDetails == null)
                {
                    dependenciesComplete = false;
                    break;
                }
                dependenciesComplete = true;
            }

            if (dependenciesComplete)
                StartDownload(ph.Key, settings, strTargetPath);
        }

        public PurchaseHistory GetPurchaseHistory(String key)
        {
            return m_histories[key];
        }

        /// <summary>
        /// Enqueues a command that opens the download URI locally.
        /// </summary>
        /// <param name="dde">DownloadDetailElement</param>
        private void ExecuteLaunch(DownloadDetailElement dde)
        {
            // An empty URI raises the shared download-failed notification instead of a launch.
            if (string.IsNullOrEmpty(dde.Uri))
            {
                NotifyEmptyUriError();
                return;
            }
            // UseShellExecute with the open verb lets the shell choose the handler for the URI;
            // the process is started by whichever code handles the ExecuteLaunch command.
            ProcessStartInfo psi = new ProcessStartInfo();
            psi.CreateNoWindow = false;
            psi.FileName = dde.Uri;
            psi.UseShellExecute = true;
            psi.Verb = "open";

            CommandItem cmdItem = new CommandItem(ECommandNumber.ExecuteLaunch);
            cmdItem.Object = psi;
            m_engine.EnqueueCommand(cmdItem);
        }

        /// <summary>
        /// Starts/resumes download progress.
        /// </summary>
        public void StartDownload(String key, ISettings settings, string strTargetPath, bool aAgain)
        {
            // Unknown keys are ignored without any notification.
            if (!m_histories.ContainsKey(key))
                return;

            PurchaseHistory ph = m_histories[key];

            if (ph.DownloadDetailList != null && ph.DownloadDetailList.Count > 0)
            {
                // One count per main download detail plus one per dependency, so two details and
                // one dependency give three. Any earlier count for the key is replaced, so a
                // restart begins from the full number.
                int downloadCounter = 0;
                foreach (DownloadDetailElement temp in ph.DownloadDetailList)
                {
                    downloadCounter++;
                }
                downloadCounter += ph.DependencyCount;

                if (downloadCounter > 0)
                {
                    if (m_startedDownloadCounter.ContainsKey(ph.Key))
                        m_startedDownloadCounter.Remove(ph.Key);
                    m_startedDownloadCounter.Add(ph.Key, downloadCounter);
                }

                if (ph.DependencyCount > 0)
                {
                    // Dependency downloads are queued before the main ones. Each gets the id
                    // EntityId plus dep0, dep1 and so on in dictionary order, is named after the
                    // dependency and is flagged dependency in UserData2, so DownloadCompletedEvent
                    // records it as a dependency file.
                    IEnumerator<KeyValuePair<String, EntityDependency>> e = ph.EntityDependencies.GetEnumerator();
                    int counter = 0;
                    while (e.MoveNext())
                    {
                        String depStr = "dep" + counter.ToString();
                        counter++;
                        EntityDependency ed = e.Current.Value;
                        DownloadDetailElement dde = GetDownloadDetail(ed.DownloadDetails);
                        // A dependency without details is skipped; one with neither URI nor
                        // descriptor data raises the error notification, and the loop moves on to
                        // the next.
                        if (dde != null)
                        {
                            if (string.IsNullOrEmpty(dde.Uri) && string.IsNullOrEmpty(dde.DescriptorData))
                            {
                                NotifyEmptyUriError();
                                continue;
                            }
                            FileDownload dl = CreateFileDownload(dde, ph.EntityId + depStr, this.m_engine, settings, strTargetPath, ed.Name);
                            dl.UserData = ph;
                            dl.UserData2 = "dependency";
                            dl.UserData3 = key;
                            dl.AddProgressCompletedListener(DownloadCompletedEvent);
                            CommandItem cmdItem = new CommandItem(Aldavo.Common.Queueing.ECommandNumber.ExecuteDownload);
                            cmdItem.Object = dl;
                            m_engine.EnqueueCommand(cmdItem);
                        }
                    }
                }

                FileDownload dlpri;
                int counter2 = 0;
                // Main downloads get the ids EntityId plus 1, 2 and so on. The first detail with
                // neither URI nor descriptor data raises the error and stops queuing the rest of
                // the list.
                foreach (DownloadDetailElement dde in ph.DownloadDetailList)
                {
                    counter2++;
                    if (string.IsNullOrEmpty(dde.Uri) && string.IsNullOrEmpty(dde.DescriptorData))
                    {
                        NotifyEmptyUriError();
                        break;
                    }
                    dlpri = CreateFileDownload(dde, ph.EntityId + counter2.ToString(), this.m_engine, settings, strTargetPath, ph.ItemName);
                    dlpri.UserData = ph;
                    dlpri.UserData3 = key;

                    // More than one main file routes completions to OnMultipleDownloadCompleted; a
                    // single file uses DownloadCompletedEvent, which also handles the dependency
                    // completions.
                    if (ph.DownloadDetailList.Count > 1)
                    {
                        dlpri.AddProgressCompletedListener(OnMultipleDownloadCompleted);
                    }
                    else
                    {
                        dlpri.AddProgressCompletedListener(DownloadCompletedEvent);
                    }
                    CommandItem cmdItem = new CommandItem(Aldavo.Common.Queueing.ECommandNumber.ExecuteDownload);
                    cmdItem.Object = dlpri;
                    m_engine.EnqueueCommand(cmdItem);
                }
            }
            else if (aAgain)
            {
                // With no download details and aAgain set, the purchase is requested again through
                // the HandlePurchaseDependencyEntity command instead.
                CommandItem purchaseEntityIDCmd = new CommandItem(Aldavo.Common.Queueing.ECommandNumber.HandlePurchaseDependencyEntity);
                // Recovers the timestamp by cutting namespace and id off the key: namespace ns, id
                // 42 and key ns42T1 leave T1.
                ph.PaymentMethods.CatalogNode.GetEntity().Timestamp = key.Substring(ph.PaymentMethods.CatalogNode.Catalog.Namespace.Length + ph.PaymentMethods.CatalogNode.GetEntity().Id.Length);
                purchaseEntityIDCmd.Object = ph.PaymentMethods;
                m_engine.EnqueueCommand(purchaseEntityIDCmd);
            }
        }

        public void StartDownload(String key, ISettings settings, string strTargetPath)
        {
            // This overload never requests again a purchase that lacks download details.
            StartDownload(key, settings, strTargetPath, false);
        }

        private FileDownload CreateFileDownload(DownloadDetailElement dde, string id, Common.IEngine engine, ISettings settings, string strTargetPath, string name)
        {
            // Prefers the URI; otherwise the descriptor data is Base64-decoded into a memory
            // stream. Null is returned when neither is set or when the data is not valid Base64.
            FileDownload dl = null;
            if (!string.IsNullOrEmpty(dde.Uri))
            {
                dl = new FileDownload(dde.Uri, id, engine, settings, strTargetPath, name);
            }
            else if (!string.IsNullOrEmpty(dde.DescriptorData))
            {
                Byte[] tempArray = null;
                try
                {
                    tempArray = Convert.FromBase64String(dde.DescriptorData);
                }
                catch (Exception)
                {
                    return dl;
                }
                MemoryStream ms = new MemoryStream(tempArray);
                dl = new FileDownload(ms, id, engine, settings, strTargetPath, name);
            }
            return dl;
        }

        private void NotifyEmptyUriError()
        {
            // Queues an automatic notification whose description is a localization key, since
            // RequestLocalizedString is set; it says nothing about which item failed.
            CommandItem fileTransferFailed = new CommandItem(ECommandNumber.ShowProgressFormError);
            NotificationMessage costumMsg = new NotificationMessage();
            costumMsg.NotificationForum = NotificationForum.Auto;
            costumMsg.Name = "Nokia Download!";
            costumMsg.RequestLocalizedString = true;
            costumMsg.Description = "ErrorMsg.Failed.Download";

            fileTransferFailed.Object = costumMsg;
            m_engine.EnqueueCommand(fileTransferFailed);
        }

        /// <summary>
        /// Should be called after UI is shown, notification flag is cleared from item after being shown once
        /// once that has been updated or renamed.
        /// </summary>
        public void ClearNotificationFlag(String Key)
        {
            m_histories.ClearNotificationFlag(Key);
        }

        public void DeletePCFile(String Key)
        {
            // A deleted file reaches the store as a ModifiedDetail update with no payload.
            m_histories.PCUpdate(EUpdateType.ModifiedDetail, Key, null);
        }

        /// <summary>
        /// Renames a file relating to purchase item in histories.
        /// </summary>
        /// <param name="Key">Purchase history key</param>
        /// <param name="oldPath">Old path of file</param>
        /// <param name="newPath">New path of file</param>
        public void RenamePCFile(String Key, String oldPath, String newPath)
        {
            // Both paths go to the store together in one RenamePCFile value as the update payload.
            PurchaseHistories.RenamePCFile renamePCFile = new PurchaseHistories.RenamePCFile();
            renamePCFile.oldPath = oldPath;
            renamePCFile.newPath = newPath;
            m_histories.PCUpdate(EUpdateType.RenamedFile, Key, renamePCFile);
        }

        /// <summary>
        /// Update installation details of a transferred file to internal history.
        /// </summary>
        /// <param name="fti"></param>
        public void UpdatePCPurchase(BaseFileTransferInfo fti)
        {
            // The key comes from UserData, either as the key string itself or as the history; any
            // other UserData leaves it null.
            String key = null;
            InstallationDetailElement ide = new InstallationDetailElement();
            if (fti.UserData is string)
                key = (string)fti.UserData;
            else if (fti.UserData is PurchaseHistory)
                key = ((PurchaseHistory)fti.UserData).Key;

            // Copies to the device that are not installs record the device file name: target
            // \Data\ plus a.jpg gives Data\a.jpg once leading backslashes are trimmed, and the
            // application UID becomes 0. Without a file name, the source file's name is used.
            if (fti.Direction == EFileTransferDirection.ToDevice && fti.Action != EFileTransferAction.FileInstall)
            {
                String filename = null;
                if (fti.Filename != null && fti.Filename.Length > 0)
                    filename = fti.TargetLocation + fti.Filename;
                else
                    filename = fti.TargetLocation + Path.GetFileName(fti.SourceFile);
                filename = filename.TrimStart('\\');
                ide.Filename = filename;
                ide.ApplicationUID = "0";
            }
            // Installs record the application UID and theme instead; other directions leave the
            // element empty.
            if (fti.Direction == EFileTransferDirection.ToDevice && fti.Action == EFileTransferAction.FileInstall)
            {
                ide.ApplicationUID = fti.ApplicationUid;
                ide.ThemeName = fti.ThemeName;
            }
            // Only elements that report themselves valid reach the store.
            if (ide.IsValid == true)
            {
                m_histories.PCUpdate(EUpdateType.AddInstallationInfo, key, ide);
            }
        }

        /// <summary>
        /// Update removed item type of EngineService to internal history.
        /// </summary>
        /// <param name="RemoveDetail"></param>
        public void UpdateRemoveDetail(Object RemoveDetail)
        {
            // Removals are passed with a null key and either the application info or the deleted
            // file name as payload.
            if (RemoveDetail is ApplicationInfo)
            {
                ApplicationInfo ai = (ApplicationInfo)RemoveDetail;
                m_histories.PCUpdate(EUpdateType.RemovedPurchase, null, ai);
            }
            else if (RemoveDetail is DeleteFileInfo)
            {
                DeleteFileInfo dfi = (DeleteFileInfo)RemoveDetail;
                m_histories.PCUpdate(EUpdateType.RemovedFile, null, dfi.FileName);
            }
        }


        /// <summary>
        /// Converts CatalogNode or IPaymentMethods to internal PurchaseHistory format.
        /// </summary>
        public PurchaseHistory ConvertToPurchaseHistory(Object data, DateTime purchaseTime)
        {
            // Entries built here are created with EItemCreator.TINA and carry the client UID from
            // Initialize.
            PurchaseHistory ph = new PurchaseHistory(EItemCreator.TINA);
            CatalogNode node = null;
            DataEntity entity = null;
            Dictionary<String, ExtendedDownload> dlList = null;

            ph.ClientUID = m_clientUid;
            if (data is IPaymentMethods)
            {
                IPaymentMethods paymentMethods = (IPaymentMethods)data;
                // For credit-card payments, the query response dictionary is emptied before the
                // payment methods are attached to the history.
                if (paymentMethods.PaymentMethod == "creditcard")
                {
                    if (paymentMethods.QueryResponseDict != null)
                        paymentMethods.QueryResponseDict.Clear();
                }
                ph.PaymentMethods = paymentMethods;
                node = paymentMethods.CatalogNode;
                entity = node.GetEntity();
                // If the purchased downloads cannot be fetched, every purchase option's download
                // details are used instead, keyed like the options.
                try
                {
                    dlList = paymentMethods.GetPurchasedDownload();
                }
                catch (Exception)
                {
                    // Fallback when the purchased downloads are not available.
                    dlList = new Dictionary<string, ExtendedDownload>();
                    foreach (KeyValuePair<String, PurchaseOption> item in entity.PurchaseOptions)
                    {
                        dlList.Add(item.Key, item.Value.DownloadDetails);
                    }
                }

                PurchaseDetailElement pde = new PurchaseDetailElement();
                // Any failure reading the sync information is swallowed; finally still stamps the
                // purchase time and attaches the element, so this path always yields a purchase
                // detail.
                try
                {
                    if (paymentMethods.PurchaseSyncInformation != null)
                    {
                        pde.PurchaseOptionName = paymentMethods.PurchaseSyncInformation.PurchaseOptionName;
                        pde.PurchaseOptionID = paymentMethods.PurchaseSyncInformation.PurchaseOptionID;
                        pde.PurchaseOptionPrice = paymentMethods.PurchaseSyncInformation.PurchaseOptionPrice;
                        pde.FinalPrice = paymentMethods.PurchaseSyncInformation.FinalPrice;
                        pde.PaymentMethodName = paymentMethods.PurchaseSyncInformation.PaymentMethodName;
                        pde.ValidityTime = paymentMethods.PurchaseSyncInformation.ValidityTime;
                    }
                }
                catch (Exception)
                {
                    // Nothing to do here...
                }
                finally
                {
                    pde.TimeOfPurchase = purchaseTime;
                    ph.PurchaseDetailElement = pde;
                }
            }
            else if (data is CatalogNode)
            {
                node = (CatalogNode)data;
                entity = node.GetEntity();
                dlList = new Dictionary<string, ExtendedDownload>();
                foreach (KeyValuePair<String, PurchaseOption> item in entity.PurchaseOptions)
                {
                    dlList.Add(item.Key, item.Value.DownloadDetails);
                }

                PurchaseDetailElement pde = new PurchaseDetailElement();
                try
                {
                    // Catalog nodes take price data from the option keyed 0; if it is missing, the
                    // exception is swallowed and those fields keep their defaults.
                    pde.PurchaseOptionName = entity.PurchaseOptions["0"].Name;
                    pde.PurchaseOptionID = entity.PurchaseOptions["0"].Id;
                    pde.PurchaseOptionPrice = entity.PurchaseOptions["0"].PriceText;
                    pde.FinalPrice = entity.PurchaseOptions["0"].Price.Value;
                    pde.PaymentMethodName = string.Empty;
                    pde.ValidityTime = string.Empty;
                }
                catch (Exception)
                {
                    // Nothing to do here...
                }
                finally
                {
                    pde.TimeOfPurchase = purchaseTime;
                    ph.PurchaseDetailElement = pde;
                }
            }

            // Investigating which software needs to available in PC.
            foreach (KeyValuePair<String, Detail> item in entity.Details)
            {
                // Target details map PC, terminal and services to content filters; the last
                // matching detail wins, and other values keep the default. If data was neither
                // type, entity is still null and the loop above throws NullReferenceException.
                if (item.Value.Identifier.Equals("target"))
                {
                    switch (item.Value.Value)
                    {
                        case "PC":
                            ph.ContentFilter = EContentFilter.PCContentOnly;
                            break;
                        case "terminal":
                            ph.ContentFilter = EContentFilter.DeviceContentOnly;
                            break;
                        case "services":
                            ph.ContentFilter = EContentFilter.ServicesContent;
                            break;
                    }
                }
            }

            ph.CatalogNamespace = node.Catalog.Namespace;
            ph.EntityId = entity.Id;
            ph.ItemName = entity.Name;
            // The purpose comes from the first content purpose, or 0 when there is no downloadable
            // content.
            ph.Purpose = GetPurpose(entity.DownloadableContent);
            ph.Description = entity.Description;

            // Version, dependencies and MIME type stay unset for entities without downloadable
            // content.
            if (entity.DownloadableContent != null)
            {
                ph.Version = entity.DownloadableContent.Version;
                ph.EntityDependencies = entity.DownloadableContent.Dependencies;
                ph.MimeType = entity.DownloadableContent.Mime;
            }

            if (dlList != null)
            {
                // Each non-null download is converted and assigned in turn; null ones, such as
                // options without download details, are skipped.
                foreach (KeyValuePair<String, ExtendedDownload> item in dlList)
                {
                    DownloadDetailElement dde = GetDownloadDetail(item.Value);
                    if (dde != null)
                    {
                        ph.DownloadDetailElement = dde;
                    }
                }
            }

            ph.IconElement = this.GetIconElement(entity.Icon, node.Catalog);

            return ph;
        }

        private DownloadDetailElement GetDownloadDetail(ExtendedDownload extDl)
        {
            DownloadDetailElement dde = null;
            // Null in gives null out. Launchable becomes the string true or false, and the size is
            // stored as text, matching the string fields the XML side reads and writes.
            if (extDl != null)
            {
                dde = new DownloadDetailElement();
                dde.Uri = extDl.UriAddress;
                dde.MimeType = extDl.Mime;
                dde.Launchable = (extDl.Launchable == true ? "true" : "false");
                dde.ContentSize = extDl.Size.ToString();
                dde.Target = extDl.Target;

                // Descriptor
                if (extDl.Descriptor != null)
                {
                    // Descriptor and rights fields are copied only when present; DescriptorData is
                    // what CreateFileDownload decodes when there is no URI.
                    dde.DescriptorType = extDl.Descriptor.Type;
                    dde.DescriptorName = extDl.Descriptor.Name;
                    dde.DescriptorURI = extDl.Descriptor.Uri;
                    dde.DescriptorData = extDl.Descriptor.Value;
                }

                // Rights
                if (extDl.RightsDetails != null)
                {
                    dde.RightsUri = extDl.RightsDetails.AnyURI;
                    dde.RightsType = extDl.RightsDetails.Type;
                    dde.ActivationKey = extDl.RightsDetails.ActivationKey;
                }
            }
            return dde;
        }

        private int GetPurpose(Aldavo.Common.DataTypes.Preminet20.DownloadableContent downloadableContent)
        {
            int retVal = 0;
            // Only the first entry of ContentPurposes, in dictionary enumeration order, is
            // resolved to a number; an empty dictionary or null content gives 0.
            if (downloadableContent != null)
            {
                Aldavo.Common.DataTypes.PurchaseSync.ContentTypeResolver rcTypeResolver = new ContentTypeResolver();
                Dictionary<String, ContentPurpose> it = downloadableContent.ContentPurposes;
                IEnumerator<KeyValuePair<String, ContentPurpose>> iter = it.GetEnumerator();

                if (iter.MoveNext())
                {
                    retVal = rcTypeResolver.GetContentValue(iter.Current.Value.Value);
                }
                else
                {
                    retVal = 0;
                }
            }
            return retVal;
        }

        private Aldavo.Common.DataTypes.PurchaseSync.IconElement GetIconElement(Icon icon, Catalog20 catalog)
        {
            IconElement iconElement = null;
            if (icon != null)
            {
                iconElement = new IconElement();
                // With a URI, the icon is read from the icon downloads folder, trying three names
                // in turn: the URL-encoded URI_id, that name encoded a second time, and the URI's
                // last path segment. No matching file leaves Icondata null.
                if (icon.Uri != null && icon.Uri.Length > 0)
                {
                    string file = System.Web.HttpUtility.UrlEncode(icon.Uri + "_" + icon.Id);
                    string path = Folders.GetIconDownloadsFolder(m_settings, m_device) + Path.DirectorySeparatorChar;
                    if (File.Exists(path + file))
                    {
                        byte[] iconData = File.ReadAllBytes(path + file);
                        // File bytes are stored as Base64 so the icon can go into the XML as text.
                        iconElement.Icondata = System.Convert.ToBase64String(iconData);
                    }
                    else if (File.Exists(path + System.Web.HttpUtility.UrlEncode(file)))
                    {
                        byte[] iconData = File.ReadAllBytes(path + System.Web.HttpUtility.UrlEncode(file));
                        iconElement.Icondata = System.Convert.ToBase64String(iconData);
                    }
                    else
                    {
                        file = Path.GetFileName(icon.Uri);
                        if (File.Exists(path + file))
                        {
                            byte[] iconData = File.ReadAllBytes(path + file);
                            iconElement.Icondata = System.Convert.ToBase64String(iconData);
                        }
                    }
                }
                else if (icon.IsInline)
                {
                    // Inline icons and catalog data blocks are taken as stored, without
                    // re-encoding.
                    iconElement.Icondata = icon.InlineIcon;
                }
                else if (String.Empty != icon.DataBlock)
                {
                    // The != compares string values, so any non-empty block name is looked up in
                    // the catalog's data blocks.
                    iconElement.Icondata = catalog.DataBlocks[icon.DataBlock].Data;
                }
                // The MIME type is copied in every case, even when no icon data was found.
                iconElement.MimeType = icon.Mime;
            }
            return iconElement;
        }


        /// <summary>
        /// Reads history items from XmlReader and adds it to histories
        /// and modifies items if updating a new one.
        /// </summary>
        /// <returns>True if reading was successful.</returns>
        private bool ReadHistory(XmlReader reader)
        {
            bool retVal = false;
            // Reads one HistoryElement in the fixed order WriteElementList writes.
            // ReadElementString and ReadStartElement throw XmlException when the next element has
            // another name, which ends the optional and repeated parts: each do-while reads until
            // its reader returns false.
            PurchaseHistory ph = new PurchaseHistory(EItemCreator.PC);
            try
            {
                reader.ReadStartElement("HistoryElement");
                ph.ClientUID = reader.ReadElementString("ClientUId");
                ph.CatalogNamespace = reader.ReadElementString("CatalogNamespace");
                ph.EntityId = reader.ReadElementString("EntityId");
                ph.ItemName = reader.ReadElementString("ItemName");
                ph.Purpose = Convert.ToInt32(reader.ReadElementString("Purpose"));
                ph.CatalogName = reader.ReadElementString("CatalogName");
                ph.DownloadAccessPoint = reader.ReadElementString("DownloadAccessPoint");

                // Zero or more DownloadedFiles elements; each value is handed to the
                // DownloadedMobileFile setter.
                do { } while (ReadDownloadedFiles(reader, ph));

                ph.Description = reader.ReadElementString("Description");
                ph.Version = reader.ReadElementString("Version");

                do { } while (ReadPurchaseDetail(reader, ph));
                do { } while (ReadDownloadDetail(reader, ph));
                do { } while (ReadInstallationDetail(reader, ph));
                do { } while (ReadIconDetail(reader, ph));

                reader.ReadEndElement();
                // Only fully read elements reach the store, added as device-side entries.
                m_histories.DeviceAdd(ph);

                retVal = true;
            }
            catch (XmlException)
            {
            }
            // False ends the loop in ParseHistoryFile, as happens at the closing Element tag.
            // Exceptions other than XmlException are not caught here and reach ParseHistoryFile's
            // handler.
            return retVal;
        }

        private bool ReadDownloadedFiles(XmlReader reader, PurchaseHistory ph)
        {
            bool retVal = false;
            try
            {
                ph.DownloadedMobileFile = reader.ReadElementString("DownloadedFiles");
                retVal = true;
            }
            catch (XmlException)
            {
            }
            return retVal;
        }

        private bool ReadPurchaseDetail(XmlReader reader, PurchaseHistory ph)
        {
            bool retVal = false;
            try
            {
                PurchaseDetailElement temp = new PurchaseDetailElement();
                // Once this start tag is consumed, a later name mismatch leaves the reader inside
                // the element and returns false.
                reader.ReadStartElement("PurchaseDetail");
                temp.PurchaseOptionName = reader.ReadElementString("PurchaseOptionName");
                temp.PurchaseOptionID = reader.ReadElementString("PurchaseOptionId");
                temp.PurchaseOptionPrice = reader.ReadElementString("PurchaseOptionPrice");
                temp.FinalPrice = reader.ReadElementString("FinalPrice");
                temp.PaymentMethodName = reader.ReadElementString("PaymentMethodName");

                // Microseconds need special handling.
                String timeOfPurchase = reader.ReadElementString("TimeOfPurchase");
                // Cuts the text at the last dot, dropping the six-digit fraction WriteElementList
                // appends. With no dot, Substring(0, -1) throws ArgumentOutOfRangeException, which
                // neither this method nor ReadHistory catches.
                DateTime t = DateTime.Parse(timeOfPurchase.Substring(0, timeOfPurchase.LastIndexOf(".")));

                temp.TimeOfPurchase = t;
                temp.ValidityTime = reader.ReadElementString("ValidityTime");
                reader.ReadEndElement();
                ph.PurchaseDetailElement = temp;
                retVal = true;
            }
            catch (XmlException)
            {
            }
            return retVal;
        }

        private bool ReadDownloadDetail(XmlReader reader, PurchaseHistory ph)
        {
            bool retVal = false;
            try
            {
                DownloadDetailElement temp = new DownloadDetailElement();
                // Element names and order must match the DownloadDetail block in WriteElementList.
                reader.ReadStartElement("DownloadDetail");
                temp.Uri = reader.ReadElementString("URI");
                temp.MimeType = reader.ReadElementString("MimeType");
                temp.Launchable = reader.ReadElementString("LaunchableInformation");
                temp.ContentUsage = reader.ReadElementString("ContentUsage");
                temp.ContentSize = reader.ReadElementString("ContentSize");
                temp.DescriptorType = reader.ReadElementString("DescriptorType");
                temp.DescriptorName = reader.ReadElementString("DescriptorName");
                temp.DescriptorURI = reader.ReadElementString("DescriptorURI");
                temp.DescriptorData = reader.ReadElementString("DescriptorData");
                temp.RightsUri = reader.ReadElementString("RightsURI");
                temp.RightsType = reader.ReadElementString("RightsType");
                temp.ActivationKey = reader.ReadElementString("ActivationKey");
                reader.ReadEndElement();
                ph.DownloadDetailElement = temp;
                retVal = true;
            }
            catch (XmlException)
            {
            }
            return retVal;
        }

        private bool ReadInstallationDetail(XmlReader reader, PurchaseHistory ph)
        {
            bool retVal = false;
            try
            {
                InstallationDetailElement temp = new InstallationDetailElement();
                // Element names and order must match the InstallationDetail block in
                // WriteElementList.
                reader.ReadStartElement("InstallationDetail");
                temp.Filename = reader.ReadElementString("Filename");
                temp.ApplicationUID = reader.ReadElementString("ApplicationUID");
                temp.ApplicationVersion = reader.ReadElementString("ApplicationVersion");
                temp.ThemeName = reader.ReadElementString("ThemeName");
                reader.ReadEndElement();
                ph.InstallationDetailElement = temp;
                retVal = true;
            }
            catch (XmlException)
            {
            }
            return retVal;
        }

        private bool ReadIconDetail(XmlReader reader, PurchaseHistory ph)
        {
            bool retVal = false;
            try
            {
                IconElement temp = new IconElement();
                // The icon data stays as the Base64 text found in the file.
                reader.ReadStartElement("Icon");
                temp.Icondata = reader.ReadElementString("IconData");
                temp.MimeType = reader.ReadElementString("MIMEtype");
                reader.ReadEndElement();
                ph.IconElement = temp;
                retVal = true;
            }
            catch (XmlException)
            {
            }
            return retVal;
        }
        /// <summary>
        /// Parses the purchase history data from the printouts from the devices.
        /// </summary>
        private bool ParseHistoryFile(String xmlFilePath)
        {
            bool retVal = true;
            try
            {
                // The reader owns the stream because CloseInput is set, so disposing the reader
                // closes the file.
                FileStream fs = new FileStream(xmlFilePath, FileMode.Open);
                XmlReaderSettings set = new XmlReaderSettings();
                // Whitespace is skipped so ReadStartElement and ReadElementString land directly on
                // elements.
                set.IgnoreWhitespace = true;
                set.CloseInput = true;
                using (XmlReader reader = XmlReader.Create(fs, set))
                {
                    reader.MoveToContent();
                    reader.ReadStartElement("PurchaseHistory"); //--   '<PurchaseHistory>'

                    reader.ReadStartElement("Element");			//--	'<Element>	

                    // Reads HistoryElements until one fails, which normally happens at the closing
                    // Element tag.
                    do { } while (ReadHistory(reader));

                    reader.ReadEndElement();                    //--	'</Element>

                    //-- We are ignoring removed element. TINA/PC side does not
                    //-- need them

                    reader.ReadEndElement();    //-- '</PurchaseHistory>'

                    reader.Close();
                }
            }
            catch (Exception)
            {
                // Any exception, such as a missing file or an element the reads do not expect,
                // only makes the result false; entries ReadHistory already added stay in the
                // store.
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// Gathers the new and deleted history items and writes the corresponding history data to an XML file 
        /// send back to the device.
        /// </summary>
        /// <param name="xmlPath">XML file to which the history data is written to.</param>
        public void GeneratePCHistory(String xmlPath)
        {
            // Both lists are taken before the file is opened; the output always has an Element and
            // a RemovedElement block, left empty when a list is null or empty.
            List<PurchaseHistory> items = m_histories.GetNewItemsList();
            List<PurchaseHistory> removedItems = m_histories.GetRemovedItemsList();

            try
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.IndentChars = ("  ");

                // Kept in the field so WriteElementList can write through it; XmlWriter.Create
                // overwrites an existing file at this path.
                m_xmlWriter = XmlWriter.Create(xmlPath, settings);

                m_xmlWriter.WriteStartElement("PurchaseHistory");

                m_xmlWriter.WriteStartElement("Element");
                if (items != null && items.Count > 0)
                {
                    WriteElementList(items);
                }
                m_xmlWriter.WriteEndElement();

                m_xmlWriter.WriteStartElement("RemovedElement");
                if (removedItems != null && removedItems.Count > 0)
                {
                    WriteElementList(removedItems);
                }
                m_xmlWriter.WriteEndElement();

                m_xmlWriter.WriteEndElement();
                m_xmlWriter.Flush();
            }
            finally
            {
                // Closing in finally releases the file even when writing throws; the exception
                // still reaches Synchronize's caller.
                if (m_xmlWriter != null)
                {
                    m_xmlWriter.Close();
                }
            }
        }

        private void WriteElementList(List<PurchaseHistory> Items)
        {
            foreach (PurchaseHistory ph in Items)
            {

                try
                {
                    m_xmlWriter.WriteStartElement("HistoryElement");
                    // ClientUID.ToString() throws for a null client UID, and the rethrow below
                    // passes that out of GeneratePCHistory.
                    m_xmlWriter.WriteElementString("ClientUId", ph.ClientUID.ToString());
                    m_xmlWriter.WriteElementString("CatalogNamespace", ph.CatalogNamespace);
                    m_xmlWriter.WriteElementString("EntityId", ph.EntityId);
                    m_xmlWriter.WriteElementString("ItemName", ph.ItemName);
                    m_xmlWriter.WriteElementString("Purpose", ph.Purpose.ToString());
                    m_xmlWriter.WriteElementString("CatalogName", ph.CatalogName);
                    m_xmlWriter.WriteElementString("DownloadAccessPoint", ph.DownloadAccessPoint);
                    // One DownloadedFiles element per file, the repeated element that
                    // ReadDownloadedFiles loops over.
                    if (ph.DownloadedMobileFiles != null)
                    {
                        foreach (String temp in ph.DownloadedMobileFiles)
                        {
                            m_xmlWriter.WriteElementString("DownloadedFiles", temp);
                        }
                    }
                    m_xmlWriter.WriteElementString("Description", ph.Description);
                    m_xmlWriter.WriteElementString("Version", ph.Version);

                    // PurchaseDetail
                    if (ph.PurchaseDetailElement != null)
                    {
                        m_xmlWriter.WriteStartElement("PurchaseDetail");
                        m_xmlWriter.WriteElementString("PurchaseOptionName", ph.PurchaseDetailElement.PurchaseOptionName);
                        m_xmlWriter.WriteElementString("PurchaseOptionId", ph.PurchaseDetailElement.PurchaseOptionID);
                        m_xmlWriter.WriteElementString("PurchaseOptionPrice", ph.PurchaseDetailElement.PurchaseOptionPrice);
                        m_xmlWriter.WriteElementString("FinalPrice", ph.PurchaseDetailElement.FinalPrice);
                        m_xmlWriter.WriteElementString("PaymentMethodName", ph.PurchaseDetailElement.PaymentMethodName);

                        DateTime timeOfPurchase = ph.PurchaseDetailElement.TimeOfPurchase;

                        // Microseconds need special handling.
                        String datetimeString = timeOfPurchase.ToString("s") + "." + timeOfPurchase.ToString("ffffff");

                        // The time is the sortable yyyy-MM-ddTHH:mm:ss form plus a dot and six
                        // fraction digits; ReadPurchaseDetail drops everything from the last dot.
                        m_xmlWriter.WriteElementString("TimeOfPurchase", datetimeString);

                        m_xmlWriter.WriteElementString("ValidityTime", ph.PurchaseDetailElement.ValidityTime);
                        m_xmlWriter.WriteEndElement();
                    }

                    // DownloadDetail
                    if (ph.DownloadDetailList != null)
                    {
                        // Every element in the list is written, one DownloadDetail block each; on
                        // reading, each block is handed to the DownloadDetailElement setter.
                        foreach (DownloadDetailElement dowEle in ph.DownloadDetailList)
                        {
                            m_xmlWriter.WriteStartElement("DownloadDetail");
                            m_xmlWriter.WriteElementString("URI", dowEle.Uri);
                            m_xmlWriter.WriteElementString("MimeType", dowEle.MimeType);
                            m_xmlWriter.WriteElementString("LaunchableInformation", dowEle.Launchable);
                            m_xmlWriter.WriteElementString("ContentUsage", dowEle.ContentUsage);
                            m_xmlWriter.WriteElementString("ContentSize", dowEle.ContentSize);
                            m_xmlWriter.WriteElementString("DescriptorType", dowEle.DescriptorType);
                            m_xmlWriter.WriteElementString("DescriptorName", dowEle.DescriptorName);
                            m_xmlWriter.WriteElementString("DescriptorURI", dowEle.DescriptorURI);
                            m_xmlWriter.WriteElementString("DescriptorData", dowEle.DescriptorData);
                            m_xmlWriter.WriteElementString("RightsURI", dowEle.RightsUri);
                            m_xmlWriter.WriteElementString("RightsType", dowEle.RightsType);
                            m_xmlWriter.WriteElementString("ActivationKey", dowEle.ActivationKey);
                            m_xmlWriter.WriteEndElement();
                        }
                    }

                    // InstallationDetail
                    if (ph.InstallationDetailList != null)
                    {
                        foreach (InstallationDetailElement insEle in ph.InstallationDetailList)
                        {
                            m_xmlWriter.WriteStartElement("InstallationDetail");
                            m_xmlWriter.WriteElementString("Filename", insEle.Filename);
                            m_xmlWriter.WriteElementString("ApplicationUID", insEle.ApplicationUID);
                            m_xmlWriter.WriteElementString("ApplicationVersion", insEle.ApplicationVersion);
                            m_xmlWriter.WriteElementString("ThemeName", insEle.ThemeName);
                            m_xmlWriter.WriteEndElement();
                        }
                    }

                    // Icondata
                    if (ph.IconElement != null)
                    {
                        m_xmlWriter.WriteStartElement("Icon");
                        m_xmlWriter.WriteElementString("IconData", ph.IconElement.Icondata);
                        m_xmlWriter.WriteElementString("MIMEtype", ph.IconElement.MimeType);
                        m_xmlWriter.WriteEndElement();
                    }

                    m_xmlWriter.WriteEndElement();  // </HistoryElement>
                }
                catch
                {
                    // Errors are not handled per item; the first one aborts the whole list and
                    // reaches GeneratePCHistory.
                    throw;
                }
            }
        }

        private void SavePurchaseHistories()
        {
            FileStream fs = null;
            try
            {
                // OpenOrCreate does not truncate: the serialized store is written from the start,
                // and if the old file was longer, its tail stays after the new data.
                fs = new FileStream(m_dataPath, FileMode.OpenOrCreate);
                BinaryFormatter bin = new BinaryFormatter();
                bin.Serialize(fs, m_histories);
            }
            catch (SerializationException)
            {
                // Serialization failures propagate to Terminate's caller; any other exception,
                // such as an I/O error, is dropped and nothing is saved.
                throw;
            }
            catch (Exception)
            {
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }

        private bool LoadPurchaseHistories()
        {
            bool retVal = true;
            FileStream fs = null;
            try
            {
                // OpenOrCreate makes an empty file on the first run; deserializing it throws
                // SerializationException, so the result is false and the constructor's empty store
                // stays in use.
                fs = new FileStream(m_dataPath, FileMode.OpenOrCreate);
                BinaryFormatter bin = new BinaryFormatter();
                fs.Position = 0;
                m_histories = (PurchaseHistories)bin.Deserialize(fs);
            }
            catch (SerializationException)
            {
                retVal = false;
            }
            catch (Exception)
            {
                retVal = false;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
            // Initialize does not check this result.
            return retVal;
        }
    }
}
