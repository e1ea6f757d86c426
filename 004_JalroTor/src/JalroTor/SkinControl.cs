using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Aldavo.Common;
using System.Drawing;
using Common;

namespace JalroTor
{
    /*
    * For aldavo official use only(Special skinning)
    * This class is for special skinning with new engine.
    * So this class is actually a very small object.
    */
    public class SkinControl
    {
        private SkinItemNew m_parent;
        private VirtualNode m_virtualNodeParent;
        private MainForm m_mainForm;
        private SkinObjectNew m_skinObject;
        private List<SkinObjectNew> m_objects;
        private int m_virtualX;     //We need multiple virtual coordinate system
        private int m_virtualY;
        private int m_virtualWidth;
        private int m_virtualHeight;
        private int m_right;
        
        private int m_itemIndex;
        private int m_positionX;    //Absolute position in the root virtual control
        private int m_positionY;

        private bool m_bIsVisible = true;
        private VirtualType m_type = VirtualType.EOther;        //virtual control type
        private CommandItem m_cmdItem;

        protected bool m_bIsScaled;
        private string m_name;
        private bool m_bUseOverlayIcon;

        protected string m_text;

        private Bitmap m_overlayIconBitmap;
        

        public event VirtualSizeChanged VirtualSizeChangedEvent;
        public event VirtualPositionChanged VirtualPositionChangedEvent;
        public event VirtualMouseEnter VirtualMouseEnterEvent;
        public event VirtualMouseLeave VirtualMouseLeaveEvent;
        public event VirtualMouseMove VirtualMouseMoveEvent;
        public event VirtualMouseDown VirtualMouseDownEvent;
        public event VirtualMouseUp VirtualMouseUpEvent;
        public event ObjectStateChanged ObjectStateChangedEvent;

        public int ItemIndex
        {
            get { return m_itemIndex; }
            set { m_itemIndex = value; }
        }
        public Bitmap OverlayIconBitmap
        {
            get { return m_overlayIconBitmap; }
            set { m_overlayIconBitmap = value; }
        }
        public string Text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public SkinItemNew Parent
        {
            get
            {
                return m_parent;
            }
            set
            {
                m_parent = value;
            }
        }

        public VirtualNode NodeParent
        {
            get { return m_virtualNodeParent; }
            set { m_virtualNodeParent = value; }
        }

        public bool IsOverlayIcon
        {
            get { return m_bUseOverlayIcon; }
            set { m_bUseOverlayIcon = value; }
        }

        public MainForm MainForm
        {
            get
            {
                return m_mainForm;
            }
            set
            {
                m_mainForm = value;
            }
        }

        public SkinObjectNew SkinObject
        {
            get
            {
                return m_skinObject;
            }
            set
            {
                m_skinObject = value;
            }
        }

        public List<SkinObjectNew> Objects
        {
            get
            {
                return m_objects;
            }
            set
            {
                m_objects = value;
            }
        }

        public int VirtualX
        {
            get
            {
                return m_virtualX;
            }
            set
            {
                m_virtualX = value;
            }
        }

        public int VirtualY
        {
            get
            {
                return m_virtualY;
            }
            set
            {
                m_virtualY = value;
            }
        }

        public int VirtualWidth
        {
            get
            {
                return m_virtualWidth;
            }
            set
            {
                m_virtualWidth = value;
                if (m_objects != null && m_objects.Count > 0)
                {
                    m_objects[0].VirtualWidth = m_virtualWidth;
                }
            }
        }

        public int VirtualHeight
        {
            get
            {
                return m_virtualHeight;
            }
            set
            {
                m_virtualHeight = value;
                if (m_objects != null && m_objects.Count > 0 && Objects[0] != null)
                { 
                    Objects[0].VirtualHeight = m_virtualHeight;
                }
            }
        }

        public int PositionX
        {
            get
            {
                return m_positionX;
            }
            set
            {
                m_positionX = value;
            }
        }

        public int PositionY
        {
            get
            {
                return m_positionY;
            }
            set
            {
                m_positionY = value;
            }
        }

        public int Right
        {
            get
            {
                return m_right;
            }
            set
            {
                m_right = value;
            }
        }

        public bool IsVisible
        {
            get
            {
                return m_bIsVisible;
            }
            set
            {
                m_bIsVisible = value;
            }
        }

        public VirtualType Type
        {
            get
            {
                return m_type;
            }
            set
            {
                m_type = value;
            }
        }

        public CommandItem CmdItem
        {
            get
            {
                return m_cmdItem;
            }
            set
            {
                m_cmdItem = value;
            }
        }

        public bool IsScalable
        {
            get
            {
                return m_bIsScaled;
            }
            set
            {
                m_bIsScaled = value;
            }
        }

        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
            }
        }
        /*
         * Constructor for virtual control after nodetree node member
         * has been added into skin item node tree
         */
        public SkinControl(SkinItemNew parent, VirtualType type, CommandItem cmdItem)
        {
            m_parent = parent;
            m_mainForm = parent.MainForm;
            m_objects = new List<SkinObjectNew>();
            m_skinObject = new SkinObjectNew(this, m_mainForm);

            m_parent.VirtualSizeChangedEvent += new VirtualSizeChanged(m_parent_VirtualSizeChangedEvent);
            m_parent.VirtualPositionChangedEvent += new VirtualPositionChanged(m_parent_VirtualPositionChangedEvent);
            m_positionY = 0;
            m_positionX = 0;
            VirtualPositionChangedEvent += new VirtualPositionChanged(SkinControl_VirtualPositionChangedEvent);
            VirtualSizeChangedEvent += new VirtualSizeChanged(SkinControl_VirtualSizeChangedEvent);
            VirtualMouseMoveEvent += new VirtualMouseMove(SkinControl_VirtualMouseMoveEvent);
            m_skinObject.ObjectStateChangedEvent += new ObjectStateChanged(m_skinObject_ObjectStateChangedEvent);

            m_parent.VirtualMouseMoveEvent += new VirtualMouseMove(m_parent_VirtualMouseMoveEvent);
            m_parent.VirtualMouseLeaveEvent += new VirtualMouseLeave(m_parent_VirtualMouseLeaveEvent);
            m_parent.VirtualMouseUpEvent += new VirtualMouseUp(m_parent_VirtualMouseUpEvent);
            m_parent.VirtualMouseDownEvent += new VirtualMouseDown(m_parent_VirtualMouseDownEvent);
            m_parent.VirtualMouseEnterEvent += new VirtualMouseEnter(m_parent_VirtualMouseEnterEvent);
            m_parent.PositionChangedEvent += new PositionChanged(m_parent_PositionChangedEvent);
            m_type = type;
            m_cmdItem = cmdItem;
        }

        public SkinControl(VirtualNode parent, VirtualType type, CommandItem cmdItem)
        {
            m_virtualNodeParent = parent;
            m_mainForm = parent.MainForm;
            m_objects = new List<SkinObjectNew>();
            m_skinObject = new SkinObjectNew(this, m_mainForm);

            m_virtualNodeParent.VirtualSizeChangedEvent += new VirtualSizeChanged(m_virtualNodeParent_VirtualSizeChangedEvent);
            m_virtualNodeParent.VirtualPositionChangedEvent += new VirtualPositionChanged(m_virtualNodeParent_VirtualPositionChangedEvent);
            m_positionY = 0;
            m_positionX = 0;
            VirtualPositionChangedEvent += new VirtualPositionChanged(SkinControl_VirtualPositionChangedEvent);
            VirtualSizeChangedEvent += new VirtualSizeChanged(SkinControl_VirtualSizeChangedEvent);
            VirtualMouseMoveEvent += new VirtualMouseMove(SkinControl_VirtualMouseMoveEvent);
            m_skinObject.ObjectStateChangedEvent += new ObjectStateChanged(m_skinObject_ObjectStateChangedEvent);
           
            m_type = type;
            m_cmdItem = cmdItem;
        }

        /* if the control's parent is virtualNode type, since this type is not derived
         * from the base class, we need to check it 
         */
        void m_virtualNodeParent_VirtualPositionChangedEvent(int virtualX, int virtualY)
        {
            m_virtualX = virtualX;
            m_virtualY = virtualY;
            FireVirtualPositionChangedEvent(m_virtualX, m_virtualY);
        }
        
        void m_virtualNodeParent_VirtualSizeChangedEvent(object sender, int virtualWidth, int virtualHeight)
        {
        }

        /*
         * Fire an preudo client object state changed event
         * so that the engine can only handle client object Events
         * These events include:
         * MouseEnter
         * MouseLeave
         * MouseDown
         * MouseUp
         * MouseMove
         */
        void m_skinObject_ObjectStateChangedEvent(ObjectState state, Rectangle rcUpdate)
        {
            FireObjectStateChangedEvent(state, rcUpdate);
        }

        //We should keep the absolute position of the node in the virtual
        //control tree's position so let's calculate it out here
        void m_parent_PositionChangedEvent(int positionX, int positionY)
        {
            m_positionX += positionX;
            m_positionY += positionY;
        }

        /*
         * We need to make sure all the events which have been handled by the child
         * will be fired by the child, instead of letting the parent to fire all its
         * child's events.
         */
        void m_parent_VirtualMouseEnterEvent(int vCursorX, int vCursorY)
        {
            m_skinObject.IsFocused = true;
            FireVirtualMouseEnterEvent(vCursorX, vCursorY);
        }

        void m_parent_VirtualMouseDownEvent(int vCursorX, int vCursorY)
        {
            if (IsCursorOver(vCursorX, vCursorY))
            {
                m_skinObject.IsFocused = true;
                FireVirtualMouseDownEvent(vCursorX, vCursorY);
            }
            else
            {
                m_skinObject.IsFocused = false;
                FireVirtualMouseLeaveEvent(vCursorX, vCursorY);
            }
        }

        void m_parent_VirtualMouseUpEvent(int vCursorX, int vCursorY)
        {
            if (IsCursorOver(vCursorX, vCursorY))
            {
                m_skinObject.IsFocused = true;
                FireVirtualMouseUpEvent(vCursorX, vCursorY);
            }
            else
            {
                m_skinObject.IsFocused = false;
                FireVirtualMouseLeaveEvent(vCursorX, vCursorY);
            }
        }

        void SkinControl_VirtualMouseMoveEvent(int vCursorX, int vCursorY)
        {
        }

        void m_parent_VirtualMouseLeaveEvent(int vCursorX, int vCursorY)
        {
            m_skinObject.IsFocused = false;
            FireVirtualMouseLeaveEvent(vCursorX, vCursorY);
        }

        void m_parent_VirtualMouseMoveEvent(int vCursorX, int vCursorY)
        {
            if (IsCursorOver(vCursorX, vCursorY))
            {
                m_skinObject.IsFocused = true;
                FireVirtualMouseMoveEvent(vCursorX, vCursorY);
            }
            else
            {
                m_skinObject.IsFocused = false;
                FireVirtualMouseLeaveEvent(vCursorX, vCursorY);
            }
        }

        //Set up the size this control, by setting the size of width and height
        void SkinControl_VirtualSizeChangedEvent(object sender, int virtualWidth, int virtualHeight)
        {
            m_virtualHeight = virtualHeight;
            m_virtualWidth = virtualWidth;
        }

        void SkinControl_VirtualPositionChangedEvent(int virtualX, int virtualY)
        {
        }

        void m_parent_VirtualPositionChangedEvent(int virtualX, int virtualY)
        {
            m_virtualX = virtualX;
            m_virtualY = virtualY;
            FireVirtualPositionChangedEvent(m_virtualX, m_virtualY);
        }

        ~SkinControl()
        {
            if (m_parent != null)
            {
                m_parent.VirtualSizeChangedEvent -= new VirtualSizeChanged(m_parent_VirtualSizeChangedEvent);
                m_parent.VirtualPositionChangedEvent -= new VirtualPositionChanged(m_parent_VirtualPositionChangedEvent);
            }
            if (m_virtualNodeParent != null)
            {
                m_virtualNodeParent.VirtualSizeChangedEvent -= new VirtualSizeChanged(m_parent_VirtualSizeChangedEvent);
                m_virtualNodeParent.VirtualPositionChangedEvent -= new VirtualPositionChanged(m_parent_VirtualPositionChangedEvent);
            }
        }

        void m_parent_VirtualSizeChangedEvent(object sender, int virtualWidth, int virtualHeight)
        {
        }

        public AldavoError AddObject(SkinObjectNew skinObject)
        {
            if (skinObject == null)
                return AldavoError.EInvalidParameters;
            skinObject.ObjectStateChangedEvent += new ObjectStateChanged(skinObject_ObjectStateChangedEvent);
            m_objects.Add(skinObject);
            m_virtualWidth += skinObject.VirtualWidth;
            if (m_virtualHeight < skinObject.VirtualHeight) m_virtualHeight = skinObject.VirtualHeight;
            return AldavoError.ENoError;
        }

        /*
         * The background have a state change, the skin control will fire an event so that
         * the engine can add this rectangle into redraw list
         */
        void skinObject_ObjectStateChangedEvent(ObjectState state, Rectangle rcUpdate)
        {
            Rectangle r = new Rectangle(m_positionX + m_virtualX, m_positionY + m_virtualY, m_virtualWidth, m_virtualHeight);
            FireObjectStateChangedEvent(state, r);
        }

        //The following functions are wrapper functions which help to fire a virtaul event
        public void FireVirtualPositionChangedEvent(int virtualX, int virtualY)
        {
            if (VirtualPositionChangedEvent != null)
                VirtualPositionChangedEvent(virtualX, virtualY);
        }

        public void FireVirtualSizeChangedEvent(object sender, int virtualWidth, int virtualHeight)
        {
            if (VirtualSizeChangedEvent != null)
                VirtualSizeChangedEvent(sender, virtualWidth, virtualHeight);
        }

        public void FireVirtualMouseEnterEvent(int vCursorX, int vCursorY)
        {
            if (VirtualMouseEnterEvent != null)
                VirtualMouseEnterEvent(vCursorX, vCursorY);
        }

        public void FireVirtualMouseLeaveEvent(int vCursorX, int vCursorY)
        {
            if (VirtualMouseLeaveEvent != null)
                VirtualMouseLeaveEvent(vCursorX, vCursorY);
        }

        public void FireVirtualMouseMoveEvent(int vCursorX, int vCursorY)
        {
            if (VirtualMouseMoveEvent != null)
                VirtualMouseMoveEvent(vCursorX, vCursorY);
        }

        public void FireVirtualMouseDownEvent(int vCursorX, int vCursorY)
        {
            if (VirtualMouseDownEvent != null)
                VirtualMouseDownEvent(vCursorX, vCursorY);
        }

        public void FireVirtualMouseUpEvent(int vCursorX, int vCursorY)
        {
            if (VirtualMouseUpEvent != null)
                VirtualMouseUpEvent(vCursorX, vCursorY);
        }

        /*
         * this is crucial event to help engine to pick up the update rects
         */
        public void FireObjectStateChangedEvent(ObjectState state, Rectangle rcUpdate)
        {
            if (ObjectStateChangedEvent != null)
                ObjectStateChangedEvent(state, rcUpdate);
        }

        //Check if the cursor is over this virtual control
        private bool IsCursorOver(int vCursorX, int vCursorY)
        {
            int left = m_positionX + m_skinObject.LeftMarginal;
            int right = left + m_virtualWidth - m_skinObject.RightMarginal;
            int top = m_positionY + m_skinObject.TopMarginal;
            int bottom = top + m_virtualHeight - m_skinObject.BottomMarginal;
            if (vCursorX >= left && vCursorX <= right)
            {
                if (vCursorY >= top && vCursorY <= bottom)
                    return true;
                else
                    return false;
            }
            return false;
        }
    }
}
