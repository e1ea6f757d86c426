using System;
using System.IO;
using Common;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Aldavo.Common.Queueing;
using JalroTor.DialogContent;
using JalroTor.Tests.Engine;
using Xunit;

namespace JalroTor.Tests.UI
{
    /// <summary>
    /// The jobs of the main window that need no host: navigation, settings, help and about, exit, the
    /// not-compatible page; each from the program's start, through the menus and buttons a user clicks.
    /// </summary>
    public class ViewJobsTests
    {
        private static MainForm Start(EngineHarness harness)
        {
            MainForm form = Screen.WaitFor<MainForm>();
            // the start's device list reply lets the window close
            EngineHarness.WaitFor(harness.Ui, ECommandNumber.ECmdRecentDevicesSaveStatus);
            return form;
        }

        [Fact]
        public void NavigationButtonsAndTheViewMenuShowEachScreen()
        {
            using (EngineHarness harness = new EngineHarness(true, "Nokia6300"))
            {
                MainForm form = Start(harness);
                Control[] panels = { form.HomePanel, form.CatalogsPanel, form.ManualsPanel, form.MyDownloadsPanel, form.MyNokiaPanel };
                NavigationSkinButtonGroup buttons = form.NavigationPanel.m_buttonsGroup;
                Control[] navigation = { buttons.m_home, buttons.m_catalogs, buttons.m_quides, buttons.m_myDownloads, buttons.m_myNokia };
                string[] viewItems = { "Home", "Catalogs", "GuidesManuals", "MyDownloads", "MyNokia" };

                for (int i = panels.Length - 1; i >= 0; i--)
                {
                    Screen.Click(navigation[i]);
                    Screen.Until(form, () => panels[i].Visible, viewItems[i] + " by its button");
                    Assert.Equal(1, Screen.On(form, () => Array.FindAll(panels, p => p.Visible).Length));
                }
                for (int i = 1; i < panels.Length; i++)
                {
                    Screen.Menu(form, "View", viewItems[i]);
                    Screen.Until(form, () => panels[i].Visible && !panels[i - 1].Visible, viewItems[i] + " by the View menu");
                }
            }
        }

        [Fact]
        public void SettingsDialogChecksTheTimeoutAndOkSavesForTheNextStart()
        {
            using (EngineHarness harness = new EngineHarness(true, "Nokia6300"))
            {
                MainForm form = Start(harness);
                Screen.Menu(form, "Tools", "Settings");
                SettingsDlg dialog = Screen.WaitFor<SettingsDlg>();
                SkinButton ok = Screen.Child<SkinButton>(dialog, b => b.m_buttonId == ButtonId.EOk);
                TextBox[] boxes = Screen.On(dialog, () => new[] { Screen.Child<TextBox>(dialog), Screen.Child<TextBox>(dialog, b => b.MaxLength == 3) });
                Assert.Equal("30", Screen.On(dialog, () => boxes[1].Text));

                // more than 240 s, or not a number, disables OK
                Screen.On(dialog, () => boxes[1].Text = "241");
                Assert.False(Screen.On(dialog, () => ok.Enabled));
                Screen.On(dialog, () => boxes[1].Text = "4x");
                Assert.False(Screen.On(dialog, () => ok.Enabled));
                // a key that is not a digit is refused
                Assert.True(Screen.On(dialog, () =>
                {
                    boxes[1].GetType().GetMethod("OnKeyDown", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(boxes[1], new object[] { new KeyEventArgs(Keys.A) });
                    KeyPressEventArgs press = new KeyPressEventArgs('a');
                    boxes[1].GetType().GetMethod("OnKeyPress", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(boxes[1], new object[] { press });
                    return press.Handled;
                }));

                Screen.On(dialog, () => { boxes[0].Text = "proxy.example:3128"; boxes[1].Text = "240"; });
                Assert.True(Screen.On(dialog, () => ok.Enabled));
                Screen.Click(ok);
                Screen.Until(form, () => Screen.Find<SettingsDlg>() == null, "the settings dialog closed");

                // the Engine writes them (SaveSettings); the next start reads them back
                global::Common.Settings next = null;
                for (int i = 0; i < 100 && (next == null || next.ServerTimeOut != 240000); i++, Thread.Sleep(50))
                {
                    try { next = new global::Common.Settings(harness.Folder.Path); }
                    catch (Exception) { } // read while the Engine writes it
                }
                Assert.Equal("proxy.example:3128", next.ProxyAddress);
                Assert.Equal(240000, next.ServerTimeOut);
            }
        }

        [Fact]
        public void HelpTopicsOpenTheHelpFileAndAboutOpens()
        {
            string opened = Path.Combine(Path.GetTempPath(), "jalrotor-help-" + Guid.NewGuid().ToString("N"));
            string viewer = opened + ".sh";
            File.WriteAllText(viewer, "#!/bin/sh\necho \"$@\" >> '" + opened + "'\n");
            System.Diagnostics.Process.Start("chmod", "+x " + viewer).WaitForExit();
            Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", viewer);
            try
            {
                using (EngineHarness harness = new EngineHarness(true, "Nokia6300"))
                {
                    MainForm form = Start(harness);
                    string helpFile = Path.Combine(global::Common.Folders.GetHelpFolder(), "Download_For_PC_en-UK.chm");

                    Screen.Menu(form, "Help", "HelpTopics");
                    Screen.Until(form, () => File.Exists(opened) && File.ReadAllText(opened).Contains(helpFile), "the help viewer on " + helpFile);
                    Screen.Menu(form, "Help", "AboutPCDownload");
                    AboutDlg about = Screen.WaitFor<AboutDlg>();
                    Screen.On(about, () => about.Close());
                    Screen.Closed(form, about);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", null);
                File.Delete(viewer);
                File.Delete(opened);
            }
        }

        [Fact]
        public void ExitAsksFirst_NoKeepsTheWindowYesEndsTheProgram()
        {
            using (EngineHarness harness = new EngineHarness(true, "Nokia6300"))
            {
                MainForm form = Start(harness);

                Screen.Menu(form, "File", "Exit");
                ConfirmationDlg question = Screen.WaitFor<ConfirmationDlg>();
                // a close that comes while the question's loop ends (its window destroyed) is dropped, as while it shows
                Screen.On(form, () => question.HandleDestroyed += delegate { form.Close(); });
                Screen.Click(Screen.Child<SkinButton>(question, b => b.m_buttonId == ButtonId.ECancel));
                Screen.Closed(form, question);
                Assert.True(Screen.On(form, () => form.Visible));
                Assert.Equal(0, EngineHarness.Count(harness.Ui, ECommandNumber.Shutdown));

                // the close button closes the window the same way (once the first question's OnFormClosing has
                // returned, as a user's later click)
                form.BeginInvoke((MethodInvoker)delegate { form.Close(); });
                question = Screen.WaitFor<ConfirmationDlg>();
                Screen.Click(Screen.Child<SkinButton>(question, b => b.m_buttonId == ButtonId.EOk));
                Assert.True(Task.Run(() => harness.UI.Join()).Wait(10000));
                EngineHarness.WaitFor(harness.Phone, ECommandNumber.Shutdown);
                EngineHarness.WaitFor(harness.Server, ECommandNumber.Shutdown);
            }
        }

        [Fact]
        public void APhoneMarkedNotCompatibleShowsTheNotCompatiblePage()
        {
            Action<string> notCompatible = SamplePhones.Edit("Nokia6300", "<catalogsCompatible>true<", "<catalogsCompatible>false<");
            using (EngineHarness harness = new EngineHarness(true, notCompatible, "Nokia6300"))
            {
                MainForm form = Start(harness);
                Screen.Until(form, () => form.ActiveDevice != null && !form.ActiveDevice.IsCatalogsCompatible, "the phone active");
                Screen.Until(form, () => Screen.Child<LinkLabel>(form.HomePanel) != null && Screen.Child<LinkLabel>(form.CatalogsPanel) != null,
                             "the not-compatible page on Home and Catalogs");
                LinkLabel link = Screen.Child<LinkLabel>(form.HomePanel);
                Assert.True(Screen.On(form, () => link.Visible));
                Assert.Equal("http://www.nokia.com/download", Screen.On(form, () => link.Links[0].LinkData));
            }
        }

        [Fact]
        public void GuidesAndManualsListsTheCatalogGuidesAndKeepsOneAfterItsDownload()
        {
            using (EngineHarness harness = new EngineHarness(true, "NokiaN95"))
            {
                MainForm form = Start(harness);
                Screen.Menu(form, "View", "GuidesManuals");
                SkinTextPanel guide = null;
                Screen.Until(form, () => (guide = Screen.Child<SkinTextPanel>(form.ManualsPanel, p => p.Text == "Nokia N95 user guide")) != null,
                             "the N95 guide of the userGuides catalog listed");

                // a click downloads it into the Guides and Manuals folder and keeps it, encrypted, in the manuals store
                Screen.Click(guide);
                string folder = Folders.GetGuidesAndManualsFolder(harness.Settings, Screen.On(form, () => form.ActiveDevice));
                Screen.Until(form, () => File.Exists(Path.Combine(folder, "ManualHistory")), "the manuals store written");
                Assert.True(File.Exists(Path.Combine(folder, "n95_guide.pdf")));
                JalroTor.ManualsPanel.ManualHistory history = new JalroTor.ManualsPanel.ManualHistory();
                history.LoadFromFile(Path.Combine(folder, "ManualHistory.xml"));
                Assert.Equal("n95_guide.pdf", history.Manuals["guide-n95"].Versions[1].DocumentName);
            }
        }
    }
}
