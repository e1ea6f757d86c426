using System;
using System.Runtime.InteropServices;

namespace JalroTor.SkinLoading.ZipLib
{
    /// <summary>
    /// Declarations for the native ZlibWrapper.dll, whose calls report errors only through their
    /// return codes, where zero means success; nothing here throws on failure. Paths and entry
    /// names go across as UTF-16 strings. The C# long size is 64 bits wide, so the native size
    /// parameter must be too. Pass each handle set by OpenArchive back to CloseArchive, and each
    /// buffer set by ReadFileFromArchive to ReleaseBuffer, since managed code does not free either
    /// one.
    /// </summary>
    public class ZipLib
    {
        /// <summary>
        /// Opens the specified Archive and populates the internal
        /// ZipArchive structure
        /// </summary>
        /// <param name="phArchiveHandle">Archive struct</param>
        /// <param name="ArchieveAPath">Path to the archive file.</param>
        /// <returns>
        /// Zero if the archieve is opened successfully; otherwise an error code.
        /// </returns>
        [DllImport("ZlibWrapper.dll")]
        public static extern uint OpenArchive(ref IntPtr phArchiveHandle,
                                              [MarshalAs(UnmanagedType.LPWStr)] String ArchieveAPath);

        /// <summary>
        /// Close open archieve.
        /// </summary>
        /// <param name="phArchiveHandle">Archive struct</param>
        /// <returns>Result code of the operation.</returns>
        [DllImport("ZlibWrapper.dll")]
        public static extern uint CloseArchive(ref IntPtr phArchiveHandle);

        /// <summary>
        /// Gets the pointer to the buffer for the uncompressed file.
        /// </summary>
        /// <param name="hArchieveHandler">Archive struct</param>
        /// <param name="FileName">Name of the file to unzip</param>
        /// <param name="ppBuffer">Buffer for the uncompressed file contents.</param>
        /// <param name="pBufferSize">Size of the buffer.</param>
        /// <returns>Zero if the operation is successful; otherwise an error code.</returns>
        [DllImport("ZlibWrapper.dll")]
        public static extern uint ReadFileFromArchive(IntPtr hArchieveHandler,
                                                      [MarshalAs(UnmanagedType.LPWStr)] String FileName,
                                                      ref IntPtr ppBuffer,
                                                      ref long pBufferSize);
        /// <summary>
        /// Releases the buffer in the ZipReader.
        /// </summary>
        /// <param name="ppBuffer">Pointer to the buffer.</param>
        /// <returns>Result code of the operation.</returns>
        [DllImport("ZlibWrapper.dll")]
        public static extern uint ReleaseBuffer(ref IntPtr ppBuffer);

        /// <summary>
        /// Will extract all files into theme folder.
        /// </summary>
        /// <param name="hArchieveHandle">Handler to archieve.</param>
        /// <param name="extractPath">Path to extract to.</param>
        /// <returns>Result code of the operation.</returns>
        [DllImport("ZlibWrapper.dll")]
        public static extern uint ExtractAll(IntPtr hArchieveHandle,
                                             [MarshalAs(UnmanagedType.LPWStr)] String extractPath);
    }
}
