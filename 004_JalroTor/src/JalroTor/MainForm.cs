/*
 * Runs the skinned main window: it builds the menu and every panel, relays engine and settings
 * notifications onto the UI thread, and turns engine command results into skin loads, dialogs,
 * notifications and file transfers. The constructor registers dispatcher and settings listeners,
 * creates the skin loader and localizer, then calls Initialize, which lays out the menu and
 * panels. Commands passed to FireUICommandReceivedEvent reach OnCommandReceivedEvent, which
 * selects the active device, checks catalog configuration, or handles finished downloads and
 * transfers, mostly by enqueuing new CommandItems to the engine. Shared state such as the active
 * device, the previous device and the tree-constructed flags ties these handlers together, and
 * MainForm_IsClosingEvent removes the listeners again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Web;
using System.Windows.Forms;
using Common;
using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.DataTypes.Configuration10;
using Aldavo.Common.DataTypes.Preminet20;
using Aldavo.Common.DataTypes.PurchaseSync;
using Aldavo.Common.Queueing;
using JalroTor.ManualsPanel;
using JalroTor.SkinLoading;
using JalroTor.SkinLoading.ZipLib;
using JalroTor.Utils;
using Action = Aldavo.Common.DataTypes.Configuration10.Action;

namespace JalroTor
{
    /// <summary>
    /// Summary description for MainForm.
    /// </summary>
    public class MainForm : SkinForm
    {
        #region Delegates

        /// <summary>
        /// Signatures for the public events below; the matching Fire methods raise them
        /// synchronously on the caller's thread.
        /// </summary>
        public delegate void CommandDispatchHandler(CommandItem cmdItem);
        public delegate void EngineCommandDispatchHandler(CommandItem cmdItem, IEngine engine, ISettings settings);
        public delegate void DownloadProgressHandler(IProgressMonitor download);
        public delegate void GoToOnline(SkinNodeGroup tree);
        /// <summary>
        /// Carries the device the caller is switching to; FireActiveDeviceChangingEvent passes the
        /// form as sender.
        /// </summary>
        public delegate void ActiveDeviceChanging(Object sender, IDevice activeDevice);
        public delegate void NonCompatibleDevice(Object sender);
        public delegate void PurchaseSelected(Object sender, PurchaseOption selectedPurchase);

        #endregion Delegates

        #region Events

        /// <summary>
        /// The constructor subscribes OnCommandReceivedEvent here, so every item passed to
        /// FireUICommandReceivedEvent runs through its command switch in addition to any outside
        /// subscribers.
        /// </summary>
        public event CommandDispatchHandler UICommandReceivedEvent;
        /// <summary>
        /// Raised by OnEngineEvent on whatever thread the dispatcher uses, with no marshalling, so
        /// subscribers that touch controls must invoke onto the UI thread themselves.
        /// </summary>
        public event EngineCommandDispatchHandler EngineCommandReceivedEvent;
        /// <summary>
        /// FireDownloadEvent swallows any exception a subscriber throws, so one failing handler
        /// stops later handlers silently.
        /// </summary>
        public event DownloadProgressHandler DownloadEvent;
        /// <summary>
        /// Raised at most once per online cycle by each of the home and catalogs tree-complete
        /// handlers; SetPanelsToOfflineState re-arms both.
        /// </summary>
        public event GoToOnline GoToOnlineEvent;
        public event ActiveDeviceChanging ActiveDeviceChangingEvent;
        public event NonCompatibleDevice NonCompatibleDeviceEvent;
        /// <summary>
        /// Forwarded from OnSkinChange before the title bar and system button graphics are
        /// reloaded; handler exceptions are swallowed there.
        /// </summary>
        public event SkinLoaderEvent SkinChanged;
        public event PurchaseSelected PurchaseSelectedEvent;

        #endregion Events

        #region Members

        /// <summary>
        /// Static, so every instance shares it; Initialize sets it to the application folder's
        /// Skins subfolder with a trailing separator.
        /// </summary>
        private static string m_skinPath;

        /// <summary>
        /// Static and only read or written through AppPath.
        /// </summary>
        static string m_appPath;
        /// <summary>
        /// Static; Initialize resets it to the same name as the skins subfolder.
        /// </summary>
        static string m_currentSkinName;

        private DevicePanel m_devicePanel;
        private NavigationPanel m_navigationPanel;
        private NotificationsPanel m_notificationsPanel;
        private DownloadsPanel m_downloadsPanel;
        /// <summary>
        /// Public as well as exposed through HomePanel, so outside code can replace the reference
        /// the form uses.
        /// </summary>
        public HomePanel m_homePanel;
        private CatalogsPanel m_catalogsPanel;
        private JalroTor.ManualsPanel.ManualsPanel m_manualsPanel;
        private MyDownloadsPanel m_myDownloadsPanel;
        private MyNokiaPanel m_myNokiaPanel;
        /// <summary>
        /// Created in Initialize and cleared in Dispose; UI events go through m_ntfHandler instead.
        /// </summary>
        private NotificationHandler m_notificationHandler;

        /// <summary>
        /// Set by OnSetActiveDevice and by EActiveDeviceChanged; most download, transfer and theme
        /// handlers dereference it, so they assume a device has been selected.
        /// </summary>
        private IDevice m_activeDevice;
        private ISettings m_settings;
        /// <summary>
        /// Created in the constructor; OnUIEventInCurrentThread hands every UI event item to it on
        /// the UI thread.
        /// </summary>
        private NotificationHandler m_ntfHandler;

        private LocalizationProvider m_localizationProvider;

        /// <summary>
        /// Becomes true at the end of InitializePanels once every panel is created, initialized and
        /// added.
        /// </summary>
        private bool m_bInstallationComplete;

        /// <summary>
        /// Replaced wholesale by the dictionary carried in an EGetDevicePaths command.
        /// </summary>
        private Dictionary<string, string> m_devicePaths;

        /// <summary>
        /// Forces the first OnSetActiveDevice call to load a skin even when the device matches the
        /// current one; cleared on that first call.
        /// </summary>
        private bool m_firstSkinChange = true;

        /// <summary>
        /// Guards HomeBGSubPanelTree_TreeConstructCompleteEvent so GoToOnline fires once per online
        /// cycle.
        /// </summary>
        private bool m_homeTreeConstructed;
        /// <summary>
        /// Same guard for the catalogs tree; SetPanelsToOfflineState clears both flags.
        /// </summary>
        private bool m_catalogsTreeConstructed;
        /// <summary>
        /// Set to true when either tree finishes building.
        /// </summary>
        private bool m_bIsOnline;
        /// <summary>
        /// When true, OnFormClosing exits without showing the confirmation dialog.
        /// </summary>
        public bool DirectShutdown;
        /// <summary>
        /// While false, OnFormClosing cancels every close request without asking.
        /// </summary>
        public bool ShutdownEnabled;
        /// <summary>
        /// True only while the exit confirmation is modal; WndProc drops WM_CLOSE during that
        /// window.
        /// </summary>
        private bool m_exitQuestionShown;
        #endregion Members

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The notification handler reference is dropped on both the dispose and finalizer paths,
        /// but the designer container is disposed only when called with disposing true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            m_notificationHandler = null;
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Called from the constructor after the skin loader is initialized and before Initialize
        /// adds the menu and panels.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.SuspendLayout();
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(1002, 686);
            this.ForeColor = System.Drawing.SystemColors.Control;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximumSize = new System.Drawing.Size(1600, 1200);
            this.MinimumSize = new System.Drawing.Size(1111, 792);
            this.Name = "MainForm";
            this.RightToLeftLayout = true;
            this.Text = "Form1";
            this.ResumeLayout(false);
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Order matters here: m_engine and m_skinLoader must be set before Initialize, because its
        /// first step passes them to base.Initialize.
        /// </summary>
        public MainForm(IEngine engine, ISettings settings)
            : base()
        {
            m_engine = engine;
            m_settings = settings;

            // Inherited flag; this window runs as the application's main, non-modal form.
            m_bIsModal = false;

            //add listeners for command dispatching
            m_engine.EngineDispatcher.UIEvent.AddListener(OnUIEvent);
            // The engine event is relayed without marshalling; only UI events and settings changes
            // are invoked onto the UI thread.
            m_engine.EngineDispatcher.EngineEvent.AddListener(OnEngineEvent);
            m_settings.AddListener(OnSettingsChanged);

            m_ntfHandler = new NotificationHandler(this);

            m_skinLoader = new SkinLoader(this, engine, settings);

            // Subscribed before Initialize runs so that any skin load raised during initialization
            // reaches OnSkinChange.
            m_skinLoader.SkinLoaded += OnSkinChange;

            m_skinLoader.Initialize();

            // Created before Initialize because the panels built there receive this form, and
            // Initialize itself reads Settings.Language for the help file.
            m_localizationProvider = new LocalizationProvider(m_settings.Language);
            m_localizationProvider.LanguageEvents += m_localizationProvider_LanguageEvents;

            // Routes commands fired through FireUICommandReceivedEvent into the switch in
            // OnCommandReceivedEvent.
            UICommandReceivedEvent += OnCommandReceivedEvent;

            InitializeComponent();

            Initialize();
            // When closing starts, the handler detaches every listener attached above.
            IsClosingEvent += MainForm_IsClosingEvent;

            // These overlay controls are created empty; SetPanelsHidden fills and attaches them
            // later, so it must not run before the constructor has finished.
            m_panelHomeNotCompatible = new Panel();
            m_panelCatalogNotCompatible = new Panel();
            m_labelCatalogNotCompatible = new LinkLabel();
            m_labelHomeNotCompatible = new LinkLabel();
            m_titleHomeNotCompatible = new Button();
            m_titleCatalogNotCompatible = new Button();
        }

        /// <summary>
        /// Removes exactly the delegates added in the constructor, so the dispatcher, settings and
        /// localizer stop calling into a form that is going away.
        /// </summary>
        private void MainForm_IsClosingEvent()
        {
            // remove listeners
            m_engine.EngineDispatcher.UIEvent.RemoveListener(OnUIEvent);
            m_engine.EngineDispatcher.EngineEvent.RemoveListener(OnEngineEvent);
            m_settings.RemoveListener(OnSettingsChanged);
            m_localizationProvider.LanguageEvents -= m_localizationProvider_LanguageEvents;
        }

        ~MainForm() { }

        #endregion Constructor

        #region Properties

        public static string AppPath
        {
            get { return m_appPath; }
            set { m_appPath = value; }
        }

        public DevicePanel DevicePanel
        {
            get { return m_devicePanel; }
        }

        public NavigationPanel NavigationPanel
        {
            get { return m_navigationPanel; }
        }

        public NotificationsPanel NotificationsPanel
        {
            get { return m_notificationsPanel; }
        }

        public DownloadsPanel DownloadsPanel
        {
            get { return m_downloadsPanel; }
        }

        public MyDownloadsPanel MyDownloadsPanel
        {
            get { return m_myDownloadsPanel; }
        }

        public HomePanel HomePanel
        {
            get { return m_homePanel; }
        }

        public CatalogsPanel CatalogsPanel
        {
            get { return m_catalogsPanel; }
        }

        public MyNokiaPanel MyNokiaPanel
        {
            get { return m_myNokiaPanel; }
        }

        public JalroTor.ManualsPanel.ManualsPanel ManualsPanel
        {
            get { return m_manualsPanel; }
        }

        public static string SkinPath
        {
            get { return m_skinPath; }
            set { m_skinPath = value; }
        }

        public static string CurrentSkinName
        {
            get { return m_currentSkinName; }
            set { m_currentSkinName = value; }
        }

        /// <summary>
        /// The setter only stores the reference and raises no event; FireActiveDeviceChangingEvent
        /// has to be called separately.
        /// </summary>
        public IDevice ActiveDevice
        {
            get { return m_activeDevice; }
            set { m_activeDevice = value; }
        }

        public ISettings Settings
        {
            get { return m_settings; }
            set { m_settings = value; }
        }

        public LocalizationProvider Lang
        {
            get { return m_localizationProvider; }
        }

        public bool IsInstallationComplete
        {
            get { return m_bInstallationComplete; }
        }

        public Dictionary<string, string> DevicePaths
        {
            get { return m_devicePaths; }
            set { m_devicePaths = value; }
        }

        /// <summary>
        /// Becomes true when a catalogs or home tree finishes building.
        /// </summary>
        public bool IsOnline
        {
            get { return m_bIsOnline; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Runs on the dispatcher's thread; Invoke blocks it until the UI thread has handled the
        /// item. Exceptions are swallowed, both those from Invoke itself and those Invoke rethrows
        /// from the handler.
        /// </summary>
        private void OnUIEvent(CommandItem item, IEngine engine, ISettings settings)
        {
            try
            {
                CommandDelegate cmdDelegate = new CommandDelegate(OnUIEventInCurrentThread);
                // The argument array must match the delegate signature in order: item, engine,
                // settings.
                this.Invoke(cmdDelegate, new object[] { item, engine, settings });
            }
            catch (Exception) {  }
        }

        /// <summary>
        /// Skips delivery once the form is disposed or closing, so subscribers never see engine
        /// commands during shutdown.
        /// </summary>
        private void OnEngineEvent(CommandItem item, IEngine engine, ISettings settings)
        {
            if ((this.IsDisposed) || (IsClosing))
                return;

            FireEngineCommandReceivedEvent(item, engine, settings);
        }

        /// <summary>
        /// Same blocking Invoke pattern as OnUIEvent, with any failure swallowed.
        /// </summary>
        private void OnSettingsChanged()
        {
            try
            {
                this.Invoke(new SettingsChanged(OnSettingsChangedInCurrentThread));
            }
            catch (Exception) {}
        }

        /// <summary>
        /// The only UI-thread entry point for dispatcher UI events; everything is delegated to
        /// m_ntfHandler.
        /// </summary>
        private void OnUIEventInCurrentThread(CommandItem item, IEngine engine, ISettings settings)
        {
            m_ntfHandler.HandleEvent(item);
        }

        private void OnSettingsChangedInCurrentThread() { }

        /// <summary>
        /// Recalculates every panel first, then the system buttons, whose placement may depend on
        /// the updated panel sizes.
        /// </summary>
        public override void UpdateLayout()
        {
            UpdatePanels();
            UpdateSystemButtons();
        }

        /// <summary>
        /// Called by SkinLoader.SkinLoaded. Subscribers run first, then the title bar and system
        /// button images are reloaded from the new skin.
        /// </summary>
        public void OnSkinChange(ISkinReader reader)
        {
            try
            {
                if (SkinChanged != null)
                    SkinChanged(reader);
            }
            catch (Exception) {}

            LoadTitlebarGraphics();
            LoadSystemButtonGraphics();

            // Builds a local WM_PAINT message, which is never posted, and hands it straight to
            // SkinRenderer.RenderFrame so the frame is redrawn at once with the new graphics.
            Message mTemp = new Message();
            mTemp.Msg = Win32API.WM_PAINT;
            SkinRenderer.RenderFrame(this, ref mTemp);            
        }

        /// <summary>
        /// Hides all five content panels and then shows and recalculates exactly one; an id not
        /// listed, such as a tab id, falls back to Home.
        /// </summary>
        public void ActivePanelChanged(ButtonId id)
        {
            HidePanels();

            switch(id)
            {
                case ButtonId.EHome:
                    m_homePanel.Visible = true;
                    m_homePanel.Recalculate();
                    break;
                case ButtonId.ECatalogs:
                    m_catalogsPanel.Visible = true;
                    m_catalogsPanel.Recalculate();
                    break;
                case ButtonId.EGuidesManuals:
                    m_manualsPanel.Visible = true;
                    m_manualsPanel.Recalculate();
                    break;
                case ButtonId.EMyDownloads:
                    m_myDownloadsPanel.Visible = true;
                    m_myDownloadsPanel.Recalculate();
                    break;
                case ButtonId.EMyNokia:
                    m_myNokiaPanel.Visible = true;
                    m_myNokiaPanel.Recalculate();
                    break;
                default:
                    m_homePanel.Visible = true;
                    m_homePanel.Recalculate();
                    break;
            }
        }

        /// <summary>
        /// Clearing both flags re-arms the tree-complete handlers, so the next successful tree
        /// construction fires GoToOnline again.
        /// </summary>
        public void SetPanelsToOfflineState()
        {
            m_catalogsTreeConstructed = false;
            m_homeTreeConstructed = false;
            
            this.HomePanel.GoToHomeOfflineView();
            this.CatalogsPanel.GoToCatalogOfflineView();
            
            // The device list stays disabled until CatalogsTreeView_TreeConstructCompleteEvent or
            // SetPanelsHidden(true) enables it; Invalidate followed by Update repaints it at once.
            m_devicePanel.DeviceList.Enabled = false;
            m_devicePanel.DeviceList.Invalidate();
            m_devicePanel.DeviceList.Update();

        }

        /// <summary>
        /// Overlays for an incompatible device; created empty in the constructor and filled by
        /// DrawNotCompatibleComponents.
        /// </summary>
        private Panel m_panelHomeNotCompatible;
        private Panel m_panelCatalogNotCompatible;
        private LinkLabel m_labelHomeNotCompatible;
        private LinkLabel m_labelCatalogNotCompatible;
        private Button m_titleHomeNotCompatible;
        private Button m_titleCatalogNotCompatible;

        /// <summary>
        /// A true argument covers the home and catalogs panels with the not-compatible overlay and
        /// re-enables the device list so another device can be picked. A false argument removes the
        /// overlays.
        /// </summary>
        public void SetPanelsHidden(bool hidden) 
        {            
            if (hidden)
            {
                m_devicePanel.DeviceList.Enabled = true;
                m_devicePanel.DeviceList.Invalidate();
                m_devicePanel.DeviceList.Update();

                // Removing first keeps repeated calls from adding a second copy; Remove does
                // nothing when the overlay is not attached.
                CatalogsPanel.Controls.Remove(m_panelCatalogNotCompatible);
                HomePanel.Controls.Remove(m_panelHomeNotCompatible);

                // The overlays are rebuilt on every call, so their text is read from the localizer
                // again each time.
                DrawNotCompatibleComponents(m_titleHomeNotCompatible, m_labelHomeNotCompatible, m_panelHomeNotCompatible);
                DrawNotCompatibleComponents(m_titleCatalogNotCompatible, m_labelCatalogNotCompatible, m_panelCatalogNotCompatible);

                HomePanel.Controls.Add(m_panelHomeNotCompatible);
                CatalogsPanel.Controls.Add(m_panelCatalogNotCompatible);
                // BringToFront keeps the overlay above the panel's own children, which were added
                // earlier.
                m_panelHomeNotCompatible.BringToFront();
                m_panelCatalogNotCompatible.BringToFront();
            }
            else
            {
                CatalogsPanel.Controls.Remove(m_panelCatalogNotCompatible);
                HomePanel.Controls.Remove(m_panelHomeNotCompatible);
            }
        }

        /// <summary>
        /// Fills one overlay: a gradient background, a title button with an icon, and a centred
        /// message whose web address is turned into a clickable link.
        /// </summary>
        private void DrawNotCompatibleComponents(Button buttonNotCompatibleTitle, LinkLabel labelNotCompatible, Panel panelNotCompatible)
        {
            // The gradient is drawn into a small 64 by 64 bitmap and stretched over the panel.
            int panelSize = 64;
            Color topColor = Color.FromArgb(0xff, 0xff, 0xff);
            Color endColor = Color.FromArgb(0xdb, 0xdb, 0xdb);
            Bitmap panelBackgroundGradient = new Bitmap(panelSize, panelSize);
            for (int i = 0; i < panelBackgroundGradient.Size.Height; i++)
            {
                // Each row steps linearly from the top colour toward the end colour. Row 0 gives
                // 255; row 63 gives 255 + 63 × (−36 / 64) = 219.56, which the cast truncates to
                // 219, the end value.
                int red = (int)(topColor.R + (i * ((double)(endColor.R - topColor.R) / panelSize)));
                int green = (int)(topColor.G + (i * ((double)(endColor.G - topColor.G) / panelSize)));
                int blue = (int)(topColor.B + (i * ((double)(endColor.B - topColor.B) / panelSize)));

                for (int j = 0; j < panelBackgroundGradient.Size.Width; j++)
                {
                    // Every pixel in a row gets the same colour, so the gradient runs vertically
                    // only.
                    panelBackgroundGradient.SetPixel(j, i, Color.FromArgb(red, green, blue));
                }
            }

            panelNotCompatible.Size = new Size(500, 300);
            panelNotCompatible.BackgroundImage = panelBackgroundGradient;
            panelNotCompatible.BackgroundImageLayout = ImageLayout.Stretch;

            buttonNotCompatibleTitle.Anchor = AnchorStyles.None; 
            buttonNotCompatibleTitle.AutoSize = true;
            buttonNotCompatibleTitle.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            buttonNotCompatibleTitle.FlatAppearance.BorderSize = 0;
            buttonNotCompatibleTitle.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            buttonNotCompatibleTitle.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            buttonNotCompatibleTitle.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            buttonNotCompatibleTitle.Font = new Font("Microsoft Sans Serif", 24F, FontStyle.Regular, GraphicsUnit.Point,((byte)(0)));
            buttonNotCompatibleTitle.Text = Lang.GetString("ErrorMsg.Failed.NotCompatibleDeviceTitle");
            buttonNotCompatibleTitle.ForeColor = Color.Black;           
            buttonNotCompatibleTitle.BackColor = System.Drawing.Color.Transparent;
            buttonNotCompatibleTitle.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            buttonNotCompatibleTitle.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // The title icon is fetched from the current skin by its resource key.
            buttonNotCompatibleTitle.Image = SkinLoader.GetBitmap("PNG10012");
            buttonNotCompatibleTitle.Location = new Point(20, 0);

            panelNotCompatible.Controls.Add(buttonNotCompatibleTitle);

            // The message must contain the prefix followed later by a space. If the prefix starts
            // at index 4 and the next space is at index 12, the link is the 8 characters from 4 to
            // 11. Without the prefix, start is −1 and IndexOf throws.
            string message = Lang.GetString("ErrorMsg.Failed.NotCompatibleDevice");
            int start = message.IndexOf("http://");
            int end   = message.IndexOf(" ", start);
            string link = message.Substring(start, end - start);

            labelNotCompatible.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            // The text is fetched again, and the LinkArea indexes come from the first fetch, so
            // both fetches must return the same string.
            labelNotCompatible.Text = Lang.GetString("ErrorMsg.Failed.NotCompatibleDevice");
            labelNotCompatible.LinkArea = new LinkArea(start, end - start);
            // Setting LinkArea leaves exactly one link in Links, so index 0 exists; the link text
            // is stored there for OpenLink.
            labelNotCompatible.Links[0].LinkData = link;
            labelNotCompatible.Font = new Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point,((byte)(0)));
            labelNotCompatible.ForeColor = Color.Black;
            labelNotCompatible.BackColor = System.Drawing.Color.Transparent;
            labelNotCompatible.AutoSize = false;
            labelNotCompatible.TextAlign = ContentAlignment.TopCenter;
            labelNotCompatible.Location = new Point(0, 75);
            labelNotCompatible.Size = new Size(500, 110);

            // Detaching before attaching keeps exactly one handler even though SetPanelsHidden
            // rebuilds the overlay many times.
            labelNotCompatible.LinkClicked -= OpenLink;
            labelNotCompatible.LinkClicked += OpenLink;

            panelNotCompatible.Controls.Add(labelNotCompatible);
            // Docking to fill makes the overlay cover the whole content panel regardless of the
            // size set earlier.
            panelNotCompatible.Dock = DockStyle.Fill;
            panelNotCompatible.BringToFront();
        }

        /// <summary>
        /// Passes the link text stored on the clicked link to Process.Start, which opens it with
        /// the system's handler for that address.
        /// </summary>
        void OpenLink(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(e.Link.LinkData.ToString());
        }

        /// <summary>
        /// Passing true shows the progress bars in both offline views. Any exception is swallowed,
        /// so a failure in one call skips the ones after it.
        /// </summary>
        public void SetOnlineStatus(bool onlineState)
        {
            try
            {
                m_statusPanel.SetOnlineStatus(onlineState);
                m_homePanel.HomeOfflinePanel.SetProgressBarVisible(onlineState);
                m_catalogsPanel.CatalogsOfflinePanel.SetProgressBarVisible(onlineState);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Each Fire method raises its event synchronously; exceptions from subscribers propagate
        /// to the caller, except in FireDownloadEvent.
        /// </summary>
        public void FireUICommandReceivedEvent(CommandItem cmdItem)
        {
            if (UICommandReceivedEvent != null)
                UICommandReceivedEvent(cmdItem);
        }

        public void FireEngineCommandReceivedEvent(CommandItem cmdItem, IEngine engine, ISettings settings)
        {
            if (EngineCommandReceivedEvent != null)
                EngineCommandReceivedEvent(cmdItem, engine, settings);
        }

        /// <summary>
        /// Exceptions from any download subscriber are swallowed here.
        /// </summary>
        public void FireDownloadEvent(IProgressMonitor download)
        {
            try
            {
                if (DownloadEvent != null)
                    DownloadEvent(download);
            }
            catch (Exception ) {  }
        }

        public void FireActiveDeviceChangingEvent(IDevice activeDevice)
        {
            if (ActiveDeviceChangingEvent != null)
                ActiveDeviceChangingEvent(this, activeDevice);
        }

        public void FireNonCompatibleDeviceEvent()
        {
            if (NonCompatibleDeviceEvent != null)
                NonCompatibleDeviceEvent(this);
        }

        public void FireGoToOnline(SkinNodeGroup tree)
        {
            if (GoToOnlineEvent != null)
                GoToOnlineEvent(tree);
        }

        public void FirePurchaseSelectedEvent(object sender, PurchaseOption selectedOption)
        {
            if (PurchaseSelectedEvent != null)
                PurchaseSelectedEvent(sender, selectedOption);
        }

        /// <summary>
        /// Builds the window in a fixed order: base setup, menu, then panels. It always returns
        /// Succeeded.
        /// </summary>
        protected AldavoError Initialize()
        {
            AldavoError err = AldavoError.Succeeded;

            //initalize the base first, to make sure m_engine is initialized
            base.Initialize(m_engine, m_skinLoader);

            m_bClosing = false;
            // The skin name and the skins subfolder share the same literal.
            m_currentSkinName = "Skins";
            this.SetStyle(ControlStyles.ResizeRedraw, true);

            // The trailing separator lets callers append a file name directly.
            m_skinPath = Path.Combine(m_settings.ApplicationFolder, "Skins") + Path.DirectorySeparatorChar;

            //initialize menu
            InitializeMenu();

            //initialize other panels
            InitializePanels();

            // Balances the SuspendLayout that InitializeMenu applies to the form after adding the
            // menu, then lays out the menu and the panels in one pass.
            this.ResumeLayout(false);
            this.PerformLayout();

            // Replaces the placeholder title set by InitializeComponent.
            this.Text = "Nokia Download!";

            //create notification handler
            m_notificationHandler = new NotificationHandler(this);

            SetStatusBarVisible(true);

            // The help file is chosen by language code, so each language needs its own .chm in the
            // help folder; F1 opens its table of contents.
            HelpProvider helpProvider = new HelpProvider();
            helpProvider.SetShowHelp(this, true);
            string helpFilePath = Path.Combine(Folders.GetHelpFolder(), "Download_For_PC_" + Settings.Language + ".chm");
            helpProvider.HelpNamespace = helpFilePath;
            helpProvider.SetHelpNavigator(this, HelpNavigator.TableOfContents);

            return err;
        }

        #region Events Handling
            
        /// <summary>
        /// With ShutdownEnabled false, every close is cancelled silently. Otherwise the user
        /// confirms, unless DirectShutdown skips the dialog; on exit the engine is told to quit and
        /// the instance count is decremented.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (!ShutdownEnabled)
            {
                e.Cancel = true;
                return;
            }

            LocalizationProvider lp = Lang;

            // The dialog object is always constructed, but ShowDialog is skipped when
            // DirectShutdown is true because the || short-circuits.
            ConfirmationDlg cfmDlg = new ConfirmationDlg(this, lp.GetString("MessageBox.Exit"), "Nokia Download!");
            // The flag spans exactly the modal dialog, which is the only time WndProc drops close
            // messages.
            m_exitQuestionShown = true;
            bool exit = DirectShutdown == true || DialogResult.OK == cfmDlg.ShowDialog();
            m_exitQuestionShown = false;
            if (exit)
            {
                // Setting IsClosing first makes OnEngineEvent stop relaying engine commands while
                // the quit command is processed.
                this.IsClosing = true;

                // engine related stuff for closing
                EngineInstance.EnqueueCommand(new CommandItem(ECommandNumber.EQuitApplicationCmd));   
                Win32API.DecInstanceCount();
            }
            else
            {
                // A declined exit resets IsClosing and cancels the close, so the window stays
                // open.
                this.IsClosing = false;
                e.Cancel = true;
            }

            // Calls the base OnClosing with the same arguments, so its handlers see the cancel
            // decision made above.
            base.OnClosing(e);
        }

        protected override void WndProc(ref Message m)
        {
            // a close while the exit question is up is dropped (under Mono, one that comes as the question's loop
            // ends would dispose the window without asking, and the UI's thread would stay in its message loop)
            if (m.Msg == 0x0010 && m_exitQuestionShown) // WM_CLOSE
                return;
            // Every other message, and any close outside the exit question, goes through the base
            // skinned window procedure.
            base.WndProc(ref m);
        }

        /// <summary>
        /// Decides whether the active device must be marked incompatible. A missing configuration
        /// or action list marks it at once. A client update action prompts the user to update
        /// instead, and a declined prompt leaves validity unchanged.
        /// </summary>
        private void HandleCatalogsCompatibilityCheck(ConfigurationResponse config)
        {
            bool changeCatalogsAndDevicesValidity = false;
            
            if (config == null || config.ActionRequest == null)
            {
                changeCatalogsAndDevicesValidity = true;
            }
            else
            {
                bool updateRequired = false; 
                // After the loop, action holds the matching entry when one was found, because the
                // loop breaks on it.
                Action action = null;

                foreach (KeyValuePair<string, Action> item in config.ActionRequest)
                {
                    action = item.Value;

                    // The comparisons are case-sensitive: only a Target of exactly "client" with a
                    // Type of exactly "update" counts.
                    if (!String.IsNullOrEmpty(action.Target) && !String.IsNullOrEmpty(action.Type) && action.Target.Equals("client") && action.Type.Equals("update"))
                    {
                        updateRequired = true;
                        break;
                    }
                }
                if (updateRequired)
                {
                    LocalizationProvider lp = Lang;
                    ConfirmationDlg cmfDlg = new ConfirmationDlg(this, lp.GetString("MessageBox.DownloadMobileClient"), "Nokia Download!");
                    if (DialogResult.OK == cmfDlg.ShowDialog())
                    {                        
                        // The command carries the update action and a display name that has the
                        // action's version formatted into the localized template.
                        CommandItem cmdItem = new CommandItem(ECommandNumber.EDownloadClientUpdateAndReconnectCmd);
                        cmdItem.Object = action;
                        cmdItem.Object2 = String.Format(Lang.GetString("ClientName.Mobile.WithVersion"), action.UpdateDetails.Version);;
                        m_engine.EnqueueCommand(cmdItem);
                    }
                }
                else
                {
                    // A configuration with actions but no client update also marks the device
                    // incompatible.
                    changeCatalogsAndDevicesValidity = true;
                }
            }

            if (changeCatalogsAndDevicesValidity)
            {
                m_activeDevice.DeviceValidity = EDeviceValidity.EDeviceIncompatible;
            }
        }

        /// <summary>
        /// Handles the EGetCatalogItems result. Unless the engine is backing off, the
        /// compatibility-check path or the server messages run first; then the configuration's
        /// theme URI and its actions are processed.
        /// </summary>
        private void OnGetCatalogs(CommandItem cmdItem)
        {
            ConfigurationResponse  config = cmdItem.Object as ConfigurationResponse;

            if (cmdItem.ErrorCode != AldavoError.BackingOffError)
            {
                // A non-null Object2 takes only the compatibility path and returns.
                // OnSetActiveDevice sets it to true on the request for activated devices, and the
                // check runs only while the device's file system is open.
                if (cmdItem.Object2 != null)
                {
                    if (m_activeDevice.IsFileSystemOpen)
                    {
                        HandleCatalogsCompatibilityCheck(config);
                    }
                    return;
                }

                // display messages from server
                try
                {
                    // Each server message is shown as its own modal dialog, one after another. An
                    // entry that is not a ServerMessage throws inside the try, and the remaining
                    // messages are skipped.
                    if (null != config.Messages && 0 < config.Messages.Count)
                    {
                        string text = null;

                        foreach (KeyValuePair<string, QueryRequest> item in config.Messages)
                        {
                            // take bodytext and ignore media items for now
                            text = ((ServerMessage)item.Value).BodyText.Value;
                            MessageDlg msgDlg = new MessageDlg(this, text, "Nokia Download!");
                            msgDlg.ShowDialog();
                        }
                    }
                }
                catch (Exception ) { }
            }

            // A null config, or one without client configuration, throws here; the catch turns
            // that into an error notification unless the engine is backing off.
            try
            {
                if (config.ClientConfiguration.PCClientConfiguration != null)
                {
                    Dictionary<string, string> pccClientConfig = config.ClientConfiguration.PCClientConfiguration.PCClientConfigurations;
                    string clientUri = null;
                    // A "deviceTheme" entry starts a theme download, or applies the theme straight
                    // away when it is already on disk.
                    if (pccClientConfig.TryGetValue("deviceTheme", out clientUri))
                    {
                        TriggerThemeDownloading(clientUri);
                    }
                }

                int actionCount = config.ActionRequest.Count;
                Action action = null;
                foreach (KeyValuePair<string, Action> item in config.ActionRequest)
                {
                    action = item.Value;

                    // process actions and push notification messages
                    if ("client".Equals(action.Target)) // device
                    {
                        ProcessClientAction(action);                        
                    }
                    else if ("pcclient".Equals(action.Target)) // pc
                    {
                        ProcessPCClientAction(action);
                    }                    
                }
            }
            catch (Exception )
            {

                // The error is queued as an ENotifyMessage for the engine to deliver rather than
                // shown directly.
                if (cmdItem.ErrorCode != AldavoError.BackingOffError)
                {
                    NotificationMessage msg     = new NotificationMessage();
                    msg.MessageType             = NotificationMessageType.NOTIFICATION_ERROR;
                    msg.Name                    = "Missing pc client info.";
                    msg.Description             = "Server is not a pc client compatible configuration server.";
                    CommandItem cmdItem2         = new CommandItem(ECommandNumber.ENotifyMessage);
                    cmdItem2.Object              = msg;

                    EngineInstance.EnqueueCommand(cmdItem2);
                }
            }
        }

        /// <summary>
        /// A missing or empty version counts as requiring an update. Otherwise the versions are
        /// compared numerically per component: current 1.2 against action 1.10 gives 2 &lt; 10, so
        /// the update is required. A malformed version string makes the Version constructor throw.
        /// </summary>
        private bool requiresUpdate(Action action, Version currentVersion)
        {
            if (action.UpdateDetails.Version == null || action.UpdateDetails.Version.Equals(string.Empty))
            {
                return true;
            }

            Version actionVersion = new Version(action.UpdateDetails.Version);
            return (currentVersion.CompareTo(actionVersion) < 0);
        }

        /// <summary>
        /// Only "update" actions are handled. When the device's mobile client version is older, a
        /// notification is queued whose command is the client-update-and-reconnect command,
        /// carrying the action and a versioned display name.
        /// </summary>
        private void ProcessClientAction(Action action)
        {
            switch (action.Type)
            {
                case "update":

                    // MobileClientVersion must parse as a Version, or this throws.
                    Version mobileClientVersion = new Version(m_activeDevice.MobileClientVersion);

                    if (!requiresUpdate(action, mobileClientVersion))
                    {
                        return;
                    }

                    string encodedClientUrl = HttpUtility.UrlEncode(action.UpdateDetails.Uri + "_" + action.UpdateDetails.Id);

                    LocalizationProvider lp = Lang;
                    NotificationMessage msg = new NotificationMessage();

                    msg.Name                = lp.GetString("Notification.ClientUpdate");
                    msg.MessageType         = NotificationMessageType.NOTIFICATION_INFORMATIVE;
                    msg.NotificationForum   = NotificationForum.ENotificationsList;

                    msg.CommandItem             = new CommandItem(ECommandNumber.EDownloadClientUpdateAndReconnectCmd);
                    msg.CommandItem.Object      = action;
                    msg.CommandItem.Object2     = String.Format(Lang.GetString("ClientName.Mobile.WithVersion"), action.UpdateDetails.Version);

                    CommandItem cmdItem         = new CommandItem(ECommandNumber.ENotifyMessage);
                    cmdItem.Object              = msg;

                    EngineInstance.EnqueueCommand(cmdItem);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Handles PC client updates. A forced update downloads straight away; a normal one needs
        /// AllowUpdate and is offered as a notification. Either way the installer goes to the temp
        /// folder, and its completion handler opens it.
        /// </summary>
        private void ProcessPCClientAction(Action action)
        {
            switch (action.Type)
            {
                case "update":

                    // Force bypasses the user's setting: Force false with AllowUpdate false
                    // returns here before the version check.
                    if (!action.Force && !m_settings.AllowUpdate)
                    {
                        return;
                    }

                    if (!requiresUpdate(action, m_settings.RunningVersion))
                    {                            
                        return;
                    }

                    string encodedClientUrl = HttpUtility.UrlEncode(action.UpdateDetails.Uri + "_" + action.UpdateDetails.Id);

                    LocalizationProvider lp = Lang;
                    // The second argument is the URL-encoded text of the URI, an underscore and
                    // the update id.
                    FileDownload fileDownload = new FileDownload(action.UpdateDetails.Uri, encodedClientUrl, this.EngineInstance, this.Settings, Folders.GetTempFolder(Settings) + Path.DirectorySeparatorChar);
                    fileDownload.Name = String.Format(Lang.GetString("ClientName.PC.WithVersion"), action.UpdateDetails.Version);

                    if (action.Force)
                    {
                        CommandItem downloadAndReconnectCmd = new CommandItem(ECommandNumber.EDownloadAndReconnectCmd);
                        // The forced path uses the force-specific completion handler, whose
                        // notification turns off the animation on success.
                        fileDownload.AddProgressCompletedListener(OnPCClientForceUpdateDownloadCompleted);
                        downloadAndReconnectCmd.Object = fileDownload;

                        EngineInstance.EnqueueCommand(downloadAndReconnectCmd);
                    }               
                    else
                    {
                        NotificationMessage msg             = new NotificationMessage();

                        msg.Name                            = lp.GetString("Notification.SoftwareUpdate");
                        msg.MessageType                     = NotificationMessageType.NOTIFICATION_INFORMATIVE;
                        msg.NotificationForum               = NotificationForum.ENotificationsList;

                        msg.CommandItem                     = new CommandItem(ECommandNumber.EDownloadAndReconnectCmd);
                        // The listener is attached now, so it fires whenever the notification's
                        // download command eventually runs.
                        fileDownload.AddProgressCompletedListener(OnPCClientUpdateDownloadCompleted);
                        msg.CommandItem.Object              = fileDownload;
                        
                        CommandItem ntyCmdItem              = new CommandItem(ECommandNumber.ENotifyMessage);
                        ntyCmdItem.Object                   = msg;

                        EngineInstance.EnqueueCommand(ntyCmdItem);
                    }

                    break;

                default:
                    break;
            }
        }
        
        /// <summary>
        /// Last device for which OnSetActiveDevice issued commands; reselecting it with a null
        /// Object2 is ignored.
        /// </summary>
        private IDevice m_previousDevice = null;

        public IDevice PreviousDevice
        {
            get { return m_previousDevice; }
            set { m_previousDevice = value; }
        }

        /// <summary>
        /// Applies a device selection. The skin reloads only when the device or model changes, or
        /// on the first call; then the panels are blanked and three commands are queued in order:
        /// catalog items, set active device, favorites.
        /// </summary>
        private void OnSetActiveDevice(CommandItem command)
        {
            // Ignores commands whose Object is missing or not an IDevice.
            if (command.Object == null || !(command.Object is IDevice)) return;

            IDevice device = (IDevice)command.Object;

            // Example: selecting a second device of the same model gives a changeUI of true
            // through the Equals test; reselecting the same device after the first call gives
            // false.
            bool changeUI = ((ActiveDevice == null) || (!(ActiveDevice.Equals(device))) || (!ActiveDevice.DeviceModel.Equals(device.DeviceModel)) || m_firstSkinChange);

            if (m_firstSkinChange)
                m_firstSkinChange = false;

            // The active device is updated even when the early return below is then taken.
            ActiveDevice = device;

            // A repeat of the previous device is ignored unless Object2 is set, which forces the
            // reload and the commands.
            if (ActiveDevice.Equals(m_previousDevice) && (command.Object2 == null)) 
                return;                

            m_previousDevice = device;

            if (changeUI)
            {            
                SkinLoader.LoadSkin(device.DeviceModel, null);
            }

            // Resets two of the content panels via their NavigateBlankDoc before data for the new
            // device arrives.
            NavigateBlankDoc();

            CommandItem cmdGetCatalogItems = new CommandItem(ECommandNumber.EGetCatalogItems);
            cmdGetCatalogItems.Object = device;
            if (device.DeviceValidity == EDeviceValidity.EActivated)
            {
                // Only activated devices mark the catalog request with Object2, which
                // OnGetCatalogs treats as the compatibility-check path.
                cmdGetCatalogItems.Object2 = true;
            }
            EngineInstance.EnqueueCommand(cmdGetCatalogItems);

            CommandItem cmdSetActiveDevice = new CommandItem(ECommandNumber.ESetActiveDevice);
            cmdSetActiveDevice.Object = device;
            EngineInstance.EnqueueCommand(cmdSetActiveDevice);

            CommandItem cmdGetFavorites = new CommandItem(ECommandNumber.EGetFavorites);
            cmdGetFavorites.Object = device;
            EngineInstance.EnqueueCommand(cmdGetFavorites);
        }

        private void NavigateBlankDoc()
        {
            m_homePanel.NavigateBlankDoc();
            m_myNokiaPanel.NavigateBlankDoc();
        }

        /// <summary>
        /// Recalculates all ten panels, including the status bar.
        /// </summary>
        private void UpdatePanels()
        {
            m_statusPanel.Recalculate();
            m_devicePanel.Recalculate();
            m_navigationPanel.Recalculate();
            m_notificationsPanel.Recalculate();
            m_downloadsPanel.Recalculate();
            m_homePanel.Recalculate();
            m_catalogsPanel.Recalculate();
            m_manualsPanel.Recalculate();
            m_myDownloadsPanel.Recalculate();
            m_myNokiaPanel.Recalculate();
        }

        /// <summary>
        /// Only the five content panels are hidden; the status, device, navigation, notifications
        /// and downloads panels stay visible.
        /// </summary>
        private void HidePanels()
        {
            m_homePanel.Visible = false;
            m_catalogsPanel.Visible = false;
            m_manualsPanel.Visible = false;
            m_myDownloadsPanel.Visible = false;
            m_myNokiaPanel.Visible = false;
        }

        #endregion Events Handling

        #region Initialize Components

        
        /// <summary>
        /// Adds the skinned menu and makes it the form's main menu strip. The form's SuspendLayout
        /// here is balanced by ResumeLayout in Initialize.
        /// </summary>
        private AldavoError InitializeMenu()
        {
            AldavoError err = AldavoError.Succeeded;

            int x = this.ClientRectangle.Location.X;
            int y = this.ClientRectangle.Location.Y;
            int width = this.ClientRectangle.Width;
            int height = this.ClientRectangle.Height;

            m_skinMenu = new SkinMenu(this);

            m_skinMenu.SuspendLayout();
            this.Controls.Add(m_skinMenu);
            this.SuspendLayout();

            this.MainMenuStrip = m_skinMenu;

            return err;
        }

        /// <summary>
        /// Creates the side panels and the content panels, initializes each one before adding it to
        /// Controls, then hooks the tree-complete events. It always returns Succeeded.
        /// </summary>
        private AldavoError InitializePanels()
        {
            AldavoError err = AldavoError.Succeeded;
            m_statusPanel = new SkinFormStatusbar(this);
            m_devicePanel = new DevicePanel(this);
            m_navigationPanel = new NavigationPanel(this);
            m_notificationsPanel = new NotificationsPanel(this);
            m_downloadsPanel = new DownloadsPanel(this);

            int x = 0;
            int y;
            int width;
            int height;

            int notificationPanelHeight = NotificationsPanel.Height;
            int menuHeight = SkinMenu.Height;

            int deviceListPanelWidth = DevicePanel.Width;

            int statusPanelHeight = 0;
            if (StatusPanel.Visible)
            {
                statusPanelHeight = StatusPanel.Height;
            }

            x = Location.X + deviceListPanelWidth;
            y = Location.Y + menuHeight;
            width = this.Width;
            height = this.Width;

            m_homePanel = new HomePanel(this);
            m_catalogsPanel = new CatalogsPanel(this);
            m_manualsPanel = new JalroTor.ManualsPanel.ManualsPanel(this);
            m_myDownloadsPanel = new MyDownloadsPanel(this);
            m_myNokiaPanel = new MyNokiaPanel(this);

            m_statusPanel.Initialize();
            m_devicePanel.Initialize();
            m_navigationPanel.Initialize();
            m_notificationsPanel.Initialize();
            m_downloadsPanel.Initialize();
            m_homePanel.Initialize();
            m_catalogsPanel.Initialize();
            m_manualsPanel.Initialize();
            m_myDownloadsPanel.Initialize();
            m_myNokiaPanel.Initialize();

            this.Controls.Add(m_statusPanel);
            this.Controls.Add(m_devicePanel);
            this.Controls.Add(m_navigationPanel);
            this.Controls.Add(m_notificationsPanel);
            this.Controls.Add(m_downloadsPanel);
            this.Controls.Add(m_homePanel);
            this.Controls.Add(m_catalogsPanel);
            this.Controls.Add(m_manualsPanel);
            this.Controls.Add(m_myDownloadsPanel);
            this.Controls.Add(m_myNokiaPanel);

            // Set only after every panel is added, so IsInstallationComplete signals that the
            // panel properties are usable.
            m_bInstallationComplete = true;

            // These subscriptions need the panels' tree views, so they come after the panels are
            // initialized.
            m_catalogsPanel.CatalogsTreeSubPanel.CatalogsTreeView.TreeConstructCompleteEvent += CatalogsTreeView_TreeConstructCompleteEvent;
            m_homePanel.HomeBGSubPanel.HomeBGSubPanelTree.TreeConstructCompleteEvent += HomeBGSubPanelTree_TreeConstructCompleteEvent;

            return err;
        }

        /// <summary>
        /// First completion in an online cycle marks the form online and fires GoToOnline; later
        /// ones are ignored until SetPanelsToOfflineState.
        /// </summary>
        private void HomeBGSubPanelTree_TreeConstructCompleteEvent(SkinNodeGroup tree)
        {
            if (m_homeTreeConstructed) return;

            m_homeTreeConstructed = true;
            m_bIsOnline = true;

            FireGoToOnline(tree);
        }

        /// <summary>
        /// Like the home handler, and it also re-enables the device list that
        /// SetPanelsToOfflineState disabled.
        /// </summary>
        private void CatalogsTreeView_TreeConstructCompleteEvent(SkinNodeGroup tree)
        {
            if (m_catalogsTreeConstructed) return;

            m_catalogsTreeConstructed = true;
            m_bIsOnline = true;

            m_devicePanel.DeviceList.Enabled = true;
            m_devicePanel.DeviceList.Invalidate();
            m_devicePanel.DeviceList.Update();

            FireGoToOnline(tree);
        }

        #endregion Initialize Components

        #region Event Receiving

        /// <summary>
        /// Dispatches UI commands by number; commands not listed are ignored. The casts are
        /// unchecked, so an item carrying the wrong object type throws back to the caller of
        /// FireUICommandReceivedEvent.
        /// </summary>
        private void OnCommandReceivedEvent(CommandItem cmdItem)
        {
            switch (cmdItem.CommandNumber)
            {
                case ECommandNumber.EPluginEvent:
                    // Plugin events are applied as device selections only when nothing has handled
                    // the response yet.
                    if (!cmdItem.ResponseHandled)
                        OnSetActiveDevice(cmdItem);
                    break;
                case ECommandNumber.EActiveDeviceChanged:
                    ActiveDevice = (IDevice)cmdItem.Object;
                    break;

                case ECommandNumber.EGetDevicePaths:
                    m_devicePaths = (Dictionary<string, string>)cmdItem.Object;
                    break;

                case ECommandNumber.EGetCatalogItems:
                    OnGetCatalogs(cmdItem);
                    break;

                case ECommandNumber.EDownloadCompleted:
                    FileDownload dl = (FileDownload)cmdItem.Object;
                    DownloadedContentFile fileContent = (DownloadedContentFile)cmdItem.Object2;

                    // A completed download is routed by content type; any other status goes to
                    // FileDownloadFailed with the status as a number.
                    if (dl.DownloadStatus == EDownloadStatus.EStatusCompleted)
                        OnDownloadedContentType(dl, fileContent);
                    else
                        FileDownloadFailed(dl, fileContent.Filename, (uint)dl.DownloadStatus);

                    break;

                case ECommandNumber.EMultipleFilesItemTransferCmd:
                    OnTransferDependency((List<PurchaseHistory>)cmdItem.Object2);
                    break;

                // Both commands share one path; the command number picks the dependency or
                // multiple-file handler when the download completed.
                case ECommandNumber.EMultipleFilesItemDownloaded:
                case ECommandNumber.EDependencyDownloaded:
                    PurchaseHistory phItem = (PurchaseHistory)cmdItem.Object;
                    FileDownload fd = (FileDownload)cmdItem.Object2;
                    if (fd.DownloadStatus == EDownloadStatus.EStatusCompleted)
                    {
                        if (ECommandNumber.EDependencyDownloaded == cmdItem.CommandNumber)
                            OnDependencyDownloaded(phItem);
                        else
                            OnMultipleFilesItemDownloaded(phItem);
                    }
                    else
                        FileDownloadFailed(fd, phItem.ItemName, (uint)fd.DownloadStatus);
                    break;

                case ECommandNumber.EMultipleFilesItemTransfer:
                    OnMultipleFilesItemTransfer((List<PurchaseHistory>)cmdItem.Object2);
                    break;
            }
        }

        #endregion Event Receiving

        #region Language Announcement

        private void m_localizationProvider_LanguageEvents(LocalizationProvider localizer)
        {
            //Not used at the moment!
        }

        #endregion Language Announcement

        #region Action handling

        private void OnClientUpdateDownloadCompletedMessage(NotificationMessage msg, Object sender, uint status, string fileName)
        {
            LocalizationProvider lp = Lang;
            msg.Name = "Nokia Download!";
            msg.Description = lp.GetString("MessageBox.UpdateClient");
            msg.NotificationForum = NotificationForum.NOTIFICATION_FORUM_DOWNLOADS;
            msg.MessageType = NotificationMessageType.NOTIFICATION_INFORMATIVE;
        }

        /// <summary>
        /// Composes the notification for a normal PC update download. A status of 0 gives the
        /// success text in the downloads forum; a cancel gives the cancelled text, and any other
        /// failure the download-failed text, both in the error forum.
        /// </summary>
        private void OnPCClientUpdateDownloadCompletedMessage(NotificationMessage msg, Object sender, uint status, string fileName)
        {
            LocalizationProvider lp = Lang;
            msg.Name = "Nokia Download!";
            msg.MessageType = NotificationMessageType.NOTIFICATION_INFORMATIVE;

            if (status == 0)
            {
                msg.Description = lp.GetString("MessageBox.UpdateSoftware");
                msg.NotificationForum = NotificationForum.NOTIFICATION_FORUM_DOWNLOADS;
            }
            else
            {
                if (status == (uint)EDownloadStatus.EStatusCancelled)
                    msg.Description = lp.GetString("Notification.DownloadCancelled");
                else
                    msg.Description = lp.GetString("ErrorMsg.Failed.Download");
                msg.NotificationForum = NotificationForum.NOTIFICATION_FORUM_ERROR;
            }
        }

        /// <summary>
        /// Runs only on status 0. It prepares a shell "open" of the downloaded installer from its
        /// own folder and attaches a quit command as Object2; on failure customAction stays null.
        /// </summary>
        private void OnPCClientUpdateDownloadCompletedAction(out CommandItem customAction, Control ctrl, Object sender, uint status, string fileName)
        {
            customAction = null;
            if (status != 0)
                return;

            ProcessStartInfo info = new ProcessStartInfo();
            info.CreateNoWindow = false;
            info.FileName = fileName;
            info.UseShellExecute = true;
            info.Verb = "open";
            info.WorkingDirectory = Path.GetDirectoryName(Path.GetFullPath(fileName));

            customAction = new CommandItem(ECommandNumber.OnOpenExternalFile);
            customAction.Object = info;
            
            CommandItem cmdItem = new CommandItem(ECommandNumber.EQuitApplicationCmd);
            
            //This will be executed in main thread.            
            customAction.Object2 = cmdItem;
        }

        /// <summary>
        /// Called when the download finishes. If the helper redirects the call, which it receives
        /// as this same method, this pass returns. Otherwise the message and action composers go to
        /// the helper, which builds the notification and follow-up command.
        /// </summary>
        private void OnPCClientUpdateDownloadCompleted(Object sender, uint status, string fileName)
        {
            if (ProgressMonitorUtil.CheckInvokeRequiredOnMonitorProcessCompletedCallback(
                    this, new ProgressCompletedHandler(OnPCClientUpdateDownloadCompleted), sender, status, fileName)
                )
                return;

            ProgressMonitorUtil.HandleOnMonitorProcessCompletedCallback(this, new ProgressMonitorUtil.ComposeDownloadCompletedNotifyMessage(OnPCClientUpdateDownloadCompletedMessage), new ProgressMonitorUtil.ComposeCustomActionOnDownloadComplete(OnPCClientUpdateDownloadCompletedAction), sender, status, fileName);
        }

        /// <summary>
        /// Same flow as the normal update, sharing the action composer but using the force-specific
        /// message composer.
        /// </summary>
        private void OnPCClientForceUpdateDownloadCompleted(Object sender, uint status, string fileName)
        {
            if (ProgressMonitorUtil.CheckInvokeRequiredOnMonitorProcessCompletedCallback(
                    this, new ProgressCompletedHandler(OnPCClientForceUpdateDownloadCompleted), sender, status, fileName)
                )
                return;

            ProgressMonitorUtil.HandleOnMonitorProcessCompletedCallback(this, new ProgressMonitorUtil.ComposeDownloadCompletedNotifyMessage(OnPCClientForceUpdateDownloadCompletedMessage), new ProgressMonitorUtil.ComposeCustomActionOnDownloadComplete(OnPCClientUpdateDownloadCompletedAction), sender, status, fileName);
        }

        /// <summary>
        /// Unlike the normal update composer, a forced update reports every failure, cancels
        /// included, with the generic download-failed text.
        /// </summary>
        private void OnPCClientForceUpdateDownloadCompletedMessage(NotificationMessage msg, Object sender, uint status, string fileName)
        {
            LocalizationProvider lp = Lang;
            msg.Name = "Nokia Download!";
            msg.MessageType = NotificationMessageType.NOTIFICATION_INFORMATIVE;

            if (status == 0)
            {
                msg.Description = lp.GetString("MessageBox.UpdateSoftware");
                msg.NotificationForum = NotificationForum.NOTIFICATION_FORUM_NONE; // turn off the animation
            }
            else
            {
                msg.Description = lp.GetString("ErrorMsg.Failed.Download");
                msg.NotificationForum = NotificationForum.NOTIFICATION_FORUM_ERROR;
            }
        }

        /// <summary>
        /// Triggers the theme downloading if not found in local.
        /// </summary>
        /// <param name="themeUri">PC Client Uri to download new theme.</param>
        public void TriggerThemeDownloading(string themeUri)
        {
            // The target path is derived from the URI's file name and then renamed by
            // OnThemeRename. A URI ending in abc.zip for model X1 becomes X1_theme.zip in the
            // themes folder.
            string themeFolder = Folders.GetThemesFolder(Settings) + Path.DirectorySeparatorChar;
            string fileName = Path.GetFileName(themeUri);

            string filePath = themeFolder + fileName;
            OnThemeRename(null, ref filePath);

            // An existing file skips the download; the completion handler is called directly with
            // status 0 to apply the skin.
            if(File.Exists(filePath))
            {
                OnThemeDownloadCompleted(null, 0, filePath);
                return;
            }

            FileDownload dl = new FileDownload(themeUri, "", EngineInstance, Settings, themeFolder);
            dl.AddProgressCompletedListener(OnThemeDownloadCompleted);
            // The rename callback makes the downloader save under the same model-based name the
            // existence check used.
            dl.OnUserRenameFile = OnThemeRename;

            CommandItem cmdItem = new CommandItem(ECommandNumber.EDownloadAndReconnectCmd);
            cmdItem.Object = dl;
            m_engine.EnqueueCommand(cmdItem);
        }

        /// <summary>
        /// Handles rename requests before download started.
        /// </summary>
        /// <param name="download">File download object.</param>
        /// <param name="fileName">Proposed file path to store data.</param>
        /// <returns>true is callback is renamed, otherwise false</returns>
        private bool OnThemeRename(FileDownload download, ref string fileName)
        {
            bool isRenamed = false;
            string renamedFilePath = string.Empty;
            string fileDirectory = Path.GetDirectoryName(fileName);

            // Rename theme model_theme.zip
            renamedFilePath = Path.Combine(fileDirectory, ActiveDevice.DeviceModel + "_theme.zip");

            // Assigns and tests in one step: true, and fileName is replaced, only when the
            // computed path differs.
            if(isRenamed = !string.Equals(renamedFilePath, fileName))
            {
                fileName = renamedFilePath;
            }

            return isRenamed;
        }

        /// <summary>
        /// Ignores status and loads the skin only when the file name matches the current device's
        /// model, so a theme for a device deselected meanwhile is not applied.
        /// </summary>
        private void OnThemeDownloadCompleted(Object sender, uint status, string fileName)
        {
            if (ProgressMonitorUtil.CheckInvokeRequiredOnMonitorProcessCompletedCallback(this, new ProgressCompletedHandler(OnThemeDownloadCompleted), sender, status, fileName))
            {
                return;
            }

            string deviceModel = ActiveDevice.DeviceModel;

            if (Path.GetFileNameWithoutExtension(fileName).Equals(deviceModel + "_theme"))
            {
                SkinLoader.LoadSkin(deviceModel, null);
            }
        }

        private void OnExtractZipCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            string deviceModel = ActiveDevice.DeviceModel;

            if (e.Error != null) {
                return;
            }

            if (e.Cancelled)
            {
                return;
            }

            string fileName = (string)e.Result;

            if (Path.GetFileNameWithoutExtension(fileName).Equals(deviceModel + "_theme"))
            {
                SkinLoader.LoadSkin(deviceModel, null);
            }
        }

        private void OnExtractZipFile(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker bw = sender as BackgroundWorker;
            string pathToZip = (string)e.Argument;

            if (bw.CancellationPending)
            {
                e.Cancel = true;
                return;
            }

            string pathToUnzipTo = string.Empty;

            try
            {
                pathToUnzipTo = Path.Combine(Path.GetDirectoryName(pathToZip), Path.GetFileNameWithoutExtension(pathToZip));
                if (!Directory.Exists(pathToUnzipTo))
                {
                    Directory.CreateDirectory(pathToUnzipTo);
                    File.SetAttributes(pathToUnzipTo, FileAttributes.Hidden);
                }
            }
            catch (Exception )
            {
                bw.CancelAsync();
            }

            IntPtr archiveHandle = IntPtr.Zero;
            try
            {
                uint err = ZipLib.OpenArchive(ref archiveHandle, pathToZip);
                if (err == 0)
                {
                    err = ZipLib.ExtractAll(archiveHandle, pathToUnzipTo);
                }
            }
            finally
            {
                if (IntPtr.Zero != archiveHandle)
                {
                    ZipLib.CloseArchive(ref archiveHandle);
                }
            }

            e.Result = pathToZip;
        }

        /// <summary>
        /// Treats the command's Tag as a CatalogNode and ignores data; always returns Succeeded.
        /// </summary>
        public AldavoError StartDownload(CmdObject cmdObject, Object data)
        {
            CatalogNode node = (CatalogNode)cmdObject.Tag;

            StartDownload(node);

            return AldavoError.Succeeded;
        }

        /// <summary>
        /// Only queues EStartDownload for the node; the result is Succeeded whatever the engine
        /// later does.
        /// </summary>
        public AldavoError StartDownload(CatalogNode node)
        {
            CommandItem startDownloadCmd = new CommandItem(ECommandNumber.EStartDownload);
            startDownloadCmd.Object = node;

            m_engine.EnqueueCommand(startDownloadCmd);

            return AldavoError.Succeeded;
        }

        private EContentFilter DownloadContentType(CatalogNode node)
        {
            DataEntity entity = node.GetEntity();
            EContentFilter retval = EContentFilter.EMobileClient;
            foreach (KeyValuePair<string, Detail> kvp in entity.Details)
            {
                if (kvp.Value.Identifier.Equals("target"))
                {
                    switch (kvp.Value.Value)
                    {
                        case "PC":
                            retval = EContentFilter.EPCClient;
                            break;
                        case "terminal":
                            retval = EContentFilter.EMobileClient;
                            break;
                        case "services":
                            retval = EContentFilter.EServices;
                            break;
                        default:
                            break;
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Runs regardless of status. It prepares a shell "open" of the downloaded PC file and,
        /// when the sender is a FileDownload whose UserData is a PurchaseHistory, attaches that
        /// purchase's key as Object2; other UserData types make the cast throw.
        /// </summary>
        private void OnPCContentDownloadCompletedAction(out CommandItem customAction, Control ctrl, Object sender, uint status, string fileName)
        {
            ProcessStartInfo info   = new ProcessStartInfo();
            info.CreateNoWindow     = false;
            info.FileName           = fileName;
            info.UseShellExecute    = true;
            info.Verb               = "open";
            info.WorkingDirectory   = Path.GetDirectoryName(Path.GetFullPath(fileName));

            customAction            = new CommandItem(ECommandNumber.OnOpenExternalFile);
            customAction.Object     = info;

            if ((sender != null) && (sender is FileDownload))
            {
                PurchaseHistory ph = (PurchaseHistory)((FileDownload)sender).UserData;
                if (ph != null)
                {
                    customAction.Object2 = ph.Key;
                }
            }
        }

        /// <summary>
        /// The localized template receives just the file name, without its directory.
        /// </summary>
        private void OnPCContentDownloadCompletedMessage(NotificationMessage msg, Object sender, uint status, string fileName)
        {
            msg.Description = string.Format(Lang.GetString("MessageBox.LaunchPCContent"), Path.GetFileName(fileName));
            msg.MessageType = NotificationMessageType.NOTIFICATION_INFORMATIVE;
            msg.Name = "Nokia Download!";
            msg.NotificationForum = NotificationForum.NOTIFICATION_FORUM_DOWNLOADS;
        }

        private void OnMobileContentDownloadCompletedMessage(NotificationMessage msg, Object sender, uint status, string fileName) { }

        /// <summary>
        /// Transfers every listed purchase without asking, but only while the active device is
        /// connected and catalog-compatible; otherwise nothing happens.
        /// </summary>
        public AldavoError OnMultipleFilesItemTransfer(List<PurchaseHistory> phList)
        {
            AldavoError err = AldavoError.Succeeded;

            if (ActiveDevice.IsConnected && ActiveDevice.IsCatalogsCompatible)
            {
                foreach (PurchaseHistory ph in phList)
                {
                    HandleMultipleFilesItemTransfer(ph);
                }
            }

            return err;
        }

        /// <summary>
        /// OnMultipleFilesItemDownloaded
        /// </summary>
        /// <param name="ph"></param>
        /// <returns></returns>
        public AldavoError OnMultipleFilesItemDownloaded(PurchaseHistory ph)
        {
            AldavoError err = AldavoError.Succeeded;

            if ((EContentFilter.EMobileClient == ph.ContentFilter) &&
                ActiveDevice.IsConnected && ActiveDevice.IsCatalogsCompatible)
            {
                ConfirmationDlg cmfDlg = new ConfirmationDlg(this, String.Format(m_localizationProvider.GetString("MessageBox.CopyToDevice"), Path.GetFileName(ph.ItemName)), "Nokia Download!");
                if (DialogResult.OK == cmfDlg.ShowDialog())
                {
                    HandleMultipleFilesItemTransfer(ph);
                }
            }

            return err;
        }

        /// <summary>
        /// Queues one PC-to-device transfer per downloaded file. Send runs even when
        /// DownloadedPCFiles is null and nothing was added.
        /// </summary>
        private void HandleMultipleFilesItemTransfer(PurchaseHistory ph)
        {
            FileTransferManager transferManager = new FileTransferManager(this);
            if (ph.DownloadedPCFiles != null)
            {
                string targetLocation = string.Empty;
                for (int i = 0; i < ph.DownloadedPCFiles.Count; ++i)
                {
                    FileTransferInfo fti = new FileTransferInfo();
                    fti.Direction = EFileTransferDirection.EPCToDevice;
                    fti.SourceFile = ph.DownloadedPCFiles[i];
                    fti.UserData = ph.Key;
                    fti.Dependency = false;
                    fti.MIMEType = ph.MimeType;
                    fti.DeliveryMIME = ph.LockMime;
                    fti.RightsObjects = ph.GetRightsObjects();

                    // With three files, file 0 gets a location from TransferLocation and files 1
                    // and 2 copy that same location.
                    if (i == 0)
                    {
                        transferManager.TransferLocation(fti);
                        targetLocation = fti.TargetLocation;
                    }
                    else
                    {
                        // all files will be synchronized into the same directory
                        fti.TargetLocation = targetLocation;
                    }
                    transferManager.Add(fti);
                }
            }

            // send all available transfer requests
            transferManager.Send();
        }

        /// <summary>
        /// OnTransferDependency
        /// </summary>
        /// <param name="phList"></param>
        /// <returns></returns>
        public AldavoError OnTransferDependency(List<PurchaseHistory> phList)
        {
            AldavoError err = AldavoError.Succeeded;

            if (ActiveDevice.IsConnected && ActiveDevice.IsCatalogsCompatible)
            {
                foreach (PurchaseHistory ph in phList)
                {
                    HandleDependencyTransfer(ph);
                }
            }

            return err;
        }

        /// <summary>
        /// OnDependencyDownloaded
        /// </summary>
        /// <param name="ph"></param>
        /// <returns></returns>
        public AldavoError OnDependencyDownloaded(PurchaseHistory ph)
        {
            AldavoError err = AldavoError.Succeeded;

            if ((EContentFilter.EMobileClient == ph.ContentFilter) &&
                ActiveDevice.IsConnected && ActiveDevice.IsCatalogsCompatible)
            {
                ConfirmationDlg cmfDlg = new ConfirmationDlg(this, String.Format(m_localizationProvider.GetString("MessageBox.CopyToDevice"), Path.GetFileName(ph.ItemName)), "Nokia Download!");
                if (DialogResult.OK == cmfDlg.ShowDialog())
                {
                    HandleDependencyTransfer(ph);
                }
            }

            return err;
        }

        /// <summary>
        /// Queues the dependencies first, marked as dependencies, then the purchase's own files.
        /// Each file gets its own TransferLocation, and SetAsOption is applied after each one; all
        /// are sent in one batch.
        /// </summary>
        private void HandleDependencyTransfer(PurchaseHistory ph)
        {
            FileTransferManager transferManager = new FileTransferManager(this);
            if (ph.DownloadedDependencies != null)
            {
                foreach (string file in ph.DownloadedDependencies)
                {
                    FileTransferInfo fti = new FileTransferInfo();
                    fti.Direction = EFileTransferDirection.EPCToDevice;
                    fti.SourceFile = file;
                    fti.UserData = ph.Key;
                    fti.Dependency = true;
                    fti.MIMEType = ph.MimeType;
                    fti.DeliveryMIME = ph.LockMime;
                    fti.RightsObjects = ph.GetRightsObjects();
                    transferManager.TransferLocation(fti);
                    transferManager.SetAsOption();
                    transferManager.Add(fti);
                }
            }

            if (ph.DownloadedPCFiles != null)
            {
                FileTransferInfo fti;
                foreach (string file in ph.DownloadedPCFiles)
                {
                    fti = new FileTransferInfo();
                    fti.Direction = EFileTransferDirection.EPCToDevice;
                    fti.SourceFile = file;
                    fti.UserData = ph.Key;
                    fti.Dependency = false;
                    fti.MIMEType = ph.MimeType;
                    transferManager.TransferLocation(fti);
                    transferManager.SetAsOption();
                    transferManager.Add(fti);
                }
            }

            // send all available transfer requests
            transferManager.Send();
        }

        /// <summary>
        /// OnDownloadedContentType
        /// </summary>
        /// <param name="dl"></param>
        /// <param name="fileContent"></param>
        /// <returns></returns>
        public AldavoError OnDownloadedContentType(FileDownload dl, DownloadedContentFile fileContent)
        {
            AldavoError err = AldavoError.Succeeded;

            // UserData must hold a PurchaseHistory; the mobile branch dereferences ph, so a null
            // one throws there.
            PurchaseHistory ph = (PurchaseHistory)dl.UserData;
            if (EContentFilter.EMobileClient == fileContent.ContentType)
            {
                if (ActiveDevice.IsConnected && (ActiveDevice.IsCatalogsCompatible || ESpecialContent.EMobileClientUpdate == ph.SpecialContent))
                {
                    ConfirmationDlg cmfDlg = null;
                    // A client update gets the update prompt and sets DirectMobileClientUpdate;
                    // other content gets a copy-to-device prompt naming the file.
                    if (ESpecialContent.EMobileClientUpdate == ph.SpecialContent)
                    {
                        cmfDlg = new ConfirmationDlg(this, m_localizationProvider.GetString("MessageBox.UpdateClient"), "Nokia Download!");
                    }
                    else
                    {
                        cmfDlg = new ConfirmationDlg(this, String.Format(m_localizationProvider.GetString("MessageBox.CopyToDevice"), Path.GetFileName(fileContent.Filename)), "Nokia Download!");
                    }

                    if (DialogResult.OK == cmfDlg.ShowDialog())
                    {
                        FileTransferManager transferManager = new FileTransferManager(this);
                        FileTransferInfo fti = new FileTransferInfo();

                        if (ESpecialContent.EMobileClientUpdate == ph.SpecialContent)
                        {
                            fti.DirectMobileClientUpdate = true;
                        }

                        fti.Direction = EFileTransferDirection.EPCToDevice;
                        fti.SourceFile = fileContent.Filename;
                        fti.UserData = dl.UserData;
                        fti.ContentType = ph.ContentType;
                        fti.UserData2 = dl.UserData2;
                        fti.MIMEType = ph.MimeType;
                        fti.DeliveryMIME = ph.LockMime;
                        fti.RightsObjects = ph.GetRightsObjects();
                        transferManager.TransferLocation(fti);
                        transferManager.Add(fti);
                        transferManager.SetAsOption();
                        transferManager.Send();
                    }
                }
            }
            else
            {
                ProgressMonitorUtil.HandleOnMonitorProcessCompletedCallback(this, new ProgressMonitorUtil.ComposeDownloadCompletedNotifyMessage(OnPCContentDownloadCompletedMessage), new ProgressMonitorUtil.ComposeCustomActionOnDownloadComplete(OnPCContentDownloadCompletedAction), dl, (uint)dl.DownloadStatus, fileContent.Filename);
            }

            return err;
        }

        /// <summary>
        /// Delegate fired when invalid DownloadData
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="fileName"></param>
        /// <param name="status"></param>
        public void FileDownloadFailed(Object sender, string fileName, uint status)
        {
            MessageDlg errorDlg = null;
            ConfirmationDlg cfmDlg = null;
            FileDownload dl = sender as FileDownload;
            switch((EDownloadStatus)status)
            {
                case EDownloadStatus.EStatusCancelled:
                    errorDlg = new MessageDlg(this, Lang.GetString("Notification.DownloadCancelled"));
                    break;

                case EDownloadStatus.EStatusFailed:
                    break;

                case EDownloadStatus.EStatusLostNetwork:
                    errorDlg = new MessageDlg(this, Lang.GetString("ErrorMsg.InternetConnection"));
                    break;
        
                default:
                    break;
            }
            if(errorDlg != null)
                errorDlg.ShowDialog();

            string displayName = string.Empty;
            // Without a FileDownload name, the file name is URL-decoded and stripped to its last
            // part, so my%20app.jar becomes my app.jar.
            if(dl == null || string.IsNullOrEmpty(dl.Name))
            {
                displayName = HttpUtility.UrlDecode(fileName);
                displayName = Path.GetFileName(displayName);
            }
            else
            {
                displayName = dl.Name;
            }

            cfmDlg = new ConfirmationDlg(this, String.Format(Lang.GetString("MessageBox.DownloadAgain"), displayName), "Nokia Download!");
            if (DialogResult.OK == cfmDlg.ShowDialog())
            {
                // Navigate to My Downloads Panel
                m_navigationPanel.m_buttonsGroup.ActiveButtonChanged(this, ButtonId.EMyDownloads);
                // The navigation switch comes first, so the My Downloads panel is showing when its
                // history tab is activated.
                m_myDownloadsPanel.MyDownloadsSubPanel.TabHeader.TabControl.FireActiveButtonChanged(this, ButtonId.EDownloadHistoryTab);
            }
        }

        #endregion Action handling

        #endregion Methods
    }
}
