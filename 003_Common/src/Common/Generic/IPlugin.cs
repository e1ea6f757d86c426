/*
 * Exposes a plugin's read-only key, of caller-chosen type TKey.
 */
namespace Common.Generic
{
    public interface IPlugin<TKey>
    {
        TKey Key { get; }
    }
}
