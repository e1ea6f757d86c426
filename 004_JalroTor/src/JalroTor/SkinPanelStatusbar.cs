/*
 * Abstract base for skinned status-bar panels: it holds left, middle and right bitmaps that
 * subclasses fill in and exposes them through read-only properties. Under full skinning, WndProc
 * draws the client area through SkinRenderer.RenderClient and passes the base class rebuilt paint
 * and erase messages instead of the originals; in every other mode both messages go to the base
 * class unchanged.
 */
using Aldavo.Common;
using SkinningMode = JalroTor.SKINNINGMODE;

namespace JalroTor
{
    public abstract class SkinPanelStatusbar : SkinPanel
    {
        #region Variables
        /// <summary>
        /// The three bitmaps stay null until a subclass sets them; the properties below return them
        /// as they are.
        /// </summary>
        protected System.Drawing.Bitmap m_statusBarLeft                     = null;
        protected System.Drawing.Bitmap m_statusBarRight                    = null;
        protected System.Drawing.Bitmap m_statusBarMiddle                   = null;
        #endregion

        #region Constructor & Init methods

        public SkinPanelStatusbar(MainForm parent) : base(parent)
        {
            // m_parent is inherited; it is assigned here as well as being passed to the base
            // constructor.
            m_parent = parent;
            
            this.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.SetStyle(System.Windows.Forms.ControlStyles.ResizeRedraw, true);

            SkinOptions.IsBehindSaved = false;
            SkinOptions.DrawMode = DrawMode.ENormal;
            this.AutoScroll = false;            
        }
        #endregion

       /// <summary>
       /// Under .NET Framework code access security, this demands full trust from every caller on
       /// the stack before the override runs.
       /// </summary>
       [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name="FullTrust")]
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            switch (m.Msg)
            {
                case Win32API.WM_PAINT:
                    if (SkinOptions.SkinningMode == SkinningMode.EFull)
                    {
                        // After the skinned client render, the base class receives a new WM_PAINT
                        // carrying only this window's handle, not the original message's
                        // parameters.
                        SkinRenderer.RenderClient(this, ref m);
                        m = new System.Windows.Forms.Message();
                        m.HWnd = Handle;
                        m.Msg = Win32API.WM_PAINT;
                    }
                    else
                    {
                        base.WndProc(ref m);
                        return;
                    }
                    break;
                case Win32API.WM_ERASEBKGND:
                    if (SkinOptions.SkinningMode == SkinningMode.EFull)
                    {
                        // The replacement WM_ERASEBKGND carries no window handle and a zero
                        // WParam, so the device context that Win32 passes in WParam for this
                        // message does not reach the base class.
                        m = new System.Windows.Forms.Message();
                        m.Msg = Win32API.WM_ERASEBKGND;
                    }
                    else
                    {
                        base.WndProc(ref m);
                        return;
                    }
                    break;
            }
            base.WndProc(ref m);
        }

        #region Properties

        public System.Drawing.Bitmap StatusbarLeft
        {
            get { return m_statusBarLeft; }
        }

        public System.Drawing.Bitmap StatusbarRight
        {
            get { return m_statusBarRight; }
        }

        public System.Drawing.Bitmap StatusbarMiddle
        {
            get { return m_statusBarMiddle; }
        }

        #endregion
    }
}
