/*
 * Obtains OAuth bearer tokens with the client-credentials grant and caches one token until it
 * nears expiry. GetCredentials and RefreshCredentials share a one-slot semaphore, so only one
 * caller at a time checks, fetches or clears the cache. Callers that arrive during a fetch reuse
 * its result. Clearing the cache, through an explicit refresh or a configuration change, makes the
 * next GetCredentials fetch again using the current options.
 */
using System.Net.Http.Json;
using System.Text.Json.Serialization;
using Microsoft.Extensions.Options;

namespace BrareVan.LorbeRel.Connection.Contracts;

public class OAuthCredentialsProvider : ICredentialsProvider<BearerCredentials>, IDisposable
{
    /// <summary>
    /// Shape of the token endpoint's JSON reply, mapped to the standard snake_case field names.
    /// </summary>
    private record TokenResponse(
        [property: JsonPropertyName("access_token")] string AccessToken,
        [property: JsonPropertyName("expires_in")] int ExpiresIn,
        [property: JsonPropertyName("token_type")] string TokenType
    );

    private readonly IOptionsMonitor<OAuthOptions> _options;
    private readonly HttpClient _httpClient;
    private readonly IDisposable _optionsChangeListener;

    private AuthenticationCredentials<BearerCredentials>? _cachedCredentials;
    private readonly SemaphoreSlim _lock = new(1, 1);

    public OAuthCredentialsProvider(
        IOptionsMonitor<OAuthOptions> options,
        HttpClient httpClient)
    {
        _options = options ?? throw new ArgumentNullException(nameof(options));
        _httpClient = httpClient ?? throw new ArgumentNullException(nameof(httpClient));

        // Listen for configuration changes and clear cache when they occur
        _optionsChangeListener = _options.OnChange(async (opts, name) =>
        {
            try
            {
                // Takes the same lock, so a clear waits for any fetch in progress to finish.
                await RefreshCredentials();
            }
            catch
            {
                // Ignore refresh errors, they will be retried on next access
            }
        });
    }

    public async Task<AuthenticationCredentials<BearerCredentials>> GetCredentials(CancellationToken cancellationToken = default)
    {
        await _lock.WaitAsync(cancellationToken);
        try
        {
            // Check if cached credentials are still valid
            if (_cachedCredentials == null || IsExpired(_cachedCredentials))
            {
                await FetchTokenAsync(cancellationToken);
            }

            // Every caller gets the same cached instance until it expires or is cleared. If
            // FetchTokenAsync throws, the exception propagates and the finally block still
            // releases the lock.
            return _cachedCredentials!;
        }
        finally
        {
            _lock.Release();
        }
    }

    public async Task RefreshCredentials(CancellationToken cancellationToken = default)
    {
        await _lock.WaitAsync(cancellationToken);
        try
        {
            // Only drops the cache; no request is made until the next GetCredentials.
            _cachedCredentials = null;
        }
        finally
        {
            _lock.Release();
        }
    }

    private async Task FetchTokenAsync(CancellationToken cancellationToken)
    {
        var options = _options.CurrentValue;

        var requestContent = new Dictionary<string, string>
        {
            ["grant_type"] = "client_credentials",
            ["client_id"] = options.ClientId,
            ["client_secret"] = options.ClientSecret
        };

        // A null or empty Scopes array leaves the scope field out; otherwise, for example, read
        // and write become "read write".
        if (options.Scopes?.Length > 0)
        {
            requestContent["scope"] = string.Join(" ", options.Scopes);
        }

        var content = new FormUrlEncodedContent(requestContent!);

        var response = await _httpClient.PostAsync(options.TokenEndpoint, content, cancellationToken);
        // A non-success status throws here, before the cache is touched.
        response.EnsureSuccessStatusCode();

        var tokenResponse = await response.Content.ReadFromJsonAsync<TokenResponse>(cancellationToken);

        if (tokenResponse == null)
            throw new InvalidOperationException("Failed to deserialize token response");

        _cachedCredentials = new AuthenticationCredentials<BearerCredentials>
        {
            CredentialType = "Bearer",
            Credentials = new BearerCredentials
            {
                AccessToken = tokenResponse.AccessToken,
                TokenType = tokenResponse.TokenType ?? "Bearer",
                Scopes = options.Scopes
            },
            ExpiresAt = DateTimeOffset.UtcNow.AddSeconds(tokenResponse.ExpiresIn)
        };
    }

    private bool IsExpired(AuthenticationCredentials<BearerCredentials> credentials)
    {
        var options = _options.CurrentValue;

        // Credentials without an expiry never count as expired. With a 3600-second token and the
        // default 60-second buffer, the token is fetched again once 3540 seconds have passed since
        // it was issued.
        return credentials.ExpiresAt.HasValue &&
               credentials.ExpiresAt <= DateTimeOffset.UtcNow.AddSeconds(options.TokenBufferSeconds);
    }

    public void Dispose()
    {
        _optionsChangeListener?.Dispose();
        _lock.Dispose();
    }
}
