/*
 * Carries everything about one outgoing HTTP call: what to send (URI, method, body, query
 * parameters, prepared headers), how to send it (client name, timeouts, retry, domain rotation and
 * error reporting settings) and what happened (State). State is an immutable HttpRequestState that
 * each Set method replaces with a derived copy, so the latest call wins and earlier snapshots stay
 * unchanged. HttpRequestExecutor reads the client name, timeouts, body and headers, then calls
 * SetResponse or SetError.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Audit;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request.Body;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request.State;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result.Contracts;
using BrareVan.LorbeRel.Infrastructure.Http.Resiliency.DomainRotation.Models;
using BrareVan.LorbeRel.Infrastructure.Http.Resiliency.Retry;

namespace BrareVan.LorbeRel.Infrastructure.Http.Models.Commands
{
    public class HttpRequestCommand
    {
        /// <summary>
        /// Used as ProcessingTimeout unless it is changed; HttpRequestExecutor falls back to it
        /// when RetrySettings has no HttpRequestTimeout.
        /// </summary>
        private static readonly TimeSpan _defaultProcessingTimeout = TimeSpan.FromMinutes(1);

        public string ResourceUri { get; }
        public HttpMethod Method { get; }
        public IHttpRequestBody? Body { get; internal set; }
        public List<QueryParameter> QueryParameters { get; } = new();

        public bool RequiresAuthorization { get; private set; }
        /// <summary>
        /// Passed to IHttpClientFactory.CreateClient, so it selects which named client
        /// configuration sends the request.
        /// </summary>
        internal string HttpClientName { get; set; } = "http_processor";
        public string Subdomain { get; internal set; }
        public Guid? IdempotencyKey { get; internal set; }
        public bool ParseErrorResponse { get; internal set; }
        public bool PersistRawResponseString { get; internal set; }
        internal TimeSpan ProcessingTimeout { get; set; }
        public Guid RequestId { get; }
        internal RetrySettings RetrySettings { get; set; }
        internal DomainRotationSettings DomainRotationSettings { get; set; }
        internal ErrorReportingSettings ErrorReportingSettings { get; set; }
        internal PreparedRequest PreparedRequest { get; }
        internal HttpRequestState State { get; private set; }

        internal HttpRequestCommand(string resourceUri, HttpMethod method, bool requiresAuthorization)
        {
            ResourceUri = resourceUri ?? throw new ArgumentNullException(nameof(resourceUri));
            Method = method ?? throw new ArgumentNullException(nameof(method));
            RetrySettings = RetrySettings.Default;
            DomainRotationSettings = DomainRotationSettings.Default;
            ErrorReportingSettings = ErrorReportingSettings.Enabled;
            ProcessingTimeout = _defaultProcessingTimeout;
            // Each command gets a fresh Guid in the constructor.
            RequestId = Guid.NewGuid();
            PreparedRequest = new();
            RequiresAuthorization = requiresAuthorization;
            // Empty starts with ErrorType.Undefined, so a command that was never sent reports
            // neither success nor a specific failure.
            State = HttpRequestState.Empty;
        }

        /// <summary>
        /// SetCancelled, SetTimeout and the one-argument SetError keep any earlier exception, while
        /// SetError with an exception replaces it; every error setter clears serialized data.
        /// </summary>
        internal void SetCancelled() => State = State.WithError(ErrorType.Cancelled);
        internal void SetTimeout() => State = State.WithError(ErrorType.Timeout);
        internal void SetError(ErrorType errorType, Exception exception) => State = State.WithError(errorType, exception);
        internal void SetError(ErrorType errorType) => State = State.WithError(errorType);
        internal void SetSerializedData(object? serializedData) => State = State.WithSerialized(serializedData);
        internal void SetRawData(string response) => State = State.WithRawResponse(response);
        internal void SetSerializedErrorResponse(ErrorMessage? errorMessage) => State = State.WithSerializedErrorResponse(errorMessage);
        /// <summary>
        /// Setting a new response disposes the previous one inside HttpRequestState, so an earlier
        /// response must not be used after this is called again.
        /// </summary>
        internal void SetResponse(HttpResponseMessage responseMessage) => State = State.WithResponse(responseMessage);
    }
}
