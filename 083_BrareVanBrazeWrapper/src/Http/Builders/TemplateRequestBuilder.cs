/*
 * Builds a template request for a single trigger. WithTemplate must be called before Build to copy
 * in the trigger id and event type; otherwise Build throws BrazeBuilderException, and
 * RequestBuilderExtensions.Execute lets that exception propagate before anything is sent.
 */
using BrareVan.BrazeWrapper.Http.Builders.Abstract;
using BrareVan.BrazeWrapper.Http.Exceptions;
using BrareVan.BrazeWrapper.Http.Extensions;
using BrareVan.BrazeWrapper.Http.Models;
using BrareVan.BrazeWrapper.Models.Misc;
using BrareVan.BrazeWrapper.Models.Requests;

namespace BrareVan.BrazeWrapper.Http.Builders;

internal class TemplateRequestBuilder(HttpRequest request) : BaseRequestBuilder(request)
{
    private TemplatePayload? _templatePayload;

    protected override HttpRequest BuildRequest(HttpRequest request)
    {
        // The check runs at Build time rather than at construction, so WithTemplate can be called
        // at any point before Build.
        if (_templatePayload is null)
        {
            throw new BrazeBuilderException("Template has not been set for this request, unable to continue.");
        }

        var config = request.Config;
        request.Payload = new TemplateRequestPayload
        {
            RespondWith = config.GetRespondWithPayload(),
            ApiKey = config.ApiKey,
            DeviceId = config.DeviceId,
            Timestamp = DateTimeOffset.UtcNow,
            SdkVersion = config.SdkVersion,
            AppVersion = config.EnvironmentInformation.AppVersion,
            AppBuildVersion = config.EnvironmentInformation.AppBuildVersion,
            Template = _templatePayload
        };

        return request;
    }

    public TemplateRequestBuilder WithTemplate(TemplateRequest templateRequest)
    {
        // Only TriggerId and TriggerEventType are copied, and each call replaces the previous
        // template. A null templateRequest throws NullReferenceException here.
        _templatePayload = new TemplatePayload
        {
            TriggerId = templateRequest.TriggerId,
            TriggerEventType = templateRequest.TriggerEventType
        };
        return this;
    }
}
