/*
 * A row item whose size follows its parent's client area inside the parent's border and which
 * arranges its own child controls according to how many there are. Each Recalculate overload sets
 * the location and width and may raise the height to at least 96. RecalculateControls then picks a
 * layout. With IsDetailedItem set, three children become two half-width controls above a
 * full-width text control. Otherwise two, three or four children are laid out left to right, with
 * the second stretched to fill the leftover width, cast to ManualsSkinItem and sized through the
 * four-argument Recalculate. EntityType, the price flags and the selected option are only stored
 * here. ChangePurchaseButtonText relabels the Buy button.
 */
using System.Text;
using System.Drawing;
using System.Windows.Forms;

using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Engine.Device;

namespace JalroTor
{
	/// <summary>
	/// Layout depends on the order of Controls: index 0 is the leading control, index 1 is a nested
	/// ManualsSkinItem, and later indexes are right-side controls or the text area.
	/// </summary>
	public class ManualsSkinItem : SkinItem
	{
        #region Data Fields

        private string m_entityType;
		private bool m_bHasPrice;		
		private bool m_bHasFree;
		//affects content of button
        private Aldavo.Common.DataTypes.Preminet20.PurchaseOption m_selectedPurchaseOption;

        //Item size must always be big enough to get background
        bool m_bHasMinimumWidth;
        /// <summary>
        /// The minimum width of 500 applies only when m_bHasMinimumWidth is true, and the
        /// constructor sets that flag to false.
        /// </summary>
        int m_minimumWidth;
        bool m_bHasMinimumHeight;
        /// <summary>
        /// Set to 96 with its flag on, so every Recalculate overload raises the height to at least
        /// 96.
        /// </summary>
        int m_minimumHeight;

        /// <summary>
        /// Chooses between the text-area layout and the default row layout in RecalculateControls.
        /// </summary>
        private bool m_bIsDetailedItem = false;

        #endregion

        #region Properties

        public string EntityType
		{
			get { return m_entityType; }
			set { m_entityType = value; }
		}

        public bool HasPrice
        {
            get { return m_bHasPrice; }
            set { m_bHasPrice = value; }
        }

        public bool HasFree
        {
            get { return m_bHasFree; }
            set { m_bHasFree = value; }
        }

        public bool IsDetailedItem
        {
            get { return m_bIsDetailedItem; }
            set { m_bIsDetailedItem = value; }
        }

        public Aldavo.Common.DataTypes.Preminet20.PurchaseOption SelectedPurchaseOption
        {
            get { return m_selectedPurchaseOption; }
            set { m_selectedPurchaseOption = value; }
        }

        #endregion

        #region Constructors

        public ManualsSkinItem(SkinPanel parent, int id)
            : base(parent, id)
        {
            m_bHasMinimumWidth = false;
            m_minimumWidth = 500;
            m_bHasMinimumHeight = true;
            m_minimumHeight = 96; //at least enough space for image
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Clears the selection in every SkinButtonGroup that is a direct child. Groups nested
        /// deeper are not reached.
        /// </summary>
        public void ClearRadioButtonSelection()
        {
            SkinButtonGroup sbg;
            foreach (Control c in this.Controls)
            {
                if (c is SkinButtonGroup)
                {
                    sbg = ((SkinButtonGroup)c);
                    sbg.ResetAllButtons();
                }
            }
        }

        /// <summary>
        /// Relabels each direct child SkinButton whose id is EBuy: free options show Download and
        /// priced options show Buy. The option is read only when such a button exists.
        /// </summary>
        public void ChangePurchaseButtonText(Aldavo.Common.DataTypes.Preminet20.PurchaseOption option)
        {
            SkinButton sb;
            foreach (Control c in this.Controls)
            {
                if (c is SkinButton)
                {
                    sb = ((SkinButton)c);

                    if (sb.m_buttonId == ButtonId.EBuy)
                    {
                        if (option.Free == true)
                        {
                            sb.Text = m_skinOptions.MainForm.Lang.GetString("CatalogsPanel.Button.Download");
                        }
                        else
                        {
                            sb.Text = m_skinOptions.MainForm.Lang.GetString("CatalogsPanel.Button.Buy");
                        }
                    }
                }
            }       
        }

        #endregion

        #region Recalculations

		/// <summary>
		/// Places the item at the parent's client origin, inset by the parent's border, with the
		/// parent's width minus both borders. For a client width of 600 and a border of 2, that is
		/// (2,2) and 596. The height only grows to the minimum; it is never reduced here.
		/// </summary>
		public override AldavoError Recalculate()
		{
			AldavoError status = AldavoError.ENoError;
			SkinForm mainForm = GetMainForm();
			if (mainForm == null)
			{
				return status;
			}
            if (m_parent == null)
            {
                return status;
            }

            Rectangle parentRect = m_parent.ClientRectangle;   

            int locX, locY, width;
            Point loc = parentRect.Location;
            locX = loc.X + m_parent.SkinOptions.BorderWidth;
            locY = parentRect.Location.Y + m_parent.SkinOptions.BorderWidth;
            width = parentRect.Width - m_parent.SkinOptions.BorderWidth * 2;

            
                this.Location = new Point(locX, locY);

                if(m_bHasMinimumWidth) //Fill at least maximum width required
                {
                    if(m_minimumWidth > width)
                    {
                        this.Width = m_minimumWidth;
                    }
                    else
                    {
                        this.Width = width;
                    }
                }
                else
                {
                    this.Width = width;
                }

                if(m_bHasMinimumHeight)
                {
                    if(m_minimumHeight > this.Height)                    
                    {
                        this.Height = m_minimumHeight;
                    }                    
                }                

                this.RecalculateControls();

			return status;
		}


        /// <summary>
        /// The given position is inset by the parent's border. With the minimum-width flag set, the
        /// width is exactly 500 whatever the parent's width; otherwise it is the parent's client
        /// width minus both borders.
        /// </summary>
        public override AldavoError Recalculate(int x, int y)
        {
            SkinForm mainForm = GetMainForm();
            if (mainForm == null)
            {
                return AldavoError.ENoError;
            }
            if (m_parent == null)
            {
                return AldavoError.ENoError;
            }

            Rectangle parentRect = m_parent.ClientRectangle;
            parentRect.Width = m_parent.ClientRectangle.Width;

            int width = parentRect.Width - m_parent.SkinOptions.BorderWidth * 2;

            x += m_parent.SkinOptions.BorderWidth;
            y += m_parent.SkinOptions.BorderWidth;

            this.Location = new Point(x, y);

            if (m_bHasMinimumWidth) //Fill at least maximum width required
            {
                this.Width = m_minimumWidth;
            }
            else
            {
                this.Width = width;
            }

            if (m_bHasMinimumHeight)
            {
                if (m_minimumHeight > this.Height)
                {
                    this.Height = m_minimumHeight;
                }
            }

            this.RecalculateControls();
            return AldavoError.ENoError;
        }


        /// <summary>
        /// Uses the caller's width unless the minimum-width flag is set. The height argument is
        /// applied only while the minimum-height flag is on, raised to at least 96; a height of 40
        /// becomes 96. With that flag off, the height is left unchanged.
        /// </summary>
        public override AldavoError Recalculate(int x, int y, int width, int height)
        {
            SkinForm mainForm = GetMainForm();
            if (mainForm == null)
            {
                return AldavoError.ENoError;
            }
            if (m_parent == null)
            {
                return AldavoError.ENoError;
            }

            Rectangle parentRect = m_parent.ClientRectangle;
            parentRect.Width = m_parent.ClientRectangle.Width;

            x += m_parent.SkinOptions.BorderWidth;
            y += m_parent.SkinOptions.BorderWidth;

            this.Location = new Point(x, y);

            if (m_bHasMinimumWidth) //Fill at least maximum width required
            {
                this.Width = m_minimumWidth;
            }
            else
            {
                this.Width = width;
            }

            if (m_bHasMinimumHeight)
            {
                if (m_minimumHeight > height)
                {
                    height = m_minimumHeight;
                }

                this.Height = height;
            }

            this.RecalculateControls();
            return AldavoError.ENoError;
        }

        /// <summary>
        /// Every Recalculate overload ends here, so the children are laid out again after each size
        /// change.
        /// </summary>
        private void RecalculateControls()
        {
            int controlCount = this.Controls.Count;

            if (m_bIsDetailedItem)
            {
                this.RecalculateTextArea();
            }
            else
            {
                this.RecalculateDefaultItem();
            }
        }

        /// <summary>
        /// Only 2, 3 or 4 children are laid out; any other count leaves the children where they
        /// are.
        /// </summary>
        private void RecalculateDefaultItem()
        {
            int controlCount = this.Controls.Count;

            if (controlCount == 2)
            {
                this.RecalculateDefault();
            }
            else if (controlCount == 3)
            {
                this.RecalculateWithViewButton();
            }
            else if (controlCount == 4)
            {
                this.RecalculateWithViewUpdate();
            }
        }

        /// <summary>
        /// The text-area layout needs exactly three children; other counts leave them untouched.
        /// </summary>
        private void RecalculateTextArea()
        {
            int controlCount = this.Controls.Count;

            if (controlCount == 3)
            {
                this.RecalculateDefaultTextArea();
            }
            
        }

        /// <summary>
        /// Quick and dirty type recalculation
        /// </summary>
        private void RecalculateDefault()
        {
            // Here x holds the vertical offset and y the horizontal one, and both are passed as
            // Point(y, x). Each child is centered vertically: in a 96-high row, a 20-high child
            // gets 48-10 = 38.
            int controlCount = 2;

            Control control1 = this.Controls[0];
            Control control2 = this.Controls[1];

            int x = 0;
            int y = m_parent.SkinOptions.BorderWidth;

            //first Control x = left border + padding + marginal
            //second Control x = second.etc
            int lastX = control1.Margin.Left + control1.Width + control1.Margin.Right;

            // Width left for the second child after the first child and both children's horizontal
            // margins. For a client width of 596, a first child 80 wide with margins of 4 and 4,
            // and second-child margins of 4 and 4, this is 596-4-4-88 = 500.
            int otherDimensions = this.ClientRectangle.Width - control2.Margin.Left - control2.Margin.Right - lastX;

            for (int index = 0; index < controlCount; index++)
            {
                Control tmpControl = this.Controls[index];
                x = this.ClientRectangle.Height / 2 - tmpControl.Height / 2;
                
                if (index == 0)
                {
                    y = this.ClientRectangle.Left + tmpControl.Margin.Left;
                }
                else if (index == 1)
                {
                    y = control1.Right + control1.Margin.Right + tmpControl.Margin.Left;
                    tmpControl.Width = otherDimensions;

                    ManualsSkinItem tmpItem = (ManualsSkinItem)tmpControl;
                    // The nested item resizes and lays out its own children. Its Location is then
                    // replaced on the next step by the unbordered (y, x) computed here.
                    tmpItem.Recalculate(y, x, otherDimensions, tmpControl.Height);
                }

                tmpControl.Location = new Point(y, x);

                // A child taller than the row, margins included, makes the row grow to fit it, and
                // the new height is also kept in m_height.
                if (tmpControl.Height + tmpControl.Margin.Top + tmpControl.Margin.Bottom > this.Height)
                {
                    m_height = tmpControl.Height + tmpControl.Margin.Top + tmpControl.Margin.Bottom;
                    this.Height = m_height;
                }
            }
        }

        /// <summary>
        /// Quick and dirty type recalculation
        /// </summary>
        private void RecalculateDefaultTextArea()
        {
            int controlCount = 3;

            Control control1 = this.Controls[0];
            Control control2 = this.Controls[1];
            Control control3 = this.Controls[2];

            int description;
            // The height of the first child sets where the text control starts below the top row.
            description = control1.Height;
            
            int x = 0;
            int y = m_parent.SkinOptions.BorderWidth;

            //first Control x = left border + padding + marginal
            //second Control x = second.etc
            int wholeWidth = this.ClientRectangle.Width - control3.Margin.Left - control3.Margin.Right;
            // The first two children each get half of the width left after the text control's
            // margins. For a client width of 600 and margins of 5 and 5, the whole width is 590
            // and each half is 295.
            int halfWidth = wholeWidth / 2;
            int newWidth = halfWidth;

            for (int index = 0; index < controlCount; index++)
            {
                Control tmpControl = this.Controls[index];
                x = this.ClientRectangle.Height / 2 - tmpControl.Height / 2;

                if (index == 0)
                {
                    y = this.ClientRectangle.Left + tmpControl.Margin.Left;
                    tmpControl.Width = halfWidth;
                }
                else if (index == 1)
                {
                    // Placed after the first child's final Location, which iteration 0 has already
                    // set, so this depends on the loop order.
                    y = control1.Location.X + control1.Width + control1.Margin.Right + tmpControl.Margin.Left;
                    tmpControl.Width = newWidth;
                }
                else if (index == 2)//text
                {
                    y = this.ClientRectangle.Left + tmpControl.Margin.Left;
                    // The text control starts at the left, below the first child by its own top
                    // margin, and spans the whole width.
                    x = description + tmpControl.Margin.Top;
                    tmpControl.Width = wholeWidth;
                }
                tmpControl.Location = new Point(y, x);

                if (tmpControl.Height + tmpControl.Margin.Top + tmpControl.Margin.Bottom > this.Height)
                {
                    m_height = tmpControl.Height + tmpControl.Margin.Top + tmpControl.Margin.Bottom;
                    this.Height = m_height;
                }
            }
        }

        /// <summary>
        /// Quick and dirty type recalculation
        /// </summary>
        private void RecalculateWithViewButton()
        {
            int controlCount = 3;

            Control control1 = this.Controls[0];
            Control control2 = this.Controls[1];
            Control control3 = this.Controls[2];

            int x = 0;
            int y = m_parent.SkinOptions.BorderWidth;

            //first Control x = left border + padding + marginal
            //second Control x = second.etc
            int lastX = control1.Margin.Left + control1.Width + control1.Margin.Right;

            // Full width of the right-hand control, margins included, which is held back from the
            // stretched middle child.
            int otherDimensions = control3.Margin.Left + control3.Width + control3.Margin.Right;

            // Middle width is the client width minus the first and third controls' full widths and
            // the middle child's own margins. For 596, 88, 40 and margins of 4 and 4, this is 460.
            int wholeWidth = this.ClientRectangle.Width - control2.Margin.Left - control2.Margin.Right - lastX - otherDimensions;

            for (int index = 0; index < controlCount; index++)
            {
                Control tmpControl = this.Controls[index];
                x = this.ClientRectangle.Height / 2 - tmpControl.Height / 2;

                if (index == 0)
                {
                    y = this.ClientRectangle.Left + tmpControl.Margin.Left;
                }
                else if (index == 1)
                {
                    y = control1.Right + control1.Margin.Right + tmpControl.Margin.Left;
                    tmpControl.Width = wholeWidth;

                    ManualsSkinItem tmpItem = (ManualsSkinItem)tmpControl;
                    tmpItem.Recalculate(y, x, wholeWidth, tmpControl.Height);
                }
                else if (index == 2)
                {
                    // Puts the third control against the right edge: 596-40+4 = 560 in the example
                    // above.
                    y = this.ClientRectangle.Right - otherDimensions + control3.Margin.Left;
                    x = this.ClientRectangle.Height / 2 - tmpControl.Height / 2;
                }

                tmpControl.Location = new Point(y, x);           

                if (tmpControl.Height + tmpControl.Margin.Top + tmpControl.Margin.Bottom > this.Height)
                {
                    m_height = tmpControl.Height + tmpControl.Margin.Top + tmpControl.Margin.Bottom;
                    this.Height = m_height;
                }
            }
        }

        /// <summary>
        /// Quick and dirty type recalculation
        /// </summary>
        private void RecalculateWithViewUpdate()
        {
            int controlCount = 4;

            Control control1 = this.Controls[0];
            Control control2 = this.Controls[1];
            Control control4 = this.Controls[3];
            Control control3 = this.Controls[2];

            int x = 0;
            int y = m_parent.SkinOptions.BorderWidth;

            //first Control x = left border + padding + marginal
            //second Control x = second.etc
            int lastX = control1.Margin.Left + control1.Width + control1.Margin.Right;

            // The third and fourth children share the right side, and the widths of both, with
            // margins, are taken from the stretched middle child.
            int second = control4.Margin.Left + control4.Width + control4.Margin.Right;

            int third = control3.Margin.Left + control3.Width + control3.Margin.Right;

            int wholeWidth = this.ClientRectangle.Width - control2.Margin.Left - control2.Margin.Right - lastX - second - third;

            for (int index = 0; index < controlCount; index++)
            {
                Control tmpControl = this.Controls[index];
                x = this.ClientRectangle.Height / 2 - tmpControl.Height / 2;
                
                if (index == 0)
                {
                    y = this.ClientRectangle.Left + tmpControl.Margin.Left;
                }
                else if (index == 1)
                {
                    y = control1.Right + control1.Margin.Right + tmpControl.Margin.Left;
                    tmpControl.Width = wholeWidth;

                    ManualsSkinItem tmpItem = (ManualsSkinItem)tmpControl;
                    tmpItem.Recalculate(y, x, wholeWidth, tmpControl.Height);
                }
                else if (index == 3)
                {
                    // When both right-side controls are visible, the fourth child starts just
                    // below the vertical center plus its top margin: 48+2 = 50 in a 96-high row.
                    // When the third child is hidden, it is centered instead.
                    y = this.ClientRectangle.Right - second - tmpControl.Margin.Right;

                    if (!control3.Visible)
                    {
                        x = this.ClientRectangle.Height / 2 - tmpControl.Height / 2;
                    }
                    else
                    {
                        x = this.ClientRectangle.Height / 2 + tmpControl.Margin.Top;
                    }
                }
                else if (index == 2)
                {
                    // When both are visible, the third child ends just above the center: 48-20-2 =
                    // 26 for a 20-high child with a bottom margin of 2. When the fourth child is
                    // hidden, it is centered.
                    y = this.ClientRectangle.Right - third - tmpControl.Margin.Right;
                    
                    if (!control4.Visible)
                    {
                        x = this.ClientRectangle.Height / 2 - tmpControl.Height / 2;
                    }
                    else
                    {
                        x = this.ClientRectangle.Height / 2 - tmpControl.Height - tmpControl.Margin.Bottom;
                    }

                    
                }

                tmpControl.Location = new Point(y, x);

                if (tmpControl.Height + tmpControl.Margin.Top + tmpControl.Margin.Bottom > this.Height)
                {
                    m_height = tmpControl.Height + tmpControl.Margin.Top + tmpControl.Margin.Bottom;
                    this.Height = m_height;
                }
            }
        }

        #endregion
    }
}
