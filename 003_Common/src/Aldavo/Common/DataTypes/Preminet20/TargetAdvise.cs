using System;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// Containing infomration about this target.
    /// </summary>
    [Serializable]
    public class Target
    {
        #region Private members
        /// <summary>
        /// False by default, so a target is not recommended unless this is set.
        /// </summary>
        private bool m_recommended = false;
        #endregion

        /// <summary>
        /// Specifies if this target is a recommended operating system to use the referenced entity.
        /// </summary>
        public bool Recommended
        {
            get { return m_recommended; }
            set { m_recommended = value; }
        }
    }
}
