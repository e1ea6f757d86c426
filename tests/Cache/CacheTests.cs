using System;
using System.Collections.Generic;
using System.Threading;
using Aldavo.Cache;
using Aldavo.Cache.Expiration;
using Common;
using Xunit;

namespace JalroTor.Tests.Cache
{
    public class CacheTests : IDisposable
    {
        private readonly TempFolder m_folder = new TempFolder();
        private readonly Settings m_settings;
        private readonly List<CacheManager> m_managers = new List<CacheManager>();

        public CacheTests()
        {
            m_settings = new Settings(m_folder.Path);
            m_settings.CacheExpirationPollingFrequency = 1;
        }

        public void Dispose()
        {
            foreach (CacheManager manager in m_managers)
                manager.CacheRunDown();
            m_folder.Dispose();
        }

        private CacheManager Create(string archive)
        {
            CacheManager manager = CacheManagerFactory.CreateCacheManager(m_settings, archive);
            m_managers.Add(manager);
            return manager;
        }

        private static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(100);
            Assert.True(condition());
        }

        [Fact]
        public void AddedItemsAreFoundAndMissingKeysAreNot()
        {
            CacheManager cache = Create("SERIAL-1");
            cache.Add("ns/catalog", "catalog data");

            Assert.Equal("catalog data", cache.Get("ns/catalog"));
            Assert.Null(cache.Get("ns/other"));
            cache.Remove("ns/catalog");
            Assert.Null(cache.Get("ns/catalog"));
        }

        [Fact]
        public void ExpiredItemsAreRemovedAndReported()
        {
            CacheManager cache = Create("SERIAL-1");
            ECacheItemRemovedReason reason = ECacheItemRemovedReason.Unknown;
            cache.Add("old", "data", new List<ICacheItemExpiration> { new SlidingTime(0) }, (key, value, why) => reason = why);
            cache.Add("fresh", "data", new List<ICacheItemExpiration> { new SlidingTime(60) }, null);

            WaitFor(() => cache.CacheSize == 1);
            Assert.Null(cache.Get("old"));
            Assert.Equal("data", cache.Get("fresh"));
            Assert.Equal(ECacheItemRemovedReason.Expired, reason);
        }

        [Fact]
        public void ScavengingPastTheItemLimitKeepsTheRecentlyUsed()
        {
            m_settings.CacheMaxItemCount = 3;
            m_settings.CacheScavengingTarget = 2;
            CacheManager cache = Create("SERIAL-1");
            foreach (string key in new[] { "a", "b", "c" })
            {
                cache.Add(key, key);
                Thread.Sleep(30);
            }
            cache.Get("a");
            Thread.Sleep(30);
            cache.Add("d", "d");

            WaitFor(() => cache.CacheSize == 2);
            Assert.Equal("a", cache.Get("a"));
            Assert.Equal("d", cache.Get("d"));
        }

        [Fact]
        public void FlushKeepsEachPhonesArchiveForTheNextLoad()
        {
            CacheManager first = Create("SERIAL-1");
            first.Add("catalog", "of phone 1");
            first.Flush();
            CacheManager second = Create("SERIAL-2");
            second.Add("catalog", "of phone 2");
            second.Flush();

            Assert.Null(first.Get("catalog"));
            Assert.Equal("of phone 1", Create("SERIAL-1").Get("catalog"));
            Assert.Equal("of phone 2", Create("SERIAL-2").Get("catalog"));

            // an archive that holds a type other than the cache's, the catalogs' and their collections is not loaded
            second.Add("catalog", new Version(1, 0));
            second.Flush();
            Assert.Null(Create("SERIAL-2").Get("catalog"));
        }
    }
}
