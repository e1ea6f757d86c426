/*
 * A value type of public fields holding one history row; its lists start null. Because it is a
 * struct, a copy gets its own scalar fields but shares the AbsolutePCPaths and RightsObjects lists
 * with the original.
 */
using System;
using System.Collections.Generic;

namespace Aldavo.Common.DataTypes.PurchaseSync
{
    public struct HistoryData
    {
        public string Key;
        public string Name;
        public string FileSize;
        public string ContentType;
        public string Price;
        public string PaymentMethod;
        public string PurchaseTime;

        public string DownloadedWith;
        public string DownloadDay;

        public string[] ToArray()
        {
            // Returns exactly five fields, always in this order; the other fields, such as Key or
            // FileSize, are left out, and null fields come back as null entries.
            return new string[] { Name, ContentType, Price, DownloadedWith, PurchaseTime };
        }

        public string Version;
        public string Mime;      // detail mime type of the item
        public string DeliveryMime; // deliveredmimetype (for lockable ones)

        public List<string> AbsolutePCPaths;

        public bool NotificationFlag;
        public bool ContentInMobile;
        public bool ContentInPC;


        public bool DownloadAgainButton;
        public ELocation Location;
        public EUpdateType UpdateType;

        public bool IsDependencyItem;

        public EContentFilter ContentFilter;

        public bool IsProtected;

        public bool IsMultipleFilesItem;

        public List<RightsObject> RightsObjects;

        public ESpecialContent SpecialContent;

    }
}
