using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace JalroTor
{
    /// <summary>
    /// Implements Win32 API.
    /// </summary>
    public class Win32API
    {
        #region Constants
        /// <summary>
        /// System metrics indices
        /// </summary>
        public const int SM_CYHSCROLL = 3;
        public const int SM_CYMENU = 15;
        public const int SM_CYVSCROLL = 20;
        public const int SM_CXMAXTRACK = 59;
        public const int SM_CYMAXTRACK = 60;

        /// <summary>
        /// Window messages
        /// </summary>
        public const int WM_PAINT = 0x000F;
        public const int WM_ERASEBKGND = 0x0014;
        public const int WM_MEASUREITEM = 0x002C;
        public const int WM_HSCROLL = 0x0114;
        public const int WM_VSCROLL = 0x0115;
        public const int WM_MOUSEWHEEL = 0x020A;

        /// <summary>
        /// Scroll bar requests
        /// </summary>
        public const int SB_LINEUP = 0;
        public const int SB_LINEDOWN = 1;
        #endregion

        #region Imports
        /// <summary>
        /// Decrements instance counter.
        /// </summary>
        /// <returns>instance counter value.</returns>
        [DllImport("InsCount.dll", SetLastError = true)]
        public static extern int DecInstanceCount();

        /// <summary>
        /// Posts message.
        /// </summary>
        /// <param name="hWnd">handle to destination window.</param>
        /// <param name="msg">message.</param>
        /// <param name="wParam">a first message parameter.</param>
        /// <param name="lParam">a second message parameter.</param>
        /// <returns>non-zero on success, zero otherwise.</returns>
        [DllImport("User32.dll", SetLastError = true)]
        public static extern Boolean PostMessage(IntPtr hWnd, uint msg,
            IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Sends message.
        /// </summary>
        /// <param name="hWnd">handle to destination window.</param>
        /// <param name="msg">message.</param>
        /// <param name="wParam">a first message parameter.</param>
        /// <param name="lParam">a second message parameter.</param>
        /// <returns>non-zero on success, zero otherwise.</returns>
        [DllImport("User32.dll", SetLastError = true)]
        public static extern Boolean SendMessage(IntPtr hWnd, uint msg, 
            IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Gets window DC.
        /// </summary>
        /// <param name="hWnd">handle to destination window.</param>
        /// <param name="rgn">clipping region handle.</param>
        /// <param name="flags">DC creation flags.</param>
        /// <returns>non-zero on success, zero otherwise.</returns>
        [DllImport("User32.dll", SetLastError = true)]
        public static extern IntPtr GetDCEx(IntPtr hWnd, IntPtr rgn, ulong flags);

        /// <summary>
        /// Gets window DC.
        /// </summary>
        /// <param name="hWnd">handle to destination window.</param>
        /// <returns>non-zero on success, zero otherwise.</returns>
        [DllImport("User32.dll", SetLastError = true)]
        public static extern IntPtr GetDC(IntPtr hWnd);

        /// <summary>
        /// Gets entire window DC.
        /// </summary>
        /// <param name="hWnd">handle to destination window.</param>
        /// <returns>non-zero on success, zero otherwise.</returns>
        [DllImport("User32.dll", SetLastError = true)]
        public static extern IntPtr GetWindowDC(IntPtr hWnd);

        /// <summary>
        /// Releases window DC.
        /// </summary>
        /// <param name="hWnd">handle to destination window.</param>
        /// <param name="graphics">graphics handle.</param>
        /// <returns>non-zero on success, zero otherwise.</returns>
        [DllImport("User32.dll", SetLastError = true)]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr graphics);

        /// <summary>
        /// Gets system metrics.
        /// </summary>
        /// <param name="index">metrics index.</param>
        /// <returns>system metric on success, -1 otherwise.</returns>
        [DllImport("User32.dll", SetLastError = true)]
        public static extern int GetSystemMetrics(int index);

        /// <summary>
        /// The GetDesktopWindow function returns the handle of the Windows 
        /// desktop window. The desktop window covers the entire screen. 
        /// All icons and other windows are painted on the desktop window.
        /// </summary>
        /// <returns>non-zero on success, zero otherwise.</returns>
        [DllImport("User32.dll", SetLastError = true)]
        private static extern IntPtr GetDesktopWindow();

        /// <summary>
        /// The RedrawWindow function updates the specified rectangle 
        /// or region in a window's client area.
        /// </summary>
        /// <param name="hWnd">Handle to the window to be redrawn.</param>
        /// <param name="rectangle">Pointer to a RECT structure containing 
        /// the coordinates, in device units, of the update rectangle.</param>
        /// <param name="region">Handle to the region to be redrawn.</param>
        /// <param name="flags">Array of redraw flags.</param>
        /// <returns>non-zero on success, zero otherwise.</returns>
        [DllImport("User32.dll", SetLastError = true)]
        private static extern Boolean RedrawWindow(IntPtr hWnd,
            IntPtr rectangle, IntPtr region, uint flags);

        /// <summary>
        /// Retrieves the show state and the restored, minimized, and maximized
        /// positions of the specified window.
        /// </summary>
        /// <param name="hWnd">handle to the window.</param>
        /// <param name="wndPlacement">receives position information.</param>
        /// <returns>non-zero on success, zero otherwise.</returns>
        [DllImport("User32.dll", SetLastError = true)]
        public static extern Boolean GetWindowPlacement(IntPtr hWnd,
            ref WINDOWPLACEMENT wndPlacement);

        /// <summary>
        /// Retrieves a handle to a window whose class name and window name match
        /// the specified strings.  The function searches child
        /// windows, beginning with the one following the specified child window.
        /// This function does not perform a case-sensitive search.
        /// </summary>
        /// <param name="hWndParent">handle to the parent window.</param>
        /// <param name="hwndChildAfter">handle to the child window.</param>
        /// <param name="lpszClass">class name.</param>
        /// <param name="lpszWindow">pointer to a null-terminated string 
        /// that specifies the window name (the window's title).  If this 
        /// parameter is NULL, all window names match.</param>
        /// <returns>non-zero on success, zero otherwise.</returns>
        [DllImport("User32.dll", SetLastError = true)]
        public static extern IntPtr FindWindowEx(IntPtr hWndParent,
            IntPtr hwndChildAfter, string lpszClass, string lpszWindow);

        /// <summary>
        /// Retrieves the dimensions of the bounding rectangle of the specified
        /// window. The dimensions are given in screen coordinates that are
        /// relative to the upper-left corner of the screen.
        /// </summary>
        /// <param name="hWnd">handle to the window.</param>
        /// <param name="rcWnd">receives rectangle.</param>
        /// <returns>non-zero on success, zero otherwise.</returns>
        [DllImport("User32.dll", SetLastError = true)]
        public static extern IntPtr GetWindowRect(IntPtr hWnd, ref RECT rcWnd);

        /// <summary>
        /// Retrieves the handle to a window that has the specified relationship 
        /// (Z-Order or owner) to the specified window.
        /// </summary>
        /// <param name="hWnd">handle to the window.</param>
        /// <param name="uCmd">specifies the relationship between the 
        /// specified window and the window whose handle is to be retrieved.
        /// Specify one of the relationship constants.</param>
        /// <returns>non-zero on success, zero otherwise.</returns>
        [DllImport("User32.dll", SetLastError = true)]
        public static extern IntPtr GetWindow(IntPtr hWnd, uint uCmd);

        /// <summary>
        /// Enumerates the child windows that belong to the specified parent 
        /// window by passing the handle of each child window, in turn, to an 
        /// application-defined callback function. 
        /// EnumChildWindows continues until it enumerates all child windows 
        /// or the callback function returns FALSE.
        /// </summary>
        /// <param name="hWnd">handle to parent window.</param>
        /// <param name="lpEnumFunc">pointer to callback function.</param>
        /// <param name="lParam">parameter.</param>
        /// <returns>non-zero on success, zero otherwise.</returns>
        [DllImport("User32.dll", SetLastError = true)]
        public static extern Boolean EnumChildWindows(IntPtr hWnd,
            MulticastDelegate lpEnumFunc, IntPtr lParam);

        public delegate Boolean CallBackDelegate(IntPtr hWnd, IntPtr lParam);

        /// <summary>
        /// Retrieves the name of the specified window's class.
        /// </summary>
        /// <param name="hWnd">handle to window.</param>
        /// <param name="className">pointer to buffer. This buffer is filled
        /// with the class name.</param>
        /// <param name="maxCount">size of the buffer.</param>
        /// <returns>non-zero on success, zero otherwise.</returns>
        [DllImport("User32.dll", SetLastError = true)]
        public static extern Boolean GetClassName(IntPtr hWnd,
            StringBuilder className, int maxCount);

        /// <summary>
        /// The GetKeyState function retrieves the status of the specified 
        /// virtual key. The status specifies whether the key is up, down, or
        /// toggled (on, off--alternating each time the key is pressed).
        /// </summary>
        /// <param name="vKey">virtual-key code.</param>
        /// <returns>status.</returns>
        [DllImport("User32.dll", SetLastError = true)]
        public static extern Int16 GetKeyState(int vKey);

        /// <summary>
        /// The CombineRgn function combines two regions and stores the result
        /// in a third region. The two regions are combined according to the 
        /// specified mode.
        /// </summary>
        /// <param name="rgnDest">Handle to a new region with dimensions 
        /// defined by combining two other regions. (This must be a valid 
        /// handle to a region.)</param>
        /// <param name="rgnSrc1">Handle to the first of two regions to be 
        /// combined. (This must be a valid region handle.)</param>
        /// <param name="rgnSrc2">Handle to the second of two regions to be
        /// combined. (This handle must not be NULL.)</param>
        /// <param name="fnCombineMode">Specifies a mode indicating how the 
        /// two regions will be combined.</param>
        /// <returns>non-zero on success, zero otherwise.</returns>
        [DllImport("Gdi32.dll", SetLastError = true)]
        public static extern int CombineRgn(IntPtr rgnDest,
            IntPtr rgnSrc1, IntPtr rgnSrc2, int fnCombineMode);

        /// <summary>
        /// The GetClientRect function retrieves the coordinates of a 
        /// window's client area. The client coordinates specify the 
        /// upper-left and lower-right corners of the client area.
        /// </summary>
        /// <param name="hWnd">Handle to the window whose client 
        /// area rectangle size is to be retrieved.</param>
        /// <param name="rcClient">Pointer to the Rectangle structure 
        /// that receives the client area rectangle coordinates.</param>
        /// <returns>non-zero on success, zero otherwise.</returns>
        [DllImport("User32.dll", SetLastError = true)]
        public static extern Boolean GetClientRect(IntPtr hWnd,
            ref RECT rcClient);

        /// <summary>
        /// The CreateRectRgn function creates a rectangular region.
        /// </summary>
        /// <param name="bottom">Specifies the lower range of the y-axis 
        /// in device-context coordinates.</param>
        /// <param name="left">Specifies the leftmost point of the 
        /// x-axis in device-context coordinates.</param>
        /// <param name="right">Specifies the rightmost point of 
        /// the x-axis in device-context coordinates.</param>
        /// <param name="top">Specifies the upper range of the y-axis 
        /// in device-context coordinates.</param>
        /// <returns>non-zero on success, zero otherwise</returns>
        [DllImport("Gdi32.dll", SetLastError = true)]
        public static extern IntPtr CreateRectRgn(int left, int top, int right,
            int bottom);

        /// <summary>
        /// The SelectClipRgn function creates a new clipping region by combining
        /// the current clipping region with the specified region using the 
        /// specified mode.
        /// </summary>
        /// <param name="hdc">Handle to the device context.</param>
        /// <param name="hrgn">Handle to the region to be selected. 
        /// Only a copy of this region is selected into the device context.
        /// If this parameter is NULL, the selection is reset to the default 
        /// system region.</param>
        /// <returns>non-zero on success, zero otherwise.</returns>
        [DllImport("Gdi32.dll", SetLastError = true)]
        public static extern int SelectClipRgn(IntPtr hdc, IntPtr hrgn);

        /// <summary>
        /// The DeleteObject function deletes a logical pen, brush, font, 
        /// bitmap, region, or palette, freeing all system resources associated 
        /// with the object. After the object is deleted, the specified handle 
        /// is no longer valid.
        /// </summary>
        /// <param name="gdiObject">Handle to a logical pen, brush, font, 
        /// bitmap, region, or palette to delete</param>
        /// <returns>non-zero on success, zero otherwise.</returns>
        [DllImport("Gdi32.dll", SetLastError = true)]
        public static extern Boolean DeleteObject(IntPtr gdiObject);

        /// <summary>
        /// Sets the mouse capture to the specified window belonging to 
        /// the current thread. SetCapture captures mouse input either when 
        /// the mouse is over the capturing window, or when the mouse button 
        /// was pressed while the mouse was over the capturing window and the 
        /// button is still down. Only one window at a time can capture the mouse.
        /// </summary>
        /// <param name="hWnd">Handle to the window in the current thread 
        /// that is to capture the mouse.</param>
        /// <returns>windows handler to the interface to the window that 
        /// had previously captured the mouse.</returns>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr SetCapture(IntPtr hWnd);

        /// <summary>
        /// The TrackMouseEvent function posts messages when the mouse pointer 
        /// leaves a window or hovers over a window for a specified amount of time.
        /// </summary>
        /// <param name="mouseEvent">Timeout event.</param>
        /// <returns>non-zero on success, zero otherwise.</returns>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr TrackMouseEvent(
            ref TRACKMOUSEEVENT mouseEvent);

        /// <summary>
        /// The BitBlt function performs a bit-block transfer of the color data
        /// corresponding to a rectangle of pixels from the specified source 
        /// device context into a destination device context.
        /// </summary>
        /// <param name="hdcDest">Handle to the destination device context.</param>
        /// <param name="nXDest">The x-coordinate, in logical units, of the upper 
        /// left corner of the destination rectangle.</param>
        /// <param name="nYDest">The y-coordinate, in logical units, of the upper 
        /// left corner of the destination rectangle.</param>
        /// <param name="nWidth">The width, in logical units, of the source and 
        /// destination rectangles.</param>
        /// <param name="nHeight">The height, in logical units, of the source and 
        /// the destination rectangles.</param>
        /// <param name="hdcSrc">Handle to the source device context.</param>
        /// <param name="nXSrc">The x-coordinate, in logical units, of the upper 
        /// left corner of the source rectangle.</param>
        /// <param name="nYSrc">The y-coordinate, in logical units, of the upper 
        /// left corner of the source rectangle.</param>
        /// <param name="dwRop">A raster-operation code. These codes define how 
        /// the color data for the source rectangle is to be combined with the 
        /// color data for the destination rectangle to achieve the final color.</param>
        /// <returns>non-zero on success, zero otherwise.</returns>
        [DllImport("Gdi32.dll", SetLastError = true)]
        public static extern Boolean BitBlt(IntPtr hdcDest, int nXDest, int nYDest,
            int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, uint dwRop);

        #endregion

        /// <summary>
        /// Gets background image of a specified control.
        /// </summary>
        /// <param name="skinObject">control.</param>
        /// <param name="doubleBuffer">a graphics object, where a skin object is
        /// drawn. It is first created in <see cref="DrawDoubleBuffer"/> and then
        /// shared among all child skin objects when <see cref="Draw"/> is called.</param>
        public static void GetObjectBehind(ref Control skinObject,
            ref Graphics doubleBuffer)
        {
            int skinObjWidth, skinObjHeight;
            int displayWidth, displayHeight;
            Graphics skinObjectGraphics;
            IntPtr doubleBufferHDC;
            IntPtr skinObjectHDC;
            
            skinObjWidth = skinObject.Width;
            if (skinObjWidth <= 0)
                return;
            skinObjHeight = skinObject.Height;
            if (skinObjHeight <= 0)
                return;
            
            displayWidth = (int)(doubleBuffer.VisibleClipBounds.Width);
            displayHeight = (int)(doubleBuffer.VisibleClipBounds.Height);

            skinObject.BackgroundImage =  new Bitmap(skinObjWidth, skinObjHeight);
            skinObjectGraphics = Graphics.FromImage(skinObject.BackgroundImage);

            doubleBufferHDC = doubleBuffer.GetHdc();
            skinObjectHDC = skinObjectGraphics.GetHdc();

            // copy behind bitmap of an object from the double buffer
            BitBlt(skinObjectHDC, 0, 0, displayWidth, displayHeight,
                doubleBufferHDC, 0, 0, 0x00CC0020);

            doubleBuffer.ReleaseHdc(doubleBufferHDC);
            skinObjectGraphics.ReleaseHdc(skinObjectHDC);
            skinObjectGraphics.Dispose();
        }

        /// <summary>
        /// Gets background image of a specified tree view.
        /// </summary>
        /// <param name="treeview">skin object.</param>
        /// <param name="doubleBuffer">a graphics object, where a skin object is
        /// drawn. It is first created in <see cref="DrawDoubleBuffer"/> and then
        /// shared among all child skin objects when <see cref="Draw"/> is called.</param>
        public static void GetObjectBehind(ref SkinTreeView treeview,
            ref Graphics doubleBuffer)
        {
            int skinObjWidth, skinObjHeight;
            int displayWidth, displayHeight;
            Graphics skinObjectGraphics;
            IntPtr doubleBufferHDC;
            IntPtr skinObjectHDC;

            skinObjWidth = treeview.Width;
            if (skinObjWidth <= 0)
                return;
            skinObjHeight = treeview.Height;
            if (skinObjHeight <= 0)
                return;
            
            displayWidth = (int)(doubleBuffer.VisibleClipBounds.Width);
            displayHeight = (int)(doubleBuffer.VisibleClipBounds.Height);
            

            treeview.BackgroundImage =  new Bitmap(skinObjWidth, skinObjHeight);

            skinObjectGraphics = Graphics.FromImage(treeview.BackgroundImage);

            doubleBufferHDC = doubleBuffer.GetHdc();
            skinObjectHDC = skinObjectGraphics.GetHdc();

            // copy behind bitmap of an object from the double buffer
            BitBlt(skinObjectHDC, 0, 0, displayWidth, displayHeight,
                doubleBufferHDC, 0, 0, 0x00CC0020);

            doubleBuffer.ReleaseHdc(doubleBufferHDC);
            skinObjectGraphics.ReleaseHdc(skinObjectHDC);
            skinObjectGraphics.Dispose();
        }

        /// <summary>
        /// Gets background image of a specified object.
        /// </summary>
        /// <param name="item">skin object.</param>
        /// <param name="doubleBuffer">a graphics object, where a skin object is
        /// drawn. It is first created in <see cref="DrawDoubleBuffer"/> and then
        /// shared among all child skin objects when <see cref="Draw"/> is called.</param>
        public static void GetObjectBehind(ref SkinItemNew item,
            ref Graphics doubleBuffer)
        {
            int skinObjWidth, skinObjHeight;
            int displayWidth, displayHeight;
            Graphics skinObjectGraphics;
            IntPtr doubleBufferHDC;
            IntPtr skinObjectHDC;

            skinObjWidth = item.VirtualWidth;
            if (skinObjWidth <= 0)
                return;
            skinObjHeight = item.VirtualHeight;
            if (skinObjHeight <= 0)
                return;

            displayWidth = (int)(doubleBuffer.VisibleClipBounds.Width);
            displayHeight = (int)(doubleBuffer.VisibleClipBounds.Height);


            item.BackgroundImage = new Bitmap(skinObjWidth, skinObjHeight);

            skinObjectGraphics = Graphics.FromImage(item.BackgroundImage);
            if (skinObjectGraphics == null)
                return;

            doubleBufferHDC = doubleBuffer.GetHdc();
            skinObjectHDC = skinObjectGraphics.GetHdc();

            // copy behind bitmap of an object from the double buffer
            BitBlt(skinObjectHDC, 0, 0, displayWidth, displayHeight,
                doubleBufferHDC, 0, 0, 0x00CC0020);

            doubleBuffer.ReleaseHdc(doubleBufferHDC);
            skinObjectGraphics.ReleaseHdc(skinObjectHDC);
            skinObjectGraphics.Dispose();
        }

        /// <summary>
        /// Gets background image of a specified TabControl.
        /// </summary>
        /// <param name="tabControl">skin object.</param>
        /// <param name="doubleBuffer">a graphics object, where a skin object is
        /// drawn. It is first created in <see cref="DrawDoubleBuffer"/> and then
        /// shared among all child skin objects when <see cref="Draw"/> is called.</param>
        public static void GetObjectBehind(ref SkinTabControl tabControl,
            ref Graphics doubleBuffer)
        {
            int skinObjWidth, skinObjHeight;
            int displayWidth, displayHeight;
            Graphics skinObjectGraphics;
            IntPtr doubleBufferHDC;
            IntPtr skinObjectHDC;

            skinObjWidth = tabControl.Width;
            if (skinObjWidth <= 0)
                return;
            skinObjHeight = tabControl.Height;
            if (skinObjHeight <= 0)
                return;
            
            displayWidth = (int)(doubleBuffer.VisibleClipBounds.Width);
            displayHeight = (int)(doubleBuffer.VisibleClipBounds.Height);
            
            tabControl.BackgroundImage =  new Bitmap(skinObjWidth, skinObjHeight);

            skinObjectGraphics = Graphics.FromImage(tabControl.BackgroundImage);

            doubleBufferHDC = doubleBuffer.GetHdc();
            skinObjectHDC = skinObjectGraphics.GetHdc();


            // copy behind bitmap of an object from the double buffer
            BitBlt(skinObjectHDC, 0, 0, displayWidth, displayHeight,
                doubleBufferHDC, 0, 0, 0x00CC0020);

            doubleBuffer.ReleaseHdc(doubleBufferHDC);
            skinObjectGraphics.ReleaseHdc(skinObjectHDC);
            skinObjectGraphics.Dispose();
        }

        public static int TrackMouseNCLeave(IntPtr hWnd)
        {
            int result = 0;
            TRACKMOUSEEVENT trackStruct;
            trackStruct = new TRACKMOUSEEVENT();
            Point p = new Point();
            trackStruct.cbSize = (uint)Marshal.SizeOf(trackStruct);
            trackStruct.dwFlags = 0x00000002 | 0x00000010; 
            // TME_NONCLIENT = 0x10 | TME_LEAVE = 0x00000002
            trackStruct.hwndTrack = hWnd;
            trackStruct.dwHoverTime = 0;

            TrackMouseEvent(ref trackStruct);

            return result;
        }

        public static int SelectNCClipRegion(ref SkinForm form, ref IntPtr hdc,
            ref Graphics displayBuffer)
        {
            int result = 0;
            RECT clientRect = new RECT();

            GetClientRect(form.Handle, ref clientRect);
            // Increase dimensions of the rectangle to be drawn
            clientRect.left += form.GetBorderWidth();
            clientRect.top += form.GetCaptionHeight() + form.GetBorderWidth();
            clientRect.right += form.GetBorderWidth();
            clientRect.bottom += form.GetCaptionHeight() + form.GetBorderWidth();

            if (form.GetType().Name != "MainForm")
            {
                if (24 > clientRect.top)
                    clientRect.top += form.GetBorderWidth();
            }


            Rectangle clientRectangle =
                new Rectangle(clientRect.left, clientRect.top,
                clientRect.right, clientRect.bottom);

            IntPtr clientClipRegion = CreateRectRgn(
                clientRect.left, clientRect.top,
                clientRect.right, clientRect.bottom);

            RectangleF doubleBufferRectF = displayBuffer.VisibleClipBounds;
            Rectangle doubleBufferRect = Rectangle.Round(doubleBufferRectF);


            IntPtr displayClipRegion = CreateRectRgn(doubleBufferRect.Left,
                doubleBufferRect.Top, doubleBufferRect.Right,
                doubleBufferRect.Height);

            CombineRgn(displayClipRegion/*region to intersect*/,
                displayClipRegion /* old region*/, clientClipRegion /*new region*/,
                0x4 /*RGN_AND*/);

            SelectClipRgn(hdc, displayClipRegion);

            DeleteObject(clientClipRegion);
            DeleteObject(displayClipRegion);

            return result;
        }

        public static Rectangle SelectClientClipRegion(ref SkinForm form,
            ref IntPtr hdc, ref Graphics displayBuffer)
        {
            RECT clientRect = new RECT();
            GetClientRect(form.Handle, ref clientRect);
            // Increase dimensions of the rectangle to be drawn
            clientRect.left += form.GetBorderWidth();
            clientRect.top += form.GetCaptionHeight() + form.GetBorderWidth();
            clientRect.right += form.GetBorderWidth();
            clientRect.bottom += form.GetCaptionHeight() + form.GetBorderWidth();

            if (form.GetType().Name != "MainForm")
            {
                if (24 > clientRect.top)
                    clientRect.top += form.GetBorderWidth();
            }


            Rectangle clientRectangle =
                new Rectangle(clientRect.left, clientRect.top,
                clientRect.right, clientRect.bottom);

            IntPtr clientClipRegion = CreateRectRgn(
                clientRect.left, clientRect.top,
                clientRect.right, clientRect.bottom);

            RectangleF doubleBufferRectF = displayBuffer.VisibleClipBounds;
            Rectangle doubleBufferRect = Rectangle.Round(doubleBufferRectF);


            IntPtr displayClipRegion = CreateRectRgn(doubleBufferRect.Left,
                doubleBufferRect.Top, doubleBufferRect.Right,
                doubleBufferRect.Height);

            CombineRgn(clientClipRegion/*region to intersect*/,
                clientClipRegion /* old region*/, displayClipRegion /*new region*/,
                0x4 /*RGN_AND*/);

            SelectClipRgn(hdc, clientClipRegion);

            DeleteObject(clientClipRegion);
            DeleteObject(displayClipRegion);

            return new Rectangle(clientRect.left, clientRect.top,
                clientRect.right, clientRect.bottom);
        }

        /// <summary>
        /// Callback function that is called for each child window.
        /// </summary>
        /// <param name="hWnd">handle to child window.</param>
        /// <param name="lParam">parameter.</param>
        /// <returns>non-zero on success, zero otherwise.</returns>
        private static Boolean CallBack(IntPtr hWnd, IntPtr lParam)
        {
            StringBuilder className = new StringBuilder(256);
            GetClassName(hWnd, className, 255);

            return true;
        }

        /// <summary>
        /// Determines position of the tray.
        /// </summary>
        /// <returns>window position.</returns>
        public static RECT GetWindowTrayPosition()
        {
            RECT trayPosition = new RECT();
            RECT desktopPosition = new RECT();
            IntPtr hWndNull = new System.IntPtr(0);
            
            // obtain tray 'window' and get its position
            IntPtr trayWindow = FindWindowEx(hWndNull,
                hWndNull, "Shell_TrayWnd", null);
            GetWindowRect(trayWindow, ref trayPosition);
            
            // obtain desktop 'window' and get its position
            IntPtr desktopWindow = new System.IntPtr(0);
            GetWindowRect(desktopWindow, ref desktopPosition);

            // enumerate windows
            CallBackDelegate myCallBackDelegate = 
                new CallBackDelegate(CallBack);
            EnumChildWindows(trayWindow, myCallBackDelegate, hWndNull);

            return trayPosition;
        }

        /// <summary>
        /// Sets window/negates window redraw.
        /// </summary>
        /// <param name="hWnd">handle to the window.</param>
        /// <param name="redraw">redraw flags.</param>
        /// <returns>non-zero on success, zero otherwise.</returns>
        public static int SetRedraw(IntPtr hWnd, int redraw)
        {
            int result = 0;

            IntPtr WParam = new IntPtr(redraw); // 0=FALSE, 1=TRUE
            IntPtr iLParam = new System.IntPtr(0);
            SendMessage(hWnd,
                0x000B, // WM_SETREDRAW = 0x000B
                WParam, iLParam);

            return result;
        }

        /// <summary>
        /// Checks if left mouse buttons is down.
        /// </summary>
        /// <returns>true, if left mouse button is down,
        /// false, otherwise.</returns>
        public static bool IsLeftMouseButtonDown()
        {
           Int16 status = Win32API.GetKeyState(0x01);
           // VK_LBUTTON = 0x01

           if (status < 0)
               return true;

           return false;
        }

        /// <summary>
        /// Redraws desktop (windows would be redrawn also).
        /// </summary>
        /// <returns>0, if succeed, errno on error.</returns>
        public static int RedrawDesktop()
        {
            int result = 0;

            IntPtr desktopHandle = Win32API.GetDesktopWindow();

            IntPtr emptyPointer = new IntPtr(0);
            IntPtr nullRegion = new IntPtr(0);

            // RDW_INVALIDATE = 0x00000001
            // RDW_ERASE = 0x4
            // RDW_ALLCHILDREN = 0x00000080
            // RDW_UPDATENOW = 0x00000100
            uint redrawFlags = 0x00000001 | 0x00000004 | 0x00000080 | 0x00000100;

            Win32API.RedrawWindow(desktopHandle, emptyPointer,
                nullRegion, redrawFlags);

            return result;
        }

        /// <summary>
        /// Redraws window.
        /// </summary>
        /// <returns>0, if succeed, errno on error.</returns>
        public static int RedrawWindow(IntPtr hWnd)
        {
            int result = 0;

            Win32API.GetDesktopWindow();

            IntPtr emptyPointer = new IntPtr(0);
            IntPtr nullRegion = new IntPtr(0);

            // RDW_INVALIDATE = 0x00000001
            // RDW_ERASE = 0x4
            // RDW_ALLCHILDREN = 0x00000080
            // RDW_UPDATENOW = 0x00000100
            uint redrawFlags = 0x00000001 | 0x00000004 | 0x00000080 | 0x00000100;

            Win32API.RedrawWindow(hWnd, emptyPointer,
                nullRegion, redrawFlags);

            return result;
        }

        #region Structures
        /// <summary>
        /// Contains position and other parameters about a window.
        /// </summary>
        public struct WINDOWPLACEMENT
        {
            /// <summary>
            /// Length of record.
            /// </summary>
            public uint length;
            /// <summary>
            /// Window position flags.
            /// </summary>
            public uint flags;
            /// <summary>
            /// Maximize, minimize flag.
            /// </summary>
            public uint showCmd;
            /// <summary>
            /// Minimized position.
            /// </summary>
            public Point ptMinPosition;
            /// <summary>
            /// Maximized position.
            /// </summary>
            public Point ptMaxPosition;
            /// <summary>
            /// Current position.
            /// </summary>
            public RECT rcNormalPosition;
        }

        /// <summary>
        /// Contains position.
        /// </summary>
        public struct RECT
        {
            /// <summary>
            /// Left position.
            /// </summary>
            public int left;
            /// <summary>
            /// Top position.
            /// </summary>
            public int top;
            /// <summary>
            /// Right position.
            /// </summary>
            public int right;
            /// <summary>
            /// Bottom position.
            /// </summary>
            public int bottom;
        }

        /// <summary>
        /// The TRACKMOUSEEVENT structure is used by the TrackMouseEvent 
        /// function, which posts messages when the mouse pointer leaves a window 
        /// or hovers over a window for a specified amount of time.
        /// If the TRACKMOUSEEVENT.hwndTrack member specifies a child window, 
        /// the system generates WM_MOUSELEAVE and WM_MOUSEHOVER notification 
        /// messages. If the TRACKMOUSEEVENT.hwndTrack member specifies a parent 
        /// window, the system generates WM_NCMOUSELEAVE and WM_NCMOUSEHOVER 
        /// notification messages.
        /// </summary>
        public struct TRACKMOUSEEVENT
        {
            /// <summary>
            /// The size, in bytes, of the TRACKMOUSEEVENT structure.
            /// </summary>
            public uint cbSize;
            /// <summary>
            /// A set of bit flags that specify how tracking is to be performed.
            /// </summary>
            public uint dwFlags;
            /// <summary>
            /// A handle to the window to track.
            /// </summary>
            public IntPtr hwndTrack;
            /// <summary>
            /// The hover time-out, in milliseconds. 
            /// This member can be HOVER_DEFAULT, which means that the system 
            /// hover time-out should be used.
            /// </summary>
            public uint dwHoverTime;
        }

        /// <summary>
        /// The MEASUREITEMSTRUCT structure informs the system of the dimensions
        /// of a list box, a combo box, or a menu item.
        /// </summary>
        public struct MEASUREITEMSTRUCT
        {
            /// <summary>
            /// The type of control for which the size is required.
            /// </summary>
            public uint type;
            /// <summary>
            /// The identifier of a list box.
            /// </summary>
            public uint ctlId;
            /// <summary>
            /// The menu identifier.
            /// </summary>
            public uint itemId;
            /// <summary>
            /// The width, in pixels, of the owner-drawn menu..
            /// </summary>
            public uint itemWidth;
            /// <summary>
            /// The height, in pixels, of the owner-drawn menu..
            /// </summary>
            public uint itemHeight;
            /// <summary>
            /// The 32-bit value associated with the menu item.
            /// </summary>
            public uint itemData;
        }

        #endregion
    }
}
