using System.Diagnostics;

namespace BrareVan.TelriRen.Shared.Extensions
{
    public static class StopwatchExtensions
    {
        /// <summary>
        /// Gets elapsed milliseconds or returns 1 if zero
        /// </summary>
        public static long NonZeroMilliseconds(this Stopwatch stopwatch)
        {
            // At least 1 is returned, so the result is safe to divide by when the elapsed time is
            // under one millisecond.
            return stopwatch.ElapsedMilliseconds < 1 ? 1 : stopwatch.ElapsedMilliseconds;
        }
    }
}
