using System;
using System.Drawing;
using System.Windows.Forms;
using JalroTor.SkinLoading;
using JalroTor.Utils;
using System.Collections.Generic;
using Common;
using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.DataTypes.Configuration10;
using Aldavo.Common.Queueing;
using System.Timers;
using System.IO;

namespace JalroTor
{
    /// <summary>
    /// SkinPanel implementation for Download! main page
    /// </summary>
    public partial class DevicePanel : SkinPanel
    {
        #region Member variables
        MainForm m_parent;             //!<  Reference to parent form
        /// <summary>
        /// Notification when memory card is taken into or out of use or absent
        /// Argument is true when the memory card is present
        /// </summary>

        public event ExternalMemorybarState ExternalMemorybarStateEvent;
        private DeviceListComboBox m_deviceList;    //!< device drop down list
        private DeviceImage m_deviceImage; //!< device image
        private SkinButton m_getConnected; //!< get connected button
        private SkinMemoryBar m_extMemProgress; //!< External device memory bar
        private SkinMemoryBar m_fixMemProgress; //!< Device memory bar
        private SkinTextPanel m_extMemLabel;     //!< External device memory bar label
        private SkinTextPanel m_fixMemLabel;     //!< Device memory bar label
        private SkinProgressBar m_progress; //!< Memory card taken into use / Update operation runinng progress bar
        private Dictionary<string, long> m_freeSpaceOnDisk;
        private System.Timers.Timer m_requesMemoryStatusTimer;
        private bool m_bAllowProgressAnim;
        #endregion


        #region Construction and destruction

        /// <summary>
        /// Constructs an instance of DevicePanel
        /// </summary>
        /// <param name="parent">SkinForm in which to add the new SkinPanel</param>
        public DevicePanel(MainForm parent) :  base(parent)
        {
            this.Name = "DevicePanel";
            m_parent = parent;
            m_skinOptions.SetTransparent(false);
            m_skinOptions.SetSaveBehind(true);
            m_freeSpaceOnDisk = new Dictionary<string, long>();

        }

        /// <summary>
        /// Constructs an instance of DevicePanel
        /// </summary>
        /// <param name="parent">SkinForm in which to add the new SkinPanel</param>
        /// <param name="x">X position of panel</param>
        /// <param name="y">Y position of panel</param>
        /// <param name="width">Width of panel</param>
        /// <param name="height">Height of panel</param>
        public DevicePanel(MainForm parent, int x, int y, int width, int height) : 
            this(parent)
        {
            m_skinOptions.SetTransparent(false);
            m_skinOptions.SetSaveBehind(true);
            this.SetBounds(x, y, width, height);
        }

        ~DevicePanel()
        {
            m_getConnected.SkinButtonClickedEvent -= new SkinButtonClicked(m_getConnected_SkinButtonClickedEvent);
            m_skinOptions.MainForm.Lang.LanguageEvents -= new LocalizationProvider.LanguageNotificationCallback(OnLanguageChange);
        }

        #endregion

        #region Overridden  methods
        /// <summary>
        /// Initialize child skin components
        /// </summary>
        /// <returns>Error code</returns>
        public override AldavoError Initialize()
        {
            AldavoError err = AldavoError.Success;

            m_skinOptions.RenderingDirection = BackgroundRenderingDirection.ETopToBottom;
            m_skinOptions.SetBitmapIds("PNG2000"); // background PNG
            m_skinOptions.FireSkinChanged();

            this.Width = SkinOptions.Background.Width;
            this.Height = SkinOptions.Background.Height;

            m_deviceList = new DeviceListComboBox(this);

            m_deviceImage = new DeviceImage(this);

            m_getConnected = new SkinButton(this, "Get connected", 0, 0, 150, 0, ButtonId.EGetConnected);
            m_getConnected.SkinButtonClickedEvent += new SkinButtonClicked(m_getConnected_SkinButtonClickedEvent);
            m_getConnected.Initialize();
            SetGetConnectedButtonVisible(true);

            m_requesMemoryStatusTimer = new System.Timers.Timer();
            m_requesMemoryStatusTimer.Interval = 60000d; // query memory status every minute
            m_requesMemoryStatusTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.m_requesMemoryStatusTimer_Elapsed);

            m_progress = new SkinProgressBar(this);
            m_progress.SkinOptions.DrawMode = DrawMode.ENormal;
            m_progress.SetProgressbarMode(SkinProgressBarMode.EAnimated);
            m_progress.SkinOptions.SetTransparent(true);
            m_progress.SkinOptions.EnableAnimation(new string[]{"PNG2007","PNG2008","PNG2009","PNG2010","PNG2011","PNG2012","PNG2013","PNG2012","PNG2011","PNG2010","PNG2009","PNG2008"});
            m_progress.Initialize();
            m_progress.Visible = false; // as dummy, image files must be loaded before ready
            //
            // position components
            //
            m_getConnected.SetPosition(this.Width / 2 - m_getConnected.Width / 2, 210);
            m_getConnected.SkinOptions.TopMarginal = 5;
            m_deviceImage.SetMarginals(this.Width / 2, 10);
            m_deviceImage.UseMarginals(true);
            m_deviceImage.Recalculate(); // overrides margins

            m_extMemProgress = new SkinMemoryBar(this);
            m_extMemProgress.Visible = false;
            m_extMemProgress.Initialize();
            m_extMemProgress.SkinOptions.LeftMarginal = 26;
            m_extMemProgress.SkinOptions.TopMarginal = 3;
            m_extMemProgress.SetProgressBarDimensions(m_deviceImage.Height / 3 * 2, 10);

            m_fixMemProgress = new SkinMemoryBar(this);
            m_fixMemProgress.Visible = false;
            m_fixMemProgress.Initialize();
            m_fixMemProgress.SkinOptions.LeftMarginal = 20;
            m_fixMemProgress.SkinOptions.RightMarginal = 26;
            m_fixMemProgress.SkinOptions.TopMarginal = 3;
            m_fixMemProgress.SetProgressBarDimensions(m_deviceImage.Height / 3 * 2, 10);

            //
            // subscribe to events
            //
            m_skinOptions.MainForm.Lang.LanguageEvents += new LocalizationProvider.LanguageNotificationCallback(this.OnLanguageChange);

            UpdateLocalizations(m_skinOptions.MainForm.Lang);
            
            LocalizationProvider lang = m_skinOptions.MainForm.Lang;
            m_extMemLabel = new SkinTextPanel(this, lang.GetString("DevicePanel.ExternalMemory"));
            m_extMemLabel.Initialize();
            m_extMemLabel.TextHorizontalAlignement = StringAlignment.Center;
            m_extMemLabel.TextVerticalAlignement = StringAlignment.Near;
            m_extMemLabel.Visible = false;

            m_fixMemLabel = new SkinTextPanel(this, lang.GetString("DevicePanel.DeviceMemory"));
            m_fixMemLabel.Initialize();
            m_fixMemLabel.TextHorizontalAlignement = StringAlignment.Center;
            m_fixMemLabel.TextVerticalAlignement = StringAlignment.Near;
            m_fixMemLabel.Visible = false;

            this.Controls.Add(m_progress);
            this.Controls.Add(m_deviceList);
            this.Controls.Add(m_deviceImage);
            this.Controls.Add(m_getConnected);
            this.Controls.Add(m_extMemProgress);
            this.Controls.Add(m_fixMemProgress);
            this.Controls.Add(m_extMemLabel);
            this.Controls.Add(m_fixMemLabel);


            m_skinOptions.MainForm.UICommandReceivedEvent += new MainForm.CommandDispatchHandler(MainForm_CommandReceivedEvent);
            m_skinOptions.MainForm.ActiveDeviceChangingEvent += new MainForm.ActiveDeviceChanging(OnActiveDeviceChangingEvent);
            ExternalMemorybarStateEvent += new ExternalMemorybarState(DevicePanel_ExternalMemorybarStateEvent);
            return err;
        }

        /// <summary>
        /// Handler for memory bar state changes
        /// </summary>
        private void DevicePanel_ExternalMemorybarStateEvent(bool isPresent)
        {
            return;
        }

        /// <summary>
        /// Event handler for active device change event
        /// </summary>
        /// <param name="device">active device</param>
        void OnActiveDeviceChangingEvent(object sender, IDevice device)
        {
            this.OnActiveDeviceChanged(device);
        }

        /// <summary>
        /// Dispatcher for UI commands
        /// </summary>
        /// <param name="cmdItem">command to dispatch</param>
        void MainForm_CommandReceivedEvent(CommandItem cmdItem)
        {
            switch (cmdItem.CommandNumber)
            {
                case ECommandNumber.EDeviceActivated:
                {
                    this.OnActiveDeviceChanged((IDevice)cmdItem.Object);
                    break;
                }                        
                
                case ECommandNumber.EDeviceActive:
                {
                    this.ActiveDeviceReceived((IDevice)cmdItem.Object);
                    break;
                }
                
                case ECommandNumber.EConnectedDeviceReceived:
                {
                    this.OnDeviceAdded((IDevice)cmdItem.Object);
                    break;
                }
                  
                case ECommandNumber.EDeviceLost:
                {
                    this.OnDeviceRemoved((IDevice)cmdItem.Object);                       
                    break;
                }                
                   
                case ECommandNumber.ESetFlashingProcessStarted:
                {
                    HandleDeviceProgressNtf(cmdItem);
                    break;
                }

                case ECommandNumber.EConfigurationRequest:
                {
                    ConfigurationResponse conf = (ConfigurationResponse)cmdItem.Object;

                    if (cmdItem.ErrorCode != AldavoError.Success)
                    {
                        break;
                    }

                    if (conf != null && conf.ClientConfiguration != null && conf.ClientConfiguration.PCClientConfiguration != null)
                    {                        
                        Dictionary<string, string> clipcConfs = conf.ClientConfiguration.PCClientConfiguration.PCClientConfigurations;

                        string uriString = null;
                        if (clipcConfs.TryGetValue("deviceImage", out uriString))
                        {
                            TriggerDeviceImageDownload(uriString);
                        }
                    }
                    break;
                }                       
            }
        }

        /// <summary>
        /// Request device memory status periodically update memorybar images based on the response
        /// </summary>
        private void m_requesMemoryStatusTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            m_parent.EnqueueCommand(new CommandItem(ECommandNumber.EMemoryStatusRequest));
        }

        /// <summary>
        /// called when user changes the language
        /// </summary>
        /// <param name="localizer"></param>
        private void OnLanguageChange(LocalizationProvider localizer)
        {
            this.UpdateLocalizations(localizer);
        }

        /// <summary>
        /// Update localized strings to UI components
        /// </summary>
        /// <param name="localizer">localizer to fetch localized strings</param>
        public void UpdateLocalizations(LocalizationProvider localizer)
        {
            m_getConnected.Text = localizer.GetString("DevicePanel.Button.GetConnected");			
        }

        /// <summary>
        /// Handles user click on the get connected button.
        /// </summary>
        /// <param name="sender">Calling SkinButton</param>
        /// <param name="cmdObject">Command object of the button</param>
        /// <param name="data">Optional data object</param>
        /// <returns>Error code; AldavoError.Success</returns>
        AldavoError m_getConnected_SkinButtonClickedEvent(object sender, CmdObject cmdObject, object data)
        {
            return StartGCWizard();
        }

        #endregion

        /// <summary>
        /// Update panel components using current skin settings
        /// </summary>
        /// <returns>AldavoError.Success if update succeeds</returns>
        public override AldavoError Recalculate()
        {
            AldavoError err = AldavoError.Success;

            SkinForm parent = GetMainForm();

            if (parent != null)
            {
                int MenuHandle = parent.SkinMenu.Height;
                this.Location = new Point(this.ClientRectangle.Location.X, this.ClientRectangle.Location.Y + MenuHandle);
                // recalculate device list
                if (m_deviceList != null)
                {
                    m_deviceList.Recalculate();
                }
                // recalculate device image
                if (m_deviceImage != null)
                {
                    m_deviceImage.Recalculate();
                }
                // recalculate fms progress display
                if (m_extMemProgress != null)
                {
                    int barTopMargin = m_deviceImage.Top + m_extMemProgress.SkinOptions.TopMarginal;
                    m_extMemProgress.SetProgressBarPosition(m_extMemProgress.SkinOptions.LeftMarginal, barTopMargin);
                }

                // recalculate memory progress display
                if (m_fixMemProgress != null)
                {
                    int barTopMargin = m_deviceImage.Top + m_fixMemProgress.SkinOptions.TopMarginal;
                    m_fixMemProgress.SetProgressBarPosition(this.ClientRectangle.Right - m_fixMemProgress.SkinOptions.RightMarginal - m_fixMemProgress.Width, barTopMargin);
                }

                if (m_extMemLabel != null)
                {                    
                    int lx = m_extMemProgress.Left + m_extMemProgress.Width / 2 - 80 / 2;
                    int ly = m_extMemProgress.Top + m_extMemProgress.Height + 5;
                    int lw = 80;
                    int lh = 50;
                    m_extMemLabel.Recalculate(lx, ly, lw, lh);
                }

                if (m_fixMemProgress != null)
                {
                    int lx = m_fixMemProgress.Left + m_fixMemProgress.Width / 2 - 80 / 2 ;
                    int ly = m_fixMemProgress.Top + m_fixMemProgress.Height + 5;
                    int lw = 80;
                    int lh = 50;
                    m_fixMemLabel.Recalculate(lx, ly, lw, lh);
                }                

                // recalculate complete progress display
                if (m_progress != null)
                {
                    m_progress.SetProgressBarPosition(this.ClientRectangle.Width / 2 - m_progress.Width / 2, m_deviceImage.Bottom + m_progress.Height);
                }
                // recalculate "Get connected" button
                if (m_getConnected != null)
                {
                    int tly = this.ClientRectangle.Bottom - m_getConnected.Height - 12;
                    m_getConnected.SetPosition(this.Width / 2 - m_getConnected.Width / 2, tly);
                }
            }

            return err;
        }

        /// <summary>
        /// Get parent form background
        /// </summary>
        /// <returns>Bitmap of the parent form background area covered by this component</returns>
        public override Bitmap GetParentBehind()
        {
            return m_parent.GetBehind();
        }

        /// <summary>
        /// Method called when the selected device is changed.
        /// </summary>
        /// <param name="activeDevice">The chosen device.</param>
        public void OnActiveDeviceChanged(IDevice activeDevice)
        {
            this.SetDeviceImageVisible(activeDevice, true, activeDevice.IsConnected);
            this.HideMemorybars();
        }


        private void ActiveDeviceReceived(IDevice device)
        {
            if (device == null)
            {
                return;
            }
            else
            {
                this.SetDeviceImageVisible(device, true, device.IsConnected);                
            }
        }

        /// <summary>
        /// Method called when a new device is connected.
        /// </summary>
        /// <param name="deviceAdded">The connected device.</param>
        public void OnDeviceAdded(IDevice deviceAdded)
        {

            IDevice activeDevice = GetMainForm().ActiveDevice;

            if (deviceAdded.Equals(activeDevice))
            {
                SetDeviceImageVisible(activeDevice, true, deviceAdded.IsConnected);
                ShowMemorybars(deviceAdded);
            }
            else
            {
                CommandItem UICmd = new CommandItem(ECommandNumber.EDeviceActivated);
                UICmd.Object = deviceAdded;
                m_skinOptions.MainForm.EnqueueCommand(UICmd);
            }
        }

        /// <summary>
        /// Method called when a device is disconnected.
        /// </summary>
        /// <param name="deviceRemoved">The disconnected device</param>
        public void OnDeviceRemoved(IDevice deviceRemoved)
        {
            //
            // Confirm that the device we are trying to remove is active device (=visible on download! main view)
            //
            IDevice activeDevice = GetMainForm().ActiveDevice;
            if (deviceRemoved.Equals(activeDevice))
            {
                SetDeviceImageVisible(activeDevice, true, deviceRemoved.IsConnected);
                ShowMemorybars(deviceRemoved);
                LocalizationProvider Lang = m_skinOptions.MainForm.Lang;
                MessageDlg MsgDlg = new MessageDlg(m_skinOptions.MainForm, Lang.GetString("ErrorMsg.ConnectionLost"), "Nokia Download!");
                MsgDlg.ShowDialog();
            }      
        }

        public void TriggerDeviceImageDownload(string deviceImageUri)
        {
            string ue_dir_devices = global::Common.Folders.GetDevicesFolder() + Path.DirectorySeparatorChar;
            string fileName = Path.GetFileName(deviceImageUri);
            string localFileName = ue_dir_devices + fileName;

            this.OnDeviceImageRename(null, ref localFileName);

            if(File.Exists(localFileName))
            {
               OnDownloadCompleted(null,0,localFileName);
               return;            
            }

          
                // download device image and update account settings table to point to it

                FileDownload fileDl = new FileDownload(deviceImageUri, String.Empty, m_skinOptions.MainForm.EngineInstance, m_skinOptions.MainForm.Settings, ue_dir_devices);

                fileDl.AddProgressCompletedListener(new ProgressCompletedHandler(OnDownloadCompleted));
                fileDl.OnUserRenameFile = new global::Common.FileDownload.UserRenameFileCallback(OnDeviceImageRename);
                fileDl.Silent = true;

                CommandItem cmd = new CommandItem(ECommandNumber.EFileDownloadRequest);
                cmd.Object = fileDl;

                m_skinOptions.MainForm.EnqueueCommand(cmd);
 

   
        }

        private bool OnDeviceImageRename(FileDownload download, ref string fileName)
        {
            bool bHadToRename = false;

           // rename device image to <model>_device.zip
            string newFileName = String.Empty;
            string directory = System.IO.Path.GetDirectoryName(fileName);
            newFileName = System.IO.Path.Combine(directory, m_skinOptions.MainForm.ActiveDevice.DeviceModel + "_device.zip");

            if (bHadToRename = !String.Equals(newFileName, fileName))
            {
                fileName = newFileName;
            }
            return bHadToRename;
        }

        /// <summary>
        /// Reads the device image from a zip file.
        /// </summary>
        /// <param name="archiveName">the file name </param>
        /// <returns>The device image if found in the specified zip,
        /// null otherwise</returns>
        private Bitmap ReadDeviceImageFromArchive(string archiveName)
        {
            ZipDeviceReader zipDeviceReader = new ZipDeviceReader();

            Bitmap deviceImage = null;

            try
            {
                if (zipDeviceReader.OpenArchive(archiveName, null) == (uint)AldavoError.Success)
                {
                    deviceImage = zipDeviceReader.GetDeviceImage();
                }
            }
            catch (System.Exception)
            {
            }
            finally
            {
                // close open archive
                zipDeviceReader.CloseArchive();
            }

            return deviceImage;

        }

        private void OnDownloadCompleted(object sender, uint status, string fileName)
        {
            if (2u == status)
                return;

            if (ProgressMonitorUtil.CheckInvokeRequiredOnMonitorProcessCompletedCallback(this.SkinOptions.MainForm, new ProgressCompletedHandler(OnDownloadCompleted), sender, status, fileName))
                return;

            string modelName = this.SkinOptions.MainForm.ActiveDevice.DeviceModel;
   
            string deviceModelFileName = System.IO.Path.GetFileNameWithoutExtension(fileName);
            if (!deviceModelFileName.Equals(modelName + "_device"))
               return;

             Bitmap img = null;


            // device customer specifies device image
            // try read device image from extractive device file


                    Aldavo.Common.DataTypes.IDevice device = (Aldavo.Common.DataTypes.IDevice)m_deviceList.SelectedItem;
                    
                    if ((img = ReadDeviceImageFromArchive(fileName)) == null)
                    {
                        img = m_skinOptions.MainForm.SkinLoader.GetBitmap("PNG2014");
                    }
    

                m_deviceImage.SkinOptions.Image = img;

                m_deviceImage.Invalidate();
                m_deviceImage.Update();

        }

        private Bitmap ReadDeviceImage(string deviceModelName)
        {
            Bitmap deviceImage = null;

            string zipFileName = String.Empty;

            zipFileName = global::Common.Folders.GetDevicesFolder() + System.IO.Path.DirectorySeparatorChar + deviceModelName + "_device.zip";

            if ((deviceImage = ReadDeviceImageFromArchive(zipFileName)) == null)
            {
                deviceImage = m_skinOptions.MainForm.SkinLoader.GetBitmap("PNG2014");
            }

            return deviceImage;
        }

        public void SetDeviceImageVisible(IDevice device, bool visible, bool connected)
        {
            try
            {
                if (device != null && device.DeviceModel != null && !device.DeviceModel.Equals(string.Empty))
                {
                    Bitmap img = ReadDeviceImage(device.DeviceModel);

                    if (img != null)
                    {
                        m_deviceImage.SkinOptions.Image = img;                    
                    }
                }
            }
            catch (Exception)
            {
                Bitmap img = m_skinOptions.MainForm.SkinLoader.GetBitmap("PNG2014");

                if (img != null)
                {
                    m_deviceImage.SkinOptions.Image = img;
                }


            }

            finally
            {
				// if device is not catalogs compatible, it overrides any connection state
				// because we can't connect anyway.
				if(device != null && !device.IsCatalogsCompatible)
					connected = false;
                m_deviceImage.SetImageState(connected);
                m_deviceImage.Visible = visible;                
                SetGetConnectedButtonVisible(!connected);
                if (connected)
                {
                    m_bAllowProgressAnim = true;
                    m_requesMemoryStatusTimer.Start();
                }
                else
                {
                    m_bAllowProgressAnim = false;
                    m_progress.SkinOptions.StopAnimation();
                    m_requesMemoryStatusTimer.Stop();
                }

                m_deviceImage.Invalidate();
                m_deviceImage.Update();
            }
			// Show disabled tree and Get Connected button if device not supported
            if (device != null && !device.IsCatalogsCompatible)
            {
                    SkinOptions.MainForm.SetPanelsHidden(true);
            }
            else
            {
                    SkinOptions.MainForm.SetPanelsHidden(false);
            }
        }

        /// <summary>
        /// Show or hide the "Get connected" button on this panel
        /// </summary>
        /// <param name="state">Whether to show the button (true) or hide it (false).</param>
        public void SetGetConnectedButtonVisible(bool state)
        {
            m_getConnected.Visible = state;            
        }

        /// <summary>
        /// Here we start a process running GCWizard with all defaults. This happens only in
        /// SPECIAL CASE occurred when some supported device (tested with E90) cannot be
        /// recognized and thus no device info is received.
        /// </summary>
        /// <returns></returns>
        public AldavoError StartGCWizard()
        {
            string application = "";
            try
            {
                application = (global::Common.Folders.GetExecutingFolder() + System.IO.Path.DirectorySeparatorChar + "GCWizard.exe");
                System.Diagnostics.Process proc = null;
                if ((proc = SkinOptions.MainForm.Settings.GCWProcess) != null)
                {
                    try
                    {
                        proc = System.Diagnostics.Process.GetProcessById(SkinOptions.MainForm.Settings.GCWProcess.Id);
                        // send message to 1.x device UI so it quits.
                        proc.CloseMainWindow();

                        // close process, so the GCW process instance reference belonging to Common can be released.
                        // (although this doesn't guarantee process execution termination 'cause multiple open process objects
                        // are allowed, but that's the only we can do.)
                        proc.Close();

                        // kill handle to process so we can start over with GCW.
                        proc = null;
                    }
                    catch (ArgumentException)
                    {
                        // no process exists with "default_ui_id" in the OS.
                        proc = null;
                    }
                }
                if (proc == null)
                {
                    SkinOptions.MainForm.Settings.GCWProcess = System.Diagnostics.Process.Start(application);
                }
            }
            catch (Exception)
            {
                LocalizationProvider Lang = m_skinOptions.MainForm.Lang;
                MessageDlg MsgDlg = new MessageDlg(m_skinOptions.MainForm, Lang.GetString("ErrorMsg.GCW.StartFailed"), "Nokia Download!");
                MsgDlg.ShowDialog();
                return AldavoError.ExecutionFailed;
            }
            return AldavoError.Success;
        }

        /// <summary>
        /// Updates device and memory card memory statuses
        /// </summary>
        /// <param name="memoryStatus">memory statuses of the device and the external memory card</param>
        /// <returns>AldavoError.Success if update succeeds</returns>
        public AldavoError SetMemoryStatuses(List<MemoryStatus> memoryStatus)
        {

            AldavoError err = AldavoError.Success;

            bool isExternalMemCardPresent = false;
            int count = 0;

            //
            // reset progress bars
            //
            m_extMemProgress.UpdateProgressBar(0);
            m_fixMemProgress.UpdateProgressBar(0);

            List<MemoryStatus> external = new List<MemoryStatus>();
            List<MemoryStatus> fixed_ = new List<MemoryStatus>();
            
            if (memoryStatus != null)
            {
                count = memoryStatus.Count;
                for (int i = 0; i < count; i++)
                {
                    m_freeSpaceOnDisk[memoryStatus[i].DriveLetter] = long.Parse(memoryStatus[i].AvailableAmount);

                    if (memoryStatus[i].MediaType.Equals("device") || memoryStatus[i].MediaType.Equals("harddrive"))
                    {
                        fixed_.Add(memoryStatus[i]);
                        this.ShowFixedMemorybar();
                    }
                    else if (memoryStatus[i].MediaType.Equals("memcard"))
                    {
                        external.Add(memoryStatus[i]);
                        this.ShowExternalMemorybar();
                        isExternalMemCardPresent = true;
                    }

                }                
                m_fixMemProgress.UpdateProgressBar(fixed_);
                if (!isExternalMemCardPresent)
                {
                    HideExternalMemorybar();
                }
                else
                {
                    m_extMemProgress.UpdateProgressBar(external);
                }

                FireExternalMemorybarStateEvent(isExternalMemCardPresent);
            }
            else
            {
                err = AldavoError.MissingData;
            }
            return err;
        }

        public bool AllowProgressAnim
        {
            get { return m_bAllowProgressAnim; }
            set { m_bAllowProgressAnim = value; }
        }        

        /// <summary>
        /// Handle notifications of device flashing process
        /// </summary>
        /// <param name="cmdItem">Command item with notification value</param>
        void HandleDeviceProgressNtf(CommandItem cmdItem)
        {
            ushort progress = Convert.ToUInt16(cmdItem.Object);

            if (progress >= 100)
            {
                m_progress.SkinOptions.StopAnimation();
            }
            else if (progress == 1)
            {
                m_progress.SkinOptions.StartAnimation();
            }
        }

        /// <summary>
        /// Requests memory status for the device if it is the connected active device, otherwise hides the memory bars
        /// </summary>
        /// <param name="device">Device whose memory bars to show</param>
        private void ShowMemorybars(IDevice device)
        {
            IDevice activeDevice = GetMainForm().ActiveDevice;

            if (!device.Equals(activeDevice))
            {
                return;
            }

            // request getting memory card status for our active device
            if (device.IsConnected)
            {
                m_parent.EnqueueCommand(new CommandItem(ECommandNumber.EMemoryStatusRequest));
            }
            else
            {
                this.HideMemorybars();
            }

        }

        /// <summary>
        /// Hides both external and device memory bars
        /// </summary>
        private void HideMemorybars()
        {
            this.HideExternalMemorybar();
            this.HideFixedMemorybar();
        }

        /// <summary>
        /// Shows device memory bar
        /// </summary>
        private void ShowFixedMemorybar()
        {
            if (m_fixMemProgress != null)
            {
                m_fixMemProgress.Visible = true;
                m_fixMemLabel.Visible = true;
            }
        }

        /// <summary>
        /// Hides device memory bar
        /// </summary>
        private void HideFixedMemorybar()
        {
            if (m_fixMemProgress != null)
            {
                m_fixMemProgress.Visible = false;
                m_fixMemLabel.Visible = false;
            }
        }

        /// <summary>
        /// Shows external memory card bar
        /// </summary>
        private void ShowExternalMemorybar()
        {
            if (m_extMemProgress != null)
            {
                m_extMemProgress.Visible = true;
                m_extMemLabel.Visible = true;
            }
        }

        /// <summary>
        /// Hides external memory card bar
        /// </summary>
        private void HideExternalMemorybar()
        {
            if (m_extMemProgress != null)
            {
                m_extMemProgress.Visible = false;
                m_extMemLabel.Visible = false;
            }
        }

        public long GetFreeSpace(string drive)
        {
            if (m_freeSpaceOnDisk.ContainsKey(drive))
            {
                return m_freeSpaceOnDisk[drive];
            }
            
            return 0;
            
        }
        
        /// <summary>
        /// Signals all subscribers that memory card has been taken into use or has been taken out.
        /// </summary>
        /// <param name="isPresent">True if memory card is taken into use</param>
        public void FireExternalMemorybarStateEvent(bool isPresent)
        {
            if (ExternalMemorybarStateEvent != null)
            {
                ExternalMemorybarStateEvent(isPresent);
            }
        }

        
        //Tell devicePanel that it is ok to show/hide not supported overlay icon
        public void ShowNotSupportedDevice(bool show)
        {
            m_deviceImage.RenderOverlayIcon = show;
        }



        /// <summary>
        /// Transfer progress bar properties
        /// </summary>
        public SkinProgressBar TransferProgressbar
        {
            set { m_progress = value; }
            get { return m_progress; }
        }

        /// <summary>
        /// DeviceList property for access from ProgressDlg
        /// </summary>
        public DeviceListComboBox DeviceList
        {
            set { m_deviceList = value; }
            get { return m_deviceList; }
        }
    }
}
