/*
 * Gathers event type names as string constants in one static class, so callers share one spelling
 * for each type instead of repeating literals.
 */
#nullable enable
namespace BrareVan.MelranexDrop.Core.Events
{
    internal static class MelranexDropEventTypes
    {
        /// <summary>
        /// nameof yields the identifier text, so RequestQueued holds "RequestQueued"; renaming any
        /// constant here also changes its string value.
        /// </summary>
        public const string RequestQueued = nameof(RequestQueued);
        public const string RequestReceived = nameof(RequestReceived);
        public const string TransferStarted = nameof(TransferStarted);
        public const string TransferProgress = nameof(TransferProgress);
        public const string TransferFinished = nameof(TransferFinished);
        public const string TransferPaused = nameof(TransferPaused);
        public const string TransferPending = nameof(TransferPending);
        public const string TransferThrottled = nameof(TransferThrottled);
        public const string TransferDeferred = nameof(TransferDeferred);
        /// <summary>
        /// Checksum events get their own names, separate from the transfer events above.
        /// </summary>
        public const string ChecksumStarted = nameof(ChecksumStarted);
        public const string ChecksumProgress = nameof(ChecksumProgress);
        public const string ChecksumFinished = nameof(ChecksumFinished);
        /// <summary>
        /// Unlike the other names, the runtime error type is the literal "error", not its constant
        /// name.
        /// </summary>
        public const string RuntimeError = "error";
    }
}
