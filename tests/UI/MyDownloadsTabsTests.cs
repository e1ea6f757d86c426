using System;
using System.IO;
using System.Reflection;
using Common;
using System.Windows.Forms;
using Aldavo.Common.Queueing;
using JalroTor.Tests.Engine;
using Xunit;

namespace JalroTor.Tests.UI
{
    /// <summary>
    /// The Mobile and PC tabs of My Downloads, from the program's start, with the phone stand-in.
    /// </summary>
    public class MyDownloadsTabsTests
    {
        /// <summary>
        /// The node of a tree with a text (a file, a folder, an application), depth first.
        /// </summary>
        private static VirtualNode Node(VirtualNode node, string text)
        {
            foreach (VirtualNode child in node.ChildNodes)
            {
                VirtualNode found = child.Text == text ? child : Node(child, text);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Answers the question that opens with OK.
        /// </summary>
        private static void Yes(MainForm form)
        {
            ConfirmationDlg question = Screen.WaitFor<ConfirmationDlg>();
            Screen.Click(Screen.Child<SkinButton>(question, b => b.m_buttonId == ButtonId.EOk));
            Screen.Until(form, () => !question.Visible, "the question answered");
        }

        [Fact]
        public void TheMobileTabListsThePhoneCopiesToThePCSetsDeletesUninstallsAndRefreshes()
        {
            using (EngineHarness harness = new EngineHarness(true, "NokiaN95"))
            {
                MainForm form = Screen.WaitFor<MainForm>();
                Screen.Menu(form, "View", "MyDownloads");
                MobileTabPage mobile = form.MyDownloadsPanel.MyDownloadsSubPanel.MobileTabPage;
                MobileFolderTreeView tree = mobile.MobileTabMobileSubPanel.MobileFolderTreeView;
                MobilePCFolderListView pc = mobile.MobileTabPCSubPanel.MobilePCFolderListView;
                string phone = Path.Combine(harness.Settings.PhonesFolder, "NokiaN95");
                Func<string, bool> listed = name => Node(tree.RootNode, name) != null;
                // (listed twice at the start: for the phone module's activation and for the tree's own request)
                EngineHarness.WaitFor(harness.Ui, ECommandNumber.CmdGetDeviceFileList, s => s.Response, 2);
                Screen.Until(form, () => listed("Sunset.png") && listed("Chime.mid") && listed("Maps"), "the phone's files and applications");
                Action<string> check = name => Screen.On(form, () => { tree.ClearCheckedNodes(); Node(tree.RootNode, name).IsChecked = true; });
                Func<ButtonId, SkinIconButton> button = id => Screen.On(form, () => Screen.Child<SkinIconButton>(mobile, b => b.m_buttonId == id));
                // (checked and clicked at once, as the tree may list the phone again in between; without waiting: an item may open a question)
                Action<string, string> menu = (name, item) => form.BeginInvoke((MethodInvoker)delegate
                {
                    if (name != null)
                    {
                        tree.ClearCheckedNodes();
                        Node(tree.RootNode, name).IsChecked = true;
                    }
                    typeof(MobileFolderTreeView).GetMethod("OnMouseUp", BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(tree, new object[] { new MouseEventArgs(MouseButtons.Right, 1, 1, 1, 0) });
                    tree.ContextMenuStrip.Items[item].PerformClick();
                });

                // Copy to PC (the phone's side focused): the file lands in the Transferred folder and in the PC list
                Screen.On(form, () => mobile.MobileTabMobileSubPanel.FirePanelFocusedEvent());
                check("Sunset.png");
                Screen.Until(form, () => button(ButtonId.ECopyToPC).SkinOptions.ObjectState == ObjectState.ENormal, "Copy to PC enabled");
                Screen.Click(button(ButtonId.ECopyToPC));
                string copied = Path.Combine(Folders.GetTransferredFolder(harness.Settings, Screen.On(form, () => form.ActiveDevice)), "Sunset.png");
                Screen.Until(form, () => File.Exists(copied) && pc.ListViewItems.Exists(i => i.AbsolutePath[0] == copied), "Sunset.png copied to the PC and listed");

                // Set as Wallpaper, Set as Ringtone
                // (a phone still busy with the copy may refuse it: the item is used again then)
                Action<string, string, string> setAs = (name, item, set) =>
                {
                    Func<bool> done = () => File.ReadAllText(Path.Combine(phone, "phone.xml")).Contains(set);
                    for (int i = 0; i < 3 && !done(); i++)
                    {
                        menu(name, item);
                        for (int j = 0; j < 140 && !done(); j++)
                            System.Threading.Thread.Sleep(50);
                    }
                    Assert.True(done(), item);
                };
                setAs("Sunset.png", "Set as Wallpaper", @"<wallpaper>C:\Data\Images\Sunset.png<");
                setAs("Chime.mid", "Set as Ringtone", @"<ringtone>E:\Sounds\Digital\Chime.mid<");

                // Delete (the button): after the question the file goes from the phone and the tree
                check("Chime.mid");
                Screen.Click(button(ButtonId.EDelete));
                Yes(form);
                Screen.Until(form, () => !File.Exists(Path.Combine(phone, "E", "Sounds", "Digital", "Chime.mid")) && !listed("Chime.mid"), "Chime.mid deleted");

                // Uninstall/Remove (the menu): the application goes
                menu("Maps", "Uninstall/Remove");
                Yes(form);
                // the Engine tells the UI that it is uninstalling: "complete the uninstallation on the phone"
                MessageDlg message = Screen.WaitFor<MessageDlg>();
                Screen.Click(Screen.Child<SkinButton>(message, b => b.m_buttonId == ButtonId.EOk));
                Screen.Until(form, () => !listed("Maps"), "Maps uninstalled");
                Assert.DoesNotContain("Maps", File.ReadAllText(Path.Combine(phone, "applications.xml")));

                // Refresh: a file put on the phone shows
                File.Copy(Path.Combine(phone, "C", "Data", "Images", "Sunset.png"), Path.Combine(phone, "C", "Data", "Images", "Dawn.png"));
                menu(null, "Refresh");
                Screen.Until(form, () => listed("Dawn.png"), "the new file after Refresh");
            }
        }

        /// <summary>
        /// A click on a control of a list row: its check box, or a button (without waiting: it may open a question).
        /// </summary>
        private static void Press(MainForm form, VirtualItem row, Predicate<VirtualControl> control)
        {
            form.BeginInvoke((MethodInvoker)delegate
            {
                typeof(VirtualItem).GetMethod("HandleControlClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(row, new object[] { row.Controls.Find(control) });
            });
        }

        [Fact]
        public void ThePCListsImportDeleteAndCopyToThePhone()
        {
            // a file downloaded to the PC before the start, in the phone's Downloaded folder
            string downloaded = null;
            Action<string> download = phones =>
            {
                downloaded = Path.Combine(Path.GetDirectoryName(phones), "356938035643809", "Downloaded", "Setup.exe");
                Directory.CreateDirectory(Path.GetDirectoryName(downloaded));
                File.WriteAllText(downloaded, "a PC program");
            };
            using (EngineHarness harness = new EngineHarness(true, download, "NokiaN95"))
            {
                MainForm form = Screen.WaitFor<MainForm>();
                MyDownloadsSubPanel downloads = form.MyDownloadsPanel.MyDownloadsSubPanel;
                PCFolderListView pcTab = downloads.PCTabPage.PCFolderListView;
                MobileTabPage mobile = downloads.MobileTabPage;
                MobilePCFolderListView pc = mobile.MobileTabPCSubPanel.MobilePCFolderListView;
                string phone = Path.Combine(harness.Settings.PhonesFolder, "NokiaN95");
                Func<ButtonId, SkinIconButton> button = id => Screen.On(form, () => Screen.Child<SkinIconButton>(mobile, b => b.m_buttonId == id));

                // the PC tab lists the downloaded file; its row's Delete deletes it after the question
                Screen.Menu(form, "View", "MyDownloads");
                Screen.Click(Screen.On(form, () => Screen.Child<SkinCheckButton>(downloads, b => b.m_buttonId == ButtonId.EPCTab)));
                Screen.Until(form, () => downloads.PCTabPage.Visible, "the PC tab");
                VirtualItem row = null;
                Screen.Until(form, () => (row = pcTab.ListViewItems.Find(i => (string)i.DataTag == downloaded)) != null, "the downloaded file in the PC tab");
                Press(form, row, c => c.CmdItem != null && c.CmdItem.CommandNumber == ECommandNumber.DeleteContentFromPC);
                Yes(form);
                Screen.Until(form, () => !File.Exists(downloaded) && !pcTab.ListViewItems.Contains(row), "the file deleted");

                // Import file on the Mobile tab's PC list (after its file dialog): copied to the Imported folder and listed
                Screen.Click(Screen.On(form, () => Screen.Child<SkinCheckButton>(downloads, b => b.m_buttonId == ButtonId.EMobileTab)));
                string picture = Path.Combine(harness.Folder.Path, "Lake.png");
                File.Copy(Path.Combine(phone, "C", "Data", "Images", "Sunset.png"), picture);
                Screen.On(form, () => pc.ImportFile(new[] { picture }, true));
                string imported = Path.Combine(Folders.GetImportedFolder(harness.Settings, Screen.On(form, () => form.ActiveDevice)), "Lake.png");
                Assert.True(File.Exists(imported));
                Screen.Until(form, () => (row = pc.ListViewItems.Find(i => i.AbsolutePath[0] == imported)) != null, "the imported file listed");

                // Copy to phone (the PC side focused): to the memory card, and set as wallpaper
                Screen.On(form, () => mobile.MobileTabPCSubPanel.FirePanelFocusedEvent());
                Press(form, row, c => c.Type == VirtualType.ECheckbox);
                Screen.Until(form, () => button(ButtonId.ECopyToMobile).SkinOptions.ObjectState == ObjectState.ENormal, "Copy to phone enabled");
                Screen.Click(button(ButtonId.ECopyToMobile));
                Yes(form);
                Yes(form);
                Screen.Until(form, () => File.Exists(Path.Combine(phone, "E", "Images", "Lake.png")), "Lake.png on the memory card");
                MobileFolderTreeView tree = mobile.MobileTabMobileSubPanel.MobileFolderTreeView;
                Screen.Until(form, () => Node(tree.RootNode, "Lake.png") != null, "Lake.png in the phone's tree");

                // Delete (the button, the row still checked): the file goes from the PC and the list
                Screen.Click(button(ButtonId.EDelete));
                Yes(form);
                Screen.Until(form, () => !File.Exists(imported) && !pc.ListViewItems.Contains(row), "the imported file deleted");
            }
        }
    }
}
