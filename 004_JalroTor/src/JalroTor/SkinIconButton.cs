/*
 * A SkinButton that draws in untiled mode with an icon placeholder rather than tiled state
 * bitmaps. It stores a SkinIconButtonType that defaults to EBig.
 */
using System.Windows.Forms;
using System.Windows;

using Aldavo.Common;
using SkinMode = JalroTor.SKINNINGMODE;

namespace JalroTor
{
    public class SkinIconButton : SkinButton
    {

        ButtonId m_id;
        SkinIconButtonType m_iconButtonType = SkinIconButtonType.EBig;



        /// <summary>
        /// Neither constructor calls Initialize, so the base class's tiled twelve-bitmap setup runs
        /// only if a caller invokes it.
        /// </summary>
        public SkinIconButton(SkinPanel parent, ButtonId id)
            : base(parent, id)
        {
            m_parent = parent;
            m_id = id;


            SkinOptions.DrawMode = DrawMode.ENormal;
            SkinOptions.SetIconPlaceholder();
        }

        public SkinIconButton(SkinPanel parent, int X, int Y, int Width, int Height, ButtonId id)
            : base(parent, id)
        {
            m_parent = parent;
            Enabled = true;
            m_id = id;

            SkinOptions.DrawMode = DrawMode.ENormal;
            SkinOptions.SetIconPlaceholder();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (this.SkinOptions.SkinningMode != SkinMode.ENotSkinned)
            {
                SkinRenderer.RenderObject(this, e);
            }
            else
            {
                base.OnPaint(e);
            }

        }


        /// <summary>
        /// Stored only; this class does not read it.
        /// </summary>
        public SkinIconButtonType SkinIconButtonType
        {
            get
            {
                return m_iconButtonType;
            }
            set
            {
                m_iconButtonType = value;
            }
        }




    }

}
