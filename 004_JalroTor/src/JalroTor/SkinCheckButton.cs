/*
 * A SkinButton variant where pressing sets the pushed state and reports the choice to the parent
 * panel through ActiveButtonChanged. Mouse up does nothing, so no SkinButtonClicked event comes
 * from the mouse. Once the button is pushed, the leave, enter and move handlers keep that state
 * until SetObjectState or an Enabled change alters it. The parent-taking constructors replace the
 * base class's SkinObject with one carrying four font colours, then call the overridden
 * Initialize, which picks one of three bitmap sets by button id.
 */
using System;

using System.Windows.Forms;
using System.Drawing;
using Aldavo.Common;
using SkinMode = JalroTor.SKINNINGMODE;

namespace JalroTor
{
    public class SkinCheckButton : SkinButton
    {

        protected StringAlignment m_verticalAlignement = StringAlignment.Center;
        protected StringAlignment m_horizontalAlignement = StringAlignment.Center;


        protected int m_textLeftSpacing;
        protected int m_textTopSpacing;
        protected int m_textRightSpacing;
        protected int m_textBottomSpacing;
        /// <summary>
        /// Hides SkinButton.m_parent; the parent-taking constructors set both fields to the same
        /// panel.
        /// </summary>
        SkinPanel m_parent;

        /// <summary>
        /// Button id used to choose bitmaps in Initialize and reassigned as Name on each press.
        /// </summary>
        protected ButtonId m_id;
        /// <summary>
        /// Read once from the skin loader in the constructors and exposed through NormalFontColor
        /// and CheckedFontColor.
        /// </summary>
        Color m_fontColorNormal;
        Color m_fontColorChecked;


        /// <summary>
        /// Uses SkinButton's parameterless constructor, so neither parent field is set. It only
        /// creates the skin object with four font colours and does not call Initialize.
        /// </summary>
        public SkinCheckButton(MainForm mainForm) 
        {
            m_skinOptions = new SkinObject(mainForm, this);
            m_skinOptions.SetFontColors(new string[] { "COLOR3000", "COLOR3000", "COLOR3001", "COLOR3000" });
        }


        /// <summary>
        /// The base constructor already created a SkinObject and set Name from the parent. This
        /// constructor replaces Name with the id text and the SkinObject with one carrying four
        /// font colours.
        /// </summary>
        public SkinCheckButton(SkinPanel parent, ButtonId id)
            : base(parent, id)
        {
            Name = id.ToString();

            m_parent = parent;

            MainForm mainForm = m_parent.GetMainForm();

            m_id = id;

            m_fontColorNormal = mainForm.SkinLoader.GetColor("COLOR3000");
            m_fontColorChecked = mainForm.SkinLoader.GetColor("COLOR3001");


            m_skinOptions = new SkinObject(mainForm, this);
            m_skinOptions.SetFontColors(new string[] { "COLOR3000", "COLOR3000", "COLOR3001", "COLOR3000" });

            // Initialize is virtual and reads m_id and m_skinOptions, so it must come after both
            // are assigned.
            Initialize();

        }

        /// <summary>
        /// Same as the two-argument form, but also sets text and bounds; SetBounds applies the size
        /// that the base constructor left at zero.
        /// </summary>
        public SkinCheckButton(SkinPanel parent, string text, int X, int Y, int Width, int Height, ButtonId id)
            : base(parent, id)
        {
            Name = id.ToString();

            m_parent = parent;
            Enabled = true;
            m_id = id;

            MainForm mainForm = m_parent.GetMainForm();

            Text = text;
            SetBounds(X, Y, Width, Height);

            m_fontColorNormal = mainForm.SkinLoader.GetColor("COLOR3000");
            m_fontColorChecked = mainForm.SkinLoader.GetColor("COLOR3001");

            m_skinOptions = new SkinObject(mainForm, this);
            m_skinOptions.SetFontColors(new string[] { "COLOR3000", "COLOR3000", "COLOR3001", "COLOR3000" });
            Initialize();

        }

        /// <summary>
        /// Uses untiled drawing with one bitmap per state. ESettings and one other id each get
        /// their own set, and every other id shares a third set. Always returns 0.
        /// </summary>
        public override AldavoError Initialize()
        {

            m_skinOptions.DrawMode = DrawMode.ENormal;
            if (m_id == ButtonId.ESettings)
            {
                string[] ids = new string[] { 
            "PNG3003", //NORMAL_ID
            "PNG3003", //HOVER
            "PNG3004", //CHECKED
            "PNG3003" }; //DIMMED


                m_skinOptions.EnableMultistate(ids);

            }
            else if (m_id == ButtonId.EMyNokia)
            {
                string[] ids = new string[] { 
            "PNG3007", //NORMAL_ID
            "PNG3007", //HOVER
            "PNG3008", //CHECKED
            "PNG3007" }; //DIMMED

                m_skinOptions.EnableMultistate(ids);

            }
            else
            {
                string[] ids = new string[] { 
            "PNG3005", //NORMAL_ID
            "PNG3005", //HOVER
            "PNG3006", //CHECKED
            "PNG3005" }; //DIMMED

                m_skinOptions.EnableMultistate(ids);
            }

            m_skinOptions.FireSkinChanged();
            return 0;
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
        /// Only a button that is neither pushed nor dimmed reacts: it becomes EPushed, renames
        /// itself to its id and notifies the parent. Neither SkinButton's toggle logic nor Button's
        /// base handler runs here.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            if (GetObjectState() != ObjectState.EPushed)
            {
                if (GetObjectState() != ObjectState.EDimmed)
                {
                    SetObjectState(ObjectState.EPushed);
                    Name = m_id.ToString();

                    m_parent.ActiveButtonChanged(this, m_id);
                }
            }
        }


        /// <summary>
        /// Overrides SkinButton.OnMouseUp with an empty body, so release causes no state change and
        /// no SkinButtonClickedEvent.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs mevent)
        {
        }


        /// <summary>
        /// A pushed button keeps its state when the mouse leaves, and any other state returns to
        /// ENormal. The explicit repaint follows in every case.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            if (GetObjectState() != ObjectState.EPushed)
            {
                SetObjectState(ObjectState.ENormal);
            }
            Invalidate();
            Update();
        }


        protected override void OnMouseEnter(EventArgs e)
        {
            if (GetObjectState() != ObjectState.EPushed)
            {
                SetObjectState(ObjectState.EHover);
            }
            Invalidate();
            Update();
        }

        /// <summary>
        /// Same rule as OnMouseEnter, applied on every move. Unlike SkinButton, it neither calls
        /// the base handler nor touches the cursor or the tooltip.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs mevent)
        {
            if (GetObjectState() != ObjectState.EPushed)
            {
                SetObjectState(ObjectState.EHover);
            }
            Invalidate();
            Update();
        }


        /// <summary>
        /// Sets the state through SetObjectState, so the change repaints at once; the base handler
        /// is not called.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e)
        {
            if (!this.Enabled)
            {
                SetObjectState(ObjectState.EDimmed);
            }
            else
            {
                SetObjectState(ObjectState.ENormal);
            }
        }


        public Color NormalFontColor
        {
            get
            {
                return m_fontColorNormal;
            }
        }

        public Color CheckedFontColor
        {
            get
            {
                return m_fontColorChecked;
            }
        }

        /// <summary>
        /// The alignment and spacing values are only stored here; nothing in this class reads them.
        /// </summary>
        public StringAlignment TextVerticalAlignement
        {
            get
            {
                return m_verticalAlignement;
            }
            set
            {
                m_verticalAlignement = value;
            }
        }

        public StringAlignment TextHorizontalAlignement
        {
            get
            {
                return m_horizontalAlignement;
            }
            set
            {
                m_horizontalAlignement = value;
            }
        }

        public int TextLeftSpacing
        {
            get
            {
                return m_textLeftSpacing;
            }
            set
            {
                m_textLeftSpacing = value;
            }
        }

        public int TextTopSpacing
        {
            get
            {
                return m_textTopSpacing;
            }
            set
            {
                m_textTopSpacing = value;
            }
        }

        public int TextRightSpacing
        {
            get
            {
                return m_textRightSpacing;
            }
            set
            {
                m_textRightSpacing = value;
            }
        }

        public int TextBottomSpacing
        {
            get
            {
                return m_textBottomSpacing;
            }
            set
            {
                m_textBottomSpacing = value;
            }
        }
    }
}
