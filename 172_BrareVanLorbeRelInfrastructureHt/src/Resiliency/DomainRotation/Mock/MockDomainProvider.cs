/*
 * Decorates a domain provider so that a user-level environment variable, when it is set, replaces
 * the first bucket with that single endpoint. GetInitial records in a per-instance state field
 * which path it took, and GetMore reads that field. After a mock bucket, the first GetMore
 * switches to the real provider's initial bucket, and any later GetMore delegates normally.
 * GetInitial must therefore run before GetMore for each request sequence.
 */
using BrareVan.LorbeRel.Infrastructure.Http.Resiliency.DomainRotation.Models;

namespace BrareVan.LorbeRel.Infrastructure.Http.Resiliency.DomainRotation.Mock;

internal class MockDomainProvider : IDomainProvider
{
    private const string MockApiListenerEnvironmentVariableKey = "LORBEREL_MOCK_API_ENDPOINT";
    private readonly IDomainProvider _decorated;
    private readonly ILogger<MockDomainProvider> _logger;

    private MockState _state;

    public MockDomainProvider(IDomainProvider decorated, ILogger<MockDomainProvider> logger)
    {
        _decorated = decorated;
        _logger = logger;
        _state = MockState.NotMocked;
    }

    public DomainBucket GetInitial(in DomainRequest request)
    {
        // Only the User target is read, so a variable set just for the process or machine is
        // ignored.
        var mockApiEndpoint = Environment.GetEnvironmentVariable(MockApiListenerEnvironmentVariableKey, EnvironmentVariableTarget.User);

        if (string.IsNullOrEmpty(mockApiEndpoint))
        {
            // The state is reset here because the same instance may still be in UsingMock or
            // Fallback from an earlier request.
            _state = MockState.NotMocked;
            return _decorated.GetInitial(request);
        }

        _state = MockState.UsingMock;
        _logger.LogDebug("Mock API endpoint detected: {endpoint}", mockApiEndpoint);
        return new DomainBucket(request, new Domain[] { new(mockApiEndpoint, Rank.Initialize(1)) });
    }

    /// <summary>
    /// Example: GetInitial returns the mock bucket and sets UsingMock. GetMore then returns the
    /// real GetInitial result and sets Fallback. A further GetMore passes that bucket to the
    /// decorated GetMore.
    /// </summary>
    public DomainBucket GetMore(DomainBucket bucket) => _state switch
    {
        MockState.NotMocked => _decorated.GetMore(bucket),
        MockState.UsingMock => FallbackToReal(bucket),
        MockState.Fallback => _decorated.GetMore(bucket),
        _ => throw new InvalidOperationException("Unknown mock state.")
    };

    private DomainBucket FallbackToReal(DomainBucket bucket)
    {
        _state = MockState.Fallback;
        // Starts the real provider from the bucket's original request instead of extending the
        // single-entry mock bucket.
        return _decorated.GetInitial(bucket.Request);
    }

    private enum MockState
    {
        NotMocked,
        UsingMock,
        Fallback
    }
}
