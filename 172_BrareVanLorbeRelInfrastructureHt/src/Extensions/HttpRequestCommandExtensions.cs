/*
 * Fluent setters that change an HttpRequestCommand in place and return the same instance, so calls
 * can be chained. The body setters are the only ones that care about order: a second body call
 * throws. Retry and domain rotation settings are replaced with values derived from the current
 * ones, while the error reporting setters replace their settings outright.
 */
using System;
using BrareVan.LorbeRel.Infrastructure.Http.Audit;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request.Body;
using BrareVan.LorbeRel.Infrastructure.Http.Resiliency.DomainRotation.Models;

namespace BrareVan.LorbeRel.Infrastructure.Http.Extensions;

public static class HttpRequestCommandExtensions
{
    public static HttpRequestCommand WithSubdomain(this HttpRequestCommand command, string subdomain)
    {
        command.Subdomain = subdomain;
        
        return command;
    }
    public static HttpRequestCommand WithQueryParameter(this HttpRequestCommand command, QueryParameter queryParameter)
    {
        // Appends to the existing list without checking names, so the same parameter name can be
        // added more than once.
        command.QueryParameters.Add(queryParameter);

        return command;
    }
    
    public static HttpRequestCommand WithQueryParameters(this HttpRequestCommand command, QueryParameter[] queryParameters)
    {
        command.QueryParameters.AddRange(queryParameters);

        return command;
    }
    
    public static HttpRequestCommand WithQueryParameter(this HttpRequestCommand command, string name, string value) =>
        command.WithQueryParameter(new QueryParameter(name, value));
    
    public static HttpRequestCommand WithFormEncodedBody(this HttpRequestCommand command, Action<FormUrlEncodedContentBody> parametersAction)
    {
        // A command holds one body, either form-encoded or JSON; whichever is set first wins and
        // any later body call throws.
        ThrowIfBodyAlreadySet(command.Body);

        var formUrlEncodedContentBody = new FormUrlEncodedContentBody();
        
        // The callback fills the body before it is attached, so if the callback throws,
        // command.Body stays null.
        parametersAction(formUrlEncodedContentBody);

        command.Body = formUrlEncodedContentBody;

        return command;
    }

    public static HttpRequestCommand WithObjectBody(this HttpRequestCommand command, object objectValue)
    {
        ThrowIfBodyAlreadySet(command.Body);
        
        command.Body = new JsonHttpRequestBody(objectValue);
        
        return command;
    }

    public static HttpRequestCommand WithIdempotency(this HttpRequestCommand command, Guid idempotencyKey)
    {
        // An empty Guid is rejected, so any key that is stored is non-empty.
        if (idempotencyKey == Guid.Empty)
        {
            throw new ArgumentException(nameof(idempotencyKey));
        }
        command.IdempotencyKey = idempotencyKey;
        
        return command;
    }

    public static HttpRequestCommand WithErrorResponse(this HttpRequestCommand command)
    {
        command.ParseErrorResponse = true;

        return command;
    }

    [Obsolete("Temporary, for easier migration")]
    public static HttpRequestCommand WithRawResponseString(this HttpRequestCommand command)
    {
        command.PersistRawResponseString = true;

        return command;
    }
    
    public static HttpRequestCommand WithTimeout(this HttpRequestCommand command, TimeSpan timeout)
    {
        // Sets the command-level processing timeout; WithHttpRequestTimeout below writes to the
        // retry settings instead.
        command.ProcessingTimeout = timeout;
        
        return command;
    } 
    
    public static HttpRequestCommand WithHttpRequestTimeout(this HttpRequestCommand command, TimeSpan timeout)
    {
        // Built from the current RetrySettings, so apply this after any call that replaces
        // RetrySettings, or the value can be lost.
        command.RetrySettings = command.RetrySettings.WithTimeout(timeout);
        
        return command;
    }
    
    public static HttpRequestCommand WithNumberOfRetries(this HttpRequestCommand command, int times)
    {
        command.RetrySettings = command.RetrySettings.WithRetries(times);
        
        return command;
    }

    public static HttpRequestCommand WithoutDomainRotation(this HttpRequestCommand command)
    {
        command.DomainRotationSettings = DomainRotationSettings.Disabled;

        return command;
    }

    /// <summary>
    /// Also rotates to the next domain when the response has one of these status codes.
    /// </summary>
    public static HttpRequestCommand WithDomainRotationOnStatusCodes(this HttpRequestCommand command, IEnumerable<System.Net.HttpStatusCode> statusCodes)
    {
        // The record copy turns rotation back on even after WithoutDomainRotation, and the codes
        // are merged with the existing ones; for example, existing {503} plus {502, 503} gives
        // {502, 503}.
        command.DomainRotationSettings = command.DomainRotationSettings with
        {
            Enabled = true,
            RotateOnStatusCodes = command.DomainRotationSettings.RotateOnStatusCodes.Concat(statusCodes).ToHashSet()
        };

        return command;
    }

    public static HttpRequestCommand WithoutErrorReporting(this HttpRequestCommand command)
    {
        command.ErrorReportingSettings = ErrorReportingSettings.Disabled;

        return command;
    }

    public static HttpRequestCommand WithErrorReporting(this HttpRequestCommand command, Action<ErrorReportingSettings> configure)
    {
        // Starts from fresh settings, so it discards anything set before, including a prior
        // WithoutErrorReporting.
        var settings = new ErrorReportingSettings();
        
        configure(settings);
        
        command.ErrorReportingSettings = settings;

        return command;

    }
    
    public static HttpRequestCommand WithNamedHttpClient(this HttpRequestCommand command, string name)
    {
        command.HttpClientName = name;

        return command;
    }

    /// <summary>
    /// Shared guard for the two body setters, which enforces the one-body rule.
    /// </summary>
    private static void ThrowIfBodyAlreadySet(IHttpRequestBody? body)
    {
        if (body is not null)
        {
            throw new InvalidOperationException("Request body has already been set");
        }
    }
}
