/*
 * Three priority levels for cache items, valued 0 to 2.
 */
namespace Aldavo.Cache
{
    public enum ECacheItemPriority
    {
        Low = 0,
        Normal = 1,
        high = 2
    }
}
