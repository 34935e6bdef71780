/*
 * Base class for exceptions raised from a failed HTTP request command. Its constructor keeps the
 * exception recorded in the request state as the inner exception and copies the diagnostic
 * dictionary from AdditionalContentBuilder into Exception.Data. CreateException picks the concrete
 * subclass from the state's ErrorType.
 */
using System;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;

namespace BrareVan.LorbeRel.Infrastructure.Http.Exceptions;

internal abstract class HttpProcessorException : Exception
{
    protected HttpProcessorException(HttpRequestCommand request, string errorMessage) : base(
        errorMessage, request.State.Exception)
    {
        // The builder's keys are unique and Data starts empty for a new exception, so the Data.Add
        // calls below cannot hit a duplicate key.
        var data = AdditionalContentBuilder.Build(request);
        
        foreach (var pair in data)
        {
            Data.Add(pair.Key, pair.Value);
        }
    }

    /// <summary>
    /// Each listed ErrorType maps to its own subclass; any other value, including one added to the
    /// enum later, becomes HttpProcessorUnknownException.
    /// </summary>
    public static HttpProcessorException CreateException(HttpRequestCommand request) => request.State.ErrorType switch
    {
        ErrorType.Timeout =>
            new HttpProcessorTimeoutException(request),

        ErrorType.SerializationError =>
            new HttpProcessorSerializationException(request),

        ErrorType.InvalidOrExpiredToken =>
            new HttpProcessorInvalidTokenException(request),
        
        ErrorType.NoInternet =>
            new HttpProcessorNoInternetException(request),

        ErrorType.BlockedEndpoint =>
            new HttpProcessorBlockedEndpointException(request),

        ErrorType.NonSuccessResponse =>
            new HttpProcessorResponseException(request),

        ErrorType.InvalidCertificate =>
            new HttpProcessorInvalidCertificateException(request),
        
        ErrorType.VpnConnectionStateChanged =>
            new HttpProcessorVpnChangingException(request),

        ErrorType.TokenRenewalAttemptFailed =>
            new HttpProcessorTokenRenewalException(request),
        
        ErrorType.UnexpectedResponseType =>
            new HttpProcessorUnexpectedContentException(request),
        
        _ => new HttpProcessorUnknownException(request)
    };
}
