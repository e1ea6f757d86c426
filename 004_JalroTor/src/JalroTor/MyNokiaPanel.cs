using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Aldavo.Common;
using Aldavo.Common.Queueing;
using JalroTor;
using JalroTor.Properties;
using System.Web;

namespace JalroTor
{
    public class MyNokiaPanel : SkinPanel
    {
        MyNokiaBigSubPanel m_myNokiaSubPanel;
        private MainForm m_parent;
        List<string> m_currentCookies = new List<string>();

        public MyNokiaPanel(MainForm parent)
            : base(parent)
        {
            this.Name = "MyNokiaPanel";
            m_parent = parent;

            this.AutoScroll = false;

            m_skinOptions.SetSaveBehind(true);
            m_skinOptions.SetTransparent(false);
            SkinOptions.EnableGradient("COLOR4000", "COLOR4001");

            this.Visible = true;
        }

        public AldavoError Navigate(string url)
        {
            m_myNokiaSubPanel.WebBrowser.Navigate(url);

            return AldavoError.ALDAVO_ERROR_OK;
        }

        #region Navigate functions
        public void NavigateToMYNokia()
        {
            // The setting holds a URL-encoded address, so it is decoded before navigating.
            string url = HttpUtility.UrlDecode(m_parent.Settings.MyNokia);
            // Removing the handler before adding it keeps one subscription however often this
            // runs, so each page load enqueues only one cookie command.
            m_myNokiaSubPanel.WebBrowser.Navigated -= new WebBrowserNavigatedEventHandler(WebBrowser_Navigated);
            m_myNokiaSubPanel.WebBrowser.Navigated +=new WebBrowserNavigatedEventHandler(WebBrowser_Navigated);

            m_myNokiaSubPanel.WebBrowser.Navigate(url);
        }

        public void NavigateBlankDoc()
        {
            if (m_myNokiaSubPanel.WebBrowser != null &&
                m_myNokiaSubPanel.WebBrowser.Document != null)
            {
                m_myNokiaSubPanel.WebBrowser.Document.OpenNew(false);
                m_myNokiaSubPanel.WebBrowser.Document.Write(@"<html><body BGCOLOR=""white""></body></html>");
            }
        }
        
        #endregion

        protected override void Dispose(bool disposing)
        {
            // The sub-panel is null if Initialize never ran.
            if (disposing && m_myNokiaSubPanel != null)
            {
                m_myNokiaSubPanel.Dispose();
            }
            base.Dispose(disposing);
        }

        public override AldavoError Initialize()
        {
            AldavoError err = AldavoError.ALDAVO_ERROR_OK;

            m_myNokiaSubPanel = new MyNokiaBigSubPanel(this);
            m_myNokiaSubPanel.Initialize();
            // This writes the white page only if the browser already has a document; otherwise it
            // does nothing.
            NavigateBlankDoc();

            this.Controls.Add(m_myNokiaSubPanel);

            return err;
        }

        public override AldavoError Recalculate()
        {
            AldavoError err = AldavoError.ALDAVO_ERROR_OK;

            MainForm parent = GetMainForm();

            if (parent != null)
            {
                int top = parent.NotificationsPanel.Height;

                int menuTop = parent.SkinMenu.Height;
                int menuLeft = parent.DevicePanel.Width;
                int bottomPanelHeight = 0;

                if (parent.StatusPanel.Visible)
                {
                    bottomPanelHeight = parent.StatusPanel.Height;
                }

                // ClientRectangle.Location is (0,0) for a control, so this equals the device
                // panel's width.
                int left = this.ClientRectangle.Location.X + menuLeft;
                int topMenu = this.ClientRectangle.Location.Y + menuTop ;

                int width = parent.ClientRectangle.Width - left;
                // Example: client height 700, menu 30, notifications 40, visible status bar 20
                // gives 610.
                int height = parent.ClientRectangle.Height - topMenu - top - bottomPanelHeight;

                this.Location = new Point(left, topMenu);
                this.Width = width;
                this.Height = height;

                this.VerticalScroll.Visible = false;

                if( m_myNokiaSubPanel != null)
                    m_myNokiaSubPanel.Recalculate();
            }

            return err;
        }
        
        public override Bitmap GetParentBehind()
        {
            return m_parent.GetBehind();
        }

         void WebBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            // A null cookie string becomes empty, and an empty string enqueues nothing.
            string cookieString = HttpUtility.UrlDecode(m_myNokiaSubPanel.WebBrowser.Document.Cookie);

            if (cookieString == null)
            {
                cookieString = string.Empty;
            }

             if(!string.IsNullOrEmpty(cookieString))
             {
                 global::Common.CommandItem cmd = new global::Common.CommandItem(ECommandNumber.ALDAVO_COMMAND_SET_COOKIE);
                 global::Common.DataTypes.CookieSync.ALDAVOHttpCookie cookie = new global::Common.DataTypes.CookieSync.ALDAVOHttpCookie();
                 cookie.ESource = global::Common.DataTypes.CookieSync.ECookieSource.ECS_MyNokia;
                 cookie.CookieString = cookieString;
                 // Only the scheme and host are kept as the source; the path, query and port of
                 // the loaded page are dropped.
                 cookie.SourceUrl = e.Url.Scheme + "://" + e.Url.DnsSafeHost;

                 cmd.Object = cookie;

                 m_parent.EnqueueCommand(cmd);
             }
        }

         #region properties
             public List<string> CurrentCookies
             {
                 get { return m_currentCookies; }
                 set 
                 { 
                     m_currentCookies = value;

                     // Setting the list only reloads the site once a page with a body has loaded;
                     // otherwise the value is just stored. Initialize must have run first.
                     if (m_myNokiaSubPanel.WebBrowser.Document != null &&
                         m_myNokiaSubPanel.WebBrowser.Document.Body != null)
                     {
                         NavigateToMYNokia();
                     }
                 }
             }
             #endregion
    }     
}
