/*
 * Defines two interfaces: a favorite catalog entry, whose icon is read-only and is set from either
 * a string or a Bitmap, and a favorites collection that loads, saves, adds, updates and removes
 * entries and returns them as a string-keyed dictionary.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Aldavo.Common.DataTypes
{
    public interface IFavorite
    {
        string CatalogURI { get; set; }
        string FolderID { get; set; }
        string CatalogName { get; set; }
        string CatalogNamespace { get; set; }
        string Description { get; set; }
        string UserTitle { get; set; }
        object Tag { get; set; }
        Bitmap Icon { get; }
        void SetIconData(string iconData);
        void SetIcon(Bitmap iconData);
    }
	
    public interface IFavorites
    {
        void Add(IFavorite favorite);
        Dictionary<string, IFavorite> GetFavorites();
        void Load();
        void Remove(List<IFavorite> favoriteList);
        void Save();
        void Update(IFavorite favorite);
    }
}
