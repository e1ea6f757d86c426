using System;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// Finger print of a download, to check its integrity.
    /// </summary>
    [Serializable]
    public class FingerPrint
    {
        private string m_algorithm = String.Empty;

        /// <summary>
        /// Algorithm of the finger print.
        /// </summary>
        public string Algorithm
        {
            get { return m_algorithm; }
            set { m_algorithm = value; }
        }
    }
}
