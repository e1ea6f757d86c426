using System;

using System.Drawing;
using System.Windows.Forms;

using Aldavo.Common;

namespace JalroTor
{
	internal class SkinCheckbox : SkinCheckButton
	{
        public SkinPanel m_parent;

        private bool m_checked;
        private int m_currentHeight;

        private bool m_bExpanded;
        private bool m_bChecked;

        public SkinCheckbox(SkinPanel parent, string text, ButtonId id, string key)
            : base(parent, id)
        {
            m_buttonId = id;
            Name = key;

            m_parent = parent;
            
		    Text = text;
            Visible = true;
            BackColor = System.Drawing.Color.Transparent;

            // Setup Checkbox Skin
            string[] colors = new string[5];
            colors[0] = "COLOR5003";
            colors[1] = "COLOR5003";
            colors[2] = "COLOR5003";
            colors[3] = "COLOR3000";
            colors[4] = "COLOR5003";
            m_skinOptions.SetFontColors(colors);

            string[] images = new string[5];
            images[0] = "PNG9034";
            images[1] = "PNG9035";
            images[2] = "PNG9036";
            images[3] = "PNG9034";
            images[4] = "PNG9037";
            m_skinOptions.EnableMultistate(images);

            m_skinOptions.FireSkinChanged();

		    m_currentHeight = Height;

		    m_skinOptions.SetTransparent(true);
		    m_skinOptions.SetSaveBehind(false);

			m_skinOptions.BottomMarginal = 8;
			m_verticalAlignement   = StringAlignment.Center;
			m_horizontalAlignement = StringAlignment.Near;
			m_textLeftSpacing = m_skinOptions.GetStateFrame().Width+5;
        }

		public SkinCheckbox(SkinPanel parent, string text, int x, int y, int width, int height, ButtonId id, string key) : base(parent, id)
		{
			m_buttonId = id;
			Name = key;

		    m_parent = parent;
		    Text = text;
		    Location = new Point(x, y);
		    Width = width;
		    Height = height;

		    // Setup Checkbox Skin
		    string[] colors = new string[5];
		    colors[0] = "COLOR5003";
		    colors[1] = "COLOR5003";
		    colors[2] = "COLOR5003";
		    colors[3] = "COLOR3000";
		    colors[4] = "COLOR5003";
		    m_skinOptions.SetFontColors(colors);

		    string[] images = new string[5];
		    images[0] = "PNG9034";
		    images[1] = "PNG9035";
		    images[2] = "PNG9036";
		    images[3] = "PNG9034";
		    images[4] = "PNG9037";
		    m_skinOptions.EnableMultistate(images);

		    m_skinOptions.FireSkinChanged();

		    m_currentHeight = Height;

            m_skinOptions.SetTransparent(true);
		    m_skinOptions.SetSaveBehind(false);

			m_skinOptions.BottomMarginal = 8;
			m_verticalAlignement   = StringAlignment.Center;
			m_horizontalAlignement = StringAlignment.Near;
			m_textLeftSpacing = m_skinOptions.GetStateFrame().Width+5;
        }

        public AldavoError Recalculate(int x, int y, int width, int height)
        {
            AldavoError ret = AldavoError.NCDERROR_OK;
            this.Location = new Point(x, y);
            this.Width = width;
            this.Height = height;
            return ret;
        }

        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs mevent)
        {
            if (m_bChecked)
            {
                m_bChecked = false;
            }
            else
            {
                m_bChecked = true;
            }

            if(GetObjectState() != ObjectState.EPushed && GetObjectState() != ObjectState.EDimmed)
                SetObjectState(ObjectState.EPushed);
            else if(GetObjectState() != ObjectState.EDimmed)
                SetObjectState(ObjectState.EHover);
        }

		protected override void OnMouseUp(MouseEventArgs mevent)
		{
            if (m_bChecked && GetObjectState() != ObjectState.EDimmed)
            {
                SetObjectState(ObjectState.EPushedHover);
            }
            else if (GetObjectState() != ObjectState.EDimmed)
            {
                SetObjectState(ObjectState.EHover);
            }

            if (m_parent.GetType().Name == "SkinItem")
            {
                SkinItem parent = (SkinItem)m_parent;
                if (parent.IsSelectionEnabled)
                {
                    parent.IsSelected = m_bChecked;
                }
            }
        }

		protected override void OnMouseLeave(EventArgs e)
		{
			if (GetObjectState() != ObjectState.EPushed && GetObjectState() != ObjectState.EPushedHover && GetObjectState() != ObjectState.EDimmed)
                SetObjectState(ObjectState.ENormal);

            if (m_parent.GetType().Name == "SkinItem")
            {
                SkinItem parent = (SkinItem)m_parent;
                if (parent.IsSelectionEnabled && parent.IsSelected == true)
                {
                    parent.IsSelected = false;
                }
            }
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			if (GetObjectState() != ObjectState.EPushed && GetObjectState() != ObjectState.EPushedHover && GetObjectState() != ObjectState.EDimmed)
                SetObjectState(ObjectState.EHover);
			else if (GetObjectState() != ObjectState.EDimmed)
                SetObjectState(ObjectState.EPushedHover);

			Invalidate();
			Update();

            if (m_parent.GetType().Name == "SkinItem")
            {
                SkinItem parent = (SkinItem)m_parent;
                if (parent.IsSelectionEnabled && parent.IsSelected == false)
                {
                    parent.IsSelected = true;
                }
            }
		}

		protected override void OnMouseMove(MouseEventArgs mevent)
		{
			if (GetObjectState() != ObjectState.EPushed && GetObjectState() != ObjectState.EPushedHover && GetObjectState() != ObjectState.EDimmed)
                SetObjectState(ObjectState.EHover);
			else if (GetObjectState() != ObjectState.EPushed && GetObjectState() != ObjectState.EDimmed)
                SetObjectState(ObjectState.EPushedHover);

			Invalidate();
			Update();

            if (m_parent.GetType().Name == "SkinItem")
            {
                SkinItem parent = (SkinItem)m_parent;
                if (parent.IsSelectionEnabled && parent.IsSelected == false)
                {
                    parent.IsSelected = true;
                }
            }
        }

		public bool Checked
		{
			set
			{
				m_checked = value;
				m_bChecked = value;
				if (GetObjectState() != ObjectState.EDimmed)
					SetObjectState(value ? ObjectState.EPushed : ObjectState.ENormal);
				Invalidate();
			}

			get
			{
				return m_bChecked;
			}
		}

        public bool IsExpanded
        {
            set
            {
                m_bExpanded = value;
            }

            get
            {
                return m_bExpanded;
            }
        }
    }
}
