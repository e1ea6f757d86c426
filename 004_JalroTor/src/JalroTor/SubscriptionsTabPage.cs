/*
 * A tab page in the my-downloads panel that hosts a SubscriptionsListView. It starts hidden with a
 * vertical two-color gradient, and while hidden Recalculate does nothing. Once visible, it fills
 * the parent below the parent's header and then lays out the list view. Its behind bitmap is its
 * own background image when one is set, otherwise the parent's.
 */
using System.Windows.Forms;
using System.Drawing;
using Aldavo.Common;

namespace JalroTor
{
    public class SubscriptionsTabPage : SkinPanel
    {
        #region fields

        // MyDownloadsSubPanel class instance that contains this tab
        private MyDownloadsSubPanel m_parent;
        private SubscriptionsListView m_subscriptionsListView;

        #endregion fields

        #region methods

        /// <summary>
        /// Class constructor
        /// </summary>
        public SubscriptionsTabPage(MyDownloadsSubPanel parent)
            : base(parent.GetMainForm())
        {
            m_parent = parent;
            // InitializeMembers runs in the constructor, so the page is hidden and styled before
            // Initialize creates the list view.
            InitializeMembers();
        }

        public override AldavoError Initialize()
        {
            AldavoError err = 0;
            // The tab caption is a fixed English string, not a localized one.
            this.Text = "Subscriptions";

            m_subscriptionsListView = new SubscriptionsListView(this);
            m_subscriptionsListView.Initialize();
            this.Controls.Add(m_subscriptionsListView);

            return err;
        }

        public override Bitmap GetParentBehind()
        {
            return m_parent.GetBehind();
        }

        public override Bitmap GetBehind()
        {
            if (this.BackgroundImage != null)
            {
                // The cast assumes the background image is a Bitmap.
                return (Bitmap)this.BackgroundImage;
            }
            return m_parent.GetBehind();
        }

        public override AldavoError Recalculate()
        {
            AldavoError retVal = AldavoError.ENoError;

            // Hidden pages skip layout entirely, including the base pass, so the layout takes
            // effect only on a Recalculate after the page is shown.
            if (!this.Visible)
            {
                return AldavoError.ENoError;
            }

            if (m_parent != null)
            {
                Rectangle parentClientRect = m_parent.ClientRectangle;
                int x = m_parent.ClientRectangle.Left;
                // Example: a parent client area of 600 by 400 at the origin with a 30-pixel header
                // gives a location of (0, 30) and a size of 600 by 370.
                int y = m_parent.ClientRectangle.Top + m_parent.SkinOptions.HeaderHeight;
                int width = m_parent.ClientRectangle.Width;
                  int height = m_parent.ClientRectangle.Height - m_parent.SkinOptions.HeaderHeight;
                this.Location = new Point(x, y);
                this.Width = width;
                this.Height = height;



                if (m_subscriptionsListView != null)
                {
                    m_subscriptionsListView.Recalculate();
                }
            }

            base.Recalculate();

            return retVal;
        }
        protected override void InitializeMembers()
        {
            this.Dock = DockStyle.None;
            m_skinOptions.SetSaveBehind(true);
            m_skinOptions.SetTransparent(false);
            this.SkinOptions.EnableGradient("COLOR4002", "COLOR4003");
            this.SkinOptions.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.SkinOptions.GradientType = GradientType.ELinearTwoColors;
            this.SkinOptions.SetFontColor("COLOR5001");

            this.Visible = false;


        }

        #endregion methods

        #region properties
        public SubscriptionsListView SubscriptionsListView
        {
            get { return m_subscriptionsListView; }
            set { m_subscriptionsListView = value; }
        }

        #endregion properties
    }
}
