/*
 * An entity with the full presentation and commerce data: screenshots, previews, a more-info link,
 * help, details, downloadable and subscribable content, purchase options and activities. It
 * extends LocalEntity, which supplies the name, description and display flags. Each of those
 * composite properties is created on its first get, so the getter never returns null. Assigning
 * null only clears the field until the next read, which creates a fresh empty instance. Skin,
 * Layout, Type and PromoId are plain stored values without that creation. PaymentMethods looks
 * this entity up through CatalogNode.GetEntity and reads DownloadableContent.Dependencies to build
 * dependency purchases.
 */
using System;
using System.Collections.Generic;
using Aldavo.Common.DataTypes.Configuration10;

namespace Aldavo.Common.DataTypes.Preminet20
{
    [Serializable]
    public class DataEntity : LocalEntity
    {
        #region Members
        private string m_promoId = String.Empty;
        Dictionary<string, Uri> m_screenShot = null;
        Dictionary<string, Preview> m_preview = null;
        Uri m_moreInfo = null;
        Help m_helpInformation = null;
        Dictionary<string, Detail> m_details = null;
        DownloadableContent m_downloadableContent = null;
        SubscribableContent m_subscribableContent = null;
        Dictionary<string, PurchaseOption> m_purchaseOptions = null;
        private string m_type = String.Empty;
        Dictionary<string, Activity> m_activities = null;
        /// <summary>
        /// Layout and Skin have no initializer and no creation on read, so they stay null until
        /// assigned.
        /// </summary>
        private Layout m_layout;
        private Skin m_skin;
        #endregion

        public Skin Skin
        {
            get { return m_skin; }
            set { m_skin = value; }
        }

        public Layout Layout
        {
            get { return m_layout; }
            set { m_layout = value; }
        }

        public string Type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        public string PromoId
        {
            get { return m_promoId; }
            set { m_promoId = value; }
        }

        /// <summary>
        /// A new empty dictionary is stored and returned when the field is null, so later reads
        /// return that same instance.
        /// </summary>
        public Dictionary<string, Uri> ScreenShot
        {
            get 
            {
                if( m_screenShot == null )
                {
                    m_screenShot = new Dictionary<string, Uri>();
                }
                return m_screenShot;
            }
            set { m_screenShot = value; }
        }

        /// <summary>
        /// The preview dictionary is created on first read under the same rule as ScreenShot.
        /// </summary>
        public Dictionary<string, Preview> Preview
        {
            get
            {
                if( m_preview == null )
                {
                    m_preview = new Dictionary<string, Preview>();
                }
                return m_preview;
            }
            set { m_preview = value; }
        }
        
        /// <summary>
        /// new Uri() with no arguments can only bind to a Uri type from these namespaces, because
        /// System.Uri has no parameterless constructor. The same type is the value type of
        /// ScreenShot.
        /// </summary>
        public Uri MoreInfo
        {
            get 
            {
                if( m_moreInfo == null )
                {
                    m_moreInfo = new Uri();
                }
                return m_moreInfo;
            }
            set { m_moreInfo = value; }
        }

        /// <summary>
        /// Help is created empty on first read, like the other composite properties.
        /// </summary>
        public Help HelpInformation
        {
            get 
            {
                if( m_helpInformation == null )
                {
                    m_helpInformation = new Help();
                }
                return m_helpInformation;
            }
            set { m_helpInformation = value; }
        }

        /// <summary>
        /// This entity-level Details dictionary is separate from the Custom10 Details on
        /// BasePreminetResponse20.
        /// </summary>
        public Dictionary<string, Detail> Details
        {
            get 
            {
                if( m_details == null )
                {
                    m_details = new Dictionary<string, Detail>();
                }
                return m_details;
            }
            set { m_details = value; }
        }

        /// <summary>
        /// Because this getter never returns null, the DownloadableContent null check in
        /// PaymentMethods.SetPurchaseDependencies always passes, and only Dependencies decides
        /// whether dependencies are built.
        /// </summary>
        public DownloadableContent DownloadableContent
        {
            get 
            {
                if( m_downloadableContent == null )
                {
                    m_downloadableContent = new DownloadableContent();
                }
                return m_downloadableContent; 
            }
            set { m_downloadableContent = value; }
        }

        /// <summary>
        /// SubscribableContent is created empty on first read.
        /// </summary>
        public SubscribableContent SubscribableContent
        {
            get 
            {
                if( m_subscribableContent == null )
                {
                    m_subscribableContent = new SubscribableContent();
                }
                return m_subscribableContent;
            }
            set { m_subscribableContent = value; }
        }

        /// <summary>
        /// Purchase options are keyed by string and created empty on first read.
        /// </summary>
        public Dictionary<string, PurchaseOption> PurchaseOptions
        {
            get 
            {
                if( m_purchaseOptions == null )
                {
                    m_purchaseOptions = new Dictionary<string, PurchaseOption>();
                }
                return m_purchaseOptions;
            }
            set { m_purchaseOptions = value; }
        }

        /// <summary>
        /// This activities dictionary belongs to the entity and is separate from the response-level
        /// Activities on BasePreminetResponse20.
        /// </summary>
        public Dictionary<string, Activity> Activities
        {
            get
            {
                if( m_activities == null )
                {
                    m_activities = new Dictionary<string, Activity>();
                }
                return m_activities;
            }
            set { m_activities = value; }
        }
    }
}
