/*
 * Distinguishes public pipes from private ones.
 */
namespace BrareVan.Communication.Pipes
{
    internal enum PipeType
    {
        Public,
        Private,
    }
}
