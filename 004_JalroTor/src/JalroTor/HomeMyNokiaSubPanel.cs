using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.Queueing;
using Common;
using System.Web;
using System.Windows;

namespace JalroTor
{
    /// <summary>
    /// The Home Panel's Description sub-panel.
    /// </summary>
    public class HomeMyNokiaSubPanel : WebBrowser 
    {
        #region Class Members
        /// <summary>Default width of the Description panel in pixels</summary>
        private const int m_width = 457;
        /// <summary>Default height of the Description panel in pixels</summary>
        private const int m_height = 194;
        /// <summary> List of current CurrentCookies. </summary>     
        private List<string> m_currentCookies;
        public List<string> CurrentCookies
        {
            get { return m_currentCookies; }
            set { m_currentCookies = value; }
        }

        private bool m_scalableVertical = true;
        private bool m_scalableHorizontal = true;
        private SkinPanel m_parent;

        #endregion Class Members


        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public HomeMyNokiaSubPanel(SkinPanel parent, int x, int y, int width, int height)
            : base()
        {
            m_parent = parent;
            this.ScrollBarsEnabled = true;
            this.Location = new System.Drawing.Point(x, y);
            this.Width = width;
            this.Height = height;
            this.Visible = false;
 
        }
        #endregion Constructors

        /// <summary>
        /// Recalculate the MyNokia sub panel dimensions and
        /// location.
        /// </summary>
        /// <returns>ALDAVO_ERROR_OK or Another error (TBD)</returns>
        public int Recalculate()
        {
            int err = 0;


            if (null != m_parent)
            {
                SkinForm m_mainForm = m_parent.GetMainForm();
                if ( null != m_mainForm )
                {


                    HomePanel homePanel = (HomePanel)m_parent;
                    HomeBGSubPanel homeBG = homePanel.HomeBGSubPanel ;
                    
                    int xLocation = homeBG.Right + 16;
                    int yLocation = homeBG.Top;

                    int width = m_parent.ClientRectangle.Width - xLocation - 16;
                    int height = (m_parent.ClientRectangle.Height - 32 )/ 2 - 8;
                    
                    this.Location = new System.Drawing.Point(xLocation, yLocation );
                    this.Width = width;
                    this.Height = height;
                }
            }
            return err;
        }


        public int Recalculate(int x, int y, int width, int height)
        {
            int err = 0;

                int xLocation = x + 16;
                    int yLocation = y + 16;
                    int w = width - xLocation - 16;
                    int h = height - yLocation - 16;
                    this.Location = new System.Drawing.Point(xLocation, yLocation);
                    this.Width = w;
                    this.Height = h;
            
            return err;
        }

        /// <summary>
        /// Allow horizontal scaling of the panel.
        /// </summary>
        /// <returns>ALDAVO_ERROR_OK or Another error (TBD)</returns>
        public AldavoError SetHorizontalScaling(bool scaling)
        {
            AldavoError err = AldavoError.ALDAVO_ERROR_OK;
            m_scalableHorizontal = scaling;
            return err;
        }

        /// <summary>
        /// Allow vertical scaling of the panel.
        /// </summary>
        /// <returns>ALDAVO_ERROR_OK or Another error (TBD)</returns>
        public AldavoError SetVerticalScaling(bool scaling)
        {
            AldavoError err = AldavoError.ALDAVO_ERROR_OK;
            m_scalableVertical = scaling;
            return err;
        }
    }
}
