// SkinLoader: the main form's skin source; opens skins through SkinReaderFactory and hands out their bitmaps and colours.
using System;
using System.Drawing;
using Common;
using JalroTor.SkinLoading;

namespace JalroTor
{
    /// <summary>
    /// Holds the skin reader of the main form: opens the skin through
    /// SkinReaderFactory, hands out its bitmaps and colours and tells the
    /// form when another skin has been loaded.
    /// </summary>
    public class SkinLoader
    {
        #region Member variables

        private MainForm m_mainForm;

        private IEngine m_engine;

        private ISettings m_settings;

        /// <summary>
        /// Reader of the currently loaded skin
        /// </summary>
        private ISkinReader m_reader;

        #endregion

        #region Events

        public event SkinLoaderEvent SkinLoaded;

        #endregion

        #region Constructor

        public SkinLoader(MainForm mainForm, IEngine engine, ISettings settings)
        {
            m_mainForm = mainForm;
            m_engine = engine;
            m_settings = settings;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Opens the default skin, so that bitmaps and colours can be read
        /// before any device has been activated.
        /// </summary>
        public void Initialize()
        {
            m_reader = SkinReaderFactory.GetReader(m_settings, m_settings.DefaultTheme, m_settings.DefaultTheme);
        }

        /// <summary>
        /// Switches to the skin of the given file (device model or skin name)
        /// and notifies the listeners.
        /// </summary>
        /// <param name="fileName">Skin file name without extension</param>
        /// <param name="themeName">Theme inside the skin, null for the default</param>
        public void LoadSkin(string fileName, string themeName)
        {
            ISkinReader reader = SkinReaderFactory.GetReader(m_settings, fileName, themeName);

            if (m_reader != null)
            {
                m_reader.CloseArchive();
            }
            m_reader = reader;

            if (SkinLoaded != null)
            {
                SkinLoaded(m_reader);
            }
        }

        public Bitmap GetBitmap(string resourceId)
        {
            return m_reader.GetBitmap(resourceId);
        }

        /// <summary>
        /// The bitmaps of a list of ids, in their order
        /// </summary>
        public Bitmap[] GetBitmaps(string[] resourceIds)
        {
            Bitmap[] bitmaps = new Bitmap[resourceIds.Length];
            for (int i = 0; i < resourceIds.Length; i++)
            {
                bitmaps[i] = GetBitmap(resourceIds[i]);
            }
            return bitmaps;
        }

        public Color GetColor(string resourceId)
        {
            return m_reader.GetColor(resourceId);
        }

        #endregion
    }
}
