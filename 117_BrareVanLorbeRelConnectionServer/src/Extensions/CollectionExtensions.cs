/*
 * Maps one array to another: an empty input returns an empty array, and any other input returns
 * Array.ConvertAll's result of equal length.
 */
namespace BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Extensions;

internal static class CollectionExtensions
{
    public static TDest[] SelectToArray<TSource, TDest>(
        this TSource[] items,
        Func<TSource, TDest> mapper
    )
    {
        return items.Length == 0
            ? []
            : Array.ConvertAll(items, x => mapper(x));
    }
}
