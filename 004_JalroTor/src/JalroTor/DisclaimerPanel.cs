/*
 * Lays out and runs the disclaimer dialog's content: Accept and Decline buttons, a read-only text
 * box and an optional title. With a catalog node, the title and body come from the disclaimer on
 * the node's entity, and each is created only if present. Without a node, an empty text box is
 * made for SetText to fill, and the panel counts as a first-time disclaimer. Accept sets the
 * dialog result to OK and, for a first-time disclaimer, also calls the dialog's SaveSettings;
 * Decline sets Cancel. Labels follow language changes, and the layout is redone whenever the panel
 * is shown.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Aldavo.Common;
using Aldavo.Common.DataTypes.Preminet20;


namespace JalroTor
{
	/// <summary>
	/// DisclaimerPanel is main panel that is shown in Disclaimer .net dialog.
	/// </summary>
	public class DisclaimerPanel : SkinPanel
	{

		private SkinButton m_buttonAccept;
        private SkinButton m_buttonDecline;
		private RichTextBox m_disclaimerText;
        private SkinTextPanel m_disclaimerTitle;
        private DisclaimerDlg m_parent;
        private CatalogNode m_node;
	    /// <summary>
	    /// Only the node-less constructor sets this to true, and it decides whether Accept saves
	    /// the dialog's settings.
	    /// </summary>
	    private bool m_isFirstTimedisclaimer;

        public DisclaimerPanel(DisclaimerDlg parent, CatalogNode node) : base(parent.m_parent)
        {
            m_parent = parent;
            m_node = node;

            m_skinOptions.SetSaveBehind(true);
            m_skinOptions.SetTransparent(false);
			m_skinOptions.IsSolidColorUsed = true;
        }

        public DisclaimerPanel(DisclaimerDlg parent) : base(parent.m_parent)
        {
            m_parent = parent;
            
            m_skinOptions.SetSaveBehind(true);
            m_skinOptions.SetTransparent(false);
            m_skinOptions.IsSolidColorUsed = true;
            m_isFirstTimedisclaimer = true;
        }

        /// <summary>
        /// Inititalize disclaimer panel
        /// </summary>
		public override AldavoError Initialize()
		{
			AldavoError error = AldavoError.Success;

            // The button labels are set here and set again by UpdateLocalizations at the end of
            // Initialize.
            m_buttonAccept = new SkinButton(this, "Accept", 0, 0, 80, 0, ButtonId.EAccept);
            m_buttonAccept.SkinButtonClickedEvent   += new SkinButtonClicked(m_buttonAccept_SkinButtonClickedEvent);
            m_buttonAccept.Text                     = m_skinOptions.MainForm.Lang.GetString("Disclaimer.Button.Accept");
            m_buttonAccept.Initialize();
            Controls.Add(m_buttonAccept);

            m_buttonDecline = new SkinButton(this, "Decline", 0, 0, 80, 0, ButtonId.EDecline);
            m_buttonDecline.SkinButtonClickedEvent += new SkinButtonClicked(m_buttonDecline_SkinButtonClickedEvent);
            m_buttonDecline.Text                    = m_skinOptions.MainForm.Lang.GetString("Disclaimer.Button.Decline");
            m_buttonDecline.Initialize();
            Controls.Add(m_buttonDecline);

            // The constructor that was used decides the content: a node's disclaimer, or an empty
            // text box for SetText.
            if ( m_node != null)
            {
                InitializeDisclaimer(m_node);
            }
            else
            {
                InitializeDisclaimer();
            }

			m_skinOptions.MainForm.Lang.LanguageEvents += new LocalizationProvider.LanguageNotificationCallback(OnLanguageChange);
			UpdateLocalizations(m_skinOptions.MainForm.Lang);

			return error;
		}

        public AldavoError InitializeDisclaimer(CatalogNode node)
        {
            AldavoError error = AldavoError.Success;

            // This reads m_node, which must be non-null here. If the entity has no disclaimer,
            // neither title nor text box is created, and the panel shows only the buttons.
            Aldavo.Common.DataTypes.Configuration10.ServerMessage disclaimer = m_node.GetEntity().Disclaimer;

            if ( disclaimer != null )
            {
                if (disclaimer.Title != null)
                {
                    m_disclaimerTitle = new SkinTextPanel(this, m_node.GetEntity().Disclaimer.Title.Value, 10);
                    m_disclaimerTitle.TextHorizontalAlignement = StringAlignment.Near;
                    m_disclaimerTitle.TextVerticalAlignement = StringAlignment.Near;
                    Controls.Add(m_disclaimerTitle);

                }

                if (disclaimer.BodyText != null)
                {
                    // The text box is read-only, so the user can scroll and select the text but
                    // cannot change it.
                    m_disclaimerText                    = new RichTextBox();
                    m_disclaimerText.Text               = m_node.GetEntity().Disclaimer.BodyText.Value;
                    m_disclaimerText.Font               = new Font("Nokia Sans", 8, FontStyle.Regular);
                    m_disclaimerText.ReadOnly           = true;
                    Controls.Add(m_disclaimerText);
                }
            }

            return error;
        }

        /// <summary>
        /// An empty box is created here; SetText supplies its content after Initialize.
        /// </summary>
        public AldavoError InitializeDisclaimer()
        {
            AldavoError error = AldavoError.Success;

            m_disclaimerText = new RichTextBox();
            m_disclaimerText.Font = new Font("Nokia Sans", 10, FontStyle.Regular);
            m_disclaimerText.ReadOnly = true;
            Controls.Add(m_disclaimerText);

            return error;
        }

		/// <summary>
		/// SetText does nothing when no text box exists, for example when a node's disclaimer has
		/// no body text.
		/// </summary>
		public void SetText ( String text )
		{
			if ( m_disclaimerText != null )
			{
                m_disclaimerText.Text = text;
			}
		}

		#region Events

        private AldavoError m_buttonDecline_SkinButtonClickedEvent(object sender, CmdObject cmdObject, object data)
        {
            AldavoError error = AldavoError.Success;

            // For a form shown with ShowDialog, setting DialogResult also closes it.
            m_parent.DialogResult = DialogResult.Cancel;

            return error;
        }

        private AldavoError m_buttonAccept_SkinButtonClickedEvent(object sender, CmdObject cmdObject, object data)
        {
            AldavoError error = AldavoError.Success;

            m_parent.DialogResult = DialogResult.OK;

            // Settings are saved only when the panel was built without a node.
            if ( m_isFirstTimedisclaimer )
            {
                m_parent.SaveSettings();
            }
            
            return error;
        }
		
		#endregion

		#region Localization

		private void OnLanguageChange ( LocalizationProvider localizer )
		{
			UpdateLocalizations(localizer);
		}

		public void UpdateLocalizations(LocalizationProvider localizer)
		{
			// This also sets the dialog's caption. It needs both buttons, so it can run only after
			// Initialize has created them.
			m_parent.Text                       = localizer.GetString("Disclaimer.Header");
            m_buttonAccept.Text                 = localizer.GetString("Disclaimer.Button.Accept");
            m_buttonDecline.Text                = localizer.GetString("Disclaimer.Button.Decline");
		}

		#endregion

		#region Helper Functions

		/// <summary>
		/// Called when parent changes size
		/// </summary>
		public override AldavoError Recalculate()
		{
			AldavoError error = AldavoError.Success;

			// Recalculate is only done if this panel has some purpuse
			if ( m_parent != null )
			{
                // The panel fills the dialog's whole client area, with no margin.
                Rectangle bounds                    = m_parent.ClientRectangle;
                int x                               = bounds.Left;
                int y                               = bounds.Top;
                int width                           = bounds.Width;
                int height                          = bounds.Height;
                Location                            = new Point(x, y);
				Width                               = width;
                Height                              = height;

                if (m_buttonAccept != null)
                {
                    // The buttons sit 10 pixels above the bottom edge, 40 pixels apart and
                    // centered on the middle. With a width of 400, Accept starts at x = 200 - 80 -
                    // 20 = 100 and Decline at x = 220.
                    m_buttonAccept.SetPosition(Width/2 - m_buttonAccept.Width - 20, Height - m_buttonAccept.Height - 10);
                }

                if (m_buttonDecline != null)
                {
                    m_buttonDecline.SetPosition(Width / 2 + 20, Height - m_buttonDecline.Height - 10);
                }

                if ( m_disclaimerText != null )
				{
                    // The text box takes three quarters of each dimension and is centered. A
                    // 400x300 panel gives a 300x225 box at (50, 38), because integer division
                    // makes 225 / 2 = 112.
                    m_disclaimerText.Width              = Width - (Width / 4);
                    m_disclaimerText.Height             = Height - (Height / 4); 
                    m_disclaimerText.Location           = new Point(Width / 2 - m_disclaimerText.Width / 2, Height / 2 - m_disclaimerText.Height / 2);
				}

			}

			return error;
		}
		
		public override Bitmap GetParentBehind()
		{
			return m_parent.GetBehind();
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);

			// Layout is redone on each show, so the controls follow the dialog's current size.
			if (Visible)
			{
				Recalculate();
			}
		}
		#endregion
	}
}
