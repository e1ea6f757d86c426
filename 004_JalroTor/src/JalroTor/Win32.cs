namespace JalroTor
{
    /// <summary>
    /// Win32 constants as enums.
    /// </summary>
    public static class Win32
    {
        /// <summary>
        /// Window messages
        /// </summary>
        public enum WM
        {
            PAINT = 0x000F,
            ERASEBKGND = 0x0014,
            NCPAINT = 0x0085,
            USER = 0x0400
        }
    }
}
