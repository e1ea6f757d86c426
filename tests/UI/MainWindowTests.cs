using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Aldavo.Common.Queueing;
using JalroTor.SkinLoading;
using JalroTor.Tests.Engine;
using Xunit;

namespace JalroTor.Tests.UI
{
    /// <summary>
    /// The UI (004): the main window as the program's start opens it, the skins, the zip reader and the texts it reads.
    /// </summary>
    public class MainWindowTests
    {
        [Fact]
        public void MainWindowOpensWithTheClassicSkinShowsEachScreenAndClosing_EndsTheProgram()
        {
            using (EngineHarness harness = new EngineHarness(true, "Nokia6300"))
            {
                MainForm form = Screen.WaitFor<MainForm>();
                // the start's device list reply lets the window close
                EngineHarness.WaitFor(harness.Ui, ECommandNumber.ECmdRecentDevicesSaveStatus);

                Color classic = SkinReaderFactory.GetReader(harness.Settings, "Classic", null).GetColor("COLOR1000");
                form.Invoke((MethodInvoker)delegate
                {
                    Assert.True(form.Visible);
                    Assert.Equal(classic, form.SkinLoader.GetColor("COLOR1000"));
                    Assert.NotNull(form.SkinLoader.GetBitmap("PNG1000"));

                    Control[] panels = { form.HomePanel, form.CatalogsPanel, form.ManualsPanel, form.MyDownloadsPanel, form.MyNokiaPanel };
                    ButtonId[] buttons = { ButtonId.EHome, ButtonId.ECatalogs, ButtonId.EGuidesManuals, ButtonId.EMyDownloads, ButtonId.EMyNokia };
                    for (int i = 0; i < buttons.Length; i++)
                    {
                        form.NavigationPanel.CheckNavigationButton(buttons[i]);
                        for (int j = 0; j < panels.Length; j++)
                            Assert.Equal(i == j, panels[j].Visible);
                    }
                });

                // closing the window (confirmed) ends the UI's thread, and the Engine and modules end after it
                form.Invoke((MethodInvoker)delegate { form.DirectShutdown = true; form.Close(); });
                Assert.True(Task.Run(() => harness.UI.Join()).Wait(10000));
            }
        }

        [Fact]
        public void SkinReaderReadsABitmapAndAColourFromTheBuiltClassicDll()
        {
            ISkinReader reader = SkinReaderFactory.GetReader(new global::Common.Settings(Path.GetTempPath()), "Classic", null);
            Assert.IsType<Bitmap>(reader.GetBitmap("PNG1000"));
            Assert.NotEqual(Color.Empty, reader.GetColor("COLOR1000"));
            // a phone model of the N series gets the NSeries skin
            ISkinReader nseries = SkinReaderFactory.GetReader(new global::Common.Settings(Path.GetTempPath()), "NokiaN95", null);
            Assert.NotEqual(reader.GetColor("COLOR1000"), nseries.GetColor("COLOR1000"));
        }

        [Fact]
        public void ZipReaderReadsADeviceZipThroughTheNativeStandIn()
        {
            ZipDeviceReader reader = new ZipDeviceReader();
            string zip = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "devices", "NokiaN95_device.zip");
            Assert.Equal(0u, reader.OpenArchive(zip, null));
            using (Bitmap device = reader.GetDeviceImage())
                Assert.True(device.Width > 0 && device.Height > 0);
            reader.CloseArchive();
            Assert.NotEqual(0u, new ZipDeviceReader().OpenArchive(zip + ".missing", null));
        }

        [Fact]
        public void LocalizationProviderReturnsAnEnUkString()
        {
            LocalizationProvider provider = new LocalizationProvider("en-UK");
            Assert.Equal("OK", provider.GetString("Global.Button.Ok"));
        }
    }
}
