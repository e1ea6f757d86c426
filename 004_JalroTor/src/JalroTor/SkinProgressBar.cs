/*
 * Draws a skinned progress bar from begin, middle and end bitmaps, either empty or filled, and can
 * follow a download through a progress monitor. SetMonitor registers progress and completion
 * callbacks; each progress update goes through UpdateProgressBar, which restarts an idle timer,
 * skips repeated values, computes the filled rectangle and the piece flags that the renderer reads
 * through the getters, and repaints at once. If no progress arrives within twice the server
 * timeout, the timer removes the download from its list and asks the monitor to cancel; completion
 * removes it and drops the timer. A memory bar subclass reuses the same drawing with memory totals
 * and tooltips.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

using Common;
using JalroTor.Utils;
using Aldavo.Common;
using Aldavo.Common.DataTypes;
using SkinningMode = JalroTor.SKINNINGMODE;

namespace JalroTor
{
    /// <summary>
    /// Orientation, draw mode and filling are fixed in the constructor and read by Initialize, so
    /// subclasses change them before Initialize is called.
    /// </summary>
    public class SkinProgressBar : SkinPanel
    {
        #region Internal common constants

        /// <summary>
        /// Divisor that turns an integer percentage into a fraction between 0 and 1.
        /// </summary>
        protected const float m_hundredPercentage = 100.0f;
        protected const int m_fixValue = 8; // need this one for progressiv drawing

        #endregion

        #region Objects from framework

        /// <summary>
        /// Overwritten in the constructor, so a plain bar ends up vertical and the memory bar sets
        /// it back to horizontal.
        /// </summary>
        protected SkinProgressBarType m_type = SkinProgressBarType.EHorizontal;

        #endregion

        #region Internal behavior variables

        /// <summary>
        /// Flags for which filled pieces the renderer should draw, set by UpdateProgressBar in tile
        /// mode.
        /// </summary>
        protected bool m_bDrawBeginPiece;
        protected bool m_bDrawMiddlePiece;
        protected bool m_bDrawEndPiece;

        protected SkinProgressBarMode m_mode;
        protected bool m_bBordersOn;
        protected Color m_borderColor;
        /// <summary>
        /// Filled area computed from the client rectangle on each changed update; empty until the
        /// first such update.
        /// </summary>
        protected RectangleF m_progress;
        /// <summary>
        /// Share of the bar's length covered by the filled begin and end bitmaps, used to decide
        /// which pieces fit.
        /// </summary>
        protected float m_beginFillPercentage;
        protected float m_endFillPercentage;
        private SkinPanel m_parent;

        /// <summary>
        /// Last value applied; starts at 0, so a first update of 0 is treated as a repeat and
        /// leaves the filled area empty.
        /// </summary>
        private int m_prevProgress;
        /// <summary>
        /// Created on the first progress update and restarted on each one; it fires when progress
        /// stops arriving.
        /// </summary>
        private System.Windows.Forms.Timer m_processIdleTimer;
        private IProgressMonitor m_progressMonitor;
        
        #endregion

        #region External common methods

        /// <summary>
        /// The background comes from the given parent; Initialize must be called afterwards to load
        /// the bitmaps.
        /// </summary>
        public SkinProgressBar(SkinPanel parent)
            : base(parent.GetMainForm())
        {
            Visible = true;
            Name = GetType().Name;
            m_parent = parent;
            m_skinOptions.SetSaveBehind(false);
            m_skinOptions.SetTransparent(true);
            m_skinOptions.IsFilled = true;
            m_skinOptions.DrawMode = DrawMode.ETile;
            m_skinOptions.GradientType = GradientType.ELinearThreeColors;

            m_borderColor = Color.Black;
            m_progress = new Rectangle(0, 0, 0, 0);
            m_type = SkinProgressBarType.EVertical;
        }

        public AldavoError SetProgressBarDimensions( int length, int thickness )
        {
            AldavoError returnValue = AldavoError.ALDAVO_NO_ERROR;

            // For the horizontal type the length goes to Height, so this bar runs along the
            // vertical axis.
            if( m_type == SkinProgressBarType.EHorizontal )
            {
                Height = length;
                Width = thickness;
            }
            else
            {
                Width = length;
                Height = thickness;
            }
            return returnValue;
        }

        public AldavoError SetProgressBarPosition( int x, int y )
        {
            AldavoError returnValue = AldavoError.ALDAVO_NO_ERROR;

            Location = new Point(x, y); // set position
            return returnValue;
        }

        public AldavoError UpdateProgressBar( List<MemoryStatus> memoryStatus )
        {
            // The bar shows the used percentage of all entries taken together.
            int progress = GetPercent( memoryStatus);
            UpdateProgressBar( progress );

            // set an additional tooltip if this is the memory bar widget
            if (this is SkinMemoryBar)
            {
                
                List<MemoryStatus> device = new List<MemoryStatus>();
                List<MemoryStatus> hardDisk = new List<MemoryStatus>();
                foreach ( MemoryStatus status in memoryStatus )
                {
                    // Entries are split by media type so the tooltip can show the hard disk apart
                    // from everything else.
                    if ( status.MediaType == "harddrive" )
                        hardDisk.Add( status );
                    else
                        device.Add( status );
                }

                // With only non hard disk entries the tooltip shows the combined percentage and
                // the used amount divided by 1024; with only hard disk entries no tooltip is set
                // here.
                if ( hardDisk.Count == 0 && device.Count > 0 )
                {
                    long deviceMem = GetUsedAmount( device ) / 1024; // list of statuses only containing one status
                    SetTooltip( string.Format(m_skinOptions.MainForm.Lang.GetString("DevicePanel.Tooltip"), progress.ToString(), deviceMem.ToString() ) );
                }
                else if ( device.Count > 0 )
                {
                    // Each group gets its own percentage and amount, joined on two lines.
                    int deviceProgress = GetPercent( device );
                    int hardDiskProgress = GetPercent( hardDisk );

                    long deviceMem = GetUsedAmount( device ) / 1024; // list of statuses only containing one status
                    long hardDiskMem = GetUsedAmount( hardDisk ) / 1024; // list of statuses only containing one status
                    
                    SetTooltip( string.Format( m_skinOptions.MainForm.Lang.GetString( "DevicePanel.TooltipDeviceMemory" ), deviceProgress.ToString(), deviceMem.ToString() ) + "\r\n" +
                                string.Format(m_skinOptions.MainForm.Lang.GetString("DevicePanel.TooltipHardDiskMemory"), hardDiskProgress.ToString(), hardDiskMem.ToString()));
                }
            }

            return AldavoError.ALDAVO_NO_ERROR;
        }

        /// <summary>
        /// Example: total 1000 and used 5 give 0.5 percent, shown as 1 so a small use is still
        /// visible; used 999 gives 99.9, truncated to 99; a total of 0 gives 0.
        /// </summary>
        private int GetPercent( List<MemoryStatus> memoryStatus )
        {
            int progress = 0;
            double total = GetTotalAmount( memoryStatus );
            double used = GetUsedAmount( memoryStatus );
            double percent = 0;
            if (total > 0)
            {
                percent = (used / total) * 100.0;
            }

            if (percent <= 1 && percent > 0)
            {
                progress = 1;
            }
            else
            {
                progress = (int)percent;
            }
            return progress;
        }

        /// <summary>
        /// Amounts arrive as strings and are parsed with long.Parse, which throws on empty or non
        /// numeric text; an empty list gives 0.
        /// </summary>
        private long GetTotalAmount( List<MemoryStatus> memoryStatus )
        {
            long total = 0;
            foreach ( MemoryStatus status in memoryStatus )
            {
                total += long.Parse( status.TotalAmount );
            }
            return total;
        }

        /// <summary>
        /// Used space per entry is total minus available, summed over the list.
        /// </summary>
        private long GetUsedAmount( List<MemoryStatus> memoryStatus )
        {
            long used = 0;
            foreach ( MemoryStatus status in memoryStatus )
            {
                used += long.Parse( status.TotalAmount ) - long.Parse( status.AvailableAmount );
            }
            return used;
        }

        public AldavoError UpdateProgressBar( int progress )
        {
            AldavoError returnValue = AldavoError.ALDAVO_NO_ERROR;
            
            // The idle timer is restarted before the repeat check, so even an unchanged value
            // counts as a sign of life.
            UpdateTimer( progress );
            if ( progress == m_prevProgress ) // avoid repeated updates (eg: download received message won't break ui)
            {
                return AldavoError.ALDAVO_NO_ERROR;
            }
            // Stored before the animated check, so an animated bar still remembers the last value.
            m_prevProgress = progress;

            // if progressbar is animated we don'tt have to update it's progress, ui will look bad
            // (we don't know if current size but width is same anyway)
            if ( m_skinOptions.IsAnimated )
            {
                return AldavoError.ALDAVO_NO_ERROR;
            }
            
            // calcutlate new progress area
            m_progress = ClientRectangle;
            if( m_type == SkinProgressBarType.EHorizontal ) // we calculate height because we're drawing vertical progressbar
            {
                // Example: a height of 200 at 30 percent leaves a progress height of 140.
                m_progress.Height -= Height * ((float)(progress / m_hundredPercentage));
            }
            else
            {
                // Example: a width of 200 at 30 percent removes 140 and leaves a progress width of
                // 60.
                m_progress.Width -= Width * (float)( ( 100 - progress ) / 100.0f );
            }
            
            if( SkinOptions.DrawMode == DrawMode.ETile )
            {
                float percentage = 0.0f;

                // calculate percentage for one piece
                if ( m_type == SkinProgressBarType.EHorizontal )
                {
                    // The fractions use the current control size, measured along the height for
                    // this type.
                    m_beginFillPercentage = (float)m_skinOptions.FillBeginBitmap.Height / (float)Height;
                    m_endFillPercentage = (float)m_skinOptions.FillEndBitmap.Height / (float)Height;
                    percentage = progress / m_hundredPercentage;

                    // Only exactly 0 and exactly 100 percent are singled out; any value between
                    // draws the middle and end pieces without the begin piece.
                    if( percentage == 0.0f )
                    {
                        m_bDrawBeginPiece = false;
                        m_bDrawMiddlePiece = false;
                        m_bDrawEndPiece = false;
                    }
                    else if( percentage == 1.0f )
                    {
                        m_bDrawBeginPiece = true;
                        m_bDrawMiddlePiece = true;
                        m_bDrawEndPiece = true;
                    }
                    else
                    {
                        m_bDrawBeginPiece = false;
                        m_bDrawMiddlePiece = true;
                        m_bDrawEndPiece = true;
                    }

                    // set tooltip for memory bar
                    if (this is SkinMemoryBar)
                    {
                        // This fixed text replaces any tooltip set by the list overload, since
                        // that overload calls here first.
                        SetTooltip(progress.ToString() + " percentage of memory is used");
                    }
                }
                else
                {
                    m_beginFillPercentage = (float)m_skinOptions.FillBeginBitmap.Width / (float)Width;
                    m_endFillPercentage = (float)m_skinOptions.FillEndBitmap.Width /(float)Width;
                    percentage = (float)progress / m_hundredPercentage;

                    // Below the size of the begin bitmap nothing filled is drawn; values that fall
                    // in none of these ranges keep the flags from the previous update.
                    if( percentage < m_beginFillPercentage )
                    {
                        m_bDrawBeginPiece = false;
                        m_bDrawMiddlePiece = false;
                        m_bDrawEndPiece = false;
                    }
                    else if( percentage == 1.0f )
                    {
                        // draw all pieces
                        m_bDrawBeginPiece = true;
                        m_bDrawMiddlePiece = true;
                        m_bDrawEndPiece = true;
                    }
                    else
                        if( percentage > m_endFillPercentage &&
                            percentage < 1.0f - m_endFillPercentage )
                        {
                            m_bDrawBeginPiece = true;
                            m_bDrawMiddlePiece = true;
                            m_bDrawEndPiece = false;
                        }
                }
            }
            // Invalidate marks the bar dirty and Update repaints it at once instead of waiting for
            // the message loop.
            Invalidate();
            Update();

            return returnValue;
        }

        #endregion

        #region External methods

        public bool IsBorders()
        {
            return m_bBordersOn;
        }

        public Bitmap GetEmptyBegin()
        {
            return SkinOptions.BeginBitmap;
        }

        public Bitmap GetEmptyMiddle()
        {
            return SkinOptions.MiddleBitmap; 
        }

        public Bitmap GetEmptyEnd()
        {
            return SkinOptions.EndBitmap;
        }

        public Bitmap GetFilledBegin()
        {
            return SkinOptions.FillBeginBitmap;
        }

        public Bitmap GetFilledMiddle()
        {
            return SkinOptions.FillMiddleBitmap;
        }

        public Bitmap GetFilledEnd()
        {
            return SkinOptions.FillEndBitmap;
        }

        public bool IsEndFilled()
        {
            return m_bDrawEndPiece;
        }

        public bool IsBeginFilled()
        {
            return m_bDrawBeginPiece;
        }

        public bool IsMiddleFilled()
        {
            return m_bDrawMiddlePiece;
        }

        public AldavoError SetProgressbarMode( SkinProgressBarMode mode )
        {
            m_mode = mode;
            return AldavoError.ALDAVO_NO_ERROR;
        }

        public SkinProgressBarMode GetProgressbarMode()
        {
            return m_mode;
        }

        /// <summary>
        /// Registers both callbacks; the monitor is also what the idle timer later cancels and what
        /// RemoveProgressBar uses to identify the download.
        /// </summary>
        public void SetMonitor(IProgressMonitor monitorableItem)
        {
            m_progressMonitor = monitorableItem;
            monitorableItem.AddProgressChangedListener(OnDownloadProgressChanged);
            monitorableItem.AddProgressCompletedListener(OnDownloadCompleted);
        }

        /// <summary>
        /// Unregisters the same two callbacks and forgets the monitor, after which
        /// RemoveProgressBar does nothing.
        /// </summary>
        public void DropMonitor(IProgressMonitor monitorableItem)
        {
            monitorableItem.RemoveProgressChangedListener(OnDownloadProgressChanged);
            monitorableItem.RemoveProgressCompletedListener(OnDownloadCompleted);
            m_progressMonitor = null;
        }

        #endregion

        //
        // methods from SkinPanel
        //
        override public AldavoError Initialize()
        {
            AldavoError returnValue = AldavoError.ALDAVO_NO_ERROR;

            // A non tiled, non animated bar uses one bitmap; a tiled one uses three pieces chosen
            // by orientation; an animated bar loads no empty bitmaps here.
            if ((m_skinOptions.DrawMode != DrawMode.ETile) && !SkinOptions.IsAnimated)
            {
                m_skinOptions.SetBitmapIds("PNG9021");
            }
            else
            {
                if ( ! SkinOptions.IsAnimated )
                {
                    if ( m_type == SkinProgressBarType.EHorizontal ) // go to the up
                    {
                        m_skinOptions.SetBitmapIds("PNG2001", "PNG2002", "PNG2003");
                    }
                    else // left to the right
                    {
                        m_skinOptions.SetBitmapIds("PNG9044", "PNG9045", "PNG9046");
                    }
                }
            }

            // The filled pieces also depend on orientation and are loaded only when filling is
            // enabled.
            if( m_skinOptions.IsFilled )
            {
                if ( m_type == SkinProgressBarType.EHorizontal ) // go to the up
                {
                    m_skinOptions.EnableFilling("PNG2004", "PNG2005", "PNG2006");
                }
                else // left to the right
                {
                    m_skinOptions.EnableFilling("PNG9047", "PNG9048", "PNG9049");
                }
            }

            // Notifies the skin that its bitmaps changed so they are applied before the first
            // paint.
            m_skinOptions.FireSkinChanged();

            // set initial tooltip for memory bar
            if (this is SkinMemoryBar)
            {
                SetTooltip("Memory status not available");
            }

            return returnValue;
        }
        override public AldavoError Recalculate( int x, int y, int width, int height )
        {
            AldavoError returnValue = AldavoError.ALDAVO_NO_ERROR;
            
            Location = new Point( x, y ); // set position
            // In animated mode only the position changes and the size stays as it was.
            if( m_mode != SkinProgressBarMode.EAnimated )
            {
                Width = width;
                Height = height;
            }
            
            if( SkinOptions.DrawMode == DrawMode.ETile )
            {
                // calculate percentage for one piece
                if ( m_type == SkinProgressBarType.EHorizontal )
                {
                    // These fractions use the passed height and width even when animated mode kept
                    // the old size.
                    m_beginFillPercentage = (float)m_skinOptions.FillBeginBitmap.Height / (float)height;
                    m_endFillPercentage = (float)m_skinOptions.FillEndBitmap.Height / (float)height;
                }
                else
                {
                    m_beginFillPercentage = (float)m_skinOptions.FillBeginBitmap.Width / (float)width;
                    m_endFillPercentage = (float)m_skinOptions.FillEndBitmap.Width / (float)width;
                }
            }
            base.Recalculate();
           
            return returnValue;
        }

        public override Bitmap GetParentBehind()
        {
            return m_parent.GetBehind();
        }

        /// <summary>
        /// Uses its own background image when set, otherwise the parent's background.
        /// </summary>
        public override Bitmap GetBehind()
        {
            if( BackgroundImage != null )
            {
                return (Bitmap)BackgroundImage; 
            }
            else
            {
                return (Bitmap)m_parent.GetBehind();
            }
        }

        [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name="FullTrust")]
        protected override void WndProc(ref Message m)
        {
            switch( m.Msg )
            {
                case Win32API.WM_PAINT:
                    // In the no caret mode the client area is painted by the skin renderer, and a
                    // new paint message carrying only this handle and the message id is passed on
                    // to the base handling.
                    if ( SkinOptions.SkinningMode == SkinningMode.ENoCaret )
                    {
                        SkinRenderer.RenderClient( this, ref m );
                        m = new Message();
                        m.HWnd = Handle;
                        m.Msg = Win32API.WM_PAINT;
                    }
                    else
                    {
                        base.WndProc(ref m);
                        return;
                    }
                    break;
                case Win32API.WM_ERASEBKGND:
                    {
                        // In the no caret mode the erase message is replaced by a new message
                        // carrying only its id before base handling; other modes pass the original
                        // straight through.
                        if ( SkinOptions.SkinningMode == SkinningMode.ENoCaret )
                        {
                            m = new Message();
                            m.Msg = Win32API.WM_ERASEBKGND;
                        }
                        else
                        {
                            base.WndProc(ref m);
                            return;
                        }
                    }
                    break;
                default:
                    break;
            }
            base.WndProc(ref m);
        }

        private void m_animTimer_Tick(object sender, EventArgs e)
        {
            Invalidate();
            Update();
        }

        #region private method section

        private uint OnDownloadProgressChanged( object sender, int progressPercentage, object additionalData )
        {
            // When the helper returns true this call returns at once without updating the bar;
            // otherwise the bar is updated here.
            if ( ProgressMonitorUtil.CheckInvokeRequiredOnProgressChangedCallback( SkinOptions.MainForm, OnDownloadProgressChanged, sender, progressPercentage, additionalData ) )
            {
                return 0;
            }

            UpdateProgressBar( progressPercentage );
            return 0;
        }

        /// <summary>
        /// Sets or restarts the timer that is used to cancel the downloads on which progess is not received
        /// for twice the server timeout
        /// </summary>
        /// <param name="aProgressPercentage">Download progress percentage</param>
        private void UpdateTimer( int aProgressPercentage )
        {
            if ( m_processIdleTimer == null )
            {
                m_processIdleTimer = new System.Windows.Forms.Timer();
                // Timer intervals are in milliseconds, so a server timeout of 30000 gives 60000.
                m_processIdleTimer.Interval = 2 * SkinOptions.MainForm.Settings.ServerTimeOut;
                m_processIdleTimer.Tick += OnIdleTimerTick;
                // The tag keeps the monitor that is set when the timer is first created; the tick
                // handler reads it back to cancel.
                m_processIdleTimer.Tag = m_progressMonitor; // for process interrupt signalling
            }
            
            // Disabling and then enabling restarts the countdown from the full interval.
            m_processIdleTimer.Enabled = false; // reset the timer

            // stop the timer when download is complete
            if ( 100 > aProgressPercentage )
            {
                m_processIdleTimer.Enabled = true; // start the timer
            }
        }

        /// <summary>
        /// The helper check runs first, as in the progress callback, before any control is touched.
        /// </summary>
        private void OnDownloadCompleted( object sender, uint status, string fileName )
        {
            if ( ProgressMonitorUtil.CheckInvokeRequiredOnMonitorProcessCompletedCallback( SkinOptions.MainForm, OnDownloadCompleted, sender, status, fileName ) )
            {
                return;
            }

            // after the download is completet, remove the progress bar
            RemoveProgressBar();

            // clear timer if any
            if ( m_processIdleTimer != null )
            {
                m_processIdleTimer.Enabled = false;
                // Dropping the timer means the next progress update creates a fresh one with the
                // current monitor in its tag.
                m_processIdleTimer = null;
            }
        }

        /// <summary>
        /// Tries to remove download item from list
        /// </summary>
        private void RemoveProgressBar()
        {
            // remove the progress bar from the list
            SkinItem skinItem = m_parent as SkinItem;
            // Removal only happens when the parent is a skin item whose own parent is a downloads
            // list and a monitor is set.
            if ( skinItem != null )
            {
                // progress bar belongs to an iten
                DownloadsItemList downloadsList = skinItem.m_parent as DownloadsItemList;
                if ( downloadsList != null && m_progressMonitor != null )
                {
                    // remove progress bar from the list
                    downloadsList.RemoveDownload( m_progressMonitor.Identifier );
                }
            }
        }

        /// <summary>
        /// The download is removed from the list before the cancel request is sent.
        /// </summary>
        private void OnIdleTimerTick( object sender, EventArgs e )
        {
            RemoveProgressBar();

            // send os some signalling to interrupt the downloading
            System.Windows.Forms.Timer timer = sender as System.Windows.Forms.Timer;
            if ( timer != null )
            {
                // The cancel request only goes out when the monitor stored in the tag implements
                // ICancel.
                ICancel progress = timer.Tag as ICancel;
                if ( progress != null )
                {
                    progress.CancelOperationInterrupted();
                }
            }
        }

        #endregion

        #region Properties

        public Color BorderColor
        {
            get
            {
                return m_borderColor;
            }
        }

        public RectangleF Progress
        {
            get
            {
                return m_progress;
            }
        }

        public int PrevProgress
        {
            get
            {
                return m_prevProgress;
            }
        }

        public float BeginFillPercentage
        {
            get
            {
                return m_beginFillPercentage;
            }
        }

        public float EndFillPercentage
        {
            get
            {
                return m_endFillPercentage;
            }
        }

        public int FixValue
        {
            get
            {
                return SkinProgressBar.m_fixValue;
            }
        }

        public SkinProgressBarType ProgressbarType
        {
            get
            {
                return m_type;
            }
        }

        #endregion

    }

    /// <summary>
    /// Memory gauge that starts hidden, runs along the vertical axis with tiled filled pieces, and
    /// sets memory tooltips through the base update methods.
    /// </summary>
    public class SkinMemoryBar : SkinProgressBar
    {
        /// <summary>
        /// This field is separate from the private one in the base class, which is also set to the
        /// same parent.
        /// </summary>
        private SkinPanel m_parent;

        public SkinMemoryBar( SkinPanel parent ) : base(parent)
        {
            m_parent = parent;
            m_skinOptions.GradientType = GradientType.ELinearThreeColors;
            m_skinOptions.IsFilled = true;
            m_borderColor = Color.Black;
            m_progress = new Rectangle( 0, 0, 0, 0 );
            m_type = SkinProgressBarType.EHorizontal;
            m_skinOptions.DrawMode = DrawMode.ETile;
            // Tile mode is set again here because the base constructor already applied it, and
            // Initialize reads it to pick the bitmaps.
            m_skinOptions.SizeSetAllowedInFireSkin = false;
            Visible = false;
        }
    }
}
