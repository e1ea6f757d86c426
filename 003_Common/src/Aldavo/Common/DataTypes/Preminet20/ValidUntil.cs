/*
 * A serializable pair of a validity Delta and an AutoUpdate flag, with no checks on either. A new
 * instance holds 0 and false until they are set.
 */
using System;

namespace Aldavo.Common.DataTypes.Preminet20
{
    [Serializable()]
    public class ValidUntil
    {
        private int m_delta;
        
        /// <summary>
        /// Validity period
        /// </summary>
        public int Delta
        {
            get { return m_delta; }
            set { m_delta = value; }
        }

        private bool m_autoUpdate;

        /// <summary>
        /// Autoupdate flag
        /// </summary>
        public bool AutoUpdate
        {
            get { return m_autoUpdate; }
            set { m_autoUpdate = value; }
        }
    }
}
