/*
 * Turns native call result codes into the program's error forms, with any code other than ResOk
 * counted as failure. ValidateTelioCall awaits the code and throws a ResultException on failure.
 * FailTelioCall reports failure through its bool return and an out result, and NewTelioCallError
 * builds that result. Both failure paths wrap a FailTelioCallError under ErrorCode.TelioError.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.NetworkConfiguration.Utilities;
using BrareVan.LorbeRel.NetworkConfiguration.Results;
using DraviRel.Telio.Errors;

namespace DraviRel.Telio.TelioResults
{
    // ReSharper disable once InconsistentNaming
    public static class ResultTelioExtensions
    {
        public static async Task ValidateTelioCall(this Task<TelioResult> telioResult, string methodName, params object[] arguments)
        {
            var result = await telioResult;
            if (result == TelioResult.ResOk)
            {
                return;
            }

            throw new ResultException(new FailTelioCallError(methodName, ResultExtensions.ObjectsToStrings(arguments), result), ErrorCode.TelioError);
        }

        /// <summary>
        /// Inverted sense: it returns true when the call failed, so callers can write if
        /// (code.FailTelioCall(name, out var r)) return r;.
        /// </summary>
        public static bool FailTelioCall(this TelioResult telioResult, string methodName, out Result<bool> result, params object[] arguments)
        {
            if (telioResult == TelioResult.ResOk)
            {
                result = Result<bool>.Ok(true);
                // On success the out result still holds Ok(true), so callers can use it without
                // checking the return value.
                return false;
            }

            result = NewTelioCallError<bool>(telioResult, methodName, arguments);
            return true;
        }

        public static Result<T> NewTelioCallError<T>(TelioResult telioResult, string methodName, params object[] arguments)
        {
            return Result<T>.ErrorObject(new FailTelioCallError(methodName, ResultExtensions.ObjectsToStrings(arguments), telioResult), ErrorCode.TelioError);
        }
    }
}
