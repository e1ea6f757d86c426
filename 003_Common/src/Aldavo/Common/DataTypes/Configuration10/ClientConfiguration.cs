using Aldavo.Common.DataTypes.Preminet20;

namespace Aldavo.Common.DataTypes.Configuration10
{
    /// <summary>
    /// Configuration information for client to use.
    /// </summary>
    public class ClientConfiguration
    {
        /// <summary>
        /// All five members start null and nothing here creates them, so readers must check each
        /// one for null before use.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, CookieOperation> m_cookies;
		private System.Collections.Generic.Dictionary<string, Capability> m_capabilities;
		private System.Collections.Generic.Dictionary<string, ICatalogBrowse> m_catalogs;
        private System.Collections.Generic.Dictionary<string, Custom10> m_groups;
		private PCClientConfiguration m_pcConfig;

        /// <summary>
        /// Groups
        /// </summary>
        public System.Collections.Generic.Dictionary<string, Custom10> Groups
        {
            get { return m_groups; }
            set { m_groups = value; }
        }

		/// <summary>
		/// PC client specified configuration
		/// </summary>
        public PCClientConfiguration PCClientConfiguration
        {
            get { return m_pcConfig; }
            set { m_pcConfig = value; }
        }

		/// <summary>
		/// Available catalogs
		/// </summary>
        public System.Collections.Generic.Dictionary<string, ICatalogBrowse> Catalogs
		{
			get { return m_catalogs; }
			set { m_catalogs = value; }
		}

        /// <summary>
        /// Cookies eg timezone
        /// </summary>
        public System.Collections.Generic.Dictionary<string, CookieOperation> Cookies
        {
            get { return m_cookies; }
            set { m_cookies = value; }
        }

		/// <summary>
		/// List of capabilities deactivated on client side
		/// </summary>
		public System.Collections.Generic.Dictionary<string, Capability> DisabledCapabilities
		{
			// Keyed by string; nothing here keeps the key in step with Capability.Type.
			get { return m_capabilities; }
			set { m_capabilities = value; }
		}
    }
}
