using System;
using Aldavo.Common.DataTypes.Configuration10;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// Client action (for dimgr)
    /// </summary>
    [Serializable]
    public class ClientAction
    {
        /// <summary>
        /// Type starts empty.
        /// </summary>
        private string m_type = String.Empty;
        /// <summary>
        /// Created eagerly, so ApplicationDetails is not null unless a caller assigns null.
        /// </summary>
        private ApplicationDetails m_applicationDetails = new ApplicationDetails();

        /// <summary>
        /// Application details
        /// </summary>
        /// 
        public ApplicationDetails ApplicationDetails
        {
            get { return m_applicationDetails; }
            set { m_applicationDetails = value; }
        }

        /// <summary>
        /// Type of action (MMT, native, web)
        /// </summary>
        /// 
        public string Type
        {
            get { return m_type; }
            set { m_type = value; }
        }
    }
}
