/*
 * Decides after each Cache.Add whether a scavenging request is queued.
 */
namespace Aldavo.Cache.Scavenge
{
    public interface IScavengingPolicy 
    {
        bool IsScavengingNeeded(Cache cache);
    }
}
