using System.Drawing;
using JalroTor.SkinLoading;

namespace JalroTor
{
    /// <summary>
    /// Skin state of an owner drawn virtual object (a row of
    /// SkinObjectGroupNew, a tree node or one of their SkinControls): the ids
    /// of its bitmaps and colours, resolved from the skin of the main form,
    /// its virtual size, text and check and focus state.
    /// </summary>
    public class SkinObjectNew
    {
        #region Member variables

        private MainForm m_mainForm;

        // Skin ids, resolved in FireSkinChanged
        private string[] m_fontColorIds;
        private string[] m_gradientIds;
        private string[] m_fillingIds;
        private string[] m_iconIds;
        private string[] m_stateIds;

        // Resolved bitmaps and colours
        private Color[] m_fontColors;
        private Color m_gradientStart;
        private Color m_gradientEnd;
        private Bitmap m_fillBeginBitmap;
        private Bitmap m_fillMiddleBitmap;
        private Bitmap m_fillEndBitmap;
        private Bitmap[] m_icons;
        private Bitmap[] m_stateBitmaps;

        private DrawMode m_drawMode = DrawMode.ENormal;
        private GradientType m_gradientType = GradientType.ELinearTwoColors;
        private ObjectState m_objectState = ObjectState.ENormal;
        private Color m_backColor = Color.Empty;
        private Font m_usedFont = new Font("Nokia Sans", 8f, FontStyle.Regular);
        private StringAlignment m_textHorizontalAlignement = StringAlignment.Near;
        private StringAlignment m_textVerticalAlignement = StringAlignment.Center;
        private string m_text;
        private string m_name;

        private int m_topMarginal;
        private int m_leftMarginal;
        private int m_rightMarginal;
        private int m_bottomMarginal;
        private int m_virtualWidth;
        private int m_virtualHeight;

        private bool m_bIsBorders;
        private bool m_bIsChecked;
        private bool m_bIsCheckingUsed;
        private bool m_bIsFocused;
        private bool m_bIsHyperlink;
        private bool m_bIsIcon;
        private bool m_bIsSelectionEnabled;
        private bool m_bIsSolidColorUsed;
        private bool m_bIsTextRendered = true;
        private bool m_bIsVisible = true;
        private bool m_bRedrawOnStateChange;

        #endregion

        #region Events

        /// <summary>
        /// Raised when focus or check changes the state of an object that is
        /// redrawn on state changes; the rectangle is the object's own area.
        /// </summary>
        public event ObjectStateChanged ObjectStateChangedEvent;

        #endregion

        #region Constructors

        public SkinObjectNew(SkinControl owner)
            : this(owner, owner.MainForm)
        {
        }

        public SkinObjectNew(SkinControl owner, MainForm mainForm)
            : this(mainForm)
        {
        }

        public SkinObjectNew(MainForm mainForm)
        {
            m_mainForm = mainForm;

            if (m_mainForm != null)
            {
                m_mainForm.SkinChanged += OnSkinChanged;
            }
        }

        #endregion

        #region Properties

        public DrawMode DrawMode
        {
            get { return m_drawMode; }
            set { m_drawMode = value; }
        }

        public GradientType GradientType
        {
            get { return m_gradientType; }
            set { m_gradientType = value; }
        }

        public int TopMarginal
        {
            get { return m_topMarginal; }
        }

        public int LeftMarginal
        {
            get { return m_leftMarginal; }
        }

        public int RightMarginal
        {
            get { return m_rightMarginal; }
            set { m_rightMarginal = value; }
        }

        public int BottomMarginal
        {
            get { return m_bottomMarginal; }
        }

        public int VirtualWidth
        {
            get { return m_virtualWidth; }
            set { m_virtualWidth = value; }
        }

        public int VirtualHeight
        {
            get { return m_virtualHeight; }
            set { m_virtualHeight = value; }
        }

        public Color BackColor
        {
            get { return m_backColor; }
            set { m_backColor = value; }
        }

        public string Text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public Font UsedFont
        {
            get { return m_usedFont; }
            set { m_usedFont = value; }
        }

        public StringAlignment TextHorizontalAlignement
        {
            get { return m_textHorizontalAlignement; }
            set { m_textHorizontalAlignement = value; }
        }

        public StringAlignment TextVerticalAlignement
        {
            get { return m_textVerticalAlignement; }
            set { m_textVerticalAlignement = value; }
        }

        public bool IsBorders
        {
            get { return m_bIsBorders; }
            set { m_bIsBorders = value; }
        }

        public bool IsChecked
        {
            get { return m_bIsChecked; }
            set
            {
                m_bIsChecked = value;
                UpdateState();
            }
        }

        public bool IsCheckingUsed
        {
            get { return m_bIsCheckingUsed; }
            set { m_bIsCheckingUsed = value; }
        }

        public bool IsFocused
        {
            get { return m_bIsFocused; }
            set
            {
                m_bIsFocused = value;
                UpdateState();
            }
        }

        public bool IsHyperlink
        {
            get { return m_bIsHyperlink; }
            set { m_bIsHyperlink = value; }
        }

        public bool IsIcon
        {
            get { return m_bIsIcon; }
            set { m_bIsIcon = value; }
        }

        public bool IsSelectionEnabled
        {
            get { return m_bIsSelectionEnabled; }
            set { m_bIsSelectionEnabled = value; }
        }

        public bool IsSolidColorUsed
        {
            get { return m_bIsSolidColorUsed; }
            set { m_bIsSolidColorUsed = value; }
        }

        public bool IsTextRendered
        {
            get { return m_bIsTextRendered; }
            set { m_bIsTextRendered = value; }
        }

        public bool IsVisible
        {
            get { return m_bIsVisible; }
            set { m_bIsVisible = value; }
        }

        public bool RedrawOnStateChange
        {
            get { return m_bRedrawOnStateChange; }
            set { m_bRedrawOnStateChange = value; }
        }

        #endregion

        #region Skin ids

        public void SetMarginals(int left, int top, int right, int bottom)
        {
            m_leftMarginal = left;
            m_topMarginal = top;
            m_rightMarginal = right;
            m_bottomMarginal = bottom;
        }

        /// <summary>
        /// Font colours by ObjectState
        /// </summary>
        public void SetFontColors(string[] ids)
        {
            m_fontColorIds = ids;
        }

        public void EnableGradient(string startColorId, string endColorId)
        {
            m_gradientIds = new string[] { startColorId, endColorId };
        }

        /// <summary>
        /// Begin, middle and end bitmaps of the selected (filled) background
        /// </summary>
        public void EnableFilling(string beginId, string middleId, string endId)
        {
            m_fillingIds = new string[] { beginId, middleId, endId };
        }

        /// <summary>
        /// Icons by ObjectState
        /// </summary>
        public void EnableIcons(string[] ids)
        {
            m_iconIds = ids;
        }

        /// <summary>
        /// Bitmaps by ObjectState
        /// </summary>
        public void EnableMultistate(string[] ids)
        {
            m_stateIds = ids;
        }

        #endregion

        #region Skin changes

        /// <summary>
        /// Resolves the ids set on the object from the skin of the main form
        /// </summary>
        public void FireSkinChanged()
        {
            SkinLoader loader = m_mainForm.SkinLoader;

            if (m_fontColorIds != null)
            {
                m_fontColors = new Color[m_fontColorIds.Length];
                for (int i = 0; i < m_fontColorIds.Length; i++)
                {
                    m_fontColors[i] = loader.GetColor(m_fontColorIds[i]);
                }
            }

            if (m_gradientIds != null)
            {
                m_gradientStart = loader.GetColor(m_gradientIds[0]);
                m_gradientEnd = loader.GetColor(m_gradientIds[1]);
            }

            if (m_fillingIds != null)
            {
                m_fillBeginBitmap = loader.GetBitmap(m_fillingIds[0]);
                m_fillMiddleBitmap = loader.GetBitmap(m_fillingIds[1]);
                m_fillEndBitmap = loader.GetBitmap(m_fillingIds[2]);
            }

            if (m_iconIds != null)
            {
                m_icons = loader.GetBitmaps(m_iconIds);
            }

            if (m_stateIds != null)
            {
                m_stateBitmaps = loader.GetBitmaps(m_stateIds);
            }

            // An object without a size of its own takes the size of its bitmap
            Bitmap sizing = GetStateBitmap(ObjectState.ENormal) ?? GetIcon(ObjectState.ENormal);
            if (sizing != null && m_virtualWidth == 0 && m_virtualHeight == 0)
            {
                m_virtualWidth = sizing.Width;
                m_virtualHeight = sizing.Height;
            }
        }

        /// <summary>
        /// Bitmap, icon and font colour of a state (chosen as SkinObject chooses them)
        /// </summary>
        public Bitmap GetStateBitmap(ObjectState state)
        {
            return ByState(m_stateBitmaps, state);
        }

        public Bitmap GetIcon(ObjectState state)
        {
            return ByState(m_icons, state);
        }

        public Color GetFontColor(ObjectState state)
        {
            return m_fontColors == null || m_fontColors.Length == 0 ? Color.Empty
                 : m_fontColors[SkinObject.StateIndex(state, m_fontColors.Length)];
        }

        public ObjectState ObjectState
        {
            get { return m_objectState; }
        }

        private static Bitmap ByState(Bitmap[] bitmaps, ObjectState state)
        {
            if (bitmaps == null || bitmaps.Length == 0)
            {
                return null;
            }
            return bitmaps[SkinObject.StateIndex(state, bitmaps.Length)] ?? bitmaps[0];
        }

        /// <summary>
        /// Stops the skin change notifications
        /// </summary>
        public void Dispose()
        {
            if (m_mainForm != null)
            {
                m_mainForm.SkinChanged -= OnSkinChanged;
            }
        }

        private void OnSkinChanged(ISkinReader reader)
        {
            FireSkinChanged();
        }

        /// <summary>
        /// Focus and check give the state: normal, hover, pushed (checked) or
        /// pushed hover. A change is reported when the object is redrawn on
        /// state changes.
        /// </summary>
        private void UpdateState()
        {
            ObjectState state;
            if (m_bIsChecked)
            {
                state = m_bIsFocused ? ObjectState.EPushedHover : ObjectState.EPushed;
            }
            else
            {
                state = m_bIsFocused ? ObjectState.EHover : ObjectState.ENormal;
            }

            if (state == m_objectState)
            {
                return;
            }
            m_objectState = state;

            if (m_bRedrawOnStateChange && ObjectStateChangedEvent != null)
            {
                ObjectStateChangedEvent(m_objectState, new Rectangle(0, 0, m_virtualWidth, m_virtualHeight));
            }
        }

        #endregion
    }
}
