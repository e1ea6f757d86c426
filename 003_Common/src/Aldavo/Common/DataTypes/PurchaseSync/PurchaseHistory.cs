/*
 * Holds one purchase-history item and derives its state from the paths and records stored for it.
 * The singular write-only setters append to lazily created lists, which the plural getters expose
 * and which stay null until the first append. IsItemInPC checks the recorded PC and dependency
 * paths on disk; Location and EmptyPCFiles build on it. Purpose is tied to MimeType through
 * PurposeResolver, so the order in which the two are set decides the stored purpose.
 * DownloadDetailElement, at the end, is a plain set of download fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Aldavo.Common.DataTypes.Preminet20;
namespace Aldavo.Common.DataTypes.PurchaseSync
{
    [Serializable()]
    public class PurchaseHistory
    {
        /// <summary>
        /// The PurchaseHistory Consturctor.
        /// The PurchaseHistory is constructed with variables depending on which client that created the item.
        /// </summary>
        /// <param name="creator">The EItemCreator enumerator.  Useful for default values depending upon which client creates the item.</param> 
        public PurchaseHistory(EItemCreator creator)
        {
            // Both known creators clear NotificationFlag and use the MobileContent filter.
            // MobileClient items start as KnownItem with PCPurchase false; PCClient items start as
            // NewItem with PCPurchase true. Any other creator value leaves every field at its
            // default.
            if (EItemCreator.MobileClient == creator)
            {
                NotificationFlag = false;
                HistoryStatus = EHistoryStatus.KnownItem;
                ContentFilter = EContentFilter.MobileContent;
                this.PCPurchase = false;
            }
            else if (EItemCreator.PCClient == creator)
            {
                NotificationFlag = false;
                ContentFilter = EContentFilter.MobileContent;
                HistoryStatus = EHistoryStatus.NewItem;
                PCPurchase = true;
            }
        }
        /// <summary>The time of download</summary>
        public DateTime TimeOfDownload
        {
            get { return m_timeOfDownload; }
            set { m_timeOfDownload = value; }
        }


        public IPaymentMethods PaymentMethods
        {
            get
            {
                return m_paymentMethods;
            }
            set
            {
                m_paymentMethods = value;
            }
        }

        /// <summary>Status of the item in the history</summary>
        public EHistoryStatus HistoryStatus
        {
            get { return m_historyStatus; }
            set { m_historyStatus = value; }
        }

        /// <summary>Where the item is located</summary>
        public ELocation Location
        {
            get
            {
                // Each read overwrites the stored value: PC wins over Device. Only when neither
                // holds does the value last set come back, such as Removed from EmptyPCFiles.
                // Reading it touches the file system through IsItemInPC.
                if (IsItemInPC)
                    m_location = ELocation.PC;
                else if (IsItemInDevice)
                    m_location = ELocation.Device;
                return m_location;
            }
            set { m_location = value; }
        }

        public ESpecialContent SpecialContent
        {
            get
            {
                return m_specialContent;
            }
            set
            {
                m_specialContent = value;
            }
        }

        /// <summary>Item is located on the PC</summary>
        public bool IsItemInPC
        {
            get
            {
                // With no recorded PC files the item never counts as on the PC, even if dependency
                // files exist.
                if (DownloadedPCFiles == null || DownloadedPCFiles.Count == 0)
                {
                    return false;
                }
                else if (DownloadedPCFiles != null && DownloadedPCFiles.Count > 0)
                {
                    // One missing path is enough: two recorded files with the second deleted from
                    // disk gives false.
                    foreach (string path in DownloadedPCFiles)
                    {
                        if (!File.Exists(path))
                        {
                            return false;
                        }
                    }
                }

                // Dependency paths are checked only while EntityDependencies is non-empty;
                // otherwise recorded dependency files are ignored here.
                if (DependencyCount > 0 && DownloadedDependencies != null)
                {
                    foreach (string path in DownloadedDependencies)
                    {
                        if (!File.Exists(path))
                        {
                            return false;
                        }
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Nothing is checked on disk: one recorded mobile file, or any installation detail entry,
        /// valid or not, is enough for true.
        /// </summary>
        public bool IsItemInDevice
        {
            get
            {
                // Careful to check this always after IsItemInPC is called
                if ((DownloadedMobileFiles != null && DownloadedMobileFiles.Count > 0) ||
                        (InstallationDetailList != null && InstallationDetailList.Count > 0))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>Get or set the notification flag</summary>
        public bool NotificationFlag
        {
            get { return m_notificationFlag; }
            set { m_notificationFlag = value; }
        }

        /// <summary>Get or set the content filter</summary>
        public EContentFilter ContentFilter
        {
            get { return m_contentFilter; }
            set { m_contentFilter = value; }
        }

        public bool PCPurchase
        {
            get { return m_pcPurchase; }
            set { m_pcPurchase = value; }
        }

        public string MimeType
        {
            get { return m_mimeType; }
            set 
            { 
                m_mimeType = value;

                // Purpose resolver adding here
                if (0 == m_purpose)
                {
                    // A purpose is derived only while none is stored, so the first MimeType that
                    // resolves to a nonzero purpose fixes it, and later MimeType changes leave it
                    // alone. Setting Purpose first keeps that explicit value. If the resolver
                    // returns 0, the next MimeType assignment gets another try.
                    m_purpose = PurposeResolver.PurposeFromMimeType(m_mimeType);
                }
            }
        }

        public string LockMime
        {
            get { return m_lockMime; }
            set { m_lockMime = value; }
        }
        
        public string Size
        {
            get { return m_size; }
            set { m_size = value; }
        }


        /// <summary>
        /// Concatenates namespace, entity id and, when a purchase detail exists, its TimeOfPurchase
        /// as DateTime.ToString() renders it under the current culture, with no separators. E.g.
        /// namespace "ns" and id "42" give "ns42" without a purchase detail. Setting
        /// PurchaseDetailElement therefore changes the key.
        /// </summary>
        public string Key
        {
            get
            {
                if (m_purchaseDetail != null)
                {
                    return m_catalogNamespace + m_entityId + m_purchaseDetail.TimeOfPurchase.ToString();
                }
                else
                {
                    return m_catalogNamespace + m_entityId;
                }
            }
        }

        public string ClientUID
        {
            get { return m_clientUid; }
            set { m_clientUid = value; }
        }

        public string CatalogNamespace
        {
            get { return m_catalogNamespace; }
            set { m_catalogNamespace = value; }
        }


        public string EntityId
        {
            get { return m_entityId; }
            set { m_entityId = value; }
        }


        public string ItemName
        {
            get { return m_itemName; }
            set { m_itemName = value; }
        }


        public int Purpose
        {
            get 
            {
                int retValue = 0;
                // Reached when nothing was stored, the resolver gave 0, or Purpose was set back to
                // 0. The value is computed from the current MimeType on each read and is not
                // cached.
                if (m_purpose == 0)
                {
                    retValue = PurposeResolver.PurposeFromMimeType(m_mimeType);
                }
                else
                {
                    retValue = m_purpose;
                }
                return retValue;
            }
            set
            {
                m_purpose = value;
            }
        }


        public string CatalogName
        {
            get { return m_catalogName; }
            set { m_catalogName = value; }
        }


        public string DownloadAccessPoint
        {
            get { return m_downloadAccessPoint; }
            set { m_downloadAccessPoint = value; }
        }


        /// <summary>
        /// Deletes every recorded PC file and dependency file from disk. A failed delete sets the
        /// result to false, but the loop goes on with the rest. Returns true when nothing failed,
        /// including when neither list was ever created.
        /// </summary>
        public bool EmptyPCFiles()
        {
            bool returnValue = true;

            if (DownloadedPCFiles != null)
            {
                foreach (string filepath in DownloadedPCFiles)
                {
                    try
                    {
                        File.Delete(filepath);
                    }
                    catch (Exception)
                    {
                        returnValue = false;
                    }
                }

                // Cleared even after a failed delete, so a file that could not be removed is no
                // longer tracked and IsItemInPC turns false.
                m_downloadedPCFiles = null;
                // Stores Removed, but the Location getter recomputes; with mobile files or
                // installation details recorded, it will still report Device.
                Location = ELocation.Removed;
            }

            // Dependency files are removed whether or not a PC file list existed.
            if (DownloadedDependencies != null)
            {
                foreach (string filepath in DownloadedDependencies)
                {
                    try
                    {
                        File.Delete(filepath);
                    }
                    catch (Exception)
                    {
                        returnValue = false;
                    }
                }

                m_downloadedDependencies = null;
            }

            return returnValue;
        }


        /// <summary>
        /// Null until the first DownloadedPCFile assignment. The returned list is the live one, so
        /// changes to it are seen by IsItemInPC and EmptyPCFiles.
        /// </summary>
        public List<string> DownloadedPCFiles
        {
            get { return m_downloadedPCFiles; }
        }

        public string DownloadedPCFile
        {
            // Each assignment appends one path, creating the list on first use. An exact,
            // case-sensitive duplicate is skipped, so assigning the same path twice stores it
            // once.
            set 
            {
                if (m_downloadedPCFiles == null)
                    m_downloadedPCFiles = new List<string>();

                if (!m_downloadedPCFiles.Contains(value))
                    m_downloadedPCFiles.Add(value);
            }
        }


        public List<string> DownloadedMobileFiles
        {
            get { return m_downloadedMobileFiles; }
        }


        public string DownloadedMobileFile
        {
            // Same append rule as DownloadedPCFile: lazy list, and exact duplicates are skipped.
            set
            {
                if (m_downloadedMobileFiles == null)
                    m_downloadedMobileFiles = new List<string>();

                if (!m_downloadedMobileFiles.Contains(value))
                    m_downloadedMobileFiles.Add(value);
            }
        }

        public List<string> DownloadedDependencies
        {
            get { return m_downloadedDependencies; }
        }

        public string DownloadedDependency
        {
            // Same append rule as DownloadedPCFile; these paths are checked by IsItemInPC and
            // deleted by EmptyPCFiles.
            set
            {
                if (m_downloadedDependencies == null)
                    m_downloadedDependencies = new List<string>();

                if (!m_downloadedDependencies.Contains(value))
                    m_downloadedDependencies.Add(value);
            }
        }

        public string Description
        {
            get { return m_description; }
            set { m_description = value; }
        }


        public string Version
        {
            get { return m_version; }
            set { m_version = value; }
        }


        public PurchaseDetailElement PurchaseDetailElement
        {
            get { return m_purchaseDetail; }
            set { m_purchaseDetail = value; }
        }


        public DownloadDetailElement DownloadDetailElement
        {
            // Appends every assignment with no duplicate check, so the same element assigned twice
            // appears twice in DownloadDetailList and can yield two rights objects.
            set
            {
                if (m_downloadDetailList == null)
                    m_downloadDetailList = new List<DownloadDetailElement>();

                m_downloadDetailList.Add(value);
            }
        }

        // Can be more than one
        public List<DownloadDetailElement> DownloadDetailList
        {
            get { return m_downloadDetailList; }
        }


        public InstallationDetailElement InstallationDetailElement
        {
            // Appends without a duplicate check; any entry makes IsItemInDevice true.
            set
            {
                if (m_installationDetailList == null)
                    m_installationDetailList = new List<InstallationDetailElement>();

                m_installationDetailList.Add(value);
            }
        }


        // Can be more than one
        public List<InstallationDetailElement> InstallationDetailList
        {
            get { return m_installationDetailList; }
        }


        public IconElement IconElement
        {
            get { return m_icon; }
            set { m_icon = value; }
        }

        public Dictionary<string, EntityDependency> EntityDependencies
        {
            get { return m_entityDependencies; }
            set 
            {
                if (m_entityDependencies == null)
                    m_entityDependencies = new Dictionary<string, EntityDependency>();

                // The given dictionary replaces the current one and may be null, in which case
                // DependencyCount returns 0.
                m_entityDependencies = value;
            }
        }

        /// <summary>
        /// Decides whether IsItemInPC checks the dependency paths on disk.
        /// </summary>
        public int DependencyCount
        {
            get
            {
                if (m_entityDependencies != null)
                {
                   return m_entityDependencies.Count;
                }
                else
                {
                   return 0;
                }
            }
        }

        public string ContentType
        {
            get
            {
                // Uses the stored purpose directly, not the Purpose getter, so with nothing stored
                // it returns an empty string even when MimeType could resolve one. E.g. stored 8
                // gives "ContentType.Music". With several bits set, the highest bit that is
                // checked wins.
                ContentTypeResolver resolver = new ContentTypeResolver();
                return resolver.GetContentType(m_purpose);
            }
        }


        public List<RightsObject> GetRightsObjects()
        {
            List<RightsObject> rightsObjectList = new List<RightsObject>();

            RightsObject rightsObject;
            // Builds a new list on each call, with one RightsObject per download detail whose
            // RightsUri and RightsType are both non-empty. Details missing either are skipped, and
            // an empty list, never null, comes back when none qualify.
            if (DownloadDetailList != null && DownloadDetailList.Count > 0)
            {
                foreach (DownloadDetailElement ddElement in DownloadDetailList)
                {
                    if (!String.IsNullOrEmpty(ddElement.RightsUri) && !String.IsNullOrEmpty(ddElement.RightsType))
                    {
                        rightsObject = new RightsObject();
                        rightsObject.Uri = ddElement.RightsUri;
                        rightsObject.Mime = ddElement.RightsType;
                        rightsObjectList.Add(rightsObject);
                    }
                }
            }

            return rightsObjectList;
        }


        private bool m_notificationFlag;
        private string m_mimeType = string.Empty;
        private string m_lockMime = string.Empty;
        private string m_size = string.Empty;
        private string m_clientUid = string.Empty;
        private string m_catalogNamespace = string.Empty;
        private string m_entityId = string.Empty;
        private string m_itemName = string.Empty;
        private string m_catalogName = string.Empty;
        private string m_downloadAccessPoint = string.Empty;
        private string m_description = string.Empty;
        private string m_version = string.Empty;
        private EHistoryStatus m_historyStatus;
        private EContentFilter m_contentFilter;
        private bool m_pcPurchase;
        private ELocation m_location;
        private ESpecialContent m_specialContent;
        /// <summary>
        /// 0 means no purpose stored; the MimeType setter and the Purpose getter both rely on that.
        /// </summary>
        private int m_purpose;
        /// <summary>
        /// These three lists are created by their singular setters; EmptyPCFiles resets the PC and
        /// dependency lists to null.
        /// </summary>
        private List<string> m_downloadedPCFiles;
        private List<string> m_downloadedMobileFiles;
        private List<string> m_downloadedDependencies;
        private PurchaseDetailElement m_purchaseDetail;
        private List<DownloadDetailElement> m_downloadDetailList;
        private List<InstallationDetailElement> m_installationDetailList;
        private IconElement m_icon;
        private Dictionary<string, EntityDependency> m_entityDependencies;
        private IPaymentMethods m_paymentMethods;
        private DateTime m_timeOfDownload;

    }

    /// <summary>
    /// One download entry of an item. Every string defaults to empty and nothing is validated;
    /// PurchaseHistory reads only RightsUri and RightsType, in GetRightsObjects.
    /// </summary>
    [Serializable()]
    public class DownloadDetailElement
    {
        public string Uri
        {
            get { return m_Uri; }
            set { m_Uri = value; }
        }

        public string MimeType
        {
            get { return m_MimeType; }
            set { m_MimeType = value; }
        }

        public string Launchable
        {
            get { return m_LaunchableInfo; }
            set { m_LaunchableInfo = value; }
        }

        public string ContentUsage
        {
            get { return m_ContentUsage; }
            set { m_ContentUsage = value; }
        }

        public string ContentSize
        {
            get { return m_ContentSize; }
            set { m_ContentSize = value; }
        }

        public string DescriptorType
        {
            get { return m_DescriptorType; }
            set { m_DescriptorType = value; }
        }

        public string DescriptorName
        {
            get { return m_DescriptorName; }
            set { m_DescriptorName = value; }
        }

        public string DescriptorURI
        {
            get { return m_DescriptorURI; }
            set { m_DescriptorURI = value; }
        }

        public string DescriptorData
        {
            get { return m_DescriptorData; }
            set { m_DescriptorData = value; }
        }

        public string RightsUri
        {
            get { return m_RightsUri; }
            set { m_RightsUri = value; }
        }


        public string RightsType
        {
            get { return m_RightsType; }
            set { m_RightsType = value; }
        }

        public string ActivationKey
        {
            get { return m_ActivationKey; }
            set { m_ActivationKey = value; }
        }

        public EDownloadTarget Target
        {
            get { return m_Target; }
            set { m_Target = value; }
        }


        private string m_Uri = string.Empty;
        private string m_MimeType = string.Empty;
        private string m_LaunchableInfo = string.Empty;
        private string m_ContentUsage = string.Empty;
        private string m_ContentSize = string.Empty;
        private string m_DescriptorType = string.Empty;
        private string m_DescriptorName = string.Empty;
        private string m_DescriptorURI = string.Empty;
        private string m_DescriptorData = string.Empty;
        private string m_RightsUri = string.Empty;
        private string m_RightsType = string.Empty;
        private string m_ActivationKey = string.Empty;
        /// <summary>
        /// Holds the enum's default value until set.
        /// </summary>
        private EDownloadTarget m_Target;

    }

}
