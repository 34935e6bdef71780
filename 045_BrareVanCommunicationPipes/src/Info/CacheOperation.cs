/*
 * Cache operation kinds; removal is the only one defined here.
 */
namespace BrareVan.Communication.Pipes.Info
{
    internal enum CacheOperation
    {
        Remove,
    }
}
