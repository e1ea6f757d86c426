/*
 * Shows a skinned status panel, centred in its parent, while the application starts up offline. It
 * holds a header whose text follows startup progress, a banner image and an animated progress bar
 * that is hidden by default. The constructors subscribe to the main form's UI command event, but
 * the child controls are created only later, in Initialize, and the command handler and layout
 * code use them. Commands may arrive on any thread. They are marshalled onto the UI thread, and
 * each recognised command sets a localized header text and repaints at once.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Engine;
using Common;
using Aldavo.Common;
using Aldavo.Common.Queueing;

namespace JalroTor
{
	public class HomeOfflinePanel : SkinPanel
	{
		private BigSkinPanelHeader m_header;
		private HomePanelOfflineImage m_banner;
		private SkinProgressBar m_progress;
		public SkinPanel m_parent;

		/// <summary>
		/// Makes the panel visible without setting any geometry; Recalculate supplies location and
		/// size.
		/// </summary>
		public HomeOfflinePanel( SkinPanel parent ) : base( parent.GetMainForm() )
		{
			m_parent = parent;
			this.SetStyle( ControlStyles.ResizeRedraw, true );
			this.BorderStyle = BorderStyle.None;
			m_skinOptions.SetTransparent( true );
			m_skinOptions.SetSaveBehind( true );
			m_skinOptions.MainForm.UICommandReceivedEvent += new MainForm.CommandDispatchHandler(OnUIEvent);

			SkinOptions.EnableGradient( Color.FromArgb(255, 237,237,237), Color.FromArgb(255, 200, 200, 200));
			SkinOptions.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			SkinOptions.GradientType = GradientType.ELinearTwoColors;
			SkinOptions.SetFontColor("COLOR4009");
			this.Visible = true;
		}
		
		/// <summary>
		/// Applies explicit bounds instead of setting Visible; a later Recalculate moves the panel
		/// and, where scaling is allowed, resizes it.
		/// </summary>
		public HomeOfflinePanel( SkinPanel parent, int x, int y, int width, int height, bool statusBarVisible) : base( parent.GetMainForm() )
		{
			m_parent = parent;

			this.SetStyle( ControlStyles.ResizeRedraw, true );
			this.BorderStyle = BorderStyle.None;
			m_skinOptions.SetTransparent( true );
			m_skinOptions.SetSaveBehind( true );
			m_skinOptions.MainForm.UICommandReceivedEvent += new MainForm.CommandDispatchHandler(OnUIEvent);

			SkinOptions.EnableGradient( Color.FromArgb(255, 237,237,237), Color.FromArgb(255, 200, 200, 200));
			SkinOptions.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			SkinOptions.GradientType = GradientType.ELinearTwoColors;
			SkinOptions.SetFontColor("COLOR4009");
			this.Location = new System.Drawing.Point(x, y);
			this.Width = width;
			this.Height = height;
		}

		/// <summary>
		/// Detaches the command handler added in the constructors and the language handler added in
		/// Initialize.
		/// </summary>
		~HomeOfflinePanel()
		{
			m_skinOptions.MainForm.UICommandReceivedEvent -= new MainForm.CommandDispatchHandler(OnUIEvent);
			m_skinOptions.MainForm.Lang.LanguageEvents -= new LocalizationProvider.LanguageNotificationCallback(OnLanguageChange);
		}
		public override AldavoError Initialize()
		{
			AldavoError rv = AldavoError.NoError;

			{
				m_progress = new SkinProgressBar( this );
				m_progress.SkinOptions.DrawMode = DrawMode.ENormal;
				m_progress.SetProgressbarMode(SkinProgressBarMode.EAnimated);
				m_progress.SkinOptions.SetTransparent(true);

				m_progress.SkinOptions.SetBitmapIds( "PNG9021");
				m_progress.SkinOptions.EnableAnimation(new string[] { "PNG9022", "PNG9023", "PNG9024", "PNG9025" });
				m_progress.SkinOptions.FireSkinChanged();
				m_progress.Visible = false;
				this.Controls.Add(m_progress);
			
				// The literal text only shows until UpdateLocalizations replaces it a few lines
				// below.
				m_header = new BigSkinPanelHeader(this, "Initializing...");
				m_header.SkinOptions.DrawMode = DrawMode.ETile;
				m_header.SkinOptions.SetBitmapIds("PNG4006", "PNG4007", "PNG4008");
				m_header.SkinOptions.SetFontColor("COLOR4008");
				m_header.SkinOptions.FireSkinChanged();
				// Recorded so that Recalculate can size the panel as header height plus 310
				// pixels.
				m_skinOptions.HeaderHeight = m_header.Height;
				this.Controls.Add( m_header );
			}

			
			m_banner = new HomePanelOfflineImage( this );
			this.Controls.Add( m_banner );

			// Link to Localization
			this.m_skinOptions.MainForm.Lang.LanguageEvents += new LocalizationProvider.LanguageNotificationCallback( this.OnLanguageChange );
			this.UpdateLocalizations( this.m_skinOptions.MainForm.Lang );
			
			return( rv );
		}

		private void OnLanguageChange( LocalizationProvider localizer )
		{
			this.UpdateLocalizations( localizer );
		}

		public void UpdateLocalizations( LocalizationProvider localizer )
		{
			m_header.Text = localizer.GetString("HomePanel.Offline.Initializing");
		}

		private void OnUIEvent(CommandItem item)
		{
			try
			{
				// Invoke blocks the caller until the UI thread has run the handler. Any exception,
				// such as one raised when the control has no window handle, is swallowed, so that
				// command is simply dropped.
				this.Invoke(new MainForm.CommandDispatchHandler(OnUIEventInCurrentThread), new object[]{ item });
			}
			catch (Exception)
			{
			}
		}

		private void OnUIEventInCurrentThread(CommandItem item)
		{
			// Command numbers not listed here are ignored and leave the header unchanged.
			switch(item.CommandNumber)
			{
				case ECommandNumber.UI_UPDATE_DEVICES_STARTED:
					m_header.Text = "Collecting devices...";
					m_header.Text = this.m_skinOptions.MainForm.Lang.GetString("HomePanel.Offline.CollectingDevices");
					this.Invalidate();
					// Update paints at once rather than waiting for the message loop, so each
					// step's text appears immediately.
					this.Update();
					break;
				case ECommandNumber.UI_ACTIVATE_DEVICE_STARTED:
					m_header.Text = "Activating device...";
					m_header.Text = this.m_skinOptions.MainForm.Lang.GetString("HomePanel.Offline.ActivatingDevice");
					this.Invalidate();
					this.Update();
					break;
				case ECommandNumber.UI_ACTIVATE_DEVICE_FINISHED:
					// Only DeviceActivationFailed shows the failure text; any other error code
					// moves on to the connecting-server message.
					if(AldavoError.DeviceActivationFailed == item.ErrorCode)
					{
						m_header.Text = "Failed to receive active device!";
						m_header.Text = this.m_skinOptions.MainForm.Lang.GetString("HomePanel.Offline.Failed");
					}
					else
					{
						m_header.Text = "Connecting Server...";
						m_header.Text = this.m_skinOptions.MainForm.Lang.GetString("HomePanel.Offline.ConnectingServer");
					}
					this.Invalidate();
					this.Update();
					break;
				case ECommandNumber.UI_PROVIDER_SITES_STARTED:
					m_header.Text = "Contacting catalogs...";
					m_header.Text = this.m_skinOptions.MainForm.Lang.GetString("HomePanel.Offline.ContactingCatalogs");
					this.Invalidate();
					this.Update();
					break;
			}
		}

		public override AldavoError Recalculate()
		{
			AldavoError rv = AldavoError.NoError;
			SkinForm mainForm = GetMainForm();
			if(mainForm != null && m_parent != null)
			{
				System.Drawing.Rectangle bounds = m_parent.ClientRectangle;

				// Integer division centres the panel. For example, with a 1024x768 parent and a
				// 40-pixel header, h is 350, x is 512 - 305 = 207 and y is 384 - 175 = 209.
				int w = 611;
				int h = this.SkinOptions.HeaderHeight+310;
				int x = bounds.Width/2 - w/2;
				int y = bounds.Height/2 - h/2;
				
				this.Location = new System.Drawing.Point(x, y);
				if(this.SkinOptions.HorScalingAllowed)
				{
					this.Width = w;
				}
				if(this.SkinOptions.VerScalingAllowed)
				{
					this.Height = h;
				}
			
				// The base layout and the child layouts run only after this panel's location and
				// size are set.
				base.Recalculate();
				
				if(m_banner != null)
				{
					m_banner.Recalculate();
				}
				
				if(m_progress != null)
				{
					// Centres the bar using the fixed width w rather than the current width and
					// puts its bottom edge 25 pixels above the client bottom. For example, a
					// 200-pixel bar lands at x 205.
					m_progress.Recalculate(this.ClientRectangle.Left + w/2 - m_progress.Width/2, this.ClientRectangle.Bottom - m_progress.Height - 25, 0, 0);

				}
			}

			return( rv );
		}

		public override Bitmap GetParentBehind()
		{
			// Supplies the parent's saved background for this transparent, save-behind panel.
			return m_parent.GetBehind();
		}

		/// <summary>
		/// Does nothing before Initialize has created the bar; otherwise it changes visibility and
		/// re-runs the layout.
		/// </summary>
		public void SetProgressBarVisible(bool visible)
		{
			if(m_progress != null)
			{
				m_progress.Visible = visible;
				this.Recalculate();
			}
		}

		/// <summary>
		/// Keeps the progress animation running only while the panel is visible.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if(this.Visible)
			{
				m_progress.SkinOptions.StartAnimation();
			}
			else
			{
				m_progress.SkinOptions.StopAnimation();
			}
		}
	}
}
