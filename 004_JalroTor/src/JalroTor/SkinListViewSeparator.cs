/*
 * Draws a 3-pixel vertical bar that the user can drag sideways, reporting each new position
 * through SeparatorPositionChangedEvent. Mouse down starts a drag, mouse move shifts the bar and
 * fires the event, and mouse up ends the drag. The IsDraggable flag gates each of these handlers,
 * but not the final clear in OnMouseUp or the cursor reset on leave. The image behind the bar
 * comes from the parent panel given to the constructor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


namespace JalroTor
{

    public class SkinListViewSeparator : SkinPanel
    {
        public event SeparatorPositionChanged SeparatorPositionChangedEvent;  //!< Event
        private SkinPanel m_parent;
        /// <summary>
        /// True from mouse down to mouse up while dragging is allowed; MouseMove moves the bar only
        /// while this is set.
        /// </summary>
        private bool m_bDragged;
        private bool m_bIsDraggable = true;

        public SkinListViewSeparator(SkinPanel parent, string id)
            : base(parent.GetMainForm())
        {
            // The base constructor receives the main form, so the parent is kept separately for
            // its height and for GetParentBehind.
            m_parent = parent;
            
            this.Width = 3;
            this.Name = id;
            this.m_skinOptions.SetMarginals((uint)0,(uint)0,(uint)0,(uint)0);
            
            this.Height = parent.Height;
            base.m_skinOptions.GradientType = GradientType.ELinearThreeColors ;
            // The gradient runs from fully transparent to opaque, both in the same gray.
            Color from = Color.FromArgb(0,157,157,157);
            Color to = Color.FromArgb(255,157,157,157);
            base.m_skinOptions.EnableGradient(from, to); 
            this.MouseMove += new MouseEventHandler(this.SkinListViewSeparator_MouseMove);
            this.MouseDown += new MouseEventHandler(this.SkinListViewSeparator_MouseDown);
            this.MouseUp += new MouseEventHandler(this.SkinListViewSeparator_MouseUp);
            this.MouseLeave += new EventHandler(this.SkinListViewSeparator_MouseLeave);
            this.MouseEnter += new EventHandler(this.SkinListViewSeparator_MouseEnter);
            // Subscribing this empty handler means the event always has at least one subscriber.
            this.SeparatorPositionChangedEvent += new SeparatorPositionChanged(this.SkinListViewSeparator_SeparatorPositionChangedEvent);
            
        }

        public void FireSeparatorPositionChanged(int x, int y, string key)
        {
            if (SeparatorPositionChangedEvent != null)
            {
                this.SeparatorPositionChangedEvent(x, y, key);
            }
        }

        private void SkinListViewSeparator_SeparatorPositionChangedEvent(int x, int y, string key)
        {
                   
        }

        private void SkinListViewSeparator_MouseEnter(object sender, EventArgs e)
        {
            if (this.m_bIsDraggable == false)
            {
                return;
            }

            this.Cursor = Cursors.VSplit;
        }

        private void SkinListViewSeparator_MouseLeave(object sender, EventArgs e)
        {
            // The cursor is reset on leave whether or not dragging is allowed.
            this.Cursor = Cursors.Default;
        }

        void SkinListViewSeparator_MouseUp(object sender, MouseEventArgs e)
        {
            if (this.m_bIsDraggable == false)
            {
                return;
            }

            this.m_bDragged = false;
        }
        void SkinListViewSeparator_MouseDown(object sender, MouseEventArgs e)
        {
            if (this.m_bIsDraggable == false)
            {
                return;
            }

            this.m_bDragged = true;
        }
        void SkinListViewSeparator_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.m_bIsDraggable == false)
            {
                return;
            }

            this.Cursor = Cursors.VSplit;
            if (this.m_bDragged)
            {
                // Centers the bar on the cursor: with the bar at X 100 and the mouse at 5 inside
                // the 3-pixel bar, 100 + 5 - 1 gives 104. Y is kept, so the bar moves only
                // horizontally.
                int x = this.Location.X + e.X -this.Width/2;
                int y = this.Location.Y;
                this.Location = new Point(x, y);
                // Listeners receive the new x and y and this separator's Name, which is the id
                // passed to the constructor.
                this.FireSeparatorPositionChanged(x,y, this.Name);
            }
        }

        public override Bitmap GetParentBehind()
        {
            // The background for transparent drawing comes from the parent panel's saved image.
            return this.m_parent.GetBehind();
        }

        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            base.OnMouseUp(mevent);
            // This runs after the MouseUp handlers and clears the flag even when IsDraggable is
            // false, so a drag started before IsDraggable was turned off still ends here.
            this.m_bDragged = false;
        }

        public bool IsDraggable
        {
            get
            {
                return this.m_bIsDraggable ;
            }
            set
            {
                this.m_bIsDraggable = value;
            }
        }

        public bool IsDragged
        {
            get
            {
                return this.m_bDragged ;
            }
            set
            {
                this.m_bDragged = value;
            }
        }

    }
}
