using System.Threading;
using Aldavo.Common.Queueing;
using JalroTor.Tests.Engine;
using Xunit;

namespace JalroTor.Tests.UI
{
    /// <summary>
    /// The jobs of the main window with the store: from the program's start, with the store-server stand-in.
    /// </summary>
    public class StoreJobsTests
    {
        [Fact]
        public void MyNokiaTakesTheLandingViewAndHomeTheMainViewOfTheConfiguration()
        {
            using (EngineHarness harness = new EngineHarness(true, "NokiaN95"))
            {
                MainForm form = Screen.WaitFor<MainForm>();
                // the Engine and the UI both apply the configuration's addresses, the UI after the Engine
                EngineHarness.WaitFor(harness.Ui, ECommandNumber.SCGetCatalogs, s => s.Response && s.ErrorCode == Aldavo.Common.AldavoError.OK);
                EngineHarness.WaitFor(harness.Ui, ECommandNumber.UpdateBrowsers);
                Screen.Until(form, () => harness.Settings.MyNokia.EndsWith("web/landing.html"), "My Nokia on the landing view");
                Thread.Sleep(500);
                Assert.EndsWith("web/landing.html", harness.Settings.MyNokia);
                Assert.EndsWith("web/main.html", harness.Settings.MyNokiaMiniview);
            }
        }
    }
}
