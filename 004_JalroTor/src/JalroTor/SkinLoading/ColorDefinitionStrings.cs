/*
 * Reads skin and device resources out of zip archives through a native library. ZipReader holds
 * the archive handle set by OpenArchive, copies any named entry into a MemoryStream and turns
 * ".png" entries into bitmaps; OpenArchive must succeed before any read. ZipSkinReader parses
 * colors.xml on the first GetColor call into a name-to-Color cache. ZipDeviceReader serves the
 * device and preview images and caches the top, left, width and height values from preview.xml.
 * ColorDefinitionStrings supplies the element and attribute names the color parser matches.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace JalroTor.SkinLoading
{
    /// <summary>
    /// Element and attribute names used in colors.xml, plus the name the colors.xml entry is built
    /// from.
    /// </summary>
    public sealed class ColorDefinitionStrings
    {
        public const string Colors = "colors";
        public const string Color  = "color" ;
        public const string Name   = "name"  ;
        public const string Red    = "red"   ;
        public const string Green  = "green" ;
        public const string Blue   = "blue"  ;
        public const string Alpha  = "alpha" ;

        public ColorDefinitionStrings() { }
    }

    /// <summary>
    /// Wrapper for zip dll.
    /// </summary>
    public class ZipReader
    {
        /// <summary>
        /// IntPtr object containing a handler to the opened archive.
        /// </summary>
        protected IntPtr m_hHandle = IntPtr.Zero;

        /// <summary>
        /// Opens a zip archive.
        /// </summary>
        /// <param name="ArchievePath">Path to archieve,</param>
        /// <param name="themeName">Name of the theme to reference.</param>
        /// <returns>Result code of the native call.</returns>
        public uint OpenArchive(string ArchievePath, string themeName)
        {
            // The native call stores the new archive handle in m_hHandle, and its result code is
            // returned unchanged.
            return ZipLib.ZipLib.OpenArchive(ref m_hHandle, ArchievePath);
        }

        /// <summary>
        /// Closes a zip archive.
        /// </summary>
        /// <returns>Result code of the native call.</returns>
        public uint CloseArchive()
        {
            return ZipLib.ZipLib.CloseArchive(ref m_hHandle);
        }

        /// <summary>
        /// Destructor closes archive if it is open.
        /// </summary>
        ~ZipReader()
        {
            // Only a handle other than zero is closed, so a reader whose archive was never opened
            // makes no native call.
            if (IntPtr.Zero != m_hHandle)
            {
                CloseArchive();
            }
        }

        #region File loading methods

        protected System.IO.MemoryStream GetObjectStream(string filePath)
        {
            IntPtr ppBuffer = IntPtr.Zero;
            long pBufferSize = 0;

            // On success the native side hands back a buffer pointer and its byte count.
            uint result = ZipLib.ZipLib.ReadFileFromArchive(m_hHandle, filePath, ref ppBuffer, ref pBufferSize);
            if (0 != result)
            {
                // Any nonzero result code, not only a missing entry, is reported as
                // FileNotFoundException.
                throw new System.IO.FileNotFoundException();
            }

            // The bytes are copied into a managed array, so the returned stream reads from that
            // array and not from the native buffer.
            byte[] imgBuff = new byte[pBufferSize];
            System.Runtime.InteropServices.Marshal.Copy(ppBuffer, imgBuff, 0, (int)pBufferSize);

            return new System.IO.MemoryStream(imgBuff);
        }

        public System.Drawing.Bitmap GetBitmap(string resourceId)
        {
            // Resource ids name entries without extension, so "device" reads "device.png".
            return new System.Drawing.Bitmap(GetObjectStream(resourceId + ".png"));
        }

        #endregion
    }

    /// <summary>
    /// Zip skin reader.
    /// </summary>
    public class ZipSkinReader : ZipReader, ISkinReader
    {
        #region Private members

        /// <summary>
        /// Null until the first GetColor call; after that it holds the named colors read from
        /// colors.xml.
        /// </summary>
        private Dictionary<string, System.Drawing.Color> m_colorDefinitions;

        #endregion

        #region - ISkinReader members

        public object GetObject(string FilePath)
        {
            throw new NotSupportedException("Getting an arbitrary object from zip is not currently supported.");
        }

        #endregion

        private bool ReadColorDefinition(System.Xml.XmlReader reader)
        {
            bool result = false;

            // Returns true only while positioned on a color element, which keeps GetColor's loop
            // going; any other node, including the closing colors tag, ends it.
            if (reader.Name.Equals(ColorDefinitionStrings.Color))
            {
                try
                {
                    if (reader.HasAttributes)
                    {
                        string name = string.Empty;
                        // Components missing from the element stay at 255, so a color giving only
                        // red=0 yields opaque cyan (A 255, R 0, G 255, B 255).
                        int red = 255;
                        int green = 255;
                        int blue = 255;
                        int alpha = 255;

                        if (reader.MoveToAttribute(ColorDefinitionStrings.Name))
                            name = reader.Value;

                        // A non-numeric value throws FormatException, which the XmlException
                        // handler below does not catch.
                        if (reader.MoveToAttribute(ColorDefinitionStrings.Red))
                            red = Int32.Parse(reader.Value);

                        if (reader.MoveToAttribute(ColorDefinitionStrings.Green))
                            green = Int32.Parse(reader.Value);

                        if (reader.MoveToAttribute(ColorDefinitionStrings.Blue))
                            blue = Int32.Parse(reader.Value);

                        if (reader.MoveToAttribute(ColorDefinitionStrings.Alpha))
                            alpha = Int32.Parse(reader.Value);

                        // Unnamed colors are parsed but not stored; a repeated name makes
                        // Dictionary.Add throw ArgumentException.
                        if (!name.Equals(String.Empty))
                            m_colorDefinitions.Add(name, System.Drawing.Color.FromArgb(alpha, red, green, blue));

                        // Moves back from the last attribute to the element, so IsEmptyElement and
                        // Skip act on the element itself.
                        reader.MoveToElement();
                    }

                    // Read the contents
                    if (reader.IsEmptyElement)
                        reader.Read();
                    else
                        reader.Skip();

                    // By now the reader has moved past this element, whether it was empty or had
                    // content, so the next call sees the following node.
                    result = true;
                }
                catch (System.Xml.XmlException)
                {
                }
            }

            return result;
        }

        /// <summary>
        /// Gets a color from the theme package.
        /// </summary>
        /// <param name="resourceId">Resource Id of the color to get.</param>
        /// <returns>The Color object defined for the resource id.</returns>
        public System.Drawing.Color GetColor(string resourceId)
        {
            // Colors are parsed once per reader; later calls only look up the cache.
            if (m_colorDefinitions == null)
            {
                System.Xml.XmlReaderSettings readerSetting = new System.Xml.XmlReaderSettings();
                readerSetting.CloseInput = true;
                readerSetting.ConformanceLevel = System.Xml.ConformanceLevel.Document;
                readerSetting.IgnoreProcessingInstructions = true;
                readerSetting.IgnoreWhitespace = true;

                //Load theme xml file
                using (System.Xml.XmlReader themeReader = System.Xml.XmlReader.Create(GetObjectStream(ColorDefinitionStrings.Colors + ".xml"), readerSetting))
                {
                    // Created only after colors.xml has been opened; if the entry is missing,
                    // GetObjectStream throws and the cache stays null, so the next call tries
                    // again.
                    m_colorDefinitions = new Dictionary<string, System.Drawing.Color>();

                    themeReader.MoveToContent();

                    // The document root must be a colors element, otherwise ReadStartElement
                    // throws XmlException.
                    themeReader.ReadStartElement(ColorDefinitionStrings.Colors);
                    while (ReadColorDefinition(themeReader)) {  }
                    // Expects the reader to stand on the closing colors tag once the loop stops.
                    themeReader.ReadEndElement();

                    themeReader.Close();
                }
            }

            // An id not defined in colors.xml throws KeyNotFoundException.
            return m_colorDefinitions[resourceId];
        }
    }


    public class ZipDeviceReader : ZipReader
    {
        /// <summary>
        /// Null until PreviewCoordinates first gets a non-null result from GetCoordinates.
        /// </summary>
        private Dictionary<string, int> m_previewLocation;

        public Bitmap GetDeviceImage()
        {
            // Returns a clone of the bitmap decoded from device.png.
            return (Bitmap)GetBitmap("device").Clone();
        }

        public Bitmap GetPreviewImage()
        {
            return (Bitmap)GetBitmap("preview").Clone();
        }

        private Dictionary<string, int> GetCoordinates()
        {
            Dictionary<string, int> ret = null;
            try
            {
                System.Xml.XmlReaderSettings readerSetting = new System.Xml.XmlReaderSettings();
                readerSetting.ConformanceLevel = System.Xml.ConformanceLevel.Document;
                readerSetting.CloseInput = true;
                readerSetting.IgnoreComments = true;
                readerSetting.IgnoreProcessingInstructions = true;
                readerSetting.IgnoreWhitespace = true;
                using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(GetObjectStream("preview.xml"), readerSetting))
                {
                    ret = new Dictionary<string, int>();
                    // Every element in the document is visited regardless of nesting; only top,
                    // left, width and height are kept, with their text content parsed as integers.
                    while (reader.Read())
                    {
                        if (reader.IsStartElement())
                        {
                            switch (reader.Name)
                            {
                                case "top":
                                case "left":
                                case "width":
                                case "height":
                                    // A repeated element name or non-numeric text throws, and the
                                    // handler below then returns what was gathered so far.
                                    ret.Add(reader.Name, Convert.ToInt32(reader.ReadString()));
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    reader.Close();
                }
            }
            catch (Exception)
            {
            }
            // A missing or unreadable preview.xml gives null, since ret is created only after the
            // stream opens; a failure during parsing gives the partly filled dictionary.
            return ret;
        }

        public Dictionary<string, int> PreviewCoordinates
        {
            get
            {
                // A null result is not cached, so each access retries reading preview.xml until it
                // succeeds.
                if (m_previewLocation == null)
                {
                    m_previewLocation = GetCoordinates();
                }
                return m_previewLocation;
            }
        }
    }

}
