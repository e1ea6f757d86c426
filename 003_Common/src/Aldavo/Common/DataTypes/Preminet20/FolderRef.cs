/*
 * An EntityRef that also carries a keyed dictionary of child references, Entity, which starts null
 * and is never created here.
 */
using System;
using System.Collections.Generic;

namespace Aldavo.Common.DataTypes.Preminet20
{
    [Serializable]
    public class FolderRef : EntityRef
    {
        #region attributes
        Dictionary<string, EntityRef> m_entity;
        #endregion

        public Dictionary<string, EntityRef> Entity
        {
            get { return m_entity; }
            set { m_entity = value; }
        }
    }
}
