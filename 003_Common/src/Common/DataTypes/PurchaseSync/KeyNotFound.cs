/*
 * An exception type that adds no message, data or behaviour beyond Exception.
 */
using System;

namespace Common.DataTypes.PurchaseSync
{
    public class KeyNotFound : Exception
    {
        public KeyNotFound() : base() { }
    }
}
