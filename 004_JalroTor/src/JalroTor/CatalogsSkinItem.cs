/*
 * Lays out one row of a catalog panel. Recalculate sizes the row to its parent's client width
 * inside the border, then picks a layout routine from the entity type, the detailed flag, the
 * price flag and the number of child controls. Each layout routine reads its children by index, so
 * the order in which they were added decides their roles. Each routine centers every child
 * vertically, stretches the control at index 1 into the leftover width, and grows the row when a
 * child plus its vertical margins is taller. Two further helpers reset button groups and relabel
 * the buy button for free or paid options.
 */
using System.Drawing;
using System.Windows.Forms;
using Aldavo.Common;
using JalroTor;
using Aldavo.Common.DataTypes;
using Aldavo.Common.DataTypes.Preminet20;

namespace JalroTor
{
    /// <summary>
    /// SkinItem inherited class for SkinPanelCatalogs
    /// </summary>
    public class CatalogsSkinItem : SkinItem
    {
        /// <summary>
        /// Entity type of the item(FolderRef/DocumentRef)
        /// </summary>
        private string m_entityType;
        /// <summary>
        /// Decides if the item has a price and amount or not
        /// </summary>
        private bool m_bHasPrice;
        /// <summary>
        /// Decides if is free or not
        /// </summary>
        private bool m_bHasFree;
        /// <summary>
        /// Selected purchase option to be used for
        /// calculating price for the new catalog
        /// </summary>
        private PurchaseOption m_selectedPurchaseOption;
        /// <summary>
        /// Decides if is has a minimumwidth or not
        /// </summary>
        private bool m_bHasMinimumWidth;
        /// <summary>
        /// minimumWidth of the item
        /// </summary>
        private int m_minimumWidth;
        /// <summary>
        /// This  boolean value decides if the item to create belongs
        /// to the detailed item or not to select the proper recalculate method
        /// </summary>
        private bool m_bIsDetailedItem;

        /// <summary>
        /// m_entityType property accessor
        /// </summary>
        /// <value>string value</value>
        public string EntityType
        {
            // RecalculateControls compares this value with EntityTypes.FolderRef, so it must be
            // set before the first Recalculate call; any other value, null included, selects the
            // default-item layouts.
            get { return m_entityType; }
            set { m_entityType = value; }
        }

        /// <summary>
        /// m_bHasPrice property accessor
        /// </summary>
        /// <value>boolean value</value>
        public bool HasPrice
        {
            // Read only by RecalculateDefaultItem, so it chooses between priced and unpriced
            // layouts for non-folder items and has no effect on folder items.
            get { return m_bHasPrice; }
            set { m_bHasPrice = value; }
        }

        /// <summary>
        /// m_bHasFree property accessor
        /// </summary>
        /// <value>boolean value</value>
        public bool HasFree
        {
            get { return m_bHasFree; }
            set { m_bHasFree = value; }
        }


        /// <summary>
        /// m_bIsDetailedItem property accessor
        /// </summary>
        /// <value>boolean value</value>
        public bool IsDetailedItem
        {
            // When true, RecalculateDefaultItem skips the count-based choice and uses one of the
            // two detailed layouts, which return early unless the child count is exactly 3 (with
            // price) or 2 (without).
            get { return m_bIsDetailedItem; }
            set { m_bIsDetailedItem = value; }
        }
        /// <summary>
        /// Selected purchase method, elections are made with these purchases
        /// </summary>
        public PurchaseOption SelectedPurchaseOption
        {
            get { return m_selectedPurchaseOption; }
            set { m_selectedPurchaseOption = value; }
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent">Parent SkinPanel(SkinPanelCatalogs)</param>
        /// <param name="id">Item/Button id</param>
        public CatalogsSkinItem(SkinPanel parent, int id)
            : base(parent, id)
        {
            // The 500-pixel minimum is consulted only while m_bHasMinimumWidth is true; with the
            // flag false, both Recalculate overloads use the border-inset parent width even when
            // it is narrower than 500.
            m_bHasMinimumWidth = false;
            m_minimumWidth = 500;
        }
        /// <summary>
        /// Recalculates the whole catalog item positions for controls
        /// in it.
        /// </summary>
        /// <returns>Error value determined in Common.AldavoError enumeration</returns>
        public override AldavoError Recalculate()
        {
            AldavoError eError = AldavoError.ALDAVO_NO_ERROR;

            SkinForm form = GetMainForm();

            // Without a main form or a parent the item keeps its current bounds and children, and
            // the method still reports no error.
            if (form != null && m_parent != null)
            {
                // Rectangle to Calculate it's bounds with...
                Rectangle skinRect = m_parent.ClientRectangle;

                // Temporary values to calculate with...
                int iX, iY, iWidth;

                // Recalculating the location...
                iX = skinRect.Location.X + m_parent.SkinOptions.BorderWidth;
                // The item sits one border width inside the parent's client area: with a client
                // rectangle at (0, 0) of width 600 and a border of 4, it goes to (4, 4) with a
                // width of 592.
                iY = skinRect.Location.Y + m_parent.SkinOptions.BorderWidth;

                // Recalculating the size...
                iWidth = skinRect.Width - m_parent.SkinOptions.BorderWidth * 2;

                // Assign new values to the item
                this.Location = new Point(iX, iY);
  
                // With the minimum-width flag set, the width is the larger of the two values, so a
                // 392-pixel space still gives a 500-pixel item, which then extends past the
                // parent's right border.
                if (this.m_bHasMinimumWidth)
                {
                    if (m_minimumWidth > iWidth)
                    {
                        this.Width = m_minimumWidth;
                    }
                    else
                    {
                        this.Width = iWidth;
                    }
                }
                else
                {
                    this.Width = iWidth;
                }
                // Children are laid out only after Width is final, because every layout routine
                // sizes and right-aligns them from this item's ClientRectangle.
                this.RecalculateControls();
            }

            return eError;
        }
        /// <summary>
        /// Overload for Recalculate method, but this time
        /// it needs new x and y values for the item to be relocated
        /// within a given space.
        /// </summary>
        /// <param name="x">Control's new x coordinate</param>
        /// <param name="y">Control's new y coordinate</param>
        /// <returns>Error value determined in Common.AldavoError enumeration</returns>
        public override AldavoError Recalculate(int x, int y)
        {
            SkinForm form = GetMainForm();

            // Same guard as the parameterless overload: with no form or parent nothing moves.
            if (form != null && m_parent != null)
            {
                Rectangle skinRect = m_parent.ClientRectangle;
                skinRect.Width = m_parent.ClientRectangle.Width;

                // The width is computed exactly as in the parameterless overload; only the
                // position comes from the caller.
                int newWidth = skinRect.Width - (m_parent.SkinOptions.BorderWidth * 2);

                // The border width is added to the caller's coordinates, so x = 0, y = 40 with a
                // border of 4 places the item at (4, 44).
                x += m_parent.SkinOptions.BorderWidth;
                y += m_parent.SkinOptions.BorderWidth;

                this.Location = new Point(x, y);

                if (this.m_bHasMinimumWidth)
                {
                    if (m_minimumWidth > newWidth)
                        this.Width = m_minimumWidth;
                    else
                        this.Width = newWidth;
                }
                else
                {
                    this.Width = newWidth;
                }
                this.RecalculateControls();

            }

            // No error is reported whether or not the guard let the layout run.
            return AldavoError.ALDAVO_NO_ERROR;
        }
        /// <summary>
        /// Clears the radio buttons from being selected when their panels got clicked
        /// </summary>
        public void ClearRadioButtonSelection()
        {
            // Only direct children are scanned, so a button group nested inside another child
            // control is not reset.
            foreach (Control triggerControl in Controls)
            {
                if (triggerControl is SkinButtonGroup)
                {
                    SkinButtonGroup currentSkinButtonGroup = (SkinButtonGroup)triggerControl;
                    currentSkinButtonGroup.ResetAllButtons();
                }
            }
        }
        /// <summary>
        /// Change button text according to cart item purchase status
        /// </summary>
        /// <param name="option">cart item information</param>
        public void ChangePurchaseButtonText(PurchaseOption option)
        {
            foreach (Control control in Controls)
            {
                if (control is SkinButton)
                {
                    SkinButton button = (SkinButton)control;
                    // Every direct child SkinButton with the EBuy id is relabeled; option is
                    // dereferenced only when such a button exists, so a null option with no buy
                    // button passes without error.
                    if (button.m_buttonId == ButtonId.EBuy)
                    {
                        // Free options get the localized Download label and paid ones the Buy
                        // label, both looked up through the main form's language strings.
                        if (option.Free)
                        {
                            button.Text = m_skinOptions.MainForm.Lang.GetString("CatalogsPanel.Button.Download");
                        }
                        else
                        {
                            button.Text = m_skinOptions.MainForm.Lang.GetString("CatalogsPanel.Button.Buy");
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Recalculates the controls that item contain.
        /// Selects the proper recalculate method to be performed.
        /// </summary>
        private void RecalculateControls()
        {
            // Folder entities take the folder layouts; every other entity type, including a null
            // one, takes the default layouts.
            if (m_entityType == EntityTypes.FolderRef)
                this.RecalculateFolderItem();
            else
                this.RecalculateDefaultItem();
        }
        /// <summary>
        /// Recalculates the items folder entity
        /// child controls.
        /// </summary>
        private void RecalculateFolderItem()
        {
            // The child count alone picks the layout: 2, 3 or 4 children map to one routine each,
            // and any other count leaves the children where they are.
            int iCount = this.Controls.Count;

            // Text label and Button
            if (iCount == 2)
            {
                this.RecalculateFolderDefault();
            }

            // Text label, framed button and edit button
            if (iCount == 3)
            {
                this.RecalculateFolderWithButton();
            }
            // Text label, caption, price label and button
            else if (iCount == 4)
            {
                this.RecalculateFolderWithPrice();
            }

        }

        /// <summary>
        /// Recalculates the items default 
        /// controls
        /// </summary>
        private void RecalculateDefaultItem()
        {

            // Text label, framed button and Price Label
            int iCount = this.Controls.Count;

            // Check if the item is detailed or not..

            if (m_bIsDetailedItem == false)
            {
                // Non-detailed priced items need 4 or 5 children; any other count skips layout
                // entirely.
                if (m_bHasPrice == true)
                {
                    // Text label, Caption ,Price label, PurchaseButton
                    if (iCount == 4)
                    {
                        // recalculating the price buy
                        this.RecalculatePriceBuy();
                    }
                    // Text label, Caption ,Price label, PurchaseButton, PreviewButton
                    else if (iCount == 5)
                    {
                        // Recalculate the price buy preview
                        this.RecalculatePriceBuyPreview();
                    }
                }
                else if (m_bHasPrice == false)
                {

                    // Label description
                    if (iCount == 1)
                    {
                        // A single child is laid out as a full-width description, and only if it
                        // is a SkinTextPanel.
                        this.RecalculateDescription();
                    }
                    // Text label, Caption 
                    if (iCount == 2)
                    {
                        // Unpriced counts: 2 gives label and caption, 3 adds a right-aligned buy
                        // button, and 4 adds a second right-aligned button; a count of 0 or above
                        // 4 skips layout.
                        this.RecalculateDefault();
                    }
                    // Text label, Caption ,, PurchaseButton
                    else if (iCount == 3)
                    {
                        this.RecalculateBuy();
                    }
                    // Text label, Caption , PurchaseButton, PreviewButton
                    else if (iCount == 4)
                    {
                        this.RecalculateBuyPreview();
                    }
                }
            }
            else
            {
                // Detailed items bypass the count dispatch here; the detailed routines check the
                // count themselves before indexing into Controls.
                if (m_bHasPrice == true)
                {
                    this.RecalculateDetailedItemWithPrice();
                }
                else
                {
                    this.RecalculateDetailedItem();
                }
            }

        }
        /// <summary>
        /// Recalculates the items folder default items
        /// </summary>
        private void RecalculateFolderDefault()
        {
            // Children are read by index: 0 is the text label and 1 is the stretched control; the
            // count check in RecalculateFolderItem guarantees both exist before indexing.
            int iCount = 2;
            Control textLabelItem = this.Controls[0];

            int y = 0;
            int x = this.m_parent.SkinOptions.BorderWidth;

            // Get the overall with of text label and price label
            int overallWidth = (textLabelItem.Margin.Left + textLabelItem.Width + textLabelItem.Margin.Right);

            Rectangle windowRect = this.ClientRectangle;
            // Index 1 gets all the width the label does not take: with a 400-pixel client area and
            // a 100-pixel label with margins of 5 and 5, it gets 400 - 110 = 290 pixels.
            int width = windowRect.Width - overallWidth;

            for (int i = 0; i < iCount; i++)
            {
                Control control = this.Controls[i];

                Rectangle thisRect = this.ClientRectangle;


                // Each child is centered vertically with integer division: in a 30-pixel item, a
                // 20-pixel child gets y = 15 - 10 = 5, and a 21-pixel child also gets 15 - 10 = 5.
                y = thisRect.Height / 2 - control.Height / 2;

                if (i == 0)
                {
                    x = this.ClientRectangle.Left + control.Margin.Left;
                }
                else if (i == 1)
                {
                    // This reads the label's Right after iteration 0 has moved it, so the label
                    // must stay at index 0 and be placed first; in the example above, index 1
                    // starts at 5 + 100 + 5 plus its own left margin.
                    x = textLabelItem.Right + textLabelItem.Margin.Right + control.Margin.Left;
                    control.Width = width;
                }



                control.Location = new Point(x, y);

                // A child taller than the item, counting its top and bottom margins, grows the
                // item and m_height to fit; children already placed in this loop keep the y
                // computed from the old height until the next recalculation.
                if (control.Height + control.Margin.Top + control.Margin.Bottom > this.Height)
                {
                    m_height = control.Height + control.Margin.Top + control.Margin.Bottom;
                    this.Height = m_height;
                }
            }
        }
        /// <summary>
        /// Recalculates the items
        /// folder with button items
        /// </summary>
        private void RecalculateFolderWithButton()
        {

            int iCount = 3;
            Control textLabelItem = this.Controls[0];
            Control editItem = this.Controls[2];


            int y = 0;
            int x = this.m_parent.SkinOptions.BorderWidth;

            // Get the overall with of text label and price label
            int overallWidth = (textLabelItem.Margin.Left + textLabelItem.Width + textLabelItem.Margin.Right);
            int overallWidth2 = (editItem.Margin.Left + editItem.Width + editItem.Margin.Right);

            Rectangle windowRect = this.ClientRectangle;
            // The middle control gets what the label and the edit control at index 2 leave: with a
            // 400-pixel area, a 110-pixel label box and a 60-pixel edit box, it is 230 pixels
            // wide.
            int width = windowRect.Width - overallWidth - overallWidth2;

            for (int i = 0; i < iCount; i++)
            {
                Control control = this.Controls[i];

                Rectangle thisRect = this.ClientRectangle;

                y = thisRect.Height / 2 - control.Height / 2;

                if (i == 0)
                {
                    x = this.ClientRectangle.Left + control.Margin.Left;
                }
                else if (i == 1)
                {
                    x = textLabelItem.Right + textLabelItem.Margin.Right + control.Margin.Left;
                    control.Width = width;
                }
                else if (i == 2)
                {
                    // Index 2 is right-aligned inside its right margin: a 50-pixel control with a
                    // right margin of 5 in a 400-pixel area goes to x = 345.
                    x = this.ClientRectangle.Right - control.Width - control.Margin.Right;
                    y = this.ClientRectangle.Height / 2 - control.Height / 2;
                }


                
                control.Location = new Point(x, y);

                if (control.Height + control.Margin.Top + control.Margin.Bottom > this.Height)
                {
                    m_height = control.Height + control.Margin.Top + control.Margin.Bottom;
                    this.Height = m_height;
                }
            }
        }
        /// <summary>
        /// Recalculates the controls in folder with price
        /// </summary>
        private void RecalculateFolderWithPrice()
        {

            int iCount = 4;
            Control textLabelItem = this.Controls[0];
            Control caption = this.Controls[1];
            Control priceLabelItem = this.Controls[2];
            Control button = this.Controls[3];

            int y = 0;
            int x = this.m_parent.SkinOptions.BorderWidth;

            // Get the overall with of text label and price label
            int overallWidth = (textLabelItem.Margin.Left + textLabelItem.Width + textLabelItem.Margin.Right);
            int overallWidth2 = (button.Margin.Left + button.Width + button.Margin.Right);

            Rectangle windowRect = this.ClientRectangle;

            // The price slot is a third of the space left by the label and the button, plus the
            // price control's horizontal margins: 600 - 110 - 90 = 400, 400 / 3 = 133, plus
            // margins 4 + 4 gives 141, and index 1 gets 400 - 141 = 259.
            int priceLabelWidth = (windowRect.Width - overallWidth - overallWidth2) / 3 + priceLabelItem.Margin.Left + priceLabelItem.Margin.Right;

            int width = windowRect.Width - overallWidth - overallWidth2 - priceLabelWidth;

            for (int i = 0; i < iCount; i++)
            {
                Control control = this.Controls[i];

                Rectangle thisRect = this.ClientRectangle;

                y = thisRect.Height / 2 - control.Height / 2;

                if (i == 0)
                {
                    x = this.ClientRectangle.Left + control.Margin.Left;
                }
                else if (i == 1)
                {
                    x = textLabelItem.Right + textLabelItem.Margin.Right + control.Margin.Left;
                    control.Width = width;
                }
                else if (i == 2)
                {
                    x = caption.Right + caption.Margin.Right + control.Margin.Left;
                    // The margins added above are taken back out, so the price group is laid out
                    // with the inner 133 pixels of the example.
                    priceLabelWidth -= control.Margin.Left + control.Margin.Right;

                    // Index 2 must be a SkinButtonGroup, or the cast throws InvalidCastException;
                    // the group receives the computed bounds, and its Location is then set again
                    // to the same point below.
                    SkinButtonGroup temp = (SkinButtonGroup)control;
                    temp.Recalculate(x, y, priceLabelWidth, control.Height);

                }
                else if (i == 3)
                {
                    // The button at index 3 is placed so that its outer box, margins included,
                    // ends at the item's right edge.
                    x = this.ClientRectangle.Right - overallWidth2 + button.Margin.Left;
                    y = this.ClientRectangle.Height / 2 - control.Height / 2;
                }



                control.Location = new Point(x, y);

                if (control.Height + control.Margin.Top + control.Margin.Bottom > this.Height)
                {
                    m_height = control.Height + control.Margin.Top + control.Margin.Bottom;
                    this.Height = m_height;
                }
            }
        }
        /// <summary>
        /// Recalculates controls in RecalculatePriceBuy
        /// </summary>
        private void RecalculatePriceBuy()
        {

            int iCount = 4;
            Control textLabelItem = this.Controls[0];
            Control caption = this.Controls[1];
            Control button = this.Controls[3];

            int y = 0;
            int x = this.m_parent.SkinOptions.BorderWidth;

            // Get the overall with of text label and price label
            int overallWidth = (textLabelItem.Margin.Left + textLabelItem.Width + textLabelItem.Margin.Right);
            int overallWidth2 = (button.Margin.Left + button.Width + button.Margin.Right);

            Rectangle windowRect = this.ClientRectangle;

            // Here the price slot is a fixed 100 pixels, including the price group's margins,
            // instead of a share of the width.
            int priceLabelWidth = 100;

            // The caption's own margins are also subtracted: with a 600-pixel area, a 110-pixel
            // label box, 4-pixel caption margins and a 90-pixel button box, the caption gets 600 -
            // 8 - 110 - 100 - 90 = 292 pixels.
            int width = windowRect.Width - caption.Margin.Left - caption.Margin.Right - overallWidth - priceLabelWidth - overallWidth2;

            for (int i = 0; i < iCount; i++)
            {
                Control control = this.Controls[i];

                Rectangle thisRect = this.ClientRectangle;

                y = thisRect.Height / 2 - control.Height / 2;

                if (i == 0)
                {
                    x = this.ClientRectangle.Left + control.Margin.Left;
                }
                else if (i == 1)
                {
                    x = textLabelItem.Right + textLabelItem.Margin.Right + control.Margin.Left;
                    control.Width = width;
                }
                else if (i == 2)
                {
                    x = caption.Right + caption.Margin.Right + control.Margin.Left;
                    // The price group at index 2 must be a SkinButtonGroup; with 6-pixel margins
                    // on each side, it is laid out 88 pixels wide.
                    priceLabelWidth -= control.Margin.Left + control.Margin.Right;
                    y = this.ClientRectangle.Height / 2 - control.Height / 2;

                    SkinButtonGroup temp = (SkinButtonGroup)control;
                    temp.Recalculate(x, y, priceLabelWidth, control.Height);
                }
                else if (i == 3)
                {
                    x = this.ClientRectangle.Right - overallWidth2 + button.Margin.Left;
                    y = this.ClientRectangle.Height / 2 - control.Height / 2;
                }



                control.Location = new Point(x, y);

                if (control.Height + control.Margin.Top + control.Margin.Bottom > this.Height)
                {
                    m_height = control.Height + control.Margin.Top + control.Margin.Bottom;
                    this.Height = m_height;
                }
            }

        }
        /// <summary>
        /// Recalculates the controls in RecalculatePriceBuyPreview
        /// </summary>
        private void RecalculatePriceBuyPreview()
        {

            int iCount = 5;
            Control textLabelItem = this.Controls[0];
            Control caption = this.Controls[1];

            Control button = this.Controls[3];
            Control cartButton = this.Controls[4];

            int y = 0;
            int x = this.m_parent.SkinOptions.BorderWidth;

            // Get the overall with of text label and price label
            int overallWidth = (textLabelItem.Margin.Left + textLabelItem.Width + textLabelItem.Margin.Right);
            int overallWidth2 = (button.Margin.Left + button.Width + button.Margin.Right);
            int overallWidth3 = (cartButton.Margin.Left + cartButton.Width + cartButton.Margin.Right);

            Rectangle windowRect = this.ClientRectangle;

            int priceLabelWidth = 100;

            // Both right-hand buttons are subtracted as well: adding a 70-pixel outer box for
            // index 4 to the previous example leaves the caption 222 pixels.
            int width = windowRect.Width - caption.Margin.Left - caption.Margin.Right - overallWidth - priceLabelWidth - overallWidth2 - overallWidth3;

            for (int i = 0; i < iCount; i++)
            {
                Control control = this.Controls[i];

                Rectangle thisRect = this.ClientRectangle;

                y = thisRect.Height / 2 - control.Height / 2;

                if (i == 0)
                {
                    x = this.ClientRectangle.Left + control.Margin.Left;
                }
                else if (i == 1)
                {
                    x = textLabelItem.Right + textLabelItem.Margin.Right + control.Margin.Left;
                    control.Width = width;
                }
                else if (i == 2)
                {
                    x = caption.Right + caption.Margin.Right + control.Margin.Left;
                    priceLabelWidth -= control.Margin.Left + control.Margin.Right;
                    y = this.ClientRectangle.Height / 2 - control.Height / 2;

                    SkinButtonGroup temp = (SkinButtonGroup)control;
                    temp.Recalculate(x, y, priceLabelWidth, control.Height);
                }
                else if (i == 4)
                {
                    // Index 4 is the rightmost control, with its outer box ending at the item's
                    // right edge.
                    x = this.ClientRectangle.Right - overallWidth3 + cartButton.Margin.Left;
                    {
                        Rectangle tempRect = this.ClientRectangle;
                        y = tempRect.Height / 2 - control.Height / 2;
                    }
                }
                else if (i == 3)
                {
                    // Index 3 sits immediately left of index 4's outer box: x is the item's right
                    // edge minus both outer widths, with no left-margin offset added.
                    x = this.ClientRectangle.Right - overallWidth3 - overallWidth2;
                    y = this.ClientRectangle.Height / 2 - control.Height / 2;
                }



                control.Location = new Point(x, y);

                if (control.Height + control.Margin.Top + control.Margin.Bottom > this.Height)
                {
                    m_height = control.Height + control.Margin.Top + control.Margin.Bottom;
                    this.Height = m_height;
                }
            }

        }
        /// <summary>
        /// Recalculates the items default 
        /// child controls without any price label.
        /// </summary>
        private void RecalculateDefault()
        {
            int iCount = 2;
            Control textLabelItem = this.Controls[0];
            Control caption = this.Controls[1];

            int y = 0;
            int x = this.m_parent.SkinOptions.BorderWidth;

            // Get the overall with of text label and price label
            int overallWidth = (textLabelItem.Margin.Left + textLabelItem.Width + textLabelItem.Margin.Right);

            Rectangle windowRect = this.ClientRectangle;
            // Index 1 fills what is left after the label box and its own margins: 400 - 4 - 4 -
            // 110 = 282 pixels with the earlier figures.
            int width = windowRect.Width - caption.Margin.Left - caption.Margin.Right - overallWidth;

            for (int i = 0; i < iCount; i++)
            {
                Control control = this.Controls[i];

                Rectangle thisRect = this.ClientRectangle;


                y = thisRect.Height / 2 - control.Height / 2;

                if (i == 0)
                {
                    x = this.ClientRectangle.Left + control.Margin.Left;
                }
                else if (i == 1)
                {
                    x = textLabelItem.Right + textLabelItem.Margin.Right + control.Margin.Left;
                    control.Width = width;
                }



                control.Location = new Point(x, y);

                if (control.Height + control.Margin.Top + control.Margin.Bottom > this.Height)
                {
                    m_height = control.Height + control.Margin.Top + control.Margin.Bottom;
                    this.Height = m_height;
                }
            }
        }
        /// <summary>
        /// Recalculates description for skin items
        /// </summary>
        private void RecalculateDescription()
        {
            int iCount = 1;
            Control descriptionControl = this.Controls[0];

            // Layout applies only to a SkinTextPanel; any other single child is left untouched.
            if (!(descriptionControl is SkinTextPanel))
                return;

            int y = 0;
            int x = this.m_parent.SkinOptions.BorderWidth;
            int width;
            {
                Rectangle windowRect = this.ClientRectangle;
                // The panel spans the whole client width minus its own margins and starts at its
                // left margin, then is centered vertically like the other layouts.
                width = windowRect.Width - descriptionControl.Margin.Left - descriptionControl.Margin.Right;
            }

            for (int i = 0; i < iCount; i++)
            {
                Control control = this.Controls[i];

                Rectangle thisRect = this.ClientRectangle;


                y = thisRect.Height / 2 - control.Height / 2;

                if (i == 0)
                {
                    x = this.ClientRectangle.Left + control.Margin.Left;
                    control.Width = width;
                }



                control.Location = new Point(x, y);

                if (control.Height + control.Margin.Top + control.Margin.Bottom > this.Height)
                {
                    m_height = control.Height + control.Margin.Top + control.Margin.Bottom;
                    this.Height = m_height;
                }
            }
        }
        /// <summary>
        /// Recalculates the items default 
        /// with buy button childs,
        /// without price label.
        /// </summary>
        private void RecalculateBuy()
        {
            int iCount = 3;
            Control textLabelItem = this.Controls[0];
            Control buyButton = this.Controls[2];

            int y = 0;
            int x = this.m_parent.SkinOptions.BorderWidth;

            // Get the overall with of text label and price label
            int overallWidth = (textLabelItem.Margin.Left + textLabelItem.Width + textLabelItem.Margin.Right);
            int overallWidth2 = (buyButton.Margin.Left + buyButton.Width + buyButton.Margin.Right);

            Rectangle windowRect = this.ClientRectangle;
            // The caption's width leaves room for the label box, its own margins and the buy
            // button's outer box at index 2.
            int width = windowRect.Width - Controls[1].Margin.Left - Controls[1].Margin.Right - overallWidth - overallWidth2;

            for (int i = 0; i < iCount; i++)
            {
                Control control = this.Controls[i];

                Rectangle thisRect = this.ClientRectangle;


                y = thisRect.Height / 2 - control.Height / 2;

                if (i == 0)
                {
                    x = this.ClientRectangle.Left + control.Margin.Left;
                }
                else if (i == 1)
                {
                    x = textLabelItem.Right + textLabelItem.Margin.Right + control.Margin.Left;
                    control.Width = width;
                }
                else if (i == 2)
                {
                    // The buy button is right-aligned as in the priced layouts, with its outer box
                    // ending at the item's right edge.
                    x = this.ClientRectangle.Right - overallWidth2 + buyButton.Margin.Left;
                    y = this.ClientRectangle.Height / 2 - control.Height / 2;
                }



                control.Location = new Point(x, y);

                if (control.Height + control.Margin.Top + control.Margin.Bottom > this.Height)
                {
                    m_height = control.Height + control.Margin.Top + control.Margin.Bottom;
                    this.Height = m_height;
                }
            }
        }
        /// <summary>
        /// Recalculates the children controls in 
        /// RecalculateBuyPreview method.
        /// </summary>
        private void RecalculateBuyPreview()
        {
            int iCount = 4;
            Control textLabelItem = this.Controls[0];
            Control caption = this.Controls[1];
            Control cartButton = this.Controls[3];

            int y = 0;
            int x = this.m_parent.SkinOptions.BorderWidth;

            // Get the overall with of text label and price label
            int overallWidth = (textLabelItem.Margin.Left + textLabelItem.Width + textLabelItem.Margin.Right);
            int overallWidth2 = (cartButton.Margin.Left + cartButton.Width + cartButton.Margin.Right);
            int overallWidth3 = (Controls[2].Margin.Left + Controls[2].Width + Controls[2].Margin.Right);

            Rectangle windowRect = this.ClientRectangle;
            // The outer boxes of both buttons, at indexes 2 and 3, are subtracted, leaving the
            // caption the remaining space.
            int width = windowRect.Width - caption.Margin.Left - caption.Margin.Right - overallWidth - overallWidth2 - overallWidth3;

            for (int i = 0; i < iCount; i++)
            {
                Control control = this.Controls[i];

                Rectangle thisRect = this.ClientRectangle;

                y = thisRect.Height / 2 - control.Height / 2;

                if (i == 0)
                {
                    x = this.ClientRectangle.Left + control.Margin.Left;
                }
                else if (i == 1)
                {
                    x = textLabelItem.Right + textLabelItem.Margin.Right + control.Margin.Left;
                    control.Width = width;
                }
                else if (i == 3)
                {
                    // Index 3 is the rightmost button; index 2 goes directly left of it, with no
                    // left-margin offset, as in the priced preview layout.
                    x = this.ClientRectangle.Right - overallWidth2 + cartButton.Margin.Left;
                    y = this.ClientRectangle.Height / 2 - control.Height / 2;
                }
                else if (i == 2)
                {
                    x = this.ClientRectangle.Right - overallWidth2 - overallWidth3;
                    y = this.ClientRectangle.Height / 2 - control.Height / 2;
                }

                control.Location = new Point(x, y);

                if (control.Height + control.Margin.Top + control.Margin.Bottom > this.Height)
                {
                    m_height = control.Height + control.Margin.Top + control.Margin.Bottom;
                    this.Height = m_height;
                }
            }
        }
        /// <summary>
        /// Recalculates detailed item with price
        /// </summary>
        private void RecalculateDetailedItemWithPrice()
        {
            int iCount = 3;

            // This guard is the only count check for detailed priced items, since
            // RecalculateDefaultItem calls this routine for any count.
            if (Controls.Count != 3)
                return;

            Control textLabelItem = this.Controls[0];
            Control priceLabelItem = this.Controls[1];

            int y = 0;
            int x = this.m_parent.SkinOptions.BorderWidth;

            // Get the overall with of text label and price label
            int overallWidth = (textLabelItem.Margin.Left + textLabelItem.Width + textLabelItem.Margin.Right);
            int priceButtonWidth = 100;

            Rectangle windowRect = this.ClientRectangle;
            // The control at index 1 leaves a fixed 100 pixels for the price group: 600 - 8 - 110
            // - 100 = 382 pixels with the earlier figures.
            int width = windowRect.Width - priceLabelItem.Margin.Left - priceLabelItem.Margin.Right - overallWidth - priceButtonWidth;

            for (int i = 0; i < iCount; i++)
            {
                Control control = this.Controls[i];

                Rectangle thisRect = this.ClientRectangle;

                y = thisRect.Height / 2 - control.Height / 2;

                if (i == 0)
                {
                    x = this.ClientRectangle.Left + control.Margin.Left;
                }
                else if (i == 1)
                {
                    x = textLabelItem.Right + textLabelItem.Margin.Right + control.Margin.Left;
                    control.Width = width;
                }
                else if (i == 2)
                {
                    x = priceLabelItem.Right + priceLabelItem.Margin.Right + control.Margin.Left;
                    // Unlike the non-detailed layouts, the price group at index 2 gets the full
                    // 100 pixels with its margins not subtracted, and it must be a SkinButtonGroup
                    // for the cast below.
                    control.Width = priceButtonWidth;

                    SkinButtonGroup temp = (SkinButtonGroup)control;
                    temp.Recalculate(x, y, priceButtonWidth, control.Height);
                }

                control.Location = new Point(x, y);

                if (control.Height + control.Margin.Top + control.Margin.Bottom > this.Height)
                {
                    m_height = control.Height + control.Margin.Top + control.Margin.Bottom;
                    this.Height = m_height;
                }
            }
        }
        /// <summary>
        /// Recalculates detailed folder item's controls
        /// </summary>
        private void RecalculateDetailedItem()
        {
            int iCount = 2;

            // Same guard for unpriced detailed items, which are dispatched here for any child
            // count.
            if (Controls.Count != 2)
                return;

            Control textLabelItem = this.Controls[0];

            int y = 0;
            int x = this.m_parent.SkinOptions.BorderWidth;

            // Get the overall with of text label and price label
            int overallWidth = (textLabelItem.Margin.Left + textLabelItem.Width + textLabelItem.Margin.Right);
            int priceButtonWidth = 100;

            Rectangle windowRect = this.ClientRectangle;
            // Index 1 still leaves 100 pixels free on its right, the width the priced detailed
            // layout gives its price group.
            int width = windowRect.Width - Controls[1].Margin.Left - Controls[1].Margin.Right - overallWidth - priceButtonWidth;

            for (int i = 0; i < iCount; i++)
            {
                Control control = this.Controls[i];

                Rectangle thisRect = this.ClientRectangle;

                y = thisRect.Height / 2 - control.Height / 2;

                if (i == 0)
                {
                    x = this.ClientRectangle.Left + control.Margin.Left;
                }
                else if (i == 1)
                {
                    x = textLabelItem.Right + textLabelItem.Margin.Right + control.Margin.Left;
                    control.Width = width;
                }

                control.Location = new Point(x, y);

                if (control.Height + control.Margin.Top + control.Margin.Bottom > this.Height)
                {
                    m_height = control.Height + control.Margin.Top + control.Margin.Bottom;
                    this.Height = m_height;
                }
            }
        }
    }
}
