using System;
using Aldavo.Common.DataTypes.Configuration10;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// Action reference
    /// </summary>
    [Serializable]
    public class ActionRef : EntityRef
    {
    }
}
