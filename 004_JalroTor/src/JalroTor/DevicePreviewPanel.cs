using System;
using System.Drawing;
using System.Windows.Forms;
using Aldavo.Common;
using System.Resources;
using System.Web;

namespace JalroTor
{    
    /// <summary>
    /// Class of preview
    /// </summary>
    public class DevicePreviewPanel : SkinPanel
    {
        private SkinImage m_deviceImage;
        private PreviewDlg m_parent;

        #region construcotrs
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="parent">preview dialog</param>
        public DevicePreviewPanel(PreviewDlg parent) : base(parent.m_parent)
        {
            m_parent = parent;
            BorderStyle = BorderStyle.None;
            m_skinOptions.SetSaveBehind(true);
            m_skinOptions.SetTransparent(false);
        }
        #endregion
        #region main functions
        /// <summary>
        /// Intializes preview panel.
        /// </summary>
        /// <returns>zero on success, non-zero otherwise.</returns>
        public override AldavoError Initialize()
        {
            AldavoError status = AldavoError.ALDAVO_NO_ERROR;

            m_deviceImage = new SkinImage(this);
            this.Controls.Add(m_deviceImage);

            return status;
        }
        /// <summary>
        /// Recalculates dimensions of the object.
        /// </summary>
        /// <returns>zero on success, non-zero otherwise.</returns>
        public override AldavoError Recalculate()
        {
            return AldavoError.ALDAVO_NO_ERROR;
        }

        /// <summary>
        /// Gets an image of the parent, that this object, should be drawn on.
        /// </summary>
        public override Bitmap GetParentBehind()
        {
            // The preview dialog provides the image behind
            return (m_parent.GetBehind());
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (this.Visible == true)
                Recalculate();
        }
        #endregion

        #region Setters
        /// <summary>
        /// Device image.
        /// </summary>
        public SkinImage DeviceImage
        {
            get
            {
                return m_deviceImage;
            }
            set
            {
                m_deviceImage = value;
            }
        }
        #endregion
    }
}
