using Common;
using Xunit;

namespace JalroTor.Tests.Common
{
    public class SettingsTests
    {
        [Fact]
        public void SavedSettingsAreReadBackByTheNextStart()
        {
            using (TempFolder folder = new TempFolder())
            {
                Settings settings = new Settings(folder.Path);
                settings.MasterUri = "http://127.0.0.1:8080/config";
                settings.ServerTimeOut = 45000;
                settings.EnableCache = false;
                settings.Save();

                Settings next = new Settings(folder.Path);
                Assert.Equal("http://127.0.0.1:8080/config", next.MasterUri);
                Assert.Equal(45000, next.ServerTimeOut);
                Assert.False(next.EnableCache);
            }
        }

        [Fact]
        public void ListenersHearEachChangeOrOneBatchAfterDelay()
        {
            using (TempFolder folder = new TempFolder())
            {
                Settings settings = new Settings(folder.Path);
                int heard = 0;
                SettingsChanged listener = delegate { heard++; };
                settings.AddListener(listener);

                settings.ProxyAddress = "proxy:3128";
                settings.ProxyAddress = "proxy:3128";
                Assert.Equal(1, heard);

                settings.Delay = true;
                settings.ProxyAddress = "";
                settings.ServerTimeOut = 60000;
                Assert.Equal(1, heard);
                settings.Delay = false;
                Assert.Equal(2, heard);

                settings.RemoveListener(listener);
                settings.ServerTimeOut = 1000;
                Assert.Equal(2, heard);
            }
        }
    }
}
