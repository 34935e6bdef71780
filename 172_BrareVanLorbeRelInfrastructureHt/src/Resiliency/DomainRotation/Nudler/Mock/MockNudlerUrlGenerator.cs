/*
 * Wraps another domain generator so that, when a user-level environment variable holds a value,
 * that value is returned as the new domain instead of a generated one.
 */
using System;
using Microsoft.Extensions.Logging;
using BrareVan.LibNudler;

namespace BrareVan.LorbeRel.Infrastructure.Http.Resiliency.DomainRotation.Nudler.Mock;

internal class MockNudlerUrlGenerator: INudlerUrlGenerator
{
    private const string MockApiListenerEnvironmentVariableKey = "LORBEREL_MOCK_API_ENDPOINT";

    private readonly INudlerUrlGenerator _decorated;
    private readonly ILogger<MockNudlerUrlGenerator> _logger;

    public MockNudlerUrlGenerator(INudlerUrlGenerator decorated, ILogger<MockNudlerUrlGenerator> logger)
    {
        _decorated = decorated;
        _logger = logger;
    }

    public string GenerateNewDomain()
    {
        // Only the user-scoped variable is read, so a value set just for the process or machine
        // does not switch to the mock domain.
        var mockApiDomain = Environment.GetEnvironmentVariable(MockApiListenerEnvironmentVariableKey, EnvironmentVariableTarget.User);

        if (string.IsNullOrEmpty(mockApiDomain))
        {
            return _decorated.GenerateNewDomain();
        }

        _logger.LogDebug("Using mock api domain {Domain}", mockApiDomain);

        return mockApiDomain;
    }

    /// <summary>
    /// Url is not passed to the wrapped generator, and any read of it throws.
    /// </summary>
    public string Url => throw new NotImplementedException("Method should not be called directly.");
}
