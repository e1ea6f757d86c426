/*
 * Implements a skinned panel that holds a horizontal strip of child controls inside a parent
 * SkinPanel, sizes itself against that parent, and turns mouse activity into selection, check,
 * sort and separator-drag notifications. AddObject registers each child, hooks its events and
 * keeps running totals (virtual width, fixed width, stretchable text panels, separators) that both
 * Recalculate overloads read when they place the item and its children. Layout runs in one of two
 * modes chosen by IsItemsScaled: a packed left-to-right mode that uses the per-name widths in
 * m_widths, or a mode that stretches text panels into the leftover width. Separator drags write
 * new column widths into m_widths through SetWidth and are forwarded through the Fire methods to
 * subscribers of the public events.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Aldavo.Common.DataTypes.Preminet20;
using Aldavo.Common;
using System.Security.Permissions;

namespace JalroTor
{
    /// <summary>
    /// Every recalculation reads m_parent's DisplayRectangle, ClientRectangle and
    /// SkinOptions.BorderWidth, and GetMainForm and GetBehind delegate to it, so the item needs a
    /// non-null parent for its whole lifetime.
    /// </summary>
    public class SkinItem : SkinPanel
    {
        /// <summary>
        /// Builds an item named after its numeric id, starting at the parent's client width and
        /// with the skin set to transparent and not saving the area behind it.
        /// </summary>
        public SkinItem(SkinPanel parent, int id):base(parent.GetMainForm())
        {
            this.AutoScroll = false;
            this.BorderStyle = BorderStyle.None;
            this.m_parent = parent;
            // m_parent is assigned on the line above because Recalculate reads it; the id and
            // width are set only after this first layout pass.
            Recalculate();
            this.m_objectCount = 0;
            // Width starts equal to the parent's client width, so a new empty item spans the
            // parent before any children are added.
            this.Width = this.m_parent.ClientRectangle.Width;

            this.m_id = id;
            this.Name = m_id.ToString();
            // Customize SkinOptions
            this.m_skinOptions.SetTransparent(true);
            this.m_skinOptions.SetSaveBehind(false);
            this.m_skinOptions.SizeSetAllowedInFireSkin = false;
            // Add event handler
            MouseEnter += new EventHandler(SkinItem_MouseEnter);
            MouseLeave += new EventHandler(SkinItem_MouseLeave);
            MouseMove += new MouseEventHandler(SkinItem_MouseMove);
            MouseUp += new MouseEventHandler(SkinItem_MouseUp);
            // The item subscribes its own (empty) handlers to its events, so the Fire methods
            // below always find a non-null delegate for items made by this constructor.
            SelectedItemChangedEvent += new SelectedItemChanged(SkinItem_SelectedItemChangedEvent);
            ItemCheckStatusChangedEvent += new ItemCheckStatusChanged(SkinItem_ItemCheckStatusChangedEvent);
            SeparatorPositionChangedEvent += new SeparatorPositionChanged(SkinItem_SeparatorPositionChangedEvent);
            SortEvent += new Sort(SkinItem_SortEvent);
        }
        /// <summary>
        /// Builds an item named by caption; unlike the id-only constructor it leaves the skin
        /// options and the width as the base class set them and subscribes only the
        /// selection-changed handler among its own events.
        /// </summary>
        public SkinItem(SkinPanel parent, string caption, int id):base(parent.GetMainForm())
        {
            this.AutoScroll = false;
            this.Name = caption;
            this.BorderStyle = BorderStyle.None;
            this.m_parent = parent;
            Recalculate();
            this.m_objectCount = 0;
            this.m_id = id;

            // Add event handler
            MouseEnter += new EventHandler(SkinItem_MouseEnter);
            MouseLeave += new EventHandler(SkinItem_MouseLeave);
            MouseMove += new MouseEventHandler(SkinItem_MouseMove);
            MouseUp += new MouseEventHandler(SkinItem_MouseUp);
            SelectedItemChangedEvent += new SelectedItemChanged(SkinItem_SelectedItemChangedEvent);
            SelectedItemChangedEvent += new SelectedItemChanged(SkinItem_SelectedItemChangedEvent);
        }
        /// <summary>
        /// Each Fire method checks for null first, so raising an event with no subscribers does
        /// nothing instead of throwing.
        /// </summary>
        public void FireSeparatorPositionChanged(int x, int y, string key) 
        {
            if (SeparatorPositionChangedEvent != null)
            {
                SeparatorPositionChangedEvent(x, y, key);
            }
        }
        public void FireSelectedItemChanged(int id)
        {
            if (SelectedItemChangedEvent != null)
            {
                SelectedItemChangedEvent(id);
            }
        }
        /// <summary>
        /// Raised only from outside this class; the mouse handlers here report check changes
        /// through IsChecked, which raises SelectedItemChangedEvent instead.
        /// </summary>
        public void FireItemCheckStatusChanged(int id)
        {
            if (ItemCheckStatusChangedEvent != null)
            {
                ItemCheckStatusChangedEvent(id);
            }
        }
        /// <summary>
        /// Called by button_SkinButtonClickedEvent, so a click on any SkinButton added through
        /// AddObject becomes a sort request.
        /// </summary>
        public void FireSortEvent(string itemId, int columnIndex)
        {
            if (SortEvent != null)
            {
                SortEvent(itemId, columnIndex);
            }
        }
        /// <summary>
        /// Adds a child, updates the width and count totals that layout depends on, grows the item
        /// to fit, relays out, and hooks the child's mouse events so hovering the child behaves
        /// like hovering the item.
        /// </summary>
        public virtual AldavoError AddObject(Control skinObject)
        {
            AldavoError nError = AldavoError.ALDAVO_ERROR_SUCCESS;
            // Example: a child 50 wide with left and right margins of 3 contributes 56 to both
            // m_width and, unless it is a text panel, m_fixedItemsWidth.
            int objectWidthWithMargins = skinObject.Margin.Left + skinObject.Width + skinObject.Margin.Right;
            string type = skinObject.GetType().Name;
            // Types are matched by exact runtime type name, so a subclass with a different name
            // falls into the fixed-width group and gets no separator or button hookup.
            if (type != "SkinTextPanel")
            {
                // Fixed widths are subtracted from the client width before stretchable text panels
                // share what is left in the non-scaled layout.
                m_fixedItemsWidth += objectWidthWithMargins;
            }
            else
            {
                m_scalableItemsCount += 1;
            }

            // Separators report drags to separator_SeparatorPositionChangedEvent, and their count
            // is subtracted when the scaled-layout fallback divides width among columns.
            if (type == "SkinListViewSeparator")
            {
                SkinListViewSeparator separator = (SkinListViewSeparator)skinObject;
                separator.SeparatorPositionChangedEvent += new SeparatorPositionChanged(separator_SeparatorPositionChangedEvent);
                m_separatorCount += 1;
                // Only the most recently added separator's width is kept.
                m_separatorWidth = separator.Width;
            }
            else if (type == "SkinButton")
            {
                SkinButton button = (SkinButton)skinObject;
                button.SkinButtonClickedEvent += new SkinButtonClicked(button_SkinButtonClickedEvent);
            }

            // Add control to the Controls list
            Controls.Add(skinObject);

            // Get new width
            this.m_width += objectWidthWithMargins;
            // The item only grows here; it never shrinks below its current width when a child is
            // added.
            if (m_width > Width)
            {
                Width = m_width;
            }
            // Get new height
            if (skinObject.Height + skinObject.Margin.Top + skinObject.Margin.Bottom > Height)
            {
                // Height grows to the tallest child including its vertical margins, and never
                // shrinks.
                Height = skinObject.Height + skinObject.Margin.Top + skinObject.Margin.Bottom;                
            }

            m_objectCount++;

            // Layout runs after the totals and Controls are updated so the new child is placed
            // with the others.
            Recalculate();
            // Add event handler
            skinObject.MouseEnter += new EventHandler(skinObject_MouseEnter);
            skinObject.MouseLeave += new EventHandler(skinObject_MouseLeave);
            skinObject.MouseUp += new MouseEventHandler(skinObject_MouseUp);
            skinObject.MouseMove += new MouseEventHandler(skinObject_MouseMove);

            return nError;
        }
        /// <summary>
        /// Removes and disposes every child and resets the width and count totals; m_widths and
        /// m_separatorWidth are kept.
        /// </summary>
        public AldavoError ClearItem()
        {
            AldavoError nError = AldavoError.ALDAVO_ERROR_SUCCESS;

            while (this.Controls.Count > 0)
            {
                // Disposing a WinForms control removes it from its parent's Controls, so the count
                // drops each pass and the loop ends.
                Controls[0].Dispose();
            }
            this.Controls.Clear();
            this.m_width = 0;
            // Width is set to zero here, but the following Recalculate sets it again from the
            // parent's size.
            this.Width = 0;
            this.m_objectCount = 0;
            this.m_fixedItemsWidth = 0;
            this.m_scalableItemsCount = 0;
            this.m_separatorCount = 0;
            this.Recalculate();

            return nError;
        }
        public SkinPanel GetParent()
        { 
            return this.m_parent; 
        }
        public void SetCatalogNode(CatalogNode catalogNode)
        {
            this.m_catalogNode = new Aldavo.Common.DataTypes.Preminet20.CatalogNode();
            this.m_catalogNode = catalogNode;
        }
        public CatalogNode GetCatalogNode() { return this.m_catalogNode; }
        /// <summary>
        /// Inserts or overwrites: Add throws on an existing key and the catch then replaces the
        /// stored value, so a key always ends up holding the latest width.
        /// </summary>
        public void SetWidth(string key, int width)
        {
            if (m_widths == null)
            {
                m_widths = new Dictionary<string, int>();
            }
            try
            {
                m_widths.Add(key, width);
            }
            catch (Exception)
            {
                m_widths[key] = width;
            }            
        }        
        /// <summary>
        /// Throws if the key was never stored, or if SetWidth has never been called and m_widths is
        /// still null.
        /// </summary>
        public int GetWidth( string key )
        {
            return m_widths[key];
        }
        /// <summary>
        /// Returns the live dictionary, not a copy, and null until the first SetWidth or
        /// scaled-layout fallback creates it.
        /// </summary>
        public Dictionary<string, int> GetWidths()
        {
            return m_widths;
        }
        /// <summary>
        /// Changes only the id passed to SelectedItemChangedEvent; Name keeps whatever value the
        /// constructor gave it.
        /// </summary>
        public AldavoError SetId(int id)
        {
            m_id = id;

            return AldavoError.ALDAVO_ERROR_SUCCESS;
        }
        /// <summary>
        /// When true, both Recalculate overloads pin the item to the bottom of the parent's display
        /// rectangle instead of using the given or top position.
        /// </summary>
        public bool IsPositionLocked
        {
            get { return this.m_bPositionLocked; }
            set { this.m_bPositionLocked = value; }
        }
        /// <summary>
        /// Read by the non-scaled layout: when true, stretching text panels get only a new width;
        /// when false, their height is stretched to the item's client height as well.
        /// </summary>
        public bool IsHeightScaled
        {
            get { return m_bHeighScaled; }
            set { this.m_bHeighScaled = value; }
        }
        /// <summary>
        /// Selects the layout mode in both Recalculate overloads: packed, with widths taken from
        /// m_widths, when true; stretching text panels to fill the width when false.
        /// </summary>
        public bool IsItemsScaled
        {
            get { return m_bScaleItems; }
            set { this.m_bScaleItems = value; }
        }
        public bool IsHoverSelected
        {
            get { return m_bHoverSelection; }
            set { m_bHoverSelection = value; }
        }
        /// <summary>
        /// Hover handlers drive this; each real change raises SelectedItemChangedEvent and repaints
        /// at once.
        /// </summary>
        public bool IsSelected
        {
            get { return this.m_bSelected; }
            set 
            {
				// m_bPreviousState is compared instead of m_bSelected, so setting the same value
				// twice fires nothing; both fields are always updated together below.
				if (m_bPreviousState != value)
                {
                    if (!value)
                    {
                        // Cursor.Position is in screen coordinates and is converted to client
                        // coordinates; if the pointer is still inside the item, deselection is
                        // skipped, which keeps the item selected when the mouse moves from the
                        // item onto one of its children.
                        int x = Cursor.Position.X;
                        int y = Cursor.Position.Y;
                        Point mousePoint = new Point(x, y);
                        mousePoint = PointToClient(mousePoint);
                        if (ClientRectangle.Contains(mousePoint))
                        {
                            return;
                        }
                    }
                    // The event fires before m_bSelected changes, so a handler that reads
                    // IsSelected still sees the old value.
                    FireSelectedItemChanged(m_id);
                    this.m_bSelected = value;
					m_bPreviousState = m_bSelected;
                    // Invalidate followed by Update repaints synchronously instead of waiting for
                    // the next paint message.
                    this.Invalidate();
                    this.Update();
                }
            }
        }
        /// <summary>
        /// Enabling switches the skin to tiled drawing with three image keys and tells the skin to
        /// redraw; disabling only clears the flag and leaves the skin as it was.
        /// </summary>
        public bool IsSelectionEnabled
        {
            get { return this.m_bSelectionEnabled; }
            set 
            {
                this.m_bSelectionEnabled = value;
                if (this.m_bSelectionEnabled)
                {
                    this.m_skinOptions.DrawMode = DrawMode.ETile;
                    this.m_skinOptions.EnableFilling("PNG9000", "PNG9001", "PNG9002");
                    m_skinOptions.FireSkinChanged();
                }
            }
        }
        /// <summary>
        /// Check toggling on click happens only when selection is disabled; with selection enabled
        /// the click handler on the item toggles the check state itself.
        /// </summary>
        public bool IsCheckingEnabled
        {
            get { return this.m_bCheckingEnabled; }
            set { this.m_bCheckingEnabled = value; }
        }
        public int Id
        {
            get { return this.m_id; }
        }
        public bool IsColumn
        {
            get { return this.m_bIsColumn; }
            set { this.m_bIsColumn = value; }
        }
        public bool IsInitialized
        {
            get { return this.m_bInitialized; }
            set { this.m_bInitialized = value; }
        }
        /// <summary>
        /// Every set, even one that leaves the value unchanged, raises SelectedItemChangedEvent
        /// with this item's id.
        /// </summary>
        public bool IsChecked
        {
            get { return this.m_bChecked; }
            set 
            { 
                this.m_bChecked = value;
                FireSelectedItemChanged(m_id);
            }
        }
        public int AvgColumnWidth
        {
            get { return this.m_avgColumnWidth; }
            set { this.m_avgColumnWidth = value; }
        }
        /// <summary>
        /// Set by AddObject to the last separator's width, and can be overwritten through this
        /// property.
        /// </summary>
        public int SeparatorWidth
        {
            get { return this.m_separatorWidth; }
            set { this.m_separatorWidth = value; }
        }
        public TextBoxType TextType
        {
            get { return m_textType; }
            set { m_textType = value; }
        }

        /// <summary>
        /// Variant of Recalculate() that takes a vertical position: x is replaced by the current
        /// Location.X, and y is used unless the item is position-locked. It also recalculates
        /// nested SkinPanel children in the non-scaled mode.
        /// </summary>
        public virtual AldavoError Recalculate(int x, int y)
        {
            SkinForm form = GetMainForm();
            if ( (form != null) && (m_parent != null) )
            {
                Rectangle displayRect = m_parent.DisplayRectangle;
                // Forcing the width to the client width makes displayRect.Right exclude a vertical
                // scrollbar the parent may show.
                displayRect.Width = m_parent.ClientRectangle.Width;
                if (m_bPositionLocked)
                {
                    y = displayRect.Bottom - Height;
                }
                x = this.Location.X;
                // Example: a display rectangle starting at 0 with client width 400, the item at x
                // 10 and a border width of 2 gives 400 - 10 - 4 = 386.
                int width = displayRect.Right - x - m_parent.SkinOptions.BorderWidth * 2;

                this.Location = new Point(x, y);
                // In scaled mode the item always takes the available width; otherwise it keeps at
                // least m_width, so children wider than the parent make the item wider than the
                // parent.
                if (m_bScaleItems)
                {
                    this.Width = width;
                }
                else
                {
                    if (m_width > width)
                    {
                        Width = m_width;
                    }
                    else
                    {
                        Width = width;
                    }
                }
                int count = Controls.Count;
                int itemNextY = 0;
                int deltaX = this.m_parent.SkinOptions.BorderWidth;
                if (this.m_bScaleItems)
                {
                    try
                    {
                        int controlsCount = Controls.Count;
                        // Scaled mode packs children left to right from the item's display
                        // rectangle, each one starting at the previous child's right edge plus its
                        // own left margin.
                        itemNextY = DisplayRectangle.Top;
                        deltaX = DisplayRectangle.Left;
                        for (int i = 0; i < count; i++)
                        {
                            Control control = Controls[i];
                            deltaX += control.Margin.Left;
                            // Top margins add up across the loop, so each later child sits lower
                            // by the sum of all earlier top margins.
                            itemNextY += control.Margin.Top;

                            if (control.GetType().Name == "SkinButton")
                            {
                                SkinButton btn = (SkinButton)control;
                                if (btn.SkinOptions.IsScaled)
                                {
                                    // A scaled SkinButton takes its width from m_widths by control
                                    // name; a missing name or a null dictionary throws and drops
                                    // into the fallback below.
                                    control.Width = m_widths[control.Name];
                                }
                            }
                            control.Location = new Point(deltaX, itemNextY);

                            deltaX = control.Right;
                        }
                    }
                    catch (Exception)
                    {
                        try
                        {
                            int controlsCount = Controls.Count;
                            // Fallback shares 712 among non-separator children: with four
                            // children, one a separator, each column gets 712 / 3 = 237. If every
                            // child is a separator the division throws and the empty catch below
                            // leaves the layout unfinished.
                            int avgWidth = 712 / (controlsCount-m_separatorCount);
                            int wdth = 0;
                            itemNextY = DisplayRectangle.Top;
                            deltaX = DisplayRectangle.Left;

                            for (int i = 0; i < count; i++)
                            {
                                Control control = Controls[i];
                                deltaX += control.Margin.Left;
                                itemNextY += control.Margin.Top;
                                if (control.GetType().Name != "SkinListViewSeparator")
                                {
                                    control.Width = avgWidth;
                                    // The last child takes whatever the item's width leaves after
                                    // earlier allotments. Example: Width 800 with columns 237 and
                                    // 237 and a separator of 4 leaves 800 - 478 = 322.
                                    if (i == controlsCount - 1)
                                    {
                                        control.Width = this.Width - wdth;
                                    }
                                    wdth += avgWidth;
                                }
                                else
                                {
                                    wdth += control.Width;
                                }

                                control.Location = new Point(deltaX, itemNextY);
                                // Records each fallback width so the next pass can read it; if a
                                // name is already present Add throws and the remaining children
                                // keep their old positions.
                                m_widths.Add(control.Name, control.Width);

                                deltaX = control.Right;
                            }
                        }
                        catch (Exception) { }

                    }
                }
                else
                {
                    for (int i = 0; i < count; i++)
                    {
                        Control control = Controls[i];

                        // Non-scaled mode puts every child at the client top plus its own top
                        // margin, so top margins do not accumulate here.
                        itemNextY = ClientRectangle.Top + control.Margin.Top;
                        // The first child starts at the client left plus its left margin; each
                        // later one starts at the previous child's right edge plus its own left
                        // margin.
                        if (i == 0)
                        {
                            deltaX = ClientRectangle.Left + control.Margin.Left;
                        }
                        else if (i == count - 1)
                        {
                            if (count > 2)
                            {
                                if (m_scalableItemsCount > 0)
                                {
                                    deltaX = Controls[i - 1].Right + control.Margin.Left;
                                }
                                else
                                {
                                    deltaX = Controls[i - 1].Right + control.Margin.Left;
                                }
                            }
                            else
                            {
                                deltaX = Controls[i - 1].Right + control.Margin.Left;
                            }
                        }
                        else
                        {
                            deltaX = Controls[i - 1].Right + control.Margin.Left;
                        }
                        
                        if (control.GetType().Name == "SkinTextPanel")
                        {
                            SkinTextPanel panel = (SkinTextPanel)control;
                            if (panel.StrechHorizontal)
                            {
                                // The text panel is one of this item's children, so the parent
                                // read here is this item and the flag checked is its own
                                // IsHeightScaled.
                                SkinItem item = (SkinItem)control.Parent;
                                if (item.IsHeightScaled)
                                {
                                    // Stretchable text panels share the width left after fixed
                                    // children. Example: client width 500, fixed 200, margins 2
                                    // and 2, two text panels gives (500 - 200 - 4) / 2 = 148 each.
                                    // The divisor is at least one when the panel came through
                                    // AddObject.
                                    control.Width = (ClientRectangle.Width - m_fixedItemsWidth - control.Margin.Left - control.Margin.Right) / m_scalableItemsCount;
                                }
                                else
                                {
                                    control.Height = ClientRectangle.Height - control.Margin.Top - control.Margin.Bottom;
                                    control.Width = (ClientRectangle.Width - m_fixedItemsWidth - control.Margin.Left - control.Margin.Right) / m_scalableItemsCount;
                                }
                            }
                            // Text panels are shifted up by the vertical scroll offset, which
                            // Recalculate() resets to zero when there is no vertical scrollbar.
                            itemNextY = ClientRectangle.Top + control.Margin.Top - m_vScrollPosY;
                        }
                        // Nested panels lay out their own contents after this child's size is set
                        // and before it is moved.
                        if (control is SkinPanel)
                        {
                            ((SkinPanel)control).Recalculate();
                        }
                        control.Location = new Point(deltaX, itemNextY);
                    }
                }
            }
            return AldavoError.ALDAVO_ERROR_SUCCESS;
        }

        /// <summary>
        /// Runs its cleanup only once; base.Dispose is in the finally block so the base cleanup
        /// runs even if releasing the skin options or a child throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!m_disposed)
            {
                try
                {
                    // The skin options are released even on the finalizer path, when disposing is
                    // false.
                    if (m_skinOptions != null)
                    {
                        m_skinOptions.Dispose();
                        m_skinOptions = null;
                    }
                    // Remove event handlers
                    MouseEnter -= new EventHandler(SkinItem_MouseEnter);
                    MouseLeave -= new EventHandler(SkinItem_MouseLeave);
                    MouseMove -= new MouseEventHandler(SkinItem_MouseMove);
                    MouseUp -= new MouseEventHandler(SkinItem_MouseUp);
                    SelectedItemChangedEvent -= new SelectedItemChanged(SkinItem_SelectedItemChangedEvent);
                    SelectedItemChangedEvent -= new SelectedItemChanged(SkinItem_SelectedItemChangedEvent);
                    SeparatorPositionChangedEvent -= new SeparatorPositionChanged(SkinItem_SeparatorPositionChangedEvent);
                    SortEvent -= new Sort(SkinItem_SortEvent);

                    // Dispose the SkinControl 
                    while (disposing && Controls.Count > 0)
                    {
                        // Children are disposed only on an explicit Dispose; each Dispose removes
                        // the child from Controls, which ends the loop.
                        Controls[0].Dispose();
                    }
                    Controls.Clear();

                    m_disposed = true;
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
        }

        /// <summary>
        /// Resolves the main form by walking up the parent chain; the constructors call this on the
        /// parent before m_parent is set.
        /// </summary>
        public override MainForm GetMainForm()
        {
            return this.m_parent.GetMainForm();
        }
        public override Bitmap GetParentBehind()
        {
            return m_parent.GetBehind();
        }
        /// <summary>
        /// Uses the item's own background image when one is set, cast to Bitmap; otherwise falls
        /// back to the parent's background.
        /// </summary>
        public override Bitmap GetBehind()
        {
            if (BackgroundImage != null)
            {
                return (Bitmap)BackgroundImage;
            }

            return m_parent.GetBehind();
        }
        /// <summary>
        /// Places the item at the top of the parent's display rectangle, or at its bottom when
        /// locked, sizes it, then lays out the children in the mode chosen by IsItemsScaled. Called
        /// after every AddObject, ClearItem and virtual-width recalculation.
        /// </summary>
        public override AldavoError Recalculate()
        {
            AldavoError nError = AldavoError.ALDAVO_ERROR_SUCCESS;

            SkinForm form = GetMainForm();
            if ((form != null) && (m_parent != null))
            {
                Rectangle displayRect = m_parent.DisplayRectangle;

                displayRect.Width = m_parent.ClientRectangle.Width;
                // Scroll offsets are cleared when the matching scrollbar is not shown, so stale
                // offsets do not shift children.
                if (!VScroll) m_vScrollPosY = 0;
                if (!HScroll) m_hScrollPosX = 0;
                Point locationPoint = this.Location;
                int locX = locationPoint.X;
                // Unlike the (x, y) overload, the vertical position always comes from the parent's
                // display rectangle.
                int locY = displayRect.Location.Y;
                if (m_bPositionLocked)
                {
                    // Example: a display bottom of 300 and an item height of 40 put the item's top
                    // at 260.
                    locY = displayRect.Bottom - Height;
                }
                int width = displayRect.Right - locX - m_parent.SkinOptions.BorderWidth * 2;
                this.Location = new Point(locX, locY);
                if (m_bScaleItems)
                {
                    this.Width = width;
                }
                else
                {
                    if (m_width > width)
                    {
                        Width = m_width;
                    }
                    else
                    {
                        Width = width;
                    }

                }
                int count = Controls.Count;
                int itemNextY = 0;
                int deltaX = this.m_parent.SkinOptions.BorderWidth;
                // Same packed layout as in Recalculate(int, int): children go left to right from
                // the display rectangle, with top margins accumulating.
                if (this.m_bScaleItems)
                {
                    try
                    {
                        int controlsCount = Controls.Count;
                        itemNextY = DisplayRectangle.Top;
                        deltaX = DisplayRectangle.Left;
                        for (int i = 0; i < count; i++)
                        {
                            Control control = Controls[i];
                            deltaX += control.Margin.Left;
                            itemNextY += control.Margin.Top;

                            if (control.GetType().Name == "SkinButton")
                            {
                                SkinButton btn = (SkinButton)control;
                                if (btn.SkinOptions.IsScaled)
                                {
                                    // A missing name or a null m_widths throws here and switches
                                    // to the fallback below.
                                    control.Width = m_widths[control.Name];
                                }
                            }
                            control.Location = new Point(deltaX, itemNextY);
                            deltaX = control.Right;
                        }
                    }
                    catch (Exception)
                    {
                        try
                        {
                            int controlsCount = Controls.Count;
                            int avgWidth = 712 / (controlsCount - m_separatorCount);
                            int wdth = 0;
                            itemNextY = DisplayRectangle.Top;
                            deltaX = DisplayRectangle.Left;

                            for (int i = 0; i < count; i++)
                            {
                                Control control = Controls[i];
                                deltaX += control.Margin.Left;
                                itemNextY += control.Margin.Top;
                                if( control.GetType().Name != "SkinListViewSeparator" )
                                {
                                    // Unlike the (x, y) overload, this fallback subtracts the
                                    // child's horizontal margins, so a column plus its margins
                                    // fills its 712-based share.
                                    control.Width = avgWidth - control.Margin.Left - control.Margin.Right;
                                    if( i == controlsCount-1 )
                                    {
                                        control.Width = this.Width - wdth;
                                    }
                                    wdth += avgWidth;
                                }
                                else
                                {
                                    wdth += control.Width;
                                }
                                
                                control.Location = new Point(deltaX, itemNextY);
                                // Creates no dictionary: if m_widths is still null this throws and
                                // the empty catch ends the fallback.
                                m_widths.Add(control.Name, control.Width);

                                deltaX = control.Right;
                            }
                        }
                        catch( Exception ) {}
                        
                    }
                }
                else
                {
                    // Same stretch layout as in Recalculate(int, int), except that nested panels
                    // are not recalculated here and the item grows to its tallest child.
                    for (int i = 0; i < count; i++)
                    {
                        Control control = Controls[i];

                        itemNextY = ClientRectangle.Top + control.Margin.Top;
                        if (i == 0)
                        {
                            deltaX = ClientRectangle.Left + control.Margin.Left;
                        }
                        else if (i == count - 1)
                        {
                            if (count > 2)
                            {
                                if (m_scalableItemsCount > 0)
                                {
                                    deltaX = Controls[i - 1].Right + control.Margin.Left;
                                }
                                else
                                {
                                    deltaX = Controls[i-1].Right + control.Margin.Left;
                                }
                            }
                            else
                            {
                                deltaX = Controls[i - 1].Right + control.Margin.Left;
                            }
                        }
                        else
                        {
                            deltaX = Controls[i - 1].Right + control.Margin.Left;
                        }

                        if (control.GetType().Name == "SkinTextPanel")
                        {
                            SkinTextPanel panel = (SkinTextPanel)control;
                            if (panel.StrechHorizontal)
                            {
                                SkinItem item = (SkinItem)control.Parent;
                                if (item.IsHeightScaled)
                                {
                                    control.Width = (ClientRectangle.Width - m_fixedItemsWidth - control.Margin.Left - control.Margin.Right) / m_scalableItemsCount;
                                }
                                else
                                {
                                    control.Height = ClientRectangle.Height - control.Margin.Top - control.Margin.Bottom;
                                    control.Width = (ClientRectangle.Width - m_fixedItemsWidth - control.Margin.Left - control.Margin.Right) / m_scalableItemsCount;
                                }
                            }
                            itemNextY = ClientRectangle.Top + control.Margin.Top - m_vScrollPosY;
                        }
                        control.Location = new Point(deltaX, itemNextY);

                        // The item only grows, to the child's height without margins; m_height
                        // keeps that value.
                        if (control.Height > this.Height)
                        {
                            m_height = control.Height;
                            Height = m_height;
                        }
                    }
                }
            }
            return nError;
        }

        /// <summary>
        /// Handles a custom message that asks the item to rebuild its virtual width and relayout;
        /// every other message goes to the base handler.
        /// </summary>
        [PermissionSetAttribute(SecurityAction.Demand, Name = "FullTrust")]
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case 0x400://WM_USER
                    // IntPtr.Equals compares values, so this matches a WM_USER message whose
                    // WParam equals 532.
                    if (m.WParam.Equals((IntPtr)532))
                    {                       
                        RecalculateVirtualWidth();
                    }
                    // Any other WM_USER message ends here without reaching base.WndProc.
                    break;
                default:
                    {
                        base.WndProc(ref m);
                        break;
                    }
            }            
        }
        
        #region EVENT_DECLARATION
        public event SelectedItemChanged SelectedItemChangedEvent;
        public event ItemCheckStatusChanged ItemCheckStatusChangedEvent;
        public event SeparatorPositionChanged SeparatorPositionChangedEvent;
        public event Sort SortEvent;

        #endregion
        #region EVENT_HANDLE        
        /// <summary>
        /// Recomputes m_width from the children's current widths and margins instead of the running
        /// total from AddObject, so resizes made since the children were added are counted, then
        /// relayouts.
        /// </summary>
        private void RecalculateVirtualWidth()
        {
            m_width = 0;
            foreach (Control ctrl in Controls)
            {
                m_width += ctrl.Margin.Left + ctrl.Width + ctrl.Margin.Right;
            }             
            Recalculate();
        }
        /// <summary>
        /// Child mouse handlers mirror the item's own ones so hover selection and click checking
        /// also work when the pointer is over a child.
        /// </summary>
        private void skinObject_MouseMove(object sender, MouseEventArgs e)
        {
            if (m_bSelectionEnabled && !m_bSelected)
            {
                this.IsSelected = true;
            }
        }
        private void skinObject_MouseUp(object sender, MouseEventArgs e)
        {
            if (m_bSelectionEnabled)
            {
                if (!m_bSelected)
                {
                    this.IsSelected = true;
                }
            }
            else if (this.m_bCheckingEnabled)
            {
                if (!m_bChecked)
                {
                    this.IsChecked = true;
                    // Checking turns on saving the area behind the item and clears the background
                    // image so the checked look redraws; unchecking turns saving off again.
                    m_skinOptions.SetTransparent(true);
                    m_skinOptions.SetSaveBehind(true);
                    this.BackgroundImage = null;
                }
                else
                {
                    m_skinOptions.SetTransparent(true);
                    m_skinOptions.SetSaveBehind(false);
                    this.BackgroundImage = null;
                    this.IsChecked = false;

                }
                this.Invalidate();
                this.Update();
            }
        }
        /// <summary>
        /// Leaving a child into the item's own area does not deselect, because the IsSelected
        /// setter ignores deselection while the cursor is inside the item.
        /// </summary>
        private void skinObject_MouseLeave(object sender, EventArgs e)
        {
            if (m_bSelectionEnabled)
            {
                if (m_bSelected)
                {
                    this.IsSelected = false;
                }
            }
        }
        private void skinObject_MouseEnter(object sender, EventArgs e)
        {
            if (m_bSelectionEnabled)
            {
                if (!m_bSelected)
                {
                    this.IsSelected = true;
                }
            }
        }
        /// <summary>
        /// These four handlers are empty; they are subscribed in the constructors and unsubscribed
        /// in Dispose.
        /// </summary>
        private void SkinItem_SortEvent(string itemId, int columnIndex)
        {
            
        }// End of SkinItem_SortEvent

        private void SkinItem_SeparatorPositionChangedEvent(int x, int y, string key)
        {

        }// End of SkinItem_SeparatorPositionChangedEvent

        private void SkinItem_ItemCheckStatusChangedEvent(int id)
        {
            
        }// End of SkinItem_ItemCheckStatusChangedEvent

        private void SkinItem_SelectedItemChangedEvent(int id)
        {
            
        }// End of SkinItem_SelectedItemChangedEvent

        /// <summary>
        /// With selection enabled a click selects the item and flips its check state; otherwise, if
        /// checking is enabled, the click flips the check state and updates the skin options.
        /// </summary>
        private void SkinItem_MouseUp(object sender, MouseEventArgs e)
        {
            if (m_bSelectionEnabled)
            {
                if (!m_bSelected)
                {
                    this.IsSelected = true;
                }
                // Each IsChecked assignment raises SelectedItemChangedEvent, so one click can
                // raise it twice: once for selecting and once for the check change.
                if (!m_bChecked)
                {
                    this.IsChecked = true;
                }
                else
                {
                    this.IsChecked = false;
                }
            }
            else if (this.m_bCheckingEnabled)
            {
                if (!m_bChecked)
                {
                    this.IsChecked = true;
                    m_skinOptions.SetTransparent(true);
                    m_skinOptions.SetSaveBehind(true);
                    this.BackgroundImage = null;
                }
                else
                {
                    m_skinOptions.SetTransparent(true);
                    m_skinOptions.SetSaveBehind(false);
                    this.BackgroundImage = null;
                    this.IsChecked = false;

                }
                this.Invalidate();
                this.Update();
            }
        }// End of SkinItem_MouseUp

        private void SkinItem_MouseMove(object sender, MouseEventArgs e)
        {
            if (m_bSelectionEnabled)
            {
                if (!m_bSelected)
                {
                    this.IsSelected = true;
                }
            }
        }// End of SkinItem_MouseMove

        private void SkinItem_MouseLeave(object sender, EventArgs e)
        {
            if (m_bSelectionEnabled)
            {
                if (m_bSelected)
                {
                    this.IsSelected = false;
                }
            }
        }// End of SkinItem_MouseLeave

        private void SkinItem_MouseEnter(object sender, EventArgs e)
        {
            if (m_bSelectionEnabled)
            {
                if (!m_bSelected)
                {
                    this.IsSelected = true;
                }
            }
        }// End of SkinItem_MouseEnter

        /// <summary>
        /// Forwards a button click as a sort request carrying the command's parent name and button
        /// index.
        /// </summary>
        private AldavoError button_SkinButtonClickedEvent(object sender, CmdObject cmdObject, object data)
        {
            FireSortEvent(cmdObject.ParentName, cmdObject.ButtonIndex);

            return AldavoError.ALDAVO_ERROR_SUCCESS;
        }// End of button_SkinButtonClickedEvent

        /// <summary>
        /// Handles a separator drag reported for the child named key. The keyed child is expected
        /// to sit just before a separator, with separators at odd indexes (previous one at index-1,
        /// next one at index+3). The new position is clamped against the item's edges and the
        /// neighbouring separators; only an unclamped move records a new width and raises the
        /// event.
        /// </summary>
        private void separator_SeparatorPositionChangedEvent(int x, int y, string key)
        {
            Point pointToSet = new Point(x, y);
            // Looks the child up by Name, so key must equal the child's name; it is also the key
            // under which the new width is stored.
            Control control = Controls[key];
            int thisIndex = Controls.IndexOf(control);
            int nextIndex = thisIndex + 1;
            // prevIndex is thisIndex - 1 and nextNextIndex is thisIndex + 3, skipping the column
            // that lies between two separators.
            int prevIndex = nextIndex - 2;
            int nextNextIndex = nextIndex + 2;
            int count = Controls.Count-1;
            // The first separator is expected at index 1, right after the first column.
            int begIndex = 1;
            SkinListViewSeparator currentSeparator = null;
            SkinListViewSeparator nextSeparator = null;
            SkinListViewSeparator prevSeparator = null;
            try
            {
                bool bNeedFire = true;
                // First separator: only the item's left edge and the next separator can stop it.
                if( begIndex == nextIndex )
                {
                    currentSeparator = (SkinListViewSeparator)Controls[nextIndex];
                    if( nextNextIndex <= count )
                    {
                        nextSeparator = (SkinListViewSeparator)Controls[nextNextIndex];
                    }
                    if (currentSeparator.Left < ClientRectangle.Left)
                    {
                        bNeedFire = false;
                        currentSeparator.Left = ClientRectangle.Left;
                    }
                    else if (nextSeparator != null && currentSeparator.Right > nextSeparator.Left)
                    {
                        // A separator pushed past the next one is set flush against its left side.
                        bNeedFire = false;
                        currentSeparator.Location = new Point(nextSeparator.Left-currentSeparator.Width, currentSeparator.Location.Y);
                    }
                }
                else if( count == nextIndex )
                {
                    // Last control: only the item's right edge and the previous separator can stop
                    // it.
                    currentSeparator = (SkinListViewSeparator)Controls[nextIndex];
                    if( prevIndex >= begIndex )
                    {
                        prevSeparator = (SkinListViewSeparator)Controls[prevIndex];
                    }
                    if (currentSeparator.Right > ClientRectangle.Right)
                    {
                        bNeedFire = false;
                        currentSeparator.Location = new Point(ClientRectangle.Right-currentSeparator.Width, currentSeparator.Location.Y);
                    }
                    else if (currentSeparator.Left < prevSeparator.Right)
                    {
                        bNeedFire = false;
                        currentSeparator.Location = new Point(prevSeparator.Right, currentSeparator.Location.Y);
                    }
                }
                else
                {
                    // Middle separator: both neighbours are needed; an index out of range, a
                    // failed cast or a missing neighbour throws and the empty catch drops the
                    // move.
                    currentSeparator = (SkinListViewSeparator)Controls[nextIndex];
                    if( nextNextIndex <= count )
                    {
                        nextSeparator = (SkinListViewSeparator)Controls[nextNextIndex];
                    }
                    if( prevIndex >= begIndex )
                    {
                        prevSeparator = (SkinListViewSeparator)Controls[prevIndex];
                    }

                    if (currentSeparator.Right > nextSeparator.Left)
                    {
                        bNeedFire = false;
                        currentSeparator.Location = new Point(nextSeparator.Left - currentSeparator.Width, currentSeparator.Location.Y);
                    }
                    else if (currentSeparator.Left < prevSeparator.Right)
                    {
                        bNeedFire = false;
                        currentSeparator.Location = new Point(prevSeparator.Right, currentSeparator.Location.Y);
                    }
                }
                // Example: a column 100 wide with right edge 110 dragged to x = 130 gives delta
                // 20, so 120 is stored as its width before the event is raised.
                if (bNeedFire)
                {
                    int procWidth = control.Width;
                    int delta = (pointToSet.X - control.Right);
                    int resultWidth = procWidth + delta;
                    SetWidth(control.Name, resultWidth);
                    FireSeparatorPositionChanged(x, y, key);
                }
            }
            catch (Exception)
            {
            }
        }//End of separator_SeparatorPositionChangedEvent


        #endregion
        #region FIELD_DECLARATION
        /// <summary>
        /// Public, and read on every layout, by GetMainForm and by the background lookups.
        /// </summary>
        public SkinPanel m_parent;
        /// <summary>
        /// Virtual width: the sum of children's widths plus horizontal margins, built by AddObject
        /// and rebuilt by RecalculateVirtualWidth; the item never shrinks below it unless items are
        /// scaled.
        /// </summary>
        protected int m_width;
        /// <summary>
        /// Records the tallest child height seen by Recalculate().
        /// </summary>
        protected int m_height;
        protected int m_id;
        private CatalogNode m_catalogNode;
        private int m_objectCount;
        private bool m_disposed = false;
        protected static int m_yPosition;
        protected static int m_createstHeight;
        /// <summary>
        /// Sum of widths plus margins of every child that is not a SkinTextPanel.
        /// </summary>
        private int m_fixedItemsWidth;
        /// <summary>
        /// Number of SkinTextPanel children; used as the divisor when text panels share leftover
        /// width.
        /// </summary>
        private int m_scalableItemsCount;
        private bool m_bPositionLocked = false;
        private bool m_bHeighScaled = false;
        private bool m_bScaleItems = false;
        /// <summary>
        /// Subtracted from the child count when the scaled-layout fallback divides width.
        /// </summary>
        private int m_separatorCount = 0;
        private bool m_bSelectionEnabled = false;
        private bool m_bCheckingEnabled = false;
        private bool m_bSelected = false;
        private bool m_bChecked = false;
        private bool m_bHoverSelection = false;
		/// <summary>
		/// Mirrors m_bSelected so the IsSelected setter can skip unchanged values.
		/// </summary>
		private bool m_bPreviousState = false;
        private bool m_bInitialized = false;
        private bool m_bIsColumn = false;
        /// <summary>
        /// Column widths keyed by control name, filled by SetWidth, separator drags and the
        /// scaled-layout fallback, and read by scaled SkinButtons.
        /// </summary>
        public Dictionary<string, int> m_widths;
        private int m_avgColumnWidth;
        private int m_separatorWidth;
        TextBoxType m_textType;
        #endregion

    }
}
