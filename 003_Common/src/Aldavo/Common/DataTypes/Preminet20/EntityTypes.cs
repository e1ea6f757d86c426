using System;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// List of entity types
    /// </summary>
    [Serializable]
    public sealed class EntityTypes
    {
        /// <summary>
        /// Item ref
        /// </summary>
        /// 
        public static readonly string ItemRef = "ItemRef";
        /// <summary>
        /// Folder ref
        /// </summary>
        public static readonly string FolderRef = "FolderRef";
        /// <summary>
        /// ActionRef
        /// </summary>
        public static readonly string ActionRef = "ActionRef";

    }
}
