/*
 * Holds one device's favorites in memory, keyed by a URL-encoded string built from catalog URI,
 * folder ID and user title. They are persisted with BinaryFormatter to favorites.bin in the device
 * folder. Add, Remove and Update set a dirty flag, and Save writes only when that flag is set.
 * Both loading and saving clear the flag and enqueue DEVICE_FAVORITES_UPDATED with the device as
 * payload, the command FavoritesUpdatedPlugin is built for.
 */
using System;
using System.Collections.Generic;
using Aldavo.Common.DataTypes;
using Aldavo.Common.Queueing;
using Common;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using System.IO;
using System.Web;

namespace Engine.EngineServices.Favorites
{
    public class Favorites : IFavorites
    {
        private IEngine m_engine;
        private ISettings m_settings;
        private IDevice m_device;
        private static readonly String FAVORITE_FILENAME = "favorites.bin";

        private bool m_isDirty;
        public bool IsDirty
        {
            get { return m_isDirty; }
            set { m_isDirty = value; }
        }

        private Dictionary<String, IFavorite> m_favorites = new Dictionary<String, IFavorite>();

        public Favorites(IEngine engine, ISettings settings, IDevice device)
        {
            m_engine = engine;
            m_settings = settings;
            m_device = device;
        }

        /// <summary>
        /// The map is cleared before reading, so a missing file, or an open or read that throws,
        /// leaves it empty. Exceptions are swallowed here, and the update notification is still
        /// enqueued afterwards.
        /// </summary>
        private void LoadFromFile(String fileName)
        {
            FileStream fs = null;
            try
            {
                m_favorites.Clear();
                if (File.Exists(fileName))
                {
                    // This line runs only after File.Exists succeeded, so OpenOrCreate opens the
                    // existing file here.
                    fs = new FileStream(fileName, FileMode.OpenOrCreate);
                    BinaryFormatter binaryFormatter = new BinaryFormatter();
                    fs.Position = 0;
                    m_favorites = (Dictionary<String, IFavorite>)binaryFormatter.Deserialize(fs);
                }
                else
                {
                    m_favorites = new Dictionary<String, IFavorite>();
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (fs != null) fs.Close();
            }
            m_isDirty = false;

            CommandItem command = new CommandItem(ECommandNumber.DEVICE_FAVORITES_UPDATED);
            command.Object = m_device;

            m_engine.EnqueueCommand(command);
        }

        public void Load()
        {
            String folder = Common.Folders.GetDeviceFolder(m_settings, m_device) + System.IO.Path.DirectorySeparatorChar;
            String favoriteFilename = folder + FAVORITE_FILENAME;

            LoadFromFile(favoriteFilename);
        }

        /// <summary>
        /// The stream is flushed and closed in finally. A SerializationException is caught, after
        /// which the dirty flag is still cleared and the notification still enqueued. Exceptions of
        /// other types, including any from the FileStream constructor, propagate to the caller.
        /// </summary>
        private void SaveToFile(String fileName)
        {
            FileStream fs = new FileStream(fileName, FileMode.OpenOrCreate);
            try
            {
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                binaryFormatter.Serialize(fs, m_favorites);
            }
            catch (SerializationException)
            {
            }
            finally
            {
                fs.Flush();
                fs.Close();
            }
            m_isDirty = false;

            CommandItem command = new CommandItem(ECommandNumber.DEVICE_FAVORITES_UPDATED);
            command.Object = m_device;

            m_engine.EnqueueCommand(command);
        }

        /// <summary>
        /// When nothing has changed since the last load or save, no file is written and no
        /// notification is sent.
        /// </summary>
        public void Save()
        {
            if (m_isDirty)
            {
                String folder = Common.Folders.GetDeviceFolder(m_settings, m_device) + System.IO.Path.DirectorySeparatorChar;
                String favoriteFilename = folder + FAVORITE_FILENAME;

                SaveToFile(favoriteFilename);
            }
        }

        public void Add(IFavorite favorite)
        {
            // Example: CatalogURI "a b", FolderID 3 and UserTitle "x" join to "a b_3_x", which
            // encodes to "a+b_3_x". Remove and Update rebuild the same key, so these three
            // properties together identify a favorite.
            String key = HttpUtility.UrlEncode(favorite.CatalogURI + "_" + favorite.FolderID + "_" + favorite.UserTitle);
            try
            {
                // Dictionary.Add throws ArgumentException for an existing key. The catch turns a
                // duplicate into a no-op that leaves both the stored favorite and the dirty flag
                // unchanged.
                m_favorites.Add(key, favorite);
                m_isDirty = true;
            }
            catch (Exception)
            {
            }
        }


        public void Remove(List<IFavorite> favoriteList)
        {
            String key;
            foreach(IFavorite favorite in favoriteList)
            {
                // Null entries are skipped. A key that is not present still marks the set dirty.
                if(favorite == null) continue;

                key = HttpUtility.UrlEncode(favorite.CatalogURI + "_" + favorite.FolderID + "_" + favorite.UserTitle);
                m_favorites.Remove(key);
                m_isDirty = true;
            }
        }

        public void Update(IFavorite favorite)
        {
            String key = HttpUtility.UrlEncode(favorite.CatalogURI + "_" + favorite.FolderID + "_" + favorite.UserTitle);
            // Assigning through the indexer inserts the entry when the key is absent, so Update
            // also adds new favorites.
            m_favorites[key] = favorite;
            m_isDirty = true;
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, and changes made through it do not set the
        /// dirty flag.
        /// </summary>
        public Dictionary<String, IFavorite> GetFavorites()
        {
            return m_favorites;
        }
    }
}
