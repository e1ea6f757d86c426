using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Aldavo.Common;
using System.Security.Permissions;

namespace JalroTor
{
    #region SkinComboBox

    /// <summary>
    /// SkinComboBox class.
    /// </summary>
    public class SkinComboBox : ComboBox
    {
        #region Member variables

        /// <summary>
        /// The parent panel.
        /// </summary>
        protected SkinPanel m_parent = null;

        /// <summary>
        /// X marginal.
        /// </summary>
        protected int m_xMarginal = 0;

        /// <summary>
        /// Y marginal.
        /// </summary>
        protected int m_yMarginal = 0;

        /// <summary>
        /// Height.
        /// </summary>
        protected int m_height = 0;

        /// <summary>
        /// Use marginals option.
        /// </summary>
        protected bool m_bUseMarginals = false;
        
        /// <summary>
        /// The skin options.
        /// </summary>
        protected  SkinObject m_skinOptions = null;

        /// <summary>
        /// The combo text.
        /// </summary>
        protected  string m_comboText = null;


        /// <summary>
        /// The icons.
        /// </summary>
        protected Dictionary<int, Bitmap> m_icons = null;

        /// <summary>
        /// The current frame.
        /// </summary>
        protected int m_currentFrame = 0;

        #endregion  

        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="parent">The parent panel.</param>
        public SkinComboBox( SkinPanel parent )
        {
            // The parent must be non-null; it is dereferenced below and again by GetBehind.
            m_parent = parent;

            UseMarginals( true );

            //skin options
            m_skinOptions = new SkinObject( parent.GetMainForm(), this );   
            m_skinOptions.IsFilled = true;

            // DropDownList lets the user only pick an existing item, never type free text.
            DropDownStyle = ComboBoxStyle.DropDownList;

            this.MeasureItem += new MeasureItemEventHandler(SkinComboBox_MeasureItem);

            // Left 5, top 8, right 0, bottom 8 pixels.
            this.Margin = new Padding(5, 8, 0, 8);
        }

        private void SkinComboBox_MeasureItem(object sender, MeasureItemEventArgs e)
        {
 
        }

        #endregion

        #region Actions
        /// <summary>
        /// Use marginals option.
        /// </summary>
        /// <param name="useMarginals">True, if marginals to be used.</param>
        /// <returns>AldavoError.AldavoSuccess if OK, AldavoError.AldavoUnexpectedError otherwise.</returns>
        public  AldavoError UseMarginals( bool useMarginals )
        {
            // This method always returns success.
            AldavoError err = AldavoError.AldavoSuccess;

            m_bUseMarginals = useMarginals;

            return err;
        }

        /// <summary>
        /// Checks whether marginals used or not.
        /// </summary>
        /// <returns>True, if marginals used.</returns>
        public bool IsMarginalsUsed()
        {
            return m_bUseMarginals;
        }

        /// <summary>
        /// Sets height.
        /// </summary>
        /// <param name="height">The height.</param>
        /// <returns>AldavoError.AldavoSuccess if OK, AldavoError.AldavoUnexpectedError otherwise.</returns>
        public AldavoError SetHeight( int height )
        {
            AldavoError err = AldavoError.AldavoSuccess;

            // Only the field is stored; the control's own Height is left unchanged here.
            m_height = height;

            return err;
        }

        /// <summary>
        /// Recalculates connections to other controls.
        /// </summary>
        /// <returns>AldavoError.AldavoSuccess if OK, AldavoError.AldavoGeneralError otherwise.</returns>
        public virtual AldavoError Recalculate()
        {
     
            return AldavoError.AldavoGeneralError;
        }

        /// <summary>
        /// Gets background bitmap.
        /// </summary>
        /// <returns>Bitmap.</returns>
        public virtual Bitmap GetBehind()
        {
            if( this.BackgroundImage != null )
            {
                // The cast throws InvalidCastException if BackgroundImage holds an Image that is
                // not a Bitmap.
                return (Bitmap)this.BackgroundImage;
            }
            // Without an own background the lookup climbs to the parent panel, so m_parent must be
            // non-null here.
            return m_parent.GetBehind();
        }

        #endregion

        #region Properties
        /// <summary>
        /// Getter for m_skinOptions.
        /// </summary>
        public SkinObject SkinOptions
        {
            get { return m_skinOptions; }
        }

        /// <summary>
        /// Getter & setter for m_comboText.
        /// </summary>
        public string ComboText
        {
            get { return m_comboText; }
            // Kept apart from the inherited Text, so setting it does not change what the box
            // shows.
            set { m_comboText = value; }
        }

        /// <summary>
        /// Getter & setter for icons.
        /// </summary>
        public Dictionary<int, Bitmap> Icons
        {
            get { return m_icons; }
            // The caller's dictionary is kept by reference, so later changes to it show through
            // CurrentFrame.
            set { m_icons = value; }
        }

        /// <summary>
        /// Getter for CurrentFrame.
        /// </summary>
        public Bitmap CurrentFrame
        {
            // The dictionary is looked up by key, not by position, so this throws
            // KeyNotFoundException when no icon is stored under m_currentFrame, and
            // NullReferenceException while Icons has not been set.
            get { return m_icons[m_currentFrame]; }
        }

        #endregion
    }
}
#endregion  // SkinComboBox
