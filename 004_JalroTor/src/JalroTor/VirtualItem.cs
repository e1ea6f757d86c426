using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

using Aldavo.Common.DataTypes;
using Aldavo.Common.DataTypes.PurchaseSync;
using Aldavo.Common.Queueing;

using Common;

namespace JalroTor
{
    /// <summary>
    /// One row of a SkinObjectGroupNew list. The row is built from the
    /// SkinItemNew template of the list: every SkinControl of the template
    /// gets a VirtualControl here, holding the texts, commands and states of
    /// this row. Position and size are in the virtual coordinates of the list.
    /// </summary>
    public class VirtualItem : IDisposable
    {
        #region Events

        public event CheckStatusChanged CheckStatusChangedEvent;
        public event ActiveStatusChanged ActiveStatusChangedEvent;
        public event Command CommandEvent;

        #endregion

        // Application packages which can be installed and run on the device
        private static readonly string[] m_runableExtensions = { ".sis", ".sisx", ".jad", ".jar", ".java" };

        private SkinObjectGroupNew m_parent;
        private List<VirtualControl> m_controls;
        private List<string> m_absolutePath;

        private object m_dataTag;
        private object m_tag;
        private string m_itemKey;
        private ECommandNumber m_lastCommand;
        private Color m_backcolor;

        private int m_virtualX;
        private int m_virtualWidth;
        private int m_virtualHeight;
        private int m_positionX;
        private int m_positionY;
        private int m_itemIndex;

        private bool m_bIsActive;
        private bool m_bIsChecked;
        private bool m_bIsSelected;

        /// <summary>
        /// Row with one command for all its buttons (notifications list)
        /// </summary>
        public VirtualItem(SkinObjectGroupNew parent, int y, ref SkinItemNew item, CommandItem cmdItem)
        {
            CreateControls(parent, y, ref item);

            foreach (VirtualControl control in m_controls)
            {
                if (control.Type == VirtualType.EButton)
                {
                    control.CmdItem = cmdItem;
                }
            }

            // The notification's text is its name
            NotificationMessage message = cmdItem.Object as NotificationMessage;
            if (message != null)
            {
                UpdateItemTexts(new string[] { message.Name });
            }
        }

        /// <summary>
        /// Row with a text for each column, the commands of the buttons are
        /// given with AddCommandsToButtons
        /// </summary>
        public VirtualItem(SkinObjectGroupNew parent, int y, ref SkinItemNew item, ref string[] texts, ref List<CommandItem> buttons)
        {
            CreateControls(parent, y, ref item);
            UpdateItemTexts(texts);
        }

        public void Dispose()
        {
            foreach (VirtualControl control in m_controls)
            {
                control.Dispose();
            }
            m_controls.Clear();

            CheckStatusChangedEvent = null;
            ActiveStatusChangedEvent = null;
            CommandEvent = null;
        }

        private void CreateControls(SkinObjectGroupNew parent, int y, ref SkinItemNew item)
        {
            m_parent = parent;
            m_positionY = y;
            m_itemIndex = m_parent.ItemCount - 1;
            m_controls = new List<VirtualControl>();

            if (item == null)
            {
                return;
            }

            m_positionX = item.PositionX;
            m_virtualWidth = item.VirtualWidth;
            m_virtualHeight = item.VirtualHeight;

            int nControls = item.Controls.Count;
            for (int i = 0; i < nControls; i++)
            {
                SkinControl skinControl = item.Controls[i];
                VirtualControl control = new VirtualControl(this, i);

                // Copy properties
                control.Name = skinControl.Name;
                control.Type = skinControl.Type;
                control.Text = skinControl.Text;
                control.CmdItem = skinControl.CmdItem;
                control.IsVisible = skinControl.IsVisible;
                control.IsOverlayIcon = skinControl.IsOverlayIcon;
                control.VirtualWidth = skinControl.VirtualWidth;
                control.VirtualHeight = skinControl.VirtualHeight;
                control.TopMarginal = skinControl.SkinObject.TopMarginal;
                control.LeftMarginal = skinControl.SkinObject.LeftMarginal;
                control.BottomMarginal = skinControl.SkinObject.BottomMarginal;

                m_controls.Add(control);
            }
        }

        #region Public methods

        /// <summary>
        /// Gives the buttons of this row their commands, in the order of the buttons.
        /// A button without text is hidden.
        /// </summary>
        public void AddCommandsToButtons(ref List<CommandItem> buttons)
        {
            if (buttons == null)
            {
                return;
            }

            int index = 0;
            foreach (VirtualControl control in m_controls)
            {
                if (control.Type == VirtualType.EButton && index < buttons.Count)
                {
                    control.CmdItem = buttons[index];
                    control.Text = (string)buttons[index].Object;
                    control.IsVisible = control.Text != null;
                    index++;
                }
            }
        }

        /// <summary>
        /// Replaces the texts of the columns
        /// </summary>
        public void UpdateItemTexts(string[] texts)
        {
            int index = 0;
            foreach (VirtualControl control in m_controls)
            {
                if (control.Type == VirtualType.EOther && index < texts.Length)
                {
                    control.Text = texts[index];
                    index++;
                }
            }
        }

        /// <summary>
        /// Checks if the cursor is over a checkbox or a button of this row;
        /// when the left button was released over it the control is used.
        /// The positions of the controls are those of the list's template.
        /// </summary>
        public bool IsCursorOverControl(bool isLeftButtonUp, int vCursorX, int vCursorY, ref SkinItemNew item)
        {
            bool returnValue = false;

            int nControls = m_controls.Count;
            for (int i = 0; i < nControls; i++)
            {
                VirtualControl control = m_controls[i];

                // Texts of the columns are not controls
                if (control.Type == VirtualType.EOther)
                {
                    continue;
                }

                if (control.IsVisible && IsCursorOver(item.Controls[i], vCursorX, vCursorY))
                {
                    control.State = ObjectState.EHover;
                    returnValue = true;

                    if (isLeftButtonUp)
                    {
                        HandleControlClick(control);
                    }
                }
                else
                {
                    control.State = ObjectState.ENormal;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Row is under the cursor
        /// </summary>
        public void SetSelected()
        {
            m_bIsSelected = true;
        }

        public void ToggleActive()
        {
            IsActive = !m_bIsActive;
        }

        /// <summary>
        /// Double click on the row toggles its checkbox
        /// </summary>
        public void HandleDoubleClick()
        {
            foreach (VirtualControl control in m_controls)
            {
                if (control.Type == VirtualType.ECheckbox && control.IsVisible)
                {
                    ToggleCheck();
                    break;
                }
            }
        }

        /// <summary>
        /// Shows the overlay icon over the first column of the row
        /// </summary>
        public void EnableOverlayIcon(OverlayIcon overlayIcon)
        {
            foreach (VirtualControl control in m_controls)
            {
                if (control.Type == VirtualType.EOther)
                {
                    control.IsOverlayIcon = true;
                    control.OverlayIcon = overlayIcon;
                    break;
                }
            }
        }

        /// <summary>
        /// Shows the overlay icon over the first column of the row. The callers
        /// give different ids for the same (protected content) icon, so the icon
        /// itself is the overlay bitmap of the column (SkinControl.OverlayIconBitmap).
        /// </summary>
        public void EnableOverlayIcon(uint iconId)
        {
            foreach (VirtualControl control in m_controls)
            {
                if (control.Type == VirtualType.EOther)
                {
                    control.IsOverlayIcon = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Data tag is the path of a file: can it be installed and run on the device
        /// </summary>
        public bool IsExtensionRunableString()
        {
            string path = m_dataTag as string;
            if (path == null)
            {
                return false;
            }
            return IsRunable(path);
        }

        /// <summary>
        /// Data tag is a downloaded item: can one of its files on the PC be
        /// installed and run on the device
        /// </summary>
        public bool IsExtensionRunableHistoryData()
        {
            if (!(m_dataTag is HistoryData))
            {
                return false;
            }

            HistoryData historyData = (HistoryData)m_dataTag;
            if (historyData.AbsolutePCPaths == null)
            {
                return false;
            }

            foreach (string path in historyData.AbsolutePCPaths)
            {
                if (IsRunable(path))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region Private methods

        private void FireCheckStatusChangedEvent(bool checkState, int itemBottom)
        {
            if (CheckStatusChangedEvent != null)
            {
                CheckStatusChangedEvent(checkState, itemBottom);
            }
        }

        private void FireActiveStatusChangedEvent(bool isActive)
        {
            if (ActiveStatusChangedEvent != null)
            {
                ActiveStatusChangedEvent(this, isActive);
            }
        }

        private void FireCommandEvent(object sender, CommandItem cmdItem)
        {
            if (CommandEvent != null)
            {
                CommandEvent(sender, cmdItem);
            }
        }

        private bool IsCursorOver(SkinControl skinControl, int vCursorX, int vCursorY)
        {
            int left = skinControl.PositionX + skinControl.SkinObject.LeftMarginal;
            int right = left + skinControl.VirtualWidth - skinControl.SkinObject.RightMarginal;
            int top = m_positionY + skinControl.SkinObject.TopMarginal;
            int bottom = top + skinControl.VirtualHeight - skinControl.SkinObject.BottomMarginal;

            if (vCursorX >= left && vCursorX <= right)
            {
                if (vCursorY >= top && vCursorY <= bottom)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        private void HandleControlClick(VirtualControl control)
        {
            switch (control.Type)
            {
                case VirtualType.ECheckbox:
                    ToggleCheck();
                    break;

                case VirtualType.EButton:
                    if (control.CmdItem != null)
                    {
                        m_lastCommand = control.CmdItem.CommandNumber;
                        FireCommandEvent(control, control.CmdItem);
                    }
                    break;
            }
        }

        private void ToggleCheck()
        {
            IsChecked = !m_bIsChecked;

            if (m_bIsChecked)
            {
                m_parent.CheckedItems.Add(this);
            }
            else
            {
                m_parent.CheckedItems.Remove(this);
            }

            FireCheckStatusChangedEvent(m_bIsChecked, m_positionY - m_parent.VirtualY + m_virtualHeight);
        }

        private static bool IsRunable(string path)
        {
            string extension = Path.GetExtension(path).ToLower();
            return Array.IndexOf(m_runableExtensions, extension) >= 0;
        }

        #endregion

        #region Properties

        public List<VirtualControl> Controls
        {
            get
            {
                return m_controls;
            }
        }

        /// <summary>
        /// Paths of the files of the row
        /// </summary>
        public List<string> AbsolutePath
        {
            get
            {
                return m_absolutePath;
            }
            set
            {
                m_absolutePath = value;
            }
        }

        /// <summary>
        /// Data of the row: HistoryData, Subscription, OldSubscription or a file path
        /// </summary>
        public object DataTag
        {
            get
            {
                return m_dataTag;
            }
            set
            {
                m_dataTag = value;
            }
        }

        public object Tag
        {
            get
            {
                return m_tag;
            }
            set
            {
                m_tag = value;
            }
        }

        public string ItemKey
        {
            get
            {
                return m_itemKey;
            }
            set
            {
                m_itemKey = value;
            }
        }

        public ECommandNumber LastCommand
        {
            get
            {
                return m_lastCommand;
            }
            set
            {
                m_lastCommand = value;
            }
        }

        public Color Backcolor
        {
            get
            {
                return m_backcolor;
            }
            set
            {
                m_backcolor = value;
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

        public int VirtualWidth
        {
            get
            {
                return m_virtualWidth;
            }
            set
            {
                m_virtualWidth = value;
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

        public int ItemIndex
        {
            get
            {
                return m_itemIndex;
            }
            set
            {
                m_itemIndex = value;
            }
        }

        /// <summary>
        /// Row is opened by a click, its details are shown
        /// </summary>
        public bool IsActive
        {
            get
            {
                return m_bIsActive;
            }
            set
            {
                m_bIsActive = value;
                FireActiveStatusChangedEvent(m_bIsActive);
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
                foreach (VirtualControl control in m_controls)
                {
                    if (control.Type == VirtualType.ECheckbox)
                    {
                        control.IsChecked = m_bIsChecked;
                    }
                }
            }
        }

        public bool IsSelected
        {
            get
            {
                return m_bIsSelected;
            }
            set
            {
                m_bIsSelected = value;
            }
        }

        #endregion
    }
}
