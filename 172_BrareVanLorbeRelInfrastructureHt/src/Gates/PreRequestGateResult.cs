/*
 * Outcome of a gate run before a request is sent, pairing a continuation decision (continue, stop
 * or delay) with an error type. The constructor is private, so only Pass continues, while Stop and
 * Delay each carry the error to report.
 */
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result.Contracts;

namespace BrareVan.LorbeRel.Infrastructure.Http.Gates
{
    public readonly struct PreRequestGateResult
    {
        internal ErrorType ErrorToReturn { get; }
        internal PreRequestContinuation Continuation { get; }

        internal bool Continue => Continuation == PreRequestContinuation.Continue;
        /// <summary>
        /// Derived from the error type, so Stop(ErrorType.NoError) gives OverrideError false, and
        /// Continue is still false.
        /// </summary>
        internal bool OverrideError => ErrorToReturn != ErrorType.NoError;

        public static readonly PreRequestGateResult Pass = new(ErrorType.NoError, PreRequestContinuation.Continue);

        private PreRequestGateResult(ErrorType errorToReturn, PreRequestContinuation continuation)
        {
            ErrorToReturn = errorToReturn;
            Continuation = continuation;
        }

        public static PreRequestGateResult Stop(ErrorType errorType) => new(errorType, PreRequestContinuation.Stop);

        public static PreRequestGateResult Delay(ErrorType errorType) => new(errorType, PreRequestContinuation.Delay);
    }
}
