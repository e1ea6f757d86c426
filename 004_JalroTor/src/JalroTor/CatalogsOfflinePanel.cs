/*
 * Shows a centered, gradient-filled panel with a header, an icon-and-text banner and a hidden
 * animated progress bar while catalog content is unavailable. A constructor only sets up skinning.
 * Initialize must run next to create the child controls and subscribe to language changes.
 * Recalculate then centers the panel in its parent's client area and places the children. The
 * progress bar animates only while this panel is visible, SetProgressBarVisible shows or hides it
 * and re-runs the layout, and the finalizer removes the language subscription that Initialize
 * added.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Resources;

using Aldavo.Common;
using Aldavo.Common.DataTypes.Configuration10;
using Aldavo.Common.DataTypes.Preminet20;

using Common;

namespace JalroTor
{
    public class CatalogsOfflinePanel : SkinPanel
    {
        /// <summary>
        /// Created in Initialize; Recalculate lays it out only once it is non-null.
        /// </summary>
        private CatalogsPanelOfflineImage m_banner; // Banner panel containing the icon and text field..
        /// <summary>
        /// Created hidden in Initialize and positioned by Recalculate near the bottom center of the
        /// panel.
        /// </summary>
        private SkinProgressBar m_progress;
        /// <summary>
        /// Container this panel centers itself in, and whose saved background GetParentBehind
        /// returns.
        /// </summary>
        public SkinPanel m_parent;

        // Constructor
        public CatalogsOfflinePanel(SkinPanel parent)
            : base(parent.GetMainForm())
        {
            m_parent = parent;
            BorderStyle = BorderStyle.None;

            // Repaints the whole surface on every resize so the size-dependent gradient is
            // redrawn.
            SetStyle(ControlStyles.ResizeRedraw, true);

            Dock = DockStyle.None;
			m_skinOptions.SetTransparent(true);
            m_skinOptions.SetSaveBehind(true);

			// Vertical two-color gradient from light gray (237) at the top to a darker gray (200)
			// at the bottom.
			SkinOptions.EnableGradient(Color.FromArgb(255, 237, 237, 237), Color.FromArgb(255, 200, 200, 200));
            SkinOptions.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            SkinOptions.GradientType = GradientType.ELinearTwoColors;
            SkinOptions.SetFontColor("COLOR5003");
            Visible = true;
        }

        // Constructor 2
        public CatalogsOfflinePanel(SkinPanel parent, int x, int y, int width, int height, bool statusBarVisible)
            : base(parent.GetMainForm())
        {
            m_parent = parent;
            BorderStyle = BorderStyle.None;

            SetStyle(ControlStyles.ResizeRedraw, true);

            Dock = DockStyle.None;
            m_skinOptions.SetTransparent(true);
            m_skinOptions.SetSaveBehind(true);

            SkinOptions.EnableGradient(Color.FromArgb(255, 237, 237, 237), Color.FromArgb(255, 200, 200, 200));
            SkinOptions.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            SkinOptions.GradientType = GradientType.ELinearTwoColors;
            SkinOptions.SetFontColor("COLOR5003");

            // Unlike the first constructor, this one takes explicit bounds and does not set
            // Visible.
            Location = new Point(x, y);
            Width = width;
            Height = height;
        }

        /// <summary>
        /// Removes the OnLanguageChange handler that Initialize subscribed, so the localization
        /// provider stops calling into this panel.
        /// </summary>
        ~CatalogsOfflinePanel()
        {
            m_skinOptions.MainForm.Lang.LanguageEvents -= new LocalizationProvider.LanguageNotificationCallback(OnLanguageChange);
        }

        public override AldavoError Initialize()
        {
            AldavoError err = AldavoError.ALDAVO_NO_ERROR;

            //
            // Here we create the objects we want to draw
            // We create anything that composes the panel. e.g. top bar, panel banner, button with given bitmaps...
            // 

            // Create progress bar
            m_progress = new SkinProgressBar(this);
            m_progress.SkinOptions.DrawMode = DrawMode.ENormal;
			m_progress.SetProgressbarMode(SkinProgressBarMode.EAnimated);
            m_progress.SkinOptions.SetTransparent(true);
            
			// Static bitmap id first, then four frames that the animation cycles through once
			// OnVisibleChanged starts it.
			m_progress.SkinOptions.SetBitmapIds("PNG9021");
			
			String[] pngnamesAnimated = { "PNG9022", "PNG9023", "PNG9024", "PNG9025" };
			
			m_progress.SkinOptions.EnableAnimation(pngnamesAnimated);
			m_progress.SkinOptions.FireSkinChanged();
			// Starts hidden; SetProgressBarVisible reveals it.
			m_progress.Visible = false;

			Controls.Add(m_progress);

			// Create top bar
			m_panelHeader = new BigSkinPanelHeader(this, "Fetching content");
			m_panelHeader.SkinOptions.DrawMode = DrawMode.ETile;
			m_panelHeader.SkinOptions.SetBitmapIds("PNG5004", "PNG5005", "PNG5006");
			m_panelHeader.SkinOptions.SetFontColor("COLOR5002");
			m_panelHeader.SkinOptions.FireSkinChanged();

			// Recalculate adds 310 to this height, so it must be stored before the first layout.
			m_skinOptions.HeaderHeight = m_panelHeader.Height;
			Controls.Add(m_panelHeader);

			// Create panel icon and text label
			m_banner = new CatalogsPanelOfflineImage(this);
			Controls.Add(m_banner);

            // Subscribe, then apply the current language at once so the placeholder header text is
            // replaced before first display.
            m_skinOptions.MainForm.Lang.LanguageEvents += new LocalizationProvider.LanguageNotificationCallback(OnLanguageChange);
            UpdateLocalizations(m_skinOptions.MainForm.Lang);

            return err;
		}

        private void OnLanguageChange(LocalizationProvider localizer)
        {
            UpdateLocalizations(localizer);
        }

        /// <summary>
        /// Writes to m_panelHeader, so it only works after Initialize has created it.
        /// </summary>
        public void UpdateLocalizations(LocalizationProvider localizer)
        {
            m_panelHeader.Text = localizer.GetString("CatalogsPanel.Offline.Header");
        }

		public override AldavoError Recalculate()
		{
			AldavoError err = AldavoError.ALDAVO_NO_ERROR;
			
			SkinForm skinForm = GetMainForm();
			if (skinForm != null)
			{
				if (m_parent != null)
				{
					// Set container size and position.
					Rectangle parentWorkArea = m_parent.ClientRectangle;

					// Fixed 611 px wide and header height plus 310 tall, centered with integer
					// division: in a 1000x700 parent with a 40 px header, height is 350, left
					// 500-305=195, top 350-175=175. A parent smaller than the panel gives negative
					// offsets.
					int width = 611;
					int height = m_skinOptions.HeaderHeight + 310;
					int left = (parentWorkArea.Width / 2) - (width / 2);
					int top = (parentWorkArea.Height / 2) - (height / 2);

					Location = new Point(left, top);
					// Size is applied only on the axes SkinOptions allows to scale; the location
					// is set either way.
					if (SkinOptions.HorScalingAllowed)
					{
						Width = width;
					}
					if (SkinOptions.VerScalingAllowed)
					{
						Height = height;
					}

					// Recalcultate elements in panel.
                    base.Recalculate();
                    if (m_banner != null)
                    {
                        m_banner.Recalculate();
                    }
                    if (m_progress != null)
                    {
                        // Centered on the fixed 611 px width rather than the actual Width, with
                        // its bottom 25 px above the client bottom; e.g. a 200 px wide bar lands
                        // at x = 305-100 = 205.
                        m_progress.Recalculate((ClientRectangle.Left + width / 2) - m_progress.Width / 2, (ClientRectangle.Bottom - m_progress.Height) - (25), 0, 0);
                    }
                }
			}

			return err;
		}

		// Animate indetermined progress bar
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);

			// Animation follows the panel's own visibility, not the progress bar's, so it keeps
			// running while the bar itself is hidden.
			if (Visible)
			{
				m_progress.SkinOptions.StartAnimation();
			}
			else
			{
				m_progress.SkinOptions.StopAnimation();
			}
		}

		public override Bitmap GetParentBehind()
		{
			return m_parent.GetBehind();
		}

		/// <summary>
		/// Has no effect before Initialize; otherwise re-runs Recalculate so the bar is placed for
		/// the current size.
		/// </summary>
		public void SetProgressBarVisible(bool visible)
		{
			if (m_progress != null)
			{
				m_progress.Visible = visible;
				Recalculate();
			}
		}

    }
}
