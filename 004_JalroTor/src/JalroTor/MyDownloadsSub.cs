using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using JalroTor;
using Common;
using Aldavo.Common;
using Aldavo.Common.DataTypes.PurchaseSync;

namespace JalroTor
{
    public class MyDownloadsSubPanel : SkinPanel
    {
        // parent panel
        public MyDownloadsPanel m_parent;
        private SkinTabControlHeader m_header = null;

        private MobileTabPage m_mobileTab = null;
        private PCTabPage m_pcTab = null;
        private HistoryTabPage m_historyTab = null;
        private SubscriptionsTabPage m_subscriptionsTab = null;

        private ListViewUpdater m_historyTabUpdater = null;
        private ListViewUpdater m_mobileTabUpdater = null;
        private ListViewUpdater m_pcTabUpdater = null;
        private ListViewUpdater m_historyTabUpdaterItem = null;
        private ListViewUpdater m_mobileTabUpdaterItem = null;
        private ListViewUpdater m_pcTabUpdaterItem = null;

        #region Public & protected Methods

        /// <summary>
        /// Constructor
        /// </summary>
        public MyDownloadsSubPanel(MyDownloadsPanel parent)
            : base(parent.GetMainForm())
        {
            m_parent = parent;
            InitializeMembers();
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~MyDownloadsSubPanel()
        {
            m_skinOptions.MainForm.Lang.LanguageEvents -= new LocalizationProvider.LanguageNotificationCallback(OnLanguageChange);
        }

        public AldavoError TabControl_activeTabPageChanged(ButtonId id)
        {
            Win32API.SetRedraw(this.Handle, 0);
            HideTabpages();

            switch(id)
            {
                case ButtonId.EMobileTab:
                    if (m_mobileTab != null)
                        m_mobileTab.Visible = true;
                    break;
                case ButtonId.EPCTab:
                    if (m_pcTab != null)
                        m_pcTab.Visible = true;
                    break;
                case ButtonId.EDownloadHistoryTab:
                    if (m_historyTab != null)
                        m_historyTab.Visible = true;
                    break;
                case ButtonId.EManageSubscriptionsTab:
                    m_subscriptionsTab.Visible = true;
                    break;
                default:
                    if (m_mobileTab != null)
                        m_mobileTab.Visible = true;
                    break;
            }
            Recalculate();

            Win32API.SetRedraw(this.Handle, 1);
            this.Invalidate(true);
            this.Update();
            
            return AldavoError.EOk;
        }

        public void UpdateLists(Dictionary<EContentFilter, List<HistoryData>> historyData)
        {
            m_pcTabUpdater.UpdateQueue(historyData);
            m_mobileTabUpdater.UpdateQueue(historyData);
            m_historyTabUpdater.UpdateQueue(historyData);
        }


        public void PurchaseHistoryItemUpdated(HistoryData historyData)
        {
            m_pcTabUpdaterItem.UpdateQueue(historyData);
            m_mobileTabUpdaterItem.UpdateQueue(historyData);
            m_historyTabUpdaterItem.UpdateQueue(historyData);
        }

        ///<summary>
        /// Updates UI localozations
        ///</summary>
        public void UpdateLocalizations(LocalizationProvider localizer)
        {
            m_header.Text = localizer.GetString("MyDownloadsPanel.Header");
        }

        public override AldavoError Initialize()
        {
            AldavoError err = AldavoError.EOk;

            m_skinOptions.LeftMarginal = 16;
            m_skinOptions.TopMarginal = 16;
            m_skinOptions.RightMarginal = 16;
            m_skinOptions.BottomMarginal = 16;

            m_header = new SkinTabControlHeader(this, "My Downloads");
            m_header.Initialize();
            m_header.SkinOptions.SetFontColor("COLOR7000");

            m_header.SkinOptions.StringAlignementVertical = StringAlignment.Near;
            m_header.SkinOptions.TextAdjustementVertical = 5;

            this.Controls.Add((Control)m_header);

            m_mobileTab = new MobileTabPage(this);
            m_mobileTab.Initialize();
            this.Controls.Add(m_mobileTab);

            m_pcTab = new PCTabPage(this);
            m_pcTab.Initialize();
            this.Controls.Add(m_pcTab);

            m_historyTab = new HistoryTabPage(this);
            m_historyTab.Initialize();
            this.Controls.Add(m_historyTab);

            m_subscriptionsTab = new SubscriptionsTabPage(this);
            m_subscriptionsTab.Initialize();
            this.Controls.Add(m_subscriptionsTab);

            m_header.TabControl.activeTabPageChanged += new ActiveTabPageChanged(TabControl_activeTabPageChanged);

            m_skinOptions.MainForm.Lang.LanguageEvents += new LocalizationProvider.LanguageNotificationCallback(OnLanguageChange);
            UpdateLocalizations(m_skinOptions.MainForm.Lang);

            m_skinOptions.MainForm.EngineCommandReceivedEvent += new MainForm.EngineCommandDispatchHandler(OnEngineEvent);

            m_historyTabUpdater = new ListViewUpdater(m_historyTab.HistoryListView, UpdateTypes.UT_BATCH);
            m_mobileTabUpdater = new ListViewUpdater(m_mobileTab.MobileTabPCSubPanel.MobilePCFolderListView, UpdateTypes.UT_BATCH);
            m_pcTabUpdater = new ListViewUpdater(m_pcTab.PCFolderListView, UpdateTypes.UT_BATCH);

            m_historyTabUpdaterItem = new ListViewUpdater(m_historyTab.HistoryListView, UpdateTypes.UT_ITEM);
            m_mobileTabUpdaterItem = new ListViewUpdater(m_mobileTab.MobileTabPCSubPanel.MobilePCFolderListView, UpdateTypes.UT_ITEM);
            m_pcTabUpdaterItem = new ListViewUpdater(m_pcTab.PCFolderListView, UpdateTypes.UT_ITEM);

            this.Controls.Add((Control)m_header);

            Recalculate();

            return err;
        }

        protected override void InitializeMembers()
        {
            BorderStyle = BorderStyle.None;

            this.SetStyle(System.Windows.Forms.ControlStyles.ResizeRedraw, true);
            Dock = DockStyle.None;

            m_skinOptions.SetSaveBehind(true);
            m_skinOptions.SetTransparent(false);
            m_skinOptions.EnableGradient("COLOR4002", "COLOR4003");
            m_skinOptions.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            m_skinOptions.GradientType = GradientType.ELinearTwoColors;
            m_skinOptions.SetFontColor("COLOR5001");

            Visible = true;
        }

        public override AldavoError Recalculate()
        {
            AldavoError err = AldavoError.EOk;

            if (!this.Visible)
            {
                return err;
            }

            SkinForm mainForm = GetMainForm();
            if (mainForm != null && m_parent != null)
            {
                Rectangle rectangle= m_parent.ClientRectangle;

                int x = rectangle.Left + 16;
                int y = rectangle.Top + 16;
                int width = rectangle.Width - 32;
                int height = rectangle.Height - 32;

                Location = new Point(x, y);

                if (m_skinOptions.HorScalingAllowed)
                {
                    Width = width;
                }
                if (m_skinOptions.VerScalingAllowed)
                {
                    Height = height;
                }

                if (m_header != null)
                {
                    m_header.Recalculate();
                }

                if (m_mobileTab != null)
                {
                    m_mobileTab.Recalculate();
                }

                if (m_pcTab != null)
                {
                    m_pcTab.Recalculate();
                }

                if (m_historyTab != null)
                {
                    m_historyTab.Recalculate();
                }
                if (m_subscriptionsTab != null)
                {
                    m_subscriptionsTab.Recalculate();
                }
            }

            return err;
        }

        public override Bitmap GetParentBehind()
        {
            return m_parent.GetBehind();
        }

        public override Bitmap GetBehind()
        {
            if (BackgroundImage != null)
            {
                return (Bitmap)BackgroundImage;
            }


            return m_parent.GetBehind();
        }

        /// <summary>
        /// Notification of engine event
        /// </summary>
        /// <param name="cmdItem"></param>
        private void OnEngineEvent(CommandItem cmdItem, IEngine engine, ISettings settings)
        {
            try
            {
                CommandDelegate cmdDel = new CommandDelegate(OnEngine);
                Invoke(cmdDel, new object[] { cmdItem , engine, settings});
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Check the last item in Download History.
        /// If item was added from S1, change active tab to Mobile Tab
        /// otherwise active tab is PC Tab
        /// </summary>
        /// <param name="cmdItem"></param>
        /// <param name="engine"></param>
        /// <param name="settings"></param>
        private void OnEngine(CommandItem cmdItem, IEngine engine, ISettings settings)
        {
            switch (cmdItem.CommandNumber)
            {
                case Aldavo.Common.Queueing.ECommandNumber.ESetHistory:  // cmdNumber
                    {
                        // the Manage button carries its row's key (Object holds the button's label)
                        VirtualItem row = m_historyTab.HistoryListView.ListViewItems.Find(item => ((HistoryData)item.DataTag).Key == (string)cmdItem.Object2);
                        if (row == null)
                            break;
                        HistoryData historyData = (HistoryData)row.DataTag;

                        if (historyData.ContentFilter == EContentFilter.ECF_S1)
                        {
                            m_header.TabControl.FireActiveButtonChanged(this, ButtonId.EMobileTab);
                        }
                        else
                        {
                            m_header.TabControl.FireActiveButtonChanged(this, ButtonId.EPCTab);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Notification of language change
        /// </summary>
        /// <param name="localizer"></param>
        private void OnLanguageChange(LocalizationProvider localizer)
        {
            UpdateLocalizations(localizer);
        }

        private void HideTabpages()
        {
            if (m_mobileTab != null)
                m_mobileTab.Visible = false;

            if (m_pcTab != null)
                m_pcTab.Visible = false;

            if (m_historyTab != null)
                m_historyTab.Visible = false;
            if (m_subscriptionsTab != null)
                m_subscriptionsTab.Visible = false;
        }

#endregion

        #region Getter methodst

        public MobileTabPage MobileTabPage { get { return m_mobileTab; } }
        public PCTabPage PCTabPage { get { return m_pcTab; } }
        public HistoryTabPage HistoryTabPage { get { return m_historyTab; } }
        public SubscriptionsTabPage SubscriptionsTabPage { get { return m_subscriptionsTab; } }
        public SkinTabControlHeader TabHeader { get { return this.m_header; } set { this.m_header = value; } }

        #endregion

    }

}
