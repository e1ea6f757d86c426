/*
 * Holds two serializable flags, viewable and separately purchasable, describing access to child
 * content.
 */
using System;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// Child accessibility information
    /// </summary>
    [Serializable]
    public class ChildAccessibility
    {
        /// <summary>
        /// Neither flag is initialized, so both read false until they are set.
        /// </summary>
        private bool m_viewable;
        private bool m_separatelyPurchasable;

        /// <summary>
        /// Viewable
        /// </summary>
        public bool Viewable
        {
            get { return m_viewable; }
            set { m_viewable = value; }
        }

        /// <summary>
        /// Separately Purchasable
        /// </summary>
        public bool SeparatelyPurchasable
        {
            get { return m_separatelyPurchasable; }
            set { m_separatelyPurchasable = value; }
        }
    }
}
