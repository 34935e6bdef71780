using Microsoft.Extensions.Logging;
using ThreatProtectionService.Core.Interfaces;
using PrineVanSDK = PrineVan;

namespace ThreatProtectionService.PrineVan;

/// <summary>
/// Creates the engine on first use and passes it every new access token.
/// </summary>
public sealed class PrineVanManager : IPrineVanManager, IRequireToken, IDisposable
{
    private readonly ILogger<PrineVanManager> _log;
    private readonly object _lock = new();
    private PrineVanSDK.PrineVan? _guardian;
    private string? _token;

    public PrineVanManager(ILogger<PrineVanManager> log)
    {
        _log = log;
    }

    public PrineVanSDK.PrineVan Guardian
    {
        get
        {
            lock (_lock)
            {
                if (_guardian is null)
                {
                    _log.LogInformation("Creating PrineVan");
                    _guardian = new PrineVanSDK.PrineVan();
                    if (!string.IsNullOrEmpty(_token))
                    {
                        _guardian.SetApiToken(_token);
                    }
                }

                return _guardian;
            }
        }
    }

    public PrineVanSDK.Version Version => Guardian.Version;

    public void SetToken(string token)
    {
        lock (_lock)
        {
            _token = token;
            _guardian?.SetApiToken(token);
        }
    }

    public void Dispose()
    {
        lock (_lock)
        {
            _guardian?.Dispose();
            _guardian = null;
        }
    }
}
