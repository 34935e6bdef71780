/*
 * Negative sentinel codes for a missing type, a missing handler or a null result.
 */
namespace BrareVan.Communication.Pipes.PubSub
{
    static class FakeHash
    {
        internal const int MissingType = -1;

        internal const int MissingHandler = -2;

        internal const int NullResult = -3;
    }
}
