using System.Drawing;
using System.Windows.Forms;
using System.Security;


using Aldavo.Common;

using Aldavo.Common.Queueing;

namespace JalroTor
{
    public class NavigationPanel : SkinPanel
	{
		public NavigationSkinButtonGroup m_buttonsGroup;
		

		public NavigationPanel(MainForm parent) : 
                base(parent)
		{
            AutoScroll = false;
			Name = "NavigationPanel";
			m_parent = parent;

			m_skinOptions.SetTransparent(false);
			m_skinOptions.SetSaveBehind(true);

			m_skinOptions.DrawMode = DrawMode.ETile;
		}

        public AldavoError CheckNavigationButton(ButtonId id)
        {
            switch (id)
            {
                case ButtonId.EHome:   
                m_buttonsGroup.m_home.SetObjectState(ObjectState.EPushed);
				break;
                case ButtonId.ECatalogs:   
                m_buttonsGroup.m_catalogs.SetObjectState(ObjectState.EPushed);
				break;
                case ButtonId.EGuidesManuals:   
                m_buttonsGroup.m_quides.SetObjectState(ObjectState.EPushed);
				break;
                case ButtonId.EMyDownloads:   
                m_buttonsGroup.m_myDownloads.SetObjectState(ObjectState.EPushed);
				break;
                case ButtonId.EMyNokia:   
                m_buttonsGroup.m_myNokia.SetObjectState(ObjectState.EPushed);
				break;
                default:
                    return AldavoError.EInvalidArgument;
            }

            m_buttonsGroup.ActiveButtonChanged(this, id);

            return AldavoError.ENoError;
        }

		public override AldavoError Initialize()
		{
            AldavoError err = AldavoError.ENoError;

			
			m_skinOptions.RenderingDirection = BackgroundRenderingDirection.ETopToBottom;
			m_skinOptions.SetBitmapIds("PNG3000", "PNG3001", "PNG3002");
			m_skinOptions.FireSkinChanged();

			m_buttonsGroup = new NavigationSkinButtonGroup(this);
			m_buttonsGroup.Initialize();

			Controls.Add(m_buttonsGroup);


            return err;
        }


        public override AldavoError Recalculate()
        {
            AldavoError err = AldavoError.ENoError;

            MainForm Parent = this.GetMainForm();

            if (Parent != null)
            {
                int widht = 0;
                int height = 0;

                if (Parent.NavigationPanel != null)
                {
                    widht = Parent.NavigationPanel.Width;
                }

                if (Parent.SkinMenu != null)
                {
                    height = Parent.SkinMenu.Height;
                }

                int statusBarHeight = 0;
                if (Parent.StatusPanel != null)
                {
                    if (Parent.StatusPanel.Visible)
                    {
                        statusBarHeight = Parent.StatusPanel.Height;
                    }
                }

                int x = this.ClientRectangle.Location.X;
                int y = Parent.DevicePanel.Location.Y + Parent.DevicePanel.Height;

                int z = Parent.ClientRectangle.Height - y - statusBarHeight;

                Location = new Point(x, y);
                Height = z;

                if (m_buttonsGroup != null)
                {
                    m_buttonsGroup.Recalculate();
                }
			}

            return err;
        }



        #region Overrided Functions and Events

        public override Bitmap GetBehind()
        {
            if (BackgroundImage != null)
            {
                return (Bitmap)BackgroundImage;

            }
            return m_parent.GetBehind();


        }


        public override Bitmap GetParentBehind()
        {
            return m_parent.GetBehind();
        }


        #endregion

    }
}
