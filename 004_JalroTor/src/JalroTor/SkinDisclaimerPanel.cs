/*
 * Shows a catalog entity's disclaimer in a skinned panel with a header, Accept and Decline
 * buttons, a read-only rich text body and an optional image banner. The constructor applies the
 * skin and hides the panel. Initialize must run next: it creates the header and buttons and sets
 * 16-pixel marginals, and Recalculate reads ProgramHeader.Height whenever body text or a banner
 * exists. InitializeDisclaimer then reads the disclaimer through CatalogNode, creates or updates
 * the title and body, rebuilds the banner, and calls Recalculate to place everything.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.DataTypes.Configuration10;
using Aldavo.Common.DataTypes.Preminet20;
using Aldavo.Common.Queueing;
using Uri = System.Uri;

namespace JalroTor
{
    public class SkinDisclaimerPanel : SkinPanel
    {
        
        //Constants definition
        private const int BUTTON_WIDTH = 80; //Width of Accept and Decline button
        /// <summary>
        /// Initialize copies these three 16-pixel marginals into the skin options, and Recalculate
        /// also uses them directly.
        /// </summary>
        private const int MARGINAL_TOP = 16; //Height of the top part of the panel
        private const int MARGINAL_LEFT = 16; //Width left hand side
        private const int MARGINAL_RIGHT = 16; //Width right hand side
        
        
        /// <summary>
        /// Parent panel whose saved background GetParentBehind returns; the base constructor
        /// receives only the parent's main form.
        /// </summary>
        private SkinPanel m_parent;
        
        /// <summary>
        /// Must be set through CatalogNode before InitializeDisclaimer, which reads its entity.
        /// </summary>
        private CatalogNode m_node;

        protected BigSkinPanelHeader ProgramHeader;
        
        
        //Skin buttons
        protected SkinButton m_buttonAccept;
        protected SkinButton m_buttonDecline;
                
        /// <summary>
        /// Created by the first InitializeDisclaimer call that finds body text, and reused after
        /// that.
        /// </summary>
        protected RichTextBox m_disclaimerText;
        protected SkinTextPanel m_disclaimerTitle;
        /// <summary>
        /// Image banner; every InitializeDisclaimer call disposes and rebuilds it, and while it
        /// exists Recalculate halves the body text's height.
        /// </summary>
        protected SkinButton m_banner;

        public CatalogNode CatalogNode
        {
            get { return m_node; }
            set { m_node = value; }
        }

        public SkinButton AcceptButton
        {
            set { m_buttonAccept = value; }
            get { return m_buttonAccept; }
        }

        public SkinButton DeclineButton
        {
            set { m_buttonDecline = value; }
            get { return m_buttonDecline; }
        }
        

        public SkinDisclaimerPanel(SkinPanel parent)
            : base(parent.GetMainForm())
        {
            this.m_parent = parent;
            this.AutoScroll = false; //Hide ScrollBar

            this.BorderStyle = BorderStyle.None;

            this.SetStyle(ControlStyles.ResizeRedraw, true);

            this.Dock = DockStyle.None; // by default always None (Depend on parent how child behave)

            this.m_skinOptions.SetTransparent(false); //Decide from values above - should force background to be transparent or not
            this.m_skinOptions.SetSaveBehind(true);   //Save panel background
            this.SkinOptions.EnableGradient("COLOR4002", "COLOR4003");
            this.SkinOptions.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.SkinOptions.GradientType = JalroTor.GradientType.ELinearTwoColors;
            this.SkinOptions.SetFontColor("COLOR5001");
            this.m_skinOptions.FireSkinChanged();

            this.m_skinOptions.IsBorders = true;
            this.Visible = false;
        }

        public override AldavoError Initialize()
        {
            AldavoError error = AldavoError.ENoError;

            //Header
            this.ProgramHeader = new BigSkinPanelHeader(this, "Disclaimer");
            this.ProgramHeader.SkinOptions.SetSaveBehind(true);
            this.ProgramHeader.SkinOptions.SetTransparent(true);
            // The header height is recorded after the header is built, so it reflects the header's
            // real height.
            this.m_skinOptions.HeaderHeight = this.ProgramHeader.Height;
            this.ProgramHeader.Initialize();
            this.ProgramHeader.SkinOptions.SetFontColor("COLOR5000");
            this.Controls.Add(this.ProgramHeader);

            this.m_skinOptions.TopMarginal = MARGINAL_TOP;
            this.m_skinOptions.LeftMarginal = MARGINAL_LEFT;
            this.m_skinOptions.RightMarginal = MARGINAL_RIGHT;
                        
            //Accept button left of center
            m_buttonAccept = new SkinButton(this, "Accept", 0, 0, BUTTON_WIDTH, 0, ButtonId.EAccept);
            m_buttonAccept.SkinButtonClickedEvent += new SkinButtonClicked(m_buttonAccept_SkinButtonClickedEvent);
            m_buttonAccept.Text = m_skinOptions.MainForm.Lang.GetString("Disclaimer.Button.Accept");
            m_buttonAccept.Initialize();
            this.Controls.Add(m_buttonAccept);

            //Decline button right of center
            m_buttonDecline = new SkinButton(this, "Decline", 0, 0, BUTTON_WIDTH, 0, ButtonId.EDecline);
            m_buttonDecline.SkinButtonClickedEvent += new SkinButtonClicked(m_buttonDecline_SkinButtonClickedEvent);
            m_buttonDecline.Text = m_skinOptions.MainForm.Lang.GetString("Disclaimer.Button.Decline");
            m_buttonDecline.Initialize();
            this.Controls.Add(m_buttonDecline);

            return error;
        }

        private AldavoError m_buttonAccept_SkinButtonClickedEvent(object sender, CmdObject cmdObject, object data)
        {            
            return AldavoError.ENoError;
        }

        private AldavoError m_buttonDecline_SkinButtonClickedEvent(object sender, CmdObject cmdObject, object data)
        {            
            return AldavoError.ENoError;
        }

        public override AldavoError Recalculate()
        {
            if (m_buttonAccept != null)
            {
                // Buttons sit 20 pixels each side of the centre and 10 pixels above the bottom.
                // With a width of 600 and 80-pixel buttons, Accept is at x = 300 - 80 - 20 = 200
                // and Decline at x = 320.
                m_buttonAccept.SetPosition((this.Width / 2) - m_buttonAccept.Width - 20, this.Height - m_buttonAccept.Height - 10);
            }
            if (m_buttonDecline != null)
            {
                m_buttonDecline.SetPosition((this.Width / 2) + 20, this.Height - m_buttonDecline.Height - 10);
            }
            if (m_disclaimerText != null)
            {
                int left = MARGINAL_LEFT;
                // Body text starts below the header, the top marginal and a 10-pixel gap.
                int top = ProgramHeader.Height + MARGINAL_TOP + 10;
                m_disclaimerText.Width = this.ClientRectangle.Width - MARGINAL_LEFT - MARGINAL_RIGHT;
                // The height is the client height minus 32 and minus 125; for example, 457 gives
                // 300.
                m_disclaimerText.Height = this.ClientRectangle.Height - 32 - 125;
                if (m_banner != null)
                {
                    // With a banner, the body takes half of what is left after a 29-pixel gap:
                    // (300 - 29) / 2 = 135 with integer division.
                    m_disclaimerText.Height = (m_disclaimerText.Height - 29) / 2;
                }

                m_disclaimerText.Location = new Point(left, top);
            }

            if (m_banner != null)
            {
                int left2 = MARGINAL_LEFT;
                // The banner goes 29 pixels below the body text, or just below the header area
                // when there is no text.
                int top2 = ProgramHeader.Height + MARGINAL_TOP + 10 + 29 + (m_disclaimerText != null ? m_disclaimerText.Height : 0);
                m_banner.Location = new Point(left2, top2);
            }

            // Base layout runs after the children have been placed.
            return base.Recalculate();
        }

        public override System.Drawing.Bitmap GetParentBehind()
        {
            // Uses the parent panel passed to the constructor, not the main form passed to the
            // base class.
            return this.m_parent.GetBehind();
        }

        public bool InitializeDisclaimer()
        { 
            bool isDisclaimerAvailable = false;
            // This first result serves the banner and must be an Entity for its Id. GetEntity is
            // called again below and cast to LocalEntity, so the node's entity must be a
            // LocalEntity.
            DataEntity e = m_node.GetEntity();

            if(m_banner != null)
            {
                // The old banner is always disposed, so each call builds at most one new banner.
                m_banner.Dispose();
                m_banner = null;
            }

            ServerMessage disclaimer = ((LocalEntity)m_node.GetEntity()).Disclaimer;

            // With no disclaimer nothing is created or updated; the existing title and body stay,
            // and false is returned.
            if (disclaimer != null)
            {
                if (disclaimer.Title != null)
                {
                    if (m_disclaimerTitle == null)
                    {
                        m_disclaimerTitle = new SkinTextPanel(this, disclaimer.Title.Value, 10);
                        m_disclaimerTitle.TextHorizontalAlignement = StringAlignment.Near;
                        m_disclaimerTitle.TextVerticalAlignement = StringAlignment.Near;

                        m_disclaimerTitle.SkinOptions.IsTransparent = true;
                        m_disclaimerTitle.SkinOptions.IsBehindSaved = false;
                        m_disclaimerTitle.Height = 10;
                        this.Controls.Add(m_disclaimerTitle);
                    }
                    else
                    {
                        // Later calls only replace the text of the existing title control and of
                        // the header.
                        SetTitle(disclaimer.Title.Value);
                    }
                }

                if (disclaimer.BodyText != null)
                {
                    // Only body text makes the method report a disclaimer; a title alone returns
                    // false.
                    isDisclaimerAvailable = true;
                    if (m_disclaimerText == null)
                    {
                        m_disclaimerText = new RichTextBox();
                        m_disclaimerText.LinkClicked += new LinkClickedEventHandler(m_disclaimerText_LinkClicked);
                        m_disclaimerText.Text = disclaimer.BodyText.Value;
                        m_disclaimerText.Font = new System.Drawing.Font("Nokia Sans", 10, FontStyle.Regular);
                        m_disclaimerText.ReadOnly = true;
                        this.Controls.Add(m_disclaimerText);
                    }
                    else
                    {
                        SetText(disclaimer.BodyText.Value);
                    }
                }

                if (e != null)
                {
                    try
                    {
                        // Only the screenshot under key "0" is used. Any exception while reading
                        // it or building the banner is discarded, and the panel then shows no
                        // banner.
                        string banner = e.ScreenShot["0"].UriAddress;
                        if (banner != null && !("" == banner))
                        {
                            m_banner = new SkinButton(this, ButtonId.EImage);
                            m_banner.SkinOptions.SetIcon(banner, ((Entity)e).Id);
                            this.Controls.Add(m_banner);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            // Layout runs again so new or resized children get their positions, including the
            // banner's effect on the body height.
            this.Recalculate();
            return isDisclaimerAvailable;
        }

        void m_disclaimerText_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            try
            {
                Uri link;
                // Only absolute http and https links are passed to Process.Start. Other schemes
                // and malformed text are ignored, and any exception from starting the handler is
                // discarded.
                if (Uri.TryCreate(e.LinkText, UriKind.Absolute, out link) &&
                    (link.Scheme == Uri.UriSchemeHttp || link.Scheme == Uri.UriSchemeHttps))
                {
                    System.Diagnostics.Process.Start(link.AbsoluteUri);
                }
            }
            catch (Exception)
            {
            }
        }

        public void SetText(string text)
        {
            if (m_disclaimerText != null)
            {
                // The control at this child index is the m_disclaimerTitle object itself;
                // GetChildIndex throws ArgumentException if it is not among this panel's controls.
                int childIndex = this.Controls.GetChildIndex(m_disclaimerText);
                this.Controls[childIndex].Text = text;
            }
        }

        public void SetTitle(string text)
        {
            if (m_disclaimerTitle != null)
            {
                int childIndex = this.Controls.GetChildIndex(m_disclaimerTitle);
                this.Controls[childIndex].Text = text;                
            }

            if (this.ProgramHeader != null)
            {
                // The title also becomes the header text, repainted at once with Invalidate and
                // Update.
                this.ProgramHeader.Text = text;
                this.ProgramHeader.Invalidate();
                this.ProgramHeader.Update();
            }
        }
    }
}
