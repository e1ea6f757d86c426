/*
 * Reason passed to removal callbacks; ExpirationTask passes Expired, ScavengerTask passes
 * Scavenged.
 */
namespace Aldavo.Cache
{
    public enum ECacheItemRemovedReason
    {
        Expired = 0,
        Removed = 1,
        Scavenged = 2,
        Unknown = 3
    }
}
