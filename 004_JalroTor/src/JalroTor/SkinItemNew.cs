using System;
using System.Collections.Generic;
using System.Drawing;

using Aldavo.Common;
using Aldavo.Common.DataTypes;

using Common;

namespace JalroTor
{
	public class SkinItemNew
	{
		#region Events

        public event VirtualSizeChanged VirtualSizeChangedEvent;
        public event VirtualPositionChanged VirtualPositionChangedEvent;
        public event VirtualMouseEnter VirtualMouseEnterEvent;
        public event VirtualMouseLeave VirtualMouseLeaveEvent;
        public event VirtualMouseMove VirtualMouseMoveEvent;
        public event VirtualMouseDown VirtualMouseDownEvent;
        public event VirtualMouseUp VirtualMouseUpEvent;
        public event PositionChanged PositionChangedEvent;
        public event UpdatePositions UpdatePositionsEvent;
        public event CheckStatusChanged CheckStatusChangedEvent;
        public event ObjectStateChanged ObjectStateChangedEvent;

        #endregion

        private SkinObjectGroupNew            m_parent;
        private MainForm                            m_mainForm;
        private SkinObjectNew                      m_skinObject;
        private List<SkinControl>       m_controls;

        private int                                         m_virtualX;
        private int                                         m_virtualY;
        private int                                         m_virtualWidth;
        private int                                         m_minimumWidth;
        private int                                         m_virtualHeight;
        private int                                         m_positionX;
        private int                                         m_positionY;

        private bool                                      m_bSelectionEnabled;
        private bool                                      m_bSelected;

        private Bitmap                                   m_backGroundImage;
        private bool                                      m_bIsVisible = true;

        private SkinItem m_columnHeader;

        public SkinItemNew(SkinObjectGroupNew parent)
        {
            m_parent = parent;
            m_mainForm = parent.MainForm;
            m_controls = new List<SkinControl>();

            m_skinObject = new SkinObjectNew(m_mainForm);
            m_skinObject.ObjectStateChangedEvent += new ObjectStateChanged(m_skinObject_ObjectStateChangedEvent);
            m_parent.VirtualPositionChangedEvent += new VirtualPositionChanged(m_parent_VirtualPositionChangedEvent);

            // Create Callbacks
            VirtualSizeChangedEvent += new VirtualSizeChanged(SkinItemNew_VirtualSizeChangedEvent);
            VirtualPositionChangedEvent += new VirtualPositionChanged(SkinItemNew_VirtualPositionChangedEvent);
            VirtualMouseEnterEvent += new VirtualMouseEnter(SkinItemNew_VirtualMouseEnterEvent);
            VirtualMouseLeaveEvent += new VirtualMouseLeave(SkinItemNew_VirtualMouseLeaveEvent);
            VirtualMouseMoveEvent += new VirtualMouseMove(SkinItemNew_VirtualMouseMoveEvent);
            VirtualMouseDownEvent += new VirtualMouseDown(SkinItemNew_VirtualMouseDownEvent);
            VirtualMouseUpEvent += new VirtualMouseUp(SkinItemNew_VirtualMouseUpEvent);
            PositionChangedEvent += new PositionChanged(SkinItemNew_PositionChangedEvent);
            UpdatePositionsEvent += new UpdatePositions(SkinItemNew_UpdatePositionsEvent);
            CheckStatusChangedEvent += new CheckStatusChanged(SkinItemNew_CheckStatusChangedEvent);
        }
        private void SkinItemNew_CheckStatusChangedEvent(bool checkState, int itemBottom)
        {
        }

        private void m_skinObject_ObjectStateChangedEvent(ObjectState state, Rectangle rcUpdate)
        {
            FireObjectStateChangedEvent(state, rcUpdate);
        }

        private void SkinItemNew_PositionChangedEvent(int positionX, int positionY)
        {
        }

        private void SkinItemNew_VirtualMouseUpEvent(int vCursorX, int vCursorY)
        {
        }

        private void SkinItemNew_VirtualMouseDownEvent(int vCursorX, int vCursorY)
        {
        }

        private void SkinItemNew_VirtualMouseMoveEvent(int vCursorX, int vCursorY)
        {
        }

        private void SkinItemNew_VirtualMouseLeaveEvent(int vCursorX, int vCursorY)
        {
        }

        private void SkinItemNew_VirtualMouseEnterEvent(int vCursorX, int vCursorY)
        {
        }

        private void SkinItemNew_UpdatePositionsEvent()
        {
            try
            {
                int count = m_controls.Count;
                int columOffset = 0;

                int columns = 0;
                if (m_columnHeader != null)
                {
                    columns = m_columnHeader.Controls.Count;
                }

                int m, j;
                if (m_parent.IsCheckbox)
                {
                    for (j = 1; j < count; j++)
                    {
                        if (j == 1)
                        {
                            this.m_controls[j].PositionX = this.m_controls[0].PositionX + this.m_controls[0].VirtualWidth;
                        }
                        else
                        {
                            if (columOffset < columns)
                            {
                                this.m_controls[j].PositionX = this.m_columnHeader.Controls[columOffset].Location.X;
                            }
                            else
                            {
                                this.m_controls[j].PositionX = this.m_controls[j - 1].PositionX + this.m_controls[j - 1].VirtualWidth;
                            }
                        }
                        columOffset += 2;
                    }
                }
                else
                {
                    for (m = 0; m < count; m++)
                    {
                        if (columOffset < columns)
                        {
                            this.m_controls[m].PositionX = this.m_columnHeader.Controls[columOffset].Location.X;
                        }
                        else
                        {
                            this.m_controls[m].PositionX = this.m_controls[m - 1].PositionX + this.m_controls[m - 1].VirtualWidth;
                        }
                        columOffset += 2;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void SkinItemNew_VirtualPositionChangedEvent(int virtualX, int virtualY)
        {
        }

        private void m_parent_VirtualPositionChangedEvent(int virtualX, int virtualY)
        {
            m_virtualX = virtualX;
            m_virtualY = virtualY;
            FireVirtualPositionChangedEvent(m_virtualX, m_virtualY);
        }

        ~SkinItemNew()
        {
            // Remove Callbacks
            this.VirtualSizeChangedEvent -= new VirtualSizeChanged(this.SkinItemNew_VirtualSizeChangedEvent);
            m_parent.VirtualPositionChangedEvent -= new VirtualPositionChanged(m_parent_VirtualPositionChangedEvent);
        }

        private void SkinItemNew_VirtualSizeChangedEvent(object sender, int virtualWidth, int virtualHeight)
        {
        }

        public AldavoError AddControl(SkinControl skinControl)
        {
            if (skinControl == null)
            {
                return AldavoError.ERROR_CLASS_NULL_POINTER_IN;
            }
            int tmpCount = m_controls.Count;

            if (tmpCount > 0)
            {
                int x = m_controls[tmpCount - 1].SkinObject.LeftMarginal + m_controls[tmpCount - 1].PositionX + m_controls[tmpCount - 1].VirtualWidth;
                if (m_columnHeader != null)
                {
                    x += m_columnHeader.SeparatorWidth;
                }
                skinControl.PositionX = x;
            }

            skinControl.ObjectStateChangedEvent += new ObjectStateChanged(skinControl_ObjectStateChangedEvent);

            m_controls.Add(skinControl);
            m_virtualWidth += skinControl.VirtualWidth + skinControl.SkinObject.LeftMarginal + skinControl.SkinObject.RightMarginal;
            m_minimumWidth = m_virtualWidth;
            int cHeight = skinControl.VirtualHeight + skinControl.SkinObject.TopMarginal + skinControl.SkinObject.BottomMarginal;
            if (cHeight > this.m_virtualHeight)
            {
                m_virtualHeight = cHeight;
            }
            if (this.m_parent.IsSelectionEnabled && this.m_virtualWidth < this.m_parent.Width)
            {
                this.m_virtualWidth = this.m_parent.Width;
            }

            FireVirtualSizeChangedEvent(this, m_virtualWidth, m_virtualHeight);

            return AldavoError.NCDERROR_OK;
        }

        private void skinControl_ObjectStateChangedEvent(ObjectState state, Rectangle rcUpdate)
        {
            FireObjectStateChangedEvent(state, rcUpdate);
        }

        public void FireVirtualPositionChangedEvent(int virtualX, int virtualY)
        {
            if (VirtualPositionChangedEvent != null)
            {
                VirtualPositionChangedEvent(virtualX, virtualY);
            }
        }

        public void FireVirtualSizeChangedEvent(object sender, int virtualWidth, int virtualHeight)
        {
            if (VirtualSizeChangedEvent != null)
            {
                VirtualSizeChangedEvent(sender, virtualWidth, virtualHeight);
            }
        }

        public void FireVirtualMouseEnterEvent(int vCursorX, int vCursorY)
        {
            if (VirtualMouseEnterEvent != null)
            {
                VirtualMouseEnterEvent(vCursorX, vCursorY);
            }
        }

        public void FireVirtualMouseLeaveEvent(int vCursorX, int vCursorY)
        {
            if (VirtualMouseLeaveEvent != null)
            {
                VirtualMouseLeaveEvent(vCursorX, vCursorY);
            }
        }

        public void FireVirtualMouseMoveEvent(int vCursorX, int vCursorY)
        {
            if (VirtualMouseMoveEvent != null)
            {
                VirtualMouseMoveEvent(vCursorX, vCursorY);
            }
        }


        public void FireVirtualMouseDownEvent(int vCursorX, int vCursorY)
        {
            if (VirtualMouseDownEvent != null)
            {
                VirtualMouseDownEvent(vCursorX, vCursorY);
            }
        }

        public void FireVirtualMouseUpEvent(int vCursorX, int vCursorY)
        {
            if (VirtualMouseUpEvent != null)
            {
                VirtualMouseUpEvent(vCursorX, vCursorY);
            }
        }

        public void FireObjectStateChangedEvent(ObjectState state, Rectangle rcUpdate)
        {
            rcUpdate = new Rectangle(m_positionX-m_virtualX, m_positionY-m_virtualY, m_virtualWidth, m_virtualHeight);

            if (ObjectStateChangedEvent != null)
            {
                ObjectStateChangedEvent(state, rcUpdate);
            }
        }

        public void FirePositionChangedEvent(int positionX, int positionY)
        {
            if (PositionChangedEvent != null)
            {
                PositionChangedEvent(positionX, positionY);
            }
        }

        public void FirePositionsUpdated()
        {
            if (UpdatePositionsEvent != null)
            {
                UpdatePositionsEvent();
            }
        }

        public void FireCheckStatusChangedEvent(bool checkState, int itemBottom)
        {
            if (CheckStatusChangedEvent != null)
            {
                CheckStatusChangedEvent(checkState, itemBottom);
            }
        }

        public AldavoError SetDimensions(int virtualWidth, int virtualHeight)
        {
            m_virtualWidth += virtualWidth + m_skinObject.LeftMarginal + m_skinObject.RightMarginal;
            m_virtualHeight += virtualHeight + m_skinObject.TopMarginal + m_skinObject.BottomMarginal;

            FireVirtualSizeChangedEvent(this, m_virtualWidth, m_virtualHeight);

            return AldavoError.NCDERROR_OK;
        }

        public void UpdateItem(System.Windows.Forms.ListViewItem.ListViewSubItemCollection texts)
        {
            int count = texts.Count;
            for (int i = 0; i < count; i++)
            {
                if (texts[i].Text == "0")
                {
                    this.m_controls[i].Objects[0].IsVisible = false;
                }
                else if (texts[i].Text == "1")
                {
                    this.m_controls[i].Objects[0].IsVisible = true;
                }
                else
                {
                    this.m_controls[i].Objects[0].Text = texts[i].Text;
                }
            }
        }

        private void ResolveVirtualCoordinates(ref int vCursorX, ref int vCursorY)
        {
            vCursorX += m_parent.VirtualX;
            vCursorY += m_parent.VirtualY;
        }

        private bool IsCursorOver(int vCursorX, int vCursorY)
        {
            int x = m_positionX;
            int y = m_positionY;
            if (vCursorX >= x && vCursorX < x + m_virtualWidth - 1)
            {
                if (vCursorY >= y && vCursorY < y + m_virtualHeight - 1)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        private void ToggleCheck()
        {
            if (m_skinObject.IsChecked)
            {
                m_skinObject.IsChecked = false;
            }
            else
            {
                m_skinObject.IsChecked = true;
            }

            FireCheckStatusChangedEvent(m_skinObject.IsChecked, m_positionY - m_virtualY + m_virtualHeight);
        }

        public void ClearCheck()
        {
            if (m_skinObject.IsChecked)
            {
                m_skinObject.IsChecked = false;
                FireCheckStatusChangedEvent(m_skinObject.IsChecked, m_positionY - m_virtualY - m_virtualHeight);
            }
        }

        #region Properties

        public SkinObjectGroupNew Parent
        {
            get
            {
                return this.m_parent;
            }
            set
            {
                this.m_parent = value;
            }
        }

        public MainForm MainForm
        {
            get
            {
                return this.m_mainForm;
            }
            set
            {
                this.m_mainForm = value;
            }
        }

        public SkinObjectNew SkinObject
        {
            get
            {
                return this.m_skinObject;
            }
            set
            {
                this.m_skinObject = value;
            }
        }

        public List<SkinControl> Controls
        {
            get
            {
                return this.m_controls;
            }
            set
            {
                this.m_controls = value;
            }
        }

        public int VirtualX
        {
            get
            {
                return this.m_virtualX;
            }
            set
            {
                this.m_virtualX = value;
            }
        }

        public int VirtualY
        {
            get
            {
                return this.m_virtualY;
            }
            set
            {
                this.m_virtualY = value;
            }
        }

        public int VirtualWidth
        {
            get
            {
                return this.m_virtualWidth;
            }
            set
            {
                this.m_virtualWidth = value;
                FireVirtualSizeChangedEvent(this, this.m_virtualWidth, this.m_virtualHeight);
            }
        }

        public int MinimumWidth
        {
            get
            {
                return this.m_minimumWidth;
            }
        }

        public int VirtualHeight
        {
            get
            {
                return this.m_virtualHeight;
            }
            set
            {
                this.m_virtualHeight = value;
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
                this.m_bIsVisible = value;
            }
        }

        public Bitmap BackgroundImage
        {
            get
            {
                return this.m_backGroundImage;
            }
            set
            {
                this.m_backGroundImage = value;
            }
        }

        public bool IsSelected
        {
            get
            {
                return m_bSelected;
            }
            set
            {
                m_bSelected = value;
            }
        }

        public bool IsSelectionEnabled
        {
            get
            {
                return m_bSelectionEnabled;
            }
            set
            {
                m_bSelectionEnabled = value;
            }
        }

        public int PositionX
        {
            set
            {
                this.m_positionX = value;
                FirePositionChangedEvent(this.m_positionX, this.m_positionY);
            }
            get
            {
                return m_positionX;
            }
        }

        public int PositionY
        {
            set
            {
                this.m_positionY = value;
                FirePositionChangedEvent(this.m_positionX, this.m_positionY);
            }
            get
            {
                return m_positionY;
            }
        }

        public SkinItem ColumnHeader
        {
            set
            {
                m_columnHeader = null;

                this.m_columnHeader = value;
                this.m_columnHeader.SeparatorPositionChangedEvent += new SeparatorPositionChanged(m_columnHeader_SeparatorPositionChangedEvent);
            }
            get
            {
                return m_columnHeader;
            }
        }

        private void m_columnHeader_SeparatorPositionChangedEvent(int x, int y, string key)
        {
            try
            {
                int keyInt = Int32.Parse(key);
                if (m_parent.IsCheckbox)
                {
                    keyInt++;
                }
                Controls[keyInt].VirtualWidth = this.m_columnHeader.GetWidth(key);
                if (keyInt > 0)
                {
                    Controls[keyInt].VirtualWidth += this.m_columnHeader.SeparatorWidth;
                }
            }
            catch (System.Exception)
            {
            }
            FirePositionsUpdated();
        }
        #endregion
    }

}
