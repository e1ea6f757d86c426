using System;
using System.Collections.Generic;
using Aldavo.Common.DataTypes.Preminet20;
using Aldavo.Common.DataTypes.Configuration10;
namespace Aldavo.Common.DataTypes.Preminet20
{
    [Serializable()]
    public class PaymentDetails
    {
        /// <summary>
        /// Name of the payment method. 
        /// </summary>
        public LocalizedString Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        private string m_method = string.Empty;

        /// <summary>
        /// The type of payment used
        /// </summary>
        public string Method
        {
            get { return m_method; }
            set { m_method = value; }
        }
        private string m_queryId = string.Empty;

        /// <summary>
        /// Id of the query used
        /// </summary>
        public string QueryId
        {
            get { return m_queryId; }
            set { m_queryId = value; }
        }


        private Dictionary<string, SMSDetail> m_smsDetails = new Dictionary<string, SMSDetail>();
        /// <summary>
        /// SMS details
        /// </summary>
        public Dictionary<string, SMSDetail> SmsDetails
        {
            get { return m_smsDetails; }
            set { m_smsDetails = value; }
        }

        private LocalizedString m_name;
        private Custom10 m_customDetails;

        /// <summary>
        /// CUSTOM details
        /// </summary>
        public Custom10 CustomDetails
        {
            get { return m_customDetails; }
            set { m_customDetails = value; }
        }
    }
}
