using System;
using System.Runtime.InteropServices;

namespace Aldavo.Common.DataTypes
{
    /// <summary>
    ///   Store Memory Status include
    ///     DevicePath as a key
    ///     The amount of physical memory, in bytes.
    ///     The amount of free physical memory, in bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MemoryStatus : ICloneable
    {
        public string DevicePath;
#pragma warning disable 169
        public UInt32 dwTotalPhys;
        public UInt32 dwAvailPhys;
#pragma warning restore 169

        #region ICloneable Members

        public object Clone()
        {
            // Returns a boxed copy; DevicePath is an immutable string, so the copies share nothing
            // mutable.
            return this.MemberwiseClone();
        }

        #endregion
    }  
}
