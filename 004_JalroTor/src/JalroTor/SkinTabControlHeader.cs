/*
 * A panel header that draws a tiled three-piece background above a parent panel and hosts a
 * SkinTabControl. Initialize sets up the skin, creates the tab control and pushes the header's
 * bitmap height into the parent's HeaderHeight. Recalculate then pins the header to the top of the
 * parent's client area and lets the tab control lay itself out again. The LoadBackGround overloads
 * choose between one whole bitmap and three tiled pieces based on the current DrawMode.
 */
using System.Windows.Forms;
using System.Drawing;
using Aldavo.Common;


namespace JalroTor
{
    public class SkinTabControlHeader : SkinPanelHeader
    {
        /// <summary>
        /// Panel this header sits on, used for placement, the header height and GetParentBehind.
        /// </summary>
        public SkinPanel m_parent;
        SkinTabControl m_tabControl;

        public SkinTabControlHeader(SkinPanel parent, string title)
            : base(parent.GetMainForm())
        {
            m_parent = parent;
           
            BorderStyle = BorderStyle.None;
            // ResizeRedraw makes every resize repaint the whole header.
            SetStyle(ControlStyles.ResizeRedraw, true);

            this.Name = title;

        }

        /// <summary>
        /// Skin settings are applied and FireSkinChanged is called before BeginBitmap's height is
        /// read for the parent's HeaderHeight. The tab control is created here rather than in the
        /// constructor, so Recalculate skips it until Initialize has run. Always returns 0.
        /// </summary>
        public override AldavoError Initialize()
        {
            AldavoError error = 0;

            m_skinOptions.DrawMode = DrawMode.ETile;
            m_skinOptions.SetSaveBehind(true);
            m_skinOptions.SetTransparent(true);
            m_skinOptions.SetBitmapIds("PNG7000", "PNG7001", "PNG7002");
            m_skinOptions.FireSkinChanged();
          
            m_tabControl = new SkinTabControl(this);
            m_tabControl.Initialize();
            this.Controls.Add(m_tabControl);

            m_parent.SkinOptions.HeaderHeight = SkinOptions.BeginBitmap.Height;
            return error;

        }

        /// <summary>
        /// Moves the header to the top-left of the parent's client rectangle and matches its width,
        /// leaving the height unchanged. Always returns 0.
        /// </summary>
        public override Aldavo.Common.AldavoError Recalculate()
        {
            AldavoError error = 0;
            
            SkinForm mainForm = m_parent.GetMainForm();

            if (mainForm != null)
            {
                if (m_parent != null)
                {
                    Rectangle clientRectangle = m_parent.ClientRectangle;

                    int x = clientRectangle.Left;
                    int y = clientRectangle.Top;
                    int width = clientRectangle.Width;

                    this.Location = new Point(x, y);
                    this.Width = width;


                    if (m_tabControl != null)
                    {
                        m_tabControl.Recalculate();
                    }

                }
            }

            return error;

        }

        /// <summary>
        /// In non-tiled mode the given bitmap sets both height and width. In tiled mode the id
        /// argument is ignored and the three fixed header pieces are loaded; height comes from the
        /// left piece and width is left unchanged.
        /// </summary>
        public override AldavoError LoadBackGround(string id)
        {

            AldavoError error = 0;

            if (SkinOptions.DrawMode != DrawMode.ETile)
            {
                SkinOptions.Background = GetMainForm().SkinLoader.GetBitmap(id);
                this.Height = SkinOptions.Background.Height;
                this.Width = SkinOptions.Background.Width;
            }
            else
            {

                m_headerLeft = GetMainForm().SkinLoader.GetBitmap("PNG7000");
                m_headerMiddle = GetMainForm().SkinLoader.GetBitmap("PNG7001");
                m_headerRight = GetMainForm().SkinLoader.GetBitmap("PNG7002");
                this.Height = m_headerLeft.Height;

            }

            return error;

        }

        /// <summary>
        /// Here the non-tiled branch ignores the arguments and loads a fixed bitmap, while the
        /// tiled branch uses the three given ids.
        /// </summary>
        public override AldavoError LoadBackGround(string id_left, string id_middle, string id_right)
        {

            AldavoError error = 0;

            if (SkinOptions.DrawMode != DrawMode.ETile)
            {
                SkinOptions.Background = GetMainForm().SkinLoader.GetBitmap("PGSubPanelHeader");
                this.Height = SkinOptions.Background.Height;
                this.Width = SkinOptions.Background.Width;
            }
            else
            {
                m_headerLeft = GetMainForm().SkinLoader.GetBitmap(id_left);
                m_headerMiddle = GetMainForm().SkinLoader.GetBitmap(id_middle);
                m_headerRight = GetMainForm().SkinLoader.GetBitmap(id_right);
                this.Height = m_headerLeft.Height;

            }

            return error;

        }

        /// <summary>
        /// Delegates to the parent panel.
        /// </summary>
        public override Bitmap GetParentBehind()
        {
            return m_parent.GetParentBehind();
        }


        public SkinTabControl TabControl
        {
            get
            {
                return m_tabControl;
            }
        }

    }

}
