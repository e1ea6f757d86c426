/*
 * Skinned radio button inside a SkinButtonGroup that can also hold child controls shown beneath it
 * when expanded. Each constructor sets five-state font colours and images, derives the text indent
 * from the state image width and records the collapsed height. SetSubControls must run before
 * Expand: it adds the children and adds up the expanded height. Expand and Collapse switch between
 * the two heights, show or hide the children and ask the group's parent to lay out again. Mouse
 * handlers move the button between normal, hover, pushed and dimmed states, and a press reports
 * the button to the group through ActiveButtonChanged.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using Aldavo.Common;

namespace JalroTor
{

    class SkinRadioButton : SkinButton
    {
        /// <summary>
        /// Only m_textLeftSpacing is given a value here (image width + 5); the other three spacings
        /// stay 0.
        /// </summary>
        protected int m_textLeftSpacing = 0;
        protected int m_textTopSpacing = 0;
        protected int m_textRightSpacing = 0;
        protected int m_textBottomSpacing = 0;

        protected StringAlignment m_verticalAlignement = StringAlignment.Center;
        protected StringAlignment m_horizontalAlignement = StringAlignment.Center;

        protected ButtonId          m_id;
        /// <summary>
        /// Owning group; a press reports to it, and Expand and Collapse call Recalculate on its
        /// m_parent.
        /// </summary>
        public SkinButtonGroup      m_parent            = null;
        List<Control>               m_controls          = null;
        bool                        m_checked           = false;
        /// <summary>
        /// Expanded height: the button's height when SetSubControls ran plus each child's height
        /// and top and bottom margins.
        /// </summary>
        int                         m_overallHeight     = 0;
        /// <summary>
        /// Collapsed height, recorded in the constructor and restored by Collapse.
        /// </summary>
        int                         m_currentHeight     = 0;
        bool                        m_bExpanded         = false;
        string                      m_key               = null;
        

        public event                CheckStateChanged CheckStateChangedEvent;
        public event                RadioButtonExpanded RadioButtonExpandedEvent;
        #region constructor, destructor, init

        
        public SkinRadioButton(SkinButtonGroup parent, string text, ButtonId id) : base(parent, id)
        {
            base.m_buttonId = id;
            m_id = id;
            this.Name = id.ToString();
            m_parent = parent;
            this.Text = text;
            this.Visible = true;
            this.BackColor = System.Drawing.Color.Transparent;
            // Five entries per array, one for each skin state; the fourth colour differs from the
            // others.
            String[] colors = { "COLOR5003", "COLOR5003", "COLOR5003", "COLOR3000", "COLOR5003" };
            m_skinOptions.SetFontColors(colors);
            String[] ids1 = { "PNG9039", "PNG9040", "PNG9041", "PNG9039", "PNG9042" };
            m_skinOptions.EnableMultistate(ids1);
            m_skinOptions.FireSkinChanged();
            m_currentHeight = this.Height;
            m_skinOptions.SetTransparent(true);
            m_skinOptions.SetSaveBehind(false);
            m_skinOptions.BottomMarginal = 8;
            m_verticalAlignement = StringAlignment.Center;
            m_horizontalAlignement = StringAlignment.Near;
            // The text starts 5 pixels to the right of the state image, e.g. a 16-pixel-wide image
            // gives an indent of 21.
            m_textLeftSpacing = m_skinOptions.GetStateFrame().Width + 5;
            // This constructor subscribes only the expanded handler; the other constructor
            // subscribes the check-state handler too.
            this.RadioButtonExpandedEvent += new RadioButtonExpanded(SkinRadioButton_RadioButtonExpandedEvent);
        }

        /// <summary>
        /// Empty handler; it means RadioButtonExpandedEvent always has a subscriber.
        /// </summary>
        void SkinRadioButton_RadioButtonExpandedEvent(object sender)
        {
        }

        void SkinRadioButton_CheckStateChangedEvent(object sender, bool checkState)
        {
        }

        /// <summary>
        /// Same set-up as the constructor above, with explicit position and size; the collapsed
        /// height is taken after the size is applied.
        /// </summary>
        public SkinRadioButton(SkinButtonGroup parent, string text, int x, int y, int width, int height, ButtonId id)
            : base(parent, id)
        {
            base.m_buttonId = id;
            m_id = id;
            this.Name = id.ToString();
            m_parent = parent;
            this.Text = text;
            this.Location = new Point(x, y);
            String[] colors = { "COLOR5003", "COLOR5003", "COLOR5003", "COLOR3000", "COLOR5003" };
            m_skinOptions.SetFontColors(colors);
            String[] ids1 = { "PNG9039", "PNG9040", "PNG9041", "PNG9039", "PNG9042" };
            m_skinOptions.EnableMultistate(ids1);
            m_skinOptions.FireSkinChanged();
            this.Width = width;
            this.Height = height;
            m_currentHeight = this.Height;
            m_skinOptions.SetTransparent(true);
            m_skinOptions.SetSaveBehind(false);
            m_skinOptions.BottomMarginal = 8;
            m_verticalAlignement = StringAlignment.Center;
            m_horizontalAlignement = StringAlignment.Near;
            m_textLeftSpacing = m_skinOptions.GetStateFrame().Width + 5;
            this.CheckStateChangedEvent += new CheckStateChanged(SkinRadioButton_CheckStateChangedEvent);
            this.RadioButtonExpandedEvent += new RadioButtonExpanded(SkinRadioButton_RadioButtonExpandedEvent);
        }
        #endregion

        #region implementation

        /// <summary>
        /// Moves and resizes the button, then stacks its child controls downwards. The left start
        /// (held in y0) is the state image width, and the top start is the state image height. Each
        /// child is placed at that left plus its own left margin and stretched to the right edge:
        /// with a 16x16 image, a left margin of 4 and width 200, a child sits at x 20, is 180 wide,
        /// and the next one starts below it. Always returns ENoError.
        /// </summary>
        public AldavoError Recalculate(int x, int y, int width, int height)
        {
            AldavoError retval = AldavoError.ENoError;
            this.Location = new Point(x, y);
            this.Width = width;
            this.Height = height;
            int controlCount = this.Controls.Count;
            int y0 = this.ClientRectangle.Left + m_skinOptions.GetStateFrame().Width;
            int y1 = this.ClientRectangle.Top + m_skinOptions.GetStateFrame().Height;
            
            for(int i = 0; i < controlCount; i++)
            {
                Control control = this.Controls[i];
                int cx = y0 + control.Margin.Left;
                control.Location = new Point(cx, y1);
                control.Width = this.Width - cx;
                y1 += control.Height;
            }

            return retval;
        }

        /// <summary>
        /// Does nothing without child controls. Otherwise it grows to the height worked out by
        /// SetSubControls, shows the children, raises the expanded event and asks the group's
        /// parent to lay everything out again.
        /// </summary>
        public AldavoError Expand()
        {
            if(Controls.Count == 0)
                return AldavoError.ENoError;
            m_bExpanded = true;
            this.Height = m_overallHeight;
            this.ClientSize = new Size(this.Width, this.Height);
            SetSubControlsVisible(true);
            FireRadioButtonExpanded(this);
            // Re-layout is needed because the button's new height moves the controls below it.
            m_parent.m_parent.Recalculate();
            return AldavoError.ENoError;
        }

        /// <summary>
        /// Restores the collapsed height from the constructor and hides the children; unlike
        /// Expand, it raises no event.
        /// </summary>
        public AldavoError Collapse()
        {
            if (Controls.Count == 0)
                return AldavoError.ENoError;
            m_bExpanded = false;
            this.Height = m_currentHeight;
            SetSubControlsVisible(false);
            m_parent.m_parent.Recalculate();
            return AldavoError.ENoError;
        }

        /// <summary>
        /// Adds every control as a child and recomputes the expanded height from the button's
        /// current height. For example, height 24 and two 20-pixel children with margins of 3 above
        /// and below give 24 + 26 + 26 = 76. Calling it again starts a new sum but adds to the
        /// controls already present.
        /// </summary>
        public AldavoError SetSubControls(List<Control> controls)
        {
            this.m_controls = controls;
            m_overallHeight = this.Height;
            int controlCount = controls.Count;

            for (int i = 0; i < controlCount; i++)
            {
                Control control = controls[i];
                m_overallHeight += control.Height + control.Margin.Top + control.Margin.Bottom;
                this.Controls.Add(control);
            }
            return AldavoError.ENoError;
        }

        /// <summary>
        /// Changes every child whose Name matches; no match leaves everything as it was.
        /// </summary>
        public void SetControlVisible(string controlName, bool visible)
        {
            foreach (Control c in this.Controls)
            {
                if (c.Name == controlName)
                    c.Visible = visible;
            }
        }

        /// <summary>
        /// Raises the event only when there are subscribers, because invoking a null delegate would
        /// throw.
        /// </summary>
        public void FireCheckStateChangedEvent(bool checkState)
        {
            if (this.CheckStateChangedEvent != null)
            {
                CheckStateChangedEvent(this, checkState);
            }
        }

        public void FireRadioButtonExpanded(object sender)
        {
            if (this.RadioButtonExpandedEvent != null)
            {
                RadioButtonExpandedEvent(sender);
            }
        }

        /// <summary>
        /// Sets the base class's checked field directly, without touching Checked or raising
        /// CheckStateChangedEvent.
        /// </summary>
        public void SetCheckState(bool state)
        {
            m_bIsChecked = state;
        }

        private AldavoError SetSubControlsVisible(bool visible)
        {
            int controlCount = this.Controls.Count;

            for (int i = 0; i < controlCount; i++)
            {
                Control control = this.Controls[i];
                // A child named DeviceNotConnectedWarning keeps its own visibility during expand
                // and collapse; SetControlVisible can change it.
                if (control.Name != "DeviceNotConnectedWarning")
                {
                    control.Visible = visible;
                    // Invalidate followed by Update repaints each child at once, not at the next
                    // idle paint.
                    control.Invalidate();
                    control.Update();
                }
            }
            return AldavoError.ENoError;
        }
        #endregion
        #region Control callbacks

        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            // Pressing an already pushed or dimmed button does nothing here; any other state
            // becomes pushed and the group is told which button is active.
            if (GetObjectState() != ObjectState.EPushed && GetObjectState() != ObjectState.EDimmed)
            {
                SetObjectState(ObjectState.EPushed);
                this.Name = m_id.ToString();
                m_parent.ActiveButtonChanged(this, m_id);
            }
            base.OnMouseDown(mevent);
        }

        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            base.OnMouseUp(mevent);
            // A button that is not pushed returns to hover on release; a pushed one becomes
            // pushed-hover. Dimmed is never changed.
            if (GetObjectState() != ObjectState.EPushed && GetObjectState() != ObjectState.EPushedHover && GetObjectState() != ObjectState.EDimmed)
            {
                SetObjectState(ObjectState.EHover);
                return;
            }
            if (GetObjectState() != ObjectState.EDimmed)
            {
                SetObjectState(ObjectState.EPushedHover);
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            // Pushed and dimmed states survive the pointer leaving; only unpushed buttons go back
            // to normal.
            if (GetObjectState() != ObjectState.EPushed && GetObjectState() != ObjectState.EPushedHover && GetObjectState() != ObjectState.EDimmed)
            {
                SetObjectState(ObjectState.ENormal);
            }
            this.Invalidate();
            this.Update();
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            // Entering turns an unpushed button to hover and a pushed one to pushed-hover; a
            // dimmed one keeps its state.
            if (GetObjectState() != ObjectState.EPushed && GetObjectState() != ObjectState.EPushedHover && GetObjectState() != ObjectState.EDimmed)
            {
                SetObjectState(ObjectState.EHover);
            }
            else if (GetObjectState() != ObjectState.EDimmed)
            {
                SetObjectState(ObjectState.EPushedHover);
            }
            this.Invalidate();
            this.Update();
        }

        protected override void OnMouseMove(MouseEventArgs mevent)
        {
            // Unlike enter, a move leaves a button in plain EPushed unchanged; only EPushedHover
            // is set again.
            if (GetObjectState() != ObjectState.EPushed && GetObjectState() != ObjectState.EPushedHover && GetObjectState() != ObjectState.EDimmed)
            {
                SetObjectState(ObjectState.EHover);
            }
            else if (GetObjectState() != ObjectState.EPushed && GetObjectState() != ObjectState.EDimmed)
            {
                SetObjectState(ObjectState.EPushedHover);
            }
            this.Invalidate();
            this.Update();
        }
        #endregion

        #region properties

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

        public bool Checked
        {
            get
            {
                return m_checked;
            }
            // Raises CheckStateChangedEvent on every assignment, even when the value does not
            // change.
            set
            {
                m_checked = value;
                FireCheckStateChangedEvent(m_checked);
            }
        }

        public bool IsExpanded
        {
            get
            {
                return m_bExpanded;
            }
            // Sets only the flag; it does not resize the button or show its children the way
            // Expand and Collapse do.
            set
            {
                m_bExpanded = value;
            }
        }

        public string Key
        {
            get
            {
                return m_key;
            }
            set
            {
                m_key = value;
            }
        }
        #endregion
    }
}
