/*
 * Keeps purchase history records in a dictionary keyed by purchase key and turns changes into
 * commands on the engine queue. PC-side events arrive through PCAdd and PCUpdate, and device-side
 * records arrive through DeviceAdd. The private Add and Update enqueue PURCHASE_ITEM_CHANGED with
 * a HistoryData view built by ConvertToHistoryData. Each record carries an EHistoryStatus that the
 * sync methods move between NEW, CHANGED, RECORDED, DELETED and PENDING_DELETE. SetProperties must
 * run before any call that notifies or converts, because the engine and settings fields start null
 * and are not restored by deserialization.
 */
using System;
using System.Collections.Generic;
using Aldavo.Common.Generic;
using Aldavo.Common.DataTypes;
using Aldavo.Common.DataTypes.PurchaseSync;
using Aldavo.Common.Queueing;
using Common;
using System.IO;

namespace Engine.EngineServices.PurchaseSync
{
    /// <summary>
    /// this class inherits the class named 'Dictionary' those designated its type as 'PurchaseHistory' and 'String'.
    /// </summary>
    [Serializable]
    public class PurchaseHistories : Dictionary<String, PurchaseHistory>
    {
        // inject this interface so that we can access phone
        private IEngine m_engine;
        /// <summary>
        /// Read only in ConvertToHistoryData, for the date format, and only when a purchase has a
        /// detail element.
        /// </summary>
        private ISettings m_settings;
        /// <summary>
        /// Shared by GetHistoryData, SearchAffectedKeys and ResetHistorySyncStatus, each of which
        /// reassigns it first. Dictionary.Enumerator is a struct, so calling MoveNext on the field
        /// advances the field itself.
        /// </summary>
        private Dictionary<String, PurchaseHistory>.Enumerator m_enumerator;

        /// <summary>
        /// Starts empty, and the engine and settings stay null until SetProperties is called.
        /// </summary>
        public PurchaseHistories() 
            : base()
        {
        }

        /// <summary>
        /// Needed for Dictionary's ISerializable deserialization. It restores only the entries, so
        /// m_engine and m_settings must be supplied again through SetProperties.
        /// </summary>
        protected PurchaseHistories(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Must be called before any call that can reach FireNotify or ConvertToHistoryData, since
        /// both dereference these fields.
        /// </summary>
        public void SetProperties(IEngine engine, ISettings settings)
        {
            m_engine = engine;
            m_settings = settings;
        }

        #region dictionary operation
        /// <summary>
        /// Public methods to manage items in this dictionary
        /// </summary>

        /// <summary>
        /// this method is for adding a new item to this dictionary
        /// </summary>
        /// <param name="key">key to refer an item plus title to add</param>
        /// <param name="value">value to add</param>
        private void Add(String key, PurchaseHistory value)
        {
            // Being private, this Add hides Dictionary.Add only inside the class. Callers outside
            // the class still reach the base Add, which sends no notification.
            PurchaseHistory PurHisItem = value;
            // base.Add throws ArgumentException for a key already present, before any notification
            // is sent; PCAdd relies on this to ignore duplicates.
            base.Add(key, value);

            // fire only when the item is added in PC
            if (PurHisItem.PCPurchase == true)
            {
                // Only PC purchases are announced on insert; records bought elsewhere enter
                // silently.
                FireNotify(PurHisItem, EUpdateType.ADD);
            }
        }

        /// <summary>
        /// this method is for removing a specified item from this dictionary
        /// </summary>
        /// <param name="key">key including title to identify an item to remove</param>
        private bool Remove(String key)
        {
            // An absent key returns false and sends no notification.
            if (this.ContainsKey(key) == false)
            {
                return false;
            }

            // we have to save the filter type before obliterate
            // an instance pointed to by a certain key
            EContentFilter filter = this[key].ContentFilter;

            // remove the item from this dictionary
            bool isSuccess = base.Remove(key);

            // send notification to event-watchers            
            FireNotify(filter);

            // The notification sent just before this line is built after the removal, so its
            // snapshot already lacks the removed item.
            return isSuccess;
        }

        /// <summary>
        /// this method is for updating a registered item in this dictionary
        /// </summary>
        /// <param name="key">key including title to identify an item to update</param>
        /// <param name="phItem">purchase history object with updated information</param>
        private bool Update(String key, PurchaseHistory phItem, EUpdateType updateType)
        {
            // An absent key returns false and sends nothing, whereas the indexer would have
            // inserted it.
            if (this.ContainsKey(key) == false)
            {
                return false;
            }

            // In PCUpdate and ClearNotificationFlag the value passed is the stored object itself,
            // so this assignment mainly serves to route the change through FireNotify.
            base[key] = phItem;

            // The update type is passed through here; FireNotify itself turns INSTALLED into
            // DEVICE_UPDATE.
            FireNotify(phItem, updateType);

            return true;
        }

        
        /// <summary>
        /// this method is for updating HistoryStatus in a registered item 
        /// </summary>
        /// <param name="key">key including title to identify an item to update</param>
        /// <param name="newStatus">type updated sync status</param>
        private bool UpdateStatus(String key, EHistoryStatus newStatus)
        {
            if (this.ContainsKey(key) == false)
            {
                return false;
            }

            // Changes the status on the stored object in place and, unlike Update, sends no
            // notification.
            this[key].HistoryStatus = newStatus;

            return true;
        }

        /// <summary>
        /// this method sets the item type notified to next processor
        /// </summary>
        /// <param name="changedItemType">updated content type based on his own calculation concept
        /// depends class 'ContentTypeResolver'</param>
        public void FireNotify(EContentFilter changedItemType)
        {
            // Every call rebuilds the full three-list snapshot through GetHistoryData, so the cost
            // grows with the number of records. Object carries the snapshot and Object2 carries
            // the changed filter.
            CommandItem command = new CommandItem(ECommandNumber.PURCHASE_HISTORY_CHANGE_ITEM);

            Dictionary<EContentFilter, List<HistoryData>> hdList = GetHistoryData();

            command.Object = hdList;
            command.Object2 = changedItemType;

            m_engine.EnqueueCommand(command);
        }
        
        /// <summary>
        /// this method sets the item type notified to next processor
        /// </summary>
        /// <param name="phItem">purchase history item</param>
        public void FireNotify(PurchaseHistory phItem, EUpdateType updateType)
        {
            CommandItem command = new CommandItem(ECommandNumber.PURCHASE_ITEM_CHANGED);

            HistoryData hd = ConvertToHistoryData(phItem);

            // Listeners see INSTALLED as DEVICE_UPDATE; every other type passes unchanged into
            // HistoryData.UpdateType.
            if (EUpdateType.INSTALLED == updateType)
            {
                updateType = EUpdateType.DEVICE_UPDATE;
            }

            hd.UpdateType = updateType;

            command.Object = hd;

            // The item change is enqueued before any new-item notification, so the two commands
            // enter the queue in this order.
            m_engine.EnqueueCommand(command);

            // an item newly downloaded on the PC goes to the notifications list
            if (hd.NotificationFlag)
            {
                // The notice wraps a second command, ECommandNumber_GetDownloadNotifications, that
                // carries the same HistoryData, and the notice itself travels inside an
                // AddNewItemNotification command.
                NotificationMessage notice = new NotificationMessage();
                notice.NotificationForum = NotificationForum.Panel;
                notice.CommandItem = new CommandItem(ECommandNumber.ECommandNumber_GetDownloadNotifications);
                notice.CommandItem.Object = hd;
                CommandItem notify = new CommandItem(ECommandNumber.AddNewItemNotification);
                notify.Object = notice;
                m_engine.EnqueueCommand(notify);
            }
        }

        /// <summary>
        /// Returns three lists keyed by filter. FILTER_NONE holds every record. MUSIC holds only
        /// music records that are PC purchases present on the PC. CONTENT holds content records
        /// present on the PC, whether or not they were bought there. A record that lands in MUSIC
        /// or CONTENT shares one HistoryData object with its FILTER_NONE entry. Example: a music
        /// record bought on the device but present on the PC fails both tests and appears only
        /// under FILTER_NONE.
        /// </summary>
        public Dictionary<EContentFilter, List<HistoryData>> GetHistoryData()
        {
            m_enumerator = GetEnumerator();

            Dictionary<EContentFilter, List<HistoryData>> result =
                new Dictionary<EContentFilter, List<HistoryData>>();

           
            List<HistoryData> contentList = new List<HistoryData>();
            List<HistoryData> musicList = new List<HistoryData>();
            List<HistoryData> hdList = new List<HistoryData>();

            while (m_enumerator.MoveNext())
            {
                PurchaseHistory ph = m_enumerator.Current.Value;

                HistoryData hd = ConvertToHistoryData(ph);
                
                hdList.Add(hd);

                if ((EContentFilter.MUSIC == ph.ContentFilter) &&
                    (ph.PCPurchase) && (ph.IsItemInPC))
                {
                    musicList.Add(hd);
                }
                else if ((EContentFilter.CONTENT == ph.ContentFilter)
                    && (ph.IsItemInPC))
                {
                    contentList.Add(hd);
                }
            }

            // All three keys are added even when their lists are empty, so readers can index any
            // of them without checking.
            result.Add(EContentFilter.FILTER_NONE, hdList);
            result.Add(EContentFilter.MUSIC, musicList);
            result.Add(EContentFilter.CONTENT, contentList);

            return result;
        }

        /// <summary>
        /// Convert the class PurchaseHistory to the class hsitory data
        /// </summary>
        /// <param name="purchase"></param>
        /// <returns></returns>
        public HistoryData ConvertToHistoryData(PurchaseHistory purchase)
        {
            ContentTypeResolver ctr = new ContentTypeResolver();
            
            HistoryData hd = new HistoryData();

            // The download-again flag is true only for a PC purchase whose file is no longer on
            // the PC.
            if (purchase.PCPurchase == true)
            {              
                hd.DownloadAgainButton = purchase.IsItemInPC ? false : true;
            }
            else
            {
                hd.DownloadAgainButton = false;
            }

            hd.Location = purchase.Location;
            hd.ContentInMobile = purchase.IsItemInDevice;
            hd.ContentInPC = purchase.IsItemInPC;
            hd.NotificationFlag = purchase.NotificationFlag;
            hd.Key = purchase.Key;
            hd.Name = purchase.ItemName;

            // Any positive dependency count marks a dependency item.
            if (purchase.DependencyCount > 0)
            {
                hd.IsDependencyItem = true;
            }
            else
            {
                hd.IsDependencyItem = false;
            }

            // More than one downloaded PC file marks a multi-file item; a single file or a null
            // list does not.
            if (purchase.DownloadedPCFiles != null && purchase.DownloadedPCFiles.Count > 1)
            {
                hd.IsMultipleFilesItem = true;
            }
            else
            {
                hd.IsMultipleFilesItem = false;
            }

            hd.ContentFilter = purchase.ContentFilter;

            long fileSize = 0;

            // Size holds a byte count as text. A null or empty Size leaves the size at 0 without
            // looking at the files.
            if (purchase.Size != null && !purchase.Size.Equals(String.Empty))
            {
                try
                {
                    fileSize = Int64.Parse(purchase.Size);
                }
                catch (Exception)
                {
                    // When Size is not a number, the size becomes the sum of the downloaded files'
                    // lengths. A file that FileInfo cannot measure, such as a missing one, is
                    // skipped.
                    if (purchase.DownloadedPCFiles != null)
                    {
                        foreach (String filePath in purchase.DownloadedPCFiles)
                        {
                            try
                            {
                                FileInfo info = new FileInfo(filePath);
                                fileSize += info.Length;
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }

            // actually this value in GUI should be displayed by unit KB...
            fileSize = (fileSize + 512) / 1024;

            // The stored value is in kilobytes, rounded to the nearest with halves going up. For
            // example, 1536 bytes gives (1536 + 512) / 1024 = 2, 511 bytes gives 0 and 512 bytes
            // gives 1.
            hd.FileSize = fileSize.ToString();
            hd.AbsolutePCPaths= purchase.DownloadedPCFiles;
            hd.ContentType = ctr.GetContentType(purchase.Purpose);

            if (purchase.PurchaseDetailElement != null)
            {
                // An empty final price falls back to the purchase option price.
                if (!purchase.PurchaseDetailElement.FinalPrice.Equals(String.Empty))
                {
                    hd.Price = purchase.PurchaseDetailElement.FinalPrice;
                }
                else
                {
                    hd.Price = purchase.PurchaseDetailElement.PurchaseOptionPrice;
                }
                hd.PaymentMethod = purchase.PurchaseDetailElement.PaymentMethodName;
                DateTime ofPurchase = purchase.PurchaseDetailElement.TimeOfPurchase;
                // m_settings is dereferenced here, so SetProperties must have run for any purchase
                // that has a detail element.
                DateFormatter.RenderDate(m_settings.DateFormat, ofPurchase);
                // The purchase time is written with the sortable "s" pattern, yyyy-MM-ddTHH:mm:ss,
                // regardless of the configured date format.
                hd.PurchaseTime = ofPurchase.ToString("s");

                // DateTime.MinValue marks a missing download time and becomes an empty string.
                if (purchase.TimeOfDownload != DateTime.MinValue)
                {
                    hd.DownloadDay = purchase.TimeOfDownload.ToString("s");
                }
                else
                {
                    hd.DownloadDay = "";
                }
            }
            else
            {
                // Without purchase details the price reads "0" and the other detail fields are
                // empty.
                hd.Price = "0";
                hd.PaymentMethod = string.Empty;
                hd.PurchaseTime = "";
                hd.DownloadDay = "";
            }

            if (purchase.PCPurchase == true)
            {
                // DownloadedWith holds one of two fixed identifier strings, chosen by whether the
                // purchase was made on the PC.
                hd.DownloadedWith = "MyDownloadsPanel.ItemDetail.PCClient";
            }
            else
            {
                hd.DownloadedWith = "MyDownloadsPanel.ItemDetail.MobileClient";
            }
                    
            hd.Version = purchase.Version;
            hd.Mime = purchase.MimeType;
            hd.DeliveryMime = purchase.LockMime;
            hd.RightsObjects = purchase.GetRightsObjects();

            // A record counts as protected when either its MIME type or its lock MIME type
            // contains the OMA DRM prefix; for example, application/vnd.oma.drm.message matches.
            // The null-or-empty checks keep Contains from running on null.
            if ((!string.IsNullOrEmpty(purchase.MimeType) && purchase.MimeType.Contains("application/vnd.oma.drm"))
                || (!string.IsNullOrEmpty(purchase.LockMime) && purchase.LockMime.Contains("application/vnd.oma.drm")))
            {
                hd.IsProtected = true;
            }
            else
            {
                hd.IsProtected = false;
            }
            hd.SpecialContent = purchase.SpecialContent;

            return hd;
        }

        /// <summary>
        /// this method is for accepting the event occured from PC client and updating a dictionary according to processing a update function.
        /// </summary>
        /// <param name="Type">Processible type of requested event in MiniEngine</param>
        /// <param name="TargetKey">keyed with purchaseId, included title to identify a targeted instance</param>
        /// <param name="Content">object whose type assigned depending on update type</param>
        public void PCUpdate(EUpdateType Type, String TargetKey, object Content)
        {
            // With a TargetKey, the record must exist or KeyNotFoundException is thrown; its
            // notification flag is cleared first and only DOWNLOADED sets it again. A null
            // TargetKey suits only DOWNLOADED_OTHER_FILE_DELETED and UNINSTALLED, which search for
            // their record. Every other case dereferences the null record.
            PurchaseHistory phItem = null;
            if (TargetKey != null)
            {
                if (this.ContainsKey(TargetKey) == false)
                    throw new KeyNotFoundException();
                phItem = this[TargetKey];

                phItem.NotificationFlag = false;
            }

            // Content must hold the type that each case casts it to, or the cast throws
            // InvalidCastException. A type with no case leaves the record's fields alone, but a
            // record found by TargetKey is still marked CHANGED and notified below.
            switch (Type)
            {
                case EUpdateType.DOWNLOADED:
                    {                        
                        DownloadedPurchase dp = (DownloadedPurchase)Content;
                        phItem.DownloadedPCFile = dp.Filename;
                        phItem.MimeType = dp.MimeType;
                        phItem.LockMime = dp.LockMimeType;
                        // Setting the flag makes FireNotify also queue a new-item notification for
                        // this download.
                        phItem.NotificationFlag = true;
                        break;
                    }
                case EUpdateType.DOWNLOADED_REJECTED:
                    {
                        if (phItem.DownloadedPCFiles != null)
                        {
                            phItem.EmptyPCFiles();
                        }
                        break;
                    }
                case EUpdateType.DOWNLOADED_RENAMED:
                    {
                        RenamePCFile rpf = (RenamePCFile)Content;                        

                        if (phItem.DownloadedPCFiles != null)
                        {
                            for (int j = 0; j < phItem.DownloadedPCFiles.Count; j++)
                            {
                                // Every entry equal to the old path is replaced. For example,
                                // {"x.mp3","y.mp3","x.mp3"} with old "x.mp3" and new "z.mp3"
                                // becomes {"z.mp3","y.mp3","z.mp3"}.
                                if (phItem.DownloadedPCFiles[j].Equals(rpf.oldPath))
                                {
                                    phItem.DownloadedPCFiles[j] = rpf.newPath;
                                }
                            }
                        }

                        break;
                    }
                case EUpdateType.DOWNLOADED_OTHER_FILE_DELETED:
                    {
                        string FullPath = (string)Content;
                        // Leading backslashes are trimmed before the exact comparison, so
                        // "\dir\f.jar" becomes "dir\f.jar".
                        FullPath = FullPath.TrimStart('\\');
                        PurchaseHistory ph;
                        bool IsFound = false;
                        int j = 0;

                        // Only the first matching installation entry of the first matching record
                        // is removed. The inner break keeps j at the match for RemoveAt, and the
                        // outer break ends the search. The matched record becomes phItem,
                        // replacing any record found by TargetKey; with no match, phItem stays as
                        // it was.
                        foreach(KeyValuePair<string, PurchaseHistory> p  in this)
                        {
                            ph = p.Value;
                            IsFound = false;

                            if (ph.InstallationDetailList != null)
                            {
                                for (j = 0; j < ph.InstallationDetailList.Count; j++)
                                {

                                    if (ph.InstallationDetailList[j].Filename.Equals(FullPath))
                                    {
                                        IsFound = true;
                                        phItem = ph;
                                        break;
                                    }
                                }

                                if (IsFound)
                                {
                                    ph.InstallationDetailList.RemoveAt(j);
                                    break;
                                }
                            }
                        }
                        break;
                    }
                case EUpdateType.INSTALLED:
                    {
                        // FireNotify reports this type as DEVICE_UPDATE.
                        phItem.InstallationDetailElement = (InstallationDetailElement)Content;
                        break;
                    }
                case EUpdateType.UNINSTALLED:
                    {
                        ApplicationInfo appInfo = (ApplicationInfo)Content;

                        PurchaseHistory ph;
                        bool IsFound = false;
                        int j = 0;

                        // Uses the same first-match search as the file case, but matches an
                        // installation entry by application UID or by theme name.
                        foreach (KeyValuePair<string, PurchaseHistory> p in this)
                        {
                            ph = p.Value;
                            IsFound = false;

                            if (ph.InstallationDetailList != null)
                            {
                                for (j = 0; j < ph.InstallationDetailList.Count; j++)
                                {
                                    
                                    if (ph.InstallationDetailList[j].ApplicationUID == appInfo.Uid || ph.InstallationDetailList[j].ThemeName == appInfo.Name )
                                    {
                                        IsFound = true;
                                        phItem = ph;
                                        break;
                                    }
                                }

                                if (IsFound)
                                {
                                    ph.InstallationDetailList.RemoveAt(j);
                                    break;
                                }
                            }
                        }                                
                        break;
                    }

                case EUpdateType.DEPENDENCY_DOWNLOADED:
                    {
                        phItem.DownloadedDependency = (String)Content;
                        break;
                    }
                case EUpdateType.DOWNLOADED_FILE_RENAMED:
                    {
                        phItem.DownloadedPCFile = (String)Content;
                        break;
                    }
            }

            // Any record touched here is marked CHANGED, a status that ResetHistorySyncStatus and
            // DeviceAdd preserve and GetNewItemsList later collects. Update looks the record up by
            // its own Key, so a record stored under a different key gets no notification.
            if (phItem != null)
            {
                phItem.HistoryStatus = EHistoryStatus.CHANGED;
                this.Update(phItem.Key, phItem, Type);
            }
        } // end of PCUpdate

        /// <summary>
        /// serch items affected with specific files and returns keys for those items
        /// </summary>
        /// <param name="fullPath"></param>
        /// <returns></returns>
        public List<string> SearchAffectedKeys(string fullPath)
        {
            // Comparison is exact, ordinal and case-sensitive. A record that lists the path twice
            // contributes its key twice. A null fullPath throws on the first record that has
            // files.
            List<string> keyList = new List<string>();

            m_enumerator = GetEnumerator();

            while (m_enumerator.MoveNext())
            {
                PurchaseHistory purchase = m_enumerator.Current.Value;

                if (purchase.DownloadedPCFiles != null)
                {
                    foreach (String filePath in purchase.DownloadedPCFiles)
                    {
                        if (fullPath.Equals(filePath))
                        {
                            keyList.Add(purchase.Key);
                        }
                    }
                }
            }

            return keyList;
        }

        /// <summary>
        /// An unknown key is ignored. Otherwise the change goes out as DEVICE_UPDATE, and because
        /// the flag is now false, FireNotify queues no new-item notification.
        /// </summary>
        public void ClearNotificationFlag(String Key)
        {
            if (this.ContainsKey(Key) == true)
            {
                PurchaseHistory phItem = this[Key];

                phItem.NotificationFlag = false;

                Update(Key, phItem, EUpdateType.DEVICE_UPDATE);
            }
        }
        
        public void PCAdd(PurchaseHistory phItem)
        {
            String Key = phItem.Key;
            try
            {
                // The status is set on the passed object before the insert, so it changes even
                // when the key already exists. In that case the stored record is kept, and the
                // ArgumentException thrown by Add is absorbed below.
                phItem.HistoryStatus = EHistoryStatus.NEW;

                this.Add(Key, phItem);
            }
            catch (ArgumentException)
            {
                // PCAdd was because of "Found" item, so PC should be included.
            }
        }

        #endregion

        #region private Methods - Device purchase history item synchronization for UI. Call the Device synchronization

        /// <summary>
        /// Checks whether new info about the item needs to be passed to the UI due to device history being updated.
        /// </summary>
        /// <param name="purchase">Latest device history item.</param>
        public void DeviceAdd(PurchaseHistory purchase)
        {
            // A new key is stored as RECORDED and is announced only if it is a PC purchase. For a
            // known key, the incoming object is discarded and the stored record becomes RECORDED
            // unless it is CHANGED, so pending PC changes survive a device sync.
            string key = purchase.Key;

            if (!this.ContainsKey(key))
            {
                purchase.HistoryStatus = EHistoryStatus.RECORDED;
                this.Add(key, purchase);
            }
            else
            {
                PurchaseHistory ph = this[key];
                if (EHistoryStatus.CHANGED != ph.HistoryStatus)
                {
                    this.UpdateStatus(key, EHistoryStatus.RECORDED);
                }                
            }
        }

        /// <summary>
        /// Moves every record except CHANGED ones to NEW. If this runs before a round of DeviceAdd
        /// calls, the records the device reports turn RECORDED and the rest stay NEW for
        /// GetNewItemsList.
        /// </summary>
        public void ResetHistorySyncStatus()
        {
            m_enumerator = GetEnumerator();

            while (m_enumerator.MoveNext())
            {
                if (EHistoryStatus.CHANGED != m_enumerator.Current.Value.HistoryStatus)
                {
                    // Setting the status through Current.Value changes the stored object, not the
                    // dictionary, so the enumeration stays valid.
                    m_enumerator.Current.Value.HistoryStatus = EHistoryStatus.NEW;
                }
            }
        }
       
        /// <summary>
        /// Returns the NEW or CHANGED records that are MUSIC, and marks every NEW or CHANGED record
        /// RECORDED whatever its filter. A second call therefore returns an empty list until
        /// statuses change again.
        /// </summary>
        public List<PurchaseHistory> GetNewItemsList()
        {
            List<PurchaseHistory> phList = new List<PurchaseHistory>();

            Dictionary<String, PurchaseHistory>.Enumerator newListEnumerator;

            newListEnumerator = this.GetEnumerator();

            while (newListEnumerator.MoveNext())
            {
                PurchaseHistory purchase;
                EHistoryStatus hs;

                KeyValuePair<String, PurchaseHistory> tmp = newListEnumerator.Current;

                purchase = tmp.Value;

                hs = purchase.HistoryStatus;

                if (EHistoryStatus.NEW == hs || EHistoryStatus.CHANGED == hs)
                {
                    if (EContentFilter.MUSIC == purchase.ContentFilter)
                    {
                        phList.Add(purchase);
                    }
                    newListEnumerator.Current.Value.HistoryStatus = EHistoryStatus.RECORDED;
                }
            }

            return phList;
        }

        /// <summary>
        /// Returns the DELETED records that are MUSIC and moves every DELETED record to
        /// PENDING_DELETE regardless of filter, so each deletion is reported once.
        /// </summary>
        public List<PurchaseHistory> GetRemovedItemsList()
        {
            List<PurchaseHistory> phList = new List<PurchaseHistory>();

            Dictionary<String, PurchaseHistory>.Enumerator removedListEnumerator;

            removedListEnumerator = this.GetEnumerator();

            while (removedListEnumerator.MoveNext())
            {
                PurchaseHistory purchase;

                KeyValuePair<String, PurchaseHistory> tmp = removedListEnumerator.Current;

                purchase = tmp.Value;

                if (EHistoryStatus.DELETED == purchase.HistoryStatus)
                {
                    if (EContentFilter.MUSIC == purchase.ContentFilter)
                    {
                        phList.Add(purchase);
                    }

                    removedListEnumerator.Current.Value.HistoryStatus = EHistoryStatus.PENDING_DELETE;
                }
            }

            return phList;
        }
        #endregion

        /// <summary>
        /// Content payload for DOWNLOADED_RENAMED: each downloaded-file entry of the target record
        /// that equals oldPath is replaced by newPath.
        /// </summary>
        public struct RenamePCFile
        {
            public string oldPath;
            public string newPath;
        }
    }
}
