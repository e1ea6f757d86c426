/*
 * Shows one SkinImage inside a transparent panel that saves what is behind it and takes that
 * background from the owning PreviewDlg. Initialize creates the image and adds it as a child.
 * SetLocation only stores an offset, and Recalculate applies it. Recalculate runs each time the
 * panel becomes visible, so a stored offset shows up on the next show.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Aldavo.Common;
using Common;

namespace JalroTor
{
    public class ContentPreviewPanel : SkinPanel
    {
        private SkinImage m_contentImage;
        private PreviewDlg m_parent;
        /// <summary>
        /// Offset of the image inside the panel; only Recalculate reads these.
        /// </summary>
        private int m_contentImageX;
        private int m_contentImageY;
    

        public ContentPreviewPanel(PreviewDlg parent)
        : base(parent.m_parent)
        //--------------------------------------------------
        {
            m_parent = parent;
            BorderStyle = BorderStyle.None;
            m_skinOptions.SetSaveBehind(true);
            m_skinOptions.SetTransparent(true);
        }
       
        //--------------------------------------------------
        public override AldavoError Initialize()
        //-------------------------------------
        {
            AldavoError err = AldavoError.OperationOk;
            m_contentImage = new SkinImage(this);
            Controls.Add(m_contentImage);
            return (err);
        }

        /// <summary>
        /// Nothing moves here; the image keeps its old place until Recalculate runs, for example
        /// when the panel is next shown.
        /// </summary>
        public void SetLocation(int X, int Y)
        {
            m_contentImageX = X;
            m_contentImageY = Y;
        }

        public override AldavoError Recalculate()
        //-----------------------------------
        {
            AldavoError err = AldavoError.OperationOk;
            // The image is null until Initialize runs, so an earlier Recalculate does nothing and
            // still returns OperationOk.
            if (m_contentImage != null)
            {
                Point newLocation = new Point(m_contentImageX, m_contentImageY);
                m_contentImage.Location = newLocation;
            }
            return (err);
        }

        public override System.Drawing.Bitmap GetParentBehind()
        {
            return (m_parent.GetBehind());
        }

        public SkinImage ContentImage
        {
            get { return m_contentImage; }
            set { m_contentImage = value; }
        }

        //---------------------------------------------------------------------
        protected override void OnVisibleChanged(EventArgs e)
        //---------------------------------------------------
        {
            base.OnVisibleChanged(e);
            // Applies the latest SetLocation values every time the panel is shown.
            if (Visible == true)
                Recalculate();
        }
    }
}
