/*
 * A WinForms Button that draws itself through a SkinObject and reports presses as a
 * SkinButtonClicked event carrying a CmdObject. Each constructor with a parent stores the panel,
 * resets layout through InitializeMembers and then creates the SkinObject. Initialize must be
 * called afterwards to register the twelve state bitmaps. The mouse overrides move the skin state
 * among normal, hover, pushed and dimmed, repainting at once through SetObjectState, while the
 * Enabled property forces normal or dimmed. In toggle mode a press flips IsChecked in OnMouseDown
 * and the event fires in OnMouseUp; a dimmed button raises no event on mouse up.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using Aldavo.Common;
using common = global::Common;
using Aldavo.Common.DataTypes.Preminet20;
using SkinMode = JalroTor.SKINNINGMODE;

namespace JalroTor
{
    public class SkinButton : Button
    {
        /// <summary>
        /// Skin state and drawing options. The parameterless constructor leaves this null;
        /// SkinCheckButton's MainForm constructor assigns it itself.
        /// </summary>
        protected SkinObject m_skinOptions;

        public Bitmap m_normalBmp;
        public Bitmap m_hoverBmp;
        public Bitmap m_pushedBmp;


        public Bitmap m_dimmedBmp;


        public Bitmap m_normalLeftBmp;
        public Bitmap m_normalMiddleBmp;
        public Bitmap m_normalRightBmp;

        public Bitmap m_hoverLeftBmp;
        public Bitmap m_hoverMiddleBmp;
        public Bitmap m_hoverRightBmp;

        public Bitmap m_pushedLeftBmp;
        public Bitmap m_pushedMiddleBmp;
        public Bitmap m_pushedRightBmp;

        public Bitmap m_dimmedLeftBmp;
        public Bitmap m_dimmedMiddleBmp;
        public Bitmap m_dimmedRightBmp;

        /// <summary>
        /// Owning panel, read for Name, GetMainForm, GetBehind and the CmdObject's ParentName, so
        /// it must be non-null before InitializeMembers runs.
        /// </summary>
        public SkinPanel m_parent;
        public ButtonId m_buttonId;
        /// <summary>
        /// Optional data id copied into each CmdObject. Only the eight-argument constructor sets
        /// it; otherwise it stays null.
        /// </summary>
        string m_dataId;
        protected Font m_usedFont;
        protected ObjectState m_buttonState;

        /// <summary>
        /// In toggle mode OnMouseDown flips m_bIsChecked instead of calling the base handler. The
        /// checked flag then decides whether mouse up, leave and enter switch the state to hover.
        /// </summary>
        protected bool m_bIsToggle;
        protected bool m_bIsChecked;
        /// <summary>
        /// Copied into CmdObject.ButtonIndex only for toggle buttons.
        /// </summary>
        protected int m_buttonIndex;

        /// <summary>
        /// When set, OnMouseDown, OnMouseEnter and OnMouseMove each reassign the hand cursor.
        /// </summary>
        bool m_bUseHandCursor;
        /// <summary>
        /// When set, OnMouseUp switches to the wait cursor before the click event fires.
        /// </summary>
        bool m_bUseWaitCursor;

        /// <summary>
        /// Created lazily by SetTooltip. Mouse enter, move and hover activate it, and mouse leave
        /// deactivates it.
        /// </summary>
        protected ToolTip m_toolTip;


        /// <summary>
        /// Raised from OnMouseUp via FireSkinButtonClicked. Each constructor that takes a parent
        /// subscribes a handler that returns 0, so the event has at least one subscriber.
        /// </summary>
        public event SkinButtonClicked SkinButtonClickedEvent;


        /// <summary>
        /// Leaves m_parent and m_skinOptions null; a subclass using it must assign m_skinOptions
        /// itself before painting.
        /// </summary>
        public SkinButton()
            : base()
        {
        }


        void SkinButton_VisibleStatusChangedEvent(bool isVisible)
        {



        }


        /// <summary>
        /// Builds a zero-size button with empty text. InitializeMembers runs after m_parent is set
        /// because it reads m_parent.Name.
        /// </summary>
        public SkinButton(SkinPanel parent, ButtonId buttonId)
            : base()
        {

            m_parent = parent;
            InitializeMembers();

            m_buttonId = buttonId;

            SkinButtonClickedEvent += new SkinButtonClicked(SkinButton_SkinButtonClickedEvent);
            m_skinOptions = new SkinObject(m_parent.GetMainForm(), this);
            m_skinOptions.StringAlignementHorizontal = StringAlignment.Center;
            m_skinOptions.StringAlignementVertical = StringAlignment.Center;

            // Horizontal text adjustment of 5; Initialize sets it again after FireSkinChanged.
            m_skinOptions.TextAdjustementHorizontal = 5;

        }

        /// <summary>
        /// Same as the two-argument constructor, but applies position, size and text after
        /// InitializeMembers, since that method resets Location, Size and Text to zero or empty.
        /// </summary>
        public SkinButton(SkinPanel parent, string text, int x, int y, int width, int height, ButtonId buttonId)
            : base()
        {

            m_parent = parent;
            InitializeMembers();
            this.Location = new Point(x, y);
            this.Width = width;
            this.Height = height;
            this.Text = text;

            m_buttonId = buttonId;


            SkinButtonClickedEvent += new SkinButtonClicked(SkinButton_SkinButtonClickedEvent);

            m_skinOptions = new SkinObject(m_parent.GetMainForm(), this);
            m_skinOptions.StringAlignementHorizontal = StringAlignment.Center;
            m_skinOptions.StringAlignementVertical = StringAlignment.Center;

            m_skinOptions.TextAdjustementHorizontal = 5;
        }

        /// <summary>
        /// Also stores dataId, which is passed on as CmdObject.DataId on each click.
        /// </summary>
        public SkinButton(SkinPanel parent, string text, int x, int y, int width, int height, ButtonId buttonId, string dataId)
            : base()
        {

            m_parent = parent;
            InitializeMembers();
            this.Location = new Point(x, y);
            this.Width = width;
            this.Height = height;
            this.Text = text;

            m_buttonId = buttonId;
            m_dataId = dataId;


            SkinButtonClickedEvent += new SkinButtonClicked(SkinButton_SkinButtonClickedEvent);

            m_skinOptions = new SkinObject(m_parent.GetMainForm(), this);
            m_skinOptions.StringAlignementHorizontal = StringAlignment.Center;
            m_skinOptions.StringAlignementVertical = StringAlignment.Center;

            m_skinOptions.TextAdjustementHorizontal = 5;
        }

 

        /// <summary>
        /// Not called by the constructors, so callers run it after construction. It switches to
        /// tiled drawing, sets the font colour, registers twelve ids as left, middle and right
        /// pieces for normal, hover, pushed and dimmed, then calls FireSkinChanged. Always returns
        /// 0.
        /// </summary>
        public virtual Aldavo.Common.AldavoError Initialize()
        {

            m_skinOptions.DrawMode = DrawMode.ETile;

            m_skinOptions.SetFontColor("COLOR5001");

            string[] ids = new string[] { 
                "PNG9003", //NORMAL_LEFT
                "PNG9004", //NORMAL_MIDDLE
                "PNG9005", //NORMAL_RIGHT
                "PNG9006", //HOVER_LEFT_ID
                "PNG9007", //HOVER_MIDDLE_ID
                "PNG9008", //HOVER_RIGHT_ID
                "PNG9009", //PUSHED LEFT_ID
                "PNG9010", //PUSHED MIDDLE_ID
                "PNG9011", //PUSHED RIGHT_ID
                "PNG9012", //DIMMED_LEFT
                "PNG9013", //DIMMED_MIDDLE
                "PNG9014"}; //DIMMED_RIGHT

            m_skinOptions.EnableMultistate(ids);

            m_skinOptions.FireSkinChanged();

            m_skinOptions.TextAdjustementHorizontal = 5;
            return 0;
        }

        /// <summary>
        /// Moves the button while keeping its current width and height; always returns 0.
        /// </summary>
        public AldavoError SetPosition(int X, int Y)
        {
            AldavoError error = 0;

            this.SetBounds(X, Y, this.Width, this.Height);

            return error;
        }

        /// <summary>
        /// The first call creates the ToolTip: balloon style, 1 s initial delay, 60 s auto-pop,
        /// zero reshow delay, and shown even when the form is inactive. Later calls reuse it and
        /// only replace the text.
        /// </summary>
        public virtual void SetTooltip(string toolTipText)
        {
            if (m_toolTip == null)
            {
                m_toolTip = new ToolTip();
                m_toolTip.IsBalloon = true;
                m_toolTip.ReshowDelay = 0;
                m_toolTip.AutoPopDelay = 60000;
                m_toolTip.InitialDelay = 1000;
                m_toolTip.ShowAlways = true;
            }

            m_toolTip.SetToolTip(this, toolTipText);
        }


        /// <summary>
        /// Returns this button's BackgroundImage when set, which must be a Bitmap for the cast to
        /// succeed; otherwise it delegates to the parent panel's GetBehind.
        /// </summary>
        public Bitmap GetBehind()
        {
            if (this.BackgroundImage != null)
            {
                return (Bitmap)this.BackgroundImage;
            }
            else
            {
                return m_parent.GetBehind();
            }

        }

        /// <summary>
        /// Stores the state in the skin object, then Invalidate plus Update repaints synchronously,
        /// so the new state image shows before the mouse handler returns.
        /// </summary>
        public void SetObjectState(ObjectState state)
        {
            m_skinOptions.ObjectState = state;
            Invalidate();
            Update();
        }

		public ObjectState GetObjectState()
		{
		    return m_skinOptions.ObjectState;
		}

		public void SetIcon(Bitmap icon)
		{
		    m_skinOptions.SetIcon(icon);
		}
        /// <summary>
        /// Passes the icon and catalog to the skin object and returns its FileDownload result
        /// unchanged.
        /// </summary>
        public common.FileDownload SetIcon(Aldavo.Common.DataTypes.Preminet20.Icon icon, Catalog20 catalog)
        {
            return m_skinOptions.SetIcon(icon, catalog);
        }

        /// <summary>
        /// Any skinning mode other than ENotSkinned is drawn entirely by SkinRenderer; standard
        /// Button painting runs only when unskinned.
        /// </summary>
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

        AldavoError SkinButton_SkinButtonClickedEvent(object sender, CmdObject cmdObject, object data)
        {
            return 0;
        }


        /// <summary>
        /// The base handler runs first, then the skin state is forced to ENormal or EDimmed. Unlike
        /// SetObjectState, this does not call Invalidate or Update.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);

            if (this.Enabled)
            {
                m_skinOptions.ObjectState = ObjectState.ENormal;
            }
            else
            {
                m_skinOptions.ObjectState = ObjectState.EDimmed;
            }
        }

        /// <summary>
        /// Non-toggle buttons return to hover, call the base handler, then fire the event. Toggle
        /// buttons go to hover only when unchecked, add ButtonIndex, and fire without the base
        /// handler. Example: an unchecked toggle pressed once becomes checked in OnMouseDown and
        /// stays pushed here; pressed again, it becomes unchecked and switches to hover.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            //remove for RadioButton
            if (this.GetType().Name == "SkinRadioButton")
            {
                // Compares the exact runtime type name, so only SkinRadioButton itself, not a
                // subclass of it, skips this logic and gets plain Button handling.
                base.OnMouseUp(mevent);
                return;
            }
            // The wait cursor is set before the dimmed check, so a dimmed button still shows it.
            if (m_bUseWaitCursor)
            {
                this.Cursor = Cursors.WaitCursor;
            }

            if (GetObjectState() != ObjectState.EDimmed)
            {

                if (m_bIsToggle == false)
                {
                    SetObjectState(ObjectState.EHover);

                    CmdObject cmdObject = new CmdObject();
                    cmdObject.ButtonId = m_buttonId;
                    cmdObject.DataId = m_dataId;
                    cmdObject.ParentName = m_parent.Name;
                    cmdObject.Tag = this.Tag;

                    object data = null;
                    // Catalog node data is sent only when the parent's type, or its direct base
                    // type, is named SkinItem; any other parent sends null.
                    Type type = m_parent.GetType();

                    if (type.Name == "SkinItem" || type.BaseType.Name== "SkinItem")
                    {
                        data = ((SkinItem)m_parent).GetCatalogNode();
                    }
                    // The base handler runs before the custom event fires.
                    base.OnMouseUp(mevent);
                    FireSkinButtonClicked(cmdObject,data);
                }
                else
                {
                    // A checked toggle keeps whatever state OnMouseDown left, normally EPushed.
                    if (m_bIsChecked == false)
                    {
                        SetObjectState(ObjectState.EHover);
                    }


                    CmdObject cmdObject = new CmdObject();
                    cmdObject.ButtonId = m_buttonId;
                    cmdObject.DataId = m_dataId;
                    cmdObject.ParentName = m_parent.Name;
                    cmdObject.ButtonIndex = m_buttonIndex;
                    cmdObject.Tag = this.Tag;


                    object data = null;
                    Type type = m_parent.GetType();

                    if (type.Name == "SkinItem" || type.BaseType.Name == "SkinItem")
                    {
                        data = ((SkinItem)m_parent).GetCatalogNode();
                    }

                    FireSkinButtonClicked(cmdObject, data);
                }


            }
        }
        /// <summary>
        /// Pushes the visual state unless the button is dimmed or already pushed. Toggle buttons
        /// flip IsChecked and skip the base handler; the flip happens even when the button is
        /// dimmed.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs mevent)
        {

            if (m_bUseHandCursor)
            {
                this.Cursor = Cursors.Hand;
            }

            if (GetObjectState() != ObjectState.EDimmed)
            {
                if (GetObjectState() != ObjectState.EPushed)
                {
                    SetObjectState(ObjectState.EPushed);
                }
            }

            if (m_bIsToggle)
            {
                if (m_bIsChecked)
                {
                    m_bIsChecked = false;
                }
                else
                {
                    m_bIsChecked = true;
                }

            }
            else
            {
                base.OnMouseDown(mevent);
            }
        }

        /// <summary>
        /// Non-toggle buttons return to ENormal, an unchecked toggle goes to EHover rather than
        /// ENormal, and a checked toggle keeps its state. The tooltip is deactivated whether or not
        /// the button is dimmed.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {

            if (GetObjectState() != ObjectState.EDimmed)
            {
                if (m_bIsToggle == false)
                {
                    SetObjectState(ObjectState.ENormal);

                    base.OnMouseLeave(e);
                }
                else
                {
                    if (m_bIsChecked == false)
                    {
                        SetObjectState(ObjectState.EHover);
                    }
                }
            }

            if (m_toolTip != null)
            {
                m_toolTip.Active = false;
            }
        }
        /// <summary>
        /// Shows hover unless the button is dimmed or is a checked toggle, then activates the
        /// tooltip. The base handler runs only for non-toggle buttons.
        /// </summary>
        protected override void OnMouseEnter(EventArgs e)
        {

            // make sure the mouse cursor is as you set it to be
            if (m_bUseHandCursor)
            {
                this.Cursor = Cursors.Hand;
            }


            if (GetObjectState() != ObjectState.EDimmed)
            {
                if (m_bIsToggle == false)
                {
                    SetObjectState(ObjectState.EHover);

                    base.OnMouseEnter(e);
                }
                else
                {
                    if (m_bIsChecked == false)
                    {
                        SetObjectState(ObjectState.EHover);
                    }
                }
            }

            if (m_toolTip != null)
            {
                m_toolTip.Active = true;
            }

        }



        /// <summary>
        /// Each move repaints synchronously while not dimmed, and reasserts the hand cursor and the
        /// tooltip.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs mevent)
        {
            // make sure the mouse cursor is as you set it to be
            if (m_bUseHandCursor)
            {
                this.Cursor = Cursors.Hand;
            }



            if (GetObjectState() != ObjectState.EDimmed)
            {
                this.Invalidate();
                this.Update();
            }

            if (m_toolTip != null)
            {
                m_toolTip.Active = true;
            }

            base.OnMouseMove(mevent);
        }
        protected override void OnMouseHover(EventArgs e)
        {
            base.OnMouseHover(e);

            if (m_toolTip != null)
            {
                m_toolTip.Active = true;
            }
        }

        /// <summary>
        /// Invokes every subscriber with this button as sender. Any exception from a handler is
        /// caught and discarded, and the handlers' return values are ignored.
        /// </summary>
        public void FireSkinButtonClicked(CmdObject cmdObject, object data)
        {
            try
            {
                if (SkinButtonClickedEvent != null)
                {
                    SkinButtonClickedEvent(this, cmdObject, data);
                }
            }
            catch(Exception)
            {
            }
        }

        void SkinButton_Click(object sender, EventArgs e)
        {

            if (GetObjectState() != ObjectState.EDimmed)
            {
                SetObjectState(ObjectState.ENormal);

                CmdObject cmdObject = new CmdObject();
                cmdObject.ButtonId = m_buttonId;
                cmdObject.DataId = m_dataId;
                cmdObject.ParentName = m_parent.Name;
                cmdObject.Tag = this.Tag;


            }
        }


        /// <summary>
        /// Resets Name to the parent's name, position and size to zero and text to empty. It also
        /// sets a transparent background and creates the fixed 8-point regular font returned by
        /// UsedFont.
        /// </summary>
        void InitializeMembers()
        {
            this.Name = m_parent.Name;
            this.Dock = DockStyle.None;

            this.Location = new Point(0, 0);
            this.Size = new Size(0, 0);
            this.Text = "";
            m_usedFont = new Font("Nokia Sans", 8, FontStyle.Regular);

            this.BackColor = Color.Transparent;

            m_buttonState = ObjectState.ENormal;
        }

        public Font UsedFont
        {
            get
            {
                return m_usedFont;
            }
        }


        public SkinObject SkinOptions
        {
            get
            {
                return m_skinOptions;
            }
        }

        /// <summary>
        /// These setters only store the flag; changing IsToggle or IsChecked neither repaints nor
        /// changes the skin state.
        /// </summary>
        public bool IsToggle
        {
            get
            {
                return m_bIsToggle;
            }
            set
            {
                m_bIsToggle = value;
            }
        }


        public bool IsChecked
        {
            get
            {
                return m_bIsChecked;
            }
            set
            {
                m_bIsChecked = value;
            }
        }


        public int ButtonIndex
        {
            get
            {
                return m_buttonIndex;
            }
            set
            {
                m_buttonIndex = value;
            }
        }

        public bool IsHandCursorUsed
        {
            get
            {
                return m_bUseHandCursor;
            }
            set
            {
                m_bUseHandCursor = value;
            }
        }

        public bool IsWaitCursorUsed
        {
            get
            {
                return m_bUseWaitCursor;
            }
            set
            {
                m_bUseWaitCursor = value;
            }
        }

    }
}
