/*
 * Owner-drawn tree view base for skinned panels. The constructor that takes a parent creates a
 * skin object with a vertical two-colour gradient and a font colour. The parameterless one leaves
 * the skin object null, and m_parent must be set before GetBehind or InitializeImagelist is used.
 * Redrawing is switched off before each expand or collapse and back on afterwards, followed by a
 * single full repaint. Nodes are drawn by the default renderer, and the cursor becomes a hand over
 * the control unless a wait cursor is showing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using Aldavo.Common;

namespace JalroTor
{
    public class SkinTreeView : TreeView
    {
        /// <summary>
        /// Supplies the main form for skin bitmaps and the background bitmap used when no
        /// background image is set.
        /// </summary>
        public  SkinPanel             m_parent;
        protected SkinObject          m_skinOptions;
        /// <summary>
        /// Name-to-bitmap map exposed through IconList. Only the parameterless constructor creates
        /// it, so after the other constructor it stays null unless it is assigned.
        /// </summary>
        protected Dictionary<string, Bitmap> m_iconList;
        /// <summary>
        /// All four icon margins default to 5 pixels and are exposed read-only; only derived
        /// classes can change them.
        /// </summary>
        protected int m_leftIconMargin = 5;
        protected int m_topIconMargin = 5;
        protected int m_rightIconMargin = 5;
        protected int m_bottomIconMargin = 5;

        protected string m_key;


        public SkinTreeView()
        {
            m_parent = null;
            this.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.DrawMode = TreeViewDrawMode.OwnerDrawAll;
            m_iconList = new Dictionary<string, Bitmap>();
        }

        public SkinTreeView(SkinPanel parent)
        {
            m_parent = parent;
            this.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.DrawMode = TreeViewDrawMode.OwnerDrawAll;
            m_skinOptions = new SkinObject(parent.GetMainForm(), this);
            m_skinOptions.SetSaveBehind(false);
            m_skinOptions.IsTransparent = true;
            m_skinOptions.EnableGradient("COLOR4002", "COLOR4003");
            m_skinOptions.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            m_skinOptions.GradientType = GradientType.ELinearTwoColors;
            m_skinOptions.SetFontColor("COLOR5001");
            m_skinOptions.FireSkinChanged();
        }

        /// <summary>
        /// Returns this control's own background image when there is one; otherwise it asks the
        /// parent panel, which requires m_parent to be set.
        /// </summary>
        public virtual Bitmap GetBehind()
        {
            if (BackgroundImage != null)
            {
                return (Bitmap)this.BackgroundImage;
            }
            else
            {
                return m_parent.GetBehind();
            }
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);
        }

        /// <summary>
        /// Redraw is suspended here and resumed in OnAfterExpand, so nodes added during expansion
        /// are not painted one by one. The two steps must stay paired, or the control stops
        /// painting.
        /// </summary>
        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            Win32API.SetRedraw(this.Handle, 0);
            base.OnBeforeExpand(e);
        }

        protected override void OnAfterExpand(TreeViewEventArgs e)
        {
            base.OnAfterExpand(e);
            // Redraw is resumed only after the base call has raised AfterExpand, so nodes that
            // subscribers add also appear in the single repaint.
            Win32API.SetRedraw(this.Handle, 1);
            Invalidate(true);
            Update();
        }

        protected override void OnBeforeCollapse(TreeViewCancelEventArgs e)
        {
            // Same suspend-and-resume pairing as for expansion, closed in OnAfterCollapse.
            Win32API.SetRedraw(this.Handle, 0);
            base.OnBeforeCollapse(e);
        }

        protected override void OnAfterCollapse(TreeViewEventArgs e)
        {
            base.OnAfterCollapse(e);
            Win32API.SetRedraw(this.Handle, 1);
            Invalidate(true);
            Update();
        }

        /// <summary>
        /// Setting DrawDefault after the base call raises DrawNode overrides any handler's choice,
        /// so the system always draws each node.
        /// </summary>
        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            base.OnDrawNode(e);
            e.DrawDefault = true;
        }

        /// <summary>
        /// The hand cursor is not applied while a wait cursor is active, so busy feedback is not
        /// replaced by hover.
        /// </summary>
        protected override void OnNodeMouseHover(TreeNodeMouseHoverEventArgs e)
        {
            base.OnNodeMouseHover(e);
            if (this.Cursor != System.Windows.Forms.Cursors.WaitCursor)
            {
                this.Cursor = Cursors.Hand;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (this.Cursor != System.Windows.Forms.Cursors.WaitCursor)
            {
                this.Cursor = Cursors.Hand;
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            if (this.Cursor != System.Windows.Forms.Cursors.WaitCursor)
            {
                this.Cursor = Cursors.Hand;
            }
        }

        #region draw methods

        /// <summary>
        /// Builds an image list from skin bitmaps fetched through the parent's main form, with each
        /// image stored under a name. The key assignments come last and set checkbox as the image
        /// that nodes show by default, both when selected and when not.
        /// </summary>
        protected void InitializeImagelist()
        {
            ImageList iconlist = new ImageList();
            Bitmap empty = m_parent.GetMainForm().SkinLoader.GetBitmap("PNG10010");
            Bitmap checkbox = m_parent.GetMainForm().SkinLoader.GetBitmap("PNG9034");
            Bitmap checkboxhover = m_parent.GetMainForm().SkinLoader.GetBitmap("PNG9035");
            Bitmap checkboxpressed = m_parent.GetMainForm().SkinLoader.GetBitmap("PNG9036");
            Bitmap checkboxpressedhover = m_parent.GetMainForm().SkinLoader.GetBitmap("PNG9037");
            Bitmap icon = m_parent.GetMainForm().SkinLoader.GetBitmap("PNG10010");
            Bitmap selected = m_parent.GetMainForm().SkinLoader.GetBitmap("PNG10011");

            iconlist.Images.Add("empty",              (Image)empty);
            iconlist.Images.Add("checkbox",           (Image)checkbox);
            iconlist.Images.Add("checkboxhover",      (Image)checkboxhover);
            iconlist.Images.Add("checkboxpushed",     (Image)checkboxpressed);
            iconlist.Images.Add("checkboxpushedhover",(Image)checkboxpressedhover);

            this.ImageList = iconlist;

            this.ImageIndex = ImageList.Images.Count;
            this.SelectedImageIndex = ImageList.Images.Count;
            this.ImageKey = "checkbox";
            this.SelectedImageKey = "checkbox";
        }

        /// <summary>
        /// Widens a node's bounds to include the text of its Tag, which is measured and padded by 6
        /// pixels. Example: a tag measuring 44 pixels gives tagWidth 50. The rectangle moves 25
        /// pixels right and is then inflated by 25 on each side, so its left edge is unchanged and
        /// its width grows by 50.
        /// </summary>
        private Rectangle NodeBounds(TreeNode node)
        {
            // Set the return value to the normal node bounds.
            Rectangle bounds = node.Bounds;
            if(node.Tag != null)
            {
                // Retrieve a Graphics object from the TreeView handle
                // and use it to calculate the display width of the tag.
                Graphics g = this.CreateGraphics();
                int tagWidth = (int)g.MeasureString(node.Tag.ToString(),
                    this.Font).Width + 6;
                
                // Adjust the node bounds using the calculated value.
                bounds.Offset(tagWidth / 2, 0);
                bounds = Rectangle.Inflate(bounds, tagWidth / 2, 0);
            }
            
            return bounds;
        } 

        #endregion

        #region properties

        public Dictionary<string, Bitmap> IconList
        {
            get { return m_iconList; }
            set { m_iconList = value; }
        }

        public int LeftIconMargin
        {
            get { return m_leftIconMargin; }
        }
        
        public int TopIconMargin
        {
            get { return m_topIconMargin; }
        }
        
        public int RightIconMargin
        {
            get { return m_rightIconMargin; }
        }
        
        public int BottomIconMargin
        {
            get { return m_bottomIconMargin; }
        }

        public SkinObject SkinOptions
        {
            get { return m_skinOptions; }
        } 
        #endregion
    }

}
