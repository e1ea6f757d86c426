using System;
using Aldavo.Common.DataTypes.Configuration10;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// Entity is universal message system data container (passes informational data to client)
    /// </summary>
    [Serializable]
    public class LocalEntity
    {
        /// <summary>
        /// Localized name
        /// </summary>
        private LocalizedString m_name;

        /// <summary>
        /// Body / presentation information
        /// </summary>
        private Body m_body;

        /// <summary>
        /// Descriptor - allows client to identify key elements of the entity
        /// </summary>
        private Descriptor m_descriptor;

        /// <summary>
        /// Send urls defining what to do from server point of view.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, EntityRef> m_ref = new System.Collections.Generic.Dictionary<string, EntityRef>();

        #region Public properties

        /// <summary>
        /// Name
        /// </summary>
        /// <defaultvalue>
        /// The name of the catalog item.
        /// </defaultvalue>
        public LocalizedString Name
        {
            get { return this.m_name; }
            set { this.m_name = value; }
        }

        /// <summary>
        /// Body
        /// </summary>
        public Body Body
        {
            // Body starts null, so callers reading presentation data must check it.
            get { return m_body; }
            set { m_body = value; }
        }

        /// <summary>
        /// Some generic data about an entity
        /// </summary>
        public Descriptor Descriptor
        {
            get { return m_descriptor; }
            set { m_descriptor = value; }
        }

        /// <summary>
        /// A Reference - for example actions, folder or item entries
        /// </summary>
        public System.Collections.Generic.Dictionary<string, EntityRef> Ref
        {
            // Ref starts as an empty dictionary, while Name, Body and Descriptor start null.
            // ActionData and PromoData inherit these defaults.
            get { return m_ref; }
            set { m_ref = value; }
        }

        #endregion
    }
}
