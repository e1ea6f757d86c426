/*
 * Stacks skinned buttons and other controls in a vertical panel, tracks which one is active and
 * lays them out against the parent panel. AddButton and AddControl append children at a running
 * vertical offset and grow the panel height to match. The Recalculate overloads later re-stack the
 * same children from the top, using each child's Bottom. ActiveButtonChanged first clears every
 * child through ResetObjectStates, then pushes the chosen one and repaints through UpdateButtons;
 * IdentifyWithObject decides whether the chosen one is the sender itself or the child whose Name
 * equals the ButtonId text. Main form and background lookups are passed on to m_parent.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using Aldavo.Common;

using System.Security.Permissions;

namespace JalroTor
{
    /// <summary>
    /// SkinButtonGroup.
    /// </summary>
    public class SkinButtonGroup : SkinPanel
    {
        /// <summary>
        /// Makes sure the children are disposed and the base is called only once, even when Dispose
        /// runs again.
        /// </summary>
        private bool disposed = false;

        public delegate AldavoError ActiveButtonChangedEvent(object sender, ButtonId id);
        public ActiveButtonChangedEvent activeButtonChangedDelegate;

        /// <summary>
        /// Set by the constructor and used for main form, background and client area lookups; the
        /// SkinTabControl constructor replaces it with its header.
        /// </summary>
        public SkinPanel m_parent;
        /// <summary>
        /// m_x and m_y are only read and written by GetPosition and SetPosition; changing them does
        /// not move the control.
        /// </summary>
        protected int m_x;
        protected int m_y;
        protected int m_width;
        protected int m_height;

        /// <summary>
        /// Counts additions; ClearList sets it back to zero, while GetButtonCount reports
        /// Controls.Count instead.
        /// </summary>
        protected int m_buttonCount;
        /// <summary>
        /// Running offsets for the next appended child: AddButton and AddControl advance
        /// m_nextButtonY, and SkinTabControl.AddButton advances m_nextButtonX.
        /// </summary>
        protected int m_nextButtonY;
        protected int m_nextButtonX;

        protected ButtonGroupMode m_mode;
        /// <summary>
        /// Chooses how the active child is found: true uses the sender control itself, false uses
        /// the child whose Name matches the ButtonId text.
        /// </summary>
        protected bool m_bIdentifyWithObject;

        /// <summary>
        /// The base receives the parent's main form, and ResizeRedraw makes the panel repaint
        /// whenever its size changes.
        /// </summary>
        public SkinButtonGroup(SkinPanel parent)
            : base(parent.GetMainForm())
        {
            // Dissable AutoScroll inside specified panel
            AutoScroll = false;
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            m_parent = parent;
            this.Name = "";
            BorderStyle = BorderStyle.None;
        }

        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                try
                {
                    if (disposing)
                    {
                        // Disposing a child removes it from this collection, so taking index 0
                        // each time reaches every child, and the loop ends when the collection is
                        // empty.
                        while (this.Controls.Count > 0)
                        {
                            this.Controls[0].Dispose();
                        }
                        this.Controls.Clear();
                    }
                    this.disposed = true;
                }
                finally
                {
                    // Runs even if a child's Dispose throws, so the base panel is still released.
                    base.Dispose(disposing);
                }
            }
        }

        /// <summary>
        /// The order matters: every child is reset first, so that only the chosen one ends up
        /// pushed and, for a radio button, expanded and checked.
        /// </summary>
        public override AldavoError ActiveButtonChanged(object sender, ButtonId id)
        {
            int controlCount = this.Controls.Count;

            // reset all objects
            ResetObjectStates(sender, id);

            // set active object
            if (m_bIdentifyWithObject)
            {  
                // GetChildIndex throws when the sender is not a child of this panel, so in this
                // mode the sender must be one of the group's own controls.
                int index = this.Controls.GetChildIndex((Control)sender);

                if (this.Controls[index] is SkinRadioButton)
                {
                    SkinRadioButton activeRadioButton = (SkinRadioButton)this.Controls[index];
                
                    // first expand radio button
                    // expanding should not be done when mouse is down...
                    if (activeRadioButton.IsExpanded == false)
                    {
                        // A collapsed radio button is expanded before it is checked and pushed, so
                        // the active entry is always left expanded.
                        activeRadioButton.Expand();
                    }

                    activeRadioButton.Checked = true;

                    if (activeRadioButton != null)
                    {
                        activeRadioButton.SetObjectState(ObjectState.EPushed);
                    }
                }
                else
                {
                    // Any child that is not a SkinRadioButton is cast directly, so the children
                    // here must be radio or check buttons or the cast throws.
                    SkinCheckButton activeButton = (SkinCheckButton)this.Controls[index];

                    if (activeButton != null)
                    {
                        activeButton.SetObjectState(ObjectState.EPushed);
                    }
                }
            }
            else
            {
                // The string indexer looks up the child by Name, so buttons must be named after
                // their ButtonId; if no child matches, the lookup gives null and nothing is
                // pushed.
                if ((this.Controls[id.ToString()] as SkinRadioButton) != null)
                {
                    SkinRadioButton activeRadioButton = (SkinRadioButton)this.Controls[id.ToString()];
                    
                    // first expand radio button
                    // expanding should not be done when mouse is down...
                    if (activeRadioButton.IsExpanded == false)
                    {
                        activeRadioButton.Expand();
                    }

                    activeRadioButton.Checked = true;

                    if (activeRadioButton != null)
                    {
                        activeRadioButton.SetObjectState(ObjectState.EPushed);
                    }
                }
                else
                {
                    SkinCheckButton activeButton = (SkinCheckButton)this.Controls[id.ToString()];
                    
                    if (activeButton != null)
                    {
                        activeButton.SetObjectState(ObjectState.EPushed);
                    }
                }
            }
 
            UpdateButtons();

            return AldavoError.NoError;

        }

        public void ResetObjectStates(object sender, ButtonId id)
        {
            // Every child is cast to SkinButton, so the group may only hold controls derived from
            // SkinButton; dimmed buttons keep their state and all others return to normal.
            if (m_bIdentifyWithObject)
            {
                int controlCount = this.Controls.Count;
                for (int i = 0; i < controlCount; i++)
                {
                    Control control = this.Controls[i];
                    SkinButton button = (SkinButton)control;
                    if (button.GetObjectState() != ObjectState.EDimmed)
                    {
                        button.SetObjectState(ObjectState.ENormal);
                    }

                    // The exact type name is compared, so subclasses of SkinRadioButton are not
                    // treated as radio buttons here.
                    if (control.GetType().Name == "SkinRadioButton")
                    {
                        SkinRadioButton rButton = (SkinRadioButton)control;
                        // The sender is not collapsed, so it does not close and reopen; it is
                        // still unchecked here and checked again by ActiveButtonChanged.
                        if (!rButton.Equals(sender))
                        {
                            rButton.Collapse();
                        }
                        rButton.Checked = false;
                    }
                }
            }
            else
            {
                int controlCount = this.Controls.Count;
                for (int i = 0; i < controlCount; i++)
                {
                    Control control = this.Controls[i];
                    SkinButton button = (SkinButton)control;
                    if (button.GetObjectState() != ObjectState.EDimmed)
                    {
                        button.SetObjectState(ObjectState.ENormal);
                    }

                    if (control.GetType().Name == "SkinRadioButton")
                    {
                        SkinRadioButton rButton = (SkinRadioButton)control;
                        // The same rule applied by ButtonId: the radio button whose id matches
                        // stays expanded.
                        if (rButton.m_buttonId != id)
                        {
                            rButton.Collapse();
                        }
                        rButton.Checked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Unlike ResetObjectStates, this collapses every radio button and clears it with
        /// SetCheckState rather than the Checked property.
        /// </summary>
        public void ResetAllButtons()
        {
            int controlCount = this.Controls.Count;
            for (int i = 0; i < controlCount; i++)
            {
                Control control = this.Controls[i];
                SkinButton button = (SkinButton)control;
                if (button.GetObjectState() != ObjectState.EDimmed)
                {
                    button.SetObjectState(ObjectState.ENormal);
                }

                if (control.GetType().Name == "SkinRadioButton")
                {
                    SkinRadioButton rButton = (SkinRadioButton)control;
                    rButton.Collapse();
                    rButton.SetCheckState(false);
                }
            }
        }

        public void UpdateButtons()
        {
            int controlCount = this.Controls.Count;

            for (int i = 0; i < controlCount; i++)
            {
                Control control = this.Controls[i];
                // Invalidate followed by Update repaints each child at once instead of waiting for
                // the next paint cycle.
                control.Invalidate();
                control.Update();
            }
        }

        /// <summary>
        /// Re-stacks the children with no gaps and keeps their sizes: the first goes at the display
        /// rectangle's top-left and each next one at the previous child's Bottom, so children 25,
        /// 30 and 20 high get tops 0, 25 and 55 when the display area starts at 0.
        /// </summary>
        public override AldavoError Recalculate()
        {
            AldavoError err = AldavoError.NoError;
 
            int scrollWidth = m_parent.GetMainForm().GetVScrollWidth();

            m_parent.GetMainForm().GetHScrollHeight();

            // Resize panel to main window
            if (m_parent != null)
            {
                Rectangle rect = m_parent.ClientRectangle;

                int controlCount = this.Controls.Count;
                
                // Recalculate position
                // Get X
                int left = this.DisplayRectangle.Top;
                int x = this.DisplayRectangle.Left;

                for (int i = 0; i < controlCount; i++)
                {
                    Control control = Controls[i];

                    // Plain and check buttons move through SetPosition, radio buttons are laid out
                    // again at their current size, and any other control just gets a new Location.
                    if (control.GetType().Name == "SkinButton" || control.GetType().Name == "SkinCheckButton")
                    {
                        SkinButton button = (SkinButton)control;
                        button.SetPosition(x, left);
                    }
                    else if (control.GetType().Name == "SkinRadioButton")
                    {
                        SkinRadioButton radioButton = (SkinRadioButton)control;
                        radioButton.Recalculate(x, left,
                            radioButton.Width,
                            radioButton.Height);
                    }
                    else
                    {
                        control.Location = new Point(x, left);
                    }

                    left = control.Bottom;
                }
            }

            base.Recalculate();

            return err;
        }

        /// <summary>
        /// Moves and sizes the panel, then stacks the skin buttons with each child's bottom margin
        /// as the gap, and stretches them to the panel width less the vertical scrollbar when that
        /// is shown.
        /// </summary>
        public override AldavoError Recalculate(int x, int y, int width, int height)
        {
            AldavoError err = AldavoError.NoError;

            int scrollWidth = m_parent.GetMainForm().GetVScrollWidth();

            m_parent.GetMainForm().GetHScrollHeight();

            // Example: a width of 300 and a display left of 0, with GetVScrollWidth returning 17
            // and the scrollbar visible, gives buttons 283 wide; without the scrollbar they are
            // 300 wide.
            int widthOffset = scrollWidth;

            if (!VerticalScroll.Visible)
            {
                widthOffset = 0;
            }
            HorizontalScroll.Visible = false;

            // Resize panel to main window
            if (m_parent != null)
            {
                int controlCount = this.Controls.Count;

                this.Location = new Point(x, y);
                this.Width = width;
                this.Height = height;

                // Recalculate position
                // Get X
                int top = this.DisplayRectangle.Left;
                int topMarginal = this.DisplayRectangle.Top;

                for (int i = 0; i < controlCount; i++)
                {
                    Control control = Controls[i];

                    if (control.GetType().Name == "SkinButton" || control.GetType().Name == "SkinCheckButton")
                    {
                        SkinButton button = (SkinButton)control;
                        button.SetPosition(top, topMarginal);
                        button.Width = width - top - widthOffset;
                    }
                    else if (control.GetType().Name == "SkinRadioButton")
                    {
                        int newWidth = width - top - widthOffset;

                        SkinRadioButton radioButton = (SkinRadioButton)control;
                        radioButton.Recalculate(top, topMarginal,
                            newWidth,
                            radioButton.Height);
                    }

                    // Controls of other types are not moved in this overload, but they still push
                    // the next top down by their Bottom plus their bottom margin.
                    topMarginal = control.Bottom + control.Margin.Bottom;
                }
            }

            base.Recalculate();

            return err;
        }

        /// <summary>
        /// Returns only the stored coordinates; the control's Location may differ.
        /// </summary>
        public void GetPosition(ref int x, ref int y)
        {
            x = m_x;
            y = m_y;
        }

        public void SetPosition(int x, int y)
        {
            m_x = x;
            m_y = y;
        }

        public int GetButtonCount()
        {
            // Counts the actual children rather than reading m_buttonCount.
            return this.Controls.Count;
        }

        public override MainForm GetMainForm()
        {
            return m_parent.GetMainForm();
        }

        public override Bitmap GetParentBehind()
        {
            return m_parent.GetBehind();
        }

        /// <summary>
        /// The panel's own background is used when one is set, and the cast throws if that image is
        /// not a Bitmap; otherwise the parent's background is returned.
        /// </summary>
        public override Bitmap GetBehind()
        {
            if (BackgroundImage != null)
            {
                return (Bitmap)this.BackgroundImage;
            }

            return m_parent.GetBehind();
        }

        public AldavoError SetButtonGroupMode(ButtonGroupMode mode)
        {
            m_mode = mode;

            return AldavoError.NoError;
        }

        /// <summary>
        /// Each button goes at the client left, below the ones before it. m_nextButtonY grows by
        /// the height alone, while m_height also adds the skin's top and bottom marginals: two
        /// buttons 25 high with marginals 2 and 3 sit at 0 and 25 in a panel 60 high.
        /// </summary>
        public virtual AldavoError AddButton(SkinCheckButton button)
        {
            AldavoError err = AldavoError.NoError;

            int x;
            int y;

            Rectangle rect = this.ClientRectangle;
            x = rect.X;
            y = rect.Y + m_nextButtonY;

            m_nextButtonY += button.Height;

            m_height += button.Height + 
                button.SkinOptions.TopMarginal + 
                button.SkinOptions.BottomMarginal;

            // Set the button's position on its' parent panel
            button.Location = new Point(x, y);

            // Add button to panel
            this.Controls.Add((Control)button);

            m_buttonCount++;

            this.Height = m_height;

            Update();

            return err;
        }

        public virtual AldavoError AddControl(Control ctrl)
        {
            AldavoError err = AldavoError.NoError;

            int x;
            int y;
            Rectangle rect = this.ClientRectangle;

            x = rect.X;
            y = rect.Y + m_nextButtonY;

            // Here the offset and the height both include the control's margins, so a control 20
            // high with top and bottom margins of 3 moves the next one down by 26.
            m_nextButtonY += ctrl.Height + ctrl.Margin.Top + ctrl.Margin.Bottom;

            m_height += ctrl.Height + 
                ctrl.Margin.Top + ctrl.Margin.Bottom;

            // Set the button's position on its' parent panel
            ctrl.Location = new Point(x, y);

            // Add button to panel
            this.Controls.Add(ctrl);

            m_buttonCount++;

            if (ctrl is SkinRadioButton)
            {
                SkinRadioButton radioButton = (SkinRadioButton)ctrl;
                // Radio buttons start collapsed, and ActiveButtonChanged expands the active one.
                radioButton.Collapse();
            }

            this.Height = m_height;

            Update();

            return err;
        }

        /// <summary>
        /// Zeroes the size, position and counter and removes the children without disposing them.
        /// It then runs the layout again, which in a derived class is that class's own Recalculate
        /// override, and forces the panel and its children to repaint.
        /// </summary>
        public AldavoError ClearList()
        {
            AldavoError err = AldavoError.NoError;

            this.Height = this.m_height = 0;
            this.Width = this.m_width = 0;
            this.Location = new Point(0, 0);

            m_x = m_y = 0;

            m_buttonCount = 0;

            this.Controls.Clear();

            Recalculate();

            this.Invalidate(true);
            this.Update();

            return err;
        }

        [PermissionSet(SecurityAction.Demand, Name="FullTrust")]

        protected override void WndProc(ref Message m)
        { // WM_MOUSEWHEEL
            // Mouse-wheel messages are dropped before the base handler sees them, so the wheel
            // never scrolls this panel.
            if (m.Msg == Win32API.WM_MOUSEWHEEL)
            {
                return;
            }
            base.WndProc(ref m);
        }


        /// <summary>
        /// Read on every ActiveButtonChanged and ResetObjectStates call, so changing it switches
        /// the lookup method at once.
        /// </summary>
        public bool IdentifyWithObject
        {
            get
            {
                return m_bIdentifyWithObject;
            }

            set
            {
                m_bIdentifyWithObject = value;
            }
        }
    }
}
