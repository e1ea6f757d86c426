/*
 * Dialog content for naming a favorite: a text box prefilled with the suggested name, a title
 * label, and OK and Cancel buttons, all filling the owning AddFavoriteDlg. Initialize builds the
 * buttons and the label, InitializeSettings adds the text box, and Recalculate then lays them all
 * out. Localized texts replace the built-in captions last. OK hands the typed text back to the
 * dialog before setting its result, while Cancel only sets the result.
 */
using Aldavo.Common;
using System.Drawing;
using System.Windows.Forms;
namespace JalroTor.DialogContent
{
    public class AddFavoritePanel : SkinPanel
    {
        private SkinButton m_buttonOK;
        private SkinButton m_buttonCancel;
        private AddFavoriteDlg m_parent;
        private TextBox m_favorite;
        private string m_favoriteName;
        private SkinTextPanel m_FavoriteTitle;

        public AddFavoritePanel(AddFavoriteDlg parent, string favoriteName)
            : base(parent.m_parent)
        {
            m_favoriteName = favoriteName;
            m_parent = parent;
            // The panel is opaque with a solid fill and keeps a copy of what lies behind it.
            m_skinOptions.SetSaveBehind(true);
            m_skinOptions.SetTransparent(false);
            m_skinOptions.IsSolidColorUsed = true;

        }

        public override AldavoError Recalculate()
        {
            AldavoError retVal = AldavoError.ENoError;

            if (m_parent != null)
            {
                Rectangle parentClientRect = m_parent.ClientRectangle;
                int x = parentClientRect.Left;
                int y = parentClientRect.Top;
                int width = parentClientRect.Width;
                int height = parentClientRect.Height;

                // These two values double as spacing. 10 is the edge gap, and 20 is both the gap
                // between the buttons and the top offset and height of the text row.
                int bottomMarginal = 10;
                int buttonWidth = 20;

                this.Location = new Point(x, y);
                this.Width = width;
                this.Height = height;

                if (m_buttonCancel != null)
                {
                    // Cancel sits in the bottom-right corner, 10 pixels in from the right and
                    // bottom edges.
                    m_buttonCancel.SetPosition(this.Width - m_buttonCancel.Width - bottomMarginal, this.Height - m_buttonCancel.Height - bottomMarginal);
                }
                if (m_buttonOK != null)
                {
                    // OK sits to the left of Cancel. With a width of 300 and both buttons 80 wide,
                    // Cancel lands at x = 210 and OK at 300 - 80 - 20 - 80 = 120, leaving a
                    // 10-pixel gap between them.
                    m_buttonOK.SetPosition(this.Width - m_buttonOK.Width - buttonWidth - m_buttonCancel.Width, this.Height - m_buttonOK.Height - bottomMarginal);
                }
                if (m_favorite != null)
                {
                    // The text box takes the right half of a 20-pixel row starting 20 pixels from
                    // the top, and the label takes the left half. At a width of 300 the box spans
                    // x 160 to 290.
                    m_favorite.SetBounds(this.Width / 2 + bottomMarginal, buttonWidth, this.Width / 2 - 2 * bottomMarginal, buttonWidth);
                }
                if (m_FavoriteTitle != null)
                {
                    m_FavoriteTitle.SetBounds(bottomMarginal, buttonWidth, this.Width / 2 - 2 * bottomMarginal, buttonWidth);
                }
            }
            return retVal;
        }

        public override AldavoError Initialize()
        {
            AldavoError retVal = AldavoError.ENoError;
            // Initialize panel content

            // ok button
            m_buttonOK = new SkinButton(this, "OK", 0, 0, 80, 0, ButtonId.EOk); 
            m_buttonOK.SkinButtonClickedEvent += m_buttonOK_SkinButtonClickedEvent;
            m_buttonOK.Initialize();
            this.Controls.Add(m_buttonOK);

            // Cancel Button
            m_buttonCancel = new SkinButton(this, "Cancel", 0, 0, 80, 0, ButtonId.ECancel);
            m_buttonCancel.SkinButtonClickedEvent += m_buttonCancel_SkinButtonClickedEvent;
            m_buttonCancel.Initialize();
            this.Controls.Add(m_buttonCancel);

            // text title
            m_FavoriteTitle = new SkinTextPanel(this, "Favorite Name", 8);
            m_FavoriteTitle.TextHorizontalAlignement = StringAlignment.Near;
            m_FavoriteTitle.TextVerticalAlignement = StringAlignment.Near;
            this.Controls.Add(m_FavoriteTitle);

            // The text box is created after the buttons and label but before Recalculate, so it
            // gets its bounds in the same pass. UpdateLocalizations runs last because it needs the
            // buttons and the label to exist.
            InitializeSettings();
            Recalculate();
            UpdateLocalizations(m_skinOptions.MainForm.Lang);

            return retVal;
        }
        public AldavoError InitializeSettings()
        {
            AldavoError retVal = AldavoError.ENoError;
            //favorite name
            //setting textPanel
            m_favorite = new TextBox();
            // MaxLength limits only what the user types. The prefilled name is assigned through
            // Text and is not cut to 30 characters.
            m_favorite.MaxLength = 30;
            m_favorite.Text = m_favoriteName;
            m_favorite.Font = new Font("Nokia Sans", 8, FontStyle.Regular);
            this.Controls.Add(m_favorite);

            return retVal;
        }

        private AldavoError m_buttonOK_SkinButtonClickedEvent(object sender, CmdObject cmdObject, object data)
        {
            AldavoError retVal = AldavoError.ENoError;
            // The name is stored on the dialog before the result is set, so code that reads it
            // once the dialog returns sees the edited text.
            m_parent.SetFavoriteName(m_favorite.Text);
            m_parent.DialogResult = DialogResult.OK;
            return retVal;
        }

        private AldavoError m_buttonCancel_SkinButtonClickedEvent(object sender, CmdObject cmdObject, object data)
        {
            AldavoError retVal = AldavoError.ENoError;
            m_parent.DialogResult = DialogResult.Cancel;
            return retVal;
        }

        private void OnLanguageChange(LocalizationProvider localizer)
        {
            UpdateLocalizations(localizer);
        }

        /// <summary>
        /// Replaces the built-in captions with localized strings. It dereferences the buttons and
        /// the label, so it must not run before Initialize.
        /// </summary>
        public void UpdateLocalizations(LocalizationProvider localizer)
        {
            m_buttonOK.Text = localizer.GetString("Global.Button.Ok");
            m_buttonCancel.Text = localizer.GetString("Global.Button.Cancel");
            
            m_FavoriteTitle.Text = localizer.GetString("MessageBox.FavoriteName");
        }
        /// <summary>
        /// Uses the owning dialog's behind bitmap as this panel's backdrop.
        /// </summary>
        public override Bitmap GetParentBehind()
        {
            return m_parent.GetBehind();
        }
    }
}
