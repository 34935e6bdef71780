/*
 * Sends one HttpRequestCommand over a named HttpClient and records the outcome on the command
 * instead of returning it. Handle builds the request message from the command's URI, method, body
 * and prepared headers. It then sends the message under a token linked to the caller and a
 * timeout, and stores either the response through SetResponse or an error type and exception
 * through SetError. Failures during the send are caught and mapped to an ErrorType, but message
 * building happens outside the try, so exceptions from the URI or content builders propagate.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.Http.HttpRequest.Content;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result.Contracts;
using BrareVan.LorbeRel.Infrastructure.Http.Pipeline;
using BrareVan.LorbeRel.Infrastructure.Http.Url;

namespace BrareVan.LorbeRel.Infrastructure.Http.Handlers
{
    internal class HttpRequestExecutor : BaseHttpHandler
    {
        private readonly IHttpClientFactory _httpClientFactory;
        private readonly IUriBuilder _uriBuilder;
        private readonly IHttpContentBuilder _httpContentBuilder;
        private readonly ILogger<HttpRequestExecutor> _logger;

        public HttpRequestExecutor(
            IHttpClientFactory httpClientFactory,
            IUriBuilder uriBuilder,
            IHttpContentBuilder httpContentBuilder,
            ILogger<HttpRequestExecutor> logger)
        {
            _httpClientFactory = httpClientFactory;
            _uriBuilder = uriBuilder;
            _httpContentBuilder = httpContentBuilder;
            _logger = logger;
        }

        public override async Task Handle(HttpRequestCommand request, CancellationToken ct)
        {
            var requestMessage = CreateHttpRequestMessage(request);
            var httpClient = _httpClientFactory.CreateClient(request.HttpClientName);

            // The linked token fires on caller cancellation or on the per-request timeout (else
            // ProcessingTimeout), whichever comes first.
            using var timeoutCts = new CancellationTokenSource(request.RetrySettings.HttpRequestTimeout ?? request.ProcessingTimeout);
            // With HttpRequestTimeout null and the default one-minute ProcessingTimeout, the send
            // is cancelled after 60 seconds.
            using var cts = CancellationTokenSource.CreateLinkedTokenSource(ct, timeoutCts.Token);

            HttpResponseMessage response;

            try
            {
                response = await httpClient.SendAsync(requestMessage, cts.Token)
                    .ConfigureAwait(continueOnCapturedContext: false);

                // The response is stored after passing through WithClonedContent. SetResponse
                // derives NoError for a success status and HttpError otherwise, and it disposes
                // any response the command held before.
                request.SetResponse(response.WithClonedContent());
            }
            catch (OperationCanceledException oex)
            {
                // Both caller cancellation and the timeout end here, so a timed-out send is
                // recorded as Cancelled, not Timeout.
                request.SetError(ErrorType.Cancelled, oex);
            }
            catch (HttpRequestException hex)
            {
                // A status code on the exception maps to HttpError; no status code, as when no
                // response was received, maps to RequestException.
                request.SetError(
                    hex.StatusCode switch
                    {
                        null => ErrorType.RequestException,
                        _ => ErrorType.HttpError
                    },
                    hex
                );
            }
            catch (Exception ex)
            {
                request.SetError(ErrorType.RequestException, ex);
            }
        }

        private HttpRequestMessage CreateHttpRequestMessage(HttpRequestCommand request)
        {
            var message = new HttpRequestMessage
            {
                RequestUri = _uriBuilder.Build(request),
                Method = request.Method,
                Content = _httpContentBuilder.Build(request.Body)
            };

            // Prepared headers are added without header format validation, so their values reach
            // the message as given.
            foreach (var header in request.PreparedRequest.Headers.Values)
            {
                message.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }

            return message;
        }
    }
}
