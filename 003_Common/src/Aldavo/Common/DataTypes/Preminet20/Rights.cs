using System;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// Rights object related to the content (needed for example for DRM).
    /// </summary>
    [Serializable]
    public class Rights
    {
        /// <summary>
        /// The five string members start empty and are null only if a caller assigns null.
        /// RightsObject starts null.
        /// </summary>
        private string m_activationKey = String.Empty;
        private string m_issuerUri = String.Empty;
        private string m_anyURI = String.Empty;
        private string m_type = String.Empty;
        private string m_name = String.Empty;
        private RightsObject m_rightsObject;
        
        /// <summary>
        /// Needed by oma drm 2.0, marketed externally eg via cd media
        /// </summary>
        public string ActivationKey
        {
            get { return m_activationKey; }
            set { m_activationKey = value; }
        }

        /// <summary>
        /// Uri of the issuer
        /// </summary>
        public string IssuerUri
        {
            get { return m_issuerUri; }
            set { m_issuerUri = value; }
        }

        /// <summary>
        /// Rights for uri (the content "locked")
        /// </summary>
        public string AnyURI
        {
            // AnyURI is a plain string and is not parsed or checked as a URI here.
            get { return m_anyURI; }
            set { m_anyURI = value; }
        }

        /// <summary>
        /// Type: consumption permitted or not (always permitted, four times etc)
        /// </summary>
        public string Type
        {
            // Type is free text, and nothing here limits it to a fixed set of values.
            get { return m_type; }
            set { m_type = value; }
        }

        /// <summary>
        /// Simple string such as AllowSetAsWallPaper or similar to represent some rights
        /// this could be used if client system cannot support all types of rights.
        /// </summary>
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        /// <summary>
        /// Xml fragment. A bit more blackish box
        /// </summary>
        public RightsObject RightsObject
        {
            get { return m_rightsObject; }
            set { m_rightsObject = value; }
        }
    }
}
