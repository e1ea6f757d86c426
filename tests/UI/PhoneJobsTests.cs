using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Aldavo.Common.DataTypes;
using Aldavo.Common.Queueing;
using Common;
using JalroTor.SkinLoading;
using JalroTor.Tests.Engine;
using Xunit;

namespace JalroTor.Tests.UI
{
    /// <summary>
    /// The phone jobs of the main window: the first-time disclaimer, the phone list and the active phone, the device
    /// panel, adding, renaming and deleting a phone; each from the program's start, with the phone stand-in's phones.
    /// </summary>
    public class PhoneJobsTests
    {
        private static MainForm Start(EngineHarness harness, int phones)
        {
            MainForm form = Screen.WaitFor<MainForm>();
            EngineHarness.WaitFor(harness.Ui, ECommandNumber.ECmdRecentDevicesSaveStatus);
            Screen.Until(form, () => form.ActiveDevice != null && form.DevicePanel.DeviceList.Items.Count == phones, "the phones listed, one active");
            return form;
        }

        private static void Press(Form dialog, ButtonId button)
        {
            Screen.Click(Screen.On(dialog, () => Screen.Child<SkinButton>(dialog, b => b.m_buttonId == button)));
        }

        [Fact]
        public void TheFirstStartShowsTheDisclaimer_AcceptIsKeptDeclineEndsTheProgram()
        {
            using (EngineHarness harness = new EngineHarness(true, null, true, "Nokia6300"))
            {
                Press(Screen.WaitFor<DisclaimerDlg>(), ButtonId.EAccept);
                MainForm form = Start(harness, 1);
                Screen.Until(form, () => !new global::Common.Settings(harness.Folder.Path).FirstTimeDisclaimer, "the accepted disclaimer saved");
            }
            using (EngineHarness harness = new EngineHarness(true, null, true, "Nokia6300"))
            {
                Press(Screen.WaitFor<DisclaimerDlg>(), ButtonId.EDecline);
                Assert.True(Task.Run(() => harness.UI.Join()).Wait(10000));
            }
        }

        [Fact]
        public void ThePhonesAreListed_AChosenOneBecomesActive_AndTheListFollowsThePhonesFolder()
        {
            using (EngineHarness harness = new EngineHarness(true, "Nokia6300"))
            {
                MainForm form = Start(harness, 1);
                DeviceListComboBox list = form.DevicePanel.DeviceList;

                // a phone connected while the program runs is listed
                SamplePhones.Copy(SamplePhones.NokiaN95, harness.Settings.PhonesFolder);
                Screen.Until(form, () => list.Items.Count == 2, "the N95 listed");
                IDevice chosen = Screen.On(form, () => (IDevice)list.Items[1]);

                // choosing it makes it active: its skin, its catalogs, its cookies
                Screen.On(form, () => list.SelectedItem = chosen);
                Screen.Until(form, () => form.ActiveDevice.Equals(chosen), "the N95 active");
                Color nseries = SkinReaderFactory.GetReader(harness.Settings, "NokiaN95", null).GetColor("COLOR1000");
                Screen.Until(form, () => form.SkinLoader.GetColor("COLOR1000") == nseries, "the N95's skin");
                EngineHarness.WaitFor(harness.Server, ECommandNumber.SCGetCatalogs, s => chosen.Equals(s.Object));
                EngineHarness.WaitFor(harness.Server, ECommandNumber.SetCookies_Preminet);

                // a click on the list while a transfer runs asks first
                Screen.On(form, () => form.DevicePanel.TransferProgressbar.Visible = true);
                form.BeginInvoke((MethodInvoker)delegate
                {
                    Message press = Message.Create(list.Handle, 0x0201, IntPtr.Zero, IntPtr.Zero);
                    list.GetType().GetMethod("WndProc", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(list, new object[] { press });
                });
                ConfirmationDlg question = Screen.WaitFor<ConfirmationDlg>();
                Press(question, ButtonId.ECancel);
                Screen.Closed(form, question);
                Screen.On(form, () => form.DevicePanel.TransferProgressbar.Visible = false);

                // a phone taken away stays listed, disconnected: the list is asked again
                int lists = EngineHarness.Count(harness.Ui, ECommandNumber.ECmdUpdateDeviceList);
                Directory.Delete(Path.Combine(harness.Settings.PhonesFolder, SamplePhones.Nokia6300), true);
                EngineHarness.WaitFor(harness.Ui, ECommandNumber.DeviceRemovedNtf);
                EngineHarness.WaitFor(harness.Ui, ECommandNumber.ECmdUpdateDeviceList, null, lists + 1);
                Screen.Until(form, () => list.Items.Cast<IDevice>().Count(d => d.IsConnected) == 1 && list.Items.Count == 2, "the 6300 listed, disconnected");
            }
        }

        [Fact]
        public void TheDevicePanelShowsThePhonesPictureConnectionAndMemory_AndALostConnection()
        {
            using (EngineHarness harness = new EngineHarness(true, "NokiaN95"))
            {
                MainForm form = Start(harness, 1);
                SkinImage picture = Screen.On(form, () => Screen.Child<SkinImage>(form.DevicePanel, i => i.GetType().Name == "DeviceImage"));
                Size size;
                ZipDeviceReader reader = new ZipDeviceReader();
                reader.OpenArchive(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "devices", "NokiaN95_device.zip"), null);
                using (Bitmap image = reader.GetDeviceImage())
                    size = image.Size;
                reader.CloseArchive();
                Screen.Until(form, () => picture.Visible && picture.SkinOptions.Image.Size == size && picture.Transparency == 1.0f, "the N95's picture, connected");

                // the phone's folder taken away: the connection is lost
                string folder = Path.Combine(harness.Settings.PhonesFolder, SamplePhones.NokiaN95);
                string away = Path.Combine(harness.Folder.Path, SamplePhones.NokiaN95);
                Directory.Move(folder, away);
                MessageDlg lost = Screen.WaitFor<MessageDlg>();
                Assert.NotNull(Screen.On(lost, () => Screen.Child<SkinTextPanel>(lost, p => p.Text == form.Lang.GetString("ErrorMsg.ConnectionLost"))));
                Press(lost, ButtonId.EOk);
                Screen.Until(form, () => picture.Transparency != 1.0f, "the picture shown disconnected");

                // connected again: the phone memory and memory card bars
                Directory.Move(away, folder);
                Screen.Until(form, () => picture.Transparency == 1.0f && form.DevicePanel.Controls.OfType<SkinMemoryBar>().Count(b => b.Visible && b.Height > b.Width) == 2, "the two memory bars, upright");
            }
        }

        [Fact]
        public void AStartWithoutPhones_GetConnectedAndAddNewDeviceStartTheWizard()
        {
            using (EngineHarness harness = new EngineHarness(true))
            {
                MainForm form = Screen.WaitFor<MainForm>();
                Screen.Until(form, () => harness.Settings.GCWProcess != null, "the wizard started");
                Assert.Equal(Path.Combine(Folders.GetExecutingFolder(), "GCWizard.exe"), harness.Settings.GCWProcess.StartInfo.FileName);
                Assert.Null(Screen.Find<MessageDlg>());
                // no phone: the picture dimmed, and a notice
                SkinImage picture = Screen.On(form, () => Screen.Child<SkinImage>(form.DevicePanel, i => i.GetType().Name == "DeviceImage"));
                Screen.Until(form, () => picture.Visible && picture.Transparency != 1.0f, "the picture without a phone");
                EngineHarness.WaitFor(harness.Ui, ECommandNumber.ENotifyUser, s => ((NotificationMessage)s.Object).Description == "Failed to receive active device");

                foreach (Action open in new Action[] {
                    () => Screen.Click(Screen.On(form, () => Screen.Child<SkinButton>(form.DevicePanel, b => b.m_buttonId == ButtonId.EGetConnected))),
                    () => Screen.Menu(form, "Tools", "AddNewPhone") })
                {
                    System.Diagnostics.Process wizard = harness.Settings.GCWProcess;
                    open();
                    // the wizard already open is closed first
                    Screen.Until(form, () => harness.Settings.GCWProcess != wizard, "the wizard started again");
                    Assert.True(wizard.WaitForExit(10000));
                }
                harness.Settings.GCWProcess.Kill();
            }
        }

        [Fact]
        public void RenameDeviceGivesThePhoneItsNewName()
        {
            using (EngineHarness harness = new EngineHarness(true, "Nokia6300"))
            {
                MainForm form = Start(harness, 1);
                Screen.Menu(form, "Tools", "RenameDevice");
                RenameDeviceDlg dialog = Screen.WaitFor<RenameDeviceDlg>();
                TextBox name = Screen.On(dialog, () => Screen.Child<TextBox>(dialog));
                Assert.Equal("Nokia 6300", Screen.On(dialog, () => name.Text));
                Screen.On(dialog, () => name.Text = "My 6300");
                Press(dialog, ButtonId.EOk);

                Screen.Until(form, () => form.DevicePanel.DeviceList.Text == "My 6300", "the new name in the device panel");
                Assert.Contains("<friendlyName>My 6300</friendlyName>", File.ReadAllText(Path.Combine(harness.Settings.PhonesFolder, SamplePhones.Nokia6300, "phone.xml")));
            }
        }

        [Fact]
        public void DeleteDeviceRefusesAConnectedPhone_RemovesAnother_AndTheLastOneEndsTheProgram()
        {
            using (EngineHarness harness = new EngineHarness(true, "Nokia6300", "NokiaN95"))
            {
                MainForm form = Start(harness, 2);
                Screen.Menu(form, "Tools", "DeletePhone");
                RemoveDeviceDlg dialog = Screen.WaitFor<RemoveDeviceDlg>();
                SkinComboBox phones = dialog.RemoveDevicePanel.DeviceList;
                Screen.Until(dialog, () => phones.Items.Count == 2, "the phones listed");
                Press(dialog, ButtonId.EOk);
                MessageDlg refused = Screen.WaitFor<MessageDlg>();
                Assert.NotNull(Screen.On(refused, () => Screen.Child<SkinTextPanel>(refused, p => p.Text == form.Lang.GetString("ErrorMsg.RemovingConnectedDevice"))));
                Press(refused, ButtonId.EOk);
                Screen.Closed(form, refused);
                Press(dialog, ButtonId.ECancel);
                Screen.Closed(form, dialog);

                // a phone no longer connected is removed after the confirmation
                IDevice n95 = Screen.On(form, () => form.DevicePanel.DeviceList.Items.Cast<IDevice>().First(d => d.DeviceModel == "NokiaN95"));
                Directory.Delete(Path.Combine(harness.Settings.PhonesFolder, SamplePhones.NokiaN95), true);
                Screen.Until(form, () => !n95.IsConnected, "the N95 disconnected");
                // the lists the deletion's device notices ask for come first (each reply also refills the dialog's list,
                // selecting its first phone again)
                int replies;
                do
                {
                    replies = EngineHarness.Count(harness.Ui, ECommandNumber.ECmdListReadableDevices, s => s.Response);
                    System.Threading.Thread.Sleep(1000);
                }
                while (EngineHarness.Count(harness.Ui, ECommandNumber.ECmdListReadableDevices, s => s.Response) != replies);
                Screen.Menu(form, "Tools", "DeletePhone");
                dialog = Screen.WaitFor<RemoveDeviceDlg>();
                phones = dialog.RemoveDevicePanel.DeviceList;
                Screen.Until(dialog, () => phones.Items.Count == 2, "the phones listed");
                Screen.On(dialog, () => phones.SelectedIndex = phones.Items.IndexOf(n95));
                Press(dialog, ButtonId.EOk);
                Press(Screen.WaitFor<RemoveDeviceConfirmationDlg>(), ButtonId.EOk);
                Screen.Until(form, () => form.DevicePanel.DeviceList.Items.Count == 1, "the N95 removed from the list");

                // the last phone, disconnected: the question to end, then the program ends
                int lists = EngineHarness.Count(harness.Ui, ECommandNumber.ECmdUpdateDeviceList);
                Directory.Delete(Path.Combine(harness.Settings.PhonesFolder, SamplePhones.Nokia6300), true);
                MessageDlg lost = Screen.WaitFor<MessageDlg>(); // the connection lost
                Press(lost, ButtonId.EOk);
                Screen.Closed(form, lost);
                EngineHarness.WaitFor(harness.Ui, ECommandNumber.ECmdUpdateDeviceList, null, lists + 1);
                Screen.Menu(form, "Tools", "DeletePhone");
                dialog = Screen.WaitFor<RemoveDeviceDlg>();
                Screen.Until(dialog, () => dialog.RemoveDevicePanel.DeviceList.Items.Count == 1, "the last phone listed");
                Press(dialog, ButtonId.EOk);
                ConfirmationDlg end = Screen.WaitFor<ConfirmationDlg>();
                Assert.NotNull(Screen.On(end, () => Screen.Child<SkinTextPanel>(end, p => p.Text == form.Lang.GetString("MessageBox.NoDevice"))));
                Press(end, ButtonId.EOk);
                Assert.True(Task.Run(() => harness.UI.Join()).Wait(10000));
            }
        }
    }
}
