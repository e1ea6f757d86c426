using System;

using Aldavo.Common.Generic;
using System.Diagnostics;


namespace Common
{
    #region Delegates
    /// <summary>
    /// Delegate method for listening to progress changes.
    /// </summary>
    public delegate uint ProgressChangedHandler(object sender, int progressPercentage, object additionalData);

    /// <summary>
    /// Delegate method for listening to progress completion.
    /// </summary>
    public delegate void ProgressCompletedHandler(object sender, uint status, string fileName);

    /// <summary>
    /// Delegate method for listening to Settings changed
    /// message. Message is send when new settings are applied.
    /// </summary>
    public delegate void SettingsChanged();
    #endregion

    /// <summary>
    /// This interface is used to save and get the settings of
    /// a Client.  
    /// </summary>
    public interface ISettings
    {
        #region Properties

        /// <summary>
        /// Get/Set MasterTree URI.
        /// </summary>
        string MasterUri { get; set; }

        /// <summary>
        /// Get/Set HTTP proxy address.
        /// </summary>
        string ProxyAddress { get; set; }
        
        /// <summary>
        /// Get/Set Server timeout in seconds.
        /// </summary>
        int ServerTimeOut { get; set; }

        /// <summary>
        /// Get/Set Provisioning in use.
        /// </summary>
        string Provisioning { get; set; }

        /// <summary>
        /// Get the ApplicationFolder path
        /// </summary>
        string ApplicationFolder { get; }

        /// <summary>
        /// Get the UserFolder path
        /// </summary>
        string UserFolder { get; }

        /// <summary>
        /// Get the DefaultTheme.
        /// </summary>
        string DefaultTheme { get; }

        /// <summary>
        /// Get/Set Language.
        /// </summary>
        string Language { get; set; }

        /// <summary>
        /// Get/Set Maximum icon size that is allowed in pixel.
        /// </summary>
        string MaxIconSize { get; set; }

        /// <summary>
        /// Get Application version.
        /// </summary>
        string ApplicationVersion { get; }

        #region Cache 
        /// <summary>
        /// Get/Set cache folder where items are saved and loaded.
        /// </summary>
        string CacheStoragePath { get; set; }

        /// <summary>
        /// Get/Set cache item maximum age in seconds.
        /// If set to zero, cached items will never expire.
        /// min24h, max2weeks
        /// </summary>
        int CacheExpirationPollingFrequency { get; set; }

        /// <summary>
        /// Get/Set cache maximum item count.
        /// If set to zero, cached item count is limitless.
        /// min30, max500
        /// </summary>
        int CacheMaxItemCount { get; set; }

        /// <summary>
        /// Get/Set target how many items to store after a cache scavenge.
        /// Must be less than MaxItemCount.
        /// min25, max200
        /// </summary>
        int CacheScavengingTarget { get; set; }

        /// <summary>
        /// Get/Set wheter cache is enabled.
        /// If disabled cache is NEVER used by product.
        /// </summary>
        bool EnableCache { get; set; }
        #endregion

        /// <summary>
        /// Get if the first time disclaimer is shown or not.
        /// </summary>
        bool FirstTimeDisclaimer { get; }
        
        /// <summary>
        /// Get/Set Date Format.
        /// </summary>
        DateFormat DateFormat { get; set; }

        /// <summary>
        /// Get/Set Direct Copy.
        /// </summary>
        bool DirectCopy { get; set; }

        /// <summary>
        /// Indicate if it want to be executed delayly in Task Panel.
        /// </summary>
        bool Delay { get; set; }

        /// <summary>
        /// Get/Set process object .
        /// </summary>
        Process GCWProcess { get; set; }
        
        /// <summary>
        /// Get running version.
        /// </summary>
        Version RunningVersion { get; }
        
        /// <summary>
        /// Get value if it is allowed to execute self update or not.
        /// </summary>
        bool AllowUpdate { get; }
        
        /// <summary>
        /// Get/Set cookies base directory path.
        /// </summary>
        string CookiesBaseDir { get; set; }

        /// <summary>
        /// Get/Set Myminiview URI.
        /// </summary>
        string MyNokiaMiniview { get; set; }

        /// <summary>
        /// Get/Set My Nokia URI.
        /// </summary>
        string MyNokia { get; set; }
        
        #endregion

        #region Methods
        /// <summary>
        /// Adds a SettingsChanged listener.
        /// </summary>
        /// <param name="stgChanged">SettingsChanged to add.</param>
        void AddListener(SettingsChanged stgChanged);

        /// <summary>
        /// Removes a SettingsChanged listener.
        /// </summary>
        /// <param name="stgChanged">SettingsChanged to remove.</param>
        void RemoveListener(SettingsChanged stgChanged);
        #endregion
    }
}
