/*
 * Outcome of an error check made after a request: either Ignore, which leaves the recorded outcome
 * as it is, or OverrideError, which carries a replacement error type.
 */
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result.Contracts;

namespace BrareVan.LorbeRel.Infrastructure.Http.Gates
{
    public struct PostRequestErrorCheckResult
    {
        internal ErrorType ErrorType { get; }
        internal bool Override { get; }

        private PostRequestErrorCheckResult(ErrorType errorType, bool @override)
        {
            ErrorType = errorType;
            Override = @override;
        }

        public static PostRequestErrorCheckResult Ignore { get; } = new(ErrorType.NoError, false);

        /// <summary>
        /// Override is true even when errorType is NoError, unlike PreRequestGateResult, which
        /// derives its override flag from the error type.
        /// </summary>
        public static PostRequestErrorCheckResult OverrideError(ErrorType errorType) => new(errorType, true);
    }
}
