using System;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// Mime type identification element
    /// </summary>
    [Serializable]
    public class Mime
    {
        /// <summary>
        /// Defaults to false, so an unset element does not exclude.
        /// </summary>
        private bool m_exclude = false;

        /// <summary>
        /// Exclude the entity
        /// </summary>
        public bool Exclude
        {
            get { return m_exclude; }
            set { m_exclude = value; }
        }
    }
}
