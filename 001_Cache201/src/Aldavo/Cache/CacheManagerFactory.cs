/*
 * Assembles a working cache: the scavenging policy and disk storage from settings, the Cache, the
 * expiration and scavenger tasks, and the scheduler that runs them. Initialize loads stored items
 * and starts the scheduler before the timer begins posting expiration requests. The returned
 * CacheManager holds the cache, scheduler and timer for later rundown.
 */
using Common;
using Aldavo.Cache.Scavenge;
using Aldavo.Cache.Storage;

namespace Aldavo.Cache
{
    public class CacheManagerFactory
    {
        public static CacheManager CreateCacheManager(ISettings settings, string archieveKey)
        {
            IScavengingPolicy scavengingPolicy = Aldavo.Cache.Scavenge.ScavengeFactory.GetScavengingPolicy(settings);
            IStorage storage = Aldavo.Cache.Storage.StorageFactory.GetStorage(settings);
                            storage.ArchieveKey = archieveKey;
            Cache cache = new Cache(storage, scavengingPolicy);
            ExpirationPollTimer timer = new ExpirationPollTimer();
            ExpirationTask expirationTask = CreateExpirationTask(cache);

            IScavengerAlgorithm scavengerAlgorithm = new AccessTimeScavenger(cache, settings.CacheScavengingTarget);
            ScavengerTask scavengerTask = new ScavengerTask(cache, scavengerAlgorithm);

            //scavengerTask needs access to cache
            BackgroundScheduler backgroundScheduler = new BackgroundScheduler(expirationTask, scavengerTask);
            cache.Initialize(backgroundScheduler);
            // The timer's due time is zero, so the first expiration request is posted at once.
            timer.StartPolling(backgroundScheduler.ExpirationCheckTimeout, settings.CacheExpirationPollingFrequency);

            return new CacheManager(cache, backgroundScheduler, timer);
        }        

        public static IScavengingPolicy CreateScavengerPolicy(string settingName)
        {
            // Returns a capacity policy limited to 30 items, whatever settingName holds.
            return new CacheCapacityScavengingPolicy(30);
        }

        public static ExpirationTask CreateExpirationTask(Cache cache)
        {
            return new ExpirationTask(cache);
        }
    }
}
