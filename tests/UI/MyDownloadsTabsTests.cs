using System;
using System.Drawing;
using System.IO;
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
            Screen.Closed(form, question);
        }

        /// <summary>
        /// The middle of a node's control (its check box, its text) where the tree paints it.
        /// </summary>
        private static Point At(SkinNodeGroup tree, VirtualNode node, VirtualType type)
        {
            tree.Refresh();
            int i = node.VirtualControls.FindIndex(c => c.Type == type);
            VirtualControl control = node.VirtualControls[i];
            return new Point(node.VirtualX + tree.SkinControls[i].PositionX + control.LeftMarginal + Math.Min(control.VirtualWidth / 2, 5) - tree.VirtualX,
                             node.VirtualY + control.TopMarginal + control.VirtualHeight / 2 - tree.VirtualY);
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
                // a click on a row's check box ticks it, on a folder's text opens or closes it
                Action<string> tick = name => Screen.Press(tree, At(tree, Node(tree.RootNode, name), VirtualType.ECheckbox));
                Action<string> folder = name => Screen.ClickAt(tree, () => At(tree, Node(tree.RootNode, name), VirtualType.EOther));
                Func<ButtonId, SkinIconButton> button = id => Screen.On(form, () => Screen.Child<SkinIconButton>(mobile, b => b.m_buttonId == id));
                Action<ButtonId> press = id => Screen.ClickAt(button(id), () => new Point(5, 5));
                // (ticked, right-clicked and the menu's item clicked at once, as the tree may list the phone again in between;
                // without waiting: an item may open a question)
                Action<string, string> menu = (name, item) => form.BeginInvoke((MethodInvoker)delegate
                {
                    if (name != null && !Node(tree.RootNode, name).IsChecked)
                        tick(name);
                    Screen.Press(tree, new Point(tree.Width - 40, tree.Height / 2), MouseButtons.Right);
                    tree.ContextMenuStrip.Items[item].PerformClick();
                });

                // the files stand under their folders, which close and open by a click
                Screen.Until(form, () => Node(tree.RootNode, "Sunset.png").IsVisible, "Sunset.png shown");
                folder("Images");
                Screen.Until(form, () => !Node(tree.RootNode, "Sunset.png").IsVisible && !Node(tree.RootNode, "Images").IsExpanded, "Images closed");
                folder("Images");
                Screen.Until(form, () => Node(tree.RootNode, "Sunset.png").IsVisible, "Images opened again");

                // Copy to PC (the phone's side focused): the file lands in the Transferred folder and in the PC list
                Screen.On(form, () => mobile.MobileTabMobileSubPanel.FirePanelFocusedEvent());
                Screen.On(form, () => tick("Sunset.png"));
                Screen.Until(form, () => Node(tree.RootNode, "Sunset.png").IsChecked && button(ButtonId.ECopyToPC).SkinOptions.ObjectState == ObjectState.ENormal, "Sunset.png ticked, Copy to PC enabled");
                press(ButtonId.ECopyToPC);
                string copied = Path.Combine(Folders.GetTransferredFolder(harness.Settings, Screen.On(form, () => form.ActiveDevice)), "Sunset.png");
                Screen.Until(form, () => File.Exists(copied) && pc.ListViewItems.Exists(i => i.AbsolutePath[0] == copied), "Sunset.png copied to the PC and listed");

                // Set as Wallpaper, Set as Ringtone
                // (a phone still busy with the copy may refuse it: the item is used again then; the phone's update, seen
                // within a second, has the tree list the phone anew, which drops its ticks: that new list is waited for)
                Action<string, string, string> setAs = (name, item, set) =>
                {
                    int notices = EngineHarness.Count(harness.Ui, ECommandNumber.DeviceUpdatedNtf);
                    Func<bool> done = () => File.ReadAllText(Path.Combine(phone, "phone.xml")).Contains(set);
                    for (int i = 0; i < 3 && !done(); i++)
                    {
                        menu(name, item);
                        for (int j = 0; j < 140 && !done(); j++)
                            System.Threading.Thread.Sleep(50);
                    }
                    Assert.True(done(), item);
                    Seen notice = EngineHarness.WaitFor(harness.Ui, ECommandNumber.DeviceUpdatedNtf, null, notices + 1);
                    Func<bool> relisted = () => { lock (harness.Ui) return harness.Ui.FindIndex(harness.Ui.IndexOf(notice), s => s.CommandNumber == ECommandNumber.CmdGetDeviceFileList && s.Response) >= 0; };
                    Screen.Until(form, () => relisted() && listed(name), "the phone listed anew");
                };
                setAs("Sunset.png", "Set as Wallpaper", @"<wallpaper>C:\Data\Images\Sunset.png<");
                setAs("Chime.mid", "Set as Ringtone", @"<ringtone>E:\Sounds\Digital\Chime.mid<");

                // Delete (the button): after the question the file goes from the phone and the tree
                Screen.On(form, () => { if (!Node(tree.RootNode, "Chime.mid").IsChecked) tick("Chime.mid"); });
                press(ButtonId.EDelete);
                Yes(form);
                Screen.Until(form, () => !File.Exists(Path.Combine(phone, "E", "Sounds", "Digital", "Chime.mid")) && !listed("Chime.mid"), "Chime.mid deleted");

                // Uninstall/Remove (the menu): the application goes
                menu("Maps", "Uninstall/Remove");
                Yes(form);
                // the Engine tells the UI that it is uninstalling: "complete the uninstallation on the phone"
                MessageDlg message = Screen.WaitFor<MessageDlg>();
                Screen.Click(Screen.Child<SkinButton>(message, b => b.m_buttonId == ButtonId.EOk));
                Screen.Closed(form, message);
                Screen.Until(form, () => !listed("Maps"), "Maps uninstalled");
                Assert.DoesNotContain("Maps", File.ReadAllText(Path.Combine(phone, "applications.xml")));

                // Refresh: a file put on the phone shows
                File.Copy(Path.Combine(phone, "C", "Data", "Images", "Sunset.png"), Path.Combine(phone, "C", "Data", "Images", "Dawn.png"));
                menu(null, "Refresh");
                Screen.Until(form, () => listed("Dawn.png"), "the new file after Refresh");
            }
        }

        /// <summary>
        /// A click on a control of a list row where the list paints it: its check box, or a button (without waiting: it may open a question),
        /// once the list shows the row (a list is hidden while it is filled, and may be filled again: the row is found at the click).
        /// </summary>
        private static void Press(MainForm form, SkinListViewNew view, Predicate<VirtualItem> row, Predicate<VirtualControl> control)
        {
            SkinObjectGroupNew list = Screen.On(form, () => Screen.Child<SkinObjectGroupNew>(view));
            Screen.Until(form, () => list.Visible && list.Items.Exists(row), "the row shown");
            Screen.ClickAt(list, () =>
            {
                list.Refresh();
                VirtualItem item = list.Items.Find(row);
                SkinControl template = list.Item.Controls[item.Controls.FindIndex(control)];
                return new Point(template.PositionX + template.SkinObject.LeftMarginal + Math.Min(template.VirtualWidth / 2, 5) - list.VirtualX,
                                 item.PositionY + template.SkinObject.TopMarginal + template.VirtualHeight / 2 - list.VirtualY);
            });
        }

        [Fact]
        public void ThePCListsImportDeleteAndCopyToThePhone()
        {
            // files downloaded to the PC before the start, in the phone's Downloaded folder
            string downloaded = null;
            Action<string> download = phones =>
            {
                downloaded = Path.Combine(Path.GetDirectoryName(phones), "356938035643809", "Downloaded", "Setup.exe");
                Directory.CreateDirectory(Path.GetDirectoryName(downloaded));
                File.WriteAllText(downloaded, "a PC program");
                File.WriteAllText(Path.Combine(Path.GetDirectoryName(downloaded), "Tetris.jar"), "a phone game");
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
                // a click in the middle of a tab (where its text is) shows its page
                Action<ButtonId, Control> tab = (id, page) =>
                {
                    SkinCheckButton tabButton = Screen.On(form, () => Screen.Child<SkinCheckButton>(downloads, b => b.m_buttonId == id));
                    Screen.ClickAt(tabButton, () => new Point(tabButton.Width / 2, tabButton.Height / 2));
                    Screen.Until(form, () => page.Visible, id.ToString());
                };

                // the tabs: each shows its page
                Screen.Menu(form, "View", "MyDownloads");
                tab(ButtonId.EDownloadHistoryTab, downloads.HistoryTabPage);
                tab(ButtonId.EManageSubscriptionsTab, downloads.SubscriptionsTabPage);

                // the PC tab lists the downloaded files: a phone application's Install sends it to the phone, which installs it
                tab(ButtonId.EPCTab, downloads.PCTabPage);
                Press(form, pcTab, i => ((string)i.DataTag).EndsWith("Tetris.jar"), c => c.CmdItem != null && c.CmdItem.CommandNumber == ECommandNumber.InstallToDevice);
                Yes(form); // to the memory card
                MessageDlg message = Screen.WaitFor<MessageDlg>();
                Screen.Click(Screen.Child<SkinButton>(message, b => b.m_buttonId == ButtonId.EOk));
                Screen.Closed(form, message);
                Screen.Until(form, () => File.ReadAllText(Path.Combine(phone, "applications.xml")).Contains("Tetris"), "Tetris installed on the phone");

                // a row's Delete deletes its file after the question
                Predicate<VirtualItem> setup = i => (string)i.DataTag == downloaded;
                Press(form, pcTab, setup, c => c.CmdItem != null && c.CmdItem.CommandNumber == ECommandNumber.DeleteContentFromPC);
                Yes(form);
                Screen.Until(form, () => !File.Exists(downloaded) && !pcTab.ListViewItems.Exists(setup), "the file deleted");

                // Import file on the Mobile tab's PC list (after its file dialog): copied to the Imported folder and listed
                tab(ButtonId.EMobileTab, mobile);
                string picture = Path.Combine(harness.Folder.Path, "Lake.png");
                File.Copy(Path.Combine(phone, "C", "Data", "Images", "Sunset.png"), picture);
                Screen.On(form, () => pc.ImportFile(new[] { picture }, true));
                string imported = Path.Combine(Folders.GetImportedFolder(harness.Settings, Screen.On(form, () => form.ActiveDevice)), "Lake.png");
                Assert.True(File.Exists(imported));
                Predicate<VirtualItem> lake = i => i.AbsolutePath[0] == imported;

                // Copy to phone (the PC side focused): to the memory card, and set as wallpaper
                Screen.On(form, () => mobile.MobileTabPCSubPanel.FirePanelFocusedEvent());
                Press(form, pc, lake, c => c.Type == VirtualType.ECheckbox);
                Screen.Until(form, () => button(ButtonId.ECopyToMobile).SkinOptions.ObjectState == ObjectState.ENormal, "Copy to phone enabled");
                Screen.ClickAt(button(ButtonId.ECopyToMobile), () => new Point(5, 5));
                Yes(form);
                Yes(form);
                Screen.Until(form, () => File.Exists(Path.Combine(phone, "E", "Images", "Lake.png")), "Lake.png on the memory card");
                MobileFolderTreeView tree = mobile.MobileTabMobileSubPanel.MobileFolderTreeView;
                Screen.Until(form, () => Node(tree.RootNode, "Lake.png") != null, "Lake.png in the phone's tree");

                // Delete (the button, the row still checked): the file goes from the PC and the list
                Screen.ClickAt(button(ButtonId.EDelete), () => new Point(5, 5));
                Yes(form);
                Screen.Until(form, () => !File.Exists(imported) && !pc.ListViewItems.Exists(lake), "the imported file deleted");
            }
        }
    }
}
