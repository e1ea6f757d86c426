using System;
using Aldavo.Common.DataTypes.Configuration10;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// Uri info for binding data to entity and allowing it to be, for example,
    /// downloaded.
    /// </summary>
    [Serializable]
    public class Uri
    {
        /// <summary>Address of the download</summary>
        private string m_uriAddress = String.Empty;

        /// <summary>Indicates the method of delivery (default cdn, direct, or type of proxy etc)</summary>
        private string m_deliveryMethod = String.Empty;

        /// <summary>Auto download (in case client supports full client initiations)</summary>
        private bool m_autoDownload = false;

        /// <summary>Delay specifies the time in seconds how long it should be before
        /// the client starts to request the download. Typically for staggering large
        /// volume of downloads to different clients.
        /// </summary>
        private int m_delayDelta = 0;

        /// <summary>The mime type of this acquisition - this could be jar, dll, exe, etc. </summary>
        private string m_mime = String.Empty;

        /// <summary>
        /// Download is valid only for certain time, this value indicates it.
        /// </summary>
        private int m_validityDelta = 0;

        /// <summary>
        /// Message is something that needs to be shown or executed before this Uri should be acted on.
        /// If client supports the message it shows it (for example affiliate message requiring to download a sof instead, or something)
        /// </summary>
        private ServerMessage m_message;

        /// <summary>
        /// FingerPrint of the download to validate its integrity
        /// </summary>
        private FingerPrint m_fingerPrint;

        /// <summary>
        /// Descriptive information for Uri
        /// </summary>
        private Descriptor m_descriptor;

        #region Public properties

        /// <summary>
        /// Descriptor for the acquisition
        /// </summary>
        public Descriptor Descriptor
        {
            // This class shares its name with System.Uri and takes precedence within this
            // namespace, so code here must write System.Uri in full to reach the framework type.
            get { return m_descriptor; }
            set { m_descriptor = value; }
        }

        /// <summary>
        /// Message that needs to be shown
        /// </summary>
        public ServerMessage Message
        {
            // Message, FingerPrint and Descriptor start null, while the strings start empty.
            get { return m_message; }
            set { m_message = value; }
        }

        /// <summary>
        /// Fingerprint
        /// </summary>
        public FingerPrint FingerPrint
        {
            get { return m_fingerPrint; }
            set { m_fingerPrint = value; }
        }

        /// <summary>
        /// Uri address
        /// </summary>
        /// 
        public string UriAddress
        {
            get { return m_uriAddress; }
            set { m_uriAddress = value; }
        }

        /// <summary>Whether to start automatically the download by the client or not? </summary>
        /// 
        public bool AutoDownload
        {
            // AutoDownload defaults to false.
            get { return m_autoDownload; }
            set { m_autoDownload = value; }
        }

        /// <summary>Options </summary>
        public int DelayDelta
        {
            // In seconds, according to the field comment: a value of 90 means a 90-second wait
            // before the client requests the download. The default 0 adds no delay.
            get { return m_delayDelta; }
            set { m_delayDelta = value; }
        }

        /// <summary>Options</summary>
        public string DeliveryMethod
        {
            get { return m_deliveryMethod; }
            set { m_deliveryMethod = value; }
        }

        /// <summary>Options</summary>
        public int ValidityDelta
        {
            // Defaults to 0.
            get { return m_validityDelta; }
            set { m_validityDelta = value; }
        }

        /// <summary>Mime of the download
        /// </summary>
        public string Mime
        {
            get { return m_mime; }
            set { m_mime = value; }
        }
        #endregion
    }
}
