namespace Aldavo.Cache 
{
    /// <summary>
    /// All cache item expirations must implement this interface. The <see cref="CacheItem"/> class exposes a collection of these items that
    /// the caller can add expiration policies to for their cache items.
    /// </summary>
    public interface ICacheItemExpiration 
    {
        /// <summary>
        /// Determines if a <see cref="CacheItem"/> has expired.
        /// </summary>
        /// <returns>True if the item has expired.</returns>
        bool HasExpired();

        /// <summary>
        /// Tells the expiration that its <see cref="CacheItem"/> has just been used.
        /// </summary>
        void Notify();
    }
}
