using System;
using System.Collections.Generic;
using Aldavo.Common.DataTypes.Preminet20;

namespace Aldavo.Common.DataTypes.Configuration10
{
	/// <summary>
	/// This configuration contains all data which should be same for all pc client
	/// instances which will be potentially running on the same machine.
	/// </summary>
	[Serializable]
	public class PCClientConfiguration
	{
		private Dictionary<string, string> m_pcConfig;
        private Dictionary<string, ICatalogBrowse> m_pcConfigCatalogs;

		/// <summary>
		/// List of catalogs
		/// </summary>
        public Dictionary<string, ICatalogBrowse> PCConfigurationCatalogs
		{
			set { m_pcConfigCatalogs = value; }
			get 
			{ 
				// Because of the lazy creation, this getter never returns null. Assigning null
				// through the setter just yields a fresh empty dictionary on the next read.
				if(m_pcConfigCatalogs == null)
				{
					m_pcConfigCatalogs = new Dictionary<string, ICatalogBrowse>();
				}
				return m_pcConfigCatalogs; 
			}
		}

        /// <summary>
        /// List of configurations
        /// </summary>
		public Dictionary<string, string> PCClientConfigurations
		{
			// There is no setter, so callers fill this dictionary in place.
			get 
			{ 
				if(m_pcConfig == null)
				{
					m_pcConfig = new Dictionary<string, string>();
				}
				return m_pcConfig; 
			}
		}
	}
}
