/*
 * A skinned tree view that lists a mobile device's installed applications and the files in six
 * category folders on phone memory, plus a memory card and a hard disk when present. The main
 * form's command responses drive it. A connection or catalog notice clears the tree and asks for
 * device paths. The path response decides which storage subtrees exist, renames their folders, and
 * requests the app list and the file listing. The listing response fills the nodes from an 18-slot
 * cache that UpdateFolderFiles writes and PopulateNode reads by each category node's tag.
 * Context-menu actions on checked nodes queue uninstall, delete or set-as commands, whose
 * responses refresh the tree or raise tray notifications.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Xml.XPath;

using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.Queueing;
using Common;

namespace JalroTor
{
	/// <summary>
	/// The storage subtrees and the Applications node are kept as fields so the command handlers
	/// can refresh them directly. The tree skeleton is built once in Initialize, and after that
	/// only the application and file leaves are rebuilt.
	/// </summary>
	public class MobileFolderTreeView : SkinNodeGroup
	{
        #region Private member variables

        private const int m_kMargin = 16;

        /// <summary>
        /// Cache of file listings, holding 18 lists once allocated. Slots 0–5 are phone memory,
        /// 6–11 the memory card and 12–17 the hard disk, each group in the order Images, Videos,
        /// Digital, Simple, Games, Others. A later partial listing leaves the other slots
        /// untouched, so refreshing one folder still redraws all the others from their earlier
        /// lists.
        /// </summary>
        List<IDeviceFileInfo>[] m_folderFiles;
        /// <summary>
        /// Last application list received, or null until the first app list response. It is kept so
        /// UpdateDeviceFileList can rebuild the Applications node after ClearAndShowTree, even when
        /// the current response carried only file data.
        /// </summary>
        List<ApplicationInfo> m_appList;

        /// <summary>
        /// Owning panel. It supplies the client area used by Recalculate, the fallback bitmap in
        /// GetBehind and the focus notification raised on mouse enter.
        /// </summary>
        MobileTabMobileSubPanel m_parent;

        // Device treeview
        private VirtualNode m_deviceMemory;

        /// <summary>
        /// Top-level hard disk node, hidden until a device path response contains a HardDriveRoot
        /// entry.
        /// </summary>
        private VirtualNode m_hardDiskMemory;

        /// <summary>
        /// Top-level memory card node. Its visibility follows the active device's
        /// ExternalMemoryStatus and the device panel's memory bar event.
        /// </summary>
        private VirtualNode m_externalMemory;

        /// <summary>
        /// Top-level node whose children are rebuilt from m_appList. Each child carries an
        /// ApplicationInfo tag, which is how uninstall and transfer tell applications apart from
        /// files.
        /// </summary>
        private VirtualNode m_appNode;
        private VirtualNode m_gamesNode;
        private VirtualNode m_imagesNode;
        private VirtualNode m_videosNode;
        private VirtualNode m_othersNode;
        /// <summary>
        /// The Music node only groups its Digital and Simple children, which receive the sound
        /// listings; PopulateNode is never called on Music itself.
        /// </summary>
        private VirtualNode m_musicNode;
        private VirtualNode m_digitalNode;
        private VirtualNode m_simpleNode;

        // Memory Card tree view
        private VirtualNode m_mcappNode;
        private VirtualNode m_mcGamesNode;
        private VirtualNode m_mcImagesNode;
        private VirtualNode m_mcVideosNode;
        private VirtualNode m_mcOthersNode;
        private VirtualNode m_mcMusicNode;
        private VirtualNode m_mcDigitalNode;
        private VirtualNode m_mcSimpleNode;

        // Hard Disk tree view
        private VirtualNode m_hdappNode;
        private VirtualNode m_hdGamesNode;
        private VirtualNode m_hdImagesNode;
        private VirtualNode m_hdVideosNode;
        private VirtualNode m_hdOthersNode;
        private VirtualNode m_hdMusicNode;
        private VirtualNode m_hdDigitalNode;
        private VirtualNode m_hdSimpleNode;

        /// <summary>
        /// Context menu for the whole view. Refresh is always on it, while the other four items are
        /// removed and re-added on every right-click by UpdateContextMenu.
        /// </summary>
        private SkinContextMenu m_contextMenu;
        private SkinToolStripMenuItem m_refresh;
        private SkinToolStripMenuItem m_uninstallRemove;
        private SkinToolStripMenuItem m_setWallpaper;
        private SkinToolStripMenuItem m_setRingtone;
        private SkinToolStripMenuItem m_setTheme;

        /// <summary>
        /// Root and relative folder paths from the CmdGetDevicePath response, keyed by names such
        /// as PhoneMemoryRoot, MemoryCardRoot, HardDriveRoot, Images or Games. It stays null until
        /// that response arrives, so code that indexes it directly must not run earlier; only
        /// GetDevicePath tolerates the null, through its catch.
        /// </summary>
        private Dictionary<string, string> m_devicePaths;

        /// <summary>
        /// m_isMemoryCardUsed decides whether memory card folders are requested and populated.
        /// m_isMemoryCardTreeInitialized only decides whether ClearAndShowTree clears those nodes,
        /// and once set it is never reset in this class.
        /// </summary>
        private bool m_isMemoryCardUsed;
        private bool m_isMemoryCardTreeInitialized;
        /// <summary>
        /// The same pair for the hard disk. Unlike the memory card flags, both are recomputed on
        /// every device path response.
        /// </summary>
        private bool m_isHardDiskUsed;
        private bool m_isHardDiskTreeInitialized;

        #endregion // Private member variables

        #region Constructors

        /// <summary>
        /// Stores the parent and sets the base drawing options before the base Initialize overload
        /// runs. All four storage flags start false, so until the device reports otherwise
        /// GetDeviceFileList asks only for the six phone memory folders.
        /// </summary>
        public MobileFolderTreeView(MobileTabMobileSubPanel parent) : base(parent)
        {
            m_parent = parent;

            m_bUsePlusMinus = true;
            m_bIsCatalogTree = false;
            m_bUseLines = false;

            Initialize(false, true);

            m_isMemoryCardUsed = false;
            m_isMemoryCardTreeInitialized = false;

            m_isHardDiskUsed = false;
            m_isHardDiskTreeInitialized = false;
        }

        /// <summary>
        /// Detaches the three handlers attached in Initialize. A delegate newly built from the same
        /// target and method compares equal to the original, so each removal matches its earlier
        /// subscription.
        /// </summary>
        ~MobileFolderTreeView()
        {
            m_skinOptions.MainForm.Lang.LanguageEvents -= new LocalizationProvider.LanguageNotificationCallback(OnLanguageChange);
            m_skinOptions.MainForm.UICommandReceivedEvent -= new MainForm.CommandDispatchHandler(MainForm_CommandReceivedEvent);
            m_skinOptions.MainForm.DevicePanel.ExternalMemorybarStateEvent -= new ExternalMemorybarState(DevicePanel_ExternalMemorybarStateEvent);
        }

        #endregion // Constructors

        #region Initialization

        /// <summary>
        /// InitializeTree must run first, because the memory card and hard disk builders attach
        /// their nodes under m_externalMemory and m_hardDiskMemory, which it creates; the other
        /// order would dereference null. The context menu must also exist before
        /// UpdateLocalizations, which writes the menu item texts. Always returns Success.
        /// </summary>
        public override AldavoError Initialize()
        {
            AldavoError err = AldavoError.Success;

            // Initializes device treeview
            InitializeTree();

            // Initializes memory card treeview
            InitializeMemoryCardTree();

            // Initializes hard disk treeview
            InitializeHardDiskTree();

            // Needs to be initialized before reiszing!
            InitializeContextMenu();
            ContextMenuStrip = m_contextMenu;

            // Subscribing and then applying the current language at once keeps the texts right
            // both now and after later language switches.
            m_skinOptions.MainForm.Lang.LanguageEvents += new LocalizationProvider.LanguageNotificationCallback(OnLanguageChange);
            UpdateLocalizations(m_skinOptions.MainForm.Lang);

            // MainForm Events
            m_skinOptions.MainForm.UICommandReceivedEvent += new MainForm.CommandDispatchHandler(MainForm_CommandReceivedEvent);

            m_skinOptions.MainForm.DevicePanel.ExternalMemorybarStateEvent += new ExternalMemorybarState(DevicePanel_ExternalMemorybarStateEvent);

            // Entering the view with the mouse reports focus to the parent panel.
            MouseEnter += new EventHandler(MobileFolderTreeView_MouseEnter);

            return err;
        }

        /// <summary>
        /// Central dispatcher for command responses; only responses with Success or CancelOperation
        /// are handled, and all others are ignored. The usual chain runs: connection or catalog
        /// notice, then CmdGetDevicePath, whose response requests the app list and file listing,
        /// whose responses in turn fill the tree.
        /// </summary>
        private void MainForm_CommandReceivedEvent(CommandItem cmdItem)
        {
            // CMD NOTIFY SUCCESSFUL ENUMERATION APP LIST: RESPONSE
            // CMD NOTIFY SUCCESSFUL ENUMERATION FILE LIST: RESPONSE
            // CMD NOTIFY DEVICE PATH: RESPONSE
            // CMD UNINSTALL APPLICATION: RESPONSE
            if (cmdItem.ErrorCode == AldavoError.Success ||
                AldavoError.CancelOperation == cmdItem.ErrorCode)
            {
                switch (cmdItem.CommandNumber)
                {
                    // Only a notice about the currently active device resets the tree and
                    // reapplies visibility.
                    case ECommandNumber.CmdNotifyNewMobileConnection:
                        if (m_skinOptions.MainForm.ActiveDevice.Equals(cmdItem.Object))
                        { 
                            ClearAndShowTree();
                            SetVisibility();
                        }
                        break;

                    // On initial connection of the active device, the memory card subtree is shown
                    // or hidden from ExternalMemoryStatus and device paths are requested. The rest
                    // of the refresh happens when that path response arrives.
                    case ECommandNumber.CmdNotifyNewMobileConnectionInit:
                        if (m_skinOptions.MainForm.ActiveDevice != null &&
                            m_skinOptions.MainForm.ActiveDevice.Equals(cmdItem.Object))
                        { 
                            ClearAndShowTree();
                            if (m_skinOptions.MainForm.ActiveDevice.ExternalMemoryStatus != null)
                            {
                                // Marking the memory card tree as initialized lets
                                // ClearAndShowTree clear its category nodes on later refreshes.
                                m_isMemoryCardUsed = true;
                                m_externalMemory.IsVisible = true;
                                m_isMemoryCardTreeInitialized = true;
                            }
                            else
                            {
                                m_externalMemory.IsVisible = false;
                                m_isMemoryCardUsed = false;
                            }
                            // Node names and folder requests need the path dictionary, so nothing
                            // else is requested until the CmdGetDevicePath response comes back.
                            CommandItem command = new CommandItem(ECommandNumber.CmdGetDevicePath);
                            m_skinOptions.MainForm.EnqueueCommand(command);
                        }
                        break;

                    // Catalogs from the device trigger the same reset and path request as the
                    // connection init case, without checking which device they came from.
                    case ECommandNumber.CmdNotifyCatalogsFromDevice:
                        ClearAndShowTree();
                        if (m_skinOptions.MainForm.ActiveDevice.ExternalMemoryStatus != null)
                        {
                            m_isMemoryCardUsed = true;
                            m_externalMemory.IsVisible = true;
                            m_isMemoryCardTreeInitialized = true;
                        }
                        else
                        {
                            m_externalMemory.IsVisible = false;
                            m_isMemoryCardUsed = false;
                        }
                        CommandItem innerCommand=new CommandItem(ECommandNumber.CmdGetDevicePath);
                        m_skinOptions.MainForm.EnqueueCommand(innerCommand);
                        break;

                    // The path dictionary arrives as the command object. A HardDriveRoot key alone
                    // decides whether the hard disk subtree exists; node names are then taken from
                    // the relative folder paths, and the app list and file listing are requested
                    // in that order.
                    case ECommandNumber.CmdGetDevicePath:
                        m_devicePaths = (Dictionary<string,string>)cmdItem.Object;

                        if (m_devicePaths.ContainsKey("HardDriveRoot"))
                        {
                            m_hardDiskMemory.IsVisible = true;
                            m_isHardDiskUsed = true;
                            m_isHardDiskTreeInitialized = true;
                        }
                        else
                        {
                            m_hardDiskMemory.IsVisible = false;
                            m_isHardDiskUsed = false;
                            m_isHardDiskTreeInitialized = false;
                        }
                        // The renaming methods index nodes and paths directly, so each one runs
                        // only for a storage that is in use.
                        if (m_isHardDiskUsed)
                        {
                            AssignHardDiskNodeNames();
                        }
                        if (m_isMemoryCardUsed)
                        {
                            AssignMemoryCardNodeNames();
                        }
                        // GetDeviceFileList must run after the flags above are set, because they
                        // decide whether it asks for 6, 12 or 18 folders.
                        m_skinOptions.MainForm.EnqueueCommand(new CommandItem(ECommandNumber.CmdGetAppListFromDevice));
                        GetDeviceFileList();
                        break;

                    // Passing nulls rebuilds only the Applications node from the new list; file
                    // nodes stay as they are.
                    case ECommandNumber.CmdGetAppListFromDevice:
                        m_appList = (List<ApplicationInfo>)cmdItem.Object;
                        UpdateDeviceFileList(null, null);
                        break;

                    // The tree is cleared first because PopulateNode only appends children; the
                    // Applications node is then rebuilt from the cached m_appList inside
                    // UpdateDeviceFileList. Object carries the per-folder file lists and Object2
                    // the folder paths, paired by index.
                    case ECommandNumber.CmdGetDeviceFileList:
                        ClearAndShowTree();
                        UpdateDeviceFileList((List<IDeviceFileInfo>[])cmdItem.Object,
                                             (string[])cmdItem.Object2);
                        break;

                    // After a delete, the whole listing is requested again so the removed files
                    // disappear from the tree.
                    case ECommandNumber.CmdDeleteFileFromMobile:
                        GetDeviceFileList();
                        break;

                    // An unprocessed uninstall only shows a message about completing it; a
                    // processed one refreshes the application list.
                    case ECommandNumber.CmdUninstallApplication:
                        if (!cmdItem.Processed)
                            new MessageDlg(m_skinOptions.MainForm, 
                                           m_skinOptions.MainForm.Lang.GetString("MessageBox.CompleteUninstallation"),
                                           "Content Download!").ShowDialog();
                        else
                            m_skinOptions.MainForm.EnqueueCommand(new CommandItem(ECommandNumber.CmdGetAppListFromDevice));
                        break;

                    // A transfer from the PC may have added files or applications; FileTransferred
                    // decides what to request again.
                    case ECommandNumber.CmdNotifyFileTransferred:
                        List<BaseFileTransferInfo> transferList = (List<BaseFileTransferInfo>)cmdItem.Object;
                        FileTransferred(transferList);
                        break;

                    // These responses confirm a command sent by SetAs and become tray
                    // notifications through SetAsReceived.
                    case ECommandNumber.CmdSetAllAsTheme:
                        SetAsReceived("Theme");                        
                        break;

                    case ECommandNumber.CmdSetAllAsWallpaper:
                        SetAsReceived("Wallpaper");                        
                        break;

                    case ECommandNumber.CmdSetAllAsRingtone:
                        SetAsReceived("Ringtone");                        
                        break;
                }
            }
        }

        private void OnLanguageChange(LocalizationProvider localizer)
        {
            UpdateLocalizations(localizer);
        }

        /// <summary>
        /// Sets the five menu texts and the three storage node texts from the localizer. The
        /// Applications node keeps its fixed text, and the category nodes keep their fixed or
        /// path-derived names.
        /// </summary>
        public void UpdateLocalizations(LocalizationProvider localizer)
        {
            m_refresh.Text = localizer.GetString("ContextMenu.Refresh");
            m_uninstallRemove.Text = localizer.GetString("ContextMenu.UninstallRemove");
            m_setWallpaper.Text = localizer.GetString("ContextMenu.SetAsWallpaper");
            m_setRingtone.Text = localizer.GetString("ContextMenu.SetAsRingtone");            
            m_setTheme.Text = localizer.GetString("ContextMenu.SetAsTheme");

            m_deviceMemory.Text = localizer.GetString("MyDownloadsPanel.MobileContentTab.PhoneMemory");
            m_externalMemory.Text = localizer.GetString("DevicePanel.ExternalMemory");
            m_hardDiskMemory.Text = localizer.GetString("MyDownloadsPanel.MobileContentTab.HardDisk");
        }

        /// <summary>
        /// Places the view inside the parent's client area, below its header and inset by the skin
        /// margins. For example, a 400x300 client area at 0,0 with all four margins 5 and header 20
        /// gives x 5, y 25, width 400-5-5 = 390 and height 300-25-5 = 270. Always returns Success.
        /// </summary>
        public override AldavoError Recalculate()
        {
            AldavoError err = AldavoError.Success;

            Rectangle Area = m_parent.ClientRectangle;

            int x = Area.Left + m_skinOptions.LeftMarginal;
            int y = Area.Top + m_skinOptions.TopMarginal + m_parent.SkinOptions.HeaderHeight;
            int width = Area.Width - x - m_skinOptions.RightMarginal;
            int height = Area.Height - y - m_skinOptions.BottomMarginal;

            Location = new Point(x, y);
            Width = width;
            Height = height;

            return err;
        }

        #region Tree creator

        /// <summary>
        /// Builds the fixed top level (Applications, Device memory, Hard disk, External memory) and
        /// the phone memory categories. Each category's Tag is an EDevicePathKey whose integer
        /// value PopulateNode uses as the m_folderFiles slot, so these tags and the slot layout in
        /// UpdateFolderFiles must stay in step. The hard disk and external memory nodes start
        /// hidden.
        /// </summary>
        public AldavoError InitializeTree()
        {
            AldavoError err = AldavoError.Success;

            // Device structure NAND | MMC | HDD            
            m_appNode = new VirtualNode(m_root, this);
            m_appNode.SkinObject.SetMarginals(0, 3, 0, 0);
            m_appNode.Tag = EDevicePathKey.Applications;
            m_appNode.Text = "Applications";
            m_appNode.SetCheckboxVisible(false);
            m_appNode.ExpandNode();
            AddChild(m_appNode);

            m_deviceMemory = new VirtualNode(m_root, this);
            m_deviceMemory.SkinObject.SetMarginals(0, 3, 0, 0);
            m_deviceMemory.Tag = EDevicePathKey.Applications;
            m_deviceMemory.Text = "Device memory";
            m_deviceMemory.SetCheckboxVisible(false);
            m_deviceMemory.ExpandNode();
            AddChild(m_deviceMemory);

            m_hardDiskMemory = new VirtualNode(m_root, this);
            m_hardDiskMemory.SkinObject.SetMarginals(0, 3, 0, 0);
            m_hardDiskMemory.Tag = EDevicePathKey.Applications;
            m_hardDiskMemory.Text = "Hard disk";
            m_hardDiskMemory.SetCheckboxVisible(false);
            m_hardDiskMemory.IsVisible = false;
            m_hardDiskMemory.ExpandNode();
            AddChild(m_hardDiskMemory);

            m_externalMemory = new VirtualNode(m_root, this);
            m_externalMemory.SkinObject.SetMarginals(0, 3, 0, 0);
            m_externalMemory.Tag = EDevicePathKey.Applications;
            m_externalMemory.Text = "External memory";
            m_externalMemory.SetCheckboxVisible(false);
            m_externalMemory.IsVisible = false;
            m_externalMemory.ExpandNode();
            AddChild(m_externalMemory);
            
            m_gamesNode = new VirtualNode(m_deviceMemory, this);
            m_gamesNode.SkinObject.SetMarginals(0, 3, 0, 0);
            m_gamesNode.Tag = EDevicePathKey.Games;
            m_gamesNode.Text = "Games";
            m_gamesNode.SetCheckboxVisible(false);
            m_gamesNode.ExpandNode();
            m_deviceMemory.AddChildNode(m_gamesNode);
            
            m_imagesNode = new VirtualNode(m_deviceMemory, this);
            m_imagesNode.SkinObject.SetMarginals(0, 3, 0, 0);
            m_imagesNode.Tag = EDevicePathKey.Images;
            m_imagesNode.Text = "Images";
            m_imagesNode.SetCheckboxVisible(false);
            m_imagesNode.ExpandNode();
            m_deviceMemory.AddChildNode(m_imagesNode);

            m_videosNode = new VirtualNode(m_deviceMemory, this);
            m_videosNode.SkinObject.SetMarginals(0, 3, 0, 0);
            m_videosNode.Tag = EDevicePathKey.Videos;
            m_videosNode.Text = "Videos";
            m_videosNode.SetCheckboxVisible(false);
            m_videosNode.ExpandNode();
            m_deviceMemory.AddChildNode(m_videosNode);

            m_othersNode = new VirtualNode(m_deviceMemory, this);
            m_othersNode.SkinObject.SetMarginals(0, 3, 0, 0);
            m_othersNode.Tag = EDevicePathKey.Others;
            m_othersNode.Text = "Others";
            m_othersNode.SetCheckboxVisible(false);
            m_othersNode.ExpandNode();
            m_deviceMemory.AddChildNode(m_othersNode);

            // Music is expanded only after both its children are added.
            m_musicNode = new VirtualNode(m_deviceMemory, this);
            m_musicNode.SkinObject.SetMarginals(0, 3, 0, 0);
            m_musicNode.Tag = EDevicePathKey.Sounds;
            m_musicNode.Text = "Music";
            m_musicNode.SetCheckboxVisible(false);
            m_deviceMemory.AddChildNode(m_musicNode);

            m_digitalNode = new VirtualNode(m_musicNode, this);
            m_digitalNode.SkinObject.SetMarginals(0, 3, 0, 0);
            m_digitalNode.Tag = EDevicePathKey.DigitalSounds;
            m_digitalNode.Text = "Digital";
            m_digitalNode.SetCheckboxVisible(false);
            m_musicNode.AddChildNode(m_digitalNode);

            m_simpleNode = new VirtualNode(m_musicNode, this);
            m_simpleNode.SkinObject.SetMarginals(0, 3, 0, 0);
            m_simpleNode.Tag = EDevicePathKey.SimpleSounds;
            m_simpleNode.Text = "Simple";
            m_simpleNode.SetCheckboxVisible(false);
            m_musicNode.AddChildNode(m_simpleNode);
            m_musicNode.ExpandNode();

            // Applies visibility from the active device state as soon as the nodes exist.
            SetVisibility();

            return err;
        }

        /// <summary>
        /// Renames the memory card categories from the shared relative paths, using the
        /// second-to-last backslash segment of each value; a key missing from m_devicePaths leaves
        /// the default name. m_devicePaths must already be set, and every present value needs at
        /// least one backslash, or RemoveBackSlash indexes out of range. Always returns Success.
        /// </summary>
        public AldavoError AssignMemoryCardNodeNames()
        {
            AldavoError err = AldavoError.Success;
            string nodeName = string.Empty;
            if (m_devicePaths.TryGetValue("Games",out nodeName))
            {                
                m_mcGamesNode.Text = RemoveBackSlash(nodeName);
            }
            if (m_devicePaths.TryGetValue("Images", out nodeName))
            {                
                m_mcImagesNode.Text = RemoveBackSlash(nodeName);
            }
            if (m_devicePaths.TryGetValue("Videos", out nodeName))
            {                
                m_mcVideosNode.Text = RemoveBackSlash(nodeName);
            }
            if (m_devicePaths.TryGetValue("Others", out nodeName))
            {                
                m_mcOthersNode.Text = RemoveBackSlash(nodeName);
            }
            if (m_devicePaths.TryGetValue("Sounds", out nodeName))
            {                
                m_mcMusicNode.Text = RemoveBackSlash(nodeName);
            }
            if (m_devicePaths.TryGetValue("DigitalSounds", out nodeName))
            {                
                m_mcDigitalNode.Text = RemoveBackSlash(nodeName);
            }
            if (m_devicePaths.TryGetValue("SimpleSounds", out nodeName))
            {                
                m_mcSimpleNode.Text = RemoveBackSlash(nodeName);
            }
            return AldavoError.Success;
        }

        /// <summary>
        /// Same renaming for the hard disk categories. It reads the same keys as the memory card
        /// version, so both subtrees show identical folder names.
        /// </summary>
        public AldavoError AssignHardDiskNodeNames()
        {
            AldavoError err = AldavoError.Success;
            string nodeName = string.Empty;
            if (m_devicePaths.TryGetValue("Games", out nodeName))
            {                
                m_hdGamesNode.Text = RemoveBackSlash(nodeName);
            }
            if (m_devicePaths.TryGetValue("Images", out nodeName))
            {                
                m_hdImagesNode.Text = RemoveBackSlash(nodeName);
            }
            if (m_devicePaths.TryGetValue("Videos", out nodeName))
            {                
                m_hdVideosNode.Text = RemoveBackSlash(nodeName);
            }
            if (m_devicePaths.TryGetValue("Others", out nodeName))
            {                
                m_hdOthersNode.Text = RemoveBackSlash(nodeName);
            }
            if (m_devicePaths.TryGetValue("Sounds", out nodeName))
            {                
                m_hdMusicNode.Text = RemoveBackSlash(nodeName);
            }
            if (m_devicePaths.TryGetValue("DigitalSounds", out nodeName))
            {                
                m_hdDigitalNode.Text = RemoveBackSlash(nodeName);
            }
            if (m_devicePaths.TryGetValue("SimpleSounds", out nodeName))
            {                
                m_hdSimpleNode.Text = RemoveBackSlash(nodeName);
            }
            return AldavoError.Success;
        }

        /// <summary>
        /// Builds the memory card categories under m_externalMemory with MC-prefixed tags. Those
        /// tags must resolve to slots 6–11 for memory card listings to land here. Requires
        /// InitializeTree to have created m_externalMemory.
        /// </summary>
        public AldavoError InitializeMemoryCardTree()
        {
            AldavoError err = AldavoError.Success;
            m_mcGamesNode = new VirtualNode(m_root, this);
            m_mcGamesNode.SkinObject.SetMarginals(0, 3, 0, 0);
            m_mcGamesNode.Tag = EDevicePathKey.MCGames;
            m_mcGamesNode.Text = "Games";
            m_mcGamesNode.SetCheckboxVisible(false);
            m_mcGamesNode.ExpandNode();
            m_externalMemory.AddChildNode(m_mcGamesNode);

            m_mcImagesNode = new VirtualNode(m_root, this);
            m_mcImagesNode.SkinObject.SetMarginals(0, 3, 0, 0);
            m_mcImagesNode.Tag = EDevicePathKey.MCImages;
            m_mcImagesNode.Text = "Images";
            m_mcImagesNode.SetCheckboxVisible(false);
            m_mcImagesNode.ExpandNode();
            m_externalMemory.AddChildNode(m_mcImagesNode);

            m_mcVideosNode = new VirtualNode(m_root, this);
            m_mcVideosNode.SkinObject.SetMarginals(0, 3, 0, 0);
            m_mcVideosNode.Tag = EDevicePathKey.MCVideos;
            m_mcVideosNode.Text = "Videos";
            m_mcVideosNode.SetCheckboxVisible(false);
            m_mcVideosNode.ExpandNode();
            m_externalMemory.AddChildNode(m_mcVideosNode);

            m_mcOthersNode = new VirtualNode(m_root, this);
            m_mcOthersNode.SkinObject.SetMarginals(0, 3, 0, 0);
            m_mcOthersNode.Tag = EDevicePathKey.MCOthers;
            m_mcOthersNode.Text = "Others";
            m_mcOthersNode.SetCheckboxVisible(false);
            m_mcOthersNode.ExpandNode();
            m_externalMemory.AddChildNode(m_mcOthersNode);

            m_mcMusicNode = new VirtualNode(m_root, this);
            m_mcMusicNode.SkinObject.SetMarginals(0, 3, 0, 0);
            m_mcMusicNode.Tag = EDevicePathKey.MCSounds;
            m_mcMusicNode.Text = "Music";
            m_mcMusicNode.SetCheckboxVisible(false);
            m_externalMemory.AddChildNode(m_mcMusicNode);

            m_mcDigitalNode = new VirtualNode(m_mcMusicNode, this);
            m_mcDigitalNode.SkinObject.SetMarginals(0, 3, 0, 0);
            m_mcDigitalNode.Tag = EDevicePathKey.MCDigitalSounds;
            m_mcDigitalNode.Text = "Digital";
            m_mcDigitalNode.SetCheckboxVisible(false);
            m_mcMusicNode.AddChildNode(m_mcDigitalNode);

            m_mcSimpleNode = new VirtualNode(m_mcMusicNode, this);
            m_mcSimpleNode.SkinObject.SetMarginals(0, 3, 0, 0);
            m_mcSimpleNode.Tag = EDevicePathKey.MCSimpleSounds;
            m_mcSimpleNode.Text = "Simple";
            m_mcSimpleNode.SetCheckboxVisible(false);
            m_mcMusicNode.AddChildNode(m_mcSimpleNode);
            m_mcMusicNode.ExpandNode();

            SetVisibility();

            return err;
        }


        /// <summary>
        /// Hard disk counterpart with HD-prefixed tags, which must resolve to slots 12–17 for hard
        /// disk listings to appear under m_hardDiskMemory.
        /// </summary>
        public AldavoError InitializeHardDiskTree()
        {
            AldavoError err = AldavoError.Success;
            m_hdGamesNode = new VirtualNode(m_root, this);
            m_hdGamesNode.SkinObject.SetMarginals(0, 3, 0, 0);
            m_hdGamesNode.Tag = EDevicePathKey.HDGames;
            m_hdGamesNode.Text = "Games";
            m_hdGamesNode.SetCheckboxVisible(false);
            m_hdGamesNode.ExpandNode();
            m_hardDiskMemory.AddChildNode(m_hdGamesNode);

            m_hdImagesNode = new VirtualNode(m_root, this);
            m_hdImagesNode.SkinObject.SetMarginals(0, 3, 0, 0);
            m_hdImagesNode.Tag = EDevicePathKey.HDImages;
            m_hdImagesNode.Text = "Images";
            m_hdImagesNode.SetCheckboxVisible(false);
            m_hdImagesNode.ExpandNode();
            m_hardDiskMemory.AddChildNode(m_hdImagesNode);

            m_hdVideosNode = new VirtualNode(m_root, this);
            m_hdVideosNode.SkinObject.SetMarginals(0, 3, 0, 0);
            m_hdVideosNode.Tag = EDevicePathKey.HDVideos;
            m_hdVideosNode.Text = "Videos";
            m_hdVideosNode.SetCheckboxVisible(false);
            m_hdVideosNode.ExpandNode();
            m_hardDiskMemory.AddChildNode(m_hdVideosNode);

            m_hdOthersNode = new VirtualNode(m_root, this);
            m_hdOthersNode.SkinObject.SetMarginals(0, 3, 0, 0);
            m_hdOthersNode.Tag = EDevicePathKey.HDOthers;
            m_hdOthersNode.Text = "Others";
            m_hdOthersNode.SetCheckboxVisible(false);
            m_hdOthersNode.ExpandNode();
            m_hardDiskMemory.AddChildNode(m_hdOthersNode);

            m_hdMusicNode = new VirtualNode(m_root, this);
            m_hdMusicNode.SkinObject.SetMarginals(0, 3, 0, 0);
            m_hdMusicNode.Tag = EDevicePathKey.HDSounds;
            m_hdMusicNode.Text = "Music";
            m_hdMusicNode.SetCheckboxVisible(false);
            m_hardDiskMemory.AddChildNode(m_hdMusicNode);

            m_hdDigitalNode = new VirtualNode(m_hdMusicNode, this);
            m_hdDigitalNode.SkinObject.SetMarginals(0, 3, 0, 0);
            m_hdDigitalNode.Tag = EDevicePathKey.HDDigitalSounds;
            m_hdDigitalNode.Text = "Digital";
            m_hdDigitalNode.SetCheckboxVisible(false);
            m_hdMusicNode.AddChildNode(m_hdDigitalNode);

            m_hdSimpleNode = new VirtualNode(m_hdMusicNode, this);
            m_hdSimpleNode.SkinObject.SetMarginals(0, 3, 0, 0);
            m_hdSimpleNode.Tag = EDevicePathKey.HDSimpleSounds;
            m_hdSimpleNode.Text = "Simple";
            m_hdSimpleNode.SetCheckboxVisible(false);
            m_hdMusicNode.AddChildNode(m_hdSimpleNode);
            m_hdMusicNode.ExpandNode();
            
            SetVisibility();
            return err;
        }

        #endregion // Tree creator

        #region Help methods



        /// <summary>
        /// Rebuilds the visible leaves with the control disabled until the end. When both arrays
        /// are given, the new listing is first merged into m_folderFiles, and file nodes are
        /// repopulated only in that case. The Applications node is rebuilt whenever m_appList is
        /// non-null, and nothing is rebuilt while the root has no children.
        /// </summary>
        public AldavoError UpdateDeviceFileList(List<IDeviceFileInfo>[] folderFiles, string[] folders)
        {
            AldavoError err = AldavoError.Success;

            Enabled = false;

            if (folderFiles != null && folders != null)
            {
                UpdateFolderFiles(folderFiles, folders);
            }

            if (m_root.ChildNodes.Count > 0)
            {
                //
                // Update application list
                //
                if (m_appList != null)
                {
                    // Application leaves get a checkbox and no plus sign. Their ApplicationInfo
                    // tag is what UninstallApplication and TransferToPC test for.
                    m_appNode.ChildNodes.Clear();
                    m_appNode.Collapse();

                    foreach (ApplicationInfo appInfo in m_appList)
                    {
                        VirtualNode virtualNode = new VirtualNode(m_appNode, this);
                        virtualNode.SkinObject.SetMarginals(0, 3, 0, 3);                        
                        virtualNode.Tag = appInfo;
                        virtualNode.Text = appInfo.Name;
                        virtualNode.SetCheckboxVisible(true);
                        virtualNode.HidePlusSign();
                        m_appNode.AddChildNode(virtualNode);
                    }
                    m_appNode.ExpandNode();
                }
                //
                // Update other nodes
                //
                if (folderFiles != null && folders != null && m_folderFiles != null)
                {
                    PopulateNode(m_gamesNode, m_folderFiles);
                    PopulateNode(m_imagesNode, m_folderFiles);
                    PopulateNode(m_videosNode, m_folderFiles);
                    PopulateNode(m_othersNode, m_folderFiles);
                    PopulateNode(m_digitalNode, m_folderFiles);
                    PopulateNode(m_simpleNode, m_folderFiles);

                    if (m_isMemoryCardUsed)
                    {
                        PopulateNode(m_mcGamesNode, m_folderFiles);
                        PopulateNode(m_mcImagesNode, m_folderFiles);
                        PopulateNode(m_mcVideosNode, m_folderFiles);
                        PopulateNode(m_mcOthersNode, m_folderFiles);
                        PopulateNode(m_mcDigitalNode, m_folderFiles);
                        PopulateNode(m_mcSimpleNode, m_folderFiles);
                    }

                    if (m_isHardDiskUsed)
                    {
                        PopulateNode(m_hdGamesNode, m_folderFiles);
                        PopulateNode(m_hdImagesNode, m_folderFiles);
                        PopulateNode(m_hdVideosNode, m_folderFiles);
                        PopulateNode(m_hdOthersNode, m_folderFiles);
                        PopulateNode(m_hdDigitalNode, m_folderFiles);
                        PopulateNode(m_hdSimpleNode, m_folderFiles);
                    }
                }
            }

            //
            // Recalculate screen area and make them visible...
            // with the space
            //
            ClearCheckedNodes();

            ExpandNodes();

            // Invalidate followed by Update forces an immediate repaint before the control is
            // enabled again.
            Invalidate();
            Update();
            Enabled = true;
            return err;
        }

        /// <summary>
        /// Merges a listing into the 18-slot cache. Each folder path is split on backslashes; since
        /// paths start with two backslashes, segment 2 is the drive and the second-to-last segment
        /// is the folder name, so paths must end in a backslash. For example, @"\\X:\Media\Images\"
        /// splits into "", "", "X:", "Media", "Images", "", giving drive "X:" and name "Images".
        /// The drive's first character is matched against each root's first character, and the name
        /// picks the slot.
        /// </summary>
        public AldavoError UpdateFolderFiles(List<IDeviceFileInfo>[] folderFiles, string[] folders)
        {
            AldavoError err = AldavoError.Success;
            
            if (m_folderFiles == null)
            {
                // Allocated only once; later calls just replace slots, so a partial listing keeps
                // the other slots' earlier contents.
                m_folderFiles = new List<IDeviceFileInfo>[18];    // Change this value if there is a need to populate more nodes in the tree
                for (int i = 0; i < 18; i++)
                {
                    m_folderFiles[i] = new List<IDeviceFileInfo>();
                }
            }

            // folders must be at least as long as folderFiles. A pair with either entry null is
            // skipped and its slot keeps its old list.
            for (int i = 0; i < folderFiles.Length; i++)
            {
                string []devices;
                string driveLetter;
                string directoryName;
                if (folderFiles[i] != null && folders[i] != null)
                {
                    string folder=folders[i];
                    devices = folder.Split(@"\"[0]);
                    driveLetter = devices[2];
                    directoryName = devices[devices.Length - 2];

                    // The three roots are tested independently, so a folder whose drive shares a
                    // first character with two roots is stored in both groups. Names other than
                    // the six cases are ignored. Hard disk lists go to slots 12–17, and the list
                    // object itself is stored in the slot.
                    if (m_devicePaths.ContainsKey("HardDriveRoot") &&
                        driveLetter.Substring(0, 1) == m_devicePaths["HardDriveRoot"].Substring(0, 1))
                    {
                        switch (directoryName)
                        {
                            case "Games":
                                m_folderFiles[16] = folderFiles[i];
                                break;

                            case "Images":
                                m_folderFiles[12] = folderFiles[i];
                                break;

                            case "Videos":
                                m_folderFiles[13] = folderFiles[i];
                                break;

                            case "Others":
                                m_folderFiles[17] = folderFiles[i];
                                break;

                            case "Digital":
                                m_folderFiles[14] = folderFiles[i];
                                break;

                            case "Simple":
                                m_folderFiles[15] = folderFiles[i];
                                break;
                        }
                    }

                    // Memory card lists go to slots 6–11.
                    if (m_devicePaths.ContainsKey("MemoryCardRoot") &&
                        driveLetter.Substring(0, 1) == m_devicePaths["MemoryCardRoot"].Substring(0, 1))
                    {
                        switch (directoryName)
                        {
                            case "Games":
                                m_folderFiles[10] = folderFiles[i];
                                break;

                            case "Images":
                                m_folderFiles[6] = folderFiles[i];
                                break;

                            case "Videos":
                                m_folderFiles[7] = folderFiles[i];
                                break;

                            case "Others":
                                m_folderFiles[11] = folderFiles[i];
                                break;

                            case "Digital":
                                m_folderFiles[8] = folderFiles[i];
                                break;

                            case "Simple":
                                m_folderFiles[9] = folderFiles[i];
                                break;
                        }
                    }

                    // Phone memory lists go to slots 0–5, the same order GetDeviceFileList uses
                    // when building its folder array.
                    if (m_devicePaths.ContainsKey("PhoneMemoryRoot") &&
                        driveLetter.Substring(0, 1) == m_devicePaths["PhoneMemoryRoot"].Substring(0, 1)) 
                    {                            
                        switch (directoryName)
                        {
                            case "Games":
                                m_folderFiles[4] = folderFiles[i];
                                break;

                            case "Images":
                                m_folderFiles[0] = folderFiles[i];
                                break;

                            case "Videos":
                                m_folderFiles[1] = folderFiles[i];
                                break;

                            case "Others":
                                m_folderFiles[5] = folderFiles[i];
                                break;

                            case "Digital":
                                m_folderFiles[2] = folderFiles[i];
                                break;

                            case "Simple":
                                m_folderFiles[3] = folderFiles[i];
                                break;
                        }
                    }
                }
            }
            return err;
        }

        /// <summary>
        /// Adds one checkbox leaf for each non-null file in the slot given by the node's tag cast
        /// to int; a tag outside 0–17 throws. The leaf Name is Location plus file name, which SetAs
        /// sends as the command object and UpdateContextMenu passes to the content parser. A null
        /// slot adds nothing and skips the expand. Always returns Success.
        /// </summary>
        public AldavoError PopulateNode(VirtualNode currentNode, List<IDeviceFileInfo>[] folderFiles)
        {
            AldavoError err = AldavoError.Success;
            List<IDeviceFileInfo> list = folderFiles[(int)currentNode.Tag];
            if (list != null)
            {
                foreach (IDeviceFileInfo fileInfo in list)
                {
                    if (fileInfo != null)
                    {
                        VirtualNode virtualNode = new VirtualNode(currentNode, this);
                        virtualNode.SkinObject.SetMarginals(0, 3, 0, 3);                        
                        virtualNode.SetCheckboxVisible(true);
                        virtualNode.Name = fileInfo.Location+fileInfo.Name;
                        virtualNode.Tag = fileInfo;
                        virtualNode.Text = fileInfo.Name;
                        virtualNode.HidePlusSign();
                        currentNode.AddChildNode(virtualNode);
                    }
                }
                currentNode.ExpandNode();
            }
            return err;
        }

        /// <summary>
        /// Resets the tree before new data arrives: checked state first, then every category node.
        /// Memory card and hard disk categories are included only once their tree-initialized flags
        /// are set. Music nodes are not cleared directly, only their Digital and Simple children.
        /// Ends by re-enabling the control and reapplying visibility.
        /// </summary>
        public AldavoError ClearAndShowTree()
        {
            AldavoError err = AldavoError.Success;

            ClearCheckedNodes();

            m_appNode.Clear();

            m_gamesNode.Clear();
            m_imagesNode.Clear();
            m_videosNode.Clear();
            m_othersNode.Clear();
            m_digitalNode.Clear();
            m_simpleNode.Clear();

            m_checkedNodes.Clear();

            if (m_isMemoryCardTreeInitialized)
            {
                m_mcGamesNode.Clear();
                m_mcImagesNode.Clear();
                m_mcVideosNode.Clear();
                m_mcOthersNode.Clear();
                m_mcDigitalNode.Clear();
                m_mcSimpleNode.Clear();
            }

            if (m_isHardDiskTreeInitialized)
            {
                m_hdGamesNode.Clear();
                m_hdImagesNode.Clear();
                m_hdVideosNode.Clear();
                m_hdOthersNode.Clear();
                m_hdDigitalNode.Clear();
                m_hdSimpleNode.Clear();
            }
            
            Enabled = true;
            SetVisibility();

            return err;
        }

        /// <summary>
        /// Uses this view's background image when one is set, and otherwise defers to the parent
        /// panel's GetBehind.
        /// </summary>
        public override Bitmap GetBehind()
        {
            if (BackgroundImage != null)
                return (Bitmap)BackgroundImage;
            else
                return m_parent.GetBehind();
        }

        /// <summary>
        /// Queues every checked file node for transfer to the PC, with Location plus file name as
        /// the source. Checked application nodes cannot be transferred and only produce a message
        /// afterwards; nodes with any other tag are ignored.
        /// </summary>
        public AldavoError TransferToPC()
        {
            List<IDeviceFileInfo> fileInfoList = new List<IDeviceFileInfo>();

            FileTransferManager manager = new FileTransferManager(m_skinOptions.MainForm);

            List<ApplicationInfo> installedApps = new List<ApplicationInfo>(); // Some of the checked nodes may be installed applications which cannot be transfered

            foreach (VirtualNode virNode in m_checkedNodes)
            {
                if (virNode.Tag != null &&
                    virNode.Tag is IDeviceFileInfo)
                {
                    fileInfoList.Add((IDeviceFileInfo)virNode.Tag);
                }
                else if (virNode.Tag != null && virNode.Tag is ApplicationInfo)
                {
                    installedApps.Add((ApplicationInfo)virNode.Tag);
                }
            }

            foreach (IDeviceFileInfo fileInfo in fileInfoList)
            {
                FileTransferInfo fileTransfer = new FileTransferInfo();

                fileTransfer.Direction = EFileTransferDirection.ToPC;
                fileTransfer.SourceFile = fileInfo.Location + fileInfo.Name;
                manager.TransferLocation(fileTransfer);
                manager.Add(fileTransfer);
            }

            // Send runs only when at least one transfer was added, so a selection of applications
            // alone sends nothing.
            if (m_skinOptions != null && manager.Count > 0)
            {
                manager.Send();
            }

            if (installedApps.Count > 0)
            {
                new MessageDlg(m_skinOptions.MainForm, 
                               m_skinOptions.MainForm.Lang.GetString("ErrorMsg.CannotTransferInstalledApp"), 
                               "Content Download!").ShowDialog();
            }

            return AldavoError.Success;
        }

        /// <summary>
        /// Collects the checked application nodes. If any has the Uid compared below, a message is
        /// shown for each such app and nothing is uninstalled. Otherwise one confirmation covers
        /// the whole selection, naming the app for one or giving the count for many. On OK, a
        /// single CmdUninstallApplication carries the list and those nodes are unchecked; the
        /// response handler then refreshes the app list.
        /// </summary>
        public AldavoError UninstallApplication()
        {
            List<ApplicationInfo> list = new List<ApplicationInfo>();
            List<VirtualNode> virNodeList = new List<VirtualNode>();
            foreach (VirtualNode virNode in m_checkedNodes)
            {
                if (virNode.Tag != null && virNode.Tag is ApplicationInfo)
                {
                    list.Add((ApplicationInfo)virNode.Tag);
                    virNodeList.Add(virNode);
                }
            }

            if (m_skinOptions != null && list.Count > 0)
            {
                LocalizationProvider localizer = m_skinOptions.MainForm.Lang;
                bool hasNotRemovableApp = false;
                foreach (ApplicationInfo appInfo in list)
                {
                    // The Uid is compared as a string, so it must match this literal exactly,
                    // including case.
                    if ("0x20007803" == appInfo.Uid)
                    {
                        new MessageDlg(m_skinOptions.MainForm, 
                                       string.Format(localizer.GetString("ErrorMsg.ApplicationNotRemovable"), appInfo.Name), 
                                       "Content Download!").ShowDialog();
                        hasNotRemovableApp = true;
                    }
                }

                if (!hasNotRemovableApp)
                {
                    ConfirmationDlg dlg = new ConfirmationDlg(m_skinOptions.MainForm);
                    if (list.Count > 1)
                    {
                        string confString = string.Format(localizer.GetString("MessageBox.Uninstall.Many"), list.Count);
                        dlg.SetText(confString);
                    }
                    else
                    {
                        string confString = string.Format(localizer.GetString("MessageBox.Uninstall.One"), list[0].Name);
                        dlg.SetText(confString);
                    }

                    if (DialogResult.OK == dlg.ShowDialog())
                    {
                        CommandItem command = new CommandItem(ECommandNumber.CmdUninstallApplication);
                        command.Object = list;
                        m_skinOptions.MainForm.EnqueueCommand(command);
                        ClearCheckedNodes(virNodeList);
                    }
                }
            }


            return AldavoError.Success;
        }

        /// <summary>
        /// Deletes the checked file nodes after one confirmation. Each name is Location plus file
        /// name with its first two characters removed, so a combined name shorter than two
        /// characters throws. The single-file confirmation shows only the file part via
        /// Path.GetFileName. On OK, one CmdDeleteFileFromMobile carries the list and those nodes
        /// are unchecked; the response triggers a fresh listing.
        /// </summary>
        public AldavoError DeleteFileFromMobile()
        {
            AldavoError err = AldavoError.Success;
            List<DeleteFileInfo> list = new List<DeleteFileInfo>();
            List<IDeviceFileInfo> deletableItems = new List<IDeviceFileInfo>();
            List<VirtualNode> virNodeList = new List<VirtualNode>();

            string downloadFolder = global::Common.Folders.GetDownloadsFolder(m_skinOptions.MainForm.Settings, m_skinOptions.MainForm.ActiveDevice);

            foreach (VirtualNode virNode in m_checkedNodes)
            {
                if (virNode.Tag != null && virNode.Tag is IDeviceFileInfo)
                {
                    deletableItems.Add((IDeviceFileInfo)virNode.Tag);
                    virNodeList.Add(virNode);
                }
            }

            foreach (IDeviceFileInfo fileInfo in deletableItems)
            {
                string name = fileInfo.Location + fileInfo.Name;
                
                // Remove leading double backslashes
                name = name.Substring(2);

                DeleteFileInfo delInfo = new DeleteFileInfo();
                delInfo.FileName = name;
                delInfo.Deleted = false;

                list.Add(delInfo);
            }

            if (m_skinOptions != null && list.Count > 0)
            {
                LocalizationProvider localizer = m_skinOptions.MainForm.Lang;   
                ConfirmationDlg dlg = new ConfirmationDlg(m_skinOptions.MainForm);
                if (list.Count > 1)
                {
                    string confString = string.Format(localizer.GetString("MessageBox.DeleteDevice.Many"), list.Count);
                    dlg.SetText(confString);
                }
                else
                {
                    string confString = string.Format(localizer.GetString("MessageBox.DeleteDevice.One"), 
                                                                            System.IO.Path.GetFileName(list[0].FileName));
                    dlg.SetText(confString);
                }

                if (DialogResult.OK == dlg.ShowDialog())
                {
                    CommandItem command = new CommandItem(ECommandNumber.CmdDeleteFileFromMobile);
                    command.Object = list;
                    m_skinOptions.MainForm.EnqueueCommand(command); 
                    ClearCheckedNodes(virNodeList);
                }
            }
            return err;
        }

        /// <summary>
        /// Requests 6, 12 or 18 folders depending on the used flags; for example, a memory card
        /// with no hard disk gives 12. Each group is the root followed by the relative path of
        /// Images, Videos, DigitalSounds, SimpleSounds, Games and Others. The response is matched
        /// back in UpdateFolderFiles by drive and folder name, not by position.
        /// </summary>
        public AldavoError GetDeviceFileList()
        {
            AldavoError err = AldavoError.Success;


            string[] folders = null;
            int numFolders=6;
            if (m_isMemoryCardUsed)
            {
                numFolders += 6;
            }
            if (m_isHardDiskUsed)
            {
                numFolders += 6;
            }
            int temp=0;
            folders = new string[numFolders];
            // The two-backslash prefix is why UpdateFolderFiles finds the drive at split segment
            // 2. A missing key yields an empty part rather than an error.
            string currentPath = @"\\" + GetDevicePath("PhoneMemoryRoot");
            folders[temp++] = currentPath + GetDevicePath("Images");
            folders[temp++] = currentPath + GetDevicePath("Videos");
            folders[temp++] = currentPath + GetDevicePath("DigitalSounds");
            folders[temp++] = currentPath + GetDevicePath("SimpleSounds");
            folders[temp++] = currentPath + GetDevicePath("Games");
            folders[temp++] = currentPath + GetDevicePath("Others");

            if (m_isMemoryCardUsed)
            {
                currentPath = @"\\" + GetDevicePath("MemoryCardRoot");
                folders[temp++] = currentPath + GetDevicePath("Images");
                folders[temp++] = currentPath + GetDevicePath("Videos");
                folders[temp++] = currentPath + GetDevicePath("DigitalSounds");
                folders[temp++] = currentPath + GetDevicePath("SimpleSounds");
                folders[temp++] = currentPath + GetDevicePath("Games");
                folders[temp++] = currentPath + GetDevicePath("Others");
            }

            if (m_isHardDiskUsed)
            {
                currentPath = @"\\" + GetDevicePath("HardDriveRoot");
                folders[temp++] = currentPath + GetDevicePath("Images");
                folders[temp++] = currentPath + GetDevicePath("Videos");
                folders[temp++] = currentPath + GetDevicePath("DigitalSounds");
                folders[temp++] = currentPath + GetDevicePath("SimpleSounds");
                folders[temp++] = currentPath + GetDevicePath("Games");
                folders[temp++] = currentPath + GetDevicePath("Others");
            }

            // The folder array is built either way, but it is queued only when skin options exist.
            if (m_skinOptions != null)
            {
                CommandItem command = new CommandItem(ECommandNumber.CmdGetDeviceFileList);
                command.Object = folders;
                m_skinOptions.MainForm.EnqueueCommand(command);
            }
            return err;
        }

        /// <summary>
        /// Returns the value for key, or an empty string when the key is missing or m_devicePaths
        /// is still null, because any exception from the lookup is swallowed.
        /// </summary>
        public string GetDevicePath(string key)
        {
            string rtnValue = string.Empty;

            try 
            {
                rtnValue = m_devicePaths[key];
            }
            catch (Exception)
            {
            }

            return rtnValue;
        }

        /// <summary>
        /// Maps a device folder path back to a dictionary key, which UpdateContextMenu hands to the
        /// content parser as a location. Leading backslashes are trimmed, and the first entry in
        /// enumeration order whose value occurs in the path becomes the prefix. The remainder is
        /// then looked up by exact value. The result is the exact match's key, else the prefix
        /// entry's key, else an empty string.
        /// </summary>
        public string GetLocFolderFromDevicePath(string devicePath)
        {
            string locFolder = "";
            if (!String.IsNullOrEmpty(devicePath))
            {
                string tempDevicePath = devicePath;
                tempDevicePath = tempDevicePath.TrimStart(@"\"[0]);
                string currentPath = string.Empty;
                foreach (KeyValuePair<string, string> temp in m_devicePaths)
                {
                    if (tempDevicePath.Contains(temp.Value))
                    {
                        currentPath = temp.Value;
                        locFolder = temp.Key;
                        break;
                    }
                }

                // Example: with PhoneMemoryRoot "X:\" and Images "Media\Images\", the path
                // @"\\X:\Media\Images\" trims to "X:\Media\Images\". If the root entry is met
                // first, the remainder "Media\Images\" equals the Images value and "Images" is
                // returned. If no entry matched, currentPath is empty, IndexOf gives 0 and the
                // whole trimmed path is compared.
                tempDevicePath = tempDevicePath.Substring(tempDevicePath.IndexOf(currentPath) + currentPath.Length);

                foreach (KeyValuePair<string, string> temp in m_devicePaths)
                {
                    if (tempDevicePath.Equals(temp.Value))
                    {
                        locFolder = temp.Key;
                        break;
                    }
                }
            }
            return locFolder;
        }

        /// <summary>
        /// Handles a batch of finished transfers, counting only FromPC entries. SaveToDevice sets a
        /// flag that leads to one app list refresh. Every other action adds its target location
        /// once and raises its set-as notification. The distinct locations are then listed again in
        /// one command, whose response clears and refills the tree, with untouched folders served
        /// from the cache.
        /// </summary>
        public AldavoError FileTransferred(List<BaseFileTransferInfo> transferList)
        {
            AldavoError err = AldavoError.Success;
            bool fileTransferChanged = false;
            List<string> devicePathList = new List<string>();

            foreach (BaseFileTransferInfo transferInfo in transferList)
            {
                if (transferInfo != null && transferInfo.Direction == EFileTransferDirection.FromPC)
                {

                    if (transferInfo.Action == EFileTransferAction.SaveToDevice)
                    {
                        fileTransferChanged = true;
                    }
                    else
                    {
                        // Duplicates are skipped so a location shared by several files is listed
                        // only once.
                        if (!devicePathList.Contains(transferInfo.TargetLocation))
                        {
                            devicePathList.Add(transferInfo.TargetLocation);
                        }
                        CheckSetAsOption(transferInfo);
                    }
                }
            }
            if (fileTransferChanged)
            {
                m_skinOptions.MainForm.EnqueueCommand(new CommandItem(ECommandNumber.CmdGetAppListFromDevice));
            }

            if (devicePathList.Count > 0)
            {
                string[] folders = new string[devicePathList.Count];
                int temp = 0;
                foreach (string path in devicePathList)
                {
                    folders[temp++] = path;
                }
                CommandItem command = new CommandItem(ECommandNumber.CmdGetDeviceFileList);                
                command.Object = folders;
                m_skinOptions.MainForm.EnqueueCommand(command);
            }

            return err;
        }

        /// <summary>
        /// True when at least one node is checked; UpdateContextMenu uses it to decide whether any
        /// action items appear.
        /// </summary>
        public bool IsItemsChecked()
        {
            if (this.m_checkedNodes.Count > 0) 
                return true;
            else 
                return false;
        }

        #endregion // Help methods

        #region Skinning

        /// <summary>
        /// Creates all five items with English default texts, which UpdateLocalizations later
        /// replaces. Only Refresh goes on the menu here; UpdateContextMenu adds the others on each
        /// right-click. Always returns Success.
        /// </summary>
        public AldavoError InitializeContextMenu()
        {
            AldavoError err = AldavoError.Success;

            m_contextMenu = new SkinContextMenu(m_parent);

            m_refresh = new SkinToolStripMenuItem(m_contextMenu, false);
            m_refresh.Name = "Refresh";
            m_refresh.Text = "Refresh";
            m_refresh.Click += new EventHandler(refresh_Click);

            m_uninstallRemove = new SkinToolStripMenuItem(m_contextMenu, false);
            m_uninstallRemove.Name = "Uninstall/Remove";
            m_uninstallRemove.Text = "Uninstall/Remove";
            m_uninstallRemove.Click += new EventHandler(uninstallRemove_Click);

            m_setWallpaper = new SkinToolStripMenuItem(m_contextMenu, false);
            m_setWallpaper.Name = "Set as Wallpaper";
            m_setWallpaper.Text = "Set as Wallpaper";
            m_setWallpaper.Click += new EventHandler(setWallpaper_Click);

            m_setRingtone = new SkinToolStripMenuItem(m_contextMenu, false);
            m_setRingtone.Name = "Set as Ringtone";
            m_setRingtone.Text = "Set as Ringtone";
            m_setRingtone.Click += new EventHandler(setRingtone_Click);

            m_setTheme = new SkinToolStripMenuItem(m_contextMenu, false);
            m_setTheme.Name = "Set as Theme";
            m_setTheme.Text = "Set as Theme";
            m_setTheme.Click += new EventHandler(setTheme_Click);

            m_contextMenu.Items.AddRange(new ToolStripItem[] { m_refresh });

            return err;
        }

        /// <summary>
        /// Makes Set as Wallpaper the only set-as item. The ringtone and theme variants below do
        /// the same for their own items, so at most one set-as item shows at a time.
        /// </summary>
        public AldavoError AddWallpaperToContextMenu()
        {
            AldavoError err = AldavoError.Success;
            AddItemToContextMenu(m_setWallpaper);
            RemoveItemFromContextMenu(m_setTheme);
            RemoveItemFromContextMenu(m_setRingtone);
            return err;
        }

        public AldavoError AddRingtoneToContextMenu()
        {
            AldavoError err = AldavoError.Success;
            AddItemToContextMenu(m_setRingtone);
            RemoveItemFromContextMenu(m_setTheme);
            RemoveItemFromContextMenu(m_setWallpaper);

            return err;
        }

        public AldavoError AddThemeToContextMenu()
        {
            AldavoError err = AldavoError.Success;
            AddItemToContextMenu(m_setTheme);
            RemoveItemFromContextMenu(m_setWallpaper);
            RemoveItemFromContextMenu(m_setRingtone);

            return err;
        }

        #endregion // Skinning

        #region Events

        /// <summary>
        /// On release of the right button, the action items are rebuilt from the current checked
        /// nodes after the base handling has run.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Right)
            {
                UpdateContextMenu();
            }
        }

        /// <summary>
        /// Empty body: this tree does nothing when catalog child nodes are browsed.
        /// </summary>
        protected override void OnBrowseCatalogChildNodes(Aldavo.Common.DataTypes.Preminet20.Catalog20 catalog, Aldavo.Common.DataTypes.Preminet20.CatalogNode node)
        {
        }

        /// <summary>
        /// Empty body: this tree does nothing when catalog loading is triggered.
        /// </summary>
        protected override void TriggerCatalogLoading(CommandItem cmdItem)
        {
        }

        /// <summary>
        /// Receives the memory bar's presence state. A change updates the used flag and requests a
        /// new app list and listing, so GetDeviceFileList's folder count follows the card. The
        /// tree-initialized flag is only ever set here, so card nodes keep being cleared after the
        /// card is removed. The node's visibility is synced even when the flag already matched.
        /// </summary>
        private void DevicePanel_ExternalMemorybarStateEvent(bool isPresent)
        {
            if (isPresent != m_isMemoryCardUsed)
            {
                m_isMemoryCardUsed = isPresent;
                if (isPresent)
                {
                    m_isMemoryCardTreeInitialized = true;
                }
                m_skinOptions.MainForm.EnqueueCommand(new CommandItem(ECommandNumber.CmdGetAppListFromDevice));
                GetDeviceFileList();
            }
            if (m_externalMemory.IsVisible != isPresent)
            {
                m_externalMemory.IsVisible = isPresent;
            }
        }

        #endregion // Events


        #endregion // Initialization

        #region Layout Creator

        #region Layout Creators

        /// <summary>
        /// Builds the row controls according to the root's options, then sets the scroll steps from
        /// the checkbox control's height and margins. Multiplication binds tighter, so only the
        /// bottom margin is scaled by five: height 16 with top 2 and bottom 2 gives SmallChange 20
        /// and LargeChange 16+2+10 = 28.
        /// </summary>
        protected override void InitializeControls()
        {
            // Pre condition: MainForm must be active
            if (m_root.HasIcon)
                CreateIcon();
            
            if (m_root.UsePlusMinus)
            {
                CreatePlusMinus();
            }
            
            if (m_root.IsCheckbox)
            {
                CreateCheckbox();
            }
            
            CreateTextPanel();

            m_verScroll.SmallChange = m_controls[ECatalogPanelControl.CheckBox].Objects[0].VirtualHeight +
                                       m_controls[ECatalogPanelControl.CheckBox].SkinObject.TopMarginal +
                                       m_controls[ECatalogPanelControl.CheckBox].SkinObject.BottomMarginal;
            m_verScroll.LargeChange = m_controls[ECatalogPanelControl.CheckBox].Objects[0].VirtualHeight +
                                       m_controls[ECatalogPanelControl.CheckBox].SkinObject.TopMarginal +
                                       m_controls[ECatalogPanelControl.CheckBox].SkinObject.BottomMarginal * 5;
        }

        /// <summary>
        /// Creates text panel control
        /// </summary>
        protected override void CreateTextPanel()
        {
            SkinControl tempControl = new SkinControl(m_root, VirtualType.EOther, null);
            tempControl.Name = "textpanel";            
            tempControl.SkinObject.SetMarginals(0, 4, 0, 0);

            SkinObjectNew skinTextPanel = new SkinObjectNew(tempControl);

            // Custom skinning for textPanel
            skinTextPanel.TextHorizontalAlignement = StringAlignment.Near;
            skinTextPanel.TextVerticalAlignement = StringAlignment.Center;
            skinTextPanel.IsCheckingUsed = false;
            
            // Preset temporary values
            skinTextPanel.VirtualWidth = 100;
            skinTextPanel.DrawMode = DrawMode.ENone;
            skinTextPanel.Text = "Test text is here";
            string[] fontColors = { "COLOR3000", "COLOR3001", "COLOR3000", "COLOR3001" }; // temporary
            skinTextPanel.SetFontColors(fontColors);

            skinTextPanel.FireSkinChanged();

            tempControl.AddObject(skinTextPanel);

            // Both branches take the height from the checkbox control, so CreateCheckbox must have
            // added it before this runs; only without an icon does the panel also span the root's
            // width.
            if (m_root.HasIcon)
            {
                tempControl.VirtualHeight = m_controls[ECatalogPanelControl.CheckBox].Objects[0].VirtualHeight;
            }
            else
            {
                tempControl.VirtualHeight = m_controls[ECatalogPanelControl.CheckBox].Objects[0].VirtualHeight;
                tempControl.VirtualWidth = m_root.VirtualWidth;
            }

            AddControl(tempControl);
        }
        #endregion // Layout Creators

        #region Event

        private void MobileFolderTreeView_MouseEnter(object sender, EventArgs e)
        {
            m_parent.FirePanelFocusedEvent();
        }

        #endregion

        #region Event Handlers for MenuContext

        /// <summary>
        /// Refresh requests the app list and a full listing; the responses rebuild the tree through
        /// the command handler.
        /// </summary>
        private void refresh_Click(object sender, EventArgs e)
        {
            m_skinOptions.MainForm.EnqueueCommand(new CommandItem(ECommandNumber.CmdGetAppListFromDevice));
            GetDeviceFileList();
        }

        /// <summary>
        /// Runs both actions on the same checked set, so applications are uninstalled and files
        /// deleted, each behind its own confirmation; a mixed selection can show two dialogs.
        /// </summary>
        private void uninstallRemove_Click(object sender, EventArgs e)
        {
            UninstallApplication();
            DeleteFileFromMobile();
        }

        private void setWallpaper_Click(object sender, EventArgs e)
        {
            SetAs("Wallpaper");
        }

        private void setRingtone_Click(object sender, EventArgs e)
        {
            SetAs("Ringtone");
        }

        private void setTheme_Click(object sender, EventArgs e)
        {
            SetAs("Theme");
        }

        /// <summary>
        /// Sends one set-as command only when exactly one node is checked, carrying its Name, which
        /// for file nodes is Location plus file name. With zero or several checked nodes nothing is
        /// sent. An unknown type leaves the command number at the CommandItem default. The
        /// confirming response comes back as a CmdSetAll command and becomes a notification in
        /// SetAsReceived.
        /// </summary>
        private void SetAs(string type)
        {
            if (m_skinOptions != null && 1 == m_checkedNodes.Count)
            {
                CommandItem command = new CommandItem();
                switch (type)
                {
                    case "Wallpaper":
                        command.CommandNumber = ECommandNumber.CmdSetAllAsWallpaper;
                        break;
                    case "Ringtone":
                        command.CommandNumber = ECommandNumber.CmdSetAllAsRingtone;
                        break;
                    case "Theme":
                        command.CommandNumber = ECommandNumber.CmdSetAllAsTheme;
                        break;
                }
                command.Object = m_checkedNodes[0].Name;
                m_skinOptions.MainForm.EnqueueCommand(command);
            }
        }

        #endregion

        #endregion // Layout Creator

        #region Private methods
        /// <summary>
        /// Shows the view only for an active device that is both connected and catalog compatible;
        /// with no active device it is hidden.
        /// </summary>
        private void SetVisibility()
        {
            if (m_skinOptions.MainForm.ActiveDevice != null)
            {
                if (m_skinOptions.MainForm.ActiveDevice.IsConnected && m_skinOptions.MainForm.ActiveDevice.IsCatalogsCompatible)
                    Visible = true;
                else
                    Visible = false;
            }
            else
            {
                Visible = false;
            }
        }
        /// <summary>
        /// Both helpers check membership first, so repeated calls neither fail nor add duplicates.
        /// </summary>
        private void RemoveItemFromContextMenu(SkinToolStripMenuItem item)
        {
            if (m_contextMenu.Items.Contains(item))
            {
                m_contextMenu.Items.Remove(item);
            }
        }

        private void AddItemToContextMenu(SkinToolStripMenuItem item)
        {
            if (!m_contextMenu.Items.Contains(item))
            {
                m_contextMenu.Items.Add(item);
            }
        }

        /// <summary>
        /// Prints "Ringtone set" if the transfered file was transfered with Set as Ringtone
        /// Prints "Wallpaper set" if the transfered file was transfered with Set as Wallpaper
        /// </summary>
        private void CheckSetAsOption(BaseFileTransferInfo transferInfo)
        {
            // Each action is compared separately; actions other than the three set-as values raise
            // no notification.
            LocalizationProvider localizer = m_skinOptions.MainForm.Lang;
            if (transferInfo.Action == EFileTransferAction.SetAsWallpaper)
            {
                SendNotification(localizer.GetString("Notification.WallpaperSet"),
                                 NotificationMessageType.Message);
            }
            if (transferInfo.Action == EFileTransferAction.SetAsRingtone)
            {
                SendNotification(localizer.GetString("Notification.RingtoneSet"),
                                 NotificationMessageType.Message);
            }
            if (transferInfo.Action == EFileTransferAction.SetAsTheme)
            {
                SendNotification(localizer.GetString("Notification.ThemeSet"),
                                 NotificationMessageType.Message);
            }
        }

        /// <summary>
        /// Rebuilds the action items on every right-click. The four optional items are removed, and
        /// nothing more is added when no node is checked. Any checked selection gets
        /// Uninstall/Remove. A single checked file node is parsed for content type from its MIME
        /// type, its node name and the key returned by GetLocFolderFromDevicePath. A single checked
        /// application gets only Uninstall/Remove.
        /// </summary>
        private void UpdateContextMenu()
        {
            RemoveItemFromContextMenu(m_uninstallRemove);
            RemoveItemFromContextMenu(m_setRingtone);
            RemoveItemFromContextMenu(m_setTheme);
            RemoveItemFromContextMenu(m_setWallpaper);
            if (!IsItemsChecked())
            {
                return;
            }
            AddItemToContextMenu(m_uninstallRemove);
            if (m_checkedNodes.Count == 1)
            {
                if (m_checkedNodes[0].Tag != null && m_checkedNodes[0].Tag is IDeviceFileInfo)
                {
                    FileContentHandler fileContentHandler = new FileContentHandler();
                    fileContentHandler.SetMimeType(((IDeviceFileInfo)m_checkedNodes[0].Tag).MIMEType);
                    fileContentHandler.SetFilename(m_checkedNodes[0].Name);
                    string loc = GetLocFolderFromDevicePath(((IDeviceFileInfo)m_checkedNodes[0].Tag).Location);
                    fileContentHandler.SetLocation(loc);
                    fileContentHandler.ParseContent();
                    CheckContentType(fileContentHandler);
                }
            }
            else
            {
                RemoveItemFromContextMenu(m_setRingtone);
                RemoveItemFromContextMenu(m_setTheme);
                RemoveItemFromContextMenu(m_setWallpaper);
            }
        }

        private void CheckContentType(FileContentHandler fch)
        {
            switch (fch.ContentType())
            {
                case EContentType.Audio:
                case EContentType.Ringtone:
                    AddRingtoneToContextMenu();
                    break;
                case EContentType.Image:
                case EContentType.Wallpaper:
                    AddWallpaperToContextMenu();
                    break;
            }
        }

        /// <summary>
        /// Returns the second-to-last backslash segment. For example, @"Media\Images\" splits into
        /// "Media", "Images", "" and yields "Images"; a value without any backslash gives one
        /// segment and index -1 throws.
        /// </summary>
        private string RemoveBackSlash(string name)
        {
            string[] tempStr = name.Split(@"\"[0]);
            return tempStr[tempStr.Length - 2];
        }

        /// <summary>
        /// Wraps the text in a NotificationMessage and queues it for the tray through the main
        /// form's command queue.
        /// </summary>
        private void SendNotification(string description, NotificationMessageType type)
        {
            NotificationMessage message = new NotificationMessage();
            message.Description = description;
            message.MessageType = type;
            CommandItem command=new CommandItem(ECommandNumber.CmdShowTrayNotification);
            command.Object=message;
            m_skinOptions.MainForm.EnqueueCommand(command);
        }

        /// <summary>
        /// Maps a confirmed set-as kind to the same localized texts CheckSetAsOption uses; an
        /// unknown type produces no notification.
        /// </summary>
        private void SetAsReceived(string type)
        {
            LocalizationProvider localizer = m_skinOptions.MainForm.Lang;

            switch (type)
            {
                case "Wallpaper":
                    SendNotification(localizer.GetString("Notification.WallpaperSet"),
                                 NotificationMessageType.Message); break;

                case "Ringtone":
                     SendNotification(localizer.GetString("Notification.RingtoneSet"),
                                 NotificationMessageType.Message); break;

                case "Theme":
                     SendNotification(localizer.GetString("Notification.ThemeSet"),
                                 NotificationMessageType.Message); break;
            }
        }
        #endregion
    }
}
