/*
 * Collects the element names used for purchase history as string constants; the class is sealed
 * and has no instance members.
 */
using System;


namespace Aldavo.Common.DataTypes.PurchaseSync
{
    /// <summary>
    /// Being const, each value is copied into any calling assembly at compile time, so changing one
    /// means rebuilding its callers.
    /// </summary>
    public sealed class HistoryXML
    {
        public const string PurchaseHistory = "PurchaseHistory";
        public const string Element = "Element";
        public const string RemovedElement = "RemovedElement";

        public const string HistoryElement = "HistoryElement";
        public const string HistoryStatus = "HistoryStatus";
        /// <summary>
        /// The value is spelled "ClientUId", unlike the constant name; only the value text matters
        /// when matching, so keep its exact case.
        /// </summary>
        public const string ClientUID = "ClientUId";
        public const string CatalogNamespace = "CatalogNamespace";
        public const string EntityId = "EntityId";

        public const string ItemName = "ItemName";
        public const string Purpose = "Purpose";
        public const string CatalogName = "CatalogName";

        public const string DownloadAccessPoint = "DownloadAccessPoint";
        public const string DownloadedFiles = "DownloadedFiles";
        public const string Description = "Description";
        public const string Version = "Version";

        public const string PurchaseDetail = "PurchaseDetail";
        public const string DownloadDetail = "DownloadDetail";
        public const string InstallationDetail = "InstallationDetail";
        public const string Icon = "Icon";

        /// <summary>
        /// The DD_ names match the twelve string properties of DownloadDetailElement one to one,
        /// e.g. DD_LaunchableInfo holds "LaunchableInformation" for the Launchable property.
        /// </summary>
        public const string DD_URI = "URI";
        public const string DD_MimeType = "MimeType";
        public const string DD_LaunchableInfo = "LaunchableInformation";
        public const string DD_ContentUsage = "ContentUsage";
        public const string DD_ContentSize = "ContentSize";
        public const string DD_DescriptorType = "DescriptorType";
        public const string DD_DescriptorName = "DescriptorName";
        public const string DD_DescriptorURI = "DescriptorURI";
        public const string DD_DescriptorData = "DescriptorData";
        public const string DD_RightsURI = "RightsURI";
        public const string DD_RightsType = "RightsType";
        public const string DD_ActivationKey = "ActivationKey";

        /// <summary>
        /// The PD_ names match the seven properties of PurchaseDetailElement; PD_PurchaseOptionID
        /// holds "PurchaseOptionId", ending in lower-case "d".
        /// </summary>
        public const string PD_PurchaseOptionName = "PurchaseOptionName";
        public const string PD_PurchaseOptionID = "PurchaseOptionId";
        public const string PD_PurchaseOptionPrice = "PurchaseOptionPrice";
        public const string PD_FinalPrice = "FinalPrice";
        public const string PD_PaymentMethodName = "PaymentMethodName";
        public const string PD_TimeOfPurchase = "TimeOfPurchase";
        public const string PD_ValidityTime = "ValidityTime";

        /// <summary>
        /// The ID_ names match the four properties of InstallationDetailElement.
        /// </summary>
        public const string ID_Filename = "Filename";
        public const string ID_ApplicationUID = "ApplicationUID";
        public const string ID_ApplicationVersion = "ApplicationVersion";
        public const string ID_ThemeName = "ThemeName";

        /// <summary>
        /// These two match IconElement's Icondata and MimeType; note the value of IconMime is
        /// spelled "MIMEtype".
        /// </summary>
        public const string IconData = "IconData";
        public const string IconMime = "MIMEtype";
    }
}
