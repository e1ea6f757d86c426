/*
 * Keeps a single lazily created manager that caches one Favorites object per device. It builds and
 * loads the object on the first request for a device and returns the cached object after that.
 */
using System.Collections.Generic;
using Common;
using Aldavo.Common.DataTypes;

namespace Engine.EngineServices.Favorites
{
    public class FavoritesManager
    {
        /// <summary>
        /// Created on the first GetInstance call and reused on every later call.
        /// </summary>
        private static FavoritesManager s_instance = null; 
        /// <summary>
        /// Lookups use the dictionary's default equality for IDevice. Once a device is cached,
        /// later calls ignore the engine and settings passed in.
        /// </summary>
        private readonly Dictionary<IDevice, global::Engine.EngineServices.Favorites.Favorites> m_favoriteCollection = new Dictionary<IDevice, global::Engine.EngineServices.Favorites.Favorites>();

        private FavoritesManager()
        {
        }

        public Favorites GetFavorites(IEngine engine, ISettings settings, IDevice device)
        {
            Favorites value = null;

            // On a miss, Load runs before the object is added. If Load throws, nothing is cached,
            // and the next call for that device tries again.
            if (!m_favoriteCollection.TryGetValue(device, out value))
            {
                value = new Favorites(engine, settings, device);
                value.Load();

                m_favoriteCollection.Add(device, value);
            }

            return (value);
        }

        public static FavoritesManager GetInstance()
        {
            if (s_instance == null)
                s_instance = new FavoritesManager();

            return (s_instance);
        }
    }
}
