/*
 * Builds error-matching criteria and tests a request state against them. Each builder method
 * appends error codes, HTTP status codes or error types to its own list and returns the same
 * instance, so calls can be chained. IsMatch runs one check per list. A check on an empty list
 * abstains. The mode chosen at construction decides whether one hit is enough or every filled list
 * must hit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request.State;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;

namespace BrareVan.LorbeRel.Infrastructure.Http.Audit;

public sealed class ErrorMatch
{
    /// <summary>
    /// True means every non-empty list must contain the state's value; false means a single hit in
    /// any list succeeds.
    /// </summary>
    private readonly bool _mustMatchAll;
    private readonly List<int> _errorCodes = [];
    private readonly List<HttpStatusCode> _statusCodes = [];
    private readonly List<ErrorType> _errorTypes = [];

    internal ErrorMatch(bool mustMatchAll) => this._mustMatchAll = mustMatchAll;

    public ErrorMatch ErrorCode(int errorCode)
    {
        _errorCodes.Add(errorCode);
        return this;
    }

    public ErrorMatch ErrorCodes(params int[] errorCode)
    {
        _errorCodes.AddRange(errorCode);
        return this;
    }

    public ErrorMatch HttpStatusCode(HttpStatusCode errorCode)
    {
        _statusCodes.Add(errorCode);
        return this;
    }

    public ErrorMatch HttpStatusCodes(params HttpStatusCode[] errorCode)
    {
        _statusCodes.AddRange(errorCode);
        return this;
    }

    public ErrorMatch ErrorType(ErrorType errorType)
    {
        _errorTypes.Add(errorType);
        return this;
    }

    public ErrorMatch ErrorTypes(params ErrorType[] errorType)
    {
        _errorTypes.AddRange(errorType);
        return this;
    }

    internal bool IsMatch(HttpRequestState state)
    {
        // Checks run as status code, error type, error code. Example in all-match mode, with
        // statuses [NotFound] and codes [42]: state NotFound with code 7 hits, skips types, misses
        // the code, and returns false. With no lists filled, every check abstains and the result
        // is false.
        var checks = new Func<HttpRequestState,bool?>[]
        {
            MatchStatusCode,
            MatchErrorType,
            MatchErrorCode
        };

        bool anyMatch = false;
        foreach (var check in checks)
        {
            var result = check(state);
            if (!result.HasValue)
            {
                continue;
            }

            if (result.Value)
            {
                anyMatch = true;
                if (!_mustMatchAll)
                {
                    return true;
                }
            }
            else
            {
                if (_mustMatchAll)
                {
                    return false;
                }
            }
        }

        return anyMatch;
    }

    /// <summary>
    /// A null Error is compared as code 0, so a listed 0 matches both that case and an explicit
    /// code 0.
    /// </summary>
    private bool? MatchErrorCode(HttpRequestState state) => IsMatch(_errorCodes, state.Error?.Code ?? 0);
    private bool? MatchErrorType(HttpRequestState state) => IsMatch(_errorTypes, state.ErrorType);
    private bool? MatchStatusCode(HttpRequestState state) => IsMatch(_statusCodes, state.StatusCode ?? default);

    /// <summary>
    /// Null means the criterion has no entries, which the caller skips instead of counting as a
    /// miss.
    /// </summary>
    private static bool? IsMatch<T>(List<T> collection, T value)
    {
        if (collection.Count == 0)
        {
            return null;
        }

        return collection.Contains(value);
    }
}
