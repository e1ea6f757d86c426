using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Web;
using System.Windows.Forms;
using Aldavo.Common.Queueing;
using JalroTor.SkinLoading;
using JalroTor.Utils;
using Preminet20 = Aldavo.Common.DataTypes.Preminet20;

namespace JalroTor
{
    /// <summary>
    /// Index of a font colour set with SetFontColors
    /// </summary>
    public enum FontType
    {
        EFont,
        EFontSelected
    }

    /// <summary>
    /// Skin state of one control: the ids of its bitmaps and colours, the
    /// bitmaps and colours resolved from the skin of the main form, and the
    /// layout and drawing options that SkinRenderer uses.
    /// </summary>
    public class SkinObject
    {
        #region Member variables

        private const int m_animationInterval = 100;

        private MainForm m_mainForm;
        private Control m_control;

        // Skin ids, resolved in FireSkinChanged
        private string[] m_bitmapIds;
        private string[] m_fillingIds;
        private string m_imageId;
        private string[] m_iconIds;
        private string[] m_stateIds;
        private string[] m_animationIds;
        private string[] m_fontColorIds;
        private string[] m_colorIds;
        private string[] m_gradientIds;

        // Resolved bitmaps
        private Bitmap m_background;
        private Bitmap m_beginBitmap;
        private Bitmap m_middleBitmap;
        private Bitmap m_endBitmap;
        private Bitmap m_fillBeginBitmap;
        private Bitmap m_fillMiddleBitmap;
        private Bitmap m_fillEndBitmap;
        private Bitmap m_image;
        private Bitmap m_icon;
        private Bitmap[] m_icons;
        private Bitmap[] m_stateBitmaps;
        private Bitmap[] m_animationBitmaps;

        // Resolved colours
        private Color[] m_fontColors;
        private Color m_backColor = Color.Empty;
        private Color m_backFocused = Color.Empty;
        private Color m_borderColor = Color.Empty;
        private Color m_gradientStart;
        private Color m_gradientEnd;

        // Animation
        private System.Windows.Forms.Timer m_animationTimer;
        private int m_animationIndex;
        private bool m_bAnimationRunning;

        // Drawing options
        private DrawMode m_drawMode = DrawMode.ENormal;
        private GradientType m_gradientType = GradientType.ELinearTwoColors;
        private LinearGradientMode m_gradientMode = LinearGradientMode.Vertical;
        private BackgroundRenderingDirection m_renderingDirection = BackgroundRenderingDirection.ELeftToRight;
        private ObjectState m_objectState = ObjectState.ENormal;
        private StringAlignment m_stringAlignementHorizontal = StringAlignment.Near;
        private StringAlignment m_stringAlignementVertical = StringAlignment.Center;
        private float m_alpha = 1.0f;

        // Layout
        private int m_topMarginal;
        private int m_leftMarginal;
        private int m_rightMarginal;
        private int m_bottomMarginal;
        private int m_headerHeight;
        private int m_statusbarHeight;
        private int m_borderWidth = 1;
        private int m_textAdjustementHorizontal;
        private int m_textAdjustementVertical;

        private string m_defaultIconName = "CatalogsNotSupportedFileFormatIcon";
        private string m_targetIconName;

        private bool m_bIsBorders;
        private bool m_bIsFocused;
        private bool m_bIsSolidColorUsed;
        private bool m_bIsParentFilled;
        private bool m_bIsScaled;
        private bool m_bIsTransparent;
        private bool m_bIsBehindSaved;
        private bool m_bIsFilled;
        private bool m_bIsFixed = true;
        private bool m_bIsGradientUsed;
        private bool m_bIgnoreSkinChange;
        private bool m_bSizeSetAllowedInFireSkin = true;
        private bool m_bHorScalingAllowed = true;
        private bool m_bVerScalingAllowed = true;

        #endregion

        #region Events

        /// <summary>
        /// Raised when an icon that was loaded in the background has arrived
        /// </summary>
        public event BitmapLoaded BitmapLoadedEvent;

        #endregion

        #region Constructors

        public SkinObject(MainForm mainForm)
            : this(mainForm, null)
        {
        }

        public SkinObject(MainForm mainForm, Control control)
        {
            m_mainForm = mainForm;
            m_control = control;

            if (m_mainForm != null)
            {
                m_mainForm.SkinChanged += OnSkinChanged;
            }
            if (m_control != null)
            {
                m_control.Disposed += OnControlDisposed;
            }
        }

        #endregion

        #region Properties

        public MainForm MainForm
        {
            get { return m_mainForm; }
        }

        public SKINNINGMODE SkinningMode
        {
            get
            {
                if (m_mainForm == null)
                {
                    return SKINNINGMODE.ESkinned;
                }
                return m_mainForm.GetSkinningMode();
            }
        }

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

        public LinearGradientMode GradientMode
        {
            get { return m_gradientMode; }
            set { m_gradientMode = value; }
        }

        public BackgroundRenderingDirection RenderingDirection
        {
            get { return m_renderingDirection; }
            set { m_renderingDirection = value; }
        }

        public ObjectState ObjectState
        {
            get { return m_objectState; }
            set
            {
                if (m_objectState != value)
                {
                    m_objectState = value;
                    if (m_control != null)
                    {
                        m_control.Invalidate();
                    }
                }
            }
        }

        public int TopMarginal
        {
            get { return m_topMarginal; }
            set { m_topMarginal = value; }
        }

        public int LeftMarginal
        {
            get { return m_leftMarginal; }
            set { m_leftMarginal = value; }
        }

        public int RightMarginal
        {
            get { return m_rightMarginal; }
            set { m_rightMarginal = value; }
        }

        public int BottomMarginal
        {
            get { return m_bottomMarginal; }
            set { m_bottomMarginal = value; }
        }

        public int HeaderHeight
        {
            get { return m_headerHeight; }
            set { m_headerHeight = value; }
        }

        public int StatusbarHeight
        {
            get { return m_statusbarHeight; }
            set { m_statusbarHeight = value; }
        }

        public int BorderWidth
        {
            get { return m_borderWidth; }
        }

        public int TextAdjustementHorizontal
        {
            get { return m_textAdjustementHorizontal; }
            set { m_textAdjustementHorizontal = value; }
        }

        public int TextAdjustementVertical
        {
            get { return m_textAdjustementVertical; }
            set { m_textAdjustementVertical = value; }
        }

        public StringAlignment StringAlignementHorizontal
        {
            get { return m_stringAlignementHorizontal; }
            set { m_stringAlignementHorizontal = value; }
        }

        public StringAlignment StringAlignementVertical
        {
            get { return m_stringAlignementVertical; }
            set { m_stringAlignementVertical = value; }
        }

        /// <summary>
        /// Opacity of the skin bitmaps, 0.0 - 1.0
        /// </summary>
        public float Alpha
        {
            get { return m_alpha; }
            set { m_alpha = value; }
        }

        public Color BackColor
        {
            get { return m_backColor; }
            set { m_backColor = value; }
        }

        public Color BackFocused
        {
            get { return m_backFocused; }
        }

        public Color BorderColor
        {
            get { return m_borderColor; }
            set { m_borderColor = value; }
        }

        /// <summary>
        /// Background bitmap, set with a single id in SetBitmapIds
        /// </summary>
        public Bitmap Background
        {
            get { return m_background; }
            set { m_background = value; }
        }

        /// <summary>
        /// Image shown by the object, set with EnableImage
        /// </summary>
        public Bitmap Image
        {
            get { return m_image; }
            set { m_image = value; }
        }

        public Bitmap BeginBitmap
        {
            get { return m_beginBitmap; }
        }

        public Bitmap MiddleBitmap
        {
            get { return m_middleBitmap; }
        }

        public Bitmap EndBitmap
        {
            get { return m_endBitmap; }
        }

        public Bitmap FillBeginBitmap
        {
            get { return m_fillBeginBitmap; }
        }

        public Bitmap FillMiddleBitmap
        {
            get { return m_fillMiddleBitmap; }
        }

        public Bitmap FillEndBitmap
        {
            get { return m_fillEndBitmap; }
        }

        public string DefaultIconName
        {
            get { return m_defaultIconName; }
        }

        /// <summary>
        /// Name of the icon shown, as resolved by SetIcon
        /// </summary>
        public string TargetIconName
        {
            get { return m_targetIconName; }
            set { m_targetIconName = value; }
        }

        public bool IsBorders
        {
            get { return m_bIsBorders; }
            set { m_bIsBorders = value; }
        }

        public bool IsFocused
        {
            get { return m_bIsFocused; }
            set { m_bIsFocused = value; }
        }

        public bool IsSolidColorUsed
        {
            get { return m_bIsSolidColorUsed; }
            set { m_bIsSolidColorUsed = value; }
        }

        public bool IsParentFilled
        {
            get { return m_bIsParentFilled; }
            set { m_bIsParentFilled = value; }
        }

        public bool IsScaled
        {
            get { return m_bIsScaled; }
            set { m_bIsScaled = value; }
        }

        public bool IsTransparent
        {
            get { return m_bIsTransparent; }
            set { m_bIsTransparent = value; }
        }

        public bool IsBehindSaved
        {
            get { return m_bIsBehindSaved; }
            set { m_bIsBehindSaved = value; }
        }

        public bool IsFilled
        {
            get { return m_bIsFilled; }
            set { m_bIsFilled = value; }
        }

        public bool IsFixed
        {
            get { return m_bIsFixed; }
            set { m_bIsFixed = value; }
        }

        public bool IsGradientUsed
        {
            get { return m_bIsGradientUsed; }
            set { m_bIsGradientUsed = value; }
        }

        public bool IgnoreSkinChange
        {
            get { return m_bIgnoreSkinChange; }
            set { m_bIgnoreSkinChange = value; }
        }

        public bool SizeSetAllowedInFireSkin
        {
            get { return m_bSizeSetAllowedInFireSkin; }
            set { m_bSizeSetAllowedInFireSkin = value; }
        }

        public bool HorScalingAllowed
        {
            get { return m_bHorScalingAllowed; }
            set { m_bHorScalingAllowed = value; }
        }

        public bool VerScalingAllowed
        {
            get { return m_bVerScalingAllowed; }
            set { m_bVerScalingAllowed = value; }
        }

        public bool IsAnimated
        {
            get { return m_animationIds != null && m_animationIds.Length > 0; }
        }

        #endregion

        #region Skin ids

        public void SetTransparent(bool isTransparent)
        {
            m_bIsTransparent = isTransparent;
        }

        public void SetSaveBehind(bool isBehindSaved)
        {
            m_bIsBehindSaved = isBehindSaved;
        }

        public void SetMarginals(int left, int top, int right, int bottom)
        {
            m_leftMarginal = left;
            m_topMarginal = top;
            m_rightMarginal = right;
            m_bottomMarginal = bottom;
        }

        public void SetMarginals(uint left, uint top, uint right, uint bottom)
        {
            SetMarginals((int)left, (int)top, (int)right, (int)bottom);
        }

        public void SetFontColor(string id)
        {
            m_fontColorIds = new string[] { id };
        }

        /// <summary>
        /// Font colours by FontType or, for buttons, by ObjectState
        /// </summary>
        public void SetFontColors(params string[] ids)
        {
            m_fontColorIds = ids;
        }

        /// <summary>
        /// One id: background bitmap. Three ids: begin, middle and end bitmaps.
        /// </summary>
        public void SetBitmapIds(params string[] ids)
        {
            m_bitmapIds = ids;
        }

        /// <summary>
        /// Background colour, focused background colour and border colour
        /// </summary>
        public void EnableColors(string backColorId, string backFocusedId, string borderColorId)
        {
            m_colorIds = new string[] { backColorId, backFocusedId, borderColorId };
        }

        public void EnableGradient(string startColorId, string endColorId)
        {
            m_gradientIds = new string[] { startColorId, endColorId };
            m_bIsGradientUsed = true;
        }

        public void EnableGradient(Color startColor, Color endColor)
        {
            m_gradientIds = null;
            m_gradientStart = startColor;
            m_gradientEnd = endColor;
            m_bIsGradientUsed = true;
        }

        public void DisableGradient()
        {
            m_bIsGradientUsed = false;
        }

        /// <summary>
        /// Begin, middle and end bitmaps of the filled part (progress, selection)
        /// </summary>
        public void EnableFilling(string beginId, string middleId, string endId)
        {
            m_fillingIds = new string[] { beginId, middleId, endId };
        }

        public void EnableImage(string id)
        {
            m_imageId = id;
        }

        /// <summary>
        /// Icons by ObjectState
        /// </summary>
        public void EnableIcons(string[] ids)
        {
            m_iconIds = ids;
        }

        /// <summary>
        /// Bitmaps by ObjectState: one bitmap for each state or, with twelve
        /// ids, begin, middle and end bitmaps for each of the four states.
        /// </summary>
        public void EnableMultistate(string[] ids)
        {
            m_stateIds = ids;
        }

        /// <summary>
        /// Frames of an animation, run from StartAnimation to StopAnimation
        /// </summary>
        public void EnableAnimation(params string[] ids)
        {
            m_animationIds = ids;
            m_animationIndex = 0;

            if (m_animationTimer == null)
            {
                m_animationTimer = new System.Windows.Forms.Timer();
                m_animationTimer.Interval = m_animationInterval;
                m_animationTimer.Tick += OnAnimationTick;
            }
        }

        public void StartAnimation()
        {
            m_bAnimationRunning = true;
            UpdateAnimationTimer();
        }

        public void StopAnimation()
        {
            m_bAnimationRunning = false;
            m_animationIndex = 0;
            UpdateAnimationTimer();
        }

        /// <summary>
        /// Starts or stops the animation timer on the window's thread (the list views call from their worker threads)
        /// </summary>
        private void UpdateAnimationTimer()
        {
            if (m_mainForm != null && m_mainForm.IsHandleCreated && m_mainForm.InvokeRequired)
            {
                m_mainForm.BeginInvoke(new MethodInvoker(UpdateAnimationTimer));
            }
            else if (m_animationTimer != null && m_bAnimationRunning && m_animationBitmaps != null)
            {
                m_animationTimer.Start();
            }
            else if (m_animationTimer != null && !m_bAnimationRunning)
            {
                m_animationTimer.Stop();
            }
        }

        /// <summary>
        /// Sets the normal, hover, pushed and dimmed bitmaps directly
        /// </summary>
        public void SetButtonStates(Bitmap normal, Bitmap hover, Bitmap pushed, Bitmap dimmed)
        {
            m_stateIds = null;
            m_stateBitmaps = new Bitmap[] { normal, hover, pushed, dimmed };
            ApplySize();
        }

        /// <summary>
        /// Area of the bitmap of the current state
        /// </summary>
        public Rectangle GetStateFrame()
        {
            Bitmap frame = GetStateBitmap(m_objectState, 0);
            if (frame == null)
            {
                return Rectangle.Empty;
            }
            return new Rectangle(0, 0, frame.Width, frame.Height);
        }

        /// <summary>
        /// Font colour by FontType or ObjectState; the first colour when
        /// there is none for the index
        /// </summary>
        public Color GetColor(int index)
        {
            if (m_fontColors == null || m_fontColors.Length == 0)
            {
                return Color.Empty;
            }
            if (index < 0 || index >= m_fontColors.Length)
            {
                index = 0;
            }
            return m_fontColors[index];
        }

        #endregion

        #region Icons

        public void SetIcon(Bitmap icon)
        {
            m_icon = icon;
            ApplySize();
            if (m_control != null)
            {
                m_control.Invalidate();
            }
        }

        /// <summary>
        /// Shows the picture at the uri (a screen shot); it is loaded from the
        /// icon folder or downloaded there. Empty strings clear the picture.
        /// </summary>
        public void SetIcon(string uri, string id)
        {
            if (string.IsNullOrEmpty(uri))
            {
                m_targetIconName = null;
                SetIcon((Bitmap)null);
                return;
            }
            LoadIcon(uri, HttpUtility.UrlEncode(uri + "_" + id));
        }

        /// <summary>
        /// Shows the icon of a catalog entity: embedded icons are decoded (SVG
        /// in the background), others are read from the icon folder or
        /// downloaded. Returns the download when one was started.
        /// </summary>
        public global::Common.FileDownload SetIcon(Preminet20.Icon icon, Preminet20.Catalog20 catalog)
        {
            SVGRasterizer.Rasterizer rasterizer;
            Bitmap image = ResolveEmbeddedIcon(icon, catalog, out rasterizer);

            if (image != null)
            {
                m_targetIconName = icon.Id;
                SetIcon(image);
            }
            else if (rasterizer != null)
            {
                m_targetIconName = icon.Id;
                SetIcon(GetDefaultIcon());

                rasterizer.Identifier = icon.Id;
                Bitmap bitmap = rasterizer.AddWorkerCompletedListener(new RunWorkerCompletedEventHandler(OnSvgConversionCompleted));
                if (bitmap != null)
                {
                    SetIcon(bitmap);
                }
            }
            else if (!string.IsNullOrEmpty(icon.Uri))
            {
                return LoadIcon(icon.Uri, HttpUtility.UrlEncode(icon.Uri + "_" + icon.Id));
            }
            else
            {
                m_targetIconName = m_defaultIconName;
                SetIcon(GetDefaultIcon());
            }
            return null;
        }

        /// <summary>
        /// Shows the default icon until the real one is set
        /// </summary>
        public void SetIconPlaceholder()
        {
            m_targetIconName = m_defaultIconName;
            SetIcon(GetDefaultIcon());
        }

        public Bitmap GetDefaultIcon()
        {
            return m_mainForm.SkinLoader.GetBitmap(m_defaultIconName);
        }

        /// <summary>
        /// Decodes an icon that is embedded in the catalog (inline or in a data
        /// block). SVG icons are handed to a rasterizer, which is returned
        /// running; null is returned then, and for icons that are not embedded.
        /// </summary>
        public Bitmap ResolveEmbeddedIcon(Preminet20.Icon icon, Preminet20.Catalog20 catalog, out SVGRasterizer.Rasterizer rasterizer)
        {
            rasterizer = null;

            string data = null;
            if (icon.IsInline)
            {
                data = icon.InlineIcon;
            }
            else if (!string.IsNullOrEmpty(icon.DataBlock) &&
                     catalog != null && catalog.DataBlocks != null &&
                     catalog.DataBlocks.ContainsKey(icon.DataBlock))
            {
                data = catalog.DataBlocks[icon.DataBlock].Data;
            }

            if (string.IsNullOrEmpty(data))
            {
                return null;
            }

            MemoryStream stream = new MemoryStream(Convert.FromBase64String(data));

            if (icon.Mime.IndexOf("svg", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                Bitmap defaultIcon = GetDefaultIcon();
                rasterizer = new SVGRasterizer.Rasterizer();
                rasterizer.ConvertSvgToBitmap(stream, defaultIcon.Width, defaultIcon.Height);
                return null;
            }

            return new Bitmap(stream);
        }

        /// <summary>
        /// Reads an icon from the icon folder, or starts its download there
        /// </summary>
        private global::Common.FileDownload LoadIcon(string uri, string fileName)
        {
            string folder = global::Common.Folders.GetIconDownloadsFolder(m_mainForm.Settings, m_mainForm.ActiveDevice) +
                            Path.DirectorySeparatorChar;

            m_targetIconName = fileName;

            // the download keeps the file's own name when the uri has one
            string file = File.Exists(folder + fileName) ? fileName : Path.GetFileName(uri);
            if (File.Exists(folder + file))
            {
                SetIcon(new Bitmap(Bitmap.FromFile(folder + file)));
                return null;
            }

            global::Common.FileDownload download = new global::Common.FileDownload(uri, fileName,
                m_mainForm.EngineInstance, m_mainForm.Settings, folder);
            if (uri.EndsWith(".svg"))
            {
                download.AllowConversion = true;
            }
            download.Silent = true;
            download.AddProgressCompletedListener(new global::Common.ProgressCompletedHandler(OnIconDownloadCompleted));

            global::Common.CommandItem cmdItem = new global::Common.CommandItem(ECommandNumber.STORE_ICON);
            cmdItem.Object = download;
            m_mainForm.EnqueueCommand(cmdItem);

            return download;
        }

        private void OnIconDownloadCompleted(object sender, uint status, string fileName)
        {
            if (ProgressMonitorUtil.CheckInvokeRequiredOnMonitorProcessCompletedCallback(m_mainForm,
                new global::Common.ProgressCompletedHandler(OnIconDownloadCompleted), sender, status, fileName))
            {
                return;
            }

            global::Common.FileDownload download = (global::Common.FileDownload)sender;
            if (status != 0 || download.Identifier != m_targetIconName)
            {
                return;
            }

            SetIcon(new Bitmap(Bitmap.FromFile(fileName)));
            FireBitmapLoaded();
        }

        private void OnSvgConversionCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null || e.Cancelled || e.Result == null)
            {
                return;
            }

            SVGRasterizer.ExtendedBackgroundWorker worker = (SVGRasterizer.ExtendedBackgroundWorker)sender;
            if (((SVGRasterizer.Rasterizer)worker.UserData).Identifier != m_targetIconName)
            {
                return;
            }

            SetIcon((Bitmap)e.Result);
            FireBitmapLoaded();
        }

        private void FireBitmapLoaded()
        {
            if (BitmapLoadedEvent != null)
            {
                BitmapLoadedEvent();
            }
        }

        #endregion

        #region Skin changes

        /// <summary>
        /// Resolves the ids set on the object from the skin of the main form
        /// and, when allowed, sizes the control to its bitmaps.
        /// </summary>
        public void FireSkinChanged()
        {
            SkinLoader loader = m_mainForm.SkinLoader;

            if (m_bitmapIds != null)
            {
                if (m_bitmapIds.Length >= 3)
                {
                    m_beginBitmap = loader.GetBitmap(m_bitmapIds[0]);
                    m_middleBitmap = loader.GetBitmap(m_bitmapIds[1]);
                    m_endBitmap = loader.GetBitmap(m_bitmapIds[2]);
                }
                else if (m_bitmapIds.Length == 1)
                {
                    m_background = loader.GetBitmap(m_bitmapIds[0]);
                }
            }

            if (m_fillingIds != null)
            {
                m_fillBeginBitmap = loader.GetBitmap(m_fillingIds[0]);
                m_fillMiddleBitmap = loader.GetBitmap(m_fillingIds[1]);
                m_fillEndBitmap = loader.GetBitmap(m_fillingIds[2]);
            }

            if (m_imageId != null)
            {
                m_image = loader.GetBitmap(m_imageId);
            }

            if (m_iconIds != null)
            {
                m_icons = loader.GetBitmaps(m_iconIds);
            }

            if (m_stateIds != null)
            {
                m_stateBitmaps = loader.GetBitmaps(m_stateIds);
            }

            if (m_animationIds != null)
            {
                m_animationBitmaps = loader.GetBitmaps(m_animationIds);
                if (m_animationIndex >= m_animationBitmaps.Length)
                {
                    m_animationIndex = 0;
                }
                UpdateAnimationTimer();
            }

            if (m_fontColorIds != null)
            {
                m_fontColors = new Color[m_fontColorIds.Length];
                for (int i = 0; i < m_fontColorIds.Length; i++)
                {
                    m_fontColors[i] = loader.GetColor(m_fontColorIds[i]);
                }
            }

            if (m_colorIds != null)
            {
                m_backColor = loader.GetColor(m_colorIds[0]);
                m_backFocused = loader.GetColor(m_colorIds[1]);
                m_borderColor = loader.GetColor(m_colorIds[2]);
            }

            if (m_gradientIds != null)
            {
                m_gradientStart = loader.GetColor(m_gradientIds[0]);
                m_gradientEnd = loader.GetColor(m_gradientIds[1]);
            }

            ApplySize();
        }

        /// <summary>
        /// Stops the animation and the skin change notifications
        /// </summary>
        public void Dispose()
        {
            if (m_animationTimer != null)
            {
                m_animationTimer.Stop();
                m_animationTimer.Dispose();
                m_animationTimer = null;
            }
            if (m_mainForm != null)
            {
                m_mainForm.SkinChanged -= OnSkinChanged;
            }
            if (m_control != null)
            {
                m_control.Disposed -= OnControlDisposed;
            }
        }

        private void OnSkinChanged(ISkinReader reader)
        {
            if (m_bIgnoreSkinChange)
            {
                return;
            }

            FireSkinChanged();

            if (m_control != null)
            {
                m_control.Invalidate();
            }
        }

        private void OnControlDisposed(object sender, EventArgs e)
        {
            Dispose();
        }

        private void OnAnimationTick(object sender, EventArgs e)
        {
            if (m_animationBitmaps == null || m_animationBitmaps.Length == 0)
            {
                return;
            }

            m_animationIndex = (m_animationIndex + 1) % m_animationBitmaps.Length;

            if (m_control != null)
            {
                m_control.Invalidate();
            }
        }

        /// <summary>
        /// Sizes the control to its bitmaps, when allowed: the state bitmap,
        /// the height (or width) of tiled bitmaps, the background, the
        /// animation, or the icon of a button (and its text).
        /// </summary>
        private void ApplySize()
        {
            if (m_control == null || !m_bSizeSetAllowedInFireSkin)
            {
                return;
            }

            Bitmap normal = GetStateBitmap(ObjectState.ENormal, 0);

            if (normal != null)
            {
                // Tiled states span the width, a framed state sits left of the text
                if (IsStateTiled || IsStateFramed)
                {
                    m_control.Height = normal.Height;
                }
                else
                {
                    m_control.Size = normal.Size;
                }
            }
            else if (m_beginBitmap != null && m_drawMode == DrawMode.ETile)
            {
                if (m_renderingDirection == BackgroundRenderingDirection.ETopToBottom)
                {
                    m_control.Width = m_beginBitmap.Width;
                }
                else
                {
                    m_control.Height = m_beginBitmap.Height;
                }
            }
            else if (m_background != null)
            {
                m_control.Size = m_background.Size;
            }
            else if (m_animationBitmaps != null && m_animationBitmaps.Length > 0 && m_animationBitmaps[0] != null)
            {
                m_control.Size = m_animationBitmaps[0].Size;
            }
            else if (m_icon != null && m_image == null && string.IsNullOrEmpty(m_control.Text))
            {
                m_control.Size = m_icon.Size;
            }
            else if (m_icon != null && m_image == null)
            {
                // the icon with the text beside it, within the marginals
                m_control.Size = new Size(m_leftMarginal + m_textAdjustementHorizontal + m_icon.Width + TextRenderer.MeasureText(m_control.Text, m_control.Font).Width + m_rightMarginal,
                                          m_topMarginal + m_icon.Height + m_bottomMarginal);
            }
        }

        #endregion

        #region Renderer access

        /// <summary>
        /// Twelve state bitmaps: begin, middle and end for each state
        /// </summary>
        internal bool IsStateTiled
        {
            get { return m_stateBitmaps != null && m_stateBitmaps.Length == 12; }
        }

        /// <summary>
        /// True for five state bitmaps (check box and radio button frames)
        /// </summary>
        internal bool IsStateFramed
        {
            get { return m_stateBitmaps != null && m_stateBitmaps.Length == 5; }
        }

        internal Color GradientStart
        {
            get { return m_gradientStart; }
        }

        internal Color GradientEnd
        {
            get { return m_gradientEnd; }
        }

        /// <summary>
        /// Current frame of the animation, null when not animated
        /// </summary>
        internal Bitmap AnimationFrame
        {
            get
            {
                if (m_animationBitmaps == null || m_animationBitmaps.Length == 0)
                {
                    return null;
                }
                return m_animationBitmaps[m_animationIndex];
            }
        }

        /// <summary>
        /// Bitmap (part 0, or 0-2 for tiled states) of a state; states without
        /// a bitmap of their own use the pushed or the normal one.
        /// </summary>
        internal Bitmap GetStateBitmap(ObjectState state, int part)
        {
            if (m_stateBitmaps == null || m_stateBitmaps.Length == 0)
            {
                return null;
            }

            int parts = IsStateTiled ? 3 : 1;
            int index = StateIndex(state, m_stateBitmaps.Length / parts);

            return m_stateBitmaps[index * parts + part];
        }

        /// <summary>
        /// Icon of a state, or the icon set with SetIcon
        /// </summary>
        internal Bitmap GetStateIcon(ObjectState state)
        {
            if (m_icons != null && m_icons.Length > 0)
            {
                return m_icons[StateIndex(state, m_icons.Length)];
            }
            return m_icon;
        }

        /// <summary>
        /// Index of a state among count per-state entries: a missing state takes the pushed one, else the normal one
        /// </summary>
        internal static int StateIndex(ObjectState state, int count)
        {
            int index = (int)state;
            if (index >= count)
            {
                index = (int)ObjectState.EPushed;
            }
            if (index >= count)
            {
                index = 0;
            }
            return index;
        }

        #endregion
    }
}
