namespace Aldavo.Common.DataTypes.Preminet20
{
    // The types that ICatalogSearcher names. Nothing implements or calls the searcher,
    // so they hold no members.

    /// <summary>
    /// A simple search request.
    /// </summary>
    public class SimpleSearch
    {
    }

    /// <summary>
    /// An item found by a search.
    /// </summary>
    public class ItemInfo
    {
    }

    /// <summary>
    /// A stack of at most a given number of items.
    /// </summary>
    public class LimitedStack<T>
    {
    }

    /// <summary>
    /// Fetches the items of a search.
    /// </summary>
    public class ItemRetriever
    {
    }

    /// <summary>
    /// A catalog that can be searched.
    /// </summary>
    public interface ICatalog
    {
    }
}
