/*
 * Draws a skinned image below the device list of a DevicePanel parent. It starts hidden with
 * Transparency 0.2. The constructor loads the image and icon, fires one skin change, uses the
 * image width as a marginal and then sets IgnoreSkinChange. Recalculate places the control either
 * centred under the list or at the parent's left edge, and sizes it to the image in both cases.
 * SetImageState later switches between two transparency values.
 */
using System.Drawing;
using Engine;
using System.Windows.Forms;
using Common;
using Aldavo.Common;

namespace JalroTor
{
    internal class DeviceImage : SkinImage
    {
        public DeviceImage(SkinPanel parent)
        : base(parent)
        {
            Visible = false;


            Transparency = 0.2f;

            m_skinOptions.EnableImage("PNG2014");

            m_skinOptions.EnableIcons(new string[] { "PNG10011" });
            m_skinOptions.FireSkinChanged();
            m_skinOptions.SetMarginals(m_skinOptions.Image.Width, 10, 0, 0);
            m_skinOptions.IgnoreSkinChange = true;


        }


        public override AldavoError Recalculate()
        {
            AldavoError err = AldavoError.ENoError;

            int clientLeft = 0;
            int clientTop = 0;
            int clientWidth = 0;
            int clientHeight = 0;

            // The cast throws unless the parent is a DevicePanel; the image is placed relative to
            // that panel's DeviceList.
            DevicePanel panel = (DevicePanel)m_parent;
            SkinComboBox list = panel.DeviceList;

            if (IsMarginalsUsed())
            {
                Rectangle rect = m_parent.ClientRectangle;

                // Centres horizontally on the control's current Width, which the previous
                // Recalculate set to the image width: a 300-wide parent and a 40-wide image give
                // 150 - 20 = 130.
                clientLeft = rect.Width / 2 - this.Width / 2;
                clientTop = list.Bottom + this.m_skinOptions.TopMarginal;
                clientWidth = m_skinOptions.Image.Width;
                clientHeight = m_skinOptions.Image.Height;
            }
            else
            {
                clientLeft = m_parent.ClientRectangle.Left;
                clientTop = list.Bottom;
                clientWidth = m_skinOptions.Image.Width;
                clientHeight = m_skinOptions.Image.Height;
            }

            this.Location = new Point(clientLeft, clientTop);
            this.Width = clientWidth;
            this.Height = clientHeight;

            return err;
        }

        /// <summary>
        /// Sets 1.0 for the normal state and 0.5 otherwise; the 0.2 set in the constructor stays
        /// until this is first called.
        /// </summary>
        public void SetImageState(bool showNormal)
        {
            if (showNormal)
            {
                Transparency = 1.0f;
            }
            else
            {
                Transparency = 0.5f;
            }
        }
    }
}
