/*
 * Loads a skin from a resource assembly and serves its bitmaps, colors and raw objects by resource
 * id. OpenArchive must succeed first: it loads the assembly and opens the theme's resource set,
 * which GetObject, GetColor and GetBitmap all read and CloseArchive releases. Colors are stored as
 * comma-separated integer strings.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Resources;
using Aldavo.Common;

namespace JalroTor.SkinLoading
{
    /// <summary>
    /// Reads skin resources from a resource assembly
    /// </summary>
    public class DllReader : ISkinReader
    {
        // Color indexes for the ARGB-values
        private const int m_alpha = 0;
        private const int m_red = 1;
        private const int m_green = 2;
        private const int m_blue = 3;

        ///<summary>
        /// Assembly for resources
        /// </summary>
        private Assembly m_rscAssy;

        /// <summary>
        /// Resource names
        /// </summary>
        private string[] m_rscNames;

        /// <summary>
        /// Currently active resource set
        /// </summary>
        private ResourceSet m_currentSkin;

        public uint OpenArchive(string archievePath, string themeName)
        {
            AldavoError error = AldavoError.ENoError;
            // Assembly.LoadFile throws instead of returning an error code when the path cannot be
            // loaded.
            m_rscAssy = Assembly.LoadFile(archievePath);
            m_rscNames = m_rscAssy.GetManifestResourceNames();

            string skinName = themeName;
            if(themeName == null || themeName.Equals(string.Empty))
            {
                // A null or empty theme falls back to Classic, which gives the resource name
                // Classic.Classic.Classic.resources.
                skinName = "Classic";
            }
            System.IO.Stream skinStream = m_rscAssy.GetManifestResourceStream(skinName + "." + skinName + "." + skinName + ".resources");
            // If the stream is missing, m_currentSkin stays null and ECfgLoadSkinningFail is
            // returned, cast to uint.
            m_currentSkin = (skinStream != null) ? new ResourceSet(skinStream) : null;
            if (m_currentSkin == null)
            {
                error = AldavoError.ECfgLoadSkinningFail;
            }

            return (uint)error;
        }

        public object GetObject(string resourceId)
        {
            return m_currentSkin.GetObject(resourceId);
        }

        public System.Drawing.Color GetColor(string resourceID)
        {
            // The resource must be a string or the cast throws; a missing id throws the exception
            // below.
            string colorArgbText = (string)GetObject(resourceID);

            if (colorArgbText == null)
            {
                throw new Exception("Requested color ID (" + resourceID + ") does not exist in the dll");
            }

            string[] colorArgb = colorArgbText.Split(new char[] { ',' });

            int alpha = 0, red = 0, green = 0, blue = 0;

            // Fewer than three parts give Color.Empty. Four parts are read as alpha, red, green,
            // blue, so 128,255,0,0 is half-transparent red. Any other count from three up uses the
            // first three as red, green, blue with alpha 255.
            if (colorArgb.Length < 3)
            {
                return Color.Empty;
            }

            if (colorArgb.Length == 4)
            {
                alpha = Int32.Parse(colorArgb[m_alpha]);
                red = Int32.Parse(colorArgb[m_red]);
                green = Int32.Parse(colorArgb[m_green]);
                blue = Int32.Parse(colorArgb[m_blue]);
            }
            else
            {
                // Expect alpha very often 255 and is not defined in string.
                alpha = 255;
                red = Int32.Parse(colorArgb[0]);
                green = Int32.Parse(colorArgb[1]);
                blue = Int32.Parse(colorArgb[2]);
            }

            // Int32.Parse throws on a non-numeric part, and FromArgb throws for values outside 0
            // to 255.
            return System.Drawing.Color.FromArgb(alpha, red, green, blue);
        }

        public Bitmap GetBitmap(string resourceID)
        {
            // The object must be a Bitmap or the cast throws.
            return (Bitmap)GetObject(resourceID);
        }

        public uint CloseArchive()
        {
            if (m_currentSkin != null)
            {
                m_currentSkin.Close();
                m_currentSkin.Dispose();
            }

            return (uint)AldavoError.ENoError;
        }
    }
}
