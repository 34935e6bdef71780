using System.Collections.Concurrent;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;

namespace BrareVan.LorbeRel.Security.Tests;

/// <summary>
/// Stand-in for the vendor's sign-in and user-data API on 127.0.0.1 (HTTPS, self-signed): OAuth PKCE
/// login/token, token renew/validate/delete, logout and the user-data endpoints. Its user has no paid
/// service unless a test sets <see cref="Services"/>.
/// </summary>
public sealed class SignInServer : IAsyncDisposable
{
    public static readonly X509Certificate2 Certificate = CreateCertificate();
    private readonly WebApplication _app;
    private readonly ConcurrentDictionary<string, string> _challenges = new();
    private readonly ConcurrentDictionary<string, string> _exchangeTokens = new();
    public readonly ConcurrentDictionary<string, bool> Tokens = new();
    public TimeSpan TokenLifetime = TimeSpan.FromMinutes(10);
    public object[] Services = [];

    public SignInServer()
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, 0, l => l.UseHttps(Certificate)));
        _app = builder.Build();
        _app.MapPost("/v1/users/oauth/login", (HttpRequest r) =>
        {
            var attempt = Guid.NewGuid().ToString("N");
            _challenges[attempt] = r.Form["challenge"]!;
            return Results.Json(new { redirect_uri = $"{Url}/login?attempt={attempt}", attempt });
        });
        // The "browser" page: signs the user in and answers with the app's callback deep link.
        _app.MapGet("/login", (string attempt) =>
        {
            var exchange = Guid.NewGuid().ToString("N");
            _exchangeTokens[exchange] = attempt;
            return Results.Text($"lorberel://login?action=login&status=done&exchange_token={exchange}");
        });
        _app.MapPost("/v1/users/oauth/token", (HttpRequest r) =>
        {
            // PKCE: the challenge sent at login must be the SHA-256 (hex) of the verifier sent now.
            var challenge = Convert.ToHexString(SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(r.Form["verifier"].ToString())));
            return _exchangeTokens.TryRemove(r.Form["exchange_token"]!, out var attempt) && attempt == r.Form["attempt"]
                   && _challenges.TryRemove(attempt, out var expected) && expected.Equals(challenge, StringComparison.OrdinalIgnoreCase)
                ? Results.Json(Issue())
                : Results.StatusCode(400);
        });
        _app.MapPost("/v1/users/tokens/renew", (HttpRequest r) =>
            Tokens.TryRemove("renew:" + r.Form["renewToken"], out _) ? Results.Json(Issue()) : Results.StatusCode(400));
        _app.MapGet("/v1/users/tokens/validate", (HttpRequest r) => Authorized(r) ? Results.Ok() : Results.StatusCode(401));
        _app.MapDelete("/v1/users/tokens", (HttpRequest r) => Authorized(r) && Tokens.TryRemove(Bearer(r), out _) ? Results.Ok() : Results.StatusCode(401));
        _app.MapPost("/v1/users/oauth/logout", () => Results.Ok());
        _app.MapGet("/v1/users/current", (HttpRequest r) => Authorized(r)
            ? Results.Json(new { id = 7, username = "user@example.test", email = "user@example.test", created_at = DateTime.UtcNow.AddDays(-3), uuid = "u-7" })
            : Results.StatusCode(401));
        _app.MapGet("/v1/users/services/credentials", (HttpRequest r) => Authorized(r)
            ? Results.Json(new { username = "svc", password = "secret" }) : Results.StatusCode(401));
        _app.MapGet("/v1/users/services", (HttpRequest r) => Authorized(r) ? Results.Json(Services) : Results.StatusCode(401));
    }

    public string Url => _app.Urls.First();

    public async Task Start()
    {
        await _app.StartAsync();
        Environment.SetEnvironmentVariable("LORBEREL_API_DOMAINS", new Uri(Url).Authority);
    }

    public ValueTask DisposeAsync() => _app.DisposeAsync();

    private object Issue()
    {
        var token = Guid.NewGuid().ToString("N");
        var renew = Guid.NewGuid().ToString("N");
        Tokens[token] = true;
        Tokens["renew:" + renew] = true;
        return new { user_id = 7, token, renew_token = renew, expires_at = DateTimeOffset.UtcNow.Add(TokenLifetime) };
    }

    private static string Bearer(HttpRequest r) => r.Headers.Authorization.ToString().Replace("Bearer token:", "");

    private bool Authorized(HttpRequest r) => Tokens.ContainsKey(Bearer(r));

    private static X509Certificate2 CreateCertificate()
    {
        using var key = RSA.Create(2048);
        var request = new CertificateRequest("CN=localhost", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        using var certificate = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(1));
        return X509CertificateLoader.LoadPkcs12(certificate.Export(X509ContentType.Pfx), null);
    }
}
