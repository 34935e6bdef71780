/*
 * Awaits a pending Result and then collapses it to a plain value. tryRecover maps an error to a
 * fallback, and in UnwrapAsAsync, transform maps a success value. ConfigureAwait(false) keeps each
 * continuation off the caller's synchronization context.
 */
namespace BrareVan.Communication.Pipes
{
    using System.Threading.Tasks;

    public static class ResultAsyncExtensions
    {
        public static async Task<Value> UnwrapOrAsync<Value, Error>(
            this Task<Result<Value, Error>> resultAsync,
            Func<Error, Value> tryRecover)
        {
            var result = await resultAsync.ConfigureAwait(false);
            return result.GetValueOr(tryRecover);
        }

        public static async Task<R> UnwrapAsAsync<Value, Error, R>(
            this Task<Result<Value, Error>> resultAsync,
            Func<Value, R> transform,
            Func<Error, R> tryRecover)
        {
            var result = await resultAsync.ConfigureAwait(false);
            return result.GetValueAs(transform, tryRecover);
        }
    }
}
