/*
 * Checks through IsValueFit whether a result's value equals the given IpcResponse under its ==
 * operator.
 */
namespace BrareVan.Communication.Pipes.Common
{
    public static class IpcResponseExtensions
    {
        public static bool Is<T>(this Result<IpcResponse, T> result, IpcResponse other)
        {
            return result.IsValueFit(r => r == other);
        }
    }
}
