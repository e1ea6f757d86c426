/*
 * Shows a single catalog item on the purchase payment panel as one list row (an icon and a title
 * label), followed by a reusable warning row with its own icon and text. The constructor builds
 * the warning row once and hides its contents. Each SetItemEntity call clears the list, builds a
 * fresh item row, shows or hides the warning according to the parent panel's IsConnectionRequired
 * flag, and appends the warning row after the item. When the warning row's visibility changes
 * while the parent is on the select-payment step, the Next button of the parent's own parent is
 * disabled or enabled to match.
 */
using Aldavo.Common;
using Aldavo.Common.DataTypes.Preminet20;
using System;
using System.Text;
using System.Drawing;

namespace JalroTor
{
    public class CatalogsPaymentItemList : SkinObjectGroup
    {
        /// <summary>
        /// Owning payment panel; its IsConnectionRequired and CurrentPanel values decide the
        /// warning state, and its m_parent gets the Next-button updates.
        /// </summary>
        public CatalogsPurchasePaymentPanel m_parent            = null;

        public SkinIconButton   m_warningIcon                   = null;
        /// <summary>
        /// Warning row, created once in the constructor and appended again after the item row on
        /// every SetItemEntity call.
        /// </summary>
        private SkinItem        m_sllItem                       = null;
        private SkinIconButton  m_sllIcon                       = null;
        private SkinTextPanel   m_sllText                       = null;

        #region Constructor, Destructor, Initialization

        public CatalogsPaymentItemList(CatalogsPurchasePaymentPanel parent) : base(parent)
        {            
            this.AutoScroll = false;

            m_parent = parent;

            this.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.SetStyle(System.Windows.Forms.ControlStyles.ResizeRedraw, true);

            // Gradient colours and mode are set, then DisableGradient switches the gradient off,
            // so the list is drawn transparent and does not save the area behind it.
            m_skinOptions.EnableGradient("COLOR4002", "COLOR4003");
            m_skinOptions.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            m_skinOptions.GradientType = GradientType.ELinearTwoColors;
            m_skinOptions.SetFontColor("COLOR5001");
            m_skinOptions.DisableGradient();
            m_skinOptions.SetTransparent(true);
            m_skinOptions.SetSaveBehind(false);
            m_skinOptions.TopMarginal = 0;
            m_skinOptions.LeftMarginal = 0;

            m_sllItem = new SkinItem(this, 1);
            m_sllItem.Height = 10;
            m_sllItem.Width = 10;
            
            m_sllIcon = new SkinIconButton(m_sllItem, ButtonId.EImage);
            // The 16-pixel left margin matches the left margin given to item icons in
            // SetItemEntity, so both rows line up.
            m_sllIcon.SkinOptions.SetMarginals(16, 0, 0, 0);
            m_sllIcon.SkinOptions.DrawMode = DrawMode.ENormal;
            // All four button states use the same image, so hover or press does not change the
            // icon's look.
            String[] bStates = { "PNG10012", "PNG10012", "PNG10012", "PNG10012" };
            m_sllIcon.SkinOptions.EnableMultistate(bStates);
            m_sllIcon.SkinOptions.FireSkinChanged();
            m_sllItem.AddObject(m_sllIcon);

            m_sllText = new SkinTextPanel(m_sllItem, "");
            m_sllText.Height = 16;
            m_sllText.Width = 150;
            m_sllText.TextVerticalAlignement = StringAlignment.Center;
            m_sllText.TextHorizontalAlignement = StringAlignment.Near;
            // The text starts as the device-not-connected message; EnableWarning replaces it later
            // with the message for the code it is given.
            m_sllText.Text = m_skinOptions.MainForm.Lang.GetString("ErrorMsg.Failed.DeviceNotConnected");
            m_sllText.SetTooltip(m_skinOptions.MainForm.Lang.GetString("ErrorMsg.Failed.DeviceNotConnected"));
            m_sllItem.AddObject(m_sllText);

            // The handler is attached to this particular item; an item assigned later through
            // WarningItem gets no handler from this class.
            m_sllItem.VisibleChanged += new EventHandler(m_sllItem_VisibleChanged);

            // Icon and text start hidden until SetItemEntity or a caller enables the warning.
            DisableWarning();
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Shows the node's entity with its name only; the overload below adds a price line. Always
        /// returns ENoError.
        /// </summary>
        public AldavoError SetItemEntity(CatalogNode node)
        {
            AldavoError retval = AldavoError.ENoError;
            ClearList(false);
            this.Visible = true;
            DataEntity entity = node.GetEntity();
            // A null entity gives an empty name, so the title is just "\n" and the icon is left
            // without an image.
            string title = (entity != null) ? ((LocalEntity)entity).Name : String.Empty;
            title += "\n";
            SkinItem listBoxItem = new SkinItem(this, title, 0);
            listBoxItem.Height = 10;
            listBoxItem.SetCatalogNode(node);

            SkinIconButton icon = new SkinIconButton(listBoxItem, ButtonId.EImage);
            Bitmap bitmapNull = null;

            // If SetIcon throws for any reason, the skin's not-supported-format bitmap is used for
            // all four button states.
            if (entity != null)
            {
                try
                {
                    icon.SetIcon(((LocalEntity)entity).Icon, node.Catalog);
                }
                catch (System.Exception)
                {
                    bitmapNull = GetMainForm().SkinLoader.GetBitmap("CatalogsNotSupportedFileFormatIcon");
                    icon.SkinOptions.SetButtonStates(bitmapNull, bitmapNull, bitmapNull, bitmapNull);
                }
            }

            SkinTextPanel label1 = new SkinTextPanel(listBoxItem, title);
            // The label takes the icon's height as it stands once the icon has been set up.
            label1.Height = icon.Height;

            label1.Width = 50;

            label1.SkinOptions.TopMarginal = 0;
            label1.SkinOptions.LeftMarginal = 8;
            label1.TextVerticalAlignement = StringAlignment.Near;
            label1.TextHorizontalAlignement = StringAlignment.Near;
            label1.IsVirtualScrollingUsed = true;

            listBoxItem.AddObject(icon);
            icon.SkinOptions.TopMarginal = 0;
            icon.SkinOptions.LeftMarginal = 16;
            listBoxItem.AddObject(label1);
            AddObject(listBoxItem);

            // Code 0 selects the device-not-connected message.
            if (m_parent.IsConnectionRequired)
            {
                EnableWarning(0);
            }
            else
            {
                DisableWarning();
            }
            // Appended after the item row, so the warning always sits below the single item.
            AddObject(m_sllItem);

            Recalculate();

            return retval;
        }

        /// <summary>
        /// Same as the overload above, but the title has a second line with the option's price
        /// text, e.g. name "Track" and price text "0.99" give "Track\n0.99". Always returns
        /// ENoError.
        /// </summary>
        public AldavoError SetItemEntity(PurchaseOption option, CatalogNode node)
        {
            AldavoError retval = AldavoError.ENoError;
            ClearList(false);
            this.Visible = true;
            DataEntity entity = node.GetEntity();
            string title = (entity != null) ? ((LocalEntity)entity).Name : String.Empty;
            title += "\n";
            title += option.PriceText;
            SkinItem listBoxItem = new SkinItem(this, title, 0);
            listBoxItem.Height = 10;
            listBoxItem.SetCatalogNode(node);

            SkinIconButton icon = new SkinIconButton(listBoxItem, ButtonId.EImage);
            Bitmap bitmapNull = null;

            if (entity != null)
            {
                try
                {
                    icon.SetIcon(((LocalEntity)entity).Icon, node.Catalog);
                }
                catch (System.Exception)
                {
                    bitmapNull = GetMainForm().SkinLoader.GetBitmap("CatalogsNotSupportedFileFormatIcon");
                    icon.SkinOptions.SetButtonStates(bitmapNull, bitmapNull, bitmapNull, bitmapNull);
                }
            }

            SkinTextPanel label1 = new SkinTextPanel(listBoxItem, title);
            label1.Height = icon.Height;

            label1.Width = 50;

            label1.SkinOptions.TopMarginal = 0;
            label1.SkinOptions.LeftMarginal = 8;
            label1.TextVerticalAlignement = StringAlignment.Near;
            label1.TextHorizontalAlignement = StringAlignment.Near;
            label1.IsVirtualScrollingUsed = true;

            listBoxItem.AddObject(icon);
            icon.SkinOptions.TopMarginal = 0;
            icon.SkinOptions.LeftMarginal = 16;
            listBoxItem.AddObject(label1);
            AddObject(listBoxItem);

            if (m_parent.IsConnectionRequired)
            {
                EnableWarning(0);
            }
            else
            {
                DisableWarning();
            }
            AddObject(m_sllItem);

            Recalculate();

            return retval;
        }

        /// <summary>
        /// Hides only the icon and text; the warning row itself stays visible and keeps its space.
        /// </summary>
        public void DisableWarning()
        {
            if (m_sllIcon != null)
            {
                m_sllIcon.Visible = false;
            }
            if (m_sllText != null)
            {
                m_sllText.Visible = false;
            }
        }

        /// <summary>
        /// Code 0 means device not connected, 1 means one input value needs checking, any other
        /// number means several input values need checking. The icon only gets the message as a
        /// tooltip; the text panel gets it as both text and tooltip. Both parts are made visible.
        /// </summary>
        public void EnableWarning(int errorMsgNumber)
        {
            if (m_sllIcon != null)
            {
                switch (errorMsgNumber)
                {
                    case 0:
                        m_sllIcon.SetTooltip(m_skinOptions.MainForm.Lang.GetString("ErrorMsg.Failed.DeviceNotConnected"));
                        break;
                    case 1:
                        m_sllIcon.SetTooltip(m_skinOptions.MainForm.Lang.GetString("ErrorMsg.Failed.CheckInputValue"));
                        break;
                    default:
                        m_sllIcon.SetTooltip(m_skinOptions.MainForm.Lang.GetString("ErrorMsg.Failed.CheckInputValues"));
                        break;
                }
                m_sllIcon.Visible = true;
            }

            if (m_sllText != null)
            {
                switch (errorMsgNumber)
                {
                    case 0:
                        m_sllText.Text = m_skinOptions.MainForm.Lang.GetString("ErrorMsg.Failed.DeviceNotConnected");
                        m_sllText.SetTooltip(m_skinOptions.MainForm.Lang.GetString("ErrorMsg.Failed.DeviceNotConnected"));
                        break;
                    case 1:
                        m_sllText.Text = m_skinOptions.MainForm.Lang.GetString("ErrorMsg.Failed.CheckInputValue");
                        m_sllText.SetTooltip(m_skinOptions.MainForm.Lang.GetString("ErrorMsg.Failed.CheckInputValue"));
                        break;
                    default:
                        m_sllText.Text = m_skinOptions.MainForm.Lang.GetString("ErrorMsg.Failed.CheckInputValues");
                        m_sllText.SetTooltip(m_skinOptions.MainForm.Lang.GetString("ErrorMsg.Failed.CheckInputValues"));
                        break;
                }
                m_sllText.Visible = true;
            }
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Acts only while the parent shows the select-payment step: a visible warning row disables
        /// the Next button and a hidden one enables it. The call goes two levels up, to the parent
        /// panel's own parent.
        /// </summary>
        void m_sllItem_VisibleChanged(object sender, EventArgs e)
        {
            if (m_parent.CurrentPanel == PanelId.ESelectPayment)
            {
                if (((System.Windows.Forms.Control)sender).Visible)
                {
                    m_parent.m_parent.SetNextButtonEnabledState(false);
                }
                else
                {
                    m_parent.m_parent.SetNextButtonEnabledState(true);
                }
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Replacing the item here does not move the VisibleChanged handler or rebuild the icon and
        /// text fields, which still point at the original row's children.
        /// </summary>
        public SkinItem WarningItem
        {
            get { return m_sllItem; }
            set { m_sllItem = value; }
        }
        #endregion
    }
}
